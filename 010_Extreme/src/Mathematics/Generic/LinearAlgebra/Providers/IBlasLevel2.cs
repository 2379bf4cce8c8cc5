/*
 * Declares the BLAS level 2 matrix-vector routines over raw arrays, so a provider can work on
 * storage owned by vectors and matrices elsewhere. Each matrix is passed as an array, a start
 * offset and a leading dimension. Each vector is an array, an offset and a stride, so one call can
 * reach a column, a row or a strided slice. Results are written in place.
 */
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Providers
{
    /// <summary>
    /// Defines BLAS operations on matrix-vector interaction.
    /// </summary>
    /// <typeparam name="T">The numeric type of the vectors.</typeparam>
    /// <remarks>
    /// <para>Vector indexing is 1-based. Matrices are always column-major and 1-based.</para>
    /// <para>This interface is for internal use by the framework. User code generally should
    /// be independent of internal infrastructure.</para>
    /// </remarks>
    public interface IBlasLevel2<T>
    {
        /// <summary>
        /// Per BLAS, y becomes alpha times op(A) times x plus beta times y, where op(A) is A or its
        /// transpose as transA selects. A is m by n, so x has n elements and y has m, or the
        /// reverse when transposed.
        /// </summary>
        void Gemv(
            TransposeOperation transA, int m, int n,
            T alpha,
            T[] a, int aOffset, int lda,
            T[] x, int xOffset, int incx,
            T beta,
            T[] y, int yOffset, int incy);

        void Trmv(
            MatrixTriangle triangleMode,
            TransposeOperation transA,
            MatrixDiagonal diag,
            int n,
            T[] a, int aOffset, int lda,
            T[] x, int xOffset, int incx);

        /// <summary>
        /// Solves a triangular system in place: x holds the right-hand side on entry and the
        /// solution on return.
        /// </summary>
        void Trsv(
            MatrixTriangle triangleMode,
            TransposeOperation transA,
            MatrixDiagonal diag,
            int n,
            T[] a, int aOffset, int lda,
            T[] x, int xOffset, int incx);

        void Symv(
            MatrixTriangle triangleMode,
            int n,
            T alpha,
            T[] a, int aOffset, int lda,
            T[] x, int xOffset, int incx,
            T beta,
            T[] y, int yOffset, int incy);

        void Ger(
            int m, int n,
            T alpha,
            T[] x, int xOffset, int incx,
            T[] y, int yOffset, int incy,
            T[] a, int aOffset, int lda);

        void Syr(
            MatrixTriangle triangleMode,
            int n,
            T alpha,
            T[] x, int xOffset, int incx,
            T[] a, int aOffset, int lda);

        void Syr2(
            MatrixTriangle triangleMode,
            int n,
            T alpha,
            T[] x, int xOffset, int incx,
            T[] y, int yOffset, int incy,
            T[] a, int aOffset, int lda);

        /// <summary>
        /// Only the band is stored, one matrix column per column of a, so lda must be at least kl +
        /// ku + 1; with kl = 1 and ku = 1 each column takes 3 entries.
        /// </summary>
        void Gbmv(
            TransposeOperation transA,
            int m, int n, int kl, int ku,
            T alpha,
            T[] a, int aOffset, int lda,
            T[] x, int xOffset, int incx,
            T beta,
            T[] y, int yOffset, int incy);

        /// <summary>
        /// Symmetric band form of Symv: only k off-diagonals of one triangle are stored, so lda
        /// must be at least k + 1.
        /// </summary>
        void Sbmv(
            MatrixTriangle triangleMode,
            int n,
            int k,
            T alpha,
            T[] a, int aOffset, int lda,
            T[] x, int xOffset, int incx,
            T beta,
            T[] y, int yOffset, int incy);

        void Tbmv(
            MatrixTriangle triangleMode,
            TransposeOperation transA,
            MatrixDiagonal diag,
            int n,
            int k,
            T[] a, int aOffset, int lda,
            T[] x, int xOffset, int incx);

        void Tbsv(
            MatrixTriangle triangleMode,
            TransposeOperation transA,
            MatrixDiagonal diag,
            int n,
            int k,
            T[] a, int aOffset, int lda,
            T[] x, int xOffset, int incx);
    }
}
