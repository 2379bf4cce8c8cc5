#region Using directives

using System;
using Extreme.DataAnalysis;
using Extreme.Statistics;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Tests;
using Extreme.Mathematics;

#endregion

namespace Extreme.Statistics.Tests
{
	/// <summary>
	/// Performs a χ² goodness-of-fit test.
	/// </summary>
	public sealed class ChiSquareGoodnessOfFitTest : OneSampleTest<double>
	{
		#region Private fields

		/// <summary>
		/// The histogram giving the observed frequencies.
		/// </summary>
		Vector<double> observedHistogram;

		/// <summary>
		/// The histogram with the expected frequencies
		/// </summary>
		Vector<double> expectedHistogram;

		/// <summary>
		/// The number of degrees of freedom for the χ² distribution.
		/// </summary>
		int degreesOfFreedom;

		/// <summary>
		/// The threshold for the expected values below which an expected interval is 
		/// excluded from the χ² calculation.
		/// </summary>
		double inclusionThreshold = 5;

		/// <summary>
		/// The distribution of the predicted values.
		/// </summary>
		Distribution predictedDistribution;

		/// <summary>
		/// The number of parameters estimated for the predicted distribution.
		/// </summary>
		int numberOfEstimatedParameters;

		#endregion Private fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ChiSquareGoodnessOfFitTest">ChiSquareGoodnessOfFitTest</see>
		/// class for a one-sample goodness-of-fit test with a raw sample.
		/// </summary>
		///
		/// <param name="sample">
		/// The tested sample.
		/// </param>
		///
		/// <param name="distribution">
		/// The theoretical discrete or continuous distribution to be fitted to the
		/// data.
		/// </param>
		public ChiSquareGoodnessOfFitTest(Vector<double> sample, Distribution distribution)
			: this(sample, distribution, 0)
		{
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ChiSquareGoodnessOfFitTest">ChiSquareGoodnessOfFitTest</see>
		/// class for a one-sample goodness-of-fit test with a raw sample.
		/// </summary>
		///
		/// <param name="sample">
		/// The tested sample.
		/// </param>
		///
		/// <param name="distribution">
		/// The theoretical discrete or continuous distribution to be fitted to the
		/// data.
		/// </param>
		///
		/// <param name="numberOfEstimatedParameters">
		/// The number of parameters of the distribution that were estimated from the
		/// data. The degrees of freedom for the χ² test will be reduced by this difference.
		/// </param>
		public ChiSquareGoodnessOfFitTest(Vector<double> sample,
			Distribution distribution, int numberOfEstimatedParameters) 
			: base(sample, HypothesisType.OneTailedUpper, 0.05, new ChiSquareDistribution(1))
		{
			// The χ² distribution passed to the base is a placeholder with one degree of freedom;
			// CalculateStatistic replaces it once the number of included intervals is known.
			this.numberOfEstimatedParameters = numberOfEstimatedParameters;
			predictedDistribution = distribution;
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ChiSquareGoodnessOfFitTest">ChiSquareGoodnessOfFitTest</see>
		/// class for a one-sample goodness-of-fit test with a categorical sample.
		/// </summary>
		///
		/// <param name="sample">
		/// The tested sample.
		/// </param>
		///
		/// <param name="expected">
		/// The expected frequencies of each category in dataset.
		/// </param>
		public ChiSquareGoodnessOfFitTest(ICategoricalVector sample,
			Vector<double> expected)
			: base(null, HypothesisType.OneTailedUpper, 0.05, new ChiSquareDistribution(1))
		{
			if (sample == null)
				throw new ArgumentNullException("sample");
			if (expected == null)
				throw new ArgumentNullException("expected");
			if (sample.CategoryIndex.Length != expected.Length)
				throw new DimensionMismatchException();

			// The observed histogram is built from the categories, so its length matches the
			// expected vector checked above and the loop in CalculateStatistic can index both in
			// step.
			observedHistogram = Histogram.CreateHistogram(sample);
			expectedHistogram = expected;
			numberOfEstimatedParameters = 0;
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ChiSquareGoodnessOfFitTest">ChiSquareGoodnessOfFitTest</see>
		/// class for a one-sample goodness-of-fit test for a piecewise distribution.
		/// </summary>
		///
		/// <param name="histogram">
		/// The tested sample given as a histogram.
		/// </param>
		///
		/// <param name="distribution">
		/// The theoretical distribution to be fitted to the
		/// data.
		/// </param>
		///
		/// <param name="numberOfEstimatedParameters">
		/// The number of parameters of the distribution that were estimated from the
		/// data. The degrees of freedom for the χ² test will be reduced by this difference.
		/// </param>
		public ChiSquareGoodnessOfFitTest(Histogram<Interval<double>> histogram,
			ContinuousDistribution distribution, int numberOfEstimatedParameters)
			: base(null, HypothesisType.OneTailedUpper, 0.05, new ChiSquareDistribution(1))
		{
			this.numberOfEstimatedParameters = numberOfEstimatedParameters;
			observedHistogram = histogram;
			predictedDistribution = distribution;
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ChiSquareGoodnessOfFitTest">ChiSquareGoodnessOfFitTest</see>
		/// class for a one-sample goodness-of-fit test for a piecewise distribution.
		/// </summary>
		///
		/// <param name="histogram">
		/// The tested sample given as a histogram.
		/// </param>
		///
		/// <param name="distribution">
		/// The theoretical distribution to be fitted to the
		/// data.
		/// </param>
		public ChiSquareGoodnessOfFitTest(Histogram<Interval<double>> histogram,
			ContinuousDistribution distribution)
			: this(histogram, distribution, 0)
		{
			// These assignments repeat what the chained constructor already stored.
			observedHistogram = histogram;
			predictedDistribution = distribution;
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ChiSquareGoodnessOfFitTest">ChiSquareGoodnessOfFitTest</see>
		/// class for a one-sample goodness-of-fit test for a piecewise distribution.
		/// </summary>
		///
		/// <param name="histogram">
		/// The tested sample given as a histogram.
		/// </param>
		///
		/// <param name="distribution">
		/// The theoretical distribution to be fitted to the
		/// data.
		/// </param>
		///
		/// <param name="numberOfEstimatedParameters">
		/// The number of parameters of the distribution that were estimated from the
		/// data. The degrees of freedom for the χ² test will be reduced by this difference.
		/// </param>
		public ChiSquareGoodnessOfFitTest(Histogram<int> histogram,
			DiscreteDistribution distribution, int numberOfEstimatedParameters)
			: base(null, HypothesisType.OneTailedUpper, 0.05, new ChiSquareDistribution(1))
		{
			this.numberOfEstimatedParameters = numberOfEstimatedParameters;
			observedHistogram = histogram;
			predictedDistribution = distribution;
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ChiSquareGoodnessOfFitTest">ChiSquareGoodnessOfFitTest</see>
		/// class for a one-sample goodness-of-fit test for a piecewise distribution.
		/// </summary>
		///
		/// <param name="histogram">
		/// The tested sample given as a histogram.
		/// </param>
		///
		/// <param name="distribution">
		/// The theoretical distribution to be fitted to the
		/// data.
		/// </param>
		public ChiSquareGoodnessOfFitTest(Histogram<int> histogram,
			DiscreteDistribution distribution)
			: this(histogram, distribution, 0)
		{
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="ChiSquareGoodnessOfFitTest">ChiSquareGoodnessOfFitTest</see> class.
		/// </summary>
		///
		/// <param name="actual">
		/// The observed values.
		/// </param>
		///
		/// <param name="expected">
		/// The expected values.
		/// </param>
		public ChiSquareGoodnessOfFitTest(Vector<double> actual, Vector<double> expected)
			: base(HypothesisType.OneTailedUpper)
		{
			// The observed values are used directly as the histogram, so CalculateStatistic skips
			// binning and, with expected values given, skips building an expected histogram too;
			// the two vectors are paired element by element.
			observedHistogram = actual;
			expectedHistogram = expected;
		}

		#endregion Constructors

		#region Reflection members

		/// <summary>
		/// Gets the name of the hypothesis test.
		/// </summary>
		///
		/// <value>
		/// The name of the hypothesis test.
		/// </value>
		public override string Name
		{
			get { return "χ² goodness-of-fit test"; }
		}

		#endregion Reflection members

		#region Statistical methods

		/// <summary>
		/// Calculates the statistic.
		/// </summary>
		///
		/// <returns>
		/// The statistic.
		/// </returns>
		protected override double CalculateStatistic()
		{
			// A raw sample is binned lazily on the first calculation, and the result is cached in
			// observedHistogram, so later calls reuse the same bins.
			if (null == observedHistogram)
			{
				if (Sample == null)
					throw GetSampleMissingException();

				IntervalIndex<double> index;
				if (null == expectedHistogram)
				{
					// With no expected histogram to supply bins, 40 equal intervals span the mean
					// ± 6 standard deviations; for a mean of 10 and standard deviation of 2 that
					// is [-2, 22], each interval 0.6 wide.
					double first = Stats.Mean(Sample) - 6.0 * Stats.StandardDeviation(Sample);
					double last = Stats.Mean(Sample) + 6.0 * Stats.StandardDeviation(Sample);
					index = new IntervalIndex<double>(first, last, 40);
				}
				else
				{
					// When expected frequencies are given, the observed sample must be binned on
					// exactly the same intervals so that bin i means the same range in both
					// histograms.
					index = expectedHistogram.Index as IntervalIndex<double>;
					if (index == null)
						throw new InvalidOperationException("The expected histogram does not have an interval index.");
				}

				observedHistogram = Histogram.CreateHistogram(Sample, index);
			}

			double actualSum;
			DiscreteDistribution discretePredicted;
			ContinuousDistribution continuousPredicted;

			if (null == expectedHistogram)
			{
				if (predictedDistribution == null)
					throw GetPredictedMissingException();

				// The expected histogram is scaled to the observed total so that both sum to the
				// same count; for 200 observations, a bin with probability 0.1 expects 20.
				actualSum = observedHistogram.Sum();
				discretePredicted = predictedDistribution as DiscreteDistribution;
				continuousPredicted = predictedDistribution as ContinuousDistribution;
				if (discretePredicted != null)
				{
					// A discrete distribution accepts either single integer keys or integer
					// intervals; for any other key type no expected histogram is built here.
					if (observedHistogram.Index.KeyType == typeof(int))
					{
						expectedHistogram = discretePredicted.GetExpectedHistogram(observedHistogram.Index as Index<int>, actualSum);
					}
					else if (observedHistogram.Index.KeyType == typeof(Interval<int>))
					{
						expectedHistogram = discretePredicted.GetExpectedHistogram(observedHistogram.Index as Index<Interval<int>>, actualSum);
					}
					else
						throw new InvalidOperationException("A discrete distribution requires a histogram with integer or integer interval keys.");
				}
				else if (continuousPredicted != null)
				{
					expectedHistogram = continuousPredicted.GetExpectedHistogram(observedHistogram.Index as IntervalIndex<double>, actualSum);
				}
			}

			// Only intervals that pass the threshold count toward the degrees of freedom, so
			// excluded bins lower both the statistic and its distribution.
			int includedIntervals = 0;
			double statistic = 0.0;
			for (int i = 0; i < observedHistogram.Length; i++)
			{
				double actualValue = observedHistogram[i];
				double expectedValue = expectedHistogram[i];
				// Do not include categories with too small an expected
				// frequency, because this may distort the χ² distribution.
				if (expectedValue < inclusionThreshold)
					continue;

				includedIntervals++;
				// χ² = Σ (Oᵢ - Eᵢ)²/Eᵢ
				double error = (actualValue - expectedValue);
				double chiSquared = (error * error) / expectedValue;
				statistic += chiSquared;
			}

			// The number of included intervals must exceed the number of
			// estimated parameters plus one. Otherwise, the number of degrees of
			// freedom would not be positive.
			if (includedIntervals <= numberOfEstimatedParameters + 1)
				throw new InsufficientDataException("There are not enough non-empty bins to perform " +
					"a Chi-square test. Either add more observations or lower the inclusion threshold.");

			// For example, 10 included intervals with 2 estimated parameters give 10 - 2 - 1 = 7
			// degrees of freedom; the check above guarantees at least 1.
			degreesOfFreedom = includedIntervals - numberOfEstimatedParameters - 1;
			// This replaces the placeholder set in the constructor, so the p-value uses the real
			// degrees of freedom.
			Distribution = new ChiSquareDistribution(degreesOfFreedom);
			return statistic;
		}

		/// <summary>
		/// Gets the degrees of freedom for the χ² test.
		/// </summary>
		///
		/// <value>
		/// The degrees of freedom.
		/// </value>
		///
		/// <remarks>
		/// The number of degrees of freedom is the number of included intervals,
		/// minus the number of estimated parameters, minus one.
		/// </remarks>
		public int DegreesOfFreedom
		{
			get
			{
				// The degrees of freedom are only known after the statistic has been computed, so
				// reading this property triggers that calculation.
				EnsureStatisticCalculated();
				return degreesOfFreedom;
			}
		}

		/// <summary>
		/// Gets or sets the inclusion threshold for expected frequencies.
		/// </summary>
		///
		/// <value>
		/// The inclusion threshold for expected frequencies.
		/// </value>
		///
		/// <remarks>
		/// Intervals whose expected frequency is below the inclusion threshold are
		/// excluded from the calculation. If too few intervals remain, the test will
		/// throw an <see cref="InsufficientDataException"/>.
		/// 
		/// <para>The default value is 5.</para>
		/// </remarks>
		public double InclusionThreshold
		{
			get { return inclusionThreshold; }
			set
			{
				// Zero is allowed and includes every interval with a non-negative expected count;
				// NaN and infinity are rejected because they would make the comparison
				// meaningless.
				if (value < 0 || Elementary.IsNaN(value) || double.IsInfinity(value))
					throw new ArgumentOutOfRangeException("value");

				inclusionThreshold = value;
			}
		}

		#endregion Statistical methods
	}
}
