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

namespace Extreme.Statistics.Distributions
{
    public abstract partial class ContinuousDistribution
    {
        /// <summary>Fills <paramref name="samples"/> with random values of the distribution.</summary>
        public void SampleInto(System.Random random, Vector<double> samples) { Sample(random, samples); }

        /// <summary>
        /// The expected value of <paramref name="function"/> of the variable: the integral of f(x) p(x) over the range that
        /// holds all but 1e-10 of each tail (Simpson's rule on 4000 intervals).
        /// </summary>
        protected double GetExpectationValue(Func<double, double> function)
        {
            double low = InverseDistributionFunction(1e-10), high = InverseDistributionFunction(1 - 1e-10);
            const int n = 4000;
            double h = (high - low) / n, sum = 0;
            for (int i = 0; i <= n; i++)
            {
                double x = low + i * h;
                double w = i == 0 || i == n ? 1 : (i % 2 == 1 ? 4 : 2);
                sum += w * function(x) * ProbabilityDensityFunction(x);
            }
            return sum * h / 3;
        }
    }
}
