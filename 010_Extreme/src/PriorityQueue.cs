using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Extreme
{
	/// <summary>
	/// A queue structure that orders items according to their priority level.
	/// </summary>
	[DebuggerDisplay("Count = {Count}")]
	class PriorityQueue<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
		where TKey : IComparable<TKey>
	{
		/// <summary>
		/// Binary min-heap in items[0..count): the children of i are 2i+1 and 2i+2, and no child
		/// comes before its parent under comparer.
		/// </summary>
		KeyValuePair<TKey, TValue>[] items;
		int count;
		Comparison<TKey> comparer;

		/// <summary>
		/// Initializes a new instance of the object.
		/// </summary>
		/// <param name="capacity">The initial capacity.</param>
		public PriorityQueue(int capacity) {
			comparer = (x, y) => x.CompareTo(y);
			if (capacity < 0)
				throw new ArgumentOutOfRangeException("capacity");
			items = new KeyValuePair<TKey, TValue>[capacity];
		}

		/// <summary>
		/// Removes all items from the queue.
		/// </summary>
		public void Clear() {
			// Old entries stay referenced in the array until later enqueues overwrite them.
			count = 0;
		}

		/// <summary>
		/// Gets the capacity of the queue.
		/// </summary>
		public int Capacity {
			get { return items.Length; }
		}

		/// <summary>
		/// Gets the number of items in the queue.
		/// </summary>
		public int Count {
			get { return count; }
		}

		void Grow() {
			if (count == items.Length) {
				// Doubling plus one also works when the capacity is zero, which gives a new
				// capacity of 1.
				KeyValuePair<TKey, TValue>[] tmp = new KeyValuePair<TKey, TValue>[count * 2 + 1];
				Array.Copy(items, tmp, count);
				items = tmp;
			}
		}

		/// <summary>
		/// Adds an item to the queue.
		/// </summary>
		/// <param name="priority">The item's priority.</param>
		/// <param name="item">The item to add.</param>
		public void Enqueue(TKey priority, TValue item) {
			Grow();
			int j = count;
			items[count++] = new KeyValuePair<TKey, TValue>(priority, item);
			// The parent of index j is (j - 1) / 2; the loop moves the new item up while it comes
			// no later than its parent.
			int i = (j - 1) / 2;
			while ((j > 0) && IsBefore(j, i)) {
				Swap(j, i);
				j = i;
				i = (j - 1) / 2;
			}
		}

		/// <summary>
		/// Returns an array containing the queued items in their internal heap order.
		/// </summary>
		public TValue[] ToArray() {
			lock (items) {
				TValue[] result = new TValue[this.count];
				for (int i = 0; i < result.Length; i++) {
					result[i] = items[i].Value;
				}
				return result;
			}
		}

		/// <summary>
		/// Returns the first item in the queue without removing it.
		/// </summary>
		public KeyValuePair<TKey, TValue> Peek {
			get {
				if (this.count == 0)
					throw new InvalidOperationException();
				return items[0];
			}
		}


		/// <summary>
		/// Removes the next item in the queue.
		/// </summary>
		public KeyValuePair<TKey, TValue> Dequeue() {
			switch (this.count) {
				case 0:
					throw new InvalidOperationException();
				case 1:
					// The only item is returned directly, so the sift-down below always starts
					// with at least one remaining item.
					return items[--this.count];
			}
			KeyValuePair<TKey, TValue> result = items[0];
			items[0] = items[--this.count];
			int j = 0;
			int k = 1;
			int l = 2;
			// Sift-down continues while either child comes no later than the moved item, and each
			// step swaps with whichever child comes first.
			while ((k < this.count && !IsBefore(j, k)) ||
				(l < this.count && !IsBefore(j, l))) {
				// When the right child is absent, or the left child comes no later, the left child
				// is used, so equal children favour the left.
				if (l >= this.count || IsBefore(k, l)) {
					Swap(k, j);
					j = k;
				} else {
					Swap(l, j);
					j = l;
				}
				k = 2 * j + 1;
				l = 2 * j + 2;
			}
			return result;
		}

		/// <summary>
		/// Changes the comparer delegate for comparing item priorities.
		/// </summary>
		/// <param name="comparer">A comparison delegate.</param>
		/// <remarks>The queue will be entirely re-sorted.</remarks>
		public void ChangeComparer(Comparison<TKey> comparer) {
			int oldCount = count;
			// Resetting count and re-enqueuing from the same array is valid because insertion i
			// writes only indexes up to i, which have already been read.
			this.count = 0;
			this.comparer = comparer;
			for (int i = 0; i < oldCount; i++) {
				KeyValuePair<TKey, TValue> kv = items[i];
				Enqueue(kv.Key, kv.Value);
			}
		}

		// Returns true if the object at index before should be dequeued 
		// before the object at index after
		bool IsBefore(int before, int after) {
			// Equal keys count as before, so for equal priorities the order of removal is not
			// insertion order.
			return comparer(items[before].Key, items[after].Key) <= 0;
		}

		// Swap the objects at the specified indexes.
		void Swap(int a, int b) {
			KeyValuePair<TKey, TValue> tmp = items[a];
			items[a] = items[b];
			items[b] = tmp;
		}

		/// <summary>
		/// Returns an enumerator that iterates through the queue.
		/// </summary>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
			// The enumeration follows heap order, not priority order.
			for (int i = 0; i < count; ++i) {
				yield return items[i];
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
