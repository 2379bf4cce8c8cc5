using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Calculus;
using Extreme.Mathematics.LinearAlgebra;

using Extreme.Statistics;

namespace Extreme.DataAnalysis
{
    partial class Grouping
    {

        /// <summary>
        /// Gives a result vector its storage and attaches the group keys as its index. A vector
        /// passed in by the caller is reused as it is; only its index is replaced.
        /// </summary>
        internal static void InitializeResult<A>(IIndex index, int length,
            bool valueForEachGroup, ref Vector<A> result)
        {
            if (result == null)
            {
                // When empty groups produce no value and A cannot represent missing values itself,
                // a categorical vector is used instead, so missing entries can still be marked.
                if (valueForEachGroup || ElementType<A>.HasMissingValueRepresentation)
                {
                    result = Vector.Create<A>(length);
                }
                else
                {
                    result = Vector.CreateCategorical<A>(length);
                }
            }
            result.Index = index;
        }

        #region Factory methods for creating grouping objects
        /// <summary>
        /// Creates a grouping based on the distinct values in the collection.
        /// </summary>
        /// <typeparam name="T">The type of elements.</typeparam>
        /// <param name="values">A collection of values.</param>
        /// <returns>A <see cref="Grouping{T}"/> object.</returns>
        public static Grouping<T> ByValue<T>(IList<T> values)
        {

            // skipDataCopy is false, so the grouping keeps its own copy of the data rather than a
            // view of the caller's list.
            GroupHelper<T> helper = new GroupHelper<T>();
            var groupKeys = helper.Group(values, skipDataCopy: false);
            // Keys come out in the order given by ExtractKeys; the per-element group numbers in
            // groupKeys refer to positions in that key list.
            return new GroupingByKeys(helper.ExtractKeys(true), groupKeys).As<T>();
        }

        /// <summary>
        /// Creates a grouping based on the distinct values in the collection, 
        /// using the specified equality comparer to determine what counts as
        /// a distinct value.
        /// </summary>
        /// <typeparam name="T">The type of elements.</typeparam>
        /// <param name="values">A collection of values.</param>
        /// <param name="comparer">The <see cref="IEqualityComparer{T}"/> to 
        /// compare values.</param>
        /// <returns>
        /// A <see cref="Grouping{T}"/> object.
        /// </returns>
        public static Grouping<T> ByValue<T>(IList<T> values, IEqualityComparer<T> comparer)
        {
            Check.NotNull(values, "values");

            // The capacity hint is the element count, the upper bound on the number of distinct
            // values.
            GroupHelper<T> helper = new GroupHelper<T>(comparer, values.Count);
            var groupKeys = helper.Group(values, skipDataCopy: false);
            return new GroupingByKeys(helper.ExtractKeys(true), groupKeys).As<T>();
        }



        /// <summary>
        /// Creates a grouping based on a quantile count.
        /// </summary>
        /// <typeparam name="T">The type of the values in the collection.</typeparam>
        /// <param name="values">A collection of values.</param>
        /// <param name="count">The number of quantile buckets to use.</param>
        /// <returns>
        /// A <see cref="Grouping{T}"/> object.
        /// </returns>
        public static Grouping<long> ByQuantile<T>(IList<T> values, int count)
        {
            // Sort the values
            T[] valuesArray = values.ToArray();
            // index starts as 0..n-1 and is permuted together with the values, so after sorting it
            // holds the original position of each sorted element.
            int[] index = ArrayHelper.Generate(valuesArray.Length);
            Sorting<T>.QuickSort<int>(valuesArray, index);

            // counts holds count+1 boundaries into the sorted order; bucket k spans positions
            // counts[k] to counts[k+1]-1.
            int[] counts = new int[count + 1];
            counts[0] = 0;

            double N = valuesArray.Length;

            // Count the number of elements in each bucket
            for (int i = 1; i < count; i++)
            {
                // Boundaries are rounded up, so earlier buckets get the extra element. Example:
                // N=10, count=3 gives boundaries 0, 4, 7, 10, and buckets of 4, 3 and 3.
                counts[i] = (int)Math.Ceiling(i * N / count);
            }
            // The last boundary is always the full length, whatever the rounding gave.
            counts[counts.Length - 1] = values.Count;

            // The keys are 0..count-1. Each group is a contiguous run of sorted positions mapped
            // back through index.
            return new GroupingByContiguousIndexes(Index.Default(count), index, counts).As<long>();
        }

