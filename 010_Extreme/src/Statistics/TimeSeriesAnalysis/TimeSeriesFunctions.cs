/*
 * Extension methods for analysing a series held in a Vector<double>. They cover autocovariance and
 * autocorrelation up to a lag, and a data frame of ACF values with Bartlett-formula confidence
 * bands and Ljung-Box Q. They also cover partial autocorrelation computed from an ACF,
 * differencing, and the Durbin-Watson statistic. AutocorrelationFunction normalises
 * AutoCovarianceFunction by its lag-0 value, GetAutocorrelationFunctionInfo builds on that result,
 * and PartialAutocorrelationFunction takes such a normalised ACF as its input. Every method builds
 * a new result, except Difference with order 0, which returns its input.
 */
using System;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;
using Extreme.Statistics;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Tests;

namespace Extreme.Statistics.TimeSeriesAnalysis
{
    /// <summary>
    /// Provides static methods for time series variables.
    /// </summary>
    public static class TimeSeriesFunctions
    {
        /// <summary>
        /// Returns the autocovariance function of the specified variable.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="order">The order (lag) for which to compute the autocovariance.</param>
        /// <returns>The autocovariance function</returns>
        public static Vector<double> AutoCovarianceFunction(this Vector<double> variable, int order)
        {
            if (variable == null) throw new ArgumentNullException("variable");

            // order may equal the length; the lag-n entry then stays 0, because no start index
            // leaves n+1 values.
            if (order < 0 || order > variable.Length)
                throw new ArgumentOutOfRangeException("order");

            var n = variable.Length;
            // Centering first makes each product a deviation product about the sample mean.
            var centeredVariable = (variable - variable.Mean()).AsDenseVector();
            var centeredValues = centeredVariable.Storage;
            var result = new double[order + 1];
            // Each pass scales the values from i onward by centeredValues[i] and adds the first
            // min(order+1, n−i) of them into result. Afterwards, result[k] holds the sum of
            // products of centered values k steps apart.
            for (int i = 0; i < n; i++)
            {
                LinearAlgebraOperations.MultiplyAndAddInPlace(
                    Math.Min(order + 1, n - i),
                    centeredValues[i],
                    centeredValues.From(i),
                    result);
            }
            // The sums are not divided by n; AutocorrelationFunction divides by lag 0, so this
            // scale cancels there.
            return Vector.Create<double>(result, true, ArrayMutability.MutableStructure);
        }

        public static Vector<double> AutocorrelationFunction(this Vector<double> variable, int order)
        {
            var autocovariance = AutoCovarianceFunction(variable, order);
            // Dividing by the lag-0 sum makes lag 0 exactly 1. For a constant series that sum is
            // 0, and the entries become NaN.
            autocovariance.MultiplyInPlace(1 / autocovariance[0]);
            return autocovariance;
        }

        public static DataFrame<long, string> GetAutocorrelationFunctionInfo(this Vector<double> variable, int order = 40,
            bool confidenceIntervals = true, double confidenceLevel = 0.95, bool ljungBoxQ = false)
        {
            if (variable == null) throw new ArgumentNullException("variable");

            if (order < 0 || order > variable.Length)
                throw new ArgumentOutOfRangeException("order");

            var acfInfo = new DataFrame<long, string>();
            var autocorrelation = variable.AutocorrelationFunction(order);
            acfInfo.AddColumn("ACF", autocorrelation);

            var n = variable.Length;
            if (confidenceIntervals)
            {
                // Lag 0 gets no band, because its autocorrelation is 1 by construction; lag 1
                // keeps the base variance 1/n.
                var errors = Vector.Create<double>(order + 1, i => 1.0 / n, ArrayMutability.MutableValues);
                errors[0] = 0;
                var acfSquaresSum = 0.0;
                // Lag k ≥ 2 gets variance (1 + 2Σr_j²)/n over lags 1 to k−1. For example, n = 100
                // and r₁ = 0.5 give lag 2 the value 1.5/100.
                for (int k = 2; k < errors.Length; k++)
                {
                    acfSquaresSum += Math.Pow(autocorrelation[k - 1], 2);
                    errors[k] *= (1 + 2 * acfSquaresSum);
                }

                // This is the two-sided normal quantile; a 0.95 level looks up 0.975, about 1.96.
                var delta = NormalDistribution.Standard.InverseDistributionFunction(0.5 + 0.5 * confidenceLevel)
                    * Vector.Sqrt(errors);
                acfInfo.AddColumn(string.Format("Lower {0:0F}%", confidenceLevel * 100),
                    autocorrelation - delta);
                acfInfo.AddColumn(string.Format("Upper {0:0F}%", confidenceLevel * 100),
                    autocorrelation + delta);
            }

            if (ljungBoxQ)
            {
                // Ljung-Box Q at lag h is n(n+2) times the running sum of r_k^2 / (n-k), built
                // here by a cumulative sum after zeroing lag 0. At lag n, r_n is 0 and the divisor 1
                // keeps that term 0.
                var q = Vector.ElementwiseDivide(
                    Vector.ElementwisePow(autocorrelation, 2),
                    Vector.Create<double>(autocorrelation.Length, k => Math.Max(n - (double)k, 1.0), ArrayMutability.MutableValues));
                q[0] = 0;
                q.CumulativeSumInPlace();
                q.MultiplyInPlace(n * (n + 2.0));
                acfInfo.AddColumn("Q", q);
                // Lag k is referred to chi-square with k degrees of freedom; lag 0, whose Q is 0,
                // gets p = 1.
                var p = Vector.Create<double>(q.Length, k => k == 0 ? 1.0 :
                    new ChiSquareDistribution(k).RightTailProbability(q[k]), ArrayMutability.MutableValues);
                acfInfo.AddColumn("PQ", p);
            }
            return acfInfo;
        }

