using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;
using Xunit;

namespace Extreme.Tests
{
    public class OptimizationAndSparseTests
    {
        [Fact]
        public void SparseMatrixVectorProduct_StoresOnlyTheNonzeros()
        {
            // [ 2 0 1 ]
            // [ 0 3 0 ]
            // [ 4 0 5 ]
            SparseCompressedColumnMatrix<double> a = Matrix.CreateSparse<double>(3, 3, 2);
            a[0, 0] = 2; a[2, 0] = 4; a[1, 1] = 3; a[0, 2] = 1; a[2, 2] = 5;
            a[1, 0] = 0;    // a zero written where nothing is stored adds no entry
            Assert.Equal(5, a.NonzeroCount);

            var x = Vector.Create(1.0, 2.0, 3.0);
            Assert.Equal(new[] { 5.0, 6.0, 19.0 }, (a * x).ToArray());
            Assert.Equal(new[] { 14.0, 6.0, 16.0 }, a.Multiply(TransposeOperation.Transpose, x).ToArray());

            SparseVector<double> s = Vector.CreateSparse<double>(3);
            s[2] = 2.0;
            Assert.Equal(1, s.NonzeroCount);
            Assert.Equal(6.0, s.DotProduct(x));
        }
    
        [Fact]
        public void LinearProgram_FindsTheKnownOptimum()
        {
            // maximize 3x + 5y  subject to  x <= 4, 2y <= 12, 3x + 2y <= 18, x, y >= 0.
            var constraints = Matrix.Create(3, 2, new double[] { 1, 0, 3, 0, 2, 2 }, MatrixElementOrder.ColumnMajor);
            var lp = new LinearProgram(Vector.Create(3.0, 5.0), constraints, Vector.Create(4.0, 12.0, 18.0));
            lp.ExtremumType = ExtremumType.Maximum;

            DenseVector<double> x = lp.Solve();

            Assert.Equal(OptimizationModelStatus.Optimal, lp.Status);
            Assert.Equal(2.0, x[0], 9);
            Assert.Equal(6.0, x[1], 9);
            Assert.Equal(36.0, lp.OptimalValue, 9);
            Assert.Equal(6.0, lp.Variables[1].Value, 9);
        }

        [Fact]
        public void LinearProgram_WithIntegerVariables_BranchesToTheIntegralOptimum()
        {
            // maximize 5x + 4y  subject to  6x + 4y <= 24, x + 2y <= 6: the relaxation's optimum
            // (3, 1.5) is fractional; the best integral point is (4, 0).
            var lp = new LinearProgram { ExtremumType = ExtremumType.Maximum };
            lp.AddIntegerVariable("x", 5.0);
            lp.AddIntegerVariable("y", 4.0);
            lp.AddLinearConstraint("c1", Vector.Create(6.0, 4.0), double.NegativeInfinity, 24.0);
            lp.AddLinearConstraint("c2", Vector.Create(1.0, 2.0), ConstraintType.LessThanOrEqual, 6.0);

            DenseVector<double> x = lp.Solve();

            Assert.Equal(new[] { 4.0, 0.0 }, new[] { Math.Round(x[0], 9), Math.Round(x[1], 9) });
            Assert.Equal(20.0, lp.OptimalValue, 9);
        }

        [Fact]
        public void LinearProgram_ReportsInfeasibleAndUnboundedPrograms()
        {
            // x + y <= 1 and x + y >= 3 cannot both hold.
            var infeasible = new LinearProgram();
            infeasible.AddVariable("x", 1.0);
            infeasible.AddVariable("y", 1.0);
            infeasible.AddLinearConstraint("low", Vector.Create(1.0, 1.0), ConstraintType.LessThanOrEqual, 1.0);
            infeasible.AddLinearConstraint("high", Vector.Create(1.0, 1.0), ConstraintType.GreaterThanOrEqual, 3.0);
            infeasible.Solve();
            Assert.Equal(OptimizationModelStatus.Infeasible, infeasible.Status);

            // maximize x subject to x - y <= 1: x grows without bound along with y.
            var unbounded = new LinearProgram { ExtremumType = ExtremumType.Maximum };
            unbounded.AddVariable("x", 1.0);
            unbounded.AddVariable("y", 0.0);
            unbounded.AddLinearConstraint("c", Vector.Create(1.0, -1.0), ConstraintType.LessThanOrEqual, 1.0);
            unbounded.Solve();
            Assert.Equal(OptimizationModelStatus.Unbounded, unbounded.Status);

            // A variable whose lower bound exceeds its upper bound is found before any iteration.
            var badBounds = new LinearProgram();
            badBounds.AddVariable("x", 1.0, 2.0, 1.0);
            badBounds.Solve();
            Assert.Equal(OptimizationModelStatus.Infeasible, badBounds.Status);
        }
    }
}
