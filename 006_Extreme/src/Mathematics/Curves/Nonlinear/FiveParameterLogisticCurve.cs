using System;
using Extreme.DataAnalysis;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Curves.Nonlinear
{
	/// <summary>
	/// Represents a five-parameter logistic curve.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The five-parameter logistic curve is defined by the equation 
	/// <c>f(x) = D + (A-D)/(1+(x/C)^B)^E</c>. The curve depends on parameters <c>A</c>,
	/// <c>B</c>, <c>C</c>, <c>D</c>, and <c>E</c>.
	/// </para>
	/// <para>
	/// See also <see href="http://en.wikipedia.org/wiki/Hill_equation_%28biochemistry%29"/>.
	/// </para>
	/// </remarks>
	public class FiveParameterLogisticCurve : NonlinearCurve
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FiveParameterLogisticCurve"/> class
		/// with the default parameter values.
		/// </summary>
		/// <remarks>
		/// <para>
		/// A new instance of the <c>FiveParameterLogisticCurve</c> class is uninitialized;
		/// that is, its <see cref="InitialValue" />,
		/// <see cref="FinalValue" />,
		/// <see cref="Center" />,
		/// <see cref="HillSlope" />, and
		/// <see cref="AsymmetryFactor" /> properties are set to default
		/// values. To initialize a new instance with values tailored to fit a dataset, use the
		/// <see cref="GetInitialFitParameters(Extreme.Mathematics.LinearAlgebra.Vector{System.Double},Extreme.Mathematics.LinearAlgebra.Vector{System.Double})" />
		/// method.</para>
		/// </remarks>
		public FiveParameterLogisticCurve()
			: base(5)
		{
			// The five parameter logistic curve doesn't have a base definition, so we
			// initialize the parameters here.
			Parameters[1] = 1.0;
			// Index 0 (A) keeps its default of zero. With D = 1, C = 1, B = 1.5 and E = 1 the
			// curve rises from 0 toward 1 and reaches 0.5 at x = 1.
			Parameters[2] = 1.0;
			Parameters[3] = 1.5;
			Parameters[4] = 1.0;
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
			if (Elementary.IsNaN(x))
			{
				return x;
			}

			// Parameters are stored in the order A, D, C, B, E, not alphabetically. The properties
			// and the derivative vector use this same layout.
			var a = Parameters[0];
			var d = Parameters[1];
			var c = Parameters[2];
			var b = Parameters[3];
			var e = Parameters[4];

			// v = (x/C)^B. For example, x = 2, C = 1 and B = 1.5 give v ≈ 2.83.
			var v = System.Math.Pow(x / c, b);
			// Below 0.01, forming 1 + v first would drop most of the digits of v. For v = 1e-10
			// the direct Pow returns nearly A exactly.
			if (System.Math.Abs(v) < 0.01)
			{
				// Log1PlusX is used for increased accuracy when v is close to zero.
				return d + (a - d) * System.Math.Exp(-e * Elementary.Log1PlusX(v));
			}
			else
			{
				// At x = C, v = 1, so with E = 1 the value is the midpoint (A + D)/2.
				return d + (a - d) * System.Math.Pow(1.0 + v, -e);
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
			var e = Parameters[4];

			// The general formula below divides by x, so x = 0 needs a separate branch. For B ≥ 1
			// the slope is treated as flat.
			if (x == 0)
			{
				if (b >= 1.0)
				{
					return 0.0;
				}
				else
				{
					return Double.PositiveInfinity;
				}
			}
			else if (b == 0 || e == 0)
			{
				return 0;
			}

			var v = System.Math.Pow(x / c, b);
			// m is the common factor in f'(x) = m·v·(1+v)^(-1-E), where m = (D-A)·B·E/x.
			var m = (d - a) * b * e / x;
			// When v overflows to infinity, v/(1+v)^(1+E) tends to v^(-E), which is (x/C)^(-E·B).
			if (v > Double.MaxValue)
			{
				// If v overflows, the power of (1 + v) is approximated by a power of v.
				return m * System.Math.Pow(x / c, -e * b);
			}
			else if (System.Math.Abs(v) < 0.01)
			{
				// For values of v close to zero, Log1PlusX is used for increased accuracy.

				var twoPower = System.Math.Exp(-(1.0 + e) * Elementary.Log1PlusX(v));
				return m * twoPower * v;
			}
			else
			{
				var twoPower = System.Math.Pow(1.0 + v, -1.0 - e);
				return m * twoPower * v;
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

			if (derivatives.Length < 5)
			{
				throw new DimensionMismatchException(DimensionType.Length,
					"derivatives", ExceptionMessages.DimensionMismatchNotEnoughElements);
			}

			var a = Parameters[0];
			var d = Parameters[1];
			var c = Parameters[2];
			var b = Parameters[3];
			var e = Parameters[4];

			var v = System.Math.Pow(x / c, b);
			var s = 1.0 / (1.0 + v);
			// a2 = (1+v)^(-E), with the same small-v switch as ValueAt so that values and
			// derivatives agree.
			var a2 = System.Math.Abs(v) < 0.01 ? System.Math.Exp(-e * Elementary.Log1PlusX(v)) : System.Math.Pow(s, e);

			// The derivatives for A and D sum to 1, because f is a weighted mix of A and D.
			derivatives[0] = a2;
			derivatives[1] = 1.0 - a2;
			derivatives[2] = (a - d) * b * e * v * a2 * s / c;

			// log(x/C) is undefined at x = 0, so the B derivative is set to zero there.
			if (x == 0)
			{
				derivatives[3] = 0;
			}
			else
			{
				derivatives[3] = (d - a) * e * a2 * s * v * System.Math.Log(x / c);
			}

			// This is the derivative of (1+v)^(-E) with respect to E, which is
			// -ln(1+v)·(1+v)^(-E), times (A - D).
			derivatives[4] = (d - a) * a2 * Elementary.Log1PlusX(v);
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

			// The starting center is the median of the x values, not of the y values.
			result[2] = xValues.Aggregate(Extreme.DataAnalysis.Aggregators.Median);
			result[3] = 3.0;

			// If y at the smallest x exceeds y at the largest x, the data fall. In that case A
			// starts at the maximum y and D at the minimum y.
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

			// E = 1 starts the fit from the four-parameter shape.
			result[4] = 1.0;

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

		/// <summary>
		/// Gets or sets the asymmetry factor <c>E</c>.
		/// </summary>
		/// <remarks>
		/// The asymmetry factor is a scaling factor used for the power of the denominator applied to the
		/// standard logistic function.
		/// </remarks>
		public double AsymmetryFactor
		{
			get
			{
				return Parameters[4];
			}
			set
			{
				Parameters[4] = value;
			}
		}
	}
}
