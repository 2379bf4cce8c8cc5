namespace A
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra.Implementation;

    /// <summary>
    /// Level-1 kernels the generic BLAS and LAPACK ports call by this name: scaling, y += alpha·x (destination first)
    /// and dot products, on vectors of T or of Complex&lt;T&gt;.
    /// </summary>
    internal static class SE<T>
    {
        public static void O(int n, T alpha, ArraySlice<T> x) { BlasKernels<T>.Scale(n, alpha, x); }
        public static void O(int n, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.Scale(n, alpha, x); }
        public static void O(int n, ArraySlice<T> y, T alpha, ArraySlice<T> x) { BlasKernels<T>.MultiplyAndAdd(n, y, alpha, x); }
        public static void V(int n, ArraySlice<Complex<T>> y, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.MultiplyAndAdd(n, y, alpha, x); }
        public static Complex<T> V(int n, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y) { return BlasKernels<Complex<T>>.Dot(n, x, y); }
        public static Complex<T> AB(int n, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y) { return BlasKernels<Complex<T>>.ConjugateDot(n, x, y); }
    }
}
