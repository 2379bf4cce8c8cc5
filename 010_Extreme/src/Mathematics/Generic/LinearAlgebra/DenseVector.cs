using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;
using Extreme.Collections;
using Extreme.Mathematics.Implementation;
using Extreme.Statistics;
using CloningMethod = Extreme.Mathematics.LinearAlgebra.CloningMethod;

namespace Extreme.Mathematics.Generic.LinearAlgebra
{
    ///<summary>
    ///Represents a vector that stores its elements in a dense array.
    ///</summary>
    [Serializable]
    public class DenseVector<T> : Vector<T>, ICloneable, ISerializable
    {
        // We store the vector components in a one-dimensional array. To efficiently support
        // indexed column access, the stride of the array may be larger than one to access
        // every nth component. The storage is then passed as an (array,offset,stride) tuple
        // as type ArraySlice<T>.
        private ArraySlice<T> storage;

        /// <summary>
        /// Initializes a new instance of the <see cref="DenseVector{T}"/>
        /// class with the specified components, start index and stride.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <param name="values">A one-dimensional vector that provides the components in
        /// the desired order.</param>
        /// <param name="offset">The start index (offset) of the components in the vector.</param>
        /// <param name="stride">The stride (the index increment between the vector components).</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="values"/> is a null reference.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        ///	<paramref name="length"/> is less than zero,
        /// or <paramref name="offset"/> is out of the valid range of indices for <paramref name="values"/>,
        /// or the last component position, determined by <paramref name="length"/>, <paramref name="offset"/> and
        /// <paramref name="stride"/>, is out of the valid range for <paramref name="values"/>.
        ///	</exception>
        public DenseVector(int length, T[] values, int offset, int stride)
            : base(length)
        {
            if (object.ReferenceEquals(values, null))
                throw new ArgumentNullException("values");

            if (length < 0)
                throw new ArgumentOutOfRangeException("length");

            // A zero-length vector skips the range checks, so any offset and stride are accepted
            // for it.
            if (length > 0)
            {
                if (offset < 0 || offset >= values.Length)
                    throw new ArgumentOutOfRangeException("offset");

                // This is the array position of the last component, offset + (length - 1) *
                // stride. For example, length 4, offset 1 and stride 3 give 10, so values must
                // have at least 11 elements. The negative check covers a negative stride running
                // below index 0.
                int lastComponentIndex = offset + (length - 1) * stride;
                if (lastComponentIndex < 0 || lastComponentIndex >= values.Length)
                    throw new ArgumentOutOfRangeException("length");
            }

            storage = new ArraySlice<T>(values, offset, stride);
        }

        internal DenseVector(int length, ArraySlice<T> triplet)
            : this(length, triplet.Values, triplet.Offset, triplet.Stride)
        { }

