/*
 * Gives uint the same ring, division, power, comparison, equality and bitwise operations as the
 * int version, through the same interfaces, with no state kept between calls. The division
 * routines find the remainder as a - q*b from a single division. The rounding division relies on
 * both operands being non-negative, which makes the truncated quotient already the floor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

#nullable enable

namespace Extreme.Mathematics.Generic
{
    [StructLayout(LayoutKind.Auto)]
    internal struct UInt32Operations : IEuclideanRingOperations<uint>, IComparer<uint>, IEqualityComparer<uint>, IBitOperations<uint>
    {
        #region IRingOperations<uint> implementation

        public uint Multiply(uint a, uint b)
        {
            return a * b;
        }

        public uint One => 1;

        public uint ScaleByPowerOfTwo(uint value, int exponent)
        {
            if (exponent <= 0)
            {
                return value >> -exponent;
            }
            else
            {
                return value << exponent;
            }
        }
        #endregion
        #region IGroupOperations<uint> implementation

        /// <summary>
        /// Every uint is non-negative, so the absolute value is the argument itself.
        /// </summary>
        public uint Abs(uint a)
        {
            return a;
        }

        public uint Add(uint a, uint b)
        {
            return a + b;
        }

        public uint Subtract(uint a, uint b)
        {
            return a - b;
        }

        /// <summary>
        /// Only zero has a negation within uint, so any other value throws NotSupportedException.
        /// </summary>
        public uint Negate(uint a)
        {
            if (a == 0)
            {
                return 0;
            }
            throw new NotSupportedException();
        }

        public uint Zero => 0;
        #endregion

        #region IVectorSpaceOperations<uint, uint> Members

        /// <summary>
        /// Plain casts: in an unchecked context, -1 becomes uint.MaxValue here, and ToInt32 returns
        /// values above int.MaxValue as negative numbers.
        /// </summary>
        public uint FromInt32(int n)
        {
            return (uint)n;
        }

        public int ToInt32(uint x)
        {
            return (int)x;
        }
        #endregion

        #region IEqualityComparer<uint> Members

        public bool Equals(uint x, uint y)
        {
            return x == y;
        }

        public int GetHashCode(uint obj)
        {
            return obj.GetHashCode();
        }

        #endregion

        #region IComparer<uint> Members

        /// <summary>
        /// Returns -1, 0 or 1 directly, because subtracting unsigned values would wrap around
        /// instead of going negative.
        /// </summary>
        public int Compare(uint x, uint y)
        {
            if (x == y)
            {
                return 0;
            }
            else if (x > y)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
        #endregion

        #region IEuclideanRingOperations<uint> Members

        public uint IntegerDivide(uint a, uint b)
        {
            return a / b;
        }

        public uint IntegerDivide(uint a, uint b, RoundingMode roundingMode)
        {
            if (roundingMode == RoundingMode.TowardsZero)
            {
                return a / b;
            }

            // Truncation already floors here, so rounding towards negative infinity keeps q, and
            // rounding towards positive infinity adds one for any nonzero remainder.
            uint q = a / b;
            uint rem = a - q * b;

            if (rem > 0)
            {
                switch (roundingMode)
                {
                    case RoundingMode.TowardsPositiveInfinity:
                        return q + 1;

                    case RoundingMode.TowardsNegativeInfinity:
                        break;

                    case RoundingMode.TowardsNearest:
                        // diff is the distance from the remainder up to b. Rounding up when diff
                        // is smaller, or on a tie with odd q, sends ties to even: 8/3 has q 2, rem
                        // 2, diff 1 and gives 3, and 7/2 ties with q 3 and gives 4.
                        uint diff = b - rem;
                        if (diff < rem || (diff == rem && (q & 1) != 0))
                        {
                            return q + 1;
                        }
                        break;
                }
            }
            return q;
        }

        public uint Remainder(uint a, uint b)
        {
            return a % b;
        }

        public uint DivideWithRemainder(uint a, uint b, out uint c)
        {
            // The remainder a - q*b equals a % b: 17/5 gives q 3 and c 2.
            uint q = a / b;
            c = a - q * b;
            return q;
        }
        #endregion

        #region Exponentiation

        public uint Pow(uint a, uint b)
        {
            if (b == 0)
            {
                return 1;
            }
            if (b == 1)
            {
                return a;
            }
            if (b < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(b));
            }
            if (a == 0)
            {
                return 0;
            }
            if (a == 1)
            {
                return a;
            }

            // Same square-and-multiply loop as for int: for each bit of b, acc picks up the
            // current square when that bit is set.
            uint sqr = a;
            uint acc = 1;
            do
            {
                if ((b & 1) != 0)
                {
                    acc *= sqr;
                }
                sqr *= sqr;
                b >>= 1;
            } while (b > 0);

            return acc;
        }
        #endregion

        #region IBitOperations<uint> Members

        /// <summary>
        /// The shift count is an int, and only its low five bits are used, so shifting by 32
        /// returns a unchanged.
        /// </summary>
        public uint LeftShift(uint a, int b)
        {
            return a << b;
        }

        public uint RightShift(uint a, int b)
        {
            return a >> b;
        }

        public uint Or(uint a, uint b)
        {
            return a | b;
        }

        public uint And(uint a, uint b)
        {
            return a & b;
        }

        public uint Xor(uint a, uint b)
        {
            return a ^ b;
        }

        public uint Not(uint a)
        {
            return ~a;
        }
        #endregion

        #region Range

        public uint MinValue
        {
            get { return uint.MinValue; }
        }

        public uint MaxValue
        {
            get { return uint.MaxValue; }
        }
        #endregion
    }
}
