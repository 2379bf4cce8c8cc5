using System;

namespace Extreme.Collections
{
    /// <summary>
    /// A one-dimensional view of an array that starts at <see cref="Offset"/> and runs to the end
    /// of <see cref="Values"/> with unit stride.
    /// </summary>
    public partial struct Array1D<T>
    {
        readonly T[] values;
        readonly int offset;

        public static readonly Array1D<T> Empty = new Array1D<T>(new T[0], 0);

        public Array1D(int length) : this(new T[length], 0) { }
        public Array1D(T[] values) : this(values, 0) { }

        public Array1D(T[] values, int offset)
        {
            this.values = values;
            this.offset = offset;
        }

        public T[] Values { get { return values; } }
        public int Offset { get { return offset; } }
        public int Length { get { return values == null ? 0 : values.Length - offset; } }

        public T this[int index]
        {
            get { return values[offset + index]; }
            set { values[offset + index] = value; }
        }

        public int GetIndex(int index) { return offset + index; }

        /// <summary>The elements as a slice with unit stride.</summary>
        public ArraySlice<T> Slice { get { return new ArraySlice<T>(values, offset, 1); } }

        /// <summary>Copies <paramref name="source"/> into the first elements.</summary>
        public void Initialize(T[] source) { Array.Copy(source, 0, values, offset, source.Length); }

        /// <summary>The view that starts <paramref name="index"/> elements further on.</summary>
        public Array1D<T> From(int index) { return new Array1D<T>(values, offset + index); }

        /// <summary>The elements from <paramref name="index"/> on as a column-major matrix.</summary>
        public Array2D<T> AsArray2DFrom(int index, int leadingDimension)
        {
            return new Array2D<T>(values, offset + index, leadingDimension);
        }

        public T[] ToArray()
        {
            T[] result = new T[Length];
            Array.Copy(values, offset, result, 0, result.Length);
            return result;
        }

        internal PinnedArray Pin() { return new PinnedArray(values); }
        internal PinnedArray GetPinnedHandle() { return new PinnedArray(values); }

        public static implicit operator Array1D<T>(T[] values) { return new Array1D<T>(values, 0); }
        public static implicit operator ArraySlice<T>(Array1D<T> array) { return new ArraySlice<T>(array.values, array.offset, 1); }

        public static bool operator ==(Array1D<T> a, Array1D<T> b) { return a.values == b.values && a.offset == b.offset; }
        public static bool operator !=(Array1D<T> a, Array1D<T> b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Array1D<T> a && this == a; }
        public override int GetHashCode() { return (values == null ? 0 : values.GetHashCode()) ^ offset; }
    }

    /// <summary>
    /// A strided view of an array: element i is <c>Values[Offset + i * Stride]</c>.
    /// </summary>
    public partial struct ArraySlice<T>
    {
        readonly T[] values;
        readonly int offset;
        readonly int stride;

        public ArraySlice(int length) : this(new T[length], 0, 1) { }
        public ArraySlice(T[] values) : this(values, 0, 1) { }
        public ArraySlice(T[] values, int offset) : this(values, offset, 1) { }

        public ArraySlice(T[] values, int offset, int stride)
        {
            this.values = values;
            this.offset = offset;
            this.stride = stride;
        }

        public T[] Values { get { return values; } }
        public int Offset { get { return offset; } }
        public int Stride { get { return stride; } }

        public T this[int index]
        {
            get { return values[offset + index * stride]; }
            set { values[offset + index * stride] = value; }
        }

        public int GetIndex(int index) { return offset + index * stride; }

        /// <summary>The slice that starts <paramref name="index"/> elements further on.</summary>
        public ArraySlice<T> From(int index) { return new ArraySlice<T>(values, offset + index * stride, stride); }

        /// <summary>The slice moved on by one element.</summary>
        public ArraySlice<T> Increment() { return new ArraySlice<T>(values, offset + stride, stride); }

        /// <summary>The slice moved on by <paramref name="delta"/> positions in the array.</summary>
        public ArraySlice<T> Increment(int delta) { return new ArraySlice<T>(values, offset + delta, stride); }

        /// <summary>
        /// The start index that BLAS expects for <paramref name="length"/> elements: with a negative
        /// stride, element 0 is the last in memory, so BLAS starts at the lowest position.
        /// </summary>
        public int BlasOffset(int length)
        {
            return stride >= 0 || length <= 0 ? offset : offset + (length - 1) * stride;
        }

        public ArraySlice<T> AsBlasStorage(int length) { return new ArraySlice<T>(values, BlasOffset(length), stride); }

        public Array1D<T> AsArray1D() { return new Array1D<T>(values, offset); }
        public Array2D<T> AsArray2D(int leadingDimension) { return new Array2D<T>(values, offset, leadingDimension); }

        internal PinnedArray Pin() { return new PinnedArray(values); }
        internal PinnedArray GetPinnedHandle() { return new PinnedArray(values); }

