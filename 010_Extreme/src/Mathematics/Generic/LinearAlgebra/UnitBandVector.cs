using System;
using System.Runtime.Serialization;
using System.Security;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic.LinearAlgebra
{
    /// <summary>
    /// Represents a vector with one nonzero off-diagonal (super- or sub-band) with unit content,
    /// and possibly also a unit entry in a row or column off all non-zero entries.
    /// </summary>
    /// <typeparam name="T">The type of elements of the vector.</typeparam>
    /// <remarks>
    /// <para>This type refers to vectors with a single non-zero band and a single unit entry:</para>
    /// <code lang="text">
    /// a,   0,   0,   0,    0,
    /// 0,   b,   0,   0,    0,
    /// 0,   0,   c,   0,    0,
    /// 0,   0,   0, X_3,    0,
    /// 0,   0,   0,    0, Y_3,
    /// </code>
    /// <para>Here the elements A_3 and B_3 are the
    /// unit elements and X_3 and Y_3 are the band elements.</para>
    /// <para>Band vectors are serializable.</para>
    /// </remarks>
    [Serializable]
    internal sealed class UnitBandVector<T> : Vector<T>, System.Collections.IEnumerable, ICloneable, ISerializable
    {
        ArraySlice<T> storage;
        internal int startIndex, endIndex;
        internal JCB unit;

        #region Constructors

        internal UnitBandVector(
            int length, int startIndex, int endIndex, JCB unitPosition, T[] values, int offset, int stride, bool makeCopy)
            : base(length)
        {
            storage = new ArraySlice<T>(values, offset, stride);
            this.startIndex = startIndex;
            this.endIndex = endIndex + 1;
            unit = unitPosition;
            switch (unitPosition)
            {
                case JCB.V:
                    this.startIndex++;
                    break;
                case JCB.Z:
                    this.endIndex--;
                    break;
            }
            int bandLength = this.endIndex - this.startIndex;

            if ((stride > 0) && (offset + stride * (bandLength - 1) >= values.Length))
                throw new ArgumentOutOfRangeException("length");
            if ((stride < 0) && (offset + stride * (bandLength - 1) < 0))
                throw new ArgumentOutOfRangeException("length");

            if (makeCopy)
                CloneData();
        }

#if !SILVERLIGHT && !CORECLR
        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        private UnitBandVector(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            startIndex = info.GetInt32("startIndex");
            endIndex = info.GetInt32("endIndex");
            unit = (JCB)info.GetInt32("unitPosition");
            T[] values = (T[])info.GetValue("values", typeof(T[]));
            storage = new ArraySlice<T>(values);
        }
#endif

        /// <summary>
        /// Initializes a new instance of the UnitBandVector class.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <param name="startIndex">The (0-based) index of the first stored element
        /// in the vector.</param>
        /// <param name="endIndex">The (0-based) index of the last stored element
        /// in the vector.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="length"/> is negative.
        /// <para>- or -</para>
        /// <para><paramref name="startIndex"/> is negative.</para>
        /// <para>- or -</para>
        /// <para><paramref name="endIndex"/> is negative.</para>
        /// </exception>
        public UnitBandVector(int length, int startIndex, int endIndex)
            : base(length)
        {
            if (length < 0)
                throw new ArgumentOutOfRangeException("length");
            if (startIndex < 0 || startIndex >= length)
                throw new ArgumentOutOfRangeException("startIndex");
            if (endIndex < 0 || endIndex >= length)
                throw new ArgumentOutOfRangeException("endIndex");

            this.startIndex = startIndex;
            this.endIndex = 1 + endIndex;

            storage = new ArraySlice<T>(this.endIndex - startIndex);
        }

        /// <summary>
        /// Initializes a new instance of the UnitBandVector class, using
        /// the given array of elements.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <param name="startIndex">The (0-based) index of the first stored element
        /// in the vector.</param>
        /// <param name="endIndex">The (0-based) index of the last stored element
        /// in the vector.</param>
        /// <param name="array">The array of elements to be used as the internal
        /// storage for the vector.</param>

        public UnitBandVector(int length, int startIndex, int endIndex, T[] array)
            : this(length, startIndex, endIndex, JCB.O, array, 0, 1, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the UnitBandVector class, using
        /// the given array of elements.
        /// </summary>
        /// <param name="length">The length of the vector.</param>
        /// <param name="startIndex">The (0-based) index of the first stored element
        /// in the vector.</param>
        /// <param name="endIndex">The (0-based) index of the last stored element
        /// in the vector.</param>
        /// <param name="array">The array of elements to be used as the internal
        /// storage for the vector.</param>
        /// <param name="makeCopy">If <b>true</b>, the matrix will be initialized
        /// with a copy of the array (which will not be modified). If <b>false</b>,
        /// the vector will be unsafely initialized with the given array.</param>
        public UnitBandVector(int length, int startIndex, int endIndex, T[] array, bool makeCopy)
            : this(length, startIndex, endIndex, JCB.O, array, 0, 1, makeCopy)
        {
        }

        #endregion // Constructors

        #region Methods

        /// <override/>
        public override T Sum()
        {
            T result = Operations<T>.Zero;

            if ((unit == JCB.V) || (unit == JCB.Z))
                result = Operations<T>.One;

            int index = storage.Offset;
            for (int i = startIndex; i < endIndex; i++)
            {
                result = Operations<T>.Add(result, storage.Values[index]);
                index += storage.Stride;
            }

            return result;
        }

        /// <override/>
        public override T[] ToArray()
        {

            T[] result = new T[Length];

            if (storage.Stride == 1)
            {
                Array.Copy(storage.Values, storage.Offset, result, startIndex, endIndex - startIndex);
            }
            else
            {
                int storageIndex = storage.Offset;
                for (int i = startIndex; i < endIndex; i++)
                {
                    result[i] = storage.Values[storageIndex];
                    storageIndex += storage.Stride;
                }
            }

            if (unit == JCB.V)
                result[startIndex - 1] = Operations<T>.One;
            else if (unit == JCB.Z && endIndex < Length)
                result[endIndex] = Operations<T>.One;

            return result;
        }

        /// <override/>
        public override bool IsElementWritable(int index)
        {
            return (index >= startIndex && index < endIndex);
        }

        /// <summary>
        /// Gets the smallest zero-based index of a stored element in the vector.
        /// </summary>
        public int StartIndex
        {
            get { return startIndex; }
        }

        /// <summary>
        /// Gets the largest zero-based index of a stored element in the vector.
        /// </summary>
        public int EndIndex
        {
            get { return endIndex - 1; }
        }

        /// <override/>
        public override bool TryEnsureWritable(int index)
        {
            if (Attributes.SuggestConstant())
                return false;
            if (index < startIndex || index >= endIndex)
                return Attributes.SuggestWritable();
            return true;
        }

        /// <override/>
        public override bool TryEnsureWritable(int startIndex, int endIndex)
        {
            if (Attributes.SuggestConstant())
                return false;

            if (this.startIndex <= startIndex && this.endIndex >= endIndex)
                return true;

            return Attributes.SuggestWritable();
        }

        #endregion // Methods

        #region Vector Members

        /// <override/>
        public override T GetValue(int index)
        {
            if (index > endIndex)
                return Operations<T>.Zero;

            if (unit == JCB.V)
            {
                if (index == startIndex - 1)
                    return Operations<T>.One;
            }
            else if (unit == JCB.Z)
            {
                if (index == endIndex)
                    return Operations<T>.One;
            }

            if (index < startIndex || index >= endIndex)
                return Operations<T>.Zero;
            return storage[index - startIndex];
        }

        /// <override/>
        public override void SetValue(T value, int index)
        {
            if (index < startIndex)
                throw new ComponentReadOnlyException();
            if (index >= endIndex)
                throw new ComponentReadOnlyException();

            storage[index - startIndex] = value;
        }

        /// <override/>
        public override void CloneData()
        {
            T[] newStorage = new T[endIndex - startIndex];

            int storageIndex = storage.Offset;
            for (int i = 0; i < newStorage.Length; i++)
            {
                newStorage[i] = storage.Values[storageIndex];
                storageIndex += storage.Stride;
            }
            storage = new ArraySlice<T>(newStorage);
        }

        /// <override/>
        public override DenseVector<T> ToDenseVector()
        {
            DenseVector<T> result = Vector<T>.Create(Length);
            int storageIndex = storage.Offset;
            for (int i = startIndex; i < endIndex; i++)
            {
                result.Storage.Values[i] = storage.Values[storageIndex];
                storageIndex += storage.Stride;
            }

            if (unit == JCB.V && startIndex > 0)
            {
                result.Storage.Values[startIndex - 1] = Operations<T>.One;
            }
            else if (unit == JCB.Z)
            {
                if (endIndex < Length)
                    result.Storage.Values[endIndex] = Operations<T>.One;
            }

            return result;
        }

        /// <override/>
        public override Vector<T> CopyTo(Vector<T> vector, int index)
        {
            if (object.ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");

            if (index < 0)
                throw new ArgumentOutOfRangeException("index");

            if (index + Length > vector.Length)
                throw DimensionsDoNotAgreeException("vector");

            DenseVector<T> denseVector = vector as DenseVector<T>;
            if (!object.ReferenceEquals(denseVector, null))
                return CopyTo(denseVector, index);

            return base.CopyTo(vector, index);
        }

        private Vector<T> CopyTo(DenseVector<T> destination, int offset)
        {
            for (int i = 0; i < Length; i++)
                destination.SetValue(GetValue(i), i + offset);

            return destination;
        }

        private Vector<T> CopyTo(BandVector<T> destination, int offset)
        {
            if (startIndex < destination.startIndex - offset)
                throw new ComponentReadOnlyException();
            if (endIndex > destination.endIndex - offset)
                throw new ComponentReadOnlyException();

            int destinationIndex = destination.Storage.Offset;
            for (int i = destination.startIndex; i < startIndex + offset; i++)
            {
                destination.Storage.Values[destinationIndex] = Operations<T>.Zero;
                destinationIndex += destination.Storage.Stride;
            }

            CoreImplementations<T>.LinearAlgebra.Copy(
                endIndex - startIndex,
                BlasWrapper.Create(storage.Values, storage.Offset, storage.Stride),
                BlasWrapper.Create(destination.Storage.Values, destinationIndex, destination.Storage.Stride));

            destinationIndex += destination.Storage.Stride * (endIndex - startIndex);

            for (offset += endIndex; offset < destination.endIndex; offset++)
            {
                destination.Storage.Values[destinationIndex] = Operations<T>.Zero;
                destinationIndex += destination.Storage.Stride;
            }

            return destination;
        }

        /// <override/>
        public override Vector<T> SetValue(T value)
        {
            if (storage.Stride == 1)
            {
                for (int index = storage.Offset; index < storage.Offset + endIndex - startIndex; index++)
                    storage.Values[index] = value;
            }
            else
            {
                int storageIndex = storage.Offset;
                for (int i = 0; i < endIndex - startIndex; i++)
                {
                    storage.Values[storageIndex] = value;
                    storageIndex += storage.Stride;
                }
            }

            return this;
        }

        /// <override/>
        public override Vector<T> MultiplyInPlace(T factor)
        {
            if (Operations<T>.IsOne(factor))
                return this;

            throw new ComponentReadOnlyException();
        }

        /// <override/>
        public override T DotProduct(Vector<T> vector)
        {
            if (object.ReferenceEquals(vector, null)) throw new ArgumentNullException("vector");
            if (Length != vector.Length) ThrowHelper.ThrowDimensionsDoNotAgree("vector");

            BandVector<T> bandVector = vector as BandVector<T>;
            UnitBandVector<T> unitBandVector = vector as UnitBandVector<T>;

            if (!ReferenceEquals(bandVector, null))
            {
                var maxStartIndex = Math.Max(startIndex, bandVector.startIndex);
                var minEndIndex = Math.Min(endIndex, bandVector.endIndex);

                T result;

                if (maxStartIndex >= minEndIndex)
                {
                    result = Operations<T>.Zero;
                }
                else
                {
                    result = CoreImplementations<T>.LinearAlgebra.DotProduct(
                        minEndIndex - maxStartIndex,
                        bandVector.Storage.From(maxStartIndex - bandVector.startIndex),
                        storage.From(maxStartIndex - startIndex));
                }

                switch (unit)
                {
                    case JCB.V:
                        if (bandVector.startIndex < startIndex && bandVector.endIndex >= startIndex)
                            result = Operations<T>.Add(result, bandVector.Storage[startIndex - bandVector.startIndex - 1]);
                        break;
                    case JCB.Z:
                        if (bandVector.endIndex > endIndex && bandVector.startIndex <= endIndex)
                            result = Operations<T>.Add(result, bandVector.Storage[endIndex - bandVector.startIndex]);
                        break;
                }

                return result;
            }
            else if (!ReferenceEquals(unitBandVector, null))
            {
                var maxStartIndex = Math.Max(startIndex, unitBandVector.startIndex);
                var minEndIndex = Math.Min(endIndex, unitBandVector.endIndex);

                T result;

                if (maxStartIndex >= minEndIndex)
                {
                    result = Operations<T>.Zero;
                }
                else
                {
                    result = CoreImplementations<T>.LinearAlgebra.DotProduct(
                        minEndIndex - maxStartIndex,
                        unitBandVector.storage.From(maxStartIndex - unitBandVector.startIndex),
                        storage.From(maxStartIndex - startIndex));
                }

                switch (unit)
                {
                    case JCB.V:
                        if (unitBandVector.startIndex < startIndex && unitBandVector.endIndex >= startIndex)
                            result = Operations<T>.Add(result, unitBandVector.storage[startIndex - unitBandVector.startIndex - 1]);
                        switch (unitBandVector.unit)
                        {
                            case JCB.Z:
                                if (endIndex > unitBandVector.endIndex && startIndex <= unitBandVector.endIndex)
                                    result = Operations<T>.Add(result, storage[unitBandVector.endIndex - startIndex]);
                                else if (startIndex - 1 == unitBandVector.endIndex)
                                    result = Operations<T>.Add(result, Operations<T>.One);
                                break;
                            case JCB.V:
                                if (unitBandVector.startIndex == startIndex)
                                    result = Operations<T>.Add(result, Operations<T>.One);
                                else if (startIndex < unitBandVector.startIndex && endIndex >= unitBandVector.startIndex)
                                    result = Operations<T>.Add(result, storage[unitBandVector.startIndex - startIndex - 1]);
                                break;
                        };
                        break;
                    default:
                        if (unitBandVector.endIndex > endIndex && unitBandVector.startIndex <= endIndex)
                            result = Operations<T>.Add(result, unitBandVector.storage[endIndex - unitBandVector.startIndex]);
                        switch (unitBandVector.unit)
                        {
                            case JCB.V:
                                if (startIndex < unitBandVector.startIndex && endIndex >= unitBandVector.startIndex)
                                    result = Operations<T>.Add(result, storage[unitBandVector.startIndex - startIndex - 1]);
                                else if (unitBandVector.startIndex - 1 == endIndex)
                                    result = Operations<T>.Add(result, Operations<T>.One);
                                break;
                            case JCB.Z:
                                if (unitBandVector.endIndex == endIndex)
                                    result = Operations<T>.Add(result, Operations<T>.One);
                                else if (endIndex > unitBandVector.endIndex && startIndex <= unitBandVector.endIndex)
                                    result = Operations<T>.Add(result, storage[unitBandVector.endIndex - startIndex]);
                                break;
                        };
                        break;
                }

                return result;
            }
            else
            {
                T result = Operations<T>.Zero;
                int index = storage.Offset;
                for (int i = startIndex; i < endIndex; i++)
                {
                    result = Operations<T>.Add(
                        result,
                        Operations<T>.Multiply(storage.Values[index], vector[i]));
                    index += storage.Stride;
                }

                switch (unit)
                {
                    case JCB.V:
                        result = Operations<T>.Add(result, vector[startIndex - 1]);
                        break;
                    case JCB.Z:
                        result = Operations<T>.Add(result, vector[endIndex]);
                        break;
                }

                return result;
            }
        }

        /// <override/>
        protected override T NormInternal(int order)
        {
            int index = storage.Offset;
            T result = Operations<T>.Zero;

            if ((unit == JCB.V && startIndex > 0) ||
                (unit == JCB.Z && endIndex < Length))
                result = Operations<T>.One;

            switch (order)
            {
                case 1:
                    for (int i = 0; i < endIndex - startIndex; i++)
                    {
                        result = Operations<T>.Add(
                            result,
                            Operations<T>.Abs(storage.Values[index]));
                        index += storage.Stride;
                    }

                    return result;

                case 2:
                    T twoNorm = CoreImplementations<T>.LinearAlgebra.TwoNorm(
                        endIndex - startIndex, Storage);

                    if (Operations<T>.Sign(result) > 0)
                    {
                        return Operations<T>.Sqrt(Operations<T>.Add(result,
                            Operations<T>.Pow(twoNorm, 2)));
                    }
                    else
                    {
                        return twoNorm;
                    }

                default:
                    for (int i = 0; i < endIndex - startIndex; i++)
                    {
                        result = Operations<T>.Add(result,
                            Operations<T>.Pow(
                                Operations<T>.Abs(storage.Values[index]), order));
                        index += storage.Stride;
                    }

                    return Operations<T>.Pow(result, Operations<T>.Reciprocal(
                        Operations<T>.FromInt32(order)));
            }
        }

        /// <override/>
        protected override T NormInternal(T order)
        {
            T result = Operations<T>.Zero;

            if ((unit == JCB.V && startIndex > 0) ||
                (unit == JCB.Z && endIndex < Length))
                result = Operations<T>.One;

            int index = storage.Offset;
            for (int i = 0; i < endIndex - startIndex; i++)
            {
                result = Operations<T>.Add(result,
                    Operations<T>.Pow(
                        Operations<T>.Abs(storage.Values[index]), order));
                index += storage.Stride;
            }

            return Operations<T>.Pow(result, Operations<T>.Reciprocal(order));
        }

        /// <override/>
        public override int MaxIndex()
        {
            if (endIndex == startIndex)
            {
                if (unit == JCB.V && startIndex > 0)
                    return startIndex - 1;
                else if (unit == JCB.Z)
                {
                    if (endIndex < Length)
                        return endIndex;
                }
            }

            T max;
            int maxIndex = 0;
            int storageIndex = storage.Offset;
            int i;
            if (startIndex == 0)
            {
                max = storage.Values[storage.Offset];
                i = 1;
                storageIndex += storage.Stride;
            }
            else
            {
                max = Operations<T>.Zero;
                i = 0;
            }
            while (i < endIndex - startIndex)
            {
                if (Operations<T>.Compare(storage.Values[storageIndex], max) > 0)
                {
                    max = storage.Values[storageIndex];
                    maxIndex = startIndex + i;
                }
                storageIndex += storage.Stride;
                i++;
            }

            if (Operations<T>.Compare(max, Operations<T>.One) < 0)
            {
                if (unit == JCB.V)
                {
                    if (startIndex > 0)
                        return startIndex - 1;
                }
                else
                {
                    if (endIndex < Length)
                        return endIndex;
                }
            }
            else if (Operations<T>.Sign(max) < 0)
            {
                if (endIndex < Length)
                    return endIndex;
            }

            return maxIndex;
        }

        /// <override/>
        public override int AbsoluteMaxIndex()
        {
            if (endIndex == startIndex)
            {
                if (unit == JCB.V && startIndex > 0)
                    return startIndex - 1;
                if (unit == JCB.Z && endIndex < Length)
                    return endIndex;
            }

            int maxIndex = CoreImplementations<T>.LinearAlgebra.AbsoluteMaxIndex(endIndex - startIndex,
                Storage);
            T max = Operations<T>.Abs(storage[maxIndex]);

            if (Operations<T>.Compare(max, Operations<T>.One) < 0)
            {
                if (unit == JCB.V && startIndex > 0)
                    return startIndex - 1;
                if (unit == JCB.Z)
                {
                    if (endIndex < Length)
                        return endIndex;
                }
            }

            return maxIndex + startIndex;
        }

        /// <override/>
        public override int MinIndex()
        {
            if (endIndex == startIndex)
            {
                if (Length > 1)
                {
                    if (unit == JCB.V && startIndex == 1)
                        return 1;
                    if (unit == JCB.Z && endIndex == 0)
                        return 1;
                }
                return 0;
            }

            T min;
            int minIndex = 0;
            int storageIndex = storage.Offset;

            int i;
            if (startIndex == 0)
            {
                min = storage.Values[storage.Offset];
                i = 1;
                storageIndex += storage.Stride;
            }
            else
            {
                if (startIndex == 1 && unit == JCB.V)
                    min = Operations<T>.One;
                else
                    min = Operations<T>.Zero;

                i = 0;
            }

            while (i < endIndex - startIndex)
            {
                if (Operations<T>.Compare(storage.Values[storageIndex], min) < 0)
                {
                    min = storage.Values[storageIndex];
                    minIndex = startIndex + i;
                }
                storageIndex += storage.Stride;
                i++;
            }

            if (unit == JCB.Z)
            {
                if (Operations<T>.Sign(min) > 0)
                {
                    if (endIndex < Length - 1)
                        return endIndex + 1;
                }
                if (Operations<T>.Compare(min, Operations<T>.One) > 0)
                {
                    return endIndex;
                }
            }
            else
            {
                if (Operations<T>.Sign(min) > 0)
                {
                    if (endIndex < Length)
                        return endIndex;
                }
            }

            return minIndex;
        }

        /// <override/>
        public override int AbsoluteMinIndex()
        {
            if (endIndex == startIndex)
            {
                if (Length > 1)
                {
                    if (unit == JCB.V && startIndex == 1)
                        return 1;
                    if (unit == JCB.Z && endIndex == 0)
                        return 1;
                }
                return 0;
            }

            T min;
            int minIndex = 0;
            int storageIndex = storage.Offset;

            int i;
            if (startIndex == 0)
            {
                min = Operations<T>.Abs(storage.Values[storage.Offset]);
                i = 1;
                storageIndex += storage.Stride;
            }
            else
            {
                if (startIndex == 1 && unit == JCB.V)
                {
                    min = Operations<T>.One;
                    i = 0;
                }
                else
                {
                    return 0;
                }
            }

            while (i < endIndex - startIndex)
            {
                T value = Operations<T>.Abs(storage.Values[storageIndex]);
                if (Operations<T>.Compare(value, min) < 0)
                {
                    min = value;
                    minIndex = startIndex + i;
                }
                storageIndex += storage.Stride;
                i++;
            }

            if (unit == JCB.Z)
            {
                if (Operations<T>.Compare(min, Operations<T>.One) > 0)
                {
                    if (endIndex == Length - 1)
                        return endIndex;
                }
                if (endIndex < Length - 1)
                    return endIndex + 1;
            }
            else
            {
                if (endIndex < Length)
                    return endIndex;
            }

            return minIndex;
        }

        /// <override/>
        public override Vector<T> GetSubvector(int startIndex, int endIndex,
            int stride, Intent intent)
        {
            if (startIndex < 0 || startIndex > Length)
                throw new ArgumentOutOfRangeException("startIndex");
            if (endIndex > Length || endIndex < 0)
                throw new ArgumentOutOfRangeException("endIndex");

            int length = 1 + (endIndex - startIndex);

            Vector<T> subvector;
            if (stride == 1)
            {
                if (startIndex < this.startIndex)
                {
                    if (startIndex + length < this.startIndex)
                    {
                        subvector = new ConstantVector<T>(length, Operations<T>.Zero);
                    }
                    else if (unit == JCB.V)
                    {
                        subvector = new UnitBandVector<T>(length,
                            this.startIndex - 1 - startIndex,
                            Math.Min(length, this.endIndex - startIndex) - 1, unit, storage.Values, storage.Offset,
                            storage.Stride, false);
                    }
                    else
                    {
                        subvector = new UnitBandVector<T>(length,
                            this.startIndex - startIndex,
                            Math.Min(length, this.endIndex - startIndex) - 1, unit, storage.Values, storage.Offset,
                            storage.Stride, false);
                    }
                }
                else if (startIndex < this.endIndex)
                {
                    int offset = storage.Offset + (startIndex - this.startIndex) * storage.Stride;

                    if (startIndex + length < this.endIndex)
                    {
                        subvector = Vector<T>.Create(length, storage.Values, offset, storage.Stride);
                    }
                    else
                    {
                        subvector = new UnitBandVector<T>(length, 0, this.endIndex - startIndex - 1, unit,
                            storage.Values, offset, storage.Stride, false);
                    }
                }
                else
                {
                    subvector = new ConstantVector<T>(length, Operations<T>.Zero);
                }
            }
            else
            {
                subvector = base.GetSubvector(startIndex, endIndex, stride, intent);
            }

            switch (intent)
            {
                case Intent.Copy:
                    subvector.CloneData();
                    return subvector;
                case Intent.ReadOnly:
                case Intent.Writable:
                    return subvector;
                default:
                    throw new ArgumentOutOfRangeException("intent");
            }
        }

        public static void Swap(UnitBandVector<T> left, UnitBandVector<T> right)
        {
            if (object.ReferenceEquals(left, null)) throw new ArgumentNullException("left");
            if (object.ReferenceEquals(right, null)) throw new ArgumentNullException("right");

            if (right.Length != left.Length)
                ThrowHelper.ThrowDimensionsDoNotAgree("left", "right");
            if (left.startIndex != right.startIndex || left.endIndex != right.endIndex)
                throw new ComponentReadOnlyException();
            if (left.unit != right.unit)
                throw new ComponentReadOnlyException();

            CoreImplementations<T>.LinearAlgebra.Swap(
                left.endIndex - left.startIndex, left.Storage, right.Storage);
        }

        #endregion // Methods

        #region Object Overrides

        /// <override/>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <override/>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion // Object Overrides

        #region ICloneable Members

        object System.ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion

        #region IEnumerable Members

        /// <override/>
        public override System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Length; i++)
            {
                yield return GetValue(i);
            }
        }

        #endregion // IEnumerable Members

        #region Internal Properties

        internal ArraySlice<T> Storage
        {
            get { return storage; }
            set { storage = value; }
        }

        internal ArraySlice<T> BlasStorage
        {
            get { return storage.AsBlasStorage(Length); }
        }

        #endregion

#if !SILVERLIGHT && !CORECLR
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (object.ReferenceEquals(info, null))
                throw new ArgumentNullException("info");

            base.GetObjectData(info, context);
            info.AddValue("startIndex", startIndex);
            info.AddValue("endIndex", endIndex);
            info.AddValue("unitPosition", unit);
            T[] a = new T[endIndex - startIndex];
            for (int i = startIndex; i < endIndex; i++)
                a[i - startIndex] = this[i];
            info.AddValue("values", a, a.GetType());
        }
#endif
    }
}
