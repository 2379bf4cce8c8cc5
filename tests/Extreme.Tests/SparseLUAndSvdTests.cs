using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Xunit;

namespace Extreme.Tests
{
    // LU condition number, SVD factors after the inverse.
    public class SparseLUAndSvdTests
    {
        [Fact]
        public void SparseLUDecomposition_EstimateConditionNumber_IsNormTimesInverseNorm()
        {
            // [[4, 1], [2, 3]]: one-norm 6, inverse [[3, -1], [-2, 4]] / 10 with one-norm 0.5.
            SparseCompressedColumnMatrix<double> a = Matrix.CreateSparse<double>(2, 2, 2);
            a[0, 0] = 4; a[0, 1] = 1; a[1, 0] = 2; a[1, 1] = 3;
            Assert.Equal(3.0, a.GetLUDecomposition().EstimateConditionNumber(), 10);

            SparseCompressedColumnMatrix<double> singular = Matrix.CreateSparse<double>(2, 2, 2);
            singular[0, 0] = 1; singular[0, 1] = 2; singular[1, 0] = 2; singular[1, 1] = 4;
            Assert.Equal(double.PositiveInfinity, singular.GetLUDecomposition().EstimateConditionNumber());
        }

        [Fact]
        public void SingularValueDecomposition_FactorsStayAvailableAfterGetInverse()
        {
            var a = Matrix.Create(2, 2, new double[] { 3, 1, 1, 2 }, MatrixElementOrder.ColumnMajor);
            var svd = a.GetSingularValueDecomposition(SingularValueDecompositionFactors.All, false);
            svd.Decompose();
            Matrix<double> inverse = svd.GetInverse();
            Assert.Equal(0.4, inverse[0, 0], 12);
            var factors = svd.Factors;
            Matrix<double> product = factors[0] * factors[1] * factors[2];
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 2; j++)
                    Assert.Equal(a[i, j], product[i, j], 12);
        }
    }
}
