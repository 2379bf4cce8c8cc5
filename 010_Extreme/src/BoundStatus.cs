/*
 * Keeps one KN status per index and switches indices between the lower and upper bound states;
 * SimplexProgram replaces the whole array when it sets up or copies a basis.
 */
using System;
using System.Collections.Generic;

namespace Extreme
{
    internal abstract class BoundStatus
    {
        internal KN[] Status;

        public BoundStatus(Int32 count)
        {
            Status = new KN[count];
        }

        public KN GetStatus(Int32 index)
        {
            return Status[index];
        }

        /// <summary>
        /// Unlike FlipBound, any status other than LowerBounded, including Basic, becomes
        /// LowerBounded here.
        /// </summary>
        internal void FlipBounds(IList<Int32> indices)
        {
            foreach (Int32 index in indices)
            {
                if (Status[index] == KN.LowerBounded)
                { Status[index] = KN.UpperBounded; }
                else { Status[index] = KN.LowerBounded; }
            }
        }

        /// <summary>
        /// Only the two bound states swap; every other status is left as it is.
        /// </summary>
        internal void FlipBound(Int32 index)
        {
            switch (Status[index])
            {
                case KN.LowerBounded:
                    Status[index] = KN.UpperBounded;
                    break;
                case KN.UpperBounded:
                    Status[index] = KN.LowerBounded;
                    break;
            }
        }
    }
}
