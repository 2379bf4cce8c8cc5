using System;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// A matrix whose elements lie in an array. In column-major order element (i, j) is at
    /// <c>Offset + i + j * LeadingDimension</c>; in row-major order at <c>Offset + i * LeadingDimension + j</c>.
    /// </summary>
    [Serializable]
    public partial class DenseMatrix<T> : Matrix<T>
    {
        T[] values;
        int offset, leadingDimension;
        MatrixElementOrder elementOrder;

        public DenseMatrix(int rowCount, int columnCount) : this(rowCount, columnCount, MatrixElementOrder.ColumnMajor) { }

        public DenseMatrix(int rowCount, int columnCount, MatrixElementOrder elementOrder)
            : this(rowCount, columnCount, new T[rowCount * columnCount], 0,
                  elementOrder == MatrixElementOrder.RowMajor ? columnCount : rowCount, elementOrder) { }

        public DenseMatrix(int rowCount, int columnCount, T[] values, MatrixElementOrder elementOrder)
            : this(rowCount, columnCount, values, 0, elementOrder == MatrixElementOrder.RowMajor ? columnCount : rowCount, elementOrder) { }

        public DenseMatrix(int rowCount, int columnCount, T[] values, bool reuseComponentArray, MatrixElementOrder elementOrder)
            : this(rowCount, columnCount, reuseComponentArray ? values : (T[])values.Clone(), elementOrder) { }

        public DenseMatrix(int rowCount, int columnCount, T[] values, int offset, int leadingDimension, MatrixElementOrder elementOrder)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Full)
        {
            if (values == null) throw new ArgumentNullException("values");
            if (elementOrder == MatrixElementOrder.NotApplicable) elementOrder = MatrixElementOrder.ColumnMajor;
            int inner = elementOrder == MatrixElementOrder.RowMajor ? columnCount : rowCount;
            int outer = elementOrder == MatrixElementOrder.RowMajor ? rowCount : columnCount;
            if (leadingDimension < Math.Max(1, inner)) throw new ArgumentOutOfRangeException("leadingDimension");
            if (rowCount > 0 && columnCount > 0 && offset + (outer - 1) * leadingDimension + inner > values.Length)
                throw new ArgumentOutOfRangeException("values");
            this.values = values;
            this.offset = offset;
            this.leadingDimension = leadingDimension;
            this.elementOrder = elementOrder;
        }

        public DenseMatrix(int rowCount, int columnCount, Array2D<T> storage)
            : this(rowCount, columnCount, storage.Values, storage.Offset, storage.LeadingDimension, MatrixElementOrder.ColumnMajor) { }

        public DenseMatrix(T[,] values) : this(values.GetLength(0), values.GetLength(1))
        {
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < RowCount; i++)
                    SetValue(values[i, j], i, j);
        }

        public DenseMatrix(int rowCount, int columnCount, Func<int, int, T> initializer) : this(rowCount, columnCount)
        {
            for (int j = 0; j < columnCount; j++)
                for (int i = 0; i < rowCount; i++)
                    SetValue(initializer(i, j), i, j);
        }

        public static DenseMatrix<T> GetIdentity(int dimension) { return Matrix.CreateIdentity<T>(dimension); }

        /// <summary>Adds <paramref name="factor"/> times x y^H to this matrix.</summary>
        public DenseMatrix<T> AddConjugateOuterProductInPlace(T factor, Vector<T> x, Vector<T> y)
        {
            for (int j = 0; j < ColumnCount; j++)
            {
                T f = Operations<T>.Multiply(factor, Operations<T>.Conjugate(y.GetValue(j)));
                for (int i = 0; i < RowCount; i++) SetValue(Operations<T>.Add(GetValue(i, j), Operations<T>.Multiply(f, x.GetValue(i))), i, j);
            }
            return this;
        }

        /// <summary>Adds x x^T to this matrix.</summary>
        public DenseMatrix<T> AddOuterProductInPlace(Vector<T> x) { return AddOuterProductInPlace(Operations<T>.One, x, x); }

        /// <summary>Adds <paramref name="factor"/> times x y^T to this matrix.</summary>
        public DenseMatrix<T> AddOuterProductInPlace(T factor, Vector<T> x, Vector<T> y)
        {
            for (int j = 0; j < ColumnCount; j++)
            {
                T f = Operations<T>.Multiply(factor, y.GetValue(j));
                for (int i = 0; i < RowCount; i++) SetValue(Operations<T>.Add(GetValue(i, j), Operations<T>.Multiply(f, x.GetValue(i))), i, j);
            }
            return this;
        }

        public override MatrixElementOrder ElementOrder { get { return elementOrder; } }
        public int LeadingDimension { get { return leadingDimension; } }

        /// <summary>The storage; for a row-major matrix it describes the transpose.</summary>
        public Array2D<T> Storage { get { return new Array2D<T>(values, offset, leadingDimension); } }

        /// <summary>The elements in column-major order: the storage itself, or a copy that <see cref="SetStorage"/> writes back.</summary>
        public Array2D<T> GetStorage()
        {
            if (elementOrder == MatrixElementOrder.ColumnMajor) return Storage;
            return new Array2D<T>(ToArray(MatrixElementOrder.ColumnMajor), 0, Math.Max(1, RowCount));
        }

        public void SetStorage(Array2D<T> storage)
        {
            if (elementOrder == MatrixElementOrder.ColumnMajor && storage == Storage) return;
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < RowCount; i++)
                    SetValue(storage[i, j], i, j);
        }

        int Index(int row, int column)
        {
            return elementOrder == MatrixElementOrder.RowMajor ? offset + row * leadingDimension + column : offset + row + column * leadingDimension;
        }

        public override T GetValue(int row, int column) { return values[Index(row, column)]; }
        public override void SetValue(T value, int row, int column) { values[Index(row, column)] = value; }

        public override DenseMatrix<T> AsDenseMatrix() { return this; }

        public override Matrix<T> Clone()
        {
            var result = new DenseMatrix<T>(RowCount, ColumnCount, elementOrder);
            CopyTo(result);
            return result;
        }

        public override void CloneData()
        {
            T[] copy = ToArray(elementOrder);
            values = copy;
            offset = 0;
            leadingDimension = Math.Max(1, elementOrder == MatrixElementOrder.RowMajor ? ColumnCount : RowCount);
        }

        public override Vector<T> GetColumn(int column, int startRow, int endRow, int rowStride, Intent intent)
        {
            if (intent == Intent.ReadOnlyCopy || intent == Intent.WritableCopy) return base.GetColumn(column, startRow, endRow, rowStride, intent);
            if ((uint)column >= (uint)ColumnCount) throw new ArgumentOutOfRangeException("column");
            int length = Math.Max(0, (endRow - startRow) / rowStride + 1);
            int step = elementOrder == MatrixElementOrder.RowMajor ? leadingDimension : 1;
            return new DenseVector<T>(length, values, length == 0 ? 0 : Index(startRow, column), step * rowStride);
        }

        public override Vector<T> GetRow(int row, int startColumn, int endColumn, int columnStride, Intent intent)
        {
            if (intent == Intent.ReadOnlyCopy || intent == Intent.WritableCopy) return base.GetRow(row, startColumn, endColumn, columnStride, intent);
            if ((uint)row >= (uint)RowCount) throw new ArgumentOutOfRangeException("row");
            int length = Math.Max(0, (endColumn - startColumn) / columnStride + 1);
            int step = elementOrder == MatrixElementOrder.RowMajor ? 1 : leadingDimension;
            return new DenseVector<T>(length, values, length == 0 ? 0 : Index(row, startColumn), step * columnStride);
        }

        public override Vector<T> GetDiagonal(int index, Intent intent)
        {
            if (intent == Intent.ReadOnlyCopy || intent == Intent.WritableCopy) return base.GetDiagonal(index, intent);
            int row = index < 0 ? -index : 0, column = index > 0 ? index : 0;
            int length = Math.Max(0, Math.Min(RowCount - row, ColumnCount - column));
            return new DenseVector<T>(length, values, length == 0 ? 0 : Index(row, column), leadingDimension + 1);
        }
    }
}
