using System;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics
{
    public partial class NonlinearRegressionModel
    {
        private partial class NonlinearRegressionModelFitter
        {
            /// <summary>
            /// Fits the model's curve to the (weighted) observations by nonlinear least squares: the parameters with the
            /// covariance matrix s^2 (J'WJ)^-1 and Student t statistics on n - p degrees of freedom, the residuals, and
            /// the analysis of variance about the mean of the response.
            /// </summary>
            public override void Fit(ModelInput input)
            {
                if (input == null) throw new ArgumentNullException(nameof(input));
                InputSchema = input.Features.ExpandedSchema;
                var x = input.Features.AsMatrix<double>().GetColumn(0);
                var y = input.Targets.AsVector<double>();
                var weights = input.Weights.AsVector<double>();

                var curve = Options.Curve;
                var fitter = Options.Fitter;
                fitter.Curve = curve;
                fitter.XValues = x;
                fitter.YValues = y;
                if (weights != null) fitter.WeightVector = weights;
                fitter.Fit();

                int n = y.Length, p = curve.Parameters.Count, df = n - p;
                var estimates = fitter.BestFitParameters.Clone();
                estimates.Index = Index.Create(Enumerable.Range(0, p).Select(i => "p" + i));
                var covariance = fitter.GetVarianceCovarianceMatrix();
                var parameters = new ParameterVector(estimates, covariance, new StudentTDistribution(Math.Max(df, 1)));
                Regressor = new FittedSimpleNonlinearRegressor(parameters, curve);

                var predicted = Vector.Create<double>(n, i => curve.ValueAt(x[i]));
                var residuals = y - predicted;
                double rss = residuals.NormSquared(), mean = y.Mean(), tss = 0;
                for (int i = 0; i < n; i++) tss += (y[i] - mean) * (y[i] - mean);
                Diagnostics = new RegressionDiagnostics<double>
                {
                    PredictedValues = predicted,
                    Residuals = residuals,
                    ResidualSumOfSquares = rss,
                    DegreesOfFreedom = df,
                    ErrorVariance = df > 0 ? rss / df : double.NaN,
                    LogLikelihood = -0.5 * n * (Math.Log(2 * Math.PI * rss / n) + 1),
                    AnovaTable = new AnovaTable(n - 1, tss, df, rss)
                };
            }
        }
    }
}
