using Extreme.Mathematics.LinearAlgebra;
using Extreme.Providers;

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Provides the base class for providers of FFT implementations.
    /// </summary>
    /// <typeparam name="T">The type of the numerical values to transform.</typeparam>
    [System.Diagnostics.DebuggerDisplay("{Name}")]
    public abstract class FftProvider<T> : IImplementation, IParallelized
    {
        /// <summary>
        /// Gets a user-friendly name for the provider.
        /// </summary>
        /// <value>The name of the provider.</value>
        public abstract string Name { get; }

        /// <summary>
        /// Gets the platform on which the implementation operates.
        /// </summary>
        /// <value>The platform.</value>
        public abstract Platform Platform { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FftProvider{T}"/> class.
        /// </summary>
        protected FftProvider()
        {
            // The validation result is not stored, so it does not affect the provider's state.
            bool licensed = License.Validate();
        }

        /// <summary>
        /// Gets a value indicating whether the implementation has a shared degree of parallelization.
        /// </summary>
        /// <value><see langword="true"/> if <see cref="MaxDegreeOfParallelism"/> is shared by multiple implementations; otherwise; <see langword="false"/>.</value>
        public virtual bool HasSharedDegreeOfParallelism
        {
            // Providers that share one thread limit with other implementations override this to
            // return true.
            get { return false; }
        }

        /// <summary>
        /// Gets the type that is implemented.
        /// </summary>
        public System.Type ImplementedType
        {
            // Reports the abstract base type, so every provider registers under the same
            // implemented type.
            get { return typeof(FftProvider<T>); }
        }

        int maxDegreeOfParallelism;
        /// <summary>
        /// Gets or sets the maximum number of threads to be used for the transformation.
        /// </summary>
        public virtual int MaxDegreeOfParallelism
        {
            get { return maxDegreeOfParallelism; }
            // Zero and negative values are rejected; until set, the field keeps its default of 0.
            set { maxDegreeOfParallelism = value.VerifyIsPositive(); }
        }

        /// <summary>
        /// Creates an FFT object for real input.
        /// </summary>
        /// <param name="length">The length of the transform.</param>
        /// <returns>An FFT object.</returns>
        public abstract Fft<T> Create1DRealFft(int length);

        /// <summary>
        /// Creates an FFT object for complex input.
        /// </summary>
        /// <param name="length">The length of the transform.</param>
        /// <returns>An FFT object.</returns>
        public abstract Fft<T> Create1DComplexFft(int length);

        /// <summary>
        /// Creates a real FFT object.
        /// </summary>
        /// <param name="rowCount">The size of the first dimension.</param>
        /// <param name="columnCount">The size of the second dimension.</param>
        /// <returns>A transformer (FFT object) instance.</returns>
        public virtual Fft2D<T> Create2DRealFft(int rowCount, int columnCount)
        {
            // Providers without 2D support inherit this; CreateReal on Fft2D surfaces the
            // exception directly.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Creates a complex FFT object.
        /// </summary>
        /// <param name="rowCount">The size of the first dimension.</param>
        /// <param name="columnCount">The size of the second dimension.</param>
        /// <returns>A transformer (FFT object) instance.</returns>
        public virtual Fft2D<T> Create2DComplexFft(int rowCount, int columnCount)
        {
            throw new System.NotSupportedException();
        }
    }
}
