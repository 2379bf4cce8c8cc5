/*
 * Sorts arrays of doubles or ints in place in ascending order. It uses a quicksort that hands
 * ranges of fewer than eight elements to insertion sort. Variants sort a key array while moving a
 * parallel items array in step, sort every stride-th double of an array, sort a range of an
 * IList<double>, or partially sort so that only one side of a boundary index ends up ordered. Each
 * public entry point returns on fewer than two elements and insertion-sorts short ranges directly;
 * otherwise it calls the matching recursive quicksort, which partitions around a median-of-three
 * pivot and then recurses or insertion-sorts each side. Ranges inside the recursion are inclusive
 * index pairs, while most entry points take a start and a length.
 */
using System.Collections.Generic;

namespace Extreme
{
    static class QuickSorter
    {
        #region Core Quicksort

        /// <summary>
        /// Partitions with fewer elements than this are finished by insertion sort, while a
        /// partition of exactly this many is still quicksorted. The strided code compares against
        /// this times the stride because its counts are measured in array positions.
        /// </summary>
        private const int InsertionSortLimit = 8;

        #region partial sort : double[] values

        /// <summary>
        /// Hoare-partitions values[low..high] (inclusive) and recurses only into the sides that
        /// overlap the wanted region. With lowerPart, every index below boundary ends up holding
        /// the smallest values in ascending order; otherwise every index from boundary up holds the
        /// largest values in order. Positions on the other side are partitioned but not sorted.
        /// Boundary is an absolute array index here.
        /// </summary>
        private static void PartialQuickSort(int boundary, bool lowerPart, double[] values, int low, int high)
        {
            int left = low;
            int right = high;
            // The shift binds looser than the subtraction, so this is left plus half of (right -
            // left), which avoids the overflow that (left + right) / 2 could hit. For low 0 and
            // high 9 it gives 4.
            int middle = left + (right - left >> 1);
            // After these three ordered swaps, values[left] <= values[middle] <= values[right], so
            // the pivot is the median of three. This also keeps the scans below from running off
            // either end: the left scan stops at the right end's value at the latest, and the
            // right scan stops at the left end's value.
            SortPair(values, left, middle);
            SortPair(values, left, right);
            SortPair(values, middle, right);
            double pivot = values[middle];
            do
            {
                // Skips elements already below the pivot. An element equal to the pivot stops the
                // scan, so runs of equal values get split across both sides instead of piling onto
                // one.
                while (values[left] < pivot)
                    left++;
                while (pivot < values[right])
                    right--;
                // If both scans stop on the same index, that element equals the pivot. Neither
                // branch runs, and both indices step past it, leaving it in its final place
                // between the two sides.
                if (left < right)
                {
                    double temp = values[left];
                    values[left] = values[right];
                    values[right] = temp;
                }
                else if (left > right)
                {
                    // Crossed scans end the partition without stepping further, so right is the
                    // last index of the lower side and left is the first index of the upper side.
                    break;
                }
                left++;
                right--;
            } while (left <= right);

            // After partitioning, every value in [low, right] is <= the pivot and every value in
            // [left, high] is >= it. Right may equal low - 1, which gives a count of zero.
            int count = right - low + 1;
            // The lower side is needed when the lower part is asked for, or when it reaches the
            // boundary index, since some of its positions then belong to the upper part.
            if (lowerPart || right >= boundary)
            {
                if (count >= InsertionSortLimit)
                    PartialQuickSort(boundary, lowerPart, values, low, right);
                else if (count > 1)
                    InsertionSort(values, low, right);
            }
            // The upper side is needed for the upper part, or when it starts below boundary and so
            // holds positions of the lower part. For example, with lowerPart, boundary 10 and left
            // ending at 12, the range [12, high] is skipped entirely.
            count = high + 1 - left;
            if (!lowerPart || left < boundary)
            {
                if (count >= InsertionSortLimit)
                {
                    PartialQuickSort(boundary, lowerPart, values, left, high);
                    return;
                }
                if (count > 1)
                    InsertionSort(values, left, high);
            }
        }

