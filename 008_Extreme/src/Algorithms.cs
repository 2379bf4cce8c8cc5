using System;
using Extreme.Collections;

namespace Extreme
{
    /// <summary>
    /// Single-precision vector kernels that the managed BLAS (<see cref="ManagedSingleLinearAlgebraOperations"/>) calls,
    /// on strided slices (contiguous arrays convert to them) or on arrays with an offset.
    /// </summary>
    internal static class Algorithms
    {
        /// <summary>x = alpha·x.</summary>
        public static void MultiplyInPlace(int n, float alpha, ArraySlice<float> x)
        {
            for (int i = 0; i < n; i++)
                x[i] *= alpha;
        }

        /// <summary>y = y + alpha·x.</summary>
        public static void ScaleAndAddInPlace(int n, ArraySlice<float> y, float alpha, ArraySlice<float> x)
        {
            for (int i = 0; i < n; i++)
                y[i] += alpha * x[i];
        }

        /// <summary>y = y + alpha·x.</summary>
        public static void MultiplyAndAddInPlace(int n, ArraySlice<float> y, float alpha, ArraySlice<float> x)
        {
            ScaleAndAddInPlace(n, y, alpha, x);
        }

        /// <summary>y = y + alpha·x on arrays from the given offsets.</summary>
        public static void MultiplyAndAddInPlace(int n, float[] y, int yOffset, float alpha, float[] x, int xOffset)
        {
            for (int i = 0; i < n; i++)
                y[yOffset + i] += alpha * x[xOffset + i];
        }

        /// <summary>y = y + x.</summary>
        public static void AddInPlace(int n, ArraySlice<float> y, ArraySlice<float> x)
        {
            for (int i = 0; i < n; i++)
                y[i] += x[i];
        }

        /// <summary>y = y + x on arrays from the given offsets.</summary>
        public static void AddInPlace(int n, float[] y, int yOffset, float[] x, int xOffset)
        {
            for (int i = 0; i < n; i++)
                y[yOffset + i] += x[xOffset + i];
        }

        /// <summary>Returns x·y.</summary>
        public static float DotProduct(int n, ArraySlice<float> x, ArraySlice<float> y)
        {
            float sum = 0f;
            for (int i = 0; i < n; i++)
                sum += x[i] * y[i];
            return sum;
        }

        /// <summary>In one pass adds alpha·x to y and returns x·z.</summary>
        public static float DotProduct(int n, ArraySlice<float> y, float alpha, ArraySlice<float> x, ArraySlice<float> z)
        {
            float sum = 0f;
            for (int i = 0; i < n; i++)
            {
                float xi = x[i];
                y[i] += alpha * xi;
                sum += xi * z[i];
            }
            return sum;
        }

        /// <summary>Sets the first n elements of x to value.</summary>
        public static void Fill(int n, float value, ArraySlice<float> x)
        {
            for (int i = 0; i < n; i++)
                x[i] = value;
        }

        /// <summary>y = x.</summary>
        public static void Copy(int n, ArraySlice<float> x, ArraySlice<float> y)
        {
            for (int i = 0; i < n; i++)
                y[i] = x[i];
        }

        /// <summary>Sorts keys and reorders items with them.</summary>
        public static void Sort<TKey, TItem>(TKey[] keys, TItem[] items) { Array.Sort(keys, items); }
    }

    /// <summary>The level-1 kernels by the names the parallel single-precision operations call them.</summary>
    internal static class BLAS
    {
        public static void Axpy(int n, ArraySlice<float> y, float alpha, ArraySlice<float> x) { Algorithms.ScaleAndAddInPlace(n, y, alpha, x); }
        public static void Axpy(int n, float[] y, int yOffset, float alpha, float[] x, int xOffset) { Algorithms.MultiplyAndAddInPlace(n, y, yOffset, alpha, x, xOffset); }
        public static void Scale(int n, float alpha, ArraySlice<float> x) { ETB.O(n, alpha, x); }
        public static float Dot(int n, ArraySlice<float> x, ArraySlice<float> y) { return Algorithms.DotProduct(n, x, y); }
        public static void Fill<T>(int n, T value, ArraySlice<T> x) { ETB.O(n, value, x); }
        public static float AxpyDot(int n, ArraySlice<float> y, float alpha, ArraySlice<float> x, ArraySlice<float> z) { return Algorithms.DotProduct(n, y, alpha, x, z); }
    }

    internal static class MathUtil
    {
        public static float Sqr(float x) { return x * x; }
    }
}
