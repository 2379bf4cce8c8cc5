/*
 * Groups rows under an Index of group keys. Count gives the number of groups, GetIndexes lists the
 * member positions of one group, and AggregateInto runs a one- or two-vector aggregator over every
 * group into result.
 */
using System;
using System.Collections.Generic;
using Extreme.Mathematics;
namespace Extreme.DataAnalysis;
public interface IGrouping
{
	IIndex Index
	{
		get;
	}

	int Count
	{
		get;
	}

	IEnumerable<int> GetIndexes(int index);

	Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator, Vector<U> result);

	Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2, Aggregator2<T, U> aggregator, Vector<U> result);

	Vector<double> GetCounts();

	Grouping<K> As<K>();
}
