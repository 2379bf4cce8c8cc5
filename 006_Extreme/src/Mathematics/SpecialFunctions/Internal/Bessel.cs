using System;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics.SpecialFunctions.Internal
{
	/// <summary>
	/// Provides methods for calculating values of Bessel functions.
	/// </summary>
	internal sealed class Bessel
	{
		#region Approximation coefficients

		/// <summary>
		/// Guards the lazy creation of the eight series fields below that start out null; each of
		/// them is assigned only while this lock is held.
		/// </summary>
		static object lockObject = new object();

		/// <summary>
		/// Null until first needed; Order0ModulusAndPhase fills this field and the phase series
		/// together, and Order1ModulusAndPhase fills the order 1 pair the same way.
		/// </summary>
		static ChebyshevSeries order0ModulusApproximation;
		static ChebyshevSeries order0PhaseApproximation;
		static ChebyshevSeries order1ModulusApproximation;
		static ChebyshevSeries order1PhaseApproximation;
		/// <summary>
		/// Built by J0 and J1 for |x| up to 4; the two Y series are built by Y0 and Y1 for x below
		/// 4.
		/// </summary>
		static ChebyshevSeries order0Approximation;
		static ChebyshevSeries order1Approximation;
		static ChebyshevSeries Yorder0expansion;
		static ChebyshevSeries Yorder1expansion;

		/// <summary>
		/// Series for I0 on |x| ≤ 3, evaluated at ax²/4.5 − 1, so ax = 0 maps to −1 and ax = 3 maps
		/// to 9/4.5 − 1 = 1; I0 adds 11/4 to the sum.
		/// </summary>
		static ChebyshevSeries bi0Series = new ChebyshevSeries(
			-0.07660547252839145,
			 1.9273379539938083,
			 0.22826445869203013,
			 0.013048914667072904,
			 0.0004344270900816487,
			 9.42265768600193e-06,
			 1.4340062895106e-07,
			 1.61384906966e-09,
			 1.396650044e-11,
			 9.579451e-14,
			 5.3339e-16,
			 2.45e-18);

		/// <summary>
		/// Used for 3 &lt; |x| ≤ 8 at (48/ax − 11)/5: ax = 3 gives (16 − 11)/5 = 1 and ax = 8 gives
		/// (6 − 11)/5 = −1, so the interval is traversed in reverse.
		/// </summary>
		static ChebyshevSeries ai0Series = new ChebyshevSeries(
			0.07575994494023797,
			0.00759138081082334,
			0.00041531313389237,
			1.070076463439e-05,
		   -7.90117997921e-06,
		   -7.8261435014e-07,
			2.7838499429e-07,
			8.2524726e-09,
		   -1.204463945e-08,
			1.55964859e-09,
			2.2925563e-10,
		   -1.1916228e-10,
			1.757854e-11,
			1.12822e-12,
		   -1.14684e-12,
			2.7155e-13,
		   -2.415e-14,
		   -6.08e-15,
			3.14e-15,
		   -7.1e-16,
			7e-17);

		/// <summary>
		/// Used for |x| &gt; 8 at 16/ax − 1, which is 1 at ax = 8 and moves toward −1 as ax grows.
		/// </summary>
		static ChebyshevSeries ai02Series = new ChebyshevSeries(
			0.05449041101410882,
			0.00336911647825569,
			6.889758346918e-05,
			2.89137052082e-06,
			2.0489185893e-07,
			2.266668991e-08,
			3.39623203e-09,
			4.9406022e-10,
			1.188914e-11,
		   -3.149915e-11,
		   -1.32158e-11,
		   -1.79419e-12,
			7.1801e-13,
			3.8529e-13,
			1.539e-14,
		   -4.151e-14,
		   -9.54e-15,
			3.82e-15,
			1.76e-15,
		   -3.4e-16,
		   -2.7e-16,
			3e-17);

		/// <summary>
		/// Order 1 counterpart of bi0Series with the same interval and mapping; I1 adds 7/8 and
		/// multiplies by x, which keeps the sign of x.
		/// </summary>
		static ChebyshevSeries bi1Series = new ChebyshevSeries(
		   -0.001971713261099859,
			0.4073488766754648,
			0.03483899429995946,
			0.001545394556300123,
			4.1888521098377e-05,
			7.64902676483e-07,
			1.0042493924e-08,
			9.9322077e-11,
			7.6638e-13,
			4.741e-15,
			2.4e-17);

		/// <summary>
		/// Order 1 counterparts of ai0Series and ai02Series with the same intervals and mappings;
		/// I1Scaled adds 3/8 and then restores the sign of x.
		/// </summary>
		static ChebyshevSeries ai1Series = new ChebyshevSeries(
		   -0.02846744181881479,
		   -0.01922953231443221,
		   -0.00061151858579437,
		   -2.06997125335e-05,
			8.58561914581e-06,
			1.04949824671e-06,
		   -2.9183389184e-07,
		   -1.559378146e-08,
			1.318012367e-08,
		   -1.44842341e-09,
		   -2.9085122e-10,
			1.2663889e-10,
		   -1.664947e-11,
		   -1.66665e-12,
			1.2426e-12,
		   -2.7315e-13,
			2.023e-14,
			7.3e-15,
		   -3.33e-15,
			7.1e-16,
		   -6e-17);

		static ChebyshevSeries ai12Series = new ChebyshevSeries(
			0.02857623501828014,
		   -0.00976109749136147,
		   -0.00011058893876263,
		   -3.88256480887e-06,
		   -2.5122362377e-07,
		   -2.631468847e-08,
		   -3.83538039e-09,
		   -5.5897433e-10,
		   -1.897495e-11,
			3.252602e-11,
			1.41258e-11,
			2.03564e-12,
		   -7.1985e-13,
		   -4.0836e-13,
		   -2.101e-14,
			4.273e-14,
			1.041e-14,
		   -3.82e-15,
		   -1.86e-15,
			3.3e-16,
			2.8e-16,
		   -3e-17);

		/// <summary>
		/// K0 series for 0 &lt; x ≤ 2, evaluated at 0.5x² − 1, which maps x near 0 to −1 and x = 2
		/// to 1.
		/// </summary>
		static ChebyshevSeries bk0Series = new ChebyshevSeries(
		   -0.03532739323390277,
			0.3442898999246285,
			0.0359799365153615,
			0.001264615411446926,
			2.286212103119451e-05,
			2.5347910790261e-07,
			1.90451637722e-09,
			1.034969525e-11,
			4.259816e-14,
			1.3744e-16,
			3.5e-19);

		/// <summary>
		/// Used by K0Scaled for 2 &lt; x ≤ 8 at (16/x − 5)/3: x = 2 gives 1 and x = 8 gives (2 −
		/// 5)/3 = −1.
		/// </summary>
		static ChebyshevSeries ak0Series = new ChebyshevSeries(
		   -0.07643947903327941,
		   -0.02235652605699819,
			0.00077341811546938,
		   -4.281006688886e-05,
			3.08170017386e-06,
		   -2.639367222e-07,
			2.563713036e-08,
		   -2.74270554e-09,
			3.1694296e-10,
		   -3.902353e-11,
			5.06804e-12,
		   -6.8895e-13,
			9.744e-14,
		   -1.427e-14,
			2.15e-15,
		   -3.3e-16,
			5e-17);

		static ChebyshevSeries ak02Series = new ChebyshevSeries(
		   -0.01201869826307592,
		   -0.00917485269102569,
			0.0001444550931775,
		   -4.01361417543e-06,
			1.5678318108e-07,
		   -7.77011043e-09,
			4.6111825e-10,
		   -3.158592e-11,
			2.43501e-12,
		   -2.0743e-13,
			1.925e-14,
		   -1.92e-15,
			2e-16,
		   -2e-17);

		/// <summary>
		/// Order 1 series matching bk0Series, with the same interval and mapping; K1 adds 3/4 to
		/// its sum and divides the result by x.
		/// </summary>
		static ChebyshevSeries bk1Series = new ChebyshevSeries(
		   0.02530022733894777,
		   -0.3531559607765449,
		   -0.12261118082265715,
		   -0.006975723859639864,
		   -0.0001730288957513052,
		   -2.4334061415659e-06,
		   -2.21338763073e-08,
		   -1.411488392e-10,
		   -6.666901e-13,
		   -2.4274e-15,
		   -7e-18);

		/// <summary>
		/// Order 1 counterparts of ak0Series and ak02Series, used by K1Scaled on the same
		/// intervals.
		/// </summary>
		static ChebyshevSeries ak1Series = new ChebyshevSeries(
			0.2744313406973883,
			0.07571989953199368,
		   -0.0014410515564754,
			6.650116955125e-05,
		   -4.36998470952e-06,
			3.5402774997e-07,
		   -3.311163779e-08,
			3.44597758e-09,
		   -3.8989323e-10,
			4.720819e-11,
		   -6.04783e-12,
			8.1284e-13,
		   -1.1386e-13,
			1.654e-14,
		   -2.48e-15,
			3.8e-16,
		   -6e-17);

		static ChebyshevSeries ak12Series = new ChebyshevSeries(
			0.06379308343739001,
			0.02832887813049721,
		   -0.00024753706739052,
			5.7719724516e-06,
		   -2.0689392195e-07,
			9.73998344e-09,
		   -5.5853361e-10,
			3.732996e-11,
		   -2.82505e-12,
			2.372e-13,
		   -2.176e-14,
			2.15e-15,
		   -2.2e-16,
			2e-17);

		#endregion

		#region Constructors

		/// <summary>
		/// The class is never instantiated; every member is static.
		/// </summary>
		private Bessel()
		{
		}

		#endregion

		#region Public static methods - Bessel functions

		/// <summary>
		/// Returns the Bessel function of the first kind of order 0.
		/// </summary>
		/// <param name="x">The argument to the Bessel function.</param>
		/// <returns>The value of the Bessel function.</returns>
		public static double J0(double x)
		{
			// J0 is even, so a negative argument is folded onto its absolute value before any
			// branch is chosen.
			if (x < 0) x = -x;

			// Below this cutoff the method returns exactly 1 instead of summing the series.
			if (x < 2.9802322387695312e-08)
			{
				return 1.0;
			}
			else if (x <= 4.0)
			{
				// The unlocked test skips the lock once the series exists, and the repeated test
				// inside the lock stops a thread that waited from replacing a series another
				// thread has already assigned.
				if (order0Approximation == null)
				{
					lock (lockObject)
					{
						if (order0Approximation == null)
						{
							order0Approximation = new ChebyshevSeries(
								0.10025416196893913,
							   -0.6652230077644051,
								0.2489837034982813,
							   -0.03325272317003577,
								0.0023114179304694017,
							   -9.9112774199508e-05,
								2.8916708643998e-06,
							   -6.1210858663e-08,
								9.838650793e-10,
							   -1.24235515e-11,
								1.265433e-13,
							   -1.0619e-15,
								7.4e-18);
						}
					}
					// 0.125x² − 1 maps 0 ≤ x ≤ 4 onto [−1, 1]; for example, x = 2 gives 0.5 − 1 =
					// −0.5.
					return order0Approximation.ValueAt(0.125 * x * x - 1.0);
				}
				else
				{
					return order0Approximation.ValueAt(0.125 * x * x - 1.0);
				}
			}
			else
			{
				double modulus;
				double phase;
				Order0ModulusAndPhase(x, out modulus, out phase);
				// The modulus comes back without its 3/4 offset and the phase has not yet been
				// divided by x. HankelCos yields cos(x − π/4 + phase/x), so the result is an
				// amplitude that decays like 1/√x times a shifted cosine.
				return ((3.0 / 4.0) + modulus) / Math.Sqrt(x) * Bessel.HankelCos(x, phase / x);
			}
		}

		/// <summary>
		/// Returns the Bessel function of the first kind of order 1.
		/// </summary>
		/// <param name="x">The argument to the Bessel function.</param>
		/// <returns>The value of the Bessel function.</returns>
		public static double J1(double x)
		{
			// J1 is odd: the tests below use |x|, but the series branch multiplies by x and the
			// asymptotic branch negates its result, so the sign of x carries through.
			double ax = Math.Abs(x);

			if (ax == 0.0)
			{
				return 0.0;
			}
			else if (ax < Double.NegativeInfinity)
			{
				return 0.0;
			}
			else if (ax < 4.2146848510894035e-08)
			{
				// For tiny |x| the result is x/2, which keeps the sign; for example, x = −1e−9
				// returns −5e−10.
				return 0.5 * x;
			}

			if (ax < 4.0)
			{
				if (order1Approximation == null)
				{
					lock (lockObject)
					{
						if (order1Approximation == null)
						{
							order1Approximation = new ChebyshevSeries(
							   -0.11726141513332787,
							   -0.2536152183079064,
								0.050127080984469566,
							   -0.004631514809625081,
								0.000247996229415914,
							   -8.678948686278e-06,
								2.14293917143e-07,
							   -3.936093079e-09,
								5.5911823e-11,
							   -6.32761e-13,
								5.84e-15,
							   -4.4e-17);
						}
					}
					// The series value plus 1/4 is multiplied by x, so J1(−x) = −J1(x) holds on
					// this branch without a separate sign test.
					return x * (0.25 + order1Approximation.ValueAt(0.125 * x * x - 1.0));
				}
				else
				{
					return x * (0.25 + order1Approximation.ValueAt(0.125 * x * x - 1.0));
				}
			}
			else
			{
				double modulus;
				double phase;
				Order1ModulusAndPhase(x, out modulus, out phase);
				// Evaluated on ax and then negated below when x is negative; HankelSin gives
				// sin(ax − π/4 + phase/ax).
				double y = ((3.0 / 4.0) + modulus) / Math.Sqrt(ax) * Bessel.HankelSin(ax, phase / ax);
				if (x < 0.0)
					return -y;
				else
					return y;
			}
		}

		/// <summary>
		/// Returns the Bessel function of the second kind of order 0.
		/// </summary>
		/// <param name="x">Value greater than 0.</param>
		/// <returns>The value of the Bessel function.</returns>
		/// <remarks><para>Because of its singularity at the origin,
		/// this function only accepts values greater than 0.</para></remarks>
		public static double Y0(double x)
		{
			// Y0 is singular at 0, so zero and negative arguments go to
			// ThrowException.ArgumentOutOfRange; NaN is returned only if that call comes back.
			if (x <= 0.0)
			{
				ThrowException.ArgumentOutOfRange("x");
				return Double.NaN;
			}
			else if (x < 4.0)
			{
				if (Yorder0expansion == null)
				{
					lock (lockObject)
					{
						if (Yorder0expansion == null)
						{
							Yorder0expansion = new ChebyshevSeries(
							   -0.011277839392865573,
							   -0.12834523756042035,
							   -0.10437884799794249,
								0.023662749183969694,
							   -0.002090391647700486,
								0.000103975453939057,
							   -3.369747162423e-06,
								7.7293842676e-08,
							   -1.324976772e-09,
								1.7648232e-11,
							   -1.88105e-13,
								1.641e-15,
							   -1.1e-17);
						}
					}
				}

				// Here 0 < x < 4, so J0 stays on its series branch, or on its cutoff branch for
				// very small x.
				double j = J0(x);

				double halfPi = Math.PI / 2.0;
				// (ln x − ln 2)/(π/2) equals (2/π)·ln(x/2); for example, x = 2 gives 0, which
				// leaves only 3/8 plus the series.
				double logFactor = (Math.Log(x) - Math.Log(2.0)) / halfPi;

				double value = Yorder0expansion.ValueAt(0.125 * x * x - 1.0);
				return logFactor * j + 3.0 / 8.0 + value;
			}
			else if (x * EPSILON < 1.0)
			{
				// Valid from 4 while x·EPSILON < 1, that is, for x below 1/EPSILON. The same
				// modulus and phase as J0 are used, but HankelSin gives sin(x − π/4 + phase/x).
				double modulus;
				double phase;
				Order0ModulusAndPhase(x, out modulus, out phase);
				// Adds the 3/4 offset that Order0ModulusAndPhase leaves out, as J0 does inline.
				modulus += 3.0 / 4.0;
				return modulus / Math.Sqrt(x) * Bessel.HankelSin(x, phase / x);
			}
			else // asymptotic formula can't be used
			{
				return 0.0;
			}
		}

		/// <summary>
		/// Returns the Bessel function of the second kind of order 1.
		/// </summary>
		/// <param name="x">Value greater than 0.</param>
		/// <returns>The value of the Bessel function.</returns>
		public static double Y1(double x)
		{
			if (x <= 0.0)
				ThrowException.ArgumentOutOfRange("x");
			// Positive arguments below DOUBLE_MIN_DENORM return 0 without reaching the logarithm
			// or the division by x.
			if (x < DOUBLE_MIN_DENORM)
				return 0.0;
			else if (x < 4)
			{
				if (Yorder1expansion == null)
				{
					lock (lockObject)
					{
						if (Yorder1expansion == null)
						{
							Yorder1expansion = new ChebyshevSeries(
								0.032080471006119084,
								1.2627078974335004,
								0.006499961899923175,
							   -0.08936164528860505,
								0.013250881221757096,
							   -0.0008979059119648352,
								3.647361487958306e-05,
							   -1.001374381666e-06,
								1.99453965739e-08,
							   -3.0230656018e-10,
								3.60987815e-12,
							   -3.487488e-14,
								2.7838e-16,
							   -1.86e-18);
						}
					}
				}

				double j = J1(x);

				double halfPi = Math.PI / 2.0;
				// Y1 keeps ln(x/2) unscaled and divides by π/2 in the return expression, whereas
				// Y0 folds that division into logFactor.
				double logFactor = Math.Log(0.5 * x);

				double value = Yorder1expansion.ValueAt(0.125 * x * x - 1.0);
				// Returns (2/π)·ln(x/2)·J1(x) + (1/2 + series)/x; the 1/x term dominates as x
				// approaches 0.
				return logFactor * j / halfPi + (1.0 / 2.0 + value) / x;
			}
			else if (x * EPSILON < 1)
			{
				double modulus;
				double phase;
				Order1ModulusAndPhase(x, out modulus, out phase);
				modulus += 3.0 / 4.0;
				// HankelCos gives cos(x − π/4 + phase/x), and the leading minus makes the result
				// −modulus/√x times that cosine.
				return -modulus / Math.Sqrt(x) * Bessel.HankelCos(x, phase / x);
			}
			else // asymptotic formula can't be used
			{
				return 0.0;
			}
		}

		#endregion

		#region Public static methods - Modified Bessel functions

		/// <summary>
		/// Returns the modified Bessel function of the first kind of order 0, times e^-|x|.
		/// </summary>
		/// <param name="x">The argument of the Bessel function.</param>
		/// <returns>The value of the Bessel function, multiplied by e^-|x|.</returns>
		public static double I0Scaled(double x)
		{
			double ax = Math.Abs(x);
			if (ax < 2.9802322387695312e-08)
			{
				// Below the cutoff, e^−|x|·I0(x) is approximated by 1 − |x|; for example, |x| =
				// 1e−8 gives 0.99999999.
				return 1.0 - ax;
			}
			else if (ax <= 3.0)
			{
				double v = bi0Series.ValueAt(ax * ax / 4.5 - 1.0);
				// On |x| ≤ 3 the scaled value is e^−|x| times exactly the unscaled value that I0
				// returns on this interval.
				return Math.Exp(-ax) * (11.0 / 4.0 + v);
			}
			else if (ax <= 8.0)
			{
				double v = ai0Series.ValueAt((48.0 / ax - 11.0) / 5.0);
				// Beyond 3 the series approximates the scaled function directly, so no exponential
				// is needed: 3/8 plus the series, divided by √|x|.
				return (3.0 / 8.0 + v) / Math.Sqrt(ax);
			}
			else
			{
				double v = ai02Series.ValueAt(16.0 / ax - 1.0);
				return (3.0 / 8.0 + v) / Math.Sqrt(ax);
			}
		}

		/// <summary>
		/// Returns the modified Bessel function of the first kind of order 0.
		/// </summary>
		/// <param name="x">The argument of the Bessel function.</param>
		/// <returns>The value of the Bessel function.</returns>
		public static double I0(double x)
		{
			double ax = Math.Abs(x);
			if (ax < 2.9802322387695312e-08)
			{
				return 1.0;
			}
			else if (ax <= 3.0)
			{
				double v = bi0Series.ValueAt(ax * ax / 4.5 - 1.0);
				// Same series as I0Scaled without the e^−|x| factor.
				return (11.0 / 4.0 + v);
			}
			else if (ax < 708.782712893384)
			{
				// Between 3 and the cutoff, I0 is e^|x| times the scaled value; at or above the
				// cutoff the method returns positive infinity without calling Math.Exp.
				double s = I0Scaled(x);
				return Math.Exp(ax) * s;
			}
			else
				return Double.PositiveInfinity;
		}

		/// <summary>
		/// Returns the modified Bessel function of the first kind of order 1, times e^-|x|.
		/// </summary>
		/// <param name="x">The argument of the Bessel function.</param>
		/// <returns>The value of the Bessel function, multiplied by e^-|x|.</returns>
		public static double I1Scaled(double x)
		{
			// Zero and magnitudes below sqrtmin return 0, and magnitudes below rooteps return x/2,
			// as in J1.
			double rooteps = 4.2146848510894035e-8;
			double sqrtmin = DOUBLE_MIN_DENORM;
			double ax = Math.Abs(x);

			if (ax == 0.0)
			{
				return 0.0;
			}
			else if (ax < sqrtmin)
			{
				return 0.0;
			}
			else if (ax < rooteps)
			{
				return x / 2.0;
			}
			else if (ax <= 3.0)
			{
				// Multiplying by x keeps the odd symmetry; for example, x = −2 evaluates the
				// series at 4/4.5 − 1 ≈ −0.111 and returns a negative value.
				return x * Math.Exp(-ax) * (7.0 / 8.0 + bi1Series.ValueAt(ax * ax / 4.5 - 1.0));
			}
			else if (ax <= 8.0)
			{
				double y = (3.0 / 8.0 + ai1Series.ValueAt((48.0 / ax - 11.0) / 5.0)) / Math.Sqrt(ax);
				// The series was evaluated on ax, so the sign of x is put back here.
				if (x > 0.0)
					return y;
				else
					return -y;
			}
			else
			{
				double y = (3.0 / 8.0 + ai12Series.ValueAt(16.0 / ax - 1.0)) / Math.Sqrt(ax);
				if (x > 0.0)
					return y;
				else
					return -y;
			}
		}

		/// <summary>
		/// Returns the modified Bessel function of the first kind of order 1.
		/// </summary>
		/// <param name="x">The argument of the Bessel function.</param>
		/// <returns>The value of the Bessel function.</returns>
		public static double I1(double x)
		{
			// Same small-argument thresholds and results as I1Scaled.
			double rooteps = 4.2146848510894035e-8;
			double sqrtmin = DOUBLE_MIN_DENORM;
			double ax = Math.Abs(x);

			if (ax == 0.0)
			{
				return 0.0;
			}
			else if (ax < sqrtmin)
			{
				return 0.0;
			}
			else if (ax < rooteps)
			{
				return x / 2.0;
			}
			else if (ax <= 3.0)
			{
				// Unscaled counterpart of the I1Scaled branch for |x| ≤ 3, without the e^−|x|
				// factor.
				return x * (7.0 / 8.0 + bi1Series.ValueAt(ax * ax / 4.5 - 1.0));
			}
			else if (ax < 709.782712893384)
			{
				// The scaled value already carries the sign of x, so multiplying by e^|x| gives I1
				// directly.
				double s = I1Scaled(x);
				return Math.Exp(ax) * s;
			}
			else
				return Double.PositiveInfinity;
		}

		#endregion

		#region Modified bessel function K0 and K1

		/// <summary>
		/// Returns the modified Bessel function of the second kind of order 0, times e^x.
		/// </summary>
		/// <param name="x">A value, such that x &gt; 0.</param>
		/// <returns>The value of the Bessel function, multiplied by e^x.</returns>
		public static double K0Scaled(double x)
		{
			// Nonpositive x goes to ThrowException.ArgumentOutOfRange; the formulas below assume x
			// > 0.
			if (x <= 0.0)
				ThrowException.ArgumentOutOfRange("x");

			if (x <= 2.0)
			{
				// 0.5x² − 1 maps (0, 2] onto (−1, 1]; for example, x = 1 gives −0.5.
				double y = 0.5 * x * x - 1.0;
				// x ≤ 2 here, so I0 stays on its own series branch and never calls Math.Exp.
				double i = I0(x);
				// Computes K0 by the same formula that K0 uses, (ln 2 − ln x)·I0(x) − 1/4 +
				// series, and multiplies it by e^x; the logarithm makes the value grow without
				// bound as x approaches 0.
				return Math.Exp(x) * ((-Math.Log(x) + Math.Log(2.0)) * i - 0.25 + bk0Series.ValueAt(y));
			}
			else if (x <= 8.0)
			{
				double y = (16.0 / x - 5.0) / 3.0;
				double z = ak0Series.ValueAt(y);
				// Past 2 the series approximates the scaled function directly: (5/4 + series)/√x.
				return (5.0 / 4.0 + z) / Math.Sqrt(x);
			}
			else
			{
				double z = ak02Series.ValueAt(16.0 / x - 1.0);
				return (5.0 / 4.0 + z) / Math.Sqrt(x);
			}
		}

		/// <summary>
		/// Returns the modified Bessel function of the second kind of order 0.
		/// </summary>
		/// <param name="x">A value, such that x &gt; 0.</param>
		/// <returns>The value of the Bessel function.</returns>
		public static double K0(double x)
		{
			if (x <= 0.0)
				ThrowException.ArgumentOutOfRange("x");

			if (x <= 2.0)
			{
				double y = 0.5 * x * x - 1.0;
				double i = I0(x);
				return (-Math.Log(x) + Math.Log(2.0)) * i - 0.25 + bk0Series.ValueAt(y);
			}
			else
			{
				// For x > 2, K0 is e^−x·K0Scaled(x), so only the small-x formula appears in both
				// methods.
				return Math.Exp(-x) * K0Scaled(x);
			}
		}

		/// <summary>
		/// Returns the modified Bessel function of the second kind of order 1, times e^x.
		/// </summary>
		/// <param name="x">A value, such that x &gt; 0.</param>
		/// <returns>The value of the Bessel function, multiplied by e^x.</returns>
		public static double K1Scaled(double x)
		{
			double small = DOUBLE_MIN_DENORM;

			if (x <= 0.0)
				ThrowException.ArgumentOutOfRange("x");

			// Arguments below DOUBLE_MIN_DENORM return positive infinity, since the (3/4 + s)/x
			// term grows without bound as x approaches 0.
			if (x < small)
				return Double.PositiveInfinity;
			else if (x <= 2.0)
			{
				double y = 0.5 * x * x - 1.0;
				double i = I1(x);
				double s = bk1Series.ValueAt(y);
				// The bracketed expression (ln x − ln 2)·I1(x) + (3/4 + series)/x is K1 itself,
				// and the outer e^x scales it.
				return Math.Exp(x) * (((Math.Log(x) - Math.Log(2.0)) * i) + ((3.0 / 4.0) + s) / x);
			}
			else if (x <= 8.0)
			{
				double y = (16.0 / x - 5.0) / 3.0;
				double z = ak1Series.ValueAt(y);
				return (5.0 / 4.0 + z) / Math.Sqrt(x);
			}
			else
			{
				double z = ak12Series.ValueAt(16.0 / x - 1.0);
				return (5.0 / 4.0 + z) / Math.Sqrt(x);
			}
		}

		/// <summary>
		/// Returns the modified Bessel function of the second kind of order 1.
		/// </summary>
		/// <param name="x">A value, such that x &gt; 0.</param>
		/// <returns>The value of the Bessel function.</returns>
		public static double K1(double x)
		{
			double small = DOUBLE_MIN_DENORM;

			if (x <= 0.0)
				ThrowException.ArgumentOutOfRange("x");

			if (x < small)
				return Double.PositiveInfinity;
			else if (x <= 2.0)
			{
				double y = 0.5 * x * x - 1.0;
				double i = I1(x);
				double s = bk1Series.ValueAt(y);
				// Same formula as the K1Scaled branch for x ≤ 2, without the e^x factor.
				return ((Math.Log(x) - Math.Log(2.0)) * i) + ((3.0 / 4.0) + s) / x;
			}
			else
			{
				// For x > 2, K1 is e^−x·K1Scaled(x), mirroring K0.
				return Math.Exp(-x) * K1Scaled(x);
			}
		}

		#endregion

		#region Private static methods - harmonic motion approximation

		/// <summary>
		/// Used only by Y0 and Y1, which return 0 once x·EPSILON reaches 1.
		/// </summary>
		private const double EPSILON = 2.2250738585072014e-16;
		/// <summary>
		/// Lower threshold shared by Y1, I1Scaled, I1, K1Scaled and K1.
		/// </summary>
		private const double DOUBLE_MIN_DENORM = 1e-323;

		/// <summary>
		/// Algebraically equals cos(x − π/4 + y), because sin x + cos x = √2·cos(x − π/4) and sin x
		/// − cos x = √2·sin(x − π/4).
		/// </summary>
		private static double HankelCos(double x, double y)
		{
			double sx = Math.Sin(x);
			double cx = Math.Cos(x);
			double p = sx + cx;
			double m = sx - cx;
			double sy = Math.Sin(y);
			double cy = Math.Cos(y);

			return (cy * p - sy * m) / 1.414213562373095048801688724209699;
		}

		/// <summary>
		/// Algebraically equals sin(x − π/4 + y), by the same identities as HankelCos.
		/// </summary>
		private static double HankelSin(double x, double y)
		{
			double sx = Math.Sin(x);
			double cx = Math.Cos(x);
			double p = sx + cx;
			double m = sx - cx;
			double sy = Math.Sin(y);
			double cy = Math.Cos(y);

			return (cy * m + sy * p) / 1.414213562373095048801688724209699;
		}

		/// <summary>
		/// Shared by J0 and Y0 beyond their series interval. It returns the modulus without its 3/4
		/// offset and a phase term that the callers divide by x.
		/// </summary>
		private static void Order0ModulusAndPhase(double x, out double modulus, out double phase)
		{
			// 32/x² − 1 maps x = 4 to 1 and moves toward −1 as x grows.
			double u = 32.0 / (x * x) - 1.0;

			// Both series are created in one locked block; the inner test checks only the modulus
			// series because the phase series is assigned right after it in the same block.
			if (order0ModulusApproximation == null || order0PhaseApproximation == null)
			{
				lock (lockObject)
				{
					if (order0ModulusApproximation == null)
					{
						order0ModulusApproximation = new ChebyshevSeries(
							0.09284961637381645,
							-0.00142987707403484,
							2.830579271257e-05,
							-1.43300611424e-06,
							1.2028628046e-07,
							-1.397113013e-08,
							2.04076188e-09,
							-3.5399669e-10,
							7.024759e-11,
							-1.554107e-11,
							3.76226e-12,
							-9.8282e-13,
							2.7408e-13,
							-8.091e-14,
							2.511e-14,
							-8.14e-15,
							2.75e-15,
							-9.6e-16,
							3.4e-16,
							-1.2e-16,
							4e-17);
						order0PhaseApproximation = new ChebyshevSeries(
							-0.24639163774300119,
							0.001737098307508963,
							-6.2183633402968e-05,
							4.368050165742e-06,
							-4.56093019869e-07,
							6.2197400101e-08,
							-1.0300442889e-08,
							1.979526776e-09,
							-4.28198396e-10,
							1.0203584e-10,
							-2.6363898e-11,
							7.297935e-12,
							-2.144188e-12,
							6.63693e-13,
							-2.15126e-13,
							7.2659e-14,
							-2.5465e-14,
							9.229e-15,
							-3.448e-15,
							1.325e-15,
							-5.22e-16,
							2.1e-16,
							-8.7e-17,
							3.6e-17);
					}
				}
			}

			// Both series are evaluated at the same u, so one call yields a matching modulus and
			// phase.
			modulus = order0ModulusApproximation.ValueAt(u);
			phase = order0PhaseApproximation.ValueAt(u);
		}

		/// <summary>
		/// Order 1 counterpart used by J1 and Y1, with the same u mapping and locking pattern.
		/// </summary>
		private static void Order1ModulusAndPhase(double x, out double modulus, out double phase)
		{
			double u = 32.0 / (x * x) - 1;

			if (order1ModulusApproximation == null || order1PhaseApproximation == null)
			{
				lock (lockObject)
				{
					if (order1ModulusApproximation == null)
					{
						order1ModulusApproximation = new ChebyshevSeries(
							0.1047362510931285,
							0.00442443893702345,
							-5.661639504035e-05,
							2.31349417339e-06,
							-1.7377182007e-07,
							1.89320993e-08,
							-2.65416023e-09,
							4.4740209e-10,
							-8.691795e-11,
							1.891492e-11,
							-4.51884e-12,
							1.16765e-12,
							-3.2265e-13,
							9.45e-14,
							-2.913e-14,
							9.39e-15,
							-3.15e-15,
							1.09e-15,
							-3.9e-16,
							1.4e-16,
							-5e-17);
						order1PhaseApproximation = new ChebyshevSeries(
							0.7406014102631385,
							-0.00457175565963769,
							0.000119818510964326,
							-6.964561891648e-06,
							6.55495621447e-07,
							-8.4066228945e-08,
							1.3376886564e-08,
							-2.499565654e-09,
							5.294951e-10,
							-1.24135944e-10,
							3.1656485e-11,
							-8.66864e-12,
							2.523758e-12,
							-7.75085e-13,
							2.49527e-13,
							-8.3773e-14,
							2.9205e-14,
							-1.0534e-14,
							3.919e-15,
							-1.5e-15,
							5.89e-16,
							-2.37e-16,
							9.7e-17,
							-4e-17);
					}
				}
			}
			modulus = order1ModulusApproximation.ValueAt(u);
			phase = order1PhaseApproximation.ValueAt(u);
		}

		#endregion
	}
}
