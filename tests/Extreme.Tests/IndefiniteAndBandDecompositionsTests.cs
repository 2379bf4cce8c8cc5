using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Xunit;

namespace Extreme.Tests
{
    // Indefinite and band factorizations, Hermitian eigen factors.
    public class IndefiniteAndBandDecompositionsTests
    {
        static Complex<double> C(double re, double im) { return new Complex<double>(re, im); }

        [Fact]
        public void SymmetricIndefiniteDecomposition_Rank_CountsPivotsAndTwoByTwoBlocks()
        {
            // [[1, 2], [2, 4]] has rank 1; [[0, 1], [1, 0]] is factored as one 2x2 block with a zero diagonal and has rank 2.
            var deficient = Matrix.CreateSymmetric<double>(2);
            deficient[0, 0] = 1; deficient[0, 1] = 2; deficient[1, 1] = 4;
            Assert.Equal(1, deficient.GetSymmetricIndefiniteDecomposition().Rank(-1.0));
            var swap = Matrix.CreateSymmetric<double>(2);
            swap[0, 1] = 1;
            Assert.Equal(2, swap.GetSymmetricIndefiniteDecomposition().Rank(-1.0));
        }

        [Fact]
        public void HermitianIndefiniteDecomposition_TwoByTwoBlockIsNotSingular_AndRankIsCounted()
        {
            // [[0, i], [-i, 0]] is nonsingular (its inverse is itself) but has a zero diagonal.
            var h = Matrix.CreateHermitian<Complex<double>>(2);
            h[0, 1] = C(0, 1);
            var x = Vector.Create(C(1, 0), C(2, -1));
            var decomposition = h.GetSymmetricIndefiniteDecomposition();
            Assert.True((decomposition.Solve(h * x) - x).Norm().Re < 1e-12);
            Assert.Equal(2, decomposition.Rank(C(-1, 0)));

            var deficient = Matrix.CreateHermitian<Complex<double>>(2);
            deficient[0, 0] = C(1, 0); deficient[0, 1] = C(1, 0); deficient[1, 1] = C(1, 0);
            Assert.Equal(1, deficient.GetSymmetricIndefiniteDecomposition().Rank(C(-1, 0)));
        }

        [Fact]
        public void HermitianAndSymmetricEigenvalueDecomposition_FactorsRebuildTheMatrix()
        {
            var p = Matrix.CreateHermitian<Complex<double>>(3);
            p[0, 0] = C(4, 0); p[0, 1] = C(2, 2); p[1, 1] = C(5, 0); p[1, 2] = C(1, 1); p[2, 2] = C(3, 0);
            var factors = p.GetEigenvalueDecomposition().Factors;
            Matrix<Complex<double>> product = factors[0] * factors[1] * factors[2];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    Assert.True((product[i, j] - p[i, j]).Magnitude < 1e-12, $"[{i},{j}]: {product[i, j]} instead of {p[i, j]}");

            var s = Matrix.CreateSymmetric<double>(3);
            s[0, 0] = 4; s[0, 1] = 1; s[0, 2] = 2; s[1, 1] = 3; s[2, 2] = 5;
            var realFactors = s.GetEigenvalueDecomposition().Factors;
            Matrix<double> realProduct = realFactors[0] * realFactors[1] * realFactors[2];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    Assert.Equal(s[i, j], realProduct[i, j], 12);
        }

        [Fact]
        public void BandLUDecompose_WideBand_Solves()
        {
            // kl = 40 and ku = 70 take the blocked band factorization, whose row interchanges run along the rows.
            int n = 120, kl = 40, ku = 70, ldab = 2 * kl + ku + 1;
            var ab = new Array2D<double>(ldab, n);
            var x = new double[n];
            var b = new Array2D<double>(n, 1);
            for (int j = 0; j < n; j++) x[j] = 1.0 + (j % 5);
            for (int i = 0; i < n; i++)
                for (int j = Math.Max(0, i - kl); j <= Math.Min(n - 1, i + ku); j++)
                {
                    double value = ((i * 7 + j * 13) % 17) - 8 + (i == j ? 0.5 : 0.0);
                    ab[kl + ku + i - j, j] = value;
                    b[i, 0] += value * x[j];
                }
            var ipiv = new Array1D<int>(n);
            CoreImplementations<double>.Decompositions.BandLUDecompose(n, n, kl, ku, ab, ipiv, out int info);
            Assert.Equal(0, info);
            CoreImplementations<double>.Decompositions.BandLUSolve(TransposeOperation.None, n, kl, ku, 1, ab, ipiv, b, out info);
            for (int i = 0; i < n; i++)
                Assert.Equal(x[i], b[i, 0], 8);
        }

        [Fact]
        public void HermitianIndefiniteDecomposition_LargeMatrix_Solves()
        {
            // n = 80 takes the blocked factorization; the zero diagonal forces 2x2 pivots.
            int n = 80;
            var h = Matrix.CreateHermitian<Complex<double>>(n);
            for (int j = 0; j < n; j++)
                for (int i = 0; i < j; i++)
                    h[i, j] = C(((i * 5 + j * 3) % 11) - 5, ((i + 2 * j) % 7) - 3);
            var x = Vector.Create<Complex<double>>(n, i => C(1 + i % 3, i % 4 - 2));
            Vector<Complex<double>> solution = h.GetSymmetricIndefiniteDecomposition().Solve(h * x);
            Assert.True((solution - x).Norm().Re < 1e-8, $"error {(solution - x).Norm().Re}");
        }
    }
}
