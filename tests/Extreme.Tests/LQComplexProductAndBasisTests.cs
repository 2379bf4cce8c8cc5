using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Xunit;

namespace Extreme.Tests
{
    public class LQComplexProductAndBasisTests
    {
        [Fact]
        public void BasisFillsOnlyTheRowsOfItsPoints()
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

        [Fact]
        public void ExplicitThinLQFactorOfAWideMatrix()
        {
            // C = [[1, 1, 1], [0, 1, 2]]: the explicit thin Q1 is 2×3 with orthonormal rows and L1·Q1 = C.
            var c = Matrix.Create(2, 3, new double[] { 1, 0, 1, 1, 1, 2 }, MatrixElementOrder.ColumnMajor);
            var lq = c.GetLQDecomposition();
            var q1 = Matrix.Create(2, 3, lq.ThinOrthogonalFactor.ToArray(MatrixElementOrder.ColumnMajor), MatrixElementOrder.ColumnMajor);
            Matrix<double> rebuilt = lq.TrimmedLowerTriangularFactor * q1;
            Matrix<double> q1q1t = q1 * q1.Transpose();
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 3; j++) Assert.Equal(c[i, j], rebuilt[i, j], 12);
                for (int j = 0; j < 2; j++) Assert.Equal(i == j ? 1.0 : 0.0, q1q1t[i, j], 12);
            }
        }
    }
}
