/*
 * Implements three complex single-precision dense kernels in the style of BLAS. The first is a
 * Hermitian multiply-add, C := alpha*A*B + beta*C or alpha*B*A + beta*C. The second is a
 * triangular multiply, B := alpha*op(A)*B or alpha*B*op(A). The third is a triangular solve with
 * the same shapes, where op(A) is inv(A), inv(A^T) or inv(A^H). Each method checks its arguments,
 * passes the first bad one to ManagedLapack.ReportError and returns without writing. It then takes
 * the quick exits and works column by column with vector kernels (ZAXPY, ZSCAL, ZDOTU, ZDOTC) on
 * Array2D column and row views. Results overwrite c or b, so each loop order keeps every entry it
 * reads at the value it needs.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Contains operations related to linear algebra.
    /// </summary>
    public partial class ManagedLinearAlgebraOperationsOfSingle : LinearAlgebraOperations<float>
    {
        #region By Complex Single Precision
        /// <summary>
        /// Multiples two Hermitian matrices.
        /// </summary>
        /// <param name="side">
        /// Specifies whether matrix <paramref name="a"/> multiplies matrix 
        /// <paramref name="b"/> from the left or right.
        /// </param>
        /// <param name="triangle">
        /// Specifies whether the matrix <paramref name="a"/> is upper or 
        /// lower triangular.
        /// </param>
        /// <param name="m">
        /// Specifies the number of rows of <paramref name="a"/>. The matrix 
        /// <paramref name="a"/> must be square.
        /// </param>
        /// <param name="n">
        /// Specifies the number of rows and columns of matrix
        /// <paramref name="b"/>.
        /// </param>
        /// <param name="alpha">
        /// Specifies the scalar <paramref name="alpha"/>. If 
        /// alpha is zero, no accesses are made to <paramref name="a"/> and 
        /// <paramref name="b"/> can be <c>NULL</c>.
        /// </param>
        /// <param name="a">
        /// Specifies the matrix <paramref name="a"/>.
        /// </param>
        /// <param name="b">
        /// Specifies the matrix <paramref name="b"/>.
        /// </param>
        /// <param name="beta">
        /// Specifies the scalar <paramref name="beta"/>. If 
        /// <paramref name="beta"/> is zero, then the result in matrix
        /// <paramref name="c"/> will be overwritten.
        /// </param>
        /// <param name="c">
        /// Specifies the matrix <paramref name="c"/>.
        /// </param>
        public override void HermitianMultiplyAndAddInPlace(
          MatrixOperationSide side, MatrixTriangle triangle, int m, int n, Complex<float> alpha, Array2D<Complex<float>> a, Array2D<Complex<float>> b, Complex<float> beta,
          Array2D<Complex<float>> c)
        {
            // temp1 holds alpha times an entry of B or of A's diagonal. temp2 holds the
            // accumulated product of B with the stored triangle of A, read as if transposed.
            Complex<float> temp1 = Complex<float>.Zero;
            Complex<float> temp2 = Complex<float>.Zero;

            int i = 0, j = 0, info = 0;
            // rdim is the order of the square matrix A: m when A multiplies from the left, n when
            // it multiplies from the right. It is used only to check lda.
            int rdim = 0, ai = 0, bj = 0, lda = 0, ldb = 0, ldc = 0;
            bool cond = false;
            lda = a.LeadingDimension;
            ldb = b.LeadingDimension;
            ldc = c.LeadingDimension;
            if (side == MatrixOperationSide.Left)
            {
                rdim = m;
            }
            else
            {
                rdim = n;
            }
            // cond is true when A's upper triangle is stored. Otherwise the lower triangle is
            // read, and the other half is taken as the conjugate of the stored half.
            cond = triangle == MatrixTriangle.Upper;
            //
            //     Test the input parameters.
            //
            info = 0;
            // info is the 1-based position of the first invalid argument in a BLAS-style argument
            // list where each leading dimension follows its array: side=1, triangle=2, m=3, n=4,
            // alpha=5, a=6, lda=7, b=8, ldb=9, beta=10, c=11, ldc=12. Checks run in that order, so
            // only the first failure is reported.
            if (((side != MatrixOperationSide.Left) && (side != MatrixOperationSide.Right)))
            {
                info = 1;
            }
            else if (((!cond) && (triangle != MatrixTriangle.Lower)))
            {
                info = 2;
            }
            else if (m < 0)
            {
                info = 3;
            }
            else if (n < 0)
            {
                info = 4;
            }
            else if (lda < Math.Max(1, rdim))
            {
                info = 7;
            }
            else if (ldb < Math.Max(1, m))
            {
                info = 9;
            }
            else if (ldc < Math.Max(1, m))
            {
                info = 12;
            }

            // On a bad argument the error goes to ReportError with the routine name, and c is left
            // untouched.
            if ((info != 0))
            {
                ManagedLapack.ReportError("ZHEMM ", info);
                return;
            }
            //
            //     Quick return if possible.
            //

            if ((m == 0) || (n == 0) || ((alpha == Complex<float>.Zero) && (beta == Complex<float>.One)))
            {
                return;
            }

            // With alpha zero, A and B are never read. C only needs to be cleared or scaled by
            // beta.
            if ((alpha == Complex<float>.Zero))
            {
                // Filling with zero rather than scaling by beta=0 matters: multiplying by zero
                // would leave any NaN or infinity already in C in place.
                if ((beta == Complex<float>.Zero))
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<float>> c_j = c.Column(j);
                        ArrayOperationsOfComplexSingle.DefaultInstance.FillWithValue(m, Complex<float>.Zero, c_j);
                    }
                    return;
                }
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<float>> c_j = c.Column(j);
                    // ZSCAL scales the first m entries of column j of C by beta.
                    ZSCAL(m, beta, c_j);
                }
                return;
            }
            // Left side: A is m-by-m and every column of C depends only on the matching column of
            // B.
            if ((side == MatrixOperationSide.Left))
            {
                //
                //        Form  C := alpha*A*B + beta*C.
                //
                if ((cond))
                {
                    // Upper storage, worked for m=2, A=[[a00,a01],[conj(a01),a11]], B column
                    // (b0,b1). At i=0, C0 = beta*C0 + alpha*b0*Re(a00). At i=1, C0 gains
                    // alpha*b1*a01, and C1 = beta*C1 + alpha*b1*Re(a11) + alpha*conj(a01)*b0. That
                    // is exactly alpha*A*B + beta*C.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<float>> B_j = b.Column(j);
                        Array1D<Complex<float>> c_j = c.Column(j);
                        // Ascending i is required. Row ai < i of C already had beta applied in its
                        // own iteration, so the later additions are not scaled again by beta.
                        for (i = 0; i < m; i++)
                        {
                            Array1D<Complex<float>> v_i = a.Column(i);
                            temp1 = alpha * B_j[i];
                            // r1 and r2 accumulate the real and imaginary parts of temp2 as plain
                            // floats. They are combined into a complex value only after the inner
                            // loop.
                            float r1 = 0, r2 = 0;
                            for (ai = 0; ai < i; ai++)
                            {
                                Complex<float> aai = v_i[ai];
                                // Stored column i of A above the diagonal holds A[ai,i], so this
                                // adds A[ai,i]*alpha*B[i,j] to row ai.
                                c_j[ai] = c_j[ai] + (temp1 * aai);
                                // The same stored entry, used conjugated with B[ai,j], stands in
                                // for the unstored A[i,ai] = conj(A[ai,i]). ConjugateMultiply
                                // returns the real part and gives the imaginary part through y.
                                float x = ComplexSingleOperations.ConjugateMultiply(aai, B_j[ai], out var y);
                                r1 += x;
                                r2 += y;
                            }

                            temp2 = new Complex<float>(r1, r2);
                            // When beta is zero, the old C[i,j] is never read, so whatever it held
                            // cannot reach the result.
                            if (beta == Complex<float>.Zero)
                            {
                                // Only the real part of the diagonal is used, since a Hermitian
                                // matrix has a real diagonal. Any imaginary part stored there is
                                // ignored.
                                c_j[i] = temp1 * a[i, i].Re + alpha * temp2;
                            }
                            else
                            {
                                c_j[i] = beta * c_j[i] + temp1 * a[i, i].Re + alpha * temp2;
                            }
                        }
                    }
                    return;
                }
                // Lower storage mirrors the upper case. Stored entries lie below the diagonal, so
                // rows are visited from the bottom up.
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<float>> U_j = b.Column(j);
                    Array1D<Complex<float>> c_j = c.Column(j);
                    // Descending i plays the same role as ascending i in the upper case. Rows ai >
                    // i were finalized with beta before they receive later contributions.
                    for (i = m - 1; i >= 0; i--)
                    {
                        Array1D<Complex<float>> v_i = a.Column(i);
                        temp1 = alpha * U_j[i];
                        float r1 = 0, r2 = 0;
                        // Only rows strictly below the diagonal of column i are stored, giving
                        // m-i-1 products.
                        for (ai = i + 1; ai < m; ai++)
                        {
                            Complex<float> aai = v_i[ai];
                            c_j[ai] = c_j[ai] + (temp1 * aai);
                            float x = ComplexSingleOperations.ConjugateMultiply(aai, U_j[ai], out var y);
                            r1 += x;
                            r2 += y;
                        }

                        temp2 = new Complex<float>(r1, r2);
                        if (beta == Complex<float>.Zero)
                        {
                            c_j[i] = temp1 * a[i, i].Re + alpha * temp2;
                        }
                        else
                        {
                            c_j[i] = beta * c_j[i] + temp1 * a[i, i].Re + alpha * temp2;
                        }
                    }
                }
                return;
            }
            // Right side: A is n-by-n. Column j of C is beta*C_j plus a combination of all n
            // columns of B weighted by column j of the full Hermitian A.
            for (j = 0; j < n; j++)
            {
                //
                //        Form  C := alpha*B*A + beta*C.
                //
                Array1D<Complex<float>> c_j = c.Column(j);
                Array1D<Complex<float>> U_j = b.Column(j);
                Array1D<Complex<float>> v_j = a.Column(j);
                // w_j is row j of A. For bj on the unstored side of the diagonal, it supplies
                // A[j,bj], whose conjugate equals A[bj,j].
                ArraySlice<Complex<float>> w_j = a.Row(j);
                // The diagonal weight uses only Re(A[j,j]), as in the left-side case.
                temp1 = alpha * a[j, j].Re;
                // This pass writes every entry of column j before any ZAXPY adds to it. With beta
                // zero, the old contents are never read.
                if ((beta == Complex<float>.Zero))
                {
                    for (i = 0; i < m; i++)
                    {
                        c_j[i] = temp1 * U_j[i];
                    }
                }
                else
                {
                    for (i = 0; i < m; i++)
                    {
                        c_j[i] = beta * c_j[i] + temp1 * U_j[i];
                    }
                }
                // For bj < j the needed weight is A[bj,j], which lies above the diagonal. Upper
                // storage reads it directly from column j; lower storage takes the conjugate of
                // A[j,bj] from row j.
                for (bj = 0; bj < j; bj++)
                {
                    Array1D<Complex<float>> U_bj = b.Column(bj);
                    if ((cond))
                    {
                        temp1 = alpha * v_j[bj];
                    }
                    else
                    {
                        // ConjugateMultiply yields alpha times the conjugate of the stored
                        // A[j,bj], which stands for the unstored A[bj,j].
                        temp1 = Complex<float>.ConjugateMultiply(w_j[bj], alpha);
                    }
                    // Adds temp1 times column bj of B into column j of C, over m rows.
                    ZAXPY(m, temp1, U_bj, c_j);
                }

                // For bj > j the weight A[bj,j] lies below the diagonal. It is therefore direct
                // under lower storage and conjugated from row j under upper storage.
                for (bj = j + 1; bj < n; bj++)
                {
                    Array1D<Complex<float>> U_bj = b.Column(bj);
                    if ((cond))
                    {
                        temp1 = Complex<float>.ConjugateMultiply(w_j[bj], alpha);
                    }
                    else
                    {
                        temp1 = alpha * v_j[bj];
                    }
                    ZAXPY(m, temp1, U_bj, c_j);
                }
            }
        }

        /// <summary>
        /// Multiplies two complex triangular matrices.
        /// </summary>
        /// <param name="side">Specifies whether op(a) multiplies b from the left or right.</param>
        /// <param name="triangle">Specifies whether the matrix a is upper or lower triangular.</param>
        /// <param name="transA">Specifies whether the matrix a or its transpose is to be used.</param>
        /// <param name="diag">Specifies whether the matrix a is assumed to be unit triangular.</param>
        /// <param name="m">
        /// Specifies the number of rows of the matrix b, and the order of A 
        /// when side = MatrixOperationSide.Left.
        /// </param>
        /// <param name="n">
        /// Specifies the number of rows of b, and the order of a 
        /// when side = MatrixOperationSide.Right.
        /// </param>
        /// <param name="alpha">
        /// Specifies the scalar alpha. When <paramref name="alpha"/> is zero, 
        /// then a and b need not be set before entry.
        /// </param>
        /// <param name="a">The matrix A.</param>
        /// <param name="b">The m-by-n matrix.</param>
        public override void TriangularMultiplyInPlace(
          MatrixOperationSide side, MatrixTriangle triangle, TransposeOperation transA, MatrixDiagonal diag, int m, int n, Complex<float> alpha, Array2D<Complex<float>> a, Array2D<Complex<float>> b)
        {
            // temp carries one scaled entry of B or one combination coefficient between the vector
            // kernel calls.
            Complex<float> temp = Complex<float>.Zero;

            int i = 0, j = 0, info = 0, k = 0;
            // nrowa is the order of A (m for left, n for right) and serves only in the lda check.
            int nrowa = 0;
            int lda = 0, ldb = 0;
            bool lside = false, upper = false, nounit = false, noconj = false;
            lda = a.LeadingDimension;
            ldb = b.LeadingDimension;
            lside = side == MatrixOperationSide.Left;
            if (lside)
            {
                nrowa = m;
            }
            else
            {
                nrowa = n;
            }
            // noconj is true only for a plain transpose. ConjugateTranspose leaves it false, and
            // NoTranspose never reaches the code that reads it.
            noconj = transA == TransposeOperation.Transpose;
            upper = triangle == MatrixTriangle.Upper;
            nounit = diag == MatrixDiagonal.NonUnit;
            //
            //     Test the input parameters.
            //
            info = 0;
            // Codes count argument positions: side=1, triangle=2, transA=3, diag=4, m=5, n=6,
            // alpha=7, a=8, lda=9, b=10, ldb=11. Only the first failing check is reported.
            if (((!lside) && (side != MatrixOperationSide.Right)))
            {
                info = 1;
            }
            else if (((!upper) && (triangle != MatrixTriangle.Lower)))
            {
                info = 2;
            }
            else if (((transA != TransposeOperation.NoTranspose) &&
                       ((transA != TransposeOperation.ConjugateTranspose) && (transA != TransposeOperation.Transpose))))
            {
                info = 3;
            }
            else if (((diag != MatrixDiagonal.Unit) && (diag != MatrixDiagonal.NonUnit)))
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
            if ((info != 0))
            {
                // On a bad argument the error is reported and b is left as it was.
                ManagedLapack.ReportError("ZTRMM ", info);
                return;
            }
            //
            //     Quick return if possible.
            //
            if ((m == 0) || (n == 0))
            {
                // An empty b needs no work, and A is not read.
                return;
            }
            //
            //     And when  alpha.eq.zero.
            //
            if ((alpha == Complex<float>.Zero))
            {
                // With alpha zero the product is zero whatever A holds. b is cleared column by
                // column and A is never touched.
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<float>> b_j = b.Column(j);
                    ArrayOperationsOfComplexSingle.DefaultInstance.FillWithValue(m, Complex<float>.Zero, b_j);
                }
                return;
            }
            //
            //     Start the operations.
            //
            //           Form  B := alpha*A*B.
            //
            if ((lside))
            {
                // Left, no transpose: B := alpha*A*B, done in place one column of B at a time.
                if ((transA == TransposeOperation.NoTranspose))
                {
                    // if TransA = NoTranspose
                    if ((upper))
                    {
                        // Ascending k works because row i of A*B only uses rows k >= i of B.
                        // Worked for m=2: k=0 gives b0 = alpha*b0*a00. k=1 adds alpha*b1*a01 to b0
                        // and sets b1 = alpha*b1*a11. Each b[k,j] is read while still original.
                        for (j = 0; j < n; j++)
                        {
                            for (k = 0; k < m; k++)
                            {
                                // A zero entry contributes nothing, so its AXPY and rescaling are
                                // skipped, and the zero stays.
                                if (b[k, j] != Complex<float>.Zero)
                                {
                                    temp = alpha * b[k, j];
                                    // Adds alpha*b[k,j] times the part of column k of A above the
                                    // diagonal (k entries) to rows 0..k-1 of the column.
                                    ZAXPY(k, temp, a.Column(k), b.Column(j));
                                    if (nounit)
                                    {
                                        // The diagonal is applied after the AXPY, so the rows
                                        // above receive the unscaled temp. With Unit diagonal,
                                        // A[k,k] is not read and is taken as one.
                                        temp = temp * a[k, k];
                                    }
                                    b[k, j] = temp;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Lower triangular: row i uses rows k <= i, so going from the bottom up
                        // keeps each b[k,j] original until it is used.
                        for (j = 0; j < n; j++)
                        {
                            for (k = m - 1; k >= 0; k--)
                            {
                                if (b[k, j] != Complex<float>.Zero)
                                {
                                    temp = alpha * b[k, j];
                                    b[k, j] = temp;
                                    if (nounit)
                                    {
                                        b[k, j] = b[k, j] * a[k, k];
                                    }

                                    // Propagates the scaled original b[k,j] into the m-k-1 rows
                                    // below, using column k of A from row k+1.
                                    ZAXPY(m - k - 1, temp, a.ColumnFrom(k + 1, k), b.ColumnFrom(k + 1, j));
                                }
                            }
                        }
                    }
                    return;
                }
                // Left, transposed: B := alpha*A^T*B or alpha*A^H*B. With upper A, row i of the
                // result uses rows 0..i of B, so descending i reads rows above that are still
                // original.
                if ((upper))
                {
                    for (j = 0; j < n; j++)
                    {
                        for (i = m - 1; i >= 0; i--)
                        {
                            temp = b[i, j];
                            // Plain transpose uses A's entries as stored. The conjugate-transpose
                            // branch conjugates the diagonal and uses ZDOTC for the rest of the
                            // column.
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp = temp * a[i, i];
                                }
                                // ZDOTU sums A[r,i]*b[r,j] over the i rows r < i, which is row i
                                // of A^T times column j of B.
                                temp = temp + ZDOTU(i, a.Column(i), b.Column(j));
                            }
                            else
                            {
                                if (nounit)
                                {
                                    // ConjugateMultiply applies conj(A[i,i]) to temp, matching the
                                    // diagonal of A^H.
                                    temp = Complex<float>.ConjugateMultiply(a[i, i], temp);
                                }
                                temp = temp + ZDOTC(i, a.Column(i), b.Column(j));
                            }
                            // alpha is applied once, to the finished sum, instead of scaling the
                            // column beforehand.
                            b[i, j] = alpha * temp;
                        }
                    }
                    return;
                }
                // With lower A, row i of A^T*B uses rows i..m-1, so ascending i keeps the rows
                // below original.
                for (j = 0; j < n; j++)
                {
                    for (i = 0; i < m; i++)
                    {
                        temp = b[i, j];
                        if (noconj)
                        {
                            if (nounit)
                            {
                                temp = temp * a[i, i];
                            }
                            // The dot product runs over the m-i-1 entries of column i of A below
                            // the diagonal, against the same rows of column j of B.
                            temp = temp + ZDOTU(m - i - 1, a.ColumnFrom(i + 1, i), b.ColumnFrom(i + 1, j));
                        }
                        else
                        {
                            if (nounit)
                            {
                                temp = Complex<float>.ConjugateMultiply(a[i, i], temp);
                            }
                            temp = temp + ZDOTC(m - i - 1, a.ColumnFrom(i + 1, i), b.ColumnFrom(i + 1, j));
                        }

                        b[i, j] = alpha * temp;
                    }
                }
                return;
            }
            //
            //           Form  B := alpha*B*A.
            //
            if ((transA == TransposeOperation.NoTranspose))
            {
                // Right, no transpose: B := alpha*B*A. Column j of the result mixes columns k <= j
                // of B when A is upper.
                if ((upper))
                {
                    // Descending j keeps columns k < j unchanged until column j has read them.
                    for (j = n - 1; j >= 0; j--)
                    {
                        temp = alpha;
                        if (nounit)
                        {
                            temp = temp * a[j, j];
                        }

                        // Column j is first scaled by alpha times the diagonal, or by alpha alone
                        // for a unit diagonal. The off-diagonal columns are then added on top.
                        ZSCAL(m, temp, b.Column(j));
                        // Adds alpha*A[k,j] times the original column k, skipping zero
                        // coefficients.
                        for (k = 0; k < j; k++)
                        {
                            if (a[k, j] != Complex<float>.Zero)
                            {
                                temp = alpha * a[k, j];
                                ZAXPY(m, temp, b.Column(k), b.Column(j));
                            }
                        }
                    }
                }
                else
                {
                    // Lower A: column j uses columns k > j, so ascending j keeps those columns
                    // original.
                    for (j = 0; j < n; j++)
                    {
                        temp = alpha;
                        if (nounit)
                        {
                            temp = temp * a[j, j];
                        }
                        ZSCAL(m, temp, b.Column(j));
                        for (k = j + 1; k < n; k++)
                        {
                            if (a[k, j] != Complex<float>.Zero)
                            {
                                temp = alpha * a[k, j];
                                ZAXPY(m, temp, b.Column(k), b.Column(j));
                            }
                        }
                    }
                }
                return;
            }
            // Right, transposed: B := alpha*B*A^T or alpha*B*A^H. Here column k of B is scattered
            // into the columns it affects, rather than gathered into one column.
            if ((upper))
            {
                // Upper A: column k of B contributes A[j,k] (or its conjugate) to each column j <
                // k. Ascending k means each target column j was already scaled in its own earlier
                // iteration, and column k is still original when spread.
                for (k = 0; k < n; k++)
                {
                    for (j = 0; j < k; j++)
                    {
                        if (a[j, k] != Complex<float>.Zero)
                        {
                            if ((noconj))
                            {
                                temp = alpha * a[j, k];
                            }
                            else
                            {
                                temp = Complex<float>.ConjugateMultiply(a[j, k], alpha);
                            }
                            // Adds the coefficient times the still-unscaled column k into column
                            // j.
                            ZAXPY(m, temp, b.Column(k), b.Column(j));
                        }
                    }
                    // Column k is scaled last, after it has been used as a source in the loop
                    // above.
                    temp = alpha;
                    if (nounit)
                    {
                        if ((noconj))
                        {
                            temp = temp * a[k, k];
                        }
                        else
                        {
                            temp = Complex<float>.ConjugateMultiply(a[k, k], temp);
                        }
                    }
                    // When the factor is exactly one (unit diagonal and alpha one), the scaling
                    // pass is skipped because it would change nothing.
                    if (temp != Complex<float>.One)
                    {
                        ZSCAL(m, temp, b.Column(k));
                    }
                }
                return;
            }

            // Lower A mirrors the upper case. Column k feeds columns j > k, so k descends and
            // those targets are already final before they receive additions.
            for (k = n - 1; k >= 0; k--)
            {
                for (j = k + 1; j < n; j++)
                {
                    if (a[j, k] != Complex<float>.Zero)
                    {
                        if ((noconj))
                        {
                            temp = alpha * a[j, k];
                        }
                        else
                        {
                            temp = Complex<float>.ConjugateMultiply(a[j, k], alpha);
                        }
                        ZAXPY(m, temp, b.Column(k), b.Column(j));
                    }
                }
                temp = alpha;
                if (nounit)
                {
                    if ((noconj))
                    {

                        temp = temp * a[k, k];
                    }
                    else
                    {
                        temp = Complex<float>.ConjugateMultiply(a[k, k], temp);
                    }
                }
                if (temp != Complex<float>.One)
                {
                    ZSCAL(m, temp, b.Column(k));
                }
            }
        }



        /// <summary>
        /// Solves a complex triangular matrix equation.
        /// </summary>
        /// <param name="side">
        /// Specifies whether the matrix <paramref name="a"/> multiplies 
        /// matrix <paramref name="b"/> from the left or right.
        /// </param>
        /// <param name="triangle">
        /// Specifies whether the matrix <paramref name="a"/> is upper or lower triangular.
        /// </param>
        /// <param name="transA">
        /// Specifies whether the matrix <paramref name="a"/> or its transpose is to be used.
        /// </param>
        /// <param name="diag">
        /// Specifies whether the matrix <paramref name="a"/> is assumed to be unit triangular.
        /// </param>
        /// <param name="m">
        /// Specifies the number of rows of the matrix 
        /// <paramref name="b"/> and the order of A when 
        /// <paramref name="side"/> = MatrixOperationSide.Left.
        /// </param>
        /// <param name="n">
        /// Specifies the number of rows of b and the order of a when
        /// <paramref name="side"/> = MatrixOperationSide.Right.
        /// </param>
        /// <param name="alpha">
        /// Specifies the scalar <paramref name="alpha"/>. When <paramref name="alpha"/>
        /// is zero,  then a and b need not be set before
        /// entry.
        /// </param>
        /// <param name="a">The matrix a.</param>
        /// <param name="b">
        /// On input, specifies the matrix b. On output, overwritten by
        /// the result of the solution to the system.
        /// </param>
        public override void TriangularSolveInPlace(
          MatrixOperationSide side, MatrixTriangle triangle, TransposeOperation transA, MatrixDiagonal diag, int m, int n, Complex<float> alpha, Array2D<Complex<float>> a, Array2D<Complex<float>> b)
        {
            // temp holds either the entry being solved for or a reciprocal of a diagonal entry
            // used as a scale factor.
            Complex<float> temp = Complex<float>.Zero;

            int i = 0, j = 0, info = 0, k = 0;
            int nrowa = 0;
            int lda = 0, ldb = 0;
            bool lside = false, upper = false, nounit = false, noconj = false;
            lda = a.LeadingDimension;
            ldb = b.LeadingDimension;
            lside = side == MatrixOperationSide.Left;
            if (lside)
            {
                nrowa = m;
            }
            else
            {
                nrowa = n;
            }
            // As in the multiply, noconj marks a plain transpose. A conjugate transpose sets it
            // false.
            noconj = transA == TransposeOperation.Transpose;
            upper = triangle == MatrixTriangle.Upper;
            nounit = diag == MatrixDiagonal.NonUnit;
            //
            //     Test the input parameters.
            //
            info = 0;
            // The argument positions and codes are the same as for the triangular multiply:
            // transA=3, m=5, lda=9, ldb=11 and so on.
            if (((!lside) && (side != MatrixOperationSide.Right)))
            {
                info = 1;
            }
            else if (((!upper) && (triangle != MatrixTriangle.Lower)))
            {
                info = 2;
            }
            else if (((transA != TransposeOperation.NoTranspose) &&
                       ((transA != TransposeOperation.ConjugateTranspose) && (transA != TransposeOperation.Transpose))))
            {
                info = 3;
            }
            else if (((diag != MatrixDiagonal.Unit) && (diag != MatrixDiagonal.NonUnit)))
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
            if ((info != 0))
            {
                // Invalid arguments are reported and b is returned unchanged.
                ManagedLapack.ReportError("ZTRSM ", info);
                return;
            }
            //
            //     Quick return if possible.
            //
            if ((m == 0) || (n == 0))
            {
                return;
            }
            //
            //     And when  alpha.eq.zero.
            //
            if ((alpha == Complex<float>.Zero))
            {
                // With alpha zero the solution of A*X = 0 is zero, so b is cleared without reading
                // A.
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<float>> b_j = b.Column(j);
                    ArrayOperationsOfComplexSingle.DefaultInstance.FillWithValue(m, Complex<float>.Zero, b_j);
                }
                return;
            }
            //
            //     Start the operations.
            //
            if ((lside))
            {
                // Left, no transpose: solves A*X = alpha*B column by column, overwriting B with X.
                if ((transA == TransposeOperation.NoTranspose))
                {
                    //
                    // Form  B := alpha*inv( A )*B.
                    //
                    if ((upper))
                    {
                        // Back substitution for upper A, worked for m=2 and alpha=1. k=1 gives x1
                        // = b1/a11, then b0 -= x1*a01. k=0 gives x0 = b0/a00, that is (b0 -
                        // a01*x1)/a00.
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<float>> b_j = b.Column(j);
                            // The right-hand side is scaled by alpha once, up front, so the
                            // substitution solves against alpha*B.
                            if (alpha != Complex<float>.One)
                            {
                                ZSCAL(m, alpha, b_j);
                            }

                            for (k = m - 1; k >= 0; k--)
                            {
                                // If the current value is zero, the unknown stays zero and its
                                // elimination is skipped.
                                if (b_j[k] != Complex<float>.Zero)
                                {
                                    if (nounit)
                                    {
                                        // With a non-unit diagonal the entry is divided by A[k,k].
                                        // With Unit diagonal, A[k,k] is never read.
                                        b_j[k] = b_j[k] / a[k, k];
                                    }
                                    // Removes x_k times column k of A from the k rows above,
                                    // before those unknowns are solved.
                                    ZAXPY(k, -b_j[k], a.Column(k), b.Column(j));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Forward substitution for lower A. Unknowns are solved top to bottom, and
                        // each one is eliminated from the m-k-1 rows beneath it.
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<float>> b_j = b.Column(j);
                            if (alpha != Complex<float>.One)
                            {
                                ZSCAL(m, alpha, b_j);
                            }
                            for (k = 0; k < m; k++)
                            {
                                if (b_j[k] != Complex<float>.Zero)
                                {
                                    if (nounit)
                                    {
                                        b_j[k] = b_j[k] / a[k, k];
                                    }
                                    ZAXPY(m - k - 1, -b_j[k], a.ColumnFrom(k + 1, k), b.ColumnFrom(k + 1, j));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // if TransA != NoTranspose
                    if ((upper))
                    {
                        // Left, transposed, upper A: A^T is lower, so unknowns are solved top
                        // down. Each unknown is a dot product of the already-solved rows above
                        // with column i of A.
                        for (j = 0; j < n; j++)
                        {
                            for (i = 0; i < m; i++)
                            {
                                // alpha multiplies each entry just before its solution is formed,
                                // so no separate scaling pass is needed.
                                temp = alpha * b[i, j];
                                if ((noconj))
                                {
                                    // Subtracts the contributions of x_0..x_{i-1}. These are
                                    // already final in rows above i of column j.
                                    temp = temp - ZDOTU(i, a.Column(i), b.Column(j));
                                    if (nounit)
                                    {
                                        temp = temp / a[i, i];
                                    }
                                }
                                else
                                {
                                    temp = temp - ZDOTC(i, a.Column(i), b.Column(j));
                                    if (nounit)
                                    {
                                        // For the conjugate transpose the pivot is conj(A[i,i]),
                                        // and ZDOTC supplies the conjugated off-diagonal terms.
                                        temp = temp / Complex<float>.Conjugate(a[i, i]);
                                    }
                                }
                                b[i, j] = temp;
                            }
                        }
                    }
                    else
                    {
                        // Lower A transposed gives an upper system, solved bottom up. Each dot
                        // product uses the m-i-1 already-solved rows below i.
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<float>> b_j = b.Column(j);
                            for (i = m - 1; i >= 0; i--)
                            {
                                Array1D<Complex<float>> A_i = a.Column(i);
                                temp = alpha * b_j[i];
                                if ((noconj))
                                {
                                    temp = temp - ZDOTU(m - i - 1, A_i.From(i + 1), b_j.From(i + 1));
                                    if (nounit)
                                    {
                                        temp = temp / A_i[i];
                                    }
                                }
                                else
                                {
                                    temp = temp - ZDOTC(m - i - 1, A_i.From(i + 1), b_j.From(i + 1));
                                    if (nounit)
                                    {
                                        temp = temp / Complex<float>.Conjugate(A_i[i]);
                                    }
                                }
                                b_j[i] = temp;
                            }
                        }
                    }
                }
                return;
            }
            //
            // Form  B := alpha*B*inv(A) or  B := alpha*B*inv(A')
            //
            if ((transA == TransposeOperation.NoTranspose))
            {
                // Right, no transpose: solves X*A = alpha*B. With upper A, column j of X depends
                // on columns k < j of X, so j ascends.
                if ((upper))
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<float>> A_j = a.Column(j);
                        Array1D<Complex<float>> b_j = b.Column(j);
                        // Column j is scaled by alpha before the earlier, already-final columns of
                        // X are subtracted.
                        if (alpha != Complex<float>.One)
                        {
                            ZSCAL(m, alpha, b_j);
                        }

                        // Subtracts A[k,j] times solved column k for each nonzero coefficient
                        // above the diagonal.
                        for (k = 0; k < j; k++)
                        {
                            if (A_j[k] != Complex<float>.Zero)
                            {
                                ZAXPY(m, -A_j[k], b.Column(k), b_j);
                            }
                        }
                        // The division by A[j,j] is done last, as a multiply by its reciprocal
                        // over the whole column.
                        if (nounit)
                        {
                            temp = Complex<float>.One / A_j[j];
                            ZSCAL(m, temp, b_j);
                        }
                    }
                }
                else
                {
                    // Lower A: column j depends on columns k > j, so j descends and those columns
                    // are already solved.
                    for (j = n - 1; j >= 0; j--)
                    {
                        Array1D<Complex<float>> A_j = a.Column(j);
                        Array1D<Complex<float>> b_j = b.Column(j);
                        if (alpha != Complex<float>.One)
                        {
                            ZSCAL(m, alpha, b_j);
                        }
                        for (k = j + 1; k < n; k++)
                        {
                            if (A_j[k] != Complex<float>.Zero)
                            {
                                ZAXPY(m, -A_j[k], b.Column(k), b_j);
                            }
                        }
                        if (nounit)
                        {
                            temp = Complex<float>.One / A_j[j];
                            ZSCAL(m, temp, b_j);
                        }
                    }
                }
                return;
            }

            // Right, transposed: solves X*A^T = alpha*B or X*A^H = alpha*B. B is first solved for
            // X/alpha, and each column is scaled by alpha only once it is no longer needed as a
            // source.
            if ((upper))
            {
                // Upper A makes A^T lower for this system, so the last column is solved first and
                // k descends.
                for (k = n - 1; k >= 0; k--)
                {
                    Array1D<Complex<float>> A_k = a.Column(k);
                    Array1D<Complex<float>> b_k = b.Column(k);
                    // Column k is divided by its pivot, A[k,k] or conj(A[k,k]), which finishes it
                    // at the X/alpha scale.
                    if (nounit)
                    {
                        if ((noconj))
                        {
                            temp = Complex<float>.One / A_k[k];
                        }
                        else
                        {
                            temp = Complex<float>.One / Complex<float>.Conjugate(A_k[k]);
                        }
                        ZSCAL(m, temp, b_k);
                    }
                    // The finished column k is removed from each remaining column j < k. It is
                    // weighted by A[j,k] or its conjugate, and those columns are still at the
                    // unscaled B level.
                    for (j = 0; j < k; j++)
                    {
                        Array1D<Complex<float>> B_j = b.Column(j);
                        if (A_k[j] != Complex<float>.Zero)
                        {
                            if ((noconj))
                            {
                                temp = A_k[j];
                            }
                            else
                            {
                                temp = Complex<float>.Conjugate(A_k[j]);
                            }
                            ZAXPY(m, -temp, b_k, B_j);
                        }
                    }
                    // alpha is applied only now. Scaling earlier would subtract alpha-scaled
                    // values from columns still at the unscaled level.
                    if (alpha != Complex<float>.One)
                    {
                        ZSCAL(m, alpha, b_k);
                    }
                }
            }
            else
            {
                // Lower A is the mirror case: column k is solved in ascending order and removed
                // from the columns j > k, with alpha again applied last.
                for (k = 0; k < n; k++)
                {
                    Array1D<Complex<float>> A_k = a.Column(k);
                    Array1D<Complex<float>> b_k = b.Column(k);
                    if (nounit)
                    {
                        if ((noconj))
                        {
                            temp = Complex<float>.One / A_k[k];
                        }
                        else
                        {
                            temp = Complex<float>.One / Complex<float>.Conjugate(A_k[k]);
                        }
                        ZSCAL(m, temp, b_k);
                    }
                    for (j = k + 1; j < n; j++)
                    {
                        Array1D<Complex<float>> B_j = b.Column(j);
                        if (A_k[j] != Complex<float>.Zero)
                        {
                            if ((noconj)) { temp = A_k[j]; }
                            else { temp = Complex<float>.Conjugate(A_k[j]); }
                            ZAXPY(m, -temp, b_k, B_j);
                        }
                    }
                    // Skipped when alpha is one, since scaling by one would change nothing.
                    if (alpha != Complex<float>.One)
                    {
                        ZSCAL(m, alpha, b_k);
                    }
                }
            }
        }
        #endregion
    }
}
