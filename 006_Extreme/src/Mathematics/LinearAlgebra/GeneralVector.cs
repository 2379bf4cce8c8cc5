using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Globalization;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a vector stored in memory.
    /// </summary>
    [Serializable]
    public sealed class GeneralVector : Vector, ICloneable, ISerializable, IDoubleStorage
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralVector"/> class.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="data">The underlying storage array.</param>
        /// <param name="offset">The index of the first element.</param>
        /// <param name="stride">The stride.</param>
        public GeneralVector(int length, double[] data, int offset, int stride)
            : base(length)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            if (offset < 0 || offset >= data.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            // This is the storage index of the last element. A negative stride is allowed, so the
            // last element can come before offset; for example, offset 9, length 4 and stride -3
            // give last = 0.
            int last = offset + (length - 1) * stride;
            // An empty vector touches no storage, so its stride and last index are not checked.
            if (length > 0)
            {
                if (last < 0 || last >= data.Length)
                {
                    ThrowException.ArgumentOutOfRange("length");
                }
            }

            this.data = data;
            this.offset = offset;
            this.stride = stride;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralVector"/> class.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The context.</param>
        private GeneralVector(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            data = (double[])info.GetValue(
                "data", 
                typeof(double[])
            );
            // The stored array must hold at least as many values as the length restored by the
            // base class; otherwise element reads would run past its end.
            if (data.Length < length)
            {
                throw new SerializationException();
            }
            // Serialization stores only the compacted components, so a deserialized vector always
            // has stride 1 and starts at the front of its own array.
            stride = 1;
        }

        #region Constructor with vector dimension

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralVector"/> class
        /// with the given length.
        /// </summary>
        /// <param name="length"></param>
        public GeneralVector(int length) : 
            base(length)
        {
            if (length < 0)
            {
                ThrowException.ArgumentOutOfRange("length");
            }
            this.data = new double[length];
        }

        #endregion
        #region Constructors with arrays of vector components

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralVector"/> class
        /// with vector components specified in an array of double precision floating-point numbers.
        /// </summary>
        /// <param name="components">The vector components.</param>
        public GeneralVector(params double[] components) :
            this(components == null ? 0 : components.Length, components, false) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralVector"/> class
        /// with vector components specified in an array of double precision floating-point numbers.
        /// </summary>
        /// <param name="components">The vector components.</param>
        /// <param name="reuseComponentArray">if set to <c>true</c> the 
        /// vector shares the contents of the array with the given array; 
        /// otherwise the vector will operate upon a copy of the array.</param>
        public GeneralVector(double[] components, bool reuseComponentArray) :
            this(components == null ? 0 : components.Length, components, reuseComponentArray) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralVector"/> class
        /// with vector components specified in an array of double precision floating-point numbers.
        /// </summary>
        /// <param name="length">The length of the new vector.</param>
        /// <param name="components">The first n components to be copied to the vector, where n is the given length.</param>
        /// <param name="reuseComponentArray">if set to <c>true</c> the 
        /// vector shares the contents of the array with the given array; 
        /// otherwise the vector will operate upon a copy of the array.</param>
        public GeneralVector(int length, double[] components, bool reuseComponentArray) :
            base(length)
        {
            if (components == null)
            {
                ThrowException.ArgumentNull("components");
            }
            if (length < 0)
            {
                ThrowException.ArgumentOutOfRange("length");
            }
            if (components.Length < length)
            {
                ThrowException.ArgumentOutOfRange("length");
            }
            if (!reuseComponentArray)
            {
                this.data = new double[length];
                // Only the first length components are copied, so any extra array entries are
                // ignored.
                Array.Copy(components, data, length);
            }
            else
            {
                // With reuse, the vector and the caller share one array, and changes are visible
                // in both directions.
                this.data = components;
            }
            // The length is assigned again here after the base constructor has stored it.
            this.length = length;
            stride = 1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralVector"/> class
        /// with vector components specified in an array of double precision floating-point numbers.
        /// </summary>
        /// <param name="length">The length of the new vector.</param>
        /// <param name="components">The first n components to be copied to the vector, where n is the given length.</param>
        public GeneralVector(int length, double[] components) :
            this(length, components, false) { }

        #endregion
        #region Constructor with vector filler

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralVector"/> class
        /// with a specified length and an object that fills the vector.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="filler">The vector filler.</param>
        public GeneralVector(int length, VectorFiller filler) :
            this(length)
        {
            if (filler == null)
            {
                ThrowException.ArgumentNull("filler");
            }
            // The freshly allocated array has exactly length elements, so each filler call
            // receives the logical index.
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = filler(i);
            }
        }

        #endregion

        #endregion
        #region Public methods and operator overloads

        #region Vector format conversions

        /// <summary>
        /// Retrieves a copy of the vector’s components as an array of double precision floating-point numbers.
        /// </summary>
        /// <returns>The vector’s components as an array of double precision floating-point numbers.</returns>
        public override double[] GetComponents()
        {
            // The clone owns a contiguous array of exactly length values, so its storage can be
            // handed out without exposing this vector's storage.
            return ((GeneralVector)Clone()).data;
        }

        /// <summary>
        /// Returns this vector as a GeneralVector.
        /// </summary>
        /// <returns>This GeneralVector object.</returns>
        public override sealed GeneralVector AsGeneralVector()
        {
            return this;
        }

        /// <summary>
        /// Gets a Boolean value indicating whether the specified vector component is writable.
        /// </summary>
        /// <param name="index">Zero-based index of the component in question.</param>
        /// <returns> true if the component is writable; otherwise, false.</returns>
        public override bool IsComponentWritable(int index)
        {
            // Every element of a general vector lives in the storage array, so each one can be
            // written.
            return true;
        }

        /// <summary>
        /// Gets the value of the component with the given index.
        /// </summary>
        /// <param name="index">The component index.</param>
        /// <returns>The scalar component.</returns>
        public override double GetValue(int index)
        {
            return data[offset + stride * index];
        }

        /// <summary>
        /// Sets the value of the component with the given index.
        /// </summary>
        /// <param name="value">The scalar value.</param>
        /// <param name="index">The component index.</param>
        public override void SetValue(double value, int index)
        {
            data[offset + stride * index] = value;
        }

        /// <summary>
        /// Copies the underlying storage array.
        /// </summary>
        public override void CloneData()
        {
            double[] components = new double[length];
            int storageIndex = offset;
            for (int i = 0; i < length; i++)
            {
                components[i] = data[storageIndex];
                storageIndex += stride;
            }
            // After compaction the vector no longer shares storage with any other vector, and the
            // offset and stride describe the new contiguous array.
            this.offset = 0;
            this.stride = 1;
            this.data = components;
        }

        /// <summary>
        /// Copies a portion of the vector to the given vector.
        /// </summary>
        /// <param name="vector">The target vector; 
        /// subsequent values of the vector will be overwritten.</param>
        /// <param name="index">The starting index in the target vector.</param>
        /// <returns>The modified vector.</returns>
        public override Vector CopyTo(Vector vector, int index)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            if (index < 0)
            {
                ThrowException.ArgumentOutOfRange("index");
            }
            // The target must have room for all of this vector's elements starting at index.
            if (index + length > vector.length)
            {
                throw NotLongEnough("vector");
            }

            GeneralVector generalVector = vector as GeneralVector;
            if (null != generalVector)
            {
                // When both vectors share one array, a direct forward copy may overwrite source
                // elements before they are read. The tests below treat the ranges as distinct only
                // when the stride matches and the target start does not fall inside the source
                // range.
                bool vectorsAreDistinct = true;
                if (generalVector.data == data)
                {
                    if (generalVector.stride == stride)
                    {
                        if (stride == 1)
                        {
                            // For unit stride, overlap matters when the target start lies after
                            // the source start and no further than one element past its end.
                            if (offset < generalVector.offset + index && offset + length >= generalVector.offset + index)
                            {
                                vectorsAreDistinct = false;
                            }
                        }
                        else if ((generalVector.offset - offset) % stride == 0)
                        {
                            if (offset < generalVector.offset + stride * index && offset + stride * (length - 1) >= generalVector.offset + stride * index)
                            {
                                vectorsAreDistinct = false;
                            }
                        }
                        else
                        {
                            vectorsAreDistinct = false;
                        }
                    }
                    else
                    {
                        vectorsAreDistinct = false;
                    }
                }

                if (vectorsAreDistinct)
                {
                    Kernel.Level1.Dcopy(length, this.data, this.StorageOffset, this.stride, generalVector.data, generalVector.stride < 0 ? generalVector.offset + (index + length - 1) * generalVector.stride : generalVector.offset + index * generalVector.stride, generalVector.stride);
                }
                else
                {
                    // The source is first copied into a fresh array, so the writes below can never
                    // read already-overwritten source values.
                    double[] newData = new double[length];
                    this.CopyTo(newData);
                    for (int i = 0; i < length; i++)
                    {
                        vector.SetValue(newData[i], i + index);
                    }
                }

                return vector;
            }
            // Non-general targets fall back to the element-wise copy in the base class.
            return base.CopyTo(vector, index);
        }

        /// <summary>
        /// Copies the vector contents to the given array. The array will be
        /// overwritten from the first index on.
        /// </summary>
        /// <param name="array">The array to which the vector will be copied.</param>
        public override void CopyTo(double[] array)
        {
            if (array == null)
            {
                ThrowException.ArgumentNull("array");
            }
            if (length > array.Length)
            {
                throw NotLongEnough("array");
            }
            // The array is always written contiguously from index 0, whatever this vector's stride
            // is.
            Kernel.Level1.Dcopy(length, this.data, this.StorageOffset, stride, array, 0, 1);
        }

        /// <summary>
        /// Sets all values of a writable vector to a specified value.
        /// </summary>
        /// <param name="value">The value to be assigned to all elements of the vector.</param>
        /// <returns>The modified vector.</returns>
        public override Vector SetValue(double value)
        {
            if (stride == 1)
            {
                // With unit stride the elements are contiguous, so storage indices run directly
                // from offset.
                for (int i = offset; i < offset + length; i++)
                {
                    data[i] = value;
                }
            }
            else
            {
                int storageIndex = offset;
                for (int i = 0; i < length; i++)
                {
                    data[storageIndex] = value;
                    storageIndex += stride;
                }
            }
            return this;
        }
        #endregion
        #region Arithmetic operators
        /// <summary>
        /// Adds a scalar multiple of the given vector to this vector.
        /// </summary>
        /// <param name="factor">The factor.</param>
        /// <param name="vector">The vector that is scaled and added.</param>
        /// <returns>The result of the operation.</returns>
        public override Vector Add(double factor, Vector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            if (Length != vector.Length)
            {
                ThrowException.LengthMismatch("vector");
            }
            GeneralVector generalVector = vector as GeneralVector;
            if (null != generalVector)
            {
                // A zero factor leaves this vector unchanged, so the kernel call is skipped.
                if (factor != 0.0)
                {
                    Kernel.Level1.Daxpy(length, factor, generalVector.data, generalVector.StorageOffset, generalVector.stride, this.data, this.StorageOffset, this.stride);
                }
                return this;
            }
            return base.Add(factor, vector);
        }

        internal static void AddInternal(GeneralVector a, double factor, GeneralVector b, GeneralVector c)
        {
            // The target c receives a first and then gets factor times b added. If c shares
            // storage with b, the first copy changes b before it is read.
            Kernel.Level1.Dcopy(a.length, a.data, a.StorageOffset, a.stride, c.data, c.StorageOffset, c.stride);
            Kernel.Level1.Daxpy(a.length, factor, b.data, b.StorageOffset, b.stride, c.data, c.StorageOffset, c.stride);
        }

        /// <summary>
        /// Adds a product of a given matrix and a given vector.
        /// </summary>
        /// <param name="factor">The factor.</param>
        /// <param name="matrix">The matrix factor.</param>
        /// <param name="vector">The vector factor.</param>
        /// <returns>The result of the operation.</returns>
        public override Vector Add(double factor, Matrix matrix, Vector vector)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            if (matrix.rowCount != this.Length)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Length);
            }
            if (matrix.columnCount != vector.Length)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Length, "vector");
            }
            GeneralVector generalVector = vector as GeneralVector;
            if (null == generalVector)
            {
                return base.Add(factor, matrix, vector);
            }
            // A beta of 1.0 accumulates the product into the current contents of this vector
            // instead of replacing them.
            matrix.AddProductToVector(factor, vector, TransposeOperation.None, 1.0, this);
            return this;
        }

        /// <summary>
        /// Multiplies this vector by a factor.
        /// </summary>
        /// <param name="factor">The factor.</param>
        /// <returns>The modified vector.</returns>
        public override Vector Multiply(double factor)
        {
            // The scaling kernel is only called for a non-empty vector; an empty vector is
            // returned as is.
            if (length > 0)
            {
                Kernel.Level1.Dscal(length, factor, data, StorageOffset, stride);
            }
            return this;
        }

        /// <summary>
        /// Calculates the dot product of this vector and the given vector.
        /// </summary>
        /// <param name="vector">The vector factor.</param>
        /// <returns>A scalar value, which is the dot product of this vector and the given vector.</returns>
        public override double DotProduct(Vector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            if (length != vector.length)
            {
                ThrowException.LengthMismatch("vector");
            }
            GeneralVector generalVector = vector as GeneralVector;
            if (null == generalVector)
            {
                return base.DotProduct(vector);
            }
            return Kernel.Level1.Ddot(length, generalVector.data, generalVector.StorageOffset, generalVector.stride, this.data, this.StorageOffset, this.stride);
        }

        #endregion
        #region Norms

        /// <summary>
        /// Calculates the specified norm of the vector.
        /// </summary>
        /// <param name="order">The order (p).</param>
        /// <returns>The specified vector norm.</returns>
        protected override double NormInternal(int order)
        {
            // Order 2 goes to the kernel's Euclidean norm. Other orders sum |x|^p and take the
            // p-th root; for example, [3, -4] with order 1 gives 7 and with order 3 gives
            // 91^(1/3).
            if (order == 2)
            {
                return Kernel.Level1.Dnrm2(length, data, StorageOffset, stride);
            }
            double norm = 0;
            int storageIndex = offset;
            for (int i = 0; i < length; i++)
            {
                norm += ElementaryFunctions.Pow(Math.Abs(data[storageIndex]), order);
                storageIndex += stride;
            }
            // For an empty vector the sum is 0, so the result is 0 raised to 1/order.
            return Math.Pow(norm, 1.0 / order);
        }

        /// <summary>
        /// Calculates the specified norm of the vector.
        /// </summary>
        /// <param name="order">The order (p).</param>
        /// <returns>The specified vector norm.</returns>
        protected override double NormInternal(double order)
        {
            // This is the same computation for a real order, using Math.Pow in place of the
            // integer power routine.
            if (order == 2)
            {
                return Kernel.Level1.Dnrm2(length, data, StorageOffset, stride);
            }
            double norm = 0;
            int storageIndex = offset;
            for (int i = 0; i < length; i++)
            {
                norm += Math.Pow(Math.Abs(data[storageIndex]), order);
                storageIndex += stride;
            }
            return Math.Pow(norm, 1.0 / order);
        }

        /// <summary>
        /// Calculates the one-norm of the vector.
        /// </summary>
        /// <returns>The one-norm.</returns>
        public override double OneNorm()
        {
            return Kernel.Level1.Dasum(length, data, StorageOffset, stride);
        }

        #endregion

        /// <summary>
        /// Gets the maximum component value.
        /// </summary>
        /// <returns>The maximum component value.</returns>
        public override double Max()
        {
            // An empty vector has no maximum, so NaN is returned instead of throwing.
            if (length == 0)
            {
                return double.NaN;
            }
            // The first element seeds the search, and the loop starts at the second storage
            // position.
            double value = data[offset];
            int storageIndex = this.offset + stride;
            for (int i = 1; i < length; i++)
            {
                // Comparisons with NaN are false, so a NaN element is kept only when it is the
                // first one.
                if (data[storageIndex] > value)
                {
                    value = data[storageIndex];
                }
                storageIndex += stride;
            }
            return value;
        }

        /// <summary>
        /// Gets the maximum absolute component value.
        /// </summary>
        /// <returns>The maximum absolute component value.</returns>
        public override double AbsoluteMax()
        {
            if (length == 0)
            {
                return double.NaN;
            }
            // Comparisons use magnitudes, so the result is never negative.
            double value = Math.Abs(data[offset]);
            int storageIndex = this.offset + stride;
            for (int i = 1; i < length; i++)
            {
                if (Math.Abs(data[storageIndex]) > value)
                {
                    value = Math.Abs(data[storageIndex]);
                }
                storageIndex += stride;
            }
            return value;
        }

        /// <summary>
        /// Gets the minimum component value.
        /// </summary>
        /// <returns>The minimum component value.</returns>
        public override double Min()
        {
            if (length == 0)
            {
                return double.NaN;
            }
            double value = data[offset];
            int storageIndex = this.offset + stride;
            for (int i = 1; i < length; i++)
            {
                if (data[storageIndex] < value)
                {
                    value = data[storageIndex];
                }
                storageIndex += stride;
            }
            return value;
        }

        /// <summary>
        /// Gets the minimum absolute component value.
        /// </summary>
        /// <returns>The minimum absolute component value.</returns>
        public override double AbsoluteMin()
        {
            if (length == 0)
            {
                return double.NaN;
            }
            double value = Math.Abs(data[offset]);
            int storageIndex = offset + stride;
            for (int i = 1; i < length; i++)
            {
                if (Math.Abs(data[storageIndex]) < value)
                {
                    value = Math.Abs(data[storageIndex]);
                }
                storageIndex += stride;
            }
            return value;
        }

        /// <summary>
        /// Gets the index of the greatest-valued component in the vector.
        /// </summary>
        /// <returns>The index of the greatest-valued component in the vector.</returns>
        public override int MaxIndex()
        {
            if (length == 0)
            {
                // -1 signals that an empty vector has no index.
                return -1;
            }
            int maxIndex = 0;
            double maxValue = data[offset];
            int storageIndex = offset + stride;
            for (int i = 1; i < length; i++)
            {
                // The strict comparison keeps the first index among equal maxima.
                if (data[storageIndex] > maxValue)
                {
                    maxValue = data[storageIndex];
                    maxIndex = i;
                }
                storageIndex += stride;
            }
            return maxIndex;
        }

        /// <summary>
        /// Gets the index of the greatest-valued absolute component in the vector.
        /// </summary>
        /// <returns>The index of the greatest-valued absolute component in the vector.</returns>
        public override int AbsoluteMaxIndex()
        {
            if (length == 0)
            {
                return -1;
            }
            // The kernel returns a one-based position, so it is shifted to the zero-based index
            // used everywhere else in this class.
            return Kernel.Level1.Idamax(length, data, StorageOffset, stride) - 1;
        }

        /// <summary>
        /// Gets the index of the least-valued component in the vector.
        /// </summary>
        /// <returns>The index of the least-valued component in the vector.</returns>
        public override int MinIndex()
        {
            if (length == 0)
            {
                return -1;
            }
            int minIndex = 0;
            double minValue = data[offset];
            int storageIndex = offset + stride;
            for (int i = 1; i < length; i++)
            {
                // The strict comparison keeps the first index among equal minima.
                if (data[storageIndex] < minValue)
                {
                    minValue = data[storageIndex];
                    minIndex = i;
                }
                storageIndex += stride;
            }
            return minIndex;
        }

        /// <summary>
        /// Gets the index of the least-valued absolute component in the vector.
        /// </summary>
        /// <returns>The index of the least-valued absolute component in the vector.</returns>
        public override int AbsoluteMinIndex()
        {
            if (length == 0)
            {
                return -1;
            }
            int minIndex = 0;
            double minValue = Math.Abs(data[offset]);
            int storageIndex = offset + stride;
            for (int i = 1; i < length; i++)
            {
                if (Math.Abs(data[storageIndex]) < minValue)
                {
                    minValue = Math.Abs(data[storageIndex]);
                    minIndex = i;
                }
                storageIndex += stride;
            }
            return minIndex;
        }

        /// <summary>
        /// Gets a portion of the vector as a vector of its own.
        /// </summary>
        /// <param name="startIndex">The index of the first component.</param>
        /// <param name="endIndex">The index of last component.</param>
        /// <param name="stride">The stride by which one moves from one component to the next.</param>
        /// <param name="intent">A value specifying the intended use of the subvector.</param>
        /// <returns>The subvector.</returns>
        public override Vector GetSubvector(int startIndex, int endIndex, int stride, Intent intent)
        {
            if (startIndex < 0 || startIndex > length)
            {
                ThrowException.ArgumentOutOfRange("startIndex");
            }
            if (endIndex > length || endIndex < 0)
            {
                ThrowException.ArgumentOutOfRange("endIndex");
            }
            GeneralVector subvector;
            if (stride == 1)
            {
                // The end index is inclusive. For example, start 2 and end 5 give 4 elements. The
                // subvector shares this vector's array, so writes to it show up here.
                subvector = new GeneralVector(1 + endIndex - startIndex, data, offset + startIndex * this.stride, this.stride);
            }
            else
            {
                // With a custom stride, the count is rounded down from the inclusive range. For
                // example, start 2, end 5 and stride 2 give 1 + 3/2 = 2 elements, at indices 2 and
                // 4. The storage step is the product of both strides.
                subvector = new GeneralVector(1 + (endIndex - startIndex) / stride, data, offset + startIndex * this.stride, this.stride * stride);
            }
            switch (intent)
            {
                case Intent.Copy:
                    // Copy intent detaches the subvector from the shared array. ReadOnly and
                    // Writable both keep the shared view.
                    subvector.CloneData();
                    break;
                case Intent.ReadOnly:
                    break;
                case Intent.Writable:
                    break;
                default:
                    ThrowException.ArgumentOutOfRange("intent");
                    break;
            }
            return subvector;
        }

        /// <summary>
        /// Applies the specified function to each component of the vector.
        /// </summary>
        /// <param name="function">The function, depending on each component of the vector.</param>
        /// <returns>The modified vector.</returns>
        public override Vector Apply(RealFunction function)
        {
            if (function == null)
            {
                ThrowException.ArgumentNull("function");
            }
            int end = offset + stride * length;
            int storageIndex = offset;
            while (storageIndex != end)
            {
                data[storageIndex] = function(data[storageIndex]);
                storageIndex += stride;
            }
            return this;
        }
        /// <summary>
        /// Swaps the specified vectors.
        /// </summary>
        /// <param name="vector1">The vector1.</param>
        /// <param name="vector2">The vector2.</param>
        public static void Swap(GeneralVector vector1, GeneralVector vector2)
        {
            if ((Vector)vector1 == null)
            {
                ThrowException.ArgumentNull("vector1");
            }
            if ((Vector)vector2 == null)
            {
                ThrowException.ArgumentNull("vector2");
            }
            if (vector2.length != vector1.length)
            {
                throw new DimensionMismatchException();
            }
            // Dswap exchanges the contents of both storages in place; the vector objects keep
            // their own arrays.
            Kernel.Level1.Dswap(vector1.length, vector1.data, vector1.StorageOffset, vector1.stride, vector2.data, vector2.StorageOffset, vector2.stride);
        }

        #region Comparison

        /// <summary>
        /// Determines whether this vector has the same specified value.
        /// </summary>
        /// <param name="obj">A <see cref="T:System.Object"></see> to check for equality.</param>
        /// <returns>
        /// true if this vector has the same value; otherwise, false.
        /// </returns>
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            GeneralVector vector = obj as GeneralVector;
            if (null == vector)
            {
                // For other vector types, comparison falls back to the base class.
                return base.Equals(obj);
            }
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            if (length != vector.length)
            {
                return false;
            }
            int index1 = offset;
            int index2 = vector.offset;
            for (int i = 0; i < length; i++)
            {
                // Comparison is exact per element, so NaN components make two vectors unequal even
                // to an equal-valued copy.
                if (data[index1] != vector.data[index2])
                {
                    return false;
                }
                index1 += stride;
                index2 += vector.stride;
            }
            return true;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"></see> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"></see>.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        #endregion
        #region Interfaces

        #region ICloneable implementation

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Non-casting alternative for ICloneable implementation.
        /// </summary>
        /// <returns>The clone.</returns>
        public override Vector Clone(CloningMethod method)
        {
            // The clone always gets its own contiguous array with stride 1, whatever the cloning
            // method is.
            GeneralVector clone = new GeneralVector(length);
            if (length > 0)
            {
                Kernel.Level1.Dcopy(length, data, StorageOffset, stride, clone.data, 0, 1);
            }
            return clone;
        }

        #endregion

        #region IEnumerable<double> implementation

        /// <summary>
        /// Gets an enumerator allowing the user to iterate through the vector.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public override System.Collections.Generic.IEnumerator<double> GetEnumerator()
        {
            return new GeneralVectorEnumerator(this);
        }

        private struct GeneralVectorEnumerator : System.Collections.Generic.IEnumerator<double>
        {
            private GeneralVector v;
            private int index;
            private int currentOffset;

            public GeneralVectorEnumerator(GeneralVector v)
            {
                this.v = v;
                this.index = -1;
                // The enumerator starts one stride before the first element, so the first MoveNext
                // lands on offset.
                this.currentOffset = this.v.offset - this.v.stride;
            }

            public void Reset()
            {
                this.index = -1;
                this.currentOffset = this.v.offset - this.v.stride;
            }

            public bool MoveNext()
            {
                this.index++;
                // Once the index reaches length, MoveNext keeps returning false and currentOffset
                // stops advancing.
                if (this.index == this.v.length)
                {
                    return false;
                }
                this.currentOffset += this.v.stride;
                return true;
            }

            #region IEnumerator<Double> Members

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    // Current is only valid between a successful MoveNext and the end of the
                    // sequence.
                    if (index < 0)
                    {
                        throw Messages.EnumNotStartedException();
                    }
                    if (index >= v.length)
                    {
                        throw Messages.EnumFinishedException();
                    }
                    return v.data[currentOffset];
                }
            }

            public double Current
            {
                get
                {
                    if (index < 0)
                    {
                        throw Messages.EnumNotStartedException();
                    }
                    if (index >= v.length)
                    {
                        throw Messages.EnumFinishedException();
                    }
                    return v.data[currentOffset];
                }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
            }

            #endregion
        }

        #endregion
        #region IDoubleStorage implementation

        /// <summary>
        /// Gets the double precision floating-point storage array.
        /// </summary>
        /// <value>The storage array.</value>
        public double[] StorageArray
        {
            get
            {
                return this.data;
            }
        }

        /// <summary>
        /// Gets the index of the first element in the storage array.
        /// </summary>
        /// <value>The first element index.</value>
        public int StorageOffset
        {
            get
            {
                if (stride < 0)
                {
                    // With a negative stride the kernel routines expect the lowest storage index
                    // touched, which holds the last logical element. For example, offset 9, length
                    // 4 and stride -3 give a storage offset of 0.
                    return offset + (length - 1) * stride;
                }
                else
                {
                    return offset;
                }
            }
        }

        /// <summary>
        /// Gets the stride (distance) between subsequent elements.
        /// </summary>
        /// <value>The storage stride.</value>
        public int StorageIncrement
        {
            get
            {
                return stride;
            }
        }

        #endregion

        #region ISerializable implementation

        /// <summary>
        /// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"></see>) for this serialization.</param>
        /// <exception cref="T:System.Security.SecurityException">The caller does not have the required permission.</exception>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                ThrowException.ArgumentNull("info");
            }
            base.GetObjectData(info, context);
            // GetComponents yields exactly length values in logical order. Only the visible
            // elements are written, not the whole shared storage array or any gap between strided
            // elements.
            double[] components = this.GetComponents();
            info.AddValue("data", components, components.GetType());
        }
        #endregion
        #endregion

        /// <summary>
        /// The underlying storage array.
        /// </summary>
        internal double[] data;

        /// <summary>
        /// The index of the first element in the underlying storage array.
        /// </summary>
        internal int offset;

        /// <summary>
        /// The storage array step.
        /// </summary>
        internal int stride = 1;

        #region Binary arithmetric operations

        /// <summary>
        /// Adds two vectors of the same length. Both vectors are unaffected.
        /// </summary>
        /// <param name="vector1">The first vector.</param>
        /// <param name="vector2">The second vector.</param>
        /// <returns>The sum of the vectors; both <paramref name="vector1"/> and <paramref name="vector2"/> are unaffected.</returns>
        public static GeneralVector Add(GeneralVector vector1, GeneralVector vector2)
        {
            // The casts force reference comparison with null instead of any overloaded equality
            // operator.
            if ((Vector)vector1 == null)
            {
                ThrowException.ArgumentNull("vector1");
            }
            if ((Vector)vector2 == null)
            {
                ThrowException.ArgumentNull("vector2");
            }
            if (vector1.length != vector2.length)
            {
                throw new DimensionMismatchException();
            }
            // The sum goes into a fresh vector, so neither operand is written.
            GeneralVector vector = new GeneralVector(vector1.length);
            AddInternal(vector1, 1.0, vector2, vector);
            return vector;
        }

        /// <summary>
        /// Adds two vectors. Both vectors are unaffected.
        /// </summary>
        /// <param name="vector1">The first vector operand.</param>
        /// <param name="vector2">The second vector operand.</param>
        /// <returns>A vector representing the sum of <paramref name="vector1"/> and <paramref name="vector2"/>; both <paramref name="vector1"/> and <paramref name="vector2"/> are unaffected.</returns>
        public static GeneralVector operator +(GeneralVector vector1, GeneralVector vector2)
        {
            return Add(vector1, vector2);
        }

        /// <summary>
        /// Subtracts two vectors.
        /// </summary>
        /// <param name="vector1">The minuend.</param>
        /// <param name="vector2">The subtrahend.</param>
        /// <returns>The difference between <c>vector1</c> and <c>vector2</c>; both <paramref name="vector1"/> and <paramref name="vector2"/> are unaffected.</returns>
        public static GeneralVector Subtract(GeneralVector vector1, GeneralVector vector2)
        {
            if ((Vector)vector1 == null)
            {
                ThrowException.ArgumentNull("vector1");
            }
            if ((Vector)vector2 == null)
            {
                ThrowException.ArgumentNull("vector2");
            }
            if (vector1.length != vector2.length)
            {
                ThrowException.LengthMismatch("vector1", "vector2");
            }
            GeneralVector vector = new GeneralVector(vector1.length);
            // The difference is vector1 plus -1.0 times vector2.
            AddInternal(vector1, -1.0, vector2, vector);
            return vector;
        }

        /// <summary>
        /// Negates a vector.
        /// </summary>
        /// <param name="vector">The vector.</param>
        /// <returns>The negative of <paramref name="vector"/>; <paramref name="vector"/> is unaffected.</returns>
        public static GeneralVector Negate(GeneralVector vector)
        {
            if ((Vector)vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            // Negation is scaling by -1.0, so it follows the same path as Multiply.
            return Multiply(-1.0, vector);
        }

        /// <summary>
        /// Subtracts two vectors.
        /// </summary>
        /// <param name="vector1">The minuend.</param>
        /// <param name="vector2">The subtrahend.</param>
        /// <returns>The difference between <c>vector1</c> and <c>vector2</c>; both <paramref name="vector1"/> and <paramref name="vector2"/> are unaffected.</returns>
        public static GeneralVector operator -(GeneralVector vector1, GeneralVector vector2)
        {
            return Subtract(vector1, vector2);
        }

        /// <summary>
        /// Negates a vector.
        /// </summary>
        /// <param name="vector">The vector to negate</param>
        /// <returns>The negative of <paramref name="vector"/>; <paramref name="vector"/> is unaffected.</returns>
        public static GeneralVector operator -(GeneralVector vector)
        {
            return Negate(vector);
        }

        /// <summary>
        /// Multiplies a scalar by a vector.
        /// </summary>
        /// <param name="factor">The scalar factor.</param>
        /// <param name="vector">The vector factor.</param>
        /// <returns>The product of the scalar value and the vector; <paramref name="vector"/> is unaffected.</returns>
        public static GeneralVector Multiply(double factor, GeneralVector vector)
        {
            if ((Vector)vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            GeneralVector matrix = vector.ToGeneralVector();
            // Scaling is applied in place to the vector returned by ToGeneralVector.
            matrix.Multiply(factor);
            return matrix;
        }

        /// <summary>
        /// Multiplies a scalar by a vector.
        /// </summary>
        /// <param name="factor">The scalar factor.</param>
        /// <param name="vector">The vector factor.</param>
        /// <returns>The product of the scalar value and the vector; <paramref name="vector"/> is unaffected.</returns>
        /// <seealso cref="O:Extreme.Mathematics.LinearAlgebra.GeneralVector.Multiply(System.Double,GeneralVector)"/>
        public static GeneralVector operator *(double factor, GeneralVector vector)
        {
            return Multiply(factor, vector);
        }

        /// <summary>
        /// Multiplies a vector by a scalar.
        /// </summary>
        /// <param name="vector">The vector factor.</param>
        /// <param name="factor">The scalar factor.</param>
        /// <returns>The product of the vector and the scalar value; <paramref name="vector"/> is unaffected.</returns>
        /// <seealso cref="O:Extreme.Mathematics.LinearAlgebra.GeneralVector.Multiply(System.Double,GeneralVector)"/>
        public static GeneralVector operator *(GeneralVector vector, double factor)
        {
            return Multiply(factor, vector);
        }

        /// <summary>
        /// Divides a vector by a scalar.
        /// </summary>
        /// <param name="vector">The vector dividend.</param>
        /// <param name="factor">The scalar divisor.</param>
        /// <returns>The result of the operation; <paramref name="vector"/> is unaffected.</returns>
        public static GeneralVector Divide(GeneralVector vector, double factor)
        {
            // Division is done as multiplication by the reciprocal. A zero divisor therefore
            // yields infinities or NaN rather than an exception.
            return Multiply(1.0 / factor, vector);
        }

        /// <summary>
        /// Divides a vector by a scalar.
        /// </summary>
        /// <param name="vector">The vector dividend.</param>
        /// <param name="factor">The scalar divisor.</param>
        /// <returns>The result of the operation; <paramref name="vector"/> is unaffected.</returns>
        public static GeneralVector operator /(GeneralVector vector, double factor)
        {
            return Divide(vector, factor);
        }

        /// <summary>
        /// Multiplies a matrix by a vector from the left.
        /// </summary>
        /// <param name="vector">The row vector multiplicand.</param>
        /// <param name="matrix">The matrix multiplier.</param>
        /// <returns>The result of the operation; <paramref name="vector"/> and <paramref name="matrix"/> are unaffected.</returns>
        public static GeneralVector operator *(GeneralVector vector, GeneralMatrix matrix)
        {
            if ((Vector)vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            if ((Matrix)matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }
            GeneralVector resultVector = new GeneralVector(matrix.columnCount);
            // A row vector times a matrix equals the transposed matrix times the vector, so the
            // result has one entry per column. A beta of 0.0 ignores the fresh result array's
            // contents.
            matrix.AddProductToVector(1.0, vector, TransposeOperation.Transpose, 0.0, resultVector);
            return resultVector;
        }

        /// <summary>
        /// Multiplies a matrix by a vector from the right.
        /// </summary>
        /// <param name="matrix">The matrix multiplicand.</param>
        /// <param name="vector">The column vector multiplier.</param>
        /// <returns>The result of the operation; <paramref name="matrix"/> and <paramref name="vector"/> are unaffected.</returns>
        public static GeneralVector operator *(GeneralMatrix matrix, GeneralVector vector)
        {
            return Multiply(matrix, vector);
        }

        /// <summary>
        /// Multiplies the given matrix by the given vector.
        /// </summary>
        /// <param name="matrix">The matrix factor.</param>
        /// <param name="vector">The vector factor.</param>
        /// <returns>A matrix that is the result of the operation; <paramref name="vector"/> and <paramref name="matrix"/> are unaffected.</returns>
        public static GeneralVector Multiply(GeneralMatrix matrix, GeneralVector vector)
        {
            if ((Matrix)matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }
            if ((Vector)vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            if (matrix.columnCount != vector.Length)
            {
                throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Length, "vector");
            }
            GeneralVector resultVector = new GeneralVector(matrix.rowCount);

            // A beta of 0.0 makes the result exactly matrix times vector, with one entry per row.
            matrix.AddProductToVector(1.0, vector, TransposeOperation.None, 0.0, resultVector);
            return resultVector;
        }
        #endregion

        #region String output

        protected internal override void ToStringInternal(StringBuilder sb, string format, IFormatProvider provider)
        {
            // The default format prints fixed-point with 14 decimals, and the current culture is
            // used when no provider is given.
            if (format == null) format = "F14";
            if (provider == null) provider = NumberFormatInfo.CurrentInfo;
            sb.Append('[');
            int index = offset;
            for (int i = 0; i < length; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                // Elements are read in logical order by stepping through storage with the stride.
                sb.Append(data[index].ToString(format, provider));
                index += stride;
            }
            sb.Append(']');
        }
        #endregion

        #region Conversion

        public static implicit operator GeneralVector(double[] data)
        {
            // This returns null rather than throwing, so conversions of null arrays propagate
            // null.
            if (data == null) return null;
            // The array is shared rather than copied, so writes through the vector change the
            // caller's array and the reverse. A null array converts to a null vector instead of
            // throwing.
            return new GeneralVector(data, true);
        }

        #endregion
    }
}
