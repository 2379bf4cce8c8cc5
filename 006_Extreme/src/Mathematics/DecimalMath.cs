using System;

namespace Extreme.Mathematics
{
	/// <summary>
	/// Provides methods for basic mathematical functions on Decimal values.
	/// </summary>
	public static class DecimalMath
	{
		/// <summary>
		/// The smallest increment that can be meaningfully added to <see cref="decimal.One"/>.
		/// </summary>
		public const decimal Epsilon = 0.0000000000000000000000000001m;

		/// <summary>
		/// Represents the natural logarithmic base, specified by the constant, <b>e</b>.
		/// </summary>
		public const decimal E = 2.71828182845904523536028747m;

		/// <summary>
		/// Represents the ratio of the circumference of a circle to its diameter, specified by the constant, <b>π</b>.
		/// </summary>
		public const decimal Pi = 3.1415926535897932384626433833m;

		/// <summary>
		/// The square root of pi.
		/// </summary>
		public const decimal SqrtPi = 1.77245385090551602729816748334m;

		/// <summary>
		/// The natural logarithm of 2.
		/// </summary>
		public const decimal Log2 = 0.69314718055994530941723212146m;
		/// <summary>
		/// The base 10 logarithm of 2.
		/// </summary>
		public const decimal Log2Base10 = 0.3010299956639811952137388947m;

		// Two pi, and two pi split into parts used for exact reduction of large angles.
		private const decimal TwoPi = 6.2831853071795864769252867666M;
		private const decimal TwoPiHigh = 6.283185307179586476m;
		private const decimal TwoPiMiddle = 0.925286766559005768m;
		private const decimal TwoPiLow = 0.394338798750211641m;
		private const decimal TwoPiLowest = 0.9498m;
		private const decimal HalfPi = 1.5707963267948966192313216916m;
		// The number of sectors of π/80 in one radian, and the size of one sector.
		private const decimal SectorsPerRadian = 25.464790894703253723021402140m;
		private const decimal RadiansPerSector = 0.0392699081698724154807830423m;
		private const decimal Ln10 = 2.3025850929940456840179914547m;
		private const decimal Ln1Point1 = 0.0953101798043248600439521233m;

		// Sines of the multiples of π/80 from 0 to π/2.
		private static decimal[] SineTable = {
			decimal.Zero,
			new decimal(-827245722, -993505760, 21282788, false, 28),
			new decimal(-1537181284, 84562857, 42532761, false, 28),
			new decimal(1076633708, -704203311, 63717150, false, 28),
			new decimal(175023883, 1821551469, 84803293, false, 28),
			new decimal(1437911981, 2063265574, 105758675, false, 28),
			new decimal(146418894, 1394235938, 126550985, false, 28),
			new decimal(-1193975971, -1193665570, 147148162, false, 28),
			new decimal(-747225956, 1366355584, 167518448, false, 28),
			new decimal(363442237, -1679960946, 187630432, false, 28),
			new decimal(575174688, 1598672578, 207453104, false, 28),
			new decimal(365832659, 2083683244, 226955898, false, 28),
			new decimal(-31898672, 226337187, 246108743, false, 28),
			new decimal(137410190, -958716448, 264882105, false, 28),
			new decimal(219824370, 2116537748, 283247039, false, 28),
			new decimal(-558777173, -841532996, 301175226, false, 28),
			new decimal(756678746, -1094272429, 318639023, false, 28),
			new decimal(-163933966, 1748809250, 335611502, false, 28),
			new decimal(1133673757, 1967215280, 352066492, false, 28),
			new decimal(566143638, 2129435133, 367978621, false, 28),
			new decimal(-1380938011, 733767332, 383323354, false, 28),
			new decimal(-2139896690, 75543291, 398077030, false, 28),
			new decimal(3220576, -269527893, 412216899, false, 28),
			new decimal(-2117609691, 1182302223, 425721161, false, 28),
			new decimal(1534475420, 1887662001, 438568991, false, 28),
			new decimal(1233967872, 30278769, 450740580, false, 28),
			new decimal(-1098189739, 1162012730, 462217159, false, 28),
			new decimal(-2134056592, 758608635, 472981033, false, 28),
			new decimal(1625320226, -1666905602, 483015604, false, 28),
			new decimal(-159534594, -23548812, 492305400, false, 28),
			new decimal(-1548598314, 566139664, 500836098, false, 28),
			new decimal(1912563859, 1319059566, 508594542, false, 28),
			new decimal(-1786688650, -1881837663, 515568770, false, 28),
			new decimal(-1160314508, 607940275, 521748029, false, 28),
			new decimal(902432357, 332254339, 527122790, false, 28),
			new decimal(-807434855, -526161216, 531684765, false, 28),
			new decimal(101257005, 1313940370, 535426922, false, 28),
			new decimal(-1782730626, 982170404, 538343489, false, 28),
			new decimal(-1816562745, -2100423679, 540429969, false, 28),
			new decimal(-53108085, -208759789, 541683145, false, 28),
			decimal.One,
		};
		// Powers of ten from 10^0 to 10^28.
		private static readonly decimal[] PowersOfTen = {
			1M,
			1E1M,
			1E2M,
			1E3M,
			1E4M,
			1E5M,
			1E6M,
			1E7M,
			1E8M,
			1E9M,
			1E10M,
			1E11M,
			1E12M,
			1E13M,
			1E14M,
			1E15M,
			1E16M,
			1E17M,
			1E18M,
			1E19M,
			1E20M,
			1E21M,
			1E22M,
			1E23M,
			1E24M,
			1E25M,
			1E26M,
			1E27M,
			1E28M
		};

