using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>Copies between matrix storages (column-major <see cref="Array2D{T}"/>).</summary>
    internal static class MatrixDataOperations<T>
    {
        /// <summary>Copies the stored triangle (diagonal included) of the m×n matrix a into b; Both copies all of it.</summary>
        public static void CopyTriangle(MatrixTriangle storedTriangle, int m, int n, Array2D<T> a, Array2D<T> b)
        {
            for (int j = 0; j < n; j++)
            {
                int start = storedTriangle == MatrixTriangle.Lower ? j : 0;
                int end = storedTriangle == MatrixTriangle.Upper ? System.Math.Min(j + 1, m) : m;
                for (int i = start; i < end; i++)
                    b[i, j] = a[i, j];
            }
        }
    }
}
