/*
 * Implements Level 3 BLAS for double-precision matrices stored in flat arrays in column-major
 * order, where element (r, c) of a matrix sits at offset + r + c * leading dimension. Dgemm wraps
 * the arrays in ArrayView objects and reduces the product to one matrix-vector call per column of
 * c through ArrayViewBlas. Dsymm and Dtrmm index the arrays directly and read only the triangle of
 * a that triangleMode names. Dtrmm overwrites b in place, so each branch picks a loop direction
 * that reads every entry of b before replacing it. Dtrsm only normalizes the transpose flag and
 * forwards to DtrsmLeft or DtrsmRight by side.
 */
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
    /// <summary>
    /// Provides all routines of the managed provider for Level 3 BLAS.
    /// </summary>
    public sealed partial class ManagedBlasLevel3 : BlasLevel3
    {
        /// <summary>
        /// Managed Level 3 BLAS routines for double-precision matrices.
        /// </summary>
        internal partial class RealBlasLevel3 : BlasLevel3
        {
            #region Dgemm
            /// <summary>
            /// Performs one of the matrix-matrix operations
            /// c = alpha*op( a )*op( b ) + beta*c,
            /// where  op( x ) is one of  op( x ) = x  or  op( x ) = x',
            /// alpha and beta are scalars, and a, b and c are matrices, with op(a)
            /// an m by k matrix, op(b) a k by n matrix and c an m by n matrix.
            /// </summary>
            public override void Dgemm(
                TransposeOperation transA, TransposeOperation transB,
                int m, int n, int k, double alpha,
                double[] a, int aOffset, int lda,
                double[] b, int bOffset, int ldb, double beta,
                double[] c, int cOffset, int ldc)
            {
                // Each view bundles an array with its offset and leading dimension. The loops
                // below can then hand whole rows or columns to the vector routines instead of
                // computing flat indices themselves.
                ArrayView<double> av = new ArrayView<double>(a, aOffset, lda);
                ArrayView<double> bv = new ArrayView<double>(b, bOffset, ldb);
                ArrayView<double> cv = new ArrayView<double>(c, cOffset, ldc);

                // c(i,j) = sum(over l from 0 to k-1) of op(a)(i,l)*op(b)(l,j)

                if (transB == TransposeOperation.None
                    || transB == TransposeOperation.Conjugate)
                {
                    // Conjugate is grouped with None here and in the transB test above, since
                    // conjugating real values leaves them unchanged. Only Transpose selects the
                    // other branch.
                    if (transA == TransposeOperation.None
                        || transA == TransposeOperation.Conjugate)
                    {
                        // Column j of c depends only on column j of op(b), so the columns are
                        // independent and each comes from one matrix-vector call: c(:,j) =
                        // alpha*op(a)*op(b)(:,j) + beta*c(:,j). For m = 2, n = 3, k = 4 this makes
                        // three calls, each with a 2 by 4 operator and a 4-element vector.
                        for (int j = 0; j < n; j++)
                        {
                            ArrayViewBlas.Gemv(
                               m, k, alpha, av, bv.ColumnView(j),
                               beta, cv.ColumnView(j));
                        }
                    }
                    else
                    {
                        // transA == Transpose
                        for (int j = 0; j < n; j++)
                        {
                            // With a transposed, the stored a is k by m. The same m and k are
                            // passed, and GemvTranspose is chosen to apply a' instead of a.
                            ArrayViewBlas.GemvTranspose(
                               m, k, alpha, av, bv.ColumnView(j),
                               beta, cv.ColumnView(j));
                        }
                    }
                }
                else
                {
                    // transB == Transpose
                    if (transA == TransposeOperation.None
                        || transA == TransposeOperation.Conjugate)
                    {
                        // When b is transposed it is stored n by k, so column j of op(b) is row j
                        // of the stored b. RowView(j) is therefore passed as the vector, while the
                        // result still goes to column j of c.
                        for (int j = 0; j < n; j++)
                        {
                            ArrayViewBlas.Gemv(
                               m, k, alpha, av, bv.RowView(j),
                               beta, cv.ColumnView(j));
                        }
                    }
                    else
                    {
                        // transA == Transpose
                        for (int j = 0; j < n; j++)
                        {
                            // Both operands are transposed here: row j of b supplies the vector
                            // and GemvTranspose applies a'.
                            ArrayViewBlas.GemvTranspose(
                               m, k, alpha, av, bv.RowView(j),
                               beta, cv.ColumnView(j));
                        }
                    }
                }
            }
            #endregion

            #region Dsymm
            /// <summary>
            /// Performs one of the matrix-matrix operations
            /// c = alpha * a * b + beta * c or
            /// c = alpha * b * a + beta * c,
            /// where a is a symmetric matrix and b and c are m x n matrices.
            /// </summary>
            public override void Dsymm(
                MatrixOperationSide side,
                MatrixTriangle triangleMode,
                int m, int n, double alpha,
                double[] a, int aOffset, int lda,
                double[] b, int bOffset, int ldb,
                double beta,
                double[] c, int cOffset, int ldc)
            {
                // For side Left, a is m by m and multiplies b from the left; for side Right, a is
                // n by n. Only the triangle named by triangleMode is read, and the other half is
                // taken from symmetry, A(r,c) = A(c,r).
                if (side == MatrixOperationSide.Left)
                {
                    if (triangleMode == MatrixTriangle.Upper)
                    {
                        for (int j = 0; j < n; j++)
                        {
                            // bPos and cPos point at the top of column j of b and c, so adding a
                            // row index i gives element (i, j).
                            int bPos = bOffset + j * ldb;
                            int cPos = cOffset + j * ldc;

                            // Rows go top to bottom because step i scatters into c(k,j) for k < i,
                            // rows that earlier steps have already scaled by beta. c(i,j) itself
                            // is not touched until its own step scales it, so beta is applied to
                            // each entry exactly once, before any later contribution.
                            for (int i = 0; i < m; i++)
                            {
                                // tmp1 is alpha*b(i,j), the weight with which column i of a enters
                                // c. tmp2 collects the dot product of row i of a (read from column
                                // i through symmetry) with the rows of b above row i.
                                double tmp1 = alpha * b[bPos + i];
                                double tmp2 = 0;

                                for (int k = 0; k < i; k++)
                                {
                                    // a[aOffset + i*lda + k] is A(k, i), an entry above the
                                    // diagonal since k < i. By symmetry it is also A(i, k), so one
                                    // value serves both the scatter into c(k,j) and the dot
                                    // product in tmp2.
                                    c[cPos + k] += tmp1 * a[aOffset + i * lda + k];
                                    tmp2 += b[bPos + k] * a[aOffset + i * lda + k];
                                }

                                // When beta is 0, c is overwritten rather than multiplied, so
                                // whatever c held before, including NaN or infinity, does not
                                // reach the result. When beta is 1, the multiply is skipped.
                                if (beta == 0) c[cPos + i] = 0;
                                else if (beta != 1) c[cPos + i] *= beta;
                                // For m = 2 and i = 1, c(1,j) becomes beta*c(1,j) +
                                // alpha*b(1,j)*A(1,1) + alpha*b(0,j)*A(0,1). The same step also
                                // added alpha*b(1,j)*A(0,1) to c(0,j).
                                c[cPos + i] +=  tmp1 * a[aOffset + i * lda + i]
                                    + alpha * tmp2;
                            }
                        }
                    }
                    else // triangleMode = Lower
                    {
                        for (int j = 0; j < n; j++)
                        {
                            int bPos = bOffset + j * ldb;
                            int cPos = cOffset + j * ldc;

                            // The lower triangle is walked bottom-up for the mirror reason. Step i
                            // scatters into rows k > i, which were scaled by beta in earlier
                            // steps, and c(i,j) is untouched until its own step.
                            for (int i = m - 1; i >= 0; i--)
                            {
                                double tmp1 = alpha * b[bPos + i];
                                double tmp2 = 0;

                                for (int k = i + 1; k < m; k++)
                                {
                                    // Here k > i, so a[aOffset + i*lda + k] is A(k, i), below the
                                    // diagonal. It is used both as A(k,i) for the scatter and as
                                    // A(i,k) for tmp2.
                                    c[cPos + k] += tmp1 * a[aOffset + i * lda + k];
                                    tmp2 += b[bPos + k] * a[aOffset + i * lda + k];
                                }

                                if (beta == 0) c[cPos + i] = 0;
                                else if (beta != 1) c[cPos + i] *= beta;
                                c[cPos + i] += tmp1 * a[aOffset + i * lda + i]
                                    + alpha * tmp2;
                            }
                        }
                    }
                }
                else // side = Right
                {
                    // Form  C := alpha*B*A + beta*C.
                    if (triangleMode == MatrixTriangle.Upper)
                    {
                        // For side Right, c(:,j) = beta*c(:,j) + alpha * sum over k of
                        // b(:,k)*A(k,j). The loops split that sum into the diagonal term, the k <
                        // j part and the k > j part, so that only upper-triangle entries are read.
                        for (int j = 0; j < n; j++)
                        {
                            int bPos = bOffset + j * ldb;
                            int cPos = cOffset + j * ldc;
                            // tmp1 is alpha*A(j,j), the weight of column j of b in column j of c.
                            double tmp1 = alpha * a[aOffset + j + j * lda];

                            for (int i = 0; i < m; i++)
                            {
                                // Each entry of column j is scaled by beta (or cleared when beta
                                // is 0) in the same pass that adds the diagonal term, before the
                                // off-diagonal columns are accumulated.
                                if (beta == 0) c[cPos + i] = 0;
                                else if (beta != 1) c[cPos + i] *= beta;
                                c[cPos + i] += tmp1 * b[bPos + i];

                            }

                            for (int k = 0; k < j; k++)
                            {
                                // For k < j, a[aOffset + j*lda + k] is A(k, j), stored above the
                                // diagonal in column j.
                                double tmp = alpha * a[aOffset + j * lda + k];
                                for (int i = 0; i < m; i++)
                                    c[cPos + i] += tmp * b[bOffset + k * ldb + i];
                            }

                            for (int k = j + 1; k < n; k++)
                            {
                                // For k > j, A(k, j) lies below the diagonal, so its mirror A(j,
                                // k) = a[aOffset + j + k*lda] is read instead. For example, with
                                // aOffset 0 and lda 3, j = 0 and k = 2 read a[6], which is A(0,
                                // 2).
                                double tmp = alpha * a[aOffset + j + k * lda];
                                for (int i = 0; i < m; i++)
                                    c[cPos + i] += tmp * b[bOffset + k * ldb + i];
                            }

                        }

                    }
                    else // triangleMode = Lower
                    {
                        for (int j = 0; j < n; j++)
                        {
                            int bPos = bOffset + j * ldb;
                            int cPos = cOffset + j * ldc;
                            double tmp1 = alpha * a[aOffset + j + j * lda];

                            for (int i = 0; i < m; i++)
                            {
                                if (beta == 0) c[cPos + i] = 0;
                                else if (beta != 1) c[cPos + i] *= beta;
                                c[cPos + i] += tmp1 * b[bPos + i];
                            }

                            for (int k = 0; k < j; k++)
                            {
                                // In the lower case, k < j reads A(j, k) = a[aOffset + j + k*lda]
                                // from below the diagonal in place of A(k, j).
                                double tmp = alpha * a[aOffset + j + k * lda];
                                for (int i = 0; i < m; i++)
                                    c[cPos + i] += tmp * b[bOffset + k * ldb + i];
                            }

                            for (int k = j + 1; k < n; k++)
                            {
                                // For k > j, A(k, j) = a[aOffset + k + j*lda] already lies below
                                // the diagonal and is read directly.
                                double tmp = alpha * a[aOffset + k + j * lda];
                                for (int i = 0; i < m; i++)
                                    c[cPos + i] += tmp * b[bOffset + k * ldb + i];
                            }

                        }

                    }
                }
            }
            #endregion

            #region Dtrmm
            /// <summary>
            /// Performs one of the matrix-matrix operations
            /// b = alpha*op( a )*b, or b = alpha*b*op( a )
            /// where alpha is a scalar, b is an m by n matrix,
            /// a is a unit, or non-unit, upper or lower triangular matrix and op(a)
            /// is one of
            /// op( a ) = a   or   op( a ) = a'.
            /// </summary>
            public override void Dtrmm(
                MatrixOperationSide side,
                MatrixTriangle triangleMode,
                TransposeOperation transA,
                MatrixDiagonal diag,
                int m, int n, double alpha,
                double[] a, int aOffset, int lda,
                double[] b, int bOffset, int ldb)
            {
                // The data is real, so Conjugate is handled like None.
                if (transA == TransposeOperation.Conjugate) transA = TransposeOperation.None;
                // Every branch overwrites b in place. The loop direction in each one is chosen so
                // that every value of b is read before it is replaced; reversing a loop would mix
                // updated and original entries.
                if(side == MatrixOperationSide.Left)
                {
                    if (triangleMode == MatrixTriangle.Upper)
                    {
                        if (transA == TransposeOperation.None)
                        {
                            // Form  B := alpha*A*B.
                            if (diag == MatrixDiagonal.NonUnitDiagonal)
                            {
                                for (int j = 0; j < n; j++)
                                {
                                    int bPos = bOffset + j * ldb;
                                    // aPos starts at column 0 of a and advances by lda each step,
                                    // so on step k it points at the top of column k.
                                    int aPos = aOffset;
                                    // Rows go top to bottom: step k reads b(k,j) before anything
                                    // writes it, then scatters alpha*b(k,j)*A(r,k) into rows r <
                                    // k. For m = 2, b(0) first becomes alpha*A(0,0)*b(0); step 1
                                    // then adds alpha*A(0,1)*b(1) to it and sets b(1) =
                                    // alpha*A(1,1)*b(1).
                                    for (int k = 0; k < m; k++)
                                    {
                                        double tmp = alpha * b[bPos + k];
                                        // kLimit is the index of A(k,k). bk shifts indices so that
                                        // b[bk + i] is b(i - aPos, j): as i runs down column k of
                                        // a above the diagonal, b walks rows 0 to k-1 of column j
                                        // in step.
                                        int kLimit = aPos + k;
                                        int bk = bPos - aPos;
                                        for (int i = aPos; i < kLimit; i++)
                                        {
                                            b[bk + i] += tmp * a[i];
                                        }
                                        // The diagonal term replaces b(k,j) outright, since its
                                        // original value has already been saved in tmp.
                                        b[bPos + k] = tmp * a[kLimit];
                                        aPos += lda;
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < n; j++)
                                {
                                    int bPos = bOffset + j * ldb;
                                    // Unit diagonal: this is the same scatter, but the diagonal of
                                    // a is never read and is taken as 1, so b(k,j) becomes
                                    // alpha*b(k,j).
                                    for (int k = 0; k < m; k++)
                                    {
                                        double t1 = alpha * b[bPos + k];
                                        for (int i = 0; i < k; i++)
                                            b[bPos + i] += t1 * a[aOffset + k * lda + i];
                                        b[bPos + k] = t1;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Form  B := alpha*A'*B.
                            if (diag == MatrixDiagonal.NonUnitDiagonal)
                            {
                                for (int j = 0; j < n; j++)
                                {
                                    int bPos = bOffset + j * ldb;
                                    // For a', row i of the result is the dot product of column i
                                    // of a with column j of b. Rows run bottom-up so that the rows
                                    // k < i it reads still hold their original values.
                                    for (int i = m - 1; i >= 0; i--)
                                    {
                                        double tmp = b[bPos + i];
                                        // a[aOffset + i*lda + k] in the sum below is A(k, i),
                                        // which equals A'(i, k); the upper triangle limits k to at
                                        // most i.
                                        tmp *= a[i + i * lda + aOffset];
                                        for (int k = 0; k < i; k++)
                                            tmp += a[aOffset + i * lda + k] * b[bPos + k];
                                        // alpha is applied once to the finished sum rather than to
                                        // each term.
                                        b[bPos + i] = alpha * tmp;
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < n; j++)
                                {
                                    int bPos = bOffset + j * ldb;
                                    for (int i = m - 1; i >= 0; i--)
                                    {
                                        // Unit diagonal: tmp starts as b(i,j) itself, with no
                                        // multiply by A(i,i).
                                        double tmp = b[bPos + i];
                                        for (int k = 0; k < i; k++)
                                            tmp += a[aOffset + i * lda + k] * b[bPos + k];
                                        b[bPos + i] = alpha * tmp;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // (triangleMode == Lower)
                        if (transA == TransposeOperation.None)
                        {
                            // Form  B := alpha*A*B.
                            if (diag == MatrixDiagonal.NonUnitDiagonal)
                            {
                                for (int j = 0; j < n; j++)
                                {
                                    int bPos = bOffset + j * ldb;
                                    // The lower triangle runs bottom-up because step k scatters
                                    // into rows i > k, which earlier steps have already read and
                                    // scaled. Row k is not written until its own step reads it.
                                    for (int k = m - 1; k >= 0; k--)
                                    {
                                        double tmp = alpha * b[bPos + k];
                                        // Together with the next line this gives b(k,j) =
                                        // alpha*A(k,k)*b(k,j). tmp keeps alpha*b(k,j), without the
                                        // diagonal, for the scatter below.
                                        b[bPos + k] = tmp;
                                        b[bPos + k] *= a[k + k * lda + aOffset];
                                        // For i > k, A(i,k) = a[aOffset + k*lda + i] lies below
                                        // the diagonal in column k.
                                        for (int i = k + 1; i < m; i++)
                                            b[bPos + i] += tmp * a[aOffset + k * lda + i];
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < n; j++)
                                {
                                    int bPos = bOffset + j * ldb;
                                    for (int k = m - 1; k >= 0; k--)
                                    {
                                        // Unit diagonal: b(k,j) is scaled only by alpha.
                                        double tmp = alpha * b[bPos + k];
                                        b[bPos + k] = tmp;
                                        for (int i = k + 1; i < m; i++)
                                            b[bPos + i] += tmp * a[aOffset + k * lda + i];

                                    }
                                }
                            }
                        }
                        else
                        {
                            // Form  B := alpha*A'*B.
                            if (diag == MatrixDiagonal.NonUnitDiagonal)
                            {
                                for (int j = 0; j < n; j++)
                                {
                                    int bPos = bOffset + j * ldb;
                                    // For a lower a', row i needs rows k > i of b, so rows run top
                                    // to bottom and those rows are still original when read.
                                    for (int i = 0; i < m; i++)
                                    {
                                        double tmp = b[bPos + i];
                                        tmp *= a[i + i * lda + aOffset];
                                        for (int k = i + 1; k < m; k++)
                                        {
                                            // With k > i, a[aOffset + i*lda + k] is A(k, i) from
                                            // below the diagonal, that is, A'(i, k).
                                            tmp += a[aOffset + i * lda + k] * b[bPos + k];
                                        }
                                        b[bPos + i] = alpha * tmp;
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < n; j++)
                                {
                                    int bPos = bOffset + j * ldb;
                                    for (int i = 0; i < m; i++)
                                    {
                                        // Unit diagonal: the diagonal of a is skipped and b(i,j)
                                        // enters the sum with weight 1.
                                        double tmp = b[bPos + i];
                                        for (int k = i + 1; k < m; k++)
                                            tmp += a[aOffset + i * lda + k] * b[bPos + k];
                                        b[bPos + i] = alpha * tmp;
                                    }
                                }
                            }
                        }
                    }
                }
                else // side = Right
                {
                    if (triangleMode == MatrixTriangle.Upper)
                    {
                        if (transA == TransposeOperation.None)
                        {
                            // Form  B := alpha*B*A.
                            if (diag == MatrixDiagonal.NonUnitDiagonal)
                            {
                                // For B*A with an upper a, column j of the result is the sum over
                                // k <= j of b(:,k)*A(k,j). Columns therefore go right to left, and
                                // each step reads only columns k < j, which are not yet
                                // overwritten.
                                for (int j = n - 1; j >= 0; j--)
                                {
                                    int bPos = bOffset + j * ldb;
                                    // tmp first holds alpha*A(j,j) to scale column j in place,
                                    // then is reused for each off-diagonal weight alpha*A(k,j).
                                    double tmp = alpha * a[j + j * lda + aOffset];
                                    for (int i = 0; i < m; i++)
                                        b[bPos + i] *= tmp;
                                    // aPos is the top of column j of a, so a[aPos + k] is A(k,j)
                                    // for rows k above the diagonal.
                                    int aPos = aOffset + j * lda;
                                    for (int k = 0; k < j; k++)
                                    {
                                        int bkPos = bOffset + k * ldb;
                                        tmp = alpha * a[aPos + k];
                                        for (int i = 0; i < m; i++)
                                            b[bPos + i] += tmp * b[bkPos + i];
                                    }
                                }
                            }
                            else
                            {
                                // Unit diagonal: column j is scaled only by alpha before the
                                // off-diagonal columns are added.
                                for (int j = n - 1; j >= 0; j--)
                                {
                                    int bPos = bOffset + j * ldb;
                                    for (int i = 0; i < m; i++)
                                        b[bPos + i] *= alpha;
                                    int aPos = aOffset + j * lda;
                                    for (int k = 0; k < j; k++)
                                    {
                                        double tmp = alpha * a[aPos + k];
                                        int bkPos = bOffset + k * ldb;
                                        for (int i = 0; i < m; i++)
                                            b[bPos + i] += tmp * b[bkPos + i];
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Form  B := alpha*B*A'.
                            if (diag == MatrixDiagonal.NonUnitDiagonal)
                            {
                                // For B*A' with an upper a, column k of b feeds result columns j
                                // <= k with weight A(j,k). Columns go left to right: at step k,
                                // column k is still original. Its contributions are pushed into
                                // columns j < k, and only then is it scaled by its diagonal.
                                for (int k = 0; k < n; k++)
                                {
                                    int bkPos = bOffset + k * ldb;
                                    for (int j = 0; j < k; j++)
                                    {
                                        int bPos = bOffset + j * ldb;
                                        // a[aOffset + k*lda + j] is A(j,k), above the diagonal in
                                        // column k, which equals A'(k,j).
                                        double tmp = alpha * a[aOffset + k * lda + j];
                                        for (int i = 0; i < m; i++)
                                            b[bPos + i] += tmp * b[bkPos + i];
                                    }
                                    // The diagonal scale comes last in the step, so column k is
                                    // still unscaled while its contributions go to the columns on
                                    // its left.
                                    double tmp2 = alpha * a[aOffset + k * lda + k];
                                    for (int i = 0; i < m; i++)
                                        b[bkPos + i] = tmp2 * b[bkPos + i];
                                }
                            }
                            else
                            {
                                for (int k = 0; k < n; k++)
                                {
                                    int bkPos = bOffset + k * ldb;
                                    for (int j = 0; j < k; j++)
                                    {
                                        int bPos = bOffset + j * ldb;
                                        double tmp = alpha * a[aOffset + k * lda + j];
                                        for (int i = 0; i < m; i++)
                                            b[bPos + i] += tmp * b[bkPos + i];
                                    }
                                    // Unit diagonal: after its contributions are pushed left,
                                    // column k is scaled only by alpha.
                                    for (int i = 0; i < m; i++)
                                        b[bkPos + i] = alpha * b[bkPos + i];
                                }
                            }
                        }
                    }
                    else
                    {
                        // (triangleMode == Lower)
                        if (transA == TransposeOperation.None)
                        {
                            // Form  B := alpha*B*A.
                            if (diag == MatrixDiagonal.NonUnitDiagonal)
                            {
                                // For B*A with a lower a, result column j sums columns k >= j.
                                // Columns go left to right so the columns on the right are still
                                // original when read.
                                for (int j = 0; j < n; j++)
                                {
                                    int bPos = bOffset + j * ldb;
                                    double tmp = alpha * a[j + j * lda + aOffset];
                                    for (int i = 0; i < m; i++)
                                        b[bPos + i] *= tmp;
                                    int aPos = aOffset + j * lda;
                                    for (int k = j + 1; k < n; k++)
                                    {
                                        int bkPos = bOffset + k * ldb;
                                        // With k > j, a[aPos + k] is A(k,j), below the diagonal in
                                        // column j.
                                        tmp = alpha * a[aPos + k];
                                        for (int i = 0; i < m; i++)
                                            b[bPos + i] += tmp * b[bkPos + i];
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < n; j++)
                                {
                                    int bPos = bOffset + j * ldb;
                                    for (int i = 0; i < m; i++)
                                        b[bPos + i] *= alpha;
                                    int aPos = aOffset + j * lda;
                                    for (int k = j + 1; k < n; k++)
                                    {
                                        double tmp = alpha * a[aPos + k];
                                        int bkPos = bOffset + k * ldb;
                                        for (int i = 0; i < m; i++)
                                            b[bPos + i] += tmp * b[bkPos + i];

                                    }
                                }
                            }
                        }
                        else
                        {
                            // Form  B := alpha*B*A'.
                            if (diag == MatrixDiagonal.NonUnitDiagonal)
                            {
                                // For B*A' with a lower a, column j of b feeds result columns k >=
                                // j with weight A(k,j). Columns go right to left so column j is
                                // still original when pushed rightward. For n = 2, step 1 sets
                                // b(:,1) = alpha*A(1,1)*b(:,1); step 0 adds alpha*A(1,0)*b(:,0) to
                                // it, then scales b(:,0) by alpha*A(0,0).
                                for (int j = n - 1; j >= 0; j--)
                                {
                                    int bPos = bOffset + j * ldb;
                                    for (int k = j + 1; k < n; k++)
                                    {
                                        int bkPos = bOffset + k * ldb;
                                        // a[aOffset + j*lda + k] with k > j is A(k,j), stored
                                        // below the diagonal in column j.
                                        double tmp = alpha * a[aOffset + j * lda + k];
                                        for (int i = 0; i < m; i++)
                                            b[bkPos + i] += tmp * b[bPos + i];

                                    }
                                    // The diagonal scale is applied after column j has been added
                                    // to the columns on its right, which needed its unscaled
                                    // values.
                                    double tmp2 = alpha * a[j + j * lda + aOffset];
                                    for (int i = 0; i < m; i++)
                                        b[bPos + i] = tmp2 * b[bPos + i];

                                }
                            }
                            else
                            {
                                for (int j = n - 1; j >= 0; j--)
                                {
                                    int bPos = bOffset + j * ldb;
                                    for (int k = j + 1; k < n; k++)
                                    {
                                        double tmp = alpha * a[aOffset + j * lda + k];
                                        int bkPos = bOffset + k * ldb;
                                        for (int i = 0; i < m; i++)
                                            b[bkPos + i] += tmp * b[bPos + i];
                                    }
                                    // Unit diagonal: column j is scaled only by alpha, after its
                                    // contributions have been added to the columns on its right.
                                    for (int i = 0; i < m; i++)
                                        b[bPos + i] = alpha * b[bPos + i];
                                }
                            }
                        }
                    }

                }
            }
            #endregion

            #region Dtrsm
            /// <summary>
            /// Solves one of the matrix equations
            /// op( a )*x = alpha*b   or   x*op( a ) = alpha*b,
            /// where alpha is a scalar, x and b are m by n matrices,
            /// a is a unit, or non-unit, upper or lower triangular matrix and op(a)
            /// is one of op( a ) = a   or   op( a ) = a'.
            /// The result x is stored in the matrix b.
            /// </summary>
            public override void Dtrsm(
                MatrixOperationSide side,
                MatrixTriangle triangleMode,
                TransposeOperation transA,
                MatrixDiagonal diag,
                int m, int n, double alpha,
                double[] a, int aOffset, int lda,
                double[] b, int bOffset, int ldb)
            {
                // The data is real, so Conjugate is handled like None.
                if (transA == TransposeOperation.Conjugate) transA = TransposeOperation.None;
                // Only the dispatch happens here: side selects DtrsmLeft or DtrsmRight, and every
                // argument, including the normalized transA, is forwarded unchanged.
                if(side == MatrixOperationSide.Left)
                    DtrsmLeft(
                        side, triangleMode, transA, diag, m, n, alpha, a, aOffset,
                        lda, b, bOffset, ldb);
                else
                    DtrsmRight(
                        side, triangleMode, transA, diag, m, n, alpha, a, aOffset,
                        lda, b, bOffset, ldb);
            }
            #endregion
        }
    }
}
