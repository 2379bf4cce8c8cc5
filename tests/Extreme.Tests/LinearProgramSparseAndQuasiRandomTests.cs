using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.Algorithms;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.IO;
using Extreme.Mathematics.Optimization;
using Xunit;

namespace Extreme.Tests
{
    public class LinearProgramSparseAndQuasiRandomTests
    {
        [Fact]
        public void LinearProgram_DualSimplex_ReportsShadowPrices()
        {
            // minimize 3x + 2y  subject to  x + y >= 4, x + 3y >= 6, x <= 3, x, y >= 0: the optimum
            // 8 is at (0, 4), where only the first row binds; raising its bound by one costs 2.
            var lp = new LinearProgram();
            lp.AddVariable("x", 3.0);
            lp.AddVariable("y", 2.0);
            lp.AddLinearConstraint("c1", Vector.Create(1.0, 1.0), ConstraintType.GreaterThanOrEqual, 4.0);
            lp.AddLinearConstraint("c2", Vector.Create(1.0, 3.0), ConstraintType.GreaterThanOrEqual, 6.0);
            lp.AddLinearConstraint("c3", Vector.Create(1.0, 0.0), ConstraintType.LessThanOrEqual, 3.0);

            DenseVector<double> x = lp.Solve();

            Assert.Equal(OptimizationModelStatus.Optimal, lp.Status);
            Assert.Equal(0.0, x[0], 9);
            Assert.Equal(4.0, x[1], 9);
            Assert.Equal(8.0, lp.OptimalValue, 9);
            DenseVector<double> duals = lp.GetDualSolution();
            Assert.Equal(2.0, duals[0], 9);
            Assert.Equal(0.0, duals[1], 9);
            Assert.Equal(0.0, duals[2], 9);
        }

        [Fact]
        public void LinearProgram_FreeVariablesWithEqualityAndRangeRows()
        {
            // minimize x + y  subject to  x - y = 2, 1 <= x + y <= 5, x and y free: the range row's
            // lower bound binds, at (1.5, -0.5).
            var lp = new LinearProgram();
            lp.AddVariable("x", 1.0, double.NegativeInfinity, double.PositiveInfinity);
            lp.AddVariable("y", 1.0, double.NegativeInfinity, double.PositiveInfinity);
            lp.AddLinearConstraint("difference", Vector.Create(1.0, -1.0), ConstraintType.Equal, 2.0);
            lp.AddLinearConstraint("sum", Vector.Create(1.0, 1.0), 1.0, 5.0);

            DenseVector<double> x = lp.Solve();

            Assert.Equal(OptimizationModelStatus.Optimal, lp.Status);
            Assert.Equal(1.5, x[0], 9);
            Assert.Equal(-0.5, x[1], 9);
            Assert.Equal(1.0, lp.OptimalValue, 9);
        }

        [Fact]
        public void LinearProgram_UnboundedWithEqualCosts_EndsAsUnbounded()
        {
            // maximize the sum of eight nonnegative variables subject to x0 - x1 <= 1. The costs are
            // all equal, so the solver perturbs them; six variables are in no row; the objective
            // has no bound.
            var lp = new LinearProgram { ExtremumType = ExtremumType.Maximum };
            for (int i = 0; i < 8; i++) lp.AddVariable("x" + i, 1.0);
            lp.AddLinearConstraint("c", Vector.Create(8, i => i == 0 ? 1.0 : i == 1 ? -1.0 : 0.0), ConstraintType.LessThanOrEqual, 1.0);

            Assert.True(System.Threading.Tasks.Task.Run(() => lp.Solve()).Wait(TimeSpan.FromSeconds(60)), "the solve did not end");
            Assert.Equal(OptimizationModelStatus.Unbounded, lp.Status);
        }

