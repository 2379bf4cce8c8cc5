using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Statistics;
using Xunit;

namespace Extreme.Tests
{
    public class LapackPrecisionAndSizeTests
    {
        static readonly Quad Tolerance = (Quad)1e-28;

        static Quad Abs(Quad x) { return x < 0 ? -x : x; }

        [Fact]
        public void LUSolve_OfAQuadMatrix_KeepsQuadPrecision()
        {
            // The 5-by-5 Hilbert matrix (condition about 5e5) and b = A·1: x = 1 to about 1e-26 in Quad, 1e-11 in double.
            int n = 5;
            var a = Matrix.Create<Quad>(n, n, (i, j) => (Quad)1 / (Quad)(i + j + 1));
            var b = Vector.Create<Quad>(n, i => { Quad sum = 0; for (int j = 0; j < n; j++) sum += a[i, j]; return sum; });
            Vector<Quad> x = a.GetLUDecomposition().Solve(b);
            for (int i = 0; i < n; i++)
                Assert.True(Abs(x[i] - 1) < (Quad)1e-24, "x[" + i + "] = " + x[i]);
        }

        [Fact]
        public void SymmetricEigenvalueDecomposition_OfAQuadMatrix_KeepsQuadPrecision()
        {
            // [[2, -1, 0], [-1, 2, -1], [0, -1, 2]] has eigenvalues 2 - √2, 2 and 2 + √2.
            var a = Matrix.CreateSymmetric<Quad>(3);
            for (int i = 0; i < 3; i++)
            {
                a[i, i] = 2;
                if (i > 0)
                    a[i, i - 1] = -1;
            }
            var eigen = a.GetEigenvalueDecomposition();
            Quad root2 = Operations<Quad>.Sqrt(2);
            Quad[] expected = { 2 - root2, 2, 2 + root2 };
            for (int k = 0; k < 3; k++)
            {
                Assert.True(Abs(eigen.Eigenvalues[k] - expected[k]) < Tolerance, "λ" + k + " = " + eigen.Eigenvalues[k]);
                for (int i = 0; i < 3; i++)
                {
                    Quad av = 0;
                    for (int j = 0; j < 3; j++)
                        av += a[i, j] * eigen.Eigenvectors[j, k];
                    Assert.True(Abs(av - expected[k] * eigen.Eigenvectors[i, k]) < Tolerance);
                }
            }
        }

        [Fact]
        public void SymmetricEigenvalues_AboveTheLeafSize_ComeFromDivideAndConquer()
        {
            // The second-difference matrix of order 40 (beyond the 25 rows the tridiagonal QL/QR iteration takes) has
            // the eigenvalues 2 - 2·cos(kπ/41).
            int n = 40;
            var a = Matrix.CreateSymmetric<Quad>(n);
            for (int i = 0; i < n; i++)
            {
                a[i, i] = 2;
                if (i > 0)
                    a[i, i - 1] = -1;
            }
            var eigen = a.GetEigenvalueDecomposition();
            Quad pi = Operations<Quad>.Pi;
            for (int k = 1; k <= n; k++)
                Assert.True(Abs(eigen.Eigenvalues[k - 1] - (2 - 2 * Operations<Quad>.Cos(k * pi / (n + 1)))) < Tolerance);
            // The eigenvectors are orthonormal.
            Matrix<Quad> v = eigen.Eigenvectors;
            for (int p = 0; p < n; p += 7)
                for (int q = 0; q < n; q += 5)
                {
                    Quad dot = 0;
                    for (int i = 0; i < n; i++)
                        dot += v[i, p] * v[i, q];
                    Assert.True(Abs(dot - (p == q ? 1 : 0)) < Tolerance);
                }
        }

