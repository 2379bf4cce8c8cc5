using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.SignalProcessing;
using Extreme.Providers;
using Xunit;

namespace Extreme.Tests
{
    public class FftAndSinglePrecisionTests
    {
        // A pure tone exp(2*pi*i*3j/N) has all its energy, N, in bin 3; the inverse gives the tone back.
        [Theory]
        [InlineData(16)]
        [InlineData(12)]
        public void ComplexFft_ToneLandsInItsBinAndComesBack(int n)
        {
            var signal = new Complex<double>[n];
            for (int j = 0; j < n; j++)
                signal[j] = Complex<double>.ExpI(2 * Math.PI * 3 * j / n);

            Fft<double> fft = Fft<double>.CreateComplex(n);
            var spectrum = fft.ForwardTransform(Vector.Create(signal));
            for (int k = 0; k < n; k++)
            {
                Assert.Equal(k == 3 ? n : 0, spectrum[k].Re, 10);
                Assert.Equal(0, spectrum[k].Im, 10);
            }

            var back = fft.BackwardTransform(spectrum);
            for (int j = 0; j < n; j++)
            {
                Assert.Equal(signal[j].Re, back[j].Re, 12);
                Assert.Equal(signal[j].Im, back[j].Im, 12);
            }
        }

        // 1 + cos(2*pi*2j/N) + sin(2*pi*j/N): bin 0 holds N, bin 2 holds N/2, bin 1 holds -iN/2; odd and even lengths.
        [Theory]
        [InlineData(8)]
        [InlineData(15)]
        public void RealFft_CosineSpectrumAndRoundTrip(int n)
        {
            var signal = new double[n];
            for (int j = 0; j < n; j++)
                signal[j] = 1 + Math.Cos(2 * Math.PI * 2 * j / n) + Math.Sin(2 * Math.PI * j / n);

            Fft<double> fft = Fft<double>.CreateReal(n);
            var spectrum = fft.ForwardTransform(Vector.Create(signal));
            Assert.Equal(n, spectrum[0].Re, 10);
            Assert.Equal(n / 2.0, spectrum[2].Re, 10);
            Assert.Equal(-n / 2.0, spectrum[1].Im, 10);
            Assert.Equal(0, spectrum[3].Re, 10);
            // Above the half the spectrum is the conjugate of the mirrored bin.
            Assert.Equal(n / 2.0, spectrum[n - 1].Im, 10);

            var back = fft.BackwardTransform(spectrum);
            for (int j = 0; j < n; j++)
                Assert.Equal(signal[j], back[j], 12);
        }

        // A tone in the even elements of one array, transformed into its odd elements (stride 2): bin 3 holds N, the
        // others 0, and the tone is left as it was.
        [Fact]
        public void ComplexFft_SameArrayStrideTwo_WritesTheSpectrumAtTheOutputStride()
        {
            const int n = 8;
            var data = new Complex<double>[2 * n];
            for (int j = 0; j < n; j++)
                data[2 * j] = Complex<double>.ExpI(2 * Math.PI * 3 * j / n);

            Fft<double>.CreateComplex(n).ForwardTransform(
                new ArraySlice<Complex<double>>(data, 0, 2), new ArraySlice<Complex<double>>(data, 1, 2));
            for (int k = 0; k < n; k++)
            {
                Assert.Equal(k == 3 ? n : 0, data[2 * k + 1].Re, 10);
                Assert.Equal(0, data[2 * k + 1].Im, 10);
                Assert.Equal(Math.Cos(2 * Math.PI * 3 * k / n), data[2 * k].Re, 12);
            }
        }

        // The same in single precision.
        [Fact]
        public void SinglePrecision_ComplexFft_SameArrayStrideTwo_WritesTheSpectrumAtTheOutputStride()
        {
            const int n = 8;
            var data = new Complex<float>[2 * n];
            for (int j = 0; j < n; j++)
                data[2 * j] = Complex<float>.ExpI((float)(2 * Math.PI * 3 * j / n));

            Fft<float>.CreateComplex(n).ForwardTransform(
                new ArraySlice<Complex<float>>(data, 0, 2), new ArraySlice<Complex<float>>(data, 1, 2));
            for (int k = 0; k < n; k++)
            {
                Assert.Equal(k == 3 ? n : 0, data[2 * k + 1].Re, 4);
                Assert.Equal(0, data[2 * k + 1].Im, 4);
                Assert.Equal((float)Math.Cos(2 * Math.PI * 3 * k / n), data[2 * k].Re, 6);
            }
        }

        // No native library lies beside the assembly here: asking for native keeps the managed FFT, which still transforms.
        [Fact]
        public void UseNative_WithoutNativeLibrary_KeepsManagedFft()
        {
            ProviderManager.LoadNativeLibraries();
            CoreImplementations<double>.UseNative();
            Assert.False(ImplementationManager<FftOperations<double>>.HasNativeImplementation);
            Assert.Equal(Platform.Managed, CoreImplementations<double>.Fft.Platform);

            var spectrum = Fft<double>.CreateReal(4).ForwardTransform(Vector.Create(new double[] { 1, 2, 3, 4 }));
            Assert.Equal(10, spectrum[0].Re, 12);
            Assert.Equal(-2, spectrum[2].Re, 12);
        }
    

