using System;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Calculus;

namespace Extreme.Mathematics.Curves
{
	/// <summary>
	/// Represents a Chebyshev polynomial.
	/// </summary>
	/// <remarks>
	///	<para>
	///	The Chebyshev polynomials have the standard interval <b>[</b>–1, 1<b>]</b>
	///	as their domain. This implementation defines them on an arbitrary interval
	///	by changing the variable. Evaluating the polynomial at a certain value, <i>x</i>,
	///	is therefore equivalent to computing the standard polynomial 
	///	at the value of <img src="y.png" alt="y expression" />.
	///	</para>
	///	<para>
	///	The Chebyshev polynomials of the first kind are defined as
	///	<code>
	///		T0(x) = 0.5
	///		Ti(x) = 2x Ti-1(x) - Ti-2(x)  for i &gt; 1
	///	</code>
	///	</para>
	///	<para>
	///	Note that the T0 polynomial is defined as 0.5 instead of 1.
	///	Since
	///	<div>
	///	T0(<i>A</i>) = 1,
	///	</div>
	///	we get
	///	<div>
	///	<i>f</i>(<i>x</i>) = <i>a</i><sub>0</sub>  + <i>a</i><sub>1</sub>(<i>A</i>) + ... + <i>a</i><sub><i>i</i></sub>(<i>A</i>).
	///	</div>
	///	</para>
	/// </remarks>
	[Serializable]
	public sealed class ChebyshevSeries : PolynomialBase
	{
		/// <summary>
		/// Lower (a) and upper (b) bounds of the domain; they are not the coefficients.
		/// </summary>
		double a;
		double b;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChebyshevSeries" /> class with the specified
		/// degree.
		/// </summary>
		/// <param name="degree">The degree.</param>
		/// <remarks>
		/// The new instance has the standard interval
		/// <b>[</b>–1, 1<b>]</b> as its domain.
		/// </remarks>
		public ChebyshevSeries(int degree)
			: this(degree, -1.0, 1.0)
		{
		}

		/// <summary>
		/// Initializes a new instance specifying the lower and upper bounds of the
		/// interval to use.
		/// </summary>
		/// <param name="lowerBound">The lower bound of the interval.</param>
		/// <param name="upperBound">The upper bound of the interval.</param>
		/// <param name="degree">The degree of the interpolating polynomial.</param>
		/// <summary>Initializes a series on [-1, 1] with the coefficients given.</summary>
		public ChebyshevSeries(params double[] coefficients)
			: base(coefficients, true)
		{
			a = -1;
			b = 1;
		}

		[Obsolete("Use the constructor with degree as the first argument instead.")]
		public ChebyshevSeries(double lowerBound, double upperBound, int degree)
			: base(System.Math.Min(degree, int.MaxValue - 1) + 1)
		{
			a = lowerBound;
			b = upperBound;
		}

		/// <summary>
		/// Initializes a new instance specifying the lower and upper bound of the
		/// interval to use.
		/// </summary>
		/// <param name="degree">The degree of the interpolating polynomial.</param>
		/// <param name="lowerBound">The lower bound of the interval.</param>
		/// <param name="upperBound">The upper bound of the interval.</param>
		public ChebyshevSeries(int degree, double lowerBound, double upperBound)
			: base(System.Math.Min(degree, int.MaxValue - 1) + 1)
		{
			a = lowerBound;
			b = upperBound;
		}

		/// <summary>
		/// Initializes a new instance using the standard interval <b>[</b>–1, 1<b>]</b>,
		/// specifying the coefficients of the Chebyshev series explicitly.
		/// </summary>
		/// <param name="coefficients">The coefficients of the Chebyshev series.</param>
		public ChebyshevSeries(Vector<double> coefficients)
			: base(coefficients.ToArray(), false)
		{
			a = -1;
			b = 1;
		}

		/// <summary>
		/// Initializes a new instance, specifying the coefficients of the Chebyshev series
		/// explicitly.
		/// </summary>
		/// <param name="lowerBound">The lower bound of the interval.</param>
		/// <param name="upperBound">The upper bound of the interval.</param>
		/// <param name="coefficients">The coefficients of the Chebyshev series.</param>
		[Obsolete("Use the constructor with coefficients as the first argument instead.")]
		public ChebyshevSeries(double lowerBound, double upperBound, Vector<double> coefficients)
			: base(coefficients.ToArray(), false)
		{
			// This check runs only after the base constructor has already called
			// coefficients.ToArray().
			if (coefficients == null)
			{
				throw new ArgumentNullException("coefficients");
			}

			this.a = lowerBound;
			this.b = upperBound;
		}

