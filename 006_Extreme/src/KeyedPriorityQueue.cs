/*
 * Keeps key/value pairs in an array-backed binary min-heap ordered by key, so Top and Dequeue give
 * the pair whose key sorts first under the current comparison. Enqueue appends at the end and
 * sifts up. Dequeue moves the last pair to the root and sifts it down. Both work through InOrder
 * and Swap on the shared items array and count. SetComparison rebuilds the heap in place by
 * re-enqueueing every stored pair under the new ordering.
 */
using System;
namespace Extreme
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    [DebuggerDisplay("Count = {Count}")]
    internal class KeyedPriorityQueue<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, System.Collections.IEnumerable where TKey : IComparable<TKey>
    {
        private const int DefaultCapacity = 8;
        /// <summary>
        /// The heap is stored level by level: the children of index i are at 2i+1 and 2i+2, and its
        /// parent is at (i-1)/2. Only the first count slots hold live pairs.
        /// </summary>
        private KeyValuePair<TKey, TValue>[] items;
        private int count;
        private Comparison<TKey> comparison;
        public KeyedPriorityQueue(int capacity)
        {
            // The default ordering is the key's own CompareTo, ascending, so the smallest key sits
            // at the root.
            comparison = (p, q) => p.CompareTo(q);
            CF.O(capacity, 0, "capacity");
            items = new KeyValuePair<TKey, TValue>[capacity];
        }
        public void Clear()
        {
            // Only resets count; old pairs stay referenced in the array until they are
            // overwritten.
            count = 0;
        }
        public int Capacity => items.Length;
        public int Count => count;

        private void EnsureCapacity()
        {
            if (count == items.Length)
            {
                // Grows to 2n+1, for example from 8 to 17, so a zero capacity still grows to 1.
                KeyValuePair<TKey, TValue>[] larger = new KeyValuePair<TKey, TValue>[2 * count + 1];
                Array.Copy(items, larger, count);
                items = larger;
            }
        }

        public void Enqueue(TKey key, TValue value)
        {
            EnsureCapacity();
            Int32 child = count;
            items[count++] = new
                KeyValuePair<TKey, TValue>(key, value);
            // Sift-up: for example, a pair added at slot 4 is compared with slot 1 and then slot
            // 0. Equal keys also swap because InOrder uses <= 0. The loop stops at the root or at
            // the first parent that sorts before the child.
            for (Int32 parent = (child - 1) / 2; child > 0
                 &&
                 InOrder(child, parent)
                 ; child = parent, parent = (child - 1) / 2)
            {
                Swap(child, parent);
            }
        }

        public TValue[] ToValueArray()
        {
            lock (items)
            {
                TValue[] values = new TValue[count];
                for (Int32 index = 0; index < values.Length;
                     index++)
                { values[index] = items[index].Value; }

                return values;
            }
        }
        public KeyValuePair<TKey, TValue> Top
        {
            get
            {
                if (count == 0) { throw
                new InvalidOperationException(); }
                else { return items[0]; }
            }
        }
        public KeyValuePair<TKey, TValue> Dequeue()
        {
            switch (count)
            {
                case 0: throw new
                     InvalidOperationException();

                // A single pair is the root, so no sift-down is needed.
                case 1: return
                       items[--count];
            }
            KeyValuePair<TKey, TValue> result =
            items[0]; items[0] = items[--count];
            Int32 parent = 0, left = 1, right = 2;
            // Loops while either existing child sorts strictly before the parent. Because && binds
            // tighter than ||, each bounds check guards its own comparison.
            for (; left <
                 count &&
                 !InOrder(parent, left) || right < count &&
                !InOrder(parent, right); left = 2 * parent + 1, right = 2 * parent + 2)
            {
                // Takes the left child when there is no right child or when left sorts no later
                // than right, so the smaller child rises and both subtrees keep the heap rule.
                if (right >= count || InOrder(left, right))
                {
                    Swap(left, parent);
                    parent = left;

                }
                else
                {
                    Swap(right, parent); parent = right;
                }
            }
            return result;
        }
        public void SetComparison(Comparison<TKey> newComparison)
        {
            // With count at zero, Enqueue writes only slots up to the index being read. Each pair
            // is therefore read before it can be overwritten.
            Int32 oldCount = count; count = 0;
            comparison = newComparison;
            for (Int32 index = 0; index < oldCount; index++)
            {
                KeyValuePair<TKey, TValue> item = items[index];
                Enqueue(item.Key, item.Value);
            }
        }
        private Boolean InOrder(Int32 first, Int32 second)
            => comparison(items[first].Key, items[second].Key) <= 0;

        private void Swap(Int32 first, Int32 second)
        {
            KeyValuePair<TKey, TValue> temp = items[first];
            items[first] = items[second]; items[second] = temp;
        }
        /// <summary>
        /// Yields pairs in heap array order, not in sorted order.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            for (Int32 index = 0; index < count; index++)
            {
                yield return items[index];
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
            => GetEnumerator();
    }
}
