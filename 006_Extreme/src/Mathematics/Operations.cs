using System;
using System.Collections.Generic;
using Extreme.Mathematics.Generic;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Generic arithmetic on values of type <typeparamref name="T"/>. Each operation is a delegate
    /// bound once, in the static constructor, to the operations structure of the element type.
    /// </summary>
    public static class Operations<T>
    {
        public static readonly T Zero, One, MinusOne, Epsilon, NaN, PositiveInfinity, Pi, MinValue, MaxValue, MinPositiveValue;
        public static readonly bool IsReal;
        /// <summary>The transpose flags that matter for T: conjugation only for complex types.</summary>
        public static readonly TransposeOperation TransposeOperationMask, TransposeMask, SupportedTransposeOperations, AllowedRightTransposeOperations;
        internal static readonly TransposeOperation abz;

        public static readonly Func<T, T, T> Add, Subtract, Multiply, Divide, ConjugateMultiply, Atan2, Hypot, Remainder, Max, Min;
        public static readonly Func<T, T> Abs, Negate, Reciprocal, Conjugate, Sqrt, Exp, Log, Log1PlusX, Sin, Cos, Tan,
            Asin, Acos, Atan, Sinh, Cosh, Tanh, Asinh, Acosh, Atanh, Floor, Ceiling;
        public static readonly Func<T, int, T> PowN, ScaleByPowerOfTwo;
        public static readonly Func<T, bool> IsZero, IsOne, IsNaN, IsFinite;
        public static readonly Func<T, T, bool> EqualTo, NotEqualTo, LessThan, LessThanOrEqual, GreaterThan, GreaterThanOrEqual;
        public static readonly Func<T, T, int> Compare;
        public static readonly Func<T, int> Sign, ToInt32;
        public static readonly Func<int, T> FromInt32;
        public static readonly Func<double, T> FromDouble;

        static Operations()
        {
            object ops = Instance;
            var group = ops as IGroupOperations<T>;
            var ring = ops as IRingOperations<T>;
            var division = ops as IDivisionOperations<T, T>;
            var real = ops as IRealOperations<T>;
            var ieee = ops as IIeeeOperations<T>;
            var complex = ops as IComplexOperations<T>;
            var euclid = ops as IEuclideanRingOperations<T>;
            Func<T, T> noUnary = a => throw NotSupported();
            Func<T, T, T> noBinary = (a, b) => throw NotSupported();

            Compare = group != null ? group.Compare : Comparer<T>.Default.Compare;
            EqualTo = group != null ? group.Equals : EqualityComparer<T>.Default.Equals;
            Add = group != null ? group.Add : noBinary;
            Subtract = group != null ? group.Subtract : noBinary;
            Negate = group != null ? group.Negate : noUnary;
            Abs = group != null ? group.Abs : noUnary;
            if (group != null)
            {
                Zero = group.Zero;
                // Complex and unbounded types have no least or greatest value.
                try { MinValue = group.MinValue; MaxValue = group.MaxValue; }
                catch (NotSupportedException) { }
            }
            Multiply = ring != null ? ring.Multiply : noBinary;
            FromInt32 = ring != null ? ring.FromInt32 : (n => (T)Convert.ChangeType(n, typeof(T)));
            ToInt32 = ring != null ? ring.ToInt32 : (a => Convert.ToInt32(a));
            ScaleByPowerOfTwo = ring != null ? ring.ScaleByPowerOfTwo : ((a, n) => throw NotSupported());
            if (ring != null)
            {
                One = ring.One;
                // Unsigned types have no -1.
                try { MinusOne = ring.Negate(One); }
                catch (NotSupportedException) { }
            }
            Divide = division != null ? division.Divide : euclid != null ? euclid.IntegerDivide : noBinary;
            Reciprocal = division != null ? division.Reciprocal : noUnary;
            Remainder = euclid != null ? euclid.Remainder : noBinary;
            FromDouble = real != null ? real.FromDouble : (x => (T)Convert.ChangeType(x, typeof(T)));
            if (real != null) { Epsilon = real.Epsilon; Pi = real.Pi; MinPositiveValue = real.MinPositiveValue; }
            Sqrt = real != null ? real.Sqrt : noUnary;
            Exp = real != null ? real.Exp : noUnary;
            Log = real != null ? real.Log : noUnary;
            Sin = real != null ? real.Sin : noUnary;
            Cos = real != null ? real.Cos : noUnary;
            Sinh = real != null ? real.Sinh : noUnary;
            Cosh = real != null ? real.Cosh : noUnary;
            Atan2 = real != null ? real.Atan2 : noBinary;
            Floor = real != null ? real.Floor : noUnary;
            Ceiling = real != null ? real.Ceiling : noUnary;
            if (ieee != null) { NaN = ieee.NaN; PositiveInfinity = ieee.PositiveInfinity; }
            IsNaN = ieee != null ? ieee.IsNaN : (a => false);
            IsFinite = ieee != null ? ieee.IsFinite : (a => true);

            IsReal = complex == null;
            Conjugate = complex != null ? complex.Conjugate : (a => a);
            ConjugateMultiply = complex != null ? complex.ConjugateMultiply : Multiply;
            TransposeOperationMask = TransposeMask = SupportedTransposeOperations = AllowedRightTransposeOperations = abz = IsReal ? TransposeOperation.Transpose : TransposeOperation.ConjugateTranspose;

            NotEqualTo = (a, b) => !EqualTo(a, b);
            LessThan = (a, b) => Compare(a, b) < 0;
            LessThanOrEqual = (a, b) => Compare(a, b) <= 0;
            GreaterThan = (a, b) => Compare(a, b) > 0;
            GreaterThanOrEqual = (a, b) => Compare(a, b) >= 0;
            Max = (a, b) => Compare(a, b) >= 0 ? a : b;
            Min = (a, b) => Compare(a, b) <= 0 ? a : b;
            IsZero = a => EqualTo(a, Zero);
            IsOne = a => EqualTo(a, One);
            Sign = a => Math.Sign(Compare(a, Zero));
            PowN = IntegerPower;

            IElementaryFunctions<T> ef = ops as IElementaryFunctions<T>;
            if (ops is IComplexElementaryFunctions<T, double> cd)
                ef = new ComplexFunctions<double>(cd);
            else if (ops is IComplexElementaryFunctions<T, float> cf)
                ef = new ComplexFunctions<float>(cf);
            if (ef != null)
            {
                Tan = ef.Tan; Asin = ef.Asin; Acos = ef.Acos; Atan = ef.Atan;
                Asinh = ef.Asinh; Acosh = ef.Acosh; Atanh = ef.Atanh;
            }
            else if (real != null)
            {
                T one = One, two = FromInt32(2);
                Tan = a => Divide(Sin(a), Cos(a));
                Atan = a => Atan2(a, one);
                Asin = a => Atan2(a, Sqrt(Subtract(one, Multiply(a, a))));
                Acos = a => Atan2(Sqrt(Subtract(one, Multiply(a, a))), a);
                Asinh = a => Log(Add(a, Sqrt(Add(Multiply(a, a), one))));
                Acosh = a => Log(Add(a, Sqrt(Subtract(Multiply(a, a), one))));
                Atanh = a => Divide(Log(Divide(Add(one, a), Subtract(one, a))), two);
            }
            else
                Tan = Asin = Acos = Atan = Asinh = Acosh = Atanh = noUnary;
            Tanh = real != null ? a => Divide(Sinh(a), Cosh(a)) : noUnary;
            Log1PlusX = real != null ? a => Log(Add(One, a)) : noUnary;
            Hypot = real != null ? ScaledHypot : noBinary;

            if (typeof(T) == typeof(double))
            {
                Tan = As(Math.Tan); Asin = As(Math.Asin); Acos = As(Math.Acos); Atan = As(Math.Atan);
                Tanh = As(Math.Tanh); Asinh = As(Elementary.Asinh); Acosh = As(Elementary.Acosh); Atanh = As(Elementary.Atanh);
                Log1PlusX = As(Elementary.Log1PlusX); Hypot = (Func<T, T, T>)(object)(Func<double, double, double>)Elementary.Hypot;
            }
        }

        static Func<T, T> As(Func<double, double> f) => (Func<T, T>)(object)f;

        sealed class ComplexFunctions<U> : IElementaryFunctions<T>
        {
            readonly IComplexElementaryFunctions<T, U> ops;
            public ComplexFunctions(IComplexElementaryFunctions<T, U> ops) { this.ops = ops; }
            public T Tan(T a) { return ops.Tan(a); }
            public T Asin(T a) { return ops.Asin(a); }
            public T Acos(T a) { return ops.Acos(a); }
            public T Atan(T a) { return ops.Atan(a); }
            public T Asinh(T a) { return ops.Asinh(a); }
            public T Acosh(T a) { return ops.Acosh(a); }
            public T Atanh(T a) { return ops.Atanh(a); }
        }

        static Exception NotSupported()
        {
            return new GenericArithmeticException("Generic arithmetic is not supported for " + typeof(T).FullName + ".");
        }

        static T IntegerPower(T value, int exponent)
        {
            if (exponent < 0)
                return Reciprocal(IntegerPower(value, -exponent));
            T result = One;
            while (exponent > 0)
            {
                if ((exponent & 1) != 0)
                    result = Multiply(result, value);
                exponent >>= 1;
                if (exponent > 0)
                    value = Multiply(value, value);
            }
            return result;
        }

        static T ScaledHypot(T a, T b)
        {
            a = Abs(a);
            b = Abs(b);
            if (LessThan(a, b)) { T t = a; a = b; b = t; }
            if (IsZero(a))
                return a;
            T r = Divide(b, a);
            return Multiply(a, Sqrt(Add(One, Multiply(r, r))));
        }

        public static T Pow(T value, T exponent)
        {
            if (Instance is IRealOperations<T> real)
                return real.Pow(value, exponent);
            return PowN(value, ToInt32(exponent));
        }

        public static T Pow(T value, int exponent)
        {
            return PowN(value, exponent);
        }

        internal static readonly object Instance = CreateOperations(typeof(T));

        internal static object CreateOperations(Type type)
        {
            if (type == typeof(double)) return new DoubleOperations();
            if (type == typeof(float)) return new SingleOperations();
            if (type == typeof(decimal)) return new DecimalOperations();
            if (type == typeof(int)) return new Int32Operations();
            if (type == typeof(uint)) return new UInt32Operations();
            if (type == typeof(byte)) return new ByteOperations();
            if (type == typeof(bool)) return new BoolOperations();
            if (type == typeof(Quad)) return new QuadOperations();
            if (type == typeof(BigFloat)) return new BigFloatOperations();
            if (type == typeof(BigRational)) return new BigRationalOperations();
            if (type == typeof(BigInteger)) return new BigIntegerOperations();
            if (type == typeof(Complex<double>)) return new ComplexDoubleOperations();
            if (type == typeof(Complex<float>)) return new ComplexSingleOperations();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Complex<>))
                return Activator.CreateInstance(typeof(ComplexOperations<>).MakeGenericType(type.GetGenericArguments()));
            return null;
        }
    }

    /// <summary>Inverse and further trigonometric functions of an element type that the
    /// generic operation interfaces do not list.</summary>
    internal interface IElementaryFunctions<T>
    {
        T Tan(T a);
        T Asin(T a);
        T Acos(T a);
        T Atan(T a);
        T Asinh(T a);
        T Acosh(T a);
        T Atanh(T a);
    }
}
