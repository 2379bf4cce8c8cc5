using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>
    /// Represents a storage scheme where column vectors are stored in a list.
    /// </summary>
    partial class ListDataFrameStorage : DataFrameStorage, IEnumerable<IVector>
    {
        #region Private fields

        /// <summary>
        /// Holds the columns in frame order. The list also serves as the lock object in
        /// GetElementType.
        /// </summary>
        private List<IVector> columns = new List<IVector>();

        /// <summary>
        /// Cached common element type, where null means not yet computed. SetColumn and
        /// RemoveColumn reset it to null because they can narrow the type. InsertColumn widens it
        /// in place.
        /// </summary>
        private Type elementType;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ListDataFrameStorage"/> class.
        /// </summary>
        public ListDataFrameStorage()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListDataFrameStorage"/> class with
        /// the specified vector sequence.
        /// </summary>
        /// <param name="vectors">The vectors to store.</param>
        public ListDataFrameStorage(IEnumerable<IVector> vectors)
        {
            columns.AddRange(vectors);
        }

        #endregion

        #region Indexed properties

        /// <summary>
        /// Gets the column vector at the specified index.
        /// </summary>
        public IVector this[int index]
        {
            get { return columns[index]; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of columns in the data frame.
        /// </summary>
        public int Count
        {
            get { return columns.Count; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Replaces the column at the specified index.
        /// </summary>
        /// <param name="column">The new column.</param>
        /// <param name="index">The zero-based column index.</param>
        public DataFrameStorage SetColumn(IVector column, int index)
        {
            columns[index] = column;
            // The replaced column may have had the type that forced the common ancestor, so the
            // cache is dropped and rebuilt on the next GetElementType call.
            elementType = null;
            return this;
        }

        /// <summary>
        /// Reflects over the object's interfaces and returns T from the first IEnumerable&lt;T&gt;
        /// found. Falls back to object when none is implemented.
        /// </summary>
        private static Type GetElementType(object col)
        {
            var type = col.GetType().GetInterfaces()
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            if (type == null)
                return typeof(object);
            return type.GetGenericArguments()[0];
        }

        /// <summary>
        /// Returns the most specific type that all column elements have in common.
        /// </summary>
        public Type GetElementType()
        {
            if (elementType == null)
            {
                // The null test above runs outside the lock, so concurrent first callers may each
                // compute the type. Taking the lock makes those computations run one at a time.
                lock (columns)
                {
                    // An empty frame reports object, so callers always get a non-null type.
                    if (Count == 0)
                    {
                        elementType = typeof(object);
                    }
                    else
                    {
                        Type common = columns[0].ElementType;
                        for (int i = 1; i < columns.Count; i++)
                        {
                            Type type = columns[i].ElementType;
                            // Folds pairwise from the first column, so the result is a common
                            // ancestor of every column's element type.
                            common = Types.CommonAncestor(type, common);
                        }
                        elementType = common;
                    }
                }
            }
            return elementType;
        }

        /// <summary>
        /// Returns a <see cref="DataFrameStorage"/> object that contains the values of
        /// this object and is backed by a fully dense storage scheme.
        /// </summary>
        /// <returns>A <see cref="DataFrameStorage"/> object.</returns>
        public DataFrameStorage BuildDensifiedStore()
        {
            // The list scheme already counts as dense, so the same instance is returned and no
            // copy is made.
            return this;
        }

        /// <summary>
        /// Returns a new instance of the <see cref="DataFrameStorage"/> class with a copy of the
        /// data stored in this instance.
        /// </summary>
        /// <returns>The new copy.</returns>
        public DataFrameStorage Clone()
        {
            // Enumerating this yields the stored column objects, so the new list refers to the
            // same vectors rather than to copies of their values.
            return new ListDataFrameStorage(this);
        }

        /// <summary>
        /// Returns a new data frame the results from applying the specified operation to the elements 
        /// of this data frame.
        /// </summary>
        /// <param name="operation">A function that operates on the vector elements.</param>
        public DataFrameStorage ApplyFunction(
            Func<IVector, IVector> operation)
        {
            // Select is lazy, but the constructor's AddRange enumerates it at once. The operation
            // therefore runs exactly once per column, in column order, before this returns.
            return new ListDataFrameStorage(this.Select(operation));
        }

        /// <summary>
        /// Gets the matrix row at the specified index.
        /// </summary>
        /// <typeparam name="TResult">The type into which to cast the vector elements.</typeparam>
        /// <returns>A vector object.</returns>
        public Vector<TResult> GetRow<TResult>(int index)
        {
            return GetRow<TResult>(index, ArrayMutability.Immutable);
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
            var slice = Slice.FromRange(startRow, endRow, step);
            // Each column is sliced on its own, and the result is always list storage.
            return ApplyFunction(c => c.GetSlice(slice));
        }

        /// <summary>
        /// Returns a new data frame with the columns of this frame but the selected rows only.
        /// </summary>
        /// <param name="rows">The range of rows to select.</param>
        /// <returns>A new data frame object.</returns>
        public DataFrameStorage GetRowRange(Slice rows)
        {
            return ApplyFunction(c => c.GetSlice(rows));
        }

        /// <summary>
        /// Returns a new data frame with the columns of this frame but the selected rows only.
        /// </summary>
        /// <param name="rowIndices">The indices of the rows to select.</param>
        /// <returns>A new data frame object.</returns>
        public DataFrameStorage GetRowsAt(int[] rowIndices)
        {
            return ApplyFunction(c => c.GetValues(rowIndices));
        }

        /// <summary>
        /// Inserts a column at the end of the data frame, resizing the matrix if needed.
        /// </summary>
        /// <param name="column">The new column.</param>
        public DataFrameStorage InsertColumn(
            IVector column)
        {
            columns.Add(column);
            // The new column may change the common ancestor (an empty frame cached object), so
            // the cache is dropped and rebuilt on the next GetElementType call.
            elementType = null;

            return this;
        }

        /// <summary>
        /// Inserts a column at the specified index.
        /// </summary>
        /// <param name="index">The index of the column.</param>
        /// <param name="column">The new column.</param>
        public DataFrameStorage InsertColumn(
            int index, IVector column)
        {
            columns.Insert(index, column);
            elementType = null;

            return this;
        }

        /// <summary>
        /// Removes the column at the specified index.
        /// </summary>
        /// <param name="index">The zero-based column index.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is less than zero or not less than the number of columns.
        /// </exception>
        public DataFrameStorage RemoveColumn(int index)
        {
            if (index < 0 || index >= columns.Count)
                throw new ArgumentOutOfRangeException("index");
            columns.RemoveAt(index);
            // Removing a column can make the common type more specific, so the cache is recomputed
            // lazily.
            elementType = null;

            return this;
        }

        /// <summary>
        /// Return an enumerator that iterates through the collection.
        /// </summary>
        public IEnumerator<IVector> GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public DataFrameStorage AssignColumnNames<TColName>(IIndex index, Index<TColName> names)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                var col = columns[i];
                // Every column receives the same row index. names[i] is paired with column i, so
                // names needs at least Count entries.
                col.Index = index;
                col.Name = new NotTypedName<TColName>(names[i]);
            }
            return this;
        }

        /// <summary>
        /// Returns a matrix with the columns that comprise this data frame.
        /// </summary>
        /// <typeparam name="TNew">The type into which to cast the column vector elements.</typeparam>
        /// <returns>The matrix.</returns>
        public virtual Matrix<TNew> GetMatrix<TNew>()
        {
            return GetMatrix<TNew>(true, false);
        }

        public virtual Matrix<TNew> GetMatrix<TNew>(bool enforce = true, bool skipIncompatible = false)
        {
            // An empty frame yields a 0 x 0 matrix in both the enforce and non-enforce paths.
            if (columns.Count == 0)
                return Matrix.Create<TNew>(0, 0);

            if (enforce)
            {
                // cols stays aligned with the source columns. A null entry marks a column that is
                // left out of the result.
                var cols = new Vector<TNew>[columns.Count];
                int nrows = -1;
                int numCompatible = 0;
                for (int j = 0; j < columns.Count; j++)
                {
                    if (skipIncompatible)
                    {
                        // With skipIncompatible, only an exact element type match is accepted, and
                        // no conversion is attempted.
                        if (typeof(TNew) == columns[j].ElementType)
                        {
                            cols[j] = columns[j].As<TNew>();
                            // The row count comes from the last accepted column, so all accepted
                            // columns are expected to have the same length.
                            nrows = cols[j].Length;
                            numCompatible++;
                        }
                        else
                        {
                            cols[j] = null;
                        }
                    }
                    else
                    {
                        // Without skipIncompatible, a conversion is tried. A column whose As call
                        // throws InvalidCastException is silently dropped, not reported.
                        try
                        {
                            cols[j] = columns[j].As<TNew>();
                            nrows = cols[j].Length;
                            numCompatible++;
                        }
                        catch (InvalidCastException)
                        {
                            cols[j] = null;
                        }
                    }
                }

                // If no column could be used, the result is a 0 x 0 matrix rather than an
                // exception.
                if (numCompatible == 0)
                    return Matrix.Create<TNew>(0, 0);

                // Accepted columns are packed left in source order. For example, 5 columns of
                // which the 1st, 3rd and 4th fit give an nrows x 3 matrix holding those three.
                var result = Matrix.Create<TNew>(nrows, numCompatible);
                int resultIndex = 0;
                for (int j = 0; j < cols.Length; j++)
                {
                    if (cols[j] != null)
                        cols[j].CopyTo(result.GetColumn(resultIndex++));
                }
                return result;
            }
            else
            {
                // Without enforcement, the row count comes from column 0 and every column is
                // converted. A failed cast propagates to the caller.
                var result = Matrix.Create<TNew>(columns[0].Length, columns.Count);
                for (int j = 0; j < columns.Count; j++)
                {
                    columns[j].As<TNew>().CopyTo(result.GetColumn(j));
                }
                return result;
            }
        }

        #endregion
    }
}
