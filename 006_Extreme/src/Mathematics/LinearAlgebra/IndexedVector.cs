namespace Extreme.Mathematics.LinearAlgebra
{
	/// <summary>
	/// Represents a vector view on a data source with an index map.
	/// </summary>
	public class IndexedVector : Vector
	{
		private int[] indexes;

		private double[] data;
		private int offset;
		private int stride;

		public IndexedVector(double[] data, int[] indexes)
			: base(indexes == null ? 0 : indexes.Length)
		{
			if (data == null)
				ThrowException.ArgumentNull("data");
			if (indexes == null)
				ThrowException.ArgumentNull("indexes");

			this.data = data;
			this.indexes = indexes;
			this.stride = 1;
		}

		public IndexedVector(int length, double[] data, int[] indexes,
			int offset, int stride)
			: base(length)
		{
			this.data = data;
			this.indexes = indexes;
			this.offset = offset;
			this.stride = stride;
		}

		#region Component accessors

		/// <summary>
		/// Gets the value of the element at the specified index.
		/// </summary>
		public override double GetValue(int index)
		{
			// For example, offset 1 and stride 2 read element 3 from data[indexes[7]].
			return data[indexes[offset + index * stride]];
		}

		/// <summary>
		/// Sets the value of the element at the specified index.
		/// </summary>
		public override void SetValue(double value, int index)
		{
			data[indexes[offset + index * stride]] = value;
		}

		/// <summary>
		/// Clones the underlying data, so that data copies are independent
		/// of the data source.
		/// </summary>
		public override void CloneData()
		{
			// Gathers the elements into a compact array with an identity index map, so later
			// writes no longer reach the shared source.
			double[] clone = new double[length];
			int[] cloneIndexes = new int[length];

			for (int i = 0; i < length; i++)
			{
				clone[i] = GetValue(i);
				cloneIndexes[i] = i;
			}

			data = clone;
			indexes = cloneIndexes;
			offset = 0;
			stride = 1;
		}

		/// <summary>
		/// Returns true if the specified component can
		/// be assigned a value.
		/// </summary>
		public override bool IsComponentWritable(int index)
		{
			return true;
		}

		/// <summary>
		/// Gets a subvector of the vector.
		/// </summary>
		public override Vector GetSubvector(int startIndex, int endIndex, int stride, Intent intent)
		{
			int length;
			// For example, start 2, end 8 and stride 3 give 6 / 3 + 1 = 3 elements.
			if (stride == 1)
				length = System.Math.Abs(endIndex - startIndex) + 1;
			else
				length = System.Math.Abs(endIndex - startIndex) / System.Math.Abs(stride) + 1;

			// The new offset and stride compose with this view's own, so the subvector shares data
			// and indexes with this view.
			IndexedVector result = new IndexedVector(length,
				 data, indexes, this.offset + startIndex * this.stride,
				 this.stride * stride);

			switch (intent)
			{
				// ReadOnly and Writable both return the shared view. Only Copy detaches it.
				case Intent.ReadOnly:
				case Intent.Writable:
					return result;

				case Intent.Copy:
					result.CloneData();
					break;

				default:
					ThrowException.ArgumentOutOfRange("intent");
					break;
			}
			return result;
		}

		#endregion

		/// <summary>
		/// Clones the vector.
		/// </summary>
		public override Vector Clone(CloningMethod method)
		{
			// Copies the whole data and index arrays and keeps offset and stride, so the clone
			// maps to the same positions in its own storage.
			return new IndexedVector(length, (double[])data.Clone(),
				 (int[])indexes.Clone(), offset, stride);
		}

		public override void CopyTo(double[] array)
		{
			if (array == null)
				ThrowException.ArgumentNull("array");
			// The array may be longer than the vector. Only the first length entries are written.
			if (this.length > array.Length)
				throw Vector.NotLongEnough("array");
			for (int i = 0; i < this.length; i++)
				array[i] = GetValue(i);
		}
	}
}
