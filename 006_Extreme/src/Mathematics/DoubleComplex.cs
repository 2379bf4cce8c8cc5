using System;
using System.Globalization;

namespace Extreme.Mathematics
{
    /// <summary>
    /// A complex number with double-precision real and imaginary parts (the older, non-generic
    /// complex type used by the LinearAlgebra.Complex classes).
    /// </summary>
    [Serializable]
    public struct DoubleComplex : IEquatable<DoubleComplex>, IFormattable
    {
        readonly double re;
        readonly double im;

        public static readonly DoubleComplex Zero = new DoubleComplex(0.0, 0.0);
        public static readonly DoubleComplex One = new DoubleComplex(1.0, 0.0);
        public static readonly DoubleComplex I = new DoubleComplex(0.0, 1.0);
        public static readonly DoubleComplex NaN = new DoubleComplex(double.NaN, double.NaN);

        public DoubleComplex(double real) { re = real; im = 0.0; }
        public DoubleComplex(double real, double imaginary) { re = real; im = imaginary; }

        public double Re { get { return re; } }
        public double Im { get { return im; } }
        public bool IsZero { get { return re == 0.0 && im == 0.0; } }
        public bool IsReal { get { return im == 0.0; } }
        public double Modulus { get { return Elementary.Hypot(re, im); } }
        public double Magnitude { get { return Modulus; } }
        public double ModulusSquared { get { return re * re + im * im; } }
        public double Argument { get { return Math.Atan2(im, re); } }

        public DoubleComplex Conjugate() { return new DoubleComplex(re, -im); }

        public static DoubleComplex Conjugate(DoubleComplex z) { return new DoubleComplex(z.re, -z.im); }
        public static double Abs(DoubleComplex z) { return z.Modulus; }
        public static bool IsNaN(DoubleComplex z) { return double.IsNaN(z.re) || double.IsNaN(z.im); }
        public static DoubleComplex Imaginary(double value) { return new DoubleComplex(0.0, value); }
        public static DoubleComplex FromPolar(double modulus, double argument) { return new DoubleComplex(modulus * Math.Cos(argument), modulus * Math.Sin(argument)); }

        /// <summary>Returns conj(<paramref name="a"/>) * <paramref name="b"/>.</summary>
        public static DoubleComplex ConjugateMultiply(DoubleComplex a, DoubleComplex b)
        {
            return new DoubleComplex(a.re * b.re + a.im * b.im, a.re * b.im - a.im * b.re);
        }

        /// <summary>Returns the real part of a * b; the imaginary part goes to <paramref name="imaginary"/>.</summary>
        public static double MultiplyWithRealPart(DoubleComplex a, DoubleComplex b, out double imaginary)
        {
            imaginary = a.re * b.im + a.im * b.re;
            return a.re * b.re - a.im * b.im;
        }

        /// <summary>Returns the real part of conj(a) * b; the imaginary part goes to <paramref name="imaginary"/>.</summary>
        public static double ConjugateMultiplyWithRealPart(DoubleComplex a, DoubleComplex b, out double imaginary)
        {
            imaginary = a.re * b.im - a.im * b.re;
            return a.re * b.re + a.im * b.im;
        }

        internal static double O(DoubleComplex a, DoubleComplex b, out double imaginary) { return MultiplyWithRealPart(a, b, out imaginary); }
        internal static double V(DoubleComplex a, DoubleComplex b, out double imaginary) { return ConjugateMultiplyWithRealPart(a, b, out imaginary); }

        public static DoubleComplex Exp(DoubleComplex z) { return FromPolar(Math.Exp(z.re), z.im); }
        public static DoubleComplex Log(DoubleComplex z) { return new DoubleComplex(Math.Log(z.Modulus), z.Argument); }
        public static DoubleComplex Sqrt(DoubleComplex z) { return Complex<double>.Sqrt(z); }

        public static DoubleComplex Sin(DoubleComplex z)
        {
            return new DoubleComplex(Math.Sin(z.re) * Math.Cosh(z.im), Math.Cos(z.re) * Math.Sinh(z.im));
        }

        public static implicit operator DoubleComplex(double value) { return new DoubleComplex(value, 0.0); }
        public static implicit operator Complex<double>(DoubleComplex z) { return new Complex<double>(z.re, z.im); }
        public static implicit operator DoubleComplex(Complex<double> z) { return new DoubleComplex(z.Re, z.Im); }

        public static DoubleComplex operator +(DoubleComplex a, DoubleComplex b) { return new DoubleComplex(a.re + b.re, a.im + b.im); }
        public static DoubleComplex operator -(DoubleComplex a, DoubleComplex b) { return new DoubleComplex(a.re - b.re, a.im - b.im); }
        public static DoubleComplex operator -(DoubleComplex a) { return new DoubleComplex(-a.re, -a.im); }
        public static DoubleComplex operator --(DoubleComplex a) { return new DoubleComplex(a.re - 1.0, a.im); }

        public static DoubleComplex operator *(DoubleComplex a, DoubleComplex b)
        {
            return new DoubleComplex(a.re * b.re - a.im * b.im, a.re * b.im + a.im * b.re);
        }

        public static DoubleComplex operator /(DoubleComplex a, DoubleComplex b)
        {
            return (DoubleComplex)Complex<double>.Divide(a, b);
        }

        public static bool operator ==(DoubleComplex a, DoubleComplex b) { return a.re == b.re && a.im == b.im; }
        public static bool operator !=(DoubleComplex a, DoubleComplex b) { return !(a == b); }

        public bool Equals(DoubleComplex other) { return this == other; }
        public override bool Equals(object obj) { return obj is DoubleComplex z && this == z; }
        public override int GetHashCode() { return re.GetHashCode() ^ (im.GetHashCode() * 31); }
        public override string ToString() { return ToString(null, CultureInfo.CurrentCulture); }
        public string ToString(string format, IFormatProvider provider) { return ((Complex<double>)this).ToString(format, provider); }
    }
}
