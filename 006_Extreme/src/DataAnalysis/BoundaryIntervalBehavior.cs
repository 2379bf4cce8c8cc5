using Extreme.Mathematics;
using Extreme.Collections;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Behavior if a continuous value falls exactly on one of 
    /// the boundaries defined by the breaks.
    /// </summary>
    public enum BoundaryIntervalBehavior
    {
        /// <summary>
        /// Exclude the boundaries.
        /// </summary>
        Exclude,
        /// <summary>
        /// Include the boundaries.
        /// </summary>
        Include,
        /// <summary>
        /// Complete first, then include the boundaries.
        /// </summary>
        CompleteAndInclude
    }
}
