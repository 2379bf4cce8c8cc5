/*
 * Groups elements whose positions are stored group by group in one shared array, the form
 * ByQuantile builds from a sort permutation. groupIndexes lists positions so that each group's
 * members sit next to each other. startAndEnd holds one more entry than there are groups, so group
 * k is entries startAndEnd[k] through startAndEnd[k+1]-1 of groupIndexes. Both aggregation
 * overloads walk the groups in key order and hand the aggregator a view of each slice together
 * with its length, writing either a value or a missing marker into the result slot for that group.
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
        internal class GroupingByContiguousIndexes : GroupingByIndex
        {
            int[] groupIndexes;
            int[] startAndEnd;

            internal GroupingByContiguousIndexes(IIndex keys, int[] groupIndexes, int[] startAndEnd)
                : base(keys)
            {
                this.groupIndexes = groupIndexes;
                this.startAndEnd = startAndEnd;
            }

            public override IEnumerable<int> GetIndexes(int index)
            {
                // Example: with groupIndexes [1,3,2,0] and startAndEnd [0,2,4], group 1 has size 2
                // and yields positions 2 and 0. The view starts at offset 2, and ToArray copies
                // only size entries, so the next group's positions are not included.
                int size = startAndEnd[index + 1] - startAndEnd[index];
                Array1D<int> indexView = new Array1D<int>(groupIndexes, startAndEnd[index]);
                return indexView.ToArray(size);
            }

            public override Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator, 
                Vector<U> result)
            {
                int n = Count;
                // InitializeResult creates a result only when none is passed in. It makes a plain
                // vector when empty groups have a value or the element type can represent missing
                // values, and a categorical vector otherwise. In either case it sets the
                // grouping's keys as the result's index.
                Grouping.InitializeResult(Index, n, aggregator.EmptyGroupsHaveValue, ref result);

                for (int i = 0; i < n; i++)
                {
                    int groupLength = startAndEnd[i + 1] - startAndEnd[i];
                    Array1D<int> indexes = new Array1D<int>(groupIndexes, startAndEnd[i]);
                    U newValue;
                    // The view and groupLength together bound the slice. A false return marks the
                    // slot missing, so a result vector that is passed in keeps no earlier value in
                    // that slot.
                    if (aggregator.TryAggregate(values, indexes, groupLength, out newValue))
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
                    int groupLength = startAndEnd[i + 1] - startAndEnd[i];
                    Array1D<int> indexes = new Array1D<int>(groupIndexes, startAndEnd[i]);
                    U newValue;
                    // Both vectors are read through the same view of positions, so they must be
                    // aligned element for element.
                    if (aggregator.TryAggregate(values1, values2, indexes, groupLength, out newValue))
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
