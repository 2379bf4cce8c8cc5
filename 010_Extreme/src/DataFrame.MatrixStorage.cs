using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics;
using Extreme.DataAnalysis;

namespace Extreme
{
    /// <summary>
    /// Represents a storage scheme where column vectors are stored in a matrix.
    /// </summary>
    class MatrixDataFrameStorage<T> : DataFrameStorage, IEnumerable<IVector> 
    {
        #region Private fields

        /// <summary>
        /// All columns share the element type T and live in this single matrix.
        /// </summary>
        private Matrix<T> columns;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixDataFrameStorage{T}"/> class.
        /// </summary>
        public MatrixDataFrameStorage(Matrix<T> columns)
        {
            this.columns = columns;
        }

        #endregion

        #region Indexed properties

        /// <summary>
        /// Gets the column vector at the specified index.
        /// </summary>
        public IVector this[int index]
        {
            get { return columns.Columns[index]; }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Replaces the column at the specified index.
        /// </summary>
        /// <param name="column">The new column.</param>
        /// <param name="index">The zero-based column index.</param>
        public DataFrameStorage SetColumn(IVector column, int index)
        {
            // Only a Vector<T> can be written into the matrix in place.
            var vector = column as Vector<T>;
            if (vector == null)
            {
                // Any other vector switches to list storage holding the current columns plus the
                // replacement. This instance is left unchanged, so callers must use the returned
                // storage.
                var storage = new ListDataFrameStorage(Types.AsIVectors<T>(columns.Columns));
                return storage.SetColumn(column, index);
            }
            // Copies values into the existing matrix column, so any storage sharing this matrix
            // (for example a Clone) sees the change.
            vector.CopyTo(columns.Columns[index]);
            return this;
        }

        /// <summary>
        /// Returns a <see cref="DataFrameStorage"/> object that contains the values of
        /// this object and is backed by a fully dense storage scheme.
        /// </summary>
        /// <returns>A <see cref="DataFrameStorage"/> object.</returns>
        public DataFrameStorage BuildDensifiedStore()
        {
            return this;
        }

        /// <summary>
        /// Returns a new instance of the <see cref="DataFrameStorage"/> class with a copy of the
        /// data stored in this instance.
        /// </summary>
        /// <returns>The new copy.</returns>
        public DataFrameStorage Clone()
        {
            // The clone wraps its own copy of the matrix, so writes through SetColumn on either
            // instance do not affect the other.
            return new MatrixDataFrameStorage<T>(columns.Clone());
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a new data frame the results from applying the specified operation to the elements 
        /// of this data frame.
        /// </summary>
        /// <param name="operation">A function that operates on the vector elements.</param>
        public DataFrameStorage ApplyFunction(
            Func<IVector, IVector> operation)
        {
            return new ListDataFrameStorage(this.Select(operation));
        }

        /// <summary>
        /// Gets the number of columns in this data frame.
        /// </summary>
        public int Count
        {
            get { return columns.ColumnCount; }
        }

        /// <summary>
        /// Returns the type of the elements of the columns.
        /// </summary>
        public Type GetElementType()
        {
            return typeof(T);
        }

        /// <summary>
        /// Returns the matrix row at the specified index.
        /// </summary>
        /// <typeparam name="TResult">The type into which to cast the vector elements.</typeparam>
        /// <returns>A vector object.</returns>
        public Vector<TResult> GetRow<TResult>(int index)
        {
            // Reads one row of the matrix and casts it to TResult.
            return columns.GetRow(index).Cast<TResult>();
        }

        /// <summary>
        /// Returns a new data frame with the columns of this frame but the selected rows only.
        /// </summary>
        /// <param name="startRow">The index of the first row to include in the selection.</param>
        /// <param name="endRow">The index of the last row to include in the selection.</param>
        /// <param name="step">The spacing between row indices.</param>
        /// <returns>A new data frame object.</returns>
        public DataFrameStorage GetRowRange(int startRow, int endRow, int step)
        {
            // A contiguous row range stays in matrix form as a submatrix over all columns, from
            // column 0 to ColumnCount - 1.
            if (step == 1)
            {
                return new MatrixDataFrameStorage<T>(
                    columns.GetSubmatrix(startRow, endRow, 0, columns.ColumnCount - 1));
            }
            else
            {
                // Other steps are sliced column by column, which produces list storage instead.
                return ApplyFunction(c => c.As<T>().GetSlice(startRow, endRow, step));
            }
        }

        /// <summary>
        /// Returns a new data frame with the columns of this frame but the selected rows only.
        /// </summary>
        /// <param name="rowIndices">The indices of the rows to select.</param>
        /// <returns>A new data frame object.</returns>
        public DataFrameStorage GetRowsAt(int[] rowIndices)
        {
            var rows = Matrix.Create<T>(rowIndices.Length, columns.ColumnCount);

            // A non-dense matrix is copied row by row through its row vectors. A dense matrix has
            // each row's raw storage copied directly with the core linear algebra copy.
            var denseSource = columns as DenseMatrix<T>;
            if (denseSource == null)
            {
                for (int rowIndex = 0; rowIndex < rowIndices.Length; rowIndex++)
                {
                    columns.Rows[rowIndices[rowIndex]].CopyTo(rows.Rows[rowIndex]);
                }
            }
            else
            {
                var resultData = rows.Storage;
                var data = denseSource.Storage;
                var columnCount = Count;

                var operations = CoreImplementations<T>.LinearAlgebra;

                for (int rowIndex = 0; rowIndex < rowIndices.Length; rowIndex++)
                {
                    // Copies columnCount elements from source row rowIndices[rowIndex] into row
                    // rowIndex of the result. Duplicate indices simply repeat a row.
                    operations.Copy(columnCount, data.Row(rowIndices[rowIndex]), resultData.Row(rowIndex));
                }
            }

            return new MatrixDataFrameStorage<T>(rows);
        }
                
        /// <summary>
        /// Returns a new DataFrame object resulting from converting the columns of this 
        /// matrix to the specified type.
        /// </summary>
        /// <typeparam name="TNew">The type into which to cast the column vector elements.</typeparam>
        public Matrix<TNew> GetMatrix<TNew>()
        {
            return GetMatrix<TNew>(true, false);
        }

        public Matrix<TNew> GetMatrix<TNew>(bool enforce = true, bool skipIncompatible = false)
        {
            // When the type is unchanged, the backing matrix itself is returned, not a copy, so
            // writes to it change this storage.
            if (typeof(TNew) == typeof(T))
                return (Matrix<TNew>) (object) columns;

            // Every column has type T and T differs from TNew here, so every column counts as
            // incompatible and the result is empty.
            if (skipIncompatible)
            {
                return Matrix.Create<TNew>(0, 0);
            }

            var result = Matrix.Create<TNew>(columns.RowCount, columns.ColumnCount);
                for (int j = 0; j < result.ColumnCount; j++)
                {
                    // Converts each column element-wise into the matching column of the new
                    // matrix.
                    columns.Columns[j].CastInto(result.GetColumn(j));
                }
                return result;
            
        }

        /// <summary>
        /// Inserts a column at the end of the data frame.
        /// </summary>
        /// <param name="column">The new column.</param>
        public DataFrameStorage InsertColumn(
            IVector column)
        {
            // The matrix is not resized. Instead the result is list storage over the existing
            // column vectors plus the new column.
            IVector[] cols = new IVector[this.columns.ColumnCount + 1];
            for (int i = 0; i < this.columns.ColumnCount; i++)
            {
                cols[i] = this.columns.Columns[i];
            }
            cols[cols.Length - 1] = column;

            return new ListDataFrameStorage(cols);
        }

        /// <summary>
        /// Inserts the column at the specified index.
        /// </summary>
        /// <param name="index">The index of the column.</param>
        /// <param name="column">The column.</param>
        public DataFrameStorage InsertColumn(
            int index, IVector column)
        {
            // Columns before index keep their position and the later ones shift right by one. For
            // example, with 3 columns and index 1 the result is c0, new, c1, c2.
            IVector[] cols = new IVector[this.columns.ColumnCount + 1];
            for (int i = 0; i < index; i++)
            {
                cols[i] = this.columns.Columns[i];
            }
            cols[index] = column;
            for (int i = index + 1; i < cols.Length; i++)
            {
                cols[i] = this.columns.Columns[i - 1];
            }

            return new ListDataFrameStorage(cols);
        }

        /// <summary>
        /// Removes the column at the specified index.
        /// </summary>
        /// <param name="index">The zero-based column index.</param>
        public DataFrameStorage RemoveColumn(int index)
        {
            // Builds a list one shorter that skips the column at index. For example, removing
            // index 1 from 4 columns gives c0, c2, c3.
            IVector[] cols = new IVector[this.columns.ColumnCount - 1];
            for (int i = 0; i < index; i++)
            {
                cols[i] = this.columns.Columns[i];
            }
            for (int i = index + 1; i < this.columns.ColumnCount; i++)
            {
                cols[i - 1] = this.columns.Columns[i];
            }

            return new ListDataFrameStorage(cols);
        }

        /// <summary>
        /// Return an enumerator that iterates through the collection.
        /// </summary>
        public IEnumerator<IVector> GetEnumerator()
        {
            // Exposes the matrix columns as IVector so that ApplyFunction and SetColumn can treat
            // them like list columns.
            return Types.AsIVectors<T>(columns.Columns).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public DataFrameStorage AssignColumnNames<TColName>(IIndex index, Index<TColName> names)
        {
            for (int i = 0; i < Count; i++)
            {
                // Each column view returned by the indexer gets its index and name set.
                var col = this[i];
                col.Index = index;
                col.Name = new NotTypedName<TColName>(names[i]);
            }
            return this;
        }

        #endregion
    }
}
