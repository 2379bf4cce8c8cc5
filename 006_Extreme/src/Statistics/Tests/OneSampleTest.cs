using System;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Represents a statistical test for a random process involving a single random sample.
    /// </summary>
    /// <typeparam name="T">The data type of the numerical values.</typeparam>
    public abstract class OneSampleTest<T> : HypothesisTest
    {
        /// <summary>
        /// May be null; tests that accept summary statistics use their own fields in that case.
        /// </summary>
        Vector<T> sample;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleTest{T}"/> class.
        /// </summary>
        protected OneSampleTest(HypothesisType hypothesisType)
            : base(hypothesisType, 0.05, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleTest{T}"/> class.
        /// </summary>
        /// <param name="sample">Vector containing the sample data.</param>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        /// <param name="significanceLevel">Significance level.</param>
        /// <param name="distribution">The distribution of the test statistic.</param>
        protected OneSampleTest(Vector<T> sample, HypothesisType hypothesisType,
            double significanceLevel, ContinuousDistribution distribution)
            : base(hypothesisType, significanceLevel, distribution)
        {
            this.sample = sample;
        }

        /// <summary>
        /// Gets or sets the sample data.
        /// </summary>
        /// <value>The sample.</value>
        public Vector<T> Sample
        {
            get
            {
                return sample;
            }
            set
            {
                // Results are invalidated only when a different reference is assigned. Changing
                // the elements of the same vector in place does not reset cached results.
                if (sample != value)
                {
                    InvalidateResults();
                    sample = value;
                }
            }
        }

        /// <summary>
        /// Generates a string that summarizes the test result.
        /// </summary>
        /// <param name="options">The summary options.</param>
        /// <returns>The summary.</returns>
        public override string Summarize(SummaryOptions options)
        {
            // Throws when there is no data to summarize, before Sample.Length is read.
            ThrowIfNoData();

            return String.Format("Number of observations: {0}\n", Sample.Length) + base.Summarize(options);
        }
    }

    /// <summary>
    /// Represents a statistical test for a random process involving a single random sample.
    /// </summary>
    public abstract class OneSampleTest : OneSampleTest<double>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleTest"/> class.
        /// </summary>
        protected OneSampleTest(HypothesisType hypothesisType)
            : base(hypothesisType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleTest"/> class.
        /// </summary>
        /// <param name="sample">Vector containing the sample data.</param>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        /// <param name="significanceLevel">Significance level.</param>
        /// <param name="distribution">The distribution of the test statistic.</param>
        protected OneSampleTest(Vector<double> sample, HypothesisType hypothesisType,
            double significanceLevel, ContinuousDistribution distribution)
            : base(sample, hypothesisType, significanceLevel, distribution)
        {
        }
    }
}