        /// <summary>
        /// The whole array starts at 0, so the boundary passed on is both a position and an
        /// absolute index.
        /// </summary>
        public static void PartialSort(int boundary, bool lowerPart, double[] values)
        {
            PartialSort(boundary, lowerPart, values, 0, values.Length);
        }

        /// <summary>
        /// Boundary is an absolute array index, not an offset from start. Ranges shorter than the
        /// limit are fully insertion-sorted, which satisfies either part request.
        /// </summary>
        public static void PartialSort(int boundary, bool lowerPart, double[] values, int start, int length)
        {
            if (length < 2)
                return;
            if (length < InsertionSortLimit)
            {
                InsertionSort(values, start, start + length - 1);
                return;
            }
            PartialQuickSort(boundary, lowerPart, values, start, start + length - 1);
        }

        #endregion

        #region partial sort : double[] values with stride

        /// <summary>
        /// Performs the same partial partition as the contiguous version, but low, high and
        /// boundary are array indices on the grid low + k * stride. Every step moves by stride, and
        /// only those positions are read or written.
        /// </summary>
        private static void PartialQuickSort(int boundary, bool lowerPart, double[] values, int low, int high, int stride)
        {
            int left = low;
            int right = high;
            // Halves the number of strides rather than the distance, so middle stays on the grid.
            // For low 2, high 29 and stride 3 there are 9 strides, 4 after the shift, giving
            // middle 14.
            int middle = left + ((right - left) / stride >> 1) * stride;
            SortPair(values, left, middle);
            SortPair(values, left, right);
            SortPair(values, middle, right);
            double pivot = values[middle];
            do
            {
                while (values[left] < pivot)
                    left += stride;
                while (pivot < values[right])
                    right -= stride;
                if (left < right)
                {
                    double temp = values[left];
                    values[left] = values[right];
                    values[right] = temp;
                }
                else if (left > right)
                {
                    break;
                }
                left += stride;
                right -= stride;
            } while (left <= right);

            // Counts are in array positions, that is, elements times stride. With low 2, right 11
            // and stride 3 this is 12, meaning four elements, so both the limit and the
            // two-element test are scaled by stride.
            int count = right - low + stride;
            if (lowerPart || right >= boundary)
            {
                if (count >= InsertionSortLimit * stride)
                    PartialQuickSort(boundary, lowerPart, values, low, right, stride);
                else if (count > stride)
                    InsertionSort(values, low, right, stride);
            }
            count = high + stride - left;
            if (!lowerPart || left < boundary)
            {
                if (count >= InsertionSortLimit * stride)
                {
                    PartialQuickSort(boundary, lowerPart, values, left, high, stride);
                    return;
                }
                if (count > stride)
                    InsertionSort(values, left, high, stride);
            }
        }

        /// <summary>
        /// Unlike the contiguous overloads, boundary here is an element position counted from
        /// start. It is converted below to the array index start + boundary * stride.
        /// </summary>
        public static void PartialSort(int boundary, bool lowerPart, double[] values, int start, int length, int stride)
        {
            if (length < 2)
                return;
            if (stride == 1)
            {
                // A stride of 1 takes the contiguous path, whose boundary is absolute, hence the
                // start offset added here.
                PartialSort(start + boundary, lowerPart, values, start, length);
                return;
            }
            if (length < InsertionSortLimit)
            {
                // The last element sits (length - 1) strides past start. With start 2, length 5
                // and stride 3, that is index 14.
                InsertionSort(values, start, start + (length - 1) * stride, stride);
                return;
            }
            PartialQuickSort(start + boundary * stride, lowerPart, values, start, start + (length - 1) * stride, stride);
        }

        #endregion

        #region partial sort : double[] keys, generic items