		/// <summary>
		/// Taylor series for sin and cos together. x must already be reduced to at most π/160 so
		/// the terms shrink quickly.
		/// </summary>
		private static void SinCosSeries(decimal x, out decimal sin, out decimal cos)
		{
			decimal sinTerm = x;
			x *= x;
			decimal cosTerm = -0.5M * x;
			// Holding −x² makes each new term change sign through the multiplication alone.
			x = -x;
			sin = sinTerm;
			cos = 1 + cosTerm;
			int i = 1;
			decimal size;
			do
			{
				sinTerm *= x / (2 * i * (2 * i + 1));
				sin = sin + sinTerm;
				++i;
				cosTerm *= x / (2 * i * (2 * i - 1));
				cos = cos + cosTerm;
				size = Math.Abs(cosTerm);
			} while (size > decimal.Zero);
		}

		/// <summary>
		/// Returns an angle of at most half a sector (π/160) in magnitude and sets sector to
		/// 0..159, the nearest multiple of π/80 with angle = sector·π/80 + result modulo 2π.
		/// </summary>
		private static decimal ReduceAngle(decimal x, out int sector)
		{
			bool negative = x < 0;
			x = Math.Abs(x);
			// Whole turns are removed in pieces because one product turns·TwoPi, with TwoPi to 28
			// digits, would round away the low digits that the remainder depends on.
			decimal turns = decimal.Truncate(x / TwoPi);
			decimal turnsMiddle = default(decimal), turnsHigh = default(decimal);
			// Small turn counts skip splitting; the sector step with % 160 absorbs up to about two
			// turns.
			if (Math.Abs(turns) > 2)
			{
				// Counts above 10^9 are split into 9-digit chunks so each chunk times the 19-digit
				// TwoPiHigh still fits in decimal precision.
				if (Math.Abs(turns) > 1E+09M)
				{
					turnsMiddle = decimal.Truncate(turns * 1E-09M);
					turns = turns - (turnsMiddle * 1E+09M);
					if (Math.Abs(turnsMiddle) > 1E+09M)
					{
						turnsHigh = decimal.Truncate(turnsMiddle * 1E-09M);
						turnsMiddle = turnsMiddle - (turnsHigh * 1E+09M);
						// The highest chunk is subtracted first while x is largest, scaled back by
						// 10^18.
						x = x - turnsHigh * TwoPiHigh * 1E09M * 1E09M;
					}
					x = x - turnsMiddle * TwoPiHigh * 1E09M;
					if (turnsHigh != 0)
						x = x - turnsHigh * TwoPiMiddle;
					// The chunks are rescaled now so each later multiplication by the next,
					// smaller part of two pi lines up with the digits it corrects.
					turnsMiddle = turnsMiddle * 1E-09M;
					turnsHigh = turnsHigh * 1E-18M;
				}
				// TwoPiHigh, TwoPiMiddle, TwoPiLow and TwoPiLowest hold successive digit groups of
				// two pi, so each is subtracted with the turn count shifted down by 10^18.
				x = x - turns * TwoPiHigh;
				turns = turns * 1E-18M;
				if (turnsMiddle != decimal.Zero)
				{
					x = x - turnsMiddle * TwoPiMiddle;
					turnsMiddle = turnsMiddle * 1E-18M;
				}
				x = x - turns * TwoPiMiddle;
				turns = turns * 1E-18M;
				if (turnsHigh != 0)
				{
					x = x - turnsHigh * TwoPiLow;
					turnsHigh = turnsHigh * 1E-18M;
				}
				if (turnsMiddle != 0)
					x = x - turnsMiddle * TwoPiLow;
				if (turnsHigh != 0)
					x = x - turnsHigh * TwoPiLowest;
				x = x - turns * TwoPiLow;
			}
			// x becomes sectors of π/80, kept in 0..160. For x = 1, 1·25.4648 = 25.4648, so sector
			// 25 and a remainder of 0.4648 sectors.
			x = x * SectorsPerRadian % 160M;
			// Rounding to the nearest sector keeps the remainder in [-0.5, 0.5] sectors, so the
			// series sees at most π/160.
			sector = (int)(x + 0.5M);
			// For x = 1, (25.4648 − 25)·0.03927 ≈ 0.01825 radians.
			x = (x - sector) * RadiansPerSector;
			if (negative)
			{
				// A negative angle mirrors the sector. Sector 0 becomes 160, which the modulo
				// below maps back to 0.
				sector = 160 - sector;
				x = -x;
			}
			sector = sector % 160;
			return x;
		}
		private static void SinCos(decimal angle, out decimal sin, out decimal cos)
		{
			// Zero is returned exactly rather than through the table and series.
			if (angle == 0)
			{
				sin = decimal.Zero;
				cos = decimal.One;
				return;
			}
			int sector;
			angle = ReduceAngle(angle, out sector);
			decimal sinRest, cosRest;
			SinCosSeries(angle, out sinRest, out cosRest);
			// Rounds the sector to the nearest quarter turn (40 sectors). Sector 25 gives quadrant
			// 1 and offset −15, so the offset stays in −20..20.
			int quadrant = (sector + 20) / 40;
			sector = sector - 40 * quadrant;
			// Quadrant 4 comes from sectors 140..159 and wraps to 0, which is the same as the
			// first quarter.
			quadrant = quadrant & 3;
			int index = Math.Abs(sector);
			// The table holds only non-negative offsets. A negative offset flips the sine of the
			// table angle and leaves its cosine unchanged.
			int sign = sector < 0 ? -1 : 1;
			switch (quadrant)
			{
				case 0:
					cos = SineTable[40 - index];
					sin = sign * SineTable[index];
					break;
				case 1:
					cos = -sign * SineTable[index];
					sin = SineTable[40 - index];
					break;
				case 2:
					cos = -SineTable[40 - index];
					sin = -sign * SineTable[index];
					break;
				case 3:
					cos = sign * SineTable[index];
					sin = -SineTable[40 - index];
					break;
				default:
					throw new InvalidOperationException();
			}
			// Angle addition combines the table angle with the series remainder. newSin is kept
			// apart because sin is still needed for the cosine.
			decimal newSin = sin * cosRest + cos * sinRest;
			cos = cos * cosRest - sin * sinRest;
			sin = newSin;
		}

