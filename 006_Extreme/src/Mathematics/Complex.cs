using System;
using System.Globalization;

namespace Extreme.Mathematics
{
    /// <summary>
    /// A complex number whose real and imaginary parts are of type <typeparamref name="T"/>.
    /// The arithmetic on the parts goes through <see cref="Operations{T}"/>.
    /// </summary>
    [Serializable]
    public struct Complex<T> : IEquatable<Complex<T>>, IFormattable
    {
        internal T real;
        internal T imaginary;

        public static readonly Complex<T> Zero = new Complex<T>(Operations<T>.Zero, Operations<T>.Zero);
        public static readonly Complex<T> One = new Complex<T>(Operations<T>.One, Operations<T>.Zero);
        public static readonly Complex<T> I = new Complex<T>(Operations<T>.Zero, Operations<T>.One);
        public static readonly Complex<T> NaN = new Complex<T>(Operations<T>.NaN, Operations<T>.NaN);
        public static readonly Complex<T> Infinity = new Complex<T>(Operations<T>.PositiveInfinity, Operations<T>.PositiveInfinity);

        public Complex(T real)
        {
            this.real = real;
            this.imaginary = Operations<T>.Zero;
        }

        public Complex(T real, T imaginary)
        {
            this.real = real;
            this.imaginary = imaginary;
        }

        public T Re { get { return real; } }
        public T Im { get { return imaginary; } }

        public bool IsReal { get { return Operations<T>.IsZero(imaginary); } }
        public bool IsZero { get { return Operations<T>.IsZero(real) && Operations<T>.IsZero(imaginary); } }

        /// <summary>The modulus |z|.</summary>
        public T Magnitude { get { return Abs(this); } }
        public T Modulus { get { return Abs(this); } }
        public T MagnitudeSquared { get { return Operations<T>.Add(Operations<T>.Multiply(real, real), Operations<T>.Multiply(imaginary, imaginary)); } }
        public T ModulusSquared { get { return MagnitudeSquared; } }
        /// <summary>The argument of z in (-π, π].</summary>
        public T Phase { get { return Operations<T>.Atan2(imaginary, real); } }
        public T Argument { get { return Phase; } }

        /// <summary>|Re| + |Im|.</summary>
        public T Norm1() { return Operations<T>.Add(Operations<T>.Abs(real), Operations<T>.Abs(imaginary)); }

        public Complex<T> Conjugate() { return new Complex<T>(real, Operations<T>.Negate(imaginary)); }

        public Complex<float> ToComplexSingle()
        {
            return new Complex<float>(System.Convert.ToSingle(real, CultureInfo.InvariantCulture), System.Convert.ToSingle(imaginary, CultureInfo.InvariantCulture));
        }

        #region Static arithmetic

        public static Complex<T> Conjugate(Complex<T> z) { return z.Conjugate(); }

        /// <summary>Returns the modulus of <paramref name="z"/>, scaled to avoid overflow.</summary>
        public static T Abs(Complex<T> z)
        {
            return Operations<T>.Hypot(z.real, z.imaginary);
        }

        public static Complex<T> Add(Complex<T> a, Complex<T> b)
        {
            return new Complex<T>(Operations<T>.Add(a.real, b.real), Operations<T>.Add(a.imaginary, b.imaginary));
        }

        public static Complex<T> Subtract(Complex<T> a, Complex<T> b)
        {
            return new Complex<T>(Operations<T>.Subtract(a.real, b.real), Operations<T>.Subtract(a.imaginary, b.imaginary));
        }

        public static Complex<T> Negate(Complex<T> a)
        {
            return new Complex<T>(Operations<T>.Negate(a.real), Operations<T>.Negate(a.imaginary));
        }

        public static Complex<T> Multiply(Complex<T> a, Complex<T> b)
        {
            T im;
            T re = MultiplyRealParts(a, b, out im);
            return new Complex<T>(re, im);
        }

