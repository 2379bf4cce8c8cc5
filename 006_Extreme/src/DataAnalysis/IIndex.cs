using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using System.Collections;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Common interface for indexes.
    /// </summary>
    public interface IIndex: ICollection
    {
        /// <summary>
        /// Gets the depth of the index, which is equal to 1 for regular
        /// indexes and 2 or more for hierarchical indexes.
        /// </summary>
        int Depth { get; }

        /// <summary>
        /// Gets the length of the index.
        /// </summary>
        int Length { get; }

        /// <summary>
        /// Gets the type of the keys contained in this index.
        /// </summary>
        Type KeyType { get; }

        /// <summary>
        /// Gets a subset of the index.
        /// </summary>
        IIndex this[IEnumerable<int> indexes] { get; }

        /// <summary>
        /// Gets a subset of the index.
        /// </summary>
        IIndex this[System.Collections.Generic.IList<bool> mask] { get; }

        /// <summary>
        /// Creates a permutation of this index.
        /// </summary>
        IIndex Permute(Permutation permutation);

        /// <summary>
        /// Returns a subset of this index.
        /// </summary>
        IIndex GetSlice(Slice slice);

        /// <summary>
        /// Positional key access; keys come back boxed as object, whatever KeyType is.
        /// </summary>
        object this[int index] { get; }

        string Name { get; set; }
        /// <summary>
        /// Maps a key to its position in this index.
        /// </summary>
        int Lookup(object key);
        /// <summary>
        /// The out arrays give, for each joined entry, the matching position in the left and right
        /// index.
        /// </summary>
        IIndex JoinWith(IIndex right, JoinType joinType, out int[] leftIndexes, out int[] rightIndexes);
        IIndex JoinWithNearest(IIndex right, JoinType joinType, Direction direction, out int[] leftIndexes, out int[] rightIndexes);
        /// <summary>
        /// Returns a Permutation rather than an index; pass it to Permute to get the sorted index.
        /// </summary>
        Permutation Sort(SortOrder sortOrder);
        ICategoricalVector MakeVector(IList<int> levelIndexes);
    }
}
