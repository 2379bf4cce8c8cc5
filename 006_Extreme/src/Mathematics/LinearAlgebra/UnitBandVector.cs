using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using Extreme;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a vector over a contiguous range of elements of a Double[] array with a unit
    /// element before or after the range of elements referenced in the array.
    /// </summary>
    /// <threadsafety static="true" instance="true" />
    [Serializable]
    sealed class UnitBandVector : Vector, ICloneable, IEnumerable, ISerializable, IDoubleStorage
    {
        /// <summary>
        /// Position in data of the element at startIndex; the stored band runs from here in steps
        /// of stride.
        /// </summary>
        internal int offset;
        internal double[] data;
        internal int startIndex;
        /// <summary>
        /// Exclusive upper bound of the stored band; the public EndIndex property reports endIndex
        /// - 1.
        /// </summary>
        internal int endIndex;
        /// <summary>
        /// Where the implicit one lies: at startIndex - 1 for First, at endIndex for Last, nowhere
        /// for None.
        /// </summary>
        internal UnitElementPosition unit;

        /// <summary>
        /// Writes every component of the full length: zeros before the band, the implicit one, the
        /// stored values, the trailing one, then trailing zeros.
        /// </summary>
        protected internal override void ToStringInternal(StringBuilder sb, string format, IFormatProvider provider)
        {
            if (format == null) format = "F14";
            if (provider == null) provider = NumberFormatInfo.CurrentInfo;

            sb.Append('[');
            string zero = (0.0).ToString(format, provider);
            int i = 0;
            int last = startIndex;
            // With a leading one, the zero run stops one short so the one takes index startIndex -
            // 1.
            if (unit == UnitElementPosition.First)
                last--;
            for (i = 0; i < last; i++)
            {
                if (i > 0)
                    sb.Append(',');
                sb.Append(zero);
            }
            if (unit == UnitElementPosition.First)
            {
                // i counts written components, so a comma precedes each one except the first.
                if (i++ > 0) sb.Append(',');
                sb.Append(1.0.ToString(format, provider));
            }
            int index = offset;
            int count = endIndex;
            // Stored values fill indices up to endIndex; the loop starts at i, which equals
            // startIndex at this point.
            while (i < count)
            {
                if (i > 0)
                    sb.Append(',');
                sb.Append(data[index].ToString(format, provider));
                index += stride;
                i++;
            }
            if (unit == UnitElementPosition.Last)
            {
                if (i++ > 0) sb.Append(',');
                sb.Append(1.0.ToString(format, provider));
            }
            // Zero padding up to the declared length of the vector.
            while (i < length)
            {
                if (i > 0)
                    sb.Append(',');
                sb.Append(zero);
                i++;
            }
            sb.Append(']');
        }

        #region Fields

        /// <summary>
        /// Distance in data between consecutive stored elements; it may be negative.
        /// </summary>
        internal int stride = 1;

        #endregion // Fields

        #region Constructors and destructor

        /// <summary>
        /// startIndex and endIndex arrive inclusive and include the unit element. They are
        /// converted to the stored band. For example, (start 2, end 5, First) keeps indices 3 to 5
        /// in data, so startIndex is 3 and endIndex is 6; with Last the stored band is 2 to 4.
        /// </summary>
        internal UnitBandVector(int length, int startIndex, int endIndex, 
            UnitElementPosition unit, double[] components, int offset, int stride, bool reuseComponentArray)
            : base(length)
        {
            this.data = components;
            this.offset = offset;
            this.stride = stride;
            this.startIndex = startIndex;
            // endIndex is kept exclusive from here on.
            this.endIndex = endIndex + 1;
            this.unit = unit;
            // The unit element belongs to the requested range but is not stored, so the range
            // shrinks by one at the unit's end.
            if (unit == UnitElementPosition.First)
                this.startIndex++;
            else if (unit == UnitElementPosition.Last)
                this.endIndex--;

            // Checks that the last stored element, at offset + stride * (count - 1), lies inside
            // components. A count of zero makes this check the element before offset.
            if (stride > 0 && offset + stride*(this.endIndex - this.startIndex - 1) >= components.Length)
                ThrowException.ArgumentOutOfRange("length");
            // A negative stride walks backward from offset, so the last stored element must not go
            // below zero.
            if (stride < 0 && offset + stride*(this.endIndex - this.startIndex - 1) < 0)
                ThrowException.ArgumentOutOfRange("length");

            // Without reuse, the band is compacted into a private array with offset 0 and stride
            // 1.
            if (!reuseComponentArray)
                CloneData();
        }
      
        /// <summary>
        /// The serialized data holds only the stored band, packed contiguously. Offset keeps its
        /// default of zero and stride is reset to one.
        /// </summary>
        private UnitBandVector(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            startIndex = info.GetInt32("startIndex");
            // The stored value is the exclusive end written by GetObjectData, so no +1 is applied
            // here.
            endIndex = info.GetInt32("endIndex");
            // The unit position is read back as an Int32 into the enum.
            unit = (UnitElementPosition)info.GetInt32("unitPosition");
            data = (double[])info.GetValue("data", typeof(double[]));
            stride = 1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitBandVector"/> class of the specified length.
        /// </summary>
        /// <param name="length">The length of the new vector.</param>
        /// <param name="startIndex">The index of the first nonzero component.</param>
        /// <param name="endIndex">The index of the last nonzero component.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///		<para><paramref name="length"/> is less than 0.</para> 
        ///		<para>-or-</para>
        ///		<para><paramref name="startIndex"/> is negative or greater than or equal to <paramref name="length"/>.</para>
        ///		<para>-or-</para>
        ///		<para><paramref name="endIndex"/> is negative or greater than or equal to <paramref name="length"/>.</para>
        /// </exception>
        public UnitBandVector(int length, int startIndex, int endIndex)
            : base(length)
        {
            if (length < 0)
                ThrowException.ArgumentOutOfRange("length");
            if (startIndex < 0 || startIndex >= length)
                ThrowException.ArgumentOutOfRange("startIndex");
            if (endIndex < 0 || endIndex >= length)
                ThrowException.ArgumentOutOfRange("endIndex");

            this.startIndex = startIndex;
            // The inclusive endIndex argument becomes the exclusive field.
            this.endIndex = 1 + endIndex;

            // startIndex greater than endIndex + 1 would produce a negative array size here.
            this.data = new double[this.endIndex - startIndex];
        }

        /// <summary>
        /// Copies components, starting at position 0 with stride 1, into a private array.
        /// </summary>
        public UnitBandVector(int length, int startIndex, int endIndex, double[] components)
            : this(length, startIndex, endIndex, UnitElementPosition.None, components, 0, 1, false) { }
        /// <summary>
        /// With reuseComponentArray true, the vector shares components and writes through to it.
        /// </summary>
        public UnitBandVector(int length, int startIndex, int endIndex, double[] components, bool reuseComponentArray)
            : this(length, startIndex, endIndex, UnitElementPosition.None, components, 0, 1, reuseComponentArray) { }

        #endregion // Constructors and destructor

        #region Methods

        /// <summary>
        /// Returns the sum of the components of this vector.
        /// </summary>
        /// <returns>The sum of the components of this vector.</returns>
        public override double GetSum()
        {
            double result = 0;
            // The implicit one always counts toward the sum, whenever a unit position is set.
            if (unit == UnitElementPosition.First || unit == UnitElementPosition.Last)
                result += 1;
            int index = offset;
            for (int i = startIndex; i < endIndex; ++i)
            {
                result += data[index];
                index += stride;
            }
            return result;
        }

        /// <summary>
        /// Returns the components of <see cref="Vector"/> in an array.
        /// </summary>
        /// <returns>
        /// An array of <see cref="Double"/> containing the components.
        /// </returns>
        /// <remarks>
        ///   <para>The returned array is a copy of the internal array representation of the vector. Any
        ///   changes made to this copy will not be reflected in the vector instance.</para>
        /// </remarks>
        public override double[] GetComponents()
        {
            double[] components = new double[length];
            // With a contiguous band, a single block copy is enough.
            if (stride == 1)
                Array.Copy(data, offset, components, startIndex, endIndex - startIndex);
            else
            {
                int index = offset;
                for (int i = startIndex; i < endIndex; ++i)
                {
                    components[i] = data[index];
                    index += stride;
                }
            }

            // The unit element lies just outside the stored band, at startIndex - 1 or at
            // endIndex.
            if (unit == UnitElementPosition.First)
                components[startIndex - 1] = 1;
            else if (unit == UnitElementPosition.Last)
                components[endIndex] = 1;

            return components;
        }

        /// <summary>
        /// Only stored elements can be written; the implicit zeros and the unit element are fixed.
        /// </summary>
        public override bool IsComponentWritable(int index)
        {
            return index >= startIndex && index < endIndex;
        }

        /// <summary>
        /// Index of the first stored (writable) element, which is not the unit element.
        /// </summary>
        public int StartIndex
        {
            get { return startIndex; }
        }

        /// <summary>
        /// Inclusive index of the last stored element.
        /// </summary>
        public int EndIndex
        {
            get { return endIndex - 1; }
        }

        /// <summary>
        /// Returns the component at the specified index.
        /// </summary>
        /// <param name="index">The index of the component to return.</param>
        /// <returns>
        ///   The component at the specified index.
        /// </returns>
        public override double GetValue(int index)
        {
            // Indices above endIndex are zero whatever the unit position. Index endIndex itself
            // still reaches the unit check.
            if (index > endIndex)
                return 0;
            if (unit == UnitElementPosition.First)
            {
                if (index == startIndex - 1)
                    return 1;
            }
            else if (unit == UnitElementPosition.Last && index == endIndex)
                return 1;

            if (index < startIndex || index >= endIndex)
                return 0;
            // Stored element: the index relative to startIndex is scaled by stride from offset.
            return data[offset + stride * (index - startIndex)];
        }

        /// <summary>
        /// Sets the component at the specified index.
        /// </summary>
        /// <param name="value">The value to assign.</param>
        /// <param name="index">The index at which to store the value.</param>
        /// <exception cref="ComponentReadOnlyException">
        ///   The component at the specified index is read-only.
        /// </exception>
        public override void SetValue(double value, int index)
        {
            if (index < startIndex)
                throw new ComponentReadOnlyException();
            if (index >= endIndex)
                throw new ComponentReadOnlyException();

            data[offset + stride * (index - startIndex)] = value;
        }

        /// <summary>
        /// Makes a copy of the component array, if the components do not occupy the entire array.
        /// </summary>
        /// <remarks>
        /// This method must be implemented by all derived classes that use an array of
        /// components to store vector components.
        /// </remarks>
        public override void CloneData()
        {
            double[] copy = new double[endIndex - startIndex];
            int index = offset;
            for (int i = 0; i < copy.Length; i++)
            {
                copy[i] = data[index];
                index += stride;
            }
            // The layout fields are updated only after the copy, because the copy loop reads them
            // through the old layout.
            stride = 1;
            offset = 0;
            data = copy;
        }

        /// <summary>
        /// Returns a <see cref="GeneralVector"/> object that represents the same vector as this
        /// vector instance.
        /// </summary>
        /// <returns>A <see cref="GeneralVector"/> version of this vector.</returns>
        public override GeneralVector ToGeneralVector()
        {
            GeneralVector result = new GeneralVector(length);
            int index = offset;
            for (int i = startIndex; i < endIndex; i++)
            {
                result.data[i] = data[index];
                index += stride;
            }
            // Guards keep startIndex - 1 and endIndex inside the result array.
            if (unit == UnitElementPosition.First && startIndex > 0)
                result.data[startIndex - 1] = 1;
            else if (unit == UnitElementPosition.Last && endIndex < length)
                result.data[endIndex] = 1;
            return result;
        }

        /// <summary>
        /// Copies the components of the vector to the end of a specified vector, starting at the
        /// specified target vector index.
        /// </summary>
        /// <param name="vector">The vector to copy to.</param>
        /// <param name="index">The target vector starting index.</param>
        /// <returns>The value of parameter <c>vector</c>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than 0.</exception>
        /// <exception cref="ArgumentException"><paramref name="vector"/> is not long enough to hold all the elements of this vector.</exception>
        public override Vector CopyTo(Vector vector, int index)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");
            if (index < 0)
                ThrowException.ArgumentOutOfRange("index");
            if (index + length > vector.length)
                throw Vector.NotLongEnough("vector");

            GeneralVector generalVector = vector as GeneralVector;

            if (null != generalVector)
                return CopyTo(generalVector, index);
            else
                return base.CopyTo(vector, index);
        }

        /// <summary>
        /// Here startIndex is the target position in g; this.startIndex is the band start of this
        /// vector.
        /// </summary>
        Vector CopyTo(GeneralVector g, int startIndex)
        {
            // Zeros in front
            int i;
            // Position in g.data of target component startIndex, allowing for g's own offset and
            // stride.
            int gIndex = g.offset + g.stride * startIndex;
            for (i = 0; i < this.startIndex; i++)
            {
                g.data[gIndex] = 0;
                gIndex += g.stride;
            }
            // The leading one overwrites the last zero written, one stride back, at component
            // startIndex - 1.
            if (unit == UnitElementPosition.First)
                g.data[gIndex - g.stride] = 1;

            // Copy if necessary
            Kernel.Level1.Dcopy(endIndex - this.startIndex, data, this.StorageOffset, this.stride, g.data, gIndex, g.stride);
            // Moves gIndex past the copied band to the first trailing component.
            gIndex += g.stride * (this.endIndex - this.startIndex);

            // Zeros in back
            if (unit == UnitElementPosition.Last)
            {
                g.data[gIndex] = 1;
                gIndex += g.stride;
                // Counts the trailing one so the zero fill below does not write past it.
                i++;
            }
            // Brings i up to the component count written so far before the trailing zeros.
            i += this.endIndex - this.startIndex;
            while (i < length)
            {
                g.data[gIndex] = 0;
                gIndex += g.stride;
                i++;
            }

            return g;
        }

        /// <summary>
        /// Copies into a band vector, which fails if this band does not fit inside b's band shifted
        /// by index.
        /// </summary>
        Vector CopyTo(BandVector b, int index)
        {
            if (startIndex < b.startIndex - index)
                throw new ComponentReadOnlyException();
            if (endIndex > b.endIndex - index)
                throw new ComponentReadOnlyException();

            // Zeros in front
            int i;
            int bIndex = b.offset;
            for (i = b.startIndex; i < startIndex + index; i++)
            {
                b.data[bIndex] = 0;
                bIndex += b.stride;
            }

            // Copy if necessary
            Kernel.Level1.Dcopy(endIndex - startIndex, data, offset, stride, b.data, bIndex, b.stride);
            bIndex += b.stride * (endIndex - startIndex);

            // Zeros in back
            for (i = index + endIndex; i < b.endIndex; i++)
            {
                b.data[bIndex] = 0;
                bIndex += b.stride;
                index++;
            }

            return b;
        }

        /// <summary>
        /// Copies the components of the vector to an array.
        /// </summary>
        /// <param name="array">The array to copy to.</param>
        /// <exception cref="ArgumentNullException"><paramref name="array"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="array"/> is not long enough to hold all the components of the vector.</exception>
        public override void CopyTo(double[] array)
        {
            if (array == null)
                ThrowException.ArgumentNull("array");
            if (length > array.Length)
                throw Vector.NotLongEnough("array");

            // i holds its value after the loop, so the band copy and zero fill continue from
            // startIndex.
            int i;
            for (i = 0; i < startIndex; i++)
                array[i] = 0;

            Kernel.Level1.Dcopy(endIndex - startIndex, data, offset, stride, array, startIndex, 1);
            i += endIndex - startIndex;

            for (; i < array.Length; i++)
                array[i] = 0;

            // The unit element is written last, so the zero fill does not overwrite it.
            if (unit == UnitElementPosition.First)
                array[startIndex - 1] = 1;
            else if (unit == UnitElementPosition.Last)
                array[endIndex] = 1;
        }
        /// <summary>
        /// Sets all values in a specified range to the specified value.
        /// </summary>
        /// <param name="value">The value that the specified range of values 
        /// are to be set to.</param>
        /// <returns>The vector itself.</returns>
        public override Vector SetValue(double value)
        {
            // With contiguous storage, indexing runs directly from offset.
            if (stride == 1)
            {
                for (int i = offset; i < offset + endIndex - startIndex; i++)
                    data[i] = value;
            }
            else
            {
                int index = offset;
                for (int i = 0; i < endIndex - startIndex; i++)
                {
                    data[index] = value;
                    index += stride;
                }
            }
            return this;
        }
        /// <summary>
        /// Adds a specified factor of a vector to this vector.
        /// </summary>
        /// <param name="factor">The multiplication factor for <c>vector</c>.</param>
        /// <param name="vector">The vector to add to this vector, once multiplied 
        /// by <paramref name="factor"/>.</param>
        /// <returns>
        /// The value of this <see cref="Vector"/> object.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is <c>null</c>.</exception>
        /// <exception cref="LengthMismatchException">
		/// 	<paramref name="vector"/> must have the same length as this <see cref="Vector"/> object.
		/// </exception>
        /// <exception cref="ComponentReadOnlyException">
        /// 	This <see cref="Vector"/> object is read-only. For more information see <see cref="Vector"/>.
        /// </exception>
        public override Vector Add(double factor, Vector vector)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");

            return base.Add(factor, vector);
        }
        /// <summary>
        /// Multiplies all elements with a specified factor.
        /// </summary>
        /// <param name="factor">The value to multiply all elements by.</param>
        /// <returns>
        /// The value of this <see cref="Vector"/> object.
        /// </returns>
        /// <exception cref="ComponentReadOnlyException">
        /// 	This <see cref="Vector"/> object is read-only. For more information see <see cref="Vector.IsReadOnly"/>.
        /// </exception>
        public override Vector Multiply(double factor)
        {
            if (factor == 1)
                return this;
            else
                throw new ComponentReadOnlyException();
        }
        /// <summary>
        /// Returns the dot product (scalar product, inner product) of the vector with the specified vector.
        /// </summary>
        /// <param name="vector">
		/// The numeric vector to compute the dot product with. It must have the same length as
        /// this vector.
		/// </param>
		/// <returns>
		/// The dot product of the vector with the specified vector.
		/// </returns>
		/// <exception cref="LengthMismatchException">
		/// 	<paramref name="vector"/> must have the same length as this vector.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// 	<paramref name="vector"/> is <c>null</c>.
		/// </exception>
        public override double DotProduct(Vector vector)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");
            if (this.length != vector.length)
                ThrowException.LengthMismatch("vector");

            BandVector bv = vector as BandVector;
            UnitBandVector ubv = vector as UnitBandVector;

            // The casts to object force reference comparisons on the null tests.
            if (null != (object)bv)
            {
                // Only the overlap of the two stored bands contributes to the strided dot product.
                int effectiveStart = Math.Max(startIndex, bv.startIndex);
                int effectiveEnd = Math.Min(endIndex, bv.endIndex);

                double partial;
                // Bands that do not overlap give an empty kernel call, so the partial starts at
                // zero.
                if (effectiveStart >= effectiveEnd)
                    partial = 0;
                else
                {
                    partial = Kernel.Level1.Ddot(effectiveEnd - effectiveStart,
                        bv.data, bv.offset + bv.stride * (effectiveStart - bv.startIndex), bv.stride,
                        data, offset + stride * (effectiveStart - startIndex), stride);
                }
                // The unit element, 1 times the other vector's value at that index, is added when
                // bv stores that index.
                switch (unit)
                {
                    case UnitElementPosition.First:
                        if (bv.startIndex < startIndex && bv.endIndex >= startIndex)
                            partial += bv.data[bv.offset + bv.stride * (startIndex - bv.startIndex - 1)];
                        break;
                    // For None, endIndex is not a unit position, so nothing is added.
                    case UnitElementPosition.Last:
                        if (bv.endIndex > endIndex && bv.startIndex <= endIndex)
                            partial += bv.data[bv.offset + bv.stride * (endIndex - bv.startIndex)];
                        break;
                }
                return partial;
            }
            else if (null != (object)ubv)
            {
                int effectiveStart = Math.Max(startIndex, ubv.startIndex);
                int effectiveEnd = Math.Min(endIndex, ubv.endIndex);

                double partial;
                if (effectiveStart >= effectiveEnd)
                    partial = 0;
                else
                {
                    partial = Kernel.Level1.Ddot(effectiveEnd - effectiveStart,
                        ubv.data, ubv.offset + ubv.stride * (effectiveStart - ubv.startIndex), ubv.stride,
                        data, offset + stride * (effectiveStart - startIndex), stride);
                }
                switch (unit)
                {
                    case UnitElementPosition.First:
                        if (ubv.startIndex < startIndex && ubv.endIndex >= startIndex)
                            partial += ubv.data[ubv.offset + ubv.stride * (startIndex - ubv.startIndex - 1)];

                        // The other vector's trailing one at ubv.endIndex meets this vector's
                        // stored value or its leading one.
                        if (ubv.unit == UnitElementPosition.Last)
                        {
                            if (endIndex > ubv.endIndex && startIndex <= ubv.endIndex)
                                partial += data[offset + stride * (ubv.endIndex - startIndex)];
                            else if (startIndex - 1 == ubv.endIndex)
                                partial += 1;
                        }
                        else if (ubv.unit == UnitElementPosition.First)
                        {
                            // Both leading ones sit at the same index, so they contribute 1 * 1.
                            if (ubv.startIndex == startIndex)
                                partial += 1;
                            else if (startIndex < ubv.startIndex && endIndex >= ubv.startIndex)
                                partial += data[offset + stride * (ubv.startIndex - startIndex - 1)];
                        }
                        break;
                    default:
                        if (unit == UnitElementPosition.Last && ubv.endIndex > endIndex && ubv.startIndex <= endIndex)
                            partial += ubv.data[ubv.offset + ubv.stride * (endIndex - ubv.startIndex)];

                        if (ubv.unit == UnitElementPosition.First)
                        {
                            if (startIndex < ubv.startIndex && endIndex >= ubv.startIndex)
                                partial += data[offset + stride * (ubv.startIndex - startIndex - 1)];
                            else if (unit == UnitElementPosition.Last && ubv.startIndex - 1 == endIndex)
                                partial += 1;
                        }
                        else if (ubv.unit == UnitElementPosition.Last)
                        {
                            if (unit == UnitElementPosition.Last && ubv.endIndex == endIndex)
                                partial += 1;
                            else if (endIndex > ubv.endIndex && startIndex <= ubv.endIndex)
                                partial += data[offset + stride * (ubv.endIndex - startIndex)];
                        }
                        break;
                }
                return partial;
            }
            else
            {
                double dot = 0;
                int index = offset;
                // Generic path: one indexer call per stored component.
                for (int i = startIndex; i < endIndex; ++i)
                {
                    dot += data[index] * vector[i];
                    index += stride;
                }
                switch (unit)
                {
                    case UnitElementPosition.First:
                        // The unit element contributes 1 times the other vector's value at its
                        // index.
                        dot += vector[startIndex - 1];
                        break;
                    case UnitElementPosition.Last:
                        dot += vector[endIndex];
                        break;
                }
                return dot;
            }
        }

        /// <summary>
        /// Integer-order norm. The unit element adds 1 to the sum of powers, since |1|^p = 1, but
        /// only when its index lies inside the vector.
        /// </summary>
        protected override double NormInternal(int order)
        {
            double sum = 0;
            if ((unit == UnitElementPosition.First && startIndex > 0) ||
                (unit == UnitElementPosition.Last && endIndex < length))
                sum = 1;
            // For order 2 the scaled kernel norm is used, and the one is folded in as sqrt(1 +
            // n^2). For example, stored values (3, 4) with a unit give sqrt(26).
            if (order == 2)
            {
                double norm =
                    Kernel.Level1.Dnrm2(endIndex - startIndex, data, offset, stride);

                if (sum > 0)
                    return Math.Sqrt(1 + norm * norm);
                else
                    return norm;
            }

            int index = offset;
            for (int i = 0; i < endIndex - startIndex; ++i)
            {
                sum += ElementaryFunctions.Pow(Math.Abs(data[index]), order);
                index += stride;
            }

            // The p-th root of the accumulated sum of |x|^p.
            return Math.Pow(sum, 1.0 / order);
        }
        /// <summary>
        /// Real-order version of the norm above, with the same treatment of the unit element.
        /// </summary>
        protected override double NormInternal(double order)
        {
            double sum = 0;
            if ((unit == UnitElementPosition.First && startIndex > 0) ||
                (unit == UnitElementPosition.Last && endIndex < length))
                sum = 1;
            if (order == 2)
            {
                double norm =
                    Kernel.Level1.Dnrm2(endIndex - startIndex, data, offset, stride);

                if (sum > 0)
                    return Math.Sqrt(1 + norm * norm);
                else
                    return norm;
            }

            int index = offset;
            for (int i = 0; i < endIndex - startIndex; ++i)
            {
                sum += Math.Pow(Math.Abs(data[index]), order);
                index += stride;
            }

            return Math.Pow(sum, 1.0 / order);
        }

        /// <summary>
        /// Sum of absolute values, plus one for the unit element when it lies inside the vector.
        /// </summary>
        public override double OneNorm()
        {
            int index = offset;

            double sum = 0;
            if ((unit == UnitElementPosition.First && startIndex > 0) ||
                (unit == UnitElementPosition.Last && endIndex < length))
                sum = 1;
            for (int i = 0; i < endIndex - startIndex; ++i)
            {
                sum += Math.Abs(data[index]);
                index += stride;
            }

            return sum;
        }

        /// <summary>
        /// Largest component, taking in the implicit zeros and the unit element as well as the
        /// stored band.
        /// </summary>
        public override double Max()
        {
            // An empty stored band leaves only the unit element and zeros.
            if (endIndex == startIndex)
            {
                // Nothing to do but to find the entry that is one
                if (unit == UnitElementPosition.First && startIndex > 0)
                    return 1;
                else if (unit == UnitElementPosition.Last && endIndex < length)
                    return 1;
            }
            int n;
            double result;
            int index = offset;
            // When the band does not start at 0, a component before it exists and seeds the
            // running maximum: the one if unit is First, otherwise a zero.
            if (startIndex > 0)
            {
                result = (unit == UnitElementPosition.First) ? 1 : 0;
                n = 0;
            }
            else
            {
                // A band starting at 0 seeds the maximum from its first stored value.
                result = data[offset];
                n = 1;
                index += stride;
            }
            while (n < endIndex - startIndex)
            {
                if (data[index] > result)
                    result = data[index];
                index += stride;
                ++n;
            }
            // The trailing one beats any smaller stored maximum.
            if (result < 1 && unit == UnitElementPosition.Last && endIndex < length)
                return 1;
            // A trailing zero exists and beats a negative maximum.
            if (result < 0 && endIndex < length)
                return 0;
            return result;
        }

        /// <summary>
        /// Same scheme as Max, using absolute values.
        /// </summary>
        public override double AbsoluteMax()
        {
            if (endIndex == startIndex)
            {
                // Nothing to do but to find the entry that is one
                if (unit == UnitElementPosition.First && startIndex > 0)
                    return 1;
                else if (unit == UnitElementPosition.Last && endIndex < length)
                    return 1;
            }
            int n;
            double result;
            int index = offset;
            if (startIndex > 0)
            {
                result = (unit == UnitElementPosition.First) ? 1 : 0;
                n = 0;
            }
            else
            {
                result = Math.Abs(data[offset]);
                n = 1;
                index += stride;
            }
            while (n < endIndex - startIndex)
            {
                if (Math.Abs(data[index]) > result)
                    result = Math.Abs(data[index]);
                index += stride;
                ++n;
            }
            if (result < 1 && unit == UnitElementPosition.Last && endIndex < length)
                return 1;
            if (result < 0 && endIndex < length)
                return 0;
            return result;
        }

        /// <summary>
        /// Smallest component, taking in the implicit zeros and the unit element.
        /// </summary>
        public override double Min()
        {
            // With no stored values, a single-element vector holds only the one; any longer vector
            // contains a zero.
            if (endIndex == startIndex)
            {
                // Nothing to do but to find the entry that is one
                if (length == 1)
                {
                    if (unit == UnitElementPosition.First && startIndex > 0)
                        return 1;
                    else if (unit == UnitElementPosition.Last && endIndex < length)
                        return 1;
                }
                return 0;
            }
            int n;
            double result;
            int index = offset;
            if (startIndex > 0)
            {
                // A leading one at index 0 is the only thing before the band when startIndex is 1.
                // Otherwise a zero exists.
                result = (startIndex == 1 && unit == UnitElementPosition.First) ? 1 : 0;
                n = 0;
            }
            else
            {
                result = data[offset];
                n = 1;
                index += stride;
            }
            while (n < endIndex - startIndex)
            {
                if (data[index] < result)
                    result = data[index];
                index += stride;
                ++n;
            }
            // The trailing one sits at endIndex, and there is a zero beyond it only when endIndex
            // < length - 1.
            if (unit == UnitElementPosition.Last)
            {
                if (endIndex < length - 1 && result > 0)
                    return 0;
                if (result > 1)
                    return 1;
            }
            else
            {
                if (result > 0 && endIndex < length)
                    return 0;
            }
            return result;
        }

        /// <summary>
        /// Same scheme as Min, using absolute values.
        /// </summary>
        public override double AbsoluteMin()
        {
            if (endIndex == startIndex)
            {
                // Nothing to do but to find the entry that is one
                if (length == 1)
                {
                    if (unit == UnitElementPosition.First && startIndex > 0)
                        return 1;
                    else if (unit == UnitElementPosition.Last && endIndex < length)
                        return 1;
                }
                return 0;
            }
            int n;
            double result;
            int index = offset;
            if (startIndex > 0)
            {
                // Any index before the band, other than a single leading one, is zero, and no
                // absolute value is below zero.
                if (unit == UnitElementPosition.First && startIndex == 1)
                    result = 1;
                else
                    return 0;
                n = 0;
            }
            else
            {
                result = Math.Abs(data[offset]);
                n = 1;
                index += stride;
            }
            while (n < endIndex - startIndex)
            {
                if (Math.Abs(data[index]) < result)
                    result = Math.Abs(data[index]);
                index += stride;
                ++n;
            }
            if (unit == UnitElementPosition.Last)
            {
                if (endIndex < length - 1)
                    return 0;
                if (result > 1)
                    return 1;
            }
            else
            {
                if (result > 0 && endIndex < length)
                    return 0;
            }
            return result;
        }

        /// <summary>
        /// Index of the largest component. Follows Max, but records the position as well as the
        /// value.
        /// </summary>
        public override int MaxIndex()
        {
            if (endIndex == startIndex)
            {
                // Nothing to do but to find the entry that is one
                if (unit == UnitElementPosition.First && startIndex > 0)
                    return startIndex - 1;
                else if (unit == UnitElementPosition.Last && endIndex < length)
                    return endIndex;
            }
            // imax stays 0 when nothing in the band beats the seed, which covers a band that
            // starts at 0.
            int imax = 0;
            double target;
            int n;
            int index = offset;
            if (startIndex > 0)
            {
                target = 0;
                n = 0;
            }
            else
            {
                target = data[offset];
                n = 1;
                index += stride;
            }
            while (n < endIndex - startIndex)
            {
                if (data[index] > target)
                {
                    target = data[index];
                    imax = startIndex + n;
                }
                index += stride;
                ++n;
            }
            // A stored maximum below one gives way to the unit element's index, when that index is
            // inside the vector.
            if (target < 1)
            {
                if (unit == UnitElementPosition.First)
                {
                    if (startIndex > 0)
                        return startIndex - 1;
                }
                else
                {
                    if (endIndex < length && (unit == UnitElementPosition.Last || target < 0))
                        return endIndex;
                }
            }
            else if (target < 0 && endIndex < length)
                return endIndex;
            return imax;
        }
        
        /// <summary>
        /// Index of the largest absolute value. The kernel returns a 1-based position within the
        /// band, hence the -1.
        /// </summary>
        public override int AbsoluteMaxIndex()
        {
            if (endIndex == startIndex)
            {
                // Nothing to do but to find the entry that is one
                if (unit == UnitElementPosition.First && startIndex > 0)
                    return startIndex - 1;
                else if (unit == UnitElementPosition.Last && endIndex < length)
                    return endIndex;
            }
            int imax = Kernel.Level1.Idamax(endIndex - startIndex, data, offset, stride) - 1;
            double target = Math.Abs(data[offset + imax * stride]);
            // The unit element has magnitude one and wins whenever the largest stored magnitude is
            // below one.
            if (target < 1)
            {
                if (unit == UnitElementPosition.First && startIndex > 0)
                    return startIndex - 1;
                if (unit == UnitElementPosition.Last && endIndex < length)
                    return endIndex;
            }
            return imax + startIndex;
        }
        
        /// <summary>
        /// Index of the smallest component. Follows Min, with the same handling of zeros and the
        /// unit element.
        /// </summary>
        public override int MinIndex()
        {
            if (endIndex == startIndex)
            {
                // Nothing to do but to find the entry that is one
                if (length > 1)
                {
                    if (unit == UnitElementPosition.First && startIndex == 1)
                        return 1;
                    else if (unit == UnitElementPosition.Last && endIndex == 0)
                        return 1;
                }
                return 0;
            }
            int imin = 0;
            double target;
            int n;
            int index = offset;
            if (startIndex > 0)
            {
                target = (startIndex == 1 && unit == UnitElementPosition.First) ? 1 : 0;
                n = 0;
            }
            else
            {
                target = data[offset];
                n = 1;
                index += stride;
            }
            while (n < endIndex - startIndex)
            {
                if (data[index] < target)
                {
                    target = data[index];
                    imin = startIndex + n;
                }
                index += stride;
                ++n;
            }
            if (unit == UnitElementPosition.Last)
            {
                if (target > 0 && endIndex < length - 1)
                    return endIndex + 1;
                else if (target > 1)
                    return endIndex;
            }
            else
            {
                if (target > 0 && endIndex < length)
                    return endIndex;
            }
            return imin;
        }
        
        /// <summary>
        /// Index of the smallest absolute value, following AbsoluteMin.
        /// </summary>
        public override int AbsoluteMinIndex()
        {
            if (endIndex == startIndex)
            {
                // Nothing to do but to find the entry that is one
                if (length > 1)
                {
                    if (unit == UnitElementPosition.First && startIndex == 1)
                        return 1;
                    else if (unit == UnitElementPosition.Last && endIndex == 0)
                        return 1;
                }
                return 0;
            }
            int imin = 0;
            double target;
            int n;
            int index = offset;
            if (startIndex > 0)
            {
                if (startIndex == 1 && unit == UnitElementPosition.First)
                    target = 1;
                else
                    return 0;
                n = 0;
            }
            else
            {
                target = Math.Abs(data[offset]);
                n = 1;
                index += stride;
            }
            while (n < endIndex - startIndex)
            {
                if (Math.Abs(data[index]) < target)
                {
                    target = Math.Abs(data[index]);
                    imin = startIndex + n;
                }
                index += stride;
                ++n;
            }
            if (unit == UnitElementPosition.Last)
            {
                if (target > 1 && endIndex == length - 1)
                    return endIndex;
                else if (target > 0 && endIndex < length - 1)
                    return endIndex + 1;
            }
            else
            {
                if (target > 0 && endIndex < length)
                    return endIndex;
            }
            return imin;
        }

        /// <summary>
        /// For stride 1, picks the cheapest type that represents the requested range: all zeros, a
        /// dense view on the same data, or a smaller unit-band view. Other strides use the base
        /// implementation.
        /// </summary>
        public override Vector GetSubvector(int startIndex, int endIndex, int stride, Intent intent)
        {
            if (startIndex < 0 || startIndex > this.length)
                ThrowException.ArgumentOutOfRange("startIndex");
            if (endIndex > this.length || endIndex < 0)
                ThrowException.ArgumentOutOfRange("endIndex");

            // endIndex is inclusive here, so a range of 2 to 5 gives a count of 4.
            int count = 1 + (endIndex - startIndex);

            Vector vector;
            int vecOffset;

            if (stride == 1)
            {
                if (startIndex < this.startIndex)
                {
                    // The requested range ends before the band starts, so it is all zeros.
                    if (startIndex + count < this.startIndex)
                        vector = new ConstantVector(count, 0);
                    else
                    {
                        // For First the constructor is passed the index of the unit element,
                        // startIndex - 1, because it shifts startIndex up by one itself.
                        if (unit == UnitElementPosition.First)
                            vector = new UnitBandVector(count,
                                this.startIndex - 1 - startIndex,
                                Math.Min(count, this.endIndex - startIndex) - 1,
                                unit, data, offset, this.stride, true);
                        else
                            vector = new UnitBandVector(count,
                                this.startIndex - startIndex,
                                Math.Min(count, this.endIndex - startIndex) - 1,
                                unit, data, offset, this.stride, true);
                    }
                }
                else
                {
                    if (startIndex < this.endIndex)
                    {
                        // The view begins inside the band, so it starts at that stored element in
                        // the shared data.
                        vecOffset = this.offset + (startIndex - this.startIndex) * this.stride;
                        // A range ending before endIndex holds only stored values, so a dense view
                        // over the same array covers it.
                        if (startIndex + count < this.endIndex)
                            vector = new GeneralVector(count, data, vecOffset, this.stride);
                        else
                            vector = new UnitBandVector(count, 0,
                     this.endIndex - startIndex - (unit == UnitElementPosition.Last && startIndex + count > this.endIndex ? 0 : 1),
                     (unit == UnitElementPosition.Last && startIndex + count > this.endIndex) ? unit : UnitElementPosition.None,
                     data, vecOffset, this.stride, true);
                    }
                    else
                        vector = new ConstantVector(count, 0);
                }
            }
            else
                vector = base.GetSubvector(startIndex, endIndex, stride, intent);

            // Views share data with this vector; only Copy detaches them into their own storage.
            switch (intent)
            {
                case Intent.Copy:
                    vector.CloneData();
                    break;
                case Intent.ReadOnly:
                    break;
                case Intent.Writable:
                    break;
                default:
                    ThrowException.ArgumentOutOfRange("intent");
                    break;
            }

            return vector;
        }

        /// <summary>
        /// Applies the function to stored values only. The implicit zeros and the unit element are
        /// left unchanged.
        /// </summary>
        public override Vector Apply(RealFunction function)
        {
            if (function == null)
                ThrowException.ArgumentNull("function");

            // The loop stops on equality with the end position, which works for positive and
            // negative stride alike.
            int end = offset + stride * (endIndex - startIndex);
            for (int i = offset; i != end; i += stride)
            {
                data[i] = function.Invoke(data[i]);
            }
            return this;
        }

        /// <summary>
        /// Exchanges stored values between two vectors of identical shape. Mismatched bands or unit
        /// positions would change fixed components, so those are rejected.
        /// </summary>
        public static void Swap(UnitBandVector vector1, UnitBandVector vector2)
        {
            if (vector1 == null)
                ThrowException.ArgumentNull("vector1");
            if (vector2 == null)
                ThrowException.ArgumentNull("vector2");
            if (vector2.length != vector1.length)
                ThrowException.LengthMismatch("vector1", "vector2");

            if (vector1.startIndex != vector2.startIndex || vector1.endIndex != vector2.endIndex)
                throw new ComponentReadOnlyException();
            if (vector1.unit != vector2.unit)
                throw new ComponentReadOnlyException();

            int n = vector1.endIndex - vector1.startIndex;
            Kernel.Level1.Dswap(n,
                vector1.data, vector1.offset, vector1.stride,
                vector2.data, vector2.offset, vector2.stride);
        }

        #endregion // Methods

        #region Interface implementations

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to compare with this instance.</param>
        /// <returns>True if <paramref name="obj"/> equals this instance; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Serves as a hash function for this type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"></see>.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a duplicate of the instance.
        /// </summary>
        /// <returns>An whose value is equal to that of the instance.</returns>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Exact keeps the unit-band layout in a fresh contiguous array. The other methods expand
        /// the unit element into a stored value so that it becomes writable.
        /// </summary>
        public override Vector Clone(CloningMethod method)
        {
            switch (method)
            {
                case CloningMethod.Exact:
                    // The inclusive end is passed, since the constructor adds one back.
                    UnitBandVector rv = new UnitBandVector(this.length, startIndex, endIndex - 1);
                    Kernel.Level1.Dcopy(endIndex - startIndex, data, offset, stride, rv.data, 0, 1);
                    rv.unit = unit;
                    return rv;
                case CloningMethod.NonzeroComponentsWritable:
                    int start = startIndex;
                    int end = endIndex;

                    // The band widens by one to include the unit element, when its index lies
                    // inside the vector.
                    if (unit == UnitElementPosition.First && start > 0)
                        --start;
                    else if (unit == UnitElementPosition.Last && end < length)
                        ++end;

                    BandVector bv = new BandVector(length, start, end - 1);
                    // Stored values are placed after the unit slot, if one was added at the front.
                    Kernel.Level1.Dcopy(endIndex - startIndex, data, offset, stride, bv.data, startIndex - start, 1);
                    if (unit == UnitElementPosition.First)
                        bv.data[0] = 1;
                    else if (unit == UnitElementPosition.Last && end > endIndex)
                        bv.data[endIndex - start] = 1;
                    return bv;
                case CloningMethod.AllComponentsWritable:
                    return ToGeneralVector();
                default:
                    ThrowException.ArgumentOutOfRange("method");
                    return null;
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.IEnumerator"></see> that can be used to iterate through the collection.
        /// </returns>
        public override System.Collections.Generic.IEnumerator<double> GetEnumerator()
        {
            // Returns a struct enumerator that walks every component of the full length, not only
            // the stored band.
            return new BandVectorEnumerator(this);
        }

        /// <summary>
        /// Walks all length components. currentOffset advances only while the index is inside the
        /// stored band, so it always points at the current stored value.
        /// </summary>
        public struct BandVectorEnumerator : System.Collections.Generic.IEnumerator<double>, System.IDisposable, IEnumerator
        {
            private UnitBandVector v;
            private int index, currentOffset;

            public BandVectorEnumerator(UnitBandVector vector)
            {
                v = vector;
                index = -1;
                // Starts one stride before offset, so the first step into the band lands on
                // offset.
                currentOffset = v.offset - v.stride;
            }

            /// <summary>
            /// Sets the enumerator to its initial position, 
            /// which is before the first element in the collection.
            /// </summary>
            public void Reset()
            {
                index = -1;
                currentOffset = v.offset - v.stride;
            }

            /// <summary>
            /// Advances the enumerator to the next element of the collection.
            /// </summary>
            /// <returns>
            /// true if the enumerator was advanced 
            /// to the next element; false if the enumerator has passed 
            /// the end of the collection.
            /// </returns>
            public bool MoveNext()
            {
                ++index;
                if (index == v.length)
                    return false;
                // Zeros and the unit element are not stored, so stepping over them does not move
                // the data position.
                if (index >= v.startIndex && index < v.endIndex)
                    currentOffset += v.stride;
                return true;
            }

            public void Dispose()
            {
            }

            object IEnumerator.Current
            {
                get { return this.Current; }
            }

            public double Current
            {
                get
                {
                    if (index < 0)
                        throw Messages.EnumNotStartedException();

                    // Components before the band are zero, except the leading one.
                    if (index < v.startIndex)
                    {
                        if (v.unit == UnitElementPosition.First && index == v.startIndex - 1)
                            return 1;
                        else
                            return 0;
                    }
                    else if (index >= v.endIndex)
                    {
                        // The index equals length once MoveNext has returned false.
                        if (index >= v.length)
                            throw Messages.EnumFinishedException();

                        if (v.unit == UnitElementPosition.Last && index == v.endIndex)
                            return 1;

                        return 0;
                    }
                    else
                        return v.data[currentOffset];
                }
                // Writes reach only stored components; the implicit zeros and the unit element are
                // read-only.
                set
                {
                    if (index < v.startIndex)
                        throw new ComponentReadOnlyException();
                    if (index >= v.endIndex)
                        throw new ComponentReadOnlyException();

                    v.data[currentOffset] = value;
                }
            }
        }

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the
        /// target object.
        /// </summary>
        /// <param name="info">The <c>SerializationInfo</c> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="StreamingContext"/>) for this
        /// serialization.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                ThrowException.ArgumentNull("info");

            // Fields are written under the names that the serialization constructor reads back.
            base.GetObjectData(info, context);
            info.AddValue("startIndex", startIndex);
            info.AddValue("endIndex", endIndex);
            info.AddValue("unitPosition", unit);
            // Save as a native array of Doubles.
            double[] copy = new double[endIndex - startIndex];
            // Packs the band contiguously through the indexer, so deserialization can assume
            // offset 0 and stride 1.
            for (int i = startIndex; i < endIndex; ++i)
                copy[i - startIndex] = this[i];
            info.AddValue("data", copy, copy.GetType());
        }

        /// <summary>
        /// The backing array, which may be shared with other views and may contain elements outside
        /// this band.
        /// </summary>
        public double[] StorageArray
        {
            get { return this.data; }
        }

        public int StorageOffset
        {
            get { return this.offset; }
        }

        public int StorageIncrement
        {
            get { return this.stride; }
        }

        #endregion // Interface implementations
    }
}
