/*
 * Provides managed double-precision BLAS level-2 kernels over column-major arrays, each addressed
 * by an offset, a leading dimension and a vector stride. It covers the symmetric matrix-vector
 * product (dense and band), the general band matrix-vector product, rank-1 and rank-2 updates, and
 * the triangular band matrix-vector product, plus private triangular-solve and band-multiply
 * helpers. Dsymv, Dsbmv and the non-transposed Dgbmv first scale y by beta through Dscal and then
 * accumulate into it, while the transposed Dgbmv applies beta per element. Dtbmv only picks one
 * private kernel from its three flags, and every kernel overwrites x in place in a loop direction
 * chosen so entries still to be read keep their input values. No argument checks appear, so bad
 * sizes or strides surface as IndexOutOfRangeException.
 */
using System;

namespace Extreme.Mathematics.LinearAlgebra.Providers
{
    /// <summary>
    /// Provides functionality for BLAS (Basic Linear Algebra Subprograms)
    /// level 2 methods.
    /// </summary>
    /// <remarks>
    /// Level 2 BLAS deals with vector-matrix operations.
    /// </remarks>
    public sealed partial class ManagedBlasLevel2 : BlasLevel2
    {
        internal partial class ManagedBlasLevel2Implementation : BlasLevel2
        {
            #region Private and protected members

            /// <summary>
            /// Solves L*x = b in place for a unit lower-triangular n by n matrix, with b passed in
            /// x, by column-oriented forward substitution: once x[j] is final, it is multiplied by
            /// column j below the diagonal and subtracted from every later x[i]. The diagonal is
            /// never read and counts as 1; n &lt;= 0 leaves x unchanged.
            /// </summary>
            private static void SolveLowerUnit(int n,
                double[] a, int aOffset, int lda,
                double[] x, int xOffset, int incx)
            {
                // lda + 1 is the step between consecutive diagonal elements in column-major
                // storage, e.g. with lda = 5, (0,0) is at aOffset and (1,1) at aOffset + 6.
                int lda1 = lda + 1;
                int aDiag = aOffset;
                int ix = xOffset;

                for (int j = 0; j < n; j++)
                {
                    double temp = x[ix];
                    // Rows of one column are contiguous, so iA starts at A(j+1, j) and moves by 1
                    // while the x index moves by incx.
                    int iA = aDiag + 1;
                    int iX = ix + incx;
                    for (int i = j + 1; i < n; i++)
                    {
                        x[iX] -= temp * a[iA];
                        iA++;
                        iX += incx;
                    }
                    aDiag += lda1;
                    ix += incx;
                }
            }

            /// <summary>
            /// Solves L'*x = b in place for a non-unit lower-triangular L by backward substitution
            /// in dot-product form: x[j] = (b[j] - sum over i &gt; j of A(i,j)*x[i]) / A(j,j).
            /// Column j of L below the diagonal is row j of L', so the sum reads down a contiguous
            /// column. The loop must run from the last row up, because the sum uses x[i] for i &gt;
            /// j, which are already solved.
            /// </summary>
            private static void SolveLowerTransposeNonUnit(int n,
                double[] a, int aOffset, int lda,
                double[] x, int xOffset, int incx)
            {
                int lda1 = lda + 1;
                // Starts at diagonal element (n-1, n-1) and at the last x entry; both walk
                // backward one step per row.
                int aDiag = aOffset + (n - 1) * lda1;
                int ix = xOffset + (n - 1) * incx;

                for (int j = n - 1; j >= 0; j--)
                {
                    double temp = x[ix];
                    int iA = aDiag + 1;
                    int iX = ix + incx;
                    for (int i = j + 1; i < n; i++)
                    {
                        temp -= a[iA] * x[iX];
                        iA++;
                        iX += incx;
                    }
                    // A zero diagonal gives infinity or NaN by double arithmetic; no exception is
                    // thrown.
                    temp /= a[aDiag];
                    x[ix] = temp;
                    aDiag -= lda1;
                    ix -= incx;
                }
            }

