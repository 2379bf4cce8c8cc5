using System;
using System.Runtime;
using System.Runtime.InteropServices;

namespace Extreme.Mathematics
{
	/// <summary>
	/// Provides fields and methods for the most commonly used mathematical functions. This class
	/// supports generic number types.
	/// </summary>
	/// <typeparam name="T">Type of operand and return values.</typeparam>
	/// <remarks>
	/// As soon as operations are available, all mathematical operators for built-in primitive types
	/// work on operators of the type parameter <typeparamref name="T"/>.
	/// </remarks>
	public static class Math<T>
	{
		/// <summary>
		/// The license check runs once per closed type T, before any member of that type is first
		/// used.
		/// </summary>
		static Math()
		{
			tested = License.Test();
			// Zero marks the base-10 logarithm as not yet computed, and Log10 computes it on first
			// use.
			precomputed10 = Operations<T>.Zero;
		}

		/// <summary>
		/// Returns the absolute value of a value of type T.
		/// </summary>
		/// <param name="value">Value of type T.</param>
		/// <returns>The absolute value of value.</returns>
		/// <seealso cref="Math.Abs(double)"/>
		public static T Abs(T value)
		{
			// Every function here hands off to the Operations<T> implementation for T, so its
			// behaviour at domain edges, NaN and infinity comes from there.
			return Operations<T>.Abs(value);
		}

		/// <summary>
		/// Returns the angle whose cosine is the specified number.
		/// </summary>
		/// <param name="value">A number, where <paramref name="value"/> must be greater than or
		/// equal to -1, but less than or equal to 1.</param>
		/// <returns>The angle whose cosine is <paramref name="value"/>. In radians, in the range 0
		/// to π, inclusive.</returns>
		public static T Acos(T value)
		{
			return Operations<T>.Acos(value);
		}

		/// <summary>
		/// Returns the angle whose sine is the specified number.
		/// </summary>
		/// <param name="value">A number, where <paramref name="value"/> must be greater than or equal
		/// to -1, but less than or equal to 1.</param>
		/// <returns>The angle θ, expressed in radians, whose sine is a <paramref name="value"/>.</returns>
		public static T Asin(T value)
		{
			return Operations<T>.Asin(value);
		}

		/// <summary/>
		public static T Atan(T value)
		{
			return Operations<T>.Atan(value);
		}

		/// <summary>
		/// Returns the angle whose tangent is the quotient of two specified numbers.
		/// </summary>
		/// <param name="y">The y coordinate of a point.</param>
		/// <param name="x">The x coordinate of a point.</param>
		/// <returns>An angle, θ, measured in radians, such that -π ≤ θ
		/// ≤ π, and tan(θ) = y/x, where (x, y) is a point in the Cartesian plane. Observe the
		/// following: — For (x, y) in quadrant 1, 0 &lt; θ &lt; π/2. — For (x, y) in quadrant 2,
		/// π/2 &lt; θ ≤ π. — For (x, y) in quadrant 3, -π &lt; θ &lt; -π/2. — For (x, y) in
		/// quadrant 4, -π/2 &lt; θ &lt; 0. — For points on the boundaries of the quadrants, the
		/// return value is the following: If y is 0 and x is not negative, θ = 0. If y is 0 and x
		/// is negative, θ = π. If y is positive and x is 0, θ = π/2. If y is negative and x is 0,
		/// θ = -π/2. If y is 0 and x is 0, θ = 0. If y is positive infinity and x is positive
		/// infinity, θ = π/4. If y is positive infinity and x is negative infinity, θ =
		/// 3π/4. If y is negative infinity and x is positive infinity, θ = -π/4. If y is negative
		/// infinity and x is negative infinity, θ = -3π/4.</returns>
		public static T Atan2(T y, T x)
		{
			return Operations<T>.Atan2(y, x);
		}

		/// <summary>
		/// Returns the smallest integral value that is greater than or equal to the specified number.
		/// </summary>
		/// <param name="value">Value of type T.</param>
		/// <returns>The smallest integral value that is greater than or equal to value.</returns>
		public static T Ceiling(T value)
		{
			return Operations<T>.Ceiling(value);
		}

