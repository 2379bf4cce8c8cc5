using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    /// <summary>Fill, copy and swap of the first n elements of strided arrays, as the LAPACK ports call them (O fills
    /// or copies x into y; Z and AB swap).</summary>
    internal static class JX
    {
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
