using System;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics;

namespace Extreme.Statistics
{
    // The case and parameter diagnostics of a linear regression, computed from the fit the first time they are read.
    public partial class LinearRegressionModel
    {
        /// <summary>
        /// Fills the leverage of each observation (w x' (X'WX)^-1 x, with (X'WX)^-1 the parameters' covariance matrix
        /// over the error variance), the variance inflation factors (the diagonal of the inverse of the correlation
        /// matrix of the features; 0 for the constant) and the coefficient of variation (100 s / mean of y).
        /// </summary>
        internal override void PopulateResidualVariables()
        {
            base.PopulateResidualVariables();
            var diagnostics = (LinearDiagnostics)Diagnostics;
            if (diagnostics.leverage != null) return;

            var parameters = Parameters;
            var features = IndependentVariables;
            var weights = Data.Weights.AsVector<double>();
            var indexes = ModelAdapter.Indexes;
            bool intercept = parameters.Length > indexes.Length;
            int p = parameters.Length, n = DependentVariable.Length;
            var inverse = parameters.CovarianceMatrix * (1 / diagnostics.ErrorVariance);
            Func<int, int, double> x = (i, j) => intercept ? (j == 0 ? 1.0 : features[i, indexes[j - 1]]) : features[i, indexes[j]];

            diagnostics.leverage = Vector.Create<double>(n, i =>
            {
                double h = 0;
                for (int a = 0; a < p; a++)
                    for (int b = 0; b < p; b++) h += x(i, a) * inverse[a, b] * x(i, b);
                return (weights == null ? 1.0 : weights[i]) * h;
            });

            var vif = Vector.Create<double>(p);
            if (indexes.Length > 0)
            {
                var columns = indexes.Select(j => features.GetColumn(j)).ToArray();
                var correlation = Matrix.Create<double>(columns.Length, columns.Length, (a, b) => Stats.Correlation(columns[a], columns[b]));
                var correlationInverse = correlation.GetInverse();
                for (int j = 0; j < columns.Length; j++) vif[j + (intercept ? 1 : 0)] = correlationInverse[j, j];
            }
            vif.Index = parameters.Index;
            diagnostics.VarianceInflationFactors = vif;
            diagnostics.coefficientOfVariation = 100 * StandardError / DependentVariable.Mean();
        }
    }
}
