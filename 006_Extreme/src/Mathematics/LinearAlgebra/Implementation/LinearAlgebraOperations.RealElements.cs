/*
 * Generic, element-by-element versions of the real-valued vector routines, with arithmetic done
 * through the static Operations<T> helpers so any numeric T can be used; the matrix-level routines
 * stay abstract for a derived provider. The vector routines read each ArraySlice<T> as a flat
 * array plus its Stride. They take a fast path when both strides are 1, and otherwise walk with
 * explicit indices, starting from the far end when a stride is negative. The modified Givens pair
 * share one layout: CreateModifiedGivensRotation fills a five-entry dparam array whose first entry
 * is a flag, and ApplyModifiedGivensRotation reads that flag and those entries back. Hermitian and
 * conjugate members forward to their symmetric and plain counterparts, since for real elements
 * they give the same result.
 */
using System;

using Extreme.Collections;
using Extreme.Providers;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <remarks/>
    public abstract partial class LinearAlgebraOperations<T> : ILinearAlgebraOperations<T>
    {
        /// <summary/>
        public virtual string Name
        {
            // The text is built from typeof(T), so for T = double this reads "Generic
            // implementation for System.Double".
            get { return "Generic implementation for " + typeof(T); }
        }

        /// <summary/>
        public virtual Platform Platform
        {
            // Platform.None is reported because nothing in these fallbacks is tied to a native
            // platform; overriding providers can report their own.
            get { return Platform.None; }
        }

        /// <summary/>
        public virtual void MultiplyAndAddInPlace(int n, T da, ArraySlice<T> dx, ArraySlice<T> dy)
        {
            // Computes y[k] += da * x[k] in place for k = 0..n-1, reading only x. Nothing is
            // written when n <= 0 or when da equals zero, since the update would leave y
            // unchanged.
            var i = 0;
            int ix = 0, iy = 0;

            var dx_data = dx.AsArray1D();
            var incx = dx.Stride;
            var dy_data = dy.AsArray1D();
            var incy = dy.Stride;

            if (n <= 0)
                return;
            if (Operations<T>.EqualTo(da, Operations<T>.Zero))
                return;

            // When both strides are 1, logical index and array index coincide, so the loop indexes
            // both arrays directly.
            if (incx == 1 && incy == 1)
            {
                for (i = 0; i < n; ++i)
                {
                    dy_data[i] = Operations<T>.Add(dy_data[i], Operations<T>.Multiply(da, dx_data[i]));
                }
                return;
            }

            ix = 0;
            iy = 0;
            // A negative stride means the logical vector runs backwards through the array, so the
            // walk starts at (1 - n) * inc. Example: n = 3, incx = -2 gives ix = 4, then 2, then
            // 0.
            if (incx < 0)
                ix = (-n + 1) * incx;
            if (incy < 0)
                iy = (-n + 1) * incy;

            for (i = 0; i < n; ++i)
            {
                dy_data[iy] = Operations<T>.Add(dy_data[iy], Operations<T>.Multiply(da, dx_data[ix]));
                ix += incx;
                iy += incy;
            }
        }

        /// <summary/>
        public virtual void Copy(int n, ArraySlice<T> dx, ArraySlice<T> dy)
        {
            // Copies n logical elements of x into y, honouring both strides; y is overwritten and
            // x is not changed. Returns at once when n <= 0.
            var i = 0;
            int ix = 0, iy = 0, m = 0;

            var dx_data = dx.AsArray1D();
            var incx = dx.Stride;
            var dy_data = dy.AsArray1D();
            var incy = dy.Stride;

            if (n <= 0)
                return;
            if (incx == 1 && incy == 1)
            {
                // With unit strides the copy is unrolled by 7. The n % 7 leftover count m goes to
                // VectorDataOperations<T>.Copy, and when n < 7 that call is the whole copy.
                m = n % 7;
                if (m != 0)
                {
                    VectorDataOperations<T>.Copy(m, dx, dy);
                    i = m;
                    if (n < 7)
                        return;
                }
                // The loop starts at m, and n - m is a multiple of 7, so i + 6 stays below n.
                // Example: n = 10 gives m = 3, one pass at i = 3 copying indices 3..9.
                for (i = m + 1 - 1; i < n; i += 7)
                {
                    dy_data[i] = dx_data[i];
                    dy_data[i + 1] = dx_data[i + 1];
                    dy_data[i + 2] = dx_data[i + 2];
                    dy_data[i + 3] = dx_data[i + 3];
                    dy_data[i + 4] = dx_data[i + 4];
                    dy_data[i + 5] = dx_data[i + 5];
                    dy_data[i + 6] = dx_data[i + 6];
                }
                return;
            }

            // Non-unit strides use the same start-from-the-far-end rule as MultiplyAndAddInPlace,
            // so x and y may have different strides and directions.
            ix = 0;
            iy = 0;
            if (incx < 0)
                ix = (-n + 1) * incx;
            if (incy < 0)
                iy = (-n + 1) * incy;

            for (i = 0; i < n; ++i)
            {
                dy_data[iy] = dx_data[ix];
                ix += incx;
                iy += incy;
            }
        }

        /// <summary/>
        public virtual void ApplyModifiedGivensRotation(int n, ArraySlice<T> dx, ArraySlice<T> dy, T[] dparam)
        {
            // Applies the 2x2 matrix encoded in dparam to each pair (x[k], y[k]) in place.
            // dparam[0] is the flag, dparam[1] = h11, dparam[2] = h21, dparam[3] = h12, dparam[4]
            // = h22, as written by CreateModifiedGivensRotation. Depending on the flag, some of
            // these entries are implied rather than read.
            var dflag = Operations<T>.Zero;
            var dh11 = Operations<T>.Zero;
            var dh12 = Operations<T>.Zero;
            var dh21 = Operations<T>.Zero;
            var dh22 = Operations<T>.Zero;
            var two = Operations<T>.FromInt32(2);
            var w = Operations<T>.Zero;
            var z = Operations<T>.Zero;
            var zero = Operations<T>.Zero;
            int i = 0, kx = 0, ky = 0, nsteps = 0;

            var dx_data = dx.AsArray1D();
            var incx = dx.Stride;
            var dy_data = dy.AsArray1D();
            var incy = dy.Stride;

            dflag = dparam[0];
            // A flag of -2 is tested as flag + 2 == 0 and means the identity, so nothing is
            // touched; n <= 0 also returns early. dparam must hold at least one entry even for n
            // <= 0, because dparam[0] is read first.
            if (n <= 0 || Operations<T>.EqualTo(Operations<T>.Add(dflag, two), zero))
                return;

            // With equal positive strides, one index serves both arrays. It runs over 0, inc, ...,
            // (n-1)*inc, bounded by nsteps - 1. Example: n = 3, incx = 2 gives nsteps = 6 and i =
            // 0, 2, 4.
            if (incx == incy && incx > 0)
            {
                nsteps = n * incx;
                // A negative flag means all four entries are used: x' = w*h11 + z*h12 and y' =
                // w*h21 + z*h22. w and z hold the old values so the second line still sees the
                // original x.
                if (Operations<T>.LessThan(dflag, zero))
                {
                    dh11 = dparam[1];
                    dh12 = dparam[3];
                    dh21 = dparam[2];
                    dh22 = dparam[4];
                    for (i = 0; incx > 0 ? i <= nsteps - 1 : i >= nsteps - 1; i += incx)
                    {
                        w = dx_data[i];
                        z = dy_data[i];
                        dx_data[i] = Operations<T>.Add(Operations<T>.Multiply(w, dh11), Operations<T>.Multiply(z, dh12));
                        dy_data[i] = Operations<T>.Add(Operations<T>.Multiply(w, dh21), Operations<T>.Multiply(z, dh22));
                    }
                    return;
                }
                // A zero flag means unit diagonal: x' = w + z*h12 and y' = w*h21 + z, with only
                // h12 and h21 read.
                if (Operations<T>.EqualTo(dflag, zero))
                {
                    dh12 = dparam[3];
                    dh21 = dparam[2];
                    for (i = 0; incx > 0 ? i <= nsteps - 1 : i >= nsteps - 1; i += incx)
                    {
                        w = dx_data[i];
                        z = dy_data[i];
                        dx_data[i] = Operations<T>.Add(w, Operations<T>.Multiply(z, dh12));
                        dy_data[i] = Operations<T>.Add(Operations<T>.Multiply(w, dh21), z);
                    }
                    return;
                }
                // Any remaining (positive) flag means the off-diagonal is fixed at +1 and -1: x' =
                // w*h11 + z and y' = -w + h22*z, with only h11 and h22 read.
                dh11 = dparam[1];
                dh22 = dparam[4];
                for (i = 0; incx > 0 ? i <= nsteps - 1 : i >= nsteps - 1; i += incx)
                {
                    w = dx_data[i];
                    z = dy_data[i];
                    dx_data[i] = Operations<T>.Add(Operations<T>.Multiply(w, dh11), z);
                    dy_data[i] = Operations<T>.Add(Operations<T>.Negate(w), Operations<T>.Multiply(dh22, z));
                }
                return;
            }

            // Unequal or non-positive strides use separate x and y cursors, each starting from the
            // far end when negative. The three flag cases below repeat the formulas above.
            kx = 0;
            ky = 0;
            if (incx < 0)
                kx = (1 - n) * incx;
            if (incy < 0)
                ky = (1 - n) * incy;

            if (Operations<T>.LessThan(dflag, zero))
            {
                dh11 = dparam[1];
                dh12 = dparam[3];
                dh21 = dparam[2];
                dh22 = dparam[4];
                for (i = 0; i < n; ++i)
                {
                    w = dx_data[kx];
                    z = dy_data[ky];
                    dx_data[kx] = Operations<T>.Add(Operations<T>.Multiply(w, dh11), Operations<T>.Multiply(z, dh12));
                    dy_data[ky] = Operations<T>.Add(Operations<T>.Multiply(w, dh21), Operations<T>.Multiply(z, dh22));
                    kx += incx;
                    ky += incy;
                }
                return;
            }
            if (Operations<T>.EqualTo(dflag, zero))
            {
                dh12 = dparam[3];
                dh21 = dparam[2];
                for (i = 0; i < n; ++i)
                {
                    w = dx_data[kx];
                    z = dy_data[ky];
                    dx_data[kx] = Operations<T>.Add(w, Operations<T>.Multiply(z, dh12));
                    dy_data[ky] = Operations<T>.Add(Operations<T>.Multiply(w, dh21), z);
                    kx += incx;
                    ky += incy;
                }
                return;
            }
            dh11 = dparam[1];
            dh22 = dparam[4];
            for (i = 0; i < n; ++i)
            {
                w = dx_data[kx];
                z = dy_data[ky];
                dx_data[kx] = Operations<T>.Add(Operations<T>.Multiply(w, dh11), z);
                dy_data[ky] = Operations<T>.Add(Operations<T>.Negate(w), Operations<T>.Multiply(dh22, z));
                kx += incx;
                ky += incy;
            }
        }

        /// <summary/>
        public virtual void CreateModifiedGivensRotation(ref T dd1, ref T dd2, ref T dx1, T dy1, T[] dparam)
        {
            // Builds the modified rotation that zeroes the second component of (sqrt(dd1)*dx1,
            // sqrt(dd2)*dy1). It updates the scale factors dd1, dd2 and the first component dx1 in
            // place and writes the flag and the needed matrix entries into dparam. dparam must
            // have at least five entries, except in the early -2 return, which writes only
            // dparam[0].
            var dflag = Operations<T>.Zero;
            var dh11 = Operations<T>.Zero;
            var dh12 = Operations<T>.Zero;
            var dh21 = Operations<T>.Zero;
            var dh22 = Operations<T>.Zero;
            var du = Operations<T>.Zero;
            var dp1 = Operations<T>.Zero;
            var dp2 = Operations<T>.Zero;
            var dq1 = Operations<T>.Zero;
            var dq2 = Operations<T>.Zero;
            var dtemp = Operations<T>.Zero;
            // gam and gamsq bound the scale factors. 5.9604645e-08 equals 1 / (4096 * 4096) to the
            // shown digits, so rgamsq is the reciprocal of gamsq, and dd1 is pushed into the open
            // range between them by the rescaling loops.
            var gam = Operations<T>.FromInt32(4096);
            var gamsq = Operations<T>.FromInt32(4096 * 4096);
            var one = Operations<T>.One;
            var rgamsq = Operations<T>.FromDouble.Invoke(5.9604645e-08);
            var two = Operations<T>.FromInt32(2);
            var zero = Operations<T>.Zero;

            // A negative dd1 is treated as invalid input: the result is a zero matrix with flag
            // -1, and dd1, dd2 and dx1 are all cleared.
            if (Operations<T>.LessThan(dd1, zero))
            {
                dflag = Operations<T>.Negate(one);
                dh11 = zero;
                dh12 = zero;
                dh21 = zero;
                dh22 = zero;
                dd1 = zero;
                dd2 = zero;
                dx1 = zero;
            }
            else
            {
                // If dd2 * dy1 is zero, the second component already contributes nothing. The flag
                // is set to -2 (identity), only dparam[0] is written, and dd1, dd2 and dx1 keep
                // their values.
                dp2 = Operations<T>.Multiply(dd2, dy1);
                if (Operations<T>.EqualTo(dp2, zero))
                {
                    dflag = Operations<T>.Negate(two);
                    dparam[0] = dflag;
                    return;
                }
                dp1 = Operations<T>.Multiply(dd1, dx1);
                dq2 = Operations<T>.Multiply(dp2, dy1);
                dq1 = Operations<T>.Multiply(dp1, dx1);
                // dq1 = dd1*dx1^2 and dq2 = dd2*dy1^2 measure the weighted size of each component.
                // The larger one picks the form: the unit-diagonal form when the first dominates,
                // the fixed off-diagonal form otherwise.
                if (Operations<T>.GreaterThan(Operations<T>.Abs.Invoke(dq1), Operations<T>.Abs.Invoke(dq2)))
                {
                    dh21 = Operations<T>.Negate(Operations<T>.Divide(dy1, dx1));
                    dh12 = Operations<T>.Divide(dp2, dp1);
                    du = Operations<T>.Subtract(one, Operations<T>.Multiply(dh12, dh21));
                    // u = 1 - h12*h21 = 1 + dq2/dq1 here. The unit-diagonal result is stored only
                    // when u > 0: the scales are divided by u and dx1 is multiplied by u.
                    if (Operations<T>.GreaterThan(du, zero))
                    {
                        dflag = zero;
                        dd1 = Operations<T>.Divide(dd1, du);
                        dd2 = Operations<T>.Divide(dd2, du);
                        dx1 = Operations<T>.Multiply(dx1, du);
                    }
                }
                else if (Operations<T>.LessThan(dq2, zero))
                {
                    // Reached when |dq1| <= |dq2| and dq2 is negative, which can only come from a
                    // negative dd2. Handled like a negative dd1: everything is zeroed with flag
                    // -1.
                    dflag = Operations<T>.Negate(one);
                    dh11 = zero;
                    dh12 = zero;
                    dh21 = zero;
                    dh22 = zero;
                    dd1 = zero;
                    dd2 = zero;
                    dx1 = zero;
                }
                else
                {
                    // With flag 1, h11 = dp1/dp2 and h22 = dx1/dy1. The two scale factors are
                    // divided by u = 1 + h11*h22 and trade places, and the new first component
                    // becomes dy1*u.
                    dflag = one;
                    dh11 = Operations<T>.Divide(dp1, dp2);
                    dh22 = Operations<T>.Divide(dx1, dy1);
                    du = Operations<T>.Add(one, Operations<T>.Multiply(dh11, dh22));
                    dtemp = Operations<T>.Divide(dd2, du);
                    dd2 = Operations<T>.Divide(dd1, du);
                    dd1 = dtemp;
                    dx1 = Operations<T>.Multiply(dy1, du);
                }
                // Skipped when dd1 is zero, since scaling zero would never bring it into range.
                // Each pass first sets the flag to -1 and fills in the entries the previous form
                // left implicit.
                if (!Operations<T>.EqualTo(dd1, zero))
                {
                    while (Operations<T>.LessThanOrEqual(dd1, rgamsq) ||
                           Operations<T>.GreaterThanOrEqual(dd1, gamsq))
                    {
                        if (Operations<T>.IsZero(dflag))
                        {
                            dh11 = one;
                            dh22 = one;
                            dflag = Operations<T>.Negate(one);
                        }
                        else
                        {
                            dh21 = Operations<T>.Negate(one);
                            dh12 = one;
                            dflag = Operations<T>.Negate(one);
                        }
                        // A small dd1 is multiplied by gam^2, while dx1, h11 and h12 are divided
                        // by gam; a large one gets the reverse. Example: dd1 = gamsq * 4 needs one
                        // pass to become 4.
                        if (Operations<T>.LessThanOrEqual(dd1, rgamsq))
                        {
                            dd1 = Operations<T>.Multiply(dd1, Operations<T>.PowN.Invoke(gam, 2));
                            dx1 = Operations<T>.Divide(dx1, gam);
                            dh11 = Operations<T>.Divide(dh11, gam);
                            dh12 = Operations<T>.Divide(dh12, gam);
                        }
                        else
                        {
                            dd1 = Operations<T>.Divide(dd1, Operations<T>.PowN.Invoke(gam, 2));
                            dx1 = Operations<T>.Multiply(dx1, gam);
                            dh11 = Operations<T>.Multiply(dh11, gam);
                            dh12 = Operations<T>.Multiply(dh12, gam);
                        }
                    }
                }
                // dd2 is rescaled the same way, but compared by absolute value so a negative dd2
                // still ends up in range. Only h21 and h22 change with it, and dx1 is left alone.
                if (!Operations<T>.EqualTo(dd2, zero))
                {
                    while (Operations<T>.LessThanOrEqual(Operations<T>.Abs.Invoke(dd2), rgamsq) ||
                           Operations<T>.GreaterThanOrEqual(Operations<T>.Abs.Invoke(dd2), gamsq))
                    {
                        if (Operations<T>.IsZero(dflag))
                        {
                            dh11 = one;
                            dh22 = one;
                            dflag = Operations<T>.Negate(one);
                        }
                        else
                        {
                            dh21 = Operations<T>.Negate(one);
                            dh12 = one;
                            dflag = Operations<T>.Negate(one);
                        }
                        if (Operations<T>.LessThanOrEqual(Operations<T>.Abs.Invoke(dd2), rgamsq))
                        {
                            dd2 = Operations<T>.Multiply(dd2, Operations<T>.PowN.Invoke(gam, 2));
                            dh21 = Operations<T>.Divide(dh21, gam);
                            dh22 = Operations<T>.Divide(dh22, gam);
                        }
                        else
                        {
                            dd2 = Operations<T>.Divide(dd2, Operations<T>.PowN.Invoke(gam, 2));
                            dh21 = Operations<T>.Multiply(dh21, gam);
                            dh22 = Operations<T>.Multiply(dh22, gam);
                        }
                    }
                }
            }
            // Only the entries that the flag says are used are written: all four for -1, h21 and
            // h12 for 0, and h11 and h22 for +1. The other dparam slots keep whatever the caller
            // had there.
            if (Operations<T>.LessThan(dflag, zero))
            {
                dparam[1] = dh11;
                dparam[2] = dh21;
                dparam[3] = dh12;
                dparam[4] = dh22;
            }
            else if (Operations<T>.IsZero(dflag))
            {
                dparam[2] = dh21;
                dparam[3] = dh12;
            }
            else
            {
                dparam[1] = dh11;
                dparam[4] = dh22;
            }
            // The flag is written last, after the entries it describes.
            dparam[0] = dflag;
        }

        /// <summary/>
        public virtual void Swap(int n, ArraySlice<T> dx, ArraySlice<T> dy)
        {
            // Exchanges n logical elements of x and y in place, honouring both strides. Returns at
            // once when n <= 0.
            var dtemp = Operations<T>.Zero;
            var i = 0;
            int ix = 0, iy = 0, m = 0;

            var dx_data = dx.AsArray1D();
            var incx = dx.Stride;
            var dy_data = dy.AsArray1D();
            var incy = dy.Stride;

            if (n <= 0)
                return;

            if (incx == 1 && incy == 1)
            {
                // With unit strides the swap is unrolled by 3. The n % 3 leftover count goes to
                // VectorDataOperations<T>.Swap, and the loop then starts at m in steps of 3.
                // Example: n = 5 gives m = 2 and one pass covering indices 2..4.
                m = n % 3;
                if (m != 0)
                {
                    VectorDataOperations<T>.Swap(m, dx, dy);
                    i = m;
                    if (n < 3)
                        return;
                }
                for (i = m + 1 - 1; i < n; i += 3)
                {
                    dtemp = dx_data[i];
                    dx_data[i] = dy_data[i];
                    dy_data[i] = dtemp;
                    dtemp = dx_data[i + 1];
                    dx_data[i + 1] = dy_data[i + 1];
                    dy_data[i + 1] = dtemp;
                    dtemp = dx_data[i + 2];
                    dx_data[i + 2] = dy_data[i + 2];
                    dy_data[i + 2] = dtemp;
                }
                return;
            }

            // Non-unit strides walk each array from its far end when the stride is negative, as in
            // Copy.
            ix = 0;
            iy = 0;
            if (incx < 0)
                ix = (-n + 1) * incx;
            if (incy < 0)
                iy = (-n + 1) * incy;

            for (i = 0; i < n; ++i)
            {
                dtemp = dx_data[ix];
                dx_data[ix] = dy_data[iy];
                dy_data[iy] = dtemp;
                ix += incx;
                iy += incy;
            }
        }

        /// <summary/>
        public virtual int AbsoluteMaxIndex(int n, ArraySlice<T> dx)
        {
            // Returns the zero-based logical index of the first element with the largest absolute
            // value. Returns -1 when n < 1 or the stride is not positive, and 0 when n == 1
            // without reading the data.
            var itemp = 0;
            var dmax = Operations<T>.Zero;
            var i = 0;
            int ix = 0;

            var dx_data = dx.AsArray1D();
            var incx = dx.Stride;

            itemp = -1;

            if (n < 1 || incx <= 0)
                return itemp;
            itemp = 0;
            if (n == 1)
                return itemp;
            if (incx == 1)
            {
                dmax = Operations<T>.Abs.Invoke(dx_data[0]);
                for (i = 1; i < n; ++i)
                {
                    // The strict greater-than keeps the earliest index on ties. Example: |values|
                    // 2, 5, 5 gives 1.
                    if (Operations<T>.GreaterThan(Operations<T>.Abs.Invoke(dx_data[i]), dmax))
                    {
                        itemp = i;
                        dmax = Operations<T>.Abs.Invoke(dx_data[i]);
                    }
                }
                return itemp;
            }
            // The strided walk compares array position ix but records the logical position i, so
            // the result is independent of the stride.
            ix = 0;
            dmax = Operations<T>.Abs.Invoke(dx_data[0]);
            ix += incx;
            for (i = 1; i < n; ++i)
            {
                if (Operations<T>.GreaterThan(Operations<T>.Abs.Invoke(dx_data[ix]), dmax))
                {
                    itemp = i;
                    dmax = Operations<T>.Abs.Invoke(dx_data[ix]);
                }
                ix = ix + incx;
            }
            return itemp;
        }

        /// <summary/>
        public abstract T DotProduct(int n, ArraySlice<T> dx, ArraySlice<T> dy);

        /// <summary/>
        public abstract void BandMultiplyAndAddInPlace(TransposeOperation trans, int m, int n, int kl, int ku, T alpha,
            Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y);

        /// <summary/>
        public abstract void MultiplyAndAddInPlace(TransposeOperation transa, TransposeOperation transb, int m, int n,
            int k, T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c);

        /// <summary/>
        public abstract void MultiplyAndAddInPlace(TransposeOperation trans, int m, int n, T alpha,
            Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y);

        /// <summary/>
        public virtual void Copy(MatrixTriangle storedTriangle, int m, int n, Array2D<T> a, Array2D<T> b)
        {
            // Only the stored triangle of the m-by-n matrix a is copied into b; the work is done
            // by MatrixDataOperations<T>.CopyTriangle.
            MatrixDataOperations<T>.CopyTriangle(storedTriangle, m, n, a, b);
        }

        /// <summary/>
        public abstract void RankUpdate(int m, int n, T alpha, ArraySlice<T> x, ArraySlice<T> y, Array2D<T> a);

        /// <summary/>
        public abstract T TwoNorm(int n, ArraySlice<T> x);

        /// <summary/>
        public abstract void Rotate(int n, ArraySlice<T> dx, ArraySlice<T> dy, T c, T s);

        /// <summary/>
        public abstract void CreateGivensRotation(ref T da, ref T db, ref T c, ref T s);

        /// <summary/>
        public abstract void BandSymmetricMultiplyAndAddInPlace(MatrixTriangle uplo, int n, int k, T alpha,
            Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y);

        /// <summary/>
        public T ConjugateDotProduct(int n, ArraySlice<T> x, ArraySlice<T> y)
        {
            // For real elements conjugation changes nothing, so the conjugate dot product is the
            // ordinary one.
            return DotProduct(n, x, y);
        }

        /// <summary/>
        public T RealOneNorm(int n, ArraySlice<T> x)
        {
            // For real elements the sum of absolute real parts is the ordinary one-norm, so this
            // defers to the abstract OneNorm.
            return OneNorm(n, x);
        }

        /// <summary/>
        public void HermitianMultiplyAndAddInPlace(MatrixTriangle storedTriangle, int n, T alpha, Array2D<T> a,
            ArraySlice<T> x, T beta, ArraySlice<T> y)
        {
            // A real Hermitian matrix is symmetric, so the symmetric routine produces the same
            // result.
            SymmetricMultiplyAndAddInPlace(storedTriangle, n, alpha, a, x, beta, y);
        }

        /// <summary/>
        public void ConjugateRankUpdate(int m, int n, T alpha, ArraySlice<T> x, ArraySlice<T> y, Array2D<T> a)
        {
            // The conjugated rank-1 update a += alpha*x*y' equals the plain one for real data.
            RankUpdate(m, n, alpha, x, y, a);
        }

        /// <summary/>
        public void HermitianRankUpdate(MatrixTriangle storedTriangle, int n, T alpha, ArraySlice<T> x, Array2D<T> a)
        {
            // The Hermitian rank-1 update with real data is the symmetric rank-1 update.
            SymmetricRankUpdate(storedTriangle, n, alpha, x, a);
        }

        /// <summary/>
        public void HermitianRankUpdate(MatrixTriangle storedTriangle, int n, T alpha, ArraySlice<T> x, ArraySlice<T> y,
            Array2D<T> a)
        {
            // The rank-2 Hermitian update reduces to the symmetric rank-2 update for real data.
            SymmetricRankUpdate(storedTriangle, n, alpha, x, y, a);
        }

        /// <summary/>
        public void HermitianMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle storedTriangle, int m, int n,
            T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c)
        {
            // The matrix-matrix Hermitian product forwards with side and triangle unchanged to the
            // symmetric routine.
            SymmetricMultiplyAndAddInPlace(side, storedTriangle, m, n, alpha, a, b, beta, c);
        }

        /// <summary/>
        public void HermitianRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k, T alpha,
            Array2D<T> a, T beta, Array2D<T> c)
        {
            // The rank-k Hermitian update forwards all arguments unchanged to the symmetric rank-k
            // update.
            SymmetricRankUpdate(storedTriangle, trans, n, k, alpha, a, beta, c);
        }

        /// <summary/>
        public void HermitianRankUpdate(MatrixTriangle storedTriangle, TransposeOperation trans, int n, int k, T alpha,
            Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c)
        {
            // The rank-2k Hermitian update forwards all arguments unchanged to the symmetric
            // rank-2k update.
            SymmetricRankUpdate(storedTriangle, trans, n, k, alpha, a, b, beta, c);
        }

        /// <summary/>
        public abstract void MultiplyInPlace(int n, T da, ArraySlice<T> dx);

        /// <summary/>
        public abstract void SymmetricMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle uplo, int m, int n,
            T alpha, Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c);

        /// <summary/>
        public abstract void SymmetricMultiplyAndAddInPlace(MatrixTriangle uplo, int n, T alpha, Array2D<T> a,
            ArraySlice<T> x, T beta, ArraySlice<T> y);

        /// <summary/>
        public abstract void SymmetricRankUpdate(MatrixTriangle uplo, int n, T alpha, ArraySlice<T> x, Array2D<T> a);

        /// <summary/>
        public abstract void SymmetricRankUpdate(MatrixTriangle uplo, int n, T alpha, ArraySlice<T> x, ArraySlice<T> y,
            Array2D<T> a);

        /// <summary/>
        public abstract void SymmetricRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, T alpha,
            Array2D<T> a, Array2D<T> b, T beta, Array2D<T> c);

        /// <summary/>
        public abstract void SymmetricRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, T alpha,
            Array2D<T> a, T beta, Array2D<T> c);

        /// <summary/>
        public abstract void BandTriangularMultiplyInPlace(MatrixTriangle uplo, TransposeOperation trans,
            MatrixDiagonal diag,
            int n, int k, Array2D<T> a, ArraySlice<T> x);

        /// <summary/>
        public abstract void BandTriangularSolveInPlace(MatrixTriangle uplo, TransposeOperation trans,
            MatrixDiagonal diag, int n,
            int k, Array2D<T> a, ArraySlice<T> x);

        /// <summary/>
        public abstract void TriangularMultiplyInPlace(MatrixOperationSide side, MatrixTriangle uplo,
            TransposeOperation transa, MatrixDiagonal diag, int m, int n, T alpha, Array2D<T> a, Array2D<T> b);

        /// <summary/>
        public abstract void TriangularMultiplyInPlace(MatrixTriangle uplo, TransposeOperation trans,
            MatrixDiagonal diag, int n,
            Array2D<T> a, ArraySlice<T> x);

        /// <summary/>
        public abstract void TriangularSolveInPlace(MatrixOperationSide side, MatrixTriangle uplo,
            TransposeOperation transa, MatrixDiagonal diag, int m, int n, T alpha, Array2D<T> a, Array2D<T> b);

        /// <summary/>
        public abstract void TriangularSolveInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag,
            int n, Array2D<T> a, ArraySlice<T> x);

        /// <summary/>
        public abstract T FullMatrixNorm(MatrixNorm norm, int m, int n, Array2D<T> a);

        /// <summary/>
        public abstract T TriangularMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag,
            int m, int n, Array2D<T> a);

        /// <summary/>
        public abstract T SymmetricMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<T> a);

        /// <summary/>
        public T HermitianMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<T> a)
        {
            // A Hermitian real matrix is symmetric, so its norm is the symmetric matrix norm.
            return SymmetricMatrixNorm(norm, storedTriangle, n, a);
        }

        /// <summary>
        /// Reports the base generic type closed over T, not the concrete derived class, whichever
        /// derived instance is asked.
        /// </summary>
        Type IImplementation.ImplementedType
        {
            get { return typeof(LinearAlgebraOperations<T>); }
        }

        /// <summary/>
        public abstract T OneNorm(int n, ArraySlice<T> dx);

        /// <summary/>
        public virtual int MaxDegreeOfParallelism
        {
            // These fallbacks run on one thread, so the degree of parallelism always reads 1.
            get { return 1; }
            // Assignments are accepted and discarded, so the getter keeps returning 1.
            set { }
        }

        /// <summary/>
        public virtual bool HasSharedDegreeOfParallelism { get { return false; } }
    }
}
