using System;
using System.Globalization;
using Extreme.Mathematics.Generic;

namespace Extreme.Mathematics
{
    /// <summary>
    /// A floating-point number of about 32 significant digits, held as the unevaluated sum of two
    /// doubles (high part and low part, |low| &lt;= ulp(high)/2).
    /// </summary>
    [Serializable]
    public struct Quad : IComparable<Quad>, IEquatable<Quad>, IComparable, IFormattable
    {
        internal readonly double hi;
        internal readonly double lo;

        public Quad(double value) { hi = value; lo = 0.0; }
        internal Quad(double hi, double lo) { this.hi = hi; this.lo = lo; }

        public static readonly Quad Zero = new Quad(0.0);
        public static readonly Quad One = new Quad(1.0);
        /// <summary>2^-104, the relative precision.</summary>
        public static readonly Quad Epsilon = new Quad(4.9303806576313238E-32);
        public static readonly Quad MaxValue = new Quad(double.MaxValue);
        public static readonly Quad MinValue = -MaxValue;
        /// <summary>The smallest value that keeps the full precision: 2^-1022 * 2^53.</summary>
        public static readonly Quad MinNormalizedValue = new Quad(2.0041683600089728E-292);
        public static readonly Quad MinPositiveValue = new Quad(double.Epsilon);
        public static readonly Quad NaN = new Quad(double.NaN, double.NaN);
        public static readonly Quad PositiveInfinity = new Quad(double.PositiveInfinity);
        public static readonly Quad NegativeInfinity = new Quad(double.NegativeInfinity);
        public static readonly Quad Pi = new Quad(3.141592653589793116, 1.224646799147353207e-16);

        public double HighPart { get { return hi; } }
        public double LowPart { get { return lo; } }

        public static bool IsNaN(Quad x) { return double.IsNaN(x.hi); }
        public static bool IsInfinity(Quad x) { return double.IsInfinity(x.hi); }
        public static bool IsFinite(Quad x) { return !double.IsNaN(x.hi) && !double.IsInfinity(x.hi); }

        static Quad TwoSum(double a, double b)
        {
            double s = a + b;
            if (double.IsInfinity(s) || double.IsNaN(s)) return new Quad(s);
            double bb = s - a;
            return new Quad(s, (a - (s - bb)) + (b - bb));
        }

        static Quad QuickTwoSum(double a, double b)
        {
            double s = a + b;
            if (double.IsInfinity(s) || double.IsNaN(s)) return new Quad(s);
            return new Quad(s, b - (s - a));
        }

        /// <summary>Splits a into two 26-bit halves; huge values are scaled down first so that the split cannot overflow.</summary>
        static void Split(double a, out double hi, out double lo)
        {
            const double splitter = 134217729.0; // 2^27 + 1
            bool huge = Math.Abs(a) > 6.69692879491417e+299;
            if (huge) a *= 3.7252902984619140625e-09; // 2^-28
            double t = splitter * a;
            hi = t - (t - a);
            lo = a - hi;
            if (huge) { hi *= 268435456.0; lo *= 268435456.0; }
        }

        static Quad TwoProduct(double a, double b)
        {
            double p = a * b;
            if (double.IsInfinity(p) || double.IsNaN(p)) return new Quad(p);
            double ahi, alo, bhi, blo;
            Split(a, out ahi, out alo);
            Split(b, out bhi, out blo);
            return new Quad(p, ((ahi * bhi - p) + ahi * blo + alo * bhi) + alo * blo);
        }

        public static Quad Add(Quad a, Quad b)
        {
            Quad s = TwoSum(a.hi, b.hi);
            if (!IsFinite(s)) return s;
            Quad t = TwoSum(a.lo, b.lo);
            s = QuickTwoSum(s.hi, s.lo + t.hi);
            return QuickTwoSum(s.hi, s.lo + t.lo);
        }

        public static Quad Negate(Quad a) { return new Quad(-a.hi, -a.lo); }
        public static Quad Subtract(Quad a, Quad b) { return Add(a, Negate(b)); }

