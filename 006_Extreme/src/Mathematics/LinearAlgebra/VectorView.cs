using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Generic;

namespace Extreme.Mathematics.LinearAlgebra {
	/// <summary>
	/// Represents a real vector whose data is stored elsewhere.
	/// </summary>
	sealed class VectorView : Vector
	{
		private Vector vector;
		private int offset;
		private int stride;
		
		internal VectorView(Vector v, int startIndex, int endIndex, int stride) :
			base(1 + Math.Abs((endIndex - startIndex) / stride))
		{
			this.vector = v;
			this.offset = startIndex;
			this.stride = stride;
		}

		#region Vector overrides

		#region IsComponentWritable
		/// <summary>
		/// Determines whether the component at the specified index can be modified.
		/// </summary>
		/// <param name="index">The zero-based index of the component.</param>
		/// <returns><b>true</b> if the component can be assigned a new value, otherwise <b>false</b>.</returns>
		/// <remarks>
		/// <para>This method forwards the request to the underlying vector.</para>
		/// </remarks>
		public override bool IsComponentWritable(int index)
		{
			#region Exception handling
			if (index < 0 || index >= this.length)
			{
				ThrowException.ArgumentOutOfRange("index");
			}
			#endregion
			#region stride = 1
			// The stride-1 branch computes the same index as the general one.
			if (this.stride == 1)
			{
				return vector.IsComponentWritable(this.offset + index);
			}
			#endregion
			else
			{
				return vector.IsComponentWritable(this.offset + index * this.stride);
			}
		}
		#endregion
		#region GetValue dispatch methods
		/// <summary>
		/// Returns the value of the specified element of the vector.
		/// </summary>
		/// <param name="index">The zero-based index that identifies a single element
		/// of the vector.</param>
		/// <returns>The value of the element specified by <paramref name="index" />.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><para><paramref name="index" /> is less than 0,
		/// or greater than or equal to <see cref="Vector.Length" />.</para></exception>
		public override double GetValue(int index)
		{
			// No local bounds check; an out-of-range index is caught only if it maps outside the
			// underlying vector.
			return vector[this.offset + index * stride];
		}

		#endregion
		#region SetValue dispatch methods
		/// <summary>
		/// Sets the value of the specified element of the vector.
		/// </summary>
		/// <param name="index">The zero-based index that identifies the element to set the value of.</param>
		/// <param name="value">The new value of the element.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index" /> is less than 0,
		/// or greater than or equal to the length of the vector.</exception>
		public override void SetValue(double value, int index)
		{
			vector[this.offset + index * stride] = value;
		}
		#endregion
		#region CloneData
		/// <summary>
		/// Replaces the internal data with a private copy.
		/// </summary>
		[Obsolete("Use of CloneData is not recommended for VectorView objects. Use the ToGeneralVector method instead.")]
		public override void CloneData()
		{
			// The view detaches from its source here, and later writes no longer reach the
			// original vector.
			vector = new GeneralVector(this.GetComponents());
			offset = 0;
			// The new copy is contiguous from zero, so offset and stride have to be reset together
			// with it.
			stride = 1;
		}
		#endregion
		#endregion
	}
}
