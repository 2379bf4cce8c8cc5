using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics.Algorithms
{
    /// <summary>
    /// Describes a quantifier specifying whether all specified convergence criteria must be
    /// met, or just any one.
    /// </summary>
    public enum ConvergenceTestQuantifier
    {
        /// <summary>
        /// Any of the specified criteria must be met.
        /// </summary>
        Any,
        /// <summary>
        /// All specified criteria must be met.
        /// </summary>
        All
    }
}