        public static Quad Multiply(Quad a, Quad b)
        {
            Quad p = TwoProduct(a.hi, b.hi);
            if (!IsFinite(p)) return p;
            return QuickTwoSum(p.hi, p.lo + (a.hi * b.lo + a.lo * b.hi));
        }

        /// <summary>Long division: two correction steps on the double quotient.</summary>
        public static Quad Divide(Quad a, Quad b)
        {
            double q1 = a.hi / b.hi;
            if (double.IsInfinity(q1) || double.IsNaN(q1) || b.hi == 0.0 || double.IsInfinity(b.hi)) return new Quad(q1);
            Quad r = Subtract(a, Multiply(b, new Quad(q1)));
            double q2 = r.hi / b.hi;
            r = Subtract(r, Multiply(b, new Quad(q2)));
            double q3 = r.hi / b.hi;
            Quad q = QuickTwoSum(q1, q2);
            return Add(q, new Quad(q3));
        }

        public static Quad Abs(Quad a) { return a.hi < 0.0 || (a.hi == 0.0 && a.lo < 0.0) ? Negate(a) : a; }

        public static Quad Sqrt(Quad a)
        {
            if (a.hi <= 0.0 || !IsFinite(a))
                return new Quad(Math.Sqrt(a.hi));
            double x = Math.Sqrt(a.hi);
            // One Newton step in double-double doubles the number of correct digits.
            Quad ax = new Quad(a.hi * (1.0 / x));
            return Add(ax, new Quad(Subtract(a, Multiply(ax, ax)).hi * (0.5 / x)));
        }

        public static Quad Floor(Quad a)
        {
            double h = Math.Floor(a.hi);
            if (h != a.hi) return new Quad(h);
            return QuickTwoSum(h, Math.Floor(a.lo));
        }

        static readonly Quad Ln2 = ComputeLn2();

        /// <summary>ln 2 = 2 Σ 1/((2k+1) 3^(2k+1)).</summary>
        static Quad ComputeLn2()
        {
            Quad z = One / new Quad(3.0), z2 = z * z, term = z, sum = z;
            for (int k = 1; k < 40; k++)
            {
                term = term * z2;
                sum = sum + term / new Quad(2 * k + 1);
            }
            return sum + sum;
        }

        public static Quad Exp(Quad a)
        {
            if (!IsFinite(a))
                return double.IsNegativeInfinity(a.hi) ? Zero : a;
            double n = Math.Round(a.hi / Ln2.hi);
            if (Math.Abs(n) > 1100)
                return new Quad(Math.Exp(a.hi));
            // exp(a) = 2^n exp(r)^256 with r = (a - n ln 2)/256, and exp(r) by its Taylor series.
            Quad r = (a - Ln2 * new Quad(n)) * new Quad(1.0 / 256.0);
            Quad term = One, sum = One;
            for (int i = 1; i < 30 && Math.Abs(term.hi) > 1e-36; i++)
            {
                term = term * r / new Quad(i);
                sum = sum + term;
            }
            for (int i = 0; i < 8; i++)
                sum = sum * sum;
            double scale = Math.Pow(2.0, n);
            return new Quad(sum.hi * scale, sum.lo * scale);
        }

        /// <summary>One Newton step on the double logarithm: x + a exp(-x) - 1.</summary>
        public static Quad Log(Quad a)
        {
            if (a.hi <= 0.0 || !IsFinite(a))
                return new Quad(Math.Log(a.hi));
            Quad x = new Quad(Math.Log(a.hi));
            return x + a * Exp(-x) - One;
        }

        public static Quad Pow(Quad a, Quad b)
        {
            if (b == Floor(b) && Math.Abs(b.hi) < 1024)
            {
                int n = (int)b.hi;
                Quad result = One, p = a;
                for (int k = Math.Abs(n); k > 0; k >>= 1, p = p * p)
                    if ((k & 1) != 0) result = result * p;
                return n < 0 ? One / result : result;
            }
            return Exp(b * Log(a));
        }

