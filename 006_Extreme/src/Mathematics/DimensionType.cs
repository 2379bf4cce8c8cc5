using Extreme.Collections;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Describes a matrix dimension.
    /// </summary>
    public enum DimensionType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 0x00,
        /// <summary>
        /// Row dimension.
        /// </summary>
        Row = 0x02,
        /// <summary>
        /// Column dimension.
        /// </summary>
        Column = 0x01,
        /// <summary>
        /// Length (only valid for vectors). 
        /// </summary>
        Length = 0x03
    }
}
