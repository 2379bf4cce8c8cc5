#region Using directives

using System;
using Extreme.Mathematics;
using Extreme.Statistics;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Tests;

#endregion

namespace Extreme.Statistics.Tests
{
	#region F Test class

	/// <summary>
	/// Performs an F test.
	/// </summary>
	///
	/// <remarks>
	/// <para>
	/// The independent-samples F test can be used to determine whether the variances of
	/// two sample sets are the same or different. The test statistic returned by the
	/// <see cref="FTest">FTest</see> class is the ratio of the
	/// variances between the two datasets.
	/// </para>
	/// </remarks>
	public sealed class FTest
		: TwoSampleTest
	{
		#region Local variables

		/// <summary>
		/// Numerator degrees of freedom of the F distribution.
		/// </summary>
		private double numeratorDegreesOfFreedom;

		/// <summary>
		/// Denominator degrees of freedom of the F distribution.
		/// </summary>
		private double denominatorDegreesOfFreedom;

		/// <summary>
		/// Variance of the sample 1.
		/// </summary>
		private double numeratorVariance;

		/// <summary>
		/// Variance of the sample 2.
		/// </summary>
		private double denominatorVariance;

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="FTest">FTest</see>
		/// class.
		/// </summary>
		public FTest()
			: base(HypothesisType.OneTailedUpper)
		{
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="FTest">FTest</see>
		/// class.
		/// </summary>
		///
		/// <param name="numeratorDegreesOfFreedom">
		/// The numerator degrees of freedom.</param>
		///
		/// <param name="denominatorDegreesOfFreedom">
		/// The denominator degrees of freedom.</param>
		///
		/// <param name="numeratorVariance">
		/// The variance of the first sample.</param>
		///
		/// <param name="denominatorVariance">
		/// The variance of the second sample.</param>
		public FTest(double numeratorDegreesOfFreedom, double numeratorVariance, double denominatorDegreesOfFreedom, double denominatorVariance)
			: this(numeratorDegreesOfFreedom, numeratorVariance, denominatorDegreesOfFreedom, denominatorVariance, HypothesisType.TwoTailed)
		{
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="FTest">FTest</see>
		/// class.
		/// </summary>
		///
		/// <param name="numeratorDegreesOfFreedom">
		/// The numerator degrees of freedom.</param>
		///
		/// <param name="denominatorDegreesOfFreedom">
		/// The denominator degrees of freedom.</param>
		///
		/// <param name="numeratorVariance">
		/// The variance of the first sample.</param>
		///
		/// <param name="denominatorVariance">
		/// The variance of the second sample.</param>
		///
		/// <param name="hypothesisType">
		/// The type of the hypothesis.</param>
		public FTest(double numeratorDegreesOfFreedom, double numeratorVariance, double denominatorDegreesOfFreedom, double denominatorVariance, HypothesisType hypothesisType)
			: base(hypothesisType)
		{
			// Degrees of freedom below 1 and negative variances are rejected; a variance of zero
			// is accepted.
			if (numeratorDegreesOfFreedom < 1.0)
				throw new ArgumentOutOfRangeException("numeratorDegreesOfFreedom");
			if (numeratorVariance < 0.0)
				throw new ArgumentOutOfRangeException("numeratorVariance");
			if (denominatorDegreesOfFreedom < 1.0)
				throw new ArgumentOutOfRangeException("denominatorDegreesOfFreedom");
			if (denominatorVariance < 0.0)
				throw new ArgumentOutOfRangeException("denominatorVariance");

			this.numeratorDegreesOfFreedom = numeratorDegreesOfFreedom;
			this.denominatorDegreesOfFreedom = denominatorDegreesOfFreedom;
			this.numeratorVariance = numeratorVariance;
			this.denominatorVariance = denominatorVariance;
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="FTest">FTest</see>
		/// class.
		/// </summary>
		///
		/// <param name="sample1">
		/// The first sample.</param>
		///
		/// <param name="sample2">
		/// The second sample.</param>
		public FTest(Vector<double> sample1, Vector<double> sample2)
			: this(sample1, sample2, HypothesisType.OneTailedUpper)
		{
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="FTest">FTest</see>
		/// class.
		/// </summary>
		///
		/// <param name="sample1">
		/// The first sample.</param>
		///
		/// <param name="sample2">
		/// The second sample.</param>
		///
		/// <param name="hypothesisType">
		/// The type of the hypothesis.</param>
		public FTest(Vector<double> sample1, Vector<double> sample2, HypothesisType hypothesisType)
			: base(sample1, sample2, hypothesisType, 0.05, null)
		{
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Gets the upper tail probability.
		/// </summary>
		///
		/// <param name="ratio">
		/// The ratio of the variances.</param>
		///
		/// <param name="numeratorDegreesOfFreedom">
		/// The numerator degrees of freedom.</param>
		///
		/// <param name="denominatorDegreesOfFreedom">
		/// The denominator degrees of freedom.</param>
		///
		/// <returns>
		/// The probability that the F statistic exceeds <paramref name="ratio"/>.</returns>
		public static double GetUpperTailProbability(double ratio, double numeratorDegreesOfFreedom, double denominatorDegreesOfFreedom)
		{
			var distribution = new FDistribution(numeratorDegreesOfFreedom, denominatorDegreesOfFreedom);
			return distribution.SurvivorDistributionFunction(ratio);
		}

		/// <summary>
		/// Calculates the statistic.
		/// </summary>
		///
		/// <remarks>
		/// When samples are available, the degrees of freedom and variances are
		/// taken from the samples.
		/// </remarks>
		protected override double CalculateStatistic()
		{
			if (Sample1 != null)
			{
				// Sample values take precedence over anything set through the constructor, so the
				// statistic always reflects the current samples when present.
				numeratorDegreesOfFreedom = Sample1.Length - 1;
				numeratorVariance = Stats.Variance(Sample1);
			}
			if (Sample2 != null)
			{
				denominatorDegreesOfFreedom = Sample2.Length - 1;
				denominatorVariance = Stats.Variance(Sample2);
			}

			// The distribution is rebuilt on each calculation because the degrees of freedom can
			// change through the setters or the samples.
			Distribution = new FDistribution(numeratorDegreesOfFreedom, denominatorDegreesOfFreedom);

			// The statistic is sample 1's variance over sample 2's; for variances 8 and 4 it is
			// 2.0, compared against F(n1 - 1, n2 - 1).
			return (numeratorVariance / denominatorVariance);
		}

		#endregion

		#region Reflection members

		public override string Name
		{
			get { return "F test"; }
		}

		public double NumeratorVariance
		{
			get
			{
				return numeratorVariance;
			}
			set
			{
				// The variance cannot be set when a first sample exists, because
				// CalculateStatistic would overwrite it from the sample.
				if (Sample1 != null)
					throw GetSampleNotNullException("NumeratorVariance");
				if (value < 0.0)
					throw new ArgumentOutOfRangeException("value");

				numeratorVariance = value;
			}
		}

		public double DenominatorVariance
		{
			get
			{
				return denominatorVariance;
			}
			set
			{
				// The same rule applies to the second sample and the denominator variance.
				if (Sample2 != null)
					throw GetSampleNotNullException("DenominatorVariance");
				if (value < 0.0)
					throw new ArgumentOutOfRangeException("value");

				denominatorVariance = value;
			}
		}

		public double NumeratorDegreesOfFreedom
		{
			get
			{
				return numeratorDegreesOfFreedom;
			}
			set
			{
				if (Sample1 != null)
					throw GetSampleNotNullException("NumeratorDegreesOfFreedom");
				// Degrees of freedom below 1 are rejected here, as in the constructor.
				if (value < 1.0)
					throw new ArgumentOutOfRangeException("value");

				numeratorDegreesOfFreedom = value;
			}
		}

		public double DenominatorDegreesOfFreedom
		{
			get
			{
				return denominatorDegreesOfFreedom;
			}
			set
			{
				if (Sample2 != null)
					throw GetSampleNotNullException("DenominatorDegreesOfFreedom");
				if (value < 1.0)
					throw new ArgumentOutOfRangeException("value");

				denominatorDegreesOfFreedom = value;
			}
		}

		public override string Summarize(Mathematics.SummaryOptions options)
		{
			// The statistic is computed first so that the degrees of freedom reported come from
			// the samples when present.
			EnsureStatisticCalculated();

			string retval =
				string.Format("Numerator degrees of freedom: {0}\n", NumeratorDegreesOfFreedom) +
				string.Format("Denominator degrees of freedom: {0}\n", DenominatorDegreesOfFreedom) +
				base.Summarize(options);

			return retval;
		}

		#endregion
	}

	#endregion
}
