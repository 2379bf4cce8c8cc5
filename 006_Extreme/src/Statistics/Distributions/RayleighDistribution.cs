using System;

namespace Extreme.Statistics.Distributions
{
    using Random = System.Random;
    /// <summary>
    /// Represents a Rayleigh distribution.
    /// </summary>
    /// <remarks>
    /// <para>
    /// A Rayleigh distribution is a probability distribution used to model wind speeds and
    /// wave heights. Mathematically, it is a special case of the Weibull distribution.
    /// </para>
    /// </remarks>
    /// <seealso cref="WeibullDistribution"/>
    /// <seealso cref="ContinuousDistribution"/>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Scale={ScaleParameter}")]
    public class RayleighDistribution : WeibullDistribution
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RayleighDistribution"/> class.
        /// </summary>
        /// <param name="scale">The scale.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="scale" /> is zero or negative.
        /// </exception>
        public RayleighDistribution(double scale) : base(2, scale)
        {
        }

        /// <summary>
        /// Generates a sample with a Rayleigh distribution.
        /// </summary>
        /// <param name="random">The random number generator to use to draw the sample.</param>
        /// <param name="scale">The scale parameter of the Rayleigh distribution.</param>
        /// <returns>
        /// The generated sample.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="random"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="scale"/> is zero or negative.
        /// </exception>
        public static double Sample(Random random, double scale)
        {
            #region Preconditions

            CF.O(random, nameof(random));

            if (scale <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(scale));
            }

            #endregion // Preconditions

            double U = random.NextDouble();

            // This inverts the CDF. Since 1 - U is uniform whenever U is, U is used directly:
            // scale·sqrt(-ln U).
            return scale * Math.Sqrt(-Math.Log(U));
        }

        /// <summary>
        /// Gets <see cref="WeibullDistribution.Skewness"/>, the skewness of the distribution.
        /// </summary>
        /// <value>
        /// The skewness of the distribution.
        /// </value>
        public override double Skewness
        {
            // The Rayleigh skewness does not depend on the scale, so it is a constant:
            // 2√π(π-3)/(4-π)^(3/2).
            get { return 0.6311106578189372; }
        }

        /// <summary>
        /// Gets <see cref="WeibullDistribution.Kurtosis"/>, the kurtosis of the distribution.
        /// </summary>
        /// <value>
        /// The kurtosis of the distribution.
        /// </value>
        public override double Kurtosis
        {
            // This is the excess kurtosis, also independent of the scale: -(6π² - 24π +
            // 16)/(4-π)².
            get { return 0.24508930068763807; }
        }
    }
}
