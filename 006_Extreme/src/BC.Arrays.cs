using System;
using Extreme.DataAnalysis;

namespace Extreme
{
    // The array helpers of the data-frame files (the same helpers stand as WE and PV in the other files).
    internal static partial class BC
    {
        internal static T[] O<T>(int count, Func<int, T> f) => WE.O(count, f);

        /// <summary>The positions 0, 1, ..., <paramref name="count"/> - 1.</summary>
        internal static int[] O(int count) => WE.O(count);

        /// <summary>Shrinks or grows <paramref name="array"/> to <paramref name="length"/> elements.</summary>
        internal static void O<T>(ref T[] array, int length) => Array.Resize(ref array, length);

        /// <summary>In an ascending array: the position of <paramref name="key"/>, or of its nearest key in <paramref name="direction"/>.</summary>
        internal static bool O<A>(A[] values, A key, Direction direction, out int index) => PV.O(values, key, direction, out index);
    }
}
