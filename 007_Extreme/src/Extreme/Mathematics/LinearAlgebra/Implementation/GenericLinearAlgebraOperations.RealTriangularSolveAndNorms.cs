/*
 * Supplies generic, single-threaded versions of triangular matrix-vector multiply, triangular
 * solves with a vector or a matrix right-hand side, the index of the largest absolute entry, and
 * matrix norms, with all arithmetic going through Operations<T>. The triangular routines follow
 * the reference BLAS TRMV, TRSV and TRSM layout. They check arguments in BLAS order and report the
 * first bad one through ManagedLapack.XERBLA. They then pick a loop nest by triangle, transpose
 * flag and, for vectors, whether the stride is 1, and overwrite x or b in place. Triangle copies
 * and norms are handed to ManagedLapack<T>, and workspace is allocated only for the norms that
 * need it.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public partial class GenericLinearAlgebraOperations<T> : LinearAlgebraOperations<T>
    {
        /// <summary>
        /// Overwrites x with op(A)·x, where op(A) is the n-by-n triangle of a chosen by uplo, or
        /// its transpose. With diag Unit every diagonal entry is taken as one and is never read.
        /// Each branch orders its loop so that every original entry of x is read before it is
        /// overwritten: columns ascend when a column's off-diagonal part feeds earlier rows, and
        /// descend otherwise.
        /// </summary>
        public override void TriangularMultiplyInPlace(MatrixTriangle uplo, TransposeOperation trans, 
            MatrixDiagonal diag, int n, Array2D<T> a, ArraySlice<T> x)
        {
            T zero = Operations<T>.Zero,
                value = zero;
            int info = 0,
                index = 0,
                num6 = 0,
                kx = 0;
            bool nounit = false;
            int lda = a.LeadingDimension;
            // arrayX exposes the storage of x so entries can be addressed with explicit stride
            // arithmetic; incx is the step between consecutive logical elements.
            Array1D<T> arrayX = x.AsArray1D();
            int incx = x.Stride;

            // info receives the position of the first invalid argument in the standard BLAS
            // argument order, so a short lda reports 6 and a zero incx reports 8; once one check
            // fails, the later ones are not made.
            info = 0;
            if (uplo != MatrixTriangle.Lower && uplo != MatrixTriangle.Upper)
            {
                info = 1;
            }
            else if (trans != TransposeOperation.DoNotTranspose && trans != TransposeOperation.Transpose && trans != TransposeOperation.ConjugateTranspose)
            {
                info = 2;
            }
            else if (diag != MatrixDiagonal.Unit && diag != MatrixDiagonal.NonUnit)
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
            // The routine name and argument position go to XERBLA; if that call returns, x is left
            // untouched.
            if (info != 0)
            {
                ManagedLapack.XERBLA("XTRMV ", info);
                return;
            }
            else if (n == 0)
            {
                return;
            }
            nounit = diag == MatrixDiagonal.NonUnit;
            // kx is the 1-based storage position of logical element 0. For a negative stride the
            // vector is walked from the far end: with n = 3 and incx = -2, kx = 1 + 4 = 5, so
            // element 0 sits at storage index 4 and the next ones at 2 and 0. With incx == 1, kx
            // stays 0 because the unit-stride loops index arrayX directly and never use it.
            if (incx <= 0)
            {
                kx = 1 - (n - 1) * incx;
            }
            else if (incx != 1)
            {
                kx = 1;
            }
            // The no-transpose branches work column by column, adding multiples of columns into x,
            // while the transposed branches further down form each result as a dot product of a
            // column with x.
            if (trans == TransposeOperation.DoNotTranspose)
            {
                if (uplo == MatrixTriangle.Upper)
                {
                    if (incx == 1)
                    {
                        // Computes U·x with ascending columns: x[j] times the part of column j
                        // above the diagonal is added into x[0..j-1], and then x[j] is scaled by
                        // U[j,j]. Entries from j on are still original when column j is handled.
                        // Example with U = [[2,3],[0,4]] and x = (1,1): j = 0 gives (2,1); j = 1
                        // adds 3 into x[0] and scales x[1], giving (5,4).
                        for (int j = 0; j < n; j++)
                        {
                            Array1D<T> temp = a.Column(j);
                            // A zero x[j] contributes nothing to the other rows and stays zero
                            // after scaling, so the whole column is skipped.
                            if (Operations<T>.EqualTo(arrayX[j], zero))
                            {
                                continue;
                            }
                            value = arrayX[j];
                            // Axpy adds value times the first j entries of column j into the first
                            // j entries of x, which are the rows above the diagonal.
                            ManagedBlas<T>.Axpy(j, x, value, temp);
                            if (nounit)
                            {
                                arrayX[j] = Operations<T>.Multiply(arrayX[j], a[j, j]);
                            }
                        }
                        return;
                    }
                    // This is the strided form of the same loop: index tracks x[j] in storage, and
                    // num6 restarts at the start of x for every column to walk rows 0..j-1.
                    index = kx - 1;
                    for (int j = 0; j < n; j++)
                    {
                        Array1D<T> dArray2 = a.Column(j);
                        if (Operations<T>.EqualTo(arrayX[index], zero))
                        {
                            index += incx;
                            continue;
                        }
                        value = arrayX[index];
                        num6 = kx - 1;
                        for (int i = 0; i < j; i++)
                        {
                            arrayX[num6] = Operations<T>.Add(arrayX[num6], Operations<T>.Multiply(value, dArray2[i]));
                            num6 += incx;
                        }
                        if (nounit)
                        {
                            arrayX[index] = Operations<T>.Multiply(arrayX[index], a[j, j]);
                        }
                        index += incx;
                    }
                    return;
                }
                // Lower triangle: columns descend, so x[0..j] are still original when column j
                // adds x[j] times its part below the diagonal into x[j+1..n-1].
                if (incx == 1)
                {
                    for (int j = n - 1; j >= 0; j--)
                    {
                        Array1D<T> dArray3 = a.Column(j);
                        if (Operations<T>.EqualTo(arrayX[j], zero))
                        {
                            continue;
                        }
                        value = arrayX[j];
                        for (int i = n - 1; i >= j + 1; i--)
                        {
                            arrayX[i] = Operations<T>.Add(arrayX[i], Operations<T>.Multiply(value, dArray3[i]));
                        }
                        if (nounit)
                        {
                            arrayX[j] = Operations<T>.Multiply(arrayX[j], a[j, j]);
                        }
                    }
                    return;
                }
                // kx is moved to the last logical element because the inner loop walks rows n-1
                // down to j+1. With n = 3 and incx = 2 it goes from 1 to 5, which is storage index
                // 4.
                kx += (n - 1) * incx;
                index = kx - 1;
                for (int j = n - 1; j >= 0; j--)
                {
                    Array1D<T> dArray4 = a.Column(j);
                    if (Operations<T>.EqualTo(arrayX[index], zero))
                    {
                        index -= incx;
                        continue;
                    }
                    value = arrayX[index];
                    num6 = kx - 1;
                    for (int i = n - 1; i >= j + 1; i--)
                    {
                        arrayX[num6] = Operations<T>.Add(arrayX[num6], Operations<T>.Multiply(value, dArray4[i]));
                        num6 -= incx;
                    }
                    if (nounit)
                    {
                        arrayX[index] = Operations<T>.Multiply(arrayX[index], a[j, j]);
                    }
                    index -= incx;
                }
                return;
            }
            // Transposed paths: each result entry j becomes the diagonal term plus the dot product
            // of the off-diagonal part of column j with x. ConjugateTranspose takes this same path
            // as Transpose, which matches it for real entries.
            if (uplo == MatrixTriangle.Upper)
            {
                if (incx == 1)
                {
                    // For Uᵀ·x, x[j] depends on x[0..j], so j descends and every x[i] read for i <
                    // j is still original.
                    for (int j = n - 1; j >= 0; j--)
                    {
                        Array1D<T> dArray5 = a.Column(j);
                        value = arrayX[j];
                        if (nounit)
                        {
                            value = Operations<T>.Multiply(value, a[j, j]);
                        }
                        for (int i = j - 1; i >= 0; i--)
                        {
                            value = Operations<T>.Add(value, Operations<T>.Multiply(dArray5[i], arrayX[i]));
                        }
                        arrayX[j] = value;
                    }
                    return;
                }
                // index starts at the last logical element, and num6 steps down from it by incx to
                // reach rows j-1..0.
                index = kx + (n - 1) * incx - 1;
                for (int j = n - 1; j >= 0; j--)
                {
                    Array1D<T> dArray6 = a.Column(j);
                    value = arrayX[index];
                    num6 = index;
                    if (nounit)
                    {
                        value = Operations<T>.Multiply(value, a[j, j]);
                    }
                    for (int i = j - 1; i >= 0; i--)
                    {
                        num6 -= incx;
                        value = Operations<T>.Add(value, Operations<T>.Multiply(dArray6[i], arrayX[num6]));
                    }
                    arrayX[index] = value;
                    index -= incx;
                }
                return;
            }
            // For Lᵀ·x, x[j] uses x[j..n-1], so j ascends; the dot product runs over the n-j-1
            // entries below the diagonal, which are still original.
            if (incx == 1)
            {
                for (int j = 0; j < n; j++)
                {
                    Array1D<T> dArray7 = a.Column(j);
                    value = arrayX[j];
                    if (nounit)
                    {
                        value = Operations<T>.Multiply(value, a[j, j]);
                    }
                    value = Operations<T>.Add(value, ManagedBlas<T>.Dot(n - j - 1, dArray7.From(j + 1), x.From(j + 1)));
                    arrayX[j] = value;
                }
                return;
            }
            // This is the strided form: num6 starts at x[j] in storage and steps forward to the
            // rows below the diagonal.
            index = kx - 1;
            for (int j = 0; j < n; j++)
            {
                Array1D<T> dArray8 = a.Column(j);
                value = arrayX[index];
                num6 = index;
                if (nounit)
                {
                    value = Operations<T>.Multiply(value, a[j, j]);
                }
                for (int i = j + 1; i < n; i++)
                {
                    num6 += incx;
                    value = Operations<T>.Add(value, Operations<T>.Multiply(dArray8[i], arrayX[num6]));
                }
                arrayX[index] = value;
                index += incx;
            }
        }

        /// <summary>
        /// Overwrites b (m by n) with the solution X of op(A)·X = alpha·B when side is Left, or of
        /// X·op(A) = alpha·B when side is Right. A is the triangle of a, of order m on the left and
        /// n on the right. With diag Unit the diagonal is taken as ones and no division by it
        /// happens.
        /// </summary>
        public override void TriangularSolveInPlace(MatrixOperationSide side, MatrixTriangle uplo, TransposeOperation transa, MatrixDiagonal diag, int m, int n, T alpha, Array2D<T> a, Array2D<T> b)
        {
            T zero = Operations<T>.Zero,
                value = zero;
            int info = 0,
                j = 0,
                num10 = 0;
            bool flag = false,
             nounit = false,
             upper = false;
            int lda = a.LeadingDimension,
                num13 = b.LeadingDimension;

            // num10 is the order of A, which sets the minimum leading dimension checked for a: m
            // on the left and n on the right.
            flag = side == MatrixOperationSide.Left;
            if (flag)
            {
                num10 = m;
            }
            else
            {
                num10 = n;
            }
            nounit = diag == MatrixDiagonal.NonUnit;
            upper = uplo == MatrixTriangle.Upper;
            // Argument positions follow the BLAS TRSM order, so lda reports 9 and ldb (num13)
            // reports 11. The ldb check compares against m, the row count of B.
            info = 0;
            if (!flag && side != MatrixOperationSide.Right)
            {
                info = 1;
            }
            else if (!upper && uplo != MatrixTriangle.Lower)
            {
                info = 2;
            }
            else if (transa != TransposeOperation.DoNotTranspose && transa != TransposeOperation.Transpose && transa != TransposeOperation.ConjugateTranspose)
            {
                info = 3;
            }
            else if (diag != MatrixDiagonal.Unit && diag != MatrixDiagonal.NonUnit)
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
            else if (lda < Math.Max(1, num10))
            {
                info = 9;
            }
            else if (num13 < Math.Max(1, m))
            {
                info = 11;
            }
            if (info != 0)
            {
                ManagedLapack.XERBLA("TRSM ", info);
                return;
            }
            if (m == 0 || n == 0)
            {
                return;
            }
            // With alpha zero the solution is zero whatever A holds, so B is cleared and A is
            // never read.
            if (Operations<T>.EqualTo(alpha, zero))
            {
                for (j = 0; j < n; j++)
                {
                    Array1D<T> dArray = b.Column(j);
                    ArrayFunctions<T>.Fill(m, zero, dArray);
                }
                return;
            }
            if (flag)
            {
                if (transa == TransposeOperation.DoNotTranspose)
                {
                    if (upper)
                    {
                        // Back substitution on each column of B. After scaling by alpha, rows run
                        // from m-1 down. B[k,j] is divided by A[k,k] to become final, and then
                        // that value times the part of column k above the diagonal is subtracted
                        // from rows 0..k-1. A zero B[k,j] needs no elimination.
                        for (j = 0; j < n; j++)
                        {
                            Array1D<T> dArray2 = b.Column(j);
                            // Scaling is skipped when alpha is one, since it would leave B
                            // unchanged.
                            if (!Operations<T>.EqualTo(alpha, Operations<T>.One))
                            {
                                ManagedBlas<T>.Scale(m, alpha, dArray2);
                            }
                            for (int k = m - 1; k >= 0; k--)
                            {
                                Array1D<T> dArray3 = a.Column(k);
                                if (Operations<T>.EqualTo(dArray2[k], zero))
                                {
                                    continue;
                                }
                                if (nounit)
                                {
                                    dArray2[k] = Operations<T>.Divide(dArray2[k], a[k, k]);
                                }
                                ManagedBlas<T>.Axpy(k, dArray2, Operations<T>.Negate(dArray2[k]), dArray3);
                            }
                        }
                        return;
                    }
                    // Lower triangle: forward substitution with ascending rows, eliminating into
                    // rows k+1..m-1 through the shifted views From(k+1).
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> dArray4 = b.Column(j);
                        if (!Operations<T>.EqualTo(alpha, Operations<T>.One))
                        {
                            ManagedBlas<T>.Scale(m, alpha, dArray4);
                        }
                        for (int k = 0; k < m; k++)
                        {
                            Array1D<T> dArray5 = a.Column(k);
                            if (Operations<T>.EqualTo(dArray4[k], zero))
                            {
                                continue;
                            }
                            if (nounit)
                            {
                                dArray4[k] = Operations<T>.Divide(dArray4[k], a[k, k]);
                            }
                            ManagedBlas<T>.Axpy(m - k - 1, dArray4.From(k + 1), Operations<T>.Negate(dArray4[k]), dArray5.From(k + 1));
                        }
                    }
                    return;
                }
                // Aᵀ·X = alpha·B with A upper: row k becomes alpha·B[k,j] minus the dot product of
                // A[0..k-1,k] with the already solved rows 0..k-1, divided by A[k,k]. Rows ascend
                // so those rows are ready. Here alpha is applied per entry rather than by scaling
                // the column first.
                if (upper)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> dArray6 = b.Column(j);
                        for (int k = 0; k < m; k++)
                        {
                            Array1D<T> dArray7 = a.Column(k);
                            value = Operations<T>.Multiply(alpha, dArray6[k]);
                            value = Operations<T>.Subtract(value, ManagedBlas<T>.Dot(k, dArray7, dArray6));
                            if (nounit)
                            {
                                value = Operations<T>.Divide(value, a[k, k]);
                            }
                            dArray6[k] = value;
                        }
                    }
                    return;
                }
                // Lower triangle, transposed: rows descend, and the dot product covers rows
                // k+1..m-1, which are already solved.
                for (j = 0; j < n; j++)
                {
                    Array1D<T> dArray8 = b.Column(j);
                    for (int k = m - 1; k >= 0; k--)
                    {
                        Array1D<T> dArray9 = a.Column(k);
                        value = Operations<T>.Multiply(alpha, dArray8[k]);
                        value = Operations<T>.Subtract(value, ManagedBlas<T>.Dot(m - k - 1, dArray9.From(k + 1), dArray8.From(k + 1)));
                        if (nounit)
                        {
                            value = Operations<T>.Divide(value, a[k, k]);
                        }
                        dArray8[k] = value;
                    }
                }
                return;
            }
            // Right side: whole columns of B are combined, with entries of A as the coefficients,
            // and each Axpy or Scale covers all m rows.
            if (transa == TransposeOperation.DoNotTranspose)
            {
                if (upper)
                {
                    // X·A = alpha·B with A upper: column j becomes alpha·B[:,j] minus A[i,j] times
                    // each solved column i < j, divided by A[j,j]. Columns ascend so the earlier
                    // ones are final. The division is done as one reciprocal followed by a Scale.
                    // Example with m = 1, A = [[2,1],[0,4]], alpha = 1 and B = (4,10): column 0
                    // becomes 2, and column 1 becomes (10 - 1·2)/4 = 2.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<T> dArray10 = b.Column(j);
                        Array1D<T> dArray11 = a.Column(j);
                        if (!Operations<T>.EqualTo(alpha, Operations<T>.One))
                        {
                            ManagedBlas<T>.Scale(m, alpha, dArray10);
                        }
                        for (int i = 0; i < j; i++)
                        {
                            Array1D<T> dArray12 = b.Column(i);
                            if (Operations<T>.EqualTo(dArray11[i], zero))
                            {
                                continue;
                            }
                            ManagedBlas<T>.Axpy(m, dArray10, Operations<T>.Negate(dArray11[i]), dArray12);
                        }
                        // With a unit diagonal, column j is already final after the eliminations.
                        if (!nounit)
                        {
                            continue;
                        }
                        value = Operations<T>.Divide(Operations<T>.One, a[j, j]);
                        ManagedBlas<T>.Scale(m, value, dArray10);
                    }
                    return;
                }
                // Lower triangle: columns descend, since column j of X depends on the later
                // columns through A[i,j] for i > j.
                for (j = n - 1; j >= 0; j--)
                {
                    Array1D<T> dArray13 = b.Column(j);
                    Array1D<T> dArray14 = a.Column(j);
                    if (!Operations<T>.EqualTo(alpha, Operations<T>.One))
                    {
                        ManagedBlas<T>.Scale(m, alpha, dArray13);
                    }
                    for (int i = j + 1; i < n; i++)
                    {
                        Array1D<T> dArray15 = b.Column(i);
                        if (Operations<T>.EqualTo(dArray14[i], zero))
                        {
                            continue;
                        }
                        ManagedBlas<T>.Axpy(m, dArray13, Operations<T>.Negate(dArray14[i]), dArray15);
                    }
                    if (!nounit)
                    {
                        continue;
                    }
                    value = Operations<T>.Divide(Operations<T>.One, a[j, j]);
                    ManagedBlas<T>.Scale(m, value, dArray13);
                }
                return;
            }
            // X·Aᵀ = alpha·B with A upper gives B[:,i] = sum over k ≥ i of A[i,k]·X[:,k], so
            // columns are solved starting from the last. Each column is divided by A[i,i], then
            // its multiple A[j,i] is subtracted from every earlier column j, and only after that
            // is it scaled by alpha. Those updates therefore act on unscaled values, and each
            // column picks up alpha exactly once at the end of its own turn, which gives the same
            // result as scaling B first.
            if (upper)
            {
                for (int i = n - 1; i >= 0; i--)
                {
                    Array1D<T> dArray16 = b.Column(i);
                    Array1D<T> dArray17 = a.Column(i);
                    if (nounit)
                    {
                        value = Operations<T>.Divide(Operations<T>.One, a[i, i]);
                        ManagedBlas<T>.Scale(m, value, dArray16);
                    }
                    for (j = 0; j < i; j++)
                    {
                        Array1D<T> dArray18 = b.Column(j);
                        if (Operations<T>.EqualTo(dArray17[j], zero))
                        {
                            continue;
                        }
                        value = dArray17[j];
                        ManagedBlas<T>.Axpy(m, dArray18, Operations<T>.Negate(value), dArray16);
                    }
                    if (!Operations<T>.EqualTo(alpha, Operations<T>.One))
                    {
                        ManagedBlas<T>.Scale(m, alpha, dArray16);
                    }
                }
                return;
            }
            // Lower triangle, transposed: columns ascend, and each solved column is eliminated
            // from the later columns j > i using A[j,i].
            for (int i = 0; i < n; i++)
            {
                Array1D<T> dArray19 = b.Column(i);
                Array1D<T> dArray20 = a.Column(i);
                if (nounit)
                {
                    value = Operations<T>.Divide(Operations<T>.One, a[i, i]);
                    ManagedBlas<T>.Scale(m, value, dArray19);
                }
                for (j = i + 1; j < n; j++)
                {
                    Array1D<T> dArray21 = b.Column(j);
                    if (Operations<T>.EqualTo(dArray20[j], zero))
                    {
                        continue;
                    }
                    value = dArray20[j];
                    ManagedBlas<T>.Axpy(m, dArray21, Operations<T>.Negate(value), dArray19);
                }
                if (!Operations<T>.EqualTo(alpha, Operations<T>.One))
                {
                    ManagedBlas<T>.Scale(m, alpha, dArray19);
                }
            }
        }

        /// <summary>
        /// Overwrites x with the solution of op(A)·x = b, where b is x on entry and A is the n-by-n
        /// triangle of a chosen by uplo; diag Unit skips every division. It uses the same argument
        /// checks, kx offset and stride handling as TriangularMultiplyInPlace. Each loop runs in
        /// the opposite direction to the multiply for the same case, so solved entries are final
        /// before they are used.
        /// </summary>
        public override void TriangularSolveInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, Array2D<T> a, ArraySlice<T> x)
        {
            T zero = Operations<T>.Zero,
                value = zero;
            int info = 0,
                index = 0,
                num6 = 0,
                kx = 0;
            bool nounit = false;
            int lda = a.LeadingDimension;
            Array1D<T> arrayX = x.AsArray1D();
            int incx = x.Stride;


            info = 0;
            if (uplo != MatrixTriangle.Lower && uplo != MatrixTriangle.Upper)
            {
                info = 1;
            }
            else if (trans != TransposeOperation.DoNotTranspose && trans != TransposeOperation.Transpose && trans != TransposeOperation.ConjugateTranspose)
            {
                info = 2;
            }
            else if (diag != MatrixDiagonal.Unit && diag != MatrixDiagonal.NonUnit)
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
                ManagedLapack.XERBLA("XTRSV ", info);
                return;
            }
            if (n == 0)
            {
                return;
            }
            nounit = diag == MatrixDiagonal.NonUnit;
            if (incx <= 0)
            {
                kx = 1 - (n - 1) * incx;
            }
            else if (incx != 1)
            {
                kx = 1;
            }
            if (trans == TransposeOperation.DoNotTranspose)
            {
                if (uplo == MatrixTriangle.Upper)
                {
                    if (incx == 1)
                    {
                        // Back substitution: x[j] is finalised by dividing by U[j,j], and then
                        // x[j] times column j above the diagonal is subtracted from x[0..j-1].
                        // Example with U = [[2,3],[0,4]] and x = (11,8): j = 1 gives x[1] = 2 and
                        // x[0] = 11 - 6 = 5, and j = 0 then gives x[0] = 2.5.
                        for (int j = n - 1; j >= 0; j--)
                        {
                            Array1D<T> dArray = a.Column(j);
                            // A zero entry stays zero after division and eliminates nothing, so it
                            // is skipped.
                            if (Operations<T>.EqualTo(arrayX[j], zero))
                            {
                                continue;
                            }
                            if (nounit)
                            {
                                arrayX[j] = Operations<T>.Divide(arrayX[j], a[j, j]);
                            }
                            value = arrayX[j];
                            for (int i = j - 1; i >= 0; i--)
                            {
                                arrayX[i] = Operations<T>.Subtract(arrayX[i], Operations<T>.Multiply(value, dArray[i]));
                            }
                        }
                        return;
                    }
                    // index starts at the last logical element of x and moves down by incx, while
                    // num6 steps from it to the rows above.
                    index = kx + (n - 1) * incx - 1;
                    for (int j = n - 1; j >= 0; j--)
                    {
                        Array1D<T> dArray2 = a.Column(j);
                        if (Operations<T>.EqualTo(arrayX[index], zero))
                        {
                            index -= incx;
                            continue;
                        }
                        if (nounit)
                        {
                            arrayX[index] = Operations<T>.Divide(arrayX[index], a[j, j]);
                        }
                        value = arrayX[index];
                        num6 = index;
                        for (int i = j - 1; i >= 0; i--)
                        {
                            num6 -= incx;
                            arrayX[num6] = Operations<T>.Subtract(arrayX[num6], Operations<T>.Multiply(value, dArray2[i]));
                        }
                        index -= incx;
                    }
                    return;
                }
                // Lower triangle: forward substitution, subtracting x[j] times column j below the
                // diagonal from x[j+1..n-1] through shifted views.
                if (incx == 1)
                {
                    for (int j = 0; j < n; j++)
                    {
                        Array1D<T> dArray3 = a.Column(j);
                        if (Operations<T>.EqualTo(arrayX[j], zero))
                        {
                            continue;
                        }
                        if (nounit)
                        {
                            arrayX[j] = Operations<T>.Divide(arrayX[j], a[j, j]);
                        }
                        value = arrayX[j];
                        ManagedBlas<T>.Axpy(n - j - 1, x.From(j + 1), Operations<T>.Negate(value), dArray3.From(j + 1));
                    }
                    return;
                }
                index = kx - 1;
                for (int j = 0; j < n; j++)
                {
                    Array1D<T> dArray4 = a.Column(j);
                    if (Operations<T>.EqualTo(arrayX[index], zero))
                    {
                        index += incx;
                        continue;
                    }
                    if (nounit)
                    {
                        arrayX[index] = Operations<T>.Divide(arrayX[index], a[j, j]);
                    }
                    value = arrayX[index];
                    num6 = index;
                    for (int i = j + 1; i < n; i++)
                    {
                        num6 += incx;
                        arrayX[num6] = Operations<T>.Subtract(arrayX[num6], Operations<T>.Multiply(value, dArray4[i]));
                    }
                    index += incx;
                }
                return;
            }
            // Uᵀ·x = b: x[j] = (b[j] minus the dot product of U[0..j-1,j] with the solved
            // x[0..j-1]) / U[j,j], so j ascends.
            if (uplo == MatrixTriangle.Upper)
            {
                if (incx == 1)
                {
                    for (int j = 0; j < n; j++)
                    {
                        Array1D<T> dArray5 = a.Column(j);
                        value = arrayX[j];
                        value = Operations<T>.Subtract(value, ManagedBlas<T>.Dot(j, dArray5, x));
                        if (nounit)
                        {
                            value = Operations<T>.Divide(value, a[j, j]);
                        }
                        arrayX[j] = value;
                    }
                    return;
                }
                // num6 restarts at the first logical element for every j, walking the solved
                // entries x[0..j-1].
                index = kx - 1;
                for (int j = 0; j < n; j++)
                {
                    Array1D<T> dArray6 = a.Column(j);
                    value = arrayX[index];
                    num6 = kx - 1;
                    for (int i = 0; i < j; i++)
                    {
                        value = Operations<T>.Subtract(value, Operations<T>.Multiply(dArray6[i], arrayX[num6]));
                        num6 += incx;
                    }
                    if (nounit)
                    {
                        value = Operations<T>.Divide(value, a[j, j]);
                    }
                    arrayX[index] = value;
                    index += incx;
                }
                return;
            }
            // Lᵀ·x = b: j descends, and each step subtracts products with the solved entries
            // x[j+1..n-1].
            if (incx == 1)
            {
                for (int j = n - 1; j >= 0; j--)
                {
                    Array1D<T> dArray7 = a.Column(j);
                    value = arrayX[j];
                    for (int i = n - 1; i >= j + 1; i--)
                    {
                        value = Operations<T>.Subtract(value, Operations<T>.Multiply(dArray7[i], arrayX[i]));
                    }
                    if (nounit)
                    {
                        value = Operations<T>.Divide(value, a[j, j]);
                    }
                    arrayX[j] = value;
                }
                return;
            }
            // kx is moved to the last logical element so that num6 can walk rows n-1 down to j+1
            // for every column.
            kx += (n - 1) * incx;
            index = kx - 1;
            for (int j = n - 1; j >= 0; j--)
            {
                Array1D<T> dArray8 = a.Column(j);
                value = arrayX[index];
                num6 = kx - 1;
                for (int i = n - 1; i >= j + 1; i--)
                {
                    value = Operations<T>.Subtract(value, Operations<T>.Multiply(dArray8[i], arrayX[num6]));
                    num6 -= incx;
                }
                if (nounit)
                {
                    value = Operations<T>.Divide(value, a[j, j]);
                }
                arrayX[index] = value;
                index -= incx;
            }
        }


        /// <summary>
        /// Returns the 0-based logical position of the first entry with the largest absolute value
        /// among the first n entries of dx. It returns -1 when n &lt; 1 or the stride is not
        /// positive, and 0 for a single element. Only a strictly greater value replaces the current
        /// best, so ties keep the earliest index: for (3, -5, 5) the result is 1.
        /// </summary>
        public override int AbsoluteMaxIndex(int n, ArraySlice<T> dx)
        {
            int result = 0;
            T value = Operations<T>.Zero;
            int num = 0,
                num3 = 0;
            Array1D<T> arrayX = dx.AsArray1D();
            int incx = dx.Stride;

            result = -1;
            if (n < 1 || incx <= 0)
            {
                return result;
            }
            result = 0;
            if (n == 1)
            {
                return result;
            }
            if (incx == 1)
            {
                value = Operations<T>.Abs(arrayX[0]);
                for (num = 1; num < n; num++)
                {
                    if (Operations<T>.GreaterThan(Operations<T>.Abs(arrayX[num]), value))
                    {
                        result = num;
                        value = Operations<T>.Abs(arrayX[num]);
                    }
                }
            }
            else
            {
                // num3 is the storage offset of logical element num; it is advanced by the stride
                // while num counts elements.
                num3 = 0;
                value = Operations<T>.Abs(arrayX[0]);
                num3 += incx;
                for (num = 1; num < n; num++)
                {
                    if (Operations<T>.GreaterThan(Operations<T>.Abs(arrayX[num3]), value))
                    {
                        result = num;
                        value = Operations<T>.Abs(arrayX[num3]);
                    }
                    num3 += incx;
                }
            }
            return result;
        }

        public override void Copy(MatrixTriangle storedTriangle, int m, int n, Array2D<T> a, Array2D<T> b)
        {
            ManagedLapack<T>.CopyTriangle(storedTriangle, m, n, a, b);
        }

        public override T FullMatrixNorm(MatrixNorm norm, int m, int n, Array2D<T> a)
        {
            // Only the infinity norm gets a workspace. It is sized max(m,1) so it is never
            // zero-length, and the other norms pass a null array.
            Array1D<T> work = norm == MatrixNorm.Infinity ? new Array1D<T>(Math.Max(m, 1)) : (T[])null;
            return ManagedLapack<T>.Norm(norm, m, n, a, work);
        }

        public override T TriangularMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag, int m, int n, Array2D<T> a)
        {
            // The same workspace rule applies as for FullMatrixNorm; the triangle and diagonal
            // flags are passed to ManagedLapack<T>.Norm along with a.
            Array1D<T> work = norm == MatrixNorm.Infinity ? new Array1D<T>(Math.Max(m, 1)) : (T[])null;
            return ManagedLapack<T>.Norm(norm, storedTriangle, diag, m, n, a, work);
        }


        /// <summary>
        /// Computes the norm a symmetric matrix.
        /// </summary>
        /// <param name="norm">The norm type.</param>
        /// <param name="storedTriangle">The stored triangle.</param>
        /// <param name="n">The number of rows and columns.</param>
        /// <param name="a">The n-by-n matrix.</param>
        public override T SymmetricMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<T> a)
        {
            // Unlike the full and triangular cases, both the one norm and the infinity norm get a
            // workspace of length max(n,1) here; for a symmetric matrix these two norms are equal.
            Array1D<T> work = norm == MatrixNorm.Infinity || norm == MatrixNorm.One ? new Array1D<T>(Math.Max(n, 1)) : (T[])null;
            return ManagedLapack<T>.Norm(norm, storedTriangle, n, a, work);
        }

        /// <summary>
        /// The getter always returns 1. Assignments are accepted but have no effect, so the
        /// property still reads back as 1.
        /// </summary>
        public override int MaxDegreeOfParallelism
        {
            get
            {
                return 1;
            }
            set
            {
                // Not supported.
            }
        }
        public override bool HasSharedDegreeOfParallelism
        {
            get { return false; }
        }
    }
}
