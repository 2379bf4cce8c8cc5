/*
 * Declares an untyped view of a vector whose values come back as object, with typed access through
 * As<U>, plus slicing, appending, missing-value handling, joining and sorting.
 */
using System;
using Extreme.Mathematics.Generic;

namespace Extreme.Collections
{
    /// <summary>
    /// Represents an indexed sequence of values of any type.
    /// </summary>
    public interface IVector
    {
        Type ElementType { get; }
        object GetValue(int index);
        IIndex Name { get; set; }
        IIndex Index { get; set; }
        int Length { get; }
        /// <summary>
        /// Returns an int and fills two out arrays of positions, one for this vector and one for
        /// right.
        /// </summary>
        int GetJoinInfoWith(IVector right, bool sort, out int[] leftIndexes, out int[] rightIndexes);
        IVector GetValues(int startIndex, int endIndex, int stride);
        IVector GetValues(int[] newIndex);
        IVector Append(IVector other);
        IVector AppendMissingValues(int count, bool missingFirst);
        IVector FillMissingValues(Direction direction, int limit = 1073741824);
        bool IsMissing(int index);
        string FormatString { get; set; }
        Vector<U> As<U>();
        ICategoricalVector AsCategorical();
        Mathematics.Permutation Sort(SortOrder sortOrder);
    }
}
