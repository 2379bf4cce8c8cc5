using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Extreme.Mathematics.Curves.Nonlinear;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics;
using Xunit;

namespace Extreme.Tests
{
    public class CurveFitTests
    {
        /// <summary>A peak written the way the autofocus callers write theirs: only ValueAt, numerical derivatives.</summary>
        class Peak : NonlinearCurve
        {
            public Peak() : base(3) { }

            public override double ValueAt(double x)
            {
                double d = (x - Parameters[1]) / Parameters[2];
                return Parameters[0] / (1 + d * d);
            }
        }

        [Fact]
        public void FourParameterLogisticFit_RecoversTheParameters()
        {
            // The data come from A = 0.1, D = 2.5, C = 4, B = 1.8, fitted as the 4PL caller does, weighted 1/y.
            var truth = new FourParameterLogisticCurve { InitialValue = 0.1, FinalValue = 2.5, Center = 4, HillSlope = 1.8 };
            double[] xs = { 0.5, 1, 1.5, 2, 3, 4, 5, 6, 8, 10, 14, 20 };
            double[] ys = Array.ConvertAll(xs, truth.ValueAt);
            DenseVector<double> x = Vector.Create(xs), y = Vector.Create(ys);

            var fitter = new NonlinearCurveFitter();
            var curve = new FourParameterLogisticCurve();
            fitter.Curve = curve;
            fitter.XValues = x;
            fitter.YValues = y;
            fitter.InitialGuess = curve.GetInitialFitParameters(x, y);
            fitter.WeightFunction = WeightFunctions.OneOverY;
            fitter.Fit();

            Assert.Equal(AlgorithmStatus.Converged, fitter.Optimizer.Status);
            Assert.Equal(0.1, curve.InitialValue, 6);
            Assert.Equal(2.5, curve.FinalValue, 6);
            Assert.Equal(4.0, curve.Center, 6);
            Assert.Equal(1.8, curve.HillSlope, 6);
            Assert.Equal(0.0, fitter.StandardError, 8);
        }

        [Fact]
        public void FiveParameterLogisticFit_RecoversTheParameters()
        {
            // As the 5PL caller fits it: initial guess from the curve, weighted 1/y².
            var truth = new FiveParameterLogisticCurve { InitialValue = 0.2, FinalValue = 3, Center = 5, HillSlope = 2, AsymmetryFactor = 0.7 };
            double[] xs = { 0.5, 1, 1.5, 2, 3, 4, 5, 6, 7, 8, 10, 12, 15, 20, 30 };
            DenseVector<double> x = Vector.Create(xs), y = Vector.Create(Array.ConvertAll(xs, truth.ValueAt));
            var fitter = new NonlinearCurveFitter();
            var curve = new FiveParameterLogisticCurve();
            fitter.Curve = curve;
            fitter.XValues = x;
            fitter.YValues = y;
            fitter.InitialGuess = curve.GetInitialFitParameters(x, y);
            fitter.WeightFunction = WeightFunctions.OneOverYSquared;
            fitter.Fit();

            Assert.Equal(0.2, curve.InitialValue, 4);
            Assert.Equal(3.0, curve.FinalValue, 4);
            Assert.Equal(5.0, curve.Center, 4);
            Assert.Equal(2.0, curve.HillSlope, 4);
            Assert.Equal(0.7, curve.AsymmetryFactor, 4);
        }

        [Fact]
        public void RationalFit_ConvergesAndReproducesTheData()
        {
            // As the design-curve caller does it: (1 + 2t) / (1 + 0.5t), starting from the curve's own guess.
            double[] t = new double[20], v = new double[20];
            for (int i = 0; i < t.Length; i++) { t[i] = 0.25 * i; v[i] = (1 + 2 * t[i]) / (1 + 0.5 * t[i]); }
            var fitter = new NonlinearCurveFitter();
            fitter.Optimizer.MaxIterations = 4096;
            var rational = new RationalCurve(1, 1);
            fitter.Curve = rational;
            fitter.XValues = Vector.Create(t.Length, t, true);
            fitter.YValues = Vector.Create(v.Length, v, true);
            rational.GetInitialFitParameters(fitter.XValues, fitter.YValues);
            fitter.Fit();

            Assert.Equal(AlgorithmStatus.Converged, fitter.Optimizer.Status);
            Assert.Equal(3, fitter.Curve.Parameters.Count);
            Assert.Equal(new[] { 1.0, 2.0, 0.5 }, Array.ConvertAll(fitter.Curve.Parameters.ToArray(), p => Math.Round(p, 6)));
            Assert.Equal(2.5, fitter.Curve.ValueAt(2.0), 6);
            // The roots are those of the numerator polynomial.
            Assert.Equal(new[] { -0.5 }, Array.ConvertAll(rational.FindRoots(), r => Math.Round(r, 9)));
        }

