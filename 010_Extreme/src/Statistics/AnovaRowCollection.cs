using System;
using System.Collections;
using System.Collections.Generic;

namespace Extreme.Statistics {
    /// <summary>
    /// Represents a one-way collection of <see cref="AnovaRow"/> instances.
    /// </summary>
    public sealed class AnovaRowCollection : IEnumerable<AnovaRow> {
        /// <summary>
        /// The array is sized once at construction, and the owner fills the slots directly; any
        /// slot not filled stays null.
        /// </summary>
        internal AnovaRow[] rows;
        internal AnovaRowCollection(int count) {
            rows = new AnovaRow[count];
        }

        /// <summary>
        /// Provides access to the specified row.
        /// </summary>
        /// <param name="index">The zero-based index of the row to access,</param>
        /// <returns>The specified row, if the index was valid; otherwise an exception.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><c>index</c> is outside the
        /// bounds of the collection.</exception>
        public AnovaRow this[int index] {
            get {
                return rows[index];
            }
        }

        /// <summary>
        /// Returns the number of items in the collection.
        /// </summary>
        public int Count {
            get {
                return rows.Length;
            }
        }

        /// <summary>
        /// Returns a copy of the current one-way collection.
        /// </summary>
        public AnovaRow[] ToArray() {
            // Clone is a shallow copy: the caller gets a new array but the same AnovaRow objects.
            return (AnovaRow[])rows.Clone();
        }

        /// <summary>
        /// Copies a range of items from one collection to an existing one-way collection.
        /// </summary>
        /// <param name="array">The one-way collection to be copied to.</param>
        /// <param name="startIndex">The zero-based index at which to begin the copy.</param>
        /// <exception cref="ArgumentNullException"><c>array</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><c>index</c> is less than
        /// zero.</exception>
        /// <exception cref="ArgumentException"><c>array</c> is not large enough to
        /// hold the count number of items, starting at <c>startIndex</c>.</exception>
        public void CopyTo(AnovaRow[] array, int startIndex) {
            if (ReferenceEquals(array, null)) {
                throw new ArgumentNullException("array");
            }
            if (startIndex < 0) {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            // Space is checked for the whole collection, since every row is always copied.
            if (startIndex + Count > array.Length) {
                throw new ArgumentException(StringsR.GetString("cpyNoSpace"));
            }
            Array.Copy(rows, 0, array, startIndex, rows.Length);
        }

        /// <summary>
        /// Returns the enumerator of the collection.
        /// </summary>
        public IEnumerator<AnovaRow> GetEnumerator() {
            // An array implements IList<T>, so this reuses the array's own enumerator rather than
            // writing another.
            return ((IList<AnovaRow>)rows).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
