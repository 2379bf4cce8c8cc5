using System;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    public abstract partial class Vector<T>
    {
        /// <summary>Reorders the elements by the permutation (element i becomes the old element permutation[i])
        /// when <paramref name="forward"/> is true, otherwise by its inverse.</summary>
        public Vector<T> PermuteInPlace(Permutation permutation, bool forward) { Permute(permutation, !forward); return this; }
    }

    public static partial class Matrix
    {
        /// <summary>Checks the sizes of op(matrix) * vector = result (result may be null).</summary>
        internal static void VerifyMatrixVectorDimensions<T>(Matrix<T> matrix, Vector<T> vector, TransposeOperation transpose, Vector<T> result)
        {
            if (vector == null) throw new ArgumentNullException("vector");
            bool t = transpose.IsTranspose();
            if (vector.Length != (t ? matrix.RowCount : matrix.ColumnCount)) throw new DimensionMismatchException(DimensionType.Length, "vector", t ? DimensionType.Row : DimensionType.Column);
            if (result != null && result.Length != (t ? matrix.ColumnCount : matrix.RowCount)) throw new DimensionMismatchException(DimensionType.Length, "result", t ? DimensionType.Column : DimensionType.Row);
        }

        internal static DimensionMismatchException CreateRightHandSideMatrixDimensionMismatchException(string paramName)
        {
            return new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Row);
        }
    }

    internal static class TransposeOperationExtensions
    {
        /// <summary>Returns whether the operation transposes (with or without conjugating).</summary>
        internal static bool IsTranspose(this TransposeOperation operation)
        {
            return operation == TransposeOperation.Transpose || operation == TransposeOperation.ConjugateTranspose;
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra
{
    public partial class DiagonalMatrix<T>
    {
        public static DiagonalMatrix<T> CreateIdentity(int dimension)
        {
            var diagonal = new T[dimension];
            for (int i = 0; i < dimension; i++) diagonal[i] = Operations<T>.One;
            return new DiagonalMatrix<T>(dimension, dimension, diagonal);
        }
    }
}
