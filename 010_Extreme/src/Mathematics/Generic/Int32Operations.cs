/*
 * Supplies arithmetic, comparison, equality, Euclidean division, exponentiation and bitwise
 * operations for int as a stateless value type, so generic numeric code can call them through the
 * interfaces it implements instead of through operators. Most members wrap the built-in operators.
 * The rounding division builds on DivideWithRemainder, and Pow uses repeated squaring.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

#nullable enable

namespace Extreme.Mathematics.Generic
{
    [StructLayout(LayoutKind.Auto)]
    internal struct Int32Operations : IEuclideanRingOperations<int>, IComparer<int>, IEqualityComparer<int>, IBitOperations<int>
    {
        #region IRingOperations<int> implementation

        public int Multiply(int a, int b)
        {
            return a * b;
        }

        public int One => 1;

        /// <summary>
        /// A positive exponent shifts left, and zero or a negative one shifts right arithmetically
        /// by its magnitude: 12 with -2 gives 3, and 12 with 3 gives 96.
        /// </summary>
        public int ScaleByPowerOfTwo(int value, int exponent)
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
        #region IGroupOperations<int> implementation

        /// <summary>
        /// Math.Abs throws OverflowException for int.MinValue, because its magnitude has no int
        /// representation.
        /// </summary>
        public int Abs(int a)
        {
            return System.Math.Abs(a);
        }

        public int Add(int a, int b)
        {
            return a + b;
        }

        public int Subtract(int a, int b)
        {
            return a - b;
        }

        public int Negate(int a)
        {
            return -a;
        }

        public int Zero => 0;
        #endregion

        #region IVectorSpaceOperations<int, int> Members

        public int FromInt32(int n)
        {
            return n;
        }

        public int ToInt32(int n)
        {
            return n;
        }
        #endregion

        #region IEqualityComparer<int> Members

        public bool Equals(int x, int y)
        {
            return x == y;
        }

        public int GetHashCode(int obj)
        {
            return obj.GetHashCode();
        }
        #endregion

        #region IComparer<int> Members

        /// <summary>
        /// Returns only -1, 0 or 1 and avoids computing x - y, which could overflow when the values
        /// lie far apart.
        /// </summary>
        public int Compare(int x, int y)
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
        #region IEuclideanRingOperations<int> Members

        public int IntegerDivide(int a, int b)
        {
            return a / b;
        }

        /// <summary>
        /// Takes the truncated quotient and the remainder, which has the sign of a, and moves the
        /// quotient by one only when the remainder is nonzero and truncation went the wrong way; an
        /// exact division returns q unchanged.
        /// </summary>
        public int IntegerDivide(int a, int b, RoundingMode roundingMode)
        {
            if (roundingMode == RoundingMode.TowardsZero)
            {
                return a / b;
            }

            int q = DivideWithRemainder(a, b, out int rem);

            if (rem != 0)
            {
                switch (roundingMode)
                {
                    case RoundingMode.TowardsPositiveInfinity:
                        // Truncation went down only for a positive true quotient, where a and b
                        // share a sign: 7/2 gives 3 and becomes 4.
                        if ((a > 0) == (b > 0))
                        {
                            return q + 1;
                        }
                        break;

                    case RoundingMode.TowardsNegativeInfinity:
                        // Opposite signs mean a negative quotient that truncation raised, so -7/2
                        // gives -3 and becomes -4.
                        if ((a > 0) != (b > 0))
                        {
                            return q - 1;
                        }
                        break;

                    case RoundingMode.TowardsNearest:
                        // Compares the remainder's magnitude with its distance to |b|, and on a
                        // tie rounds away only for odd q, so ties go to even: 7/2 has q 3, rem 1,
                        // diff 1 and gives 4, while 5/2 keeps 2.
                        rem = System.Math.Abs(rem);
                        int diff = System.Math.Abs(b) - rem;
                        if (diff < rem || (diff == rem && (q & 1) != 0))
                        {
                            // Stepping away from zero means down for a negative quotient and up
                            // for a positive one.
                            if ((a < 0) != (b < 0))
                            {
                                return q - 1;
                            }
                            else
                            {
                                return q + 1;
                            }
                        }
                        break;
                }
            }

            return q;
        }

        public int Remainder(int a, int b)
        {
            return a % b;
        }

        public int DivideWithRemainder(int a, int b, out int c)
        {
            return System.Math.DivRem(a, b, out c);
        }
        #endregion

        #region Exponentiation

        public int Pow(int a, int b)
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
            if (a == -1)
            {
                // Powers of -1 depend only on the parity of b, so the loop is skipped.
                if ((b & 1) != 0)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }

            // Square-and-multiply: each pass multiplies acc by sqr when the low bit of b is set,
            // then squares sqr and drops that bit. For 3^5 (b = 101 in binary), acc becomes 3, the
            // middle bit is skipped, and then acc becomes 3*81 = 243.
            int sqr = a;
            int acc = 1;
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
        #region IBitOperations<int> Members

        /// <summary>
        /// C# uses only the low five bits of an int shift count, so shifting by 32 leaves a
        /// unchanged.
        /// </summary>
        public int LeftShift(int a, int b)
        {
            return a << b;
        }

        public int RightShift(int a, int b)
        {
            return a >> b;
        }

        public int Or(int a, int b)
        {
            return a | b;
        }

        public int And(int a, int b)
        {
            return a & b;
        }

        public int Xor(int a, int b)
        {
            return a ^ b;
        }

        public int Not(int a)
        {
            return ~a;
        }
        #endregion
        #region Range

        public int MinValue
        {
            get { return int.MinValue; }
        }

        public int MaxValue
        {
            get { return int.MaxValue; }
        }
        #endregion
    }
}
