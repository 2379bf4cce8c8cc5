using System;

namespace Extreme.Mathematics.SignalProcessing
{
	/// <summary>
	/// The base class for Fast Fourier transforms.
	/// </summary>
	/// <typeparam name="T">
	/// The type of the transform domain and range.
	/// </typeparam>
	public abstract class FftBase<T> : IDisposable
	{
		/// <summary>
		/// Once committed is true, InPlace and both scale factors are read-only.
		/// </summary>
		bool committed;
		int[] lengths;
		FftDomain domain;
		bool isInPlace;
		T forwardScale;
		T backwardScale;

		/// <summary>
		/// Initializes a new instance of <see cref="FftBase{T}"/> for 1-dimensional transforms.
		/// </summary>
		/// <param name="domain">The domain type for the transform (real or complex).</param>
		/// <param name="length">The length of the transform.</param>
		protected FftBase(FftDomain domain, int length)
		{
			License.Verify();

			this.domain = domain;
			// The lengths array also fixes Dimension: one entry for 1D transforms, two for 2D.
			this.lengths = new int[] { length };
			this.forwardScale = Operations<T>.One;
			// By default the forward pass is unscaled and the backward pass divides by the length,
			// so a forward then backward round trip returns the input; length 8 gives 1/8.
			this.backwardScale = Operations<T>.Reciprocal(Operations<T>.FromInt32(length));
		}

		/// <summary>
		/// Initializes a new instance of <see cref="FftBase{T}"/> for 2-dimensional transforms.
		/// </summary>
		/// <param name="domain">The domain type for the transform (real or complex).</param>
		/// <param name="rowCount">The number of rows in the transform.</param>
		/// <param name="columnCount">The number of columns in the transform.</param>
		protected FftBase(FftDomain domain, int rowCount, int columnCount)
		{
			License.Verify();

			this.domain = domain;
			this.lengths = new int[] { rowCount, columnCount };
			this.forwardScale = Operations<T>.One;
			// For 2D the backward scale is 1/(rows*cols); 4 by 8 gives 1/32.
			this.backwardScale = Operations<T>.Reciprocal(Operations<T>.Multiply(Operations<T>.FromInt32(rowCount), Operations<T>.FromInt32(columnCount)));
		}

		/// <summary>
		/// Gets the length of the transform in the given dimension.
		/// </summary>
		/// <param name="dimension">The dimension to get the length for.</param>
		/// <returns>The length of the transform in the given dimension.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// dimension is not a valid dimension for the transform.
		/// </exception>
		public int GetLength(int dimension)
		{
			// Valid dimensions are 0 to Dimension - 1. In 2D, 0 is the row count and 1 is the
			// column count.
			if (dimension < 0 || dimension >= lengths.Length)
				throw new ArgumentOutOfRangeException("dimension");

			return lengths[dimension];
		}

		/// <summary>
		/// Gets the dimension of the transformation.
		/// </summary>
		public int Dimension
		{
			get
			{
				return lengths.Length;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the transform may be performed in place.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Performing a transformation in place means that the input and output vectors are
		/// the same. Since input and output lengths may be different, this is not possible
		/// for all types of transformaitons. Binary FFTs have the same sizes of output and
		/// input. For other FFTs, the transformation may only be performed in place if the
		/// domain is <see cref="FftDomain.Complex"/>.
		/// </para>
		/// <para>
		/// Furthermore, some providers do not support calculating the transformation in place
		/// at all.
		/// </para>
		/// </remarks>
		/// <exception cref="System.InvalidOperationException">
		/// The transform has already been committed, and thus cannot be changed.
		/// </exception>
		public bool InPlace
		{
			get
			{
				return isInPlace;
			}
			set
			{
				// Derived classes read these settings during Commit, so any change after that
				// would not reach the transform that was already built.
				if (committed)
					throw new InvalidOperationException();

				isInPlace = value;
			}
		}

		/// <summary>
		/// Gets the domain of the transformation.
		/// </summary>
		public FftDomain Domain
		{
			get
			{
				return domain;
			}
		}

		/// <summary>
		/// Gets or sets the scaling factor for the forward transformation.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">
		/// The transform has already been committed, and thus cannot be changed.
		/// </exception>
		public T ForwardScaleFactor
		{
			get
			{
				return forwardScale;
			}
			set
			{
				if (committed)
					throw new InvalidOperationException();

				forwardScale = value;
			}
		}

		/// <summary>
		/// Gets or sets the scaling factor for the backward transformation.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">
		/// The transform has already been committed, and thus cannot be changed.
		/// </exception>
		public T BackwardScaleFactor
		{
			get
			{
				return backwardScale;
			}
			set
			{
				if (committed)
					throw new InvalidOperationException();

				backwardScale = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the underlying transform pass has been 
		/// calculated (thus, committed).
		/// </summary>
		public bool Committed
		{
			get
			{
				return committed;
			}
		}

		/// <summary>
		/// Perform the initial part of committing to a transform layout.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Override this member in a derived class to perform any operations necessary 
		/// to finish the construction of the transform layout. After performing any
		/// operations for the derived class, the implementation of the derived class
		/// should call this member in the base class.
		/// </para>
		/// </remarks>
		protected virtual void Commit()
		{
			// Derived overrides must call this before creating resources that depend on the
			// settings, so the settings cannot change afterwards.
			committed = true;
		}

		/// <summary>
		/// Releases the unmanaged resources and disposes of managed resources used.
		/// </summary>
		/// <param name="disposing">
		/// <b>true</b> to release both managed and unmanaged resources;
		/// <b>false</b> to release only unmanaged resources.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Releases the unmanaged resources and disposes of the managed resources used by 
		/// the <see cref="FftBase{T}"/>.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			// Dispose(true) has already released everything, so finalization is not needed.
			GC.SuppressFinalize(this);
		}

	}
}
