using System;
using System.Collections.Generic;
using System.Linq;

namespace Extreme.Statistics
{
    /// <summary>
    /// Selects and orders the observations of a variable: entry <c>i</c> of the filtered view is
    /// observation <c>this[i]</c> of the <see cref="Length"/> unfiltered observations.
    /// </summary>
    public class Filter
    {
        int[] indexes;

        /// <summary>Selects the observations from <paramref name="startIndex"/> up to, not including, <paramref name="endIndex"/>.</summary>
        public Filter(int length, int startIndex, int endIndex)
        {
            Length = length;
            StartIndex = startIndex;
            EndIndex = endIndex;
        }

        /// <summary>Selects the observations at the listed positions, in the listed order.</summary>
        public Filter(int length, int[] indexes)
            : this(length, indexes.Length, indexes, true) { }

        /// <summary>Selects the first <paramref name="filteredLength"/> positions in <paramref name="indexes"/>.</summary>
        public Filter(int length, int filteredLength, int[] indexes, bool copy)
        {
            Length = length;
            if (copy || filteredLength != indexes.Length)
            {
                var used = new int[filteredLength];
                Array.Copy(indexes, used, filteredLength);
                indexes = used;
            }
            this.indexes = indexes;
            EndIndex = length;
        }

        /// <summary>Gets the number of unfiltered observations.</summary>
        public int Length { get; protected set; }

        /// <summary>Gets the number of unfiltered observations.</summary>
        public int OriginalLength { get { return Length; } }

        public int StartIndex { get; protected set; }

        public int EndIndex { get; protected set; }

        /// <summary>Gets whether the filter is a plain range, with no <see cref="Indexes"/>.</summary>
        public bool HasSimpleBounds { get { return indexes == null; } }

        /// <summary>Gets the selected positions, or <see langword="null"/> for a plain range.</summary>
        public int[] Indexes { get { return indexes; } }

        /// <summary>Gets the number of selected observations.</summary>
        public int FilteredLength { get { return indexes == null ? Math.Max(0, EndIndex - StartIndex) : indexes.Length; } }

        /// <summary>Gets the unfiltered position of filtered entry <paramref name="index"/>.</summary>
        public int this[int index] { get { return indexes == null ? StartIndex + index : indexes[index]; } }

        int[] ToArray()
        {
            var result = new int[FilteredLength];
            for (int i = 0; i < result.Length; i++) result[i] = this[i];
            return result;
        }

        /// <summary>Returns the sort order <paramref name="sort"/> restricted to the observations this filter keeps.</summary>
        public Filter ApplySort(Filter sort)
        {
            var kept = new bool[Length];
            for (int i = 0; i < FilteredLength; i++) kept[this[i]] = true;
            return new Filter(Length, sort.ToArray().Where(i => kept[i]).ToArray());
        }

        /// <summary>Returns the same observations in the opposite order.</summary>
        public Filter GetReverse()
        {
            var result = ToArray();
            Array.Reverse(result);
            return new Filter(Length, result.Length, result, false);
        }

        /// <summary>Returns a filter that lists all <paramref name="length"/> observations from last to first.</summary>
        public static Filter Reverse(int length)
        {
            return new Filter(length, 0, length).GetReverse();
        }

        /// <summary>Returns the observations kept by both filters, in the order of <paramref name="filter1"/>.</summary>
        public static Filter Intersection(Filter filter1, Filter filter2)
        {
            var kept = new HashSet<int>(filter2.ToArray());
            return new Filter(filter1.Length, filter1.ToArray().Where(kept.Contains).ToArray());
        }

        /// <summary>Returns the observations that <paramref name="filter"/> leaves out.</summary>
        public static Filter Complement(Filter filter)
        {
            var excluded = new HashSet<int>(filter.ToArray());
            return new Filter(filter.Length, Enumerable.Range(0, filter.Length).Where(i => !excluded.Contains(i)).ToArray());
        }
    }

    /// <summary>The sort state of a variable.</summary>
    enum SortState
    {
        NotSorted,
        Sorted,
        Reverse
    }
}
