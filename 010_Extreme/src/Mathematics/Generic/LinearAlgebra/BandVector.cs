using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Security;

using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic.LinearAlgebra
{
/// <summary>
/// Represents a sparse vector with non-zero components concentrated along the diagonal.
/// </summary>
/// <remarks>
/// Only non-zero components of the vector are stored. Most operations are optimized to
/// exploit such sparsity patterns for faster computations.
/// </remarks>
[Serializable]
public sealed class BandVector<T> : Vector<T>
	, ICloneable, ISerializable
{
	/// <summary>
	/// Holds only the band from startIndex up to endIndex; element k of the slice is vector
	/// component startIndex + k, reached through Offset and Stride.
	/// </summary>
	ArraySlice<T> storage;

	/// <summary>
	/// startIndex is inclusive and endIndex is exclusive. The public EndIndex property adds back
	/// the one that the constructors add, so a band 2..5 is stored as startIndex 2, endIndex 6,
	/// with four values.
	/// </summary>
	internal int startIndex;
	internal int endIndex;

	// Construction for internal use.
	internal BandVector(int length, int startIndex, int endIndex,
		T[] components, int offset, int stride, bool reuseComponentArray)
		: base(length)
	{
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException("length");
		}

		if (startIndex < 0 || startIndex >= length)
		{
			throw new ArgumentOutOfRangeException("startIndex");
		}
		if (endIndex < 0 || endIndex >= length)
		{
			throw new ArgumentOutOfRangeException("endIndex");
		}
		if (endIndex < startIndex)
		{
			throw new ArgumentOutOfRangeException("endIndex");
		}

		// From here on endIndex is one past the last stored component. Every loop in the class
		// runs n < endIndex and counts endIndex - startIndex values.
		++endIndex;
		this.storage = new ArraySlice<T>(components, offset, stride);
		this.startIndex = startIndex;
		this.endIndex = endIndex;

		// Checks that the last stored element, offset + stride * (count - 1), still falls inside
		// the array. With offset 1, stride 2 and 4 values, index 7 must be below
		// components.Length.
		if ((stride > 0) && ((offset + (stride * (endIndex - startIndex - 1))) >= components.Length))
		{
			throw new ArgumentOutOfRangeException("length");
		}
		// With a negative stride the slice runs backwards, so the last element must not fall below
		// index zero.
		if ((stride < 0) && (offset + (stride * (endIndex - startIndex - 1)) < 0))
		{
			throw new ArgumentOutOfRangeException("length");
		}

		// Without reuse the constructor copies the values into a new array with stride 1, so later
		// writes do not reach the caller's array.
		if (!reuseComponentArray)
		{
			this.CloneData();
		}
	}

	// Deserialization constructor.
	BandVector(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
		this.startIndex = info.GetInt32("startIndex");
		this.endIndex = info.GetInt32("endIndex");
		// The serialized values are always contiguous (see GetObjectData), so offset 0 and unit
		// stride rebuild the slice.
		this.storage = new ArraySlice<T>((T[])info.GetValue("values", typeof(T[])), 0);
	}

	/// <summary>
	/// Initializes a new instance of the <b>BandVector</b> class.
	/// </summary>
	/// <param name="length">The number of elements in the vector.</param>
	/// <param name="startIndex">The index of the first non-zero component of the vector.</param>
	/// <param name="endIndex">The index of the last non-zero component of the vector.</param>
	public BandVector(int length, int startIndex, int endIndex)
		: base(length)
	{
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException("length");
		}

		if (startIndex < 0 || startIndex >= length)
		{
			throw new ArgumentOutOfRangeException("startIndex");
		}
		if (endIndex < 0 || endIndex >= length)
		{
			throw new ArgumentOutOfRangeException("endIndex");
		}

		this.startIndex = startIndex;
		// Stored exclusive. A band 0..length-1 therefore gets endIndex == length and a storage of
		// length elements.
		this.endIndex = 1 + endIndex;

		this.storage = new ArraySlice<T>(this.endIndex - startIndex);
	}

	/// <summary>
	/// Initializes a new instance of the <b>BandVector</b> class.
	/// </summary>
	/// <param name="length">The number of elements in the vector.</param>
	/// <param name="startIndex">The index of the first non-zero component of the vector.</param>
	/// <param name="endIndex">The index of the last non-zero component of the vector.</param>
	/// <param name="components">Array of values to initialize the components of the
	/// vector. The first non-zero element is taken from the first element in the
	/// array, the second non-zero element from the second etc.</param>
	public BandVector(int length, int startIndex, int endIndex, T[] components)
		: this(length, startIndex, endIndex, components, 0, 1, false)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <b>BandVector</b> class.
	/// </summary>
	/// <param name="length">The number of elements in the vector.</param>
	/// <param name="startIndex">The index of the first non-zero component of the vector.</param>
	/// <param name="endIndex">The index of the last non-zero component of the vector.</param>
	/// <param name="components">Array of values to initialize the components of the
	/// vector. The first non-zero element is taken from the first element in the
	/// array, the second non-zero element from the second etc.</param>
	/// <param name="reuseComponentArray">Whether or not the array passed as components
	/// should be used directly for the new object (<see langword="true"/>), or whether
	/// the values should be cloned (<see langword="false"/>).</param>
	public BandVector(int length, int startIndex, int endIndex, T[] components,
		bool reuseComponentArray)
		: this(length, startIndex, endIndex, components, 0, 1, reuseComponentArray)
	{
	}

	// ************************
	// *** Internal methods ***
	// ************************

	internal ArraySlice<T> Storage
	{
		get
		{
			return storage;
		}
	}

	// ******************************
	// *** Simple vector methods ***
	// ******************************	

	/// <summary>
	/// Returns the sum of the components of the vector.
	/// </summary>
	/// <returns>The sum of the components.</returns>
	public override T Sum()
	{
		// Compute the sum.
		T sum = Operations<T>.Zero;

		int index = storage.Offset;
		// Only stored components are added. The zeroes outside the band add nothing.
		for (int n = startIndex; n < endIndex; ++n)
		{
			sum = Operations<T>.Add(sum, storage.Values[index]);
			index += storage.Stride;
		}

		return sum;
	}

	/// <summary>
	/// Returns the vector as an array of real values.
	/// </summary>
	/// <returns>An array representation of the vector.</returns>
	public override T[] ToArray()
	{
		// Convert the vector to an array.
		T[] array = CL.O<T>(this.Length);

		if (storage.Stride == 1)
		{
			// Copy the whole range from the component array.
			Array.Copy(storage.Values, storage.Offset, array, startIndex, endIndex - startIndex);
		}
		else
		{
			int index = storage.Offset;
			for (int i = startIndex; i < endIndex; ++i)
			{
				array[i] = storage.Values[index];
				index += storage.Stride;
			}
		}

		return array;
	}

	/// <summary>
	/// Determines whether an element in the vector can be modified.
	/// </summary>
	/// <param name="index">The index of the element in question.</param>
	public override bool IsElementWritable(int index)
	{
		return (index >= startIndex) && (index < endIndex);
	}

	/// <summary>
	/// Gets the index of the first element of the vector that can be modified.
	/// </summary>
	public int StartIndex
	{
		get
		{
			return this.startIndex;
		}
	}

	/// <summary>
	/// Gets the index of the last element of the vector that can be modified.
	/// </summary>
	public int EndIndex
	{
		get
		{
			return this.endIndex - 1;
		}
	}

	/// <summary>
	/// Ensures that a range of the storage of this vector can be modified or changed to
	/// zero. The actual range that can be modified safely may be greater.
	/// </summary>
	/// <param name="startIndex">The index where the first element to be modified is.</param>
	/// <param name="endIndex">The index where the last element to be modified is.</param>
	/// <returns><b>true</b> if the specified range can be modified; otherwise
	/// <b>false</b>.</returns>
	public override bool TryEnsureWritable(int startIndex, int endIndex)
	{
		if (!YL.V(Attributes))
		{
			// We cannot modify the storage of this instance, the consumer needs
			// to get a special writable instance.
			return false;
		}

		// this.endIndex is exclusive, so an inclusive endIndex equal to it already lies outside
		// the band.
		if ((startIndex < this.startIndex) ||
			(endIndex >= this.endIndex))
		{
			// If the storage may not grow, a range outside the band can't be made writable.
			if (YL.AB(Attributes))
			{
				// We cannot modify the range.
				return false;
			}
			else
			{
				// Expand the storage to include the specified range.
				this.ExpandStorage(Math.Min(startIndex, this.startIndex),
					Math.Max(endIndex + 1, this.endIndex));
			}
		}

		// This runs after any expansion. ExpandStorage already builds a new array, but this check
		// still covers storage that was only borrowed.
		if (!Attributes.OwnsStorage)
		{
			// We need to clone our own storage.
			this.CloneData();
		}

		// Everything worked OK.
		return true;
	}

	/// <summary>
	/// Ensures that an element of the storage of this vector can be modified or changed to
	/// zero. The actual element that can be modified safely may be another one if the
	/// vector has a dense storage, such as a packed band in a certain direction.
	/// </summary>
	/// <param name="index">The index of the element to be modified.</param>
	/// <returns><b>true</b> if the specified element can be modified; otherwise
	/// <b>false</b>.</returns>
	public override bool TryEnsureWritable(int index)
	{
		if (!YL.V(Attributes))
		{
			// We cannot modify the storage of this instance, the consumer needs
			// to get a special writable instance.
			return false;
		}

		// index >= endIndex is outside the band because endIndex is exclusive.
		if ((index < startIndex) ||
			(index >= endIndex))
		{
			if (YL.AB(Attributes))
			{
				// We cannot modify the range.
				return false;
			}
			else
			{
				// Expand the storage to include the specified range.
				this.ExpandStorage(Math.Min(index, startIndex),
					Math.Max(index + 1, endIndex));
			}
		}

		if (!Attributes.OwnsStorage)
		{
			// We need to clone our own storage.
			this.CloneData();
		}

		// Everything worked OK.
		return true;
	}

	/// <summary>
	/// Returns the value of the vector at the specified <paramref name="index"/>.
	/// </summary>
	/// <param name="index">The index of the component to return.</param>
	/// <returns>The value of the component at the specified position.</returns>
	public override T GetValue(int index)
	{
		// This check is contained in the range test that follows.
		if (index > endIndex)
		{
			return Operations<T>.Zero;
		}

		if (index < startIndex || index >= endIndex)
		{
			return Operations<T>.Zero;
		}

		// The indexer of the slice works relative to the band, so component startIndex maps to
		// slice element 0.
		return storage[index - startIndex];
	}

	/// <summary>
	/// Sets the value of the vector at the specified <paramref name="index"/>.
	/// </summary>
	/// <param name="value">The value to set the component to.</param>
	/// <param name="index">The index of the component to set.</param>
	public override void SetValue(T value, int index)
	{
		// Writing zero outside the band leaves the vector unchanged, so it is accepted. Any other
		// value can't be stored and throws.
		if (index < startIndex)
		{
			if (Operations<T>.IsZero(value))
			{
				return;
			}
			throw new ComponentReadOnlyException();
		}

		if (index >= endIndex)
		{
			if (Operations<T>.IsZero(value))
			{
				return;
			}
			throw new ComponentReadOnlyException();
		}

		// The position is computed by hand, as the slice indexer does: offset plus stride times
		// the position within the band.
		storage.Values[storage.Offset + storage.Stride * (index - startIndex)] = value;
	}

	/// <summary>
	/// Ensures that the vector doesn't share data with another vector.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Call this method prior to writing to the vector if it may share data with another vector.
	/// Otherwise the new data may unexpectedly affect all vectors that share the same storage.
	/// </para></remarks>
	public override void CloneData()
	{
		// Copy all elements of the vector to a new, continuously stored array.
		T[] components = new T[endIndex - startIndex];

		// Walks the old slice by its stride, so the new array is always contiguous, and the vector
		// stops sharing the array it was built from.
		int index = storage.Offset;
		for (int i = 0; i < components.Length; ++i)
		{
			components[i] = storage.Values[index];
			index += storage.Stride;
		}

		this.storage = new ArraySlice<T>(components);
	}

	/// <summary>
	/// Extends the range of storage of the vector.
	/// </summary>
	void ExpandStorage(int startIndex, int endIndex)
	{
		// The new array covers the union of the old and the requested range. The old values are
		// placed at their shifted position, and the new cells stay zero.
		T[] components = new T[endIndex - startIndex];

		int index = storage.Offset;
		// Distance from the new start to the old start. Going from 5..8 to 2..8 puts old element 0
		// at position 3.
		int offset = this.startIndex - startIndex;
		for (int i = 0; i < this.endIndex - this.startIndex; ++i)
		{
			components[offset + i] = storage.Values[index];
			index += storage.Stride;
		}

		this.storage = new ArraySlice<T>(components);
		this.startIndex = startIndex;
		// Callers pass an exclusive endIndex here.
		this.endIndex = endIndex;
	}

	/// <summary>
	/// Returns a dense copy of the vector
	/// </summary>
	/// <returns>
	/// A <see cref="DenseVector{T}"/> instance containing the same elements as
	/// this vector.
	/// </returns>
	public override DenseVector<T> ToDenseVector()
	{
		DenseVector<T> result = Vector<T>.Create(this.Length);

		var index = storage.Offset;
		for (int i = startIndex; i < endIndex; ++i)
		{
			// The dense result is freshly created, so the positions outside the band are already
			// zero.
			result.Storage.Values[i] = storage.Values[index];
			index += storage.Stride;
		}

		return result;
	}

	/// <summary>
	/// Overwrites a part of the vector with the components of this instance.
	/// </summary>
	/// <param name="vector">The target vector.</param>
	/// <param name="index">The value to add to the indices of this instance. By default, 0.</param>
	/// <returns>The target vector.</returns>
	/// <exception cref="System.ArgumentNullException"><paramref name="vector"/> is a <b>null</b>
	/// reference (<b>Nothing</b> in Visual Basic).</exception>
	public override Vector<T> CopyTo(Vector<T> vector, int index)
	{
		if (Object.ReferenceEquals(vector, null))
		{
			throw new ArgumentNullException("vector");
		}
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException("index");
		}
		if (index + this.Length > vector.Length)
		{
			throw Vector<T>.WH("vector");
		}

		// Special handling for dense vectors which should not be converted
		// to band vectors.
		DenseVector<T> denseVector = vector as DenseVector<T>;
		if (!Object.ReferenceEquals(denseVector, null))
		{
			return CopyToDense(denseVector, index);
		}

		// Special handling for band vectors.
		BandVector<T> bandVector = vector as BandVector<T>;
		if (!Object.ReferenceEquals(bandVector, null))
		{
			return CopyToBand(bandVector, index);
		}

		return base.CopyTo(vector, index);
	}

	/// <summary>
	/// Writes the whole length of this vector into the target, from position index onward: zeroes
	/// before the band, the band values, then zeroes after it.
	/// </summary>
	Vector<T> CopyToDense(DenseVector<T> vector, int index)
	{
		// Make sure we're not copying to the beginning of the vector
		ArraySlice<T> slice = vector.Storage.From(index);

		// Set the first elements to zero up to the first non-zero element.
		CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(startIndex, Operations<T>.Zero, slice);

		// Copy the non-zero elements in the band.
		CoreImplementations<T>.LinearAlgebra.Copy(endIndex - startIndex, this.Storage, slice.From(startIndex));

		// Copy the last elements, filling in zeroes.
		CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(this.Length - endIndex, Operations<T>.Zero, slice.From(endIndex));

		return vector;
	}

	Vector<T> CopyToBand(BandVector<T> vector, int index)
	{
		// The target can take values only inside its own band. The source band, shifted by index,
		// must lie within it, or the copy throws.
		if (this.startIndex < vector.startIndex - index)
		{
			throw new ComponentReadOnlyException();
		}

		if (this.endIndex > vector.endIndex - index)
		{
			throw new ComponentReadOnlyException();
		}

		// Fill in zeroes if necessary.
		int startOffset = Math.Max(0, this.startIndex + index - vector.StartIndex);
		int skipped = Math.Max(0, index - vector.StartIndex);
		if (startOffset > skipped)
		{
			MO.O<T>(startOffset - skipped, Operations<T>.Zero, vector.storage.From(skipped));
		}

		// Copy the elements.
		CoreImplementations<T>.LinearAlgebra.Copy(endIndex - startIndex, this.storage, vector.storage.From(startOffset));

		// Number of target cells after the shifted source band (both ends exclusive), up to the end
		// of the copied range. These cells are also cleared.
		int endOffset = Math.Max(0, Math.Min(vector.endIndex, index + this.Length) - (index + endIndex));
		if (endOffset > 0)
		{
			MO.O<T>(endOffset, Operations<T>.Zero,
				vector.storage.From(startOffset + endIndex - startIndex));
		}

		return vector;
	}

	/// <summary>
	/// Overwrites the vector with the components of this instance.
	/// </summary>
	/// <param name="array">The target vector.</param>
	/// <param name="index">The value to add to the indices of this instance. By default, 0.</param>
	/// <returns>The target vector.</returns>
	/// <exception cref="System.ArgumentException"><paramref name="array"/> is not large enough
	/// to accommodate the entire vector.</exception>
	/// <exception cref="System.ArgumentNullException"><paramref name="array"/> is a <b>null</b>
	/// reference (<b>Nothing</b> in Visual Basic).</exception>
	public override void CopyTo(T[] array, int index)
	{
		if (Object.ReferenceEquals(array, null))
		{
			throw new ArgumentNullException("array");
		}
		// The array must hold Length elements starting at index, because leading and trailing
		// zeroes are written too.
		if (index + this.Length > array.Length)
		{
			throw Vector<T>.WH("array");
		}

		// Set leading zeroes.
		for (int i = 0; i < startIndex; ++i)
		{
			array[index + i] = Operations<T>.Zero;
		}

		// Copy non-zero elements.
		CoreImplementations<T>.LinearAlgebra.Copy(endIndex - startIndex, this.storage, new ArraySlice<T>(array, index + startIndex));

		// Set trailing zeroes.
		for (int i = endIndex; i < this.Length; ++i)
		{
			array[index + i] = Operations<T>.Zero;
		}
	}

	#region Unary vector operations
	/// <summary>
	/// Sets each component of the vector to the specified value.
	/// </summary>
	/// <param name="value">A scalar value.</param>
	public override Vector<T> SetValue(T value)
	{
		// Only the band is assigned. Components outside the band stay zero whatever the value is.
		if (storage.Stride == 1)
		{
			int index = storage.Offset;
			while (index < storage.Offset + endIndex - startIndex)
			{
				storage.Values[index] = value;
				++index;
			}
		}
		else
		{
			int index = storage.Offset;
			for (int i = 0; i < (endIndex - startIndex); ++i)
			{
				storage.Values[index] = value;
				index += storage.Stride;
			}
		}
		return this;
	}

	public override Vector<T> AddScaledInPlace(T factor, Vector<T> vector)
	{
		if (Object.ReferenceEquals(vector, null))
		{
			throw new ArgumentNullException("vector");
		}
		if (this.Length != vector.Length)
		{
			SAB.Z("vector");
		}

		// Make sure we can write to this vector, and that we don't
		// write outside the bounds.
		BandVector<T> band = vector as BandVector<T>;
		if (!Object.ReferenceEquals(band, null))
		{
			// Add the components of the vector, without changing
			// the bands.
			if ((this.startIndex > band.startIndex) || (this.endIndex < band.endIndex))
			{
				throw new ComponentReadOnlyException();
			}
			else
			{
				// A zero factor adds nothing, so the call is skipped.
				if (!Operations<T>.IsZero(factor))
				{
					CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace
					(
						band.endIndex - band.startIndex,
						factor,
						band.Storage,
						this.storage.From(band.startIndex - this.startIndex)
					);
				}
				return this;
			}
		}

		return base.AddScaledInPlace(factor, vector);
	}

	public override Vector<T> MultiplyInPlace(T factor)
	{
		// This takes advantage of the zeroes, and modifies less components.
		if (Operations<T>.IsOne(factor))
		{
			return this;
		}
		if (this.Length > 0)
		{
			// Only stored values are scaled. The zeroes outside the band stay zero for any factor.
			CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(endIndex - startIndex, factor, this.storage);
		}
		return this;
	}

	/// <summary>
	/// Multiplies the vector with another vector.
	/// </summary>
	/// <param name="vector">The vector to multiply with.</param>
	/// <returns>The product <paramref name="vector"/>.<b>this</b>.</returns>
	public override Vector<T> ElementwiseMultiplyInPlace(Vector<T> vector)
	{
		if (Object.ReferenceEquals(vector, null))
		{
			throw new ArgumentNullException("vector");
		}
		if (this.Length != vector.Length)
		{
			SAB.Z("vector");
		}

		// Positions outside the band stay zero whatever the other vector holds, so only the band
		// is visited.
		for (int i = startIndex; i < endIndex; ++i)
		{
			this.SetValue(Operations<T>.Multiply(this.GetValue(i), vector.GetValue(i)), i);
		}

		return this;
	}

	/// <summary>
	/// Elementwise divides the vector with another vector.
	/// </summary>
	/// <param name="vector">The vector to divide by.</param>
	/// <returns>The vector divided by <paramref name="vector"/>.</returns>
	public override Vector<T> ElementwiseDivideInPlace(Vector<T> vector)
	{
		if (Object.ReferenceEquals(vector, null))
		{
			throw new ArgumentNullException("vector");
		}
		if (this.Length != vector.Length)
		{
			SAB.Z("vector");
		}

		// As with multiplication, only the band is visited. Zeroes outside it are not divided,
		// even where the divisor is zero.
		for (int i = startIndex; i < endIndex; ++i)
		{
			this.SetValue(Operations<T>.Divide(this.GetValue(i), vector.GetValue(i)), i);
		}

		return this;
	}

	/// <summary>
	/// Returns the dot product of this instance with another vector.
	/// </summary>
	/// <returns>The dot product sum(this[i] * other[i]) for all elements of the vectors.</returns>
	public override T DotProduct(Vector<T> vector)
	{
		if (Object.ReferenceEquals(vector, null))
		{
			throw new ArgumentNullException("vector");
		}
		if (this.Length != vector.Length)
		{
			SAB.Z("vector");
		}

		// Optimize if the vector is a band vector.
		BandVector<T> vector2 = vector as BandVector<T>;
		if (!Object.ReferenceEquals(vector2, null))
		{
			// Find where the bands intersect.
			int start = Math.Max(startIndex, vector2.startIndex);
			int end = Math.Min(endIndex, vector2.endIndex);

			// Bands that do not overlap give a zero dot product.
			if (start >= end)
			{
				return Operations<T>.Zero;
			}

			return CoreImplementations<T>.LinearAlgebra.DotProduct
			(
				end - start,
				vector2.Storage.From(start - vector2.startIndex),
				this.storage.From(start - startIndex)
			);
		}

		T result = Operations<T>.Zero;
		int index = storage.Offset;
		for (int n = startIndex; n < endIndex; ++n)
		{
			result = Operations<T>.Add(result, Operations<T>.Multiply(storage.Values[index], vector[n]));
			index += storage.Stride;
		}
		return result;
	}

	/// <summary>
	/// Returns the norm of the vector with the specified order.
	/// </summary>
	/// <param name="order">Order of the norm</param>
	/// <returns>The norm of the vector.</returns>
	protected override T NormInternal(int order)
	{
		// Compute sum of data
		T sum = Operations<T>.Zero;
		int index = storage.Offset;

		switch (order)
		{
			case 1:
				// Sum of absolute values
				for (int i = 0; i < endIndex - startIndex; ++i)
				{
					sum = Operations<T>.Add(sum, Operations<T>.Abs(storage.Values[index]));
					index += storage.Stride;
				}
				return sum;

			case 2:
				// Stable Two Norm
				return CoreImplementations<T>.LinearAlgebra.TwoNorm(endIndex - startIndex, storage);

			default:
				// Otherwise use a much slower approach
				T tOrder = Operations<T>.FromInt32(order);
				for (int i = 0; i < endIndex - startIndex; ++i)
				{
					sum = Operations<T>.Add(sum, Operations<T>.Pow(Operations<T>.Abs(storage.Values[index]), order));
					index += storage.Stride;
				}
				// Takes the order-th root of the sum of |x|^order.
				return Operations<T>.Pow(sum, Operations<T>.Reciprocal(tOrder));
		}
	}

	protected override T NormInternal(T order)
	{
		// Compute sum of data
		T sum = Operations<T>.Zero;
		int index = storage.Offset;

		// Otherwise use a much slower approach
		for (int i = 0; i < endIndex - startIndex; ++i)
		{
			sum = Operations<T>.Add(sum, Operations<T>.Pow(Operations<T>.Abs(storage.Values[index]), order));
			index += storage.Stride;
		}
		return Operations<T>.Pow(sum, Operations<T>.Reciprocal(order));
	}

	/// <summary>
	/// Returns the index of the maximum element.
	/// </summary>
	/// <returns>Index of the maximum element.</returns>
	public override int MaxIndex()
	{
		// An empty band stores no values, so 0 is returned without searching.
		if (endIndex == startIndex)
		{
			return 0;
		}

		int maxIndex = 0;
		T max;

		int index = storage.Offset;
		int first;
		// A leading zero exists outside the band, so the search starts from zero at index 0. A
		// stored value must exceed zero to replace it.
		if (startIndex > 0)
		{
			max = Operations<T>.Zero;
			first = 0;
		}
		else
		{
			max = storage.Values[storage.Offset];
			first = 1;
			index += storage.Stride;
		}

		for (int i = first; i < endIndex - startIndex; ++i)
		{
			if (Operations<T>.GreaterThan(storage.Values[index], max))
			{
				max = storage.Values[index];
				maxIndex = startIndex + i;
			}
			index += storage.Stride;
		}

		// When every stored value is negative, the largest component is a zero after the band.
		// endIndex is the first such position.
		if (Operations<T>.Sign(max) < 0 && endIndex < Length)
		{
			return endIndex;
		}
		return maxIndex;
	}

	/// <summary>
	/// Returns the index of the element with the maximum absolute value.
	/// </summary>
	/// <returns>Index of the element with the maximum absolute value.</returns>
	public override int AbsoluteMaxIndex()
	{
		if (endIndex == startIndex)
		{
			return 0;
		}

		int index = CoreImplementations<T>.LinearAlgebra.AbsoluteMaxIndex(endIndex - startIndex, storage);
		return index + startIndex;
	}

	/// <summary>
	/// Returns the index of the minimum element.
	/// </summary>
	/// <returns>Index of the minimum element.</returns>
	public override int MinIndex()
	{
		if (endIndex == startIndex)
		{
			return 0;
		}


		int minIndex = 0;
		T min;

		int index = storage.Offset;
		int first;
		// A leading zero exists outside the band, so the search starts from zero at index 0.
		if (startIndex > 0)
		{
			min = Operations<T>.Zero;
			first = 0;
		}
		else
		{
			min = storage.Values[storage.Offset];
			first = 1;
			index += storage.Stride;
		}

		for (int i = first; i < endIndex - startIndex; ++i)
		{
			if (Operations<T>.LessThan(storage.Values[index], min))
			{
				min = storage.Values[index];
				minIndex = startIndex + i;
			}
			index += storage.Stride;
		}

		// When every stored value is positive, a trailing zero is the minimum, at position
		// endIndex.
		if (Operations<T>.Sign(min) > 0 && endIndex < Length)
		{
			return endIndex;
		}
		return minIndex;
	}

	/// <summary>
	/// Returns the index of the element with the minimum absolute value.
	/// </summary>
	/// <returns>Index of the element with the minimum absolute value.</returns>
	public override int AbsoluteMinIndex()
	{
		if (endIndex == startIndex)
		{
			return 0;
		}

		int minIndex = 0;
		T min;

		int index = storage.Offset;
		// A leading zero outside the band has the smallest possible absolute value, so index 0
		// wins.
		if (startIndex > 0)
		{
			return (0);
		}

		min = Operations<T>.Abs(storage.Values[storage.Offset]);
		index += storage.Stride;
		for (int i = 1; i < endIndex - startIndex; ++i)
		{
			if (Operations<T>.LessThan(Operations<T>.Abs(storage.Values[index]), min))
			{
				min = Operations<T>.Abs(storage.Values[index]);
				minIndex = startIndex + i;
			}
			index += storage.Stride;
		}

		// A trailing zero beats any non-zero absolute value.
		if (Operations<T>.Sign(min) > 0)
		{
			if (endIndex < Length)
			{
				return endIndex;
			}
		}
		return minIndex;
	}

	/// <summary>
	/// Returns a subvector of this instance.
	/// </summary>
	/// <param name="startIndex">Startindex.</param>
	/// <param name="endIndex">End index.</param>
	/// <param name="stride">Stride.</param>
	/// <param name="intent">Whether the returned subvector is a copy, writable or read-only.</param>
	/// <returns>A <b>Vector</b> instance.</returns>
	public override Vector<T> GetSubvector(int startIndex, int endIndex, int stride,
		Intent intent)
	{
		// check the boundaries
		if (startIndex < 0 || startIndex > this.Length)
		{
			throw new ArgumentOutOfRangeException("startIndex");
		}
		if (endIndex > this.Length || endIndex < 0)
		{
			throw new ArgumentOutOfRangeException("endIndex");
		}

		// Here endIndex is inclusive, so 3..5 gives length 3.
		int length = 1 + (endIndex - startIndex);

		Vector<T> result;
		if (stride == 1)
		{
			// The requested range begins before the band. The result keeps the leading zeroes and
			// shares this storage, because of reuse.
			if (startIndex < this.startIndex)
			{
				if (startIndex + length <= this.startIndex)
				{
					result = new ConstantVector<T>(length, Operations<T>.Zero);
				}
				else
				{
					result = new BandVector<T>(length, this.startIndex - startIndex,
						Math.Min(length, this.endIndex - startIndex) - 1,
						this.storage.Values, this.storage.Offset, this.storage.Stride, true);
				}
			}
			else
			{
				// The requested range begins inside the band. When the range ends before the band
				// does, the result is a dense view of the same array.
				if (startIndex < this.endIndex)
				{
					int offset = this.storage.Offset + ((startIndex - this.startIndex) * this.storage.Stride);

					if (startIndex + length < this.endIndex)
					{
						result = Vector<T>.Create(length, this.storage.Values, offset, this.storage.Stride);
					}
					else
					{
						result = new BandVector<T>(length, 0, this.endIndex - startIndex - 1,
							this.storage.Values, offset, this.storage.Stride, true);
					}
				}
				else
				{
					result = new ConstantVector<T>(length, Operations<T>.Zero);
				}
			}
		}
		else
		{
			result = base.GetSubvector(startIndex, endIndex, stride, intent);
		}

		switch (intent)
		{
			case Intent.Copy:
				result.CloneData();
				// After copying, the result is handled like the other intents.
				goto case Intent.ReadOnly; // Goto the read-only/writable cases

			case Intent.ReadOnly:
			case Intent.Writable:
				return result;

			default:
				throw new ArgumentOutOfRangeException("intent");
		}
	}

	/// <summary>
	/// Replaces each element in the vector with the result of applying the specified
	/// mapping function to the element.
	/// </summary>
	/// <param name="function">The function that maps each element to a new value.</param>
	/// <returns>The transformed <see cref="Vector{T}"/> instance.</returns>
	/// <exception cref="ArgumentNullException"><paramref name="function"/> is
	/// <b>null</b>.</exception>
	public override Vector<T> MapInPlace(Func<T, T> function)
	{
		if (ReferenceEquals(function, null)) throw new ArgumentNullException("function");

		// The stored zeroes outside the band can't be changed, so the function must map zero to
		// zero.
		if (this.startIndex > 0 || this.endIndex < this.Length) // We have zeroes
		{
			T zero = function(Operations<T>.Zero);
			if (!Operations<T>.IsZero(zero)) throw new ComponentReadOnlyException();
		}

		// The loop stops on an exact match with end, which also works with a negative stride.
		int end = this.storage.Offset + (this.storage.Stride * (this.endIndex - this.startIndex));
		for (int i = this.storage.Offset; i != end; i += this.storage.Stride)
		{
			this.storage.Values[i] = function(this.storage.Values[i]);
		}

		return this;
	}
	#endregion

	#region Static methods

	/// <summary>
	/// Exchanges the components of two vectors.
	/// </summary>
	/// <param name="left">The left-hand vector.</param>
	/// <param name="right">The right-hand vector.</param>
	public static void Swap(BandVector<T> left, BandVector<T> right)
	{
		if (Object.ReferenceEquals(left, null))
		{
			throw new ArgumentNullException("left");
		}
		if (Object.ReferenceEquals(right, null))
		{
			throw new ArgumentNullException("right");
		}

		// Make sure the dimensions are OK.
		if (right.Length != left.Length)
		{
			SAB.V("left", "right");
		}

		// Only the band storage is exchanged, so both bands must match exactly.
		if ((left.startIndex != right.startIndex) || (left.endIndex != right.endIndex))
		{
			throw new ComponentReadOnlyException();
		}

		CoreImplementations<T>.LinearAlgebra.Swap(left.endIndex - left.startIndex, left.storage, right.storage);
	}
	#endregion

	// ******************************************
	// *** Overriden methods from base classes	*
	// ******************************************
	#region Overriden methods from base classes
	public override bool Equals(object obj)
	{
		return base.Equals(obj);
	}

	/// <summary>
	/// Returns a hash code for the current instance.
	/// </summary>
	/// <returns>
	/// A hash code for the current instance, suitable for use in hashing algorithms and data
	/// structures like a hash table.
	/// </returns>
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}


	object ICloneable.Clone()
	{
		return this.Clone();
	}

	public override Vector<T> Clone(CloningMethod method)
	{
		BandVector<T> result;
		switch (method)
		{
			case CloningMethod.Exact:
				// The constructor takes an inclusive end index, hence the minus one.
				result = new BandVector<T>(Length, startIndex, endIndex - 1);
				CoreImplementations<T>.LinearAlgebra.Copy(endIndex - startIndex, this.storage, result.storage);
				return result;

			case CloningMethod.NonzeroElementsWritable:
				int start = startIndex;
				int end = endIndex;
				result = new BandVector<T>(Length, start, end - 1);
				CoreImplementations<T>.LinearAlgebra.Copy(endIndex - startIndex, this.storage, result.storage.From(startIndex - start));
				return result;

			case CloningMethod.AllElementsWritable:
				return ToDenseVector();

			default:
				throw new ArgumentOutOfRangeException("method");
		}
	}

	/// <summary>
	/// Returns an enumerator for the components of the vector.
	/// </summary>
	/// <returns>An enumerator over the components of the vector.</returns>
	public override IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < this.Length; ++i)
		{
			yield return this[i];
		}
	}

	/// <summary>
	/// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the
	/// target object.
	/// </summary>
	/// <param name="info"></param>
	/// <param name="context"></param>
	/// <exception cref="ArgumentNullException"><paramref name="info"/> is <b>null</b> (<b>Nothing
	/// </b> in Visual Basic).</exception>
	[SecurityCritical()]
	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		if (Object.ReferenceEquals(info, null))
		{
			throw new ArgumentNullException("info");
		}

		// Serialize the diagonal values.
		base.GetObjectData(info, context);
		info.AddValue("startIndex", startIndex);
		info.AddValue("endIndex", endIndex);
		// Written as a dense array from band start to end. The deserialization constructor reads
		// it back with unit stride.
		T[] components = CL.O<T>(endIndex - startIndex);
		for (int i = startIndex; i < endIndex; i++)
		{
			components[i - startIndex] = this[i];
		}
		info.AddValue("values", components, components.GetType());
	}
	#endregion
}
}
