using System;
using System.Globalization;
using Extreme.Mathematics.Generic;

namespace Extreme.Mathematics
{
    /// <summary>
    /// An exact fraction of two <see cref="BigInteger"/> values, kept in lowest terms with a
    /// positive denominator.
    /// </summary>
    [Serializable]
    public struct BigRational : IComparable<BigRational>, IEquatable<BigRational>, IComparable
    {
        readonly BigInteger numerator;
        readonly BigInteger denominator;

        public static readonly BigRational Zero = new BigRational(BigInteger.Zero);
        public static readonly BigRational One = new BigRational(BigInteger.One);

        public BigRational(BigInteger value)
        {
            numerator = value;
            denominator = BigInteger.One;
        }

        public BigRational(BigInteger numerator, BigInteger denominator)
        {
            if (denominator.IsZero)
                throw new DivideByZeroException();
            BigInteger gcd = BigInteger.GreatestCommonDivisor(numerator, denominator);
            if (denominator.Sign < 0)
                gcd = -gcd;
            this.numerator = numerator / gcd;
            this.denominator = denominator / gcd;
        }

        // The default value has a zero denominator; it stands for zero.
        public BigInteger Numerator { get { return numerator; } }
        public BigInteger Denominator { get { return denominator.IsZero ? BigInteger.One : denominator; } }
        public int Sign { get { return numerator.Sign; } }
        public bool IsZero { get { return numerator.IsZero; } }

        public static BigRational Add(BigRational a, BigRational b)
        {
            return new BigRational(a.numerator * b.Denominator + b.numerator * a.Denominator, a.Denominator * b.Denominator);
        }

        public static BigRational Subtract(BigRational a, BigRational b)
        {
            return new BigRational(a.numerator * b.Denominator - b.numerator * a.Denominator, a.Denominator * b.Denominator);
        }

        public static BigRational Multiply(BigRational a, BigRational b)
        {
            return new BigRational(a.numerator * b.numerator, a.Denominator * b.Denominator);
        }

        public static BigRational Divide(BigRational a, BigRational b)
        {
            return new BigRational(a.numerator * b.Denominator, a.Denominator * b.numerator);
        }

        public static BigRational Negate(BigRational a) { return new BigRational(-a.numerator, a.Denominator); }
        public static BigRational Abs(BigRational a) { return a.Sign < 0 ? Negate(a) : a; }

        /// <summary>The largest integer not greater than <paramref name="a"/>.</summary>
        public static BigRational Floor(BigRational a)
        {
            BigInteger r;
            BigInteger q = BigInteger.DivRem(a.numerator, a.Denominator, out r);
            if (r.Sign < 0) q = q - 1;
            return new BigRational(q);
        }

        public static int Compare(BigRational a, BigRational b)
        {
            return BigInteger.Compare(a.numerator * b.Denominator, b.numerator * a.Denominator);
        }

        public static double ToDouble(BigRational a)
        {
            // Scale so that the quotient keeps 64 significant bits before rounding to double.
            int shift = 64 - (a.numerator.BitCount - a.Denominator.BitCount);
            BigInteger q = shift >= 0 ? (a.numerator << shift) / a.Denominator : a.numerator / (a.Denominator << -shift);
            return (double)q * Math.Pow(2.0, -shift);
        }

        /// <summary>The exact value of <paramref name="value"/>; NaN and infinities throw.</summary>
        public static BigRational FromDouble(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                throw new OverflowException();
            long bits = BitConverter.DoubleToInt64Bits(value);
            int exponent = (int)((bits >> 52) & 0x7FF);
            long mantissa = bits & 0xFFFFFFFFFFFFFL;
            if (exponent == 0) exponent++; else mantissa |= 1L << 52;
            exponent -= 1075;
            BigInteger m = value < 0 ? -mantissa : mantissa;
            return exponent >= 0 ? new BigRational(m << exponent) : new BigRational(m, BigInteger.One << -exponent);
        }

        public static implicit operator BigRational(int value) { return new BigRational(value); }
        public static implicit operator BigRational(long value) { return new BigRational(value); }
        public static implicit operator BigRational(BigInteger value) { return new BigRational(value); }
        public static explicit operator BigRational(double value) { return FromDouble(value); }
        public static explicit operator double(BigRational value) { return ToDouble(value); }

        public static BigRational operator +(BigRational a, BigRational b) { return Add(a, b); }
        public static BigRational operator -(BigRational a, BigRational b) { return Subtract(a, b); }
        public static BigRational operator -(BigRational a) { return Negate(a); }
        public static BigRational operator *(BigRational a, BigRational b) { return Multiply(a, b); }
        public static BigRational operator /(BigRational a, BigRational b) { return Divide(a, b); }
        public static bool operator ==(BigRational a, BigRational b) { return Compare(a, b) == 0; }
        public static bool operator !=(BigRational a, BigRational b) { return Compare(a, b) != 0; }
        public static bool operator <(BigRational a, BigRational b) { return Compare(a, b) < 0; }
        public static bool operator >(BigRational a, BigRational b) { return Compare(a, b) > 0; }
        public static bool operator <=(BigRational a, BigRational b) { return Compare(a, b) <= 0; }
        public static bool operator >=(BigRational a, BigRational b) { return Compare(a, b) >= 0; }

