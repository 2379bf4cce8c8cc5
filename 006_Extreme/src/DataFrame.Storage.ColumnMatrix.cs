/*
 * Holds a data frame's columns as the columns of one matrix whose elements all share the type A,
 * and hands those columns out as vectors. Reads, conversions and row selections work on the matrix
 * directly. An update that keeps the element type writes into the matrix in place. Appending,
 * inserting, removing and mapping columns instead build a VectorStorage that holds the matrix's
 * column vectors, so callers must use the storage each method returns rather than assume it is the
 * same object.
 */
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extreme
{
    /// <summary>
    /// Column-oriented storage backed by a single typed matrix, so GetCommonElementType is always A
    /// with no scan of the columns.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "This code works for any numeric type")]
    internal class ColumnMatrixStorage<A> : IDataFrameStorage, IEnumerable<IVector>
    {
        /// <summary>
        /// The backing matrix; column i of the frame is column i of this matrix.
        /// </summary>
        private Matrix<A> _matrix;

        public ColumnMatrixStorage(Matrix<A> matrix)
        {
            _matrix = matrix;
        }

        public IVector this[int index]
        {
            get
            {
                return _matrix.Columns[index];
            }
        }

        /// <summary>
        /// If the column is a Vector&lt;A&gt;, its values are copied into the existing matrix
        /// column and this instance is returned. Otherwise the columns move to a VectorStorage that
        /// can hold mixed types, and that new storage is returned.
        /// </summary>
        public IDataFrameStorage Set(IVector column, int index)
        {
            var v = column as Vector<A>;
            if (v == null)
            {
                var ar = new VectorStorage(_matrix.Columns);
                return ar.Set(column, index);
            }

            // Writes into the matrix column in place, so the column keeps its position and element
            // type.
            v.CopyTo(_matrix.Columns[index]);
            return this;
        }

        public IDataFrameStorage Clone()
        {
            // Wraps the same matrix instance, so a later in-place Set on either storage is seen
            // through both.
            return new ColumnMatrixStorage<A>(_matrix);
        }

        public Type GetCommonElementType()
        {
            return typeof(A);
        }

        /// <summary>
        /// Uses a reference cast when the requested type equals A, which avoids copying; otherwise
        /// it takes the converting path with non-strict conversion.
        /// </summary>
        public Matrix<T0> ToMatrix<T0>()
        {
            if (typeof(T0) == typeof(A))
            {
                return (Matrix<T0>)(object)_matrix;
            }

            return ToMatrix<T0>(true, false);
        }
        /// <summary>
        /// The flag for skipping mismatched columns is not read here, because every column has the
        /// same type A.
        /// </summary>
        public Matrix<U> ToMatrix<U>(bool skipMismatchedColumns = true, bool strict = false)
        {
            if (typeof(U) == typeof(A))
            {
                return (Matrix<U>)(object)_matrix;
            }

            // In strict mode only an exact type match is accepted, so any other U gives an empty
            // 0×0 matrix.
            if (strict)
            {
                return Matrix.Create<U>(0, 0);
            }

            // Builds a new matrix of the same shape and casts each column of A values into the
            // matching column of U.
            var matrix = Matrix.Create<U>(_matrix.RowCount, _matrix.ColumnCount);
            for (var i = 0; i < matrix.ColumnCount; i++)
            {
                _matrix.Columns[i].CastInto<U>(matrix.GetColumn(i));
            }

            return matrix;
        }

        public IDataFrameStorage SelectRows(int[] rowIndexes)
        {
            // The result keeps every column but only the chosen rows, in the order given;
            // duplicate indexes copy the same row more than once.
            var matrix = Matrix.Create<A>(rowIndexes.Length, _matrix.ColumnCount);
            var denseMatrix = _matrix as DenseMatrix<A>;
            if (denseMatrix == null)
            {
                for (var i = 0; i < rowIndexes.Length; i++)
                {
                    var v = _matrix.Rows[rowIndexes[i]].CopyTo(matrix.Rows[i]);
                }
            }
            else
            {
                // For a dense source, whole rows are copied straight between the raw storages,
                // each copy moving Count elements, one per column.
                var targetArray = matrix.Storage;
                var sourceArray = denseMatrix.Storage;
                var columnCount = Count;
                var raw = CoreImplementations<A>.RawLinearAlgebra;
                for (var i = 0; i < rowIndexes.Length; i++)
                {
                    raw.Copy(columnCount, sourceArray.Row(rowIndexes[i]), targetArray.Row(i));
                }
            }

            return new ColumnMatrixStorage<A>(matrix);
        }

        public IDataFrameStorage SelectRows(Subset subset)
        {
            return new ColumnMatrixStorage<A>(_matrix.GetRows(subset));
        }

        /// <summary>
        /// With stride 1 this returns a submatrix; the column range runs to ColumnCount - 1, so
        /// both end indexes are passed as inclusive.
        /// </summary>
        public IDataFrameStorage SelectRows(int startIndex, int endIndex, int stride)
        {
            if (stride == 1)
            {
                return new ColumnMatrixStorage<A>(_matrix.GetSubmatrix(startIndex, endIndex, 0, _matrix.ColumnCount - 1));
            }

            // Any other stride slices each column on its own and gives a VectorStorage rather than
            // a matrix-backed storage.
            return Map(a => a.As<A>().GetSlice(startIndex, endIndex, stride));
        }

        public Vector<U> GetRowAs<U>(int index)
        {
            return _matrix.GetRow(index).Cast<U>();
        }

        public int Count
        {
            get
            {
                return _matrix.ColumnCount;
            }
        }

        /// <summary>
        /// Copies the existing column vectors into an array one slot larger and puts the new column
        /// last; the result is a VectorStorage, so the new column may have any element type.
        /// </summary>
        public IDataFrameStorage Append(IVector column)
        {
            var additionalColumns = new IVector[_matrix.ColumnCount + 1];
            for (int i = 0; i < _matrix.ColumnCount; i++)
            {
                additionalColumns[i] = _matrix.Columns[i];
            }

            additionalColumns[additionalColumns.Length - 1] = column;

            return new VectorStorage(additionalColumns);
        }

        /// <summary>
        /// Columns before index keep their positions, the new column goes at index, and the rest
        /// shift right by one. For example, with 3 columns and index 1, the result is old 0, new,
        /// old 1, old 2.
        /// </summary>
        public IDataFrameStorage Insert(int index, IVector column)
        {
            var additionalColumns = new IVector[_matrix.ColumnCount + 1];
            for (int i = 0; i < index; i++)
            {
                additionalColumns[i] = _matrix.Columns[i];
            }

            additionalColumns[index] = column;

            for (int i = index + 1; i < additionalColumns.Length; i++)
            {
                additionalColumns[i] = _matrix.Columns[i - 1];
            }

            return new VectorStorage(additionalColumns);
        }

        /// <summary>
        /// Copies every column except the one at index, shifting later columns left by one.
        /// </summary>
        public IDataFrameStorage RemoveAt(int index)
        {
            var columns = new IVector[_matrix.ColumnCount - 1];
            int i;
            for (i = 0; i < index; i++)
            {
                columns[i] = _matrix.Columns[i];
            }

            for (i = index + 1; i < _matrix.ColumnCount; i++)
            {
                columns[i - 1] = _matrix.Columns[i];
            }

            return new VectorStorage(columns);
        }

        /// <summary>
        /// The function's results may have any element type, so they are gathered in a
        /// VectorStorage.
        /// </summary>
        public IDataFrameStorage Map(Func<IVector, IVector> function)
        {
            return new VectorStorage(_matrix.Columns.Select(function));
        }

        public IEnumerator<IVector> GetEnumerator()
        {
            return _matrix.Columns.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IDataFrameStorage Optimize()
        {
            return this;
        }

        /// <summary>
        /// Sets the row index and the column name on each column vector, then returns this same
        /// instance; the i-th name comes from columnIndex[i].
        /// </summary>
        public IDataFrameStorage WithIndexes<C>(IIndex rowIndex, Index<C> columnIndex)
        {
            for (int i = 0; i < Count; i++)
            {
                var column = this[i];
                column.Index = rowIndex;
                column.Name = new ColumnName<C>(columnIndex[i]);
            }

            return this;
        }
    }
}