        [Fact]
        public void NonsymmetricEigenvalueDecomposition_OfAQuadMatrix_FindsTheComplexPair()
        {
            // The companion matrix of (x - 2)(x² - 2x + 5): eigenvalues 2 and 1 ± 2i.
            var a = Matrix.Create<Quad>(3, 3, (i, j) => new Quad[,] { { 0, 0, 10 }, { 1, 0, -9 }, { 0, 1, 4 } }[i, j]);
            var eigen = (Mathematics.Generic.LinearAlgebra.NonsymmetricEigenvalueDecomposition<Quad>)a.GetEigenvalueDecomposition(false);
            Vector<Complex<Quad>> values = eigen.ComplexEigenvalues;
            Matrix<Complex<Quad>> vectors = eigen.ComplexEigenvectors;
            var expected = new[] { new Complex<Quad>(2, 0), new Complex<Quad>(1, 2), new Complex<Quad>(1, -2) };
            foreach (var lambda in expected)
            {
                int k = 0;
                for (int j = 1; j < 3; j++)
                    if (Complex<Quad>.Abs(values[j] - lambda) < Complex<Quad>.Abs(values[k] - lambda))
                        k = j;
                Assert.True(Complex<Quad>.Abs(values[k] - lambda) < Tolerance);
                for (int i = 0; i < 3; i++)
                {
                    Complex<Quad> av = Complex<Quad>.Zero;
                    for (int j = 0; j < 3; j++)
                        av = av + a[i, j] * vectors[j, k];
                    Assert.True(Complex<Quad>.Abs(av - lambda * vectors[i, k]) < Tolerance);
                }
            }
        }

        [Fact]
        public void ComplexEigenvalues_AboveTheSmallMatrixSize_ComeFromTheMultishiftIteration()
        {
            // ZGEEV of A = Q·T·Qᴴ, T upper triangular with the eigenvalues (k mod 10) + i·(k div 10) on its diagonal and
            // off-diagonal entries falling off as 1/(j-i)², Q a Householder reflector: order 100 is past the 75 rows the
            // single-shift iteration takes alone.
            int n = 100;
            var u = new Complex<double>[n];
            for (int i = 0; i < n; i++)
                u[i] = new Complex<double>(Math.Cos(i), Math.Sin(2 * i));
            double uu = 0;
            foreach (var x in u)
                uu += x.Re * x.Re + x.Im * x.Im;
            var t = new Complex<double>[n, n];
            for (int i = 0; i < n; i++)
                for (int j = i; j < n; j++)
                    t[i, j] = i == j ? new Complex<double>(i % 10, i / 10)
                        : new Complex<double>(Math.Sin(i + 2 * j), Math.Cos(3 * i - j)) * (0.5 / ((j - i) * (j - i)));
            // Q·T·Qᴴ = T - (2/uᴴu)·(u·(uᴴT) + (T·u)·uᴴ) + (4·uᴴTu/(uᴴu)²)·u·uᴴ.
            var uT = new Complex<double>[n];
            var tu = new Complex<double>[n];
            Complex<double> uTu = Complex<double>.Zero;
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                {
                    uT[j] = uT[j] + u[i].Conjugate() * t[i, j];
                    tu[i] = tu[i] + t[i, j] * u[j];
                }
            for (int i = 0; i < n; i++)
                uTu = uTu + u[i].Conjugate() * tu[i];
            var a = new Array2D<Complex<double>>(n, n);
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                    a[i, j] = t[i, j] - (2 / uu) * (u[i] * uT[j] + tu[i] * u[j].Conjugate())
                        + (4 / (uu * uu)) * uTu * u[i] * u[j].Conjugate();
            var w = new Array1D<Complex<double>>(n);
            var v = new Array2D<Complex<double>>(n, n);
            CoreImplementations<double>.Decompositions.EigenvalueDecompose('N', 'V', n, a.Clone(), w, v, v, out int info);
            Assert.Equal(0, info);
            for (int k = 0; k < n; k++)
            {
                var lambda = new Complex<double>(k % 10, k / 10);
                int m = 0;
                for (int j = 1; j < n; j++)
                    if (Complex<double>.Abs(w[j] - lambda) < Complex<double>.Abs(w[m] - lambda))
                        m = j;
                Assert.True(Complex<double>.Abs(w[m] - lambda) < 1e-8, "λ = " + lambda + ", nearest " + w[m]);
                // A·v = λ·v for its eigenvector.
                for (int i = 0; i < n; i++)
                {
                    Complex<double> av = Complex<double>.Zero;
                    for (int j = 0; j < n; j++)
                        av = av + a[i, j] * v[j, m];
                    Assert.True(Complex<double>.Abs(av - w[m] * v[i, m]) < 1e-8);
                }
            }
        }

