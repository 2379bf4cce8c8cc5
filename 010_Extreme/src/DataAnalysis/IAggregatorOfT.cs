/*
 * Typed contract for aggregating one vector into a T over all elements, a list of indexes or an
 * index range, or per group into a Vector<T>.
 */
using Extreme.Collections;
using Extreme.Mathematics;
namespace Extreme.DataAnalysis;
public interface IAggregator<T> : IAggregator
{
	bool TryAggregate(IVector values, out T result);

	bool TryAggregate(IVector values, Array1D<int> indexes, int length, out T result);

	bool TryAggregate(IVector values, int startIndex, int endIndex, out T result);

	new Vector<T> AggregateInto(IVector values, IGrouping grouping, Vector<T> result);
}
