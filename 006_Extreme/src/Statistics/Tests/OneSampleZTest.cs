using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using Extreme.Numerics;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Represents the one sample z-test.
    /// </summary>
    public sealed class OneSampleZTest : OneSampleTest
    {
        /// <summary>
        /// NaN means no sample mean was given; the statistic calculation throws while it stays NaN
        /// and no sample is attached.
        /// </summary>
        double sampleMean = double.NaN;
        /// <summary>
        /// Defaults to the standard normal scale, σ = 1.
        /// </summary>
        double populationStandardDeviation = 1;

        int sampleSize;
        double populationMean;

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleZTest"/> class
        /// with the specified summary statistics of the sample data.
        /// </summary>
        /// <param name="sampleMean">The mean of the sample data.</param>
        /// <param name="sampleSize">The size of the sample data.</param>
        /// <param name="populationMean">The mean of the population.</param>
        /// <param name="populationStandardDeviation">The standard deviation of the population.</param>
        public OneSampleZTest(double sampleMean, int sampleSize, double populationMean, double populationStandardDeviation)
            : this(sampleMean, sampleSize, populationMean, populationStandardDeviation, HypothesisType.TwoTailed)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleZTest"/> class
        /// with the specified summary statistics of the sample data.
        /// </summary>
        /// <param name="sampleMean">The mean of the sample data.</param>
        /// <param name="sampleSize">The size of the sample data.</param>
        /// <param name="populationMean">The mean of the population.</param>
        /// <param name="populationStandardDeviation">The standard deviation of the population.</param>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        public OneSampleZTest(double sampleMean, int sampleSize,
            double populationMean, double populationStandardDeviation, HypothesisType hypothesisType)
            : base(null, hypothesisType, 0.05, null)
        {
            this.populationMean = populationMean;
            this.populationStandardDeviation = populationStandardDeviation;
            this.sampleMean = sampleMean;
            this.sampleSize = sampleSize;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleZTest"/> class
        /// </summary>
        public OneSampleZTest()
            : base(HypothesisType.TwoTailed)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleZTest"/> class
        /// with the specified sample data, the population mean, and the population
        /// standard deviation.
        /// </summary>
        /// <param name="data">The time series of the sample data.</param>
        /// <param name="populationMean">The expected mean of the entire population.</param>
        /// <param name="populationStandardDeviation">The standard deviation of the population.</param>
        public OneSampleZTest(Vector<double> data, double populationMean, double populationStandardDeviation)
            : this(data, populationMean, populationStandardDeviation, HypothesisType.TwoTailed)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleZTest"/> class
        /// with the specified sample data, the population mean, and the population
        /// standard deviation.
        /// </summary>
        /// <param name="data">The time series of the sample data.</param>
        /// <param name="populationMean">The expected mean of the entire population.</param>
        /// <param name="populationStandardDeviation">The standard deviation of the population.</param>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        public OneSampleZTest(Vector<double> data, double populationMean, double populationStandardDeviation, HypothesisType hypothesisType)
            : base(data, hypothesisType, 0.05, null)
        {
            this.populationMean = populationMean;
            this.populationStandardDeviation = populationStandardDeviation;
        }

        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        /// <value>The name of the test.</value>
        public override string Name
        {
            get
            {
                return "One sample z test";
            }
        }

        /// <summary>
        /// Computes the confidence interval for the population parameter from the sampling results
        /// at the specified confidence level.
        /// </summary>
        /// <param name="confidenceLevel">The confidence level.</param>
        /// <returns>The confidence interval.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <paramref name="confidenceLevel"/> is outside the range [0, 1].
        /// </exception>
        public override Interval GetConfidenceInterval(double confidenceLevel)
        {
            if (confidenceLevel < 0 || confidenceLevel > 1)
                throw new ArgumentOutOfRangeException("confidenceLevel");

            // The known σ, not the sample standard deviation, sets the interval width: σ/√n around
            // the mean.
            if (Sample == null)
                return NormalDistribution.GetConfidenceInterval(sampleMean,
                    populationStandardDeviation / Math.Sqrt(sampleSize), confidenceLevel);
            else
                return NormalDistribution.GetConfidenceInterval(Stats.Mean(Sample),
                    populationStandardDeviation / Math.Sqrt(Sample.Length), confidenceLevel);

        }

        /// <summary>
        /// Performs the statistical test.
        /// </summary>
        protected override double CalculateStatistic()
        {
            if (Sample == null)
            {
                // Without data, a supplied sample mean and a positive size are both required.
                if (Elementary.IsNaN(sampleMean))
                    throw SampleIsNullError();
                if (sampleSize <= 0)
                    throw CannotPerformTestError();
            }
            else
            {
                sampleSize = Sample.Length;
                sampleMean = Stats.Mean(Sample);
            }

            // The statistic follows the standard normal distribution because σ is treated as
            // known.
            Distribution = NormalDistribution.Standard;

            // Example: x̄ = 10.3, μ0 = 10, σ = 1.2 and n = 36 give z = 0.3 / 0.2 = 1.5.
            return (sampleMean - populationMean) / (populationStandardDeviation / Math.Sqrt(sampleSize));
        }

        /// <summary>
        /// Gets or sets the mean of the sample population, μ0.
        /// </summary>
        /// <value>The population mean.</value>
        public double PopulationMean
        {
            get
            {
                return populationMean;
            }
            set
            {
                InvalidateResults();
                populationMean = value;
            }
        }

        /// <summary>
        /// Gets or sets the standard deviation of the sample population, σ.
        /// </summary>
        /// <value>The population standard deviation.</value>
        public double PopulationStandardDeviation
        {
            get
            {
                return populationStandardDeviation;
            }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                InvalidateResults();
                populationStandardDeviation = value;
            }
        }

        /// <summary>
        /// Gets or sets the mean of the sample.
        /// </summary>
        /// <value>The sample mean.</value>
        public double SampleMean
        {
            get
            {
                if (Sample != null)
                    return Stats.Mean(Sample);
                return sampleMean;
            }
            set
            {
                if (Sample != null)
                    throw CannotSetError("SampleMean");
                InvalidateResults();
                sampleMean = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the sample set.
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
                if (value < 1)
                    throw new ArgumentOutOfRangeException("value");
                InvalidateResults();
                sampleSize = value;
            }
        }

    }
}
