using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Providers
{
    /// <summary>
    /// Represents the interface implemented by BLAS Level 3 providers.
    /// </summary>
    /// <typeparam name="T">The numeric type shared by all scalars, vectors and matrices.</typeparam>
    /// <remarks>
    /// <para>Vector indexing is 1-based. Matrices are always column-major and 1-based.</para>
    /// <para>This interface is for internal use by the framework. User code generally should
    /// be independent of internal infrastructure.</para>
    /// </remarks>
    public interface IBlasLevel3<T>
    {
        /// <summary>
        /// lda, ldb and ldc are column strides of the stored arrays, and each must cover the row
        /// count of its matrix as stored, before any transpose.
        /// </summary>
        void Gemm(
            TransposeOperation transA, TransposeOperation transB,
            int m, int n, int k,
            T alpha,
            T[] a, int aOffset, int lda,
            T[] b, int bOffset, int ldb,
            T beta,
            T[] c, int cOffset, int ldc);

        /// <summary>
        /// side decides whether the symmetric matrix a multiplies b from the left or the right, and
        /// that sets the order of a.
        /// </summary>
        void Symm(
            MatrixOperationSide side,
            MatrixTriangle triangleMode,
            int m, int n,
            T alpha,
            T[] a, int aOffset, int lda,
            T[] b, int bOffset, int ldb,
            T beta,
            T[] c, int cOffset, int ldc);

        /// <summary>
        /// Unlike Gemm there is no separate output matrix: b is overwritten with the product.
        /// </summary>
        void Trmm(
            MatrixOperationSide side,
            MatrixTriangle triangleMode,
            TransposeOperation transA, MatrixDiagonal diag,
            int m, int n,
            T alpha,
            T[] a, int aOffset, int lda,
            T[] b, int bOffset, int ldb);

        /// <summary>
        /// b holds the right-hand sides on entry and is overwritten with the solution.
        /// </summary>
        void Trsm(
                    MatrixOperationSide side,
            MatrixTriangle triangleMode,
            TransposeOperation transA,
            MatrixDiagonal diag,
            int m, int n,
            T alpha,
            T[] a, int aOffset, int lda,
            T[] b, int bOffset, int ldb);

        /// <summary>
        /// Only the triangle of c named by triangleMode is referenced and updated.
        /// </summary>
        void Syrk(
            MatrixTriangle triangleMode,
            TransposeOperation trans,
            int n, int k,
            T alpha,
            T[] a, int aOffset, int lda,
            T beta,
            T[] c, int cOffset, int ldc);

        /// <summary>
        /// a and b must share one shape, because trans applies to both.
        /// </summary>
        void Syr2k(
            MatrixTriangle triangleMode,
            TransposeOperation trans,
            int n, int k,
            T alpha,
            T[] a, int aOffset, int lda,
            T[] b, int bOffset, int ldb,
            T beta,
            T[] c, int cOffset, int ldc);
    }
}
