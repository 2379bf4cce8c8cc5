/*
 * Supplies generic arithmetic, comparison, equality and bitwise operations for bool, so generic
 * numeric code can run over boolean values. Addition maps to OR, multiplication to AND and
 * negation to NOT. False serves as zero and minimum, and true as one and maximum. Subtraction
 * throws NotSupportedException. The struct holds no fields, so every instance behaves the same.
 */
using System;
using System.Runtime.InteropServices;
namespace Extreme.Mathematics.Generic
{
    [StructLayout(LayoutKind.Auto)]
    [Serializable]
    internal struct BoolOperations: IRingOperations<bool>, IVectorSpaceOperations<bool, bool>, IGroupOperations<bool>, System.Collections.Generic.IComparer<bool>, System.Collections.Generic.IEqualityComparer<bool>, IBitOperations<bool>
    {
        #region IRingOperations Members

        /// <summary>
        /// Gets the result of multiplying two numbers.
        /// </summary>
        /// <param name="a">The first number.</param>
        /// <param name="b">The second number.</param>
        /// <returns>The value of the product.</returns>
        public bool Multiply(bool a, bool b)
        {
            // AND: the product is true only when both factors are true.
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

        public bool Add(bool a, bool b)
        {
            // OR, so true plus true stays true and nothing carries over.
            return a | b;
        }

        public bool Subtract(bool a, bool b)
        {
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
        /// Any non-zero integer is true: 2 and -1 both give true, and only 0 gives false.
        /// </summary>
        public bool FromInt32(int n)
        {
            return n != 0;
        }

        public int ToInt32(bool x)
        {
            return (x ? 1 : 0);
        }
        #endregion

        #region IEqualityComparer Members

        public bool Equals(bool x, bool y)
        {
            return x == y;
        }

        public int GetHashCode(bool obj)
        {
            return obj.GetHashCode();
        }
        #endregion

        #region IComparer Members

        /// <summary>
        /// Orders false before true. Compare(false, true) is -1 and Compare(true, false) is 1.
        /// </summary>
        public int Compare(bool x, bool y)
        {
            if (x == y)
                return 0;
            else if (x == false)
                return -1;
            else
                return 1;
        }

        #endregion

        #region IExponentialScaling Members

        /// <summary>
        /// Scaling by any power of two leaves a bool unchanged.
        /// </summary>
        public bool ScaleByPowerOfTwo(bool value, int exponent)
        {
            return value;
        }

        #endregion

        #region IBitOperations Members

        /// <summary>
        /// Treats the bool as a single bit that survives a shift only when the count is not
        /// negative. LeftShift(true, 0) and LeftShift(true, 5) are true, while LeftShift(true, -1)
        /// is false.
        /// </summary>
        public bool LeftShift(bool a, int b)
        {
            return a & (b >= 0);
        }

        /// <summary>
        /// Mirror of LeftShift: the value survives only for counts of zero or less, so
        /// RightShift(true, 1) is false.
        /// </summary>
        public bool RightShift(bool a, int b)
        {
            return a & (b <= 0);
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
        #endregion

        #region IBounded<bool> Members

        public bool MinValue
        {
            get { return false; }
        }

        public bool MaxValue
        {
            get { return true; }
        }
        #endregion
    }
}