        /// <summary>Returns conj(<paramref name="a"/>) * <paramref name="b"/>.</summary>
        public static Complex<T> ConjugateMultiply(Complex<T> a, Complex<T> b)
        {
            T im;
            T re = ConjugateMultiplyRealParts(a, b, out im);
            return new Complex<T>(re, im);
        }

        /// <summary>Returns the real part of a * b; the imaginary part goes to <paramref name="imaginary"/>.</summary>
        public static T MultiplyRealParts(Complex<T> a, Complex<T> b, out T imaginary)
        {
            imaginary = Operations<T>.Add(Operations<T>.Multiply(a.real, b.imaginary), Operations<T>.Multiply(a.imaginary, b.real));
            return Operations<T>.Subtract(Operations<T>.Multiply(a.real, b.real), Operations<T>.Multiply(a.imaginary, b.imaginary));
        }

        /// <summary>Returns the real part of conj(a) * b; the imaginary part goes to <paramref name="imaginary"/>.</summary>
        public static T ConjugateMultiplyRealParts(Complex<T> a, Complex<T> b, out T imaginary)
        {
            imaginary = Operations<T>.Subtract(Operations<T>.Multiply(a.real, b.imaginary), Operations<T>.Multiply(a.imaginary, b.real));
            return Operations<T>.Add(Operations<T>.Multiply(a.real, b.real), Operations<T>.Multiply(a.imaginary, b.imaginary));
        }

        /// <summary>Returns the real part of a * b; the imaginary part goes to <paramref name="imaginary"/>.</summary>
        public static T Multiply(Complex<T> a, Complex<T> b, out T imaginary) { return MultiplyRealParts(a, b, out imaginary); }

        /// <summary>Returns the real part of conj(a) * b; the imaginary part goes to <paramref name="imaginary"/>.</summary>
        public static T ConjugateMultiply(Complex<T> a, Complex<T> b, out T imaginary) { return ConjugateMultiplyRealParts(a, b, out imaginary); }

        // The managed FFT's backward passes call Z(twiddle, value): conj(twiddle) * value.
        internal static T Z(Complex<T> a, Complex<T> b, out T imaginary) { return ConjugateMultiplyRealParts(a, b, out imaginary); }
        internal static T V(Complex<T> a, Complex<T> b, out T imaginary) { return MultiplyRealParts(a, b, out imaginary); }
        internal static T AB(Complex<T> a, Complex<T> b, out T imaginary) { return ConjugateMultiplyRealParts(a, b, out imaginary); }

        /// <summary>Divides with Smith's algorithm, which scales by the larger part of the divisor.</summary>
        public static Complex<T> Divide(Complex<T> a, Complex<T> b)
        {
            if (Operations<T>.GreaterThanOrEqual(Operations<T>.Abs(b.real), Operations<T>.Abs(b.imaginary)))
            {
                if (Operations<T>.IsZero(b.real))
                {
                    // Division by zero: NaN for 0/0 and infinity otherwise, where T has them.
                    if (!Operations<T>.IsNaN(Operations<T>.NaN))
                        throw new DivideByZeroException();
                    return a.IsZero ? NaN : Infinity;
                }
                T r = Operations<T>.Divide(b.imaginary, b.real);
                T d = Operations<T>.Add(b.real, Operations<T>.Multiply(r, b.imaginary));
                return new Complex<T>(
                    Operations<T>.Divide(Operations<T>.Add(a.real, Operations<T>.Multiply(a.imaginary, r)), d),
                    Operations<T>.Divide(Operations<T>.Subtract(a.imaginary, Operations<T>.Multiply(a.real, r)), d));
            }
            else
            {
                T r = Operations<T>.Divide(b.real, b.imaginary);
                T d = Operations<T>.Add(b.imaginary, Operations<T>.Multiply(r, b.real));
                return new Complex<T>(
                    Operations<T>.Divide(Operations<T>.Add(Operations<T>.Multiply(a.real, r), a.imaginary), d),
                    Operations<T>.Divide(Operations<T>.Subtract(Operations<T>.Multiply(a.imaginary, r), a.real), d));
            }
        }

