using System;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Contains elementary mathematical functions with values on the real axis.
    /// </summary>
    public static class Elementary
    {
        /// <summary>
        /// Cache of derivative tables, one dictionary per parameter position, built on first access
        /// to SymbolicDerivatives.
        /// </summary>
        private static System.Collections.Generic.Dictionary<System.Reflection.MethodInfo, System.Linq.Expressions.LambdaExpression>[]
            symbolicDerivatives;

        private static bool licensed = License.Verify();

        private static readonly double[] logp1Numerator = new double [] {
			 -0.028127670288085938, 0.5127818629906453,
			 -0.06310029069350198, 0.011638457975729296,
			 -0.00052143390687521, 0.0000214913997769657 };

        private static readonly double[] logp1Denominator = new double [] {
			 1.0, -0.45442309511354756, 0.09085038957091171,
			 -0.010088963629815501, 0.0006300340747869227,
			 -0.000017976570003654403 };

        /// <summary>
        /// Gets the symbolic derivative of the given method for the given position (0-based index of the parameter for which to take the derivative).
        /// </summary>
        public static System.Linq.Expressions.LambdaExpression GetSymbolicDerivative(System.Reflection.MethodInfo method, int position)
        {
            System.Linq.Expressions.LambdaExpression result = null;

            // A position outside the tables, or a method with no entry for that position, leaves
            // result null, and null is returned instead of an exception.
            if (position >= 0 && position < SymbolicDerivatives.Length)
                SymbolicDerivatives[position].TryGetValue(method, out result);

            return result;
        }

        /// <summary>
        /// Builds the tables on first access. CreateSymbolicDerivativesDictionaries stores the
        /// array in symbolicDerivatives before filling it, so later calls reuse it.
        /// </summary>
        internal static System.Collections.Generic.Dictionary<System.Reflection.MethodInfo, System.Linq.Expressions.LambdaExpression>[]
            SymbolicDerivatives => symbolicDerivatives ?? CreateSymbolicDerivativesDictionaries();

        /// <summary>
        /// Each lambda takes the same parameters as the method it differentiates and gives the
        /// partial derivative for one argument position. Index 0 is the first argument, 1 the
        /// second and 2 the third.
        /// </summary>
        private static System.Collections.Generic.Dictionary<System.Reflection.MethodInfo,
                System.Linq.Expressions.LambdaExpression>[] CreateSymbolicDerivativesDictionaries()
        {
            #region Method types

            System.Type[] trigonometricFunctionArgumentTypes =
                new System.Type[] { typeof(double) };
            System.Type[] powerArgumentType =
                new System.Type[] { typeof(double), typeof(double) };

            #endregion

            #region Parameter and argument definitions

            System.Linq.Expressions.ParameterExpression x =
                System.Linq.Expressions.Expression.Parameter(typeof(double), "x");
            System.Linq.Expressions.ParameterExpression y =
                System.Linq.Expressions.Expression.Parameter(typeof(double), "y");
            System.Linq.Expressions.ParameterExpression z =
                System.Linq.Expressions.Expression.Parameter(typeof(double), "z");
            System.Linq.Expressions.ParameterExpression n =
                System.Linq.Expressions.Expression.Parameter(typeof(int), "n");

            #endregion

            #region Method definitions

            // Lookups by name alone need a single public overload with that name; Step is looked
            // up by signature because it has two.
            System.Reflection.MethodInfo sinMethod =
                typeof(Elementary).GetMethod("Sin");
            System.Reflection.MethodInfo cosMethod =
                typeof(Elementary).GetMethod("Cos");
            System.Reflection.MethodInfo tanMethod =
                typeof(Elementary).GetMethod("Tan");
            System.Reflection.MethodInfo sinPiMethod =
                typeof(Elementary).GetMethod("SinPi");
            System.Reflection.MethodInfo cosPiMethod =
                typeof(Elementary).GetMethod("CosPi");
            System.Reflection.MethodInfo tanPiMethod =
                typeof(Elementary).GetMethod("TanPi");
            System.Reflection.MethodInfo asinhMethod =
                typeof(Elementary).GetMethod("Asinh");
            System.Reflection.MethodInfo acoshMethod =
                typeof(Elementary).GetMethod("Acosh");
            System.Reflection.MethodInfo atanhMethod =
                typeof(Elementary).GetMethod("Atanh");
            System.Reflection.MethodInfo asechMethod =
                typeof(Elementary).GetMethod("Asech");
            System.Reflection.MethodInfo acschMethod =
                typeof(Elementary).GetMethod("Acsch");
            System.Reflection.MethodInfo acothMethod =
                typeof(Elementary).GetMethod("Acoth");
            System.Reflection.MethodInfo lambertWMethod =
                typeof(Elementary).GetMethod("LambertW");
            System.Reflection.MethodInfo expm1Method =
                typeof(Elementary).GetMethod("ExpMinus1");
            System.Reflection.MethodInfo log1pMethod =
                typeof(Elementary).GetMethod("Log1PlusX");
            System.Reflection.MethodInfo sqrt1pxm1Method =
                typeof(Elementary).GetMethod("Sqrt1pxm1");
            System.Reflection.MethodInfo sincMethod =
                typeof(Elementary).GetMethod("Sinc");
            System.Reflection.MethodInfo hypotMethod =
                typeof(Elementary).GetMethod("Hypot");
            System.Reflection.MethodInfo powerMethod =
                typeof(Elementary).GetMethod("Pow");
            System.Reflection.MethodInfo clipMethod =
                typeof(Elementary).GetMethod("Clip");
            System.Reflection.MethodInfo stepMethod =
                typeof(Elementary).GetMethod("Step", trigonometricFunctionArgumentTypes);
            System.Reflection.MethodInfo step2Method =
                typeof(Elementary).GetMethod("Step", powerArgumentType);

            System.Reflection.MethodInfo sqrtMethod =
                typeof(System.Math).GetMethod("Sqrt");
            System.Reflection.MethodInfo expMethod =
                typeof(System.Math).GetMethod("Exp");
            System.Reflection.MethodInfo maxMethod =
                typeof(System.Math).GetMethod("Max", powerArgumentType);
            System.Reflection.MethodInfo minMethod =
                typeof(System.Math).GetMethod("Min", powerArgumentType);

            #endregion

            #region Subexpression definitions

            System.Linq.Expressions.Expression zero =
                System.Linq.Expressions.Expression.Constant(0.0);
            System.Linq.Expressions.Expression one =
                System.Linq.Expressions.Expression.Constant(1.0, typeof(double));
            System.Linq.Expressions.Expression oneInt =
                System.Linq.Expressions.Expression.Constant(1);
            System.Linq.Expressions.Expression two =
                System.Linq.Expressions.Expression.Constant(2.0, typeof(double));
            System.Linq.Expressions.ConstantExpression twoInt =
                System.Linq.Expressions.Expression.Constant(2);
            System.Linq.Expressions.Expression minus1 =
                System.Linq.Expressions.Expression.Constant(-1.0, typeof(double));
            System.Linq.Expressions.Expression PI =
                System.Linq.Expressions.Expression.Constant(Constants.PI, typeof(double));

            #endregion

            // The array is assigned to the cache field before the dictionaries are added, so all
            // three slots are filled before this method returns.
            System.Collections.Generic.Dictionary<System.Reflection.MethodInfo,
                System.Linq.Expressions.LambdaExpression>[]
                result = symbolicDerivatives = new System.Collections.Generic.Dictionary<
                    System.Reflection.MethodInfo, System.Linq.Expressions.LambdaExpression>[3];

            // Despite its name, this dictionary holds the derivatives with respect to the first
            // argument of every method, not only trigonometric ones.
            var cosDictionary =
                new System.Collections.Generic.Dictionary<System.Reflection.MethodInfo,
                    System.Linq.Expressions.LambdaExpression>();
            result[0] = cosDictionary;

            #region first argument methods

            cosDictionary.Add(
                sinMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Call(cosMethod, x),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            cosDictionary.Add(
                cosMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Negate(
                        System.Linq.Expressions.Expression.Call(sinMethod, x)),
                        new System.Linq.Expressions.ParameterExpression[] { x }));

            // d/dx tan x = 1 / cos^2 x, written with Power so the expression stays in double.
            cosDictionary.Add(
                tanMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Divide(
                one,
                System.Linq.Expressions.Expression.Power(
                    System.Linq.Expressions.Expression.Call(cosMethod, x),
                    two)),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            // The chain rule brings in a factor of pi because the argument is x*pi. For example,
            // d/dx SinPi(x) at x = 0 is pi * CosPi(0) = pi.
            cosDictionary.Add(
                sinPiMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Multiply(
                        PI, System.Linq.Expressions.Expression.Call(cosPiMethod, x)),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            cosDictionary.Add(
                cosPiMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Multiply(
                        System.Linq.Expressions.Expression.Negate(PI),
                        System.Linq.Expressions.Expression.Call(sinPiMethod, x)),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            cosDictionary.Add(
                tanPiMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Divide(
                        PI,
                        System.Linq.Expressions.Expression.Power(
                            System.Linq.Expressions.Expression.Call(cosPiMethod, x),
                            two)),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            cosDictionary.Add(
                asinhMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Divide(
                        one,
                        System.Linq.Expressions.Expression.Call(
                            sqrtMethod,
                            System.Linq.Expressions.Expression.Add(
                                one, System.Linq.Expressions.Expression.Power(x, two)))),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            cosDictionary.Add(
                acoshMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Divide(
                        one,
                        System.Linq.Expressions.Expression.Call(
                            sqrtMethod,
                            System.Linq.Expressions.Expression.Subtract(
                                System.Linq.Expressions.Expression.Power(x, two), one))),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            cosDictionary.Add(
                atanhMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Divide(
                        one,
                        System.Linq.Expressions.Expression.Subtract(
                            one, System.Linq.Expressions.Expression.Multiply(x, x))),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            cosDictionary.Add(
                asechMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Divide(
                        minus1,
                        System.Linq.Expressions.Expression.Multiply(
                            x,
                            System.Linq.Expressions.Expression.Call(sqrtMethod,
                                System.Linq.Expressions.Expression.Subtract(
                                    one, System.Linq.Expressions.Expression.Power(x, two))))),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            cosDictionary.Add(
                acschMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Divide(
                        minus1,
                        System.Linq.Expressions.Expression.Multiply(
                            x,
                            System.Linq.Expressions.Expression.Call(sqrtMethod,
                                System.Linq.Expressions.Expression.Add(
                                    System.Linq.Expressions.Expression.Power(x, two), one)))),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            cosDictionary.Add(
                acothMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Divide(
                        one,
                        System.Linq.Expressions.Expression.Subtract(
                            one, System.Linq.Expressions.Expression.Multiply(x, x))),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            cosDictionary.Add(
                expm1Method,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Call(expMethod, x),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            cosDictionary.Add(
                log1pMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Divide(
                        one, System.Linq.Expressions.Expression.Add(one, x)),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            cosDictionary.Add(
                sqrt1pxm1Method,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Divide(
                        System.Linq.Expressions.Expression.Constant(0.5),
                        System.Linq.Expressions.Expression.Call(sqrtMethod,
                            System.Linq.Expressions.Expression.Add(one, x))),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            // Partial derivative of sqrt(x^2 + y^2) with respect to x is x / Hypot(x, y). The
            // lambda takes both parameters so it matches Hypot's signature.
            cosDictionary.Add(
                hypotMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Divide(
                        x, System.Linq.Expressions.Expression.Call(hypotMethod, x, y)),
                    new System.Linq.Expressions.ParameterExpression[] { x, y }));

            // W' = W / (x*W + x) comes from differentiating W e^W = x. It is undefined at x = 0,
            // where the expression divides 0 by 0.
            cosDictionary.Add(
                lambertWMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Divide(
                        System.Linq.Expressions.Expression.Call(lambertWMethod, x),
                        System.Linq.Expressions.Expression.Add(
                            System.Linq.Expressions.Expression.Multiply(
                                x, System.Linq.Expressions.Expression.Call(lambertWMethod, x)),
                            x)),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            cosDictionary.Add(
                sincMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Divide(
                        System.Linq.Expressions.Expression.Subtract(
                            System.Linq.Expressions.Expression.Multiply(
                                System.Linq.Expressions.Expression.Multiply(PI, x),
                                System.Linq.Expressions.Expression.Call(cosPiMethod, x)),
                            System.Linq.Expressions.Expression.Call(sinPiMethod, x)),
                        System.Linq.Expressions.Expression.Multiply(
                            PI, System.Linq.Expressions.Expression.Power(x, two))),
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            // d/dx x^n = n * x^(n-1). The int n is converted to double for the product, and Pow is
            // called again with n - 1 as an int.
            cosDictionary.Add(
                powerMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Multiply(
                        System.Linq.Expressions.Expression.Convert(n, typeof(double)),
                        System.Linq.Expressions.Expression.Call(
                            powerMethod, x,
                            System.Linq.Expressions.Expression.Subtract(n, oneInt))),
                    new System.Linq.Expressions.ParameterExpression[] { x, n }));

            cosDictionary.Add(
                clipMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Condition(
                        System.Linq.Expressions.Expression.GreaterThanOrEqual(x,
                            System.Linq.Expressions.Expression.Call(minMethod, y, z)),
                        one, zero, typeof(double)),
                    new System.Linq.Expressions.ParameterExpression[] { x, y, z }));

            cosDictionary.Add(
                stepMethod,
                System.Linq.Expressions.Expression.Lambda(
                    zero,
                    new System.Linq.Expressions.ParameterExpression[] { x }));

            #endregion

            var arg2powerDictionary =
                new System.Collections.Generic.Dictionary<System.Reflection.MethodInfo,
            System.Linq.Expressions.LambdaExpression>();
            result[1] = arg2powerDictionary;

            #region second argument methods

            // Second-argument partial of Hypot: y / Hypot(x, y).
            arg2powerDictionary.Add(
                hypotMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Divide(
                        y, System.Linq.Expressions.Expression.Call(hypotMethod, x, y)),
                    new System.Linq.Expressions.ParameterExpression[] { x, y }));

            arg2powerDictionary.Add(
                clipMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Condition(
                        System.Linq.Expressions.Expression.And(
                            System.Linq.Expressions.Expression.GreaterThanOrEqual(y, x),
                            System.Linq.Expressions.Expression.GreaterThan(z, y)),
                        one, zero, typeof(double)),
                    new System.Linq.Expressions.ParameterExpression[] { x, y, z }));

            #endregion

            var arg3powerDictionary =
                new System.Collections.Generic.Dictionary<System.Reflection.MethodInfo,
                    System.Linq.Expressions.LambdaExpression>();
            result[2] = arg3powerDictionary;

            #region third argument methods

            arg3powerDictionary.Add(
                clipMethod,
                System.Linq.Expressions.Expression.Lambda(
                    System.Linq.Expressions.Expression.Condition(
                        System.Linq.Expressions.Expression.And(
                            System.Linq.Expressions.Expression.GreaterThanOrEqual(
                                z, x), System.Linq.Expressions.Expression.LessThan(z, y)),
                        one, zero, typeof(double)),
                    new System.Linq.Expressions.ParameterExpression[] { x, y, z }));

            #endregion

            return result;
        }

        /// <summary>
        /// Returns the larger of two double-precision floating-point numbers.
        /// </summary>
        /// <param name="x">The first of two double-precision floating-point numbers to compare.</param>
        /// <param name="y">The second of two double-precision floating-point numbers to compare.</param>
        /// <returns>The larger one, or the first number to compare if the numbers are equal,
        /// or NaN if any of the numbers is NaN.</returns>
        public static double Max(double x, double y)
        {
            // When x is NaN, x is returned. Comparisons with NaN are always false, so a NaN y
            // falls through to the else branch and is returned.
            if (x > y || IsNaN(x))
                return x;
            else
                return y;
        }

        /// <summary>
        /// Returns the larger of three double-precision floating-point numbers.
        /// </summary>
        /// <param name="x">The first of three double-precision floating-point numbers to compare.</param>
        /// <param name="y">The second of three double-precision floating-point numbers to compare.</param>
        /// <param name="z">The third of three double-precision floating-point numbers to compare.</param>
        /// <returns>The larger one, or the first number to compare if the numbers are equal,
        /// or NaN if any of the numbers is NaN.</returns>
        public static double Max(double x, double y, double z)
        {
            return Max(x, Max(y, z));
        }

        /// <summary>
        /// Returns the largest of a collection of double-precision floating-point numbers.
        /// </summary>
        /// <param name="values">An array of double-precision floating-point numbers.</param>
        /// <returns>The largest number in the values collection or NaN if any of the numbers is NaN.</returns>
        public static double Max(params double[] values)
        {
            // A null or empty array yields NaN rather than throwing.
            if (values == null || values.Length == 0)
                return double.NaN;

            double result = values[0];
            // Folds pairwise, so the two-argument NaN rule decides each step.
            for (int i = 1; i < values.Length; i++)
                result = Max(result, values[i]);

            return result;
        }

        /// <summary>
        /// Returns the smaller of two double-precision floating-point numbers.
        /// </summary>
        /// <param name="x">The first of two double-precision floating-point numbers to compare.</param>
        /// <param name="y">The second of two double-precision floating-point numbers to compare.</param>
        /// <returns>The smaller one, or the first number to compare if the numbers are equal,
        /// or NaN if any of the numbers is NaN.</returns>
        public static double Min(double x, double y)
        {
            // Mirror of Max: a NaN argument is returned.
            if (x < y || IsNaN(x))
                return x;
            else
                return y;
        }

        /// <summary>
        /// Returns the smaller of three double-precision floating-point numbers.
        /// </summary>
        /// <param name="x">The first of three double-precision floating-point numbers to compare.</param>
        /// <param name="y">The second of three double-precision floating-point numbers to compare.</param>
        /// <param name="z">The third of three double-precision floating-point numbers to compare.</param>
        /// <returns>The smaller one, or the first number to compare if the numbers are equal,
        /// or NaN if any of the numbers is NaN.</returns>
        public static double Min(double x, double y, double z)
        {
            return Min(x, Min(y, z));
        }

        /// <summary>
        /// Returns the smallest of a collection of double-precision floating-point numbers.
        /// </summary>
        /// <param name="values">An array of double-precision floating-point numbers.</param>
        /// <returns>The smallest number in the values collection or NaN if any of the numbers is NaN.</returns>
        public static double Min(params double[] values)
        {
            // A null or empty array yields NaN rather than throwing.
            if (values == null || values.Length == 0)
                return double.NaN;

            double result = values[0];
            for (int i = 1; i < values.Length; i++)
                result = Min(result, values[i]);

            return result;
        }

        /// <summary>
        /// Returns the larger of two single-precision floating-point numbers.
        /// </summary>
        /// <param name="x">The first of two single-precision floating-point numbers to compare.</param>
        /// <param name="y">The second of two single-precision floating-point numbers to compare.</param>
        /// <returns>The larger one, or the first number to compare if the numbers are equal,
        /// or NaN if any of the numbers is NaN.</returns>
        public static float Max(float x, float y)
        {
            if (x > y || IsNaN(x))
                return x;
            else
                return y;
        }

        /// <summary>
        /// Returns the larger of three single-precision floating-point numbers.
        /// </summary>
        /// <param name="x">The first of three single-precision floating-point numbers to compare.</param>
        /// <param name="y">The second of three single-precision floating-point numbers to compare.</param>
        /// <param name="z">The third of three single-precision floating-point numbers to compare.</param>
        /// <returns>The larger one, or the first number to compare if the numbers are equal,
        /// or NaN if any of the numbers is NaN.</returns>
        public static float Max(float x, float y, float z)
        {
            return Elementary.Max(x, Elementary.Max(y, z));
        }

        /// <summary>
        /// Returns the largest of a collection of single-precision floating-point numbers.
        /// </summary>
        /// <param name="values">An array of single-precision floating-point numbers.</param>
        /// <returns>The largest number in the values collection or NaN if any of the numbers is NaN.</returns>
        public static float Max(params float[] values)
        {
            // A null or empty array yields float.NaN rather than throwing.
            if (values == null || values.Length == 0)
                return float.NaN;

            float result = values[0];
            for (int i = 1; i < values.Length; i++)
                result = Max(result, values[i]);

            return result;
        }

        /// <summary>
        /// Returns the smaller of two single-precision floating-point numbers.
        /// </summary>
        /// <param name="x">The first of two single-precision floating-point numbers to compare.</param>
        /// <param name="y">The second of two single-precision floating-point numbers to compare.</param>
        /// <returns>The smaller one, or the first number to compare if the numbers are equal,
        /// or NaN if any of the numbers is NaN.</returns>
        public static float Min(float x, float y)
        {
            if (x < y || IsNaN(x))
                return x;
            else
                return y;
        }

        /// <summary>
        /// Returns the smaller of three single-precision floating-point numbers.
        /// </summary>
        /// <param name="x">The first of three single-precision floating-point numbers to compare.</param>
        /// <param name="y">The second of three single-precision floating-point numbers to compare.</param>
        /// <param name="z">The third of three single-precision floating-point numbers to compare.</param>
        /// <returns>The smaller one, or the first number to compare if the numbers are equal,
        /// or NaN if any of the numbers is NaN.</returns>
        public static float Min(float x, float y, float z)
        {
            return Elementary.Min(x, Elementary.Min(y, z));
        }

        /// <summary>
        /// Returns the smallest of a collection of single-precision floating-point numbers.
        /// </summary>
        /// <param name="values">An array of single-precision floating-point numbers.</param>
        /// <returns>The smallest number in the values collection or NaN if any of the numbers is NaN.</returns>
        public static float Min(params float[] values)
        {
            // A null or empty array yields float.NaN rather than throwing.
            if (values == null || values.Length == 0)
                return float.NaN;

            float result = values[0];
            for (int i = 1; i < values.Length; i++)
                result = Min(result, values[i]);

            return result;
        }

        /// <summary>
        /// Returns true if the given value is NaN, otherwise false.
        /// </summary>
        public static bool IsNaN(double x)
        {
            long bits = System.BitConverter.DoubleToInt64Bits(x);
            // Clearing the sign bit leaves the magnitude bits. Infinity has the exponent all ones
            // and a zero mantissa, so any pattern above it is a NaN of either sign.
            return (bits & 0x7FFFFFFFFFFFFFFFL) > 0x7FF0000000000000L;
        }

        /// <summary>
        /// Returns true if the given value is finite (not NaN and not Infinity), otherwise false.
        /// </summary>
        public static bool IsFinite(double x)
        {
            long bits = System.BitConverter.DoubleToInt64Bits(x);
            // Takes the exponent field from the upper 32 bits. A value is finite exactly when that
            // field is not all ones, so 0x7FF00000 itself means infinity or NaN.
            var int1 = (int)((bits >> 32) & 0x7FF00000L);
            return int1 < 0x7FF00000;
        }

        /// <summary>
        /// Returns true if the given value is infinity, otherwise false.
        /// </summary>
        public static bool IsInfinite(double x)
        {
            long bits = System.BitConverter.DoubleToInt64Bits(x);
            // Only an all-ones exponent with a zero mantissa equals this pattern, for either sign.
            return (bits & 0x7FFFFFFFFFFFFFFFL) == 0x7FF0000000000000L;
        }

        /// <summary>
        /// Returns true if the given value is NaN, otherwise false.
        /// </summary>
        public static bool IsNaN(float x)
        {
            return float.IsNaN(x);
        }

        /// <summary>
        /// Returns true if the given value is finite (not NaN and not Infinity), otherwise false.
        /// </summary>
        public static bool IsFinite(float x)
        {
            return !float.IsInfinity(x) && !float.IsNaN(x);
        }

        /// <summary>
        /// Returns true if the given value is infinity, otherwise false.
        /// </summary>
        public static bool IsInfinite(float x)
        {
            return float.IsInfinity(x);
        }

        /// <summary>
        /// Gives 0 for finite input and NaN otherwise, so adding the result to a value passes a
        /// non-finite input on as NaN.
        /// </summary>
        internal static double IfNotFinite(double a)
        {
            if (!IsFinite(a))
                return double.NaN;
            return 0.0;
        }

        internal static float IfNotFinite(float a)
        {
            if (!IsFinite(a))
                return float.NaN;
            return 0f;
        }

        internal static Complex<double> IfNotFinite(Complex<double> a)
        {
            return new Complex<double>(IfNotFinite(a.Re), IfNotFinite(a.Im));
        }

        internal static Complex<float> IfNotFinite(Complex<float> a)
        {
            return new Complex<float>(IfNotFinite(a.Re), IfNotFinite(a.Im));
        }

        /// <summary>
        /// Computes the sinc function: sinc(x) = sin(PI*x) / (PI*x).
        /// </summary>
        public static double Sinc(double x)
        {
            // sinc(0) is defined as the limit 1, which avoids 0/0.
            if (x == 0.0)
                return 1.0;
            if (IsNaN(x))
                return x;
            else
                return Math.Sin(Constants.PI * x) / (Constants.PI * x);
        }

        /// <summary>
        /// Computes exp(x) - 1 accurately for small x.
        /// </summary>
        public static double ExpMinus1(double x)
        {
            // Outside this interval, Math.Exp(x) - 1 loses little to cancellation. NaN fails both
            // comparisons and is caught on the next test.
            if (x < -0.6931471805599453 || x > 0.4054651081081645)
                return Math.Exp(x) - 1.0;
            else if (IsNaN(x))
                return x;
            else if (Math.Abs(x) < 0.08)
            {
                // Taylor series x + x^2/2! + x^3/3! + ..., summed until adding a term no longer
                // changes the sum. For |x| < 0.08 this takes only a few terms.
                double numerator = x;
                double term = x;
                double last;
                double i = 2.0;
                do
                {
                    term *= x / i;
                    last = numerator;
                    numerator += term;
                    i += 1.0;
                } while (last != numerator);

                return numerator;
            }
            else
            {
                // Between the series range and the direct range, a rational correction is used: x
                // times (constant + P(x)/Q(x)).
                return x * (1.028127670288086 +
                    Special.EvaluatePolynomial(logp1Numerator, x) /
                    Special.EvaluatePolynomial(logp1Denominator, x));
            }
        }

        /// <summary>
        /// Computes the logistic function.
        /// </summary>
        public static double Logistic(double x)
        {
            // For very negative x, Math.Exp(-x) overflows to infinity and the result is exactly 0.
            return 1.0 / (1.0 + Math.Exp(-x));
        }

        /// <summary>
        /// Computes the log-logistic function, which is the logarithm of the logistic function.
        /// </summary>
        public static double LogLogistic(double x)
        {
            // Splitting on the sign keeps the exp argument non-positive, so it never overflows.
            // For x <= 0, log(1/(1+e^-x)) = x - log(1 + e^x).
            if (x > 0.0)
                return -Log1PlusX(Math.Exp(-x));
            else
                return x - Log1PlusX(Math.Exp(x));
        }

        /// <summary>
        /// Computes log(sum(exp(values))) accurately.
        /// </summary>
        public static double LogSumExp(Vector<double> values)
        {
            CheckArgument.IsNotNull(values, "values");

            // Shifting by the maximum makes the largest term e^0 = 1, so no exponential overflows
            // and the sum is at least 1.
            var maxValue = values.Max();

            double sumExp = 0.0;
            for (int i = 0; i < values.Length; i++)
            {
                var diff = values.GetValue(i) - maxValue;
                // Terms below e^-40 (about 4e-18) are too small to change a sum of at least 1 in
                // double precision, so they are skipped.
                if (diff > -40)
                {
                    sumExp += Math.Exp(diff);
                }
            }

            return maxValue + Math.Log(sumExp);
        }

        /// <summary>
        /// Computes log(x + 1), also for small x.
        /// </summary>
        public static double Log1PlusX(double x)
        {
            if (IsNaN(x))
                return x;
            // log(1+x) is undefined at and below x = -1, so these inputs throw rather than
            // returning NaN or -infinity.
            if (x <= -1.0)
                throw new System.ArgumentOutOfRangeException("x");

            double onePlusX = 1.0 + x;
            // If 1 + x rounds to exactly 1, |x| is below half an ulp of 1, and log(1+x) equals x
            // to double precision.
            if (onePlusX == 1.0)
                return x;

            double xSquared = x * x;
            // For small x, a truncated series x - x^2/2 + x^3/3 - ... up to x^8 is accurate. Below
            // x^2 = 1e-12, two terms suffice.
            if (xSquared < 6.0554544523933395E-6)
            {
                if (xSquared < 1.0E-12)
                    return x * (1.0 - 0.5 * x);
                return x * (1.0 +
                    x * (-0.5 +
                    x * ( 0.3333333333333333 +
                    x * (-0.25 +
                    x * ( 0.2 +
                    x * (-0.16666666666666666 +
                    x * ( 0.14285714285714285 +
                    x *   0.125)))))));
            }
            else
            {
                // onePlusX holds 1+x with a rounding error. Scaling log(onePlusX) by x / (onePlusX
                // - 1) corrects for that error. Without it, small x would lose most of their
                // digits.
                double onePlusXlessOne = onePlusX - 1.0;
                return Math.Log(onePlusX) * (x / onePlusXlessOne);
            }
        }

        /// <summary>
        /// Computes sqrt(x+1)-1, also for small x.
        /// </summary>
        public static double Sqrt1pxm1(double x)
        {
            // The direct form cancels when x is small. For example, x = 1e-10 gives
            // 1.000000082740371e-10 instead of 5e-11.
            double result = Math.Sqrt(1.0 + x) - 1.0;
            // One correction step toward the root of r^2 + 2r = x restores the digits lost to
            // cancellation. It is only applied where the result is small and cancellation matters.
            if (result < 0.5)
                result += 0.5 * (x - result * (result + 2.0)) / (result + 1.0);
            return result;
        }

        /// <summary>
        /// Raises x to the integer power n.
        /// </summary>
        /// <param name="x">The base.</param>
        /// <param name="n">The exponent. May be any integer.</param>
        public static double Pow(double x, int n)
        {
            // Squaring is checked before the switch because it is the most frequent exponent.
            if (n == 2) // handle this case fast
                return x * x;
            return IntegerPower(x, n);
        }

        private static double IntegerPower(double x, int n)
        {
            // Exponents 0 to 20 use fixed chains of squarings and products. For example, case 6
            // squares x and cubes that result, so x^2 cubed is x^6.
            switch (n)
            {
                case 0:
                    return 1.0;
                case 1:
                    return x;
                case 3:
                    return x * x * x;
                case 4:
                    x *= x;
                    return x * x;
                case 5:
                    double x4 = x * x;
                    return x4 * x4 * x;
                case 6:
                    double x3 = x * x;
                    return x3 * x3 * x3;
                case 7:
                    double x6 = x * x;
                    double x76 = x6 * x6;
                    return x76 * x6 * x;
                case 8:
                    x *= x;
                    x *= x;
                    return x * x;
                case 9:
                    x = x * x * x;
                    return x * x * x;
                case 10:
                    x *= x;
                    double x8 = x * x;
                    return x8 * x8 * x;
                case 11:
                    double x11 = x * x;
                    double xx11 = x11 * x11;
                    return xx11 * xx11 * x11 * x;
                case 12:
                    x *= x;
                    x *= x;
                    return x * x * x;
                case 13:
                    double x41 = x * x;
                    double x61 = x41 * x41;
                    return x61 * x61 * x61 * x;
                case 14:
                    x *= x;
                    double x31 = x * x;
                    double x62 = x31 * x31;
                    return x62 * x31 * x;
                case 15:
                    x = x * x * x;
                    double x32 = x * x;
                    return x32 * x32 * x;
                case 16:
                    x *= x;
                    x *= x;
                    x *= x;
                    return x * x;
                case 17:
                    double x7 = x * x;
                    x7 *= x7;
                    x7 *= x7;
                    return x7 * x7 * x;
                case 18:
                    x *= x;
                    x = x * x * x;
                    return x * x * x;
                case 19:
                    double xx = x * x;
                    double xxx = xx * x;
                    xx *= xx;
                    xx *= xx;
                    return xx * xx * xxx;
                case 20:
                    x *= x;
                    x *= x;
                    double xx3 = x * x;
                    return xx3 * xx3 * x;
            }

			// Handle negative powers
			if (n < 0)
            {
                // A zero base with a negative exponent gives infinity. For odd n, 1.0 / x keeps
                // the sign of zero, so -0 gives -infinity.
                if (x == 0.0)
                {
                    if ((n & 1) == 0)
                        return double.PositiveInfinity;
                    else
                        return 1.0 / x;
                }
                else
                    return 1.0 / (n == int.MinValue ? IntegerPower(x, int.MaxValue) * x : IntegerPower(x, -n));
            }

			// Handle arbitrary positive power
			while ((n & 1) == 0)
			{
				// Trailing zero bits of n are removed by squaring the base. For n = 24, x becomes
				// x^8 and n becomes 3.
				x *= x;
				n >>= 1;
			}

			// Binary exponentiation: n is now odd, so z starts at x, and each remaining set bit
			// multiplies in the current square. For n = 3 with base x^8, this gives x^8 * x^16 =
			// x^24.
			double temp = x;
			double z = x;
			n >>= 1;

			while (n > 0)
			{
				temp *= temp;
				if ((n & 1) != 0)
					z *= temp;
				n >>= 1;
			}

			return z;
		}

		/// <summary>
		/// <para>
		/// Compute the hypotenuse.</para>
		/// <para>
		/// Compute sqrt(a^2 + b^2) with no overflow or destructive underflow,
		/// i.e. the length of the hypotenuse, or the distance to (a, b) from
		/// the origin.</para>
		/// </summary>
		/// <param name="a">Dimension 1 length.</param>
		/// <param name="b">Dimension 2 length.</param>
		/// <returns>sqrt(a^2 + b^2)</returns>
		public static double Hypot(double a, double b)
		{
			// Signs do not affect the length, so both values are made nonnegative first.
			a = System.Math.Abs(a);
			b = System.Math.Abs(b);
			// Infinity is tested before any division. An infinite leg gives +infinity even when
			// the other leg is NaN.
			if (IsInfinite(a) || IsInfinite(b))
				return System.Double.PositiveInfinity;

			if (a > b)
			{
				// Dividing by the larger leg keeps r <= 1, so r*r cannot overflow. For example, a
				// = 3, b = 4 gives 4 * sqrt(1 + 0.5625) = 5.
				double r = b / a;
				return a * System.Math.Sqrt(1.0 + r * r);
			}
			else if (a == 0.0)
				return b;
			else // a <= b
			{
				double r = a / b;
				return b * System.Math.Sqrt(1.0 + r * r);
			}
		}

		/// <summary>
		/// Each entry holds 24 bits. GetInvPi reads them as one continuous bit string, entry 0
		/// first.
		/// </summary>
		private static readonly uint[] _coefficients =
		{
			10680707u, 7228996u, 1387004u, 2578385u, 16069853u, 12639074u, 9804092u,
			4427841u, 16666979u, 11263675u, 12935607u, 2387514u, 4345298u, 14681673u,
			3074569u, 13734428u, 16653803u, 1880361u, 10960616u, 8533493u, 3062596u,
			8710556u, 7349940u, 6258241u, 3772886u, 3769171u, 3798172u, 8675211u,
			12450088u, 3874808u, 9961438u, 366607u, 15675153u, 9132554u, 7151469u,
			3571407u, 2607881u, 12013382u, 4155038u, 6285869u, 7677882u, 13102053u,
			15825725u, 473591u, 9065106u, 15363067u, 6271263u, 9264392u
		};

		/// <summary>
		/// Returns the 24 bits of 2/pi that start at the given bit position, scaled to that position.
		/// </summary>
		private static double GetInvPi(int e)
		{
			// Bit positions are 1-based on entry and 0-based after the decrement. A window that
			// ends before the first bit contributes nothing.
			if (--e + 24 <= 0)
				return 0.0;

			ulong piBits;
			// For a window that starts before the first entry, the leading part shifts off and
			// only the top bits of entry 0 remain.
			if (e < 0)
				piBits = _coefficients[0] >> (24 - (e + 24));
			else
			{
				// i is the entry index and j the bit offset within it. For a window that straddles
				// two entries, their bits are joined and masked to 24 bits.
				int i = e / 24;
				int j = e - i * 24;

				if (j == 0)
					piBits = _coefficients[i];
				else
					piBits = ((_coefficients[i] << j) + (_coefficients[i + 1] >> (24 - j))) & 0xFFFFFF;
			}

			double scale = 1.0;
			int se = e + 24;

			// scale is 2^-(e+24), so the 24-bit integer lands at its true place value. It is built
			// by writing the exponent field directly. Below 2^-1022 it is a subnormal with a
			// single mantissa bit set, and beyond that range it is 0. For example, e = 0 gives se
			// = 24, an exponent field of 999, and scale 2^-24.
			if (se < 1023)
				scale = BitConverter.Int64BitsToDouble(((1023 - se) * (long)0x00100000) << 32);
			else if (se <= 1074)
				scale = BitConverter.Int64BitsToDouble(1L << (1074 - se));
			else
				scale = 0;

			return (piBits * scale);
		}

		/// <summary>
		/// Calculates x - N*pi/2 accurately where N is an integer, also for very
		/// large arguments, and returns the last two bits of N in n.
		/// For NaN, n is set to -1 and NaN is returned.
		/// </summary>
		internal static double RemPiOver2(double x, out int n)
		{
			long bits;

			const double piOver2 = 1.5707963267948966;

			const double twoOverPi0 = 0.6366197723675814;
			const double piOver2Part1 = 1.5707963109016418;
			const double piOver2Part2 = 1.5893254712295857E-8;
			const double piOver2Part3 = 6.123233995736766E-17;

			// Up to 2^24, the quotient fits in few bits, and pi/2 split into three parts with
			// short leading mantissas keeps each product quotient*part nearly exact. Subtracting
			// them in order avoids the cancellation of a single x - N*pi/2.
			if (Math.Abs(x) <= 16777216.0)
			{
				double xQuotient = Math.Round(x * twoOverPi0);
				x -= xQuotient * piOver2Part1;
				x -= xQuotient * piOver2Part2;
				x -= xQuotient * piOver2Part3;
				// Only N mod 4 is kept, since the quadrant is all the callers use.
				n = ((int)xQuotient) & 3;
				return x;
			}

			else if (IsNaN(x))
			{
				// n = -1 makes the callers' quadrant switch fall through to its NaN case.
				n = -1;
				return double.NaN;
			}

			// Argument is large, reduce to small argument in [-pi/4, pi/4]
			n = 0;
			bits = BitConverter.DoubleToInt64Bits(x);
			// Unbiased binary exponent of x, used to choose which bits of the multiplier table
			// matter at this magnitude.
			int exponent = (int)((bits >> 52) & 0x7FF) - 1023;

			if (exponent < 1)
			{
				n = 0;
				return x;
			}

			// Calculate the position in _coefficients relevant to the size of
			// the argument.
			int e = (exponent - 52);

			// Split x into three parts
			double t = BitConverter.Int64BitsToDouble(
				BitConverter.DoubleToInt64Bits(x) & unchecked((long)0xFFFFFFFFFF000000UL));
			x -= t;
			double t2 = BitConverter.Int64BitsToDouble(
					BitConverter.DoubleToInt64Bits(x) & unchecked((long)0xFFFFFFFFFF000000UL));
			double r = x - t2;

			int i = e - 1;

			double
				t0 = GetInvPi(i),
				t24 = GetInvPi(i + 24),
				t48 = GetInvPi(i + 48),
				t72 = GetInvPi(i + 72),
				t96 = GetInvPi(i + 96);

			// Only the quotient mod 4 and the fraction are needed, so whole multiples of 4 are
			// dropped. The leading partial products are reduced at once because they are the
			// largest.
			double
				w0 = (t0 * t) % 4.0,
				w24 = (t24 * t) % 4.0,
				w48 = (t48 * t),
				w72 = (t72 * t),
				w96 = (t96 * t),
				w120 = 0.0;

			if (t2 != 0.0)
			{
				w24 = (w24 + t0 * t2) % 4.0;
				w48 += t24 * t2;
				w72 += t48 * t2;
				w96 += t72 * t2;
				w120 = t96 * t2;
			}

			if (r != 0.0)
			{
				w48 += t0 * r;
				w72 += t24 * r;
				w96 += t48 * r;
				w120 += t72 * r;
			}

			// Each partial is reduced mod 4 again, so the sum stays small and accurate.
			w0 %= 4.0;
			w24 %= 4.0;
			w48 %= 4.0;
			w72 %= 4.0;
			w96 %= 4.0;
			w120 %= 4.0;

			// qq is the rounded sum. wQq recovers the rounding error of that sum, so the fraction
			// keeps more bits than qq alone.
			double
				qq = w0 + (w24 + (w48 + (w72 + (w96 + w120)))),
				wQq = w0 - qq + w24 + w48 + w72 + w96 + w120;

			// If the error term is under one ulp of 1, the fraction may have cancelled. In that
			// case two more 24-bit chunks are added for extra precision.
			if (Math.Abs(wQq) < 2.2204460492503131E-16)
			{
				double t120 = GetInvPi(i + 120);
				w120 += t120 * t;
				double w144 = t120 * t2 + t96 * r;
				double t144 = GetInvPi(i + 144);
				w144 += t144 * t;
				qq = w0 + (w24 + (w48 + (w72 + (w96 + (w120 + w144)))));
				wQq = w0 - qq + w24 + w48 + w72 + w96 + w120 + w144;
			}

			// Adding 0.5 before the cast picks the nearest integer for nonnegative qq. The
			// remainder qq - n + wQq is then about in [-0.5, 0.5], which becomes [-pi/4, pi/4]
			// after scaling.
			n = (int)(qq + 0.5);
			qq = qq - n + wQq;
			n = n & 3;
			return qq * piOver2;
		}

		internal static double PhaseAngle(double phaseAngle)
		{
			return phaseAngle % (2.0 * Constants.PI);
		}

		/// <summary>
		/// Computes the sine of the given angle (in radians).
		/// </summary>
		public static double Sin(double angle)
		{
			// Below pi, Math.Sin is used directly, and the reduction runs only for larger angles.
			if (Math.Abs(angle) < Constants.PI)
				return Math.Sin(angle);

			// Argument reduction with respect to piOver2

			int k;
			angle = RemPiOver2(angle, out k);

			// sin(r + k*pi/2) cycles through sin, cos, -sin and -cos as k goes from 0 to 3. k = -1
			// marks NaN.
			switch (k)
			{
				case 0:
					return Math.Sin(angle);
				case 1:
					return Math.Cos(angle);
				case 2:
					return -Math.Sin(angle);
				case 3:
					return -Math.Cos(angle);
				default:
					return double.NaN;
			}
		}

		/// <summary>
		/// Computes the cosine of the given angle (in radians).
		/// </summary>
		public static double Cos(double angle)
		{
			// Cosine is even, so the reduction only has to handle nonnegative angles.
			angle = Math.Abs(angle);

			if (angle < 2.0 * Constants.PI)
				return Math.Cos(angle);

			// Argument reduction with respect to piOver2
			int k;
			angle = RemPiOver2(angle, out k);

			// cos(r + k*pi/2) cycles through cos, -sin, -cos and sin as k goes from 0 to 3.
			switch (k)
			{
				case 0:
					return Math.Cos(angle);
				case 1:
					return -Math.Sin(angle);
				case 2:
					return -Math.Cos(angle);
				case 3:
					return Math.Sin(angle);
				default:
					return double.NaN;
			}
		}

		/// <summary>
		/// Computes the tangent of the given angle (in radians).
		/// </summary>
		public static double Tan(double angle)
		{
			if (Math.Abs(angle) < 2.0 * Constants.PI)
				return Math.Tan(angle);

			// Argument reduction with respect to piOver2
			int k;
			angle = RemPiOver2(angle, out k);

			double s = Math.Sin(angle);
			double c = Math.Cos(angle);

			// k < 0 comes only from a NaN input.
			if (k < 0) return double.NaN;
			// For odd k, tan(r + pi/2) = -cos r / sin r, so the quotient is flipped.
			if ((k & 1) == 0)
				return s / c;
			return -c / s;
		}

		#region Trigonometric functions in pi multiples

		/// <summary>
		/// Computes the sine of x * pi.
		/// </summary>
		public static double SinPi(double x)
		{
			// Subtracting the nearest even integer leaves x in [-1, 1] without changing sin(pi*x).
			// For example, 3.25 becomes -0.75.
			x -= 2.0 * Math.Round(x / 2.0);

			// Integers and half-integers get exact values. Multiplying by the rounded pi would
			// give a tiny nonzero sine at integers instead of 0.
			if (Math.Abs(x) == 1.0)
				return 0.0;
			else if (Math.Abs(x) == 0.5)
			{
				if (x > 0.0)
					return 1.0;
				return -1.0;
			}

			return Math.Sin(x * Math.PI);
		}

		/// <summary>
		/// Computes the cosine of x * pi.
		/// </summary>
		public static double CosPi(double x)
		{
			x -= 2.0 * Math.Round(x / 2.0);

			// At odd integers cos(pi*x) is exactly -1, and at half-integers it is exactly 0. This
			// avoids a value near 6e-17 from the rounded pi.
			if (Math.Abs(x) == 1.0)
				return -1.0;
			else if (Math.Abs(x) == 0.5)
				return 0.0;

			return Math.Cos(x * Math.PI);
		}

		/// <summary>
		/// Computes the tangent of x * pi.
		/// </summary>
		public static double TanPi(double x)
		{
			x -= 2.0 * Math.Round(x / 2.0);

			// At integers the tangent is exactly 0. At half-integers it is a pole, and the
			// infinity's sign follows the sign of the reduced x.
			if (Math.Abs(x) == 1.0)
				return 0.0;
			else if (Math.Abs(x) == 0.5)
			{
				if (x > 0.0)
					return double.PositiveInfinity;
				else
					return double.NegativeInfinity;
			}

			return Math.Tan(x * Math.PI);
		}

		#endregion

		#region Hyperbolic functions

		/// <summary>
		/// Computes the hyperbolic cosine of x.
		/// </summary>
		public static double Cosh(double x)
		{
			return Math.Cosh(x);
		}

		/// <summary>
		/// Computes the hyperbolic sine of x.
		/// </summary>
		public static double Sinh(double x)
		{
			return Math.Sinh(x);
		}

		/// <summary>
		/// Computes the hyperbolic tangent of x.
		/// </summary>
		public static double Tanh(double x)
		{
			return Math.Tanh(x);
		}

		/// <summary>
		/// Computes the hyperbolic secant of x.
		/// </summary>
		public static double Sech(double x)
		{
			return 1.0 / Math.Cosh(x);
		}

		/// <summary>
		/// Computes the hyperbolic cosecant of x.
		/// </summary>
		public static double Csch(double x)
		{
			return 1.0 / Math.Sinh(x);
		}

		/// <summary>
		/// Computes the hyperbolic cotangent of x.
		/// </summary>
		public static double Coth(double x)
		{
			return 1.0 / Math.Tanh(x);
		}

		/// <summary>
		/// Computes the inverse hyperbolic cosine (acosh) of x.
		/// </summary>
		public static double Acosh(double x)
		{
			// Writing !(x >= 1) also sends NaN to the NaN result.
			if (!(x >= 1))
				return double.NaN;
			else if (x > 1E9)
				return Math.Log(x) + Constants.LogOf2;

			// (x+1)(x-1) instead of x*x - 1 keeps accuracy near x = 1.
			return Math.Log(x + Math.Sqrt((x + 1) * (x - 1)));
		}

		/// <summary>
		/// Computes the inverse hyperbolic sine (asinh) of x.
		/// </summary>
		public static double Asinh(double x)
		{
			if (IsNaN(x))
				return x;
			else if (x > 1E9)
				return Math.Log(x) + Constants.LogOf2;
			else if (x < -1E9)
				return -(Math.Log(-x) + Constants.LogOf2);
			else if (x < 0.0)
				return -Log1PlusX(Sqrt1pxm1(x * x) - x);
			return Log1PlusX(x + Sqrt1pxm1(x * x));
		}

		/// <summary>
		/// Computes the inverse hyperbolic tangent (atanh) of x.
		/// </summary>
		public static double Atanh(double x)
		{
			if (x < -1.0 || x > 1.0)
				return Double.NaN;
			else if (Math.Abs(x) == 1.0)
			{
				if (x > 0.0)
					return Double.PositiveInfinity;
				else
					return Double.NegativeInfinity;
			}

			// atanh x = 0.5 * log((1+x)/(1-x)), and (1+x)/(1-x) = 1 + 2x/(1-x), so Log1PlusX keeps
			// small x accurate.
			return 0.5 * Log1PlusX(2.0 * x / (1.0 - x));
		}

		/// <summary>
		/// Computes the inverse hyperbolic secant (asech) of x.
		/// </summary>
		public static double Asech(double x)
		{
			// asech is defined only on (0, 1], where 1/x >= 1 is a valid argument for Acosh.
			if (x <= 0.0 || x > 1.0)
				return double.NaN;

			return Acosh(1.0 / x);
		}

		/// <summary>
		/// Computes the inverse hyperbolic cosecant (acsch) of x.
		/// </summary>
		public static double Acsch(double x)
		{
			return Asinh(1.0 / x);
		}

		/// <summary>
		/// Computes the inverse hyperbolic cotangent (acoth) of x.
		/// </summary>
		public static double Acoth(double x)
		{
			// acoth is undefined on (-1, 1), and NaN is returned there.
			if (x > -1.0 && x < 1.0)
				return double.NaN;

			// acoth x = 0.5 * log((x+1)/(x-1)), and (x+1)/(x-1) = 1 + 2/(x-1). For example, x = 3
			// gives 0.5 * log 2.
			return 0.5 * Log1PlusX(2.0 / (x - 1.0));
		}

		/// <summary>
		/// Computes the Lambert W function, a.k.a. Omega(x).
		/// </summary>
		public static double LambertW(double x)
		{
			// W is real only for x >= -1/e, and inputs below that branch point throw.
			if (x * Constants.E < -1)
				throw new System.ArgumentOutOfRangeException("x");

			// initial guess

			double w = 0;

			if (x < 0)
			{
				double p = Constants.Sqrt2 * Math.Sqrt(1 + Constants.E * x);
				w = (0.5000000025411037 + p * (2.077082690400045 + p * (1.4275043714348843 + p * 0.18169293085614638))) /
                    (1 + p * (1.3257391022094323 + p * (0.43856420102046717 + p * 0.0265500411085822))) - 1.5;
			}

			// Rational initial guesses are fitted over separate ranges of x. For very large x, the
			// asymptotic series log x - log log x + ... is used.
			if (x < 0.3)
				w = (0.9999999895876847 + x * (2.036796940761462 + x * (0.40989120652325517 - x * 0.05518013562903443))) /
                    (1 + x * (3.036793688437895 + x * 1.946848705270381));
			else if (x < 2.3)
				w = (0.00006913700206362319 + x * (0.9989119650738613 + x * (1.6699417741103892 +
                     x * (0.45463995685440306 + x * 0.006280564915844532)))) /
                    (1 + x * (2.661987382297955 + x * (1.6538505709215219 + x * 0.20277327219972122)));
			else if (x < 10.3)
				w = (0.01976952864697059 + x * (0.9125515918126954 + x * (0.4555609897440229 +
                    x * (0.030507319010741406 + x * 0.00007958370460272844)))) /
                    (1 + x * (1.2250936530860326 + x * (0.26576871286495957 + x * 0.009443553729592047)));
			else if (x < 25000)
			{
				// v maps [1000, 25000) roughly onto [-1, 1] for this fit.
				double v = (x - 13000) / 12000;
				w = (7.463270151357106 + v * (11.012438386596848 + v * 3.8836808096898814)) /
                    (1 + v * (1.3667593539934748 + v * (0.42189887531405906 - v * 0.008576041097455937)));
			}
			else
			{
				double lx = Math.Log(x);
				double p1 = 1.0 / lx;
				double p2 = Math.Log(lx);
				w = lx - p2 + p2 * p1 * (1 + p1 * (0.5 * (p2 - 2.0) + p1 * (6.0 + p2 * (2.0 * p2 - 9.0))));
			}

			// Refine the guess with Newton iterations.

			double diff;
			// Newton's method on f(w) = w e^w - x, with step f/f' = (w e^w - x) / ((w+1) e^w). It
			// stops when a step is no larger than 1e-10.
			do
			{
				double wRacket = Math.Exp(w);
				diff = (w * wRacket - x) / ((w + 1) * wRacket);
				w -= diff;
			}
			while (Math.Abs(diff) > 1E-10);

			return w;
		}

		#endregion

		#region Functions with raw arguments

		/// <summary>
		/// Returns 1 if x is nonnegative, 0 otherwise.
		/// </summary>
		public static double Step(double x)
		{
			// NaN fails both comparisons and reaches the last line, where it is returned
			// unchanged.
			if (x >= 0d) // handle NaN also
				return 1d;
			else if (x < 0)
				return 0d;

			return x;
		}

		/// <summary>
		/// Returns 1 if x is greater than or equal to x0, 0 otherwise.
		/// </summary>
		public static double Step(double x0, double x)
		{
			// If either argument is NaN, both comparisons fail and the sum, which is NaN, is
			// returned.
			if (x >= x0)
				return 1d;
			else if (x < x0)
				return 0d;

			return x + x0;
		}

		/// <summary>
		/// Clips x to the given interval.
		/// </summary>
		public static double Clip(double lowerBound, double upperBound, double x)
		{
			return Math.Max(lowerBound, Math.Min(upperBound, x));
		}

		#endregion

		/// <summary>
		/// Calculates sign(value) * max(abs(value) - threshold, 0.0). This function is a special case of
		/// the positive-part function with threshold shifting.
		/// </summary>
		public static double SoftThreshold(double value, double threshold)
		{
			// Shrinks toward zero by threshold and gives 0 inside [-threshold, threshold]. For
			// example, (5, 2) gives 3 and (-1, 2) gives 0.
			return Math.Sign(value) * Math.Max(Math.Abs(value) - threshold, 0.0);
		}

		/// <summary>
		/// Generates a sequence of powers of the given value, starting at startExponent
		/// and stopping before endExponent.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<double> Powers(double value, int startExponent, int endExponent)
		{
			// The sequence ends only when exponent reaches endExponent exactly, so endExponent
			// must be greater than startExponent or the enumeration never ends. For example, (2,
			// -2, 2) yields 0.25, 0.5, 1 and 2.
			double powerValue = Pow(value, startExponent);
			int exponent = startExponent;
			while (true)
			{
				// The zero power is reset to exactly 1, so rounding from the negative powers does
				// not carry over into the nonnegative ones.
				if (exponent == 0)
					powerValue = 1;
				yield return powerValue;
				exponent++;
				if (exponent == endExponent)
					yield break;
				powerValue *= value;
			}
		}

		/// <summary>
		/// Generates a sequence of powers of the given value, starting at 0
		/// and stopping before endExponent.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<double> Powers(double value, int endExponent)
		{
			double powerValue = 1;
			int exponent = 0;
			while (true)
			{
				yield return powerValue;
				exponent++;
				// endExponent must be at least 1. For 0 or a negative value, the sequence never
				// ends. For example, (3, 3) yields 1, 3 and 9.
				if (exponent == endExponent)
					yield break;
				powerValue *= value;
			}
		}
	}
}
