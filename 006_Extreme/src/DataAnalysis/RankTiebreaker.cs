using System;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Describes how ranks are assigned to equal values.
    /// </summary>
    public enum RankTiebreaker
    {
        /// <summary>
        /// The average rank.
        /// </summary>
        Average,
        /// <summary>
        /// The lowest rank.
        /// </summary>
        Lowest,
        /// <summary>
        /// The highest rank.
        /// </summary>
        Highest,
        /// <summary>
        /// A random rank.
        /// </summary>
        Random,
        /// <summary>
        /// Compressed ranks.
        /// </summary>
        Compress
    }
}
