using System;
using System.Threading.Tasks;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Statistics
{
    public partial class SimpleRegressionModel
    {
        /// <summary>
        /// Fits the line y = a + b t(x) by least squares, with t the logarithm (logarithmic and power kinds), the
        /// reciprocal (inverse kind) or the identity; the power and exponential kinds fit the logarithm of y, and their
        /// scale a is the exponential of the fitted intercept (its variances by the delta method).
        /// </summary>
        protected override void FitCore(ModelInput input, ParallelOptions parallelOptions)
        {
            bool logY = kind == SimpleRegressionKind.Power || kind == SimpleRegressionKind.Exponential;
            Func<double, double> tx = kind == SimpleRegressionKind.Logarithmic || kind == SimpleRegressionKind.Power ? Math.Log
                : kind == SimpleRegressionKind.Inverse ? (v => 1 / v) : (v => v);
            var x = input.Features.AsVector<double>();
            var y = input.Targets.AsVector<double>();
            var linear = ModelInput.Create();
            linear.Features.Populate(new[] { x.Map(tx) }, noIntercept || !input.Features.HasIntercept);
            linear.Targets.Populate(logY ? y.Map(Math.Log) : y);
            linear.Weights.Populate(input.Weights.AsVector<double>());

            var fitter = new Fitter();
            fitter.Fit(linear);
            Diagnostics = fitter.Diagnostics;
            var parameters = fitter.Regressor.ParameterVector;
            bool fittedIntercept = !fitter.NoIntercept;
            if (logY && fittedIntercept)
            {
                // a = exp(c): Var(a) = a^2 Var(c), Cov(a, b) = a Cov(c, b).
                double scale = Math.Exp(parameters.Values[0]);
                var values = parameters.Values.ToDenseVector();
                values[0] = scale;
                values.Index = parameters.Index;
                var covariance = Matrix.CreateSymmetric<double>(values.Length);
                for (int j = 0; j < values.Length; j++)
                    for (int i = 0; i <= j; i++)
                        covariance[i, j] = parameters.CovarianceMatrix[i, j] * (i == 0 ? scale : 1) * (j == 0 ? scale : 1);
                parameters = new ParameterVector(values, covariance, parameters.Distribution);
            }
            Regressor = new LinearParameterFunction(parameters, !fittedIntercept);
            base.RegressionKernel = new SimpleRegressionKernel(parameters, kind, !fittedIntercept);
        }

        sealed class Fitter : ModelFitter<LinearParameterFunction, FitCalculations<double>>
        {
            public Fitter() : base(false) { }
        }
    }
}

namespace Extreme.DataAnalysis.Models
{
    public abstract partial class RegressionModel
    {
        /// <summary>The fitted function a model predicts with, when it is not the linear combination of the features.</summary>
        internal ModelKernel RegressionKernel { get; set; }

        /// <summary>A fitted prediction function over a parameter vector.</summary>
        internal abstract class ModelKernel
        {
            protected ModelKernel(ParameterVector parameters, bool noIntercept)
            {
                Parameters = parameters;
                NoIntercept = noIntercept;
            }

            public ParameterVector Parameters { get; }

            /// <summary>Whether every parameter multiplies a feature (no intercept).</summary>
            public bool NoIntercept { get; }

            public abstract double PredictCore(Vector<double> features, bool includesIntercept);

            public abstract Vector<double> PredictCore(Matrix<double> features, bool includesIntercept);
        }
    }
}
