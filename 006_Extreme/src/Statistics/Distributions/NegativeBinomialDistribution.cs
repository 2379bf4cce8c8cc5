using System;
using System.Diagnostics;
using Extreme.Mathematics;
using M = Extreme.Mathematics.Elementary;
using Extreme.Statistics.Distributions;
using Extreme.Mathematics.Numerics;

namespace Extreme.Statistics.Distributions
{
    using Random = System.Random;
    /// <summary>
    /// Represents a negative binomial distribution.
    /// </summary>
    /// <remarks>
    /// <para>The logarithmic series distribution is used to derive the negative
    /// binomial distribution, among others.</para>
    /// <para>The value that can be sampled is the number of failures before the
    /// nth success, where <strong>n</strong> is the number of trials.</para>
    /// </remarks>
    [Serializable]
    [DebuggerDisplay("Trials={NumberOfTrials}, probability of success={ProbabilityOfSuccess}")]
    public class NegativeBinomialDistribution : DiscreteDistribution
    {
        #region Private fields

        /// <summary>
        /// The required number of successes; the public constructor requires it to be positive.
        /// </summary>
        private int trials;
        private double p;

        #endregion
        #region Constructors

        /// <summary>
        /// Inializes a new instance of the <see cref="NegativeBinomialDistribution"/> class.
        /// </summary>
        /// <param name="numberOfTrials">The number of trials.</param>
        /// <param name="probabilityOfSuccess">The probability of a success in a trial.</param>
        public NegativeBinomialDistribution(
            int numberOfTrials,
            double probabilityOfSuccess)
        {
            // This check is stricter than Set, which accepts zero trials.
            if(numberOfTrials <= 0)
            {
                throw new ArgumentOutOfRangeException("numberOfTrials");
            }
            if(probabilityOfSuccess < 0.0 || probabilityOfSuccess > 1.0)
            {
                throw new ArgumentOutOfRangeException("probabilityOfSuccess");
            }
            this.Set(numberOfTrials, probabilityOfSuccess);
        }

        private void Set(int numberOfTrials, double probability)
        {
            if (numberOfTrials < 0)
            {
                throw new ArgumentOutOfRangeException("numberOfTrials");
            }
            if (probability < 0 || probability > 1)
            {
                throw new ArgumentOutOfRangeException("probability");
            }
            trials = numberOfTrials;
            p = probability;
        }

        #endregion
        #region Private static methods

        /// <summary>
        /// Gets a random sample from this negative binomial distribution.
        /// </summary>
        /// <param name="random">The uniform random number generator to use.</param>
        /// <param name="numberOfTrials">The number of trials.</param>
        /// <param name="probabilityOfSuccess">The probability of success.</param>
        /// <returns>A random variate.</returns>
        private static int GetSample(Random random,
            int numberOfTrials,
            double probabilityOfSuccess)
        {
            // With p = 1 every trial succeeds; GetSample returns trials here, matching
            // Probability, which puts all mass on n = trials.
            if (probabilityOfSuccess == 1.0)
                return numberOfTrials;
            // With one success the count is geometric, which is cheaper than the gamma–Poisson
            // mixture.
            if (numberOfTrials == 1)
                return GeometricDistribution.Sample(random, probabilityOfSuccess);
            double rv;
            // The count is drawn as a Poisson whose rate is gamma(trials, (1-p)/p); a zero rate is
            // redrawn before calling Poisson.
            do
            {
                rv = GammaDistribution.Sample(random,
                    numberOfTrials,
                    (1.0 - probabilityOfSuccess) / probabilityOfSuccess);
            }
            while (rv == 0.0);
            return PoissonDistribution.Sample(random, rv);
        }

        #endregion
        #region Public static methods

