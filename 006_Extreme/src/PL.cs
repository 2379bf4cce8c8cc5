/*
 * Routes the double-precision factorizations, solves, inversions, condition estimates and
 * eigenvalue and singular value problems of DecompositionOperations<double> to LAPACK routines
 * reached through Lapack64F. Each method turns its enum arguments into the single-character codes
 * LAPACK takes and reads the leading dimension of every Array2D. It then hands the managed array,
 * its offset and that stride to the routine, which reads and overwrites the data in place and
 * reports status through out info. Factoring methods leave their results in a and in the ipiv or
 * tau arrays, and the matching solve, invert, condition and multiply methods must then be given
 * those same arrays. Instances keep no state; Name and MaxDegreeOfParallelism go straight to
 * MklRuntime.
 */
namespace Extreme
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra.Implementation;
    using Extreme.Providers.Mkl;

    internal partial class PL : DecompositionOperations<double>
    {
        /// <summary>
        /// Turns a TransposeOperation into a LAPACK trans character by indexing this string with
        /// the enum's integer value, so the order of TransposeOperation's members must match the
        /// order of these characters; a negative value or one of 4 or more throws
        /// IndexOutOfRangeException before any native call is made.
        /// </summary>
        private const string TransposeOperationMapping = "NTRC";
        /// <summary>
        /// Turns a MatrixNorm into the norm character of the condition estimators by the same
        /// integer indexing; reordering MatrixNorm or this string changes which norm LAPACK uses,
        /// and the aNorm passed alongside must be measured in that same norm.
        /// </summary>
        private const string NormMapping = "FOIM";

        /// <summary>
        /// The constructor does no work; all state lives in the native library reached through
        /// MklRuntime and Lapack64F.
        /// </summary>
        public PL()
        {
        }

        public override string Name
        {
            // The name comes from the loaded native library, not from this class, so it reflects
            // whatever MklRuntime reports at run time.
            get { return MklRuntime.GetMklVersionStringManaged(); }
        }

        /// <summary>
        /// Native tells callers that the work runs in unmanaged code, with data handed to the
        /// native library rather than computed in managed loops.
        /// </summary>
        public override global::Extreme.Providers.Platform Platform
        {
            get { return global::Extreme.Providers.Platform.Native; }
        }

        /// <summary>
        /// Reads and writes the thread limit MklRuntime keeps for MklDomain.Blas; nothing is stored
        /// on the PL instance, so the getter returns whatever that setting currently is, including
        /// changes made through other code.
        /// </summary>
        public override int MaxDegreeOfParallelism
        {
            get { return MklRuntime.GetMaxDegreeOfParallelism(MklDomain.Blas); } 
            set { MklRuntime.SetMaxDegreeOfParallelism(MklDomain.Blas, value); } 
        }

        /// <summary>
        /// Factors the m-by-n matrix in a in place as P*L*U through dgetrf: U fills the upper
        /// triangle, L's multipliers fill the part below the diagonal with its unit diagonal
        /// implied, and ipiv receives min(m, n) 1-based row numbers, row i having been swapped with
        /// row ipiv[i]. A positive info k means U(k, k) is exactly zero; the factors are still
        /// written, but they cannot be used to solve or invert.
        /// </summary>
        public override void LUDecompose(
            int m,
            int n,
            Array2D<double> a,
            Array1D<int> ipiv,
            out int info)
        {
            // The leading dimension is the distance between the starts of consecutive columns:
            // LAPACK reads element (i, j) at Offset + i + j*lda, so a 4-by-3 block held inside an
            // array with 10 rows passes lda = 10, and lda must be at least max(1, m).
            int aLeadingDimension = a.LeadingDimension;
            Lapack64F.dgetrf(
                    m,
                    n,
                    a.Values,
                    a.Offset,
                    aLeadingDimension,
                    ipiv.Values,
                    ipiv.Offset,
                    out info);
        }

        /// <summary>
        /// Computes A = Q*R with dgeqrf. R ends in the upper triangle of a, and Q is kept
        /// implicitly as min(m, n) elementary reflectors whose vectors occupy the part below the
        /// diagonal and whose scale factors go into tau; for m = 5 and n = 3, tau needs 3 entries.
        /// QROrthogonalMultiply takes this a and tau to apply Q without forming it.
        /// </summary>
        public override void QRDecompose(
                    int m,
                    int n,
                    Array2D<double> a,
                    Array1D<double> tau,
                    out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            Lapack64F.dgeqrf(
                    m,
                    n,
                    a.Values,
                    a.Offset,
                    aLeadingDimension,
                    tau.Values,
                    tau.Offset,
                    out info);
        }

        /// <summary>
        /// Column-pivoted QR with dgeqp3, giving A*P = Q*R; a and tau come back as in the unpivoted
        /// QRDecompose, and jpvt holds the permutation as 1-based column numbers, jpvt[j] = k
        /// meaning column k of A became column j of A*P.
        /// </summary>
        public override void QRDecompose(
           int m,
           int n,
           Array2D<double> a,
           Array1D<int> jpvt,
           Array1D<double> tau,
           out int info)
        {
            // info is an out parameter, so it must be assigned here for the early return below,
            // which skips the native call that would otherwise set it.
            info = 0;
            // With no rows or no columns there is nothing to factor, so the method reports success
            // and leaves a, jpvt and tau untouched.
            if (n == 0 || m == 0)
            {
                return;
            }

            int aLeadingDimension = a.LeadingDimension;
            // dgeqp3 also reads jpvt on entry: a nonzero entry moves that column to the front
            // before pivoting starts and a zero leaves it free, so jpvt must be filled before the
            // call, all zeros for ordinary pivoting.
            Lapack64F.dgeqp3(
                    m,
                    n,
                    a.Values,
                    a.Offset,
                    aLeadingDimension,
                    jpvt.Values,
                    jpvt.Offset,
                    tau.Values,
                    tau.Offset,
                    out info);
        }

        /// <summary>
        /// Overwrites c with Q*C, Q^T*C, C*Q or C*Q^T through dormqr, Q being the product of the
        /// first k reflectors that QRDecompose stored in a and tau. With side Left, c is m-by-n and
        /// k may not exceed m; with Right, k may not exceed n. Reflectors from any other
        /// factorization give a wrong product with no error.
        /// </summary>
        public override void QROrthogonalMultiply(
            MatrixOperationSide side,
            TransposeOperation trans,
            int m,
            int n,
            int k,
            Array2D<double> a,
            Array1D<double> tau,
            Array2D<double> c,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int cLeadingDimension = c.LeadingDimension;
            char sideChar = side == MatrixOperationSide.Left ? 'L' : 'R';
            // Only None and Conjugate choose the untransposed product; every other
            // TransposeOperation value chooses 'T'. The choice is written out here instead of
            // going through TransposeOperationMapping, so no value of trans makes this line throw.
            char transChar = trans == TransposeOperation.None || trans == TransposeOperation.Conjugate ? 'N' : 'T';
            Lapack64F.dormqr(
                    sideChar,
                    transChar,
                    m,
                    n,
                    k,
                    a.Values,
                    a.Offset,
                    aLeadingDimension,
                    tau.Values,
                    tau.Offset,
                    c.Values,
                    c.Offset,
                    cLeadingDimension,
                    out info);
        }

        /// <summary>
        /// Computes A = R*Q with dgerqf. For m &lt;= n, R is the upper triangle of the last m
        /// columns of a; the reflectors that make up Q are stored in the rows to its left, with
        /// min(m, n) scale factors in tau for RQOrthogonalMultiply.
        /// </summary>
        public override void RQDecompose(
            int m,
            int n,
            Array2D<double> a,
            Array1D<double> tau,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            Lapack64F.dgerqf(
                    m,
                    n,
                    a.Values,
                    a.Offset,
                    aLeadingDimension,
                    tau.Values,
                    tau.Offset,
                    out info);
        }

        /// <summary>
        /// Applies the Q from RQDecompose to c through dormrq, side and transpose chosen as in
        /// QROrthogonalMultiply. The reflectors lie in rows of a here, so a's leading dimension
        /// need only be at least k.
        /// </summary>
        public override void RQOrthogonalMultiply(
            MatrixOperationSide side,
            TransposeOperation trans,
            int m,
            int n,
            int k,
            Array2D<double> a,
            Array1D<double> tau,
            Array2D<double> c,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int cLeadingDimension = c.LeadingDimension;
            char sideChar = side == MatrixOperationSide.Left ? 'L' : 'R';
            char transChar = trans == TransposeOperation.None || trans == TransposeOperation.Conjugate ? 'N' : 'T';
            Lapack64F.dormrq(
                    sideChar,
                    transChar,
                    m,
                    n,
                    k,
                    a.Values,
                    a.Offset,
                    aLeadingDimension,
                    tau.Values,
                    tau.Offset,
                    c.Values,
                    c.Offset,
                    cLeadingDimension,
                    out info);
        }

        /// <summary>
        /// Computes A = Q*L with dgeqlf. For m &gt;= n, L is the lower triangle of the last n rows
        /// of a; the reflectors that form Q sit above it, with min(m, n) scale factors in tau for
        /// QLOrthogonalMultiply.
        /// </summary>
        public override void QLDecompose(
            int m,
            int n,
            Array2D<double> a,
            Array1D<double> tau,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            Lapack64F.dgeqlf(
                    m,
                    n,
                    a.Values,
                    a.Offset,
                    aLeadingDimension,
                    tau.Values,
                    tau.Offset,
                    out info);
        }

        /// <summary>
        /// Applies the Q from QLDecompose to c through dormql with the same side and transpose
        /// rules as QROrthogonalMultiply; k counts the reflectors, at most m for side Left and n
        /// for Right.
        /// </summary>
        public override void QLOrthogonalMultiply(
            MatrixOperationSide side,
            TransposeOperation trans,
            int m,
            int n,
            int k,
            Array2D<double> a,
            Array1D<double> tau,
            Array2D<double> c,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int cLeadingDimension = c.LeadingDimension;
            char sideChar = side == MatrixOperationSide.Left ? 'L' : 'R';
            char transChar = trans == TransposeOperation.None || trans == TransposeOperation.Conjugate ? 'N' : 'T';
            Lapack64F.dormql(
                    sideChar,
                    transChar,
                    m,
                    n,
                    k,
                    a.Values,
                    a.Offset,
                    aLeadingDimension,
                    tau.Values,
                    tau.Offset,
                    c.Values,
                    c.Offset,
                    cLeadingDimension,
                    out info);
        }

        /// <summary>
        /// Computes A = L*Q with dgelqf. L is in the lower triangle of a, and the reflectors that
        /// form Q are stored row-wise to the right of the diagonal, with min(m, n) scale factors in
        /// tau.
        /// </summary>
        public override void LQDecompose(
            int m,
            int n,
            Array2D<double> a,
            Array1D<double> tau,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            Lapack64F.dgelqf(
                    m,
                    n,
                    a.Values,
                    a.Offset,
                    aLeadingDimension,
                    tau.Values,
                    tau.Offset,
                    out info);
        }

        /// <summary>
        /// Applies the Q from LQDecompose to c through dormlq; as with RQ, the reflectors lie in
        /// rows of a, so a's leading dimension must be at least k.
        /// </summary>
        public override void LQOrthogonalMultiply(
            MatrixOperationSide side,
            TransposeOperation trans,
            int m,
            int n,
            int k,
            Array2D<double> a,
            Array1D<double> tau,
            Array2D<double> c,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int cLeadingDimension = c.LeadingDimension;
            char sideChar = side == MatrixOperationSide.Left ? 'L' : 'R';
            char transChar = trans == TransposeOperation.None || trans == TransposeOperation.Conjugate ? 'N' : 'T';
            Lapack64F.dormlq(
                    sideChar,
                    transChar,
                    m,
                    n,
                    k,
                    a.Values,
                    a.Offset,
                    aLeadingDimension,
                    tau.Values,
                    tau.Offset,
                    c.Values,
                    c.Offset,
                    cLeadingDimension,
                    out info);
        }

        /// <summary>
        /// Solves A*X = B, or a transposed form chosen through TransposeOperationMapping, with
        /// dgetrs from the factors and ipiv that LUDecompose produced for the same n-by-n a. b
        /// holds the nrhs right-hand sides as columns on entry and the solutions on return. dgetrs
        /// does not test for a zero pivot, so a singular factorization yields infinities or NaNs
        /// rather than an error.
        /// </summary>
        public override void LUSolve(
            TransposeOperation trans,
            int n,
            int nrhs,
            Array2D<double> a,
            Array1D<int> ipiv,
            Array2D<double> b,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;
            Lapack64F.dgetrs(
                TransposeOperationMapping[(int)trans],
                n,
                nrhs,
                a.Values,
                a.Offset,
                aLeadingDimension,
                ipiv.Values,
                ipiv.Offset,
                b.Values,
                b.Offset,
                bLeadingDimension,
                out info);
        }

        /// <summary>
        /// Replaces the LU factors in a with inv(A) through dgetri; a and ipiv must come unchanged
        /// from LUDecompose. A positive info k means U(k, k) is zero, the matrix is singular and no
        /// inverse is formed.
        /// </summary>
        public override void LUInvert(
            int n,
            Array2D<double> a,
            Array1D<int> ipiv,
            out int info)
        {
            int lda = a.LeadingDimension;
            Lapack64F.dgetri(
                n,
                a.Values,
                a.Offset,
                lda,
                ipiv.Values,
                ipiv.Offset,
                out info);
        }

        /// <summary>
        /// Estimates the reciprocal condition number in the chosen norm with dgecon from the LU
        /// factors in a. aNorm must be the original matrix's norm in that same norm, so it has to
        /// be computed before LUDecompose overwrites a. An rcond of 1e-10 means about ten decimal
        /// digits of a solution may be lost; ipiv is not needed.
        /// </summary>
        public override void LUEstimateCondition(
            MatrixNorm norm,
            int n,
            Array2D<double> a,
            double aNorm,
            out double rcond,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;

            Lapack64F.dgecon(
                NormMapping[(int)norm],
                n,
                a.Values,
                a.Offset,
                aLeadingDimension,
                aNorm,
                out rcond,
                out info);
        }

        /// <summary>
        /// Solves a triangular system in place of b with dtrtrs; only the triangle named by
        /// storageTriangle is read, so the other may hold anything. A positive info k means
        /// diagonal element k is exactly zero and b is left unsolved.
        /// </summary>
        public override void TriangularSolve(
            MatrixTriangle storageTriangle,
            TransposeOperation trans,
            MatrixDiagonal diag,
            int n,
            int nrhs,
            Array2D<double> a,
            Array2D<double> b,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;

            char transChar = TransposeOperationMapping[(int)trans];
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            // Any value other than NonUnitTriangular selects 'U', which makes LAPACK assume ones
            // on the diagonal without reading the stored values.
            char diagChar = diag == MatrixDiagonal.NonUnitTriangular ? 'N' : 'U';

            Lapack64F.dtrtrs(
                uplo,
                transChar,
                diagChar,
                n,
                nrhs,
                a.Values,
                a.Offset,
                aLeadingDimension,
                b.Values,
                b.Offset,
                bLeadingDimension,
                out info);
        }

        /// <summary>
        /// Overwrites the chosen triangle of a with the inverse of that triangular matrix through
        /// dtrtri; the opposite triangle is not referenced. A positive info k means diagonal
        /// element k is zero and no inverse is formed.
        /// </summary>
        public override void TriangularInvert(
            MatrixTriangle storageTriangle,
            MatrixDiagonal diag,
            int n,
            Array2D<double> a,
            out int info)
        {
            int lda = a.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char diagChar = diag == MatrixDiagonal.NonUnitTriangular ? 'N' : 'U';

            Lapack64F.dtrtri(
                uplo,
                diagChar,
                n,
                a.Values,
                a.Offset,
                lda,
                out info);
        }

        /// <summary>
        /// dtrcon measures the triangular matrix's norm itself, so unlike the LU, Cholesky and
        /// symmetric estimators this one takes no aNorm; a is the triangular matrix, not the output
        /// of a factorization.
        /// </summary>
        public override void TriangularEstimateCondition(
            MatrixNorm norm,
            MatrixTriangle storageTriangle,
            MatrixDiagonal diag,
            int n,
            Array2D<double> a,
            out double rcond,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char diagChar = diag == MatrixDiagonal.NonUnitTriangular ? 'N' : 'U';
            char normChar = NormMapping[(int)norm];
            Lapack64F.dtrcon(
                    normChar,
                    uplo,
                    diagChar,
                    n,
                    a.Values,
                    a.Offset,
                    aLeadingDimension,
                    out rcond,
                    out info);
        }

        /// <summary>
        /// Factors a symmetric positive definite a as U^T*U or L*L^T through dpotrf, writing the
        /// factor over the chosen triangle and leaving the other untouched. A positive info k means
        /// the leading k-by-k block is not positive definite; the factorization stops there and
        /// cannot be used.
        /// </summary>
        public override void CholeskyDecompose(
            MatrixTriangle storageTriangle,
            int n,
            Array2D<double> a,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            Lapack64F.dpotrf(
                    uplo,
                    n,
                    a.Values,
                    a.Offset,
                    aLeadingDimension,
                    out info);
        }

        /// <summary>
        /// dpotri takes the factor from CholeskyDecompose with the same storageTriangle and writes
        /// only that triangle of inv(A); the other triangle keeps its old contents, so a full
        /// inverse has to be mirrored across the diagonal.
        /// </summary>
        public override void CholeskyInvert(
            MatrixTriangle storageTriangle,
            int n,
            Array2D<double> a,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            Lapack64F.dpotri(
                    uplo,
                    n,
                    a.Values,
                    a.Offset,
                    aLeadingDimension,
                    out info);
        }

        /// <summary>
        /// Solves A*X = B with dpotrs from the Cholesky factor; storageTriangle must be the one
        /// given to CholeskyDecompose, because dpotrs reads only that triangle and a mismatch makes
        /// it read the unfactored half.
        /// </summary>
        public override void CholeskySolve(
            MatrixTriangle storageTriangle,
            int n,
            int nrhs,
            Array2D<double> a,
            Array2D<double> b,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            Lapack64F.dpotrs(
                uplo,
                n,
                nrhs,
                a.Values,
                a.Offset,
                aLeadingDimension,
                b.Values,
                b.Offset,
                bLeadingDimension,
                out info);
        }

        /// <summary>
        /// dpocon estimates rcond from the Cholesky factor in a; aNorm must be the 1-norm of the
        /// original matrix, taken before factoring.
        /// </summary>
        public override void CholeskyEstimateCondition(
            MatrixTriangle storageTriangle,
            int n,
            Array2D<double> a,
            double aNorm,
            out double rcond,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            Lapack64F.dpocon(
                    uplo,
                    n,
                    a.Values,
                    a.Offset,
                    aLeadingDimension,
                    aNorm,
                    out rcond,
                    out info);
        }

        /// <summary>
        /// Factors a symmetric indefinite a as U*D*U^T or L*D*L^T with dsytrf using diagonal
        /// pivoting, D being block diagonal with 1-by-1 and 2-by-2 blocks. ipiv records both the
        /// swaps and the block layout, negative entries marking 2-by-2 blocks, and must be kept for
        /// the later solve, invert and condition calls. A positive info means D has an exactly zero
        /// block.
        /// </summary>
        public override void SymmetricDecompose(
            MatrixTriangle triangleMode,
            int n,
            Array2D<double> a,
            Array1D<int> ipiv,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            char uploChar = triangleMode == MatrixTriangle.Upper ? 'U' : 'L';
            Lapack64F.dsytrf(
                uploChar,
                n,
                a.Values,
                a.Offset,
                aLeadingDimension,
                ipiv.Values,
                ipiv.Offset,
                out info);
        }

        /// <summary>
        /// Replaces the dsytrf factors in a with the chosen triangle of inv(A) through dsytri; ipiv
        /// and triangleMode must match SymmetricDecompose. A positive info means a zero block in D,
        /// so there is no inverse.
        /// </summary>
        public override void SymmetricInvert(
            MatrixTriangle triangleMode,
            int n,
            Array2D<double> a,
            Array1D<int> ipiv,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            char uploChar = triangleMode == MatrixTriangle.Upper ? 'U' : 'L';
            Lapack64F.dsytri(
                uploChar,
                n,
                a.Values,
                a.Offset,
                aLeadingDimension,
                ipiv.Values,
                ipiv.Offset,
                out info);
        }

        /// <summary>
        /// Solves A*X = B with dsytrs from the factors and ipiv of SymmetricDecompose, overwriting
        /// b with the nrhs solutions.
        /// </summary>
        public override void SymmetricSolve(
            MatrixTriangle triangleMode,
            int n,
            int nrhs,
            Array2D<double> a,
            Array1D<int> ipiv,
            Array2D<double> b,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;
            char uploChar = triangleMode == MatrixTriangle.Upper ? 'U' : 'L';
            Lapack64F.dsytrs(
                uploChar,
                n,
                nrhs,
                a.Values,
                a.Offset,
                aLeadingDimension,
                ipiv.Values,
                ipiv.Offset,
                b.Values,
                b.Offset,
                bLeadingDimension,
                out info);
        }

        /// <summary>
        /// dsycon reads the factors and ipiv from SymmetricDecompose; aNorm is the 1-norm of the
        /// original symmetric matrix, measured before factoring.
        /// </summary>
        public override void SymmetricEstimateCondition(
            MatrixTriangle triangleMode,
            int n,
            Array2D<double> a,
            Array1D<int> ipiv,
            double aNorm,
            out double rcond,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;

            char uplo = triangleMode == MatrixTriangle.Upper ? 'U' : 'L';


            Lapack64F.dsycon(
                    uplo,
                    n,
                    a.Values,
                    a.Offset,
                    aLeadingDimension,
                    ipiv.Values,
                    ipiv.Offset,
                    aNorm,
                    out rcond,
                    out info);
        }

        /// <summary>
        /// Band LU with partial pivoting through dgbtrf for kl subdiagonals and ku superdiagonals.
        /// a is in LAPACK band storage with kl extra rows on top for fill-in from row swaps, so its
        /// leading dimension is at least 2*kl + ku + 1: for kl = 1 and ku = 2 that is 5, with A(i,
        /// j) held in row kl + ku + i - j (0-based) of column j.
        /// </summary>
        public override void BandLUDecompose(
            int m,
            int n,
            int kl,
            int ku,
            Array2D<double> a,
            Array1D<int> ipiv,
            out int info)
        {
            int abLeadingDimension = a.LeadingDimension;
            Lapack64F.dgbtrf(
                m,
                n,
                kl,
                ku,
                a.Values,
                a.Offset,
                abLeadingDimension,
                ipiv.Values,
                ipiv.Offset,
                out info);
        }

        /// <summary>
        /// Solves with the band LU factors through dgbtrs; kl, ku, ipiv and the band layout of a
        /// must be exactly those used in BandLUDecompose.
        /// </summary>
        public override void BandLUSolve(
            TransposeOperation trans,
            int n,
            int kl,
            int ku,
            int nrhs,
            Array2D<double> a,
            Array1D<int> ipiv,
            Array2D<double> b,
            out int info)
        {
            int abLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;
            Lapack64F.dgbtrs(
                TransposeOperationMapping[(int)trans],
                n,
                kl,
                ku,
                nrhs,
                a.Values,
                a.Offset,
                abLeadingDimension,
                ipiv.Values,
                ipiv.Offset,
                b.Values,
                b.Offset,
                bLeadingDimension,
                out info);
        }

        /// <summary>
        /// dgbcon estimates rcond from the band LU factors and ipiv; aNorm is the original band
        /// matrix's norm in the chosen norm, taken before BandLUDecompose overwrote a.
        /// </summary>
        public override void BandLUEstimateCondition(
            MatrixNorm norm,
            int n,
            int kl,
            int ku,
            Array2D<double> a,
            Array1D<int> ipiv,
            double aNorm,
            out double rcond,
            out int info)
        {
            int abLeadingDimension = a.LeadingDimension;

            Lapack64F.dgbcon(
                NormMapping[(int)norm],
                n,
                kl,
                ku,
                a.Values,
                a.Offset,
                abLeadingDimension,
                ipiv.Values,
                ipiv.Offset,
                aNorm,
                out rcond,
                out info);
        }

        /// <summary>
        /// Solves with a triangular band matrix of kd super- or subdiagonals through dtbtrs; a is
        /// in band storage with leading dimension at least kd + 1, and storageTriangle and diag
        /// work as in TriangularSolve.
        /// </summary>
        public override void BandTriangularSolve(
            MatrixTriangle storageTriangle,
            TransposeOperation trans,
            MatrixDiagonal diag,
            int n,
            int kd,
            int nrhs,
            Array2D<double> a,
            Array2D<double> b,
            out int info)
        {
            int abLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;

            char transChar = TransposeOperationMapping[(int)trans];
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char diagChar = diag == MatrixDiagonal.NonUnitTriangular ? 'N' : 'U';

            Lapack64F.dtbtrs(
                uplo,
                transChar,
                diagChar,
                n,
                kd,
                nrhs,
                a.Values,
                a.Offset,
                abLeadingDimension,
                b.Values,
                b.Offset,
                bLeadingDimension,
                out info);
        }

        /// <summary>
        /// Cholesky factorization of a symmetric positive definite band matrix with k super- or
        /// subdiagonals through dpbtrf; a is in band storage with leading dimension at least k + 1,
        /// so a tridiagonal matrix (k = 1) needs 2 rows.
        /// </summary>
        public override void BandCholeskyDecompose(
            MatrixTriangle storageTriangle,
            int n,
            int k,
            Array2D<double> a,
            out int info)
        {
            int abLeadingDimension = a.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            Lapack64F.dpbtrf(
                    uplo,
                    n,
                    k,
                    a.Values,
                    a.Offset,
                    abLeadingDimension,
                    out info);
        }

        /// <summary>
        /// Solves with the band Cholesky factor through dpbtrs; k and storageTriangle must match
        /// BandCholeskyDecompose.
        /// </summary>
        public override void BandCholeskySolve(
            MatrixTriangle storageTriangle,
            int n,
            int k,
            int nrhs,
            Array2D<double> a,
            Array2D<double> b,
            out int info)
        {
            int abLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            Lapack64F.dpbtrs(
                    uplo,
                    n,
                    k,
                    nrhs,
                    a.Values,
                    a.Offset,
                    abLeadingDimension,
                    b.Values,
                    b.Offset,
                    bLeadingDimension,
                    out info);
        }

        /// <summary>
        /// dpbcon estimates rcond from the band Cholesky factor; aNorm is the 1-norm of the
        /// original band matrix.
        /// </summary>
        public override void BandCholeskyEstimateCondition(
            MatrixTriangle storageTriangle,
            int n,
            int k,
            Array2D<double> a,
            double aNorm,
            out double rcond,
            out int info)
        {
            int abLeadingDimension = a.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            Lapack64F.dpbcon(
                    uplo,
                    n,
                    k,
                    a.Values,
                    a.Offset,
                    abLeadingDimension,
                    aNorm,
                    out rcond,
                    out info);
        }

        /// <summary>
        /// Computes A = U*S*V^T with dgesdd's divide-and-conquer method. s receives min(m, n)
        /// singular values in descending order, jobz selects how much of U and V^T is formed, and a
        /// is overwritten whatever jobz is.
        /// </summary>
        public override void SingularValueDecompose(
            char jobz,
            int m,
            int n,
            Array2D<double> a,
            Array1D<double> s,
            Array2D<double> u,
            Array2D<double> vt,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int uLeadingDimension = u.LeadingDimension;
            int vtLeadingDimension = vt.LeadingDimension;
            char jobzCopy = jobz;

            info = 0;

            if (a.Values.Length < a.Offset + m * n)
            {
                info = -1;
            }

            // minmn is the number of singular values: for m = 6 and n = 4 it is 4, and with jobz
            // 'S' U is 6-by-4 and V^T is 4-by-4.
            int minmn = m < n ? m : n;

            if (jobz == 'S')
            {
                if (u.Values.Length < uLeadingDimension * minmn)
                {
                    info = -2;
                }
                else if (vt.Values.Length < vtLeadingDimension * n)
                {
                    info = -3;
                }
            }


            Lapack64F.dgesdd(
                jobzCopy,
                m,
                n,
                a.Values,
                a.Offset,
                aLeadingDimension,
                s.Values,
                s.Offset,
                u.Values,
                u.Offset,
                uLeadingDimension,
                vt.Values,
                vt.Offset,
                vtLeadingDimension,
                out info);
        }

        /// <summary>
        /// Generalized SVD of the pair A (m-by-n) and B (p-by-n) through dggsvd. The out values k
        /// and l split the n columns, k + l being the effective rank of A stacked over B, and alpha
        /// and beta, each of length n, hold pairs whose ratios are the generalized singular values.
        /// jobu, jobv and jobq decide whether U, V and Q are formed.
        /// </summary>
        public override void GeneralizedSingularValueDecompose(
            char jobu,
            char jobv,
            char jobq,
            int m,
            int n,
            int p,
            out int k,
            out int l,
            Array2D<double> a,
            Array2D<double> b,
            Array1D<double> alpha,
            Array1D<double> beta,
            Array2D<double> u,
            Array2D<double> v,
            Array2D<double> q,
            Array1D<int> ipiv,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;
            int uLeadingDimension = u.LeadingDimension;
            int vLeadingDimension = v.LeadingDimension;
            int qLeadingDimension = q.LeadingDimension;
            char jobuChar = jobu;
            char jobvChar = jobv;
            char jobqChar = jobq;

            info = 0;
            k = 0;
            l = 0;

            if (a.Values.Length < a.Offset + m * n)
            {
                info = -1;
            }

            if (b.Values.Length < b.Offset + p * n)
            {
                info = -1;
            }

            if (jobu == 'U')
            {
                if (u.Values.Length < uLeadingDimension * m)
                {
                    info = -2;
                }
            }

            if (jobv == 'V')
            {
                if (u.Values.Length < vLeadingDimension * p)
                {
                    info = -3;
                }
            }

            if (jobq == 'Q')
            {
                if (u.Values.Length < qLeadingDimension * n)
                {
                    info = -4;
                }
            }

            Lapack64F.dggsvd(
                jobuChar,
                jobvChar,
                jobqChar,
                m,
                n,
                p,
                out k,
                out l,
                a.Values,
                a.Offset,
                aLeadingDimension,
                b.Values,
                b.Offset,
                bLeadingDimension,
                alpha.Values,
                alpha.Offset,
                beta.Values,
                beta.Offset,
                u.Values,
                u.Offset,
                uLeadingDimension,
                v.Values,
                v.Offset,
                vLeadingDimension,
                q.Values,
                q.Offset,
                qLeadingDimension,
                ipiv.Values,
                ipiv.Offset,
                out info);
        }

        /// <summary>
        /// Eigenvalues, and with jobz 'V' orthonormal eigenvectors, of a symmetric matrix through
        /// dsyevd. Only the triangle named by uplo is read; w receives the n eigenvalues in
        /// ascending order, and with 'V' the eigenvectors replace a column by column. A positive
        /// info means the method did not converge.
        /// </summary>
        public override void SymmetricEigenvalueDecompose(
            char jobz,
            MatrixTriangle uplo,
            int n,
            Array2D<double> a,
            Array1D<double> w,
            out int info)
        {
            char uploChar = uplo == MatrixTriangle.Upper ? 'U' : 'L';
            int aLeadingDimension = a.LeadingDimension;
            Lapack64F.dsyevd(
                jobz,
                uploChar,
                n,
                a.Values,
                a.Offset,
                aLeadingDimension,
                w.Values,
                w.Offset,
                out info);
        }

        /// <summary>
        /// Eigenvalues and optional left and right eigenvectors of a general real matrix through
        /// dgeev. Each eigenvalue is split into wr and wi; complex ones come in adjacent conjugate
        /// pairs, positive imaginary part first, and their eigenvector pair fills two consecutive
        /// columns of vl or vr as real and imaginary parts. a is overwritten.
        /// </summary>
        public override void EigenvalueDecompose(
            char jobvl,
            char jobvr,
            int n,
            Array2D<double> a,
            Array1D<double> wr,
            Array1D<double> wi,
            Array2D<double> vl,
            Array2D<double> vr,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int vlLeadingDimension = vl.LeadingDimension;
            int vrLeadingDimension = vr.LeadingDimension;
            char jobvlChar = jobvl;
            char jobvrChar = jobvr;
            Lapack64F.dgeev(
                jobvlChar,
                jobvrChar,
                n,
                a.Values,
                a.Offset,
                aLeadingDimension,
                wr.Values,
                wr.Offset,
                wi.Values,
                wi.Offset,
                vl.Values,
                vl.Offset,
                vlLeadingDimension,
                vr.Values,
                vr.Offset,
                vrLeadingDimension,
                out info);
        }

        /// <summary>
        /// Generalized eigenproblem A*x = lambda*B*x through dggev. Eigenvalue j is (alphar[j] +
        /// i*alphai[j]) / beta[j], returned in parts because beta[j] may be zero for an infinite
        /// eigenvalue, so beta must be checked before dividing. Both a and b are overwritten.
        /// </summary>
        public override void GeneralizedEigenvalueDecompose(
            char jobvl,
            char jobvr,
            int n,
            Array2D<double> a,
            Array2D<double> b,
            Array1D<double> alphar,
            Array1D<double> alphai,
            Array1D<double> beta,
            Array2D<double> vl,
            Array2D<double> vr,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;
            int vlLeadingDimension = vl.LeadingDimension;
            int vrLeadingDimension = vr.LeadingDimension;
            char jobvlChar = jobvl;
            char jobvrChar = jobvr;
            Lapack64F.dggev(
                jobvlChar,
                jobvrChar,
                n,
                a.Values,
                a.Offset,
                aLeadingDimension,
                b.Values,
                b.Offset,
                bLeadingDimension,
                alphar.Values,
                alphar.Offset,
                alphai.Values,
                alphai.Offset,
                beta.Values,
                beta.Offset,
                vl.Values,
                vl.Offset,
                vlLeadingDimension,
                vr.Values,
                vr.Offset,
                vrLeadingDimension,
                out info);
        }

        /// <summary>
        /// Symmetric-definite generalized eigenproblem through dsygvd: itype 1 solves A*x =
        /// lambda*B*x, 2 solves A*B*x = lambda*x and 3 solves B*A*x = lambda*x. B must be positive
        /// definite and is replaced by its Cholesky factor; an info greater than n means that
        /// factorization failed.
        /// </summary>
        public override void SymmetricGeneralizedEigenvalueDecompose(
            int itype,
            char jobz,
            MatrixTriangle uplo,
            int n,
            Array2D<double> a,
            Array2D<double> b,
            Array1D<double> w,
            out int info)
        {
            char uploChar = uplo == MatrixTriangle.Upper ? 'U' : 'L';
            int aLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;
            char jobzChar = jobz;
            Lapack64F.dsygvd(
                itype,
                jobzChar,
                uploChar,
                n,
                a.Values,
                a.Offset,
                aLeadingDimension,
                b.Values,
                b.Offset,
                bLeadingDimension,
                w.Values,
                w.Offset,
                out info);
        }
    }
}
