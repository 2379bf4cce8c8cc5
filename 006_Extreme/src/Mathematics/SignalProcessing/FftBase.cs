using System;

namespace Extreme.Mathematics.SignalProcessing
{
	/// <summary>
	/// Serves as a base class for the <see cref="Fft"/> and
	/// <see cref="Fht"/> classes. Do not use to derive new 
	/// frequency transform implementations from.
	/// </summary>
	public abstract class FftBase : IDisposable
	{
		/// <summary>
		/// Set by the first transform call. After that, the layout and scale settings throw
		/// InvalidOperation when changed.
		/// </summary>
		bool committed;
		int[] lengths;
		FftDomain domain;
		bool inPlace;
		double forwardScale;
		double backwardScale;

		/// <summary>
		/// Initializes a new instance of a one-dimensional FFt.
		/// </summary>
		/// <param name="domain">
		/// A value from the <see cref="FftDomain"/> enumeration that specifies
		/// whether this object represents a complex or a real FFT.
		/// </param>
		/// <param name="length">The length of the transform.</param>
		protected FftBase(FftDomain domain, int length)
		{
			License.Verify();
			this.domain = domain;
			this.lengths = new int[] { length };
			forwardScale = 1;
			// By default the backward transform divides by n, so a forward pass followed by a
			// backward pass returns the input.
			backwardScale = 1.0 / length;
		}

		/// <summary>
		/// Initializes a new instance of a two-dimensional FFt.
		/// </summary>
		/// <param name="domain">
		/// A value from the <see cref="FftDomain"/> enumeration that specifies
		/// whether this object represents a complex or a real FFT.
		/// </param>
		/// <param name="rowCount">The number of rows in the transform.</param>
		/// <param name="columnCount">The number of columns in the transform.
		/// </param>
		protected FftBase(FftDomain domain, int rowCount, int columnCount)
		{
			License.Verify();
			this.domain = domain;
			this.lengths = new int[] { rowCount, columnCount };
			forwardScale = 1;
			// In two dimensions the backward scale is 1 / (rows * columns), the total element
			// count; for 4 x 8 that is 1/32.
			backwardScale = 1.0 / rowCount / columnCount;
		}

		/// <summary>
		/// Returns the length along the specified dimension.
		/// </summary>
		/// <param name="dimension">
		/// A value greater than or equal to 0, and smaller than
		/// <see cref="Dimension"/> that specifies the dimension of which
		/// length to get.
		/// </param>
		/// <returns>The length along the specified dimension.</returns>
		public int GetLength(int dimension)
		{
			// Valid dimensions are 0 up to Dimension - 1, which is 0 or 1 for the shown
			// constructors.
			if (dimension < 0 || dimension >= lengths.Length)
			{
				ThrowException.ArgumentOutOfRange("dimension");
			}
			return lengths[dimension];
		}

		/// <summary>
		/// Gets the number of dimensions.
		/// </summary>
		/// <remarks>
		/// This number is 1 for one-dimensional transformations and
		/// 2 for two-dimensional transformations.
		/// </remarks>
		public int Dimension
		{
			get
			{
				return lengths.Length;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the transform replaces
		/// the contents of the input array.
		/// </summary>
		public bool InPlace
		{
			get
			{
				return inPlace;
			}
			set
			{
				// The InPlace and scale-factor setters all reject changes after Commit, so
				// settings stay fixed once a transform has run.
				if (committed)
				{
					ThrowException.InvalidOperation();
				}
				inPlace = value;
			}
		}

		/// <summary>
		/// Gets the value that specifies whether this transform is real
		/// or complex.
		/// </summary>
		public FftDomain Domain
		{
			get
			{
				return domain;
			}
		}

		/// <summary>
		/// Gets or sets the scale factor associated with the forward 
		/// transformation.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// The transformation has already been committed.
		/// </exception>
		/// <remarks>
		/// The default value of the forward scaling is 1, and the default value of the
		/// backward scaling is 1 / n, where n is the transform length.
		/// </remarks>
		public double ForwardScaleFactor
		{
			get
			{
				return forwardScale;
			}
			set
			{
				if (Committed)
				{
					ThrowException.InvalidOperation();
				}
				forwardScale = value;
			}
		}

		/// <summary>
		/// Gets or sets the scale factor associated with the backward
		/// transformation.
		/// </summary>
		public double BackwardScaleFactor
		{
			get
			{
				return backwardScale;
			}
			set
			{
				if (Committed)
				{
					ThrowException.InvalidOperation();
				}
				backwardScale = value;
			}
		}

		/// <summary>
		/// Gets a value specifiying whether the transformation has already been
		/// committed.
		/// </summary>
		/// <remarks>
		/// This property returns true if the transform has already been computed once
		/// (in which case the instance cannot be changed anymore.)
		/// </remarks>
		public bool Committed
		{
			get
			{
				return committed;
			}
		}

		/// <summary>
		/// Sets the <see cref="Committed"/> property to true.
		/// </summary>
		protected virtual void Commit()
		{
			// Derived classes that override this should call the base so the frozen-settings rule
			// still holds.
			committed = true;
		}

		/// <summary>
		/// Releases any unmanaged or external resources that the object might have.
		/// </summary>
		/// <param name="disposing">
		/// Specifies whether the object is explicitly being disposed
		/// or whether the runtime is finalizing the object.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Releases all unmanaged resources associated with this instance.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// The finalizer is suppressed because Dispose(true) has already released anything a
			// derived class holds.
			GC.SuppressFinalize(this);
		}
	}
}