        /// <summary>
        /// Creates a grouping based on a sequence of quantiles.
        /// </summary>
        /// <typeparam name="T">The type of values in the collection.</typeparam>
        /// <param name="values">A collection of values.</param>
        /// <param name="quantiles">A collection of quantile values, between 0 
        /// and 1.</param>
        /// <returns>
        /// A <see cref="Grouping{T}"/> object.
        /// </returns>
        public static Grouping<Interval<double>> ByQuantile<T>(IList<T> values, IList<double> quantiles)
        {
            // Sort the values
            T[] valuesArray = values.ToArray();
            int[] index = ArrayHelper.Generate(valuesArray.Length);
            Sorting<T>.QuickSort<int>(valuesArray, index);

            // One boundary per quantile, so the quantile list is expected to start at 0 and end at
            // 1. Example: {0, 0.5, 1} with N=10 gives boundaries 0, 5, 10.
            int[] counts = new int[quantiles.Count];
            counts[0] = 0;

            double N = valuesArray.Length;

            // Count the number of elements in each bucket
            for (int i = 1; i < counts.Length; i++)
            {
                // Truncation rounds down here, which is unlike the ceiling used in the count-based
                // overload.
                counts[i] = (int) (N * quantiles[i]);
            }

            // Consecutive quantiles form the interval keys, so there is one interval fewer than
            // there are quantiles.
            IntervalIndex<double> keys = new IntervalIndex<double>(quantiles.ToArray());

            return new GroupingByContiguousIndexes(keys, index, counts).As<Interval<double>>();
        }

        /// <summary>
        /// Creates a grouping based on a sequence of intervals, determined
        /// by specified lower and upper bounds.
        /// </summary>
        /// <typeparam name="T">The type of values being grouped.</typeparam>
        /// <param name="values">A collection (list) of values.</param>
        /// <param name="lowerBound">The lower bound of the grouping intervals.</param>
        /// <param name="upperBound">The upper bound of the grouping intervals.</param>
        /// <param name="numberOfBins">The number of grouping intervals.</param>
        /// <returns>
        /// A <see cref="Grouping{T}"/> object.
        /// </returns>
        public static Grouping<Interval<T>> ByValue<T>(IList<T> values, T lowerBound, T upperBound, int numberOfBins)
            where T : IComparable<T>
        {
            // Splits [lowerBound, upperBound] into numberOfBins intervals; each value is then
            // grouped by the interval that holds it.
            var intervalIndex = new IntervalIndex<T>(lowerBound, upperBound, numberOfBins);
            return ByValue<T>(values, intervalIndex);
        }

        #endregion

        #region Factory methods for moving windows

        /// <summary>
        /// Fixed-size moving window. With the default offset (size-1) the window for position i
        /// ends at i. minCount applies only when no accumulator is available.
        /// </summary>
        public static IGrouping Window(IIndex index, int size,
            int offset = -1, bool includePartialWindows = false, int minCount = 0)
        {
            Check.NotNull(index, "index");

            if (size <= 0)
                throw new ArgumentOutOfRangeException("size");

            // Any negative offset means the default, a trailing window of size-1 earlier elements.
            if (offset < 0)
                offset = size - 1;

            return new MovingWindowGrouping(index, size, offset, includePartialWindows, minCount);
        }

        public static Grouping<T> Window<T>(Index<T> index, int size,
            int offset = -1, bool includePartialWindows = false, int minCount = 0)
        {
            Check.NotNull(index, "index");

            if (size <= 0)
                throw new ArgumentOutOfRangeException("size");

            if (offset < 0)
                offset = size - 1;

            var grouping = new MovingWindowGrouping(index, size, offset, includePartialWindows, minCount);

            return grouping.As<T>();
        }

        /// <summary>
        /// Windows over positions 0..length-1, keyed by position.
        /// </summary>
        public static Grouping<long> Window(int length, int size,
            int offset = -1, bool includePartialWindows = false, int minCount = 0)
        {
            return Window<long>(Index.Default(length), size, offset, includePartialWindows, minCount);
        }

