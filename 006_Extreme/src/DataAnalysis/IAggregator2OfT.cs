using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Collections;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Describes an aggregator to perform operations on a two variables groups.
    /// </summary>
    public interface IAggregator2<T>: IAggregator2
    {
        /// <summary>
        /// Aggregates the values into a scalar.
        /// </summary>
        bool TryAggregate(IVector values1, IVector values2, out T result);

        /// <summary>
        /// Aggregates the values into a scalar.
        /// </summary>
        bool TryAggregate(IVector values1, IVector values2, Array1D<int> indexes, int length, out T result);

        /// <summary>
        /// Aggregates the values into a scalar.
        /// </summary>
        bool TryAggregate(IVector values1, IVector values2, int startIndex, int endIndex, out T result);

        /// <summary>
        /// Aggregates the values into another vector.
        /// </summary>
        /// <param name="values1">The first values, in matching order to the grouping's index.</param>
        /// <param name="values2">The second values, in matching order to the grouping's index.</param>
        /// <param name="grouping">The grouping.</param>
        /// <param name="result">The vector to store the results in.</param>
        Vector<T> AggregateInto(IVector values1, IVector values2, IGrouping grouping, Vector<T> result);
    }
}
