using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;
using Xunit;

namespace Extreme.Tests
{
    // The decompositions that run on the provider's DecompositionOperations (the managed LAPACK).
    public class DecompositionsTests
    {
        static Complex<double> C(double re, double im) { return new Complex<double>(re, im); }

        static DenseMatrix<T> Dense<T>(Matrix<T> m) { return Matrix.Create<T>(m.RowCount, m.ColumnCount, m.ToArray(MatrixElementOrder.ColumnMajor), MatrixElementOrder.ColumnMajor); }

        [Fact]
        public void GeneralizedEigenvalues_OfAGeneralPair()
        {
            // det(A - λB) = (4 - 2λ)(3 - λ) - 2 = 2λ² - 10λ + 10: λ = (5 ± √5) / 2.
            var a = Matrix.Create(2, 2, new double[] { 4, 2, 1, 3 }, MatrixElementOrder.ColumnMajor);
            var b = Matrix.Create(2, 2, new double[] { 2, 0, 0, 1 }, MatrixElementOrder.ColumnMajor);
            var ged = a.GetGeneralizedEigenvalueDecomposition(b);

            Assert.False(ged.HasComplexEigenvalues);
            var values = ged.Eigenvalues.ToArray();
            Array.Sort(values);
            Assert.Equal((5 - Math.Sqrt(5)) / 2, values[0], 12);
            Assert.Equal((5 + Math.Sqrt(5)) / 2, values[1], 12);
            for (int k = 0; k < 2; k++)
            {
                Vector<double> v = ged.Eigenvectors.GetColumn(k);
                Vector<double> residual = a * v - ged.Eigenvalues[k] * (b * v);
                Assert.True(residual.Norm() < 1e-12);
            }
        }

        [Fact]
        public void GeneralizedEigenvalues_SymmetricDefinite_Complex_AndHermitianPairs()
        {
            // A = [[2, 1], [1, 2]], B = diag(1, 2): det(A - λB) = 2λ² - 6λ + 3, λ = (3 ± √3) / 2, in ascending order.
            var a = Matrix.CreateSymmetric<double>(2);
            a[0, 0] = 2; a[0, 1] = 1; a[1, 1] = 2;
            var b = Matrix.CreateSymmetric<double>(2);
            b[0, 0] = 1; b[1, 1] = 2;
            var ged = a.GetGeneralizedEigenvalueDecomposition(b);
            Assert.Equal((3 - Math.Sqrt(3)) / 2, ged.Eigenvalues[0], 12);
            Assert.Equal((3 + Math.Sqrt(3)) / 2, ged.Eigenvalues[1], 12);
            Assert.Equal(1.0, ged.EigenvalueDenominators[1]);
            // The denominators are all one, so the complex numerators are the eigenvalues themselves.
            Assert.Equal((3 + Math.Sqrt(3)) / 2, ged.ComplexEigenvalueNumerators[1].Re, 12);
            Assert.Equal(0.0, ged.ComplexEigenvalueNumerators[1].Im);

            // Complex pair: A = [[1, i], [0, 2]], B = I: the eigenvalues of A, 1 and 2.
            var ac = Matrix.Create(2, 2, new[] { C(1, 0), C(0, 0), C(0, 1), C(2, 0) }, MatrixElementOrder.ColumnMajor);
            var bc = Matrix.Create(2, 2, new[] { C(1, 0), C(0, 0), C(0, 0), C(1, 0) }, MatrixElementOrder.ColumnMajor);
            var values = ac.GetGeneralizedEigenvalueDecomposition(bc).Eigenvalues.ToArray();
            Array.Sort(values, (x, y) => x.Re.CompareTo(y.Re));
            Assert.Equal(1.0, values[0].Re, 12);
            Assert.Equal(2.0, values[1].Re, 12);
            Assert.Equal(0.0, values[1].Im, 12);

            // Hermitian pair: A = [[2, i], [-i, 2]], B = I: the eigenvalues 1 and 3, real and ascending.
            var ah = Matrix.CreateHermitian<Complex<double>>(2);
            ah[0, 0] = C(2, 0); ah[0, 1] = C(0, 1); ah[1, 1] = C(2, 0);
            var bh = Matrix.CreateHermitian<Complex<double>>(2);
            bh[0, 0] = C(1, 0); bh[1, 1] = C(1, 0);
            var hermitian = ah.GetGeneralizedEigenvalueDecomposition(bh);
            Assert.Equal(1.0, hermitian.Eigenvalues[0].Re, 12);
            Assert.Equal(3.0, hermitian.Eigenvalues[1].Re, 12);
        }

