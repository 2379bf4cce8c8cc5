using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Extreme.Mathematics.Curves;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Curves
{
	/// <summary>
	/// Represents a constant polynomial.
	/// </summary>
	/// <remarks>
	/// The Constant class is deprecated. Use the <see cref="Polynomial" /> class instead.
	/// </remarks>
	[Obsolete("Use the Polynomial class instead.")]
	[Serializable]
	public sealed class Constant : Polynomial
	{
		/// <summary>
		/// Creates a new instance with the specified constant value.
		/// </summary>
		/// <param name="constant">The constant value.</param>
		public Constant(double constant)
			: base((IList<double>)new double[] { constant })
		{ }

		/// <summary>
		/// Gets the zero constant function.
		/// </summary>
		/// <value>The zero function.</value>
		public static Constant Zero
		{
			get
			{
				// A new instance each time, since a shared one could be changed through the
				// Polynomial API.
				return new Constant(0.0);
			}
		}

		/// <summary>
		/// Evaluates the curve at a specified location.
		/// </summary>
		/// <param name="x">A value that lies in the domain of the curve.</param>
		/// <returns>The value of the constant.</returns>
		public override double ValueAt(double x)
		{
			return this.Parameters[0];
		}

		/// <summary>
		/// Computes the polynomial's slope at a given location.
		/// </summary>
		/// <param name="x">The location at which to compute the value.</param>
		/// <returns>The slope of the interpolating polynomial at location <i>x</i>.</returns>
		public override double SlopeAt(double x)
		{
			return 0.0;
		}

		/// <summary>
		/// Approximates the definite integral of the polynomial in a specific
		/// interval.
		/// </summary>
		/// <param name="lowerBound">The lower end of the interval.</param>
		/// <param name="upperBound">The upper end of the interval.</param>
		/// <returns>An approximation of the definite integral of the linear combination over
		/// the interval <b>[</b><paramref name="lowerBound" />, <paramref name="upperBound" /><b>]</b>.</returns>
		public override double Integral(double lowerBound, double upperBound)
		{
			// The integral of a constant c is c times the width of the interval; the result is
			// negative when the bounds are reversed.
			return this.Parameters[0] * (upperBound - lowerBound);
		}

		/// <summary>
		/// Finds the roots of the polynomial.
		/// </summary>
		/// <returns>
		/// A <see cref="T:double[]">double array</see>
		/// consisting of the zeros of the polynomial expression.
		/// </returns>
		public override double[] FindRoots()
		{
			// Returns an empty array even for the zero constant, whose roots are every x.
			return new double[] { };
		}
	}
}