		/// <summary>
		/// Initializes a new instance, specifying the coefficients of the Chebyshev series
		/// explicitly.
		/// </summary>
		/// <param name="coefficients">The coefficients of the Chebyshev series.</param>
		/// <param name="lowerBound">The lower bound of the interval.</param>
		/// <param name="upperBound">The upper bound of the interval.</param>
		public ChebyshevSeries(Vector<double> coefficients, double lowerBound, double upperBound)
			: base(coefficients.ToArray(), false)
		{
			if (coefficients == null)
			{
				throw new ArgumentNullException("coefficients");
			}

			this.a = lowerBound;
			this.b = upperBound;
		}

		/// <summary>
		/// Gets the lower bound of the interval.
		/// </summary>
		/// <value>
		/// The value of the lower bound.
		/// Default value: -1.
		/// </value>
		public double LowerBound
		{
			get
			{
				return a;
			}
			set
			{
				a = value;
			}
		}

		/// <summary>
		/// Gets the upper bound of the interval.
		/// </summary>
		/// <value>
		/// The value of the upper bound.
		/// Default value: 1.
		/// </value>
		public double UpperBound
		{
			get
			{
				return b;
			}
			set
			{
				b = value;
			}
		}

		/// <inheritdoc/>
		public override FunctionBasis Basis
		{
			get
			{
				return new ChebyshevBasis(a, b, Parameters.Count - 1);
			}
		}

		/// <summary>Evaluates the series with <paramref name="coefficients"/> on [-1, 1] at <paramref name="x"/>.</summary>
		public static double ValueAt(double x, double[] coefficients)
		{
			return Value(x, coefficients);
		}

		// Evaluates the Chebyshev polynomial.
		internal static double Value(double x, double[] coefficients)
		{
			return Value(x, coefficients, coefficients.Length - 1);
		}

		/// <summary>
		/// Clenshaw summation with the constant term halved; degree selects how many entries of p
		/// are used, so p may be longer than degree + 1.
		/// </summary>
		internal static double Value(double x, double[] p, int degree)
		{
			if (degree == 0)
			{
				return 0.5 * p[0];
			}

			double x2 = 2.0 * x;
			var b2 = p[degree];
			double b1 = 0.0;

			// The backward recurrence stops at index 1; the final step uses x rather than 2x, as
			// the Clenshaw formula requires.
			for (int i = degree - 1; i > 0; i--)
			{
				double swap = b2;
				b2 = x2 * b2 - b1 + p[i];
				b1 = swap;
			}

			return x * b2 - b1 + 0.5 * p[0];
		}

		internal static double Value2(double x, double[] p, int degree)
		{
			x = 2.0 * x * x - 1.0;
			return Value(x, p, p.Length - 1);
		}

		internal static double Value3(double x, double[] p, int degree)
		{
			double x2 = 2.0 * x * x - 1.0;

			double t0 = 1.0;

			double b2 = x2;
			double y2 = x;
			double y1 = 2.0 * x * b2 - y2;

			double value = p[0] * y2 + p[1] * y1;

			for (int i = 2; i <= degree; i++)
			{
				double b0 = 2.0 * x2 * b2 - t0;

				y2 = y1;
				y1 = 2.0 * x * b0 - y2;
				value += p[i] * y1;

				t0 = b2;
				b2 = b0;
			}

			return value;
		}

		/// <summary>
		/// Computes the polynomial's value at a given location.
		/// </summary>
		/// <param name="x">The location at which to compute the value.</param>
		/// <returns>The value of the interpolating polynomial at location <i>x</i>.</returns>
		/// <remarks>
		/// This method computes the value of the Chebyshev series using the
		/// Clenshaw summation formula, <a href="Documentation/Bibliography.html#Clenshaw">[Clenshaw]</a>.
		/// </remarks>
		public override double ValueAt(double x)
		{
			// Maps x from [a, b] to [-1, 1] before summing; a == b makes the argument infinite or
			// NaN.
			return Value((2.0 * x - a - b) / (b - a), this.parameters, Degree);
		}

		/// <summary>
		/// Computes the polynomial's slope at a given location.
		/// </summary>
		/// <param name="x">The location at which to compute the value.</param>
		/// <returns>The slope of the interpolating polynomial at location <i>x</i>.</returns>
		public override double SlopeAt(double x)
		{
			var deriv = this.GetDerivative();
			return deriv.ValueAt(x);
		}

