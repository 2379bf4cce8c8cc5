/*
 * Exposes the columns of a Matrix as a read-only ICollection of Vector objects without storing any
 * columns itself. Each member reads the matrix's column count or fetches a column through
 * GetColumn on demand, so the collection always follows the wrapped matrix. The indexer setter
 * copies values into an existing column instead of replacing it. Add, Clear, Contains and Remove
 * throw NotSupportedException. A nested debugger proxy shows the columns as an array built through
 * CopyTo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a read-only collection of matrix columns.
    /// </summary>
    [DebuggerDisplay("ColumnCollection, count={Count}")]
    [DebuggerTypeProxy(typeof(ColumnCollectionProxy))]
    public struct ColumnCollection : ICollection<Vector>
    {
        /// <summary>
        /// The wrapped matrix, which is the only state, so copies of this struct all view the same
        /// columns.
        /// </summary>
        Matrix matrix;

        /// <summary>
        /// Initializes a new instance of <see cref="ColumnCollection"/>.
        /// </summary>
        /// <param name="matrix">The matrix for which to construct the collection of columns.</param>
        internal ColumnCollection(Matrix matrix)
        {
            this.matrix = matrix;
        }
        
        /// <summary>
        /// Gets the number of columns in the matrix.
        /// </summary>
        public int Count
        {
            get { return matrix.columnCount; }
        }
        /// <summary>
        /// Gets or sets the specified column vector in the matrix.
        /// </summary>
        /// <param name="index">The column position.</param>
        public Vector this[int index]
        {
            get 
            {
                // Valid indexes run from 0 to columnCount - 1; for a matrix with 3 columns, index
                // 3 throws ArgumentOutOfRange.
                if (index < 0 || index >= matrix.columnCount)
                    ThrowException.ArgumentOutOfRange("index");
                return matrix.GetColumn(index); 
            }
            set
            {
                if (index < 0 || index >= matrix.columnCount)
                    ThrowException.ArgumentOutOfRange("index");
                if (value == null)
                    ThrowException.ArgumentNull("value");
                // The column itself is not replaced: the components of value are copied into the
                // vector that GetColumn returns for this index.
                value.CopyTo(matrix.GetColumn(index));
            }
        }

        public IEnumerator<Vector> GetEnumerator()
        {
            return matrix.GetColumnEnumerator();
        }

        void ICollection<Vector>.Add(Vector item)
        {
            throw new NotSupportedException();
        }

        void ICollection<Vector>.Clear()
        {
            throw new NotSupportedException();
        }

        bool ICollection<Vector>.Contains(Vector item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The array must have room for Count elements starting at arrayIndex; with 4 columns and
        /// arrayIndex 2, positions 2 through 5 are written.
        /// </summary>
        void ICollection<Vector>.CopyTo(Vector[] array, int arrayIndex)
        {
            for (int i = 0; i < matrix.columnCount; i++)
                array[arrayIndex + i] = matrix.GetColumn(i);
        }

        bool ICollection<Vector>.IsReadOnly
        {
            get { return true; }
        }

        bool ICollection<Vector>.Remove(Vector item)
        {
            throw new NotSupportedException();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Gives the debugger a flat array of the columns instead of the struct's single field.
        /// </summary>
        private class ColumnCollectionProxy
        {
            ColumnCollection columns;

            public ColumnCollectionProxy(ColumnCollection columns)
            {
                this.columns = columns;
            }

            /// <summary>
            /// RootHidden shows the array elements directly under the collection node.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden )]
            public Vector[] Columns
            {
                get
                {
                    Vector[] v = new Vector[columns.Count];
                    ((ICollection<Vector>)columns).CopyTo(v, 0);
                    return v;
                }
            }

        }
    }
}
