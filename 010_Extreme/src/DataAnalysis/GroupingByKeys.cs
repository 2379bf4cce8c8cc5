/*
 * Groups elements by a per-element group number, the form ByValue produces: groupKeys[i] is the
 * position, in the key index, of the group that element i belongs to. Aggregation either hands
 * groupKeys to the aggregator in a single call or, when the aggregator cannot aggregate directly,
 * processes the groups one at a time.
 */
using System;
using System.Collections.Generic;
using Extreme.Collections;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis
{
    partial class Grouping
    {
        internal partial class GroupingByKeys : GroupingByIndex
        {
            /// <summary>
            /// Holds one entry per element. Each entry must be a valid group position below Count,
            /// because it selects a result slot.
            /// </summary>
            int[] groupKeys;
                        
            public GroupingByKeys(IIndex index, int[] groupKeys): base(index)
            {
                this.groupKeys = groupKeys;
            }


            public override Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator, 
                Vector<U> result)
            {
                int n = base.Count;
                InitializeResult(Index, n, aggregator.EmptyGroupsHaveValue, ref result);
                // An aggregator without direct aggregation gets each group's positions instead.
                if (!aggregator.SupportsDirectAggregation)
                    return AggregateByGroup(result, (indexes, length) => { U value; bool ok = aggregator.TryAggregate(values, indexes, length, out value); return (ok, value); });
                // On the direct path, the aggregator receives groupKeys and routes each element to
                // its group's result slot in one call.
                return aggregator.AggregateInto(values, groupKeys, result);

            }

            public override Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2, Aggregator2<T, U> aggregator, 
                Vector<U> result)
            {
                int n = base.Count;
                InitializeResult(Index, n, aggregator.EmptyGroupsHaveValue, ref result);
                // Same split as the single-vector overload, with both vectors read at the same
                // positions.
                if (!aggregator.SupportsDirectAggregation)
                    return AggregateByGroup(result, (indexes, length) => { U value; bool ok = aggregator.TryAggregate(values1, values2, indexes, length, out value); return (ok, value); });
                return aggregator.AggregateInto(values1, values2, groupKeys, result);

            }


            public override IEnumerable<int> GetIndexes(int index)
            {
                // Every element is scanned for each group requested, so positions come out in
                // ascending order. Example: with groupKeys [0,1,0], group 0 yields 0 and 2.
                for (int i = 0; i < groupKeys.Length; i++)
                {
                    if (groupKeys[i] == index)
                    {
                        yield return i;
                    }
                }

            }

        }
    }
}
