/*
 * Represents an index that holds exactly one value, at position 0. Position-based access accepts
 * only 0, exact lookup compares with object.Equals, and nearest lookup compares the key with the
 * single value in the requested direction. Selecting several positions or appending produces an OT
 * array index instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>
    /// Represents an index of one element.
    /// </summary>
    internal class QT<A> : Index<A>
    {
        private readonly A m_Value;


        public QT(A value) : base(1)
        {
            this.m_Value = value;
        }


        protected QT(SerializationInfo info, StreamingContext context) 
            : base(info, context)
        {
            this.m_Value = (A)info.GetValue("value", typeof(A));
        }


        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("value", m_Value);
        }


        public override Index<A> this[IList<int> indexes]
        {
            get
            {
                CF.O(indexes, "indexes");

                // Every requested position must be 0; any other position throws ArgumentException.
                for (int i = 0; i < indexes.Count; ++i)
                {
                    if (indexes[i] != 0)
                    {
                        throw new ArgumentException();
                    }
                }

                // A single 0 returns this instance; any other count, including zero, builds an
                // array index that repeats the value that many times.
                if (indexes.Count == 1)
                {
                    return this;
                }
                else
                {
                    return new OT<A>(WE.O(indexes.Count, GetRepeatedValue), false);
                }
            }
        }


        public override A GetValue(int index)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            return m_Value;
        }


        public override bool TryLookup(A key, out int index)
        {
            // object.Equals handles null on either side, so a null key matches a null value.
            index = object.Equals(key, m_Value) ? 0 : -1;

            return index == 0;
        }

        public override bool TryLookupNearest(A key, Direction direction,
                out int index)
        {
            var isMatch = false;

            // Backward matches when key >= value, and Forward when key <= value: for value 5, key
            // 7 matches backward at 0 but not forward. Any other direction gives no match.
            switch (direction)
            {
                case Direction.Backward:
                    isMatch = Operations<A>.GreaterThanOrEqual(key, m_Value);
                    break;

                case Direction.Forward:
                    isMatch = Operations<A>.LessThanOrEqual(key, m_Value);
                    break;
            }

            index = isMatch ? 0 : -1;

            return isMatch;
        }


        public override Index<A> Append(A value)
        {
            return new OT<A>(new A[2] { m_Value, value }, false);
        }


        public override Index<A> Append(Index<A> other, bool verify)
        {
            // The single value comes first, followed by other's values from slot 1 onward.
            A[] newValues = new A[other.Length + 1];
            newValues[0] = m_Value;
            other.CopyTo(newValues, 1);
            
            return new OT<A>(newValues, false);
        }

        
        public override IEnumerator<A> GetEnumerator()
        {
            yield return this.m_Value;
        }


        public override string ToString()
        {
            return m_Value.ToString();
        }


        /// <summary>
        /// Returns the value whatever i is, which makes it the generator for the repeated index.
        /// </summary>
        private A GetRepeatedValue(int i)
        {
            return this.m_Value;
        }
    }
}
