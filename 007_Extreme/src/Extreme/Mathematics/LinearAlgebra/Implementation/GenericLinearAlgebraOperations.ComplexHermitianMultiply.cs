/*
 * Computes Hermitian products over Complex<T>: y := alpha*A*x + beta*y and C := alpha*A*B + beta*C
 * (or alpha*B*A + beta*C). A is held either as a full array of which only one triangle is read, or
 * as a band array with k off-diagonals. Each method first checks its arguments and passes the code
 * of the first failing check to ManagedLapack.ReportInvalidArgument. It then returns early when
 * the result cannot change, applies beta to the output, and only then accumulates the alpha terms.
 * The unstored triangle is reached by Hermitian symmetry through conjugates of stored entries, and
 * diagonal entries contribute only their real part.
 */
using System;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Implements linear algebra operations for a generic element type.
    /// </summary>
    public partial class GenericLinearAlgebraOperations<T>
        : LinearAlgebraOperations<T>
    {
        #region Band Hermitian matrix - vector multiplication

        /// <summary>
        /// Computes y := alpha*A*x + beta*y for an n-by-n Hermitian band matrix with k diagonals on
        /// each side of the main one, stored column by column in a. With uplo Upper, A(i,j) for i
        /// &lt;= j sits at a[k + i - j, j] and the diagonal is in row k. With Lower, A(i,j) for i
        /// &gt;= j sits at a[i - j, j] and the diagonal is in row 0. x and y are strided slices of
        /// n logical elements; y is updated in place and x is only read.
        /// </summary>
        public void BandHermitianMultiplyAndAddInPlace(
            MatrixTriangle uplo, int n, int k,
            Complex<T> alpha, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x,
            Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            Complex<T> zero = Complex<T>.Zero;
            Complex<T> one = Complex<T>.One;
            int kx;
            int ky;
            int lda;
            int incx;
            int incy;
            Array1D<Complex<T>> xx;
            Array1D<Complex<T>> yy;

            Complex<T> temp1;
            Complex<T> temp2;
            int i;
            int j;
            int ix;
            int iy;
            int jx;
            int jy;
            int l;
            int info;

            // From here on, x and y are reached through xx and yy, with the slice strides applied
            // by hand.
            lda = a.LeadingDimension;
            xx = x.AsArray1D(); incx = x.Stride;
            yy = y.AsArray1D(); incy = y.Stride;

            // test the input parameters.
            //
            info = 0;
            // Checks run in this order and stop at the first failure. lda must be at least k + 1
            // so each column can hold the diagonal plus k off-diagonal rows, and a zero stride
            // would revisit one element n times.
            if ((uplo != MatrixTriangle.Upper) && (uplo != MatrixTriangle.Lower))
            {
                info = 1;
            }
            else if (n < 0)
            {
                info = 2;
            }
            else if (k < 0)
            {
                info = 3;
            }
            else if (lda < k + 1)
            {
                info = 6;
            }
            else if (incx == 0)
            {
                info = 8;
            }
            else if (incy == 0)
            {
                info = 11;
            }
            if (info != 0)
            {
                // If ReportInvalidArgument returns rather than throwing, the method exits without
                // touching y.
                ManagedLapack.ReportInvalidArgument(StringResources.Get(111), info);
                return;
            }

            // Quick return if possible.
            if ((n == 0) || (Equals(alpha, zero) && Equals(beta, one)))
            {
                // With n zero there is nothing to compute, and with alpha zero and beta one the
                // result equals the current y, so nothing is written.
                return;
            }

            // set up the start points in  x  and  y.
            //
            if (incx > 0)
            {
                kx = 1;
            }
            else
            {
                // For a negative stride the logical first element lies farthest along the backing
                // array. kx is 1-based, so kx - 1 = (n - 1) * |incx|; for n = 3 and incx = -2 that
                // is position 4, and the elements are visited at 4, 2, 0.
                kx = 1 - (n - 1) * incx;
            }
            if (incy > 0)
            {
                ky = 1;
            }
            else
            {
                // Same start point for y; kx and ky stay 1-based until converted with - 1 below.
                ky = 1 - (n - 1) * incy;
            }

            //
            // Start the operations. In this version the elements of the array a
            // are accessed sequentially with one pass through a.
            //
            // First form  y := beta*y.

            if (!Equals(beta, one))
            {
                // The unit-stride case hands the whole slice to Fill or Scale, while other strides
                // walk yy by hand from ky - 1.
                if (incy == 1)
                {
                    if (Equals(beta, zero))
                    {
                        // A zero beta overwrites y instead of multiplying it, so the old contents
                        // of y never reach the result, whatever they held.
                        VectorHelper<Complex<T>>.Fill(n, zero, y);
                    }
                    else
                    {
                        ComplexBlas<T>.Scale(n, beta, y);
                    }
                }
                else
                {

                    // iy starts at the position of logical element 0, which is the far end of the
                    // array when incy is negative.
                    iy = ky - 1;
                    if (Equals(beta, zero))
                    {
                        for (i = 0; i < n; i++)
                        {
                            yy[iy] = zero;
                            iy = iy + incy;
                        }
                    }
                    else
                    {
                        for (i = 0; i < n; i++)
                        {
                            yy[iy] = Operations<Complex<T>>.Multiply(beta, yy[iy]);
                            iy = iy + incy;
                        }
                    }
                }
            }
            // beta has already been applied, so with alpha zero y is final.
            if (Equals(alpha, zero))
            {
                return;
            }
            if (uplo == MatrixTriangle.Upper)
            {

                // form y when upper triangle of a is stored.
                //
                l = k;
                // Unit-stride path: logical element i is simply xx[i] and yy[i].
                if ((incx == 1) && (incy == 1))
                {
                    for (j = 0; j < n; j++)
                    {
                        // Column j of the band array holds A(max(0, j - k) .. j, j), ending with
                        // the diagonal at row k.
                        Array1D<Complex<T>> ac = a.Column(j);

                        // temp1 spreads x[j] down column j into y above the diagonal, while temp2
                        // gathers the row-j terms from the same entries. Each stored entry is thus
                        // read once but serves as both A(i,j) and A(j,i).
                        temp1 = Operations<Complex<T>>.Multiply(alpha, xx[j]);
                        temp2 = zero;
                        // m maps logical row i to band row k + i - j, and start = max(0, j - k) is
                        // the first row inside the band. For k = 2 and j = 3, m = -1 and i runs
                        // over 1 and 2, reading ac[0] and ac[1], with the diagonal at a[2, 3].
                        var m = l - j;
                        var start = Math.Max(1, j - k + 1) - 1;
                        for (i = start; i < j; i++)
                        {
                            yy[i] = Operations<Complex<T>>.Add(yy[i], Operations<Complex<T>>.Multiply(temp1, ac[m + i]));
                            // The stored entry stands for A(i,j); through ConjugateMultiply it is
                            // applied as the mirrored entry A(j,i) of row j.
                            temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(ac[m + i], xx[i]));
                        }
                        // Only the real part of the stored diagonal is read; any imaginary part in
                        // a is ignored.
                        yy[j] = Operations<Complex<T>>.Add(
                            Operations<Complex<T>>.Add(yy[j], Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[l, j].Re)),
                            Operations<Complex<T>>.Multiply(alpha, temp2));
                    }
                    return;
                }
                // General-stride path: jx and jy are 0-based positions of logical element j in xx
                // and yy.
                jx = kx - 1;
                jy = ky - 1;
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<T>> ac = a.Column(j);
                    temp1 = Operations<Complex<T>>.Multiply(alpha, xx[jx]);
                    temp2 = zero;
                    // ix and iy restart at kx - 1 and ky - 1, which track the positions of logical
                    // element start for this column.
                    ix = kx - 1;
                    iy = ky - 1;
                    var m = l - j;
                    var start = Math.Max(1, j - k + 1) - 1;
                    for (i = start; i < j; i++)
                    {
                        yy[iy] = Operations<Complex<T>>.Add(yy[iy], Operations<Complex<T>>.Multiply(temp1, ac[m + i]));
                        temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(ac[m + i], xx[ix]));
                        ix = ix + incx;
                        iy = iy + incy;
                    }
                    yy[jy] = Operations<Complex<T>>.Add(
                        Operations<Complex<T>>.Add(yy[jy], Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[l, j].Re)),
                        Operations<Complex<T>>.Multiply(alpha, temp2));
                    jx = jx + incx;
                    jy = jy + incy;
                    // Once j >= k, start grows by one per column, so kx and ky advance one stride
                    // to keep pointing at element start. With k = 2, columns 0 to 2 start at
                    // element 0 and column 3 starts at element 1.
                    if (j + 1 > k)
                    {
                        kx = kx + incx;
                        ky = ky + incy;
                    }
                }
                return;
            }
            // Form y when lower triangle of a is stored.
            //
            if ((incx == 1) && (incy == 1))
            {
                // Unit-stride path for the lower band layout.
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<T>> ac = a.Column(j);
                    temp1 = Operations<Complex<T>>.Multiply(alpha, xx[j]);
                    temp2 = zero;
                    // In lower band storage the diagonal is row 0 of the column; its real part is
                    // added before the loop.
                    yy[j] = Operations<Complex<T>>.Add(yy[j], Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[0, j].Re));
                    var start = j + 1;
                    // index = -j maps logical row i to band row i - j, and k2 stops at the band
                    // edge or at n. For n = 5, k = 2 and j = 3, only i = 4 runs, reading ac[1].
                    var index = 1 - j - 1;
                    var k2 = Math.Min(n, j + k + 1);
                    for (i = start; i < k2; i++)
                    {
                        yy[i] = Operations<Complex<T>>.Add(yy[i], Operations<Complex<T>>.Multiply(temp1, ac[index + i]));
                        temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(ac[index + i], xx[i]));
                    }
                    // temp2 now holds the row-j terms for i > j, taken from the mirrored stored
                    // entries.
                    yy[j] = Operations<Complex<T>>.Add(yy[j], Operations<Complex<T>>.Multiply(alpha, temp2));
                }
                return;
            }
            // General-stride lower path; jx and jy track logical element j.
            jx = kx - 1;
            jy = ky - 1;
            for (j = 0; j < n; j++)
            {
                Array1D<Complex<T>> ac = a.Column(j);
                temp1 = Operations<Complex<T>>.Multiply(alpha, xx[jx]);
                temp2 = zero;
                yy[jy] = Operations<Complex<T>>.Add(yy[jy], Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[0, j].Re));
                var index = 1 - j - 1;
                // ix and iy start on element j and step before each use, so the first access is
                // element j + 1. No kx/ky tracking is needed because the loop always begins right
                // after the diagonal.
                ix = jx;
                iy = jy;
                var start = j + 1;
                var k2 = Math.Min(n, j + k + 1);
                for (i = start; i < k2; i++)
                {
                    ix = ix + incx;
                    iy = iy + incy;
                    yy[iy] = Operations<Complex<T>>.Add(yy[iy], Operations<Complex<T>>.Multiply(temp1, ac[index + i]));
                    temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(ac[index + i], xx[ix]));
                }
                yy[jy] = Operations<Complex<T>>.Add(yy[jy], Operations<Complex<T>>.Multiply(alpha, temp2));
                jx = jx + incx;
                jy = jy + incy;
            }
        }

        #endregion Band Hermitian matrix - vector multiplication

        #region Hermitian matrix * matrix

        /// <summary>
        /// Computes C := alpha*A*B + beta*C when side is Left (A is m-by-m) or C := alpha*B*A +
        /// beta*C when side is Right (A is n-by-n). B and C are m-by-n, and A is Hermitian, read
        /// only from the triangle chosen by uplo in a full column-major array. C is updated in
        /// place; a and b are only read.
        /// </summary>
        public override void HermitianMultiplyAndAddInPlace(
            MatrixOperationSide side, MatrixTriangle uplo, int m, int n, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
        {
            Complex<T> zero = Complex<T>.Zero;
            Complex<T> one = Complex<T>.One;

            Complex<T> temp1;
            Complex<T> temp2;
            int i;
            int j;
            int k;
            int nrowa;
            bool upper;
            int info;

            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;

            // test the input parameters.
            if (side == MatrixOperationSide.Left)
            {
                // nrowa is the order of A, which sets the minimum leading dimension of a.
                nrowa = m;
            }
            else
            {
                nrowa = n;
            }
            upper = uplo == MatrixTriangle.Upper;

            info = 0;
            // Checks stop at the first failure. B and C need at least m rows whichever side is
            // chosen, while a needs nrowa, each with a floor of 1.
            if ((side != MatrixOperationSide.Left) && (side != MatrixOperationSide.Right))
            {
                info = 1;
            }
            else if (!upper && (uplo != MatrixTriangle.Lower))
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
            else if (lda < Math.Max(1, nrowa))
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
            if (info != 0)
            {
                // If ReportInvalidArgument returns, C is left unchanged.
                ManagedLapack.ReportInvalidArgument(StringResources.Get(124), info);
                return;
            }

            // Quick return if possible.
            if ((m == 0) || (n == 0) || (Equals(alpha, zero) && Equals(beta, one)))
            {
                // Empty C, or alpha zero with beta one, leaves C as it is.
                return;
            }

            // And when  alpha = zero.
            if (Equals(alpha, zero))
            {
                // With both alpha and beta zero, C is cleared column by column without reading its
                // old values.
                if (Equals(beta, zero))
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> cj = c.Column(j);
                        VectorHelper<Complex<T>>.Fill(m, zero, cj);
                    }
                }
                else
                {
                    // With alpha zero only the beta scaling remains, applied to each column of m
                    // entries.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> cj = c.Column(j);
                        ComplexBlas<T>.Scale(m, beta, cj);
                    }
                }
                return;
            }

            // Start the operations.
            if (side == MatrixOperationSide.Left)
            {
                // Form  C := alpha*A*B + beta*C.
                if (upper)
                {
                    // Rows of column j of C are finished in ascending order. Step i applies beta
                    // to C(i,j) and adds its diagonal and temp2 terms, while rows k < i, already
                    // scaled, receive temp1 times A(k,i). Running i downward would add to rows
                    // before their beta scaling.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> bj = b.Column(j);
                        Array1D<Complex<T>> cj = c.Column(j);
                        for (i = 0; i < m; i++)
                        {
                            // Column i of a holds A(k,i) for k < i in the upper triangle; the same
                            // entries, conjugated, serve as A(i,k) in temp2.
                            Array1D<Complex<T>> ai = a.Column(i);
                            temp1 = Operations<Complex<T>>.Multiply(alpha, bj[i]);
                            temp2 = zero;
                            for (k = 0; k < i; k++)
                            {
                                cj[k] = Operations<Complex<T>>.Add(cj[k], Operations<Complex<T>>.Multiply(temp1, ai[k]));
                                temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.Multiply(bj[k], Complex<T>.Conjugate(ai[k])));
                            }
                            // With beta zero, C(i,j) is assigned without being read, so its
                            // previous value never enters the result.
                            if (Equals(beta, zero))
                            {
                                cj[i] = Operations<Complex<T>>.Add(
                                    Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[i, i].Re),
                                    Operations<Complex<T>>.Multiply(alpha, temp2));
                            }
                            else
                            {
                                cj[i] = Operations<Complex<T>>.Add(
                                    Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(beta, cj[i]), Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[i, i].Re)),
                                    Operations<Complex<T>>.Multiply(alpha, temp2));
                            }
                        }
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> bj = b.Column(j);
                        Array1D<Complex<T>> cj = c.Column(j);
                        // With the lower triangle, i runs from m - 1 down, because the updates go
                        // to rows k > i, which must already carry their beta scaling.
                        for (i = m - 1; i >= 0; i--)
                        {
                            Array1D<Complex<T>> ai = a.Column(i);
                            temp1 = Operations<Complex<T>>.Multiply(alpha, bj[i]);
                            temp2 = zero;
                            // Below the diagonal, column i holds A(k,i) for k > i.
                            for (k = i + 1; k < m; k++)
                            {
                                cj[k] = Operations<Complex<T>>.Add(cj[k], Operations<Complex<T>>.Multiply(temp1, ai[k]));
                                temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.Multiply(bj[k], Complex<T>.Conjugate(ai[k])));
                            }
                            if (Equals(beta, zero))
                            {
                                cj[i] = Operations<Complex<T>>.Add(
                                    Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[i, i].Re),
                                    Operations<Complex<T>>.Multiply(alpha, temp2));
                            }
                            else
                            {
                                cj[i] = Operations<Complex<T>>.Add(
                                    Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(beta, cj[i]), Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[i, i].Re)),
                                    Operations<Complex<T>>.Multiply(alpha, temp2));
                            }
                        }
                    }
                }
            }
            else
            {
                // Form  C := alpha*B*A + beta*C.
                for (j = 0; j < n; j++)
                {
                    // Column j of B*A is the sum over k of A(k,j) times column k of B. The
                    // diagonal term and beta scaling are applied to column j of C first, then
                    // every other column of B is added in.
                    Array1D<Complex<T>> cj = c.Column(j);
                    Array1D<Complex<T>> bj = b.Column(j);
                    Array1D<Complex<T>> aj = a.Column(j);
                    // ar is row j of a. It is used to reach A(k,j) as the conjugate of the stored
                    // A(j,k) when the needed entry lies in the unstored triangle.
                    ArraySlice<Complex<T>> ar = a.Row(j);

                    // Only the real part of A(j,j) is used.
                    temp1 = Operations<Complex<T>>.Multiply(alpha, (Complex<T>)a[j, j].Re);
                    if (Equals(beta, zero))
                    {
                        for (i = 0; i < m; i++)
                        {
                            cj[i] = Operations<Complex<T>>.Multiply(temp1, bj[i]);
                        }
                    }
                    else
                    {
                        for (i = 0; i < m; i++)
                        {
                            cj[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(beta, cj[i]), Operations<Complex<T>>.Multiply(temp1, bj[i]));
                        }
                    }
                    // For k < j, A(k,j) lies above the diagonal: it is read directly from column j
                    // when upper, and otherwise from row j through ConjugateMultiply.
                    for (k = 0; k < j; k++)
                    {
                        Array1D<Complex<T>> bk = b.Column(k);
                        if (upper)
                        {
                            temp1 = Operations<Complex<T>>.Multiply(alpha, aj[k]);
                        }
                        else
                        {
                            temp1 = Operations<Complex<T>>.ConjugateMultiply(ar[k], alpha);
                        }
                        ComplexBlas<T>.AddScaled(m, cj, temp1, bk);
                    }
                    // For k > j the roles of the two triangles swap.
                    for (k = j + 1; k < n; k++)
                    {
                        Array1D<Complex<T>> bk = b.Column(k);
                        if (upper)
                        {
                            temp1 = Operations<Complex<T>>.ConjugateMultiply(ar[k], alpha);
                        }
                        else
                        {
                            temp1 = Operations<Complex<T>>.Multiply(alpha, aj[k]);
                        }
                        ComplexBlas<T>.AddScaled(m, cj, temp1, bk);
                    }
                }
            }
        }

        #endregion Hermitian matrix * matrix

        #region Hermitian matrix - vector multiplication

        /// <summary>
        /// Computes y := alpha*A*x + beta*y for an n-by-n Hermitian A stored in the full array a,
        /// reading only the uplo triangle and the real part of the diagonal. x and y are strided
        /// slices of n logical elements, and y is updated in place.
        /// </summary>
        public override void HermitianMultiplyAndAddInPlace(MatrixTriangle uplo, int n, Complex<T> alpha, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            Complex<T> zero = Complex<T>.Zero;
            Complex<T> one = Complex<T>.One;
            int kx;
            int ky;
            int lda;
            int incx;
            int incy;
            Array1D<Complex<T>> xx;
            Array1D<Complex<T>> yy;

            Complex<T> temp1;
            Complex<T> temp2;
            int i;
            int j;
            int ix;
            int iy;
            int jx;
            int jy;
            int info;

            lda = a.LeadingDimension;
            xx = x.AsArray1D(); incx = x.Stride;
            yy = y.AsArray1D(); incy = y.Stride;

            // test the input parameters.
            //
            info = 0;
            // Checks stop at the first failure; lda must cover n rows, with a floor of 1 so that
            // an empty matrix still passes.
            if ((uplo != MatrixTriangle.Upper) && (uplo != MatrixTriangle.Lower))
            {
                info = 1;
            }
            else if (n < 0)
            {
                info = 2;
            }
            else if (lda < Math.Max(1, n))
            {
                info = 5;
            }
            else if (incx == 0)
            {
                info = 7;
            }
            else if (incy == 0)
            {
                info = 10;
            }
            if (info != 0)
            {
                // If ReportInvalidArgument returns, y is left unchanged.
                ManagedLapack.ReportInvalidArgument(StringResources.Get(137), info);
                return;
            }

            // Quick return if possible.
            if ((n == 0) || (Equals(alpha, zero) && Equals(beta, one)))
            {
                // Empty input, or alpha zero with beta one, leaves y as it is.
                return;
            }

            // set up the start points in  x  and  y.
            //
            if (incx > 0)
            {
                kx = 1;
            }
            else
            {
                // As in the band routine: with incx negative, kx - 1 = (n - 1) * |incx| is the
                // position of logical element 0.
                kx = 1 - (n - 1) * incx;
            }
            if (incy > 0)
            {
                ky = 1;
            }
            else
            {
                ky = 1 - (n - 1) * incy;
            }

            //
            // Start the operations. In this version the elements of the array a
            // are accessed sequentially with one pass through a.
            //
            // First form  y := beta*y.

            if (!Equals(beta, one))
            {
                // The unit-stride case hands the slice to Fill or Scale; other strides are walked
                // by hand.
                if (incy == 1)
                {
                    if (Equals(beta, zero))
                    {
                        // A zero beta discards the old contents of y rather than multiplying them.
                        VectorHelper<Complex<T>>.Fill(n, zero, y);
                    }
                    else
                    {
                        ComplexBlas<T>.Scale(n, beta, y);
                    }
                }
                else
                {

                    iy = ky - 1;
                    if (Equals(beta, zero))
                    {
                        for (i = 0; i < n; i++)
                        {
                            yy[iy] = zero;
                            iy = iy + incy;
                        }
                    }
                    else
                    {
                        for (i = 0; i < n; i++)
                        {
                            yy[iy] = Operations<Complex<T>>.Multiply(beta, yy[iy]);
                            iy = iy + incy;
                        }
                    }
                }
            }
            // y already holds beta*y, so with alpha zero nothing more is added.
            if (Equals(alpha, zero))
            {
                return;
            }
            if (uplo == MatrixTriangle.Upper)
            {

                // form y when a is stored in upper triangle.
                //
                if ((incx == 1) && (incy == 1))
                {
                    // Each column j is read once. temp1 carries x[j] into y above the diagonal
                    // through A(i,j), and temp2 collects row j's terms from the same entries.
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> ac = a.Column(j);
                        temp1 = Operations<Complex<T>>.Multiply(alpha, xx[j]);
                        temp2 = zero;
                        for (i = 0; i < j; i++)
                        {
                            yy[i] = Operations<Complex<T>>.Add(yy[i], Operations<Complex<T>>.Multiply(temp1, ac[i]));
                            // The stored A(i,j) acts through ConjugateMultiply as the mirrored
                            // entry A(j,i).
                            temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(ac[i], xx[i]));
                        }
                        // y[j] is completed only after the loop, once temp2 holds every
                        // above-diagonal term of row j.
                        yy[j] = Operations<Complex<T>>.Add(
                            Operations<Complex<T>>.Add(yy[j], Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[j, j].Re)),
                            Operations<Complex<T>>.Multiply(alpha, temp2));
                    }
                    return;
                }
                // jx and jy track logical element j, while ix and iy sweep elements 0 to j - 1.
                jx = kx - 1;
                jy = ky - 1;
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<T>> ac = a.Column(j);
                    temp1 = Operations<Complex<T>>.Multiply(alpha, xx[jx]);
                    temp2 = zero;
                    // Every column restarts from element 0, because the upper part of column j
                    // always begins at row 0.
                    ix = kx - 1;
                    iy = ky - 1;
                    for (i = 0; i < j; i++)
                    {
                        yy[iy] = Operations<Complex<T>>.Add(yy[iy], Operations<Complex<T>>.Multiply(temp1, ac[i]));
                        temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(ac[i], xx[ix]));
                        ix = ix + incx;
                        iy = iy + incy;
                    }
                    yy[jy] = Operations<Complex<T>>.Add(
                        Operations<Complex<T>>.Add(yy[jy], Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[j, j].Re)),
                        Operations<Complex<T>>.Multiply(alpha, temp2));
                    jx = jx + incx;
                    jy = jy + incy;
                }
                return;
            }
            // Form y when a is stored in lower triangle.
            //
            if (incx == 1 && incy == 1)
            {
                // In the lower triangle, column j below the diagonal supplies A(i,j) for i > j.
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<T>> ac = a.Column(j);
                    temp1 = Operations<Complex<T>>.Multiply(alpha, xx[j]);
                    temp2 = zero;
                    // The real diagonal term is added first; the row-j sum from below the diagonal
                    // follows after the loop.
                    yy[j] = Operations<Complex<T>>.Add(yy[j], Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[j, j].Re));
                    for (i = j + 1; i < n; i++)
                    {
                        yy[i] = Operations<Complex<T>>.Add(yy[i], Operations<Complex<T>>.Multiply(temp1, ac[i]));
                        temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(ac[i], xx[i]));
                    }
                    // temp2 holds the row-j contributions from the mirrored entries A(i,j), i > j.
                    yy[j] = Operations<Complex<T>>.Add(yy[j], Operations<Complex<T>>.Multiply(alpha, temp2));
                }
                return;
            }
            // General-stride lower path; jx and jy are the positions of logical element j.
            jx = kx - 1;
            jy = ky - 1;
            for (j = 0; j < n; j++)
            {
                Array1D<Complex<T>> ac = a.Column(j);
                temp1 = Operations<Complex<T>>.Multiply(alpha, xx[jx]);
                temp2 = zero;
                yy[jy] = Operations<Complex<T>>.Add(yy[jy], Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[j, j].Re));
                // ix and iy start on element j and step before use, so the loop first touches
                // element j + 1.
                ix = jx;
                iy = jy;
                for (i = j + 1; i < n; i++)
                {
                    ix = ix + incx;
                    iy = iy + incy;
                    yy[iy] = Operations<Complex<T>>.Add(yy[iy], Operations<Complex<T>>.Multiply(temp1, ac[i]));
                    temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(ac[i], xx[ix]));
                }
                // Row j's mirrored terms are added once the column has been fully read.
                yy[jy] = Operations<Complex<T>>.Add(yy[jy], Operations<Complex<T>>.Multiply(alpha, temp2));
                jx = jx + incx;
                jy = jy + incy;
            }

        }

        #endregion Hermitian matrix - vector multiplication
    }
}
