using System;
using System.Linq;
using Extreme.Mathematics;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Represents the Kolmogorov-Smirnov test for distribution.
    /// </summary>
    public sealed class OneSampleKolmogorovSmirnovTest : OneSampleTest
    {
        /// <summary>
        /// The hypothesized cumulative distribution function F. It is expected to be non-decreasing
        /// with values in [0, 1].
        /// </summary>
        Func<double, double> distributionFunction;

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleKolmogorovSmirnovTest"/> class.
        /// </summary>
        public OneSampleKolmogorovSmirnovTest()
            : base(HypothesisType.OneTailedUpper)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleKolmogorovSmirnovTest"/> class.
        /// </summary>
        /// <param name="sample">The sample data.</param>
        /// <param name="distributionFunction">The distribution function of the hypothesized distribution.</param>
        public OneSampleKolmogorovSmirnovTest(Vector<double> sample, Func<double, double> distributionFunction)
            : base(sample, HypothesisType.OneTailedUpper, 0.05, null)
        {
            Verify.Argument.IsNotNull(distributionFunction, "distributionFunction");
            this.distributionFunction = distributionFunction;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleKolmogorovSmirnovTest"/> class.
        /// </summary>
        /// <param name="sample">The sample data.</param>
        /// <param name="distribution">The hypothesized distribution.</param>
        public OneSampleKolmogorovSmirnovTest(Vector<double> sample, Distributions.ContinuousDistribution distribution)
            : base(sample, HypothesisType.OneTailedUpper, 0.05, null)
        {
            Verify.Argument.IsNotNull(distribution, "distribution");
            this.distributionFunction = distribution.DistributionFunction;
        }

        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        /// <value>The name of the test.</value>
        public override string Name
        {
            get
            {
                return "One sample Kolmogorov-Smirnov test";
            }
        }

        /// <summary>
        /// Performs the statistical test.
        /// </summary>
        protected override double CalculateStatistic()
        {
            if (distributionFunction == null)
                throw DistributionFunctionIsNullError();
            if (Sample == null)
                throw SampleIsNullError();

            // The null distribution of the statistic depends only on the number of observations.
            Distribution = new KolmogorovSmirnovDistribution(Sample.Length);

            double maxDifference = 0;
            // The sort works on a clone, so the caller's Sample keeps its order.
            Vector<double> sortedSample = Sample.Clone().SortInPlace();
            // Each observation raises the empirical CDF by 1/n. Example: n = 4 gives steps of
            // 0.25.
            double step = 1.0 / sortedSample.Length;
            double previous = 0;
            for (int i = 0; i < sortedSample.Length; i++)
            {
                // The empirical CDF jumps at each sorted point, so F is compared with its value
                // both just before and just after the jump. That way the largest gap on either
                // side is found.
                double value = distributionFunction(sortedSample[i]);
                double difference = Math.Abs(value - previous);
                if (difference > maxDifference)
                    maxDifference = difference;
                // After this, previous equals (i + 1)/n, the empirical CDF at and to the right of
                // this point.
                previous += step;
                difference = Math.Abs(value - previous);
                if (difference > maxDifference)
                    maxDifference = difference;
            }

            // D = sup |F(x) - Fn(x)|, which always lies in [0, 1] when F does.
            return maxDifference;
        }

        /// <summary>
        /// Gets or sets the hypothesized distribution function.
        /// </summary>
        /// <value>The distribution function.</value>
        public Func<double, double> DistributionFunction
        {
            get
            {
                return distributionFunction;
            }
            set
            {
                Verify.Value.IsNotNull(value, "value");
                InvalidateResults();
                this.distributionFunction = value;
            }
        }

        /// <summary>
        /// Sets hypothesized distribution from the specified random distribution.
        /// </summary>
        /// <param name="distribution">The hypothesized distribution.</param>
        public void SetDistribution(Distributions.ContinuousDistribution distribution)
        {
            Verify.Value.IsNotNull(distribution, "distribution");

            // Only the distribution function is kept; later changes to the distribution object's
            // parameters can still show through the delegate.
            InvalidateResults();
            this.distributionFunction = distribution.DistributionFunction;
        }

    }
}
