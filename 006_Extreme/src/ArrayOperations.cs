using System;

namespace Extreme
{
    internal static partial class ArrayOperations
    {
        /// <summary>An array of <paramref name="count"/> elements computed by <paramref name="f"/>.</summary>
        internal static T[] CreateArray<T>(int count, Func<int, T> f)
        {
            var result = new T[count];
            for (int i = 0; i < count; i++) result[i] = f(i);
            return result;
        }
    }
}
