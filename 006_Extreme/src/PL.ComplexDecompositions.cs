/*
 * Complex double-precision decompositions, solves, inverses, condition estimates and eigenvalue
 * and singular value problems, each forwarded to the matching Lapack64F complex routine (zgetrf,
 * zpotrf, zgeqrf, zgeev, zgesdd and others). Every method turns enum options into LAPACK character
 * flags, wraps each Complex64 array with MklUtil.ConvertToNative inside a using block, and passes
 * a pointer plus that array's Offset and LeadingDimension. Int and double arrays go over directly
 * as their Values array plus Offset. Results arrive through those pointers and arrays and through
 * out parameters, with info carrying the native status. Factorizations leave a, ipiv or tau in the
 * form the matching solve, invert, condition and unitary-multiply methods expect, so callers
 * factor first and then pass those arrays on unchanged.
 */
namespace Extreme
{
    using Extreme.Collections;
    using Extreme.Mathematics.LinearAlgebra.Implementation;
    using Extreme.Mathematics;
    using System;
    using Complex64 = Extreme.Mathematics.Complex<double>;

    internal partial class PL : DecompositionOperations<double>
    {
        #region *** Complex ***

        /// <summary>
        /// Factors the m-by-n matrix as P*L*U with partial pivoting through zgetrf. L, whose unit
        /// diagonal is not stored, and U overwrite a. ipiv receives min(m,n) one-based row
        /// interchanges, written straight into ipiv.Values from ipiv.Offset; for example, m=4 and
        /// n=3 fill three entries. A positive info i means U(i,i) is exactly zero. The factors are
        /// still complete, but they describe a singular matrix, so LUSolve and LUInvert must not be
        /// given them.
        /// </summary>
        public override void LUDecompose(
            int m,
            int n,
            Array2D<Complex64> a,
            Array1D<int> ipiv,
            out int info)
        {
            // LAPACK reads the leading dimension as the stride between consecutive columns, so
            // with Offset 0 and LeadingDimension 5, element (2,1) lies at 2 + 1*5 = 7. It has to
            // be at least max(1,m).
            int aLeadingDimension = a.LeadingDimension;
            // The using block disposes the native wrapper when the call returns or throws, so no
            // wrapper outlives the method.
            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {
                Lapack64F.zgetrf(
                        m,
                        n,
                        ScopedNativeArray.GetPointer(nativeA),
                        a.Offset,
                        aLeadingDimension,
                        ipiv.Values,
                        ipiv.Offset,
                        out info);
            }
        }

        /// <summary>
        /// Solves op(A)*X = B for nrhs right-hand sides, where a and ipiv must be exactly as
        /// LUDecompose left them for an n-by-n matrix. zgetrs overwrites b with X. Here info only
        /// reports illegal arguments, because singularity was already reported when factoring.
        /// </summary>
        public override void LUSolve(
            TransposeOperation trans,
            int n,
            int nrhs,
            Array2D<Complex64> a,
            Array1D<int> ipiv,
            Array2D<Complex64> b,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;
            // The enum's integer value indexes TransposeOperationMapping, so the order of that
            // table has to match the order of TransposeOperation.
            char transChar = TransposeOperationMapping[(int)trans];
            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeB = MklUtil.ConvertToNative(b))
            {
                Lapack64F.zgetrs(
                    transChar,
                    n,
                    nrhs,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ipiv.Values,
                    ipiv.Offset,
                    ScopedNativeArray.GetPointer(nativeB),
                    b.Offset,
                    bLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// Replaces the LU factors in a with inv(A) using zgetri and the pivots that LUDecompose
        /// stored in ipiv. A positive info i means U(i,i) is zero, and no inverse is formed.
        /// </summary>
        public override void LUInvert(
            int n,
            Array2D<Complex64> a,
            Array1D<int> ipiv,
            out int info)
        {
            int lda = a.LeadingDimension;
            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {
                Lapack64F.zgetri(
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    lda,
                    ipiv.Values,
                    ipiv.Offset,
                    out info);
            }
        }

        /// <summary>
        /// Estimates the reciprocal condition number from the LU factors without forming the
        /// inverse. aNorm must be the norm selected by norm, taken of the original matrix before
        /// LUDecompose overwrote it. zgecon takes no pivot array, so ipiv is not needed. An rcond
        /// near 1e-10 means about ten decimal digits can be lost when solving with this matrix.
        /// </summary>
        public override void LUEstimateCondition(
            MatrixNorm norm,
            int n,
            Array2D<Complex64> a,
            double aNorm,
            out double rcond,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            // Like the transpose table, NormMapping is indexed by the enum's integer value, so
            // both must list the norms in the same order.
            char normChar = NormMapping[(int)norm];

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {
                Lapack64F.zgecon(
                    normChar,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    aNorm,
                    out rcond,
                    out info);
            }
        }

        /// <summary>
        /// Computes A = Q*R with zgeqrf. R fills the upper triangle of a, or the upper trapezoid
        /// when m &lt; n. Q is kept implicitly as min(m,n) Householder reflectors, whose vectors
        /// sit below the diagonal and whose scalars go to tau. For example, m=5 and n=3 leave a
        /// 3-by-3 R and three tau entries. QRUnitaryMultiply applies this Q later.
        /// </summary>
        public override void QRDecompose(
            int m,
            int n,
            Array2D<Complex64> a,
            Array1D<Complex64> tau,
            out int info)
        {
            // info is set first so that the early return below still reports success as 0.
            info = 0;
            // An empty matrix has nothing to factor. Returning here also keeps GetIndex(m - 1, n -
            // 1) from being asked for index -1.
            if (m == 0 || n == 0)
            {
                return;
            }

            // Checks that the storage reaches element (m-1, n-1) before any native call, and
            // raises InvalidOperationException if it does not. For example, a 3-by-2 request whose
            // bottom-right element maps to index 8 needs Values.Length of at least 9.
            if (a.Values.Length <= a.GetIndex(m - 1, n - 1))
            {
                throw new InvalidOperationException();
            }

            int aLeadingDimension = a.LeadingDimension;
            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeTau = MklUtil.ConvertToNative(tau))
            {
                Lapack64F.zgeqrf(
                    m,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeTau),
                    tau.Offset,
                    out info);
            }
        }

