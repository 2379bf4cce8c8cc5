using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Tests;
using Xunit;

namespace Extreme.Tests
{
    public class LinearAlgebraTests
    {
        [Fact]
        public void MatrixVectorProduct_AndSolvingTheLinearSystem()
        {
            // Column-major: the first three values are the first column.
            var a = Matrix.Create(3, 3, new double[] { 4, -2, 1, -2, 4, -2, 1, -2, 4 }, MatrixElementOrder.ColumnMajor);
            var x = Vector.Create(1.0, 2.0, 3.0);

            Vector<double> b = a * x;
            Assert.Equal(new[] { 3.0, 0.0, 9.0 }, b.ToArray());

            Vector<double> solution = a.Solve(b);
            for (int i = 0; i < 3; i++)
                Assert.Equal(x[i], solution[i], 12);
            Assert.Equal(36.0, a.GetDeterminant(), 10);

            // The transposed product and solve use the same storage.
            Vector<double> bt = a.Multiply(TransposeOperation.Transpose, Vector.Create(1.0, 0.0, 0.0));
            Assert.Equal(new[] { 4.0, -2.0, 1.0 }, bt.ToArray());
        }

        [Fact]
        public void LUDecomposition_SolvesTheSystemWithRowPivoting()
        {
            // The zero in the top-left corner forces a row exchange.
            var a = Matrix.Create(3, 3, new double[] { 0, 1, 2, 2, 1, 1, 1, 3, 1 }, MatrixElementOrder.ColumnMajor);
            LUDecomposition<double> lu = a.GetLUDecomposition();

            Vector<double> x = lu.Solve(Vector.Create(5.0, 6.0, 5.0));
            Assert.Equal(new[] { 1.0, 2.0, 1.0 }, Round(x));
            Vector<double> y = lu.SolveInto(TransposeOperation.Transpose, Vector.Create(3.0, 4.0, 5.0), null);
            Assert.Equal(new[] { 1.0, 1.0, 1.0 }, Round(y));
            // One row exchange: the determinant keeps the sign of the pivoted product.
            Assert.Equal(a.GetDeterminant(), lu.GetDeterminant(), 12);
            Assert.Equal(9.0, lu.GetDeterminant(), 12);
            // P A = L U with a unit lower triangle.
            Matrix<double> pa = a.Clone().PermuteRows(lu.RowPermutation);
            Matrix<double> product = lu.LowerTriangularFactor * lu.UpperTriangularFactor;
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(1.0, lu.LowerTriangularFactor[i, i]);
                for (int j = 0; j < 3; j++)
                    Assert.Equal(pa[i, j], product[i, j], 12);
            }
        }

        [Fact]
        public void CholeskyDecomposition_OfASymmetricPositiveDefiniteMatrix()
        {
            var a = Matrix.CreateSymmetric<double>(3);
            double[,] values = { { 4, 2, -2 }, { 2, 10, 2 }, { -2, 2, 5 } };
            for (int i = 0; i < 3; i++)
                for (int j = i; j < 3; j++)
                    a[i, j] = values[i, j];

            CholeskyDecomposition<double> cholesky = a.GetCholeskyDecomposition();
            Matrix<double> l = cholesky.LowerTriangularFactor;
            Assert.Equal(new[] { 2.0, 1.0, -1.0 }, Round(l.GetColumn(0)));
            Assert.Equal(0.0, l[0, 1]);
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, Round(cholesky.Solve(a * Vector.Create(1.0, 2.0, 3.0))));
            // det(A) = det(L)^2 = (2 * 3 * sqrt(3))^2.
            Assert.Equal(108.0, cholesky.GetDeterminant(), 9);

