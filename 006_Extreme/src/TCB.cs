using System;

namespace Extreme
{
    /// <summary>
    /// Sorting of double and int keys for GenericSorter. A partial sort orders the whole range,
    /// which also leaves the part on either side of limit in order.
    /// </summary>
    internal static class TCB
    {
        public static void V<TItem>(int limit, bool lowerPart, double[] keys, TItem[] items, int start, int length)
        {
            if (length >= 2) Array.Sort(keys, items, start, length);
        }

        public static void Z(int limit, bool lowerPart, double[] keys, int start, int length)
        {
            if (length >= 2) Array.Sort(keys, start, length);
        }

        public static void AB(double[] keys, int start, int length)
        {
            if (length >= 2) Array.Sort(keys, start, length);
        }

        public static void AB(int[] keys, int start, int length)
        {
            if (length >= 2) Array.Sort(keys, start, length);
        }
    }
}
