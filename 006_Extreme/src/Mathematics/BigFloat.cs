using System;
using System.Globalization;
using Big = System.Numerics.BigInteger;

namespace Extreme.Mathematics
{
    /// <summary>
    /// The number of binary digits a <see cref="BigFloat"/> result must be correct to, or, when
    /// <see cref="InheritFromOperands"/>, the largest precision of the operands.
    /// </summary>
    [Serializable]
    public struct AccuracyGoal : IEquatable<AccuracyGoal>
    {
        readonly int binaryPrecision;

        AccuracyGoal(int binaryPrecision) { this.binaryPrecision = binaryPrecision; }

        public static readonly AccuracyGoal InheritFromArguments = new AccuracyGoal(0);

        public static AccuracyGoal FromBinaryPrecision(int bits)
        {
            if (bits <= 0) throw new ArgumentOutOfRangeException("bits");
            return new AccuracyGoal(bits);
        }

        public static AccuracyGoal FromDecimalDigits(int digits) { return FromBinaryPrecision((int)Math.Ceiling(digits * 3.3219280948873622)); }

        public bool InheritFromOperands { get { return binaryPrecision == 0; } }
        public int BinaryPrecision { get { return binaryPrecision; } }

        public bool Equals(AccuracyGoal other) { return binaryPrecision == other.binaryPrecision; }
        public override bool Equals(object obj) { return obj is AccuracyGoal g && Equals(g); }
        public override int GetHashCode() { return binaryPrecision; }
    }

    /// <summary>
    /// An arbitrary-precision binary floating-point number: Mantissa × 2^Exponent, with the
    /// mantissa rounded to the precision of the value. NaN and the infinities are kept apart.
    /// </summary>
    [Serializable]
    public sealed partial class BigFloat : IComparable<BigFloat>, IEquatable<BigFloat>, IComparable
    {
        enum Kind : byte { Finite, NaN, PositiveInfinity, NegativeInfinity }

        readonly Big mantissa;
        readonly long exponent;
        readonly int precision;
        readonly Kind kind;

        BigFloat(Kind kind) { this.kind = kind; precision = 1; }

        BigFloat(Big mantissa, long exponent, int precision)
        {
            // Strip trailing zero bits so that equal values have equal representations.
            if (mantissa.IsZero) { exponent = 0; }
            else
            {
                int tz = TrailingZeros(mantissa);
                if (tz > 0) { mantissa >>= tz; exponent += tz; }
            }
            this.mantissa = mantissa;
            this.exponent = exponent;
            this.precision = precision;
        }

        public static AccuracyGoal InitialAccuracyGoal { get { return initialAccuracyGoal; } }
        static readonly AccuracyGoal initialAccuracyGoal = AccuracyGoal.FromBinaryPrecision(128);
        /// <summary>The goal of the operators; by default results take the precision of their operands.</summary>
        public static AccuracyGoal DefaultAccuracyGoal { get; set; } = AccuracyGoal.InheritFromArguments;

        public static readonly BigFloat Zero = new BigFloat(Big.Zero, 0, 128);
        public static readonly BigFloat One = new BigFloat(Big.One, 0, 128);
        public static readonly BigFloat NaN = new BigFloat(Kind.NaN);
        public static readonly BigFloat PositiveInfinity = new BigFloat(Kind.PositiveInfinity);
        public static readonly BigFloat NegativeInfinity = new BigFloat(Kind.NegativeInfinity);
        public static readonly BigFloat MaxValue = new BigFloat((Big.One << 128) - 1, int.MaxValue, 128);
        public static readonly BigFloat MinValue = -MaxValue;

        public BigFloat(int value) : this(new Big(value), 0, Math.Max(32, initialAccuracyGoal.BinaryPrecision)) { }

        public BigFloat(double value) : this(FromDouble(value)) { }

        public BigFloat(BigInteger value) : this(value.value, 0, Math.Max(BitLength(value.value), initialAccuracyGoal.BinaryPrecision)) { }

