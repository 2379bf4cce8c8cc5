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
    }
}
