namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Interface for the basic linear algebra operations (BLAS and LAPACK).
    /// </summary>
    public partial interface ILinearAlgebraOperations<T>
    {
        #region Complex-only operations

        /// <summary>
        /// Computes an inner product of two vectors.
        /// </summary>
        /// <returns>
        /// <c>Sum(x[i]*y[i])</c>
        /// </returns>
        T DotProduct(int n, Collections.ArraySlice<T> x, Collections.ArraySlice<T> y);
        /// <summary>
        /// Computes the inner product of the conjugate of a complex vector and another vector.
        /// </summary>
        /// <returns>
        /// <c>Sum(conj(x[i])*y[i])</c>
        /// </returns>
        T ConjugateDotProduct(int n, Collections.ArraySlice<T> x, Collections.ArraySlice<T> y);

        /// <summary>
        /// Computes the 1-norm of a complex vector.
        /// </summary>
        /// <remarks>
        /// The 1-norm of a vector is the sum of the absolute values of the real
        /// and imaginary parts of each element.
        /// </remarks>
        T RealOneNorm(int n, Collections.ArraySlice<T> x);

        /// <summary>
        /// Hermitian matrix-vector product (BLAS HEMV). The diagonal of a is taken as real, and
        /// only storedTriangle is referenced.
        /// </summary>
        void HermitianMultiplyAndAddInPlace(
            MatrixTriangle storedTriangle, int n,
            T alpha, Collections.Array2D<T> a,
            Collections.ArraySlice<T> x, T beta, Collections.ArraySlice<T> y);

        /// <summary>
        /// Conjugated rank-1 update a = alpha*x*conj(y)' + a (BLAS GERC). It differs from
        /// RankUpdate only for complex T.
        /// </summary>
        void ConjugateRankUpdate(int m, int n,
            T alpha, Collections.ArraySlice<T> x,
            Collections.ArraySlice<T> y,
            Collections.Array2D<T> a);

        /// <summary>
        /// Hermitian rank-1 update a = alpha*x*conj(x)' + a (BLAS HER). alpha must be real for the
        /// result to stay Hermitian.
        /// </summary>
        void HermitianRankUpdate(
            MatrixTriangle storedTriangle, int n,
            T alpha, Collections.ArraySlice<T> x,
            Collections.Array2D<T> a);
        /// <summary>
        /// Hermitian rank-2 update (BLAS HER2). Only storedTriangle of a changes.
        /// </summary>
        void HermitianRankUpdate(
            MatrixTriangle storedTriangle, int n,
            T alpha, Collections.ArraySlice<T> x, Collections.ArraySlice<T> y,
            Collections.Array2D<T> a);

        /// <summary>
        /// Hermitian matrix-matrix product (BLAS HEMM). side places the Hermitian a on the left or
        /// on the right of b.
        /// </summary>
        void HermitianMultiplyAndAddInPlace(
            MatrixOperationSide side, MatrixTriangle storedTriangle,
            int m, int n,
            T alpha, Collections.Array2D<T> a,
            Collections.Array2D<T> b, T beta, Collections.Array2D<T> c);

        /// <summary>
        /// Hermitian rank-k update (BLAS HERK). alpha and beta are used as real values so that c
        /// stays Hermitian.
        /// </summary>
        void HermitianRankUpdate(
            MatrixTriangle storedTriangle, TransposeOperation trans,
            int n, int k, T alpha,
            Collections.Array2D<T> a, T beta,
            Collections.Array2D<T> c);

        /// <summary>
        /// Hermitian rank-2k update (BLAS HER2K).
        /// </summary>
        void HermitianRankUpdate(
            MatrixTriangle storedTriangle,
            TransposeOperation trans, int n, int k,
            T alpha,
            Collections.Array2D<T> a, Collections.Array2D<T> b,
            T beta,
            Collections.Array2D<T> c);
        #endregion

        #region Full matrix operations

        /// <summary>
        /// Copies an m by n matrix a into b (LAPACK LACPY). storedTriangle limits the copy to one
        /// triangle, and elements of b outside it are left unchanged.
        /// </summary>
        void Copy(MatrixTriangle storedTriangle, int m, int n,
            Collections.Array2D<T> a, Collections.Array2D<T> b);

        /// <summary>
        /// Returns the norm of a full matrix elements.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method corresponds to the LAPACK routine DLANGE.
        /// </para>
        /// </remarks>
        T FullMatrixNorm(MatrixNorm norm, int m, int n, Collections.Array2D<T> a);

        /// <summary>
        /// Computes the norm of a triangular matrix's upper or lower triangle.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method corresponds to the LAPACK routine DLANTR.
        /// </para>
        /// </remarks>
        T TriangularMatrixNorm(MatrixNorm norm,
            MatrixTriangle storedTriangle, MatrixDiagonal diag,
            int m, int n, Collections.Array2D<T> a);

        /// <summary>
        /// Computes the norm of a symmetric matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method corresponds to the LAPACK routine DLANSY.
        /// </para>
        /// </remarks>
        T SymmetricMatrixNorm(MatrixNorm norm,
            MatrixTriangle storedTriangle, int n, Collections.Array2D<T> a);

        /// <summary>
        /// Returns the norm of a Hermitian matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method corresponds to the LAPACK routine ZLANHE.
        /// </para>
        /// </remarks>
        T HermitianMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Collections.Array2D<T> a);
        #endregion
    }
}
