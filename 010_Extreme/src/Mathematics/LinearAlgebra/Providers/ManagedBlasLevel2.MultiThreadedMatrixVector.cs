/*
 * Implements real, dense BLAS level-2 kernels on column-major arrays, where A(i,j) sits at aOffset
 * + i + j*lda and vector element i sits at offset + i*inc. The kernels are a general matrix-vector
 * product, triangular products and solves, and banded transposed lower-triangular solves. The
 * nested provider is built from a processor count, which it uses to create its parallel options
 * and a level-1 provider whose Dscal applies beta in Dgemv. Dtrmv and Dtrsv only dispatch on
 * triangle, transpose and diagonal flags to a static kernel that overwrites x in place. Each
 * kernel's loop direction makes sure every x entry is read before it is overwritten.
 */
using System;
using System.Threading.Tasks;

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
    /// <summary>
    /// Provides managed implementations of BLAS Level 2 functionality.
    /// </summary>
    public sealed partial class ManagedBlasLevel2 : BlasLevel2
    {
        #region Single CPU implementations

        /// <summary>
        /// Solves A^T x = b in place for an n-by-n lower-triangular band matrix with k
        /// subdiagonals. Column j keeps its diagonal at a[aOffset + j*lda] and A(j+d, j) d slots
        /// below it. Because x_j = (b_j - sum of A(i,j) x_i for i in j+1..j+k) / A(j,j) needs the
        /// later entries already solved, j runs from n-1 down to 0. A zero diagonal gives Infinity
        /// or NaN rather than an exception.
        /// </summary>
        private static void singleThreadedDtbsv_TransNoUnitDiagLower(int n, int k, double[] a,
            int aOffset, int lda, double[] x, int xOffset, int incx)
        {
            // Test for the degenerate cases
            if (n == 0)
                return;

            // ix and jA are relative to xOffset and aOffset and start at the last vector element
            // and the last band column.
            int ix = (n - 1) * incx;
            int jA = (n - 1) * lda;

            for (int j = n - 1; j >= 0; j--)
            {
                double tmp = x[xOffset + ix];
                // max clips the band to the matrix: with n=5 and k=2, j=1 gives max=3 (rows 2 and
                // 3), while j=4 gives max=4 and an empty inner loop.
                int max = n - 1 > j + k ? j + k : n - 1;
                // iAPtr starts one slot below the diagonal, at A(j+1, j), and ixPtr starts at
                // x_{j+1}; both advance together through the band.
                int iAPtr = 1 + jA, ixPtr = ix + incx;

                for (int i1 = j + 1; i1 <= max; i1++)
                {
                    // Entries x_{j+1}..x_max already hold solved values because of the descending
                    // order.
                    tmp -= a[aOffset + iAPtr] * x[xOffset + ixPtr];

                    ++iAPtr;
                    ixPtr += incx;
                }

                // Divide by the diagonal, because it is non-unit
                tmp /= a[aOffset + jA];
                x[xOffset + ix] = tmp;

                ix -= incx;
                jA -= lda;
            }
        }

        /// <summary>
        /// Performs the same backward substitution as the non-unit variant, but takes the diagonal
        /// to be one, so the diagonal slot of each band column is never read and no division
        /// occurs.
        /// </summary>
        private static void singleThreadedDtbsv_TransUnitDiagLower(int n, int k, double[] a,
            int aOffset, int lda, double[] x, int xOffset, int incx)
        {
            // Test for the degenerate cases
            if (n == 0)
                return;

            int ix = (n - 1) * incx;
            int jA = (n - 1) * lda;

            for (int j = n - 1; j >= 0; j--)
            {
                double tmp = x[xOffset + ix];
                int max = n - 1 > j + k ? j + k : n - 1;
                int iAPtr = 1 + jA, ixPtr = ix + incx;

                for (int i1 = j + 1; i1 <= max; i1++)
                {
                    tmp -= a[aOffset + iAPtr] * x[xOffset + ixPtr];

                    ++iAPtr;
                    ixPtr += incx;
                }

                // With a unit diagonal, the reduced right-hand side is already x_j.
                x[xOffset + ix] = tmp;

                ix -= incx;
                jA -= lda;
            }
        }

        #endregion

        #region Multi-CPU implementations

        /// <summary>
        /// Provides managed implementations of BLAS Level 2 functionality.
        /// </summary>
        internal partial class ManagedMultiBlasLevel2 : BlasLevel2
        {
            /// <summary>
            /// Holds the ParallelOptions created from the processor count given to the constructor.
            /// </summary>
            private ParallelOptions options;
            /// <summary>
            /// Level-1 provider created for the same processor count; Dgemv uses its Dscal to apply
            /// beta to y.
            /// </summary>
            private BlasLevel1 blas1Functions;

            /// <summary>
            /// Initializes a new instance of the <see cref="ManagedMultiBlasLevel2"/> class.
            /// </summary>
            public ManagedMultiBlasLevel2(int numProcessors)
            {
                options = ParallelHelper.CreateOptions(numProcessors);
                blas1Functions = ManagedBlasLevel1.Create(numProcessors);
            }

            #region BLAS Level 2

            /// <summary>
            /// Computes y := alpha*op(A)*x + beta*y for an m-by-n matrix A. op(A) is A for
            /// NoTranspose or Conjugate, which are identical for real data, and A^T for any other
            /// value. For op(A)=A, x has n elements and y has m; for the transpose the lengths
            /// swap.
            /// </summary>
            public override void Dgemv(TransposeOperation transA, int m, int n, double alpha,
                double[] a, int aOffset, int lda, double[] x, int xOffset, int incx,
                double beta, double[] y, int yOffset, int incy)
            {
                // The plain product is built column by column: y first becomes beta*y, then each
                // column j is added after scaling by alpha*x_j.
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                {
                    // Scaling happens before the alpha test, so alpha=0 still leaves y = beta*y.
                    blas1Functions.Dscal(m, beta, y, yOffset, incy);

                    if (alpha == 0.0)
                        return;

                    int jx = xOffset;

                    // For a negative stride the first logical element sits at the highest
                    // position, so the start moves up by (n-1)*|incx|. With xOffset=0, n=3 and
                    // incx=-2, jx visits 4, 2, 0.
                    if (incx < 0)
                        jx -= (n - 1) * incx;

                    int jA = aOffset;

                    if (incy == 1)
                    {
                        for (int j = 0; j < n; j++)
                        {
                            // Folding alpha into x_j costs one multiply per column instead of one
                            // per element.
                            double tmp = alpha * x[jx];
                            int max = jA + m;
                            // Because outerPtr = yOffset - jA, the single index i reads A(i - jA,
                            // j) from a and row i - jA of y at y[outerPtr + i], so no second
                            // counter is needed.
                            int outerPtr = yOffset - jA;

                            for (int i = jA; i < max; i++)
                                y[outerPtr + i] += a[i] * tmp;

                            jx += incx;
                            // Advancing by lda moves to the top of the next column and skips any
                            // padding rows beyond m.
                            jA += lda;
                        }
                    }
                    else
                    {
                        int jy = yOffset;

                        if (incy < 0)
                            jy -= (m - 1) * incy;

                        for (int j = 0; j < n; j++)
                        {
                            double tmp = alpha * x[jx];
                            int max = jA + m;
                            // outerPtr restarts at jy for every column, since each column spans
                            // all m entries of y.
                            int outerPtr = jy;

                            for (int i = jA; i < max; i++)
                            {
                                y[outerPtr] += a[i] * tmp;
                                outerPtr += incy;
                            }

                            jx += incx;
                            jA += lda;
                        }
                    }
                }
                else
                {
                    // The transposed product forms each y_j as the dot product of column j with x,
                    // so each y entry is written exactly once.
                    if (alpha == 0.0)
                    {
                        // With alpha zero, only y := beta*y remains.
                        blas1Functions.Dscal(n, beta, y, yOffset, incy);
                    }
                    else
                    {
                        int jx = xOffset;

                        // x now has m elements and y has n, so the negative-stride start
                        // adjustments use m-1 for x and n-1 for y.
                        if (incx < 0)
                            jx -= (m - 1) * incx;

                        int jy = yOffset;

                        if (incy < 0)
                            jy -= (n - 1) * incy;

                        int jA = aOffset;

                        // With unit stride x is read as x[xOffset + i]; jx then equals xOffset and
                        // is not needed.
                        if (incx == 1)
                        {
                            for (int j = 0; j < n; j++)
                            {
                                double tmp = 0.0;

                                for (int i = 0; i < m; i++)
                                    tmp += a[jA + i] * x[xOffset + i];

                                // beta is applied here element by element instead of through
                                // Dscal, so y_j is read once and written once.
                                y[jy] = beta * y[jy] + alpha * tmp;
                                jy += incy;
                                jA += lda;
                            }
                        }
                        else
                        {
                            for (int j = 0; j < n; j++)
                            {
                                double tmp = 0.0;
                                // ix restarts at the first logical element of x for each column.
                                int ix = jx;
                                int max = jA + m;

                                for (int i = jA; i < max; i++)
                                {
                                    tmp += a[i] * x[ix];
                                    ix += incx;
                                }

                                y[jy] = beta * y[jy] + alpha * tmp;
                                jy += incy;
                                jA += lda;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Overwrites x with op(A)*x for an n-by-n triangular A by forwarding to one of eight
            /// kernels. Any triangle other than Upper counts as lower, any diagonal other than
            /// NonUnitDiagonal counts as unit, and Conjugate counts as NoTranspose. Only the
            /// selected triangle of a is read.
            /// </summary>
            public override void Dtrmv(
                MatrixTriangle triangleMode, TransposeOperation transA, MatrixDiagonal diag,
                int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                if (triangleMode == MatrixTriangle.Upper)
                {
                    if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                    {
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            multiDtrmv_NoTransNoUnitDiagUpper(n, a, aOffset, lda, x, xOffset, incx);
                        else
                            multiDtrmv_NoTransUnitDiagUpper(n, a, aOffset, lda, x, xOffset, incx);
                    }
                    else
                    {
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            multiDtrmv_TransNoUnitDiagUpper(n, a, aOffset, lda, x, xOffset, incx);
                        else
                            multiDtrmv_TransUnitDiagUpper(n, a, aOffset, lda, x, xOffset, incx);
                    }
                }
                else
                {
                    if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                    {
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            multiDtrmv_NoTransNoUnitDiagLower(n, a, aOffset, lda, x, xOffset, incx);
                        else
                            multiDtrmv_NoTransUnitDiagLower(n, a, aOffset, lda, x, xOffset, incx);
                    }
                    else
                    {
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            multiDtrmv_TransNoUnitDiagLower(n, a, aOffset, lda, x, xOffset, incx);
                        else
                            multiDtrmv_TransUnitDiagLower(n, a, aOffset, lda, x, xOffset, incx);
                    }
                }
            }

            /// <summary>
            /// Computes x := A*x for upper A, one column at a time with ascending j. At step j, x_j
            /// still holds its input value, because earlier steps wrote only the rows above their
            /// own column. Trace for n=2: j=0 sets x0 = a00*x0; j=1 adds a01*x1 to x0, then sets x1
            /// = a11*x1.
            /// </summary>
            private static void multiDtrmv_NoTransNoUnitDiagUpper(int n, double[] a, int aOffset,
                int lda, double[] x, int xOffset, int incx)
            {
                // Test for the degenerate cases
                if (n == 0)
                    return;

                int ix = xOffset, jA = aOffset;

                if (incx == 1)
                {
                    for (int j = 0; j < n; j++)
                    {
                        double tmp = x[ix];
                        int max = j;

                        // Column j contributes only to rows 0..j-1, the strictly upper part.
                        for (int i = 0; i < max; i++)
                            x[i + xOffset] += tmp * a[i + jA];

                        // The diagonal multiply follows the loop so that the rows above receive
                        // the original x_j through tmp.
                        x[ix] *= a[j + jA];
                        ix += incx;
                        jA += lda;
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        double tmp = x[ix];
                        int max = j;
                        // In the strided branch ix1 walks x from element 0 by incx while iAPtr
                        // walks down column j from row 0.
                        int ix1 = xOffset, iAPtr = jA;

                        for (int i = 0; i < max; i++)
                        {
                            x[ix1] += tmp * a[iAPtr];
                            ++iAPtr;
                            ix1 += incx;
                        }

                        x[ix] *= a[j + jA];
                        ix += incx;
                        jA += lda;
                    }
                }
            }

            /// <summary>
            /// Uses the same column sweep as the non-unit upper kernel with a diagonal of one, so
            /// x_j keeps its value and diagonal entries of a are never read.
            /// </summary>
            private static void multiDtrmv_NoTransUnitDiagUpper(int n, double[] a, int aOffset, 
                int lda, double[] x, int xOffset, int incx)
            {
                // Test for the degenerate cases
                if (n == 0)
                    return;

                int ix = xOffset, jA = aOffset;

                if (incx == 1)
                {
                    for (int j = 0; j < n; j++)
                    {
                        double tmp = x[ix];
                        int max = j;

                        for (int i = 0; i < max; i++)
                            x[i + xOffset] += tmp * a[i + jA];

                        ix += incx;
                        jA += lda;
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        double tmp = x[ix];
                        int max = j;
                        int ix1 = xOffset, iAPtr = jA;

                        for (int i = 0; i < max; i++)
                        {
                            x[ix1] += tmp * a[iAPtr];

                            ++iAPtr;
                            ix1 += incx;
                        }

                        ix += incx;
                        jA += lda;
                    }
                }
            }

            /// <summary>
            /// Computes x := A*x for lower A, sweeping columns from n-1 down. Later columns write
            /// only rows below themselves, so x_j still holds its input when column j is applied to
            /// rows j+1..n-1.
            /// </summary>
            private static void multiDtrmv_NoTransNoUnitDiagLower(int n, double[] a, int aOffset,
                int lda, double[] x, int xOffset, int incx)
            {
                // Test for the degenerate cases
                if (n == 0)
                    return;

                if (incx == 1)
                {
                    for (int j = n - 1; j >= 0; j--)
                    {
                        double tmp = x[xOffset + j];

                        // A zero x_j adds nothing to the rows below and, for a finite diagonal,
                        // leaves x_j at zero, so the whole column is skipped.
                        if (tmp != 0.0)
                        {
                            for (int i1 = j + 1; i1 < n; i1++)
                                x[xOffset + i1] += tmp * a[aOffset + i1 + j * lda];

                            x[xOffset + j] *= a[aOffset + j + j * lda];
                        }
                    }
                }
                else
                {
                    int kx = xOffset;

                    // kx locates x_{n-1}: for a positive stride it lies (n-1)*incx past xOffset,
                    // and for a negative stride it sits at xOffset itself. With n=3, incx=-2 and
                    // xOffset=0, x_2 is at 0 and x_0 at 4, so ix visits 0, 2, 4.
                    if (incx > 0)
                        kx += (n - 1) * incx;

                    int ix = kx;

                    for (int j = n - 1; j >= 0; j--)
                    {
                        double tmp = x[ix];

                        if (tmp != 0.0)
                        {
                            int jx = kx;

                            // jx walks from x_{n-1} back toward x_{j+1}, in step with rows i1
                            // counting down.
                            for (int i1 = n - 1; i1 > j; i1--)
                            {
                                x[jx] += tmp * a[aOffset + i1 + j * lda];
                                jx -= incx;
                            }

                            x[ix] *= a[aOffset + j + j * lda];
                        }

                        ix -= incx;
                    }
                }
            }

            /// <summary>
            /// Unit lower variant that walks the diagonal with stride lda+1, since A(j,j) is at
            /// aOffset + j*(lda+1). iAPtr = jA + 1 is A(j+1, j). It locates x_{n-1} at xOffset +
            /// (n-1)*incx for any stride.
            /// </summary>
            private static void multiDtrmv_NoTransUnitDiagLower(int n, double[] a,
                int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                // Test for the degenerate cases
                if (n == 0)
                    return;

                int ldaPlusOne = lda + 1;
                int ix = xOffset + (n - 1) * incx;
                int jA = aOffset + (n - 1) * ldaPlusOne;

                for (int j = n - 1; j >= 0; j--)
                {
                    double tmp = x[ix];
                    int jx = ix + incx, iAPtr = jA + 1;

                    for (int i1 = j + 1; i1 < n; i1++)
                    {
                        x[jx] += a[iAPtr] * tmp;
                        ++iAPtr;
                        jx += incx;
                    }

                    ix -= incx;
                    jA -= ldaPlusOne;
                }
            }

            /// <summary>
            /// Computes x := A^T*x for upper A, where (A^T x)_j = sum of A(i,j) x_i for i&lt;=j. j
            /// runs downward so that x_0..x_{j-1} still hold input values while x_j is being
            /// formed.
            /// </summary>
            private static void multiDtrmv_TransNoUnitDiagUpper(
                int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                // Test for the degenerate cases
                if (n == 0)
                    return;

                int jA = aOffset + (n - 1) * lda;
                int jx = xOffset + (n - 1) * incx;

                for (int j = n - 1; j >= 0; j--)
                {
                    double tmp = 0.0;
                    int ix1 = xOffset, iAPtr = jA;

                    for (int i1 = 0; i1 < j; i1++)
                    {
                        tmp += a[iAPtr] * x[ix1];
                        ++iAPtr;
                        ix1 += incx;
                    }

                    // After the loop, iAPtr has moved j rows down column j, so it points at the
                    // diagonal A(j,j).
                    tmp += a[iAPtr] * x[jx];
                    x[jx] = tmp;
                    jx -= incx;
                    jA -= lda;
                }
            }

            /// <summary>
            /// Unit-diagonal variant of the transposed upper product: the diagonal term is just
            /// x_j.
            /// </summary>
            private static void multiDtrmv_TransUnitDiagUpper(int n, double[] a,
                int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                // Test for the degenerate cases
                if (n == 0)
                    return;

                int jA = aOffset + (n - 1) * lda;
                int jx = xOffset + (n - 1) * incx;

                for (int j = n - 1; j >= 0; j--)
                {
                    double tmp = 0.0;
                    int ix1 = xOffset, iAPtr = jA;

                    for (int i1 = 0; i1 < j; i1++)
                    {
                        tmp += a[iAPtr] * x[ix1];
                        ++iAPtr;
                        ix1 += incx;
                    }

                    tmp += x[jx];
                    x[jx] = tmp;
                    jx -= incx;
                    jA -= lda;
                }
            }

            /// <summary>
            /// Computes x := A^T*x for lower A, where (A^T x)_j = sum of A(i,j) x_i for i&gt;=j. j
            /// runs upward so that x_{j+1}..x_{n-1} are unchanged, and jA moves along the diagonal
            /// by lda+1.
            /// </summary>
            private static void multiDtrmv_TransNoUnitDiagLower(
                int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                // Test for the degenerate cases
                if (n == 0)
                    return;

                int ldaPlusOne = lda + 1;
                int jx = xOffset, jA = aOffset;

                for (int j = 0; j < n; j++)
                {
                    double tmp = x[jx];
                    // The diagonal term is taken first; the loop then adds A(i1,j)*x_i1 for every
                    // row below.
                    tmp *= a[jA];
                    int ix = jx + incx, iAPtr = jA + 1;

                    for (int i1 = j + 1; i1 < n; i1++)
                    {
                        tmp += a[iAPtr] * x[ix];

                        ++iAPtr;
                        ix += incx;
                    }

                    x[jx] = tmp;
                    jx += incx;
                    jA += ldaPlusOne;
                }
            }

            /// <summary>
            /// Unit-diagonal variant of the transposed lower product: tmp starts from x_j unscaled.
            /// </summary>
            private static void multiDtrmv_TransUnitDiagLower(int n, double[] a,
                int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                // Test for the degenerate cases
                if (n == 0)
                    return;

                int ldaPlusOne = lda + 1;
                int jx = xOffset, jA = aOffset;

                for (int j = 0; j < n; j++)
                {
                    double tmp = x[jx];
                    int ix = jx + incx, iAPtr = jA + 1;

                    for (int i1 = j + 1; i1 < n; i1++)
                    {
                        tmp += a[iAPtr] * x[ix];

                        ++iAPtr;
                        ix += incx;
                    }

                    x[jx] = tmp;
                    jx += incx;
                    jA += ldaPlusOne;
                }
            }

            /// <summary>
            /// Solves op(A)*x = b in place, with b supplied in x. It dispatches on the same flags,
            /// with the same fallbacks for values that are not matched, as Dtrmv.
            /// </summary>
            public override void Dtrsv(MatrixTriangle triangleMode,
                TransposeOperation transA, MatrixDiagonal diag, int n, double[] a,
                int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                if (triangleMode == MatrixTriangle.Upper)
                {
                    if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                    {
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            multiDtrsv_NoTransNoUnitDiagUpper(n, a, aOffset, lda, x, xOffset, incx);
                        else
                            multiDtrsv_NoTransUnitDiagUpper(n, a, aOffset, lda, x, xOffset, incx);
                    }
                    else
                    {
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            multiDtrsv_TransNoUnitDiagUpper(n, a, aOffset, lda, x, xOffset, incx);
                        else
                            multiDtrsv_TransUnitDiagUpper(n, a, aOffset, lda, x, xOffset, incx);
                    }
                }
                else
                {
                    if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                    {
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            multiDtrsv_NoTransNoUnitDiagLower(n, a, aOffset, lda, x, xOffset, incx);
                        else
                            multiDtrsv_NoTransUnitDiagLower(n, a, aOffset, lda, x, xOffset, incx);
                    }
                    else
                    {
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            multiDtrsv_TransNoUnitDiagLower(n, a, aOffset, lda, x, xOffset, incx);
                        else
                            multiDtrsv_TransUnitDiagLower(n, a, aOffset, lda, x, xOffset, incx);
                    }
                }
            }

            /// <summary>
            /// Performs column-oriented back substitution for upper A. For j from n-1 down, it
            /// divides x_j by A(j,j), then removes x_j*A(i,j) from every x_i above. A zero diagonal
            /// yields Infinity or NaN. Example: for A=[[2,1],[0,4]] and b=(3,8), j=1 gives x1=2 and
            /// x0=3-2=1, and j=0 gives x0=0.5.
            /// </summary>
            private static void multiDtrsv_NoTransNoUnitDiagUpper(int n, double[] a, int aOffset,
                int lda, double[] x, int xOffset, int incx)
            {
                // Test for the degenerate cases
                if (n == 0)
                    return;

                int ix = xOffset + (n - 1) * incx;
                int jA = aOffset + (n - 1) * lda;

                for (int j = n - 1; j >= 0; j--)
                {
                    // By now x_j holds b_j minus every term from columns j+1..n-1, so dividing
                    // finishes it.
                    x[ix] /= a[j + jA];
                    double tmp = x[ix];
                    int max = j;

                    for (int i = 0; i < max; i++)
                        x[xOffset + i * incx] -= tmp * a[i + jA];

                    ix -= incx;
                    jA -= lda;
                }
            }
        }

        #endregion
        #endregion
    }
}
