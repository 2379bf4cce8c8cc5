/*
 * Sorts arrays and lists of T in place using the comparer from ElementType<T>, optionally carrying
 * a parallel items array whose entries move with their keys. Full array sorts of keys alone use
 * introsort with a heap-sort fallback. Sorts with items, strided sorts and list sorts use
 * quicksort without a depth limit. Partial sorts use a median-of-three quicksort that skips
 * segments lying wholly outside the requested region. Short segments go to insertion sort. Arrays
 * of double, and of int for the full keys-only sort, are handed to TCB instead.
 */
namespace Extreme
{
    using Extreme.Mathematics;
    using System;
    using System.Collections.Generic;

    internal static class GenericSorter<T>
    {
        /// <summary>
        /// Segments with fewer elements than this go to insertion sort; the code below writes the
        /// same cutoff as the literal 8 rather than reading this constant.
        /// </summary>
        private const int InsertionSortThreshold = 8;
        /// <summary>
        /// Set once per closed generic type in the static constructor and shared by every method,
        /// so all sorts of a given T order keys the same way.
        /// </summary>
        private static IComparer<T> comparer;

        static GenericSorter()
        {
            GenericSorter<T>.comparer = ElementType<T>.Comparer;
        }

        /// <summary>
        /// Hoare-style partition around a median-of-three pivot, recursing only into halves that
        /// can reach the requested region. With lowerPart true, the left half is always finished,
        /// and the right half only if it starts below limit, so positions below limit end up
        /// holding the smallest keys in order. With lowerPart false the roles swap, and positions
        /// from limit upward are finished. Example: for 100 keys with limit 10 and lowerPart true,
        /// any right half whose first index is 10 or more is skipped.
        /// </summary>
        private static void PartialQuickSort<TItem>(int limit, bool lowerPart, T[] keys, TItem[] items, int left, int right)
        {
            int low = left;
            int high = right;
            int middle = low + ((high - low) >> 1);
            // After these three compare-and-swaps, keys[low] <= keys[middle] <= keys[high], so the
            // first scans below stop at the segment ends at the latest.
            GenericSorter<T>.SwapIfGreater<TItem>(keys, items, low, middle);
            GenericSorter<T>.SwapIfGreater<TItem>(keys, items, low, high);
            GenericSorter<T>.SwapIfGreater<TItem>(keys, items, middle, high);
            // The pivot value is copied out, so later swaps that move keys[middle] do not change
            // what is being compared.
            T pivot = keys[middle];
            do
            {
                while (GenericSorter<T>.comparer.Compare(keys[low], pivot) < 0)
                {
                    low++;
                }
                while (GenericSorter<T>.comparer.Compare(pivot, keys[high]) < 0)
                {
                    high--;
                }
                // Keys equal to the pivot stop both scans and are swapped as well, so runs of
                // equal keys are split between the two halves.
                if (low < high)
                {
                    T key = keys[low];
                    keys[low] = keys[high];
                    keys[high] = key;
                    TItem item = items[low];
                    items[low] = items[high];
                    items[high] = item;
                }
                else if (low > high)
                {
                    break;
                }
                low++;
                high--;
            }
            while (low <= high);
            // When the loop ends, high < low. left..high holds keys no greater than the pivot and
            // low..right holds keys no smaller. An element left between them equals the pivot and
            // is already in place.
            int count = high - left + 1;
            if (lowerPart || (high >= limit))
            {
                if (count >= 8)
                {
                    GenericSorter<T>.PartialQuickSort<TItem>(limit, lowerPart, keys, items, left, high);
                }
                else if (count > 1)
                {
                    // The item InsertionSort takes an inclusive right bound, while the keys-only
                    // InsertionSort takes a start and a length.
                    GenericSorter<T>.InsertionSort<TItem>(keys, items, left, high);
                }
            }
            count = right + 1 - low;
            if (!lowerPart || (low < limit))
            {
                if (count >= 8)
                {
                    GenericSorter<T>.PartialQuickSort<TItem>(limit, lowerPart, keys, items, low, right);
                }
                else if (count > 1)
                {
                    GenericSorter<T>.InsertionSort<TItem>(keys, items, low, right);
                }
            }
        }

