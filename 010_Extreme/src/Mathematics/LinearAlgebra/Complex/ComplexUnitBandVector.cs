/*
 * Holds a complex vector with a contiguous run of stored values from startIndex up to, but not
 * including, endIndex. Every position outside that run reads as zero, except one implicit 1 that
 * `unit` can place just before the run (JCB.V) or just after it (JCB.Z). The stored values sit in
 * an ArraySlice with an offset and a stride, so an instance can be a view over another vector's
 * array or hold its own compacted copy after CloneData. Reads, formatting, enumeration, norms and
 * dot products all rebuild the full vector from the run plus the unit position. Writes are
 * accepted only inside the run; writing at the unit position or anywhere else throws
 * ComponentReadOnlyException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security;
using System.Text;
using Extreme.Collections;
namespace Extreme.Mathematics.LinearAlgebra.Complex
{
	[Serializable]
	internal sealed class ComplexUnitBandVector : ComplexVector, IEnumerable, IComplexStorage, ICloneable, ISerializable
	{
		/// <summary>
		/// Stored values only: storage[k] is the element at index startIndex + k, so the slice
		/// holds endIndex - startIndex entries.
		/// </summary>
		private ArraySlice<DoubleComplex> storage;
		/// <summary>
		/// First stored index. With JCB.V, the implicit 1 sits at startIndex - 1.
		/// </summary>
		internal int startIndex;
		/// <summary>
		/// Exclusive end of the stored run. With JCB.Z, the implicit 1 sits at this index.
		/// </summary>
		internal int endIndex;
		/// <summary>
		/// Chooses where the implicit 1 lies. Code paths test only JCB.V and JCB.Z, so any other
		/// value means the vector has no implicit 1.
		/// </summary>
		internal JCB unit;
		internal ArraySlice<DoubleComplex> Storage
		{
			get
			{
				return this.storage;
			}
			set
			{
				this.storage = value;
			}
		}
		internal ArraySlice<DoubleComplex> BlasStorage
		{
			get
			{
				return this.storage.AsBlasStorage(base.Length);
			}
		}
		public DoubleComplex[] StorageArray
		{
			get
			{
				return this.storage.Values;
			}
		}
		public int StorageOffset
		{
			get
			{
				return this.storage.Offset;
			}
		}
		public int StorageIncrement
		{
			get
			{
				return this.storage.Stride;
			}
		}
		/// <summary>
		/// startInd and endInd are the inclusive bounds of the band including the unit. The stored
		/// run is then narrowed so that it excludes the unit position. Example: startInd 2, endInd
		/// 5 with JCB.V gives startIndex 3 and endIndex 6 (the 1 at 2, values at 3..5); with JCB.Z
		/// it gives startIndex 2 and endIndex 5 (values at 2..4, the 1 at 5).
		/// </summary>
		internal ComplexUnitBandVector(int length, int startInd, int endInd, JCB unitPos, DoubleComplex[] values, int offset, int stride, bool noClone) : base(length)
		{
			this.storage = new ArraySlice<DoubleComplex>(values, offset, stride);
			this.startIndex = startInd;
			this.endIndex = endInd + 1;
			this.unit = unitPos;
			if (unitPos == JCB.V)
			{
				this.startIndex++;
			}
			else
			{
				if (unitPos == JCB.Z)
				{
					this.endIndex--;
				}
			}
			// Checks that the last stored entry, at offset + stride * (count - 1), falls inside
			// the array for either stride direction.
			if (stride > 0 && offset + stride * (this.endIndex - this.startIndex - 1) >= values.Length)
			{
				throw new ArgumentOutOfRangeException("length");
			}
			if (stride < 0 && offset + stride * (this.endIndex - this.startIndex - 1) < 0)
			{
				throw new ArgumentOutOfRangeException("length");
			}
			// With noClone set, the new vector shares the caller's array. Otherwise CloneData
			// copies the run into a private stride-1 array.
			if (!noClone)
			{
				this.CloneData();
			}
		}
		/// <summary>
		/// Restores the exclusive endIndex and the unit exactly as written by GetObjectData. The
		/// values were saved compacted, so the rebuilt slice uses stride 1 from offset 0.
		/// </summary>
		private ComplexUnitBandVector(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			this.startIndex = info.GetInt32("startIndex");
			this.endIndex = info.GetInt32("endIndex");
			this.unit = (JCB)info.GetInt32("unitPosition");
			DoubleComplex[] array = (DoubleComplex[])info.GetValue("values", typeof(DoubleComplex[]));
			this.storage = new ArraySlice<DoubleComplex>(array);
		}
		/// <summary>
		/// Validates the inclusive endIndex against the length before converting it to the
		/// exclusive form. `unit` is not assigned here and keeps the enum's default value.
		/// </summary>
		public ComplexUnitBandVector(int length, int startIndex, int endIndex) : base(length)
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
			this.endIndex = 1 + endIndex;
			// Allocates a fresh zeroed run of endIndex - startIndex entries. Example: indexes 2..5
			// give 4 slots.
			this.storage = new ArraySlice<DoubleComplex>(this.endIndex - startIndex);
		}
		public ComplexUnitBandVector(int length, int startIndex, int endIndex, DoubleComplex[] values) : this(length, startIndex, endIndex, JCB.O, values, 0, 1, false)
		{
		}
		public ComplexUnitBandVector(int length, int startIndex, int endIndex, DoubleComplex[] values, bool noClone) : this(length, startIndex, endIndex, JCB.O, values, 0, 1, noClone)
		{
		}
		protected internal override void ToStringInternal(StringBuilder sb, string format, IFormatProvider provider)
		{
			// A null provider falls back to the current culture's number format.
			if (ReferenceEquals(provider, null))
			{
				provider = NumberFormatInfo.CurrentInfo;
			}
			sb.Append('[');
			string text = DoubleComplex.Zero.ToString(format, provider);
			int i = 0;
			// Emits the same sequence as GetEnumerator: leading zeros, the optional 1, the stored
			// run, the optional 1, then trailing zeros. The index i is carried through all five
			// phases so that each separator is placed correctly.
			int num = this.startIndex;
			if (this.unit == JCB.V)
			{
				num--;
			}
			while (i < num)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				sb.Append(text);
				i++;
			}
			if (this.unit == JCB.V)
			{
				// The post-increment counts the unit slot as well as deciding whether a comma is
				// needed before it.
				if (i++ > 0)
				{
					sb.Append(',');
				}
				// The unit is formatted as a real double, not as a DoubleComplex, so its text may
				// differ from the stored entries.
				sb.Append((1.0).ToString(format, provider));
			}
			int j = this.storage.Offset;
			int num2 = this.endIndex;
			while (i < num2)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				sb.Append(this.storage.Values[j].ToString(format, provider));
				j += this.storage.Stride;
				i++;
			}
			if (this.unit == JCB.Z)
			{
				if (i++ > 0)
				{
					sb.Append(',');
				}
				sb.Append((1.0).ToString(format, provider));
			}
			while (i < base.Length)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				sb.Append(text);
				i++;
			}
			sb.Append(']');
		}
		/// <summary>
		/// Adds 1 for either unit position without checking that the position lies inside the
		/// vector, then sums the stored run by walking the slice stride.
		/// </summary>
		public override DoubleComplex GetSum()
		{
			DoubleComplex doubleComplex = DoubleComplex.Zero;
			if (this.unit == JCB.V || this.unit == JCB.Z)
			{
				doubleComplex = DoubleComplex.One;
			}
			int num = this.storage.Offset;
			for (int i = this.startIndex; i < this.endIndex; i++)
			{
				doubleComplex += this.storage.Values[num];
				num += this.storage.Stride;
			}
			return doubleComplex;
		}
		/// <summary>
		/// Builds a dense copy. When the stride is 1 it uses a single block copy; otherwise it
		/// walks the stride. The implicit 1 is written afterwards.
		/// </summary>
		public override DoubleComplex[] ToArray()
		{
			DoubleComplex[] array = new DoubleComplex[base.Length];
			if (this.storage.Stride == 1)
			{
				Array.Copy(this.storage.Values, this.storage.Offset, array, this.startIndex, this.endIndex - this.startIndex);
			}
			else
			{
				int num = this.storage.Offset;
				for (int i = this.startIndex; i < this.endIndex; i++)
				{
					array[i] = this.storage.Values[num];
					num += this.storage.Stride;
				}
			}
			switch (this.unit)
			{
			case JCB.V:
				array[this.startIndex - 1] = 1.0;
				break;
			case JCB.Z:
				array[this.endIndex] = 1.0;
				break;
			}
			return array;
		}
		/// <summary>
		/// Only the stored run is writable, so the unit position reports false even though it holds
		/// a nonzero value.
		/// </summary>
		public override bool IsElementWritable(int index)
		{
			return index >= this.startIndex && index < this.endIndex;
		}
		public int StartIndex
		{
			get
			{
				return this.startIndex;
			}
		}
		/// <summary>
		/// Converts the exclusive internal end back to the inclusive last stored index.
		/// </summary>
		public int EndIndex
		{
			get
			{
				return this.endIndex - 1;
			}
		}
		/// <summary>
		/// Indexes past endIndex are zero. Index endIndex itself is the implicit 1 when unit is
		/// JCB.Z.
		/// </summary>
		public override DoubleComplex GetValue(int index)
		{
			// Returning early here also covers every index beyond the unit slot, so the later
			// range test only needs to reject positions before the run.
			if (index > this.endIndex)
			{
				return 0.0;
			}
			if (this.unit == JCB.V)
			{
				if (index == this.startIndex - 1)
				{
					return 1.0;
				}
			}
			else
			{
				// Only JCB.Z has a unit element at index endIndex.
				if (this.unit == JCB.Z && index == this.endIndex)
				{
					return 1.0;
				}
			}
			if (index < this.startIndex || index >= this.endIndex)
			{
				return 0.0;
			}
			// Maps the vector index to its position in the slice. Example: startIndex 3, index 5
			// reads storage[2].
			return this.storage[index - this.startIndex];
		}
		/// <summary>
		/// Writes are allowed only inside the stored run. Both the unit position and the zero
		/// region throw ComponentReadOnlyException.
		/// </summary>
		public override void SetValue(DoubleComplex value, int index)
		{
			if (index < this.startIndex)
			{
				throw new ComponentReadOnlyException();
			}
			if (index >= this.endIndex)
			{
				throw new ComponentReadOnlyException();
			}
			this.storage[index - this.startIndex] = value;
		}
		/// <summary>
		/// Copies the strided run into a new compact array and replaces the slice with it. After
		/// this the vector no longer shares storage with any view it was created from.
		/// </summary>
		public override void CloneData()
		{
			DoubleComplex[] array = new DoubleComplex[this.endIndex - this.startIndex];
			int num = this.storage.Offset;
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = this.storage.Values[num];
				num += this.storage.Stride;
			}
			this.storage = new ArraySlice<DoubleComplex>(array);
		}
		/// <summary>
		/// Unlike ToArray, the unit is written only when its index lies inside the vector, so a 1
		/// that falls outside the bounds is dropped.
		/// </summary>
		public override ComplexDenseVector ToDenseVector()
		{
			ComplexDenseVector complexDenseVector = ComplexVector.Create(base.Length);
			int num = this.storage.Offset;
			for (int i = this.startIndex; i < this.endIndex; i++)
			{
				complexDenseVector.StorageArray[i] = this.storage.Values[num];
				num += this.storage.Stride;
			}
			if (this.unit == JCB.V)
			{
				if (this.startIndex > 0)
				{
					complexDenseVector.StorageArray[this.startIndex - 1] = 1.0;
				}
			}
			else
			{
				if (this.unit == JCB.Z && this.endIndex < base.Length)
				{
					complexDenseVector.StorageArray[this.endIndex] = 1.0;
				}
			}
			return complexDenseVector;
		}
		/// <summary>
		/// Validates that the whole vector fits in the target starting at index. Dense targets take
		/// the fast slice path; all other targets use the base implementation.
		/// </summary>
		public override ComplexVector CopyTo(ComplexVector vector, int index)
		{
			if (ReferenceEquals(vector, null))
			{
				throw new ArgumentNullException("vector");
			}
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			if (index + base.Length > vector.Length)
			{
				throw Vector.CreateVectorArgumentOutOfRangeException("vector");
			}
			ComplexDenseVector complexDenseVector = vector as ComplexDenseVector;
			if (!ReferenceEquals(complexDenseVector, null))
			{
				return this.CopyToInternal(complexDenseVector, index);
			}
			return base.CopyTo(vector, index);
		}
		/// <summary>
		/// Zeroes the part before the band, copies the band, then zeroes the tail. The implicit 1
		/// is written when it lies inside the vector.
		/// </summary>
		private ComplexVector CopyToInternal(ComplexDenseVector v, int index)
		{
			ArraySlice<DoubleComplex> arraySlice = v.Storage.From(index);
			CoreImplementations.LinearAlgebra.MultiplyInPlace(this.startIndex, 0.0, arraySlice);
			CoreImplementations.LinearAlgebra.Copy(this.endIndex - this.startIndex, this.Storage, arraySlice.From(this.startIndex));
			CoreImplementations.LinearAlgebra.MultiplyInPlace(base.Length - this.endIndex, 0.0, arraySlice.From(this.endIndex));
			if (this.unit == JCB.V && this.startIndex > 0)
			{
				arraySlice[this.startIndex - 1] = 1.0;
			}
			else if (this.unit == JCB.Z && this.endIndex < base.Length)
			{
				arraySlice[this.endIndex] = 1.0;
			}
			return v;
		}
		private ComplexVector CopyToInternal(ComplexBandVector v, int index)
		{
			if (this.startIndex < v.startIndex - index)
			{
				throw new ComponentReadOnlyException();
			}
			if (this.endIndex > v.endIndex - index)
			{
				throw new ComponentReadOnlyException();
			}
			int num = Math.Max(0, this.startIndex + index - v.StartIndex);
			if (num > 0)
			{
				ArraySliceOperations.Fill<DoubleComplex>(num, 0.0, v.Storage);
			}
			CoreImplementations.LinearAlgebra.Copy(this.endIndex - this.startIndex, this.storage, v.Storage.From(num));
			int num2 = Math.Max(0, v.endIndex - (index + this.endIndex));
			if (num2 > 0)
			{
				ArraySliceOperations.Fill<DoubleComplex>(num2, 0.0, v.Storage.From(num + this.endIndex - this.startIndex));
			}
			return v;
		}
		/// <summary>
		/// Fills only the stored run; the implicit 1 and the zero region are unchanged.
		/// </summary>
		public override ComplexVector SetValue(DoubleComplex value)
		{
			if (this.storage.Stride == 1)
			{
				for (int i = this.storage.Offset; i < this.storage.Offset + this.endIndex - this.startIndex; i++)
				{
					this.storage.Values[i] = value;
				}
			}
			else
			{
				int num = this.storage.Offset;
				for (int i = 0; i < this.endIndex - this.startIndex; i++)
				{
					this.storage.Values[num] = value;
					num += this.storage.Stride;
				}
			}
			return this;
		}
		public override ComplexVector Add(DoubleComplex factor, ComplexVector vector)
		{
			if (ReferenceEquals(vector, null))
			{
				throw new ArgumentNullException("vector");
			}
			return base.Add(factor, vector);
		}
		/// <summary>
		/// A factor of 1 leaves the vector as it is. Any other factor would have to scale the
		/// read-only 1 and the zeros, so it throws instead.
		/// </summary>
		public override ComplexVector Multiply(DoubleComplex factor)
		{
			if (factor == 1.0)
			{
				return this;
			}
			throw new ComponentReadOnlyException();
		}
		/// <summary>
		/// Computes sum(conj(this[i]) * other[i]). Band and unit-band operands only multiply over
		/// their overlapping stored range, and each implicit 1 then adds the other vector's value
		/// at that position. A 1 is its own conjugate, so those added values are not conjugated.
		/// </summary>
		public override DoubleComplex DotProduct(ComplexVector vector)
		{
			if (ReferenceEquals(vector, null))
			{
				throw new ArgumentNullException("vector");
			}
			if (base.Length != vector.Length)
			{
				ThrowHelper.ThrowVectorDimensionException("vector");
			}
			ComplexBandVector complexBandVector = vector as ComplexBandVector;
			ComplexUnitBandVector complexUnitBandVector = vector as ComplexUnitBandVector;
			if (!ReferenceEquals(complexBandVector, null))
			{
				// The overlap is [max start, min end). Example: runs 3..6 and 5..9 (exclusive
				// ends) overlap on 5..6, giving one product.
				int num = Math.Max(this.startIndex, complexBandVector.startIndex);
				int num2 = Math.Min(this.endIndex, complexBandVector.endIndex);
				DoubleComplex result;
				if (num >= num2)
				{
					result = 0.0;
				}
				else
				{
					// This vector is passed first, so it is the operand that ConjugateDotProduct
					// conjugates.
					result = CoreImplementations.LinearAlgebra.ConjugateDotProduct(num2 - num, this.storage.From(num - this.startIndex), complexBandVector.Storage.From(num - complexBandVector.startIndex));
				}
				// This vector's 1 at startIndex - 1 pairs with the other band's stored value
				// there, when that index falls inside its run.
				if (this.unit == JCB.V)
				{
					if (complexBandVector.startIndex < this.startIndex && complexBandVector.endIndex >= this.startIndex)
					{
						result += complexBandVector.Storage[this.startIndex - complexBandVector.startIndex - 1];
					}
				}
				else
				{
					if (this.unit == JCB.Z && complexBandVector.endIndex > this.endIndex && complexBandVector.startIndex <= this.endIndex)
					{
						result += complexBandVector.Storage[this.endIndex - complexBandVector.startIndex];
					}
				}
				return result;
			}
			// Unit band with unit band: after the overlap product, each vector's implicit 1 is
			// matched against the other's stored value at that index, conjugating this vector's
			// stored value. Where both 1s fall on the same index, exactly 1 is added.
			if (!ReferenceEquals(complexUnitBandVector, null))
			{
				int num3 = Math.Max(this.startIndex, complexUnitBandVector.startIndex);
				int num4 = Math.Min(this.endIndex, complexUnitBandVector.endIndex);
				DoubleComplex result;
				if (num3 >= num4)
				{
					result = 0.0;
				}
				else
				{
					result = CoreImplementations.LinearAlgebra.ConjugateDotProduct(num4 - num3, this.storage.From(num3 - this.startIndex), complexUnitBandVector.storage.From(num3 - complexUnitBandVector.startIndex));
				}
				if (this.unit == JCB.V)
				{
					if (complexUnitBandVector.startIndex < this.startIndex && complexUnitBandVector.endIndex >= this.startIndex)
					{
						result += complexUnitBandVector.storage[this.startIndex - complexUnitBandVector.startIndex - 1];
					}
					if (complexUnitBandVector.unit == JCB.Z)
					{
						if (this.endIndex > complexUnitBandVector.endIndex && this.startIndex <= complexUnitBandVector.endIndex)
						{
							result += this.storage[complexUnitBandVector.endIndex - this.startIndex].Conjugate();
						}
						else
						{
							if (this.startIndex - 1 == complexUnitBandVector.endIndex)
							{
								result += 1.0;
							}
						}
					}
					else
					{
						if (complexUnitBandVector.unit == JCB.V)
						{
							if (complexUnitBandVector.startIndex == this.startIndex)
							{
								result += 1.0;
							}
							else
							{
								if (this.startIndex < complexUnitBandVector.startIndex && this.endIndex >= complexUnitBandVector.startIndex)
								{
									result += this.storage[complexUnitBandVector.startIndex - this.startIndex - 1].Conjugate();
								}
							}
						}
					}
				}
				else
				{
					if (this.unit == JCB.Z && complexUnitBandVector.endIndex > this.endIndex && complexUnitBandVector.startIndex <= this.endIndex)
					{
						result += complexUnitBandVector.storage[this.endIndex - complexUnitBandVector.startIndex];
					}
					if (complexUnitBandVector.unit == JCB.V)
					{
						if (this.startIndex < complexUnitBandVector.startIndex && this.endIndex >= complexUnitBandVector.startIndex)
						{
							result += this.storage[complexUnitBandVector.startIndex - this.startIndex - 1].Conjugate();
						}
						else
						{
							if (this.unit == JCB.Z && complexUnitBandVector.startIndex - 1 == this.endIndex)
							{
								result += 1.0;
							}
						}
					}
					else
					{
						if (complexUnitBandVector.unit == JCB.Z)
						{
							if (this.unit == JCB.Z && complexUnitBandVector.endIndex == this.endIndex)
							{
								result += 1.0;
							}
							else
							{
								if (this.endIndex > complexUnitBandVector.endIndex && this.startIndex <= complexUnitBandVector.endIndex)
								{
									result += this.storage[complexUnitBandVector.endIndex - this.startIndex].Conjugate();
								}
							}
						}
					}
				}
				return result;
			}
			// General case: walks the stored run through the stride, multiplies by the other
			// vector's elements read through its indexer, then adds the other's element at the
			// unit index.
			DoubleComplex doubleComplex = 0.0;
			int num5 = this.storage.Offset;
			for (int i = this.startIndex; i < this.endIndex; i++)
			{
				doubleComplex += DoubleComplex.ConjugateMultiply(this.storage.Values[num5], vector[i]);
				num5 += this.storage.Stride;
			}
			switch (this.unit)
			{
			case JCB.V:
				doubleComplex += vector[this.startIndex - 1];
				break;
			case JCB.Z:
				doubleComplex += vector[this.endIndex];
				break;
			}
			return doubleComplex;
		}
		/// <summary>
		/// The unit adds 1 to the sum of powers, but only when its index lies inside the vector.
		/// </summary>
		protected override double NormInternal(int order)
		{
			double num = 0.0;
			if ((this.unit == JCB.V && this.startIndex > 0) || (this.unit == JCB.Z && this.endIndex < base.Length))
			{
				num += 1.0;
			}
			// For order 2, TwoNorm gives the run's Euclidean norm, and the unit is folded in as
			// sqrt(1 + n^2). Example: stored [3, 4] with a unit gives sqrt(26).
			if (order == 2)
			{
				double num2 = CoreImplementations.LinearAlgebra.TwoNorm(this.endIndex - this.startIndex, this.Storage);
				if (num > 0.0)
				{
					return Math.Sqrt(1.0 + num2 * num2);
				}
				return num2;
			}
			else
			{
				// Other orders accumulate |x|^order on top of the unit's 1, then take the order-th
				// root. Example: order 1 with stored [3, 4] and a unit gives 8.
				int num3 = this.storage.Offset;
				for (int i = 0; i < this.endIndex - this.startIndex; i++)
				{
					num += Elementary.Pow(DoubleComplex.Abs(this.storage.Values[num3]), order);
					num3 += this.storage.Stride;
				}
				return Math.Pow(num, 1.0 / (double)order);
			}
		}
		protected override double NormInternal(double order)
		{
			double num = 0.0;
			if ((this.unit == JCB.V && this.startIndex > 0) || (this.unit == JCB.Z && this.endIndex < base.Length))
			{
				num += 1.0;
			}
			if (order == 2.0)
			{
				double num2 = CoreImplementations.LinearAlgebra.TwoNorm(this.endIndex - this.startIndex, this.Storage);
				if (num > 0.0)
				{
					return Math.Sqrt(1.0 + num2 * num2);
				}
				return num2;
			}
			else
			{
				int num3 = this.storage.Offset;
				for (int i = 0; i < this.endIndex - this.startIndex; i++)
				{
					num += Math.Pow(DoubleComplex.Abs(this.storage.Values[num3]), order);
					num3 += this.storage.Stride;
				}
				return Math.Pow(num, 1.0 / order);
			}
		}
		/// <summary>
		/// Sums absolute values over the stored run, starting from 1 when the unit lies inside the
		/// vector.
		/// </summary>
		public override double OneNorm()
		{
			int num = this.storage.Offset;
			double num2 = 0.0;
			if ((this.unit == JCB.V && this.startIndex > 0) || (this.unit == JCB.Z && this.endIndex < base.Length))
			{
				num2 = 1.0;
			}
			for (int i = 0; i < this.endIndex - this.startIndex; i++)
			{
				num2 += DoubleComplex.Abs(this.storage.Values[num]);
				num += this.storage.Stride;
			}
			return num2;
		}
		/// <summary>
		/// endIndex is inclusive here, so the subvector has endIndex - startIndex + 1 elements. For
		/// stride 1, the result reuses this vector's array instead of copying, so writes to the
		/// subvector reach this vector.
		/// </summary>
		public override ComplexVector GetSubvector(int startIndex, int endIndex, int stride)
		{
			if (startIndex < 0 || startIndex > base.Length)
			{
				throw new ArgumentOutOfRangeException("startIndex");
			}
			if (endIndex > base.Length || endIndex < 0)
			{
				throw new ArgumentOutOfRangeException("endIndex");
			}
			int num = 1 + (endIndex - startIndex);
			ComplexVector complexVector = null;
			Intent intent = Intent.Writable;
			if (stride == 1)
			{
				// The range starts before the stored run. If it ends before the run, the result is
				// all zeros. Otherwise it is a unit band view whose indexes are shifted by
				// startIndex.
				if (startIndex < this.startIndex)
				{
					if (startIndex + num < this.startIndex)
					{
						complexVector = new ComplexConstantVector(num, 0.0);
					}
					else
					{
						if (this.unit == JCB.V)
						{
							// The first argument points at the unit slot, because the constructor
							// adds 1 back for JCB.V. Example: startIndex 3 and subvector start 1
							// pass 1; the new run starts at 2, which maps to original index 3.
							complexVector = new ComplexUnitBandVector(num, this.startIndex - 1 - startIndex, Math.Min(num, this.endIndex - startIndex) - 1, this.unit, this.storage.Values, this.storage.Offset, this.storage.Stride, true);
						}
						else
						{
							// For JCB.Z, the inclusive end is not reduced by 1, because the
							// constructor subtracts it again so that the 1 keeps its position.
							// Example: run 3..5 with the 1 at 6 and subvector (1, 7) give the 1 at
							// local index 5.
							complexVector = new ComplexUnitBandVector(num, this.startIndex - startIndex, Math.Min(num, this.endIndex - startIndex) - (this.unit == JCB.Z ? 0 : 1), this.unit, this.storage.Values, this.storage.Offset, this.storage.Stride, true);
						}
					}
				}
				else
				{
					if (startIndex < this.endIndex)
					{
						int offset = this.storage.Offset + (startIndex - this.startIndex) * this.storage.Stride;
						// A range that ends inside the stored run has no unit and no zeros, so a
						// plain dense view at the shifted offset is enough.
						if (startIndex + num < this.endIndex)
						{
							complexVector = ComplexVector.Create(num, this.storage.Values, offset, this.storage.Stride);
						}
						else
						{
							// Starting at or after startIndex places any JCB.V unit before the
							// subvector, so it is dropped. A JCB.Z unit is kept.
							complexVector = new ComplexUnitBandVector(num, 0, this.endIndex - startIndex - (this.unit == JCB.Z ? 0 : 1), this.unit == JCB.V ? JCB.O : this.unit, this.storage.Values, offset, this.storage.Stride, true);
						}
					}
					else
					{
						complexVector = new ComplexConstantVector(num, 0.0);
					}
				}
			}
			else
			{
				// Non-unit strides use the base class implementation.
				complexVector = base.GetSubvector(startIndex, endIndex, stride);
			}
			switch (intent)
			{
			case Intent.Copy:
				complexVector.CloneData();
				return complexVector;
			case Intent.ReadOnly:
			case Intent.Writable:
				return complexVector;
			default:
				throw new ArgumentOutOfRangeException("intent");
			}
		}
		/// <summary>
		/// Applies the function to stored entries only, so the implicit 1 and the zeros are not
		/// transformed. Using != as the loop test lets the walk run with a negative stride as well.
		/// </summary>
		public override ComplexVector ApplyInPlace(Func<DoubleComplex, DoubleComplex> function)
		{
			if (ReferenceEquals(function, null))
			{
				throw new ArgumentNullException("function");
			}
			int num = this.storage.Offset + this.storage.Stride * (this.endIndex - this.startIndex);
			for (int i = this.storage.Offset; i != num; i += this.storage.Stride)
			{
				this.storage.Values[i] = function(this.storage.Values[i]);
			}
			return this;
		}
		/// <summary>
		/// Exchanges only the stored runs, so both vectors must have identical bounds and the same
		/// unit position.
		/// </summary>
		public static void Swap(ComplexUnitBandVector vector1, ComplexUnitBandVector vector2)
		{
			if (ReferenceEquals(vector1, null))
			{
				throw new ArgumentNullException("vector1");
			}
			if (ReferenceEquals(vector2, null))
			{
				throw new ArgumentNullException("vector2");
			}
			if (vector2.Length != vector1.Length)
			{
				ThrowHelper.ThrowVectorDimensionException("vector1", "vector2");
			}
			if (vector1.startIndex != vector2.startIndex || vector1.endIndex != vector2.endIndex)
			{
				throw new ComponentReadOnlyException();
			}
			if (vector1.unit != vector2.unit)
			{
				throw new ComponentReadOnlyException();
			}
			CoreImplementations.LinearAlgebra.Swap(vector1.endIndex - vector1.startIndex, vector1.Storage, vector2.Storage);
		}
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		object ICloneable.Clone()
		{
			return this.Clone();
		}
		/// <summary>
		/// Exact keeps the same unit-band shape with a private copy of the run.
		/// NonzeroElementsWritable returns an ordinary band vector that includes the 1 as a stored,
		/// writable value. AllElementsWritable returns a dense copy.
		/// </summary>
		public override ComplexVector Clone(CloningMethod method)
		{
			CloningMethod cloningMethod = method;
			switch (cloningMethod)
			{
			case CloningMethod.Exact:
			{
				// The constructor takes an inclusive end, hence endIndex - 1. `unit` is copied
				// afterwards because that constructor does not set it.
				ComplexUnitBandVector complexUnitBandVector = new ComplexUnitBandVector(base.Length, this.startIndex, this.endIndex - 1);
				CoreImplementations.LinearAlgebra.Copy(this.endIndex - this.startIndex, this.Storage, complexUnitBandVector.storage);
				complexUnitBandVector.unit = this.unit;
				return complexUnitBandVector;
			}
			case CloningMethod.NonzeroElementsWritable:
			{
				int num = this.startIndex;
				int num2 = this.endIndex;
				// The band is widened by one slot toward the unit, but only when that slot lies
				// inside the vector. Example: run 3..5 with JCB.V becomes band 2..5, the values
				// are copied starting at offset 1, and slot 0 receives the 1.
				if (this.unit == JCB.V && num > 0)
				{
					num--;
				}
				else
				{
					if (this.unit == JCB.Z && num2 < base.Length)
					{
						num2++;
					}
				}
				ComplexBandVector complexBandVector = new ComplexBandVector(base.Length, num, num2 - 1);
				CoreImplementations.LinearAlgebra.Copy(this.endIndex - this.startIndex, this.Storage, complexBandVector.Storage.From(this.startIndex - num));
				if (this.unit == JCB.V && num < this.startIndex)
				{
					complexBandVector.Storage.Values[0] = 1.0;
				}
				else
				{
					if (this.unit == JCB.Z && num2 > this.endIndex)
					{
						complexBandVector.Storage.Values[this.endIndex - num] = 1.0;
					}
				}
				return complexBandVector;
			}
			case CloningMethod.AllElementsWritable:
				return this.ToDenseVector();
			default:
				throw new ArgumentOutOfRangeException("method");
			}
		}
		/// <summary>
		/// The stored run is saved as a compact array read through the indexer, so the original
		/// offset and stride are not kept. endIndex is written in its exclusive internal form.
		/// </summary>
		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (ReferenceEquals(info, null))
			{
				throw new ArgumentNullException("info");
			}
			base.GetObjectData(info, context);
			info.AddValue("startIndex", this.startIndex);
			info.AddValue("endIndex", this.endIndex);
			info.AddValue("unitPosition", this.unit);
			DoubleComplex[] array = new DoubleComplex[this.endIndex - this.startIndex];
			for (int i = this.startIndex; i < this.endIndex; i++)
			{
				array[i - this.startIndex] = this[i];
			}
			info.AddValue("values", array, array.GetType());
		}
		/// <summary>
		/// Lazily yields every element in index order: zeros, the optional leading 1, the stored
		/// run, the optional trailing 1, then zeros up to Length.
		/// </summary>
		public override IEnumerator<DoubleComplex> GetEnumerator()
		{
			int num = this.startIndex;
			if (this.unit == JCB.V)
			{
				num--;
			}
			for (int i = 0; i < num; i++)
			{
				yield return 0.0;
			}
			if (this.unit == JCB.V)
			{
				yield return 1.0;
			}
			for (int j = this.startIndex; j < this.endIndex; j++)
			{
				yield return this.storage[j - this.startIndex];
			}
			// When a trailing 1 is yielded, num is advanced past it so the final zero loop does
			// not emit that index again.
			num = this.endIndex;
			if (this.unit == JCB.Z)
			{
				num++;
				yield return 1.0;
			}
			for (int k = num; k < base.Length; k++)
			{
				yield return 0.0;
			}
		}
	}
}
