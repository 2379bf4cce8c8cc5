using System;

namespace Extreme
{
    /// <summary>Argument checks of the clustering models.</summary>
    internal static partial class Throw
    {
        internal static void IfLess(int value, int minimum, string paramName)
        {
            if (value < minimum) throw new ArgumentOutOfRangeException(paramName);
        }
    }
}