        /// <summary>
        /// Partial sort by double keys that repeats every key swap on items at the same index, so
        /// each item stays paired with its key. Items must cover every index of the key range, or
        /// the array indexing throws.
        /// </summary>
        private static void PartialQuickSort<T>(int boundary, bool lowerPart, double[] keys, T[] items, int low, int high)
        {
            int left = low;
            int right = high;
            int middle = left + (right - left >> 1);
            SortPair(keys, items, left, middle);
            SortPair(keys, items, left, right);
            SortPair(keys, items, middle, right);
            double pivot = keys[middle];
            do
            {
                while (keys[left] < pivot)
                    left++;
                while (pivot < keys[right])
                    right--;
                if (left < right)
                {
                    double temp = keys[left];
                    keys[left] = keys[right];
                    keys[right] = temp;
                    T item = items[left];
                    items[left] = items[right];
                    items[right] = item;
                }
                else if (left > right)
                {
                    break;
                }
                left++;
                right--;
            } while (left <= right);

            int count = right - low + 1;
            if (lowerPart || right >= boundary)
            {
                if (count >= InsertionSortLimit)
                    PartialQuickSort(boundary, lowerPart, keys, items, low, right);
                else if (count > 1)
                    InsertionSort(keys, items, low, right);
            }
            count = high + 1 - left;
            if (!lowerPart || left < boundary)
            {
                if (count >= InsertionSortLimit)
                {
                    PartialQuickSort(boundary, lowerPart, keys, items, left, high);
                    return;
                }
                if (count > 1)
                    InsertionSort(keys, items, left, high);
            }
        }

        /// <summary>
        /// Boundary is an absolute index into keys and items, as in the contiguous double overload.
        /// </summary>
        public static void PartialSort<T>(int boundary, bool lowerPart, double[] keys, T[] items, int start, int length)
        {
            if (length < 2)
                return;
            if (length < InsertionSortLimit)
            {
                InsertionSort(keys, items, start, start + length - 1);
                return;
            }
            PartialQuickSort(boundary, lowerPart, keys, items, start, start + length - 1);
        }

        /// <summary>
        /// Covers all of keys, and items is indexed at the same positions.
        /// </summary>
        public static void PartialSort<T>(int boundary, bool lowerPart, double[] keys, T[] items)
        {
            PartialSort(boundary, lowerPart, keys, items, 0, keys.Length);
        }

        #endregion

        #region partial sort : int[] keys, generic items

        /// <summary>
        /// Int-keyed twin of the double-keyed partial sort, with the same partition, boundary tests
        /// and item moves.
        /// </summary>
        private static void PartialQuickSort<T>(int boundary, bool lowerPart, int[] keys, T[] items, int low, int high)
        {
            int left = low;
            int right = high;
            int middle = left + (right - left >> 1);
            SortPair(keys, items, left, middle);
            SortPair(keys, items, left, right);
            SortPair(keys, items, middle, right);
            int pivot = keys[middle];
            do
            {
                while (keys[left] < pivot)
                    left++;
                while (pivot < keys[right])
                    right--;
                if (left < right)
                {
                    int temp = keys[left];
                    keys[left] = keys[right];
                    keys[right] = temp;
                    T item = items[left];
                    items[left] = items[right];
                    items[right] = item;
                }
                else if (left > right)
                {
                    break;
                }
                left++;
                right--;
            } while (left <= right);

            int count = right - low + 1;
            if (lowerPart || right >= boundary)
            {
                if (count >= InsertionSortLimit)
                    PartialQuickSort(boundary, lowerPart, keys, items, low, right);
                else if (count > 1)
                    InsertionSort(keys, items, low, right);
            }
            count = high + 1 - left;
            if (!lowerPart || left < boundary)
            {
                if (count >= InsertionSortLimit)
                {
                    PartialQuickSort(boundary, lowerPart, keys, items, left, high);
                    return;
                }
                if (count > 1)
                    InsertionSort(keys, items, left, high);
            }
        }

        /// <summary>
        /// Boundary is an absolute index, and ranges under the limit are fully insertion-sorted
        /// together with their items.
        /// </summary>
        public static void PartialSort<T>(int boundary, bool lowerPart, int[] keys, T[] items, int start, int length)
        {
            if (length < 2)
                return;
            if (length < InsertionSortLimit)
            {
                InsertionSort(keys, items, start, start + length - 1);
                return;
            }
            PartialQuickSort(boundary, lowerPart, keys, items, start, start + length - 1);
        }

