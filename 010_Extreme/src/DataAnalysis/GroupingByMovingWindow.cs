/*
 * Computes fixed-length moving-window aggregates, where window i covers size consecutive positions
 * and fills result slot i. When the aggregator supplies an accumulator, windows slide: the element
 * that enters is added and the one that leaves is removed, with a separate path when the vectors
 * check for missing values. Otherwise each window is aggregated from scratch over an explicit
 * position range. In the single-vector fallback, the offset, includePartialWindows and
 * minimumCount fields shape that range; the Window factory passes these settings in and turns a
 * negative offset into size - 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis
{
    partial class Grouping
    {
        #region GroupingByMovingWindow
        internal partial class MovingWindowGrouping : GroupingByIndex
        {
            /// <summary>
            /// Number of positions per window. GetIndexes yields size positions starting at the
            /// requested index.
            /// </summary>
            int size;
            /// <summary>
            /// In the single-vector fallback below, offset shifts each window backward, but only
            /// when includePartialWindows is set.
            /// </summary>
            int offset;
            bool includePartialWindows;
            /// <summary>
            /// In the single-vector fallback, a window with fewer positions than this gets a
            /// missing value without calling the aggregator.
            /// </summary>
            int minimumCount;

            public override IEnumerable<int> GetIndexes(int index)
            {
                return Enumerable.Range(index, size);
            }

            public override Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator, 
                Vector<U> result)
            {
                int n = Count;
                Grouping.InitializeResult(Index, n, aggregator.EmptyGroupsHaveValue, ref result);

                IAccumulator<T, U> accumulator;
                // With an accumulator, the work goes to the sliding helpers. CheckForMissingValues
                // chooses the helper that skips missing entries.
                if (aggregator.TryGetAccumulator(true, out accumulator))
                {
                    if (values.Attributes.CheckForMissingValues)
                    {
                        return ProcessMovingWindowWithMissingValues(values, accumulator, result);
                    }
                    else
                    {
                        return ProcessMovingWindow(values, accumulator, result);
                    }
                }
                else
                {
                    // Worked example for size 3 and offset 2. With partial windows, startShift is
                    // -2 and endShift is 1: i = 0 covers 0..0, i = 1 covers 0..1 and i = 2 covers
                    // 0..2, so every window ends at i. Without partial windows, startShift is 0
                    // and window i covers i..i+2, clipped at the end of values.
                    int startShift = includePartialWindows ? -offset : 0;
                    int endShift = startShift + size;

                    for (int i = 0; i < n; i++)
                    {
                        U value;
                        int firstIndex = Math.Max(startShift + i, 0);
                        int lastIndex = Math.Min(endShift + i, values.Length) - 1;
                        int length = lastIndex - firstIndex + 1;

                        // With minimumCount 2 and the partial windows above, slot 0 holds a single
                        // position and is marked missing.
                        if (length >= minimumCount)
                        {
                            if (aggregator.TryAggregate(values, firstIndex, lastIndex, out value))
                            {
                                result.SetValue(value, i);
                            }
                            else
                            {
                                result.SetMissing(i);
                            }
                        }
                        else
                        {
                            result.SetMissing(i);
                        }
                    }
                    return result;
                }
            }

            public override Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2, 
                Aggregator2<T, U> aggregator, Vector<U> result)
            {
                int n = Count;
                Grouping.InitializeResult(Index, n, aggregator.EmptyGroupsHaveValue, ref result);

                IAccumulator2<T, U> accumulator;
                if (aggregator.TryGetAccumulator(true, out accumulator))
                {
                    if (values1.Attributes.CheckForMissingValues ||
                        values2.Attributes.CheckForMissingValues)
                    {
                        // For double elements, a dedicated helper handles missing values; other
                        // element types take the generic loop below.
                        if (typeof(T) == typeof(double))
                        {
                            return this.ProcessMovingWindowWithMissingValues<U>(
                                values1.Cast<double>(), values2.Cast<double>(),
                                (IAccumulator2<double, U>)accumulator, result);
                        }
                        else
                        {
                            // Process first window
                            for (int j = 0; j < size; j++)
                            {
                                // A pair is added only when both of its values are present.
                                if (!values1.IsMissing(j) && !values2.IsMissing(j))
                                {
                                    accumulator.Add(values1.GetValue(j), values2.GetValue(j));
                                }
                            }

                            // If every pair in the first window is missing, the accumulator has no
                            // value and slot 0 is marked missing.
                            if (accumulator.HasValue)
                            {
                                result.SetValue(accumulator.CurrentValue, 0);
                            }
                            else
                            {
                                result.SetMissing(0);
                            }

                            // Process remaining windows
                            for (int i = 1; i < n; i++)
                            {
                                // Window i drops position i-1 and takes in position i+size-1, so
                                // the loop reads positions up to n+size-2. The removal uses the
                                // same both-present test as the addition, which keeps Add and
                                // Remove calls balanced.
                                if (!values1.IsMissing(i - 1) && !values2.IsMissing(i - 1))
                                {
                                    accumulator.Remove(values1.GetValue(i - 1), values2.GetValue(i - 1));
                                }
                                if (!values1.IsMissing(i + size - 1) && !values2.IsMissing(i + size - 1))
                                {
                                    accumulator.Add(values1.GetValue(i + size - 1), values2.GetValue(i + size - 1));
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
                        // Process first window
                        for (int i = 0; i < size; i++)
                        {
                            accumulator.Add(values1.GetValue(i), values2.GetValue(i));
                        }
                        // Slot 0 receives the first window, positions 0..size-1. Each later slot
                        // then differs from the one before by one removal and one addition.
                        result.SetValue(accumulator.CurrentValue, 0);

                        for (int i = 1; i < n; i++)
                        {
                            accumulator.Remove(values1.GetValue(i - 1), values2.GetValue(i - 1));
                            accumulator.Add(values1.GetValue(i + size - 1), values2.GetValue(i + size - 1));

                            result.SetValue(accumulator.CurrentValue, i);
                        }
                    }
                }
                else
                {
                    // Without an accumulator, each window i..i+size-1 is aggregated from scratch,
                    // which costs size reads per slot.
                    for (int i = 0; i < n; i++)
                    {
                        int firstIndex = i;
                        int lastIndex = i + size - 1;
                        U newValue;
                        if (aggregator.TryAggregate(values1, values2, firstIndex, lastIndex, out newValue))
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
