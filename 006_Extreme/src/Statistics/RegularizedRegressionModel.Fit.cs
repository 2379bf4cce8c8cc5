using System;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics;

namespace Extreme.Statistics
{
    public partial class RegularizedRegressionModel
    {
        private partial class EFModelFitter
        {
            /// <summary>
            /// Fits the elastic net by cyclic coordinate descent: minimizes (1/2n) sum w(i) (y(i) - b0 - x(i)'b)^2
            /// + lambda ((1 - a)/2 |b|^2 + a |b|_1) with lambda the regularization parameter and a the ratio (1 is the
            /// lasso); the weights are scaled to average 1 and the intercept is not penalized.
            /// </summary>
            public override void Fit(ModelInput input)
            {
                if (input == null) throw new ArgumentNullException(nameof(input));
                bool intercept = !NoIntercept && input.Features.HasIntercept;
                InputSchema = input.Features.ExpandedSchema;
                var x = input.Features.AsMatrix<double>();
                var y = input.Targets.AsVector<double>();
                int n = x.RowCount, k = x.ColumnCount;
                var weights = input.Weights.AsVector<double>();
                WeightVector = weights == null ? Vector.CreateConstant(n, 1.0) : weights * (n / weights.Sum());
                var w = WeightVector;

                // Center on the weighted means when there is an intercept.
                var xMeans = Vector.Create<double>(k, j => intercept ? getMean(x.GetColumn(j)) : 0.0);
                double yMean = intercept ? getMean(y) : 0.0;
                var xc = Matrix.Create<double>(n, k, (i, j) => x[i, j] - xMeans[j]);
                var residual = Vector.Create<double>(n, i => y[i] - yMean);
                var scales = Vector.Create<double>(k, j => { double s = 0; for (int i = 0; i < n; i++) s += w[i] * xc[i, j] * xc[i, j]; return s / n; });

                double lambda = Options.RegularizationParameter, ratio = Options.RegularizationRatio;
                var beta = Vector.Create<double>(k);
                for (int iteration = 0; iteration < Options.IterationCount; iteration++)
                {
                    double largestChange = 0;
                    for (int j = 0; j < k; j++)
                    {
                        if (scales[j] == 0) continue;
                        double rho = 0;
                        for (int i = 0; i < n; i++) rho += w[i] * xc[i, j] * residual[i];
                        rho = rho / n + scales[j] * beta[j];
                        double threshold = lambda * ratio;
                        double next = Math.Sign(rho) * Math.Max(0, Math.Abs(rho) - threshold) / (scales[j] + lambda * (1 - ratio));
                        if (Options.RegularizePositive) next = Math.Max(0, next);
                        double change = next - beta[j];
                        if (change == 0) continue;
                        for (int i = 0; i < n; i++) residual[i] -= change * xc[i, j];
                        beta[j] = next;
                        largestChange = Math.Max(largestChange, Math.Abs(change) * Math.Sqrt(scales[j]));
                    }
                    if (largestChange < Options.ConvergenceTolerance) break;
                }

                var names = InputSchema.Where(t => t.Kind != ModelTermKind.Constant).Select(t => t.ToString()).ToList();
                if (intercept) names.Insert(0, ModelTerm.Constant.ToString());
                var estimates = Vector.Create<double>(names.Count, i => intercept ? (i == 0 ? yMean - beta.DotProduct(xMeans) : beta[i - 1]) : beta[i]);
                estimates.Index = Index.Create(names);
                Regressor = new FittedSimpleRegressor(new ParameterVector(estimates), !intercept);

                var predicted = Vector.Create<double>(n, i => y[i] - residual[i]);
                double rss = 0, tss = 0;
                for (int i = 0; i < n; i++) { rss += w[i] * residual[i] * residual[i]; tss += w[i] * (y[i] - yMean) * (y[i] - yMean); }
                int df = n - beta.Count(b => b != 0) - (intercept ? 1 : 0);
                Diagnostics = new RegressionDiagnostics<double>
                {
                    PredictedValues = predicted,
                    Residuals = y - predicted,
                    ResidualSumOfSquares = rss,
                    DegreesOfFreedom = df,
                    ErrorVariance = df > 0 ? rss / df : double.NaN,
                    LogLikelihood = -0.5 * n * (Math.Log(2 * Math.PI * rss / n) + 1),
                    AnovaTable = new AnovaTable(n - (intercept ? 1 : 0), tss, df, rss)
                };
            }
        }
    }
}

namespace Extreme
{
    internal static partial class Arguments
    {
        internal static void CheckLowerBound(double value, double lowerBound, string name)
        {
            if (value < lowerBound) throw new ArgumentOutOfRangeException(name);
        }
    }
}

namespace Extreme.Mathematics
{
    public static partial class Vector
    {
        /// <summary>
        /// <paramref name="length"/> powers of <paramref name="base"/> with exponents evenly spaced from
        /// <paramref name="startExponent"/> to <paramref name="endExponent"/> (the end included when
        /// <paramref name="includeEnd"/> is set).
        /// </summary>
        public static LinearAlgebra.DenseVector<T> CreateLogarithmicRange<T>(int length, double @base, double startExponent,
            double endExponent, bool includeEnd, ArrayMutability mutability)
        {
            double step = (endExponent - startExponent) / (includeEnd ? Math.Max(1, length - 1) : length);
            var result = Create(length, i => (T)Convert.ChangeType(Math.Pow(@base, startExponent + i * step), typeof(T)));
            result.ProtectInPlace(mutability);
            return result;
        }
    }
}
