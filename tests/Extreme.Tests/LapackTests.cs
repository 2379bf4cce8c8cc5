using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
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
    }
}
