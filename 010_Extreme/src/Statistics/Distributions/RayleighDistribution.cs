using System;
using System.Diagnostics;

namespace Extreme.Statistics.Distributions
{
    /// <summary>
    /// Represents a Rayleigh distribution.
    /// </summary>
    /// <include file='doc/Common.xml' path='Common/Statistics/Distributions/distribution[@name="remark"]/*' />
    /// 
    /// <para>
    /// This is a special case of the Weibull distribution.
    /// </para>
    /// <para>
    /// The distribution is defined over the interval <m>[0,+\infty)</m>.
    /// </para>
    /// <list type="commandList">
    /// <listheader>
    /// <description>To create a <see cref="RayleighDistribution" />:</description>
    /// </listheader>
    /// <item><description>To create from the scale parameter, <see cref="RayleighDistribution(double)" />.
    /// </description></item>
    /// <item><description>To sample from the distribution, use the static method
    /// <see cref="Sample(Random,double)" />.
    /// </description></item>
    /// </list>
    /// 
    [Serializable]
    [DebuggerDisplay("Scale={ScaleParameter}")]
    public class RayleighDistribution : WeibullDistribution
    {
        #region Constructors and destructors


        /// <summary>
        /// Initializes a new instance of the <see cref="RayleighDistribution"/> class.
        /// </summary>
        /// <param name="scale">The scale parameter.</param>
        public RayleighDistribution(double scale)
            : base(2.0, scale) { }

        #endregion

        /// <summary>
        /// Obtains a random sample from a Rayleigh distribution.
        /// </summary>
        /// <param name="random">The source of the randomness.</param>
        /// <param name="scale">The scale parameter of the distribution.</param>
        /// <returns>
        /// The generated random sample.
        /// </returns>
        ///
        /// <remarks>
        /// <para>
        /// The random sample is generated using the inverse transform method
        /// through the cumulative distribution function. To sample from this 
        /// distribution, a uniform random variate <m>p</m> is first sampled, 
        /// and then the distribution quantile <m>Q(p)</m> is returned.
        /// </para>
        /// </remarks>
        public static double Sample(Random random, double scale)
        {
            if (random == null)
                throw new ArgumentNullException("random");

            if (scale <= 0)
                throw new ArgumentOutOfRangeException("scale");

            // This is the inverse of the cumulative function 1 - exp(-(x/scale)²), applied to U.
            // Using U in place of 1-U has the same distribution. For example, U = e⁻¹ gives
            // exactly the scale.
            return scale * Math.Sqrt(-Math.Log(random.NextDouble()));
        }

        #region Overrides on Distribution

        /// <summary>
        /// Gets the skewness of the probability distribution.
        /// </summary>
        /// <value>
        /// The skewness of the probability distribution.
        /// </value>
        public override double Skewness => 0.6311106578189372;

        /// <summary>
        /// Gets the kurtosis of the probability distribution.
        /// </summary>
        /// <value>
        /// The kurtosis of the probability distribution.
        /// </value>
        public override double Kurtosis => 0.24508930068763807;
        #endregion
    }
}
