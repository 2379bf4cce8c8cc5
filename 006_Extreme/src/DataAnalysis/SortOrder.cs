using Extreme.Collections;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// The order in which something shall be sorted (or was sorted).
    /// </summary>
    public enum SortOrder
    {
        /// <summary>
        /// Not sorted (or used to indicate that not sorting is requested).
        /// </summary>
        None,
        /// <summary>
        /// Ascending order.
        /// </summary>
        Ascending,
        /// <summary>
        /// Descending order.
        /// </summary>
        Descending
    }
}