        public static void PartialSort<T>(int boundary, bool lowerPart, int[] keys, T[] items)
        {
            PartialSort(boundary, lowerPart, keys, items, 0, keys.Length);
        }

        #endregion

        #region pair ordering

        /// <summary>
        /// Orders one pair of keys and swaps the items with them, so the median-of-three step keeps
        /// keys and items aligned. Equal keys are left where they are.
        /// </summary>
        private static void SortPair<T>(double[] keys, T[] items, int i, int j)
        {
            double first = keys[i];
            double second = keys[j];
            if (first <= second)
                return;
            keys[i] = second;
            keys[j] = first;
            T item = items[i];
            items[i] = items[j];
            items[j] = item;
        }

        /// <summary>
        /// Int-keyed version of the paired ordering, used by both the full and the partial
        /// int-keyed quicksorts.
        /// </summary>
        private static void SortPair<T>(int[] keys, T[] items, int i, int j)
        {
            int first = keys[i];
            int second = keys[j];
            if (first <= second)
                return;
            keys[i] = second;
            keys[j] = first;
            T item = items[i];
            items[i] = items[j];
            items[j] = item;
        }

        /// <summary>
        /// Swaps only when values[i] &gt; values[j], so with i &lt; j the smaller value ends up
        /// first. Each partition calls this three times to build its median-of-three pivot,
        /// including the strided ones, whose indices all lie on the grid.
        /// </summary>
        private static void SortPair(double[] values, int i, int j)
        {
            double first = values[i];
            double second = values[j];
            if (first <= second)
                return;
            values[i] = second;
            values[j] = first;
        }

        /// <summary>
        /// List counterpart used by the IList&lt;double&gt; quicksort; every access goes through
        /// the list indexer.
        /// </summary>
        private static void SortPair(IList<double> values, int i, int j)
        {
            double first = values[i];
            double second = values[j];
            if (first <= second)
                return;
            values[i] = second;
            values[j] = first;
        }

        private static void SortPair(int[] values, int i, int j)
        {
            int first = values[i];
            int second = values[j];
            if (first <= second)
                return;
            values[i] = second;
            values[j] = first;
        }

        #endregion

        #region int[] values

        /// <summary>
        /// Insertion sort over the inclusive range. Each new element sinks leftward by adjacent
        /// swaps until it meets an element &lt;= it. Stopping on equality keeps equal values in
        /// their original order. Example: [3, 1, 2] becomes [1, 3, 2] after k = 1 and [1, 2, 3]
        /// after k = 2.
        /// </summary>
        private static void InsertionSort(int[] values, int low, int high)
        {
            for (int k = low; k <= high; ++k)
            {
                int current = values[k];
                for (int index = k - 1; index >= low; --index)
                {
                    int previous = values[index];
                    if (previous <= current)
                        break;
                    values[index] = current;
                    values[index + 1] = previous;
                }
            }
        }

        /// <summary>
        /// Full quicksort of the inclusive range. It uses the same median-of-three Hoare partition
        /// as the partial sorts, but both sides are always finished: recursively at eight or more
        /// elements, and by insertion sort at two to seven.
        /// </summary>
        private static void QuickSort(int[] values, int low, int high)
        {
            int left = low;
            int right = high;
            int middle = left + (right - left >> 1);
            SortPair(values, left, middle);
            SortPair(values, left, right);
            SortPair(values, middle, right);
            int pivot = values[middle];
            do
            {
                while (values[left] < pivot)
                    left++;
                while (pivot < values[right])
                    right--;
                if (left < right)
                {
                    int temp = values[left];
                    values[left] = values[right];
                    values[right] = temp;
                }
                else if (left > right)
                {
                    break;
                }
                left++;
                right--;
            } while (left <= right);

            // Number of elements on the lower side; zero or one need no work.
            int count = right - low + 1;
            if (count >= InsertionSortLimit)
                QuickSort(values, low, right);
            else if (count > 1)
                InsertionSort(values, low, right);
            // Number of elements on the upper side, measured from left to high inclusive.
            count = high + 1 - left;
            if (count >= InsertionSortLimit)
            {
                QuickSort(values, left, high);
                return;
            }
            if (count > 1)
                InsertionSort(values, left, high);
        }