		/// <summary>
		/// Returns the absolute value of a decimal number.
		/// </summary>
		/// <param name="value">A number that is greater than or equal to <see cref="decimal.MinValue"/>, but less than or equal to <see cref="decimal.MaxValue"/>.</param>
		/// <returns>A decimal number, x, such that 0 ≤ x ≤<see cref="decimal.MaxValue"/>.</returns>
		public static decimal Abs(decimal value) { return Math.Abs(value); }

		/// <summary>
		/// Returns the angle whose cosine is the specified number.
		/// </summary>
		/// <param name="value">A number representing a cosine, where <paramref name="value"/> must be greater than or
		/// equal to -1, but less than or equal to 1.</param>
		/// <returns>The angle whose cosine is <paramref name="value"/>.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is less than -1 or greater than 1.</exception>
		/// <remarks>
		/// Stated somewhat differently, arccosine is the inverse function of cosine.
		/// </remarks>
		public static decimal Acos(decimal value)
		{
			decimal sin;
			decimal cos;

			// Near ±1 the double estimate and the Newton step lose accuracy, so the angle comes
			// from the complementary sine.
			if (Math.Abs(value) >= 0.99M)
			{
				if (value == Decimal.One)
					return Decimal.Zero;
				if (value == Decimal.MinusOne)
					return Pi;
				if (Math.Abs(value) > Decimal.One)
					throw new ArgumentOutOfRangeException("value");

				// d(2 − d) equals 1 − value² without subtracting two values near 1. For value =
				// 0.995, d = 0.005 and d(2 − d) = 0.009975.
				decimal d = Decimal.One - Abs(value);
				decimal angle = Asin(Sqrt(d * (2 - d)));
				if (value > decimal.Zero)
					return angle;
				return Pi - angle;
			}

			if (value == Decimal.Zero)
				return HalfPi;
			// One Newton step on cos(θ) = value refines the double estimate, using the derivative
			// −sin. sin is far from zero because |value| < 0.99.
			decimal estimate = (decimal) Math.Acos((double) value);
			SinCos(estimate, out sin, out cos);
			return estimate - ((value - cos) / sin);
		}

		/// <summary>
		/// Returns the angle whose sine is the specified number.
		/// </summary>
		/// <param name="value">A number representing a sine, where <paramref name="value"/> must be greater than or  equal to -1, but less
		/// than or equal to 1.</param>
		/// <returns>An angle, θ, measured in radians, such that -π/2 ≤ θ ≤ π/2.</returns>
		/// <exception cref="ArgumentOutOfRangeException"> <paramref name="value"/> is less than -1 or greater than 1.</exception>
		/// <remarks>Stated somewhat differently, arcsine is the inverse function of sine.</remarks>
		public static decimal Asin(decimal value)
		{
			decimal sin;
			decimal cos;

			// Near ±1 the cosine in the Newton step approaches zero, so asin(1 − d) is computed as
			// π/2 − asin(sqrt(d(2 − d))).
			if (Math.Abs(value) >= 0.99M)
			{
				if (value == Decimal.One)
					return HalfPi;
				if (value == Decimal.MinusOne)
					return -HalfPi;
				if (Math.Abs(value) > Decimal.One)
					throw new ArgumentOutOfRangeException("value");

				decimal d = Decimal.One - Abs(value);
				decimal angle = Asin(Sqrt(d * (2 - d)));
				if (value > 0)
					return HalfPi - angle;
				return angle - HalfPi;
			}

			if (value == Decimal.Zero)
				return Decimal.Zero;
			// One Newton step on sin(θ) = value refines the double estimate, using the derivative
			// cos, which is at least about 0.14 here.
			decimal estimate = (decimal) Math.Asin((double) value);
			SinCos(estimate, out sin, out cos);
			return estimate + ((value - sin) / cos);
		}

		/// <summary>
		/// Gets the arc tangent of the specified decimal value.
		/// </summary>
		/// <param name="value">A decimal that represents the value whose arc tangent is desired.</param>
		/// <returns>A decimal, θ, measured in radians, where -π/2 ≤ θ ≤ π/2.</returns>
		public static decimal Atan(decimal value)
		{
			decimal angle;
			// For large |value|, atan(v) = ±π/2 − atan(1/v) keeps the Newton step away from angles
			// where cos is nearly zero.
			if (Math.Abs(value) > 1E+06M)
			{
				decimal complement = Atan(decimal.One / value);
				if (value > decimal.Zero)
				{
					return HalfPi - complement;
				}
				else
				{
					return -(HalfPi + complement);
				}
			}
			else
			{
				angle = (decimal) Math.Atan((double) value);
				decimal sin, cos, correction, size;
				do
				{
					SinCos(angle, out sin, out cos);
					// cos·(cos·value − sin) equals cos²·(value − tan θ). This is the Newton
					// correction for tan θ = value, since dθ = cos²θ · d(tan θ).
					correction = cos * (cos * value - sin);
					angle = angle + correction;
					size = Math.Abs(correction);
				} while (size > 1E-15M);
			}
			return angle;
		}