        /// <summary>
        /// Computes A = R*Q through zgerqf, with the same empty-matrix return and storage guard as
        /// QRDecompose. R sits in the trailing part of a; when m &lt;= n it is the upper triangle
        /// of the last m columns, so m=2 and n=4 place it in columns 2 and 3. The reflectors fill
        /// the rest of a, tau gets min(m,n) scalars, and RQUnitaryMultiply applies Q.
        /// </summary>
        public override void RQDecompose(
            int m,
            int n,
            Array2D<Complex64> a,
            Array1D<Complex64> tau,
            out int info)
        {
            info = 0;
            if (m == 0 || n == 0)
            {
                return;
            }

            // This is the same bounds guard as in QRDecompose; it runs only after the empty case
            // has returned.
            if (a.Values.Length <= a.GetIndex(m - 1, n - 1))
            {
                throw new InvalidOperationException();
            }

            int aLeadingDimension = a.LeadingDimension;
            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeTau = MklUtil.ConvertToNative(tau))
            {
                Lapack64F.zgerqf(
                    m,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeTau),
                    tau.Offset,
                    out info);
            }
        }

        /// <summary>
        /// Computes A = Q*L through zgeqlf, guarded like QRDecompose. When m &gt;= n, L is the
        /// lower triangle of the last n rows of a; for example, m=4 and n=2 place it in rows 2 and
        /// 3. The reflectors fill the elements above it, tau receives min(m,n) scalars, and
        /// QLUnitaryMultiply applies Q.
        /// </summary>
        public override void QLDecompose(
            int m,
            int n,
            Array2D<Complex64> a,
            Array1D<Complex64> tau,
            out int info)
        {
            info = 0;
            if (m == 0 || n == 0)
            {
                return;
            }

            if (a.Values.Length <= a.GetIndex(m - 1, n - 1))
            {
                throw new InvalidOperationException();
            }

            int aLeadingDimension = a.LeadingDimension;
            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeTau = MklUtil.ConvertToNative(tau))
            {
                Lapack64F.zgeqlf(
                    m,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeTau),
                    tau.Offset,
                    out info);
            }
        }

        /// <summary>
        /// Computes A = L*Q through zgelqf, guarded like QRDecompose. L takes the lower triangle of
        /// a, or a lower trapezoid when m &gt; n. The reflectors are stored to the right of the
        /// diagonal, row by row, with min(m,n) scalars in tau for LQUnitaryMultiply.
        /// </summary>
        public override void LQDecompose(
            int m,
            int n,
            Array2D<Complex64> a,
            Array1D<Complex64> tau,
            out int info)
        {
            info = 0;
            if (m == 0 || n == 0)
            {
                return;
            }

            if (a.Values.Length <= a.GetIndex(m - 1, n - 1))
            {
                throw new InvalidOperationException();
            }

            int aLeadingDimension = a.LeadingDimension;
            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeTau = MklUtil.ConvertToNative(tau))
            {
                Lapack64F.zgelqf(
                    m,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeTau),
                    tau.Offset,
                    out info);
            }
        }

        /// <summary>
        /// Solves op(A)*X = B for triangular A with ztrtrs and overwrites b with X. Only the
        /// triangle named by storageTriangle is read, and any value other than MatrixTriangle.Upper
        /// selects the lower one. A positive info i means A(i,i) is zero, and then no solution is
        /// computed.
        /// </summary>
        public override void TriangularSolve(
            MatrixTriangle storageTriangle,
            TransposeOperation trans,
            MatrixDiagonal diag,
            int n,
            int nrhs,
            Array2D<Complex64> a,
            Array2D<Complex64> b,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;

            char transChar = TransposeOperationMapping[(int)trans];
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            // Any diag value other than NonUnitTriangular becomes 'U'. The diagonal is then taken
            // as all ones and its stored entries are not read.
            char diagChar = diag == MatrixDiagonal.NonUnitTriangular ? 'N' : 'U';

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeB = MklUtil.ConvertToNative(b))
            {
                Lapack64F.ztrtrs(
                    uplo,
                    transChar,
                    diagChar,
                    n,
                    nrhs,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeB),
                    b.Offset,
                    bLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// Inverts the triangular matrix in place with ztrtri, using the same triangle and diagonal
        /// rules as TriangularSolve. The other triangle of a is not touched. A positive info i
        /// means A(i,i) is zero, and the inverse is not computed.
        /// </summary>
        public override void TriangularInvert(
            MatrixTriangle storageTriangle,
            MatrixDiagonal diag,
            int n,
            Array2D<Complex64> a,
            out int info)
        {
            int lda = a.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char diagChar = diag == MatrixDiagonal.NonUnitTriangular ? 'N' : 'U';

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {
                Lapack64F.ztrtri(
                    uplo,
                    diagChar,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    lda,
                    out info);
            }
        }

        /// <summary>
        /// Unlike LUEstimateCondition, this takes no aNorm, because ztrcon computes the norm of the
        /// triangular matrix directly from a.
        /// </summary>
        public override void TriangularEstimateCondition(
            MatrixNorm norm,
            MatrixTriangle storageTriangle,
            MatrixDiagonal diag,
            int n,
            Array2D<Complex64> a,
            out double rcond,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char diagChar = diag == MatrixDiagonal.NonUnitTriangular ? 'N' : 'U';
            char normChar = NormMapping[(int)norm];

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {
                Lapack64F.ztrcon(
                    normChar,
                    uplo,
                    diagChar,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    out rcond,
                    out info);
            }
        }

        /// <summary>
        /// Factors Hermitian positive definite A with zpotrf, as U^H*U for Upper or L*L^H
        /// otherwise, and overwrites only the chosen triangle. A positive info i means the leading
        /// i-by-i minor is not positive definite and factoring stopped. Such a result must not go
        /// on to CholeskySolve, CholeskyInvert or CholeskyEstimateCondition.
        /// </summary>
        public override void CholeskyDecompose(
            MatrixTriangle storageTriangle,
            int n,
            Array2D<Complex64> a,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {
                Lapack64F.zpotrf(
                        uplo,
                        n,
                        ScopedNativeArray.GetPointer(nativeA),
                        a.Offset,
                        aLeadingDimension,
                        out info);
            }
        }

        /// <summary>
        /// Turns the factor left by CholeskyDecompose into the same triangle of inv(A) using
        /// zpotri. storageTriangle must match the one used when factoring. A positive info i means
        /// the factor has a zero at (i,i), and no inverse is produced.
        /// </summary>
        public override void CholeskyInvert(
            MatrixTriangle storageTriangle,
            int n,
            Array2D<Complex64> a,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {
                Lapack64F.zpotri(
                    uplo,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// Solves A*X = B with zpotrs, using the factor from CholeskyDecompose, and overwrites b
        /// with X. storageTriangle must be the one used when factoring, otherwise the routine reads
        /// the unfactored half.
        /// </summary>
        public override void CholeskySolve(
            MatrixTriangle storageTriangle,
            int n,
            int nrhs,
            Array2D<Complex64> a,
            Array2D<Complex64> b,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeB = MklUtil.ConvertToNative(b))
            {
                Lapack64F.zpotrs(
                    uplo,
                    n,
                    nrhs,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeB),
                    b.Offset,
                    bLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// aNorm is the 1-norm of the original Hermitian matrix, taken before factoring, and a
        /// holds the factor from CholeskyDecompose. No norm selector is taken because the 1-norm
        /// and the infinity-norm of a Hermitian matrix are equal.
        /// </summary>
        public override void CholeskyEstimateCondition(
            MatrixTriangle storageTriangle,
            int n,
            Array2D<Complex64> a,
            double aNorm,
            out double rcond,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {

                Lapack64F.zpocon(
                    uplo,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    aNorm,
                    out rcond,
                    out info);
            }
        }

        /// <summary>
        /// Factors Hermitian indefinite A with zhetrf as U*D*U^H or L*D*L^H, where D has 1-by-1 and
        /// 2-by-2 diagonal blocks. A positive ipiv entry k marks a 1-by-1 block that swapped row
        /// and column k. A pair of equal negative entries marks a 2-by-2 block. A positive info i
        /// means D(i,i) is exactly zero, so the factors are complete but singular.
        /// </summary>
        public override void HermitianDecompose(
            MatrixTriangle triangleMode,
            int n,
            Array2D<Complex64> a,
            Array1D<int> ipiv,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            char uploChar = triangleMode == MatrixTriangle.Upper ? 'U' : 'L';

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {
                Lapack64F.zhetrf(
                    uploChar,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ipiv.Values,
                    ipiv.Offset,
                    out info);
            }
        }

        /// <summary>
        /// Uses a and ipiv exactly as HermitianDecompose left them, with the same triangleMode.
        /// zhetri overwrites that triangle of a with the matching triangle of inv(A). A positive
        /// info means D is singular, and no inverse is produced.
        /// </summary>
        public override void HermitianInvert(
            MatrixTriangle triangleMode,
            int n,
            Array2D<Complex64> a,
            Array1D<int> ipiv,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            char uploChar = triangleMode == MatrixTriangle.Upper ? 'U' : 'L';

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {
                Lapack64F.zhetri(
                    uploChar,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ipiv.Values,
                    ipiv.Offset,
                    out info);
            }
        }

        /// <summary>
        /// Solves A*X = B with zhetrs, using the block factor and pivots from HermitianDecompose,
        /// and overwrites b with X. triangleMode must match the factorization call.
        /// </summary>
        public override void HermitianSolve(
            MatrixTriangle triangleMode,
            int n,
            int nrhs,
            Array2D<Complex64> a,
            Array1D<int> ipiv,
            Array2D<Complex64> b,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;
            char uploChar = triangleMode == MatrixTriangle.Upper ? 'U' : 'L';

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeB = MklUtil.ConvertToNative(b))
            {
                Lapack64F.zhetrs(
                    uploChar,
                    n,
                    nrhs,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ipiv.Values,
                    ipiv.Offset,
                    ScopedNativeArray.GetPointer(nativeB),
                    b.Offset,
                    bLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// Unlike the Cholesky version, zhecon needs the pivots as well as the block factor from
        /// HermitianDecompose. aNorm is the 1-norm of the original matrix.
        /// </summary>
        public override void HermitianEstimateCondition(
            MatrixTriangle triangleMode,
            int n,
            Array2D<Complex64> a,
            Array1D<int> ipiv,
            double aNorm,
            out double rcond,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;

            char uplo = triangleMode == MatrixTriangle.Upper ? 'U' : 'L';

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {
                Lapack64F.zhecon(
                    uplo,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ipiv.Values,
                    ipiv.Offset,
                    aNorm,
                    out rcond,
                    out info);
            }
        }

        /// <summary>
        /// LU with partial pivoting for an m-by-n band matrix with kl subdiagonals and ku
        /// superdiagonals, through zgbtrf. a must hold the band in LAPACK band storage, with kl
        /// extra rows on top for fill-in from row swaps, so its leading dimension is at least
        /// 2*kl+ku+1. For example, kl=1 and ku=2 need 5 rows per column. ipiv and info follow the
        /// same rules as LUDecompose.
        /// </summary>
        public override void BandLUDecompose(
            int m,
            int n,
            int kl,
            int ku,
            Array2D<Complex64> a,
            Array1D<int> ipiv,
            out int info)
        {
            int abLeadingDimension = a.LeadingDimension;
            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {
                Lapack64F.zgbtrf(
                    m,
                    n,
                    kl,
                    ku,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    abLeadingDimension,
                    ipiv.Values,
                    ipiv.Offset,
                    out info);
            }
        }

        /// <summary>
        /// a and ipiv must come from BandLUDecompose with the same kl and ku. zgbtrs overwrites b
        /// with X for the op(A) chosen by trans.
        /// </summary>
        public override void BandLUSolve(
            TransposeOperation trans,
            int n,
            int kl,
            int ku,
            int nrhs,
            Array2D<Complex64> a,
            Array1D<int> ipiv,
            Array2D<Complex64> b,
            out int info)
        {
            int abLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;
            char transChar = TransposeOperationMapping[(int)trans];

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeB = MklUtil.ConvertToNative(b))
            {
                Lapack64F.zgbtrs(
                    transChar,
                    n,
                    kl,
                    ku,
                    nrhs,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    abLeadingDimension,
                    ipiv.Values,
                    ipiv.Offset,
                    ScopedNativeArray.GetPointer(nativeB),
                    b.Offset,
                    bLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// Band counterpart of LUEstimateCondition. aNorm belongs to the original band matrix, and
        /// zgbcon needs the pivots as well as the factored band.
        /// </summary>
        public override void BandLUEstimateCondition(
            MatrixNorm norm,
            int n,
            int kl,
            int ku,
            Array2D<Complex64> a,
            Array1D<int> ipiv,
            double aNorm,
            out double rcond,
            out int info)
        {
            int abLeadingDimension = a.LeadingDimension;
            char normChar = NormMapping[(int)norm];

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {
                Lapack64F.zgbcon(
                    normChar,
                    n,
                    kl,
                    ku,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    abLeadingDimension,
                    ipiv.Values,
                    ipiv.Offset,
                    aNorm,
                    out rcond,
                    out info);
            }
        }

        /// <summary>
        /// Solves op(A)*X = B for a triangular band matrix with kd off-diagonals through ztbtrs,
        /// and overwrites b with X. a is in band storage with leading dimension at least kd+1. A
        /// positive info i means diagonal element i is zero, and no solution is computed.
        /// </summary>
        public void BandTriangularSolve(
            MatrixTriangle storageTriangle,
            TransposeOperation trans,
            MatrixDiagonal diag,
            int n,
            int kd,
            int nrhs,
            Array2D<Complex64> a,
            Array2D<Complex64> b,
            out int info)
        {
            int abLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;

            char transChar = TransposeOperationMapping[(int)trans];
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';
            char diagChar = diag == MatrixDiagonal.NonUnitTriangular ? 'N' : 'U';

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeB = MklUtil.ConvertToNative(b))
            {
                Lapack64F.ztbtrs(
                    uplo,
                    transChar,
                    diagChar,
                    n,
                    kd,
                    nrhs,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    abLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeB),
                    b.Offset,
                    bLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// Cholesky factorization of a Hermitian positive definite band matrix with k off-diagonals
        /// through zpbtrf. The band storage needs a leading dimension of at least k+1, so k=2 needs
        /// 3 rows. The factor overwrites the band, and a positive info has the same meaning as in
        /// CholeskyDecompose.
        /// </summary>
        public override void BandCholeskyDecompose(
            MatrixTriangle storageTriangle,
            int n,
            int k,
            Array2D<Complex64> a,
            out int info)
        {
            int abLeadingDimension = a.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {
                Lapack64F.zpbtrf(
                    uplo,
                    n,
                    k,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    abLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// Solves A*X = B from the band factor left by BandCholeskyDecompose, with the same k and
        /// storageTriangle, and overwrites b with X.
        /// </summary>
        public override void BandCholeskySolve(
            MatrixTriangle storageTriangle,
            int n,
            int k,
            int nrhs,
            Array2D<Complex64> a,
            Array2D<Complex64> b,
            out int info)
        {
            int abLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;
            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeB = MklUtil.ConvertToNative(b))
            {
                Lapack64F.zpbtrs(
                    uplo,
                    n,
                    k,
                    nrhs,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    abLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeB),
                    b.Offset,
                    bLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// Needs the band factor from BandCholeskyDecompose and the 1-norm of the original band
        /// matrix in aNorm.
        /// </summary>
        public override void BandCholeskyEstimateCondition(
            MatrixTriangle storageTriangle,
            int n,
            int k,
            Array2D<Complex64> a,
            double aNorm,
            out double rcond,
            out int info)
        {
            int abLeadingDimension = a.LeadingDimension;

            char uplo = storageTriangle == MatrixTriangle.Upper ? 'U' : 'L';

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {
                Lapack64F.zpbcon(
                    uplo,
                    n,
                    k,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    abLeadingDimension,
                    aNorm,
                    out rcond,
                    out info);
            }
        }

        /// <summary>
        /// Applies Q from QRDecompose, or its conjugate transpose as trans selects, to the m-by-n
        /// matrix c, and overwrites c with the product. zunmqr never forms Q; it uses the first k
        /// reflectors in a and tau. k may not exceed m when side is Left, nor n otherwise. For
        /// example, after a 5-by-3 QRDecompose, a 5-by-2 c is multiplied from the left with k=3.
        /// </summary>
        public override void QRUnitaryMultiply(
            MatrixOperationSide side,
            TransposeOperation trans,
            int m,
            int n,
            int k,
            Array2D<Complex64> a,
            Array1D<Complex64> tau,
            Array2D<Complex64> c,
            out int info)
        {
            // Any side other than MatrixOperationSide.Left becomes 'R'.
            char sideChar = side == MatrixOperationSide.Left ? 'L' : 'R' ;
            char transChar = TransposeOperationMapping[(int)trans];
            int aLeadingDimension = a.LeadingDimension;
            int cLeadingDimension = c.LeadingDimension;

            // The three nested using blocks dispose their wrappers in reverse order once zunmqr
            // returns.
            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeC = MklUtil.ConvertToNative(c))
            using (ScopedNativeArray nativeTau = MklUtil.ConvertToNative(tau))
            {
                Lapack64F.zunmqr(
                    sideChar,
                    transChar,
                    m,
                    n,
                    k,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeTau),
                    tau.Offset,
                    ScopedNativeArray.GetPointer(nativeC),
                    c.Offset,
                    cLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// Same contract as QRUnitaryMultiply, but it reads the reflectors RQDecompose stored in
        /// the rows of a and in tau. zunmrq multiplies c from the chosen side.
        /// </summary>
        public override void RQUnitaryMultiply(
            MatrixOperationSide side,
            TransposeOperation trans,
            int m,
            int n,
            int k,
            Array2D<Complex64> a,
            Array1D<Complex64> tau,
            Array2D<Complex64> c,
            out int info)
        {
            char sideChar = side == MatrixOperationSide.Left ? 'L' : 'R';
            char transChar = TransposeOperationMapping[(int)trans];
            int aLeadingDimension = a.LeadingDimension;
            int cLeadingDimension = c.LeadingDimension;

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeC = MklUtil.ConvertToNative(c))
            using (ScopedNativeArray nativeTau = MklUtil.ConvertToNative(tau))
            {
                Lapack64F.zunmrq(
                    sideChar,
                    transChar,
                    m,
                    n,
                    k,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeTau),
                    tau.Offset,
                    ScopedNativeArray.GetPointer(nativeC),
                    c.Offset,
                    cLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// Same contract as QRUnitaryMultiply, applied through zunmql to the reflectors QLDecompose
        /// stored in a and tau.
        /// </summary>
        public override void QLUnitaryMultiply(
            MatrixOperationSide side,
            TransposeOperation trans,
            int m,
            int n,
            int k,
            Array2D<Complex64> a,
            Array1D<Complex64> tau,
            Array2D<Complex64> c,
            out int info)
        {
            char sideChar = side == MatrixOperationSide.Left ? 'L' : 'R';
            char transChar = TransposeOperationMapping[(int)trans];
            int aLeadingDimension = a.LeadingDimension;
            int cLeadingDimension = c.LeadingDimension;

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeC = MklUtil.ConvertToNative(c))
            using (ScopedNativeArray nativeTau = MklUtil.ConvertToNative(tau))
            {
                Lapack64F.zunmql(
                    sideChar,
                    transChar,
                    m,
                    n,
                    k,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeTau),
                    tau.Offset,
                    ScopedNativeArray.GetPointer(nativeC),
                    c.Offset,
                    cLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// Same contract as QRUnitaryMultiply, applied through zunmlq to the row-stored reflectors
        /// LQDecompose left in a and tau.
        /// </summary>
        public override void LQUnitaryMultiply(
            MatrixOperationSide side,
            TransposeOperation trans,
            int m,
            int n,
            int k,
            Array2D<Complex64> a,
            Array1D<Complex64> tau,
            Array2D<Complex64> c,
            out int info)
        {
            char sideChar = side == MatrixOperationSide.Left ? 'L' : 'R';
            char transChar = TransposeOperationMapping[(int)trans];
            int aLeadingDimension = a.LeadingDimension;
            int cLeadingDimension = c.LeadingDimension;

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeC = MklUtil.ConvertToNative(c))
            using (ScopedNativeArray nativeTau = MklUtil.ConvertToNative(tau))
            {
                Lapack64F.zunmlq(
                    sideChar,
                    transChar,
                    m,
                    n,
                    k,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeTau),
                    tau.Offset,
                    ScopedNativeArray.GetPointer(nativeC),
                    c.Offset,
                    cLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// Eigen-decomposition of a general n-by-n matrix with zgeev. w receives n eigenvalues, and
        /// vl and vr receive left and right eigenvectors as columns when jobvl or jobvr is 'V'; 'N'
        /// skips them. jobvl and jobvr pass through unchecked, and a is overwritten. A positive
        /// info means convergence failed, and only eigenvalues info+1 through n (one-based) are
        /// valid. For example, n=5 and info=2 leave w[2] through w[4] converged.
        /// </summary>
        public override void EigenvalueDecompose(
            char jobvl,
            char jobvr,
            int n,
            Array2D<Complex64> a,
            Array1D<Complex64> w,
            Array2D<Complex64> vl,
            Array2D<Complex64> vr,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int vlLeadingDimension = vl.LeadingDimension;
            int vrLeadingDimension = vr.LeadingDimension;
            char jobvlChar = jobvl;
            char jobvrChar = jobvr;
            // vl and vr are wrapped even when their job flag is 'N'. The routine ignores their
            // contents but still receives a pointer and a leading dimension, which LAPACK requires
            // to be at least 1.
            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeW = MklUtil.ConvertToNative(w))
            using (ScopedNativeArray nativeVl = MklUtil.ConvertToNative(vl))
            using (ScopedNativeArray nativeVr = MklUtil.ConvertToNative(vr))
            {
                Lapack64F.zgeev(
                    jobvlChar,
                    jobvrChar,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeW),
                    w.Offset,
                    ScopedNativeArray.GetPointer(nativeVl),
                    vl.Offset,
                    vlLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeVr),
                    vr.Offset,
                    vrLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// Solves A*x = λ*B*x with zggev, overwriting a and b. Eigenvalue j comes back as the pair
        /// alpha[j], beta[j], kept apart because beta can be zero, which marks an infinite
        /// eigenvalue; alpha=2 with beta=0.5 means 4. Eigenvectors follow the same jobvl and jobvr
        /// rules as EigenvalueDecompose. A positive info signals a failure in the QZ iteration or
        /// in computing the eigenvectors.
        /// </summary>
        public override void GeneralizedEigenvalueDecompose(
            char jobvl,
            char jobvr,
            int n,
            Array2D<Complex64> a,
            Array2D<Complex64> b,
            Array1D<Complex64> alpha,
            Array1D<Complex64> beta,
            Array2D<Complex64> vl,
            Array2D<Complex64> vr,
            out int info)
        {
            int aLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;
            int vlLeadingDimension = vl.LeadingDimension;
            int vrLeadingDimension = vr.LeadingDimension;
            char jobvlChar = jobvl;
            char jobvrChar = jobvr;

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeB = MklUtil.ConvertToNative(b))
            using (ScopedNativeArray nativeAlpha = MklUtil.ConvertToNative(alpha))
            using (ScopedNativeArray nativeBeta = MklUtil.ConvertToNative(beta))
            using (ScopedNativeArray nativeVl = MklUtil.ConvertToNative(vl))
            using (ScopedNativeArray nativeVr = MklUtil.ConvertToNative(vr))
            {
                Lapack64F.zggev(
                    jobvlChar,
                    jobvrChar,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeB),
                    b.Offset,
                    bLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeAlpha),
                    alpha.Offset,
                    ScopedNativeArray.GetPointer(nativeBeta),
                    beta.Offset,
                    ScopedNativeArray.GetPointer(nativeVl),
                    vl.Offset,
                    vlLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeVr),
                    vr.Offset,
                    vrLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// Divide-and-conquer eigensolver zheevd for a Hermitian matrix; only the triangle selected
        /// by uplo is read. w receives n real eigenvalues in ascending order, written directly into
        /// w.Values. With jobz 'V', a is overwritten with orthonormal eigenvectors in its columns;
        /// with 'N', only values are computed. A positive info means the algorithm failed to
        /// converge.
        /// </summary>
        public override void HermitianEigenvalueDecompose(
            char jobz,
            MatrixTriangle uplo,
            int n,
            Array2D<Complex64> a,
            Array1D<double> w,
            out int info)
        {
            char uploChar = uplo == MatrixTriangle.Upper ? 'U' : 'L';
            int aLeadingDimension = a.LeadingDimension;
            char jobzChar = jobz;
            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            {
                Lapack64F.zheevd(
                    jobzChar,
                    uploChar,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    w.Values,
                    w.Offset,
                    out info);
            }
        }

        /// <summary>
        /// zhegvd solves A*x = λ*B*x for itype 1, A*B*x = λ*x for itype 2 and B*A*x = λ*x for itype
        /// 3, where B must be Hermitian positive definite; b is overwritten with its Cholesky
        /// factor. An info from 1 to n is a convergence failure. An info above n means B's leading
        /// minor of order info-n is not positive definite. For example, n=3 and info=5 point to
        /// order 2.
        /// </summary>
        public override void HermitianGeneralizedEigenvalueDecompose(
            int itype,
            char jobz,
            MatrixTriangle uplo,
            int n,
            Array2D<Complex64> a,
            Array2D<Complex64> b,
            Array1D<double> w,
            out int info)
        {
            char uploChar = uplo == MatrixTriangle.Upper ? 'U' : 'L';
            int aLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;
            char jobzChar = jobz;
            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeB = MklUtil.ConvertToNative(b))
            {
                Lapack64F.zhegvd(
                    itype,
                    jobzChar,
                    uploChar,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeB),
                    b.Offset,
                    bLeadingDimension,
                    w.Values,
                    w.Offset,
                    out info);
            }
        }

        /// <summary>
        /// Divide-and-conquer SVD A = U*S*V^H with zgesdd; s receives min(m,n) singular values in
        /// descending order. jobz 'A' computes full U and V^H, 'S' their first min(m,n) columns or
        /// rows, 'O' writes part of them over a, and 'N' computes values only. vt receives V^H, not
        /// V. A positive info means the iteration did not converge.
        /// </summary>
        public override void SingularValueDecompose(
            char jobz,
            int m,
            int n,
            Array2D<Complex64> a,
            Array1D<double> s,
            Array2D<Complex64> u,
            Array2D<Complex64> vt,
            out int info)
        {
            info = 0;
            // An empty matrix returns before any conversion, leaving s, u and vt as they were with
            // info 0.
            if (n == 0 || m == 0)
            {
                return;
            }

            int aLeadingDimension = a.LeadingDimension;
            int uLeadingDimension = u.LeadingDimension;
            int vtLeadingDimension = vt.LeadingDimension;
            char jobzChar = jobz;

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeU = MklUtil.ConvertToNative(u))
            using (ScopedNativeArray nativeVt = MklUtil.ConvertToNative(vt))
            {
                Lapack64F.zgesdd(
                    jobzChar,
                    m,
                    n,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    s.Values,
                    s.Offset,
                    ScopedNativeArray.GetPointer(nativeU),
                    u.Offset,
                    uLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeVt),
                    vt.Offset,
                    vtLeadingDimension,
                    out info);
            }
        }

        /// <summary>
        /// Generalized SVD of the m-by-n A and p-by-n B with zggsvd. k and l come back with k+l
        /// equal to the effective numerical rank of A stacked on B. alpha and beta, n entries each,
        /// hold the pairs whose ratios alpha[i]/beta[i] are the generalized singular values. u, v
        /// and q are computed when jobu, jobv and jobq are 'U', 'V' and 'Q'. A positive info means
        /// the Jacobi iteration failed to converge.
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
            Array2D<Complex64> a,
            Array2D<Complex64> b,
            Array1D<double> alpha,
            Array1D<double> beta,
            Array2D<Complex64> u,
            Array2D<Complex64> v,
            Array2D<Complex64> q,
            Array1D<int> ipiv,
            out int info)
        {
            // k and l are out parameters, so they must be assigned before the early return; the
            // empty case reports zero for both.
            info = 0;
            k = 0;
            l = 0;

            // Returns only when there are no columns or when neither A nor B has rows. With m=0,
            // p=2 and n=3, zggsvd still runs on an empty A, while m=0 and p=0 return with k=l=0.
            if (n == 0 || m + p == 0)
            {
                return;
            }

            int aLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;
            int uLeadingDimension = u.LeadingDimension;
            int vLeadingDimension = v.LeadingDimension;
            int qLeadingDimension = q.LeadingDimension;
            char jobuChar = jobu;
            char jobvChar = jobv;
            char jobqChar = jobq;

            using (ScopedNativeArray nativeA = MklUtil.ConvertToNative(a))
            using (ScopedNativeArray nativeB = MklUtil.ConvertToNative(b))
            using (ScopedNativeArray nativeU = MklUtil.ConvertToNative(u))
            using (ScopedNativeArray nativeV = MklUtil.ConvertToNative(v))
            using (ScopedNativeArray nativeQ = MklUtil.ConvertToNative(q))
            {
                // ipiv goes over as its Values array and Offset, like alpha and beta. The integer
                // output that zggsvd uses to record how the generalized singular values were
                // sorted is written straight into it.
                Lapack64F.zggsvd(
                    jobuChar,
                    jobvChar,
                    jobqChar,
                    m,
                    n,
                    p,
                    out k,
                    out l,
                    ScopedNativeArray.GetPointer(nativeA),
                    a.Offset,
                    aLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeB),
                    b.Offset,
                    bLeadingDimension,
                    alpha.Values,
                    alpha.Offset,
                    beta.Values,
                    beta.Offset,
                    ScopedNativeArray.GetPointer(nativeU),
                    u.Offset,
                    uLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeV),
                    v.Offset,
                    vLeadingDimension,
                    ScopedNativeArray.GetPointer(nativeQ),
                    q.Offset,
                    qLeadingDimension,
                    ipiv.Values,
                    ipiv.Offset,
                    out info);
            }
        }

        #endregion
    }
}
