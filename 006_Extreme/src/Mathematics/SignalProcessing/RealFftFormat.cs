using System;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics;
using Extreme.Providers;

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Describes the format of a one-dimensional real Fourier transform result.
    /// </summary>
    public enum RealFftFormat
    {
        /// <summary>
        /// Returns an as array that represents the two-sided spectral estimate.
        /// </summary>
        TwoSided = 0,
        /// <summary>
        /// Returns an as array that represents the one-sided spectral estimate
        /// in mirrored format. I.e. array element 1 corresponds to [-f1,f1].
        /// </summary>
        OneSided = 1,
        /// <summary>
        /// Returns the one-sided spectral estimate in unmirrored format.
        /// Array element 0 corresponds to the zero frequency,
        /// and the last element to the Nyquist frequency itself.
        /// </summary>
        OneSidedRaw = 2
    }
}