        public BigFloat(BigInteger value, AccuracyGoal goal, RoundingMode mode) : this(Round(value.value, 0, Bits(goal, BitLength(value.value)), mode)) { }

        BigFloat(BigFloat x)
        {
            mantissa = x.mantissa; exponent = x.exponent; precision = x.precision; kind = x.kind;
        }

        static BigFloat FromDouble(double value)
        {
            if (double.IsNaN(value)) return NaN;
            if (double.IsPositiveInfinity(value)) return PositiveInfinity;
            if (double.IsNegativeInfinity(value)) return NegativeInfinity;
            long bits = BitConverter.DoubleToInt64Bits(value);
            int e = (int)((bits >> 52) & 0x7FF);
            long m = bits & 0xFFFFFFFFFFFFFL;
            if (e == 0) e++; else m |= 1L << 52;
            return new BigFloat(value < 0 ? -m : m, e - 1075, initialAccuracyGoal.BinaryPrecision);
        }

        #region Helpers

        static int TrailingZeros(Big m)
        {
            int n = 0;
            while (m.IsEven) { m >>= 1; n++; }
            return n;
        }

        static int BitLength(Big m)
        {
            m = Big.Abs(m);
            int n = 0;
            byte[] b = m.ToByteArray();
            int top = b.Length - 1;
            while (top > 0 && b[top] == 0) top--;
            n = top * 8;
            for (int v = b[top]; v != 0; v >>= 1) n++;
            return n;
        }

        static int Bits(AccuracyGoal goal, int inherited)
        {
            return goal.InheritFromOperands ? Math.Max(inherited, 1) : goal.BinaryPrecision;
        }

        static int Bits(AccuracyGoal goal, BigFloat a, BigFloat b)
        {
            return Bits(goal, Math.Max(a.precision, b.precision));
        }

        /// <summary>Rounds m × 2^e to <paramref name="bits"/> significant bits.</summary>
        static BigFloat Round(Big m, long e, int bits, RoundingMode mode)
        {
            int length = BitLength(m);
            int drop = length - bits;
            if (drop > 0)
            {
                Big q = Big.Abs(m) >> drop;
                Big rest = Big.Abs(m) - (q << drop);
                Big half = Big.One << (drop - 1);
                bool up;
                switch (mode)
                {
                    case RoundingMode.TowardsZero: up = false; break;
                    case RoundingMode.TowardsPositiveInfinity: up = m.Sign > 0 && !rest.IsZero; break;
                    case RoundingMode.TowardsNegativeInfinity: up = m.Sign < 0 && !rest.IsZero; break;
                    default: int c = rest.CompareTo(half); up = c > 0 || (c == 0 && !q.IsEven); break;
                }
                if (up) q += 1;
                m = m.Sign < 0 ? -q : q;
                e += drop;
            }
            return new BigFloat(m, e, bits);
        }

        static BigFloat Special(BigFloat a, BigFloat b)
        {
            return a.kind == Kind.NaN || b.kind == Kind.NaN ? NaN : null;
        }

        bool IsFinite { get { return kind == Kind.Finite; } }
        int InfinitySign { get { return kind == Kind.PositiveInfinity ? 1 : kind == Kind.NegativeInfinity ? -1 : 0; } }
        int Sign { get { return kind == Kind.Finite ? mantissa.Sign : kind == Kind.NaN ? 0 : InfinitySign; } }

        #endregion

        public bool IsZero { get { return kind == Kind.Finite && mantissa.IsZero; } }
        public bool IsInteger { get { return kind == Kind.Finite && (mantissa.IsZero || exponent >= 0); } }

        public static bool IsNaN(BigFloat x) { return x.kind == Kind.NaN; }
        public static bool IsInfinity(BigFloat x) { return x.kind == Kind.PositiveInfinity || x.kind == Kind.NegativeInfinity; }
        public static bool IsPositiveInfinity(BigFloat x) { return x.kind == Kind.PositiveInfinity; }
        public static bool IsNegativeInfinity(BigFloat x) { return x.kind == Kind.NegativeInfinity; }

        #region Arithmetic

