using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Xunit;

namespace Extreme.Tests
{
    // Cholesky singularity and condition estimate, complex one-norm, complex SVD factors, eigenvalue rank.
    public class DecompositionRankAndNormTests
    {
        static Complex<double> C(double re, double im) { return new Complex<double>(re, im); }

        [Fact]
        public void CholeskyFactorization_FlagsASmallPivot_AndEstimatesTheConditionFromTheFactor()
        {
            // A = [[4, 2], [2, 3]]: ||A||_1 = 6 and ||A^-1||_1 = 0.75, so the condition number is 4.5.
            var a = Matrix.CreateSymmetric<double>(2);
            a[0, 0] = 4; a[0, 1] = 2; a[1, 1] = 3;
            Assert.Equal(4.5, a.GetCholeskyDecomposition().EstimateConditionNumber(), 9);

            // diag(1, 1e-30) is positive definite but its factor has the pivot 1e-15 next to 1.
            var nearlySingular = Matrix.CreateSymmetric<double>(2);
            nearlySingular[0, 0] = 1; nearlySingular[1, 1] = 1e-30;
            Assert.True(nearlySingular.GetCholeskyDecomposition().IsSingular());
        }

        [Fact]
        public void ComplexOneNorm_SumsTheModuli()
        {
            // |3 + 4i| + |i| = 6, where the sum of |Re| + |Im| would be 8.
            ILinearAlgebraOperations<Complex<double>> ops = CoreImplementations<double>.LinearAlgebra;
            var x = new ArraySlice<Complex<double>>(new[] { C(3, 4), C(0, 1) });
            Assert.Equal(6.0, ops.OneNorm(2, x).Re, 12);
        }

        [Fact]
        public void ComplexSingularValueDecomposition_FactorsRebuildTheMatrix()
        {
            var a = Matrix.Create(2, 2, new[] { C(1, 1), C(0, 2), C(2, 0), C(1, -1) }, MatrixElementOrder.ColumnMajor);
            var factors = a.GetSingularValueDecomposition(SingularValueDecompositionFactors.All, false).Factors;
            Matrix<Complex<double>> product = factors[0] * factors[1] * factors[2];
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 2; j++)
                    Assert.True((product[i, j] - a[i, j]).Magnitude < 1e-12, $"[{i},{j}]: {product[i, j]} instead of {a[i, j]}");
        }

        [Fact]
        public void EigenvalueDecompositions_DefaultRankLeavesOutZeroEigenvalues()
        {
            // Each matrix has the eigenvalues 0 and a nonzero one, so its rank is 1.
            var complexGeneral = Matrix.Create(2, 2, new[] { C(1, 0), C(0, 0), C(0, 1), C(0, 0) }, MatrixElementOrder.ColumnMajor);
            Assert.Equal(1, complexGeneral.GetEigenvalueDecomposition().Rank());

            var realGeneral = Matrix.Create(2, 2, new[] { 1.0, 0.0, 2.0, 0.0 }, MatrixElementOrder.ColumnMajor);
            Assert.Equal(1, realGeneral.GetEigenvalueDecomposition().Rank());

            var symmetric = Matrix.CreateSymmetric<double>(2);
            symmetric[0, 0] = 1; symmetric[0, 1] = 2; symmetric[1, 1] = 4;
            Assert.Equal(1, symmetric.GetEigenvalueDecomposition().Rank());

            var hermitian = Matrix.CreateHermitian<Complex<double>>(2);
            hermitian[0, 0] = C(1, 0); hermitian[0, 1] = C(0, 1); hermitian[1, 1] = C(1, 0);
            Assert.Equal(1, hermitian.GetEigenvalueDecomposition().Rank());
        }
    }
}
