using System;
using System.Collections.Generic;
using System.Linq;
using NormeRex.CurveFits.Data;
using NormeRex.CurveFits.Fits.NonLinear.Curves;

namespace NormeRex.CurveFits.Fits.NonLinear
{
    /// <summary>The built-in models; each fits the curve of the same name and starts from estimates read off the data.</summary>
    public class FourParameterLogistic : NonLinearFitBase
    {
        public FourParameterLogistic(CurveFitData data) : base(data) { }

        protected override IReadOnlyList<string> ParameterNames => new[] { "InitialValue", "HillSlope", "Center", "FinalValue" };

        protected override double Evaluate(double[] p, double x) => new FourParameterLogisticCurve(p[0], p[1], p[2], p[3]).Y(x);

        protected override double[] InitialEstimates() => Estimates(Data);

        /// <summary>The y values at the smallest and largest x, and the x whose y lies nearest halfway.</summary>
        internal static double[] Estimates(CurveFitData data)
        {
            var sorted = data.OrderBy(p => p.X).ToArray();
            double a = sorted.First().Y, d = sorted.Last().Y;
            var center = sorted.OrderBy(p => Math.Abs(p.Y - (a + d) / 2)).First().X;
            if (center <= 0)
                center = Math.Max(sorted.Where(p => p.X > 0).Select(p => p.X).DefaultIfEmpty(1).Average(), 1e-9);
            return new[] { a, 1, center, d };
        }
    }

    public class FiveParameterLogistic : NonLinearFitBase
    {
        public FiveParameterLogistic(CurveFitData data) : base(data) { }

        protected override IReadOnlyList<string> ParameterNames => new[] { "InitialValue", "HillSlope", "Center", "FinalValue", "AsymmetryFactor" };

        protected override double Evaluate(double[] p, double x) => new FiveParameterLogisticCurve(p[0], p[1], p[2], p[3], p[4]).Y(x);

        /// <summary>Starts from the four-parameter fit of the same data, symmetric.</summary>
        protected override double[] InitialEstimates()
        {
            var fourPl = new FourParameterLogistic(Data).Fit();
            var start = fourPl.Success
                ? fourPl.Fit.FitParameters.Select(p => p.Value)
                : FourParameterLogistic.Estimates(Data);
            return start.Concat(new[] { 1.0 }).ToArray();
        }
    }

    public class Gaussian : NonLinearFitBase
    {
        public Gaussian(CurveFitData data) : base(data) { }

        protected override IReadOnlyList<string> ParameterNames => new[] { "Height", "Centre", "RMSWidth" };

        protected override double Evaluate(double[] p, double x) => new GaussianCurve(p[0], p[1], p[2]).Y(x);

        protected override double[] InitialEstimates()
        {
            var peak = Data.OrderByDescending(p => p.Y).First();
            var positive = Data.Where(p => p.Y > 0).ToArray();
            var width = Math.Sqrt(positive.Sum(p => p.Y * Math.Pow(p.X - peak.X, 2)) / positive.Sum(p => p.Y));
            if (double.IsNaN(width) || width <= 0)
                width = Math.Max((Data.Max(p => p.X) - Data.Min(p => p.X)) / 4, 1);
            return new[] { peak.Y, peak.X, width };
        }
    }

    public class ExponentialBasic : NonLinearFitBase
    {
        public ExponentialBasic(CurveFitData data) : base(data) { }

        protected override IReadOnlyList<string> ParameterNames => new[] { "A", "B", "RateConstant" };

        protected override double Evaluate(double[] p, double x) => new ExponentialBasicCurve(p[0], p[1], p[2]).Y(x);

        protected override double[] InitialEstimates() => ExponentialSeed.Estimate(Data);
    }

    public class ExponentialHalfLife : NonLinearFitBase
    {
        public ExponentialHalfLife(CurveFitData data) : base(data) { }

        protected override IReadOnlyList<string> ParameterNames => new[] { "A", "B", "HalfLife" };

        protected override double Evaluate(double[] p, double x) => new ExponentialHalfLifeCurve(p[0], p[1], p[2]).Y(x);

        protected override double[] InitialEstimates()
        {
            var s = ExponentialSeed.Estimate(Data);
            return new[] { s[0], s[1], -Math.Log(2) / s[2] };
        }
    }