        public static BigFloat Add(BigFloat a, BigFloat b, AccuracyGoal goal, RoundingMode mode)
        {
            a = a ?? Zero; b = b ?? Zero;  // default(BigFloat), as in a new array, is zero
            BigFloat s = Special(a, b);
            if (s != null) return s;
            if (!a.IsFinite || !b.IsFinite)
            {
                if (!a.IsFinite && !b.IsFinite && a.kind != b.kind) return NaN;
                return a.IsFinite ? b : a;
            }
            long e = Math.Min(a.exponent, b.exponent);
            Big m = (a.mantissa << (int)(a.exponent - e)) + (b.mantissa << (int)(b.exponent - e));
            return Round(m, e, Bits(goal, a, b), mode);
        }

        public static BigFloat Add(BigFloat a, BigFloat b, AccuracyGoal goal) { return Add(a, b, goal, RoundingMode.TowardsNearest); }
        public static BigFloat Add(BigFloat a, BigFloat b) { return Add(a, b, DefaultAccuracyGoal); }
        public static BigFloat Subtract(BigFloat a, BigFloat b, AccuracyGoal goal, RoundingMode mode) { return Add(a, -b, goal, mode); }
        public static BigFloat Subtract(BigFloat a, BigFloat b) { return Add(a, -b, DefaultAccuracyGoal); }

        public static BigFloat Multiply(BigFloat a, BigFloat b, AccuracyGoal goal, RoundingMode mode)
        {
            a = a ?? Zero; b = b ?? Zero;
            BigFloat s = Special(a, b);
            if (s != null) return s;
            if (!a.IsFinite || !b.IsFinite)
            {
                int sign = a.Sign * b.Sign;
                return sign > 0 ? PositiveInfinity : sign < 0 ? NegativeInfinity : NaN;
            }
            return Round(a.mantissa * b.mantissa, a.exponent + b.exponent, Bits(goal, a, b), mode);
        }

        public static BigFloat Multiply(BigFloat a, BigFloat b) { return Multiply(a, b, DefaultAccuracyGoal, RoundingMode.TowardsNearest); }

        /// <summary>Division; a zero divisor gives NaN for 0/0 and a signed infinity otherwise.</summary>
        public static BigFloat Divide(BigFloat a, BigFloat b, AccuracyGoal goal, RoundingMode mode)
        {
            a = a ?? Zero; b = b ?? Zero;
            BigFloat s = Special(a, b);
            if (s != null) return s;
            if (!a.IsFinite)
                return b.IsFinite ? (a.Sign * (b.Sign == 0 ? 1 : b.Sign) > 0 ? PositiveInfinity : NegativeInfinity) : NaN;
            if (!b.IsFinite) return Zero;
            if (b.IsZero)
                return a.IsZero ? NaN : a.Sign > 0 ? PositiveInfinity : NegativeInfinity;
            int bits = Bits(goal, a, b);
            // Scale the dividend so the integer quotient has bits + 2 significant bits.
            int shift = Math.Max(0, bits + 2 + BitLength(b.mantissa) - BitLength(a.mantissa));
            Big r;
            Big q = Big.DivRem(a.mantissa << shift, b.mantissa, out r);
            // A non-zero remainder becomes a sticky bit so that rounding sees it.
            q = (q << 1) + (r.IsZero ? 0 : r.Sign);
            return Round(q, a.exponent - b.exponent - shift - 1, bits, mode);
        }

        public static BigFloat Divide(BigFloat a, BigFloat b) { return Divide(a, b, DefaultAccuracyGoal, RoundingMode.TowardsNearest); }
        public static BigFloat Inverse(BigFloat x) { return Divide(One, x, Bits(DefaultAccuracyGoal, x.precision)); }
        static BigFloat Divide(BigFloat a, BigFloat b, int bits) { return Divide(a, b, AccuracyGoal.FromBinaryPrecision(bits), RoundingMode.TowardsNearest); }

        public static BigFloat FromRational(BigInteger numerator, BigInteger denominator, AccuracyGoal goal, RoundingMode mode)
        {
            return Divide(new BigFloat(numerator), new BigFloat(denominator), goal, mode);
        }

