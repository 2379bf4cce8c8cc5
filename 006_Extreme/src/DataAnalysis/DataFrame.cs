using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.DataAnalysis
{
    /// <summary>Creates data frames.</summary>
    public static partial class DataFrame
    {
        /// <summary>The text that stands for a missing value when a data frame is written or shown.</summary>
        public static string DefaultMissingValueLabel = string.Empty;

        /// <summary>A data frame whose columns are <paramref name="columns"/>, keyed by the two indexes.</summary>
        public static DataFrame<R, C> FromColumns<R, C>(IEnumerable<IVector> columns, Index<R> rowIndex, Index<C> columnIndex)
        {
            return new DataFrame<R, C>(columns, rowIndex, columnIndex);
        }

        /// <summary>A data frame whose columns are those of <paramref name="matrix"/>.</summary>
        public static DataFrame<R, C> FromMatrix<R, C, T>(Matrix<T> matrix, Index<R> rowIndex, Index<C> columnIndex)
        {
            if (matrix == null) throw new ArgumentNullException("matrix");
            return new DataFrame<R, C>(Enumerable.Range(0, matrix.ColumnCount).Select(j => (IVector)matrix.GetColumn(j).Clone()), rowIndex, columnIndex);
        }

        /// <summary>
        /// A data frame of the columns of <paramref name="table"/>, rows keyed by position: numeric columns become
        /// vectors of doubles (a null field is missing), the others hold their values as they are.
        /// </summary>
        public static DataFrame<long, string> FromDataTable(DataTable table)
        {
            if (table == null) throw new ArgumentNullException("table");
            int n = table.Rows.Count;
            var columns = new List<IVector>();
            foreach (DataColumn column in table.Columns)
            {
                int j = column.Ordinal;
                if (JU.AB(column.DataType))
                    columns.Add(Vector.Create<double>(n, i => table.Rows[i].IsNull(j) ? double.NaN : Convert.ToDouble(table.Rows[i][j], CultureInfo.InvariantCulture)));
                else if (column.DataType == typeof(DateTime))
                    columns.Add(Vector.Create<DateTime>(n, i => table.Rows[i].IsNull(j) ? default(DateTime) : (DateTime)table.Rows[i][j]));
                else
                    columns.Add(Vector.Create<string>(n, i => table.Rows[i].IsNull(j) ? null : Convert.ToString(table.Rows[i][j], CultureInfo.InvariantCulture)));
            }
            return new DataFrame<long, string>(columns, Index.Default(n),
                Index.Create(table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
        }
    }

    /// <summary>
    /// A table of columns (vectors, possibly of different element types) of equal length; rows are keyed by
    /// <typeparamref name="R"/> values, columns by <typeparamref name="C"/> values.
    /// </summary>
    public partial class DataFrame<R, C> : IDataFrame
    {
        IDataFrameStorage columns = new VectorStorage();
        Index<R> rowIndex;
        Index<C> columnIndex;

        /// <summary>An empty data frame; the first column added fixes the number of rows.</summary>
        public DataFrame()
        {
            columnIndex = Index.Create(new C[0]);
        }

        public DataFrame(IEnumerable<IVector> columns, Index<R> rowIndex, Index<C> columnIndex)
            : this(new VectorStorage(columns ?? throw new ArgumentNullException("columns")), rowIndex, columnIndex)
        {
        }

        /// <summary>A data frame over <paramref name="storage"/>, whose columns get the two indexes as their keys.</summary>
        internal DataFrame(IDataFrameStorage storage, Index<R> rowIndex, Index<C> columnIndex)
        {
            if (columnIndex == null) throw new ArgumentNullException("columnIndex");
            if (storage.Count != columnIndex.Length) throw new DimensionMismatchException("columnIndex", DimensionType.Length);
            int rows = storage.Count == 0 ? (rowIndex == null ? 0 : rowIndex.Length) : storage[0].Length;
            if (storage.Any(c => c.Length != rows)) throw new DimensionMismatchException("columns", DimensionType.Length);
            this.rowIndex = rowIndex ?? DefaultRowIndex(rows);
            if (this.rowIndex != null && this.rowIndex.Length != rows) throw new DimensionMismatchException("rowIndex", DimensionType.Length);
            this.columnIndex = columnIndex;
            this.columns = storage.WithIndexes(this.rowIndex, columnIndex);
        }

        /// <summary>A data frame whose columns are those of a matrix of <typeparamref name="T"/>, which it shares.</summary>
        internal class VDB<T> : DataFrame<R, C>
        {
            public VDB(Matrix<T> matrix, Index<R> rowIndex, Index<C> columnIndex)
                : base(new ColumnMatrixStorage<T>(matrix), rowIndex, columnIndex)
            {
            }
        }

        static Index<R> DefaultRowIndex(int rows) => Index.Default(rows) as Index<R>;

        public Index<R> RowIndex => rowIndex;
        public Index<C> ColumnIndex => columnIndex;
        IIndex IDataFrame.RowIndex => rowIndex;
        IIndex IDataFrame.ColumnIndex => columnIndex;

        public int RowCount => columns.Count == 0 ? (rowIndex == null ? 0 : rowIndex.Length) : columns[0].Length;
        public int ColumnCount => columns.Count;

        /// <summary>The column at position <paramref name="index"/>.</summary>
        public IVector this[int index] => columns[index];

        /// <summary>The column whose key is <paramref name="key"/>.</summary>
        public IVector this[C key] => this[Position(key)];

        int Position(C key)
        {
            int position = columnIndex.Lookup(key);
            if (position < 0) throw new KeyNotFoundException("The data frame has no column '" + key + "'.");
            return position;
        }

        /// <summary>The column whose key is <paramref name="key"/>, as a vector of <typeparamref name="T"/>.</summary>
        public Vector<T> GetColumn<T>(C key) => this[key].As<T>();

        IVector IDataFrame.GetColumn<K>(K key)
        {
            int position = ((IIndex)columnIndex).Lookup(key);
            if (position < 0) throw new KeyNotFoundException("The data frame has no column '" + key + "'.");
            return this[position];
        }

        /// <summary>Appends <paramref name="column"/> under <paramref name="key"/> and returns this data frame.</summary>
        public DataFrame<R, C> AddColumn(C key, IVector column)
        {
            if (column == null) throw new ArgumentNullException("column");
            if (columnIndex.Lookup(key) >= 0) throw new ArgumentException("The data frame already has a column '" + key + "'.", "key");
            if (columns.Count == 0 && (rowIndex == null || rowIndex.Length != column.Length)) rowIndex = DefaultRowIndex(column.Length);
            else if (column.Length != RowCount) throw new DimensionMismatchException("column", DimensionType.Length);
            columnIndex = columnIndex.Append(key);
            columns = columns.Append(column).WithIndexes(rowIndex, columnIndex);
            return this;
        }

        public DataFrame<R, C> AddColumn<T>(C key, Vector<T> column) => AddColumn(key, (IVector)column);

        IEnumerable<IVector> IDataFrame.Rows
        {
            get
            {
                for (int i = 0; i < RowCount; i++)
                {
                    int row = i;
                    yield return Vector.Create<object>(ColumnCount, j => this[j].GetValue(row));
                }
            }
        }

        /// <summary>The data frame of the rows at the listed positions.</summary>
        public DataFrame<R, C> GetRows(IEnumerable<int> indexes)
        {
            int[] rows = indexes.ToArray();
            return new DataFrame<R, C>(columns.SelectRows(rows), rowIndex == null ? null : rowIndex[rows], columnIndex);
        }

        IDataFrame IDataFrame.GetRows(IEnumerable<int> indexes) => GetRows(indexes);

        /// <summary>The values of the columns as a matrix of <typeparamref name="T"/>.</summary>
        public Matrix<T> ToMatrix<T>()
        {
            return columns.ToMatrix<T>(false, false);
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            text.Append(string.Join("\t", new[] { string.Empty }.Concat(columnIndex.Select(k => Convert.ToString(k, CultureInfo.CurrentCulture))))).AppendLine();
            for (int i = 0; i < RowCount; i++)
            {
                text.Append(rowIndex == null ? i.ToString(CultureInfo.CurrentCulture) : Convert.ToString(rowIndex[i], CultureInfo.CurrentCulture));
                foreach (var column in columns)
                    text.Append('\t').Append(column.IsMissing(i) ? DataFrame.DefaultMissingValueLabel : Convert.ToString(column.GetValue(i), CultureInfo.CurrentCulture));
                text.AppendLine();
            }
            return text.ToString();
        }
    }
}
