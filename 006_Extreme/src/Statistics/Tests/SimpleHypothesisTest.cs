using Extreme.Mathematics;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Represents a simple hypothesis test where a statistic was determined separately
    /// and can be explicitly stated.
    /// </summary>
    public class SimpleHypothesisTest : HypothesisTest
    {
        private double statistic;
        private string name;

        #region Public constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleHypothesisTest"/> class.
        /// </summary>
        public SimpleHypothesisTest(double statistic, ContinuousDistribution distribution)
            : this(statistic, distribution, HypothesisType.OneTailedUpper)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleHypothesisTest"/> class.
        /// </summary>
        public SimpleHypothesisTest(double statistic, ContinuousDistribution distribution,
            HypothesisType hypothesisType)
            : base(hypothesisType)
        {
            // The name comes from the base class. This constructor records it at construction
            // instead of letting the Name override return null.
            name = base.Name;
            this.statistic = statistic;
            this.Distribution = distribution;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleHypothesisTest"/> class.
        /// </summary>
        public SimpleHypothesisTest(string name, double statistic, ContinuousDistribution distribution)
            : this(name, statistic, distribution, HypothesisType.OneTailedUpper)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleHypothesisTest"/> class.
        /// </summary>
        public SimpleHypothesisTest(string name, double statistic, ContinuousDistribution distribution,
            HypothesisType hypothesisType)
            : base(hypothesisType)
        {
            this.name = name;
            this.statistic = statistic;
            // The distribution is assigned after the base constructor has run, and it is used for
            // all p-values and critical values of this test.
            this.Distribution = distribution;
        } 

        #endregion

        #region Protected and private methods

        // Calculates the statistic
        protected override double CalculateStatistic()
        {
 	        // The statistic is supplied by the caller, so this test only evaluates it against the
 	        // given distribution.
 	        return statistic;
        } 
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the name of the hypothesis test.
        /// </summary>
        /// <value>The test name.</value>
        public override string Name
        {
            get { return name; }
        } 
        #endregion
    }
}
