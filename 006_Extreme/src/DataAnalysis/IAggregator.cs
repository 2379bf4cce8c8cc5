using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Collections;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Describes an aggregator to perform operations on a one variable groups.
    /// </summary>
    public interface IAggregator
    {
        /// <summary>
        /// Aggregates the values into another vector.
        /// </summary>
        /// <param name="values">The values, in matching order to the grouping's index.</param>
        /// <param name="grouping">The grouping.</param>
        /// <param name="result">The vector to store the results in.</param>
        IVector AggregateInto(IVector values, IGrouping grouping, IVector result);

        /// <summary>
        /// Indicates whether this aggregator gives a value even if a group
        /// is empty.
        /// </summary>
        /// 
        /// <seealso cref="IGrouping.GetCounts()"/>
        bool EmptyGroupsHaveValue { get; }
    }
}