            /// <summary>
            /// Same backward substitution for L'*x = b with a unit diagonal: there is no division
            /// and the diagonal is never read.
            /// </summary>
            private static void SolveLowerTransposeUnit(int n,
                double[] a, int aOffset, int lda,
                double[] x, int xOffset, int incx)
            {
                int lda1 = lda + 1;
                int aDiag = aOffset + (n - 1) * lda1;
                int ix = xOffset + (n - 1) * incx;

                for (int j = n - 1; j >= 0; j--)
                {
                    double temp = x[ix];
                    int iA = aDiag + 1;
                    int iX = ix + incx;
                    for (int i = j + 1; i < n; i++)
                    {
                        temp -= a[iA] * x[iX];
                        iA++;
                        iX += incx;
                    }
                    x[ix] = temp;
                    aDiag -= lda1;
                    ix -= incx;
                }
            }

            /// <summary>
            /// Computes x := A*x in place for an upper-triangular band matrix with k superdiagonals
            /// and a stored diagonal, where A(i,j) lies at a[aOffset + j*lda + k - j + i], so the
            /// diagonal is band row k. Columns run upward from 0: at column j, x[j] still holds its
            /// input because only earlier rows have been written, so rows above j first gain x[j]
            /// times their band entries and x[j] is then scaled by A(j,j).
            /// </summary>
            private static void Rank1UpperNonUnitTransA(int n, int k,
                double[] a, int aOffset, int lda,
                double[] x, int xOffset, int incx)
            {
                // kx is the offset of x[max(j-k, 0)], the first row touched in column j; it
                // advances one stride for each column from k on. Example k = 2: columns 0 to 2
                // start at x[0], column 3 at x[1]. key is the start of column j in a, jx the
                // offset of x[j].
                int kx = 0;
                int key = 0;
                int jx = kx;

                for (int j = 0; j < n; j++)
                {
                    double temp = x[xOffset + jx];
                    // l = k - j maps row i to band row l + i; for k = 2, j = 3, row 1 lands in
                    // band row 0 and the diagonal row 3 in band row 2.
                    int l = k - j;
                    int minI = Math.Max(j - k, 0);
                    int iA = l + minI + key;
                    int ix = kx;
                    for (int i = minI; i < j; i++)
                    {
                        x[xOffset + ix] += temp * a[aOffset + iA];
                        iA++;
                        ix += incx;
                    }
                    // After the inner loop iA has reached band row k, the diagonal A(j,j).
                    x[xOffset + jx] = a[aOffset + iA] * x[xOffset + jx];
                    if (j >= k)
                        kx += incx;
                    key += lda;
                    jx += incx;
                }
            }

            /// <summary>
            /// Computes x := A*x in place for an upper band matrix with a unit diagonal, using the
            /// same band layout and ascending column order: x[j] times A(i,j) is added to each x[i]
            /// for rows max(j-k, 0) to j-1, while the diagonal is not read and x[j] keeps its
            /// value. Dtbmv calls it for the upper, non-transposed, unit case.
            /// </summary>
            private static void Rank1LowerUnitTransA(int n, int k,
                double[] a, int aOffset, int lda,
                double[] x, int xOffset, int incx)
            {
                int kx = 0;

                for (int j = 0; j < n; j++)
                {
                    double temp = x[xOffset + j * incx];
                    int l = k - j;
                    int minI = Math.Max(0, j - k);
                    for (int i = minI; i < j; i++)
                    {
                        // kx + (i - minI)*incx is the position of x[i], since kx tracks x[minI]; l
                        // + i + j*lda is A(i,j) in upper band storage.
                        x[xOffset + kx + (i - minI) * incx] += temp * a[aOffset + l + i + j * lda];
                    }
                    if (j >= k)
                        kx += incx;
                }
            }

            /// <summary>
            /// Computes x := A'*x in place for an upper band matrix with a stored diagonal: new
            /// x[j] = A(j,j)*x[j] + the sum over band rows i &lt; j of A(i,j)*x[i]. Columns run
            /// downward from n-1, so each x[i] with i &lt; j is still unmodified when it is read.
            /// </summary>
            private static void Rank1UpperNonUnit(int n, int k,
                double[] a, int aOffset, int lda,
                double[] x, int xOffset, int incx)
            {
                // key starts at the last column of a and jx at x[n-1]; both step back by one
                // column per iteration.
                int key = (n - 1) * lda;
                int jx = (n - 1) * incx;

                for (int j = n - 1; j >= 0; j--)
                {
                    double temp = 0.0;
                    int l = k - j;
                    int minI = Math.Max(j - k, 0);
                    int iA = l + minI + key;
                    // The offset of x[minI] is computed from minI directly instead of being
                    // tracked across columns.
                    int ix = minI * incx;
                    for (int i = minI; i < j; i++)
                    {
                        temp += a[aOffset + iA] * x[xOffset + ix];
                        iA++;
                        ix += incx;
                    }
                    // iA now points at band row k, the diagonal, which multiplies the
                    // still-original x[j].
                    temp += a[aOffset + iA] * x[xOffset + jx];
                    x[xOffset + jx] = temp;
                    key -= lda;
                    jx -= incx;
                }
            }

