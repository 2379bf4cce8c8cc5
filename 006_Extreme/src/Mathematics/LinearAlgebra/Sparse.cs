using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    public abstract partial class Vector<T>
    {
        /// <summary>Gets the number of elements that are not zero (a sparse vector: that are stored).</summary>
        public virtual int NonzeroCount
        {
            get
            {
                int count = 0;
                for (int i = 0; i < Length; i++)
                    if (!Operations<T>.IsZero(GetValue(i))) count++;
                return count;
            }
        }

        /// <summary>Gets the elements that are not zero (a sparse vector: that are stored), by ascending index.</summary>
        public virtual IEnumerable<IndexValuePair<T>> NonzeroElements
        {
            get
            {
                for (int i = 0; i < Length; i++)
                {
                    T value = GetValue(i);
                    if (!Operations<T>.IsZero(value)) yield return new IndexValuePair<T>(i, value);
                }
            }
        }
    }

    public abstract partial class Matrix<T>
    {
        protected Matrix(SerializationInfo info, StreamingContext context)
            : this(info.GetInt32("rowCount"), info.GetInt32("columnCount")) { }

        /// <summary>Gets the elements that are not zero (a sparse matrix: that are stored), column by column.</summary>
        public virtual IEnumerable<RowColumnValueTriplet<T>> NonzeroElements
        {
            get
            {
                for (int j = 0; j < ColumnCount; j++)
                    for (int i = 0; i < RowCount; i++)
                    {
                        T value = GetValue(i, j);
                        if (!Operations<T>.IsZero(value)) yield return new RowColumnValueTriplet<T>(i, j, value);
                    }
            }
        }

        /// <summary>Gets the triangle that holds the values of a triangular, symmetric or Hermitian matrix.</summary>
        public MatrixTriangle MatrixTriangle { get { return Attributes.StoredTriangle; } }
        public MatrixTriangle StoredTriangle { get { return Attributes.StoredTriangle; } }
        public MatrixDiagonal MatrixDiagonal { get { return Attributes.MatrixDiagonal; } }

        /// <summary>Gets a submatrix, transposed when <paramref name="transpose"/> says so.</summary>
        public Matrix<T> GetSubmatrix(int startRow, int endRow, int rowStride, int startColumn, int endColumn, int columnStride,
            TransposeOperation transpose, Intent intent)
        {
            Matrix<T> result = GetSubmatrix(startRow, endRow, rowStride, startColumn, endColumn, columnStride, intent);
            if (transpose == TransposeOperation.Transpose) return result.Transpose();
            if (transpose == TransposeOperation.ConjugateTranspose) return result.ConjugateTranspose();
            return result;
        }

        public virtual Matrix<T> SwapRows(int row1, int row2)
        {
            for (int j = 0; j < ColumnCount; j++)
            {
                T temp = GetValue(row1, j);
                SetValue(GetValue(row2, j), row1, j);
                SetValue(temp, row2, j);
            }
            return this;
        }

        public virtual Vector<T> GetRowSums()
        {
            var result = new DenseVector<T>(RowCount);
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < RowCount; i++)
                    result[i] = Operations<T>.Add(result[i], GetValue(i, j));
            return result;
        }

        public virtual Vector<T> GetColumnSums()
        {
            var result = new DenseVector<T>(ColumnCount);
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < RowCount; i++)
                    result[j] = Operations<T>.Add(result[j], GetValue(i, j));
            return result;
        }

        /// <summary>Returns op(this) + factor * op(other), in <paramref name="result"/> when it is given.</summary>
        protected virtual Matrix<T> AddScaledAsLeftCore(TransposeOperation leftOperation, T factor, Matrix<T> other,
            TransposeOperation rightOperation, Matrix<T> result)
        {
            bool leftTransposed = leftOperation == TransposeOperation.Transpose || leftOperation == TransposeOperation.ConjugateTranspose;
            bool rightTransposed = rightOperation == TransposeOperation.Transpose || rightOperation == TransposeOperation.ConjugateTranspose;
            int rows = leftTransposed ? ColumnCount : RowCount, columns = leftTransposed ? RowCount : ColumnCount;
            if ((rightTransposed ? other.ColumnCount : other.RowCount) != rows || (rightTransposed ? other.RowCount : other.ColumnCount) != columns)
                throw new DimensionMismatchException(DimensionType.Row, "this", DimensionType.Row, "other");
            if (result == null) result = new DenseMatrix<T>(rows, columns);
            CopyTo(result, leftOperation);
            for (int j = 0; j < columns; j++)
                for (int i = 0; i < rows; i++)
                {
                    T value = rightTransposed ? other.GetValue(j, i) : other.GetValue(i, j);
                    if (rightOperation == TransposeOperation.Conjugate || rightOperation == TransposeOperation.ConjugateTranspose)
                        value = Operations<T>.Conjugate(value);
                    result.SetValue(Operations<T>.Add(result.GetValue(i, j), Operations<T>.Multiply(factor, value)), i, j);
                }
            return result;
        }
    }

    public static partial class Vector
    {
        public static SparseVector<T> CreateSparse<T>(int length) { return new SparseVector<T>(length, 4); }

        /// <summary>A sparse vector with room for <paramref name="fillFactor"/> times its length of nonzero elements.</summary>
        public static SparseVector<T> CreateSparse<T>(int length, double fillFactor)
        {
            return new SparseVector<T>(length, Math.Max(1, (int)(fillFactor * length)));
        }

        public static SparseVector<T> CreateSparse<T>(int length, int[] indexes, T[] values)
        {
            var result = new SparseVector<T>(length, values.Length);
            for (int i = 0; i < values.Length; i++) result.InsertValue(values[i], indexes[i]);
            return result;
        }

        /// <summary>A sparse vector that is one at <paramref name="index"/> and zero elsewhere.</summary>
        public static SparseVector<T> CreateSparseUnitVector<T>(int length, int index, ArrayMutability mutability)
        {
            var result = new SparseVector<T>(length, 1);
            result.InsertValue(Operations<T>.One, index);
            if (mutability == ArrayMutability.Immutable) result.Attributes = ArrayAttributes.ReadOnlyDefault;
            return result;
        }

        public static SparseVector<T> CreateSparseUnitVector<T>(int length, int index) { return CreateSparseUnitVector<T>(length, index, ArrayMutability.MutableValues); }
    }

    public static partial class Matrix
    {
        public static SparseCompressedColumnMatrix<T> CreateSparse<T>(int rowCount, int columnCount, int nonzeroCapacity)
        {
            return new SparseCompressedColumnMatrix<T>(rowCount, columnCount, nonzeroCapacity);
        }

        public static SparseCompressedColumnMatrix<T> CreateSparse<T>(int rowCount, int columnCount, int[] rows, int[] columns, T[] values)
        {
            var result = new SparseCompressedColumnMatrix<T>(rowCount, columnCount, values.Length);
            result.InsertEntries(values, rows, columns);
            return result;
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>A vector that stores only its nonzero elements, as index-value pairs sorted by index.</summary>
    [Serializable]
    public sealed partial class SparseVector<T> : Vector<T>
    {
        int[] indexes;
        T[] values;
        int count;

        internal SparseVector(int length, int capacity) : base(length, ArrayAttributes.Default | ArrayAttributes.Sparse)
        {
            indexes = new int[Math.Max(1, capacity)];
            values = new T[indexes.Length];
        }

        public override int NonzeroCount { get { return count; } }

        public override IEnumerable<IndexValuePair<T>> NonzeroElements
        {
            get { for (int k = 0; k < count; k++) yield return new IndexValuePair<T>(indexes[k], values[k]); }
        }

        int Find(int index) { return Array.BinarySearch(indexes, 0, count, index); }

        public override T GetValue(int index)
        {
            int k = Find(index);
            return k >= 0 ? values[k] : Operations<T>.Zero;
        }

        public override void SetValue(T value, int index)
        {
            if (IsReadOnly) throw new ComponentReadOnlyException();
            int k = Find(index);
            if (k >= 0)
            {
                if (Operations<T>.IsZero(value) && !keepExplicitZeros) Remove(k);
                else values[k] = value;
            }
            else if (!Operations<T>.IsZero(value)) Insert(~k, index, value);
        }

        void Remove(int k)
        {
            count--;
            Array.Copy(indexes, k + 1, indexes, k, count - k);
            Array.Copy(values, k + 1, values, k, count - k);
        }

        /// <summary>Stores a value at an index, whether or not it is zero.</summary>
        public void InsertValue(T value, int index)
        {
            if ((uint)index >= (uint)Length) throw new ArgumentOutOfRangeException("index");
            int k = Find(index);
            if (k >= 0) values[k] = value; else Insert(~k, index, value);
        }

        void Insert(int k, int index, T value)
        {
            if (count == indexes.Length)
            {
                Array.Resize(ref indexes, 2 * count + 1);
                Array.Resize(ref values, indexes.Length);
            }
            Array.Copy(indexes, k, indexes, k + 1, count - k);
            Array.Copy(values, k, values, k + 1, count - k);
            indexes[k] = index;
            values[k] = value;
            count++;
        }

        public override Vector<T> SetValue(T value)
        {
            count = 0;
            if (!Operations<T>.IsZero(value))
                for (int i = 0; i < Length; i++) Insert(count, i, value);
            return this;
        }

        public override Vector<T> MultiplyInPlace(T factor)
        {
            for (int k = 0; k < count; k++) values[k] = Operations<T>.Multiply(factor, values[k]);
            return this;
        }

        public override T DotProduct(Vector<T> vector)
        {
            if (vector == null) throw new ArgumentNullException("vector");
            if (vector.Length != Length) throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Length);
            T sum = Operations<T>.Zero;
            for (int k = 0; k < count; k++) sum = Operations<T>.Add(sum, Operations<T>.Multiply(values[k], vector.GetValue(indexes[k])));
            return sum;
        }

        public override Vector<T> Clone(CloningMethod method)
        {
            var result = new SparseVector<T>(Length, count);
            Array.Copy(indexes, result.indexes, count);
            Array.Copy(values, result.values, count);
            result.count = count;
            return result;
        }
    }

    /// <summary>
    /// A sparse matrix in compressed-column form: the row indexes and values of column j are at
    /// positions columnStarts[j] to columnStarts[j+1]-1, sorted by row.
    /// </summary>
    [Serializable]
    public sealed partial class SparseCompressedColumnMatrix<T> : SparseMatrix<T>
    {
        int[] columnStarts;
        int[] rowIndexes;
        T[] values;

        public SparseCompressedColumnMatrix(int rowCount, int columnCount, int nonzeroCapacity)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Full | ArrayAttributes.Sparse)
        {
            columnStarts = new int[columnCount + 1];
            rowIndexes = new int[Math.Max(1, nonzeroCapacity)];
            values = new T[rowIndexes.Length];
        }

        public override int NonzeroCount { get { return columnStarts[ColumnCount]; } }

        public override IEnumerable<RowColumnValueTriplet<T>> NonzeroElements
        {
            get
            {
                for (int j = 0; j < ColumnCount; j++)
                    for (int k = columnStarts[j]; k < columnStarts[j + 1]; k++)
                        yield return new RowColumnValueTriplet<T>(rowIndexes[k], j, values[k]);
            }
        }

        int Find(int row, int column)
        {
            int start = columnStarts[column];
            return Array.BinarySearch(rowIndexes, start, columnStarts[column + 1] - start, row);
        }

        protected override T SparseGetValue(int row, int column)
        {
            int k = Find(row, column);
            return k >= 0 ? values[k] : Operations<T>.Zero;
        }

        protected override void SparseSetValue(T value, int row, int column)
        {
            if (IsReadOnly) throw new ComponentReadOnlyException();
            int k = Find(row, column);
            if (k >= 0) values[k] = value;
            else if (!Operations<T>.IsZero(value)) Insert(~k, row, column, value);
        }

        /// <summary>Stores a value, whether or not it is zero.</summary>
        public override void InsertEntry(T value, int row, int column)
        {
            if ((uint)row >= (uint)RowCount) throw new ArgumentOutOfRangeException("row");
            if ((uint)column >= (uint)ColumnCount) throw new ArgumentOutOfRangeException("column");
            int k = Find(row, column);
            if (k >= 0) values[k] = value; else Insert(~k, row, column, value);
        }

        void Insert(int k, int row, int column, T value)
        {
            int n = NonzeroCount;
            if (n == rowIndexes.Length)
            {
                Array.Resize(ref rowIndexes, 2 * n + 1);
                Array.Resize(ref values, rowIndexes.Length);
            }
            Array.Copy(rowIndexes, k, rowIndexes, k + 1, n - k);
            Array.Copy(values, k, values, k + 1, n - k);
            rowIndexes[k] = row;
            values[k] = value;
            for (int j = column + 1; j <= ColumnCount; j++) columnStarts[j]++;
            IncrementNonzeroCount(1);
        }

        public override T[] GetNonzeroElements(out int[] rows, out int[] columns)
        {
            int n = NonzeroCount;
            rows = new int[n];
            columns = new int[n];
            T[] result = new T[n];
            for (int j = 0; j < ColumnCount; j++)
                for (int k = columnStarts[j]; k < columnStarts[j + 1]; k++)
                {
                    rows[k] = rowIndexes[k];
                    columns[k] = j;
                    result[k] = values[k];
                }
            return result;
        }

        public override Matrix<T> Clone()
        {
            var result = new SparseCompressedColumnMatrix<T>(RowCount, ColumnCount, NonzeroCount);
            Array.Copy(columnStarts, result.columnStarts, columnStarts.Length);
            Array.Copy(rowIndexes, result.rowIndexes, NonzeroCount);
            Array.Copy(values, result.values, NonzeroCount);
            result.IncrementNonzeroCount(NonzeroCount);
            return result;
        }

        public override Matrix<T> Transpose()
        {
            var result = new SparseCompressedColumnMatrix<T>(ColumnCount, RowCount, NonzeroCount);
            for (int j = 0; j < ColumnCount; j++)
                for (int k = columnStarts[j]; k < columnStarts[j + 1]; k++)
                    result.InsertEntry(values[k], j, rowIndexes[k]);
            return result;
        }

        public override Matrix<T> GetSubmatrix(int startRow, int endRow, int rowStride, int startColumn, int endColumn, int columnStride, Intent intent)
        {
            int rows = Math.Max(0, (endRow - startRow) / rowStride + 1), columns = Math.Max(0, (endColumn - startColumn) / columnStride + 1);
            var result = new SparseCompressedColumnMatrix<T>(rows, columns, NonzeroCount);
            for (int j = 0; j < columns; j++)
            {
                int column = startColumn + j * columnStride;
                for (int k = columnStarts[column]; k < columnStarts[column + 1]; k++)
                {
                    int offset = rowIndexes[k] - startRow;
                    if (offset >= 0 && offset % rowStride == 0 && offset / rowStride < rows)
                        result.InsertEntry(values[k], offset / rowStride, j);
                }
            }
            if (intent == Intent.ReadOnly || intent == Intent.ReadOnlyCopy || intent == Intent.ReadOnlyView)
                result.Attributes = ArrayAttributes.ReadOnlyDefault | ArrayAttributes.Full | ArrayAttributes.Sparse;
            return result;
        }

        protected override Vector<T> MultiplyAsLeftCore(TransposeOperation transpose, Vector<T> right, Vector<T> result)
        {
            bool conjugate = transpose == TransposeOperation.Conjugate || transpose == TransposeOperation.ConjugateTranspose;
            result.SetValue(Operations<T>.Zero);
            for (int j = 0; j < ColumnCount; j++)
            {
                T xj = transpose == TransposeOperation.None || transpose == TransposeOperation.Conjugate ? right.GetValue(j) : Operations<T>.Zero;
                T sum = Operations<T>.Zero;
                for (int k = columnStarts[j]; k < columnStarts[j + 1]; k++)
                {
                    T a = conjugate ? Operations<T>.Conjugate(values[k]) : values[k];
                    if (transpose == TransposeOperation.None || transpose == TransposeOperation.Conjugate)
                        result.SetValue(Operations<T>.Add(result.GetValue(rowIndexes[k]), Operations<T>.Multiply(a, xj)), rowIndexes[k]);
                    else
                        sum = Operations<T>.Add(sum, Operations<T>.Multiply(a, right.GetValue(rowIndexes[k])));
                }
                if (transpose == TransposeOperation.Transpose || transpose == TransposeOperation.ConjugateTranspose)
                    result.SetValue(sum, j);
            }
            return result;
        }
    }

    /// <summary>Factorizations of sparse matrices.</summary>
    internal static class SparseLUFactorization<T>
    {
        internal static class Factory
        {
            /// <summary>The LU decomposition of the matrix, computed on a dense copy.</summary>
            internal static LUDecomposition<T> Create(Matrix<T> matrix, bool overwrite)
            {
                return matrix.ToDenseMatrix().GetLUDecomposition(true);
            }
        }
    }

    /// <summary>
    /// The largest singular values and vectors of a sparse matrix, taken from the decomposition of
    /// its dense form.
    /// </summary>
    internal sealed class SparseSingularValueDecomposition<T> : SingularValueDecomposition<T>
    {
        internal SparseSingularValueDecomposition(SparseMatrix<T> matrix, SingularValueDecompositionFactors requestedFactors)
            : base(matrix.ToDenseMatrix(), requestedFactors, false) { }

        public double Tolerance { get; set; } = 3.552713678800501e-15;
        public int MaxSingularValues { get; set; } = -1;
        public int MaxDimension { get; set; } = -1;
        public int ShiftsPerRestart { get; set; } = -1;
        public int MaxIterations { get; set; } = 1000;
        public double OrthogonalityTolerance { get; set; } = 1e-12;
        public double MinRelativeGap { get; set; } = 0.002;

        public override void Decompose()
        {
            if (Done) return;
            var full = ((DenseMatrix<T>)BaseMatrix).GetSingularValueDecomposition(RequestedFactors, false);
            full.Decompose();
            int k = MaxSingularValues > 0 ? Math.Min(MaxSingularValues, full.SingularValues.Length) : full.SingularValues.Length;
            SingularValues = full.SingularValues.GetSubvector(0, k - 1).ToDenseVector();
            LeftSingularVectors = full.LeftSingularVectors?.GetSubmatrix(0, full.LeftSingularVectors.RowCount - 1, 0, k - 1);
            RightSingularVectors = full.RightSingularVectors?.GetSubmatrix(0, full.RightSingularVectors.RowCount - 1, 0, k - 1);
            Done = true;
        }
    }
}

