using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Specifies the rounding mode used in operations involving rounding.
    /// </summary>
    public enum RoundingMode
    {
        /// <summary>
        /// Towards zero. Value is rounded towards zero.
        /// </summary>
        TowardsZero,
        /// <summary>
        /// Towards positive infinity.
        /// </summary>
        TowardsPositiveInfinity,
        /// <summary>
        /// Towards negative infinity.
        /// </summary>
        TowardsNegativeInfinity,
        /// <summary>
        /// Towards nearest. Values are rounded to the nearest
        /// integer.
        /// </summary>
        TowardsNearest
    }
}
