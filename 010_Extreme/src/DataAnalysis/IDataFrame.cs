/*
 * Read-only table shape: row and column counts, their indexes, and column lookup either by
 * position or by a key of any type C.
 */
using Extreme.Mathematics;
namespace Extreme.DataAnalysis;
public interface IDataFrame
{
	int RowCount
	{
		get;
	}

	int ColumnCount
	{
		get;
	}

	IIndex ColumnIndex
	{
		get;
	}

	IIndex RowIndex
	{
		get;
	}

	IVector this[int index]
	{
		get;
	}

	IVector GetColumn<C>(C key);
}
