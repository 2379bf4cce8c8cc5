/*
 * Presents the rows of a VariableCollection as a list of Observation objects, each created on
 * demand from the parent and a row index. A view is either unfiltered or filtered. When it is
 * filtered and the parent has a Filter, positions and Count go through that filter, and the
 * looked-up value is used as the row index. Insert, Add, RemoveAt and Clear edit every variable in
 * the parent, each wrapped in before and after change notifications. The row count is a separately
 * kept counter that setUnfilteredCount must seed and these edits keep in step.
 */
using System.Collections;
using System.Collections.Generic;

namespace Extreme.Statistics {
    public sealed class ObservationCollection : IList, IList<Observation> {
        /// <summary>
        /// Owner of the variables and the filter; also serves as the SyncRoot, so every view over
        /// the same collection shares one lock object.
        /// </summary>
        VariableCollection parent;
        internal ObservationCollection(VariableCollection parent,
            bool isUnfiltered) {
            this.parent = parent;
            this.isUnfiltered = isUnfiltered;
        }
        /// <summary>
        /// Seeds the row count used when no filter applies; nothing here recomputes it from the
        /// variables' lengths.
        /// </summary>
        internal void setUnfilteredCount(int count) {
            this.unfilteredCount = count;
        }
        public bool IsFiltered {
            get {
                return !isUnfiltered;
            }
        }

        /// <summary>
        /// Number of underlying rows, maintained only by setUnfilteredCount and the edit methods in
        /// this class.
        /// </summary>
        int unfilteredCount;

        /// <summary>
        /// Fixed at construction; when true the view ignores any filter the parent has.
        /// </summary>
        bool isUnfiltered;

        #region IList members

        bool IList.IsReadOnly {
            get {
                return false;
            }
        }

