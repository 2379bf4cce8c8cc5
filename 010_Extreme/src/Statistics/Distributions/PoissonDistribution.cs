using System;
using System.Diagnostics;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions
{
    /// <summary>
    /// Represents a Poisson distribution.
    /// </summary>
    /// <include file='Mathematics.xml' path='Mathematics/Statistics/Distributions/Distribution[@name="doc"]/*'/>
    /// 
    /// <list type="commandList">
    /// <listheader>To create a <b>Poisson</b> distribution:</listheader>
    /// <item>
    /// <description>To create from the center of the distribution: <b><see cref="PoissonDistribution"/></b>.</description>
    /// </item>
    /// <item>
    /// <description>To create from data: <b>Stats.<see cref="Stats.PoissonDistribution(Vector{double})"/></b>.</description>
    /// </item>
    /// <item>
    /// <description>To create by sampling: <b>Stats.<see cref="Stats.PoissonSample(int)"/></b>.</description>
    /// </item>
    /// </list>
    [Serializable]
    [DebuggerDisplay("Mean={Mean}")]
    public class PoissonDistribution : DiscreteDistribution
    {
        double mean;

        #region Constructors and destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PoissonDistribution"/> class.
        /// </summary>
        /// <param name="mean">The mean.</param>
        public PoissonDistribution(double mean)
        {
            // The mean is not checked here. A nonpositive value passes, but it later makes
            // Probability and the shape measures undefined.
            this.mean = mean;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PoissonDistribution"/> class.
        /// </summary>
        /// <param name="variable">The variable.</param>
        public PoissonDistribution(Vector<double> variable)
        {
            if (ReferenceEquals(variable, null))
                throw new ArgumentNullException("variable");

            // Using the sample mean as the Poisson mean is the maximum likelihood estimate.
            this.mean = Stats.Mean(variable);
        }
        #endregion

        #region Static methods

        private static int SamplePoisson(Random rand,double mean)
        {
            int m = 0;
            // Large means are reduced step by step. A gamma variate of shape k stands for the time
            // of the k-th event. If it overshoots the mean, the count below it is binomial.
            // Otherwise k events are accounted for and only the remaining mean is left.
            while (mean > 12)
            {  
               // The factor 0.875 takes about seven eighths of the mean per step. For example, a
               // mean of 20 gives k = 17.
               int k = (int)Math.Floor(0.875 * mean);
               double Gk = GammaDistribution.Sample(rand, k);
               if (Gk > mean)
               {
                  return (m + BinomialDistribution.Sample(rand, k - 1, mean / Gk));
               }
               mean -= Gk;
               m += k;
            }
            // The loop multiplies uniforms until the product drops below e to the power of minus
            // the mean, and the number of factors before that is the count. The cost grows with
            // the mean, which is why the reduction above keeps it at 12 or less.
            double SP_muInv = Math.Exp(-mean);
            for (double t = rand.NextDouble(); t >= SP_muInv; t *= rand.NextDouble()) m++;
            return m;
        }

        /// <summary>
        /// Obtains a random sample from a Poisson distribution.
        /// </summary>
        /// <param name="random">The source of the randomness.</param>
        /// <param name="mean">The mean value of the Poisson distribution.</param>
        /// <returns>
        /// The generated random sample.
        /// </returns>
        /// <remarks>
        /// Large means are reduced using gamma and binomial variates; the
        /// remainder is sampled by multiplying uniform variates.
        /// </remarks>
        public static int Sample(Random random, double mean)
        {
            if (random == null)
                throw new ArgumentNullException("random");

            if (mean <= 0)
                throw new ArgumentOutOfRangeException("mean");

            return SamplePoisson(random, mean);
        }
        #endregion

        /// <summary>
        /// Returns the probability of a given natural number.
        /// </summary>
        /// <param name="n">
        /// The natural number at which to compute the probability.
        /// </param>
        /// <returns>
        /// The probability of <paramref name="n"/>.
        /// </returns>
        public override double Probability(int n)
        {
            if (n < 0) return 0;
            // The probability is computed in log space, so large n or a large mean do not overflow
            // factorials or powers.
            return Math.Exp(n * Math.Log(mean) - Special.LogFactorial(n) - mean);
        }

        /// <summary>
        /// Computes the value of the distribution function.
        /// </summary>
        /// <param name="n">
        /// The natural number at which to evaluate the distribution function.
        /// </param>
        /// <returns>
        /// Value of the cumulative probability distribution function of the
        /// Poisson distribution at <paramref name="n"/>.
        /// </returns>    
        public override double DistributionFunction(int n)
        {
            if (n < 0) return 0;
            // The cumulative Poisson probability up to n equals the upper regularized gamma
            // function Q(n+1, mean).
            return Special.RegularizedGammaQ(n + 1, mean);
        }

        /// <summary>
        /// Obtains a random sample from the Poisson distribution.
        /// </summary>
        /// <param name="random">
        /// The source of the randomness.
        /// </param>
        /// <returns>
        /// The generated random sample.
        /// </returns>
        public override int Sample(Random random)
        {
            if (random == null)
                throw new ArgumentNullException("random");

            return SamplePoisson(random, mean);
        }

        #region Conversions and standard overrides

        /// <summary>
        /// Returns a string that represents this <see cref="PoissonDistribution"/>.
        /// </summary>
        /// <returns>
        /// A string representation of this <see cref="PoissonDistribution"/>.
        /// </returns>
        public override string ToString()
        {
            return string.Format("Poisson({0})", mean);
        }

        #endregion

        /// <summary>
        /// Gets the mean of probability distribution.
        /// </summary>
        /// <value>
        /// Mean value of the probability distribution.
        /// </value>
        public override double Mean => mean;

        /// <summary>
        /// Gets the variance of the probability distribution.
        /// </summary>
        /// <value>
        /// The variance of the probability distribution.
        /// </value>
        public override double Variance => mean;

        /// <summary>
        /// Gets the skewness of the probability distribution.
        /// </summary>
        /// <value>
        /// The skewness of the probability distribution.
        /// </value>
        public override double Skewness => 1 / Math.Sqrt(mean);

        /// <summary>
        /// Gets the kurtosis of the probability distribution.
        /// </summary>
        /// <value>
        /// The kurtosis of the probability distribution.
        /// </value>
        public override double Kurtosis => 1 / mean;
    }
}
