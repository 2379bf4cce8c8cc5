namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Complex LAPACK kernel.
    /// </summary>
    public abstract class ComplexLapack
    {
        /// <summary>
        /// Copies all or part of a two-dimensional matrix A to another matrix B.
        /// </summary>
        /// <param name="uplo">Specifies the part of the matrix A to be copied to B.</param>
        /// <param name="m">The number of rows in the matrix A.</param>
        /// <param name="n">The number of columns in the matrix A.</param>
        /// <param name="a">A <see cref="DoubleComplex"/> array containing the source matrix.</param>
        /// <param name="aOffset">The index of the first element of the matrix.</param>
        /// <param name="lda">The leading dimension.</param>
        /// <param name="b">A <see cref="DoubleComplex"/> array containing the target matrix.</param>
        /// <param name="bOffset">The index of the first element of the target matrix.</param>
        /// <param name="ldb">The leading dimension of the target matrix.</param>
        public abstract void Zlacpy(MatrixTriangleMode uplo, int m, int n, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] b, int bOffset, int ldb);
        /// <summary>
        /// Computes an <see cref="LUDecomposition">LU factorization</see> of a general
        /// matrix, using partial pivoting with row interchanges.
        /// </summary>
        /// <param name="m">The number of rows in the matrix.</param>
        /// <param name="n">The number of columns in the matrix.</param>
        /// <param name="a">A <see cref="DoubleComplex"/> array where the matrix elements are stored.</param>
        /// <param name="aOffset">The offset (zero-based index) of the first element of the array value containing the first element of the matrix.</param>
        public abstract void Zgetrf(int m, int n, DoubleComplex[] a, int aOffset, int lda, int[] ipiv, out int info);
        /// <summary>
        /// Solves a system of linear equations with an LU-decomposed matrix.
        /// </summary>
        public abstract void Zgetrs(TransposeOperation trans, int n, int nrhs, DoubleComplex[] a, int aOffset, int lda, int[] ipiv, DoubleComplex[] b, int bOffset, int ldb, out int info);
        /// <summary>
        /// Computes the inverse of an LU-decomposed matrix.
        /// </summary>
        public abstract void Zgetri(int n, DoubleComplex[] a, int aOffset, int lda, int[] ipiv, out int info);
        /// <summary>
        /// Estimates the condition number of a LU-decomposed matrix.
        /// </summary>
        public abstract void Zgecon(MatrixNorm norm, int n, DoubleComplex[] a, int aOffset, int lda, double anorm, out double rcond, out int info);
        /// <summary>
        /// Performs a <see cref="QRDecomposition">QR factorization</see> of a matrix.
        /// </summary>
        public abstract void Zgeqrf(int m, int n, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] tau, int tauOffset, out int info);
        /// <summary>
        /// Applies the unitary factor Q stored by Zgeqrf in a and tau to the matrix c from the
        /// given side, optionally transposed; k is the number of reflectors and must match what
        /// Zgeqrf produced.
        /// </summary>
        public abstract void Zunmqr(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] tau, int tauOffset, DoubleComplex[] c, int cOffset, int ldc, out int info);
        /// <summary>
        /// Solves a system of linear equations with a triangular matrix.
        /// </summary>
        public abstract void Ztrtrs(MatrixTriangleMode triangleMode, TransposeOperation trans, MatrixDiagonalMode diag, int n, int nrhs, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] b, int bOffset, int ldb, out int info);
        /// <summary>
        /// Inverts a triangular matrix in place; with a unit diagonal mode the diagonal entries of
        /// a are not read and are taken as one.
        /// </summary>
        public abstract void Ztrtri(MatrixTriangleMode triangleMode, MatrixDiagonalMode diag, int n, DoubleComplex[] a, int aOffset, int lda, out int info);
        /// <summary>
        /// Returns the reciprocal condition estimate in rcond, so values near zero mean an
        /// ill-conditioned matrix; unlike Zgecon and Zpocon it takes no precomputed norm.
        /// </summary>
        public abstract void Ztrcon(MatrixNorm norm, MatrixTriangleMode triangleMode, MatrixDiagonalMode diag, int n, DoubleComplex[] a, int aOffset, int lda, out double rcond, out int info);
        /// <summary>
        /// Computes the Cholesky factorization of a positive definite matrix.
        /// </summary>
        public abstract void Zpotrf(MatrixTriangleMode triangleMode, int n, DoubleComplex[] a, int aOffset, int lda, out int info);
        /// <summary>
        /// Computes the inverse of a positive definite matrix using its Cholesky factorization.
        /// </summary>
        public abstract void Zpotri(MatrixTriangleMode triangleMode, int n, DoubleComplex[] a, int aOffset, int lda, out int info);
        /// <summary>
        /// Solves a system of linear equations given a positive definite, Cholesky-factored
        /// matrix.
        /// </summary>
        public abstract void Zpotrs(MatrixTriangleMode triangleMode, int n, int nrhs, DoubleComplex[] a, int aOffset, int lda, DoubleComplex[] b, int bOffset, int ldb, out int info);
        /// <summary>
        /// Estimates the conditioning of a positive definite, Cholesky-factored matrix.
        /// </summary>
        public abstract void Zpocon(MatrixTriangleMode triangleMode, int n, DoubleComplex[] a, int aOffset, int lda, double aNorm, out double rcond, out int info);
    }
}
