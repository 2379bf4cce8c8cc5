using System;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>Constants of the distributions.</summary>
    internal static class SpecialConstants
    {
        internal const double PI = Math.PI;
        internal const double Sqrt2 = 1.4142135623730950488016887242097;
        internal const double Sqrt3 = 1.7320508075688772935274463415059;
        internal const double EulerMascheroni = 0.57721566490153286060651209008240;
    }

    internal static partial class Check
    {
        /// <summary>Throws unless <paramref name="value"/> is at least <paramref name="minimum"/>.</summary>
        internal static void Minimum(int value, int minimum, string paramName)
        {
            if (value < minimum) throw new ArgumentOutOfRangeException(paramName);
        }

        internal static void MinimumValue(int value, int minimum, string paramName) { Minimum(value, minimum, paramName); }
    }
}

namespace Extreme.Mathematics
{
    public static partial class Special
    {
        /// <summary>The regularized incomplete beta function with parameters <paramref name="a"/> and <paramref name="b"/>, as a function of x.</summary>
        public static Func<double, double> RegularizedBeta(double a, double b) { return x => RegularizedBeta(a, b, x); }
    }
}

namespace Extreme.Statistics.Distributions
{
    public abstract partial class DiscreteDistribution
    {
        /// <summary>The expected number of <paramref name="total"/> observations at each of the values from
        /// <paramref name="lowerBound"/> up to, but not including, <paramref name="upperBound"/>.</summary>
        public Histogram<int> GetExpectedHistogram(int lowerBound, int upperBound, double total)
        {
            return GetExpectedHistogram(Index.Create(Enumerable.Range(lowerBound, upperBound - lowerBound)), total);
        }
    }
}
