namespace Extreme.Statistics.Tests {
    using Extreme.Statistics;
    using Extreme.Statistics.Distributions;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Provides a base class for all multi-sample statistical tests.
    /// </summary>
    public abstract class MultiSampleTest : HypothesisTest {
        /// <summary>
        /// The collection is created with capacity int.MaxValue, so any number of samples can be
        /// added. It is never replaced, and callers change it only through Samples.
        /// </summary>
        private VariableCollection samples = new VariableCollection(int.MaxValue);

        /// <summary>
        /// Initializes a new instance of the <see cref="T:MultiSampleTest" /> class.
        /// </summary>
        protected MultiSampleTest(HypothesisType hypothesisType) : base(hypothesisType) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:MultiSampleTest" /> class.
        /// </summary>
        protected MultiSampleTest(NumericalVariable[] samples, HypothesisType hypothesisType, double significanceLevel, ContinuousDistribution distribution) : base(hypothesisType, significanceLevel, distribution) {
            // A null array is accepted and leaves the collection empty.
            if (samples != null) {
                this.samples.AddRange(samples);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:MultiSampleTest" /> class.
        /// </summary>
        protected MultiSampleTest(VariableCollection samples, HypothesisType hypothesisType, double significanceLevel, ContinuousDistribution distribution) : base(hypothesisType, significanceLevel, distribution) {
            if (!ReferenceEquals(samples, null)) {
                // Every variable is checked before any is added, so a non-numerical entry throws
                // and leaves the collection unchanged.
                foreach (Variable variable in samples) {
                    if (!(variable is NumericalVariable)) {
                        throw new ArgumentException(Resources.GetString("testNotNumerical"));
                    }
                }
                this.samples.AddRange(samples);
            }
        }

        /// <summary>
        /// Gets a <see cref="T:VariableCollection" /> of samples contained in this test.
        /// </summary>
        public VariableCollection Samples {
            // Returns the live collection, so callers can add or remove samples after
            // construction.
            get {
                return this.samples;
            }
        }
    }
}
