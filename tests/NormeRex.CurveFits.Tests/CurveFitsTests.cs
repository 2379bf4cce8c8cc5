using System;
using System.Collections.Generic;
using System.Linq;
using NormeRex.CurveFits;
using NormeRex.CurveFits.Data;
using NormeRex.CurveFits.Fits.Compiled;
using NormeRex.CurveFits.Fits.NonLinear;
using NormeRex.CurveFits.Fits.NonLinear.Curves;
using NormeRex.CurveFits.Utility;
using Xunit;

namespace NormeRex.CurveFits.Tests
{
    public class CurveFitsTests
    {
        private static CurveFitData Sample(INonLinearCurve curve, IEnumerable<double> xs) =>
            new CurveFitData(xs.Select(x => new CurveFitData.CurveFitDataPoint(x, curve.CalcY(x).Result)));

        private static double[] Values(FitResult result)
        {
            Assert.True(result.Success, result.ErrorMessage);
            return result.Fit.FitParameters.Select(p => p.Value).ToArray();
        }

        [Fact]
        public void FourParameterLogistic_RecoversTheCurveItWasSampledFrom()
        {
            var data = Sample(new FourParameterLogisticCurve(0.1, 1.8, 12, 2.5), new[] { 0.5, 1, 2, 4, 8, 16, 32, 64, 128 });

            var result = new FourParameterLogistic(data).Fit();

            Assert.Equal(new[] { 0.1, 1.8, 12, 2.5 }, Values(result), new Tolerance(1e-4));
            Assert.Equal(new[] { "InitialValue", "HillSlope", "Center", "FinalValue" }, result.Fit.FitParameters.Select(p => p.Parameter));
            Assert.True(result.Fit.GoodnessMeasures.ByMeasure(GoodnessMeasureType.SME).Value < 1e-6);
        }

        [Fact]
        public void Gaussian_RecoversTheCurveItWasSampledFrom()
        {
            var data = Sample(new GaussianCurve(5, 3, 1.5), Enumerable.Range(0, 13).Select(i => i * 0.5));

            Assert.Equal(new[] { 5, 3, 1.5 }, Values(new Gaussian(data).Fit()), new Tolerance(1e-5));
        }

        [Fact]
        public void OtherModels_RecoverTheirCurves()
        {
            var xs = Enumerable.Range(0, 10).Select(i => (double) i).ToArray();

            Assert.Equal(new[] { 1, 4, -0.3 }, Values(new ExponentialBasic(Sample(new ExponentialBasicCurve(1, 4, -0.3), xs)).Fit()), new Tolerance(1e-5));
            Assert.Equal(new[] { 1, 4, 2.5 }, Values(new ExponentialHalfLife(Sample(new ExponentialHalfLifeCurve(1, 4, 2.5), xs)).Fit()), new Tolerance(1e-5));
            Assert.Equal(new[] { 2, 0.5, 0.3 }, Values(new ExponentialDecay(Sample(new ExponentialDecayCurve(2, 0.5, 0.3), xs)).Fit()), new Tolerance(1e-5));
            Assert.Equal(new[] { 10, 4.0 }, Values(new MichaelisMenten(Sample(new MichaelisMentenCurve(10, 4), xs)).Fit()), new Tolerance(1e-5));
            Assert.Equal(new[] { 0.1, 1.8, 12, 2.5, 0.6 }, Values(new FiveParameterLogistic(Sample(new FiveParameterLogisticCurve(0.1, 1.8, 12, 2.5, 0.6),
                new[] { 0.5, 1, 2, 4, 8, 16, 32, 64, 128, 256 })).Fit()), new Tolerance(1e-3));
        }

