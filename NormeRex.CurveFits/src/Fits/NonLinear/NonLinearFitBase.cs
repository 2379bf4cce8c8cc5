using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Optimization;
using NormeRex.CurveFits.Data;

namespace NormeRex.CurveFits.Fits.NonLinear
{
    /// <summary>
    /// Weighted nonlinear least squares (Levenberg-Marquardt) of one model. A coefficient with
    /// limits is fitted through a transform that keeps it inside them.
    /// </summary>
    public abstract class NonLinearFitBase
    {
        protected NonLinearFitBase(CurveFitData data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        protected CurveFitData Data { get; }

        protected double[] Xs => Data.Select(p => p.X).ToArray();

        protected double[] Ys => Data.Select(p => p.Y).ToArray();

        /// <summary>Coefficient names, in the order of the model's curve constructor.</summary>
        protected abstract IReadOnlyList<string> ParameterNames { get; }

        protected abstract double Evaluate(double[] parameters, double x);

        protected abstract double[] InitialEstimates();

        protected virtual double?[] LowerLimits => null;

        protected virtual double?[] UpperLimits => null;

        public FitResult Fit()
        {
            try
            {
                var names = ParameterNames;
                if (Data.Count < names.Count)
                    return FitResult.Failed($"At least {names.Count} data points are needed to fit {names.Count} coefficients.");
                if (Data.Any(p => p.Weight < 0 || double.IsNaN(p.Weight)))
                    return FitResult.Failed("Weights cannot be negative.");
                var parameters = Minimize(InitialEstimates());
                if (parameters.Any(p => double.IsNaN(p) || double.IsInfinity(p)))
                    return FitResult.Failed("The fit did not converge.");
                return FitResult.Succeeded(new CurveFitBase(
                    names.Select((name, i) => new FitParameter(name, parameters[i])),
                    Goodness(parameters)));
            }
            catch (Exception e) when (e is NonLinearFitException || e is ArithmeticException || e is ArgumentException)
            {
                return FitResult.Failed(e.Message);
            }
        }

        private double[] Minimize(double[] start)
        {
            var n = start.Length;
            var lower = LowerLimits ?? new double?[n];
            var upper = UpperLimits ?? new double?[n];
            var transforms = Enumerable.Range(0, n).Select(i => new Limits(lower[i], upper[i])).ToArray();
            Func<double[], double[]> external = q => q.Select((v, i) => transforms[i].ToExternal(v)).ToArray();

            var model = ObjectiveFunction.NonlinearModel(
                (q, x) => Evaluate(external(q.ToArray()), x),
                Vector<double>.Build.DenseOfArray(Xs),
                Vector<double>.Build.DenseOfArray(Ys),
                Vector<double>.Build.DenseOfEnumerable(Data.Select(p => p.Weight)));
            var initial = Vector<double>.Build.DenseOfEnumerable(start.Select((v, i) => transforms[i].ToInternal(v)));
            var result = new LevenbergMarquardtMinimizer(maximumIterations: 2000).FindMinimum(model, initial);
            if (result.ReasonForExit == ExitCondition.InvalidValues)
                throw new NonLinearFitException("The fit did not converge: the model gave invalid values.");
            return external(result.MinimizingPoint.ToArray());
        }

        private GoodnessMeasures Goodness(double[] parameters)
        {
            var weights = Data.Select(p => p.Weight).ToArray();
            var sumW = weights.Sum();
            var mean = Data.Sum(p => p.Weight * p.Y) / sumW;
            var sse = Data.Sum(p => p.Weight * Math.Pow(p.Y - Evaluate(parameters, p.X), 2));
            var sst = Data.Sum(p => p.Weight * Math.Pow(p.Y - mean, 2));
            var dof = Data.Count - parameters.Length;
            return new GoodnessMeasures(new[]
            {
                new GoodnessMeasure(GoodnessMeasureType.SME, "SME", dof > 0 ? Math.Sqrt(sse / dof) : double.NaN),
                new GoodnessMeasure(GoodnessMeasureType.RSquared, "R2", 1 - sse / sst),
                new GoodnessMeasure(GoodnessMeasureType.SSE, "SSE", sse)
            });
        }

        /// <summary>
        /// Maps an unbounded internal value onto [lower, upper] (sine), [lower, inf) or (-inf, upper] (square root).
        /// </summary>
        private class Limits
        {
            private readonly double? _lower, _upper;

            public Limits(double? lower, double? upper)
            {
                if (lower > upper)
                    throw new NonLinearFitException($"The minimum {lower} is greater than the maximum {upper}.");
                _lower = lower;
                _upper = upper;
            }

            public double ToExternal(double q)
            {
                if (_lower.HasValue && _upper.HasValue)
                    return _lower.Value + (_upper.Value - _lower.Value) * (Math.Sin(q) + 1) / 2;
                if (_lower.HasValue)
                    return _lower.Value - 1 + Math.Sqrt(q * q + 1);
                if (_upper.HasValue)
                    return _upper.Value + 1 - Math.Sqrt(q * q + 1);
                return q;
            }

            public double ToInternal(double p)
            {
                if (_lower.HasValue && _upper.HasValue)
                {
                    if (_lower.Value == _upper.Value)
                        return 0;
                    var t = 2 * (Clamp(p) - _lower.Value) / (_upper.Value - _lower.Value) - 1;
                    return Math.Asin(Math.Max(-0.999, Math.Min(0.999, t)));
                }
                if (_lower.HasValue)
                    return Math.Max(0.1, Math.Sqrt(Math.Pow(Math.Max(p, _lower.Value) - _lower.Value + 1, 2) - 1));
                if (_upper.HasValue)
                    return Math.Max(0.1, Math.Sqrt(Math.Pow(_upper.Value - Math.Min(p, _upper.Value) + 1, 2) - 1));
                return p;
            }

            private double Clamp(double p) => Math.Max(_lower ?? p, Math.Min(_upper ?? p, p));
        }
    }

    public class FitResult
    {
        public bool Success { get; private set; }

        public string ErrorMessage { get; private set; }

        public CurveFitBase Fit { get; private set; }

        internal static FitResult Succeeded(CurveFitBase fit) => new FitResult { Success = true, Fit = fit };

        internal static FitResult Failed(string errorMessage) => new FitResult { ErrorMessage = errorMessage };
    }
}
