using System;
using System.Collections.Generic;
using System.Security;
using System.Runtime.Serialization;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Represents a complex vector where the vector components are stored sequentially
    /// in memory.
    /// </summary>
    [Serializable]
    public sealed partial class ComplexDenseVector : ComplexVector, System.Collections.IEnumerable, IComplexStorage, ICloneable, ISerializable
    {
        Extreme.Collections.ArraySlice<DoubleComplex> storage;

        internal ComplexDenseVector(int length, DoubleComplex[] storageArray, int storageOffset,
            int storageIncrement)
            : base(length)
        {
            storage = new Extreme.Collections.ArraySlice<DoubleComplex>(
                storageArray, storageOffset, storageIncrement);
            // The last component lives at Offset + Stride * (length - 1) in the shared array, and
            // that position is checked against the array length. Example: offset 2, stride 3,
            // length 4 puts the last component at 11.
            if (storage.Values.Length < storage.Offset + storage.Stride * (length - 1))
            {
                throw new ArgumentOutOfRangeException("length");
            }
        }

        internal ComplexDenseVector(int length, Collections.ArraySlice<DoubleComplex> storage)
            : base(length)
        {
            this.storage = storage;
            // Same bounds rule as the other internal constructor. The slice is taken as given, so
            // the new vector shares its array with whoever built the slice.
            if (storage.Values.Length < storage.Offset + storage.Stride * (length - 1))
            {
                throw new ArgumentOutOfRangeException("length");
            }
        }

        ComplexDenseVector(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

            if (object.ReferenceEquals(info, null))
            {
                throw new ArgumentNullException("info");
            }

            // The key must match the one written in GetObjectData. The stored array is contiguous,
            // so a default slice with offset 0 and stride 1 rebuilds the vector.
            DoubleComplex[] values = (DoubleComplex[])info.GetValue(
                "values", typeof(DoubleComplex[]));
            // The array must hold at least the length restored by the base constructor. Extra
            // trailing entries would be kept in the array but lie outside the vector.
            if (values.Length < this.length)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            storage = new Collections.ArraySlice<DoubleComplex>(values);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexDenseVector" />
        /// class with a given length.
        /// </summary>
        /// <param name="length">
        /// The number of elements in the vector.
        /// </param>
        public ComplexDenseVector(int length) : base(length)
        {

            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            storage = new Collections.ArraySlice<DoubleComplex>(length);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexDenseVector" />
        /// class of given length. Element values are initialized using the given
        /// delegate.
        /// </summary>
        /// <param name="length">
        /// The number of elements in the vector.
        /// </param>
        /// <param name="filler">
        /// A delegate to be called for each vector index to determine the vector element's
        /// initial value.</param>
        [Obsolete("Use the corresponding ComplexVector.Create() method instead.")]
        public ComplexDenseVector(int length, Func<int, DoubleComplex> filler)
            : this(length)
        {

            if (filler == null)
            {
                throw new ArgumentNullException("filler");
            }

            // The storage was just created with exactly length elements by this(length), so its
            // array length equals the vector length.
            for (int i = 0; i < storage.Values.Length; i++)
            {
                storage.Values[i] = filler(i);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexDenseVector" />
        /// class from separate real and imaginary components.
        /// </summary>
        /// <param name="realComponents">
        /// The values of the real components.
        /// </param>
        /// <param name="imaginaryComponents">
        /// The values of the imaginary components.
        /// </param>
        public ComplexDenseVector(double[] realComponents, double[] imaginaryComponents)
            : base(0)
        {

            // Validate the argument.
            if (object.ReferenceEquals(realComponents, null))
            {
                throw new ArgumentNullException("realComponents");
            }

            if (object.ReferenceEquals(imaginaryComponents, null))
            {
                throw new ArgumentNullException("imaginaryComponents");
            }

            // Both component arrays must have the same length, because each index pairs one real
            // part with one imaginary part.
            if (realComponents.Length != imaginaryComponents.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "realComponents",
                    DimensionType.Length, "imaginaryComponents");
            }

            // Create the array and initialize it.
            length = realComponents.Length;

            storage = new Collections.ArraySlice<DoubleComplex>(length);
            // length was assigned just above because the base constructor received 0.
            for (int i = 0; i < length; i++)
            {
                storage.Values[i] = new DoubleComplex(realComponents[i], imaginaryComponents[i]);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexDenseVector" />
        /// class from the given component values.
        /// </summary>
        /// <param name="components">
        /// A list of the values of the vector components.
        /// </param>
        /// <remarks>
        /// The list may also be given as individual, comma-separated arguments.
        /// </remarks>
        public ComplexDenseVector(params DoubleComplex[] components)
            : this(components == null ? 0 : components.Length, components, false)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexDenseVector" />
        /// class from the given component values. If <paramref name="reuseComponentArray" />
        /// is <see langword="false" />, a copy of the given array is stored.
        /// </summary>
        /// <param name="length">
        /// The number of elements in <paramref name="components" /> to consider.
        /// </param>
        /// <param name="components">
        /// An array containing the values of the vector components.
        /// </param>
        /// <param name="reuseComponentArray">
        /// Indicates whether the array of components given should be reused
        /// as the storage array of the vector.
        /// </param>
        public ComplexDenseVector(int length, DoubleComplex[] components, bool reuseComponentArray)
            : base(length)
        {
            if (object.ReferenceEquals(components, null))
            {
                throw new ArgumentNullException("components");
            }

            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            if (components.Length < storage.Offset + storage.Stride * (length - 1))
            {
                throw new ArgumentOutOfRangeException("length");
            }

            this.length = length;

            // When the array is reused, later writes to components and to the vector affect each
            // other. The copy takes only the first length elements.
            if (!reuseComponentArray)
            {
                // The copy is contiguous, so the slice built below can use offset 0 and stride 1.
                DoubleComplex[] componentsCopy = new DoubleComplex[length];
                Array.Copy(components, componentsCopy, length);
                components = componentsCopy;
            }

            storage = new Collections.ArraySlice<DoubleComplex>(components);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexDenseVector" />
        /// class from the given component values. A copy of the given array is stored.
        /// </summary>
        /// <param name="length">
        /// The number of elements in <paramref name="components" /> to consider.
        /// </param>
        /// <param name="components">
        /// An array containing the values of the vector components.
        /// </param>
        public ComplexDenseVector(int length, DoubleComplex[] components)
            : this(length, components, false)
        {
        }

        /// <summary>
        /// Returns the vector's elements as a newly created array.
        /// </summary>
        /// <returns>
        /// An array containing copies of the vector's elements. The array
        /// always has a length equal to the vector's length, and the elements
        /// are ordered by increasing index.
        /// </returns>
        public override DoubleComplex[] ToArray()
        {
            // Clone the vector first to make sure the storage array has no gaps
            return ((ComplexDenseVector)Clone()).storage.Values;
        }

        /// <summary>
        /// Returns the vector represented as an dense vector.
        /// </summary>
        /// <returns>
        /// This instance itself.
        /// </returns>
        public sealed override ComplexDenseVector AsDenseVector()
        {
            return this;
        }

        /// <summary>
        /// Gets a value indicating whether an element's value can be set.
        /// </summary>
        /// <param name="index">
        /// An integer representing the position in the vector.
        /// </param>
        /// <returns>
        /// <see langword="true" /> if the element can be set; otherwise, <see langword="false" />.
        /// </returns>
        public override bool IsElementWritable(int index)
        {
            return true;
        }

        /// <summary>
        /// Gets a given element's value.
        /// </summary>
        /// <param name="index">
        /// An integer representing position an element's, in front of which the new element is added.
        /// </param>
        /// <returns>
        /// The value of the element at position <paramref name="index" />.
        /// </returns>
        public override DoubleComplex GetValue(int index)
        {
            return storage[index];
        }

        /// <summary>
        /// Sets a given element's value.
        /// </summary>
        /// <param name="value">
        /// The new value of the element.
        /// </param>
        /// <param name="index">
        /// An integer representing position an element's, in front of which the new element is placed.
        /// </param>
        public override void SetValue(DoubleComplex value, int index)
        {
            storage[index] = value;
        }

        /// <summary>
        /// Creates a private copy of the vector data.
        /// </summary>
        /// <remarks>
        /// This method can be used when the storage array given to
        /// a constructor is an alias of some other vector's storage array and
        /// the vector is intended to be independent of the other.
        /// The storage array or the storage layout (the value of <see cref="StorageIncrement" />)
        /// may change as a result of this method.
        /// </remarks>
        public override void CloneData()
        {
            DoubleComplex[] newValues = new DoubleComplex[length];
            // Gather the components into a new contiguous array. Afterwards the offset is 0 and
            // the stride is 1, and the vector no longer shares memory with any other vector.
            int index2 = storage.Offset;
            for (int index1 = 0; index1 < length; index1++)
            {
                newValues[index1] = storage.Values[index2];
                index2 += storage.Stride;
            }

            storage = new Collections.ArraySlice<DoubleComplex>(newValues);
        }

        /// <summary>
        /// Copies the vector's elements into another vector starting at the specified
        /// index.
        /// </summary>
        /// <param name="vector">
        /// The vector to receive the elements.
        /// </param>
        /// <param name="index">
        /// The first vector index to hold a copied element of this vector.
        /// </param>
        public override ComplexVector CopyTo(ComplexVector vector, int index)
        {
            if (object.ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }

            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // The destination must hold Length components starting at index.
            if (index + Length > vector.Length)
            {
                throw Vector.LengthCheckException("vector");
            }

            ComplexDenseVector dest = vector as ComplexDenseVector;
            if (!object.ReferenceEquals(dest, null))
            {
                if (index + Length > vector.Length)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                // When both vectors share one storage array, some layouts take the buffered path
                // below. That path reads every source component before writing any, so source
                // values cannot be overwritten before they are copied. Different strides always
                // take the buffered path.
                bool copyRequired = true;
                if (dest.storage.Values == storage.Values)
                {
                    if (dest.storage.Stride == storage.Stride)
                    {
                        if (storage.Stride == 1)
                        {
                            if ((storage.Offset < dest.storage.Offset + index) &&
                                (storage.Offset + Length >= dest.StorageOffset + index))
                            {

                                copyRequired = false;
                            }
                        }
                        else
                        {
                            if ((dest.storage.Offset - storage.Offset) % storage.Stride == 0)
                            {
                                if (storage.Offset < dest.storage.Offset + storage.Stride * index)
                                {
                                    if (storage.Offset + storage.Stride * (Length - 1) >=
                                        dest.storage.Offset + storage.Stride * index)
                                    {

                                        copyRequired = false;
                                    }
                                }
                            }
                            else
                            {
                                copyRequired = false;
                            }
                        }
                    }
                    else
                    {
                        copyRequired = false;
                    }
                }

                // copyRequired true means a direct copy into the destination slice, starting at
                // logical index. It is used when the arrays differ or the layout checks above
                // allow it.
                if (copyRequired)
                {
                    CoreImplementations.LinearAlgebra.Copy(
                        length, storage, dest.storage.From(index));
                }
                else
                {
                    // We don't want the source array to be overwritten while copying.
                    DoubleComplex[] values = new DoubleComplex[length];
                    // The whole source is read into a fresh contiguous array first, and only then
                    // written element by element through the destination indexer.
                    CopyTo(values);
                    for (int i = 0; i < length; i++)
                    {
                        vector[i + index] = values[i];
                    }
                }

                return vector;
            }
            else
            {
                // Non-dense destinations use the base class copy.
                return base.CopyTo(vector, index);
            }
        }

        /// <summary>
        /// Copies the vector's elements into an array.
        /// </summary>
        /// <param name="array">
        /// The array to receive the elements. The array must have a length equal to or
        /// greater than the vector's length.
        /// </param>
        public override void CopyTo(DoubleComplex[] array)
        {
            if (object.ReferenceEquals(array, null))
            {
                throw new ArgumentNullException("array");
            }

            // The array may be longer than the vector. Only the first length entries are written.
            if (length > array.Length)
            {
                throw Vector.LengthCheckException("array");
            }

            CoreImplementations.LinearAlgebra.Copy(length, Storage, array);
        }

        /// <summary>
        /// Sets each vector component's value to a constant.
        /// </summary>
        /// <param name="value">
        /// The value to set each vector component to.
        /// </param>
        /// <returns>
        /// The vector object <see langword="this" />.
        /// </returns>
        public override ComplexVector SetValue(DoubleComplex value)
        {
            // Contiguous fast path: the components occupy Offset through Offset + length - 1.
            if (storage.Stride == 1)
            {
                for (int i = storage.Offset; i < storage.Offset + length; i++)
                {
                    storage.Values[i] = value;
                }
            }
            else
            {
                // Strided path: walk the array by the stride, writing exactly length positions.
                int index = storage.Offset;
                for (int i = 0; i < length; i++)
                {
                    storage.Values[index] = value;
                    index += storage.Stride;
                }
            }

            return this;
        }

        /// <summary>
        /// Adds another vector multiplied with a factor.
        /// </summary>
        /// <param name="factor">
        /// The value to multiply each of the components of the given vector with.
        /// </param>
        /// <param name="vector">
        /// The vector to add to this vector.
        /// </param>
        /// <returns>
        /// The vector object <see langword="this" />.
        /// </returns>
        public override ComplexVector Add(DoubleComplex factor, ComplexVector vector)
        {
            if (object.ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }

            if (Length != vector.Length)
            {
                ThrowHelper.ThrowLengthCheck("vector");
            }

            ComplexDenseVector denseVector = vector as ComplexDenseVector;
            if (!object.ReferenceEquals(denseVector, null))
            {
                // A zero factor leaves this vector unchanged, so the kernel call is skipped.
                if (factor != 0.0)
                {
                    CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(
                        length, factor, denseVector.Storage, storage);
                }

                return this;
            }
            else
            {
                // Non-dense operands fall back to the general element-wise implementation.
                return base.Add(factor, vector);
            }
        }

        // helper method for callers with known DenseVectors
        internal static void Add(ComplexDenseVector thisVector,
            DoubleComplex factor, ComplexDenseVector vector,
            ComplexDenseVector resultVector)
        {
            // The result is built in two passes: first this vector is copied into the result, then
            // factor times vector is accumulated into it. No argument checks are made here, so
            // callers must pass non-null vectors of equal length.
            CoreImplementations.LinearAlgebra.Copy(
                thisVector.length, thisVector.storage, resultVector.storage);
            CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(
                thisVector.length, factor, vector.storage, resultVector.storage);
        }

        /// <summary>
        /// Adds another vector multiplied with a matrix.
        /// </summary>
        /// <param name="factor">
        /// The value to multiply <paramref name="matrix" /> and <paramref name="vector" /> with.
        /// </param>
        /// <param name="matrix">
        /// The matrix to multiply with <paramref name="vector" />.
        /// </param>
        /// <param name="vector">
        /// The vector to multiply with <paramref name="matrix" />.
        /// </param>
        /// <returns>
        /// The vector object <see langword="this" />.
        /// </returns>
        public override ComplexVector Add(
            DoubleComplex factor,
            ComplexMatrix matrix,
            ComplexVector vector)
        {

            if (object.ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }

            if (object.ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }

            if (matrix.Rows != Length)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Length);
            }

            if (matrix.Columns != vector.Length)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix",
                    DimensionType.Length, "vector");
            }

            ComplexDenseVector densevector = vector as ComplexDenseVector;

            // If the vector is not represented by a dense vector, use
            // the base class method
            if (object.ReferenceEquals(densevector, null))
            {
                // Only a dense operand vector can go to the matrix kernel below.
                return base.Add(factor, matrix, vector);
            }

            // Otherwise, let the matrix do its magic with our storage
            matrix.AddProductToVector(factor, vector, TransposeOperation.None, DoubleComplex.One, this);
            return this;
        }

        /// <summary>
        /// Multiplies all vector components with a factor.
        /// </summary>
        /// <param name="factor">
        /// The factor to multiply each component with.
        /// </param>
        /// <returns>
        /// The vector object <see langword="this" />.
        /// </returns>
        public override ComplexVector Multiply(DoubleComplex factor)
        {
            // An empty vector is returned without calling the kernel.
            if (length > 0)
            {
                CoreImplementations.LinearAlgebra.MultiplyInPlace(
                    length, factor, storage);
            }

            return this;
        }

        /// <summary>
        /// Returns the scalar product of this vector and another.
        /// </summary>
        /// <param name="vector">
        /// The vector to calculate the scalar product with.
        /// </param>
        /// <returns>
        /// The scalar product of this vector and <paramref name="vector" />.
        /// </returns>
        public override DoubleComplex DotProduct(ComplexVector vector)
        {
            if (object.ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }

            if (length != vector.length)
            {
                ThrowHelper.ThrowLengthCheck("vector");
            }

            ComplexDenseVector denseVector = vector as ComplexDenseVector;
            if (object.ReferenceEquals(denseVector, null))
            {
                // Non-dense operands use the base class implementation.
                return base.DotProduct(vector);
            }

            // The dense path calls the conjugating kernel on both slices. The result therefore
            // follows that kernel's complex inner product, not a plain sum of products.
            return CoreImplementations.LinearAlgebra.ConjugateDotProduct(
                length, storage, denseVector.Storage);
        }

        /// <summary>
        /// Returns the given norm of the vector.
        /// </summary>
        /// <param name="order">
        /// An integer representing the order of the norm to calculate.
        /// The value one produces the 1-norm (Manhattan norm).
        /// The value two produces the 2-norm (Euklidean norm).
        /// </param>
        /// <returns>
        /// The 1-norm or the 2-norm of the vector, depending on <paramref name="order" />.
        /// </returns>
        protected override double NormInternal(int order)
        {
            switch (order)
            {
                // Order 1 goes to a dedicated kernel. Its name marks it as the real-valued variant
                // of the one-norm, so its result may differ from a sum of complex magnitudes.
                case 1:
                    return CoreImplementations.LinearAlgebra.RealOneNorm(
                        length, storage);

                case 2:
                    return CoreImplementations.LinearAlgebra.TwoNorm(
                        length, storage);

                // General integer order: the p-th root of the sum of magnitudes to the p-th power.
                // Example: order 3 with magnitudes 1 and 2 gives (1 + 8)^(1/3), about 2.08.
                default:
                    // Note that overflow is possible here for components with
                    // very large or very small magnitudes.
                    double norm = 0.0;
                    int index = storage.Offset;
                    for (int i = 0; i < length; i++)
                    {
                        norm += Elementary.Pow(storage.Values[index].Magnitude, order);
                        index += storage.Stride;
                    }

                    return Math.Pow(norm, 1.0 / order);
            }
        }

        /// <summary>
        /// Returns the given norm of the vector.
        /// </summary>
        /// <param name="order">
        /// A value representing the order of the norm to calculate.
        /// </param>
        /// <returns>
        /// The norm of the vector of order <paramref name="order" />.
        /// </returns>
        protected override double NormInternal(double order)
        {
            // Note that overflow is possible here for components with
            // very large or very small magnitudes.
            double norm = 0.0;
            // Example: order 0.5 with magnitudes 1 and 4 gives (1 + 2)^2 = 9.
            int index = storage.Offset;
            for (int i = 0; i < length; i++)
            {
                norm += Math.Pow(storage.Values[index].Magnitude, order);
                index += storage.Stride;
            }

            return Math.Pow(norm, 1.0 / order);
        }

        /// <summary>
        /// Returns the largest magnitude of all the vector's components.
        /// </summary>
        /// <returns>
        /// The magnitude of the component with the largest magnitude among the
        /// vector's components.
        /// </returns>
        public override double AbsoluteMax()
        {
            if (length == 0)
            {
                return 0.0;
            }

            // Seed the running maximum with the first component whose magnitude is not NaN. Any
            // comparison with NaN is false, so a NaN seed would never be replaced. Example:
            // magnitudes NaN, 3, 5 give a seed of 3 and a result of 5.
            double absMax = double.NaN;
            int index = storage.Offset;
            int offset = 0;
            double abs = storage.Values[index].Magnitude;
            while (Elementary.IsNaN(abs))
            {
                offset++;
                // Every magnitude was NaN. absMax takes that NaN, and the following loop does not
                // run because offset already equals length.
                if (offset == length)
                {
                    break;
                }

                index += storage.Stride;
                abs = storage.Values[index].Magnitude;
            }

            absMax = abs;
            // The loop restarts at the seed element, so the seed is compared with itself once.
            // Later NaN magnitudes fail the > test and are skipped.
            for (; offset < length; offset++)
            {
                abs = storage.Values[index].Magnitude;
                if (abs > absMax)
                {
                    absMax = abs;
                }

                index += storage.Stride;
            }

            return absMax;
        }

        /// <summary>
        /// Returns the smallest magnitude of all the vector's components.
        /// </summary>
        /// <returns>
        /// The magnitude of the component with the smallest magnitude among the
        /// vector's components.
        /// </returns>
        public override double AbsoluteMin()
        {
            if (length == 0)
            {
                return 0.0;
            }

            // Seed with the first component. The strict < keeps the earliest of equal magnitudes.
            double absMin = storage.Values[storage.Offset].Magnitude;
            int index = storage.Offset + storage.Stride;
            for (int i = 1; i < length; i++)
            {
                if (storage.Values[index].Magnitude < absMin)
                {
                    absMin = storage.Values[index].Magnitude;
                }

                index += storage.Stride;
            }

            return absMin;
        }

        /// <summary>
        /// Gets the index of the component with the maximm magnitude.
        /// </summary>
        /// <returns>
        /// An integer representing the index of the component with the
        /// maximum magnitude.
        /// </returns>
        public override int AbsoluteMaxIndex()
        {
            return base.AbsoluteMaxIndex();
        }

        /// <summary>
        /// Gets the index of the component with the minimal magnitude.
        /// </summary>
        /// <returns>
        /// An integer representing the index of the component with the
        /// minimal magnitude.
        /// </returns>
        public override int AbsoluteMinIndex()
        {
            // An empty vector has no index, so -1 is returned.
            if (length == 0)
            {
                return -1;
            }

            int absMinIndex = 0;
            double absMin = storage.Values[storage.Offset].Magnitude;
            int index = storage.Offset + storage.Stride;
            for (int i = 1; i < length; i++)
            {
                // The strict < means ties report the lowest index. Example: magnitudes 2, 1, 1
                // give index 1.
                if (storage.Values[index].Magnitude < absMin)
                {
                    absMin = storage.Values[index].Magnitude;
                    absMinIndex = i;
                }

                index += storage.Stride;
            }

            return absMinIndex;
        }

        /// <summary>
        /// Returns a vector represented using the current vector's storage array,
        /// containing a subset of the current vector's components.
        /// </summary>
        /// <remarks>
        /// The resulting vector contains components from <paramref name="startIndex" />
        /// to <paramref name="endIndex" />, inclusively.
        /// </remarks>
        /// <param name="startIndex">
        /// The first index to include in the resulting vector.
        /// </param>
        /// <param name="endIndex">
        /// The last index to include in the resulting vector.
        /// </param>
        /// <param name="stride">
        /// The increment between the original vector's component indices
        /// included in the new vector.
        /// </param>
        /// <returns>
        /// A vector that uses the current vector's storage.
        /// </returns>
        public override ComplexVector GetSubvector(int startIndex, int endIndex, int stride)
        {
            if (startIndex < 0 || startIndex > length)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }

            if (endIndex > length || endIndex < 0)
            {
                throw new ArgumentOutOfRangeException("endIndex");
            }

            if (stride == 1)
            {
                // endIndex is inclusive, hence the 1 +. The new vector reuses this vector's array,
                // so writes through either vector are seen by both. The start position is scaled
                // by the existing stride, so subvectors of strided vectors stay aligned.
                return new ComplexDenseVector(1 + endIndex - startIndex, storage.Values,
                    storage.Offset + startIndex * storage.Stride, storage.Stride);
            }
            else
            {
                // The count uses integer division. Example: startIndex 2, endIndex 8, stride 3
                // gives 1 + 6 / 3 = 3 components (2, 5, 8). The resulting array step is the
                // product of both strides.
                return new ComplexDenseVector(1 + (endIndex - startIndex) / stride, storage.Values,
                    storage.Offset + startIndex * storage.Stride, storage.Stride * stride);
            }
        }

        /// <summary>
        /// Applies a function to all components of the vector.
        /// </summary>
        /// <param name="function">
        /// The function to apply to the vector's components.
        /// </param>
        /// <returns>
        /// The vector object <see langword="this" />.
        /// </returns>
        public override ComplexVector ApplyInPlace(
            Func<DoubleComplex, DoubleComplex> function)
        {
            if (object.ReferenceEquals(function, null))
            {
                throw new ArgumentNullException("function");
            }

            // end is one stride past the last component. Example: offset 1, stride 2, length 3
            // gives end 7, visiting 1, 3 and 5.
            int end = storage.Offset + storage.Stride * length;
            for (int index = storage.Offset; index != end; index += storage.Stride)
            {
                storage.Values[index] = function(storage.Values[index]);
            }
            return this;
        }

        /// <summary>
        /// Creates a ComplexDenseVector from an amplitude and a phase vector.
        /// </summary>
        /// <param name="amplitude">The amplitude (magnitude) of the complex elements.</param>
        /// <param name="phase">The phase of the complex elements.</param>
        public static ComplexDenseVector FromPolar(Vector amplitude, Vector phase)
        {
            if (object.ReferenceEquals(amplitude, null))
            {
                throw new ArgumentNullException("amplitude");
            }
            if (object.ReferenceEquals(phase, null))
            {
                throw new ArgumentNullException("phase");
            }

            // Amplitude and phase are paired by index, so their lengths must match.
            if (amplitude.Length != phase.Length)
            {
                ThrowHelper.ThrowLengthsMatch("amplitude", "phase");
            }

            // values is built here and referenced nowhere else, so handing it to the vector as
            // storage leaves no outside alias.
            DoubleComplex[] values = new DoubleComplex[amplitude.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = DoubleComplex.FromPolar(amplitude.GetValue(i), phase.GetValue(i));
            }

            return new ComplexDenseVector(values, true);
        }

        /// <summary>
        /// Swaps the components of two complex dense vectors.
        /// </summary>
        /// <param name="vector1">
        /// A vector.
        /// </param>
        /// <param name="vector2">
        /// Another vector.
        /// </param>
        public static void Swap(ComplexDenseVector vector1, ComplexDenseVector vector2)
        {
            if (object.ReferenceEquals(vector1, null))
            {
                throw new ArgumentNullException("vector1");
            }
            if (object.ReferenceEquals(vector2, null))
            {
                throw new ArgumentNullException("vector2");
            }
            if (vector2.Length != vector1.Length)
            {
                ThrowHelper.ThrowLengthsMatch("vector1", "vector2");
            }

            // BlasStorage is used so the kernel sees each slice in BLAS form, with negative
            // strides allowed. The swap exchanges values in place in both storage arrays.
            CoreImplementations.LinearAlgebra.Swap(
                vector1.length, vector1.BlasStorage, vector2.BlasStorage);
        }

        /// <summary>
        /// Determines whether this vector is equal to another object.
        /// </summary>
        /// <param name="obj">
        /// The object to compare to this vector.
        /// </param>
        /// <returns>
        /// <see langword="true" /> if <paramref name="obj" /> refers to an object
        /// equal to this vector; otherwise, <see langword="false" />.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
            {
                return false;
            }

            ComplexDenseVector vector2 = obj as ComplexDenseVector;
            if (object.ReferenceEquals(vector2, null))
            {
                return base.Equals(obj);
            }
            else
            {
                // The identity shortcut comes after the type test, so non-dense objects never
                // reach it.
                if (object.ReferenceEquals(this, obj))
                {
                    return true;
                }

                if (length != vector2.length)
                {
                    return false;
                }

                int index1 = storage.Offset;
                int index2 = vector2.storage.Offset;
                for (int i = 0; i < length; i++)
                {
                    // Components are compared exactly, with no tolerance. The two vectors may use
                    // different offsets and strides.
                    if (storage.Values[index1] != vector2.storage.Values[index2])
                    {
                        return false;
                    }

                    index1 += storage.Stride;
                    index2 += vector2.storage.Stride;
                }

                return true;
            }
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A Int32 32-bit signed integer that is the hash code for this instance.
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
        /// Returns a clone of the current vector.
        /// </summary>
        /// <param name="method">
        /// A <see cref="CloningMethod"/> value indicating whether to clone instances of 
        /// value types on the underlying storage or create copies of the references.
        /// <see cref="ComplexDenseVector"/> ignores this parameter.
        /// </param>
        /// <returns>
        /// A <see cref="ComplexDenseVector"/> containing clones of the current vector's
        /// components.
        /// </returns>
        public override ComplexVector Clone(CloningMethod method)
        {
            // Always create a clone in the natural storage layout of the 
            // vector, i.e. increment == 1 and offset == 0
            ComplexDenseVector v = new ComplexDenseVector(length);
            // The clone always has offset 0 and stride 1, whatever this vector's layout. Its
            // storage array therefore holds exactly length components, which ToArray relies on.
            CoreImplementations.LinearAlgebra.Copy(length, storage, v.storage);
            return v;
        }

        #region IEnumerable<DoubleComplex> Members

        /// <summary>
        /// Returns an enumerator that iterates over the vector's components.
        /// </summary>
        /// <returns>
        /// An enumerator that iterates over the vector's components.
        /// </returns>
        public override IEnumerator<DoubleComplex> GetEnumerator()
        {
            int index = storage.Offset;
            // end is used only by the contiguous branch. The strided branch counts components
            // instead.
            int end = storage.Offset + length;
            int increment = storage.Stride;
            DoubleComplex[] values = storage.Values;
            if (increment == 1)
            {
                for (index = storage.Offset; index < end; index += increment)
                {
                    yield return values[index];
                }
            }
            else
            {
                for (int i = 0; i < length; i++)
                {
                    yield return values[index];
                    index += increment;
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the underlying array containing the vector's values.
        /// </summary>
        /// <remarks>
        /// The array may contain values that are not part of the storage data,
        /// and the order is not necessarily the same as the order of the
        /// vectors components. The properties <see cref="StorageIncrement" /> and
        /// <see cref="StorageOffset" /> specify how the vector data is
        /// arranged in the storage array.
        /// </remarks>
        internal Extreme.Collections.ArraySlice<DoubleComplex> Storage
        {
            get
            {
                return storage;
            }
            set
            {
                // Replacing the slice changes the layout without any bounds check against length.
                storage = value;
            }
        }

        /// <summary>
        /// Gets the underlying array containing the vector's values as a BLAS vector.
        /// </summary>
        /// <remarks>
        /// BLAS vectors may have negative increments. If the increment of the storage array
        /// is positive, the result is the same as the Storage property.
        /// </remarks>
        internal Collections.ArraySlice<DoubleComplex> BlasStorage
        {
            get
            {
                // The slice is converted using the vector's length, so a negative stride can be
                // expressed in BLAS form.
                return storage.AsBlasStorage(length);
            }
        }

        /// <summary>
        /// Gets the underlying array containing the vector's values.
        /// </summary>
        /// <remarks>
        /// The array may contain values that are
        /// are not part of the storage data, and the order is not necessarily the same as the order of the
        /// vectors components. The properties <see cref="StorageIncrement"/> and
        /// <see cref="StorageOffset"/> specify how the vector data is
        /// arranged in the storage array.
        /// </remarks>
        public DoubleComplex[] StorageArray
        {
            get
            {
                // This is the raw shared array. It may hold entries outside the vector and may be
                // shared with other vectors.
                return storage.Values;
            }
        }

        /// <summary>
        /// Gets the index of the first element of the vector in the storage array.
        /// </summary>
        /// <remarks>
        /// The value returned is always the index to the element with the lowest index within
        /// the vector, and usually the same as the Offset property. If the Increment property
        /// is negative, however, both values differ. In that case, this property returns the
        /// index of the last element of the StorageArray property.
        /// </remarks>
        public int StorageOffset
        {
            get
            {
                if (storage.Stride < 0)
                {
                    // With a negative stride the slice offset addresses logical element 0, which
                    // sits at the highest array position. The lowest position is reached at the
                    // last element. Example: offset 10, stride -2, length 4 gives 10 + 3 * -2 = 4.
                    return storage.Offset + (length - 1) * storage.Stride;
                }
                else
                {
                    // With a non-negative stride the first component is also the lowest array
                    // position.
                    return storage.Offset;
                }
            }
        }

        /// <summary>
        /// Gets the increment used for determining which elements of the
        /// <see cref="ComplexDenseVector.StorageArray" /> property hold the vector's values.
        /// </summary>
        public int StorageIncrement
        {
            get
            {
                return storage.Stride;
            }
        }

        #region ISerializable Members

        /// <summary>
        /// Populates a <see cref="SerializationInfo" /> object with the data
        /// needed to serialize the object.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo" /> to populate with data.
        /// </param>
        /// <param name="context">
        /// The destination (see <see cref="StreamingContext" />) for this serialization.
        /// </param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (object.ReferenceEquals(info, null))
            {
                throw new ArgumentNullException("info");
            }

            // Base data such as the length is written first. The deserializing constructor reads
            // it back through the base constructor before checking the array.
            base.GetObjectData(info, context);

            // ToArray works on a contiguous clone, so only the vector's own components are
            // written. Gaps or unrelated data in a shared storage array are left out.
            DoubleComplex[] values = this.ToArray();
            info.AddValue("values", values, values.GetType());
        }

        #endregion



    }
}
