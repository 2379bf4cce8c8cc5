/*
 * Keeps items in a growable array laid out as a binary heap, where the root at index 0 is the
 * smallest item under the current comparison. The children of index i are at 2i+1 and 2i+2. Add
 * sifts a new item up from the end, and RemoveTop moves the last item to the root and sifts it
 * down. ChangeComparison rebuilds the heap in the same array under a new ordering. Enumeration
 * yields the backing array in storage order, which is not sorted.
 */
namespace Extreme
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;

    [DebuggerDisplay("Count = {Count}")]
    internal class BinaryHeap<T> : IEnumerable<T> where T : IComparable<T>
    {
        private const int DefaultCapacity = 8;

        private T[] items;

        private int count;

        private Comparison<T> comparison;

        /// <summary>
        /// Static, so one delegate is shared by every heap of the same T, and each closed generic
        /// type gets its own.
        /// </summary>
        private static Comparison<T> defaultComparison;

        public BinaryHeap() : this(8)
        {
        }

        public BinaryHeap(int capacity)
        {
            if (defaultComparison == null)
            {
                defaultComparison = new Comparison<T>(BinaryHeap<T>.CompareDefault);
            }
            this.comparison = defaultComparison;
            // Zero is accepted; the first Add then grows the array from 0 to 1 slot.
            if (capacity < 0)
            {
                throw new ArgumentOutOfRangeException("capacity");
            }
            this.items = new T[capacity];
        }

        public void Clear()
        {
            // Only the count is reset. Old slots keep their values until later Adds overwrite
            // them, and the capacity is unchanged.
            this.count = 0;
        }

        public int Capacity
        {
            get
            {
                return this.items.Length;
            }
        }

        public int Count
        {
            get
            {
                return this.count;
            }
        }

        private void EnsureCapacity()
        {
            if (this.count == this.items.Length)
            {
                // Grows to 2n+1, for example 8 to 17, so an empty array still gets room.
                T[] array = new T[(this.count * 2) + 1];
                Array.Copy(this.items, array, this.count);
                this.items = array;
            }
        }

        public void Add(T item)
        {
            int index;
            T parentItem;
            this.EnsureCapacity();
            // Sift-up: each parent that does not compare below the new item is moved down one
            // level, and the new item lands in the vacated slot.
            for (index = this.count++; index > 0; index = (index - 1) / 2)
            {
                parentItem = this.items[(index - 1) / 2];
                // The loop stops only on strictly greater, so an item equal to its parent climbs
                // above it.
                if (this.comparison.Invoke(item, parentItem) > 0)
                {
                    break;
                }
                this.items[index] = parentItem;
            }
            this.items[index] = item;
        }

        public Comparison<T> Comparison
        {
            get
            {
                return this.comparison;
            }
        }

        public void ChangeComparison(Comparison<T> comparison)
        {
            int oldCount = this.count;
            this.count = 0;
            this.comparison = comparison;
            // Rebuilding in place works because Add for element i writes only to indices up to i.
            // The item is read before Add runs, and later items are not yet touched.
            for (int i = 0; i < oldCount; i++)
            {
                this.Add(this.items[i]);
            }
        }

        private bool IsInOrder(int first, int second)
        {
            // True when the item at first is less than or equal to the item at second, meaning
            // first may sit above second.
            return (this.comparison.Invoke(this.items[first], this.items[second]) <= 0);
        }

        public T Top
        {
            get
            {
                if (this.count == 0)
                {
                    throw new InvalidOperationException();
                }
                return this.items[0];
            }
        }

        public T RemoveTop()
        {
            T top;
            switch (this.count)
            {
                case 0:
                    {
                        throw new InvalidOperationException();
                    }
                case 1:
                    {
                        // Decrementing to 0 and reading index 0 returns the sole item.
                        return this.items[--this.count];
                    }
            }
            top = this.items[0];
            // The last item fills the root and the count shrinks before the sift-down, so the old
            // last slot lies outside the heap.
            this.items[0] = this.items[--this.count];
            int parent = 0;
            int left = 1;
            int right = 2;
            // Continue while the parent sorts after any child that exists within count.
            while (((left < this.count) && !this.IsInOrder(parent, left)) || ((right < this.count) && !this.IsInOrder(parent, right)))
            {
                // Swap with the smaller child. On a tie, or when there is no right child, the left
                // one is taken.
                if ((right >= this.count) || this.IsInOrder(left, right))
                {
                    this.Swap(left, parent);
                    parent = left;
                    left = (2 * parent) + 1;
                    right = (2 * parent) + 2;
                    continue;
                }
                this.Swap(right, parent);
                parent = right;
                left = (2 * parent) + 1;
                right = (2 * parent) + 2;
            }
            return top;
        }

        private void Swap(int first, int second)
        {
            T item = this.items[first];
            this.items[first] = this.items[second];
            this.items[second] = item;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < this.count; i++)
            {
                yield return this.items[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private static int CompareDefault(T first, T second)
        {
            return first.CompareTo(second);
        }
    }
}
