using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>Level-1 kernels on strided slices, for any element type.</summary>
    internal static partial class LinearAlgebraOperations
    {
        /// <summary>y = x.</summary>
        public static void Copy<T>(int n, ArraySlice<T> x, ArraySlice<T> y)
        {
            for (int i = 0; i < n; i++)
                y[i] = x[i];
        }

        /// <summary>x = alpha·x.</summary>
        public static void MultiplyInPlace<T>(int n, T alpha, ArraySlice<T> x)
        {
            for (int i = 0; i < n; i++)
                x[i] = Operations<T>.Multiply(alpha, x[i]);
        }

        /// <summary>y = y + alpha·x.</summary>
        public static void MultiplyAndAddInPlace<T>(int n, T alpha, ArraySlice<T> x, ArraySlice<T> y)
        {
            for (int i = 0; i < n; i++)
                y[i] = Operations<T>.Add(y[i], Operations<T>.Multiply(alpha, x[i]));
        }
    }

    internal static partial class VectorOperations
    {
        /// <summary>Sets the first n elements of y to value.</summary>
        public static void SetValue<T>(int n, T value, ArraySlice<T> y)
        {
            for (int i = 0; i < n; i++)
                y[i] = value;
        }

        /// <summary>y = factor·y.</summary>
        public static void Scale<T>(int n, T factor, ArraySlice<T> y) { LinearAlgebraOperations.MultiplyInPlace(n, factor, y); }

        /// <summary>y = y + alpha·x.</summary>
        public static void AddScaled<T>(int n, ArraySlice<T> y, T alpha, ArraySlice<T> x) { LinearAlgebraOperations.MultiplyAndAddInPlace(n, alpha, x, y); }
    }
}