            /// <summary>
            /// Same transposed product as the non-unit variant, but the diagonal counts as 1, so
            /// x[j] is added unscaled.
            /// </summary>
            private static void Rank1UpperUnit(int n, int k,
                double[] a, int aOffset, int lda,
                double[] x, int xOffset, int incx)
            {
                int key = (n - 1) * lda;
                int jx = (n - 1) * incx;

                for (int j = n - 1; j >= 0; j--)
                {
                    double temp = 0.0;
                    int l = k - j;
                    int minI = Math.Max(j - k, 0);
                    int iA = l + minI + key;
                    int ix = minI * incx;
                    for (int i = minI; i < j; i++)
                    {
                        temp += a[aOffset + iA] * x[xOffset + ix];
                        iA++;
                        ix += incx;
                    }
                    temp += x[xOffset + jx];
                    x[xOffset + jx] = temp;
                    key -= lda;
                    jx -= incx;
                }
            }

            /// <summary>
            /// Computes x := A*x in place for a lower band matrix with k subdiagonals and a stored
            /// diagonal, where A(i,j) lies at a[aOffset + j*lda + i - j], so the diagonal is band
            /// row 0. Columns run downward from n-1: rows below j have already been scaled by their
            /// own diagonal and now only gather x[j] terms, and x[j] itself is untouched until its
            /// own column.
            /// </summary>
            private static void Rank1LowerNonUnitTransA(int n, int k,
                double[] a, int aOffset, int lda,
                double[] x, int xOffset, int incx)
            {
                for (int j = n - 1; j >= 0; j--)
                {
                    // The input x[j] is saved before scaling because the rows below need the
                    // unscaled value.
                    double temp = x[xOffset + j * incx];
                    x[xOffset + j * incx] *= a[aOffset + j * lda];
                    // Last band row, clipped to n-1; for n = 5, k = 2, j = 3 only row 4 is
                    // updated.
                    int ending = Math.Min(n - 1, j + k);
                    for (int i = j + 1; i <= ending; i++)
                    {
                        x[xOffset + i * incx] += a[aOffset + i - j + j * lda] * temp;
                    }
                }
            }

            /// <summary>
            /// Computes x := A*x in place for a lower band matrix with a unit diagonal: x[j] times
            /// A(i,j) is added to x[i] for rows j+1 to min(n-1, j+k), columns running downward, and
            /// x[j] itself is unchanged. Dtbmv calls it for the lower, non-transposed, unit case.
            /// </summary>
            private static void Rank1UpperUnitTransA(int n, int k,
                double[] a, int aOffset, int lda,
                double[] x, int xOffset, int incx)
            {
                int key = (n - 1) * lda;
                int jx = (n - 1) * incx;

                for (int j = n - 1; j >= 0; j--)
                {
                    double temp = x[xOffset + jx];
                    int ending = Math.Min(n - 1, j + k);
                    // 1 + key is band row 1 of column j, i.e. A(j+1, j).
                    int iA = 1 + key;
                    int ix = jx + incx;
                    for (int i = j + 1; i <= ending; i++)
                    {
                        x[xOffset + ix] += a[aOffset + iA] * temp;
                        iA++;
                        ix += incx;
                    }
                    key -= lda;
                    jx -= incx;
                }
            }

            #endregion

            #region Public methods