        [Fact]
        public void LQDecomposition_LowerTimesOrthogonalRebuildsTheMatrix()
        {
            var a = Matrix.Create(2, 3, new double[] { 1, 4, 2, 5, 3, 7 }, MatrixElementOrder.ColumnMajor);
            var lq = a.GetLQDecomposition();

            DenseMatrix<double> q = Dense(lq.OrthogonalFactor);
            Matrix<double> l = lq.LowerTriangularFactor;
            Assert.Equal(0.0, l[0, 1]);
            Matrix<double> qtq = q.Transpose() * q;
            Matrix<double> rebuilt = l * q;
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    Assert.Equal(i == j ? 1.0 : 0.0, qtq[i, j], 12);
                    if (i < 2) Assert.Equal(a[i, j], rebuilt[i, j], 12);
                }

            // The explicit thin factor Q1 is 2×3 with orthonormal rows, and L1·Q1 = A.
            DenseMatrix<double> q1 = Dense(lq.ThinOrthogonalFactor);
            Matrix<double> thinRebuilt = lq.TrimmedLowerTriangularFactor * q1;
            Matrix<double> q1q1t = q1 * q1.Transpose();
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 3; j++) Assert.Equal(a[i, j], thinRebuilt[i, j], 12);
                for (int j = 0; j < 2; j++) Assert.Equal(i == j ? 1.0 : 0.0, q1q1t[i, j], 12);
            }
        }

        [Fact]
        public void LQDecomposition_OfAComplexMatrix()
        {
            var a = Matrix.Create(2, 2, new[] { C(1, 1), C(0, 2), C(2, 0), C(1, -1) }, MatrixElementOrder.ColumnMajor);
            var lq = a.GetLQDecomposition();
            Matrix<Complex<double>> rebuilt = lq.LowerTriangularFactor * Dense(lq.OrthogonalFactor);
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 2; j++)
                    Assert.True((rebuilt[i, j] - a[i, j]).Magnitude < 1e-12);
        }

        [Fact]
        public void ComplexBandLU_SolvesATridiagonalSystem()
        {
            // 4 on the diagonal, i above it, 1 below it.
            var band = Matrix.CreateBanded<Complex<double>>(4, 4, 1, 1);
            for (int i = 0; i < 4; i++)
            {
                band[i, i] = C(4, 0);
                if (i > 0) band[i, i - 1] = C(1, 0);
                if (i < 3) band[i, i + 1] = C(0, 1);
            }
            var x = Vector.Create(C(1, 0), C(0, 1), C(2, -1), C(-1, 0));
            Vector<Complex<double>> b = band * x;

            var lu = band.GetLUDecomposition();
            Vector<Complex<double>> solution = lu.Solve(b);
            for (int i = 0; i < 4; i++)
                Assert.True((solution[i] - x[i]).Magnitude < 1e-12);
        }

        [Fact]
        public void ComplexBandLU_OverwritingABandWithNoRoomForFillIn_StillSolves()
        {
            // 1 on the diagonal, 3 below it, i above it: each column pivots on the row below.
            var band = Matrix.CreateBanded<Complex<double>>(4, 4, 1, 1);
            for (int i = 0; i < 4; i++)
            {
                band[i, i] = C(1, 0);
                if (i > 0) band[i, i - 1] = C(3, 0);
                if (i < 3) band[i, i + 1] = C(0, 1);
            }
            var x = Vector.Create(C(1, 0), C(0, 1), C(2, -1), C(-1, 0));
            Vector<Complex<double>> b = band * x;

            Vector<Complex<double>> solution = band.GetLUDecomposition(true).Solve(b);
            for (int i = 0; i < 4; i++)
                Assert.True((solution[i] - x[i]).Magnitude < 1e-12);
        }

        [Fact]
        public void SymmetricIndefiniteDecomposition_SolvesAndGivesTheDeterminant()
        {
            // An indefinite symmetric matrix: its zero diagonal forces 2 x 2 pivots. det = -3 · ... computed densely below.
            var a = Matrix.CreateSymmetric<double>(3);
            a[0, 1] = 1; a[0, 2] = 2; a[1, 2] = 3; a[1, 1] = 0; a[2, 2] = 1;
            var x = Vector.Create(1.0, -2.0, 0.5);
            var decomposition = a.GetSymmetricIndefiniteDecomposition();
            Vector<double> solution = decomposition.Solve(a * x);
            for (int i = 0; i < 3; i++) Assert.Equal(x[i], solution[i], 12);
            // det [[0,1,2],[1,0,3],[2,3,1]] = 0 - 1(1 - 6) + 2(3 - 0) = 11.
            Assert.Equal(11.0, decomposition.GetDeterminant(), 10);
        }

        [Fact]
        public void ProviderLUAndQR_DetectSingularityAndKeepTheDeterminantSign()
        {
            var singular = Matrix.Create(3, 3, new double[] { 1, 2, 3, 2, 4, 6, 0, 1, 1 }, MatrixElementOrder.ColumnMajor);
            var lu = singular.GetLUDecomposition();
            Assert.True(lu.IsSingular());
            Assert.Throws<MatrixSingularException>(() => lu.Solve(Vector.Create(1.0, 2.0, 3.0)));

            // det [[2, 1, 0], [1, 3, 1], [0, 1, 4]] = 2(12 - 1) - 1(4 - 0) = 18; the QR determinant carries the reflectors' signs.
            var a = Matrix.Create(3, 3, new double[] { 2, 1, 0, 1, 3, 1, 0, 1, 4 }, MatrixElementOrder.ColumnMajor);
            Assert.Equal(18.0, a.GetQRDecomposition().GetDeterminant(), 10);
            Assert.Equal(18.0, a.GetLUDecomposition().GetDeterminant(), 10);
        }

        [Fact]
        public void CholeskyOfSymmetricAndHermitianMatrices_RefuseIndefiniteOnes()
        {
            var a = Matrix.CreateSymmetric<double>(2);
            a[0, 0] = 4; a[0, 1] = 2; a[1, 1] = 3;
            Vector<double> x = a.GetCholeskyDecomposition().Solve(Vector.Create(8.0, 7.0));
            Assert.Equal(1.25, x[0], 12);
            Assert.Equal(1.5, x[1], 12);
            a[1, 1] = 1;
            Assert.False(a.GetCholeskyDecomposition().TryDecompose());

            var h = Matrix.CreateHermitian<Complex<double>>(2);
            h[0, 0] = C(1, 0); h[0, 1] = C(0, 2); h[1, 1] = C(1, 0);
            Assert.False(h.GetCholeskyDecomposition().TryDecompose());
        }
        [Fact]
        public void QuadraticProgram_MaximizesWithAnEqualityAndABound_AndReportsInfeasibility()
        {
            // maximize -x² - y² + 2x + 4y subject to x + y = 2, y <= 0.5: the maximum 2.5 is at (1.5, 0.5).
            var qp = new QuadraticProgram(Matrix.Create(2, 2, new double[] { -2, 0, 0, -2 }, MatrixElementOrder.ColumnMajor),
                Vector.Create(2.0, 4.0)) { ExtremumType = ExtremumType.Maximum };
            qp.Variables[1].UpperBound = 0.5;
            qp.AddLinearConstraint("sum", Vector.Create(1.0, 1.0), ConstraintType.Equal, 2.0);
            DenseVector<double> x = qp.Solve();
            Assert.Equal(OptimizationModelStatus.Optimal, qp.Status);
            Assert.Equal(1.5, x[0], 9);
            Assert.Equal(0.5, x[1], 9);
            Assert.Equal(2.5, qp.OptimalValue, 9);

            // With x <= 0 as well, x + y = 2 cannot be met.
            qp.Variables[0].UpperBound = 0;
            qp.Solve();
            Assert.Equal(OptimizationModelStatus.Infeasible, qp.Status);
        }
        [Fact]
        public void ComplexLUQRSingularValueAndHermitianEigen_OnTheProvider_AndBandCholesky()
        {
            // A = [[2, i], [1, 3]]: A (1, 1 + i) = (1 + i, 4 + 3i).
            var a = Matrix.Create(2, 2, new[] { C(2, 0), C(1, 0), C(0, 1), C(3, 0) }, MatrixElementOrder.ColumnMajor);
            var b = Vector.Create(C(1, 1), C(4, 3));
            Vector<Complex<double>> x = a.GetLUDecomposition().Solve(b);
            Assert.True((x[0] - C(1, 0)).Magnitude < 1e-12 && (x[1] - C(1, 1)).Magnitude < 1e-12);
            var qr = a.GetQRDecomposition();
            Matrix<Complex<double>> rebuilt = Dense(qr.OrthogonalFactor) * qr.UpperTriangularFactor;
            Assert.True((rebuilt[1, 0] - a[1, 0]).Magnitude < 1e-12 && (rebuilt[0, 1] - a[0, 1]).Magnitude < 1e-12);

            // The singular values of diag(3i, -4) are 4 and 3.
            var d = Matrix.Create(2, 2, new[] { C(0, 3), C(0, 0), C(0, 0), C(-4, 0) }, MatrixElementOrder.ColumnMajor);
            var svd = d.GetSingularValueDecomposition(SingularValueDecompositionFactors.SingularValues, false);
            Assert.Equal(4.0, svd.SingularValues[0].Re, 12);
            Assert.Equal(3.0, svd.SingularValues[1].Re, 12);

            // The Hermitian [[2, i], [-i, 2]] has the eigenvalues 1 and 3.
            var h = Matrix.CreateHermitian<Complex<double>>(2);
            h[0, 0] = C(2, 0); h[0, 1] = C(0, 1); h[1, 1] = C(2, 0);
            var eigen = h.GetEigenvalueDecomposition();
            Assert.Equal(1.0, eigen.Eigenvalues[0].Re, 12);
            Assert.Equal(3.0, eigen.Eigenvalues[1].Re, 12);

            // A symmetric positive definite tridiagonal band matrix.
            var band = Matrix.CreateBanded<double>(3, 3, 1, 1);
            for (int i = 0; i < 3; i++) { band[i, i] = 4; if (i > 0) { band[i, i - 1] = 1; band[i - 1, i] = 1; } }
            var y = Vector.Create(1.0, -1.0, 2.0);
            Vector<double> solution = band.GetCholeskyDecomposition().Solve(band * y);
            for (int i = 0; i < 3; i++) Assert.Equal(y[i], solution[i], 12);
        }

        [Fact]
        public void EigenvaluesOfAGeneralComplexMatrix()
        {
            // A = [[1, 2i], [i, 1]]: (1 - λ)² = 2i·i = -2, λ = 1 ± i√2.
            var a = Matrix.Create(2, 2, new[] { C(1, 0), C(0, 1), C(0, 2), C(1, 0) }, MatrixElementOrder.ColumnMajor);
            var eigen = a.GetEigenvalueDecomposition();
            var values = eigen.Eigenvalues.ToArray();
            Array.Sort(values, (x, y) => x.Im.CompareTo(y.Im));
            Assert.True((values[0] - C(1, -Math.Sqrt(2))).Magnitude < 1e-12 && (values[1] - C(1, Math.Sqrt(2))).Magnitude < 1e-12);
            for (int k = 0; k < 2; k++)
            {
                Vector<Complex<double>> v = eigen.Eigenvectors.GetColumn(k);
                Assert.True((a * v - eigen.Eigenvalues[k] * v).Norm().Re < 1e-12 && v.Norm().Re > 0.5);
            }
        }

        [Fact]
        public void RankFromTheSingularValues()
        {
            Assert.Equal(1, Matrix.Create(2, 2, new double[] { 1, 2, 2, 4 }, MatrixElementOrder.ColumnMajor).Rank());
            var upper = Matrix.CreateUpperTriangular<double>(3, 3);
            upper[0, 0] = 1; upper[0, 2] = 2; upper[1, 1] = 3; upper[2, 2] = 4;
            Assert.Equal(3, upper.Rank(1e-10));
        }

        [Fact]
        public void ThinLQFactorsRebuildTheWideMatrix()
        {
            // C = [[1, 1, 1], [0, 1, 2]] = L1·Q1, Q1 the first two rows of Q.
            double[] values = { 1, 0, 1, 1, 1, 2 };
            var c = Matrix.Create(2, 3, values, MatrixElementOrder.ColumnMajor);
            var f = Matrix.Create(2, 3, Array.ConvertAll(values, v => (float)v), MatrixElementOrder.ColumnMajor);
            var z = Matrix.Create(2, 3, Array.ConvertAll(values, v => C(v, 0)), MatrixElementOrder.ColumnMajor);
            var lq = c.GetLQDecomposition();
            var flq = f.GetLQDecomposition();
            var zlq = z.GetLQDecomposition();
            Matrix<double> rebuilt = lq.TrimmedLowerTriangularFactor * lq.ThinOrthogonalFactor;
            Matrix<float> floatRebuilt = flq.TrimmedLowerTriangularFactor * flq.ThinOrthogonalFactor;
            Matrix<Complex<double>> complexRebuilt = zlq.TrimmedLowerTriangularFactor * zlq.ThinOrthogonalFactor;
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 3; j++)
                {
                    Assert.Equal(c[i, j], rebuilt[i, j], 12);
                    Assert.Equal(f[i, j], floatRebuilt[i, j], 5);
                    Assert.True((complexRebuilt[i, j] - z[i, j]).Magnitude < 1e-12);
                }
        }

        [Fact]
        public void ComplexQRDeterminantWithComplexReflectors()
        {
            var a = Matrix.Create(2, 2, new[] { C(0, 1), C(0, 0), C(0, 0), C(1, 0) }, MatrixElementOrder.ColumnMajor);
            Assert.True((a.GetQRDecomposition().GetDeterminant() - C(0, 1)).Magnitude < 1e-12);
            // A3 + i·A3i, A3 = [[4, -2, 1], [3, 6, -4], [2, 1, 8]], A3i = [[1, 0, -1], [0, 2, 0], [1, 0, 1]]: 225 + 149i.
            double[] re = { 4, 3, 2, -2, 6, 1, 1, -4, 8 }, im = { 1, 0, 1, 0, 2, 0, -1, 0, 1 };
            var b = Matrix.Create(3, 3, new Complex<double>[9], MatrixElementOrder.ColumnMajor);
            for (int k = 0; k < 9; k++) b[k % 3, k / 3] = C(re[k], im[k]);
            Assert.True((b.GetQRDecomposition().GetDeterminant() - C(225, 149)).Magnitude < 1e-9);
        }

        static DenseMatrix<Complex<double>> TallComplex() { return Matrix.Create(3, 2, new[] { C(1, 0), C(1, 0), C(1, 1), C(0, 1), C(1, 0), C(2, 0) }, MatrixElementOrder.ColumnMajor); }

        [Fact]
        public void ComplexQRThinFactorsRebuildTheTallMatrix()
        {
            var b = TallComplex();
            var qr = b.GetQRDecomposition();
            Matrix<Complex<double>> rebuilt = qr.ThinOrthogonalFactor * qr.TrimmedUpperTriangularFactor;
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 2; j++) Assert.True((rebuilt[i, j] - b[i, j]).Magnitude < 1e-12);
        }

        [Fact]
        public void ComplexQRFullFactorOfTheTallMatrix_RebuildsItAndSolvesLeastSquares()
        {
            var b = TallComplex();
            var qr = b.GetQRDecomposition();
            Matrix<Complex<double>> rebuilt = qr.OrthogonalFactor * qr.UpperTriangularFactor;
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 2; j++) Assert.True((rebuilt[i, j] - b[i, j]).Magnitude < 1e-12);
            // B·(1, 1) = (1 + i, 2, 3 + i).
            Vector<Complex<double>> x = qr.LeastSquaresSolve(Vector.Create(C(1, 1), C(2, 0), C(3, 1)));
            Assert.True((x[0] - C(1, 0)).Magnitude < 1e-12 && (x[1] - C(1, 0)).Magnitude < 1e-12);
        }

        [Fact]
        public void ImplicitComplexOrthogonalFactorsTranspose()
        {
            Matrix<Complex<double>> q = TallComplex().GetQRDecomposition().OrthogonalFactor;
            Matrix<Complex<double>> qhq = q.ConjugateTranspose() * q;
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++) Assert.True((qhq[i, j] - C(i == j ? 1 : 0, 0)).Magnitude < 1e-12);
            // The LQ factor of [[1 + i, 2, 0], [3, i, 1]]: its transpose and conjugate transpose.
            var a = Matrix.Create(2, 3, new[] { C(1, 1), C(3, 0), C(2, 0), C(0, 1), C(0, 0), C(1, 0) }, MatrixElementOrder.ColumnMajor);
            Matrix<Complex<double>> lq = a.GetLQDecomposition().OrthogonalFactor, explicitLq = Dense(lq);
            Matrix<Complex<double>> transposed = lq.Transpose(), conjugated = lq.ConjugateTranspose();
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    Assert.True(transposed[j, i] == explicitLq[i, j] && conjugated[j, i] == explicitLq[i, j].Conjugate());
            // The implicit factor times a vector of its full length.
            var v = Vector.Create(C(1, 0), C(0, 1), C(2, -1));
            Assert.True((lq * v - explicitLq * v).Norm().Re < 1e-12);
        }
    }
}
