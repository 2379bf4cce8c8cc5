using System;

namespace Extreme
{
    /// <summary>Argument checks that the symbolic math classes call.</summary>
    internal static class Condition
    {
        public static void RequireNotNull(object value, string paramName)
        {
            if (value == null) throw new ArgumentNullException(paramName);
        }

        /// <summary>The value must not be less than <paramref name="minimum"/>.</summary>
        public static void RequireInRangeInclusive(int value, int minimum, string paramName)
        {
            if (value < minimum) throw new ArgumentOutOfRangeException(paramName);
        }
    }
}
