using Extreme.Collections;

// Level-1 kernels (fill, scale, y += a·x, dot products) on strided storage, for any element type. The generic
// BLAS and LAPACK ports call the same few operations under many names; each name below serves its callers and
// runs the kernels of BlasKernels<T>. Accumulating calls take the destination first: (n, y, alpha, x) is y += alpha·x.
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static class BlasKernels<T>
    {
        public static void Fill(int n, T value, ArraySlice<T> x) { VectorDataOperations<T>.SetValue(n, value, x); }
        public static void Copy(int n, ArraySlice<T> x, ArraySlice<T> y) { VectorDataOperations<T>.Copy(n, x, y); }
        public static void Swap(int n, ArraySlice<T> x, ArraySlice<T> y) { VectorDataOperations<T>.Swap(n, x, y); }
        public static void Scale(int n, T alpha, ArraySlice<T> x) { LinearAlgebraOperations.MultiplyInPlace(n, alpha, x); }
        public static void MultiplyAndAdd(int n, ArraySlice<T> y, T alpha, ArraySlice<T> x) { LinearAlgebraOperations.MultiplyAndAddInPlace(n, alpha, x, y); }

        public static T Dot(int n, ArraySlice<T> x, ArraySlice<T> y)
        {
            T sum = Operations<T>.Zero;
            for (int i = 0; i < n; i++) sum = Operations<T>.Add(sum, Operations<T>.Multiply(x[i], y[i]));
            return sum;
        }

        /// <summary>The sum of conj(x[i])·y[i].</summary>
        public static T ConjugateDot(int n, ArraySlice<T> x, ArraySlice<T> y)
        {
            T sum = Operations<T>.Zero;
            for (int i = 0; i < n; i++) sum = Operations<T>.Add(sum, Operations<T>.ConjugateMultiply(x[i], y[i]));
            return sum;
        }
    }

    internal static class FillKernels<T> { public static void Fill(int n, T value, ArraySlice<T> x) { BlasKernels<T>.Fill(n, value, x); } }
    internal static class VectorFill<T> { public static void Fill(int n, T value, ArraySlice<T> x) { BlasKernels<T>.Fill(n, value, x); } }
    internal static class VectorHelper<T> { public static void Fill(int n, T value, ArraySlice<T> x) { BlasKernels<T>.Fill(n, value, x); } }
    internal static class VectorUtilities<T> { public static void Fill(int n, T value, ArraySlice<T> x) { BlasKernels<T>.Fill(n, value, x); } }
    internal static class VectorArrayOperations<T> { public static void SetToScalar(int n, T value, ArraySlice<T> x) { BlasKernels<T>.Fill(n, value, x); } }
    internal static class VectorOperations<T> { public static void SetToScalar(int n, T value, ArraySlice<T> x) { BlasKernels<T>.Fill(n, value, x); } }
    internal static class Dscal<T> { public static void Run(int n, T alpha, ArraySlice<T> x) { BlasKernels<T>.Scale(n, alpha, x); } }

    internal static class ArrayOperations<T>
    {
        public static void Fill(int n, T value, ArraySlice<T> x) { BlasKernels<T>.Fill(n, value, x); }
        public static void Initialize(int n, T value, ArraySlice<T> x) { BlasKernels<T>.Fill(n, value, x); }
    }

    internal static class ArrayFunctions<T> { public static void Fill(int n, T value, ArraySlice<T> x) { BlasKernels<T>.Fill(n, value, x); } }
    internal static class ArrayFunctions { public static void Fill<T>(int n, T value, ArraySlice<T> x) { BlasKernels<T>.Fill(n, value, x); } }

    internal static class VectorKernels<T>
    {
        public static void Fill(int n, T value, ArraySlice<T> x) { BlasKernels<T>.Fill(n, value, x); }
        public static void Swap(int n, ArraySlice<T> x, ArraySlice<T> y) { BlasKernels<T>.Swap(n, x, y); }
    }

    internal static class ManagedVectorMethods<T>
    {
        public static void Fill(int n, T value, ArraySlice<T> x) { BlasKernels<T>.Fill(n, value, x); }
        public static void Scale(int n, T alpha, ArraySlice<T> x) { BlasKernels<T>.Scale(n, alpha, x); }
    }

    internal static class Blas1<T>
    {
        public static void Axpy(int n, ArraySlice<T> y, T alpha, ArraySlice<T> x) { BlasKernels<T>.MultiplyAndAdd(n, y, alpha, x); }
        public static T Dot(int n, ArraySlice<T> x, ArraySlice<T> y) { return BlasKernels<T>.Dot(n, x, y); }
        public static void Scale(int n, T alpha, ArraySlice<T> x) { BlasKernels<T>.Scale(n, alpha, x); }
    }

    internal static class BlasHelper<T>
    {
        public static void Axpy(int n, ArraySlice<T> y, T alpha, ArraySlice<T> x) { BlasKernels<T>.MultiplyAndAdd(n, y, alpha, x); }
        public static T Dot(int n, ArraySlice<T> x, ArraySlice<T> y) { return BlasKernels<T>.Dot(n, x, y); }
        public static void Scale(int n, T alpha, ArraySlice<T> x) { BlasKernels<T>.Scale(n, alpha, x); }
    }

    internal static class ManagedBlas<T>
    {
        public static void Axpy(int n, ArraySlice<T> y, T alpha, ArraySlice<T> x) { BlasKernels<T>.MultiplyAndAdd(n, y, alpha, x); }
        public static T Dot(int n, ArraySlice<T> x, ArraySlice<T> y) { return BlasKernels<T>.Dot(n, x, y); }
        public static void Scale(int n, T alpha, ArraySlice<T> x) { BlasKernels<T>.Scale(n, alpha, x); }
    }

    /// <summary>Kernels on vectors of Complex&lt;T&gt; whose callers name the real type.</summary>
    internal static class BlasInternalOperations<T>
    {
        public static void Scale(int n, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.Scale(n, alpha, x); }
        public static void AddScaled(int n, ArraySlice<Complex<T>> y, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.MultiplyAndAdd(n, y, alpha, x); }
        public static Complex<T> Dot(int n, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y) { return BlasKernels<Complex<T>>.Dot(n, x, y); }
        public static Complex<T> ConjugateDot(int n, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y) { return BlasKernels<Complex<T>>.ConjugateDot(n, x, y); }
        public static Complex<T> SliceDot(int n, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y) { return BlasKernels<Complex<T>>.Dot(n, x, y); }
        public static Complex<T> SliceConjugateDot(int n, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y) { return BlasKernels<Complex<T>>.ConjugateDot(n, x, y); }
    }

    internal static class ComplexVectorOperations<T>
    {
        public static void MultiplyByScalarInPlace(int n, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.Scale(n, alpha, x); }
        public static void Add(int n, ArraySlice<Complex<T>> y, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.MultiplyAndAdd(n, y, alpha, x); }
        public static Complex<T> Dot(int n, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y) { return BlasKernels<Complex<T>>.Dot(n, x, y); }
        public static Complex<T> ConjugateDot(int n, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y) { return BlasKernels<Complex<T>>.ConjugateDot(n, x, y); }
    }

    internal static class ComplexBlas<T>
    {
        public static void Scale(int n, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.Scale(n, alpha, x); }
        public static void AddScaled(int n, ArraySlice<Complex<T>> y, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.MultiplyAndAdd(n, y, alpha, x); }
    }

    internal static class ComplexVectorKernels<T>
    {
        public static void Scale(int n, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.Scale(n, alpha, x); }
        public static void AddScaled(int n, ArraySlice<Complex<T>> y, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.MultiplyAndAdd(n, y, alpha, x); }
    }

    internal static class BLAS1<T>
    {
        public static class Operations
        {
            public static void MultiplyFill(int n, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.Scale(n, alpha, x); }
            public static void AddProductFill(int n, ArraySlice<Complex<T>> y, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.MultiplyAndAdd(n, y, alpha, x); }
            public static Complex<T> DotProduct(int n, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y) { return BlasKernels<Complex<T>>.Dot(n, x, y); }
        }
    }

    /// <summary>Complex kernels the generic BLAS names with the real type as a method type argument.</summary>
    internal static partial class ManagedBlas
    {
        public static void SAxpy<T>(int n, ArraySlice<Complex<T>> y, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.MultiplyAndAdd(n, y, alpha, x); }
        public static void SScal<T>(int n, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.Scale(n, alpha, x); }
        public static Complex<T> SDot<T>(int n, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y) { return BlasKernels<Complex<T>>.Dot(n, x, y); }
        public static Complex<T> SCDot<T>(int n, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y) { return BlasKernels<Complex<T>>.ConjugateDot(n, x, y); }
        public static void ZeroVector<T>(int n, Complex<T> value, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.Fill(n, value, x); }
        public static void ZeroVector<T>(int n, T value, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.Fill(n, new Complex<T>(value), x); }
        public static void MultiplyVectorAndAdd<T>(int n, T alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.Scale(n, new Complex<T>(alpha), x); }
        public static void MultiplyVectorAndAdd<T>(int n, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.Scale(n, alpha, x); }
        public static void MultiplyVector<T>(int n, ArraySlice<Complex<T>> y, Complex<T> alpha, ArraySlice<Complex<T>> x) { BlasKernels<Complex<T>>.MultiplyAndAdd(n, y, alpha, x); }
        public static Complex<T> InnerProduct<T>(int n, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y) { return BlasKernels<Complex<T>>.ConjugateDot(n, x, y); }
    }

    /// <summary>Fill and scale kernels the symmetric BLAS routines call through this name, and the messages they report by key.</summary>
    internal static class Lapack
    {
        public static void set<T>(int n, T value, ArraySlice<T> x) { BlasKernels<T>.Fill(n, value, x); }
        public static void scal<T>(int n, T alpha, ArraySlice<T> x) { BlasKernels<T>.Scale(n, alpha, x); }
        public static void scal<T>(int n, ArraySlice<T> y, T alpha, ArraySlice<T> x) { BlasKernels<T>.MultiplyAndAdd(n, y, alpha, x); }
        public static string Message(int key) { return Extreme.LapackMessages.Table.GetString(key); }
    }
}

namespace Extreme
{
    internal static class VJB<T>
    {
        public static void O(int n, T value, ArraySlice<T> x) { Mathematics.LinearAlgebra.Implementation.BlasKernels<T>.Fill(n, value, x); }
        public static void Z(int n, ArraySlice<T> x, ArraySlice<T> y) { Mathematics.LinearAlgebra.Implementation.BlasKernels<T>.Copy(n, x, y); }
    }
}