        public static implicit operator ArraySlice<T>(T[] values) { return new ArraySlice<T>(values, 0, 1); }

        public static bool operator ==(ArraySlice<T> a, ArraySlice<T> b)
        {
            return a.values == b.values && a.offset == b.offset && a.stride == b.stride;
        }

        public static bool operator !=(ArraySlice<T> a, ArraySlice<T> b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is ArraySlice<T> s && this == s; }
        public override int GetHashCode() { return (values == null ? 0 : values.GetHashCode()) ^ offset ^ (stride << 16); }
    }

    /// <summary>
    /// A column-major two-dimensional view of an array: element (i, j) is
    /// <c>Values[Offset + i + j * LeadingDimension]</c>.
    /// </summary>
    public partial struct Array2D<T>
    {
        readonly T[] values;
        readonly int offset;
        readonly int leadingDimension;

        public static readonly Array2D<T> Empty = new Array2D<T>(new T[0], 0, 1);

        public Array2D(int rowCount, int columnCount) : this(new T[rowCount * columnCount], 0, Math.Max(1, rowCount)) { }

        public Array2D(T[] values, int offset, int leadingDimension)
        {
            this.values = values;
            this.offset = offset;
            this.leadingDimension = leadingDimension;
        }

        public T[] Values { get { return values; } }
        public int Offset { get { return offset; } }
        public int LeadingDimension { get { return leadingDimension; } }

        public T this[int row, int column]
        {
            get { return values[offset + row + column * leadingDimension]; }
            set { values[offset + row + column * leadingDimension] = value; }
        }

        public int GetIndex(int row, int column) { return offset + row + column * leadingDimension; }

        /// <summary>True for the default value, which has no values array.</summary>
        public bool IsVoid { get { return values == null; } }

        /// <summary>The submatrix whose top-left element is (<paramref name="row"/>, <paramref name="column"/>).</summary>
        public Array2D<T> From(int row, int column) { return new Array2D<T>(values, GetIndex(row, column), leadingDimension); }
        public Array2D<T> From(int row, int column, int leadingDimension) { return new Array2D<T>(values, GetIndex(row, column), leadingDimension); }

        public Array1D<T> Column(int column) { return new Array1D<T>(values, GetIndex(0, column)); }
        public Array1D<T> ColumnFrom(int row, int column) { return new Array1D<T>(values, GetIndex(row, column)); }
        public ArraySlice<T> Row(int row) { return new ArraySlice<T>(values, GetIndex(row, 0), leadingDimension); }
        public ArraySlice<T> RowFrom(int row, int column) { return new ArraySlice<T>(values, GetIndex(row, column), leadingDimension); }

        /// <summary>The elements from (<paramref name="row"/>, <paramref name="column"/>) on, <paramref name="stride"/> apart.</summary>
        public ArraySlice<T> VectorFrom(int row, int column, int stride) { return new ArraySlice<T>(values, GetIndex(row, column), stride); }

        /// <summary>Diagonal <paramref name="index"/>: 0 is the main diagonal, positive above it, negative below.</summary>
        public ArraySlice<T> Diagonal(int index)
        {
            int start = index >= 0 ? GetIndex(0, index) : GetIndex(-index, 0);
            return new ArraySlice<T>(values, start, leadingDimension + 1);
        }

        public ArraySlice<T> AsArraySlice() { return new ArraySlice<T>(values, offset, 1); }
        public Array1D<T> AsArray1D() { return new Array1D<T>(values, offset); }

        /// <summary>A copy with its own values array and the same layout.</summary>
        public Array2D<T> Clone() { return new Array2D<T>((T[])values.Clone(), offset, leadingDimension); }

        /// <summary>Writes the transpose of the leading rowCount × columnCount block into <paramref name="target"/>.</summary>
        public void TransposeTo(int rowCount, int columnCount, Array2D<T> target)
        {
            for (int j = 0; j < columnCount; j++)
                for (int i = 0; i < rowCount; i++)
                    target[j, i] = this[i, j];
        }

        /// <summary>A new columnCount × rowCount array that holds the transpose of the leading block.</summary>
        public Array2D<T> Transpose(int rowCount, int columnCount)
        {
            var result = new Array2D<T>(columnCount, rowCount);
            TransposeTo(rowCount, columnCount, result);
            return result;
        }

        internal PinnedArray Pin() { return new PinnedArray(values); }
        internal PinnedArray GetPinnedHandle() { return new PinnedArray(values); }

        public static bool operator ==(Array2D<T> a, Array2D<T> b)
        {
            return a.values == b.values && a.offset == b.offset && a.leadingDimension == b.leadingDimension;
        }

        public static bool operator !=(Array2D<T> a, Array2D<T> b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Array2D<T> a && this == a; }
        public override int GetHashCode() { return (values == null ? 0 : values.GetHashCode()) ^ offset ^ (leadingDimension << 16); }
    }
}