        /// <summary>
        /// Runs the Durbin-Levinson recursion on an autocorrelation sequence, which needs acf[0] =
        /// 1 and at least two entries. alpha[k] becomes the partial autocorrelation at lag k.
        /// </summary>
        public static Vector<double> PartialAutocorrelationFunction(this Vector<double> acf)
        {
            int order = acf.Length - 1;
            double[] alpha = new double[acf.Length];
            alpha[0] = 1;
            alpha[1] = acf[1];

            // kProd is the product of (1 − φ_jj²) over the lags done so far, the relative one-step
            // prediction error variance. kLast is the latest φ_kk.
            double kProd = 1;
            double kLast = alpha[1];
            var buffer = acf.AsDenseVector().Storage.Values;
            var buffer1 = new double[buffer.Length];
            var buffer2 = new double[buffer.Length];

            var valueOps = CoreImplementations<double>.FullLinearAlgebra;
            buffer1[1] = acf[1];

            for (int k = 1; k < order; k++)
            {
                kProd = (1 - kLast * kLast) * kProd;
                // buffer.From(k, −1) walks r_k down to r_1, while buffer1[1..k] holds φ_k,1…φ_k,k,
                // so the dot product is Σ φ_k,j·r_{k+1−j}.
                kLast = (buffer[k + 1] -
                    valueOps.DotProduct(k, buffer.From(k, -1), buffer1.From(1, 1))) / kProd;

                // buffer2 keeps the new coefficients separate, because each update reads
                // buffer1[k+1−j], which an in-place pass would already have overwritten.
                for (int j = 1; j <= k; j++)
                {
                    buffer2[j] = buffer1[j] - kLast * buffer1[k + 1 - j];
                }
                for (int j = 1; j <= k; j++)
                {
                    buffer1[j] = buffer2[j];
                }
                alpha[k + 1] = buffer1[k + 1] = kLast;
            }

            return ArrayMath.AsVector(alpha, ArrayMutability.MutableStructure);
        }

        public static Vector<double> Difference(this Vector<double> variable)
        {
            return Difference(variable, 1);
        }

        public static Vector<double> Difference(this Vector<double> variable, int order)
        {
            if (variable == null) throw new ArgumentNullException("variable");
            if (order < 0) throw new ArgumentOutOfRangeException("order");
            if (variable.Length <= order) throw new InsufficientDataException(order + 1, variable.Length);

            var v = variable;
            switch (order)
            {
                case 0:
                    return v;
                case 1:
                    var difference = new double[v.Length - 1];
                    for (int i = 0; i < difference.Length; i++)
                    {
                        difference[i] = v[i + 1] - v[i];
                    }
                    return Vector.Create(difference);
                default:
                    // Builds binomial coefficients with alternating signs. For order 3,
                    // coefficients[1..2] become −3 and 3 and sign ends at −1, so each result is
                    // −(v[i] − 3v[i+1] + 3v[i+2] − v[i+3]) = v[i+3] − 3v[i+2] + 3v[i+1] − v[i].
                    var coefficients = new double[order];
                    var c = (double)order;
                    int sign = -1;

                    for (int k = 1; k < coefficients.Length; k++)
                    {
                        coefficients[k] = sign * c;
                        sign = -sign;
                        c *= order - k;
                        c /= k + 1;
                    }

                    var result = new double[v.Length - order];
                    for (int i = 0; i < result.Length; i++)
                    {
                        result[i] = v[i];
                        for (int k = 1; k < coefficients.Length; k++)
                        {
                            result[i] += v[i + k] * coefficients[k];
                        }
                        // The last term's sign and the final flip make the newest value enter with
                        // +1. For order 2, sign is 1 and the result is v[i] − 2v[i+1] + v[i+2].
                        result[i] += sign * v[i + order];
                        result[i] *= sign;
                    }

                    return Vector.Create(result);
            }
        }

        /// <summary>
        /// Returns the Durbin-Watson statistic for the specified residuals.
        /// </summary>
        public static double DurbinWatsonStatistic(Vector<double> residuals)
        {
            if (residuals == null) throw new ArgumentNullException("residuals");

            var d = residuals;
            var sum = 0.0;

            // Sums squared successive differences. For residuals 1 and −1 the sum is 4 and the
            // squared norm is 2, so the statistic is 2.
            for (int t = 1; t < d.Length; t++)
            {
                var x = d.GetValue(t) - d.GetValue(t - 1);
                sum += x * x;
            }

            return sum / d.NormSquared();
        }
    }
}
