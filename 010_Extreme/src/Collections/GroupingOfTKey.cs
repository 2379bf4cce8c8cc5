using System;
using System.Collections.Generic;
using Extreme.Mathematics.Generic;

namespace Extreme.Collections
{
    /// <summary>
    /// Represents a grouping of elements of a data frame that was 
    /// performed by the <see cref="DataFrame.GroupByRows"/> or
    /// <see cref="DataFrame.GroupByColumns"/> methods.
    /// </summary>
    /// <typeparam name="TKey">The type of the elements that describe the
    /// value on which the grouping is based.</typeparam>
    public abstract class Grouping<TKey> : IGrouping
    {
        /// <summary>
        /// Holds one key per group, so its length is the group count. It is shared through both the
        /// typed Index property and the untyped IGrouping.Index.
        /// </summary>
        Index<TKey> index;
        
        /// <summary>
        /// Gets the sequence of index positions that 
        /// belongs to a specific group.
        /// </summary>
        /// <param name="index">The index position within the 
        /// grouping.</param>
        /// <returns>The sequence of positions in the data frame that
        /// form a part of the group.</returns>
        public abstract IEnumerable<int> GetIndexes(int index);

        /// <summary>
        /// Aggregates a vector of values using the given aggregator function.
        /// </summary>
        /// <typeparam name="T">The type of the values being aggregated.</typeparam>
        /// <typeparam name="U">The type of the result of the aggregation.</typeparam>
        /// <param name="values">The vector of values to be aggregated.</param>
        /// <param name="aggregator">The <see cref="Aggregator{T,U}"/> function
        /// thjat is used for the aggregation of <paramref name="values"/>.</param>
        /// <param name="result">An existing vector into which the results of the 
        /// aggregations are to be stored.</param>
        /// <returns>A <see cref="Vector{U}"/> value containing the aggregated
        /// result.</returns>
        /// <remarks>The number of elements in <paramref name="values"/> must
        /// be equal to the total number of elements in the grouping. The number
        /// of elements in <paramref name="result"/> must be equal to the number
        /// of groups in the grouping.</remarks>
        public abstract Vector<U> AggregateInto<T, U>(Vector<T> values,
            Aggregator<T, U> aggregator, Vector<U> result);

        /// <summary>
        /// Aggregates pairs of vectors of values using the given aggregator
        /// function.
        /// </summary>
        /// <typeparam name="T">The type of the values being aggregated.</typeparam>
        /// <typeparam name="U">The type of the result of the aggregation.</typeparam>
        /// <param name="values1">The first vector of values to be aggregated.</param>
        /// <param name="values2">The second vector of values to be aggregated.</param>
        /// <param name="aggregator">The <see cref="Aggregator2{T,U}"/> function
        /// that is to be used for the aggregation.</param>
        /// <param name="result">An existing <see cref="Vector{U}"/> instance 
        /// into which the results of the aggregations are to be stored.</param>
        /// <returns>A <see cref="Vector{U}"/> value containing the aggregated
        /// result.</returns>
        /// <remarks>The number of elements in <paramref name="values1"/> and 
        /// <paramref name="values2"/> must
        /// be equal to the total number of elements in the grouping. The number
        /// of elements in <paramref name="result"/> must be equal to the number
        /// of groups in the grouping.</remarks>
        public abstract Vector<U> AggregateInto<T, U>(
            Vector<T> values1, Vector<T> values2, Aggregator2<T, U> aggregator,
            Vector<U> result);

        /// <summary>
        /// Initializes a new instance of the <see cref="Grouping{TKey}"/> 
        /// class with the given index.
        /// </summary>
        /// <param name="index">The index of the grouping.</param>
        protected Grouping(Index<TKey> index)
        {
            // The index is stored as given with no null check, so Count and Index fail later if it
            // is null rather than here.
            this.index = index;
        }

        /// <summary>
        /// Explicit implementation so callers working through IGrouping see the same index object
        /// without needing the key type.
        /// </summary>
        IIndex IGrouping.Index
        {
            get
            {
                // Returns the same field as the public Index property, so a later internal
                // reassignment is visible through both views.
                return index;
            }
        }

        /// <summary>
        /// Gets the index of the grouping.
        /// </summary>
        /// <remarks>The value returned by this property consequently has the same
        /// number of elements as the value of the <see cref="Count"/> property,
        /// i.e. the number of groups in the grouping.</remarks>
        public Index<TKey> Index
        {
            // Returns the stored index itself, not a copy.
            get { return index; }
            // Internal setter lets code in this assembly replace the group keys after
            // construction. The new index should keep the same length as the number of groups, or
            // Count will no longer match the groups.
            internal set { index = value; }
        }

        /// <summary>
        /// Gets the number of groups in the grouping.
        /// </summary>
        public int Count
        {
            get
            {
                // Group count is read from the index each time, so it always follows the current
                // index, including after the internal setter runs. An empty index gives zero
                // groups.
                return index.Length;
            }
        }
    }
}
