namespace Extreme.Mathematics.SignalProcessing
{
    using Extreme.Mathematics;
    using System;
    using System.Diagnostics;
    using System.Reflection;

    /// <summary>
    /// Provides an implementation of Fast Fourier Transforms.
    /// </summary>
    [DebuggerDisplay("{Name}")]
    public abstract class FftProvider : IImplementation, IParallelized
    {
        /// <summary>
        /// Gets the short name of this implementation.
        /// </summary>
        /// <value>The name.</value>
        public abstract string Name { get; }

        /// <summary>
        /// Gets the platform that this implementation supports.
        /// </summary>
        /// <value>The platform.</value>
        public abstract ProcessorArchitecture Platform { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FftProvider"/> class.
        /// </summary>
        protected FftProvider()
        {
            bool mustQuit = License.V();
        }

        /// <summary>
        /// Gets the interface, which instances of this class must implement.
        /// </summary>
        /// <value>The type of the implemented.</value>
        public Type ImplementedType
        {
            get
            {
                return typeof(FftProvider);
            }
        }

        #region Configuration

        /// <summary>
        /// Starts at zero until a value is assigned, and the setter passes every assigned value
        /// through FL.V before it is kept.
        /// </summary>
        int maxDegreeOfParallelism;

        /// <summary>
        /// Gets or sets the maximum degree of parallelism while performing the FFT.
        /// </summary>
        /// <value>The maximum degree of parallelism.</value>
        public virtual int MaxDegreeOfParallelism
        {
            get
            {
                return maxDegreeOfParallelism;
            }
            set
            {
                maxDegreeOfParallelism = FL.V(value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether instances created with this provider have shared degree of
        /// parallelism among them.
        /// </summary>
        /// <remarks>
        /// If the implementation uses a thread pool to parallelize an operation, and threads from the
        /// thread pool are shared between executing operations, the implementation should return <c>true</c>.
        /// </remarks>
        /// <value>
        /// <c>true</c> if this instance has shared degree of parallelism; otherwise, <c>false</c>.
        /// </value>
        public virtual bool HasSharedDegreeOfParallelism
        {
            get
            {
                // Providers return false unless they override this; the remarks above give the
                // case in which an override should return true.
                return false;
            }
        }
        #endregion

        #region Create FFT object

        /// <summary>
        /// Creates a 1D real FFT object, which performs FFT computations on vectors of
        /// real numbers.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <returns>A new instance of a class inheriting from <see cref="Fft"/>, which can be used
        /// to perform 1D real FFTs on vectors of the specified length.</returns>
        public abstract Fft Create1DRealFft(int length);

        /// <summary>
        /// Creates a 2D FFT handler object, which performs 2D FFT computations on real matrices.
        /// </summary>
        /// <param name="rowCount">The number of rows in the matrix</param>
        /// <param name="columnCount">The number of columns in the matrix</param>
        /// <returns>A new instance of a class inheriting from <see cref="Fft2D"/>, which can be used
        /// to perform 2D real FFTs on matrices of the specified dimensions.</returns>
        public virtual Fft2D Create2DRealFft(int rowCount, int columnCount)
        {
            // The 2D transforms are optional, so providers that lack them fall back to throwing
            // NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates a 1D FFT object, which performs complex-to-complex FFT computations on
        /// vectors of complex numbers.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <returns>A new instance of a class inheriting from <see cref="Fft"/>, which can be used
        /// to perform 1D complex FFTs on vectors of the specified length.</returns>
        public abstract Fft Create1DComplexFft(int length);

        /// <summary>
        /// Creates a 2D FFT handler object, which performs 2D FFT computations complex matrices.
        /// </summary>
        /// <param name="rowCount">The number of rows in the matrix</param>
        /// <param name="columnCount">The number of columns in the matrix</param>
        /// <returns>A new instance of a class inheriting from <see cref="Fft2D"/>, which can be used
        /// to perform 2D complex FFTs on matrices of the specified dimensions.</returns>
        public virtual Fft2D Create2DComplexFft(int rowCount, int columnCount)
        {
            // Callers should expect NotSupportedException from providers that do not override this
            // method.
            throw new NotSupportedException();
        }
        #endregion
    }
}
