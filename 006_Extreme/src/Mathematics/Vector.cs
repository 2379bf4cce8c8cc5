using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    /// <summary>
    /// The base class of vectors with elements of type <typeparamref name="T"/>. Derived classes
    /// supply the storage through <see cref="GetValue"/> and <see cref="SetValue(T, int)"/>; the
    /// operations here work element by element through <see cref="Operations{T}"/>.
    /// </summary>
    [Serializable]
    public abstract partial class Vector<T> : IEnumerable<T>, IEquatable<Vector<T>>, ISerializable
    {
        readonly int length;
        ArrayAttributes attributes;

        protected Vector(int length) : this(length, ArrayAttributes.Default) { }

        protected Vector(int length, ArrayAttributes attributes)
        {
            if (length < 0) throw new ArgumentOutOfRangeException("length");
            this.length = length;
            this.attributes = attributes;
        }

        protected Vector(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            length = info.GetInt32("length");
            attributes = ArrayAttributes.Default;
        }

        public int Length { get { return length; } }
        /// <summary>The number of elements that are not missing (<see cref="Length"/> counts them all).</summary>
        public int Count { get { int count = 0; for (int i = 0; i < length; i++) if (!IsMissing(i)) count++; return count; } }
        int ICollection<T>.Count { get { return length; } }
        public ArrayAttributes Attributes { get { return attributes; } protected internal set { attributes = value; } }
        public bool IsReadOnly { get { return attributes.IsReadOnly; } }
        public string FormatString { get; set; }

        public abstract T GetValue(int index);
        public abstract void SetValue(T value, int index);

        public T this[int index]
        {
            get
            {
                if ((uint)index >= (uint)length) throw new ArgumentOutOfRangeException("index");
                return GetValue(index);
            }
            set
            {
                if ((uint)index >= (uint)length) throw new ArgumentOutOfRangeException("index");
                SetValue(value, index);
            }
        }

        /// <summary>The elements from <paramref name="range"/>, as a view.</summary>
        public Vector<T> this[Range range]
        {
            get { return GetSubvector(range); }
            set { value.CopyTo(GetSubvector(range)); }
        }

        public virtual bool IsElementWritable(int index) { return !IsReadOnly; }
        public virtual bool TryEnsureWritable() { return !IsReadOnly; }
        public virtual bool TryEnsureWritable(int index) { return IsElementWritable(index); }
        public virtual bool TryEnsureWritable(int startIndex, int endIndex) { return !IsReadOnly; }

        /// <summary>Makes the vector hold its own copy of its data (views share it).</summary>
        public virtual void CloneData() { }

        /// <summary>A missing value is one that is not equal to itself (NaN) or, in a vector marked as holding
        /// missing values, the element type's missing value.</summary>
        public virtual bool IsMissing(int index)
        {
            T value = GetValue(index);
            if (!Operations<T>.EqualTo(value, value)) return true;
            return (attributes & ArrayAttributes.HasMissingValues) == ArrayAttributes.HasMissingValues
                && ElementType<T>.HasMissingValueRepresentation && ElementType<T>.EqualityComparer.Equals(value, ElementType<T>.MissingValue);
        }

        public virtual void SetMissing(int index) { SetValue(Operations<T>.NaN, index); }

        public virtual T[] ToArray()
        {
            T[] result = new T[length];
            for (int i = 0; i < length; i++) result[i] = GetValue(i);
            return result;
        }

        public virtual void CopyTo(T[] array, int index)
        {
            if (array == null) throw new ArgumentNullException("array");
            for (int i = 0; i < length; i++) array[index + i] = GetValue(i);
        }

        public void CopyTo(T[] array) { CopyTo(array, 0); }

        /// <summary>Copies the elements into <paramref name="vector"/> from position <paramref name="index"/> on.</summary>
        public virtual Vector<T> CopyTo(Vector<T> vector, int index)
        {
            if (vector == null) throw new ArgumentNullException("vector");
            if (index < 0 || index + length > vector.Length) throw new DimensionMismatchException("vector", DimensionType.Length);
            for (int i = 0; i < length; i++) vector.SetValue(GetValue(i), index + i);
            return vector;
        }

        public Vector<T> CopyTo(Vector<T> vector) { return CopyTo(vector, 0); }

        /// <summary>Copies into <paramref name="vector"/>, or into a new vector when it is null.</summary>
        public Vector<T> CopyToOrClone(Vector<T> vector) { return vector == null ? Clone() : CopyTo(vector); }
        public Vector<T> CopyToOrClone(Vector<T> vector, CloningMethod method) { return vector == null ? Clone(method) : CopyTo(vector); }

        public Vector<T> Clone() { return Clone(CloningMethod.Exact); }

        public virtual Vector<T> Clone(CloningMethod method)
        {
            var result = new DenseVector<T>(length);
            if (method != CloningMethod.ShapeOnly) CopyTo(result);
            return result;
        }

        public DenseVector<T> ToDenseVector() { DenseVector<T> result = new DenseVector<T>(length); CopyTo(result); return result; }

        /// <summary>This vector when it is dense, otherwise a dense copy.</summary>
        public virtual DenseVector<T> AsDenseVector() { return ToDenseVector(); }

        public virtual Vector<T> SetValue(T value)
        {
            for (int i = 0; i < length; i++) SetValue(value, i);
            return this;
        }

        public Vector<T> SetToZero() { return SetValue(Operations<T>.Zero); }

        public virtual Vector<T> GetSubvector(int startIndex, int endIndex, int stride, Intent intent)
        {
            if (startIndex < 0 || startIndex >= length && length > 0) throw new ArgumentOutOfRangeException("startIndex");
            if (endIndex >= length) throw new ArgumentOutOfRangeException("endIndex");
            if (stride == 0) throw new ArgumentOutOfRangeException("stride");
            int count = Math.Max(0, (endIndex - startIndex) / stride + 1);
            Vector<T> view = new SubvectorView(this, startIndex, count, stride);
            return intent == Intent.ReadOnlyCopy || intent == Intent.WritableCopy ? view.ToDenseVector() : view;
        }

        public Vector<T> GetSubvector(int startIndex, int endIndex) { return GetSubvector(startIndex, endIndex, 1, Intent.WritableView); }
        public Vector<T> GetSubvector(int startIndex, int endIndex, int stride) { return GetSubvector(startIndex, endIndex, stride, Intent.WritableView); }

        public Vector<T> GetSubvector(Range range)
        {
            if (range == Range.All) return GetSubvector(0, length - 1);
            return GetSubvector(range.StartIndex, range.EndIndex, range.Stride == 0 ? 1 : range.Stride);
        }

        public Vector<T> GetSlice(int startIndex, int endIndex) { return GetSubvector(startIndex, endIndex); }
        public Vector<T> GetSlice(int startIndex, int endIndex, int stride) { return GetSubvector(startIndex, endIndex, stride); }
        public Vector<T> GetSlice(int startIndex, int endIndex, int stride, Intent intent) { return GetSubvector(startIndex, endIndex, stride, intent); }

        // Reductions

        public virtual T Sum()
        {
            T sum = Operations<T>.Zero;
            for (int i = 0; i < length; i++) sum = Operations<T>.Add(sum, GetValue(i));
            return sum;
        }

        public T Mean() { return Operations<T>.Divide(Sum(), Operations<T>.FromInt32(length)); }

        public T Product()
        {
            T p = Operations<T>.One;
            for (int i = 0; i < length; i++) p = Operations<T>.Multiply(p, GetValue(i));
            return p;
        }

        int IndexOf(Func<T, T> map, bool max)
        {
            if (length == 0) return -1;
            int best = 0;
            T bestValue = map(GetValue(0));
            for (int i = 1; i < length; i++)
            {
                T v = map(GetValue(i));
                if (max ? Operations<T>.GreaterThan(v, bestValue) : Operations<T>.LessThan(v, bestValue)) { best = i; bestValue = v; }
            }
            return best;
        }

        public virtual int MaxIndex() { return IndexOf(x => x, true); }
        public virtual int MinIndex() { return IndexOf(x => x, false); }
        public virtual int AbsoluteMaxIndex() { return IndexOf(Operations<T>.Abs, true); }
        public virtual int AbsoluteMinIndex() { return IndexOf(Operations<T>.Abs, false); }
        public T Max() { return GetValue(MaxIndex()); }
        public T Min() { return GetValue(MinIndex()); }
        public T AbsoluteMax() { return Operations<T>.Abs(GetValue(AbsoluteMaxIndex())); }
        public T AbsoluteMin() { return Operations<T>.Abs(GetValue(AbsoluteMinIndex())); }

        public virtual T DotProduct(Vector<T> vector)
        {
            CheckLength(vector, "vector");
            T sum = Operations<T>.Zero;
            for (int i = 0; i < length; i++) sum = Operations<T>.Add(sum, Operations<T>.Multiply(GetValue(i), vector.GetValue(i)));
            return sum;
        }

        /// <summary>The sum of the conjugates of these elements times the other's.</summary>
        public virtual T ConjugateDotProduct(Vector<T> vector)
        {
            CheckLength(vector, "vector");
            T sum = Operations<T>.Zero;
            for (int i = 0; i < length; i++) sum = Operations<T>.Add(sum, Operations<T>.ConjugateMultiply(GetValue(i), vector.GetValue(i)));
            return sum;
        }

        /// <summary>The two-norm.</summary>
        public T Norm()
        {
            T sum = Operations<T>.Zero;
            for (int i = 0; i < length; i++) { T a = Operations<T>.Abs(GetValue(i)); sum = Operations<T>.Add(sum, Operations<T>.Multiply(a, a)); }
            return Operations<T>.Sqrt(sum);
        }

        public T NormSquared() { T n = Norm(); return Operations<T>.Multiply(n, n); }

        /// <summary>The <paramref name="order"/>-norm; order 0 or less gives the largest absolute value.</summary>
        public T Norm(int order)
        {
            if (order == 2) return Norm();
            if (order <= 0) return length == 0 ? Operations<T>.Zero : AbsoluteMax();
            T sum = Operations<T>.Zero;
            for (int i = 0; i < length; i++) sum = Operations<T>.Add(sum, Operations<T>.PowN(Operations<T>.Abs(GetValue(i)), order));
            return order == 1 ? sum : Operations<T>.Pow(sum, Operations<T>.Divide(Operations<T>.One, Operations<T>.FromInt32(order)));
        }

        public T OneNorm() { return Norm(1); }
        public T InfinityNorm() { return Norm(0); }

        // In-place arithmetic

        public virtual Vector<T> MultiplyInPlace(T factor)
        {
            for (int i = 0; i < length; i++) SetValue(Operations<T>.Multiply(factor, GetValue(i)), i);
            return this;
        }

        public Vector<T> DivideInPlace(T divisor) { return MultiplyInPlace(Operations<T>.Reciprocal(divisor)); }

        public virtual Vector<T> AddInPlace(T value)
        {
            for (int i = 0; i < length; i++) SetValue(Operations<T>.Add(GetValue(i), value), i);
            return this;
        }

        public Vector<T> AddInPlace(Vector<T> vector) { return AddScaledInPlace(Operations<T>.One, vector); }
        public Vector<T> SubtractInPlace(Vector<T> vector) { return AddScaledInPlace(Operations<T>.MinusOne, vector); }
        public Vector<T> SubtractInPlace(T value) { return AddInPlace(Operations<T>.Negate(value)); }

        public virtual Vector<T> AddScaledInPlace(T factor, Vector<T> vector)
        {
            CheckLength(vector, "vector");
            for (int i = 0; i < length; i++) SetValue(Operations<T>.Add(GetValue(i), Operations<T>.Multiply(factor, vector.GetValue(i))), i);
            return this;
        }

        /// <summary>Adds <paramref name="factor"/> times the product of <paramref name="matrix"/> and <paramref name="vector"/>.</summary>
        public virtual Vector<T> AddScaledProductInPlace(T factor, LinearOperator<T> matrix, Vector<T> vector)
        {
            return AddScaledInPlace(factor, matrix.Multiply(vector));
        }

        public Vector<T> AddProductInPlace(LinearOperator<T> matrix, Vector<T> vector) { return AddScaledProductInPlace(Operations<T>.One, matrix, vector); }

        public Vector<T> NegateInPlace() { return MultiplyInPlace(Operations<T>.MinusOne); }

        public Vector<T> ElementwiseMultiplyInPlace(Vector<T> vector)
        {
            CheckLength(vector, "vector");
            for (int i = 0; i < length; i++) SetValue(Operations<T>.Multiply(GetValue(i), vector.GetValue(i)), i);
            return this;
        }

        public Vector<T> ElementwiseDivideInPlace(Vector<T> vector)
        {
            CheckLength(vector, "vector");
            for (int i = 0; i < length; i++) SetValue(Operations<T>.Divide(GetValue(i), vector.GetValue(i)), i);
            return this;
        }

        public virtual Vector<T> MapInPlace(Func<T, T> function)
        {
            for (int i = 0; i < length; i++) SetValue(function(GetValue(i)), i);
            return this;
        }

        public Vector<U> Map<U>(Func<T, U> function) { return MapCore(function, null); }

        public Vector<T> Apply(Func<T, T> function) { return MapInPlace(function); }

        /// <summary>Reorders the elements as <see cref="Permutation.ApplyInPlace{T}(IList{T})"/> does: element i becomes the old element permutation[i] (the reverse with <paramref name="inverse"/>).</summary>
        public virtual void Permute(Permutation permutation, bool inverse)
        {
            T[] values = ToArray();
            for (int i = 0; i < length; i++)
            {
                if (inverse) SetValue(values[i], permutation[i]);
                else SetValue(values[permutation[i]], i);
            }
        }

        public void Permute(Permutation permutation) { Permute(permutation, false); }

        public Vector<T> PermuteInPlace(Permutation permutation) { Permute(permutation, false); return this; }

        public Vector<T> Swap(int index1, int index2)
        {
            T t = GetValue(index1);
            SetValue(GetValue(index2), index1);
            SetValue(t, index2);
            return this;
        }

        // Operators

        public static Vector<T> operator +(Vector<T> left, Vector<T> right) { return left.Clone().AddInPlace(right); }
        public static Vector<T> operator -(Vector<T> left, Vector<T> right) { return left.Clone().SubtractInPlace(right); }
        public static Vector<T> operator -(Vector<T> vector) { return vector.Clone().NegateInPlace(); }
        public static Vector<T> operator +(Vector<T> left, T right) { return left.Clone().AddInPlace(right); }
        public static Vector<T> operator -(Vector<T> left, T right) { return left.Clone().SubtractInPlace(right); }
        public static Vector<T> operator *(T factor, Vector<T> vector) { return vector.Clone().MultiplyInPlace(factor); }
        public static Vector<T> operator *(Vector<T> vector, T factor) { return vector.Clone().MultiplyInPlace(factor); }
        public static Vector<T> operator /(Vector<T> vector, T divisor) { return vector.Clone().DivideInPlace(divisor); }
        public static Vector<T> operator *(Matrix<T> matrix, Vector<T> vector) { return matrix.Multiply(vector); }
        public static implicit operator Vector<T>(T[] values) { return new DenseVector<T>(values); }

        // Equality

        public virtual bool Equals(Vector<T> other)
        {
            if (ReferenceEquals(other, null) || other.Length != length) return false;
            for (int i = 0; i < length; i++)
                if (!Operations<T>.EqualTo(GetValue(i), other.GetValue(i))) return false;
            return true;
        }

        public override bool Equals(object obj) { return Equals(obj as Vector<T>); }

        public override int GetHashCode()
        {
            int hash = length;
            for (int i = 0; i < Math.Min(length, 8); i++) hash = hash * 31 + (GetValue(i)?.GetHashCode() ?? 0);
            return hash;
        }

        public virtual IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < length; i++) yield return GetValue(i);
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("length", length);
        }

        public override string ToString() { return ToString(null, null); }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            var sb = new StringBuilder("[");
            for (int i = 0; i < length; i++)
            {
                if (i > 0) sb.Append(',');
                T v = GetValue(i);
                sb.Append(v is IFormattable f ? f.ToString(format ?? FormatString, formatProvider) : Convert.ToString(v));
            }
            return sb.Append(']').ToString();
        }

        protected static void ThrowIfNull(object value, string paramName) { if (value == null) throw new ArgumentNullException(paramName); }

        /// <summary>Throws when <paramref name="vector"/> does not have the length of this vector.</summary>
        protected void RequireSameDimensions(Vector<T> vector) { CheckLength(vector, "vector"); }

        internal void CheckLength(Vector<T> vector, string paramName)
        {
            if (vector == null) throw new ArgumentNullException(paramName);
            if (vector.Length != length) throw new DimensionMismatchException(paramName, DimensionType.Length);
        }

        /// <summary>A strided view of another vector.</summary>
        sealed class SubvectorView : Vector<T>
        {
            readonly Vector<T> parent;
            readonly int start, stride;

            public SubvectorView(Vector<T> parent, int start, int count, int stride) : base(count, parent.Attributes)
            {
                this.parent = parent; this.start = start; this.stride = stride;
            }

            public override T GetValue(int index) { return parent.GetValue(start + index * stride); }
            public override void SetValue(T value, int index) { parent.SetValue(value, start + index * stride); }
            public override bool IsElementWritable(int index) { return parent.IsElementWritable(start + index * stride); }
        }
    }
}
