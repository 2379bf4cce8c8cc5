using System.Collections.Generic;
using System.Linq;
using Extreme.DataAnalysis;

namespace Extreme.Mathematics
{
    // The data-frame face of a matrix: its columns are the variables, rows and columns are keyed 0, 1, 2... unless set.
    public abstract partial class Matrix<T> : IDataFrame
    {
        IIndex rowIndex, columnIndex;

        public IIndex RowIndex
        {
            get { return rowIndex ?? (rowIndex = new DiscreteIndex(RowCount)); }
            set { rowIndex = value; }
        }

        public IIndex ColumnIndex
        {
            get { return columnIndex ?? (columnIndex = new DiscreteIndex(ColumnCount)); }
            set { columnIndex = value; }
        }

        IVector IDataFrame.this[int index] => KeyedColumn(index);

        /// <summary>The column whose key in <see cref="ColumnIndex"/> is <paramref name="key"/>.</summary>
        public IVector GetColumn<C>(C key)
        {
            int column = ColumnIndex.Lookup(key);
            if (column < 0) throw new KeyNotFoundException();
            return KeyedColumn(column);
        }

        IEnumerable<IVector> IDataFrame.Rows => Enumerable.Range(0, RowCount).Select(i => (IVector)GetRow(i));

        IDataFrame IDataFrame.GetRows(IEnumerable<int> indexes)
        {
            int[] rows = indexes.ToArray();
            return Matrix.Create<T>(rows.Length, ColumnCount, (i, j) => this[rows[i], j]);
        }

        /// <summary>The submatrix of the listed rows and columns (in that order).</summary>
        public Matrix<T> this[IEnumerable<int> rowIndexes, IEnumerable<int> columnIndexes]
        {
            get
            {
                int[] rows = rowIndexes.ToArray(), columns = columnIndexes.ToArray();
                return Matrix.Create<T>(rows.Length, columns.Length, (i, j) => this[rows[i], columns[j]]);
            }
            set
            {
                int[] rows = rowIndexes.ToArray(), columns = columnIndexes.ToArray();
                for (int j = 0; j < columns.Length; j++)
                    for (int i = 0; i < rows.Length; i++)
                        this[rows[i], columns[j]] = value[i, j];
            }
        }

        Vector<T> KeyedColumn(int column)
        {
            Vector<T> result = GetColumn(column);
            result.Index = RowIndex;
            return result;
        }
    }
}
