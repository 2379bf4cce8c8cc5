using System;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions
{
    using Random = System.Random;
    /// <summary>
    /// Represents a Bernoulli random variable, which is one of two values, namely 1 and 0.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Probability of success={ProbabilityOfSuccess}")]
    public class BernoulliDistribution : DiscreteDistribution
    {
        #region Fields

        private double p;

        #endregion

        #region Contructors
        /// <summary>
        /// Constructs a Bernoulli distribution with the specified parameters.
        /// </summary>
        /// <remarks>
        /// The probability <b>p</b> must be a number between 0 and 1, inclusive.
        /// </remarks>
        /// <param name="probability">The probability of the random variable attaining 
        /// the value 1.</param>
        public BernoulliDistribution(double probability)
        {
            // Both ends are allowed, which gives degenerate distributions that always return 0 or
            // always return 1.
            if (probability < 0 || probability > 1)
                throw new ArgumentOutOfRangeException("probability");
            this.p = probability;
        }

        #endregion

        #region Static Functions
        /// <summary>
        /// Returns a sample from the specified Bernoulli Distribution.
        /// </summary>
        /// <param name="random">Random number generator to use.</param>
        /// <param name="probability">The probability of 1.</param>
        /// <returns>An integral random number following the Bernoulli distribution.</returns>
        public static int Sample(Random random, double probability)
        {
            Check.NotNull(random, "random");
            if (probability < 0 || probability > 1)
                throw new ArgumentOutOfRangeException("probability");
            // Constructing an instance reuses the instance Sample, which checks the argument and
            // draws the value.
            var d = new BernoulliDistribution(probability);
            return d.Sample(random);
        }
        #endregion

        #region Methods
        /// <summary>
        /// The probability of 0 or 1.
        /// </summary>
        public override double Probability(int n)
        {
            // Any value other than 0 or 1 has probability 0.
            if (n == 0) return 1 - p;
            if (n == 1) return p;
            else return 0;
        }

        public override int InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1)
                throw new ArgumentOutOfRangeException("probability");
            // Returns the smallest n with F(n) >= probability. A probability exactly equal to 1-p
            // maps to 0.
            if (probability <= (1 - p))
                return 0;
            return 1;
        }

        /// <summary>
        /// The Bernoulli distribution function takes the value of one less the probability of success
        /// for n=0, and 1 for n=1.
        /// </summary>
        public override double DistributionFunction(int n)
        {
            // This is a step function: 0 below 0, 1-p on [0,1), and 1 from 1 on.
            if (n < 0) return 0;
            if (n == 0) return 1 - p;
            return 1;
        }

        /// <summary>
        /// Returns a new random sample from the distribution.
        /// </summary>
        public override int Sample(Random random)
        {
            Check.NotNull(random, "random");
            // A uniform draw falls at or below p with probability p.
            if (random.NextDouble() <= p)
                return 1;
            return 0;
        }

        /// <summary>
        /// Converts the value of this instance to its equivalent
        /// string representation.
        /// </summary>
        /// <returns>The string representation of the value of this 
        /// instance.</returns>
        public override string ToString()
        {
            return String.Format("Bern({0})", p);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Returns the probability of success, which is the value 1.
        /// </summary>
        public double ProbabilityOfSuccess
        {
            get
            {
                return p;
            }
        }

        /// <summary>
        /// Gets the mean value of the distribution, that is, p.
        /// </summary>
        public override double Mean
        {
            get
            {
                return p;
            }
        }

        /// <summary>
        /// Gets the variance of the distribution, that is, p(1-p).
        /// </summary>
        public override double Variance
        {
            get
            {
                return p * (1 - p);
            }
        }

        /// <summary>
        /// Returns the skewness of the distribution.
        /// </summary>
        public override double Skewness
        {
            get
            {
                // The denominator is 0 when p is 0 or 1, so the result there is infinite or NaN
                // under floating-point rules.
                return (1 - 2 * p) / Math.Sqrt(p * (1 - p));
            }
        }

        /// <summary>
        /// Returns the kurtosis of the distribution.
        /// </summary>
        public override double Kurtosis
        {
            get
            {
                // This is excess kurtosis, so a normal distribution would give 0. For example, p =
                // 0.5 gives 2 + 2 - 6 = -2.
                return (1.0 / (1.0 - p)) + (1.0 / p) - 6;
            }
        }
        #endregion
    }
}
