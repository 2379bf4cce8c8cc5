namespace Extreme.Statistics.Distributions
{
    using System;
    using Mathematics;

    /// <summary>
    /// Continuous Laplace distribution.
    /// WikiPedia - <a href="http://en.wikipedia.org/wiki/Laplace_distribution">Laplace distribution</a>.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Location={LocationParameter}, scale = {ScaleParameter}")]
    public class LaplaceDistribution : ContinuousDistribution
    {
        /// <summary>
        /// Scale is checked positive by the constructor and by the static Sample, but not by the
        /// fitting constructor.
        /// </summary>
        double location;

        double scale;

        #region Constructors

        /// <summary>
        /// Creates a new Laplace distribution with the specified parameters.
        /// </summary>
        /// <param name="location">The location parameter.</param>
        /// <param name="scale">The scale parameter. Must be positive.</param>
        public LaplaceDistribution(double location, double scale)
        {
            if (scale <= 0.0)
            {
                throw new ArgumentOutOfRangeException("scale");
            }

            Initialize(location, scale);
        }

        /// <summary>
        /// Initializes an instance of the Laplace distribution
        /// using maximum likelihood.
        /// </summary>
        /// <param name="variable">The input variable.</param>
        public LaplaceDistribution(Vector<double> variable) :
            this(variable, EstimationMethod.MaximumLikelihood)
        {
        }

        /// <summary>
        /// Initializes an instance of the Laplace distribution
        /// using either matching moments or maximum likelihood.
        /// </summary>
        /// <param name="variable">The input variable.</param>
        /// <param name="method">The estimation method.</param>
        public LaplaceDistribution(Vector<double> variable, EstimationMethod method)
        {
            CF.ValidateNotNull(variable, "variable");

            switch (method)
            {
                case EstimationMethod.Default:
                case EstimationMethod.MaximumLikelihood:
                    // The median and the mean absolute deviation around it are the maximum
                    // likelihood estimates for the Laplace distribution.
                    Initialize(variable.Median(),
                        (variable - variable.Median()).AbsInPlace().Mean());
                    return;
                case EstimationMethod.MatchingMoments:
                    Initialize(variable.Mean(),
                        Constants.Sqrt1Over2 * variable.StandardDeviation());
                    return;
                default:
                    throw new ArgumentOutOfRangeException("method");
            }
        }

        /// <summary>
        /// Initializes the distribution with the specified parameters.
        /// </summary>
        /// <param name="location">The location parameter.</param>
        /// <param name="scale">The scale parameter. Must be positive.</param>
        private void Initialize(double location, double scale)
        {
            this.scale = scale;
            this.location = location;
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Sample a laplace distributed random variable given the location (also referred to as mu) and scale (also referred to as b) parameters.
        /// </summary>
        /// <param name="random">The instance of the Random Number generator.</param>
        /// <param name="location">The location parameter.</param>
        /// <param name="scale">The scale parameter. Must be positive.</param>
        /// <returns>a sample from the distribution.</returns>
        public static double Sample(System.Random random, double location, double scale)
        {
            CF.ValidateNotNull(random, "random");

            if (scale <= 0.0)
            {
                throw new ArgumentOutOfRangeException("scale");
            }

            double u;
            do
            {
                // Maps to (−1, 1); u = 0 is rejected because log(0) is −∞.
                u = 2.0 * random.NextDouble() - 1.0;
            }
            while (u == 0.0);

            // The sign of u picks the side and |u| is uniform, so −log|u| is exponential. For
            // example u = −0.5 gives location − 0.693·scale.
            if (u < 0)
            {
                return location + scale * Math.Log(-u);
            }
            else
            {
                return location - scale * Math.Log(u);
            }
        }

        #endregion

        /// <summary>
        /// Computes the distribution function.
        /// </summary>
        /// <param name="x">Location x, where f needs to be
        /// evaluated.</param>
        /// <returns>Distribution function evaluated at location x.</returns>
        public override double DistributionFunction(double x)
        {
            x -= location;
            // Split at the location so that each branch exponentiates a non-positive argument and
            // never overflows.
            if (x <= 0.0)
            {
                return Math.Exp(x / scale) / 2.0;
            }
            else
            {
                return 1.0 - Math.Exp(-x / scale) / 2.0;
            }
        }

        /// <summary>
        /// Computes the probability density function.
        /// </summary>
        /// <param name="x">Location x, where pdf needs to be evaluated.</param>
        /// <returns>Probability density function evaluated at location x.</returns>
        public override double ProbabilityDensityFunction(double x)
        {
            x -= location;
            // Math.Abs(scale) has no effect here, because scale is always positive once validated.
            return Math.Exp(-Math.Abs(x / scale)) / (2.0 * Math.Abs(scale));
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

            if (probability == 0)
            {
                return Double.NegativeInfinity;
            }

            if (probability == 1)
            {
                return Double.PositiveInfinity;
            }

            // Inverts each branch of the CDF: p = 0.25 gives location + scale·log(0.5).
            if (probability < 0.5)
            {
                return location + scale * Math.Log(2.0 * probability);
            }
            else
            {
                return location - scale * Math.Log(2.0 * (1.0 - probability));
            }
        }

        /// <summary>
        /// Draws a random sample from the distribution.
        /// </summary>
        /// <param name="random">Random number generator.</param>
        /// <returns>Sample from the distribution.</returns>
        public override double Sample(System.Random random)
        {
            return Sample(random, location, scale);
        }

        #region Statistical Properties

        /// <summary>
        /// Gets the location parameter mu.
        /// </summary>
        public double LocationParameter
        {
            get { return location; }
        }

        /// <summary>
        /// Gets the scale parameter b.
        /// </summary>
        public double ScaleParameter
        {
            get { return scale; }
        }

        /// <summary>
        /// Gets the mean of the distribution.
        /// </summary>
        public override double Mean
        {
            get { return location; }
        }

        /// <summary>
        /// Gets the variance of the distribution.
        /// </summary>
        public override double Variance
        {
            get { return 2.0 * scale * scale; }
        }

        /// <summary>
        /// Gets the skewness of the distribution.
        /// </summary>
        public override double Skewness
        {
            get { return 0.0; }
        }

        /// <summary>
        /// Gets the kurtosis of the distribution.
        /// </summary>
        public override double Kurtosis
        {
            // Excess kurtosis; the plain kurtosis would be 6.
            get { return 3.0; }
        }

        /// <summary>
        /// Gets a value indicating whether the distribution is symmetric about its mean.
        /// </summary>
        public override bool IsSymmetrical
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
}
