using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.SignalProcessing;
using Xunit;

namespace Extreme.Tests
{
    // 2D FFTs with the same matrix as input and output, and with general (not dense) matrices.
    public class Fft2DTests
    {
        sealed class PlainMatrix : Matrix<Complex<double>>
        {
            readonly Complex<double>[,] values;
            public PlainMatrix(int rowCount, int columnCount) : base(rowCount, columnCount) { values = new Complex<double>[rowCount, columnCount]; }
            public override Complex<double> GetValue(int row, int column) { return values[row, column]; }
            public override void SetValue(Complex<double> value, int row, int column) { values[row, column] = value; }
        }

        static void AssertClose(Complex<double> expected, Complex<double> actual, string where)
        {
            Assert.True((expected - actual).Magnitude < 1e-9, $"{where}: {actual} instead of {expected}");
        }

        // A complex 2D transform set up in place accepts the same matrix as input and output, in double and single precision.
        [Fact]
        public void ComplexFft2D_InPlace_SameMatrixAsInputAndOutput()
        {
            int n = 4;
            var signal = Matrix.Create<Complex<double>>(n, n);
            var signalOfSingle = Matrix.Create<Complex<float>>(n, n);
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                {
                    signal[i, j] = new Complex<double>(1 + i + 2 * j, (i * j) % 3);
                    signalOfSingle[i, j] = new Complex<float>(1 + i + 2 * j, (i * j) % 3);
                }
            var spectrum = Fft2D<double>.CreateComplex(n, n).ForwardTransform(signal);

            var fft = Fft2D<double>.CreateComplex(n, n);
            fft.InPlace = true;
            var data = signal.ToDenseMatrix().Clone().ToDenseMatrix();
            fft.ForwardTransform(data, data);
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                    AssertClose(spectrum[i, j], data[i, j], $"forward [{i},{j}]");
            fft.BackwardTransform(data, data);
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                    AssertClose(signal[i, j], data[i, j], $"backward [{i},{j}]");

            var fftOfSingle = Fft2D<float>.CreateComplex(n, n);
            fftOfSingle.InPlace = true;
            var dataOfSingle = signalOfSingle.ToDenseMatrix().Clone().ToDenseMatrix();
            fftOfSingle.ForwardTransform(dataOfSingle, dataOfSingle);
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                {
                    Assert.Equal(spectrum[i, j].Re, dataOfSingle[i, j].Re, 3);
                    Assert.Equal(spectrum[i, j].Im, dataOfSingle[i, j].Im, 3);
                }
            fftOfSingle.BackwardTransform(dataOfSingle, dataOfSingle);
            Assert.Equal(signalOfSingle[2, 3].Re, dataOfSingle[2, 3].Re, 3);
        }

        // A one-sided forward transform into a dense matrix of n / 2 + 1 rows gives rows 0 to n / 2 of the spectrum,
        // row 1 doubled.
        [Fact]
        public void RealFft2D_DenseOneSidedOutput_GetsTheFirstRowsOfTheSpectrum()
        {
            int n = 4;
            var signal = Matrix.Create<double>(n, n);
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                    signal[i, j] = 1 + i + 2 * j + (i * j) % 3;
            var fft = Fft2D<double>.CreateReal(n, n);
            var spectrum = Matrix.Create<Complex<double>>(n, n);
            fft.ForwardTransform(signal, spectrum, RealFftFormat.TwoSided);

            var oneSided = Matrix.Create<Complex<double>>(n / 2 + 1, n);
            fft.ForwardTransform(signal, oneSided, RealFftFormat.OneSided);
            for (int j = 0; j < n; j++)
            {
                AssertClose(spectrum[0, j], oneSided[0, j], $"row 0, column {j}");
                AssertClose(2 * spectrum[1, j], oneSided[1, j], $"row 1, column {j}");
                AssertClose(spectrum[2, j], oneSided[2, j], $"row 2, column {j}");
            }
        }

        // A real 2D transform through a general complex matrix: the one-sided forward transform doubles the rows that
        // have a mirrored partner, and the backward transform reads the caller's values.
        [Fact]
        public void RealFft2D_ThroughGeneralMatrix_OneSidedDoublesAndBackwardReadsInput()
        {
            int n = 4;
            var signal = Matrix.Create<double>(n, n);
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                    signal[i, j] = 1 + i + 2 * j + (i * j) % 3;
            var fft = Fft2D<double>.CreateReal(n, n);
            var spectrum = Matrix.Create<Complex<double>>(n, n);
            fft.ForwardTransform(signal, spectrum, RealFftFormat.TwoSided);

            var oneSided = new PlainMatrix(n / 2 + 1, n);
            fft.ForwardTransform(signal, oneSided, RealFftFormat.OneSided);
            for (int j = 0; j < n; j++)
            {
                AssertClose(spectrum[0, j], oneSided[0, j], $"row 0, column {j}");
                AssertClose(2 * spectrum[1, j], oneSided[1, j], $"row 1, column {j}");
                AssertClose(spectrum[2, j], oneSided[2, j], $"row 2, column {j}");
            }

            var general = new PlainMatrix(n, n);
            spectrum.CopyTo(general);
            var back = Matrix.Create<double>(n, n);
            fft.BackwardTransform(general, back, RealFftFormat.TwoSided);
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                    Assert.Equal(signal[i, j], back[i, j], 9);
            var backWithoutFormat = Matrix.Create<double>(n, n);
            fft.BackwardTransform(general, backWithoutFormat);
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                    Assert.Equal(signal[i, j], backWithoutFormat[i, j], 9);
        }
    }
}