        [Fact]
        public void ComplexTriangularConditionEstimate_IsTheOneNormConditionNumber()
        {
            // ZTRCON, and CTRCON through it: [[1+i, 2], [0, i]] has the 1-norm 3 and an inverse [[(1-i)/2, 1+i], [0, -i]] of 1-norm 1 + √2; its
            // transpose, stored as the lower triangle, has the same 1-norm condition number.
            double expected = 1 / (3 * (1 + Math.Sqrt(2)));
            var upper = new Array2D<Complex<double>>(2, 2);
            upper[0, 0] = new Complex<double>(1, 1);
            upper[0, 1] = new Complex<double>(2, 0);
            upper[1, 1] = new Complex<double>(0, 1);
            CoreImplementations<double>.Decompositions.TriangularEstimateCondition(MatrixNorm.OneNorm, MatrixTriangle.Upper,
                MatrixDiagonal.NonUnitDiagonal, 2, upper, out double rcond, out int info);
            Assert.Equal(0, info);
            Assert.Equal(expected, rcond, 12);
            var lower = new Array2D<Complex<float>>(2, 2);
            lower[0, 0] = new Complex<float>(1, 1);
            lower[1, 0] = new Complex<float>(2, 0);
            lower[1, 1] = new Complex<float>(0, 1);
            CoreImplementations<float>.Decompositions.TriangularEstimateCondition(MatrixNorm.OneNorm, MatrixTriangle.Lower,
                MatrixDiagonal.NonUnitDiagonal, 2, lower, out float rcondSingle, out info);
            Assert.Equal(0, info);
            Assert.Equal(expected, rcondSingle, 5);
        }

        [Fact]
        public void ModelFamily_AcceptsThePowerAndNegativeBinomialLinksOfItsKind()
        {
            // Poisson takes the square-root, identity and log powers; Gamma the identity, log and reciprocal ones.
            Assert.True(ModelFamily.Poisson.IsLinkFunctionCompatible(LinkFunction.Power(0.5)));
            Assert.False(ModelFamily.Poisson.IsLinkFunctionCompatible(LinkFunction.Power(3)));
            Assert.True(ModelFamily.Gamma.IsLinkFunctionCompatible(LinkFunction.Power(-1)));
            Assert.False(ModelFamily.Gamma.IsLinkFunctionCompatible(LinkFunction.Power(0.5)));
            // Any negative binomial link fits a negative binomial family, whatever its k; a power link does not.
            ModelFamily nb = ModelFamily.NegativeBinomial(2);
            Assert.True(nb.IsLinkFunctionCompatible(LinkFunction.NegativeBinomial(5)));
            Assert.False(nb.IsLinkFunctionCompatible(LinkFunction.Power(1)));
            Assert.Same(ModelFamily.Poisson, ModelFamily.NegativeBinomial(0));
            // V(mu) = mu + k mu^2.
            Assert.Equal(21.0, nb.VarianceFunction(3), 12);
        }

        static void AssertClose(BigFloat expected, BigFloat actual)
        {
            Assert.True(BigFloat.Abs(actual - expected) < BigFloat.ScaleByPowerOfTwo(1, -100), expected + " vs " + actual);
        }

        static Matrix<BigFloat> BigFloatMatrix(int rows, params int[] values)
        {
            return Matrix.Create<BigFloat>(rows, values.Length / rows, (i, j) => values[i * values.Length / rows + j]);
        }