        // A·B for A = [[1, 2], [3, 4]], B = [[5, 6], [7, 8]] is [[19, 22], [43, 50]]; a 37×23 by 23×41 product matches
        // the sum of products; U·x = (4, 8) with U = [[2, 1], [0, 4]] gives x = (1, 2). All through the linear algebra the
        // registered single-precision provider hands out.
        [Fact]
        public void SinglePrecision_ManagedProductAndTriangularSolve()
        {
            LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
            Assert.IsAssignableFrom<ManagedLinearAlgebraOperationsOfSingle>(ops);
            var a = new Array2D<float>(new float[] { 1, 3, 2, 4 }, 0, 2);
            var b = new Array2D<float>(new float[] { 5, 7, 6, 8 }, 0, 2);
            var c = new Array2D<float>(2, 2);
            ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, 2, 2, 2, 1f, a, b, 0f, c);
            Assert.Equal(new float[] { 19, 43, 22, 50 }, c.Values);

            var random = new Random(3);
            int m = 37, k = 23, n = 41;
            var x = new Array2D<float>(m, k);
            var y = new Array2D<float>(k, n);
            for (int i = 0; i < m * k; i++) x.Values[i] = (float)random.NextDouble();
            for (int i = 0; i < k * n; i++) y.Values[i] = (float)random.NextDouble();
            var product = new Array2D<float>(m, n);
            ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, n, k, 1f, x, y, 0f, product);
            for (int i = 0; i < m; i++)
                for (int j = 0; j < n; j++)
                {
                    double sum = 0;
                    for (int l = 0; l < k; l++) sum += (double)x[i, l] * y[l, j];
                    Assert.InRange(product[i, j], sum - 1e-4, sum + 1e-4);
                }

            var u = new Array2D<float>(new float[] { 2, 0, 1, 4 }, 0, 2);
            var rhs = new float[] { 4, 8 };
            ops.TriangularSolveInPlace(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, 2, u, rhs);
            Assert.Equal(new float[] { 1, 2 }, rhs);
        }

        // A = Q·diag(1, 2, 3, 4)·Q with the reflection Q = I - ones/2: the registered single-precision provider's
        // decompositions (the library's own SSYEVD) give the eigenvalues 1 to 4 and A·v = λ·v, in float precision.
        [Fact]
        public void SinglePrecision_SymmetricEigenvaluesThroughTheProvider()
        {
            Assert.IsType<ManagedLapackOfSingle>(CoreImplementations<float>.Decompositions);
            var a = Matrix.CreateSymmetric<float>(4);
            for (int i = 0; i < 4; i++)
                for (int j = 0; j <= i; j++)
                {
                    float sum = 0;
                    for (int k = 0; k < 4; k++)
                        sum += ((i == k ? 1 : 0) - 0.5f) * (k + 1) * ((k == j ? 1 : 0) - 0.5f);
                    a[i, j] = sum;
                }
            var eigen = a.GetEigenvalueDecomposition();
            Vector<float> values = eigen.Eigenvalues;
            Matrix<float> vectors = eigen.Eigenvectors;
            for (int k = 0; k < 4; k++)
            {
                Assert.Equal(k + 1, values[k], 5);
                for (int i = 0; i < 4; i++)
                {
                    float av = 0;
                    for (int j = 0; j < 4; j++)
                        av += a[i, j] * vectors[j, k];
                    Assert.Equal(values[k] * vectors[i, k], av, 5);
                }
            }
        }

        // The lower triangle [[2, 0, 0], [1, 4, 0], [3, 5, 8]] inverted in place gives L·L⁻¹ = I, its last diagonal element
        // 1/8 included; an invalid order is reported under the single-precision routine's name.
        [Fact]
        public void SinglePrecision_LowerTriangularInverseAndInvalidArgument()
        {
            var ops = CoreImplementations<float>.Decompositions;
            float[] lower = { 2, 1, 3, 0, 4, 5, 0, 0, 8 };
            var inverse = new Array2D<float>((float[])lower.Clone(), 0, 3);
            ops.TriangularInvert(MatrixTriangle.Lower, MatrixDiagonal.NonUnitDiagonal, 3, inverse, out int info);
            Assert.Equal(0, info);
            Assert.Equal(0.125f, inverse[2, 2]);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j <= i; j++)
                {
                    float sum = 0;
                    for (int k = j; k <= i; k++)
                        sum += lower[i + 3 * k] * inverse[k, j];
                    Assert.Equal(i == j ? 1 : 0, sum, 6);
                }

            var error = Assert.Throws<ArithmeticException>(() => ops.CholeskyDecompose(MatrixTriangle.Upper, -1, new Array2D<float>(1, 1), out int bad));
            Assert.Contains("'SPOTRF'", error.Message);
        }

        [Fact]
        public void WindowFunctions_PeriodicSamplingIsNotMirrored()
        {
            var hann = WindowFunctions.Hanning(4, WindowSampling.Periodic).ToArray();
            Assert.Equal(new[] { 0.0, 0.5, 1, 0.5 }, Array.ConvertAll(hann, v => Math.Round(v, 12)));
            var hamming = WindowFunctions.Hamming(5, WindowSampling.Periodic);
            for (int k = 0; k < 5; k++)
                Assert.Equal(0.54 - 0.46 * Math.Cos(2 * Math.PI * k / 5), hamming[k], 12);
        }
    }
}
