/*
 * Key index and non-generic ICollection. The int indexer maps positions to keys and Lookup maps
 * keys back to positions. It builds new indexes by position list, bool mask, slice, permutation or
 * join, and reports its Depth and KeyType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Extreme.Mathematics;
namespace Extreme.DataAnalysis;
public interface IIndex : ICollection, IEnumerable
{
	int Depth
	{
		get;
	}

	int Length
	{
		get;
	}

	Type KeyType
	{
		get;
	}

	IIndex this[IEnumerable<int> indexes]
	{
		get;
	}

	IIndex this[IList<bool> mask]
	{
		get;
	}

	object this[int index]
	{
		get;
	}

	string Name
	{
		get;
		set;
	}

	int Lookup(object key);

	IIndex Permute(Permutation permutation);

	IIndex GetSlice(Slice slice);

	IIndex JoinWith(IIndex right, JoinType joinType, out int[] leftIndexes, out int[] rightIndexes);

	IIndex JoinWithNearest(IIndex right, JoinType joinType, Direction direction, out int[] leftIndexes, out int[] rightIndexes);

	Permutation Sort(SortOrder sortOrder);

	ICategoricalVector MakeVector(IList<int> levelIndexes);
}
