using System;
using System.Collections;
using System.Collections.Generic;
using Extreme.Mathematics;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a collection of observations (cases, or rows) in a data collection.
    /// </summary>
    public sealed class ObservationCollection : IList, ICollection, IList<Observation>
    {
        /// <summary>
        /// Rows live in the variables of this collection; this class only maps row indexes onto
        /// them and passes edits through.
        /// </summary>
        VariableCollection collection;

        /// <summary>
        /// Physical row count, kept in step by SetCount, Insert, RemoveAt and Clear. Count reports
        /// the filtered length instead when a filter applies.
        /// </summary>
        int count;
        /// <summary>
        /// When true, the active filter is ignored and indexes are physical rows; when false,
        /// indexes pass through collection.Filter whenever one is set.
        /// </summary>
        bool unfiltered;

        // Constructor
        internal ObservationCollection(VariableCollection collection, bool unfiltered)
        {
            this.collection = collection;
            this.unfiltered = unfiltered;
        }

        /// <summary>
        /// Lets the owner resync the row count after rows change outside this class; nothing here
        /// checks it against the variables' lengths.
        /// </summary>
        internal void SetCount(int count)
        {
            this.count = count;
        }

        /// <summary>
        /// Indicates whether the collection is filtered.
        /// </summary>
        public bool IsFiltered
        {
            get { return !unfiltered; }
        }

        #region IList implementation

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        object IList.this[int index]
        {
            get
            {
                // Through a filter, position index maps to the physical row Filter[index], so with
                // Filter = {2, 5} index 1 reads row 5.
                if (unfiltered || collection.Filter == null)
                    return new Observation(collection, index);
                else
                    return new Observation(collection, collection.Filter[index]);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Removes the observation at the given index.
        /// </summary>
        /// <param name="index">The index of the observation to remove.</param>
        public void RemoveAt(int index)
        {
            // Translate to the physical row first, since every variable must drop the same row.
            // Row order across variables stays aligned only if each one removes at the same index.
            if (!unfiltered && collection.Filter != null)
                index = collection.Filter[index];

            foreach (Variable variable in collection)
            {
                // Each variable's edit is bracketed by BeginAddRemove and EndAddRemove, one
                // variable at a time.
                variable.BeginAddRemove();
                variable.RemoveAt(index);
                variable.EndAddRemove();
            }

            // The physical count drops by one even when the call went through a filter.
            count--;
        }

        void IList.Insert(int index, object value)
        {
            // Values of any other type are ignored without an exception.
            if (value is object[])
                Insert(index, (object[])value);
            else if (value is Observation)
                Insert(index, (Observation)value);
        }

        /// <summary>
        /// Appends an observation at the end of the collection.
        /// </summary>
        /// <param name="values">Object array with values for the new observation.</param>
        public void Add(params object[] values)
        {
            // Count is the filtered length when a filter is active, so this appends at the
            // filtered end. Insert maps that position to the physical end.
            Insert(this.Count, values);
        }

        /// <summary>
        /// Inserts a new observation at the given index.
        /// </summary>
        /// <param name="index">The index for the new observation.</param>
        /// <param name="values">An object array with the values of the new observation.</param>
        public void Insert(int index, params object[] values)
        {
            // The length check below must equal the number of variables, one value per column in
            // enumeration order.
            if (values == null)
                ThrowException.ArgumentNull("values");
            if (values.Length != collection.Count)
                throw new DimensionMismatchException(
                    "The length of values does not match the number of variables in the collection.");
            // Filtered positions map to physical rows, so an insert at position i lands before
            // physical row Filter[i].
            if (!unfiltered && collection.Filter != null)
                index = index == collection.Filter.FilteredLength ? count : collection.Filter[index];

            int j = 0;
            foreach (Variable variable in collection)
            {
                variable.BeginAddRemove();
                // j follows the enumeration order of the variables, so values[k] goes to the k-th
                // variable.
                variable.Insert(index, values[j++]);
                variable.EndAddRemove();
            }
            count++;
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        bool IList.Contains(object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes all observations from the collection.
        /// </summary>
        public void Clear()
        {
            // Clear ignores the filter and empties every variable, including rows the filter
            // hides.
            foreach (Variable variable in collection)
            {
                variable.BeginAddRemove();
                variable.Clear();
                variable.EndAddRemove();
            }
            count = 0;
        }

        int IList.IndexOf(object value)
        {
            throw new NotSupportedException();
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        #endregion

        #region ICollection implementation

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the number of observations in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                // A view that honours a filter reports only the rows the filter passes.
                if (this.unfiltered || this.collection.Filter == null)
                    return this.count;
                else
                    return collection.Filter.FilteredLength;
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            // Physical rows 0..Count-1 with no filter; otherwise the filtered rows in filter
            // order, starting at array[index].
            if (unfiltered || collection.Filter == null)
                for (int i = 0; i < Count; i++)
                    array.SetValue(new Observation(collection, i), index + i);
            else
                for (int i = 0; i < Count; i++)
                    array.SetValue(new Observation(collection, collection.Filter[i]), index + i);
        }

        object ICollection.SyncRoot
        {
            // Locking goes through the shared variable collection, so this view and any other view
            // over the same data share one lock.
            get { return collection; }
        }

        #endregion

        /// <summary>
        /// Returns an enumerator that can iterate through the observations in a collection.
        /// </summary>
        /// <returns>An enumerator for this collection.</returns>
        public IEnumerator GetEnumerator()
        {
            return new ObservationEnumerator(this);
        }

        #region ObservationEnumerator

        private class ObservationEnumerator : IEnumerator
        {
            /// <summary>
            /// -1 marks "before the first row"; the first MoveNext brings it to 0.
            /// </summary>
            private int row = -1;
            ObservationCollection collection;

            public ObservationEnumerator(ObservationCollection observations)
            {
                collection = observations;
                row = -1;
            }

            #region IEnumerator implementation

            public void Reset()
            {
                row = -1;
            }

            public object Current
            {
                get
                {
                    if (row < 0)
                        throw Messages.EnumNotStartedException();
                    // Count is re-read on each access, so rows removed during enumeration can end
                    // it early.
                    if (row >= collection.Count)
                        throw Messages.EnumFinishedException();

                    // The collection indexer applies the filter, so the enumerator yields filtered
                    // rows in filter order.
                    return collection[row];
                }
            }

            public bool MoveNext()
            {
                row++;
                if (row >= collection.Count)
                    return false;
                else
                    return true;
            }

            #endregion
        }

        #endregion

        #region IList<Observation> Members

        /// <summary>
        /// Gets or sets the observation at the given index.
        /// </summary>
        /// <param name="index">The index of the observation to get or set.</param>
        /// <returns>The observation at the indicated index.</returns>
        public Observation this[int index]
        {
            get
            {
                // Same mapping as the non-generic indexer; each call returns a new Observation
                // over the shared data.
                if (!unfiltered && collection.Filter != null)
                    index = collection.Filter[index];
                return new Observation(collection, index);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region ICollection<Observation> Members

        bool ICollection<Observation>.IsReadOnly
        {
            get { return false; }
        }

        int IList<Observation>.IndexOf(Observation item)
        {
            throw new NotSupportedException();
        }

        void IList<Observation>.Insert(int index, Observation item)
        {
            throw new NotSupportedException();
        }

        void ICollection<Observation>.Add(Observation item)
        {
            throw new NotSupportedException();
        }

        bool ICollection<Observation>.Contains(Observation item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Copies the observations in the current collection into an observation array, starting from
        /// the given index position.
        /// </summary>
        /// <param name="array">An observation array to which to copy the current collection.</param>
        /// <param name="arrayIndex">The position at which copying starts.</param>
        public void CopyTo(Observation[] array, int arrayIndex)
        {
            // The loop bound is this view's Count.
            if (unfiltered || collection.Filter == null)
                for (int i = 0; i < Count; i++)
                    array[arrayIndex + i] = new Observation(collection, i);
            else
                for (int i = 0; i < Count; i++)
                    array[arrayIndex + i] = new Observation(collection, collection.Filter[i]);
        }

        bool ICollection<Observation>.Remove(Observation item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable<Observation> Members

        IEnumerator<Observation> IEnumerable<Observation>.GetEnumerator()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
