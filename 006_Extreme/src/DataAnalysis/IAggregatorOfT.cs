using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Collections;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Describes an aggregator to perform operations on a one dimensional groups.
    /// </summary>
    public interface IAggregator<T>: IAggregator
    {
        /// <summary>
        /// Aggregates the values into a scalar.
        /// </summary>
        bool TryAggregate(IVector values, out T result);

        /// <summary>
        /// Aggregates the values into a scalar.
        /// </summary>
        bool TryAggregate(IVector values, Array1D<int> indexes, int length, out T result);

        /// <summary>
        /// Aggregates the values into a scalar.
        /// </summary>
        bool TryAggregate(IVector values, int startIndex, int endIndex, out T result);

        /// <summary>
        /// Aggregates the values into another vector.
        /// </summary>
        /// <param name="values">The values, in matching order to the grouping's index.</param>
        /// <param name="grouping">The grouping.</param>
        /// <param name="result">The vector to store the results in.</param>
        Vector<T> AggregateInto(IVector values, IGrouping grouping, Vector<T> result);
    }
}
