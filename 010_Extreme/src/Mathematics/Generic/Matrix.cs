using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Represents an abstract class for matrices.
    /// </summary>
    /// <typeparam name="T">Type of the matrix elements.</typeparam>
    public abstract partial class Matrix<T> : Mathematics.Generic.LinearAlgebra.LinearOperator<T>,
        IFormattable, IDisposable, ISummarizable, IEquatable<Matrix<T>>
    {
        #region Indexers

        /// <summary>
        /// Sets the value at the specified row and column.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <param name="row">The zero-based row index.</param>
        /// <param name="column">The zero-based column index.</param>
        public abstract void SetValue(T value, int row, int column);

        #endregion

        #region Basic methods

        /// <summary>
        /// Clones the shape of this matrix (not its values).
        /// </summary>
        /// <param name="method">The cloning method.</param>
        /// <returns>The cloned matrix.</returns>
        public virtual Matrix<T> CloneShape(Mathematics.LinearAlgebra.CloningMethod method)
        {
            // Each supported cloning method yields a fresh zero-filled matrix of the same shape.
            // The storage is sparse only when this matrix is sparse, so the shape clone keeps this
            // matrix's storage kind.
            switch (method)
            {
                case Mathematics.LinearAlgebra.CloningMethod.Exact:
                case Mathematics.LinearAlgebra.CloningMethod.NonzeroElementsWritable:
                case Mathematics.LinearAlgebra.CloningMethod.AllElementsWritable:
                    if (this.IsSparse)
                        return Matrix<T>.CreateSparse(this.RowCount, this.ColumnCount);
                    else
                        return Matrix<T>.Create(this.RowCount, this.ColumnCount);
                // Any other cloning method is rejected.
                default:
                    throw new ArgumentOutOfRangeException("method");
            }
        }

        /// <summary>
        /// Returns a dense version of this matrix.
        /// </summary>
        /// <returns>The dense matrix.</returns>
        public Mathematics.Generic.LinearAlgebra.DenseMatrix<T> AsDenseMatrix()
        {
            // A matrix that is already dense is returned itself, without a copy. Writes to the
            // returned matrix then change this matrix.
            Mathematics.Generic.LinearAlgebra.DenseMatrix<T> result =
                this as Mathematics.Generic.LinearAlgebra.DenseMatrix<T>;

            if (!object.ReferenceEquals(result, null))
                return result;

            // Any other storage kind is converted through a full data copy.
            return this.ToDenseMatrix();
        }

        /// <summary>
        /// Returns a dense  matrix instance based on the current matrix.
        /// </summary>
        /// <returns>The dense matrix.</returns>
        /// <remarks>
        /// <para>The method returns a new
        /// dense matrix with the same shape and element values. This is a data
        /// copy operation.</para>
        /// </remarks>
        public Mathematics.Generic.LinearAlgebra.DenseMatrix<T> ToDenseMatrix()
        {
            // ToArray supplies the values in the column-major order that is declared to Create
            // below, so the element positions line up.
            T[] values = ToArray();
            var result = Matrix<T>.Create(RowCount, ColumnCount, values, 
                MatrixElementOrder.ColumnMajor, true);

            // The metadata is shared with this matrix, not copied.
            result.metaData = this.metaData;

            return result;
        }

        /// <summary>
        /// Creates a shallow copy of this matrix.
        /// </summary>
        /// <returns>A shallow copy of this matrix.</returns>
        public new Matrix<T> ShallowCopy()
        {
            // MemberwiseClone copies only field references, so the clone shares this matrix's
            // element storage and metadata.
            Matrix<T> clone = (Matrix<T>)MemberwiseClone();
            return clone;
        }

        #endregion

        #region Row and Column enumerations

        /// <summary>
        /// Returns an enumerator that iterates through the rows of the matrix.
        /// </summary>
        /// <returns>A <see cref="System.Collections.IEnumerator"/> object
        /// that can be used to iterate through the rows of the matrix.</returns>
        public virtual IEnumerator<Vector<T>> GetRowEnumerator(Intent intent)
        {
            // Rows are produced lazily, one view per step, each requested with the given intent.
            for (int row = 0; row < RowCount; row++)
                yield return GetRow(row, intent);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the columns of the matrix.
        /// </summary>
        /// <returns>A <see cref="System.Collections.IEnumerator"/> object
        /// that can be used to iterate through the columns of the matrix.</returns>
        public virtual IEnumerator<Vector<T>> GetColumnEnumerator(Intent intent)
        {
            // Columns are produced lazily, one view per step, each requested with the given
            // intent.
            for (int column = 0; column < ColumnCount; column++)
                yield return GetColumn(column, intent);
        }

        /// <summary>
        /// Returns a <see cref="System.Collections.Concurrent.Partitioner"/>
        /// that can be used to enumerate through the rows of the matrix.
        /// </summary>
        public virtual System.Collections.Concurrent.Partitioner<Vector<T>> GetParallelRowEnumerator()
        {
            // The partitioner splits the Rows collection, so parallel workers each receive row
            // vectors.
            return System.Collections.Concurrent.Partitioner.Create(this.Rows);
        }

        /// <summary>
        /// Returns a <see cref="System.Collections.Concurrent.Partitioner"/> that can 
        /// be used to enumerate through the columns of the matrix.
        /// </summary>
        public virtual System.Collections.Concurrent.Partitioner<Vector<T>> GetParallelColumnEnumerator()
        {
            // The partitioner splits the Columns collection, so parallel workers each receive
            // column vectors.
            return System.Collections.Concurrent.Partitioner.Create(this.Columns);
        }

        /// <summary>
        /// Gets a <see cref="Extreme.Mathematics.Generic.LinearAlgebra.RowCollection{T}"/> object
        /// that can be used to enumerate through the rows of the matrix
        /// as <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector{T}"/> instances.
        /// </summary>
        /// <seealso cref="GetRow(int)"/>
        public Mathematics.Generic.LinearAlgebra.RowCollection<T> Rows
        {
            get
            {
                // A new collection wrapper over this matrix is created on every access.
                return new Mathematics.Generic.LinearAlgebra.RowCollection<T>(this);
            }
        }

        /// <summary>
        /// Gets a <see cref="Extreme.Mathematics.Generic.LinearAlgebra.ColumnCollection{T}"/> object
        /// that can be used to enumerate through the columns of the matrix
        /// as <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector{T}"/> instances.
        /// </summary>
        /// <seealso cref="GetColumn(int)"/>
        public Mathematics.Generic.LinearAlgebra.ColumnCollection<T> Columns
        {
            get
            {
                // A new collection wrapper over this matrix is created on every access.
                return new Mathematics.Generic.LinearAlgebra.ColumnCollection<T>(this);
            }
        }

        #endregion

        #region Structural matrix operations

        /// <summary>
        /// Permutes the rows of the matrix.
        /// </summary>
        /// <param name="permutation">The permutation vector.</param>
        /// <returns>A matrix where rows have been permuted.</returns>
        /// <remarks>Permutation is applied in place.</remarks>
        /// <seealso cref="PermuteColumns"/>
        /// <seealso cref="PermuteRowsAndColumns(Permutation)"/>
        public virtual Matrix<T> PermuteRows(Permutation permutation)
        {
            // Permuting rows is done by permuting every column vector the same way. The identity
            // permutation skips the data work.
            if (!permutation.IsIdentity)
            {
                foreach (Vector<T> column in Columns)
                    column.Permute(permutation);
            }

            // The row index labels are permuted to match the data, even when the permutation is
            // the identity.
            if (this.RowIndex != null)
                this.RowIndex = this.RowIndex.Permute(permutation);

            return this;
        }

        /// <summary>
        /// Swaps two rows in place.
        /// </summary>
        /// <param name="row1">Index of row 1.</param>
        /// <param name="row2">Index of row 2.</param>
        /// <returns>A matrix where rows have been swapped.</returns>
        /// <remarks>The swapping is done in place.</remarks>
        public virtual Matrix<T> SwapRows(int row1, int row2)
        {
            // The two row vectors are swapped through Vector<T>.Swap.
            Vector<T>.Swap(GetRow(row1), GetRow(row2));
            return this;
        }

        /// <summary>
        /// Permutes the columns of the matrix.
        /// </summary>
        /// <param name="permutation">The permutation vector.</param>
        /// <returns>A matrix where the columns have been permuted.</returns>
        /// <remarks>Permutation is applied in place.</remarks>
        /// <seealso cref="PermuteRows"/>
        /// <seealso cref="PermuteRowsAndColumns(Permutation)"/>
        public virtual Matrix<T> PermuteColumns(Permutation permutation)
        {
            if (!permutation.IsIdentity)
            {
                // Whole column vectors are reordered. The identity permutation skips the data
                // work.
                permutation.Apply(this.Columns);
            }

            // The column index labels follow the data permutation.
            if (this.ColumnIndex != null)
                this.ColumnIndex = this.ColumnIndex.Permute(permutation);

            return this;
        }

        /// <summary>
        /// Swaps two columns in place.
        /// </summary>
        /// <param name="column1">Index of column 1.</param>
        /// <param name="column2">Index of column 2.</param>
        /// <returns>a matrix where columns have been swapped.</returns>
        /// <remarks>The swapping is done in place.</remarks>
        public virtual Matrix<T> SwapColumns(int column1, int column2)
        {
            // Both indexes are checked before any data moves, so a bad index throws and leaves the
            // matrix unchanged.
            ValidateColumnIndex(column1, "column1");
            ValidateColumnIndex(column2, "column2");

            Vector<T>.Swap(GetColumn(column1), GetColumn(column2));

            return this;
        }

        /// <summary>
        /// Permutes the rows and columns of this matrix.
        /// </summary>
        /// <param name="permutation">The permutation vector.</param>
        /// <returns>A matrix where rows and columns have been permuted.</returns>
        /// <remarks>Permutation is applied in place.</remarks>
        public virtual Matrix<T> PermuteRowsAndColumns(Permutation permutation)
        {
            // Rows are permuted first, then columns, both with the same permutation and both in
            // place. For a square matrix this is a symmetric permutation.
            Matrix<T> result = PermuteRows(permutation);
            return PermuteColumns(permutation);
        }

        /// <summary>
        /// Permutes the rows and columns of this matrix.
        /// </summary>
        /// <param name="rowPermutation">The row permutation vector.</param>
        /// <param name="columnPermutation">The column permutation vector.</param>
        /// <returns>The permuted matrix.</returns>
        /// <remarks>Permutation is applied in place.</remarks>
        public virtual Matrix<T> PermuteRowsAndColumns(Permutation rowPermutation, Permutation columnPermutation)
        {
            // Each axis gets its own permutation. Both changes are made in place on this matrix,
            // which is returned.
            Matrix<T> result = PermuteRows(rowPermutation);
            return PermuteColumns(columnPermutation);
        }

        #endregion

        #region Retrieving submatrices

        /// <summary>
        /// Retrieves a row of this matrix.
        /// </summary>
        /// <param name="row">The row index (zero-based).</param>
        /// <returns>A <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;"/> object
        /// containing the specified row.</returns>
        /// <remarks>
        /// <para>The entire row of values is retrieved. This corresponds to <c>GetRow(row, 0, ColumnCount - 1)</c>.</para>
        /// <para>This function provides access to the row for read operations. Changes to the matrix
        /// obtained from this function will not be reflected in the original matrix.</para>
        /// <para>The row vector is a copy of the original data.</para>
        /// <para>To change an entire row in place, use <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;.SetValues(T)"/>
        /// on the vector updaated using this indexer.</para>
        /// </remarks>
        /// <seealso cref="Rows"/>
        /// <seealso cref="GetColumn(int)"/>
        public Vector<T> GetRow(int row)
        {
            // The whole row is selected: columns 0 through ColumnCount - 1 with stride 1, using
            // the default intent.
            return GetRow(row, 0, ColumnCount - 1, 1, NumericsConfiguration.DefaultIntent);
        }

        /// <summary>
        /// Retrieves a row of this matrix.
        /// </summary>
        /// <param name="row">The row index (zero-based).</param>
        /// <param name="startColumn">The index of the first column to extract.</param>
        /// <param name="endColumn">The index of the last column to extract.</param>
        /// <returns>A <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;"/> object
        /// containing the specified subset of the row.</returns>
        /// <remarks>
        /// <para>This function provides access to the row for read operations. Changes to the matrix
        /// obtained from this function will not be reflected in the original matrix.</para>
        /// <para>The row vector is a copy of the original data.</para>
        /// <para>To change an entire row in place, use <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;.SetValues(T)"/>
        /// on the vector updaated using this indexer.</para>
        /// </remarks>
        /// <seealso cref="Rows"/>
        /// <seealso cref="GetColumn(int)"/>
        public Vector<T> GetRow(int row, int startColumn, int endColumn)
        {
            return GetRow(row, startColumn, endColumn, 1);
        }

        /// <summary>
        /// Retrieves a row of this matrix.
        /// </summary>
        /// <param name="row">The row index (zero-based).</param>
        /// <param name="columnRange">The column range.</param>
        /// <returns>A <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;"/> object
        /// containing the specified subset of the row.</returns>
        /// <remarks>
        /// <para>This function provides access to the row for read operations. Changes to the matrix
        /// obtained from this function will not be reflected in the original matrix.</para>
        /// <para>The row vector is a copy of the original data.</para>
        /// <para>To change an entire row in place, use <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;.SetValues(T)"/>
        /// on the vector updaated using this indexer.</para>
        /// </remarks>
        /// <seealso cref="Rows"/>
        /// <seealso cref="GetColumn(int)"/>
        public Vector<T> GetRow(int row, Mathematics.LinearAlgebra.Range columnRange)
        {
            // Range.All is turned into an explicit full range, so the stride and end indexes below
            // are never taken from the sentinel.
            if (columnRange == Mathematics.LinearAlgebra.Range.All)
                return GetRow(row, 0, ColumnCount - 1, 1);

            ValidateColumnIndex(columnRange.StartIndex, "columnRange");
            ValidateColumnIndex(columnRange.LastIndex, "columnRange");

            return GetRow(row, columnRange.StartIndex, columnRange.EndIndex, columnRange.Stride);
        }

        /// <summary>
        /// Retrieves a row of this matrix.
        /// </summary>
        /// <param name="row">The row index (zero-based).</param>
        /// <param name="startColumn">The index of the first column to extract.</param>
        /// <param name="endColumn">The index of the last column to extract.</param>
        /// <param name="columnStride">The number of elements between columns.</param>
        /// <returns>A <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;"/> object
        /// containing the specified subset of the row.</returns>
        /// <remarks>
        /// <para>This function provides access to the row for read operations. Changes to the matrix
        /// obtained from this function will not be reflected in the original matrix.</para>
        /// <para>The row vector is a copy of the original data.</para>
        /// <para>To change an entire row in place, use <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;.SetValues(T)"/>
        /// on the vector updaated using this indexer.</para>
        /// </remarks>
        /// <seealso cref="Rows"/>
        /// <seealso cref="GetColumn(int)"/>
        public Vector<T> GetRow(int row, int startColumn, int endColumn, int columnStride)
        {
            return GetRow(row, startColumn, endColumn, columnStride, NumericsConfiguration.DefaultIntent);
        }

        /// <summary>
        /// Retrieves a row of this matrix.
        /// </summary>
        /// <param name="row">The row index (zero-based).</param>
        /// <param name="startColumn">The index of the first column to extract.</param>
        /// <param name="endColumn">The index of the last column to extract.</param>
        /// <param name="columnStride">The number of elements between columns.</param>
        /// <param name="intent">To edit, indicate <see cref="Intent.Write"/>.
        /// For read-write, use <see cref="Intent.ReadWrite"/></param>
        /// <returns>A <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;"/> object
        /// containing the specified row.</returns>
        /// <remarks>
        /// <para>This function provides access to the row for read operations. Changes to the matrix
        /// obtained from this function will not be reflected in the original matrix.</para>
        /// <para>The row vector is a copy of the original data.</para>
        /// <para>To change an entire row in place, use <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;.SetValues(T)"/>
        /// on the vector updated using this indexer.</para>
        /// </remarks>
        /// <seealso cref="Rows"/>
        /// <seealso cref="GetColumn(int)"/>
        public virtual Vector<T> GetRow(int row, int startColumn, int endColumn, int columnStride, Intent intent)
        {
            // All indexes are validated before the view is built, so an invalid request throws
            // before any view exists.
            ValidateRowIndex(row);
            ValidateColumnIndex(startColumn, "startColumn");
            ValidateColumnIndex(endColumn, "endColumn");

            // The row's elements are reached through a view on this matrix.
            var result = new RowVectorView(this, row, startColumn, endColumn, columnStride, intent);
            // The index labels are sliced with the same start, end and stride as the data, so
            // labels stay aligned with the elements.
            if (this.ColumnIndex != null)
                result.Index = ColumnIndex.GetSlice(startColumn, endColumn, columnStride);

            return result;
        }

        /// <summary>
        /// Retrieves a column at the specified column index.
        /// </summary>
        /// <param name="column">The zero-based column index.</param>
        /// <returns>A <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;"/> object
        /// containing the specified column.</returns>
        /// <remarks>
        /// <para>The entire column of values is retrieved. This corresponds to <c>GetColumn(column, 0, RowCount - 1)</c>.</para>
        /// <para>This function provides access to the column for read operations. Changes to the matrix
        /// obtained from this function will not be reflected in the original matrix.</para>
        /// <para>The column vector is a copy of the original data.</para>
        /// <para>To change an entire column in place, use <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;.SetValues(T)"/>
        /// on the vector updated using this indexer.</para></remarks>
        public Vector<T> GetColumn(int column)
        {
            // The whole column is selected: rows 0 through RowCount - 1 with stride 1.
            return GetColumn(column, 0, RowCount - 1, 1);
        }

        /// <summary>
        /// Retrieves a column at the specified column index.
        /// </summary>
        /// <param name="column">The zero-based column index.</param>
        /// <param name="startRow">THe index of the first row to include.</param>
        /// <param name="endRow">THe index of the last row to include.</param>
        /// <returns>A <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;"/> object
        /// containing the specified column.</returns>
        /// <remarks>
        /// <para>The column vector is a copy of the original data.</para>
        /// </remarks>
        public Vector<T> GetColumn(int column, int startRow, int endRow)
        {
            return GetColumn(column, startRow, endRow, 1);
        }

        /// <summary>
        /// Retrieves a column at the specified column index.
        /// </summary>
        /// <param name="column">The zero-based column index.</param>
        /// <param name="startRow">THe index of the first row to include.</param>
        /// <param name="endRow">THe index of the last row to include.</param>
        /// <param name="rowStride">The number of elements between rows.</param>
        /// <returns>A <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;"/> object
        /// containing the specified column.</returns>
        /// <remarks>
        /// <para>The column vector is a copy of the original data.</para>
        /// </remarks>
        public Vector<T> GetColumn(int column, int startRow, int endRow, int rowStride)
        {
            return GetColumn(column, startRow, endRow, rowStride, NumericsConfiguration.DefaultIntent);
        }

        /// <summary>
        /// Retrieves a column at the specified column index.
        /// </summary>
        /// <param name="column">The zero-based column index.</param>
        /// <param name="startRow">THe index of the first row to include.</param>
        /// <param name="endRow">THe index of the last row to include.</param>
        /// <param name="rowStride">The number of elements between rows.</param>
        /// <param name="intent">To edit, indicate <see cref="Intent.Write"/>.
        /// For read-write, use <see cref="Intent.ReadWrite"/></param>
        /// <returns>A <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;"/> object
        /// containing the specified column.</returns>
        /// <remarks>
        /// <para>The column vector is a copy of the original data.</para>
        /// </remarks>
        public virtual Vector<T> GetColumn(int column, int startRow, int endRow, int rowStride, Intent intent)
        {
            // The column and both row bounds are validated before the view is built.
            ValidateColumnIndex(column);
            ValidateRowIndex(startRow, "startRow");
            ValidateRowIndex(endRow, "endRow");

            // The column's elements are reached through a view on this matrix.
            var result = new ColumnVectorView(this, column, startRow, endRow, rowStride, intent);
            // The index labels are sliced with the same start, end and stride as the data, so
            // labels stay aligned with the elements.
            if (this.RowIndex != null)
                result.Index = RowIndex.GetSlice(startRow, endRow, rowStride);

            return result;
        }

        /// <summary>
        /// Retrieves a column at the specified column index.
        /// </summary>
        /// <param name="column">The zero-based column index.</param>
        /// <param name="rowRange">The row range.</param>
        /// <returns>A <see cref="Extreme.Mathematics.Generic.LinearAlgebra.Vector&lt;T&gt;"/> object
        /// containing the specified column.</returns>
        /// <remarks>
        /// <para>The column vector is a copy of the original data.</para>
        /// </remarks>
        public Vector<T> GetColumn(int column, Mathematics.LinearAlgebra.Range rowRange)
        {
            // Range.All selects every row with stride 1.
            if (rowRange == Mathematics.LinearAlgebra.Range.All)
                return GetColumn(column, 0, RowCount - 1, 1);

            ValidateRowIndex(rowRange.StartIndex, "rowRange");
            ValidateRowIndex(rowRange.EndIndex, "rowRange");

            return GetColumn(column, rowRange.StartIndex, rowRange.EndIndex, rowRange.Stride);
        }

        /// <summary>
        /// Retrieves a submatrix of this matrix.
        /// </summary>
        /// <param name="rowRange">The row range.</param>
        /// <param name="columnRange">The column range.</param>
        /// <param name="transposeOperation">A value that indicates whether to transpose the submatrix.</param>
        /// <returns>A submatrix of this matrix.</returns>
        public Matrix<T> GetSubmatrix(Mathematics.LinearAlgebra.Range rowRange, Mathematics.LinearAlgebra.Range columnRange, TransposeOperation transposeOperation)
        {
            // Range.All becomes an explicit 0 to RowCount - 1 range with stride 1, because the
            // sentinel's own indexes are not used here.
            if (rowRange == Mathematics.LinearAlgebra.Range.All)
                rowRange = new Mathematics.LinearAlgebra.Range(0, this.RowCount - 1, 1);
            else
            {
                ValidateRowIndex(rowRange.StartIndex, "rowRange");
                ValidateRowIndex(rowRange.EndIndex, "rowRange");
            }

            // Range.All becomes an explicit 0 to ColumnCount - 1 range with stride 1.
            if (columnRange == Mathematics.LinearAlgebra.Range.All)
                columnRange = new Mathematics.LinearAlgebra.Range(0, this.ColumnCount - 1, 1);
            else
            {
                ValidateColumnIndex(columnRange.StartIndex, "columnRange");
                ValidateColumnIndex(columnRange.EndIndex, "columnRange");
            }

            return GetSubmatrix(rowRange.StartIndex, rowRange.EndIndex, rowRange.Stride,
                columnRange.StartIndex, columnRange.EndIndex, columnRange.Stride, transposeOperation);
        }

        /// <summary>
        /// Retrieves a submatrix of this matrix.
        /// </summary>
        /// <param name="rowRange">The row range.</param>
        /// <param name="columnRange">The column range.</param>
        /// <returns>A submatrix of this matrix.</returns>
        public Matrix<T> GetSubmatrix(Mathematics.LinearAlgebra.Range rowRange, Mathematics.LinearAlgebra.Range columnRange)
        {
            // Range.All becomes an explicit full range with stride 1. Other ranges are validated
            // first.
            if (rowRange == Mathematics.LinearAlgebra.Range.All)
                rowRange = new Mathematics.LinearAlgebra.Range(0, this.RowCount - 1, 1);
            else
            {
                ValidateRowIndex(rowRange.StartIndex, "rowRange");
                ValidateRowIndex(rowRange.EndIndex, "rowRange");
            }

            // Range.All becomes an explicit full column range with stride 1.
            if (columnRange == Mathematics.LinearAlgebra.Range.All)
                columnRange = new Mathematics.LinearAlgebra.Range(0, this.ColumnCount - 1, 1);
            else
            {
                ValidateColumnIndex(columnRange.StartIndex, "columnRange");
                ValidateColumnIndex(columnRange.EndIndex, "columnRange");
            }

            return GetSubmatrix(rowRange.StartIndex, rowRange.EndIndex, rowRange.Stride,
                columnRange.StartIndex, columnRange.EndIndex, columnRange.Stride, TransposeOperation.None);
        }

        /// <summary>
        /// Retrieves a submatrix of this matrix.
        /// </summary>
        /// <param name="startRow">The index of the first row.</param>
        /// <param name="endRow">The index of the last row.</param>
        /// <param name="startColumn">The index of the first column.</param>
        /// <param name="endColumn">The index of the last column.</param>
        /// <returns>A submatrix of this matrix.</returns>
        /// <remarks>
        /// <para>This function provides access to the submatrix for read operations. Changes to the matrix
        /// obtained from this function will not be reflected in the original matrix.</para>
        /// <para>The submatrix is a copy of the original data.</para>
        /// <para>Use the <see cref="GetSubmatrix(int,int)"/> function to create a modifiable upper triangle,
        /// lower triangle, or diagonal view of a matrix.</para>
        /// </remarks>
        /// <seealso cref="GetSubmatrix(int,int)"/>
        public Matrix<T> GetSubmatrix(int startRow, int endRow, int startColumn, int endColumn)
        {
            return GetSubmatrix(startRow, endRow, 1, startColumn, endColumn, 1, TransposeOperation.None);
        }

        /// <summary>
        /// Retrieves a submatrix of this matrix.
        /// </summary>
        /// <param name="startRow">The index of the first row.</param>
        /// <param name="endRow">The index of the last row.</param>
        /// <param name="rowStride">The stride in rows.</param>
        /// <param name="startColumn">The index of the first column.</param>
        /// <param name="endColumn">The index of the last column.</param>
        /// <param name="columnStride">The stride in columns.</param>
        /// <param name="transposeOperation">Indicates whether to use transpose of the matrix instead
        /// of its actual structure.</param>
        /// <returns>A submatrix of this matrix.</returns>
        /// <remarks>
        /// <para>This function provides access to the submatrix for read operations. Changes to the matrix
        /// obtained from this function will not be reflected in the original matrix.</para>
        /// <para>The submatrix is a copy of the original data.</para>
        /// <para>Use the <see cref="GetSubmatrix(int,int)"/> function to create a modifiable upper triangle,
        /// lower triangle, or diagonal view of a matrix.</para>
        /// </remarks>
        /// <seealso cref="GetSubmatrix(int,int)"/>
        public virtual Matrix<T> GetSubmatrix(int startRow, int endRow, int rowStride,
            int startColumn, int endColumn, int columnStride, TransposeOperation transposeOperation)
        {
            // Validation happens here as well, so the integer overloads are checked even when
            // called directly.
            ValidateRowIndex(startRow, "startRow");
            ValidateRowIndex(endRow, "endRow");
            ValidateColumnIndex(startColumn, "startColumn");
            ValidateColumnIndex(endColumn, "endColumn");

            // The submatrix is a view over this matrix, not separate storage.
            var result = new Mathematics.Generic.LinearAlgebra.MatrixView<T>(this, 
                startRow, endRow, rowStride, startColumn, endColumn, columnStride, transposeOperation);

            // Index labels are sliced with the same bounds and stride as the view, so each sliced
            // axis keeps its own labels.
            if (this.ColumnIndex != null)
                result.ColumnIndex = ColumnIndex.GetSlice(startColumn, endColumn, columnStride);
            if (this.RowIndex != null)
                result.RowIndex = RowIndex.GetSlice(startRow, endRow, rowStride);

            return result;
        }

        #endregion

        /// <summary>
        /// Returns the transpose of this matrix.
        /// </summary>
        /// <returns>A modifiable transpose matrix view.</returns>
        public virtual Matrix<T> Transpose()
        {
            // The transpose is a view that shares this matrix's storage.
            return new Mathematics.Generic.LinearAlgebra.MatrixView<T>(this, 
                TransposeOperation.Transpose);
        }

        /// <summary>
        /// Returns the conjugate transpose of this matrix.
        /// </summary>
        /// <returns>A modifiable conjugate-traspose matrix view.</returns>
        public virtual Matrix<T> ConjugateTranspose()
        {
            // For real element types, conjugation does nothing, so the plain transpose view is
            // returned.
            if (Operations<T>.IsReal)
                return Transpose();
            else
                return new Mathematics.Generic.LinearAlgebra.MatrixView<T>(
                    this, TransposeOperation.ConjugateTranspose);
        }

        /// <summary>
        /// Returns the conjugate of this matrix.
        /// </summary>
        /// <returns>A matrix with all the elements of this matrix conjugated.</returns>
        public virtual Matrix<T> Conjugate()
        {
            // The conjugate is a view that shares this matrix's storage.
            return new Mathematics.Generic.LinearAlgebra.MatrixView<T>(
                this, TransposeOperation.Conjugate);
        }

        #region Sets

        /// <summary>
        /// Sets all the elements of this matrix to the specified value.
        /// </summary>
        /// <param name="value">The value to use.</param>
        /// <returns>A matrix where all elements have been set to the specified value.</returns>
        public virtual Matrix<T> SetValue(T value)
        {
            // Each column vector is filled with the value, which updates this matrix column by
            // column.
            foreach (Vector<T> column in Columns)
                column.SetValue(value);
            return this;
        }

        /// <summary>
        /// Sets the elements of this matrix to zero in place.
        /// </summary>
        public void SetToZero()
        {
            // Zeroing is filling with the zero of T.
            SetValue(Operations<T>.Zero);
        }
        #endregion

        #region Matrix norms

        /// <summary>
        /// Returns the specified norm of this matrix.
        /// </summary>
        /// <param name="norm">The norm to calculate.</param>
        /// <returns>The value of the norm.</returns>
        /// <remarks>
        /// <para>In the table below, the symbols <m>d_{i,j}</m> denote elementwise absolute value.
        /// <list type="table">
        /// <listheader>
        ///     <term>Name</term>
        ///     <description>Mathematical notation and description</description>
        /// </listheader>
        /// <item>
        ///     <term><see cref="MatrixNorm.OneNorm"/></term>
        ///     <description><m>\max_{1\leq j\leq n}\sum_{i=1}^{m}{\left| d_{i,j}
        ///           \right|}</m>, the maximum of the column sum.</description>
        /// </item>
        /// <item>
        ///     <term><see cref="MatrixNorm.InfinityNorm"/></term>
        ///     <description><m>\max_{1\leq i\leq m}\sum_{j=1}^{n}{\left| d_{i,j}
        ///         \right|}</m>, the maximum of the row sum.</description>
        /// </item>
        /// <item>
        ///     <term><see cref="MatrixNorm.Maximum"/></term>
        ///     <description><m>\max_{1\leq i\leq m,\,1\leq j\leq n}{\left| d_{i,j}
        ///         \right|}</m>, the value with the maximum absolute value.</description>
        /// </item>
        /// <item>
        ///     <term><see cref="MatrixNorm.Frobenius"/></term>
        ///     <description><m>\sqrt{\sum_{i=1}^{m}\sum_{j=1}^{n}{\left| d_{i,j}^{2} \right|}}</m>,
        /// </description>
        /// </item>
        /// </list></para>
        /// </remarks>
        protected virtual T NormInternal(MatrixNorm norm)
        {
            // Every norm starts from zero. A matrix with no rows or no columns therefore yields
            // zero for each kind.
            switch (norm)
            {
                // The squared norms of the columns are summed before a single square root is
                // taken. For example, columns (3,0) and (0,4) give 9 + 16 = 25, and the root of
                // that is 5.
                case MatrixNorm.Frobenius:
                    T value = Operations<T>.Zero;
                    foreach (Mathematics.Generic.LinearAlgebra.Vector<T> col in Columns)
                        value = Operations<T>.Add(value, col.NormSquared());
                    return Operations<T>.Sqrt(value);
                // The one-norm is the largest column sum of absolute values. For example, columns
                // (1,-2) and (3,0) give sums 3 and 3, so the norm is 3.
                case MatrixNorm.OneNorm:
                    {
                        T maximalSum = Operations<T>.Zero;

                        foreach (Mathematics.Generic.LinearAlgebra.Vector<T> col in Columns)
                        {
                            T columnSum = col.Norm(1);
                            if (Operations<T>.Compare(columnSum, maximalSum) > 0)
                                maximalSum = columnSum;
                        }

                        return maximalSum;
                    }
                // The infinity-norm is the largest row sum of absolute values. For example, rows
                // (1,3) and (-2,0) give 4 and 2, so the norm is 4.
                case MatrixNorm.InfinityNorm:
                    {
                        T maximalSum = Operations<T>.Zero;

                        foreach (Mathematics.Generic.LinearAlgebra.Vector<T> row in Rows)
                        {
                            T rowSum = row.Norm(1);
                            if (Operations<T>.Compare(rowSum, maximalSum) > 0)
                                maximalSum = rowSum;
                        }

                        return maximalSum;
                    }
                // The maximum norm is the largest absolute element, found as the maximum of each
                // column's own absolute maximum.
                case MatrixNorm.Maximum:
                    {
                        T maximum = Operations<T>.Zero;

                        foreach (Mathematics.Generic.LinearAlgebra.Vector<T> col in Columns)
                        {
                            T colMax = col.AbsoluteMax();
                            if (Operations<T>.Compare(colMax, maximum) > 0)
                                maximum = colMax;
                        }

                        return maximum;
                    }
                // Any other norm kind is rejected.
                default:
                    throw new ArgumentOutOfRangeException("norm");
            }
        }

        /// <summary>
        /// Returns the Frobenius norm of this matrix.
        /// </summary>
        /// <returns>The Frobenius norm of this matrix.</returns>
        public T FrobeniusNorm()
        {
            return NormInternal(MatrixNorm.Frobenius);
        }

        /// <summary>
        /// Returns the one-norm of this matrix.
        /// </summary>
        /// <returns>The one-norm of this matrix.</returns>
        public T OneNorm()
        {
            return NormInternal(MatrixNorm.OneNorm);
        }

        /// <summary>
        /// Returns the two-norm of this matrix.
        /// </summary>
        /// <returns>The two-norm of this matrix.</returns>
        public T TwoNorm()
        {
            // A matrix with no rows or no columns has a two-norm of zero. This early return also
            // avoids indexing an empty singular-value list.
            if (this.RowCount == 0 || this.ColumnCount == 0)
                return Operations<T>.Zero;

            // The two-norm is the largest singular value. Only the singular values are requested,
            // without singular vectors, and the largest is read from index 0.
            SingularValueDecomposition<T> svd = GetSingularValueDecomposition(
                Mathematics.LinearAlgebra.SingularValueDecompositionFactors.SingularValues, false);

            return svd.SingularValues[0];
        }

        /// <summary>
        /// Returns the infinity-norm of this matrix.
        /// </summary>
        /// <returns>The infinity-norm of this matrix.</returns>
        public T InfinityNorm()
        {
            return NormInternal(MatrixNorm.InfinityNorm);
        }

        #endregion
        
        #region Addition and subtraction

        /// <summary>
        /// Returns the sum of all the elements of this matrix with the specified value.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="value">The value.</param>
        /// <returns>The sum of all the elements of this matrix with the specified value.</returns>
        public static Matrix<T> operator +(Matrix<T> matrix, T value)
        {
            return AddInto(matrix, value, null);
        }

        /// <summary>
        /// Returns the sum of all the elements of this matrix with the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="matrix">A matrix.</param>
        /// <returns>The sum of all the elements of this matrix with the specified value.</returns>
        public static Matrix<T> operator +(T value, Matrix<T> matrix)
        {
            return AddInto(matrix, value, null);
        }

        /// <summary>
        /// Returns the sum of all the elements of this matrix with the specified value.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="value">The value.</param>
        /// <returns>The sum of all the elements of this matrix with the specified value.</returns>
        /// <remarks>This method creates a new matrix to store the result.
        /// To add into an existing matrix, use <see cref="AddInto(Matrix{T},T,Matrix{T})"/>.
        /// To increment this matrix, use <see cref="AddInPlace(T)"/>.</remarks>
        public static Matrix<T> Add(Matrix<T> matrix, T value)
        {
            return AddInto(matrix, value, null);
        }

        /// <summary>
        /// Returns the sum of all the elements of this matrix with the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="matrix">A matrix.</param>
        /// <returns>The sum of all the elements of this matrix with the specified value.</returns>
        /// <remarks>This method creates a new matrix to store the result.
        /// To add into an existing matrix, use <see cref="AddInto(Matrix{T},T,Matrix{T})"/>.
        /// To increment this matrix, use <see cref="AddInPlace(T)"/>.</remarks>
        public static Matrix<T> Add(T value, Matrix<T> matrix)
        {
            return AddInto(matrix, value, null);
        }

        /// <summary>
        /// Adds this matrix with the specified value and stores the result in the specified
        /// matrix.
        /// </summary>
        /// <param name="matrix">The matrix to add.</param>
        /// <param name="value">The value to be added to the matrix.</param>
        /// <param name="result">The object to store the result in.</param>
        /// <returns>The resulting matrix.</returns>
        public static Matrix<T> AddInto(Matrix<T> matrix, T value, Matrix<T> result)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // CheckResultParameter may replace the matrix or the result references.
            // RestoreResultParameter on the returned matrix then undoes that replacement with the
            // recorded info, so the caller still gets the object it passed. The two calls must
            // stay paired around the core operation.
            ResultParamInfo<T> resultParamInfo = CheckResultParameter(ref matrix, ref result);

            return matrix.AddCore(value, result).RestoreResultParameter(resultParamInfo);
        }

        /// <summary>
        /// Adds this matrix with the specified value and stores the result in the specified
        /// matrix. 
        /// </summary>
        /// <param name="value">The value to be added to the matrix.</param>
        /// <param name="matrix">The matrix to add.</param>
        /// <param name="result">The object to store the result in.</param>
        /// <returns>The resulting matrix.</returns>
        public static Matrix<T> AddInto(T value, Matrix<T> matrix, Matrix<T> result)
        {
            return AddInto(matrix, value, result);
        }

        /// <summary>
        /// Adds this matrix with the specified value.
        /// </summary>
        /// <param name="value">The value to add.</param>
        /// <returns>A matrix that contains the resulting summed values.</returns>
        /// <remarks>The addition is performed in place.</remarks>
        public virtual Matrix<T> AddInPlace(T value)
        {
            return AddCore(value, this);
        }

        /// <summary>
        /// Adds a specified value to a matrix and stores the result in a given
        /// matrix. May be overridden by a subclass to provide a more efficient
        /// implementation.
        /// </summary>
        /// <param name="value">The value to be added.</param>
        /// <param name="result">The result object.</param>
        /// <returns>The result object.</returns>
        protected virtual Matrix<T> AddCore(T value, Matrix<T> result)
        {
            // CopyTo fills the result with this matrix's values, which makes the result correct
            // whenever the value is zero. Per the called methods' documentation, a null result
            // means new storage is allocated. The loop below then overwrites every element.
            result = CopyTo(result);

            // Adding zero leaves every element unchanged, so the copy alone is the answer.
            if (!Operations<T>.IsZero(value))
            {
                for (int j = 0; j < ColumnCount; j++)
                    for (int i = 0; i < RowCount; i++)
                        result.SetValue(Operations<T>.Add(GetValue(i, j), value), i, j);
            }

            return result;
        }

        /// <summary>
        /// Returns the sum of all the elements of this matrix with the specified other matrix.
        /// </summary>
        /// <param name="left">The augend.</param>
        /// <param name="right">The addend.</param>
        /// <returns>The sum of all the elements of this matrix with the specified other matrix.</returns>
        public static Matrix<T> operator +(Matrix<T> left, Matrix<T> right)
        {
            return AddInto(left, right, null);
        }

        /// <summary>
        /// Returns the sum of all the elements of the left matrix with the values in the right
        /// matrix.
        /// </summary>
        /// <param name="left">The left matrix.</param>
        /// <param name="right">The right matrix.</param>
        /// <returns>The sum of all the elements of the left matrix with the values in the right
        /// matrix.</returns>
        /// <remarks>This method allocates a new matrix to store the results. To store into,
        /// an existing matrix, use <see cref="AddInto(Matrix{T},Matrix{T},Matrix{T})"/> or
        /// <see cref="AddInPlace(Matrix{T})"/>.</remarks>
        public static Matrix<T> Add(Matrix<T> left, Matrix<T> right)
        {
            return AddInto(left, right, null);
        }

        /// <summary>
        /// Adds the specified matrix to this matrix.
        /// </summary>
        /// <param name="matrix">The matrix to add.</param>
        /// <returns>A matrix that contains the resulting summed values.</returns>
        /// <remarks>The addition is performed in place.</remarks>
        public Matrix<T> AddInPlace(Matrix<T> matrix)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // The operand with the higher Precedence does the work. When that is the other matrix,
            // it is called with this matrix as both the addend and the result, so the sum still
            // lands in this matrix's storage.
            if (this.Precedence >= matrix.Precedence)
                return AddCore(matrix, this);
            else
                return matrix.AddCore(this, this);
        }

        /// <summary>
        /// Adds the values of two matrices, after applying the specified operations, and
        /// stores the result in the specified matrix.
        /// </summary>
        /// <param name="left">The matrix to add into.</param>
        /// <param name="leftOperation">The operation to perform on <paramref name="left"/>.</param>
        /// <param name="right">The matrix to add.</param>
        /// <param name="rightOperation">The operation to perform on <paramref name="right"/>.</param>
        /// <param name="result">the matrix where the result is stored.</param>
        /// <returns>The matrix where the result is stored.</returns>
        public static Matrix<T> AddInto(Matrix<T> left, TransposeOperation leftOperation,
            Matrix<T> right, TransposeOperation rightOperation, Matrix<T> result)
        {
            if (object.ReferenceEquals(left, null))
                throw new ArgumentNullException("left");
            if (object.ReferenceEquals(right, null))
                throw new ArgumentNullException("right");

            // Dispatch goes to the operand with the higher Precedence, and the left operand wins
            // ties. Each matrix's transpose operation travels with it, so swapping the roles of
            // the operands keeps each operation attached to the right matrix. Swapping is valid
            // because addition is commutative.
            if (left.Precedence >= right.Precedence)
                return left.AddCore(leftOperation, right, rightOperation, result);
            else
                return right.AddCore(rightOperation, left, leftOperation, result);
        }

        /// <summary>
        /// Adds the values of this matrix with the values in the specified matrix and
        /// stores the result in a given matrix. 
        /// </summary>
        /// <param name="left">The matrix to add to.</param>
        /// <param name="right">The matrix to add.</param>
        /// <param name="result">The result object.</param>
        /// <returns>The result object.</returns>
        /// <remarks>
        /// <para>If the specified result object is <c>null</c> a new matrix is created to store the result.</para>
        /// </remarks>
        public static Matrix<T> AddInto(Matrix<T> left, Matrix<T> right, Matrix<T> result)
        {
            if (object.ReferenceEquals(left, null))
                throw new ArgumentNullException("left");
            if (object.ReferenceEquals(right, null))
                throw new ArgumentNullException("right");

            // Addition is commutative, so the operand with the higher Precedence can act as the
            // left side. The left operand wins ties.
            if (left.Precedence >= right.Precedence)
                return left.AddCore(right, result);
            else
                return right.AddCore(left, result);
        }

        /// <summary>
        /// Adds the values of this matrix to the values in the specified matrix and
        /// stores the result in a given matrix. May be overridden by a subclass to provide a more 
        /// efficient implementation.
        /// </summary>
        /// <param name="other">The other matrix.</param>
        /// <param name="result">The result object.</param>
        /// <returns>The result object.</returns>
        protected virtual Matrix<T> AddCore(Matrix<T> other, Matrix<T> result)
        {
            // Plain addition is the scaled-add path with a factor of one and no transposes.
            return AddScaledAsLeftCore(TransposeOperation.None, Operations<T>.One, other, 
                TransposeOperation.None, result);
        }

        /// <summary>
        /// Adds the values of this matrix (after any operation) to the values in the specified matrix and
        /// stores the result in a given matrix. May be overridden by a subclass to provide a more 
        /// efficient implementation.
        /// </summary>
        /// <param name="operation">The operation to perform on this matrix.</param>
        /// <param name="other">The other matrix.</param>
        /// <param name="otherOperation">Indicates whether the other matrix will be transposed.</param>
        /// <param name="result">The result object.</param>
        /// <returns>The result object.</returns>
        protected virtual Matrix<T> AddCore(TransposeOperation operation, 
            Matrix<T> other, TransposeOperation otherOperation, Matrix<T> result)
        {
            // Addition with operations reuses the scaled-add path with a factor of one.
            return AddScaledAsLeftCore(operation, Operations<T>.One, other, otherOperation, result);
        }

        /// <summary>
        /// Efficiently adds a specified matrix, scaled by a given
        /// factor to this matrix and stores the result in this matrix.
        /// </summary>
        /// <param name="factor">The scale factor.</param>
        /// <param name="matrix">The matrix.</param>
        /// <returns>The result object.</returns>
        public virtual Matrix<T> AddScaledInPlace(T factor, Matrix<T> matrix)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // This matrix is both the left operand and the result, so the addition overwrites its
            // values.
            return AddScaledAsLeftCore(factor, matrix, this);
        }

        /// <summary>
        /// Adds two given matrices, scaling the matrix of the right matrix by a specified
        /// factor before the addition, and stores the result in the result object.
        /// </summary>
        /// <param name="left">The augend.</param>
        /// <param name="factor">The scale factor to apply to <paramref name="right"/>.</param>
        /// <param name="right">The addend.</param>
        /// <param name="result">The object used to store the result.</param>
        /// <returns>The result object.</returns>
        public static Matrix<T> AddScaledInto(Matrix<T> left, T factor, Matrix<T> right, Matrix<T> result)
        {
            if (object.ReferenceEquals(left, null))
                throw new ArgumentNullException("left");
            if (object.ReferenceEquals(right, null))
                throw new ArgumentNullException("right");

            // When the right operand has the higher Precedence, it takes over through
            // AddScaledAsRightCore. The factor still scales the right operand, not the left.
            if (left.Precedence >= right.Precedence)
                return left.AddScaledAsLeftCore(factor, right, result);
            else
                return right.AddScaledAsRightCore(left, factor, result);
        }

        /// <summary>
        /// Efficiently adds a specified matrix, scaled by a given
        /// factor to this matrix and stores the result in the specified intermediate object.
        /// </summary>
        /// <param name="factor">The scale factor to apply to <paramref name="right"/> before the addition.</param>
        /// <param name="right">The matrix to be scaled by the factor and then added to this matrix.</param>
        /// <param name="result">The object used to store the result.</param>
        /// <returns>The result object.</returns>
        /// <remarks>
        /// <para>May be overridden by a subclass to provide a more 
        /// efficient implementation.</para>
        /// </remarks>
        protected virtual Matrix<T> AddScaledAsLeftCore(T factor, Matrix<T> right, Matrix<T> result)
        {
            // The right operand must have this matrix's shape before any branch runs, including
            // the zero-factor early return.
            CheckArgumentSize(right, "right");
            // A zero factor makes the right operand irrelevant. The result is just a copy of this
            // matrix, so the size check on the result and the element loop are both skipped.
            if (Operations<T>.IsZero(factor))
                return CopyTo(result);

            // A null result means new dense storage of this matrix's shape is allocated. A result
            // that is supplied must match that shape, or CheckArgumentSize rejects it.
            if (object.ReferenceEquals(result, null))
                result = Matrix<T>.Create(RowCount, ColumnCount);
            else
            {
                // Make sure that the object that has been given to us is
                // dimensionally compatible.
                CheckArgumentSize(result, "result");
            }

            // When the right operand is sparse, only its nonzero entries are visited. Every other
            // position keeps the left value, which is copied into the result first. For example,
            // if the right matrix has 3 nonzeros in a 1000 by 1000 shape, only 3 writes follow the
            // copy.
            if (right.IsSparse)
            {
                Matrix<T> temp = CopyTo(result);

                // Factors of one and minus one get their own loops so the common cases of plain
                // addition and subtraction avoid a multiply per element. Any other factor falls
                // through to the general scale-and-add loop.
                if (Operations<T>.IsOne(factor))
                {
                    foreach (Mathematics.Generic.LinearAlgebra.RowColumnValueTriplet<T> trip in right.NonzeroComponents)
                        result.SetValue(Operations<T>.Add(GetValue(trip.Row, trip.Column),
                            trip.Value), trip.Row, trip.Column);
                }
                else
                {
                    if (Operations<T>.EqualTo(factor, Operations<T>.MinusOne))
                    {
                        foreach (Mathematics.Generic.LinearAlgebra.RowColumnValueTriplet<T> trip in right.NonzeroComponents)
                            result.SetValue(Operations<T>.Subtract(GetValue(trip.Row, trip.Column),
                                trip.Value), trip.Row, trip.Column);
                    }
                    else
                    {
                        foreach (Mathematics.Generic.LinearAlgebra.RowColumnValueTriplet<T> trip in right.NonzeroComponents)
                            result.SetValue(Operations<T>.Add(GetValue(trip.Row, trip.Column),
                                Operations<T>.Multiply(factor, trip.Value)), trip.Row, trip.Column);
                    }
                }
            }
            else
            {
                if (Operations<T>.IsOne(factor))
                {
                    for (int j = 0; j < ColumnCount; j++)
                        for (int i = 0; i < RowCount; i++)
                            result.SetValue(Operations<T>.Add(GetValue(
                                i, j), right.GetValue(i, j)), i, j);
                }
                else
                {
                    if (Operations<T>.EqualTo(factor, Operations<T>.MinusOne))
                    {
                        for (int j = 0; j < ColumnCount; j++)
                            for (int i = 0; i < RowCount; i++)
                                result.SetValue(Operations<T>.Subtract(GetValue(
                                    i, j), right.GetValue(i, j)), i, j);
                    }
                    else
                    {
                        for (int j = 0; j < ColumnCount; j++)
                            for (int i = 0; i < RowCount; i++)
                                result.SetValue(Operations<T>.Add(GetValue(
                                    i, j), Operations<T>.Multiply(factor, right.GetValue(i, j))), i, j);                        
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Efficiently adds two matrices: the one passed to the function, and this matrix
        /// scaled by a specified factor, and stores the result in the specified 
        /// object.
        /// </summary>
        /// <param name="left">The first matrix.</param>
        /// <param name="factor">The scale factor that is applied
        /// to the this matrix prior to the addition</param>
        /// <param name="result">The object used to store the result.</param>
        /// <returns>The result object.</returns>
        protected virtual Matrix<T> AddScaledAsRightCore(Matrix<T> left, T factor, Matrix<T> result)
        {
            // The work is handed back to the left operand with this matrix as the scaled addend.
            // An override here is what lets a higher-precedence right operand supply its own
            // algorithm.
            return left.AddScaledAsLeftCore(factor, this, result);
        }

        /// <summary>
        /// Returns the difference of all the elements of the specified
        /// matrix with the specified value.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="value">The value.</param>
        /// <returns>The difference of all the elements of this matrix with the specified value.</returns>
        public static Matrix<T> operator -(Matrix<T> matrix, T value)
        {
            return SubtractInto(matrix, value, null);
        }

        /// <summary>
        /// Returns the difference of all the elements of the specified
        /// matrix with the specified value.
        /// </summary>
        /// <param name="matrix">A linear algebra matrix.</param>
        /// <param name="value">The value.</param>
        /// <returns>The difference of all the elements of the specified
        /// matrix with the specified value.</returns>
        /// <remarks>This method creates a new matrix to store the result. To subtract into an existing
        /// matrix, use <see cref="SubtractInto(Matrix{T},T,Matrix{T})"/>. To decrement in place, use
        /// <see cref="SubtractInPlace(T)"/>.</remarks>
        public static Matrix<T> Subtract(Matrix<T> matrix, T value)
        {
            return SubtractInto(matrix, value, null);
        }

        /// <summary>
        /// Subtracts the specified value from this matrix.
        /// </summary>
        /// <param name="value">The value to subtract.</param>
        /// <returns>The resulting matrix.</returns>
        public Matrix<T> SubtractInPlace(T value)
        {
            return SubtractAsLeftCore(value, this);
        }

        /// <summary>
        /// Subtracts the specified value from the specified matrix and
        /// stores the result in the result object.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="value">The value</param>
        /// <param name="result">The result object</param>
        /// <returns>The result object.</returns>
        public static Matrix<T> SubtractInto(Matrix<T> matrix, T value, Matrix<T> result)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // Same pairing as the addition case: the result parameter is checked before the core
            // operation and restored on its return value.
            ResultParamInfo<T> resultParamInfo = CheckResultParameter(ref matrix, ref result);

            return matrix.SubtractAsLeftCore(value, result).RestoreResultParameter(resultParamInfo);
        }

        /// <summary>
        /// Subtracts the specified value from this matrix. May be overridden 
        /// by a subclass to provide a more efficient implementation.
        /// </summary>
        /// <param name="value">The value to subtract.</param>
        /// <param name="result">The object to write the results to.</param>
        /// <returns>The resulting matrix.</returns>
        protected virtual Matrix<T> SubtractAsLeftCore(T value, Matrix<T> result)
        {
            // The copy already holds the answer when the value is zero. Otherwise every element is
            // overwritten below.
            result = CopyTo(result);

            if (!Operations<T>.IsZero(value))
            {
                for (int j = 0; j < ColumnCount; j++)
                    for (int i = 0; i < RowCount; i++)
                        result.SetValue(Operations<T>.Subtract(GetValue(i, j), value), i, j);
            }

            return result;
        }

        /// <summary>
        /// Returns the difference of the specified value from all elements
        /// of a given matrix.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="matrix">A matrix.</param>
        /// <returns>The difference of the specified value from all elements
        /// of a given matrix.</returns>
        public static Matrix<T> operator -(T value, Matrix<T> matrix)
        {
            return SubtractInto(value, matrix, null);
        }

        /// <summary>
        /// Returns the difference of the specified value from all elements
        /// of a given matrix.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="matrix">A matrix.</param>
        /// <returns>The difference of the specified value from all elements
        /// of a given matrix.</returns>
        /// <remarks>This method creates a new vector to store the result. To store into an existing
        /// matrix, use <see cref="SubtractInto(T,Matrix{T},Matrix{T})"/>.</remarks>
        public static Matrix<T> Subtract(T value, Matrix<T> matrix)
        {
            return SubtractInto(value, matrix, null);
        }

        /// <summary>
        /// Subtracts the elements of the specified matrix from the specified value and stores the result in
        /// the specified matrix.
        /// </summary>
        /// <param name="value">The minuend.</param>
        /// <param name="matrix">The subtrahend.</param>
        /// <param name="result">The matrix where the result is stored.</param>
        /// <returns>The matrix where the result is stored.</returns>
        public static Matrix<T> SubtractInto(T value, Matrix<T> matrix, Matrix<T> result)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // Unlike the other scalar paths, this one calls the core operation directly without
            // CheckResultParameter or RestoreResultParameter.
            return matrix.SubtractAsRightCore(value, result);
        }

        /// <summary>
        /// Subtracts all the elements in this matrix from the specified value. May be
        /// overridden by a subclass to provide a more efficient implementation.
        /// </summary>
        /// <param name="left">The minuend.</param>
        /// <param name="result">The object to write the results to.</param>
        /// <returns>The resulting matrix.</returns>
        protected virtual Matrix<T> SubtractAsRightCore(T left, Matrix<T> result)
        {
            // The copy only serves as storage, because every element is then overwritten with
            // left minus the element.
            result = CopyTo(result);

            // With a zero minuend, each element is replaced by its negation.
            if (!Operations<T>.IsZero(left))
            {
                for (int j = 0; j < ColumnCount; j++)
                    for (int i = 0; i < RowCount; i++)
                        result.SetValue(Operations<T>.Subtract(left, GetValue(i, j)), i, j);
            }
            else
            {
                for (int j = 0; j < ColumnCount; j++)
                    for (int i = 0; i < RowCount; i++)
                        result.SetValue(Operations<T>.Subtract(Operations<T>.Zero, GetValue(i, j)), i, j);
            }

            return result;
        }

        /// <summary>
        /// Returns the difference of the given two matrices.
        /// </summary>
        /// <param name="left">The minuend.</param>
        /// <param name="right">The subtrahend.</param>
        /// <returns>The difference of the given two matrices.</returns>
        public static Matrix<T> operator -(Matrix<T> left, Matrix<T> right)
        {
            return SubtractInto(left, right, null);
        }

        /// <summary>
        /// Calculates the difference of elements of the given matrix from the
        /// elements of the matrix it is applied to.
        /// </summary>
        /// <param name="left">The matrix subtracted from.</param>
        /// <param name="right">The matrix to subtract.</param>
        /// <returns>The difference of the given matrix from this matrix.</returns>
        public static Matrix<T> Subtract(Matrix<T> left, Matrix<T> right)
        {
            return SubtractInto(left, right, null);
        }

        /// <summary>
        /// Calculates and stores the difference of the specified matrix from this matrix.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <returns>A matrix containing the resulting values.</returns>
        /// <remarks>The subtraction is done in place. 
        /// The data of this matrix are changed by the calculation.</remarks>
        public Matrix<T> SubtractInPlace(Matrix<T> matrix)
        {
            // In-place subtraction is adding the matrix scaled by minus one into this matrix.
            return AddScaledInPlace(Operations<T>.MinusOne, matrix);
        }

        /// <summary>
        /// Subtracts the values of the specified matrix from the values in this matrix.
        /// </summary>
        /// <param name="left">The left matrix.</param>
        /// <param name="right">The right matrix.</param>
        /// <param name="result">The object to store the result in.</param>
        /// <returns>The result object.</returns>
        public static Matrix<T> SubtractInto(Matrix<T> left, Matrix<T> right, Matrix<T> result)
        {
            if (object.ReferenceEquals(left, null))
                throw new ArgumentNullException("left");
            if (object.ReferenceEquals(right, null))
                throw new ArgumentNullException("right");

            // Subtraction is not commutative. When the right operand has the higher Precedence, it
            // runs SubtractAsRightCore, which computes left minus this matrix, and not this matrix
            // minus left.
            if (left.Precedence >= right.Precedence)
                return left.SubtractAsLeftCore(right, result);
            else
                return right.SubtractAsRightCore(left, result);
        }

        /// <summary>
        /// Subtracts the values of the specified matrix from the values in this matrix.
        /// </summary>
        /// <param name="right">The matrix.</param>
        /// <param name="result">The object to store the result in.</param>
        /// <returns>The result object.</returns>
        /// <remarks>
        /// <para>If the specified result object is <c>null</c> a new matrix is created to store the result.</para>
        /// </remarks>
        protected virtual Matrix<T> SubtractAsLeftCore(Matrix<T> right, Matrix<T> result)
        {
            // Subtraction is expressed as adding the right operand scaled by minus one.
            return AddScaledAsLeftCore(Operations<T>.MinusOne, right, result);
        }

        /// <summary>
        /// Subtracts the values of this matrix from the values in the specified matrix.
        /// </summary>
        /// <param name="left">The matrix which values are subtracted from.</param>
        /// <param name="result">The object to store the result in.</param>
        /// <returns>The result object.</returns>
        protected virtual Matrix<T> SubtractAsRightCore(Matrix<T> left, Matrix<T> result)
        {
            // Computes left plus minus one times this matrix, which equals left minus this matrix.
            return AddScaledAsRightCore(left, Operations<T>.MinusOne, result);
        }

        #endregion // Addition and subtraction

        #region Negation

        /// <summary>
        /// Negates a linear algebra matrix.
        /// </summary>
        /// <param name="matrix">The linear algebra matrix to negate.</param>
        /// <returns>The negated linear algebra matrix.</returns>
        public static Matrix<T> operator -(Matrix<T> matrix)
        {
            return NegateInto(matrix, null);
        }

        /// <summary>
        /// Negates a linear algebra matrix.
        /// </summary>
        /// <param name="matrix">The linear algebra matrix to negate.</param>
        /// <returns>The negated linear algebra matrix.</returns>
        public static Matrix<T> Negate(Matrix<T> matrix)
        {
            return NegateInto(matrix, null);
        }

        /// <summary>
        /// Negates this matrix in place.
        /// </summary>
        /// <returns>This matrix with negated values.</returns>
        public Matrix<T> NegateInPlace()
        {
            // Negation is scaling by minus one, written back into this matrix.
            return MultiplyCore(Operations<T>.MinusOne, this);
        }

        /// <summary>
        /// Negates a matrix and stores the result in the specified matrix.
        /// </summary>
        /// <param name="matrix">The matrix to negate.</param>
        /// <param name="result">The matrix where the results are stored.</param>
        /// <returns>A reference to the results matrix.</returns>
        public static Matrix<T> NegateInto(Matrix<T> matrix, Matrix<T> result)
        {
            // Negation goes through MultiplyInto, so it gets the same null check and
            // result-parameter handling as scaling.
            return MultiplyInto(Operations<T>.MinusOne, matrix, result);
        }

        #endregion

        #region Multiplication and division

        /// <summary>
        /// Returns the values of a matrix, each multiplied by a given value.
        /// </summary>
        /// <param name="factor">The factor to multiply with.</param>
        /// <param name="matrix">A matrix.</param>
        /// <returns>The values of a given matrix, each multiplied by a given value.</returns>
        public static Matrix<T> operator *(T factor, Matrix<T> matrix)
        {
            return MultiplyInto(factor, matrix, null);
        }

        /// <summary>
        /// Returns the values of a matrix, each multiplied by a given value.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="factor">The factor to multiply with.</param>
        /// <returns>A linear algebra matrix with the values of a given matrix, each
        /// multiplied by a given value.</returns>
        public static Matrix<T> operator *(Matrix<T> matrix, T factor)
        {
            return MultiplyInto(factor, matrix, null);
        }

        /// <summary>
        /// Returns the values of a matrix multiplied by a given factor.
        /// </summary>
        /// <param name="factor">The factor to multiply with.</param>
        /// <param name="matrix">The matrix to multiply.</param>
        /// <returns>A matrix containing the values of a given matrix, each
        /// multiplied by a given factor.</returns>
        /// <remarks>This method creates a new matrix to store the result.
        /// To multiply a matrix into an existing matrix, use
        /// <see cref="MultiplyInto(T,Matrix{T},Matrix{T})"/>.
        /// To multiply a matrix in place, use <see cref="MultiplyInPlace(T)"/>.</remarks>
        public static Matrix<T> Multiply(T factor, Matrix<T> matrix)
        {
            return MultiplyInto(factor, matrix, null);
        }

        /// <summary>
        /// Returns the values of a matrix multiplied by a given factor.
        /// </summary>
        /// <param name="matrix">The matrix to multiply.</param>
        /// <param name="factor">The factor to multiply with.</param>
        /// <returns>A linear algebra matrix containing the values of a given matrix, each
        /// multiplied by a given factor.</returns>
        /// <remarks>This method creates a new matrix to store the result.
        /// To multiply a matrix into an existing matrix, use
        /// <see cref="MultiplyInto(Matrix{T},T,Matrix{T})"/>.
        /// To multiply a matrix in place, use <see cref="MultiplyInPlace(T)"/>.</remarks>
        public static Matrix<T> Multiply(Matrix<T> matrix, T factor)
        {
            return MultiplyInto(factor, matrix, null);
        }

        /// <summary>
        /// Multiplies this matrix by the specified factor and returns the result.
        /// </summary>
        /// <param name="factor">The factor to multiply this matrix by.</param>
        /// <returns>The matrix.</returns>
        /// <remarks>The multiplication is performed in place.</remarks>
        public virtual Matrix<T> MultiplyInPlace(T factor)
        {
            return MultiplyCore(factor, this);
        }

        /// <summary>
        /// Multiplies a given matrix by a given factor and returns the result in another given matrix.
        /// </summary>
        /// <param name="factor">The factor to multiply with.</param>
        /// <param name="matrix">The matrix to multiply.</param>
        /// <param name="result">The linear algebra matrix to store the result in.</param>
        /// <returns>A reference to the result matrix.</returns>
        public static Matrix<T> MultiplyInto(T factor, Matrix<T> matrix, Matrix<T> result)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // Same pairing: the result parameter is checked before MultiplyCore and restored on
            // its return value.
            ResultParamInfo<T> resultParamInfo = CheckResultParameter(ref matrix, ref result);

            return matrix.MultiplyCore(factor, result).RestoreResultParameter(resultParamInfo);
        }

        /// <summary>
        /// Multiplies a given matrix by a given factor and returns the result in another given matrix.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="factor">The factor to multiply with.</param>
        /// <param name="result">The matrix to store the result in.</param>
        /// <returns>A reference to the result matrix.</returns>
        public static Matrix<T> MultiplyInto(Matrix<T> matrix, T factor, Matrix<T> result)
        {
            return MultiplyInto(factor, matrix, result);
        }

        /// <summary>
        /// Multiplies this matrix by the specified value and stores the
        /// result in the specified matrix.
        /// </summary>
        /// <param name="value">The value to multiply by.</param>
        /// <param name="result">The object used to store the result.</param>
        /// <returns>The provided result object.</returns>
        /// <remarks>
        /// <para>If the specified result object is <c>null</c> a new matrix is created to store the result.</para>
        /// </remarks>
        protected virtual Matrix<T> MultiplyCore(T value, Matrix<T> result)
        {
            // The copy provides the result storage and already holds the answer when the loops
            // below are skipped.
            result = CopyTo(result);

            // Nothing is multiplied when the matrix has no rows or no columns, or when the factor
            // is one. In those cases the copy made above is already the answer.
            if ((RowCount > 0) && (ColumnCount > 0) && !Operations<T>.IsOne(value))
            {
                // For a sparse matrix only the stored nonzero entries are scaled. Zero entries
                // stay zero under any factor, so the result copied above already holds them.
                if (IsSparse)
                {
                    foreach (var trip in NonzeroComponents)
                        result.SetValue(Operations<T>.Multiply(GetValue(trip.Row, trip.Column), value), 
                            trip.Row, trip.Column);
                }
                else
                {
                    for (int col = 0; col < ColumnCount; col++)
                        for (int row = 0; row < RowCount; row++)
                            result.SetValue(Operations<T>.Multiply(GetValue(row, col), value), row, col);
                }
            }

            // The metadata of the result is reset to unknown because scaling can change any
            // property recorded for the source matrix. Index labels already on the result are
            // kept, and the source's row and column indexes are used only where the result has
            // none.
            result.metaData = result.metaData.ConvertToUnknown(
                result.RowIndex ?? this.RowIndex, result.ColumnIndex ?? this.ColumnIndex);

            return result;
        }

        /// <summary>
        /// Multiplies the elements of two matrices.
        /// </summary>
        /// <param name="left">The first matrix.</param>
        /// <param name="right">The second matrix.</param>
        /// <returns>A matrix containing the elementwise product.</returns>
        [SpecialName]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Matrix<T> op_DotMultiply(Matrix<T> left, Matrix<T> right)
        {
            // The dot-multiply operator maps to elementwise multiplication.
            return ElementwiseMultiply(left, right);
        }

        /// <summary>
        /// Multiplies the elements of two matrices.
        /// </summary>
        /// <param name="left">The first matrix.</param>
        /// <param name="right">The second matrix.</param>
        /// <returns>A new matrix containing the elementwise product.</returns>
        public static Matrix<T> ElementwiseMultiply(Matrix<T> left, Matrix<T> right)
        {
            // A null result means new storage is allocated for the elementwise product.
            return ElementwiseMultiplyInto(left, right, null);
        }
        #endregion // Multiplication and division
    }
}
