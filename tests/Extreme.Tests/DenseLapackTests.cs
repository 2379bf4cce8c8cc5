using System;
using System.Reflection;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.BlasInterface;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Xunit;

namespace Extreme.Tests
{
    public class DenseLapackTests
    {
        [Fact]
        public void EigenvalueDecomposition_IsNotSingular_WhenOnlyDifferentEigenvaluesHaveAZeroPart()
        {
            // Eigenvalues ±i and 2: the pair has real part 0 and the real one imaginary part 0, but none is 0.
            var a = Matrix.Create<double>(3, 3, (i, j) => new double[,] { { 0, -1, 0 }, { 1, 0, 0 }, { 0, 0, 2 } }[i, j]);
            Assert.False(a.GetEigenvalueDecomposition().IsSingular());
        }

        [Fact]
        public void ComplexCholeskyDecomposition_FactorsRebuildTheHermitianMatrix()
        {
            HermitianMatrix<Complex<double>> a = Matrix.CreateHermitian<Complex<double>>(2);
            a[0, 0] = new Complex<double>(4, 0);
            a[0, 1] = new Complex<double>(1, 1);
            a[1, 1] = new Complex<double>(3, 0);
            var factors = a.GetCholeskyDecomposition().Factors;
            Matrix<Complex<double>> product = factors[0] * factors[1];
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 2; j++)
                    Assert.True(Complex<double>.Abs(product[i, j] - a[i, j]) < 1e-12);
        }

        [Fact]
        public void EigenvalueDecompose_LeftVectorsOnly_GivesLeftEigenvectors()
        {
            // A = [[1, 2], [3, 4]], column-major; only the left eigenvectors are asked for, so vr is a 1x1 stand-in.
            var a = new Array2D<double>(new double[] { 1, 3, 2, 4 }, 0, 2);
            var wr = new Array1D<double>(2);
            var wi = new Array1D<double>(2);
            var vl = new Array2D<double>(2, 2);
            int info;
            CoreImplementations<double>.Decompositions.EigenvalueDecompose('V', 'N', 2, a, wr, wi, vl, new Array2D<double>(1, 1), out info);
            Assert.Equal(0, info);
            double[,] m = { { 1, 2 }, { 3, 4 } };
            for (int k = 0; k < 2; k++)
                // yᵀ·A = λ·yᵀ, that is Aᵀ·y = λ·y.
                for (int j = 0; j < 2; j++)
                    Assert.Equal(wr[k] * vl[j, k], m[0, j] * vl[0, k] + m[1, j] * vl[1, k], 10);
        }

        [Fact]
        public void ManagedBlasLevel3_ConjugateOnRealData_ActsAsNoOperation()
        {
            // Its constructor is internal (the kernel that calls it is out of the build); Dtrmm and Dtrsm use no collaborator.
            var blas = (BlasLevel3)Activator.CreateInstance(typeof(ManagedBlasLevel3), BindingFlags.Instance | BindingFlags.NonPublic,
                null, new object[] { null, null }, null);
            // A = [[2, 1], [0, 3]] upper triangular, column-major; b = (1, 1).
            double[] a = { 2, 0, 1, 3 };
            double[] b = { 1, 1 };
            blas.Dtrmm(MatrixOperationSide.Left, MatrixTriangleMode.Upper, TransposeOperation.Conjugate, MatrixDiagonalMode.NonUnit, 2, 1, 1.0, a, 0, 2, b, 0, 2);
            Assert.Equal(new[] { 3.0, 3.0 }, b);
            blas.Dtrsm(MatrixOperationSide.Left, MatrixTriangleMode.Upper, TransposeOperation.Conjugate, MatrixDiagonalMode.NonUnit, 2, 1, 1.0, a, 0, 2, b, 0, 2);
            Assert.Equal(new[] { 1.0, 1.0 }, b);
        }

        [Fact]
        public void SparseScatter_TakesTheZeroBasedIndicesOfGather()
        {
            var ops = new ManagedSparseLinearAlgebraOperations();
            var y = new ArraySlice<double>(new[] { 5.0, 6.0, 7.0 });
            var x = new Array1D<double>(2);
            var indx = new Array1D<int>(new[] { 0, 2 });
            ops.Gather(2, y, x, indx);
            var z = new ArraySlice<double>(new double[3]);
            ops.Scatter(2, x, indx, z);
            Assert.Equal(new[] { 5.0, 0.0, 7.0 }, z.Values);

            ISparseLinearAlgebraOperations<Complex<double>> complexOps = ops;
            var cz = new ArraySlice<Complex<double>>(new Complex<double>[3]);
            complexOps.Scatter(2, new Array1D<Complex<double>>(new[] { new Complex<double>(1, 1), new Complex<double>(2, 0) }), indx, cz);
            Assert.Equal(new[] { new Complex<double>(1, 1), Complex<double>.Zero, new Complex<double>(2, 0) }, cz.Values);
        }

        [Fact]
        public void ComplexSymmetricRankUpdates_UpdateTheWholeTriangle()
        {
            ILinearAlgebraOperations<Complex<double>> ops = CoreImplementations<double>.LinearAlgebra;
            Complex<double> i1 = new Complex<double>(0, 1);
            var x = new ArraySlice<Complex<double>>(new[] { Complex<double>.One, i1 });
            var y = new ArraySlice<Complex<double>>(new[] { Complex<double>.One, Complex<double>.One });

            // a += x·xᵀ: upper triangle (1, i; ., -1).
            var a = new Array2D<Complex<double>>(2, 2);
            ops.SymmetricRankUpdate(MatrixTriangle.Upper, 2, Complex<double>.One, x, a);
            Assert.Equal(Complex<double>.One, a[0, 0]);
            Assert.Equal(i1, a[0, 1]);
            Assert.Equal(-Complex<double>.One, a[1, 1]);

            // a += x·yᵀ + y·xᵀ: upper triangle (2, 1 + i; ., 2i).
            var c = new Array2D<Complex<double>>(2, 2);
            ops.SymmetricRankUpdate(MatrixTriangle.Upper, 2, Complex<double>.One, x, y, c);
            Assert.Equal(new Complex<double>(2, 0), c[0, 0]);
            Assert.Equal(new Complex<double>(1, 1), c[0, 1]);
            Assert.Equal(new Complex<double>(0, 2), c[1, 1]);
        }
    }
}
