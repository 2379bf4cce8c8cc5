using System;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// A real number of the element type <typeparamref name="T"/> with the arithmetic operators, so that the generic
    /// LAPACK ports (any real type: double, Quad, BigFloat, BigRational...) read like the double-precision routines
    /// they follow; every operation goes through <see cref="Operations{T}"/>, so the precision is the type's own.
    /// </summary>
    internal readonly struct Real<T> : IEquatable<Real<T>>
    {
        public readonly T Value;

        public Real(T value) { Value = value; }

        public static implicit operator Real<T>(T value) { return new Real<T>(value); }
        public static implicit operator T(Real<T> value) { return value.Value; }
        public static implicit operator Real<T>(double value) { return new Real<T>(Operations<T>.FromDouble(value)); }

        public static Real<T> operator +(Real<T> a, Real<T> b) { return Operations<T>.Add(a.Value, b.Value); }
        public static Real<T> operator -(Real<T> a, Real<T> b) { return Operations<T>.Subtract(a.Value, b.Value); }
        public static Real<T> operator *(Real<T> a, Real<T> b) { return Operations<T>.Multiply(a.Value, b.Value); }
        public static Real<T> operator /(Real<T> a, Real<T> b) { return Operations<T>.Divide(a.Value, b.Value); }
        public static Real<T> operator -(Real<T> a) { return Operations<T>.Negate(a.Value); }

        public static bool operator <(Real<T> a, Real<T> b) { return Operations<T>.LessThan(a.Value, b.Value); }
        public static bool operator >(Real<T> a, Real<T> b) { return Operations<T>.GreaterThan(a.Value, b.Value); }
        public static bool operator <=(Real<T> a, Real<T> b) { return Operations<T>.LessThanOrEqual(a.Value, b.Value); }
        public static bool operator >=(Real<T> a, Real<T> b) { return Operations<T>.GreaterThanOrEqual(a.Value, b.Value); }
        public static bool operator ==(Real<T> a, Real<T> b) { return Operations<T>.EqualTo(a.Value, b.Value); }
        public static bool operator !=(Real<T> a, Real<T> b) { return !Operations<T>.EqualTo(a.Value, b.Value); }

        public static Real<T> Zero { get { return Operations<T>.Zero; } }
        public static Real<T> One { get { return Operations<T>.One; } }

        public static Real<T> Abs(Real<T> a) { return Operations<T>.Abs(a.Value); }
        public static Real<T> Sqrt(Real<T> a) { return Operations<T>.Sqrt(a.Value); }
        public static Real<T> Max(Real<T> a, Real<T> b) { return a >= b ? a : b; }
        public static Real<T> Min(Real<T> a, Real<T> b) { return a <= b ? a : b; }
        /// <summary>Fortran's SIGN: |a| with the sign of b.</summary>
        public static Real<T> Sign(Real<T> a, Real<T> b) { return b >= Zero ? Abs(a) : -Abs(a); }
        public static Real<T> FromInt(int value) { return Operations<T>.FromInt32(value); }

        public bool IsZero { get { return Operations<T>.IsZero(Value); } }
        public int ToInt32() { return Operations<T>.ToInt32(Value); }

        public bool Equals(Real<T> other) { return this == other; }
        public override bool Equals(object obj) { return obj is Real<T> other && this == other; }
        public override int GetHashCode() { return Value == null ? 0 : Value.GetHashCode(); }
        public override string ToString() { return Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture); }
    }
}
