using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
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
    
        [Fact]
        public void CubicSpline_ThroughPointsOfACubic_ReproducesItsValuesAndSlopes()
        {
            // f(x) = x^3 - 2x. A clamped spline with the exact end slopes, and a not-a-knot
            // spline (whose system is a band matrix), both reproduce a cubic exactly.
            Func<double, double> f = x => x * x * x - 2 * x;
            double[] x4 = { 0, 1, 2, 3 }, x5 = { 0, 1, 2, 3, 4 };

            var clamped = new CubicSpline(x4, Array.ConvertAll(x4, t => f(t)), -2.0, 25.0);
            Assert.Equal(4.0, clamped.ValueAt(2.0), 12);      // a knot
            Assert.Equal(0.375, clamped.ValueAt(1.5), 12);
            Assert.Equal(1.0, clamped.SlopeAt(1.0), 10);      // f'(1) at a knot

            var notAKnot = CubicSpline.CreateNotAKnot(x5, Array.ConvertAll(x5, t => f(t)));
            Assert.Equal(10.625, notAKnot.ValueAt(2.5), 10);
            Assert.Equal(25.0, notAKnot.SlopeAt(3.0), 9);

            // The natural spline ends with zero curvature, so through points on a line it is that line.
            var natural = new CubicSpline(x4, new double[] { 1, 3, 5, 7 });
            Assert.Equal(2.0, natural.SlopeAt(2.0), 12);
            Assert.Equal(6.0, natural.ValueAt(2.5), 12);
        }
    
        [Fact]
        public void QuadraticProgram_FindsTheConstrainedMinimum()
        {
            // minimize (x - 1)^2 + (y - 2.5)^2 subject to x - 2y >= -2, -x - 2y >= -6,
            // -x + 2y >= -2, x, y >= 0: the minimum is at (1.4, 1.7).
            var qp = new QuadraticProgram(Matrix.Create(2, 2, new double[] { 2, 0, 0, 2 }, MatrixElementOrder.ColumnMajor),
                Vector.Create(-2.0, -5.0));
            qp.Variables[0].LowerBound = 0;
            qp.Variables[1].LowerBound = 0;
            qp.AddLinearConstraint("c1", Vector.Create(1.0, -2.0), ConstraintType.GreaterThanOrEqual, -2.0);
            qp.AddLinearConstraint("c2", Vector.Create(-1.0, -2.0), ConstraintType.GreaterThanOrEqual, -6.0);
            qp.AddLinearConstraint("c3", Vector.Create(-1.0, 2.0), ConstraintType.GreaterThanOrEqual, -2.0);

            DenseVector<double> x = qp.Solve();

            Assert.Equal(OptimizationModelStatus.Optimal, qp.Status);
            Assert.Equal(1.4, x[0], 9);
            Assert.Equal(1.7, x[1], 9);
            Assert.Equal(0.16 + 0.64 - 7.25, qp.OptimalValue, 9);
        }

        [Fact]
        public void NonlinearProgram_MaximizesOnTheConstraintAndMinimizesWithoutConstraints()
        {
            // maximize xy subject to x + 2y <= 4, x, y >= 0: the maximum 2 is at (2, 1).
            var nlp = new NonlinearProgram(2) { ExtremumType = ExtremumType.Maximum };
            nlp.ObjectiveFunction = v => v[0] * v[1];
            nlp.Variables[0].LowerBound = 0;
            nlp.Variables[1].LowerBound = 0;
            nlp.AddLinearConstraint("budget", Vector.Create(1.0, 2.0), double.NegativeInfinity, 4.0);
            nlp.InitialGuess = Vector.Create(0.5, 0.5);
            DenseVector<double> x = nlp.Solve();
            Assert.Equal(2.0, x[0], 5);
            Assert.Equal(1.0, x[1], 5);
            Assert.Equal(2.0, nlp.OptimalValue, 8);

            // Rosenbrock's function, with its gradient, from the classic start: the minimum is at (1, 1).
            var rosenbrock = new NonlinearProgram(2)
            {
                ObjectiveFunction = v => Math.Pow(1 - v[0], 2) + 100 * Math.Pow(v[1] - v[0] * v[0], 2),
                ObjectiveGradient = (v, g) =>
                {
                    g[0] = -2 * (1 - v[0]) - 400 * v[0] * (v[1] - v[0] * v[0]);
                    g[1] = 200 * (v[1] - v[0] * v[0]);
                    return g;
                },
                InitialGuess = Vector.Create(-1.2, 1.0),
            };
            x = rosenbrock.Solve();
            Assert.Equal(OptimizationModelStatus.Optimal, rosenbrock.Status);
            Assert.Equal(1.0, x[0], 5);
            Assert.Equal(1.0, x[1], 5);
        }
    
        [Fact]
        public void HermitianMatrix_MirrorsConjugates_AndItsCholeskyDecompositionSolves()
        {
            // A = [[4, 1+i], [1-i, 3]] is Hermitian and positive definite.
            HermitianMatrix<Complex<double>> a = Matrix.CreateHermitian<Complex<double>>(2);
            a[0, 0] = new Complex<double>(4, 0);
            a[0, 1] = new Complex<double>(1, 1);
            a[1, 1] = new Complex<double>(3, 0);
            Assert.Equal(new Complex<double>(1, -1), a[1, 0]);

            // A (1, i) = (3 + i, 1 + 2i).
            var b = Vector.Create(new Complex<double>(3, 1), new Complex<double>(1, 2));
            Vector<Complex<double>> x = a.GetCholeskyDecomposition().Solve(b);
            Assert.Equal(1.0, x[0].Re, 12);
            Assert.Equal(0.0, x[0].Im, 12);
            Assert.Equal(0.0, x[1].Re, 12);
            Assert.Equal(1.0, x[1].Im, 12);
        }

        [Fact]
        public void BandMatrix_ProductAndSolve_MatchTheDenseMatrix()
        {
            // A tridiagonal 4 x 4 matrix: 4 on the diagonal, -1 beside it.
            BandMatrix<double> band = Matrix.CreateBanded<double>(4, 4, 1, 1);
            for (int i = 0; i < 4; i++)
            {
                band[i, i] = 4;
                if (i > 0) band[i, i - 1] = -1;
                if (i < 3) band[i, i + 1] = -1;
            }
            Assert.Equal(0.0, band[0, 3]);
            var x = Vector.Create(1.0, 2.0, 3.0, 4.0);
            Vector<double> b = band * x;
            Assert.Equal(new[] { 2.0, 4.0, 6.0, 13.0 }, b.ToArray());
            Vector<double> solution = band.Solve(b);
            for (int i = 0; i < 4; i++) Assert.Equal(x[i], solution[i], 12);
        }
    
        [Fact]
        public void PermutationMatrix_SolveUndoesTheProduct()
        {
            // The value at index i moves to index permutation[i]: (10, 20, 30) -> (20, 30, 10).
            var p = new PermutationMatrix(new Permutation(new[] { 2, 0, 1 }));
            var x = Vector.Create(10.0, 20.0, 30.0);
            Vector<double> y = p * x;
            Assert.Equal(new[] { 20.0, 30.0, 10.0 }, y.ToArray());
            Assert.Equal(x.ToArray(), p.Solve(y).ToArray());
            Assert.Equal(x.ToArray(), p.Solve(Matrix.Create(3, 1, y.ToArray(), MatrixElementOrder.ColumnMajor)).ToArray());
            Assert.Equal(x.ToArray(), p.SolveInto(TransposeOperation.Transpose, p.Multiply(TransposeOperation.Transpose, x), null).ToArray());
        }

        [Fact]
        public void BandMatrix_TransposeAndConjugateTranspose_MirrorTheElements()
        {
            // A = [[1, 2, 0], [3, 4, 5], [0, 6, 7]]; the complex copy has each element times (1 + i).
            var a = Matrix.CreateBanded<double>(3, 3, 1, 1);
            var c = Matrix.CreateBanded<Complex<double>>(3, 3, 1, 1);
            double[,] values = { { 1, 2, 0 }, { 3, 4, 5 }, { 0, 6, 7 } };
            for (int i = 0; i < 3; i++)
                for (int j = Math.Max(0, i - 1); j < Math.Min(3, i + 2); j++) { a[i, j] = values[i, j]; c[i, j] = new Complex<double>(values[i, j], values[i, j]); }
            Matrix<double> t = a.Transpose();
            Matrix<Complex<double>> h = c.ConjugateTranspose();
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    Assert.Equal(values[j, i], t[i, j]);
                    Assert.Equal(new Complex<double>(values[j, i], -values[j, i]), h[i, j]);
                }
        }

        [Fact]
        public void ComplexBandMatrix_HermitianCholeskyDecomposition_SolvesAndGivesTheDeterminant()
        {
            // A = [[4, 1+i, 0], [1-i, 4, 1], [0, 1, 4]]: det = 4·15 - (1+i)(1-i)·4 = 52.
            var a = Matrix.CreateBanded<Complex<double>>(3, 3, 1, 1);
            a[0, 0] = a[1, 1] = a[2, 2] = 4;
            a[0, 1] = new Complex<double>(1, 1); a[1, 0] = new Complex<double>(1, -1);
            a[1, 2] = a[2, 1] = 1;
            var x = Vector.Create(new Complex<double>(1, 0), new Complex<double>(0, 1), new Complex<double>(2, -1));
            var cholesky = a.GetCholeskyDecomposition();
            Vector<Complex<double>> solution = cholesky.Solve(a * x);
            for (int i = 0; i < 3; i++) Assert.True((solution[i] - x[i]).Magnitude < 1e-12);
            Assert.True((cholesky.GetDeterminant() - 52).Magnitude < 1e-12);
        }

        [Fact]
        public void ComplexSparseMatrix_CholeskyDecomposition_SolvesAndGivesTheDeterminant()
        {
            // P = [[4, 2+2i, 0], [2-2i, 5, 1+i], [0, 1-i, 3]], Hermitian positive definite with determinant 28.
            // Renumbered by o = (1, 0, 2), its middle row comes first and the fill-reducing ordering swaps rows 0 and 1.
            foreach (int[] o in new[] { new[] { 0, 1, 2 }, new[] { 1, 0, 2 } })
            {
                SparseCompressedColumnMatrix<Complex<double>> p = Matrix.CreateSparse<Complex<double>>(3, 3, 7);
                p[o[0], o[0]] = 4; p[o[1], o[1]] = 5; p[o[2], o[2]] = 3;
                p[o[0], o[1]] = new Complex<double>(2, 2); p[o[1], o[0]] = new Complex<double>(2, -2);
                p[o[1], o[2]] = new Complex<double>(1, 1); p[o[2], o[1]] = new Complex<double>(1, -1);
                var x = Vector.Create(new Complex<double>(1, 0), new Complex<double>(0, 1), new Complex<double>(2, -1));
                var cholesky = p.GetCholeskyDecomposition();
                Vector<Complex<double>> solution = cholesky.Solve(p * x);
                for (int i = 0; i < 3; i++) Assert.True((solution[i] - x[i]).Magnitude < 1e-12);
                Assert.True((cholesky.GetDeterminant() - 28).Magnitude < 1e-12);
            }
        }

        [Fact]
        public void QuadDecompositions_SymmetricAndSparse_GiveTheExpectedResults()
        {
            // P = [[2, 1], [1, 2]] (det 3, inverse [[2, -1], [-1, 2]] / 3), B = diag(1, 2), x = (1, -2), P·x = (0, -3).
            Quad tolerance = (Quad)1e-28;
            var p = Matrix.CreateSymmetric<Quad>(2);
            p[0, 0] = 2; p[0, 1] = 1; p[1, 1] = 2;
            var b = Matrix.CreateSymmetric<Quad>(2);
            b[0, 0] = 1; b[1, 1] = 2;
            var rhs = Vector.Create<Quad>(0, -3);
            Func<Quad, Quad, bool> near = (u, v) => (u - v < 0 ? v - u : u - v) < tolerance;
            var cholesky = p.GetCholeskyDecomposition();
            Matrix<Quad> l = cholesky.LowerTriangularFactor, llt = l * l.Transpose();
            Assert.True(near(llt[0, 0], 2) && near(llt[1, 0], 1) && near(llt[1, 1], 2));
            Vector<Quad> x = cholesky.Solve(rhs);
            Assert.True(near(x[0], 1) && near(x[1], -2));
            var indefinite = p.GetSymmetricIndefiniteDecomposition();
            x = indefinite.Solve(rhs);
            Assert.True(near(x[0], 1) && near(x[1], -2) && near(indefinite.GetDeterminant(), 3));
            Assert.True(near(indefinite.GetInverse()[0, 1] * 3, -1));
            // det(P - λB) = 2λ² - 6λ + 3: λ = (3 ± √3) / 2.
            var eigenvalues = p.GetGeneralizedEigenvalueDecomposition(b).Eigenvalues;
            Quad root3 = Operations<Quad>.Sqrt(3);
            Assert.True(near(eigenvalues[0], (3 - root3) / 2) && near(eigenvalues[1], (3 + root3) / 2));

            SparseCompressedColumnMatrix<Quad> s = Matrix.CreateSparse<Quad>(2, 2, 4);
            s[0, 1] = 1; s[1, 0] = 2; s[1, 1] = 3;
            x = s.GetLUDecomposition().Solve(Vector.Create<Quad>(1, 2));
            Assert.True(near(2 * x[0], -1) && near(x[1], 1));
            SparseCompressedColumnMatrix<Complex<Quad>> z = Matrix.CreateSparse<Complex<Quad>>(2, 2, 4);
            z[0, 1] = new Complex<Quad>(1, 0); z[1, 0] = new Complex<Quad>(2, 0); z[1, 1] = new Complex<Quad>(0, 1);
            Assert.True(Complex<Quad>.Abs(z.GetLUDecomposition().GetDeterminant() + new Complex<Quad>(2, 0)) < tolerance);
        }

        [Fact]
        public void SparseMatrix_SingularValuesOnly_AreComputed()
        {
            // A = [[3, 0, 0], [4, 5, 0], [0, 0, 2]]: singular values 3√5, √5, 2.
            SparseCompressedColumnMatrix<double> a = Matrix.CreateSparse<double>(3, 3, 4);
            a[0, 0] = 3; a[1, 0] = 4; a[1, 1] = 5; a[2, 2] = 2;
            var values = a.GetSingularValueDecomposition(SingularValueDecompositionFactors.SingularValues, false).SingularValues;
            Assert.Equal(3 * Math.Sqrt(5), values[0], 12);
            Assert.Equal(Math.Sqrt(5), values[1], 12);
            Assert.Equal(2.0, values[2], 12);
        }
    }
}