        /// <summary>
        /// Always returns an unfiltered observation
        /// (cannot modify filtered values).
        /// </summary>
        object IList.this[int index] {
            get {
                // The filter applies only if this view is filtered and the parent currently has
                // one, so the same view can switch behaviour when the parent's filter is set or
                // cleared.
                if (!isUnfiltered && parent.Filter != null) {
                    return new Observation(this.parent,
                        this.parent.Filter[index]);
                } else {
                    return new Observation(this.parent, index);
                }
            }
            set {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// On a filtered view the position is mapped to its row first, so the row that is visible
        /// at index is the one removed from every variable.
        /// </summary>
        public void RemoveAt(int index) {
            if (!isUnfiltered) {
                if (parent.Filter != null) index = parent.Filter[index];
            }
            foreach (var var in parent) {
                var.RaiseBeforeValueChanged();
                var.RemoveAt(index);
                var.RaiseAfterValueChanged();
            }
            // The counter drops even when removing through a filtered view, because the underlying
            // row is gone from every variable.
            unfilteredCount -= 1;
        }
        void IList.Insert(int index, object value) {
            // Accepts either an array with one value per variable or an Observation; any other
            // value is ignored without an error.
            object[] objArr = value as object[];
            if (!ReferenceEquals(objArr, null)) {
                Insert(index, objArr);
                return;
            }
            if (value is Observation) Insert(index, (Observation)value);
        }

        /// <summary>
        /// Count is the filtered length on a filtered view, which Insert maps to the unfiltered
        /// end, so Add always appends after the last row.
        /// </summary>
        public void Add(params object[] values) {
            Insert(Count, values);
        }

        public void Insert(int index, params object[] values) {
            if (ReferenceEquals(values, null)) {
                throw new System.ArgumentNullException("values");
            }
            // Values are matched to variables in the parent's enumeration order through
            // values[i++], so the array must follow that order.
            if (values.Length != parent.Count) {
                throw new Mathematics.DimensionMismatchException(
                    "The length of values does not match the number of variables in the collection.");
            }
            if (!isUnfiltered) {
                // On a filtered view the index is mapped through the filter before inserting, so
                // the new row lands at the unfiltered position of the visible row now at that
                // index; the filtered end maps to the unfiltered end.
                if (parent.Filter != null) index = index == parent.Filter.FilteredLength ? unfilteredCount : parent.Filter[index];
            }
            var i = 0;
            foreach (var var in parent) {
                var.RaiseBeforeValueChanged();
                var.Insert(index, values[i++]);
                var.RaiseAfterValueChanged();
            }
            unfilteredCount += 1;
        }

        void IList.Remove(object value) {
            throw new System.NotSupportedException();
        }

        bool IList.Contains(object value) {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Clears every variable in full even when called on a filtered view, and resets the row
        /// counter to zero.
        /// </summary>
        public void Clear() {
            foreach (var var in parent) {
                var.RaiseBeforeValueChanged();
                var.Clear();
                var.RaiseAfterValueChanged();
            }
            unfilteredCount = 0;
        }

        int IList.IndexOf(object value) {
            throw new System.NotSupportedException();
        }

        int IList.Add(object value) {
            throw new System.NotSupportedException();
        }

        bool IList.IsFixedSize {
            get {
                return false;
            }
        }
        #endregion

        #region ICollection members

        bool ICollection.IsSynchronized {
            get {
                return false;
            }
        }

        /// <summary>
        /// A filtered view reports the filter's visible length, while an unfiltered view reports
        /// the maintained row counter.
        /// </summary>
        public int Count {
            get {
                if (!isUnfiltered && parent.Filter != null) {
                    return parent.Filter.FilteredLength;
                } else {
                    return unfilteredCount;
                }
            }
        }

        /// <summary>
        /// Fills array from index onward with one new Observation per visible row, mapping
        /// positions through the filter when it applies.
        /// </summary>
        void ICollection.CopyTo(System.Array array, int index) {
            if (!isUnfiltered && parent.Filter != null) {
                for (int i = 0; i < Count; i++) {
                    array.SetValue(new Observation(parent, parent.Filter[i]),
                        index + i);
                }
            } else {
                for (int i = 0; i < Count; i++) {
                    array.SetValue(new Observation(parent, i),
                        index + i);
                }
            }
        }

        object ICollection.SyncRoot {
            get {
                return this.parent;
            }
        }
        #endregion

        #region IEnumerable members
        public IEnumerator GetEnumerator() {
            return new Enumerator(this);
        }
        #endregion

        #region IList<Observation> members
        /// <summary>
        /// Performs no bounds check of its own, so an out-of-range index surfaces from the filter
        /// lookup or from later use of the Observation.
        /// </summary>
        public Observation this[int index] {
            get {
                if (!isUnfiltered) {
                    if (parent.Filter != null) {
                        index = parent.Filter[index];
                    }
                }
                return new Observation(parent, index);
            }
            set {
                throw new System.NotSupportedException();
            }
        }

        bool ICollection<Observation>.IsReadOnly { get { return false; } }

        int IList<Observation>.IndexOf(Observation item) {
            throw new System.NotSupportedException();
        }

        void IList<Observation>.Insert(int index, Observation item) {
            throw new System.NotSupportedException();
        }

        void ICollection<Observation>.Add(Observation item) {
            throw new System.NotSupportedException();
        }

        bool ICollection<Observation>.Contains(Observation item) {
            throw new System.NotSupportedException();
        }

        /// <inheritdoc />
        public void CopyTo(Observation[] array, int index) {
            // Writes Count consecutive entries starting at array[index], so the destination needs
            // room for that many.
            var i = 0;
            if (!isUnfiltered && parent.Filter != null) {
                // The loop bound is this view's Count.
                while (i < Count) {
                    array[index + i] = new Observation(parent, parent.Filter[i]);
                    i++;
                }
            } else {
                while (i < Count) {
                    array[index + i] = new Observation(parent, i);
                    i++;
                }
            }
        }

        bool ICollection<Observation>.Remove(Observation item) {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// foreach over this class binds to the public non-generic GetEnumerator and works; only
        /// callers going through IEnumerable&lt;Observation&gt;, as LINQ does, reach this member
        /// and get the exception.
        /// </summary>
        IEnumerator<Observation> IEnumerable<Observation>.GetEnumerator() {
            throw new System.NotSupportedException();
        }
        #endregion

        /// <summary>
        /// Walks positions from -1 upward and reads parent.Count on every step, so it follows edits
        /// made during enumeration rather than detecting them.
        /// </summary>
        class Enumerator : IEnumerator {
            ObservationCollection parent;
            int index = -1;
            public Enumerator(ObservationCollection parent) {
                this.parent = parent;
                this.index = -1;
            }

            public void Reset() {
                index = -1;
            }

            public object Current {
                get {
                    if (index < 0) throw new System.InvalidOperationException();
                    // Re-checks against the live Count, so reading Current after MoveNext returns
                    // false, or after rows were removed, throws InvalidOperationException.
                    if (index >= parent.Count) throw new System.InvalidOperationException();
                    return parent[this.index];
                }
            }

            public bool MoveNext() {
                index++;
                return (index < parent.Count);
            }
        }
    }
}
