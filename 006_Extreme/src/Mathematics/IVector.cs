using System;
using System.Collections.Generic;
using Extreme.DataAnalysis;
using Extreme.Collections;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Describes a conformable indexed vector.
    /// </summary>
    public interface IVector
    {
        Type ElementType { get; }
        /// <summary>
        /// Boxed element access; ElementType gives the runtime type of the values.
        /// </summary>
        object GetValue(int index);

        IIndex Name { get; set; }

        /// <summary>
        /// Gets the index describing the elements of the vector.
        /// </summary>
        IIndex Index { get; set; }

        /// <summary>
        /// Gets the length of the vector.
        /// </summary>
        int Length { get; }

        /// <summary>
        /// Gets a subset of the vector, based on a slice.
        /// </summary>
        /// <param name="slice">The slice.</param>
        IVector GetSlice(Slice slice);


        IVector GetValues(int[] indexes);
        IVector GetValues(IEnumerable<int> indexes);
        IVector Append(IVector other);
        /// <summary>
        /// missingFirst puts the count missing values before the existing ones instead of after
        /// them.
        /// </summary>
        IVector AppendMissingValues(int count, bool missingFirst);
        /// <summary>
        /// limit defaults to 1073741824 (2^30); direction picks forward or backward replacement.
        /// </summary>
        IVector ReplaceMissingValues(Direction direction, int limit = 1073741824);
        bool IsMissing(int index);
        string FormatString { get; set; }
        Vector<U> As<U>();
        ICategoricalVector AsCategorical();

        Permutation Sort(SortOrder sortOrder);

        /// <summary>
        /// Returns a vector; callers keep the returned instance.
        /// </summary>
        IVector Protect();
    }
}
