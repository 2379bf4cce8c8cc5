using System;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.TimeSeriesAnalysis {
    /// <summary>
    /// Provides various time series analysis functions.
    /// </summary>
    public static class TimeSeriesFunctions {
        /// <summary>
        /// Computes the autocovariance function for the specified variable and order.
        /// </summary>
        /// <param name="variable">The variable for which to compute the autocovariance function.</param>
        /// <param name="order">The maximum lag for which to compute the autocovariance.</param>
        /// <returns></returns>
        public static Vector<double> AutoCovarianceFunction(this Vector<double> variable, int order) {
            CF.O(variable, "variable");
            // order may equal the length, but the sums then have no terms for the top lag.
            if (order < 0 || order > variable.Length) {
                throw new ArgumentOutOfRangeException("order");
            }

            int n = variable.Length;
            // Centered copy, so the input vector is not changed.
            var prenTilde = (variable - variable.Mean()).AsDenseVector().Storage;
            // Sums from m = 0 to order, of the term variable[m] * variable[m + h] up to h = order
            var guhTilde = new double[order + 1];
            for (int m = 0; m < n; ++m) {
                // Adds x[m]*x[m+h] for h up to order, cut short near the end of the series.
                LinearAlgebraOperations.MultiplyAndAddInPlace(
                    System.Math.Min(order + 1, n - m), prenTilde[m], prenTilde.From(m), guhTilde);
            }
            return Vector.Create<double>(guhTilde, true, ArrayMutability.MutableStructure).MultiplyInPlace(1.0 / n);
        }

        /// <summary>
        /// Computes the autocorrelation function for the specified variable and order.
        /// </summary>
        /// <param name="variable">The variable for which to compute the autocovariance function.</param>
        /// <param name="order">The maximum lag for which to compute the autocovariance.</param>
        public static Vector<double> AutocorrelationFunction(this Vector<double> variable, int order) {
            Vector<double> acf = variable.AutoCovarianceFunction(order);
            // Normalizing by lag 0 cancels the 1/n; a constant series gives a zero
            // division.
            acf.MultiplyInPlace(1 / acf[0]);
            return acf;
        }

        /// <summary>
        /// Gets a data frame containing the autocorrelation function of this time series, and optionally
        /// upper and lower confidence limits for the autocorrelation coefficients and the Ljung-Box Q statistics.
        /// </summary>
        /// <param name="variable">The variable for which to compute the autocovariance function.</param>
        /// <param name="order">The maximum lag for which to compute the autocovariance function.</param>
        /// <param name="confidenceIntervals">If set to <c>true</c>, include confidence intervals.</param>
        /// <param name="confidenceLevel">The confidence level to use if confidence intervals are requested.</param>
        /// <param name="ljungBoxQ">if set to <c>true</c> \, the Ljung-Box Q statistic will be computed.</param>
        /// <returns></returns>
        public static DataFrame<long, string> GetAutocorrelationFunctionInfo(this Vector<double> variable,
            int order = 40, bool confidenceIntervals = true, double confidenceLevel = 0.95, bool ljungBoxQ = false) {
            CF.O(variable, "variable");
            CF.O(order, 0, "order");
            // Clamped so AutoCovarianceFunction accepts it.
            order = System.Math.Min(order, variable.Length);
            var result = new DataFrame<long, string>();
            // Compute the auto-correlation function
            Vector<double> acf = variable.AutocorrelationFunction(order);
            result.AddColumn<double>("ACF", acf);
            // Sample size
            long n = variable.Length;
            if (confidenceIntervals) {
                // Compute cofidence limits
                // We use Bartlett's formula to compute approximate standard deviations for the lagged autocorrelation
                // coefficients under the hypothesis that the original values are independent.
                DenseVector<double> lagSquared = Vector.Create<double>(acf.Length, lag => 1.0 / n,
                    ArrayMutability.MutableValues);
                lagSquared[0] = 0;                      // Exclude zero lag
                double acSquared = 0;
                for (int i = 2; i < lagSquared.Length; ++i) {
                    acSquared += Elementary.Pow(acf[i - 1], 2);
                    // Bartlett variance for lag i: (1 + 2Σ_{j<i} r_j²)/n. Lag 1 keeps 1/n.
                    lagSquared[i] *= (1 + 2 * acSquared);
                }
                Vector<double> conf = Statistics.Distributions.NormalDistribution.Standard.InverseDistributionFunction(
                    1 - 0.5 * (1 - confidenceLevel)) * Vector.Sqrt(lagSquared);
                result.AddColumn<double>(string.Format("Lower {0:0F}%", confidenceLevel * 100), acf - conf);
                result.AddColumn<double>(string.Format("Upper {0:0F}%", confidenceLevel * 100), acf + conf);
            }
            if (ljungBoxQ) {
                // Ljung-Box Q statistics
                Vector<double> q = Vector.ElementwiseDivide(Vector.ElementwisePow(acf, 2),
                    Vector.Create<double>(acf.Length, j => System.Math.Max(n - j, 1), ArrayMutability.MutableValues));
                // Lag 0 has correlation 1 and is excluded from the sum. At lag n the correlation is 0,
                // and the divisor 1 keeps that term 0.
                q[0] = 0;
                q.CumulativeSumInPlace();
                q.MultiplyInPlace(n * (n + 2));
                result.AddColumn<double>("Q", q);

                // Chi-squared p-values of Q Statistics
                var pValues = Vector.Create<double>(q.Length, j =>
                    j == 0 ? 1 : new ChiSquareDistribution(j).RightTailProbability(q[j]), ArrayMutability.MutableValues);

                result.AddColumn<double>("PQ", pValues);
            }
            return result;
        }

        /// <summary>
        /// Gets the partial autocorrelation function for the specified time series and order.
        /// </summary>
        /// <param name="acf">The autocorrelation function.</param>
        /// <returns></returns>
        public static Vector<double> PartialAutocorrelationFunction(this Vector<double> acf) {
            int nLag = acf.Length - 1;
            double[] pacf = new double[acf.Length];
            pacf[0] = 1;
            // Needs at least two ACF entries; the recursion below is Durbin-Levinson.
            pacf[1] = acf[1];
            double varr = 1;
            double phi = pacf[1];

            double[] rho = acf.AsDenseVector().Storage.Values;

            var phiOld = new double[rho.Length];
            var phiNew = new double[rho.Length];
            var ops = Mathematics.CoreImplementations<double>.LinearAlgebra;

            phiOld[1] = acf[1];
            for (int k = 1; k < nLag; ++k) {
                // Innovation variance shrinks by (1 - φ²) with each added lag.
                varr = (1 - phi * phi) * varr;
                // Dot product of rho[k], rho[k-1], ..., rho[1] with phiOld[1..k].
                phi = (rho[k + 1] - ops.DotProduct(k, rho.From(k, -1), phiOld.From(1, 1))) / varr;
                for (int j = 1; j <= k; ++j) {
                    phiNew[j] = phiOld[j] - phi * phiOld[k + 1 - j];
                }
                // The copy is separate because the update above reads phiOld in reverse order.
                for (int j = 1; j <= k; ++j) {
                    phiOld[j] = phiNew[j];
                }
                pacf[k + 1] = phiOld[k + 1] = phi;
            }
            return ArrayMath.AsVector(pacf, ArrayMutability.MutableStructure);
        }

        #region Differencing
        /// <summary>
        /// Computes the first difference of this time series.
        /// </summary>
        /// <returns>A time series containing first differences of the original time series.</returns>
        public static Vector<double> Difference(this Vector<double> variable) {
            return Difference(variable, 1);
        }

        /// <summary>
        /// Computes the <c>n</c>-th difference of this time series.
        /// </summary>
        /// <param name="order">The order of the difference.</param>
        /// <returns>A time series containing <c>n</c>-th differences of the original time series.</returns>
        public static Vector<double> Difference(this Vector<double> variable, int order) {
            CF.O(variable, "variable");
            CF.O(order, 0, "order");
            // The result would be empty, so at least order+1 values are required.
            if (variable.Length <= order) {
                throw new InsufficientDataException(order + 1, variable.Length);
            }
            Vector<double> tmpSeries = variable; 
            switch (order) {
                case 0:
                    return tmpSeries;
                case 1:
                    var diff1 = new double[tmpSeries.Length - 1];
                    for (int i = 0; i < diff1.Length; ++i) {
                        diff1[i] = tmpSeries[i + 1] - tmpSeries[i];
                    }
                    return Vector.Create(diff1);
            }

            var binomial = new double[order];
            double binomialValue = order;
            int oneOrMinusOne = -1;

            // binomial[j] = (-1)^j * C(order, j) for j = 1..order-1. For example, order 3 gives -3
            // and +3.
            for (int j = 1; j < binomial.Length; ++j) {
                binomial[j] = oneOrMinusOne * binomialValue;
                oneOrMinusOne = -oneOrMinusOne;
                binomialValue *= (order - j);
                binomialValue /= (j + 1);
            }

            var newValues = new double[tmpSeries.Length - order];
            for (int i = 0; i < newValues.Length; ++i) {
                newValues[i] = tmpSeries[i];
                for (int j = 1; j < binomial.Length; ++j) {
                    newValues[i] += tmpSeries[i + j] * binomial[j];
                }
                // oneOrMinusOne now equals (-1)^order for the last term; multiplying the sum by it
                // gives the usual forward differences.
                newValues[i] = oneOrMinusOne * (newValues[i] + oneOrMinusOne * tmpSeries[i + order]);
            }
            return Vector.Create(newValues);
        }
        #endregion

        /// <summary>
        /// Computes the Durbin-Watson test statistic for the specified residuals.
        /// </summary>
        /// <param name="residuals">The residuals.</param>
        /// <exception cref="ArgumentNullException">If the argument is null.</exception>
        public static double DurbinWatsonStatistic(this Vector<double> residuals) {
            CF.O(residuals, "residuals");

            Vector<double> u = residuals;
            double numeratorSum = 0;
            for (int n = 1; n < u.Length; ++n) {
                var temp = u.GetValue(n) - u.GetValue(n - 1);
                numeratorSum += temp * temp;
            }
            // Sum of squared successive differences over the sum of squares; near 2 means no
            // first-order autocorrelation.
            return numeratorSum / u.NormSquared();
        }

        /// <summary>
        /// Performs the Augmented Dickey-Fuller Test for Unit Root.
        /// </summary>
        public static AugmentedDickeyFullerTest AugmentedDickeyFullerTest(Vector<double> sample, int order = -1,
            DickeyFullerTestType type = DickeyFullerTestType.ConstandAndTrend) {
            return new AugmentedDickeyFullerTest(sample, order, type);
        }
    }
}
