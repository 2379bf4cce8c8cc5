/*
 * Provides submatrix indexers that pair a row or column Range with any sequence of indexes on the
 * other axis, plus private vector views that read and write one matrix row, column or diagonal in
 * place. When the Range is Range.All, the indexers copy whole columns or rows one at a time,
 * either into a new dense or sparse result or from the assigned matrix into this one. Any other
 * Range is bounds-checked and then passed to the indexer overload that takes two index sequences.
 * The three vector classes keep a reference to the matrix and turn each vector index into a (row,
 * column) pair, so every read, write and writability check goes straight to the matrix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    public abstract partial class Matrix<T> : LinearOperator<T>, ISummarizable, IEquatable<Matrix<T>>, IDataFrame
    {
        /// <summary>
        /// Gets or sets the submatrix defined by a row range and a set of columns.
        /// </summary>
        /// <remarks>
        /// <para>
        /// If the coefficient matrix is sparse, the newly created submatrix will also be sparse.
        /// </para>
        /// <para>
        /// When setting the submatrix, use the special constant <see cref="Range.All"/> to
        /// indicate that all rows or columns must be included in the returned submatrix.
        /// </para>
        /// </remarks>
        /// <param name="rowRange">The range of indexes of the rows to be returned.</param>
        /// <param name="columnIndexes">The set of the indexes of the columns to be returned.</param>
        public Matrix<T> this[Range rowRange, IEnumerable<int> columnIndexes]
        {
            // Returns a new matrix with RowCount rows and one column per entry of columnIndexes,
            // in the order given, so a repeated index yields a repeated column. With columns {4,
            // 1} on a 5 x 6 matrix the result is 5 x 2, holding source column 4 and then source
            // column 1.
            get
            {
                if (columnIndexes == null)
                {
                    throw new ArgumentNullException("columnIndexes");
                }

                if (rowRange == Range.All)
                {
                    // Any row indexes accepted, columns specified, return all rows for each specified column.

                    IList<int> columnIndexesList = columnIndexes as IList<int> ?? columnIndexes.ToArray();

                    // Check whether to build a sparse matrix.
                    if (this.IsSparse)
                    {
                        // Create empty sparse matrix.
                        var sparseResult = Matrix.CreateSparse<T>(RowCount, columnIndexesList.Count);
                        // All column writes into the new sparse matrix happen between BeginUpdate
                        // and EndUpdate, and the result is returned only after EndUpdate has been
                        // called.
                        sparseResult.BeginUpdate();

                        // columnIndexesList is the caller's list or array when it is one, and
                        // otherwise a single ToArray snapshot, so Count and the indexer in this
                        // loop never re-enumerate a lazy sequence.
                        for (int i = 0; i < columnIndexesList.Count; i++)
                        {
                            int colIndex = columnIndexesList[i];
                            // Each index is checked when it is reached, so an index outside
                            // 0..ColumnCount-1 throws after earlier columns were already copied,
                            // and the partly filled result is dropped.
                            if (colIndex < 0 || colIndex >= ColumnCount)
                            {
                                throw new ArgumentOutOfRangeException("value");
                            }

                            sparseResult.SetColumn(i, GetColumn(colIndex));
                        }

                        sparseResult.EndUpdate();
                        return sparseResult;
                    }
                    else
                    {
                        // Create a dense matrix.
                        var result = Matrix.Create<T>(RowCount, columnIndexesList.Count);
                        for (int i = 0; i < columnIndexesList.Count; i++)
                        {
                            int colIndex = columnIndexesList[i];
                            if (colIndex < 0 || colIndex >= ColumnCount)
                            {
                                throw new ArgumentOutOfRangeException("value");
                            }

                            // Copies the source column into the view of column i taken from the
                            // dense result, filling that column of the result in place.
                            GetColumn(colIndex).CopyTo(result.GetColumn(i));
                        }
                        return result;
                    }
                }
                else
                {
                    // Arbitrary row range accepted.

                    if (rowRange.StartIndex < 0 || rowRange.StartIndex >= RowCount)
                    {
                        throw new ArgumentOutOfRangeException("rowRange");
                    }
                    // Both StartIndex and EndIndex must lie in 0..RowCount-1. With RowCount 5, a
                    // range from 1 to 4 passes, while one ending at 5 throws.
                    if (rowRange.EndIndex < 0 || rowRange.EndIndex >= RowCount)
                    {
                        throw new ArgumentOutOfRangeException("rowRange");
                    }
                    // The cast makes the range a plain sequence of row indexes, so overload
                    // resolution picks the indexer that takes two index sequences, and that
                    // indexer builds the submatrix.
                    return this[(IEnumerable<int>)rowRange, columnIndexes];
                }
            }
            // For each position i, column i of value is copied over column columnIndexes[i] of
            // this matrix. When an index is repeated, the later column of value overwrites the
            // earlier one.
            set
            {
                if (columnIndexes == null)
                {
                    throw new ArgumentNullException("columnIndexes");
                }

                if (rowRange == Range.All)
                {
                    // Any row indexes accepted, columns specified, sets all rows for each specified column.

                    IList<int> columnIndexesList = columnIndexes as IList<int> ?? columnIndexes.ToArray();
                    for (int i = 0; i < columnIndexesList.Count; i++)
                    {
                        int colIndex = columnIndexesList[i];
                        // Validation happens inside the loop, so when a bad index is found, the
                        // columns listed before it have already been overwritten.
                        if (colIndex < 0 || colIndex >= ColumnCount)
                        {
                            throw new ArgumentOutOfRangeException("value");
                        }
                        value.GetColumn(i).CopyTo(GetColumn(colIndex));
                    }
                    return;
                }
                else
                {
                    // Arbitrary row range accepted.

                    if (rowRange.StartIndex < 0 || rowRange.StartIndex >= RowCount)
                    {
                        throw new ArgumentOutOfRangeException("rowRange");
                    }
                    // Uses the same bounds rule as the getter: both ends of the row range must be
                    // valid row indexes before the assignment is delegated.
                    if (rowRange.EndIndex < 0 || rowRange.EndIndex >= RowCount)
                    {
                        throw new ArgumentOutOfRangeException("rowRange");
                    }
                    this[(IEnumerable<int>)rowRange, columnIndexes] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the submatrix defined by a set of rows and a column range.
        /// </summary>
        /// <remarks>
        /// <para>
        /// When accessing the submatrix, use the special constant <see cref="Range.All"/> to
        /// indicate that all rows or columns must be included in the returned submatrix.
        /// </para>
        /// </remarks>
        /// <param name="rowIndexes">The set of the indexes of the rows to be returned.</param>
        /// <param name="columnRange">The range of indexes of the columns to be returned.</param>
        public Matrix<T> this[IEnumerable<int> rowIndexes, Range columnRange]
        {
            // Mirrors the first indexer with the axes swapped. The result has one row per entry of
            // rowIndexes, in order, and all ColumnCount columns. Rows {3, 0} of a 4 x 2 matrix
            // give a 2 x 2 result whose row 0 is source row 3 and whose row 1 is source row 0.
            get
            {
                if (rowIndexes == null)
                {
                    throw new ArgumentNullException("rowIndexes");
                }

                if (columnRange == Range.All)
                {
                    // Any column indexes accepted, rows specified, return all columns for each specified row.

                    IList<int> rowIndexesList = rowIndexes as IList<int> ?? rowIndexes.ToArray();

                    // Check whether to build a sparse matrix.
                    if (this.IsSparse)
                    {
                        // Create empty sparse matrix.
                        var sparseResult = Matrix.CreateSparse<T>(rowIndexesList.Count, ColumnCount);
                        // The sparse result is filled column by column inside
                        // BeginUpdate/EndUpdate, and each source column is fetched once through
                        // GetColumn.
                        sparseResult.BeginUpdate();

                        for (int c = 0; c < ColumnCount; c++)
                        {
                            var column = GetColumn(c);
                            for (int i = 0; i < rowIndexesList.Count; i++)
                            {
                                int rowIndex = rowIndexesList[i];
                                // The row check is repeated for every column, so an invalid row
                                // index throws while the first column is being processed.
                                if (rowIndex < 0 || rowIndex >= RowCount)
                                {
                                    throw new ArgumentOutOfRangeException("value");
                                }

                                T value = column.GetValue(rowIndex);
                                // Only values that Operations<T>.IsZero rejects are stored, so
                                // zeros stay implicit in the new sparse matrix.
                                if (!Operations<T>.IsZero(value))
                                {
                                    sparseResult.SetValue(value, i, c);
                                }
                            }
                        }

                        sparseResult.EndUpdate();
                        return sparseResult;
                    }
                    else
                    {
                        // Create a dense matrix.
                        var result = Matrix.Create<T>(rowIndexesList.Count, ColumnCount);
                        for (int i = 0; i < rowIndexesList.Count; i++)
                        {
                            int rowIndex = rowIndexesList[i];
                            if (rowIndex < 0 || rowIndex >= RowCount)
                            {
                                throw new ArgumentOutOfRangeException("value");
                            }

                            // The dense path copies whole rows: the source row goes into the row
                            // view of the result at position i.
                            GetRow(rowIndex).CopyTo(result.GetRow(i));
                        }
                        return result;
                    }
                }
                else
                {
                    // Arbitrary column range accepted.

                    if (columnRange.StartIndex < 0 || columnRange.StartIndex >= ColumnCount)
                    {
                        throw new ArgumentOutOfRangeException("columnRange");
                    }
                    // Both ends of the column range must be valid column indexes, that is, in
                    // 0..ColumnCount-1.
                    if (columnRange.EndIndex < 0 || columnRange.EndIndex >= ColumnCount)
                    {
                        throw new ArgumentOutOfRangeException("columnRange");
                    }
                    // Casting the range to an index sequence routes the call to the indexer that
                    // takes two sequences.
                    return this[rowIndexes, (IEnumerable<int>)columnRange];
                }
            }
            // Row i of value is copied over row rowIndexes[i] of this matrix. When a row index is
            // repeated, the later row of value wins.
            set
            {
                if (rowIndexes == null)
                {
                    throw new ArgumentNullException("rowIndexes");
                }
                if (columnRange == Range.All)
                {
                    // Any column indexes accepted, rows specified, sets all columns for each specified row.

                    IList<int> rowIndexesList = rowIndexes as IList<int> ?? rowIndexes.ToArray();
                    for (int i = 0; i < rowIndexesList.Count; i++)
                    {
                        int rowIndex = rowIndexesList[i];
                        // The check runs on each iteration, so rows before an invalid index have
                        // already been overwritten when the exception is thrown.
                        if (rowIndex < 0 || rowIndex >= RowCount)
                        {
                            throw new ArgumentOutOfRangeException("value");
                        }

                        value.GetRow(i).CopyTo(GetRow(rowIndex));
                    }
                }
                else
                {
                    // Arbitrary column range accepted.
                    if (columnRange.StartIndex < 0 || columnRange.StartIndex >= ColumnCount)
                    {
                        throw new ArgumentOutOfRangeException("columnRange");
                    }
                    if (columnRange.EndIndex < 0 || columnRange.EndIndex >= ColumnCount)
                    {
                        throw new ArgumentOutOfRangeException("columnRange");
                    }
                    // A range other than Range.All is checked above and then assigned through the
                    // indexer that takes two sequences.
                    this[rowIndexes, (IEnumerable<int>)columnRange] = value;
                }
            }
        }

        /// <summary>
        /// Returns true exactly when index is at or beyond RowCount, that is, when it falls past
        /// the current rows.
        /// </summary>
        private bool EnsureRow(int index)
        {
            return index >= RowCount;
        }

        /// <summary>
        /// Makes the same test against ColumnCount and returns true when index lies past the
        /// current columns.
        /// </summary>
        private bool EnsureColumn(int index)
        {
            return index >= ColumnCount;
        }

        /// <summary>
        /// Wraps a matrix and exposes only its Columns and Rows collections, which are read from
        /// the wrapped instance on each access.
        /// </summary>
        private class UI
        {
            private Matrix<T> _matrix;

            public UI(Matrix<T> matrix)
            {
                _matrix = matrix;
            }

            public ColumnCollection<T> Columns
            {
                get
                {
                    return _matrix.Columns;
                }
            }

            public RowCollection<T> Rows
            {
                get
                {
                    return _matrix.Rows;
                }
            }
        }

        /// <summary>
        /// A vector view of part of one matrix row, where element index maps to column _startColumn
        /// + index * _columnStride of row _row. With a start of 1 and a stride of 2, elements 0, 1
        /// and 2 are columns 1, 3 and 5. The view stores no values, and every access goes to the
        /// matrix.
        /// </summary>
        private sealed class VectorThroughRow : Vector<T>
        {
            internal Matrix<T> _matrix;
            internal int _row;
            internal int _startColumn;
            internal int _columnStride;

            internal VectorThroughRow(int length, Matrix<T> matrix, int row, int startColumn, int columnCount, int columnStride, ArrayAttributes attributes) :
                base(length, attributes)
            {
                _matrix = matrix;
                _row = row;
                _startColumn = startColumn;
                _columnStride = columnStride;
            }

            public override bool IsElementWritable(int index)
            {
                return _matrix.IsElementWritable(_row, _startColumn + index * _columnStride);
            }

            public override bool TryEnsureWritable(int index)
            {
                if (_matrix.TryEnsureWritable(_row, _startColumn + index * _columnStride))
                {
                    return true;
                }
                return false;
            }

            public override bool TryEnsureWritable(int startIndex, int endIndex)
            {
                // Turns the half-open vector range startIndex..endIndex into the matrix columns of
                // its first element and of its last element, endIndex - 1, and passes these with
                // rows _row and _row + 1 to the matrix's range overload. With a start of 1 and a
                // stride of 2, indexes 0..3 give columns 1 and 5.
                if (_matrix.TryEnsureWritable(_row, _row + 1, _startColumn + startIndex * _columnStride, _startColumn + (endIndex - 1) * _columnStride))
                {
                    return true;
                }
                return false;
            }

            public override T GetValue(int index)
            {
                // Reads through the matrix's (row, column) indexer, so the value always reflects
                // the current contents of the matrix.
                return _matrix[_row, _startColumn + index * _columnStride];
            }

            public override void SetValue(T value, int index)
            {
                _matrix[_row, _startColumn + index * _columnStride] = value;
            }
        }

        /// <summary>
        /// The column counterpart of the row view: element index maps to row _startRow + index *
        /// _rowStride of column _column.
        /// </summary>
        private sealed class VectorThroughColumn : Vector<T>
        {
            internal Matrix<T> _matrix;
            internal int _column;
            internal int _startRow;
            internal int _rowStride = 1;

            internal VectorThroughColumn(int length, Matrix<T> matrix, int column, int startRow, int rowCount, int rowStride, ArrayAttributes attributes) :
                base(length, attributes)
            {
                _matrix = matrix;
                _column = column;
                _startRow = startRow;
                _rowStride = rowStride;
            }

            public override bool IsElementWritable(int index)
            {
                return _matrix.IsElementWritable(_startRow + index * _rowStride, _column);
            }

            public override bool TryEnsureWritable(int index)
            {
                if (_matrix.TryEnsureWritable(_startRow + index * _rowStride, _column))
                {
                    return true;
                }
                return false;
            }

            public override bool TryEnsureWritable(int startIndex, int endIndex)
            {
                // Passes the rows of the first and last vector elements, then _column and _column
                // + 1. With a start of 2 and a stride of 1, indexes 0..3 give rows 2 and 5.
                if (_matrix.TryEnsureWritable(_startRow + startIndex * _rowStride, _startRow + (endIndex - 1) * _rowStride, _column, _column + 1))
                {
                    return true;
                }
                return false;
            }

            public override T GetValue(int index)
            {
                var value = _matrix[_startRow + (index * _rowStride), _column];
                return value;
            }

            public override void SetValue(T value, int index)
            {
                _matrix[_startRow + index * _rowStride, _column] = value;
            }
        }

        /// <summary>
        /// A vector view of one diagonal: a positive _diagonal selects a diagonal above the main
        /// one, and a negative _diagonal selects one below it. For _diagonal 2, element 1 is (1,
        /// 3); for _diagonal -2, element 1 is (3, 1).
        /// </summary>
        private sealed class VectorThroughDiagonal : Vector<T>
        {
            internal Matrix<T> _matrix;
            internal int _diagonal;

            internal VectorThroughDiagonal(int length, Matrix<T> matrix, int diagonal, ArrayAttributes attributes) :
                base(length, attributes)
            {
                _matrix = matrix;
                _diagonal = diagonal;
            }

            public override bool IsElementWritable(int index)
            {
                // Above the main diagonal the row is the element index and the column is shifted
                // right. Otherwise the column is the element index and the row is shifted down by
                // -_diagonal.
                if (_diagonal > 0)
                {
                    return _matrix.IsElementWritable(index, _diagonal + index);
                }
                else
                {
                    return _matrix.IsElementWritable(index - _diagonal, index);
                }
            }

            public override bool TryEnsureWritable(int index)
            {
                if (_diagonal > 0)
                {
                    if (_matrix.TryEnsureWritable(index, _diagonal + index))
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (_matrix.TryEnsureWritable(index - _diagonal, index))
                    {
                        return true;
                    }
                    return false;
                }
            }

            public override bool TryEnsureWritable(int startIndex, int endIndex)
            {
                if (_diagonal > 0)
                {
                    // For a start of 0 and an end of 3 on diagonal 1, rows 0 to 3 and columns 1 to
                    // 4 are passed.
                    if (_matrix.TryEnsureWritable(startIndex, endIndex, _diagonal + startIndex, _diagonal + endIndex))
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    // On or below the main diagonal the rows are shifted by -_diagonal. For
                    // _diagonal -1, a start of 0 and an end of 3 give rows 1 to 4 and columns 0 to
                    // 3.
                    if (_matrix.TryEnsureWritable(startIndex - _diagonal, endIndex - _diagonal, startIndex, endIndex))
                    {
                        return true;
                    }
                    return false;
                }
            }

            public override T GetValue(int index)
            {
                // For _diagonal 0 the second branch gives (index - 0, index), which is the main
                // diagonal.
                var value = _diagonal > 0 ? _matrix[index, _diagonal + index] : _matrix[index - _diagonal, index];
                return value;
            }

            public override void SetValue(T value, int index)
            {
                // Here _diagonal 0 takes the first branch, which also resolves to (index, index),
                // so reads and writes address the same element.
                if (_diagonal >= 0)
                {
                    _matrix[index, _diagonal + index] = value;
                }
                else
                {
                    _matrix[index - _diagonal, index] = value;
                }
            }
        }
    }
}
