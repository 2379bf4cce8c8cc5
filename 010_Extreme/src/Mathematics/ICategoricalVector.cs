/*
 * Vector that is also a grouping; it exposes a CategoryIndex and integer LevelIndexes, and
 * WithCategories builds a CategoricalVector<T> with new categories.
 */
using System.Collections.Generic;
using Extreme.DataAnalysis;
namespace Extreme.Mathematics;
public interface ICategoricalVector : IVector, IGrouping
{
	IIndex CategoryIndex
	{
		get;
	}

	Vector<int> LevelIndexes
	{
		get;
	}

	CategoricalVector<T> WithCategories<T>(IList<T> newIndex);
}