        [Fact]
        public void LinearProgram_ShiftedCosts_TheReportedOptimumIsTheObjectiveAtTheSolution()
        {
            // A badly scaled program: its dual steps shift costs, which are put back before the
            // last primal steps. The optimal value must then be that of the true costs.
            double inf = double.PositiveInfinity;
            double[] cost = { 1, 0, 0, 0, -1, 0 };
            double[] lower = { -2, 1, -inf, -inf, -inf, -3 }, upper = { 3, 1, 0, 4, 3, 1 };
            var lp = new LinearProgram();
            for (int j = 0; j < 6; j++) lp.AddVariable("x" + j, cost[j], lower[j], upper[j]);
            lp.AddLinearConstraint("r0", Vector.Create(0.0, 1, 200, 1, 0, 500), -593, -588);
            lp.AddLinearConstraint("r1", Vector.Create(9.0, 0, -3, -900, 0, -2), -1801, -1801);
            lp.AddLinearConstraint("r2", Vector.Create(-3.0, -5, 0, -6, -400, 0), -405, inf);
            lp.AddLinearConstraint("r3", Vector.Create(-9.0, 500, 0, -8, 0, 6), 505, 505);

            DenseVector<double> x = lp.Solve();

            Assert.Equal(OptimizationModelStatus.Optimal, lp.Status);
            double objective = 0;
            for (int j = 0; j < 6; j++) objective += cost[j] * x[j];
            Assert.Equal(objective, lp.OptimalValue, 9);
        }

        [Fact]
        public void LinearProgram_LongDegenerateRun_RefactorsAndReachesTheOptimum()
        {
            // The vertex cover of a path of 200 nodes: minimize the sum of x subject to
            // x[i] + x[i+1] >= 1. Its optimum is 100; the run takes more basis updates than one
            // refactorization period, through many degenerate steps.
            const int n = 200;
            var lp = new LinearProgram();
            for (int i = 0; i < n; i++) lp.AddVariable("x" + i, 1.0);
            for (int i = 0; i + 1 < n; i++)
            {
                SparseVector<double> row = Vector.CreateSparse<double>(n);
                row[i] = 1;
                row[i + 1] = 1;
                lp.AddLinearConstraint("e" + i, row, ConstraintType.GreaterThanOrEqual, 1.0);
            }

            DenseVector<double> x = lp.Solve();

            Assert.Equal(OptimizationModelStatus.Optimal, lp.Status);
            Assert.Equal(100.0, lp.OptimalValue, 8);
            for (int i = 0; i + 1 < n; i++) Assert.True(x[i] + x[i + 1] >= 1 - 1e-9);
        }

        [Fact]
        public void MoreThuenteLineSearch_InterpolatesBackWhenTheUnitStepOvershoots()
        {
            // phi(t) = (t - 0.1)^2 along a descent direction: the unit step raises phi, so the
            // search brackets and interpolates; for a quadratic the step lands on the minimum.
            var search = new MoreThuenteLineSearch(new QuasiNewtonOptimizer())
            {
                ObjectiveFunction = t => (t - 0.1) * (t - 0.1),
                DerivativeOfObjectiveFunction = t => 2 * (t - 0.1),
            };
            Assert.Equal(0.1, search.FindExtremum(), 12);
            Assert.Equal(AlgorithmStatus.Converged, search.Status);
            Assert.Equal(0.0, search.ValueAtExtremum, 12);

            // A direction along which the function rises at t = 0 has no acceptable step.
            var uphill = new MoreThuenteLineSearch(new QuasiNewtonOptimizer())
            {
                ObjectiveFunction = Math.Sin,
                DerivativeOfObjectiveFunction = Math.Cos,
            };
            Assert.Throws<InvalidOperationException>(() => uphill.FindExtremum());

            // The unit line search takes the step 1 with one evaluation.
            var unit = new UnitLineSearch(ExtremumType.Minimum) { ObjectiveFunction = t => 3 * t + 1 };
            Assert.Equal(1.0, unit.FindExtremum());
            Assert.Equal(4.0, unit.ValueAtExtremum);
            Assert.Equal(1, unit.EvaluationsNeeded);
        }

