using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    /// <summary>Fill, scale, copy and swap of the first n elements of strided arrays, as the LAPACK ports call them.
    /// O with an explicit type argument, or on integer arrays, fills; O with a double or complex multiplier and no type
    /// argument scales in place (DSCAL/ZSCAL: the callers are DLASCL, ZLASCL and the column-oriented GEMV, which write
    /// JX.O(n, multiplier, x)), a multiplier of zero giving zeros; O with two arrays copies x into y; Z and AB swap.</summary>
    internal static class JX
    {
        public static void O(int n, double alpha, ArraySlice<double> x)
        {
            if (alpha == 0.0) BlasKernels<double>.Fill(n, 0.0, x);
            else BlasKernels<double>.Scale(n, alpha, x);
        }
        public static void O(int n, Extreme.Mathematics.Complex<double> alpha, ArraySlice<Extreme.Mathematics.Complex<double>> x)
        {
            if (alpha == Extreme.Mathematics.Complex<double>.Zero) BlasKernels<Extreme.Mathematics.Complex<double>>.Fill(n, alpha, x);
            else BlasKernels<Extreme.Mathematics.Complex<double>>.Scale(n, alpha, x);
        }
        public static void O<T>(int n, T value, ArraySlice<T> x) { BlasKernels<T>.Fill(n, value, x); }
        public static void O<T>(int n, Array1D<T> x, Array1D<T> y) { BlasKernels<T>.Copy(n, x, y); }
        public static void O<T>(int n, ArraySlice<T> x, ArraySlice<T> y) { BlasKernels<T>.Copy(n, x, y); }
        public static void Z<T>(int n, Array1D<T> x, Array1D<T> y) { BlasKernels<T>.Swap(n, x, y); }
        public static void Z<T>(int n, ArraySlice<T> x, ArraySlice<T> y) { BlasKernels<T>.Swap(n, x, y); }
        public static void AB<T>(int n, ArraySlice<T> x, ArraySlice<T> y) { BlasKernels<T>.Swap(n, x, y); }
    }

    /// <summary>The same fill, copy and swap as <see cref="JX"/>, under the name the generic ports use.</summary>
    internal static class TIB
    {
        public static void O<T>(int n, T value, ArraySlice<T> x) { BlasKernels<T>.Fill(n, value, x); }
        public static void O<T>(int n, Array1D<T> x, Array1D<T> y) { BlasKernels<T>.Copy(n, x, y); }
        public static void O<T>(int n, ArraySlice<T> x, ArraySlice<T> y) { BlasKernels<T>.Copy(n, x, y); }
        public static void Z<T>(int n, Array1D<T> x, Array1D<T> y) { BlasKernels<T>.Swap(n, x, y); }
        public static void Z<T>(int n, ArraySlice<T> x, ArraySlice<T> y) { BlasKernels<T>.Swap(n, x, y); }
    }
}
