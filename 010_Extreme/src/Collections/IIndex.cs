/*
 * Declares a keyed label set that is also an ICollection, with selection, join and sort members
 * that report positions through out arrays or a Permutation.
 */
using System.Collections;
using System.Collections.Generic;

namespace Extreme.Collections
{
    /// <summary>
    /// Represents a set of keys used to label rows or columns.
    /// </summary>
    public interface IIndex : ICollection
    {
        int Depth { get; }
        int Length { get; }
        IIndex this[IEnumerable<int> indexes] { get; }
        IIndex this[IList<bool> mask] { get; }
        IIndex Permute(Mathematics.Permutation permutation);
        IIndex GetSlice(int startIndex, int endIndex, int stride);
        /// <summary>
        /// A single int position returns one key as object, while the other indexers return a new
        /// IIndex.
        /// </summary>
        object this[int index] { get; }
        string Name { get; set; }
        IIndex JoinWith(IIndex right, JoinType joinType, out int[] leftIndexes, out int[] rightIndexes);
        Mathematics.Permutation Sort(SortOrder sortOrder);
    }
}
