using System;

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Base class for FFT implementations.
    /// </summary>
    public abstract class FftBase : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of a one-dimensional FFT.
        /// </summary>
        /// <param name="domain">The domain of the FFT.</param>
        /// <param name="length">The length of the FFT.</param>
        protected FftBase(FftDomain domain, int length)
        {
            // The license check runs before any field is set.
            License.Verify();
            _domain = domain;
            _lengths = new int[] { length };
            // The forward result is left unscaled by default, so all normalization falls on the
            // backward transform.
            _forwardScaleFactor = 1;
            // Scaling the backward result by 1/N makes a forward then backward pass return the
            // input. For length 8 the factor is 0.125. A length of zero gives infinity here rather
            // than an exception.
            _backwardScaleFactor = 1.0 / length;
        }
        /// <summary>
        /// Initializes a new instance of a two-dimensional FFT.
        /// </summary>
        /// <param name="domain">The domain of the FFT.</param>
        /// <param name="rowCount">The row count of the FFT.</param>
        /// <param name="columnCount">The column count of the FFT.</param>
        protected FftBase(FftDomain domain, int rowCount, int columnCount)
        {
            License.Verify();
            _domain = domain;
            // The array length sets Dimension, so the order here is row count first, then column
            // count.
            _lengths = new int[] { rowCount, columnCount };
            _forwardScaleFactor = 1;
            // Dividing twice avoids multiplying rowCount by columnCount as ints, which could
            // overflow before the conversion to double. For 4 by 8 the factor is 1/32.
            _backwardScaleFactor = 1.0 / rowCount / columnCount;
        }

        /// <summary>
        /// Gets the length of the FFT in a given dimension.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <returns>The length of the transform in the given dimension.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// The value of <paramref name="dimension"/> is less than zero or greater than
        /// or equal to <see cref="Dimension"/>.
        /// </exception>
        public int GetLength(int dimension)
        {
            // Only 0 is valid for a one-dimensional transform, and only 0 or 1 for a
            // two-dimensional one.
            if (dimension < 0 || dimension >= _lengths.Length)
            {
                throw new ArgumentOutOfRangeException("dimension");
            }
            return _lengths[dimension];
        }
        /// <summary>
        /// Gets the dimension of the FFT.
        /// </summary>
        public int Dimension
        {
            get { return _lengths.Length; }
        }

        private bool _isCommitted;
        private int[] _lengths;
        private FftDomain _domain;
        private bool _inPlace;
        private double _forwardScaleFactor;
        private double _backwardScaleFactor;

        /// <summary>
        /// Gets or sets a value indicating whether the FFT is an in-place transform.
        /// </summary>
        /// <value>
        /// <c>true</c> if the transform writes its results to the same location as the input;
        /// otherwise, <c>false</c>.
        /// </value>
        /// <exception cref="InvalidOperationException">
        /// The transform has been committed already.
        /// </exception>
        public bool InPlace
        {
            get { return _inPlace; }
            set
            {
                // Settings are locked once the transform is committed. This check reads the field,
                // while the scale factor setters read Committed, which returns the same value.
                if (_isCommitted)
                {
                    ThrowHelper.ThrowFftCommitted();
                }
                _inPlace = value;
            }
        }
        /// <summary>
        /// Gets the domain of the FFT.
        /// </summary>
        /// <value><c>FftDomain.Real</c> or <c>FftDomain.Complex</c>.</value>
        public FftDomain Domain
        {
            get { return _domain; }
        }
        /// <summary>
        /// Gets or sets a factor applied to the result of the unnormalized forward transform.
        /// </summary>
        /// <value>
        /// A factor used to normalize the output of the unnormalized forward transform. The default is 1.
        /// </value>
        /// <exception cref="InvalidOperationException">
        /// The transform has been configured.
        /// </exception>
        public double ForwardScaleFactor
        {
            get { return _forwardScaleFactor; }
            set
            {
                // A derived class may fix its scaling when it commits, so a later change is
                // rejected rather than silently ignored.
                if (Committed)
                {
                    ThrowHelper.ThrowFftCommitted();
                }
                _forwardScaleFactor = value;
            }
        }
        /// <summary>
        /// Gets or sets a factor applied to the result of the unnormalized backward (inverse) transform.
        /// </summary>
        /// <value>
        /// A factor used to normalize the output of the unnormalized backward (inverse) transform. The default is
        /// 1/N, where N is the product of the lengths of all dimensions of the transform.
        /// </value>
        /// <exception cref="InvalidOperationException">
        /// The transform has been configured.
        /// </exception>
        public double BackwardScaleFactor
        {
            get { return _backwardScaleFactor; }
            set
            {
                if (Committed)
                {
                    ThrowHelper.ThrowFftCommitted();
                }
                _backwardScaleFactor = value;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the FFT is committed and ready for use.
        /// </summary>
        /// <value>
        /// <c>true</c> if the FFT has been committed; Otherwise, <c>false</c>
        /// </value>
        public bool Committed
        {
            get { return _isCommitted; }
        }
        /// <summary>
        /// Commits the FFT.
        /// </summary>
        protected virtual void Commit()
        {
            // Nothing shown clears this flag, so after Commit every setter that checks it throws
            // for the rest of the object's life.
            _isCommitted = true;
        }
        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> if the method is called interactively; <c>false</c> if the method is called by a finalizer.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
        }
        /// <summary>
        /// Releases unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // A derived class with a finalizer skips it after an explicit Dispose, because
            // Dispose(true) has already done the cleanup.
            System.GC.SuppressFinalize(this);
        }
    }
}