        public static BigFloat Negate(BigFloat x)
        {
            x = x ?? Zero;
            if (x.kind == Kind.PositiveInfinity) return NegativeInfinity;
            if (x.kind == Kind.NegativeInfinity) return PositiveInfinity;
            if (x.kind == Kind.NaN) return x;
            return new BigFloat(-x.mantissa, x.exponent, x.precision);
        }

        public static BigFloat Abs(BigFloat x) { return x is null ? Zero : x.Sign < 0 ? Negate(x) : x; }

        public static BigFloat ScaleByPowerOfTwo(BigFloat x, int power)
        {
            return x.IsFinite ? new BigFloat(x.mantissa, x.exponent + power, x.precision) : x;
        }

        public static BigFloat Floor(BigFloat x)
        {
            if (!x.IsFinite || x.exponent >= 0) return x;
            Big m = x.mantissa >> (int)Math.Min(-x.exponent, int.MaxValue);  // arithmetic shift rounds down
            return new BigFloat(m, 0, x.precision);
        }

        public static BigFloat Ceiling(BigFloat x) { return Negate(Floor(Negate(x))); }

        /// <summary>The part after the point, with the sign of <paramref name="x"/>.</summary>
        public static BigFloat FractionalPart(BigFloat x)
        {
            if (!x.IsFinite) return NaN;
            return Subtract(x, x.Sign < 0 ? Ceiling(x) : Floor(x), AccuracyGoal.FromBinaryPrecision(x.precision), RoundingMode.TowardsNearest);
        }

        /// <summary>Rounds to <paramref name="digits"/> decimal digits after the point.</summary>
        public static BigFloat Round(BigFloat x, int digits, RoundingMode mode)
        {
            if (!x.IsFinite) return x;
            BigFloat scale = new BigFloat(BigInteger.Pow(10, Math.Abs(digits)));
            BigFloat y = digits >= 0 ? x * scale : x / scale;
            BigFloat r;
            switch (mode)
            {
                case RoundingMode.TowardsPositiveInfinity: r = Ceiling(y); break;
                case RoundingMode.TowardsNegativeInfinity: r = Floor(y); break;
                case RoundingMode.TowardsZero: r = y.Sign < 0 ? Ceiling(y) : Floor(y); break;
                default: r = Floor(y + new BigFloat(0.5)); break;
            }
            return digits >= 0 ? r / scale : r * scale;
        }

        #endregion

        #region Elementary functions

        public static BigFloat Sqrt(BigFloat x, AccuracyGoal goal, RoundingMode mode)
        {
            if (x.kind == Kind.NaN || x.Sign < 0) return x.IsZero ? x : NaN;
            if (!x.IsFinite || x.IsZero) return x;
            int bits = Bits(goal, x.precision);
            // Make the exponent even and the mantissa wide enough for bits + 2 root bits.
            long e = x.exponent;
            Big m = x.mantissa;
            int shift = Math.Max(0, 2 * (bits + 2) - BitLength(m));
            if (((e - shift) & 1) != 0) shift++;
            m <<= shift;
            e -= shift;
            Big root = IntegerSqrt(m);
            root = (root << 1) + (root * root == m ? 0 : 1);
            return Round(root, e / 2 - 1, bits, mode);
        }

        public static BigFloat Sqrt(BigFloat x) { return Sqrt(x, DefaultAccuracyGoal, RoundingMode.TowardsNearest); }

        static Big IntegerSqrt(Big n)
        {
            if (n.IsZero) return n;
            Big x = Big.One << ((BitLength(n) + 1) / 2);
            while (true)
            {
                Big y = (x + n / x) >> 1;
                if (y >= x) return x;
                x = y;
            }
        }

        static AccuracyGoal Work(int bits) { return AccuracyGoal.FromBinaryPrecision(bits + 32); }

        static BigFloat WithPrecision(BigFloat x, int bits)
        {
            return x.IsFinite ? Round(x.mantissa, x.exponent, bits, RoundingMode.TowardsNearest) : x;
        }