		/// <summary>
		/// Calculates the angle whose tangent is the quotient of two decimal numbers.
		/// </summary>
		/// <param name="yValue">The numerator.</param>
		/// <param name="xValue">The denominator.</param>
		/// <returns>An angle, θ, measured in radians, where -π ≤ θ ≤ π.</returns>
		/// <remarks>
		/// <para>If successful, the result is the angle, θ, expressed
		/// in radians, such that <paramref name="yValue"/> / <paramref name="xValue"/> = Tan(θ).</para>
		/// <para>An exception is thrown when indeterminate values
		/// are used, such as <paramref name="yValue"/> and <paramref name="xValue"/> both being zero.</para>
		/// </remarks>
		public static decimal Atan2(decimal yValue, decimal xValue)
		{
			// Only 0/0 is rejected. With x = 0 and y ≠ 0, the branch below returns ±π/2.
			if (xValue == decimal.Zero)
			{
				if (yValue == decimal.Zero)
				{
					throw new ArgumentOutOfRangeException();
				}
			}

			// The smaller coordinate is divided by the larger so the Atan argument stays within
			// [-1, 1].
			if (Abs(xValue) < Abs(yValue))
			{
				// When the quotient underflows to zero the point lies on the y axis to decimal
				// precision, and the sign of y alone decides.
				if (xValue / yValue == Decimal.Zero)
				{
					if (yValue > decimal.Zero)
					{
						return HalfPi;
					}
					else
					{
						return -HalfPi;
					}
				}

				decimal p = Atan(yValue / xValue);
				// In the left half-plane the principal value is shifted by π toward the sign of y.
				if (xValue < decimal.Zero)
				{
					if (yValue > decimal.Zero)
					{
						return Pi + p;
					}
					return p - Pi;
				}

				return p;
			}
			else
			{
				// Here |x| ≥ |y|. A quotient that underflows to zero means the x axis: 0 for
				// positive x, π for negative x.
				if (yValue / xValue == Decimal.Zero)
				{
					if (xValue > decimal.Zero)
					{
						return decimal.Zero;
					}
					return Pi;
				}

				// The angle is measured from the y axis as π/2 − atan(x/y) and mirrored for
				// negative y.
				decimal q = Atan(xValue / yValue);
				if (yValue > decimal.Zero)
				{
					return HalfPi - q;
				}
				return -(q) - HalfPi;
			}
		}

		/// <summary>
		/// Returns the smallest integral value that is greater than or equal to the specified decimal value.
		/// </summary>
		/// <param name="value">The number whose ceiling is to be returned.</param>
		/// <returns>The smallest integral value that is greater than or equal to the <paramref name="value"/> argument. Note
		/// that this method returns a Decimal instead of an integral type.</returns>
		public static decimal Ceiling(decimal value) { return Math.Ceiling(value); }

		/// <summary>
		/// Returns the cosine of the specified angle.
		/// </summary>
		/// <param name="value">An angle, φ, measured in radians.</param>
		/// <returns>The cosine of φ.</returns>
		public static decimal Cos(decimal value)
		{
			decimal sin, cos;
			SinCos(value, out sin, out cos);
			return cos;
		}

		/// <summary>
		/// Returns the hyperbolic cosine of the specified angle.
		/// </summary>
		/// <param name="value">An angle, in radians.</param>
		/// <returns>The hyperbolic cosine of <paramref name="value"/>.</returns>
		/// <exception cref="OverflowException"><paramref name="value"/> is too large to compute the hyperbolic cosine.</exception>
		public static decimal Cosh(decimal value)
		{
			decimal exp = Exp(Math.Abs(value));
			if (exp == Decimal.Zero) { throw new OverflowException(); }
			return 0.5M * (exp + decimal.One / exp);
		}

		/// <summary>
		/// Returns e raised to the specified power.
		/// </summary>
		/// <param name="value">A decimal value that specifies a power.</param>
		/// <returns>The number e raised to the power <paramref name="value"/>.</returns>
		/// <exception cref="OverflowException"><paramref name="value"/> is too large for this method.</exception>
		public static decimal Exp(decimal value)
		{
			// Above this bound e^value exceeds decimal.MaxValue. Below the lower bound the result
			// underflows to zero.
			if (value > 66.542129333754749704054283660M)
				throw new OverflowException();
			if (value < -66.774967696827324836521752186M)
				return Decimal.Zero;
			if (value == Decimal.Zero)
				return Decimal.One;
			if (value == Decimal.One)
				return E;

			bool negative = value < Decimal.Zero;
			if (negative) value = -value;

			// Rounding to the nearest multiple of ln 10 leaves a remainder in about [-1.15, 1.15];
			// tens is capped at 28 so 10^tens fits a decimal, which leaves a remainder up to ln 10.
			// For value = 5, 5/2.3026 = 2.17, so tens = 2 and the remainder is 0.3948.
			int tens = Math.Min(28, (int) decimal.Floor(value / Ln10 + 0.5M));
			value = value - tens * Ln10;
			// Floor makes the last remainder non-negative and below ln 1.1. For 0.3948,
			// 0.3948/0.0953 = 4.14, so elevenths = 4 and the remainder is about 0.0136. A negative
			// remainder gives negative elevenths.
			int elevenths = (int) decimal.Floor(value / Ln1Point1);
			value = value - elevenths * Ln1Point1;
			decimal sum = Decimal.One;
			decimal term = value;
			int n = 1;
			// The series ends when a term underflows to zero. A remainder of exactly zero leaves
			// the sum at 1.
			while (term > Decimal.Zero)
			{
				sum += term;
				++n;
				term = term * (value / n);
			}
			// The integer-exponent Pow overload undoes both reductions: 10^tens and 1.1^elevenths.
			// Negative inputs divide them out, 10^tens last so the result is rounded once, and
			// e^|value| itself is never formed.
			if (negative) return 1.0M / (sum * Pow(1.1M, elevenths)) / Pow(10, tens);
			sum = sum * Pow(10, tens) * Pow(1.1M, elevenths);
			return sum;
		}

