using System;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Behavior if the input lies outside the binned range
    /// of values.
    /// </summary>
    [Flags]
    public enum SpecialBins
    {
        /// <summary>Input is not handled as a special bin.</summary>
        None = 0x00,

        /// <summary>Input is below the smallest bin.</summary>
        BelowMinimum = 0x01,

        /// <summary>Input is above the largest bin.</summary>
        AboveMaximum = 0x02,

        /// <summary>Input is out of range (falls into no bins).</summary>
        OutOfRange = 0x04,

        /// <summary>Input was NaN or NA.</summary>
        Missing = 0x08
    }
}
