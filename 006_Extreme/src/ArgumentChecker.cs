using System;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>Argument checks of the histogram.</summary>
    internal static class ArgumentChecker
    {
        /// <summary>Throws unless <paramref name="minimum"/> &lt;= value &lt; <paramref name="limit"/>.</summary>
        internal static void ThrowIfOutOfRange(int value, int minimum, int limit, string paramName)
        {
            if (value < minimum || value >= limit) throw new ArgumentOutOfRangeException(paramName);
        }

        internal static void ThrowIfDimensionsUnequal<T>(Vector<T> vector, Vector<T> other, string paramName)
        {
            if (other == null) throw new ArgumentNullException(paramName);
            if (vector.Length != other.Length) throw new DimensionMismatchException(paramName, DimensionType.Length);
        }
    }
}

namespace Extreme
{
    /// <summary>Argument checks of the regression models.</summary>
    internal static class ArgumentHelper
    {
        internal static void CheckForRange(int value, int minimum, string paramName)
        {
            if (value < minimum) throw new ArgumentOutOfRangeException(paramName);
        }
    }
}
