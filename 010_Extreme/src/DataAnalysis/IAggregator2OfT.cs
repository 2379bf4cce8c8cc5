/*
 * Typed contract for aggregating a pair of vectors into a T over all elements, a list of indexes
 * or an index range, or per group into a Vector<T>.
 */
using Extreme.Collections;
using Extreme.Mathematics;
namespace Extreme.DataAnalysis;
public interface IAggregator2<T> : IAggregator2
{
	bool TryAggregate(IVector values1, IVector values2, out T result);

	bool TryAggregate(IVector values1, IVector values2, Array1D<int> indexes, int length, out T result);

	bool TryAggregate(IVector values1, IVector values2, int startIndex, int endIndex, out T result);

	new Vector<T> AggregateInto(IVector values1, IVector values2, IGrouping grouping, Vector<T> result);
}
