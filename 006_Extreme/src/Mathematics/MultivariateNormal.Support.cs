using System;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    public abstract partial class Vector<T>
    {
        /// <summary>Replaces this vector x by the product A·x (<paramref name="side"/> Left) or xᵀ·A (Right) and returns it.</summary>
        public Vector<T> MultiplyInPlace(Matrix<T> matrix, MatrixOperationSide side)
        {
            if (matrix == null) throw new ArgumentNullException(nameof(matrix));
            Vector<T> product = side == MatrixOperationSide.Left ? matrix.Multiply(this) : matrix.Transpose().Multiply(this);
            if (product.Length != Length) throw new DimensionMismatchException("matrix", DimensionType.Row);
            return product.CopyTo(this);
        }

        /// <summary>The product of the row vector <paramref name="vector"/> and <paramref name="matrix"/>.</summary>
        public static Vector<T> operator *(Vector<T> vector, Matrix<T> matrix)
        {
            if (matrix == null) throw new ArgumentNullException(nameof(matrix));
            return matrix.Transpose().Multiply(vector);
        }
    }

    public static partial class Vector
    {
        /// <summary>The larger of each element of <paramref name="vector"/> and <paramref name="value"/>.</summary>
        public static Vector<T> Max<T>(Vector<T> vector, T value) { return Max(value, vector); }
    }

    internal static class VectorOrder
    {
        /// <summary>The order of a distribution over vectors like <paramref name="vector"/> (0 for no vector).</summary>
        internal static int OrderOf<T>(this Vector<T> vector) => vector == null ? 0 : vector.Length;
    }

    public static partial class MatrixEigenvalueExtensions
    {
        /// <summary>The eigenvalue decomposition of a symmetric matrix (its upper triangle is read).</summary>
        public static EigenvalueDecomposition<T> GetEigenvalueDecomposition<T>(this Matrix<T> matrix)
        {
            return (matrix as SymmetricMatrix<T> ?? Matrix.ExtractSymmetric(matrix)).GetEigenvalueDecomposition();
        }
    }
}