        public static IGrouping ExpandingWindow(IIndex index)
        {
            Check.NotNull(index, "index");
            return new ExpandingWindowGrouping(index);
        }

        public static Grouping<T> ExpandingWindow<T>(Index<T> index)
        {
            Check.NotNull(index, "index");
            return new ExpandingWindowGrouping(index).As<T>();
        }

        /// <summary>
        /// Creates a variable-length moving window grouping based on a specified condition.
        /// </summary>
        /// <typeparam name="T">The type of the values in the index.</typeparam>
        /// <param name="index">The index for the defined grouping.</param>
        /// <param name="condition">A method that decides whether to include 
        /// values in a window.</param>
        /// <param name="incremental">Whether the window function is incremental.
        /// If false, the window function is recalculated from scratch for
        /// every window.</param>
        /// <param name="direction">Whether the window goes forward or backward
        /// from each element in the index.</param>
        public static Grouping<T> VariableWindow<T>(IList<T> index,
            Func<T, T, bool> condition, bool incremental, Direction direction)
        {
            Check.NotNull(index, "index");
            Check.NotNull(condition, "condition");

            // The index values are copied into a new Index, and condition compares each window's
            // first key with later keys.
            return new VariableWindowGrouping<T>(Index.Create(index), condition, direction, incremental);
        }

        /// <summary>
        /// Creates a variable-length moving window grouping from a range of 
        /// <see cref="DateTime"/> values.
        /// </summary>
        /// <param name="index">The index for the defined grouping.</param>
        /// <param name="distance">The distance to include.</param>
        /// <param name="direction">Whether the window goes forward or backward
        /// from each element in the index.</param>
        /// <returns>A <see cref="Grouping{T}"/> object of moving windows.</returns>
        public static Grouping<DateTime> RangeWindow(
            Index<DateTime> index, TimeSpan distance, Direction direction = Direction.Forward)
        {
            return new VariableWindowGrouping<DateTime>(index,
                delegate (DateTime a, DateTime b)
                {
                    // The window starts at a and takes b while b is strictly less than distance
                    // after a. Example: distance 1 day keeps 23:59 later but stops at exactly 24
                    // hours.
                    return (b - a) < distance;
                }, direction, true);
        }

        /// <summary>
        /// Creates a variable-length moving window grouping from a range of
        /// <see cref="double"/> values.
        /// </summary>
        /// <param name="index">The index for the defined grouping.</param>
        /// <param name="distance">The distance to include.</param>
        /// <param name="direction">Whether the window goes forward or backward
        /// from each element in the index.</param>
        /// <returns>A <see cref="Grouping{T}"/> object of moving windows.</returns>
        public static Grouping<double> RangeWindow(
            Index<double> index, double distance, Direction direction = Direction.Forward)
        {
            return new VariableWindowGrouping<double>(index,
                delegate (double a, double b)
                {
                    return (b - a) < distance;
                }, direction, true);
        }
        #endregion


        #region Factory methods for grouping along index values

        #region Partitions
        /// <summary>
        /// Creates a grouping that partitions a sequence, based on a given
        /// list of offsets.
        /// </summary>
        /// <param name="offsets">The offsets for the partition boundaries.
        /// The first and last offset denote the beginning and end of the
        /// sequence and should be 0 and its length, respectively.</param>
        /// <returns>A <see cref="Grouping{T}"/> object.</returns>
        public static Grouping<int> Partition(IList<int> offsets)
        {
            Check.NotNull(offsets, "offsets");

            int[] offsetArray = offsets.ToArray();
            // Every offset except the last is a key, so group k is keyed by its starting offset.
            // Example: {0,3,5} gives keys 0 and 3, with groups [0,3) and [3,5).
            var keys = offsetArray.Take(offsetArray.Length - 1);
            return new GroupingByContiguousRanges(
                Index.Create(keys), offsetArray).As<int>();
        }