        public static void PartialSort<TItem>(int limit, bool lowerPart, T[] keys, TItem[] items, int start, int length)
        {
            // Doubles go to TCB.V whatever their length. Other types need at least 2 elements, and
            // segments under 8 are sorted in full by insertion sort, which also satisfies the
            // partial request.
            if (typeof(T) == typeof(double))
            {
                TCB.V<TItem>(limit, lowerPart, (double[])(object)keys, items, start, length);
            }
            else if (length >= 2)
            {
                if (length < 8)
                {
                    GenericSorter<T>.InsertionSort<TItem>(keys, items, start, start + length - 1);
                }
                else
                {
                    GenericSorter<T>.PartialQuickSort<TItem>(limit, lowerPart, keys, items, start, start + length - 1);
                }
            }
        }

        public static void PartialSort<TItem>(int limit, bool lowerPart, T[] keys, TItem[] items)
        {
            // Covers the whole keys array; items must be at least as long as keys.
            GenericSorter<T>.PartialSort<TItem>(limit, lowerPart, keys, items, 0, keys.Length);
        }

        /// <summary>
        /// Puts the smaller of two keys first; equal keys are left where they are.
        /// </summary>
        private static void SwapIfGreater(T[] keys, int first, int second)
        {
            T firstKey = keys[first];
            T secondKey = keys[second];
            if (GenericSorter<T>.comparer.Compare(firstKey, secondKey) > 0)
            {
                keys[first] = secondKey;
                keys[second] = firstKey;
            }
        }

        /// <summary>
        /// Keys-only twin of the item PartialQuickSort, with the same limit and lowerPart rules.
        /// Its short halves go to the start-and-length InsertionSort, so it passes count rather
        /// than high.
        /// </summary>
        private static void PartialQuickSort(int limit, bool lowerPart, T[] keys, int left, int right)
        {
            int low = left;
            int high = right;
            int middle = low + ((high - low) >> 1);
            GenericSorter<T>.SwapIfGreater(keys, low, middle);
            GenericSorter<T>.SwapIfGreater(keys, low, high);
            GenericSorter<T>.SwapIfGreater(keys, middle, high);
            T pivot = keys[middle];
            do
            {
                while (GenericSorter<T>.comparer.Compare(keys[low], pivot) < 0)
                {
                    low++;
                }
                while (GenericSorter<T>.comparer.Compare(pivot, keys[high]) < 0)
                {
                    high--;
                }
                if (low < high)
                {
                    T key = keys[low];
                    keys[low] = keys[high];
                    keys[high] = key;
                }
                else if (low > high)
                {
                    break;
                }
                low++;
                high--;
            }
            while (low <= high);
            int count = high - left + 1;
            if (lowerPart || (high >= limit))
            {
                if (count >= 8)
                {
                    GenericSorter<T>.PartialQuickSort(limit, lowerPart, keys, left, high);
                }
                else if (count > 1)
                {
                    GenericSorter<T>.InsertionSort(keys, left, count);
                }
            }
            count = right + 1 - low;
            if (!lowerPart || (low < limit))
            {
                if (count >= 8)
                {
                    GenericSorter<T>.PartialQuickSort(limit, lowerPart, keys, low, right);
                }
                else if (count > 1)
                {
                    GenericSorter<T>.InsertionSort(keys, low, count);
                }
            }
        }

        public static void PartialSort(int limit, bool lowerPart, T[] keys)
        {
            GenericSorter<T>.PartialSort(limit, lowerPart, keys, 0, keys.Length);
        }

