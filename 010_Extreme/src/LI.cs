using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;


namespace Extreme
{
    /// <summary>
    /// Represents a heap of comparable values.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Count = {Count}")]    
    internal class LI<A>: IEnumerable<A> where A: IComparable<A>
    {
        #region Constants and Fields

        /// <summary>
        /// Initial capacity for the parameterless constructor; growth starts from here, so 8
        /// becomes 17, then 35.
        /// </summary>
        private const int DefaultSize = 8; // Used when none specified
        
        private A[] elements;
        private int heapSize;
        private Comparison<A> comparer;

        #endregion Constants and Fields

        #region Constructors

        /// <summary>
        /// Initializes a new heap.
        /// </summary>
        public LI()
            : this(DefaultSize){}

        /// <summary>
        /// Initializes a new heap.
        /// </summary>
        /// <param name="capacity">The initial capacity of the heap.</param>
        public LI(int capacity)
        {
            // Default ordering is the element's own CompareTo, so First is the smallest value
            // until SetComparison replaces it.
            this.comparer = (A a, A b) => a.CompareTo(b);
            
            // Zero is allowed; growth turns a zero-length array into length 1 on the first Add.
            if (capacity < 0)
            {
                throw new ArgumentOutOfRangeException("capacity");
            }
            
            this.elements = new A[capacity];
        }

        #endregion Constructors

        #region public methods

        #region Add / FindMin / DeleteMin

        /// <summary>
        /// Clears the heap.
        /// </summary>
        public void Clear()
        {
            // Only the count is reset; the array keeps its slots and references until later adds
            // overwrite them.
            this.heapSize = 0;
        }

        /// <summary>
        /// Gets the capacity of the heap.
        /// </summary>
        public int Capacity
        {
            get { return this.elements.Length; }
        }

        /// <summary>
        /// Gets the number of items in the heap.
        /// </summary>
        public int Count
        {
            get { return this.heapSize; }
        }

        /// <summary>
        /// Enlarges the heap by a factor of two when
        /// the heap is at capacity.
        /// </summary>
        private void EnlargeHeapIfRequired()
        {
            // the large size needed to fit one more element
            if (this.heapSize == this.elements.Length)
            {
                // Doubling plus one, so a zero capacity still grows: 0 becomes 1, then 3, then 7.
                A[] newElements = new A[this.heapSize * 2 + 1];
                System.Array.Copy(this.elements, newElements, this.heapSize);
                this.elements = newElements;
            }
        }

        /// <summary>
        /// Adds the specified value to the heap.
        /// </summary>
        /// <param name="value">The value to add.</param>
        public void Add(A value)
        {
            // Must run before the count is incremented, because growth compares the count with the
            // array length.
            this.EnlargeHeapIfRequired();

            // values go on the end and sift upwards
            int hole = this.heapSize++;
            // Sift up: parents greater than or equal to the new value move down into the hole, so
            // an equal value ends up above existing equals.
            while (hole > 0)
            {
                // compute hole's parent
                int parent = (hole - 1) / 2;

                // compare the hold to the parent in the heap
                var parentValue = this.elements[parent];
                // Stops only when the value is strictly greater than its parent; the parent of
                // hole h is (h - 1) / 2, so hole 5 has parent 2.
                if (this.comparer(value, parentValue) > 0)
                {
                    // The value is greater than the parent element, so we are done.
                    break;
                }

                // move the parent value into the hole, and repeat
                this.elements[hole] = parentValue;
                hole = parent;
            }

            // the final hole is where the value belongs.
            this.elements[hole] = value;
        }

        public Comparison<A> Comparison {
            get {
                return this.comparer;
            }
        }

        /// <summary>
        /// Rebuilds the heap in place under the new ordering. Resetting the count first lets Add
        /// reuse the same array; element i is read before any write can reach slot i, because Add
        /// only writes at index i or below.
        /// </summary>
        public void SetComparison(Comparison<A> comparison)
        {
            int n = this.heapSize;
            this.heapSize = 0;

            this.comparer = comparison;

            // Add back values, adding in the new compare helpers...
            for (int i = 0; i < n; i++)
            {
                this.Add(this.elements[i]);
            }
        }

        /// <summary>
        /// True when element a may stay above element b, so equal elements count as ordered and are
        /// not swapped.
        /// </summary>
        private bool HeapOrdered(int a, int b)
        {
            return this.comparer(this.elements[a],this.elements[b]) <= 0;
        }


        /// <summary>
        /// Gets the value that is first in the heap ordering.
        /// For example, in a min heap, this will be the smallest value in the heap.
        /// </summary>
        public A First
        {
            get
            {
                // An empty heap has no first value; slot 0 may still hold a value from before
                // Clear.
                if (this.heapSize == 0)
                {
                    throw new InvalidOperationException();
                }

                return this.elements[0];
            }
        }

        /// <summary>
        /// Deletes the first value in the heap and returns it.
        /// </summary>
        /// <returns>The deleted value.</returns>
        public A DeleteFirst()
        {
            // The single-element case needs no sift-down; the count drops to 0 and slot 0 is
            // returned.
            switch (this.heapSize)
            {
                case 0:
                    throw new InvalidOperationException();
                case 1:
                    return this.elements[--this.heapSize];
                default:
                    A retVal = this.elements[0];

                    // The last element fills the root and the count shrinks before sifting, so the
                    // old last slot is outside the heap while sifting.
                    this.elements[0] = this.elements[--this.heapSize];

                    int hole = 0;

                    // Shift a1 down the tree until it is ordered in relation to the children
                    int l;
                    int r;
                    // Loops while either child that lies inside the heap is out of order with the
                    // hole; child indexes are recomputed from the new hole after each swap, for
                    // example hole 1 gives children 3 and 4.
                    for (l = 1, r = 2;
                         (l < heapSize && !this.HeapOrdered(hole, l)) ||
                        (r < heapSize && !this.HeapOrdered(hole, r));
                         l = 2 * hole + 1, r = 2 * hole + 2)
                    {
                        // shift hole down the tree
                        if (r >= heapSize || this.HeapOrdered(l, r))
                        {
                            // The left child is taken when there is no right child or when left
                            // orders before or equal to right, so the smaller child always moves
                            // up.
                            this.Swap(l, hole);
                            hole = l;
                        }
                        else
                        {
                            this.Swap(r, hole);
                            hole = r;
                        }
                    }
                    return retVal;
            }
        }

        private void Swap(int a1, int a2)
        {
            A temp = this.elements[a1];
            this.elements[a1] = this.elements[a2];
            this.elements[a2] = temp;
        }

        /// <summary>
        /// Yields values in array order, which is heap order and not sorted order.
        /// </summary>
        public IEnumerator<A> GetEnumerator()
        {
            for (int n = 0; n < this.heapSize; n++)
            {
                yield return this.elements[n];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion Add / FindMin / DeleteMin

        #endregion public methods

        

    }
}
