using System;
using Extreme.Mathematics;
using Extreme.Mathematics.SpecialFunctions;

namespace Extreme.Statistics.Distributions
{
    /// <summary>
    /// The non-central beta distribution with shape parameters a, b and non-centrality lambda: the Poisson mixture
    /// sum over k of exp(-lambda/2) (lambda/2)^k / k! times the beta(a + k, b) distribution. The non-central t
    /// distribution is computed from it.
    /// </summary>
    internal static class NonCentralBetaDistribution
    {
        const double Tolerance = 1e-15;

        /// <summary>Sums term(k) times the Poisson weight of k, outward from the largest weight until both sides are negligible.</summary>
        static double PoissonSum(double lambda, Func<int, double> term)
        {
            double mean = lambda / 2;
            int mode = (int)Math.Floor(mean);
            Func<int, double> weight = k => mean == 0 ? (k == 0 ? 1 : 0) : Math.Exp(-mean + k * Math.Log(mean) - Special.LogGamma(k + 1));
            double sum = 0;
            for (int k = mode; k >= 0; k--)
            {
                double w = weight(k), t = w * term(k);
                sum += t;
                if (w < Tolerance * Math.Max(sum, 1e-300) || w == 0) break;
            }
            for (int k = mode + 1; ; k++)
            {
                double w = weight(k), t = w * term(k);
                sum += t;
                if (w < Tolerance * Math.Max(sum, 1e-300) || w == 0 || k > mode + 100000) break;
            }
            return sum;
        }

        /// <summary>The probability density at <paramref name="x"/>.</summary>
        internal static double BB(double a, double b, double lambda, double x)
        {
            if (x <= 0 || x >= 1) return 0;
            return PoissonSum(lambda, k => Math.Exp((a + k - 1) * Math.Log(x) + (b - 1) * Math.Log(1 - x) - GammaFunctions.LogBeta(a + k, b)));
        }

        /// <summary>The distribution function at <paramref name="x"/> (<paramref name="xc"/> = 1 - x), plus <paramref name="initialValue"/>.</summary>
        internal static double Z(double a, double b, double lambda, double x, double xc, double initialValue)
        {
            return initialValue + PoissonSum(lambda, k => Special.RegularizedBeta(a + k, b, x));
        }

        /// <summary>The distribution function at <paramref name="x"/>, or with <paramref name="complement"/> its complement, taken
        /// from <paramref name="xc"/> = 1 - x.</summary>
        internal static double O(double a, double b, double lambda, double x, double xc, bool complement)
        {
            return complement
                ? PoissonSum(lambda, k => Special.RegularizedBeta(b, a + k, xc))
                : Z(a, b, lambda, x, xc, 0);
        }
    }
}
