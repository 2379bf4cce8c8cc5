using System;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// An upper or lower triangular matrix, optionally with a unit diagonal. The elements lie in
    /// a column-major array; those outside the triangle read as zero.
    /// </summary>
    [Serializable]
    public partial class TriangularMatrix<T> : Matrix<T>
    {
        readonly MatrixTriangle triangle;
        readonly MatrixDiagonal diagonal;
        Array2D<T> storage;

        public TriangularMatrix(MatrixTriangle triangle, int rowCount, int columnCount)
            : this(triangle, rowCount, columnCount, MatrixDiagonal.NonUnitDiagonal) { }

        public TriangularMatrix(MatrixTriangle triangle, int rowCount, int columnCount, MatrixDiagonal diagonal)
            : this(triangle, rowCount, columnCount, new T[rowCount * columnCount], diagonal) { }

        public TriangularMatrix(MatrixTriangle triangle, int rowCount, int columnCount, T[] values, MatrixDiagonal diagonal)
            : this(triangle, rowCount, columnCount, new Array2D<T>(values, 0, Math.Max(1, rowCount)), diagonal) { }

        public TriangularMatrix(MatrixTriangle triangle, int rowCount, int columnCount, Array2D<T> storage, MatrixDiagonal diagonal)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.FromTriangle(triangle, diagonal))
        {
            this.triangle = triangle;
            this.diagonal = diagonal;
            this.storage = storage;
        }

        public MatrixTriangle MatrixTriangle { get { return triangle; } }
        public MatrixTriangle StoredTriangle { get { return triangle; } }
        public MatrixDiagonal MatrixDiagonal { get { return diagonal; } }
        public override bool IsUnitDiagonal { get { return diagonal == MatrixDiagonal.UnitDiagonal; } }
        public override bool IsUpperTriangular { get { return triangle == MatrixTriangle.Upper || base.IsUpperTriangular; } }
        public override bool IsLowerTriangular { get { return triangle == MatrixTriangle.Lower || base.IsLowerTriangular; } }
        public Array2D<T> Storage { get { return storage; } }

        public static TriangularMatrix<T> ExtractLowerTriangle(Matrix<T> matrix) { return Matrix.ExtractLowerTriangle(matrix); }
        public static TriangularMatrix<T> ExtractUpperTriangle(Matrix<T> matrix) { return Matrix.ExtractUpperTriangle(matrix); }

        bool InTriangle(int row, int column) { return triangle == MatrixTriangle.Upper ? row <= column : row >= column; }

        public override T GetValue(int row, int column)
        {
            if (row == column && IsUnitDiagonal) return Operations<T>.One;
            return InTriangle(row, column) ? storage[row, column] : Operations<T>.Zero;
        }

        public override void SetValue(T value, int row, int column)
        {
            if (!IsElementWritable(row, column))
            {
                if (Operations<T>.EqualTo(value, GetValue(row, column))) return;
                throw new ComponentReadOnlyException();
            }
            storage[row, column] = value;
        }

        public override bool IsElementWritable(int row, int column)
        {
            return !IsReadOnly && InTriangle(row, column) && !(row == column && IsUnitDiagonal);
        }

        public override void CloneData() { storage = storage.Clone(); }

        public override Matrix<T> Clone()
        {
            var result = new TriangularMatrix<T>(triangle, RowCount, ColumnCount, diagonal);
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < RowCount; i++)
                    if (InTriangle(i, j)) result.storage[i, j] = storage[i, j];
            return result;
        }

        public override Matrix<T> Transpose()
        {
            var result = new TriangularMatrix<T>(triangle == MatrixTriangle.Upper ? MatrixTriangle.Lower : MatrixTriangle.Upper, ColumnCount, RowCount, diagonal);
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < RowCount; i++)
                    if (InTriangle(i, j) && !(i == j && IsUnitDiagonal)) result.storage[j, i] = storage[i, j];
            return result;
        }

        /// <summary>Solves by forward or back substitution.</summary>
        public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            if (rightHandSide == null) throw new ArgumentNullException("rightHandSide");
            if (RowCount != ColumnCount) throw Matrix.NotSquareException();
            if (rightHandSide.Length != RowCount) throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);
            bool transposed = operation == TransposeOperation.Transpose || operation == TransposeOperation.ConjugateTranspose;
            bool conjugate = operation == TransposeOperation.Conjugate || operation == TransposeOperation.ConjugateTranspose;
            bool upper = (triangle == MatrixTriangle.Upper) != transposed;
            int n = RowCount;
            T[] x = rightHandSide.ToArray();
            Func<int, int, T> a = (i, j) =>
            {
                T v = transposed ? GetValue(j, i) : GetValue(i, j);
                return conjugate ? Operations<T>.Conjugate(v) : v;
            };
            for (int step = 0; step < n; step++)
            {
                int i = upper ? n - 1 - step : step;
                T s = x[i];
                for (int k = 0; k < n; k++)
                    if (upper ? k > i : k < i) s = Operations<T>.Subtract(s, Operations<T>.Multiply(a(i, k), x[k]));
                T d = a(i, i);
                if (Operations<T>.IsZero(d)) throw new MatrixSingularException();
                x[i] = Operations<T>.Divide(s, d);
            }
            if (result == null) result = new DenseVector<T>(n);
            for (int i = 0; i < n; i++) result.SetValue(x[i], i);
            return result;
        }

        public override T GetDeterminant()
        {
            if (RowCount != ColumnCount) throw Matrix.NotSquareException();
            T det = Operations<T>.One;
            for (int i = 0; i < RowCount; i++) det = Operations<T>.Multiply(det, GetValue(i, i));
            return det;
        }
    }

    /// <summary>
    /// A symmetric (for complex elements: equal to its transpose) square matrix. Setting element
    /// (i, j) also sets (j, i).
    /// </summary>
    [Serializable]
    public partial class SymmetricMatrix<T> : Matrix<T>
    {
        Array2D<T> storage;

        public SymmetricMatrix(int dimension) : this(dimension, new Array2D<T>(dimension, dimension)) { }

        public SymmetricMatrix(int dimension, Array2D<T> storage)
            : base(dimension, dimension, ArrayAttributes.Default | ArrayAttributes.Symmetric | ArrayAttributes.StoredInUpperTriangle)
        {
            this.storage = storage;
        }

        public MatrixTriangle MatrixTriangle { get { return MatrixTriangle.Upper; } }
        public MatrixTriangle StoredTriangle { get { return MatrixTriangle.Upper; } }
        public Array2D<T> Storage { get { return storage; } }
        public override bool IsSymmetrical { get { return true; } }

        public override T GetValue(int row, int column) { return row <= column ? storage[row, column] : storage[column, row]; }

        public override void SetValue(T value, int row, int column)
        {
            if (row <= column) storage[row, column] = value; else storage[column, row] = value;
        }

        public override void CloneData() { storage = storage.Clone(); }

        public override Matrix<T> Clone()
        {
            var result = new SymmetricMatrix<T>(RowCount);
            CopyTo(result);
            return result;
        }

        /// <summary>Multiplies each stored element once (the two triangles share them).</summary>
        public override Matrix<T> MultiplyInPlace(T factor)
        {
            for (int j = 0; j < RowCount; j++)
                for (int i = 0; i <= j; i++)
                    storage[i, j] = Operations<T>.Multiply(factor, storage[i, j]);
            return this;
        }

        /// <summary>The inverse, which is symmetric as well.</summary>
        public override Matrix<T> GetInverse(bool overwrite)
        {
            var inverse = base.GetInverse(false);
            var result = overwrite ? this : new SymmetricMatrix<T>(RowCount);
            inverse.CopyTo(result);
            return result;
        }

        /// <summary>Adds the outer product of <paramref name="vector"/> with itself.</summary>
        public SymmetricMatrix<T> AddOuterProduct(Vector<T> vector) { return AddOuterProduct(Operations<T>.One, vector); }

        /// <summary>Adds <paramref name="factor"/> times the outer product of <paramref name="vector"/> with itself.</summary>
        public SymmetricMatrix<T> AddOuterProduct(T factor, Vector<T> vector)
        {
            if (vector == null) throw new ArgumentNullException("vector");
            if (vector.Length != RowCount) throw new DimensionMismatchException("vector", DimensionType.Length);
            for (int j = 0; j < RowCount; j++)
                for (int i = 0; i <= j; i++)
                    storage[i, j] = Operations<T>.Add(storage[i, j], Operations<T>.Multiply(factor, Operations<T>.Multiply(vector.GetValue(i), vector.GetValue(j))));
            return this;
        }

        public static SymmetricMatrix<T> FromOuterProduct(Matrix<T> matrix) { return FromOuterProduct(matrix, MatrixOperationSide.Left); }

        /// <summary>A A^T when the transpose stands on the right (<paramref name="side"/> Right), A^T A otherwise.</summary>
        public static SymmetricMatrix<T> FromOuterProduct(Matrix<T> matrix, MatrixOperationSide side)
        {
            if (matrix == null) throw new ArgumentNullException("matrix");
            bool left = side == MatrixOperationSide.Right;
            int n = left ? matrix.RowCount : matrix.ColumnCount, m = left ? matrix.ColumnCount : matrix.RowCount;
            var result = new SymmetricMatrix<T>(n);
            for (int j = 0; j < n; j++)
                for (int i = 0; i <= j; i++)
                {
                    T sum = Operations<T>.Zero;
                    for (int k = 0; k < m; k++)
                        sum = Operations<T>.Add(sum, left
                            ? Operations<T>.Multiply(matrix.GetValue(i, k), matrix.GetValue(j, k))
                            : Operations<T>.Multiply(matrix.GetValue(k, i), matrix.GetValue(k, j)));
                    result.storage[i, j] = sum;
                }
            return result;
        }
    }

    /// <summary>A matrix whose only nonzero elements lie on its main diagonal.</summary>
    [Serializable]
    public partial class DiagonalMatrix<T> : Matrix<T>
    {
        T[] diagonal;

        public DiagonalMatrix(int dimension) : this(dimension, dimension, new T[dimension]) { }

        public DiagonalMatrix(int rowCount, int columnCount, T[] diagonal)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.FromStructure(Mathematics.MatrixStructure.Diagonal))
        {
            if (diagonal == null) throw new ArgumentNullException("diagonal");
            if (diagonal.Length < Math.Min(rowCount, columnCount)) throw new DimensionMismatchException("diagonal", DimensionType.Length);
            this.diagonal = diagonal;
        }

        public DiagonalMatrix(int rowCount, int columnCount, Vector<T> diagonal) : this(rowCount, columnCount, diagonal.ToArray()) { }

        public override bool IsSymmetrical { get { return RowCount == ColumnCount; } }
        public override bool IsUpperTriangular { get { return true; } }
        public override bool IsLowerTriangular { get { return true; } }

        public override T GetValue(int row, int column) { return row == column ? diagonal[row] : Operations<T>.Zero; }

        public override void SetValue(T value, int row, int column)
        {
            if (row == column) diagonal[row] = value;
            else if (!Operations<T>.IsZero(value)) throw new ComponentReadOnlyException();
        }

        public override bool IsElementWritable(int row, int column) { return row == column && !IsReadOnly; }
        public override void CloneData() { diagonal = (T[])diagonal.Clone(); }

        public override Matrix<T> Clone() { return new DiagonalMatrix<T>(RowCount, ColumnCount, (T[])diagonal.Clone()); }

        public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            if (rightHandSide == null) throw new ArgumentNullException("rightHandSide");
            if (RowCount != ColumnCount) throw Matrix.NotSquareException();
            if (rightHandSide.Length != RowCount) throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);
            bool conjugate = operation == TransposeOperation.Conjugate || operation == TransposeOperation.ConjugateTranspose;
            if (result == null) result = new DenseVector<T>(RowCount);
            for (int i = 0; i < RowCount; i++)
            {
                T d = conjugate ? Operations<T>.Conjugate(diagonal[i]) : diagonal[i];
                if (Operations<T>.IsZero(d)) throw new MatrixSingularException();
                result.SetValue(Operations<T>.Divide(rightHandSide.GetValue(i), d), i);
            }
            return result;
        }
    }
}
