using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Extreme.Collections;
using Extreme.Statistics;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.CoreImplementations;
using System.Security.Permissions;
using System.Security;
using System.Runtime.Serialization;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Represents a complex column vector in which the non-zero elements are within a contiguous
    /// band of indexes.
    /// </summary>
    [Serializable]
    public sealed class ComplexBandVector
        : ComplexVector, IEnumerable, IComplexStorage, ICloneable, ISerializable
    {
        #region Private fields

        /// <summary>
        /// Holds only the band elements, from startIndex up to but not including endIndex, with the
        /// offset and stride of the slice.
        /// </summary>
        ArraySlice<DoubleComplex> storage;

        internal int startIndex;
        /// <summary>
        /// Exclusive bound: one past the last non-zero element. The public EndIndex property
        /// returns endIndex - 1.
        /// </summary>
        internal int endIndex;

        #endregion

        #region Constructors

        /// <summary>
        /// Here endIndex is inclusive and is incremented below. With useComponentArray false, the
        /// data is copied once the range checks pass.
        /// </summary>
        internal ComplexBandVector(
            int length, int startIndex, int endIndex, DoubleComplex[] components, int componentOffset,
            int componentIncrement, bool useComponentArray)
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
            // Turns the inclusive end into the exclusive bound that the rest of the class uses.
            // For example, start 2 and end 4 give endIndex 5 and a band of 3 elements.
            endIndex++;
            this.storage = new ArraySlice<DoubleComplex>(components, componentOffset, componentIncrement);
            this.startIndex = startIndex;
            this.endIndex = endIndex;
            // The last band element lives at offset + increment * (band length - 1). For example,
            // offset 1, increment 2 and a band of 3 put it at 5, so components needs at least 6
            // elements.
            if (componentIncrement > 0 && componentOffset + componentIncrement * (this.endIndex - this.startIndex - 1) >= components.Length)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            if (componentIncrement < 0 && componentOffset + componentIncrement * (this.endIndex - this.startIndex - 1) < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            // The bounds checks must run before this copy. CloneData reads the full band from the
            // slice.
            if (!useComponentArray)
            {
                CloneData();
            }
        }

        /// <summary>
        /// endIndex is stored already exclusive, so it is read back without adjustment. The values
        /// array is a compact copy, so the new slice starts at offset 0 with stride 1.
        /// </summary>
        private ComplexBandVector(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            var test = Licensing.License.CheckRestrictions();
            startIndex = info.GetInt32("startIndex");
            endIndex = info.GetInt32("endIndex");
            storage = new ArraySlice<DoubleComplex>((DoubleComplex[])info.GetValue("values", typeof(DoubleComplex[])));
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexBandVector"/> class.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <param name="startIndex">The zero-based index of the first non-zero element</param>
        /// <param name="endIndex">The zero-based index of the last non-zero element</param>
        public ComplexBandVector(int length, int startIndex, int endIndex)
            : base(length)
        {
            var test = Licensing.License.CheckRestrictions();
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
            // Stores the exclusive bound. This constructor does not check that endIndex >=
            // startIndex, so a reversed range gives a zero or negative band length.
            this.endIndex = 1 + endIndex;
            // A fresh compact slice holding one element per band index.
            this.storage = new ArraySlice<DoubleComplex>(this.endIndex - startIndex);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexBandVector"/> class.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <param name="startIndex">The zero-based index of the first non-zero element</param>
        /// <param name="endIndex">The zero-based index of the last non-zero element</param>
        /// <param name="components">An array of <see cref="DoubleComplex"/> values used to initialize the vector components.</param>
        /// <remarks>
        /// <para>
        /// The <paramref name="components"/> array is copied in this constructor. Subsequently, changing the
        /// contents of the <paramref name="components"/> array will not affect the vector.
        /// </para>
        /// <para>
        /// The <paramref name="components"/> array must be as long as the number of indexes between and including
        /// <paramref name="startIndex"/> and <paramref name="endIndex"/>; otherwise, an exception will be thrown.
        /// </para>
        /// </remarks>
        public ComplexBandVector(int length, int startIndex, int endIndex, DoubleComplex[] components)
            : this(length, startIndex, endIndex, components, 0, 1, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexBandVector"/> class.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <param name="startIndex">The zero-based index of the first non-zero element</param>
        /// <param name="endIndex">The zero-based index of the last non-zero element</param>
        /// <param name="components">An array of <see cref="DoubleComplex"/> values used to initialize the vector components.</param>
        /// <param name="reuseComponentArray">
        /// if set to <c>true</c>, the <paramref name="components"/> array is used directly as the data storage
        /// for the vector.
        /// </param>
        /// <remarks>
        /// <para>
        /// The <paramref name="components"/> array must be as long as the number of indexes between and including
        /// <paramref name="startIndex"/> and <paramref name="endIndex"/>; otherwise, an exception will be thrown.
        /// </para>
        /// </remarks>
        public ComplexBandVector(
            int length, int startIndex, int endIndex, DoubleComplex[] components, bool reuseComponentArray)
            : this(length, startIndex, endIndex, components, 0, 1, reuseComponentArray)
        {
        }

        internal ArraySlice<DoubleComplex> Storage
        {
            get
            {
                return storage;
            }
        }

        /// <summary>
        /// Returns an array of real or complex values, representing the elements of the vector. The array
        /// will be newly created.
        /// </summary>
        /// <returns>
        /// An array of real or complex values, representing the elements of the vector.
        /// </returns>
        public override DoubleComplex[] ToArray()
        {
            var result = new DoubleComplex[this.Length];
            if (storage.Stride == 1)
            {
                // With unit stride the band is contiguous, so a single block copy puts it at
                // startIndex. The rest of result keeps its default zeros.
                Array.Copy(storage.Values, storage.Offset, result, startIndex, endIndex - startIndex);
            }
            else
            {
                var componentIndex = storage.Offset;
                for (int i = startIndex; i < endIndex; i++)
                {
                    result[i] = storage.Values[componentIndex];
                    componentIndex += storage.Stride;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns <see langword="true"/> if the element at the specified index can be written to; otherwise,
        /// <see langword="false"/>.
        /// </summary>
        /// <param name="index">The zero-based index of the component.</param>
        /// <returns>
        /// 	<see langword="true"/> if the element at the specified index can be written to; otherwise,
        /// <see langword="false"/>.
        /// </returns>
        public override bool IsElementWritable(int index)
        {
            // Only indexes inside the band have storage, so only they can be written.
            return index >= startIndex && index < endIndex;
        }

        /// <summary>
        /// Gets the zero-based index of the first non-zero element.
        /// </summary>
        /// <value>The zero-based index of the first non-zero element.</value>
        public int StartIndex
        {
            get
            {
                return startIndex;
            }
        }

        /// <summary>
        /// Gets the zero-based index of the last non-zero element.
        /// </summary>
        /// <value>The zero-based index of the last non-zero element.</value>
        public int EndIndex
        {
            get
            {
                return endIndex - 1;
            }
        }

        /// <summary>
        /// Gets the value of the vector element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the component.</param>
        /// <returns>
        /// The component of the vector at the specified index.
        /// </returns>
        public override DoubleComplex GetValue(int index)
        {
            // Indexes beyond the band read as zero without touching storage.
            if (index > endIndex)
                return DoubleComplex.Zero;

            if (index < startIndex || index >= endIndex)
                return DoubleComplex.Zero;

            // Storage is indexed relative to the start of the band.
            return storage[index - startIndex];
        }

        /// <summary>
        /// Sets the value of the vector element at the specified index.
        /// </summary>
        /// <param name="value">The value to assign to the specified vector entry.</param>
        /// <param name="index">The zero-based index of the element.</param>
        /// <exception cref="ComponentReadOnlyException">
        /// <paramref name="index"/> is outside the band of non-zero elements.
        /// </exception>
        public override void SetValue(
            DoubleComplex value, int index)
        {
            if (index < startIndex)
            {
                throw new ComponentReadOnlyException();
            }
            if (index >= endIndex)
            {
                throw new ComponentReadOnlyException();
            }
            // The slice position is computed directly: offset plus stride times the distance from
            // startIndex.
            storage.Values[storage.Offset + storage.Stride * (index - startIndex)] = value;
        }

        /// <summary>
        /// Makes a copy of the data from another vector, and uses the copy from now on instead of the original
        /// data.
        /// </summary>
        /// <remarks>
        /// This method creates a new data array and copies the existing data into it. Afterwards, any writes to
        /// the vector will not affect other vectors.
        /// </remarks>
        public override void CloneData()
        {
            // The new storage is compact (offset 0, stride 1), so shared or strided source arrays
            // stop being referenced.
            var newStorage = new ArraySlice<DoubleComplex>(endIndex - startIndex);
            CoreImplementations.LinearAlgebra.Copy(endIndex - startIndex, storage, newStorage);
            storage = newStorage;
        }

        /// <summary>
        /// Returns the dense equivalent of this vector.
        /// </summary>
        /// <returns>A <see cref="ComplexDenseVector"/> containing the same elements as the <see cref="ComplexBandVector"/>.</returns>
        public override ComplexDenseVector ToDenseVector()
        {
            var result = new ComplexDenseVector(this.Length);
            var componentIndex = storage.Offset;
            for (int i = startIndex; i < endIndex; i++)
            {
                result.Storage.Values[i] = storage.Values[componentIndex];
                componentIndex += storage.Stride;
            }
            return result;
        }

        /// <summary>
        /// Sets the values of another vector to those of this vector at the same positions.
        /// </summary>
        /// <param name="vector">The vector the values of which are to be set.</param>
        /// <param name="index">The starting index in the target vector.</param>
        /// <returns>
        /// The target <see cref="Vector"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="vector"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is less than zero, or <paramref name="index"/> plus the current
        /// vector length is greater than the length of <paramref name="vector"/>.
        /// </exception>
        public override ComplexVector CopyTo(ComplexVector vector, int index)
        {
            if (vector == null)
            {
                throw new ArgumentNullException("vector");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (index + this.Length > vector.Length)
            {
                throw Vector.TargetVectorTooSmallException("vector");
            }

            // Faster paths exist for dense and band targets. Any other type falls back to
            // element-wise copying in the base class.
            var denseVector = vector as ComplexDenseVector;
            if (!object.ReferenceEquals(denseVector, null))
            {
                return CopyTo(denseVector, index);
            }

            var otherBandVector = vector as ComplexBandVector;
            if (otherBandVector != null)
            {
                return CopyTo(otherBandVector, index);
            }

            return base.CopyTo(vector, index);
        }

        ComplexVector CopyTo(ComplexDenseVector thisVector, int index)
        {
            var indexCheckVector = thisVector.Storage;
            // Called only for its range check on index. The result is discarded.
            indexCheckVector.GetIndex(index);

            // Explicitly set zeroes
            SliceOperations.Assign<DoubleComplex>(startIndex, DoubleComplex.Zero, thisVector.Storage.From(index));

            // Copy values
            CoreImplementations.LinearAlgebra.Copy(endIndex - startIndex, storage, thisVector.Storage.From(index + startIndex));

            // Explicitly set zeroes
            SliceOperations.Assign<DoubleComplex>(Length - endIndex, DoubleComplex.Zero, thisVector.Storage.From(index + endIndex));

            return thisVector;
        }

        /// <summary>
        /// The target's band must cover this whole band once it is shifted by index. Otherwise some
        /// element would land on a read-only zero position.
        /// </summary>
        ComplexVector CopyTo(ComplexBandVector other, int index)
        {
            if (startIndex < other.startIndex - index)
            {
                // We're trying to write to a read-only section
                throw new ComponentReadOnlyException();
            }
            if (endIndex > other.endIndex - index)
            {
                // We're trying to write to a read-only section
                throw new ComponentReadOnlyException();
            }

            // Explicitly set zeroes, where needed
            int zeroes = Math.Max(0, startIndex + index - other.StartIndex);
            if (zeroes > 0)
            {
                SliceOperations.Assign<DoubleComplex>(zeroes, 0, other.storage);
            }

            // Copy the values
            CoreImplementations.LinearAlgebra.Copy(endIndex - startIndex, storage, other.storage.From(zeroes));

            // Explicitly set more zeroes, where needed
            int trailingZeroes = Math.Max(0, other.endIndex - (index + endIndex));
            if (trailingZeroes > 0)
            {
                SliceOperations.Assign<DoubleComplex>(trailingZeroes, 0, other.storage.From(zeroes + endIndex - startIndex));
            }

            return other;
        }

        /// <summary>
        /// Copies the vector elements to an array. The array must have the correct length.
        /// </summary>
        /// <param name="array">The array to which the elements are copied.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="array"/> is a null reference.
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// <paramref name="array"/> is less than the number of elements in the vector.
        /// </exception>
        public override void CopyTo(DoubleComplex[] array)
        {
            if (object.ReferenceEquals(array, null))
            {
                throw new ArgumentNullException("array");
            }
            if (this.Length > array.Length)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, "array",
                    ExceptionMessages.GetMessage("dimensionMismatchNotEnoughElements"));
            }
            int i = 0;
            // Writes leading zeros, then the band, then zeros up to Length. Any extra tail of
            // array past Length is left unchanged.
            for (; i < startIndex; i++)
            {
                array[i] = DoubleComplex.Zero;
            }
            CoreImplementations.LinearAlgebra.Copy(endIndex - startIndex, StorageHelper.GetStorage(this), new ArraySlice<DoubleComplex>(array, startIndex));
            i += endIndex - startIndex;
            for (; i < this.Length; i++)
            {
                array[i] = DoubleComplex.Zero;
            }
        }

        /// <summary>
        /// Sets the values of non-zero elements of the vector to the specified value.
        /// </summary>
        /// <param name="value">The value to assign to the non-zero elements of the vector.</param>
        /// <returns>
        /// The same <see cref="ComplexVector"/> object.
        /// </returns>
        /// <remarks>
        /// <para>
        /// This method sets the elements at indexes in the range from <see cref="StartIndex"/> to
        /// <see cref="EndIndex"/> to the specified value.
        /// </para>
        /// </remarks>
        public override ComplexVector SetValue(
            DoubleComplex value)
        {
            // Only band elements are set. Elements outside the band stay zero, because they cannot
            // be written.
            if (storage.Stride == 1)
            {
                for (int i = storage.Offset; i < storage.Offset + endIndex - startIndex; i++)
                {
                    storage.Values[i] = value;
                }
            }
            else
            {
                int componentIndex = storage.Offset;
                for (int i = 0; i < endIndex - startIndex; i++)
                {
                    storage.Values[componentIndex] = value;
                    componentIndex += storage.Stride;
                }
            }
            return this;
        }

        /// <summary>
        /// Adds a multiple of a vector to the current vector. The result is returned in the current vector.
        /// </summary>
        /// <param name="factor">The factor by which to multiply the added vector.</param>
        /// <param name="vector">The vector to add.</param>
        /// <returns>The target <see cref="Vector"/>.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="vector"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="vector"/> has a different length than the current vector.
        /// </exception>
        /// <remarks>
        /// <para>
        /// This method implements the BLAS <b>axpy</b> operation; that is, the operation:
        /// <i>u</i> := <i>factor</i>&#xb7;<i>v</i> + <i>u</i>, whereby <i>u</i> is the instance in which the method
        /// is called, and <i>v</i> is <paramref name="vector"/>.
        /// </para>
        /// </remarks>
        public override ComplexVector Add(
            DoubleComplex factor, ComplexVector vector)
        {
            if (vector == null)
            {
                throw new ArgumentNullException("vector");
            }
            if (this.Length != vector.Length)
            {
                ThrowHelper.ThrowLengthMismatch("vector");
            }
            var otherBandVector = vector as ComplexBandVector;
            if (!object.ReferenceEquals(otherBandVector, null))
            {
                // The other vector's band must lie inside this one. Adding into positions outside
                // this band would need writes to read-only zeros.
                if (startIndex > otherBandVector.startIndex || endIndex < otherBandVector.endIndex)
                {
                    throw new ComponentReadOnlyException();
                }
                // A zero factor leaves this vector unchanged, so the kernel call is skipped.
                if (factor != 0)
                {
                    CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(
                        otherBandVector.endIndex - otherBandVector.startIndex,
                        factor, otherBandVector.storage, storage.From(otherBandVector.startIndex - startIndex));
                }
                return this;
            }
            else
            {
                return base.Add(factor, vector);
            }
        }

        /// <summary>
        /// Multiplies all elements of the vector by the specified factor.
        /// </summary>
        /// <param name="factor">The scalar by which to multiply the current object.</param>
        /// <returns>The target <see cref="Vector"/>.</returns>
        /// <remarks>
        /// <para>
        /// This method implements the BLAS routine <c>zscal</c>, i.e., performs the operation:
        /// <i>v</i> := <i>f</i> &#xb7; <i>v</i>, where <i>v</i> is the vector instance,
        /// and <i>f</i> is <paramref name="factor"/>.
        /// </para>
        /// </remarks>
        public override ComplexVector Multiply(DoubleComplex factor)
        {
            // Multiplying by one changes nothing, so the loop is skipped.
            if (factor == 1)
            {
                return this;
            }
            if (this.Length > 0)
                CoreImplementations.LinearAlgebra.MultiplyInPlace(endIndex - startIndex, factor, storage);
            return this;
        }

        /// <summary>
        /// Returns the conjugate of this instance multiplied by <paramref name="vector"/>.
        /// </summary>
        /// <param name="vector">The other operand.</param>
        /// <returns>The inner product.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="vector"/> is a null reference.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="vector"/> has another length than the current instance.
        /// </exception>
        /// <remarks>
        /// <para>
        /// Implements the BLAS vector multiplication routines <c>zdot_</c> or <c>zdotu_</c>.
        /// </para>
        /// </remarks>
        public override DoubleComplex DotProduct(ComplexVector vector)
        {
            if (vector == null)
            {
                throw new ArgumentNullException("vector");
            }
            if (this.Length != vector.Length)
            {
                ThrowHelper.ThrowLengthMismatch("vector");
            }

            var otherBandVector = vector as ComplexBandVector;
            if (!object.ReferenceEquals(otherBandVector, null))
            {
                // Only the overlap of the two bands can contribute. For example, bands [2,6) and
                // [4,9) overlap on [4,6), giving 2 products.
                var overlapStartIndex = Math.Max(startIndex, otherBandVector.startIndex);
                var overlapEndIndex = Math.Min(endIndex, otherBandVector.endIndex);
                // Bands that do not overlap give an exact zero.
                if (overlapStartIndex >= overlapEndIndex)
                    return DoubleComplex.Zero;
                return CoreImplementations.LinearAlgebra.ConjugateDotProduct(overlapEndIndex - overlapStartIndex,
                    storage.From(overlapStartIndex - startIndex),
                    otherBandVector.storage.From(overlapStartIndex - otherBandVector.startIndex));
            }
            else
            {
                DoubleComplex result = DoubleComplex.Zero;
                int componentIndex = storage.Offset;
                // Only band positions contribute, because the conjugate of zero times anything is
                // zero.
                for (int i = startIndex; i < endIndex; i++)
                {
                    result += DoubleComplex.ConjugateMultiply(storage[i - startIndex], vector[i]);
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the vector norm for integer norm orders.
        /// </summary>
        /// <param name="order">The norm order.</param>
        /// <returns>The vector norm.</returns>
        protected override double NormInternal(int order)
        {
            // result stays 0 at the case 2 test below, so the twoNorm branch is always the one
            // taken.
            double result = 0;
            int componentIndex = storage.Offset;

            switch (order)
            {
                case 1:
                    // Compute oneNorm
                    for (int i = 0; i < endIndex - startIndex; i++)
                    {
                        result += storage.Values[componentIndex].Magnitude;
                        componentIndex += storage.Stride;
                    }
                    return result;
                case 2:
                    // Compute twoNorm
                    double twoNorm = CoreImplementations.LinearAlgebra.TwoNorm(endIndex - startIndex, storage);
                    if (result == 0)
                    {
                        return twoNorm;
                    }
                    else
                    {
                        return Math.Sqrt(1 + twoNorm * twoNorm);
                    }
                default:
                    for (int i = 0; i < endIndex - startIndex; i++)
                    {
                        result += Elementary.Pow(storage.Values[componentIndex].Magnitude, order);
                        componentIndex += storage.Stride;
                    }
                    return Math.Pow(result, 1.0 / order);
            }
        }

        /// <summary>
        /// Returns the norm of the vector for a specified non-integer order.
        /// </summary>
        /// <param name="order">The norm order.</param>
        /// <returns>The order-norm of the vector.</returns>
        protected override double NormInternal(double order)
        {
            double result = 0;
            int componentIndex = storage.Offset;

            for (int i = 0; i < endIndex - startIndex; i++)
            {
                result += Math.Pow(storage.Values[componentIndex].Magnitude, order);
                componentIndex += storage.Stride;
            }
            return Math.Pow(result, 1.0 / order);
        }

        /// <summary>
        /// Returnes the largest absolute value of all elements in the vector.
        /// </summary>
        /// <returns>The maximum of the absolute values of the vector elements.</returns>
        public override double AbsoluteMax()
        {
            // An empty band means every element is zero.
            if (endIndex == startIndex)
            {
                // All elements are zero
                return 0;
            }
            double result;
            int i;
            int componentIndex = storage.Offset;
            // The first band element seeds the running maximum. When the band starts later, the
            // leading zeros already give 0, which every magnitude is at least.
            if (startIndex <= 0)
            {
                result = storage.Values[storage.Offset].Magnitude;
                i = 1;
                componentIndex += storage.Stride;
            }
            else
            {
                result = 0;
                i = 0;
            }
            for (; i < endIndex - startIndex; i++)
            {
                if (storage.Values[componentIndex].Magnitude > result)
                {
                    result = storage.Values[componentIndex].Magnitude;
                }
                componentIndex += storage.Stride;
            }
            if (result < 0)
            {
                if (endIndex < this.Length)
                {
                    return 0.0;
                }
                else
                {
                    return result;
                }
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Returns the smallest absolute value of all elements in the vector.
        /// </summary>
        /// <returns>The minimum of the absolute values of the vector elements.</returns>
        public override double AbsoluteMin()
        {
            // Any zero outside the band makes zero the minimum magnitude. So only a band covering
            // the whole vector needs a scan.
            if (endIndex == startIndex)
            {
                // All elements are zero
                return 0.0;
            }
            if (startIndex > 0)
            {
                // Some elements are zero
                return 0.0;
            }
            if (endIndex < this.Length)
            {
                // Some elements are zero
                return 0.0;
            }

            double result;
            int componentIndex = storage.Offset;
            int i = 0;
            result = storage.Values[storage.Offset].Magnitude;
            i = 1;
            componentIndex += storage.Stride;
            for (; i < endIndex - startIndex; i++)
            {
                if (storage.Values[componentIndex].Magnitude < result)
                {
                    result = storage.Values[componentIndex].Magnitude;
                }
                componentIndex += storage.Stride;
            }

            if (result > 0)
            {
                if (endIndex < this.Length)
                {
                    return 0.0;
                }
                else
                {
                    return result;
                }
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Returns the index of the element with the largest absolute value.
        /// </summary>
        /// <returns>The zero-based index of the element with the largest modulus.</returns>
        /// <remarks>
        /// This method has the BLAS name
        /// <c>IxAMAX</c>. If a vector has more than one maximum component, the index of the
        /// first is returned.
        /// </remarks>
        public override int AbsoluteMaxIndex()
        {
            // Positions outside the band are zeros. They can only tie or lose against a band
            // element, except when every magnitude is 0.
            int dimension = endIndex - startIndex;
            if (dimension == 0)
                // The vector has no dimensions, the result us undefined
                return 0;

            int resultIndex = 0;
            double resultComponent;
            double ctemp;

            // The scan works on band-relative positions. startIndex is added back at the end to
            // give the vector index.
            resultComponent = Storage[0].Magnitude;
            for (int j = 1; j < dimension; j++)
            {
                ctemp = storage[j].Magnitude;
                if (ctemp > resultComponent)
                {
                    resultComponent = ctemp;
                    resultIndex = j;
                }
            }
            return resultIndex + startIndex;
        }

        /// <summary>
        /// Returns the index of the element with the smallest absolute value.
        /// </summary>
        /// <returns>The zero-based index of the element with the smallest modulus.</returns>
        /// <remarks>
        /// If a vector has more than one minimum component, the index of the
        /// first is returned.
        /// </remarks>
        public override int AbsoluteMinIndex()
        {
            // When the band does not start at 0, element 0 is zero, which is the first minimum.
            if (startIndex > 0)
                return 0;

            int resultIndex = 0;
            double resultComponent;
            double ctemp;

            resultComponent = storage.Values[storage.Offset].Magnitude;
            int componentIndex = 1;
            int i = storage.Offset + storage.Stride;
            for (; componentIndex < endIndex - startIndex; componentIndex++)
            {
                ctemp = storage.Values[i].Magnitude;
                if (ctemp < resultComponent)
                {
                    resultComponent = ctemp;
                    resultIndex = startIndex + componentIndex;
                }
                i += storage.Stride;
            }
            // When the band ends before the vector does, the element at endIndex is a zero smaller
            // than any positive band minimum.
            if (resultComponent > 0.0 && endIndex < this.Length)
                return endIndex;

            return resultIndex;
        }

        /// <summary>
        /// Gets a vector that references a range of elements of the given
        /// vector. Changes in that sub-vector will be reflected in the referenced vector.
        /// </summary>
        /// <param name="startIndex">The beginning index of the sub-vector.</param>
        /// <param name="endIndex">The ending index of the sub-vector.</param>
        /// <param name="stride">The stride of the sub-vector.</param>
        /// <remarks>The returned object refers to the same data as the parent
        /// object. Changes to one are reflected in the other.</remarks>
        public override ComplexVector GetSubvector(
            int startIndex, int endIndex, int stride)
        {
            if (startIndex < 0 || startIndex > this.Length)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            if (endIndex > this.Length || endIndex < 0)
            {
                throw new ArgumentOutOfRangeException("endIndex");
            }
            // endIndex is inclusive here. For example, 2 and 5 give a subvector of length 4.
            int length = 1 + (endIndex - startIndex);
            if (stride == 1)
            {
                if (startIndex < this.startIndex)
                {
                    // The subvector starts before the data
                    if (startIndex + length <= this.startIndex)
                    {
                        // The subvector ends before the data even starts
                        return new ComplexConstantVector(length, DoubleComplex.Zero);
                    }
                    else
                    {
                        // The subvector reaches into the band. The band start moves to
                        // this.startIndex - startIndex, and the end is clipped to the subvector's
                        // length. The storage is shared, not copied.
                        return new ComplexBandVector(
                            length, this.startIndex - startIndex,
                            Math.Min(length, this.endIndex - startIndex) - 1,
                            storage.Values, storage.Offset, storage.Stride, true);
                    }
                }
                else if (startIndex < this.endIndex)
                {
                    // Storage position of element startIndex, which lies inside the band.
                    var offset = storage.Offset + (startIndex - this.startIndex) * storage.Stride;
                    // When the subvector ends inside the band, every element it holds is stored,
                    // so a dense view over the shared storage fits.
                    if (startIndex + length < this.endIndex)
                    {
                        return new ComplexDenseVector(length, storage.Values, offset, storage.Stride);
                    }
                    else
                    {
                        // The subvector starts inside the band and runs past its end. Its band is
                        // local indexes 0 through this.endIndex - startIndex - 1.
                        return new ComplexBandVector(length, 0, this.endIndex - startIndex - 1,
                            storage.Values, offset, storage.Stride, true);
                    }
                }
                else
                {
                    return new ComplexConstantVector(length, DoubleComplex.Zero);
                }
            }
            else
            {
                return base.GetSubvector(startIndex, endIndex, stride);
            }
        }

        /// <summary>
        /// Applies the given function to all elements of the vector and places the
        /// results in this same vector.
        /// </summary>
        /// <param name="function">A <see cref="Func<double>"/> that performs the transformation of each element.</param>
        /// <returns>The transformed <see cref="Vector"/> (this instance).</returns>
        public override ComplexVector ApplyInPlace(Func<DoubleComplex, DoubleComplex> function)
        {
            if (function == null)
                throw new ArgumentNullException("function");

            // One stride past the last band element. The loop stops on exact equality, so this
            // also works with a negative stride.
            var endRef = storage.Offset + storage.Stride * (endIndex - startIndex);
            var i = storage.Offset;

            // The function is applied to band elements only. Zeros outside the band are left as
            // they are, even when function(0) is not 0.
            while (i != endRef)
            {
                storage.Values[i] = function(storage.Values[i]);
                i += storage.Stride;
            }

            return this;
        }

        /// <summary>
        /// Returns a vector containing the real parts of the elements of the current vector.
        /// </summary>
        /// <returns>A new <see cref="BandVector"/> containing the real parts of the elements of the vector.</returns>
        public override Vector GetRealPart()
        {
            var realPartComponents = new double[endIndex - startIndex];
            var storageComponentIndex = storage.Offset;
            for (int i = 0; i < realPartComponents.Length; i++)
            {
                realPartComponents[i] = storage.Values[storageComponentIndex].Re;
                storageComponentIndex += storage.Stride;
            }

            // BandVector takes an inclusive end, so the exclusive bound is passed as endIndex - 1.
            return new BandVector(
                this.Length, startIndex, endIndex - 1, realPartComponents, 0, 1, true);
        }

        /// <summary>
        /// Returns a vector containing the imaginary parts of the elements of the current vector.
        /// </summary>
        /// <returns>A new <see cref="BandVector"/> containing the imaginary parts of the elements of the vector.</returns>
        public override Vector GetImaginaryPart()
        {
            var imPartComponents = new double[endIndex - startIndex];
            var componentIndex = storage.Offset;
            for (int i = 0; i < imPartComponents.Length; i++)
            {
                imPartComponents[i] = storage.Values[componentIndex].Im;
                componentIndex += storage.Stride;
            }

            if (startIndex == Length || endIndex == 0)
            {
                return Vector.CreateConstant(Length, 0.0);
            }
            return new BandVector(
                Length, startIndex, endIndex - 1, imPartComponents, 0, 1, true);
        }

        #region Static methods

        /// <summary>
        /// Exchanges the contents of the elements of two vectors.
        /// </summary>
        /// <param name="vector1">The first vector</param>
        /// <param name="vector2">The second vector</param>
        /// <remarks>
        /// Both <paramref name="vector1"/> and <paramref name="vector2"/> must have the same number
        /// of elements.
        /// </remarks>
        public static void Swap(ComplexBandVector vector1, ComplexBandVector vector2)
        {
            if (vector1 == null)
            {
                throw new ArgumentNullException("vector1");
            }
            if (vector2 == null)
            {
                throw new ArgumentNullException("vector2");
            }
            if (vector2.Length != vector1.Length)
            {
                ThrowHelper.ThrowLengthMismatch("vector1", "vector2");
            }
            // The bands must match exactly. Otherwise a swap would write into positions that are
            // read-only zeros.
            if (vector1.startIndex != vector2.startIndex || vector1.endIndex != vector2.endIndex)
            {
                throw new ComponentReadOnlyException();
            }
            CoreImplementations.LinearAlgebra.Swap(vector1.endIndex - vector1.startIndex, vector1.storage, vector2.storage);
        }

        #endregion

        /// <summary>
        /// Returns a value indicating whether this instance is equal to a specified object.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>
        /// 	<see langword="true"/> if obj and this instance are the same type and represent the same value;
        /// otherwise, <see langword="false"/>.
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer hash code.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        /// <summary>
        /// Returns a copy of this vector with the specified cloning method in effect.
        /// </summary>
        /// <param name="method">The cloning method to use.</param>
        /// <returns>A copy of this vector.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="method"/> is not defined.</exception>
        /// <overloads>This method has the following overloads.</overloads>
        public override ComplexVector Clone(CloningMethod method)
        {
            ComplexBandVector result;
            int startIdx, endIdx;

            switch (method)
            {
                case CloningMethod.Exact:
                    // The constructor takes an inclusive end, which is why endIndex - 1 is passed.
                    // The copy gets compact storage of its own.
                    result = new ComplexBandVector(this.Length, startIndex, endIndex - 1);
                    CoreImplementations.LinearAlgebra.Copy(endIndex - startIndex, this.storage, result.Storage);
                    return result;
                case CloningMethod.NonzeroElementsWritable:
                    startIdx = startIndex;
                    endIdx = endIndex;
                    result = new ComplexBandVector(this.Length, startIdx, endIdx - 1);
                    CoreImplementations.LinearAlgebra.Copy(endIndex - startIndex, this.storage, result.storage);
                    return result;
                case CloningMethod.AllElementsWritable:
                    // A dense copy, with the zeros outside the band made explicit so that every
                    // element is writable.
                    return this.ToDenseVector();
                default:
                    throw new ArgumentOutOfRangeException("method");
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>An enumerator that iterates through the elements of the vector.</returns>
        public override IEnumerator<DoubleComplex> GetEnumerator()
        {
            for (int i = 0; i < startIndex; i++)
            {
                yield return DoubleComplex.Zero;
            }
            for (int i = startIndex; i < endIndex; i++)
            {
                // The storage position is computed directly, with the same rule as SetValue.
                yield return storage.Values[storage.Offset + (i - startIndex) * storage.Stride];
            }
            for (int i = endIndex; i < this.Length; i++)
            {
                yield return DoubleComplex.Zero;
            }
        }

        /// <summary>
        /// These expose the raw slice. Consumers need offset and stride to find band element k at
        /// StorageArray[StorageOffset + k * StorageIncrement].
        /// </summary>
        DoubleComplex[] IComplexStorage.StorageArray
        {
            get
            {
                return storage.Values;
            }
        }

        int IComplexStorage.StorageOffset
        {
            get
            {
                return storage.Offset;
            }
        }

        int IComplexStorage.StorageIncrement
        {
            get
            {
                return storage.Stride;
            }
        }

        #region ISerializable members

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
        /// <exception cref="ArgumentNullException"><paramref name="info"/> is a null reference.</exception>
        /// <exception cref="SecurityException">The caller does not have the required permission.</exception>
        /// <remarks>
        /// This method supports the .NET infrastructure and is not intended to be used directly from your code.
        /// </remarks>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (object.ReferenceEquals(info, null))
            {
                throw new ArgumentNullException("info");
            }
            base.GetObjectData(info, context);
            info.AddValue("startIndex", startIndex);
            // Stored exclusive. The deserializing constructor reads it back with no adjustment.
            info.AddValue("endIndex", endIndex);
            // Values are written as a compact array, so the deserialized vector gets offset 0,
            // stride 1 and no sharing.
            var storageArray = new DoubleComplex[endIndex - startIndex];
            for (int i = startIndex; i < endIndex; i++)
            {
                storageArray[i - startIndex] = this[i];
            }
            info.AddValue("values", storageArray, storageArray.GetType());
        }

        #endregion
    }
}
