using Extreme.Mathematics.Generic;

namespace Extreme.Collections
{
    /// <summary>
    /// Represents an object that aggregates the values of a vector by group.
    /// </summary>
    public interface IAggregator
    {
        /// <summary>
        /// Writes one aggregate per group into result and returns it.
        /// </summary>
        IVector AggregateInto(IVector values, IGrouping grouping, IVector result);
        /// <summary>
        /// Tells whether a group with no rows still yields a value, such as a count of zero.
        /// </summary>
        bool EmptyGroupsHaveValue { get; }
    }

    /// <summary>
    /// Represents an object that aggregates the values of two vectors by group.
    /// </summary>
    public interface IAggregator2
    {
        IVector AggregateInto(IVector values1, IVector values2, IGrouping grouping, IVector result);
        bool EmptyGroupsHaveValue { get; }
    }

    /// <summary>
    /// Represents an object that aggregates the values of two vectors into a value of a specific type.
    /// </summary>
    public interface IAggregator2<T> : IAggregator2
    {
        /// <summary>
        /// Returns false when no value can be formed, e.g. from no pairs.
        /// </summary>
        bool TryAggregate(IVector values1, IVector values2, out T result);
        bool TryAggregate(IVector values1, IVector values2, Array1D<int> indexes, int length, out T result);
        bool TryAggregate(IVector values1, IVector values2, int startIndex, int endIndex, out T result);
        Vector<T> AggregateInto(IVector values1, IVector values2, IGrouping grouping, Vector<T> result);
    }

    /// <summary>
    /// Represents an object that aggregates the values of a vector into a value of a specific type.
    /// </summary>
    public interface IAggregator<T> : IAggregator
    {
        bool TryAggregate(IVector values, out T result);
        bool TryAggregate(IVector values, Array1D<int> indexes, int length, out T result);
        /// <summary>
        /// Aggregates only the elements in the given index range of values.
        /// </summary>
        bool TryAggregate(IVector values, int startIndex, int endIndex, out T result);
        Vector<T> AggregateInto(IVector values, IGrouping grouping, Vector<T> result);
    }
}
