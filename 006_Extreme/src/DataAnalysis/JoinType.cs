using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Defines the join mode for joins of indexes.
    /// </summary>
    public enum JoinType
    {
        /// <summary>
        /// Use the outer (or full) join.
        /// </summary>
        Outer,
        /// <summary>
        /// Use the inner join.
        /// </summary>
        Inner,
        /// <summary>
        /// Use the left join, where the left index is joined first.
        /// </summary>
        Left,
        /// <summary>
        /// Use the right join, where the right index is joined first.
        /// </summary>
        Right
    }
}
