using Extreme.Collections;

// Members the generic BLAS and sparse kernels call on these classes and that no file declares.
namespace Extreme.Mathematics
{
    public static partial class Vector
    {
        /// <summary>Sets the first n elements of x to value.</summary>
        internal static void SetToScalar<T>(int n, T value, ArraySlice<T> x) { LinearAlgebra.Implementation.BlasKernels<T>.Fill(n, value, x); }
        /// <summary>x = alpha·x on the first n elements.</summary>
        internal static void Scale<T>(int n, T alpha, ArraySlice<T> x) { LinearAlgebra.Implementation.BlasKernels<T>.Scale(n, alpha, x); }
        /// <summary>y += alpha·x on the first n elements.</summary>
        internal static void AddScaled<T>(int n, ArraySlice<T> y, T alpha, ArraySlice<T> x) { LinearAlgebra.Implementation.BlasKernels<T>.MultiplyAndAdd(n, y, alpha, x); }
        /// <summary>Exchanges the first n elements of x and y.</summary>
        internal static void Swap<T>(int n, ArraySlice<T> x, ArraySlice<T> y) { LinearAlgebra.Implementation.BlasKernels<T>.Swap(n, x, y); }
    }
}

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class ManagedBlas
    {
        public static Complex<T> InnerProduct<T>(int n, Array1D<Complex<T>> x, Array1D<Complex<T>> y) { return BlasKernels<Complex<T>>.ConjugateDot(n, x, y); }
    }

}

namespace Extreme
{
    /// <summary>Finds the position of a row index among the sorted row indexes of a sparse column.</summary>
    internal static class RF
    {
        /// <summary>Whether <paramref name="row"/> occurs in rows[start .. start + count); <paramref name="position"/> is its index in rows.</summary>
        public static bool O(int[] rows, int start, int count, int row, out int position)
        {
            int lo = start, hi = start + count - 1;
            while (lo <= hi)
            {
                int mid = lo + (hi - lo) / 2;
                if (rows[mid] == row) { position = mid; return true; }
                if (rows[mid] < row) lo = mid + 1; else hi = mid - 1;
            }
            position = -1;
            return false;
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra.BlasImplementation
{
    // The generic level-2 and level-3 kernels import this namespace; the kernels they call live in
    // Extreme.Mathematics.LinearAlgebra.Implementation.
}

namespace Extreme.Mathematics.LinearAlgebra.Lapack
{
    // Imported by the generic Hermitian rank-update kernels, which call nothing from it.
}
