/*
 * Computes expanding-window aggregates, where the group at position i holds every element from 0
 * through i, so element i of the result summarizes the prefix ending at i. AggregateInto first
 * prepares the result vector through Grouping.InitializeResult, then takes one of three routes: a
 * running accumulator fed one element per step, the same with missing values skipped, or, when the
 * aggregator offers no accumulator, a separate TryAggregate call over each prefix. The two-vector
 * overload follows the same routes, pairing the vectors element by element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis
{
    partial class Grouping
    {
        #region GroupingByExpandingWindow
        internal partial class ExpandingWindowGrouping : GroupingByIndex
        {
            public ExpandingWindowGrouping(IIndex index)
                : base(index)
            {
            }

            public override IEnumerable<int> GetIndexes(int index)
            {
                // Returns 0..index, which includes the element at index, as the aggregation
                // below does.
                return Enumerable.Range(0, index + 1);
            }

            /// <summary>
            /// One pass is enough when an accumulator is available, because consecutive prefixes
            /// differ by a single element: entries are only added, never removed.
            /// </summary>
            public override Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator, 
                Vector<U> result)
            {
                int n = Count;
                // Creates the result when it is null (dense if empty groups have a value or U has
                // a missing-value representation, categorical otherwise) and attaches this
                // grouping's index to it.
                Grouping.InitializeResult(Index, n, aggregator.EmptyGroupsHaveValue, ref result);
                IAccumulator<T, U> accumulator;
                if (aggregator.TryGetAccumulator(true, out accumulator))
                {
                    if (values.Attributes.CheckForMissingValues)
                    {
                        if (typeof(T) == typeof(double))
                        {
                            // Double inputs with missing values go to a dedicated routine; the
                            // casts hold because T was just checked to be double.
                            return this.ProcessExpandingWindowWithMissingValues<U>(values.Cast<double>(),
                                (IAccumulator<double, U>)accumulator, result);
                        }
                        else
                        {
                            for (int i = 0; i < n; i++)
                            {
                                // A missing element is skipped but the running state is kept, so
                                // values 1, missing, 3 under a sum give 1, 1, 4; positions before
                                // the first present value get a missing result.
                                if (!values.IsMissing(i))
                                {
                                    accumulator.Add(values.GetValue(i));
                                }

                                if (accumulator.HasValue)
                                {
                                    result.SetValue(accumulator.CurrentValue, i);
                                }
                                else
                                {
                                    result.SetMissing(i);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without missing values every prefix is written straight from
                        // CurrentValue, with no HasValue check.
                        for (int i = 0; i < n; i++)
                        {
                            accumulator.Add(values.GetValue(i));
                            result.SetValue(accumulator.CurrentValue, i);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < n; i++)
                    {
                        U newValue;
                        // Passes the prefix bounds 0 and i, so each prefix is aggregated afresh; a
                        // false return marks position i missing.
                        if (aggregator.TryAggregate(values, 0, i, out newValue))
                        {
                            result.SetValue(newValue, i);
                        }
                        else
                        {
                            result.SetMissing(i);
                        }
                    }
                }

                return result;
            }

            public override Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2, 
                Aggregator2<T, U> aggregator, Vector<U> result)
            {
                int n = Count;
                Grouping.InitializeResult(Index, n, aggregator.EmptyGroupsHaveValue, ref result);

                IAccumulator2<T, U> accumulator;
                // Same three routes as the single-vector overload, with each step consuming the
                // pair at position i of both vectors.
                if (aggregator.TryGetAccumulator(true, out accumulator))
                {
                    if (values1.Attributes.CheckForMissingValues ||
                        values2.Attributes.CheckForMissingValues)
                    {
                        if (typeof(T) == typeof(double))
                        {
                            return this.ProcessExpandingWindowWithMissingValues<U>(
                                values1.Cast<double>(), values2.Cast<double>(),
                                (IAccumulator2<double, U>)accumulator, result);
                        }
                        else
                        {
                            for (int i = 0; i < n; i++)
                            {
                                // A pair enters the accumulator only if both values are present; a
                                // gap in either vector drops the whole pair.
                                if (!values1.IsMissing(i) && !values2.IsMissing(i))
                                {
                                    accumulator.Add(values1.GetValue(i), values2.GetValue(i));
                                }

                                if (accumulator.HasValue)
                                {
                                    result.SetValue(accumulator.CurrentValue, i);
                                }
                                else
                                {
                                    result.SetMissing(i);
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < n; i++)
                        {
                            accumulator.Add(values1.GetValue(i), values2.GetValue(i));
                            result.SetValue(accumulator.CurrentValue, i);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < n; i++)
                    {
                        U newValue;
                        if (aggregator.TryAggregate(values1, values2, 0, i, out newValue))
                        {
                            result.SetValue(newValue, i);
                        }
                        else
                        {
                            result.SetMissing(i);
                        }
                    }
                }

                return result;
            }
        }
        #endregion
    }
}
