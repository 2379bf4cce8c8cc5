namespace Extreme.Providers.Mkl
{
    /// <summary>
    /// Identifies a functional domain of the native math library.
    /// </summary>
    internal enum MklDomain
    {
        /// <summary>
        /// All is the default (zero) value.
        /// </summary>
        All,
        Blas,
        Fft,
        Vml,
        Pardiso
    }
}
