using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis
{
    public static partial class Grouping
    {
        /// <summary>
        /// Creates a grouping of values by the interval of <paramref name="intervals"/> that holds each; values
        /// outside the intervals belong to no group.
        /// </summary>
        public static Grouping<Interval<T>> ByValue<T>(IList<T> values, IntervalIndex<T> intervals)
            where T : IComparable<T>
        {
            Check.NotNull(values, "values");
            Check.NotNull(intervals, "intervals");
            return new GroupingByKeys(intervals, intervals.Lookup(values)).As<Interval<T>>();
        }

        // The window of position i holds the elements max(0, i - offset) to i - offset + size - 1 (with partial
        // windows) or i to i + size - 1 (without), cut at the end of the values; a window with fewer than the
        // minimum count of values is missing.
        internal partial class MovingWindowGrouping
        {
            public MovingWindowGrouping(IIndex index, int size, int offset, bool includePartialWindows, int minimumCount)
                : base(index)
            {
                this.size = size;
                this.offset = offset;
                this.includePartialWindows = includePartialWindows;
                this.minimumCount = minimumCount;
            }

            Vector<U> ProcessMovingWindow<T, U>(Vector<T> values, IAccumulator<T, U> accumulator, Vector<U> result)
            {
                return Slide(values, accumulator, result, false);
            }

            Vector<U> ProcessMovingWindowWithMissingValues<T, U>(Vector<T> values, IAccumulator<T, U> accumulator, Vector<U> result)
            {
                return Slide(values, accumulator, result, true);
            }

            /// <summary>Moves the window over the values, adding the entering and removing the leaving values.</summary>
            Vector<U> Slide<T, U>(Vector<T> values, IAccumulator<T, U> accumulator, Vector<U> result, bool skipMissing)
            {
                int startShift = includePartialWindows ? -offset : 0, first = 0, end = 0, count = 0;
                for (int i = 0; i < Count; i++)
                {
                    int newFirst = Math.Max(startShift + i, 0), newEnd = Math.Min(startShift + i + size, values.Length);
                    for (; end < newEnd; end++)
                        if (!skipMissing || !values.IsMissing(end)) { accumulator.Add(values.GetValue(end)); count++; }
                    for (; first < newFirst; first++)
                        if (!skipMissing || !values.IsMissing(first)) { accumulator.Remove(values.GetValue(first)); count--; }
                    if (newEnd - newFirst >= minimumCount && accumulator.HasValue) result.SetValue(accumulator.CurrentValue, i);
                    else result.SetMissing(i);
                }
                return result;
            }

            Vector<U> ProcessMovingWindowWithMissingValues<U>(Vector<double> values1, Vector<double> values2,
                IAccumulator2<double, U> accumulator, Vector<U> result)
            {
                Func<int, bool> present = j => !values1.IsMissing(j) && !values2.IsMissing(j);
                for (int j = 0; j < Math.Min(size, values1.Length); j++)
                    if (present(j)) accumulator.Add(values1.GetValue(j), values2.GetValue(j));
                for (int i = 0; i < Count; i++)
                {
                    if (i > 0)
                    {
                        if (present(i - 1)) accumulator.Remove(values1.GetValue(i - 1), values2.GetValue(i - 1));
                        int last = i + size - 1;
                        if (last < values1.Length && present(last)) accumulator.Add(values1.GetValue(last), values2.GetValue(last));
                    }
                    if (accumulator.HasValue) result.SetValue(accumulator.CurrentValue, i);
                    else result.SetMissing(i);
                }
                return result;
            }
        }

        internal partial class ExpandingWindowGrouping
        {
            /// <summary>The accumulation of the values up to each position, missing values left out.</summary>
            Vector<U> ProcessExpandingWindowWithMissingValues<U>(Vector<double> values, IAccumulator<double, U> accumulator, Vector<U> result)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (!values.IsMissing(i)) accumulator.Add(values.GetValue(i));
                    if (accumulator.HasValue) result.SetValue(accumulator.CurrentValue, i);
                    else result.SetMissing(i);
                }
                return result;
            }

            Vector<U> ProcessExpandingWindowWithMissingValues<U>(Vector<double> values1, Vector<double> values2,
                IAccumulator2<double, U> accumulator, Vector<U> result)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (!values1.IsMissing(i) && !values2.IsMissing(i)) accumulator.Add(values1.GetValue(i), values2.GetValue(i));
                    if (accumulator.HasValue) result.SetValue(accumulator.CurrentValue, i);
                    else result.SetMissing(i);
                }
                return result;
            }
        }
    }

    /// <summary>
    /// The result of a cross tabulation: the positions of the observations in each cell of a table whose rows are
    /// the distinct row values and whose columns are the distinct column values.
    /// </summary>
    public class Pivot
    {
        readonly IIndex rowIndex, columnIndex;
        readonly int[] indexes, cellStarts;

        /// <param name="indexes">The positions of the observations, cell by cell (row-major).</param>
        /// <param name="cellStarts">Where each cell's positions begin in <paramref name="indexes"/>, and their end.</param>
        internal Pivot(IIndex rowIndex, IIndex columnIndex, int[] indexes, int[] cellStarts)
        {
            this.rowIndex = rowIndex;
            this.columnIndex = columnIndex;
            this.indexes = indexes;
            this.cellStarts = cellStarts;
        }

        public IIndex RowIndex => rowIndex;
        public IIndex ColumnIndex => columnIndex;

        /// <summary>The positions of the observations in the cell of row <paramref name="row"/> and column <paramref name="column"/>.</summary>
        public IEnumerable<int> GetIndexes(int row, int column)
        {
            int cell = row * columnIndex.Length + column;
            for (int k = cellStarts[cell]; k < cellStarts[cell + 1]; k++) yield return indexes[k];
        }

        /// <summary>The number of observations in each cell.</summary>
        protected Matrix<double> CountsMatrix()
        {
            int columns = columnIndex.Length;
            var counts = Matrix.Create<double>(rowIndex.Length, columns, (i, j) => cellStarts[i * columns + j + 1] - cellStarts[i * columns + j]);
            counts.RowIndex = rowIndex;
            counts.ColumnIndex = columnIndex;
            return counts;
        }
    }
}

