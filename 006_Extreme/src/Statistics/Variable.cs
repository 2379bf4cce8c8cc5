using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a single variable.
    /// </summary>
    /// <remarks>
    /// <para>The <see cref="Variable"/> class is an abstract base class for
    /// variables, which hold data in a vector.</para>
    ///
    /// <para><see cref="IList"/>, <see cref="ICollection"/>, <see
    /// cref="IEnumerable"/> and <see cref="object"/> members are the same as
    /// for <see cref="IList.this"/>.</para>
    /// </remarks>
    [Serializable]
    public abstract class Variable : IList, IComparer<int>
    {
        #region Private Fields

        /// <summary>
        /// The <see cref="Filter"/> used for sorting.
        /// </summary>
        Filter sortFilter;

        /// <summary>
        /// The <see cref="Filter"/> specified by the user.
        /// </summary>
        Filter dataFilter;

        /// <summary>
        /// The user-specified <see cref="SortOrder"/>.
        /// </summary>
        SortOrder sortOrder;

        /// <summary>
        /// The current <see cref="SortStatus"/>.
        /// </summary>
        SortStatus sortStatus;

        /// <summary>
        /// The name of this variable.
        /// </summary>
        string name;

        /// <summary>
        /// The description of this variable.
        /// </summary>
        string description;

        /// <summary>
        /// Holds the current <see cref="Aggregator"/> used for aggregating
        /// this variable.
        /// </summary>
        Aggregator aggregator;

        /// <summary>
        /// Holds a reference to the collection if this variable is contained
        /// in a collection, otherwise null.
        /// </summary>
        [NonSerialized]
        VariableCollection collection;

        /// <summary>
        /// Captures the final filter used when this variable is retrieved.
        /// </summary>
        Filter filter;

        /// <summary>
        /// True if removal from and resizing of the list is allowed. Only true
        /// when the variable is created and not part of a collection.
        /// </summary>
        bool canAddRemove;

        #endregion
        #region Public Static Fields

        /// <summary>
        /// The name of the key variable used to identify cases.
        /// </summary>
        /// <remarks>
        /// <para>The <b>DefaultKeyName</b> constant is 'Key'.</para>
        /// </remarks>
        public const string DefaultKeyName = "Key";

        #endregion
        #region Public Abstract Members

        /// <summary>
        /// Gets the number of missing values.
        /// </summary>
        /// <value>The number of missing values in the variable.</value>
        /// <remarks>
        /// <para>This property indicates how many entries in the variable have
        /// missing values.</para>
        /// </remarks>
        public abstract int CountMissing { get; }

        /// <summary>
        /// Gets the number of valid (non-missing) values.
        /// </summary>
        /// <value>The number of non-missing values in the variable.</value>
        /// <remarks>
        /// <para>This property indicates how many non-missing values are
        /// assigned in the entire variable, that is, the number of
        /// elements in the variable that are not equal to the <see
        /// cref="MissingValue"/> for the variable.</para>
        /// </remarks>
        public abstract int CountValid { get; }

        /// <summary>
        /// The length of the data source, which is used by other methods when
        /// ignoring filters.
        /// </summary>
        protected abstract int UnfilteredLength { get; }

        /// <summary>
        /// Clones the variable (deep copy).
        /// </summary>
        /// <returns>A new copy of the variable on which the method is called.
        /// </returns>
        /// <remarks>
        /// <para>The <b>Clone</b> creates a new <see cref="Variable"/>, which
        /// is a deep copy of the original one.  The methods implemented will
        /// be identical, but it can be modified independently of the original,
        /// and it is in no way a "linked" object.</para>
        /// </remarks>
        public abstract Variable Clone();

        /// <summary>
        /// Create a new view on this variable.
        /// </summary>
        /// <param name="filter">Determines which elements in the source
        /// variable to retain.  Must have a length equal to that of the
        /// source variable, see <see cref="Length"/>.</param>
        /// <returns>A new <see cref="Variable"/> which has the same values as
        /// specified by the filter, or a copy of the original variable if
        /// <paramref name="filter"/> is null.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="filter"/> is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="filter"/> has an incorrect length.
        /// </exception>
        public abstract Variable CreateView(Filter filter);

        /// <summary>
        /// Gets the value of this <see cref="Variable"/> at the given index,
        /// ignoring filters.
        /// </summary>
        /// <param name="index">The index, which is between 0 and <see
        /// cref="Length"/> - 1.</param>
        /// <returns>The value at the given index.</returns>
        /// <remarks/>
        public abstract object GetValueUnfiltered(int index);

        /// <summary>
        /// Sets the value of this <see cref="Variable"/> at the given index
        /// and ignoring filters.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <param name="index">The index, which is between 0 and <see
        /// cref="Length"/> - 1.</param>
        /// <exception cref="InvalidCastException">
        /// <param name="value"/> is not of the expected type.
        /// </exception>
        public abstract void SetValueUnfiltered(object value, int index);

        /// <summary>
        /// Converts a variable to a categorical variable.
        /// </summary>
        /// <returns>A new <see cref="CategoricalVariable"/>, with the same
        /// values as this variable.</returns>
        /// <remarks/>
        public abstract CategoricalVariable ToCategoricalVariable();

        /// <summary>
        /// Enumerator that enumerates over the, possibly filtered, values.
        /// </summary>
        /// <returns>The <see cref="IEnumerator"/>.</returns>
        public abstract IEnumerator GetEnumerator();

        /// <summary>
        /// Gets or sets the value that represents a missing value.
        /// </summary>
        /// <value>The value used to mark missing entries.</value>
        public abstract object MissingValue { get; set; }

        /// <summary>
        /// Gets a value indicating whether the value at the given index is
        /// missing.
        /// </summary>
        /// <param name="index">The index, which is between 0 and <see
        /// cref="Length"/> - 1.</param>
        /// <returns>True if the value is missing, otherwise false.</returns>
        public abstract bool IsMissing(int index);

        /// <summary>
        /// Removes all values from the variable.
        /// </summary>
        public abstract void Clear();

        /// <summary>
        /// Inserts a value at the given index.
        /// </summary>
        /// <param name="index">The index at which to insert.</param>
        /// <param name="value">The value to insert.</param>
        public abstract void Insert(int index, object value);

        /// <summary>
        /// Removes the value at the given index.
        /// </summary>
        /// <param name="index">The index of the value to remove.</param>
        public abstract void RemoveAt(int index);

        #endregion
        #region Internal Methods
        /// <summary>
        /// Sets the collection in which this variable is contained.
        /// </summary>
        /// <param name="collection">The collection in which this variable is
        /// contained.</param>
        /// <exception cref="InvalidOperationException">
        /// This variable is already contained in another collection.
        /// </exception>
        internal void SetCollection(VariableCollection collection)
        {
            // A variable may belong to only one collection. Detaching it first through
            // ClearCollection is required before adding it to another.
            if (this.collection != null)
            {
                ThrowException.InvalidOperation(Resources.GetString(
                                                    "varOneCollection"));
            }

            // The collection is stored before its filter is read on the next line. Assigning
            // Filter needs CanAddRemove to be true, which holds because canAddRemove is cleared
            // only afterwards.
            this.collection = collection;

            // This copies the filter reference from the collection.
            Filter = this.collection.Filter;

            // From here on, direct filter and sort changes throw until ClearCollection or
            // BeginAddRemove enables them again.
            canAddRemove = false;
        }

        /// <summary>
        /// Clears references that make it impossible to serialize.
        /// </summary>
        internal void ClearCollection()
        {
            // The collection field is not serialized. Dropping it also allows the variable to join
            // another collection.
            collection = null;
            canAddRemove = true;
        }
        #endregion
        #region Internal Properties
        /// <summary>
        /// Gets or sets a value indicating whether removal of cases from the
        /// variable is allowed, or if the variable is in a collection.
        /// </summary>
        internal bool CanAddRemove
        {
            get
            {
                return canAddRemove;
            }
        }

        /// <summary>
        /// Begins the add remove mode.
        /// </summary>
        internal void BeginAddRemove()
        {
            // This lets collection code change the filter or sort of a member variable
            // temporarily. It must be paired with EndAddRemove.
            canAddRemove = true;
        }

        /// <summary>
        /// Ends the add remove mode.
        /// </summary>
        internal void EndAddRemove()
        {
            canAddRemove = false;
        }

        /// <summary>
        /// Creates a new <see cref="InvalidOperationException"/> to be thrown
        /// when attempting to add cases to a variable in a collection.
        /// </summary>
        /// <returns>The new <see cref="InvalidOperationException"/>.</returns>
        internal static InvalidOperationException NotWhenInCollectionException()
        {
            return new InvalidOperationException(Resources.GetString(
                                                     "varNotInCollection"));
        }
        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="Variable"/> with the given name.
        /// </summary>
        /// <param name="name">The name of the variable.</param>
        protected Variable(string name)
        {
            // The license is verified before any state is set, so a failed check leaves no partly
            // built variable.
            License.Verify();
            // A new variable starts outside any collection, with add and remove allowed.
            ClearCollection();
            this.name = name;
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Called when cases are added to or removed from the variable.  Other
        /// changes to the source data will not cause this method to be
        /// called.  Override this if there are memory calculations stored in
        /// the class (for example for speedier retrieval of statistical
        /// properties), and recalculate these calculations in the override.
        /// </summary>
        protected virtual void ResetCalculations()
        {
            // Derived overrides should call this base method so that the sort index is rebuilt
            // after cases change.
            sortStatus = SortStatus.Unsorted;
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets or sets the name of the variable.
        /// </summary>
        /// <value>The name of the variable, as displayed when this variable is
        /// used in a frame.</value>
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

        /// <summary>
        /// Gets or sets the description of the variable.
        /// </summary>
        /// <value>The description of the variable.
        /// </value>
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

        /// <summary>
        /// Gets the collection containing this variable.
        /// </summary>
        /// <value>The <see cref="VariableCollection"/> instance which contains
        /// this variable, or null if it is not contained in a collection.
        /// </value>
        public VariableCollection VariableCollection
        {
            get
            {
                return collection;
            }
        }

        /// <summary>
        /// Gets or sets the current <see cref="Aggregator"/> used for
        /// aggregating this variable.
        /// </summary>
        /// <value>
        /// <para>The current <see cref="Aggregator"/>.</para>
        /// </value>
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

        /// <summary>
        /// Gets or sets the <see cref="Filter"/> used in this <see
        /// cref="Variable"/>.
        /// </summary>
        public Filter Filter
        {
            get
            {
                return filter;
            }
            set
            {
                // Filters are shared by the variables of a collection, so changing a variable's
                // filter directly is refused while it is in one.
                if (!CanAddRemove)
                {
                    throw NotWhenInCollectionException();
                }

                // Clearing the filter keeps any full sort still in effect, so the values stay in
                // sorted order without the user selection.
                if (value == null)
                {
                    if (dataFilter == null)
                    {
                        return;
                    }
                    else
                    {
                        dataFilter = null;
                        if (sortStatus == SortStatus.FullySorted)
                        {
                            filter = sortFilter;
                        }
                        else
                        {
                            filter = null;
                        }
                        // Cached calculations depend on which cases are visible. Derived classes
                        // recalculate here, and the sort status becomes Unsorted.
                        ResetCalculations();
                        return;
                    }
                }
                else if (value.Length != UnfilteredLength)
                {
                    throw new ArgumentException(Resources.GetString(
                                                    "filterSameLength"));
                }

                dataFilter = value;
                if (sortFilter != null)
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

        /// <summary>
        /// Gets or sets the <see cref="SortOrder"/>.
        /// </summary>
        public SortOrder SortOrder
        {
            get
            {
                return sortOrder;
            }
            set
            {
                if (!CanAddRemove)
                {
                    throw NotWhenInCollectionException();
                }

                // Setting the same order again is a no-op and keeps the current sort status.
                if (value == sortOrder)
                {
                    return;
                }
                else if (value == SortOrder.None)
                {
                    // Going back to None discards the sort index without touching the data filter.
                    // The combined filter is left as it stands.
                    sortFilter = null;
                    sortOrder = value;
                    sortStatus = SortStatus.Unsorted;
                    return;
                }

                // Sortability is checked only after the None and no-change cases, so clearing or
                // re-setting the order never throws on a variable that cannot be sorted.
                if (!IsSortable)
                {
                    ThrowException.InvalidOperation(Resources.GetString(
                                                        "varNotSortable"));
                }

                // Changing between two real sort orders keeps the existing sort index: a fully
                // sorted index becomes reverse sorted and the reverse becomes fully sorted again,
                // so the next Sort only reverses the index array instead of sorting again.
                if (sortOrder != SortOrder.None)
                {
                    if (sortStatus == SortStatus.FullySorted)
                    {
                        sortStatus = SortStatus.ReverseSorted;
                    }
                    else if (sortStatus == SortStatus.ReverseSorted)
                    {
                        sortStatus = SortStatus.FullySorted;
                    }
                    else
                    {
                        sortStatus = SortStatus.Unsorted;
                    }
                }
                sortOrder = value;

                // With no usable sort index left, the stale one is dropped so that Sort rebuilds
                // it from scratch.
                if (sortStatus == SortStatus.Unsorted)
                {
                    sortFilter = null;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not the variable is currently
        /// sorted.
        /// </summary>
        /// <value>True if this variable is sorted, otherwise false.</value>
        public bool IsSorted
        {
            get
            {
                return sortStatus == SortStatus.FullySorted;
            }
        }

        /// <summary>
        /// Sorts this variable using the current values set in the <see
        /// cref="SortOrder"/> property.
        /// </summary>
        /// <remarks>
        /// <para>If you set <see cref="SortOrder"/> to <see
        /// cref="SortOrder"/><b>.None</b>, this variable will revert to
        /// its unsorted status.  Setting it to <see
        /// cref="SortOrder"/><b>.Ascending</b>, will cause the <b>Sort</b>
        /// method to sort the variable values in ascending order.  Setting it
        /// to <see cref="SortOrder"/><b>.Descending</b>, will cause the
        /// <b>Sort</b> method to sort the variable values in descending
        /// order.</para>
        /// </remarks>
        public void Sort()
        {
            // Sorting changes the effective filter, so it is refused while the variable belongs to
            // a collection, where filters are shared.
            if (!CanAddRemove)
            {
                throw NotWhenInCollectionException();
            }

            // Calling Sort with no order chosen defaults to ascending.
            if (sortOrder == SortOrder.None)
            {
                sortOrder = SortOrder.Ascending;
            }

            switch (sortStatus)
            {
                case SortStatus.FullySorted:
                    // Data is already soted the correct way.
                    return;

                // Reversing the index array in place turns a reverse sorted index into the
                // requested order without comparing any values. It assumes sortFilter is non-null
                // whenever the status is ReverseSorted.
                case SortStatus.ReverseSorted:
                    // If we have a filter, it must be the sorted filter.
                    Array.Reverse(sortFilter.Indexes);
                    sortStatus = SortStatus.FullySorted;
                    // The effective filter is rebuilt from the fresh sort index. If a user filter
                    // exists, the sort index is combined with it so that both the ordering and the
                    // selection apply.
                    if (dataFilter == null)
                    {
                        filter = sortFilter;
                    }
                    else
                    {
                        filter = dataFilter.ApplySort(sortFilter);
                    }
                    return;

                default:
                    // The sort runs over every unfiltered position, so the sort index covers the
                    // whole data source whatever the user filter is. For example, with 4 values
                    // the starting permutation is 0,1,2,3 and Array.Sort reorders it by comparing
                    // the values at those positions.
                    int len = UnfilteredLength;
                    int[] indexes = new int[len];
                    for (int i = 0; i < indexes.Length; i++)
                    {
                        indexes[i] = i;
                    }
                    // The comparer calls Compare on this variable. The base Compare throws, so
                    // only derived variables that override it can be sorted.
                    Array.Sort(indexes, new VariableComparer(this, sortOrder));
                    sortFilter = new Filter(len, len, indexes, true);
                    sortStatus = SortStatus.FullySorted;
                    if (dataFilter == null)
                    {
                        filter = sortFilter;
                    }
                    else
                    {
                        filter = dataFilter.ApplySort(sortFilter);
                    }
                    return;
            }
        }

        /// <summary>
        /// Sorts this variable using the given <see cref="SortOrder"/>.
        /// </summary>
        /// <param name="sortOrder">The sort order to use.</param>
        /// <remarks>
        /// <para>This operation is equivalent to:
        /// <code>SortOrder = sortOrder; Sort();</code>
        /// </para>
        /// <para>If you set <see cref="SortOrder"/> to <see
        /// cref="SortOrder"/><b>.None</b>, this variable will revert to
        /// its unsorted status.  Setting it to <see
        /// cref="SortOrder"/><b>.Ascending</b>, will cause the <b>Sort</b>
        /// method to sort the variable values in ascending order.  Setting it
        /// to <see cref="SortOrder"/><b>.Descending</b>, will cause the
        /// <b>Sort</b> method to sort the variable values in descending
        /// order.</para>
        /// </remarks>
        public void Sort(SortOrder sortOrder)
        {
            SortOrder = sortOrder;
            Sort();
        }

        /// <summary>
        /// Aggregates the variable data as defined by the indexes and the
        /// current aggregator.
        /// </summary>
        /// <param name="indexes">Indexes to aggregate data from.</param>
        /// <returns>The new aggregated variable.</returns>
        /// <remarks/>
        public Variable Aggregate(int[] indexes)
        {
            return Aggregate(indexes, Aggregator);
        }

        /// <summary>
        /// Aggregates the variable data as defined by the indexes and the
        /// given aggregator.
        /// </summary>
        /// <param name="indexes">Indexes to aggregate data from.</param>
        /// <param name="aggregator"><see cref="Aggregator"/> to handle
        /// aggregation.</param>
        /// <returns>The new aggregated variable.</returns>
        /// <remarks/>
        public Variable Aggregate(int[] indexes, Aggregator aggregator)
        {
            if (indexes == null)
            {
                ThrowException.ArgumentNull("indexes");
            }

            if (aggregator == null)
            {
                ThrowException.ArgumentNull("aggregator");
            }

            return aggregator.Apply(this, indexes);
        }

        /// <summary>
        /// Reverses the order of the data in the variable.
        /// </summary>
        public void Reverse()
        {
            // Without a filter, a reversing filter over the current Length is created. Otherwise
            // the existing filter is reversed, so the selection is kept and only its order flips.
            if (Filter == null)
            {
                Filter = Filter.Reverse(Length);
            }
            else
            {
                Filter = Filter.GetReverse();
            }
        }
        #endregion
        #region Public Derived Methods

        /// <summary>
        /// The number of data elements of the variable, possibly filtered.
        /// </summary>
        /// <value>The number of elements, filtered or not.</value>
        public int Length
        {
            get
            {
                // Length is the number of visible cases. Without a filter it equals the raw data
                // length.
                if (filter == null)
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
        /// Creates a subset (a clone) of this variable.
        /// </summary>
        /// <param name="startIndex">Inclusive starting index.</param>
        /// <param name="endIndex">Inclusive ending index.</param>
        /// <returns>A clone of the current variable limited to the range
        /// described.</returns>
        /// <remarks>
        /// <para>Returned data is 0-based regardless of the returned index.
        /// </para>
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="startIndex"/> is a negative number or
        /// <paramref name="startIndex"/> is greater than Length.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="endIndex"/> is a negative number or
        /// <paramref name="endIndex"/> is greater than Length.
        /// </exception>
        public Variable CreateSubset(int startIndex, int endIndex)
        {
            // The bound is Length inclusive, so a start equal to Length is accepted here.
            if (startIndex < 0 || startIndex > Length)
            {
                ThrowException.ArgumentOutOfRange("startIndex");
            }

            if (endIndex < 0 || endIndex > Length)
            {
                ThrowException.ArgumentOutOfRange("endIndex");
            }

            // endIndex is inclusive here, so one is added before building the range filter. For
            // example, start 2 and end 4 select the three cases 2, 3 and 4.
            return CreateSubset(new Filter(Length, startIndex, endIndex + 1));
        }

        /// <summary>
        /// Creates a clone of the current variable.
        /// </summary>
        /// <param name="filter">Filter to use when creating the object.</param>
        /// <returns>A clone of the current variable utilizing the given filter
        /// for indexing values.</returns>
        /// <remarks/>
        public Variable CreateSubset(Filter filter)
        {
            // The view is cloned so that the subset holds its own copy of the data and no longer
            // follows later changes to this variable.
            return CreateView(filter).Clone();
        }

        /// <summary>
        /// Creates a view of this variable.
        /// </summary>
        /// <param name="startIndex">Inclusive starting index.</param>
        /// <param name="endIndex">Inclusive ending index.</param>
        /// <returns>A view of the current variable limited to the range
        /// described.</returns>
        /// <remarks>
        /// <para>Data is still accessed using the indexer.</para>
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="startIndex"/> is a negative number or
        /// <paramref name="startIndex"/> is greater than Length.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="endIndex"/> is a negative number or
        /// <paramref name="endIndex"/> is greater than Length.
        /// </exception>
        public Variable CreateView(int startIndex, int endIndex)
        {
            if (startIndex < 0 || startIndex > Length)
            {
                ThrowException.ArgumentOutOfRange("startIndex");
            }

            if (endIndex < 0 || endIndex > Length)
            {
                ThrowException.ArgumentOutOfRange("endIndex");
            }

            // endIndex is inclusive here, so one is added, as in CreateSubset.
            return CreateView(new Filter(Length, startIndex, endIndex + 1));
        }

        /// <summary>
        /// Gets the value of this <see cref="Variable"/> at the given index.
        /// </summary>
        /// <param name="index">The index, which is between 0 and <see
        /// cref="Length"/> - 1.</param>
        /// <returns>The value at the given index.</returns>
        /// <remarks>
        /// <para>The <b>GetValue</b> method gets the value of this <see
        /// cref="Variable"/> as though it were an array.  It is virtually
        /// identical to accessing the indexer, except that return type is
        /// explicitly typed as an <see cref="object"/>.</para>
        /// </remarks>
        public object GetValue(int index)
        {
            // A visible index is mapped through the filter to its position in the raw data. For
            // example, if the filter's indexes are 5,2,7, index 1 reads raw position 2.
            if (Filter != null)
            {
                index = Filter[index];
            }
            return GetValueUnfiltered(index);
        }

        /// <summary>
        /// Sets the value of this <see cref="Variable"/> at the given index.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <param name="index">The index, which is between 0 and <see
        /// cref="Length"/> - 1.</param>
        /// <remarks>
        /// <para>The <b>SetValue</b> method sets the value of this <see
        /// cref="Variable"/> as though it were an array.  It is virtually
        /// identical to accessing the indexer, and providing a value.</para>
        /// </remarks>
        public void SetValue(object value, int index)
        {
            // Writes are mapped the same way as reads, so setting index i changes the raw value
            // that GetValue(i) returns.
            if (Filter != null)
            {
                index = Filter[index];
            }
            SetValueUnfiltered(value, index);
        }

        /// <summary>
        /// Provides an array of boxed values.
        /// </summary>
        /// <returns>An array of <see cref="object"/> values containing data
        /// from this <see cref="Variable"/>.</returns>
        /// <remarks>
        /// <para>All data is gathered from the <b>Variable</b>, copies are
        /// created, and then returned. Any changes to the array will not be
        /// noticed by the <b>Variable</b> object and changes to the
        /// <b>Variable</b> will not be reflected in the returned array.
        /// </para>
        /// </remarks>
        public virtual Array ToArray()
        {
            // The array is sized to the filtered Length and filled in filter order.
            object[] result = new object[Length];
            for (int index = 0; index < Length; index++)
            {
                result[index] = GetValue(index);
            }
            return result;
        }

        /// <summary>
        /// Returns a <see cref="String"/> that represents the object.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents the object.
        /// </returns>
        public override string ToString()
        {
            return name;
        }
        #endregion
        #region Public Derived Methods: Implementations
        /// <summary>
        /// Compares the values at two indexes.
        /// </summary>
        /// <param name="x">The first.</param>
        /// <param name="y">The second.</param>
        /// <returns>The result of the comparison.</returns>
        /// <remarks/>
        public virtual int Compare(int x, int y)
        {
            // The base class cannot compare values. Sortable derived variables must override both
            // this method and IsSortable.
            ThrowException.InvalidOperation();
            return 0;
        }

        /// <summary>
        /// Gets whether this variable can be sorted.
        /// </summary>
        /// <value><b>True</b> if the variable can be sorted, otherwise
        /// <b>false</b>.</value>
        /// <remarks/>
        public virtual bool IsSortable
        {
            get
            {
                return false;
            }
        }

        #region IList Members

        bool IList.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        object IList.this[int index]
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

        /// <summary>
        /// Value-based IList operations are not supported. Cases are changed only through Insert,
        /// RemoveAt and Clear in derived classes.
        /// </summary>
        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        bool IList.Contains(object value)
        {
            throw new NotSupportedException();
        }

        int IList.IndexOf(object value)
        {
            throw new NotSupportedException();
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        #endregion
        #region ICollection Members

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

        int ICollection.Count
        {
            get
            {
                return Length;
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            if (array == null)
            {
                ThrowException.ArgumentNull("array");
            }
            if (index < 0)
            {
                ThrowException.ArgumentOutOfRange("index");
            }
            // The check covers the visible cases only. For example, 5 cases copied at index 3 need
            // an array with at least 8 elements.
            if (index + Length > array.Length)
            {
                throw new ArgumentException(Resources.GetString("cpyNoSpace"));
            }

            for (int i = 0; i < Length; i++)
            {
                array.SetValue(GetValue(i), index + i);
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                // No synchronization object is offered, and IsSynchronized reports false.
                throw new NotSupportedException();
            }
        }

        #endregion

        #endregion

        private class VariableComparer : Comparer<int>
        {
            private Variable variable;
            private SortOrder sortOrder;

            public VariableComparer(Variable variable, SortOrder sortOrder)
            {
                this.variable = variable;
                this.sortOrder = sortOrder;
            }

            public override int Compare(int x, int y)
            {
                // Descending order negates the ascending comparison, so ties stay as ties either
                // way.
                int cmp = variable.Compare(x, y);
                if (sortOrder == SortOrder.Descending)
                {
                    cmp = -cmp;
                }
                return cmp;
            }
        }
    }
}
