using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Collections;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Describes an aggregator to perform operations on a two variable groups.
    /// </summary>
    public interface IAggregator2
    {
        /// <summary>
        /// Aggregates the values into another vector.
        /// </summary>
        /// <param name="values1">The values1.</param>
        /// <param name="values2">The values2.</param>
        /// <param name="grouping">The grouping.</param>
        /// <param name="result">The result, or null to create a vector.</param>
        IVector AggregateInto(IVector values1, IVector values2, IGrouping grouping, IVector result);

        /// <summary>
        /// Indicates whether this aggregator gives a value even if a group
        /// is empty.
        /// </summary>
        /// 
        /// <seealso cref="IGrouping.GetCounts()"/>
        bool EmptyGroupsHaveValue { get; }
    }
}