        public static void PartialSort(int limit, bool lowerPart, T[] keys, int start, int length)
        {
            // Doubles go to TCB.Z. For other types, a length under 8 is sorted in full, and longer
            // ranges get the partial quicksort.
            if (typeof(T) == typeof(double))
            {
                TCB.Z(limit, lowerPart, (double[])(object)keys, start, length);
            }
            else if (length >= 2)
            {
                if (length < 8)
                {
                    GenericSorter<T>.InsertionSort(keys, start, length);
                }
                else
                {
                    GenericSorter<T>.PartialQuickSort(limit, lowerPart, keys, start, start + length - 1);
                }
            }
        }

        /// <summary>
        /// Same as the keys-only version, except that the two items are swapped in the same step so
        /// each item stays paired with its key.
        /// </summary>
        private static void SwapIfGreater<TItem>(T[] keys, TItem[] items, int first, int second)
        {
            T firstKey = keys[first];
            T secondKey = keys[second];
            if (GenericSorter<T>.comparer.Compare(firstKey, secondKey) > 0)
            {
                keys[first] = secondKey;
                keys[second] = firstKey;
                TItem item = items[first];
                items[first] = items[second];
                items[second] = item;
            }
        }

        /// <summary>
        /// Works on the inclusive range left..right. Each new key walks left past larger
        /// predecessors and stops at the first key not greater than it, so equal keys keep their
        /// order within the segment and each item follows its key.
        /// </summary>
        private static void InsertionSort<TItem>(T[] keys, TItem[] items, int left, int right)
        {
            for (int i = left; i <= right; i++)
            {
                T key = keys[i];
                TItem item = items[i];
                for (int j = i - 1; j >= left; j--)
                {
                    T previousKey = keys[j];
                    if (GenericSorter<T>.comparer.Compare(previousKey, key) <= 0)
                    {
                        break;
                    }
                    TItem previousItem = items[j];
                    keys[j] = key;
                    items[j] = item;
                    keys[j + 1] = previousKey;
                    items[j + 1] = previousItem;
                }
            }
        }

        /// <summary>
        /// Full quicksort with the same median-of-three Hoare partition as PartialQuickSort, but
        /// with no limit test and no depth limit, so both halves are always finished.
        /// </summary>
        private static void QuickSort<TItem>(T[] keys, TItem[] items, int left, int right)
        {
            int low = left;
            int high = right;
            int middle = low + ((high - low) >> 1);
            GenericSorter<T>.SwapIfGreater<TItem>(keys, items, low, middle);
            GenericSorter<T>.SwapIfGreater<TItem>(keys, items, low, high);
            GenericSorter<T>.SwapIfGreater<TItem>(keys, items, middle, high);
            T pivot = keys[middle];
            do
            {
                while (GenericSorter<T>.comparer.Compare(keys[low], pivot) < 0)
                {
                    low++;
                }
                while (GenericSorter<T>.comparer.Compare(pivot, keys[high]) < 0)
                {
                    high--;
                }
                if (low < high)
                {
                    T key = keys[low];
                    keys[low] = keys[high];
                    keys[high] = key;
                    TItem item = items[low];
                    items[low] = items[high];
                    items[high] = item;
                }
                else if (low > high)
                {
                    break;
                }
                low++;
                high--;
            }
            while (low <= high);
            int count = high - left + 1;
            if (count >= 8)
            {
                GenericSorter<T>.QuickSort<TItem>(keys, items, left, high);
            }
            else if (count > 1)
            {
                GenericSorter<T>.InsertionSort<TItem>(keys, items, left, high);
            }
            count = right + 1 - low;
            if (count >= 8)
            {
                GenericSorter<T>.QuickSort<TItem>(keys, items, low, right);
            }
            else if (count > 1)
            {
                GenericSorter<T>.InsertionSort<TItem>(keys, items, low, right);
            }
        }

