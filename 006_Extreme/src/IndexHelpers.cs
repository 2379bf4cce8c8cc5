using System;
using System.Collections.Generic;
using Extreme.DataAnalysis;

namespace Extreme
{
    /// <summary>
    /// An index over an explicit array of keys: the name the data-frame layer uses for <see cref="EI{A}"/>.
    /// </summary>
    [Serializable]
    internal class ArrayIndex<T> : EI<T>
    {
        internal ArrayIndex(T[] values, bool sorted, bool checkForMissingValues = false) : base(values, sorted, checkForMissingValues) { }
    }

    /// <summary>
    /// Array helpers of the explicit-key index: nearest-key search in a sorted array and selection by positions.
    /// </summary>
    internal static partial class PV
    {
        /// <summary>In an ascending array: the position of <paramref name="key"/>, or of the last key before it
        /// (forward) or the first key after it (backward).</summary>
        internal static bool O<A>(A[] values, A key, Direction direction, out int index)
        {
            return Nearest(values, key, direction, Comparer<A>.Default, out index);
        }

        /// <summary>The same search in a descending array.</summary>
        internal static bool Z<A>(A[] values, A key, Direction direction, out int index)
        {
            IComparer<A> comparer = Comparer<A>.Default;
            return Nearest(values, key, direction, Comparer<A>.Create((x, y) => comparer.Compare(y, x)), out index);
        }

        static bool Nearest<A>(A[] values, A key, Direction direction, IComparer<A> comparer, out int index)
        {
            int i = Array.BinarySearch(values, key, comparer);
            if (i >= 0) { index = i; return true; }
            i = ~i;
            index = direction == Direction.Forward ? i - 1 : i;
            if (index < 0 || index >= values.Length) { index = -1; return false; }
            return true;
        }

        internal static A[] O<A>(int count, Func<int, A> f) => WE.O(count, f);

        internal static A[] O<A>(A[] values, int[] indexes)
        {
            var result = new A[indexes.Length];
            for (int i = 0; i < result.Length; i++) result[i] = values[indexes[i]];
            return result;
        }

        internal static A[] O<A>(A[] values, IList<int> indexes)
        {
            var result = new A[indexes.Count];
            for (int i = 0; i < result.Length; i++) result[i] = values[indexes[i]];
            return result;
        }
    }
}