            /// <summary>
            /// Computes y := alpha*A*x + beta*y for a symmetric n by n A, reading only the triangle
            /// named by triangleMode. After y is scaled by beta, each stored off-diagonal A(i,j) is
            /// used twice: as a column entry, adding A(i,j)*alpha*x[j] to y[i], and as the mirrored
            /// row entry, summing A(i,j)*x[i] into temp2 for y[j]. The diagonal is used once.
            /// </summary>
            public override void Dsymv(MatrixTriangle triangleMode,
                int n, double alpha,
                double[] a, int aOffset, int lda,
                double[] x, int xOffset, int incx,
                double beta,
                double[] y, int yOffset, int incy)
            {
                // 1) Perform this: y := beta * y

                c10ace86a62a61dc5921601ff277f01e0.Dscal(n, beta, y, yOffset, incy);

                double temp1, temp2;
                int e, keyA, keyX, keyY, ix, iy;

                if (triangleMode == MatrixTriangle.Upper)
                {
                    // 2) Perform this: y := alpha * a * x + y
                    // For symmetric matrix a stored in the upper triangle.

                    ix = xOffset;
                    iy = yOffset;
                    for (int j = 0; j < n; j++)
                    {
                        temp1 = alpha * x[ix];
                        temp2 = 0.0;
                        e = 0;
                        // keyA starts at the top of column j and keyX, keyY at x[0], y[0],
                        // covering rows 0 to j-1 above the diagonal.
                        keyA = aOffset + j * lda;
                        keyX = xOffset;
                        keyY = yOffset;
                        while (e < j)
                        {
                            y[keyY] = y[keyY] + a[keyA] * temp1;
                            temp2 = temp2 + a[keyA] * x[keyX];
                            e++;
                            keyA++;
                            keyX = keyX + incx;
                            keyY = keyY + incy;
                        }
                        // keyA now rests on A(j,j). Example n = 2, column 1: y[0] +=
                        // A(0,1)*alpha*x[1] and y[1] += A(1,1)*alpha*x[1] + alpha*A(0,1)*x[0].
                        y[iy] = y[iy] + a[keyA] * temp1 + alpha * temp2;

                        // Increment the diagonal and offset indexes.
                        ix = ix + incx;
                        iy = iy + incy;
                    }
                }
                else
                {
                    // 2) Perform this: y := alpha * a * x + y
                    // For symmetric matrix a stored in the lower triangle.

                    int lda1 = lda + 1;
                    ix = xOffset;
                    iy = yOffset;
                    for (int j = 0; j < n; j++)
                    {
                        temp1 = alpha * x[ix];
                        temp2 = 0;
                        // The diagonal A(j,j) at aOffset + j*(lda+1) is added first; the loop then
                        // starts at A(j+1, j).
                        y[iy] = y[iy] + (temp1 * a[aOffset + j * lda1]);
                        e = j + 1;
                        keyA = aOffset + 1
                            + j * lda1;
                        keyX = ix + incx;
                        keyY = iy + incy;
                        while (e < n)
                        {
                            y[keyY] = y[keyY] + a[keyA] * temp1;
                            temp2 = temp2 + a[keyA] * x[keyX];
                            e++;
                            keyA++;
                            keyX = keyX + incx;
                            keyY = keyY + incy;
                        }
                        // alpha multiplies the accumulated mirrored-row sum once rather than each
                        // term.
                        y[iy] = y[iy] + (alpha * temp2);

                        // Increment the diagonal and offset indexes.
                        ix = ix + incx;
                        iy = iy + incy;
                    }
                }
            }

            /// <summary>
            /// Computes a rank-1 update of the general m by n matrix A: 
            /// </summary>
            /// <param name="m">
            /// Size of matrix A (number of rows).
            /// </param>
            /// <param name="n">
            /// Size of matrix A (number of columns).
            /// </param>
            /// <param name="alpha">
            /// Scalar alpha.
            /// </param>
            /// <param name="x">
            /// Vector x.
            /// </param>
            /// <param name="xOffset">
            /// Start index of subvector of x.
            /// </param>
            /// <param name="incx">
            /// Increment for the elements of x.
            /// </param>
            /// <param name="y">
            /// Vector y.
            /// </param>
            /// <param name="yOffset">
            /// Start index of subvector of y.
            /// </param>
            /// <param name="incy">
            /// Increment for the elements of y.
            /// </param>
            /// <param name="a">
            /// Matrix A.
            /// </param>
            /// <param name="aOffset">
            /// Start index of submatrix of A.
            /// </param>
            /// <param name="lda">
            /// Leading dimension of A.
            /// </param>
            public override void Dger(int m, int n,
                double alpha,
                double[] x, int xOffset, int incx,
                double[] y, int yOffset, int incy,
                double[] a, int aOffset, int lda)
            {
                // Perform this: a := alpha * x * y' + a
                int j;
                double temp;

                // With unit stride, one running index i over the column of a also indexes x
                // through xIndex = xOffset - key, so x[xIndex + i] is x[xOffset + (i - key)].
                // Example aOffset = 0, lda = 4, j = 1: key = 4 and i from 4 to 3 + m reads
                // x[xOffset] to x[xOffset + m - 1].
                if (incx == 1)
                {
                    int key, ending, xIndex, i;

                    for (j = 0; j < n; j++)
                    {
                        // alpha*y[j] is formed once per column and reused for all m rows.
                        temp = alpha * y[yOffset + j * incy];
                        key = aOffset + j * lda;
                        ending = key + m;
                        xIndex = xOffset - key;
                        i = key;
                        while (i < ending)
                        {
                            a[i] += x[xIndex + i] * temp;
                            i++;
                        }
                    }
                }
                else
                {
                    int i;
                    int key;

                    // General-stride path giving the same result with an explicit row index scaled
                    // by incx.
                    for (j = 0; j < n; j++)
                    {
                        temp = alpha * y[yOffset + j * incy];
                        key = aOffset + j * lda;
                        i = 0;
                        while (i < m)
                        {
                            a[key + i] += x[xOffset + i * incx] * temp;
                            i++;
                        }
                    }
                }
            }


