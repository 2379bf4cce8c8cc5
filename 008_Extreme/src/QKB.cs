using Extreme.Collections;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>Copies or sets the upper, lower or full part of an m×n matrix, for any element type.</summary>
    internal static class QKB<T>
    {
        /// <summary>Copies the given part of a into b.</summary>
        public static void O(MatrixTriangle triangle, int m, int n, Array2D<T> a, Array2D<T> b)
        {
            for (int j = 0; j < n; j++)
                for (int i = First(triangle, j); i < Last(triangle, m, j); i++)
                    b[i, j] = a[i, j];
        }

        /// <summary>Sets the off-diagonal elements of the given part of a to alpha and its diagonal to beta.</summary>
        public static void O(MatrixTriangle triangle, int m, int n, T alpha, T beta, Array2D<T> a)
        {
            for (int j = 0; j < n; j++)
                for (int i = First(triangle, j); i < Last(triangle, m, j); i++)
                    a[i, j] = i == j ? beta : alpha;
        }

        static int First(MatrixTriangle triangle, int j) { return triangle == MatrixTriangle.Lower ? j : 0; }
        static int Last(MatrixTriangle triangle, int m, int j) { return triangle == MatrixTriangle.Upper ? System.Math.Min(j + 1, m) : m; }
    }

    /// <summary>Fills complex single-precision slices.</summary>
    internal sealed class ArrayOperationsOfComplexSingle
    {
        public static readonly ArrayOperationsOfComplexSingle DefaultInstance = new ArrayOperationsOfComplexSingle();

        public void FillWithValue(int n, Complex<float> value, ArraySlice<Complex<float>> x) { ETB.O<Complex<float>>(n, value, x); }
    }
}
