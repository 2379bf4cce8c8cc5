/*
 * Holds items in an array-backed binary min-heap, so Top and Dequeue give the item that sorts
 * first under the current comparison, which defaults to the item's CompareTo. Enqueue moves a hole
 * up from the end. Dequeue moves the last item to the root and swaps it down. SetComparison
 * re-inserts all items under a new ordering without extra storage.
 */
namespace Extreme
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    [DebuggerDisplay("Count = {Count}")]
    internal class PriorityQueue<T> : IEnumerable<T> where T: IComparable<T>
    {
        private const int DefaultCapacity = 8;
        private T[] items;
        private int count;
        private Comparison<T> comparison;
        public PriorityQueue()
            : this(DefaultCapacity) { }
        public PriorityQueue(int capacity)
        {
            comparison = (p, q) => p.CompareTo(q);
            CF.O(capacity, 0, "capacity");
            items = new T[capacity];
        }
        public void Clear()
        {
            count = 0;
        }
        public int Capacity => items.Length;
        public int Count => count;

        private void EnsureCapacity()
        {
            if (count == items.Length)
            {
                // Grows to double plus one, for example from 8 to 17; a zero capacity becomes 1 on
                // the first insert.
                T[] larger = new T[2 * count + 1];
                Array.Copy(items, larger, count); items = larger;
            }
        }
        public void Enqueue(T item)
        {
            EnsureCapacity();
            // Hole-based sift-up: parents that sort after the new item move down into the hole,
            // and the item is written once at the final hole. Only comparison > 0 stops the climb,
            // so an equal parent also moves down and the new item ends above it.
            Int32 child = count++;
            while (child > 0)
            {
                Int32 parent = (child - 1) / 2;
                T parentItem = items[parent];
                if (comparison(item, parentItem) > 0) { break; }
                items[child] = parentItem; child = parent;
            }
            items[child] = item;
        }
        /// <summary>
        /// Returns the delegate set by the constructor or by the last SetComparison call.
        /// </summary>
        public Comparison<T> Comparison => comparison;
        public void SetComparison(Comparison<T> newComparison)
        {
            // Re-inserts from slot 0 upward over the same array. Enqueue writes only indices up to
            // the current count, which never exceeds the index being read, so each item is read
            // before it can be overwritten.
            Int32 oldCount = count; count = 0;
            comparison = newComparison;
            for (Int32 index = 0; index < oldCount; index++)
            { Enqueue(items[index]); }
        }
        private Boolean InOrder(Int32 first, Int32 second)
            => comparison(items[first], items[second]) <= 0;
        public T Top
        {
            get
            {
                if (count == 0)
                { throw new InvalidOperationException(); }
                else { return items[0]; }
            }
        }
        public T Dequeue()
        {
            switch (count)
            {
                case 0: throw new InvalidOperationException();
                // A lone item is the root; decrementing count empties the heap.
                case 1: return items[--count];
            }
            T result = items[0];
            items[0] = items[--count];
            Int32 parent = 0, left = 1, right = 2;
            // Sift-down continues while a present child sorts strictly before the parent. The
            // smaller child, or the left one on ties, is swapped up.
            for (; left < count && !InOrder(parent, left) || right < count && !InOrder(parent, right); left = 2 * parent + 1, right = 2 * parent + 2)
            {
                if (right >= count || InOrder(left, right))
                {
                    Swap(left, parent); parent = left;
                }
                else { Swap(right, parent); parent = right; }
            }
            return result;
        }
        private void Swap(Int32 first, Int32 second)
        {
            T temp = items[first];
            items[first] = items[second]; items[second] = temp;
        }
        public IEnumerator<T> GetEnumerator()
        {
            // Yields items in heap array order rather than sorted order.
            for (Int32 index = 0; index < count; index++)
            { yield return items[index]; }
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
