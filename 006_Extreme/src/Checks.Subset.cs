using System;

namespace Extreme
{
    internal static partial class ArgumentChecks
    {
        /// <summary>Throws when value is less than minimum.</summary>
        public static void AtLeast(int value, int minimum, string name)
        {
            if (value < minimum)
                throw new ArgumentOutOfRangeException(name);
        }

        public static void NotNull(object value, string name)
        {
            if (value == null)
                throw new ArgumentNullException(name);
        }
    }

    internal static class ArrayChecks
    {
        /// <summary>Throws when an element of indexes lies outside [start, end).</summary>
        public static void IndexesInRange(int[] indexes, int start, int end)
        {
            foreach (int index in indexes)
                if (index < start || index >= end)
                    throw new ArgumentOutOfRangeException("indexes");
        }
    }
}
