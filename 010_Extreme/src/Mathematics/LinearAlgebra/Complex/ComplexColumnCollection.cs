using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Represents the collection of columns of a matrix.
    /// </summary>
    [DebuggerDisplay("ColumnCollection, count={Count}")]
    [DebuggerTypeProxy(typeof(DebugView))]
    public struct ComplexColumnCollection
        : ICollection<ComplexVector>
    {
        /// <summary>
        /// A struct holding only the matrix reference. Every copy acts on the same matrix.
        /// </summary>
        ComplexMatrix matrix;
        internal ComplexColumnCollection(ComplexMatrix matrix)
        {
            this.matrix = matrix;
        }

        /// <summary>
        /// Gets the number of columns.
        /// </summary>
        /// <value>The number of columns.</value>
        public int Count
        {
            get
            {
                return matrix.ColumnCount;
            }
        }

        /// <summary>
        /// Gets a specific column of the matrix.
        /// </summary>
        /// <param name="index">The index of the column.</param>
        /// <returns>A <see cref="Vector"/> containing the specified column.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is less than zero or greater than or equal to the number of columns
        /// in the matrix.
        /// </exception>
        public ComplexVector this[int index]
        {
            get
            {
                if (index < 0 || index >= matrix.ColumnCount)
                    throw new ArgumentOutOfRangeException("index");
                return matrix.GetColumn(index);
            }
            set
            {
                if (index < 0 || index >= matrix.ColumnCount)
                    throw new ArgumentOutOfRangeException("index");
                if (value == null)
                    throw new ArgumentNullException("value");
                // The copy goes into the vector returned by GetColumn, so the value lands in the
                // matrix itself.
                value.CopyTo(matrix.GetColumn(index));
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the columns.
        /// </summary>
        /// <returns>An enumerator that iterates through the columns.</returns>
        public IEnumerator<ComplexVector> GetEnumerator()
        {
            return matrix.GetColumnEnumerator();
        }

        /// <summary>
        /// The column count is fixed by the matrix, so adding, removing and clearing are not
        /// supported.
        /// </summary>
        void ICollection<ComplexVector>.Add(ComplexVector item)
        {
            throw new NotSupportedException();
        }

        void ICollection<ComplexVector>.Clear()
        {
            throw new NotSupportedException();
        }

        bool ICollection<ComplexVector>.Contains(ComplexVector item)
        {
            // Contains throws as well, so no element comparison is ever made.
            throw new NotSupportedException();
        }

        void ICollection<ComplexVector>.CopyTo(
            ComplexVector[] array, int arrayIndex)
        {
            // array must have room for Count entries from arrayIndex on. No bounds check is done
            // here.
            for (int i = 0; i < matrix.ColumnCount; i++)
            {
                array[arrayIndex + i] = matrix.GetColumn(i);
            }
        }

        bool ICollection<ComplexVector>.IsReadOnly
        {
            // Reports read-only, because membership cannot change. Columns can still be replaced
            // through the indexer.
            get { return true; }
        }

        bool ICollection<ComplexVector>.Remove(ComplexVector item)
        {
            throw new NotSupportedException();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        class DebugView
        {
            ComplexColumnCollection col;

            public DebugView(ComplexColumnCollection col)
            {
                this.col = col;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public ComplexVector[] Items
            {
                get
                {
                    var result = new ComplexVector[col.Count];

                    (col as ICollection<ComplexVector>).CopyTo(result, 0);
                    return result;
                }
            }
        }
    }
}
