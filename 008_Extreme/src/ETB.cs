using Extreme.Collections;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>
    /// Level-1 kernels on strided slices that the single-precision BLAS and LAPACK ports call. The generic forms work
    /// on any element type (fill, copy, swap, y + alpha·x); the float and Complex&lt;float&gt; forms scale, add and
    /// form dot products. A non-generic three-argument <c>O(n, alpha, x)</c> scales x, the explicitly generic
    /// <c>O&lt;T&gt;(n, value, x)</c> fills it.
    /// </summary>
    internal static class ETB
    {
        /// <summary>Sets the first n elements of x to value.</summary>
        public static void O<T>(int n, T value, ArraySlice<T> x)
        {
            for (int i = 0; i < n; i++)
                x[i] = value;
        }

        /// <summary>x = alpha·x; a zero alpha clears x.</summary>
        public static void O(int n, float alpha, ArraySlice<float> x)
        {
            if (alpha == 0f)
            {
                O<float>(n, 0f, x);
                return;
            }
            for (int i = 0; i < n; i++)
                x[i] *= alpha;
        }

        /// <summary>x = alpha·x; a zero alpha clears x.</summary>
        public static void O(int n, Complex<float> alpha, ArraySlice<Complex<float>> x)
        {
            if (alpha.Re == 0f && alpha.Im == 0f)
            {
                O<Complex<float>>(n, Complex<float>.Zero, x);
                return;
            }
            for (int i = 0; i < n; i++)
                x[i] = alpha * x[i];
        }

        /// <summary>y = x.</summary>
        public static void O<T>(int n, ArraySlice<T> x, ArraySlice<T> y)
        {
            for (int i = 0; i < n; i++)
                y[i] = x[i];
        }

        /// <summary>Returns x·y.</summary>
        public static float O(int n, ArraySlice<float> x, ArraySlice<float> y)
        {
            float sum = 0f;
            for (int i = 0; i < n; i++)
                sum += x[i] * y[i];
            return sum;
        }

        /// <summary>Returns the unconjugated product sum of x[i]·y[i].</summary>
        public static Complex<float> O(int n, ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y)
        {
            float re = 0f, im = 0f;
            for (int i = 0; i < n; i++)
            {
                Complex<float> a = x[i], b = y[i];
                re += a.Re * b.Re - a.Im * b.Im;
                im += a.Re * b.Im + a.Im * b.Re;
            }
            return new Complex<float>(re, im);
        }

        /// <summary>Returns x·y.</summary>
        public static float Z(int n, ArraySlice<float> x, ArraySlice<float> y) { return O(n, x, y); }

        /// <summary>Returns the unconjugated product sum of x[i]·y[i].</summary>
        public static Complex<float> Z(int n, ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y) { return O(n, x, y); }

        /// <summary>Returns the sum of conj(x[i])·y[i].</summary>
        public static Complex<float> AB(int n, ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y)
        {
            float re = 0f, im = 0f;
            for (int i = 0; i < n; i++)
            {
                Complex<float> a = x[i], b = y[i];
                re += a.Re * b.Re + a.Im * b.Im;
                im += a.Re * b.Im - a.Im * b.Re;
            }
            return new Complex<float>(re, im);
        }

        /// <summary>Returns the sum of conj(x[i])·y[i].</summary>
        public static Complex<float> BB(int n, ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y) { return AB(n, x, y); }

        /// <summary>Swaps the first n elements of x and y.</summary>
        public static void AB<T>(int n, ArraySlice<T> x, ArraySlice<T> y)
        {
            for (int i = 0; i < n; i++)
            {
                T t = x[i];
                x[i] = y[i];
                y[i] = t;
            }
        }

        /// <summary>Swaps the first n elements of x and y.</summary>
        public static void BB<T>(int n, ArraySlice<T> x, ArraySlice<T> y) { AB(n, x, y); }

        /// <summary>y = y + alpha·x.</summary>
        public static void O(int n, ArraySlice<float> y, float alpha, ArraySlice<float> x)
        {
            if (alpha == 0f)
                return;
            for (int i = 0; i < n; i++)
                y[i] += alpha * x[i];
        }

        /// <summary>y = y + alpha·x.</summary>
        public static void O(int n, ArraySlice<Complex<float>> y, Complex<float> alpha, ArraySlice<Complex<float>> x)
        {
            if (alpha.Re == 0f && alpha.Im == 0f)
                return;
            for (int i = 0; i < n; i++)
                y[i] += alpha * x[i];
        }

        /// <summary>y = y + alpha·x over two arrays, each from its offset with unit stride.</summary>
        public static void O(int n, float[] y, int yOffset, float alpha, float[] x, int xOffset)
        {
            if (alpha == 0f)
                return;
            for (int i = 0; i < n; i++)
                y[yOffset + i] += alpha * x[xOffset + i];
        }

        /// <summary>y = y + alpha·x, for any element type.</summary>
        public static void Z<T>(int n, ArraySlice<T> y, T alpha, ArraySlice<T> x)
        {
            if (Operations<T>.IsZero(alpha))
                return;
            for (int i = 0; i < n; i++)
                y[i] = Operations<T>.Add(y[i], Operations<T>.Multiply(alpha, x[i]));
        }

        // The same kernels by the BLAS names some of the complex routines call.
        public static void zscal(int n, Complex<float> alpha, ArraySlice<Complex<float>> x) { O(n, alpha, x); }
        public static void zaxpy(int n, ArraySlice<Complex<float>> y, Complex<float> alpha, ArraySlice<Complex<float>> x) { O(n, y, alpha, x); }
        public static Complex<float> zdotu(int n, ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y) { return O(n, x, y); }
        public static Complex<float> zdotc(int n, ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y) { return AB(n, x, y); }
        public static void swap(int n, ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y) { AB<Complex<float>>(n, x, y); }
        public static void copy(int n, ArraySlice<Complex<float>> x, ArraySlice<Complex<float>> y) { O<Complex<float>>(n, x, y); }
        public static void set<T>(int n, T value, ArraySlice<T> x) { O(n, value, x); }
    }
}
