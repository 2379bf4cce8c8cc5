/*
 * Grouping over a two-way table whose cells are addressed by a row position and a column position,
 * each with its own index.
 */
using System.Collections.Generic;
using Extreme.Mathematics;
namespace Extreme.DataAnalysis;
public interface IPivot : IGrouping
{
	IIndex RowIndex
	{
		get;
	}

	IIndex ColumnIndex
	{
		get;
	}

	IEnumerable<int> GetIndexes(int rowIndex, int columnIndex);
}