        static void SinCos(Quad a, out Quad sine, out Quad cosine)
        {
            // Reduce by multiples of π/2 to |r| <= π/4, then sum both Taylor series.
            Quad halfPi = Pi * new Quad(0.5);
            double n = Math.Round(a.hi / halfPi.hi);
            Quad r = a - halfPi * new Quad(n), r2 = r * r;
            Quad s = r, c = One, ts = r, tc = One;
            for (int i = 1; i < 30; i++)
            {
                ts = -(ts * r2) / new Quad((2.0 * i) * (2 * i + 1));
                tc = -(tc * r2) / new Quad((2.0 * i - 1) * (2 * i));
                s = s + ts;
                c = c + tc;
                if (Math.Abs(ts.hi) < 1e-36 && Math.Abs(tc.hi) < 1e-36) break;
            }
            switch (((long)n % 4 + 4) % 4)
            {
                case 0: sine = s; cosine = c; break;
                case 1: sine = c; cosine = -s; break;
                case 2: sine = -s; cosine = -c; break;
                default: sine = -c; cosine = s; break;
            }
        }

        public static Quad Sin(Quad a)
        {
            if (!IsFinite(a)) return NaN;
            Quad s, c;
            SinCos(a, out s, out c);
            return s;
        }

        public static Quad Cos(Quad a)
        {
            if (!IsFinite(a)) return NaN;
            Quad s, c;
            SinCos(a, out s, out c);
            return c;
        }

        /// <summary>One Newton step on the double angle, using the sine and cosine of the estimate.</summary>
        public static Quad Atan2(Quad y, Quad x)
        {
            if (!IsFinite(x) || !IsFinite(y) || (x.hi == 0.0 && y.hi == 0.0))
                return new Quad(Math.Atan2(y.hi, x.hi));
            Quad z = new Quad(Math.Atan2(y.hi, x.hi)), s, c;
            SinCos(z, out s, out c);
            return z + (y * c - x * s) / (x * c + y * s);
        }

        public static int Compare(Quad a, Quad b)
        {
            if (a.hi < b.hi) return -1;
            if (a.hi > b.hi) return 1;
            if (a.lo < b.lo) return -1;
            if (a.lo > b.lo) return 1;
            return IsNaN(a) ? (IsNaN(b) ? 0 : -1) : IsNaN(b) ? 1 : 0;
        }

        public static implicit operator Quad(double value) { return new Quad(value); }
        public static implicit operator Quad(int value) { return new Quad(value); }
        public static explicit operator double(Quad value) { return value.hi + value.lo; }

        public static Quad operator +(Quad a, Quad b) { return Add(a, b); }
        public static Quad operator -(Quad a, Quad b) { return Subtract(a, b); }
        public static Quad operator -(Quad a) { return Negate(a); }
        public static Quad operator *(Quad a, Quad b) { return Multiply(a, b); }
        public static Quad operator /(Quad a, Quad b) { return Divide(a, b); }
        public static bool operator ==(Quad a, Quad b) { return a.hi == b.hi && a.lo == b.lo; }
        public static bool operator !=(Quad a, Quad b) { return !(a == b); }
        public static bool operator <(Quad a, Quad b) { return a.hi < b.hi || (a.hi == b.hi && a.lo < b.lo); }
        public static bool operator >(Quad a, Quad b) { return b < a; }
        public static bool operator <=(Quad a, Quad b) { return a.hi < b.hi || (a.hi == b.hi && a.lo <= b.lo); }
        public static bool operator >=(Quad a, Quad b) { return b <= a; }

        public int CompareTo(Quad other) { return Compare(this, other); }
        public int CompareTo(object obj) { return obj is Quad q ? Compare(this, q) : 1; }
        public bool Equals(Quad other) { return hi.Equals(other.hi) && lo.Equals(other.lo); }
        public override bool Equals(object obj) { return obj is Quad q && Equals(q); }
        public override int GetHashCode() { return hi.GetHashCode() ^ (lo.GetHashCode() * 31); }