        /// <summary>2 Σ z^(2k+1)/(2k+1) = log((1+z)/(1-z)), for small |z|.</summary>
        static BigFloat AtanhSeries(BigFloat z, int bits)
        {
            AccuracyGoal g = Work(bits);
            BigFloat z2 = Multiply(z, z, g, RoundingMode.TowardsNearest), term = z, sum = z;
            BigFloat limit = ScaleByPowerOfTwo(One, -bits - 16);
            for (int k = 1; ; k++)
            {
                term = Multiply(term, z2, g, RoundingMode.TowardsNearest);
                BigFloat t = Divide(term, new BigFloat(2 * k + 1), g, RoundingMode.TowardsNearest);
                if (Abs(t).CompareTo(limit) < 0) break;
                sum = Add(sum, t, g, RoundingMode.TowardsNearest);
            }
            return ScaleByPowerOfTwo(sum, 1);
        }

        /// <summary>Σ (-1)^k z^(2k+1)/(2k+1) = atan z, for small |z|.</summary>
        static BigFloat AtanSeries(BigFloat z, int bits)
        {
            AccuracyGoal g = Work(bits);
            BigFloat z2 = Multiply(z, z, g, RoundingMode.TowardsNearest), term = z, sum = z;
            BigFloat limit = ScaleByPowerOfTwo(One, -bits - 16);
            for (int k = 1; ; k++)
            {
                term = -Multiply(term, z2, g, RoundingMode.TowardsNearest);
                BigFloat t = Divide(term, new BigFloat(2 * k + 1), g, RoundingMode.TowardsNearest);
                if (Abs(t).CompareTo(limit) < 0) break;
                sum = Add(sum, t, g, RoundingMode.TowardsNearest);
            }
            return sum;
        }

        static BigFloat Log2(int bits) { return AtanhSeries(Divide(One, new BigFloat(3), bits + 32), bits); }

        /// <summary>π by Machin's formula, 16 atan(1/5) - 4 atan(1/239).</summary>
        public static BigFloat GetPi(AccuracyGoal goal)
        {
            int bits = Bits(goal, initialAccuracyGoal.BinaryPrecision);
            BigFloat a = AtanSeries(Divide(One, new BigFloat(5), bits + 32), bits);
            BigFloat b = AtanSeries(Divide(One, new BigFloat(239), bits + 32), bits);
            return WithPrecision(ScaleByPowerOfTwo(a, 4) - ScaleByPowerOfTwo(b, 2), bits);
        }

        public static BigFloat Log(BigFloat x)
        {
            if (x.kind == Kind.NaN || x.Sign < 0) return NaN;
            if (x.IsZero) return NegativeInfinity;
            if (!x.IsFinite) return x;
            int bits = x.precision;
            // x = m × 2^k with m in [1/2, 1): log x = k log 2 + 2 atanh((m - 1)/(m + 1)).
            long k = x.exponent + BitLength(x.mantissa);
            BigFloat m = new BigFloat(x.mantissa, -(long)BitLength(x.mantissa), bits + 32);
            BigFloat z = Divide(m - One, m + One, bits + 32);
            BigFloat result = AtanhSeries(z, bits) + new BigFloat(new BigInteger(k)) * Log2(bits + 16);
            return WithPrecision(result, bits);
        }

