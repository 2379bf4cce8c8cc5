using System;

namespace Extreme.Mathematics.Curves
{

	/// <summary>
	/// A polynomial curve of degree zero.
	/// </summary>
	[Serializable]

	public sealed class Constant : Polynomial
	{
		/// <summary>
		///  Zero polynomial.
		/// </summary>
		public static new Constant Zero
		{
			// A new instance on every access, so callers may hold or change it independently.
			get
			{
				return new Constant(0.0);
			}
		}

		/// <summary>
		/// Initializes a new instance of the Constant class.
		/// </summary>
		/// <param name="constant">The value of the function.</param>
		public Constant(double constant) : base(new double[] { constant })
		{
		}

		/// <summary>
		/// Calculates the value of the polynomial at a given x-value.
		/// </summary>
		/// <param name="x">The x-value to calculate the value for.</param>
		/// <returns>The value of the polynomial at <paramref name="x"/>.</returns>
		public override double ValueAt(double x)
		{
			// Independent of x. The single coefficient is the value of the function.
			return Parameters[0];
		}

		/// <summary>
		/// Calculates the slope of the polynomial at a given x-value.
		/// </summary>
		/// <param name="x">The x-value to calculate the slope for.</param>
		/// <returns>The slope of the polynomial at <paramref name="x"/>.</returns>
		public override double SlopeAt(double x)
		{
			return 0.0;
		}

		/// <summary>
		/// Calculates the integral of the polynomial with respect to x over the interval [<paramref name="lowerBound"/>, <paramref name="upperBound"/>].
		/// </summary>
		/// <param name="lowerBound">The lower bound of the interval.</param>
		/// <param name="upperBound">The upper bound of the interval.</param>
		/// <returns>The integral of the polynomial with respect to x over [<paramref name="lowerBound"/>, <paramref name="upperBound"/>].</returns>
		public override double Integral(double lowerBound, double upperBound)
		{
			// Signed: reversed bounds give the negated area. For example, a constant of 2 over [3,
			// 1] gives -4.
			return Parameters[0] * (upperBound - lowerBound);
		}

		/// <summary>
		/// Finds the roots of the polynomial.
		/// </summary>
		/// <returns>The roots of the polynomial - always an empty array.</returns>
		public override Double[] FindRoots()
		{
			// A nonzero constant has no roots. The zero constant also returns an empty array
			// rather than every x.
			return new Double[0];
		}
	}

}
