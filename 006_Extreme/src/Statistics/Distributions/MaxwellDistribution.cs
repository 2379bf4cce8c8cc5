using System;
using System.Diagnostics;
using Extreme.Mathematics;
using M = System.Math;
using Extreme.Statistics.Distributions;
using Extreme.Mathematics.Numerics;

namespace Extreme.Statistics.Distributions
{
    using Random = System.Random;
    /// <summary>
    /// Represents a Maxwell distribution.
    /// </summary>
    [Serializable, DebuggerDisplay("Maxwell={Maxwell}")]
    public class MaxwellDistribution : ContinuousDistribution
    {
        #region Private fields

        /// <summary>
        /// Scale parameter; the constructor does not check its sign.
        /// </summary>
        double a;
        double factor;
        /// <summary>
        /// Multiplies x² inside the exponent, -1/(2a²), so every density evaluation skips a
        /// division.
        /// </summary>
        double exponentFactor;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxwellDistribution"/> class.
        /// </summary>
        /// <param name="alpha">The alpha (scale) parameter of the distribution.</param>
        public MaxwellDistribution(double alpha)
        {
            SetAlpha(alpha);
        }

        /// <summary>
        /// Sets the probability factor.
        /// </summary>
        /// <param name="alpha">The alpha (scale) parameter.</param>
        private void SetAlpha(double alpha)
        {
            this.a = alpha;
            // The constant is sqrt(2/π), so the density is sqrt(2/π) x² e^(-x²/2a²) / a³.
            this.factor = 0.7978845608028654 / (alpha * alpha * alpha);
            this.exponentFactor = -1.0 / (2.0 * alpha * alpha);
        }

        #endregion
        #region Public static methods

        /// <summary>
        /// Gets a random sample from a distribution specified by its scale parameter.
        /// </summary>
        /// <param name="random">The uniform random number generator to use.</param>
        /// <param name="alpha">The alpha (scale) parameter of the distribution.</param>
        /// <returns></returns>
        public static double Sample(Random random, double alpha)
        {
            if(random == null)
            {
                throw new ArgumentNullException("random");
            }

            MaxwellDistribution dist
                = new MaxwellDistribution(alpha);

            return dist.Sample(random);
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Computes the probability density function at <paramref name="x"/>.
        /// </summary>
        /// <param name="x">The x value.</param>
        /// <returns></returns>
        public override double ProbabilityDensityFunction(double x)
        {
            // The support is x > 0; the density is zero at 0 and below.
            if (x <= 0) return 0.0;

            return factor * (x * x) * M.Exp(exponentFactor * (x * x));
        }

        /// <summary>
        /// Computes the distribution function at <paramref name="x"/>.
        /// </summary>
        /// <param name="x">The x value.</param>
        /// <returns></returns>
        public override double DistributionFunction(double x)
        {
            if (x <= 0) return 0.0;

            // CDF = erf(x / (a√2)) - sqrt(2/π) (x/a) e^(-x²/2a²); 0.39894... is 1/sqrt(2π), so the
            // doubled term gives sqrt(2/π).
            return Special.Erf(Math.Sqrt(0.5)*x/a) - 2.0*(x/a)*0.3989422804014327*M.Exp(x*x*exponentFactor);
        }

        /// <summary>
        /// Computes the inverse distribution function at <paramref name="probability"/>.
        /// </summary>
        /// <param name="probability">The probability.</param>
        /// <returns></returns>
        public override double InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1)
            {
                throw new ArgumentOutOfRangeException("probability");
            }
            
            // X²/(2a²) follows a gamma(3/2) distribution, so x = a·sqrt(2·P⁻¹(1.5, ·)).
            return Math.Sqrt(2.0*a*a*Special.InverseRegularizedGammaP(1.5, probability));
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Gets the constant of the Maxwell distribution.
        /// </summary>
        /// <value></value>
        public double Constant
        {
            get { return a; }
        }

        /// <summary>
        /// Gets the interval on which the distribution function is nonzero.
        /// </summary>
        /// <value></value>
        public override Interval Support
        {
            get
            {
                return new Interval(0.0, Double.PositiveInfinity);
            }
        }

        /// <summary>
        /// Gets the mean value of the distribution.
        /// </summary>
        /// <value></value>
        public override double Mean
        {
            get
            {
                // Mean = 2a·sqrt(2/π) = 4a/sqrt(2π) ≈ 1.596a.
                return a * 4.0 * 0.3989422804014327;
            }
        }

        /// <summary>
        /// Gets the variance of the distribution.
        /// </summary>
        /// <value></value>
        public override double Variance
        {
            get
            {
                // Variance = a²(3 - 8/π) ≈ 0.4535a².
                return a * a * (3.0 - 8.0 / M.PI);
            }
        }

        /// <summary>
        /// Gets the skewness of the distribution.
        /// </summary>
        /// <value></value>
        public override double Skewness
        {
            get
            {
                // Skewness and kurtosis do not depend on the scale, so they are constants.
                return 0.4856928280495908;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the distribution is symmetrical around the mean.
        /// </summary>
        /// <value></value>
        public override bool IsSymmetrical
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the kurtosis of the distribution.
        /// </summary>
        /// <value></value>
        public override double Kurtosis
        {
            get
            {
                return 0.10816384281629415;
            }
        }

        #endregion
    }
}