        /// <summary>
        /// Sorts keys[start..start+length-1] and moves items in step. Unlike the keys-only Sort,
        /// there is no special path for double or int.
        /// </summary>
        public static void Sort<TItem>(T[] keys, TItem[] items, int start, int length)
        {
            if (length >= 2)
            {
                if (length < 8)
                {
                    GenericSorter<T>.InsertionSort<TItem>(keys, items, start, start + length - 1);
                }
                else
                {
                    GenericSorter<T>.QuickSort<TItem>(keys, items, start, start + length - 1);
                }
            }
        }

        public static void Sort<TItem>(T[] keys, TItem[] items)
        {
            // items must be at least as long as keys.
            GenericSorter<T>.Sort<TItem>(keys, items, 0, keys.Length);
        }

        /// <summary>
        /// Takes a start and a length. With a length of 0 or 1 nothing moves, and IntroSort calls
        /// it with such lengths for empty or tiny partitions.
        /// </summary>
        private static void InsertionSort(T[] keys, int start, int length)
        {
            int last = (start + length) - 1;
            for (int i = start; i <= last; i++)
            {
                T key = keys[i];
                for (int j = i - 1; j >= start; j--)
                {
                    T previous = keys[j];
                    if (GenericSorter<T>.comparer.Compare(previous, key) <= 0)
                    {
                        break;
                    }
                    keys[j] = key;
                    keys[j + 1] = previous;
                }
            }
        }

        /// <summary>
        /// Max-heap sort over the segment using 1-based heap positions, where position p is
        /// keys[start + p - 1]. It first sifts down every parent from size/2 down to 1. It then
        /// repeatedly swaps the largest key at the root to the end of the shrinking heap and
        /// restores the heap, leaving the segment ascending. Example: with length 8, the build
        /// phase sifts positions 4, 3, 2 and 1.
        /// </summary>
        private static void HeapSort(T[] keys, int start, int length)
        {
            int size = length;
            for (int i = size / 2; i > 0; i--)
            {
                GenericSorter<T>.DownHeap(keys, start, i, size);
            }
            do
            {
                T top = keys[start];
                keys[start] = keys[start + size - 1];
                keys[start + size - 1] = top;
                size--;
                GenericSorter<T>.DownHeap(keys, start, 1, size);
            }
            while (size > 1);
        }

        /// <summary>
        /// Sifts the key at 1-based position index down a heap of size elements. The children of p
        /// are 2p and 2p+1, and the larger one is chosen when both exist. The walk stops once the
        /// parent is not smaller than that child.
        /// </summary>
        private static void DownHeap(T[] keys, int start, int index, int size)
        {
            while (index <= (size / 2))
            {
                int child = index + index;
                if (child < size)
                {
                    if (GenericSorter<T>.comparer.Compare(keys[start + child - 1], keys[start + child]) < 0)
                    {
                        child++;
                    }
                }
                if (GenericSorter<T>.comparer.Compare(keys[start + index - 1], keys[start + child - 1]) >= 0)
                {
                    break;
                }
                T key = keys[start + index - 1];
                keys[start + index - 1] = keys[start + child - 1];
                keys[start + child - 1] = key;
                index = child;
            }
        }

