/*
 * Untyped vector interface. It carries the element type, a name, a key index, the length and a
 * format string. It also gives element access, slicing, reindexing, appending, missing-value
 * handling, typed and categorical conversion, sorting and protection.
 */
using System;
using Extreme.DataAnalysis;
namespace Extreme.Mathematics;
public interface IVector
{
	Type ElementType
	{
		get;
	}

	IIndex Name
	{
		get;
		set;
	}

	IIndex Index
	{
		get;
		set;
	}

	int Length
	{
		get;
	}

	string FormatString
	{
		get;
		set;
	}

	object GetValue(int index);

	IVector GetSlice(Slice slice);

	IVector GetValues(int[] newIndex);

	IVector Append(IVector other);

	IVector AppendMissingValues(int count, bool missingFirst);

	/// <summary>
	/// limit defaults to 1073741824, which is 2^30.
	/// </summary>
	IVector ReplaceMissingValues(Direction direction, int limit = 1073741824);

	bool IsMissing(int index);

	Vector<U> As<U>();

	ICategoricalVector AsCategorical();

	Permutation Sort(SortOrder sortOrder);

	IVector Protect();
}