		/// <summary>
		/// Restricts a value to the range between a lower and an upper bound.
		/// </summary>
		/// <param name="lowerBound">The lower bound.</param>
		/// <param name="upperBound">The upper bound.</param>
		/// <param name="value">The value to restrict.</param>
		/// <returns><paramref name="value"/> limited to the range from <paramref name="lowerBound"/>
		/// to <paramref name="upperBound"/>.</returns>
		public static T Clip(T lowerBound, T upperBound, T value)
		{
			// When lowerBound is greater than upperBound, lowerBound is returned whatever the
			// value. For example, Clip(0, 10, 15) gives 10 and Clip(0, 10, -3) gives 0.
			return Max(lowerBound, Min(value, upperBound));
		}

		/// <summary>
		/// Returns the cosine of the specified angle.
		/// </summary>
		/// <param name="value">An angle, measured in radians.</param>
		/// <returns>The cosine of <paramref name="value"/>.</returns>
		public static T Cos(T value)
		{
			return Operations<T>.Cos(value);
		}

		/// <summary>
		/// Returns the hyperbolic cosine of the specified angle.
		/// </summary>
		/// <param name="value">An angle, measured in radians.</param>
		/// <returns>The hyperbolic cosine of <paramref name="value"/>.</returns>
		public static T Cosh(T value)
		{
			return Operations<T>.Cosh(value);
		}

		/// <summary/>
		public static T Exp(T value)
		{
			return Operations<T>.Exp(value);
		}

		/// <summary/>
		public static T Floor(T value)
		{
			return Operations<T>.Floor(value);
		}

		/// <summary>
		/// Returns the natural (base e) logarithm of a specified number.
		/// </summary>
		/// <param name="value">Operandd.</param>
		/// <returns>The natural (base e) logarithm of value.</returns>
		/// <remarks><c>Log(x)</c> is faster than <c>Log(x, e)</c>.</remarks>
		public static T Log(T value)
		{
			return Operations<T>.Log(value);
		}

		/// <summary>
		/// Returns the logarithm of a specified number in a specified base.
		/// </summary>
		/// <param name="value">Operand.</param>
		/// <param name="logBase">Logarithm base.</param>
		/// <returns>The base <paramref name="logBase"/> logarithm of <paramref name="value"/>.</returns>
		public static T Log(T value, T logBase)
		{
			// This uses the change of base rule, log_b(x) = ln(x) / ln(b), and so takes two
			// logarithms per call. For example, Log(8, 2) = ln 8 / ln 2 = 3.
			return Operations<T>.Divide(
				Operations<T>.Log(value),
				Operations<T>.Log(logBase));
		}

		/// <summary>
		/// Returns the base 10 logarithm of a specified number.
		/// </summary>
		/// <param name="value">Operand.</param>
		/// <returns>The base 10 logarithm of <paramref name="value"/>.</returns>
		/// <remarks>This method is more efficient than the general logarithm function for base 10,
		/// because the logarithm of 10 is computed only once.</remarks>
		public static T Log10(T value)
		{
			// A cached value of zero means it has not been computed yet. After the first call the
			// cached ln 10 (about 2.302585) is reused.
			if (Operations<T>.IsZero(precomputed10))
				precomputed10 = Operations<T>.Log(Operations<T>.FromInt32(10));

			return Operations<T>.Divide(Operations<T>.Log(value), precomputed10);
		}

		/// <summary/>
		public static T Max(T value1, T value2)
		{
			// On a tie, or when the two values compare equal, value1 is returned.
			return Operations<T>.Compare(value1, value2) >= 0 ? value1 : value2;
		}

		/// <summary/>
		public static T Max(T value1, T value2, T value3)
		{
			return Max(value1, Max(value2, value3));
		}

		/// <summary/>
		public static T Min(T value1, T value2)
		{
			// A NaN argument is passed over in favour of the other one. NaN is returned only when
			// both arguments are NaN.
			if (Operations<T>.Compare(value1, value2) < 0)
				return Operations<T>.IsNaN(value1) ? value2 : value1;
			
			return Operations<T>.IsNaN(value2) ? value1 : value2;
		}

		/// <summary/>
		public static T Min(T value1, T value2, T value3)
		{
			return Min(value1, Min(value2, value3));
		}