		/// <inheritdoc/>
		public override Curve GetDerivative()
		{
			if (this.Degree == 0)
			{
				return new ChebyshevSeries((Vector<double>)new double[1]);
			}

			// Derivative of the interval mapping; the result must be multiplied by it to give
			// slopes in x rather than in the mapped variable.
			double higherBound = 2.0 / (this.b - this.a);

			if (this.Degree == 1)
			{
				return new ChebyshevSeries((Vector<double>)new double[] { higherBound * 2.0 * this.Parameters[1] });
			}

			double[] dp = new double[this.Degree];
			dp[this.Degree - 1] = higherBound * 2.0 * this.Degree * this.Parameters[this.Degree];
			dp[this.Degree - 2] = higherBound * 2.0 * (this.Degree - 1) * this.Parameters[this.Degree - 1];

			// Standard backward recurrence for derivative coefficients: c'_{j-1} = c'_{j+1} + 2j
			// c_j, scaled for the interval.
			for (int j = this.Degree - 2; j > 0; j--)
			{
				dp[j - 1] = dp[j + 1] + higherBound * 2.0 * j * this.Parameters[j];
			}

			// The derivative keeps the same interval so it can be evaluated at the same x values.
			return new ChebyshevSeries((Vector<double>)dp, a, b);
		}

		/// <inheritdoc/>
		public override double Integral(double lowerBound, double upperBound)
		{
			int degree = this.Degree;
			if (degree == 0)
			{
				// With degree 0 the series is the constant p0/2, so the integral is that value
				// times the interval width.
				return (0.5 * parameters[0] * (upperBound - lowerBound));
			}

			// This is the factor scaling the interval.
			double scale = 0.25 * (b - a);

			// This is a set of parameters for the new Chebyshev series to be evaluated at x.
			double[] newParameters = new double[degree + 2];

			for (int i = 1; i < degree; i++)
			{
				// Integration coefficients C_i = (c_{i-1} - c_{i+1}) / (2i), with the interval
				// width folded into scale.
				newParameters[i] = scale * (Parameters[i - 1] - Parameters[i + 1]) / i;
			}
			newParameters[degree] = scale * Parameters[degree - 1] / degree;
			newParameters[degree + 1] = scale * Parameters[degree] / (degree + 1);

			scale = 1.0 / (b - a);
			// Both bounds are mapped onto [-1, 1] so the antiderivative series can be evaluated at
			// them; the constant term cancels in the difference.
			return Value(2 * scale * (upperBound - a) - 1.0, newParameters, degree + 1) -
				Value(2 * scale * (lowerBound - a) - 1.0, newParameters, degree + 1);
		}

		/// <summary>
		/// Creates a Chebyshev approximation to a function.
		/// </summary>
		/// <param name="function">The function to approximate.</param>
		/// <param name="lowerBound">The starting position of the interval of approximation.</param>
		/// <param name="upperBound">The ending position of the interval of approximation.</param>
		/// <param name="degree">The degree of the polynomial, i.e., one less than the number of
		/// terms.</param>
		/// <returns>An instance of <see cref="ChebyshevSeries"/> that approximates <paramref name="function"/>
		/// on the interval.</returns>
		public static ChebyshevSeries GetInterpolatingPolynomial(Func<double, double> function,
			double lowerBound, double upperBound, int degree)
		{
			License.Verify();

			if (function == null)
			{
				throw new ArgumentNullException("function");
			}
			if (degree < 0)
			{
				throw new ArgumentOutOfRangeException("degree");
			}
			if (lowerBound == upperBound)
			{
				throw new ArgumentException(ExceptionMessages.ChebyshevEmptyInterval, "upperBound");
			}

			double boundDiff = 0.5 * (upperBound - lowerBound);
			double boundAvg = 0.5 * (lowerBound + upperBound);

			// Samples at the zeros of T_{degree+1}, cos(pi (j + 0.5) / (degree + 1)); for degree 1
			// these are cos(pi/4) and cos(3pi/4).
			double scale = Math.PI / (1 + degree);

			double[] coefficients = new double[degree + 1];

			double[] values = ArrayHelper.FillElements(1 + degree, (j) => function(Math.Cos(scale * (j + 0.5)) * boundDiff + boundAvg));

			// The discrete orthogonality factor 2/N; with c0 halved at evaluation this reproduces
			// the function exactly at the nodes.
			double mult = 2.0 / (1 + degree);

			// Compute coefficients to polynomial approx. to f on [a, b].
			for (int j = 0; j <= degree; j++)
			{
				double sum = 0;
				for (int i = 0; i <= degree; i++)
				{
					sum += values[i] * Math.Cos(scale * j * (i + 0.5));
				}
				coefficients[j] = mult * sum;
			}

			return new ChebyshevSeries((Vector<double>)coefficients, lowerBound, upperBound);
		}

