/*
 * Implements BLAS-style operations on complex vectors and matrices whose components have a generic
 * type T; element arithmetic goes through Operations<T> and Operations<Complex<T>>. Each routine
 * takes an element count and ArraySlice or Array2D arguments, and reads the underlying Array1D,
 * stride or leading dimension from them. Vector routines branch into a unit-stride path, which
 * often delegates to ZJ, and a general-stride path that walks array offsets directly. The band
 * matrix-vector and matrix-matrix routines first validate their arguments into an info code, hand
 * any failure to WH and return. Only then do they apply quick returns and beta scaling before
 * accumulating alpha times the product.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Implementation;
using Extreme.Collections;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
{
    public partial class GenericBlas<T> : LinearAlgebraOperations<T, Complex<T>>, ILinearAlgebraOperations<T>, ILinearAlgebraOperations<Complex<T>>, IImplementation, IParallelized
        where T : IEquatable<T>, IConvertible, IFormattable,
        IComparable<T>
    {
        public GenericBlas() { }

        /// <summary>
        /// Sums the Dcabs1 value of n elements taken every incx positions. It returns zero when n
        /// or the stride is not positive, so negative strides are not walked from the far end here.
        /// </summary>
        public override T RealOneNorm(Int32 n, ArraySlice<Complex<T>> zx)
        {
            T dzasum = Operations<T>.Zero;

            T dtemp = Operations<T>.Zero;
            Int32 i = 0;
            Int32 nincx = 0;
            Array1D<Complex<T>> zx_ = zx.AsArray1D();
            Int32 incx = zx.Stride;

            dzasum = Operations<T>.Zero;
            dtemp = Operations<T>.Zero;
            if (n <= 0 || incx <= 0) return dzasum;
            if (incx == 1)
            {
                for (i = 0; i < n; i++)
                {
                    dtemp = Operations<T>.Add(dtemp, Dcabs1(zx_[i]));
                }
            }
            else
            {
                // nincx is the first offset past the last element visited. With n = 3 and incx = 2
                // it is 6, and the loop reads offsets 0, 2 and 4.
                nincx = n * incx;
                for (i = 0; incx > 0 ? i <= nincx - 1 : i >= nincx - 1; i += incx)
                {
                    dtemp = Operations<T>.Add(dtemp, Dcabs1(zx_[i]));
                }
            }
            dzasum = dtemp;

            return dzasum;
        }

        /// <summary>
        /// Computes the Euclidean norm of n complex elements as scale*sqrt(ssq), treating each real
        /// and imaginary part as a separate component. Raw values are never squared, which keeps
        /// intermediates from overflowing or underflowing when components are very large or very
        /// small.
        /// </summary>
        public override T TwoNorm(Int32 n, ArraySlice<Complex<T>> x)
        {
            T dznrm2 = Operations<T>.Zero;

            T norm = Operations<T>.Zero, scale = Operations<T>.Zero;
            T absXr = Operations<T>.Zero;
            T ssq = Operations<T>.Zero;
            Int32 ix = 0;
            Array1D<Complex<T>> x_ = x.AsArray1D();
            Int32 incx = x.Stride;


            // A non-positive count or stride gives a norm of zero, so negative strides are not
            // supported here.
            if ((n < 1) || (incx < 1))
            {
                norm = Operations<T>.Zero;
            }
            else
            {
                // Invariant: the sum of squares of all components seen so far equals scale^2 *
                // ssq. Starting with ssq = 1 and scale = 0 makes the first nonzero component reset
                // ssq to exactly 1 through the first branch, since (0/|v|)^2 is 0.
                scale = Operations<T>.Zero;
                ssq = Operations<T>.One;
                for (ix = 0; incx > 0 ? ix <= (n - 1) * incx : ix >= (n - 1) * incx; ix += incx)
                {
                    Complex<T> temp = x_[ix];

                    // Zero components are skipped, which also keeps the else branch from dividing
                    // by a zero scale before any nonzero value has been seen.
                    if (!Operations<T>.IsZero(temp.Re))
                    {
                        temp = x_[ix];
                        absXr = Operations<T>.Abs(temp.Re);
                        // A component larger than the current scale becomes the new scale, and the
                        // old sum is rescaled by (old/new)^2 before adding 1 for the new
                        // component. For 3+4i: the real part gives scale 3 and ssq 1; the
                        // imaginary part gives ssq = 1 + 1*(3/4)^2 = 1.5625 and scale 4, so the
                        // norm is 4*sqrt(1.5625) = 5.
                        if (Operations<T>.LessThan(scale, absXr))
                        {
                            ssq = Operations<T>.Add(Operations<T>.One, Operations<T>.Multiply(ssq, Operations<T>.Pow(Operations<T>.Divide(scale, absXr), 2)));
                            scale = absXr;
                        }
                        else
                        {
                            // Components not above the scale add (|v|/scale)^2, which is at most
                            // 1, so ssq grows by at most one per component.
                            ssq = Operations<T>.Add(ssq, Operations<T>.Pow(Operations<T>.Divide(absXr, scale), 2));
                        }
                    }

                    Complex<T> temp1 = x_[ix];

                    // The imaginary part gets the same scaled update as the real part, so both
                    // count as separate entries of the sum of squares.
                    if (!Operations<T>.IsZero(temp1.Im))
                    {
                        absXr = Operations<T>.Abs(x_[ix].Im);
                        if (Operations<T>.LessThan(scale, absXr))
                        {
                            ssq = Operations<T>.Add(Operations<T>.One, Operations<T>.Multiply(ssq, Operations<T>.Pow(Operations<T>.Divide(scale, absXr), 2)));
                            scale = absXr;
                        }
                        else
                        {
                            ssq = Operations<T>.Add(ssq, Operations<T>.Pow(Operations<T>.Divide(absXr, scale), 2));
                        }
                    }
                }
                // If every component is zero, scale stays 0 and the product is 0 regardless of
                // ssq.
                norm = Operations<T>.Multiply(scale, Operations<T>.Sqrt(ssq));
            }

            dznrm2 = norm;



            return dznrm2;
        }

        /// <summary>
        /// Returns the zero-based position, counted in elements rather than array offsets, of the
        /// first element with the largest Dcabs1 value. It returns -1 when n &lt; 1 or the stride
        /// is not positive. Because the comparison is strict, a tie keeps the earlier index.
        /// </summary>
        public override Int32 AbsoluteMaxIndex(Int32 n, ArraySlice<Complex<T>> zx)
        {
            Int32 dizamax = 0;

            T smax = Operations<T>.Zero;
            Int32 i = 0;
            Int32 ix = 0;
            Array1D<Complex<T>> zx_ = zx.AsArray1D();
            Int32 incx = zx.Stride;



            dizamax = -1;
            if (n < 1 || incx <= 0) return dizamax;
            dizamax = 0;
            // A single element needs no comparison, so its index 0 is returned at once.
            if (n == 1) return dizamax;
            if (incx == 1)
            {
                smax = Dcabs1(zx_[0]);
                for (i = 1; i < n; i++)
                {
                    if (Operations<T>.GreaterThan(Dcabs1(zx_[i]), smax))
                    {
                        dizamax = i;
                        smax = Dcabs1(zx_[i]);
                    }
                }
            }
            else
            {
                // ix is the array offset and i the element count, and the returned index is i, not
                // ix. For incx = 3, the element at offset 6 reports index 2.
                ix = 0;
                smax = Dcabs1(zx_[0]);
                ix += incx;
                for (i = 1; i < n; i++)
                {
                    // The strided path compares through Operations<Complex<T>>.Compare on both
                    // values cast to Complex<T>. The index moves only on a positive result, so
                    // equal values keep the earlier position.
                    if (Operations<Complex<T>>.Compare((Complex<T>)Dcabs1(zx_[ix]), (Complex<T>)smax) > 0)
                    {
                        dizamax = i;
                        smax = Dcabs1(zx_[ix]);
                    }
                    ix += incx;
                }
            }
            return dizamax;
        }


        /// <summary>
        /// Updates zy in place with y := y + za*x over n element pairs; zx is only read.
        /// </summary>
        public override void MultiplyAndAddInPlace(Int32 n, Complex<T> za, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy)
        {
            Int32 i = 0;
            Int32 ix = 0;
            Int32 iy = 0;
            Array1D<Complex<T>> zx_ = zx.AsArray1D();
            Int32 incx = zx.Stride;
            Array1D<Complex<T>> zy_ = zy.AsArray1D();
            Int32 incy = zy.Stride;


            if (n <= 0) return;
            // When Dcabs1 of za is zero, the method returns before reading x, so y is left as it
            // was.
            if (Operations<T>.IsZero(Dcabs1(za))) return;
            // With both strides 1, the work is delegated to ZJ<T>.O, with y passed before za and
            // x.
            if (incx == 1 && incy == 1)
            {
                // code for both increments equal to 1
                ZJ<T>.O(n, zy, za, zx);
                i = n;
                return;
            }
            // code for unequal increments or equal increments not equal to 1

            ix = 0;
            iy = 0;
            // A negative stride starts at the far end of its vector. With n = 3 and incx = -2, ix
            // starts at (-3+1)*(-2) = 4 and visits 4, 2, 0 while a vector with stride 1 visits 0,
            // 1, 2. The first stored x is therefore paired with the last stored y.
            if (incx < 0) ix = (-n + 1) * incx;
            if (incy < 0) iy = (-n + 1) * incy;
            for (i = 0; i < n; i++)
            {
                zy_[iy] = Operations<Complex<T>>.Add(zy_[iy], Operations<Complex<T>>.Multiply(za, zx_[ix]));
                ix += incx;
                iy += incy;
            }
        }


        /// <summary>
        /// Copies n elements from zx into zy, each side with its own stride; only zy is written.
        /// </summary>
        public override void Copy(Int32 n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy)
        {
            Int32 i = 0;
            Int32 ix = 0;
            Int32 iy = 0;
            Array1D<Complex<T>> zx_ = zx.AsArray1D();
            Int32 incx = zx.Stride;
            Array1D<Complex<T>> zy_ = zy.AsArray1D();
            Int32 incy = zy.Stride;


            if (n <= 0) return;
            // Unit strides are delegated to ZJ<Complex<T>>.Z with the count, source and
            // destination.
            if (incx == 1 && incy == 1)
            {
                // code for both increments equal to 1
                ZJ<Complex<T>>.Z(n, zx, zy);
                i = n;
                return;
            }
            // code for unequal increments or equal increments not equal to 1

            ix = 0;
            iy = 0;
            // Negative strides start at offset (1 - n)*inc, as in MultiplyAndAddInPlace, so both
            // vectors are still walked n times.
            if (incx < 0) ix = (-n + 1) * incx;
            if (incy < 0) iy = (-n + 1) * incy;
            for (i = 0; i < n; i++)
            {
                zy_[iy] = zx_[ix];
                ix += incx;
                iy += incy;
            }
        }


        /// <summary>
        /// Sums Operations&lt;Complex&lt;T&gt;&gt;.ConjugateMultiply over the n pairs of x and y
        /// elements. When n &lt;= 0 the result is zero.
        /// </summary>
        public override Complex<T> ConjugateDotProduct(Int32 n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy)
        {
            Complex<T> zdotc = Complex<T>.Zero;

            Complex<T> ztemp = Complex<T>.Zero;
            Int32 i = 0;
            Int32 ix = 0;
            Int32 iy = 0;
            Array1D<Complex<T>> zx_ = zx.AsArray1D();
            Int32 incx = zx.Stride;
            Array1D<Complex<T>> zy_ = zy.AsArray1D();
            Int32 incy = zy.Stride;


            ztemp = Complex<T>.Zero;
            zdotc = Complex<T>.Zero;
            if (n <= 0) return zdotc;
            // The unit-stride sum comes from ZJ<T>.V and is added to ztemp, which is still zero at
            // that point.
            if (incx == 1 && incy == 1)
            {
                // code for both increments equal to 1
                ztemp = Operations<Complex<T>>.Add(ztemp, ZJ<T>.V(n, zx, zy));
                i = n;
            }
            else
            {
                // code for unequal increments or equal increments
                //   not equal to 1

                ix = 0;
                iy = 0;
                // Offsets for negative strides start at the far end: n = 4 with incy = -1 gives iy
                // = 3, counting down to 0.
                if (incx < 0) ix = (-n + 1) * incx;
                if (incy < 0) iy = (-n + 1) * incy;
                for (i = 0; i < n; i++)
                {
                    ztemp = Operations<Complex<T>>.Add(ztemp, Operations<Complex<T>>.ConjugateMultiply(zx_[ix], zy_[iy]));
                    ix += incx;
                    iy += incy;
                }
            }
            zdotc = ztemp;
            return zdotc;
        }




        /// <summary>
        /// Walks the vectors exactly like ConjugateDotProduct but accumulates plain Multiply, so no
        /// element goes through ConjugateMultiply. The unit-stride case goes to the two-vector
        /// ZJ&lt;T&gt;.O overload.
        /// </summary>
        public override Complex<T> DotProduct(Int32 n, ArraySlice<Complex<T>> zx, ArraySlice<Complex<T>> zy)
        {
            Complex<T> zdotu = Complex<T>.Zero;

            Complex<T> ztemp = Complex<T>.Zero;
            Int32 i = 0;
            Int32 ix = 0;
            Int32 iy = 0;
            Array1D<Complex<T>> zx_ = zx.AsArray1D();
            Int32 incx = zx.Stride;
            Array1D<Complex<T>> zy_ = zy.AsArray1D();
            Int32 incy = zy.Stride;

            ztemp = Complex<T>.Zero;
            zdotu = Complex<T>.Zero;
            if (n <= 0) return zdotu;
            if (incx == 1 && incy == 1)
            {
                // code for both increments equal to 1
                ztemp = Operations<Complex<T>>.Add(ztemp, ZJ<T>.O(n, zx, zy));
                i = n;
            }
            else
            {
                // code for unequal increments or equal increments
                //   not equal to 1

                ix = 0;
                iy = 0;
                if (incx < 0) ix = (-n + 1) * incx;
                if (incy < 0) iy = (-n + 1) * incy;
                for (i = 0; i < n; i++)
                {
                    ztemp = Operations<Complex<T>>.Add(ztemp, Operations<Complex<T>>.Multiply(zx_[ix], zy_[iy]));
                    ix += incx;
                    iy += incy;
                }
            }
            zdotu = ztemp;
            return zdotu;
        }




        /// <summary>
        /// Applies a plane rotation with real c and s to each pair, so x becomes c*x + s*y and y
        /// becomes c*y - s*x. With c = 0 and s = 1, x takes the old y and y takes the negated old
        /// x.
        /// </summary>
        public override void Rotate(Int32 n, ArraySlice<Complex<T>> cx, ArraySlice<Complex<T>> cy, T c, T s)
        {
            Int32 i = 0;
            Int32 ix = 0;
            Int32 iy = 0;
            Complex<T> ctemp = Complex<T>.Zero;
            Array1D<Complex<T>> cx_ = cx.AsArray1D();
            Int32 incx = cx.Stride;
            Array1D<Complex<T>> cy_ = cy.AsArray1D();
            Int32 incy = cy.Stride;


            if (n <= 0) return;
            if (incx == 1 && incy == 1)
            {
                // code for both increments equal to 1

                for (i = 0; i < n; i++)
                {
                    // The new x is kept in ctemp because the y update on the next line still needs
                    // the old x. Writing cx first would feed the rotated value into y.
                    ctemp = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply((Complex<T>)c, cx_[i]), Operations<Complex<T>>.Multiply((Complex<T>)s, cy_[i]));
                    cy_[i] = Operations<Complex<T>>.Subtract(Operations<Complex<T>>.Multiply((Complex<T>)c, cy_[i]), Operations<Complex<T>>.Multiply((Complex<T>)s, cx_[i]));
                    cx_[i] = ctemp;
                }
                return;
            }
            // code for unequal increments or equal increments not equal
            //   to 1

            ix = 0;
            iy = 0;
            // Negative strides start at offset (1 - n)*inc, so each vector is walked from its far
            // end.
            if (incx < 0) ix = (-n + 1) * incx;
            if (incy < 0) iy = (-n + 1) * incy;
            for (i = 0; i < n; i++)
            {
                ctemp = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply((Complex<T>)c, cx_[ix]), Operations<Complex<T>>.Multiply((Complex<T>)s, cy_[iy]));
                cy_[iy] = Operations<Complex<T>>.Subtract(Operations<Complex<T>>.Multiply((Complex<T>)c, cy_[iy]), Operations<Complex<T>>.Multiply((Complex<T>)s, cx_[ix]));
                cx_[ix] = ctemp;
                ix += incx;
                iy += incy;
            }
        }


        /// <summary>
        /// Scales n elements of zx by a Complex&lt;T&gt; built from the real factor da. A
        /// non-positive count or stride returns without touching the vector.
        /// </summary>
        public override void MultiplyInPlace(Int32 n, T da, ArraySlice<Complex<T>> zx)
        {
            Int32 i = 0;
            Int32 nincx = 0;
            Array1D<Complex<T>> zx_ = zx.AsArray1D();
            Int32 incx = zx.Stride;

            if (n <= 0) return;
            if (incx <= 0) return;
            if (incx == 1)
            {
                // The unit-stride case passes the wrapped factor and the slice to ZJ<T>.O.
                ZJ<T>.O(n, new Complex<T>(da), zx);
                i = n;
                return;
            }
            // nincx bounds the strided walk: n = 4 and incx = 3 give 12, and offsets 0, 3, 6 and 9
            // are scaled.
            nincx = n * incx;
            for (i = 0; incx > 0 ? i <= nincx - 1 : i >= nincx - 1; i += incx)
            {
                zx_[i] = Operations<Complex<T>>.Multiply(new Complex<T>(da), zx_[i]);
            }
        }

        /// <summary>
        /// Computes y := alpha*op(A)*x + beta*y for an m by n band matrix A with kl subdiagonals
        /// and ku superdiagonals. A is stored column by column in band form, so entry (i, j) lives
        /// at row ku + i - j of column j. trans chooses op as none, transpose or conjugate
        /// transpose.
        /// </summary>
        public override void BandMultiplyAndAddInPlace(TransposeOperation trans, Int32 m, Int32 n, Int32 kl, Int32 ku, Complex<T> alpha, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            Complex<T> temp = Complex<T>.Zero;
            Int32 i = 0;
            Int32 info = 0;
            Int32 ix = 0;
            Int32 iy = 0;
            Int32 j = 0;
            Int32 jx = 0;
            Int32 jy = 0;
            Int32 k = 0;
            Int32 kup1 = 0;
            Int32 kx = 0;
            Int32 ky = 0;
            Int32 lenx = 0;
            Int32 leny = 0;
            Boolean noconj = false;
            Int32 lda = a.LeadingDimension;
            Array1D<Complex<T>> x_ = x.AsArray1D();
            Int32 incx = x.Stride;
            Array1D<Complex<T>> y_ = y.AsArray1D();
            Int32 incy = y.Stride;



            // The checks run in order and the first failure sets info. The numbers are the
            // argument positions of the standard BLAS ZGBMV interface, so lda is 8, incx is 10 and
            // incy is 13. lda must be at least kl + ku + 1 to hold every diagonal of the band.
            info = 0;
            if (!(trans == TransposeOperation.None || trans == TransposeOperation.Transpose || trans == TransposeOperation.ConjugateTranspose))
                info = 1;
            else if (m < 0)
                info = 2;
            else if (n < 0)
                info = 3;
            else if (kl < 0)
                info = 4;
            else if (ku < 0)
                info = 5;
            else if (lda < kl + ku + 1)
                info = 8;
            else if (incx == 0)
                info = 10;
            else if (incy == 0)
                info = 13;


            // A nonzero info is passed with the routine name to WH, and the method returns without
            // touching y.
            if (info != 0)
            {
                WH("ZGBMV ", info);
                return;
            }
            // An empty matrix, or alpha exactly zero with beta exactly one, leaves y as it is.
            // These are Equals comparisons, so values merely close to zero or one take the full
            // path.
            if (m == 0 || n == 0 || Object.Equals(alpha, Complex<T>.Zero) && Object.Equals(beta, Complex<T>.One))
                return;

            // noconj is true only for Transpose, so ConjugateTranspose reaches the
            // ConjugateMultiply loops below.
            noconj = trans == TransposeOperation.Transpose;
            // lenx and leny are the lengths of x and y for op(A). For None, x has n entries and y
            // has m; for either transposed form they swap.
            if (trans == TransposeOperation.None)
            {
                lenx = n;
                leny = m;
            }
            else
            {
                lenx = m;
                leny = n;
            }
            // kx and ky are one-based start positions, and a negative stride starts at the far
            // end. For example, lenx = 3 with incx = -1 gives kx = 3, which becomes array offset 2
            // after the minus one applied below.
            if (incx > 0)
                kx = 1;
            else
                kx = 1 - (lenx - 1) * incx;
            if (incy > 0)
                ky = 1;
            else
                ky = 1 - (leny - 1) * incy;


            // Start the operations.  In this version the elements of A
            // are accessed sequentially with one pass through the band part of A.

            // First form  y := beta*y.
            if (!Object.Equals(beta, Complex<T>.One))
            {
                // y is scaled by beta once, before any alpha*op(A)*x contribution is added. The
                // unit-stride cases hand either zero or beta to ZJ instead of looping here.
                if (incy == 1)
                {
                    if (Object.Equals(beta, Complex<T>.Zero))
                    {
                        ZJ<Complex<T>>.O(leny, Complex<T>.Zero, y);
                        i = leny;
                    }
                    else
                    {
                        ZJ<T>.O(leny, beta, y);
                        i = leny;
                    }
                }
                else
                {
                    // iy is the zero-based offset of y's first logical element, which is the far
                    // end when incy is negative.
                    iy = ky - 1;
                    if (Object.Equals(beta, Complex<T>.Zero))
                    {
                        for (i = 0; i < leny; i++)
                        {
                            y_[iy] = Complex<T>.Zero;
                            iy += incy;
                        }
                    }
                    else
                    {
                        for (i = 0; i < leny; i++)
                        {
                            y_[iy] = Operations<Complex<T>>.Multiply(beta, y_[iy]);
                            iy += incy;
                        }
                    }
                }
            }
            // Once y holds beta*y, an alpha of exactly zero means nothing more is added.
            if (Object.Equals(alpha, Complex<T>.Zero))
                return;
            kup1 = ku + 1;
            if (trans == TransposeOperation.None)
            {

                // Form  y := alpha*A*x + y.

                jx = kx - 1;
                // With unit y stride, y is indexed directly by the row number i.
                if (incy == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> a_j = a.Column(j);
                        // A zero x entry contributes nothing, so the whole column of the band is
                        // skipped.
                        if (!Object.Equals(x_[jx], Complex<T>.Zero))
                        {
                            temp = Operations<Complex<T>>.Multiply(alpha, x_[jx]);
                            // k = ku - j maps row i of column j into band storage; with ku = 1 and
                            // j = 0, the diagonal entry (0, 0) sits at a_0[1]. The rows run from
                            // max(0, j - ku) up to, but not including, min(m, j + kl + 1). For kl
                            // = 1, ku = 1, j = 2 and m = 5 that is rows 1 through 3.
                            k = kup1 - j - 1;
                            for (i = Math.Max(1, j - ku + 1) - 1; i < Math.Min(m, j + kl + 1); i++)
                            {
                                y_[i] = Operations<Complex<T>>.Add(y_[i], Operations<Complex<T>>.Multiply(temp, a_j[k + i]));
                            }
                        }
                        jx += incx;
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                     {
                        Array1D<Complex<T>> a_j = a.Column(j);
                        if (!Object.Equals(x_[jx], Complex<T>.Zero))
                        {
                            temp = Operations<Complex<T>>.Multiply(alpha, x_[jx]);
                            // iy restarts at ky for each column so that it points at y's entry for
                            // the column's first band row. After column j with j >= ku, ky
                            // advances one stride, matching the next column's first row max(0, j +
                            // 1 - ku).
                            iy = ky - 1;
                            k = kup1 - j - 1;
                            for (i = Math.Max(1, j - ku + 1) - 1; i < Math.Min(m, j + kl + 1); i++)
                            {
                                y_[iy] = Operations<Complex<T>>.Add(y_[iy], Operations<Complex<T>>.Multiply(temp, a_j[k + i]));
                                iy += incy;
                            }
                        }
                        jx += incx;
                        if (j + 1 > ku) ky += incy;
                    }
                }
            }
            else
            {

                // Form  y := alpha*A'*x + y  or  y := alpha*conjg( A' )*x + y.

                jy = ky - 1;
                // In the transposed forms, entry j of y receives alpha times the product of column
                // j's band part with x. Each column is consumed as one inner product instead of a
                // scattered update, and the same row range and k offset as above select the band
                // entries.
                if (incx == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> a_j = a.Column(j);
                        temp = Complex<T>.Zero;
                        k = kup1 - j - 1;
                        // noconj uses Multiply of the band entry and x; otherwise
                        // ConjugateMultiply takes the band entry first and the x entry second.
                        if (noconj)
                        {
                            for (i = Math.Max(1, j - ku + 1) - 1; i < Math.Min(m, j + kl + 1); i++)
                            {
                                temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.Multiply(a_j[k + i], x_[i]));
                            }
                        }
                        else
                        {
                            for (i = Math.Max(1, j - ku + 1) - 1; i < Math.Min(m, j + kl + 1); i++)
                            {
                                temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.ConjugateMultiply(a_j[k + i], x_[i]));
                            }
                        }
                        y_[jy] = Operations<Complex<T>>.Add(y_[jy], Operations<Complex<T>>.Multiply(alpha, temp));
                        jy += incy;
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> a_j = a.Column(j);
                        temp = Complex<T>.Zero;
                        // ix restarts at kx for every column, and kx advances after each column j
                        // >= ku. This keeps ix on x's entry for the first band row, as ky does in
                        // the non-transposed strided loop.
                        ix = kx - 1;
                        k = kup1 - j - 1;
                        if (noconj)
                        {
                            for (i = Math.Max(1, j - ku + 1) - 1; i < Math.Min(m, j + kl + 1); i++)
                            {
                                temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.Multiply(a_j[k + i], x_[ix]));
                                ix += incx;
                            }
                        }
                        else
                        {
                            for (i = Math.Max(1, j - ku + 1) - 1; i < Math.Min(m, j + kl + 1); i++)
                            {
                                temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.ConjugateMultiply(a_j[k + i], x_[ix]));
                                ix += incx;
                            }
                        }
                        y_[jy] = Operations<Complex<T>>.Add(y_[jy], Operations<Complex<T>>.Multiply(alpha, temp));
                        jy += incy;
                        if (j + 1 > ku) kx += incx;
                    }
                }
            }
        }


        /// <summary>
        /// Computes C := alpha*op(A)*op(B) + beta*C for an m by n matrix C with inner dimension k,
        /// where each op is none, transpose or conjugate transpose. Matrix columns are reached
        /// through Column(j), and rows of a transposed B through Row(j).
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transa, TransposeOperation transb, Int32 m, Int32 n, Int32 k, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
        {
            Complex<T> temp = Complex<T>.Zero;
            Int32 i = 0;
            Int32 info = 0;
            Int32 j = 0;
            Int32 l = 0;
            Int32 nrowa = 0;
            Int32 nrowb = 0;
            Boolean nota = false;
            Boolean notb = false;
            Boolean conja = false;
            Boolean conjb = false;
            Int32 lda = a.LeadingDimension;
            Int32 ldb = b.LeadingDimension;
            Int32 ldc = c.LeadingDimension;

            // Set notA and notB as true if A and B respectively are not
            // conjugated or transposed, set conjA and conjB as true if A and
            // B respectively are to be conjugated and transposed and set
            // NROWA and NROWB as the number of rows of A and B
            // respectively.

            nota = transa == TransposeOperation.None;
            notb = transb == TransposeOperation.None;
            conja = transa == TransposeOperation.ConjugateTranspose;
            conjb = transb == TransposeOperation.ConjugateTranspose;
            // nrowa and nrowb are the stored row counts of A and B, used only for the
            // leading-dimension checks. With transa Transpose, m = 2 and k = 5, A is stored as 5
            // by 2 and needs lda >= 5.
            if (nota)
                nrowa = m;
            else
                nrowa = k;
            if (notb)
                nrowb = k;
            else
                nrowb = n;

            // Test the input parameters.

            info = 0;
            // info numbers are the argument positions of the standard ZGEMM interface, where lda,
            // ldb and ldc count as separate arguments. Invalid trans values are reported before
            // any dimension is checked.
            if (!nota && !conja && transa != TransposeOperation.Transpose)
                info = 1;
            else if (!notb && !conjb && transb != TransposeOperation.Transpose)
                info = 2;
            else if (m < 0)
                info = 3;
            else if (n < 0)
                info = 4;
            else if (k < 0)
                info = 5;
            else if (lda < Math.Max(1, nrowa))
                info = 8;
            else if (ldb < Math.Max(1, nrowb))
                info = 10;
            else if (ldc < Math.Max(1, m))
                info = 13;
            // On a nonzero info, the routine name and code go to WH and the method returns before
            // C is touched.
            if (info != 0)
            {
                WH("ZGEMM ", info);
                return;
            }

            // Quick return if possible.

            if (m == 0 || n == 0 || (Object.Equals(alpha, Complex<T>.Zero) || k == 0) && Object.Equals(beta, Complex<T>.One))
                return;

            // And if  alpha.eq.zero.

            if (Object.Equals(alpha, Complex<T>.Zero))
            {
                // An empty C, or alpha or k zero with beta exactly one, has already returned
                // unchanged. With alpha exactly zero only beta*C remains. An exact zero beta hands
                // zero to ZJ for each column instead of passing beta as a factor.
                if (Object.Equals(beta, Complex<T>.Zero))
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> c_j = c.Column(j);
                        ZJ<Complex<T>>.O(m, Complex<T>.Zero, c_j);
                        i = m;
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> c_j = c.Column(j);
                        ZJ<T>.O(m, beta, c_j);
                        i = m;
                    }
                }
                return;
            }

            // When B is not transposed, column j of op(B) is column j of B itself.
            if (notb)
            {
                if (nota)
                {

                    // Form  C := alpha*A*B + beta*C.

                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> c_j = c.Column(j);
                        Array1D<Complex<T>> b_j = b.Column(j);

                        // Each column of C is brought to beta*C before the k updates; a beta of
                        // exactly one skips this step.
                        if (Object.Equals(beta, Complex<T>.Zero))
                        {
                            ZJ<Complex<T>>.O(m, Complex<T>.Zero, c_j);
                            i = m;
                        }
                        else if (!Object.Equals(beta, Complex<T>.One))
                        {
                            ZJ<T>.O(m, beta, c_j);
                            i = m;
                        }
                        for (l = 0; l < k; l++)
                        {
                            Array1D<Complex<T>> a_l = a.Column(l);
                            // A zero b(l, j) skips column l of A. Otherwise temp = alpha*b(l, j)
                            // goes to ZJ<T>.O together with column j of C and column l of A.
                            if (!Object.Equals(b_j[l], Complex<T>.Zero))
                            {
                                temp = Operations<Complex<T>>.Multiply(alpha, b_j[l]);
                                ZJ<T>.O(m, c_j, temp, a_l);
                                i = m;

                            }
                        }
                    }
                }
                else
                {
                    if (conja)
                    {

                        // Form  C := alpha*conjg( A' )*B + beta*C.

                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> b_j = b.Column(j);
                            Array1D<Complex<T>> c_j = c.Column(j);

                            // With A transposed, entry (i, j) of C is an inner product of column i
                            // of A with column j of op(B). Each entry is therefore computed once
                            // and combined with beta*c(i, j) on the spot, rather than scaling the
                            // whole column first.
                            for (i = 0; i < m; i++)
                            {
                                Array1D<Complex<T>> a_i = a.Column(i);
                                temp = Complex<T>.Zero;
                                temp = Operations<Complex<T>>.Add(temp, ZJ<T>.V(k, a_i, b_j));
                                l = k;

                                // An exact zero beta stores alpha*temp directly, so the old entry
                                // of C is never read.
                                if (Object.Equals(beta, Complex<T>.Zero))
                                {
                                    c_j[i] = Operations<Complex<T>>.Multiply(alpha, temp);
                                }
                                else
                                {
                                    c_j[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp), Operations<Complex<T>>.Multiply(beta, c_j[i]));
                                }
                            }
                        }
                    }
                    else
                    {

                        // Form  C := alpha*A'*B + beta*C

                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> b_j = b.Column(j);
                            Array1D<Complex<T>> c_j = c.Column(j);

                            for (i = 0; i < m; i++)
                            {
                                Array1D<Complex<T>> a_i = a.Column(i);
                                temp = Complex<T>.Zero;
                                // The plain transpose uses ZJ<T>.O on column i of A and column j
                                // of B, where the conjugate case above uses ZJ<T>.V.
                                temp = Operations<Complex<T>>.Add(temp, ZJ<T>.O(k, a_i, b_j));
                                l = k;

                                if (Object.Equals(beta, Complex<T>.Zero))
                                {
                                    c_j[i] = Operations<Complex<T>>.Multiply(alpha, temp);
                                }
                                else
                                {
                                    c_j[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp), Operations<Complex<T>>.Multiply(beta, c_j[i]));
                                }
                            }
                        }
                    }
                }
                return;
            }
            // Now, B is to be transposed, conjugated and/or transposed+conjugated

            if (nota)
            {
                // When B is transposed, column j of op(B) is row j of B, which Row(j) returns as
                // an ArraySlice.
                if (conjb)
                {

                    // Form  C := alpha*A*conjg( B' ) + beta*C.

                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> c_j = c.Column(j);
                        ArraySlice<Complex<T>> b_j = b.Row(j);

                        if (Object.Equals(beta, Complex<T>.Zero))
                        {
                            ZJ<Complex<T>>.O(m, Complex<T>.Zero, c_j);
                            i = m;
                        }
                        else if (!Object.Equals(beta, Complex<T>.One))
                        {
                            ZJ<T>.O(m, beta, c_j);
                            i = m;
                        }
                        for (l = 0; l < k; l++)
                        {
                            Array1D<Complex<T>> a_l = a.Column(l);
                            if (!Object.Equals(b_j[l], Complex<T>.Zero))
                            {
                                // The conjugating form builds the factor with
                                // ConjugateMultiply(b(j, l), alpha); the form below uses
                                // Multiply(alpha, b(j, l)).
                                temp = Operations<Complex<T>>.ConjugateMultiply(b_j[l], alpha);
                                ZJ<T>.O(m, c_j, temp, a_l);
                                i = m;

                            }
                        }
                    }
                }
                else
                {

                    // Form  C := alpha*A*B' + beta*C

                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> c_j = c.Column(j);
                        ArraySlice<Complex<T>> b_j = b.Row(j);

                        if (Object.Equals(beta, Complex<T>.Zero))
                        {
                            ZJ<Complex<T>>.O(m, Complex<T>.Zero, c_j);
                            i = m;
                        }
                        else if (!Object.Equals(beta, Complex<T>.One))
                        {
                            ZJ<T>.O(m, beta, c_j);
                            i = m;
                        }
                        for (l = 0; l < k; l++)
                        {
                            Array1D<Complex<T>> a_l = a.Column(l);
                            if (!Object.Equals(b_j[l], Complex<T>.Zero))
                            {
                                temp = Operations<Complex<T>>.Multiply(alpha, b_j[l]);
                                ZJ<T>.O(m, c_j, temp, a_l);
                                i = m;

                            }
                        }
                    }
                }
            }
            else
            {
                // With both A and B transposed, each C entry is an inner product of column i of A
                // with row j of B.
                if (conja)
                {
                    if (conjb)
                    {
                        // Form  C := alpha*conjg( A' )*conjg( B' ) + beta*C.

                        for (j = 0; j < n; j++)
                        {
                            ArraySlice<Complex<T>> b_j = b.Row(j);
                            Array1D<Complex<T>> c_j = c.Column(j);

                            for (i = 0; i < m; i++)
                            {
                                Array1D<Complex<T>> a_i = a.Column(i);
                                temp = Complex<T>.Zero;
                                for (l = 0; l < k; l++)
                                {
                                    // For conjugating both operands, the loop passes
                                    // Complex<T>.Conjugate of each B entry to ConjugateMultiply
                                    // together with the A entry.
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.ConjugateMultiply(a_i[l], Complex<T>.Conjugate(b_j[l])));
                                }
                                if (Object.Equals(beta, Complex<T>.Zero))
                                {
                                    c_j[i] = Operations<Complex<T>>.Multiply(alpha, temp);
                                }
                                else
                                {
                                    c_j[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp), Operations<Complex<T>>.Multiply(beta, c_j[i]));
                                }
                            }
                        }
                    }
                    else
                    {

                        // Form  C := alpha*conjg( A' )*B' + beta*C

                        for (j = 0; j < n; j++)
                        {
                            ArraySlice<Complex<T>> b_j = b.Row(j);
                            Array1D<Complex<T>> c_j = c.Column(j);

                            for (i = 0; i < m; i++)
                            {
                                Array1D<Complex<T>> a_i = a.Column(i);
                                temp = Complex<T>.Zero;
                                // This case reuses ZJ<T>.V, as the case with untransposed B does,
                                // but with row j of B in place of a column.
                                temp = Operations<Complex<T>>.Add(temp, ZJ<T>.V(k, a_i, b_j));
                                l = k;
                                if (Object.Equals(beta, Complex<T>.Zero))
                                {
                                    c_j[i] = Operations<Complex<T>>.Multiply(alpha, temp);
                                }
                                else
                                {
                                    c_j[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp), Operations<Complex<T>>.Multiply(beta, c_j[i]));
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (conjb)
                    {

                        // Form  C := alpha*A'*conjg( B' ) + beta*C.

                        for (j = 0; j < n; j++)
                        {
                            ArraySlice<Complex<T>> b_j = b.Row(j);
                            Array1D<Complex<T>> c_j = c.Column(j);

                            for (i = 0; i < m; i++)
                            {
                                Array1D<Complex<T>> a_i = a.Column(i);
                                temp = Complex<T>.Zero;
                                for (l = 0; l < k; l++)
                                {
                                    // A transposed with B conjugated uses Multiply on the A entry
                                    // and the conjugated B entry in an explicit loop.
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.Multiply(a_i[l], Complex<T>.Conjugate(b_j[l])));
                                }
                                if (Object.Equals(beta, Complex<T>.Zero))
                                {
                                    c_j[i] = Operations<Complex<T>>.Multiply(alpha, temp);
                                }
                                else
                                {
                                    c_j[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp), Operations<Complex<T>>.Multiply(beta, c_j[i]));
                                }
                            }
                        }
                    }
                    else
                    {

                        // Form  C := alpha*A'*B' + beta*C

                        for (j = 0; j < n; j++)
                        {
                            ArraySlice<Complex<T>> b_j = b.Row(j);
                            Array1D<Complex<T>> c_j = c.Column(j);

                            for (i = 0; i < m; i++)
                            {
                                Array1D<Complex<T>> a_i = a.Column(i);
                                temp = Complex<T>.Zero;
                                // The plain double transpose uses ZJ<T>.O on column i of A and row
                                // j of B.
                                temp = Operations<Complex<T>>.Add(temp, ZJ<T>.O(k, a_i, b_j));
                                l = k;
                                if (Object.Equals(beta, Complex<T>.Zero))
                                {
                                    c_j[i] = Operations<Complex<T>>.Multiply(alpha, temp);
                                }
                                else
                                {
                                    c_j[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp), Operations<Complex<T>>.Multiply(beta, c_j[i]));
                                }
                            }
                        }
                   }
                }
            }
        }
    }
}