        public static BigFloat Exp(BigFloat x)
        {
            if (x.kind == Kind.NaN) return NaN;
            if (x.kind == Kind.PositiveInfinity) return x;
            if (x.kind == Kind.NegativeInfinity) return Zero;
            int bits = x.precision;
            // x = n log 2 + r, |r| <= log 2 / 2; exp(r) by Taylor after halving r eight times.
            BigFloat ln2 = Log2(bits + 32);
            BigInteger n = (BigInteger)Floor(Divide(x, ln2, bits + 32) + new BigFloat(0.5));
            AccuracyGoal g = Work(bits + 16);
            BigFloat r = ScaleByPowerOfTwo(Subtract(x, new BigFloat(n) * ln2, g, RoundingMode.TowardsNearest), -8);
            BigFloat term = One, sum = One, limit = ScaleByPowerOfTwo(One, -bits - 24);
            for (int i = 1; ; i++)
            {
                term = Divide(Multiply(term, r, g, RoundingMode.TowardsNearest), new BigFloat(i), g, RoundingMode.TowardsNearest);
                if (Abs(term).CompareTo(limit) < 0) break;
                sum = Add(sum, term, g, RoundingMode.TowardsNearest);
            }
            for (int i = 0; i < 8; i++)
                sum = Multiply(sum, sum, g, RoundingMode.TowardsNearest);
            return WithPrecision(ScaleByPowerOfTwo(sum, (int)n), bits);
        }

        static void SinCos(BigFloat x, out BigFloat sine, out BigFloat cosine)
        {
            int bits = x.precision;
            AccuracyGoal g = Work(bits + 16);
            // Reduce by multiples of π/2 to |r| <= π/4.
            BigFloat halfPi = ScaleByPowerOfTwo(GetPi(Work(bits + 16 + Math.Max(0, (int)Math.Min(x.exponent + BitLength(x.mantissa), 1 << 20)))), -1);
            BigInteger q = (BigInteger)Floor(Divide(x, halfPi, bits + 32) + new BigFloat(0.5));
            BigFloat r = Subtract(x, new BigFloat(q) * halfPi, g, RoundingMode.TowardsNearest);
            BigFloat r2 = Multiply(r, r, g, RoundingMode.TowardsNearest), limit = ScaleByPowerOfTwo(One, -bits - 24);
            BigFloat s = r, c = One, ts = r, tc = One;
            for (int i = 1; ; i++)
            {
                ts = -Divide(Multiply(ts, r2, g, RoundingMode.TowardsNearest), new BigFloat((2 * i) * (2 * i + 1)), g, RoundingMode.TowardsNearest);
                tc = -Divide(Multiply(tc, r2, g, RoundingMode.TowardsNearest), new BigFloat((2 * i - 1) * (2 * i)), g, RoundingMode.TowardsNearest);
                if (Abs(ts).CompareTo(limit) < 0 && Abs(tc).CompareTo(limit) < 0) break;
                s = Add(s, ts, g, RoundingMode.TowardsNearest);
                c = Add(c, tc, g, RoundingMode.TowardsNearest);
            }
            switch ((int)(BigInteger.Remainder(q, 4) + 4) % 4)
            {
                case 0: sine = s; cosine = c; break;
                case 1: sine = c; cosine = -s; break;
                case 2: sine = -s; cosine = -c; break;
                default: sine = -c; cosine = s; break;
            }
            sine = WithPrecision(sine, bits);
            cosine = WithPrecision(cosine, bits);
        }

        public static BigFloat Sin(BigFloat x)
        {
            if (!x.IsFinite) return NaN;
            BigFloat s, c;
            SinCos(x, out s, out c);
            return s;
        }

        public static BigFloat Cos(BigFloat x)
        {
            if (!x.IsFinite) return NaN;
            BigFloat s, c;
            SinCos(x, out s, out c);
            return c;
        }

        public static BigFloat Sinh(BigFloat x)
        {
            BigFloat e = Exp(x);
            return ScaleByPowerOfTwo(e - Inverse(e), -1);
        }

        public static BigFloat Cosh(BigFloat x)
        {
            BigFloat e = Exp(x);
            return ScaleByPowerOfTwo(e + Inverse(e), -1);
        }

