namespace Extreme.Mathematics
{
    public static partial class Matrix
    {
        /// <summary>
        /// A matrix for the sparse results of Matrix&lt;T&gt;'s indexers. The sparse matrix kinds are not built yet
        /// (their files wait for the sparse storage): until then it holds the same values densely.
        /// </summary>
        public static Matrix<T> CreateSparse<T>(int rowCount, int columnCount) { return Create<T>(rowCount, columnCount); }
    }
}