        [Fact]
        public void BigFloatDecompositions_GiveTheValuesOfDouble()
        {
            // [[3, 0], [4, 5]] has the singular values 3√5 and √5, and so the condition number 3; the first column of
            // [[1, 0], [1, 1], [1, 2]] has the norm √3 = |R₁₁|; [[0, 1], [-2, -3]] has the eigenvalues -2 and -1.
            var a = BigFloatMatrix(2, 3, 0, 4, 5);
            Vector<BigFloat> values = a.GetSingularValueDecomposition(SingularValueDecompositionFactors.SingularValues, false).SingularValues;
            AssertClose(3 * BigFloat.Sqrt(5), values[0]);
            AssertClose(BigFloat.Sqrt(5), values[1]);
            AssertClose(3, a.GetConditionNumber());
            AssertClose(BigFloat.Sqrt(3), BigFloat.Abs(BigFloatMatrix(3, 1, 0, 1, 1, 1, 2).GetQRDecomposition().UpperTriangularFactor[0, 0]));
            BigFloat[] eigenvalues = BigFloatMatrix(2, 0, 1, -2, -3).GetEigenvalueDecomposition().Eigenvalues.ToArray();
            Array.Sort(eigenvalues);
            AssertClose(-2, eigenvalues[0]);
            AssertClose(-1, eigenvalues[1]);
        }

        [Fact]
        public void BigFloatDecompositions_TakeTheEmptyElementsOfTheirWorkArraysAsZero()
        {
            // [[3, 0], [4, 5]]: pseudo-inverse [[1/3, 0], [-4/15, 1/5]], QR determinant 15, L·Q = A. The band [[4, 2, 0], [1, 4, 2],
            // [0, 1, 4]]: determinant 48, A·(1, 2, 3) = (8, 15, 14), (A⁻¹)₀₀ = 14/48. One with an empty column is singular.
            var a = BigFloatMatrix(2, 3, 0, 4, 5);
            Matrix<BigFloat> pseudoInverse = a.GetPseudoInverse();
            AssertClose(BigFloat.Divide(-4, 15), pseudoInverse[1, 0]);
            AssertClose(15, a.GetQRDecomposition().GetDeterminant());
            var lq = a.GetLQDecomposition();
            AssertClose(4, (lq.LowerTriangularFactor * lq.OrthogonalFactor)[1, 0]);
            var band = Matrix.CreateBanded<BigFloat>(3, 3, 1, 1);
            for (int i = 0; i < 3; i++)
            {
                band[i, i] = 4;
                if (i > 0) { band[i, i - 1] = 1; band[i - 1, i] = 2; }
            }
            var lu = band.GetLUDecomposition();
            AssertClose(48, lu.GetDeterminant());
            Vector<BigFloat> x = lu.Solve(Vector.Create<BigFloat>(8, 15, 14));
            for (int i = 0; i < 3; i++)
                AssertClose(i + 1, x[i]);
            AssertClose(BigFloat.Divide(14, 48), lu.GetInverse()[0, 0]);
            var singular = Matrix.CreateBanded<BigFloat>(2, 2, 1, 1);
            singular[0, 1] = singular[1, 1] = 1;
            AssertClose(0, singular.GetLUDecomposition().GetDeterminant());
            // The symmetric indefinite [[1, 2], [2, 1]] (determinant -3, A·(1, 1) = (3, 3)) and the symmetric pair [[2, 1], [1, 2]], diag(1, 2).
            var s = Matrix.CreateSymmetric<BigFloat>(2);
            s[0, 0] = s[1, 1] = 1; s[0, 1] = 2;
            var indefinite = s.GetSymmetricIndefiniteDecomposition();
            AssertClose(-3, indefinite.GetDeterminant());
            AssertClose(1, indefinite.Solve(Vector.Create<BigFloat>(3, 3))[0]);
            var p = Matrix.CreateSymmetric<BigFloat>(2);
            p[0, 0] = p[1, 1] = 2; p[0, 1] = 1;
            var d = Matrix.CreateSymmetric<BigFloat>(2);
            d[0, 0] = 1; d[1, 1] = 2;
            AssertClose((3 - BigFloat.Sqrt(3)) / 2, p.GetGeneralizedEigenvalueDecomposition(d).Eigenvalues[0]);
        }
    }
}