    public class ExponentialDecay : NonLinearFitBase
    {
        public ExponentialDecay(CurveFitData data) : base(data) { }

        protected override IReadOnlyList<string> ParameterNames => new[] { "Y0", "V0", "K" };

        protected override double Evaluate(double[] p, double x) => new ExponentialDecayCurve(p[0], p[1], p[2]).Y(x);

        /// <summary>y = A + B e^(kx) is this model with Y0 = A + B, V0 = B k, K = -k.</summary>
        protected override double[] InitialEstimates()
        {
            var s = ExponentialSeed.Estimate(Data);
            return new[] { s[0] + s[1], s[1] * s[2], -s[2] };
        }
    }

    public class PowerCurve : NonLinearFitBase
    {
        public PowerCurve(CurveFitData data) : base(data) { }

        protected override IReadOnlyList<string> ParameterNames => new[] { "Amplitude", "Exponent" };

        protected override double Evaluate(double[] p, double x) => new PowerCurveCurve(p[0], p[1]).Y(x);

        /// <summary>A straight line through (ln x, ln |y|).</summary>
        protected override double[] InitialEstimates()
        {
            var sign = Data.Sum(p => p.Y) < 0 ? -1 : 1;
            var logs = Data.Where(p => p.X > 0 && p.Y * sign > 0).Select(p => (X: Math.Log(p.X), Y: Math.Log(p.Y * sign))).ToArray();
            if (logs.Length < 2 || logs.All(p => p.X == logs[0].X))
                return new[] { sign * 1.0, 1.0 };
            double mx = logs.Average(p => p.X), my = logs.Average(p => p.Y);
            var slope = logs.Sum(p => (p.X - mx) * (p.Y - my)) / logs.Sum(p => (p.X - mx) * (p.X - mx));
            return new[] { sign * Math.Exp(my - slope * mx), slope };
        }
    }

    public class MichaelisMenten : NonLinearFitBase
    {
        public MichaelisMenten(CurveFitData data) : base(data) { }

        protected override IReadOnlyList<string> ParameterNames => new[] { "Vmax", "Km" };

        protected override double Evaluate(double[] p, double x) => new MichaelisMentenCurve(p[0], p[1]).Y(x);

        protected override double[] InitialEstimates()
        {
            var vmax = Data.OrderByDescending(p => Math.Abs(p.Y)).First().Y;
            var km = Data.OrderBy(p => Math.Abs(p.Y - vmax / 2)).First().X;
            if (km <= 0)
                km = Math.Max(Data.Average(p => Math.Abs(p.X)), 1e-9);
            return new[] { vmax, km };
        }
    }

    /// <summary>
    /// Starting values of y = A + B e^(kx): for rate constants across several decades of the x range,
    /// A and B by weighted linear least squares; the rate with the smallest residual wins.
    /// </summary>
    internal static class ExponentialSeed
    {
        public static double[] Estimate(CurveFitData data)
        {
            var x0 = data.Min(p => p.X);
            var range = data.Max(p => p.X) - x0;
            if (range <= 0)
                range = 1;
            double[] best = null;
            var bestSse = double.PositiveInfinity;
            for (var i = 0; i <= 70; i++)
            {
                var magnitude = Math.Pow(10, -2 + i * 0.05) / range;
                foreach (var k in new[] { magnitude, -magnitude })
                {
                    double sw = 0, su = 0, suu = 0, sy = 0, suy = 0;
                    foreach (var p in data)
                    {
                        var u = Math.Exp(k * (p.X - x0));
                        sw += p.Weight; su += p.Weight * u; suu += p.Weight * u * u; sy += p.Weight * p.Y; suy += p.Weight * u * p.Y;
                    }
                    var det = sw * suu - su * su;
                    if (Math.Abs(det) < 1e-12 * sw * suu)
                        continue;
                    var b = (sw * suy - su * sy) / det;
                    var a = (sy - b * su) / sw;
                    var sse = data.Sum(p => p.Weight * Math.Pow(p.Y - a - b * Math.Exp(k * (p.X - x0)), 2));
                    if (sse < bestSse)
                    {
                        bestSse = sse;
                        best = new[] { a, b * Math.Exp(-k * x0), k };
                    }
                }
            }
            return best ?? new[] { 0, 1, -1 / range };
        }
    }
}