        private DenseVector(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // A deserialized vector always gets its own contiguous array with offset 0 and stride
            // 1. The original stride and offset are not kept, because GetObjectData writes a
            // compacted copy.
            T[] values = (T[])info.GetValue("values", typeof(T[]));
            // The stored array must supply at least Length elements. Extra trailing elements are
            // allowed.
            if (values.Length < Length)
                throw new SerializationException();
            this.storage = new ArraySlice<T>(values);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vector{T}"/>
        /// class with the specified length.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">length is less than zero.</exception>
        [Obsolete("Use the corresponding Vector<T>.Create() method instead.")]
        public DenseVector(int length)
            : base(length)
        {
            if (length < 0)
                throw new ArgumentOutOfRangeException("length");

            this.storage = new ArraySlice<T>(length);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DenseVector{T}"/>
        ///		class with the specified size and components.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <param name="values">The vector components in row-major order. The array will be reused by the new vector instance. No copy is made.</param>
        /// <param name="reuseComponentArray">A value indicating whether to reuse <paramref name="values"/> rather than copying the values. <b>true</b> indicates that the array of values provided by <paramref name="values"/> is reused; no copy is made.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><para><paramref name="length"/> is less than zero,
        /// or <paramref name="values"/> is too short to provide values for all components.</para></exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="values"/> is a null reference.</exception>
        [Obsolete("Use the corresponding Vector<T>.Create() method instead.")]
        public DenseVector(int length, T[] values, bool reuseComponentArray) :
            base(length)
        {
            if (object.ReferenceEquals(values, null))
                throw new ArgumentNullException("components");

            if (length < 0)
                throw new ArgumentOutOfRangeException("length");

            // The array may be longer than length. In the reuse case the extra trailing elements
            // stay in the shared array but are not part of the vector.
            if (values.Length < length)
                throw new ArgumentOutOfRangeException("length");

            // When the array is reused, later writes through the vector show up in the caller's
            // array, and the reverse is also true.
            if (reuseComponentArray)
            {
                storage = new ArraySlice<T>(values);
            }
            else
            {
                storage = new ArraySlice<T>(length);
                Array.Copy(values, storage.Values, length);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DenseVector{T}"/> class.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <param name="components">The components in row-major order.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="length"/> is less than zero,
        /// or <paramref name="components"/> is too short to provide values for all components.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="components"/> is a null reference.</exception>
        [Obsolete("Use the corresponding Vector<T>.Create() method instead.")]
        public DenseVector(int length, T[] components) :
            this(length, components, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Vector{T}"/>
        /// class by setting each component using the specified function.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <param name="filler">A function providing the value of a given component.</param>
        [Obsolete("Use the corresponding Vector<T>.Create() method instead.")]
        public DenseVector(int length, Func<int, T> filler)
            : this(length)
        {
            if (object.ReferenceEquals(filler, null))
                throw new ArgumentNullException("filler");

            // This loop covers the whole allocated array, which holds exactly length elements, so
            // the filler is called for indices 0 through length - 1.
            for (int i = 0; i < storage.Values.Length; i++)
            {
                storage.Values[i] = filler(i);
            }
        }

        /// <summary>
        /// Wraps the array without copying, so the vector and the array share elements. A null
        /// array maps to a null vector rather than an exception.
        /// </summary>
        public static implicit operator DenseVector<T>(T[] values)
        {
            if (object.ReferenceEquals(values, null))
                return null;
            return Vector<T>.Create(values, true);
        }

        /// <summary>Gets a value indicating whether this instance can be reshaped to a matrix.</summary>
        /// <value><c>true</c> if this instance can be reshaped to a matrix; otherwise, <c>false</c>.</value>
        /// <remarks>A dense vector can be reshaped if its stride is 1.</remarks>
        public override bool CanReshape
        {
            get
            {
                // A matrix view needs contiguous elements, so only stride 1 qualifies. A nonzero
                // offset is still allowed.
                return storage.Stride == 1;
            }
        }

        /// <summary>
        /// Reshapes this vector into a matrix with the specified shape.
        /// </summary>
        /// <param name="rowCount">The number of rows in the target matrix.</param>
        /// <param name="columnCount">The number of columns in the target matrix.</param>
        /// <returns>The vector reshaped into a matrix with the specified shape.</returns>
        /// <exception cref="InvalidOperationException"><see cref="CanReshape"/> is <c>false</c>.</exception>
        /// <exception cref="DimensionMismatchException">
        /// <paramref name="rowCount"/> * <paramref name="columnCount"/> does not equal <see cref="Vector{T}.Length"/>.
        /// </exception>
        /// <remarks>
        /// Reshaping a vector as a matrix has the same effect on the matrix as setting the matrix dimensions 
        /// to the corresponding values from the reshape. That is, a column vector becomes a matrix with one
        /// column, a linear vector (e.g. returned, from the column reader, is reshaped into a row matrix,
        /// et cetera.
        /// </remarks>
        public override Matrix<T> Reshape(int rowCount, int columnCount)
        {
            if (!CanReshape)
                throw new InvalidOperationException();

            if (this.Length != rowCount * columnCount)
                throw new DimensionMismatchException();

            // The shared storage is handed to the matrix as column-major data, so a 2 by 3 reshape
            // takes its columns from elements 0-1, 2-3 and 4-5. No copy is made, so writes through
            // the matrix change this vector.
            return Matrix<T>.Create(rowCount, columnCount, this.Storage.AsArray2D(rowCount),
                MatrixElementOrder.ColumnMajor);
        }


        /// <summary>
        /// Copies the contents of this instance to an array, using the column-major order.
        /// </summary>
        /// <returns>
        /// An array with the elements from this matrix.
        /// </returns>
        public override T[] ToArray()
        {
            // Clone always produces a fresh contiguous array of exactly Length elements, so its
            // backing array can be returned directly without leaking this vector's storage.
            return ((DenseVector<T>)Clone()).storage.Values;
        }

        /// <summary>
        /// Returns this instance as a dense vector.
        /// </summary>
        /// <returns>This instance.</returns>
        public sealed override DenseVector<T> AsDenseVector()
        {
            return this;
        }

        /// <summary>
        /// Returns a value indicating whether the element at the specified index can be assigned a value.
        /// </summary>
        /// <param name="index">The element index.</param>
        /// <returns><b>true</b> if the element at the specified index can be assigned a value; otherwise, <b>false</b>.</returns>
        public override bool IsElementWritable(int index)
        {
            return true;
        }

        /// <summary>
        /// Ensures that any storage required to prevent the matrix data from being modified is 
        /// allocated and duplicates any data shared with another instance so that the instance 
        /// can be safely modified without changing other related objects.
        /// </summary>
        public override bool TryEnsureWritable()
        {
            ArrayAttributes attr = this.Attributes;

            if (attr.IsReadOnly)
                return false;

            // If this vector does not own its storage, the data are copied into a private array
            // first. After that, writes no longer reach other vectors that share the old array.
            if (!Attributes.OwnsStorage)
                CloneData();

            return true;
        }


        /// <summary>
        /// Ensures that any storage required to prevent the vector elements from being modified is 
        /// allocated and duplicates any data shared with another instance so that the instance
        /// can be safely modified without changing other related objects.
        /// </summary>
        /// <param name="startIndex">The starting index of the section that is to be modified.</param>
        /// <param name="endIndex">The ending index of the section that is to be modified.</param>
        public override bool TryEnsureWritable(int startIndex, int endIndex)
        {
            // Writability is handled for the whole vector, so the range arguments are ignored and
            // a range request may copy all elements.
            return TryEnsureWritable();
        }


        /// <summary>
        /// Ensures that any storage required to prevent vector elements from being modified is 
        /// allocated and duplicates any data shared with another instance so that the instance
        /// can be safely modified without changing other related objects.
        /// </summary>
        /// <param name="index">The index of the element that is to be modified.</param>
        public override bool TryEnsureWritable(int index)
        {
            return TryEnsureWritable();
        }

        /// <summary>
        /// Returns the value of the specified vector element..
        /// </summary>
        /// <param name="index">The linear index of the element value to return.</param>
        /// <returns>The value of the vector element.</returns>
        /// <remarks>The indexer provides access to all vector elements in the order
        /// they occur in the vector.</remarks>
        public sealed override T GetValue(int index)
        {
            return storage[index];
        }

        /// <summary>
        /// Sets the vector component with the specified linear index to the specified value.
        /// </summary>
        /// <param name="index">The linear index of the component.</param>
        /// <param name="value">The value to assign to the component.</param>
        /// <remarks>The index provides access to all matrix elements, and the elements are ordered
        /// in column-major order.</remarks>
        public override void SetValue(T value, int index)
        {
            // The array position is Offset + Stride * index, with no bounds check against Length.
            // An index past Length can therefore write into array elements outside this vector's
            // slice.
            storage.Values[storage.Offset + storage.Stride * index] = value;
        }


        /// <summary>
        /// Ensures that the components of the vector are stored in a newly allocated array
        /// and are not the same as another vector.
        /// </summary>
        public override void CloneData()
        {
            // Compacts the strided slice into a new contiguous array. After this, the offset is 0
            // and the stride is 1, and the old shared array is no longer referenced.
            T[] values = new T[Length];

            int componentIndex = storage.Offset;
            for (int i = 0; i < this.Length; i++)
            {
                values[i] = storage.Values[componentIndex];
                componentIndex += storage.Stride;
            }

            storage = new ArraySlice<T>(values);
        }


        /// <summary>
        /// Copies the vector content to another vector.
        /// </summary>
        /// <param name="vector">The vector to receive the copy.</param>
        /// <returns>The vector into which the content is copied.</returns>
        /// <param name="index">The location in the target vector at which the copy of the content will start.</param>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null reference.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than zero.</exception>
        /// <exception cref="DimensionMismatchException"><paramref name="index"/> plus the lenght of the vector is
        /// greater than the length of <paramref name="vector"/>.</exception>
        public override Vector<T> CopyTo(Vector<T> vector, int index)
        {
            if (object.ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");

            if (index < 0)
                throw new ArgumentOutOfRangeException("index");

            // Length is checked before any write, so a failing call leaves the target unchanged.
            if (index + this.Length > vector.Length)
                throw Vector<T>.WrongDimension("vector");

            DenseVector<T> target = vector as DenseVector<T>;

            if (!object.ReferenceEquals(target, null))
                return CopyToInternal(target, index);

            SparseVector<T> sparseTarget = vector as SparseVector<T>;

            if (!object.ReferenceEquals(sparseTarget, null))
            {
                // clear the vector first
                Vector<T> t = sparseTarget.SetToZero();

                // For a contiguous source, the loop runs over raw array positions. Subtracting
                // Offset from index once lets i + index map array position i straight to the
                // target position. For example, with Offset 3 and index 0, array position 3 writes
                // to target element 0.
                if (storage.Stride == 1)
                {
                    index -= storage.Offset;
                    T[] values = storage.Values;
                    int finalComponent = storage.Offset + Length;
                    for (int i = storage.Offset; i < finalComponent; i++)
                    {
                        T value = values[i];
                        if (!Operations<T>.IsZero(value))
                            sparseTarget.SetValueNotZero(value, i + index);
                    }
                }
                else // storage.Stride != 1
                {
                    for (int i = 0; i < Length; i++)
                    {
                        T value = storage[i];
                        if (!Operations<T>.IsZero(value))
                            sparseTarget.SetValueNotZero(value, i + index);
                    }
                }
                return vector;
            }
            return base.CopyTo(vector, index);
        }


        /// <summary>
        /// Copies this vector into another dense vector that may share the same backing array. It
        /// uses the fast strided copy only when the two slices cannot overlap. Otherwise it stages
        /// the values through a temporary array, so that no source element is overwritten before it
        /// has been read.
        /// </summary>
        private Vector<T> CopyToInternal(DenseVector<T> top, int index)
        {
            // If the two vectors don't overlap, use the LinearAlgebra.Copy method:

            bool copyStraight = true;
            // Overlap is only possible when both vectors view the same array. Two separate arrays
            // always take the straight copy.
            if (top.storage.Values == this.storage.Values)
            {
                if (top.storage.Stride == this.storage.Stride)
                {
                    if (this.storage.Stride == 1)
                    {
                        // With stride 1, the destination starts at top.Offset + index. A forward
                        // copy is only unsafe when the destination starts after the source start
                        // and no later than the source end. For example, a source at offset 2 with
                        // length 5 and a destination at offset 4 would read elements 4 to 6 after
                        // they had already been written.
                        if (this.storage.Offset < top.storage.Offset + index)
                        {
                            if (this.storage.Offset + this.Length >= top.storage.Offset + index)
                                copyStraight = false;
                        }
                    }
                    else // this.storage.Stride != 1
                    {
                        // With equal non-unit strides, the two slices can only hit the same
                        // elements when their offsets differ by a multiple of the stride. For
                        // example, with stride 3, offsets 1 and 7 share cells, but offsets 1 and 2
                        // never do.
                        if ((top.storage.Offset - this.storage.Offset) % this.storage.Stride == 0)
                        {
                            if (this.storage.Offset < top.storage.Offset + this.storage.Stride * index)
                            {
                                if (this.storage.Offset + this.storage.Stride * (this.Length - 1)
                                    >= top.storage.Offset + this.storage.Stride * index)
                                    copyStraight = false;
                            }
                        }
                        else // no overlap
                        {
                            // Offsets that are not congruent modulo the stride still take the
                            // buffered path here. The result is correct either way, just slower.
                            copyStraight = false;
                        }
                    }
                }
                else // stride's not the same
                {
                    // With different strides on the same array, overlap is hard to predict, so the
                    // buffered path is always used.
                    copyStraight = false;
                } // stride equal
            }

            if (copyStraight)
            {
                // From(index) shifts the destination slice by index elements of top, measured in
                // top's stride, not by array cells.
                CoreImplementations<T>.LinearAlgebra.Copy(this.Length, this.Storage, top.Storage.From(index));
            }
            else
            {
                // First create a temporary copy of this vector, so that the
                // two vectors do not overlap:
                T[] temp = new T[this.Length];
                // The temporary array has to be filled before any write to top. This is the step
                // that makes the copy correct when the slices overlap.
                this.CopyTo(temp);

                // Now we can copy:
                for (int i = 0; i < this.Length; i++)
                {
                    top.SetValue(temp[i], i + index);
                }
            } // copyStraight
            return top;
        }


        /// <summary>
        /// Copies the elements of the vector to an array, starting at a particular index.
        /// </summary>
        /// <param name="array">The array that is the destination of the elements copied from vector. The <b>Array</b> must
        /// have zero-based indexing.</param>
        /// <param name="index">A 32-bit integer that represents the index in <paramref name="array"/> at which copying 
        /// begins.</param>
        /// <exception cref="ArgumentNullException"><paramref name="array"/> is a null reference.</exception>
        /// <exception cref="DimensionMismatchException"><paramref name="index"/> plus the vector length
        /// exceeds the <paramref name="array"/> length.</exception>
        public override void CopyTo(T[] array, int index)
        {
            if (object.ReferenceEquals(array, null))
                throw new ArgumentNullException("array");
            // A negative index is not checked here. Only the upper bound is checked.
            if (index + this.Length > array.Length)
                throw Vector<T>.WrongDimension("array");

            if (storage.Stride == 1)
            {
                Array.Copy(storage.Values, storage.Offset, array, index, Length);
                return;
            }

            // For short strided vectors, a plain loop is used instead of the core copy routine.
            // The cutoff of 10 only changes which path runs, not the result.
            if (this.Length < 10)
            {
                for (int i = 0; i < this.Length; i++)
                {
                    array[index + i] = storage[i];
                }
            }
            else
            {
                CoreImplementations<T>.LinearAlgebra.Copy(this.Length, this.Storage, new ArraySlice<T>(array, index));
            }
        }

        /// <summary>
        /// Sets all components to the specified value.
        /// </summary>
        /// <param name="value">The value to assign to all components.</param>
        /// <returns>This vector with all entries set to the specified value.</returns>
        public sealed override Vector<T> SetValue(T value)
        {
            CoreImplementations<T>.VectorFunctions.SetValue(Length, value, storage);
            return this;
        }


        /// <summary>
        /// Sorts this the elements in this vector in a particular order.
        /// </summary>
        /// <param name="sortOrder">The sort order.</param>
        /// <returns>This vector with its components sorted in the particular order.</returns>
        public override Vector<T> SortInPlace(SortOrder sortOrder)
        {
            if (storage.Stride == 1)
            {
                // The heap sort always sorts in ascending order. Descending order is produced by
                // reversing the result afterward.
                ArraySortUtility.HeapSort(storage.Values, storage.Offset, Length);
            }
            else
            {
                ArraySortUtility.HeapSort(storage.Values, storage.Offset, Length, storage.Stride);
            }

            // Descending order comes from reversing the ascending result, so equal elements end up
            // in reverse of their ascending order.
            if (sortOrder == SortOrder.Descending)
                this.Reverse();
            return this;
        }


        /// <summary>
        /// Adds the product of a vector and a scalar factor to this vector.
        /// </summary>
        /// <param name="factor">The scalar factor by which the elements of <paramref name="vector"/>
        /// are multiplied before adding them to this vector.</param>
        /// <param name="vector">A vector to whose (scaled) elements are added to this vector.</param>
        /// <returns>This vector.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null reference.</exception>
        /// <exception cref="DimensionMismatchException"><paramref name="vector"/> and this instance have different lengths.</exception>
        public override Vector<T> AddScaledInPlace(T factor, Vector<T> vector)
        {
            if (object.ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");
            if (this.Length != vector.Length)
                DimensionMismatchUtilities.ThrowWrongDimension("vector");

            DenseVector<T> denseVector = vector as DenseVector<T>;
            if (!object.ReferenceEquals(denseVector, null))
            {
                CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                    this.Length,
                    factor,
                    denseVector.Storage,
                    Storage);

                return this;
            }

            AddScaledInPlaceInternal(factor, vector);
            return this;
        }

        /// <summary>
        /// Adds factor times vector using only the other vector's nonzero components, which works
        /// for sparse or other non-dense vectors. The fast path indexes the raw array directly, and
        /// it is only valid when the offset is 0 and the stride is 1, so that a component index
        /// equals an array position.
        /// </summary>
        private void AddScaledInPlaceInternal(T factor, Vector<T> vector)
        {
            if ((storage.Offset == 0) && (storage.Stride == 1))
            {
                T[] values = storage.Values;

                // With a zero factor, finite components add nothing. Only non-finite components
                // turn the target entry into NaN, which matches the result of 0 * infinity or 0 *
                // NaN.
                if (Operations<T>.IsZero(factor))
                {
                    // NonZeroComponents return value will be NaN or Zero
                    foreach (IndexValuePair<T> component in vector.NonzeroComponents)
                    {
                        T value = Operations<T>.IsFinite(component.Value) ? Operations<T>.Zero : Operations<T>.NaN;
                        if (!Operations<T>.IsZero(value))
                            values[component.Index] = Operations<T>.Add(values[component.Index], value);
                    }
                }
                else if (Operations<T>.IsOne(Operations<T>.Abs(factor)))
                {
                    if (Operations<T>.IsOne(factor))
                    {
                        foreach (IndexValuePair<T> component in vector.NonzeroComponents)
                        {
                            values[component.Index] = Operations<T>.Add(values[component.Index], component.Value);
                        }
                    }
                    else
                    {
                        foreach (IndexValuePair<T> component in vector.NonzeroComponents)
                        {
                            values[component.Index] = Operations<T>.Subtract(values[component.Index], component.Value);
                        }
                    }
                }
                else
                {
                    foreach (IndexValuePair<T> component in vector.NonzeroComponents)
                    {
                        values[component.Index] = Operations<T>.Add(
                            values[component.Index],
                            Operations<T>.Multiply(factor, component.Value));
                    }
                }
            }
            else
            {
                // This branch follows the same factor cases as above, but it goes through GetValue
                // and SetValue so that the offset and stride are honored.
                if (Operations<T>.IsZero(factor))
                {
                    foreach (IndexValuePair<T> component in vector.NonzeroComponents)
                    {
                        T value = Operations<T>.IsFinite(component.Value) ? Operations<T>.Zero : Operations<T>.NaN;
                        if (!Operations<T>.IsZero(value))
                            SetValue(Operations<T>.Add(GetValue(component.Index), value), component.Index);
                    }
                }
                else if (Operations<T>.IsOne(Operations<T>.Abs(factor)))
                {
                    if (Operations<T>.IsOne(factor))
                    {
                        foreach (IndexValuePair<T> component in vector.NonzeroComponents)
                        {
                            SetValue(Operations<T>.Add(GetValue(component.Index), component.Value), component.Index);
                        }
                    }
                    else
                    {
                        foreach (IndexValuePair<T> component in vector.NonzeroComponents)
                        {
                            SetValue(Operations<T>.Subtract(GetValue(component.Index), component.Value), component.Index);
                        }
                    }
                }
                else
                {
                    foreach (IndexValuePair<T> component in vector.NonzeroComponents)
                    {
                        SetValue(Operations<T>.Add(
                            GetValue(component.Index),
                            Operations<T>.Multiply(factor, component.Value)), component.Index);
                    }
                }
            }
        }



        /// <summary>
        /// Adds the product of a scalar factor and a vector to another vector.
        /// </summary>
        /// <param name="factor">The scalar factor by which the elements of this vector are multiplied before
        /// they are added to the elements of <paramref name="right"/>.</param>
        /// <param name="right">The right-hand term in the operation as a vector whose elements are added to
        /// the products of this vector's elements and <paramref name="factor"/>.</param>
        /// <param name="result">A vector into which the result of the operation is placed,
        /// or <c>null</c> to create a new vector.</param>
        /// <returns>A vector where the elements contain the result of the operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="right"/> is a null reference.</exception>
        /// <exception cref="DimensionMismatchException">The vectors have mismatching lengths.</exception>
        /// <remarks>
        /// If <paramref name="result"/> is <c>null</c>, the operation targets a new
        /// vector instance. Otherwise, <paramref name="result"/> is used.
        ///	</remarks>
        protected override Vector<T> AddScaledAsLeftCore(T factor, Vector<T> right, Vector<T> result)
        {
            // The optimized path needs dense storage for right. Any other type falls back to the
            // base implementation.
            DenseVector<T> typedRight = right as DenseVector<T>;
            if (object.ReferenceEquals(typedRight, null))
                return base.AddScaledAsLeftCore(factor, right, result);

            if (this.Length != right.Length)
                DimensionMismatchUtilities.ThrowWrongDimension("right");

            // Special case for zero factor:
            if (Operations<T>.IsZero(factor))
                return CopyToOrClone(result, CloningMethod.AllElementsWritable);

            DenseVector<T> target;

            if (object.ReferenceEquals(result, null))
            {
                // CopyTo with a null target returns a new vector holding this vector's values. The
                // scaled right vector is then added into that copy.
                target = CopyTo(result).AsDenseVector();
            }
            else
            {
                target = result as DenseVector<T>;
                if (object.ReferenceEquals(target, null))
                    return base.AddScaledAsLeftCore(factor, right, result);

                // Existing data in result are overwritten with this vector first, so result ends
                // up as this vector plus factor times right.
                target = CopyTo(target).AsDenseVector();
            }

            CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                Length,
                factor,
                typedRight.Storage,
                target.Storage);

            return target;
        }



        /// <summary>
        /// Modifies this vector by adding the product of the specified matrix
        /// and another vector, both multiplied by the specified respective scalar factor.
        /// </summary>
        /// <param name="factor">The factor to apply to the product of this instance and
        /// <paramref name="vector"/>.</param>
        /// <param name="matrix">The matrix</param>
        /// <param name="vector">The vector to add to the product of this vector and <paramref name="matrix"/>,
        /// after that product has been multiplied
        /// by the specified scalar factor.</param>
        /// <returns>This vector.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="vector"/> is a null reference.</exception>
        /// <exception cref="DimensionMismatchException"><paramref name="matrix"/> and this vector have incompatible
        /// dimensions, or <paramref name="vector"/> and the row dimension of <paramref name="matrix"/> are not equal.
        /// </exception>
        /// <remarks>
        /// <para>The operation is performed in-place. Any existing contents of this vector will be destroyed.</para>
        /// <para>For a vector <i>x</i>, a matrix <i>M</i> and a vector <i>v</i>, as well as scalar values <i>a</i>
        /// and <i>b</i>, the operation performed is: <i>x</i> := <i>a</i>*<i>x</i>*<i>M</i> + <i>b</i>*<i>v</i>.
        /// This method invokes the MultiplyAndAddAsLeftFactorCore method of the matrix and passes
        /// this vector, <paramref name="factor"/>, <paramref name="vector"/> and the unit scalar.</para>
        /// </remarks>
        public override Vector<T> AddScaledProductInPlace(T factor, LinearOperator<T> matrix, Vector<T> vector)
        {
            // Parameter checking:
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");
            if (object.ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");

            // The row count must match this vector, and the column count must match the vector
            // argument.
            if (matrix.RowCount != this.Length)
                throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Length);
            if (matrix.ColumnCount != vector.Length)
                throw new DimensionMismatchException(
                    DimensionType.Row, "matrix", DimensionType.Length, "vector");
            // ---------------------------

            DenseVector<T> typedVector = vector as DenseVector<T>;
            if (object.ReferenceEquals(typedVector, null))
            {
                return base.AddScaledProductInPlace(factor, matrix, vector);
            }

            // The product is accumulated straight into this vector: x := 1 * x + factor *
            // op(matrix, vector). Only a dense vector argument takes this path.
            matrix.MultiplyAndAddAsLeftFactorCore(
                Operations<T>.One, this, factor, TransposeOperation.None, vector, this);
            return this;
        }

        /// <summary>
        /// Multiplies this vector with a scalar value in place.
        /// </summary>
        /// <param name="factor">The scalar factor to multiply this vector with.</param>
        /// <returns>This instance.</returns>
        public override Vector<T> MultiplyInPlace(T factor)
        {
            // The core routine is skipped for an empty vector.
            if (this.Length > 0)
            {
                CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(Length, factor, this.Storage);
            }
            return this;
        }

        /// <summary>
        /// Multiplies the specified vector and the target vector by component, i.e.
        /// multiplies each component of this vector with the component with the same index in the specified vector.
        /// </summary>
        /// <param name="other">The vector to multiply by corresponding components in this vector.</param>
        /// <param name="result">The vector into which the result is stored. May be a reference to this instance.</param>
        /// <returns>The <paramref name="result"/> vector, after the result vector has been set to the element-wise product of this vector with 
        /// <paramref name="other"/>. If <paramref name="result"/> is <c>null</c>, a new vector is returned.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="other"/> is a null reference.</exception>
        /// <exception cref="DimensionMismatchException"><paramref name="other"/> has a different length than this instance.
        /// Or, <paramref name="result"/> is not a null reference and has a different length than this instance.</exception>
        protected override Vector<T> ElementwiseMultiplyCore(Vector<T> other, Vector<T> result)
        {
            DenseVector<T> denseOther = other as DenseVector<T>;

            // If other vector is not a dense vector, then fall back on the base method.
            if (object.ReferenceEquals(denseOther, null))
                return base.ElementwiseMultiplyCore(other, result);

            DenseVector<T> denseResult;

            if (object.ReferenceEquals(result, null))
            {
                denseResult = Vector<T>.Create(this.Length);
            }
            else
            {
                denseResult = result as DenseVector<T>;
                if (object.ReferenceEquals(denseResult, null))
                    return base.ElementwiseMultiplyCore(other, result);
            }

            // The result may be this vector or denseOther, because the product is element by
            // element with matching positions. The lengths of other and result are not checked
            // here.
            CoreImplementations<T>.VectorFunctions.Multiply(Length, this.Storage, denseOther.Storage, denseResult.Storage);
            return denseResult;
        }

        /// <summary>
        /// Divides each element of this vector by the corresponding element of the specified vector and 
        /// stores the results into the specified target vector.
        /// </summary>
        /// <param name="right">The right-hand vector for the element-wise divide operation.</param>
        /// <param name="result">A vector into which the result of the operation is placed,
        /// or <c>null</c> to create a new vector.</param>
        /// <returns>A vector where the elements contain the result of the operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="right"/> is a null reference.</exception>
        /// <exception cref="DimensionMismatchException">The vectors have mismatching lengths.</exception>
        /// <remarks>
        /// If <paramref name="result"/> is <c>null</c>, the operation targets a new
        ///	vector instance. Otherwise, <paramref name="result"/> is used.
        ///	</remarks>
        protected override Vector<T> ElementwiseDivideAsLeftCore(Vector<T> right, Vector<T> result)
        {
            DenseVector<T> denseRight = right as DenseVector<T>;

            // If the right vector is not a dense vector, then fall back on the base method.
            if (object.ReferenceEquals(denseRight, null))
                return base.ElementwiseDivideAsLeftCore(right, result);

            DenseVector<T> denseResult;

            if (object.ReferenceEquals(result, null))
            {
                denseResult = Vector<T>.Create(this.Length);
            }
            else
            {
                denseResult = result as DenseVector<T>;
                if (object.ReferenceEquals(denseResult, null))
                    return base.ElementwiseDivideAsLeftCore(right, result);
            }

            ((IArrayFunctions<T, int, ArraySlice<T>>)CoreImplementations<T>.VectorFunctions).Divide(
                Length, this.Storage, denseRight.Storage, denseResult.Storage);
            return denseResult;
        }

        /// <summary>
        /// Divides each element of the specified vector by the corresponding element of this vector 
        /// and stores the results into the specified target vector.
        /// </summary>
        /// <param name="left">The left-hand vector for the element-wise divide operation.</param>
        /// <param name="result">A vector into which the result of the operation is placed,
        /// or <c>null</c> to create a new vector.</param>
        /// <returns>A vector where the elements contain the result of the operation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="left"/> is a null reference.</exception>
        /// <exception cref="DimensionMismatchException">The vectors have mismatching lengths.</exception>
        /// <remarks>
        /// If <paramref name="result"/> is <c>null</c>, the operation targets a new
        /// vector instance. Otherwise, <paramref name="result"/> is used.
        /// </remarks>
        protected override Vector<T> ElementwiseDivideAsRightCore(Vector<T> left, Vector<T> result)
        {
            DenseVector<T> denseLeft = left as DenseVector<T>;

            // If left is not a dense vector, fall back on the base method:
            if (object.ReferenceEquals(denseLeft, null))
                return base.ElementwiseDivideAsRightCore(left, result);

            DenseVector<T> denseResult;

            // Convert result vector to dense vector if possible:
            if (object.ReferenceEquals(result, null))
            {
                denseResult = Vector<T>.Create(this.Length);
            }
            else
            {
                denseResult = result as DenseVector<T>;
                if (object.ReferenceEquals(denseResult, null))
                    return base.ElementwiseDivideAsRightCore(left, result);
            }

            // Invoke in-place divide:
            ((IArrayFunctions<T, int, ArraySlice<T>>)CoreImplementations<T>.VectorFunctions).Divide(
                Length, denseLeft.Storage, this.Storage, denseResult.Storage);
            return denseResult;
        }



        /// <summary>
        /// Returns the dot product of two vectors where the first vector is conjugated.
        /// </summary>
        /// <param name="vector">The vector,conjugated</param>
        /// <returns>The product of this transpose and <paramref name="vector"/> as a scalar value.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector" /> is a null reference.</exception>
        /// <exception cref="DimensionMismatchException"><paramref name="vector"/> has a different length than this vector.</exception>
        public override T ConjugateDotProduct(Vector<T> vector)
        {
            if (object.ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");
            if (this.Length != vector.Length)
                DimensionMismatchUtilities.ThrowWrongDimension("vector");

            DenseVector<T> denseVector = vector as DenseVector<T>;

            if (!object.ReferenceEquals(denseVector, null))
            {
                // Invoke the (possibly optimized) core implementation:
                return CoreImplementations<T>.LinearAlgebra.ConjugateDotProduct(
                    this.Length, this.Storage, denseVector.Storage);
            }
            else
            {
                return base.ConjugateDotProduct(vector);
            }
        }


        /// <summary>
        /// Returns the dot product of two vectors.
        /// </summary>
        /// <param name="vector">The vector to dot multiply with this vector.</param>
        /// <returns>The dot product of the vectors.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector" /> is a null reference.</exception>
        /// <exception cref="DimensionMismatchException"><paramref name="vector"/> has a different length 
        /// than this vector.</exception>
        public override T DotProduct(Vector<T> vector)
        {
            // Parameter checking:
            if (object.ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");
            if (this.Length != vector.Length)
                DimensionMismatchUtilities.ThrowWrongDimension("vector");

            DenseVector<T> denseVector = vector as DenseVector<T>;

            if (!object.ReferenceEquals(denseVector, null))
            {
                // Invoke the (possibly optimized) core implementation:
                return CoreImplementations<T>.LinearAlgebra.DotProduct(
                    this.Length, this.Storage, denseVector.Storage);
            }
            else
            {
                return base.DotProduct(vector);
            }
        }



        /// <summary>
        /// Subtracts the right operand from a constant.
        /// </summary>
        /// <param name="value">The constant acting as the left operand in a subtraction operation.</param>
        /// <param name="result">A vector into which the result of the operation is placed,
        /// or <c>null</c> to create a new vector.</param>
        /// <returns>The differences between the elements of this vector and the constant.</returns>
        protected override Vector<T> SubtractAsLeftCore(T value, Vector<T> result)
        {
            // This passes -value to AddCore, so each result element is x_i - value.
            return AddCore(Operations<T>.Negate(value), result);
        }


        /// <summary>
        /// Subtracts a constant from each element of a vector.
        /// </summary>
        /// <param name="left">The constant acting as the right operand in a subtraction operation.</param>
        /// <param name="result">A vector into which the result of the operation is placed,
        /// or <c>null</c> to create a new vector.</param>
        /// <returns>The differences between each element of the vectors and the constant.</returns>
        protected override Vector<T> SubtractAsRightCore(T left, Vector<T> result)
        {
            // Convert result to dense vector:
            DenseVector<T> denseResult = result as DenseVector<T>;

            // If result vector is null, create a new vector.
            // If result is not a null vector, but is a dense vector and has the proper 
            // length, continue.
            // If result is not a dense vector, apply the base vector, and let the
            // base vector take care of all other types that are not dense.
            if (object.ReferenceEquals(denseResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.SubtractAsRightCore(left, result);

                denseResult = Vector<T>.Create(this.Length);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }

            // Perform the conversion:
            CoreImplementations<T>.VectorFunctions.SubtractFrom(this.Length, left, this.storage, denseResult.Storage);
            return denseResult;
        }

        /// <summary>
        /// Computes the norm of the vector.
        /// </summary>
        /// <param name="order">The order of the norm to compute.</param>
        /// <returns>The norm of specified order.</returns>
        protected override T NormInternal(int order)
        {
            switch (order)
            {
                case 1:
                    return CoreImplementations<T>.LinearAlgebra.OneNorm(this.Length, this.Storage);

                case 2:
                    return CoreImplementations<T>.LinearAlgebra.TwoNorm(this.Length, this.Storage);
            }

            // General p-norm: (sum of |x_i|^p)^(1/p). For example, order 3 on (1, 2) gives (1 +
            // 8)^(1/3), which is about 2.08. Orders 1 and 2 go to the specialized core routines
            // above.
            T n = Operations<T>.Zero;
            int componentIndex = storage.Offset;
            for (int i = 0; i < Length; i++)
            {
                n = Operations<T>.Add(n,
                    Operations<T>.Pow(Operations<T>.Abs(storage.Values[componentIndex]), order));
                componentIndex += storage.Stride;
            }
            // An order of 0 would take the reciprocal of zero, because this path does not check
            // the order.
            return Operations<T>.Pow(n,
                Operations<T>.Reciprocal(Operations<T>.FromInt32(order)));
        }

        /// <summary>
        /// Computes the norm of the vector.
        /// </summary>
        /// <param name="order">The order of the norm to compute.</param>
        /// <returns>The norm of specified order.</returns>
        protected override T NormInternal(T order)
        {
            T n = Operations<T>.Zero;
            int componentIndex = storage.Offset;
            for (int i = 0; i < Length; i++)
            {
                n = Operations<T>.Add(n,
                    Operations<T>.Pow(Operations<T>.Abs(storage.Values[componentIndex]), order));
                componentIndex += storage.Stride;
            }
            return Operations<T>.Pow(n, Operations<T>.Reciprocal(order));
        }

        /// <summary>
        /// Returns the sum of the vector elements.
        /// </summary>
        /// <remarks>
        /// This method computes the sum of the values of the individual vector elements.
        /// </remarks>
        public override T Sum()
        {
            // The core Sum is used only when missing values are not tracked. Otherwise each
            // element is tested, and missing entries are skipped rather than being added into the
            // sum.
            if (!this.Attributes.CheckForMissingValues)
                return CoreImplementations<T>.VectorFunctions.Sum(Length, this.storage);

            // The check for missing values is turned on - the dense vector
            // may contain missing values.
            T sum = Operations<T>.Zero;
            for (int i = 0; i < Length; i++)
            {
                if (!IsMissing(i))
                    sum = Operations<T>.Add(sum, this.GetValue(i));
            }
            return sum;
        }


        /// <summary>
        /// Returns a subvector formed from elements of this vector.
        /// </summary>
        /// <param name="startIndex">The index of the first element.</param>
        /// <param name="endIndex">The index of the last element.</param>
        /// <param name="stride">The index stride.</param>
        /// <param name="intent">One of the values of enum <see cref="Intent"/>, indicating how the
        /// subvector will be used.</param>
        /// <returns>A subvector.</returns>
        public override Vector<T> GetSubvector(int startIndex, int endIndex, int stride, Intent intent)
        {
            // The start index may equal Length, but the end index must be less than Length. The
            // range is inclusive, so the count is endIndex - startIndex + 1.
            if (startIndex < 0 || startIndex > this.Length)
                throw new ArgumentOutOfRangeException("startIndex");

            if (endIndex >= this.Length || endIndex < 0)
                throw new ArgumentOutOfRangeException("endIndex");

            DenseVector<T> typedResult;

            if (stride == 1)
            {
                // The subvector shares this vector's array. Its offset is moved by startIndex
                // elements in the parent's stride, so writes through it change this vector unless
                // the intent is Copy.
                typedResult = Vector<T>.Create(1 + (endIndex - startIndex),
                    storage.Values, storage.Offset + startIndex * storage.Stride, storage.Stride);
            }
            else
            {
                // For stride s, the count is 1 + (end - start) / s using integer division. For
                // example, start 0, end 7 and s 3 give elements 0, 3 and 6, a count of 3. The
                // stride in the array is the parent stride times s.
                typedResult = Vector<T>.Create(1 + (endIndex - startIndex) / stride,
                    this.storage.Values, this.storage.Offset + startIndex * storage.Stride,
                    this.storage.Stride * stride);
            }

            switch (intent)
            {
                case Intent.Copy:
                    // Copy intent detaches the subvector from the shared array before the shared
                    // index handling below.
                    typedResult.CloneData();
                    goto case Intent.ReadOnly;

                default:
                    throw new ArgumentOutOfRangeException("intent");

                case Intent.ReadOnly:
                case Intent.Writable:
                    // If there's an index set up, then create the index also for the new vector:
                    if (!(this.Index == null))
                        typedResult.Index = this.Index.GetSlice(startIndex, endIndex, stride);
                    return typedResult;
            }
        }

        /// <summary>
        /// Returns a vector where each element is the natural exponential function
        /// of the corresponding element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing vector where each element is the natural exponential function
        /// of the corresponding element of this instance.
        /// </returns>
        protected override Vector<T> ExpCore(Vector<T> result)
        {
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.ExpCore(result);

                // A new result is allocated with this vector's shape but its values are not
                // copied. The function output overwrites every element.
                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }

            CoreImplementations<T>.VectorFunctions.Exp(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the natural logarithm
        /// of the corresponding element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing the natural logarithms of the corresponding 
        /// elements of this instance.
        /// </returns>
        protected override Vector<T> LogCore(Vector<T> result)
        {
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.LogCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }

            CoreImplementations<T>.VectorFunctions.Log(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the the square root of the corresponding 
        /// element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing square roots of the corresponding 
        /// elements of this instance.
        /// </returns>
        protected override Vector<T> SqrtCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.SqrtCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }

            CoreImplementations<T>.VectorFunctions.Sqrt(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }


        /// <summary>
        /// Returns a vector where each element is the absolute value of the corresponding 
        /// element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing absolute values of the corresponding 
        /// elements of this instance.
        /// </returns>
        protected override Vector<T> AbsCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.AbsCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }
            CoreImplementations<T>.VectorFunctions.Abs(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the ceiling of the corresponding element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing the ceilings of the corresponding elements of this instance.
        /// </returns>
        protected override Vector<T> CeilingCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.CeilingCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }

            CoreImplementations<T>.VectorFunctions.Ceiling(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the floor of the corresponding element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing the floors of the corresponding elements of this instance.
        /// </returns>
        protected override Vector<T> FloorCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.FloorCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }
            CoreImplementations<T>.VectorFunctions.Floor(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the sine of the corresponding element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing the sines of the corresponding elements of this instance.
        /// </returns>
        protected override Vector<T> SinCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.SinCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }

            CoreImplementations<T>.VectorFunctions.Sin(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the cosine of the corresponding element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing the cosines of the corresponding elements of this instance.
        /// </returns>
        protected override Vector<T> CosCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.CosCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }
            CoreImplementations<T>.VectorFunctions.Cos(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the tangent of the corresponding element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing the tangents of the corresponding elements of this instance.
        /// </returns>
        protected override Vector<T> TanCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.TanCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }

            CoreImplementations<T>.VectorFunctions.Tan(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the arcsine of the corresponding element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing the arcsines of the corresponding elements of this instance.
        /// </returns>
        protected override Vector<T> AsinCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                // Inverse sine is only real on [-1, 1]. What an element outside that range
                // produces is left to the core Asin routine.
                if (!object.ReferenceEquals(result, null))
                    return base.AsinCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }

            CoreImplementations<T>.VectorFunctions.Asin(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the principal arccosine of the corresponding element 
        /// of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing the principal arccosines of the corresponding elements of this instance.
        /// </returns>
        protected override Vector<T> AcosCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.AcosCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }
            CoreImplementations<T>.VectorFunctions.Acos(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the principal arctangent of the corresponding element of 
        /// this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing the principal arctangents of the 
        /// corresponding elements of this instance.
        /// </returns>
        protected override Vector<T> AtanCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.AtanCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }

            CoreImplementations<T>.VectorFunctions.Atan(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the hyperbolic sine of the corresponding element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing the hyperbolic sines of the corresponding elements of this instance.
        /// </returns>
        protected override Vector<T> SinhCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.SinhCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }
            CoreImplementations<T>.VectorFunctions.Sinh(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the hyperbolic cosine of the corresponding element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing the hyperbolic cosines of the corresponding elements of this instance.
        /// </returns>
        protected override Vector<T> CoshCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.CoshCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }
            CoreImplementations<T>.VectorFunctions.Cosh(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the hyperbolic tangent of the corresponding element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing the hyperbolic tangents of the 
        /// corresponding elements of this instance.
        /// </returns>
        protected override Vector<T> TanhCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.TanhCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }

            CoreImplementations<T>.VectorFunctions.Tanh(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the inverse of the hyperbolic sine of 
        /// the corresponding element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing the inverses of the hyperbolic sines of 
        /// the corresponding elements of this instance.
        /// </returns>
        protected override Vector<T> AsinhCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.AsinhCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }
            CoreImplementations<T>.VectorFunctions.Asinh(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the inverse of the hyperbolic cosine of 
        /// the corresponding element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing the inverses of the hyperbolic cosines 
        /// of the corresponding elements of this instance.
        /// </returns>
        protected override Vector<T> AcoshCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.AcoshCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }

            CoreImplementations<T>.VectorFunctions.Acosh(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Returns a vector where each element is the inverse of the hyperbolic tangent of 
        /// the corresponding element of this instance.
        /// </summary>
        /// <param name="result">The vector to fill with the results.</param>
        /// <returns>
        /// The <paramref name="result"/> vector or, if that vector is a null reference,
        /// a newly allocated vector containing the inverses of the hyperbolic tangents 
        /// of the corresponding elements of this instance.
        /// </returns>
        protected override Vector<T> AtanhCore(Vector<T> result)
        {
            // Convert result vector to dense vector:
            DenseVector<T> typedResult = result as DenseVector<T>;

            if (object.ReferenceEquals(typedResult, null))
            {
                if (!object.ReferenceEquals(result, null))
                    return base.AtanhCore(result);

                typedResult = (DenseVector<T>)this.Clone(CloningMethod.ShapeOnly);
            }
            else if (this.Length != result.Length)
            {
                DimensionMismatchUtilities.ThrowWrongDimension("result");
            }

            CoreImplementations<T>.VectorFunctions.Atanh(this.Length, this.storage, typedResult.Storage);

            return typedResult;
        }

        /// <summary>
        /// Modifies the vector by applying the specified function to each element.
        /// </summary>
        /// <param name="function">A function to invoke for each element.</param>
        /// <returns>This vector with each element replaced with the result of applying the specified function to it.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="function"/> is a null reference.</exception>
        public override Vector<T> MapInPlace(Func<T, T> function)
        {
            if (object.ReferenceEquals(function, null))
                throw new ArgumentNullException("function");

            T[] values = storage.Values;
            int stride = storage.Stride;
            // The loop runs over array positions in steps of stride. The end position, Offset +
            // Stride * Length, is exclusive.
            int finalIndex = storage.Offset + storage.Stride * this.Length;
            for (int i = storage.Offset; i < finalIndex; i += stride)
            {
                values[i] = function(values[i]);
            }
            return this;
        }

        /// <summary>
        /// Computes the index of the maximum element in the vector.
        /// </summary>
        /// <returns>A 32-bit integer with the index of the maximum element in the vector.</returns>
        public override int MaxIndex()
        {
            // An empty vector returns -1 instead of throwing.
            if (Length == 0)
                return -1;

            int maxIndex = 0;
            // A new maximum is taken whenever value is not <= max, so ties keep the first index. A
            // NaN compares false, so a NaN element replaces the current maximum.
            Func<T, T, bool> isGreaterThan = Operations<T>.LessThanOrEqual;
            T max = storage[0];

            for (int i = 1; i < Length; i++)
            {
                T value = storage[i];

                if (!isGreaterThan(value, max))
                {
                    max = value;
                    maxIndex = i;
                }
            }
            return maxIndex;
        }

        /// <summary>
        /// Swaps the components in two function.
        /// </summary>
        /// <param name="left">The left vector.</param>
        /// <param name="right">The right vector.</param>
        /// <remarks>
        /// If the vectors have different lengths, a <see cref="DimensionMismatchException"/> will be thrown.
        /// </remarks>
        /// <exception cref="ArgumentNullException"><paramref name="left"/> is a null reference.
        /// Or: <paramref name="right"/> is a null reference.</exception>
        /// <exception cref="DimensionMismatchException">The two vectors have incompatible dimensions.</exception>
        public static void Swap(DenseVector<T> left, DenseVector<T> right)
        {
            if (object.ReferenceEquals(left, null))
                throw new ArgumentNullException("left");
            if (object.ReferenceEquals(right, null))
                throw new ArgumentNullException("right");
            if (right.Length != left.Length)
                throw new DimensionMismatchException();

            CoreImplementations<T>.LinearAlgebra.Swap(left.Length, left.Storage, right.Storage);
        }


        /// <summary>
        /// Executes the specified permutation on this vector.
        /// </summary>
        /// <param name="permutation">The permutation to execute. May be <see langword="null"/>.</param>
        /// <param name="inverse">If <see langword="true"/>, execute the inverse of <paramref name="permutation"/>
        /// rather than <paramref name="permutation"/>.</param>
        /// <remarks>
        /// <para>The permutation is executed in-place.</para>
        /// <para>If <paramref name="permutation"/> is a null reference, the method returns immediately.</para>
        /// </remarks>
        /// <exception cref="DimensionMismatchException">The permutation has a different length than this vector.</exception>
        public override void Permute(Permutation permutation, bool inverse)
        {
            // Applying the permutation straight to the array is only valid when the vector covers
            // it from index 0 with stride 1. Even then the permutation acts on the array itself,
            // which may be longer than the vector.
            if ((storage.Offset == 0) && (storage.Stride == 1) && (permutation != null))
            {
                if (inverse)
                    permutation.ApplyInverse(storage.Values);
                else
                    permutation.Apply(storage.Values);
            }
            else
            {
                base.Permute(permutation, inverse);
            }
        }

        #region Object overrides
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <returns><b>true</b> if the specified <see cref="object"/> is equal to the current <see cref="object"/>; otherwise, <b>false</b>.</returns>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, null))
                return false;

            DenseVector<T> typedVector = obj as DenseVector<T>;

            if (object.ReferenceEquals(typedVector, null))
                return base.Equals(obj);

            // This reference check runs after the type check, but it still avoids comparing a
            // vector element by element with itself.
            if (object.ReferenceEquals(this, obj))
                return true;

            if (this.Length != typedVector.Length)
                return false;

            // Iterate over the elements of both vectors and compare them:
            int targetIndex = storage.Offset;
            int sourceIndex = typedVector.storage.Offset;
            for (int i = 0; i < this.Length; i++)
            {
                // Both vectors are walked using their own offset and stride, so vectors with
                // different layouts but the same values are equal.
                if (!Operations<T>.EqualTo(storage.Values[targetIndex], typedVector.storage.Values[sourceIndex]))
                    return false;
                targetIndex += storage.Stride;
                sourceIndex += typedVector.storage.Stride;
            }
            return true;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // The hash comes from the base class and is not based on this class's element
            // comparison. Equal dense vectors therefore only share a hash if the base class
            // arranges it.
            return base.GetHashCode();
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Creates a copy of this object. The method allows
        /// specifying whether the data values are also to be copied.
        /// </summary>
        /// <param name="method">One of the values of the <see cref="CloningMethod"/> enumeration
        /// indicating what to copy.</param>
        /// <returns>A Vector containing a copy of this instance.</returns>
        public override Vector<T> Clone(CloningMethod method)
        {
            DenseVector<T> clone = Vector<T>.Create(this.Length);
            if (this.Length > 0)
            {
                // ShapeOnly leaves the clone's elements at their default values.
                if (method != CloningMethod.ShapeOnly)
                    CoreImplementations<T>.LinearAlgebra.Copy(Length, this.Storage, clone.Storage);
            }
            // The clone shares the index object rather than copying it.
            clone.index = this.index;
            clone.Attributes = this.Attributes.GetAttributes(Intent.Copy);
            return clone;
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Returns an enumerator that iterates through the vector components.
        /// </summary>
        /// <returns>A <see cref="IEnumerator{T}"/> that can be used to iterate through the components.</returns>
        public override IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < this.Length; i++)
            {
                yield return GetValue(i);
            }

            yield break;
        }
        #endregion

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public ArraySlice<T> Storage
        {
            get
            {
                return this.storage;
            }
            // Replacing the slice changes this vector's elements without checking them against
            // Length.
            set
            {
                this.storage = value;
            }
        }

        /// <summary>
        /// Gets serialization data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialization data
        /// about the class being serialized.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that indicates the source
        /// and destination of the serialization stream.</param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (object.ReferenceEquals(info, null))
                throw new ArgumentNullException("info");

            base.GetObjectData(info, context);
            // ToArray writes a compacted copy, so the serialized form never contains the strided
            // or shared layout.
            T[] array = this.ToArray();
            info.AddValue("values", array, array.GetType());
        }


        /// <summary>
        /// Adds the specified value to each vector element in place.
        /// </summary>
        /// <param name="value">The value to add.</param>
        /// <returns>A reference to this vector.</returns>
        public override Vector<T> AddInPlace(T value)
        {
            // Adding zero is skipped, so the elements are not touched at all. A NaN value still
            // goes through the loop.
            if (Operations<T>.IsZero(value))
                return this;

            T[] values = this.storage.Values;
            int offset = this.storage.Offset;
            int stride = this.storage.Stride;

            if (stride == 1)
            {
                int maxIndex = offset + this.Length;
                for (int i = offset; i < maxIndex; i++)
                {
                    values[i] = Operations<T>.Add(values[i], value);
                }
            }
            else
            {
                // For a strided layout, the end position is exclusive: Offset + Length * stride.
                int maxIndex = offset + this.Length * stride;
                for (int i = offset; i < maxIndex; i += stride)
                {
                    values[i] = Operations<T>.Add(values[i], value);
                }
            }
            return this;
        }


        /// <summary>
        /// Sets each element in the result vector to sum of the corresponding elements of 
        /// this vector and the specified value.
        /// </summary>
        /// <param name="value">The constant to add to each element.</param>
        /// <param name="result">The vector into which the result of the operation is placed.</param>
        /// <returns>A vector where the elements contain the result of the operation.</returns>
        protected override Vector<T> AddCore(T value, Vector<T> result)
        {
            DenseVector<T> typedResult;

            if (object.ReferenceEquals(result, null))
            {
                typedResult = Vector<T>.Create(this.Length);
            }
            else
            {
                typedResult = result as DenseVector<T>;
                if (object.ReferenceEquals(typedResult, null))
                    return base.AddCore(value, result);
            }
            CoreImplementations<T>.VectorFunctions.Add(this.Length, this.Storage, value, typedResult.Storage);
            return typedResult;
        }
        #region Operators

        /// <summary>
        /// Multiplies a vector with a matrix.
        /// </summary>
        /// <param name="vector">A <see cref="DenseVector{T}"/> object.</param>
        /// <param name="matrix">A <see cref="DenseMatrix{T}"/> object.</param> 
        /// <returns>
        /// A vector representing the result of the multiplication.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is a null reference.
        /// Or: <paramref name="matrix"/> is a null reference.</exception>
        /// <exception cref="System.ArgumentException">The number of columns in this instance is not equal to
        /// the size of the specified vector.</exception>
        public static DenseVector<T> operator * (DenseVector<T> vector, DenseMatrix<T> matrix)
        {
            if (object.ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");

            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // vector * matrix is computed as the transposed matrix times the vector, so the result
            // length is the matrix column count. The vector length is not checked here.
            DenseVector<T> result = Vector<T>.Create(matrix.ColumnCount);

            LinearOperator<T>.MultiplyInto(
                matrix, TransposeOperation.Transpose, vector, result);

            return result;

        }

        /// <summary>
        /// Returns the product of the specified matrix and the specified vector.
        /// </summary>
        /// <param name="matrix">The left multiplicand of the multiplication.</param>
        /// <param name="vector">The right multiplicand of the multiplication.</param>
        /// <returns>
        /// The result of right-multiplying the specified vector with the specified matrix.
        /// </returns>
        public static DenseVector<T> operator *(DenseMatrix<T> matrix, DenseVector<T> vector)
        {
            return Multiply(matrix, vector);
        }

        /// <summary>
        /// Computes the product of the specified matrix and the specified vector..
        /// </summary>
        /// <param name="matrix">The left multiplicand of the multiplication.</param>
        /// <param name="vector">The right multiplicand of the multiplication.</param>
        /// <returns>
        /// The result of right-multiplying <paramref name="vector"/> to <paramref name="matrix"/>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="matrix"/> is a null reference.
        /// Or: <paramref name="vector"/> is a null reference.</exception>
        /// <exception cref="System.ArgumentException">The column count of <paramref name="matrix"/> is not
        /// equal to the length of <paramref name="vector"/>.</exception>
        public static DenseVector<T> Multiply(DenseMatrix<T> matrix, DenseVector<T> vector)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            if (object.ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");

            if (matrix.ColumnCount != vector.Length)
                throw new DimensionMismatchException(
                    DimensionType.Column, "matrix", DimensionType.Length, "vector");

            // The matrix is converted into a one-dimension matrix of one column, 
            // so that matrix multiplication can be used to perform the multiplication.

            T[] resultValues = new T[matrix.RowCount];

            // Determine the matrix parameters:
            int columnCount;
            int rowCount;
            TransposeOperation transposeMatrix;
            // For a row-major matrix, the storage is treated as the transpose of a column-major
            // array, so the core routine is asked to transpose it back. For column-major storage,
            // the dimensions are passed as they are.
            if (matrix.ElementOrder == MatrixElementOrder.RowMajor)
            {
                columnCount = matrix.ColumnCount;
                rowCount = matrix.RowCount;
                transposeMatrix = TransposeOperation.Transpose;
            }
            else
            {
                columnCount = matrix.RowCount;
                rowCount = matrix.ColumnCount;
                transposeMatrix = TransposeOperation.None;
            }

            // Call LinAlg.MultiplyAndAdd:
            CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                transposeMatrix, columnCount, rowCount, Operations<T>.One,
                matrix.Storage, vector.Storage, Operations<T>.Zero, resultValues);

            // Return the result:
            return Vector<T>.Create(resultValues, true);
        }

        #endregion
    }
}
