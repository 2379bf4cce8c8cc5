/*
 * Declares the LAPACK routines a provider supplies for factoring, solving, inverting, condition
 * estimation and decompositions on column-major arrays with offset and leading dimension. Most
 * work in pairs: a factorization (Getrf, Geqrf, Potrf, Gbtrf, Pbtrf) overwrites a or ab. The
 * matching solve, inverse, multiply or condition routine must then get that storage unchanged,
 * with ipiv or tau where used. The info outputs follow LAPACK: zero is success, -i flags the i-th
 * argument, and a positive value is a routine-specific failure such as a singular factor.
 */
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Providers
{
    /// <summary>
    /// Represents the interface implemented by LAPACK providers.
    /// </summary>
    /// <typeparam name="T">The numeric type shared by all scalars, vectors and matrices.</typeparam>
    /// <remarks>
    /// This interface is for internal use by the framework. User code generally should
    /// be independent of internal infrastructure.
    /// </remarks>
    public interface ILapack<T>
    {
        // Auxiliary functions

        void Lacpy(
            MatrixTriangle storageTriangle,
            int m, int n,
            T[] a, int aOffset, int lda,
            T[] b, int bOffset, int ldb);

        // Linear equations

        void Getrf(
            int m, int n,
            T[] a, int aOffset, int lda,
            int[] ipiv,
            out int info);

        /// <summary>
        /// a and ipiv must be the Getrf output for the same n by n matrix; b holds nrhs right-hand
        /// sides as columns and is overwritten with the solutions.
        /// </summary>
        void Getrs(
            TransposeOperation trans,
            int n, int nrhs,
            T[] a, int aOffset, int lda,
            int[] ipiv,
            T[] b, int bOffset, int ldb,
            out int info);

        /// <summary>
        /// Turns the Getrf factors in a into the inverse in place; a positive info marks a zero
        /// pivot, meaning the matrix is singular.
        /// </summary>
        void Getri(
            int n,
            T[] a, int aOffset, int lda,
            int[] ipiv,
            out int info);

        /// <summary>
        /// Works from the Getrf factors, but anorm must be the norm of the unfactored matrix in the
        /// same norm, for instance from Lange taken before Getrf overwrites a. An rcond near zero
        /// means nearly singular.
        /// </summary>
        void Gecon(
            MatrixNorm norm,
            int n,
            T[] a, int aOffset, int lda,
            T anorm,
            out T rcond,
            out int info);

        // Orthogonal factorization

        void Geqrf(
            int m, int n,
            T[] a, int aOffset, int lda,
            T[] tau, int tauOffset,
            out int info);

        /// <summary>
        /// Applies Q or its transpose to c without forming Q, reading the k reflectors Geqrf left
        /// below the diagonal of a and in tau.
        /// </summary>
        void Ormqr(
            MatrixOperationSide side,
            TransposeOperation trans,
            int m, int n, int k,
            T[] a, int aOffset, int lda,
            T[] tau, int tauOffset,
            T[] c, int cOffset, int ldc,
            out int info);

        // Nonsymmetric General

        T Lange(
            MatrixNorm norm,
            int m, int n,
            T[] a, int aOffset, int lda);

        // Triangular
        
        void Trtrs(
            MatrixTriangle storageTriangle,
            TransposeOperation trans,
            MatrixDiagonal diag,
            int n, int nrhs,
            T[] a, int aOffset, int lda,
            T[] b, int bOffset, int ldb,
            out int info);
        
        void Trtri(
            MatrixTriangle storageTriangle,
            MatrixDiagonal diag,
            int n,
            T[] a, int aOffset, int lda,
            out int info);
        
        void Trcon(
            MatrixNorm norm,
            MatrixTriangle storageTriangle,
            MatrixDiagonal diag,
            int n,
            T[] a, int aOffset, int lda,
            out T rcond,
            out int info);

        T Lantr(
            MatrixNorm norm,
            MatrixTriangle storageTriangle,
            MatrixDiagonal diag,
            int m, int n,
            T[] a, int aOffset, int lda);

        // Positive definite
        
        void Potrf(
            MatrixTriangle storageTriangle,
            int n,
            T[] a, int aOffset, int lda,
            out int info);
        
        void Potri(
            MatrixTriangle storageTriangle,
            int n,
            T[] a, int aOffset, int lda,
            out int info);
        
        /// <summary>
        /// a must hold the Potrf factor in the same storageTriangle; b is overwritten with the
        /// solutions.
        /// </summary>
        void Potrs(
            MatrixTriangle storageTriangle,
            int n, int nrhs,
            T[] a, int aOffset, int lda,
            T[] b, int bOffset, int ldb,
            out int info);
        
        /// <summary>
        /// aNorm is the norm of the original symmetric matrix, taken before Potrf overwrites a.
        /// </summary>
        void Pocon(
            MatrixTriangle storageTriangle,
            int n,
            T[] a, int aOffset, int lda,
            T aNorm,
            out T rcond,
            out int info);

        // Singular value decomposition

        void Gesdd(
            char jobz,
            int m, int n,
            T[] a, int aOffset, int lda,
            T[] s,
            T[] u, int ldu,
            T[] vt, int ldvt,
            out int info);

        // Eigenvalues and eigenvectors

        void Syevd(
            char jobz,
            MatrixTriangle storageTriangle,
            int n,
            T[] a, int aOffset, int lda,
            T[] w, int wOffset,
            out int info);

        /// <summary>
        /// Eigenvalues come back split into real parts in wr and imaginary parts in wi; jobvl and
        /// jobvr choose whether vl and vr are filled.
        /// </summary>
        void Geev(
            char jobvl, char jobvr,
            int n,
            T[] a, int aOffset, int lda,
            T[] wr,
            T[] wi,
            T[] vl, int ldvl,
            T[] vr, int ldvr,
            out int info);

        // General matrices

        void Gbtrf(
            int m, int n, int kl, int ku,
            T[] ab, int abOffset, int ldab,
            int[] ipiv,
            out int info);

        /// <summary>
        /// ab and ipiv come from Gbtrf, whose layout needs ldab at least 2*kl + ku + 1 for pivot
        /// fill-in; kl = 1, ku = 2 gives 6.
        /// </summary>
        void Gbtrs(
            TransposeOperation trans,
            int n, int kl, int ku, int nrhs,
            T[] ab, int abOffset, int ldab,
            int[] ipiv,
            T[] b, int bOffset, int ldb,
            out int info);

        void Gbcon(
            MatrixNorm norm,
            int n, int kl, int ku,
            T[] ab, int abOffset, int ldab,
            int []ipiv,
            T aNorm,
            out T rcond,
            out int info);

        // Triangular banded matrices

        void Tbtrs(
                    MatrixTriangle storageTriangle,
            TransposeOperation trans,
            MatrixDiagonal diag,
            int n, int kd, int nrhs,
            T[] ab, int abOffset, int ldab,
            T[] b, int bOffset, int ldb,
            out int info);

        // Symmetric banded matrices

        void Pbtrf(
            MatrixTriangle storageTriangle,
            int n, int kd,
            T[] ab, int abOffset, int ldab,
            out int info);

        /// <summary>
        /// ab holds the Pbtrf factor, kd off-diagonals in columns of at least kd + 1 entries.
        /// </summary>
        void Pbtrs(
            MatrixTriangle storageTriangle,
            int n, int kd, int nrhs,
            T[] ab, int abOffset, int ldab,
            T[] b, int bOffset, int ldb,
            out int info);

        void Pbcon(
            MatrixTriangle storageTriangle,
            int n, int kd,
            T[] ab, int abOffset, int ldab,
            T aNorm,
            out T rcond,
            out int info);

    }
}
