using System;

namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Real arithmetic built on a few primitives of the element type. Exp, Log, Sin, Cos and Atan2
    /// go through <see cref="double"/> unless a type overrides them; Sqrt refines the double
    /// estimate with Newton steps so that it keeps the full precision of the type.
    /// </summary>
    internal abstract class RealOperationsBase<T> : IRealOperations<T>, IElementaryFunctions<T>
    {
        public abstract T Zero { get; }
        public abstract T One { get; }
        public abstract T MinValue { get; }
        public abstract T MaxValue { get; }
        public abstract T Epsilon { get; }
        public abstract T MinPositiveValue { get; }
        public abstract T Add(T a, T b);
        public abstract T Subtract(T a, T b);
        public abstract T Multiply(T a, T b);
        public abstract T Divide(T a, T b);
        public abstract T Negate(T a);
        public abstract int Compare(T a, T b);
        public abstract T FromDouble(double x);
        public abstract double ToDouble(T a);

        public virtual T Pi { get { return FromDouble(Math.PI); } }
        public virtual T Abs(T a) { return Compare(a, Zero) < 0 ? Negate(a) : a; }
        public virtual T Reciprocal(T a) { return Divide(One, a); }
        public bool Equals(T a, T b) { return Compare(a, b) == 0; }
        public int GetHashCode(T a) { return a == null ? 0 : a.GetHashCode(); }
        public virtual T FromInt32(int value) { return FromDouble(value); }
        public virtual int ToInt32(T value) { return checked((int)ToDouble(value)); }

        public virtual T ScaleByPowerOfTwo(T value, int exponent)
        {
            T factor = FromDouble(exponent < 0 ? 0.5 : 2.0);
            T big = FromDouble(exponent < 0 ? 1.0 / 4294967296.0 : 4294967296.0);
            int n = Math.Abs(exponent);
            for (; n >= 32; n -= 32)
                value = Multiply(value, big);
            for (; n > 0; n--)
                value = Multiply(value, factor);
            return value;
        }

        public virtual T Floor(T a)
        {
            T f = FromDouble(Math.Floor(ToDouble(a)));
            // The double estimate may be one off for values with more digits than a double holds.
            if (Compare(f, a) > 0) f = Subtract(f, One);
            else if (Compare(Add(f, One), a) <= 0) f = Add(f, One);
            return f;
        }

        public virtual T Ceiling(T a) { return Negate(Floor(Negate(a))); }

        public virtual T Round(T a, int digits, RoundingMode roundingMode)
        {
            T scale = One, ten = FromInt32(10);
            for (int i = 0; i < Math.Abs(digits); i++)
                scale = Multiply(scale, ten);
            T x = digits >= 0 ? Multiply(a, scale) : Divide(a, scale);
            T r;
            switch (roundingMode)
            {
                case RoundingMode.TowardsPositiveInfinity: r = Ceiling(x); break;
                case RoundingMode.TowardsNegativeInfinity: r = Floor(x); break;
                case RoundingMode.TowardsZero: r = Compare(x, Zero) < 0 ? Ceiling(x) : Floor(x); break;
                default: r = Floor(Add(x, FromDouble(0.5))); break;
            }
            return digits >= 0 ? Divide(r, scale) : Multiply(r, scale);
        }

        public virtual T Sqrt(T a)
        {
            if (Compare(a, Zero) <= 0)
                return Compare(a, Zero) == 0 ? Zero : FromDouble(Math.Sqrt(ToDouble(a)));
            T x = FromDouble(Math.Sqrt(ToDouble(a)));
            if (Compare(x, Zero) == 0)
                x = a;
            T half = FromDouble(0.5);
            for (int i = 0; i < 4; i++)
                x = Multiply(half, Add(x, Divide(a, x)));
            return x;
        }

        public virtual T Exp(T a) { return FromDouble(Math.Exp(ToDouble(a))); }
        public virtual T Log(T a) { return FromDouble(Math.Log(ToDouble(a))); }
        public virtual T Sin(T a) { return FromDouble(Math.Sin(ToDouble(a))); }
        public virtual T Cos(T a) { return FromDouble(Math.Cos(ToDouble(a))); }
        public virtual T Tan(T a) { return Divide(Sin(a), Cos(a)); }
        public virtual T Atan(T a) { return Atan2(a, One); }
        public virtual T Asin(T a) { return Atan2(a, Sqrt(Subtract(One, Multiply(a, a)))); }
        public virtual T Acos(T a) { return Atan2(Sqrt(Subtract(One, Multiply(a, a))), a); }
        public virtual T Atan2(T y, T x) { return FromDouble(Math.Atan2(ToDouble(y), ToDouble(x))); }
        public virtual T Sinh(T a) { T e = Exp(a); return Divide(Subtract(e, Reciprocal(e)), FromInt32(2)); }
        public virtual T Cosh(T a) { T e = Exp(a); return Divide(Add(e, Reciprocal(e)), FromInt32(2)); }
        public virtual T Asinh(T a) { return Log(Add(a, Sqrt(Add(Multiply(a, a), One)))); }
        public virtual T Acosh(T a) { return Log(Add(a, Sqrt(Subtract(Multiply(a, a), One)))); }
        public virtual T Atanh(T a) { return Divide(Log(Divide(Add(One, a), Subtract(One, a))), FromInt32(2)); }
        public virtual T Pow(T a, T b) { return FromDouble(Math.Pow(ToDouble(a), ToDouble(b))); }
    }

    internal sealed class SingleOperations : RealOperationsBase<float>, IIeeeOperations<float>
    {
        public override float Zero { get { return 0f; } }
        public override float One { get { return 1f; } }
        public override float MinValue { get { return float.MinValue; } }
        public override float MaxValue { get { return float.MaxValue; } }
        public override float Epsilon { get { return 1.1920929E-07f; } }
        public override float MinPositiveValue { get { return float.Epsilon; } }
        public float NaN { get { return float.NaN; } }
        public float PositiveInfinity { get { return float.PositiveInfinity; } }
        public float NegativeInfinity { get { return float.NegativeInfinity; } }
        public bool IsNaN(float a) { return float.IsNaN(a); }
        public bool IsFinite(float a) { return !float.IsNaN(a) && !float.IsInfinity(a); }
        public bool IsPositiveInfinity(float a) { return float.IsPositiveInfinity(a); }
        public bool IsNegativeInfinity(float a) { return float.IsNegativeInfinity(a); }
        public override float Add(float a, float b) { return a + b; }
        public override float Subtract(float a, float b) { return a - b; }
        public override float Multiply(float a, float b) { return a * b; }
        public override float Divide(float a, float b) { return a / b; }
        public override float Negate(float a) { return -a; }
        public override float Abs(float a) { return Math.Abs(a); }
        public override int Compare(float a, float b) { return a.CompareTo(b); }
        public override float FromDouble(double x) { return (float)x; }
        public override double ToDouble(float a) { return a; }
        public override float FromInt32(int value) { return value; }
        public override int ToInt32(float value) { return (int)value; }
        public override float Floor(float a) { return (float)Math.Floor(a); }
        public override float Sqrt(float a) { return (float)Math.Sqrt(a); }
        public override float Tan(float a) { return (float)Math.Tan(a); }
        public override float Asin(float a) { return (float)Math.Asin(a); }
        public override float Acos(float a) { return (float)Math.Acos(a); }
        public override float Atan(float a) { return (float)Math.Atan(a); }
        public override float Sinh(float a) { return (float)Math.Sinh(a); }
        public override float Cosh(float a) { return (float)Math.Cosh(a); }
    }

    internal sealed class DecimalOperations : RealOperationsBase<decimal>
    {
        public override decimal Zero { get { return 0m; } }
        public override decimal One { get { return 1m; } }
        public override decimal MinValue { get { return decimal.MinValue; } }
        public override decimal MaxValue { get { return decimal.MaxValue; } }
        public override decimal Epsilon { get { return 1e-28m; } }
        public override decimal MinPositiveValue { get { return 1e-28m; } }
        public override decimal Pi { get { return 3.1415926535897932384626433833m; } }
        public override decimal Add(decimal a, decimal b) { return a + b; }
        public override decimal Subtract(decimal a, decimal b) { return a - b; }
        public override decimal Multiply(decimal a, decimal b) { return a * b; }
        public override decimal Divide(decimal a, decimal b) { return a / b; }
        public override decimal Negate(decimal a) { return -a; }
        public override decimal Abs(decimal a) { return Math.Abs(a); }
        public override int Compare(decimal a, decimal b) { return a.CompareTo(b); }
        public override decimal FromDouble(double x) { return (decimal)x; }
        public override double ToDouble(decimal a) { return (double)a; }
        public override decimal FromInt32(int value) { return value; }
        public override int ToInt32(decimal value) { return (int)value; }
        public override decimal Floor(decimal a) { return Math.Floor(a); }
    }
}
