/*
 * Solves triangular systems with complex entries in place, both the matrix form (op(A)·X = alpha·B
 * or X·op(A) = alpha·B) and the vector form (op(A)·x = b), using the BLAS trsm and trsv calling
 * conventions. It also passes triangular copies and matrix norms through to
 * ManagedBlas.LapackAuxiliary, reports the provider's name and platform, and sums absolute values
 * of a real vector. Each solve first checks its arguments in a fixed order and, on the first
 * failure, reports the BLAS argument position through ManagedLapack.ReportInvalidArgument and
 * returns without changing the output. The methods share no state: every call works only on the
 * arrays passed to it, and the solves overwrite their right-hand side with the solution.
 */
#region References

using System;
using Extreme.Collections;
using Extreme.Providers;
using Extreme.Mathematics.LinearAlgebra.BlasImplementation;

#endregion

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
	public partial class GenericLinearAlgebraOperations<T> : LinearAlgebraOperations<T>
	{
        #region Methods

        #region TriangularSolveInPlace() overrides

        /// <summary>
        /// Overwrites b with X, where X solves op(A)·X = alpha·B when side is Left or X·op(A) =
        /// alpha·B when side is Right, and op is the identity, transpose or conjugate transpose.
        /// Only the triangle of a named by uplo is read, and its diagonal is not read for a
        /// unit-triangular diagonal. Every branch walks B one column at a time through b.Column, so
        /// the columns of the result are formed in place.
        /// </summary>
        public override void TriangularSolveInPlace(MatrixOperationSide side, MatrixTriangle uplo,
            TransposeOperation transa, MatrixDiagonal diag, int m, int n,
            Mathematics.Complex<T> alpha, Collections.Array2D<Mathematics.Complex<T>> a, Collections.Array2D<Mathematics.Complex<T>> b)
        {
            // zero and one let alpha be tested against exact 0 and 1, so the pass that clears B
            // and the scaling passes can be skipped.
            Complex<T> temp = Complex<T>.Zero, one = Complex<T>.One, zero = Complex<T>.Zero;
            int info = 0, nrowa, i, j, j1, j2;
            bool lside;
            bool nounit;
            bool upper;
            bool noconj;
            // The leading dimensions are used only by the argument checks below; elements are read
            // through Column and the indexer.
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;

            // Test the input parameters
            lside = side == MatrixOperationSide.Left;

            // nrowa is the order of the triangular matrix A: it has m rows on the left side and n
            // rows on the right side.
            if (lside)
            {
                nrowa = m;
            }
            else
            {
                nrowa = n;
            }

            // noconj is true only for a plain transpose. The conjugate transpose takes the other
            // branches, which use ConjugateDot and the conjugated diagonal.
            noconj = transa == TransposeOperation.Transpose;
            nounit = diag == MatrixDiagonal.NonUnitTriangular;
            upper = uplo == MatrixTriangle.Upper;

            // The error codes are argument positions in the BLAS trsm calling sequence, so lda is
            // reported as 9 and ldb as 11. Only the first failing check is reported.
            info = 0;
            if (!lside && side != MatrixOperationSide.Right)
            {
                info = 1;
            }
            else if (!upper && uplo != MatrixTriangle.Lower)
            {
                info = 2;
            }
            else if (transa != TransposeOperation.NonTranspose &&
                transa != TransposeOperation.Transpose && transa != TransposeOperation.ConjugateTranspose)
            {
                info = 3;
            }
            else if (diag != MatrixDiagonal.Unit && diag != MatrixDiagonal.NonUnitTriangular)
            {
                info = 4;
            }
            else if (m < 0)
            {
                info = 5;
            }
            else if (n < 0)
            {
                info = 6;
            }
            else if (lda < Math.Max(1, nrowa))
            {
                info = 9;
            }
            else if (ldb < Math.Max(1, m))
            {
                info = 11;
            }
            if (info != 0)
            {
                // b is left untouched when an argument is invalid.
                ManagedLapack.ReportInvalidArgument(A.AF.O(358), info);
                return;
            }

            // Quick return if possible

            if (m == 0 || n == 0) return;

            // With alpha = 0 the solution is zero whatever A holds, so every column of B is
            // cleared and A is never read. This happens even if A is singular.
            if (alpha == zero)
            {
                for (j = 0; j < n; j++)
                {
                    var bcolj = b.Column(j);
                    VectorUtilities<Complex<T>>.Fill(m, zero, bcolj);
                    i = m;
                }
                return;
            }

            if (lside)
            {
                // Left side, no transpose: each column of B is an independent right-hand side,
                // solved by substitution on the columns of A.
                if (transa == TransposeOperation.NonTranspose)
                {
                    if (upper)
                    {
                        // For upper A, back substitution runs from the last row upward. Example
                        // with m = 2: x1 = b1 / a11 first, then b0 -= x1·a01 and x0 = b0 / a00.
                        for (j = 0; j < n; j++)
                        {
                            var bcolj = b.Column(j);
                            // alpha is applied once up front, so the substitution below works on
                            // alpha·B.
                            if (alpha != one)
                            {
                                BlasInternalOperations<T>.Scale(m, alpha, bcolj);
                                i = m;
                            }
                            for (j2 = m - 1; j2 >= 0; j2--)
                            {
                                var acolj = a.Column(j2);
                                // A zero entry adds nothing to the rows above and stays zero after
                                // division, so the update is skipped. A zero diagonal entry is
                                // then never used as a divisor for that row.
                                if (bcolj[j2] != zero)
                                {
                                    if (nounit)
                                    {
                                        bcolj[j2] = Operations<Complex<T>>.Divide(bcolj[j2], a[j2, j2]);
                                    }
                                    // bcolj[j2] is now final, so its share, column j2 of A times
                                    // x[j2], is removed from the j2 rows above it.
                                    BlasInternalOperations<T>.AddScaled(j2, bcolj, Operations<Complex<T>>.Negate(bcolj[j2]), acolj);
                                    i = j2;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            var bcolj = b.Column(j);
                            if (alpha != one)
                            {
                                BlasInternalOperations<T>.Scale(m, alpha, bcolj);
                                i = m;
                            }
                            // For lower A, forward substitution runs from the first row down, and
                            // each finished entry updates only the rows below it.
                            for (j2 = 0; j2 < m; j2++)
                            {
                                var acolj = a.Column(j2);
                                if (bcolj[j2] != zero)
                                {
                                    if (nounit)
                                    {
                                        bcolj[j2] = Operations<Complex<T>>.Divide(bcolj[j2], a[j2, j2]);
                                    }
                                    // From(j2 + 1) aligns both vectors at the row just below the
                                    // diagonal, and the count m - j2 - 1 covers the rest of the
                                    // column.
                                    BlasInternalOperations<T>.AddScaled(m - j2 - 1, bcolj.From(j2 + 1),
                                        Operations<Complex<T>>.Negate(bcolj[j2]), acolj.From(j2 + 1));
                                    i = m;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With a transpose, op(A) has the opposite triangle, so upper A is solved
                    // forward and lower A backward. Each entry is formed as a dot product with the
                    // entries already solved. alpha multiplies each original entry here instead of
                    // scaling the column first.
                    if (upper)
                    {
                        for (j = 0; j < n; j++)
                        {
                            var bcolj = b.Column(j);
                            for (i = 0; i < m; i++)
                            {
                                var acolj = a.Column(i);
                                temp = Operations<Complex<T>>.Multiply(alpha, bcolj[i]);
                                if (noconj)
                                {
                                    // The first i entries of column i of A, which are row i of Aᵀ,
                                    // are paired with the i entries of x already solved.
                                    temp = Operations<Complex<T>>.Subtract(temp, BlasInternalOperations<T>.Dot(i, acolj, bcolj));
                                    j1 = i;
                                    if (nounit)
                                    {
                                        temp = Operations<Complex<T>>.Divide(temp, a[i, i]);
                                    }
                                }
                                else
                                {
                                    // The conjugate transpose uses ConjugateDot, and its divisor
                                    // is the conjugate of the diagonal, because the diagonal of Aᴴ
                                    // is conj(a[i,i]).
                                    temp = Operations<Complex<T>>.Subtract(temp, BlasInternalOperations<T>.ConjugateDot(i, acolj, bcolj));
                                    j1 = i;
                                    if (nounit)
                                    {
                                        temp = Operations<Complex<T>>.Divide(temp, Complex<T>.Conjugate(a[i, i]));
                                    }
                                }
                                bcolj[i] = temp;
                            }
                        }
                    }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            var bcolj = b.Column(j);
                            // Lower A transposed is upper triangular, so rows are solved from the
                            // bottom up against the entries below the diagonal.
                            for (i = m - 1; i >= 0; i--)
                            {
                                var acolj = a.Column(i);
                                temp = Operations<Complex<T>>.Multiply(alpha, bcolj[i]);
                                if (noconj)
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp, BlasInternalOperations<T>.Dot(m - i - 1,
                                        acolj.From(i + 1), bcolj.From(i + 1)));
                                    j1 = m;
                                    if (nounit)
                                    {
                                        temp = Operations<Complex<T>>.Divide(temp, a[i, i]);
                                    }
                                }
                                else
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp, BlasInternalOperations<T>.ConjugateDot(m - i - 1,
                                        acolj.From(i + 1), bcolj.From(i + 1)));
                                    j1 = m;
                                    if (nounit)
                                    {
                                        temp = Operations<Complex<T>>.Divide(temp, Complex<T>.Conjugate(a[i, i]));
                                    }
                                }
                                bcolj[i] = temp;
                            }
                        }
                    }
                }
            }
            else
            {
                // Right side, no transpose: X·A = alpha·B is solved column by column, because
                // column j of the result depends only on other result columns weighted by column j
                // of A.
                if (transa == TransposeOperation.NonTranspose)
                {
                    if (upper)
                    {
                        // For upper A, column j depends on columns j2 < j, so columns are finished
                        // left to right.
                        for (j = 0; j < n; j++)
                        {
                            var bcolj = b.Column(j);
                            var acolj = a.Column(j);
                            if (alpha != one)
                            {
                                BlasInternalOperations<T>.Scale(m, alpha, bcolj);
                                i = m;
                            }
                            for (j2 = 0; j2 < j; j2++)
                            {
                                var bcolj2 = b.Column(j2);
                                if (acolj[j2] != zero)
                                {
                                    // Column j2 of B already holds its final solution, and A[j2,
                                    // j] times that column is subtracted from column j.
                                    BlasInternalOperations<T>.AddScaled(m, bcolj, Operations<Complex<T>>.Negate(acolj[j2]), bcolj2);
                                    i = m;
                                }
                            }
                            if (nounit)
                            {
                                // The reciprocal of the diagonal is computed once and applied with
                                // a single scaling instead of m divisions.
                                temp = Operations<Complex<T>>.Divide(one, a[j, j]);
                                BlasInternalOperations<T>.Scale(m, temp, bcolj);
                                i = m;
                            }
                        }
                    }
                    else
                    {
                        // For lower A, column j depends on columns j2 > j, so columns are finished
                        // right to left.
                        for (j = n - 1; j >= 0; j--)
                        {
                            var bcolj = b.Column(j);
                            var acolj = a.Column(j);
                            if (alpha != one)
                            {
                                BlasInternalOperations<T>.Scale(m, alpha, bcolj);
                                i = m;
                            }
                            for (j2 = j + 1; j2 < n; j2++)
                            {
                                var bcolj2 = b.Column(j2);
                                if (acolj[j2] != zero)
                                {
                                    BlasInternalOperations<T>.AddScaled(m, bcolj, Operations<Complex<T>>.Negate(acolj[j2]), bcolj2);
                                    i = m;
                                }
                            }
                            if (nounit)
                            {
                                temp = Operations<Complex<T>>.Divide(one, a[j, j]);
                                BlasInternalOperations<T>.Scale(m, temp, bcolj);
                                i = m;
                            }
                        }
                    }
                }
                else
                {
                    // Right side with a transpose: each column is finished first and then its
                    // contribution is pushed into the columns still pending. For upper A the order
                    // is right to left, because column j2 of A supplies the weights for columns j
                    // < j2.
                    if (upper)
                    {
                        for (j2 = n - 1; j2 >= 0; j2--)
                        {
                            var bcolj = b.Column(j2);
                            var acolj = a.Column(j2);
                            // Dividing by the diagonal first (conjugated for Aᴴ) completes the
                            // unscaled solution for column j2, since every later column has
                            // already pushed its share into it.
                            if (nounit)
                            {
                                if (noconj)
                                {
                                    temp = Operations<Complex<T>>.Divide(Complex<T>.One, a[j2, j2]);
                                }
                                else
                                {
                                    temp = Operations<Complex<T>>.Divide(Complex<T>.One,
                                        Complex<T>.Conjugate(a[j2, j2]));
                                }
                                BlasInternalOperations<T>.Scale(m, temp, bcolj);
                                i = m;
                            }
                            // Entry j of column j2 of A, conjugated for Aᴴ, weights how much of
                            // the finished column is removed from each earlier pending column j.
                            for (j = 0; j < j2; j++)
                            {
                                var bcolj2 = b.Column(j);
                                if (acolj[j] != zero)
                                {
                                    if (noconj)
                                    {
                                        temp = acolj[j];
                                    }
                                    else
                                    {
                                        temp = Complex<T>.Conjugate(acolj[j]);
                                    }
                                    BlasInternalOperations<T>.AddScaled(m, bcolj2, Operations<Complex<T>>.Negate(temp), bcolj);
                                    i = m;
                                }
                            }
                            // alpha comes last. Pending columns still hold unscaled B, so the
                            // whole system is solved for X/alpha, and each column is multiplied by
                            // alpha only once nothing else will read it.
                            if (alpha != one)
                            {
                                BlasInternalOperations<T>.Scale(m, alpha, bcolj);
                                i = m;
                            }
                        }
                    }
                    else
                    {
                        // For lower A the same scheme runs left to right, pushing updates into the
                        // columns after j2.
                        for (j2 = 0; j2 < n; j2++)
                        {
                            var bcolj = b.Column(j2);
                            var acolj = a.Column(j2);
                            if (nounit)
                            {
                                if (noconj)
                                {
                                    temp = Operations<Complex<T>>.Divide(Complex<T>.One, a[j2, j2]);
                                }
                                else
                                {
                                    temp = Operations<Complex<T>>.Divide(Complex<T>.One,
                                        Complex<T>.Conjugate(a[j2, j2]));
                                }
                                BlasInternalOperations<T>.Scale(m, temp, bcolj);
                                i = m;
                            }
                            // Rows below the diagonal of column j2 supply the weights for the
                            // later columns j > j2.
                            for (j = j2 + 1; j < n; j++)
                            {
                                var bcolj2 = b.Column(j);
                                if (acolj[j] != zero)
                                {
                                    if (noconj)
                                    {
                                        temp = acolj[j];
                                    }
                                    else
                                    {
                                        temp = Complex<T>.Conjugate(acolj[j]);
                                    }
                                    BlasInternalOperations<T>.AddScaled(m, bcolj2, Operations<Complex<T>>.Negate(temp), bcolj);
                                    i = m;
                                }
                            }
                            if (alpha != one)
                            {
                                BlasInternalOperations<T>.Scale(m, alpha, bcolj);
                                i = m;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites the strided vector x with the solution of op(A)·x = b for an n-by-n
        /// triangular A, where op is the identity, transpose or conjugate transpose. The diagonal
        /// is not read when diag is Unit. Unit stride takes index-based loops, and any other stride
        /// walks explicit positions derived from the start offset kx.
        /// </summary>
        public override void TriangularSolveInPlace(MatrixTriangle uplo, TransposeOperation trans,
            MatrixDiagonal diag, int n, Collections.Array2D<Mathematics.Complex<T>> a,
            Collections.ArraySlice<Mathematics.Complex<T>> x)
        {
            Complex<T> temp = Complex<T>.Zero, zero = Complex<T>.Zero;
            int info = 0, i, j, ix, jx, kx = 0;
            bool nounit;
            bool noconj;
            int lda = a.LeadingDimension;
            // xarray is indexed directly with zero-based positions. For a non-unit stride the
            // positions come from kx and incx.
            Array1D<Complex<T>> xarray = x.AsArray1D();
            int incx = x.Stride;

            // Test the input parameters
            info = 0;
            // The error codes follow the BLAS trsv argument positions, so lda reports 6 and a zero
            // stride reports 8.
            if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower)
            {
                info = 1;
            }
            else if (trans != TransposeOperation.NonTranspose && trans != TransposeOperation.Transpose
                && trans != TransposeOperation.ConjugateTranspose)
            {
                info = 2;
            }
            else if (diag != MatrixDiagonal.Unit && diag != MatrixDiagonal.NonUnitTriangular)
            {
                info = 3;
            }
            else if (n < 0)
            {
                info = 4;
            }
            else if (lda < Math.Max(1, n))
            {
                info = 6;
            }
            else if (incx == 0)
            {
                info = 8;
            }
            if (info != 0)
            {
                ManagedLapack.ReportInvalidArgument(A.AF.O(371), info);
                return;
            }

            // Quick return if possible
            if (n == 0) return;

            // noconj is set only for a plain transpose, which separates it from the conjugate
            // transpose in the branches below.
            noconj = trans == TransposeOperation.Transpose;
            nounit = diag == MatrixDiagonal.NonUnitTriangular;

            // kx is the one-based position of the first logical element, following the BLAS
            // convention. A negative stride starts from the far end: with n = 3 and incx = -2, kx
            // = 1 + 4 = 5, so the elements sit at indices 4, 2 and 0. When incx is 1, kx stays 0
            // but those branches never read it.
            if (incx <= 0)
            {
                kx = 1 - (n - 1) * incx;
            }
            else if (incx != 1)
            {
                kx = 1;
            }

            if (trans == TransposeOperation.NonTranspose)
            {
                #region Form x := inv(A)*x.

                // For upper A, back substitution runs from the last element to the first.
                if (uplo == MatrixTriangle.Upper)
                {
                    if (incx == 1)
                    {
                        for (j = n - 1; j >= 0; j--)
                        {
                            var acolj = a.Column(j);
                            // A zero entry adds nothing to the entries above it, so the update and
                            // the division are both skipped.
                            if (xarray[j] != zero)
                            {
                                if (nounit)
                                {
                                    xarray[j] = Operations<Complex<T>>.Divide(xarray[j], a[j, j]);
                                }
                                temp = xarray[j];
                                for (i = j - 1; i >= 0; i--)
                                {
                                    xarray[i] = Operations<Complex<T>>.Subtract(xarray[i],
                                        Operations<Complex<T>>.Multiply(temp, acolj[i]));
                                }
                            }
                        }
                    }
                    else
                    {
                        // jx is the zero-based index of the last logical element. Example n = 3,
                        // incx = 2: kx = 1 and jx = 1 + 4 - 1 = 4, so the walk visits indices 4, 2
                        // and 0.
                        jx = kx + (n - 1) * incx - 1;
                        for (j = n - 1; j >= 0; j--)
                        {
                            var acolj = a.Column(j);
                            if (xarray[jx] != zero)
                            {
                                if (nounit)
                                {
                                    xarray[jx] = Operations<Complex<T>>.Divide(xarray[jx], a[j, j]);
                                }
                                temp = xarray[jx];
                                // ix starts at the current element and steps back one stride per
                                // row above it.
                                ix = jx;
                                for (i = j - 1; i >= 0; i--)
                                {
                                    ix -= incx;
                                    xarray[ix] = Operations<Complex<T>>.Subtract(xarray[ix],
                                        Operations<Complex<T>>.Multiply(temp, acolj[i]));
                                }
                            }
                            jx -= incx;
                        }
                    }
                }
                else
                {
                    // For lower A, forward substitution runs from the first element, and each
                    // finished entry updates only the entries after it.
                    if (incx == 1)
                    {
                        for (j = 0; j < n; j++)
                        {
                            var acolj = a.Column(j);
                            if (xarray[j] != zero)
                            {
                                if (nounit)
                                {
                                    xarray[j] = Operations<Complex<T>>.Divide(xarray[j], a[j, j]);
                                }
                                temp = xarray[j];
                                // With unit stride, x.From(j + 1) and acolj.From(j + 1) line up
                                // the n - j - 1 entries below the diagonal for a single scaled
                                // subtraction.
                                BlasInternalOperations<T>.AddScaled(n - j - 1, x.From(j + 1),
                                    Operations<Complex<T>>.Negate(temp), acolj.From(j + 1));
                            }
                        }
                    }
                    else
                    {
                        // kx - 1 converts the one-based start to an index, so jx begins at the
                        // first logical element.
                        jx = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            var acolj = a.Column(j);
                            if (xarray[jx] != zero)
                            {
                                if (nounit)
                                {
                                    xarray[jx] = Operations<Complex<T>>.Divide(xarray[jx], a[j, j]);
                                }
                                temp = xarray[jx];
                                ix = jx;
                                for (i = j + 1; i < n; i++)
                                {
                                    ix += incx;
                                    xarray[ix] = Operations<Complex<T>>.Subtract(xarray[ix],
                                        Operations<Complex<T>>.Multiply(temp, acolj[i]));
                                }
                            }
                            jx += incx;
                        }
                    }
                }

                #endregion
            }
            else
            {
                #region Form x := inv(A')*x or inv(conjg(A'))*x.

                // For a transpose, upper A acts as lower triangular, so entries are solved
                // forward. Each entry subtracts the dot product of the part of column j above the
                // diagonal with the entries already solved.
                if (uplo == MatrixTriangle.Upper)
                {
                    if (incx == 1)
                    {
                        for (j = 0; j < n; j++)
                        {
                            var acolj = a.Column(j);
                            temp = xarray[j];
                            if (noconj)
                            {
                                // SliceDot pairs the first j entries of column j with the first j
                                // entries of x, which are already final.
                                temp = Operations<Complex<T>>.Subtract(temp, BlasInternalOperations<T>.SliceDot(j, acolj, x));
                                i = j;
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Divide(temp, a[j, j]);
                                }
                            }
                            else
                            {
                                // The conjugate transpose uses the conjugated dot product and the
                                // conjugated diagonal as divisor.
                                temp = Operations<Complex<T>>.Subtract(temp, BlasInternalOperations<T>.SliceConjugateDot(j, acolj, x));
                                i = j;
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Divide(temp, Complex<T>.Conjugate(a[j, j]));
                                }
                            }
                            xarray[j] = temp;
                        }
                    }
                    else
                    {
                        jx = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            var acolj = a.Column(j);
                            // ix restarts at the first logical element for each j, because the dot
                            // product always runs over x[0..j-1].
                            ix = kx - 1;
                            temp = xarray[jx];
                            if (noconj)
                            {
                                for (i = 0; i < j; i++)
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp, Operations<Complex<T>>.Multiply(acolj[i],
                                        xarray[ix]));
                                    ix += incx;
                                }
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Divide(temp, a[j, j]);
                                }
                            }
                            else
                            {
                                for (i = 0; i < j; i++)
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp,
                                        Operations<Complex<T>>.ConjugateMultiply(acolj[i], xarray[ix]));
                                    ix += incx;
                                }
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Divide(temp, Complex<T>.Conjugate(a[j, j]));
                                }
                            }
                            xarray[jx] = temp;
                            jx += incx;
                        }
                    }
                }
                else
                {
                    if (incx == 1)
                    {
                        // Lower A transposed acts as upper triangular, so entries are solved from
                        // the last one back, against the entries below the diagonal.
                        for (j = n - 1; j >= 0; j--)
                        {
                            var acolj = a.Column(j);
                            temp = xarray[j];
                            if (noconj)
                            {
                                for (i = n - 1; i >= j + 1; i--)
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp, Operations<Complex<T>>.Multiply(acolj[i],
                                        xarray[i]));
                                }
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Divide(temp, a[j, j]);
                                }
                            }
                            else
                            {
                                for (i = n - 1; i >= j + 1; i--)
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp,
                                        Operations<Complex<T>>.ConjugateMultiply(acolj[i], xarray[i]));
                                }
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Divide(temp, Complex<T>.Conjugate(a[j, j]));
                                }
                            }
                            xarray[j] = temp;
                        }
                    }
                    else
                    {
                        // kx is moved to the one-based position of the last logical element, and
                        // jx is its index. Example n = 3, incx = 2: kx becomes 5 and jx = 4.
                        kx += (n - 1) * incx;
                        jx = kx - 1;
                        for (j = n - 1; j >= 0; j--)
                        {
                            var acolj = a.Column(j);
                            // ix restarts at the last element for each j and steps back to row j +
                            // 1, matching i running from n - 1 down.
                            ix = kx - 1;
                            temp = xarray[jx];
                            if (noconj)
                            {
                                for (i = n - 1; i >= j + 1; i--)
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp, Operations<Complex<T>>.Multiply(acolj[i],
                                        xarray[ix]));
                                    ix -= incx;
                                }
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Divide(temp, a[j, j]);
                                }
                            }
                            else
                            {
                                for (i = n - 1; i >= j + 1; i--)
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp,
                                        Operations<Complex<T>>.ConjugateMultiply(acolj[i], xarray[ix]));
                                    ix -= incx;
                                }
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Divide(temp, Complex<T>.Conjugate(a[j, j]));
                                }
                            }
                            xarray[jx] = temp;
                            jx -= incx;
                        }
                    }
                }

                #endregion
            }
        }

        #endregion

        #region Copy() overrides

        /// <summary>
        /// Passes every argument unchanged to the auxiliary Copy routine, which works with the
        /// triangle named by storedTriangle of the m-by-n matrix a.
        /// </summary>
        public override void Copy(MatrixTriangle storedTriangle, int m, int n, Collections.Array2D<Mathematics.Complex<T>> a,
            Collections.Array2D<Mathematics.Complex<T>> b)
        {
            ManagedBlas.LapackAuxiliary<T>.Copy(storedTriangle, m, n, a, b);
        }

        #endregion

        #region MatrixNorm() overrides

        /// <summary>
        /// A work array is created only for the infinity norm, with one entry per row. Math.Max(m,
        /// 1) keeps the length at least 1 when m is 0. Every other norm passes null.
        /// </summary>
        public override T FullMatrixNorm(MatrixNorm norm, int m, int n,
            Collections.Array2D<Mathematics.Complex<T>> a)
        {
            Array1D<T> work = null;
            if (norm == MatrixNorm.Infinity)
            {
                work = new Array1D<T>(Math.Max(m, 1));
            }
            return ManagedBlas.LapackAuxiliary<T>.Norm(norm, m, n, a, work);
        }

        /// <summary>
        /// Same work-array rule as the full norm: one entry per row, only for the infinity norm.
        /// Triangle and unit-diagonal handling are left to the auxiliary Norm overload.
        /// </summary>
        public override T TriangularMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle,
            MatrixDiagonal diag, int m, int n, Collections.Array2D<Mathematics.Complex<T>> a)
        {
            Array1D<T> work = null;
            if (norm == MatrixNorm.Infinity)
            {
                work = new Array1D<T>(Math.Max(m, 1));
            }
            return ManagedBlas.LapackAuxiliary<T>.Norm(norm, storedTriangle, diag, m, n, a, work);
        }

        /// <summary>
        /// The matrix is square, so the infinity-norm work array has n entries, at least one.
        /// </summary>
        public override T SymmetricMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n,
            Collections.Array2D<Mathematics.Complex<T>> a)
        {
            Array1D<T> work = null;
            if (norm == MatrixNorm.Infinity)
            {
                work = new Array1D<T>(Math.Max(n, 1));
            }
            return ManagedBlas.LapackAuxiliary<T>.Norm(norm, storedTriangle, n, a, work);
        }

        /// <summary>
        /// For a Hermitian matrix the one norm and the infinity norm are equal, so both receive the
        /// n-entry work array. Other norms pass null.
        /// </summary>
        public override T HermitianMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle,
            int n, Collections.Array2D<Mathematics.Complex<T>> a)
        {
            Array1D<T> work = null;
            if (norm == MatrixNorm.Infinity || norm == MatrixNorm.One)
            {
                work = new Array1D<T>(Math.Max(n, 1));
            }
            return ManagedBlas.LapackAuxiliary<T>.HermitianNorm(norm, storedTriangle, n, a, work);
        }

        #endregion

        #region Name

        /// <summary>
        /// Joins a fixed prefix from A.AF.O(384) with the full type name of T, so each element type
        /// gets its own name.
        /// </summary>
        public override string Name
        {
            get
            {
                return A.AF.O(384) + typeof(T).ToString();
            }
        }

        #endregion

        #region Platform

        /// <summary>
        /// Always reports the generic platform.
        /// </summary>
        public override Platform Platform
        {
            get { return Platform.Generic; }
        }

        #endregion

        #region OneNorm() overrides

        /// <summary>
        /// Computes the sum of the absolute values of the elements of a vector.
        /// </summary>
        /// <param name="n">Length of the vector.</param>
        /// <param name="dx">Vector.</param>
        /// <returns>Computed norm.</returns>
        public override T OneNorm(int n, Collections.ArraySlice<T> dx)
        {
            // Result and temp are reset again below before use. temp carries the running sum
            // through both stride paths.
            T Result            = Operations<T>.Zero;

            T temp              = Operations<T>.Zero;
            int i               = 0;
            int nincx           = 0;
            int m               = 0;
            Array1D<T> x        = dx.AsArray1D();
            int incx            = dx.Stride;

            temp = Operations<T>.Zero;
            Result = Operations<T>.Zero;
            // A non-positive length or stride returns zero and reads no elements.
            if (n <= 0 || incx <= 0)
            {
                return Result;
            }
            if (incx == 1)
            {
                // The n % 6 leading elements are summed one at a time, so the main loop always has
                // whole groups of six. Example n = 14: m = 2, x[0] and x[1] are added first, then
                // groups start at 2 and 8.
                m = n % 6;
                if (m != 0)
                {
                    i = 0;
                    while (i < m)
                    {
                        temp = Operations<T>.Add(temp, Operations<T>.Abs(x[i]));
                        i = i + 1;
                    }
                    // With fewer than six elements the leading loop has already covered all of
                    // them. Example n = 4: m = 4, and the sum of x[0..3] is returned here.
                    if (n < 6)
                    {
                        Result = temp;
                        return Result;
                    }
                }
                // i starts at m, the first element not yet summed. When n is a multiple of 6, m is
                // 0 and the grouped loop covers everything.
                i = m + 1 - 1;
                while (i < n)
                {
                    // Six absolute values are added per pass in index order, so the result matches
                    // a plain left-to-right sum.
                    temp = Operations<T>.Add(Operations<T>.Add(Operations<T>.Add(Operations<T>.Add(
                        Operations<T>.Add(Operations<T>.Add(temp, Operations<T>.Abs(x[i])), Operations<T>.Abs(x[i + 1])),
                        Operations<T>.Abs(x[i + 2])), Operations<T>.Abs(x[i + 3])), Operations<T>.Abs(x[i + 4])), Operations<T>.Abs(x[i + 5]));
                    i = i + 6;
                }
            }
            else
            {
                // nincx is one past the last stride position. Example n = 3, incx = 2: nincx = 6,
                // so indices 0, 2 and 4 are summed. incx is positive here, so only the first arm
                // of the loop test is taken.
                nincx = n * incx;
                i = 0;
                while (incx > 0 ? i <= nincx - 1 : i >= nincx - 1)
                {
                    temp = Operations<T>.Add(temp, Operations<T>.Abs(x[i]));
                    i += incx;
                }
            }
            Result = temp;
            return Result;
        }

        #endregion

        #endregion
    }
}
