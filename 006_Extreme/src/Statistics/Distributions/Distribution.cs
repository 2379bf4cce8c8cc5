using System;
namespace Extreme.Statistics.Distributions
{
    /// <summary>
    /// Represents a probability distribution.
    /// </summary>
    [Serializable]
    public abstract class Distribution
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Distribution"/> class.
        /// </summary>
        protected Distribution()
        {
            // Every distribution checks the license when it is constructed, before any parameter
            // is validated.
            License.Ensure();
        }

        /// <summary>
        /// Gets the mean of the distribution.
        /// </summary>
        public abstract double Mean { get; }

        /// <summary>
        /// Gets the variance of the distribution.
        /// </summary>
        public abstract double Variance { get; }

        /// <summary>
        /// Gets the statistic symbol of the variable taken from the
        /// distribution. Returns <c>null</c> if the symbol is unknown.
        /// </summary>
        public virtual string StatisticSymbol
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the standard deviation of the distribution.
        /// </summary>
        public virtual double StandardDeviation
        {
            // Derived types that override only Variance still get a consistent standard deviation.
            get { return Math.Sqrt(Variance); }
        }

        /// <summary>
        /// Gets the skewness of the distribution.
        /// </summary>
        public virtual double Skewness
        {
            // NaN means the shape measure is not defined for this type unless a derived type
            // overrides it.
            get { return double.NaN; }
        }

        /// <summary>
        /// Gets the kurtosis of the distribution.
        /// </summary>
        public virtual double Kurtosis
        {
            get { return double.NaN; }
        }
    }
}