		/// <summary/>
		public static T GreatestCommonDivisor(T value1, T value2)
		{
			// By the rule gcd(0, b) = b, a zero first argument returns value2 unchanged.
			if (Operations<T>.Compare(value1, Operations<T>.Zero) == 0)
				return value2;

			// This is Euclid's algorithm. For example, (12, 18) → (18, 12) → (12, 6) → (6, 0),
			// which gives 6. A zero value2 returns value1 unchanged.
			while (!Operations<T>.IsZero(value2))
			{
				T remainder = Operations<T>.Remainder(value1, value2);
				value1 = value2;
				value2 = remainder;
			}
			return value1;
		}

		/// <summary>
		/// Returns a specified number raised to the specified power.
		/// </summary>
		/// <param name="value">Value of type <typeparamref name="T"/>.</param>
		/// <param name="exponent">Exponent.</param>
		/// <returns>The number value raised to the power exponent.</returns>
		public static T Pow(T value, T exponent)
		{
			return Operations<T>.Pow(value, exponent);
		}

		/// <summary/>
		public static T Pow(T value, int exponent)
		{
			return Operations<T>.PowN(value, exponent);
		}

		/// <summary/>
		public static int Sign(T value)
		{
			return Operations<T>.Sign(value);
		}

		/// <summary/>
		public static T Sin(T value)
		{
			return Operations<T>.Sin(value);
		}

		/// <summary/>
		public static T Sinh(T value)
		{
			return Operations<T>.Sinh(value);
		}

		/// <summary/>
		public static T Sqrt(T value)
		{
			return Operations<T>.Sqrt(value);
		}

		/// <summary/>
		public static T Tan(T value)
		{
			return Operations<T>.Tan(value);
		}

		/// <summary/>
		public static T Tanh(T value)
		{
			return Operations<T>.Tanh(value);
		}

		/// <summary>
		/// Returns the sinc function of the argument.
		/// </summary>
		/// <param name="x">The argument.</param>
		/// <returns>sin(πx)/(πx).</returns>
		public static T Sinc(T x)
		{
			// At zero the formula would be 0/0, so the limit value 1 is returned directly.
			if (Operations<T>.IsZero(x))
				return Operations<T>.One;

			// Sinc is normalized with π. For example, x = 0.5 gives sin(π/2)/(π/2) = 2/π ≈ 0.637,
			// and any nonzero integer x gives 0.
			T piX = Operations<T>.Multiply(Operations<T>.Pi, x);
			return Operations<T>.Divide(Operations<T>.Sin(piX), piX);
		}

		/// <summary/>
		public static T Log1PlusX(T x)
		{
			return Operations<T>.Log1PlusX(x);
		}

		/// <summary/>
		public static T Hypot(T a, T b)
		{
			return Operations<T>.Hypot(a, b);
		}

		/// <summary/>
		public static T Sech(T x)
		{
			// The reciprocal functions take 1/f(x) of the matching primary function. This one is
			// sech x = 1 / cosh x.
			return Operations<T>.Reciprocal(Cosh(x));
		}

		/// <summary/>
		public static T Csch(T x)
		{
			return Operations<T>.Reciprocal(Sinh(x));
		}

		/// <summary/>
		public static T Coth(T x)
		{
			return Operations<T>.Reciprocal(Tanh(x));
		}

		/// <summary/>
		public static T Acosh(T x)
		{
			return Operations<T>.Acosh(x);
		}

		/// <summary/>
		public static T Asinh(T x)
		{
			return Operations<T>.Asinh(x);
		}

		/// <summary/>
		public static T Atanh(T x)
		{
			return Operations<T>.Atanh(x);
		}

		/// <summary/>
		public static T Asech(T x)
		{
			// The inverse reciprocal functions use the identities asech x = acosh(1/x), acsch x =
			// asinh(1/x) and acoth x = atanh(1/x).
			return Operations<T>.Acosh(Operations<T>.Reciprocal(x));
		}

		/// <summary/>
		public static T Acsch(T x)
		{
			return Operations<T>.Asinh(Operations<T>.Reciprocal(x));
		}

		/// <summary/>
		public static T Acoth(T x)
		{
			return Operations<T>.Atanh(Operations<T>.Reciprocal(x));
		}

		static bool tested;
		static T precomputed10;

		
	}
}