        [Fact]
        public void SparseMatrix_LUDecomposition_PivotsAndSolvesBothWays()
        {
            // Zeros on the diagonal force row exchanges.
            SparseCompressedColumnMatrix<double> a = Matrix.CreateSparse<double>(4, 4, 8);
            a[1, 0] = 2; a[0, 1] = 1; a[1, 1] = 1; a[2, 1] = 3;
            a[2, 2] = 1; a[3, 2] = 4; a[0, 3] = 5; a[3, 3] = 1;
            var b = Vector.Create(1.0, 2.0, 3.0, 4.0);

            LUDecomposition<double> lu = a.GetLUDecomposition();
            Vector<double> x = lu.Solve(b);
            Vector<double> y = lu.SolveInto(TransposeOperation.Transpose, b, null);

            Vector<double> ax = a * x, aty = a.Multiply(TransposeOperation.Transpose, y);
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(b[i], ax[i], 12);
                Assert.Equal(b[i], aty[i], 12);
            }
            Assert.Equal(-122.0, lu.GetDeterminant(), 10);
        }
    
        [Fact]
        public void SparseMatrix_CholeskyDecomposition_OrdersToKeepTheFactorSparse()
        {
            // The five-point Laplacian of a 5 x 5 grid, symmetric positive definite.
            const int g = 5, n = g * g;
            SparseCompressedColumnMatrix<double> a = Matrix.CreateSparse<double>(n, n, 5 * n);
            for (int i = 0; i < g; i++)
                for (int j = 0; j < g; j++)
                {
                    int k = i * g + j;
                    a[k, k] = 4;
                    if (i > 0) a[k, k - g] = -1;
                    if (i < g - 1) a[k, k + g] = -1;
                    if (j > 0) a[k, k - 1] = -1;
                    if (j < g - 1) a[k, k + 1] = -1;
                }
            var b = Vector.Create(n, i => (double)(i % 7) - 3);

            CholeskyDecomposition<double> cholesky = a.GetCholeskyDecomposition();
            Vector<double> x = cholesky.Solve(b);

            Assert.True((a * x - b).AbsoluteMax() < 1e-12);
            Assert.Equal(1.0, cholesky.GetDeterminant() / a.ToDenseMatrix().GetDeterminant(), 12);
            // The ordering keeps the factor well below the 325 elements of a dense lower triangle.
            Assert.True(((SparseMatrix<double>)cholesky.LowerTriangularFactor).NonzeroCount < 150);

            SparseCompressedColumnMatrix<double> indefinite = Matrix.CreateSparse<double>(2, 2, 4);
            indefinite[0, 0] = 1; indefinite[0, 1] = 2; indefinite[1, 0] = 2; indefinite[1, 1] = 1;
            Assert.False(indefinite.GetCholeskyDecomposition().TryDecompose());
        }
    
        [Fact]
        public void QuasiRandom_SobolAndHaltonPoints()
        {
            // Sobol points in Gray-code order: the first coordinate is the van der Corput sequence
            // in base 2, the second uses the polynomial x + 1.
            Vector<double>[] sobol = Extreme.Mathematics.Random.QuasiRandom.SobolSequence(2, 4).ToArray();
            Assert.Equal(new[] { 0.0, 0.5, 0.75, 0.25 }, sobol.Select(p => p[0]).ToArray());
            Assert.Equal(new[] { 0.0, 0.5, 0.25, 0.75 }, sobol.Select(p => p[1]).ToArray());
            // Each coordinate of the first 2^k points hits every interval [i/2^k, (i+1)/2^k) once.
            foreach (int d in new[] { 0, 4, 9 })
            {
                int[] cells = Extreme.Mathematics.Random.QuasiRandom.SobolSequence(10, 256).Select(p => (int)(p[d] * 256)).OrderBy(c => c).ToArray();
                Assert.Equal(Enumerable.Range(0, 256).ToArray(), cells);
            }
            Assert.Equal(0.625, Extreme.Mathematics.Random.QuasiRandom.SobolSequence(1, 2, 6).First()[0]);

            // Halton points use the bases 2 and 3.
            double[][] halton = Extreme.Mathematics.Random.QuasiRandom.HaltonSequence(2, 3).Take(3).Select(p => p.ToArray()).ToArray();
            Assert.Equal(new[] { 0.5, 0.25, 0.75 }, halton.Select(p => p[0]).ToArray());
            Assert.Equal(1.0 / 9, halton[2][1], 12);
        }

