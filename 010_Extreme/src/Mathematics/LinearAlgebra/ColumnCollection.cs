using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents the collection of columns of a matrix.
    /// </summary>
    [DebuggerDisplay("Columns, count={Count}")]
    [DebuggerTypeProxy(typeof(DebugView))]
    public struct ColumnCollection
        : IEnumerable<Vector>, IPermutable
    {
        /// <summary>
        /// A struct holding only the matrix reference, so copies of the collection all act on the
        /// same matrix.
        /// </summary>
        Matrix matrix;
        internal ColumnCollection(Matrix matrix)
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
        public Vector this[int index]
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
                // The column is written through the vector returned by GetColumn, so the value
                // lands in the matrix itself. The returned vector is not used.
                var c = value.CopyTo(matrix.GetColumn(index));
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the columns.
        /// </summary>
        /// <returns>An enumerator that iterates through the columns.</returns>
        public IEnumerator<Vector> GetEnumerator()
        {
            // Columns are enumerated as writable, so changes made through an enumerated column
            // reach the matrix.
            return matrix.GetColumnEnumerator(Intent.Writable);
        }

        /// <summary>
        /// Assumes array has room for Count entries starting at index. It is only called from the
        /// debug view, with an array of exactly Count elements.
        /// </summary>
        void CopyTo(Vector[] array, int index)
        {
            for (int i = 0; i < matrix.ColumnCount; i++)
            {
                array[index + i] = matrix.GetColumn(i);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Permutes the columns of the matrix the the specified permutation arrangement.
        /// </summary>
        /// <param name="permutation">The <see cref="Permutation"/> to apply.</param>
        public void Permute(Permutation permutation)
        {
            var a = matrix.PermuteColumns(permutation);
        }

        /// <summary>
        /// Swap is reachable only through IPermutable. The result of SwapColumns is not used.
        /// </summary>
        void IPermutable.Swap(int i, int j)
        {
            var a = matrix.SwapColumns(i, j);
        }

        /// <summary>
        /// Enables LINQ (parallel) queries over the collection of columns in the matrix.
        /// </summary>
        /// <returns>An object that can generate column enumerators.</returns>
        public Partitioner<Vector> AsParallel()
        {
            // The partitioner hands out columns of this same matrix, so parallel queries see its
            // live data.
            return matrix.GetParallelColumnEnumerator();
        }

        class DebugView
        {
            ColumnCollection collection;

            public DebugView(ColumnCollection collection)
            {
                this.collection = collection;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public Vector[] Items
            {
                get
                {
                    Vector[] result = new Vector[collection.Count];

                    collection.CopyTo(result, 0);
                    return result;
                }
            }
        }
    }
}
