using System;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Specifies modes for array elements.
    /// </summary>
    [Flags]
    public enum ArrayMutability
    {
        /// <summary>
        /// No mutability flag is set.
        /// </summary>
        Constant = 0,
        /// <summary>
        /// The array is supposed to contain constant values,
        /// no changes allowed at all.
        /// </summary>
        Immutable = 0x010000,
        /// <summary>
        /// The array allows value changes, but not copying, inserting nor deleting.
        /// </summary>
        MutableValues = 0x030000,
        /// <summary>
        /// The array allows value changes and copying, but not inserting nor deleting.
        /// </summary>
        MutableStructure = 0x070000,
        /// <summary>
        /// The array allows arbitrary changes.
        /// </summary>
        MutableSize = 0x0F0000
    }
}
