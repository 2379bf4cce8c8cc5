using System;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Curves.Nonlinear
{
	/// <summary>
	/// Represents a rational function.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Rational functions are functions of the type <c>p(x) / q(x)</c> where <c>p</c> and
	/// <c>q</c> are both polynomial functions, i.e., functions of the type
	/// <c>a_n x^n + a_(n-1) x^(n-1) + ... + a_1 x + a_0</c>.
	/// </para>
	/// <para>
	/// Rational functions are non-linear and can thus be fitted to an arbitrary dataset
	/// using the nonlinear regression feature of the library.
	/// </para>
	/// </remarks>
	public class RationalCurve : NonlinearCurve
	{
		/// <summary>
		/// Parameter layout: indices 0..n hold the numerator coefficients of x^0..x^n. Indices
		/// n+1..n+m hold the denominator coefficients of x^1..x^m. The denominator constant is
		/// fixed at 1, which is why the count is n+m+1.
		/// </summary>
		int degreeOfNumerator;
		int degreeOfDenominator;

		/// <summary>
		/// Initializes a new instance of the <see cref="RationalCurve" />
		/// class with the specified degrees of numerator and denominator polynom.
		/// </summary>
		/// <param name="degreeOfNumerator">The degree of the polynomial that
		/// is used for the numerator.</param>
		/// <param name="degreeOfDenominator">The degree of the polynomial that
		/// is used for the denominator.</param>
		public RationalCurve(int degreeOfNumerator, int degreeOfDenominator)
			: base(degreeOfNumerator + degreeOfDenominator + 1)
		{
			Check.ArgumentNotNegative(degreeOfNumerator, "degreeOfNumerator");
			Check.ArgumentNotNegative(degreeOfDenominator, "degreeOfDenominator");

			this.degreeOfDenominator = degreeOfDenominator;
			this.degreeOfNumerator = degreeOfNumerator;
		}

		/// <summary>
		/// Gets the degree of the polynomial in the numerator.
		/// </summary>
		public int DegreeOfNumerator
		{
			get { return degreeOfNumerator; }
		}

		/// <summary>
		/// Gets the degree of the polynomial in the denominator.
		/// </summary>
		public int DegreeOfDenominator
		{
			get { return degreeOfDenominator; }
		}

		/// <summary>
		/// Calculates the value at the specified point <c>x</c>.
		/// </summary>
		/// <param name="x">The x value.</param>
		/// <returns>The value <c>f(<paramref name="x" />)</c>.
		/// </returns>
		public override double ValueAt(double x)
		{
			// The numerator is evaluated with Horner's rule from the highest coefficient down.
			var result = parameters[degreeOfNumerator];
			for (var i = degreeOfNumerator - 1; i >= 0; i--)
			{
				result = result * x + parameters[i];
			}

			if (degreeOfDenominator > 0)
			{
				// For n = 1 and m = 1 the parameters are [a0, a1, b1] and f = (a0 + a1·x)/(1 +
				// b1·x).
				var divisor = parameters[degreeOfNumerator + degreeOfDenominator];
				for (var i = degreeOfNumerator + degreeOfDenominator - 1; i > degreeOfNumerator; i--)
				{
					divisor = divisor * x + parameters[i];
				}
				// The fixed constant term 1 of the denominator is added last.
				divisor = divisor * x + 1.0;
				return result / divisor;
			}
			return result;
		}

		/// <summary>
		/// Calculates the slope at the specified point <c>x</c>.
		/// </summary>
		/// <param name="x">The x value.</param>
		/// <returns>The slope <c>f'(<paramref name="x" />)</c> of the curve at the
		/// specified point.
		/// </returns>
		public override double SlopeAt(double x)
		{
			var p = parameters[degreeOfNumerator];
			var pp = 0d;

			for (int i = degreeOfNumerator - 1; i >= 0; i--)
			{
				p = p * x + parameters[i];
				// pp accumulates p'(x) in the same Horner pass. The coefficient of x^(i+1) is
				// multiplied by i + 1.
				pp = pp * x + (i + 1) * parameters[i + 1];
			}

			if (degreeOfDenominator > 0)
			{
				var q = parameters[degreeOfNumerator + degreeOfDenominator];
				var qp = 0.0;

				for (int i = degreeOfNumerator + degreeOfDenominator - 1; i > degreeOfNumerator; i--)
				{
					q = q * x + parameters[i];
					// The degree of denominator coefficient i+1 is i+1-n, because the denominator
					// coefficients start at index n+1.
					qp = qp * x + (i + 1 - degreeOfNumerator) * parameters[i + 1];
				}
				q = q * x + 1.0;
				// The x^1 coefficient enters q' as a constant.
				qp = qp * x + parameters[degreeOfNumerator + 1];
				// Quotient rule: (p'q - pq')/q² is rearranged as (p' - p·q'/q)/q.
				return (pp - p * qp / q) / q;
			}
			else
			{
				return pp;
			}
		}

		/// <summary>
		/// Calculates the partial derivatives of the function at the given
		/// point with respect to the parameters.
		/// </summary>
		/// <param name="x">The value for which the partial derivatives
		/// should be determined.</param>
		/// <param name="derivatives">Stores the calculated partial derivatives.
		/// The length of the vector must be at least <see cref="NonlinearCurve.ParameterCount" />.</param>
		/// <exception cref="ArgumentNullException"><paramref name="derivatives" /> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="DimensionMismatchException"><paramref name="derivatives" /> has insufficient length.
		/// </exception>
		public override void FillPartialDerivatives(double x,
			DenseVector<double> derivatives)
		{
			Check.ArgumentNotNull(derivatives, "derivatives");

			if (derivatives.Length < degreeOfDenominator + degreeOfNumerator + 1)
			{
				throw new DimensionMismatchException(DimensionType.Length,
					"derivatives", ExceptionMessages.DimensionMismatchNotEnoughElements);
			}

			var p = parameters[degreeOfNumerator];
			for (var i = degreeOfNumerator - 1; i >= 0; i--)
			{
				p = p * x + parameters[i];
			}

			var q = 1d;
			if (degreeOfDenominator > 0)
			{
				q = parameters[degreeOfNumerator + degreeOfDenominator];
				for (var i = degreeOfNumerator + degreeOfDenominator - 1;
					i > degreeOfNumerator; i--)
				{
					q = q * x + parameters[i];
				}
				q = q * x + 1.0;
			}

			var xk = 1d;
			for (var k = 0; k <= degreeOfNumerator; k++)
			{
				// ∂f/∂a_k = x^k/q.
				derivatives[k] = xk / q;
				xk = xk * x;
			}

			xk = 1d;
			// ∂f/∂b_k = -p·x^k/q². xk is raised before use because b_k multiplies x^k starting
			// from k = 1.
			var dq = -p / (q * q);
			for (var k = 1; k <= degreeOfDenominator; k++)
			{
				xk = xk * x;
				derivatives[degreeOfNumerator + k] = dq * xk;
			}
		}

		/// <summary>
		/// Finds all roots of the function.
		/// </summary>
		/// <returns>An array of double precision floats that holds the roots of
		/// the function.</returns>
		/// <remarks>
		/// <para>
		/// The roots are computed as the roots of the polynomial in the numerator.
		/// </para>
		/// </remarks>
		public override double[] FindRoots()
		{
			// Only the numerator is solved. A root shared with the denominator is still listed.
			var p = new double[degreeOfNumerator + 1];
			Array.Copy(parameters, p, p.Length);

			var polynomial = new Polynomial(p, false, false);
			return polynomial.FindRoots();
		}
	}
}
