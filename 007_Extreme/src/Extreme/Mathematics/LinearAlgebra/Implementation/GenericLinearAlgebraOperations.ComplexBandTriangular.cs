/*
 * Multiplies or solves in place with complex triangular band matrices. One method overwrites a
 * strided vector with op(A)·x, and the other overwrites it with the solution of op(A)·y = x, where
 * op is none, transpose or conjugate transpose. Both methods follow the same sequence: validate
 * the flags and sizes, return early when n is zero, compute a 1-based start position for non-unit
 * strides, then run one of eight loop variants chosen by trans, uplo and whether incx is 1. They
 * share no state, since every scratch value is a local. The matrix is read in column-major band
 * storage, one matrix column per column of a.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Provides linear algebra operations for generic types.
    /// </summary>
    public partial class GenericLinearAlgebraOperations<T> : LinearAlgebraOperations<T>
    {
        /// <summary>
        /// Overwrites x with op(A)·x, where A is an n×n triangular matrix with k off-diagonals
        /// stored as a band in a. For upper, A(i,j) sits at band row k+i−j, so the diagonal is row
        /// k. For lower, A(i,j) sits at band row i−j, so the diagonal is row 0. With diag Unit the
        /// diagonal row is never read and is taken as one.
        /// </summary>
        public override void BandTriangularMultiplyInPlace(
            MatrixTriangle uplo,
            TransposeOperation trans,
            MatrixDiagonal diag,
            int n, int k,
            Array2D<Complex<T>> a,
            ArraySlice<Complex<T>> x)
        {
            Complex<T> ctemp = Complex<T>.Zero;
            int i = 0;
            int info = 0;
            int kplus1 = 0;
            int kx = 0;
            int l = 0;
            int ix = 0;
            int j = 0;
            int jx = 0;
            bool noconj = false;
            bool nounit = false;
            // lda must be at least k+1, because the band needs k off-diagonal rows plus the
            // diagonal row.
            int lda = a.LeadingDimension;


            // Every loop addresses the vector through this one-dimensional view with incx as the
            // step, so a negative stride walks it from the far end.
            Array1D<Complex<T>> xwork_ = x.AsArray1D();
            int incx = x.Stride;

            // Codes follow argument positions in the classic BLAS band routines, so lda is 7 and
            // incx is 9. Codes 6 and 8 are never set because a and x are not checked. The ladder
            // stops at the first failure, so only one code is reported.
            info = 0;
            if (!(uplo == MatrixTriangle.Upper || uplo == MatrixTriangle.Lower))
                info = 1;
            else if (!(trans == TransposeOperation.None || trans == TransposeOperation.Transpose || trans == TransposeOperation.ConjugateTranspose))
                info = 2;
            else if (!(diag == MatrixDiagonal.NonUnit || diag == MatrixDiagonal.Unit))
                info = 3;
            else if (n < 0)
                info = 4;
            else if (k < 0)
                info = 5;
            else if (lda < k + 1)
                info = 7;
            else if (incx == 0)
                info = 9;

            // On a bad argument the code is passed to ManagedLapack.GG, and the method returns
            // without changing x.
            if (info != 0)
            {
                ManagedLapack.GG(HResult.DOT_G_ParameterNotValid, info);
                return;
            }

            // The empty case is tested after validation, so bad flags are still reported when n is
            // zero.
            if (n == 0)
                return;
            // Since trans passed validation, noconj being false outside the None branch means
            // ConjugateTranspose.
            noconj = trans == TransposeOperation.Transpose;
            nounit = diag == MatrixDiagonal.NonUnit;

            // kx is a 1-based position of x_0 in the view and stays 0 when incx is 1, because
            // those loops index xwork_ directly. Example: n=3 and incx=−2 give kx = 1 − 2·(−2) =
            // 5, so x_0 is at index 4, x_1 at 2 and x_2 at 0.
            if (incx <= 0)
                kx = 1 - (n - 1) * incx;
            else if (incx != 1)
                kx = 1;

            // Non-transposed branches are column sweeps: each nonzero x_j is multiplied into the
            // band rows of column j and added there. The sweep direction guarantees that x_j is
            // read before any other column writes to it.
            if (trans == TransposeOperation.None)
            {
                // Columns go in increasing order because column j adds only into rows above j.
                // Those rows belong to columns already finished, while x_j is changed only by
                // later columns and so still holds its input value here.
                if (uplo == MatrixTriangle.Upper)
                {
                    // kplus1 holds k, the zero-based diagonal row of upper band storage. With l =
                    // k − j, matrix row i maps to band row l + i.
                    kplus1 = k;
                    if (incx == 1)
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> acol1 = a.Column(j);
                            // A zero x_j adds nothing to any row, and its diagonal product stays
                            // zero, so the whole column is skipped.
                            if (!Object.Equals(xwork_[j], Complex<T>.Zero))
                            {
                                ctemp = xwork_[j];
                                l = kplus1 - j;
                                // Rows run from max(0, j−k) to j−1, the part of column j inside
                                // the band. Example: n=5, k=2, j=4 gives l=−2, touching rows 2 and
                                // 3 at band rows 0 and 1.
                                for (i = Math.Max(1, j - k + 1) - 1; i < j; i++)
                                {
                                    xwork_[i] = Operations<Complex<T>>.Add(
                                        xwork_[i],
                                        Operations<Complex<T>>.Multiply(
                                        ctemp, acol1[l + i]));
                                }
                                // The diagonal scaling comes last because the off-diagonal updates
                                // must use the unscaled x_j saved in ctemp.
                                if (nounit)
                                    xwork_[j] = Operations<Complex<T>>.Multiply(
                                        xwork_[j], a[kplus1, j]);
                            }
                        }
                    }
                    else
                    {
                        // jx tracks x_j as a 0-based index. kx tracks the first band row of the
                        // current column, so ix restarts from it for each column.
                        jx = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> acol1 = a.Column(j);
                            // Even when x_j is zero and skipped, jx and kx still advance below,
                            // keeping later positions aligned.
                            if (!Object.Equals(xwork_[jx], Complex<T>.Zero))
                            {
                                ctemp = xwork_[jx];
                                ix = kx - 1;
                                l = kplus1 - j;
                                for (i = Math.Max(1, j - k + 1) - 1; i < j; i++)
                                {
                                    xwork_[ix] = Operations<Complex<T>>.Add(
                                        xwork_[ix],
                                        Operations<Complex<T>>.Multiply(
                                        ctemp,
                                        acol1[l + i]));
                                    ix += incx;
                                }
                                if (nounit)
                                    xwork_[jx] = Operations<Complex<T>>.Multiply(
                                        xwork_[jx], a[kplus1, j]);
                            }
                            jx += incx;
                            // The next column starts one row lower only once j ≥ k. With k=2 the
                            // first band row is 0 for columns 0 to 2 and 1 for column 3, so kx
                            // first moves after column 2.
                            if (j + 1 > k)
                            {
                                kx += incx;
                            }
                        }
                    }
                }
                else
                {
                    // The lower triangle is swept from the last column back. Column j adds only
                    // into rows below j, which are finished, and x_j is changed only by earlier
                    // columns not yet processed.
                    if (incx == 1)
                    {
                        for (j = n - 1; j >= 0; j--)
                        {
                            Array1D<Complex<T>> acol1 = a.Column(j);
                            if (!Object.Equals(xwork_[j], Complex<T>.Zero))
                            {
                                ctemp = xwork_[j];
                                // l = −j makes band row l + i equal i − j. Rows run from min(n−1,
                                // j+k) down to j+1, and the diagonal is read from band row 0.
                                l = 1 - (j + 1);
                                for (i = Math.Min(n, j + k + 1) - 1; i >= j + 1; i--)
                                {
                                    xwork_[i] = Operations<Complex<T>>.Add(
                                        xwork_[i],
                                        Operations<Complex<T>>.Multiply(
                                        ctemp,
                                        acol1[l + i]));
                                }
                                if (nounit)
                                    xwork_[j] = Operations<Complex<T>>.Multiply(
                                        xwork_[j], a[0, j]);
                            }
                        }
                    }
                    else
                    {
                        // kx is moved to x_{n−1} and then marks the last band row of the current
                        // column, so ix starts there and walks upward.
                        kx = kx + ((n - 1)) * incx;
                        jx = kx - 1;
                        for (j = n - 1; j >= 0; j--)
                        {
                            Array1D<Complex<T>> acol1 = a.Column(j);
                            if (!Object.Equals(xwork_[jx], Complex<T>.Zero))
                            {
                                ctemp = xwork_[jx];
                                ix = kx - 1;
                                l = 1 - (j + 1);
                                for (i = Math.Min(n, j + k + 1) - 1; i >= j + 1; i--)
                                {
                                    xwork_[ix] = Operations<Complex<T>>.Add(
                                        xwork_[ix],
                                        Operations<Complex<T>>.Multiply(
                                        ctemp,
                                        acol1[l + i]));
                                    ix -= incx;
                                }
                                if (nounit)
                                    xwork_[jx] = Operations<Complex<T>>.Multiply(
                                        xwork_[jx], a[0, j]);
                            }
                            jx -= incx;
                            // The last band row drops by one for the next column only while j+k ≤
                            // n−1. Example: n=5, k=2 keeps row 4 for columns 4, 3 and 2; kx moves
                            // after column 2, giving row 3 for column 1.
                            if (n - j > k)
                            {
                                kx -= incx;
                            }
                        }
                    }
                }
            }
            else
            {
                // Transposed branches form dot products: x_j becomes the diagonal term plus the
                // sum of A(i,j)·x_i over column j's band. Every x_i read must therefore still hold
                // its input value.
                if (uplo == MatrixTriangle.Upper)
                {
                    kplus1 = k;
                    if (incx == 1)
                    {
                        // Upper transposed runs from the last column down, because x_j's sum uses
                        // rows i < j, and each of those is overwritten only at its own later step.
                        for (j = n - 1; j >= 0; j--)
                        {
                            Array1D<Complex<T>> acolj = a.Column(j);
                            ctemp = xwork_[j];
                            l = kplus1 - j;
                            // Transpose multiplies by the stored entries. The other branch serves
                            // the conjugate transpose and passes the matrix entry as the first
                            // argument of ConjugateMultiply.
                            if (noconj)
                            {
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.Multiply(
                                        ctemp, a[kplus1, j]);
                                int maxdim =
                                    Math.Max(1, j - k + 1) - 1;
                                // Rows j−1 down to max(0, j−k) are summed in reverse, matching the
                                // strided branch, which walks ix backward from x_{j−1}.
                                for (i = j - 1; i >= maxdim; i--)
                                {
                                    ctemp = Operations<Complex<T>>.Add(
                                        ctemp, Operations<Complex<T>>.Multiply(
                                        acolj[l + i], xwork_[i]));
                                }
                            }
                            else
                            {
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.ConjugateMultiply(
                                        a[kplus1, j], ctemp);
                                int maxdim =
                                    Math.Max(1, j - k + 1) - 1;
                                for (i = j - 1; i >= maxdim; i--)
                                {
                                    ctemp = Operations<Complex<T>>.Add(
                                        ctemp,
                                        Operations<Complex<T>>.ConjugateMultiply(
                                        acolj[l + i], xwork_[i]));
                                }
                            }
                            // x_j is written back only after its sum is complete. Rows below j in
                            // the vector are still inputs for the columns processed later.
                            xwork_[j] = ctemp;
                        }
                    }
                    else
                    {
                        // jx starts at x_{n−1}. Stepping kx back before each column leaves ix on
                        // x_{j−1}, and the stepping happens whether or not the inner loop reads
                        // any rows.
                        kx = kx + ((n - 1)) * incx;
                        jx = kx - 1;
                        for (j = n - 1; j >= 0; j--)
                        {
                            Array1D<Complex<T>> acolj = a.Column(j);
                            ctemp = xwork_[jx];
                            kx -= incx;
                            ix = kx - 1;
                            l = kplus1 - j;
                            if (noconj)
                            {
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.Multiply(
                                        ctemp, a[kplus1, j]);
                                int maxdim =
                                    Math.Max(1, j - k + 1) - 1;
                                for (i = j - 1; i >= maxdim; i--)
                                {
                                    ctemp = Operations<Complex<T>>.Add(
                                        ctemp,
                                        Operations<Complex<T>>.Multiply(
                                        acolj[l + i], xwork_[ix]));
                                    ix -= incx;
                                }
                            }
                            else
                            {
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.ConjugateMultiply(
                                        a[kplus1, j], ctemp);
                                int maxdim =
                                    Math.Max(1, j - k + 1) - 1;
                                for (i = j - 1; i >= maxdim; i--)
                                {
                                    ctemp = Operations<Complex<T>>.Add(
                                        ctemp,
                                        Operations<Complex<T>>.ConjugateMultiply(
                                        acolj[l + i], xwork_[ix]));
                                    ix -= incx;
                                }
                            }
                            xwork_[jx] = ctemp;
                            jx -= incx;
                        }
                    }
                }
                else
                {
                    // Lower transposed goes forward, because x_j's sum uses rows below j, which
                    // are not yet overwritten.
                    if (incx == 1)
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> acolj = a.Column(j);
                            ctemp = xwork_[j];
                            l = 1 - (j + 1);
                            if (noconj)
                            {
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.Multiply(
                                        ctemp, a[0, j]);
                                // min(n, j+k+1) cuts the band off at the bottom of the matrix.
                                // Example: n=5, k=2, j=3 sums only row 4.
                                int maxdim =
                                    Math.Min(n, j + k + 1);
                                for (i = j + 1; i < maxdim; i++)
                                {
                                    ctemp = Operations<Complex<T>>.Add(
                                        ctemp, Operations<Complex<T>>.Multiply(
                                        acolj[l + i], xwork_[i]));
                                }
                            }
                            else
                            {
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.ConjugateMultiply(
                                        a[0, j], ctemp);
                                int maxdim =
                                    Math.Min(n, j + k + 1);
                                for (i = j + 1; i < maxdim; i++)
                                {
                                    ctemp = Operations<Complex<T>>.Add(
                                        ctemp, Operations<Complex<T>>.ConjugateMultiply(
                                        acolj[l + i], xwork_[i]));
                                }
                            }
                            xwork_[j] = ctemp;
                        }
                    }
                    else
                    {
                        // kx is bumped before each column, so ix starts at x_{j+1}, the first row
                        // summed.
                        jx = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> acolj = a.Column(j);
                            ctemp = xwork_[jx];
                            kx += incx;
                            ix = kx - 1;
                            l = 1 - (j + 1);
                            if (noconj)
                            {
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.Multiply(
                                        ctemp, a[0, j]);
                                int maxdim =
                                    Math.Min(n, j + k + 1);
                                for (i = j + 1; i < maxdim; i++)
                                {
                                    ctemp = Operations<Complex<T>>.Add(
                                        ctemp,
                                        Operations<Complex<T>>.Multiply(
                                        acolj[l + i], xwork_[ix]));
                                    ix += incx;
                                }
                            }
                            else
                            {
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.ConjugateMultiply(
                                        a[0, j], ctemp);
                                int maxdim =
                                    Math.Min(n, j + k + 1);
                                for (i = j + 1; i < maxdim; i++)
                                {
                                    ctemp = Operations<Complex<T>>.Add(
                                        ctemp,
                                        Operations<Complex<T>>.ConjugateMultiply(
                                        acolj[l + i], xwork_[ix]));
                                    ix += incx;
                                }
                            }
                            xwork_[jx] = ctemp;
                            jx += incx;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites x with the solution y of op(A)·y = x, using the same band layout and diagonal
        /// rules as BandTriangularMultiplyInPlace. Each case undoes the matching multiply: it runs
        /// its loop in the opposite direction and divides by the diagonal where the multiply scales
        /// by it.
        /// </summary>
        public override void BandTriangularSolveInPlace(
            MatrixTriangle uplo,
            TransposeOperation trans,
            MatrixDiagonal diag,
            int n, int k,
            Array2D<Complex<T>> a,
            ArraySlice<Complex<T>> x)
        {
            Complex<T> ctemp = Complex<T>.Zero;
            int i = 0;
            int info = 0;
            int kplus1 = 0;
            int kx = 0;
            int l = 0;
            int ix = 0;
            int j = 0;
            int jx = 0;
            bool noconj = false;
            bool nounit = false;
            int lda = a.LeadingDimension;

            Array1D<Complex<T>> xwork_ = x.AsArray1D();
            int incx = x.Stride;

            info = 0;
            // This is the same validation ladder as the multiply, with the uplo test written as a
            // switch whose default case sets code 1.
            switch (uplo)
            {
                default:
                    info = 1;
                    break;
                case MatrixTriangle.Upper:
                case MatrixTriangle.Lower:
                    if (!(trans == TransposeOperation.None || trans == TransposeOperation.Transpose || trans == TransposeOperation.ConjugateTranspose))
                        info = 2;
                    else if (!(diag == MatrixDiagonal.NonUnit || diag == MatrixDiagonal.Unit))
                        info = 3;
                    else if (n < 0)
                        info = 4;
                    else if (k < 0)
                        info = 5;
                    else if (lda < k + 1)
                        info = 7;
                    else if (incx == 0)
                        info = 9;
                    break;

            }

            if (info != 0)
            {
                ManagedLapack.GG(HResult.DOT_G_ParameterNotValid, info);
                return;
            }

            if (n == 0)
                return;
            noconj = trans == TransposeOperation.Transpose;
            nounit = diag == MatrixDiagonal.NonUnit;

            if (incx <= 0)
                kx = 1 - (n - 1) * incx;
            else if (incx != 1)
                kx = 1;

            // The non-transposed solve is column-oriented substitution. Once x_j is final, it is
            // multiplied by column j's band and subtracted from the rows not yet solved.
            if (trans == TransposeOperation.None)
            {
                if (uplo == MatrixTriangle.Upper)
                {
                    kplus1 = k;
                    if (incx == 1)
                    {
                        // Upper is back substitution: x_j is final once every column after j has
                        // subtracted its contribution.
                        for (j = n - 1; j >= 0; j--)
                        {
                            Array1D<Complex<T>> acolj = a.Column(j);
                            // A zero entry here yields a zero solution entry, so that column needs
                            // no elimination.
                            if (!Object.Equals(xwork_[j], Complex<T>.Zero))
                            {
                                l = kplus1 - j;
                                // Dividing before ctemp is taken makes the subtracted terms use
                                // the solved x_j.
                                if (nounit)
                                    xwork_[j] = Operations<Complex<T>>.Divide(
                                        xwork_[j], a[kplus1, j]);
                                ctemp = xwork_[j];
                                // Rows j−1 down to max(0, j−k) are updated, matching the backward
                                // walk of ix in the strided branch.
                                for (i = j - 1; i >= Math.Max(1, j - k + 1) - 1; i--)
                                {
                                    xwork_[i] = Operations<Complex<T>>.Subtract(
                                        xwork_[i], Operations<Complex<T>>.Multiply(
                                        ctemp, acolj[l + i]));
                                }
                            }
                        }
                    }
                    else
                    {
                        // jx starts at x_{n−1}. kx steps back before the zero test, so ix lands on
                        // x_{j−1} for every column, including skipped ones.
                        kx = kx + ((n - 1)) * incx;
                        jx = kx - 1;
                        for (j = n - 1; j >= 0; j--)
                        {
                            Array1D<Complex<T>> acolj = a.Column(j);
                            kx = kx - incx;
                            if (!Object.Equals(xwork_[jx], Complex<T>.Zero))
                            {
                                ix = kx - 1;
                                l = kplus1 - j;
                                if (nounit)
                                    xwork_[jx] = Operations<Complex<T>>.Divide(
                                        xwork_[jx], a[kplus1, j]);
                                ctemp = xwork_[jx];
                                for (i = j - 1; i >= Math.Max(1, j - k + 1) - 1; i--)
                                {
                                    xwork_[ix] = Operations<Complex<T>>.Subtract(
                                        xwork_[ix],
                                        Operations<Complex<T>>.Multiply(
                                        ctemp, acolj[l + i]));
                                    ix -= incx;
                                }
                            }
                            jx -= incx;
                        }
                    }
                }
                else
                {

                    // Lower is forward substitution, starting from the first row.
                    if (incx == 1)
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> acolj = a.Column(j);
                            if (!Object.Equals(xwork_[j], Complex<T>.Zero))
                            {
                                l = 1 - (j + 1);
                                if (nounit)
                                    xwork_[j] = Operations<Complex<T>>.Divide(
                                        xwork_[j], a[0, j]);
                                ctemp = xwork_[j];
                                for (i = j + 1; i < Math.Min(n, j + k + 1); i++)
                                {
                                    xwork_[i] = Operations<Complex<T>>.Subtract(
                                        xwork_[i],
                                        Operations<Complex<T>>.Multiply(
                                        ctemp, acolj[l + i]));
                                }
                            }
                        }
                    }
                    else
                    {
                        jx = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> acolj = a.Column(j);
                            // kx steps forward for every column, skipped or not, so ix starts at
                            // x_{j+1}.
                            kx = kx + incx;
                            if (!Object.Equals(xwork_[jx], Complex<T>.Zero))
                            {
                                ix = kx - 1;
                                l = 1 - (j + 1);
                                if (nounit)
                                    xwork_[jx] = Operations<Complex<T>>.Divide(
                                        xwork_[jx], a[0, j]);
                                ctemp = xwork_[jx];
                                for (i = j + 1; i < Math.Min(n, j + k + 1); i++)
                                {
                                    xwork_[ix] = Operations<Complex<T>>.Subtract(
                                        xwork_[ix],
                                        Operations<Complex<T>>.Multiply(
                                        ctemp, acolj[l + i]));
                                    ix += incx;
                                }
                            }
                            jx += incx;
                        }
                    }
                }

            }
            else
            {
                // The transposed solve computes x_j = (x_j − Σ A(i,j)·x_i) / A(j,j) over the
                // off-diagonal band rows of column j. Those rows are already solved when x_j is
                // reached.
                if (uplo == MatrixTriangle.Upper)
                {
                    kplus1 = k;
                    if (incx == 1)
                    {
                        // Upper transposed goes forward, because rows i < j are solved before x_j.
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> acolj = a.Column(j);
                            ctemp = xwork_[j];
                            l = kplus1 - j;
                            if (noconj)
                            {
                                for (i = Math.Max(1, j - k + 1) - 1; i < j; i++)
                                {
                                    ctemp = Operations<Complex<T>>.Subtract(
                                        ctemp,
                                        Operations<Complex<T>>.Multiply(
                                        acolj[l + i], xwork_[i]));
                                }
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.Divide(
                                        ctemp, a[kplus1, j]);
                            }
                            else
                            {
                                for (i = Math.Max(1, j - k + 1) - 1; i < j; i++)
                                {
                                    ctemp = Operations<Complex<T>>.Subtract(
                                        ctemp, Operations<Complex<T>>.ConjugateMultiply(
                                        acolj[l + i], xwork_[i]));
                                }
                                // For the conjugate transpose the diagonal is conjugated through
                                // Complex<T>.Conjugate before dividing. The off-diagonal terms go
                                // through ConjugateMultiply.
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.Divide(
                                        ctemp, Complex<T>.Conjugate(a[kplus1, j]));
                            }
                            // x_j is stored only when fully solved, because later columns read it
                            // as a solved value.
                            xwork_[j] = ctemp;
                        }
                    }
                    else
                    {
                        // As in the upper multiply, kx holds the first band row of column j and
                        // advances only once j ≥ k.
                        jx = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> acolj = a.Column(j);
                            ctemp = xwork_[jx];
                            ix = kx - 1;
                            l = kplus1 - j;
                            if (noconj)
                            {
                                for (i = Math.Max(1, j - k + 1) - 1; i < j; i++)
                                {
                                    ctemp = Operations<Complex<T>>.Subtract(
                                        ctemp,
                                        Operations<Complex<T>>.Multiply(
                                            acolj[l + i], xwork_[ix]));
                                    ix += incx;
                                }
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.Divide(
                                        ctemp, a[kplus1, j]);
                            }
                            else
                            {
                                for (i = Math.Max(1, j - k + 1) - 1; i < j; i++)
                                {
                                    ctemp = Operations<Complex<T>>.Subtract(
                                        ctemp, Operations<Complex<T>>.ConjugateMultiply(
                                        acolj[l + i], xwork_[ix]));
                                    ix += incx;
                                }
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.Divide(
                                        ctemp, Complex<T>.Conjugate(a[kplus1, j]));
                            }
                            xwork_[jx] = ctemp;
                            jx += incx;
                            if (j + 1 > k)
                            {
                                kx += incx;
                            }
                        }
                    }
                }
                else
                {
                    // Lower transposed goes backward, because the rows below j that it subtracts
                    // are solved first.
                    if (incx == 1)
                    {
                        for (j = n - 1; j >= 0; j--)
                        {
                            Array1D<Complex<T>> acolj = a.Column(j);
                            ctemp = xwork_[j];
                            l = 1 - (j + 1);
                            if (noconj)
                            {
                                for (i = Math.Min(n, j + k + 1) - 1; i >= j + 1; i--)
                                {
                                    ctemp = Operations<Complex<T>>.Subtract(
                                        ctemp, Operations<Complex<T>>.Multiply(
                                        acolj[l + i], xwork_[i]));
                                }
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.Divide(
                                        ctemp, a[0, j]);
                            }
                            else
                            {
                                for (i = Math.Min(n, j + k + 1) - 1; i >= j + 1; i--)
                                {
                                    ctemp = Operations<Complex<T>>.Subtract(
                                        ctemp, Operations<Complex<T>>.ConjugateMultiply(
                                        acolj[l + i], xwork_[i]));
                                }
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.Divide(
                                        ctemp,
                                        Complex<T>.Conjugate(a[0, j]));
                            }
                            xwork_[j] = ctemp;
                        }
                    }
                    else
                    {
                        // kx holds the last band row of the current column. It starts at x_{n−1}
                        // and moves up after each column with n − j > k, as in the lower multiply.
                        kx = kx + ((n - 1)) * incx;
                        jx = kx - 1;
                        for (j = n - 1; j >= 0; j--)
                        {
                            Array1D<Complex<T>> acolj = a.Column(j);
                            ctemp = xwork_[jx];
                            ix = kx - 1;
                            l = 1 - (j + 1);
                            if (noconj)
                            {
                                for (i = Math.Min(n, j + k + 1) - 1; i >= j + 1; i--)
                                {
                                    ctemp = Operations<Complex<T>>.Subtract(
                                        ctemp, Operations<Complex<T>>.Multiply(
                                        acolj[l + i], xwork_[ix]));
                                    ix -= incx;
                                }
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.Divide(
                                        ctemp,
                                        a[0, j]);
                            }
                            else
                            {
                                for (i = Math.Min(n, j + k + 1) - 1; i >= j + 1; i--)
                                {
                                    ctemp = Operations<Complex<T>>.Subtract(
                                        ctemp, Operations<Complex<T>>.ConjugateMultiply(
                                        acolj[l + i], xwork_[ix]));
                                    ix -= incx;
                                }
                                if (nounit)
                                    ctemp = Operations<Complex<T>>.Divide(
                                        ctemp,
                                        Complex<T>.Conjugate(a[0, j]));
                            }
                            // The solved x_j is stored before jx moves up, and later columns read
                            // it through ix.
                            xwork_[jx] = ctemp;
                            jx -= incx;
                            if (n - j > k)
                            {
                                kx -= incx;
                            }
                        }
                    }
                }
            }
        }
    }
}
