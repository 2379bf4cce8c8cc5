/*
 * Holds a data frame's columns as an ordered list of vectors. Row selections and Map build a new
 * storage from transformed columns, while Set, Append, Insert and RemoveAt change the list in
 * place and return the same instance. The element type shared by all columns is computed on
 * demand, cached, and reset by each call that changes the column list. ToMatrix copies columns
 * into a new matrix, either dropping columns that cannot be read as the requested type or
 * requiring all of them to convert.
 */
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Extreme
{
    internal partial class VectorStorage : IDataFrameStorage, IEnumerable<IVector>
    {
        /// <summary>
        /// Cached result of GetCommonElementType; null means it must be recomputed.
        /// </summary>
        private Type _elementType;
        private readonly object _syncRoot = new object();
        /// <summary>
        /// List position is the column position used by the indexer, Set, Insert, RemoveAt and
        /// WithIndexes.
        /// </summary>
        private List<IVector> _columns = new List<IVector>();

        public VectorStorage()
        {
        }

        public VectorStorage(IEnumerable<IVector> vectors)
        {
            _columns.AddRange(vectors);
        }

        public IVector this[int index]
        {
            get
            {
                return _columns[index];
            }
        }

        public IDataFrameStorage Set(IVector column, int index)
        {
            // List<T> throws ArgumentOutOfRangeException for an index outside the existing
            // columns, so Set only replaces and never appends.
            _columns[index] = column;
            _elementType = null;
            return this;
        }

        public IDataFrameStorage Clone()
        {
            // Only the list is copied, so the clone holds the same vector objects and later
            // changes to a vector are seen by both.
            var result = new VectorStorage();
            result._columns.AddRange(_columns);

            return result;
        }

        public IDataFrameStorage Map(Func<IVector, IVector> function)
        {
            // AddRange runs the function over every column at once, in column order.
            return new VectorStorage(_columns.Select(function));
        }

        public int Count
        {
            get
            {
                return _columns.Count;
            }
        }

        public Type GetCommonElementType()
        {
            // Folds the columns' element types pairwise, starting from column 0, through
            // FindCommonType; an empty storage yields object.
            if (_elementType == null)
            {
                lock (_syncRoot)
                {
                    if (Count == 0)
                    {
                        _elementType = typeof(object);
                        return _elementType;
                    }

                    _elementType = this[0].ElementType;
                    for (int i = 1; i < _columns.Count; i++)
                    {
                        var elementType = this[i].ElementType;
                        _elementType = LinearAlgebraOperations.FindCommonType(elementType, _elementType);
                    }
                }
            }

            return _elementType;
        }

        public Vector<T> GetRowAs<T>(int index)
        {
            // Forwards with immutable mutability.
            return GetRowAs<T>(index, ArrayMutability.Immutable);
        }

        public IDataFrameStorage SelectRows(int[] rowIndexes)
        {
            return Map(a => a.GetValues(rowIndexes));
        }

        public IDataFrameStorage SelectRows(int startRow, int endRow, int stride)
        {
            var slice = Slice.FromRange(startRow, endRow, stride);
            return Map(a => a.GetSlice(slice));
        }

        public IDataFrameStorage SelectRows(Subset subset)
        {
            // Contiguous subsets that are slices go through GetSlice, other contiguous subsets
            // through GetValues, and all others through their explicit index array.
            if (subset.IsContiguous)
            {
                if (subset.IsSlice)
                {
                    return SelectRows(subset.AsSlice);
                }

                return Map(a => a.GetValues(subset));
            }

            return SelectRows(subset.Indexes);
        }

        public IDataFrameStorage SelectRows(Slice slice)
        {
            return Map(a => a.GetSlice(slice));
        }

        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0", Justification = "Validated by the internal implementation")]
        public virtual Matrix<A> ToMatrix<A>()
        {
            // Calls the full overload with strict left false, so columns are converted where
            // possible and dropped only when As<T> throws InvalidCastException.
            return ToMatrix<A>(skipMismatchedColumns: true);
        }

        public virtual Matrix<T> ToMatrix<T>(bool skipMismatchedColumns = true, bool strict = false)
        {
            if (Count == 0)
            {
                return Matrix.Create<T>(0, 0);
            }

            if (skipMismatchedColumns)
            {
                var vectors = new Vector<T>[Count];
                var rowCount = -1;
                var validColumns = 0;
                for (int i = 0; i < vectors.Length; i++)
                {
                    // Strict mode keeps only columns whose element type is exactly T, without
                    // trying a conversion.
                    if (strict)
                    {
                        if (typeof(T) == this[i].ElementType)
                        {
                            vectors[i] = this[i].As<T>();
                            rowCount = vectors[i].Length;
                            ++validColumns;
                        }
                        else
                        {
                            vectors[i] = null;
                        }
                    }
                    else
                    {
                        try
                        {
                            vectors[i] = this[i].As<T>();
                            rowCount = vectors[i].Length;
                            ++validColumns;
                        }
                        catch (InvalidCastException)
                        {
                            vectors[i] = null;
                        }
                    }
                }

                // For example, with three columns of which only the second converts, validColumns
                // is 1 and the result has one column; with none converting, the result is 0 by 0.
                if (validColumns == 0)
                {
                    return Matrix.Create<T>(0, 0);
                }

                // The row count comes from the last kept column, and kept columns fill matrix
                // columns left to right, skipping the null slots.
                var matrix = Matrix.Create<T>(rowCount, validColumns);
                var validColumn = 0;
                for (int i = 0; i < vectors.Length; i++)
                {
                    if (vectors[i] != null)
                    {
                        vectors[i].CopyTo(matrix.GetColumn(validColumn++));
                    }
                }

                return matrix;
            }
            else
            {
                // The row count is taken from column 0, and As<T> is called without a catch, so a
                // column that cannot convert makes the whole call fail.
                var matrix = Matrix.Create<T>(this[0].Length, Count);
                for (int i = 0; i < Count; i++)
                {
                    var vector = this[i].As<T>().CopyTo(matrix.GetColumn(i));
                }

                return matrix;
            }
        }

        public IDataFrameStorage Append(IVector values)
        {
            _columns.Add(values);
            // The cache is cleared so the common type is recomputed over all columns, including
            // the new one.
            _elementType = null;
            return this;
        }

        public IDataFrameStorage Insert(int index, IVector values)
        {
            // Clears the cache for the same reason as Append.
            _columns.Insert(index, values);
            _elementType = null;
            return this;
        }

        public IDataFrameStorage RemoveAt(int index)
        {
            // Checked here so the exception names the index argument.
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            _columns.RemoveAt(index);
            _elementType = null;
            return this;
        }

        public IDataFrameStorage Optimize()
        {
            // Returns the same instance with no change.
            return this;
        }

        public IEnumerator<IVector> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IDataFrameStorage WithIndexes<C>(IIndex rowIndex, Index<C> columnIndex)
        {
            // Changes the stored vectors themselves, so clones sharing those vectors see the new
            // index and names; entry i of columnIndex names column i.
            for (int i = 0; i < _columns.Count; i++)
            {
                var column = _columns[i];
                column.Index = rowIndex;
                column.Name = new ColumnName<C>(columnIndex[i]);
            }

            return this;
        }
    }
}
