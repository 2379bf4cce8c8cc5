using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics;

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Specifies how a time domain signal is padded.
    /// </summary>
    public enum Padding
    {
        /// <summary>
        /// Pad with zeros.
        /// </summary>
        None,
        /// <summary>
        /// Pad with constant values.
        /// </summary>
        Constant,
        /// <summary>
        /// Pads by mirroring the elements of the time-domain signal.
        /// </summary>
        Mirror,
        /// <summary>
        /// Pads with the nearest values.
        /// </summary>
        Nearest,
        /// <summary>
        /// Pads with the wraparound of the time-domain signal.
        /// </summary>
        Periodic
    }

    /// <summary>
    /// Specifies the domain of the result of a Fourier transform.
    /// </summary>
    public enum FftDomain
    {
        /// <summary>
        /// The frequency domain is real-valued.
        /// </summary>
        Real,
        /// <summary>
        /// The frequency domain is complex-valued.
        /// </summary>
        Complex,
        /// <summary>
        /// The signal is real-valued (the name the 2-D transforms use for <see cref="Real"/>).
        /// </summary>
        TimeDomain = Real
    }

    /// <summary>
    /// Specifies how the values of a window function are sampled.
    /// </summary>
    public enum WindowSampling
    {
        /// <summary>
        /// The window is sampled periodically.
        /// </summary>
        Periodic,
        /// <summary>
        /// The window is sampled symmetrically.
        /// </summary>
        Symmetric
    }
}
