/*
 * Supplies generic arithmetic, Euclidean division, comparison and bitwise operations for byte, so
 * generic numeric code can work on unsigned 8-bit values. By C#'s promotion rules each result is
 * computed in int and then cast back to byte. In an unchecked context that cast keeps the low 8
 * bits, so sums, products and differences wrap modulo 256. Negation is accepted only for zero.
 */
using System;
using System.Runtime.InteropServices;
namespace Extreme.Mathematics.Generic
{
    [StructLayout(LayoutKind.Auto)]
    [Serializable]
    internal struct ByteOperations: IEuclideanRingOperations<byte>, IVectorSpaceOperations<byte, byte>, IGroupOperations<byte>, System.Collections.Generic.IComparer<byte>, System.Collections.Generic.IEqualityComparer<byte>, IBitOperations<byte>
    {
        #region IRingOperations Members

        /// <summary>
        /// Gets the result of multiplying two numbers.
        /// </summary>
        /// <param name="a">The first number.</param>
        /// <param name="b">The second number.</param>
        /// <returns>The value of the product.</returns>
        public byte Multiply(byte a, byte b)
        {
            // Wraps on overflow: 200 * 2 = 400 becomes 144.
            return (byte)(a * b);
        }

        public byte One
        {
            get { return 1; }
        }

        public byte Abs(byte a)
        {
            return a;
        }

        public byte Add(byte a, byte b)
        {
            return (byte)(a + b);
        }

        /// <summary>
        /// Wraps below zero: 3 - 5 = -2 in int becomes 254.
        /// </summary>
        public byte Subtract(byte a, byte b)
        {
            return (byte)(a - b);
        }

        public byte Negate(byte a)
        {
            // The only byte whose negation is also a byte is 0; any other input throws.
            if (a == 0)
                return 0;
            else
                throw new NotSupportedException();
        }

        public byte Zero
        {
            get { return 0; }
        }

        /// <summary>
        /// Keeps the low 8 bits, so 300 gives 44 and -1 gives 255.
        /// </summary>
        public byte FromInt32(int n)
        {
            return (byte)n;
        }

        public int ToInt32(byte x)
        {
            return x;
        }
        #endregion

        #region IEqualityComparer Members

        public bool Equals(byte x, byte y)
        {
            return x == y;
        }

        public int GetHashCode(byte obj)
        {
            return obj.GetHashCode();
        }
        #endregion

        #region IComparer Members

        public int Compare(byte x, byte y)
        {
            if (x == y)
                return 0;
            else if (x > y)
                return 1;
            else
                return -1;
        }

        #endregion

        #region IEuclideanRingOperations Members

        public byte IntegerDivide(byte a, byte b)
        {
            return (byte)(a / b);
        }

        /// <summary>
        /// For unsigned operands, truncating division already rounds down, so that mode returns a /
        /// b directly. A zero divisor throws DivideByZeroException in the division.
        /// </summary>
        public byte IntegerDivide(byte a, byte b, RoundingMode roundingMode)
        {
            if (roundingMode == RoundingMode.TowardsNegativeInfinity)
                return (byte)(a / b);

            var q = (byte)(a / b);
            // Recovers the remainder from the quotient; it always lies in 0 to b-1.
            var r = (byte)(a - q * b);
            switch (roundingMode)
            {
                // Rounds up only when something is left over. For 7/2, q is 3 and r is 1, giving
                // 4; 8/2 stays 4.
                case RoundingMode.TowardsPositiveInfinity:
                    if (r != 0)
                        return (byte)(q + 1);
                    break;
                case RoundingMode.TowardsNearest:
                    // r2 is the distance up to the next multiple of b. The quotient rounds up when
                    // that distance is smaller, and on a tie only if q is odd. For 7/2, r and r2
                    // are both 1 and q = 3 is odd, giving 4; for 9/4, r is 1 and r2 is 3, giving
                    // 2.
                    var r2 = (byte)(b - r);
                    if (r2 < r || (r2 == r && (q & 1) != 0))
                        return (byte)(q + 1);
                    break;
            }
            // Reached for modes the switch does not handle and when no rounding up applies.
            return q;
        }

        public byte Remainder(byte a, byte b)
        {
            return (byte)(a % b);
        }

        /// <summary>
        /// Returns the quotient and derives the remainder from it: 17/5 gives 3 with remainder 2.
        /// </summary>
        public byte DivideWithRemainder(byte a, byte b, out byte remainder)
        {
            var q = (byte)(a / b);
            remainder = (byte)(a - q * b);
            return q;
        }
        #endregion

        #region IExponentialScaling Members

        public byte ScaleByPowerOfTwo(byte value, int exponent)
        {
            // Positive exponents shift left and wrap, so 3 with exponent 2 is 12 and 200 with
            // exponent 1 is 144. Zero or negative exponents shift right, so 12 with exponent -2 is
            // 3.
            return (byte)(exponent > 0 ? value << exponent : value >> -exponent);
        }

        #endregion

        #region IBitOperations Members

        /// <summary>
        /// The byte is promoted to int first, so C# uses only the low five bits of b, and the cast
        /// drops bits moved past bit 7. For example, 129 shifted by 1 gives 2.
        /// </summary>
        public byte LeftShift(byte a, int b)
        {
            return (byte)(a << b);
        }

        public byte RightShift(byte a, int b)
        {
            return (byte)(a >> b);
        }

        public byte Or(byte a, byte b)
        {
            return (byte)(a | b);
        }

        public byte And(byte a, byte b)
        {
            return (byte)(a & b);
        }

        public byte Xor(byte a, byte b)
        {
            return (byte)(a ^ b);
        }

        /// <summary>
        /// ~ acts on the promoted int, and the cast keeps the low 8 bits, so Not(5) is 250.
        /// </summary>
        public byte Not(byte a)
        {
            return (byte)~a;
        }
        #endregion

        #region IBounded<byte> Members

        public byte MinValue
        {
            get { return byte.MinValue; }
        }

        public byte MaxValue
        {
            get { return byte.MaxValue; }
        }
        #endregion
    }
}
