/*
 * Array utilities for the library: building and resizing arrays so that reference-type slots start
 * at Operations<T>.Zero, copy-based insert, append, remove, range, permute and gather operations,
 * searches over sorted arrays, index builders and quantiles. Most methods return a new array and
 * leave their input untouched; Resize, ReverseInPlace and Exchange change their argument. The
 * searches need input already sorted in the order they assume. The quantile methods copy and sort
 * the values and deal with empty and one-element inputs first. Sorted doubles then go to BU.O,
 * while ints and DateTimes are interpolated in QuantileOfSorted with the alphaP/betaP rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    // Helper methods for arrays, index arrays and quantiles.
    internal static partial class ArrayHelper
    {
        #region Empty type list

        public static Type[] NoTypes
        {
            get
            {
                return Type.EmptyTypes;
            }
        }

        #endregion

        #region Resize array

        /// <summary>
        /// Array.Resize fills added slots with default(T). When that default is null (reference or
        /// nullable T), the added slots get Operations&lt;T&gt;.Zero instead; value types already
        /// read as zero, so they are left alone. Shrinking just truncates.
        /// </summary>
        public static void Resize<T>(ref T[] array, int newLength)
        {
            int oldLength = array.Length;
            Array.Resize<T>(ref array, newLength);

            if (default(T) == null)
            {
                if (oldLength < newLength)
                {
                    T zero = Operations<T>.Zero;
                    for (int i = oldLength; i < array.Length; i++)
                    {
                        array[i] = zero;
                    }
                }
            }
        }

        #endregion

        #region Create new array

        /// <summary>
        /// New array whose slots hold Operations&lt;T&gt;.Zero when default(T) is null. A call with
        /// only a length binds to this overload rather than the one with the optional withFill
        /// flag, so both behave the same there.
        /// </summary>
        public static T[] CreateArray<T>(int length)
        {
            T[] result = new T[length];
            if (default(T) == null)
            {
                T zero = Operations<T>.Zero;
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = zero;
                }
            }
            return result;
        }

        #endregion

        #region ConvertAll

        /// <summary>
        /// Plotting-position constants read only by the two QuantileOfSorted methods. With both at
        /// 0.4 the shift there is 0.4 + 0.2 * probability.
        /// </summary>
        private static double alphaP = 0.4;
        private static double betaP = 0.4;

        public static TResult[] ConvertAll<TSource, TResult>(TSource[] source, Func<TSource, TResult> converter)
        {
            return Array.ConvertAll(source, x => converter(x));
        }

        #endregion

        #region Vector manipulation

        /// <summary>
        /// Returns a new array one longer, with value at index and later items moved up by one.
        /// index may equal Length, which appends. Example: {a,b} with index 1 and x gives {a,x,b}.
        /// </summary>
        public static T[] Insert<T>(this T[] array, int index, T value)
        {
            T[] result = new T[array.Length + 1];
            Array.Copy(array, result, index);
            result[index] = value;
            Array.Copy(array, index, result, index + 1, array.Length - index);
            return result;
        }

        public static T[] Append<T>(this T[] array, T value)
        {
            T[] result = new T[array.Length + 1];
            Array.Copy(array, result, array.Length);
            result[array.Length] = value;
            return result;
        }

        /// <summary>
        /// position is one-based: the first position - 1 items are copied, then everything from
        /// array[position] onward is moved down one slot, so array[position - 1] is dropped.
        /// Example: {a,b,c} with position 2 gives {a,c}.
        /// </summary>
        public static T[] RemoveAt<T>(this T[] array, int position)
        {
            T[] result = new T[array.Length - 1];
            Array.Copy(array, result, position - 1);
            Array.Copy(array, position, result, position - 1, array.Length - position);
            return result;
        }

        /// <summary>
        /// end is inclusive. For step 1 this is a block copy of end + 1 - start items.
        /// </summary>
        public static T[] GetRange<T>(this T[] array, int start, int end, int step)
        {
            if (step == 1)
            {
                T[] result = new T[end + 1 - start];
                Array.Copy(array, start, result, 0, (end + 1) - start);
                return result;
            }
            else
            {
                // Integer division keeps only indices that do not pass end. Example: start 2, end
                // 8, step 3 gives length 1 + 6 / 3 = 3 and picks indices 2, 5 and 8.
                int length = 1 + (end - start) / step;
                T[] result = new T[length];
                for (int i = 0; i < length; i++)
                {
                    result[i] = array[start + i * step];
                }

                return result;
            }
        }

        /// <summary>
        /// Scatters the items: array[i] ends up at result[targets[i]]. The identity case still
        /// returns a clone, so the caller always gets a new array it can change.
        /// </summary>
        public static T[] Permute<T>(this T[] array, Permutation permutation)
        {
            if (permutation.IsIdentity)
            {
                return (T[])array.Clone();
            }

            T[] result = new T[array.Length];
            int[] targets = permutation.aaq;

            for (int i = 0; i < result.Length; i++)
            {
                result[targets[i]] = array[i];
            }

            return result;
        }

        /// <summary>
        /// A null list is treated as empty, so the result holds only value. Otherwise the list is
        /// copied into a new array with one extra slot at the end.
        /// </summary>
        public static T[] AppendOrCreate<T>(IList<T> list, T value)
        {
            if (list == null)
            {
                return new T[] { value };
            }
            else
            {
                T[] result = new T[list.Count + 1];
                list.CopyTo(result, 0);
                result[list.Count] = value;

                return result;
            }
        }

        /// <summary>
        /// Each entry of toRemove cancels at most one matching item. Flag l of used marks that
        /// toRemove[l] has already matched, so {1,1,2} minus {1} gives {1,2}. Order of the
        /// remaining items is kept.
        /// </summary>
        public static T[] RemoveElements<T>(T[] items, T[] toRemove)
            where T : IEquatable<T>
        {
            List<T> result = new List<T>(items.Length);
            bool[] used = new bool[toRemove.Length];
            for (int i = 0; i < items.Length; i++)
            {
                bool found = false;
                for (int l = 0; l < toRemove.Length; l++)
                {
                    if (!used[l] && items[i].Equals(toRemove[l]))
                    {
                        found = true;
                        used[l] = true;
                        break;
                    }
                }

                if (!found)
                {
                    result.Add(items[i]);
                }
            }
            return result.ToArray();
        }

        #endregion

        #region Array casting

        /// <summary>
        /// Gives back the storage behind the list without copying: the list itself if it is a T[],
        /// or the DenseVector's Values array when Storage.O is true. In every other case arr is
        /// still null, so null is returned and callers must be ready to copy.
        /// </summary>
        internal static T[] GetUnderlyingArray<T>(this IList<T> list)
        {
            T[] arr = list as T[];
            if (arr != null)
            {
                return arr;
            }
            DenseVector<T> vec = list as DenseVector<T>;
            if (vec != null)
            {
                if (vec.Storage.O)
                {
                    return vec.Storage.Values;
                }
            }

            return arr;
        }

        /// <summary>
        /// Like GetUnderlyingArray, but it never returns null. Sources that cannot hand over their
        /// storage are copied with ToArray, so the result may or may not share storage with source.
        /// </summary>
        internal static T[] AsArray<T>(IEnumerable<T> source)
        {
            T[] arr = source as T[];
            if (arr != null)
            {
                return arr;
            }
            DenseVector<T> vec = source as DenseVector<T>;
            if (vec == null)
            {
                return source.ToArray();
            }
            else
            {
                if (vec.Storage.O)
                {
                    return vec.Storage.Values;
                }
                else
                {
                    return vec.ToArray();
                }
            }
        }

        /// <summary>
        /// These wrap the same array without copying. SliceFrom and AsSlice fix the stride at 1,
        /// and AsSlice also starts at offset 0.
        /// </summary>
        internal static ArraySlice<T> Slice<T>(this T[] array, int offset = 0, int stride = 1)
        {
            return new ArraySlice<T>(array, offset, stride);
        }

        internal static ArraySlice<T> SliceFrom<T>(this T[] array, int offset)
        {
            return new ArraySlice<T>(array, offset, 1);
        }

        internal static ArraySlice<T> AsSlice<T>(this T[] array)
        {
            return new ArraySlice<T>(array, 0, 1);
        }

        #endregion

        #region Create new array filled by a value

        /// <summary>
        /// withFill false leaves plain default values, which is null for reference types. withFill
        /// true matches the one-argument CreateArray.
        /// </summary>
        public static T[] CreateArray<T>(int length, bool withFill = true)
        {
            T[] arr = new T[length];
            if (withFill)
            {
                if (default(T) == null)
                {
                    T zero = Operations<T>.Zero;
                    for (int i = 0; i < arr.Length; i++)
                    {
                        arr[i] = zero;
                    }
                }
            }
            return arr;
        }

        #endregion

        #region Create new populated array

        /// <summary>
        /// Each slot i is set to generator(i), in ascending order of i.
        /// </summary>
        public static T[] Create<T>(int length, Func<int, T> generator)
        {
            CF.O(length, 0, "length");
            T[] arr = new T[length];
            for (int i = 0; i < arr.Length; i++)
            {
                arr[i] = generator(i);
            }
            return arr;
        }

        #endregion

        #region Initialize new index

        /// <summary>
        /// Builds {0, 1, ..., length - 1}. Slot 0 keeps its default 0, which is why the loop starts
        /// at 1.
        /// </summary>
        public static int[] CreateIndex(int length)
        {
            int[] arr = new int[length];
            for (int i = 1; i < arr.Length; i++)
            {
                arr[i] = i;
            }
            return arr;
        }

        /// <summary>
        /// end is exclusive. Example: start 3, end 6 gives {3,4,5}. If end is less than start, the
        /// array length is negative and creating the array throws.
        /// </summary>
        public static int[] CreateIndex(int start, int end)
        {
            int[] arr = new int[end - start];
            for (int i = 0; i < arr.Length; i++)
            {
                arr[i] = start + i;
            }
            return arr;
        }

        public static long[] CreateIndex(long start, long end)
        {
            long[] result = new long[end - start];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = start + i;
            }
            return result;
        }

        #endregion

        #region New index, long

        /// <summary>
        /// Same as CreateIndex(int) but with long elements; slot 0 is already 0.
        /// </summary>
        public static long[] CreateLongIndex(int length)
        {
            long[] arr = new long[length];
            for (int i = 1; i < arr.Length; i++)
            {
                arr[i] = i;
            }
            return arr;
        }

        #endregion

        #region Cumulative sums

        /// <summary>
        /// Running total: result[i] is the sum of values[0..i]. An empty input returns the same
        /// array instance, not a new one.
        /// </summary>
        public static int[] CumulativeSum(int[] values)
        {
            if (values.Length == 0)
            {
                return values;
            }
            int[] result = new int[values.Length];
            result[0] = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                result[i] = result[i - 1] + values[i];
            }
            return result;
        }

        #endregion

        #region New index based on lengths

        /// <summary>
        /// Fills offsets with exclusive prefix sums and returns the grand total. offsets must be at
        /// least as long as lengths. Example: lengths {3,0,2} give offsets {0,3,3} and return 5.
        /// </summary>
        public static int ComputeOffsets(int[] lengths, int[] offsets)
        {
            int total = 0;

            for (int i = 0; i < lengths.Length; i++)
            {
                offsets[i] = total;
                total += lengths[i];
            }

            return total;
        }

        #endregion

        #region Binary Search

        public static bool FindPosition<T>(this T[] array, T value, Direction direction, out int index)
        {
            return FindPosition<T>(array, value, direction, 0, array.Length, out index);
        }

        /// <summary>
        /// array[start..end) must be sorted ascending. On an exact match, index is its position and
        /// the result is true. Otherwise ~index is the insertion point. Backward moves to the last
        /// item below value, Forward keeps the first item above it, and the result is false when no
        /// such item exists. Example: {1,3,5} with value 4 gives 1 going Backward and 2 going
        /// Forward. Value 6 going Forward gives an insertion point equal to end, so index becomes
        /// -1.
        /// </summary>
        public static bool FindPosition<T>(this T[] array, T value, Direction direction, int start, int end, out int index)
        {
            index = Array.BinarySearch<T>(array, start, end - start, value);
            if (index >= 0)
            {
                return true;
            }
            index = ~index;
            if (direction == Direction.Backward)
            {
                // An insertion point of start gives start - 1. That is -1 only when start is 0;
                // with a later start the result can still be true.
                index = index - 1;
            }
            else if (direction == Direction.Forward)
            {
                if (index == end)
                {
                    index = -1;
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("direction");
            }

            return index >= 0;
        }

        public static bool FindPositionDescending<T>(this T[] array, T value, Direction direction, out int index)
        {
            return FindPositionDescending<T>(array, value, direction, 0, array.Length, out index);
        }

        /// <summary>
        /// Mirror of FindPosition for arrays sorted descending. The reversed comparer makes
        /// BinarySearch's insertion point valid there. Example: {5,3,1} with value 4 has insertion
        /// point 1, so Backward gives 0 (the 5) and Forward gives 1 (the 3).
        /// </summary>
        public static bool FindPositionDescending<T>(this T[] array, T value, Direction direction, int start, int end, out int index)
        {
            index = Array.BinarySearch<T>(array, start, end - start, value, new ReverseComparer<T>());
            if (index >= 0)
            {
                return true;
            }
            index = ~index;
            if (direction == Direction.Backward)
            {
                index = index - 1;
            }
            else if (direction == Direction.Forward)
            {
                if (index == end)
                {
                    index = -1;
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("direction");
            }

            return index >= 0;
        }

        #endregion

        #region Rank search

        /// <summary>
        /// Swaps the arguments of the default comparer, so larger values sort first.
        /// </summary>
        private class ReverseComparer<T> : IComparer<T>
        {
            private static Comparer<T> comparer = Comparer<T>.Default;
            public int Compare(T x, T y)
            {
                return comparer.Compare(y, x);
            }
        }

        /// <summary>
        /// Searches indexes[startIndex .. startIndex + length), which must be sorted ascending. On
        /// a hit indexIndex is the match position; on a miss it is where index would be inserted.
        /// Short ranges below 12 are scanned linearly. Longer ranges are halved until at most 6
        /// items remain past startIndex, and that rest goes back through the linear scan.
        /// </summary>
        public static bool TryFindIndex(int[] indexes, int startIndex, int length, int index, out int indexIndex)
        {
            if (length < 12)
            {
                int _idx = -1;
                int _finish = startIndex + length;
                // The scan stops at the first item not smaller than index. If none is found,
                // indexIndex ends at _finish, which is the insertion point past the range.
                for (indexIndex = startIndex; indexIndex < _finish; indexIndex++)
                {
                    _idx = indexes[indexIndex];
                    if (_idx >= index)
                    {
                        break;
                    }
                }

                return _idx == index;
            }

            // _length is the distance from startIndex to _last, the inclusive upper end of the
            // range still in play, so the range holds _length + 1 items.
            int _length = length - 1;
            int _last = startIndex + _length;
            do
            {
                indexIndex = startIndex + (_length >> 1);
                int _value = indexes[indexIndex];
                if (_value == index)
                {
                    return true;
                }
                if (_value < index)
                {
                    startIndex = indexIndex + 1;
                }
                else // _value > index
                {
                    _last = indexIndex - 1;
                }
                _length = _last - startIndex;
            }
            while (_length > 6);

            indexIndex = startIndex;
            if (_length == 0)
            {
                indexIndex = startIndex;
                int _value = indexes[indexIndex];
                if (_value == index)
                {
                    return true;
                }
                else
                {
                    if (_value < index)
                    {
                        indexIndex += 1;
                    }
                    // _value > index
                }
            }
            else
            {
                // A range of _length + 1 items, at most 7, is below 12, so this call uses the
                // linear scan and sets indexIndex there.
                return TryFindIndex(indexes, startIndex, _length + 1, index, out indexIndex);
            }

            return false;
        }

        #endregion

        #region In-place array reversal

        /// <summary>
        /// Swaps pairs from both ends toward the middle. With an odd count the middle item stays
        /// put, and an empty list is left untouched.
        /// </summary>
        internal static void ReverseInPlace<T>(this IList<T> list)
        {
            int index1 = list.Count - 1;
            int index2 = 0;
            while (index2 < index1)
            {
                T item = list[index2];
                list[index2] = list[index1];
                list[index1] = item;
                index2++;
                index1--;
            }
        }

        #endregion

        #region Exchange element

        /// <summary>
        /// Stores value at index and returns the item it replaced.
        /// </summary>
        public static T Exchange<T>(this T[] array, int index, T value)
        {
            T previous = array[index];
            array[index] = value;
            return previous;
        }

        #endregion

        #region Reindex

        /// <summary>
        /// Gather: result[i] = array[indexes[i]]. Indexes may repeat or skip items, and the result
        /// length follows indexes.
        /// </summary>
        public static T[] Reindex<T>(this T[] array, int[] indexes)
        {
            T[] nv = new T[indexes.Length];
            for (int i = 0; i < indexes.Length; i++)
            {
                nv[i] = array[indexes[i]];
            }
            return nv;
        }

        public static T[] Reindex<T>(this T[] array, IList<int> indexes)
        {
            T[] nv = new T[indexes.Count];
            for (int i = 0; i < indexes.Count; i++)
            {
                nv[i] = array[indexes[i]];
            }
            return nv;
        }

        /// <summary>
        /// A unit stride goes to the Array1D overload. Other strides work out each physical
        /// position as offset + stride * logical index.
        /// </summary>
        public static T[] Reindex<T>(this ArraySlice<T> slice, IList<int> indexes)
        {
            if (slice.Stride == 1)
            {
                return Reindex<T>(slice.AsArray1D(), indexes);
            }

            T[] values = slice.Values;
            int offset = slice.Offset;
            int stride = slice.Stride;
            T[] nv = new T[indexes.Count];
            for (int i = 0; i < indexes.Count; i++)
            {
                nv[i] = values[offset + stride * indexes[i]];
            }
            return nv;
        }

        /// <summary>
        /// Positions are offset + logical index into the shared Values array, which is not copied.
        /// </summary>
        public static T[] Reindex<T>(this Array1D<T> array, IList<int> indexes)
        {
            T[] values = array.Values;
            int offset = array.Offset;
            T[] nv = new T[indexes.Count];
            for (int i = 0; i < indexes.Count; i++)
            {
                nv[i] = values[offset + indexes[i]];
            }
            return nv;
        }

        #endregion

        #region Where for BoolVector

        /// <summary>
        /// Two passes: the first counts the true flags so the result can be sized exactly, and the
        /// second writes their positions in ascending order. A bool[] gets its own loop that reads
        /// the array directly instead of going through the IList indexer.
        /// </summary>
        public static int[] IndexesWhereTrue(this IList<bool> flags)
        {
            bool[] arr = flags as bool[];
            if (arr != null)
            {
                int j = 0;
                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i])
                    {
                        j++;
                    }
                }
                int[] indexes = new int[j];

                j = 0;
                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i])
                    {
                        indexes[j++] = i;
                    }
                }

                return indexes;
            }

            int count = 0;
            int size = flags.Count;
            for (int i = 0; i < size; i++)
            {
                if (flags[i])
                {
                    count++;
                }
            }
            int[] indexes2 = new int[count];

            count = 0;
            for (int i = 0; i < size; i++)
            {
                if (flags[i])
                {
                    indexes2[count++] = i;
                }
            }

            return indexes2;
        }

        #endregion

        #region Quantile extraction

        /// <summary>
        /// Works out the one-based order statistic j = floor(count * probability + offset) for rule
        /// number method (1 to 9), returns j - 1 as a zero-based index, and sets fraction to the
        /// weight toward the next item. Methods 1 and 2 use offset 0. Example: count 10,
        /// probability 0.25 and method 7 give offset 0.75, t = 3.25, j = 3, h = 0.25, so the result
        /// is 2 and fraction is 0.25.
        /// </summary>
        internal static int GetQuantileIndex(int count, double probability, int method, out double fraction)
        {
            double offset = 0;

            switch (method)
            {
                case 3:
                    offset = -0.5;
                    break;
                case 4:
                    offset = 0;
                    break;
                case 5:
                    offset = 0.5;
                    break;
                case 6:
                    offset = probability;
                    break;
                case 7:
                    offset = 1 - probability;
                    break;
                case 8:
                    offset = (probability + 1) / 3;
                    break;
                case 9:
                    offset = (probability / 4) + 0.375;
                    break;
            }

            // A tiny positive amount is added before flooring, so a t that lies just under a whole
            // number because of rounding still floors up to it. h is then worked out without that
            // amount.
            double t = count * probability + offset + 8.881784197001252e-16;
            int j = (int)Math.Floor(t);
            double h = count * probability + offset - j;

            // Rules 1 to 3 are step functions: fraction is only 0, 0.5 or 1. Example for method 1:
            // count 10 and probability 0.25 give h = 0.5, so fraction is 1 and the result is 1.
            if (method <= 3)
            {
                fraction = 0;
                switch (method)
                {
                    case 1:
                        if (h != 0)
                        {
                            fraction = 1;
                        }
                        break;
                    case 2:
                        if (h == 0)
                        {
                            fraction = 0.5;
                        }
                        else
                        {
                            fraction = 1;
                        }
                        break;
                    case 3:
                        // With method 3, an exact whole t with an even j keeps fraction 0; every
                        // other case sets 1.
                        if (!(h == 0 && ((j % 2) == 0)))
                        {
                            fraction = 1;
                        }
                        break;
                }
            }
            else
            {
                fraction = h;
            }

            return j - 1;
        }

        /// <summary>
        /// Empty input gives NaN, and one value is returned whatever probability is. Otherwise a
        /// sorted copy goes to BU.O, so the caller's list is never reordered.
        /// </summary>
        public static double Quantile(this IList<double> values, double probability, int method)
        {
            if (values.Count == 0)
            {
                return double.NaN;
            }
            else if (values.Count == 1)
            {
                return values[0];
            }
            else
            {
                double[] sorted = values.ToArray();
                Array.Sort(sorted);

                return BU.O<double>(sorted, sorted.Length, probability, method);
            }
        }

        /// <summary>
        /// The values are sorted once and that copy serves every probability, so the results are in
        /// the same order as probabilities.
        /// </summary>
        public static double[] Quantiles(this IList<double> values, double[] probabilities, int method)
        {
            if (values.Count == 0)
            {
                return Create<double>(probabilities.Length, i => double.NaN);
            }
            else if (values.Count == 1)
            {
                return Create<double>(probabilities.Length, i => values[0]);
            }
            else
            {
                var sorted = values.ToArray();
                Array.Sort(sorted);

                return ConvertAll<double, double>(probabilities, p => BU.O<double>(sorted, sorted.Length, p, method));
            }
        }

        /// <summary>
        /// sorted must be non-empty and ascending. Probabilities 0 and 1 return the ends directly.
        /// Otherwise the position is probability * l + shift, and the result blends the two
        /// one-based neighbours around it. Example: {1,2,3,4,5} with probability 0.25 gives shift
        /// 0.45, position 1.7, index 1 and weight 0.7, so the result is 0.3 * 1 + 0.7 * 2 = 1.7.
        /// </summary>
        internal static double QuantileOfSorted(int[] sorted, double probability)
        {
            if (probability == 0)
            {
                return sorted[0];
            }
            else if (probability == 1)
            {
                return sorted[sorted.Length - 1];
            }
            else
            {
                int l = sorted.Length;
                double shift = alphaP + probability * (1.0 - alphaP - betaP);
                int index = (int)Math.Floor(probability * l + shift);
                double weight = probability * l + shift - index;
                // Positions that fall before the first item or past the last are clamped to the
                // end values rather than extrapolated.
                if (index < 1) return sorted[0];
                if (index >= l) return sorted[l - 1];
                return ((1 - weight) * sorted[index - 1] + weight * sorted[index]);
            }
        }

        /// <summary>
        /// Empty input gives NaN and one value is returned as is. Otherwise a sorted copy is
        /// interpolated, so the result can lie between two integers.
        /// </summary>
        public static double Quantile(this IList<int> values, double probability)
        {
            if (values.Count == 0)
            {
                return double.NaN;
            }
            else if (values.Count == 1)
            {
                return values[0];
            }
            else
            {
                int[] sorted = values.ToArray();
                Array.Sort(sorted);

                return QuantileOfSorted(sorted, probability);
            }
        }

        /// <summary>
        /// Sorts once and evaluates every probability against that copy, keeping the order of
        /// probabilities.
        /// </summary>
        public static double[] Quantiles(this IList<int> values, double[] probabilities)
        {
            if (values.Count == 0)
            {
                return Create<double>(probabilities.Length, i => double.NaN);
            }
            else if (values.Count == 1)
            {
                return Create<double>(probabilities.Length, i => values[0]);
            }
            else
            {
                var sorted = values.ToArray();
                Array.Sort(sorted);

                return ConvertAll<double, double>(probabilities, p => QuantileOfSorted(sorted, p));
            }
        }

        /// <summary>
        /// Same interpolation as the int version, done on Ticks. The blended tick count is cast to
        /// long, which drops any fractional tick.
        /// </summary>
        internal static DateTime QuantileOfSorted(DateTime[] sorted, double probability)
        {
            if (probability == 0)
            {
                return sorted[0];
            }
            else if (probability == 1)
            {
                return sorted[sorted.Length - 1];
            }
            else
            {
                int n = sorted.Length;
                double shift = alphaP + probability * (1.0 - alphaP - betaP);
                int index = (int)Math.Floor(probability * n + shift);
                double weight = probability * n + shift - index;
                if (index < 1) return sorted[0];
                if (index >= n) return sorted[n - 1];
                return new DateTime((long)((1 - weight) * sorted[index - 1].Ticks + weight * sorted[index].Ticks));
            }
        }

        /// <summary>
        /// Empty input gives ElementType&lt;DateTime&gt;.MissingValue instead of NaN, since
        /// DateTime has no NaN.
        /// </summary>
        public static DateTime Quantile(this IList<DateTime> values, double probability)
        {
            if (values.Count == 0)
            {
                return Extreme.Mathematics.ElementType<DateTime>.MissingValue;
            }
            else if (values.Count == 1)
            {
                return values[0];
            }
            else
            {
                DateTime[] sorted = values.ToArray();
                Array.Sort(sorted);

                return QuantileOfSorted(sorted, probability);
            }
        }

        /// <summary>
        /// Empty input gives MissingValue in every slot and one value fills every slot. Otherwise
        /// each probability is read from a single sorted copy.
        /// </summary>
        public static DateTime[] Quantiles(this IList<DateTime> values, double[] probabilities)
        {
            if (values.Count == 0)
            {
                return Create<DateTime>(probabilities.Length, i => Extreme.Mathematics.ElementType<DateTime>.MissingValue);
            }
            else if (values.Count == 1)
            {
                return Create<DateTime>(probabilities.Length, i => values[0]);
            }
            else
            {
                DateTime[] sorted = values.ToArray();
                Array.Sort(sorted);

                return ConvertAll<double, DateTime>(probabilities, p => QuantileOfSorted(sorted, p));
            }
        }

        #endregion
    }
}
