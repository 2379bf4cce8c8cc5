using System.Collections.Generic;
using System.Linq;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Creates indexes: the data-frame generation's counterpart of Extreme.Collections.Index.
    /// </summary>
    public static partial class Index
    {
        /// <summary>The keys 0, 1, ..., <paramref name="length"/> - 1.</summary>
        public static Index<long> Default(int length) => new DiscreteIndex(length);

        /// <summary>The integer keys 0, 1, ..., <paramref name="length"/> - 1.</summary>
        public static Index<int> Create(int length) => Create(Enumerable.Range(0, length));

        /// <summary>The keys <paramref name="from"/> through <paramref name="to"/>, both included.</summary>
        public static Index<long> Default(int from, int to) => new DiscreteIndex(to - from + 1, from);

        /// <summary>An index of the given keys, in the given order.</summary>
        public static Index<T> Create<T>(IEnumerable<T> values, bool checkForMissingValues = false)
        {
            return values as Index<T> ?? new ArrayIndex<T>(values.ToArray(), false, checkForMissingValues);
        }

        /// <summary>An index over <paramref name="values"/> with a ready lookup table from key to position.</summary>
        internal static Index<T> O<T>(T[] values, Dictionary<T, int> lookup) => new EI<T>(values, lookup);
    }
}
