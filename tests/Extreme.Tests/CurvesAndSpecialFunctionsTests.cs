using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Extreme.Mathematics.Curves.Nonlinear;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.SpecialFunctions;
using Xunit;

namespace Extreme.Tests
{
    public class CurvesAndSpecialFunctionsTests
    {
        static readonly double[] xs = { 0, 1, 2, 3, 4, 5 };
        static readonly double[] ys = { 1.1, 2.9, 5.2, 6.8, 9.1, 11.0 };

        static LinearCurveFitter LineFitter(LinearLeastSquaresMethod method, double[] x, double[] y)
        {
            return new LinearCurveFitter(method)
            {
                Curve = new Polynomial(1),
                XValues = Vector.Create(x),
                YValues = Vector.Create(y)
            };
        }

        [Fact]
        public void NormalEquationsFit_WithAScaleVector_GivesTheResidualsAndStandardErrorOfTheQRFit()
        {
            var normal = LineFitter(LinearLeastSquaresMethod.NormalEquations, xs, ys);
            normal.ScaleVector = Vector.Create(2.0, 0.5);
            normal.Fit();
            var qr = LineFitter(LinearLeastSquaresMethod.QRDecomposition, xs, ys);
            qr.ScaleVector = Vector.Create(2.0, 0.5);
            qr.Fit();

            for (int i = 0; i < xs.Length; i++)
                Assert.Equal(qr.Residuals[i], normal.Residuals[i], 10);
            Assert.Equal(qr.StandardError, normal.StandardError, 10);
        }

        [Fact]
        public void WeightFunction_FollowsNewDataAndIsDroppedWhenCleared()
        {
            var fitter = LineFitter(LinearLeastSquaresMethod.QRDecomposition, new[] { 0.0, 1, 2 }, new[] { 1.0, 3.2, 4.9 });
            fitter.WeightFunction = WeightFunctions.OneOverY;
            fitter.Fit();

            // New, longer data with the same weight function: weights are computed for the new points.
            fitter.XValues = Vector.Create(xs);
            fitter.YValues = Vector.Create(ys);
            fitter.Fit();
            var fresh = LineFitter(LinearLeastSquaresMethod.QRDecomposition, xs, ys);
            fresh.WeightFunction = WeightFunctions.OneOverY;
            fresh.Fit();
            Assert.Equal(fresh.Curve.Parameters[1], fitter.Curve.Parameters[1], 12);

            // Clearing the function gives the unweighted fit again.
            fitter.WeightFunction = null;
            fitter.Fit();
            var unweighted = LineFitter(LinearLeastSquaresMethod.QRDecomposition, xs, ys);
            unweighted.Fit();
            Assert.Equal(unweighted.Curve.Parameters[1], fitter.Curve.Parameters[1], 12);

            // A vector the caller set is not overwritten by a later weight function.
            var own = Vector.Create(1.0, 1, 1, 1, 1, 1);
            fitter.WeightVector = own;
            fitter.WeightFunction = WeightFunctions.OneOverY;
            fitter.Fit();
            Assert.Equal(new[] { 1.0, 1, 1, 1, 1, 1 }, own.ToArray());
        }

        [Fact]
        public void CubicSpline_AfterSetXValues_EqualsASplineBuiltOnTheNewGrid()
        {
            double[] y = { 0, 1, 0, 2, 1 };
            var spline = new CubicSpline(new double[] { 0, 1, 2, 3, 4 }, y);
            double before = spline.ValueAt(1.5);

            spline.SetXValues(new[] { 1, 2 }, new[] { 0.5, 2.5 });

            var expected = new CubicSpline(new double[] { 0, 0.5, 2.5, 3, 4 }, y);
            Assert.NotEqual(before, expected.ValueAt(1.5), 6);
            Assert.Equal(expected.ValueAt(1.5), spline.ValueAt(1.5), 12);
        }

        [Fact]
        public void FourParameterLogistic_AtNegativeX_IsNaN()
        {
            var curve = new FourParameterLogisticCurve { InitialValue = 0.1, FinalValue = 2.5, Center = 4, HillSlope = 1.8 };
            Assert.True(double.IsNaN(curve.ValueAt(-2.0)));
        }

        [Fact]
        public void LorentzPartialDerivatives_MatchFiniteDifferencesOfTheValue()
        {
            double[] p = { 0.3, 1.2, 0.8, 2.5 };
            double x = 1.7, h = 1e-6;
            var curve = new LorentzCurve();
            for (int k = 0; k < 4; k++) curve.SetParameter(k, p[k]);
            var derivatives = Vector.Create<double>(4);
            curve.FillPartialDerivatives(x, derivatives);

            for (int k = 0; k < 4; k++)
            {
                curve.SetParameter(k, p[k] + h);
                double up = curve.ValueAt(x);
                curve.SetParameter(k, p[k] - h);
                double down = curve.ValueAt(x);
                curve.SetParameter(k, p[k]);
                Assert.Equal((up - down) / (2 * h), derivatives[k], 6);
            }
        }

        [Fact]
        public void DigammaOfOne_IsMinusEulersConstant_AndTheZerothHarmonicNumberIsZero()
        {
            Assert.Equal(-0.5772156649015329, GammaFunctions.Digamma(1), 15);
            Assert.Equal(0.0, GammaFunctions.HarmonicNumber(0), 15);
        }
    }
}
