/*
 * Provides generic-element versions of four BLAS-style symmetric kernels: the symmetric
 * matrix-vector multiply-add y := alpha*A*x + beta*y, the rank-one update A := alpha*x*x' + A, the
 * rank-two update A := alpha*x*y' + alpha*y*x' + A, and the rank-2k update of C. All arithmetic
 * goes through Operations<T>, so the same loops serve any element type. Each method first sets an
 * info code from its argument checks, passes a nonzero code to ManagedLapack.GG and returns, then
 * takes quick exits for empty or no-op inputs. Only the triangle named by uplo is used: that of A,
 * or that of C in the rank-2k form. Strided vectors are reached through AsArray1D plus their
 * stride, with BLAS-style start offsets so that negative strides walk from the far end.
 */
using System;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public partial class GenericLinearAlgebraOperations<T>: LinearAlgebraOperations<T>
    {
         /// <summary>
        /// Performs the multiplication and summation operation
        /// on symmetric matrices.
        /// </summary>
        /// <remarks>
        /// <para>This operation can be described only by means of a
        /// Fortran-like code using BLAS wrapper functions:
        /// <code>
        /// Blas.Z.Symv(uplo, n, alpha, a, x, beta, y);
        /// </code>
        /// </para>
        /// </remarks>
        /// <param name="uplo">Indicates whether the upper (<see cref="MatrixTriangle.Upper"/>)
        /// or lower (<see cref="MatrixTriangle.Lower"/>) triangle matrix is stored.</param>
        /// <param name="n">The order of the computed matrix.</param>
        /// <param name="a">The symmetric matrix A.</param>
        /// <param name="x">An n element vector x.</param>
        /// <param name="y">An n element vector y.</param>
        public override void SymmetricMultiplyAndAddInPlace(
            MatrixTriangle uplo, int n, T alpha,
            Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            // t1 holds alpha*x[j], which scatters column j into y. t2 sums the off-diagonal part
            // of column j times x. By symmetry this is the row-j contribution that the stored
            // triangle does not hold.
            T t1 = Operations<T>.Zero;
            T t2 = Operations<T>.Zero;
            int j;
            int jx;
            int jy;
            int i;
            int ix;
            int iy;
            int kx;
            int ky;
            int info;
            // lda is the leading dimension of A's column-major storage and must be at least max(1,
            // n) to pass the checks below.
            int lda = a.LeadingDimension;

            // The slice is read through its underlying array plus stride. Every index used later
            // is a 0-based position in that array, not a vector element number.
            Array1D<T> xX = x.AsArray1D();
            int incX = x.Stride;

            Array1D<T> xY = y.AsArray1D();
            int incY = y.Stride;

            // Only the first failing check sets info. Its values 1, 2, 5, 7 and 10 give the
            // position of the bad argument in the BLAS symv order (uplo, n, alpha, a, lda, x,
            // incx, beta, y, incy).
            info = 0;
            if (uplo != MatrixTriangle.Upper && uplo !=MatrixTriangle.Lower)
                info = 1;
            else if (n < 0)
                info = 2;
            else if (lda < Math.Max(1, n))
                info = 5;
            else if (incX == 0)
                info = 7;
            else if (incY == 0)
                info = 10;

            // On failure, info goes to GG with message 16 and the method returns before y is
            // touched.
            if (info != 0)
            {
                ManagedLapack.GG(Lapack.Message(16), info);
                return;
            }

            // Quick return
            if (n == 0 || Operations<T>.EqualTo(alpha, Operations<T>.Zero) 
                && Operations<T>.EqualTo(beta, Operations<T>.One))
                return;

            // Set up the start points in X and Y.
            if (incX > 0)
                kx = 1;
            else
                kx = 1 - ((n) - 1) * incX;

            // kx and ky are 1-based starting positions in BLAS style. With a negative stride the
            // walk begins at the far end. For n = 3 and incY = -2, ky = 1 - 2*(-2) = 5, so the
            // 0-based positions visited are 4, 2 and 0.
            if (incY > 0)
                ky = 1;
            else
                ky = 1 - ((n) - 1) * incY;

            // Start the operations. In this version the elements of the array A
            // are accessed sequentially with one pass through the triangular 
            // part of A.
            
            // First form y := beta*y.
            if (!Operations<T>.EqualTo(beta, Operations<T>.One))
            {
                // With a unit stride, the contiguous helpers set and scal handle all n entries of
                // y directly.
                if (incY == 1)
                {
                    // When beta is zero, y is overwritten rather than multiplied, so old contents
                    // (for example NaN in a floating type) are never read.
                    if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                    {
                        Lapack.set(n, Operations<T>.Zero, y);
                    }
                    else
                    {
                        Lapack.scal(n, beta, y);
                    }
                }
                else
                {
                    // ky - 1 turns the 1-based start into a 0-based array index for the strided
                    // walk.
                    jy = ky - 1;
                    if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                    {
                        j = 0;
                        while (j < n)
                        {
                            xY[jy] = Operations<T>.Zero;
                            jy += incY;
                            j++;
                        }
                    }
                    else
                    {
                        j = 0;
                        while (j < n)
                        {
                            xY[jy] = Operations<T>.Multiply(beta, xY[jy]);
                            jy += incY;
                            j++;
                        }
                    }
                }
            }

            // y now holds beta*y. With alpha zero nothing more is added; the earlier quick return
            // has already covered alpha zero with beta one.
            if (Operations<T>.EqualTo(alpha, Operations<T>.Zero))
                return;

            // Trace for the upper case with n = 2, alpha = 1, beta = 0, stored entries a00 = 2,
            // a01 = 3, a11 = 4 and x = (1, 1). Column 0 gives y0 = 2. Column 1 adds 3 to y0,
            // making 5, and sets y1 = 4 + 3 = 7. That equals [[2,3],[3,4]]*(1,1).
            if (uplo == MatrixTriangle.Upper)
            {
                // Form y when A is stored in the upper triangle.
                if (incX == 1 && incY == 1)
                {
                    j = 0;
                    while (j < n)
                    {
                        // In the upper triangle, column j supplies A[i,j] for i < j. Each value is
                        // used twice: once as A[i,j] scattered into y[i], and once as A[j,i]
                        // gathered into t2.
                        Array1D<T> aj = a.Column(j);
                        t1 = Operations<T>.Multiply(alpha, xX[j]);
                        t2 = Operations<T>.Zero;

                        i = 0;
                        while (i < j)
                        {
                            // y[i] gains alpha*x[j]*A[i,j], the part of row i's product that comes
                            // from column j.
                            xY[i] = Operations<T>.Add(xY[i], Operations<T>.Multiply(t1, aj[i]));
                            t2 = Operations<T>.Add(t2, Operations<T>.Multiply(aj[i], xX[i]));
                            i++;
                        }

                        // y[j] receives the diagonal term plus alpha*t2. t2 is complete only after
                        // the inner loop, so this assignment must follow it.
                        xY[j] =
                            Operations<T>.Add(
                                Operations<T>.Add(xY[j], Operations<T>.Multiply(t1, a[j, j])),
                                Operations<T>.Multiply(alpha, t2));
                        j++;
                    }
                }
                else
                {
                    // This is the strided form of the same upper-triangle pass. jx and jy track
                    // element j of x and y in their arrays.
                    jx = kx - 1;
                    jy = ky - 1;
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> aj = a.Column(j);
                        t1 = Operations<T>.Multiply(alpha, xX[jx]);
                        t2 = Operations<T>.Zero;
                        // ix and iy restart at the first element for every column, because the
                        // inner loop again covers rows 0 to j-1.
                        ix = kx - 1;
                        iy = ky - 1;

                        i = 0;
                        while (i < j)
                        {
                            xY[iy] = Operations<T>.Add(xY[iy], Operations<T>.Multiply(t1, aj[i]));
                            t2 = Operations<T>.Add(t2, Operations<T>.Multiply(aj[i], xX[ix]));
                            ix += incX;
                            iy += incY;
                            i++;
                        }

                        xY[jy] =
                            Operations<T>.Add(
                                Operations<T>.Add(xY[jy], Operations<T>.Multiply(t1, a[j, j])),
                                Operations<T>.Multiply(alpha, t2));
                        // jx and jy move by one stride per column, staying in step with j.
                        jx += incX;
                        jy += incY;
                        j++;
                    }
                }
            }
            else
            {
                // Form y when A is stored in the lower triangle.
                if (incX == 1 && incY == 1)
                {
                    j = 0;
                    while (j < n)
                    {
                        // In the lower triangle, column j supplies A[i,j] for i > j, and by
                        // symmetry these also serve as A[j,i].
                        Array1D<T> aj = a.Column(j);
                        t1 = Operations<T>.Multiply(alpha, xX[j]);
                        t2 = Operations<T>.Zero;
                        // The diagonal term is added first because the inner loop starts one row
                        // below it.
                        xY[j] = Operations<T>.Add(xY[j], Operations<T>.Multiply(t1, a[j, j]));

                        i = j + 1;
                        while (i < n)
                        {
                            xY[i] = Operations<T>.Add(xY[i], Operations<T>.Multiply(t1, aj[i]));
                            t2 = Operations<T>.Add(t2, Operations<T>.Multiply(aj[i], xX[i]));
                            i++;
                        }

                        // Only after every row below j has been visited does t2 hold the full
                        // symmetric contribution to y[j].
                        xY[j] = Operations<T>.Add(xY[j], Operations<T>.Multiply(alpha, t2));
                        j++;
                    }
                }
                else
                {
                    jx = kx - 1;
                    jy = ky - 1;
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> aj = a.Column(j);
                        t1 = Operations<T>.Multiply(alpha, xX[jx]);
                        t2 = Operations<T>.Zero;
                        xY[jy] = Operations<T>.Add(xY[jy], Operations<T>.Multiply(t1, a[j, j]));
                        // ix and iy start at element j and advance before each use, so the first
                        // elements touched are those for row j+1.
                        ix = jx;
                        iy = jy;

                        i = j + 1;
                        while (i < n)
                        {
                            ix += incX;
                            iy += incY;
                            xY[iy] = Operations<T>.Add(xY[iy], Operations<T>.Multiply(t1, aj[i]));
                            t2 = Operations<T>.Add(t2, Operations<T>.Multiply(aj[i], xX[ix]));
                            i++;
                        }

                        // The gathered row-j sum is folded into y[j] once, after the scatter loop
                        // for this column.
                        xY[jy] = Operations<T>.Add(xY[jy], Operations<T>.Multiply(alpha, t2));
                        jx += incX;
                        jy += incY;
                        j++;
                    }
                }
            }
        }


        /// <summary>
        /// Performs the multiplication and update operation on one symmetric matrix.
        /// </summary>
        /// <remarks>
        /// This corresponds to the BLAS function syr or her.
        /// </remarks>
        public override void SymmetricRankUpdate(MatrixTriangle uplo, 
            int n, T alpha, ArraySlice<T> x, Array2D<T> a)
        {
            // temp is alpha*x[j], the factor applied to x to form column j of alpha*x*x'.
            T temp = Operations<T>.Zero;
            int j;
            int jx;
            int i;
            int ix;
            int kx = 0;
            int info;

            Array1D<T> xX = x.AsArray1D();
            int incX = x.Stride;

            // The checks below require a leading dimension of at least max(1, n).
            int lda = a.LeadingDimension;

            // info codes 1, 2, 5 and 7 follow the BLAS syr argument order (uplo, n, alpha, x,
            // incx, a, lda). Only the first failure is recorded.
            info = 0;
            if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower)
                info = 1;
            else if (n < 0)
                info = 2;
            else if (incX == 0)
                info = 5;
            else if (lda < Math.Max(1, n))
                info = 7;

            if (info != 0)
            {
                // A nonzero code goes to GG with message 17, and A is left unchanged.
                ManagedLapack.GG(Lapack.Message(17), info);
                return;
            }

            // Quick return
            if (n == 0 || Operations<T>.EqualTo(alpha, Operations<T>.Zero))
                return;

            // Set up the start point in X.
            if (incX <= 0)
                kx = 1 - ((n - 1) * incX);
            else if (incX != 1)
                kx = 1;

            // Start the operations. In this version the elements of the array A
            // are accessed sequentially with one pass through the triangular
            // part of A.

            if (uplo == MatrixTriangle.Upper)
            {
                // Form A when A is stored in the upper triangle.
                if (incX == 1)
                {
                    // The unit-stride path uses the array indices directly. kx is unused here and
                    // keeps its initial 0.
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> aj = a.Column(j);
                        // A column whose x[j] is zero is skipped, because every term
                        // x[i]*alpha*x[j] it would receive is zero.
                        if (!Operations<T>.EqualTo(xX[j], Operations<T>.Zero))
                        {
                            temp = Operations<T>.Multiply(alpha, xX[j]);
                            // The helper gets a row count of j + 1, so it covers rows 0 to j of
                            // column j, which is the stored upper part including the diagonal,
                            // with factor temp and vector x.
                            Lapack.scal(j + 1, aj, temp, x);
                        }
                        j++;
                    }
                }
                else
                {
                    // kx is 1-based. A zero incX was already rejected, so the incX <= 0 branch
                    // above handles only negative strides and starts at the far end of x.
                    jx = kx - 1;
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> aj = a.Column(j);
                        if (!Operations<T>.EqualTo(xX[jx], Operations<T>.Zero))
                        {
                            temp = Operations<T>.Multiply(alpha, xX[jx]);
                            // ix restarts at the first element of x for each column, because rows
                            // 0 to j are updated.
                            ix = kx - 1;
                            i = 0;
                            while (i <= j)
                            {
                                // Example: n = 2, alpha = 1, x = (1, 2). Column 0 gains 1 at row
                                // 0. Column 1 uses temp = 2 and gains 2 at row 0 and 4 at row 1.
                                // The result is the upper triangle of x*x'.
                                aj[i] =
                                    Operations<T>.Add(
                                        aj[i],
                                        Operations<T>.Multiply(xX[ix], temp));
                                ix += incX;
                                i++;
                            }
                        }
                        // jx advances even for skipped columns, so it stays aligned with j.
                        jx += incX;
                        j++;
                    }
                }
            }
            else
            {
                // Form A when A is stored in the lower triangle.

                if (incX == 1)
                {
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> aj = a.Column(j);
                        if (!Operations<T>.EqualTo(xX[j], Operations<T>.Zero))
                        {
                            temp = Operations<T>.Multiply(alpha, xX[j]);
                            // From(j) aligns the column and x at row j, so the n - j updated rows
                            // run from the diagonal down.
                            Lapack.scal(n - j, aj.From(j), temp, x.From(j));
                        }
                        j++;
                    }
                }
                else
                {
                    jx = kx - 1;
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> aj = a.Column(j);
                        if (!Operations<T>.EqualTo(xX[jx], Operations<T>.Zero))
                        {
                            temp = Operations<T>.Multiply(alpha, xX[jx]);
                            // The lower-triangle walk begins at row j, so ix starts at element j
                            // of x rather than at the first element.
                            ix = jx;
                            i = j;
                            while (i < n)
                            {
                                aj[i] =
                                    Operations<T>.Add(
                                        aj[i],
                                        Operations<T>.Multiply(xX[ix], temp));
                                ix += incX;
                                i++;
                            }
                        }
                        jx += incX;
                        j++;
                    }
                }
            }
        }


        /// <summary>
        /// Performs the multiplication and update operation on one symmetric matrix.
        /// </summary>
        /// <remarks>
        /// This corresponds to the BLAS function syr2 or her2.
        /// </remarks>
        public override void SymmetricRankUpdate(MatrixTriangle uplo, int n,
            T alpha, ArraySlice<T> x, ArraySlice<T> y, Array2D<T> a)
        {
            // temp1 = alpha*y[j] multiplies x[i] and temp2 = alpha*x[j] multiplies y[i]. Each
            // stored A[i,j] therefore gains alpha*(x[i]*y[j] + y[i]*x[j]), which is symmetric in i
            // and j.
            T temp1 = Operations<T>.Zero;
            T temp2 = Operations<T>.Zero;
            int j;
            // jx, jy, kx and ky stay 0 unless a stride differs from 1. The unit-stride paths index
            // with i and j directly.
            int jx = 0;
            int jy = 0;
            int i;
            int ix;
            int iy;
            int kx = 0;
            int ky = 0;

            Array1D<T> xX = x.AsArray1D();
            int incX = x.Stride;

            Array1D<T> xY = y.AsArray1D();
            int incY = y.Stride;

            int info;
            int lda = a.LeadingDimension;

            // info codes 1, 2, 5, 7 and 9 follow the BLAS syr2 argument order (uplo, n, alpha, x,
            // incx, y, incy, a, lda).
            info = 0;
            if (uplo != MatrixTriangle.Upper && uplo !=MatrixTriangle.Lower)
                info = 1;
            else if (n < 0)
                info = 2;
            else if (incX == 0)
                info = 5;
            else if (incY == 0)
                info = 7;
            else if (lda < Math.Max(1, n))
                info = 9;

            if (info != 0)
            {
                // A nonzero code goes to GG with message 18, and A is not modified.
                ManagedLapack.GG(Lapack.Message(18), info);
                return;
            }

            // Quick return
            if (n == 0 || Operations<T>.EqualTo(alpha, Operations<T>.Zero))
                return;

            // Set up the start points in X and Y if the increments are not both
            // unity.
            if (incX != 1 || incY != 1)
            {
                // If either stride is not 1, both starts are set, because one strided branch
                // serves both vectors.
                if (incX > 0)
                    kx = 1;
                else
                    kx = 1 - ((n - 1) * incX);
                if (incY > 0)
                    ky = 1;
                else
                    ky = 1 - ((n - 1) * incY);
                // jx and jy begin as 0-based indices of element 0 of each vector and move once per
                // column.
                jx = kx - 1;
                jy = ky - 1;
            }
            // Start the operations. In this version the elements of the array A
            // are accessed sequentially with one pass through the triangular
            // part of A.
            if (uplo == MatrixTriangle.Upper)
            {
                // Form A when A is stored in the upper triangle.
                if (incX == 1 && incY == 1)
                {
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> aj = a.Column(j);
                        // A column is skipped only when both x[j] and y[j] are zero. If either is
                        // nonzero, one of the two terms can contribute.
                        if (!Operations<T>.EqualTo(xX[j], Operations<T>.Zero)
                            || !Operations<T>.EqualTo(xY[j], Operations<T>.Zero))
                        {
                            temp1 = Operations<T>.Multiply(alpha, xY[j]);
                            temp2 = Operations<T>.Multiply(alpha, xX[j]);
                            i = 0;
                            while (i <= j)
                            {
                                // Example: n = 1, alpha = 1, x = (2), y = (3). Then a00 gains 2*3
                                // + 3*2 = 12.
                                aj[i] =
                                    Operations<T>.Add(
                                        Operations<T>.Add(
                                            aj[i],
                                            Operations<T>.Multiply(xX[i], temp1)),
                                        Operations<T>.Multiply(xY[i], temp2));
                                i++;
                            }
                        }
                        j++;
                    }
                }
                else
                {
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> aj = a.Column(j);
                        if (!Operations<T>.EqualTo(xX[jx], Operations<T>.Zero)
                            || !Operations<T>.EqualTo(xY[jy], Operations<T>.Zero))
                        {
                            temp1 = Operations<T>.Multiply(alpha, xY[jy]);
                            temp2 = Operations<T>.Multiply(alpha, xX[jx]);
                            // ix and iy restart at the first elements, because the upper pass
                            // covers rows 0 to j of each column.
                            ix = kx - 1;
                            iy = ky - 1;
                            i = 0;
                            while (i <= j)
                            {
                                aj[i] =
                                    Operations<T>.Add(
                                        Operations<T>.Add(
                                            aj[i],
                                            Operations<T>.Multiply(xX[ix], temp1)),
                                        Operations<T>.Multiply(xY[iy], temp2));
                                ix += incX;
                                iy += incY;
                                i++;
                            }
                        }
                        // The strided indices advance for every column, including skipped ones, so
                        // they stay aligned with j.
                        jx += incX;
                        jy += incY;
                        j++;
                    }
                }
            }
            else
            {
                // Form A when A is stored in the lower triangle.
                if (incX == 1 && incY == 1)
                {
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> aj = a.Column(j);
                        if (!Operations<T>.EqualTo(xX[j], Operations<T>.Zero)
                            || !Operations<T>.EqualTo(xY[j], Operations<T>.Zero))
                        {
                            temp1 = Operations<T>.Multiply(alpha, xY[j]);
                            temp2 = Operations<T>.Multiply(alpha, xX[j]);
                            // In the lower case the update runs from the diagonal row j to row
                            // n-1.
                            i = j;
                            while (i < n)
                            {
                                aj[i] =
                                    Operations<T>.Add(
                                        Operations<T>.Add(
                                            aj[i],
                                            Operations<T>.Multiply(xX[i], temp1)),
                                        Operations<T>.Multiply(xY[i], temp2));
                                i++;
                            }
                        }
                        j++;
                    }
                }
                else
                {
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> aj = a.Column(j);
                        if (!Operations<T>.EqualTo(xX[jx], Operations<T>.Zero)
                            || !Operations<T>.EqualTo(xY[jy], Operations<T>.Zero))
                        {
                            temp1 = Operations<T>.Multiply(alpha, xY[jy]);
                            temp2 = Operations<T>.Multiply(alpha, xX[jx]);
                            // The walk starts at element j of both vectors, matching the first
                            // updated row, j.
                            ix = jx;
                            iy = jy;
                            i = j;
                            while (i < n)
                            {
                                aj[i] =
                                    Operations<T>.Add(
                                        Operations<T>.Add(
                                            aj[i],
                                            Operations<T>.Multiply(xX[ix], temp1)),
                                        Operations<T>.Multiply(xY[iy], temp2));
                                ix += incX;
                                iy += incY;
                                i++;
                            }
                        }
                        jx += incX;
                        jy += incY;
                        j++;
                    }
                }
            }
        }



     
        /// <summary>
        /// Performs the matrix operation with a symmetric rank (2k) update.
        /// </summary>
        /// <remarks>
        /// This corresponds to the syr2k or her2k operation in BLAS.
        /// </remarks>
        public override void SymmetricRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n,
            int k, T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c)
        {
            // In the NoTranspose path t1 and t2 are scale factors. In the transpose path they are
            // dot-product sums.
            T t1 = Operations<T>.Zero;
            T t2 = Operations<T>.Zero;
            int i;
            int j;
            int l;
            int info;
            bool upper;
            int nrowa;
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;

            // nrowa is the number of stored rows in A and B. It is n when they are n-by-k
            // (NoTranspose) and k when they are k-by-n. lda and ldb are checked against it.
            if (trans == TransposeOperation.NoTranspose)
                nrowa = n;
            else
                nrowa = k;
            upper = uplo == MatrixTriangle.Upper;

            // info codes 1, 2, 3, 4, 7, 9 and 12 follow the BLAS syr2k order (uplo, trans, n, k,
            // alpha, a, lda, b, ldb, beta, c, ldc). Only the first failure is recorded.
            info = 0;
            if (!upper && uplo !=MatrixTriangle.Lower)
                info = 1;
            else if (trans != TransposeOperation.NoTranspose && trans != TransposeOperation.Transpose 
                && trans != TransposeOperation.ConjugateTranspose)
                info = 2;
            else if (n < 0)
                info = 3;
            else if (k < 0)
                info = 4;
            else if (lda < Math.Max(1, nrowa))
                info = 7;
            else if (ldb < Math.Max(1, nrowa))
                info = 9;
            else if (ldc < Math.Max(1, n))
                info = 12;

            if (info != 0)
            {
                // A nonzero code goes to GG with message 19, and C is left unchanged.
                ManagedLapack.GG(Lapack.Message(19), info);
                return;
            }

            // Quick return if possible.
            if ((n == 0) || (Operations<T>.EqualTo(alpha, Operations<T>.Zero) || (k == 0))
                && Operations<T>.EqualTo(beta, Operations<T>.One))
                return;

            // And when alpha == 0.
            if (Operations<T>.EqualTo(alpha, Operations<T>.Zero))
            {
                // With alpha zero, only beta*C remains, applied to the stored triangle. For upper,
                // that is the first j+1 entries of column j; for lower, the n - j entries from the
                // diagonal down. beta zero sets entries to zero without reading them.
                if (upper)
                {
                    if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                    {
                        j = 0;
                        while (j < n)
                        {
                            Array1D<T> cj = c.Column(j);
                            Lapack.set(j + 1, Operations<T>.Zero, cj);
                            j++;
                        }
                    }
                    else
                    {
                        j = 0;
                        while (j < n)
                        {
                            Array1D<T> cj = c.Column(j);
                            Lapack.scal(j + 1, beta, cj);
                            j++;
                        }
                    }
                }
                else
                {
                    if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                    {
                        j = 0;
                        while (j < n)
                        {
                            Array1D<T> cj = c.Column(j);
                            Lapack.set(n - j, Operations<T>.Zero, cj.From(j));
                            j++;
                        }
                    }
                    else
                    {
                        j = 0;
                        while (j < n)
                        {
                            Array1D<T> cj = c.Column(j);
                            Lapack.scal(n - j, beta, cj.From(j));
                            j++;
                        }
                    }
                }
                // This return keeps the accumulation code below from running with alpha zero.
                return;
            }

            // Start the operations.
            if (trans == TransposeOperation.NoTranspose)
            {
                // Form C := alpha*A*B' + alpha*B*A' + beta*C.
                if (upper)
                {
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> cj = c.Column(j);
                        // a.Row(j) gives A[j,l] over l. These row-j values scale whole columns of
                        // B and A in the loop over l.
                        ArraySlice<T> a_j = a.Row(j);
                        ArraySlice<T> b_j = b.Row(j);
                        // beta is applied to column j's stored part before accumulation. A beta of
                        // one leaves it as it is, and a zero beta clears it without reading it.
                        if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                        {
                            Lapack.set(j + 1, Operations<T>.Zero, cj);
                        }
                        else if (!Operations<T>.EqualTo(beta, Operations<T>.One))
                        {
                            Lapack.scal(j + 1, beta, cj);
                        }
                        l = 0;
                        while (l < k)
                        {
                            Array1D<T> a_l = a.Column(l);
                            Array1D<T> b_l = b.Column(l);
                            // Index l is skipped when both A[j,l] and B[j,l] are zero, since both
                            // added terms would then be zero.
                            if (!Operations<T>.EqualTo(a_j[l], Operations<T>.Zero)
                                || !Operations<T>.EqualTo(b_j[l], Operations<T>.Zero))
                            {
                                // t1 = alpha*B[j,l] scales column l of A and t2 = alpha*A[j,l]
                                // scales column l of B. So C[i,j] += alpha*(A[i,l]*B[j,l] +
                                // B[i,l]*A[j,l]), one term of A*B' + B*A'.
                                t1 = Operations<T>.Multiply(alpha, b_j[l]);
                                t2 = Operations<T>.Multiply(alpha, a_j[l]);
                                i = 0;
                                while (i <= j)
                                {
                                    // Example: n = 2, k = 1, alpha = 1, beta = 0, A = (1, 2)', B =
                                    // (3, 4)'. Then c00 = 6, c01 = 4 + 6 = 10 and c11 = 8 + 8 =
                                    // 16, the upper triangle of A*B' + B*A'.
                                    cj[i] =
                                        Operations<T>.Add(
                                            Operations<T>.Add(
                                                cj[i],
                                                Operations<T>.Multiply(a_l[i], t1)),
                                            Operations<T>.Multiply(b_l[i], t2));
                                    i++;
                                }
                            }
                            l++;
                        }
                        j++;
                    }
                }
                else
                {
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> cj = c.Column(j);
                        // The lower path uses the same row-j factors, but writes rows j to n-1 of
                        // column j.
                        ArraySlice<T> a_j = a.Row(j);
                        ArraySlice<T> b_j = b.Row(j);
                        if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                        {
                            Lapack.set(n - j, Operations<T>.Zero, cj.From(j));
                        }
                        else if (!Operations<T>.EqualTo(beta, Operations<T>.One))
                        {
                            Lapack.scal(n - j, beta, cj.From(j));
                        }
                        l = 0;
                        while (l < k)
                        {
                            Array1D<T> a_l = a.Column(l);
                            Array1D<T> b_l = b.Column(l);
                            if (!Operations<T>.EqualTo(a_j[l], Operations<T>.Zero)
                                || !Operations<T>.EqualTo(b_j[l], Operations<T>.Zero))
                            {
                                t1 = Operations<T>.Multiply(alpha, b_j[l]);
                                t2 = Operations<T>.Multiply(alpha, a_j[l]);
                                // Rows start at the diagonal, so only the lower triangle of C is
                                // written.
                                i = j;
                                while (i < n)
                                {
                                    cj[i] =
                                        Operations<T>.Add(
                                            Operations<T>.Add(
                                                cj[i],
                                                Operations<T>.Multiply(a_l[i], t1)),
                                            Operations<T>.Multiply(b_l[i], t2));
                                    i++;
                                }
                            }
                            l++;
                        }
                        j++;
                    }
                }
            }
            else
            {
                // Form C := alpha*A'*B + alpha*B'*A + beta*C.
                if (upper)
                {
                    // Transpose and ConjugateTranspose both reach this branch. Here A and B are
                    // k-by-n, and each entry of C comes from two dot products of columns.
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> a_j = a.Column(j);
                        Array1D<T> b_j = b.Column(j);
                        Array1D<T> c_j = c.Column(j);
                        i = 0;
                        while (i <= j)
                        {
                            // Column i of A is row i of A', so a_i[l] = A[l,i].
                            Array1D<T> a_i = a.Column(i);
                            Array1D<T> b_i = b.Column(i);
                            t1 = Operations<T>.Zero;
                            t2 = Operations<T>.Zero;
                            l = 0;
                            while (l < k)
                            {
                                // After the loop, t1 = sum over l of A[l,i]*B[l,j], which is
                                // (A'*B)[i,j], and t2 = (B'*A)[i,j].
                                t1 = Operations<T>.Add(t1, Operations<T>.Multiply(a_i[l], b_j[l]));
                                t2 = Operations<T>.Add(t2, Operations<T>.Multiply(b_i[l], a_j[l]));
                                l++;
                            }
                            // With beta zero, the old c_j[i] is not read and is overwritten by
                            // alpha*(t1 + t2) computed term by term.
                            if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                                c_j[i] = Operations<T>.Add(Operations<T>.Multiply(alpha, t1), Operations<T>.Multiply(alpha, t2));
                            else
                                c_j[i] =
                                    Operations<T>.Add(
                                        Operations<T>.Add(
                                            Operations<T>.Multiply(beta, c_j[i]),
                                            Operations<T>.Multiply(alpha, t1)),
                                        Operations<T>.Multiply(alpha, t2));
                            // Row indices stop at j, so only the upper triangle of C is computed.
                            i++;
                        }
                        j++;
                    }
                }
                else
                {
                    j = 0;
                    while (j < n)
                    {
                        Array1D<T> a_j = a.Column(j);
                        Array1D<T> b_j = b.Column(j);
                        Array1D<T> c_j = c.Column(j);
                        // The lower case starts each column at its diagonal, so each pair of
                        // columns i >= j is formed once.
                        i = j;
                        while (i < n)
                        {
                            Array1D<T> a_i = a.Column(i);
                            Array1D<T> b_i = b.Column(i);
                            t1 = Operations<T>.Zero;
                            t2 = Operations<T>.Zero;
                            l = 0;
                            while (l < k)
                            {
                                t1 = Operations<T>.Add(t1, Operations<T>.Multiply(a_i[l], b_j[l]));
                                t2 = Operations<T>.Add(t2, Operations<T>.Multiply(b_i[l], a_j[l]));
                                l++;
                            }
                            // As in the upper case, a zero beta overwrites the entry instead of
                            // scaling it.
                            if (Operations<T>.EqualTo(beta, Operations<T>.Zero))
                                c_j[i] = Operations<T>.Add(Operations<T>.Multiply(alpha, t1), Operations<T>.Multiply(alpha, t2));
                            else
                                c_j[i] =
                                    Operations<T>.Add(
                                        Operations<T>.Add(
                                            Operations<T>.Multiply(beta, c_j[i]),
                                            Operations<T>.Multiply(alpha, t1)),
                                        Operations<T>.Multiply(alpha, t2));
                            i++;
                        }
                        j++;
                    }
                }
            }
        }
    }
}
