using System;
using Extreme.Mathematics.SpecialFunctions;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Special functions in one place: the gamma, beta, error and Bessel families and
    /// combinatorial functions.
    /// </summary>
    public static partial class Special
    {
        public static double Gamma(double x) { return GammaFunctions.Gamma(x); }
        public static double LogGamma(double x) { return GammaFunctions.LogGamma(x); }
        public static double Digamma(double x) { return GammaFunctions.Digamma(x); }
        public static double IncompleteGamma(double a, double x) { return GammaFunctions.IncompleteGamma(a, x); }
        public static double RegularizedGammaP(double a, double x) { return GammaFunctions.RegularizedGammaP(a, x); }
        public static double RegularizedGammaQ(double a, double x) { return GammaFunctions.RegularizedGammaQ(a, x); }
        public static double InverseRegularizedGammaP(double a, double p) { return GammaFunctions.InverseRegularizedGammaP(a, p); }
        public static double InverseRegularizedGammaQ(double a, double q) { return GammaFunctions.InverseRegularizedGammaQ(a, q); }
        public static double Beta(double a, double b) { return GammaFunctions.Beta(a, b); }
        public static double IncompleteBeta(double a, double b, double x) { return GammaFunctions.IncompleteBeta(a, b, x); }
        public static double RegularizedBeta(double a, double b, double x) { return GammaFunctions.RegularizedBeta(a, b, x); }
        public static double InverseRegularizedBeta(double a, double b, double x) { return GammaFunctions.InverseRegularizedBeta(a, b, x); }
        public static double Erf(double x) { return Probability.Erf(x); }
        public static double Erfc(double x) { return Probability.Erfc(x); }
        public static double InverseErfc(double x) { return Probability.InverseErfc(x); }
        public static double ExponentialIntegral(double x) { return ExponentialIntegrals.ExponentialIntegral(x); }
        public static double BesselI0(double x) { return Bessel.I0(x); }
        public static double BesselK1(double x) { return Bessel.K1(x); }

        /// <summary>
        /// Returns n!, exactly up to 20! and through the gamma function above.
        /// </summary>
        public static double Factorial(int n)
        {
            if (n < 0)
                throw new ArgumentOutOfRangeException("n");
            if (n > 20)
                return Math.Round(GammaFunctions.Gamma(n + 1.0));
            double result = 1.0;
            for (int i = 2; i <= n; i++)
                result *= i;
            return result;
        }

        public static double LogFactorial(int n)
        {
            if (n < 0)
                throw new ArgumentOutOfRangeException("n");
            return n <= 20 ? Math.Log(Factorial(n)) : GammaFunctions.LogGamma(n + 1.0);
        }

        /// <summary>
        /// Returns the number of ways to choose k items out of n.
        /// </summary>
        public static double Combinations(int n, int k)
        {
            if (k < 0 || k > n)
                return 0.0;
            return Math.Round(Math.Exp(LogCombinations(n, k)));
        }

        public static double LogCombinations(int n, int k)
        {
            if (k < 0 || k > n)
                return double.NegativeInfinity;
            return LogFactorial(n) - LogFactorial(k) - LogFactorial(n - k);
        }

        /// <summary>
        /// Evaluates the polynomial with the given coefficients (constant term first) at x.
        /// </summary>
        public static double EvaluatePolynomial(double[] coefficients, double x)
        {
            double sum = 0.0;
            for (int i = coefficients.Length - 1; i >= 0; i--)
                sum = sum * x + coefficients[i];
            return sum;
        }

        /// <summary>
        /// Returns the Chebyshev polynomial of the first kind of degree n.
        /// </summary>
        public static Func<double, double> ChebyshevT(int n)
        {
            return x =>
            {
                if (Math.Abs(x) <= 1.0)
                    return Math.Cos(n * Math.Acos(x));
                double value = Math.Cosh(n * Elementary.Acosh(Math.Abs(x)));
                return x < 0 && (n & 1) == 1 ? -value : value;
            };
        }

        /// <summary>
        /// Returns the modified Bessel function of the second kind of real order at x &gt; 0,
        /// from K(nu, x) = integral over t &gt;= 0 of exp(-x cosh t) cosh(nu t) (trapezoid rule,
        /// which converges geometrically for this integrand when the step is small against 1/sqrt(x)).
        /// </summary>
        public static double BesselK(double order, double x)
        {
            if (x <= 0)
                return x == 0 ? double.PositiveInfinity : double.NaN;
            double h = Math.Min(0.05, 0.5 / Math.Sqrt(x));
            double nu = Math.Abs(order);
            // exp(-x) is taken out of the sum so that large x does not underflow the terms.
            double sum = 0.5;
            for (int k = 1; ; k++)
            {
                double t = k * h;
                double term = Math.Exp(-x * (Math.Cosh(t) - 1) + nu * t) * 0.5 * (1 + Math.Exp(-2 * nu * t));
                sum += term;
                if (term < 1e-17 * sum)
                    break;
            }
            return h * sum * Math.Exp(-x);
        }

        /// <summary>
        /// Returns the value t with P(T &lt;= t) = p for Student's t distribution.
        /// </summary>
        public static double StudentsTInverseCDF(double p, double degreesOfFreedom)
        {
            if (p <= 0) return double.NegativeInfinity;
            if (p >= 1) return double.PositiveInfinity;
            if (p == 0.5) return 0.0;
            double x = GammaFunctions.InverseRegularizedBeta(0.5 * degreesOfFreedom, 0.5, 2 * Math.Min(p, 1 - p));
            double t = Math.Sqrt(degreesOfFreedom * (1 - x) / x);
            return p < 0.5 ? -t : t;
        }
    }
}