namespace Extreme
{
    /// <summary>Argument checks of the sparse matrix classes.</summary>
    internal static class CommonParameterValidations
    {
        internal static void NotNull(object value, string name) { if (value == null) throw new ArgumentNullException(name); }

        internal static void ValidateSquare<T>(Mathematics.Matrix<T> matrix)
        {
            if (matrix.RowCount != matrix.ColumnCount) throw Mathematics.Matrix.NotSquareException();
        }

        internal static void ValidateMatrixSizesForAddition<T>(Mathematics.Matrix<T> left, Mathematics.TransposeOperation leftOperation,
            Mathematics.Matrix<T> right, Mathematics.TransposeOperation rightOperation)
        {
            bool lt = leftOperation == Mathematics.TransposeOperation.Transpose || leftOperation == Mathematics.TransposeOperation.ConjugateTranspose;
            bool rt = rightOperation == Mathematics.TransposeOperation.Transpose || rightOperation == Mathematics.TransposeOperation.ConjugateTranspose;
            if ((lt ? left.ColumnCount : left.RowCount) != (rt ? right.ColumnCount : right.RowCount))
                throw CommonExceptions.NotTheSameNumberOfRows("left", "right");
            if ((lt ? left.RowCount : left.ColumnCount) != (rt ? right.RowCount : right.ColumnCount))
                throw CommonExceptions.NotTheSameNumberOfColumns("left", "right");
        }
    }

    /// <summary>Exceptions for arguments whose sizes do not agree.</summary>
    internal static class CommonExceptions
    {
        internal static Exception NotTheSameLength(string name1, string name2)
        {
            return new Mathematics.DimensionMismatchException(Mathematics.DimensionType.Length, name1, Mathematics.DimensionType.Length, name2);
        }

        internal static Exception NotTheSameNumberOfRows(string name1, string name2)
        {
            return new Mathematics.DimensionMismatchException(Mathematics.DimensionType.Row, name1, Mathematics.DimensionType.Row, name2);
        }

        internal static Exception NotTheSameNumberOfColumns(string name1, string name2)
        {
            return new Mathematics.DimensionMismatchException(Mathematics.DimensionType.Column, name1, Mathematics.DimensionType.Column, name2);
        }
    }
}
