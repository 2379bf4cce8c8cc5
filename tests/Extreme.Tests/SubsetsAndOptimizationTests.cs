using System;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Extreme.Mathematics.Curves.Nonlinear;
using Extreme.Mathematics.Optimization;
using Xunit;

namespace Extreme.Tests
{
    public class SubsetsAndOptimizationTests
    {
        [Fact]
        public void Subset_IntersectionAndUnionOfRanges()
        {
            foreach (var s in new[] { Subset.Intersection(new Subset(10, 0, 3), new Subset(10, 5, 8)), Subset.Intersection(new Subset(10, 0, 5), new Subset(10, 5, 8)) })
            {
                Assert.True(s.IsEmpty);
                Assert.Equal(0, s.Length);
            }
            Assert.Equal(new[] { 0, 1, 2, 4, 5, 7, 8, 9 }, Subset.Union(new Subset(10, 7, 3), new Subset(10, 4, 6)).OrderBy(i => i).ToArray());
            Assert.Equal(new[] { 0, 1, 2, 5, 6, 7, 8, 9 }, Subset.Union(new Subset(10, 7, 3), new Subset(10, 5, 8)).OrderBy(i => i).ToArray());
            Assert.Equal(new[] { 0, 1, 2, 7, 8, 9 }, Subset.Union(new Subset(10, 0, 1), new Subset(10, 7, 3)).OrderBy(i => i).ToArray());
            var u = Subset.Union(new Subset(10, 8, 2), new Subset(10, 9, 1));
            Assert.Equal(new[] { 8, 9, 0, 1 }, u.ToArray());
            Assert.Equal(4, u.Length);
        }

        [Fact]
        public void Subset_IntersectionOfARangeEndingWhereAWrappingRangeStarts_IsEmpty()
        {
            var s = Subset.Intersection(new Subset(10, 4, 7), new Subset(10, 7, 3));
            Assert.Empty(s);
            Assert.Equal(0, s.Length);
        }

        [Fact]
        public void Subset_ApplySortToAWrappingRange_OrdersItsIndexes()
        {
            var sorted = new Subset(10, 8, 2).ApplySort(Subset.Reverse(10));
            Assert.Equal(new[] { 9, 8, 1, 0 }, sorted.ToArray());
        }

        [Fact]
        public void MoreThuenteLineSearch_MeetsBothWolfeConditions_AndChecksNewFactors()
        {
            var search = new MoreThuenteLineSearch(new QuasiNewtonOptimizer())
            {
                ObjectiveFunction = t => (t - 20) * (t - 20),
                DerivativeOfObjectiveFunction = t => 2 * (t - 20),
            };
            double t1 = search.FindExtremum();
            Assert.True(Math.Abs(2 * (t1 - 20)) <= 0.9 * 40, "step " + t1);
            Assert.True((t1 - 20) * (t1 - 20) <= 400 - 1e-4 * 40 * t1);

            var strict = new MoreThuenteLineSearch(new QuasiNewtonOptimizer(), 0.5, 0.9)
            {
                ObjectiveFunction = t => (t - 0.55) * (t - 0.55),
                DerivativeOfObjectiveFunction = t => 2 * (t - 0.55),
            };
            double t2 = strict.FindExtremum();
            Assert.True((t2 - 0.55) * (t2 - 0.55) <= 0.3025 - 0.5 * 1.1 * t2, "step " + t2);
            Assert.True(Math.Abs(2 * (t2 - 0.55)) <= 0.9 * 1.1);

            var search2 = new MoreThuenteLineSearch(new QuasiNewtonOptimizer());
            Assert.Throws<ArgumentOutOfRangeException>(() => search2.DescentFactor = 2);
            Assert.Throws<ArgumentOutOfRangeException>(() => search2.CurvatureFactor = -1);
            Assert.Throws<ArgumentOutOfRangeException>(() => new MoreThuenteLineSearch(new QuasiNewtonOptimizer(), -1, 0.9));
        }

        [Fact]
        public void NonlinearCurveFitter_WithAnActiveBound_ReachesTheBoundedMinimum()
        {
            var truth = new GaussianCurve();
            double[] p0 = { 0.5, 1, 2, 6 };
            for (int k = 0; k < 4; k++) truth.SetParameter(k, p0[k]);
            double[] xs = new double[33], ys = new double[33];
            for (int i = 0; i < 33; i++) { xs[i] = -3 + 0.25 * i; ys[i] = truth.ValueAt(xs[i]) + ((7919 * i % 101) / 101.0 - 0.5) * 0.2; }
            double[] expected = { 0.3, 1.00685, 2.26720, 7.16281 };
            foreach (var start in new[] { Vector.Create(0.2, 0.8, 1.8, 5.5), Vector.Create(expected) })
            {
                var fitter = new NonlinearCurveFitter
                {
                    Curve = new GaussianCurve(),
                    XValues = Vector.Create(xs),
                    YValues = Vector.Create(ys),
                    LowerBounds = Vector.Create(double.NegativeInfinity, double.NegativeInfinity, 0.1, 0),
                    UpperBounds = Vector.Create(0.3, double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity),
                    InitialGuess = start,
                };
                fitter.Fit();
                Assert.Equal(AlgorithmStatus.Converged, fitter.Optimizer.Status);
                Assert.True(Math.Abs(0.52736 - fitter.Optimizer.MinimumValue) < 1e-5, "SSE " + fitter.Optimizer.MinimumValue);
                for (int k = 0; k < 4; k++) Assert.True(Math.Abs(expected[k] - fitter.BestFitParameters[k]) < 1e-4, "p" + k + " " + fitter.BestFitParameters[k]);
            }
        }

        [Fact]
        public void OptimizationModel_LinearConstraintWithOnlyALowerBound_IsGreaterThanOrEqual()
        {
            var model = new LinearProgram();
            model.AddVariable("x", 0, double.PositiveInfinity);
            model.AddVariable("y", 0, double.PositiveInfinity);
            var coefficients = Vector.Create(1.0, 2.0);
            Assert.Equal(ConstraintType.GreaterThanOrEqual, model.AddLinearConstraint("g", coefficients, 6, double.PositiveInfinity).Type);
            Assert.Equal(ConstraintType.LessThanOrEqual, model.AddLinearConstraint("h", coefficients, double.NegativeInfinity, 6).Type);
            Assert.Equal(ConstraintType.Equal, model.AddLinearConstraint("e", coefficients, 6, 6).Type);
        }
    }
}