		/// <summary>
		/// Returns the largest integral value less than or equal to the specified decimal value.
		/// </summary>
		/// <param name="value">A decimal number.</param>
		/// <returns>The greatest whole number less than or equal to <paramref name="value"/>.</returns>
		public static decimal Floor(decimal value) { return decimal.Floor(value); }

		/// <summary>
		/// Returns the natural (base e) logarithm of a specified number.
		/// </summary>
		/// <param name="value">The number whose logarithm is to be found.</param>
		/// <returns>The natural logarithm of <paramref name="value"/>.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is negative.</exception>
		/// <exception cref="OverflowException"><paramref name="value"/> is zero.</exception>
		public static decimal Log(decimal value)
		{
			if (value == decimal.One) { return decimal.Zero; }
			if (value <= decimal.Zero)
			{
				if (value == decimal.Zero)
					throw new OverflowException();
				throw new ArgumentOutOfRangeException("value");
			}

			// One Newton step on e^y = value: y + (value − e^y)/e^y refines the double estimate.
			decimal estimate = (decimal) Math.Log((double) value);
			decimal exp = Exp(estimate);
			return estimate + (value - exp) / exp;
		}

		/// <summary>
		/// Computes the natural logarithm of one plus a specified value.
		/// </summary>
		/// <param name="x">A number that is greater than -1.</param>
		/// <returns>The natural logarithm of 1 + <paramref name="x"/>.</returns>
		/// <exception cref="ArgumentException"><paramref name="x"/> is less than or equal to -1.</exception>
		/// <remarks>If <paramref name="x"/> is very small, calculating the natural logarithm of (1 + <paramref name="x"/>)
		/// may actually produce the result of decimal.Zero, due to the limitations of floating point accuracy. Use this method to
		/// compute a more accurate result.</remarks>
		public static decimal Log1PlusX(decimal x)
		{
			if (x <= decimal.MinusOne) { throw new ArgumentOutOfRangeException("x"); }

			decimal oredeci = decimal.One + x;
			// When 1 + x rounds to exactly 1, ln(1 + x) ≈ x to decimal precision.
			if (oredeci == 1.0M)
				return x;

			// fu is the increment actually stored in 1 + x. Scaling by x/fu makes up for the
			// rounding of 1 + x.
			var fu = oredeci - 1.0M;
			return Log(oredeci) * (x / fu);
		}

		/// <summary>
		/// Returns the logarithm of a specified number in a specified base.
		/// </summary>
		/// <param name="value">A number whose logarithm is to be computed.</param>
		/// <param name="newBase">The base of the logarithm.</param>
		/// <returns>The logarithm of <paramref name="value"/> in base <paramref name="newBase"/>.</returns>
		/// <exception cref="OverflowException"><paramref name="newBase"/> evaluates to 1 or <paramref name="value"/> is equal to 0.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="newBase"/> is less than or equal to 0.</exception>
		public static decimal Log(decimal value, decimal newBase)
		{
			// The base is checked before value == 1, so a non-positive base throws even for value
			// 1.
			if (newBase <= decimal.Zero) { throw new ArgumentOutOfRangeException("newBase"); }
			if (value == decimal.One) { return decimal.Zero; }
			if (newBase == decimal.One) { throw new OverflowException(); }
			if (value == decimal.Zero) { throw new OverflowException(); }

			// Compare with the common...
			if (newBase == 10M) { return Log10(value); }
			// ... and simple cases
			if (value == newBase) { return decimal.One; }

			return Log(value) / Log(newBase);
		}

		/// <summary>
		/// Returns the base 10 logarithm of a specified number.
		/// </summary>
		/// <param name="value">The number whose logarithm is to be found.</param>
		/// <returns>The base 10 logarithm of <paramref name="value"/>.</returns>
		/// <exception cref="OverflowException">The value of <paramref name="value"/> is decimal.Zero. (The base 10 logarithm
		/// of <paramref name="value"/> is negative infinity.)
		/// </exception>
		/// <exception cref="ArgumentException"><paramref name="value"/> is less than decimal.Zero.</exception>
		public static decimal Log10(decimal value)
		{
			int s = Math.Sign(value);
			if (s == 0)
				throw new OverflowException();
			// A negative value has sign −1 and fails this check.
			CF.CheckBigger(s, 0, "value");

			if (value == Math.Round(value))
			{
				// If value is an integer, look for an exact power of ten
				int index = Array.BinarySearch(PowersOfTen, value);
				if (index >= 0)
					return index;
			}
			else
			{
				// Repeat for the reciprocal value
				if (value < decimal.One)
				{
					// Fractions like 0.001 invert to 1000, index 3, giving −3.
					var rec = decimal.One / value;
					int index = Array.BinarySearch(PowersOfTen, rec);
					if (index >= 0)
						return -index;
				}
			}

			return Log(value) / Ln10;
		}

