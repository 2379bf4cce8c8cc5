using System;
using Extreme.Numerics;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Represents a chi-squared test of a one-sample variance.
    /// </summary>
    public class OneSampleChiSquareTest : OneSampleTest
    {
        /// <summary>
        /// The hypothesized population variance, σ0², that the sample variance is tested against.
        /// </summary>
        double variance;

        /// <summary>
        /// Used only when there is no sample vector; with a sample, the size and variance are read
        /// from the data.
        /// </summary>
        int sampleSize;
        double sampleVariance;

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleChiSquareTest"/> class.
        /// </summary>
        public OneSampleChiSquareTest()
            : base(HypothesisType.TwoTailed)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleChiSquareTest"/> class
        /// with the specified sample and hypothesized variance.
        /// </summary>
        /// <param name="sample">The sample data.</param>
        /// <param name="variance">The hypothesized variance.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="sample"/> is <c>null</c>.
        /// </exception>
        public OneSampleChiSquareTest(Vector<double> sample, double variance)
            : this(sample, variance, HypothesisType.TwoTailed)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleChiSquareTest"/> class
        /// with the specified sample, the hypothesized variance and the type of hypothesis.
        /// </summary>
        /// <param name="sample">The sample data.</param>
        /// <param name="variance">The hypothesized variance.</param>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="sample"/> is <c>null</c>.
        /// </exception>
        public OneSampleChiSquareTest(Vector<double> sample, double variance, HypothesisType hypothesisType)
            : base(sample, hypothesisType, 0.05, null)
        {
            Verify.Argument.IsNotNull(sample, "sample");
            this.variance = variance;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleChiSquareTest"/> class
        /// with the specified sample size, the sample variance and the hypothesized variance.
        /// </summary>
        /// <param name="sampleSize">Size of the sample.</param>
        /// <param name="sampleVariance">The sample variance.</param>
        /// <param name="variance">The population variance.</param>
        public OneSampleChiSquareTest(int sampleSize, double sampleVariance, double variance)
            : this(sampleSize, sampleVariance, variance, HypothesisType.TwoTailed)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleChiSquareTest"/> class
        /// with the specified sample size, the sample variance and the hypothesized variance,
        /// and the type of hypothesis.
        /// </summary>
        /// <param name="sampleSize">Size of the sample.</param>
        /// <param name="sampleVariance">The sample variance.</param>
        /// <param name="variance">The population variance.</param>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        public OneSampleChiSquareTest(int sampleSize, double sampleVariance, double variance, HypothesisType hypothesisType)
            : base(hypothesisType)
        {
            this.sampleSize = sampleSize;
            this.sampleVariance = sampleVariance;
            this.variance = variance;
        }


        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        /// <value>The name of the test.</value>
        public override string Name
        {
            get
            {
                return "One sample χ2 test";
            }
        }

        /// <summary>
        /// Computes the confidence interval for the population variance at the specified
        /// confidence level.
        /// </summary>
        /// <param name="confidenceLevel">The confidence level.</param>
        /// <returns>The confidence interval of the population variance at the specified
        /// confidence level.</returns>
        public override Interval GetConfidenceInterval(double confidenceLevel)
        {
            if (confidenceLevel < 0 || confidenceLevel > 1)
                throw new ArgumentOutOfRangeException("confidenceLevel");

            // (n - 1)s² is the numerator of both bounds. Example: n = 11 and s² = 2 give 20.
            double chiSquared = (this.SampleSize - 1) * this.SampleVariance;

            // Uses n - 1 degrees of freedom, so at least two observations are needed.
            ChiSquareDistribution distribution
                = new ChiSquareDistribution(this.SampleSize - 1);

            // The upper quantile gives the lower bound. Example: 20 / q(0.975) up to 20 /
            // q(0.025), both with 10 degrees of freedom.
            return new Interval(
                chiSquared / distribution.InverseDistributionFunction((1 + confidenceLevel) / 2),
                chiSquared / distribution.InverseDistributionFunction((1 - confidenceLevel) / 2));
        }

        /// <summary>
        /// Performs the statistical test.
        /// </summary>
        protected override double CalculateStatistic()
        {
            // Observed data takes precedence over any size and variance set directly; the cached
            // fields are overwritten.
            if (Sample != null)
            {
                sampleSize = Sample.Length;
                sampleVariance = Stats.Variance(Sample);
            }

            Distribution = new ChiSquareDistribution(sampleSize - 1);

            // Example: n = 11, s² = 2 and σ0² = 1 give χ² = 20 with 10 degrees of freedom. A
            // variance of zero makes the division yield infinity or NaN.
            return (sampleSize - 1) * sampleVariance / variance;
        }

        /// <summary>
        /// Gets or sets the hypothesized population variance.
        /// </summary>
        /// <value>The population variance.</value>
        public double Variance
        {
            get
            {
                return variance;
            }
            set
            {
                // Negative variances are rejected; zero is allowed.
                Verify.Value.IsNotLessThan(value, 0.0, "value");
                variance = value;
            }
        }

        /// <summary>
        /// Gets or sets the variance of the set of observations.
        /// </summary>
        /// <value>The sample variance.</value>
        public double SampleVariance
        {
            get
            {
                // Recomputed from the data on every call while a sample is attached.
                if (Sample != null)
                    return Stats.Variance(Sample);
                return sampleVariance;
            }
            set
            {
                // Summary values cannot be set while a sample is attached, because they are
                // derived from it.
                if (Sample != null)
                    throw CannotSetError("SampleVariance");
                Verify.Value.IsNotLessThan(value, 0.0, "value");
                sampleVariance = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the set of observations.
        /// </summary>
        /// <value>The sample size.</value>
        public int SampleSize
        {
            get
            {
                if (Sample != null)
                    return Sample.Length;
                return sampleSize;
            }
            set
            {
                if (Sample != null)
                    throw CannotSetError("SampleSize");
                // At least one observation is required.
                Verify.Value.IsNotLessThan(value, 1, "value");
                sampleSize = value;
            }
        }

    }
}
