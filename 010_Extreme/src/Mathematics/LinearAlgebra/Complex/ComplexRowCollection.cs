using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Represents a collection of matrix rows.
    /// </summary>
    [DebuggerDisplay("RowCollection, count={Count}")]
    [DebuggerTypeProxy(typeof(ComplexRowCollection.DebuggerView))]
    public struct ComplexRowCollection :
        ICollection<ComplexVector>
    {
        #region Private Fields

        /// <summary>
        /// Rows are fetched from the matrix on each access, so the collection follows later changes
        /// to the matrix.
        /// </summary>
        private ComplexMatrix matrix;

        #endregion

        #region Constructors

        internal ComplexRowCollection(ComplexMatrix matrix)
        {
            this.matrix = matrix;
        }

        #endregion

        #region ICollection<ComplexVector> Members

        /// <summary>
        /// The collection is read-only as to its shape: rows cannot be added, removed or cleared,
        /// though their contents can be overwritten through the indexer.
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
            throw new NotSupportedException();
        }

        void ICollection<ComplexVector>.CopyTo(ComplexVector[] array, int arrayIndex)
        {
            // Fills one slot per row starting at arrayIndex; the array must have RowCount free
            // slots from there.
            for (int i = 0; i < matrix.RowCount; i++)
            {
                array[arrayIndex + i] = matrix.GetRow(i);
            }
        }

        #endregion

        /// <summary>
        /// Gets the number of rows in the matrix corresponding to the collection.
        /// </summary>
        public int Count => matrix.RowCount;

        bool ICollection<ComplexVector>.IsReadOnly => true;

        bool ICollection<ComplexVector>.Remove(ComplexVector item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns an enumerator for the rows of the corresponding matrix.
        /// </summary>
        /// <returns>An enumerator for the row of the corresponding matrix.</returns>
        public IEnumerator<ComplexVector> GetEnumerator() => matrix.GetRowEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();


        /// <summary>
        /// Gets the row of the corresponding matrix with the specified index.
        /// </summary>
        /// <param name="index">The index of the row to get.</param>
        /// <returns>The row with the specified index.</returns>
        public ComplexVector this[int index]
        {
            get
            {
                if (index < 0 || index >= matrix.RowCount)
                    throw new ArgumentOutOfRangeException("index");
                // Returns what the matrix's GetRow returns for that index.
                return matrix.GetRow(index);
            }
            set
            {
                if (index < 0 || index >= matrix.RowCount)
                    throw new ArgumentOutOfRangeException("index");
                if (object.ReferenceEquals(value, null))
                    throw new ArgumentNullException("value");
                // Copies the values into the existing row rather than replacing it; this changes
                // the matrix only if the vector from GetRow writes back to it.
                value.CopyTo(matrix.GetRow(index));
            }
        }

        private class DebuggerView
        {
            private ComplexRowCollection collection;

            public DebuggerView(ComplexRowCollection collection)
            {
                this.collection = collection;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public ComplexVector[] Items
            {
                get
                {
                    // Builds a fresh array on each look so the debugger shows the matrix's current
                    // rows.
                    ComplexVector[] items = new ComplexVector[collection.Count];
                    ((ICollection<ComplexVector>)collection).CopyTo(items, 0);
                    return items;
                }
            }
        }
    }
}
