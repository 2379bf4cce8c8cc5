namespace Extreme.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Extreme.Mathematics;
    using Extreme.Mathematics.Generic;
    using Extreme.Mathematics.Generic.LinearAlgebra;

    /// <summary>
    /// Provides methods for constructing <see cref="IGrouping" /> objects.
    /// </summary>
    public static partial class Grouping
    {
        internal class ValueGrouping : Grouping.PE
        {
            public ValueGrouping(IIndex index, int[] groupIndexes)
                : base(index)
            {
                this.groupIndexes = groupIndexes;
            }


            /// <summary>
            /// Each element's group number is taken from groupIndexes, so the aggregator can handle
            /// all groups in one pass over the values.
            /// </summary>
            public override Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator, Vector<U> result)
            {
                Grouping.PrepareResult<U>(Index, Count, aggregator.EmptyGroupsHaveValue, ref result);
                return aggregator.AggregateInto(values, this.groupIndexes, result);
            }


            public override Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2, Aggregator2<T, U> aggregator, Vector<U> result)
            {
                Grouping.PrepareResult<U>(Index, Count, aggregator.EmptyGroupsHaveValue, ref result);
                return aggregator.AggregateInto(values1, values2, this.groupIndexes, result);
            }


            public override IEnumerable<int> GetIndexes(int index)
            {
                for (int i = 0; i < this.groupIndexes.Length; i++)
                {
                    // This is a linear scan over every element for each group requested, so it
                    // costs O(n) per call.
                    if (this.groupIndexes[i] == index)
                    {
                        yield return i;
                    }
                }
            }


            private int[] groupIndexes;
        }


        internal class QuantileGrouping : Grouping.PE
        {
            internal QuantileGrouping(IIndex index, int[] sortedIndexes, int[] groupStarts)
                : base(index)
            {
                this.sortedIndexes = sortedIndexes;
                this.groupStarts = groupStarts;
            }


            public override IEnumerable<int> GetIndexes(int index)
            {
                // The group is the run sortedIndexes[groupStarts[index] ..
                // groupStarts[index+1]-1], which holds original positions in ascending value
                // order. The length is zero when two starts are equal.
                int length = this.groupStarts[index + 1] - this.groupStarts[index];
                Array1D<int> array1D = new Array1D<int>(this.sortedIndexes, this.groupStarts[index]);
                return array1D.ToArray(length);
            }


            public override Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator, Vector<U> result)
            {
                int count = Count;
                Grouping.PrepareResult<U>(Index, count, aggregator.EmptyGroupsHaveValue, ref result);
                for (int i = 0; i < count; i++)
                {
                    int length = this.groupStarts[i + 1] - this.groupStarts[i];
                    Array1D<int> indexes = new Array1D<int>(this.sortedIndexes, this.groupStarts[i]);
                    U value;
                    if (aggregator.TryAggregate(values, indexes, length, out value))
                    {
                        result.SetValue(value, i);
                    }
                    else
                    {
                        result.SetMissing(i);
                    }
                }
                return result;
            }


            public override Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2, Aggregator2<T, U> aggregator, Vector<U> result)
            {
                int count = Count;
                Grouping.PrepareResult<U>(Index, count, aggregator.EmptyGroupsHaveValue, ref result);
                for (int i = 0; i < count; i++)
                {
                    int length = this.groupStarts[i + 1] - this.groupStarts[i];
                    Array1D<int> indexes = new Array1D<int>(this.sortedIndexes, this.groupStarts[i]);
                    U value;
                    if (aggregator.TryAggregate(values1, values2, indexes, length, out value))
                    {
                        result.SetValue(value, i);
                    }
                    else
                    {
                        result.SetMissing(i);
                    }
                }
                return result;
            }


            private int[] sortedIndexes;

            private int[] groupStarts;
        }


        internal class RangeGrouping : Grouping.PE
        {
            public RangeGrouping(IIndex index, int[] boundaries)
                : base(index)
            {
                this.boundaries = boundaries;
            }


            public override IEnumerable<int> GetIndexes(int index)
            {
                int start = this.boundaries[index];
                int end = this.boundaries[index + 1];
                return Enumerable.Range(start, end - start);
            }


            public override Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator, Vector<U> result)
            {
                int count = Count;
                Grouping.PrepareResult<U>(Index, count, aggregator.EmptyGroupsHaveValue, ref result);
                for (int i = 0; i < count; i++)
                {
                    U value;
                    // boundaries[i] and boundaries[i+1] - 1 give the inclusive range of group i.
                    // An empty group, where both boundaries are equal, passes an end that is one
                    // less than the start.
                    if (aggregator.TryAggregate(values, this.boundaries[i], this.boundaries[i + 1] - 1, out value))
                    {
                        result.SetValue(value, i);
                    }
                    else
                    {
                        result.SetMissing(i);
                    }
                }
                return result;
            }


            public override Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2, Aggregator2<T, U> aggregator, Vector<U> result)
            {
                int count = Count;
                Grouping.PrepareResult<U>(Index, count, aggregator.EmptyGroupsHaveValue, ref result);
                for (int i = 0; i < count; i++)
                {
                    U value;
                    if (aggregator.TryAggregate(values1, values2, this.boundaries[i], this.boundaries[i + 1] - 1, out value))
                    {
                        result.SetValue(value, i);
                    }
                    else
                    {
                        result.SetMissing(i);
                    }
                }
                return result;
            }


            private int[] boundaries;
        }


        internal partial class KE : Grouping.PE
        {
            public KE(IIndex index, int size, int offset, bool includePartialWindows)
                : base(includePartialWindows ? index.GetSlice(offset, index.Length - 1 - offset, 1) : index.GetSlice(offset, index.Length - size + offset, 1))
            {
                this.size = size;
                this.offset = offset;
                this.includePartialWindows = includePartialWindows;
            }


            /// <summary>
            /// Window index starts at element index and covers size consecutive elements, so it
            /// ends at index + size - 1.
            /// </summary>
            public override IEnumerable<int> GetIndexes(int index)
            {
                return Enumerable.Range(index, this.size);
            }


            public override Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator, Vector<U> result)
            {
                int count = Count;
                Grouping.PrepareResult<U>(Index, count, aggregator.EmptyGroupsHaveValue, ref result);
                IAccumulator<T, U> accumulator;
                // The accumulator path slides the window. It adds the first size elements, then
                // for each following window removes the element that leaves and adds the one that
                // enters, so each step is O(1) instead of O(size).
                if (aggregator.TryGetAccumulator(true, out accumulator))
                {
                    if (values.Attributes.CheckForMissingValues)
                    {
                        // For T = double, a dedicated WH overload takes the missing-aware path
                        // instead of the generic per-element loop below.
                        if (typeof(T) == typeof(double))
                        {
                            return this.WH<U>(values.Cast<double>(), (IAccumulator<double, U>)accumulator, result);
                        }
                        // Missing values are skipped on both Add and Remove. The matching
                        // IsMissing checks keep the accumulator holding exactly the present values
                        // of the current window. If every value in a window is missing, that
                        // window is marked missing.
                        for (int i = 0; i < this.size; i++)
                        {
                            if (!values.IsMissing(i))
                            {
                                accumulator.Add(values.GetValue(i));
                            }
                        }
                        if (accumulator.HasValue)
                        {
                            result.SetValue(accumulator.CurrentValue, 0);
                        }
                        else
                        {
                            result.SetMissing(0);
                        }
                        for (int j = 1; j < count; j++)
                        {
                            if (!values.IsMissing(j - 1))
                            {
                                accumulator.Remove(values.GetValue(j - 1));
                            }
                            if (!values.IsMissing(j + this.size - 1))
                            {
                                accumulator.Add(values.GetValue(j + this.size - 1));
                            }
                            if (accumulator.HasValue)
                            {
                                result.SetValue(accumulator.CurrentValue, j);
                            }
                            else
                            {
                                result.SetMissing(j);
                            }
                        }
                    }
                    else
                    {
                        for (int k = 0; k < this.size; k++)
                        {
                            accumulator.Add(values.GetValue(k));
                        }
                        // With no missing values the accumulator is taken to always have a value,
                        // so HasValue is not checked.
                        result.SetValue(accumulator.CurrentValue, 0);
                        for (int l = 1; l < count; l++)
                        {
                            accumulator.Remove(values.GetValue(l - 1));
                            accumulator.Add(values.GetValue(l + this.size - 1));
                            result.SetValue(accumulator.CurrentValue, l);
                        }
                    }
                }
                else
                {
                    for (int m = 0; m < count; m++)
                    {
                        int start = m;
                        int end = m + this.size - 1;
                        U value;
                        if (aggregator.TryAggregate(values, start, end, out value))
                        {
                            result.SetValue(value, m);
                        }
                        else
                        {
                            result.SetMissing(m);
                        }
                    }
                }
                return result;
            }


            public override Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2, Aggregator2<T, U> aggregator, Vector<U> result)
            {
                int count = Count;
                Grouping.PrepareResult<U>(Index, count, aggregator.EmptyGroupsHaveValue, ref result);
                IAccumulator2<T, U> accumulator;
                if (aggregator.TryGetAccumulator(true, out accumulator))
                {
                    ArrayAttributes attributes = values1.Attributes;
                    if (attributes.CheckForMissingValues || values2.Attributes.CheckForMissingValues)
                    {
                        if (typeof(T) == typeof(double))
                        {
                            return this.WH<U>(values1.Cast<double>(), values2.Cast<double>(), (IAccumulator2<double, U>)accumulator, result);
                        }
                        for (int i = 0; i < this.size; i++)
                        {
                            // A pair counts only when both of its values are present. The Remove
                            // below applies the same rule, so a pair that was never added is never
                            // removed.
                            if (!values1.IsMissing(i) && !values2.IsMissing(i))
                            {
                                accumulator.Add(values1.GetValue(i), values2.GetValue(i));
                            }
                        }
                        if (accumulator.HasValue)
                        {
                            result.SetValue(accumulator.CurrentValue, 0);
                        }
                        else
                        {
                            result.SetMissing(0);
                        }
                        for (int j = 1; j < count; j++)
                        {
                            if (!values1.IsMissing(j - 1))
                            {
                                if (!values2.IsMissing(j - 1))
                                {
                                    accumulator.Remove(values1.GetValue(j - 1), values2.GetValue(j - 1));
                                }
                            }
                            if (!values1.IsMissing(j + this.size - 1))
                            {
                                if (!values2.IsMissing(j + this.size - 1))
                                {
                                    accumulator.Add(values1.GetValue(j + this.size - 1), values2.GetValue(j + this.size - 1));
                                }
                            }
                            if (accumulator.HasValue)
                            {
                                result.SetValue(accumulator.CurrentValue, j);
                            }
                            else
                            {
                                result.SetMissing(j);
                            }
                        }
                    }
                    else
                    {
                        for (int k = 0; k < this.size; k++)
                        {
                            accumulator.Add(values1.GetValue(k), values2.GetValue(k));
                        }
                        result.SetValue(accumulator.CurrentValue, 0);
                        for (int l = 1; l < count; l++)
                        {
                            accumulator.Remove(values1.GetValue(l - 1), values2.GetValue(l - 1));
                            accumulator.Add(values1.GetValue(l + this.size - 1), values2.GetValue(l + this.size - 1));
                            result.SetValue(accumulator.CurrentValue, l);
                        }
                    }
                }
                else
                {
                    for (int m = 0; m < count; m++)
                    {
                        int start = m;
                        int end = m + this.size - 1;
                        U value;
                        if (aggregator.TryAggregate(values1, values2, start, end, out value))
                        {
                            result.SetValue(value, m);
                        }
                        else
                        {
                            result.SetMissing(m);
                        }
                    }
                }
                return result;
            }


            private int size;

            private int offset;

            private bool includePartialWindows;
        }


        internal partial class LE : Grouping.PE
        {
            public LE(IIndex index)
                : base(index)
            {
            }


            public override IEnumerable<int> GetIndexes(int index)
            {
                // Window index covers positions 0 .. index, including position index itself,
                // as AggregateInto below aggregates 0 .. k, including k.
                return Enumerable.Range(0, index + 1);
            }


            public override Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator, Vector<U> result)
            {
                int count = Count;
                Grouping.PrepareResult<U>(Index, count, aggregator.EmptyGroupsHaveValue, ref result);
                IAccumulator<T, U> accumulator;
                if (aggregator.TryGetAccumulator(true, out accumulator))
                {
                    if (values.Attributes.CheckForMissingValues)
                    {
                        if (typeof(T) == typeof(double))
                        {
                            return this.WH<U>(values.Cast<double>(), (IAccumulator<double, U>)accumulator, result);
                        }
                        // The expanding window only ever adds. Each result reads the accumulator's
                        // running value after element i has been considered. A run of leading
                        // missing values is reported as missing until the first present value
                        // arrives.
                        for (int i = 0; i < count; i++)
                        {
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
                    else
                    {
                        for (int j = 0; j < count; j++)
                        {
                            accumulator.Add(values.GetValue(j));
                            result.SetValue(accumulator.CurrentValue, j);
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < count; k++)
                    {
                        U value;
                        // Without an accumulator, every prefix 0..k is aggregated again from
                        // scratch, which costs O(count squared) in total.
                        if (aggregator.TryAggregate(values, 0, k, out value))
                        {
                            result.SetValue(value, k);
                        }
                        else
                        {
                            result.SetMissing(k);
                        }
                    }
                }
                return result;
            }


            public override Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2, Aggregator2<T, U> aggregator, Vector<U> result)
            {
                int count = Count;
                Grouping.PrepareResult<U>(Index, count, aggregator.EmptyGroupsHaveValue, ref result);
                IAccumulator2<T, U> accumulator;
                if (aggregator.TryGetAccumulator(true, out accumulator))
                {
                    ArrayAttributes attributes = values1.Attributes;
                    if (attributes.CheckForMissingValues || values2.Attributes.CheckForMissingValues)
                    {
                        if (typeof(T) == typeof(double))
                        {
                            return this.WH<U>(values1.Cast<double>(), values2.Cast<double>(), (IAccumulator2<double, U>)accumulator, result);
                        }
                        for (int i = 0; i < count; i++)
                        {
                            if (!values1.IsMissing(i))
                            {
                                if (!values2.IsMissing(i))
                                {
                                    accumulator.Add(values1.GetValue(i), values2.GetValue(i));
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
                        for (int j = 0; j < count; j++)
                        {
                            accumulator.Add(values1.GetValue(j), values2.GetValue(j));
                            result.SetValue(accumulator.CurrentValue, j);
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < count; k++)
                    {
                        U value;
                        if (aggregator.TryAggregate(values1, values2, 0, k, out value))
                        {
                            result.SetValue(value, k);
                        }
                        else
                        {
                            result.SetMissing(k);
                        }
                    }
                }
                return result;
            }
        }


        internal class VariableWindowGrouping<TKey> : Grouping<TKey>
        {
            public VariableWindowGrouping(Index<TKey> index, Func<TKey, TKey, bool> condition, Direction direction, bool incremental)
                : base(index)
            {
                this.condition = condition;
                this.direction = direction;
                this.incremental = incremental;
            }


            /// <summary>
            /// The window grows from index until the first key that fails condition(first, key). It
            /// always contains element index itself.
            /// </summary>
            public override IEnumerable<int> GetIndexes(int index)
            {
                int count = Count;
                Index<TKey> keys = base.Index;
                int start = index;
                TKey first = keys[index];
                for (int i = start + 1; i < count; i++)
                {
                    if (!this.condition(first, keys[i]))
                    {
                        return Enumerable.Range(start, i - start);
                    }
                }
                return Enumerable.Range(start, count - start);
            }


            private Vector<T1> AggregateIncremental<T0, T1>(Vector<T0> values, Aggregator<T0, T1> aggregator, Vector<T1> result)
            {
                int count = Count;
                Index<TKey> index = base.Index;
                IAccumulator<T0, T1> accumulator;
                if (aggregator.TryGetAccumulator(true, out accumulator))
                {
                    if (values.Attributes.CheckForMissingValues)
                    {
                        int last = -1;
                        for (int i = 0; i < count; i++)
                        {
                            TKey first = index[i];
                            bool added = !values.IsMissing(i);
                            // Once last has moved past i, element i was already added while an
                            // earlier window was being extended, so it must not be added again.
                            // Either way added records whether the value is present, so at the
                            // bottom it is removed once its window has been reported. This path
                            // depends on each window ending at or beyond the previous window's end.
                            if (last < i)
                            {
                                if (added)
                                {
                                    accumulator.Add(values.GetValue(i));
                                }
                                last = i;
                            }
                            for (int j = last + 1; j < count; j++)
                            {
                                if (!this.condition(first, index[j]))
                                {
                                    break;
                                }
                                if (!values.IsMissing(j))
                                {
                                    accumulator.Add(values.GetValue(j));
                                }
                                last = j;
                            }
                            if (accumulator.HasValue)
                            {
                                result.SetValue(accumulator.CurrentValue, i);
                            }
                            else
                            {
                                result.SetMissing(i);
                            }
                            // The window's first element is removed only if it is present.
                            // Removing an element that was skipped as missing would leave the
                            // accumulator out of step with the elements it actually holds.
                            if (added)
                            {
                                accumulator.Remove(values.GetValue(i));
                            }
                        }
                    }
                    else
                    {
                        // With no missing values, every element is added exactly once and removed
                        // once, when its own window has been reported. The next window therefore
                        // starts with elements i+1 through last already inside the accumulator.
                        int last = -1;
                        for (int k = 0; k < count; k++)
                        {
                            TKey first = index[k];
                            if (last < k)
                            {
                                accumulator.Add(values.GetValue(k));
                                last = k;
                            }
                            for (int l = last + 1; l < count; l++)
                            {
                                if (!this.condition(first, index[l]))
                                {
                                    break;
                                }
                                accumulator.Add(values.GetValue(l));
                                last = l;
                            }
                            if (accumulator.HasValue)
                            {
                                result.SetValue(accumulator.CurrentValue, k);
                            }
                            else
                            {
                                result.SetMissing(k);
                            }
                            accumulator.Remove(values.GetValue(k));
                        }
                    }
                }
                else
                {
                    // end carries over from one window to the next, so the scan for the next
                    // window starts after the previous end instead of at n+1. This is only correct
                    // when window ends never decrease, which a monotone index and a condition such
                    // as b - a < distance give. For n = 0, end starts at 0, so the first window
                    // always includes element 0.
                    int end = 0;
                    for (int n = 0; n < count; n++)
                    {
                        int start = n;
                        TKey first = index[n];
                        // When an earlier window ended before n, end is raised to n, so the scan
                        // starts after n and the window always holds element n.
                        if (end < n) end = n;
                        int next = end + 1;
                        while (next < count && this.condition(first, index[next]))
                        {
                            end = next;
                            next++;
                        }
                        T1 value;
                        if (aggregator.TryAggregate(values, start, end, out value))
                        {
                            result.SetValue(value, n);
                        }
                        else
                        {
                            result.SetMissing(n);
                        }
                    }
                }
                return result;
            }


            public override Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator, Vector<U> result)
            {
                int count = Count;
                Index<TKey> index = base.Index;
                Grouping.PrepareResult<U>(base.Index, count, aggregator.EmptyGroupsHaveValue, ref result);
                // Incremental mode reuses state between neighbouring windows, which assumes that
                // window ends never move backward.
                if (this.incremental)
                {
                    return this.AggregateIncremental<T, U>(values, aggregator, result);
                }
                IAccumulator<T, U> accumulator;
                if (aggregator.TryGetAccumulator(true, out accumulator))
                {
                    if (values.Attributes.CheckForMissingValues)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            TKey first = index[i];
                            // The non-incremental path resets the accumulator and rebuilds every
                            // window from its first element. It is correct for any condition, at a
                            // cost of O(count x window length).
                            accumulator.Reset();
                            if (!values.IsMissing(i))
                            {
                                accumulator.Add(values.GetValue(i));
                            }
                            for (int j = i + 1; j < count; j++)
                            {
                                if (!this.condition(first, index[j]))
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
                        for (int k = 0; k < count; k++)
                        {
                            TKey first = index[k];
                            accumulator.Reset();
                            accumulator.Add(values.GetValue(k));
                            for (int l = k + 1; l < count; l++)
                            {
                                if (!this.condition(first, index[l]))
                                {
                                    break;
                                }
                                accumulator.Add(values.GetValue(l));
                            }
                            if (accumulator.HasValue)
                            {
                                result.SetValue(accumulator.CurrentValue, k);
                            }
                            else
                            {
                                result.SetMissing(k);
                            }
                        }
                    }
                }
                else
                {
                    for (int m = 0; m < count; m++)
                    {
                        int start = m;
                        int end = m;
                        TKey first = index[m];
                        for (int n = m + 1; n < count; n++)
                        {
                            if (!this.condition(first, index[n]))
                            {
                                break;
                            }
                            end = n;
                        }
                        U value;
                        if (aggregator.TryAggregate(values, start, end, out value))
                        {
                            result.SetValue(value, m);
                        }
                        else
                        {
                            result.SetMissing(m);
                        }
                    }
                }
                return result;
            }


            private Vector<T1> AggregateIncremental<T0, T1>(Vector<T0> values1, Vector<T0> values2, Aggregator2<T0, T1> aggregator, Vector<T1> result)
            {
                int count = Count;
                Index<TKey> index = base.Index;
                IAccumulator2<T0, T1> accumulator;
                if (aggregator.TryGetAccumulator(true, out accumulator))
                {
                    ArrayAttributes attributes = values1.Attributes;
                    if (attributes.CheckForMissingValues || values2.Attributes.CheckForMissingValues)
                    {
                        int last = -1;
                        for (int i = 0; i < count; i++)
                        {
                            TKey first = index[i];
                            bool added = !values1.IsMissing(i) && !values2.IsMissing(i);
                            if (last < i)
                            {
                                // A pair is counted only when both series are present at i.
                                // Whether it was counted is recorded so that the Remove after
                                // reporting stays symmetric.
                                if (added)
                                {
                                    accumulator.Add(values1.GetValue(i), values2.GetValue(i));
                                }
                                last = i;
                            }
                            for (int j = last + 1; j < count; j++)
                            {
                                if (!this.condition(first, index[j]))
                                {
                                    break;
                                }
                                if (!values1.IsMissing(j) && !values2.IsMissing(j))
                                {
                                    accumulator.Add(values1.GetValue(j), values2.GetValue(j));
                                }
                                last = j;
                            }
                            if (accumulator.HasValue)
                            {
                                result.SetValue(accumulator.CurrentValue, i);
                            }
                            else
                            {
                                result.SetMissing(i);
                            }
                            if (added)
                            {
                                accumulator.Remove(values1.GetValue(i), values2.GetValue(i));
                            }
                        }
                    }
                    else
                    {
                        int last = -1;
                        for (int k = 0; k < count; k++)
                        {
                            TKey first = index[k];
                            if (last < k)
                            {
                                accumulator.Add(values1.GetValue(k), values2.GetValue(k));
                                last = k;
                            }
                            for (int l = last + 1; l < count; l++)
                            {
                                if (!this.condition(first, index[l]))
                                {
                                    break;
                                }
                                accumulator.Add(values1.GetValue(l), values2.GetValue(l));
                                last = l;
                            }
                            if (accumulator.HasValue)
                            {
                                result.SetValue(accumulator.CurrentValue, k);
                            }
                            else
                            {
                                result.SetMissing(k);
                            }
                            accumulator.Remove(values1.GetValue(k), values2.GetValue(k));
                        }
                    }
                }
                else
                {
                    // As in the single-series version, end is carried across windows, which
                    // assumes window ends never decrease.
                    int end = 0;
                    for (int n = 0; n < count; n++)
                    {
                        int start = n;
                        TKey first = index[n];
                        if (end < n) end = n;
                        int next = end + 1;
                        while (next < count && this.condition(first, index[next]))
                        {
                            end = next;
                            next++;
                        }
                        T1 value;
                        if (aggregator.TryAggregate(values1, values2, start, end, out value))
                        {
                            result.SetValue(value, n);
                        }
                        else
                        {
                            result.SetMissing(n);
                        }
                    }
                }
                return result;
            }


            public override Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2, Aggregator2<T, U> aggregator, Vector<U> result)
            {
                int count = Count;
                Index<TKey> index = base.Index;
                Grouping.PrepareResult<U>(base.Index, count, aggregator.EmptyGroupsHaveValue, ref result);
                if (this.incremental)
                {
                    return this.AggregateIncremental<T, U>(values1, values2, aggregator, result);
                }
                IAccumulator2<T, U> accumulator;
                if (aggregator.TryGetAccumulator(true, out accumulator))
                {
                    ArrayAttributes attributes = values1.Attributes;
                    if (attributes.CheckForMissingValues || values2.Attributes.CheckForMissingValues)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            TKey first = index[i];
                            accumulator.Reset();
                            if (!values1.IsMissing(i))
                            {
                                if (!values2.IsMissing(i))
                                {
                                    accumulator.Add(values1.GetValue(i), values2.GetValue(i));
                                }
                            }
                            for (int j = i + 1; j < count; j++)
                            {
                                if (!this.condition(first, index[j]))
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
                        for (int k = 0; k < count; k++)
                        {
                            TKey first = index[k];
                            accumulator.Reset();
                            accumulator.Add(values1.GetValue(k), values2.GetValue(k));
                            for (int l = k + 1; l < count; l++)
                            {
                                if (!this.condition(first, index[l]))
                                {
                                    break;
                                }
                                accumulator.Add(values1.GetValue(l), values2.GetValue(l));
                            }
                            if (accumulator.HasValue)
                            {
                                result.SetValue(accumulator.CurrentValue, k);
                            }
                            else
                            {
                                result.SetMissing(k);
                            }
                        }
                    }
                }
                else
                {
                    for (int m = 0; m < count; m++)
                    {
                        int start = m;
                        int end = m;
                        TKey first = index[m];
                        for (int n = m + 1; n < count; n++)
                        {
                            if (!this.condition(first, index[n]))
                            {
                                break;
                            }
                            end = n;
                        }
                        U value;
                        if (aggregator.TryAggregate(values1, values2, start, end, out value))
                        {
                            result.SetValue(value, m);
                        }
                        else
                        {
                            result.SetMissing(m);
                        }
                    }
                }
                return result;
            }


            private Func<TKey, TKey, bool> condition;

            private bool incremental;

            private Direction direction;
        }


        /// <summary>
        /// This creates a result vector only when the caller passes none, and in every case it
        /// attaches the grouping's index. When empty groups yield no value and T has no
        /// missing-value representation, a CategoricalVector is used, because SetMissing must be
        /// able to mark groups that came out empty.
        /// </summary>
        internal static void PrepareResult<T>(IIndex index, int length, bool emptyGroupsHaveValue, ref Vector<T> result)
        {
            if (ReferenceEquals(result, null))
            {
                if (emptyGroupsHaveValue || ElementType<T>.HasMissingValueRepresentation)
                {
                    result = Vector<T>.Create(length);
                }
                else
                {
                    result = new CategoricalVector<T>(length);
                }
            }
            result.Index = index;
        }


        /// <summary>
        /// Groups the values in the collection by value.
        /// </summary>
        /// <typeparam name="T">The type of the element that is used to create the groups.</typeparam>
        /// <param name="values">The values that define the grouping.</param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        /// <remarks>
        /// Groups together elements that have the same value. For instance, if the <pare>values</pare>
        /// parameter contains the elements 1, 2, 3, 2, 1, 5, then the output would be: <c>[(1, 1),
        /// (2, 2), (3), (5)]</c>.
        /// </remarks>
        public static Grouping<T> ByValue<T>(IList<T> values)
        {
            GF<T> groups = new GF<T>();
            // The false argument produces a group number for each element. VB(true) then builds
            // the index of distinct keys, in the same group order.
            int[] groupIndexes = groups.VB(values, false);
            return new Grouping.ValueGrouping(groups.VB(true), groupIndexes).WH<T>();
        }


        /// <summary>
        /// Groups the values in the specified collection by value, using the specified comparer to
        /// compare the values.
        /// </summary>
        /// <typeparam name="T">The type of the element that is used to create the groups.</typeparam>
        /// <param name="values">The values that define the grouping.</param>
        /// <param name="comparer">The comparer that determines whether two values are equal.</param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        /// <remarks>
        /// Groups together elements that have the same value. For instance, if the <pare>values</pare>
        /// parameter contains the elements 1, 2, 3, 2, 1, 5, then the output would be: <c>[(1, 1),
        /// (2, 2), (3), (5)]</c>.
        /// </remarks>
        public static Grouping<T> ByValue<T>(IList<T> values, IEqualityComparer<T> comparer)
        {
            GF<T> groups = new GF<T>(comparer);
            int[] groupIndexes = groups.VB(values, false);
            return new Grouping.ValueGrouping(groups.VB(true), groupIndexes).WH<T>();
        }


        /// <summary>
        /// Groups the values in the specified collection into quantiles.
        /// </summary>
        /// <typeparam name="T">The type of the element that is used to create the groups.</typeparam>
        /// <param name="values">The values that define the grouping.</param>
        /// <param name="count">The number of quantiles.</param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        /// <remarks>
        /// Groups together elements into quantiles. For instance, if the <pare>values</pare> parameter
        /// contains the elements 1, 2, 3, 2, 1, 5, then the output would be: <c>[(1, 1), (2, 2, 3), (5)]</c>.
        /// </remarks>
        public static Grouping<long> ByQuantile<T>(IList<T> values, int count)
        {
            T[] sorted = values.ToArray<T>();
            int[] order = PV.O(sorted.Length);
            // This sorts the copied values and applies the same permutation to order. order[k]
            // then holds the original position of the k-th smallest value, and the quantile groups
            // are read from it.
            PV.AB<T, int>(sorted, order);
            int[] starts = new int[count + 1];
            double length = (double)sorted.Length;
            for (int i = 1; i < count; i++)
            {
                // starts[i] = ceil(i*N/count) splits the sorted positions into count runs whose
                // sizes differ by at most one. starts[0] stays 0, and starts[count] is set to N
                // after the loop. For example, N = 6 and count = 3 give starts 0, 2, 4, 6.
                starts[i] = (int)Math.Ceiling((double)i * length / count);
            }
            starts[count] = sorted.Length;
            return new Grouping.QuantileGrouping(Index.Default(count), order, starts).WH<long>();
        }


        /// <summary>
        /// Groups the index into adjacent windows of the specified size.
        /// </summary>
        /// <param name="index">The index that is used to create the grouping.</param>
        /// <param name="size">The size of the grouping windows.</param>
        /// <param name="offset">The row offset used to define the final grouping index.</param>
        /// <param name="includePartialWindows">Should partial windows be included.</param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        public static IGrouping Window(IIndex index, int size, int offset = 0, bool includePartialWindows = false)
        {
            RAB.O(index, "index");
            if (size <= 0)
            {
                throw new ArgumentOutOfRangeException("size");
            }
            return new Grouping.KE(index, size, offset, includePartialWindows);
        }


        /// <summary>
        /// Groups the index into adjacent windows of the specified size.
        /// </summary>
        /// <typeparam name="T">The type of the element that is used to create the groups.</typeparam>
        /// <param name="index">The index that is used to create the grouping.</param>
        /// <param name="size">The size of the grouping windows.</param>
        /// <param name="offset">The row offset used to define the final grouping index.</param>
        /// <param name="includePartialWindows">Should partial windows be included.</param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        public static Grouping<T> Window<T>(Index<T> index, int size, int offset = -1, bool includePartialWindows = false)
        {
            RAB.O(index, "index");
            if (size <= 0)
            {
                throw new ArgumentOutOfRangeException("size");
            }
            if (offset < 0)
            {
                // For typed indexes, a negative offset means the default of size - 1. Each
                // window's key is then the index entry at the window's last element.
                offset = size - 1;
            }
            return new Grouping.KE(index, size, offset, includePartialWindows).WH<T>();
        }


        /// <summary>
        /// Groups the index into growing windows, starting at the front of the index.
        /// </summary>
        /// <param name="index">The index that is used to create the grouping.</param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        public static IGrouping ExpandingWindow(IIndex index)
        {
            RAB.O(index, "index");
            return new Grouping.LE(index);
        }


        /// <summary>
        /// Groups the index into growing windows, starting at the front of the index.
        /// </summary>
        /// <typeparam name="T">The type of the elements that are used to create the groups.</typeparam>
        /// <param name="index">The index that is used to create the grouping.</param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        public static Grouping<T> ExpandingWindow<T>(Index<T> index)
        {
            RAB.O(index, "index");
            return new Grouping.LE(index).WH<T>();
        }


        /// <summary>
        /// Groups the index into variable length windows depending on a condition.
        /// </summary>
        /// <typeparam name="T">The type of the elements that are used to create the groups.</typeparam>
        /// <param name="index">The index that is used to create the grouping.</param>
        /// <param name="condition">The condition that determines the size of the windows.</param>
        /// <param name="incremental">
        /// Determines whether incremental calculation is requested.
        /// </param>
        /// <param name="direction">
        /// Indicates whether the windows should be created in a forward or backward direction.
        /// </param>
        /// <remarks>
        /// <para>
        /// Groups together elements as long as the specified condition is true. The condition is
        /// evaluated with pairs of elements, for the different windows.
        /// </para>
        /// </remarks>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        public static Grouping<T> VariableWindow<T>(Index<T> index, Func<T, T, bool> condition, bool incremental, Direction direction)
        {
            RAB.O(index, "index");
            RAB.O(condition, "condition");
            return new Grouping.VariableWindowGrouping<T>(index, condition, direction, incremental);
        }


        /// <summary>
        /// Groups the index into variable length windows using a time range.
        /// </summary>
        /// <param name="index">The index that is used to create the grouping.</param>
        /// <param name="distance">The size of the window as a number of time intervals.</param>
        /// <param name="direction">
        /// Indicates whether the windows should be created in a forward or backward direction.
        /// </param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        /// <remarks>
        /// Groups together elements as long as the elements is within the specified distance from the
        /// first element in the window.
        /// </remarks>
        public static Grouping<DateTime> RangeWindow(Index<DateTime> index, TimeSpan distance, Direction direction = Direction.Forward)
        {
            Func<DateTime, DateTime, bool> condition = delegate (DateTime a, DateTime b)
            {
                return b - a < distance;
            };
            return new Grouping.VariableWindowGrouping<DateTime>(index, condition, direction, true);
        }


        /// <summary>
        /// Groups the index into variable length windows using a range specified in values.
        /// </summary>
        /// <param name="index">The index that is used to create the grouping.</param>
        /// <param name="distance">The size of the window.</param>
        /// <param name="direction">
        /// Indicates whether the windows should be created in a forward or backward direction.
        /// </param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        /// <remarks>
        /// Groups together elements as long as the elements is within the specified distance from the
        /// first element in the window.
        /// </remarks>
        public static Grouping<double> RangeWindow(Index<double> index, double distance, Direction direction = Direction.Forward)
        {
            Func<double, double, bool> condition = delegate (double a, double b)
            {
                // The test is strict and half-open, as in the DateTime overload. With distance 2.0
                // and keys 1.0, 2.5 and 3.0, the window at 1.0 holds 1.0 and 2.5. It stops at 3.0
                // because 3.0 - 1.0 is not less than 2.0.
                return b - a < distance;
            };
            return new Grouping.VariableWindowGrouping<double>(index, condition, direction, true);
        }


        /// <summary>
        /// Partitions the index into chunks of the specified size.
        /// </summary>
        /// <typeparam name="T">The type of the elements that are used to create the groups.</typeparam>
        /// <param name="values">The elements that define the grouping.</param>
        /// <param name="size">The size of the window used for the partition.</param>
        /// <param name="alignToEnd">Indicates whether to align the partition on the end.</param>
        /// <param name="skipIncomplete">
        /// Indicates whether to skip the partial partitions at the start or end.
        /// </param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        /// <remarks>
        /// Groups together elements into partitions. For instance, if the <pare>index</pare> parameter
        /// contains the elements 1, 2, 3, 4, 5, 6, 7 and the <pare>size</pare> parameter is 3, then
        /// the output would be: <c>[(1, 2, 3), (4, 5, 6), (7)]</c>.
        /// </remarks>
        public static Grouping<T> Partition<T>(IList<T> values, int size, bool alignToEnd = false, bool skipIncomplete = false)
        {
            RAB.O(values, "values");
            if (size <= 0)
            {
                throw new ArgumentOutOfRangeException("size");
            }
            int fullCount = values.Count / size;
            int remainder = values.Count % size;
            int[] boundaries;
            if (skipIncomplete && remainder > 0)
            {
                boundaries = new int[fullCount + 1];
                int shift = alignToEnd ? remainder : 0;
                for (int i = 0; i < boundaries.Length; i++)
                {
                    // This fills the start positions of the full chunks and the end of the last
                    // one. The keys loop below reads boundaries.Length - 1 entries.
                    boundaries[i] = shift + i * size;
                }
            }
            else
            {
                boundaries = new int[fullCount + 1];
                boundaries[0] = 0;
                // Here shift moves every boundary after the first one, so the first partition
                // takes the remainder elements. For example, with 7 values, size 3 and alignToEnd
                // false, the shift is 1 and the boundaries are 0, 4, 7.
                int shift = alignToEnd ? 0 : remainder;
                for (int j = 1; j < boundaries.Length; j++)
                {
                    boundaries[j] = shift + j * size;
                }
                // This overwrites the last boundary with values.Count, so the final chunk always
                // ends at the end of the list whatever shift was used.
                boundaries[fullCount] = values.Count;
            }
            T[] keys = new T[boundaries.Length - 1];
            if (alignToEnd)
            {
                for (int k = 0; k < keys.Length; k++)
                {
                    // With end alignment, each partition's key is the last element in that
                    // partition. Otherwise the key is its first element.
                    keys[k] = values[boundaries[k + 1] - 1];
                }
            }
            else
            {
                for (int l = 0; l < keys.Length; l++)
                {
                    keys[l] = values[boundaries[l]];
                }
            }
            return new Grouping.RangeGrouping(Index.Create<T>(keys, false), boundaries).WH<T>();
        }


        /// <summary>
        /// Partitions the index using a comparison between neighboring elements.
        /// </summary>
        /// <typeparam name="T">The type of the elements that are used to create the groups.</typeparam>
        /// <param name="index">The index that is used to create the grouping.</param>
        /// <param name="condition">The condition that determines the size of the windows.</param>
        /// <param name="direction">
        /// Indicates whether the windows should be created in a forward or backward direction.
        /// </param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        /// <remarks>
        /// Groups together elements as long as the specified condition is true. The condition is
        /// evaluated with pairs of elements, not for all elements in the partition.
        /// </remarks>
        public static Grouping<T> VariablePartition<T>(IList<T> index, Func<T, T, bool> condition, Direction direction = Direction.Forward)
        {
            RAB.O(index, "index");
            RAB.O(condition, "condition");
            List<int> boundaries = new List<int>();
            List<T> keys = new List<T>();
            if (direction != Direction.Forward)
            {
                // The backward pass walks from the end of the list. Each group extends toward the
                // front for as long as condition(key, earlier) holds, and the group's key is its
                // last element. The lists are built in reverse and flipped at the end, so the
                // boundaries come out ascending, from 0 to Count.
                int i = index.Count - 1;
                boundaries.Add(index.Count);
                int next;
                for (; i >= 0; i = next)
                {
                    T key = index[i];
                    next = i - 1;
                    while (next >= 0 && condition(key, index[next]))
                    {
                        next--;
                    }
                    boundaries.Add(next + 1);
                    keys.Add(key);
                }
                boundaries.Reverse();
                keys.Reverse();
            }
            else
            {
                boundaries.Add(0);
                int j = 0;
                while (j < index.Count)
                {
                    T key = index[j];
                    int next = j + 1;
                    // The condition always compares against the group's first key, not against the
                    // previous neighbour. A group therefore ends at the first element that fails
                    // the condition against its key.
                    while (next < index.Count && condition(key, index[next]))
                    {
                        next++;
                    }
                    boundaries.Add(next);
                    keys.Add(key);
                    j = next;
                }
            }
            return new Grouping.RangeGrouping(Index.Create<T>(keys, false), boundaries.ToArray()).WH<T>();
        }


        /// <summary>
        /// Groups the indexes of the old index into the bins of the new index. Aggregating the data
        /// of the original index can then generate a resampled data set.
        /// </summary>
        /// <typeparam name="R">The type of the elements in the new index.</typeparam>
        /// <param name="oldIndex">The original index, which is resampled.</param>
        /// <param name="newIndex">The new index, which defines the resampling.</param>
        /// <param name="direction">
        /// The direction of the resampling. If <c>Forward</c>, bin values are assigned in the forward
        /// direction. If <c>Backward</c>, bin values are assigned in the backward direction.
        /// </param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        /// <remarks>
        /// <para>
        /// The index is resampled by assigning values to bins, by rounding values down, in accordance
        /// to the direction parameter.
        /// </para>
        /// </remarks>
        public static Grouping<R> Resample<R>(Index<R> oldIndex, Index<R> newIndex, Direction direction)
        {
            RAB.O(oldIndex, "oldIndex");
            RAB.O(newIndex, "newIndex");
            if (!oldIndex.IsSorted)
            {
                throw new InvalidOperationException("Resampling is only allowed on sorted indexes.");
            }
            if (oldIndex.SortOrder != newIndex.SortOrder)
            {
                throw new InvalidOperationException("To resample, both indexes must have the same sort order.");
            }
            int[] boundaries = new int[newIndex.Length + 1];
            Comparer<R> comparer = Comparer<R>.Default;
            int sign = (newIndex.SortOrder == SortOrder.Ascending) ? 1 : -1;
            switch (direction)
            {
                case Direction.Forward:
                    {
                        int position = 0;
                        for (int i = 0; i < newIndex.Length; i++)
                        {
                            R bin = newIndex[i];
                            // The forward direction gives bin i the old positions from the first
                            // element not before newIndex[i] up to, but not including, the start
                            // of bin i+1. Old elements that come before the first bin are left
                            // out, because boundaries[0] can be greater than 0. The sign factor
                            // flips the comparison for descending indexes, so one loop serves both
                            // sort orders.
                            while (position < oldIndex.Length && sign * comparer.Compare(oldIndex[position], bin) < 0)
                            {
                                position++;
                            }
                            boundaries[i] = position;
                        }
                        // The last bin always runs to the end of the old index, so it collects
                        // every trailing element.
                        boundaries[newIndex.Length] = oldIndex.Length;
                        break;
                    }
                case Direction.Backward:
                    {
                        int position = oldIndex.Length - 1;
                        for (int j = newIndex.Length - 1; j >= 0; j--)
                        {
                            R bin = newIndex[j];
                            while (position >= 0 && sign * comparer.Compare(oldIndex[position], bin) > 0)
                            {
                                position--;
                            }
                            // The backward direction gives bin j the old elements after bin j-1
                            // and up to and including newIndex[j]. Old elements beyond the last
                            // bin are dropped, because boundaries[Length] can be less than
                            // oldIndex.Length.
                            boundaries[j + 1] = position + 1;
                        }
                        // The first bin always starts at position 0, so it collects every element
                        // before the first bin value.
                        boundaries[0] = 0;
                        break;
                    }
            }
            return new Grouping.RangeGrouping(newIndex, boundaries).WH<R>();
        }


        /// <summary>
        /// Resamples the bins of a recurrence over the specified <see cref="T:Extreme.Mathematics.DateTimeRange" />.
        /// </summary>
        /// <param name="index">The original index, which is resampled.</param>
        /// <param name="recurrence">
        /// An object that describes a system of recurring bins over the specified range.
        /// </param>
        /// <param name="direction">
        /// The direction of the resampling. If <c>Forward</c>, data is assigned to bins in the forward
        /// direction. If <c>Backward</c>, data is assigned to bins in the backward direction.
        /// </param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        /// <remarks>
        /// <para>
        /// The date index of the recurrence must include all dates in the present index.
        /// </para>
        /// </remarks>
        public static Grouping<DateTime> Resample(Index<DateTime> index, Recurrence recurrence, Direction direction = Direction.Backward)
        {
            RAB.O(index, "index");
            RAB.O(recurrence, "recurrence");
            Index<DateTime> dateIndex;
            switch (index.SortOrder)
            {
                case SortOrder.Ascending:
                case SortOrder.Descending:
                    // For a sorted index, the first and last entries are the extremes. This holds
                    // for both ascending and descending order, because CreateDateIndex receives
                    // them in index order. An unsorted index falls through to an explicit Min and
                    // Max.
                    dateIndex = recurrence.CreateDateIndex(index[0], index[index.Length - 1]);
                    break;
                default:
                    {
                        DenseVector<DateTime> dates = Vector<DateTime>.Create(index.ToArray(), true);
                        dateIndex = recurrence.CreateDateIndex(dates.Min(), dates.Max());
                        break;
                    }
            }
            // This reuses Resample<R>, which throws when the index is not sorted, so an unsorted
            // index still fails after a date index has been created for it.
            return Grouping.Resample<DateTime>(index, dateIndex, direction);
        }


        /// <summary>
        /// Creates an <see cref="IGrouping" /> that is two-dimensional, so that aggregations can yield
        /// pivot tables.
        /// </summary>
        /// <typeparam name="R">The type of the row values.</typeparam>
        /// <typeparam name="C">The type of the column values.</typeparam>
        /// <param name="rowValues">The row values.</param>
        /// <param name="columnValues">The column values.</param>
        /// <remarks>
        /// <para>
        /// Each pair, in the first and second input ranges, must exist in one and only one of the cells
        /// of the resulting grouping.
        /// </para>
        /// </remarks>
        /// <returns>A <see cref="Pivot{R,C}" /> that summarizes the pivot table.</returns>
        public static Pivot<R, C> Pivot<R, C>(IList<R> rowValues, IList<C> columnValues)
        {
            RAB.O(rowValues, "rowValues");
            RAB.O(columnValues, "columnValues");
            if (rowValues.Count != columnValues.Count)
            {
                throw new DimensionMismatchException();
            }
            GF<R> rowGroups = new GF<R>();
            // Both axes are numbered first. BF.O then combines the column and row group numbers
            // into cell memberships, with offsets marking where each cell starts in indexes.
            int[] rowIndexes = rowGroups.VB(rowValues, true);
            GF<C> columnGroups = new GF<C>();
            int[] columnIndexes = columnGroups.VB(columnValues, true);
            int[] offsets;
            int cellCount;
            int[] indexes = BF.O(columnGroups, columnIndexes, rowGroups, rowIndexes, out offsets, out cellCount);
            return new Pivot<R, C>(rowGroups.VB(true), columnGroups.VB(true), indexes, offsets);
        }


        /// <summary>
        /// Groups the values in the specified collection by value.
        /// </summary>
        /// <typeparam name="T">The type of the element that is used to create the groups.</typeparam>
        /// <param name="keys">The values that define the grouping.</param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        public static Grouping<T> Group<T>(this IList<T> keys)
        {
            return Grouping.ByValue<T>(keys);
        }


        /// <summary>
        /// Groups the values in the specified collection by value.
        /// </summary>
        /// <typeparam name="T">The type of the element that is used to create the groups.</typeparam>
        /// <param name="keys">The values that define the grouping.</param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        public static Grouping<T> Group<T>(this IEnumerable<T> keys)
        {
            // The sequence is copied into an array first, because ByValue needs indexed access.
            return Grouping.ByValue<T>(keys.ToArray<T>());
        }


        /// <summary>
        /// Groups the values in the specifed collection by value, using the specified comparer to
        /// compare the values.
        /// </summary>
        /// <typeparam name="T">The type of the element that is used to create the groups.</typeparam>
        /// <param name="keys">The values that define the grouping.</param>
        /// <param name="comparer">The comparer that determines whether two values are equal.</param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        public static Grouping<T> Group<T>(this IList<T> keys, IEqualityComparer<T> comparer)
        {
            return Grouping.ByValue<T>(keys, comparer);
        }


        /// <summary>
        /// Groups the values in the specifed collection by value, using the specified comparer to
        /// compare the values.
        /// </summary>
        /// <typeparam name="T">The type of the element that is used to create the groups.</typeparam>
        /// <param name="keys">The values that define the grouping.</param>
        /// <param name="comparer">The comparer that determines whether two values are equal.</param>
        /// <returns>An <see cref="IGrouping" /> that describes the grouping.</returns>
        public static Grouping<T> Group<T>(this IEnumerable<T> keys, IEqualityComparer<T> comparer)
        {
            return Grouping.ByValue<T>(keys.ToArray<T>(), comparer);
        }


        internal static IList<T> GetSubset<T>(this IList<T> values, int[] indexes)
        {
            Vector<T> vector = values as Vector<T>;
            if (!ReferenceEquals(vector, null))
            {
                return vector[indexes];
            }
            // Only Vector<T> supports subsetting by an index array here. Any other IList throws.
            throw new NotSupportedException();
        }
    }
}
