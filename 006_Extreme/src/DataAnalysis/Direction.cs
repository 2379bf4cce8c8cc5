using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Describes a direction in which something occurs.
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// In a forward direction.
        /// </summary>
        Forward,
        /// <summary>
        /// In a backward direction.
        /// </summary>
        Backward
    }
}
