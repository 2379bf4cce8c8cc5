using System;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.LinearAlgebra
{
    internal partial class SinglePrecisionDecompositionOperations: DecompositionOperations<Single>
    {
        /// <summary>
        /// Computes the LU factorization.
        /// </summary>
        /// <param name="ipiv">(out)</param>
        public override void LUDecompose(
            int m, int n,
            Array2D<Complex<float>> a, Array1D<int> ipiv,
            out int info)
        {
            // Complex elements have no direct native counterpart, so the backing array is pinned
            // and passed as a raw pointer. The pin lasts only as long as the using block, so the
            // pointer must not outlive the call.
            var lda = a.LeadingDimension;
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
            {
                // ipiv is an ordinary int array and is passed without explicit pinning. The pinned
                // pointer is combined with a.Offset and lda, so a may still be a sub-view.
                SinglePrecisionLapackOperations.c_lu(m, n,
                    PinnedArray.GetPointer(fA), a.Offset, lda, ipiv.Values, ipiv.Offset, out info);
            }
        }

        /// <summary>
        /// Solves system of linear equations A * X = B or A^T*X = B with a general
        ///  N-by-N matrix A using the LU factorization computed
        ///  by LUDecompose.
        /// </summary>
        public override void LUSolve(TransposeOperation trans, int n, int nrhs,
            Array2D<Complex<float>> a, Array1D<int> ipiv, Array2D<Complex<float>> b,
            out int info)
        {
            // a and ipiv must be unchanged from LUDecompose.
            var lda = a.LeadingDimension;
            // b is overwritten with the solution.
            var ldb = b.LeadingDimension;
            // For complex data 'C' is a true conjugate transpose and differs from 'T'. The enum
            // order must match the table.
            var fTrans = SinglePrecisionDecompositionOperations.s_transposeOps[(int)trans];
            // Both arrays stay pinned for the whole call. Disposal unpins b first, then a.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fB = ArrayPinning.Pin<Complex<float>>(b))
                {
                    SinglePrecisionLapackOperations.c_lu_solve(fTrans, n, nrhs, PinnedArray.GetPointer(fA),
                        a.Offset, lda, ipiv.Values, ipiv.Offset, PinnedArray.GetPointer(fB), b.Offset, ldb, out info);
                }
        }

        /// <summary>
        /// Computes the inverse of a matrix using the LU factorization computed
        ///  by LUDecompose.
        /// </summary>
        /// <param name="n">The order of the matrix.</param>
        /// <param name="a">
        ///  Contains the factors L and U from the factorization A = P*L*U
        ///  as computed by luDecompose.
        /// </param>
        public override void LUInvert(int n, Array2D<Complex<float>> a, Array1D<int> ipiv, out int info)
        {
            // The inverse overwrites the factors in a.
            var lda = a.LeadingDimension;
            // The array stays pinned only for the duration of the native call.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
            {
                SinglePrecisionLapackOperations.c_lu_invert(n,
                    PinnedArray.GetPointer(fA), a.Offset, lda, ipiv.Values, ipiv.Offset, out info);
            }
        }

        /// <summary>
        /// Estimates the reciprocal of the condition number of a matrix and its LU
        ///  factorization.
        /// </summary>
        public override void LUEstimateCondition(MatrixNorm norm, int n, Array2D<Complex<float>> a,
            float aNorm, out float rcond, out int info)
        {
            // a must hold the LU factors, with aNorm computed from the original matrix.
            var lda = a.LeadingDimension;
            // The array stays pinned only for the duration of the native call.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
            {
                // rcond is a reciprocal estimate, and the norm code must be the one used to
                // compute aNorm.
                SinglePrecisionLapackOperations.c_lu_condition(s_normChars[(int)norm], n,
                    PinnedArray.GetPointer(fA), a.Offset, lda, aNorm,
                out rcond, out info);
            }
        }

        /// <summary>
        /// Computes a QR factorization of a general complex m-by-n matrix A (m &gt;= n).
        ///  The factorization has the form A = Q * R, where Q is an m-by-m
        ///  unitary matrix and R is upper triangular (upper trapezoidal if m &lt; n).
        /// </summary>
        public override void QRDecompose(
            int m, int n,
            Array2D<Complex<float>> a,
            Array1D<Complex<float>> tau,
            out int info)
        {
            // info is cleared first so that the early return reports success.
            info = 0;
            // An empty matrix has no factorization, so the native call is skipped.
            if (m == 0 || n == 0)
                return;
            // The check compares the array length with the index of the last element, so it
            // catches storage that is too short before a raw pointer is handed out. For m=2, n=3
            // and lda=2 at offset 0, the last index is 5.
            if (a.Values.Length <= a.GetIndex(m - 1, n - 1))
                throw new InvalidOperationException();
            // The stride may exceed m when a is a sub-block.
            var lda = a.LeadingDimension;
            // Both a and tau stay pinned for the whole call.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fTau = ArrayPinning.Pin<Complex<float>>(tau))
                    SinglePrecisionLapackOperations.c_qr(m, n,
                        PinnedArray.GetPointer(fA), a.Offset, lda, PinnedArray.GetPointer(fTau), tau.Offset, out info);
        }

        /// <summary>
        /// Computes an RQ factorization of a general complex m-by-n matrix A (m&lt;=n).
        /// The factorization has the form A = R * Q, where Q is an m-by-m
        ///  unitary matrix and R is upper triangular (upper trapezoidal if m &lt; n).
        /// </summary>
        public override void RQDecompose(int m, int n,
            Array2D<Complex<float>> a, Array1D<Complex<float>> tau,
            out int info)
        {
            // info is cleared first so that the early return reports success.
            info = 0;
            // An empty matrix has no factorization, so the native call is skipped.
            if (m == 0 || n == 0)
                return;
            // The length check against the last element prevents native writes past the end of a.
            if (a.Values.Length <= a.GetIndex(m - 1, n - 1))
                throw new InvalidOperationException();

            // The stride may exceed m when a is a sub-block.
            var lda = a.LeadingDimension;
            // R is stored in the last m columns, and the reflectors fill the rest. tau receives
            // min(m, n) factors.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fTau = ArrayPinning.Pin<Complex<float>>(tau))
                    SinglePrecisionLapackOperations.c_rq(m, n,
                        PinnedArray.GetPointer(fA), a.Offset, lda, PinnedArray.GetPointer(fTau), tau.Offset, out info);
        }


        /// <summary>
        /// QL decomposition.
        /// </summary>
        public override void QLDecompose(int m, int n,
            Array2D<Complex<float>> a, Array1D<Complex<float>> tau,
            out int info)
        {
            // info is cleared first so that the early return reports success.
            info = 0;
            // An empty matrix has no factorization, so the native call is skipped.
            if (m == 0 || n == 0)
                return;
            // The length check against the last element prevents native writes past the end of a.
            if (a.Values.Length <= a.GetIndex(m - 1, n - 1))
                throw new InvalidOperationException();
            // The stride may exceed m when a is a sub-block.
            var lda = a.LeadingDimension;
            // Both a and tau stay pinned until the call returns.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fTau = ArrayPinning.Pin<Complex<float>>(tau))
                    SinglePrecisionLapackOperations.c_ql(m, n,
                        PinnedArray.GetPointer(fA), a.Offset, lda, PinnedArray.GetPointer(fTau), tau.Offset, out info);
        }

        /// <summary>
        /// LQ decomposition.
        /// </summary>
        public override void LQDecompose(int m, int n,
            Array2D<Complex<float>> a, Array1D<Complex<float>> tau,
            out int info)
        {
            // info is cleared first so that the early return reports success.
            info = 0;
            // An empty matrix has no factorization, so the native call is skipped.
            if (m == 0 || n == 0)
                return;
            // The length check against the last element prevents native writes past the end of a.
            if (a.Values.Length <= a.GetIndex(m - 1, n - 1))
                throw new InvalidOperationException();
            // The stride may exceed m when a is a sub-block.
            var lda = a.LeadingDimension;
            // Both a and tau stay pinned until the call returns.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fTau = ArrayPinning.Pin<Complex<float>>(tau))
                    SinglePrecisionLapackOperations.c_lq(m, n,
                        PinnedArray.GetPointer(fA), a.Offset, lda, PinnedArray.GetPointer(fTau), tau.Offset, out info);
        }

        /// <summary>
        /// Solves a triangular system of equations
        /// 
        ///  A * X = B
        ///  or A**T * X = B,
        ///  with a triangular matrix A, and multiple right-hand sides.
        /// 
        /// </summary>
        public override void TriangularSolve(
            MatrixTriangle storageTriangle, TransposeOperation trans, MatrixDiagonal diag,
            int n, int nrhs, Array2D<Complex<float>> a, Array2D<Complex<float>> b, out int info)
        {
            // Only the chosen triangle of a is read.
            var lda = a.LeadingDimension;
            // b is overwritten with the solution.
            var ldb = b.LeadingDimension;
            // For complex data 'C' solves with the conjugate transpose, which differs from 'T'.
            var fTrans = SinglePrecisionDecompositionOperations.s_transposeOps[(int)trans];
            // Any triangle other than Upper is read as Lower.
            var fTriangle = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            // With a unit diagonal the stored diagonal entries are ignored.
            var fDiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';
            // Both arrays are pinned for the call. A positive info marks a zero diagonal element.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fB = ArrayPinning.Pin<Complex<float>>(b))
                    SinglePrecisionLapackOperations.c_triangular_solve(fTriangle, fTrans, fDiag,
                        n, nrhs, PinnedArray.GetPointer(fA), a.Offset, lda, PinnedArray.GetPointer(fB), b.Offset, ldb, out info);
        }

        /// <summary>
        ///  Computes the inverse of a triangular matrix A.
        /// </summary>
        public override void TriangularInvert(MatrixTriangle storageTriangle, MatrixDiagonal diag,
            int n, Array2D<Complex<float>> a, out int info)
        {
            // The inverse replaces the chosen triangle of a.
            var lda = a.LeadingDimension;
            // Any triangle other than Upper is read as Lower.
            var fTriangle = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            // With a unit diagonal the stored diagonal entries are ignored.
            var fDiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';
            // A positive info i means A(i,i) is zero and no inverse was formed.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                SinglePrecisionLapackOperations.c_triangular_invert(fTriangle, fDiag, n, PinnedArray.GetPointer(fA), a.Offset, lda, out info);
        }

        /// <summary>
        /// Estimates the reciprocal of the condition number of a triangular
        ///  matrix A.
        /// </summary>
        public override void TriangularEstimateCondition(MatrixNorm norm,
            MatrixTriangle storageTriangle, MatrixDiagonal diag,
            int n, Array2D<Complex<float>> a, out float rcond, out int info)
        {
            // The routine computes the norm of the triangle itself, so no aNorm is passed.
            var lda = a.LeadingDimension;
            // Any triangle other than Upper is read as Lower.
            var fTriangle = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            // With a unit diagonal the stored diagonal entries are ignored.
            var fDiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';
            // Only the one-norm and infinity-norm codes are accepted.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                SinglePrecisionLapackOperations.c_triangular_condition(s_normChars[(int)norm], fTriangle, fDiag, n,
                    PinnedArray.GetPointer(fA), a.Offset, lda, out rcond, out info);
        }

        /// <summary>
        /// Computes the Cholesky decomposition of a Hermitian positive definite
        ///  matrix A.
        /// </summary>
        /// <param name="n">The order of the matrix A.</param>
        /// <param name="storageTriangle">Specifies whether the upper or lower triangular part of A is stored.</param>
        /// <param name="a">The matrix to decompose.</param>
        /// <param name="info">
        ///  Returns the status code of the underlying Lapack function. 0 indicates
        ///  success, -i the i-th argument had an illegal value, i the leading minor
        ///  of order i is not positive definite or singular.
        /// </param>
        public override void CholeskyDecompose(
            MatrixTriangle storageTriangle, int n, Array2D<Complex<float>> a, out int info)
        {
            // The diagonal of a Hermitian matrix is real. Imaginary parts stored on the diagonal
            // are not used.
            var lda = a.LeadingDimension;
            // A positive info i means the leading minor of order i is not positive definite, and a
            // is partly overwritten.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                SinglePrecisionLapackOperations.c_cholesky(
                    storageTriangle == MatrixTriangle.Upper ? 'U' : 'L',
                    n, PinnedArray.GetPointer(fA), a.Offset, lda, out info);
        }

        /// <summary>
        ///  Computes the inverse of a Hermitian positive definite matrix,
        ///  using the Cholesky factor U computed by
        ///  CholeskyDecompose.
        /// </summary>
        /// <param name="n">The order of the matrix U.</param>
        /// <param name="storageTriangle">Specifies whether the upper or lower triangular part of A is stored.</param>
        /// <param name="a">
        ///  Contains the factors U or L from the Cholesky factorization
        ///  A = U^H*U or A = L*L^H, as computed by
        ///  CholeskyDecompose.
        /// </param>
        /// <param name="info">
        ///  Returns the status code of the underlying Lapack function. 0 indicates
        ///  success, -i the i-th argument had an illegal value, i the leading minor
        ///  of order i is not positive definite or singular.
        /// </param>
        public override void CholeskyInvert(MatrixTriangle storageTriangle, int n, Array2D<Complex<float>> a,
            out int info)
        {
            // a must hold the factor in the same triangle that was used when factoring.
            var lda = a.LeadingDimension;
            // Only one triangle of the Hermitian inverse is written. The other half equals its
            // conjugate transpose.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                SinglePrecisionLapackOperations.c_choleksy_invert(
                    storageTriangle == MatrixTriangle.Upper ? 'U' : 'L',
                    n, PinnedArray.GetPointer(fA), a.Offset, lda, out info);
        }


        /// <summary>
        /// Solves a system of linear equations A*X = B with a Hermitian
        ///  positive definite matrix A using the Cholesky factorization
        ///  A = U^H*U or A = L*L^H computed by
        ///  CholeskyDecompose.
        /// </summary>
        /// <param name="n">The order of the matrix U.</param>
        /// <param name="nrhs">The number of right hand sides, i.e., the number of columns of the matrix B.</param>
        /// <param name="storageTriangle">Specifies whether the upper or lower triangular part of A is stored.</param>
        /// <param name="a">
        ///  Contains the factors U or L from the Cholesky factorization
        ///  A = U^H*U or A = L*L^H, as computed by
        ///  CholeskyDecompose.
        /// </param>
        /// <param name="b">On entry, the right hand side matrix B; on exit, the solution X.</param>
        /// <param name="info">
        ///  Returns the status code of the underlying Lapack function. 0 indicates
        ///  success, -i the i-th argument had an illegal value, i the leading minor
        ///  of order i is not positive definite or singular.
        /// </param>
        public override void CholeskySolve(MatrixTriangle storageTriangle, int n, int nrhs,
            Array2D<Complex<float>> a, Array2D<Complex<float>> b, out int info)
        {
            // a must hold the Cholesky factor and is only read.
            var lda = a.LeadingDimension;
            // b is overwritten with the solution.
            var ldb = b.LeadingDimension;
            // The triangle flag must match the one used for factoring.
            var fTriangle = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            // Both arrays stay pinned for the whole call.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fB = ArrayPinning.Pin<Complex<float>>(b))
                    SinglePrecisionLapackOperations.c_choleksy_solve(fTriangle, n, nrhs, PinnedArray.GetPointer(fA), a.Offset, lda, PinnedArray.GetPointer(fB), b.Offset, ldb, out info);
        }

        /// <summary>
        /// Estimates the reciprocal of the condition number of a Hermitian,
        ///  positive definite matrix A using the Cholesky factorization A =
        ///  U^H*U or A = L*L^H
        ///  (as computed by
        ///  CholeskyDecompose).
        /// </summary>
        /// <param name="n">The order of the matrix A.</param>
        /// <param name="storageTriangle">Specifies whether the upper or lower triangular part of A is stored.</param>
        /// <param name="a">
        ///  The factor U or L from the Cholesky factorization A = U^H*U or
        ///  A = L*L^H, as computed by
        ///  CholeskyDecompose.
        /// </param>
        /// <param name="info">
        ///  Returns the status code of the underlying Lapack function. 0 indicates
        ///  success, -i the i-th argument had an illegal value, i the leading minor
        ///  of order i is not positive definite or singular.
        /// </param>
        public override void CholeskyEstimateCondition(MatrixTriangle storageTriangle, int n,
            Array2D<Complex<float>> a, float aNorm, out float rcond, out int info)
        {
            // aNorm is the one-norm of the original Hermitian matrix.
            var lda = a.LeadingDimension;
            // rcond is a reciprocal estimate, and the array stays pinned only during the call.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                SinglePrecisionLapackOperations.c_choleksy_condition(
                    storageTriangle == MatrixTriangle.Upper ? 'U' : 'L',
                    n, PinnedArray.GetPointer(fA), a.Offset, lda, aNorm, out rcond, out info);
        }


        /// <summary>
        ///  Computes a Bunch-Kaufman factorization of an indefinite
        ///  Hermitian matrix A.
        /// </summary>
        /// <param name="triangleMode">Specifies whether the upper or lower triangular part of A is stored.</param>
        /// <param name="n">The order of the matrix A.</param>
        /// <param name="a">
        ///  Contains the matrix A. On exit the
        ///  block diagonal matrix D and the multipliers used to obtain
        ///  the factor U (L).
        /// </param>
        /// <param name="ipiv">(out) Details of the interchanges and the block structure of D</param>
        /// <param name="info">
        ///  Returns the status code of the underlying Lapack function. 0 indicates
        ///  success, -i the i-th argument had an illegal value, i the leading minor
        ///  of order i is not positive definite or singular.
        /// </param>
        public override void HermitianDecompose(MatrixTriangle triangleMode, int n, 
            Array2D<Complex<float>> a,
            Array1D<int> ipiv, out int info)
        {
            // Pivoting uses 1-by-1 and 2-by-2 blocks, so indefinite Hermitian matrices are
            // handled.
            var lda = a.LeadingDimension;

            // The ipiv encoding (positive for 1-by-1 blocks, paired negatives for 2-by-2 blocks)
            // must reach the solve, invert and condition routines unchanged. A positive info means
            // D is singular.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                SinglePrecisionLapackOperations.c_hermitian_decompose(
                    triangleMode == MatrixTriangle.Upper ? 'U' : 'L', n,
                    PinnedArray.GetPointer(fA), a.Offset, lda, ipiv.Values, ipiv.Offset, out info);
        }

        /// <summary>
        /// Computes the inverse of a Hermitian indefinite matrix,
        ///  using the factors U and D or L and D computed by
        ///  HermitianDecompose.
        /// </summary>
        public override void HermitianInvert(MatrixTriangle triangleMode, int n,
            Array2D<Complex<float>> a,
            Array1D<int> ipiv, out int info)
        {
            // a and ipiv must be the output of HermitianDecompose.
            var lda = a.LeadingDimension;
            // The inverse is written into the same triangle of a.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                SinglePrecisionLapackOperations.c_hermitian_invert(
                    triangleMode == MatrixTriangle.Upper ? 'U' : 'L', n,
                    PinnedArray.GetPointer(fA), a.Offset, lda, ipiv.Values, ipiv.Offset, out info);
        }

        /// <summary>
        /// Solves a system of linear equations A * X = B,
        ///  with a Hermitian matrix A, using the Bunch-Kaufman
        ///  factorization A = U * D * U^H or A = L * D * L^H
        ///  computed by HermitianDecompose.
        /// </summary>
        public override void HermitianSolve(MatrixTriangle triangleMode, int n, int nrhs, 
            Array2D<Complex<float>> a,
            Array1D<int> ipiv, Array2D<Complex<float>> b, out int info)
        {
            // a and ipiv must be unchanged since the factorization.
            var lda = a.LeadingDimension;
            // b is overwritten with the solution.
            var ldb = b.LeadingDimension;
            // The triangle flag must match the one used for factoring.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fB = ArrayPinning.Pin<Complex<float>>(b))
                    SinglePrecisionLapackOperations.c_hermitian_solve(
                        triangleMode == MatrixTriangle.Upper ? 'U' : 'L', n, nrhs,
                        PinnedArray.GetPointer(fA), a.Offset, lda, ipiv.Values, ipiv.Offset, PinnedArray.GetPointer(fB), b.Offset, ldb, out info);
        }

        /// <summary>
        /// Estimates the reciprocal of the condition number of a Hermitian
        ///  indefinite matrix A using the factorization A = U*D*U^H or A = L*D*L^H
        ///  (as computed by
        ///  HermitianDecompose).
        /// </summary>
        public override void HermitianEstimateCondition(MatrixTriangle triangleMode, int n,
            Array2D<Complex<float>> a, Array1D<int> ipiv, float aNorm, out float rcond,
            out int info)
        {
            // aNorm is the one-norm of the original matrix.
            var lda = a.LeadingDimension;
            // ipiv is needed to apply the block-diagonal D.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                SinglePrecisionLapackOperations.c_hermitian_condition(
                    triangleMode == MatrixTriangle.Upper ? 'U' : 'L', n,
                    PinnedArray.GetPointer(fA), a.Offset, lda, ipiv.Values, ipiv.Offset, aNorm,
                    out rcond, out info);
        }

        /// <summary>
        /// Computes the LU factorization of a general M-by-N band matrix A
        ///  using partial pivoting with row interchanges. The resulting factorization
        ///  has the form A = P * L * U, where P is a permutation matrix, L is lower
        ///  triangular with unit diagonal elements (lower trapezoidal if m &gt; n)
        ///  and U is upper triangular (upper trapezoidal if m &lt; n).
        /// </summary>
        public override void BandLUDecompose(
            int m, int n, int kl, int ku,
            Array2D<Complex<float>> a,
            Array1D<int> ipiv, out int info)
        {
            // Band storage needs at least 2*kl+ku+1 rows, with the first kl rows used as workspace
            // for fill-in.
            var lda = a.LeadingDimension;
            // U gains kl extra superdiagonals from the interchanges, and later band calls expect
            // that layout.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                SinglePrecisionLapackOperations.c_band_lu(m, n, kl, ku, PinnedArray.GetPointer(fA), a.Offset, lda,
                    ipiv.Values, ipiv.Offset, out info);

        }

        /// <summary>
        /// Solves a system of linear equations A * X = B with a general band
        ///  matrix A using the LU factorization computed
        ///  by BandLUDecompose.
        /// </summary>
        public override void BandLUSolve(
            TransposeOperation trans, int n, int kl, int ku, int nrhs,
            Array2D<Complex<float>> a,
            Array1D<int> ipiv,
            Array2D<Complex<float>> b, out int info)
        {
            // kl and ku must be the values used when factoring.
            var lda = a.LeadingDimension;
            // b is overwritten with the solution.
            var ldb = b.LeadingDimension;
            // For complex data 'C' uses the conjugate transpose.
            var fTrans = SinglePrecisionDecompositionOperations.s_transposeOps[(int)trans];
            // Both arrays stay pinned for the whole call.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fB = ArrayPinning.Pin<Complex<float>>(b))
                    SinglePrecisionLapackOperations.c_band_lu_solve(fTrans,
                        n, kl, ku, nrhs, PinnedArray.GetPointer(fA), a.Offset, lda, ipiv.Values, ipiv.Offset,
                        PinnedArray.GetPointer(fB), b.Offset, ldb, out info);
        }

        /// <summary>
        /// Estimates the reciprocal of the condition number of a general
        ///  band matrix A in band storage mode.
        /// </summary>
        public override void BandLUEstimateCondition(MatrixNorm norm,
            int n, int kl, int ku, Array2D<Complex<float>> a, Array1D<int> ipiv,
            float aNorm,
            out float rcond, out int info)
        {
            // kl and ku must match the factorization.
            var lda = a.LeadingDimension;
            // aNorm uses the same norm kind as 'norm', and only the one-norm and infinity-norm
            // codes are accepted.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                SinglePrecisionLapackOperations.c_band_lu_condition(s_normChars[(int)norm], n, kl, ku,
                PinnedArray.GetPointer(fA), a.Offset, lda, ipiv.Values, ipiv.Offset, aNorm,
                out rcond, out info);
        }

        /// <summary>
        /// Computes the Cholesky decomposition of a Hermitian positive definite
        ///  band matrix A using the factorization A = U^H*U or A = L*L^H
        /// </summary>
        public override void BandCholeskyDecompose(
            MatrixTriangle storageTriangle, int n, int k,
            Array2D<Complex<float>> a, out int info)
        {
            // a holds k+1 diagonals (lda at least k+1), and the factor replaces them in place.
            var lda = a.LeadingDimension;
            // A positive info i means the leading minor of order i is not positive definite.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                SinglePrecisionLapackOperations.c_band_cholesky(
                    storageTriangle == MatrixTriangle.Upper ? 'U' : 'L',
                    n, k, PinnedArray.GetPointer(fA), a.Offset, lda, out info);
        }

        /// <summary>
        /// Solves a system of linear equations A⨯X = B with a Hermitian
        ///  positive definite band matrix A, using the Cholesky factorization
        ///  A = U^H*U or A = L*L^H computed by
        ///  BandCholeskyDecompose.
        /// </summary>
        public override void BandCholeskySolve(
            MatrixTriangle storageTriangle,
            int n, int k, int nrhs,
            Array2D<Complex<float>> a, Array2D<Complex<float>> b,
            out int info)
        {
            // a must be the band factor and is only read.
            var lda = a.LeadingDimension;
            // b is overwritten with the solution.
            var ldb = b.LeadingDimension;
            // The triangle and k must match BandCholeskyDecompose.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fB = ArrayPinning.Pin<Complex<float>>(b))
                    SinglePrecisionLapackOperations.c_band_cholesky_solve(
                        storageTriangle == MatrixTriangle.Upper ? 'U' : 'L',
                        n, k, nrhs, PinnedArray.GetPointer(fA), a.Offset, lda, PinnedArray.GetPointer(fB), b.Offset, ldb, out info);
        }

        /// <summary>
        /// Estimates the reciprocal of the condition number of a Hermitian,
        ///  positive definite band matrix A using the Cholesky factorization A =
        ///  U^H*U or A = L*L^H
        ///  (as computed by
        ///  BandCholeskyDecompose).
        /// </summary>
        public override void BandCholeskyEstimateCondition(
            MatrixTriangle storageTriangle, int n, int k, Array2D<Complex<float>> a, 
            float aNorm,
            out float rcond, out int info)
        {
            // aNorm is the one-norm of the original band matrix.
            var lda = a.LeadingDimension;
            // The triangle and k must match the factorization.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                SinglePrecisionLapackOperations.c_band_cholesky_condition(
                    storageTriangle == MatrixTriangle.Upper ? 'U' : 'L',
                    n, k, PinnedArray.GetPointer(fA), a.Offset, lda, aNorm, out rcond, out info);
        }


        /// <summary>
        /// Multiplies a general complex matrix C with the unitary matrix Q
        ///  from a previous QR factorization as computed by QRDecompose.
        /// </summary>
        /// <param name="side">
        ///  Specifies whether the unitary matrix Q is multiplied to C from the left
        ///  (SIDE = 'L') or from the right (SIDE = 'R').
        /// </param>
        /// <param name="trans">
        ///  Specifies whether Q or its (conjugate) transpose is applied.
        /// </param>
        /// <param name="m">The number of rows in matrix C.</param>
        /// <param name="n">The number of columns in matrix C.</param>
        /// <param name="k">
        ///  The number of elementary reflectors whose
        ///  product defines the matrix Q.
        /// </param>
        public override void QRUnitaryMultiply(
            MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k,
            Array2D<Complex<float>> a,
            Array1D<Complex<float>> tau, Array2D<Complex<float>> c, out int info)
        {
            // Any side other than Left is treated as Right.
            char fSide = side == MatrixOperationSide.Left ? 'L' : 'R';
            // Unlike the real overloads, the transpose code comes straight from the table, because
            // Q^H differs from Q^T for complex data.
            char fTrans = SinglePrecisionDecompositionOperations.s_transposeOps[(int)trans];
            // a must hold the reflectors from QRDecompose.
            var lda = a.LeadingDimension;
            // C is overwritten with the product.
            var ldc = c.LeadingDimension;
            // All three arrays stay pinned until the call returns, and they are unpinned in
            // reverse order.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fC = ArrayPinning.Pin<Complex<float>>(c))
                    using (var fTau = ArrayPinning.Pin<Complex<float>>(tau))
                        SinglePrecisionLapackOperations.c_qr_multiply(fSide,
                            fTrans, m, n, k, PinnedArray.GetPointer(fA), a.Offset, lda, PinnedArray.GetPointer(fTau), tau.Offset, PinnedArray.GetPointer(fC), c.Offset, ldc, out info);
        }

        /// <summary>
        /// Applies Q, or Q with the transpose code from the table, from the RQ factorization to C
        /// in place. a and tau must come from RQDecompose.
        /// </summary>
        public override void RQUnitaryMultiply(
            MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k,
            Array2D<Complex<float>> a,
            Array1D<Complex<float>> tau, Array2D<Complex<float>> c, out int info)
        {
            // Any side other than Left is treated as Right.
            char fSide = side == MatrixOperationSide.Left ? 'L' : 'R';
            // The transpose code is taken from the positional table, so the enum order must match
            // it.
            char fTrans = SinglePrecisionDecompositionOperations.s_transposeOps[(int)trans];
            // a must hold the reflectors from RQDecompose.
            var lda = a.LeadingDimension;
            // C is overwritten with the product.
            var ldc = c.LeadingDimension;
            // All three arrays stay pinned until the call returns.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fC = ArrayPinning.Pin<Complex<float>>(c))
                    using (var fTau = ArrayPinning.Pin<Complex<float>>(tau))
                        SinglePrecisionLapackOperations.c_rq_multiply(fSide,
                            fTrans, m, n, k, PinnedArray.GetPointer(fA), a.Offset, lda, PinnedArray.GetPointer(fTau), tau.Offset, PinnedArray.GetPointer(fC), c.Offset, ldc, out info);
        }

        /// <summary>
        /// Applies Q from the QL factorization to C in place. a and tau must come from QLDecompose.
        /// </summary>
        public override void QLUnitaryMultiply(
            MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k,
            Array2D<Complex<float>> a,
            Array1D<Complex<float>> tau, Array2D<Complex<float>> c, out int info)
        {
            // Any side other than Left is treated as Right.
            char fSide = side == MatrixOperationSide.Left ? 'L' : 'R';
            // The transpose code is taken from the positional table, so the enum order must match
            // it.
            char fTrans = SinglePrecisionDecompositionOperations.s_transposeOps[(int)trans];
            // a must hold the reflectors from QLDecompose.
            var lda = a.LeadingDimension;
            // C is overwritten with the product.
            var ldc = c.LeadingDimension;
            // All three arrays stay pinned until the call returns.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fC = ArrayPinning.Pin<Complex<float>>(c))
                    using (var fTau = ArrayPinning.Pin<Complex<float>>(tau))
                        SinglePrecisionLapackOperations.c_ql_multiply(fSide,
                            fTrans, m, n, k, PinnedArray.GetPointer(fA), a.Offset, lda, PinnedArray.GetPointer(fTau), tau.Offset, PinnedArray.GetPointer(fC), c.Offset, ldc, out info);
        }

        /// <summary>
        /// Applies Q from the LQ factorization to C in place. a and tau must come from LQDecompose.
        /// </summary>
        public override void LQUnitaryMultiply(
            MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k,
            Array2D<Complex<float>> a,
            Array1D<Complex<float>> tau, Array2D<Complex<float>> c, out int info)
        {
            // Any side other than Left is treated as Right.
            char fSide = side == MatrixOperationSide.Left ? 'L' : 'R';
            // The transpose code is taken from the positional table, so the enum order must match
            // it.
            char fTrans = SinglePrecisionDecompositionOperations.s_transposeOps[(int)trans];
            // a must hold the reflectors from LQDecompose.
            var lda = a.LeadingDimension;
            // C is overwritten with the product.
            var ldc = c.LeadingDimension;
            // All three arrays stay pinned until the call returns.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fC = ArrayPinning.Pin<Complex<float>>(c))
                    using (var fTau = ArrayPinning.Pin<Complex<float>>(tau))
                        SinglePrecisionLapackOperations.c_lq_multiply(fSide,
                            fTrans, m, n, k, PinnedArray.GetPointer(fA), a.Offset, lda, PinnedArray.GetPointer(fTau), tau.Offset, PinnedArray.GetPointer(fC), c.Offset, ldc, out info);
        }

        /// <summary>
        /// Eigenvalues of a general complex matrix go into w as complex numbers, so no
        /// real/imaginary split is needed. The eigenvectors go into vl and/or vr according to the
        /// job codes.
        /// </summary>
        public override void EigenvalueDecompose(char jobvl, char jobvr, int n,
            Array2D<Complex<float>> a,
            Array1D<Complex<float>> w, Array2D<Complex<float>> vl, Array2D<Complex<float>> vr,
            out int info)
        {
            // a is destroyed by the routine.
            var lda = a.LeadingDimension;
            // The strides of vl and vr are read even when no vectors are requested, so both arrays
            // must exist.
            var ldvl = vl.LeadingDimension;
            // The stride of vr is read unconditionally as well.
            var ldvr = vr.LeadingDimension;
            var fjobvl = jobvl;
            var fjobvr = jobvr;
            // All four arrays are pinned for the whole call. A positive info means the iteration
            // did not converge, and only some eigenvalues are valid.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fW = ArrayPinning.Pin<Complex<float>>(w))
                    using (var fVL = ArrayPinning.Pin<Complex<float>>(vl))
                        using (var fVR = ArrayPinning.Pin<Complex<float>>(vr))
                            SinglePrecisionLapackOperations.c_eigenvalue_decompose(fjobvl, fjobvr, n,
                            PinnedArray.GetPointer(fA), a.Offset, lda,
                            PinnedArray.GetPointer(fW), w.Offset,
                            PinnedArray.GetPointer(fVL), vl.Offset, ldvl, PinnedArray.GetPointer(fVR), vr.Offset, ldvr,
                            out info);

        }

        /// <summary>
        /// Each generalized eigenvalue is alpha/beta, and beta can be zero for an infinite
        /// eigenvalue. Check beta before dividing.
        /// </summary>
        public override void GeneralizedEigenvalueDecompose(
            char jobvl, char jobvr, int n, Array2D<Complex<float>> a, Array2D<Complex<float>> b,
            Array1D<Complex<float>> alpha, Array1D<Complex<float>> beta, 
            Array2D<Complex<float>> vl, Array2D<Complex<float>> vr, out int info)
        {
            // Both a and b are overwritten.
            var lda = a.LeadingDimension;
            // The stride of b is read along with the others.
            var ldb = b.LeadingDimension;
            // The strides of vl and vr are read regardless of the job codes.
            var ldvl = vl.LeadingDimension;
            // The stride of vr is read unconditionally as well.
            var ldvr = vr.LeadingDimension;
            var fjobvl = jobvl;
            var fjobvr = jobvr;

                // Six arrays are pinned at once for the duration of the call and released in
                // reverse order.
                using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                    using (var fB = ArrayPinning.Pin<Complex<float>>(b))
                        using (var fAlpha = ArrayPinning.Pin<Complex<float>>(alpha))
                            using (var fBeta = ArrayPinning.Pin<Complex<float>>(beta))
                                using (var fVL = ArrayPinning.Pin<Complex<float>>(vl))
                                    using (var fVR = ArrayPinning.Pin<Complex<float>>(vr))
                                        SinglePrecisionLapackOperations.c_generalized_eigenvalue_decompose(fjobvl, fjobvr, n,
                            PinnedArray.GetPointer(fA), a.Offset, lda,
                            PinnedArray.GetPointer(fB), b.Offset, ldb,
                            PinnedArray.GetPointer(fAlpha), alpha.Offset,
                            PinnedArray.GetPointer(fBeta), beta.Offset,
                            PinnedArray.GetPointer(fVL), vl.Offset, ldvl, PinnedArray.GetPointer(fVR), vr.Offset, ldvr,
                            out info);
        }

        /// <summary>
        /// The eigenvalues of a Hermitian matrix are real, so w is a plain float array passed
        /// without pinning. They come back in ascending order.
        /// </summary>
        public override void HermitianEigenvalueDecompose(
            char jobz, MatrixTriangle uplo, int n, Array2D<Complex<float>> a, Array1D<Single> w,
            out int info)
        {
            // Any triangle other than Upper is read as Lower.
            var fUplo = uplo == MatrixTriangle.Upper ? 'U' : 'L';
            // With jobz 'V', a is overwritten by the orthonormal eigenvectors.
            var lda = a.LeadingDimension;
            // A positive info means the iteration did not converge.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                SinglePrecisionLapackOperations.c_hermitian_eigenvalue_decompose(jobz, fUplo, n,
                PinnedArray.GetPointer(fA), a.Offset, lda, w.Values, w.Offset, out info);
        }

        /// <summary>
        /// itype selects A*x=lambda*B*x (1), A*B*x=lambda*x (2) or B*A*x=lambda*x (3). B must be
        /// Hermitian positive definite, and its Cholesky factor overwrites b.
        /// </summary>
        public override void HermitianGeneralizedEigenvalueDecompose(
            Int32 itype, Char jobz, MatrixTriangle uplo, Int32 n,
            Array2D<Complex<float>> a, Array2D<Complex<float>> b, Array1D<Single> w,
            out Int32 info)
        {
            // The same triangle is read from a and b.
            var fUplo = uplo == MatrixTriangle.Upper ? 'U' : 'L';
            // a is overwritten with eigenvectors when jobz is 'V'.
            var lda = a.LeadingDimension;
            // b is overwritten with its Cholesky factor.
            var ldb = b.LeadingDimension;
            var fJobz = jobz;
            
            // An info greater than n means B is not positive definite, and info minus n gives the
            // order of the failing minor.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fB = ArrayPinning.Pin<Complex<float>>(b))
                SinglePrecisionLapackOperations.c_hermitian_generalized_eigenvalue_decompose(itype, fJobz, fUplo, n,
                PinnedArray.GetPointer(fA), a.Offset, lda, PinnedArray.GetPointer(fB), b.Offset, ldb, w.Values, w.Offset, out info);
        }

        /// <summary>
        /// The singular values are real, so s is a float array. U and V^T are complex.
        /// </summary>
        public override void SingularValueDecompose(
            char jobz, int m, int n, Array2D<Complex<float>> a,
            Array1D<Single> s, Array2D<Complex<float>> u, Array2D<Complex<float>> vt,
            out int info)
        {
            // info is cleared first so that the early return reports success.
            info = 0;
            // With an empty matrix there are no singular values, so the call is skipped and u, vt
            // and s are left untouched.
            if (n == 0 || m == 0)
                return;
            // a is destroyed by the routine.
            var lda = a.LeadingDimension;
            // The stride of u is read even when no vectors are requested.
            var ldu = u.LeadingDimension;
            // The stride of vt is read even when no vectors are requested.
            var ldvt = vt.LeadingDimension;
            var fJobz = jobz;
            // a, u and vt are pinned for the call. s is passed as a managed float array. A
            // positive info means the iteration did not converge.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fU = ArrayPinning.Pin<Complex<float>>(u))
                    using (var fVt = ArrayPinning.Pin<Complex<float>>(vt))
                        SinglePrecisionLapackOperations.c_singular_value_decompose(fJobz, m, n,
                    PinnedArray.GetPointer(fA), a.Offset, lda, s.Values, s.Offset, PinnedArray.GetPointer(fU), u.Offset, ldu,
                    PinnedArray.GetPointer(fVt), vt.Offset, ldvt, out info);
        }

        /// <summary>
        /// Generalized SVD of the pair (A, B), where A is m-by-n and B is p-by-n. k and l describe
        /// the block structure, and k+l is the effective rank of [A; B].
        /// </summary>
        public override void GeneralizedSingularValueDecompose(char jobu, char jobv, char jobq,
            int m, int n, int p, out int k, out int l, Array2D<Complex<float>> a, Array2D<Complex<float>> b,
            Array1D<Single> alpha, Array1D<Single> beta, Array2D<Complex<float>> u, Array2D<Complex<float>> v,
            Array2D<Complex<float>> q, Array1D<int> ipiv, out int info)
        {
            // All out values are set before the early return so that it reports success with k = l
            // = 0.
            info = 0;
            k = 0;
            l = 0;
            // With no columns, or no rows in either matrix, there is nothing to decompose.
            if (n == 0 || m + p == 0)
                return;
            // a and b are both overwritten.
            var lda = a.LeadingDimension;
            // The stride of b is read along with the others.
            var ldb = b.LeadingDimension;
            // The strides of u, v and q are read even when their job codes request nothing.
            var ldu = u.LeadingDimension;
            // The stride of v is read unconditionally as well.
            var ldv = v.LeadingDimension;
            // The stride of q is read unconditionally as well.
            var ldq = q.LeadingDimension;
            var fJobu = jobu;
            var fJobv = jobv;
            var fJobq = jobq;

            // The five complex arrays are pinned, while alpha, beta and ipiv are passed as managed
            // arrays. alpha and beta each need n entries.
            using (var fA = ArrayPinning.Pin<Complex<float>>(a))
                using (var fB = ArrayPinning.Pin<Complex<float>>(b))
                    using (var fU = ArrayPinning.Pin<Complex<float>>(u))
                        using (var fV = ArrayPinning.Pin<Complex<float>>(v))
                            using (var fQ = ArrayPinning.Pin<Complex<float>>(q))
                                SinglePrecisionLapackOperations.c_singular_value_decompose(fJobu, fJobv, fJobq,
                m, n, p, out k, out l,
                PinnedArray.GetPointer(fA), a.Offset, lda,
                PinnedArray.GetPointer(fB), b.Offset, ldb,
                alpha.Values, alpha.Offset,
                beta.Values, beta.Offset,
                PinnedArray.GetPointer(fU), u.Offset, ldu,
                PinnedArray.GetPointer(fV), v.Offset, ldv,
                PinnedArray.GetPointer(fQ), q.Offset, ldq,
                ipiv.Values, ipiv.Offset,
                out info);
        }


    }


}
