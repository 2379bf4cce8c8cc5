using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Numerics;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Represents the one-sample Student's t-test.
    /// </summary>
    public sealed class OneSampleTTest : OneSampleTest
    {
        /// <summary>
        /// NaN marks that no sample mean was supplied.
        /// </summary>
        double sampleMean = double.NaN;
        double sampleStandardDeviation = double.NaN;

        int sampleSize;
        double mean;

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleTTest"/> class.
        /// </summary>
        public OneSampleTTest()
            : base(HypothesisType.TwoTailed)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleTTest"/> class
        /// with the specified summary statistics of the sample data.
        /// </summary>
        /// <param name="sampleMean">The mean of the sample data.</param>
        /// <param name="sampleStandardDeviation">The standard deviation of the sample data.</param>
        /// <param name="sampleSize">The size of the sample data.</param>
        /// <param name="mean">The known value of the population mean mu.</param>
        public OneSampleTTest(double sampleMean, double sampleStandardDeviation, int sampleSize, double mean)
            : this(sampleMean, sampleStandardDeviation, sampleSize, mean, HypothesisType.TwoTailed)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleTTest"/> class
        /// with the specified summary statistics of the sample data.
        /// </summary>
        /// <param name="sampleMean">The mean of the sample data.</param>
        /// <param name="sampleStandardDeviation">The standard deviation of the sample data.</param>
        /// <param name="sampleSize">The size of the sample data.</param>
        /// <param name="mean">The known value of the population mean mu.</param>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        public OneSampleTTest(double sampleMean, double sampleStandardDeviation,
            int sampleSize, double mean, HypothesisType hypothesisType)
            : base(null, hypothesisType, 0.05, null)
        {
            // The null sample passed to the base class makes every computation use these summary
            // values.
            this.sampleMean = sampleMean;
            this.sampleSize = sampleSize;
            this.sampleStandardDeviation = sampleStandardDeviation;
            this.mean = mean;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleTTest"/> class
        /// with the specified sample data set.
        /// </summary>
        /// <param name="data">The time series of the sample data.</param>
        /// <param name="mean">The known value of the population mean mu.</param>
        public OneSampleTTest(Vector<double> data, double mean)
            : this(data, mean, HypothesisType.TwoTailed)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleTTest"/> class
        /// with the specified sample data set and type of hypothesis.
        /// </summary>
        /// <param name="data">The time series of the sample data.</param>
        /// <param name="mean">The known value of the population mean mu.</param>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        public OneSampleTTest(Vector<double> data, double mean, HypothesisType hypothesisType)
            : base(data, hypothesisType, 0.05, null)
        {
            this.mean = mean;
        }


        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        /// <value>The name of the test.</value>
        public override string Name
        {
            get
            {
                return "One sample t test";
            }
        }

        /// <summary>
        /// Computes the confidence interval for the population parameter from
        /// the sampling results at the specified confidence level.
        /// </summary>
        /// <param name="confidenceLevel">The confidence level.</param>
        /// <returns>The confidence interval of the population mean.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <paramref name="confidenceLevel"/> is outside the range [0, 1].
        /// </exception>
        public override Interval GetConfidenceInterval(double confidenceLevel)
        {
            if (confidenceLevel < 0 || confidenceLevel > 1)
                throw new ArgumentOutOfRangeException("confidenceLevel");

            // The standard error s/√n feeds a Student t interval with n - 1 degrees of freedom.
            if (Sample == null)
                return StudentTDistribution.GetConfidenceInterval(sampleMean,
                    sampleStandardDeviation / Math.Sqrt(sampleSize), confidenceLevel, sampleSize - 1);
            else
                return StudentTDistribution.GetConfidenceInterval(Stats.Mean(Sample),
                    Stats.StandardDeviation(Sample) / Math.Sqrt(Sample.Length), confidenceLevel, Sample.Length - 1);
        }

        /// <summary>
        /// Performs the statistical test, and calculates the test statistic.
        /// </summary>
        /// <returns>The calculated test statistic.</returns>
        protected override double CalculateStatistic()
        {
            // Observed data takes precedence; the summary fields are overwritten with values
            // computed from it.
            if (Sample != null)
            {
                sampleSize = Sample.Count;
                sampleMean = Stats.Mean(Sample);
                sampleStandardDeviation = Stats.StandardDeviation(Sample);
            }

            // Needs n ≥ 2 for a positive number of degrees of freedom.
            Distribution = new StudentTDistribution(sampleSize - 1);
            
            // Example: x̄ = 5.5, μ0 = 5, s = 1 and n = 16 give t = 0.5 / 0.25 = 2 with 15 degrees
            // of freedom.
            return (sampleMean - mean) / (sampleStandardDeviation / Math.Sqrt(sampleSize));
        }

        /// <summary>
        /// Gets or sets the mean of the sample population, M0.
        /// </summary>
        /// <value>The population mean.</value>
        public double Mean
        {
            get
            {
                return mean;
            }
            set
            {
                // Cached results are invalidated because the hypothesized mean enters the
                // statistic.
                InvalidateResults();
                mean = value;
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
        /// Gets or sets the standard deviation of the sample.
        /// </summary>
        /// <value>The sample standard deviation.</value>
        public double SampleStandardDeviation
        {
            get
            {
                if (Sample != null)
                    return Stats.StandardDeviation(Sample);
                return sampleStandardDeviation;
            }
            set
            {
                if (Sample != null)
                    throw CannotSetError("SampleStandardDeviation");
                // A negative standard deviation is rejected; zero is accepted.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                InvalidateResults();
                sampleStandardDeviation = value;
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
