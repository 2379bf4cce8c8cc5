/*
 * Raises a float to an integer power using multiplication only. Exponents 0 to 20 use fixed chains
 * of multiplications, negative exponents take the reciprocal of the positive power, and larger
 * exponents use square-and-multiply.
 */
using System;

namespace Extreme
{
	// Computes integer powers of single precision floating point numbers.
	internal static class PowerOfSingle
	{
		/// <summary>
		/// Exponent 2 is returned directly; every other exponent goes to PowCore.
		/// </summary>
		public static float Pow(float a, int b)
		{
			if (b == 2)
				return a*a;
			return PowCore(a, b);
		}

		private static float PowCore(float a, int b)
		{
			// Each case is built from squarings and cubings; for example, 12 squares twice to
			// reach a⁴ and then cubes that.
			switch (b)
			{
				case 0:
					return 1;
				case 1:
					return a;
				case 3:
					return a*a*a;
				case 4:
					a = a*a;
					return a*a;
				case 5:
					float xhalf = a*a;
					return xhalf*xhalf*a;
				case 6:
					xhalf = a*a;
					return xhalf*xhalf*xhalf;
				case 7:
					xhalf = a*a;
					float xquart = xhalf*xhalf;

					return xquart*xhalf*a;
				case 8:
					a = a*a;
					a = a*a;
					return a*a;
				case 9:
					a = a*a*a;
					return a*a*a;
				case 10:
					a = a*a;
					xhalf = a*a;
					return xhalf*xhalf*a;
				case 11:
					xhalf = a*a;
					xquart = xhalf*xhalf;

					return xquart*xquart*xhalf*a;
				case 12:
					a = a*a;
					a = a*a;
					return a*a*a;
				case 13:
					xhalf = a*a;
					xquart = xhalf*xhalf;
					return xquart*xquart*xquart*a;
				case 14:
					a = a*a;
					xhalf = a*a;
					xquart = xhalf*xhalf;
					return xquart*xhalf*a;
				case 15:
					a = a*a*a;
					xhalf = a*a;
					return xhalf*xhalf*a;
				case 16:
					a = a*a;
					a = a*a;
					a = a*a;
					return a*a;
				case 17:
					xhalf = a*a;
					xhalf = xhalf*xhalf;
					xhalf = xhalf*xhalf;
					return xhalf*xhalf*a;
				case 18:
					a = a*a;
					a = a*a*a;
					return a*a*a;
				case 19:
					xhalf = a*a;
					float xthree = xhalf*a;
					xhalf = xhalf*xhalf;
					xhalf = xhalf*xhalf;
					return xhalf*xhalf*xthree;
				case 20:
					a = a*a;
					a = a*a;
					xhalf = a*a;
					return xhalf*xhalf*a;
			}

			if (b < 0)
			{
				// For a zero base, even negative exponents give positive infinity, and odd ones
				// give 1/a, which is infinity carrying the sign of the zero.
				if (a == 0.0)
				{
					if ((b & 1) == 0) // even
						return Single.PositiveInfinity;
					return 1.0f/a;
				}

				// Negative exponents are the reciprocal of the positive power; b equal to
				// int.MinValue stays negative when negated, so it is split into a times a^int.MaxValue.
				return 1.0f/(b == int.MinValue ? PowCore(a, int.MaxValue)*a : PowCore(a, -b));
			}

			// Removes trailing zero bits by squaring; for example, b = 24 leaves a as a⁸ with b =
			// 3.
			while ((b & 1) == 0)
			{
				a = a*a;
				b >>= 1;
			}

			// Square-and-multiply over the remaining bits: for b = 3 after the loop above, ax
			// reaches a¹⁶, and ao becomes a⁸·a¹⁶ = a²⁴.
			float ax = a;
			float ao = a;
			b >>= 1;

			while (b > 0)
			{
				ax = ax*ax;
				if ((b & 1) != 0)
					ao *= ax;
				b >>= 1;
			}

			return ao;
		}
	}
}