        /// <summary>The angle of the point (x, y), in (-π, π].</summary>
        public static BigFloat Atan2(BigFloat y, BigFloat x)
        {
            if (IsNaN(x) || IsNaN(y) || !x.IsFinite || !y.IsFinite) return NaN;
            int bits = Math.Max(x.precision, y.precision);
            BigFloat pi = GetPi(Work(bits));
            if (x.IsZero)
                return y.IsZero ? Zero : ScaleByPowerOfTwo(y.Sign > 0 ? pi : -pi, -1);
            BigFloat t = Divide(y, x, bits + 32);
            bool invert = Abs(t).CompareTo(One) > 0;
            if (invert) t = Divide(One, t, bits + 32);
            // Halve the angle twice: atan t = 2 atan(t / (1 + sqrt(1 + t²))).
            AccuracyGoal g = Work(bits);
            for (int i = 0; i < 2; i++)
                t = Divide(t, One + Sqrt(One + t * t, g, RoundingMode.TowardsNearest), bits + 32);
            BigFloat a = ScaleByPowerOfTwo(AtanSeries(t, bits), 2);
            if (invert) a = ScaleByPowerOfTwo(a.Sign >= 0 ? pi : -pi, -1) - a;
            if (x.Sign < 0) a = y.Sign >= 0 ? a + pi : a - pi;
            return WithPrecision(a, bits);
        }

        public static BigFloat Pow(BigFloat x, int exponent)
        {
            if (exponent < 0) return Inverse(Pow(x, -exponent));
            BigFloat result = new BigFloat(Big.One, 0, x.precision);
            for (BigFloat p = x; exponent > 0; exponent >>= 1)
            {
                if ((exponent & 1) != 0) result = result * p;
                if (exponent > 1) p = p * p;
            }
            return result;
        }

        public static BigFloat Pow(BigFloat x, BigFloat exponent)
        {
            if (exponent.IsInteger && exponent.IsFinite && Abs(exponent).CompareTo(new BigFloat(int.MaxValue)) < 0)
                return Pow(x, (int)exponent);
            return Exp(exponent * Log(x));
        }

        #endregion

        #region Conversions and operators

        public static implicit operator BigFloat(int value) { return new BigFloat(value); }
        public static implicit operator BigFloat(double value) { return new BigFloat(value); }
        public static implicit operator BigFloat(BigInteger value) { return new BigFloat(value); }

        /// <summary>The integer part, truncated towards zero.</summary>
        public static explicit operator BigInteger(BigFloat x)
        {
            if (!x.IsFinite) throw new OverflowException();
            Big m = x.exponent >= 0 ? x.mantissa << (int)x.exponent : Big.Divide(x.mantissa, Big.One << (int)Math.Min(-x.exponent, int.MaxValue));
            return new BigInteger(m);
        }

        public static explicit operator int(BigFloat x) { return (int)(BigInteger)x; }

        public static explicit operator double(BigFloat x)
        {
            switch (x.kind)
            {
                case Kind.NaN: return double.NaN;
                case Kind.PositiveInfinity: return double.PositiveInfinity;
                case Kind.NegativeInfinity: return double.NegativeInfinity;
            }
            BigFloat r = Round(x.mantissa, x.exponent, 53, RoundingMode.TowardsNearest);
            return (double)r.mantissa * Math.Pow(2.0, r.exponent);
        }

        public static BigFloat operator +(BigFloat a, BigFloat b) { return Add(a, b, DefaultAccuracyGoal, RoundingMode.TowardsNearest); }
        public static BigFloat operator -(BigFloat a, BigFloat b) { return Add(a, -b, DefaultAccuracyGoal, RoundingMode.TowardsNearest); }
        public static BigFloat operator -(BigFloat a) { return Negate(a); }
        public static BigFloat operator *(BigFloat a, BigFloat b) { return Multiply(a, b); }
        public static BigFloat operator /(BigFloat a, BigFloat b) { return Divide(a, b); }
        public static bool operator ==(BigFloat a, BigFloat b) { return ReferenceEquals(a, b) || ((a ?? Zero).kind != Kind.NaN && (a ?? Zero).CompareTo(b) == 0); }
        public static bool operator !=(BigFloat a, BigFloat b) { return !(a == b); }
        public static bool operator <(BigFloat a, BigFloat b) { return !IsNaN(a) && !IsNaN(b) && a.CompareTo(b) < 0; }
        public static bool operator >(BigFloat a, BigFloat b) { return !IsNaN(a) && !IsNaN(b) && a.CompareTo(b) > 0; }
        public static bool operator <=(BigFloat a, BigFloat b) { return !IsNaN(a) && !IsNaN(b) && a.CompareTo(b) <= 0; }
        public static bool operator >=(BigFloat a, BigFloat b) { return !IsNaN(a) && !IsNaN(b) && a.CompareTo(b) >= 0; }

