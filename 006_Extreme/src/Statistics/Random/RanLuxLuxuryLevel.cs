using System;

namespace Extreme.Statistics.Random
{
    /// <summary>
    /// Defines the luxury level of a RanLux random number generator.
    /// </summary>
    public enum RanLuxLuxuryLevel
    {
        /// <summary>
        /// The default luxury level (p = 201).
        /// </summary>
        Default = 0,
        /// <summary>
        /// A better luxury level (p = 202).
        /// </summary>
        Better = 202, 
        /// <summary>
        /// The best luxury level (p = 397).
        /// </summary>
        Best = 397
    }
}
