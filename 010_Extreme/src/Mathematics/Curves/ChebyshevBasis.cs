using System;
using Extreme.Mathematics.Curves;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Curves
{
	/// <summary>
	/// Represents a basis of functions defined by the first few Chebyshev
	/// polynomials.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Polynomials of this form are typically fitted to a data series with the
	/// <see cref="ChebyshevSeries.LeastSquaresFit" />
	/// method.
	/// Other sorts of curves may also be passed to this method, but the result
	/// may not be meaningful.
	/// </para>
	/// <para>
	/// This implementation defines the domain of the Chebyshev polynomials
	/// as an arbitrary interval.
	/// This means that the values of <i>x</i> passed to the
	/// <see cref="this[Int32]">"this" indexer</see>
	/// are not the same as the <i>x</i> values passed to the Chebyshev
	/// polynomials.
	/// However, since the coefficients <i>a<sub>0</sub>, ..., a<sub>
	/// <i>n</i></sub></i> are exactly the same as in the case of the
	/// standard interval <b>[</b>–1, 1<b>]</b>, the same formulas can be
	/// used.
	/// </para>
	/// </remarks>
	/// <example>
	/// <code title="Creating a Chebyshev basis with degree 5 and fitting it to a data set.">
	/// ChebyshevBasis basis = new ChebyshevBasis(5);
	/// Curve curve = basis.LeastSquaresFit(xValues, yValues);
	/// </code>
	/// </example>
	[Serializable]
	public sealed class ChebyshevBasis : FunctionBasis
	{
		/// <summary>
		/// Interval bounds used to map x onto [-1, 1]; every basis function divides by upperBound -
		/// lowerBound, so equal bounds give infinities or NaN.
		/// </summary>
		double lowerBound;
		double upperBound;

		/// <summary>
		/// Creates a new instance based on the first few Chebyshev polynomials
		/// on the standard interval <img src="interval.png" alt="the interval [-1, 1]" />.
		/// </summary>
		/// <param name="degree">The degree of the highest polynomial.</param>
		public ChebyshevBasis(int degree)
			: this(-1, 1, degree)
		{
		}

		/// <summary>
		/// Creates a new instance based on the first few Chebyshev polynomials
		/// on an arbitrary <img src="interval.png" alt="an arbitrary interval,
		/// with lower bound, a, and upper bound, b" />.
		/// </summary>
		/// <param name="lowerBound">The lower bound of the interval.</param>
		/// <param name="upperBound">The upper bound of the interval.</param>
		/// <param name="degree">The degree of the highest polynomial.</param>
		public ChebyshevBasis(double lowerBound, double upperBound, int degree)
			: base(System.Math.Min(degree, int.MaxValue - 1) + 1)
		{
			// The bounds are not checked here, so an empty or reversed interval is accepted and
			// only shows up when values are computed.
			this.lowerBound = lowerBound;
			this.upperBound = upperBound;
		}

		// Zero'th polynomial.
		private double T(double unused)
		{
			// Half of T0, matching the series convention that the leading coefficient is counted
			// as a0/2.
			return 0.5;
		}

		// First polynomial - linear.
		private double T1(double x)
		{
			// Maps x linearly so lowerBound goes to -1 and upperBound to 1; for the interval [0,
			// 4], x = 3 gives a = 0.5.
			double a = (2.0 * x - lowerBound - upperBound) / (upperBound - lowerBound);
			return a;
		}

		// Second polynomial.
		private double T2(double x)
		{
			double a = (2.0 * x - lowerBound - upperBound) / (upperBound - lowerBound);
			return 2.0 * a * a - 1;
		}

		// Third polynomial.
		private double T3(double x)
		{
			double a = (2.0 * x - lowerBound - upperBound) / (upperBound - lowerBound);
			return a * (4.0 * a * a - 3.0);
		}

		// Fourth polynomial.
		private double T4(double x)
		{
			double a = (2.0 * x - lowerBound - upperBound) / (upperBound - lowerBound);
			double a2 = a * a;
			return 8.0 * a2 * (a2 - 1.0) + 1.0;
		}

		// Fifth polynomial.
		private double T5(double x)
		{
			double a = (2.0 * x - lowerBound - upperBound) / (upperBound - lowerBound);
			double a2 = a * a;
			return a * (5.0 + a2 * (16.0 * a2 - 20.0));
		}

		// Sixth polynomial.
		private double T6(double x)
		{
			double a = (2.0 * x - lowerBound - upperBound) / (upperBound - lowerBound);
			double a2 = a * a;
			return a2 * (18.0 + a2 * (32.0 * a2 - 48.0)) - 1.0;
		}

		// n'th polynomial.
		private double T(int n, double x)
		{
			// Starts the three-term recurrence from T5 and T6 in closed form, so this is only
			// valid for n >= 6; the indexer routes smaller indices to the dedicated methods.
			double a = (2.0 * x - lowerBound - upperBound) / (upperBound - lowerBound);
			double b = a * a;

			double T1 = a * (5.0 + b * (16.0 * b - 20.0));
			double T0 = b * (18.0 + b * (32.0 * b - 48.0)) - 1.0;

			// Each pass raises the order by one, so T0 ends up holding T_n after n - 6 steps; T1
			// holds the previous order.
			for (; n > 6; n--)
			{
				double tmp = 2.0 * a * T0 - T1;
				T1 = T0;
				T0 = tmp;
			}

			return T0;
		}

		/// <inheritdoc />
		public override void FillValues(double x, DenseVector<double> values)
		{
			if (values == null)
			{
				throw new ArgumentNullException("values");
			}
			if (values.Length != this.Length)
			{
				throw ExceptionHelper.DifferentDimensions("values");
			}

			// The constant term is stored as 0.5, the same halving used by ChebyshevSeries.Value.
			values[0] = 0.5;
			if (values.Length == 1)
			{
				return;
			}

			// This is our "a" in 2a^2 - 1.
			double a = (2.0 * x - lowerBound - upperBound) / (upperBound - lowerBound);

			// The recurrence needs the unhalved T0 = 1, not the 0.5 stored in values[0]; for
			// example T2 = 2a*a - 1.
			double first = 1.0;
			double second = values[1] = a;
			if (values.Length == 2)
			{
				return;
			}

			// All the others...
			for (int j = 2; j < values.Length; j++)
			{
				values[j] = 2.0 * a * second - first;
				first = second;
				second = values[j];
			}
		}

		/// <inheritdoc />
		public override void FillDerivatives(double x, DenseVector<double> derivatives)
		{
			if (derivatives == null)
			{
				throw new ArgumentNullException("derivatives");
			}
			if (derivatives.Length != this.Length)
			{
				throw ExceptionHelper.DifferentDimensions("derivatives");
			}

			// Here first is also the true T0 = 1 seed only after the j == 2 step; at the start it
			// is the derivative of the halved constant, 0, which with second = 1 makes val equal
			// T1 = a on the first pass.
			double first = derivatives[0] = 0;
			if (derivatives.Length == 1)
			{
				return;
			}

			// Chain-rule factor from the interval mapping, da/dx = 2 / (upperBound - lowerBound).
			double scale = 2.0 / (upperBound - lowerBound);
			derivatives[1] = scale;

			double second = 1.0;
			if (derivatives.Length == 2)
			{
				return;
			}

			// This is our "a" in 2a^2 - 1.
			double a = (2.0 * x - lowerBound - upperBound) / (upperBound - lowerBound);

			for (int j = 2; j < derivatives.Length; j++)
			{
				double val = 2.0 * a * second - first;
				// Multiplies a recurrence value by j and the scale, using the identity that
				// relates the derivative of T_j to Chebyshev polynomials of the second kind.
				derivatives[j] = j * scale * val;
				first = second;
				second = val;
			}
		}

		/// <summary>
		/// Gets or sets the lower bound of the interval.
		/// </summary>
		/// <value>
		/// The value of the lower bound.
		/// Default value: -1.
		/// </value>
		public double LowerBound
		{
			set
			{
				// Changing a bound changes every value this basis produces afterwards, including
				// for delegates already returned by the indexer, since they read the fields when
				// called.
				this.lowerBound = value;
			}
			get
			{
				return lowerBound;
			}
		}

		/// <summary>
		/// Gets or sets the upper bound of the interval.
		/// </summary>
		/// <value>
		/// The value of the upper bound.
		/// Default value: 1.
		/// </value>
		public double UpperBound
		{
			set
			{
				this.upperBound = value;
			}
			get
			{
				return upperBound;
			}
		}

		/// <inheritdoc />
		public override Func<double, double> this[int index]
		{
			get
			{
				if (index < 0 || index >= this.Length)
				{
					throw new ArgumentOutOfRangeException("index");
				}

				switch (index)
				{
					case 0:
						return new Func<double, double>(T);
					case 1:
						return new Func<double, double>(T1);
					case 2:
						return new Func<double, double>(T2);
					case 3:
						return new Func<double, double>(T3);
					case 4:
						return new Func<double, double>(T4);
					case 5:
						return new Func<double, double>(T5);
					case 6:
						return new Func<double, double>(T6);
					default:
						// The lambda captures index, so each returned delegate stays bound to its
						// own degree.
						return (x) => T(index, x);
				}
			}
		}

		/// <inheritdoc />
		public override LinearCombination GetFunction(double[] coefficients)
		{
			// Series built from this basis share its current bounds, which keeps them compatible
			// with ChebyshevSeries.Add.
			return new ChebyshevSeries((Vector<double>)coefficients, lowerBound, upperBound);
		}

		/// <inheritdoc />
		public override LinearCombination GetFunction(Vector<double> coefficients)
		{
			if (coefficients == null)
			{
				throw new ArgumentNullException("coefficients");
			}

			return new ChebyshevSeries(coefficients, lowerBound, upperBound);
		}
	}
}
