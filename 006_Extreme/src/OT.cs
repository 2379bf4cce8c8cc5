/*
 * Holds index values in a flat array, where a value's position is its array offset. A value's
 * position is found through a dictionary, either supplied at construction or built on the first
 * lookup or uniqueness check. Nearest-value lookup searches the array according to SortOrder.
 * Appending, removing and selecting rows produce new instances, over new arrays except when Append
 * is given an empty index. The dictionary is not serialized, so after deserialization it is
 * rebuilt from the values on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using Extreme.DataAnalysis;

namespace Extreme
{
    /// <summary>
    /// Represents an index based on a flat (one-dimensional) array.
    /// </summary>
    internal class OT<A> : Index<A>
    {
        /// <summary>
        /// Values in position order; the reference is never reassigned after construction.
        /// </summary>
        private readonly A[] m_Values;
        /// <summary>
        /// Value-to-position table; null until EnsureLookupTable fills it or a constructor caller
        /// supplies one.
        /// </summary>
        private IDictionary<A, int> lookupTable;


        /// <summary>
        /// Creates an <b>ObjectIndex</b> from an array and a lookup table.
        /// </summary>
        internal OT(A[] values, IDictionary<A, int> lookupTable) : base(values.Length)
        {
            // The supplied table is used as given, so it must map each value to its position in
            // values.
            m_Values = values;
            this.lookupTable = lookupTable;
        }


        /// <summary>
        /// Creates an index from an array.
        /// </summary>
        internal OT(A[] values, bool sorted) : base(values.Length)
        {
            m_Values = values;

            // Sorting is in place, so with the array overload the caller's own array is reordered;
            // the list and sequence overloads pass a copy made by ToArray.
            if (sorted)
            {
                Array.Sort(m_Values);
            }
        }


        internal OT(IList<A> values, bool sorted) : this(values.ToArray(), sorted)
        {
        }


        internal OT(IEnumerable<A> values, bool sorted)
            : this(values.ToArray(), sorted)
        {
        }


        protected OT(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_Values = (A[])info.GetValue("values", typeof(A[]));
        }


        /// <summary>
        /// Duplicate values share one key, so a table with fewer entries than the array means some
        /// value repeats.
        /// </summary>
        protected override bool CheckUnique()
        {
            EnsureLookupTable();

            return lookupTable.Count == m_Values.Length;
        }


        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("values", m_Values);
        }


        public override A GetValue(int index)
        {
            return m_Values[index];
        }


        private void EnsureLookupTable()
        {
            if (lookupTable == null)
            {
                // Locks on the values array, which lives as long as the instance; the second null
                // test stops a thread that waited on the lock from building the table again.
                lock (m_Values)
                {
                    if (lookupTable == null)
                    {
                        var table = new Dictionary<A, int>(Length);

                        for (int i = 0; i < m_Values.Length; i++)
                        {
                            // Later positions overwrite earlier ones: for [x, y, x] the table is
                            // x→2, y→1, with Count 2.
                            table[m_Values[i]] = i;
                        }

                        lookupTable = table;
                    }
                }
            }
        }


        public override bool TryLookup(A key, out int index)
        {
            // A null key returns false before the table is built, since Dictionary rejects null
            // keys.
            if (key == null)
            {
                index = -1;
                return false;
            }

            EnsureLookupTable();

            return lookupTable.TryGetValue(key, out index);
        }


        public override bool TryLookupNearest(A key, Direction direction,
                out int index)
        {
            // Only an ascending or descending index can be searched; any other order throws
            // InvalidOperationException.
            switch (this.SortOrder)
            {
                case SortOrder.Ascending:
                    return WE.O(m_Values, key, direction, out index);

                case SortOrder.Descending:
                    return WE.AB(m_Values, key, direction, out index);
                
                default:
                    throw new InvalidOperationException();
            }
        }


        public override Index<A> this[IList<int> indexes]
        {
            get
            {
                // An int[] is passed to WE.O as it is; other lists go through the IList overload.
                int[] result = indexes as int[];

                if (result != null)
                {
                    return new OT<A>(WE.O(m_Values, result), false);
                }
                else
                {
                    return new OT<A>(WE.O(m_Values, indexes), false);
                }
            }
        }


        public override void CopyTo(A[] array, int arrayIndex)
        {
            Array.Copy(m_Values, 0, array, arrayIndex, this.Length);
        }


        public override Index<A> Append(A value)
        {
            // The size grows by one, so Array.Resize copies into a new array and leaves m_Values
            // unchanged.
            A[] combinedValues = m_Values;
            Array.Resize(ref combinedValues, this.Length + 1);

            combinedValues[this.Length] = value;
            return new OT<A>(combinedValues, false);
        }


        public override Index<A> Append(Index<A> other, bool verify)
        {
            A[] combinedValues = m_Values;
            // When other is empty the size is unchanged, so Array.Resize keeps the same array and
            // the result shares m_Values.
            Array.Resize(ref combinedValues, this.Length + other.Length);
            other.CopyTo(combinedValues, this.Length);

            return new OT<A>(combinedValues, false);
        }


        public override Index<A> RemoveAt(int position)
        {
            // Example: length 5 and position 2 copy items 0-1, then items 3-4 into slots 2-3.
            A[] newValues = new A[this.Length - 1];
            Array.Copy(m_Values, newValues, position);
            Array.Copy(m_Values, position + 1, newValues, position,
                    newValues.Length - position);

            return new OT<A>(newValues, false);
        }


        public override IEnumerator<A> GetEnumerator()
        {
            for (int i = 0; i < m_Values.Length; ++i)
            {
                yield return m_Values[i];
            }
        }
    }
}