            /// <summary>
            /// Computes A := alpha*x*x' + A on the stored triangle only; the other triangle is not
            /// written. Element (i,j) gains x[i]*alpha*x[j], for rows 0 to j of column j in the
            /// upper case and rows j to n-1 in the lower case.
            /// </summary>
            public override void Dsyr(MatrixTriangle triangleMode,
                int n, double alpha,
                double[] x, int xOffset, int incx,
                double[] a, int aOffset, int lda)
            {
                // Perform this: a := alpha * x*x' + a

                int key;
                double temp;
                int jx;

                if (triangleMode == MatrixTriangle.Upper)
                {
                    key = aOffset;
                    for (int j = 0; j < n; j++)
                    {
                        temp = alpha * x[xOffset + j * incx];
                        jx = xOffset;
                        for (int i = 0; i <= j; i++)
                        {
                            a[key + i] += x[jx] * temp;
                            jx += incx;
                        }
                        key += lda;
                    }
                }
                else
                {
                    key = aOffset;
                    for (int j = 0; j < n; j++)
                    {
                        temp = alpha * x[xOffset + j * incx];
                        // In the lower case the x index starts at x[j], matching the first updated
                        // row j.
                        jx = xOffset + j * incx;
                        for (int i = j; i < n; i++)
                        {
                            a[key + i] += x[jx] * temp;
                            jx += incx;
                        }
                        key += lda;
                    }
                }
            }


            /// <summary>
            /// Computes A := alpha*(x*y' + y*x') + A on the stored triangle only: element (i,j)
            /// gains x[i]*alpha*y[j] + y[i]*alpha*x[j]. That value is the same for (i,j) and (j,i),
            /// so one triangle holds the whole symmetric result; x and y are only read.
            /// </summary>
            public override void Dsyr2(MatrixTriangle triangleMode, int n,
                double alpha, double[] x, int xOffset, int incx,
                double[] y, int yOffset, int incy, double[] a, int aOffset, int lda)
            {
                // Perform this: a := alpha * (x * y' + y * x') + a

                double temp1, temp2;
                int e, keyA, keyX, keyY, ix, iy;

                if (triangleMode == MatrixTriangle.Upper)
                {
                    ix = xOffset;
                    iy = yOffset;
                    for (int j = 0; j < n; j++)
                    {
                        temp1 = alpha * y[iy];
                        temp2 = alpha * x[ix];
                        keyA = aOffset + j * lda;
                        keyX = xOffset;
                        keyY = yOffset;
                        for (e = 0; e <= j; e++)
                        {
                            a[keyA] += x[keyX] * temp1 + y[keyY] * temp2;
                            keyA++;
                            keyX += incx;
                            keyY += incy;
                        }
                        // Increment the diagonal and offset indexes
                        ix += incx;
                        iy += incy;
                    }
                }
                else
                {
                    int lda1 = lda + 1;
                    ix = xOffset;
                    iy = yOffset;
                    for (int j = 0; j < n; j++)
                    {
                        temp1 = alpha * y[iy];
                        temp2 = alpha * x[ix];
                        e = j;
                        // In the lower case column j is walked from its diagonal, aOffset +
                        // j*(lda+1), down to row n-1.
                        keyA = aOffset + j * lda1;
                        keyX = xOffset + j * incx;
                        keyY = yOffset + j * incy;
                        while (e < n)
                        {
                            a[keyA] += x[keyX] * temp1 + y[keyY] * temp2;
                            e++;
                            keyA++;
                            keyX += incx;
                            keyY += incy;
                        }
                        // Increment the diagonal and offset indexes
                        ix += incx;
                        iy += incy;
                    }
                }
            }

