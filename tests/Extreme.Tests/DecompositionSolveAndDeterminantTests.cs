using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Xunit;

namespace Extreme.Tests
{
    // Faults fixed in the older, out-of-build renderings of these decompositions, checked in the in-build classes.
    public class DecompositionSolveAndDeterminantTests
    {
        static Complex<double> C(double re, double im) { return new Complex<double>(re, im); }

        [Fact]
        public void LUDecompositionInPlace_OfRowMajorMatrix_GivesUnitLowerFactorAndDeterminant()
        {
            // [[2, 1, 1], [4, 3, 3], [8, 7, 9]] has determinant 4; P·A = L·U with L unit lower triangular.
            var a = Matrix.Create(3, 3, new double[] { 2, 1, 1, 4, 3, 3, 8, 7, 9 }, MatrixElementOrder.RowMajor);
            var original = a.Clone();
            var lu = a.GetLUDecomposition(true);
            lu.Decompose();
            for (int i = 0; i < 3; i++)
                Assert.Equal(1.0, lu.LowerTriangularFactor[i, i]);
            var product = lu.LowerTriangularFactor * lu.UpperTriangularFactor;
            Assert.Equal(8.0, product[0, 0], 12);
            Assert.Equal(2.0, product[1, 0], 12);
            Assert.Equal(4.0, product[2, 0], 12);
            Assert.Equal(4.0, lu.GetDeterminant(), 12);

            // The complex rendering: det [[2, 1], [4, 5]] = 6.
            var c = Matrix.Create(2, 2, new[] { C(2, 0), C(1, 0), C(4, 0), C(5, 0) }, MatrixElementOrder.RowMajor);
            var clu = c.GetLUDecomposition(true);
            Assert.True((clu.GetDeterminant() - C(6, 0)).Magnitude < 1e-12);
        }

        [Fact]
        public void QRDecompositionDeterminant_HasTheSignOfTheMatrixDeterminant()
        {
            // Reflections with a zero scalar are the identity, so the sign follows the nonzero scalars only.
            Assert.Equal(1.0, Matrix.Create(2, 2, new double[] { 1, 0, 0, 1 }, MatrixElementOrder.ColumnMajor).GetQRDecomposition().GetDeterminant(), 12);
            Assert.Equal(3.0, Matrix.Create(2, 2, new double[] { 1, 0, 2, 3 }, MatrixElementOrder.ColumnMajor).GetQRDecomposition().GetDeterminant(), 12);
            Assert.Equal(-1.0, Matrix.Create(2, 2, new double[] { -1, 0, 0, 1 }, MatrixElementOrder.ColumnMajor).GetQRDecomposition().GetDeterminant(), 12);
            Assert.Equal(1.0, Matrix.Create(2, 2, new double[] { 1, 0, 0, 1 }, MatrixElementOrder.ColumnMajor).GetLQDecomposition().GetDeterminant(), 12);
            Assert.Equal(-1.0, Matrix.Create(2, 2, new double[] { -1, 0, 0, 1 }, MatrixElementOrder.ColumnMajor).GetLQDecomposition().GetDeterminant(), 12);
        }

        [Fact]
        public void OrthogonalFactorDeterminant_IsThatOfTheExplicitFactor()
        {
            // [[1, 3], [2, 4]] takes one reflection with a nonzero scalar, so its Q has determinant -1.
            var a = Matrix.Create(2, 2, new double[] { 1, 2, 3, 4 }, MatrixElementOrder.ColumnMajor);
            Assert.Equal(-1.0, a.GetLQDecomposition().OrthogonalFactor.GetDeterminant(), 12);
            Assert.Equal(-1.0, a.GetQRDecomposition().OrthogonalFactor.GetDeterminant(), 12);

            // A complex reflection with scalar tau has the determinant -tau/conj(tau), which need not be real.
            var c = Matrix.Create(3, 3, new[] { C(1, 2), C(0, 1), C(3, -1), C(2, 0.5), C(1, 1), C(0, -2), C(1, 0), C(2, 3), C(-1, 1) }, MatrixElementOrder.ColumnMajor);
            foreach (var q in new[] { c.GetLQDecomposition().OrthogonalFactor, c.GetQRDecomposition().OrthogonalFactor })
            {
                var explicitQ = Matrix.Create(3, 3, q.ToArray(MatrixElementOrder.ColumnMajor), MatrixElementOrder.ColumnMajor);
                Assert.True((q.GetDeterminant() - explicitQ.GetLUDecomposition().GetDeterminant()).Magnitude < 1e-12, q.GetType().Name);
            }
        }