        /// <summary>
        /// Lomuto partition around the middle key, recursing on each side and halving depthLimit at
        /// each level. A call whose limit has reached 0 heap-sorts its segment instead. Sort starts
        /// the limit at length squared, so for 100 keys the limit runs 10000, 5000 and so on, and a
        /// call 14 levels down gets 0.
        /// </summary>
        private static void IntroSort(T[] keys, int start, int length, long depthLimit)
        {
            if (depthLimit == 0L)
            {
                GenericSorter<T>.HeapSort(keys, start, length);
            }
            else
            {
                int count;
                int last = start + length - 1;
                int pivotIndex = start + (length >> 1);
                T pivot = keys[pivotIndex];
                // The pivot is parked in the last slot so the scan below can run over
                // start..last-1 without meeting it.
                if (pivotIndex != last)
                {
                    keys[pivotIndex] = keys[last];
                    keys[last] = pivot;
                }
                int store = start;
                // Every key not greater than the pivot is swapped to store, so start..store-1 ends
                // up holding keys <= pivot and store..last-1 holds keys greater than it.
                for (int i = start; i < last; i++)
                {
                    T key = keys[i];
                    if (GenericSorter<T>.comparer.Compare(key, pivot) <= 0)
                    {
                        keys[i] = keys[store];
                        keys[store] = key;
                        store++;
                    }
                }
                // Swapping the pivot into store puts it in its final place, and both recursive
                // calls exclude that position.
                T stored = keys[store];
                keys[store] = keys[last];
                keys[last] = stored;
                pivotIndex = store;
                count = pivotIndex - start;
                if (count >= 8)
                {
                    GenericSorter<T>.IntroSort(keys, start, count, depthLimit >> 1);
                }
                else
                {
                    GenericSorter<T>.InsertionSort(keys, start, count);
                }
                count = last - pivotIndex;
                if (count >= 8)
                {
                    GenericSorter<T>.IntroSort(keys, pivotIndex + 1, count, depthLimit >> 1);
                }
                else
                {
                    GenericSorter<T>.InsertionSort(keys, pivotIndex + 1, count);
                }
            }
        }

        public static void Sort(T[] keys)
        {
            GenericSorter<T>.Sort(keys, 0, keys.Length);
        }

        public static void Sort(T[] keys, int start, int length)
        {
            // Doubles and ints are handed to the TCB.AB overload for their element type. Other
            // types use insertion sort below 8 elements and IntroSort otherwise.
            if (typeof(T) == typeof(double))
            {
                TCB.AB((double[])(object)keys, start, length);
            }
            else if (typeof(T) == typeof(int))
            {
                TCB.AB((int[])(object)keys, start, length);
            }
            else if (length >= 2)
            {
                if (length < 8)
                {
                    GenericSorter<T>.InsertionSort(keys, start, length);
                }
                else
                {
                    GenericSorter<T>.IntroSort(keys, start, length, ((long)length) * length);
                }
            }
        }

        /// <summary>
        /// Sorts only the count elements at start, start+stride, ..., start+stride*(count-1) and
        /// leaves the elements between them untouched. Example: start 1, stride 3 and count 4 sort
        /// indices 1, 4, 7 and 10.
        /// </summary>
        private static void StridedInsertionSort(T[] keys, int start, int count, int stride)
        {
            int last = start + (stride * (count - 1));
            for (int i = start; i <= last; i += stride)
            {
                T key = keys[i];
                for (int j = i - stride; j >= start; j -= stride)
                {
                    T previous = keys[j];
                    if (GenericSorter<T>.comparer.Compare(previous, key) <= 0)
                    {
                        break;
                    }
                    keys[j] = key;
                    keys[j + stride] = previous;
                }
            }
        }

        /// <summary>
        /// Lomuto partition like IntroSort's, but stepping by stride and with no depth limit.
        /// Because store only advances by stride, pivotIndex - start is an exact multiple of
        /// stride, and the divisions below give element counts.
        /// </summary>
        private static void StridedQuickSort(T[] keys, int start, int count, int stride)
        {
            int last = start + (stride * (count - 1));
            int pivotIndex = start + (stride * (count >> 1));
            T pivot = keys[pivotIndex];
            if (pivotIndex != last)
            {
                keys[pivotIndex] = keys[last];
                keys[last] = pivot;
            }
            int store = start;
            for (int i = start; i < last; i += stride)
            {
                T key = keys[i];
                if (GenericSorter<T>.comparer.Compare(key, pivot) <= 0)
                {
                    keys[i] = keys[store];
                    keys[store] = key;
                    store += stride;
                }
            }
            T stored = keys[store];
            keys[store] = keys[last];
            keys[last] = stored;
            pivotIndex = store;
            int partCount = (pivotIndex - start) / stride;
            if (partCount >= 8)
            {
                GenericSorter<T>.StridedQuickSort(keys, start, partCount, stride);
            }
            else
            {
                GenericSorter<T>.StridedInsertionSort(keys, start, partCount, stride);
            }
            partCount = (last - pivotIndex) / stride;
            if (partCount >= 8)
            {
                GenericSorter<T>.StridedQuickSort(keys, pivotIndex + stride, partCount, stride);
            }
            else
            {
                GenericSorter<T>.StridedInsertionSort(keys, pivotIndex + stride, partCount, stride);
            }
        }

