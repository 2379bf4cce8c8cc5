using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Represents a simple hypthesis test based on a test statistic with a given
    /// distribution.
    /// </summary>
    public class SimpleHypothesisTest : HypothesisTest
    {
        /// <summary>
        /// The observed value is stored as given and returned unchanged as the statistic; nothing
        /// here recomputes it from data.
        /// </summary>
        private double statistic;
        private string name;

        /// <summary>
        /// Creates a new upper one-tailed test for a given statistic with a 
        /// distribution that serves as a model for the distribution of the statistic
        /// under the null hypothesis.
        /// </summary>
        /// <param name="statistic">
        /// The observed value of the test statistic under which you would the
        /// p-value is calculated.
        /// </param>
        /// <param name="distribution">
        /// The distribution that serves as a model for the distribution of the
        /// statistic under the null hypothesis.
        /// </param>
        public SimpleHypothesisTest(double statistic, ContinuousDistribution distribution)
            : this(statistic, distribution, HypothesisType.OneTailedUpper)
        {
        }

        /// <summary>
        /// Creates a new test for a given statistic with a distribution that 
        /// serves as a model for the distribution of the statistic under the null 
        /// hypothesis.
        /// </summary>
        /// <param name="statistic">
        /// The observed value of the test statistic under which you would the
        /// p-value is calculated.
        /// </param>
        /// <param name="distribution">
        /// The distribution that serves as a model for the distribution of the
        /// statistic under the null hypothesis.
        /// </param>
        /// <param name="hypothesisType">
        /// A value that specifies whether to calculate the lower, upper, or two-tailed 
        /// p-value.
        /// </param>
        public SimpleHypothesisTest(double statistic, ContinuousDistribution distribution,
            HypothesisType hypothesisType)
            : base(hypothesisType)
        {
            // Without an explicit name, the test reports the name supplied by the base class, read
            // here once at construction.
            this.name = base.Name;
            this.statistic = statistic;
            this.Distribution = distribution;
        }

        /// <summary>
        /// Creates a new upper one-tailed test for a given statistic with a 
        /// distribution that serves as a model for the distribution of the statistic
        /// under the null hypothesis.
        /// </summary>
        /// <param name="name">
        /// The name of the hypothesis test.
        /// </param>        
        /// <param name="statistic">
        /// The observed value of the test statistic under which you would the
        /// p-value is calculated.
        /// </param>
        /// <param name="distribution">
        /// The distribution that serves as a model for the distribution of the
        /// statistic under the null hypothesis.
        /// </param>
        public SimpleHypothesisTest(string name, double statistic, ContinuousDistribution distribution)
            : this(name, statistic, distribution, HypothesisType.OneTailedUpper)
        {
        }

        /// <summary>
        /// Creates a new test for a given statistic with a distribution that 
        /// serves as a model for the distribution of the statistic under the null 
        /// hypothesis.
        /// </summary>
        /// <param name="name">
        /// The name of the hypothesis test.
        /// </param>
        /// <param name="statistic">
        /// The observed value of the test statistic under which you would the
        /// p-value is calculated.
        /// </param>
        /// <param name="distribution">
        /// The distribution that serves as a model for the distribution of the
        /// statistic under the null hypothesis.
        /// </param>
        /// <param name="hypothesisType">
        /// A value that specifies whether to calculate the lower, upper, or two-tailed 
        /// p-value.
        /// </param>
        public SimpleHypothesisTest(string name, double statistic, ContinuousDistribution distribution,
            HypothesisType hypothesisType)
            : base(hypothesisType)
        {
            // The caller's name replaces the base-class name and is what Name returns for the life
            // of the object.
            this.name = name;
            this.statistic = statistic;
            // The distribution models the statistic under the null hypothesis; the base class uses
            // it with the hypothesis type to turn the statistic into a lower, upper or two-tailed
            // p-value.
            this.Distribution = distribution;
        }

        /// <summary>
        /// Returns the observed test statistic.
        /// </summary>
        /// <returns>
        /// The observed test statistic.
        /// </returns>
        protected override double CalculateStatistic()
        {
            // The statistic is fixed at construction, so every call returns the same value.
            return statistic;
        }

        /// <summary>
        /// Returns the name of the test.
        /// </summary>
        /// <value> 
        /// The name of the test.
        /// </value>
        public override string Name
        {
            get
            {
                // This is either the base-class name captured at construction or the name passed
                // by the caller.
                return name;
            }
        }
    }


}
