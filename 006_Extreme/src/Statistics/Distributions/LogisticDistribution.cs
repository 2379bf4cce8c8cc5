namespace Extreme.Statistics.Distributions
{
    using System;
    using Mathematics;
    using Mathematics.Optimization;

    /// <summary>
    /// <para>Continuous Logistic distribution. For details about this
    /// distribution, see
    /// <a href="http://en.wikipedia.org/wiki/Logistic_distribution">Wikipedia - Logistic distribution</a>.</para>
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Location={LocationParameter}, scale = {ScaleParameter}")]
    public class LogisticDistribution : ContinuousDistribution
    {
        double scale;

        double location;

        #region Constructors

        /// <summary>
        /// Initializes a new Logistic distribution by matching the moments of the input variable.
        /// </summary>
        /// <param name="variable">The input variable.</param>
        public LogisticDistribution(Vector<double> variable) :
            this(variable, EstimationMethod.MatchingMoments)
        {
        }

        /// <summary>
        /// Initializes a new Logistic distribution estimated from the input variable.
        /// </summary>
        /// <param name="variable">The input variable.</param>
        /// <param name="method">The estimation method.</param>
        /// <exception cref="ArgumentNullException">
        /// If variable is null.
        /// </exception>
        public LogisticDistribution(Vector<double> variable, EstimationMethod method)
        {
            CF.ValidateNotNull(variable, "variable");

            if (method == EstimationMethod.MatchingMoments)
            {
                location = variable.Mean();
                // The variance is s²π²/3, so s = σ√3/π.
                scale = variable.StandardDeviation() * Math.Sqrt(3) / Math.PI;
            }
            else if (method == EstimationMethod.MaximumLikelihood)
            {
                double init = variable.Median();
                // The median absolute deviation around the median is only a starting scale for the
                // optimizer.
                double init2 = ((variable - init).AbsInPlace()).Median();

                var gamma = new Func<double, double, double, double>(
                    (x, location, scale) =>
                    {
                        // The log density of the logistic distribution, written in terms of z =
                        // −(x − μ)/s.
                        double z = -(x - location) / scale;
                        double ez = Math.Exp(z);
                        return z - Math.Log(scale * (1 + ez) * (1 + ez));
                    });

                Func<Vector<double>, double> loglik
                    = (par) => -FunctionMath.Sum((int i) => gamma(variable[i], par[0], par[1]), 0, variable.Length);

                OptimizationSolutionReport result
                    = FunctionMath.FindMinimum(loglik, Vector.Create(init, init2));

                location = result.Result[0];
                scale = result.Result[1];
            }
        }

        /// <summary>
        /// Initializes an instance of the Logistic distribution with
        /// the given parameters.
        /// </summary>
        /// <param name="location">The location parameter.</param>
        /// <param name="scale">The scale parameter. 
        /// Must be greater than zero.</param>
        /// <exception cref="ArgumentException">
        /// If scale is not greater than zero.
        /// </exception>
        public LogisticDistribution(double location, double scale)
        {
            if (scale <= 0)
            {
                throw new ArgumentOutOfRangeException("scale");
            }

            this.Initialize(location, scale);
        }

        void Initialize(double location, double scale)
        {
            this.location = location;
            this.scale = scale;
        }
        #endregion

        #region Static methods

        static double Logit(System.Random random)
        {
            double u;
            do
            {
                // u = 1 is rejected because u/(1 − u) would divide by zero; u = 0 can still yield
                // −∞.
                u = random.NextDouble();
            }
            while (u == 1.0);

            return Math.Log(u / (1.0 - u));
        }

        /// <summary>
        /// Sample logistically distributed random variables given a scale and location parameter.
        /// </summary>
        /// <param name="random">The instance of the <see cref="T:System.Random">random 
        /// number generator</see>.</param>
        /// <param name="location">The location parameter.</param>
        /// <param name="scale">The scale parameter.</param>
        /// <returns>
        /// a sample from the distribution.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If random is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If scale is not greater than zero.
        /// </exception>
        public static double Sample(System.Random random, double location, double scale)
        {
            CF.ValidateNotNull(random, "random");
            if (scale <= 0.0)
            {
                throw new ArgumentOutOfRangeException("scale");
            }

            return location + scale * Logit(random);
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
            // For very negative x the exponential overflows to ∞ and the result becomes 0, which
            // is the correct limit.
            return 1.0 / (1.0 + Math.Exp(-x / scale));
        }

        /// <summary>
        /// Computes the probability density function.
        /// </summary>
        /// <param name="x">Location x, where pdf needs to be evaluated.</param>
        /// <returns>Probability density function evaluated at location x.</returns>
        public override double ProbabilityDensityFunction(double x)
        {
            x -= location;
            double ex = Math.Exp(-x / scale);
            return ex / (scale * (1.0 + ex) * (1.0 + ex));
        }

        /// <summary>
        /// Computes the log probability density function.
        /// </summary>
        /// <param name="x">Location x, where pdf needs to be evaluated.</param>
        /// <returns>Log probability density function evaluated at location x.</returns>
        public override double LogProbabilityDensityFunction(double x)
        {
            double z = (x - location) / scale;
            double ez = Math.Exp(-z);
            // Equals log of the density: −z − log(s(1 + e^(−z))²).
            return -z - Math.Log(scale * (1 + ez) * (1 + ez));
        }

        /// <summary>
        /// Computes the inverse of the cumulative distribution function (CDF) with the provided probability.
        /// </summary>
        /// <param name="probability">Probability for which to compute the inverse CDF.</param>
        /// <returns>The inverse of the CDF.</returns>
        /// <remarks>
        /// Users should never have to call this function directly. This function is only useful
        /// for implementors of derived distributions.
        /// </remarks>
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

            return location + scale * Math.Log(probability / (1 - probability));
        }

        /// <summary>
        /// Draws a random sample from the distribution.
        /// </summary>
        /// <param name="random">Random number generator.</param>
        /// <returns>Sample from the distribution.</returns>
        /// <exception cref="ArgumentNullException">
        /// If random is null.
        /// </exception>
        public override double Sample(System.Random random)
        {
            CF.ValidateNotNull(random, "random");
            return location + scale * Logit(random);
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
        /// Gets the mean of the distribution.
        /// </summary>
        public override double Mean
        {
            get
            {
                return location;
            }
        }

        /// <summary>
        /// Gets the variance of the distribution.
        /// </summary>
        public override double Variance
        {
            get
            {
                return scale * scale * (Math.PI * Math.PI) / 3.0;
            }
        }

        /// <summary>
        /// Gets the skewness of the distribution.
        /// </summary>
        public override double Skewness
        {
            get
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Gets the kurtosis of the distribution.
        /// </summary>
        public override double Kurtosis
        {
            get
            {
                // Excess kurtosis.
                return 6.0 / 5.0;
            }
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