        /// <summary>
        /// Creates grouping that partitions a sequence into evenly-sized
        /// partitions.
        /// </summary>
        /// <param name="length">The length of the sequence.</param>
        /// <param name="size">The partition size.</param>
        /// <returns>A <see cref="Grouping{T}"/> object.</returns>
        /// <remarks>The last element may, of course, be shorter than 
        /// <paramref name="size"/>.</remarks>
        public static Grouping<int> Partition(int length, int size)
        {
            // The count is the ceiling of length/size, plus one boundary. Example: length 10, size
            // 4 gives offsets 0, 4, 8, 10 and groups of 4, 4 and 2.
            int[] offsets = ArrayHelper.Generate<int>(2 + (length - 1) / size,
                delegate (int a) { return a * size; });

            // The last boundary is clamped to length, which shortens the final partition.
            offsets[offsets.Length - 1] = length;

            return Partition(offsets);
        }

        /// <summary>
        /// Creates a grouping that partitions a sequence of values into 
        /// specified evenly-sized groups.
        /// </summary>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="values">A collection of data.</param>
        /// <param name="size">The size of each partition.</param>
        /// <param name="alignToEnd">If true, the partitioning is done
        /// from the end rather than the beginning. Only matters when the
        /// partition length is not an even divisor of the index.</param>
        /// <param name="skipIncomplete">If true, partitions that are not
        /// the same length as the others in the group are omitted.</param>
        /// <returns>A <see cref="Grouping{T}"/> object.</returns>
        public static Grouping<T> Partition<T>(IList<T> values, int size,
            bool alignToEnd = false, bool skipIncomplete = false)
        {
            Check.NotNull(values, "values");
            if (size <= 0)
                throw new ArgumentOutOfRangeException("size");

            int[] offsets;

            // Example: 10 values, size 4 gives 2 complete partitions with 2 left over.
            int completePartitions = values.Count / size;
            int initialPartialPartitionLength = values.Count % size;

            // With skipIncomplete the leftover elements are dropped. When aligned to the end, the
            // dropped elements are the leading ones, because the first start is shifted by the
            // remainder.
            if (initialPartialPartitionLength == 0 || skipIncomplete)
            {
                // There are no partial partitions.
                offsets = new int[completePartitions + 1];

                // Offset of the first partition
                int startOfFirstPartition = alignToEnd ? initialPartialPartitionLength : 0; 
                
                for (int i = 0; i < offsets.Length; i++)
                    offsets[i] = startOfFirstPartition + i * size;
            }
            else
            {
                // There is a partial partition at one end.
                offsets = new int[completePartitions + 2];
                // offsets[0] stays 0, so the partial partition comes first. Example: 10 values,
                // size 4 gives 0, 2, 6, 10.
                if (alignToEnd)
                {
                    for (int i = 0; i < completePartitions; i++)
                        offsets[i+1] = initialPartialPartitionLength + i * size;
                }
                else
                {
                    // The partial partition comes last. Example: 10 values, size 4 gives 0, 4, 8,
                    // then 10 after the clamp below.
                    for (int i = 1; i < offsets.Length; i++)
                        offsets[i] = i * size;
                }
                offsets[offsets.Length - 1] = values.Count;
            }

            // Create the index
            T[] subGroupKeys = new T[offsets.Length - 1];
            // End-aligned groups are keyed by their last element and start-aligned groups by their
            // first. Keys may repeat if the values repeat.
            if (alignToEnd)
            {
                for (int i = 0; i < subGroupKeys.Length; i++)
                {
                    // The key of each sub-group is its last element
                    subGroupKeys[i] = values[offsets[i + 1] - 1];
                }
            }
            else
            {
                for (int i = 0; i < subGroupKeys.Length; i++)
                {
                    // The key of each sub-group is its first element
                    subGroupKeys[i] = values[offsets[i]];
                }
            }

            return new GroupingByContiguousRanges(
                Index.Create(subGroupKeys), offsets).As<T>();

        }