        /// <summary>
        /// Gets a random sample from a negative binomial distribution.
        /// </summary>
        /// <param name="random">The uniform random number generator to use.</param>
        /// <param name="numberOfTrials">The number of trials.</param>
        /// <param name="probabilityOfSuccess">The probability of success.</param>
        public static int Sample(
            Random random,
            int numberOfTrials,
            double probabilityOfSuccess)
        {
            if(random == null)
            {
                throw new ArgumentNullException("random");
            }

            if(numberOfTrials <= 0)
            {
                throw new ArgumentOutOfRangeException("numberOfTrials");
            }
            if(probabilityOfSuccess < 0.0 || probabilityOfSuccess > 1.0)
            {
                throw new ArgumentOutOfRangeException("probabilityOfSuccess");
            }

            NegativeBinomialDistribution dist
                = new NegativeBinomialDistribution(
                    numberOfTrials,
                    probabilityOfSuccess);

            return dist.Sample(random);
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Returns the probability of the n-th value.
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public override double Probability(int n)
        {
            if (n < 0) return 0.0;
            // This matches the p = 1 convention in GetSample, where all mass sits at n = trials.
            if (p == 1.0)
            {
                if (n == trials) return 1.0;
                return 0.0;
            }

            // P(n) = C(n+r-1, r-1) p^r (1-p)^n.
            int ppn=n+trials-1;
            // Beyond 100 the direct product can overflow or underflow, so logarithms are used
            // instead. For example, r = 2, p = 0.5, n = 1 gives 2 × 0.25 × 0.5 = 0.25.
            if(ppn <= 100)
            {
                return Special.Combinations(ppn, trials-1) * M.Pow(p, trials) * M.Pow(1.0 - p, n);
            }
            else
            {
                return Math.Exp(Special.LogCombinations(ppn, trials - 1) + (trials * Math.Log(p)) + (n * Math.Log(1.0 - p)));
            }
        }

        /// <summary>
        /// Returns the cumulative distribution function value for the n-th value.
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public override double DistributionFunction(int n)
        {
            // CDF = I_p(r, n+1), the regularized incomplete beta; no guard is applied for negative
            // n.
            return Special.RegularizedBeta(trials, n + 1.0, p);
        }

        /// <summary>
        /// Gets a random sample from this negative binomial distribution.
        /// </summary>
        /// <param name="random">The random number generator to use.</param>
        /// <returns>A random variate.</returns>
        public override int Sample(Random random)
        {
            Require.ReferenceArgumentNotNull(random, "random");
            return GetSample(random, trials, p);
        }

        /// <summary>
        /// Returns the text representation of this object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("NB({0},{1})", trials, p);
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Gets the probability of success in each trial.
        /// </summary>
        /// <value>A double-precision floating-point number.</value>
        public double ProbabilityOfSuccess
        {
            get { return p; }
        }

        /// <summary>
        /// Gets the number of trials represented by this distribution.
        /// </summary>
        /// <value>The number of trials represented by this distribution.</value>
        public int NumberOfTrials
        {
            get { return trials; }
        }

        /// <summary>
        /// Gets the mean value of the distribution.
        /// </summary>
        /// <value></value>
        public override double Mean
        {
            // Mean = r(1-p)/p, for example r = 3, p = 0.5 gives 3.
            get { return trials * (1.0 - p) / p; }
        }

        /// <summary>
        /// Gets the variance of the distribution.
        /// </summary>
        /// <value></value>
        public override double Variance
        {
            // Variance = r(1-p)/p², for example r = 3, p = 0.5 gives 6.
            get { return trials * (1.0 - p) / (p * p); }
        }

        /// <summary>
        /// Gets the skewness of the distribution.
        /// </summary>
        /// <value></value>
        public override double Skewness
        {
            get
            {
                return (2.0 - p) / Math.Sqrt(trials * (1.0 - p));
            }
        }

        /// <summary>
        /// Gets the kurtosis of the distribution.
        /// </summary>
        /// <value></value>
        public override double Kurtosis
        {
            get
            {
                // This is the excess kurtosis, 6/r + p²/(r(1-p)).
                return (6.0 - p * (6.0 - p)) / (trials * (1.0 - p));
            }
        }

        #endregion
    }
}
