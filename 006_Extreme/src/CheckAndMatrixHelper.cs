using System;

// Argument checks that the distribution classes call and the Check class lacked.
namespace Extreme
{
    internal static partial class Check
    {
        public static void NotLessThan(int value, int minimum, string paramName)
        {
            if (value < minimum) throw new ArgumentOutOfRangeException(paramName);
        }

        public static void NotNegative(int value, string paramName)
        {
            if (value < 0) throw new ArgumentOutOfRangeException(paramName);
        }
    }
}

namespace Extreme
{
    internal static partial class MatrixHelper
    {
        /// <summary>Writes the running sums of <paramref name="lengths"/> (each list's start) into
        /// <paramref name="offsets"/> and returns the total.</summary>
        public static int Sum(int[] lengths, int[] offsets)
        {
            int sum = 0;
            for (int i = 0; i < lengths.Length; i++)
            {
                offsets[i] = sum;
                sum += lengths[i];
            }
            return sum;
        }
    }
}
