/*
 * Stores a vector of a given length as two parallel arrays, ascending element indexes and their
 * values, where every index not stored reads as zero. TryFindIndex is the core: its binary search
 * either finds an element's storage slot or returns the slot where it must be inserted, and
 * GetValue, SetValue and GetSubvector build on it. InsertValueAt and RemoveAt shift the tails of
 * both arrays to keep them sorted and aligned, growing capacity as needed. Arithmetic, norms and
 * extremes loop over the stored entries only, treating any unstored position as a zero. Add
 * switches to dense storage through Unpack before calling a BLAS routine.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Extreme.Mathematics.LinearAlgebra.Complex;
namespace Extreme.Mathematics.LinearAlgebra.Sparse
{
	[DebuggerTypeProxy(typeof(SparseGeneralVector.SparseGeneralVectorProxy))]
	public class SparseGeneralVector : SparseVector
	{
		/// <summary>
		/// Parallel to indexes; only the first elementCount slots are meaningful, and the array
		/// length is the current capacity.
		/// </summary>
		double[] values;
		/// <summary>
		/// Element indexes for the stored values, kept ascending within the first elementCount
		/// slots so that TryFindIndex can binary search them.
		/// </summary>
		int[] indexes;
		/// <summary>
		/// Returns true with indexIndex set to the slot holding index; otherwise returns false with
		/// indexIndex set to the slot where index would be inserted to keep the order. Example:
		/// indexes [2,5,9] and index 7 narrow a=0, b=2 to a=1; since 5 &lt; 7 the slot moves to 2,
		/// and 9 is not 7, so it returns false with 2.
		/// </summary>
		bool TryFindIndex(int index, out int indexIndex)
		{
			indexIndex = 0;
			switch (elementCount)
			{
				// With no entries, the insertion slot is 0.
				case 0:
					return false;
				case 1:
					int i1 = indexes[0];
					if (i1 == index)
						return true;
					if (i1 < index) indexIndex = 1;
					return false;
				case 2:
					int i2 = indexes[0];
					if (i2 == index)
						return true;
					if (i2 < index)
					{
						indexIndex = 1;
						i2 = indexes[1];
						if (i2 == index)
							return true;
						if (i2 < index) indexIndex = 2;
					}
					return false;
				// Binary search keeps indexes[a] and indexes[b] as a bracket until they are
				// adjacent; the last two checks then pick between a, a+1 and a+2.
				default:
					int a, b;
					a = 0;
					b = elementCount - 1;
					while (b - a > 1)
					{
						int w = (a + b) / 2;
						int iw = indexes[w];
						if (iw < index)
							a = w;
						else if (iw > index)
							b = w;
						else
						{
							indexIndex = w;
							return true;
						}
					}
					indexIndex = a;
					int i = indexes[a];
					if (i == index)
						return true;
					if (i < index)
					{
						indexIndex = a + 1;
						i = indexes[indexIndex];
						if (i == index)
							return true;
						if (i < index) indexIndex = a + 2;
					}
					return false;
			}
		}

		/// <summary>
		/// Inserts at the slot given by TryFindIndex; a zero value is not stored, because an absent
		/// index already reads as zero.
		/// </summary>
		void InsertValueAt(double value, int index, int indexIndex)
		{
			if (value == 0.0)
				return;
			int valuesLength = values.Length;
			if (elementCount == valuesLength)
			{
				// Doubles capacity, starting at 2 and never beyond length. Example: length 10 with
				// 3 stored entries grows to 6.
				int newValuesLength = Math.Min(length, Math.Max(2, 2 * elementCount));
				double[] newValues = new double[newValuesLength];
				Array.Copy(values, 0, newValues, 0, elementCount);
				values = newValues;
				int[] newIndexes = new int[newValuesLength];
				Array.Copy(indexes, 0, newIndexes, 0, elementCount);
				indexes = newIndexes;
			}
			// Shifts the tail of both arrays one slot right so the new entry lands at indexIndex
			// without breaking the ascending order.
			Array.Copy(values, indexIndex, values, indexIndex + 1, elementCount - indexIndex);
			Array.Copy(indexes, indexIndex, indexes, indexIndex + 1, elementCount - indexIndex);
			values[indexIndex] = value;
			indexes[indexIndex] = index;
			elementCount += 1;
		}

		/// <summary>
		/// The count is decremented first, so elementCount - indexIndex is exactly the number of
		/// entries after the removed one that shift left.
		/// </summary>
		void RemoveAt(int indexIndex)
		{
			elementCount -= 1;
			Array.Copy(values, indexIndex + 1, values, indexIndex, elementCount - indexIndex);
			Array.Copy(indexes, indexIndex + 1, indexes, indexIndex, elementCount - indexIndex);
		}

		/// <summary>
		/// Takes the arrays as they are, with no copy or check; the caller must supply ascending
		/// indexes, and every array slot counts as stored.
		/// </summary>
		internal SparseGeneralVector(int length, double[] values, int[] indexes)
			: base(length)
		{
			this.values = values;
			this.indexes = indexes;
			this.elementCount = values.Length;
		}

		/// <summary>
		/// Starts with capacity 1, or 0 for an empty vector.
		/// </summary>
		public SparseGeneralVector(int length)
			: this(length, Math.Min(1, length))
		{
		}

		public SparseGeneralVector(int length, int capacity)
			: base(length)
		{
			if (capacity < 0 || capacity > length)
				ThrowException.ArgumentOutOfRange("capacity");
			values = new double[capacity];
			indexes = new int[capacity];
		}				
		
		public SparseGeneralVector(int length, double fillFactor)
			: base(length)
		{
			if (fillFactor <= 0 || fillFactor > 1)
				ThrowException.ArgumentOutOfRange("fillFactor");
			int capacity = Math.Min(1, (int)(fillFactor * length));
			values = new double[capacity];
			indexes = new int[capacity];
		}

		/// <summary>
		/// Copies the inputs, sorts them by index and merges duplicate indexes by summing their
		/// values. Example: indexes [4,1,4] with values [1,2,3] become {1: 2, 4: 4} with
		/// elementCount 2.
		/// </summary>
		public SparseGeneralVector(int length, int[] indexes, double[] values)
			: base(length)
		{
			if (indexes == null)
				ThrowException.ArgumentNull("indexes");
			if (values == null)
				ThrowException.ArgumentNull("values");
			if (indexes.Length != values.Length)
				ThrowException.LengthMismatch("indexes", "values");
			int i;
			for (i = 0; i < indexes.Length; i++)
			{
				if (indexes[i] < 0 || indexes[i] >= length)
					throw new ArgumentException();
			}
			this.indexes = (int[])indexes.Clone();
			this.values = (double[])values.Clone();
			elementCount = this.indexes.Length;
			if (elementCount <= 1)
				return;
			// Sorts the values together with their indexes as keys, so the pairs stay matched.
			Array.Sort(this.indexes, this.values);
			int duplicateCount = 0;
			int ii = this.indexes[0];
			int iOut = 0;
			for (i = 1; i < this.indexes.Length; i++)
			{
				// A repeated index adds its value into the current output slot instead of taking a
				// new slot; the arrays keep their length, and only elementCount shrinks.
				if (this.indexes[i] == ii)
				{
					this.values[iOut] += this.values[i];
					duplicateCount += 1;
					elementCount -= 1;
				}
				else
				{
					iOut += 1;
					ii = this.indexes[i];
					this.indexes[iOut] = ii;
					this.values[iOut] = this.values[i];
				}
			}
		}

		/// <summary>
		/// Trims both arrays to exactly elementCount slots.
		/// </summary>
		public override void Compact()
		{
			if (elementCount == length)
				return;
			double[] newValues = new double[elementCount];
			Array.Copy(values, 0, newValues, 0, elementCount);
			values = newValues;
			int[] newIndexes = new int[elementCount];
			Array.Copy(indexes, 0, newIndexes, 0, elementCount);
			indexes = newIndexes;
		}
		
		public override double GetValue(int index)
		{
			int indexIndex;
			if (TryFindIndex(index, out indexIndex))
				return values[indexIndex];
			return 0d;
		}
		
		/// <summary>
		/// Three cases: a stored entry is overwritten, or removed when the new value is zero; a
		/// missing entry is inserted at the slot TryFindIndex reported.
		/// </summary>
		public override void SetValue(double value, int index)
		{
			int indexIndex;
			if (TryFindIndex(index, out indexIndex))
			{
				if (value == 0.0)
					RemoveAt(indexIndex);
				else
					values[indexIndex] = value;
			}
			else
				InsertValueAt(value, index, indexIndex);
		}

		/// <summary>
		/// Clears the target span first, so positions this vector does not store become zero, then
		/// writes each stored entry shifted by index.
		/// </summary>
		public override Vector CopyTo(Vector vector, int index)
		{
			if (vector == null)
				ThrowException.ArgumentNull("vector");
			if (index < 0)
				ThrowException.ArgumentOutOfRange("index");
			if (index + length > vector.length)
				throw Vector.NotLongEnough("vector");
			if (index == 0 && vector.length == length)
				vector.SetToZero();
			else
				vector.GetSubvector(index, index + length - 1).SetToZero();
			for (int i = 0; i < elementCount; i++)
				vector.SetValue(values[i], indexes[i] + index);
			return vector;
		}

		public override Vector ComponentwiseDivide(Vector vector)
		{
			if (vector == null)
				ThrowException.ArgumentNull("vector");
			if (length != vector.length)
				ThrowException.LengthMismatch("vector");
			// Only stored entries are divided; unstored positions stay zero.
			for (int i = 0; i < elementCount; i++)
				values[i] /= vector.GetValue(indexes[i]);
			return this;
		}

		/// <summary>
		/// Multiplies stored entries in place and drops those whose partner is zero by compacting
		/// left. Example: stored indexes [1,3,6] against a vector that is zero at 3 keep [1,6] with
		/// elementCount 2.
		/// </summary>
		public override Vector ComponentwiseMultiply(Vector vector)
		{
			if (vector == null)
				ThrowException.ArgumentNull("vector");
			if (length != vector.length)
				ThrowException.LengthMismatch("vector");
			int zeroCount = 0;
			for (int i = 0; i < elementCount; i++)
			{
				double vi = vector.GetValue(indexes[i]);
				if (vi == 0.0)
					zeroCount++;
				else
				{
					values[i - zeroCount] = values[i] * vi;
					indexes[i - zeroCount] = indexes[i];
				}
			}
			elementCount -= zeroCount;
			return this;
		}

		public override double GetSum()
		{
			double sum = 0d;
			for (int i = 0; i < elementCount; i++)
				sum += values[i];
			return sum;
		}

		/// <summary>
		/// Enumerates stored entries in ascending index order, reading this vector's arrays
		/// directly; index is -1 before the first MoveNext.
		/// </summary>
		struct NonzeroEnumerator : IEnumerator<IndexValuePair>
		{
			private SparseGeneralVector v;
			private int index;

			public NonzeroEnumerator(SparseGeneralVector v)
			{
				this.v = v;
				this.index = -1;
			}
			
			public void Reset()
			{
				index = -1;
			}

			public bool MoveNext()
			{
				if (++index < v.elementCount)
					return true;
				// Clamps the position at elementCount so Current reports a finished enumeration.
				index = v.elementCount;
				return false;
			}

			object System.Collections.IEnumerator.Current
			{
				get
				{
					return Current;
				}
			}

			public IndexValuePair Current
			{
				get
				{
					if (index < 0)
						throw Messages.EnumNotStartedException();
					if (index >= v.elementCount)
						throw Messages.EnumFinishedException();
					return new IndexValuePair(v.indexes[index], v.values[index]);
				}
			}

			#region IDisposable Members

			public void Dispose()
			{
			}

			#endregion
		}

		struct NonzeroList : IEnumerable<IndexValuePair>
		{
			private SparseGeneralVector v;

			public NonzeroList(SparseGeneralVector v)
			{
				this.v = v;
			}

			public IEnumerator<IndexValuePair> GetEnumerator()
			{
				return new NonzeroEnumerator(v);
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		public override IEnumerable<IndexValuePair> NonzeroComponents
		{
			get
			{
				return new NonzeroList(this);
			}
		}

		/// <summary>
		/// Builds a dense array; unstored positions keep the default value 0.
		/// </summary>
		public override double[] GetComponents()
		{
			double[] components = new double[length];
			for (int i = 0; i < elementCount; i++)
				components[indexes[i]] = values[i];
			return components;
		}

		public override SparseGeneralVector ToSparseGeneralVector()
		{
			int[] newIndexes = new int[NonzeroCount];
			Array.Copy(indexes, newIndexes, newIndexes.Length);
			double[] newValues = new double[NonzeroCount];
			Array.Copy(values, newValues, newValues.Length);
			return new SparseGeneralVector(length, newValues, newIndexes);
		}

		public override bool IsComponentWritable(int index)
		{
			return true;
		}

		/// <summary>
		/// Zero empties the storage while keeping its capacity; any other value switches to dense
		/// storage, with every index stored and reallocated arrays if capacity is below length.
		/// </summary>
		public override Vector SetValue(double value)
		{
			if (value == 0)
				elementCount = 0;
			else
			{
				if (values.Length < length)
				{
					values = new double[length];
					indexes = new int[length];
				}
				for (int i = 0; i < values.Length; i++)
				{
					values[i] = value;
					indexes[i] = i;
				}
				elementCount = length;
			}
			return this;
		}

		public override Vector Add(double factor, Vector vector)
		{
			if (vector == null)
				ThrowException.ArgumentNull("vector");
			if (this.Length != vector.Length)
				ThrowException.LengthMismatch("vector");
			if (factor == 0.0)
				return this;
			// For a dense GeneralVector operand every position may change, so Unpack makes storage
			// dense and Daxpy then adds factor times the operand's strided data into values across
			// all length slots.
			GeneralVector generalVector = vector as GeneralVector;
			if (generalVector != null)
			{
				Unpack();
				Kernel.Level1.Daxpy(length, factor,
					generalVector.data, generalVector.offset, generalVector.stride, values, 0, 1);
				return this;
			}
			else
				return base.Add(factor, vector);
		}

		/// <summary>
		/// Scales stored values only; unstored positions remain zero under any factor.
		/// </summary>
		public override Vector Multiply(double factor)
		{
			if (length > 0)
				Kernel.Level1.Dscal(elementCount, factor, values, 0, 1);
			return this;
		}

		public override double DotProduct(Vector vector)
		{
			if (vector == null)
				ThrowException.ArgumentNull("vector");
			if (length != vector.length)
				ThrowException.LengthMismatch("vector");
			// Only stored entries contribute, since unstored positions are zero in this vector.
			double sum = 0;
			for (int i = 0; i < elementCount; i++)
				sum += values[i] * vector.GetValue(indexes[i]);
			return sum;
		}
		
		/// <summary>
		/// Order 2 uses Dnrm2; other orders sum |value|^order over stored entries and take the
		/// root. Example: order 3 with values [1,-2] gives (1 + 8)^(1/3), about 2.08.
		/// </summary>
		protected override double NormInternal(int order)
		{
			if (order == 2)
				return Kernel.Level1.Dnrm2(elementCount, values, 0, 1);
			double sum = 0d;
			int i = 0;
			for (int k = 0; k < elementCount; k++)
			{
				sum += ElementaryFunctions.Pow(Math.Abs(values[i]), order);
				i += 1;
			}
			return Math.Pow(sum, 1d / (double)order);
		}

		protected override double NormInternal(double order)
		{
			if (order == 2)
				return Kernel.Level1.Dnrm2(elementCount, values, 0, 1);
			double sum = 0d;
			for (int i = 0; i < elementCount; i++)
				sum += Math.Pow(Math.Abs((double)values[i]), order);
			return Math.Pow(sum, 1d / order);
		}

		public override double OneNorm()
		{
			if (elementCount == 0)
				return 0d;
			return Kernel.Level1.Dasum(elementCount, values, 0, 1);
		}

		/// <summary>
		/// When some position is unstored it holds zero, so the maximum starts at 0. Example:
		/// values [-3,-1] in a vector of length 5 give 0, while in a vector of length 2 they give
		/// -1.
		/// </summary>
		public override double Max()
		{
			if (length == 0)
				return double.NaN;
			if (elementCount == 0)
				return 0d;
			double max = elementCount < length ? 0 : double.NegativeInfinity;
			for (int i = 0; i < elementCount; i++)
				if (values[i] > max)
					max = values[i];
			return max;
		}

		public override double AbsoluteMax()
		{
			if (length == 0)
				return double.NaN;
			if (elementCount == 0)
				return 0d;
			double max = Math.Abs(values[0]);
			for (int i = 1; i < elementCount; i++)
				if (Math.Abs(values[i]) > max)
					max = Math.Abs(values[i]);
			return max;
		}

		public override double Min()
		{
			if (length == 0)
				return double.NaN;
			if (elementCount == 0)
				return 0d;
			double min = elementCount < length ? 0 : double.PositiveInfinity;
			for (int i = 0; i < elementCount; i++)
				if (values[i] < min)
					min = values[i];
			return min;
		}
		
		/// <summary>
		/// Any unstored position is a zero, which is the smallest possible absolute value.
		/// </summary>
		public override double AbsoluteMin()
		{
			if (length == 0)
				return double.NaN;
			if (elementCount < length)
				return 0d;
			double min = Math.Abs(values[0]);
			for (int i = 1; i < elementCount; i++)
				if (Math.Abs(values[i]) < min)
					min = Math.Abs(values[i]);
			return min;
		}

		/// <summary>
		/// If no stored value beats the starting maximum, the answer is the first unstored
		/// position: the first slot i with indexes[i] &gt; i, or elementCount when all leading
		/// slots are filled. Example: indexes [0,1,4] with non-positive values give 2.
		/// </summary>
		public override int MaxIndex()
		{
			if (length == 0)
				return -1;
			if (elementCount == 0)
				return 0;
			int maxIndex = -1;
			double max = elementCount < length ? 0d : double.NegativeInfinity;
			for (int i = 0; i < elementCount; i++)
			{
				if (values[i] > max)
				{
					max = values[i];
					maxIndex = indexes[i];
				}
			}
			if (maxIndex < 0)
				for (int i = 0; i < elementCount; i++)
					if (indexes[i] > i)
						return i;
			return (maxIndex < 0 ? elementCount : maxIndex);
		}

		public override int AbsoluteMaxIndex()
		{
			if (elementCount == 0)
				return 0;
			// Idamax follows the BLAS convention of a 1-based position, so 1 is subtracted before
			// mapping the slot to its element index.
			return indexes[Kernel.Level1.Idamax(elementCount, values, 0, 1) - 1];
		}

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
				if (values[i] < min)
				{
					min = values[i];
					minIndex = indexes[i];
				}
			}
			if (minIndex == -1)
				for (int i = 0; i < elementCount; i++)
					if (indexes[i] > i)
						return i;
			return (minIndex == -1 ? elementCount : minIndex);
		}

		/// <summary>
		/// An unstored position is a zero and so wins; the first one is found as in MaxIndex. When
		/// every position is stored, slots and element indexes coincide, so the scan's slot number
		/// is also the index.
		/// </summary>
		public override int AbsoluteMinIndex()
		{
			if (length == 0)
				return -1;
			if (elementCount == 0)
				return 0;
			int minIndex = indexes[0];
			if (indexes[0] > 0)
				return 0;
			if (elementCount < length)
			{
				for (int i = 0; i < elementCount; i++)
					if (indexes[i] > i)
						return i;
				return elementCount;
			}
			double min = Math.Abs(values[0]);
			for (int i = 1; i < elementCount; i++)
			{
				if (Math.Abs(values[i]) < min)
				{
					min = Math.Abs(values[i]);
					minIndex = i;
				}
			}
			return minIndex;
		}

		public override Vector GetSubvector(int startIndex, int endIndex, int stride, Intent intent)
		{
			if (startIndex < 0 || startIndex > length)
				ThrowException.ArgumentOutOfRange("startIndex");
			if (endIndex > length || endIndex < 0)
				ThrowException.ArgumentOutOfRange("endIndex");
			// startIndexIndex becomes the first slot at or after startIndex; endIndexIndex,
			// incremented when endIndex is stored, becomes an exclusive bound, so slots
			// [startIndexIndex, endIndexIndex) cover the range.
			int startIndexIndex;
			TryFindIndex(startIndex, out startIndexIndex);
			int endIndexIndex;
			bool endFound = TryFindIndex(endIndex, out endIndexIndex);
			if (endFound)
				endIndexIndex += 1;
			switch (intent)
			{
				case Intent.ReadOnly:
				case Intent.Writable:
					if (stride == 1)
					{
						// The view gets this vector's values array, with indexes shifted to start
						// at 0 and backIndex giving the storage slot of each entry.
						int[] resultIndexes = new int[endIndexIndex - startIndexIndex];
						int[] backIndex = new int[endIndexIndex - startIndexIndex];
						for (int i = 0; i < endIndexIndex - startIndexIndex; i++)
						{
							resultIndexes[i] = indexes[startIndexIndex + i] - startIndex;
							backIndex[i] = startIndexIndex + i;
						}
						return new SparseVectorView(1 + Math.Abs(endIndex - startIndex), 
							values, resultIndexes, backIndex);
					}
					else // stride != 1
					{
						// With a stride, entries are kept only when their index falls on
						// startIndex + k·stride; a first pass counts them so the arrays can be
						// sized exactly. Example: startIndex 1, stride 3 and indexes [2,4,7] keep
						// 4 and 7 at new positions 1 and 2.
						if (startIndexIndex == endIndexIndex)
							return new SparseGeneralVector(1 + Math.Abs(endIndex - startIndex) / stride);

						// Count the number of elements in the subvector
						int count = 0;
						int ii = startIndex;
						for (int i = startIndexIndex; i < endIndexIndex; i++)
						{
							int index = indexes[i];
							while (ii < index)
								ii += stride;
							if (ii == index)
								count += 1;
						}
						
						double[] resultValues = new double[count];
						int[] backIndex = new int[count];

						count = 0;
						ii = startIndex;
						for (int i = startIndexIndex; i < endIndexIndex; i++)
						{
							int index = indexes[i];
							while (ii < index)
								ii += stride;
							if (ii == index)
							{
								resultValues[count] = values[i];
								backIndex[count] = (index - startIndex) / stride;
								count += 1;
							}
						}
						// Builds an independent SparseGeneralVector from the copied values, with
						// backIndex holding the new positions.
						return new SparseGeneralVector(1 + Math.Abs(endIndex - startIndex) / stride,
							resultValues, backIndex);
					}
				// Copy intent takes the same selections as above but always into new arrays.
				case Intent.Copy:
					if (stride == 1)
					{
						double[] resultValues = new double[endIndexIndex - startIndexIndex];
						int[] resultIndexes = new int[endIndexIndex - startIndexIndex];
						Array.Copy(values, startIndexIndex, resultValues, 0, 
							endIndexIndex - startIndexIndex);
						for (int i = 0; i < resultIndexes.Length; i++)
							resultIndexes[i] = indexes[startIndexIndex + i] - startIndex;
						return new SparseGeneralVector(1 + Math.Abs(endIndex - startIndex),
							resultValues, resultIndexes);
					}
					else // stride != 1
					{
						if (startIndexIndex == endIndexIndex)
							return new SparseGeneralVector(1 + Math.Abs(endIndex - startIndex) / stride);

						// Count the number of elements in the subvector
						int count = 0;
						int ii = startIndex;
						for (int i = startIndexIndex; i < endIndexIndex; i++)
						{
							int index = indexes[i];
							while (ii < index)
								ii += stride;
							if (ii == index)
								count += 1;
						}

						double[] resultValues = new double[count];
						int[] resultIndexes = new int[count];
						count = 0;
						ii = startIndex;
						for (int i = startIndexIndex; i < endIndexIndex; i++)
						{
							int index = indexes[i];
							while (ii < index)
								ii += stride;
							if (ii == index)
							{
								resultValues[count] = values[i];
								resultIndexes[count] = (index - startIndex) / stride;
								count += 1;
							}
						}

						return new SparseGeneralVector(1 + Math.Abs(endIndex - startIndex) / stride, 
							resultValues, resultIndexes);
					}
				default:
					ThrowException.ArgumentOutOfRange("intent");
					return null;
			}
		}
		
		/// <summary>
		/// Every CloningMethod yields the same copy, trimmed to elementCount slots.
		/// </summary>
		public override Vector Clone(CloningMethod method)
		{
			double[] newValues = new double[elementCount];
			Array.Copy(values, newValues, elementCount);
			int[] newIndexes = new int[elementCount];
			Array.Copy(indexes, newIndexes, elementCount);
			return new SparseGeneralVector(length, newValues, newIndexes);
		}
		
		/// <summary>
		/// Replaces both arrays with private copies trimmed to elementCount slots, so later edits
		/// leave the previous arrays untouched.
		/// </summary>
		public override void CloneData()
		{
			double[] newValues = new double[elementCount];
			Array.Copy(values, newValues, elementCount);
			values = newValues;
			int[] newIndexes = new int[elementCount];
			Array.Copy(indexes, newIndexes, elementCount);
			this.indexes = newIndexes;
		}

		/// <summary>
		/// Switches to dense storage: every index is stored in order, and unstored positions become
		/// explicit zeros.
		/// </summary>
		private void Unpack()
		{
			double[] newValues = new double[length];
			int[] newIndexes = new int[length];
			for (int i = 0; i < length; i++)
				newIndexes[i] = i;
			for (int i = 0; i < elementCount; i++)
				newValues[indexes[i]] = values[i];
			values = newValues;
			indexes = newIndexes;
			elementCount = length;
		}

		/// <summary>
		/// Remaps each stored index through newIndexes and sets a new length; newIndexes must have
		/// an entry for every stored index.
		/// </summary>
		internal void ReIndex(int[] newIndexes, int newLength)
		{
			length = newLength;
			for (int i = 0; i < NonzeroCount; i++)
				indexes[i] = newIndexes[indexes[i]];
		}

		/// <summary>
		/// Gives the debugger the length, the stored count and the stored index/value pairs in
		/// place of the raw arrays.
		/// </summary>
		class SparseGeneralVectorProxy
		{
			SparseGeneralVector vector;
			public SparseGeneralVectorProxy(SparseGeneralVector vector)
			{
				this.vector = vector;
			}
			public int Lenght { get { return vector.Length; } }
			public int NonzeroCount { get { return vector.NonzeroCount; } }
			public List<IndexValuePair> NonzeroComponents { get { return new List<IndexValuePair>(vector.NonzeroComponents); } }
		}
	}
}