        /// <summary>Orders NaN below every other value.</summary>
        public int CompareTo(BigFloat other)
        {
            other = other ?? Zero;
            if (kind == Kind.NaN || other.kind == Kind.NaN) return kind == other.kind ? 0 : kind == Kind.NaN ? -1 : 1;
            if (!IsFinite || !other.IsFinite)
                return (!IsFinite ? InfinitySign * 2 : 0).CompareTo(!other.IsFinite ? other.InfinitySign * 2 : 0);
            // Signs, then the leading bits' positions decide before aligning mantissas whose exponents may be far apart.
            if (Sign != other.Sign) return Sign.CompareTo(other.Sign);
            long top = exponent + BitLength(mantissa), otherTop = other.exponent + BitLength(other.mantissa);
            if (Sign != 0 && top != otherTop) return Sign * top.CompareTo(otherTop);
            long e = Math.Min(exponent, other.exponent);
            return (mantissa << (int)(exponent - e)).CompareTo(other.mantissa << (int)(other.exponent - e));
        }

        public int CompareTo(object obj) { return CompareTo(obj as BigFloat); }
        public bool Equals(BigFloat other) { return !ReferenceEquals(other, null) && CompareTo(other) == 0; }
        public override bool Equals(object obj) { return Equals(obj as BigFloat); }
        public override int GetHashCode() { return kind == Kind.Finite ? mantissa.GetHashCode() ^ exponent.GetHashCode() : (int)kind; }

        public override string ToString()
        {
            switch (kind)
            {
                case Kind.NaN: return "NaN";
                case Kind.PositiveInfinity: return "Infinity";
                case Kind.NegativeInfinity: return "-Infinity";
            }
            if (mantissa.IsZero) return "0";
            // The significant digits the precision allows, rounded from |m| 2^e 10^shift.
            int digits = Math.Max(1, (int)(precision * 0.30103));
            long d10 = (long)Math.Floor((BitLength(mantissa) - 1 + exponent) * 0.30102999566398120);
            Big scaled = ScaledDigits(Big.Abs(mantissa), exponent, digits - 1 - d10);
            if (scaled >= Big.Pow(10, digits)) { d10++; scaled = ScaledDigits(Big.Abs(mantissa), exponent, digits - 1 - d10); }
            else if (scaled < Big.Pow(10, digits - 1)) { d10--; scaled = ScaledDigits(Big.Abs(mantissa), exponent, digits - 1 - d10); }
            string s = scaled.ToString(CultureInfo.InvariantCulture).TrimEnd('0');
            if (s.Length == 0) s = "0";
            string sign = mantissa.Sign < 0 ? "-" : "";
            if (d10 >= 0 && d10 < digits)
                return sign + (s.Length <= d10 + 1 ? s.PadRight((int)d10 + 1, '0') : s.Substring(0, (int)d10 + 1) + "." + s.Substring((int)d10 + 1));
            if (d10 < 0 && d10 >= -5)
                return sign + "0." + new string('0', (int)(-d10 - 1)) + s;
            return sign + s.Substring(0, 1) + (s.Length > 1 ? "." + s.Substring(1) : "") + "E" + d10.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Round(m × 2^e × 10^shift) as an integer.</summary>
        static Big ScaledDigits(Big m, long e, long shift)
        {
            Big num = m, den = Big.One;
            if (shift >= 0) num *= Big.Pow(10, (int)shift); else den *= Big.Pow(10, (int)-shift);
            if (e >= 0) num <<= (int)e; else den <<= (int)Math.Min(-e, int.MaxValue);
            Big r;
            Big q = Big.DivRem(num, den, out r);
            return r * 2 >= den ? q + 1 : q;
        }

        #endregion
    }
}
