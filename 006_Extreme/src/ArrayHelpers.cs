namespace Extreme
{
    /// <summary>Array builders of the index classes.</summary>
    internal static class ArrayHelpers
    {
        /// <summary>The integers from <paramref name="start"/> up to, not including, <paramref name="end"/>.</summary>
        internal static long[] Range(long start, long end)
        {
            var result = new long[end - start];
            for (int i = 0; i < result.Length; i++) result[i] = start + i;
            return result;
        }
    }
}

namespace Extreme.Collections
{
    public partial struct Array1D<T>
    {
        /// <summary>The first <paramref name="length"/> elements as a new array.</summary>
        internal T[] ToArray(int length)
        {
            var result = new T[length];
            for (int i = 0; i < length; i++) result[i] = this[i];
            return result;
        }
    }
}