namespace Extreme
{
    /// <summary>
    /// Numbers the distinct values of a list: each value gets the number of its group, and the groups' keys are
    /// extracted afterwards. Missing values belong to no group (number -1).
    /// </summary>
    internal class GroupHelper<T>
    {
        readonly Dictionary<T, int> numbers;
        readonly List<T> keys = new List<T>();
        readonly List<int[]> codings = new List<int[]>();
        bool sorted;

        public GroupHelper() : this(null, 0) { }

        public GroupHelper(IEqualityComparer<T> comparer, int capacity)
        {
            numbers = new Dictionary<T, int>(capacity, comparer ?? ElementType<T>.EqualityComparer);
        }

        /// <summary>The group number of each value, in the order the keys first appear (until they are sorted).</summary>
        public int[] Group(IList<T> values, bool skipDataCopy)
        {
            var result = new int[values.Count];
            bool hasMissing = ElementType<T>.HasMissingValueRepresentation;
            for (int i = 0; i < result.Length; i++)
            {
                T value = values[i];
                if (value == null || hasMissing && ElementType<T>.EqualityComparer.Equals(value, ElementType<T>.MissingValue))
                {
                    result[i] = -1;
                    continue;
                }
                if (!numbers.TryGetValue(value, out int number))
                {
                    number = keys.Count;
                    numbers.Add(value, number);
                    keys.Add(value);
                }
                result[i] = number;
            }
            codings.Add(result);
            return result;
        }

        /// <summary>
        /// The keys of the groups. With <paramref name="sort"/>, keys of an ordered type are put in ascending order
        /// and the group numbers handed out so far are renumbered to match.
        /// </summary>
        public Index<T> ExtractKeys(bool sort)
        {
            if (sort && !sorted && ElementType<T>.IsOrdered)
            {
                sorted = true;
                var order = Enumerable.Range(0, keys.Count).ToArray();
                var sortedKeys = keys.ToArray();
                Array.Sort(sortedKeys, order, ElementType<T>.Comparer);
                var renumber = new int[order.Length];
                for (int k = 0; k < order.Length; k++) renumber[order[k]] = k;
                foreach (var coding in codings)
                    for (int i = 0; i < coding.Length; i++)
                        if (coding[i] >= 0) coding[i] = renumber[coding[i]];
                keys.Clear();
                keys.AddRange(sortedKeys);
                numbers.Clear();
                for (int k = 0; k < keys.Count; k++) numbers.Add(keys[k], k);
            }
            return new ArrayIndex<T>(keys.ToArray(), false);
        }
    }

