using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics;
using Extreme.Statistics.Distributions;

namespace Extreme
{
    /// <summary>
    /// Fits a linear model by (weighted) least squares: the estimates solve X'WX b = X'Wy, their covariance matrix is
    /// s^2 (X'WX)^-1 with s^2 the residual sum of squares over its degrees of freedom, and their statistics follow a
    /// Student t distribution with those degrees of freedom.
    /// </summary>
    internal abstract class ModelFitter<TRegressor, TDiagnostics>
        where TRegressor : PU<double>
        where TDiagnostics : RegressionModel.FitCalculations<double>, new()
    {
        protected ModelFitter(bool noIntercept)
        {
            NoIntercept = noIntercept;
        }

        public bool NoIntercept { get; private set; }

        /// <summary>Whether sums of squares are taken about the means (stepwise selection reads this).</summary>
        public bool CenterData { get; set; } = true;

        /// <summary>The feature values of the observations, without the intercept column.</summary>
        public Matrix<double> Features { get; private set; }
        public Vector<double> Targets { get; private set; }
        /// <summary>The observation weights, or null when there are none.</summary>
        public Vector<double> Weights { get; private set; }

        public TRegressor Regressor { get; protected set; }
        public TDiagnostics Diagnostics { get; protected set; }
        public ModelTermCollection InputSchema { get; protected set; }
        public ModelTermCollection ParameterSchema { get; private set; }

        public virtual void Fit(ModelInput input)
        {
            if (input == null) throw new ArgumentNullException("input");
            NoIntercept = NoIntercept || !input.Features.HasIntercept;
            InputSchema = input.Features.ExpandedSchema;
            var terms = InputSchema.Where(t => t.Kind != ModelTermKind.Constant).ToList();

            Targets = input.Targets.AsVector<double>();
            if (Targets == null) throw new InvalidOperationException("The model has no dependent variable.");
            Features = input.Features.AsMatrix<double>() ?? Matrix.Create<double>(Targets.Length, 0);
            Weights = input.Weights.AsVector<double>();
            // A fitter that selects features (stepwise regression) fits only the columns it selects.
            var columns = SelectColumns();
            if (columns != null)
            {
                terms = columns.Select(j => terms[j]).ToList();
                Features = Features.GetColumns(columns);
            }
            if (!NoIntercept) terms.Insert(0, ModelTerm.Constant);
            ParameterSchema = new ModelTermCollection(terms, false);

            int n = Targets.Length, k = Features.ColumnCount, p = k + (NoIntercept ? 0 : 1);
            if (p == 0) throw new InvalidOperationException("The model has no parameters.");
            if (n < p) throw new InsufficientDataException(p, n);
            Func<int, int, double> x = (i, j) => NoIntercept ? Features[i, j] : (j == 0 ? 1.0 : Features[i, j - 1]);
            Func<int, double> w = i => Weights == null ? 1.0 : Weights[i];

            // Normal equations.
            var xtwx = Matrix.Create<double>(p, p);
            var xtwy = Vector.Create<double>(p);
            for (int i = 0; i < n; i++)
            {
                double wi = w(i), yi = Targets[i];
                for (int a = 0; a < p; a++)
                {
                    double xa = wi * x(i, a);
                    xtwy[a] += xa * yi;
                    for (int b = 0; b <= a; b++) xtwx[a, b] += xa * x(i, b);
                }
            }
            for (int a = 0; a < p; a++)
                for (int b = 0; b < a; b++) xtwx[b, a] = xtwx[a, b];
            if (xtwx.IsSingular()) throw new InvalidOperationException("The features are linearly dependent.");
            var inverse = xtwx.GetInverse();
            var estimates = inverse * xtwy;

            // Residuals and sums of squares.
            var predicted = Vector.Create<double>(n);
            double rss = 0, weightSum = 0, weightedY = 0, logWeights = 0;
            for (int i = 0; i < n; i++)
            {
                double yHat = 0;
                for (int a = 0; a < p; a++) yHat += x(i, a) * estimates[a];
                predicted[i] = yHat;
                double e = Targets[i] - yHat, wi = w(i);
                rss += wi * e * e;
                weightSum += wi;
                weightedY += wi * Targets[i];
                logWeights += Math.Log(wi);
            }
            double mean = weightedY / weightSum, tss = 0;
            for (int i = 0; i < n; i++)
            {
                double d = NoIntercept ? Targets[i] : Targets[i] - mean;
                tss += w(i) * d * d;
            }
            int df = n - p;
            double errorVariance = df > 0 ? rss / df : double.NaN;

            var covariance = Matrix.CreateSymmetric<double>(p);
            for (int b = 0; b < p; b++)
                for (int a = 0; a <= b; a++) covariance[a, b] = errorVariance * inverse[a, b];
            var names = Index.Create(ParameterSchema.Select(t => t.ToString()));
            estimates.Index = names;
            var parameters = new ParameterVector(estimates, covariance, new StudentTDistribution(Math.Max(df, 1)));

            var diagnostics = new TDiagnostics();
            diagnostics.PredictedValues = predicted;
            diagnostics.Residuals = Targets - predicted;
            diagnostics.ResidualSumOfSquares = rss;
            diagnostics.DegreesOfFreedom = df;
            diagnostics.ErrorVariance = errorVariance;
            diagnostics.LogLikelihood = -0.5 * n * (Math.Log(2 * Math.PI * rss / n) + 1) + 0.5 * logWeights;
            diagnostics.AnovaTable = new AnovaTable(n - (NoIntercept ? 0 : 1), tss, df, rss);
            Diagnostics = diagnostics;
            Regressor = (TRegressor)(PU<double>)new RegressionModel.LinearParameterFunction(parameters, NoIntercept);
        }

        /// <summary>The columns of <see cref="Features"/> to fit, in order, or null for all of them.</summary>
        protected virtual IList<int> SelectColumns() { return null; }
    }

    internal abstract class ModelFitter<TRegressor, TOptions, TDiagnostics> : ModelFitter<TRegressor, TDiagnostics>
        where TRegressor : PU<double>
        where TDiagnostics : RegressionModel.FitCalculations<double>, new()
    {
        protected ModelFitter(bool noIntercept, TOptions options)
            : base(noIntercept)
        {
            Options = options;
        }

        public TOptions Options { get; }
    }

    /// <summary>The name the models of the other fitter rendering give a fitter with options.</summary>
    internal abstract class RegressionFitter<TRegressor, TOptions, TDiagnostics> : ModelFitter<TRegressor, TOptions, TDiagnostics>
        where TRegressor : PU<double>
        where TDiagnostics : RegressionModel.FitCalculations<double>, new()
    {
        protected RegressionFitter(bool noIntercept, TOptions options) : base(noIntercept, options) { }

        /// <summary>The observation weights, ones when the input has none.</summary>
        protected Vector<double> WeightVector { get; set; }
    }
}
