using System;
using System.Collections;
using System.Collections.Generic;
using Extreme.Collections;
using Extreme.Mathematics.Generic.LinearAlgebra;
using Extreme.Statistics;

namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Base class for all <see cref="LinearOperator{T}"/>s that hold their values in memory.
    /// </summary>
    /// <typeparam name="T">The type of the elements.</typeparam>
    /// <remarks>
    /// <para>
    /// Note that the two-dimensional indexer has parameters <c>i</c>
    /// and <c>j</c>, where <c>i</c> is the zero-based row and <c>j</c>
    /// is the zero-based column of the element. In linear algebra literature, element
    /// indices are usually given with the row and column index counting
    /// from one instead of zero. The zero-based indices are used for
    /// compatibility with the framework, and because matrix rows in general
    /// do not have a natural starting point. For instance, if a matrix has
    /// row indices from 1990 to 2010, and you need to calculate the sums of
    /// ten sequential rows, the sequence of rows would be 1990-1999, 2000-2009
    /// and finally 2010-2019, which contains rows with nonexisting indices.
    /// For singly indexed elements, you can use the indexer for the
    /// base representation of the abstract data type. In the current implementation,
    /// the <see cref="Vector{T}"/> has a singly-parametrized indexer, and
    /// <see cref="Matrix{T}"/> has a doubly-parametrized indexer.
    /// </para>
    /// </remarks>
    public abstract partial class Matrix<T> : LinearOperator<T>, IFormattable,
        IDisposable, ISummarizable, IEquatable<Matrix<T>>, IMatrixCloneable, IStructuralEquatable
    {

        /// <summary>
        /// Gets the value of an element in the matrix.
        /// </summary>
        /// <param name="row">The row index of the element.</param>
        /// <param name="column">The column index of the element.</param>
        /// <value>The value of the 
        /// element at the specified row and column.</value>
        public abstract T GetValue(int row, int column);

        /// <summary>
        /// Sets the value of an element in the matrix.
        /// </summary>
        /// <param name="row">The zero-based row index of the element.</param>
        /// <param name="column">The zero-based column index of the element.</param>
        /// <param name="value">The value to store.</param>
        public abstract void SetValue(T value, int row, int column);

        /// <summary>
        /// Builds a dense copy holding only the given rows and columns, in the given order. A null
        /// array keeps every row or every column, and if both are null the matrix itself is
        /// returned, not a copy. A negative entry in either array yields a row or column filled
        /// with the not-a-value of the element type.
        /// </summary>
        internal Matrix<T> ExtractByRowsAndColumns(int[] rows, int[] columns)
        {
            if (rows == null)
            {
                if (columns == null)
                {
                    return this;
                }

                // Only the columns are selected here, so whole columns can be copied as blocks.
                DenseMatrix<T> result;
                result = Create(RowCount, columns.Length);
                T naValue = metaData.NotAValue;
                int[] colIndices = columns;
                T[] resultValues = result.Storage.Values;
                // The result is dense and column-major, so column j fills RowCount slots starting
                // at Offset + j * RowCount. For example, with 3 rows the third column starts at
                // Offset + 6.
                int copyIndex = result.Storage.Offset;
                for (int j = 0; j < colIndices.Length; j++)
                {
                    // The end of the current column block is computed before the branch, so both
                    // branches leave copyIndex at the start of the next column.
                    int end = copyIndex + RowCount;
                    int col = colIndices[j];
                    if (col < 0)
                    {
                        // A negative column position marks a column with no source, and it is
                        // filled with not-a-value.
                        for (; copyIndex < end; copyIndex++)
                            resultValues[copyIndex] = naValue;
                    }
                    else
                    {
                        // CopyTo writes the RowCount values of the source column one after another
                        // from copyIndex. The index is then moved on by hand because CopyTo does
                        // not advance it.
                        GetColumn(col).CopyTo(resultValues, copyIndex);
                        copyIndex = end;
                    }
                }
                return result;
            }
            else if (columns == null)
            {
                // Only the rows are selected here. Each source row is scattered across the columns
                // of the result.
                DenseMatrix<T> result;
                result = Create(rows.Length, ColumnCount);
                T naValue = metaData.NotAValue;
                int[] rowIndices = rows;
                T[] resultValues = result.Storage.Values;
                // In column-major order, element (i, j) of the result sits at Offset + i + j *
                // rows.Length. copyIndex tracks Offset + i, so the stride between columns is
                // rows.Length. For example, with 4 selected rows, element (1, 2) is at Offset + 1
                // + 8.
                int copyIndex = result.Storage.Offset;
                for (int i = 0; i < rowIndices.Length; i++)
                {
                    int row = rowIndices[i];
                    // A negative row position gives a row with no source, and it is filled with
                    // not-a-value in every column.
                    if (row < 0)
                    {
                        for (int j = 0; j < ColumnCount; j++)
                            resultValues[copyIndex + j * rows.Length] = naValue;
                    }
                    else
                    {
                        for (int j = 0; j < ColumnCount; j++)
                            resultValues[copyIndex + j * rows.Length] = GetValue(row, j);
                    }
                    // Moves to the next result row. Row i always occupies offset i inside each
                    // column block.
                    copyIndex++;
                }
                return result;
            }
            else
            {
                // Both rows and columns are selected. The result is filled one column at a time,
                // walking down the selected rows.
                DenseMatrix<T> result
                    = Create(rows.Length, columns.Length);
                T naValue = metaData.NotAValue;
                T[] resultValues = result.Storage.Values;
                int copyIndex = result.Storage.Offset;
                for (int j = 0; j < columns.Length; j++)
                {
                    // As in the column-only case, end marks the end of this column's block. The
                    // negative-column branch depends on it to stop.
                    int end = copyIndex + rows.Length;
                    int col = columns[j];
                    // A missing column fills its whole block with not-a-value, whatever the
                    // selected rows are.
                    if (col < 0)
                    {
                        for (; copyIndex < end; copyIndex++)
                            resultValues[copyIndex] = naValue;
                    }
                    else
                    {
                        // Inside a column that exists, each row is checked on its own. A negative
                        // row gives not-a-value, so a cell has a value only when both its row and
                        // its column are non-negative.
                        for (int i = 0; i < rows.Length; i++)
                        {
                            int row = rows[i];
                            resultValues[copyIndex++]
                                = row >= 0 ? GetValue(row, col) : naValue;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the row index cast to Index&lt;TKey&gt;. It throws InvalidOperationException
        /// when the matrix has no row index, and InvalidCastException when the index keys are of
        /// another type. It never returns null.
        /// </summary>
        Index<TKey> GetTypedRowIndex<TKey>()
        {
            IIndex index = RowIndex;

            // The two failures are told apart, so a caller can tell a missing index from a key
            // type that does not match.
            if (object.ReferenceEquals(index, null))
                throw new InvalidOperationException(
                    "The matrix does not have a row index.");

            Index<TKey> typedIndex
                = index as Index<TKey>;

            if (object.ReferenceEquals(typedIndex, null))
                throw new InvalidCastException();

            return typedIndex;
        }

        /// <summary>
        /// This is the column counterpart of GetTypedRowIndex, with the same two exceptions. It
        /// never returns null.
        /// </summary>
        Index<TKey> GetTypedColumnIndex<TKey>()
        {
            IIndex index = ColumnIndex;

            if (object.ReferenceEquals(index, null))
                throw new InvalidOperationException(
                    "The matrix does not have a column index.");

            Index<TKey> typedIndex
                = index as Index<TKey>;

            if (object.ReferenceEquals(typedIndex, null))
                throw new InvalidCastException();

            return typedIndex;
        }


        /// <summary>
        /// Gets the value of a matrix element at the specified
        /// row and column keys.
        /// </summary>
        /// <param name="rowKey">The key of the row of the element.</param>
        /// <param name="columnKey">The key of the column of the element.</param>
        /// <returns>The value of the element at the specified row and column.</returns>
        /// <exception cref="InvalidOperationException">This matrix does not
        /// have row or column indexes.</exception>
        /// <exception cref="InvalidCastException">The type of the key does not
        /// match the type of the index keys.</exception>
        public T GetValue<R, C>(R rowKey, C columnKey)
        {
            // GetTypedRowIndex already throws rather than return null, so the null checks below
            // never fire.
            Index<R> rowIndex
                = GetTypedRowIndex<R>();

            if (object.ReferenceEquals(rowIndex, null))
                throw new InvalidCastException();

            Index<C> colIndex
                = GetTypedColumnIndex<C>();

            if (object.ReferenceEquals(colIndex, null))
                throw new InvalidCastException();

            // Unlike SetValue, a key that is not found does not throw. The lookup falls back to
            // not-a-value, so reads of absent keys are tolerated.
            int rowIndexPos;
            if (rowIndex.TryLookup(rowKey, out rowIndexPos))
            {
                int colIndexPos;
                if (colIndex.TryLookup(columnKey, out colIndexPos))
                    return this[rowIndexPos, colIndexPos];
            }
            // This is reached when either key is absent from its index.
            return metaData.NotAValue;
        }

        /// <summary>
        /// Sets the value of the element at the specified row and column.
        /// Row and column indexes must be set in the matrix.
        /// </summary>
        /// <param name="value">The value of the element.</param>
        /// <param name="rowKey">The key of the row of the element.</param>
        /// <param name="columnKey">The key of the column of the element.</param>
        /// <exception cref="InvalidOperationException">This matrix does not
        /// have row or column indexes.</exception>
        /// <exception cref="KeyNotFoundException">The row or column keys are
        /// not found in the index.</exception>
        /// <exception cref="InvalidCastException">The key types do not match
        /// the index key types.</exception>
        public void SetValue<R, C>(T value, R rowKey, C columnKey)
        {
            // The typed index helpers throw when there is no index or the key type does not match.
            // They never return null.
            Index<R> rowIndex = GetTypedRowIndex<R>();
            if (object.ReferenceEquals(rowIndex, null))
                throw new InvalidCastException();

            Index<C> colIndex = GetTypedColumnIndex<C>();
            if (object.ReferenceEquals(colIndex, null))
                throw new InvalidCastException();

            // The assignment happens only when both keys are found. Any miss throws, so a missing
            // key can never add a row or column.
            int rowIndexPos;
            if (rowIndex.TryLookup(rowKey, out rowIndexPos))
            {
                int colIndexPos;
                if (colIndex.TryLookup(columnKey, out colIndexPos))
                {
                    // Perform the assignment
                    this[rowIndexPos, colIndexPos] = value;

                    // All done, return
                    return;
                }
            }
            // This is thrown when either the row key or the column key is absent.
            throw new KeyNotFoundException();
        }

        /// <summary>
        /// Gets a row vector in the matrix by its key.
        /// </summary>
        /// <param name="key">The key of the row vector to retrieve.</param>
        /// <returns>The specified row of the matrix.</returns>
        /// <exception cref="KeyNotFoundException">
        /// A row object with the specified key is not present in the index.
        /// </exception>
        public Vector<T> GetRow<R>(R key)
        {
            // Lookup is used here rather than TryLookup, so how a missing key is reported depends
            // on Index<R>.Lookup.
            Index<R> index
                = GetTypedRowIndex<R>();
            return GetRow(index.Lookup(key));
        }

        /// <summary>
        /// Gets a row vector in the matrix by specifying a row key that
        /// does not necessarily occur in the matrix's row index.
        /// </summary>
        /// <param name="key">The key of row to retrieve, or the key found
        /// in the row index that is closest to the specified key according
        /// to the specified <paramref name="direction"/>.</param>
        /// <param name="direction"></param>
        /// <returns>The specified row of the matrix, or the next available
        /// row in the specified search <paramref name="direction"/>.</returns>
        public Vector<T> GetNearestRow<R>(R key, Direction direction)
        {
            // LookupNearest decides which neighbouring key matches in the given direction when the
            // key is absent.
            Index<R> index
                = GetTypedRowIndex<R>();
            return GetRow(index.LookupNearest(key, direction));
        }

        /// <summary>
        /// Gets a matrix with rows specified by a collection of keys.
        /// </summary>
        /// <param name="keys">The keys of rows to retrieve.</param>
        /// <returns>A <see cref="Matrix{T}"/> containing the
        /// specified rows.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="keys"/> is <see langword="null"/>.
        /// </exception>
        public Matrix<T> GetRows<R>(IEnumerable<R> keys)
        {
            // The key collection is checked before the index is fetched. A null argument is
            // therefore reported even when the matrix has no row index.
            if (object.ReferenceEquals(keys, null))
                throw new ArgumentNullException("keys");

            Index<R> index
                = GetTypedRowIndex<R>();
            // Positions come back in the order of the keys, and the rows are returned in that
            // order. Duplicate keys therefore give duplicate rows.
            int[] positions
                = index.Lookup(keys);
            // newRowIndex is computed here but is not passed on to GetRows.
            Index<R> newRowIndex
                = index[positions];
            return GetRows(positions);
        }

        /// <summary>
        /// Gets a matrix by retrieving the rows for the keys that occur in
        /// the index and are closest to the specified keys in a specified
        /// search direction.
        /// </summary>
        /// <param name="keys">The keys to look up.</param>
        /// <param name="direction">One of the <see cref="Direction"/> values.</param>
        /// <returns>A <see cref="Matrix{T}"/> containing the specified rows.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="keys"/> is <see langword="null"/>.
        /// </exception>
        public Matrix<T> GetNearestRows<R>(IEnumerable<R> keys, Direction direction)
        {
            if (object.ReferenceEquals(keys, null))
                throw new ArgumentNullException("keys");

            Index<R> index = GetTypedRowIndex<R>();
            // Each key is mapped to its nearest existing row in the given direction, so several
            // keys may resolve to the same row.
            int[] positions = index.LookupNearest(keys, direction);
            Index<R> newRowIndex
                = index[positions];
            return GetRows(positions);
        }

        /// <summary>
        /// Gets a column vector in the matrix by its key.
        /// </summary>
        /// <param name="key">The key of the column vector to retrieve.</param>
        /// <returns>The specified column of the matrix.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="key"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="KeyNotFoundException">
        /// A column object with the specified key is not present in the index.
        /// </exception>
        public Vector<T> GetColumn<C>(C key)
        {
            // This goes through the typed column index, so it throws when the matrix has no column
            // index or the key type does not match.
            Index<C> index = GetTypedColumnIndex<C>();
            return GetColumn(index.Lookup(key));
        }

        /// <summary>
        /// Gets a column vector in the matrix by specifying a column key that
        /// does not necessarily occur in the matrix's column index.
        /// </summary>
        /// <param name="key">The key of the column to retrieve, or the key found
        /// in the column index that is closest to the specified key according
        /// to the specified <paramref name="direction"/>.</param>
        /// <param name="direction"></param>
        /// <returns>The specified column of the matrix, or the next available
        /// column in the specified search <paramref name="direction"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="key"/> is <see langword="null"/>.
        /// </exception>
        public Vector<T> GetNearestColumn<C>(C key, Direction direction)
        {
            // This resolves to the nearest existing column in the given direction, then fetches
            // that column by position.
            Index<C> index = GetTypedColumnIndex<C>();
            return GetColumn(index.LookupNearest(key, direction));
        }

        /// <summary>
        /// Gets a matrix with columns specified by a collection of keys.
        /// </summary>
        /// <param name="keys">The keys of columns to retrieve.</param>
        /// <returns>A <see cref="Matrix{T}"/> containing the
        /// specified columns.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="keys"/> is <see langword="null"/>.
        /// </exception>
        public Matrix<T> GetColumns<C>(IEnumerable<C> keys)
        {
            // As with GetRows, the columns follow the order of the keys, and repeated keys repeat
            // columns.
            if (object.ReferenceEquals(keys, null))
                throw new ArgumentNullException("keys");

            Index<C> index = GetTypedColumnIndex<C>();
            int[] positions = index.Lookup(keys);
            Index<C> newColumnIndex
                = index[positions];
            return GetColumns(positions);
        }

        /// <summary>
        /// Gets a matrix by retrieving the columns for the keys that occur
        /// in the index and are closest to the specified keys in a specified
        /// search direction.
        /// </summary>
        /// <param name="keys">The keys to look up.</param>
        /// <param name="direction">One of the <see cref="Direction"/> values.</param>
        /// <returns>A <see cref="Matrix{T}"/> containing the specified columns.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="keys"/> is <see langword="null"/>.
        /// </exception>
        public Matrix<T> GetNearestColumns<C>(IEnumerable<C> keys, Direction direction)
        {
            if (object.ReferenceEquals(keys, null))
                throw new ArgumentNullException("keys");

            Index<C> index = GetTypedColumnIndex<C>();
            // Nearest lookup may map distinct keys to the same column.
            int[] positions = index.LookupNearest(keys, direction);
            Index<C> newColumnIndex
                = index[positions];
            return GetColumns(positions);
        }

        /// <summary>
        /// Creates a <see cref="Vector{U}"/> by applying an aggregator function
        /// to each column.
        /// </summary>
        /// <param name="aggregator">A function that calculates the aggregate
        /// value for a vector of values.</param>
        /// <returns>A <see cref="Vector{U}"/>
        /// containing the result.</returns>
        public Vector<U> AggregateColumns<U>(Func<Vector<T>, U> aggregator)
        {
            // The function is wrapped in an aggregator group, so the scalar path reuses the
            // group-based overload and gives one value per column.
            AggregatorGroup<U>.VD<T> ag
                = new AggregatorGroup<U>.VD<T>(aggregator);
            return AggregateColumns(ag);
        }

        /// <summary>
        /// Creates a <see cref="Matrix{U}"/> by applying a vector aggregator to each column grouping
        /// member, where the grouping is specified by a column of the matrix.
        /// </summary>
        /// <param name="aggregator">A function that calculates the aggregate
        /// value for a vector of values.</param>
        /// <param name="groupingColumnKey">The key of the column with the grouping values.</param>
        /// <returns>A <see cref="Matrix{U}"/> containing the result.</returns>
        /// <exception cref="KeyNotFoundException">
        /// <paramref name="groupingColumnKey"/> does not exist in the matrix's column index.
        /// </exception>
        public Matrix<U> AggregateColumnsBy<C, U>(C groupingColumnKey, Func<Vector<T>, U> aggregator)
        {                   
            // The grouping values are read from a column of this matrix, found by its key, and the
            // rows are grouped by the distinct values in that column.
            int groupingColumnIndex
                = GetTypedColumnIndex<C>().Lookup(groupingColumnKey);

            // A negative position is treated as a missing key. This covers an index lookup that
            // reports a miss with a negative value instead of throwing.
            if (groupingColumnIndex < 0)
                throw new KeyNotFoundException();

            // The grouping column is also aggregated along with the rest, because every column is
            // passed to the aggregator.
            var grouping = Grouping.Group(GetColumn(groupingColumnIndex));

            return AggregateColumnsBy((IGrouping)grouping, new AggregatorGroup<U>.VD<T>(aggregator));
        }
        
        /// <summary>
        /// Creates a <see cref="Matrix{U}"/> by applying an aggregator group to each column grouping
        /// member, where the grouping is specified by a column of the matrix.
        /// </summary>
        /// <param name="aggregator">An aggregator group.</param>
        /// <param name="groupingColumnKey">The key of the column with the grouping values.</param>
        /// <returns>A <see cref="Matrix{U}"/> containing the result.</returns>
        /// <exception cref="KeyNotFoundException">
        /// <paramref name="groupingColumnKey"/> does not exist in the matrix's column index.
        /// </exception>
        public Matrix<U> AggregateColumnsBy<C, U>(C groupingColumnKey, AggregatorGroup<U> aggregator)
        {
            // This matches the function overload, except that the caller supplies the aggregator
            // group directly.
            int groupingColumnIndex
                = GetTypedColumnIndex<C>().Lookup(groupingColumnKey);

            if (groupingColumnIndex < 0)
                throw new KeyNotFoundException();

            var grouping = Grouping.Group(GetColumn(groupingColumnIndex));

            return AggregateColumnsBy((IGrouping)grouping, aggregator);
        }

        /// <summary>
        /// Creates a <see cref="Matrix{U}"/> by applying an aggregator group to each column grouping
        /// member, where the grouping is specified by a vector of grouping values.
        /// </summary>
        /// <param name="groupingVector">A grouping vector.</param>
        /// <param name="aggregator">An aggregator group.</param>
        /// <returns>A <see cref="Matrix{U}"/> containing the result.</returns>
        public Matrix<U> AggregateColumnsBy<K, U>(IList<K> groupingVector, AggregatorGroup<U> aggregator)
        {
            // There must be one grouping value per row, because the grouping built from it is
            // used by the IGrouping overload. That overload aggregates down each column and
            // creates grouping.Count rows.
            if (groupingVector.Count != RowCount)
                throw new DimensionMismatchException(DimensionType.Length, "groupingVector", DimensionType.Row);

            var grouping = Grouping.Group(groupingVector);

            return AggregateColumnsBy((IGrouping)grouping, aggregator);
        }

        /// <summary>
        /// Creates a <see cref="Matrix{U}"/> by applying an aggregator group to each column grouping
        /// member, where the grouping is specified by a an existing
        /// <see cref="IGrouping"/> object.
        /// </summary>
        /// <param name="grouping">A grouping.</param>
        /// <param name="aggregator">An aggregator group.</param>
        /// <returns>A <see cref="Matrix{U}"/> containing the result.</returns>
        public Matrix<U> AggregateColumnsBy<U>(IGrouping grouping, AggregatorGroup<U> aggregator)
        {
            // Specialize picks the aggregator that works on element type T. The result element
            // type U can differ from T.
            IAggregator<U> typedAggregator
                = aggregator.Specialize(typeof(T));

            // The result has one row per group and keeps one column per source column. For
            // example, a 100x3 matrix grouped into 4 groups gives a 4x3 result.
            DenseMatrix<U> result
                = Matrix<U>.Create(grouping.Count, ColumnCount);

            // Each source column is aggregated in place into the matching result column, one value
            // per group.
            for (int i = 0; i < ColumnCount; i++)
                typedAggregator.AggregateInto(Columns[i], grouping, result.Columns[i]);

            // Result rows are labelled with the group keys and columns keep the original column
            // index. The grouping index order therefore fixes the row order.
            result.SetIndexes(grouping.Index, ColumnIndex);

            return result;
        }

        /// <summary>
        /// Creates a <see cref="Vector{U}"/> by applying an aggregator function
        /// to each row.
        /// </summary>
        /// <param name="aggregator">A function that calculates the aggregate
        /// value for a vector of values.</param>
        /// <returns>A <see cref="Vector{U}"/>
        /// containing the result.</returns>
        public Vector<U> AggregateRows<U>(Func<Vector<T>, U> aggregator)
        {
            // This is the row counterpart of AggregateColumns and gives one value per row.
            AggregatorGroup<U>.VD<T> ag
                = new AggregatorGroup<U>.VD<T>(aggregator);
            return AggregateRows(ag);
        }

        /// <summary>
        /// Creates a <see cref="Matrix{U}"/> by applying a vector aggregator to each row grouping
        /// member, where the grouping is specified by a row of the matrix.
        /// </summary>
        /// <param name="aggregator">A function that calculates the aggregate
        /// value for a vector of values.</param>
        /// <param name="groupingRowKey">The key of the row with the grouping values.</param>
        /// <returns>A <see cref="Matrix{U}"/> containing the result.</returns>
        /// <exception cref="KeyNotFoundException">
        /// <paramref name="groupingRowKey"/> does not exist in the matrix's row index.
        /// </exception>
        public Matrix<U> AggregateRowsBy<R, U>(R groupingRowKey, Func<Vector<T>, U> aggregator)
        {
            // The grouping values are read from a row of this matrix, so the columns are grouped
            // by the values in that row.
            int groupingRowIndex
                = GetTypedRowIndex<R>().Lookup(groupingRowKey);

            if (groupingRowIndex < 0)
                throw new KeyNotFoundException();

            var grouping = Grouping.Group(GetRow(groupingRowIndex));

            return AggregateRowsBy((IGrouping)grouping, new AggregatorGroup<U>.VD<T>(aggregator));
        }

        /// <summary>
        /// Creates a <see cref="Matrix{U}"/> by applying an aggregator group to each row grouping
        /// member, where the grouping is specified by a row of the matrix.
        /// </summary>
        /// <param name="aggregator">An aggregator group.</param>
        /// <param name="groupingRowKey">The key of the row with the grouping values.</param>
        /// <returns>A <see cref="Matrix{U}"/> containing the result.</returns>
        /// <exception cref="KeyNotFoundException">
        /// <paramref name="groupingRowKey"/> does not exist in the matrix's row index.
        /// </exception>
        public Matrix<U> AggregateRowsBy<C, U>(C groupingRowKey, AggregatorGroup<U> aggregator)
        {
            // This row-keyed overload declares its key type parameter as C. It is still looked up
            // in the row index.
            int groupingRowIndex
                = GetTypedRowIndex<C>().Lookup(groupingRowKey);

            if (groupingRowIndex < 0)
                throw new KeyNotFoundException();

            var grouping = Grouping.Group(GetRow(groupingRowIndex));

            return AggregateRowsBy((IGrouping)grouping, aggregator);
        }

        /// <summary>
        /// Creates a <see cref="Matrix{U}"/> by applying an aggregator group to each row grouping
        /// member, where the grouping is specified by a vector of grouping values.
        /// </summary>
        /// <param name="groupingVector">A grouping vector.</param>
        /// <param name="aggregator">An aggregator group.</param>
        /// <returns>A <see cref="Matrix{U}"/> containing the result.</returns>
        public Matrix<U> AggregateRowsBy<K, U>(IList<K> groupingVector, AggregatorGroup<U> aggregator)
        {
            // There must be one grouping value per row.
            if (groupingVector.Count != RowCount)
                throw new DimensionMismatchException(DimensionType.Length, "groupingVector", DimensionType.Row);

            var grouping = Grouping.Group(groupingVector);

            return AggregateRowsBy((IGrouping)grouping, aggregator);
        }

        /// <summary>
        /// Creates a <see cref="Matrix{U}"/> by applying an aggregator group to each row grouping
        /// member, where the grouping is specified by a an existing
        /// <see cref="IGrouping"/> object.
        /// </summary>
        /// <param name="grouping">A grouping.</param>
        /// <param name="aggregator">An aggregator group.</param>
        /// <returns>A <see cref="Matrix{U}"/> containing the result.</returns>
        public Matrix<U> AggregateRowsBy<U>(IGrouping grouping, AggregatorGroup<U> aggregator)
        {
            // Each row is aggregated by group. The outputs are written as columns, so the result
            // is transposed compared with the column version.
            var typedAggregator
                = aggregator.Specialize(typeof(T));

            // The result has grouping.Count rows and RowCount columns. For example, a 5x12 matrix
            // grouped into 4 groups gives a 4x5 result.
            DenseMatrix<U> result
                = Matrix<U>.Create(grouping.Count, RowCount);

            // Row i of the source is aggregated into column i of the result.
            for (int i = 0; i < RowCount; i++)
                typedAggregator.AggregateInto(Rows[i], grouping, result.Columns[i]);

            // The group keys become the row index and the source row index becomes the column
            // index, which matches the transposed layout.
            result.SetIndexes(grouping.Index, RowIndex);

            return result;
        }

        /// <summary>
        /// Returns a matrix where missing values are replaced by the specified value.
        /// </summary>
        /// <param name="value">The value to replace missing values with.</param>
        /// <param name="result">A <see cref="Matrix{T}"/> object to store the results. If <paramref name="result"/>
        /// is <see langword="null"/>, a new matrix is created.</param>
        /// <returns>A <see cref="Matrix{T}"/> with missing values replaced by 
        /// <paramref name="value"/>.</returns>
        public Matrix<T> FillMissingValuesInto(T value, Matrix<T> result)
        {
            // Without a result matrix a clone is filled. Otherwise this matrix is first copied
            // into the result, so any cell that is not missing comes from this matrix.
            if (object.ReferenceEquals(result, null))
                result = Clone();
            else
            {
                // The writability check comes before the copy, so a read-only target fails before
                // any of it is changed.
                result.EnsureWritable();
                CopyTo(result);
            }

            // Missingness is tested only when this matrix's attributes say it may hold missing
            // values. Otherwise the copy is returned unchanged.
            ArrayAttributes attributes
                = MyArrayAttributes;

            if (attributes.CheckForMissingValues)
            {
                for (int i = 0; i < RowCount; i++)
                {
                    for (int j = 0; j < ColumnCount; j++)
                    {
                        // Missing cells are found in the source, not in the result. When result is
                        // this matrix the two are the same.
                        if (IsMissing(i, j))
                            result.SetValue(value, i, j);
                    }
                }
            }

            // After filling, the result is marked as having no missing values, so later checks can
            // skip scanning it. This is done even when no scan took place.
            result.MyArrayAttributes = result.MyArrayAttributes.WithCheckForMissingValue(false);

            return result;
        }

        /// <summary>
        /// Replaces missing values in the matrix by the specified value.
        /// </summary>
        /// <param name="value">The value to replace missing values with.</param>
        /// <returns>The matrix with missing values replaced by <paramref name="value"/>.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        public Matrix<T> FillMissingValuesInPlace(T value)
        {
            // Filling into itself makes the copy step copy this matrix onto itself, then it fills
            // in place. A read-only matrix is rejected by EnsureWritable.
            return FillMissingValuesInto(value, this);
        }

        /// <summary>
        /// Returns a matrix where missing values are filled in column- or rowwise 
        /// from a respective vector of replacement values.
        /// </summary>
        /// <param name="values">A <see cref="Vector{T}"/> with values to replace missing values with.</param>
        /// <param name="dimension">The dimension (row or column) over which to map
        /// the replacement values.</param>
        /// <param name="result">A <see cref="Matrix{T}"/> object to store the results. If <paramref name="result"/>
        /// is <see langword="null"/>, a new matrix is created.</param>
        /// <returns>A <see cref="Matrix{T}"/> instance.</returns>
        public Matrix<T> FillMissingValuesInto(Vector<T> values, DimensionType dimension, Matrix<T> result)
        {
            // This follows the same copy-then-fill pattern as the scalar overload.
            if (object.ReferenceEquals(result, null))
                result = Clone();
            else
            {
                result.EnsureWritable();
                CopyTo(result);
            }
            // Unlike the scalar overload, this returns early and leaves the result's missing-value
            // attribute as it was.
            if (!this.MyArrayAttributes.CheckForMissingValues)
                return result;

            switch (dimension)
            {
                // Row mode uses one replacement value per row, so values must have RowCount
                // entries.
                case DimensionType.Row:
                    if (values.Length != RowCount)
                        throw new DimensionMismatchException(DimensionType.Length, "values", DimensionType.Row);
                    // Each source row fills its own row view of the result. Writes therefore go
                    // through the result's row vectors.
                    for (int i = 0; i < RowCount; i++)
                        GetRow(i).FillMissingValuesInto(values.GetValue(i), result.GetRow(i));
                    break;
                // Column mode uses one replacement value per column. A length mismatch is reported
                // with the Row dimension type as well.
                case DimensionType.Column:
                    if (values.Length != ColumnCount)
                        throw new DimensionMismatchException(DimensionType.Length, "values", DimensionType.Row);
                    for (int j = 0; j < ColumnCount; j++)
                        GetColumn(j).FillMissingValuesInto(values.GetValue(j), result.GetColumn(j));
                    break;
                default:
                    // Only Row and Column are accepted as dimensions.
                    throw new ArgumentOutOfRangeException("dimension");
            }
            
            return result;
        }

        /// <summary>
        /// Replaces missing values in the matrix by a value from the specified vector.
        /// </summary>
        /// <param name="values">An instance of the <see cref="Vector{T}"/> class with values to 
        /// replace missing values with.</param>
        /// <param name="dimension">The dimension (row or column) over which to map
        /// the replacement values.</param>
        /// <returns>The matrix with missing values replaced by <paramref name="values"/>.</returns>
        /// <exception cref="DimensionMismatchException">
        /// <paramref name="values" /> has incorrect length.
        /// </exception>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        public Matrix<T> FillMissingValuesInPlace(Vector<T> values, DimensionType dimension)
        {
            return FillMissingValuesInto(values, dimension, this);
        }

        /// <summary>
        /// When overriden in a derived class, returns a new matrix where missing values are replaced, 
        /// depending on the given direction.
        /// </summary>
        /// <param name="dimension">The dimension (row or column directions) along which to search
        /// for missing values.</param>
        /// <param name="direction">The direction from the position of missing data to search for
        /// non-missing values with which to replace the missing value. Direction values that are
        /// valid for filling in matrix elements consists of <see cref="Direction.Up" />,
        /// <see cref="Direction.Left" />, or <see cref="Direction.UpOrLeft" />.</param>
        /// <param name="result">A <see cref="Matrix{T}"/> object to store the results. If <paramref name="result"/>
        /// is <see langword="null"/>, a new matrix is created.</param>
        /// <param name="limit">The maximum number of consecutive missing values to fill.</param>
        /// <returns>A <see cref="Matrix{T}"/> with missing values replaced by
        /// a value from the respective row or column.</returns>
        public Matrix<T> FillMissingValuesInto(DimensionType dimension, Direction direction, Matrix<T> result, int limit = 1073741824)
        {
            // This also copies first and then fills. Only the cells that are still missing are
            // changed by the directional fill.
            if (object.ReferenceEquals(result, null))
                result = Clone();
            else
            {
                result.EnsureWritable();
                CopyTo(result);
            }
            // When this matrix is not flagged as able to hold missing values, there is nothing to
            // fill and the plain copy is returned.
            if (!this.MyArrayAttributes.CheckForMissingValues)
                return result;
            // Filling runs independently along each row or each column, so values never carry
            // across from one row or column to the next.
            switch (dimension)
            {
                case DimensionType.Row:
                    for (int i = 0; i < RowCount; i++)
                        GetRow(i).FillMissingValuesInto(direction, result.GetRow(i), limit);
                    break;
                case DimensionType.Column:
                    for (int j = 0; j < ColumnCount; j++)
                        GetColumn(j).FillMissingValuesInto(direction, result.GetColumn(j), limit);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("dimension");
            }
            
            return result;
        }

        /// <summary>
        /// When overriden in a derived class, replaces the missing values of the 
        /// matrix, depending on the given direction.
        /// </summary>
        /// <param name="dimension">The dimension (row or column directions) along which to search
        /// for missing values.</param>
        /// <param name="direction">The direction from the position of missing data to search for
        /// non-missing values with which to replace the missing value. Direction values that are
        /// valid for filling in vector elements consists of <see cref="Direction.Up" />,
        /// <see cref="Direction.Left" />, or <see cref="Direction.UpOrLeft" />.</param>
        /// <returns>The <see cref="Matrix" /> object with missing values replaced
        /// by a value from the respective row or column.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        public Matrix<T> FillMissingValuesInPlace(DimensionType dimension, Direction direction)
        {
            // This fills in place and uses the default limit.
            return FillMissingValuesInto(dimension, direction, this);
        }

        /// <summary>
        /// Removes elements where there are missing values from the specified dimension
        /// and returns a matrix with that dimension shortened.
        /// </summary>
        /// <param name="dimension">The dimension to search for missing values.</param>
        /// <returns>The input matrix with elements where there are missing values
        /// from <paramref name="dimension"/> removed.</returns>
        public Matrix<T> RemoveWithMissingValues(DimensionType dimension)
        {
            // A row or column is dropped when any one of its cells is missing. For example, a row
            // whose only missing cell is in column 7 is removed entirely.
            switch (dimension)
            {
                case DimensionType.Row:
                    var rowPositions
                        = new List<int>(RowCount);
                    for (int i = 0; i < RowCount; i++)
                    {
                        bool added = true;
                        // The scan stops at the first missing cell, because a single one is enough
                        // to exclude the row.
                        for (int j = 0; j < ColumnCount; j++)
                            if (IsMissing(i, j))
                            {
                                added = false;
                                break;
                            }

                        if (added)
                            rowPositions.Add(i);
                    }
                    // When nothing is removed, the matrix itself is returned rather than a copy,
                    // so the caller may get back an alias of this matrix.
                    return rowPositions.Count == RowCount ? this : GetRows(rowPositions);
                case DimensionType.Column:
                    var colPositions
                        = new List<int>(ColumnCount);
                    for (int j = 0; j < ColumnCount; j++)
                    {
                        bool added = true;
                        // This is the same test per column. It stops scanning a column at its
                        // first missing cell.
                        for (int i = 0; i < RowCount; i++)
                            if (IsMissing(i, j))
                            {
                                added = false;
                                break;
                            }

                        if (added)
                            colPositions.Add(j);
                    }
                    // As with rows, the same instance is returned when no column has a missing
                    // value.
                    return colPositions.Count == ColumnCount ? this : GetColumns(colPositions);
                default:
                    // Only Row and Column are valid dimensions.
                    throw new ArgumentOutOfRangeException("dimension");
            }
        }
        
        /// <summary>
        /// Creates a matrix whose values are the exponential of the values
        /// of the specified matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <returns>A matrix whose values are the exponential of the values
        /// of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        public static Matrix<T> Exp(Matrix<T> matrix)
        {
            return ExpInto(matrix, null);
        }

        /// <summary>
        /// Returns a matrix where each value is determined by applying
        /// the exponential function to the values of the instance on which
        /// the method is called.
        /// </summary>
        /// <returns>A matrix whose values are the exponential of the values
        /// of the instance on which the method is called.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        public Matrix<T> ExpInPlace()
        {
            // The in-place version writes straight into this matrix. Unlike ExpInto it does not
            // call ValidateSingleInput or RestoreKeys.
            return ExpCore(this);
        }

        /// <summary>
        /// Stores the exponential of the values of the specified matrix
        /// in the specified result matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>A matrix whose values are the exponential of the values
        /// of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="matrix"/> do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        public static Matrix<T> ExpInto(Matrix<T> matrix, Matrix<T> result)
        {
            // ValidateSingleInput may replace result through ref, for example when result is null.
            // The checked arguments are kept so that RestoreKeys can put the row and column keys
            // back on the output.
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // Check and fix the result operand
            MatrixArguments<T> args
                = ValidateSingleInput(ref matrix, ref result);

            // Perform the actual operation
            return matrix.ExpCore(result).RestoreKeys(args);
        }

        /// <summary>
        /// Stores the exponential of the values of the instance on which
        /// this method is called in the given result matrix.
        /// </summary>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>A matrix whose values are the exponential of the values
        /// of the instance on which the method is called.</returns>
        /// <exception cref="ArgumentException">
        /// The dimensions of the instance on which the method is called do
        /// not match the dimensions of <paramref name="result"/>.
        /// </exception>
        protected virtual Matrix<T> ExpCore(Matrix<T> result)
        {
            // Exp is applied to each element through Operations<T>, so the behaviour for each
            // element type depends on that class.
            return MapInto(Operations<T>.Exp, result);
        }

        /// <summary>
        /// Creates a matrix whose values are the natural logarithm of the values
        /// of the specified matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <returns>A matrix whose values are the natural logarithm of the values
        /// of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        public static Matrix<T> Log(Matrix<T> matrix)
        {
            return LogInto(matrix, null);
        }

        /// <summary>
        /// Returns a matrix where each value is obtained by calculating
        /// the natural logarithm of the values of the instance on
        /// which the method is called.
        /// </summary>
        /// <returns>A matrix whose values are the natural logarithm of the values
        /// of the instance on which the method is called.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        public Matrix<T> LogInPlace()
        {
            // This computes the natural logarithm in place with no argument validation or key
            // restoring.
            return LogCore(this);
        }

        /// <summary>
        /// Stores the natural logarithm of the values of the specified matrix
        /// in the specified result matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the result.</param>
        /// <returns>A matrix whose values are the natural logarithm of the values
        /// of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="matrix"/> do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        public static Matrix<T> LogInto(Matrix<T> matrix, Matrix<T> result)
        {
            // This follows the same validate, compute and restore-keys sequence as ExpInto.
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // Check and fix the result operand
            MatrixArguments<T> args
                = ValidateSingleInput(ref matrix, ref result);

            // Perform the actual operation
            return matrix.LogCore(result).RestoreKeys(args);
        }

        /// <summary>
        /// Stores the natural logarithm of the values of the instance
        /// on which this method is called in the given result matrix.
        /// </summary>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the result.</param>
        /// <returns>A matrix whose values are the natural logarithm of the values
        /// of the instance on which the method is called.</returns>
        /// <exception cref="ArgumentException">
        /// The dimensions of the instance on which the method is called do with the
        /// dimensions of <paramref name="result"/>.
        /// </exception>
        protected virtual Matrix<T> LogCore(Matrix<T> result)
        {
            return MapInto(Operations<T>.Log, result);
        }

        /// <summary>
        /// Creates a matrix whose values are the logarithm to the base of 10 of the 
        /// values of the specified matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <returns>A matrix whose values are the logarithm to the base of 10 of the 
        /// values of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        public static Matrix<T> Log10(Matrix<T> matrix)
        {
            return Log10Into(matrix, null);
        }

        /// <summary>
        /// Returns a matrix where each value is obtained by calculating
        /// the logarithm to the base of 10 of the values of the instance on
        /// which the method is called.
        /// </summary>
        /// <returns>A matrix whose values are the logarithm to the base of 10 of the 
        /// values of the instance on which the method is called.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        public Matrix<T> Log10InPlace()
        {
            return Log10Core(this);
        }

        /// <summary>
        /// Stores the logarithm to the base of 10 of the values of the specified matrix
        /// in the specified result matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the result.</param>
        /// <returns>A matrix whose values are the logarithm to the base of 10 of the 
        /// values of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="matrix"/> do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        public static Matrix<T> Log10Into(Matrix<T> matrix, Matrix<T> result)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // Check and fix the result operand
            MatrixArguments<T> args
                = ValidateSingleInput(ref matrix, ref result);

            // Perform the actual operation
            return matrix.Log10Core(result).RestoreKeys(args);
        }

        /// <summary>
        /// Stores the logarithm to the base of 10 of the values
        /// of the instance on which this method is called in the given result matrix.
        /// </summary>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the result.</param>
        /// <returns>A matrix whose values are the logarithm to the base of 10 of the 
        /// values of the instance on which the method is called.</returns>
        /// <exception cref="ArgumentException">
        /// The dimensions of the instance on which the method is called do with the
        /// dimensions of <paramref name="result"/>.
        /// </exception>
        protected virtual Matrix<T> Log10Core(Matrix<T> result)
        {
            // log10(x) is computed as ln(x) / ln(10). For example, ln(100) / ln(10) = 4.605 /
            // 2.303 = 2.
            T denominator = Operations<T>.Log(Operations<T>.FromInt32(10));
            // LogCore writes into result first, then the division is done on that same matrix in
            // place, so only one output buffer is used.
            return LogCore(result).DivideInPlace(denominator);
        }

        /// <summary>
        /// Creates a matrix whose values are the logarithm to the specified base of the 
        /// values of the specified matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="newBase">The base of the logarithm to use.</param>
        /// <returns>A matrix whose values are the logarithm to the base of <paramref name="newBase"/> 
        /// of the values of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        public static Matrix<T> Log(Matrix<T> matrix, T newBase)
        {
            return LogInto(matrix, newBase, null);
        }

        /// <summary>
        /// Returns a matrix where each value is obtained by calculating
        /// the logarithm to the specified base of the values of the instance on
        /// which the method is called.
        /// </summary>
        /// <param name="newBase">The base of the logarithm to use.</param>
        /// <returns>A matrix whose values are the logarithm to the base of <paramref name="newBase"/> 
        /// of the values of the instance on which the method is called.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        public Matrix<T> LogInPlace(T newBase)
        {
            // This takes the in-place path with a custom base and skips validation.
            return LogCore(newBase, this);
        }

        /// <summary>
        /// Stores the logarithm to the specified base of the values of the specified matrix
        /// in the specified result matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="newBase">The base of the logarithm to use.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the result.</param>
        /// <returns>A matrix whose values are the logarithm to the base of <paramref name="newBase"/>
        /// of the values of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="matrix"/> do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        public static Matrix<T> LogInto(Matrix<T> matrix, T newBase, Matrix<T> result)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // Check and fix the result operand
            MatrixArguments<T> args
                = ValidateSingleInput(ref matrix, ref result);

            // Perform the actual operation
            return matrix.LogCore(newBase, result).RestoreKeys(args);
        }

        /// <summary>
        /// Stores the logarithm to the specified base of the values
        /// of the instance on which this method is called in the given result matrix.
        /// </summary>
        /// <param name="newBase">The base of the logarithm to use.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the result.</param>
        /// <returns>A matrix whose values are the logarithm to the base of <paramref name="newBase"/> 
        /// of the values of the instance on which the method is called.</returns>
        /// <exception cref="ArgumentException">
        /// The dimensions of the instance on which the method is called do with the
        /// dimensions of <paramref name="result"/>.
        /// </exception>
        protected virtual Matrix<T> LogCore(T newBase, Matrix<T> result)
        {
            // The change of base is log_b(x) = ln(x) / ln(b). For example, with b = 2 and x = 8
            // this is 2.079 / 0.693 = 3. A base of 1 makes the denominator zero.
            T denominator = Operations<T>.Log(newBase);
            // The natural log goes into result and is then divided in place by ln(newBase).
            return LogCore(result).DivideInPlace(denominator);
        }

        /// <summary>
        /// Creates a matrix whose values are the elements of the left-hand
        /// matrix raised to the power of the elements of the right-hand matrix.
        /// </summary>
        /// <param name="left">A matrix.</param>
        /// <param name="right">A matrix.</param>
        /// <returns>A matrix whose values are the
        /// elements of <paramref name="left" /> raised to the power of the elements 
        /// of <paramref name="right" />.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="left"/> or <paramref name="right"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="left"/> or do not match the dimensions
        /// of <paramref name="right"/>.
        /// </exception>
        [System.Runtime.CompilerServices.SpecialName]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static Matrix<T> op_DotMultiplyMultiply(Matrix<T> left, Matrix<T> right)
        {
            // This is the hidden operator entry point for elementwise power, and it forwards to
            // ElementwisePow.
            return ElementwisePow(left, right);
        }

        /// <summary>
        /// Returns a matrix where each value is obtained by calculating
        /// the values of the instance on which the method is called raised
        /// to the power of the values of <paramref name="right"/>.
        /// </summary>
        /// <param name="left">A matrix.</param>
        /// <param name="right">A matrix.</param>
        /// <returns>A matrix whose values are the
        /// elements of <paramref name="left" /> raised to the power of the elements 
        /// of <paramref name="right" />.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="left"/> or <paramref name="right"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="left"/> or do not match the dimensions
        /// of <paramref name="right"/>.
        /// </exception>
        public static Matrix<T> ElementwisePow(Matrix<T> left, Matrix<T> right)
        {
            return ElementwisePowInto(left, right, null);
        }

        /// <summary>
        /// Stores in the specified result matrix the values obtained by calculating
        /// the elements of the left-hand matrix raised to the power of the elements
        /// in the right-hand matrix.
        /// </summary>
        /// <param name="left">A matrix whose values are raised to the given
        /// exponents.</param>
        /// <param name="right">A matrix.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the result.</param>
        /// <returns>The elements of the result matrix.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="left"/> or <paramref name="right"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="left"/> do not match the dimensions
        /// of <paramref name="right"/> or <paramref name="result"/>.
        /// </exception>
        public static Matrix<T> ElementwisePowInto(Matrix<T> left, Matrix<T> right, Matrix<T> result)
        {
            if (object.ReferenceEquals(left, null))
                throw new ArgumentNullException("left");
            if (object.ReferenceEquals(right, null))
                throw new ArgumentNullException("right");

            // The operand with the higher Precedence carries out the operation, so a specialized
            // matrix type can override it. Ties go to the left operand.
            if (left.Precedence >= right.Precedence)
                return left.ElementwisePowAsLeftCore(right, result);

            // When right wins, it is called as the exponent side. The base/exponent order of Pow
            // is still kept by ElementwisePowAsRightCore.
            return right.ElementwisePowAsRightCore(left, result);
        }

        /// <summary>
        /// Stores in the instance on which the method is called the values obtained
        /// by calculating the elements of the left-hand matrix raised to the power
        /// of the elements in the right-hand vector.
        /// </summary>
        /// <param name="exponent">A vector.</param>
        /// <returns>The elements of the result matrix.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of the matrix on which the method is called do not match the dimensions
        /// of <paramref name="exponent"/>.
        /// </exception>
        public virtual Matrix<T> ElementwisePowInPlace(Matrix<T> exponent)
        {
            // The exception names the parameter "matrix", but the parameter is actually called
            // exponent.
            if (object.ReferenceEquals(exponent, null))
                throw new ArgumentNullException("matrix");

            // This uses the same precedence dispatch as ElementwisePowInto. Both paths write into
            // this matrix.
            if (Precedence >= exponent.Precedence)
                return ElementwisePowAsLeftCore(exponent, this);

            // Here this matrix is both the base and the result when the exponent matrix controls
            // the computation.
            return exponent.ElementwisePowAsRightCore(this, this);
        }

        /// <summary>
        /// Stores in the specified result matrix the values of the instance
        /// raised to the power of the values of <paramref name="right"/>.
        /// </summary>
        /// <param name="right">A matrix.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the result.</param>
        /// <returns>The elements of the result matrix.</returns>
        /// <exception cref="ArgumentException">
        /// The dimensions of the instance on which the method is called do not match the dimensions
        /// of <paramref name="right"/> or <paramref name="result"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="right"/> is <see langword="null"/>.
        /// </exception>
        protected virtual Matrix<T> ElementwisePowAsLeftCore(Matrix<T> right, Matrix<T> result)
        {
            // Operations<T>.Pow is mapped over pairs of elements, with this matrix as the base and
            // right as the exponent.
            return MapInto(Operations<T>.Pow, this, right, result);
        }

        /// <summary>
        /// Stores in the specified result matrix the values of the instance
        /// raised to the power of the values of <paramref name="right"/>.
        /// </summary>
        /// <param name="left">A matrix.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the result.</param>
        /// <returns>The elements of the result matrix.</returns>
        /// <exception cref="ArgumentException">
        /// The dimensions of the instance on which the method is called do not match the dimensions
        /// of <paramref name="left"/> or <paramref name="result"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="left"/> is <see langword="null"/>.
        /// </exception>
        protected virtual Matrix<T> ElementwisePowAsRightCore(Matrix<T> left, Matrix<T> result)
        {
            // The argument order is swapped back, so left stays the base even though the call was
            // made on the exponent matrix.
            return MapInto(Operations<T>.Pow, left, this, result);
        }

        /// <summary>
        /// Creates a matrix whose values are the elements of the left-hand
        /// matrix raised to the power of the right operand.
        /// </summary>
        /// <param name="left">A matrix.</param>
        /// <param name="right">The exponent to raise the values of <paramref name="left"/> to.</param>
        /// <returns>A matrix whose values are the
        /// elements of <paramref name="left" /> raised to the power of <paramref name="right"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="left"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="left"/> do not match the dimensions
        /// of <paramref name="right"/>.
        /// </exception>
        [System.Runtime.CompilerServices.SpecialName]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static Matrix<T> op_DotMultiplyMultiply(Matrix<T> left, T right)
        {
            return ElementwisePow(left, right);
        }

        /// <summary>
        /// Creates a matrix whose values are the elements of the specified matrix
        /// raised to the power of the specified value.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="exponent">The exponent to raise the values of <paramref name="matrix"/> to.</param>
        /// <returns>A matrix whose values are the
        /// elements of <paramref name="matrix" /> raised to the power of <paramref name="exponent"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="matrix"/> do not match the dimensions
        /// of <paramref name="exponent"/>.
        /// </exception>
        public static Matrix<T> ElementwisePow(Matrix<T> matrix, T exponent)
        {
            return ElementwisePowInto(matrix, exponent, null);
        }

        /// <summary>
        /// Stores in the specified result matrix the values of the instance
        /// on which the method is called raised to the power of the
        /// specified value.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="exponent">The exponent to raise the values of <paramref name="matrix"/> to.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the result.</param>
        /// <returns>A matrix whose values are the
        /// elements of <paramref name="matrix" /> raised to the power of <paramref name="exponent"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="matrix"/> do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        public static Matrix<T> ElementwisePowInto(Matrix<T> matrix, T exponent, Matrix<T> result)
        {
            // This is the scalar-exponent path and uses the usual validate, compute and
            // restore-keys sequence.
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // Check and fix the result operand
            MatrixArguments<T> args
                = ValidateSingleInput(ref matrix, ref result);

            // Perform the actual operation
            return matrix.ElementwisePowCore(exponent, result).RestoreKeys(args);
        }

        /// <summary>
        /// Stores in the instance on which the method is called the values
        /// obtained by raising each element in the matrix by the given
        /// exponent.
        /// </summary>
        /// <param name="exponent">A scalar.</param>
        /// <returns>The method returns the instance on which the method is called.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        public Matrix<T> ElementwisePowInPlace(T exponent)
        {
            // This is the in-place scalar power with no validation or key restoring.
            return ElementwisePowCore(exponent, this);
        }

        /// <summary>
        /// Stores in the specified result matrix the values of the instance
        /// raised to the power of <paramref name="exponent"/>.
        /// </summary>
        /// <param name="exponent">The exponent to raise the values of the instance on which
        /// the method is called.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the result.</param>
        /// <returns>A matrix whose values are the
        /// elements of the instance on which the method is called raised to the power of 
        /// <paramref name="exponent" />.</returns>
        /// <exception cref="ArgumentException">
        /// The dimensions of the instance on which the method is called do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", Justification = "i1 + n cannot be greater than the index.")]
        protected virtual Matrix<T> ElementwisePowCore(T exponent, Matrix<T> result)
        {
            // The exponent is captured in a closure, so the two-argument Pow becomes a
            // one-argument map.
            Func<T, T> f = x => Operations<T>.Pow(x, exponent);
            return MapInto(f, this, result);
        }

        /// <summary>
        /// Creates a matrix whose values are the elements of the left-hand
        /// matrix raised to the power of the values of the right-hand matrix.
        /// </summary>
        /// <param name="left">A matrix.</param>
        /// <param name="right">A matrix of integers.</param>
        /// <returns>A matrix whose values are the
        /// elements of <paramref name="left" /> raised to the power of the elements 
        /// of <paramref name="right" />.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="left"/> or <paramref name="right"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="left"/> or do not match the dimensions
        /// of <paramref name="right"/>.
        /// </exception>
        [System.Runtime.CompilerServices.SpecialName]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static Matrix<T> op_DotMultiplyMultiply(Matrix<T> left, Matrix<int> right)
        {
            return ElementwisePow(left, right);
        }

        /// <summary>
        /// Creates a matrix whose values are the elements of the left-hand
        /// matrix raised to the power of the values of the right-hand matrix.
        /// </summary>
        /// <param name="left">A matrix.</param>
        /// <param name="right">A matrix of integers.</param>
        /// <returns>A matrix whose values are the
        /// elements of <paramref name="left" /> raised to the power of the elements 
        /// of <paramref name="right" />.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="left"/> or <paramref name="right"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="left"/> or do not match the dimensions
        /// of <paramref name="right"/>.
        /// </exception>
        public static Matrix<T> ElementwisePow(Matrix<T> left, Matrix<int> right)
        {
            return ElementwisePowInto(left, right, null);
        }

        /// <summary>
        /// Stores in the specified result matrix the values obtained by calculating
        /// the elements of the left-hand matrix raised to the power of the elements
        /// in the right-hand matrix.
        /// </summary>
        /// <param name="left">A matrix whose values are raised to the given
        /// exponents.</param>
        /// <param name="right">A matrix of integers.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the result.</param>
        /// <returns>The elements of the result matrix.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="left"/> or <paramref name="right"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="left"/> do not match the dimensions
        /// of <paramref name="right"/> or <paramref name="result"/>.
        /// </exception>
        public static Matrix<T> ElementwisePowInto(Matrix<T> left, Matrix<int> right, Matrix<T> result)
        {
            if (object.ReferenceEquals(left, null))
                throw new ArgumentNullException("left");
            if (object.ReferenceEquals(right, null))
                throw new ArgumentNullException("right");

            // With an integer exponent matrix there is no precedence dispatch, and the base matrix
            // always performs the operation.
            return left.ElementwisePowAsLeftCore(right, result);
        }

        /// <summary>
        /// Stores in the instance on which the method is called the values obtained
        /// by calculating the elements of the left-hand matrix raised to the power
        /// of the elements in the right-hand vector.
        /// </summary>
        /// <param name="exponent">A vector of integers.</param>
        /// <returns>The elements of the result matrix.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of the matrix on which the method is called do not match the dimensions
        /// of <paramref name="exponent"/>.
        /// </exception>
        public virtual Matrix<T> ElementwisePowInPlace(Matrix<int> exponent)
        {
            // The exception is given the name "matrix" for the exponent argument.
            if (object.ReferenceEquals(exponent, null))
                throw new ArgumentNullException("matrix");

            // The result is written into this matrix. The integer exponent overload of Pow is
            // used.
            return ElementwisePowAsLeftCore(exponent, this);
        }

        /// <summary>
        /// Stores in the specified result matrix the values obtained
        /// by raising the values of the instance on which the method is called
        /// the to values of <paramref name="right"/>.
        /// </summary>
        /// <param name="right">The values of the exponents by which to raise the values
        /// of the instance on which the method is called.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>The <see cref="Matrix{T}"/> instance that contains
        /// the results.</returns>
        /// <exception cref="ArgumentException">
        /// The dimensions of the instance on which the method is called do not match the dimensions
        /// of <paramref name="right"/> or <paramref name="result"/>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="right"/> is <see langword="null"/>.
        /// </exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
        protected virtual Matrix<T> ElementwisePowAsLeftCore(Matrix<int> right, Matrix<T> result)
        {
            // This maps the Pow overload that takes T and int, element by element with positions
            // paired.
            return MapInto(Operations<T>.Pow, this, right, result);
        }

        /// <summary>
        /// Creates a matrix whose values are the elements of the specified
        /// matrix raised to the specified power.
        /// </summary>
        /// <param name="left">A matrix.</param>
        /// <param name="right">The exponent to raise the values of <paramref name="left"/> to.</param>
        /// <returns>A matrix whose values are the
        /// elements of <paramref name="left" /> raised to the power of <paramref name="right"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="left"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="left"/> do not match the dimensions
        /// of <paramref name="right"/>.
        /// </exception>
        [System.Runtime.CompilerServices.SpecialName]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static Matrix<T> op_DotMultiplyMultiply(Matrix<T> left, int right)
        {
            return ElementwisePow(left, right);
        }


        /// <summary>
        /// Creates a matrix whose values are the elements of the specified matrix
        /// raised to the power of the specified value.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="exponent">The exponent to raise the values of <paramref name="matrix"/> to.</param>
        /// <returns>A matrix whose values are the
        /// elements of <paramref name="matrix" /> raised to the power of <paramref name="exponent"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="matrix"/> do not match the dimensions
        /// of <paramref name="exponent"/>.
        /// </exception>
        public static Matrix<T> ElementwisePow(Matrix<T> matrix, int exponent)
        {
            return ElementwisePowInto(matrix, exponent, null);
        }

        /// <summary>
        /// Stores in the specified result matrix the values of the instance
        /// on which the method is called raised to the power of the
        /// specified value.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="exponent">The exponent to raise the values of <paramref name="matrix"/> to.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the result.</param>
        /// <returns>A matrix whose values are the
        /// elements of <paramref name="matrix" /> raised to the power of <paramref name="exponent"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="matrix"/> do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        public static Matrix<T> ElementwisePowInto(Matrix<T> matrix, int exponent, Matrix<T> result)
        {
            // This is the integer scalar exponent path, with the same validation and key restoring
            // as the T overload.
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // Check and fix the result operand
            MatrixArguments<T> args
                = ValidateSingleInput(ref matrix, ref result);

            // Perform the actual operation
            return matrix.ElementwisePowCore(exponent, result).RestoreKeys(args);
        }

        /// <summary>
        /// Stores in the instance on which the method is called the values
        /// obtained by raising each element in the matrix by the given
        /// exponent.
        /// </summary>
        /// <param name="exponent">A scalar.</param>
        /// <returns>The method returns the instance on which the method is called.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        public Matrix<T> ElementwisePowInPlace(int exponent)
        {
            return ElementwisePowCore(exponent, this);
        }

        /// <summary>
        /// Stores in the specified result matrix the values of the instance
        /// raised to the power of <paramref name="exponent"/>.
        /// </summary>
        /// <param name="exponent">The exponency to raise the values by.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>A matrix whose values are the
        /// elements of the instance on which the method is called raised to 
        /// the power of <paramref name="exponent" />.</returns>
        /// <exception cref="ArgumentException">
        /// The dimensions of the instance on which the method is called do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", Justification = "i1 + n cannot be greater than the index.")]
        protected virtual Matrix<T> ElementwisePowCore(int exponent, Matrix<T> result)
        {
            // The int exponent is captured so that the integer Pow overload of Operations<T> is
            // chosen.
            Func<T, T> f = x => Operations<T>.Pow(x, exponent);
            return MapInto(f, this, result);
        }

        /// <summary>
        /// Creates a matrix whose values are the square roots
        /// of the values of the specified matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <returns>A matrix whose values are the square roots
        /// of the values of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        public static Matrix<T> Sqrt(Matrix<T> matrix)
        {
            return SqrtInto(matrix, null);
        }

        /// <summary>
        /// Returns a matrix where each value is determined by applying
        /// the square root function to the values of the instance on which
        /// the method is called.
        /// </summary>
        /// <returns>A matrix whose values are the square roots
        /// of the values of the instance on which the method is called.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        public Matrix<T> SqrtInPlace()
        {
            return SqrtCore(this);
        }

        /// <summary>
        /// Stores the square root of the values of the specified matrix
        /// in the specified result matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>A matrix whose values are the square roots
        /// of the values of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="matrix"/> do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        public static Matrix<T> SqrtInto(
            Matrix<T> matrix, Matrix<T> result)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // The validated arguments are not passed to RestoreKeys here, so this path does not
            // restore keys. Sin, Cos, Tan and Asin work the same way.
            MatrixArguments<T> args
                = ValidateSingleInput(ref matrix, ref result);

            // ValidateSingleInput may have replaced result, so the possibly allocated matrix is
            // what gets passed on.
            return matrix.SqrtCore(result);
        }

        /// <summary>
        /// Stores in the specified result matrix the square roots
        /// of the values of the instance on which the method is called.
        /// </summary>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>A matrix whose values are the square roots
        /// of the values of the instance on which the method is called.</returns>
        /// <exception cref="ArgumentException">
        /// The dimensions of the instance on which the method is called do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        protected virtual Matrix<T> SqrtCore(Matrix<T> result)
        {
            // Sqrt is applied to each element through Operations<T>. How negative inputs behave
            // depends on T.
            return MapInto(Operations<T>.Sqrt, result);
        }

        /// <summary>
        /// Creates a matrix whose values are the result of applying the
        /// Pythagorean sum function to the values of two matrices.
        /// </summary>
        /// <param name="first">A matrix.</param>
        /// <param name="second">A matrix.</param>
        /// <returns>A matrix whose values are the result of applying the
        /// Pythagorean sum function of two matrices to the values of
        /// <paramref name="first"/> and  <paramref name="second"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="first"/> or <paramref name="second"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="first"/> or do not match the dimensions
        /// of <paramref name="second"/>.
        /// </exception>
        /// <exception cref="MatrixStructureMismatchException">
        /// <paramref name="first"/> and <paramref name="second"/> are not equally structured.
        /// </exception>
        public static Matrix<T> Hypot(Matrix<T> first, Matrix<T> second)
        {
            return HypotInto(first, second, null);
        }

        /// <summary>
        /// Stores in the specified result matrix the values obtained by calculating
        /// the Pythagorean sum function of two matrices.
        /// </summary>
        /// <param name="first">The first of two matrices.</param>
        /// <param name="second">The second of two matrices.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>The elements of the result matrix.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="first"/> or <paramref name="second"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="first"/> or do not match the dimensions
        /// of <paramref name="second"/> or <paramref name="result"/>.
        /// </exception>
        /// <exception cref="MatrixStructureMismatchException">
        /// <paramref name="first"/> and <paramref name="second"/> are not equally structured.
        /// </exception>
        public static Matrix<T> HypotInto(Matrix<T> first, Matrix<T> second, Matrix<T> result)
        {
            if (object.ReferenceEquals(first, null))
                throw new ArgumentNullException("first");
            if (object.ReferenceEquals(second, null))
                throw new ArgumentNullException("second");
            // Shapes are checked up front. first must match second, and when a result is given it
            // must match first too.
            Validation.ValidateBinaryInput("first", first, "second", second);
            if (!object.ReferenceEquals(result, null))
                Validation.ValidateBinaryInput("first", first, "result", result);

            // The higher-precedence operand computes the result. Since hypot is symmetric,
            // swapping the operands does not change the values.
            if (first.Precedence >= second.Precedence)
                return first.HypotCore(second, result);

            return second.HypotCore(first, result);
        }

        /// <summary>
        /// Stores in the specified result matrix the values obtained by calculating
        /// the Pythagorean sum function of two matrices.
        /// </summary>
        /// <param name="other">The second of two matrices.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>The instance on which the method is called.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="other"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of the instance on which the method is called do not match the dimensions
        /// of <paramref name="other"/> or <paramref name="result"/>.
        /// </exception>
        protected virtual Matrix<T> HypotCore(Matrix<T> other, Matrix<T> result)
        {
            // Operations<T>.Hypot gives sqrt(a² + b²) element by element. For example, with 3 and
            // 4 the result is 5.
            return MapInto(Operations<T>.Hypot, this, other, result);
        }

        /// <summary>
        /// Creates a matrix whose values are the sines of the values
        /// of the specified matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <returns>A matrix whose values are the sines
        /// of the values of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        public static Matrix<T> Sin(Matrix<T> matrix)
        {
            return SinInto(matrix, null);
        }

        /// <summary>
        /// Returns a matrix where each value is determined by applying
        /// the sine function to the values of the instance on which
        /// the method is called.
        /// </summary>
        /// <returns>A matrix whose values are the sines
        /// of the values of the instance on which the method is called.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        public Matrix<T> SinInPlace()
        {
            return SinCore(this);
        }

        /// <summary>
        /// Stores the sine of the values of the specified matrix
        /// in the specified result matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>A matrix whose values are the sines
        /// of the values of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="matrix"/> do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        public static Matrix<T> SinInto(Matrix<T> matrix, Matrix<T> result)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            MatrixArguments<T> args
                = ValidateSingleInput(ref matrix, ref result);

            // This computes the sine with no RestoreKeys step, unlike Exp and Log.
            return matrix.SinCore(result);
        }

        /// <summary>
        /// Stores in the specified result matrix the sines
        /// of the values of the instance on which the method is called.
        /// </summary>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>A matrix whose values are the sines
        /// of the values of the instance on which the method is called.</returns>
        /// <exception cref="ArgumentException">
        /// The dimensions of the instance on which the method is called do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        protected virtual Matrix<T> SinCore(Matrix<T> result)
        {
            // The sine of each element is taken through Operations<T>.
            return MapInto(Operations<T>.Sin, result);
        }

        /// <summary>
        /// Creates a matrix whose values are the cosines of the values
        /// of the specified matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <returns>A matrix whose values are the cosines
        /// of the values of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        public static Matrix<T> Cos(Matrix<T> matrix)
        {
            return CosInto(matrix, null);
        }

        /// <summary>
        /// Returns a matrix where each value is determined by applying
        /// the cosine function to the values of the instance on which
        /// the method is called.
        /// </summary>
        /// <returns>A matrix whose values are the cosines
        /// of the values of the instance on which the method is called.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        public Matrix<T> CosInPlace()
        {
            return CosCore(this);
        }

        /// <summary>
        /// Stores the cosine of the values of the specified matrix
        /// in the specified result matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>A matrix whose values are the cosines
        /// of the values of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="matrix"/> do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        public static Matrix<T> CosInto(Matrix<T> matrix, Matrix<T> result)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            MatrixArguments<T> args
                = ValidateSingleInput(ref matrix, ref result);

            // As with Sin, the row and column keys are not restored on this path.
            return matrix.CosCore(result);
        }

        /// <summary>
        /// Stores in the specified result matrix the cosines
        /// of the values of the instance on which the method is called.
        /// </summary>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>A matrix whose values are the cosines
        /// of the values of the instance on which the method is called.</returns>
        /// <exception cref="ArgumentException">
        /// The dimensions of the instance on which the method is called do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        protected virtual Matrix<T> CosCore(Matrix<T> result)
        {
            // The cosine of each element is taken through Operations<T>.
            return MapInto(Operations<T>.Cos, result);
        }


        /// <summary>
        /// Creates a matrix whose values are the tangents of the values
        /// of the specified matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <returns>A matrix whose values are the tangents
        /// of the values of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        public static Matrix<T> Tan(Matrix<T> matrix)
        {
            return TanInto(matrix, null);
        }

        /// <summary>
        /// Returns a matrix where each value is determined by applying
        /// the tangent function to the values of the instance on which
        /// the method is called.
        /// </summary>
        /// <returns>A matrix whose values are the tangents
        /// of the values of the instance on which the method is called.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        public Matrix<T> TanInPlace()
        {
            return TanCore(this);
        }

        /// <summary>
        /// Stores the tangent of the values of the specified matrix
        /// in the specified result matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>A matrix whose values are the tangents
        /// of the values of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="matrix"/> do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        public static Matrix<T> TanInto(Matrix<T> matrix, Matrix<T> result)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            MatrixArguments<T> args
                = ValidateSingleInput(ref matrix, ref result);

            // The keys are not restored here either.
            return matrix.TanCore(result);
        }

        /// <summary>
        /// Stores in the specified result matrix the tangents
        /// of the values of the instance on which the method is called.
        /// </summary>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>A matrix whose values are the tangents
        /// of the values of the instance on which the method is called.</returns>
        /// <exception cref="ArgumentException">
        /// The dimensions of the instance on which the method is called do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        protected virtual Matrix<T> TanCore(Matrix<T> result)
        {
            // The tangent of each element is taken through Operations<T>. Results near odd
            // multiples of pi/2 depend on T.
            return MapInto(Operations<T>.Tan, result);
        }

        /// <summary>
        /// Creates a matrix whose values are the arc sines of the values
        /// of the specified matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <returns>A matrix whose values are the arc sines
        /// of the values of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        public static Matrix<T> Asin(Matrix<T> matrix)
        {
            return AsinInto(matrix, null);
        }

        /// <summary>
        /// Returns a matrix where each value is determined by applying
        /// the arc sine function to the values of the instance on which
        /// the method is called.
        /// </summary>
        /// <returns>A matrix whose values are the arc sines
        /// of the values of the instance on which the method is called.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        public Matrix<T> AsinInPlace()
        {
            return AsinCore(this);
        }

        /// <summary>
        /// Stores the arc sine of the values of the specified matrix
        /// in the specified result matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>A matrix whose values are the arc sines
        /// of the values of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The dimensions of <paramref name="matrix"/> do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        public static Matrix<T> AsinInto(Matrix<T> matrix, Matrix<T> result)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            MatrixArguments<T> args
                = ValidateSingleInput(ref matrix, ref result);

            // The keys are not restored on this path.
            return matrix.AsinCore(result);
        }

        /// <summary>
        /// Stores in the specified result matrix the arc sines
        /// of the values of the instance on which the method is called.
        /// </summary>
        /// <param name="result">The result matrix. If <see langword="null"/>,
        /// a new matrix is allocated to store the results.</param>
        /// <returns>A matrix whose values are the arc sines
        /// of the values of the instance on which the method is called.</returns>
        /// <exception cref="ArgumentException">
        /// The dimensions of the instance on which the method is called do not match the dimensions
        /// of <paramref name="result"/>.
        /// </exception>
        protected virtual Matrix<T> AsinCore(Matrix<T> result)
        {
            // The arc sine of each element is taken through Operations<T>. How inputs outside [-1,
            // 1] behave depends on T.
            return MapInto(Operations<T>.Asin, result);
        }

        /// <summary>
        /// Creates a matrix whose values are the arc cosines of the values
        /// of the specified matrix.
        /// </summary>
        /// <param name="matrix">A matrix.</param>
        /// <returns>A matrix whose values are the arc cosines
        /// of the values of <paramref name="matrix"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        public static Matrix<T> Acos(Matrix<T> matrix)
        {
            return AcosInto(matrix, null);
        }

        /// <summary>
        /// Returns a matrix where each value is determined by applying
        /// the arc cosine function to the values of the instance on which
        /// the method is called.
        /// </summary>
        /// <returns>A matrix whose values are the arc cosines
        /// of the values of the instance on which the method is called.</returns>
        /// <exception cref="ReadOnlyMatrixException">
        /// The matrix is read-only.
        /// </exception>
        public Matrix<T> AcosInPlace()
        {
            // This writes the arc cosines into this matrix without validation.
            return AcosCore(this);
        }
    }
}