            /// <summary>
            /// Computes a band matrix-vector product for an m by n A with kl subdiagonals and ku
            /// superdiagonals, stored so that A(i,j) lies at a[aOffset + j*lda + ku + i - j].
            /// Without transpose, y (m entries) is scaled by beta and alpha*A*x is added column by
            /// column; otherwise each of the n entries y[j] becomes beta*y[j] + alpha times the dot
            /// product of column j's band with x.
            /// </summary>
            public override void Dgbmv(TransposeOperation transA, int m, int n, int kl, int ku,
                double alpha, double[] a, int aOffset, int lda, double[] x, int xOffset, int incx,
                double beta, double[] y, int yOffset, int incy)
            {
                int ix = 0;
                int iy = 0;

                // Conjugate takes the same path as NoTranspose.
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                {
                    c10ace86a62a61dc5921601ff277f01e0.Dscal(m, beta, y, yOffset, incy);

                    for (int j = 0; j < n; j++)
                    {
                        double temp = alpha * x[xOffset + ix + j * incx];
                        int key = ku - j;
                        int minI = Math.Max(j - ku, 0);
                        // Rows of column j in the band; for ku = 1, kl = 1, j = 2 these are rows 1
                        // to min(m-1, 3), and A(1,2) is read at a[aOffset - 1 + 1 + 2*lda], band
                        // row 0.
                        int maxI = Math.Min(m - 1, j + kl);
                        for (int i = minI; i <= maxI; i++)
                        {
                            y[yOffset + iy + (i - minI) * incy] += a[aOffset + key + i + j * lda] * temp;
                        }
                        // iy keeps the offset of y[minI], and minI grows by one for each column
                        // from ku on; for ku = 1, columns 0 and 1 start at y[0] and column 2 at
                        // y[1]. ix stays 0 here, so x is indexed by j alone.
                        if (j >= ku) iy += incy;
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        double temp = 0.0;
                        int key = ku - j;
                        int minI = Math.Max(j - ku, 0);
                        int maxI = Math.Min(m - 1, j + kl);
                        for (int i = minI; i <= maxI; i++)
                        {
                            temp += a[aOffset + key + i + j * lda] * x[xOffset + ix + (i - minI) * incx];
                        }
                        // beta is applied here element by element instead of through Dscal, so
                        // each y[j] is read and written once.
                        y[yOffset + iy + j * incy] = y[yOffset + iy + j * incy] * beta + alpha * temp;
                        // ix tracks x[minI] the same way iy tracks y[minI] in the other branch.
                        if (j >= ku) ix += incx;
                    }
                }
            }

