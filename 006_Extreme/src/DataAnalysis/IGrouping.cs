/*
 * Describes values split into groups: an Index, a Count, the positions in one group, aggregation
 * of one or two vectors into a result vector, per-group counts and a typed view through As.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Collections;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Interface implemented by classes that are used to specify grouping.
    /// </summary>
    public interface IGrouping
    {
        IIndex Index { get; }

        int Count { get; }

        IEnumerable<int> GetIndexes(int index);

        Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator, Vector<U> result);
        /// <summary>
        /// The two-variable overload takes values1 and values2 with the same element type T for one
        /// Aggregator2.
        /// </summary>
        Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2, Aggregator2<T, U> aggregator, Vector<U> result);
        Vector<double> GetCounts();
        Grouping<K> As<K>();
    }
}
