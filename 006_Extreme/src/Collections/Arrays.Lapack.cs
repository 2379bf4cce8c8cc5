// Views the LAPACK ports take of their arrays: a strided slice from a position with another stride, the unit-stride
// slice of a one-dimensional array, and a matrix filled column by column from a table.
namespace Extreme.Collections
{
    public partial struct Array1D<T>
    {
        /// <summary>The elements from the offset on, as a slice with unit stride.</summary>
        public ArraySlice<T> O { get { return new ArraySlice<T>(values, offset, 1); } }

        /// <summary>The elements from <paramref name="index"/> on, every <paramref name="stride"/>-th one.</summary>
        public ArraySlice<T> From(int index, int stride) { return new ArraySlice<T>(values, offset + index, stride); }
    }

    public partial struct ArraySlice<T>
    {
        /// <summary>The elements from <paramref name="index"/> on, taken with a new <paramref name="stride"/>.</summary>
        public ArraySlice<T> From(int index, int stride) { return new ArraySlice<T>(values, GetIndex(index), stride); }
    }

    public partial struct Array2D<T>
    {
        /// <summary>Fills the matrix column by column from <paramref name="source"/>.</summary>
        public void O(T[] source)
        {
            int rows = leadingDimension;
            for (int k = 0; k < source.Length; k++)
                this[k % rows, k / rows] = source[k];
        }
    }
}
