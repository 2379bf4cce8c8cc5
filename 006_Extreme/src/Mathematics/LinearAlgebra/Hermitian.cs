using System;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    public abstract partial class Matrix<T>
    {
        /// <summary>A new matrix object that shares this matrix's storage.</summary>
        public Matrix<T> ShallowCopy() { return (Matrix<T>)MemberwiseClone(); }
    }

    public static partial class Matrix
    {
        public static HermitianMatrix<T> CreateHermitian<T>(int dimension) { return new HermitianMatrix<T>(dimension); }
    }
}

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// A square matrix equal to its conjugate transpose. One triangle is stored; an element of the
    /// other triangle is the conjugate of its mirror.
    /// </summary>
    [Serializable]
    public sealed class HermitianMatrix<T> : Matrix<T>
    {
        Array2D<T> storage;

        public HermitianMatrix(int dimension)
            : this(dimension, new Array2D<T>(dimension, dimension),
                  ArrayAttributes.Default | ArrayAttributes.Hermitian | ArrayAttributes.StoredInUpperTriangle) { }

        internal HermitianMatrix(int dimension, Array2D<T> storage, ArrayAttributes attributes)
            : base(dimension, dimension, attributes)
        {
            this.storage = storage;
        }

        /// <summary>A Hermitian matrix from one triangle of <paramref name="matrix"/>; with
        /// <paramref name="copy"/> false, it shares the storage of a dense matrix.</summary>
        public static HermitianMatrix<T> Extract(Matrix<T> matrix, MatrixTriangle storedTriangle, bool copy)
        {
            if (matrix == null) throw new ArgumentNullException("matrix");
            if (matrix.RowCount != matrix.ColumnCount) throw Matrix.NotSquareException();
            var attributes = ArrayAttributes.Default | ArrayAttributes.Hermitian | ArrayAttributes.FromStoredTriangle(storedTriangle);
            var dense = matrix as DenseMatrix<T>;
            if (!copy && dense != null && dense.ElementOrder == MatrixElementOrder.ColumnMajor)
                return new HermitianMatrix<T>(matrix.RowCount, dense.Storage, attributes);
            var result = new HermitianMatrix<T>(matrix.RowCount, new Array2D<T>(matrix.RowCount, matrix.RowCount), attributes);
            for (int j = 0; j < matrix.ColumnCount; j++)
                for (int i = 0; i < matrix.RowCount; i++)
                    if (result.IsStored(i, j)) result.storage[i, j] = matrix.GetValue(i, j);
            return result;
        }

        public Array2D<T> Storage { get { return storage; } }

        public override bool IsSymmetrical { get { return !Operations<T>.IsReal ? base.IsSymmetrical : true; } }

        bool IsStored(int row, int column) { return StoredTriangle == MatrixTriangle.Lower ? row >= column : row <= column; }

        public override T GetValue(int row, int column)
        {
            return IsStored(row, column) ? storage[row, column] : Operations<T>.Conjugate(storage[column, row]);
        }

        public override void SetValue(T value, int row, int column)
        {
            if (IsStored(row, column)) storage[row, column] = value;
            else storage[column, row] = Operations<T>.Conjugate(value);
        }

        public override void CloneData() { storage = storage.Clone(); }

        public override Matrix<T> Clone()
        {
            var result = (HermitianMatrix<T>)ShallowCopy();
            result.CloneData();
            return result;
        }

        /// <summary>Adds <paramref name="factor"/> times v vᴴ.</summary>
        public HermitianMatrix<T> AddOuterProduct(T factor, Vector<T> vector)
        {
            if (vector == null) throw new ArgumentNullException("vector");
            if (vector.Length != RowCount) throw new DimensionMismatchException("vector", DimensionType.Length);
            for (int j = 0; j < RowCount; j++)
                for (int i = 0; i < RowCount; i++)
                    if (IsStored(i, j))
                        storage[i, j] = Operations<T>.Add(storage[i, j],
                            Operations<T>.Multiply(factor, Operations<T>.Multiply(vector.GetValue(i), Operations<T>.Conjugate(vector.GetValue(j)))));
            return this;
        }

        public TriangularMatrix<T> ExtractLowerTriangle() { return Matrix.ExtractLowerTriangle(this); }
        public TriangularMatrix<T> ExtractUpperTriangle() { return Matrix.ExtractUpperTriangle(this); }

        /// <summary>The Cholesky decomposition A = L·Lᴴ; for complex elements the provider's (ComplexCholeskyDecomposition).</summary>
        public override CholeskyDecomposition<T> GetCholeskyDecomposition(bool overwriteMatrix)
        {
            Type part = ProviderDecompositions.ServedComplexPart<T>();
            if (part != null)
                return ProviderDecompositions.Create<CholeskyDecomposition<T>>(typeof(ComplexCholeskyDecomposition<>), part, this, overwriteMatrix);
            return base.GetCholeskyDecomposition(overwriteMatrix);
        }

        /// <summary>The eigenvalue decomposition; for complex elements the provider's Hermitian one (VHB).</summary>
        public override EigenvalueDecomposition<T> GetEigenvalueDecomposition(bool overwriteMatrix)
        {
            Type part = ProviderDecompositions.ServedComplexPart<T>();
            if (part != null)
                return ProviderDecompositions.Create<EigenvalueDecomposition<T>>(typeof(VHB<>), part, this, overwriteMatrix);
            return base.GetEigenvalueDecomposition(overwriteMatrix);
        }
    }
}
