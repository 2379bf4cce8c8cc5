/*
 * Implements IDataFrame over an array of column vectors that share one row index and a
 * string-keyed column index. One constructor wraps a single vector: it names the column from the
 * vector's name, or from the default name, and takes the vector's own row index. The other
 * constructor takes columns and indexes already built. Row enumeration, row selection by position
 * and column lookup by key all read through the same columns array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Statistics;

namespace Extreme
{
    internal class ZS : IDataFrame
    {
        /// <summary>
        /// Position j here is column j of cix, and all columns are read with the same row
        /// positions.
        /// </summary>
        IVector[] columns;
        Index<string> cix;
        IIndex rix;

        public ZS(IVector column, string defaultColumnName)
        {
            columns = new IVector[] { column };
            
            var name = column.Name;
            if (name == null)
            {
                cix = new QT<string>(defaultColumnName);
            }
            else
            {
                cix = new QT<string>(name.ToString());
            }

            // With no index on the vector, a default index sized to the column's length is used.
            this.rix = column.Index ?? Index.Default(column.Length);
        }
        public ZS(IVector[] columns, IIndex rowIndex, Index<string> columnIndex)
        {
            this.columns = columns;
            this.rix = rowIndex;
            this.cix = columnIndex;
        }

        /// <summary>
        /// Renames in place so each name differs from all earlier ones; for example ["a","a",null]
        /// with default "Col" becomes ["a","a_1","Col1"], and ["Col1",null] becomes ["Col1","Col2"]
        /// because "Col1" is already taken.
        /// </summary>
        static void MakeColumnNamesUnique(string[] columnNames, string defaultColumnName)
        {
            int defaultColumnNameIndex = 0;

            for (int i = 0; i < columnNames.Length; i++)
            {
                string columnName = columnNames[i];
                string str = columnName;
                int suffixIndex = 0;

                if (String.IsNullOrEmpty(columnName))
                {
                    columnName = defaultColumnName + (++defaultColumnNameIndex).ToString();
                }

                // Only entries before i are searched, and those already hold their final names.
                while (Array.IndexOf(columnNames, columnName, 0, i) >= 0) // "while" in case a column is named "name_1"
                {
                    if (str != null)
                    {
                        columnName = str + "_" + (++suffixIndex).ToString();
                    }
                    else
                    {
                        columnName = defaultColumnName + (++defaultColumnNameIndex).ToString();
                    }
                    columnNames[i] = columnName;
                }

                // A null name gets its generated name stored here even when no clash sent it
                // through the loop.
                if (str == null)
                {
                    columnNames[i] = columnName;
                }
            }
        }

        #region IDataFrame Members

        IEnumerable<IVector> IDataFrame.Rows
        {
            get
            {
                // One row object is yielded on every step, and the values array it was built from
                // is refilled before each yield, so a caller should read a row before moving on.
                Vector<object> row;
                object[] values = new object[this.ColumnCount];
                row = Vector.Create<object>(values, ArrayMutability.Immutable);
                row.Index = this.cix;

                for (int i = 0; i < this.RowCount; i++)
                {
                    for (int j = 0; j < this.columns.Length; j++)
                    {
                        values[j] = columns[j].GetValue(i);
                    }
                    yield return row;
                }
            }
        }

        IDataFrame IDataFrame.GetRows(IEnumerable<int> rowPositions)
        {
            // The positions are enumerated once, so the row index and every column are cut with
            // the same list and stay aligned; the column index is shared with the new frame.
            int[] r = rowPositions.ToArray();

            var rix = this.rix[r];
            return new ZS(
                this.columns.Select<IVector,IVector>(column=>column.GetValues(r)).ToArray<IVector>(),
                rix,
                this.cix);

        }

        #endregion

        #region IDataFrame Members

        public int RowCount
        {
            // The first column's length stands for all columns, so at least one column is
            // required.
            get { return this.columns[0].Length; }
        }

        public int ColumnCount
        {
            get { return this.columns.Length; }
        }        

        public IIndex ColumnIndex
        {
            get { return this.cix; }
        }

        public IIndex RowIndex
        {
            get { return this.rix; }
        }

        public IVector this[int index]
        {
            get { return this.columns[index]; }
        }

        public IVector GetColumn<C>(C key)
        {
            // Any key type is matched by its string form; a missing key makes Lookup return a
            // negative position, which is reported as KeyNotFoundException.
            var i = this.cix.Lookup(key.ToString());
            if (i < 0)
            {
                throw new KeyNotFoundException();
            }

            return this[i];
        }

        #endregion
    }


}