		/// <summary>
		/// Computes a polynomial approximation to a series of points using
		/// least squares fitting.
		/// </summary>
		/// <param name="xValues">The x coordinates of the given points.</param>
		/// <param name="yValues">The y coordinates of the given points.</param>
		/// <param name="lowerBound">The lower bound of the interval.</param>
		/// <param name="upperBound">The upper bound of the interval.</param>
		/// <param name="degree">The degree of the polynomial to use for fitting.</param>
		/// <remarks>
		/// <para>
		/// This method actually finds a Chebyshev series approximation, not the minimal
		/// polynomial.
		/// </para>
		/// <para>
		/// The optimal fit is achieved by specifying the minimal and maximal x values
		/// in the data series as interval bounds.
		/// As the data may include extreme values (outliers), and these values may be
		/// subject to measurement error, it might be advisable to use the mean
		/// +/- n times the standard deviation instead.
		/// </para>
		/// </remarks>
		public static ChebyshevSeries LeastSquaresFit(
			Vector<double> xValues, Vector<double> yValues, double lowerBound, double upperBound, int degree)
		{
			License.Verify();

			if (xValues == null)
			{
				throw new ArgumentNullException("xValues");
			}
			if (yValues == null)
			{
				throw new ArgumentNullException("yValues");
			}
			int xLength = xValues.Length;
			if (xLength != yValues.Length)
			{
				throw ExceptionHelper.DifferentDimensions("xValues", "yValues");
			}
			// At least degree + 1 points are required so the fit is not underdetermined.
			if (degree < 0 || degree >= xLength)
			{
				throw new ArgumentOutOfRangeException("degree");
			}

			ChebyshevBasis basis = new ChebyshevBasis(lowerBound, upperBound, degree);
			return (ChebyshevSeries)basis.LeastSquaresFit(xValues, yValues);
		}

		/// <summary>
		/// Computes a polynomial approximation to a series of points using
		/// least squares fitting.
		/// </summary>
		/// <param name="xValues">The x coordinates of the given points.</param>
		/// <param name="yValues">The y coordinates of the given points.</param>
		/// <param name="degree">The degree of the polynomial to use for
		/// fitting.</param>
		/// <remarks>
		/// <para>
		/// This method actually finds a Chebyshev series approximation, not the
		/// minimal polynomial.</para>
		/// <para>
		/// Regardless of the bounds for <paramref name="xValues" />, the current method
		/// determines which values are minimal and maximal,
		/// and uses these as the respective bounds of the interval.</para>
		/// </remarks>
		public static ChebyshevSeries LeastSquaresFit(Vector<double> xValues, Vector<double> yValues, int degree)
		{
			License.Verify();

			if (xValues == null)
			{
				throw new ArgumentNullException("xValues");
			}
			if (yValues == null)
			{
				throw new ArgumentNullException("yValues");
			}
			int xLength = xValues.Length;
			if (xLength != yValues.Length)
			{
				throw ExceptionHelper.DifferentDimensions("xValues", "yValues");
			}
			if (degree < 0 || degree >= xLength)
			{
				throw new ArgumentOutOfRangeException("degree");
			}

			double lowerBound = xValues[0];
			double upperBound = xValues[0];

			for (int i = 1; i < xLength; i++)
			{
				// The else-if is enough because the first element seeds both bounds and a single
				// value cannot be both a new minimum and a new maximum.
				if (xValues[i] < lowerBound)
				{
					lowerBound = xValues[i];
				}
				else if (xValues[i] > upperBound)
				{
					upperBound = xValues[i];
				}
			}

			ChebyshevBasis basis = new ChebyshevBasis(lowerBound, upperBound, degree);
			return (ChebyshevSeries)basis.LeastSquaresFit(xValues, yValues);
		}

		#region ILinearCombination<double> Members

		/// <inheritdoc/>
		public override LinearCombination Add(double factor, LinearCombination combination)
		{
			if (combination == null)
			{
				throw new ArgumentNullException("combination");
			}

			ChebyshevSeries other = combination as ChebyshevSeries;
			if (other == null)
			{
				throw new ArgumentException(ExceptionMessages.OnlyAddSubtractSameInterval);
			}
			// Coefficients are only comparable when both series map the same interval.
			if (this.a != other.a || this.b != other.b)
			{
				throw new ArgumentException(ExceptionMessages.OnlyAddSubtractSameInterval);
			}
			// This series is updated in place, so the other series must fit within its existing
			// coefficient storage.
			if (other.Degree >= this.Parameters.Count)
			{
				throw new ArgumentException(ExceptionMessages.PolyCapacityTooSmall);
			}
			if (factor == 1.0)
			{
				for (int i = 0; i <= other.Degree; i++)
				{
					this[i] += other[i];
				}
			}
			else
			{
				for (int i = 0; i <= other.Degree; i++)
				{
					this[i] += factor * other[i];
				}
			}

			// Drops trailing zero coefficients, which the addition may have produced.
			Reduce(0.0);
			return this;
		}
		#endregion
	}
}