        public static void Sort(T[] keys, int start, int count, int stride)
        {
            // A stride of 1 goes to the contiguous Sort, so doubles and ints then reach TCB.AB.
            // Strided input is always sorted with the generic comparer.
            if (stride == 1)
            {
                GenericSorter<T>.Sort(keys, start, count);
            }
            else if (count >= 2)
            {
                if (count < 8)
                {
                    GenericSorter<T>.StridedInsertionSort(keys, start, count, stride);
                }
                else
                {
                    GenericSorter<T>.StridedQuickSort(keys, start, count, stride);
                }
            }
        }

        /// <summary>
        /// IList twin of the array InsertionSort, reading and writing through the list indexer.
        /// </summary>
        private static void ListInsertionSort(IList<T> list, int start, int length)
        {
            int last = (start + length) - 1;
            for (int i = start; i <= last; i++)
            {
                T key = list[i];
                for (int j = i - 1; j >= start; j--)
                {
                    T previous = list[j];
                    if (GenericSorter<T>.comparer.Compare(previous, key) <= 0)
                    {
                        break;
                    }
                    list[j] = key;
                    list[j + 1] = previous;
                }
            }
        }

        /// <summary>
        /// Lomuto partition over an IList with no depth limit, parking the middle key in the last
        /// position as the array versions do.
        /// </summary>
        private static void ListQuickSort(IList<T> list, int start, int length)
        {
            int last = (start + length) - 1;
            int pivotIndex = start + (length >> 1);
            T pivot = list[pivotIndex];
            if (pivotIndex != last)
            {
                list[pivotIndex] = list[last];
                list[last] = pivot;
            }
            int store = start;
            bool equalGoesLeft = false;
            for (int i = start; i < last; i++)
            {
                T key = list[i];
                // Unlike the array versions, keys less than the pivot go left and keys equal to
                // the pivot alternate between the left and right partitions.
                int order = GenericSorter<T>.comparer.Compare(key, pivot);
                if (order == 0)
                {
                    // The toggle flips on every equal key, so the first, third, fifth and later
                    // odd-numbered equal keys go left. With ten keys equal to the pivot, five go
                    // to each side.
                    equalGoesLeft = !equalGoesLeft;
                }
                if ((order < 0) || ((order == 0) && equalGoesLeft))
                {
                    list[i] = list[store];
                    list[store] = key;
                    store++;
                }
            }
            // The parked pivot is swapped into store, its final position, and neither recursive
            // call includes it.
            T stored = list[store];
            list[store] = list[last];
            list[last] = stored;
            pivotIndex = store;
            length = pivotIndex - start;
            if (length >= 8)
            {
                GenericSorter<T>.ListQuickSort(list, start, length);
            }
            else
            {
                GenericSorter<T>.ListInsertionSort(list, start, length);
            }
            length = last - pivotIndex;
            if (length >= 8)
            {
                GenericSorter<T>.ListQuickSort(list, pivotIndex + 1, length);
            }
            else
            {
                GenericSorter<T>.ListInsertionSort(list, pivotIndex + 1, length);
            }
        }

        /// <summary>
        /// Sorts list[start..start+length-1]; a length under 2 leaves the list unchanged.
        /// </summary>
        public static void Sort(IList<T> list, int start, int length)
        {
            if (length >= 2)
            {
                if (length < 8)
                {
                    GenericSorter<T>.ListInsertionSort(list, start, length);
                }
                else
                {
                    GenericSorter<T>.ListQuickSort(list, start, length);
                }
            }
        }