		/// <summary>
		/// Returns the larger of two decimal numbers.
		/// </summary>
		/// <param name="value1">The first of two decimal numbers to compare.</param>
		/// <param name="value2">The second of two decimal numbers to compare.</param>
		/// <returns>Parameter val1 or val2, whichever is larger.</returns>
		public static decimal Max(decimal value1, decimal value2) { return Math.Max(value1, value2); }

		/// <summary>
		/// Returns the smaller of two decimal numbers.
		/// </summary>
		/// <param name="value1">The first of two decimal numbers to compare.</param>
		/// <param name="value2">The second of two decimal numbers to compare.</param>
		/// <returns>Parameter val1 or val2, whichever is smaller.</returns>
		public static decimal Min(decimal value1, decimal value2) { return Math.Min(value1, value2); }

		/// <summary>
		/// Returns a specified number raised to the specified power.
		/// </summary>
		/// <param name="value">A decimal number to be raised to a power.</param>
		/// <param name="exponent">A decimal number that specifies a power.</param>
		/// <returns>The number value raised to the power <paramref name="exponent"/>.</returns>
		/// <exception cref="DivideByZeroException"><paramref name="value"/> is zero and <paramref name="exponent"/> is negative.</exception>
		/// <exception cref="ArgumentException"><paramref name="value"/> is negative and <paramref name="exponent"/> is not an
		/// integer value.</exception>
		/// <remarks>If <paramref name="value"/> is decimal.Zero and <paramref name="exponent"/> is positive, Pow returns decimal.Zero.
		/// If <paramref name="exponent"/> is decimal.Zero, Pow returns 1.</remarks>
		public static decimal Pow(decimal value, decimal exponent)
		{
			// The cast truncates toward zero and throws OverflowException for exponents outside
			// the int range.
			int rnex = (int) exponent;
			// Integral exponents go to the exact repeated-multiplication path, which also accepts
			// negative bases.
			if (exponent == rnex) return Pow(value, rnex);
			if (value == decimal.Zero)
			{
				if (exponent < decimal.Zero)
					throw new DivideByZeroException();
				return decimal.Zero;
			}
			if (value == decimal.One) return decimal.One;

			// Non-integral exponents need a positive base, because they go through Log.
			CF.CheckBigger(value, decimal.Zero, "value");
			var integral = Truncate(exponent);
			// The exponent is split into an integer power and a fractional remainder, which keeps
			// the Exp argument small.
			if (integral == rnex) return Pow(value, rnex) * Exp((exponent - integral) * Log(value));
			return Exp(exponent * Log(value));
		}

		/// <summary>
		/// Returns a specified number raised to the specified power.
		/// </summary>
		/// <param name="value">A decimal number to be raised to a power.</param>
		/// <param name="exponent">An integer that specifies a power.</param>
		/// <returns>The number value raised to the power <paramref name="exponent"/>.</returns>
		/// <exception cref="DivideByZeroException"><paramref name="value"/> is zero and <paramref name="exponent"/> is negative.</exception>
		/// <remarks>If <paramref name="value"/> is decimal.Zero and <paramref name="exponent"/> is positive, Pow returns decimal.Zero.
		/// If <paramref name="exponent"/> is decimal.Zero, Pow returns 1.</remarks>
		public static decimal Pow(decimal value, int exponent)
		{
			// Squares and cubes are multiplied directly, without the switch.
			if (exponent == 2) { return value * value; }
			if (exponent == 3) { return value * value * value; }

			return PowInteger(value, exponent);
		}

		private static decimal PowInteger(decimal value, int exponent)
		{
			switch (exponent)
			{
				case 0:
					return decimal.One;

				case 1:
					return value;

				case 4:
					value = value * value;
					return value * value;

				case 5:
					decimal square = value * value;
					return square * square * value;

				default:
					// Performance tuning: Operations with 1 or -1
					if (value == decimal.One)
						return value;

					// flag records a negative exponent. The base is inverted once and then raised
					// to |exponent|. Math.Abs throws OverflowException for int.MinValue.
					bool flag = false;
					if (exponent < 0)
					{
						flag = true;
						exponent = Math.Abs(exponent);
					}

					if (value == decimal.Zero)
					{
						if (flag)
							throw new DivideByZeroException();
						// Zero is returned as 0.0, with scale 1.
						return new decimal(0, 0, 0, false, 1);
					}

					if (value == 1.0M)
						return value;
					if (value == -1.0M)
					{
						if ((exponent & 1) != 0)
							return -1.0M;
						return 1.0M;
					}

					if (flag)
						value = 1.0M / value;

					// Square-and-multiply: f runs through value^(2^k), and s collects the powers
					// for the set bits. Exponent 6 (binary 110) gives s = value²·value⁴.
					decimal f = value;
					decimal s = decimal.One;

					while (true)
					{
						if ((exponent & 1) != 0)
							s *= f;
						exponent >>= 1;
						if (exponent == 0)
							break;
						f *= f;
					}

					return s;
			}
		}

