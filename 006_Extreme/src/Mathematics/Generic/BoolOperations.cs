/*
 * Gives generic numeric code ring and bit operations on bool, with false as zero and true as one.
 * Multiplication is AND, addition is OR, and Abs returns its argument. Shifts and scaling treat
 * the value as a single bit.
 */
using System;

namespace Extreme.Mathematics.Generic
{
	/// <summary>
	/// Implements operations on Boolean values.
	/// </summary>
	/// <exclude/>
	internal struct BoolOperations
		: IRingOperations<bool>, IBitOperations<bool>
	{
        public bool Multiply(bool a, bool b)
        {
            return a & b;
        }

        public bool One
        {
            get { return true; }
        }

        public bool Abs(bool a)
        {
            return a;
        }

        /// <summary>
        /// OR makes addition saturate: true + true stays true, the same as One + One.
        /// </summary>
        public bool Add(bool a, bool b)
        {
            return a | b;
        }

        public bool Subtract(bool a, bool b)
        {
            // OR has no inverse, so subtraction is not supported and always throws.
            throw new NotSupportedException();
        }

        public bool Negate(bool a)
        {
            return !a;
        }

        public bool Zero
        {
            get { return false; }
        }

        /// <summary>
        /// Any nonzero integer maps to true, so FromInt32(2) and FromInt32(-1) are both true, and
        /// ToInt32 then gives 1.
        /// </summary>
        public bool FromInt32(int n)
        {
            return (n != 0);
        }

        public int ToInt32(bool x)
        {
            return x ? 1 : 0;
        }

        public bool Equals(bool x, bool y)
        {
            return x == y;
        }

        public int GetHashCode(bool obj)
        {
            return obj.GetHashCode();
        }

        /// <summary>
        /// Orders false before true, in line with MinValue being false and MaxValue being true.
        /// </summary>
        public int Compare(bool x, bool y)
        {
            if (x == y)
                return 0;

            if (!x)
                return -1;

            return 1;
        }

        public bool ScaleByPowerOfTwo(bool value, int exponent)
        {
            return value;
        }

        public bool LeftShift(bool a, int b)
        {
            // A zero or positive count keeps the bit; a negative count, a shift the other way,
            // clears it.
            return a && b >= 0;
        }

        /// <summary>
        /// Mirror of LeftShift: a positive count clears the bit, and a zero or negative count keeps
        /// it.
        /// </summary>
        public bool RightShift(bool a, int b)
        {
            return a && b <= 0;
        }

        public bool Or(bool a, bool b)
        {
            return a | b;
        }

        public bool And(bool a, bool b)
        {
            return a & b;
        }

        public bool Xor(bool a, bool b)
        {
            return a ^ b;
        }

        public bool Not(bool a)
        {
            return !a;
        }

        public bool MinValue
        {
            get { return false; }
        }

        public bool MaxValue
        {
            get { return true; }
        }
    }
}
