using System;

namespace Extreme.Statistics.Random
{
    /// <summary>Argument checks of the random generators.</summary>
    internal static class Helpers
    {
        internal static void CheckArgument(object value, string paramName)
        {
            if (value == null) throw new ArgumentNullException(paramName);
        }

        internal static void CheckArgument(int value, int minimum, string paramName)
        {
            if (value < minimum) throw new ArgumentOutOfRangeException(paramName);
        }
    }
}