        [Fact]
        public void QuasiRandom_FaurePointsFillEveryElementaryBox()
        {
            // In three dimensions the base is 3. The sequence starts at index 3^4 - 1, so its points
            // 1..27 are the indices 81..107: one aligned block of 3^3, which puts exactly one point
            // in each elementary box of volume 3^-3 (3^k1 x 3^k2 x 3^k3 cells with k1 + k2 + k3 = 3).
            double[][] points = Extreme.Mathematics.Random.QuasiRandom.FaureSequence(3, 28).Select(p => p.ToArray()).Skip(1).ToArray();
            for (int k1 = 0; k1 <= 3; k1++)
                for (int k2 = 0; k1 + k2 <= 3; k2++)
                {
                    int[] k = { k1, k2, 3 - k1 - k2 };
                    var cells = points.Select(p => string.Join(",", Enumerable.Range(0, 3).Select(i => (int)(p[i] * Math.Pow(3, k[i])))));
                    Assert.Equal(27, cells.Distinct().Count());
                }
        }

        [Fact]
        public void MatFileReader_ReadsComplexMultidimensionalAndSparseArrays()
        {
            var file = new MatFileBytes();
            // z: a complex 2 x 3 double array; its imaginary part stored as bytes, as MATLAB packs small integers.
            file.Array(0x800 | 6, new[] { 2, 3 }, "z",
                file.Doubles(1, 2, 3, 4, 5, 6), file.Element(2, new byte[] { 10, 20, 30, 40, 50, 60 }));
            // n: a real 2 x 1 x 2 double array stored as bytes.
            file.Array(6, new[] { 2, 1, 2 }, "n", file.Element(2, new byte[] { 7, 8, 9, 11 }));
            // s: a complex sparse 3 x 3 matrix, column 0 holding row 0, column 2 rows 2 and 1.
            file.Array(0x800 | 5, new[] { 3, 3 }, "s",
                file.Int32s(0, 2, 1), file.Int32s(0, 1, 1, 3), file.Doubles(1, 2, 3), file.Doubles(4, 5, 6));

            using (var reader = file.OpenReader())
            {
                var elements = MatFileBytes.DataElements(reader);
                Assert.Equal(new[] { "n", "s", "z" }, elements.Keys.OrderBy(k => k).ToArray());
                var z = (MatFileDataElement)reader.GetType().GetMethod("GetDataElement").Invoke(reader, new object[] { "z" });
                Assert.Same(elements["z"], z);

                Matrix<Complex<double>> zc = z.ToComplexMatrix();
                Assert.Equal(new Complex<double>(6, 60), zc[1, 2]);
                Assert.Equal(new Complex<double>(3, 30), zc[0, 1]);
                Assert.Equal(5.0, z.ToMatrix()[0, 2]);
                var za = (Complex<double>[,])z.ToArray();
                Assert.Equal(new Complex<double>(2, 20), za[1, 0]);

                // Column-major: the first index runs fastest, so [1, 0, 1] is the fourth stored value.
                var n = (double[,,])elements["n"].ToArray();
                Assert.Equal(9.0, n[0, 0, 1]);
                Assert.Equal(11.0, n[1, 0, 1]);

                MatFileDataElement s = elements["s"];
                Matrix<Complex<double>> sc = s.ToComplexMatrix();
                Assert.Equal(new Complex<double>(2, 5), sc[2, 2]);
                Assert.Equal(new Complex<double>(3, 6), sc[1, 2]);
                Assert.Equal(Complex<double>.Zero, sc[0, 2]);
                var sa = (Complex<double>[,])s.ToArray();
                Assert.Equal(new Complex<double>(1, 4), sa[0, 0]);
                Assert.Equal(new Complex<double>(3, 6), sa[1, 2]);
                Assert.Equal(2.0, s.ToMatrix()[2, 2]);
            }
        }

        [Fact]
        public void QuasiRandom_HaltonSequenceYieldsTheRequestedNumberOfPoints()
        {
            Assert.Equal(4, Extreme.Mathematics.Random.QuasiRandom.HaltonSequence(2, 4).Count());
        }
    }
}
