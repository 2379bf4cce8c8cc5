using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using System;

namespace Extreme
{
    /// <summary>
    /// Represents a continuous distribution obtained by scaling another continuous distribution.
    /// </summary>
    internal class ScaledDistribution : ContinuousDistribution
    {
        /// <summary>
        /// Models a variable X = rate·Y, where Y follows the base distribution; every member below
        /// maps Y's values through that scale.
        /// </summary>
        ContinuousDistribution baseDistribution;
        double rate;

        /// <summary>
        /// Creates a new <see cref="ScaledDistribution"/>.
        /// </summary>
        /// <param name="distribution">
        /// The distribution that is scaled.
        /// </param>
        /// <param name="scale">
        /// The scale factor of the distribution.
        /// </param>
        public ScaledDistribution(ContinuousDistribution distribution, double scale)
        {
            Guard.NotNull(distribution, "distribution");
            // Only a positive scale is accepted. A zero or negative scale would break the x/rate
            // mapping and reverse the ordering of the support.
            if (scale <= 0)
            {
                throw new ArgumentOutOfRangeException("scale");
            }
            this.baseDistribution = distribution;
            this.rate = scale;
        }

        /// <summary>
        /// Returns the value of the analytical distribution function at x.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public override double DistributionFunction(double x)
        {
            return baseDistribution.DistributionFunction(x / rate);
        }

        /// <summary>
        /// Returns the value of the analytical density function at x.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public override double ProbabilityDensityFunction(double x)
        {
            // The density is divided by rate so that it still integrates to 1. Example: with rate
            // 2, f_X(4) = f_Y(2)/2.
            return baseDistribution.ProbabilityDensityFunction(x / rate) / rate;
        }

        /// <summary>
        /// Returns the inverse of the distribution function for the given probability, if it exists.
        /// </summary>
        /// <remarks>
        /// The value q of the inverse of the distribution function is the lower end point
        /// of the interval of x such that F(x) = q.
        /// </remarks>
        /// <param name="probability">The probability corresponding to the quantile.</param>
        public override double InverseDistributionFunction(double probability)
        {
            return rate * baseDistribution.InverseDistributionFunction(probability);
        }

        /// <summary>
        /// Gets a value indicating whether the distribution is symmetrical.
        /// </summary>
        public override bool IsSymmetrical
        {
            get
            {
                return baseDistribution.IsSymmetrical;
            }
        }

        /// <summary>
        /// Returns a random sample from the distribution.
        /// </summary>
        /// <returns>A random deviate from the distribution.</returns>
        public override double Sample(Random random)
        {
            return rate * baseDistribution.Sample(random);
        }

        /// <summary>
        /// Gets the mean of the distribution.
        /// </summary>
        public override double Mean
        {
            get
            {
                return rate * baseDistribution.Mean;
            }
        }

        /// <summary>
        /// Gets the variance of the distribution.
        /// </summary>
        public override double Variance
        {
            get
            {
                // Variance scales with the square of the scale: rate 3 multiplies it by 9.
                return rate*rate * baseDistribution.Variance;
            }
        }

        /// <summary>
        /// Evaluates the function corresponding to the given order of moment at a given value x.
        /// </summary>
        /// <param name="order">The order of the moment.</param>
        /// <param name="x">The value at which to evaluate.</param>
        /// <returns>The value of the moment function at x.</returns>
        public override double MomentFunction(int order, double x)
        {
            // The order-k moment scales by rate^k.
            return baseDistribution.MomentFunction(order, x/rate)*Elementary.Pow(rate,order);
        }

        /// <summary>
        /// Returns the bounds of the half-open interval outside of which the function is zero.
        /// </summary>
        public override Interval Support
        {
            get
            {
                // Multiplying by a positive rate keeps the bounds in order; infinite bounds stay
                // infinite.
                return new Interval(baseDistribution.Support.LowerBound*rate, baseDistribution.Support.UpperBound*rate);
            }
        }
    }
}
