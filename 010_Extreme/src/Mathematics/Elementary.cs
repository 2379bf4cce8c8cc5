using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Expr = System.Linq.Expressions.Expression;
using ExprType = System.Linq.Expressions.ExpressionType;

namespace Extreme.Mathematics {
    /// <summary>
    /// Provides static access to elementary mathematical functions.
    /// </summary>
    public static partial class Elementary {
        /// <summary>
        /// Gets the symbolic derivative LINQ expression for the specified parameter of
        /// the specified method, if it exists.
        /// </summary>
        /// <param name="method">
        /// Method information of the method whose symbolic derivative should be retrieved.
        /// </param>
        /// <param name="position">
        /// The zero-based position of the parameter with respect to which the
        /// derivative is taken.
        /// </param>
        /// <returns>
        /// The symbolic derivative, or <see langword="null"/>, if no symbolic
        /// derivative is defined.
        /// </returns>
        public static System.Linq.Expressions.LambdaExpression GetSymbolicDerivative(MethodInfo method, int position) {
            // Stays null when the position is outside the table or the method has no entry, so
            // callers must handle a null result.
            System.Linq.Expressions.LambdaExpression result = null;
            // The array index is the zero-based parameter position. Three slots cover the widest
            // entry, Clip, which has three parameters.
            if (position >= 0 && position < DerivativeFunctions.Length) {
                DerivativeFunctions[position].TryGetValue(method, out result);
            }
            return result;
        }

        private static Dictionary<MethodInfo, System.Linq.Expressions.LambdaExpression>[] derivativeFunctions;
        private static bool checkLicense = License.IsValid();

        internal static Dictionary<MethodInfo, System.Linq.Expressions.LambdaExpression>[] DerivativeFunctions {
            get {
                // The table is built on first access and stored in the field, so later reads
                // return the same dictionaries.
                return derivativeFunctions ?? CreateDerivativeFunctions();
            }
        }