        public int CompareTo(BigRational other) { return Compare(this, other); }
        public int CompareTo(object obj) { return obj is BigRational r ? Compare(this, r) : 1; }
        public bool Equals(BigRational other) { return Compare(this, other) == 0; }
        public override bool Equals(object obj) { return obj is BigRational r && Equals(r); }
        public override int GetHashCode() { return numerator.GetHashCode() ^ Denominator.GetHashCode(); }

        public override string ToString()
        {
            return Denominator.IsOne ? numerator.ToString() : numerator.ToString() + "/" + Denominator.ToString();
        }
    }

    namespace Generic
    {
        internal sealed class BigRationalOperations : RealOperationsBase<BigRational>
        {
            public override BigRational Zero { get { return BigRational.Zero; } }
            public override BigRational One { get { return BigRational.One; } }
            public override BigRational MinValue { get { throw new NotSupportedException(); } }
            public override BigRational MaxValue { get { throw new NotSupportedException(); } }
            public override BigRational Epsilon { get { return BigRational.Zero; } }
            public override BigRational MinPositiveValue { get { return BigRational.Zero; } }
            public override BigRational Add(BigRational a, BigRational b) { return a + b; }
            public override BigRational Subtract(BigRational a, BigRational b) { return a - b; }
            public override BigRational Multiply(BigRational a, BigRational b) { return a * b; }
            public override BigRational Divide(BigRational a, BigRational b) { return a / b; }
            public override BigRational Negate(BigRational a) { return -a; }
            public override int Compare(BigRational a, BigRational b) { return BigRational.Compare(a, b); }
            public override BigRational FromDouble(double x) { return BigRational.FromDouble(x); }
            public override double ToDouble(BigRational a) { return BigRational.ToDouble(a); }
            public override BigRational FromInt32(int value) { return value; }
            public override BigRational Floor(BigRational a) { return BigRational.Floor(a); }
            public override BigRational ScaleByPowerOfTwo(BigRational a, int exponent)
            {
                return exponent >= 0 ? a * (BigInteger.One << exponent) : a / (BigInteger.One << -exponent);
            }
        }

        internal sealed class BigIntegerOperations : IEuclideanRingOperations<BigInteger>
        {
            public BigInteger MinValue { get { throw new NotSupportedException(); } }
            public BigInteger MaxValue { get { throw new NotSupportedException(); } }
            public BigInteger Zero { get { return BigInteger.Zero; } }
            public BigInteger One { get { return BigInteger.One; } }
            public BigInteger Abs(BigInteger a) { return BigInteger.Abs(a); }
            public BigInteger Add(BigInteger a, BigInteger b) { return a + b; }
            public BigInteger Subtract(BigInteger a, BigInteger b) { return a - b; }
            public BigInteger Negate(BigInteger a) { return -a; }
            public BigInteger Multiply(BigInteger a, BigInteger b) { return a * b; }
            public int Compare(BigInteger a, BigInteger b) { return BigInteger.Compare(a, b); }
            public bool Equals(BigInteger a, BigInteger b) { return a == b; }
            public int GetHashCode(BigInteger a) { return a.GetHashCode(); }
            public BigInteger FromInt32(int value) { return value; }
            public int ToInt32(BigInteger value) { return (int)value; }
            public BigInteger ScaleByPowerOfTwo(BigInteger a, int exponent) { return exponent >= 0 ? a << exponent : a >> -exponent; }
            public BigInteger IntegerDivide(BigInteger a, BigInteger b) { return a / b; }
            public BigInteger Remainder(BigInteger a, BigInteger b) { return a % b; }
            public BigInteger DivideWithRemainder(BigInteger a, BigInteger b, out BigInteger r) { return BigInteger.DivRem(a, b, out r); }

            public BigInteger IntegerDivide(BigInteger a, BigInteger b, RoundingMode mode)
            {
                BigInteger r;
                BigInteger q = BigInteger.DivRem(a, b, out r);
                if (r.IsZero) return q;
                bool negative = (a.Sign < 0) != (b.Sign < 0);
                switch (mode)
                {
                    case RoundingMode.TowardsPositiveInfinity: return negative ? q : q + 1;
                    case RoundingMode.TowardsNegativeInfinity: return negative ? q - 1 : q;
                    case RoundingMode.TowardsNearest:
                        return BigInteger.Compare(BigInteger.Abs(r) * 2, BigInteger.Abs(b)) >= 0 ? (negative ? q - 1 : q + 1) : q;
                    default: return q;
                }
            }
        }
    }
}
