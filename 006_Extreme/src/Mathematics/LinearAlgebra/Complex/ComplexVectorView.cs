using System;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
	/// <summary>
	/// Represents a view on the components of another complex vector.
	/// </summary>
	public sealed class ComplexVectorView : ComplexVector
	{
		/// <summary>
		/// The view shares the parent vector, so writes through it change the parent. Component i
		/// maps to parent index offset + i * stride.
		/// </summary>
		ComplexVector vector;
		int offset;
		int stride;
		internal bool conjugate;

		internal ComplexVectorView(ComplexVector v, int startIndex, int endIndex, int stride, bool conjugate)
			: base(1+Math.Abs(endIndex-startIndex)/Math.Abs(stride))
		{
			vector = v;
			offset = startIndex;
			this.stride = stride;
			this.conjugate = conjugate;
		}

		/// <summary>
		/// Determines whether the specified component can be modified.
		/// </summary>
		/// <param name="index">Zero-based index.</param>
		public override bool IsComponentWritable(int index)
		{
			if (index < 0 || index > length)
				ThrowException.ArgumentOutOfRange("index");
			if (stride == 1)
			{
				return vector.IsComponentWritable(offset + index);
			}
			return vector.IsComponentWritable(offset + index*stride);
		}
		
		/// <summary>
		/// Gets the value of the specified vector component.
		/// </summary>
		/// <param name="index">The index of the vector component.</param>
		public override DoubleComplex GetValue(int index)
		{
			if (conjugate)
				return vector[offset + index * stride].Conjugate();
			return vector[offset + index * stride];
		}

		/// <summary>
		/// Sets the value of the specified vector component.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="index">The index of the vector component.</param>
		public override void SetValue(DoubleComplex value, int index)
		{
			// In a conjugated view, the value is conjugated before it is stored, so reading it
			// back returns the same value.
			if (conjugate)
				vector[offset + index * stride] = value.Conjugate();
			else
				vector[offset + index * stride] = value;
		}

		[Obsolete("Use of CloneData is not recommended for ComplexVectorView objects. Use the ToGeneralVector method instead.")]
		public override void CloneData()
		{
			// GetComponents is expected to return values already seen through this view; the data
			// is then detached from the parent.
			vector = new ComplexGeneralVector(GetComponents());
			if (conjugate)
				vector.ToConjugate();
			offset = 0;
			stride = 1;
		}
	}
}
