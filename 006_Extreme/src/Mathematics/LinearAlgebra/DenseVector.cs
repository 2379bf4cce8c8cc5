using System;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// A vector whose elements lie in an array, <see cref="Storage"/>: element i is at
    /// <c>Offset + i * Stride</c>, so a dense vector can also be a row or column of a dense matrix.
    /// </summary>
    [Serializable]
    public partial class DenseVector<T> : Vector<T>
    {
        ArraySlice<T> storage;

        public DenseVector(int length) : this(length, new T[length], 0, 1) { }

        public DenseVector(T[] values) : this(values.Length, values, 0, 1) { }

        public DenseVector(int length, T[] values) : this(length, values, 0, 1) { }

        public DenseVector(int length, T[] values, bool reuseComponentArray)
            : this(length, reuseComponentArray ? values : Copy(values, length), 0, 1) { }

        public DenseVector(int length, T[] values, int offset, int stride) : this(length, values, offset, stride, ArrayAttributes.Default) { }

        public DenseVector(int length, T[] values, int offset, int stride, ArrayAttributes attributes)
            : base(length, attributes)
        {
            if (values == null) throw new ArgumentNullException("values");
            if (length > 0)
            {
                if (offset < 0 || offset >= values.Length) throw new ArgumentOutOfRangeException("offset");
                int last = offset + (length - 1) * stride;
                if (last < 0 || last >= values.Length) throw new ArgumentOutOfRangeException("length");
            }
            storage = new ArraySlice<T>(values, offset, stride);
        }

        public DenseVector(int length, ArraySlice<T> storage) : this(length, storage.Values, storage.Offset, storage.Stride) { }

        public DenseVector(int length, ArraySlice<T> storage, ArrayAttributes attributes) : this(length, storage.Values, storage.Offset, storage.Stride, attributes) { }

        protected DenseVector(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            storage = new ArraySlice<T>((T[])info.GetValue("values", typeof(T[])), 0, 1);
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("values", ToArray());
        }

        public DenseVector(int length, Func<int, T> initializer) : this(length)
        {
            for (int i = 0; i < length; i++) storage[i] = initializer(i);
        }

        static T[] Copy(T[] values, int length)
        {
            T[] copy = new T[length];
            Array.Copy(values, copy, length);
            return copy;
        }

        public ArraySlice<T> Storage { get { return storage; } }
        public T[] StorageArray { get { return storage.Values; } }
        public int StorageOffset { get { return storage.Offset; } }
        public int StorageIncrement { get { return storage.Stride; } }

        /// <summary>The elements with unit stride: the storage itself, or a copy that <see cref="SetStorage"/> writes back.</summary>
        public Array1D<T> GetStorage()
        {
            if (storage.Stride == 1) return new Array1D<T>(storage.Values, storage.Offset);
            return new Array1D<T>(ToArray(), 0);
        }

        public void SetStorage(Array1D<T> values)
        {
            if (values.Values == storage.Values && values.Offset == storage.Offset && storage.Stride == 1) return;
            for (int i = 0; i < Length; i++) storage[i] = values[i];
        }

        public override T GetValue(int index) { return storage[index]; }
        public override void SetValue(T value, int index) { storage[index] = value; }

        public override DenseVector<T> AsDenseVector() { return this; }

        public override void CloneData()
        {
            storage = new ArraySlice<T>(ToArray(), 0, 1);
        }

        public override Vector<T> Clone(CloningMethod method)
        {
            var result = new DenseVector<T>(Length);
            if (method != CloningMethod.ShapeOnly) CopyTo(result);
            result.FormatString = FormatString;
            return result;
        }

        public override T[] ToArray()
        {
            T[] result = new T[Length];
            if (storage.Stride == 1) Array.Copy(storage.Values, storage.Offset, result, 0, Length);
            else for (int i = 0; i < Length; i++) result[i] = storage[i];
            return result;
        }

        public override Vector<T> GetSubvector(int startIndex, int endIndex, int stride, Intent intent)
        {
            if (intent == Intent.ReadOnlyCopy || intent == Intent.WritableCopy) return base.GetSubvector(startIndex, endIndex, stride, intent);
            if (startIndex < 0 || startIndex >= Length && Length > 0 && endIndex != startIndex - 1) throw new ArgumentOutOfRangeException("startIndex");
            if (endIndex >= Length) throw new ArgumentOutOfRangeException("endIndex");
            if (stride == 0) throw new ArgumentOutOfRangeException("stride");
            int count = Math.Max(0, (endIndex - startIndex) / stride + 1);
            return new DenseVector<T>(count, storage.Values, storage.Offset + startIndex * storage.Stride, storage.Stride * stride);
        }

        public static implicit operator DenseVector<T>(T[] values) { return new DenseVector<T>(values); }
    }
}