        /// <summary>
        /// Sorts values[start .. start + length - 1]. A length below two, including zero or a
        /// negative value, returns without touching the array.
        /// </summary>
        public static void Sort(int[] values, int start, int length)
        {
            if (length < 2)
                return;
            if (length < InsertionSortLimit)
                InsertionSort(values, start, start + length - 1);
            else QuickSort(values, start, start + length - 1);
        }

        public static void Sort(int[] values)
        {
            Sort(values, 0, values.Length);
        }

        #endregion

        #region int[] keys, generic items

        /// <summary>
        /// Moves items[k] along with keys[k] while shifting, so the item array ends up in the keys'
        /// order. The break on &lt;= keeps equal keys, and their items, in input order.
        /// </summary>
        private static void InsertionSort<T>(int[] keys, T[] items, int low, int high)
        {
            for (int k = low; k <= high; ++k)
            {
                int current = keys[k];
                T currentItem = items[k];
                for (int index = k - 1; index >= low; --index)
                {
                    int previous = keys[index];
                    if (previous <= current)
                        break;
                    T previousItem = items[index];
                    keys[index] = current;
                    items[index] = currentItem;
                    keys[index + 1] = previous;
                    items[index + 1] = previousItem;
                }
            }
        }

        /// <summary>
        /// Quicksort by int keys with every swap mirrored in items. Unlike the insertion sort, it
        /// does not keep equal keys in their input order.
        /// </summary>
        private static void QuickSort<T>(int[] keys, T[] items, int low, int high)
        {
            int left = low;
            int right = high;
            int middle = left + (right - left >> 1);
            SortPair(keys, items, left, middle);
            SortPair(keys, items, left, right);
            SortPair(keys, items, middle, right);
            int pivot = keys[middle];
            do
            {
                while (keys[left] < pivot)
                    left++;
                while (pivot < keys[right])
                    right--;
                if (left < right)
                {
                    int temp = keys[left];
                    keys[left] = keys[right];
                    keys[right] = temp;
                    T item = items[left];
                    items[left] = items[right];
                    items[right] = item;
                }
                else if (left > right)
                {
                    break;
                }
                left++;
                right--;
            } while (left <= right);

            int count = right - low + 1;
            if (count >= InsertionSortLimit)
                QuickSort(keys, items, low, right);
            else if (count > 1)
                InsertionSort(keys, items, low, right);
            count = high + 1 - left;
            if (count >= InsertionSortLimit)
            {
                QuickSort(keys, items, left, high);
                return;
            }
            if (count > 1)
                InsertionSort(keys, items, left, high);
        }

        /// <summary>
        /// Sorts all of keys, so items needs at least keys.Length elements.
        /// </summary>
        public static void Sort<T>(int[] keys, T[] items)
        {
            Sort(keys, items, 0, keys.Length);
        }

        /// <summary>
        /// A length below two returns at once; shorter ranges take insertion sort, longer ones the
        /// keyed quicksort.
        /// </summary>
        public static void Sort<T>(int[] keys, T[] items, int start, int length)
        {
            if (length < 2)
                return;
            if (length < InsertionSortLimit)
                InsertionSort(keys, items, start, start + length - 1);
            else QuickSort(keys, items, start, start + length - 1);
        }

        #endregion

        #region double[] keys, generic items