        [Fact]
        public void CurveWithNumericalDerivatives_FitsFromTheInitialGuess_AndReportsItsStatistics()
        {
            var truth = new Peak();
            truth.SetParameter(0, 3); truth.SetParameter(1, 1.5); truth.SetParameter(2, 0.7);
            double[] xs = new double[25], ys = new double[25];
            for (int i = 0; i < xs.Length; i++) { xs[i] = -2 + 0.25 * i; ys[i] = truth.ValueAt(xs[i]) + 0.01 * Math.Sin(7 * i); }
            var fitter = new NonlinearCurveFitter
            {
                Curve = new Peak(),
                XValues = Vector.Create(xs),
                YValues = Vector.Create(ys),
                InitialGuess = Vector.Create(new[] { 2.0, 1.0, 1.0 }),
                WeightVector = null
            };
            fitter.Fit();

            Assert.Equal(3.0, fitter.BestFitParameters[0], 1);
            Assert.Equal(1.5, fitter.BestFitParameters[1], 1);
            Assert.Equal(0.7, fitter.BestFitParameters[2], 1);
            Assert.InRange(fitter.StandardError, 0.001, 0.02);
            Vector<double> sd = fitter.GetStandardDeviations();
            Assert.InRange(sd[0], 1e-4, 0.05);
            // The prediction band is wider than the confidence band by the error term.
            Assert.True(fitter.GetPredictionBandwidth(1.5) > fitter.GetConfidenceBandwidth(1.5));
        }

        [Theory]
        [InlineData(LinearLeastSquaresMethod.QRDecomposition)]
        [InlineData(LinearLeastSquaresMethod.SingularValueDecomposition)]
        public void LinearFit_OfASixthDegreePolynomial_RecoversItsCoefficients(LinearLeastSquaresMethod method)
        {
            // Seven coefficients: the fitter standardizes the abscissas (mean, standard deviation) and scales back.
            double[] c = { 1, -2, 0.5, 0.25, -0.1, 0.02, -0.001 };
            var truth = new Polynomial(c);
            double[] xs = new double[30];
            for (int i = 0; i < xs.Length; i++) xs[i] = 0.2 * i;
            var fitter = new LinearCurveFitter(method)
            {
                Curve = new Polynomial(6),
                XValues = Vector.Create(xs),
                YValues = Vector.Create(Array.ConvertAll(xs, truth.ValueAt))
            };
            fitter.Fit();

            for (int k = 0; k < c.Length; k++) Assert.Equal(c[k], fitter.Curve.Parameters[k], 6);
            Assert.Equal(0.0, fitter.StandardError, 8);
        }

        [Fact]
        public void Fit_RejectsMismatchedOrInsufficientData()
        {
            var fitter = new NonlinearCurveFitter { Curve = new Peak(), XValues = Vector.Create(1.0, 2.0, 3.0) };
            fitter.YValues = Vector.Create(1.0, 2.0);
            Assert.Throws<DimensionMismatchException>(() => fitter.Fit());
            fitter.XValues = Vector.Create(1.0, 2.0);
            Assert.Throws<InsufficientDataException>(() => fitter.Fit());
        }

        [Fact]
        public void CurveSolveAndIntegral_UseTheEquationSolverAndTheIntegrator()
        {
            var peak = new Peak();
            peak.SetParameter(0, 2); peak.SetParameter(1, 0); peak.SetParameter(2, 1);
            // 2 / (1 + x²) = 1 at x = 1; its integral over [0, 1] is 2·atan(1) = π/2.
            Assert.Equal(1.0, peak.Solve(1.0, 0.5), 8);
            Assert.Equal(Math.PI / 2, peak.Integral(0, 1), 10);
        }

        [Fact]
        public void Polynomial_RootsIntegralAndTangent()
        {
            // (x - 1)(x - 2)(x - 3), lowest order first.
            var p = new Polynomial(new double[] { -6, 11, -6, 1 });
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, Array.ConvertAll(p.FindRoots(), r => Math.Round(r, 10)));
            Assert.Equal(-2.25, p.Integral(0, 1), 12);
            Polynomial tangent = p.TangentAt(0);
            Assert.Equal(new[] { -6.0, 11.0 }, tangent.Parameters.ToArray());
            // x² + 1 has no real roots.
            Assert.Empty(new Polynomial(new double[] { 1, 0, 1 }).FindRoots());
        }

        [Fact]
        public void SpecialFunctions_MatchKnownValues()
        {
            Assert.Equal(24.0, Special.Gamma(5), 10);
            Assert.Equal(0.8427007929497149, Special.Erf(1), 12);
            Assert.Equal(2.2281388519649385, Special.StudentsTInverseCDF(0.975, 10), 8);
            // I0 is evaluated through a Chebyshev series.
            Assert.Equal(1.2660658777520082, Special.BesselI0(1), 12);
        }

        [Fact]
        public void LinearCurveFitter_BandsAreScaledOnceByTheStandardError()
        {
            var fitter = new LinearCurveFitter
            {
                Curve = new Polynomial(1),
                XValues = Vector.Create(new[] { 0.0, 1, 2, 3 }),
                YValues = Vector.Create(new[] { 1.0, 3, 2, 5 })
            };
            fitter.Fit();
            Assert.Equal(2.49962, fitter.GetConfidenceBandwidth(1.5, 0.95), 4);
            Assert.Equal(5.58931, fitter.GetPredictionBandwidth(1.5, 0.95), 4);
        }
    }
}
