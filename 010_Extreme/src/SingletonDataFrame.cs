/*
 * Presents one or more column vectors through the IDataFrame interface, with a string column index
 * and a row index supplied by the caller or taken from the column, so a single selected column can
 * be treated as a data frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
	// Used for the result of a column selection that yields only one column.
	class SingletonDataFrame : IDataFrame
	{
		IVector[] columns;
		Index<string> columnIndex;
		IIndex rowIndex;

		public SingletonDataFrame(IVector column, string columnName)
		{
			columns = new IVector[1] { column };
			// Column name
			var keyAsIndex = column.Name;
			// A name already on the vector takes precedence; the columnName argument is used only
			// when that name is null.
			if (keyAsIndex == null)
				columnIndex = new SingletonIndex<string>(columnName);
			else
				columnIndex = new SingletonIndex<string>(keyAsIndex.ToString());
			// Without an index on the vector, rows get a default index sized to the column's
			// length.
			rowIndex = column.Index ?? Index.Default(column.Length);
		}

		public SingletonDataFrame(IVector[] columns, IIndex rowIndex, Index<string> columnIndex)
		{
			this.columns = columns;
			this.rowIndex = rowIndex;
			this.columnIndex = columnIndex;
		}

		public int RowCount
		{
			// The row count comes from the first column only.
			get { return columns[0].Length; }
		}

		public int ColumnCount
		{
			get { return columns.Length; }
		}

		public IIndex ColumnIndex
		{
			get
			{
				return columnIndex;
			}
		}

		public IIndex RowIndex
		{
			get
			{
				return rowIndex;
			}
		}

		public IVector this[int index]
		{
			get
			{
				return columns[index];
			}
		}

		public IVector GetColumn<C>(C key)
		{
			// Keys of any type are matched through their string form, and a negative position
			// means the name is absent.
			int i = columnIndex.Lookup(key.ToString());
			if (i < 0)
				throw new KeyNotFoundException();
			return this[i];
		}
	}
}
