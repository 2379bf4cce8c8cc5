using System;
using System.Diagnostics;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions
{
    using Random = System.Random;
    /// <summary>
    /// Represents the continuous uniform distribution.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The uniform distribution is also known as the rectangular distribution.
    /// </para>
    /// </remarks>
    /// <threadsafety static="true" instance="true" />
    [Serializable()]
    [DebuggerDisplay("Lower bound={LowerBound}, upper bound={UpperBound}")]
    public class ContinuousUniformDistribution : ContinuousDistribution
    {
        /// <summary>
        /// lowerBound &lt; upperBound always holds after construction. The fields are assigned only
        /// in the constructor, so instances never change after they are created.
        /// </summary>
        private double lowerBound;
        private double upperBound;

        #region Construction
        /// <summary>
        /// Initializes an instance of the <see cref="ContinuousUniformDistribution"/> class.
        /// </summary>
        public ContinuousUniformDistribution()
            : this(0, 1)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="ContinuousUniformDistribution"/> class.
        /// </summary>
        /// <param name="upperBound">The upper bound of the distribution.</param>
        public ContinuousUniformDistribution(double upperBound)
            : this(0, upperBound)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="ContinuousUniformDistribution"/> class.
        /// </summary>
        /// <param name="lowerBound">The lower bound of the distribution.</param>
        /// <param name="upperBound">The upper bound of the distribution.</param>
        public ContinuousUniformDistribution(double lowerBound, double upperBound)
        {
            // The strict inequality keeps the width upperBound - lowerBound positive. Every
            // division by the width in this class relies on that. Equal bounds are rejected too.
            if (upperBound <= lowerBound)
                throw new ArgumentOutOfRangeException("upperBound");

            this.lowerBound = lowerBound;
            this.upperBound = upperBound;
        }
        #endregion

        #region Static properties
        /// <summary>
        /// Gets a standard uniform distribution (which is U(0,1)).
        /// </summary>
        /// <value>An instance of the <see cref="ContinuousUniformDistribution"/> class.</value>
        public static readonly ContinuousUniformDistribution Standard = new ContinuousUniformDistribution();

        /// <summary>
        /// Samples the uniform distribution.
        /// </summary>
        /// <param name="random">The <see cref="System.Random"/> instance to use.</param>
        /// <param name="upperBound">The upper bound of the distribution.</param>
        public static double Sample(Random random, double upperBound)
        {
            Check.NotNull(random, "random");
            // The lower bound is fixed at zero and upperBound is not validated. Since NextDouble
            // returns values in [0, 1), the result lies in [0, upperBound) for a positive
            // upperBound.
            return random.NextDouble() * upperBound;
        }

        /// <summary>
        /// Samples the uniform distribution.
        /// </summary>
        /// <param name="random">The <see cref="System.Random"/> instance to use.</param>
        /// <param name="lowerBound">The lower bound of the distribution.</param>
        /// <param name="upperBound">The upper bound of the distribution.</param>
        public static double Sample(Random random, double lowerBound, double upperBound)
        {
            Check.NotNull(random, "random");
            // The bounds are not validated here. If they are passed in reverse order, the result
            // lies between them on the other side, in (upperBound, lowerBound].
            return lowerBound + random.NextDouble() * (upperBound - lowerBound);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Evaluates the distribution function at the specified value.
        /// </summary>
        /// <param name="x">The value to evaluate the distribution function at.</param>
        /// <returns>The result of the distribution function.</returns>
        /// <remarks>
        /// <para>
        /// The distribution function is the probability that the value of an observation from 
        /// this distribution is less than or equal to <paramref name="x"/>. It is also known as 
        /// the cumulative distribution function.
        /// </para>
        /// </remarks>
        public override double DistributionFunction(double x)
        {
            // Values at or below the lower bound give 0, and values at or above the upper bound
            // give 1. This keeps the result inside [0, 1] for any x, including infinities.
            if (x <= lowerBound)
                return 0;
            if (x >= upperBound)
                return 1;

            // Example: U(2,6) at x = 3 gives (3 - 2) / 4 = 0.25.
            return (x - lowerBound) / (upperBound - lowerBound);
        }

        /// <summary>
        /// Evaluates the probability density function at the specified value.
        /// </summary>
        /// <param name="x">The value to evaluate the distribution function at.</param>
        /// <returns>The result of the probability density function.</returns>
        /// <remarks>
        /// <para>
        /// The probability density function specifies the probability that a sample from this 
        /// distribution falls between an arbitrarily small interval x and x+h divided by the width 
        /// of this interval, h. If there exists a continuous density function, it equals the 
        /// derivative of the distribution function.
        /// </para>
        /// <para>
        /// The probability density function returns the probability density at value <paramref name="x"/>.
        /// </para>
        /// </remarks>
        public override double ProbabilityDensityFunction(double x)
        {
            // The density uses the half-open interval [lowerBound, upperBound). At x == upperBound
            // it returns 0, while DistributionFunction already returns 1 there.
            if (x < lowerBound || x >= upperBound)
                return 0;

            return 1 / (upperBound - lowerBound);
        }

        /// <summary>
        /// Evaluates the n-th moment function around zero at the specified value. 
        /// </summary>
        /// <param name="order">The order of the moment.</param>
        /// <param name="x">The value to evaluate the function at.</param>
        /// <returns>The value of the moment function at <paramref name="x"/>.</returns>
        /// <remarks>
        /// <para>
        /// The n-th moment function is defined as the integral of the product of the 
        /// probability density function and the n-th powers of the observations. Therefore, 
        /// zero-th order moment is the probability.
        /// </para>
        /// <para>
        /// If the value of <paramref name="order"/> equals 1, the function calculates 
        /// the integral of the observations times the probability density. 
        /// If the value of <paramref name="order"/> is 2, it calculates the integral of 
        /// the square of the observations times the probability density, etc.
        /// </para>
        /// </remarks>
        public override double MomentFunction(int order, double x)
        {
            // Order must be non-negative so that order + 1 is at least 1; the division by (order +
            // 1) below then never divides by zero.
            Check.NotLessThan(order, 0, "order");

            // Find the boundaries
            double a = lowerBound;
            double b = upperBound;

            // Make the interval smaller if possible
            if (0 <= a)
            {
                // The entire interval is positive
                if (x <= a)
                    return 0;
                else
                    b = Math.Min(b, x);
            }
            else if (b <= 0)
            {
                // The interval is entirely negative
                if (x >= b)
                    return 0;
                else
                {
                    // Reverse boundaries (integral over negative interval)
                    double tmp = b;
                    // The bounds are swapped, so the result is (b^(n+1) - a^(n+1)) with a =
                    // upperBound and b = max(lowerBound, x). For an interval that lies entirely
                    // below zero, this integrates between the clamped x and upperBound.
                    b = Math.Max(a, x);
                    a = tmp;
                }
            }
            else
            {
                // zero is in the interval
                if (x >= 0)
                {
                    // When zero lies inside the interval, the integration starts at zero rather
                    // than at lowerBound. For x >= 0, the part from zero to min(upperBound, x) is
                    // used.
                    a = 0;
                    b = Math.Min(b, x);
                }
                else
                {
                    // For x < 0, the limits run from zero down to max(lowerBound, x). This gives
                    // the integral over that negative stretch taken from zero outward.
                    b = Math.Max(a, x);
                    a = 0;
                }
            }

            // Elementary.Pow is applied to a possibly negative base with an integer exponent, so
            // odd orders keep the sign of the base.
            double pow = Elementary.Pow(a, order + 1);
            return (Elementary.Pow(b, order + 1) - pow) / (order + 1) / (upperBound - lowerBound);
        }

        /// <summary>
        /// Returns a string representation of the distribution.
        /// </summary>
        /// <returns>A <see cref="String"/> representing the distribution.</returns>
        public override string ToString()
        {
            // The bounds are formatted with the current culture, so the decimal separator in the
            // text depends on the thread's culture.
            return String.Format("U({0},{1})", lowerBound, upperBound);
        }

        /// <summary>
        /// Evaluates the inverse distribution function, which calculates
        /// a value corresponding to a given probability.
        /// </summary>
        /// <param name="probability">The probability.</param>
        /// <returns>
        /// A value whose probability under this distribution matches 
        /// the cumulated probability.
        /// </returns>
        /// <remarks>
        /// <para>
        /// While the distribution function calculates the probability of 
        /// a value less than or equal to a specified value, the inverse distribution
        /// function makes the reverse calculation: given a probability, what is 
        /// the corresponding value?
        /// </para>
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>
        /// The <paramref name="probability"/> is less than 0 or greater than 1.
        /// </para>
        /// </exception>
        public override double InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1)
                throw new ArgumentOutOfRangeException("probability");

            // The endpoints are returned exactly. lowerBound + 1 * (upperBound - lowerBound) can
            // differ from upperBound by rounding in floating point.
            if (probability == 0)
                return lowerBound;
            if (probability == 1)
                return upperBound;
            // The result is linear in probability. Example: U(2,6) with probability 0.25 gives 2 +
            // 0.25 * 4 = 3.
            return lowerBound + probability * (upperBound - lowerBound);
        }

        /// <summary>
        /// Samples the distribution, producing a value that belongs to it.
        /// </summary>
        /// <param name="random">An instance of the <see cref="System.Random"/> 
        /// class to use as source of random numbers.</param>
        /// <returns>A random value that appears to be drawn from this distribution.</returns>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// The random argument is null.
        /// </para>
        /// </exception>
        /// <remarks>
        /// <para>
        /// The <see cref="ContinuousUniformDistribution"/> class uses the 
        /// very simple algorithm of calling the <see cref="Random.NextDouble"/>
        /// method and transforming the result to match this distribution.
        /// </para>
        /// </remarks>
        public override double Sample(Random random)
        {
            Check.NotNull(random, "random");
            // NextDouble never returns 1, so samples lie in [lowerBound, upperBound) unless
            // rounding of the product reaches the upper bound.
            return lowerBound + random.NextDouble() * (upperBound - lowerBound);
        }
        #endregion

        #region Characteristics
        /// <summary>
        /// Gets the mean of the distribution.
        /// </summary>
        /// <value>
        /// The mean of the distribution (that is, the first 
        /// moment).
        /// </value>
        public override double Mean
        {
            // Example: U(2,6) has mean (6 + 2) / 2 = 4.
            get { return (upperBound + lowerBound) / 2; }
        }

        /// <summary>
        /// Gets the variance of the distribution.
        /// </summary>
        /// <value>
        /// The variance of the distribution (that is, the second central 
        /// moment).
        /// </value>
        public override double Variance
        {
            get
            {
                double d = upperBound - lowerBound;
                // The variance is the width squared over 12. Example: U(2,8) has width 6, giving
                // 36 / 12 = 3.
                return d * d / 12;
            }
        }

        /// <summary>
        /// Gets the skewness of the distribution.
        /// </summary>
        /// <value>
        /// The skewness of the distribution (that is, the standardized third central 
        /// moment).
        /// </value>
        public override double Skewness
        {
            // The density is symmetric about the mean, so the third central moment is zero for all
            // bounds.
            get { return 0; }
        }

        /// <summary>
        /// Gets the kurtosis of the distribution.
        /// </summary>
        /// <value>
        /// The excess kurtosis of the distribution (that is, the standardized fourth central 
        /// moment minus 3.0, to simplify comparison with the normal distribution).
        /// </value>
        public override double Kurtosis
        {
            // The excess kurtosis of any uniform distribution is -6/5, whatever the bounds are.
            get { return -1.2; }
        }

        /// <summary>
        /// Gets the interval where the density function is non-zero.
        /// </summary>
        /// <value>
        /// The interval where the density function is non-zero.
        /// </value>
        public override Interval Support
        {
            get { return new Interval(lowerBound, upperBound); }
        }

        /// <summary>
        /// Gets a value indicating whether the distribution is symmetrical.
        /// </summary>
        /// <value>
        /// <c>true</c> if the distribution is symmetrical; otherwise, <c>false</c>.
        /// </value>
        public override bool IsSymmetrical
        {
            get { return true; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the upper bound of the distribution.
        /// </summary>
        /// <value>The upper bound of the distribution.</value>
        public double UpperBound
        {
            get { return upperBound; }
        }

        /// <summary>
        /// Gets the lower bound of the distribution.
        /// </summary>
        /// <value>The lower bound of the distribution.</value>
        public double LowerBound
        {
            get { return lowerBound; }
        }
        #endregion
    }
}
