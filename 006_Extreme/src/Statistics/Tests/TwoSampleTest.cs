namespace Extreme.Statistics.Tests
{
    using Mathematics;
    using Mathematics.LinearAlgebra;
    using Distributions;

    /// <summary>
    /// Represents a two-sample statistical test.
    /// </summary>
    public abstract class TwoSampleTest<T> : HypothesisTest
    {
        private Vector<T> sample1;
        private Vector<T> sample2;

        /// <summary>
        /// Initializes a <see cref="TwoSampleTest"/> object for the specified hypothesis type.
        /// </summary>
        /// <param name="hypothesisType">Which instance of the null hypothesis test to use.</param>
        protected TwoSampleTest(HypothesisType hypothesisType)
            : base(hypothesisType)
        {
        }

        /// <summary>
        /// Initializes a <see cref="TwoSampleTest"/> object for the specified samples.
        /// </summary>
        /// <param name="sample1">The first sample.</param>
        /// <param name="sample2">The second sample.</param>
        /// <param name="hypothesisType">Which instance of the null hypothesis test to use.</param>
        /// <param name="significanceLevel">The significance level for this test.</param>
        /// <param name="distribution">The statistical distribution to use.</param>
        protected TwoSampleTest(Vector<T> sample1, Vector<T> sample2, HypothesisType hypothesisType,
            double significanceLevel, ContinuousDistribution distribution)
            : base(hypothesisType, significanceLevel, distribution)
        {
            this.sample1 = sample1;
            this.sample2 = sample2;
        }

        /// <summary>
        /// Gets or sets the first sample set.
        /// </summary>
        public Vector<T> Sample1
        {
            get { return sample1; }
            set
            {
                // Cached results are cleared only when the reference changes. Changing values
                // inside the same vector does not invalidate the cached statistic.
                if (sample1 != value)
                {
                    ClearCalculatedValues();
                    sample1 = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the second sample set.
        /// </summary>
        public Vector<T> Sample2
        {
            get { return sample2; }
            set
            {
                if (sample2 != value)
                {
                    ClearCalculatedValues();
                    sample2 = value;
                }
            }
        }
    }

    /// <summary>
    /// Represents a two-sample statistical test.
    /// </summary>
    public abstract class TwoSampleTest : TwoSampleTest<double>
    {
        /// <summary>
        /// This is the double-valued specialization used by the numeric tests in this namespace.
        /// </summary>
        protected TwoSampleTest(HypothesisType hypothesisType) : base(hypothesisType)
        { }

        protected TwoSampleTest(Vector<double> sample1, Vector<double> sample2, HypothesisType hypothesisType, 
            double significanceLevel, ContinuousDistribution distribution) 
            : base(sample1, sample2, hypothesisType, significanceLevel, distribution)
        { }
    }
}
