using System;
using Extreme.Mathematics;
using Extreme.DataAnalysis;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Provides the abstract base class for one-sample tests.
    /// </summary>
    /// <typeparam name="T">The type of the sampled data.</typeparam>
    public abstract partial class OneSampleTest<T> : HypothesisTest
    {
        /// <summary>
        /// This can be null when the test was created with only a hypothesis type; it is assigned
        /// later through Sample.
        /// </summary>
        Vector<T> sample;

        /// <summary>
        /// Initializes a statisical test with the alternative hypothesis
        /// (one-sided test) or not.
        /// </summary>
        /// <param name="hypothesisType">One- or two-sided test.</param>
        protected OneSampleTest(HypothesisType hypothesisType)
            : base(hypothesisType, 0.05, null)
        {
        }

        /// <summary>
        /// Initializes a statistical test with given value, hypothesis 
        /// type, significance level, and sampled distribution.
        /// </summary>
        /// <param name="sample">A vector of values.</param>
        /// <param name="hypothesisType">One- or two-sided test.</param>
        /// <param name="significanceLevel">Significance level of the test.</param>
        /// <param name="distribution">The distribution from which the sample
        /// data is drawn.</param>
        protected OneSampleTest(
            Vector<T> sample, HypothesisType hypothesisType,
            double significanceLevel, ContinuousDistribution distribution) :
            base(hypothesisType, significanceLevel, distribution)
        {
            // The vector is stored by reference, not copied.
            this.sample = sample;
        }

        /// <summary>
        /// Gets the sample on which this hypothesis test is performed.
        /// </summary>
        public Vector<T> Sample
        {
            get { return sample; }
            set
            {
                // This is a reference comparison. Assigning the same vector again keeps cached
                // results, even if its elements were changed in place.
                if (sample != value)
                {
                    // Cached results are cleared before the new sample is stored, so later results
                    // are computed from the new data.
                    InvalidateResults();
                    sample = value;
                }
            }
        }

        /// <summary>
        /// Returns an overview of the significance test.
        /// </summary>
        /// <param name="options">A set of option flags indicating the
        /// desired output and formatting options</param>
        public override string Summarize(SummaryOptions options)
        {
            // Results are computed first, so the summary is consistent with the current sample.
            // Sample must be non-null here, or reading Length fails.
            EnsureResults();
            return String.Format("Number of observations: {0}", Sample.Length) + base.Summarize(
                options);
        }
    }

    /// <summary>
    /// Provides the abstract base class for one-sample tests of 
    /// double valued data.
    /// </summary>
    public abstract class OneSampleTest : OneSampleTest<double>
    {
        protected OneSampleTest()
            : base(HypothesisType.TwoTailed)
        {
        }

        protected OneSampleTest(Vector<double> sample, HypothesisType hypothesisType)
            : base(sample, hypothesisType, 0.05, null)
        {
        }

        /// <summary>
        /// Initializes a statisical test with the alternative hypothesis
        /// (one-sided test) or not.
        /// </summary>
        /// <param name="hypothesisType">One- or two-sided test.</param>
        protected OneSampleTest(HypothesisType hypothesisType)
            : base(hypothesisType)
        {
        }

        /// <summary>
        /// Initializes a statistical test with given value, hypothesis 
        /// type, significance level, and sampled distribution.
        /// </summary>
        /// <param name="sample">A vector of values.</param>
        /// <param name="hypothesisType">One- or two-sided test.</param>
        /// <param name="significanceLevel">Significance level of the test.</param>
        /// <param name="distribution">The distribution from which the sample
        /// data is drawn.</param>
        protected OneSampleTest(
            Vector<double> sample, HypothesisType hypothesisType,
            double significanceLevel, ContinuousDistribution distribution) :
            base(sample, hypothesisType, significanceLevel, distribution)
        {
        }

    }
}
