using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a vector in a finite-dimensional vector space where the non-zero
    /// elements are stored in a contiguous band.
    /// </summary>
    [Serializable()]
    sealed public class BandVector : Vector, IEnumerable, IDoubleStorage, ICloneable, ISerializable
    {
        /// <summary>
        /// The storage for the non-zero elements.
        /// </summary>
        ArraySlice<double> storage;

        /// <summary>
        /// The index of the first stored non-zero element.
        /// </summary>
        internal int startIndex;

        /// <summary>
        /// The index of the last stored non-zero element.
        /// </summary>
        internal int endIndex;

        // Constructor used internally.

        internal BandVector(int length, int startIndex, int endIndex, double[] components, int offset,
            int increment, bool preserveComponents)
            : base(length)
        {
            // The arguments are checked first because the base constructor has already run;
            // endIndex is inclusive here and is stored exclusive below.
            if (length < 0) throw new ArgumentOutOfRangeException("length");
            if (startIndex < 0 || startIndex >= length)
                throw new ArgumentOutOfRangeException("startIndex");
            if (endIndex < 0 || endIndex >= length)
                throw new ArgumentOutOfRangeException("endIndex");
            if (endIndex < startIndex) throw new ArgumentOutOfRangeException("endIndex");

            this.storage = new ArraySlice<double>(components, offset, increment);
            this.startIndex = startIndex;
            // The field holds one past the last stored element, so the band length is always
            // endIndex - startIndex. For startIndex 2 and endIndex 4 the field becomes 5 and three
            // values are stored.
            this.endIndex = endIndex + 1;

            // The last stored value sits at offset + increment * (count - 1); it has to fall
            // inside the array whichever way the stride runs. With offset 0, increment 2 and three
            // values, index 4 must be below components.Length.
            if (increment > 0 &&
            ((offset + increment * (this.endIndex - this.startIndex - 1))) >= components.Length)
                throw new ArgumentOutOfRangeException("length");
            else if (increment < 0 &&
                ((offset + increment * (this.endIndex - this.startIndex - 1))) < 0)
                throw new ArgumentOutOfRangeException("length");

            // When the caller's array may not be shared, a compact copy is taken so that later
            // writes do not reach that array.
            if (!preserveComponents) this.CloneData();
        }

        /// <summary>
        /// Restores the exclusive endIndex as it was written by GetObjectData, with the values
        /// packed at stride 1 from offset 0.
        /// </summary>
        BandVector(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            startIndex = info.GetInt32("startIndex");
            endIndex = info.GetInt32("endIndex");

            storage = new ArraySlice<double>((double[])info.GetValue("values", typeof(double[])), 0);
        }

        /// <overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="BandVector"/> class.
        /// </summary>
        /// </overloads>
        /// <summary>
        /// Initalizes a new instance of the <see cref="BandVector"/> class
        /// with the specified length and the indices where the stored elements begin and end.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <param name="startIndex">The index of the first stored non-zero value.</param>
        /// <param name="endIndex">The index of the last stored non-zero value.</param>
        public BandVector(int length, int startIndex, int endIndex) : base(length)
        {
            if (length < 0) throw new ArgumentOutOfRangeException("length");
            if (startIndex < 0 || startIndex >= length)
                throw new ArgumentOutOfRangeException("startIndex");
            if (endIndex < 0 || endIndex >= length)
                throw new ArgumentOutOfRangeException("endIndex");

            this.startIndex = startIndex;
            // The stored end is exclusive, which is why the storage length is this.endIndex -
            // startIndex.
            this.endIndex = 1 + endIndex;

            this.storage = new ArraySlice<double>(this.endIndex - startIndex);
        }

        /// <summary>
        /// Initalizes a new instance of the <see cref="BandVector"/> class
        /// with the specified length and the indices between which the specified components
        /// are filled.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <param name="startIndex">The index of the first stored non-zero value.</param>
        /// <param name="endIndex">The index of the last stored non-zero value.</param>
        /// <param name="components">An array with the components. A copy of this array
        /// is made before assigning it to this vector's internal data storage.</param>
        public BandVector(int length, int startIndex, int endIndex, double[] components) :
            this(length, startIndex, endIndex, components, 0, 1, false)
        {
            return;
        }

        /// <summary>
        /// Initalizes a new instance of the <see cref="BandVector"/> class
        /// with the specified length and the indices between which the specified components
        /// are filled.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <param name="startIndex">The index of the first stored non-zero value.</param>
        /// <param name="endIndex">The index of the last stored non-zero value.</param>
        /// <param name="components">An array with the components.</param>
        /// <param name="reuseComponentArray">True if the specified component array
        /// may be assigned to the vector directly, false if a copy should be made.</param>
        public BandVector(int length, int startIndex, int endIndex, double[] components,
            bool reuseComponentArray)
            : this(length, startIndex, endIndex, components, 0, 1, reuseComponentArray)
        {
            return;
        }

        internal ArraySlice<double> Storage
        {
            get { return storage; }
        }

        protected internal override void ToStringInternal(StringBuilder sb, string format, IFormatProvider provider)
        {
            if (Object.ReferenceEquals(provider, null))
                provider = System.Globalization.NumberFormatInfo.CurrentInfo;

            sb.Append('[');
            // Entries outside the band are printed as zero, formatted the same way as stored
            // values.
            string zeroString = ((double)0).ToString(format, provider);
            int index = 0;

            for (index = 0; index < startIndex; index++)
            {
                if (index > 0) sb.Append(',');
                sb.Append(zeroString);
            }

            // Stored values are read by walking the slice: start at the offset and step by the
            // stride for each element.
            int printIndex = storage.Offset;
            for (; index < endIndex; index++)
            {
                if (index > 0) sb.Append(',');
                sb.Append(storage.Values[printIndex].ToString(format, provider));
                printIndex += storage.Stride;
            }

            for (; index < Length; index++)
            {
                if (index > 0) sb.Append(',');
                sb.Append(zeroString);
            }

            sb.Append(']');
        }

        /// <overloads>
        /// <summary>
        /// Computes a specified property of the vector.
        /// </summary>
        /// </overloads>
        /// <summary>
        /// Adds up all values in the vector.
        /// </summary>
        public override double Sum()
        {
            double total = 0;

            int i = storage.Offset;
            for (int j = startIndex; j < endIndex; j++)
            {
                total += storage.Values[i];
                i += storage.Stride;
            }
            return total;
        }

        /// <summary>
        /// Converts the band vector to an array.
        /// </summary>
        /// <remarks>
        /// Changes to the returned array have no effect on the band vector.
        /// </remarks>
        public override double[] ToArray()
        {
            double[] array = new double[Length];
            // A contiguous slice allows a block copy; otherwise the strided loop below places each
            // value at its own vector index.
            if (storage.Stride == 1)
            {
                Array.Copy(storage.Values, storage.Offset, array, startIndex, endIndex - startIndex);
            }
            else
            {
                int i = storage.Offset;
                for (int j = startIndex; j < endIndex; j++)
                {
                    array[j] = storage.Values[i];
                    i += storage.Stride;
                }
            }
            return array;
        }

        /// <summary>
        /// Indicates if the specified element is writable.
        /// </summary>
        /// <param name="index">The index to be checked.</param>
        /// <returns>True if the index lies within the stored band, otherwise false.</returns>
        public override bool IsElementWritable(int index)
        {
            return index >= startIndex && index < endIndex;
        }

        public int StartIndex
        {
            get { return this.startIndex; }
        }

        /// <summary>
        /// Reports the inclusive last index, one less than the stored exclusive end.
        /// </summary>
        public int EndIndex
        {
            get { return endIndex - 1; }
        }

        /// <summary>
        /// Gets the value of an element in the band vector.
        /// </summary>
        /// <param name="index">The index of the element.</param>
        /// <returns>The value of the vector element.</returns>
        public override double GetValue(int index)
        {
            // Anything outside the band reads as zero; the first test is already covered by the
            // second.
            if (index > endIndex)
                return 0;
            else if (index < startIndex || index >= endIndex)
                return 0;
            else
                return this.storage[index - startIndex];
        }

        public override void SetValue(double value, int index)
        {
            // Only elements inside the band are backed by storage, so writes outside it are
            // rejected instead of widening the band.
            if (index < startIndex) throw new ComponentReadOnlyException();
            else if (index >= endIndex) throw new ComponentReadOnlyException();
            else this.storage.Values[storage.Offset + storage.Stride * (index - startIndex)] = value;
        }

        /// <summary>
        /// Clones the internal data storage to make sure this object is the only one using it.
        /// </summary>
        public override void CloneData()
        {
            // Packs the band into a new array at stride 1 and offset 0, which detaches this vector
            // from any shared or strided source.
            double[] components = new double[endIndex - startIndex];
            int i = this.storage.Offset;
            for (int j = 0; j < components.Length; j++)
            {
                components[j] = this.storage.Values[i];
                i += this.storage.Stride;
            }
            this.storage = new ArraySlice<double>(components);
        }

        /// <summary>
        /// Returns a dense vector with the same values as the band vector.
        /// </summary>
        /// <returns>A dense vector with the same values as the band vector.</returns>
        public override DenseVector ToDenseVector()
        {
            DenseVector result = Create(this.Length);

            int i = storage.Offset;
            for (int j = startIndex; j < endIndex; j++)
            {
                result.StorageArray[j] = storage.Values[i];
                i += storage.Stride;
            }

            return result;
        }

        /// <summary>
        /// Copies the elements of this vector into another vector.
        /// </summary>
        /// <param name="vector"></param>
        /// <param name="index"></param>
        /// <returns>The destination vector.</returns>
        public override Vector CopyTo(Vector vector, int index)
        {
            if (object.ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");
            if (index < 0) throw new ArgumentOutOfRangeException("index");
            if (index + this.Length > vector.Length)
                throw CreateDimensionMismatchException("vector");

            DenseVector targetDenseVector = vector as DenseVector;
            if (!object.ReferenceEquals(targetDenseVector, null))
                return CopyToDenseVector(targetDenseVector, index);

            BandVector targetBandVector = vector as BandVector;
            if (!object.ReferenceEquals(targetBandVector, null))
                return CopyToBandVector(targetBandVector, index);

            return base.CopyTo(vector, index);
        }

        Vector CopyToDenseVector(DenseVector target, int index)
        {
            // The target is filled in three runs relative to index: zeros before the band, the
            // band values, then zeros up to this vector's length.
            ArraySlice<double> targetSlice =
                target.Storage.From(index);
            CoreImplementations.LinearAlgebra.MultiplyInPlace(
                this.startIndex, 0, targetSlice);
            CoreImplementations.LinearAlgebra.Copy(
                this.endIndex - this.startIndex, this.Storage,
                targetSlice.From(this.startIndex));
            CoreImplementations.LinearAlgebra.MultiplyInPlace(
                this.Length - this.endIndex, 0,
                targetSlice.From(this.endIndex));

            return target;
        }

        Vector CopyToBandVector(BandVector target, int index)
        {
            // Every stored element of this vector has to land inside the target's band, because
            // target elements outside its band cannot be written.
            if (startIndex < target.startIndex - index)
                throw new ComponentReadOnlyException();
            else if (endIndex > target.endIndex - index)
                throw new ComponentReadOnlyException();

            // priorZeros is the number of target band slots that come before this vector's band.
            // For target band [2,8), index 1 and this band starting at 3, it is 3 + 1 - 2 = 2.
            int priorZeros = Math.Max(0,
                this.startIndex + index - target.StartIndex);
            int skipped = Math.Max(0, index - target.StartIndex);
            if (priorZeros > skipped)
            {
                ArrayMath.Copy(priorZeros - skipped, 0, target.storage.From(skipped));
            }

            CoreImplementations.LinearAlgebra.Copy(
                this.endIndex - this.startIndex, this.storage,
                target.storage.From(priorZeros));

            // postZeros counts the target band slots after the copied values, up to the end of the
            // copied range. For a target end of 8, index 1, this end of 5 and a length of 7, it is
            // 8 - 6 = 2.
            int postZeros = Math.Max(0,
                Math.Min(target.endIndex, index + this.Length) - (index + this.endIndex));
            if (postZeros > 0)
            {
                ArrayMath.Copy(postZeros, 0, target.storage.From(
                    priorZeros + this.endIndex - this.startIndex));
            }

            return target;
        }

        public override void CopyTo(double[] array, int index)
        {
            if (object.ReferenceEquals(array, null))
                throw new ArgumentNullException("array");
            if (index + this.Length > array.Length)
                throw CreateDimensionMismatchException("array");

            int i = 0;
            // The whole span of Length from index is written, so the zeros around the band
            // overwrite whatever the array held before.
            for (; i < startIndex; i++) array[index + i] = 0;

            CoreImplementations.LinearAlgebra.Copy(
                endIndex - startIndex, this.storage,
                new ArraySlice<double>(array, index + startIndex));

            i = endIndex;
            for (; i < this.Length;
                i++) array[index + i] = 0;
        }

        /// <summary>
        /// Sets all elements in the band vector to the specified value.
        /// </summary>
        /// <param name="value">The value to be assigned.</param>
        public override Vector SetValue(double value)
        {
            // Set the stored values (if any)
            if (storage.Stride == 1)
            {
                // Only stored elements change; positions outside the band stay zero whatever value
                // is given.
                for (int index = storage.Offset;
                    index < storage.Offset + endIndex - startIndex; index++)
                    storage.Values[index] = value;
            }
            else
            {
                int index = storage.Offset;
                for (int j = 0; j < endIndex - startIndex; j++)
                {
                    storage.Values[index] = value;
                    index += storage.Stride;
                }
            }

            return this;
        }

        /// <summary>
        /// Adds a specified vector, scaled by a value, in place.
        /// </summary>
        /// <param name="factor">The factor by which the vector is scaled.</param>
        /// <param name="vector">The vector being added.</param>
        public override Vector AddScaledInPlace(double factor, Vector vector)
        {
            if (object.ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");
            if (Length != vector.Length)
                ThrowHelper.ThrowDimensionMismatch("vector");

            BandVector bandVector = vector as BandVector;
            if (!object.ReferenceEquals(bandVector, null))
            {
                // The other band must lie inside this one, since adding to elements outside this
                // band would mean writing to read-only positions.
                if (startIndex > bandVector.startIndex
                    || endIndex < bandVector.endIndex)
                    throw new ComponentReadOnlyException();
                // A zero factor leaves the vector unchanged, so the update is skipped.
                if (factor != 0)
                {
                    CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(
                        bandVector.endIndex - bandVector.startIndex,
                        factor, bandVector.Storage,
                        storage.From(bandVector.startIndex - startIndex));
                }
                return this;
            }

            return base.AddScaledInPlace(factor, vector);
        }

        /// <summary>
        /// Multiplies all elements of the vector by the specified factor, in place.
        /// </summary>
        /// <param name="factor">The multiplication factor.</param>
        /// <returns>The modified vector.</returns>
        public override Vector MultiplyInPlace(double factor)
        {
            if (factor == 1)
                return this;

            if (this.Length > 0)
            {
                CoreImplementations.LinearAlgebra.MultiplyInPlace(
                    endIndex - startIndex, factor, storage);
            }

            return this;
        }

        /// <summary>
        /// Multiplies a vector in place by another vector element-wise.
        /// </summary>
        /// <param name="vector">The other vector.</param>
        public override Vector ElementwiseMultiplyInPlace(Vector vector)
        {
            if (object.ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");
            if (this.Length != vector.Length)
                ThrowHelper.ThrowDimensionMismatch("vector");

            // Only band elements are updated; elements outside stay zero. When dividing, a zero in
            // the other vector at those positions gives 0/0 = NaN, but only inside the band.
            for (int k = startIndex; k < endIndex; k++)
            {
                this.SetValue(this.GetValue(k) * vector.GetValue(k), k);
            }

            return this;
        }

        /// <summary>
        /// Divides a vector in place by another vector element-wise.
        /// </summary>
        /// <param name="vector">The other vector.</param>
        public override Vector ElementwiseDivideInPlace(Vector vector)
        {
            if (object.ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");
            if (this.Length != vector.Length)
                ThrowHelper.ThrowDimensionMismatch("vector");

            for (int k = startIndex; k < endIndex; k++)
            {
                this.SetValue(this.GetValue(k) / vector.GetValue(k), k);
            }

            return this;
        }

        /// <summary>
        /// Computes the dot product between the vector and the
        /// specified vector.
        /// </summary>
        /// <remarks>
        /// If both vectors are band vectors, the computations are
        /// limited to the combined range.
        /// </remarks>
        /// <param name="vector">The second vector for the dot
        /// product operation.</param>
        /// <returns>The computed dot product.</returns>
        public override double DotProduct(Vector vector)
        {
            if (object.ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");
            if (this.Length != vector.Length)
                ThrowHelper.ThrowDimensionMismatch("vector");

            BandVector bandVector = vector as BandVector;
            if (!object.ReferenceEquals(bandVector, null))
            {
                // The product is zero outside the overlap of the two bands. For bands [2,6) and
                // [4,9) only indices 4 and 5 contribute.
                int min = Math.Max(startIndex, bandVector.startIndex);
                int max = Math.Min(endIndex, bandVector.endIndex);
                if (min >= max) return 0;

                return CoreImplementations.LinearAlgebra.DotProduct(
                    max - min, bandVector.Storage.From(min - bandVector.startIndex),
                    storage.From(min - startIndex));
            }

            double value = 0;
            int index = storage.Offset;
            for (int j = startIndex; j < endIndex; j++)
            {
                // Only band positions are multiplied, since the zeros outside the band add nothing
                // to the sum.
                value += storage.Values[index] * vector[j];
                index += storage.Stride;
            }
            return value;
        }

        /// <summary>
        /// Computes the norm of the vector for an integer order.
        /// </summary>
        /// <param name="order">The order of the norm to be computed.</param>
        /// <returns>The norm of the vector.</returns>
        protected override double NormInternal(int order)
        {
            double sum = 0;

            int i = storage.Offset;
            switch (order)
            {
                case 1:
                    // Zeros outside the band add nothing to any p-norm, so only the stored values
                    // are summed.
                    for (int j = 0; j < endIndex - startIndex; j++)
                    {
                        sum += Math.Abs(storage.Values[i]);
                        i += storage.Stride;
                    }
                    return sum;
                case 2:
                    double scale = CoreImplementations.LinearAlgebra.TwoNorm(
                       endIndex - startIndex, storage);
                    return scale;
                default:
                    for (int j = 0; j < endIndex - startIndex; j++)
                    {
                        sum += Elementary.Pow(Math.Abs(storage.Values[i]), order);
                        i += storage.Stride;
                    }
                    return Math.Pow(sum, 1.0 / order);
            }
        }

        /// <summary>
        /// Computes the norm of the vector for a non-integer order.
        /// </summary>
        /// <param name="order">The order of the norm to be computed.</param>
        /// <returns>The norm of the vector.</returns>
        protected override double NormInternal(double order)
        {
            double sum = 0;
            int i = storage.Offset;

            for (int j = 0; j < endIndex - startIndex; j++)
            {
                sum += Math.Pow(Math.Abs(storage.Values[i]), order);
                i += storage.Stride;
            }
            return Math.Pow(sum, 1.0 / order);
        }

        /// <summary>
        /// Computes the index of the maximum value in the vector.
        /// </summary>
        /// <returns>The computed index.</returns>
        public override int MaxIndex()
        {
            // An empty band means every element is zero, so index 0 is returned.
            if (endIndex == startIndex) return 0;

            int index = 0;
            double max;
            int k;
            int stIndex = storage.Offset;

            // When zeros precede the band, the search starts from a maximum of 0 with index 0,
            // which stands for the leading zero.
            if (startIndex > 0)
            {
                max = 0;
                k = 0;
            }
            else
            {
                max = storage.Values[storage.Offset];
                k = 1;
                stIndex += storage.Stride;
            }

            for (; k < endIndex - startIndex; k++)
            {
                if (storage.Values[stIndex] > max)
                {
                    max = storage.Values[stIndex];
                    index = startIndex + k;
                }
                stIndex += storage.Stride;
            }

            // When every band value is negative and a zero follows the band, that trailing zero at
            // endIndex is the maximum.
            if (max < 0 && endIndex < Length)
            {
                return endIndex;
            }
            else
                return index;
        }

        /// <summary>
        /// Computes the index of the element with the maximum absolute value.
        /// </summary>
        /// <returns>The computed index.</returns>
        public override int AbsoluteMaxIndex()
        {
            // The absolute maximum lies in the band, because every element outside it is zero.
            if (endIndex == startIndex) return 0;

            int maxIndex = CoreImplementations.LinearAlgebra.AbsoluteMaxIndex(
                endIndex - startIndex, storage);

            // The index returned by the routine is relative to the band start, so it is moved back
            // to vector coordinates here.
            return maxIndex + startIndex;
        }

        /// <summary>
        /// Computes the index of the minimum value in the vector.
        /// </summary>
        /// <returns>The computed index.</returns>
        public override int MinIndex()
        {
            if (endIndex == startIndex) return 0;

            int index = 0;
            double min;
            int k;
            int stIndex = storage.Offset;

            // With leading zeros, the minimum starts at 0 at index 0; only a negative band value
            // can replace it.
            if (startIndex > 0)
            {
                min = 0;
                k = 0;
            }
            else
            {
                min = storage.Values[storage.Offset];
                k = 1;
                stIndex += storage.Stride;
            }

            for (; k < endIndex - startIndex; k++)
            {
                if (storage.Values[stIndex] < min)
                {
                    min = storage.Values[stIndex];
                    index = startIndex + k;
                }
                stIndex += storage.Stride;
            }

            // When all band values are positive and a zero follows the band, that trailing zero at
            // endIndex is the minimum.
            if (min > 0 && endIndex < Length)
            {
                return endIndex;
            }
            else
                return index;
        }

        /// <summary>
        /// Computes the index of the element with the minimum absolute value.
        /// </summary>
        /// <returns>The computed index.</returns>
        public override int AbsoluteMinIndex()
        {
            if (endIndex == startIndex) return 0;

            int index = 0;
            double min;
            int k;
            int stIndex = storage.Offset;

            if (startIndex > 0)
            {
                // Index 0 holds a zero, and no absolute value can be smaller.
                return 0;
            }
            else
            {
                min = Math.Abs(storage.Values[storage.Offset]);
                k = 1;
                stIndex += storage.Stride;
            }

            for (; k < endIndex - startIndex; k++)
            {
                if (Math.Abs(storage.Values[stIndex]) < min)
                {
                    min = Math.Abs(storage.Values[stIndex]);
                    index = startIndex + k;
                }
                stIndex += storage.Stride;
            }

            // A trailing zero is smaller in absolute value than any nonzero minimum found in the
            // band.
            if (min > 0 && endIndex < Length)
            {
                return endIndex;
            }
            else
                return index;
        }

        /// <summary>
        /// Gets a vector constructed from this vector's elements
        /// starting with the specified index, continuing to the
        /// specified end index, and using the specified index increment.
        /// </summary>
        /// <param name="startIndex">The index of the first element.</param>
        /// <param name="endIndex">The last index for which an element is retrievable
        /// from the original vector.</param>
        /// <param name="stride">The index increment between successive elements.</param>
        /// <param name="intent">The intended usage of the subvector.</param>
        /// <returns>A vector representing the indicated subvector.</returns>
        public override Vector GetSubvector(int startIndex, int endIndex, int stride, Intent intent)
        {
            if (startIndex < 0 || startIndex > Length)
                throw new ArgumentOutOfRangeException("startIndex");
            if (endIndex > Length || endIndex < 0)
                throw new ArgumentOutOfRangeException("endIndex");

            // In this method endIndex is inclusive, so the subvector length is end - start + 1.
            // For start 2 and end 5 the length is 4.
            int length = 1 + (endIndex - startIndex);

            Vector result;

            if (stride == 1)
            {
                if (startIndex < this.startIndex)
                {
                    if (startIndex + length <= this.startIndex)
                        result = new ConstantVector(length, 0);
                    else
                        result = new BandVector(length,
                            this.startIndex - startIndex,
                            Math.Min(length, this.endIndex - startIndex) - 1,
                            this.storage.Values, this.storage.Offset,
                            this.storage.Stride, true);
                }
                else if (startIndex < this.endIndex)
                {
                    // Element startIndex is at this position in storage, so the subvector shares
                    // the same array without copying.
                    int resultOffset = this.storage.Offset + (startIndex - this.startIndex) * this.storage.Stride;

                    if (startIndex + length < this.endIndex)
                    {
                        result = Create(length, this.storage.Values, resultOffset, storage.Stride);
                    }
                    else
                    {
                        result = new BandVector(length, 0,
                            this.endIndex - startIndex - 1,
                            this.storage.Values,
                            resultOffset, this.storage.Stride, true);
                    }
                }
                else
                {
                    result = new ConstantVector(length, 0);
                }
            }
            else
                result = base.GetSubvector(startIndex, endIndex, stride, intent);

            switch (intent)
            {
                // Only Copy detaches the result; ReadOnly and Writable return a view that may
                // share this vector's storage.
                case Intent.Copy:
                    result.CloneData();
                    goto case Intent.ReadOnly;
                case Intent.ReadOnly:
                case Intent.Writable:
                    return result;
                default:
                    throw new ArgumentOutOfRangeException("intent");
            }
        }

        /// <summary>
        /// Applies the specified function to all values in the vector,
        /// modifying the vector in place.
        /// </summary>
        /// <param name="function">The function to apply.</param>
        /// <returns>The modified vector.</returns>
        public override Vector ApplyInPlace(Func<double, double> function)
        {
            if (object.ReferenceEquals(function, null))
                throw new ArgumentNullException("function");

            // The loop compares against an exact stop position, so it works for negative strides
            // as well.
            int last = storage.Offset + storage.Stride * (endIndex - startIndex);
            int i = storage.Offset;
            while (i != last)
            {
                storage.Values[i] = function(storage.Values[i]);
                i += storage.Stride;
            }
            return this;
        }

        /// <summary>
        /// Swaps two band vectors.
        /// </summary>
        /// <remarks>
        /// This static method exchanges the data of two vectors.
        /// </remarks>
        /// <param name="vector1">One of the band vectors.</param>
        /// <param name="vector2">The other band vector.</param>
        public static void Swap(
            BandVector vector1, BandVector vector2)
        {
            if (object.ReferenceEquals(vector1, null))
                throw new ArgumentNullException("vector1");
            if (object.ReferenceEquals(vector2, null))
                throw new ArgumentNullException("vector2");
            if (vector2.Length != vector1.Length)
                ThrowHelper.ThrowDimensionMismatch("vector1", "vector2");

            // Swap only exchanges stored values, so both bands must cover the same indices.
            if (vector1.startIndex != vector2.startIndex ||
                vector1.endIndex != vector2.endIndex)
                throw new ComponentReadOnlyException();

            CoreImplementations.LinearAlgebra.Swap(
                vector1.endIndex - vector1.startIndex,
                vector1.storage, vector2.storage);
        }

        /// <summary>
        /// Tests if the other object is equal to this vector, that is, has the same length
        /// and same elements.
        /// </summary>
        /// <param name="obj">The other object.</param>
        /// <returns>True if the object is a vector equal to this vector,
        /// otherwise false.</returns>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Computes a hash code for the vector.
        /// </summary>
        /// <returns>The computed hash code.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public override Vector Clone(CloningMethod method)
        {
            BandVector clone;
            int first, last;
            switch (method)
            {
                case CloningMethod.Exact:
                    // The constructor expects an inclusive end, so the exclusive field is reduced
                    // by one.
                    clone = new BandVector(Length, startIndex, endIndex - 1);
                    CoreImplementations.LinearAlgebra.Copy(
                        endIndex - startIndex, storage, clone.storage);
                    return clone;

                case CloningMethod.NonzeroElementsWritable:
                    first = startIndex;
                    last = endIndex;
                    clone = new BandVector(Length, first, last - 1);
                    CoreImplementations.LinearAlgebra.Copy(
                        endIndex - startIndex, storage,
                        clone.storage.From(startIndex - first));
                    return clone;

                case CloningMethod.AllElementsWritable:
                    return ToDenseVector();

                default:
                    throw new ArgumentOutOfRangeException("method");
            }
        }

        #region IEnumerable<Double> Members

        /// <summary>
        /// Returns an enumerator for all elements in the vector.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public override IEnumerator<double> GetEnumerator()
        {
            for (int i = 0; i < startIndex; i++)
                yield return 0;

            for (int i = startIndex; i < endIndex; i++)
                yield return this.storage.Values[this.storage.Offset
                    + (i - startIndex) * this.storage.Stride];

            for (int i = endIndex; i < this.Length; i++)
                yield return 0;
        }

        #endregion

        #region IDoubleStorage Members

        /// <summary>
        /// Gets the array containing the data.
        /// </summary>
        public double[] StorageArray
        {
            get { return storage.Values; }
        }

        /// <summary>
        /// Gets the index of the first element in the data storage
        /// for this tensor.
        /// </summary>
        public int StorageOffset
        {
            get { return storage.Offset; }
        }

        /// <summary>
        /// Gets the increment between successive elements in the data
        /// storage for this tensor.
        /// </summary>
        public int StorageIncrement
        {
            get { return storage.Stride; }
        }

        #endregion

        #region Implementation of ISerializable
        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (object.ReferenceEquals(info, null))
                throw new ArgumentNullException("info");

            base.GetObjectData(info, context);

            info.AddValue("startIndex", startIndex);
            info.AddValue("endIndex", endIndex);

            // Only the band is written, packed at stride 1, which is the layout the deserializing
            // constructor reads back.
            double[] vs = new double[endIndex - startIndex];
            for (int i = startIndex; i < endIndex; i++) vs[i - startIndex] = this[i];
            info.AddValue("values", vs, vs.GetType());
        }
        #endregion
    }
}
