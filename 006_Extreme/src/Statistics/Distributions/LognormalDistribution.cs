namespace Extreme.Statistics.Distributions
{
    using System;
    using Mathematics;

    /// <summary>
    /// Continuous lognormal distribution. For details about this distribution, see
    /// <a href="http://en.wikipedia.org/wiki/Log-normal_distribution">Wikipedia - Log-normal distribution</a>.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Mean={Mean}, standard deviation={StandardDeviation}")]
    public class LognormalDistribution : ContinuousDistribution
    {
        double mean;
        double standardDeviation;
        /// <summary>
        /// A cached normal distribution of the logarithm, used for the inverse CDF and for
        /// sampling.
        /// </summary>
        NormalDistribution normal;

        #region Constructors

        /// <summary>
        /// Creates a lognormal distribution whose logarithm has the given mean and standard deviation.
        /// </summary>
        /// <param name="mean">The mean of the logarithm.</param>
        /// <param name="standardDeviation">The standard deviation of the logarithm. Must be positive.</param>
        public LognormalDistribution(double mean, double standardDeviation)
        {
            if (standardDeviation <= 0)
            {
                throw new ArgumentOutOfRangeException("standardDeviation");
            }

            this.mean = mean;
            this.standardDeviation = standardDeviation;
            normal = new NormalDistribution(mean, standardDeviation);
        }

        /// <summary>
        /// Creates a lognormal distribution estimated from the input variable.
        /// </summary>
        /// <param name="variable">The input variable.</param>
        public LognormalDistribution(Vector<double> variable)
        {
            CF.ValidateNotNull(variable, "variable");
            // Assumes all values are positive: a zero or negative value gives −∞ or NaN and spoils
            // the fit.
            variable = Vector.Log(variable);
            mean = variable.Mean();
            standardDeviation = variable.StandardDeviation();
            normal = new NormalDistribution(mean, standardDeviation);
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Draws a random sample from a lognormal distribution with the given parameters.
        /// </summary>
        /// <param name="random">Random number generator.</param>
        /// <param name="mean">The mean of the logarithm.</param>
        /// <param name="standardDeviation">The standard deviation of the logarithm. Must be positive.</param>
        /// <returns>Sample from the distribution.</returns>
        public static double Sample(System.Random random, double mean, double standardDeviation)
        {
            CF.ValidateNotNull(random, "random");

            if (standardDeviation <= 0)
            {
                throw new ArgumentOutOfRangeException("standardDeviation");
            }

            return Math.Exp(NormalDistribution.Sample(random, mean, standardDeviation));
        }

        #endregion

        /// <summary>
        /// Computes the probability density function.
        /// </summary>
        /// <param name="x">Location x, where pdf needs to be evaluated.</param>
        /// <returns>Probability density function evaluated at location x.</returns>
        public override double ProbabilityDensityFunction(double x)
        {
            if (x <= 0)
            {
                return 0;
            }

            return Math.Exp(-0.5 * Math.Pow((Math.Log(x) - mean) / standardDeviation, 2)) / (x * Constants.Sqrt2Pi * standardDeviation);
        }

        /// <summary>
        /// Computes the log probability density function.
        /// </summary>
        /// <param name="x">Location x, where pdf needs to be evaluated.</param>
        /// <returns>Log probability density function evaluated at location x.</returns>
        public override double LogProbabilityDensityFunction(double x)
        {
            if (x <= 0)
            {
                return Double.NegativeInfinity;
            }

            return -0.5 * Math.Pow((Math.Log(x) - mean) / standardDeviation, 2) - Math.Log(x * Constants.Sqrt2Pi * standardDeviation);
        }

        /// <summary>
        /// Computes the partial moment of the given order up to x.
        /// </summary>
        /// <param name="order">The order of the moment.</param>
        /// <param name="x">The upper bound.</param>
        /// <returns>The partial moment evaluated at x.</returns>
        public override double MomentFunction(int order, double x)
        {
            // The partial moment ∫₀ˣ tᵏ f(t) dt has a closed form through erfc; order 0 reduces to
            // the CDF.
            CF.ValidateMinimum(order, 0, "order");

            if (order == 0)
            {
                return DistributionFunction(x);
            }

            if (x <= 0)
            {
                return 0;
            }

            double variance = standardDeviation * standardDeviation;
            // As x → ∞, erfc → 2, giving the full moment exp(kμ + k²σ²/2).
            return 0.5 * Math.Exp(order * mean + 0.5 * (order * order * variance))
                * Special.Erfc((mean + order * variance - Math.Log(x)) / (Constants.Sqrt2 * standardDeviation));
        }

        /// <summary>
        /// Computes the distribution function.
        /// </summary>
        /// <param name="x">Location x, where f needs to be
        /// evaluated.</param>
        /// <returns>Distribution function evaluated at location x.</returns>
        public override double DistributionFunction(double x)
        {
            if (x <= 0)
            {
                return 0;
            }

            return 0.5 + 0.5 * Special.Erf((Math.Log(x) - mean) / standardDeviation / Constants.Sqrt2);
        }

        /// <summary>
        /// Computes the survivor function.
        /// </summary>
        /// <param name="x">Location x, where the function needs to be evaluated.</param>
        /// <returns>The probability that the variable exceeds x.</returns>
        public override double SurvivorDistributionFunction(double x)
        {
            if (x <= 0)
            {
                return 1;
            }

            // Computed directly, not as 1 − CDF, to keep precision in the upper tail.
            return 0.5 - 0.5 * Special.Erf((Math.Log(x) - mean) / standardDeviation / Constants.Sqrt2);
        }

        /// <summary>
        /// Computes the inverse of the cumulative distribution function (CDF) with the provided probability.
        /// </summary>
        /// <param name="probability">Probability for which to compute the inverse CDF.</param>
        /// <returns>The inverse of the CDF.</returns>
        public override double InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1)
            {
                throw new ArgumentOutOfRangeException("probability");
            }

            // The normal inverse handles 0 and 1; exp maps −∞ to 0 and ∞ to ∞.
            return Math.Exp(normal.InverseDistributionFunction(probability));
        }

        /// <summary>
        /// Draws a random sample from the distribution.
        /// </summary>
        /// <param name="random">Random number generator.</param>
        /// <returns>Sample from the distribution.</returns>
        public override double Sample(System.Random random)
        {
            CF.ValidateNotNull(random, "random");
            return Math.Exp(normal.Sample(random));
        }

        /// <summary>
        /// Provides a string representation of this distribution's parameters.
        /// </summary>
        /// <returns>The name of this distribution with its parameters.</returns>
        public override string ToString()
        {
            // The second parameter shown is the variance σ², not σ.
            return String.Format("LN({0},{1})", mean, Elementary.Pow(standardDeviation, 2));
        }

        #region Statistical Properties

        /// <summary>
        /// Gets the mean of the distribution.
        /// </summary>
        public override double Mean
        {
            get
            {
                return Math.Exp(mean + 0.5 * standardDeviation * standardDeviation);
            }
        }

        /// <summary>
        /// Gets the variance of the distribution.
        /// </summary>
        public override double Variance
        {
            get
            {
                double w = Math.Exp(standardDeviation * standardDeviation);
                return Math.Exp(2.0 * mean) * w * (w - 1.0);
            }
        }

        /// <summary>
        /// Gets the skewness of the distribution.
        /// </summary>
        public override double Skewness
        {
            get
            {
                double w = Math.Exp(standardDeviation * standardDeviation);
                return (2.0 + w) * Math.Sqrt(w - 1.0);
            }
        }

        /// <summary>
        /// Gets the kurtosis of the distribution.
        /// </summary>
        public override double Kurtosis
        {
            get
            {
                double w = Math.Exp(standardDeviation * standardDeviation);
                // Excess kurtosis, in the same form as the Johnson LogNormal case.
                return w * w * (3.0 + w * (2.0 + w)) - 6.0;
            }
        }

        /// <summary>
        /// Gets the valid range of the random variable.
        /// </summary>
        public override Interval Support
        {
            get
            {
                return new Interval(0, Double.PositiveInfinity);
            }
        }

        /// <summary>
        /// Gets the location parameter, the mean of the logarithm.
        /// </summary>
        public double LocationParameter
        {
            get { return mean; }
        }

        /// <summary>
        /// Gets the scale parameter, the standard deviation of the logarithm.
        /// </summary>
        public double ScaleParameter
        {
            get { return standardDeviation; }
        }

        #endregion
    }
}
