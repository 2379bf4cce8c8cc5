/*
 * Implements double-precision sparse BLAS operations on a matrix A stored column by column: C =
 * alpha*op(A)*B + beta*C, y = alpha*op(A)*x + beta*y, and an in-place triangular solve with op(A).
 * Column j of A occupies positions aPointerB[j] up to aPointerE[j]-1 of the value array a and the
 * row-index array aRows. The two product methods forward to a primary provider once one has been
 * set, and otherwise run managed kernels chosen by structure, triangle and diagonal mode. The
 * solve always runs the managed code. The triangular and symmetric kernels scan each column from
 * one end and stop at the diagonal, so they rely on row indices ascending within every column.
 */
#region Using directives

using System;
using System.Linq;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Storage;
using Extreme.Statistics;

#endregion

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
    /// <summary>
    /// Managed sparse BLAS whose product operations can be handed to another provider's SparseBlas
    /// instead of being computed here.
    /// </summary>
    public class ManagedSparseBlas : SparseBlas
    {
        /// <summary>
        /// Sparse BLAS of another provider, assigned by SetPrimaryProvider. While it is null,
        /// Dcscmm and Dcscmv compute with the managed kernels in this class. Dcscsv never reads it.
        /// </summary>
        private SparseBlas primaryProvider;

        #region Public constructors

        /// <summary>
        /// Starts with no primary provider, so every operation runs managed code until
        /// SetPrimaryProvider assigns one.
        /// </summary>
        public ManagedSparseBlas()
            : base()
        {
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Takes the provider's SparseBlas as the delegate for Dcscmm and Dcscmv. A null provider
        /// leaves any earlier delegate in place rather than clearing it. A provider whose
        /// SparseBlas is null does clear it, which returns the products to managed code.
        /// </summary>
        internal void SetPrimaryProvider(LinearAlgebraProvider provider)
        {
            if (!Object.ReferenceEquals(provider, null))
                primaryProvider = provider.SparseBlas;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Computes C = alpha*op(A)*B + beta*C, where A is m by k in column-compressed form and B
        /// and C are dense column-major with leading dimensions ldb and ldc, so column i of C
        /// starts at cOffset + i*ldc. C and B have n columns.
        /// </summary>
        public override void Dcscmm(TransposeOperation transA, int m, int n, int k, double alpha, 
            MatrixStructure structure, MatrixTriangle triangleMode, MatrixDiagonal diagonalMode,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] b, 
            int bOffset, int ldb, double beta, double[] c, int cOffset, int ldc)
        {
            // Returns before any argument check or delegation when nothing can change: no rows, no
            // columns, or alpha 0 with beta 1, which leaves C exactly as it is.
            if (m == 0 || n == 0 || (alpha == 0.0 && beta == 1.0))
                return;

            // The delegate receives the arguments unchecked. Only the managed path validates the
            // arrays for null.
            if (primaryProvider != null)
                primaryProvider.Dcscmm(transA, m, n, k, alpha, structure, triangleMode, diagonalMode,
                    a, aRows, aPointerB, aPointerE, b, bOffset, ldb, beta, c, cOffset, ldc);
            else
                ManagedSparseBlas.DcscmmManaged(transA, m, n, k, alpha, structure, triangleMode, diagonalMode,
                    a, aRows, aPointerB, aPointerE, b, bOffset, ldb, beta, c, cOffset, ldc);
        }

        /// <summary>
        /// Validates the arrays, applies beta to C once, then adds alpha*op(A)*B through a kernel
        /// chosen by structure. The kernels only accumulate into C and never read beta. Being
        /// static, it needs no instance or delegate.
        /// </summary>
        internal static void DcscmmManaged(TransposeOperation transA, int m, int n, int k, double alpha, 
            MatrixStructure structure, MatrixTriangle triangleMode, MatrixDiagonal diagonalMode,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] b, 
            int bOffset, int ldb, double beta, double[] c, int cOffset, int ldc)
        {
            if (a == null)
                throw new ArgumentNullException("a");
            if (aRows == null)
                throw new ArgumentNullException("aRows");
            if (aPointerB == null)
                throw new ArgumentNullException("aPointerB");
            if (aPointerE == null)
                throw new ArgumentNullException("aPointerE");
            if (b == null)
                throw new ArgumentNullException("b");
            if (c == null)
                throw new ArgumentNullException("c");

            // nr is the row count of op(A), and so of C: m for None or Conjugate, since
            // conjugating real values changes nothing, and k for a transpose.
            int nr;
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
                nr = m;
            else
                nr = k;

            // Scales each of the n columns of C over its nr rows. With beta 0 the columns are
            // cleared rather than multiplied, so a NaN or infinity already in C does not survive;
            // 0*NaN would stay NaN.
            for (int i = 0; i < n; i++)
            {
                if (beta == 0.0)
                    Array.Clear(c, cOffset + i * ldc, nr);
                else if (beta != 1.0)
                    for (int j = 0; j < nr; j++)
                        c[cOffset + i * ldc + j] *= beta;
            }

            // With alpha 0 the result is just beta*C, so A and B are never read.
            if (alpha == 0.0)
                return;

            switch (structure)
            {
                // Only the first min(m,k) diagonal positions exist. In unit mode A acts as the
                // identity on them: each column of B is added, times alpha, to the matching column
                // of C over p rows, and the array a is not read.
                case MatrixStructure.Diagonal:
                    int p = Math.Min(m, k);
                    if (diagonalMode == MatrixDiagonal.UnitDiagonal)
                    {
                        for (int i = 0; i < n; i++)
                            Kernel.Level1.Daxpy(p, alpha, b, bOffset + i * ldb, 1, c, cOffset + i * ldc, 1);
                    }
                    else
                    {
                        // Non-unit diagonal: for each i below p, row i is searched for among
                        // column i's row indices, a binary search that relies on those indices
                        // being sorted. If found, row i of C gains alpha*a[index] times row i of
                        // B, walked across the n columns with strides ldb and ldc. An absent entry
                        // is a zero diagonal and adds nothing.
                        for (int i = 0; i < p; i++)
                        {
                            int index;
                            if (Sorting.BinarySearchIndex(aRows, aPointerB[i], aPointerE[i] - aPointerB[i], i, out index))
                                Kernel.Level1.Daxpy(n, alpha * a[index], b, bOffset + i, ldb, c, cOffset + i, ldc);
                        }
                    }
                    break;
                // General ignores triangle and diagonal modes and visits every stored entry.
                case MatrixStructure.General:
                    DcscmmGeneral(transA, m, n, k, alpha, a, aRows, aPointerB, aPointerE, b, bOffset, ldb, beta, c, cOffset, ldc);
                    break;
                // Triangular kernels read only the entries on one side of the diagonal, and on it
                // in non-unit mode. A matrix storing both halves can be passed, and the other half
                // is ignored.
                case MatrixStructure.Triangular:
                    if (triangleMode == MatrixTriangle.Upper)
                        DcscmmUpperTriangular(transA, m, n, k, alpha, diagonalMode, a, aRows, aPointerB, aPointerE, b, bOffset, ldb, beta, c, cOffset, ldc);
                    else
                        DcscmmLowerTriangular(transA, m, n, k, alpha, diagonalMode, a, aRows, aPointerB, aPointerE, b, bOffset, ldb, beta, c, cOffset, ldc);
                    break;
                // Symmetric and Hermitian share the real kernels, because for real values the
                // conjugate transpose equals the transpose. No transA is passed, since op(A)
                // equals A for a symmetric matrix.
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                    if (triangleMode == MatrixTriangle.Upper)
                        DcscmmSymmetricUpper(m, n, k, alpha, diagonalMode, a, aRows, aPointerB, aPointerE, b, bOffset, ldb, beta, c, cOffset, ldc);
                    else
                        DcscmmSymmetricLower(m, n, k, alpha, diagonalMode, a, aRows, aPointerB, aPointerE, b, bOffset, ldb, beta, c, cOffset, ldc);
                    break;
                default:
                    // Any other structure throws NotSupportedException, after C has already been
                    // scaled by beta.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Each stored entry A[l,i] = a[j] contributes a scaled row of B to a row of C, through one
        /// Daxpy across the n columns. Example: a column 0 holding rows {0,1} with values {2,3}
        /// adds 2*alpha*B[0,:] to C[0,:] and 3*alpha*B[0,:] to C[1,:].
        /// </summary>
        private static void DcscmmGeneral(TransposeOperation transA, int m, int n, int k, double alpha,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] b,
            int bOffset, int ldb, double beta, double[] c, int cOffset, int ldc)
        {
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                    {
                        int l = aRows[j];
                        // Non-transposed: C[l,:] += alpha*A[l,i]*B[i,:], since the entry sits at
                        // row l, column i of op(A) = A.
                        Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + i, ldb, c, cOffset + l, ldc);
                    }
                }
            }
            else
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                    {
                        int l = aRows[j];
                        // Transposed: the same entry sits at row i, column l of op(A), so the
                        // roles swap: C[i,:] += alpha*A[l,i]*B[l,:].
                        Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + l, ldb, c, cOffset + i, ldc);
                    }
                }
            }
        }
        
        /// <summary>
        /// Scans each column from its first stored entry and stops at the first row below the
        /// diagonal, so only the upper triangle is used. That triangle includes the diagonal in
        /// non-unit mode and excludes it in unit mode.
        /// </summary>
        private static void DcscmmUpperTriangular(TransposeOperation transA, int m, int n, int k, double alpha, MatrixDiagonal diagonalMode,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] b,
            int bOffset, int ldb, double beta, double[] c, int cOffset, int ldc)
        {
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int l = aRows[j];
                            // Breaking on l > i keeps the diagonal entry A[i,i] and drops the
                            // strictly lower part. This works only because rows ascend within the
                            // column.
                            if (l > i)
                                break;
                            Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + i, ldb, c, cOffset + l, ldc);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int l = aRows[j];
                            // Unit mode breaks at the diagonal itself, so a stored diagonal value
                            // is never read. The call after the loop stands in for it.
                            if (l >= i)
                                break;
                            Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + i, ldb, c, cOffset + l, ldc);

                        }
                        // Implicit unit diagonal: C[i,:] += alpha*B[i,:]. It is added once per
                        // column even when the column stores no entries.
                        Kernel.Level1.Daxpy(n, alpha, b, bOffset + i, ldb, c, cOffset + i, ldc);
                    }
                }
            }
            else
            {
                if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int l = aRows[j];
                            if (l > i)
                                break;
                            // Transposed upper: entry A[l,i] with l <= i lands at row i, column l
                            // of op(A), giving C[i,:] += alpha*A[l,i]*B[l,:].
                            Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + l, ldb, c, cOffset + i, ldc);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                        {
                            int l = aRows[j];
                            if (l >= i)
                                break;
                            Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + l, ldb, c, cOffset + i, ldc);
                        }
                        Kernel.Level1.Daxpy(n, alpha, b, bOffset + i, ldb, c, cOffset + i, ldc);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the upper kernel. Each column is scanned from its last stored entry backward
        /// and stops once the row index drops below the diagonal (non-unit) or reaches it (unit).
        /// Only the lower triangle is read, and the kernel still relies on ascending row order
        /// within each column.
        /// </summary>
        private static void DcscmmLowerTriangular(TransposeOperation transA, int m, int n, int k, double alpha, MatrixDiagonal diagonalMode,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] b,
            int bOffset, int ldb, double beta, double[] c, int cOffset, int ldc)
        {
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                {
                    for (int i = 0; i < k; i++)
                    {
                        // Starting at aPointerE[i]-1 visits the largest row indices first, so the
                        // break fires as soon as the scan crosses into the upper part.
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int l = aRows[j];
                            if (l < i)
                                break;
                            Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + i, ldb, c, cOffset + l, ldc);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int l = aRows[j];
                            if (l <= i)
                                break;
                            Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + i, ldb, c, cOffset + l, ldc);
                        }
                        // Implicit unit diagonal, as in the upper kernel: row i of B times alpha
                        // is added to row i of C.
                        Kernel.Level1.Daxpy(n, alpha, b, bOffset + i, ldb, c, cOffset + i, ldc);
                    }
                }
            }
            else
            {
                if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int l = aRows[j];
                            if (l < i)
                                break;
                            // Transposed lower: entry A[l,i] with l >= i lands at row i, column l
                            // of op(A), so row l of B feeds row i of C.
                            Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + l, ldb, c, cOffset + i, ldc);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < k; i++)
                    {
                        for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                        {
                            int l = aRows[j];
                            if (l <= i)
                                break;
                            Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + l, ldb, c, cOffset + i, ldc);
                        }
                        Kernel.Level1.Daxpy(n, alpha, b, bOffset + i, ldb, c, cOffset + i, ldc);
                    }
                }
            }
        }

        /// <summary>
        /// Reads only the upper triangle and rebuilds the full symmetric product. An entry A[l,i]
        /// with l &lt; i also stands for A[i,l], so it updates C[l,:] from B[i,:] and C[i,:] from
        /// B[l,:]. Example: stored A[0,1] = 5 adds 5*alpha*B[1,:] to C[0,:] and 5*alpha*B[0,:] to
        /// C[1,:].
        /// </summary>
        private static void DcscmmSymmetricUpper(int m, int n, int k, double alpha, MatrixDiagonal diagonalMode,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] b,
            int bOffset, int ldb, double beta, double[] c, int cOffset, int ldc)
        {
            if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                    {
                        int l = aRows[j];
                        if (l > i)
                            break;
                        Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + i, ldb, c, cOffset + l, ldc);
                        // The mirror update is skipped when l equals i; otherwise a stored
                        // diagonal value would be counted twice.
                        if (l < i)
                            Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + l, ldb, c, cOffset + i, ldc);

                    }
                }
            }
            else
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerB[i]; j < aPointerE[i]; j++)
                    {
                        int l = aRows[j];
                        if (l >= i)
                            break;
                        // In unit mode the break on l >= i guarantees l < i here, so both updates
                        // run unconditionally, and the diagonal is added as 1 after the loop.
                        Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + i, ldb, c, cOffset + l, ldc);
                        Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + l, ldb, c, cOffset + i, ldc);
                    }
                    Kernel.Level1.Daxpy(n, alpha, b, bOffset + i, ldb, c, cOffset + i, ldc);
                }
            }
        }

        /// <summary>
        /// Lower-triangle version of the symmetric kernel: columns are scanned backward from their
        /// largest row, stopping below the diagonal. Each off-diagonal entry updates two rows of C,
        /// and the diagonal counts once.
        /// </summary>
        private static void DcscmmSymmetricLower(int m, int n, int k, double alpha, MatrixDiagonal diagonalMode,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] b,
            int bOffset, int ldb, double beta, double[] c, int cOffset, int ldc)
        {
            if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                    {
                        int l = aRows[j];
                        if (l < i)
                            break;
                        Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + i, ldb, c, cOffset + l, ldc);
                        // Skipping the mirror when l equals i keeps a stored diagonal from
                        // contributing twice.
                        if (l > i)
                            Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + l, ldb, c, cOffset + i, ldc);
                    }
                }
            }
            else
            {
                for (int i = 0; i < k; i++)
                {
                    for (int j = aPointerE[i] - 1; j >= aPointerB[i]; j--)
                    {
                        int l = aRows[j];
                        if (l <= i)
                            break;
                        // Here l > i is guaranteed by the break, so the entry is applied at both
                        // mirrored positions; the unit diagonal follows the loop.
                        Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + i, ldb, c, cOffset + l, ldc);
                        Kernel.Level1.Daxpy(n, a[j] * alpha, b, bOffset + l, ldb, c, cOffset + i, ldc);
                    }
                    Kernel.Level1.Daxpy(n, alpha, b, bOffset + i, ldb, c, cOffset + i, ldc);
                }
            }
        }

        /// <summary>
        /// Computes y = alpha*op(A)*x + beta*y, with A m by k in column-compressed form and x and y
        /// addressed as offset plus index times stride. Unlike Dcscmm, the null checks come before
        /// delegation, and the quick exits apply only to the managed path.
        /// </summary>
        public override void Dcscmv(TransposeOperation transA, int m, int k, double alpha, 
            MatrixStructure structure, MatrixTriangle triangleMode, MatrixDiagonal diagonalMode,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] x, int xOffset, int incx, double beta, double[] y,
            int yOffset, int incy)
        {
            if (a == null)
                throw new ArgumentNullException("a");
            if (aRows == null)
                throw new ArgumentNullException("aRows");
            if (aPointerB == null)
                throw new ArgumentNullException("aPointerB");
            if (aPointerE == null)
                throw new ArgumentNullException("aPointerE");
            if (x == null)
                throw new ArgumentNullException("x");
            if (y == null)
                throw new ArgumentNullException("y");

            if (primaryProvider != null)
            {
                primaryProvider.Dcscmv(transA, m, k, alpha, structure,
                    triangleMode, diagonalMode, 
                    a, aRows, aPointerB, aPointerE, x,
                    xOffset, incx, beta, y, yOffset, incy);
                return;
            }

            // Nothing changes when A has no rows or columns, or when alpha is 0 and beta is 1.
            if (m == 0 || k == 0 || (alpha == 0.0 && beta == 1.0))
                return;

            // With alpha = 0, A and x are never read. y is only cleared or scaled over its
            // strided elements, one per row of op(A): m, or k when transposed.
            if (alpha == 0.0)
            {
                int ny = (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate) ? m : k;
                if (beta == 0.0)
                {
                    for (int i = 0; i < ny; i++)
                        y[yOffset + i * incy] = 0.0;
                }
                else if (beta != 1.0)
                {
                    for (int i = 0; i < ny; i++)
                        y[yOffset + i * incy] *= beta;
                }
                return;
            }

            switch (structure)
            {
                // The diagonal loop runs over k elements, the column count of A. Each y element is
                // updated in one step with beta folded in, so no separate scaling pass is needed.
                // Unit mode gives y[i] = beta*y[i] + alpha*x[i].
                case MatrixStructure.Diagonal:
                    if (diagonalMode == MatrixDiagonal.UnitDiagonal)
                    {
                        for (int i = 0; i < k; i++)
                            y[yOffset + i * incy] = beta * y[yOffset + i * incy] + alpha * x[xOffset + i * incx];
                    }
                    else
                    {                        
                        for (int i = 0; i < k; i++)
                        {
                            // Beta is applied first, so the element is scaled even when column i
                            // stores no diagonal entry. The lookup then adds alpha*A[i,i]*x[i]
                            // only if it finds row i.
                            y[yOffset + i * incy] = beta * y[yOffset + i * incy];
                            int index;
                            if (Sorting.BinarySearchIndex(aRows, aPointerB[i], aPointerE[i] - aPointerB[i], i, out index))
                                y[yOffset + i * incy] += alpha * a[index] * x[xOffset + i * incx];
                        }
                    }
                    break;
                // From here, each kernel applies beta to y itself before or while accumulating,
                // unlike Dcscmm, where the scaling happens in one place.
                case MatrixStructure.General:
                    DcscmvGeneral(transA, m, k, alpha, a, aRows, aPointerB, aPointerE, x,
                        xOffset, incx, beta, y, yOffset, incy);
                    break;
                case MatrixStructure.Triangular:
                    if (triangleMode == MatrixTriangle.Upper)
                        DcscmvUpperTriangular(transA, m, k, alpha, diagonalMode, a, aRows,
                            aPointerB, aPointerE, x,
                            xOffset, incx, beta, y, yOffset, incy);
                    else
                        DcscmvLowerTriangular(transA, m, k, alpha, diagonalMode, a, aRows,
                            aPointerB, aPointerE, x,
                            xOffset, incx, beta, y, yOffset, incy);
                    break;
                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                    if (triangleMode == MatrixTriangle.Upper)
                        DcscmvSymmetricUpper(m, k, alpha, diagonalMode, a, aRows,
                            aPointerB, aPointerE, x,
                            xOffset, incx, beta, y, yOffset, incy);
                    else
                        DcscmvSymmetricLower(m, k, alpha, diagonalMode, a, aRows,
                            aPointerB, aPointerE, x,
                            xOffset, incx, beta, y, yOffset, incy);
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Here n is the column count of A, the caller's k. In the non-transposed case, y is scaled
        /// over m elements, and then each column j scatters alpha*x[j] times its entries into y at
        /// their row indices. Example: columns {rows 0,1; values 2,3} and {row 1; value 4} with x =
        /// (1,1), alpha 1 and beta 0 give y = (2, 3+4) = (2,7).
        /// </summary>
        private void DcscmvGeneral(TransposeOperation transA, int m, int n, double alpha,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] x, int xOffset, int incx, double beta, double[] y,
            int yOffset, int incy)
        {
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                if (beta == 0.0)
                {
                    for (int i = 0; i < m; i++)
                        y[yOffset + i * incy] = 0.0;
                }
                else if (beta != 1.0)
                {
                    for (int i = 0; i < m; i++)
                        y[yOffset + i * incy] *= beta;
                }
                if (alpha == 0.0)
                    return;

                for (int j = 0; j < n; j++)
                {
                    // tmp holds alpha*x[j], so alpha is multiplied once per column rather than
                    // once per entry.
                    double tmp = alpha * x[xOffset + j * incx];
                    int i = aPointerB[j];
                    while (i < aPointerE[j])
                    {
                        int r = aRows[i];
                        y[yOffset + r * incy] += a[i] * tmp;
                        i++;
                    }
                }
            }
            else
            {
                // Transposed: y has n elements, one per column of A. Each y[j] is the dot product
                // of column j with x, gathered through the row indices, and beta is folded in as
                // y[j] is written.
                if (alpha == 0.0)
                {
                    for (int j = 0; j < n; j++)
                        y[yOffset + j * incy] *= beta;
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        double tmp = 0.0;
                        int i = aPointerB[j];
                        while (i < aPointerE[j])
                        {
                            int r = aRows[i];
                            tmp += a[i] * x[xOffset + r * incx];
                            i++;
                        }
                        y[yOffset + j * incy] = beta * y[yOffset + j * incy] + alpha * tmp;
                    }
                }
            }
        }

        /// <summary>
        /// Scales y over m elements first, so both branches only add. Non-transposed, each column
        /// scatters into y until the scan passes the diagonal. Transposed, each y[j] gains alpha
        /// times the dot product of the upper part of column j with x.
        /// </summary>
        private void DcscmvUpperTriangular(TransposeOperation transA, int m, int n, double alpha, 
            MatrixDiagonal diagonalMode, double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] x, 
            int xOffset, int incx, double beta, double[] y, int yOffset, int incy)
        {
            if (beta == 0.0)
            {
                for (int i = 0; i < m; i++)
                    y[yOffset + i * incy] = 0.0;
            }
            else if (beta != 1.0)
            {
                for (int i = 0; i < m; i++)
                    y[yOffset + i * incy] *= beta;
            }
            if (alpha == 0.0)
                return;

            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                {
                    for (int j = 0; j < n; j++)
                    {
                        double tmp = alpha * x[xOffset + j * incx];
                        int i = aPointerB[j];
                        while (i < aPointerE[j])
                        {
                            int r = aRows[i];
                            // Breaking on r > j ignores stored entries below the diagonal. This
                            // relies on rows ascending within the column.
                            if (r > j)
                                break;
                            y[yOffset + r * incy] += a[i] * tmp;
                            i++;
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        double tmp = alpha * x[xOffset + j * incx];
                        int i = aPointerB[j];
                        while (i < aPointerE[j])
                        {
                            int r = aRows[i];
                            // Unit mode stops before the diagonal. The statement after the loop
                            // adds alpha*x[j] to y[j], as if A[j,j] were 1.
                            if (r >= j)
                                break;
                            y[yOffset + r * incy] += a[i] * tmp;
                            i++;
                        }
                        y[yOffset + j * incy] += alpha * x[xOffset + j * incx];
                    }
                }
            }
            else
            {
                if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                {
                    for (int j = 0; j < n; j++)
                    {
                        double tmp = 0;
                        int i = aPointerB[j];
                        while (i < aPointerE[j])
                        {
                            int r = aRows[i];
                            if (r > j)
                                break;
                            tmp += a[i] * x[xOffset + r * incx];
                            i++;
                        }
                        // Transposed non-unit: y[j] += alpha times the sum over rows r <= j of
                        // A[r,j]*x[r].
                        y[yOffset + j * incy] += alpha * tmp;
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        double tmp = 0;
                        int i = aPointerB[j];
                        while (i < aPointerE[j])
                        {
                            int r = aRows[i];
                            if (r >= j)
                                break;
                            tmp += a[i] * x[xOffset + r * incx];
                            i++;
                        }
                        // Transposed unit: x[j] joins the sum before scaling by alpha, standing
                        // for the unit diagonal.
                        y[yOffset + j * incy] += alpha * (tmp + x[xOffset + j * incx]);
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme as the upper kernel, but each column is scanned backward from its last
        /// stored entry and stops at the diagonal, so only rows r &gt;= j (non-unit) or r &gt; j
        /// (unit) are read. It has no alpha 0 exit of its own; Dcscmv returns before calling it
        /// when alpha is 0.
        /// </summary>
        private void DcscmvLowerTriangular(TransposeOperation transA, int m, int n, double alpha, 
            MatrixDiagonal diagonalMode, double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] x, int xOffset, int incx, double beta, double[] y,
            int yOffset, int incy)
        {
            if (beta == 0.0)
            {
                for (int i = 0; i < m; i++)
                    y[yOffset + i * incy] = 0.0;
            }
            else if (beta != 1.0)
            {
                for (int i = 0; i < m; i++)
                    y[yOffset + i * incy] *= beta;
            }

            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                {
                    for (int j = 0; j < n; j++)
                    {
                        double tmp = alpha * x[xOffset + j * incx];
                        // Starting at the last entry visits the largest rows first, so the break
                        // ends the scan on entering the upper part.
                        int i = aPointerE[j] - 1;
                        while (i >= aPointerB[j])
                        {
                            int r = aRows[i];
                            if (r < j)
                                break;
                            y[yOffset + r * incy] += a[i] * tmp;
                            i--;
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        double tmp = alpha * x[xOffset + j * incx];
                        int i = aPointerE[j] - 1;
                        while (i >= aPointerB[j])
                        {
                            int r = aRows[i];
                            if (r <= j)
                                break;
                            y[yOffset + r * incy] += a[i] * tmp;
                            i--;
                        }
                        // Implicit unit diagonal: alpha*x[j] is added to y[j] once per column.
                        y[yOffset + j * incy] += alpha * x[xOffset + j * incx];
                    }
                }
            }
            else
            {
                if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                {
                    for (int j = 0; j < n; j++)
                    {
                        double tmp = 0;
                        int i = aPointerE[j] - 1;
                        while (i >= aPointerB[j])
                        {
                            int r = aRows[i];
                            if (r < j)
                                break;
                            tmp += a[i] * x[xOffset + r * incx];
                            i--;
                        }
                        y[yOffset + j * incy] += alpha * tmp;
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        double tmp = 0;
                        int i = aPointerE[j] - 1;
                        while (i >= aPointerB[j])
                        {
                            int r = aRows[i];
                            if (r <= j)
                                break;
                            tmp += a[i] * x[xOffset + r * incx];
                            i--;
                        }
                        // Transposed unit: the sum of below-diagonal terms plus x[j] for the unit
                        // diagonal, all scaled by alpha.
                        y[yOffset + j * incy] += alpha * (tmp + x[xOffset + j * incx]);
                    }
                }
            }
        }

        /// <summary>
        /// Builds y from the upper triangle alone. An entry A[r,j] with r &lt; j adds to y[r]
        /// through x[j] and to y[j] through x[r], while the diagonal contributes once. Example:
        /// stored A[0,1] = 5, no diagonal entries, x = (1,2), alpha 1 and beta 0 give y[0] = 5*2 =
        /// 10 and y[1] = 5*1 = 5.
        /// </summary>
        private void DcscmvSymmetricUpper(int m, int n, double alpha, 
            MatrixDiagonal diagonalMode, double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] x, int xOffset, int incx, double beta, double[] y,
            int yOffset, int incy)
        {
            if (beta == 0.0)
            {
                for (int i = 0; i < m; i++)
                    y[yOffset + i * incy] = 0.0;
            }
            else if (beta != 1.0)
            {
                for (int i = 0; i < m; i++)
                    y[yOffset + i * incy] *= beta;
            }
            if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
            {
                for (int j = 0; j < n; j++)
                {
                    double tmp = alpha * x[xOffset + j * incx];
                    int i = aPointerB[j];
                    while (i < aPointerE[j])
                    {
                        int r = aRows[i];
                        if (r > j)
                            break;
                        y[yOffset + r * incy] += a[i] * tmp;
                        // The mirror contribution is skipped on the diagonal so that A[j,j] is
                        // counted only once.
                        if (r < j)
                            y[yOffset + j * incy] += a[i] * alpha * x[xOffset + r * incx];
                        i++;
                    }
                }
            }
            else
            {
                for (int j = 0; j < n; j++)
                {
                    double tmp = alpha * x[xOffset + j * incx];
                    int i = aPointerB[j];
                    while (i < aPointerE[j])
                    {
                        int r = aRows[i];
                        if (r >= j)
                            break;
                        y[yOffset + r * incy] += a[i] * tmp;
                        y[yOffset + j * incy] += a[i] * alpha * x[xOffset + r * incx];
                        i++;
                    }
                    // Unit diagonal: y[j] gains alpha*x[j] after the column's strictly upper
                    // entries.
                    y[yOffset + j * incy] += alpha * x[xOffset + j * incx];
                }
            }
        }

        /// <summary>
        /// Lower-triangle version: columns are scanned backward from their largest row and stop
        /// below the diagonal, with each off-diagonal entry applied at both mirrored positions.
        /// </summary>
        private void DcscmvSymmetricLower(int m, int n, double alpha, 
            MatrixDiagonal diagonalMode, double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] x, int xOffset, int incx, double beta, double[] y,
            int yOffset, int incy)
        {
            if (beta == 0.0)
            {
                for (int i = 0; i < m; i++)
                    y[yOffset + i * incy] = 0.0;
            }
            else if (beta != 1.0)
            {
                for (int i = 0; i < m; i++)
                    y[yOffset + i * incy] *= beta;
            }

            if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
            {
                for (int j = 0; j < n; j++)
                {
                    double tmp = alpha * x[xOffset + j * incx];
                    int i = aPointerE[j] - 1;
                    while (i >= aPointerB[j])
                    {
                        int r = aRows[i];
                        if (r < j)
                            break;
                        y[yOffset + r * incy] += a[i] * tmp;
                        // The mirror is skipped when r equals j, so a stored diagonal is not
                        // doubled.
                        if (r > j)
                            y[yOffset + j * incy] += a[i] * alpha * x[xOffset + r * incx];
                        i--;
                    }
                }
            }
            else
            {
                for (int j = 0; j < n; j++)
                {
                    double tmp = alpha * x[xOffset + j * incx];
                    int i = aPointerE[j] - 1;
                    while (i >= aPointerB[j])
                    {
                        int r = aRows[i];
                        if (r <= j)
                            break;
                        y[yOffset + r * incy] += a[i] * tmp;
                        y[yOffset + j * incy] += a[i] * alpha * x[xOffset + r * incx];
                        i--;
                    }
                    y[yOffset + j * incy] += alpha * x[xOffset + j * incx];
                }
            }
        }

        /// <summary>
        /// Solves op(A)*y = x for a triangular A in column-compressed form, leaving the solution in
        /// y. A contiguous y (offset 0, stride 1) goes to kernels that index y directly, and any
        /// other layout goes to the strided kernels. Dispatch depends only on triangleMode, transA
        /// and diagonalMode.
        /// </summary>
        public override void Dcscsv(TransposeOperation transA, int m, double alpha,
            MatrixStructure structure, MatrixTriangle triangleMode,
            MatrixDiagonal diagonalMode, double[] a, int[] aRows, int[] aPointerB,
            int[] aPointerE, double[] x, int xOffset, int incx, double[] y, int yOffset, int incy)
        {
            // x is copied into y unless both name the same elements (same array, offset and
            // stride), in which case the solve runs in place. The copy comes first because every
            // kernel reads its right-hand side from y and overwrites it with the solution.
            if (!Object.ReferenceEquals(x, y) || xOffset != yOffset || incx != incy)
                Kernel.Level1.Dcopy(m, x, xOffset, incx, y, yOffset, incy);

            // Contiguous upper solves use one routine for both transposes. Contiguous lower solves
            // pick among four routines by transpose and diagonal mode.
            if (yOffset == 0 && incy == 1)
            {
                if (triangleMode == MatrixTriangle.Upper)
                    DcscsvUpperTriangularContiguous(transA, m, alpha, diagonalMode, a, aRows,
                        aPointerB, aPointerE, y, yOffset, incy);
                else
                {
                    if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
                    {
                        if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                            DcscsvLowerTriangularNonUnit(m, a, aRows, aPointerB, aPointerE, y);
                        else
                            DcscsvLowerTriangular(m, a, aRows, aPointerB, aPointerE, y);
                    }
                    else
                    {
                        if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                            DcscsvLowerTriangularTransposeNonUnit(m, a, aRows, aPointerB, aPointerE, y);
                        else
                            DcscsvLowerTriangularTranspose(m, a, aRows, aPointerB, aPointerE, y);
                    }
                }
            }
            else
            {
                if (triangleMode == MatrixTriangle.Upper)
                    DcscsvUpperTriangular(transA, m, alpha, diagonalMode, a, aRows,
                        aPointerB, aPointerE, y, yOffset, incy);
                else
                    DcscsvLowerTriangular(transA, m, alpha, diagonalMode, a, aRows,
                        aPointerB, aPointerE, y, yOffset, incy);
            }
        }

        /// <summary>
        /// Non-transposed, this is back substitution column by column from the last. Once all later
        /// columns have been subtracted, y[j] is final; it is divided by the diagonal, and column
        /// j's remaining entries are subtracted from their rows of y. The diagonal is taken to be
        /// the last stored entry of each column. Example: columns {row 0: 2} and {rows 0,1: 1,4}
        /// with y = (4,8): y[1] = 8/4 = 2, y[0] = 4 - 2*1 = 2, then y[0] = 2/2 = 1, giving (1,2).
        /// </summary>
        private void DcscsvUpperTriangular(TransposeOperation transA, int m, double alpha, MatrixDiagonal diagonalMode,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] y, int yOffset, int incy)
        {
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                for (int j = m - 1; j >= 0; j--)
                {
                    double tmp = y[yOffset + j * incy];
                    int i = aPointerE[j] - 1;
                    // In both modes the last stored entry is left out of the updates. Only
                    // non-unit mode divides by it; unit mode just steps past it.
                    if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                        y[yOffset + j * incy] = tmp = tmp / a[i--];
                    else
                        i--;
                    while (i >= aPointerB[j])
                    {
                        y[yOffset + aRows[i] * incy] -= tmp * a[i];
                        i--;
                    }
                }
            }
            else
            {
                // Transposed: op(A) is lower triangular, so this is forward substitution. y[i]
                // minus the dot product of column i's other entries with already-solved y values,
                // divided by the last entry in non-unit mode. Reading from k-1 down touches only
                // earlier rows, given ascending rows in an upper triangle.
                for (int i = 0; i < m; i++)
                {
                    double tmp = y[yOffset + i * incy];
                    int k = aPointerE[i] - 1;
                    int j = k - 1;
                    while (j >= aPointerB[i])
                    {
                        tmp -= y[yOffset + aRows[j] * incy] * a[j];
                        j--;
                    }
                    if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                        tmp /= a[k];
                    y[yOffset + i * incy] = tmp;
                }
            }
        }

        /// <summary>
        /// Non-transposed forward substitution, with the diagonal taken to be the first stored
        /// entry of each column. In non-unit mode y[j] is divided by it, and the remaining entries
        /// update later rows. In unit mode there is no division, and every stored entry, the first
        /// included, is applied as an update.
        /// </summary>
        private void DcscsvLowerTriangular(TransposeOperation transA, int m, double alpha, MatrixDiagonal diagonalMode,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] y, int yOffset, int incy)
        {
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                for (int j = 0; j < m; j++)
                {
                    double tmp = y[yOffset + j * incy];
                    int i = aPointerB[j];
                    if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                        y[yOffset + j * incy] = tmp = tmp / a[i++];
                    while (i < aPointerE[j])
                    {
                        y[yOffset + aRows[i] * incy] -= tmp * a[i];
                        i++;
                    }
                }
            }
            else
            {
                // Transposed: op(A) is upper triangular, so back substitution runs from the last
                // row. y[i] minus column i's entries times already-solved later y values. Non-unit
                // mode starts at k+1 to skip the first entry, then divides by it.
                for (int i = m - 1; i >= 0; i--)
                {
                    double tmp = y[yOffset + i * incy];
                    int k = aPointerB[i];
                    int j = diagonalMode == MatrixDiagonal.NonUnitDiagonal ? k + 1 : k;
                    while (j < aPointerE[i])
                    {
                        tmp -= y[yOffset + aRows[j] * incy] * a[j];
                        j++;
                    }
                    if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                        tmp /= a[k];
                    y[yOffset + i * incy] = tmp;
                }
            }
        }

        /// <summary>
        /// Same solves as the strided upper routine, with y indexed directly. In the non-transposed
        /// case, columns whose current y[j] is exactly zero are skipped: with a finite nonzero
        /// diagonal, dividing zero leaves zero, and subtracting zero multiples changes nothing, so
        /// this saves work on sparse right-hand sides.
        /// </summary>
        private void DcscsvUpperTriangularContiguous(TransposeOperation transA, int m, double alpha, MatrixDiagonal diagonalMode,
            double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] y, int yOffset, int incy)
        {
            if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
            {
                for (int j = m - 1; j >= 0; j--)
                {
                    int end = aPointerE[j];
                    double tmp = y[j];
                    if (tmp == 0.0)
                        continue;

                    if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                        y[j] /= a[--end];
                    // tmp is re-read after the division, so the updates below use the solved value
                    // of y[j].
                    tmp = y[j];
                    for (int i = aPointerB[j]; i < end; i++)
                        y[aRows[i]] -= tmp * a[i];
                }
            }
            else
            {
                // Transposed: forward substitution where the last stored entry of column i is the
                // diagonal. It is excluded from the sum in both modes and divides the result only
                // in non-unit mode.
                for (int i = 0; i < m; i++)
                {
                    double tmp = y[i];
                    int k = aPointerE[i] - 1;
                    for (int j = aPointerB[i]; j < k; j++)
                        tmp -= y[aRows[j]] * a[j];
                    if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                        tmp /= a[k];
                    y[i] = tmp;
                }
            }
        }

        /// <summary>
        /// Contiguous, non-transposed, non-unit forward substitution. The first stored entry of
        /// each column is the diagonal, and a y[j] of exactly zero is skipped, as in the upper
        /// routine.
        /// </summary>
        private void DcscsvLowerTriangularNonUnit(int m, double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] y)
        {
            for (int j = 0; j < m; j++)
            {
                double tmp = y[j];
                if (tmp == 0.0)
                    continue;

                int i = aPointerB[j];
                // Divides by the diagonal and advances past it, so the loop below applies only the
                // column's remaining entries to later rows.
                y[j] = tmp = tmp / a[i++];
                while (i < aPointerE[j])
                {
                    y[aRows[i]] -= tmp * a[i];
                    i++;
                }
            }
        }

        /// <summary>
        /// Contiguous, non-transposed, unit-diagonal forward substitution. There is no division,
        /// and every stored entry of column j, the first included, subtracts y[j] times its value
        /// from y at its row.
        /// </summary>
        private void DcscsvLowerTriangular(int m, double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] y)
        {
            for (int j = 0; j < m; j++)
            {
                double tmp = y[j];
                if (tmp == 0.0)
                    continue;

                int i = aPointerB[j];
                while (i < aPointerE[j])
                {
                    y[aRows[i]] -= tmp * a[i];
                    i++;
                }
            }
        }

        /// <summary>
        /// Contiguous back substitution with the transpose, which is upper triangular. The first
        /// stored entry of column i is the diagonal. Rows of the other entries are already solved,
        /// because i descends.
        /// </summary>
        private void DcscsvLowerTriangularTransposeNonUnit(int m, double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] y)
        {
            double tmp = 0.0;
            for (int i = m - 1; i >= 0; i--)
            {
                double v = y[i];
                int j = aPointerB[i];
                tmp = a[j++];
                int k = aPointerE[i];
                while (j < k)
                {
                    v -= y[aRows[j]] * a[j];
                    j++;
                }
                // tmp still holds this column's diagonal, read before the loop, so the division
                // uses A[i,i].
                y[i] = v / tmp;
            }
        }

        /// <summary>
        /// Unit-diagonal version of the transposed back substitution. Every stored entry of column
        /// i is subtracted against an already-solved y, and the result is not divided.
        /// </summary>
        private void DcscsvLowerTriangularTranspose(int m, double[] a, int[] aRows, int[] aPointerB, int[] aPointerE, double[] y)
        {
            for (int i = m - 1; i >= 0; i--)
            {
                double v = y[i];
                int j = aPointerB[i];
                int k = aPointerE[i];
                while (j < k)
                {
                    v -= y[aRows[j]] * a[j];
                    j++;
                }
                y[i] = v;
            }
        }
        #endregion

    }
}
