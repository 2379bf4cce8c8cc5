/*
 * Hands out single-precision FFT objects backed by the native library for one- and
 * two-dimensional, complex and real data. It also reports the provider name, thread limit and
 * platform, with the last two settings routed through MklInfo.
 */
namespace Extreme
{
    using Extreme.Mathematics;
    using Extreme.Mathematics.SignalProcessing;
    using Extreme.Providers;
    using Extreme.Providers.Mkl;

    internal class MklFftOperations : FftOperations<float>
    {
        /// <summary>
        /// Each created FFT holds its own native handle, which is released in that object's
        /// Dispose.
        /// </summary>
        public override Fft<float> Create1DComplexFft(int length)
        {
            return new MklFft(FftDomain.Complex, length);
        }

        public override Fft2D<float> Create2DComplexFft(int rowCount, int columnCount)
        {
            return new MklFft2D(FftDomain.Complex, rowCount, columnCount);
        }

        public override Fft<float> Create1DRealFft(int length)
        {
            // The real variants differ only in the domain flag, which becomes the constructor's
            // real/complex argument.
            return new MklFft(FftDomain.Real, length);
        }

        public override Fft2D<float> Create2DRealFft(int rowCount, int columnCount)
        {
            return new MklFft2D(FftDomain.Real, rowCount, columnCount);
        }

        public override string Name
        {
            get
            {
                return MklInfo.GetName();
            }
        }

        /// <summary>
        /// Reads and writes the thread limit for MklDomain.Fft only, passing the value to MklInfo
        /// as given.
        /// </summary>
        public override int MaxDegreeOfParallelism
        {
            get
            {
                return MklInfo.GetMaxThreads(MklDomain.Fft);
            }
            set
            {
                MklInfo.SetMaxThreads(MklDomain.Fft, value);
            }
        }

        public override Platform Platform
        {
            get
            {
                // A constant that does not depend on the created FFTs or on the process bitness.
                return Platform.IntelSinglePrecision;
            }
        }
    }
}