        /// <summary>
        /// Double-keyed counterpart of the int-keyed insertion sort, with the same stable break on
        /// &lt;= and item moves.
        /// </summary>
        private static void InsertionSort<T>(double[] keys, T[] items, int low, int high)
        {
            for (int k = low; k <= high; ++k)
            {
                double current = keys[k];
                T currentItem = items[k];
                for (int index = k - 1; index >= low; --index)
                {
                    double previous = keys[index];
                    if (previous <= current)
                        break;
                    T previousItem = items[index];
                    keys[index] = current;
                    items[index] = currentItem;
                    keys[index + 1] = previous;
                    items[index + 1] = previousItem;
                }
            }
        }

        /// <summary>
        /// Quicksort by double keys with items swapped in step, structured exactly like the
        /// int-keyed version.
        /// </summary>
        private static void QuickSort<T>(double[] keys, T[] items, int low, int high)
        {
            int left = low;
            int right = high;
            int middle = left + (right - left >> 1);
            SortPair(keys, items, left, middle);
            SortPair(keys, items, left, right);
            SortPair(keys, items, middle, right);
            double pivot = keys[middle];
            do
            {
                while (keys[left] < pivot)
                    left++;
                while (pivot < keys[right])
                    right--;
                if (left < right)
                {
                    double temp = keys[left];
                    keys[left] = keys[right];
                    keys[right] = temp;
                    T item = items[left];
                    items[left] = items[right];
                    items[right] = item;
                }
                else if (left > right)
                {
                    break;
                }
                left++;
                right--;
            } while (left <= right);

            int count = right - low + 1;
            if (count >= InsertionSortLimit)
                QuickSort(keys, items, low, right);
            else if (count > 1)
                InsertionSort(keys, items, low, right);
            count = high + 1 - left;
            if (count >= InsertionSortLimit)
            {
                QuickSort(keys, items, left, high);
                return;
            }
            if (count > 1)
                InsertionSort(keys, items, left, high);
        }

        /// <summary>
        /// Sorts keys[start .. start + length - 1] and the same positions of items.
        /// </summary>
        public static void Sort<T>(double[] keys, T[] items, int start, int length)
        {
            if (length < 2)
                return;
            if (length < InsertionSortLimit)
                InsertionSort(keys, items, start, start + length - 1);
            else QuickSort(keys, items, start, start + length - 1);
        }

        public static void Sort<T>(double[] keys, T[] items)
        {
            Sort(keys, items, 0, keys.Length);
        }

        #endregion

        #region double[] values

        /// <summary>
        /// Contiguous double insertion sort, also used by the partial sorts for short sides.
        /// </summary>
        private static void InsertionSort(double[] values, int low, int high)
        {
            for (int k = low; k <= high; ++k)
            {
                double current = values[k];
                for (int index = k - 1; index >= low; --index)
                {
                    double previous = values[index];
                    if (previous <= current)
                        break;
                    values[index] = current;
                    values[index + 1] = previous;
                }
            }
        }

        public static void Sort(double[] values)
        {
            Sort(values, 0, values.Length);
        }

        public static void Sort(double[] values, int start, int length)
        {
            if (length < 2)
                return;
            if (length < InsertionSortLimit)
            {
                InsertionSort(values, start, start + length - 1);
                return;
            }
            // The three-argument call resolves to the IList<double> overload, the only one of that
            // arity that accepts a double[], so long arrays are sorted through the list interface.
            QuickSort(values, start, start + length - 1);
        }

        #endregion

        #region double[] values with stride

        /// <summary>
        /// Insertion sort over positions low, low + stride, ... up to high. High must lie on that
        /// grid, which the callers ensure by computing it as start + (length - 1) * stride;
        /// positions in between are never touched.
        /// </summary>
        private static void InsertionSort(double[] values, int low, int high, int stride)
        {
            for (int k = low; k <= high; k += stride)
            {
                double current = values[k];
                for (int index = k - stride; index >= low; index -= stride)
                {
                    double previous = values[index];
                    if (previous <= current)
                        break;
                    values[index] = current;
                    values[index + stride] = previous;
                }
            }
        }