            /// <summary>
            /// Computes y := alpha*A*x + beta*y for a symmetric band matrix with k off-diagonals,
            /// reading only the stored triangle. In upper storage A(i,j) lies at a[aOffset + j*lda
            /// + k - j + i] with the diagonal in band row k; in lower storage it lies at a[aOffset
            /// + j*lda + i - j] with the diagonal in row 0. Each off-diagonal entry updates y both
            /// as a column entry and as the mirrored row entry, as in Dsymv.
            /// </summary>
            public override void Dsbmv(MatrixTriangle triangleMode,
                int n, int k, double alpha, double[] a, int aOffset, int lda,
                double[] x, int xOffset, int incx, double beta,
                double[] y, int yOffset, int incy)
            {
                int ix = 0;
                int iy = 0;

                // Perform this: y := alpha * A * x + beta * y

                c10ace86a62a61dc5921601ff277f01e0.Dscal(n, beta, y, yOffset, incy);

                int l, key, ix2, iy2, jx, jy;
                double temp1, temp2;
                int ending, minI, i1;

                if (triangleMode == MatrixTriangle.Upper)
                {
                    // In the upper branch ix and iy track x and y at row max(j-k, 0), the first
                    // band row of column j, while ix2 and iy2 track x[j] and y[j].
                    key = 0;
                    ix2 = ix;
                    iy2 = iy;
                    for (int j = 0; j < n; j++)
                    {
                        temp1 = alpha * x[xOffset + ix2];
                        temp2 = 0;
                        l = k - j;
                        minI = Math.Max(j - k, 0);
                        i1 = l + minI + key;
                        jx = ix;
                        jy = iy;
                        for (int i = minI; i < j; i++)
                        {
                            y[yOffset + jy] += a[aOffset + i1] * temp1;
                            temp2 += a[aOffset + i1] * x[xOffset + jx];
                            i1++;
                            jx += incx;
                            jy += incy;
                        }
                        // i1 has reached band row k, the diagonal, so y[j] gets the diagonal term
                        // plus the mirrored-row sum.
                        y[yOffset + iy2] +=
                            a[aOffset + i1] * temp1 + alpha * temp2;
                        // The first band row only moves down once j reaches k, so ix and iy
                        // advance from then on.
                        if (j >= k)
                        {
                            ix += incx;
                            iy += incy;
                        }

                        key += lda;
                        ix2 += incx;
                        iy2 += incy;
                    }
                }
                else
                {
                    key = 0;
                    ix2 = ix;
                    iy2 = iy;
                    // Here l serves as the column index; key is the start of column l in a.
                    for (l = 0; l < n; l++)
                    {
                        temp1 = alpha * x[xOffset + ix2];
                        temp2 = 0;
                        ending = Math.Min(n - 1, l + k);
                        // a[aOffset + key] is band row 0 of column l, the diagonal in lower
                        // storage.
                        y[yOffset + iy2] += temp1 * a[aOffset + key];
                        i1 = 1 + key;
                        jx = ix2 + incx;
                        jy = iy2 + incy;
                        for (int i = l + 1; i <= ending; i++)
                        {
                            y[yOffset + jy] += a[aOffset + i1] * temp1;
                            temp2 += a[aOffset + i1] * x[xOffset + jx];
                            i1++;
                            jx += incx;
                            jy += incy;
                        }
                        y[yOffset + iy2] += alpha * temp2;

                        key += lda;
                        ix2 += incx;
                        iy2 += incy;
                    }
                }
            }

            /// <summary>
            /// Computes x := A*x or x := A'*x in place for a triangular band matrix with k
            /// off-diagonals by dispatching on triangle, transpose flag and diagonal kind to one
            /// private kernel that overwrites x. Conjugate is handled like NoTranspose.
            /// </summary>
            public override void Dtbmv(MatrixTriangle triangleMode,
                TransposeOperation transA, MatrixDiagonal diag, int n, int k,
                double[] a, int aOffset, int lda, double[] x, int xOffset, int incx)
            {
                // Perform this: x := A*x or x := A'*x

                if (triangleMode == MatrixTriangle.Upper)
                {
                    if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                    {
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            Rank1UpperNonUnitTransA(n, k, a, aOffset, lda, x, xOffset, incx);
                        else
                            Rank1LowerUnitTransA(n, k, a, aOffset, lda, x, xOffset, incx);
                    }
                    else
                    {
                        // Transposed upper case: the kernels walk columns downward and form each
                        // x[j] as a dot product.
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            Rank1UpperNonUnit(n, k, a, aOffset, lda, x, xOffset, incx);
                        else
                            Rank1UpperUnit(n, k, a, aOffset, lda, x, xOffset, incx);
                    }
                }
                else
                {
                    // Lower triangular matrix

                    if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.Conjugate)
                    {
                        // Non-transposed lower case: the kernels walk columns downward and scatter
                        // x[j] into the rows below.
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            Rank1LowerNonUnitTransA(n, k, a, aOffset, lda, x, xOffset, incx);
                        else
                            Rank1UpperUnitTransA(n, k, a, aOffset, lda, x, xOffset, incx);
                    }
                    else
                    {
                        if (diag == MatrixDiagonal.NonUnitDiagonal)
                            Rank1LowerNonUnit(n, k, a, aOffset, lda, x, xOffset, incx);
                        else
                            Rank1LowerUnit(n, k, a, aOffset, lda, x, xOffset, incx);
                    }
                }
            }

            #endregion

        }
    }
}
