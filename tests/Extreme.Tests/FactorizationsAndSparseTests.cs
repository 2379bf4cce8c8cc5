using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Xunit;
using MatrixStructure = Extreme.Mathematics.LinearAlgebra.MatrixStructure;

namespace Extreme.Tests
{
    // LU of row-major matrices solved first, sparse products with alpha zero.
    public class FactorizationsAndSparseTests
    {
        [Fact]
        public void LUDecomposition_RowMajorMatrixSolvedFirst_IsJudgedOnItsPivots()
        {
            // [[0, 1], [1, 0]] has a zero diagonal but pivots 1 and 1: it is not singular. Overwrite keeps
            // the row-major matrix as the factored one.
            var a = new DenseMatrix<double>(2, 2, new double[] { 0, 1, 1, 0 }, MatrixElementOrder.RowMajor);
            var x = a.GetLUDecomposition(true).Solve(Vector.Create(1.0, 2.0));
            Assert.Equal(2.0, x[0], 12);
            Assert.Equal(1.0, x[1], 12);

            var one = new Complex<double>(1, 0);
            var c = new DenseMatrix<Complex<double>>(2, 2,
                new[] { Complex<double>.Zero, one, one, Complex<double>.Zero }, MatrixElementOrder.RowMajor);
            var z = c.GetLUDecomposition(true).Solve(Vector.Create(new Complex<double>(1, 1), new Complex<double>(2, 0)));
            Assert.True((z[0] - new Complex<double>(2, 0)).Magnitude < 1e-12, z[0].ToString());
            Assert.True((z[1] - new Complex<double>(1, 1)).Magnitude < 1e-12, z[1].ToString());
        }

        [Fact]
        public void SparseMultiplyAndAdd_TransposedWithAlphaZero_ScalesEveryEntryOfTheResult()
        {
            // A is 2 by 3 and empty, so A^T x has 3 entries; with alpha 0 and beta 2, y is doubled.
            int[] pointers = { 0, 0, 0 }, rows = new int[1];

            var single = new ManagedSparseLinearAlgebraOperationsOfSingle();
            var y = new float[] { 1, 1, 1 };
            single.MultiplyAndAddInPlace(TransposeOperation.Transpose, 2, 3, 0f, MatrixStructure.General,
                MatrixTriangle.Upper, MatrixDiagonal.NonUnitDiagonal, new float[1], rows, pointers, pointers,
                new ArraySlice<float>(new float[2]), 2f, new ArraySlice<float>(y));
            Assert.Equal(new float[] { 2, 2, 2 }, y);

            var yc = new[] { new Complex<float>(1, 1), new Complex<float>(1, 1), new Complex<float>(1, 1) };
            single.MultiplyAndAddInPlace(TransposeOperation.Transpose, 2, 3, Complex<float>.Zero, MatrixStructure.General,
                MatrixTriangle.Upper, MatrixDiagonal.NonUnitDiagonal, new Complex<float>[1], rows, pointers, pointers,
                new ArraySlice<Complex<float>>(new Complex<float>[2]), new Complex<float>(2, 0), new ArraySlice<Complex<float>>(yc));
            Assert.Equal(new Complex<float>(2, 2), yc[2]);

            var generic = new GenericSparseLinearAlgebraOperations<double>();
            var yd = new[] { new Complex<double>(1, 1), new Complex<double>(1, 1), new Complex<double>(1, 1) };
            generic.MultiplyAndAddInPlace(TransposeOperation.Transpose, 2, 3, Complex<double>.Zero, MatrixStructure.General,
                MatrixTriangle.Upper, MatrixDiagonal.NonUnitDiagonal, new Complex<double>[1], rows, pointers, pointers,
                new ArraySlice<Complex<double>>(new Complex<double>[2]), new Complex<double>(2, 0), new ArraySlice<Complex<double>>(yd));
            Assert.Equal(new Complex<double>(2, 2), yd[2]);
        }
    }
}
