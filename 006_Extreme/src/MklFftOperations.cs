/*
 * Exposes the MKL-backed FFT classes through the FftOperations factory. Each Create method returns
 * a new instance that owns its own native descriptor, which the caller disposes. Thread limits go
 * through static MklProviderInfo calls for the FFT domain.
 */
using Extreme.Mathematics.Calculus;
using Extreme.Mathematics.SignalProcessing;
using Extreme.Providers.Mkl;

namespace Extreme
{
    class MklFftOperations : FftOperations<double>
    {
        public override string Name
        {
            // The name is built on each read, including a fresh native version query.
            get { return MklProviderInfo.Description(); }
        }

        public override Providers.Platform Platform
        {
            get { return Providers.Platform.Native; }
        }

        public override Fft<double> Create1DRealFft(int length)
        {
            // Each call creates a separate native descriptor, so instances are not shared between
            // callers.
            return new MklFft(FftDomain.Real, length);
        }

        public override Fft<double> Create1DComplexFft(int length)
        {
            return new MklFft(FftDomain.Complex, length);
        }

        public override Fft2D<double> Create2DRealFft(int rowCount, int columnCount)
        {
            return new MklFft2D(FftDomain.Real, rowCount, columnCount);
        }

        public override Fft2D<double> Create2DComplexFft(int rowCount, int columnCount)
        {
            return new MklFft2D(FftDomain.Complex, rowCount, columnCount);
        }

        public override int MaxDegreeOfParallelism
        {
            // Reads and writes go to MklProviderInfo statics rather than a field, so the setting
            // is not held per FftOperations instance.
            get { return MklProviderInfo.GetMaxThreads(MklDomain.Fft); }
            set { MklProviderInfo.SetMaxThreads(MklDomain.Fft, value); }
        }
    }
}