        /// <summary>
        /// Builds one dictionary per parameter position. Each maps a method to a lambda for the
        /// partial derivative with respect to that parameter.
        /// </summary>
        private static Dictionary<MethodInfo, System.Linq.Expressions.LambdaExpression>[] CreateDerivativeFunctions() {
            Type realReal = typeof(double);
            Type realRealReal = typeof(double), realReal2 = typeof(double);
            // A lambda takes the same parameters as the function it differentiates, even when the
            // body ignores some of them. This lets it be invoked with the original argument list.
            System.Linq.Expressions.ParameterExpression
                x = System.Linq.Expressions.Expression.Parameter(realReal, "x"),
                y = System.Linq.Expressions.Expression.Parameter(realReal, "y"),
                z = System.Linq.Expressions.Expression.Parameter(realReal, "z"),
                n = System.Linq.Expressions.Expression.Parameter(typeof(int), "n");
            MethodInfo
                sin = typeof(Elementary).GetMethod("Sin"),
                cos = typeof(Elementary).GetMethod("Cos"),
                tan = typeof(Elementary).GetMethod("Tan"),
                sinpi = typeof(Elementary).GetMethod("SinPi"),
                cospi = typeof(Elementary).GetMethod("CosPi"),
                tanpi = typeof(Elementary).GetMethod("TanPi"),
                asinh = typeof(Elementary).GetMethod("Asinh"),
                acosh = typeof(Elementary).GetMethod("Acosh"),
                atanh = typeof(Elementary).GetMethod("Atanh"),
                asech = typeof(Elementary).GetMethod("Asech"),
                acsch = typeof(Elementary).GetMethod("Acsch"),
                acoth = typeof(Elementary).GetMethod("Acoth"),
                lambertW = typeof(Elementary).GetMethod("LambertW"),
                expMinus1 = typeof(Elementary).GetMethod("ExpMinus1"),
                log1pX = typeof(Elementary).GetMethod("Log1PlusX"),
                sqrt1pxm1 = typeof(Elementary).GetMethod("Sqrt1pxm1"),
                sinc = typeof(Elementary).GetMethod("Sinc"),
                hypot = typeof(Elementary).GetMethod("Hypot"),
                pow_int = typeof(Elementary).GetMethod("Pow"),
                clip = typeof(Elementary).GetMethod("Clip"),
                step = typeof(Elementary).GetMethod("Step", new Type[] { realReal }),
                step_assym = typeof(Elementary).GetMethod("Step", new Type[] { realRealReal, realReal2 }),
                sqrt = typeof(Math).GetMethod("Sqrt"),
                exp = typeof(Math).GetMethod("Exp"),
                max = typeof(Math).GetMethod("Max", new Type[] { realRealReal, realReal2 }),
                min = typeof(Math).GetMethod("Min", new Type[] { realRealReal, realReal2 });
            // These constants are shared by every lambda below. Expression nodes are immutable, so
            // one node can appear in many trees.
            var zero = System.Linq.Expressions.Expression.Constant(0.0);
            var one = System.Linq.Expressions.Expression.Constant(1.0, typeof(double));
            var oneInt = System.Linq.Expressions.Expression.Constant(1);
            var two = System.Linq.Expressions.Expression.Constant(2.0, typeof(double));
            var twoInt = System.Linq.Expressions.Expression.Constant(2);
            var minusOne = System.Linq.Expressions.Expression.Constant(-1.0, typeof(double));
            var pi = System.Linq.Expressions.Expression.Constant(Math.PI, typeof(double));

            // Initialize the derivatives of the elementary functions with respsect to
            // their parameters.
            derivativeFunctions = new Dictionary<MethodInfo, System.Linq.Expressions.LambdaExpression>[3];
            var sderDict1 = new Dictionary<MethodInfo, System.Linq.Expressions.LambdaExpression>();
            var sderDict2 = new Dictionary<MethodInfo, System.Linq.Expressions.LambdaExpression>();
            var sderDict3 = new Dictionary<MethodInfo, System.Linq.Expressions.LambdaExpression>();
            derivativeFunctions[0] = sderDict1;
            derivativeFunctions[1] = sderDict2;
            derivativeFunctions[2] = sderDict3;
            // Each Add throws on a duplicate key, so a method may appear at most once per
            // position.
            sderDict1.Add(sin, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Call(cos, x), x));
            sderDict1.Add(cos, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Negate(System.Linq.Expressions.Expression.Call(sin, x)), x));
            sderDict1.Add(tan, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Divide(one, System.Linq.Expressions.Expression.Power(System.Linq.Expressions.Expression.Call(cos, x), two)), x));
            sderDict1.Add(sinpi, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Multiply(pi, System.Linq.Expressions.Expression.Call(cospi, x)), x));
            sderDict1.Add(cospi, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Multiply(System.Linq.Expressions.Expression.Negate(pi), System.Linq.Expressions.Expression.Call(sinpi, x)), x));
            sderDict1.Add(tanpi, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Divide(pi, System.Linq.Expressions.Expression.Power(System.Linq.Expressions.Expression.Call(cospi, x), two)), x));
            sderDict1.Add(asinh, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Divide(one, System.Linq.Expressions.Expression.Call(sqrt, System.Linq.Expressions.Expression.Add(one, System.Linq.Expressions.Expression.Power(x, two)))), x));
            sderDict1.Add(acosh, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Divide(one, System.Linq.Expressions.Expression.Call(sqrt, System.Linq.Expressions.Expression.Subtract(System.Linq.Expressions.Expression.Power(x, two), one))), x));
            sderDict1.Add(atanh, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Divide(one, System.Linq.Expressions.Expression.Subtract(one, System.Linq.Expressions.Expression.Multiply(x, x))), x));
            sderDict1.Add(asech, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Divide(minusOne, System.Linq.Expressions.Expression.Multiply(x, System.Linq.Expressions.Expression.Call(sqrt, System.Linq.Expressions.Expression.Subtract(one, System.Linq.Expressions.Expression.Power(x, two))))), x));
            sderDict1.Add(acsch, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Divide(minusOne, System.Linq.Expressions.Expression.Multiply(x, System.Linq.Expressions.Expression.Call(sqrt, System.Linq.Expressions.Expression.Add(System.Linq.Expressions.Expression.Power(x, two), one)))), x));
            sderDict1.Add(acoth, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Divide(one, System.Linq.Expressions.Expression.Subtract(one, System.Linq.Expressions.Expression.Multiply(x, x))), x));
            sderDict1.Add(expMinus1, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Call(exp, x), x));
            sderDict1.Add(log1pX, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Divide(one, System.Linq.Expressions.Expression.Add(one, x)), x));
            sderDict1.Add(sqrt1pxm1, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Divide(System.Linq.Expressions.Expression.Constant(0.5), System.Linq.Expressions.Expression.Call(sqrt, System.Linq.Expressions.Expression.Add(one, x))), x));
            // Partial derivative of sqrt(x^2 + y^2) with respect to x is x / hypot(x, y). For (3,
            // 4) this gives 3/5 = 0.6.
            sderDict1.Add(hypot, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Divide(x, System.Linq.Expressions.Expression.Call(hypot, x, y)), x, y));
            // Uses the identity W'(x) = W / (x(1 + W)), which is written here as W / (x*W + x). At
            // x = e, W = 1, so the value is 1/(2e) ≈ 0.184.
            sderDict1.Add(lambertW, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Divide(System.Linq.Expressions.Expression.Call(lambertW, x), System.Linq.Expressions.Expression.Add(System.Linq.Expressions.Expression.Multiply(x, System.Linq.Expressions.Expression.Call(lambertW, x)), x)), x));
            sderDict1.Add(sinc, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Divide(System.Linq.Expressions.Expression.Subtract(System.Linq.Expressions.Expression.Multiply(System.Linq.Expressions.Expression.Multiply(pi, x), System.Linq.Expressions.Expression.Call(cospi, x)), System.Linq.Expressions.Expression.Call(sinpi, x)), System.Linq.Expressions.Expression.Multiply(pi, System.Linq.Expressions.Expression.Power(x, two))), x));
            // The derivative with respect to x is n * x^(n-1). The int n is converted to double so
            // the Multiply node has two operands of the same type.
            sderDict1.Add(pow_int, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Multiply(System.Linq.Expressions.Expression.Convert(n, typeof(double)), System.Linq.Expressions.Expression.Call(pow_int, x, System.Linq.Expressions.Expression.Subtract(n, oneInt))), x, n));
            sderDict1.Add(clip, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Condition(System.Linq.Expressions.Expression.GreaterThanOrEqual(x, System.Linq.Expressions.Expression.Call(min, y, z)), one, zero, typeof(double)), x, y, z));
            sderDict1.Add(step, System.Linq.Expressions.Expression.Lambda(zero, x));
            // Partial derivative of hypot with respect to its second argument: y / hypot(x, y).
            sderDict2.Add(hypot, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Divide(y, System.Linq.Expressions.Expression.Call(hypot, x, y)), x, y));
            sderDict2.Add(clip, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Condition(System.Linq.Expressions.Expression.And(System.Linq.Expressions.Expression.GreaterThanOrEqual(y, x), System.Linq.Expressions.Expression.GreaterThan(z, y)), one, zero, typeof(double)), x, y, z));
            sderDict3.Add(clip, System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Condition(System.Linq.Expressions.Expression.And(System.Linq.Expressions.Expression.GreaterThanOrEqual(z, x), System.Linq.Expressions.Expression.LessThan(z, y)), one, zero, typeof(double)), x, y, z));
            return derivativeFunctions;
        }

        /// <summary>
        /// Returns the larger of two 64-bit floating-point numbers.
        /// </summary>
        /// <param name="x">One of the two numbers to be compared.</param>
        /// <param name="y">The other of the two numbers to be compared.</param>
        /// <returns>
        /// The larger of the numbers <paramref name="x"/> and <paramref name="y"/>,
        /// or <see cref="Double.NaN"/> if one of them is <see cref="Double.NaN"/>.
        /// </returns>
        public static double Max(double x, double y) {
            if (x > y || Double.IsNaN(x)) {
                return x;
            } else {
                return y;
            }
        }

        /// <summary>
        /// Returns the maximum of three 64-bit floating-point numbers.
        /// </summary>
        /// <param name="x">A double-precision floating-point number.</param>
        /// <param name="y">A double-precision floating-point number.</param>
        /// <param name="z">A double-precision floating-point number.</param>
        /// <returns>
        /// The largest of the numbers <paramref name="x"/>, <paramref name="y"/>, and <paramref name="z"/>,
        /// or <see cref="Double.NaN"/> if any of them is <see cref="Double.NaN"/>.
        /// </returns>
        public static double Max(double x, double y, double z) {
            return Max(x, Max(y, z));
        }

        /// <summary>
        /// Returns the maximum of an arbitrary number of 64-bit floating-point
        /// numbers.
        /// </summary>
        /// <param name="values">
        /// A list of zero or more double-precision floating-point numbers.
        /// </param>
        /// <returns>
        /// If <paramref name="values"/> is <see langword="null"/>, or an empty list,
        /// <see cref="Double.NaN"/> is returned. Otherwise, the greatest value of
        /// the specified numbers is returned, or <see cref="Double.NaN"/> if at
        /// least one of them is <see cref="Double.NaN"/>.
        /// </returns>
        public static double Max(params double[] values) {
            if (values == null || values.Length == 0) {
                return double.NaN;
            }

            double max = values[0];
            for (int i = 1; i < values.Length; i++) {
                max = Max(max, values[i]);
            }
            return max;
        }

        /// <summary>
        /// Returns the smaller of two 64-bit floating-point numbers.
        /// </summary>
        /// <param name="x">One of the two numbers to be compared.</param>
        /// <param name="y">The other of the two numbers to be compared.</param>
        /// <returns>
        /// The smaller of the numbers <paramref name="x"/> and <paramref name="y"/>,
        /// or <see cref="Double.NaN"/> if one of them is <see cref="Double.NaN"/>.
        /// </returns>
        public static double Min(double x, double y) {
            if (x < y || Double.IsNaN(x)) {
                return x;
            } else {
                return y;
            }
        }

        /// <summary>
        /// Returns the smaller of three 64-bit floating-point numbers.
        /// </summary>
        /// <param name="x">A double-precision floating-point number.</param>
        /// <param name="y">A double-precision floating-point number.</param>
        /// <param name="z">A double-precision floating-point number.</param>
        /// <returns>
        /// The smallest of the numbers <paramref name="x"/>, <paramref name="y"/>, and <paramref name="z"/>,
        /// or <see cref="Double.NaN"/> if any of them is <see cref="Double.NaN"/>.
        /// </returns>
        public static double Min(double x, double y, double z) {
            return Min(x, Min(y, z));
        }

        /// <summary>
        /// Returns the smallest of an arbitrary number of 64-bit floating-point
        /// numbers.
        /// </summary>
        /// <param name="values">
        /// A list of zero or more double-precision floating-point numbers.
        /// </param>
        /// <returns>
        /// If <paramref name="values"/> is <see langword="null"/>, or an empty list,
        /// <see cref="Double.NaN"/> is returned. Otherwise, the smallest value of
        /// the specified numbers is returned, or <see cref="Double.NaN"/> if at
        /// least one of them is <see cref="Double.NaN"/>.
        /// </returns>
        public static double Min(params double[] values) {
            if (values == null || values.Length == 0) {
                return double.NaN;
            }

            double min = values[0];
            for (int i = 1; i < values.Length; i++) {
                min = Min(min, values[i]);
            }
            return min;
        }

        /// <summary>
        /// Returns the larger of two 32-bit floating-point numbers.
        /// </summary>
        /// <param name="x">One of the two numbers to be compared.</param>
        /// <param name="y">The other of the two numbers to be compared.</param>
        /// <returns>
        /// The larger of the numbers <paramref name="x"/> and <paramref name="y"/>,
        /// or <see cref="Single.NaN"/> if one of them is <see cref="Single.NaN"/>.
        /// </returns>
        public static float Max(float x, float y) {
            if (x > y || Single.IsNaN(x)) {
                return x;
            } else {
                return y;
            }
        }

        /// <summary>
        /// Returns the maximum of three 32-bit floating-point numbers.
        /// </summary>
        /// <param name="x">A single-precision floating-point number.</param>
        /// <param name="y">A single-precision floating-point number.</param>
        /// <param name="z">A single-precision floating-point number.</param>
        /// <returns>
        /// The largest of the numbers <paramref name="x"/>, <paramref name="y"/>, and <paramref name="z"/>,
        /// or <see cref="Single.NaN"/> if any of them is <see cref="Single.NaN"/>.
        /// </returns>
        public static float Max(float x, float y, float z) {
            return Max(x, Max(y, z));
        }

        /// <summary>
        /// Returns the maximum of an arbitrary number of 32-bit floating-point
        /// numbers.
        /// </summary>
        /// <param name="values">
        /// A list of zero or more single-precision floating-point numbers.
        /// </param>
        /// <returns>
        /// If <paramref name="values"/> is <see langword="null"/>, or an empty list,
        /// <see cref="Single.NaN"/> is returned. Otherwise, the greatest value of
        /// the specified numbers is returned, or <see cref="Single.NaN"/> if at
        /// least one of them is <see cref="Single.NaN"/>.
        /// </returns>
        public static float Max(params float[] values) {
            if (values == null || values.Length == 0) {
                return float.NaN;
            }

            float max = values[0];
            for (int i = 1; i < values.Length; i++) {
                max = Max(max, values[i]);
            }
            return max;
        }

        /// <summary>
        /// Returns the smaller of two 32-bit floating-point numbers.
        /// </summary>
        /// <param name="x">One of the two numbers to be compared.</param>
        /// <param name="y">The other of the two numbers to be compared.</param>
        /// <returns>
        /// The smaller of the numbers <paramref name="x"/> and <paramref name="y"/>,
        /// or <see cref="Single.NaN"/> if one of them is <see cref="Single.NaN"/>.
        /// </returns>
        public static float Min(float x, float y) {
            if (x < y || Single.IsNaN(x)) {
                return x;
            } else {
                return y;
            }
        }

        /// <summary>
        /// Returns the smaller of three 32-bit floating-point numbers.
        /// </summary>
        /// <param name="x">A single-precision floating-point number.</param>
        /// <param name="y">A single-precision floating-point number.</param>
        /// <param name="z">A single-precision floating-point number.</param>
        /// <returns>
        /// The smallest of the numbers <paramref name="x"/>, <paramref name="y"/>, and <paramref name="z"/>,
        /// or <see cref="Single.NaN"/> if any of them is <see cref="Single.NaN"/>.
        /// </returns>
        public static float Min(float x, float y, float z) {
            return Min(x, Min(y, z));
        }

        /// <summary>
        /// Returns the smallest of an arbitrary number of 32-bit floating-point
        /// numbers.
        /// </summary>
        /// <param name="values">
        /// A list of zero or more single-precision floating-point numbers.
        /// </param>
        /// <returns>
        /// If <paramref name="values"/> is <see langword="null"/>, or an empty list,
        /// <see cref="Single.NaN"/> is returned. Otherwise, the smallest value of
        /// the specified numbers is returned, or <see cref="Single.NaN"/> if at
        /// least one of them is <see cref="Single.NaN"/>.
        /// </returns>
        public static float Min(params float[] values) {
            if (values == null || values.Length == 0) {
                return float.NaN;
            }

            float min = values[0];
            for (int i = 1; i < values.Length; i++) {
                min = Min(min, values[i]);
            }
            return min;
        }

        /// <summary>
        /// Determines whether the specified number is not a number.
        /// </summary>
        /// <param name="x">A double-precision floating-point number.</param>
        /// <returns>
        /// <see langword="true" /> if the number <paramref name="x"/> is not a number;
        /// otherwise, <see langword="false" />.
        /// </returns>
        public static bool IsNaN(double x) {
            // With the sign bit masked off, a NaN is any pattern above the infinity pattern. That
            // means an all-ones exponent with a nonzero mantissa.
            return (BitConverter.DoubleToInt64Bits(x) & 0x7fffffffffffffff) > 0x7ff0000000000000;
        }

        /// <summary>
        /// Determines whether the specified number represents a finite value, that
        /// is, neither infinity nor Not-a-Number.
        /// </summary>
        /// <param name="x">A double-precision floating-point number.</param>
        /// <returns>
        /// <see langword="true" /> if the number <paramref name="x"/> represents
        /// a finite value; otherwise, <see langword="false" />.
        /// </returns>
        public static bool IsFinite(double x) {
            // Takes the high 32 bits and keeps the 11 exponent bits. A value is finite exactly
            // when those bits are not all ones, which rules out both infinity and NaN.
            return ((BitConverter.DoubleToInt64Bits(x) >> 32) & 0x7ff00000) < 0x7ff00000;
        }

        /// <summary>
        /// Determines whether the specified number is +INF or -INF.
        /// </summary>
        /// <param name="x">A double-precision floating-point number.</param>
        /// <returns>
        /// <see langword="true" /> if the number <paramref name="x"/> +INF or -INF;
        /// otherwise, <see langword="false" />.
        /// </returns>
        public static bool IsInfinite(double x) {
            // Masking the sign bit makes +INF and -INF compare equal to the single pattern with an
            // all-ones exponent and a zero mantissa.
            return (BitConverter.DoubleToInt64Bits(x) & 0x7fffffffffffffff) == 0x7ff0000000000000;
        }

        /// <summary>
        /// Determines whether the specified number is not a number.
        /// </summary>
        /// <param name="x">A single-precision floating-point number.</param>
        /// <returns>
        /// <see langword="true" /> if the number <paramref name="x"/> is not a number;
        /// otherwise, <see langword="false" />.
        /// </returns>
        public static bool IsNaN(float x) {
            return Single.IsNaN(x);
        }

        /// <summary>
        /// Determines whether the specified number represents a finite value, that
        /// is, neither infinity nor Not-a-Number.
        /// </summary>
        /// <param name="x">A single-precision floating-point number.</param>
        /// <returns>
        /// <see langword="true" /> if the number <paramref name="x"/> represents
        /// a finite value; otherwise, <see langword="false" />.
        /// </returns>
        public static bool IsFinite(float x) {
            return !Single.IsInfinity(x) && !Single.IsNaN(x);
        }

        /// <summary>
        /// Determines whether the specified number is +INF or -INF.
        /// </summary>
        /// <param name="x">A single-precision floating-point number.</param>
        /// <returns>
        /// <see langword="true" /> if the number <paramref name="x"/> +INF or -INF;
        /// otherwise, <see langword="false" />.
        /// </returns>
        public static bool IsInfinite(float x) {
            return Single.IsInfinity(x);
        }

        /// <summary>
        /// Maps every finite value to 0 and every infinity or NaN to NaN.
        /// </summary>
        internal static double Downgrade(double a) {
            if (!IsFinite(a)) {
                return double.NaN;
            } else {
                return 0;
            }
        }

        internal static float Downgrade(float a) {
            if (!IsFinite(a)) {
                return Single.NaN;
            } else {
                return 0;
            }
        }

        internal static Complex<double> Downgrade(Complex<double> a) {
            // The real and imaginary parts are handled independently, so a non-finite part becomes
            // NaN without affecting the other part.
            return new Complex<double>(Downgrade(a.Re), Downgrade(a.Im));
        }

        internal static Complex<float> Downgrade(Complex<float> a) {
            return new Complex<float>(Downgrade(a.Re), Downgrade(a.Im));
        }

        // Sinc Function
        // -------------

        /// <summary>
        /// Computes the normalized sine function <c>sinc</c>.
        /// </summary>
        /// <param name="x">
        /// Number for which the <c>sinc</c> function is to be computed.
        /// </param>
        /// <returns>
        /// The sine of <c>pi</c> times the number <paramref name="x"/> divided by
        /// <c>pi</c> times the number itself.
        /// </returns>
        public static double Sinc(double x) {
            // Handles x = 0 before the division, which would otherwise be 0/0.
            if (x == 0.0) {
                return 1.0;
            } else if (IsNaN(x)) {
                return x;
            } else {
                return System.Math.Sin(Math.PI * x) / (Math.PI * x);
            }
        }

        // Exponential Functions
        // ---------------------

        // Exp(x) - 1
        /// <summary>
        /// Computes the value of the expression <c>exp(x) - 1</c> as accurately as
        /// possible.
        /// </summary>
        /// <param name="x">
        /// A floating-point number.
        /// </param>
        /// <returns>
        /// The value of the expression <c>exp(x) - 1</c>, computed as accurately as
        /// possible.
        /// </returns>
        public static double ExpMinus1(double x) {
            // The two bounds are ln(0.5) and ln(1.5). Outside this interval, exp(x) is far enough
            // from 1 that subtracting 1 loses little precision.
            if (x < -0.6931471805599453 || x > 0.4054651081081645) {
                return System.Math.Exp(x) - 1;
            } else if (IsNaN(x)) {
                return x;
            } else {
                // Uses e^x - 1 = 2t/(1 - t) with t = tanh(x/2), which avoids subtracting two
                // nearly equal numbers. For x = 0.1, t ≈ 0.0499584 and the result is ≈ 0.1051709.
                double y = System.Math.Tanh(0.5 * x);
                return 2 * y / (1 - y);
            }
        }

        // Log(1 + x)
        /// <summary>
        /// Computes the value of the expression <c>log(1 + x)</c> as accurately as
        /// possible.
        /// </summary>
        /// <param name="x">
        /// A floating-point number.
        /// </param>
        /// <returns>
        /// The value of the expression <c>log(1 + x)</c>, computed as accurately as
        /// possible.
        /// </returns>
        public static double Log1PlusX(double x) {
            // NaN is tested first because it would fail the x <= -1 test.
            if (IsNaN(x)) {
                return x;
            } else if (x <= -1) {
                throw new ArgumentOutOfRangeException("x");
            }

            // When 1 + x rounds to exactly 1, x is below half an ulp of 1, and log(1 + x) equals x
            // to working precision.
            double y = 1.0 + x;
            if (y == 1.0) {
                return x;
            }

            double x2 = x * x;
            if (x2 < 6.0554544523933395e-06) {
                // For x^2 < 1e-12, the first two series terms are enough. The next term, x^3/3, is
                // below about 1e-18 relative to x.
                if (x2 < 1e-12) {
                    return x * (1.0 - 0.5 * x);
                }

                // This is the Taylor series of log(1 + x) up to x^8, evaluated in Horner form. It
                // is used only for small |x|, where the series converges fast.
                return x * (1 + x * (-0.5 + x * (1.0 / 3 + x * (-0.25 + x * (0.2 + x * (-1.0 / 6 + x * (1.0 / 7 + x * 0.125)))))));
            }

            // z is the value of x that 1 + x actually represented after rounding. Scaling log(y)
            // by x/z corrects for that rounding error. For x = 0.01 the ratio differs from 1 only
            // at the last bits.
            double z = y - 1;
            return System.Math.Log(y) * (x / z);
        }

        /// <summary>
        /// Computes the value of the expression <c>sqrt(1 + x) - 1</c> as accurately
        /// as possible.
        /// </summary>
        /// <param name="x">
        /// A floating-point number.
        /// </param>
        /// <returns>
        /// The value of the expression <c>sqrt(1 + x) - 1</c>, computed as accurately
        /// as possible.
        /// </returns>
        public static double Sqrt1pxm1(double x) {
            double y = System.Math.Sqrt(1 + x) - 1;
            // For small results, one Newton step on (y + 1)^2 - 1 = x recovers the digits lost in
            // the subtraction. The residual x - y(y + 2) is the error in that equation.
            if (y < 0.5) {
                y += 0.5 * (x - y * (y + 2)) / (y + 1);
            }
            return y;
        }

        /// <summary>
        /// Calculates the value <paramref name="n"/>-th power of the base number
        /// <paramref name="x"/>.
        /// </summary>
        /// <param name="x">
        /// A real number (the base).
        /// </param>
        /// <param name="n">
        /// An integer number specifying the exponent.
        /// </param>
        /// <returns>
        /// The <paramref name="n"/>-th power of <paramref name="x"/>.
        /// </returns>
        public static double Pow(double x, int n) {
            // Squaring is the most common case, so it is handled before the switch.
            if (n == 2) {
                return x * x;
            } else {
                return PowCore(x, n);
            }
        }
        /// <summary>
        /// Small exponents use fixed multiplication chains with few roundings. For example, 13 is
        /// computed as a4*a4*a4*a, which takes 5 multiplications.
        /// </summary>
        private static double PowCore(double a, int b) {
            switch (b) {
                case 0:
                    return 1;
                case 1:
                    return a;
                case 3:
                    return a * a * a;
                case 4:
                    a *= a; return a * a;
                case 5:
                    double a2 = a * a;
                    return a2 * a2 * a;
                case 6:
                    a2 = a * a;
                    return a2 * a2 * a2;
                case 7:
                    a2 = a * a;
                    double a4 = a2 * a2;
                    return a4 * a2 * a;
                case 8:
                    a *= a; a *= a; return a * a;
                case 9:
                    a = a * a * a; return a * a * a;
                case 10:
                    a *= a;
                    a2 = a * a;
                    return a2 * a2 * a;
                case 11:
                    a2 = a * a;
                    a4 = a2 * a2;
                    return a4 * a4 * a2 * a;
                case 12:
                    a *= a; a *= a; return a * a * a;
                case 13:
                    a2 = a * a;
                    a4 = a2 * a2;
                    return a4 * a4 * a4 * a;
                case 14:
                    a *= a;
                    a2 = a * a;
                    a4 = a2 * a2;
                    return a4 * a2 * a;
                case 15:
                    a = a * a * a;
                    a2 = a * a;
                    return a2 * a2 * a;
                case 16:
                    a *= a; a *= a; a *= a; return a * a;
                case 17:
                    a2 = a * a;
                    a2 *= a2;
                    a2 *= a2;
                    return a2 * a2 * a;
                case 18:
                    a *= a; a = a * a * a; return a * a * a;
                case 19:
                    a2 = a * a;
                    double a3 = a2 * a;
                    a2 *= a2; a2 *= a2;
                    return a2 * a2 * a3;
                case 20:
                    a *= a; a *= a;
                    a2 = a * a;
                    return a2 * a2 * a;
                default:
                    if (b < 0) {
                        // Zero to a negative power is infinite. For an even exponent the result is
                        // +INF. For an odd exponent, 1/a keeps the sign of a signed zero, so
                        // 1/-0.0 gives -INF.
                        if (a == 0) {
                            if ((b & 1) == 0) {
                                return Double.PositiveInfinity;
                            } else {
                                return 1 / a;
                            }
                        }
                        // A negative exponent is computed as the reciprocal of the positive power;
                        // int.MinValue stays negative when negated, so it is split into a times a^int.MaxValue.
                        return 1 / (b == int.MinValue ? PowCore(a, int.MaxValue) * a : PowCore(a, -b));
                    }

                    // Squares the base for each trailing zero bit of the exponent, so the lowest
                    // remaining bit is 1.
                    while ((b & 1) == 0) {
                        a *= a;
                        b >>= 1;
                    }
                    // Binary exponentiation. For b = 24, three squarings give a^8 and b becomes 3.
                    // Then p1 becomes a^16 and p2 becomes a^8 * a^16 = a^24.
                    double p1 = a, p2 = a;
                    b >>= 1;
                    while (b > 0) {
                        p1 *= p1;
                        if ((b & 1) != 0) {
                            p2 *= p1;
                        }
                        b >>= 1;
                    }
                    return p2;
            }
        }

        // Hypot
        // -----

        /// <summary>
        /// Calculates the hypothenuse (square root of sum of squares).
        /// </summary>
        /// <param name="a">
        /// Length of one side.
        /// </param>
        /// <param name="b">
        /// Length of the other side.</param>
        /// <returns>
        /// The numerically stable calculation of the hypothenuse (square root of
        /// <c>a * a + b * b</c>).
        /// </returns>
        public static double Hypot(double a, double b) {
            double r, result;
            // An infinite argument wins over a NaN in the other argument, so hypot(INF, NaN) is
            // INF.
            if (!IsFinite(a)) {
                if (IsInfinite(b)) {
                    return System.Math.Abs(b);
                }
                return System.Math.Abs(a);
            } else if (!IsFinite(b)) {
                return System.Math.Abs(b);
            } else if (a == 0) {
                return System.Math.Abs(b);
            } else if (b == 0) {
                return System.Math.Abs(a);
            } else {
                a = System.Math.Abs(a);
                b = System.Math.Abs(b);
                // Dividing by the larger side keeps r in [0, 1], so r*r cannot overflow. For (3,
                // 4), r = 0.75 and the result is 4 * sqrt(1.5625) = 5.
                if (a > b) {
                    r = b / a;
                    result = a * System.Math.Sqrt(1 + r * r);
                } else {
                    r = a / b;
                    result = b * System.Math.Sqrt(1 + r * r);
                }
            }
            return result;
        }

        // Trigonometric Functions
        // -----------------------

        private static uint[] twoOverPi = new uint[] {
            0xA2F983,
            0x6E4E44,
            0x1529FC,
            0x2757D1,
            0xF534DD,
            0xC0DB62,
            0x95993C,
            0x439041,
            0xFE5163,
            0xABDEBB,
            0xC561B7,
            0x246E3A,
            0x424DD2,
            0xE00649,
            0x2EEA09,
            0xD1921C,
            0xFE1DEB,
            0x1CB129,
            0xA73EE8,
            0x8235F5,
            0x2EBB44,
            0x84E99C,
            0x7026B4,
            0x5F7E41,
            0x3991D6,
            0x398353,
            0x39F49C,
            0x845F8B,
            0xBDF928,
            0x3B1FF8,
            0x97FFDE,
            0x05980F,
            0xEF2F11,
            0x8B5A0A,
            0x6D1F6D,
            0x367ECF,
            0x27CB09,
            0xB74F46,
            0x3F669E,
            0x5FEA2D,
            0x7527BA,
            0xC7EBE5,
            0xF17B3D,
            0x0739F7,
            0x8A5292,
            0xEA6BFB,
            0x5FB11F,
            0x8D5D08,
        };

        /// <summary>
        /// Reads a 24-bit window from the table, starting at bit position a - 1, with each entry
        /// holding 24 bits. The window is scaled by 2^-b, so callers get a value aligned to that
        /// bit position.
        /// </summary>
        private static double GetTwoOverPiBits(int a) {
            --a;
            int b = a + 24;
            // A window lying entirely before the first table bit contributes nothing.
            if (b <= 0) {
                return 0;
            }

            ulong idx;
            if (a < 0) {
                // A window that begins before the table start takes only the leading b bits of the
                // first entry.
                idx = twoOverPi[0] >> (24 - b);
            } else {
                int q = a / 24, r = a - 24 * q;
                if (r == 0) {
                    idx = twoOverPi[q];
                } else {
                    // A window that straddles two entries joins the tail of one with the head of
                    // the next. The result is masked back to 24 bits.
                    idx = ((twoOverPi[q] << r) + (twoOverPi[q + 1] >> (24 - r))) & 0xffffff;
                }
            }

            var k = b;
            var ls = 1.0;
            // The scale 2^-k is built directly from its bit pattern. Large k falls into the
            // subnormal range, and beyond 1074 it underflows to zero.
            if (k < 1023) {
                ls = BitConverter.Int64BitsToDouble((1023L - k) << 52);
            }else if (k <= 1074) {
                ls = BitConverter.Int64BitsToDouble((long)(1UL << (1074 - k)));
            } else {
                ls = 0;
            }

            return idx * ls;
        }

        internal static double ReduceAngle(double a, out int b) {
            const double inv_pio2 = 0.6366197723675814;           /* 2/pi */
            const double pio2_1 = 1.5707963109016418;             /* first part of pi/2 */
            const double pio2_2 = 1.5893254712295857e-08;         /* second part of pi/2 */
            const double pio2_3 = 6.123233995736766e-17;          /* third part of pi/2 */
            const double pio2 = 1.5707963267948966;               /* pi/2 */
            const double two24 = 16777216;

            // Arguments up to 2^24 use pi/2 split into three parts. Each product x * pio2_i loses
            // little precision, so the remainder stays accurate. For a = 10: x = 6, quadrant = 6 &
            // 3 = 2, and the remainder is ≈ 0.575.
            if (Math.Abs(a) <= two24) {
                double x = System.Math.Round(a * inv_pio2);
                a -= x * pio2_1;
                a -= x * pio2_2;
                a -= x * pio2_3;
                // Only the quadrant modulo 4 matters to the callers.
                b = ((int)x) & 3;
                return a;
            }

            // Quadrant -1 signals NaN. Sin and Cos map it to NaN in their default case, and Tan
            // checks for it explicitly.
            if (IsNaN(a)) {
                b = -1;
                return double.NaN;
            }

            long bits = BitConverter.DoubleToInt64Bits(a);
            // This is the unbiased binary exponent of a. n below is the power of two of the last
            // significand bit.
            int exponent = (int)((bits >> 52) & 0x7ff) - 1023;
            if (exponent < 1) {
                b = 0;
                return a;
            }
            int n = exponent - 52;

            // Clearing the low 24 bits of the pattern splits a into w, w2 and w3, which sum
            // exactly to a. Each piece has few significand bits, so its products with the 24-bit
            // table windows carry little rounding.
            double w = BitConverter.Int64BitsToDouble(BitConverter.DoubleToInt64Bits(a) & -16777216L);
            a -= w;
            double w2 = BitConverter.Int64BitsToDouble(BitConverter.DoubleToInt64Bits(a) & -16777216L);
            double w3 = a - w2;

            double f0 = GetTwoOverPiBits(n - 1);
            double f1 = GetTwoOverPiBits(n + 23);
            double f2 = GetTwoOverPiBits(n + 47);
            double f3 = GetTwoOverPiBits(n + 71);
            double f4 = GetTwoOverPiBits(n + 95);

            // Whole multiples of 4 quarter turns do not change the result, so they are dropped to
            // keep the magnitudes small.
            double q0 = f0 * w % 4;
            double q1 = f1 * w % 4;
            double q2 = f2 * w;
            double q3 = f3 * w;
            double q4 = f4 * w;
            double q5 = 0;
            if (w2 != 0) {
                q1 += f0 * w2;
                q2 += f1 * w2;
                q3 += f2 * w2;
                q4 += f3 * w2;
                q5 += f4 * w2;
            }
            if (w3 != 0) {
                q2 += f0 * w3;
                q3 += f1 * w3;
                q4 += f2 * w3;
                q5 += f3 * w3;
            }
            q0 %= 4;
            q1 %= 4;
            q2 %= 4;
            q3 %= 4;
            q4 %= 4;
            q5 %= 4;

            // The sum is accumulated from the smallest terms outward. error captures the rounding
            // lost in forming sum.
            double sum = q0 + (q1 + (q2 + (q3 + (q4 + q5))));
            double error = q0 - sum + q1 + q2 + q3 + q4 + q5;
            // When the computed error is tiny, two more table windows are added to the partial
            // products before re-summing.
            if (Math.Abs(error) < 2.220446049250313e-16) {
                double f5 = GetTwoOverPiBits(n + 119);
                q5 += f5 * w;
                double q6 = f5 * w2 + f4 * w3;
                double f6 = GetTwoOverPiBits(n + 143);
                q6 += f6 * w;
                sum = q0 + (q1 + (q2 + (q3 + (q4 + (q5 + q6)))));
                error = q0 - sum + q1 + q2 + q3 + q4 + q5 + q6;
            }

            // Rounds to the nearest quarter turn. The fractional remainder in quarter turns, plus
            // the correction, is then scaled by pi/2 to radians.
            b = (int)(sum + 0.5);
            sum = sum - b + error;
            b &= 3;
            return sum * pio2;
        }

        internal static double ReduceModTwoPi(double a) {
            return a % (2 * Math.PI);
        }

        /// <summary>
        /// Returns the sine of an angle of a given radian measure.
        /// </summary>
        /// <param name="angle">An angle, measured in radians.</param>
        /// <returns>
        /// The sine of <paramref name="angle"/>.
        /// </returns>
        public static double Sin(double angle) {
            // Below pi, System.Math.Sin is used directly without reduction.
            if (System.Math.Abs(angle) < System.Math.PI) {
                return System.Math.Sin(angle);
            } else {
                int quadrant;
                angle = ReduceAngle(angle, out quadrant);
                switch (quadrant) {
                    case 0:
                        return System.Math.Sin(angle);
                    case 1:
                        // sin(r + pi/2) = cos(r). The other cases follow the same quarter-turn
                        // identities.
                        return System.Math.Cos(angle);
                    case 2:
                        return -System.Math.Sin(angle);
                    case 3:
                        return -System.Math.Cos(angle);
                    default:
                        return Double.NaN;
                }
            }
        }

        /// <summary>
        /// Returns cosine of an angle of a given radian measure.
        /// </summary>
        /// <param name="angle">An angle measured in radians.</param>
        /// <returns>
        /// The cosine of <paramref name="angle"/>.
        /// </returns>
        public static double Cos(double angle) {
            // Cosine is even, so reduction only has to handle non-negative angles.
            angle = System.Math.Abs(angle);

            if (angle < 2 * System.Math.PI) {
                return System.Math.Cos(angle);
            } else {
                int quadrant;
                angle = ReduceAngle(angle, out quadrant);
                switch (quadrant) {
                    case 0:
                        return System.Math.Cos(angle);
                    case 1:
                        return -System.Math.Sin(angle);
                    case 2:
                        return -System.Math.Cos(angle);
                    case 3:
                        return System.Math.Sin(angle);
                    default:
                        return Double.NaN;
                }
            }
        }

        /// <summary>
        /// Returns the tangent of an angle of a given radian measure.
        /// </summary>
        /// <param name="angle">An angle, measured in radians.</param>
        /// <returns>
        /// The tangent of <paramref name="angle"/>.
        /// </returns>
        public static double Tan(double angle) {
            if (System.Math.Abs(angle) < 2 * Math.PI) {
                return System.Math.Tan(angle);
            } else {
                int quadrant;
                angle = ReduceAngle(angle, out quadrant);

                double sinAngle = System.Math.Sin(angle);
                double cosAngle = System.Math.Cos(angle);

                if (quadrant < 0) {
                    return Double.NaN;
                }
                if ((quadrant & 1) == 0) {
                    return sinAngle / cosAngle;
                } else {
                    // For an odd quadrant, tan(r + pi/2) = -cos(r)/sin(r).
                    return -cosAngle / sinAngle;
                }
            }
        }

        /// <summary>
        /// Computes <c>sin(pi*x)</c>, where <c>pi</c> denotes the mathematical
        /// constant, as accurately as possible.
        /// </summary>
        /// <param name="x">
        /// The angle of a given cpi measure.
        /// </param>
        /// <returns>
        /// <c>sin(pi*x)</c>.
        /// </returns>
        /// <remarks>
        /// Note that the function arguments are measured in cpi, and not in radians,
        /// i.e., the angle is given by <c>pi*x</c>.
        /// </remarks>
        public static double SinPi(double x) {
            // Subtracting the nearest even integer brings x into [-1, 1] without changing
            // sin(pi*x). For x = 3.5, the new x is -0.5 and the result is -1.
            x -= 2 * System.Math.Round(x / 2);
            // Exact values are returned at integers and half-integers, where sin of the rounded
            // double pi would give a small nonzero result instead.
            if (System.Math.Abs(x) == 1) {
                return 0;
            }
            if (System.Math.Abs(x) == 0.5) {
                if (x > 0) {
                    return 1;
                } else {
                    return -1;
                }
            }
            return System.Math.Sin(x * Math.PI);
        }

        /// <summary>
        /// Computes <c>cos(pi*x)</c>, where <c>pi</c> denotes the mathematical
        /// constant, as accurately as possible.
        /// </summary>
        /// <param name="x">
        /// The angle of a given cpi measure.
        /// </param>
        /// <returns>
        /// <c>cos(pi*x)</c>.
        /// </returns>
        /// <remarks>
        /// Note that the function arguments are measured in cpi, and not in radians,
        /// i.e., the angle is given by <c>pi*x</c>.
        /// </remarks>
        public static double CosPi(double x) {
            // This is the same reduction as in SinPi. Cosine has period 2 in these units.
            x -= 2 * System.Math.Round(x / 2);
            if (System.Math.Abs(x) == 1) {
                return -1;
            }
            if (System.Math.Abs(x) == 0.5) {
                return 0;
            }
            return System.Math.Cos(x * Math.PI);
        }

        /// <summary>
        /// Computes <c>tan(pi*x)</c>, where <c>pi</c> denotes the mathematical
        /// constant, as accurately as possible.
        /// </summary>
        /// <param name="x">
        /// The angle of a given cpi measure.
        /// </param>
        /// <returns>
        /// <c>tan(pi*x)</c>.
        /// </returns>
        /// <remarks>
        /// Note that the function arguments are measured in cpi, and not in radians,
        /// i.e., the angle is given by <c>pi*x</c>.
        /// </remarks>
        public static double TanPi(double x) {
            x -= 2 * System.Math.Round(x / 2);
            if (System.Math.Abs(x) == 1) {
                return 0;
            }
            // At odd multiples of one half the tangent has a pole. The sign of the reduced x
            // chooses which infinity is returned.
            if (System.Math.Abs(x) == 0.5) {
                if (x > 0) {
                    return double.PositiveInfinity;
                } else {
                    return double.NegativeInfinity;
                }
            }
            return System.Math.Tan(x * Math.PI);
        }


        // Hyperbolic Functions
        // ---------------------


        /// <summary>
        /// Returns the hyperbolic cosine of the specified angle.
        /// </summary>
        /// <param name="x">An angle measured in radians.</param>
        /// <returns>
        /// The hyperbolic cosine of the angle <paramref name="x"/>.
        /// </returns>
        public static double Cosh(double x) {
            return System.Math.Cosh(x);
        }

        /// <summary>
        /// Returns the hyperbolic sine of the specified angle.
        /// </summary>
        /// <param name="x">An angle measured in radians.</param>
        /// <returns>
        /// The hyperbolic sine of the angle <paramref name="x"/>.
        /// </returns>
        public static double Sinh(double x) {
            return System.Math.Sinh(x);
        }

        /// <summary>
        /// Returns the hyperbolic tangent of the specified angle.
        /// </summary>
        /// <param name="x">An angle measured in radians.</param>
        /// <returns>
        /// The hyperbolic tangent of the angle <paramref name="x"/>.
        /// </returns>
        public static double Tanh(double x) {
            return System.Math.Tanh(x);
        }

        /// <summary>
        /// Returns the hyperbolic secant of the specified angle.
        /// </summary>
        /// <param name="x">An angle measured in radians.</param>
        /// <returns>
        /// The hyperbolic secant of the angle <paramref name="x"/>.
        /// </returns>
        public static double Sech(double x) {
            return 1 / System.Math.Cosh(x);
        }

        /// <summary>
        /// Returns the hyperbolic cosecant of the specified angle.
        /// </summary>
        /// <param name="x">An angle measured in radians.</param>
        /// <returns>
        /// The hyperbolic cosecant of the angle <paramref name="x"/>.
        /// </returns>
        public static double Csch(double x) {
            return 1 / System.Math.Sinh(x);
        }

        /// <summary>
        /// Returns the hyperbolic cotangent of the specified angle.
        /// </summary>
        /// <param name="x">An angle measured in radians.</param>
        /// <returns>
        /// The hyperbolic cotangent of the angle <paramref name="x"/>.
        /// </returns>
        public static double Coth(double x) {
            return 1 / System.Math.Tanh(x);
        }

        /// <summary>
        /// Returns the inverse of the hyperbolic cosine of the specified number.
        /// </summary>
        /// <param name="x">
        /// A number whose inverse hyperbolic cosine is desired.
        /// </param>
        /// <returns>
        /// The inverse hyperbolic cosine of the argument number <paramref name="x"/>,
        /// in radians.
        /// </returns>
        /// <remarks>
        /// The inverse <see cref="Elementary.Cosh"/> function is only defined for
        /// arguments greater than or equal to <c>1</c>. Arguments less than <c>1</c>
        /// cause the function to return <see cref="Double.NaN"/>.
        /// </remarks>
        public static double Acosh(double x) {
            if (x < 1) {
                return Double.NaN;
            }
            return System.Math.Log(x + System.Math.Sqrt(x * x - 1));
        }

        /// <summary>
        /// Returns the inverse hyperbolic sine of the specified number.
        /// </summary>
        /// <param name="x">
        /// A number whose inverse hyperbolic sine is desired.
        /// </param>
        /// <returns>
        /// The inverse hyperbolic sine of the argument number <paramref name="x"/>,
        /// in radians.
        /// </returns>
        public static double Asinh(double x) {
            return System.Math.Log(x + System.Math.Sqrt(x * x + 1));
        }

        /// <summary>
        /// Returns the inverse hyperbolic tangent of the specified number.
        /// </summary>
        /// <param name="x">
        /// A number whose inverse hyperbolic tangent is desired.
        /// </param>
        /// <returns>
        /// The inverse hyperbolic tangent of the argument number <paramref name="x"/>,
        /// in radians.
        /// </returns>
        public static double Atanh(double x) {
            if (x < -1.0 || x > 1.0) {
                return Double.NaN;
            } else if (System.Math.Abs(x) == 1.0) {
                if (x > 0) {
                    return double.PositiveInfinity;
                } else {
                    return double.NegativeInfinity;
                }
            } else {
                // Uses atanh(x) = 0.5 * log((1 + x)/(1 - x)), where (1 + x)/(1 - x) = 1 + 2x/(1 -
                // x). For x = 0.5 this is 0.5 * ln 3 ≈ 0.5493.
                return 0.5 * Log1PlusX(2.0 * x / (1.0 - x));
            }
        }

        /// <summary>
        /// Returns the inverse hyperbolic secant of the specified number.
        /// </summary>
        /// <param name="x">
        /// A number whose inverse hyperbolic secant is desired.
        /// </param>
        /// <returns>
        /// The inverse hyperbolic secant of the argument number <paramref name="x"/>,
        /// in radians.
        /// </returns>
        /// <remarks>
        /// The inverse hyperbolic secant function is only defined for arguments
        /// greater than <c>0</c> and less than or equal to <c>1</c>. Values outside
        /// this range cause the function to return <see cref="Double.NaN"/>.
        /// </remarks>
        public static double Asech(double x) {
            if (x <= 0.0 ||
                x > 1.0) {
                return Double.NaN;
            }
            return System.Math.Log(1 / x + System.Math.Sqrt(1 / (x * x) - 1));
        }

        /// <summary>
        /// Returns the inverse hyperbolic cosecant of the specified number.
        /// </summary>
        /// <param name="x">
        /// A number whose inverse hyperbolic cosecant is desired.
        /// </param>
        /// <returns>
        /// The inverse hyperbolic cosecant of the argument number <paramref name="x"/>,
        /// in radians.
        /// </returns>
        public static double Acsch(double x) {
            return System.Math.Log(1 / x + System.Math.Sqrt(1 + 1 / (x * x)));
        }

        /// <summary>
        /// Returns the inverse hyperbolic cotangent of the specified number.
        /// </summary>
        /// <param name="x">
        /// A number whose inverse hyperbolic cotangent is desired.
        /// </param>
        /// <returns>
        /// The inverse hyperbolic cotangent of the argument number <paramref name="x"/>,
        /// in radians.
        /// </returns>
        /// <remarks>
        /// The inverse hyperbolic cotangent function is only defined for arguments
        /// greater than <c>1</c> and for those smaller than <c>-1</c>. Values within
        /// this range return <see cref="Double.NaN"/>.
        /// </remarks>
        public static double Acoth(double x) {
            if (x > -1.0 && x < 1.0) {
                return Double.NaN;
            }
            // Uses (x + 1)/(x - 1) = 1 + 2/(x - 1). For large |x|, the term 2/(x - 1) is small, so
            // Log1PlusX keeps it accurate. For x = 3 the value is 0.5 * ln 2 ≈ 0.3466.
            if (System.Math.Abs(x) > 5.0) {
                return 0.5 * Log1PlusX(2.0 / (x - 1));
            } else {
                return 0.5 * System.Math.Log(1.0 + 2.0 / (x - 1.0));
            }
        }

        /// <summary>
        /// Calculates the Lambert W (or ω) function, also called the product log
        /// function.
        /// </summary>
        /// <param name="x">
        /// The argument of the product logarithm function.
        /// </param>
        /// <returns>
        /// The Lambert W function evaluated at the number <paramref name="x"/>.
        /// Notice that the Lambert W function has more than one branch.
        /// </returns>
        public static double LambertW(double x) {
            // The real branches exist only for x >= -1/e.
            if (x * Math.E < -1.0) {
                throw new ArgumentOutOfRangeException("x");
            }

            // Initial estimate
            double w = 0.0;
            double dw;

            if (x < 0) {
                // Compute the branch point value of the Lambert W (or w) function.
                double p = 1.4142135623730951 * System.Math.Sqrt(1 + Math.E * x);
                w = (0.5000000025411037 + p * (2.077082690400045 + p * (1.4275043714348843 + p * 0.18169293085614638))) / (1 + p * (1.3257391022094323 + p * (0.43856420102046717 + p * 0.0265500411085822))) - 1.5;
            }

            if (x < 0.3) {
                w = (0.9999999895876847 + x * (2.036796940761462 + x * (0.40989120652325517 - x * 0.05518013562903443))) / (1 + x * (3.036793688437895 + x * 1.946848705270381));
            } else if (x < 2.3) {
                w = (0.00006913700206362319 + x * (0.9989119650738613 + x * (1.6699417741103892 + x * (0.45463995685440306 + x * 0.006280564915844532)))) / (1 + x * (2.661987382297955 + x * (1.6538505709215219 + x * 0.20277327219972122)));
            } else if (x < 10.3) {
                w = (0.019769528646970592 + x * (0.9125515918126954 + x * (0.4555609897440229 + x * (0.030507319010741406 + x * 0.00007958370460272844)))) / (1 + x * (1.2250936530860326 + x * (0.26576871286495957 + x * 0.009443553729592047)));
            } else if (x < 25000.0) {
                double u = (x - 13000) / 12000;
                w = (7.463270151357106 + u * (11.012438386596848 + u * 3.8836808096898814)) / (1 + u * (1.3667593539934748 + u * (0.42189887531405906 - u * 0.008576041097455937)));
            } else {
                // Use asymptotic formula for the branch x -> infinity, due to Corless (1996)
                // NACoM Preprint No. 49, Department of Computer Science, University of Western Ontario, Canada.
                double logx = System.Math.Log(x);
                double invLogx = 1 / logx;
                double loglogx = System.Math.Log(logx);
                w = logx - loglogx + loglogx * invLogx * (1 + invLogx * (0.5 * (loglogx - 2) + invLogx * (6 + loglogx * (2 * loglogx - 9))));
            }

            // Refine result using Newton's method
            do {
                // Newton's method for w*e^w = x, with step (w e^w - x) / ((w + 1) e^w). It stops
                // once a step is at most 1e-10.
                double ew = System.Math.Exp(w);
                dw = (w * ew - x) / ((w + 1) * ew);
                w -= dw;
            } while (System.Math.Abs(dw) > 1e-10);

            return w;
        }



        /// <summary>
        /// Evaluates the Heaviside step function.
        /// </summary>
        /// <param name="x">
        /// A floating-point number.
        /// </param>
        /// <returns>
        /// <c>0</c>, if <paramref name="x"/> is negative, and <c>1</c> otherwise.
        /// </returns>
        public static double Step(double x) {
            // NaN fails both comparisons and is returned unchanged.
            if (x >= 0.0) {
                return 1.0;
            }
            if (x < 0.0) {
                return 0.0;
            }
            return x;
        }

        /// <summary>
        /// Evaluates the assymetric Heaviside step function.
        /// </summary>
        /// <param name="x0">
        /// Threshold for the argument.
        /// </param>
        /// <param name="x">
        /// A floating-point number.
        /// </param>
        /// <returns>
        /// <c>0</c>, if <paramref name="x"/> is less than <paramref name="x0"/>, and
        /// <c>1</c> otherwise.
        /// </returns>
        public static double Step(double x0, double x) {
            // If either argument is NaN, both comparisons fail and the final line returns NaN.
            if (x >= x0) {
                return 1.0;
            }
            if (x < x0) {
                return 0.0;
            }
            return x + x0;
        }

        /// <summary>
        /// Evaluates a threshold function that clips a value between a lower and
        /// upper bound.
        /// </summary>
        /// <param name="lowerBound">
        /// A floating-point number specifying the lower bound.
        /// </param>
        /// <param name="upperBound">
        /// A floating-point number specifying the upper bound.
        /// </param>
        /// <param name="x">
        /// A floating-point number representing the argument value.
        /// </param>
        /// <returns>
        /// <paramref name="x"/> if <c>lowerBound &lt;= x &lt;= upperBound</c>,
        /// <paramref name="lowerBound"/> if <c>x &lt; lowerBound</c>, and
        /// <paramref name="upperBound"/> otherwise.
        /// </returns>
        public static double Clip(double lowerBound, double upperBound, double x) {
            // If lowerBound exceeds upperBound, the lower bound wins.
            return System.Math.Max(lowerBound, System.Math.Min(upperBound, x));
        }

        /// <summary>
        /// Evaluates a soft thresholding function for a given treshold value.
        /// </summary>
        /// <param name="value">
        /// The function argument.
        /// </param>
        /// <param name="threshold">
        /// The function lower boundary threshold.
        /// </param>
        /// <returns>
        /// The value of the soft thresholding function.
        /// </returns>
        public static double SoftThreshold(double value, double threshold) {
            // Shrinks |value| toward zero by threshold, with anything inside the threshold going
            // to 0. For value = -3 and threshold = 1 the result is -2.
            return System.Math.Sign(value) * System.Math.Max(System.Math.Abs(value) - threshold, 0.0);
        }

        /// <summary>
        /// Returns an enumeration of powers of the specified base.
        /// </summary>
        /// <param name="value">
        /// The base number.
        /// </param>
        /// <param name="startExponent">
        /// The initial exponent.
        /// </param>
        /// <param name="endExponent">
        /// The exponent at which the enumeration stops.
        /// </param>
        /// <returns>
        /// An enumeration containing the consecutive powers of the base
        /// <paramref name="value"/>, starting with exponent
        /// <paramref name="startExponent"/> and continuing up to, but not
        /// including, the exponent <paramref name="endExponent"/>.
        /// </returns>
        public static IEnumerable<double> Powers(double value, int startExponent, int endExponent) {
            double powerValue = Pow(value, startExponent);
            int p = startExponent;
            while (p < endExponent) {
                // Resetting to exactly 1 at exponent 0 discards rounding accumulated from negative
                // powers. For Powers(2, -2, 2) the sequence is 0.25, 0.5, 1, 2.
                if (p == 0) {
                    powerValue = 1.0;
                }
                yield return powerValue;
                p++;
                // The value at endExponent is never yielded.
                if (p == endExponent) {
                    break;
                }
                powerValue *= value;
            }
        }

        /// <summary>
        /// Returns an enumeration of powers of the specified base, starting at
        /// <c>0</c>.
        /// </summary>
        /// <param name="value">
        /// The base number.
        /// </param>
        /// <param name="endExponent">
        /// The exponent at which the enumeration stops.
        /// </param>
        /// <returns>
        /// An enumeration containing the consecutive powers of the base
        /// <paramref name="value"/>, starting with exponent <c>0</c> and
        /// continuing up to, but not including, the exponent
        /// <paramref name="endExponent"/>.
        /// </returns>
        public static IEnumerable<double> Powers(double value, int endExponent) {
            double powerValue = 1.0;
            int p = 0;
            while (p < endExponent) {
                yield return powerValue;
                p++;
                if (p == endExponent) {
                    break;
                }
                powerValue *= value;
            }
        }
    }
}
