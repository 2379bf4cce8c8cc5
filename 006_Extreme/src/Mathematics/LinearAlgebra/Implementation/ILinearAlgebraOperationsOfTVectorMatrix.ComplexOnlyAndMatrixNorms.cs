namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Interface for the basic linear algebra operations (BLAS and LAPACK).
    /// </summary>
    public partial interface ILinearAlgebraOperations<T, TVector, TMatrix>
    {
        #region Complex-only operations

        /// <summary>
        /// Computes an inner product of two vectors.
        /// </summary>
        /// <returns>
        /// <c>Sum(x[i]*y[i])</c>
        /// </returns>
        T DotProduct(int n, TVector x, TVector y);
        /// <summary>
        /// Computes the inner product of the conjugate of a complex vector and another vector.
        /// </summary>
        /// <returns>
        /// <c>Sum(conj(x[i])*y[i])</c>
        /// </returns>
        T ConjugateDotProduct(int n, TVector x, TVector y);

        /// <summary>
        /// Computes the 1-norm of a complex vector.
        /// </summary>
        /// <remarks>
        /// The 1-norm of a vector is the sum of the absolute values of the real
        /// and imaginary parts of each element.
        /// </remarks>
        T RealOneNorm(int n, TVector x);

        /// <summary>
        /// Hermitian matrix-vector product (BLAS HEMV).
        /// </summary>
        void HermitianMultiplyAndAddInPlace(
            MatrixTriangle storedTriangle, int n,
            T alpha, TMatrix a,
            TVector x, T beta, TVector y);

        /// <summary>
        /// Conjugated rank-1 update (BLAS GERC).
        /// </summary>
        void ConjugateRankUpdate(int m, int n,
            T alpha, TVector x,
            TVector y,
            TMatrix a);

        /// <summary>
        /// Hermitian rank-1 update (BLAS HER). alpha must be real.
        /// </summary>
        void HermitianRankUpdate(
            MatrixTriangle storedTriangle, int n,
            T alpha, TVector x,
            TMatrix a);
        /// <summary>
        /// Hermitian rank-2 update (BLAS HER2).
        /// </summary>
        void HermitianRankUpdate(
            MatrixTriangle storedTriangle, int n,
            T alpha, TVector x, TVector y,
            TMatrix a);

        /// <summary>
        /// Hermitian matrix-matrix product (BLAS HEMM).
        /// </summary>
        void HermitianMultiplyAndAddInPlace(
            MatrixOperationSide side, MatrixTriangle storedTriangle,
            int m, int n,
            T alpha, TMatrix a,
            TMatrix b, T beta, TMatrix c);

        /// <summary>
        /// Hermitian rank-k update (BLAS HERK).
        /// </summary>
        void HermitianRankUpdate(
            MatrixTriangle storedTriangle, TransposeOperation trans,
            int n, int k, T alpha,
            TMatrix a, T beta,
            TMatrix c);

        /// <summary>
        /// Hermitian rank-2k update (BLAS HER2K).
        /// </summary>
        void HermitianRankUpdate(
            MatrixTriangle storedTriangle,
            TransposeOperation trans, int n, int k,
            T alpha,
            TMatrix a, TMatrix b,
            T beta,
            TMatrix c);
        #endregion

        #region Full matrix operations

        /// <summary>
        /// Copies all of a matrix or one triangle of it (LAPACK LACPY).
        /// </summary>
        void Copy(MatrixTriangle storedTriangle, int m, int n,
            TMatrix a, TMatrix b);

        /// <summary>
        /// Returns the norm of a full matrix elements.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method corresponds to the LAPACK routine DLANGE.
        /// </para>
        /// </remarks>
        T FullMatrixNorm(MatrixNorm norm, int m, int n, TMatrix a);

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
            int m, int n, TMatrix a);

        /// <summary>
        /// Computes the norm of a symmetric matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method corresponds to the LAPACK routine DLANSY.
        /// </para>
        /// </remarks>
        T SymmetricMatrixNorm(MatrixNorm norm,
            MatrixTriangle storedTriangle, int n, TMatrix a);

        /// <summary>
        /// Returns the norm of a Hermitian matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method corresponds to the LAPACK routine ZLANHE.
        /// </para>
        /// </remarks>
        T HermitianMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, TMatrix a);
        #endregion
    }
}
