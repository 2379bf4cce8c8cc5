namespace Extreme.Mathematics
{
    public static partial class Matrix
    {
        /// <summary>An empty sparse matrix (the results of Matrix&lt;T&gt;'s indexers over sparse matrices).</summary>
        public static LinearAlgebra.SparseCompressedColumnMatrix<T> CreateSparse<T>(int rowCount, int columnCount) { return CreateSparse<T>(rowCount, columnCount, 4); }
    }
}