        [Fact]
        public void ComplexLQDecompositionDeterminant_IsTheMatrixDeterminant()
        {
            // det [[1 + 2i, 2 + 0.5i, 1], [i, 1 + i, 2 + 3i], [3 - i, -2i, -1 + i]] = -2 + 7i.
            var c = Matrix.Create(3, 3, new[] { C(1, 2), C(0, 1), C(3, -1), C(2, 0.5), C(1, 1), C(0, -2), C(1, 0), C(2, 3), C(-1, 1) }, MatrixElementOrder.ColumnMajor);
            Assert.True((c.GetLQDecomposition().GetDeterminant() - C(-2, 7)).Magnitude < 1e-12);
        }

        [Fact]
        public void PermutationMatrixQRDecomposition_WithoutOverwrite_KeepsItsFactorWhenTheMatrixIsInvertedInPlace()
        {
            // Column 0 of the cyclic permutation matrix has its 1 in row 1; after inverting in place, in row 2.
            var p = new PermutationMatrix(new Permutation(new[] { 1, 2, 0 }));
            var q = p.GetQRDecomposition(false).OrthogonalFactor;
            p.GetInverse(true);
            Assert.Equal(0.0, p[1, 0]);
            Assert.Equal(1.0, q[1, 0]);
        }

        [Fact]
        public void ComplexSingularValueDecomposition_SolvesTransposedSystems()
        {
            var a = Matrix.Create(2, 2, new[] { C(1, 2), C(0, 1), C(3, -1), C(2, 0.5) }, MatrixElementOrder.ColumnMajor);
            var x = Vector.Create(C(1, 0), C(1, 1));
            var svd = a.GetSingularValueDecomposition(SingularValueDecompositionFactors.All, false);
            foreach (var op in new[] { TransposeOperation.Transpose, TransposeOperation.ConjugateTranspose })
            {
                Matrix<Complex<double>> opA = op == TransposeOperation.Transpose ? a.Transpose() : a.ConjugateTranspose();
                Assert.True((svd.SolveInto(op, opA * x, null) - x).Norm().Re < 1e-12, op + " (vector)");
                var b = Matrix.Create(2, 1, new[] { (opA * x)[0], (opA * x)[1] }, MatrixElementOrder.ColumnMajor);
                Assert.True((svd.SolveInto(op, b, null).GetColumn(0) - x).Norm().Re < 1e-12, op + " (matrix)");
            }
        }

        [Fact]
        public void SymmetricEigenvalueDecomposition_SolvesAndEstimatesTheConditionNumber()
        {
            // An indefinite symmetric matrix with the eigenvalues -3.1504, 0.7664 and 5.3840.
            var s = Matrix.CreateSymmetric<double>(3);
            s[0, 0] = 4; s[0, 1] = 1; s[0, 2] = 2; s[1, 1] = -3; s[1, 2] = 0.5; s[2, 2] = 2;
            var eigen = s.GetEigenvalueDecomposition();
            var x = Vector.Create(1.0, 2.0, 3.0);
            Assert.True((eigen.Solve(s * x) - x).Norm() < 1e-12);
            var b = Matrix.Create(3, 1, new[] { (s * x)[0], (s * x)[1], (s * x)[2] }, MatrixElementOrder.ColumnMajor);
            Assert.True((eigen.Solve(b).GetColumn(0) - x).Norm() < 1e-12);
            Assert.Equal(5.383997586703499 / 0.7664250294796169, eigen.EstimateConditionNumber(), 10);

            // The Hermitian rendering: [[2, i], [-i, 3]] has the eigenvalues (5 ± √5) / 2.
            var h = Matrix.CreateHermitian<Complex<double>>(2);
            h[0, 0] = C(2, 0); h[0, 1] = C(0, 1); h[1, 1] = C(3, 0);
            var hermitian = h.GetEigenvalueDecomposition();
            var z = Vector.Create(C(1, 1), C(2, -1));
            Assert.True((hermitian.Solve(h * z) - z).Norm().Re < 1e-12);
            Assert.Equal((5 + Math.Sqrt(5)) / (5 - Math.Sqrt(5)), hermitian.EstimateConditionNumber().Re, 10);
        }
    }
}
