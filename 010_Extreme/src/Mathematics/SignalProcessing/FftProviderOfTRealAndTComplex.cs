using System;
using System.Reflection;
#if NET40_OR_GREATER
using System.Numerics;
#endif

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Implements a factory for FFTs.
    /// </summary>
    /// <typeparam name="TReal">The real element type.</typeparam>
    /// <typeparam name="TComplex">The complex element type.</typeparam>
    /// <remarks>
    /// Implementors of <see cref="FftProvider{TReal, TComplex}"/> must implement the abstract members.
    /// </remarks>
    [System.Diagnostics.DebuggerDisplay("{Name}")]
    public abstract class FftProvider<TReal, TComplex> : IImplementation, IParallelized
    {
        /// <summary>
        /// Gets the name of the FFT provider.
        /// </summary>
        public abstract string Name { get; }
        /// <summary>
        /// Gets the type of hardware platform supported by the implementation.
        /// </summary>
        /// <value>The type of hardware platform supported by the implementation.</value>
        public abstract ProcessorArchitecture Platform { get; }
        /// <summary>
        /// Creates a one-dimensional real-to-complex FFT in the current provider.
        /// </summary>
        /// <param name="length">The length of the transform.</param>
        public abstract Fft Create1DRealFft(int length);
        /// <summary>
        /// Creates a one-dimensional complex-to-complex FFT in the current provider.
        /// </summary>
        /// <param name="length">The length of the transform.</param>
        public abstract Fft Create1DComplexFft(int length);

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FftProvider{TReal, TComplex}"/> class.
        /// </summary>
        protected FftProvider()
        {
            License.Verify();
        }
        #endregion // Constructors

        #region IImplementation Members

        /// <summary>
        /// Returns a <see cref="System.Type"/> object that identifies the type
        /// implemented by this instance.
        /// </summary>
        /// <value>
        /// A <see cref="System.Type"/> object that identifies the type
        /// implemented by this instance.
        /// </value>
        public Type ImplementedType
        {
            get { return typeof(FftProvider<TReal, TComplex>); }
        }
        #endregion // IImplementation Members

        #region IParallelized Members

        private int _cpuCount;

        /// <summary>
        /// Gets or sets the maximum level of parallelism to use for a single operation.
        /// </summary>
        /// <value>The maximum level of parallelism to use for a single operation.</value>
        public virtual int MaxDegreeOfParallelism
        {
            get { return _cpuCount; }
            set { _cpuCount = ParallelismHelper.ValidateDegreeOfParallelism(value); }
        }
        /// <summary>
        /// Gets a value indicating whether <see cref="MaxDegreeOfParallelism"/> is shared among all instances of the implemented
        /// type, including those of derived types, or is valid for the current type only.
        /// </summary>
        /// <value>
        /// <c>true</c> if <see cref="MaxDegreeOfParallelism"/> is shared among al instances; otherwise, <c>false</c>.
        /// </value>
        public virtual bool HasSharedDegreeOfParallelism
        {
            get { return false; }
        }

        #endregion

        /// <summary>
        /// Creates a two-dimensional real-to-complex FFT in the current provider.
        /// </summary>
        /// <param name="rowCount">The number of rows in the input.</param>
        /// <param name="columnCount">The number of columns in the input.</param>
        /// <exception cref="NotSupportedException">
        /// The current implementation of <see cref="FftProvider{TReal, TComplex}"/> does not support two-dimensional real-to-complex
        /// FFT.
        /// </exception>
        public virtual Fft2D Create2DRealFft(int rowCount, int columnCount)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Creates a two-dimensional complex-to-complex FFT in the current provider.
        /// </summary>
        /// <param name="rowCount">The number of rows in the input.</param>
        /// <param name="columnCount">The number of columns in the input.</param>
        /// <exception cref="NotSupportedException">
        /// The current implementation of <see cref="FftProvider{TReal, TComplex}"/> does not support two-dimensional
        /// complex-to-complex FFT.
        /// </exception>
        public virtual Fft2D Create2DComplexFft(int rowCount, int columnCount)
        {
            throw new NotSupportedException();
        }
    }
}
