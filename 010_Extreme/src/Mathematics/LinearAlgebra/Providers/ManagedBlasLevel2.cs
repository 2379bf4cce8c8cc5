using System;
using System.Linq;

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
    /// <summary>
    /// Provides BLAS Level 2 implementations in managed code.
    /// </summary>
    public sealed partial class ManagedBlasLevel2 : BlasLevel2
    {
        /// <summary>
        /// Solves U·x = b in place for an upper triangle with an implied unit diagonal. The
        /// triangle is stored column-major, with column j starting at aOffset + j*lda, and element
        /// j of x sits at xOffset + j*incx. Columns are taken from last to first: once x[j] is
        /// final, its multiple of column j is removed from every earlier row, so there is no
        /// division and the stored diagonal is never read.
        /// </summary>
        private static void DtbsvuUxl(int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
        {
            for (int j = n - 1; j >= 0; j--)
            {
                // x[j] is already final here because every later column has already subtracted its
                // share from row j.
                double temp = x[xOffset + j * incx];

                for (

                    int i = 0,
                    xInc = xOffset,
                    aInc = aOffset + j * lda;
                    i < j;
                    i++,
                    xInc += incx,
                    aInc++)
                {
                    // a[aInc] is a(i, j) for the rows above the diagonal; for example, with lda =
                    // 4 and j = 2 the loop reads a[aOffset + 8] and a[aOffset + 9].
                    x[xInc] -= temp * a[aInc];
                }
            }
        }

        /// <summary>
        /// Solves the transposed upper system Uᵀ·x = b in place, dividing by the stored diagonal.
        /// Columns run first to last because row j of Uᵀ only involves x[0..j-1], which are already
        /// solved.
        /// </summary>
        private static void DtbsvuUnl(int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
        {
            for (int j = 0; j < n; j++)
            {
                double temp = x[xOffset + j * incx];
                // aInc is shared with the inner loop; after j steps it lands on the diagonal a(j,
                // j), which the division below relies on.
                int aInc = aOffset + j * lda;

                for (

                    int i = 0,
                    xInc = xOffset;
                    i < j;
                    i++,
                    xInc += incx,
                    aInc++)
                {
                    // Dot product of column j above the diagonal with the already solved leading
                    // part of x.
                    temp -= a[aInc] * x[xInc];
                }

                // Under IEEE arithmetic a zero diagonal gives infinity or NaN here rather than an
                // exception.
                x[xOffset + j * incx] = temp / a[aInc];
            }
        }

        /// <summary>
        /// Same forward sweep for Uᵀ·x = b as the method above, but with a unit diagonal: the
        /// diagonal is neither read nor divided by.
        /// </summary>
        private static void DtbsvuNUl(int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
        {
            for (int j = 0; j < n; j++)
            {
                double temp = x[xOffset + j * incx];

                for (

                    int i = 0,
                    xInc = xOffset,
                    aInc = aOffset + j * lda;
                    i < j;
                    i++,
                    xInc += incx,
                    aInc++)
                {
                    temp -= a[aInc] * x[xInc];
                }

                x[xOffset + j * incx] = temp;
            }
        }

        /// <summary>
        /// Solves the transposed lower system Lᵀ·x = b in place. Column j of L below the diagonal
        /// starts at aOffset + j*(lda + 1) + 1, one past the diagonal. Columns go from last to
        /// first because Lᵀ is upper triangular, so row j needs x[j+1..n-1] solved first.
        /// </summary>
        private static void DtbsvlNLx(int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
        {
            for (int j = n - 1; j >= 0; j--)
            {
                double temp = x[xOffset + j * incx];

                // Example: with lda = 4 and j = 1, aInc starts at aOffset + 6, which is a(2, 1),
                // and xInc starts at x[2].
                for (

                    int i = j + 1,
                    xInc = xOffset + (j + 1) * incx,
                    aInc = aOffset + j * (lda + 1) + 1;
                    i < n;
                    i++,
                    xInc += incx,
                    aInc++)
                {
                    temp -= a[aInc] * x[xInc];
                }

                // aOffset + j*(lda + 1) is the diagonal a(j, j); a step of lda + 1 moves one
                // column right and one row down.
                x[xOffset + j * incx] = temp / a[aOffset + j * (lda + 1)];
            }
        }

        /// <summary>
        /// Unit-diagonal variant of the Lᵀ back sweep: the loop is identical, but the result is
        /// stored without dividing.
        /// </summary>
        private static void DtbsvlNUx(int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
        {
            for (int j = n - 1; j >= 0; j--)
            {
                double temp = x[xOffset + j * incx];

                for (

                    int i = j + 1,
                    xInc = xOffset + (j + 1) * incx,
                    aInc = aOffset + j * (lda + 1) + 1;
                    i < n;
                    i++,
                    xInc += incx,
                    aInc++)
                {
                    temp -= a[aInc] * x[xInc];
                }

                x[xOffset + j * incx] = temp;
            }
        }

        /// <summary>
        /// Solves L·x = b in place for a lower triangle with a stored diagonal, column by column.
        /// x[j] is divided by a(j, j) to become final, then its multiple of column j is subtracted
        /// from every later row.
        /// </summary>
        private static void DtbsvlNl(int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
        {
            for (int j = 0; j < n; j++)
            {
                // The division must come before temp is read, because the elimination below has to
                // use the solved value, not the right-hand side.
                x[xOffset + j * incx] = x[xOffset + j * incx] / a[aOffset + j * (lda + 1)];
                double temp = x[xOffset + j * incx];

                for (
                    int i = j + 1,
                    xInc = xOffset + (j + 1) * incx,
                    aInc = aOffset + j * (lda + 1) + 1;
                    i < n;
                    i++,
                    xInc += incx,
                    aInc++)
                {
                    x[xInc] -= temp * a[aInc];
                }
            }
        }

        /// <summary>
        /// Unit-diagonal form of the forward column sweep for L·x = b; x[j] is final as soon as it
        /// is reached, so only the elimination of later rows remains.
        /// </summary>
        private static void DtbsvlNUl(int n, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
        {
            for (int j = 0; j < n; j++)
            {
                double temp = x[xOffset + j * incx];

                for (
                    int i = j + 1,
                    xInc = xOffset + (j + 1) * incx,
                    aInc = aOffset + j * (lda + 1) + 1;
                    i < n;
                    i++,
                    xInc += incx,
                    aInc++)
                {
                    x[xInc] -= temp * a[aInc];
                }
            }
        }

        /// <summary>
        /// Computes y = alpha·A·x + beta·y for a symmetric n×n A, reading only the triangle chosen
        /// by triangleMode; any value other than Upper selects the lower triangle. Each stored
        /// off-diagonal entry is used twice, once as a(i, j) and once as its mirror a(j, i).
        /// </summary>
        public override void Dsymv(
            MatrixTriangle triangleMode,
            int n,
            double alpha,
            double[] a,
            int aOffset,
            int lda,
            double[] x,
            int xOffset,
            int incx,
            double beta,
            double[] y,
            int yOffset,
            int incy)
        {
            if (ReferenceEquals(a, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Matrix);
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Vector);
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Vector);

            // With n = 0, or with alpha = 0 and beta = 1, y would come out unchanged, so nothing
            // is touched, not even a or x.
            if (n == 0 || (alpha == 0d && beta == 1d))
                return;

            // When alpha is 0 the matrix part vanishes and only the beta term on y remains, which
            // is left to the Dscal call alone.
            if (alpha == 0d)
            {
                c10ace86a62a61dc5921601ff277f01e0.Dscal(n, beta, y, yOffset, incy);
                return;
            }

            // The loops below only add alpha terms into y, so any beta weighting of y has to come
            // from this call first; doing it later would also scale the matrix product by beta.
            c10ace86a62a61dc5921601ff277f01e0.Dscal(n, beta, y, yOffset, incy);

            if (triangleMode == MatrixTriangle.Upper)
            {
                // ajInc is the start of column j. Column j adds a(i, j)·x[j] to each y[i] and, by
                // symmetry, a(i, j)·x[i] to y[j].
                for (int j = 0, ajInc = aOffset, xjInc = xOffset, yjInc = yOffset; j < n; j++, ajInc += lda, xjInc += incx, yjInc += incy)
                {
                    double temp1 = alpha * x[xjInc];
                    double temp2 = 0;
                    int aijInc = ajInc;

                    for (

                        int i = 0,
                        xiInc = xOffset,
                        yiInc = yOffset;
                        i < j;
                        i++,
                        aijInc++,
                        xiInc += incx,
                        yiInc += incy)
                    {
                        // Adds column j's share to the earlier rows, while temp2 collects row j's
                        // share from the mirrored half.
                        y[yiInc] += a[aijInc] * temp1;
                        temp2 += a[aijInc] * x[xiInc];
                    }

                    // After the inner loop aijInc has advanced j places and points at the diagonal
                    // a(j, j). Example with n = 2 and j = 1: y[0] gains a01·alpha·x1, and y[1]
                    // gains a11·alpha·x1 + alpha·a01·x0.
                    y[yjInc] += (a[aijInc] * temp1) + (alpha * temp2);
                }
            }
            else
            {
                // Stepping by lda + 1 keeps aInc on the diagonal, so aInc is a(j, j) and aInc + 1
                // is the first entry below it.
                int lda1 = lda + 1;

                for (
                    int j = 0,
                        aInc = aOffset,
                        xjInc = xOffset,
                        yjInc = yOffset;
                    j < n;
                    j++,
                        aInc += lda1,
                        xjInc += incx,
                        yjInc += incy)
                {
                    double temp1 = alpha * x[xjInc];
                    double temp2 = 0;

                    // The diagonal term is added once here; the inner loop only covers the rows
                    // strictly below it.
                    y[yjInc] += temp1 * a[aInc];

                    for (
                        int i = j + 1,
                            aijInc = 1 + aInc,
                            xiInc = xjInc + incx,
                            yiInc = yjInc + incy;
                        i < n;
                        i++,
                            aijInc++,
                            xiInc += incx,
                            yiInc += incy)
                    {
                        y[yiInc] += a[aijInc] * temp1;
                        temp2 += a[aijInc] * x[xiInc];
                    }

                    // temp2 holds the dot product of column j below the diagonal with x[j+1..n-1],
                    // which is row j of the unstored upper half.
                    y[yjInc] += alpha * temp2;
                }
            }
        }

        /// <summary>
        /// Rank-one update A = A + alpha·x·yᵀ on an m×n column-major A; each column j gets x scaled
        /// by alpha·y[j].
        /// </summary>
        public override void Dger(
            int m, int n,
            double alpha,
            double[] x, int xOffset, int incx,
            double[] y, int yOffset, int incy,
            double[] a, int aOffset, int lda)
        {
            if (ReferenceEquals(a, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Matrix);
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Vector);
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Vector);

            // Any of these conditions makes the update zero, so A is left as it is.
            if (m == 0 || n == 0 || alpha == 0)
                return;

            // With a unit stride for x, a single moving index serves both arrays.
            if (incx == 1)
            {
                for (
                    int j = 0;
                    j < n;
                    j++)
                {
                    double temp = alpha * y[yOffset + j * incy];
                    int aInc = aOffset + j * lda;
                    int jm = aInc + m;
                    // d maps a's index to x's, so x[d + i] is x[xOffset + (i - aInc)]. Example:
                    // xOffset = 3, lda = 5, j = 2 and aOffset = 0 give aInc = 10 and d = -7, so i
                    // = 10 reads x[3].
                    int d = xOffset - aInc;

                    for (
                        int i = aInc;
                        i < jm;
                        i++)
                    {
                        a[i] += x[d + i] * temp;
                    }
                }
            }
            else
            {
                // General stride: element i of x sits at xOffset + i*incx.
                for (
                    int j = 0;
                    j < n;
                    j++)
                {
                    double temp = alpha * y[yOffset + j * incy];
                    int aInc = aOffset + j * lda;

                    for (
                        int i = 0;
                        i < m;
                        i++)
                    {
                        a[aInc + i] += x[xOffset + i * incx] * temp;
                    }
                }
            }
        }

        /// <summary>
        /// Symmetric rank-one update A = A + alpha·x·xᵀ, written only into the triangle chosen by
        /// triangleMode (any value other than Upper means lower); the other triangle is not
        /// touched.
        /// </summary>
        public override void Dsyr(
            MatrixTriangle triangleMode, int n,
            double alpha,
            double[] x, int xOffset, int incx,
            double[] a, int aOffset, int lda)
        {
            if (ReferenceEquals(a, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Matrix);
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Vector);

            if (n == 0 || alpha == 0)
                return;

            if (triangleMode == MatrixTriangle.Upper)
            {
                // j is the array index where column jInc starts, so a[j + i] is a(i, jInc).
                for (int j = aOffset, jInc = 0; jInc < n; j += lda, jInc++)
                {
                    double temp = alpha * x[xOffset + jInc * incx];
                    int xInc = xOffset;

                    // Upper triangle: rows 0 through jInc, including the diagonal.
                    for (int i = 0; i <= jInc; i++)
                    {
                        a[j + i] += x[xInc] * temp;
                        xInc += incx;
                    }
                }
            }
            else
            {
                for (int j = aOffset, jInc = 0; jInc < n; j += lda, jInc++)
                {
                    double temp = alpha * x[xOffset + jInc * incx];
                    // Lower triangle: x is read from element jInc on, matching the first row i =
                    // jInc, which is the diagonal.
                    int xInc = xOffset + jInc * incx;

                    for (int i = jInc; i < n; i++)
                    {
                        a[j + i] += x[xInc] * temp;
                        xInc += incx;
                    }
                }
            }
        }

        /// <summary>
        /// Symmetric rank-two update A = A + alpha·x·yᵀ + alpha·y·xᵀ on one triangle. Each stored
        /// a(i, j) gains alpha·(x[i]·y[j] + y[i]·x[j]), the same amount a(j, i) would gain, so the
        /// other triangle can be skipped.
        /// </summary>
        public override void Dsyr2(
            MatrixTriangle triangleMode, int n,
            double alpha,
            double[] x, int xOffset, int incx,
            double[] y, int yOffset, int incy,
            double[] a, int aOffset, int lda)
        {
            if (ReferenceEquals(a, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Matrix);
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Vector);
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Vector);

            if (n == 0 || alpha == 0)
                return;

            if (triangleMode == MatrixTriangle.Upper)
            {
                for (int j = 0, ajInc = aOffset, xjInc = xOffset, yjInc = yOffset; j < n; j++, ajInc += lda, xjInc += incx, yjInc += incy)
                {
                    // temp1 is alpha·y[j] and temp2 is alpha·x[j]; note the cross pairing with
                    // x[i] and y[i] in the update below.
                    double temp1 = alpha * y[yjInc];
                    double temp2 = alpha * x[xjInc];

                    // Upper triangle: rows 0 through j, including the diagonal, with x and y read
                    // from their first elements.
                    for (
                        int i = 0,
                            aijInc = ajInc,
                            xiInc = xOffset,
                            yiInc = yOffset;
                        i <= j;
                        i++,
                            aijInc++,
                            xiInc += incx,
                            yiInc += incy)
                    {
                        a[aijInc] += x[xiInc] * temp1 + y[yiInc] * temp2;
                    }
                }
            }
            else
            {
                // ajInc steps by lda + 1 along the diagonal, so the inner loop starts at a(j, j)
                // and walks down column j, with x and y starting at element j.
                int lda1 = lda + 1;

                for (
                    int j = 0,
                        ajInc = aOffset,
                        xjInc = xOffset,
                        yjInc = yOffset;
                    j < n;
                    j++,
                        ajInc += lda1,
                        xjInc += incx,
                        yjInc += incy)
                {
                    double temp1 = alpha * y[yjInc];
                    double temp2 = alpha * x[xjInc];

                    for (
                        int i = j,
                            aijInc = ajInc,
                            xiInc = xjInc,
                            yiInc = yjInc;
                        i < n;
                        i++,
                            aijInc++,
                            xiInc += incx,
                            yiInc += incy)
                    {
                        a[aijInc] += x[xiInc] * temp1 + y[yiInc] * temp2;
                    }
                }
            }
        }

        /// <summary>
        /// Computes y = alpha·op(A)·x + beta·y for an m×n band matrix with kl sub-diagonals and ku
        /// super-diagonals in band storage, where a(i, j) lives at a[aOffset + ku + i - j + j*lda].
        /// NoTranspose and Conjugate both use A itself, since conjugation has no effect on real
        /// values; other values use Aᵀ.
        /// </summary>
        public override void Dgbmv(
            TransposeOperation transA,
            int m, int n, int kl, int ku,
            double alpha,
            double[] a, int aOffset, int lda,
            double[] x, int xOffset, int incx,
            double beta,
            double[] y, int yOffset, int incy)
        {
            if (ReferenceEquals(a, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Matrix);
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Vector);
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Vector);

            if (m == 0 || n == 0 || (alpha == 0d && beta == 1d))
                return;

            // The managed loops run when the work estimate (ku + kl)·min(m, n) is at most
            // c60530d1252af2439ce055df3142f6763.MinimumWorkForMatrixVectorMultiply, or when
            // c8c49cc592c22e790569227c8a8ce84e7 is null. Otherwise the whole call goes to
            // c8c49cc592c22e790569227c8a8ce84e7.Dgbmv. Example: kl = ku = 1 with m = n = 4 gives
            // an estimate of 8.
            if ((ku + kl) * Math.Min(m, n) <= c60530d1252af2439ce055df3142f6763.MinimumWorkForMatrixVectorMultiply ||
                c8c49cc592c22e790569227c8a8ce84e7 == null)
            {
                if (alpha == 0d)
                {
                    // y holds m results for A and n results for Aᵀ, so only that many elements are
                    // scaled.
                    int len = n;

                    if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                        len = m;

                    c10ace86a62a61dc5921601ff277f01e0.Dscal(len, beta, y, yOffset, incy);
                    return;
                }

                int yjInc = 0;
                int xjInc = 0;

                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                {
                    // beta is applied to all of y before the loop adds the column contributions.
                    c10ace86a62a61dc5921601ff277f01e0.Dscal(m, beta, y, yOffset, incy);

                    for (int j = 0; j < n; j++)
                    {
                        double temp = alpha * x[xOffset + xjInc];
                        // k = ku - j turns a(i, j) into band row k + i, so k + i + j*lda matches
                        // the storage formula above.
                        int k = ku - j;
                        // Only rows max(j - ku, 0) through min(m - 1, j + kl) of column j lie
                        // inside the band.
                        int jMinusKu = Math.Max(j - ku, 0);
                        int iMax = Math.Min(m - 1, j + kl);
                        for (int i = jMinusKu; i <= iMax; i++)
                        {
                            // yOffset + yjInc + (i - jMinusKu)·incy equals yOffset + i·incy,
                            // because yjInc has reached jMinusKu·incy by this column.
                            y[yOffset + yjInc + (i - jMinusKu) * incy] +=
                                a[aOffset + k + i + j * lda] * temp;
                        }
                        // yjInc grows only once j reaches ku, that is, once the band's first row
                        // starts moving down. Example with ku = 1: yjInc is 0 for j = 0 and j = 1,
                        // and incy for j = 2, whose first row is 1.
                        if (j >= ku)
                            yjInc += incy;
                        xjInc += incx;
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        // In the transposed case y[j] is the dot product of column j within the
                        // band with x, so each y[j] is written once and beta is applied inline
                        // instead of through Dscal.
                        double temp = 0;
                        int k = ku - j;
                        int jMinusKu = Math.Max(j - ku, 0);
                        int iMax = Math.Min(m - 1, j + kl);
                        for (int i = jMinusKu; i <= iMax; i++)
                        {
                            temp += a[aOffset + k + i + j * lda] * x[xOffset + xjInc + (i - jMinusKu) * incx];
                        }
                        y[yOffset + yjInc + j * incy] = y[yOffset + yjInc + j * incy] * beta + alpha * temp;
                        // Same offset tracking as yjInc above, now for x, so the x element read
                        // matches band row i.
                        if (j >= ku)
                            xjInc += incx;
                    }
                }
            }
            else
                c8c49cc592c22e790569227c8a8ce84e7.Dgbmv(transA, m, n, kl, ku, alpha, a, aOffset, lda, x, xOffset, incx, beta, y, yOffset, incy);
        }

        /// <summary>
        /// Computes y = alpha·A·x + beta·y for a symmetric n×n band matrix with k off-diagonals,
        /// reading only the stored triangle. Upper storage holds a(i, j) at row k + i - j of column
        /// j, with the diagonal in row k. Lower storage holds it at row i - j, with the diagonal in
        /// row 0.
        /// </summary>
        public override void Dsbmv(
            MatrixTriangle triangleMode,
            int n,
            int k,
            double alpha,
            double[] a,
            int aOffset,
            int lda,
            double[] x,
            int xOffset,
            int incx,
            double beta,
            double[] y,
            int yOffset,
            int incy)
        {
            if (ReferenceEquals(a, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Matrix);
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Vector);
            if (ReferenceEquals(y, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Vector);

            if (n == 0 || (alpha == 0d && beta == 1d))
                return;

            // As in Dsymv, alpha = 0 leaves only the beta scaling of y.
            if (alpha == 0d)
            {
                c10ace86a62a61dc5921601ff277f01e0.Dscal(n, beta, y, yOffset, incy);
                return;
            }

            // jx and jy index x[j] and y[j]; kx and ky index x and y at l, the first row of column
            // j inside the band. All are relative to the offsets.
            int kplus1;
            int jx;
            int jy;
            int kx;
            int ky;
            jy = 0;
            jx = 0;
            ky = 0;
            kx = 0;
            // The accumulating loops only add, so the beta term is applied up front.
            c10ace86a62a61dc5921601ff277f01e0.Dscal(n, beta, y, yOffset, incy);
            if (triangleMode == MatrixTriangle.Upper)
            {
                for (int j = 0; j < n; j++)
                {
                    double temp1 = alpha * x[xOffset + jx];
                    double temp2 = 0d;
                    kplus1 = k - j;

                    // l = max(j - k, 0) is the topmost row of column j that lies within the band.
                    int l = (j - k) > 0 ? (j - k) : 0;
                    // jjj is the position of a(l, j), which is row k - j + l of column j. Example:
                    // k = 2 and j = 4 give l = 2 and jjj = 4·lda, the top of that column's
                    // storage.
                    int jjj = kplus1 + l + j * lda;

                    for (

                        int jjj3 = l,
                        jjjy = yOffset + ky,
                        jjjx = xOffset + kx;
                        jjj3 < j;
                        jjj3++,
                        jjjy += incy,
                        jjjx += incx)
                    {
                        y[jjjy] += a[aOffset + jjj] * temp1;
                        temp2 += a[aOffset + jjj] * x[jjjx];
                        jjj++;
                    }

                    // After the loop jjj has moved j - l places to row k, which holds the diagonal
                    // a(j, j).
                    y[yOffset + jy] += a[aOffset + jjj] * temp1 + alpha * temp2;

                    // kx and ky start moving only once l leaves 0, which keeps them equal to
                    // l·incx and l·incy.
                    if (j >= k)
                    {
                        kx += incx;
                        ky += incy;
                    }
                    jx += incx;
                    jy += incy;
                }
            }
            else
            {
                for (int j = 0; j < n; j++)
                {
                    double temp1 = alpha * x[xOffset + jx];
                    double temp2 = 0d;
                    // lowercase7 = min(n - 1, j + k) is the last row of column j inside the band.
                    int lowercase7 = (n - 1) < (j + k) ? (n - 1) : (j + k);
                    // l starts at a(j + 1, j), the entry just below the diagonal a(j, j), which is
                    // held in row 0 of column j.
                    int l = 1 + j * lda;
                    y[yOffset + jy] += temp1 * a[aOffset + j * lda];
                    kplus1 = j + 1;
                    int iy = jy + incy;
                    int ix = jx + incx;
                    // Adds column j's share to the rows below, while temp2 gathers the mirrored
                    // row j share, as in Dsymv.
                    for (int i = kplus1; i <= lowercase7; i++)
                    {
                        y[yOffset + iy] += a[aOffset + l] * temp1;
                        temp2 += a[aOffset + l] * x[xOffset + ix];
                        l++;
                        ix += incx;
                        iy += incy;
                    }
                    y[yOffset + jy] += alpha * temp2;
                    jx += incx;
                    jy += incy;
                }
            }
        }

        /// <summary>
        /// After the null checks, picks one of eight helpers that take n and k and passes every
        /// argument on unchanged. Any value other than Upper takes the lower branch, NoTranspose
        /// and Conjugate share the non-transposed helpers, and any diagonal value other than
        /// NonUnitDiagonal takes the unit-diagonal helper.
        /// </summary>
        public override void Dtbmv(
            MatrixTriangle triangleMode,
            TransposeOperation transA,
            MatrixDiagonal diag,
            int n, int k,
            double[] a, int aOffset, int lda,
            double[] x, int xOffset, int incx)
        {
            if (ReferenceEquals(a, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Matrix);
            if (ReferenceEquals(x, null))
                throw new ArgumentNullException(Strings.ArgumentNull_Vector);

            if (triangleMode == MatrixTriangle.Upper)
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                {
                    if (diag == MatrixDiagonal.NonUnitDiagonal)
                        DtbsvuNUx(n, k, a, aOffset, lda, x, xOffset, incx);
                    else
                        DtbsvuUx(n, k, a, aOffset, lda, x, xOffset, incx);
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnitDiagonal)
                        DtbsvuxNUx(n, k, a, aOffset, lda, x, xOffset, incx);
                    else
                        DtbsvuxUx(n, k, a, aOffset, lda, x, xOffset, incx);
                }
            }
            else
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                {
                    if (diag == MatrixDiagonal.NonUnitDiagonal)
                        DtbsvlNLx(n, k, a, aOffset, lda, x, xOffset, incx);
                    else
                        DtbsvlNUx(n, k, a, aOffset, lda, x, xOffset, incx);
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnitDiagonal)
                        DtbsvlNxL(n, k, a, aOffset, lda, x, xOffset, incx);
                    else
                        DtbsvlNxUL(n, k, a, aOffset, lda, x, xOffset, incx);
                }
            }
        }
    }
}