        /// <summary>
        /// Splits the sequence into consecutive runs. A run continues while condition(first element
        /// of the run, next element) holds. Each run is keyed by its first element in the scan
        /// direction.
        /// </summary>
        public static Grouping<T> VariablePartition<T>(IList<T> index, Func<T, T, bool> condition,
            Direction direction = Direction.Forward)
        {
            Check.NotNull(index, "index");
            Check.NotNull(condition, "condition");

            var offsets = new List<int>();
            var subGroupKeys = new List<T>();

            if (direction == Direction.Forward)
            {
                offsets.Add(0);
                int i = 0;
                while (i < index.Count)
                {
                    T startOfGroup = index[i];
                    int beginningOfNextGroup = i + 1;

                    // Each element is compared with the run's start, not with the previous
                    // element, so the runs are anchored to where they begin.
                    while (beginningOfNextGroup < index.Count
                        && condition(startOfGroup, index[beginningOfNextGroup]))
                    {
                        beginningOfNextGroup++;
                    }

                    offsets.Add(beginningOfNextGroup);
                    subGroupKeys.Add(startOfGroup);

                    i = beginningOfNextGroup;
                }
            }
            else
            {
                int j = index.Count - 1;
                // The boundaries are collected from the end backwards, then reversed, so that
                // offsets increase and the keys follow the same order.
                offsets.Add(index.Count);
                while (j >= 0)
                {
                    T startOfGroup = index[j];
                    int endOfNextGroup = j - 1;

                    while (endOfNextGroup >= 0
                        && condition(startOfGroup, index[endOfNextGroup]))
                    {
                        endOfNextGroup--;
                    }

                    offsets.Add(endOfNextGroup + 1);
                    subGroupKeys.Add(startOfGroup);

                    j = endOfNextGroup;
                }
                // For a backward scan, the key of each run is its last element in the original
                // order.
                offsets.Reverse();
                subGroupKeys.Reverse();
            }

            // Create the index
            Index<T> keys = Index.Create(subGroupKeys);

            return new GroupingByContiguousRanges(
                        keys, offsets.ToArray()).As<T>();
        }
        #endregion

        #region Resampling
        /// <summary>
        /// Creates a grouping by resampling an index.
        /// </summary>
        /// <typeparam name="R">The type of the index.</typeparam>
        /// <param name="oldIndex">The original index.</param>
        /// <param name="newIndex">The index describing the new values of the
        /// sample.</param>
        /// <param name="direction">The direction in which values are sampled:
        /// forward or backward.</param>
        /// <returns>A <see cref="Grouping{R}"/> object.</returns>
        public static Grouping<R> Resample<R>(Index<R> oldIndex, Index<R> newIndex, Direction direction)
        {
            Check.NotNull(oldIndex, "oldIndex");
            Check.NotNull(newIndex, "newIndex");

            // The merge scan below walks both indexes once, which relies on both being sorted the
            // same way.
            if (!oldIndex.IsSorted)
                throw new InvalidOperationException("Resampling is only allowed on sorted indexes.");

            if (oldIndex.SortOrder != newIndex.SortOrder)
                throw new InvalidOperationException("To resample, both indexes must have the same sort order.");

            int[] startAndEnd = new int[newIndex.Length + 1];
            Comparer<R> comparer = Comparer<R>.Default;
            // sign flips the comparisons so that one scan handles descending order as well.
            int sign = newIndex.SortOrder == SortOrder.Ascending ? 1 : -1;

            switch (direction)
            {
                case Direction.Forward:
                    int i = 0;
                    int j = 0;
                    while (j < newIndex.Length)
                    {
                        R t = newIndex[j];
                        // In the forward direction, group j starts at the first old key not before
                        // newIndex[j] and runs up to the start of group j+1. Old keys before
                        // newIndex[0] belong to no group.
                        while (i < oldIndex.Length && sign * comparer.Compare(oldIndex[i], t) < 0)
                            i++;
                        startAndEnd[j] = i;
                        j++;
                    }
                    startAndEnd[newIndex.Length] = oldIndex.Length;
                    break;
                case Direction.Backward:
                    i = oldIndex.Length - 1;
                    j = newIndex.Length - 1;
                    while (j >= 0)
                    {
                        R t = newIndex[j];
                        // In the backward direction, group j ends after the last old key not past
                        // newIndex[j]. Old keys after the last new key belong to no group.
                        while (i >= 0 && sign * comparer.Compare(oldIndex[i], t) > 0)
                            i--;
                        startAndEnd[j + 1] = i + 1;
                        j--;
                    }
                    startAndEnd[0] = 0;
                    break;
            }

            return new GroupingByContiguousRanges(newIndex, startAndEnd).As<R>();

        }