        [Fact]
        public void UserDefined_FitsSortedCoefficientsWithinTheirLimits()
        {
            var data = new CurveFitData(Enumerable.Range(1, 8).Select(i => new CurveFitData.CurveFitDataPoint(i, 3 * Math.Exp(-0.4 * i) + 0.7)));
            var expression = new UserDefinedExpression("y = k*exp(-b*x) + a", new List<UserDefinedExpression.Estimate>
            {
                new UserDefinedExpression.Estimate("a", "", null, null),
                new UserDefinedExpression.Estimate("b", "1", "0", "2"),
                new UserDefinedExpression.Estimate("k", "", "0", null)
            });

            var result = new UserDefinedCompiled(data, expression).Fit();

            Assert.Equal(new[] { "a", "b", "k" }, result.Fit.FitParameters.Select(p => p.Parameter));
            Assert.Equal(new[] { 0.7, 0.4, 3 }, Values(result), new Tolerance(1e-5));
        }

        [Fact]
        public void UserDefinedCompiled_WithoutEstimates_FitsALine()
        {
            var data = new CurveFitData(new[] { 1.0, 2, 3, 4 }.Select(x => new CurveFitData.CurveFitDataPoint(x, 2 * x - 1)));

            Assert.Equal(new[] { 2.0, -1 }, Values(new UserDefinedCompiled(data, "=m*x + n").Fit()), new Tolerance(1e-6));
        }

        [Fact]
        public void Weights_DecideWhichPointsTheFitFollows()
        {
            var points = new[] { 1.0, 2, 3, 4 }.Select(x => new CurveFitData.CurveFitDataPoint(x, x, 1))
                .Append(new CurveFitData.CurveFitDataPoint(5, 100, 0));

            Assert.Equal(new[] { 1.0, 1 }, Values(new PowerCurve(new CurveFitData(points)).Fit()), new Tolerance(1e-6));
        }

        [Fact]
        public void Fit_FailsWithFewerPointsThanCoefficients()
        {
            var data = new CurveFitData(new[] { new CurveFitData.CurveFitDataPoint(1, 1), new CurveFitData.CurveFitDataPoint(2, 2) });

            var result = new FiveParameterLogistic(data).Fit();

            Assert.False(result.Success);
            Assert.Contains("5", result.ErrorMessage);
        }

        [Fact]
        public void CalcX_InvertsCalcY_AndFailsOutsideTheCurve()
        {
            var curves = new INonLinearCurve[]
            {
                new FourParameterLogisticCurve(0.1, 1.8, 12, 2.5), new FiveParameterLogisticCurve(0.1, 1.8, 12, 2.5, 0.7),
                new GaussianCurve(5, 3, 1.5), new ExponentialBasicCurve(1, 4, -0.3), new ExponentialHalfLifeCurve(1, 4, 2),
                new ExponentialDecayCurve(2, 0.5, 0.3), new PowerCurveCurve(2, 1.5), new MichaelisMentenCurve(10, 4)
            };

            foreach (var curve in curves)
                Assert.Equal(7.0, curve.CalcX(curve.CalcY(7).Result).Result, 8);
            Assert.False(new FourParameterLogisticCurve(0.1, 1.8, 12, 2.5).CalcX(3).Success);
            Assert.False(new UserDefinedCompiledCurve("a*x", new[] { 2.0 }, false).IsInvertedFunctionImplemented);
        }

        [Fact]
        public void UserDefinedEquation_ListsCoefficientsAndEvaluates()
        {
            var equation = UserDefinedEquation.PrepareEquation(" f(x) = top / (1 + exp(-(x - mid)/s)) + 2^-x*pi ", true);

            Assert.Equal(new[] { "mid", "s", "top" }, UserDefinedEquation.Coefficients(equation, true, false, true));
            Assert.Equal(3 / (1 + Math.Exp(-1)) + 0.25 * Math.PI, new UserDefinedCompiledCurve(equation, new[] { 1.0, 1, 3 }, true).CalcY(2).Result, 12);
            Assert.Throws<FormatException>(() => UserDefinedEquation.Coefficients("a*(x+", true, false, true).ToList());
            Assert.Throws<FormatException>(() => UserDefinedEquation.Coefficients("foo(x)", true, false, true).ToList());
        }

        private class Tolerance : IEqualityComparer<double>
        {
            private readonly double _relative;

            public Tolerance(double relative) => _relative = relative;

            public bool Equals(double a, double b) => Math.Abs(a - b) <= _relative * Math.Max(1, Math.Abs(b));

            public int GetHashCode(double obj) => 0;
        }
    }
}
