/*
 * Untyped two-vector aggregation per group into a result vector, mirroring IAggregator with a
 * second input.
 */
using Extreme.Mathematics;
namespace Extreme.DataAnalysis;
public interface IAggregator2
{
	bool EmptyGroupsHaveValue
	{
		get;
	}

	IVector AggregateInto(IVector values1, IVector values2, IGrouping grouping, IVector result);
}