    internal static class PivotHelper
    {
        /// <summary>
        /// Sorts the positions of the observations by cell (row-major): returns them, and in <paramref name="cellStarts"/>
        /// where each cell's positions begin (one more entry for the end). Observations with a missing row or column
        /// value are left out.
        /// </summary>
        public static int[] BuildPivot(IIndex columnKeys, int[] columnCodes, IIndex rowKeys, int[] rowCodes,
            out int[] cellStarts, out int columnCount)
        {
            columnCount = columnKeys.Length;
            int cells = rowKeys.Length * columnCount;
            cellStarts = new int[cells + 1];
            for (int i = 0; i < rowCodes.Length; i++)
                if (rowCodes[i] >= 0 && columnCodes[i] >= 0) cellStarts[rowCodes[i] * columnCount + columnCodes[i] + 1]++;
            for (int c = 0; c < cells; c++) cellStarts[c + 1] += cellStarts[c];
            var next = (int[])cellStarts.Clone();
            var indexes = new int[cellStarts[cells]];
            for (int i = 0; i < rowCodes.Length; i++)
                if (rowCodes[i] >= 0 && columnCodes[i] >= 0) indexes[next[rowCodes[i] * columnCount + columnCodes[i]]++] = i;
            return indexes;
        }
    }

    internal static class Sorting<T>
    {
        /// <summary>Sorts <paramref name="keys"/> in ascending order and puts <paramref name="items"/> in the same order.</summary>
        public static void QuickSort<U>(T[] keys, U[] items)
        {
            Array.Sort(keys, items, Comparer<T>.Default);
        }
    }

    internal static partial class ArrayHelper
    {
        /// <summary>The positions 0, 1, ..., <paramref name="length"/> - 1.</summary>
        public static int[] Generate(int length) { return FillElements(length, i => i); }

        public static T[] Generate<T>(int length, Func<int, T> generator) { return FillElements(length, generator); }
    }

    internal static class DateTimeExtensions
    {
        public static DateTime StartOfHour(DateTime date) { return new DateTime(date.Year, date.Month, date.Day, date.Hour, 0, 0, date.Kind); }
        public static DateTime StartOfDay(DateTime date) { return date.Date; }
        public static DateTime StartOfMonth(DateTime date) { return new DateTime(date.Year, date.Month, 1, 0, 0, 0, date.Kind); }
        public static DateTime StartOfYear(DateTime date) { return new DateTime(date.Year, 1, 1, 0, 0, 0, date.Kind); }
    }
}

namespace Extreme.Mathematics
{
    public abstract partial class Matrix<T>
    {
        /// <summary>A data frame whose columns are those of this matrix, labelled by its row and column indexes.</summary>
        public DataFrame<R, C> ToDataFrame<R, C>()
        {
            return DataFrame.FromMatrix(this, (Index<R>)RowIndex, (Index<C>)ColumnIndex);
        }
    }
}

namespace Extreme.Collections
{
    public partial class Recurrence
    {
        /// <summary>
        /// The recurrence dates from <paramref name="startDate"/> to <paramref name="endDate"/> (either order), extended
        /// with the last date before the first end when <paramref name="extendStart"/> is set, and with the first date after
        /// the last end when <paramref name="extendEnd"/> is set, unless those ends fall on recurrence dates.
        /// </summary>
        internal Index<DateTime> CreateDateTimeIndex(DateTime startDate, DateTime endDate, bool extendStart, bool extendEnd)
        {
            bool ascending = startDate <= endDate;
            var dates = new System.Collections.Generic.List<DateTime>();
            FillDates(startDate, endDate, dates);
            if (extendStart && (dates.Count == 0 || dates[0] != startDate))
            {
                var before = new System.Collections.Generic.List<DateTime>();
                FillDates(startDate, Increment(startDate, ascending ? -2 * period : 2 * period), before);
                if (before.Count > 0) dates.Insert(0, before[0]);
            }
            if (extendEnd && (dates.Count == 0 || dates[dates.Count - 1] != endDate))
            {
                var after = new System.Collections.Generic.List<DateTime>();
                FillDates(endDate, Increment(endDate, ascending ? 2 * period : -2 * period), after);
                if (after.Count > 0) dates.Add(after[0]);
            }
            return Index.Create(dates, false);
        }
    }
}

namespace Extreme.DataAnalysis
{
    public static partial class Grouping
    {
        internal partial class GroupingByKeys
        {
            /// <summary>Aggregates the values of each group from the positions of its members.</summary>
            Vector<U> AggregateByGroup<U>(Vector<U> result, Func<Array1D<int>, int, (bool, U)> aggregate)
            {
                var members = new List<int>[Count];
                for (int k = 0; k < members.Length; k++) members[k] = new List<int>();
                for (int i = 0; i < groupKeys.Length; i++)
                    if (groupKeys[i] >= 0) members[groupKeys[i]].Add(i);
                for (int k = 0; k < members.Length; k++)
                {
                    var (ok, value) = aggregate(new Array1D<int>(members[k].ToArray()), members[k].Count);
                    if (ok) result.SetValue(value, k); else result.SetMissing(k);
                }
                return result;
            }
        }
    }
}