        public static bool Equals(Complex<T> a, Complex<T> b)
        {
            return Operations<T>.EqualTo(a.real, b.real) && Operations<T>.EqualTo(a.imaginary, b.imaginary);
        }

        /// <summary>Returns cos(angle) + i sin(angle).</summary>
        public static Complex<T> ExpI(T angle)
        {
            return new Complex<T>(Operations<T>.Cos(angle), Operations<T>.Sin(angle));
        }

        public static Complex<T> FromPolar(T modulus, T argument)
        {
            return new Complex<T>(Operations<T>.Multiply(modulus, Operations<T>.Cos(argument)), Operations<T>.Multiply(modulus, Operations<T>.Sin(argument)));
        }

        public static Complex<T> Pow(Complex<T> z, int exponent) { return Operations<Complex<T>>.PowN(z, exponent); }
        public static Complex<T> Pow(Complex<T> z, Complex<T> exponent) { return Operations<Complex<T>>.Pow(z, exponent); }
        public static Complex<T> Sqrt(Complex<T> z) { return Operations<Complex<T>>.Sqrt(z); }
        public static Complex<T> Exp(Complex<T> z) { return Operations<Complex<T>>.Exp(z); }
        public static Complex<T> Log(Complex<T> z) { return Operations<Complex<T>>.Log(z); }
        public static Complex<T> Sin(Complex<T> z) { return Operations<Complex<T>>.Sin(z); }
        public static Complex<T> Cos(Complex<T> z) { return Operations<Complex<T>>.Cos(z); }
        public static Complex<T> Tan(Complex<T> z) { return Operations<Complex<T>>.Tan(z); }
        public static Complex<T> Asin(Complex<T> z) { return Operations<Complex<T>>.Asin(z); }
        public static Complex<T> Acos(Complex<T> z) { return Operations<Complex<T>>.Acos(z); }
        public static Complex<T> Atan(Complex<T> z) { return Operations<Complex<T>>.Atan(z); }

        #endregion

        #region Operators

        public static implicit operator Complex<T>(T value) { return new Complex<T>(value); }
        /// <summary>The real part; the imaginary part is dropped.</summary>
        public static explicit operator T(Complex<T> value) { return value.real; }

        public static Complex<T> operator +(Complex<T> a, Complex<T> b) { return Add(a, b); }
        public static Complex<T> operator -(Complex<T> a, Complex<T> b) { return Subtract(a, b); }
        public static Complex<T> operator -(Complex<T> a) { return Negate(a); }
        public static Complex<T> operator *(Complex<T> a, Complex<T> b) { return Multiply(a, b); }
        public static Complex<T> operator /(Complex<T> a, Complex<T> b) { return Divide(a, b); }
        public static bool operator ==(Complex<T> a, Complex<T> b) { return Equals(a, b); }
        public static bool operator !=(Complex<T> a, Complex<T> b) { return !Equals(a, b); }

        #endregion

        public bool Equals(Complex<T> other) { return Equals(this, other); }
        public override bool Equals(object obj) { return obj is Complex<T> && Equals(this, (Complex<T>)obj); }
        public override int GetHashCode() { return (real == null ? 0 : real.GetHashCode()) ^ (imaginary == null ? 0 : imaginary.GetHashCode() * 31); }

        public override string ToString() { return ToString(null, null); }

        public string ToString(string format, IFormatProvider provider)
        {
            bool negative = Operations<T>.LessThan(imaginary, Operations<T>.Zero);
            return Format(real, format, provider) + (negative ? " - " : " + ")
                + Format(negative ? Operations<T>.Negate(imaginary) : imaginary, format, provider) + "i";
        }

        static string Format(T value, string format, IFormatProvider provider)
        {
            return value is IFormattable f ? f.ToString(format, provider) : System.Convert.ToString(value, provider);
        }
    }
}
