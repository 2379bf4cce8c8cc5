using System;

namespace Extreme.Mathematics.Random
{
    /// <summary>
    /// Describes the luxury level to be used by the <see cref="RanLuxGenerator"/>.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The luxury level is the single most important factor in quality and
    /// performance of the random number generator. The level is listed as the
    /// enum values. Higher order levels produce higher quality random numbers. Note
    /// that higher quality comes at a cost of lower performance.
    /// </para>
    /// </remarks>
    public enum RanLuxLuxuryLevel
    {
        /// <summary>
        /// Set the luxury level to the default level for this class.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Use a larger lag, which guarantees statistical independence
        /// of consecutive blocks of luxFactor <see cref="Extreme.Mathematics.Random.RanLuxGenerator.BlockSize"/> integers.
        /// </summary>
        Better = 202,
        /// <summary>
        /// Use an even larger lag. Consecutive blocks of size
        /// luxFactor <see cref="Extreme.Mathematics.Random.RanLuxGenerator.BlockSize"/> are statistically independent.
        /// This produces the best results, but at about 15 times the amount
        /// of execution time used by the default luxury level.
        /// </summary>
        Best = 397
    }
}
