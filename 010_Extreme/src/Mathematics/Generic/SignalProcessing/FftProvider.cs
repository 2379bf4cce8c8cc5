using System;
using System.Diagnostics;
using System.Reflection;

namespace Extreme.Mathematics.Generic.SignalProcessing
{
    /// <summary>
    /// Defines methods for creating FFT objects.
    /// </summary>
    /// <remarks>
    /// Implementations of this class are factories for FFTs. They can generate
    /// FFT objects according to the needs of a particular computing platform.
    /// </remarks>
    [DebuggerDisplay("{Name}")]
    public abstract class FftProvider<T> : IImplementation, IParallelized
    {
        /// <summary>
        /// Gets the name of the implementation.
        /// </summary>
        /// <value>
        /// The name of the implementation.
        /// </value>
        public abstract String Name { get; }

        /// <summary>
        /// Gets the processor platform of the implementation.
        /// </summary>
        /// <value>
        /// The processor platform of the library implementation.
        /// </value>
        public abstract ProcessorArchitecture Platform { get; }

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FftProvider{T}" /> class.
        /// </summary>
        protected FftProvider()
        {
            // Each provider checks the license when it is constructed, before any transform can be
            // created.
            License.Verify();
        }

        #endregion

        #region IImplementation Members

        /// <summary>
        /// Gets the type implemented by this object.
        /// </summary>
        /// <value>
        /// The interface implemented by this object.
        /// </value>
        public Type ImplementedType
        {
            // The abstract base type is reported rather than the concrete subclass, so all
            // providers register under one implementation type.
            get { return typeof(FftProvider<T>); }
        }

        #endregion

        #region Properties

        private int maxDegreeOfParallelism;
        /// <summary>
        /// Gets the maximum number of concurrent tasks enabled by this object.
        /// </summary>
        /// <value>The maximum number of concurrent tasks.</value>
        public virtual int MaxDegreeOfParallelism
        {
            get
            {
                return maxDegreeOfParallelism;
            }
            set
            {
                // Values are normalized on assignment, so the getter returns the normalized value
                // rather than the raw one.
                maxDegreeOfParallelism = ParallelMath.NormalizeDegreeOfParallelism(value);
            }
        }

        /// <summary>
        /// Providers keep their own degree of parallelism unless a subclass overrides this.
        /// </summary>
        public virtual bool HasSharedDegreeOfParallelism
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Creates a new <see cref="Fft{T}"/> instance that can be used for
        /// transforming real-valued vectors of the given <paramref name="length"/>.
        /// </summary>
        /// <param name="length">The transform length.</param>
        /// <returns>
        /// An <b>Fft{T}</b> instance configured for real-valued transforms
        /// of vectors of length <paramref name="length"/>.
        /// </returns>
        public abstract Fft<T> Create1DRealFft(int length);

        /// <summary>
        /// Creates a new <see cref="Fft{T}"/> instance that can be used for
        /// transforming complex-valued vectors of the given <paramref name="length"/>.
        /// </summary>
        /// <param name="length">The transform length.</param>
        /// <returns>
        /// An <b>Fft{T}</b> instance configured for complex-valued transforms
        /// of vectors of length <paramref name="length"/>.
        /// </returns>
        public abstract Fft<T> Create1DComplexFft(int length);

        /// <summary>
        /// Creates a new <see cref="Fft2D{T}"/> instance that can be used for
        /// transforming real-valued arrays of the given dimensions.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <returns>
        /// An <b>Fft2D{T}</b> instance configured for real-valued transforms
        /// of arrays of the given dimensions.
        /// </returns>
        public virtual Fft2D<T> Create2DRealFft(int rowCount, int columnCount)
        {
            // Unsupported unless overridden, so 2D support is optional for providers.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates a new <see cref="Fft2D{T}"/> instance that can be used for
        /// transforming complex-valued arrays of the given dimensions.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <returns>
        /// An <b>Fft2D{T}</b> instance configured for complex-valued transforms
        /// of arrays of the given dimensions.
        /// </returns>
        public virtual Fft2D<T> Create2DComplexFft(int rowCount, int columnCount)
        {
            throw new NotSupportedException();
        }

        #endregion

    }
}
