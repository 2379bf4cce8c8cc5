using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Statistics.TimeSeriesAnalysis
{
    /// <summary>Estimates of autoregressive moving average (ARMA) models.</summary>
    internal static class ArimaModel
    {
        /// <summary>
        /// Method-of-moments estimates of an ARMA(<paramref name="arOrder"/>, <paramref name="maOrder"/>) model
        /// x(t) = c + sum phi(i) x(t - i) + a(t) - sum theta(j) a(t - j) from the autocorrelations <paramref name="acf"/>
        /// (lags 0 to at least <paramref name="arOrder"/> + <paramref name="maOrder"/>) of <paramref name="series"/>:
        /// the autoregressive part from the extended Yule-Walker equations, the moving average part by the linear
        /// iteration on the autocovariances of the autoregressive residual series.
        /// </summary>
        /// <param name="arCoefficients">1, -phi(1), ..., -phi(<paramref name="arOrder"/>).</param>
        /// <param name="maCoefficients">1, theta(1), ..., theta(<paramref name="maOrder"/>).</param>
        /// <param name="constant">The constant c.</param>
        /// <param name="innovationVariance">The variance of a(t).</param>
        internal static void CalibrateArmaModel(int arOrder, int maOrder, Vector<double> series, Vector<double> acf,
            out DenseVector<double> arCoefficients, out DenseVector<double> maCoefficients, out double constant, out double innovationVariance)
        {
            int m = arOrder, q = maOrder;
            double mean = series.Mean();
            double variance = (series - mean).NormSquared() / series.Length;

            // rho(k) = sum phi(i) rho(k - i) for the lags k beyond the moving average order.
            var phi = m == 0 ? Vector.Create<double>(0)
                : Matrix.Create<double>(m, m, (r, i) => acf[Math.Abs(q + r - i)]).Solve(Vector.Create<double>(m, r => acf[q + 1 + r]));
            arCoefficients = Vector.Create<double>(m + 1, i => i == 0 ? 1.0 : -phi[i - 1]);

            // Autocovariances of w(t) = x(t) - sum phi(i) x(t - i), lags 0 to q.
            var w = new double[q + 1];
            for (int j = 0; j <= q; j++)
                for (int i = 0; i <= m; i++)
                    for (int k = 0; k <= m; k++)
                        w[j] += arCoefficients[i] * arCoefficients[k] * variance * acf[Math.Abs(j + i - k)];

            // c(j) = sigma^2 (-theta(j) + theta(1) theta(j + 1) + ... + theta(q - j) theta(q)).
            var theta = new double[q + 1];
            double sigma2 = w[0];
            for (int iteration = 0; iteration < 100; iteration++)
            {
                double sum = 1;
                for (int j = 1; j <= q; j++) sum += theta[j] * theta[j];
                sigma2 = w[0] / sum;
                double change = 0;
                for (int j = q; j >= 1; j--)
                {
                    double next = -w[j] / sigma2;
                    for (int i = 1; i <= q - j; i++) next += theta[i] * theta[i + j];
                    change = Math.Max(change, Math.Abs(next - theta[j]));
                    theta[j] = next;
                }
                if (change < 1e-10) break;
            }
            // The iteration does not converge for every series: the moving average part then starts at zero.
            if (Array.Exists(theta, t => double.IsNaN(t) || double.IsInfinity(t) || Math.Abs(t) >= 1))
            {
                theta = new double[q + 1];
                sigma2 = w[0];
            }
            theta[0] = 1;
            maCoefficients = Vector.Create<double>(theta, true, ArrayMutability.MutableValues);
            constant = mean * (1 - phi.Sum());
            innovationVariance = sigma2;
        }
    }
}
