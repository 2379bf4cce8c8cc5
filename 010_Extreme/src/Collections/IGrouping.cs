/*
 * Declares how observations split into groups: the group index and count, the row positions in
 * each group, and per-group aggregation of one or two typed vectors.
 */
using System.Collections.Generic;
using Extreme.Mathematics.Generic;

namespace Extreme.Collections
{
    /// <summary>
    /// Represents a division of observations into groups.
    /// </summary>
    public interface IGrouping
    {
        IIndex Index { get; }
        int Count { get; }
        IEnumerable<int> GetIndexes(int index);
        Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator, Vector<U> result);
        Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2, Aggregator2<T, U> aggregator, Vector<U> result);
    }
}
