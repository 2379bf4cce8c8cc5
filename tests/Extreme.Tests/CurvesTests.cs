using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Calculus;
using Extreme.Mathematics.Curves;
using Extreme.Mathematics.EquationSolvers;
using Extreme.Mathematics.SpecialFunctions;
using Xunit;

namespace Extreme.Tests
{
    public class CurvesTests
    {
        [Fact]
        public void AdaptiveIntegrator_IntegratesOverFiniteAndInfiniteIntervals()
        {
            var integrator = new AdaptiveIntegrator();
            Assert.Equal(Math.PI / 2, integrator.Integrate(x => 2 / (1 + x * x), 0, 1), 10);
            Assert.Equal(AlgorithmStatus.Converged, integrator.Status);
            Assert.Equal(Math.Sqrt(Math.PI), integrator.Integrate(x => Math.Exp(-x * x), double.NegativeInfinity, double.PositiveInfinity), 8);
            // Reversed bounds change the sign.
            Assert.Equal(-0.5, integrator.Integrate(x => x, 1, 0), 12);
        }

        [Fact]
        public void BracketingSolver_FindsTheRoot_AndReportsABadBracket()
        {
            var solver = new DekkerBrentSolver(x => x * x * x - 2 * x - 5, 2, 3);
            Assert.Equal(2.0945514815423265, solver.Solve(), 7);
            Assert.Equal(AlgorithmStatus.Converged, solver.Status);

            solver.LowerBound = 3; solver.UpperBound = 4;
            Assert.True(double.IsNaN(solver.Solve()));
            Assert.Equal(AlgorithmStatus.NoResult, solver.Status);
        }

        [Fact]
        public void SystemSolverAndOptimizers_FindTheirSolutions()
        {
            Func<Vector<double>, double>[] equations = { v => v[0] * v[0] + v[1] * v[1] - 4, v => v[0] - v[1] };
            Vector<double> root = FunctionMath.FindZero(equations, Vector.Create(1.0, 0.5));
            Assert.Equal(Math.Sqrt(2), root[0], 8);
            Assert.Equal(Math.Sqrt(2), root[1], 8);

            Assert.Equal(2.0, FunctionMath.FindMinimum(x => (x - 2) * (x - 2) + 1, 0.0).Result, 6);
            Func<Vector<double>, double> rosenbrock = v => Math.Pow(1 - v[0], 2) + 100 * Math.Pow(v[1] - v[0] * v[0], 2);
            Func<Vector<double>, Vector<double>, Vector<double>> gradient = (v, g) =>
            {
                g[0] = -2 * (1 - v[0]) - 400 * v[0] * (v[1] - v[0] * v[0]);
                g[1] = 200 * (v[1] - v[0] * v[0]);
                return g;
            };
            var report = FunctionMath.FindMinimum(rosenbrock, gradient, Vector.Create(-1.2, 1.0));
            Assert.Equal(1.0, report.Result[0], 4);
            Assert.Equal(1.0, report.Result[1], 4);
        }

        [Fact]
        public void LinearCombination_MultiplyAndDivideScaleAPolynomial()
        {
            var p = new Polynomial(new double[] { 1, 2 });
            Assert.Equal(10.0, LinearCombination.Multiply(2, p).ValueAt(2), 12);
            Assert.Equal(2.5, LinearCombination.Divide(p, 2).ValueAt(2), 12);
        }

        [Fact]
        public void LinearCombination_AddsPolynomialsOfTheSameDegree()
        {
            var sum = LinearCombination.Add(new Polynomial(new double[] { 1, 2 }), new Polynomial(new double[] { 3, 1 }));
            Assert.Equal(10.0, sum.ValueAt(2), 12);
        }

        [Fact]
        public void BinomialEnumerator_EnumeratesTheCoefficientsFromTheStart()
        {
            var enumerator = new BinomialEnumerator(4);
            var values = new System.Collections.Generic.List<double>();
            while (enumerator.MoveNext()) values.Add(enumerator.Current);
            Assert.Equal(new[] { 1.0, 4, 6, 4, 1 }, values);
        }

        [Fact]
        public void FunctionBasis_FillsOnlyTheRowsOfItsPoints()
        {
            // On [-1, 1] the degree 1 Chebyshev basis is (1/2, x), with derivatives (0, 1).
            var basis = new ChebyshevBasis(1);
            var points = Vector.Create(0.5, -1.0);
            var values = Matrix.Create<double>(3, 2);
            var derivatives = Matrix.Create<double>(3, 2);
            values[2, 1] = 7.0;
            derivatives[2, 1] = 7.0;

            basis.FillValues(points, values);
            basis.FillDerivatives(points, derivatives);

            Assert.Equal(new[] { 0.5, 0.5, 0.5, -1.0, 0.0, 7.0 }, values.ToArray(MatrixElementOrder.RowMajor));
            Assert.Equal(new[] { 0.0, 1.0, 0.0, 1.0, 0.0, 7.0 }, derivatives.ToArray(MatrixElementOrder.RowMajor));
        }
    }
}
