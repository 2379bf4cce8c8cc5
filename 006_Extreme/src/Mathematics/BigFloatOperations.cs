/*
 * Adapts BigFloat to the library's generic arithmetic interfaces so generic algorithms can compute
 * with arbitrary-precision values through an instance of this struct. Nearly every member forwards
 * directly to a static method, constant or operator of BigFloat, and the struct holds no fields of
 * its own. The exceptions are Epsilon, MinPositiveValue and Pi, which are built on each call from
 * BigFloat.DefaultAccuracyGoal, so their values follow whatever default goal is in effect at that
 * moment.
 */
using System;
using System.Collections.Generic;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Calculus;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Implements the arithmetic operations for <see cref="BigFloat"/>.
    /// </summary>
    internal struct BigFloatOperations :
        IIeeeOperations<BigFloat>, IRealOperations<BigFloat>
    {
        #region IIeeeOperations<BigFloat> Members

        public BigFloat NaN
        {
            get { return BigFloat.NaN; }
        }

        public BigFloat PositiveInfinity
        {
            get { return BigFloat.PositiveInfinity; }
        }

        public BigFloat NegativeInfinity
        {
            get { return BigFloat.NegativeInfinity; }
        }

        /// <summary>
        /// Determines whether a value equals <see cref="NaN"/>.
        /// </summary>
        /// <param name="value">The value to test.</param>
        /// <returns><B>true</B> if <paramref name="value"/> equals <see cref="NaN"/>; otherwise, <B>false</B>.</returns>
        public bool IsNaN(BigFloat value)
        {
            // Forwarded to BigFloat.IsNaN because a value-equality test against the NaN property
            // is not used here.
            return BigFloat.IsNaN(value);
        }
        #endregion

        #region IIeeeOperations<BigFloat> Members


        /// <summary>
        /// Determines whether a value is finite.
        /// </summary>
        /// <param name="a">The value to test.</param>
        /// <returns>
        /// <B>true</B> if <paramref name="a"/> is finite; otherwise, it equals <see cref="PositiveInfinity"/>, <see cref="NegativeInfinity"/>,
        /// or <see cref="NaN"/>.
        /// </returns>
        public bool IsFinite(BigFloat a)
        {
            // A value is finite only when it is neither infinite of either sign nor NaN; both
            // checks must fail for true.
            return !BigFloat.IsInfinity(a) && !BigFloat.IsNaN(a);
        }

        #endregion

        #region IIeeeOperations<BigFloat> Members


        /// <summary>
        /// Determines whether a value equals <see cref="PositiveInfinity"/>.
        /// </summary>
        /// <param name="a">The value to test.</param>
        /// <returns><B>true</B> if <paramref name="a"/> equals <see cref="PositiveInfinity"/>; otherwise, <B>false</B>.</returns>
        public bool IsPositiveInfinity(BigFloat a)
        {
            return BigFloat.IsPositiveInfinity(a);
        }

        /// <summary>
        /// Determines whether a value equals <see cref="NegativeInfinity"/>.
        /// </summary>
        /// <param name="a">The value to test.</param>
        /// <returns><B>true</B> if <paramref name="a"/> equals <see cref="NegativeInfinity"/>; otherwise, <B>false</B>.</returns>
        public bool IsNegativeInfinity(BigFloat a)
        {
            return BigFloat.IsNegativeInfinity(a);
        }
        #endregion


        #region IExponentialOperations<BigFloat> Members

        public BigFloat Epsilon
        {
            get
            {
                // A goal that inherits from operands has no operand to inherit from in a bare
                // constant, so the initial accuracy goal supplies the precision instead.
                var goal = BigFloat.DefaultAccuracyGoal;
                if (goal.InheritFromOperands)
                    goal = BigFloat.InitialAccuracyGoal;
                // Epsilon is 2 raised to minus the binary precision; for example a goal of 100
                // bits yields 2^-100, the spacing of values near one at that precision.
                return BigFloat.ScaleByPowerOfTwo(BigFloat.One, -goal.BinaryPrecision);
            }
        }

        public BigFloat Sqrt(BigFloat value)
        {
            return BigFloat.Sqrt(value);
        }

        public BigFloat Exp(BigFloat value)
        {
            return BigFloat.Exp(value);
        }

        public BigFloat Log(BigFloat value)
        {
            return BigFloat.Log(value);
        }

        public BigFloat Sin(BigFloat value)
        {
            return BigFloat.Sin(value);
        }

        public BigFloat Cos(BigFloat value)
        {
            return BigFloat.Cos(value);
        }

        public BigFloat Atan2(BigFloat y, BigFloat x)
        {
            return BigFloat.Atan2(y, x);
        }

        public BigFloat Sinh(BigFloat value)
        {
            return BigFloat.Sinh(value);
        }

        public BigFloat Cosh(BigFloat value)
        {
            return BigFloat.Cosh(value);
        }

        public BigFloat Pow(BigFloat value, BigFloat exponent)
        {
            return BigFloat.Pow(value, exponent);
        }

        public BigFloat Pow(BigFloat value, int exponent)
        {
            // Kept separate from the BigFloat-exponent overload so integer powers reach BigFloat's
            // own integer-exponent implementation.
            return BigFloat.Pow(value, exponent);
        }

        public BigFloat Pi
        {
            // Unlike Epsilon and MinPositiveValue, this passes the default goal as-is, with no
            // fallback when it inherits from operands.
            get { return BigFloat.GetPi(BigFloat.DefaultAccuracyGoal); }
        }

        public BigFloat FromDouble(double value)
        {
            return new BigFloat(value);
        }


        #endregion

        #region IMultiplicationOperations<BigFloat> Members

        public BigFloat Divide(BigFloat left, BigFloat right)
        {
            return left / right;
        }

        public BigFloat Reciprocal(BigFloat value)
        {
            // The reciprocal comes from BigFloat.Inverse rather than dividing One by the value.
            return BigFloat.Inverse(value);
        }

        public BigFloat Multiply(BigFloat left, BigFloat right)
        {
            return left * right;
        }

        public BigFloat One
        {
            get { return BigFloat.One; }
        }

        public BigFloat ScaleByPowerOfTwo(BigFloat value, int exponent)
        {
            // Forwarded to BigFloat so the power-of-two scaling is done by BigFloat itself rather
            // than through a multiplication in this struct.
            return BigFloat.ScaleByPowerOfTwo(value, exponent);
        }
        #endregion

        #region IGroupOperations<BigFloat> Members

        public BigFloat Abs(BigFloat left)
        {
            return BigFloat.Abs(left);
        }

        public BigFloat Add(BigFloat left, BigFloat right)
        {
            return left + right;
        }

        public BigFloat Subtract(BigFloat left, BigFloat right)
        {
            return left - right;
        }

        public BigFloat Negate(BigFloat value)
        {
            return -value;
        }

        public BigFloat Zero
        {
            get { return BigFloat.Zero; }
        }

        #endregion

        #region IRingOperations<BigFloat> Members

        public BigFloat FromInt32(int n)
        {
            return new BigFloat(n);
        }

        public int ToInt32(BigFloat value)
        {
            // Relies on BigFloat's explicit conversion to int, so truncation and out-of-range
            // behaviour are whatever that operator defines.
            return (int)value;
        }

        #endregion

        #region IEqualityComparer<BigFloat> Members

        public bool Equals(BigFloat x, BigFloat y)
        {
            // Equality uses BigFloat's == operator, so this comparer agrees with operator equality
            // rather than with any separate Equals override.
            return x == y;
        }

        public int GetHashCode(BigFloat obj)
        {
            return obj.GetHashCode();
        }

        #endregion

        #region IComparer<BigFloat> Members

        public int Compare(BigFloat x, BigFloat y)
        {
            // Ordering comes from BigFloat.CompareTo, which the comparer reports unchanged.
            return x.CompareTo(y);
        }


        #endregion

        #region IRealOperations<BigFloat> Members

        public BigFloat Floor(BigFloat value)
        {
            return BigFloat.Floor(value);
        }

        public BigFloat Ceiling(BigFloat value)
        {
            return BigFloat.Ceiling(value);
        }

        #endregion


        #region IFractionalOperations<BigFloat> Members

        public BigFloat Round(BigFloat value, int digits, RoundingMode roundingMode)
        {
            // The digit count and rounding mode pass through unchanged; their interpretation
            // belongs to BigFloat.Round.
            return BigFloat.Round(value, digits, roundingMode);
        }

        #endregion


        #region IRealOperations<BigFloat> Members


        public BigFloat MinPositiveValue
        {
            get
            {
                var goal = BigFloat.DefaultAccuracyGoal;
                // Same fallback as in Epsilon: an inheriting goal is replaced by the initial goal
                // before its precision is read.
                if (goal.InheritFromOperands)
                    goal = BigFloat.InitialAccuracyGoal;
                // The exponent starts at int.MinValue and adds the binary precision; with a 64-bit
                // goal the result is 2^(int.MinValue + 64). Adding a non-negative precision keeps
                // the exponent inside the int range.
                return BigFloat.ScaleByPowerOfTwo(BigFloat.One, int.MinValue + goal.BinaryPrecision);
            }
        }

        public BigFloat MinValue
        {
            // Taken directly from BigFloat's own constant, with no dependence on the accuracy
            // goal, unlike MinPositiveValue.
            get { return BigFloat.MinValue; }
        }

        public BigFloat MaxValue
        {
            get { return BigFloat.MaxValue; }
        }

        #endregion
    }
}
