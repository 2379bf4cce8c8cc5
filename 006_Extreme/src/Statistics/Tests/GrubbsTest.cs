using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using System;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Performs a Grubb's test for outliers
    /// </summary>
    public sealed class GrubbsTest : OneSampleTest
    {
        #region Public constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GrubbsTest"/> class.
        /// </summary>
        public GrubbsTest()
        { }

        /// <summary>
        /// Initializes a new <see cref="GrubbsTest"/> instance for the specified sample.
        /// </summary>
        /// <param name="sample">The sample data.</param>
        public GrubbsTest(Mathematics.Vector<double> sample) 
            : this(sample, HypothesisType.TwoTailed)
        { }

        /// <summary>
        /// Initializes a new <see cref="GrubbsTest"/> instance for the specified sample and hypothesis type.
        /// </summary>
        /// <param name="sample">The sample data.</param>
        /// <param name="side">Which tail of the distribution to use.</param>
        public GrubbsTest(Mathematics.Vector<double> sample, HypothesisType side)
            : base(sample, side)
        { }

        #endregion

        #region Private methods

        // Calculates the statistic
        protected override double CalculateStatistic()
        {
            if (Sample == null)
                throw SampleUndefined();

            int n = Sample.Length;
            // The null distribution depends on the sample size, so it is rebuilt on every
            // calculation rather than fixed at construction.
            Distribution = new GrubbsDistribution(n);

            var mean = Stats.Mean(Sample);
            var stDev = Stats.StandardDeviation(Sample);


            // Each case measures the distance from the mean to the extreme value on the tested
            // side, in units of the sample standard deviation. For example, with mean 10, standard
            // deviation 2 and maximum 16, the upper-tail statistic is (16 - 10) / 2 = 3.
            switch (HypothesisType)
            {
                case HypothesisType.TwoTailed:
                    // For the two-tailed case, the observation farthest from the mean on either
                    // side is used, so the sign of the deviation is dropped.
                    double max = Vector.AbsoluteMax(Sample - mean);
                    return max / stDev;
                case HypothesisType.OneTailedLower:
                    double min = Sample.Min();
                    return (mean - min) / stDev;
                case HypothesisType.OneTailedUpper:
                    max = Sample.Max();
                    return (max - mean) / stDev;
                default:
                    throw new InvalidOperationException();
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        /// <value>The test name.</value>
        public override string Name
        {
            get { return "Grubbs test for outliers"; }
        } 
        #endregion
    }
}