            var indefinite = Matrix.CreateSymmetric<double>(2);
            indefinite[0, 0] = 1; indefinite[0, 1] = 2; indefinite[1, 1] = 1;
            Assert.False(indefinite.GetCholeskyDecomposition().TryDecompose());
        }

        static double[] Round(Vector<double> v)
        {
            double[] r = v.ToArray();
            for (int i = 0; i < r.Length; i++) r[i] = Math.Round(r[i], 10);
            return r;
        }

        [Fact]
        public void LeastSquaresSolve_FitsAStraightLine()
        {
            double[] xs = { 0, 1, 2, 3, 4 };
            double[] ys = { 1.1, 2.9, 5.2, 6.8, 9.0 };
            var design = Matrix.Create<double>(xs.Length, 2, (i, j) => j == 0 ? 1.0 : xs[i]);
            Vector<double> coefficients = design.LeastSquaresSolve(Vector.Create(ys));

            // The normal equations give intercept 1.06 and slope 1.97 for these points.
            Assert.Equal(1.06, coefficients[0], 10);
            Assert.Equal(1.97, coefficients[1], 10);
            // The residual is orthogonal to the columns of the design matrix.
            Vector<double> residual = Vector.Create(ys) - design * coefficients;
            Assert.Equal(0.0, design.GetColumn(1).DotProduct(residual), 10);
        }

        [Fact]
        public void RowsOfADenseMatrix_AreStridedViewsOfItsStorage()
        {
            var m = new DenseMatrix<double>(3, 4);
            var row = (DenseVector<double>)m.GetRow(1);
            Assert.Equal(3, row.Storage.Stride);
            Assert.Same(m.Storage.Values, row.Storage.Values);

            row[2] = 7.0;
            Assert.Equal(7.0, m[1, 2]);
            Assert.Equal(7.0, m.Storage.Values[1 + 2 * 3]);

            // A row-major matrix stores the rows contiguously and its columns are the strided views.
            var r = new DenseMatrix<double>(3, 4, MatrixElementOrder.RowMajor);
            r.GetColumn(3).SetValue(5.0);
            Assert.Equal(5.0, r.Storage.Values[2 * 4 + 3]);
            Assert.Equal(new[] { 0.0, 0.0, 0.0, 5.0 }, r.GetRow(2).ToArray());
        }

        [Fact]
        public void Solving_FailsOnSingularMatricesAndMismatchedLengths()
        {
            var singular = Matrix.Create(2, 2, new double[] { 1, 2, 2, 4 }, MatrixElementOrder.ColumnMajor);
            Assert.True(singular.IsSingular());
            Assert.Equal(0.0, singular.GetDeterminant());
            Assert.Throws<MatrixSingularException>(() => singular.Solve(Vector.Create(1.0, 1.0)));
            Assert.Throws<DimensionMismatchException>(() => singular.Solve(Vector.Create(1.0, 1.0, 1.0)));

            var upper = Matrix.ExtractUpperTriangle(Matrix.Create(2, 2, new double[] { 2, 9, 1, 4 }, MatrixElementOrder.ColumnMajor));
            Assert.Equal(0.0, upper[1, 0]);
            Assert.Throws<ComponentReadOnlyException>(() => upper[1, 0] = 3.0);
            // Back substitution: 2a + b = 4, 4b = 8.
            Assert.Equal(new[] { 1.0, 2.0 }, upper.Solve(Vector.Create(4.0, 8.0)).ToArray());
        }

        [Fact]
        public void NumericalDerivatives_OfScalarAndVectorFunctions()
        {
            Func<double, double> sin = Math.Sin;
            Assert.Equal(Math.Cos(1.0), sin.CentralDerivative(1.0), 8);

            // f(x, y) = x^2 + 3xy has gradient (2x + 3y, 3x).
            Func<Vector<double>, double> f = v => v[0] * v[0] + 3 * v[0] * v[1];
            Vector<double> gradient = f.GetNumericalGradient()(Vector.Create(1.0, 2.0), null);
            Assert.Equal(8.0, gradient[0], 5);
            Assert.Equal(3.0, gradient[1], 5);

            // g(x, y) = (x y, x + y^2) has Jacobian [[y, x], [1, 2y]].
            Func<Vector<double>, Vector<double>, Vector<double>> g = (v, y) =>
            {
                y = y ?? Vector.Create<double>(2);
                y[0] = v[0] * v[1];
                y[1] = v[0] + v[1] * v[1];
                return y;
            };
            Matrix<double> jacobian = g.GetNumericalJacobian()(Vector.Create(3.0, 2.0), Matrix.Create<double>(2, 2));
            Assert.Equal(2.0, jacobian[0, 0], 5);
            Assert.Equal(3.0, jacobian[0, 1], 5);
            Assert.Equal(1.0, jacobian[1, 0], 5);
            Assert.Equal(4.0, jacobian[1, 1], 5);
        }

        [Fact]
        public void TruncatedDistribution_RescalesTheUnderlyingDistribution()
        {
            var logLogistic = new LogLogisticDistribution(2.0, 3.0);
            var truncated = new TruncatedDistribution(logLogistic, 1.0, 4.0);
            double low = logLogistic.DistributionFunction(1.0), high = logLogistic.DistributionFunction(4.0);

            Assert.Equal(0.0, truncated.DistributionFunction(1.0), 12);
            Assert.Equal(1.0, truncated.DistributionFunction(4.0), 12);
            Assert.Equal((logLogistic.DistributionFunction(2.5) - low) / (high - low), truncated.DistributionFunction(2.5), 12);
            Assert.Equal(2.5, truncated.InverseDistributionFunction(truncated.DistributionFunction(2.5)), 10);

            // Samples come from the underlying distribution and stay inside the bounds.
            var random = new Random(17);
            for (int i = 0; i < 200; i++)
            {
                double s = truncated.Sample(random);
                Assert.InRange(s, 1.0, 4.0);
            }
        }
    
        [Fact]
        public void SimpleHypothesisTest_PValueCriticalValuesAndDecision()
        {
            // Triangular on [0, 1] with mode 0.5: P(X > 0.9) = 0.1^2 / 0.5 = 0.02.
            var distribution = new TriangularDistribution(0.0, 1.0, 0.5);
            var upper = new SimpleHypothesisTest(0.9, distribution);
            Assert.Equal(0.02, upper.PValue, 12);

            var twoTailed = new SimpleHypothesisTest("triangular", 0.9, distribution, HypothesisType.TwoTailed);
            Assert.Equal("triangular", twoTailed.Name);
            Assert.Equal(0.04, twoTailed.PValue, 12);
            Assert.True(twoTailed.Reject(0.05));
            Assert.False(twoTailed.Reject(0.01));
            // Two-tailed critical values split the significance level between the tails.
            Assert.Equal(1 - Math.Sqrt(0.0125), twoTailed.GetUpperCriticalValue(0.05), 12);
            Assert.Equal(Math.Sqrt(0.0125), twoTailed.GetLowerCriticalValue(0.05), 12);
        }
    }
}
