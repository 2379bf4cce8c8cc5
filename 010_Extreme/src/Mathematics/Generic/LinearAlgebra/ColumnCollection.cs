using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using Extreme.Mathematics.Generic;

namespace Extreme.Mathematics.Generic.LinearAlgebra
{
    /// <summary>
    /// Represents the collection of columns in a <see cref="Matrix{T}"/>.
    /// </summary>
    [DebuggerDisplay("ColumnCollection, count={Count}")]
    [DebuggerTypeProxy(typeof(ColumnCollection<>.DebuggerTypeProxy))]
    public struct ColumnCollection<T> : ICollection<Vector<T>>, IPermutable {

        /// <summary>
        /// This is a struct that holds only a reference, so copies share the same matrix and writes
        /// through any copy reach it.
        /// </summary>
        Matrix<T> matrix;

        internal ColumnCollection(Matrix<T> matrix) {
            this.matrix = matrix;
        }

        /// <summary>
        /// Gets the number of columns in the collection.
        /// </summary>
        public int Count {
            get { return matrix.ColumnCount; }
        }

        /// <summary>
        /// Returns the column at the specified index.
        /// </summary>
        /// <param name="index">A value that specifies the index of the element to retrieve.</param>
        public Vector<T> this[int index] {
            get {
                if (index < 0 || index >= matrix.ColumnCount)
                    throw new ArgumentOutOfRangeException("index");
                return matrix.GetColumn(index);
            }
            set {
                if (index < 0 || index >= matrix.ColumnCount)
                    throw new ArgumentOutOfRangeException("index");
                if (value == null)
                    throw new ArgumentNullException("value");
                // Assigning a column copies the values into the existing column; it does not
                // replace the vector. A length mismatch is left for CopyTo to report.
                value.CopyTo(matrix.GetColumn(index));
            }
        }

        /// <summary>
        /// Returns the contents of the collection in an array.
        /// </summary>
        public Vector<T>[] ToArray() {
            var columns = new Vector<T>[Count];
            for (int index = 0; index < columns.Length; index++)
                columns[index] = matrix.GetColumn(index);
            return columns;
        }

        /// <summary>
        /// Returns an iterator over the collection.
        /// </summary>
        public IEnumerator<Vector<T>> GetEnumerator() {
            // The enumerator is requested as writable, so columns it yields may be changed in
            // place.
            return matrix.GetColumnEnumerator(Intent.Writable);
        }

        /// <summary>
        /// The column count is fixed by the matrix, so structural changes such as add, clear and
        /// remove are rejected.
        /// </summary>
        void ICollection<Vector<T>>.Add(Vector<T> item) {
            throw new NotSupportedException();
        }

        void ICollection<Vector<T>>.Clear() {
            throw new NotSupportedException();
        }

        bool ICollection<Vector<T>>.Contains(Vector<T> item) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Copies the columns of the matrix into the specified array.
        /// </summary>
        /// <param name="array">An array that will hold the columns.</param>
        /// <param name="arrayIndex">A value that specifies the index
        /// within <paramref name="array"/> at which to store the first column.</param>
        public void CopyTo(Vector<T>[] array, int arrayIndex) {
            // Bounds are not checked here; the array must have room from arrayIndex through
            // arrayIndex + Count - 1, or the indexer throws.
            for (int i = 0; i < ((ICollection<Vector<T>>)this).Count; i++)
                array[arrayIndex + i] = matrix.GetColumn(i);
        }

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        bool ICollection<Vector<T>>.IsReadOnly {
            // IsReadOnly reports true because the set of columns cannot change, even though the
            // values in a column can be set through the indexer.
            get { return true; }
        }

        bool ICollection<Vector<T>>.Remove(Vector<T> item) {
            throw new NotSupportedException();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        #region Permutation implementation
        /// <summary>
        /// Permutes the columns of the matrix.
        /// </summary>
        /// <param name="permutation">The permutation to apply.</param>
        /// <remarks>The elements of the permutation vector are the <b>destinations</b>
        /// of the (current) columns.</remarks>
        public void PermuteInPlace(Permutation permutation) {
            // The columns are permuted in the matrix itself; the value returned is not used.
            var m = matrix.PermuteColumns(permutation);
        }

        void IPermutable.Swap(int index1, int index2) {
            var m = matrix.SwapColumns(index1, index2);
        }
        #endregion

        /// <summary>
        /// Returns a partitioner that can be used to partition computations on columns so they
        /// can be performed in parallel.
        /// </summary>
        public Partitioner<Vector<T>> AsParallel() {
            // The partitioner lets column work run in parallel; each worker should write only to
            // its own columns.
            return matrix.GetParallelColumnEnumerator();
        }

        class DebuggerTypeProxy {
            ColumnCollection<T> collection;
            public DebuggerTypeProxy(ColumnCollection<T> collection) {
                this.collection = collection;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public Vector<T>[] Elements {
                get {
                    var a = new Vector<T>[collection.Count];
                    // The debugger view copies the column references into an array so they appear
                    // as the collection's elements.
                    collection.CopyTo(a, 0);
                    return a;
                }
            }
        }
    }
}
