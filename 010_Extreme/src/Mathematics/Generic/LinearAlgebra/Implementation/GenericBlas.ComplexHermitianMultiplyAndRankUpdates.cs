/*
 * Implements, generically over T, the complex Hermitian kernels: the matrix-vector product y :=
 * alpha*A*x + beta*y, the rank-1 and rank-2 updates of A, and the rank-2k update of C. Each method
 * first checks its arguments and passes a numbered error to Xerbla, then returns early on trivial
 * inputs, then walks the matrix one column at a time, touching only the triangle named by uplo.
 * Vectors are read through AsArray1D with their strides, and a negative stride starts from the far
 * end of the vector. The three update methods store only a real value in each diagonal entry they
 * write, so the stored triangle stays Hermitian. All scalar arithmetic goes through Operations and
 * BlasLevel1 because T is generic.
 */
#define INLINE_ATTRIBUTE

using System;
using Extreme.Collections;
using Extreme.Collections.Generic;
using Extreme.Numerics;
using Extreme.Parallel;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
{
    /// <summary>
    /// Class for computing Generic BLAS (Basic Linear Algebra Subprograms)
    /// routines.
    /// </summary>
    /// <typeparam name="T">The type of the matrix elements being supported.</typeparam> 
    public partial class GenericBlas<T> : Extreme.Mathematics.Implementation.LinearAlgebraOperations<T, Complex<T>>, Extreme.Mathematics.Implementation.ILinearAlgebraOperations<T>, Extreme.Mathematics.Implementation.ILinearAlgebraOperations<Complex<T>>, IImplementation, IParallelized

    {

        /// <summary>
        /// Performs the Hermitian matrix-vector operation y := alpha*A*x + beta*y,
        /// where alpha and beta are scalars, x and y are vectors and A is an
        /// n by n Hermitian matrix.
        /// </summary>
        /// <param name="uplo">Indicates which triangle of A is referenced.</param>
        /// <param name="n">The order of the matrix A.</param>
        /// <param name="alpha">The multiplier of A*x.</param>
        /// <param name="a">The Hermitian matrix.</param>
        /// <param name="x">The vector that is multiplied by A.</param>
        /// <param name="beta">The multiplier of y.</param>
        /// <param name="y">The vector that is overwritten by the result.</param>
        public override void HermitianMultiplyAndAddInPlace(MatrixTriangle uplo, int n, Complex<T> alpha,
            Array2D<Complex<T>> a,
            ArraySlice<Complex<T>> x,
            Complex<T> beta,
            ArraySlice<Complex<T>> y)
        {
            // temp1 holds alpha*x[j] and is scattered down the stored part of column j. temp2
            // gathers conj(A[i,j])*x[i] over that same part, which supplies row j of the triangle
            // that is not stored.
            Complex<T> temp1 = Complex<T>.Zero;
            Complex<T> temp2 = Complex<T>.Zero;
            int i = 0;
            int info = 0;
            int ix = 0;
            int iy = 0;
            int j = 0;
            int jx = 0;
            int jy = 0;
            int kx = 0;
            int ky = 0;
            int lda = a.LeadingDimension;

            // The loops index the underlying arrays with explicit offsets, starting from kx-1 or
            // ky-1 and stepping by incx or incy. This lets one code path serve positive and
            // negative strides.
            Array1D<Complex<T>> xArray = x.AsArray1D();
            int incx = x.Stride;
            Array1D<Complex<T>> yArray = y.AsArray1D();
            int incy = y.Stride;

            // Test the input parameters.
            info = 0;
            // info is set to the position of the first bad argument in the standard BLAS calling
            // sequence, so that Xerbla can report it together with the routine name.
            if ((uplo != MatrixTriangle.Upper) && (uplo != MatrixTriangle.Lower))
                info = 1;
            else if (n < 0)
                info = 2;
            else if (lda < Math.Max(1, n))
                info = 5;
            else if (incx == 0)
                info = 7;
            else if (incy == 0)
                info = 10;

            // If Xerbla returns, the method exits here and y is left untouched.
            if (info != 0)
            {
                Xerbla("ZHEMV ", info);
                return;
            }

            // Quick return if possible.
            if ((n == 0) || (object.Equals(alpha, Complex<T>.Zero) && object.Equals(beta, Complex<T>.One)))
                return;

            // Set up the start points in X and Y.
            if (incx > 0)
                kx = 1;
            else
                kx = 1 - (n - 1) * incx;
            // Start indices are 1-based. With a negative stride the walk begins at the far end.
            // For example, n = 4 and incy = -2 give ky = 1 - 3*(-2) = 7, so iy starts at 6 and
            // then visits 4, 2 and 0. The same rule sets kx above.
            if (incy > 0)
                ky = 1;
            else
                ky = 1 - (n - 1) * incy;

            // First form y := beta*y.
            if (!object.Equals(beta, Complex<T>.One))
            {
                // With a unit stride the whole slice is scaled in one BlasLevel1 call. A zero beta
                // scales by zero.
                if (incy == 1)
                {
                    if (object.Equals(beta, Complex<T>.Zero))
                    {
                        BlasLevel1<Complex<T>>.Scale(n, Complex<T>.Zero, y);
                        i = n;
                    }
                    else
                    {
                        BlasLevel1<T>.Scale(n, beta, y);
                        i = n;
                    }
                }
                else
                {
                    iy = ky - 1;
                    // When beta is zero, y is overwritten with zeros and its old values are never
                    // multiplied in.
                    if (object.Equals(beta, Complex<T>.Zero))
                    {
                        for (i = 0; i < n; i++)
                        {
                            yArray[iy] = Complex<T>.Zero;
                            iy += incy;
                        }
                    }
                    else
                    {
                        for (i = 0; i < n; i++)
                        {
                            yArray[iy] = Operations<Complex<T>>.Multiply(beta, yArray[iy]);
                            iy += incy;
                        }
                    }
                }
            }

            // This test comes after y := beta*y, so when alpha is zero the beta scaling has still
            // been applied before the method returns.
            if (object.Equals(alpha, Complex<T>.Zero))
                return;

            if (uplo == MatrixTriangle.Upper)
            {
                // Form y when A is stored in the upper triangle.
                if (incx == 1 && incy == 1)
                {
                    // Worked example for n = 2, upper triangle. For j = 0: y0 += alpha*x0*Re(A00).
                    // For j = 1: y0 += alpha*x1*A01, then temp2 = conj(A01)*x0, and finally y1 +=
                    // alpha*x1*Re(A11) + alpha*temp2.
                    for (j = 0; j < n; j++)
                    {
                        var ajColumn = a.Column(j);
                        temp1 = Operations<Complex<T>>.Multiply(alpha, xArray[j]);
                        temp2 = Complex<T>.Zero;
                        for (i = 0; i < j; i++)
                        {
                            // Scatter step: adds column j times alpha*x[j] into rows above the
                            // diagonal.
                            yArray[i] = Operations<Complex<T>>.Add(yArray[i], Operations<Complex<T>>.Multiply(temp1, ajColumn[i]));
                            // Gather step: accumulates the conjugated element, that is the
                            // mirrored entry A[j,i] = conj(A[i,j]), which is not stored.
                            temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(ajColumn[i], xArray[i]));
                        }
                        // Only the real part of the diagonal entry is used, so any imaginary part
                        // stored there is ignored. temp2 is added only now, because it is complete
                        // only after the loop over i < j.
                        yArray[j] = Operations<Complex<T>>.Add(
                            Operations<Complex<T>>.Add(yArray[j], Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[j, j].Re)),
                            Operations<Complex<T>>.Multiply(alpha, temp2));
                    }
                    return;
                }

                // jx and jy follow x[j] and y[j] from column to column, while ix and iy are reset
                // for each column because the inner loop starts again at row 0.
                jx = kx - 1;
                jy = ky - 1;
                for (j = 0; j < n; j++)
                {
                    var ajColumn = a.Column(j);
                    temp1 = Operations<Complex<T>>.Multiply(alpha, xArray[jx]);
                    temp2 = Complex<T>.Zero;
                    ix = kx - 1;
                    iy = ky - 1;
                    for (i = 0; i < j; i++)
                    {
                        yArray[iy] = Operations<Complex<T>>.Add(yArray[iy], Operations<Complex<T>>.Multiply(temp1, ajColumn[i]));
                        temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(ajColumn[i], xArray[ix]));
                        ix += incx;
                        iy += incy;
                    }
                    yArray[jy] = Operations<Complex<T>>.Add(
                        Operations<Complex<T>>.Add(yArray[jy], Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[j, j].Re)),
                        Operations<Complex<T>>.Multiply(alpha, temp2));
                    jx += incx;
                    jy += incy;
                }
                return;
            }

            // Form y when A is stored in the lower triangle.
            if (incx == 1 && incy == 1)
            {
                // In the lower triangle the diagonal term is added first. The loop then covers
                // rows below j, and temp2 gathers row j of the unstored upper part.
                for (j = 0; j < n; j++)
                {
                    var ajColumn = a.Column(j);
                    temp1 = Operations<Complex<T>>.Multiply(alpha, xArray[j]);
                    temp2 = Complex<T>.Zero;
                    yArray[j] = Operations<Complex<T>>.Add(yArray[j], Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[j, j].Re));
                    for (i = j + 1; i < n; i++)
                    {
                        yArray[i] = Operations<Complex<T>>.Add(yArray[i], Operations<Complex<T>>.Multiply(temp1, ajColumn[i]));
                        temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(ajColumn[i], xArray[i]));
                    }
                    // The gathered sum is added to y[j] only after all rows below j have been
                    // visited.
                    yArray[j] = Operations<Complex<T>>.Add(yArray[j], Operations<Complex<T>>.Multiply(alpha, temp2));
                }
                return;
            }

            jx = kx - 1;
            jy = ky - 1;
            for (j = 0; j < n; j++)
            {
                var ajColumn = a.Column(j);
                temp1 = Operations<Complex<T>>.Multiply(alpha, xArray[jx]);
                temp2 = Complex<T>.Zero;
                yArray[jy] = Operations<Complex<T>>.Add(yArray[jy], Operations<Complex<T>>.Multiply(temp1, (Complex<T>)a[j, j].Re));
                // ix and iy start at element j and are advanced before they are used, so the first
                // pair touched belongs to row j+1.
                ix = jx;
                iy = jy;
                for (i = j + 1; i < n; i++)
                {
                    ix += incx;
                    iy += incy;
                    yArray[iy] = Operations<Complex<T>>.Add(yArray[iy], Operations<Complex<T>>.Multiply(temp1, ajColumn[i]));
                    temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(ajColumn[i], xArray[ix]));
                }
                // Adds the finished row-j sum from the unstored upper triangle, then moves jx and
                // jy on to the next column.
                yArray[jy] = Operations<Complex<T>>.Add(yArray[jy], Operations<Complex<T>>.Multiply(alpha, temp2));
                jx += incx;
                jy += incy;
            }
        }



        #region HERR2

        /// <summary>
        /// Performs the Hermitian rank-1 update of matrix A:
        /// 
        /// A := alpha*x*conjg( x' ) + A.
        /// 
        /// </summary>
        /// <param name="uplo">Indicates which triangle of A is updated.</param>
        /// <param name="n">The order of the matrix A.</param>
        /// <param name="x">The vector that defines the update.</param>
        /// <param name="a">The Hermitian matrix being updated.</param>
        /// <param name="alpha">The multiplier of x.</param>
        public override void HermitianRankUpdate(MatrixTriangle uplo, int n, T alpha, 
            ArraySlice<Complex<T>> x, 
            Array2D<Complex<T>> a)
        {
            // temp is alpha*conj(x[j]). Multiplying x by it gives column j of alpha*x*x^H.
            Complex<T> temp;
            int j = 0;
            int jx = 0;
            int kx = 0;
            int info = 0;

            Array1D<Complex<T>> xArray = x.AsArray1D();
            int incx = x.Stride;
            int lda = a.LeadingDimension;

            int i;
            int k;

            // Test the input parameters.

            info = 0;
            // Error positions follow the rank-1 calling sequence, so incx is reported as 5 and lda
            // as 7.
            if ((uplo != MatrixTriangle.Upper)
                && (uplo != MatrixTriangle.Lower))
                info = 1;
            else if (n < 0)
                info = 2;
            else if (incx == 0)
                info = 5;
            else if (lda < Math.Max(1, n))
                info = 7;

            // The matrix is left unchanged when the arguments are rejected.
            if (info != 0)
            {
                Xerbla("ZHER  ", info);
                return;
            }

            // Quick return if possible.

            bool upper = uplo == MatrixTriangle.Upper;

            // alpha is real here, so it is compared with the real part of complex zero. The quick
            // return leaves A completely untouched, including any imaginary parts on the diagonal.
            if (n == 0.0 || object.Equals(alpha, Complex<T>.Zero.Re))
                return;

            // Set the start point in x if the increment is not unity.
            if (incx <= 0)
                kx = 1 - (n - 1) * incx;
            else if (incx != 1)
                kx = 1;

            // Start the operations.

            if (upper)
            {
                // With a unit stride, AddProduct adds temp times the first j entries of x to rows
                // 0..j-1 of column j. These are the entries above the diagonal.
                if (incx == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        var ajColumn = a.Column(j);
                        // Columns where x[j] is zero get no update, but their diagonal entry still
                        // has its imaginary part cleared in the else branch.
                        if (!object.Equals(xArray[j], Complex<T>.Zero))
                        {
                            temp = Operations<Complex<T>>.Multiply((Complex<T>)alpha, Complex<T>.Conjugate(xArray[j]));
                            BlasLevel1<Complex<T>>.AddProduct(j, (ArraySlice<Complex<T>>)ajColumn, temp, x);
                            i = j;
                            // x[j]*temp equals alpha*|x[j]|^2, which is real. For example, alpha =
                            // 2 and x[j] = 1+i give temp = 2-2i and x[j]*temp = 4. Only the real
                            // part is added to the diagonal.
                            a[j, j] = new Complex<T>(Operations<T>.Add(a[j, j].Re, Operations<Complex<T>>.Multiply(xArray[j], temp).Re));
                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);
                    }
                }
                else
                {
                    // incx was already checked to be nonzero, so kx was set either for a negative
                    // stride (for example n = 3 and incx = -1 give kx = 3, so jx runs 2, 1, 0) or
                    // to 1 for a stride above one. jx converts this to a 0-based index.
                    jx = kx - 1;
                    for (j = 0; j < n; jx += incx, j++)
                    {
                        var ajColumn = a.Column(j);
                        if (!object.Equals(xArray[jx], Complex<T>.Zero))
                        {
                            temp = Operations<Complex<T>>.Multiply((Complex<T>)alpha, Complex<T>.Conjugate(xArray[jx]));
                            // For the upper triangle, ix is reset to the first element of x for
                            // each column because rows start again at 0.
                            var ix = kx - 1;
                            for (i = 0; i < j; i++)
                            {
                                ajColumn[i] = Operations<Complex<T>>.Add(ajColumn[i], Operations<Complex<T>>.Multiply(xArray[ix], temp));
                                ix += incx;
                            }

                            a[j, j] = new Complex<T>(Operations<T>.Add(a[j, j].Re, Operations<Complex<T>>.Multiply(xArray[jx], temp).Re));
                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);

                    }
                }
            }
            else
            {
                // In the lower triangle the diagonal is updated first. The rows below it are then
                // updated from the part of x after element j.
                if (incx == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        var ajColumn = a.Column(j);
                        if (!object.Equals(xArray[j], Complex<T>.Zero))
                        {

                            temp = Operations<Complex<T>>.Multiply((Complex<T>)alpha, Complex<T>.Conjugate(xArray[j]));
                            a[j, j] = new Complex<T>(Operations<T>.Add(a[j, j].Re, Operations<Complex<T>>.Multiply(temp, xArray[j]).Re));

                            // Covers n-j-1 entries, so for the last column (j = n-1) the count is
                            // zero and only the diagonal changes.
                            BlasLevel1<T>.AddProduct(n - j - 1, (ArraySlice<Complex<T>>)ajColumn.From(j + 1), temp, x.From(j + 1));

                            i = n;
                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);

                    }
                }
                else
                {
                    jx = kx - 1;
                    for (j = 0; j < n; jx += incx, j++)
                    {
                        var ajColumn = a.Column(j);
                        if (!object.Equals(xArray[jx], Complex<T>.Zero))
                        {

                            temp = Operations<Complex<T>>.Multiply((Complex<T>)alpha, Complex<T>.Conjugate(xArray[jx]));

                            a[j, j] = new Complex<T>(Operations<T>.Add(a[j, j].Re, Operations<Complex<T>>.Multiply(temp, xArray[jx]).Re));

                            // ix starts at jx and is advanced before each use, so row j+1 is
                            // paired with the next element of x in stride order.
                            var ix = jx;
                            k = j + 1;
                            for (i = k; i < n; i++)
                            {
                                ix += incx;
                                ajColumn[i] = Operations<Complex<T>>.Add(ajColumn[i], Operations<Complex<T>>.Multiply(xArray[ix], temp));
                            }
                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);

                    }
                }
            }

        }


        /// <summary>
        /// Performs the Hermitian rank 2 update of matrix A:
        /// 
        /// A := alpha*x*conjg( y' ) + conjg( alpha )*y*conjg( x' ) + A.
        /// 
        /// </summary>
        /// <param name="a">The Hermitian matrix on which values are to be updated.</param>
        /// <param name="uplo">Indicates which triangle of A is updated.</param>
        /// <param name="n">The number of columns in both x and y.</param>
        /// <param name="alpha">The multiplier of x.</param>
        /// <param name="x">The vector which remains unchanged when A is conjugate
        /// transposed.</param>
        /// <param name="y">The vector which remains unchanged when A is not
        /// conjugate transposed.</param>
        public override void HermitianRankUpdate(MatrixTriangle uplo, int n, Complex<T> alpha,
            ArraySlice<Complex<T>> x, 
            ArraySlice<Complex<T>> y, 
                Array2D<Complex<T>> a)
        {
            // temp1 = alpha*conj(y[j]) and temp2 = conj(alpha*x[j]). This makes each update A[i,j]
            // += x[i]*temp1 + y[i]*temp2, which is alpha*x[i]*conj(y[j]) +
            // conj(alpha)*y[i]*conj(x[j]).
            Complex<T> temp1;
            Complex<T> temp2;
            int j = 0;
            int jx = 0;
            int jy = 0;
            int kx = 0;
            int ky = 0;
            int info = 0;

            Array1D<Complex<T>> xArray = x.AsArray1D();
            int incx = x.Stride;
            Array1D<Complex<T>> yArray = y.AsArray1D();
            int incy = y.Stride;
            int lda = a.LeadingDimension;

            int i, ix, iy;


            // Test the input parameters.
            info = 0;
            // Error positions follow the rank-2 calling sequence: incx is 5, incy is 7 and lda is
            // 9.
            if ((uplo != MatrixTriangle.Upper) && (uplo != MatrixTriangle.Lower))
                info = 1;
            else if (n < 0)
                info = 2;
            else if (incx == 0)
                info = 5;
            else if (incy == 0)
                info = 7;
            else if (lda < Math.Max(1, n))
                info = 9;

            if (info != 0)
            {
                Xerbla("ZHER2 ", info);
                return;
            }

            // Quick return if possible.
            if ((n == 0) || object.Equals(alpha, Complex<T>.Zero))
                return;

            // upper selects which triangle of A is read and written. The other triangle is never
            // touched.
            bool upper = uplo == MatrixTriangle.Upper;

            // Set up the start points in X and Y if the increments are not both unity.
            if ((incx != 1) || (incy != 1))
            {
                // Start indices are needed only when a stride is not one. In the unit-stride
                // branches jx and jy stay 0 and are not used, because those branches index by j
                // directly.
                if (incx > 0)
                    kx = 1;
                else
                    kx = 1 - (n - 1) * incx;
                if (incy > 0)
                    ky = 1;
                else
                    ky = 1 - (n - 1) * incy;
                jx = kx - 1;
                jy = ky - 1;
            }

            // Start the operations. In this version the elements of A are accessed
            // sequentially with one pass through A.

            if (upper)
            {
                if (incx == 1 && incy == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        var ajColumn = a.Column(j);

                        // A column is skipped only when both x[j] and y[j] are zero. The diagonal
                        // still has its imaginary part cleared in that case.
                        if (!object.Equals(xArray[j], Complex<T>.Zero) || !object.Equals(yArray[j], Complex<T>.Zero))
                        {
                            temp1 = Operations<Complex<T>>.ConjugateMultiply(yArray[j], alpha);
                            temp2 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply(alpha, xArray[j]));
                            for (i = 0; i < j; i++)
                            {
                                ajColumn[i] = Operations<Complex<T>>.Add(
                                    Operations<Complex<T>>.Add(ajColumn[i], Operations<Complex<T>>.Multiply(xArray[i], temp1)),
                                    Operations<Complex<T>>.Multiply(yArray[i], temp2));
                            }
                            // x[j]*temp1 + y[j]*temp2 is a number plus its own conjugate, so it is
                            // real. For example, alpha = 1, x[j] = 1 and y[j] = i give -i + i = 0.
                            a[j, j] = new Complex<T>(Operations<T>.Add(a[j, j].Re,
                                Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(xArray[j], temp1), Operations<Complex<T>>.Multiply(yArray[j], temp2)).Re));
                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);

                    }
                }
                else
                {
                    // The loop header moves jx and jy forward together with j, so they always
                    // point at x[j] and y[j].
                    for (j = 0; j < n; jx += incx, jy += incy, j++)
                    {
                        var ajColumn = a.Column(j);
                        if (!object.Equals(xArray[jx], Complex<T>.Zero) || !object.Equals(yArray[jy], Complex<T>.Zero))
                        {
                            temp1 = Operations<Complex<T>>.ConjugateMultiply(yArray[jy], alpha);
                            temp2 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply(alpha, xArray[jx]));
                            // Both ix and iy are reset to the first stored elements for each
                            // column, because the rows above the diagonal start at 0.
                            ix = kx - 1;
                            iy = ky - 1;
                            for (i = 0; i < j; i++)
                            {
                                ajColumn[i] = Operations<Complex<T>>.Add(
                                    Operations<Complex<T>>.Add(ajColumn[i], Operations<Complex<T>>.Multiply(xArray[ix], temp1)),
                                    Operations<Complex<T>>.Multiply(yArray[iy], temp2));
                                ix += incx;
                                iy += incy;
                            }
                            a[j, j] = new Complex<T>(Operations<T>.Add(a[j, j].Re,
                                Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(xArray[jx], temp1), Operations<Complex<T>>.Multiply(yArray[jy], temp2)).Re));
                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);

                    }
                }
            }
            else
            {

                if (incx == 1 && incy == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        var ajColumn = a.Column(j);
                        if (!object.Equals(xArray[j], Complex<T>.Zero) || !object.Equals(yArray[j], Complex<T>.Zero))
                        {
                            temp1 = Operations<Complex<T>>.ConjugateMultiply(yArray[j], alpha);
                            temp2 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply(alpha, xArray[j]));
                            // The diagonal is updated before the rows below it. Only the real part
                            // of the combined term is kept.
                            a[j, j] =
                                new Complex<T>(Operations<T>.Add(a[j, j].Re,
                                               Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(xArray[j], temp1), Operations<Complex<T>>.Multiply(yArray[j], temp2)).Re));
                            for (i = j + 1; i < n; i++)
                            {
                                ajColumn[i] = Operations<Complex<T>>.Add(
                                    Operations<Complex<T>>.Add(ajColumn[i], Operations<Complex<T>>.Multiply(xArray[i], temp1)),
                                    Operations<Complex<T>>.Multiply(yArray[i], temp2));
                            }
                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);
                    }
                }
                else
                {

                    for (j = 0; j < n; jx += incx, jy += incy, j++)
                    {
                        var ajColumn = a.Column(j);
                        if (!object.Equals(xArray[jx], Complex<T>.Zero) || !object.Equals(yArray[jy], Complex<T>.Zero))
                        {
                            temp1 = Operations<Complex<T>>.ConjugateMultiply(yArray[jy], alpha);
                            temp2 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply(alpha, xArray[jx]));
                            a[j, j] =
                                new Complex<T>(Operations<T>.Add(a[j, j].Re,
                                               Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(xArray[jx], temp1), Operations<Complex<T>>.Multiply(yArray[jy], temp2)).Re));
                            // ix and iy start at element j and are advanced before use, so the
                            // loop pairs rows j+1..n-1 with the following elements of x and y.
                            ix = jx;
                            iy = jy;
                            for (i = j + 1; i < n; i++)
                            {
                                ix += incx;
                                iy += incy;
                                ajColumn[i] = Operations<Complex<T>>.Add(
                                    Operations<Complex<T>>.Add(ajColumn[i], Operations<Complex<T>>.Multiply(xArray[ix], temp1)),
                                    Operations<Complex<T>>.Multiply(yArray[iy], temp2));
                            }
                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);
                    }

                }
            }
        }

        /// <summary>
        /// Performs the Hermitian rank-2k operation
        /// C := alpha*A*conjg( B' ) + conjg( alpha )*B*conjg( A' ) + beta*C or
        /// C := alpha*conjg( A' )*B + conjg( alpha )*conjg( B' )*A + beta*C,
        /// where alpha is a complex scalar, beta is a real scalar,
        /// C is an n by n Hermitian matrix and A and B are n by k matrices in the 
        /// first case and k by n matrices in the second case.
        /// </summary>
        /// <param name="uplo">Specifies which triangle of C is referenced and
        /// whether entries in the lower or upper triangle are overwritten.</param>
        /// <param name="n">The order of the matrix to be updated.</param>
        /// <param name="k">The inner dimension of matrices A and B.</param>
        /// <param name="alpha">The multiplier of A*B'.</param>
        /// <param name="trans">Indicates whether A is used directly or its transpose.</param>
        /// <param name="a">A reference to the left-hand matrix.</param>
        /// <param name="beta">The multiplier of C.</param>
        /// <param name="c">A reference to the matrix being modified.</param>
        /// <param name="b">A reference to the right-hand matrix.</param>
        public override void HermitianRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, T beta, Array2D<Complex<T>> c)
        {
            // Without transposition, temp1 and temp2 are per-column multipliers for A and B. With
            // ConjugateTranspose they instead accumulate the two dot products that make up each
            // entry of C.
            Complex<T> temp1 = Complex<T>.Zero;
            Complex<T> temp2 = Complex<T>.Zero;
            int i = 0;
            int j = 0;
            int l = 0;
            int info = 0;
            int nrowa = 0;
            bool upper = false;

            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;

            // nrowa is the stored row count of A and B: n when they are n by k, and k when they
            // are k by n. The leading dimensions are checked against it.
            if (trans == TransposeOperation.None)
                nrowa = n;
            else
                nrowa = k;

            upper = uplo == MatrixTriangle.Upper;

            // Test the input parameters.
            info = 0;
            // The only operations accepted are None and ConjugateTranspose. Error positions follow
            // the rank-2k calling sequence.
            if ((uplo != MatrixTriangle.Upper) && (uplo != MatrixTriangle.Lower))
                info = 1;
            else if (trans != TransposeOperation.None && trans != TransposeOperation.ConjugateTranspose)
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

            // C is left unchanged when the arguments are rejected.
            if (info != 0)
            {
                Xerbla("ZHER2K", info);
                return;
            }

            // Quick return if possible.

            if ((n == 0) || ((object.Equals(alpha, Complex<T>.Zero) || (k == 0)) && object.Equals(beta, Operations<Complex<T>>.One)))
                return;
            
            // And when alpha = 0.0.
            if (object.Equals(alpha, Complex<T>.Zero))
            {
                // When alpha is zero the result is just C := beta*C on the stored triangle.
                // Diagonal entries are rebuilt from their real part scaled by beta.
                if (upper)
                {
                    if (object.Equals(beta, Complex<T>.Zero.Re))
                        for (j = 0; j < n; j++)
                        {
                            var cColumn = c.Column(j);
                            // Zeroes rows 0..j of column j, which is the diagonal plus everything
                            // above it.
                            BlasLevel1<Complex<T>>.Scale(j + 1, Complex<T>.Zero, cColumn);
                            i = j + 1;
                        }
                    else
                        for (j = 0; j < n; j++)
                        {
                            var cColumn = c.Column(j);
                            // Scales only the j entries above the diagonal. The diagonal is
                            // handled on the next line from its real part, so any imaginary part
                            // is dropped.
                            BlasLevel1<T>.Scale(j, (Complex<T>)beta, (ArraySlice<Complex<T>>)cColumn);
                            i = j;
                            c[j, j] = new Complex<T>(Operations<T>.Multiply(beta, c[j, j].Re));
                        }
                }
                else
                {
                    if (object.Equals(beta, Complex<T>.Zero.Re))
                        for (j = 0; j < n; j++)
                        {
                            var cColumn = c.Column(j);

                            // Zeroes the n-j entries from the diagonal downward in column j.
                            BlasLevel1<Complex<T>>.Scale(n - j, Complex<T>.Zero, cColumn.From(j));
                            i = n;
                        }
                    else
                        for (j = 0; j < n; j++)
                        {
                            var cColumn = c.Column(j);
                            // The diagonal keeps only beta times its real part. The n-j-1 entries
                            // below it are then scaled by beta.
                            c[j, j] = new Complex<T>(Operations<T>.Multiply(beta, c[j, j].Re));

                            BlasLevel1<T>.Scale(n - j - 1, (Complex<T>)beta, (ArraySlice<Complex<T>>)cColumn.From(j + 1));
                            i = n;
                        }
                }
                return;
            }

            // Start the operations.

            if (trans == TransposeOperation.None)
            {
                // Column j of C is first scaled by beta. Then, for each l, column l of A and of B
                // is added into the rows above the diagonal. aRow and bRow supply A[j,l] and
                // B[j,l], the elements that set the multipliers.
                if (upper)
                {
                    // Form C := alpha*A*B' + conjg( alpha )*B*A' +C.
                    for (j = 0; j < n; j++)
                    {
                        var cColumn = c.Column(j);
                        var aRow = a.Row(j);
                        var bRow = b.Row(j);

                        // In-place scaling for efficiency
                        if (object.Equals(beta, Complex<T>.Zero.Re))
                        {
                            // A zero beta clears rows 0..j outright, so the old contents of C are
                            // not multiplied in.
                            BlasLevel1<Complex<T>>.Scale(j + 1, Complex<T>.Zero, cColumn);
                            i = j + 1;
                        }
                        else if (!object.Equals(beta, Operations<Complex<T>>.One))
                        {
                            // A beta other than 0 or 1 scales the entries above the diagonal and
                            // keeps only beta times the real part of the diagonal.
                            BlasLevel1<T>.Scale(j, (Complex<T>)beta, (ArraySlice<Complex<T>>)cColumn);
                            i = j;
                            c[j, j] = new Complex<T>(Operations<T>.Multiply(beta, c[j, j].Re));
                        }
                        else
                            c[j, j] = new Complex<T>(c[j, j].Re);


                        // For each l, temp1 = alpha*conj(B[j,l]) and temp2 = conj(alpha*A[j,l]).
                        // Summed over l, the updates give alpha*(A*B^H)[i,j] +
                        // conj(alpha)*(B*A^H)[i,j].
                        for (l = 0; l < k; l++)
                        {
                            var arowelement = aRow[l];
                            var browelement = bRow[l];
                            // Skips an l only when both A[j,l] and B[j,l] are zero, since then
                            // both terms vanish.
                            if (!object.Equals(arowelement, Complex<T>.Zero) || !object.Equals(browelement, Complex<T>.Zero))
                            {
                                var aColumn = a.Column(l);
                                var bColumn = b.Column(l);
                                temp1 = Operations<Complex<T>>.ConjugateMultiply(browelement, alpha);
                                temp2 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply(alpha, arowelement));

                                for (i = 0; i < j; i++)
                                {
                                    cColumn[i] =
                                        Operations<Complex<T>>.Add(
                                        Operations<Complex<T>>.Add(cColumn[i],
                                        Operations<Complex<T>>.Multiply(aColumn[i], temp1)),
                                        Operations<Complex<T>>.Multiply(bColumn[i], temp2));
                                }
                                // The diagonal term A[j,l]*temp1 + B[j,l]*temp2 equals
                                // 2*Re(alpha*A[j,l]*conj(B[j,l])). Only its real part is added to
                                // the running real value of C[j,j].
                                c[j, j] = new Complex<T>(Operations<T>.Add(cColumn[j].Re,
                                    Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(arowelement, temp1), Operations<Complex<T>>.Multiply(browelement, temp2)).Re));
                            }
                        }

                    }
                }
                else
                {
                    // Form C := alpha*A*B' + conjg( alpha )*B*A' +C.
                    for (j = 0; j < n; j++)
                    {
                        var cColumn = c.Column(j);
                        var aRow = a.Row(j);
                        var bRow = b.Row(j);
                        // Same scaling as in the upper case, applied instead to the diagonal and
                        // the rows below it.
                        if (object.Equals(beta, Complex<T>.Zero.Re))
                        {
                            BlasLevel1<Complex<T>>.Scale(n - j, Complex<T>.Zero, cColumn.From(j));
                            i = n;
                        }
                        else if (!object.Equals(beta, Operations<Complex<T>>.One))
                        {
                            BlasLevel1<T>.Scale(n - j - 1, (Complex<T>)beta, (ArraySlice<Complex<T>>)cColumn.From(j + 1));
                            i = n;
                            c[j, j] = new Complex<T>(Operations<T>.Multiply(beta, c[j, j].Re));
                        }
                        else
                            c[j, j] = new Complex<T>(c[j, j].Re);

                        for (l = 0; l < k; l++)
                        {
                            var arowelement = aRow[l];
                            var browelement = bRow[l];
                            if (!object.Equals(arowelement, Complex<T>.Zero) || !object.Equals(browelement, Complex<T>.Zero))
                            {
                                var aColumn = a.Column(l);
                                var bColumn = b.Column(l);
                                temp1 = Operations<Complex<T>>.ConjugateMultiply(browelement, alpha);
                                temp2 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply(alpha, arowelement));

                                // For the lower triangle only rows below the diagonal take the
                                // off-diagonal update.
                                for (i = j + 1; i < n; i++)
                                {
                                    cColumn[i] =
                                        Operations<Complex<T>>.Add(
                                        Operations<Complex<T>>.Add(cColumn[i],
                                        Operations<Complex<T>>.Multiply(aColumn[i], temp1)),
                                        Operations<Complex<T>>.Multiply(bColumn[i], temp2));
                                }

                                // The diagonal accumulates its real part once for each l, the same
                                // way as in the upper case.
                                c[j, j] = new Complex<T>(Operations<T>.Add(cColumn[j].Re,
                                    Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(arowelement, temp1), Operations<Complex<T>>.Multiply(browelement, temp2)).Re));
                            }
                        }

                    }
                }
            }
            else
            {
                // Form C := alpha*A'*B + conjg( alpha )*B'*A + C.
                if (upper)
                {
                    // Each stored entry C[i,j] with i <= j is computed directly as dot products
                    // down columns i and j of A and B, each of length k. No separate scaling pass
                    // is needed.
                    for (j = 0; j < n; j++)
                    {
                        var bj = b.Column(j);
                        var aj = a.Column(j);
                        var cj = c.Column(j);
                        for (i = 0; i <= j; i++)
                        {
                            var ai = a.Column(i);
                            var bi = b.Column(i);
                            temp1 = Complex<T>.Zero;
                            temp2 = Complex<T>.Zero;
                            for (l = 0; l < k; l++)
                            {
                                // temp1 collects conj(A[l,i])*B[l,j], which is (A^H*B)[i,j]. temp2
                                // collects conj(B[l,i])*A[l,j], which is (B^H*A)[i,j].
                                temp1 = Operations<Complex<T>>.Add(temp1, Operations<Complex<T>>.ConjugateMultiply(ai[l], bj[l]));
                                temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(bi[l], aj[l]));
                            }
                            // On the diagonal, alpha*temp1 + conj(alpha)*temp2 is real in exact
                            // arithmetic, and only its real part is stored.
                            if (i == j)
                            {
                                // When beta is zero the old value of C is not read, so whatever it
                                // held does not enter the result.
                                if (object.Equals(beta, Complex<T>.Zero.Re))
                                    cj[j] = new Complex<T>(Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp1), Operations<Complex<T>>.ConjugateMultiply(alpha, temp2)).Re);
                                else
                                    cj[j] = new Complex<T>(Operations<T>.Add(Operations<T>.Multiply(beta, cj[j].Re),
                                        Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp1), Operations<Complex<T>>.ConjugateMultiply(alpha, temp2)).Re));
                            }
                            else
                            {
                                // Off-diagonal entries take beta*C[i,j] + alpha*temp1 +
                                // conj(alpha)*temp2. Here beta is widened to a complex value for
                                // the multiplication.
                                if (object.Equals(beta, Complex<T>.Zero.Re))
                                    cj[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp1), Operations<Complex<T>>.ConjugateMultiply(alpha, temp2));
                                else
                                    cj[i] = Operations<Complex<T>>.Add(
                                        Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply((Complex<T>)beta, cj[i]), Operations<Complex<T>>.Multiply(alpha, temp1)),
                                        Operations<Complex<T>>.ConjugateMultiply(alpha, temp2));
                            }
                        }
                    }
                }
                else
                {
                    // The lower-triangle version computes C[i,j] for i from j to n-1, using the
                    // same two dot products and the same beta handling as the upper version.
                    for (j = 0; j < n; j++)
                    {
                        var bj = b.Column(j);
                        var aj = a.Column(j);
                        var cj = c.Column(j);
                        for (i = j; i < n; i++)
                        {
                            var ai = a.Column(i);
                            var bi = b.Column(i);
                            temp1 = Complex<T>.Zero;
                            temp2 = Complex<T>.Zero;
                            for (l = 0; l < k; l++)
                            {
                                temp1 = Operations<Complex<T>>.Add(temp1, Operations<Complex<T>>.ConjugateMultiply(ai[l], bj[l]));
                                temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.ConjugateMultiply(bi[l], aj[l]));
                            }
                            // The diagonal again keeps only the real part, scaled by beta unless
                            // beta is zero.
                            if (i == j)
                            {
                                if (object.Equals(beta, Complex<T>.Zero.Re))
                                    cj[j] = new Complex<T>(Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp1), Operations<Complex<T>>.ConjugateMultiply(alpha, temp2)).Re);
                                else
                                    cj[j] = new Complex<T>(Operations<T>.Add(Operations<T>.Multiply(beta, cj[j].Re),
                                        Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp1), Operations<Complex<T>>.ConjugateMultiply(alpha, temp2)).Re));
                            }
                            else
                            {
                                if (object.Equals(beta, Complex<T>.Zero.Re))
                                    cj[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp1), Operations<Complex<T>>.ConjugateMultiply(alpha, temp2));
                                else
                                    cj[i] = Operations<Complex<T>>.Add(
                                        Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply((Complex<T>)beta, cj[i]), Operations<Complex<T>>.Multiply(alpha, temp1)),
                                        Operations<Complex<T>>.ConjugateMultiply(alpha, temp2));
                            }
                        }
                    }
                }
            }
        }

        #endregion

    }

}
