/*
 * Computes aggregates over variable-length forward windows: the window for position i starts at i
 * and extends over each following position j while condition(key at i, key at j) holds, ending at
 * the first position where it fails. GetIndexes lists one window's positions, and the
 * AggregateInto overloads fill a result vector for all windows at once, for one vector or for a
 * pair of vectors. When the grouping is incremental they delegate to ProcessVariableWindow, which
 * slides a single accumulator, adding entries as the window end advances and removing the start
 * entry after each result; otherwise every window is rebuilt from position i. In either case, when
 * no accumulator is available, the window bounds are found and handed to TryAggregate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis
{
    partial class Grouping
    {
        #region GroupingByVariableWindow
        /// <summary>
        /// Grouping keyed by its own index, with one window per index position; windows may
        /// overlap, and their lengths depend only on the condition applied to the keys.
        /// </summary>
        internal class VariableWindowGrouping<A> : Grouping<A>
        {
            /// <summary>
            /// Called as condition(window start key, candidate key); the first false ends the
            /// window, so later keys that would pass again are not included.
            /// </summary>
            Func<A, A, bool> condition;
            Direction direction;
            /// <summary>
            /// When true, AggregateInto uses ProcessVariableWindow, which reuses work between
            /// neighbouring windows; when false, each window is built from its own start.
            /// </summary>
            bool incremental;
            
            
            public VariableWindowGrouping(Index<A> index, Func<A, A, bool> condition,
                Direction direction, bool incremental)
                : base(index)
            {
                this.condition = condition;
                this.direction = direction;
                this.incremental = incremental;
            }

            /// <summary>
            /// The scan begins after index, so position index is always in its own window, even if
            /// condition(key, key) were false. Example: keys 1, 2, 3, 5 with condition b - a &lt; 2
            /// and index 0: key 2 passes, key 3 fails, giving Range(0, 2), positions 0 and 1.
            /// </summary>
            public override IEnumerable<int> GetIndexes(int index)
            {
                int count = Count;
                var dateIndex = Index;
                int beginnningIndex = index;
                var beginningDate = dateIndex[index];
                // Find the last value to be included in this group
                for (int i = beginnningIndex + 1; i < count; i++)
                {
                    if (!condition(beginningDate, dateIndex[i]))
                    {
                        return Enumerable.Range(beginnningIndex, i - beginnningIndex);
                    }
                }
                // No key failed before the end, so the window runs to the last position.
                return Enumerable.Range(beginnningIndex, count - beginnningIndex);
            }

            /// <summary>
            /// The sliding scheme relies on window ends never moving backwards as i grows: entries
            /// added for earlier windows stay in the accumulator until their own position becomes
            /// the start and is removed. endIndex is the last position already added.
            /// </summary>
            private Vector<T1> ProcessVariableWindow<T0, T1>(Vector<T0> values, Aggregator<T0, T1> aggregator, 
                Vector<T1> result)
            {
                int n = Count;
                var dateIndex = this.Index;
                IAccumulator<T0, T1> accumulator;
                if (aggregator.TryGetAccumulator(true, out accumulator))
                {
                    if (values.Attributes.CheckForMissingValues)
                    {
                        // Starting endIndex at -1 makes the first iteration begin a new window at
                        // position 0.
                        int endIndex = -1;
                        for (int i = 0; i < n; i++)
                        {
                            var beginningDate = dateIndex[i];
                            // If the current point is missing, the accumulator cannot take it..
                            bool needRemoval = !values.IsMissing(i);
                            // endIndex below i means the previous window was only position i - 1,
                            // which has already been removed, so the accumulator is empty and
                            // position i starts afresh.
                            if (endIndex < i)
                            {
                                // If we are starting at the current data point..
                                if (needRemoval)
                                {
                                    accumulator.Add(values.GetValue(i));
                                }
                                // This will block the following loop from
                                // double counting the current point
                                endIndex = i;
                            }
                            // Extends the window from the first position not yet added; missing
                            // entries still advance endIndex so they are not checked again.
                            for (int j = endIndex + 1; j < n; j++)
                            {
                                if (!condition(beginningDate, dateIndex[j]))
                                {
                                    break;
                                }
                                if (!values.IsMissing(j))
                                {
                                    accumulator.Add(values.GetValue(j));
                                }

                                endIndex = j;
                            }

                            // A window whose entries are all missing leaves HasValue false and
                            // yields a missing result.
                            if (accumulator.HasValue)
                            {
                                result.SetValue(accumulator.CurrentValue, i);
                            }
                            else
                            {
                                result.SetMissing(i);
                            }
                            // needRemoval records whether position i was ever added, either in
                            // this step or as a later entry of an earlier window, so Remove is
                            // called only for values the accumulator holds.
                            if (needRemoval)
                            {
                                accumulator.Remove(values.GetValue(i));
                            }
                        }
                    }
                    else
                    {
                        // Example with keys 1, 2, 4, 5 and condition b - a < 2: i = 0 adds
                        // positions 0 and 1 and stops at key 4; removing 0 leaves {1}, which is
                        // window 1 since key 4 fails again; i = 2 finds endIndex behind, adds 2,
                        // then 3; removing 2 leaves {3} for i = 3.
                        int endIndex = -1;
                        for (int i = 0; i < n; i++)
                        {
                            var beginningDate = dateIndex[i];
                            if (endIndex < i)
                            {

                                accumulator.Add(values.GetValue(i));
                                endIndex = i;
                            }
                            for (int j = endIndex + 1; j < n; j++)
                            {
                                if (!condition(beginningDate, dateIndex[j]))
                                {
                                    break;
                                }

                                accumulator.Add(values.GetValue(j));
                                endIndex = j;
                            }

                            if (accumulator.HasValue)
                            {
                                result.SetValue(accumulator.CurrentValue, i);
                            }
                            else
                            {
                                result.SetMissing(i);
                            }
                            // Removing the start after writing the result leaves the accumulator
                            // holding positions i + 1 through endIndex for the next window.
                            accumulator.Remove(values.GetValue(i));
                        }
                    }
                }
                else
                {
                    // Without an accumulator, the end only ever advances. lastIndex can trail i
                    // after a one-element window, so it is raised to i before each search.
                    int lastIndex = 0;
                    for (int i = 0; i < n; i++)
                    {
                        var firstIndex = i;
                        if (lastIndex < i) lastIndex = i;
                        var beginningDate = dateIndex[i];
                        for (int j = lastIndex + 1; j < n; j++)
                        {
                            if (!condition(beginningDate, dateIndex[j]))
                            {
                                break;
                            }
                            lastIndex = j;
                        }
                        T1 value;
                        // Bounds are inclusive: a one-element window is passed as firstIndex =
                        // lastIndex = i.
                        if (aggregator.TryAggregate(values, firstIndex, lastIndex, out value))
                        {
                            result.SetValue(value, i);
                        }
                        else
                        {
                            result.SetMissing(i);
                        }
                    }

                }
                return result;
            }

            /// <summary>
            /// InitializeResult runs first, so both the incremental and the recomputing branches
            /// write into a vector that already carries this grouping's index.
            /// </summary>
            public override Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator, 
                Vector<U> result)
            {
                int n = Count;
                var dateIndex = this.Index;
                Grouping.InitializeResult(Index, n, aggregator.EmptyGroupsHaveValue, ref result);
                if (incremental)
                {
                    return this.ProcessVariableWindow(values, aggregator, result);
                }
                else
                {
                    // In the recomputing branch the accumulator is still used, but reset for each
                    // window instead of slid, so the total cost grows with the sum of all window
                    // lengths.
                    IAccumulator<T, U> accumulator;
                    if (aggregator.TryGetAccumulator(true, out accumulator))
                    {
                        if (values.Attributes.CheckForMissingValues)
                        {
                            for (int i = 0; i < n; i++)
                            {
                                var beginningDate = dateIndex[i];
                                accumulator.Reset();
                                if (!values.IsMissing(i))
                                {
                                    accumulator.Add(values.GetValue(i));
                                }
                                // Missing entries are skipped but do not end the window; only the
                                // condition does, and it is tested on keys, not values.
                                for (int j = i + 1; j < n; j++)
                                {
                                    if (!condition(beginningDate, dateIndex[j]))
                                    {
                                        break;
                                    }

                                    if (!values.IsMissing(j))
                                    {
                                        accumulator.Add(values.GetValue(j));
                                    }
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
                        else
                        {
                            for (int i = 0; i < n; i++)
                            {
                                var beginningDate = dateIndex[i];
                                accumulator.Reset();
                                accumulator.Add(values.GetValue(i));
                                for (int j = i + 1; j < n; j++)
                                {
                                    if (!condition(beginningDate, dateIndex[j]))
                                    {
                                        break;
                                    }

                                    accumulator.Add(values.GetValue(j));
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
                        // Without an accumulator each window's bounds are searched from i again
                        // and the inclusive range i..lastIndex is handed to TryAggregate.
                        for (int i = 0; i < n; i++)
                        {
                            U value;
                            int firstIndex = i;
                            int lastIndex = i;
                            var beginningDate = dateIndex[i];
                            for (int j = i + 1; j < n; j++)
                            {
                                if (!condition(beginningDate, dateIndex[j]))
                                {
                                    break;
                                }
                                lastIndex = j;
                            }
                            if (aggregator.TryAggregate(values, firstIndex, lastIndex, out value))
                            {
                                result.SetValue(value, i);
                            }
                            else
                            {
                                result.SetMissing(i);
                            }
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// Two-vector counterpart of the sliding routine above; a position counts as present
            /// only when both vectors have a value there, and the same endIndex bookkeeping
            /// applies.
            /// </summary>
            private Vector<T1> ProcessVariableWindow<T0, T1>(Vector<T0> values1, Vector<T0> values2,
                Aggregator2<T0, T1> aggregator, Vector<T1> result)
            {
                int n = Count;
                var dateIndex = this.Index;
                IAccumulator2<T0, T1> accumulator;
                if (aggregator.TryGetAccumulator(true, out accumulator))
                {
                    if (values1.Attributes.CheckForMissingValues ||
                        values2.Attributes.CheckForMissingValues)
                    {
                        int endIndex = -1;
                        for (int i = 0; i < n; i++)
                        {
                            var beginningDate = dateIndex[i];
                            // If either current value is missing, the accumulator cannot take it..
                            bool needRemoval = !values1.IsMissing(i) && !values2.IsMissing(i);
                            if (endIndex < i)
                            {
                                if (needRemoval)
                                {
                                    accumulator.Add(values1.GetValue(i), values2.GetValue(i));
                                }
                                // This will block the following loop from
                                // double counting the current point
                                endIndex = i;
                            }
                            for (int j = endIndex + 1; j < n; j++)
                            {
                                if (!condition(beginningDate, dateIndex[j]))
                                {
                                    break;
                                }
                                // The nested checks drop the pair if either value is missing,
                                // while endIndex still moves past that position.
                                if (!values1.IsMissing(j))
                                {
                                    if (!values2.IsMissing(j))
                                    {
                                        accumulator.Add(values1.GetValue(j), values2.GetValue(j));
                                    }
                                }

                                endIndex = j;
                            }

                            if (accumulator.HasValue)
                            {
                                result.SetValue(accumulator.CurrentValue, i);
                            }
                            else
                            {
                                result.SetMissing(i);
                            }
                            // needRemoval uses the same both-present test as the add, so a pair is
                            // removed exactly when it was added.
                            if (needRemoval)
                            {
                                accumulator.Remove(values1.GetValue(i), values2.GetValue(i));
                            }
                        }
                    }
                    else
                    {
                        int endIndex = -1;
                        for (int i = 0; i < n; i++)
                        {
                            var beginningDate = dateIndex[i];
                            if (endIndex < i)
                            {
                                accumulator.Add(values1.GetValue(i), values2.GetValue(i));
                                endIndex = i;
                            }
                            for (int j = endIndex + 1; j < n; j++)
                            {
                                if (!condition(beginningDate, dateIndex[j]))
                                {
                                    break;
                                }

                                accumulator.Add(values1.GetValue(j), values2.GetValue(j));
                                endIndex = j;
                            }

                            if (accumulator.HasValue)
                            {
                                result.SetValue(accumulator.CurrentValue, i);
                            }
                            else
                            {
                                result.SetMissing(i);
                            }
                            // With no missing values every pair was added, so the start pair is
                            // always removed.
                            accumulator.Remove(values1.GetValue(i), values2.GetValue(i));
                        }
                    }
                }
                else
                {
                    // lastIndex carries over between windows: if window 0 ends at 3, the search
                    // for window 1 starts at 4, and positions 1 to 3 are taken as already inside.
                    int lastIndex = 0;
                    for (int i = 0; i < n; i++)
                    {
                        var firstIndex = i;
                        var beginningDate = dateIndex[i];
                        // As in the single-vector case, the end only moves forward, and lastIndex
                        // is raised to i when it lags behind.
                        if (lastIndex < i) lastIndex = i;
                        for (int j = lastIndex + 1; j < n; j++)
                        {
                            if (!condition(beginningDate, dateIndex[j]))
                            {
                                break;
                            }
                            lastIndex = j;
                        }
                        T1 value;
                        if (aggregator.TryAggregate(values1, values2, firstIndex, lastIndex, out value))
                        {
                            result.SetValue(value, i);
                        }
                        else
                        {
                            result.SetMissing(i);
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Mirrors the single-vector AggregateInto, with every add and every missing-value test
            /// applied to the pair.
            /// </summary>
            public override Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2, 
                Aggregator2<T, U> aggregator, Vector<U> result)
            {
                int n = Count;
                var dateIndex = this.Index;
                Grouping.InitializeResult(Index, n, aggregator.EmptyGroupsHaveValue, ref result);
                if (incremental)
                {
                    return this.ProcessVariableWindow(values1, values2, aggregator, result);
                }
                else
                {
                    IAccumulator2<T, U> accumulator;
                    if (aggregator.TryGetAccumulator(true, out accumulator))
                    {
                        if (values1.Attributes.CheckForMissingValues ||
                            values2.Attributes.CheckForMissingValues)
                        {
                            for (int i = 0; i < n; i++)
                            {
                                var beginningDate = dateIndex[i];
                                accumulator.Reset();
                                // Both values must be present for the start pair to enter; the
                                // window still begins at i either way.
                                if (!values1.IsMissing(i))
                                {
                                    if (!values2.IsMissing(i))
                                    {
                                        accumulator.Add(values1.GetValue(i), values2.GetValue(i));
                                    }
                                }
                                for (int j = i + 1; j < n; j++)
                                {
                                    if (!condition(beginningDate, dateIndex[j]))
                                    {
                                        break;
                                    }

                                    if (!values1.IsMissing(j))
                                    {
                                        if (!values2.IsMissing(j))
                                        {
                                            accumulator.Add(values1.GetValue(j), values2.GetValue(j));
                                        }
                                    }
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
                        else
                        {
                            for (int i = 0; i < n; i++)
                            {
                                var beginningDate = dateIndex[i];
                                accumulator.Reset();
                                accumulator.Add(values1.GetValue(i), values2.GetValue(i));
                                for (int j = i + 1; j < n; j++)
                                {
                                    if (!condition(beginningDate, dateIndex[j]))
                                    {
                                        break;
                                    }

                                    accumulator.Add(values1.GetValue(j), values2.GetValue(j));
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
                        // The bounds search restarts at i + 1 for each window, unlike the sliding
                        // routine, which resumes from the previous end.
                        for (int i = 0; i < n; i++)
                        {
                            U value;
                            int firstIndex = i;
                            int lastIndex = i;
                            var beginningDate = dateIndex[i];
                            for (int j = i + 1; j < n; j++)
                            {
                                if (!condition(beginningDate, dateIndex[j]))
                                {
                                    break;
                                }
                                lastIndex = j;
                            }
                            if (aggregator.TryAggregate(values1, values2, firstIndex, lastIndex, out value))
                            {
                                result.SetValue(value, i);
                            }
                            else
                            {
                                result.SetMissing(i);
                            }
                        }

                    }


                }
                return result;
            }
        }
        #endregion
    }
}
