/*
 * An index over consecutive long keys: offset, offset+1, …, offset+Length-1. It stores only a
 * length and an offset, so position i maps to key i+offset and key k maps to position k-offset,
 * and every lookup is arithmetic. Results whose keys stay contiguous come back as a new
 * DiscreteIndex: a unit-stride slice, appending the next key or an adjacent DiscreteIndex, or
 * removing the last element. All other results write the keys out into an ArrayIndex<long>.
 * Serialization adds the offset under "offset" beside the base data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Extreme.DataAnalysis;

namespace Extreme
{
    internal partial class DiscreteIndex : Index<long>
    {
        public DiscreteIndex(int length) : base(length)
        {
        }

        /// <summary>
        /// For example, length 3 with offset 10 gives the keys 10, 11 and 12.
        /// </summary>
        public DiscreteIndex(int length, long offset) : base(length)
        {
            this.offset = offset;
        }

        protected DiscreteIndex(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Reads the value that GetObjectData stores under the same "offset" name, so the two
            // names must match.
            offset = info.GetInt64("offset");
        }

        [System.Security.SecurityCritical]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("offset", this.offset);
        }

        protected override SortOrder CheckOrder()
        {
            // Keys rise by one per position, so order and uniqueness never need a scan.
            return SortOrder.Ascending;
        }

        protected override bool CheckUnique()
        {
            return true;
        }

        public override bool TryLookup(long key, out int index)
        {
            // With offset 10 and length 3, key 12 gives position 2 and true, while key 13 gives
            // position 3 and false.
            index = (int)(key - this.offset);
            return index >= 0 && index < this.Length;
        }

        public override bool TryLookupNearest(long key, Direction direction, out int index)
        {
            // The direction is ignored, so only an exact key succeeds, with the same position as
            // TryLookup.
            return TryLookup(key, out index);
        }

        public override int[] Lookup(IEnumerable<long> values)
        {
            // Arrays and lists are read by position, and any key outside the range gives -1.
            var keys = values as long[]; int len = this.Length;
            if (keys != null)
            {   // Special case for arrays: no need for enumerator...
                int[] result = new int[keys.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    int index = (int)(keys[i] - this.offset);
                    if (index < 0 || index >= len)
                        index = -1;
                    result[i] = index;
                }
                return result;
            }

            var list = values as System.Collections.Generic.IList<long>;
            if (list != null)
            {   // Special case for lists: no need for enumerator...
                int[] result = new int[list.Count];
                for (int i = 0; i < result.Length; i++)
                {
                    int index = (int)(list[i] - this.offset);
                    if (index < 0 || index >= len)
                        index = -1;
                    result[i] = index;
                }
                return result;
            }

            // Any other sequence maps each key through the single-key Lookup.
            var s = values.Select(Lookup);
            return (s as int[]) ?? s.ToArray();
        }

        public override Index<long> this[IList<int> indexes]
        {
            get
            {
                long[] result = new long[indexes.Count];
                for (int i = 0; i < result.Length; i++)
                    result[i] = this.offset + indexes[i];
                return new ArrayIndex<long>(result, false);
            }
        }

        public override long GetValue(int index)
        {
            return index + this.offset;
        }

        public override Index<long> GetSlice(int startIndex, int endIndex, int stride)
        {
            if (stride != 1)
                return base.GetSlice(startIndex, endIndex, stride);
            // endIndex is inclusive: start 2 and end 4 give length 3, starting at key offset+2.
            return new DiscreteIndex(endIndex + 1 - startIndex, this.offset + startIndex);
        }

        public override Index<long> Append(long value)
        {
            // With offset 10 and length 3, appending 13 stays discrete, and any other value falls
            // back to an explicit key array.
            if (value == this.offset + this.Length)
                return new DiscreteIndex(this.Length + 1, this.offset);
            else
            {
                var result = ArrayHelpers.Range(this.offset, this.offset + this.Length + 1L);
                // The range has room for one more key, and its last slot is overwritten with the
                // appended value.
                result[result.Length - 1] = value;
                return new ArrayIndex<long>(result, false);
            }
        }

        public override Index<long> Append(Index<long> other, bool verify)
        {
            var discrete = other as DiscreteIndex;
            // The keys stay contiguous only when other is a DiscreteIndex that starts right after
            // this index's last key.
            if (discrete != null && discrete.offset == this.offset + this.Length)
                return new DiscreteIndex(this.Length + other.Length, this.offset);
            else
            {
                var result = new long[this.Length + other.Length];
                for (int i = 0; i < this.Length; i++)
                    result[i] = this.offset + i;
                other.CopyTo(result, this.Length);
                return new ArrayIndex<long>(result, false);
            }
        }

        public override Index<long> RemoveAt(int position)
        {
            // Only dropping the last key keeps the keys contiguous. Otherwise, with offset 10 and
            // length 4, removing position 1 leaves 10, 12, 13.
            if (position == this.Length - 1)
                return new DiscreteIndex(this.Length - 1, this.offset);
            var result = new long[this.Length - 1];
            for (int i = 0; i < position; i++)
                result[i] = i + this.offset;
            for (int i = position; i < result.Length; i++)
                result[i] = i + this.offset + 1;
            return new ArrayIndex<long>(result, false);
        }

        public override IEnumerator<long> GetEnumerator()
        {
            // Keys are produced one at a time, with no array.
            for (int i = 0; i < this.Length; i++)
                yield return i + this.offset;
        }
    }
}
