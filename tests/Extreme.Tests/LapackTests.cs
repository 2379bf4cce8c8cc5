using System;
using Extreme.Mathematics;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Xunit;

namespace Extreme.Tests
{
    public class LapackTests
    {
        [Fact]
        public void QRDecomposition_ThinFactorsRebuildTheMatrix_AndLeastSquaresMatchesNormalEquations()
        {
            // 5 observations of a quadratic model: columns 1, x, x^2.
            double[] xs = { -1, 0, 1, 2, 3 };
            double[] ys = { 2.1, 0.9, 2.2, 4.8, 10.1 };
            var a = Matrix.Create<double>(xs.Length, 3, (i, j) => Math.Pow(xs[i], j));
            QRDecomposition<double> qr = a.GetQRDecomposition();

            Matrix<double> q1 = qr.ThinOrthogonalFactor;
            Assert.Equal(5, q1.RowCount);
            Assert.Equal(3, q1.ColumnCount);
            Matrix<double> rebuilt = q1 * qr.TrimmedUpperTriangularFactor;
            for (int i = 0; i < 5; i++)
                for (int j = 0; j < 3; j++)
                    Assert.Equal(a[i, j], rebuilt[i, j], 12);

            // Least squares through QR against the normal equations (A'A) x = A'b.
            var b = Vector.Create(ys);
            Vector<double> x = qr.LeastSquaresSolve(b);
            Matrix<double> ata = a.Transpose() * a;
            Vector<double> normal = ata.Solve(a.Transpose() * b);
            Assert.Equal(3, x.Length);
            for (int j = 0; j < 3; j++)
                Assert.Equal(normal[j], x[j], 10);
        }

        [Fact]
        public void ManagedLinearAlgebra_MultipliesMatricesAndSolvesTriangularSystems()
        {
            // The managed provider's BLAS: C = 2·A·Bᵀ + C with A 2x3 and B 2x3, column-major.
            LinearAlgebraOperations<double> blas = CoreImplementations<double>.LinearAlgebra;
            var a = new Array2D<double>(new double[] { 1, 4, 2, 5, 3, 6 }, 0, 2);
            var b = new Array2D<double>(new double[] { 1, 0, 0, 1, 1, 1 }, 0, 2);
            var c = new Array2D<double>(new double[] { 1, 1, 1, 1 }, 0, 2);
            blas.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.Transpose, 2, 2, 3, 2.0, a, b, 1.0, c);
            // A·Bᵀ = [[4, 5], [10, 11]].
            Assert.Equal(new[] { 9.0, 21.0, 11.0, 23.0 }, c.Values);

            // The generic kernels over exact rationals: U·x = y with U = [[2, 1], [0, 3]] gives x = (1/3, 2/3) for y = (4/3, 2).
            var generic = new GenericLinearAlgebraOperations<BigRational>();
            var u = new Array2D<BigRational>(new BigRational[] { 2, 0, 1, 3 }, 0, 2);
            var x = new BigRational[] { new BigRational(4, 3), 2 };
            generic.TriangularSolveInPlace(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, 2, u, x);
            Assert.Equal(new BigRational(1, 3), x[0]);
            Assert.Equal(new BigRational(2, 3), x[1]);
        }

        [Fact]
        public void InvalidBlasArguments_AreReportedThroughXerbla_NamingRoutineAndArgument()
        {
            // A negative order is argument 3 of the Hermitian rank-2k update.
            var m = new Array2D<Complex<double>>(2, 2);
            var ex = Assert.Throws<ArithmeticException>(() => CoreImplementations<double>.LinearAlgebra.HermitianRankUpdate(
                MatrixTriangle.Upper, TransposeOperation.None, -1, 2, Complex<double>.One, m, m, 1.0, m));
            Assert.Contains("'HERK'", ex.Message);
            Assert.Contains("error code 3", ex.Message);
            // A plain transpose is not one of its forms: argument 2.
            ex = Assert.Throws<ArithmeticException>(() => CoreImplementations<double>.LinearAlgebra.HermitianRankUpdate(
                MatrixTriangle.Upper, TransposeOperation.Transpose, 2, 2, Complex<double>.One, m, m, 1.0, m));
            Assert.Contains("error code 2", ex.Message);
        }
    }
}