        /// <summary>
        /// Same walk as the array item InsertionSort, but keys are read and written through the
        /// IList indexer while items remain an array.
        /// </summary>
        private static void ListInsertionSort<TItem>(IList<T> keys, TItem[] items, int start, int length)
        {
            int last = (start + length) - 1;
            for (int i = start; i <= last; i++)
            {
                T key = keys[i];
                TItem item = items[i];
                for (int j = i - 1; j >= start; j--)
                {
                    T previousKey = keys[j];
                    if (GenericSorter<T>.comparer.Compare(previousKey, key) <= 0)
                    {
                        break;
                    }
                    TItem previousItem = items[j];
                    keys[j] = key;
                    items[j] = item;
                    keys[j + 1] = previousKey;
                    items[j + 1] = previousItem;
                }
            }
        }

        /// <summary>
        /// Same partitioning scheme as ListQuickSort, with no depth limit. Each item moves together
        /// with its key, and both the pivot key and its item are parked at the last position.
        /// </summary>
        private static void ListQuickSort<TItem>(IList<T> keys, TItem[] items, int start, int length)
        {
            int last = (start + length) - 1;
            int pivotIndex = start + (length >> 1);
            T pivot = keys[pivotIndex];
            TItem pivotItem = items[pivotIndex];
            if (pivotIndex != last)
            {
                keys[pivotIndex] = keys[last];
                items[pivotIndex] = items[last];
                keys[last] = pivot;
                items[last] = pivotItem;
            }
            int store = start;
            bool equalGoesLeft = false;
            for (int i = start; i < last; i++)
            {
                T key = keys[i];
                // Keys less than the pivot go left, and keys equal to it alternate between the
                // left and right partitions.
                int order = GenericSorter<T>.comparer.Compare(key, pivot);
                if (order == 0)
                {
                    equalGoesLeft = !equalGoesLeft;
                }
                if ((order < 0) || ((order == 0) && equalGoesLeft))
                {
                    // The item at i is saved first because items[i] is overwritten before
                    // items[store] receives it.
                    TItem item = items[i];
                    keys[i] = keys[store];
                    items[i] = items[store];
                    keys[store] = key;
                    items[store] = item;
                    store++;
                }
            }
            // The pivot key and its item move together from the last slot to store.
            T storedKey = keys[store];
            TItem storedItem = items[store];
            keys[store] = keys[last];
            items[store] = items[last];
            keys[last] = storedKey;
            items[last] = storedItem;
            pivotIndex = store;
            length = pivotIndex - start;
            if (length >= 8)
            {
                GenericSorter<T>.ListQuickSort<TItem>(keys, items, start, length);
            }
            else
            {
                GenericSorter<T>.ListInsertionSort<TItem>(keys, items, start, length);
            }
            length = last - pivotIndex;
            if (length >= 8)
            {
                GenericSorter<T>.ListQuickSort<TItem>(keys, items, pivotIndex + 1, length);
            }
            else
            {
                GenericSorter<T>.ListInsertionSort<TItem>(keys, items, pivotIndex + 1, length);
            }
        }

        /// <summary>
        /// items is indexed at the same positions as keys, so it must cover index start+length-1.
        /// </summary>
        public static void Sort<TItem>(IList<T> keys, TItem[] items, int start, int length)
        {
            if (length >= 2)
            {
                if (length < 8)
                {
                    GenericSorter<T>.ListInsertionSort<TItem>(keys, items, start, length);
                }
                else
                {
                    GenericSorter<T>.ListQuickSort<TItem>(keys, items, start, length);
                }
            }
        }

        public static void Sort<TItem>(IList<T> keys, TItem[] items)
        {
            // Covers keys.Count elements; items must be at least that long.
            GenericSorter<T>.Sort<TItem>(keys, items, 0, keys.Count);
        }
    }
}
