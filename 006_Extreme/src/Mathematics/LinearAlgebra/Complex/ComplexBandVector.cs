namespace Extreme.Mathematics.LinearAlgebra.Complex {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
    using System.Runtime.Serialization;
    using System.Text;

    using Extreme.Mathematics.LinearAlgebra;
    using Extreme.Mathematics;
    using Extreme.Mathematics.Calculus;
    

	/// <summary>
	/// Represents a banded vector of complex numbers.
	/// </summary>
	[Serializable]
	public sealed class ComplexBandVector : ComplexVector, ICloneable, IComplexStorage {
		/// <summary>
		/// Walks all length positions but advances the storage offset only while inside the band,
		/// so positions before the band keep the starting offset and positions after it keep the
		/// last band offset.
		/// </summary>
		private struct ComplexBandVectorEnumerator : IEnumerator<DoubleComplex> {
			private ComplexBandVector v;
			private int index;
			private int currentOffset;

			public ComplexBandVectorEnumerator(ComplexBandVector vector) {
				this.v = vector;
				this.index = -1;
				// Starts one stride before the first band element so that the first advance inside
				// the band lands exactly on offset.
				this.currentOffset = v.offset - v.stride;
			}

			public void Reset() {
				this.index = -1;
				this.currentOffset = v.offset - v.stride;
			}

			public bool MoveNext() {
				index++;
				// Once the index reaches the vector length, enumeration is finished and the offset
				// is no longer advanced.
				if (index == v.length)
					return false;
				if (index >= v.startIndex && index < v.endIndex) {
					this.currentOffset += v.stride;
				}
				return true;
			}

			object IEnumerator.Current {
				get { return Current; }
			}
			public DoubleComplex Current {
				get {
					if (index < 0) {
						throw Messages.EnumNotStartedException();
					}
					else if (index >= v.length) {
						throw Messages.EnumFinishedException();
					}

					return v.GetValue(index);
				}
			}

			public void Dispose() {
			}
		}


		/// <summary>
		/// Layout rule: band element i (startIndex &lt;= i &lt; endIndex) lives at data[offset +
		/// stride * (i - startIndex)], and every position outside the band reads as zero, except
		/// for the implicit unit entry.
		/// </summary>
		internal int offset;
		internal DoubleComplex[] data;
		internal int stride = 1;
		internal int startIndex;
		/// <summary>
		/// endIndex is stored one past the last band element, so endIndex - startIndex is the
		/// number of stored elements, and EndIndex returns endIndex - 1.
		/// </summary>
		internal int endIndex; // Exclusive
        /// <summary>
        /// With First, the unit entry sits at startIndex - 1. With Last, it sits at endIndex. In
        /// both cases it lies outside the stored band and has no slot in data.
        /// </summary>
        internal UnitElementPosition unit;

		#region Internal methods

		/// <summary>
		/// endIndex is inclusive here. With unit First, the band is narrowed at the front, and with
		/// Last it is narrowed at the back, so the caller's range includes the unit position.
		/// Example: length 5, start 1, end 3, unit First gives stored startIndex 2 and endIndex 4;
		/// position 1 reads as one, and positions 2 and 3 come from data.
		/// </summary>
		internal ComplexBandVector(int length, int startIndex, int endIndex, UnitElementPosition unit, DoubleComplex[] components, int offset, int stride, bool reuseComponentArray)
			: base(length) {
			if (length < 0)
				ThrowException.ArgumentOutOfRange("length");
			if (startIndex < 0 || startIndex >= length)
				ThrowException.ArgumentOutOfRange("startIndex");
			if (endIndex < 0 || endIndex >= length)
				ThrowException.ArgumentOutOfRange("endIndex");
			if (endIndex < startIndex)
				ThrowException.ArgumentOutOfRange("endIndex");

			this.endIndex++;

			this.data = components;
			this.offset = offset;
			this.stride = stride;
			this.startIndex = startIndex;
			this.endIndex = 1 + endIndex;
            this.unit = unit;

            // Narrows the stored band so that the unit position is excluded from data and is never
            // writable.
            if (unit == UnitElementPosition.First) {
                this.startIndex += 1;
            }
            else if (unit == UnitElementPosition.Last) {
                this.endIndex -= 1;
            }

			// Checks that the last physical slot, offset + stride * (count - 1), lies inside
			// components. With a negative stride, it checks that this slot does not go below zero.
			if (stride > 0 && offset + stride * (this.endIndex - this.startIndex - 1) >= components.Length)
				ThrowException.ArgumentOutOfRange("length");
			if (stride < 0 && offset + stride * (this.endIndex - this.startIndex - 1) < 0)
				ThrowException.ArgumentOutOfRange("length");

			// Without reuse, the band is copied into a fresh array with stride 1, so later changes
			// to components do not reach this vector.
			if (!reuseComponentArray) {
				this.CloneData();
			}
		}
		#endregion // Internal methods

		#region Serialization
		/// <summary>
		/// The stored data is the compacted band written by GetObjectData, so stride is 1 and
		/// offset stays at its default of zero.
		/// </summary>
		private ComplexBandVector(SerializationInfo info, StreamingContext context)
			: base(info, context) {
			License.Verify();
			this.startIndex = info.GetInt32("startIndex");
			this.endIndex = info.GetInt32("endIndex");
            this.unit = (UnitElementPosition)info.GetInt32("unitPosition");
			this.data = (DoubleComplex[])info.GetValue("data", typeof(DoubleComplex[]));
            this.stride = 1;
		}

		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand,SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				ThrowException.ArgumentNull("info");
			}
			base.GetObjectData(info, context);
			info.AddValue("startIndex", startIndex);
			info.AddValue("endIndex", endIndex);
            info.AddValue("unitPosition", unit); 
			// Writes only the band, read through the indexer, so the serialized array is
			// contiguous whatever the offset and stride of the live storage.
			DoubleComplex[] dataArray = new DoubleComplex[this.endIndex - this.startIndex];
			for (int i = this.startIndex; i < this.endIndex; i++) {
				dataArray[i - this.startIndex] = this[i];
			}
			info.AddValue("data", dataArray, dataArray.GetType());
		}



		#endregion // Serialization

		#region Public constructors

		/// <summary>
		/// Initializes a band vector of complex numbers with a specified length,
		/// a start index and an end index.
		/// </summary>
		/// <param name="length">The length of the vector.</param>
		/// <param name="startIndex">The start index of the band.</param>
		/// <param name="endIndex">The end index of the band, inclusive.</param>
		/// <devremarks>The components are initialized to zero.</devremarks>
		public ComplexBandVector(int length, int startIndex, int endIndex)
			: base(length) {
			License.Verify();
			if (length < 0)
				ThrowException.ArgumentOutOfRange("length");
			if (startIndex < 0 || startIndex >= length)
				ThrowException.ArgumentOutOfRange("startIndex");
			if (endIndex < 0 || endIndex >= length)
				ThrowException.ArgumentOutOfRange("endIndex");

			this.startIndex = startIndex;
			this.endIndex = 1 + endIndex;
			this.data = new DoubleComplex[this.endIndex - startIndex];
		}

		/// <summary>
		/// Creates a vector of complex numbers of a specified length, a specified start index,
		/// a specified end index, and with components given in a specified array.
		/// </summary>
		/// <param name="length">The length of the vector.</param>
		/// <param name="startIndex">The start index of the band.</param>
		/// <param name="endIndex">The end index of the band, inclusive.</param>
		/// <param name="components">The array holding the components.</param>
		public ComplexBandVector(int length, int startIndex, int endIndex, DoubleComplex[] components)
			: this(length, startIndex, endIndex, UnitElementPosition.None, components, 0, 1, false) {
		}

		/// <summary>
		/// Creates a vector of complex numbers of a specified length, a specified start index,
		/// a specified end index, and with components given in a specified array.
		/// </summary>
		/// <param name="length">The length of the vector.</param>
		/// <param name="startIndex">The start index of the band.</param>
		/// <param name="endIndex">The end index of the band, inclusive.</param>
		/// <param name="components">The array holding the components.</param>
		/// <param name="reuseComponentArray">Set to true to reuse the component array.</param>
		public ComplexBandVector(int length, int startIndex, int endIndex, DoubleComplex[] components, bool reuseComponentArray)
			: this(length, startIndex, endIndex, UnitElementPosition.None, components, 0, 1, reuseComponentArray) {
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the start index of the non-zero values of the vector.
		/// </summary>
		/// <value>The start index of the band.</value>
		public int StartIndex {
			get { return startIndex; }
		}

		/// <summary>
		/// Gets the end index of the non-zero values of the vector.
		/// </summary>
		/// <value>The end index of the band.</value>
		public int EndIndex {
			get { return endIndex - 1; }
		}

		#endregion // Properties

		/// <summary>
		/// Writes the components of the vector to a string builder.
		/// </summary>
		/// <param name="sb">The string builder to append to.</param>
		/// <param name="format">The format string for the components.</param>
		/// <param name="formatProvider">The format provider.</param>
		protected internal override void ToStringInternal(StringBuilder sb, string format, IFormatProvider formatProvider) {
			// A null format falls back to 14 fixed decimals, and a null provider falls back to the
			// current culture.
			if (format == null) {
				format = "F14";
			}
			if (formatProvider == null) {
				formatProvider = NumberFormatInfo.CurrentInfo;
			}
			sb.Append('[');
			string zero = ((DoubleComplex)0d).ToString(format, formatProvider);
			int index = 0;
			// With unit First, the slot just before the band prints as one, so one fewer leading
			// zero is written.
			int zeroCount = startIndex;
			if (unit == UnitElementPosition.First) {
				zeroCount--;
			}
			for (; index < zeroCount; index++) {
				if (index > 0) {
					sb.Append(',');
				}
				sb.Append(zero);
			}
			if (unit == UnitElementPosition.First) {
				// The index is advanced past the unit slot, and a comma is written only if
				// something was printed before it.
				if (index++ > 0) {
					sb.Append(',');
				}
				sb.Append(1d.ToString(format, formatProvider));
			}
			int srcIndex = offset;
			// Walks the stored band in physical order, starting at offset and stepping by stride.
			for (; index < endIndex; index++) {
				if (index > 0) {
					sb.Append(',');
				}
				sb.Append(data[srcIndex].ToString(format, formatProvider));
				srcIndex += stride;
			}
			if (unit == UnitElementPosition.Last) {
				if (index++ > 0) {
					sb.Append(',');
				}
				sb.Append(1d.ToString(format, formatProvider));
			}
			for (; index < length; index++) {
				if (index > 0) {
					sb.Append(',');
				}
				sb.Append(zero);
			}
			sb.Append(']');
		}

		/// <summary>
		/// Gets a copy of all components.
		/// </summary>
		/// <returns>An array of all the components.</returns>
		/// <devremarks>
		/// <para>
		/// Use only for debugging purposes.
		/// </para>
		/// <para>
		/// It is used only by the debugging proxy, <see cref="VectorProxy" />.
		/// For that purpose, access to the array has to be public, but so it is also available to clients,
		/// when it shouldn't be. VectorProxy uses dynamic data checking to disable itself if it is incorrectly
		/// used.
		/// </para>
		/// </devremarks>
		public override DoubleComplex[] GetComponents() {
			// All positions outside the band remain zero from the array allocation, and only the
			// band and the unit slot are filled.
			DoubleComplex[] result = new DoubleComplex[length];
			
			if (stride == 1) {
				// The fast path applies only to contiguous storage. Other strides are copied
				// element by element.
				Array.Copy(data, offset, result, startIndex, endIndex - startIndex);
			}
			else {
				int srcIndex = offset;
				for (int i = startIndex; i < endIndex; i++) {
					result[i] = data[srcIndex];
					srcIndex += stride;
				}
			}

            if (unit == UnitElementPosition.First) {
                result[this.startIndex - 1] = DoubleComplex.One;
            }
            else if (unit == UnitElementPosition.Last) {
                result[this.endIndex] = DoubleComplex.One;
            }

			return result;
		}

		/// <summary>
		/// Returns a value indicating whether the value of a component in a
		/// specified index can be changed.
		/// </summary>
		/// <param name="index">The index of the component.</param>
		/// <returns>True if the value of the component at the specified index can
		/// be changed; otherwise false.</returns>
		/// <remarks>
		/// Only the components inside the band are writable.
		/// </remarks>
		public override bool IsComponentWritable(int index) {
			// The unit entry and the zeros are never writable, only stored band positions.
			return index >= startIndex && index < endIndex;
		}

		/// <summary>
		/// Gets the value of a component at a specified index.
		/// </summary>
		/// <param name="index">The index of the component.</param>
		/// <returns>The value of the component.</returns>
		/// <exception cref="IndexOutOfRangeException"><paramref name="index"/> is less than zero or greater
		/// than the index of the last component in the vector.</exception>
		public override DoubleComplex GetValue(int index) {
			// The comparison is strict because a Last unit sits exactly at endIndex and must still
			// be reported as one below.
			if (index > endIndex)
				return DoubleComplex.Zero;

			if (unit != UnitElementPosition.None) {
                if (unit == UnitElementPosition.First) {
                    if (index == this.startIndex - 1)
                        return DoubleComplex.One;
                }
                else if (unit == UnitElementPosition.Last) {
                    if (index == this.endIndex)
                        return DoubleComplex.One;
                }
			}

			if (index < startIndex || index >= endIndex)
				return DoubleComplex.Zero;

			// Maps the logical index to physical storage, for example offset 4, stride 2,
			// startIndex 3, index 5 gives data[8].
			return data[offset + stride * (index - startIndex)];
		}

		/// <summary>
		/// Assigns a value to a component at a specified index.
		/// </summary>
		/// <param name="value">The value of the component.</param>
		/// <param name="index">The index of the component.</param>
		/// <exception cref="IndexOutOfRangeException"><paramref name="index"/> is less than zero or greater
		/// than the index of the last component in the vector.</exception>
		/// <exception cref="ComponentReadOnlyException">The addressed component is read-only and cannot be
		/// changed.</exception>
		public override void SetValue(DoubleComplex value, int index) {
			// Writes outside the band, including the unit position, are rejected because there is
			// no storage for them.
			if (index < startIndex) {
				throw new ComponentReadOnlyException();
			}
			if (index >= endIndex) {
				throw new ComponentReadOnlyException();
			}
			data[offset + stride * (index - startIndex)] = value;
		}

		/// <summary>
		/// Forces the vector to copy its data to a new array. Contiguous access to the components
		/// is guaranteed by this method.
		/// </summary>
		public override void CloneData() {
			DoubleComplex[] newData = new DoubleComplex[endIndex - startIndex];
			int srcIndex = offset;
			for (int i = 0; i < newData.Length; i++) {
				newData[i] = data[srcIndex];
				srcIndex += stride;
			}
			// The new array is contiguous and starts at zero, so the stride and offset must be
			// reset to match.
			stride = 1;
			offset = 0;
			data = newData;
		}

		/// <summary>
		/// Converts the band vector to a general vector.
		/// </summary>
		/// <returns>A copy of the band vector as a <see cref="ComplexGeneralVector" />.</returns>
		public override ComplexGeneralVector ToGeneralVector() {
			ComplexGeneralVector result = new ComplexGeneralVector(this.length);
			int srcIndex = offset;
			for (int i = this.startIndex; i < this.endIndex; i++) {
				result.data[i] = data[srcIndex];
				srcIndex += stride;
			}
            // The unit is placed only if its position lies within the vector.
            if (this.unit == UnitElementPosition.First && this.startIndex > 0) {
                result.data[this.startIndex - 1] = DoubleComplex.One;
            }
            else if (this.unit == UnitElementPosition.Last && this.endIndex < length) {
                result.data[this.endIndex] = DoubleComplex.One;
            }
			return result;
		}

		/// <summary>
		/// Copies the components of the vector to another vector.
		/// </summary>
		/// <param name="vector">The target vector.</param>
		/// <param name="index">The starting index in the target vector.</param>
		/// <returns>A reference to <paramref name="vector" />.</returns>
		/// <exception cref="DimensionMismatchException">The target vector is not long enough to contain
		/// the copied components.</exception>
		/// <exception cref="ComponentReadOnlyException">A component in the target vector cannot be overwritten.</exception>
		/// <remarks>
		/// <para>
		/// This method has been optimized for all target vector types.
		/// </para>
		/// </remarks>
		public override ComplexVector CopyTo(ComplexVector vector, int index) {
			if (vector == null) {
				ThrowException.ArgumentNull("vector");
			}
			if (index < 0) {
				ThrowException.ArgumentOutOfRange("index");
			}
			// The whole source vector must fit in the target starting at index.
			if (index + this.length > vector.length) {
				throw Vector.NotLongEnough("vector");
			}
			// A general target is checked first because it can hold the unit entry. Other targets
			// with a unit go through the base path, which copies element by element.
			ComplexGeneralVector vGeneral = vector as ComplexGeneralVector;
			if (vGeneral != null) {
				return CopyTo(vGeneral, index);
			}
			
			if (unit != UnitElementPosition.None) {
				return base.CopyTo(vector, index);
			}
			
			ComplexBandVector vBand = vector as ComplexBandVector;
			if (vBand != null) {
				return CopyTo(vBand, index);
			}
			
			return base.CopyTo(vector, index);
		}

		/// <summary>
		/// The whole target range, from startIndex to startIndex + length, is rewritten: leading zeros, band,
		/// optional unit, then trailing zeros.
		/// </summary>
		private ComplexVector CopyTo(ComplexGeneralVector g, int startIndex) {
			int gOffset = g.offset + g.stride * startIndex;

			// Overwrite zeros at start
			int overwritten = 0;
			for (overwritten = 0; overwritten < this.startIndex; overwritten++) {
				g.data[gOffset] = DoubleComplex.Zero;
				gOffset += g.stride;
			}
			// The last zero written is the slot just before the band, which is where a First unit
			// belongs, so it is overwritten with one.
			if (unit == UnitElementPosition.First) {
				g.data[gOffset - g.stride] = DoubleComplex.One;
			}

			// Copy values of band
			ComplexKernel.Level1.Zcopy(this.endIndex - this.startIndex, data, offset, stride, g.data, gOffset, g.stride);

			gOffset += g.stride * (this.endIndex - this.startIndex);

			// A Last unit occupies one extra target slot, so it is counted so that the trailing
			// zero fill stops at the right place.
			if (unit == UnitElementPosition.Last) {
				g.data[gOffset] = DoubleComplex.One;
				gOffset += g.stride;
				overwritten++;
			}

			// Overwrite zeros at end
			overwritten += this.endIndex - this.startIndex;
			for (; overwritten < this.length; overwritten++) {
				g.data[gOffset] = DoubleComplex.Zero;
				gOffset += g.stride;
			}

			return g;
		}

		/// <summary>
		/// The target's band must contain this band shifted by index, because the target can only
		/// be written inside its own band.
		/// </summary>
		private ComplexVector CopyTo(ComplexBandVector b, int index) {
			if (startIndex < b.startIndex - index) {
				throw new ComponentReadOnlyException();
			}
			if (endIndex > b.endIndex - index) {
				throw new ComponentReadOnlyException();
			}
			
			int bindex = b.offset;

			int overwritten;
			// Zeros the target band from its start up to where this band begins.
			for (overwritten = b.startIndex; overwritten < startIndex + index; overwritten++) {
				b.data[bindex] = DoubleComplex.Zero;
				bindex += b.stride;
			}
			ComplexKernel.Level1.Zcopy(this.endIndex - this.startIndex, data, offset, stride, b.data, bindex, b.stride);
			bindex += b.stride * (this.endIndex - this.startIndex);
			// Zeros the rest of the target band after the copied elements.
			overwritten = index + endIndex;
			while (overwritten < b.endIndex) {
				b.data[bindex] = DoubleComplex.Zero;
				bindex += b.stride;
				overwritten++;
			}
			return b;
		}

		/// <summary>
		/// Copies the full content of the band vector to an array.
		/// </summary>
		/// <param name="array">The target array.</param>
		/// <exception cref="ArgumentNullException"><paramref name="array" /> is <strong>null</strong>.</exception>
		/// <exception cref="DimensionMismatchException">The target array does not provide enough space for the components
		/// to be copied.</exception>
		public override void CopyTo(DoubleComplex[] array) {
			if (array == null) {
				ThrowException.ArgumentNull("array");
			}
			// The array may be longer than the vector. Slots up to length are rewritten, and
			// slots from length onward are left unchanged.
			if (length > array.Length) {
				throw new DimensionMismatchException(DimensionType.Row, "array", Resources.GetString("dimensionMismatchNotEnoughElements"));
			}

			int overwritten = 0;
			while (overwritten < startIndex) {
				array[overwritten] = DoubleComplex.Zero;
				overwritten++;
			}

			ComplexKernel.Level1.Zcopy(this.endIndex - this.startIndex, data, offset, stride, array, startIndex, 1);

			overwritten = endIndex;
			while (overwritten < length) {
				array[overwritten] = DoubleComplex.Zero;
				overwritten++;
			}
			

            // The unit is written last because the zero fill above also covers its slot.
            if (unit == UnitElementPosition.First) {
                array[this.startIndex - 1] = DoubleComplex.One;
            }
            else if (unit == UnitElementPosition.Last) {
                array[this.endIndex] = DoubleComplex.One;
            }

		}

		/// <summary>
		/// Initializes all components to a given value.
		/// </summary>
		/// <param name="value">The value to initialize all components to.</param>
		/// <returns>A reference to this object.</returns>
		public override ComplexVector SetValue(DoubleComplex value) {
			// Only stored band elements change. Zeros outside the band and the unit entry keep
			// their values.
			if (stride == 1) {
				for (int k = offset; k < offset + endIndex - startIndex; k++) {
					data[k] = value;
				}
			}
			else {
				int index = offset;
				for (int i = 0; i < endIndex - startIndex; i++) {
					data[index] = value;
					index += stride;
				}
			}
			return this;
		}

		/// <summary>
		/// Scales a vector with the given factor and adds the result to
		/// this object, which is then returned.
		/// </summary>
		/// <param name="factor">The factor to multiple <paramref name="vector" /> with.</param>
		/// <param name="vector">The vector to multiple with <paramref name="factor" />.</param>
		/// <returns>The result of this + <paramref name="factor" />
		/// <paramref name="vector" />.</returns>
		public override ComplexVector Add(DoubleComplex factor, ComplexVector vector) {
			if (vector == null) {
				ThrowException.ArgumentNull("vector");
			}
			if (Length != vector.Length) {
				ThrowException.LengthMismatch("vector");
			}
			// With a unit entry, the fast path cannot express the result, so the base
			// implementation is used.
			if (unit != UnitElementPosition.None) {
				return base.Add(factor, vector);
			}
			ComplexBandVector vBand = vector as ComplexBandVector;
			if (vBand != null && vBand.unit == UnitElementPosition.None) {
				// Check that range in target vector contains the range of the given
				if (startIndex > vBand.startIndex || endIndex < vBand.endIndex) {
					throw new ComponentReadOnlyException();
				}

				// A zero factor contributes nothing, so the kernel call is skipped.
				if (factor != 0)
					ComplexKernel.Level1.Zaxpy(vBand.endIndex - vBand.startIndex, factor, vBand.data, vBand.offset, vBand.stride, data, offset + stride*(vBand.startIndex - startIndex), stride);

				return this;
			}

			return base.Add(factor, vector);
		}

		/// <summary>
		/// Multiplies every component with a given factor in-place.
		/// </summary>
		/// <param name="factor">The factor.</param>
		/// <returns>A reference to this vector with the multiplied components.</returns>
		public override ComplexVector Multiply(DoubleComplex factor) {
			// Scaling by one changes nothing and is allowed even with a unit entry.
			if (factor == 1) {
				return this;
			}
			// Any other factor would change the unit entry, which cannot be stored, so the
			// operation is refused.
			if (unit != UnitElementPosition.None) {
				throw new ComponentReadOnlyException();
			}
			if (length > 0)
				ComplexKernel.Level1.Zscal(endIndex - startIndex, factor, data, offset, stride);
			return this;
		}

		/// <summary>
		/// Calculates the inner product of this vector and a given vector.
		/// </summary>
		/// <param name="vector">The vector with which to calculate the inner product.</param>
		/// <returns>The inner product.</returns>
		public override DoubleComplex DotProduct(ComplexVector vector) {
			if (vector == null) {
				ThrowException.ArgumentNull("vector");
			}
			if (length != vector.length) {
				ThrowException.LengthMismatch("vector");
			}

			// Are the vectors band vectors?
			ComplexBandVector vBand = vector as ComplexBandVector;
			if (vBand != null) {
				// Common start index
				int s = Math.Max(startIndex, vBand.startIndex);

				// Common end index
				int e = Math.Min(endIndex, vBand.endIndex);

				DoubleComplex result;

				if (s < e) {
					// This vector is conjugated, so the result is sum of conj(this[i]) * other[i]
					// over the overlap [s, e) of both bands.
					result = ComplexKernel.Level1.Zdotc(e - s, data, offset + stride * (s - startIndex), stride, vBand.data, vBand.offset + vBand.stride * (s - vBand.startIndex), vBand.stride);
				}
				else {
					result = DoubleComplex.Zero;
				}

                // The unit entries lie outside both stored bands, so their products are added
                // separately. A unit of the other vector multiplies conj(this[p]). A unit of this
                // vector multiplies other[p] unchanged, since conj(1) is 1. When both units share
                // a position, one is added.
                if (this.unit == UnitElementPosition.None) {
                    if (vBand.unit != UnitElementPosition.None) {
                        if (vBand.unit == UnitElementPosition.First) {
                            if (startIndex < vBand.startIndex && endIndex >= vBand.startIndex) {
                                // The other vector's First unit sits at vBand.startIndex - 1,
                                // which lies inside this band here.
                                result += data[offset + stride * (vBand.startIndex - startIndex - 1)].Conjugate();
                            }
                        }
                        else {
                            if (endIndex > vBand.endIndex && startIndex <= vBand.endIndex) {
                                // The other vector's Last unit sits at vBand.endIndex.
                                result += data[offset + stride * (vBand.endIndex - startIndex)].Conjugate();
                            }
                        }
                    }
                }
                else if (this.unit == UnitElementPosition.First) {
                    if (vBand.startIndex < startIndex && vBand.endIndex >= startIndex) {
                        result += vBand.data[vBand.offset + vBand.stride * (startIndex - vBand.startIndex - 1)];
                    }

					if (vBand.unit == UnitElementPosition.Last) {
						if (endIndex > vBand.endIndex && startIndex <= vBand.endIndex) {
							result += data[offset + stride * (vBand.endIndex - startIndex)].Conjugate();
						}
						else if (startIndex-1 == vBand.endIndex) {
							result += 1d;
						}
						
					}
					else if (vBand.unit == UnitElementPosition.First) {
						if (vBand.startIndex == startIndex) {
							result += 1d;
						}
						else if (startIndex < vBand.startIndex && endIndex >= vBand.startIndex) {
							result += data[offset + stride * (vBand.startIndex - startIndex - 1)].Conjugate();
						}
					}
				}
				else { // Unit last
					if (vBand.endIndex > endIndex && vBand.startIndex <= endIndex) {
						result += vBand.data[vBand.offset + vBand.stride * (endIndex - vBand.startIndex)];
					}

					if (vBand.unit == UnitElementPosition.First) {
						if (startIndex < vBand.startIndex && endIndex >= vBand.startIndex) {
							result += data[offset + stride * (vBand.startIndex - startIndex - 1)].Conjugate();
						}
						else if (vBand.startIndex - 1 == endIndex) {
							result += 1d;
						}
					}
					else if (vBand.unit == UnitElementPosition.Last) {
						if (vBand.endIndex == endIndex) {
							result += 1d;
						}
						else if (endIndex > vBand.endIndex && startIndex <= vBand.endIndex) {
							result += data[offset + stride * (vBand.endIndex - startIndex)].Conjugate();
						}
					}
				}

				return result;
			}
			
			else {
				// Calculate manually
				DoubleComplex sum = DoubleComplex.Zero;
				int srcIndex = offset;
				for (int i = this.startIndex; i < this.endIndex; i++) {
					// Outside the band this vector is zero, so only band positions contribute,
					// plus the unit below.
					sum += data[srcIndex].Conjugate() * vector[i];
					srcIndex += stride;
				}

				// Add special values
				switch (this.unit) {
					case UnitElementPosition.First:
						// The unit's conjugate is one, so the other component is added unscaled.
						sum += vector[this.startIndex - 1];
						break;
					case UnitElementPosition.Last:
						sum += vector[this.endIndex];
						break;
					default:
						break;
				}
				return sum;
			}
		}

		/// <summary>
		/// Returns the p-norm of the current vector.
		/// </summary>
		/// <param name="order">The order of the norm (≥ 1).</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="order" /> is less than 1.</exception>
		protected override double NormInternal(int order) {
			double temp = 0;
			// The unit entry contributes 1 to the p-th power sum, since 1^p is 1, but only when
			// its position lies inside the vector.
			if (unit == UnitElementPosition.First && startIndex > 0 ||
			   unit == UnitElementPosition.Last && endIndex < length) {
				temp = 1;
			}

			double result;
			if (order == 2) {
				result = ComplexKernel.Level1.Dznrm2(endIndex - startIndex, this.data, offset, stride);
				if (temp > 0)
					return Math.Sqrt(1 + result * result);
				else
					return result;
			}

			int srcIndex = offset;
			for (int i = 0; i < endIndex - startIndex; i++) {
				temp += ElementaryFunctions.Pow(data[srcIndex].Modulus, order);
				srcIndex += stride;
			}
			// Zeros outside the band add nothing, so only the band and the unit are summed.
			return Math.Pow(temp, 1.0/order);
		}

		/// <summary>
		/// Returns the p-norm of the current vector.
		/// </summary>
		/// <param name="order">The order of the norm (≥ 1).</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="order" /> is less than 1.</exception>
		protected override double NormInternal(double order) {
			double result = 0;

			if (unit == UnitElementPosition.First && startIndex > 0 ||
				unit == UnitElementPosition.Last && endIndex < length) {
				result = 1;
			}

			if (order == 2) {
				double epressed = ComplexKernel.Level1.Dznrm2(endIndex - startIndex, data, offset, stride);
				if (result > 0) {
					double r = Math.Sqrt(1 + epressed * epressed);
					return r;
				}
				else {
					return epressed;
				}
			}

			for (int count = 0, index = offset; count < endIndex - startIndex; count++, index += stride) {
				result += Math.Pow(data[index].Modulus, order);
			}
			
			return Math.Pow(result, 1.0 / order);
		}

		/// <summary>
		/// Returns the 1-norm of the vector.
		/// </summary>
		public override double OneNorm() {
			int index = offset;
			double result = 0; 

			// The unit contributes |1| = 1 when its position lies inside the vector.
			if (unit == UnitElementPosition.First && startIndex > 0 ||
				unit == UnitElementPosition.Last && endIndex < length) {
				result = 1;
			}

			for (int count = 0; count < endIndex-startIndex; count++) {
				result += data[index].Modulus;
				index += stride;
			}
			return result;
		}

		/// <summary>
		/// Returns the absolute maximal component of this vector.
		/// </summary>
		/// <returns>max abs (x)</returns>
		public override double AbsoluteMax() {
			// An empty band leaves only the unit entry, if present, as a nonzero component.
			if (endIndex == this.startIndex) {
				if (unit == UnitElementPosition.None) {
					return 0;
				}
				else if (unit == UnitElementPosition.First && this.startIndex > 0) {
					return 1;
				}
				else if (unit == UnitElementPosition.Last && endIndex < length) {
					return 1;
				}
			}
			double result;
			int startIndex, j = offset;
			// A band starting after position 0 means that a zero, or a First unit, precedes it, so
			// the running maximum is seeded with 0 or 1 instead of a band element.
			if (this.startIndex > 0) {
				if (unit == UnitElementPosition.First) {
					result = 1;
				}
				else {
					result = 0;
				}
				startIndex = 0;
			}
			else {
				result = data[offset].Modulus;
				startIndex = 1;
				j += stride;
			}
			for (int i = startIndex; i < endIndex - this.startIndex; i++) {
				if (data[j].Modulus > result) result = data[j].Modulus;
				j += stride;
			}

			// A Last unit inside the vector has modulus 1, so it raises any smaller maximum to 1.
			if (result < 1 && unit == UnitElementPosition.Last && this.endIndex < length) {
				return 1;
			}
			else if (result < 0 && this.endIndex < length) {
				return 0;
			}
			return result;
		}

		/// <summary>
		/// Returns the absolute minimal component of this vector.
		/// </summary>
		/// <returns>min abs (x)</returns>
		public override double AbsoluteMin() {
			if (endIndex == this.startIndex) {
				if (length == 1) {
					if (unit == UnitElementPosition.First && this.startIndex > 0) {
						return 1;
					}
					else if (unit == UnitElementPosition.Last && endIndex < length) {
						return 1;
					}
				}
				return 0;
			}
			double result;
			int j = offset, startIndex = 0;
			// Positions before the band are zero, so the minimum is 0, unless the only such
			// position holds the First unit.
			if (this.startIndex > 0) {
				if (unit == UnitElementPosition.First && this.startIndex == 1) {
					result = 1;
					startIndex = 0;
				}
				else {
					return 0;
				}
			}
			else {
				result = data[offset].Modulus;
				startIndex = 1;
				j += stride;
			}
			// Continues the scan over the remaining band elements.
			for (int i = startIndex; i < endIndex - this.startIndex; i++) {
				if (data[j].Modulus < result) result = data[j].Modulus;
				j += stride;
			}

            if (this.unit == UnitElementPosition.Last) {
                if (this.endIndex < length - 1) {
                    return 0;
                }
                else if (result > 1) {
                    return 1;
                }
            }
			else if (result > 0 && endIndex < length) {
				return 0;
			}

			return result;
		}

		/// <summary>
		/// Returns the index of the component of this vector with the largest absolute value.
		/// </summary>
		/// <returns>argmax|x|</returns>
		public override int AbsoluteMaxIndex() {
			if (endIndex == startIndex) {
				if (unit == UnitElementPosition.None) {
					return 0;
				}
				else if (unit == UnitElementPosition.First && startIndex > 0) {
					return startIndex - 1;
				}
				else if (unit == UnitElementPosition.Last && endIndex < length) {
					return endIndex;
				}
			}
			// result is relative to the band start and is shifted by startIndex on return.
			int result = 0;
			double max = data[offset].Modulus;
			for (int i = 1; i < endIndex - startIndex; i++) {
				double temp = data[offset + i * stride].Modulus;
				if (temp > max) {
					max = temp;
					result = i;
				}
			}

			// A unit of modulus 1 wins when every band element is smaller, and its index is
			// returned.
			if (max < 1 && unit != UnitElementPosition.None) {
				if (unit == UnitElementPosition.First && startIndex > 0)
					return startIndex - 1;
				else if (unit == UnitElementPosition.Last && endIndex < length)
					return endIndex;
			}
			return result + startIndex;
		}

		/// <summary>
		/// Returns the index of the component of this vector with the smallest absolute value.
		/// </summary>
		/// <returns>argmin|x|</returns>
		public override int AbsoluteMinIndex() {
			if (endIndex == startIndex) {
				if (length > 1) {
					if (unit == UnitElementPosition.First && startIndex == 1) {
						return 1;
					}
					else if (unit == UnitElementPosition.Last && endIndex == 0) {
						return 1;
					}
				}
				return 0;
			}
			int result = 0;
			double min;
			int start, j = offset;
			// Any zero position before the band gives minimum 0 at index 0, unless position 0
			// holds the First unit.
			if (this.startIndex > 0) {
				if (this.startIndex == 1 && unit == UnitElementPosition.First) {
					min = 1;
					start = 0;
				}
				else {
					return 0;
				}
			}
			else {
				min = data[offset].Modulus;
				start = 1;
				j += stride;
			}
			for (int i = start; i < endIndex - this.startIndex; i++) {
				if (data[j].Modulus < min) {
					min = data[j].Modulus;
					result = startIndex + i;
				}
				j += stride;
			}

			if (unit == UnitElementPosition.Last) {
				if (min > 1 && endIndex == length-1) {
					return endIndex;
				}
				else if (min > 0 && endIndex < length - 1)
					return endIndex + 1;
			}
			else if (min > 0 && endIndex < length) {
				return endIndex;
			}

			return result;
		}

		/// <summary>
		/// Gets a subvector.
		/// </summary>
		/// <param name="startIndex">The start index of the subvector.</param>
		/// <param name="endIndex">The end index of the subvector.</param>
		/// <param name="stride">The stride (spacing) of the components of the subvector.</param>
		/// <returns>The subvector.</returns>
		public override ComplexVector GetSubvector(int startIndex, int endIndex, int stride) {
			if (startIndex < 0 || startIndex > length) {
				ThrowException.ArgumentOutOfRange("startIndex");
			}
			if (endIndex > length || endIndex < 0) {
				ThrowException.ArgumentOutOfRange("endIndex");
			}

			int resultLength = 1 + (endIndex - startIndex);

			if (stride == 1) {
				// A window that starts before the band becomes a band vector offset by the leading
				// zeros, or a constant zero vector if it never reaches the band.
				if (startIndex < this.startIndex) {
					int lead = this.unit == UnitElementPosition.First ? 1 : 0;
					int tail = this.unit == UnitElementPosition.Last && this.endIndex - startIndex < resultLength ? 1 : 0;
					if (startIndex + resultLength <= this.startIndex - lead) {
						return new ComplexConstantVector(resultLength, DoubleComplex.Zero);
					}
					else {
						// reuseComponentArray is true here, so the subvector shares this vector's
						// storage and writes through it are visible in both.
						return new ComplexBandVector(resultLength, this.startIndex - startIndex - lead, Math.Min(resultLength, this.endIndex - startIndex + tail) - 1,
						  tail == 0 && this.unit == UnitElementPosition.Last ? UnitElementPosition.None : this.unit, this.data, this.offset, this.stride, true);
					}
				}
				else if (startIndex < this.endIndex) {
					int o = offset + (startIndex - this.startIndex) * this.stride;
					if (startIndex + resultLength < this.endIndex) {
						// A window that lies entirely within the band is a plain view over the
						// same storage.
						return new ComplexGeneralVector(resultLength, data, o, this.stride);
					}
					else {
						bool lastInside = this.unit == UnitElementPosition.Last && startIndex + resultLength > this.endIndex;
						return new ComplexBandVector(resultLength, 0, this.endIndex - startIndex - (lastInside ? 0 : 1), lastInside ? this.unit : UnitElementPosition.None, data, o, this.stride, true);
					}
				}
				else {
					return new ComplexConstantVector(resultLength, DoubleComplex.Zero);
				}
			}
			else {
				// Strided windows go through the base implementation.
				return base.GetSubvector(startIndex, endIndex, stride);
			}
		}

		/// <summary>
		/// Applies a given function to the components of this vector in-place.
		/// </summary>
		/// <param name="function">The function to apply.</param>
		/// <returns>A reference to this vector object.</returns>
		public override ComplexVector Apply(ComplexFunction function) {
			if (function == null) {
				ThrowException.ArgumentNull("function");
			}
			// The loop stops at the first physical slot past the band. Stepping by stride reaches
			// this slot exactly for positive and negative strides.
			int e = offset + stride * (endIndex - startIndex);
			int index = offset;
			while (index != e) {
				// Only stored elements are transformed. The zeros and the unit entry are left as
				// they are, even if the function does not map them to themselves.
				data[index] = function(data[index]);
				index += stride;
			}
			return this;
		}

		/// <summary>
		/// Gets a vector that holds the real parts of the components.
		/// </summary>
		public override Vector GetRealPart() {
			int ss = startIndex, se = endIndex;
			if (unit == UnitElementPosition.First && ss > 0) {
				ss--;
			}
			else if (unit == UnitElementPosition.Last && se < length) {
				se++;
			}
			double[] result = new double[se - ss];
			int srcIndex = offset;
			for (int i = startIndex - ss; i < endIndex - ss; i++) {
				result[i] = data[srcIndex].Re;
				srcIndex += stride;
			}
			if (ss < startIndex) {
				result[0] = 1;
			}
			else if (se > endIndex) {
				result[result.Length - 1] = 1;
			}

			// The result covers the band and the unit position as a stored one, and it owns the new array.
			return new BandVector(length, ss, se - 1, result, 0, 1, true);
		}

		/// <summary>
		/// Gets a vector that holds the imaginary parts of the components.
		/// </summary>
		public override Vector GetImaginaryPart() {
			double[] result = new double[endIndex - startIndex];
			int srcIndex = offset;
			for (int i = 0; i < result.Length; i++) {
				result[i] = data[srcIndex].Im;
				srcIndex += stride;
			}

			return new BandVector(length, startIndex, endIndex - 1, result, 0, 1, true);
		}

		/// <summary>
		/// Swaps two vectors.
		/// </summary>
		/// <param name="vector1">The first vector.</param>
		/// <param name="vector2">The second vector.</param>
		public static void Swap(ComplexBandVector vector1, ComplexBandVector vector2) {
			if (vector1 == null) {
				ThrowException.ArgumentNull("vector1");
			}
			if (vector2 == null) {
				ThrowException.ArgumentNull("vector2");
			}

			if (vector2.length != vector1.length) {
				ThrowException.LengthMismatch("vector1","vector2");
			}
			// Both vectors need identical band bounds and unit position, because only stored
			// elements are exchanged.
			if (vector1.startIndex != vector2.startIndex || vector1.endIndex != vector2.endIndex) {
				throw new ComponentReadOnlyException();
			}
			if (vector1.unit != vector2.unit) {
				throw new ComponentReadOnlyException();
			}

			ComplexKernel.Level1.Zswap(vector1.endIndex - vector1.startIndex, vector1.data, vector1.offset, vector1.stride, vector2.data, vector2.offset, vector2.stride);
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>
		/// true if the specified object is equal to the current object; otherwise, false.
		/// </returns>
		/// <remarks>
		/// This implementation only tests object identity. For arithmetic equality, use
		/// the <see cref="Vector.ArithmeticEquals"/> method.
		/// </remarks>
		public override bool Equals(object obj) {
			return base.Equals(obj);
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode() {
			return base.GetHashCode();
		}

		#region ICloneable Members

		object ICloneable.Clone() {
			return this.Clone();
		}

		/// <summary>
		/// Clones the vector with the given cloning method.
		/// </summary>
		/// <param name="method">The cloning method.</param>
		/// <returns>A clone of the vector.</returns>
		public override ComplexVector Clone(CloningMethod method) {
			switch (method) {
				case CloningMethod.Exact:
					// Keeps the same band with compact storage, then copies the unit setting so
					// that the unit stays read-only.
					ComplexBandVector b1 = new ComplexBandVector(length, startIndex, endIndex-1);
					ComplexKernel.Level1.Zcopy(endIndex - startIndex, data, offset, stride, b1.data, 0, 1);
					b1.unit = this.unit;
					return b1;
				case CloningMethod.NonzeroComponentsWritable:
					// Widens the band by one slot to cover the unit position, so that the unit
					// becomes an ordinary writable entry in the clone.
					int ss = startIndex, se = endIndex;
					if (unit == UnitElementPosition.First && ss > 0) {
						ss--;
					}
					else if (unit == UnitElementPosition.Last && se < length) {
						se++;
					}
					ComplexBandVector result = new ComplexBandVector(length, ss, se - 1);
					// Band values are shifted by one slot in the clone when the band was widened
					// at the front.
					ComplexKernel.Level1.Zcopy(endIndex - startIndex, data, offset, stride, result.data, startIndex - ss, 1);
					if (unit == UnitElementPosition.First) {
						result.data[0] = DoubleComplex.One;
					}
					else if (unit == UnitElementPosition.Last) {
						result.data[this.endIndex - ss] = DoubleComplex.One;
					}

					return result;
				case CloningMethod.AllComponentsWritable:
					return ToGeneralVector();
				default:
					ThrowException.ArgumentOutOfRange("method");
					return null;
			}
			
		}

		#endregion

		#region IEnumerable<DoubleComplex> Members

		/// <summary>
		/// Returns an enumerator that iterates through the components of the vector.
		/// </summary>
		/// <returns>An enumerator of the components.</returns>
		public override IEnumerator<DoubleComplex> GetEnumerator() {
			return new ComplexBandVectorEnumerator(this);
		}
		#endregion

		#region IComplexStorage Members

		/// <summary>
		/// Gets the physical array that holds the components.
		/// </summary>
		DoubleComplex[] IComplexStorage.StorageArray {
			get { return data; }
		}

		/// <summary>
		/// Gets the offset of the first physical element used by the vector.
		/// </summary>
		int IComplexStorage.StorageOffset {
			get { return offset; }
		}

		/// <summary>
		/// Gets the spacing between the entities in the physical array.
		/// </summary>
		int IComplexStorage.StorageIncrement {
			get { return stride; }
		}

		#endregion
	}
}
