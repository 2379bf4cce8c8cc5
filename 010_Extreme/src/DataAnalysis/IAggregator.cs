/*
 * Untyped aggregation of one vector per group of an IGrouping into a result vector;
 * EmptyGroupsHaveValue tells whether groups with no members get a value.
 */
using Extreme.Mathematics;
namespace Extreme.DataAnalysis;
public interface IAggregator
{
	bool EmptyGroupsHaveValue
	{
		get;
	}

	IVector AggregateInto(IVector values, IGrouping grouping, IVector result);
}
