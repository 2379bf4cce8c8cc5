namespace Extreme.Statistics.Distributions
{
    using System;
    using Mathematics;

    /// <summary>
    /// The Log-Logistic distribution. For details about this distribution, see
    /// <a href="http://en.wikipedia.org/wiki/Log-logistic_distribution">Wikipedia - Log-logistic distribution</a>.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Location={LocationParameter}, scale = {ScaleParameter}, shape = {ShapeParameter}")]
    public class LogLogisticDistribution : ContinuousDistribution
    {
        double location;
        double scale;
        double shape;

        #region Constructors

        /// <summary>
        /// Constructs a Log-Logistic distribution with the given location, scale and shape parameters.
        /// </summary>
        /// <param name="location">The location parameter.</param>
        /// <param name="scale">The scale parameter.</param>
        /// <param name="shape">The shape parameter.</param>
        public LogLogisticDistribution(double location, double scale, double shape)
        {
            if (scale <= 0)
            {
                throw new ArgumentOutOfRangeException("scale");
            }

            if (shape <= 0)
            {
                throw new ArgumentOutOfRangeException("shape");
            }

            Initialize(location, scale, shape);
        }

        /// <summary>
        /// Constructs a Log-Logistic distribution with the given scale and shape parameters
        /// and location = 0.
        /// </summary>
        /// <param name="scale">The scale parameter.</param>
        /// <param name="shape">The shape parameter.</param>
        public LogLogisticDistribution(double scale, double shape)
        {
            if (scale <= 0)
            {
                throw new ArgumentOutOfRangeException("scale");
            }

            if (shape <= 0)
            {
                throw new ArgumentOutOfRangeException("shape");
            }

            Initialize(0, scale, shape);
        }

        void Initialize(double location, double scale, double shape)
        {
            this.location = location;
            this.scale = scale;
            this.shape = shape;
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Draws a random sample from the distribution.
        /// </summary>
        /// <param name="random">Random number generator.</param>
        /// <param name="scale">The scale parameter.</param>
        /// <param name="shape">The shape parameter.</param>
        /// <returns>Sample from the distribution.</returns>
        public static double Sample(System.Random random, double scale, double shape)
        {
            CF.ValidateNotNull(random, "random");

            if (scale <= 0)
            {
                throw new ArgumentOutOfRangeException("scale");
            }

            if (shape <= 0)
            {
                throw new ArgumentOutOfRangeException("shape");
            }

            // This inverts the CDF with location 0: u = 0.5 gives scale. NextDouble may return 0,
            // which gives 0.
            return scale * Math.Pow((1 / random.NextDouble()) - 1, -1 / shape);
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
            if (x <= location)
            {
                return 0;
            }

            return 1 / (1 + Math.Pow((x - location) / scale, -shape));
        }

        /// <summary>
        /// Computes the probability density function.
        /// </summary>
        /// <param name="x">Location x, where pdf needs to be evaluated.</param>
        /// <returns>Probability density function evaluated at location x.</returns>
        public override double ProbabilityDensityFunction(double x)
        {
            x = (x - location) / scale;
            if (x < 0)
            {
                return 0;
            }

            // At x = 0 the density limit depends on the shape: it is 1/scale at shape 1, ∞ below 1
            // and 0 above.
            if (x == 0)
            {
                if (shape == 1)
                {
                    return 1 / scale;
                }
                else if (shape < 1)
                {
                    return Double.PositiveInfinity;
                }
                else
                {
                    return 0;
                }
            }

            double pow = Math.Pow(x, shape);
            return (shape / scale) * pow / (x * Elementary.Pow(1 + pow, 2));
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
                // With location 0 the support starts at 0, not −∞, yet this returns −∞.
                return Double.NegativeInfinity;
            }

            if (probability == 1)
            {
                return Double.PositiveInfinity;
            }

            return location + scale * Math.Pow(probability / (1 - probability), 1 / shape);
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
        /// Gets the scale parameter s.
        /// </summary>
        public double ScaleParameter
        {
            get { return scale; }
        }

        /// <summary>
        /// Gets the shape parameter b.
        /// </summary>
        public double ShapeParameter
        {
            get { return shape; }
        }

        /// <summary>
        /// Gets the mean of the distribution.
        /// </summary>
        public override double Mean
        {
            get
            {
                if (shape <= 1)
                {
                    return Double.PositiveInfinity;
                }
                double c = Math.PI / shape;
                return location + scale * c / Math.Sin(c);
            }
        }

        /// <summary>
        /// Gets the variance of the distribution.
        /// </summary>
        public override double Variance
        {
            get
            {
                double c = Math.PI / shape;
                double c1 = 1 / Math.Sin(c);
                double c2 = 1 / Math.Sin(2 * c);

                return scale * scale * c * (2 * c2 - c * c1 * c1);
            }
        }

        /// <summary>
        /// Gets the skewness of the distribution.
        /// </summary>
        public override double Skewness
        {
            get
            {
                double c = Math.PI / shape;
                double c1 = 1 / Math.Sin(c);
                double c2 = 1 / Math.Sin(2 * c);
                double c3 = 1 / Math.Sin(3 * c);

                return ((2 * Math.PI * Math.PI * c1 * c1 * c1) - (6 * shape * Math.PI * c1 * c2) + (3 * shape * shape * c3))
                    / (Constants.SqrtPi * Math.Sqrt(Elementary.Pow((2 * shape * c2) - (Math.PI * c1 * c1), 3)));
            }
        }

        /// <summary>
        /// Gets the kurtosis of the distribution.
        /// </summary>
        public override double Kurtosis
        {
            get
            {
                double c = Math.PI / shape;
                double c1 = 1 / Math.Sin(c);
                double c2 = 1 / Math.Sin(2 * c);
                double c3 = 1 / Math.Sin(3 * c);
                double c4 = 1 / Math.Sin(4 * c);

                return ((-(3 * Math.PI * Math.PI) * Math.PI * c1 * c1 * c1 * c1) - (12 * shape * shape * Math.PI * c1 * c3)
                    + (4 * shape * shape * shape * c4) + (12 * Math.PI * Math.PI * shape * c1 * c1 * c2))
                    / (Math.PI * Elementary.Pow((Math.PI * c1 * c1) - (2 * shape * c2), 2)) - 3;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the distribution is symmetric about its mean.
        /// </summary>
        public override bool IsSymmetrical
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the valid range of the random variable.
        /// </summary>
        public override Interval Support
        {
            get
            {
                // The support ignores the location parameter.
                return new Interval(0, Double.PositiveInfinity);
            }
        }

        #endregion
    }
}
