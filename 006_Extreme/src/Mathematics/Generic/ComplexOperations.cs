using System;

namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Complex arithmetic over any real element type <typeparamref name="T"/> (Quad, BigFloat,
    /// decimal, ...). Complex&lt;double&gt; and Complex&lt;float&gt; have their own operations.
    /// </summary>
    internal sealed class ComplexOperations<T> : IComplexFieldOperations<Complex<T>, T>, IRealOperations<Complex<T>>,
        IElementaryFunctions<Complex<T>>
    {
        static Complex<T> C(T re, T im) { return new Complex<T>(re, im); }
        static T Half { get { return Operations<T>.FromDouble(0.5); } }

        public Complex<T> Zero { get { return Complex<T>.Zero; } }
        public Complex<T> One { get { return Complex<T>.One; } }
        public Complex<T> ImaginaryOne { get { return Complex<T>.I; } }
        public Complex<T> MinValue { get { throw new NotSupportedException(); } }
        public Complex<T> MaxValue { get { throw new NotSupportedException(); } }
        public Complex<T> Epsilon { get { return Operations<T>.Epsilon; } }
        public Complex<T> MinPositiveValue { get { return Operations<T>.Epsilon; } }
        public Complex<T> Pi { get { return Operations<T>.Pi; } }

        public Complex<T> Abs(Complex<T> a) { return Complex<T>.Abs(a); }
        public Complex<T> Add(Complex<T> a, Complex<T> b) { return Complex<T>.Add(a, b); }
        public Complex<T> Subtract(Complex<T> a, Complex<T> b) { return Complex<T>.Subtract(a, b); }
        public Complex<T> Negate(Complex<T> a) { return Complex<T>.Negate(a); }
        public Complex<T> Multiply(Complex<T> a, Complex<T> b) { return Complex<T>.Multiply(a, b); }
        public Complex<T> Divide(Complex<T> a, Complex<T> b) { return Complex<T>.Divide(a, b); }
        public Complex<T> Reciprocal(Complex<T> a) { return Complex<T>.Divide(One, a); }
        public Complex<T> Conjugate(Complex<T> a) { return a.Conjugate(); }
        public Complex<T> ConjugateMultiply(Complex<T> a, Complex<T> b) { return Complex<T>.ConjugateMultiply(a, b); }
        public Complex<T> OneNorm(Complex<T> a) { return Operations<T>.Add(Operations<T>.Abs(a.real), Operations<T>.Abs(a.imaginary)); }
        public T Magnitude(Complex<T> a) { return Complex<T>.Abs(a); }
        public T Phase(Complex<T> a) { return a.Phase; }
        public Complex<T> FromPolar(T magnitude, T phase) { return Complex<T>.FromPolar(magnitude, phase); }
        public Complex<T> Add(Complex<T> a, T b) { return C(Operations<T>.Add(a.real, b), a.imaginary); }
        public Complex<T> Subtract(Complex<T> a, T b) { return C(Operations<T>.Subtract(a.real, b), a.imaginary); }
        public Complex<T> Subtract(T a, Complex<T> b) { return C(Operations<T>.Subtract(a, b.real), Operations<T>.Negate(b.imaginary)); }
        public Complex<T> Multiply(Complex<T> a, T b) { return C(Operations<T>.Multiply(a.real, b), Operations<T>.Multiply(a.imaginary, b)); }
        public Complex<T> Divide(Complex<T> a, T b) { return C(Operations<T>.Divide(a.real, b), Operations<T>.Divide(a.imaginary, b)); }
        public Complex<T> Divide(T a, Complex<T> b) { return Complex<T>.Divide(a, b); }

        /// <summary>Orders by real part, then by imaginary part.</summary>
        public int Compare(Complex<T> a, Complex<T> b)
        {
            int c = Operations<T>.Compare(a.real, b.real);
            return c != 0 ? c : Operations<T>.Compare(a.imaginary, b.imaginary);
        }

        public bool Equals(Complex<T> a, Complex<T> b) { return Complex<T>.Equals(a, b); }
        public int GetHashCode(Complex<T> a) { return a.GetHashCode(); }
        public Complex<T> FromInt32(int value) { return Operations<T>.FromInt32(value); }
        public int ToInt32(Complex<T> value) { return Operations<T>.ToInt32(value.real); }
        public Complex<T> FromDouble(double x) { return Operations<T>.FromDouble(x); }
        public Complex<T> ScaleByPowerOfTwo(Complex<T> a, int e) { return C(Operations<T>.ScaleByPowerOfTwo(a.real, e), Operations<T>.ScaleByPowerOfTwo(a.imaginary, e)); }
        public Complex<T> Floor(Complex<T> a) { return C(Operations<T>.Floor(a.real), Operations<T>.Floor(a.imaginary)); }
        public Complex<T> Ceiling(Complex<T> a) { return C(Operations<T>.Ceiling(a.real), Operations<T>.Ceiling(a.imaginary)); }

        public Complex<T> Round(Complex<T> a, int digits, RoundingMode mode)
        {
            var ops = (IFractionalOperations<T>)Operations<T>.Instance;
            return C(ops.Round(a.real, digits, mode), ops.Round(a.imaginary, digits, mode));
        }

        /// <summary>Principal square root, with a non-negative real part.</summary>
        public Complex<T> Sqrt(Complex<T> a)
        {
            if (a.IsZero)
                return Zero;
            T t = Operations<T>.Sqrt(Operations<T>.Multiply(Half, Operations<T>.Add(Complex<T>.Abs(a), Operations<T>.Abs(a.real))));
            T u = Operations<T>.Divide(Operations<T>.Multiply(Half, Operations<T>.Abs(a.imaginary)), t);
            if (Operations<T>.GreaterThanOrEqual(a.real, Operations<T>.Zero))
                return C(t, Operations<T>.LessThan(a.imaginary, Operations<T>.Zero) ? Operations<T>.Negate(u) : u);
            return C(u, Operations<T>.LessThan(a.imaginary, Operations<T>.Zero) ? Operations<T>.Negate(t) : t);
        }

        public Complex<T> Exp(Complex<T> a) { return Complex<T>.FromPolar(Operations<T>.Exp(a.real), a.imaginary); }
        public Complex<T> Log(Complex<T> a) { return C(Operations<T>.Log(Complex<T>.Abs(a)), a.Phase); }
        public Complex<T> Pow(Complex<T> a, Complex<T> b) { return a.IsZero ? (b.IsZero ? One : Zero) : Exp(Multiply(Log(a), b)); }

        public Complex<T> Sin(Complex<T> a)
        {
            return C(Operations<T>.Multiply(Operations<T>.Sin(a.real), Operations<T>.Cosh(a.imaginary)),
                Operations<T>.Multiply(Operations<T>.Cos(a.real), Operations<T>.Sinh(a.imaginary)));
        }

        public Complex<T> Cos(Complex<T> a)
        {
            return C(Operations<T>.Multiply(Operations<T>.Cos(a.real), Operations<T>.Cosh(a.imaginary)),
                Operations<T>.Negate(Operations<T>.Multiply(Operations<T>.Sin(a.real), Operations<T>.Sinh(a.imaginary))));
        }

        public Complex<T> Sinh(Complex<T> a) { return MultiplyByMinusI(Sin(MultiplyByI(a))); }
        public Complex<T> Cosh(Complex<T> a) { return Cos(MultiplyByI(a)); }
        public Complex<T> Tan(Complex<T> a) { return Divide(Sin(a), Cos(a)); }
        public Complex<T> Atan2(Complex<T> y, Complex<T> x) { return Atan(Divide(y, x)); }

        static Complex<T> MultiplyByI(Complex<T> a) { return C(Operations<T>.Negate(a.imaginary), a.real); }
        static Complex<T> MultiplyByMinusI(Complex<T> a) { return C(a.imaginary, Operations<T>.Negate(a.real)); }

        /// <summary>asin z = -i log(iz + sqrt(1 - z²)).</summary>
        public Complex<T> Asin(Complex<T> z) { return MultiplyByMinusI(Log(Add(MultiplyByI(z), Sqrt(Subtract(One, Multiply(z, z)))))); }
        public Complex<T> Acos(Complex<T> z) { return Subtract(Operations<T>.Multiply(Half, Operations<T>.Pi), Asin(z)); }

        /// <summary>atan z = (i/2) log((i + z)/(i - z)).</summary>
        public Complex<T> Atan(Complex<T> z)
        {
            Complex<T> l = Log(Divide(Add(ImaginaryOne, z), Subtract(ImaginaryOne, z)));
            return Multiply(MultiplyByI(l), Half);
        }

        public Complex<T> Asinh(Complex<T> z) { return MultiplyByMinusI(Asin(MultiplyByI(z))); }
        public Complex<T> Acosh(Complex<T> z) { return Log(Add(z, Multiply(Sqrt(Add(z, One)), Sqrt(Subtract(z, One))))); }
        public Complex<T> Atanh(Complex<T> z) { return MultiplyByMinusI(Atan(MultiplyByI(z))); }
    }
}