		/// <summary>
		/// Rounds a decimal value to the nearest integral value.
		/// </summary>
		/// <param name="value">A decimal-precision floating-point number to be rounded.</param>
		/// <returns>The integer nearest <paramref name="value"/>.</returns>
		/// <remarks>
		/// <para>
		/// If the fractional component of <paramref name="value"/> is halfway between two integers, one of which is even and the other odd,
		/// then the even number is returned. Note that this method returns a decimal
		/// instead of an integral type.</para>
		/// </remarks>
		public static decimal Round(decimal value) { return Math.Round(value); }

		/// <summary>
		/// Rounds a decimal value to a specified number of fractional digits.
		/// </summary>
		/// <param name="value">A decimal number to be rounded.</param>
		/// <param name="decimals">The number of decimal places in the return value.</param>
		/// <returns>The number nearest to <paramref name="value"/> that has a number of fractional digits equal to <paramref name="decimals"/>.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="decimals"/> is less than 0 or greater than 28.</exception>
		/// <remarks>
		/// <para>
		/// If <paramref name="decimals"/> is 0, this method behaves identically to the <see cref="Math.Round(decimal)"/>
		/// method and returns a decimal instead of an integral type.</para>
		/// <para>
		/// If the fractional component of <paramref name="value"/> is halfway between two numbers, one of which has
		/// an even least significant digit and the other an odd least significant digit, the number with the
		/// even least significant digit is returned.</para>
		/// <para>If <paramref name="value"/> has fewer decimal places than the <paramref name="decimals"/> parameter, this method returns <paramref name="value"/> unchanged.</para>
		/// </remarks>
		public static decimal Round(decimal value, int decimals) { return Math.Round(value, decimals); }

		/// <summary>
		/// Rounds a decimal value to an integer using the specified rounding convention.
		/// </summary>
		/// <param name="value">A decimal-precision number to be rounded.</param>
		/// <param name="mode">Specification for how to round <paramref name="value"/> if it is midway between two numbers.</param>
		/// <returns>The integer nearest to <paramref name="value"/>. If the fractional component of <paramref name="value"/> is
		/// halfway between two numbers, one of which is even and the other odd, then the result depends
		/// upon the <paramref name="mode"/> parameter.</returns>
		public static decimal Round(decimal value, MidpointRounding mode) { return Math.Round(value, mode); }

		/// <summary>
		/// Rounds a decimal value to a specified number of fractional digits using the specified rounding convention.
		/// </summary>
		/// <param name="value">A decimal-precision number to be rounded.</param>
		/// <param name="decimals">The number of decimal places in the return value.</param>
		/// <param name="mode">Specification for how to round <paramref name="value"/> if it is midway between two numbers.</param>
		/// <returns>The number nearest to <paramref name="value"/> that contains a number of fractional digits equal to
		/// <paramref name="decimals"/>. If the fractional component of <paramref name="value"/> is halfway
		/// between two numbers, one of which is even and the other odd, then <paramref name="mode"/> determines which of the two is returned.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="decimals"/> is less than 0 or greater than 28.</exception>
		/// <remarks>
		/// <p>If <paramref name="decimals"/> is 0, this method behaves identically to the <see cref="Math.Round(decimal,MidpointRounding)"/>
		/// method and returns a decimal instead of an integral type.</p>
		/// <p>If <paramref name="value"/> has fewer decimal places than <paramref name="decimals"/>, this method returns <paramref name="value"/>
		/// unchanged.</p>
		/// </remarks>
		public static decimal Round(decimal value, int decimals, MidpointRounding mode) { return Math.Round(value, decimals, mode); }

		/// <summary>
		/// Returns a value indicating the sign of a decimal number.
		/// </summary>
		/// <param name="value">A signed number.</param>
		/// <returns>A number that indicates the sign of <paramref name="value"/>.</returns>
		public static int Sign(decimal value) { return Math.Sign(value); }

		/// <summary>
		/// Returns the sine of the specified angle.
		/// </summary>
		/// <param name="angle">An angle, φ, measured in radians.</param>
		/// <returns>The sine of φ.</returns>
		public static decimal Sin(decimal angle)
		{
			decimal sin, cos;
			SinCos(angle, out sin, out cos);
			return sin;
		}

		/// <summary>
		/// Returns the hyperbolic sine of the specified angle.
		/// </summary>
		/// <param name="value">An angle, φ, measured in radians.</param>
		/// <returns>The hyperbolic sine of <paramref name="value"/>.</returns>
		/// <remarks>If the value of <paramref name="value"/> is greater, the returned value is correspondingly greater.</remarks>
		public static decimal Sinh(decimal value)
		{
			// Each sign is handled with a positive Exp argument, which keeps it below Exp's
			// overflow bound as long as |value| is.
			if (value == decimal.Zero) { return decimal.Zero; }
			if (value > decimal.Zero)
			{
				var exp = Exp(value);
				return 0.5M * (exp - decimal.One / exp);
			}
			else
			{
				var exp = Exp(-value);
				return 0.5M * (-exp + decimal.One / exp);
			}
		}

		/// <summary>
		/// Returns the square root of a specified number.
		/// </summary>
		/// <param name="value">A decimal number.</param>
		/// <returns>The positive square root of <paramref name="value"/>.</returns>
		/// <exception cref="ArgumentException"><paramref name="value"/> is negative.</exception>
		public static decimal Sqrt(decimal value)
		{
			// Negative values throw here. Zero passes the check and returns zero before the
			// division below.
			CF.CheckBigger(value, decimal.Zero, "value");
			if (value == decimal.Zero) { return decimal.Zero; }

			// One Newton step (estimate + value/estimate)/2 refines the double square root to
			// decimal precision.
			decimal estimate = (decimal) Math.Sqrt((double) value);
			return 0.5M * (estimate + value / estimate);
		}

