using System;
using Extreme.Mathematics;
using Extreme.Statistics;

namespace Extreme.Statistics.Distributions
{
    /// <summary>
    /// Represents a random variable with a chi distribution with three degrees of freedom.
    /// </summary>
    /// <remarks>
    /// <para>The term <i>kinetic energy distribution</i> is actually
    /// somewhat specific to physical chemistry and more commonly refers
    /// to the distribution constructed by scaling the density by <i>exp(ax²)</i>,
    /// where <i>a</i> is a particular constant. The general term for the distribution
    /// given by this class is the <i>Maxwell distribution</i>.</para>
    /// <para>This distribution describes the speed of gas molecules in
    /// three-dimensional space.</para>
    /// </remarks>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Maxwell={Maxwell}")]
    public class MaxwellDistribution : ContinuousDistribution
    {
        #region Fields
        private double a;
        private double factor;
        private double exponentFactor;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <b>MaxwellDistribution</b> distribution
        /// with the specified constant.
        /// </summary>
        /// <param name="alpha">The constant for this distribution.</param>
        /// <remarks>This is also called the "Maxwell" parameter.</remarks>
        public MaxwellDistribution(double alpha)
        {
            Initialize(alpha);
        }

        private void Initialize(double alpha)
        {
            a = alpha;
            // Precompute the density constant √(2/π)/a³ once, so each density call needs one
            // multiply and one exp. With alpha = 1 this is about 0.7979. alpha is not
            // range-checked here, and zero makes this infinite.
            factor = Math.Sqrt(2 / Math.PI) / (alpha * alpha * alpha);
            // This is the exponent coefficient -1/(2a²). The same value is reused in the density
            // and in the distribution function.
            exponentFactor = 0.5 * -1 / (alpha * alpha);
        }
        /// <summary>
        /// Generates a random number from the Maxwell distribution with the specified constant.
        /// </summary>
        /// <param name="random">The <see cref="Random"/> instance used to draw the sample.</param>
        /// <param name="alpha">The constant for this distribution.</param>
        /// <returns>A random number drawn from the Maxwell distribution.</returns>
        /// <requirement name="TCOR2"/>
        /// <requirement name="TCOR4"/>
        /// <requirement name="TCOR9"/>
        public static double Sample(Random random, double alpha)
        {
            if (random == null)
                throw new ArgumentNullException("random");

            // This builds a one-off instance and delegates to the inherited instance sampler, so
            // alpha gets no validation beyond what the constructor does.
            return new MaxwellDistribution(alpha).Sample(random);
        }

        #region Methods
        /// <summary>
        /// Computes the value of the probability density function of this distribution
        /// for the specified value.
        /// </summary>
        /// <param name="x">The point for which to compute the distribution function.</param>
        /// <returns>The value of the probability density function at <i>x</i>.</returns>
        public override double ProbabilityDensityFunction(double x)
        {
            // There is no mass at or below zero, which also avoids evaluating the density formula
            // for negative x.
            if (x <= 0.0)
                return 0.0;

            // f(x) = √(2/π) x² e^(-x²/(2a²)) / a³. With a = 1 and x = 1 this is about
            // 0.7979·0.6065 ≈ 0.484.
            return factor * (x * x) * Math.Exp(exponentFactor * (x * x));
        }

        /// <summary>
        /// Computes the value of the distribution function of this distribution
        /// for the specified value.
        /// </summary>
        /// <param name="x">The point for which to compute the distribution function.</param>
        /// <returns>The value of the distribution function at <i>x</i>.</returns>
        public override double DistributionFunction(double x)
        {
            if (x <= 0.0)
                return 0.0;

            // F(x) = erf(x/(a√2)) - √(2/π)(x/a)e^(-x²/(2a²)). The literal 0.7071067811865476 is
            // 1/√2, and 2·0.3989422804014327 is √(2/π). With a = 1 and x = 1 the result is about
            // 0.1987.
            return Special.Erf(0.7071067811865476 * x / a)
                - 2.0 * (x / a) * 0.3989422804014327 * Math.Exp(x * x * exponentFactor);
        }

        /// <summary>
        /// Returns the inverse of the distribution function of this distribution.
        /// </summary>
        /// <param name="probability">A probability.</param>
        /// <returns>The inverse of the distribution function evaluated at <paramref name="probability" />.</returns>
        public override double InverseDistributionFunction(double probability)
        {
            if (probability < 0.0 || probability > 1.0)
                throw new ArgumentOutOfRangeException("probability");

            // x²/(2a²) is Gamma(3/2)-distributed, so the quantile inverts the upper regularized
            // gamma Q at 1-p, then rescales by √(2a²·…). The endpoints 0 and 1 rely on that
            // inverse's limits.
            return Math.Sqrt(2.0 * a * a * Special.InverseRegularizedGammaQ(1.5, 1.0 - probability));
        }
        #endregion
        #region Properties
        /// <summary>
        /// Returns the support of the Maxwell distribution.
        /// </summary>
        /// <value>[0, ∞)</value>
        public override Interval Support
        {
            get { return new Interval(0.0, double.PositiveInfinity); }
        }

        /// <summary>
        /// Gets the constant for the Maxwell distribution.
        /// </summary>
        public double Constant
        {
            get { return a; }
        }

        /// <summary>
        /// Gets the mean of the distribution.
        /// </summary>
        public override double Mean
        {
            // 4·(1/√(2π)) = 2√(2/π) = √(8/π), so the mean is about 1.596·a.
            get { return a * 4d * 0.3989422804014327; /* a sqrt(8 / pi) */ }
        }

        /// <summary>
        /// Gets the variance of the distribution.
        /// </summary>
        public override double Variance
        {
            // 0.45352091052967464 equals (3π - 8)/π, so the variance is about 0.4535·a².
            get { return a * a * 0.45352091052967464; }
        }

        /// <summary>
        /// Gets the skewness of the distribution.
        /// </summary>
        public override double Skewness
        {
            // Skewness and kurtosis are independent of a because a is a pure scale parameter. They
            // are therefore returned as constants.
            get { return 0.4856928280495908; }
        }

        /// <summary>
        /// Gets the kurtosis of the distribution.
        /// </summary>
        public override double Kurtosis
        {
            get { return 4.0 * (-96.0 + 40.0 * Math.PI - 3.0 * Math.PI * Math.PI) / ((3.0 * Math.PI - 8.0) * (3.0 * Math.PI - 8.0)); }
        }

        /// <summary>
        /// Indicates whether the distribution is symmetrical.
        /// </summary>
        /// <value>This property is always false.</value>
        public override bool IsSymmetrical
        {
            get { return false; }
        }
        #endregion
    }
}
