/*
 * Implements an aggregator that ignores its inputs and yields the missing value of T. Every
 * TryAggregate overload sets the result to ElementType<T>.MissingValue and returns false. Each
 * AggregateInto either creates a constant vector of grouping.Count missing values or overwrites
 * the supplied result with them.
 */
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
    internal class MissingAggregator2<T> : IAggregator2<T>, IAggregator2
    {
        public MissingAggregator2()
        {
        }

        /// <summary>
        /// The class has no fields, so this single shared instance can serve every caller.
        /// </summary>
        public static readonly IAggregator2<T> Instance = new MissingAggregator2<T>();

        Vector<T> IAggregator2<T>.AggregateInto(IVector values1, IVector values2, IGrouping grouping, Vector<T> result)
        {
            // With no output vector, a new constant vector of grouping.Count missing values is
            // allocated, e.g. five groups give five missing entries.
            if (ReferenceEquals(result, null))
                return Vector.CreateConstant<T>(grouping.Count, ElementType<T>.MissingValue);
            // The caller's vector is overwritten in place and returned, so any values it held are
            // lost.
            result.SetValue(ElementType<T>.MissingValue);
            return result;
        }

        IVector IAggregator2.AggregateInto(IVector values1, IVector values2, IGrouping grouping, IVector result)
        {
            if (result == null)
                return Vector.CreateConstant<T>(grouping.Count, ElementType<T>.MissingValue);
            result.As<T>().SetValue(ElementType<T>.MissingValue);
            return result;
        }

        bool IAggregator2<T>.TryAggregate(IVector values1, IVector values2, out T result)
        {
            result = ElementType<T>.MissingValue;
            // The result is still assigned because it is an out parameter, but false signals that
            // no real aggregate exists.
            return false;
        }

        bool IAggregator2<T>.TryAggregate(IVector values1, IVector values2, Array1D<int> indexes, int length, out T result)
        {
            result = ElementType<T>.MissingValue;
            return false;
        }

        bool IAggregator2<T>.TryAggregate(IVector values1, IVector values2, int startIndex, int endIndex, out T result)
        {
            result = ElementType<T>.MissingValue;
            return false;
        }

        bool IAggregator2.EmptyGroupsHaveValue
        {
            get { return false; }
        }
    }
}
