using System;

namespace Extreme.Mathematics
{
    /// <summary>Elementary functions that the special functions need with full accuracy.</summary>
    internal static class ElementaryFunctions
    {
        /// <summary>log(1 + x), accurate for small x.</summary>
        public static double Log1PlusX(double x)
        {
            double u = 1.0 + x;
            if (u == 1.0) return x;
            return Math.Log(u) * x / (u - 1.0);
        }

        /// <summary>x raised to an integer power, by repeated squaring.</summary>
        public static double Pow(double x, int n)
        {
            if (n < 0) return 1.0 / Pow(x, -n);
            double result = 1.0;
            while (n > 0)
            {
                if ((n & 1) != 0) result *= x;
                x *= x;
                n >>= 1;
            }
            return result;
        }
    }

    /// <summary>Counting functions.</summary>
    internal static class Combinatorics
    {
        public static double Factorial(int n) { return Special.Factorial(n); }

        public static double LogFactorial(int n) { return Special.LogFactorial(n); }
    }
}

namespace Extreme.Mathematics
{
    public static partial class Special
    {
        /// <summary>The modified Bessel function K1(x) scaled by e^x.</summary>
        public static double BesselK1Scaled(double x) { return SpecialFunctions.Bessel.K1Scaled(x); }
    }
}
