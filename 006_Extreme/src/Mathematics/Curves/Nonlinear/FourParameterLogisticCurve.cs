using System;
using Extreme.DataAnalysis;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Curves.Nonlinear
{
	/// <summary>
	/// Represents a four-parameter logistic curve.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The four-parameter logistic curve is defined by the equation 
	/// <c>f(x) = D + (A-D)/(1+(x/C)^B)</c>. The curve depends on parameters <c>A</c>,
	/// <c>B</c>, <c>C</c>, and <c>D</c>.
	/// </para>
	/// <para>
	/// See also <see href="http://en.wikipedia.org/wiki/Hill_equation_%28biochemistry%29"/>.
	/// </para>
	/// </remarks>
	public class FourParameterLogisticCurve : NonlinearCurve
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FourParameterLogisticCurve"/> class
		/// with the default parameter values.
		/// </summary>
		/// <remarks>
		/// <para>
		/// A new instance of the <c>FourParameterLogisticCurve</c> class is uninitialized;
		/// that is, its <see cref="InitialValue" />,
		/// <see cref="FinalValue" />,
		/// <see cref="Center" />, and
		/// <see cref="HillSlope" /> properties are set to
		/// default values. To initialize a new instance with values tailored to fit a dataset, use the
		/// <see cref="GetInitialFitParameters(Extreme.Mathematics.LinearAlgebra.Vector{System.Double},Extreme.Mathematics.LinearAlgebra.Vector{System.Double})" />
		/// method.</para>
		/// </remarks>
		public FourParameterLogisticCurve()
			: base(4)
		{
			// The four parameter logistic curve doesn't have a base definition, so we
			// initialize the parameters here.
			Parameters[1] = 1.0;
			// Index 0 (A) keeps its default of zero. With D = 1, C = 1 and B = 1.5 the curve rises
			// from 0 to 1 and passes 0.5 at x = 1.
			Parameters[2] = 1.0;
			Parameters[3] = 1.5;
		}

		/// <summary>
		/// Calculates the value at the specified point <c>x</c>.
		/// </summary>
		/// <param name="x">The x value.</param>
		/// <returns>The value <c>f(<paramref name="x" />)</c>.
		/// </returns>
		/// <seealso cref="NonlinearCurve.SlopeAt" />
		/// <seealso cref="NonlinearCurve.Integral(double, double)" />
		public override double ValueAt(double x)
		{
			if (Elementary.IsNaN(x) || x < 0.0)
			{
				return Double.NaN;
			}

			var a = Parameters[0];
			var d = Parameters[1];
			var c = Parameters[2];
			var b = Parameters[3];

			// B = 0 makes (x/C)^B = 1 for every x, so the curve is the constant midpoint of A and
			// D.
			if (b == 0)
			{
				return 0.5 * (a + d);
			}
			else
			{
				// For example, x = C gives twoPower = 1 and the value (A + D)/2.
				var twoPower = System.Math.Pow(x / c, b);
				return d + (a - d) / (1.0 + twoPower);
			}
		}

		/// <summary>
		/// Calculates the slope at the specified point <c>x</c>.
		/// </summary>
		/// <param name="x">The x value.</param>
		/// <returns>The slope <c>f'(<paramref name="x" />)</c> of the curve at the
		/// specified point.
		/// </returns>
		/// <seealso cref="NonlinearCurve.ValueAt" />
		public override double SlopeAt(double x)
		{
			if (Elementary.IsNaN(x))
			{
				return x;
			}

			var a = Parameters[0];
			var d = Parameters[1];
			var c = Parameters[2];
			var b = Parameters[3];

			// The general formula divides by x. The limit of B·x^(B-1) as x approaches 0 is zero
			// for large |B| and infinite for small |B|.
			if (x == 0)
			{
				if (System.Math.Abs(b) >= 1.0)
				{
					return 0.0;
				}
				else
				{
					// The infinite slope takes the sign of (D - A)·B, so it is negative when (A -
					// D)·B is positive.
					if ((a - d) * b > 0.0)
					{
						return Double.NegativeInfinity;
					}
					else
					{
						return Double.PositiveInfinity;
					}
				}
			}
			else if (b == 0)
			{
				return 0;
			}

			var twoPower = System.Math.Pow(x / c, b);
			// If the power overflows, lp²·twoPower behaves like 1/twoPower, so the slope tends to
			// zero.
			if (twoPower > Double.MaxValue)
			{
				return 0;
			}
			else
			{
				var lp = 1.0 / (1.0 + twoPower);
				// f'(x) = (D - A)·B·v / (x·(1+v)²), with v = twoPower.
				return (d - a) * lp * lp * b * twoPower / x;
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

			if (derivatives.Length < 4)
			{
				throw new DimensionMismatchException(DimensionType.Length,
					"derivatives", ExceptionMessages.DimensionMismatchNotEnoughElements);
			}

			var a = Parameters[0];
			var d = Parameters[1];
			var c = Parameters[2];
			var b = Parameters[3];

			var twoPower = System.Math.Pow(x / c, b);
			var lp = 1.0 / (1.0 + twoPower);
			// ∂f/∂A = 1/(1+v) and ∂f/∂D = v/(1+v). They sum to 1.
			derivatives[0] = lp;
			derivatives[1] = 1.0 - lp;
			derivatives[2] = (a - d) * b * twoPower / c * lp * lp;

			// log(x/C) is undefined at x = 0, so the B derivative is set to zero there.
			if (x == 0)
			{
				derivatives[3] = 0.0;
				return;
			}
			derivatives[3] = (d - a) * twoPower * System.Math.Log(x / c) * lp * lp;
		}

		/// <summary>
		/// Determines initial values for fitting the parameters of the curve
		/// to a specified dataset represented by two vectors.
		/// </summary>
		/// <param name="xValues">A vector that holds the x-coordinates
		/// of the points in the dataset.</param>
		/// <param name="yValues">A vector that holds the y-coordinates
		/// of the points in the dataset.</param>
		/// <returns>A new <see cref="Vector{T}" /> that contains initial values for the fit.</returns>
		/// <exception cref="ArgumentNullException">One or both of the arguments is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="xValues" /> and <paramref name="yValues" /> have different lengths.</exception>
		public override Vector<double> GetInitialFitParameters(Vector<double> xValues, Vector<double> yValues)
		{
			Check.ArgumentNotNull(xValues, "xValues");
			Check.ArgumentNotNull(yValues, "yValues");
			if (xValues.Length != yValues.Length)
			{
				throw ThrowHelper.LengthMismatch("xValues", "yValues");
			}

			var result = Vector.Create<double>(Parameters.Count);

			// The starting center is the median of x, and the Hill slope starts at 3. A and D are
			// chosen from the trend between the smallest and largest x.
			result[2] = xValues.Aggregate(Extreme.DataAnalysis.Aggregators.Median);
			result[3] = 3.0;

			if (yValues[xValues.MinIndex()] > yValues[xValues.MaxIndex()])
			{
				result[0] = yValues.Max();
				result[1] = yValues.Min();
			}
			else
			{
				result[0] = yValues.Min();
				result[1] = yValues.Max();
			}

			return result;
		}

		/// <summary>
		/// Gets or sets the initial value <c>A</c>.
		/// </summary>
		/// <remarks>
		/// The initial value of the logistic curve is the value the function assumes at
		/// <c>x = 0</c> (depending on the sign of the <see cref="HillSlope"/> parameter, this
		/// point may not be a minimum or maximum). For decreasing functions, this value is
		/// greater than the <see cref="FinalValue" />.
		/// </remarks>
		public double InitialValue
		{
			get
			{
				return Parameters[0];
			}
			set
			{
				Parameters[0] = value;
			}
		}

		/// <summary>
		/// Gets or sets the final value <c>D</c>.
		/// </summary>
		/// <remarks>
		/// The final value of the logistic curve is the limit of the function as <c>x</c>
		/// goes to infinity. For increasing functions, this value is greater than the
		/// <see cref="InitialValue" />.
		/// </remarks>
		public double FinalValue
		{
			get
			{
				return Parameters[1];
			}
			set
			{
				Parameters[1] = value;
			}
		}

		/// <summary>
		/// Gets or sets the center <c>C</c>.
		/// </summary>
		/// <remarks>
		/// The center of the logistic curve determines the <c>x</c> value at which the
		/// midpoint between <see cref="InitialValue" /> and <see cref="FinalValue" /> is
		/// attained.
		/// </remarks>
		public double Center
		{
			get
			{
				return Parameters[2];
			}
			set
			{
				Parameters[2] = value;
			}
		}

		/// <summary>
		/// Gets or sets the Hill slope coefficient <c>B</c>.
		/// </summary>
		/// <remarks>
		/// The Hill slope coefficient determines how sharply the function increases or decreases. For
		/// highly positive values, the curve features a sharp increase, for small positive values, the
		/// curve increases more gradually. Negative values lead to curves that behave like inverted versions
		/// of the curve that results from a positive coefficient.
		/// </remarks>
		public double HillSlope
		{
			get
			{
				return Parameters[3];
			}
			set
			{
				Parameters[3] = value;
			}
		}
	}
}
