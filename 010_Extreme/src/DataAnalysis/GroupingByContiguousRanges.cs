/*
 * Groups runs of consecutive positions, as built by Partition, VariablePartition and Resample.
 * startAndEnd holds the boundaries, one more than the number of groups, and group k is positions
 * startAndEnd[k] through startAndEnd[k+1]-1. Two equal neighbouring boundaries give an empty
 * group. No position array is stored, so aggregation passes each range's ends directly to the
 * aggregator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.DataAnalysis
{
    partial class Grouping
    {
        internal class GroupingByContiguousRanges : GroupingByIndex
        {
            int[] startAndEnd;

            public GroupingByContiguousRanges(IIndex keys, int[] startAndEnd)
                : base(keys)
            {
                this.startAndEnd = startAndEnd;
            }

            public override IEnumerable<int> GetIndexes(int index)
            {
                // Example: Partition(10, 4) yields the boundaries [0,4,8,10], so group 2
                // enumerates positions 8 and 9.
                return Enumerable.Range(startAndEnd[index], startAndEnd[index + 1] - startAndEnd[index]);
            }

            public override Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator,
                Vector<U> result)
            {
                int n = Count;
                Grouping.InitializeResult(Index, n, aggregator.EmptyGroupsHaveValue, ref result);

                for (int i = 0; i < n; i++)
                {
                    U newValue;
                    // TryAggregate takes an inclusive last position, hence the -1. An empty range
                    // reaches the aggregator with its last position one below its first.
                    if (aggregator.TryAggregate(values, startAndEnd[i], startAndEnd[i + 1]-1, out newValue))
                    {
                        result.SetValue(newValue, i);
                    }
                    else
                    {
                        result.SetMissing(i);
                    }
                }
                return result;
            }

            public override Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2, Aggregator2<T, U> aggregator,
                Vector<U> result)
            {
                int n = Count;
                Grouping.InitializeResult(Index, n, aggregator.EmptyGroupsHaveValue, ref result);

                for (int i = 0; i < n; i++)
                {
                    U newValue;
                    // Both vectors get the same inclusive range, so their positions must
                    // correspond.
                    if (aggregator.TryAggregate(values1, values2, startAndEnd[i], startAndEnd[i + 1]-1, out newValue))
                    {
                        result.SetValue(newValue, i);
                    }
                    else
                    {
                        result.SetMissing(i);
                    }
                }
                return result;
            }
        }
    }
}