        /// <summary>
        /// Creates a grouping by resampling an index.
        /// </summary>
        /// <param name="index">The original index.</param>
        /// <param name="recurrence">The time recurrence describing the new values of the
        /// sample.</param>
        /// <param name="direction">The direction in which values are sampled:
        /// forward or backward.</param>
        /// <returns>A <see cref="Grouping{R}"/> object.</returns>
        public static Grouping<DateTime> Resample(Index<DateTime> index, Recurrence recurrence, Direction direction = Direction.Backward)
        {
            Check.NotNull(index, "index");
            Check.NotNull(recurrence, "recurrence");

            Index<DateTime> newIndex;
            switch (index.SortOrder)
            {
                case SortOrder.Ascending:
                case SortOrder.Descending:
                    // For a sorted index the first and last entries bound the range; for a
                    // descending index, index[0] is the larger one.
                    newIndex = recurrence.CreateDateTimeIndex(index[0], index[index.Length - 1],
                        direction == Direction.Forward, direction == Direction.Backward);
                    break;
                default:
                case SortOrder.None:
                    // An unsorted index needs a full scan for its bounds, although Resample below
                    // then rejects unsorted indexes.
                    var array = ArrayMath.AsVector(index.ToArray(), ArrayMutability.Immutable);
                    newIndex = recurrence.CreateDateTimeIndex(array.Min(), array.Max(),
                        direction == Direction.Forward, direction == Direction.Backward);
                    break;
            }

            return Resample(index, newIndex, direction);
        }



        #endregion

		#region Pivot
		/// <summary>
		/// Creates a grouping based on row and column values.
		/// </summary>
		/// <typeparam name="R">The type of the row values.</typeparam>
		/// <typeparam name="C">The type of the column values.</typeparam>
		/// <param name="rowValues">A collection of row values.</param>
		/// <param name="columnValues">A collection of column values.</param>
		/// <returns>A <see cref="Pivot{R, C}"/> object.</returns>
		public static Pivot<R, C> Pivot<R, C>(IList<R> rowValues, IList<C> columnValues)
		{
			Check.NotNull(rowValues, "rowValues");
			Check.NotNull(columnValues, "columnValues");

            // Rows and columns are paired by position, so both lists must have the same length.
            if (rowValues.Count != columnValues.Count)
                throw new DimensionMismatchException();

            var rowHelper = new GroupHelper<R>();
			int[] rowGroupKeys = rowHelper.Group(rowValues, true);

			var columnHelper = new GroupHelper<C>();
			int[] columnGroupKeys = columnHelper.Group(columnValues, true);

			int[] counter;
			int columnCount;
			// Builds the cell layout from the column and row group numbers. counter receives the
			// cell boundaries; columnCount is not used afterwards.
			int[] indexes = PivotHelper.BuildPivot(columnHelper.ExtractKeys(true), columnGroupKeys,
				rowHelper.ExtractKeys(true), rowGroupKeys, out counter, out columnCount);

			return new Pivot<R, C>(rowHelper.ExtractKeys(true), columnHelper.ExtractKeys(true),
				indexes, counter);
		}
		#endregion

		#endregion

		#region LINQ style method chains

		public static Grouping<T> Group<T>(this IList<T> keys)
		{
			return ByValue(keys);
		}

		public static Grouping<T> Group<T>(this IEnumerable<T> keys)
		{
			// The sequence is materialized first because grouping needs random access.
			return ByValue(keys.ToArray());
		}

		public static Grouping<T> Group<T>(this IList<T> keys, IEqualityComparer<T> comparer)
		{
			return ByValue(keys, comparer);
		}

		public static Grouping<T> Group<T>(this IEnumerable<T> keys, IEqualityComparer<T> comparer)
		{
			return ByValue(keys.ToArray(), comparer);
		}

        /// <summary>
        /// Only Vector&lt;A&gt; supports indexed gathering here; any other list throws.
        /// </summary>
        internal static IList<A> GetValueArray<A>(this IList<A> values, int[] indexes)
        {
            Vector<A> vector = values as Vector<A>;
            if (vector != null)
            {
                return vector[indexes];
            }
            else
            {
                throw new NotSupportedException();
            }
            
        }

		#endregion
    }
}