		/// <summary>
		/// Returns sqrt(a^2 + b^2) without undue overflow or underflow.
		/// </summary>
		/// <param name="a">A number.</param>
		/// <param name="b">A number.</param>
		/// <returns>sqrt(a^2 + b^2) without undue overflow or underflow.</returns>
		/// <remarks>Use this method to avoid intermediate over- or underflow, e.g.:
		/// Math.Sqrt(Math.Pow(a, 2) + Math.Pow(b, 2)); instead, compute Hypot(a, b).</remarks>
		public static decimal Hypot(decimal a, decimal b)
		{
			if (a == decimal.Zero)
				return Math.Abs(b);
			if (b == decimal.Zero)
				return Math.Abs(a);

			a = Math.Abs(a);
			b = Math.Abs(b);

			decimal y;
			// Dividing by the larger magnitude keeps y ≤ 1, so y·y cannot overflow, and only the
			// final product can.
			if (a > b)
			{
				y = b / a;
				return a * Sqrt(1.0M + y * y);
			}
			else
			{
				y = a / b;
				return b * Sqrt(1.0M + y * y);
			}
		}

		/// <summary>
		/// Returns the tangent of the specified angle.
		/// </summary>
		/// <param name="angle">An angle, φ, measured in radians.</param>
		/// <returns>The tangent of φ.</returns>
		/// <remarks>
		/// <p>If the value of value is a periodic angle (φ + 2π*i), its tangent is internally reduced
		/// (based on the remainder of value / 2π) to the tangent of its primary angle φ.</p>
		/// </remarks>
		public static decimal Tan(decimal angle)
		{
			decimal sin, cos;

			SinCos(angle, out sin, out cos);
			return sin / cos;
		}

		/// <summary>
		/// Returns the hyperbolic tangent of the specified angle.
		/// </summary>
		/// <param name="value">An angle, φ, measured in radians.</param>
		/// <returns>The hyperbolic tangent of value.</returns>
		/// <remarks>
		/// <p>The hyperbolic tangent of <paramref name="value"/> is defined as the sine
		/// of <paramref name="value"/> divided by the cosine of <paramref name="value"/>. The result lies between
		/// -1.0 and 1.0.</p>
		/// </remarks>
		public static decimal Tanh(decimal value)
		{
			if (value == decimal.Zero) { return decimal.Zero; }
			// Beyond ±10 one exponential of −2|value| is used. It is tiny, so the quotient stays
			// near ±1 without dividing two large numbers.
			if (value < -10M)
			{
				var f2 = Exp(2 * value);
				return (f2 - decimal.One) / (f2 + decimal.One);
			}
			if (value > 10M)
			{
				var f2 = Exp(-2 * value);
				return (decimal.One - f2) / (decimal.One + f2);
			}

			// Negative values use Exp(−value) so both branches evaluate Exp of a positive
			// argument.
			if (value < decimal.Zero)
			{
				var ex = Exp(-value);
				var eyx = decimal.One / ex;
				return (eyx - ex) / (eyx + ex);
			}
			var e = Exp(value);
			var e2 = decimal.One / e;
			return (e - e2) / (e + e2);
		}

		/// <summary>
		/// Computes the inverse of the hyperbolic cosine function of the specified value.
		/// </summary>
		/// <param name="x">Any number greater than or equal to 1.</param>
		/// <returns>The non-negative value of the angle whose hyperbolic cosine is <paramref name="x"/>.</returns>
		public static decimal Acosh(decimal x)
		{
			// Written as a negated comparison. Any x below 1 throws.
			if (x >= 1.0M == false) throw new ArithmeticException();

			return Log(x + Sqrt(x * x - 1.0M));
		}

		/// <summary>
		/// Computes the inverse of the hyperbolic sine function of the specified value.
		/// </summary>
		/// <param name="x">Any number.</param>
		/// <returns>The value of the angle whose hyperbolic sine is <paramref name="x"/>.</returns>
		public static decimal Asinh(decimal x)
		{
			return Log(x + Sqrt(x * x + 1.0M));
		}

		/// <summary>
		/// Computes the inverse of the hyperbolic tangent function of the specified value.
		/// </summary>
		/// <param name="x">Any number from [-1, 1].</param>
		/// <returns>The value of the angle whose hyperbolic tangent is <paramref name="x"/>.</returns>
		public static decimal Atanh(decimal x)
		{
			if (x < -1 || x > 1) throw new ArithmeticException();

			// The endpoints return decimal.MaxValue or decimal.MinValue in place of infinity.
			if (Math.Abs(x) == 1.0M)
			{
				return (x > 0.0M ? decimal.MaxValue : decimal.MinValue);
			}
			else
			{
				// atanh x = ½·ln((1 + x)/(1 − x)) = ½·ln(1 + 2x/(1 − x)). Log1PlusX keeps
				// precision for small x.
				return 0.5M * Log1PlusX(2.0M * x / (1.0M - x));
			}
		}

		/// <summary>
		/// Calculates the integral part of a specified decimal-precision floating-point number.
		/// </summary>
		/// <param name="value">A number to truncate.</param>
		/// <returns>The integral part of <paramref name="value"/>; that is, the number that remains after any fractional digits have been discarded.</returns>
		public static decimal Truncate(decimal value) { return decimal.Truncate(value); }
	}
}
