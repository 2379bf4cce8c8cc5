/*
 * Represents a data column whose values are kept by a subclass and reached by stored (unfiltered)
 * index, with a filter on top that maps visible positions to stored positions. The filter in use
 * joins two parts: a data filter set through Filter, and a sort permutation built by Sort from the
 * subclass's Compare. GetValue, SetValue, Length, ToArray and the IList and ICollection members
 * all read through that joined filter. Changing the filter, the sort order or the sort throws
 * unless CanAddRemove is true. A VariableCollection can be attached only once, through
 * SetCollection, and its filter is copied in when that happens.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Extreme.Statistics
{
    [Serializable]
    public abstract class Variable:
        IList,
        IComparer<Int32>
    {
        public const string DefaultKeyName = "Key";

        /// <summary>
        /// sortFilter holds the permutation from the last Sort, expressed in stored indexes;
        /// dataFilter holds the filter last given to the Filter setter.
        /// </summary>
        Filter sortFilter;
        Filter dataFilter;
        /// <summary>
        /// sortOrder is the direction asked for; sortStatus says whether sortFilter matches it:
        /// Sorted, Reverse (the permutation runs the other way) or NotSorted (it must be rebuilt).
        /// </summary>
        SortOrder sortOrder;
        SortState sortStatus;

        string name;
        string description;
        string formatString;
        Aggregator aggregator;

        /// <summary>
        /// Serialization leaves this field out, so a deserialized variable has no collection
        /// reference.
        /// </summary>
        [NonSerialized]
        VariableCollection caz;

        /// <summary>
        /// filter is the joined filter used for every access; null means positions equal stored
        /// indexes.
        /// </summary>
        Filter filter;
        bool canAddRemove;

        public abstract int CountMissing
        {
            get;
        }
        public abstract int CountValid
        {
            get;
        }

        public abstract Variable Clone();

        public abstract Variable CreateView(Filter filter);

        public abstract int UnfilteredLength
        {
            get;
        }

        public abstract object GetValueUnfiltered(int index);
        public abstract void SetValueUnfiltered(object value, int index);

        public abstract CategoricalVariable ToCategoricalVariable();

        public abstract IEnumerator GetEnumerator();

        public abstract object MissingValue
        {
            get;
            set;
        }
        public abstract bool IsMissing(int index);

        public abstract void Clear();

        public abstract void Insert(int index, object value);
        public abstract void RemoveAt(int index);

        /// <summary>
        /// The constructor runs License.Check, then calls SetCollection() so the variable starts
        /// with no collection and with CanAddRemove true.
        /// </summary>
        protected Variable(string name)
        {
            License.Check();
            SetCollection();
            this.name = name;
        }
        /// <summary>
        /// A second call fails through Assertion. Filter is assigned before canAddRemove is
        /// cleared, because the Filter setter throws while it is false; once the call returns,
        /// Filter, SortOrder and Sort throw.
        /// </summary>
        internal void SetCollection(VariableCollection collection)
        {
            if(this.caz != null)
            {
                Assertion.Fail(Strings.GetString("varOneCollection"));
            }
            this.caz = collection;
            this.Filter = this.caz.Filter;
            this.canAddRemove = false;
        }

        internal void SetCollection()
        {
            caz = null;
            canAddRemove = true;
        }

        internal bool CanAddRemove
        {
            get
            {
                return canAddRemove;
            }
        }

        /// <summary>
        /// LockVariableLength sets canAddRemove to true and UnlockVariableLength sets it to false,
        /// so the names should not be read against the flag.
        /// </summary>
        internal void LockVariableLength()
        {
            canAddRemove = true;
        }
        internal void UnlockVariableLength()
        {
            canAddRemove = false;
        }
        internal static InvalidOperationException VariableNotInCollection()
        {
            return new InvalidOperationException(Strings.GetString("varNotInCollection"));
        }

        /// <summary>
        /// The base only marks the sort as stale, so the next Sort builds a new permutation;
        /// overrides can reset more.
        /// </summary>
        protected virtual void ResetCalculations()
        {
            sortStatus = SortState.NotSorted;
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        public string FormatString
        {
            get
            {
                return formatString;
            }
            set
            {
                formatString = value;
            }
        }

        public VariableCollection VariableCollection
        {
            get
            {
                return caz;
            }
        }

        public Aggregator Aggregator
        {
            get
            {
                return aggregator;
            }
            set
            {
                aggregator = value;
            }
        }

        public Filter Filter
        {
            get
            {
                return filter;
            }
            set
            {
                // Assigning null clears only the data filter. If there was none, nothing changes.
                // If the variable is sorted, the sort permutation alone stays in use.
                if(!CanAddRemove)
                {
                    throw VariableNotInCollection();
                }
                if(object.ReferenceEquals(value, null))
                {
                    if(dataFilter == null)
                    {
                        return;
                    }
                    dataFilter = null;
                    if(sortStatus == SortState.Sorted)
                    {
                        filter = sortFilter;
                    }
                    else
                    {
                        filter = null;
                    }
                    ResetCalculations();
                    return;
                }
                else
                {
                    // A new filter must cover every stored value; with 10 stored values its Length
                    // must be 10.
                    if(value.Length != UnfilteredLength)
                    {
                        throw new ArgumentException(Strings.GetString("filterSameLength"));
                    }
                }
                dataFilter = value;
                // An existing permutation is joined with the new data filter through ApplySort, so
                // the sort order is kept.
                if(sortFilter != null)
                {
                    filter = dataFilter.ApplySort(sortFilter);
                }
                else
                {
                    filter = dataFilter;
                }
                ResetCalculations();
            }
        }

        public SortOrder SortOrder
        {
            get
            {
                return sortOrder;
            }
            set
            {
                if(!CanAddRemove)
                {
                    throw VariableNotInCollection();
                }
                // Setting the same order does nothing; NotSorted drops the permutation at once.
                if(value == sortOrder)
                {
                    return;
                }
                if(value == SortOrder.NotSorted)
                {
                    sortFilter = null;
                    sortOrder = value;
                    sortStatus = SortState.NotSorted;
                    return;
                }
                // A variable that is not sortable fails through Assertion.
                if(!IsSortable)
                {
                    Assertion.Fail(Strings.GetString("varNotSortable"));
                }
                // Moving between Ascending and Descending flips Sorted and Reverse, so Sort can
                // reverse the permutation instead of sorting again. For example, Ascending and
                // Sorted changed to Descending gives Reverse. Coming from NotSorted, the status is
                // left as it is.
                if(sortOrder != SortOrder.NotSorted)
                {
                    if(sortStatus == SortState.Sorted)
                    {
                        sortStatus = SortState.Reverse;
                    }
                    else if(sortStatus == SortState.Reverse)
                    {
                        sortStatus = SortState.Sorted;
                    }
                    else
                    {
                        sortStatus = SortState.NotSorted;
                    }
                }
                sortOrder = value;
                // A stale status drops the old permutation so Sort builds a new one.
                if(sortStatus == SortState.NotSorted)
                {
                    sortFilter = null;
                }
            }
        }
        public bool IsSorted
        {
            get
            {
                return sortStatus == SortState.Sorted;
            }
        }

        public void Sort()
        {
            if(!CanAddRemove)
            {
                throw VariableNotInCollection();
            }
            // When no order has been chosen, Sort uses Ascending.
            if(sortOrder == SortOrder.NotSorted)
            {
                sortOrder = SortOrder.Ascending;
            }
            switch(sortStatus)
            {
                case SortState.Sorted:
                    return;
                // The permutation is reversed in place, then joined again with any data filter.
                case SortState.Reverse:
                    Array.Reverse((Array)sortFilter.Indexes);
                    sortStatus = SortState.Sorted;
                    if(dataFilter == null)
                    {
                        filter = sortFilter;
                    }
                    else
                    {
                        filter = dataFilter.ApplySort(sortFilter);
                    }
                    break;
                // Builds the identity 0..len-1 over all stored values, not only the filtered ones,
                // and orders it with Sorter. For stored values 30, 10, 20 in ascending order the
                // result is 1, 2, 0.
                default:
                    int len = UnfilteredLength;
                    int[] indexes = new int[len];
                    for(int i = 0; i < indexes.Length; i++)
                    {
                        indexes[i] = i;
                    }
                    Array.Sort(indexes,
                        new Sorter(this, sortOrder));
                    sortFilter = new Filter(len, len, indexes, true);
                    sortStatus = SortState.Sorted;
                    if(dataFilter == null)
                    {
                        filter = sortFilter;
                    }
                    else
                    {
                        filter = dataFilter.ApplySort(sortFilter);
                    }
                    break;
            }
        }
        public void Sort(SortOrder sortOrder)
        {
            // The order goes through the property first, so its checks and Sorted/Reverse flip run
            // before Sort.
            this.SortOrder = sortOrder;
            Sort();
        }

        public Variable Aggregate(Int32[] indexes)
        {
            return Aggregate(indexes, Aggregator);
        }
        /// <summary>
        /// Both arguments are required; the work is left to aggregator.Apply, which gets this
        /// variable and the indexes.
        /// </summary>
        public Variable Aggregate(Int32[] indexes, Aggregator aggregator)
        {
            if(ReferenceEquals(indexes, null))
            {
                throw new ArgumentNullException("indexes");
            }
            if(ReferenceEquals(aggregator, null))
            {
                throw new ArgumentNullException("aggregator");
            }
            return aggregator.Apply(this, indexes);
        }

        /// <summary>
        /// Without a filter, a reversing filter over the current Length is made; otherwise the
        /// reverse of the current filter is used. Both go through the Filter setter, so they become
        /// the data filter and must pass its length check.
        /// </summary>
        public void Reverse()
        {
            if(ReferenceEquals(Filter, null))
            {
                Filter = Filter.Reverse(Length);
            }
            else
            {
                Filter = Filter.GetReverse();
            }
        }

        /// <summary>
        /// With a filter, the length is the count of positions it lets through, not the stored
        /// count.
        /// </summary>
        public int Length
        {
            get
            {
                if(filter == null)
                {
                    return UnfilteredLength;
                }
                else
                {
                    return Filter.FilteredLength;
                }
            }
        }

        /// <summary>
        /// Same bounds as CreateView; the view it builds is then passed through Clone.
        /// </summary>
        public Variable CreateSubset(int startIndex,
            int endIndex)
        {
            if(startIndex < 0 || startIndex > Length)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            if(endIndex < 0 || endIndex > Length)
            {
                throw new ArgumentOutOfRangeException("endIndex");
            }
            return CreateSubset(new Filter(Length, startIndex, endIndex + 1));
        }
        public Variable CreateSubset(Filter filter)
        {
            return CreateView(filter).Clone();
        }
        public Variable CreateView(int startIndex,
            int endIndex)
        {
            if(startIndex < 0 || startIndex > Length)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            if(endIndex < 0 || endIndex > Length)
            {
                throw new ArgumentOutOfRangeException("endIndex");
            }
            // endIndex is inclusive here, so one is added, as in CreateSubset.
            return CreateView(new Filter(Length, startIndex, endIndex + 1));
        }

        /// <summary>
        /// index is a position in filtered order and is mapped through the filter to a stored
        /// index. With filter indexes 2, 0, 1, GetValue(0) reads stored index 2.
        /// </summary>
        public Object GetValue(Int32 index)
        {
            if(!ReferenceEquals(Filter, null))
            {
                index = Filter[index];
            }
            return GetValueUnfiltered(index);
        }
        /// <summary>
        /// Writes use the same position-to-stored-index mapping as GetValue.
        /// </summary>
        public void SetValue(Object value,
            Int32 index)
        {
            if(!ReferenceEquals(Filter, null))
            {
                index = Filter[index];
            }
            SetValueUnfiltered(value, index);
        }

        /// <summary>
        /// Returns boxed values in filtered order; virtual so subclasses can return their own array
        /// type.
        /// </summary>
        public virtual Array ToArray()
        {
            Object[] values = new Object[Length];
            for(Int32 i = 0; i < Length; i++)
            {
                values[i] = GetValue(i);
            }
            return values;
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// The base reports every pair as equal and IsSortable as false; a sortable subclass
        /// overrides both, comparing by stored index.
        /// </summary>
        public virtual int Compare(int x, int y)
        {
            Assertion.OK();
            return 0;
        }

        public virtual bool IsSortable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The list is writable only through the indexer; Remove, Contains, IndexOf and Add throw
        /// NotSupportedException.
        /// </summary>
        bool IList.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        Object IList.this[int index]
        {
            get
            {
                return GetValue(index);
            }
            set
            {
                SetValue(value, index);
            }
        }

        void IList.Remove(Object value)
        {
            throw new NotSupportedException();
        }

        bool IList.Contains(Object value)
        {
            throw new NotSupportedException();
        }

        int IList.IndexOf(Object value)
        {
            throw new NotSupportedException();
        }

        int IList.Add(Object value)
        {
            throw new NotSupportedException();
        }

        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Count is the filtered Length, matching what the indexer can reach.
        /// </summary>
        int ICollection.Count
        {
            get
            {
                return Length;
            }
        }
        /// <summary>
        /// Room is checked up front. With Length 5, index 3 and an array of length 7, 3 + 5 = 8
        /// &gt; 7, so it throws before anything is copied.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            if(ReferenceEquals(array, null))
            {
                throw new ArgumentNullException("array");
            }
            if(index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if(index + Length > array.Length)
            {
                throw new ArgumentException(Strings.GetString("cpyNoSpace"));
            }
            for(int counter = 0; counter < Length; counter++)
            {
                array.SetValue(GetValue(counter), index + counter);
            }
        }
        /// <summary>
        /// No synchronization object is offered; reading SyncRoot throws.
        /// </summary>
        Object ICollection.SyncRoot
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Lets Array.Sort use Variable.Compare on stored indexes, negating the result for
        /// Descending so a single Compare serves both directions.
        /// </summary>
        private class Sorter : Comparer<int>
        {
            Variable variable;
            SortOrder order;

            public Sorter(Variable variable, SortOrder order)
            {
                this.variable = variable;
                this.order = order;
            }

            public override int Compare(int x, int y)
            {
                int result = variable.Compare(x, y);
                if(order == SortOrder.Descending)
                {
                    result = -result;
                }
                return result;
            }
        }
    }
}