        /// <summary>
        /// Full quicksort on the stride grid, with the same middle calculation and position-based
        /// counts as the strided partial sort.
        /// </summary>
        private static void QuickSort(double[] values, int low, int high, int stride)
        {
            int left = low;
            int right = high;
            int middle = left + ((right - left) / stride >> 1) * stride;
            SortPair(values, left, middle);
            SortPair(values, left, right);
            SortPair(values, middle, right);
            double pivot = values[middle];
            do
            {
                while (values[left] < pivot)
                    left += stride;
                while (pivot < values[right])
                    right -= stride;
                if (left < right)
                {
                    double temp = values[left];
                    values[left] = values[right];
                    values[right] = temp;
                }
                else if (left > right)
                {
                    break;
                }
                left += stride;
                right -= stride;
            } while (left <= right);

            // Positions spanned by the lower side plus one stride, that is, its element count
            // times stride. A value of stride means a single element.
            int count = right - low + stride;
            if (count >= InsertionSortLimit * stride)
                QuickSort(values, low, right, stride);
            else if (count > stride)
                InsertionSort(values, low, right, stride);
            // Span of the upper side, from left to high inclusive, measured the same way.
            count = high + stride - left;
            if (count >= InsertionSortLimit * stride)
            {
                QuickSort(values, left, high, stride);
                return;
            }
            if (count > stride)
                InsertionSort(values, left, high, stride);
        }

        /// <summary>
        /// Sorts the length elements at start, start + stride, and so on, leaving every other
        /// position of the array as it was.
        /// </summary>
        public static void Sort(double[] values, int start, int length, int stride)
        {
            if (length < 2)
                return;
            // A stride of 1 is plain contiguous sorting, so it goes through the unstrided entry
            // point.
            if (stride == 1)
            {
                Sort(values, start, length);
                return;
            }
            if (length < InsertionSortLimit)
            {
                InsertionSort(values, start, start + (length - 1) * stride, stride);
                return;
            }
            QuickSort(values, start, start + (length - 1) * stride, stride);
        }

        #endregion

        #region IList<double> values

        /// <summary>
        /// List version of the insertion sort, reading and writing through the IList&lt;double&gt;
        /// indexer.
        /// </summary>
        private static void InsertionSort(IList<double> values, int low, int high)
        {
            for (int k = low; k <= high; ++k)
            {
                double current = values[k];
                for (int index = k - 1; index >= low; --index)
                {
                    double previous = values[index];
                    if (previous <= current)
                        break;
                    values[index] = current;
                    values[index + 1] = previous;
                }
            }
        }

        /// <summary>
        /// List version of the full quicksort, reached both from SortRange and from Sort(double[],
        /// int, int).
        /// </summary>
        private static void QuickSort(IList<double> values, int low, int high)
        {
            int left = low;
            int right = high;
            int middle = left + (right - left >> 1);
            SortPair(values, left, middle);
            SortPair(values, left, right);
            SortPair(values, middle, right);
            double pivot = values[middle];
            do
            {
                while (values[left] < pivot)
                    left++;
                while (pivot < values[right])
                    right--;
                if (left < right)
                {
                    double temp = values[left];
                    values[left] = values[right];
                    values[right] = temp;
                }
                else if (left > right)
                {
                    break;
                }
                left++;
                right--;
            } while (left <= right);

            int count = right - low + 1;
            if (count >= InsertionSortLimit)
                QuickSort(values, low, right);
            else if (count > 1)
                InsertionSort(values, low, right);
            count = high + 1 - left;
            if (count >= InsertionSortLimit)
            {
                QuickSort(values, left, high);
                return;
            }
            if (count > 1)
                InsertionSort(values, left, high);
        }

        /// <summary>
        /// Takes inclusive low and high rather than a start and length, so a range of one element
        /// or none (high &lt; low + 1) returns at once.
        /// </summary>
        public static void SortRange(IList<double> values, int low, int high)
        {
            if (high - low + 1 < 2)
                return;
            if (high - low + 1 < InsertionSortLimit)
            {
                InsertionSort(values, low, high);
                return;
            }
            QuickSort(values, low, high);
        }

        #endregion

        #endregion
    }
}
