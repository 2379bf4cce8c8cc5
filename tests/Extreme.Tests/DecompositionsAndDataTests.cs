using System;
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.SignalProcessing;
using Extreme.Statistics;
using Xunit;
using Structure = Extreme.Mathematics.LinearAlgebra.MatrixStructure;

namespace Extreme.Tests
{
    public class DecompositionsAndDataTests
    {
        static Complex<double> C(double re, double im) { return new Complex<double>(re, im); }

        [Fact]
        public void Parameter_TTestWithoutDataAndTransformedInterval()
        {
            var line = new SimpleRegressionModel(Vector.Create(3.1, 4.9, 7.1, 8.9), Vector.Create(0.0, 1, 2, 3));
            line.Fit();
            Parameter slope = line.Parameters[1];
            // A fitted parameter has no sampled data: the t-test is built from the estimate and its standard error.
            Assert.Equal(slope.Statistic, slope.GetTTest().Statistic, 8);
            // The interval of exp(slope) maps the bounds of the slope's own interval.
            Interval interval = slope.GetConfidenceInterval(0.95);
            Interval transformed = Parameter.Exp(slope).GetConfidenceInterval(0.95);
            Assert.Equal(Math.Exp(interval.LowerBound), transformed.LowerBound, 10);
            Assert.Equal(Math.Exp(interval.UpperBound), transformed.UpperBound, 10);
        }

        [Fact]
        public void ComplexAcos_RealPartNearOneWithSmallImaginaryPart()
        {
            Complex<double> z = Complex<double>.Acos(C(0.9, 0.01));
            System.Numerics.Complex expected = System.Numerics.Complex.Acos(new System.Numerics.Complex(0.9, 0.01));
            Assert.Equal(expected.Real, z.Re, 12);
            Assert.Equal(expected.Imaginary, z.Im, 12);
        }

        [Fact]
        public void QRDecomposition_ApplyQOnTheRight()
        {
            var a = Matrix.Create(3, 3, new double[] { 2, 1, 0, 1, 3, 1, 0, 1, 4 }, MatrixElementOrder.ColumnMajor);
            var qr = a.GetQRDecomposition();
            Matrix<double> q = qr.OrthogonalFactor.ToDenseMatrix();
            // I * Q is Q.
#pragma warning disable 618
            DenseMatrix<double> product = qr.ApplyQ(MatrixOperationSide.Right, TransposeOperation.None, Matrix.CreateIdentity<double>(3).ToDenseMatrix());
#pragma warning restore 618
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    Assert.Equal(q[i, j], product[i, j], 12);
        }

        [Fact]
        public void SavitskyGolay_UnpaddedKeepsAQuadraticSignal()
        {
            // A quadratic fit over each window of five reproduces a quadratic signal, at the ends too.
            var signal = Vector.Create(8, i => (double)(i * i));
            Vector<double> smoothed = Smoothing.SavitskyGolaySmoother(5, 2)(signal);
            for (int i = 0; i < 8; i++)
                Assert.Equal(signal[i], smoothed[i], 9);
        }

        [Fact]
        public void ManagedSparse_DiagonalProductsScaleRows()
        {
            // A = diag(2, 3) in compressed columns; B is 2 by 3, so C = A * B scales the rows of B.
            var ops = new ManagedSparseLinearAlgebraOperations();
            int[] rows = { 0, 1 }, begin = { 0, 1 }, end = { 1, 2 };
            double[] b = { 1, 2, 3, 4, 5, 6 };
            var c = new Array2D<double>(2, 3);
            ops.MultiplyAndAddInPlace(TransposeOperation.None, 2, 3, 2, 1.0, Structure.Diagonal, MatrixTriangle.UpperTriangle,
                MatrixDiagonal.NonunitDiagonal, new double[] { 2, 3 }, rows, begin, end, new Array2D<double>(b, 0, 2), 0.0, c);
            Assert.Equal(new double[] { 2, 6, 6, 12, 10, 18 }, c.Values);

            var zc = new Array2D<Complex<double>>(2, 3);
            ops.MultiplyAndAddInPlace(TransposeOperation.None, 2, 3, 2, C(1, 0), Structure.Diagonal, MatrixTriangle.UpperTriangle,
                MatrixDiagonal.NonunitDiagonal, new[] { C(2, 0), C(3, 0) }, rows, begin, end,
                new Array2D<Complex<double>>(Array.ConvertAll(b, v => C(v, 0)), 0, 2), C(0, 0), zc);
            Assert.Equal(new double[] { 2, 6, 6, 12, 10, 18 }, Array.ConvertAll(zc.Values, v => v.Re));

            // A 3 by 2 diagonal A: y = 2 y + A x scales all three entries of y.
            var y = new ArraySlice<double>(new double[] { 1, 1, 1 });
            ops.MultiplyAndAddInPlace(TransposeOperation.None, 3, 2, 1.0, Structure.Diagonal, MatrixTriangle.UpperTriangle,
                MatrixDiagonal.NonunitDiagonal, new double[] { 2, 3 }, rows, begin, end, new ArraySlice<double>(new double[] { 1, 1 }), 2.0, y);
            Assert.Equal(new double[] { 4, 5, 2 }, y.Values);
        }

        [Fact]
        public void ManagedSparse_ComplexTriangularSolveAppliesAlpha()
        {
            // A = diag(2, 4): the solution is alpha * A^-1 * b, as in the real overload.
            var y = new ArraySlice<Complex<double>>(new Complex<double>[2]);
            new ManagedSparseLinearAlgebraOperations().TriangularSolve(TransposeOperation.None, 2, C(3, 0), Structure.UpperTriangular,
                MatrixTriangle.UpperTriangle, MatrixDiagonal.NonunitDiagonal, new[] { C(2, 0), C(4, 0) }, new[] { 0, 1 }, new[] { 0, 1 },
                new[] { 1, 2 }, new ArraySlice<Complex<double>>(new[] { C(2, 0), C(4, 0) }), y);
            Assert.Equal(C(3, 0), y[0]);
            Assert.Equal(C(3, 0), y[1]);
        }
    }
}
