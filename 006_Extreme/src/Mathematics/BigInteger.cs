using System;
using System.Globalization;
using System.Text;
using Big = System.Numerics.BigInteger;

namespace Extreme.Mathematics
{
    /// <summary>
    /// An integer of arbitrary size.
    /// </summary>
    [Serializable]
    public struct BigInteger : IComparable<BigInteger>, IEquatable<BigInteger>, IComparable, IFormattable
    {
        internal readonly Big value;

        internal BigInteger(Big value) { this.value = value; }
        public BigInteger(int value) { this.value = value; }
        public BigInteger(long value) { this.value = value; }
        public BigInteger(double value) { this.value = new Big(value); }

        public static readonly BigInteger Zero = new BigInteger(Big.Zero);
        public static readonly BigInteger One = new BigInteger(Big.One);
        public static readonly BigInteger MinusOne = new BigInteger(Big.MinusOne);

        public int Sign { get { return value.Sign; } }
        public bool IsZero { get { return value.IsZero; } }
        public bool IsOne { get { return value.IsOne; } }
        public bool IsEven { get { return value.IsEven; } }

        /// <summary>The number of bits in the magnitude; 0 for zero.</summary>
        public int BitCount
        {
            get
            {
                Big m = Big.Abs(value);
                if (m.IsZero) return 0;
                byte[] bytes = m.ToByteArray();
                int top = bytes.Length - 1;
                while (top > 0 && bytes[top] == 0) top--;
                int bits = top * 8;
                for (int b = bytes[top]; b != 0; b >>= 1) bits++;
                return bits;
            }
        }

        /// <summary>The number of decimal digits in the magnitude; 1 for zero.</summary>
        public int DecimalDigitCount
        {
            get { return Big.Abs(value).ToString(CultureInfo.InvariantCulture).Length; }
        }

        public static BigInteger Abs(BigInteger x) { return new BigInteger(Big.Abs(x.value)); }
        public static BigInteger Negate(BigInteger x) { return new BigInteger(-x.value); }
        public static BigInteger Add(BigInteger x, BigInteger y) { return new BigInteger(x.value + y.value); }
        public static BigInteger Subtract(BigInteger x, BigInteger y) { return new BigInteger(x.value - y.value); }
        public static BigInteger Multiply(BigInteger x, BigInteger y) { return new BigInteger(x.value * y.value); }
        /// <summary>Integer division, truncating towards zero.</summary>
        public static BigInteger Divide(BigInteger x, BigInteger y) { return new BigInteger(Big.Divide(x.value, y.value)); }
        public static BigInteger Remainder(BigInteger x, BigInteger y) { return new BigInteger(Big.Remainder(x.value, y.value)); }

        public static BigInteger DivRem(BigInteger x, BigInteger y, out BigInteger remainder)
        {
            Big r;
            Big q = Big.DivRem(x.value, y.value, out r);
            remainder = new BigInteger(r);
            return new BigInteger(q);
        }

        public static BigInteger Pow(BigInteger x, int exponent) { return new BigInteger(Big.Pow(x.value, exponent)); }
        public static BigInteger GreatestCommonDivisor(BigInteger x, BigInteger y) { return new BigInteger(Big.GreatestCommonDivisor(x.value, y.value)); }
        public static int Compare(BigInteger x, BigInteger y) { return x.value.CompareTo(y.value); }
        public static double ToDouble(BigInteger x) { return (double)x.value; }

        /// <summary>The digits of the magnitude in the given radix (2 to 36), without sign.</summary>
        public StringBuilder ToStringBuilder(int radix, bool upperCase)
        {
            if (radix < 2 || radix > 36)
                throw new ArgumentOutOfRangeException("radix");
            var sb = new StringBuilder();
            Big m = Big.Abs(value);
            if (m.IsZero)
                return sb.Append('0');
            string digits = upperCase ? "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ" : "0123456789abcdefghijklmnopqrstuvwxyz";
            while (!m.IsZero)
            {
                Big r;
                m = Big.DivRem(m, radix, out r);
                sb.Insert(0, digits[(int)r]);
            }
            return sb;
        }

        internal StringBuilder PB(int radix, bool upperCase) { return ToStringBuilder(radix, upperCase); }

        public static BigInteger Parse(string s) { return new BigInteger(Big.Parse(s, CultureInfo.InvariantCulture)); }

        public static implicit operator BigInteger(int value) { return new BigInteger(value); }
        public static implicit operator BigInteger(long value) { return new BigInteger(value); }
        public static implicit operator BigInteger(Big value) { return new BigInteger(value); }
        public static explicit operator BigInteger(double value) { return new BigInteger(value); }
        public static explicit operator int(BigInteger x) { return (int)x.value; }
        public static explicit operator long(BigInteger x) { return (long)x.value; }
        public static explicit operator double(BigInteger x) { return (double)x.value; }
        public static explicit operator Big(BigInteger x) { return x.value; }

        public static BigInteger operator +(BigInteger x, BigInteger y) { return Add(x, y); }
        public static BigInteger operator -(BigInteger x, BigInteger y) { return Subtract(x, y); }
        public static BigInteger operator *(BigInteger x, BigInteger y) { return Multiply(x, y); }
        public static BigInteger operator /(BigInteger x, BigInteger y) { return Divide(x, y); }
        public static BigInteger operator %(BigInteger x, BigInteger y) { return Remainder(x, y); }
        public static BigInteger operator -(BigInteger x) { return Negate(x); }
        public static BigInteger operator <<(BigInteger x, int shift) { return new BigInteger(x.value << shift); }
        public static BigInteger operator >>(BigInteger x, int shift) { return new BigInteger(x.value >> shift); }
        public static bool operator ==(BigInteger x, BigInteger y) { return x.value == y.value; }
        public static bool operator !=(BigInteger x, BigInteger y) { return x.value != y.value; }
        public static bool operator <(BigInteger x, BigInteger y) { return x.value < y.value; }
        public static bool operator >(BigInteger x, BigInteger y) { return x.value > y.value; }
        public static bool operator <=(BigInteger x, BigInteger y) { return x.value <= y.value; }
        public static bool operator >=(BigInteger x, BigInteger y) { return x.value >= y.value; }

        public int CompareTo(BigInteger other) { return value.CompareTo(other.value); }
        public int CompareTo(object obj) { return obj is BigInteger b ? CompareTo(b) : 1; }
        public bool Equals(BigInteger other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is BigInteger b && Equals(b); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(CultureInfo.InvariantCulture); }
        public string ToString(string format, IFormatProvider provider)
        {
            return string.IsNullOrEmpty(format) ? ToString() : NumberFormatting.Format(this, format, NumberFormatInfo.GetInstance(provider));
        }
    }
}
