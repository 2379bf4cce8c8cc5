using System;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Tests
{
	/// <summary>
	/// Represents the Anderson-Darling test.
	/// </summary>
	public sealed class AndersonDarlingTest : OneSampleTest
	{
		// Fields //////////////////////////////////////////////////////////////

		private double mean = Double.NaN;
		/// <summary>
		/// NaN means "not given": the value is then taken from the sample when the statistic is
		/// computed.
		/// </summary>
		private double standardDeviation = Double.NaN;

		// Constructors ////////////////////////////////////////////////////////

		/// <summary>
		/// Initializes a new instance of <see cref="AndersonDarlingTest"/>.
		/// </summary>
		public AndersonDarlingTest()
			: base(null, HypothesisType.OneTailedUpper)
		{ }

		/// <summary>
		/// Initializes a new instance of <see cref="AndersonDarlingTest"/>
		/// with the specified sample.
		/// </summary>
		/// <param name="sample">The sample.</param>
		public AndersonDarlingTest(Vector<double> sample)
			: base(sample, HypothesisType.OneTailedUpper)
		{
			if (sample != null)
			{
				this.mean = sample.Mean();
				this.standardDeviation = sample.StandardDeviation();
			}
		}

		/// <summary>
		/// Initializes a new instance of <see cref="AndersonDarlingTest"/>
		/// with the specified sample, mean, and standard deviation.
		/// </summary>
		/// <param name="sample">The sample.</param>
		/// <param name="mean">The mean.</param>
		/// <param name="standardDeviation">The standard deviation.</param>
		public AndersonDarlingTest(Vector<double> sample, double mean, double standardDeviation)
			: base(sample, HypothesisType.OneTailedUpper)
		{
			// A supplied standard deviation must be positive, since it scales the normal
			// distribution the sample is compared with.
			if (standardDeviation <= 0)
				throw new ArgumentOutOfRangeException("standardDeviation");

			this.mean = mean;
			this.standardDeviation = standardDeviation;
		}

		// Overridden methods //////////////////////////////////////////////////

		protected override double CalculateStatistic()
		{
			if (this.Sample == null)
				throw new InvalidOperationException(Strings.VariableNotInitialized2Format.FormatWith(
					this.GetType().Name, "Sample"));

			// Parameters left unset are estimated from the sample, and the estimates are kept in
			// the fields.
			if (Double.IsNaN(this.mean))
				this.mean = this.Sample.Mean();

			if (Double.IsNaN(this.standardDeviation))
				this.standardDeviation = this.Sample.StandardDeviation();

			var n = this.Sample.Length;
			base.Distribution = new AndersonDarlingDistribution(n);

			var sum = 0.0;
			var distribution = new NormalDistribution(this.mean, this.standardDeviation);
			// Values are mapped through the hypothesised normal CDF and sorted, so pairing i with
			// n-1-i matches the smallest with the largest.
			var transformed = Vector.Map(distribution.DistributionFunction, this.Sample);
			transformed.SortInPlace();

			for (int i = 0; i < n; i++)
			{
				var product = transformed[i] * (1 - transformed[n - 1 - i]);
				// A CDF value of exactly 0 or 1 makes the log infinite, so the statistic becomes
				// infinite.
				sum -= (2 * i + 1) * Math.Log(product);
			}

			// A² = -n - (1/n) times the sum of (2i+1) ln(F_i (1 - F_(n+1-i))), with i counted from
			// 0.
			return -n + sum / n;
		}

		/// <summary>
		/// Gets the mean.
		/// </summary>
		/// <value>The mean.</value>
		public double Mean
		{
			// Without a stored value this returns a sample estimate and does not cache it.
			get
			{
				if (Double.IsNaN(this.mean))
				{
					if (this.Sample != null)
						return this.Sample.Mean();
				}
				return this.mean;
			}
			set
			{
				this.mean = value;
			}
		}

		/// <summary>
		/// Gets the standard deviation.
		/// </summary>
		/// <value>The standard deviation.</value>
		public double StandardDeviation
		{
			get
			{
				if (Double.IsNaN(this.standardDeviation))
				{
					if (this.Sample != null)
						return this.Sample.StandardDeviation();
				}
				return this.standardDeviation;
			}
			set
			{
				this.standardDeviation = value;
			}
		}

		/// <summary>
		/// Gets a string representing the name of the test.
		/// </summary>
		/// <value>"Anderson-Darling test".</value>
		public override string Name
		{
			get { return "Anderson-Darling test"; }
		}
	}

	class AndersonDarlingDistribution : ContinuousDistribution
	{
		private int n;

		public AndersonDarlingDistribution(int n)
		{
			this.n = n;
		}

		public override string StatisticSymbol
		{
			get
			{
				return "A²";
			}
		}

		public override double DistributionFunction(double x)
		{
			var n = this.n;
			// The statistic is first scaled by 1 + 0.75/n + 2.25/n², the small-sample correction
			// used when mean and variance are estimated; each band below is a piecewise fit to
			// that scaled value.
			x *= 1 + 0.75 / n + 2.25 / n / n;

			if (x < 0.2)
				return Math.Exp(-13.436 + 101.14 * x - 223.73 * x * x);
			else if (x < 0.340)
				return Math.Exp(-8.318 + 42.796 * x - 59.938 * x * x);
			else if (x < 0.6)
				return 1 - Math.Exp(0.9177 - 4.279 * x - 1.38 * x * x);
			else
				return 1 - Math.Exp(1.2937 - 5.709 * x + 0.0186 * x * x);
		}

		public override double ProbabilityDensityFunction(double x)
		{
			var n = this.n;
			// Each branch is the derivative of the matching exponential, but without the scale
			// factor from the line above.
			x *= 1 + 0.75 / n + 2.25 / n / n;

			if (x < 0.2)
				return Math.Exp(-13.436 + 101.14 * x - 223.73 * x * x) * (101.14 - 447.46 * x);
			else if (x < 0.340)
				return Math.Exp(-8.318 + 42.796 * x - 59.938 * x * x) * (42.796 - 119.876 * x);
			else if (x < 0.6)
				return -Math.Exp(0.9177 - 4.279 * x - 1.38 * x * x) * (-4.279 - 2.76 * x);
			else
				return -Math.Exp(1.2937 - 5.709 * x + 0.0186 * x * x) * (-5.709 + 0.0372 * x);
		}

		public override double Mean
		{
			get { throw new NotSupportedException(); }
		}

		public override double Variance
		{
			get { throw new NotSupportedException(); }
		}
	}
}