        /// <summary>Writes the value with up to 32 significant digits (format "R"), or as a double
        /// for any other format.</summary>
        public string ToString(string format, IFormatProvider provider)
        {
            if (format != null && format != "R" && format != "G")
                return ((double)this).ToString(format, provider);
            if (!IsFinite(this) || hi == 0.0)
                return hi.ToString(provider);
            int exponent = (int)Math.Floor(Math.Log10(Math.Abs(hi)));
            // Scale into [1, 10) and take the digits one at a time.
            Quad x = Abs(this);
            Quad ten = new Quad(10.0);
            for (int i = 0; i < Math.Abs(exponent); i++)
                x = exponent > 0 ? x / ten : x * ten;
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < 32 && x.hi != 0.0; i++)
            {
                int d = (int)Math.Floor(x.hi);
                if (d > 9) d = 9;
                if (d < 0) d = 0;
                sb.Append((char)('0' + d));
                if (i == 0) sb.Append(NumberFormatInfo.GetInstance(provider).NumberDecimalSeparator);
                x = (x - new Quad(d)) * ten;
            }
            string s = sb.ToString().TrimEnd('0');
            s = s.TrimEnd(NumberFormatInfo.GetInstance(provider).NumberDecimalSeparator.ToCharArray());
            return (hi < 0 ? "-" : "") + s + (exponent != 0 ? "E" + exponent.ToString(CultureInfo.InvariantCulture) : "");
        }

        public override string ToString() { return ToString("R", CultureInfo.CurrentCulture); }
    }

    namespace Generic
    {
        internal sealed class QuadOperations : RealOperationsBase<Quad>, IIeeeOperations<Quad>
        {
            public override Quad Zero { get { return Quad.Zero; } }
            public override Quad One { get { return Quad.One; } }
            public override Quad MinValue { get { return Quad.MinValue; } }
            public override Quad MaxValue { get { return Quad.MaxValue; } }
            public override Quad Epsilon { get { return Quad.Epsilon; } }
            public override Quad MinPositiveValue { get { return Quad.MinPositiveValue; } }
            public override Quad Pi { get { return Quad.Pi; } }
            public Quad NaN { get { return Quad.NaN; } }
            public Quad PositiveInfinity { get { return Quad.PositiveInfinity; } }
            public Quad NegativeInfinity { get { return Quad.NegativeInfinity; } }
            public bool IsNaN(Quad a) { return Quad.IsNaN(a); }
            public bool IsFinite(Quad a) { return Quad.IsFinite(a); }
            public bool IsPositiveInfinity(Quad a) { return double.IsPositiveInfinity(a.hi); }
            public bool IsNegativeInfinity(Quad a) { return double.IsNegativeInfinity(a.hi); }
            public override Quad Add(Quad a, Quad b) { return a + b; }
            public override Quad Subtract(Quad a, Quad b) { return a - b; }
            public override Quad Multiply(Quad a, Quad b) { return a * b; }
            public override Quad Divide(Quad a, Quad b) { return a / b; }
            public override Quad Negate(Quad a) { return -a; }
            public override int Compare(Quad a, Quad b) { return Quad.Compare(a, b); }
            public override Quad FromDouble(double x) { return x; }
            public override double ToDouble(Quad a) { return (double)a; }
            public override Quad Sqrt(Quad a) { return Quad.Sqrt(a); }
            public override Quad Floor(Quad a) { return Quad.Floor(a); }
            public override Quad Exp(Quad a) { return Quad.Exp(a); }
            public override Quad Log(Quad a) { return Quad.Log(a); }
            public override Quad Sin(Quad a) { return Quad.Sin(a); }
            public override Quad Cos(Quad a) { return Quad.Cos(a); }
            public override Quad Atan2(Quad y, Quad x) { return Quad.Atan2(y, x); }
            public override Quad Pow(Quad a, Quad b) { return Quad.Pow(a, b); }
        }
    }
}
