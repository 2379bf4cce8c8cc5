/*
 * Stores a complex vector as a view into a DoubleComplex array described by an offset and a
 * stride, so component i lives at data[offset + stride * i] and several vectors, such as those
 * returned by GetSubvector, can share one array. Bulk operations hand that array to
 * ComplexKernel.Level1 routines when the other operand is also a ComplexGeneralVector, and
 * otherwise fall back to the base ComplexVector code. Those kernels start from the
 * lowest-addressed element, so StorageOffset converts the offset whenever the stride is negative.
 * CloneData and serialization compact the view into a fresh contiguous array with stride 1.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Extreme.Mathematics.LinearAlgebra.Complex.Storage;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    [Serializable()]
    public sealed class ComplexGeneralVector : ComplexVector, ICloneable, IEnumerable, ISerializable, IComplexStorage
    {
        /// <summary>
        /// Array position of logical component 0; for a negative stride this is the highest
        /// position the vector touches.
        /// </summary>
        internal int offset;
        /// <summary>
        /// Step between successive components in data; it may be greater than 1 or negative, and
        /// constructors that do not set it keep the initial value 1.
        /// </summary>
        internal int stride = 1;
        /// <summary>
        /// Backing array, which may be shared with other vectors or with a caller's array, so
        /// writes through this vector are visible to every holder of the array.
        /// </summary>
        internal DoubleComplex[] data;

        /// <summary>
        /// Walks the storage from offset by stride and writes the components comma-separated with
        /// no spaces, defaulting to format "F14" and the current culture; an empty vector yields
        /// "[]", and two components give "[a,b]".
        /// </summary>
        protected internal override void ToStringInternal(StringBuilder sb, string format, IFormatProvider formatProvider)
        {
            if (format == null) format = "F14";
            if (formatProvider == null) formatProvider = System.Globalization.NumberFormatInfo.CurrentInfo;

            sb.Append('[');

            int currentIndex = offset;

            for (int index = 0; index < length; index++)
            {
                if (index > 0) sb.Append(',');

                sb.Append(data[currentIndex].ToString(format, formatProvider));

                currentIndex += stride;
            }

            sb.Append(']');
        }

        /// <summary>
        /// Wraps an existing array without copying it. The bound check rejects arrays shorter than
        /// offset + stride * (length - 1); for offset 1, stride 2 and length 3 that limit is 5.
        /// </summary>
        internal ComplexGeneralVector(int length, DoubleComplex[] data, int offset, int stride)
            : base(length)
        {
            this.data = data;
            this.offset = offset;
            this.stride = stride;

            if (this.data.Length < (this.offset + this.stride * (length - 1)))
                ThrowException.ArgumentOutOfRange("length");
        }

        /// <summary>
        /// Restores the compact array written by GetObjectData. The offset keeps its default 0 and
        /// stride is reset to 1, because the stored array is contiguous; the length comes from the
        /// base deserialization.
        /// </summary>
        private ComplexGeneralVector(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
                ThrowException.ArgumentNull("info");

            data = (DoubleComplex[])info.GetValue("data", typeof(DoubleComplex[]));

            if (data.Length < length)
                ThrowException.ArgumentOutOfRange("length");

            stride = 1;
        }

        /// <summary>
        /// Allocates a new zero-filled contiguous array, so offset is 0 and stride keeps its
        /// initial value 1.
        /// </summary>
        public ComplexGeneralVector(int length)
            : base(length)
        {
            if (length < 0)
                ThrowException.ArgumentOutOfRange("length");

            data = new DoubleComplex[length];
        }
        /// <summary>
        /// Passes 0 to the base, then sets length only after both arrays are checked for null and
        /// equal length. The pairs are copied into a new array, so the inputs are not referenced
        /// afterwards.
        /// </summary>
        public ComplexGeneralVector(double[] realComponents, double[] imaginaryComponents)
            : base(0)
        {
            if (realComponents == null)
                ThrowException.ArgumentNull("realComponents");
            if (imaginaryComponents == null)
                ThrowException.ArgumentNull("imaginaryComponents");
            if (realComponents.Length != imaginaryComponents.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, "realComponents",
                    DimensionType.Length, "imaginaryComponents");

            length = realComponents.Length;
            data = new DoubleComplex[length];

            for (int i = 0; i < length; i++)
                data[i] = new DoubleComplex(realComponents[i], imaginaryComponents[i]);
        }
        /// <summary>
        /// Always copies the arguments. A null array reaches the three-argument constructor with
        /// length 0, where the null check rejects it.
        /// </summary>
        public ComplexGeneralVector(params DoubleComplex[] components)
            : this(components == null ? 0 : components.Length, components, false) { }
        /// <summary>
        /// Passes the reuse flag through unchanged, with the length taken from the array.
        /// </summary>
        public ComplexGeneralVector(DoubleComplex[] components, bool reuseComponentArray)
            : this(components == null ? 0 : components.Length, components, reuseComponentArray) { }
        /// <summary>
        /// When reuseComponentArray is true, the vector aliases components, so later changes on
        /// either side show on the other; otherwise the first length elements are copied. The bound
        /// check runs while offset and stride still hold their initial values 0 and 1.
        /// </summary>
        public ComplexGeneralVector(int length, DoubleComplex[] components, bool reuseComponentArray)
            : base(length)
        {
            if (components == null)
                ThrowException.ArgumentNull("components");
            if (length < 0)
                ThrowException.ArgumentOutOfRange("length");
            if (components.Length < this.offset + this.stride * (length - 1))
                ThrowException.ArgumentOutOfRange("length");

            if (!reuseComponentArray)
            {
                data = new DoubleComplex[length];
                Array.Copy(components, data, length);
            }
            else
            {
                data = components;
            }
            this.length = length;
            stride = 1;
        }
        /// <summary>
        /// Always copies the first length elements of components.
        /// </summary>
        public ComplexGeneralVector(int length, DoubleComplex[] components) : this(length, components, false) { }

        /// <summary>
        /// Returns the backing array of a clone rather than this vector's own data.
        /// </summary>
        public override DoubleComplex[] GetComponents()
        {
            return ((ComplexGeneralVector)(Clone())).data;
        }
        /// <summary>
        /// No conversion is needed, so the result is this same object and changes to it affect this
        /// vector.
        /// </summary>
        public sealed override ComplexGeneralVector AsGeneralVector()
        {
            return this;
        }

        /// <summary>
        /// Storage is a plain array, so every component can be written.
        /// </summary>
        public override bool IsComponentWritable(int index)
        {
            return true;
        }

        /// <summary>
        /// Maps the logical index to the array position; with offset 2, stride 3 and index 1 this
        /// reads data[5].
        /// </summary>
        public override DoubleComplex GetValue(int index)
        {
            return data[offset + stride * index];
        }
        public override void SetValue(DoubleComplex value, int index)
        {
            data[offset + stride * index] = value;
        }

        /// <summary>
        /// Detaches from shared storage by gathering the components in logical order into a new
        /// array, then resetting offset to 0 and stride to 1. After this, writes no longer reach
        /// other vectors that shared the old array.
        /// </summary>
        public override void CloneData()
        {
            DoubleComplex[] newComponents = new DoubleComplex[this.length];
            int oldOffset = offset;

            for (int i = 0; i < this.length; i++)
            {
                newComponents[i] = data[oldOffset];
                oldOffset += stride;
            }

            offset = 0;
            stride = 1;
            data = newComponents;
        }

        /// <summary>
        /// Copies this vector into vector starting at position index. When both are general
        /// vectors, a kernel copy is used unless the two share an array in a way that could
        /// overwrite source values before they are read.
        /// </summary>
        public override ComplexVector CopyTo(ComplexVector vector, int index)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");
            if (index < 0)
                ThrowException.ArgumentOutOfRange("index");
            if (index + length > vector.length)
                throw Vector.NotLongEnough("vector");

            ComplexGeneralVector gv = vector as ComplexGeneralVector;
            if (null != gv)
            {
                if (index + length > vector.Length)
                    ThrowException.ArgumentOutOfRange("index");

                bool canCopyDirectly = true;
                // When both views share one array, the copy may overlap its own source, so the
                // layout is examined.
                if (gv.data == data)
                {
                    if (gv.stride == stride)
                    {
                        // A forward copy whose destination start lies after the source start and
                        // inside its range would overwrite unread elements. With offset 0, length
                        // 4 and destination start 2, the test is 0 < 2 and 4 >= 2, so the buffer
                        // is used.
                        if (stride == 1)
                        {
                            if (offset < gv.offset + index && (offset + length) >= (gv.offset + index))
                                canCopyDirectly = false;
                        }
                        else if ((gv.offset - offset) % stride == 0)
                        {
                            // Equal non-unit strides whose offsets differ by a multiple of the
                            // stride land on the same array positions, so the same test is applied
                            // with positions scaled by stride.
                            if (offset < (gv.offset + stride * index) && (offset + stride * (length - 1)) >= (gv.offset + stride * index))
                                canCopyDirectly = false;
                        }
                        else
                        {
                            // Any other same-array layout with equal strides uses the temporary
                            // buffer.
                            canCopyDirectly = false;
                        }
                    }
                    else
                    {
                        // Different strides on the same array always go through the temporary
                        // buffer.
                        canCopyDirectly = false;
                    }
                }

                if (canCopyDirectly)
                {
                    // The kernel expects the lowest-addressed destination element, which for a
                    // negative destination stride is component index + length - 1. With gv.offset
                    // 10, stride -1, index 0 and length 3, that is 10 - 2 = 8.
                    ComplexKernel.Level1.Zcopy(
                        length, data, StorageOffset, stride, gv.data,
                        gv.offset + gv.stride * (gv.stride < 0 ? index + length - 1 : index), gv.stride);
                }
                else
                {
                    // Reading everything into a separate contiguous buffer first guarantees that
                    // every source value is taken before any destination element is written.
                    DoubleComplex[] tempData = new DoubleComplex[length];
                    CopyTo(tempData);
                    for (int i = 0; i < length; i++)
                        vector[i + index] = tempData[i];
                }

                return vector;
            }

            // Targets that are not general vectors use the base element-wise copy.
            return base.CopyTo(vector, index);
        }
        /// <summary>
        /// Writes the components contiguously from position 0 of array; a longer array keeps its
        /// trailing elements.
        /// </summary>
        public override void CopyTo(DoubleComplex[] array)
        {
            if (array == null) ThrowException.ArgumentNull("array");
            if (length > array.Length) throw Vector.NotLongEnough("array");

            ComplexKernel.Level1.Zcopy(length, data, StorageOffset, stride, array, 0, 1);
        }

        /// <summary>
        /// Fills every component with value in place. A unit stride allows a plain contiguous loop;
        /// otherwise the loop walks the array by stride, which also covers negative strides.
        /// </summary>
        public override ComplexVector SetValue(DoubleComplex value)
        {
            if (stride == 1)
            {
                for (int index = offset; index < offset + length; index++)
                    data[index] = value;
            }
            else
            {
                int currentOffset = offset;
                for (int index = 0; index < length; index++)
                {
                    data[currentOffset] = value; ;
                    currentOffset += stride;
                }
            }
            return this;
        }

        /// <summary>
        /// Adds factor times vector to this vector in place through Zaxpy and returns this. A zero
        /// factor skips the kernel, leaving the components unchanged.
        /// </summary>
        public override ComplexVector Add(DoubleComplex factor, ComplexVector vector)
        {
            if (vector == null) ThrowException.ArgumentNull("vector");
            if (Length != vector.Length) ThrowException.LengthMismatch("vector");

            ComplexGeneralVector gv = vector as ComplexGeneralVector;
            if (null != gv)
            {
                if (Length != vector.Length) ThrowException.LengthMismatch("vector");

                if (factor != 0)
                {
                    ComplexKernel.Level1.Zaxpy(
                        length, factor, gv.data, gv.StorageOffset, gv.stride, data, StorageOffset, stride);
                }

                return this;
            }

            return base.Add(factor, vector);
        }
        /// <summary>
        /// Computes c = a + factor * b. c is first overwritten with a, then b scaled by factor is
        /// added to it. Lengths are not checked here, so callers must pass vectors whose lengths
        /// match a.length.
        /// </summary>
        internal static void AddInternal(ComplexGeneralVector a, DoubleComplex factor, ComplexGeneralVector b, ComplexGeneralVector c)
        {
            ComplexKernel.Level1.Zcopy(a.length, a.data, a.StorageOffset, a.stride, c.data, c.StorageOffset, c.stride);

            ComplexKernel.Level1.Zaxpy(
                a.length, factor, b.data, b.StorageOffset, b.stride, c.data, c.StorageOffset, c.stride);
        }
        /// <summary>
        /// Passes factor, vector, no transpose, DoubleComplex.One and this vector as the target to
        /// the matrix's AddProductToVector, then returns this. A vector that is not a general
        /// vector uses the base implementation.
        /// </summary>
        public override ComplexVector Add(DoubleComplex factor, ComplexMatrix matrix, ComplexVector vector)
        {
            if (matrix == null) ThrowException.ArgumentNull("matrix");
            if (vector == null) ThrowException.ArgumentNull("vector");
            if (matrix.rowCount != this.Length)
                throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Length);
            if (matrix.columnCount != vector.Length)
                throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Length, "vector");

            ComplexGeneralVector gv = vector as ComplexGeneralVector;
            if (null == gv) return base.Add(factor, matrix, vector);

            matrix.AddProductToVector(factor, vector, TransposeOperation.None, DoubleComplex.One, this);

            return this;
        }

        /// <summary>
        /// Scales every component in place by factor; an empty vector skips the kernel call.
        /// </summary>
        public override ComplexVector Multiply(DoubleComplex factor)
        {
            if (length > 0)
                ComplexKernel.Level1.Zscal(length, factor, data, StorageOffset, stride);
            return this;
        }

        /// <summary>
        /// Zdotc is the BLAS conjugated dot product, so the components of this vector are
        /// conjugated before multiplying. Non-general operands use the base implementation.
        /// </summary>
        public override DoubleComplex DotProduct(ComplexVector vector)
        {
            if (vector == null) ThrowException.ArgumentNull("vector");
            if (length != vector.length) ThrowException.LengthMismatch("vector");

            ComplexGeneralVector gv = vector as ComplexGeneralVector;
            if (null == gv) return base.DotProduct(vector);

            return ComplexKernel.Level1.Zdotc(
                length, data, StorageOffset, stride, gv.data, gv.StorageOffset, gv.stride);
        }

        /// <summary>
        /// Order 2 uses the Euclidean-norm kernel. Any other order computes (sum of
        /// |z|^order)^(1/order); for the components 3+4i and 0, order 1 gives 5, and order 3 gives
        /// the cube root of 125, which is also 5.
        /// </summary>
        protected override double NormInternal(int order)
        {
            if (order == 2)
                return ComplexKernel.Level1.Dznrm2(length, data, StorageOffset, stride);

            double sum = 0;
            int currentOffset = offset;

            for (int index = 0; index < length; index++)
            {
                sum += ElementaryFunctions.Pow(data[currentOffset].Modulus, order);
                currentOffset += stride;
            }

            return Math.Pow(sum, 1.0 / order);
        }
        /// <summary>
        /// Same formula as the integer overload, using Math.Pow so that fractional orders work; for
        /// moduli 1 and 4 with order 0.5 the result is (1 + 2)^2 = 9.
        /// </summary>
        protected override double NormInternal(double order)
        {
            if (order == 2)
                return ComplexKernel.Level1.Dznrm2(length, data, StorageOffset, stride);

            double sum = 0;
            int currentOffset = offset;

            for (int index = 0; index < length; index++)
            {
                sum += Math.Pow(data[currentOffset].Modulus, order);
                currentOffset += stride;
            }

            return Math.Pow(sum, 1.0 / order);
        }

        public override double OneNorm()
        {
            return base.OneNorm();
        }
        /// <summary>
        /// Returns the largest modulus, or 0 for an empty vector. The scan starts from the second
        /// component because the first seeds the maximum; for moduli 1, 5 and 2 it returns 5.
        /// </summary>
        public override double AbsoluteMax()
        {
            if (length == 0) return 0;

            double maximum = data[offset].Modulus;
            int currentOffset = offset + stride;

            for (int index = 1; index < length; index++)
            {
                if (data[currentOffset].Modulus > maximum)
                    maximum = data[currentOffset].Modulus;

                currentOffset += stride;
            }

            return maximum;
        }
        /// <summary>
        /// Returns the smallest modulus, or 0 for an empty vector, scanning in the same way as
        /// AbsoluteMax.
        /// </summary>
        public override double AbsoluteMin()
        {
            if (length == 0) return 0;

            double minimum = data[offset].Modulus;
            int currentOffset = offset + stride;

            for (int index = 1; index < length; index++)
            {
                if (data[currentOffset].Modulus < minimum)
                    minimum = data[currentOffset].Modulus;

                currentOffset += stride;
            }

            return minimum;
        }

        public override int AbsoluteMaxIndex()
        {
            return base.AbsoluteMaxIndex();
        }
        /// <summary>
        /// Returns the logical index, not the array position, of the smallest modulus, or -1 when
        /// empty. The strict comparison keeps the earliest tie, so moduli 2, 1 and 1 give 1.
        /// </summary>
        public override int AbsoluteMinIndex()
        {
            if (length == 0) return -1;

            int minimumIndex = 0;
            double minimum = data[offset].Modulus;
            int currentOffset = offset + stride;

            for (int index = 1; index < length; index++)
            {
                if (data[currentOffset].Modulus < minimum)
                {
                    minimum = data[currentOffset].Modulus;
                    minimumIndex = index;
                }

                currentOffset += stride;
            }

            return minimumIndex;
        }

        /// <summary>
        /// The subvector shares this vector's array, so writes through it change this vector. Both
        /// indexes are inclusive and stride counts this vector's components. For offset 1 and
        /// stride 2, taking startIndex 1, endIndex 5 and stride 2 gives length 1 + 4 / 2 = 3,
        /// offset 3 and stride 4, which is positions 3, 7 and 11. Integer division truncates, so
        /// endIndex 6 would give the same length.
        /// </summary>
        public override ComplexVector GetSubvector(int startIndex, int endIndex, int stride)
        {
            if (startIndex < 0 || startIndex > length) ThrowException.ArgumentOutOfRange("startIndex");
            if (endIndex >= length || endIndex < 0) ThrowException.ArgumentOutOfRange("endIndex");

            if (stride == 1)
                return new ComplexGeneralVector(
                    1 + (endIndex - startIndex), this.data, this.offset + startIndex * this.stride, this.stride);
            else
                return new ComplexGeneralVector(
                    1 + (endIndex - startIndex) / stride, this.data,
                    this.offset + startIndex * this.stride,
                    this.stride * stride);
        }

        /// <summary>
        /// Replaces each component with function applied to it, in place. With length 0, endOffset
        /// equals offset and the loop body never runs.
        /// </summary>
        public override ComplexVector Apply(ComplexFunction function)
        {
            if (function == null) ThrowException.ArgumentNull("function");

            // The loop stops when the offset reaches the end offset, for either sign of stride.
            int endOffset = offset + stride * length;

            int currentOffset = offset;
            while (currentOffset != endOffset)
            {
                data[currentOffset] = function(data[currentOffset]);

                currentOffset += stride;
            }
            return this;
        }

        /// <summary>
        /// Pairs amplitude and phase element by element into polar-form components. The array is
        /// freshly allocated and unshared, so it is handed to the vector without another copy.
        /// </summary>
        public static ComplexGeneralVector FromPolar(Vector amplitude, Vector phase)
        {
            if (amplitude == null)
                ThrowException.ArgumentNull("amplitude");
            if (phase == null)
                ThrowException.ArgumentNull("phase");
            if (amplitude.Length != phase.Length)
                ThrowException.LengthMismatch("amplitude", "phase");

            DoubleComplex[] components = new DoubleComplex[amplitude.Length];
            for (int i = 0; i < components.Length; i++)
                components[i] = DoubleComplex.FromPolar(amplitude.GetValue(i), phase.GetValue(i));

            return new ComplexGeneralVector(components, true);
        }

        /// <summary>
        /// Exchanges the contents of the two vectors in place, each following its own offset and
        /// stride; the backing arrays themselves stay with their vectors.
        /// </summary>
        public static void Swap(ComplexGeneralVector vector1, ComplexGeneralVector vector2)
        {
            if (vector1 == null)
                ThrowException.ArgumentNull("vector1");
            if (vector2 == null)
                ThrowException.ArgumentNull("vector2");
            if (vector2.length != vector1.length)
                ThrowException.LengthMismatch("vector1", "vector2");

            ComplexKernel.Level1.Zswap(
                vector1.length,
                vector1.data, vector1.StorageOffset, vector1.stride,
                vector2.data, vector2.StorageOffset, vector2.stride);
        }

        /// <summary>
        /// Compares components exactly, in logical order, regardless of layout, so views with
        /// different offsets or strides holding the same values are equal. Objects that are not
        /// general vectors are compared by the base implementation.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            
            ComplexGeneralVector gv = obj as ComplexGeneralVector;
            
            if (null == gv)
                return base.Equals(obj);
            
            if (object.ReferenceEquals(this, obj))
                return true;
            if (this.length != gv.length)
                return false;
            
            int thisCurrentOffset = this.offset;
            int otherCurrentOffset = gv.offset;
            
            for (int i = 0; i < this.length; i++)
            {
                if (this.data[thisCurrentOffset] != gv.data[otherCurrentOffset])
                    return false;
                thisCurrentOffset += this.stride;
                otherCurrentOffset += gv.stride;
            }

            return true;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return Clone();
        }
        /// <summary>
        /// Always produces a new contiguous copy with offset 0 and stride 1, whatever method is
        /// passed.
        /// </summary>
        public override ComplexVector Clone(CloningMethod method)
        {
            ComplexGeneralVector result = new ComplexGeneralVector(length);

            ComplexKernel.Level1.Zcopy(length, data, StorageOffset, stride, result.data, 0, 1);

            return result;
        }

        #endregion

        #region IEnumerable members

        public override IEnumerator<DoubleComplex> GetEnumerator()
        {
            return new ComplexGeneralVectorEnumerator(this);
        }

        /// <summary>
        /// index counts logical components while currentOffset tracks the array position. Both
        /// start one step before the first component, so the first MoveNext lands on offset; with
        /// offset 4 and stride -2 the enumerator starts at 6 and moves to 4.
        /// </summary>
        private struct ComplexGeneralVectorEnumerator : IEnumerator<DoubleComplex>
        {
            ComplexGeneralVector v;
            int index, currentOffset;

            public ComplexGeneralVectorEnumerator(ComplexGeneralVector v)
            {
                this.v = v;
                index = -1;
                currentOffset = this.v.offset - this.v.stride;
            }

            public void Reset()
            {
                index = -1;
                currentOffset = v.offset - v.stride;
            }

            /// <summary>
            /// Returns false once index reaches length. Further calls keep increasing index, so
            /// Current then reports that enumeration has finished.
            /// </summary>
            public bool MoveNext()
            {
                index++;
                if (index == v.length) return false;

                currentOffset += v.stride;

                return true;
            }

            /// <summary>
            /// Throws before the first MoveNext and after the end, in the same way as the typed
            /// Current.
            /// </summary>
            object IEnumerator.Current
            {
                get
                {
                    if (index < 0) throw Messages.EnumNotStartedException();
                    if (index >= v.length) throw Messages.EnumFinishedException();
                    return v.data[currentOffset];
                }
            }

            public DoubleComplex Current
            {
                get
                {
                    if (index < 0) throw Messages.EnumNotStartedException();
                    if (index >= v.length) throw Messages.EnumFinishedException();
                    return v.data[currentOffset];
                }
            }

            /// <summary>
            /// The enumerator holds no resources, so there is nothing to release.
            /// </summary>
            public void Dispose()
            {
            }
        }

        #endregion

        #region IComplexStorage Members

        /// <summary>
        /// Exposes the backing array itself, so writes to it change this vector and every view
        /// sharing the array.
        /// </summary>
        public DoubleComplex[] StorageArray
        {
            get { return data; }
        }

        /// <summary>
        /// Kernels walk from the lowest array position, which for a negative stride is the last
        /// logical component; offset 9, stride -3 and length 4 give 9 - 9 = 0.
        /// </summary>
        public int StorageOffset
        {
            get
            {
                if (stride < 0)
                    return offset + (length - 1) * stride;
                else
                    return offset;
            }
        }

        /// <summary>
        /// This is the raw stride, which may be negative; it pairs with StorageOffset.
        /// </summary>
        public int StorageIncrement { get { return stride; } }

        #endregion

        #region Serialization

        /// <summary>
        /// Stores a compact copy from GetComponents, so the serialized array does not depend on
        /// offset or stride. The deserialization constructor relies on this by setting stride to 1.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                ThrowException.ArgumentNull("info");

            base.GetObjectData(info, context);
            DoubleComplex[] temp = GetComponents();
            info.AddValue("data", temp, temp.GetType());
        }

        #endregion
    }
}
