namespace Extreme.Statistics.Tests {
    using Extreme.Statistics.Distributions;

    /// <summary>
    /// Provides a base class for all two sample statistical tests.
    /// </summary>
    public abstract class TwoSampleTest : HypothesisTest {
        /// <summary>
        /// Either sample may be null until it is set; derived tests check for null when they
        /// compute.
        /// </summary>
        private NumericalVariable sample1;
        private NumericalVariable sample2;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:TwoSampleTest" /> class.
        /// </summary>
        protected TwoSampleTest(HypothesisType hypothesisType) : base(hypothesisType) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:TwoSampleTest" /> class.
        /// </summary>
        protected TwoSampleTest(NumericalVariable sample1, NumericalVariable sample2, HypothesisType hypothesisType, double significanceLevel, ContinuousDistribution distribution) : base(hypothesisType, significanceLevel, distribution) {
            // Samples are stored by reference, so later changes to the variables affect the next
            // calculation.
            this.sample1 = sample1;
            this.sample2 = sample2;
        }

        /// <summary>
        /// Gets or sets the first sample.
        /// </summary>
        public NumericalVariable Sample1 {
            get {
                return this.sample1;
            }
            set {
                this.sample1 = value;
            }
        }

        /// <summary>
        /// Gets or sets the second sample.
        /// </summary>
        public NumericalVariable Sample2 {
            get {
                return this.sample2;
            }
            set {
                this.sample2 = value;
            }
        }
    }
}
