using System;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using Extreme.Mathematics.Optimization;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Provides a base class for hypothesis tests involving two samples.
    /// </summary>
    public abstract class TwoSampleTest<T> : HypothesisTest
    {
        /// <summary>
        /// Both samples are held by reference; the setters compare references, not contents, so
        /// changing elements in place does not signal a model change.
        /// </summary>
        private Vector<T> sample1;
        private Vector<T> sample2;

        /// <summary>
        /// Initializes a new instance of the <see cref="TwoSampleTest"/> class.
        /// </summary>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        protected TwoSampleTest(HypothesisType hypothesisType) : base(hypothesisType)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TwoSampleTest"/> class.
        /// </summary>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        protected TwoSampleTest(Vector<T> sample1, Vector<T> sample2, HypothesisType hypothesisType,
            double significanceLevel, ContinuousDistribution distribution)
            : base(hypothesisType, significanceLevel, distribution)
        {
            this.sample1 = sample1;
            this.sample2 = sample2;
        }

        /// <summary>
        /// Gets or sets the first sample.
        /// </summary>
        /// <value>The first sample.</value>
        public Vector<T> Sample1
        {
            get
            {
                return sample1;
            }
            set
            {
                // Assigning the same instance again is ignored, so no change notification is
                // raised.
                if (sample1 != value)
                {
                    // The change notification runs while the old sample is still stored, and the
                    // new one is assigned only after it returns.
                    OnModelChanged();

                    sample1 = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the second sample.
        /// </summary>
        /// <value>The second sample.</value>
        public Vector<T> Sample2
        {
            get
            {
                return sample2;
            }
            set
            {
                // This follows the same rule as Sample1: only a different instance triggers the
                // notification, and it fires before the field is replaced.
                if (sample2 != value)
                {
                    OnModelChanged();

                    sample2 = value;
                }
            }
        }
    }

    /// <summary>
    /// Provides a base class for hypothesis tests involving two samples.
    /// </summary>
    public abstract class TwoSampleTest : TwoSampleTest<double>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TwoSampleTest"/> class.
        /// </summary>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        protected TwoSampleTest(HypothesisType hypothesisType) : base(hypothesisType)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TwoSampleTest"/> class.
        /// </summary>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        protected TwoSampleTest(Vector<double> sample1, Vector<double> sample2, HypothesisType hypothesisType,
            double significanceLevel, ContinuousDistribution distribution)
            : base(sample1, sample2, hypothesisType, significanceLevel, distribution)
        { }
    }
}
