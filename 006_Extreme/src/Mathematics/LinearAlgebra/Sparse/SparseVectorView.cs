namespace Extreme.Mathematics.LinearAlgebra.Sparse
{
	/// <summary>
	/// Represents a vector with elements of type double that is a view
	/// into a sparse vector.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <b>SparseVectorView</b> represents a vector that maps onto
	/// data in another variable. An instance of the class <b>SparseVectorView</b> cannot
	/// be created directly, but only through the <see cref="Vector.GetSubvector"/>
	/// method for sparse vectors.
	/// </para>
	/// <para>
	/// <b>SparseVectorView</b> supports Intent.Writable subvectors, which allow the
	/// changing of the contents of the underlying sparse structure through the subvector.
	/// It does not support changing the shape or sparsity structure.
	/// </para>
	/// </remarks>
	internal class SparseVectorView : Vector
	{
		/// <summary>
		/// values holds the data of the parent vector. Stored entry i lives at
		/// values[valueIndexes[i]], and its position in this view is indexes[i], ascending.
		/// </summary>
		double[] values;
		int[] indexes;
		int[] valueIndexes;
		int elementCount;

		// performs a binary search
		private bool TryFindIndex(int index, out int indexIndex)
		{
			indexIndex = 0;
			switch (elementCount)
			{
				case 0:
					return false;
				case 1:
					{
						int i0 = indexes[0];
						if (i0 == index)
							return true;
						// A single stored entry below index puts the insertion point after it.
						if (i0 < index) // actually returns one-after the insert index
							indexIndex = 1;
						return false;
					}
				case 2:
					{
						int i0 = indexes[0];
						if (i0 == index)
							return true;
						if (i0 < index) // returns one-after the insert index
						{
							indexIndex = 1;
							// Reuses the local to test the second stored entry.
							i0 = indexes[1]; // must be a second parameter since this is not a persistent variable
							if (i0 == index)
								return true;
							if (i0 < index)
								indexIndex = 2;
						}
						return false;
					}
				default:
          {
            int imin = 0;
            int imax = elementCount - 1;

            // Narrows until imin and imax are adjacent, then the tail below settles the final one
            // or two candidates.
            while (imax - imin > 1)
            {
              int i = (imin + imax) / 2;
              int ii = indexes[i];
              if (ii < index)
                imin = i;
              else if (ii > index)
                imax = i;
              else
              {
                indexIndex = i;
                return true;
              }
            }

            // no exact match
            indexIndex = imin;

            int i0 = indexes[imin];
            if (i0 == index)
              return true;
            if (i0 < index) // not found, returns one-after the insert index
            {
              indexIndex = imin + 1;
              // When imin + 1 equals imax, this slot is still inside the array.
              i0 = indexes[indexIndex];
              if (i0 == index)
                return true;
              if (i0 < index)
                indexIndex = imin + 2;
            }
            return false;
          }
			}
		}

		#region Constructors

		/// <summary>
		/// Only for use by the extension class GeneralVector.
		/// </summary>
		internal SparseVectorView(int length, double[] values, int[] indexes, int[] valueIndexes)
			: base(length)
		{
			this.values = values;
			this.indexes = indexes;
			this.valueIndexes = valueIndexes;

			// The stored count comes from the index array, so indexes and valueIndexes must have
			// the same length.
			elementCount = this.indexes.Length;
		}
		#endregion
		
		/// <summary>
		/// The number of nonzero elements in the sparse vector.
		/// </summary>
		public int NonzeroCount
		{
			get
			{
				return elementCount;
			}
		}

		#region Methods

		/// <summary>
		/// Gets the element at the given index.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public override double GetValue(int index)
		{
			int indexIndex;
			if (TryFindIndex(index, out indexIndex))
				return values[valueIndexes[indexIndex]];
			return 0d;
		}

		/// <summary>
		/// Sets the element at the given index.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="index"></param>
		public override void SetValue(double value, int index)
		{
			int indexIndex;
			// Writes only to positions already stored. Any other position throws, because the
			// sparsity structure cannot grow.
			if (TryFindIndex(index, out indexIndex))
				values[valueIndexes[indexIndex]] = value;
			else
				throw new Extreme.Mathematics.ComponentReadOnlyException();
		}

		#region ComponentwiseDivide

		/// <summary>
		/// Divides each component of this vector by each corresponding component
		/// of the given vector.
		/// </summary>
		/// <param name="vector">
		/// A vector having the same length as this vector.
		/// </param>
		/// <returns>
		/// This instance after the operation.
		/// </returns>
		public override Vector ComponentwiseDivide(Vector vector)
		{
			if (vector == null)
				ThrowException.ArgumentNull("vector");
			if (length != vector.length)
				ThrowException.LengthMismatch("vector");

			for (int i = 0; i < elementCount; i++)
			{
				// Only stored entries are divided. Implicit zeros stay zero whatever the divisor
				// is.
				values[valueIndexes[i]] /= vector.GetValue(indexes[i]);
			}
			return this;
		}
		#endregion

		#region ComponentwiseMultiply

		/// <summary>
		/// Multiplies each component of this vector by each corresponding component
		/// of the given vector.
		/// </summary>
		/// <param name="vector">
		/// A vector having the same length as this vector.
		/// </param>
		/// <returns>
		/// This instance after the operation.
		/// </returns>
		public override Vector ComponentwiseMultiply(Vector vector)
		{
			if (vector == null)
				ThrowException.ArgumentNull("vector");
			if (length != vector.length)
				ThrowException.LengthMismatch("vector");

			// k counts entries dropped so far, and survivors are shifted left by k, together with
			// their positions.
			int k = 0;
			for (int i = 0; i < elementCount; i++)
			{
				// A zero factor stores a zero in the parent and removes the entry from this view.
				double v = vector.GetValue(indexes[i]);
				if (v == 0d)
				{
					values[valueIndexes[i]] = 0d;
					k++;
				}
				else
				{
					values[valueIndexes[i]] *= v;
					indexes[i - k] = indexes[i];
					valueIndexes[i - k] = valueIndexes[i];
				}
			}
			elementCount -= k;

			return this;
		}
		#endregion

		/// <summary>
		/// Computes the sum of the elements of this sparse vector.
		/// </summary>
		/// <returns></returns>
		public override double GetSum()
		{
			double sum = 0;
			for (int i = 0; i < elementCount; i++)
				sum += values[valueIndexes[i]];
			return sum;
		}

		/// <summary>
		/// Gets a copy of the data in the sparse vector as a general vector.
		/// </summary>
		/// <returns></returns>
		public override double[] GetComponents()
		{
			// Positions that are not stored remain 0 in the result.
			double[] result = new double[length];
			for (int i = 0; i < elementCount; i++)
				result[indexes[i]] = values[valueIndexes[i]];
			return result;
		}

		/// <summary>
		/// Returns true if setting the value of the vector component with the
		/// given index is allowed, GetValue throws an exception otherwise.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		/// <remarks>
		/// <see cref="SetValue"/> and <see cref="GetValue"/> throw a
		/// <see cref="ComponentReadOnlyException"/> if the vector is read only,
		/// or partially read only, and the component cannot be changed.
		/// </remarks>
		public override bool IsComponentWritable(int index)
		{
			return true;
		}

		/// <summary>
		/// Assigns the same value to all components of this vector.
		/// </summary>
		/// <param name="value">
		/// The value to assign to all components.
		/// </param>
		/// <returns>
		/// This instance after the operation.
		/// </returns>
		public override Vector SetValue(double value)
		{
			// A zero value just empties the view, and the parent's data is left as it is.
			if (value == 0)
				elementCount = 0;
			else
			{
				for (int i = 0; i < elementCount; i++)
					values[valueIndexes[i]] = value;
			}
			return this;
		}

		/// <summary>
		/// Adds a multiple of the given vector to this vector.
		/// </summary>
		/// <param name="factor">
		/// The factor by which to multiply the given vector elementwise before
		/// before adding to the elements of this vector.
		/// </param>
		/// <param name="vector">
		/// The vector to add to this vector after multiplying elementwise by the
		/// given factor.
		/// </param>
		/// <returns>
		/// This instance after the operation.
		/// </returns>
		public override Vector Add(double factor, Vector vector)
		{
			if (vector == null)
				ThrowException.ArgumentNull("vector");
			if (this.Length != vector.Length)
				ThrowException.LengthMismatch("vector");
			if (factor == 0)
				return this;

			// check if the vector is a full vector, in which case each nonzero contribution is added in turn
			GeneralVector gv1 = vector as GeneralVector;
			if (null != gv1)
			{
				for (int i = 0; i < length; i++)
				{
					double d = factor * gv1.GetValue(i);
					if (d != 0d)
						SetValue(GetValue(i) + d, i);
				}
				return this;
			}

			return base.Add(factor, vector);
		}

		/// <summary>
		/// Returns the vector resulting from multiplying each component of
		/// this vector by the given factor.
		/// </summary>
		/// <param name="factor">
		/// The value to multiply each component of this vector by.
		/// </param>
		public override Vector Multiply(double factor)
		{
			if (length > 0)
				for (int i = 0; i < elementCount; i++)
					values[valueIndexes[i]] *= factor;
			return this;
		}

		/// <inheritdoc/>
		public override double DotProduct(Vector vector)
		{
			double result = 0;
			if (vector == null)
				ThrowException.ArgumentNull("vector");
			if (this.length != vector.length)
				ThrowException.LengthMismatch("vector");
			GeneralVector gv = vector as GeneralVector;
			if (null != gv)
			{
				// note, we do not unpack this vector; only stored entries are used
				for (int i = 0; i < elementCount; i++)
					result += values[valueIndexes[i]] * gv.GetValue(indexes[i]);
				return result;
			}
			for (int i = 0; i < elementCount; i++)
			{
				result += values[valueIndexes[i]] * vector.GetValue(indexes[i]);
			}
			return result;
		}

		/// <inheritdoc/>
		protected override double NormInternal(int order)
		{
			if (order == 2)
			{
				// Zero entries add nothing to any p-norm, so stored entries are enough.
				return Kernel.Level1.Dnrm2(elementCount, GetStoredValues(), 0, 1);
			}

			double result = 0;
			int j = 0;
			for (int i = 0; i < elementCount; i++)
			{
				result += ElementaryFunctions.Pow(System.Math.Abs(values[valueIndexes[j]]), order);
				j++;
			}
			return System.Math.Pow(result, 1d / order);
		}

		/// <inheritdoc/>
		protected override double NormInternal(double order)
		{
			// Exact equality on doubles is used only to pick the special case for 2.
			if (order == 2d)// note, this comparison holds for IEEEs infinity values
			{
				return Kernel.Level1.Dnrm2(elementCount, GetStoredValues(), 0, 1);
			}

			double result = 0;
			int j = 0;
			for (int i = 0; i < elementCount; i++)
			{
				result += System.Math.Pow(System.Math.Abs(values[valueIndexes[j]]), order);
				j++;
			}
			return System.Math.Pow(result, 1d / order);
		}

		/// <summary>
		/// Computes the 1-norm of this vector, which is the sum of the
		/// absolute values of its components, but faster than generic calls.
		/// </summary>
		/// <returns></returns>
		public override double OneNorm()
		{
			return Kernel.Level1.Dasum(elementCount, GetStoredValues(), 0, 1);
		}

		#region Max
		/// <inheritdoc/>
		public override double Max()
		{
			if (length == 0)
				return double.NaN;
			if (elementCount == 0)
				return 0;

			// Any position that is not stored is an implicit 0, which takes part in the maximum. A
			// fully stored view starts from -infinity instead.
			double max = elementCount < length ? 0 : double.NegativeInfinity;

			// check given elements
			for (int i = 0; i < elementCount; i++)
			{
				if (values[valueIndexes[i]] > max)
					max = values[valueIndexes[i]];
			}

			return max;
		}
		#endregion
		#region AbsoluteMax
		/// <inheritdoc/>
		public override double AbsoluteMax()
		{
			if (length == 0)
				return double.NaN;
			if (elementCount == 0)
				return 0;

			// Here the implicit zeros cannot beat any absolute value, so only stored entries
			// matter.
			double max = System.Math.Abs(values[valueIndexes[0]]);
			for (int i = 1; i < elementCount; i++)
			{
				if (System.Math.Abs(values[valueIndexes[i]]) > max)
					max = System.Math.Abs(values[valueIndexes[i]]);
			}

			return max;
		}
		#endregion
		#region Min
		/// <inheritdoc/>
		public override double Min()
		{
			if (length == 0)
				return double.NaN;
			if (elementCount == 0)
				return 0;

			double min = elementCount < length ? 0 : double.PositiveInfinity;
			for (int i = 0; i < elementCount; i++)
			{
				if (values[valueIndexes[i]] < min)
					min = values[valueIndexes[i]];
			}

			return min;
		}
		#endregion
		#region AbsoluteMin
		/// <inheritdoc/>
		public override double AbsoluteMin()
		{
			if (length == 0)
				return double.NaN;
			// Any implicit zero makes the absolute minimum 0.
			if (elementCount < length)
				return 0;

			double min = System.Math.Abs(values[valueIndexes[0]]);
			for (int i = 1; i < elementCount; i++)
			{
				if (System.Math.Abs(values[valueIndexes[i]]) < min)
					min = System.Math.Abs(values[valueIndexes[i]]);
			}

			return min;
		}
		#endregion
		#region MaxIndex
		/// <inheritdoc/>
		public override int MaxIndex()
		{
			if (length == 0)
				return -1;
			if (elementCount == 0)
				return 0;

			// Starts from max 0 when an implicit zero exists, so only a positive stored value wins,
			// and from -infinity otherwise. If none wins, the fallback looks for an implicit zero.
			int minIndex = -1;
			double max = elementCount < length ? 0 : double.NegativeInfinity;
			{
				{
					for (int i = 0; i < elementCount; i++)
					{
						if (values[valueIndexes[i]] > max)
						{
							max = values[valueIndexes[i]];
							minIndex = indexes[i];
						}
					}
					if (minIndex < 0)
					{
						// all stored values are negative
						// return index of first zero, if any
						for (int i = 0; i < elementCount; i++)
						{
							// With ascending indexes, the first i where indexes[i] > i shows that
							// position i is not stored, so it is zero.
							if (indexes[i] > i)
								return i;
						}
						if (elementCount < length)
							return elementCount;
					}
				}
			}
			return minIndex;
		}
		#endregion
		#region AbsoluteMaxIndex
		/// <inheritdoc/>
		public override int AbsoluteMaxIndex()
		{
			if (length == 0)
				return -1;
			if (elementCount == 0)
				return 0;

			int maxIndex = indexes[0];
			double max = System.Math.Abs(values[valueIndexes[0]]);
			for (int i = 1; i < elementCount; i++)
			{
				if (System.Math.Abs(values[valueIndexes[i]]) > max)
				{
					max = System.Math.Abs(values[valueIndexes[i]]);
					maxIndex = indexes[i];
				}
			}
			return maxIndex;
		}
		#endregion
		#region MinIndex
		/// <inheritdoc/>
		public override int MinIndex()
		{
			if (length == 0)
				return -1;
			if (elementCount == 0)
				return 0;

			int minIndex = -1;
			double min = elementCount < length ? 0 : double.PositiveInfinity;
			for (int i = 0; i < elementCount; i++)
			{
				if (values[valueIndexes[i]] < min)
				{
					min = values[valueIndexes[i]];
					minIndex = indexes[i];
				}
			}
			if (minIndex == -1)
			{
				// all stored values are positive
				// return index of first zero
				for (int i = 0; i < elementCount; i++)
				{
					if (indexes[i] > i)
						return i;
				}
				return elementCount;
			}
			return minIndex;
		}
		#endregion
		#region AbsoluteMinIndex
		/// <inheritdoc/>
		public override int AbsoluteMinIndex()
		{
			if (length == 0)
				return -1;
			if (elementCount == 0)
				return 0;

			// check if there are any zeros
			int minIndex = indexes[0];
			// Position 0 not being stored means element 0 is zero, which is already the minimum.
			if (indexes[0] > 0)
				return 0;
			if (elementCount < length)
			{
				for (int i = 0; i < elementCount; i++)
				{
					if (indexes[i] > i)
						return i;
				}
				return elementCount;
			}

			// all stored values are nonzero
			double min = System.Math.Abs(values[valueIndexes[0]]);
			for (int i = 1; i < elementCount; i++)
			{
				if (System.Math.Abs(values[valueIndexes[i]]) < min)
				{
					min = System.Math.Abs(values[valueIndexes[i]]);
					// Records the position of stored entry i.
					minIndex = indexes[i];
				}
			}

			return minIndex;
		}
		#endregion

		#region Subvectors

		/// <summary>
		/// Returns a subvector of this vector with the given intent.
		/// </summary>
		/// <param name="startIndex">
		/// The index of the first element of the subvector. startIndex must be between 0
		/// and <see cref="Vector.Length">Length</see> - 1. 
		/// </param>
		/// <param name="endIndex">
		/// The index of the last element of the subvector. endIndex must be between
		/// <paramref name="startIndex"/> and <see cref="Vector.Length">Length</see> - 1.
		/// </param>
		/// <param name="stride">
		/// The stride by which to advance when iterating through the original vector to form
		/// the subvector. For example, a stride of 2 results in a subvector consisting of the
		/// even elements as a subvector of the original vector.
		/// </param>
		/// <param name="intent">
		/// The intent of the usage of the returned vector. Write means that changes to the components
		/// of the returned vector should be reflected in the original vector as well.
		/// Copy means that the returned vector consists of a copy of this vector. ReadOnly
		/// means that the returned vector should not be changed.
		/// </param>
		/// <returns>
		/// A vector with the given intent.
		/// </returns>
		public override Vector GetSubvector(int startIndex, int endIndex, int stride, Intent intent)
		{
			if (startIndex < 0 || startIndex > length)
				ThrowException.ArgumentOutOfRange("startIndex");
			if (endIndex > length || endIndex < 0)
				ThrowException.ArgumentOutOfRange("endIndex");

			Vector result;
			bool needToCloneData;
			switch (intent)
			{
				case Intent.ReadOnly:
				case Intent.Writable:
					needToCloneData = false;
					break;
				case Intent.Copy:
					needToCloneData = true;
					break;
				default:
					ThrowException.ArgumentOutOfRange("intent");
					needToCloneData = false;
					break;
			}

			int i1;
      // Only the insertion position is needed for the start, since a stored start is found at the
      // same slot.
      TryFindIndex(startIndex, out i1);
			int i2;
      bool hasMatch = TryFindIndex(endIndex, out i2); // returns the "insert index"
			// A stored end element must be included, so the range becomes exclusive at i2.
			if (hasMatch) i2++;

			if (stride == 1)
			{
				int length = 1 + System.Math.Abs(endIndex - startIndex);

        // The copied positions are shifted by startIndex.
        int[] index = new int[i2 - i1];
        System.Array.Copy(indexes, i1, index, 0, i2 - i1);
        for (int j = 0; j < index.Length; j++)
          index[j] -= startIndex;

        if (needToCloneData)
        {
          double[] subvalues = new double[i2 - i1];
          for (int j = 0; j < subvalues.Length; j++)
            subvalues[j] = values[valueIndexes[i1 + j]];
          result = new SparseGeneralVector(length, subvalues, index);
        }
        else
        {
          int[] valueIndex = new int[i2 - i1];
          System.Array.Copy(valueIndexes, i1, valueIndex, 0, i2 - i1);
          result = new SparseVectorView(length, values, index, valueIndex);
        }
			}
			else
			{
        if (i1 == i2)
        {
          // No stored entries in the range, so the result is all zeros: constant when read-only,
          // otherwise an empty sparse vector.
          int length = 1 + System.Math.Abs(endIndex - startIndex) / stride;
          if (intent == Intent.ReadOnly)
            result = new ConstantVector(length, 0);
          else
            result = new SparseGeneralVector(length);
        }
        else
        {
          // The first pass only counts matches so the arrays can be sized exactly. The second pass
          // fills them.
          int elementCount = 0;
          int subIndex = startIndex;
          for (int ii = i1; ii < i2; ii++)
          {
            int iii = indexes[ii];
            // Steps through the strided positions to test whether stored index iii lies on the
            // stride.
            while (subIndex < iii)
              subIndex += stride;
            if (subIndex == iii)
              elementCount++;
          }

          int[] subIndexes = new int[elementCount];
          if (needToCloneData)
          {
            double[] subvalues = new double[elementCount];
            elementCount = 0;
            subIndex = startIndex;
            for (int ii = i1; ii < i2; ii++)
            {
              int iii = this.indexes[ii];
              while (subIndex < iii)
                subIndex += stride;
              if (subIndex == iii)
              {
                subvalues[elementCount] = values[valueIndexes[ii]];
                subIndexes[elementCount] = (iii - startIndex) / stride;
                elementCount++;
              }
            }
            result = new SparseGeneralVector(1 + System.Math.Abs(endIndex - startIndex) / stride, subvalues, subIndexes);
          }
          else
          {
            // Shares the parent's values array, so writes through the view reach the parent.
            int[] valueIndexes = new int[elementCount];
            elementCount = 0;
            subIndex = startIndex;
            for (int ii = i1; ii < i2; ii++)
            {
              int iii = this.indexes[ii];
              while (subIndex < iii)
                subIndex += stride;
              if (subIndex == iii)
              {
                valueIndexes[elementCount] = this.valueIndexes[ii];
                subIndexes[elementCount] = (iii - startIndex) / stride;
                elementCount++;
              }
            }
            result = new SparseVectorView(1 + System.Math.Abs(endIndex - startIndex) / stride, values, subIndexes, valueIndexes);
          }
        }
			}
			switch (intent)
			{
				case Intent.Copy:
					// For Copy intent, data that may still be shared is cloned again here.
					result.CloneData();
					break;
				case Intent.ReadOnly:
					break;
				case Intent.Writable:
					break;
				default:
					ThrowException.ArgumentOutOfRange("intent");
					break;
			}
			return result;
		}
		#endregion

		#region Cloning

		/// <summary>
		/// Returns a copy of this vector.
		/// </summary>
		public override Vector Clone(CloningMethod method)
		{
			int[] idx = new int[elementCount];
			System.Array.Copy(indexes, idx, elementCount);
			return new SparseGeneralVector(length, GetStoredValues(), idx);
		}

		/// <summary>
		/// Clones the data wrapped by this vector.
		/// </summary>
		public override void CloneData()
		{
			// Copies the mapped entries, after which stored entry i lives at values[i].
			double[] tmp = GetStoredValues();
			values = tmp;

			int[] idx = new int[elementCount];
			System.Array.Copy(indexes, idx, elementCount);
			indexes = idx;

			valueIndexes = new int[elementCount];
			for (int i = 0; i < elementCount; i++)
				valueIndexes[i] = i;
		}
		#endregion

		private double[] GetStoredValues()
		{
			double[] stored = new double[elementCount];
			for (int i = 0; i < elementCount; i++)
				stored[i] = values[valueIndexes[i]];
			return stored;
		}

		/// <summary>
		/// Expands to dense storage, with indexes becoming 0..length-1. valueIndexes is left
		/// unchanged.
		/// </summary>
		private void Unpack()
		{
			double[] new_values = new double[length];
			int[] new_indexes = new int[length];
			for (int i = 0; i < length; i++) new_indexes[i] = i;
			for (int i = 0; i < elementCount; i++) new_values[indexes[i]] = values[valueIndexes[i]];
			values = new_values;
			indexes = new_indexes;
		}
		#endregion
	}
}
