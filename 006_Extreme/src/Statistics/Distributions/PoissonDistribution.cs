using System;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions
{
    using Random = System.Random;
    /// <summary>
    /// Represents a Poisson distribution.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The <b>PoissonDistribution</b> class represents discrete random events if the
    /// events appear at a constant mean rate and are independent of the time since
    /// the last event.
    /// </para>
    /// <para>
    /// This class implements algorithms for the probability mass function &#966;,
    /// the cumulative probability distribution function <i>F</i>, the mean <i>μ</i>,
    /// the variance <i>σ</i><sup>2</sup>, the skewness <i>γ<sub>3</sub></i> and
    /// the kurtosis <i>γ<sub>4</sub></i>.
    /// </para>
    /// <img src="images/Diagrams/Poisson_TMI.png" alt="P(n) = mean^n*exp(-mean)/n!" />
    /// </remarks>
    /// <example>
    /// <para>
    /// The following example defines a Poisson distribution with a mean
    /// of 2. The probability of observing different numbers of events is displayed:
    /// </para>
    /// <code language="CS" source="Numerics/Numerics_Statistics/Distributions/PoissonDistributionExamples.cs" />
    /// <para>Output:</para>
    /// <code language="RES" source="Numerics/Numerics_Statistics/Distributions/PoissonDistributionExamples.cs" />
    /// <behaviors SelectionRange="9, 1" />
    /// </example>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Mean={Mean}")]
    public class PoissonDistribution : DiscreteDistribution
    {
        private double mean;

        /// <summary>
        /// Initializes a new instance of the <see cref="PoissonDistribution"/> class.
        /// </summary>
        /// <param name="mean">The mean of the Poisson distribution.</param>
        public PoissonDistribution(double mean)
        {
            // The mean is not validated here. Mean, Variance, Probability and sampling all assume
            // it is positive.
            this.mean = mean;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PoissonDistribution"/> class,
        /// setting the mean to the mean of a given data set.
        /// </summary>
        /// <param name="variable">A variable containing the sample whose mean to use.</param>
        public PoissonDistribution(Vector<double> variable)
        {
            #region Preconditions
            CF.O(variable, nameof(variable));

            #endregion // Preconditions

            // The sample mean is the maximum-likelihood estimate of the Poisson mean.
            this.mean = Stats.Mean(variable);
        }
        
        #region Sampling

        private static int SampleCore(Random random, double mean)
        {
            int length = 0;

            // For large means, a Gamma variate of integer order is the arrival time of the
            // order-th event in a unit-rate process. This lets whole blocks of events be counted
            // without multiplying one uniform per event.
            while (mean > 12)
            {
                // The order is taken a little below the mean (0.875·mean), so the arrival time
                // usually falls short of the mean and a block is consumed. Example: mean 20 gives
                // order 17.
                int order = (int)Math.Floor(mean * 0.875);
                double gamma = GammaDistribution.Sample(random, order);
                // If the order-th arrival lies beyond the mean, the count is the number of the
                // order-1 earlier arrivals that fall before the mean. Given the order-th arrival
                // time, each of those is uniform on [0, gamma], so the count is binomial with
                // success probability mean/gamma.
                if (gamma > mean)
                {
                    return length + BinomialDistribution.Sample(random, order - 1, (mean / gamma));
                }
                // Otherwise all order events happened. The process restarts at that time with the
                // remaining mean.
                length += order;
                mean -= gamma;
            }
            
            // For small means, events are counted by multiplying uniforms until the product drops
            // below e^-mean. Example: mean 2 gives a limit of about 0.135.
            double limit = Math.Exp(-mean);
            double product = random.NextDouble();
            
            while (product >= limit)
            {
                length++;
                product = product * random.NextDouble();
            }
            
            return length;

        }

        /// <summary>
        /// Generates a sample from a Poisson distribution.
        /// </summary>
        /// <param name="random">The random number generator to use to draw the sample.</param>
        /// <param name="mean">The mean of the Poisson distribution from which to sample.</param>
        /// <returns>
        /// The generated sample.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="random"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="mean"/> is zero or negative.
        /// </exception>
        /// <example>
        /// <para>
        /// The following code generates a sample of 1000 random numbers from a Poisson distribution with a mean of 2. Then, for each of the
        /// observed values, the code computes the frequency of its observation within the sample.
        /// </para>
        /// <code language="C#" source="Distributions/ContinuousDistributionExamples.cs" region="Sampling" />
        /// <code language="C#" source="Distributions/ContinuousDistributionExamples.cs" region="Frequencies" />
        /// <code language="VB" source="Distributions/ContinuousDistributionExamples.vb" region="Sampling" />
        /// <code language="VB" source="Distributions/ContinuousDistributionExamples.vb" region="Frequencies" />
        /// <code language="C++/CLI" source="Distributions/ContinuousDistributionExamples.cpp" region="Sampling" />
        /// <code language="C++/CLI" source="Distributions/ContinuousDistributionExamples.cpp" region="Frequencies" />
        /// <code language="F#" source="Extreme.Statistics.Examples.FSharp/Distributions/ContinuousDistributionExamples.fs" region="Sampling" />
        /// <code language="F#" source="Extreme.Statistics.Examples.FSharp/Distributions/ContinuousDistributionExamples.fs" region="Frequencies" />
        /// <behaviors SelectionRange="9, 1" />
        /// </example>
        public static int Sample(Random random, double mean)
        {
            #region Preconditions

            CF.O(random, nameof(random));

            // Zero is rejected as well as negative values. With mean 0 every draw would be 0, and
            // Math.Log(mean) in Probability would be -infinity.
            if (mean <= 0)
                throw new ArgumentOutOfRangeException(nameof(mean));

            #endregion // Preconditions

            return SampleCore(random, mean);
        }

        /// <summary>
        /// Returns the probability that exactly <paramref name="n"/> events occur.
        /// </summary>
        /// <param name="n">The number of events.</param>
        /// <returns>The probability of observing exactly <paramref name="n"/> events.</returns>
        public override double Probability(int n)
        {
            // Negative counts are impossible, so they get probability 0 instead of failing.
            if (n < 0)
                return 0;

            // The probability mean^n·e^-mean/n! is evaluated in log space, so large n or a large
            // mean does not overflow the power or the factorial.
            return Math.Exp(n * Math.Log(mean) - Special.LogFactorial(n) - mean);
        }

        /// <summary>
        /// Returns the value of the distribution functions corresponding to the given number of events.
        /// </summary>
        /// <param name="n">The number of events.</param>
        /// <returns>The probability that the number of events is less than or equal to <paramref name="n"/>.</returns>
        public override double DistributionFunction(int n)
        {
            if (n < 0)
                return 0;

            // P(N ≤ n) equals the upper regularized gamma function Q(n+1, mean).
            return Special.RegularizedGammaQ(n + 1, mean);
        }

        /// <summary>
        /// Gets a Poisson-distributed random number.
        /// </summary>
        /// <param name="random">
        /// The random number generator to use to generate the random number.
        /// </param>
        /// <returns>
        /// A Poisson-distributed random number.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="random"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// <para>
        /// The following code generates a sample of 1000 random numbers from a Poisson distribution with a mean of 2.
        /// Then, for each of the observed values, the code computes the frequency of its observation within the sample. The
        /// mean and variance of the generated numbers are compared to the mean and variance of the distribution.
        /// </para>
        /// <code language="C#" source="Distributions/DiscreteDistributionExamples.cs" region="Sampling" />
        /// <code language="C#" source="Distributions/DiscreteDistributionExamples.cs" region="Mean and Variance" />
        /// <code language="VB" source="Distributions/DiscreteDistributionExamples.vb" region="Sampling" />
        /// <code language="VB" source="Distributions/DiscreteDistributionExamples.vb" region="Mean and Variance" />
        /// <behaviors SelectionRange="9, 1" />
        /// </example>
        public override int Sample(Random random)
        {
            #region Preconditions

            CF.O(random, nameof(random));

            #endregion // Preconditions

            return SampleCore(random, mean);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets <see cref="Mean"/>, the mean of the distribution.
        /// </summary>
        /// <value>
        /// The mean of the distribution.
        /// </value>
        public override double Mean
        {
            get { return mean; }
        }

        /// <summary>
        /// Gets <see cref="Variance"/>, the variance of the distribution.
        /// </summary>
        /// <value>
        /// The variance of the distribution.
        /// </value>
        public override double Variance
        {
            // For a Poisson distribution the variance equals the mean.
            get { return mean; }
        }

        /// <summary>
        /// Gets <see cref="Skewness"/>, the skewness of the distribution.
        /// </summary>
        /// <value>
        /// The skewness of the distribution.
        /// </value>
        public override double Skewness
        {
            get { return 1 / Math.Sqrt(mean); }
        }

        /// <summary>
        /// Gets <see cref="Kurtosis"/>, the kurtosis of the distribution.
        /// </summary>
        /// <value>
        /// The kurtosis of the distribution.
        /// </value>
        public override double Kurtosis
        {
            // This is excess kurtosis, which is 1/mean for a Poisson distribution.
            get { return 1 / mean; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current
        /// <see cref="PoissonDistribution"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current
        /// <see cref="PoissonDistribution"/>.
        /// </returns>
        public override string ToString()
        {
            return string.Format("Poisson({0})", mean);
        }

        #endregion // Overrides
    }
}
