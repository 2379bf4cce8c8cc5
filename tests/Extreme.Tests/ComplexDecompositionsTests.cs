using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Xunit;

namespace Extreme.Tests
{
    // Complex SVD, Cholesky inverse, Hermitian eigenvectors and Hermitian indefinite decomposition on the provider.
    public class ComplexDecompositionsTests
    {
        static Complex<double> C(double re, double im) { return new Complex<double>(re, im); }

        static void AssertClose(Matrix<Complex<double>> expected, Matrix<Complex<double>> actual)
        {
            for (int i = 0; i < expected.RowCount; i++)
                for (int j = 0; j < expected.ColumnCount; j++)
                    Assert.True((expected[i, j] - actual[i, j]).Magnitude < 1e-12, $"[{i},{j}]: {actual[i, j]} instead of {expected[i, j]}");
        }

        static Matrix<Complex<double>> Identity(int n) { return DenseMatrix<Complex<double>>.GetIdentity(n); }

        [Fact]
        public void ComplexSingularValueDecomposition_RebuildsTheMatrixAndSolves()
        {
            // A = i·[[3, 0], [4, 5]]: U·Σ·Vᴴ = A, and A·x = b is solved through the SVD.
            var a = Matrix.Create(2, 2, new[] { C(0, 3), C(0, 4), C(0, 0), C(0, 5) }, MatrixElementOrder.ColumnMajor);
            var svd = a.GetSingularValueDecomposition(SingularValueDecompositionFactors.All, false);
            Matrix<Complex<double>> sigma = Matrix.Create<Complex<double>>(2, 2);
            for (int k = 0; k < 2; k++) sigma[k, k] = svd.SingularValues[k];
            AssertClose(a, svd.LeftSingularVectors * sigma * svd.RightSingularVectors.ConjugateTranspose());
            var x = Vector.Create(C(1, 0), C(1, 1));
            Assert.True((svd.Solve(a * x) - x).Norm().Re < 1e-12);

            // The tall B = [[1, i], [1, 1], [1 + i, 2]] has full column rank: B⁺·B = I and the least squares solution of B·x = B·y is y.
            var b = Matrix.Create(3, 2, new[] { C(1, 0), C(1, 0), C(1, 1), C(0, 1), C(1, 0), C(2, 0) }, MatrixElementOrder.ColumnMajor);
            var svdB = b.GetSingularValueDecomposition(SingularValueDecompositionFactors.All, false);
            AssertClose(Identity(2), svdB.GetPseudoInverse() * b);
            AssertClose(Identity(2), b.GetPseudoInverse() * b);
            Assert.True((svdB.LeastSquaresSolve(b * x) - x).Norm().Re < 1e-12);
        }

        [Fact]
        public void SingularValueDecompositionDeterminant_KeepsTheSignAndPhase()
        {
            // det(i·[[3, 0], [4, 5]]) = -15 and det([[1, 2], [i, 3]]) = 3 - 2i; the singular values alone give 15 and |3 - 2i|.
            var a = Matrix.Create(2, 2, new[] { C(0, 3), C(0, 4), C(0, 0), C(0, 5) }, MatrixElementOrder.ColumnMajor);
            var b = Matrix.Create(2, 2, new[] { C(1, 0), C(0, 1), C(2, 0), C(3, 0) }, MatrixElementOrder.ColumnMajor);
            Assert.True((a.GetSingularValueDecomposition(SingularValueDecompositionFactors.All, false).GetDeterminant() - C(-15, 0)).Magnitude < 1e-12);
            Assert.True((b.GetSingularValueDecomposition(SingularValueDecompositionFactors.SingularValues, false).GetDeterminant() - C(3, -2)).Magnitude < 1e-12);
            // det([[1, 2], [3, 4]]) = -2.
            Assert.Equal(-2.0, Matrix.Create(2, 2, new double[] { 1, 3, 2, 4 }, MatrixElementOrder.ColumnMajor).GetSingularValueDecomposition(SingularValueDecompositionFactors.All, false).GetDeterminant(), 12);
        }

        [Fact]
        public void ComplexCholeskyInverse_TimesTheMatrixIsTheIdentity()
        {
            // P = [[4, 2 + 2i, 0], [2 - 2i, 5, 1 + i], [0, 1 - i, 3]] is Hermitian positive definite.
            var p = Matrix.Create(3, 3, new[] { C(4, 0), C(2, -2), C(0, 0), C(2, 2), C(5, 0), C(1, -1), C(0, 0), C(1, 1), C(3, 0) }, MatrixElementOrder.ColumnMajor);
            AssertClose(Identity(3), p.GetCholeskyDecomposition().GetInverse() * p);
        }

        [Fact]
        public void HermitianEigenvalueDecomposition_GivesNonzeroEigenvectors()
        {
            // [[2, i], [-i, 2]]: the eigenvalues 1 and 3, each with a unit eigenvector.
            var h = Matrix.CreateHermitian<Complex<double>>(2);
            h[0, 0] = C(2, 0); h[0, 1] = C(0, 1); h[1, 1] = C(2, 0);
            var eigen = h.GetEigenvalueDecomposition();
            for (int k = 0; k < 2; k++)
            {
                Assert.Equal(2 * k + 1, eigen.Eigenvalues[k].Re, 12);
                Vector<Complex<double>> v = eigen.Eigenvectors.GetColumn(k);
                Assert.Equal(1.0, v.Norm().Re, 12);
                Assert.True((h * v - eigen.Eigenvalues[k] * v).Norm().Re < 1e-12);
            }
        }

        [Fact]
        public void HermitianIndefiniteDecomposition_SolvesAndGivesTheDeterminantAndInverse()
        {
            // [[1, 2i], [-2i, 1]] has the eigenvalues -1 and 3: det = 1 - 4 = -3.
            var h = Matrix.CreateHermitian<Complex<double>>(2);
            h[0, 0] = C(1, 0); h[0, 1] = C(0, 2); h[1, 1] = C(1, 0);
            var decomposition = h.GetSymmetricIndefiniteDecomposition();
            var x = Vector.Create(C(1, 0), C(2, -1));
            Assert.True((decomposition.Solve(h * x) - x).Norm().Re < 1e-12);
            Assert.True((decomposition.GetDeterminant() - C(-3, 0)).Magnitude < 1e-12);
            AssertClose(Identity(2), decomposition.GetInverse() * h);
        }

        [Fact]
        public void EigenvalueDecompositionInverse_SumsTheEigenvectorColumns()
        {
            // Σ (1/λₖ)·vₖvₖᴴ over the eigenvector columns vₖ is the inverse, for P above and for a real symmetric matrix.
            var p = Matrix.CreateHermitian<Complex<double>>(3);
            p[0, 0] = C(4, 0); p[0, 1] = C(2, 2); p[1, 1] = C(5, 0); p[1, 2] = C(1, 1); p[2, 2] = C(3, 0);
            AssertClose(Identity(3), p.GetEigenvalueDecomposition().GetInverse() * p);
            var s = Matrix.CreateSymmetric<double>(3);
            s[0, 0] = 4; s[0, 1] = 1; s[0, 2] = 2; s[1, 1] = 3; s[2, 2] = 5;
            Matrix<double> product = s.GetEigenvalueDecomposition().GetInverse() * s;
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++) Assert.Equal(i == j ? 1.0 : 0.0, product[i, j], 12);
        }
    }
}
