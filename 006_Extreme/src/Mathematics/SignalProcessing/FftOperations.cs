namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// The FFT implementations that <see cref="CoreImplementations{T}"/> hands out: the name its callers use for
    /// <see cref="FftProvider{T}"/>.
    /// </summary>
    public abstract class FftOperations<T> : FftProvider<T>
    {
    }
}
