using System;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Decomposition operations.
    /// </summary>
    internal partial class SinglePrecisionDecompositionOperations: DecompositionOperations<float>
    {
        /// <summary>
        /// Returns the name of the provider.
        /// </summary>
        public override string Name
        {
            // The name comes from the shared single-precision provider, so every operations class
            // backed by it reports the same name.
            get { return Mkl.GetName(); }
        }

        /// <summary>
        /// Returns the platform supported by the provider.
        /// </summary>
        public override Extreme.Providers.Platform Platform
        {
            // The reported platform is fixed at 64-bit regardless of the process that loads the
            // class.
            get { return Extreme.Providers.Platform.X64; }
        }

        /// <summary>
        /// Gets or sets the maximum degree of parallelisms used by the provider.
        /// </summary>
        public override int MaxDegreeOfParallelism
        {
            get
            {
                // The thread limit is read from the BLAS domain of the native library, although
                // these routines are LAPACK factorizations, because LAPACK spends most of its time
                // inside BLAS kernels.
                return Mkl.GetMaxThreads(Extreme.Providers.Mkl.MklDomain.Blas);
            }
            set
            {
                // Setting the value changes the BLAS domain for the whole provider, not just this
                // class, so it also affects every other caller that uses the same domain.
                Mkl.SetMaxThreads(Extreme.Providers.Mkl.MklDomain.Blas, value);
            }
        }

        /// <summary>
        /// Computes an LU factorization of a general m-by-n matrix A
        ///  using partial pivoting with row interchanges.
        ///  The factorization has the form:
        /// 
        /// A = P * L * U
        /// 
        ///  Where P is a permutation matrix, L is lower triangular with
        ///  unit diagonal elements (lower trapezoidal if m &gt; n) and U is upper
        ///  triangular (upper trapezoidal if m &lt; n).
        /// 
        ///  This is the right-looking Level 3 BLAS version of the algorithm.
        /// </summary>
        public override void LUDecompose(
            int m,
            int n,
            Array2D<float> a, Array1D<int> ipiv,
            out int info)
        {
            // The leading dimension is the stride between columns in the backing array and may be
            // larger than m when a is a view into a bigger matrix. For example, a 3-by-3 block of
            // a 10-row matrix has lda 10.
            var lda = a.LeadingDimension;
            // On exit a holds L below the diagonal (unit diagonal implied) and U on and above it.
            // ipiv receives min(m, n) one-based row-interchange indices starting at ipiv.Offset. A
            // positive info i means U(i,i) is exactly zero: the factors are complete, but the
            // matrix is singular.
            SinglePrecisionLapackOperations.s_lu(m, n, a.Values, a.Offset, lda, ipiv.Values, ipiv.Offset, out info);
        }

        /// <summary>
        /// Computes a QR factorization of a general real m-by-n matrix A (m &gt;= n).
        ///  The factorization has the form A = Q * R, where Q is an m-by-m
        ///  orthogonal matrix and R is upper triangular (upper trapezoidal if m &lt; n).
        /// 
        ///  This is the right-looking Level 3 BLAS version of the algorithm.
        /// </summary>
        public override void QRDecompose(int m, int n, Array2D<float> a, Array1D<float> tau, out int info)
        {
            // The column stride is passed through unchanged, so a may be a sub-block of a larger
            // column-major array.
            var lda = a.LeadingDimension;
            // On exit R occupies the upper triangle of a, and the Householder vectors sit below
            // the diagonal. tau receives min(m, n) scalar factors. Both arrays are needed later to
            // apply or form Q.
            SinglePrecisionLapackOperations.s_qr(m, n, a.Values, a.Offset, lda,
                tau.Values, tau.Offset, out info);
        }

        /// <summary>
        /// Computes a QR factorization with column pivoting of a general real m-by-n matrix A.
        /// </summary>
        public override void QRDecompose(int m, int n, Array2D<float> a, Array1D<int> jpvt, Array1D<float> tau, out int info)
        {
            // info is cleared first so that the early return below reports success. An out
            // parameter must be assigned on every path.
            info = 0;
            // An empty matrix has nothing to factor. Returning before the native call keeps zero
            // dimensions away from the native routine's workspace handling.
            if (n == 0 || m == 0)
                return;
            var lda = a.LeadingDimension;
            // On entry, a nonzero jpvt(j) pins column j to the front. A zero entry leaves the
            // column free. On exit jpvt(j) is the one-based original index of the column that
            // ended up in position j, so the caller must initialise jpvt before calling.
            SinglePrecisionLapackOperations.s_qr_pivoted(m, n, a.Values, a.Offset, lda,
                jpvt.Values, jpvt.Offset, tau.Values, tau.Offset, out info);
        }

        /// <summary>
        /// Computes an RQ factorization of a general real m-by-n matrix A (m&lt;=n).
        /// The factorization has the form A = R * Q, where Q is an m-by-m
        ///  orthogonal matrix and R is upper triangular (upper trapezoidal if m &lt; n).
        /// </summary>
        public override void RQDecompose(int m, int n,
            Array2D<float> a, Array1D<float> tau,
            out int info)
        {
            // The RQ form stores R in the last m columns of a, and the reflectors occupy the rest.
            var lda = a.LeadingDimension;
            // tau receives min(m, n) factors, which the RQ multiply routine needs together with
            // the same a.
            SinglePrecisionLapackOperations.s_rq(m, n, a.Values, a.Offset, lda,
                tau.Values, tau.Offset, out info);
        }

        /// <summary>
        /// QL decomposition.
        /// </summary>
        public override void QLDecompose(int m, int n,
            Array2D<float> a, Array1D<float> tau,
            out int info)
        {
            // The column stride is taken from the view, so offsets into larger storage carry
            // through.
            var lda = a.LeadingDimension;
            // For QL the triangular factor lands in the bottom rows of a (when m >= n), and the
            // reflectors are stored above it.
            SinglePrecisionLapackOperations.s_ql(m, n, a.Values, a.Offset, lda,
                tau.Values, tau.Offset, out info);
        }

        /// <summary>
        /// LQ decomposition.
        /// </summary>
        public override void LQDecompose(int m, int n,
            Array2D<float> a, Array1D<float> tau,
            out int info)
        {
            // The column stride is taken from the view, so offsets into larger storage carry
            // through.
            var lda = a.LeadingDimension;
            // For LQ, L is stored on and below the diagonal, and the reflectors are stored in the
            // rows to the right of it.
            SinglePrecisionLapackOperations.s_lq(m, n, a.Values, a.Offset, lda,
                tau.Values, tau.Offset, out info);
        }


        /// <summary>
        /// Overwrites the general real M-by-N matrix C with
        /// 
        ///  SIDE = 'L'     SIDE = 'R'
        ///  TRANS = 'N':      Q * C          C * Q
        ///  TRANS = 'T':      Q' * C         C * Q'
        ///  where Q is a real orthogonal matrix defined as the product of k
        ///  elementary reflectors
        ///  
        ///    Q = H(1) H(2) . . . H(k)
        ///  as returned by QRDecompose.
        ///  Q is of order M if SIDE = 'L' and of order N  if SIDE = 'R'.
        /// </summary>
        public override void QROrthogonalMultiply(
            MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k,
            Array2D<float> a, Array1D<float> tau, Array2D<float> c,
            out int info)
        {
            // a must hold the reflectors exactly as QRDecompose left them. lda is its column
            // stride, not its row count.
            var lda = a.LeadingDimension;
            // C is overwritten in place with the product, so ldc must describe C's own storage.
            var ldc = c.LeadingDimension;
            // Any side other than Left is treated as Right.
            var fSide = side == MatrixOperationSide.Left ? 'L' : 'R';
            // For real data the conjugate of Q equals Q, so Conjugate maps to 'N'. Transpose and
            // ConjugateTranspose both map to 'T', because a real orthogonal matrix has no separate
            // conjugate transpose.
            var fTrans = (trans == TransposeOperation.NoTranspose
                || trans == TransposeOperation.Conjugate) ? 'N' : 'T';
            // k must not exceed the order of Q: m when side is 'L', n when side is 'R'. A larger k
            // is reported through a negative info.
            SinglePrecisionLapackOperations.s_qr_multiply(fSide, fTrans, m, n, k, a.Values, a.Offset, lda,
                tau.Values, tau.Offset, c.Values, c.Offset, ldc, out info);
        }

        /// <summary>
        /// Overwrites the general real m-by-n matrix C with
        ///  SIDE = 'L'     SIDE = 'R'
        ///  TRANS = 'N':      Q * C          C * Q
        ///  TRANS = 'T':      Q' * C         C * Q'
        ///  where Q is a real orthogonal matrix defined as the product of k
        ///  elementary reflectors
        ///  
        ///    Q = H(1) H(2) . . . H(k)
        ///  
        ///  as returned by DGERQF. Q is of order M if SIDE = 'L' and of order N
        ///  if SIDE = 'R'.
        /// </summary>
        public override void RQOrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k, Array2D<float> a, Array1D<float> tau, Array2D<float> c,
            out int info)
        {
            // a must hold the reflectors as returned by RQDecompose, stored row-wise at the bottom
            // of a.
            var lda = a.LeadingDimension;
            // C is overwritten in place, so ldc must describe C's own storage.
            var ldc = c.LeadingDimension;
            // Any side other than Left is treated as Right.
            var fSide = side == MatrixOperationSide.Left ? 'L' : 'R';
            // Real data: Conjugate is the same as no transpose, and both transpose variants
            // collapse to 'T'.
            var fTrans = (trans == TransposeOperation.NoTranspose
                || trans == TransposeOperation.Conjugate) ? 'N' : 'T';
            // tau must be the array filled by the matching RQ factorization. Mixing tau from a
            // different factorization gives a wrong Q without any error being reported.
            SinglePrecisionLapackOperations.s_rq_multiply(fSide, fTrans, m, n, k, a.Values, a.Offset, lda,
                tau.Values, tau.Offset, c.Values, c.Offset, ldc, out info);
        }

        /// <summary>
        /// Overwrites the general real m-by-n matrix C with
        /// 
        ///  SIDE = 'L'     SIDE = 'R'
        ///  TRANS = 'N':      Q * C          C * Q
        ///  TRANS = 'T':      Q' * C         C * Q'
        ///  where Q is a real orthogonal matrix defined as the product of k
        ///  elementary reflectors
        ///  
        ///  as returned by QLDecompose.
        ///  Q is of order M if SIDE = 'L' and of order N  if SIDE = 'R'.
        /// </summary>
        public override void QLOrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k, Array2D<float> a, Array1D<float> tau, Array2D<float> c,
            out int info)
        {
            // a must hold the reflectors as returned by QLDecompose.
            var lda = a.LeadingDimension;
            // C is overwritten in place, so ldc must describe C's own storage.
            var ldc = c.LeadingDimension;
            // Any side other than Left is treated as Right.
            var fSide = side == MatrixOperationSide.Left ? 'L' : 'R';
            // Real data: Conjugate is the same as no transpose, and both transpose variants
            // collapse to 'T'.
            var fTrans = (trans == TransposeOperation.NoTranspose
                || trans == TransposeOperation.Conjugate) ? 'N' : 'T';
            // k is the number of reflectors, at most min(m, n) of the original factorization and
            // at most the order of Q on the chosen side.
            SinglePrecisionLapackOperations.s_ql_multiply(fSide, fTrans, m, n, k, a.Values, a.Offset, lda,
                tau.Values, tau.Offset, c.Values, c.Offset, ldc, out info);
        }

        /// <summary>
        /// Overwrites the m-by-n matrix C with
        /// SIDE = 'L'     SIDE = 'R'
        /// TRANS = 'N':      Q * C          C * Q
        /// TRANS = 'T':      Q' * C         C * Q'
        /// where Q is a real orthogonal matrix defined as the product of k
        /// elementary reflectors
        /// 
        /// Q = H(1) H(2) . . . H(k)
        ///  
        ///  as returned by DGELQF. Q is of order M if SIDE = 'L' and of order N
        ///  if SIDE = 'R'.
        /// </summary>
        public override void LQOrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans,
            int m, int n, int k, Array2D<float> a, Array1D<float> tau, Array2D<float> c,
            out int info)
        {
            // a must hold the reflectors as returned by LQDecompose, stored row-wise.
            var lda = a.LeadingDimension;
            // C is overwritten in place, so ldc must describe C's own storage.
            var ldc = c.LeadingDimension;
            // Any side other than Left is treated as Right.
            var fSide = side == MatrixOperationSide.Left ? 'L' : 'R';
            // Real data: Conjugate is the same as no transpose, and both transpose variants
            // collapse to 'T'.
            var fTrans = (trans == TransposeOperation.NoTranspose
                || trans == TransposeOperation.Conjugate) ? 'N' : 'T';
            // tau must come from the same LQ factorization as a.
            SinglePrecisionLapackOperations.s_lq_multiply(fSide, fTrans, m, n, k, a.Values, a.Offset, lda,
                tau.Values, tau.Offset, c.Values, c.Offset, ldc, out info);
        }

        /// <summary>
        /// Solves system of linear equations A * X = B or A^T*X = B with a general
        ///  N-by-N matrix A using the LU factorization computed
        ///  by LUDecompose.
        /// </summary>
        public override void LUSolve(TransposeOperation trans, int n, int nrhs, Array2D<float> a,
            Array1D<int> ipiv, Array2D<float> b, out int info)
        {
            // a and ipiv must be the unchanged output of LUDecompose. Changing either between the
            // two calls produces a wrong solution without any error being reported.
            var lda = a.LeadingDimension;
            // b holds the right-hand sides on entry and the solution X on exit, one column per
            // right-hand side.
            var ldb = b.LeadingDimension;
            // The transpose code is picked by the enum's integer value, so the enum order must
            // match the lookup table. For real data 'C' behaves like 'T'.
            SinglePrecisionLapackOperations.s_lu_solve(SinglePrecisionDecompositionOperations.s_transposeOps[(int)trans], n, nrhs,
                a.Values, a.Offset, lda, ipiv.Values, ipiv.Offset, b.Values, b.Offset, ldb, out info);
        }

        /// <summary>
        /// The lookup is positional: NoTranspose=0 maps to 'N', Transpose=1 to 'T', 2 to 'R', and 3
        /// to 'C'. Reordering either the enum or this table silently changes which system is
        /// solved.
        /// </summary>
        static char[] s_transposeOps = new char[] { 'N', 'T', 'R', 'C' };

        /// <summary>
        /// Computes the inverse of a matrix using the LU factorization computed
        ///  by LUDecompose.
        /// </summary>
        /// <param name="n">The order of the matrix.</param>
        /// <param name="a">
        ///  Contains the factors L and U from the factorization A = P*L*U
        ///  as computed by luDecompose.
        /// </param>
        public override void LUInvert(int n, Array2D<float> a, Array1D<int> ipiv, out int info)
        {
            // The inverse overwrites the factors in a, so the factorization cannot be reused
            // afterwards. A positive info means U is singular and no inverse is produced.
            var lda = a.LeadingDimension;
            SinglePrecisionLapackOperations.s_lu_invert(n, a.Values, a.Offset, lda, ipiv.Values, ipiv.Offset, out info);
        }

        /// <summary>
        /// Indexed by the MatrixNorm value: 0 maps to 'F', 1 to 'O', 2 to 'I', and 3 to 'M'. The
        /// condition estimators accept only the one-norm and infinity-norm codes, so other values
        /// come back as a negative info.
        /// </summary>
        static char[] s_normChars = new char[] { 'F', 'O', 'I', 'M' };

        /// <summary>
        /// Estimates the reciprocal of the condition number of a matrix and its LU
        ///  factorization.
        /// </summary>
        public override void LUEstimateCondition(MatrixNorm norm, int n, Array2D<float> a, float aNorm,
            out float rcond, out int info)
        {
            // a must hold the LU factors, not the original matrix. The original matrix's norm is
            // supplied separately as aNorm.
            var lda = a.LeadingDimension;
            // aNorm must be the norm of the original matrix, computed before factoring, using the
            // same norm kind as 'norm'. rcond is a reciprocal: close to 1 means well conditioned,
            // and near machine epsilon (about 1.2e-7 in single precision) means numerically
            // singular.
            SinglePrecisionLapackOperations.s_lu_condition(s_normChars[(int)norm], n, a.Values, a.Offset, lda, aNorm,
                out rcond, out info);
        }


        /// <summary>
        /// Solves a triangular system of equations
        /// 
        ///  A * X = B
        ///  or A**T * X = B,
        ///  with a triangular matrix A, and multiple right-hand sides.
        /// 
        /// </summary>
        /// <param name="storageTriangle">Specifies whether A is an upper or lower triangular matrix.</param>
        /// <param name="trans">The equation type: 'N' for A * X = B, 'T' for A^T * X = B</param>
        /// <param name="diag">Specifies whether or not A is unit triangular.</param>
        /// <param name="n">The order of the matrix A, and the number of rows in the matrix b.</param>
        /// <param name="nrhs">Number of right-hand sides, i.e. number of columns in the matrix b</param>
        /// <param name="a">The triangular matrix A.</param>
        /// <param name="b">The right hand side matrix.</param>
        /// <param name="info">Returns the exit status of the underlying Lapack function.</param>
        public override void TriangularSolve(
            MatrixTriangle storageTriangle, TransposeOperation trans, MatrixDiagonal diag,
            int n, int nrhs, Array2D<float> a, Array2D<float> b, out int info)
        {
            // Only the triangle selected by storageTriangle is read. The other triangle of a may
            // hold unrelated data.
            var lda = a.LeadingDimension;
            // The solution overwrites b.
            var ldb = b.LeadingDimension;
            // The transpose code is picked by the enum's integer value through the shared table,
            // so 'C' is passed as is for real data, where it acts like 'T'.
            var fTrans = SinglePrecisionDecompositionOperations.s_transposeOps[(int)trans];
            // Any triangle other than Upper is read as Lower.
            var fTriangle = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            // With 'U' the diagonal of a is never read and is taken to be all ones.
            var fDiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';
            // A positive info i means A(i,i) is zero. The system is singular, and b is left
            // unsolved.
            SinglePrecisionLapackOperations.s_triangular_solve(fTriangle, fTrans, fDiag, n, nrhs,
                a.Values, a.Offset, lda, b.Values, b.Offset, ldb, out info);
        }

        /// <summary>
        ///  Computes the inverse of a triangular matrix A.
        /// </summary>
        public override void TriangularInvert(MatrixTriangle storageTriangle, MatrixDiagonal diag,
            int n, Array2D<float> a, out int info)
        {
            // The inverse is written over the same triangle of a.
            var lda = a.LeadingDimension;
            // Any triangle other than Upper is read as Lower.
            var fTriangle = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            // With a unit diagonal the stored diagonal entries are ignored and stay as they were.
            var fDiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';
            // A positive info i means A(i,i) is exactly zero and no inverse was formed.
            SinglePrecisionLapackOperations.s_triangular_invert(fTriangle, fDiag, n, a.Values, a.Offset, lda, out info);
        }

        /// <summary>
        /// Estimates the reciprocal of the condition number of a triangular
        ///  matrix A.
        /// </summary>
        public override void TriangularEstimateCondition(MatrixNorm norm,
            MatrixTriangle storageTriangle, MatrixDiagonal diag,
            int n, Array2D<float> a, out float rcond, out int info)
        {
            // No norm of A is passed here, because the routine computes it from the triangle
            // itself.
            var lda = a.LeadingDimension;
            // Any triangle other than Upper is read as Lower.
            var fTriangle = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            // With a unit diagonal the stored diagonal entries are ignored.
            var fDiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';
            // The norm code comes from the positional table, so only the one-norm and
            // infinity-norm values are accepted.
            SinglePrecisionLapackOperations.s_triangular_condition(s_normChars[(int)norm], fTriangle, fDiag, n,
                a.Values, a.Offset, lda, out rcond, out info);
        }

        /// <summary>
        /// Computes the Cholesky decomposition of a symmetric positive definite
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
            MatrixTriangle storageTriangle, int n, Array2D<float> a, out int info)
        {
            // Only the chosen triangle of a is read, and it is overwritten with the factor. The
            // opposite triangle is left untouched.
            var lda = a.LeadingDimension;
            // A positive info i means the leading i-by-i minor is not positive definite, and the
            // factorization stops partway with a partly overwritten.
            SinglePrecisionLapackOperations.s_cholesky(
                storageTriangle == MatrixTriangle.Upper ? 'U' : 'L',
                n, a.Values, a.Offset, lda, out info);
        }

        /// <summary>
        ///  Computes the inverse of a symmetric positive definite matrix,
        ///  using the Cholesky factor U computed by
        ///  CholeskyDecompose.
        /// </summary>
        /// <param name="n">The order of the matrix U.</param>
        /// <param name="storageTriangle">Specifies whether the upper or lower triangular part of A is stored.</param>
        /// <param name="a">
        ///  Contains the factors U or L from the Cholesky factorization
        ///  A = U^T*U or A = L*L^T, as computed by
        ///  CholeskyDecompose.
        /// </param>
        /// <param name="info">
        ///  Returns the status code of the underlying Lapack function. 0 indicates
        ///  success, -i the i-th argument had an illegal value, i the leading minor
        ///  of order i is not positive definite or singular.
        /// </param>
        public override void CholeskyInvert(MatrixTriangle storageTriangle, int n, Array2D<float> a,
            out int info)
        {
            // a must contain the Cholesky factor in the same triangle used for the factorization.
            // The inverse replaces it in that triangle only.
            var lda = a.LeadingDimension;
            // Only one triangle of the symmetric inverse is produced. A caller needing a full
            // matrix must mirror it.
            SinglePrecisionLapackOperations.s_choleksy_invert(
                storageTriangle == MatrixTriangle.Upper ? 'U' : 'L',
                n, a.Values, a.Offset, lda, out info);
        }


        /// <summary>
        /// Solves a system of linear equations A*X = B with a symmetric
        ///  positive definite matrix A using the Cholesky factorization
        ///  A = U^T*U or A = L*L^T computed by
        ///  CholeskyDecompose.
        /// </summary>
        /// <param name="n">The order of the matrix U.</param>
        /// <param name="nrhs">The number of right hand sides, i.e., the number of columns of the matrix B.</param>
        /// <param name="storageTriangle">Specifies whether the upper or lower triangular part of A is stored.</param>
        /// <param name="a">
        ///  Contains the factors U or L from the Cholesky factorization
        ///  A = U^T*U or A = L*L^T, as computed by
        ///  CholeskyDecompose.
        /// </param>
        /// <param name="b">On entry, the right hand side matrix B; on exit, the solution X.</param>
        /// <param name="info">
        ///  Returns the status code of the underlying Lapack function. 0 indicates
        ///  success, -i the i-th argument had an illegal value, i the leading minor
        ///  of order i is not positive definite or singular.
        /// </param>
        public override void CholeskySolve(MatrixTriangle storageTriangle, int n, int nrhs,
            Array2D<float> a, Array2D<float> b, out int info)
        {
            // a must hold the Cholesky factor and is only read.
            var lda = a.LeadingDimension;
            // b is overwritten with X.
            var ldb = b.LeadingDimension;
            // The triangle flag must match the one used in CholeskyDecompose, or the solve reads
            // the wrong half of a.
            SinglePrecisionLapackOperations.s_choleksy_solve(
                storageTriangle == MatrixTriangle.Upper ? 'U' : 'L',
                n, nrhs, a.Values, a.Offset, lda, b.Values, b.Offset, ldb, out info);
        }

        /// <summary>
        /// Estimates the reciprocal of the condition number of a symmetric,
        ///  positive definite matrix A using the Cholesky factorization A =
        ///  U^T*U or A = L*L^T
        ///  (as computed by
        ///  CholeskyDecompose).
        /// </summary>
        /// <param name="n">The order of the matrix A.</param>
        /// <param name="storageTriangle">Specifies whether the upper or lower triangular part of A is stored.</param>
        /// <param name="a">
        ///  The factor U or L from the Cholesky factorization A = U^T*U or
        ///  A = L*L^T, as computed by
        ///  CholeskyDecompose.
        /// </param>
        /// <param name="info">
        ///  Returns the status code of the underlying Lapack function. 0 indicates
        ///  success, -i the i-th argument had an illegal value, i the leading minor
        ///  of order i is not positive definite or singular.
        /// </param>
        public override void CholeskyEstimateCondition(MatrixTriangle storageTriangle, int n,
            Array2D<float> a, float aNorm, out float rcond, out int info)
        {
            // aNorm is the norm of the original symmetric matrix, computed before factoring. The
            // estimate depends on it directly.
            var lda = a.LeadingDimension;
            // rcond is a reciprocal estimate, and values near 1.2e-7 or below mean the
            // single-precision solution is unreliable.
            SinglePrecisionLapackOperations.s_choleksy_condition(
                storageTriangle == MatrixTriangle.Upper ? 'U' : 'L',
                n, a.Values, a.Offset, lda, aNorm, out rcond, out info);
        }


        /// <summary>
        ///  Computes a Bunch-Kaufman factorization of an indefinite
        ///  symmetric matrix A.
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
        public override void SymmetricDecompose(MatrixTriangle triangleMode, int n, Array2D<float> a,
            Array1D<int> ipiv, out int info)
        {
            // Bunch-Kaufman factorization uses 1-by-1 and 2-by-2 pivot blocks. Because of this it
            // also handles indefinite matrices, where Cholesky fails.
            var lda = a.LeadingDimension;
            // In ipiv, a positive entry marks a 1-by-1 block, and a pair of equal negative entries
            // marks a 2-by-2 block. The solve, invert and condition routines depend on this
            // encoding, so ipiv must be passed on unchanged. A positive info i means D(i,i) is
            // zero, so D is singular.
            SinglePrecisionLapackOperations.s_symmetric_decompose(
                triangleMode == MatrixTriangle.Upper ? 'U' : 'L', n,
                a.Values, a.Offset, lda, ipiv.Values, ipiv.Offset, out info);
        }

        /// <summary>
        /// Computes the inverse of a symmetric indefinite matrix,
        ///  using the factors U and D or L and D computed by
        ///  SymmetricDecompose.
        /// </summary>
        public override void  SymmetricInvert(MatrixTriangle triangleMode, int n, Array2D<float> a,
            Array1D<int> ipiv, out int info)
        {
            // a and ipiv must be the unchanged output of SymmetricDecompose.
            var lda = a.LeadingDimension;
            // The inverse is written into the same triangle of a that held the factors.
            SinglePrecisionLapackOperations.s_symmetric_invert(
                triangleMode == MatrixTriangle.Upper ? 'U' : 'L', n,
                a.Values, a.Offset, lda, ipiv.Values, ipiv.Offset, out info);
        }

        /// <summary>
        /// Solves a system of linear equations A * X = B,
        ///  with a symmetric matrix A, using the Bunch-Kaufman
        ///  factorization A = U * D * U^T or A = L * D * L^T
        ///  computed by SymmetricDecompose.
        /// </summary>
        public override void SymmetricSolve(MatrixTriangle triangleMode, int n, int nrhs, Array2D<float> a,
            Array1D<int> ipiv, Array2D<float> b, out int info)
        {
            // a and ipiv must be the unchanged output of SymmetricDecompose.
            var lda = a.LeadingDimension;
            // b is overwritten with the solution.
            var ldb = b.LeadingDimension;
            // The triangle flag must match the one used when factoring.
            SinglePrecisionLapackOperations.s_symmetric_solve(
                triangleMode == MatrixTriangle.Upper ? 'U' : 'L', n, nrhs,
                a.Values, a.Offset, lda, ipiv.Values, ipiv.Offset, b.Values, b.Offset, ldb, out info);
        }

        /// <summary>
        /// Estimates the reciprocal of the condition number of a real symmetric
        ///  indefinite matrix A using the factorization A = U*D*U^T or A = L*D*L^T
        ///  (as computed by
        ///  SymmetricDecompose).
        /// </summary>
        public override void SymmetricEstimateCondition(MatrixTriangle triangleMode, int n,
            Array2D<float> a, Array1D<int> ipiv, float aNorm, out float rcond,
            out int info)
        {
            // aNorm is the one-norm of the original matrix, because this estimator does not take a
            // norm selector.
            var lda = a.LeadingDimension;
            // ipiv is needed because the block structure of D decides how the factor is applied.
            SinglePrecisionLapackOperations.s_symmetric_condition(
                triangleMode == MatrixTriangle.Upper ? 'U' : 'L', n,
                a.Values, a.Offset, lda, ipiv.Values, ipiv.Offset, aNorm,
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
            Array2D<float> a,
            Array1D<int> ipiv, out int info)
        {
            // a uses band storage with room for fill-in. At least 2*kl+ku+1 rows are needed, and
            // the first kl rows are workspace. For kl=1 and ku=2 that is 6 rows, with the matrix
            // itself in rows 2 to 5 (one-based).
            var lda = a.LeadingDimension;
            // On exit U has kl+ku superdiagonals because of row interchanges. Later band calls
            // read that widened layout, so a must not be repacked in between.
            SinglePrecisionLapackOperations.s_band_lu(m, n, kl, ku, a.Values, a.Offset, lda,
                ipiv.Values, ipiv.Offset, out info);

        }

        /// <summary>
        /// Solves a system of linear equations A * X = B with a general band
        ///  matrix A using the LU factorization computed
        ///  by BandLUDecompose.
        /// </summary>
        public override void BandLUSolve(
            TransposeOperation trans, int n, int kl, int ku, int nrhs,
            Array2D<float> a,
            Array1D<int> ipiv,
            Array2D<float> b, out int info)
        {
            // a must be the factored band array with its extra kl rows. kl and ku must be the same
            // values used in BandLUDecompose.
            var lda = a.LeadingDimension;
            // b is overwritten with the solution.
            var ldb = b.LeadingDimension;
            // The transpose code is picked by the enum's integer value through the shared table.
            SinglePrecisionLapackOperations.s_band_lu_solve(s_transposeOps[(int)trans],
                n, kl, ku, nrhs, a.Values, a.Offset, lda, ipiv.Values, ipiv.Offset,
                b.Values, b.Offset, ldb, out info);
        }

        /// <summary>
        /// Estimates the reciprocal of the condition number of a general
        ///  band matrix A in band storage mode.
        /// </summary>
        public override void BandLUEstimateCondition(MatrixNorm norm,
            int n, int kl, int ku,
            Array2D<float> a, Array1D<int> ipiv,
            float aNorm,
            out float rcond, out int info)
        {
            // kl and ku must match the factorization, or the band layout is misread.
            var lda = a.LeadingDimension;
            // aNorm is the norm of the original band matrix using the same norm kind. Only the
            // one-norm and infinity-norm codes are accepted.
            SinglePrecisionLapackOperations.s_band_lu_condition(s_normChars[(int)norm], n, kl, ku,
                a.Values, a.Offset, lda, ipiv.Values, ipiv.Offset, aNorm,
                out rcond, out info);
        }

        /// <summary>
        /// Solves a triangular system of equations
        /// 
        ///  A * X = B
        ///  or A**T * X = B,
        ///  with a triangular band matrix A, and multiple right-hand sides.
        /// </summary>
        public override void BandTriangularSolve(
            MatrixTriangle storageTriangle, TransposeOperation trans, MatrixDiagonal diag,
            int n, int kd, int nrhs, Array2D<float> a,
            Array2D<float> b, out int info)
        {
            // a holds only the kd+1 diagonals of the chosen triangle, with lda at least kd+1.
            var lda = a.LeadingDimension;
            // b is overwritten with the solution.
            var ldb = b.LeadingDimension;
            // The transpose code is picked by the enum's integer value through the shared table.
            var fTrans = SinglePrecisionDecompositionOperations.s_transposeOps[(int)trans];
            // Any triangle other than Upper is read as Lower.
            var fTriangle = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            // With a unit diagonal the stored diagonal row is ignored.
            var fDiag = diag == MatrixDiagonal.NonUnit ? 'N' : 'U';
            // A positive info i means the i-th diagonal element is zero, so the system is
            // singular.
            SinglePrecisionLapackOperations.s_band_triangular_solve(fTriangle, fTrans, fDiag,
                n, kd, nrhs,
                a.Values, a.Offset, lda,
                b.Values, b.Offset, ldb, out info);
        }

        /// <summary>
        /// Computes the Cholesky decomposition of a symmetric positive definite
        ///  band matrix A using the factorization A = U^T*U or A = L*L^T
        /// </summary>
        public override void BandCholeskyDecompose(
            MatrixTriangle storageTriangle, int n, int k, Array2D<float> a, out int info)
        {
            // a holds k+1 diagonals in band storage (lda at least k+1). The factor replaces them
            // in place.
            var lda = a.LeadingDimension;
            // A positive info i means the leading minor of order i is not positive definite.
            SinglePrecisionLapackOperations.s_band_cholesky(
                storageTriangle == MatrixTriangle.Upper ? 'U' : 'L',
                n, k, a.Values, a.Offset, lda, out info);
        }

        /// <summary>
        /// Solves a system of linear equations A⨯X = B with a symmetric
        ///  positive definite band matrix A, using the Cholesky factorization
        ///  A = U^T*U or A = L*L^T computed by
        ///  BandCholeskyDecompose.
        /// </summary>
        public override void BandCholeskySolve(
            MatrixTriangle storageTriangle,
            int n, int k, int nrhs,
            Array2D<float> a, Array2D<float> b,
            out int info)
        {
            // a must be the band factor and is only read.
            var lda = a.LeadingDimension;
            // b is overwritten with the solution.
            var ldb = b.LeadingDimension;
            // k and the triangle must match the values used in BandCholeskyDecompose.
            SinglePrecisionLapackOperations.s_band_cholesky_solve(
                storageTriangle == MatrixTriangle.Upper ? 'U' : 'L',
                n, k, nrhs, a.Values, a.Offset, lda, b.Values, b.Offset, ldb, out info);
        }

        /// <summary>
        /// Estimates the reciprocal of the condition number of a symmetric,
        ///  positive definite band matrix A using the Cholesky factorization A =
        ///  U^T*U or A = L*L^T
        ///  (as computed by
        ///  BandCholeskyDecompose).
        /// </summary>
        public override void BandCholeskyEstimateCondition(
            MatrixTriangle storageTriangle, int n, int k, Array2D<float> a, float aNorm,
            out float rcond, out int info)
        {
            // aNorm is the one-norm of the original band matrix.
            var lda = a.LeadingDimension;
            // The triangle and k must match the factorization.
            SinglePrecisionLapackOperations.s_band_cholesky_condition(
                    storageTriangle == MatrixTriangle.Upper ? 'U' : 'L',
                    n, k, a.Values, a.Offset, lda, aNorm, out rcond, out info);
        }

        /// <summary>
        /// Computes the singular value decomposition.
        /// </summary>
        public override void SingularValueDecompose(
            char jobz, int m, int n, Array2D<float> a,
            Array1D<float> s, Array2D<float> u, Array2D<float> vt,
            out int info)
        {
            // a is destroyed by the routine. The caller must copy it first if the original is
            // still needed.
            var lda = a.LeadingDimension;
            // The strides of u and vt are read even when the job code asks for no vectors, so
            // these arrays must not be null.
            var ldu = u.LeadingDimension;
            // The stride of vt is read unconditionally as well.
            var ldvt = vt.LeadingDimension;
            var fJobz = jobz;
            info = 0;
            if (a.Values.Length < a.Offset + m * n)
                info = -1;
            // k is the number of singular values. For m=5 and n=3, k=3, so s needs 3 entries, and
            // with 'S' u is 5-by-3 and vt is 3-by-3.
            int k = m < n ? m : n;
            if (jobz == 'S')
            {
                if (u.Values.Length < ldu * k)
                    info = -2;
                else if (vt.Values.Length < ldvt * n)
                    info = -3;
            }

            // Singular values arrive in s in descending order. A positive info means the iteration
            // did not converge.
            SinglePrecisionLapackOperations.s_singular_value_decompose(fJobz, m, n,
                a.Values, a.Offset, lda, s.Values, s.Offset, u.Values, u.Offset, ldu,
                vt.Values, vt.Offset, ldvt, out info);
        }

        /// <summary>
        /// Computes the Generalized Singular Value decomposition.
        /// </summary>
        public override void GeneralizedSingularValueDecompose(char jobu, char jobv, char jobq,
            int m, int n, int p, out int k, out int l, Array2D<float> a, Array2D<float> b,
            Array1D<float> alpha, Array1D<float> beta, Array2D<float> u, Array2D<float> v,
            Array2D<float> q, Array1D<int> ipiv, out int info)
        {
            // a and b share the column count n. Both are overwritten during the computation.
            var lda = a.LeadingDimension;
            var ldb = b.LeadingDimension;
            var ldu = u.LeadingDimension;
            var ldv = v.LeadingDimension;
            var ldq = q.LeadingDimension;

            var fJobu = jobu;
            var fJobv = jobv;
            var fJobq = jobq;
            info = 0;
            k = 0;
            l = 0;
            // a must hold m*n values after its offset, and b must hold p*n.
            if (a.Values.Length < a.Offset + m * n)
                info = -1;
            if (b.Values.Length < b.Offset + p * n)
                info = -1;
            if (jobu == 'U')
                if (u.Values.Length < ldu * m)
                    info = -2;
            if (jobv == 'V')
                if (u.Values.Length < ldv * p)
                    info = -3;
            if (jobq == 'Q')
                if (u.Values.Length < ldq * n)
                    info = -4;

            // On exit k+l is the effective numerical rank of the stacked matrix [A; B]. alpha and
            // beta each need n entries. ipiv receives the sorting information for the generalized
            // singular values.
            SinglePrecisionLapackOperations.s_singular_value_decompose(fJobu, fJobv, fJobq,
                m, n, p, out k, out l,
                a.Values, a.Offset, lda,
                b.Values, b.Offset, ldb,
                alpha.Values, alpha.Offset,
                beta.Values, beta.Offset,
                u.Values, u.Offset, ldu,
                v.Values, v.Offset, ldv,
                q.Values, q.Offset, ldq,
                ipiv.Values, ipiv.Offset,
                out info);
        }

        /// <summary>
        /// Computes for a symmetric matrix A the eigenvalues and, optionally, the
        /// eigenvectors.
        /// </summary>
        public override void SymmetricEigenvalueDecompose(
            char jobz, MatrixTriangle uplo, int n,
            Array2D<float> a, Array1D<float> w,
            out int info)
        {
            // Only the chosen triangle of a is read.
            var fUplo = uplo == MatrixTriangle.Upper ? 'U' : 'L';
            // With jobz 'V', a is overwritten by the orthonormal eigenvectors, stored in columns.
            var lda = a.LeadingDimension;
            // w receives n eigenvalues in ascending order. A positive info means the iteration did
            // not converge.
            SinglePrecisionLapackOperations.s_symmetric_eigenvalue_decompose(jobz, fUplo, n,
                a.Values, a.Offset, lda, w.Values, w.Offset, out info);
        }

        /// <summary>
        /// Computes for an N-by-N real nonsymmetric matrix a, the
        /// eigenvalues and, optionally, the left and/or right eigenvectors.
        /// </summary>
        public override void EigenvalueDecompose(char jobvl, char jobvr, int n,
            Array2D<float> a,
            Array1D<float> wr, Array1D<float> wi,
            Array2D<float> vl, Array2D<float> vr,
            out int info)
        {
            // a is destroyed by the routine.
            var lda = a.LeadingDimension;
            // The strides of vl and vr are read even when their job code is 'N', so both arrays
            // must exist.
            var ldvl = vl.LeadingDimension;
            // The stride of vr is read unconditionally as well.
            var ldvr = vr.LeadingDimension;
            var fjobvl = jobvl;
            var fjobvr = jobvr;
            // Complex-conjugate eigenvalue pairs appear consecutively, with the positive imaginary
            // part first. The matching eigenvector pair is stored as two real columns, real part
            // then imaginary part.
            SinglePrecisionLapackOperations.s_eigenvalue_decompose(fjobvl, fjobvr, n, a.Values, a.Offset, lda,
                               wr.Values, wr.Offset, wi.Values, wi.Offset,
                               vl.Values, vl.Offset, ldvl, vr.Values, vr.Offset, ldvr,
                               out info);

        }

        /// <summary>
        /// Solves A*x = lambda*B*x for real nonsymmetric A and B. Each eigenvalue is (alphar +
        /// i*alphai) / beta, and beta may be zero for an infinite eigenvalue. Dividing before
        /// checking beta overflows or produces infinity.
        /// </summary>
        public override void GeneralizedEigenvalueDecompose(
            char jobvl, char jobvr, int n, Array2D<float> a, Array2D<float> b,
            Array1D<float> alphar, Array1D<float> alphai, Array1D<float> beta,
            Array2D<float> vl, Array2D<float> vr, out int info)
        {
            // Both a and b are overwritten during the computation.
            var lda = a.LeadingDimension;
            var ldb = b.LeadingDimension;
            var ldvl = vl.LeadingDimension;
            var ldvr = vr.LeadingDimension;
            var fjobvl = jobvl;
            var fjobvr = jobvr;

            // Both vl and vr strides are read regardless of the job codes.
            SinglePrecisionLapackOperations.s_generalized_eigenvalue_decompose(fjobvl, fjobvr, n,
                a.Values, a.Offset, lda,
                b.Values, b.Offset, ldb,
                alphar.Values, alphar.Offset, alphai.Values, alphai.Offset,
                beta.Values, beta.Offset,
                vl.Values, vl.Offset, ldvl,
                vr.Values, vr.Offset, ldvr,
                out info);
        }

        /// <summary>
        /// itype selects the problem: 1 is A*x = lambda*B*x, 2 is A*B*x = lambda*x, and 3 is B*A*x
        /// = lambda*x. B must be symmetric positive definite.
        /// </summary>
        public override void SymmetricGeneralizedEigenvalueDecompose(
            Int32 itype, Char jobz, MatrixTriangle uplo, Int32 n,
            Array2D<float> a, Array2D<float> b, Array1D<float> w, out Int32 info)
        {
            // The same triangle is read from both a and b.
            var fUplo = uplo == MatrixTriangle.Upper ? 'U' : 'L';
            // a is overwritten with eigenvectors when jobz is 'V'.
            var lda = a.LeadingDimension;
            // b is overwritten with its Cholesky factor.
            var ldb = b.LeadingDimension;
            var fJobz = jobz;
            // An info greater than n means B is not positive definite. info minus n gives the
            // order of the failing leading minor.
            SinglePrecisionLapackOperations.s_symmetric_generalized_eigenvalue_decompose(itype, fJobz, fUplo, n,
                a.Values, a.Offset, lda, b.Values, b.Offset, ldb, w.Values, w.Offset, out info);
        }
    }


}
