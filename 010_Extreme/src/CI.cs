/*
 * Represents an index with exactly one entry, so every member treats position 0 as holding the
 * stored item and no other position as existing. Position lookups accept only 0, and key lookups
 * compare against the item. Any operation that would repeat or grow the index builds a new EI and
 * leaves this instance unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
    internal class CI<A> : Index<A>
    {
        private A item;

        public CI(A item)
            : base(1)
        {
            this.item = item;
        }

        protected override int GetUniqueCount()
        {
            return 1;
        }

        #region Index methods and properties

        #region [ ]

        public override Index<A> this[IList<int> indexes]
        {
            get
            {
                // Every requested position must be 0, and a list of n zeros gives n copies of the
                // item. For example, {0,0,0} gives three entries. An empty list also reaches the
                // EI branch, with count 0.
                RAB.O(indexes, "indexes");
                for (int i = 0; i < indexes.Count; i++)
                {
                    if (indexes[i] != 0)
                        throw new ArgumentException();
                }
                if (indexes.Count == 1)
                    return this;
                return new EI<A>(PV.O<A>(indexes.Count, this.GetItem), false, false);
            }
        }

        /// <summary>
        /// The argument is ignored, so the stored item comes back for any position asked for.
        /// </summary>
        private A GetItem(int idx)
        {
            return this.item;
        }

        #endregion

        public override A GetValue(int index)
        {
            if (index != 0)
                throw new ArgumentOutOfRangeException("index");
            return this.item;
        }

        public override bool TryLookup(A key, out int index)
        {
            if (Object.Equals(key, this.item))
                index = 0;
            else
                index = -1;
            return index == 0;
        }

        /// <summary>
        /// Forward succeeds when key is at or below the item, and Backward when it is at or above
        /// it. Any other direction leaves comp false and index -1.
        /// </summary>
        public override bool TryLookupNearest(A key, Direction direction, out int index)
        {
            bool comp = false;
            switch (direction)
            {
                case Direction.Forward:
                    comp = Operations<A>.LessThanOrEqual(key, this.item);
                    break;
                case Direction.Backward:
                    comp = Operations<A>.GreaterThanOrEqual(key, this.item);
                    break;
            }
            index = comp ? 0 : -1;
            return comp;
        }

        public override Index<A> Append(A value)
        {
            A[] arr = new A[2] {this.item, value};
            return new EI<A>(arr, false, false);
        }

        /// <summary>
        /// The item stays first, and other's entries are copied in order from position 1.
        /// </summary>
        public override Index<A> Append(Index<A> other, bool verify)
        {
            A[] arr = new A[other.Length + 1];
            arr[0] = this.item;
            other.CopyTo(arr, 1);

            return new EI<A>(arr, false, false);
        }        

        #region Slicing

        public override IEnumerator<A> GetEnumerator()
		{
			yield return this.item;
		}

		#endregion

        #endregion
    }
}
