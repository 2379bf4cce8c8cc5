using System;
using System.Globalization;
using System.IO;
using System.Text;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.SignalProcessing;
using Xunit;
using Index = Extreme.DataAnalysis.Index;

namespace Extreme.Tests
{
    public class FftDerivativesAndCsvTests
    {
        // A vector that is neither dense nor conjugate-symmetric, so the transforms take their general path.
        sealed class PlainVector : Vector<Complex<double>>
        {
            readonly Complex<double>[] values;
            public PlainVector(int length) : base(length) { values = new Complex<double>[length]; }
            public override Complex<double> GetValue(int index) { return values[index]; }
            public override void SetValue(Complex<double> value, int index) { values[index] = value; }
        }

        static double[] Signal(int n)
        {
            var signal = new double[n];
            for (int j = 0; j < n; j++)
                signal[j] = 1 + Math.Cos(2 * Math.PI * 2 * j / n) + Math.Sin(2 * Math.PI * j / n);
            return signal;
        }

        // One-sided real FFT through a general (not dense) vector: the forward transform doubles the interior
        // bins as it does for a dense output, and the backward transform reads the caller's values.
        [Fact]
        public void RealFft_OneSidedThroughGeneralVector_MatchesDenseAndRoundTrips()
        {
            int n = 8;
            var signal = Vector.Create(Signal(n));
            Fft<double> fft = Fft<double>.CreateReal(n);

            var dense = Vector.Create<Complex<double>>(n / 2 + 1);
            fft.ForwardTransform(signal, dense, RealFftFormat.OneSided);
            var plain = new PlainVector(n / 2 + 1);
            fft.ForwardTransform(signal, plain, RealFftFormat.OneSided);
            for (int k = 0; k <= n / 2; k++)
            {
                Assert.Equal(dense[k].Re, plain[k].Re, 10);
                Assert.Equal(dense[k].Im, plain[k].Im, 10);
            }
            Assert.Equal(-n, plain[1].Im, 10);

            var back = Vector.Create<double>(n);
            fft.BackwardTransform(plain, back, RealFftFormat.OneSided);
            for (int j = 0; j < n; j++)
                Assert.Equal(signal[j], back[j], 10);
        }

        // Symbolic derivatives: d/dx asech(x) = -1/(x sqrt(1 - x^2)); d/dx sin(pi x)/(pi x) at 1/2 is -4/pi;
        // Clip(lower, upper, x) depends on the upper bound only when x lies above it.
        [Fact]
        public void Elementary_SymbolicDerivatives_OfAsechSincAndClip()
        {
            var asech = (Func<double, double>)Elementary.GetSymbolicDerivative(typeof(Elementary).GetMethod("Asech"), 0).Compile();
            Assert.Equal(-1 / (0.6 * 0.8), asech(0.6), 12);

            var sinc = (Func<double, double>)Elementary.GetSymbolicDerivative(typeof(Elementary).GetMethod("Sinc"), 0).Compile();
            Assert.Equal(-4 / Math.PI, sinc(0.5), 12);

            var clipUpper = (Func<double, double, double, double>)Elementary.GetSymbolicDerivative(typeof(Elementary).GetMethod("Clip"), 1).Compile();
            Assert.Equal(0.0, clipUpper(0, 10, 5));
            Assert.Equal(1.0, clipUpper(0, 10, 12));
        }

        // A column of the library's BigInteger is written as plain digits, without group separators.
        [Fact]
        public void WriteCsv_BigIntegerColumnHasNoGroupSeparators()
        {
            var df = DataFrame.FromColumns(new IVector[] { Vector.Create(new BigInteger(1234567), new BigInteger(-42)) },
                Index.Create(new[] { "r1", "r2" }), Index.Create(new[] { "n" }));
            var stream = new MemoryStream();

            df.WriteCsv(stream, culture: CultureInfo.InvariantCulture);

            Assert.Equal("key,n\nr1,1234567\nr2,-42\n", Encoding.UTF8.GetString(stream.ToArray()).Replace("\r\n", "\n"));
        }
    }
}
