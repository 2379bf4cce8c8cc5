using Extreme.Mathematics;
using System;
using System.Diagnostics;

namespace Extreme.Statistics.Distributions
{
    using Random = System.Random;
    /// <summary>
    /// Represents an exponential distribution.
    /// </summary>
    [DebuggerDisplay("Mean={Mean}")]
    [Serializable]
    public class ExponentialDistribution : ContinuousDistribution
    {
        private double scale;
        private double logScale;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExponentialDistribution"/> class
        /// with the mean of the specified data as scale parameter.
        /// </summary>
        /// <param name="variable">The data.</param>
        public ExponentialDistribution(Vector<double> variable)
        {
            Check.NotNull(variable, "variable");
            // The sample mean is the maximum-likelihood estimate of the scale. Unlike the other
            // constructor, this path does not check that it is positive.
            this.scale = Stats.Mean(variable);
            this.logScale = Math.Log(scale);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExponentialDistribution"/> class
        /// from its scale parameter.
        /// </summary>
        /// <param name="scale">The scale parameter (&#x3BC;).</param>
        public ExponentialDistribution(double scale)
        {
            if (scale <= 0)
            {
                throw new ArgumentOutOfRangeException("scale");
            }

            this.scale = scale;
            this.logScale = Math.Log(scale);
        }

        /// <summary>
        /// Creates random numbers distributed according to the specified exponential
        /// distribution using the specified random number generator.
        /// </summary>
        /// <param name="random">The random number generator.</param>
        /// <param name="scale">The scale parameter of the distribution.</param>
        /// <returns>An exponentially distributed random number.</returns>
        /// <remarks>This function is not cryptographically safe.</remarks>
        public static double Sample(Random random, double scale)
        {
            Check.NotNull(random, "random");
            // Inverse-transform sampling: if U is uniform on (0,1), then -scale·ln U is
            // exponential. A draw of exactly 0 would give positive infinity.
            return -scale * Math.Log(random.NextDouble());
        }

        /// <summary>
        /// Computes the value of the cumulative 
        /// distribution function of this distribution at x.
        /// </summary>
        /// <param name="x">The distribution at which to compute the 
        /// cumulative distribution function.</param>
        /// <returns>The value of the cumulative distribution function
        /// of the distribution at x. The cumulative distribution function
        /// is the same as <see cref="ContinuousDistribution.MomentFunction"/>
        /// with an order of zero.</returns>
        public override double DistributionFunction(double x)
        {
            if (x <= 0) return 0;
            // Computes 1 - e^(-x/scale) through expm1, which keeps precision when x is small
            // relative to the scale and the result is near 0.
            return -Elementary.ExpMinus1(-x / this.scale);
        }

        /// <summary>
        /// Computes the value of the survivor (also called the 
        /// complementary cumulative or reliability) 
        /// distribution function of this distribution at x.
        /// </summary>
        /// <param name="x">The distribution at which to compute the 
        /// cumulative distribution function.</param>
        /// <returns>The value of the survivor distribution function
        /// of the distribution at x. The survivor distribution function
        /// is computed as 1 - cumulative distribution function,
        /// i.e. 1 - <see cref="ContinuousDistribution.MomentFunction"/>
        /// with an order of zero.</returns>
        public override double SurvivorDistributionFunction(double x)
        {
            // Returns 1 for all negative x and e^(-x/scale) from 0 upward, so it equals 1 minus
            // DistributionFunction.
            if (x < 0) return 1;
            return Math.Exp(-x / scale);
        }

        /// <summary>
        /// Computes the value of the probability density function of
        /// the distribution at x, i.e. Pr(X=x).
        /// </summary>
        /// <param name="x">The distribution at which to compute the ordinate.</param>
        /// <returns>The value of the probability density function un the distribution at x</returns>        
        public override double ProbabilityDensityFunction(double x)
        {
            if (x < 0) return 0;
            return Math.Exp(-x / this.scale) / this.scale;
        }

        /// <summary>
        /// Computes the log of the probability density function of
        /// the distribution at x, i.e. log(Pr(X=x)).
        /// </summary>
        /// <param name="x">The distribution at which to compute the ordinate.</param>
        /// <returns>The value of the probability density function un the distribution at x</returns>        
        public override double LogProbabilityDensityFunction(double x)
        {
            // Returns negative infinity for x < 0, where the density itself is 0.
            if (x < 0) return double.NegativeInfinity;
            return -x / scale - logScale;
        }

        /// <summary>
        /// Computes the nth moment function of the distribution at x, i.e.
        /// the integral from zero to x of t^n f(t) dt), where n is
        /// specified by the order parameter.
        /// </summary>
        /// <param name="order">The order (n) of the moment function to be computed. An order of zero yields the cumulative
        /// distribution function; an order of one yields the first moment function, and so on.</param>
        /// <param name="x">The value at which to evaluate the moment function.</param>
        /// <returns>The value of the nth moment function of the distribution at x.</returns>
        public override double MomentFunction(int order, double x)
        {
            Check.NotNegative(order, "order");

            if (order == 0)
            {
                return this.DistributionFunction(x);
            }

            if (x <= 0) return 0;

            double a = order;
            // Uses ∫₀ˣ tⁿ e^(-t/θ)/θ dt = θⁿ·(n! − Γ(n+1, x/θ)), with IncompleteGamma taken as the
            // upper unnormalized incomplete gamma. For n = 1, θ = 1 and x = 1 this is 1 − 2/e ≈
            // 0.264.
            return Elementary.Pow(scale, order) * (Special.Factorial(order) - Special.IncompleteGamma(1 + a, x / this.scale));
        }

        /// <summary>
        /// Computes the inverse of the cumulative distribution function of this distribution.
        /// </summary>
        /// <param name="probability">The probablility at which to compute the inverse.</param>
        /// <returns>The value of the inverse of the cumulative distribution function of this distribution at
        /// the specified probability.</returns>
        public override double InverseDistributionFunction(double probability)
        {
            if (probability < 0.0 || probability > 1.0)
            {
                throw new ArgumentOutOfRangeException("probability");
            }

            // The endpoints map to the edges of the support, 0 and +∞, so the logarithm below is
            // never evaluated at 0.
            if (probability == 0.0)
            {
                return 0;
            }
            else if (probability == 1.0)
            {
                return double.PositiveInfinity;
            }

            // Inverts p = 1 − e^(-x/scale) as x = −scale·ln(1 − p), using log1p to keep precision
            // for small p. With scale 2 and p 0.5 this gives 2·ln 2 ≈ 1.386.
            return -scale * Elementary.Log1PlusX(-probability);
        }

        /// <summary>
        /// Returns a string representation of this distribution.
        /// </summary>
        /// <returns>A string of the form <c>exp(scale)</c>.</returns>
        public override string ToString()
        {
            return string.Format("exp({0})", this.scale);
        }

        /// <summary>
        /// Gets the scale parameter of the distribution (&#x3BC;).
        /// </summary>
        public double ScaleParameter
        {
            get { return this.scale; }
        }

        /// <summary>
        /// Gets the mean of the distribution.
        /// </summary>
        public override double Mean
        {
            get { return this.scale; }
        }

        /// <summary>
        /// Gets the variance of the distribution.
        /// </summary>
        public override double Variance
        {
            get { return this.scale * this.scale; }
        }

        /// <summary>
        /// Gets the skewness of the distribution.
        /// </summary>
        public override double Skewness
        {
            get { return 2; }
        }

        /// <summary>
        /// Gets the kurtosis of the distribution.
        /// </summary>
        public override double Kurtosis
        {
            // This is the excess kurtosis (the raw fourth standardized moment is 9), so it is 0
            // for a normal distribution.
            get { return 6; }
        }


        /// <summary>
        /// Gets the support of the distribution.
        /// </summary>
        public override Interval Support
        {
            get { return new Interval(0, double.PositiveInfinity); }
        }
    }
}
