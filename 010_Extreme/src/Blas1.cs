/*
 * Implements level-1 vector kernels (scale, fill, dot, add, axpy, copy, swap, plane rotation) for
 * complex and real data, with overloads for two storage views: Array1D, a contiguous run starting
 * at Offset, and ArraySlice, which adds a Stride between elements. Methods copy the view's Values
 * array, Offset and Stride into locals and then walk raw indices, changing only array contents.
 * Where a method writes a vector (Add, AddScaled, ScaleAndAdd, AddScaledAndDot), the target is the
 * first vector argument. No method checks the count against array bounds, so a bad count throws
 * IndexOutOfRangeException mid-loop, after earlier elements have already been written. Several
 * slice overloads forward to the contiguous overload when Stride is 1, and some mixed overloads
 * forward to their mirror with swapped arguments.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Collections;

namespace Extreme
{
    // BLAS1 API (Array1D/ArraySlice based, offset arithmetic)
    internal static class Blas1
    {
        #region Complex Level 1 BLAS functions X = alpha * X

        /// <summary>
        /// Multiplies the n entries starting at x.Offset by alpha in place; alpha is tested before
        /// any loop, so the cases 0, 1 and real alpha avoid a full complex multiply.
        /// </summary>
        public static void Scale(int n, Complex<double> alpha, Array1D<Complex<double>> x)
        {
            Complex<double>[] a = x.Values;
            int kx = x.Offset;

            // Special cases for 0, 1 and real values.
            if (alpha == (Complex<double>)0.0)
            {
                // Array.Clear resets the n entries to their default value in one call, and it also
                // clears entries that held NaN or infinity, which a multiply by zero would not.
                Array.Clear(a, kx, n);
                return;
            }

            // A real alpha only needs its Re part, so the complex-by-double Multiply overload is
            // used; for example, alpha = 2 turns 3+4i into 6+8i.
            if (alpha.IsReal)
            {
                // An alpha of exactly 1 leaves every entry unchanged, so the loop is skipped.
                if (alpha != (Complex<double>)1.0)
                    for (int i = 0; i < n; i++)
                        a[kx + i] = ComplexDoubleOperations.Multiply(a[kx + i], alpha.Re);
            }
            else
                for (int i = 0; i < n; i++)
                    a[kx + i] = ComplexDoubleOperations.Multiply(a[kx + i], alpha);
        }

        /// <summary>
        /// Strided version, where element i lives at Values[Offset + i * Stride].
        /// </summary>
        public static void Scale(int n, Complex<double> alpha, ArraySlice<Complex<double>> x)
        {
            // This is checked first so that alpha = 1 does no work on either path, including the
            // contiguous delegation below.
            if (alpha == (Complex<double>)1.0)
                return;

            Complex<double>[] a = x.Values;
            int kx = x.Offset;

            // A unit stride is simply a contiguous run, so the Array1D overload, with its
            // real-alpha shortcut and Array.Clear, is reused.
            if (x.Stride == 1)
            {
                Scale(n, alpha, new Array1D<Complex<double>>(x.Values, x.Offset));
                return;
            }

            int incx = x.Stride;

            // Special case for 0.
            if (alpha == (Complex<double>)0.0)
            {
                // Strided entries are not adjacent, so Array.Clear cannot be used and each entry
                // is set separately.
                for (int i = 0; i < n; i++)
                    a[kx + i * incx] = (Complex<double>)0.0;
                return;
            }
            else
                for (int i = 0; i < n; i++)
                    a[kx + i * incx] *= alpha;
        }
        #endregion

        #region Complex Level 1 BLAS functions y = sum[t(A) * B]

        /// <summary>
        /// Returns the unconjugated sum of x[i] * y[i] for i from 0 to len - 1. The contiguous
        /// index over y sets the loop count, while kx advances by x's stride; len = 0 returns zero.
        /// </summary>
        public static Complex<double> Dot(int len, ArraySlice<Complex<double>> x, Array1D<Complex<double>> y)
        {
            Complex<double>[] x_vals = x.Values;
            int kx = x.Offset;
            int incx = x.Stride;

            Complex<double>[] y_vals = y.Values;
            int ky = y.Offset;
            int yEnd = ky + len;

            Complex<double> sum = (Complex<double>)0.0;
            for (int ia = ky; ia < yEnd; ia++)
            {
                sum = ComplexDoubleOperations.Add(sum, ComplexDoubleOperations.Multiply(x_vals[kx], y_vals[ia]));
                kx += incx;
            }
            return sum;
        }

        /// <summary>
        /// The plain product commutes, so the mirrored overload returns the same sum with the
        /// strided argument first.
        /// </summary>
        public static Complex<double> Dot(int len, Array1D<Complex<double>> x, ArraySlice<Complex<double>> y)
        {
            return Dot(len, y, x);
        }

        public static Complex<double> Dot(int len, Array1D<Complex<double>> x, Array1D<Complex<double>> y)
        {
            Complex<double>[] x_vals = x.Values;
            int kx = x.Offset;

            Complex<double>[] y_vals = y.Values;
            int ky = y.Offset;
            int yEnd = ky + len;

            // The real and imaginary sums are kept as separate doubles. The Multiply overload with
            // an out parameter returns the product's real part and hands back its imaginary part
            // in prodIm.
            double sumRe = 0;
            double sumIm = 0;
            for (int ia = ky; ia < yEnd; ia++)
            {
                double prodIm;
                sumRe += ComplexDoubleOperations.Multiply(x_vals[kx++], y_vals[ia], out prodIm);
                sumIm += prodIm;
            }
            return new Complex<double>(sumRe, sumIm);
        }

        /// <summary>
        /// Both operands are strided. The loop stops when ky reaches ky + len * incy, so it runs
        /// len times for positive or negative strides; for example, offset 10, stride -2 and len 3
        /// visit 10, 8 and 6.
        /// </summary>
        public static Complex<double> Dot(int len, ArraySlice<Complex<double>> x, ArraySlice<Complex<double>> y)
        {
            Complex<double>[] x_vals = x.Values;
            int kx = x.Offset;
            int incx = x.Stride;

            Complex<double>[] y_vals = y.Values;
            int ky = y.Offset;
            int incy = y.Stride;
            int yEnd = ky + len * incy;

            Complex<double> sum = (Complex<double>)0.0;
            while (ky != yEnd)
            {
                sum = ComplexDoubleOperations.Add(sum, ComplexDoubleOperations.Multiply(x_vals[kx], y_vals[ky]));
                kx += incx;
                ky += incy;
            }
            return sum;
        }

        /// <summary>
        /// Follows the walk of the matching Dot overload, but each term comes from
        /// ConjugateMultiply. The mixed ConjugateDot overloads do not forward to their mirrors,
        /// because swapping the operands of a conjugated product generally changes the result, so x
        /// stays the first operand throughout.
        /// </summary>
        public static Complex<double> ConjugateDot(int len, ArraySlice<Complex<double>> x, Array1D<Complex<double>> y)
        {
            Complex<double>[] x_vals = x.Values;
            int kx = x.Offset;
            int incx = x.Stride;

            Complex<double>[] y_vals = y.Values;
            int ky = y.Offset;
            int yEnd = ky + len;

            double sumRe = 0;
            double sumIm = 0;
            for (int ia = ky; ia < yEnd; ia++)
            {
                double prodIm;
                sumRe += ComplexDoubleOperations.ConjugateMultiply(x_vals[kx], y_vals[ia], out prodIm);
                sumIm += prodIm;
                kx += incx;
            }
            return new Complex<double>(sumRe, sumIm);
        }

        /// <summary>
        /// Here the loop index runs over contiguous x, while ky steps through y by its stride.
        /// </summary>
        public static Complex<double> ConjugateDot(int len, Array1D<Complex<double>> x, ArraySlice<Complex<double>> y)
        {
            Complex<double>[] x_vals = x.Values;
            int kx = x.Offset;
            int xEnd = kx + len;

            Complex<double>[] y_vals = y.Values;
            int ky = y.Offset;
            int incy = y.Stride;

            double sumRe = 0;
            double sumIm = 0;
            for (int ia = kx; ia < xEnd; ia++)
            {
                double prodIm;
                sumRe += ComplexDoubleOperations.ConjugateMultiply(x_vals[ia], y_vals[ky], out prodIm);
                sumIm += prodIm;
                ky += incy;
            }
            return new Complex<double>(sumRe, sumIm);
        }

        /// <summary>
        /// Both views are contiguous, so kx and the loop index advance together by one.
        /// </summary>
        public static Complex<double> ConjugateDot(int len, Array1D<Complex<double>> x, Array1D<Complex<double>> y)
        {
            Complex<double>[] x_vals = x.Values;
            int kx = x.Offset;

            Complex<double>[] y_vals = y.Values;
            int ky = y.Offset;
            int yEnd = ky + len;

            double sumRe = 0;
            double sumIm = 0;
            for (int ia = ky; ia < yEnd; ia++)
            {
                double prodIm;
                sumRe += ComplexDoubleOperations.ConjugateMultiply(x_vals[kx++], y_vals[ia], out prodIm);
                sumIm += prodIm;
            }
            return new Complex<double>(sumRe, sumIm);
        }

        /// <summary>
        /// Both operands are strided, and the loop ends when ky reaches ky + len * incy exactly, as
        /// in the strided Dot.
        /// </summary>
        public static Complex<double> ConjugateDot(int len, ArraySlice<Complex<double>> x, ArraySlice<Complex<double>> y)
        {
            Complex<double>[] x_vals = x.Values;
            int kx = x.Offset;
            int incx = x.Stride;

            Complex<double>[] y_vals = y.Values;
            int ky = y.Offset;
            int incy = y.Stride;
            int yEnd = ky + len * incy;

            Complex<double> sum = (Complex<double>)0.0;
            while (ky != yEnd)
            {
                sum = ComplexDoubleOperations.Add(sum, ComplexDoubleOperations.ConjugateMultiply(x_vals[kx], y_vals[ky]));
                kx += incx;
                ky += incy;
            }
            return sum;
        }
        #endregion

        #region Complex Level 1 BLAS functions A += B

        /// <summary>
        /// Adds x into y element by element; the contiguous index over y sets the count.
        /// </summary>
        public static void Add(int len, Array1D<Complex<double>> y, Array1D<Complex<double>> x)
        {
            Complex<double>[] x_vals = x.Values;
            int kx = x.Offset;
            Complex<double>[] y_vals = y.Values;
            int ky = y.Offset;
            int yEnd = ky + len;
            for (int ia = ky; ia < yEnd; ia++)
                y_vals[ia] += x_vals[kx++];
        }

        /// <summary>
        /// The loop counts over contiguous x, while ky steps through y by its stride.
        /// </summary>
        public static void Add(int len, ArraySlice<Complex<double>> y, Array1D<Complex<double>> x)
        {
            Complex<double>[] x_vals = x.Values;
            int kx = x.Offset;
            Complex<double>[] y_vals = y.Values;
            int ky = y.Offset;
            int incy = y.Stride;
            int xEnd = kx + len;
            for (int ia = kx; ia < xEnd; ia++)
            {
                y_vals[ky] += x_vals[ia];
                ky += incy;
            }
        }

        public static void Add(int len, Array1D<Complex<double>> y, ArraySlice<Complex<double>> x)
        {
            Complex<double>[] x_vals = x.Values;
            int kx = x.Offset;
            int incx = x.Stride;
            Complex<double>[] y_vals = y.Values;
            int ky = y.Offset;
            int yEnd = ky + len;
            for (int ia = ky; ia < yEnd; ia++)
            {
                y_vals[ia] += x_vals[kx];
                kx += incx;
            }
        }

        /// <summary>
        /// Both views are strided. The loop stops when ky reaches ky + len * incy, so x's stride
        /// only affects which source entries are read.
        /// </summary>
        public static void Add(int len, ArraySlice<Complex<double>> y, ArraySlice<Complex<double>> x)
        {
            Complex<double>[] x_vals = x.Values;
            int kx = x.Offset;
            int incx = x.Stride;
            Complex<double>[] y_vals = y.Values;
            int ky = y.Offset;
            int incy = y.Stride;
            int yEnd = ky + len * incy;
            while (ky != yEnd)
            {
                y_vals[ky] += x_vals[kx];
                kx += incx;
                ky += incy;
            }
        }
        #endregion

        #region Complex Level 1 BLAS functions Y += alpha * X

        /// <summary>
        /// Computes y[i] += x * z[i], where x is the complex scalar and z is the source. The
        /// product is expanded by hand from tm1 = Re and tm2 = Im as (tm1 a_re - tm2 a_im) + i(tm1
        /// a_im + tm2 a_re); for example, x = i, z = 1 and y = 0 give y = i.
        /// </summary>
        public static void AddScaled(int n, Array1D<Complex<double>> y, Complex<double> x, Array1D<Complex<double>> z)
        {
            Complex<double>[] x_vals = z.Values;
            int lx = z.Offset;
            Complex<double>[] y_vals = y.Values;
            int ly = y.Offset;
            int lend = ly + n;
            double tm1 = x.Re;
            double tm2 = x.Im;
            for (int ia = ly; ia < lend; ia++)
            {
                double a_re = x_vals[lx].Re;
                double a_im = x_vals[lx].Im;
                lx++;
                double b_re = y_vals[ia].Re;
                double b_im = y_vals[ia].Im;
                y_vals[ia] = new Complex<double>(b_re + tm1 * a_re - tm2 * a_im, b_im + tm1 * a_im + tm2 * a_re);
            }

        }

        /// <summary>
        /// Uses the Complex operators instead of the hand-expanded product. The loop counts over
        /// contiguous z, while ly steps through y by its stride.
        /// </summary>
        public static void AddScaled(int n, ArraySlice<Complex<double>> y, Complex<double> x, Array1D<Complex<double>> z)
        {
            Complex<double>[] x_vals = z.Values;
            int lx = z.Offset;
            Complex<double>[] y_vals = y.Values;
            int ly = y.Offset;
            int incy = y.Stride;
            int lend = lx + n;
            for (int ia = lx; ia < lend; ia++)
            {
                y_vals[ly] += x * x_vals[ia];
                ly += incy;
            }
        }

        /// <summary>
        /// Uses the same hand-expanded product as the contiguous overload, but reads z with its
        /// stride through lx.
        /// </summary>
        public static void AddScaled(int n, Array1D<Complex<double>> y, Complex<double> x, ArraySlice<Complex<double>> z)
        {
            Complex<double>[] x_vals = z.Values;
            int lx = z.Offset;
            int incx = z.Stride;
            Complex<double>[] y_vals = y.Values;
            int ly = y.Offset;
            int lend = ly + n;
            double tm1 = x.Re;
            double tm2 = x.Im;
            for (int ia = ly; ia < lend; ia++)
            {
                double a_re = x_vals[lx].Re;
                double a_im = x_vals[lx].Im;
                y_vals[ia] = new Complex<double>(y_vals[ia].Re + tm1 * a_re - tm2 * a_im, y_vals[ia].Im + tm1 * a_im + tm2 * a_re);
                lx += incx;
            }
        }

        /// <summary>
        /// Both views are strided, and the loop ends when ly reaches ly + n * incy.
        /// </summary>
        public static void AddScaled(int n, ArraySlice<Complex<double>> y, Complex<double> x, ArraySlice<Complex<double>> z)
        {
            Complex<double>[] x_vals = z.Values;
            int lx = z.Offset;
            int incx = z.Stride;
            Complex<double>[] y_vals = y.Values;
            int ly = y.Offset;
            int incy = y.Stride;
            int lend = ly + n * incy;
            while (ly != lend)
            {
                y_vals[ly] += x * x_vals[lx];
                lx += incx;
                ly += incy;
            }
        }
        #endregion

        #region Storage wrappers

        /// <summary>
        /// These pass the array, offset and stride straight to the view constructors.
        /// </summary>
        public static ArraySlice<Type> CreateSlice<Type>(Type[] values, int offset, int stride)
        {
            return new ArraySlice<Type>(values, offset, stride);
        }

        public static Array1D<Type> CreateArray<Type>(Type[] values, int offset)
        {
            return new Array1D<Type>(values, offset);
        }
        #endregion

        #region Generic Level 1 BLAS functions X = alpha

        /// <summary>
        /// Writes alpha into n consecutive entries starting at Offset; n = 0 writes nothing.
        /// </summary>
        public static void Fill<Type>(int n, Type alpha, Array1D<Type> x)
        {
            Type[] a = x.Values;
            int kx = x.Offset;
            for (int i = 0; i < n; i++)
                a[kx + i] = alpha;
        }

        public static void Fill<Type>(int n, Type alpha, ArraySlice<Type> x)
        {
            Type[] a = x.Values;
            int kx = x.Offset;

            // A unit stride is delegated to the contiguous Fill.
            if (x.Stride == 1)
            {
                Fill<Type>(n, alpha, new Array1D<Type>(x.Values, x.Offset));
                return;
            }

            int incx = x.Stride;

            for (int i = 0; i < n; i++)
            {
                a[kx + i * incx] = alpha;
            }
        }
        #endregion

        #region Generic Level 1 BLAS functions: Y = X, X <-> Y
        /// <summary>
        /// Copies n strided x entries into contiguous y. The counter ix runs from -n up to 0, and
        /// ly is shifted by n, so ly + ix walks y from y.Offset; for example, n = 3 and y.Offset =
        /// 5 give ly = 8 and targets 5, 6 and 7. For n = 0 nothing is copied.
        /// </summary>
        public static void Copy<Type>(int n, ArraySlice<Type> x, Array1D<Type> y)
        {
            int ix = -n;
            int ly = y.Offset - ix;
            int incx = x.Stride;
            int kx = x.Offset;
            Type[] a = x.Values;
            Type[] b = y.Values;
            while (ix != 0)
            {
                b[ly + ix] = a[kx];
                ix++;
                kx += incx;
            }
        }

        /// <summary>
        /// Mirror of the previous Copy: lx + ix walks x contiguously from x.Offset, while ky steps
        /// through y by its stride.
        /// </summary>
        public static void Copy<Type>(int n, Array1D<Type> x, ArraySlice<Type> y)
        {
            int ix = -n;
            int lx = x.Offset - ix;
            int incy = y.Stride;
            int ky = y.Offset;
            Type[] a = x.Values;
            Type[] b = y.Values;
            while (ix != 0)
            {
                b[ky] = a[lx + ix];
                ix++;
                ky += incy;
            }
        }

        /// <summary>
        /// Contiguous copy in a single front-to-back pass; the index over y sets the count.
        /// </summary>
        public static void Copy<Type>(int n, Array1D<Type> x, Array1D<Type> y)
        {
            Type[] a = x.Values;
            int kx = x.Offset;
            Type[] b = y.Values;
            int ky = y.Offset;
            int nEnd = ky + n;
            for (int ia = ky; ia < nEnd; ia++)
                b[ia] = a[kx++];
        }

        /// <summary>
        /// Both views are strided. The loop stops when kx reaches x.Offset + n * incx, so the count
        /// is tied to x's stride.
        /// </summary>
        public static void Copy<Type>(int n, ArraySlice<Type> x, ArraySlice<Type> y)
        {
            int incx = x.Stride;
            int xEnd = x.Offset + n * incx;
            int ky = y.Offset;
            int incy = y.Stride;
            Type[] a = x.Values;
            Type[] b = y.Values;
            int kx = x.Offset;
            while (kx != xEnd)
            {
                b[ky] = a[kx];
                ky += incy;
                kx += incx;
            }
        }

        /// <summary>
        /// Exchanges n entries of strided X and contiguous Y using the same -n to 0 counter as
        /// Copy. Since iy is Y.Offset + n, iy + ix starts at Y.Offset, while xEnd holds the current
        /// X index and advances by X's stride.
        /// </summary>
        public static void Swap<Type>(int n, ArraySlice<Type> X, Array1D<Type> Y)
        {
            int ix = -n;
            int iy = Y.Offset - ix;
            int stridex = X.Stride;
            int xEnd = X.Offset;
            Type[] x = X.Values;
            Type[] y = Y.Values;
            while (ix != 0)
            {
                Type temp = x[xEnd];
                x[xEnd] = y[iy + ix];
                y[iy + ix] = temp;
                ix++;
                xEnd += stridex;
            }
        }

        /// <summary>
        /// Mirror of the previous Swap: iy + ix walks X contiguously from X.Offset, while ky steps
        /// through Y by its stride.
        /// </summary>
        public static void Swap<Type>(int n, Array1D<Type> X, ArraySlice<Type> Y)
        {
            int ix = -n;
            int iy = X.Offset - ix;
            int ky = Y.Offset;
            int stridey = Y.Stride;
            Type[] x = X.Values;
            Type[] y = Y.Values;
            while (ix != 0)
            {
                Type temp = x[iy + ix];
                x[iy + ix] = y[ky];
                y[ky] = temp;
                ix++;
                ky += stridey;
            }
        }

        /// <summary>
        /// Contiguous swap through a temporary; the index over y sets the count.
        /// </summary>
        public static void Swap<Type>(int n, Array1D<Type> x, Array1D<Type> y)
        {
            Type[] a = x.Values;
            int kx = x.Offset;
            Type[] b = y.Values;
            int ky = y.Offset;
            int nEnd = ky + n;
            for (int ia = ky; ia < nEnd; ia++)
            {
                Type temp = a[kx];
                a[kx++] = b[ia];
                b[ia] = temp;
            }
        }

        /// <summary>
        /// Both views are strided, and the loop ends when kx reaches x.Offset + n * incx.
        /// </summary>
        public static void Swap<Type>(int n, ArraySlice<Type> x, ArraySlice<Type> y)
        {
            int incx = x.Stride;
            int xEnd = x.Offset + n * incx;
            int ky = y.Offset;
            int incy = y.Stride;
            Type[] a = x.Values;
            Type[] b = y.Values;
            int kx = x.Offset;
            while (kx != xEnd)
            {
                Type temp = a[kx];
                a[kx] = b[ky];
                b[ky] = temp;
                ky += incy;
                kx += incx;
            }
        }
        #endregion

        #region Double Level 1 BLAS functions X = (x_i finite ? 0 : NaN)

        /// <summary>
        /// Replaces each of the n contiguous entries, turning finite values into 0 and all others
        /// into NaN; for example, [1.5, +Infinity, NaN] becomes [0, NaN, NaN].
        /// </summary>
        public static void ZeroFiniteValues(int n, Array1D<double> x)
        {
            double[] a = x.Values;
            int kx = x.Offset;

            for (int i = 0; i < n; i++)
            {
                a[kx + i] = (Elementary.IsFinite(a[kx + i])) ? 0 : Double.NaN;
            }
        }

        public static void ZeroFiniteValues(int n, ArraySlice<double> x)
        {
            double[] a = x.Values;
            int kx = x.Offset;

            // A unit stride goes to the contiguous overload.
            if (x.Stride == 1)
            {
                ZeroFiniteValues(n, new Array1D<double>(x.Values, x.Offset));
                return;
            }

            int incx = x.Stride;

            for (int i = 0; i < n; i++)
            {
                a[kx + i * incx] = (Elementary.IsFinite(a[kx + i * incx])) ? 0 : Double.NaN;
            }
        }
        #endregion

        #region Double Level 1 BLAS functions X *= alpha

        /// <summary>
        /// Multiplies the n contiguous entries by alpha in place.
        /// </summary>
        public static void Scale(int n, double alpha, Array1D<double> x)
        {
            double[] a = x.Values;
            int kx = x.Offset;

            // Special cases for 0 and 1.
            if (alpha == 0.0)
            {
                // Array.Clear sets the entries to 0.0 directly, so, unlike 0 * x, it also turns
                // NaN and infinite entries into 0.
                Array.Clear(a, kx, n);
                return;
            }

            if (alpha != 1.0)
                for (int i = 0; i < n; i++)
                    a[kx + i] *= alpha;
        }

        /// <summary>
        /// Strided version; alpha = 1 returns before anything is read.
        /// </summary>
        public static void Scale(int n, double alpha, ArraySlice<double> x)
        {
            if (alpha == 1.0)
                return;

            double[] a = x.Values;
            int kx = x.Offset;

            if (x.Stride == 1)
            {
                Scale(n, alpha, new Array1D<double>(a, kx));
                return;
            }

            int incx = x.Stride;

            // Special case for 0.
            if (alpha == 0.0)
            {
                // A zero alpha goes through the strided Fill, which also overwrites NaN and
                // infinite entries with 0.
                Fill<double>(n, 0.0, x);
                return;
            }

            int inca = incx;
            // ka_last lies one stride past the last element, and the != test lets the loop run n
            // times even for negative strides; for example, kx 9, stride -3 and n 3 give ka_last 0
            // and touch 9, 6 and 3.
            int ka_last = kx + n * inca;

            for (int ia = kx; ia != ka_last; ia += inca)
                a[ia] *= alpha;
        }
        #endregion

        #region Double Level 1 BLAS functions y = sum[t(x) * y]

        /// <summary>
        /// Returns the sum of x[i] * y[i]. The contiguous index over y sets the count, while kx
        /// steps through x by its stride; n = 0 returns 0.
        /// </summary>
        public static double Dot(int n, ArraySlice<double> x, Array1D<double> y)
        {
            double[] x_vals = x.Values;
            int kx = x.Offset;
            int incx = x.Stride;

            double[] y_vals = y.Values;
            int ky = y.Offset;
            int yEnd = ky + n;

            double sum = 0.0;
            for (int ia = ky; ia < yEnd; ia++)
            {
                sum += x_vals[kx] * y_vals[ia];
                kx += incx;
            }
            return sum;
        }

        /// <summary>
        /// Multiplication commutes, so this forwards to the slice-first overload.
        /// </summary>
        public static double Dot(int n, Array1D<double> x, ArraySlice<double> y)
        {
            return Dot(n, y, x);
        }

        public static double Dot(int n, Array1D<double> x, Array1D<double> y)
        {
            double[] x_vals = x.Values;
            int kx = x.Offset;

            double[] y_vals = y.Values;
            int ky = y.Offset;
            int yEnd = ky + n;

            double sum = 0;
            for (int ia = ky; ia < yEnd; ia++)
                sum += x_vals[kx++] * y_vals[ia];
            return sum;
        }

        /// <summary>
        /// Both views are strided, and the loop stops when ky reaches ky + n * incy.
        /// </summary>
        public static double Dot(int n, ArraySlice<double> x, ArraySlice<double> y)
        {
            int incy = y.Stride;
            double[] x_vals = x.Values;
            int kx = x.Offset;
            int incx = x.Stride;

            double[] y_vals = y.Values;
            int ky = y.Offset;
            int yEnd = ky + n * incy;

            double sum = 0;
            while (ky != yEnd)
            {
                sum += x_vals[kx] * y_vals[ky];
                kx += incx;
                ky += incy;
            }
            return sum;
        }
        #endregion

        #region Double Level 1 BLAS functions Y += X
        
        /// <summary>
        /// Raw-array form with the first array as the target: x[lx + i] += y[ly + i] for i from 0
        /// to n - 1.
        /// </summary>
        public static void Add(int n, double[] x, int lx, double[] y, int ly)
        {
            int lend = lx + n;
            for (int ia = lx; ia < lend; ia++)
                x[ia] += y[ly++];
        }

        /// <summary>
        /// Adds contiguous x into strided y; the loop index runs over x.
        /// </summary>
        public static void Add(int n, ArraySlice<double> y, Array1D<double> x)
        {
            double[] x_vals = x.Values;
            int kx = x.Offset;
            double[] y_vals = y.Values;
            int ky = y.Offset;
            int incy = y.Stride;
            int nEnd = kx + n;
            for (int ia = kx; ia < nEnd; ia++)
            {
                y_vals[ky] += x_vals[ia];
                ky += incy;
            }
        }

        public static void Add(int n, Array1D<double> y, ArraySlice<double> x)
        {
            double[] x_vals = x.Values;
            int kx = x.Offset;
            int incx = x.Stride;
            double[] y_vals = y.Values;
            int ky = y.Offset;
            int yEnd = ky + n;
            for (int ia = ky; ia < yEnd; ia++)
            {
                y_vals[ia] += x_vals[kx];
                kx += incx;
            }
        }

        /// <summary>
        /// Both views are strided, and the loop ends when ky reaches ky + n * y.Stride, which is
        /// held in yEnd_ky.
        /// </summary>
        public static void Add(int n, ArraySlice<double> y, ArraySlice<double> x)
        {
            double[] x_vals = x.Values;
            int kx = x.Offset;
            int incx = x.Stride;

            double[] y_vals = y.Values;
            int ky = y.Offset;
            int incykx = y.Stride;

            int yEnd_ky = ky + n * incykx;

            while (ky != yEnd_ky)
            {
                y_vals[ky] += x_vals[kx];
                kx += incx;
                ky += incykx;
            }
        }
        #endregion

        #region Double Level 1 BLAS functions y += alpha * x

        /// <summary>
        /// Raw-array axpy with the first array as the target, computing x[lx + i] += alpha * y[ly +
        /// i]; for example, x = [1, 2], y = [10, 20] and alpha 0.5 give x = [6, 12].
        /// </summary>
        public static void AddScaled(int n, double[] x, int lx, double alpha, double[] y, int ly)
        {
            int lend = lx + n;
            for (int ia = lx; ia < lend; ia++)
                x[ia] += alpha * y[ly++];
        }

        /// <summary>
        /// Unpacks both views and forwards to the raw-array overload.
        /// </summary>
        public static void AddScaled(int n, Array1D<double> x, double alpha, Array1D<double> y)
        {
            AddScaled(n, x.Values, x.Offset, alpha, y.Values, y.Offset);
        }

        /// <summary>
        /// Strided target x, with the contiguous index over y setting the count.
        /// </summary>
        public static void AddScaled(int n, ArraySlice<double> x, double alpha, Array1D<double> y)
        {
            double[] y_vals = y.Values;
            int ly = y.Offset;
            double[] x_vals = x.Values;
            int kx = x.Offset;
            int incx = x.Stride;
            int lend = ly + n;
            for (int ia = ly; ia < lend; ia++)
            {
                x_vals[kx] += alpha * y_vals[ia];
                kx += incx;
            }
        }

        /// <summary>
        /// Contiguous target y, with x read through its stride.
        /// </summary>
        public static void AddScaled(int n, Array1D<double> y, double alpha, ArraySlice<double> x)
        {
            double[] y_vals = y.Values;
            int ly = y.Offset;
            int incx = x.Stride;
            double[] x_vals = x.Values;
            int kx = x.Offset;
            int lend = ly + n;

            for (int ia = ly; ia < lend; ia++)
            {
                y_vals[ia] += alpha * x_vals[kx];
                kx += incx;
            }
        }

        /// <summary>
        /// Both views are strided, and ly runs until it reaches ly + n * incy.
        /// </summary>
        public static void AddScaled(int n, ArraySlice<double> y, double alpha, ArraySlice<double> x)
        {
            double[] y_vals = y.Values;
            int ly = y.Offset;
            int incy = y.Stride;
            double[] x_vals = x.Values;
            int kx = x.Offset;
            int incx = x.Stride;
            int lend = ly + n * incy;

            while (ly != lend)
            {
                y_vals[ly] += alpha * x_vals[kx];
                kx += incx;
                ly += incy;
            }
        }
        #endregion

        #region Double Level 1 BLAS functions x = beta * x + alpha * y

        /// <summary>
        /// Computes x[i] = beta * x[i] + alpha * y[i], and beta = 1 is handed to AddScaled. Any
        /// other beta, 0 included, still reads x, so a NaN already in x stays NaN.
        /// </summary>
        public static void ScaleAndAdd(int n, double beta, Array1D<double> x, double alpha, Array1D<double> y)
        {
            if (beta == 1.0)
            {
                AddScaled(n, x, alpha, y);
                return;
            }

            double[] y_vals = y.Values;
            int ly = y.Offset;
            double[] x_vals = x.Values;
            int lx = x.Offset;
            int lend = lx + n;
            for (int ia = lx; ia < lend; ia++)
                x_vals[ia] = beta * x_vals[ia] + alpha * y_vals[ly++];
        }

        /// <summary>
        /// Strided target, with the same beta = 1 shortcut.
        /// </summary>
        public static void ScaleAndAdd(int n, double beta, ArraySlice<double> x, double alpha, Array1D<double> y)
        {
            if (beta == 1.0)
            {
                AddScaled(n, x, alpha, y);
                return;
            }

            double[] y_vals = y.Values;
            int ly = y.Offset;
            double[] x_vals = x.Values;
            int lx = x.Offset;
            int incx = x.Stride;
            int lend = ly + n;
            for (int ia = ly; ia < lend; ia++)
            {
                x_vals[lx] = beta * x_vals[lx] + alpha * y_vals[ia];
                lx += incx;
            }
        }

        /// <summary>
        /// Here y is the contiguous target and x the strided source, so y[i] = beta * y[i] + alpha
        /// * x[i].
        /// </summary>
        public static void ScaleAndAdd(int n, double beta, Array1D<double> y, double alpha, ArraySlice<double> x)
        {
            if (beta == 1.0)
            {
                AddScaled(n, y, alpha, x);
                return;
            }

            double[] x_vals = x.Values;
            int lx = x.Offset;
            int incx = x.Stride;
            double[] y_vals = y.Values;
            int ly = y.Offset;
            int lend = ly + n;
            for (int ia = ly; ia < lend; ia++)
            {
                y_vals[ia] = beta * y_vals[ia] + alpha * x_vals[lx];
                lx += incx;
            }
        }

        /// <summary>
        /// Both views are strided. Here lend is the index of the last element, not one past it, and
        /// the loop continues while ly &lt;= lend; with a positive stride it runs n times, so ly 2,
        /// stride 3 and n 4 give lend 11 and visit 2, 5, 8 and 11.
        /// </summary>
        public static void ScaleAndAdd(int n, double beta, ArraySlice<double> y, double alpha, ArraySlice<double> x)
        {
            if (beta == 1.0)
            {
                AddScaled(n, y, alpha, x);
                return;
            }

            double[] x_vals = x.Values;
            int lx = x.Offset;
            int incx = x.Stride;
            double[] y_vals = y.Values;
            int ly = y.Offset;
            int incy = y.Stride;
            int lend = ly + (n - 1) * incy;
            while (ly <= lend)
            {
                y_vals[ly] = beta * y_vals[ly] + alpha * x_vals[lx];
                lx += incx;
                ly += incy;
            }
        }
        #endregion

        #region Double Level 1 BLAS functions. x += alpha * y; return dot(y, z).

        /// <summary>
        /// In one pass, adds alpha * y into x and returns the dot product of y and z. The locals
        /// are renamed: x_vals holds y's values, y_vals holds z's and z_vals holds x's, so kz
        /// indexes the target x. Each y entry is read once into val, and the loop ends when kz
        /// reaches x.Offset + n * x.Stride.
        /// </summary>
        public static double AddScaledAndDot(int n, ArraySlice<double> x, double alpha, ArraySlice<double> y, ArraySlice<double> z)
        {
            double[] x_vals = y.Values;
            int kx = y.Offset;
            int incx = y.Stride;
            double[] y_vals = z.Values;
            int ky = z.Offset;
            int incy = z.Stride;
            double[] z_vals = x.Values;
            int kz = x.Offset;
            int incz = x.Stride;
            int yEnd = kz + n * incz;

            double sum = 0;
            while (kz != yEnd)
            {
                double val = x_vals[kx];
                z_vals[kz] += alpha * val;
                sum += val * y_vals[ky];
                kx += incx;
                ky += incy;
                kz += incz;
            }
            return sum;
        }
        #endregion

        #region Double Level 1 BLAS: plane rotation
        /// <summary>
        /// Sets A' = beta*a + alpha*x and X' = beta*x - alpha*a for each pair, which with beta =
        /// cos t and alpha = sin t is a plane rotation. Both old values are read before either is
        /// written; for example, beta 0 and alpha 1 turn (a, x) = (2, 3) into (3, -2).
        /// </summary>
        public static void Rotate(int n, Array1D<double> A, Array1D<double> X, double beta, double alpha)
        {
            double[] A_vals = A.Values;
            int kA = A.Offset;
            double[] X_vals = X.Values;
            int kX = X.Offset;
            int kXEnd = kX + n;
            for (int ir = kX; ir < kXEnd; ir++)
            {
                double a_re = A_vals[kA];
                double x_re = X_vals[ir];

                A_vals[kA] = beta * a_re + alpha * x_re;
                X_vals[ir] = beta * x_re - alpha * a_re;
                kA++;

            }

        }

        /// <summary>
        /// Swapping the roles of A and X and negating alpha gives the same update, since the called
        /// overload then computes beta*x - alpha*a into X and beta*a + alpha*x into A.
        /// </summary>
        public static void Rotate(int n, Array1D<double> A, ArraySlice<double> X, double beta, double alpha)
        {
            Rotate(n, X, A, beta, -alpha);
        }

        public static void Rotate(int n, ArraySlice<double> A, Array1D<double> X, double beta, double alpha)
        {
            double[] A_vals = A.Values;
            int kA = A.Offset;
            int incA = A.Stride;
            double[] X_vals = X.Values;
            int kX = X.Offset;
            // kAEnd is measured on X's contiguous index, so X sets the count while kA steps
            // through A by its stride.
            int kAEnd = kX + n;
            for (int ir = kX; ir < kAEnd; ir++)
            {
                double a_re = A_vals[kA];
                double x_re = X_vals[ir];

                A_vals[kA] = beta * a_re + alpha * x_re;
                X_vals[ir] = beta * x_re - alpha * a_re;
                kA += incA;
            }

        }

        /// <summary>
        /// Both views are strided. Here lend is the last X index and the loop continues while kX
        /// &lt;= lend, so with a positive X stride it runs n times.
        /// </summary>
        public static void Rotate(int n, ArraySlice<double> A, ArraySlice<double> X, double beta, double alpha)
        {
            double[] A_vals = A.Values;
            int kA = A.Offset;
            int incA = A.Stride;
            double[] X_vals = X.Values;
            int kX = X.Offset;
            int incX = X.Stride;
            int lend = kX + (n - 1) * incX;
            while (kX <= lend)
            {
                double a_re = A_vals[kA];
                double x_re = X_vals[kX];

                A_vals[kA] = beta * a_re + alpha * x_re;
                X_vals[kX] = beta * x_re - alpha * a_re;
                kA += incA;
                kX += incX;

            }

        }
        #endregion
    }
}
