/*
 * Performs float and Complex<float> matrix factorizations, solves, inverses, condition estimates,
 * singular value and eigenvalue decompositions by sizing workspace arrays and forwarding to the
 * static ManagedLapack routines. Many float overloads first compare a size product with a
 * threshold shared by all instances, and pass the call to an accelerator object when one has been
 * supplied through Initialize and the product is large enough. The complex overloads and the
 * remaining float overloads always run ManagedLapack. Workspace comes either from an ILAENV
 * block-size query, from fixed multiples of the dimensions, or from two calls where the first,
 * given length -1, reports the needed size in the first element. Results come back in the caller's
 * arrays, and status comes back through the out info value, which is passed through unchanged.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Providers;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// An instance holds only the optional accelerator reference and reads the static settings, so
    /// each call allocates fresh workspace and keeps no data between calls.
    /// </summary>
    public sealed class ManagedLapackOfSingle : DecompositionOperations<float>
    {
        /// <summary>
        /// Set only by Initialize. While it is null, every method runs ManagedLapack code and
        /// Platform reports Managed.
        /// </summary>
        private DecompositionOperations<float, Complex<float>> accelerator;

        /// <summary>
        /// The integer argument is ignored. Construction leaves accelerator null, so the object
        /// runs purely on managed code until Initialize gives it a provider.
        /// </summary>
        internal ManagedLapackOfSingle(int dummy)
        {
        }

        /// <summary>
        /// Built with disabled set to false, so MinimumSize is 100. One copy is shared by all
        /// instances, and every threshold test in the float overloads compares a size product with
        /// it.
        /// </summary>
        static ExtremeMathSettingsForSingle ems = new ExtremeMathSettingsForSingle(false);
        /// <summary>
        /// Complex LU has no threshold test and goes straight to ManagedLapack. The factors
        /// overwrite a, the pivot indices go into ipiv, and info carries the routine's status.
        /// </summary>
        public override void LUDecompose(int m, int n,
            Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array1D<int> ipiv, out int info)
        {
            ManagedLapack.LUDecompose(m, n, a, ipiv, out info);
        }

        /// <summary>
        /// Works from the factors and pivots that LUDecompose leaves in a and ipiv. On entry b
        /// holds nrhs right-hand sides, and the solution overwrites it. No workspace is needed.
        /// </summary>
        public override void LUSolve(
            TransposeOperation trans, int n, int nrhs, Extreme.Collections.Array2D<Complex<float>> a,
            Extreme.Collections.Array1D<int> ipiv, Extreme.Collections.Array2D<Complex<float>> b, out int info)
        {
            ManagedLapack.LUSolve(trans, n, nrhs, a, ipiv, b, out info);

        }

        public override void LUInvert(
            int n, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array1D<int> ipiv, out int info)
        {
            // Allocate the workspace for the LU inverse:
            int nb = ManagedLapack.ILAENV(1, "ZGETRI", " ", n, -1, -1, -1);
            // The workspace is n times the block size reported for ZGETRI. For example, n = 100
            // with a block size of 32 gives 3200 complex elements.
            int lwork = n * nb;
            var work = new Extreme.Collections.Array1D<Complex<float>>(lwork);

            ManagedLapack.LUInvert(n, a, ipiv, work, lwork, out info);
        }

        /// <summary>
        /// Takes anorm from the caller rather than computing it. It allocates 2n complex and 2n
        /// real workspace elements, so n = 10 gives 20 of each.
        /// </summary>
        public override void LUEstimateCondition(MatrixNorm norm, int n, Extreme.Collections.Array2D<Complex<float>> a, float anorm, out float rcond, out int info)
        {
            // Allocate the workspace:
            var work1 = new Extreme.Collections.Array1D<Complex<float>>(2 * n);
            var work2 = new Extreme.Collections.Array1D<float>(2 * n);

            ManagedLapack.LUEstimateCondition(norm, n, a, anorm, out rcond, work1, work2, out info);
        }

        #region Orthogonal decompositions

        /// <summary>
        /// The QR workspace scales with the column count only: n times the ZGEQRF block size. The
        /// scalar factors of the reflectors are written into tau, and the factored form overwrites
        /// a.
        /// </summary>
        public override void QRDecompose(int m, int n, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array1D<Complex<float>> tau, out int info)
        {
            // Allocate the workspace:
            int nb = ManagedLapack.ILAENV(1, "ZGEQRF", " ", m, n, -1, -1);
            int lwork = n * nb;
            var work = new Extreme.Collections.Array1D<Complex<float>>(lwork);

            // Pass to the low-level routine:
            ManagedLapack.QRDecompose(m, n, a, tau, work, lwork, out info);
        }

        /// <summary>
        /// Same sizing as QRDecompose, but the block size comes from the ZGERQF query for the same
        /// m and n.
        /// </summary>
        public override void RQDecompose(int m, int n, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array1D<Complex<float>> tau, out int info)
        {
            // Allocate the workspace:
            int nb = ManagedLapack.ILAENV(1, "ZGERQF", " ", m, n, -1, -1);
            int lwork = n * nb;
            var work = new Extreme.Collections.Array1D<Complex<float>>(lwork);

            // Pass to the low-level routine:
            ManagedLapack.RQDecompose(m, n, a, tau, work, lwork, out info);
        }

        /// <summary>
        /// Same sizing as QRDecompose, but the block size comes from the ZGEQLF query.
        /// </summary>
        public override void QLDecompose(int m, int n, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array1D<Complex<float>> tau, out int info)
        {
            // Allocate the workspace:
            int nb = ManagedLapack.ILAENV(1, "ZGEQLF", " ", m, n, -1, -1);
            int lwork = n * nb;
            var work = new Extreme.Collections.Array1D<Complex<float>>(lwork);

            // Pass to the low-level routine:
            ManagedLapack.QLDecompose(m, n, a, tau, work, lwork, out info);
        }

        /// <summary>
        /// Same sizing as QRDecompose, but the block size comes from the ZGELQF query. The
        /// workspace is still n times the block size, even though the LQ form works by rows.
        /// </summary>
        public override void LQDecompose(int m, int n, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array1D<Complex<float>> tau, out int info)
        {
            // Allocate the workspace:
            int nb = ManagedLapack.ILAENV(1, "ZGELQF", " ", m, n, -1, -1);
            int lwork = n * nb;
            var work = new Extreme.Collections.Array1D<Complex<float>>(lwork);

            // Pass to the low-level routine:
            ManagedLapack.LQDecompose(m, n, a, tau, work, lwork, out info);
        }

        /// <summary>
        /// l is the dimension the workspace scales with: n when side is Left, m otherwise. The
        /// block size is capped at 64, and the encoded side and transpose codes, concatenated, form
        /// the option string for the query.
        /// </summary>
        public override void QRUnitaryMultiply(MatrixOperationSide side,
            TransposeOperation trans, int m, int n, int k, Extreme.Collections.Array2D<Complex<float>> a,
            Extreme.Collections.Array1D<Complex<float>> tau, Extreme.Collections.Array2D<Complex<float>> c, out int info)
        {
            int l = (side == MatrixOperationSide.Left) ? n : m;
            int nb = Math.Min(64,
                ManagedLapack.ILAENV(1, "ZUNMQR", ManagedLapack.Encode(side).ToString() + ManagedLapack.Encode(trans).ToString(),
                m, n, k, -1));
            // Math.Max keeps at least one row of workspace. With side Left and n = 0, lwork still
            // equals nb rather than 0.
            int lwork = Math.Max(1, l) * nb;
            var work = new Extreme.Collections.Array1D<Complex<float>>(lwork);

            // c is overwritten by the product of the unitary factor held in a and tau with c, on
            // the chosen side.
            ManagedLapack.QRUnitaryMultiply(side, trans, m, n, k, a, tau, c, work, lwork, out info);
        }

        /// <summary>
        /// Sizes the workspace exactly as QRUnitaryMultiply does, using the same ZUNMQR block-size
        /// query, before calling the RQ routine.
        /// </summary>
        public override void RQUnitaryMultiply(MatrixOperationSide side,
            TransposeOperation trans, int m, int n, int k, Extreme.Collections.Array2D<Complex<float>> a,
            Extreme.Collections.Array1D<Complex<float>> tau, Extreme.Collections.Array2D<Complex<float>> c, out int info)
        {
            int l = (side == MatrixOperationSide.Left) ? n : m;
            int nb = Math.Min(64,
                ManagedLapack.ILAENV(1, "ZUNMQR", ManagedLapack.Encode(side).ToString() + ManagedLapack.Encode(trans).ToString(),
                m, n, k, -1));
            int lwork = Math.Max(1, l) * nb;
            var work = new Extreme.Collections.Array1D<Complex<float>>(lwork);

            ManagedLapack.RQUnitaryMultiply(side, trans, m, n, k, a, tau, c, work, lwork, out info);

        }

        /// <summary>
        /// Workspace sizing matches QRUnitaryMultiply, using the same ZUNMQR query. Only the
        /// routine called at the end differs.
        /// </summary>
        public override void QLUnitaryMultiply(MatrixOperationSide side,
            TransposeOperation trans, int m, int n, int k, Extreme.Collections.Array2D<Complex<float>> a,
            Extreme.Collections.Array1D<Complex<float>> tau, Extreme.Collections.Array2D<Complex<float>> c, out int info)
        {
            int l = (side == MatrixOperationSide.Left) ? n : m;
            int nb = Math.Min(64,
                ManagedLapack.ILAENV(1, "ZUNMQR", ManagedLapack.Encode(side).ToString() + ManagedLapack.Encode(trans).ToString(),
                m, n, k, -1));
            int lwork = Math.Max(1, l) * nb;
            var work = new Extreme.Collections.Array1D<Complex<float>>(lwork);

            ManagedLapack.QLUnitaryMultiply(side, trans, m, n, k, a, tau, c, work, lwork, out info);

        }

        /// <summary>
        /// Workspace sizing matches QRUnitaryMultiply, using the same ZUNMQR query, before calling
        /// the LQ routine.
        /// </summary>
        public override void LQUnitaryMultiply(MatrixOperationSide side,
            TransposeOperation trans, int m, int n, int k, Extreme.Collections.Array2D<Complex<float>> a,
            Extreme.Collections.Array1D<Complex<float>> tau, Extreme.Collections.Array2D<Complex<float>> c, out int info)
        {
            int l = (side == MatrixOperationSide.Left) ? n : m;
            int nb = Math.Min(64,
                ManagedLapack.ILAENV(1, "ZUNMQR", ManagedLapack.Encode(side).ToString() + ManagedLapack.Encode(trans).ToString(),
                m, n, k, -1));
            int lwork = Math.Max(1, l) * nb;
            var work = new Extreme.Collections.Array1D<Complex<float>>(lwork);

            ManagedLapack.LQUnitaryMultiply(side, trans, m, n, k, a, tau, c, work, lwork, out info);
        }

        #endregion

        #region Triangular matrix routines

        /// <summary>
        /// Pass-through with no workspace. a holds the triangular matrix in the stored triangle,
        /// and b is overwritten with the nrhs solutions.
        /// </summary>
        public override void TriangularSolve(MatrixTriangle storedTriangle, TransposeOperation trans, MatrixDiagonal diag, int n, int nrhs, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array2D<Complex<float>> b, out int info)
        {
            ManagedLapack.TriangularSolve(storedTriangle, trans, diag, n, nrhs, a, b, out info);
        }
        /// <summary>
        /// The inverse overwrites the stored triangle of a in place.
        /// </summary>
        public override void TriangularInvert(MatrixTriangle storedTriangle, MatrixDiagonal diag, int n, Extreme.Collections.Array2D<Complex<float>> a, out int info)
        {
            ManagedLapack.TriangularInvert(storedTriangle, diag, n, a, out info);
        }

        public override void TriangularEstimateCondition(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag, int n, Extreme.Collections.Array2D<Complex<float>> a, out float rcond, out int info)
        {
            // The condition estimate needs 2n complex elements and n real elements. For example, n
            // = 5 gives 10 and 5.
            var work = new Extreme.Collections.Array1D<Complex<float>>(2 * n);
            var rwork = new Extreme.Collections.Array1D<float>(n);

            ManagedLapack.TriangularEstimateCondition(norm, storedTriangle, diag, n, a, out rcond,
                work, rwork, out info);
        }

        #endregion
        #region Hermitian matrix routines

        /// <summary>
        /// Complex Cholesky runs directly on managed code. A nonzero info is returned unchanged to
        /// the caller.
        /// </summary>
        public override void CholeskyDecompose(MatrixTriangle storedTriangle, int n, Extreme.Collections.Array2D<Complex<float>> a, out int info)
        {
            ManagedLapack.CholeskyDecompose(storedTriangle, n, a, out info);
        }

        public override void CholeskyInvert(MatrixTriangle storedTriangle, int n, Extreme.Collections.Array2D<Complex<float>> a, out int info)
        {
            // Expects a to hold Cholesky factors in the stored triangle and replaces them in
            // place.
            ManagedLapack.CholeskyInvert(storedTriangle, n, a, out info);
        }

        public override void CholeskySolve(MatrixTriangle storedTriangle, int n, int nrhs, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array2D<Complex<float>> b, out int info)
        {
            // Uses the factor in a and overwrites b with the solutions for all nrhs columns.
            ManagedLapack.CholeskySolve(storedTriangle, n, nrhs, a, b, out info);
        }

        public override void CholeskyEstimateCondition(MatrixTriangle storedTriangle, int n,
            Extreme.Collections.Array2D<Complex<float>> a, float aNorm, out float rcond, out int info)
        {
            // Uses the same workspace shape as the triangular estimate: 2n complex values plus n
            // reals. The caller supplies aNorm.
            var work = new Extreme.Collections.Array1D<Complex<float>>(2 * n);
            var rwork = new Extreme.Collections.Array1D<float>(n);
            ManagedLapack.CholeskyEstimateCondition(storedTriangle, n, a, aNorm, out rcond,
                work, rwork, out info);
        }

        /// <summary>
        /// Hermitian indefinite factorization. The encoded triangle is the ILAENV option string,
        /// and the workspace is n times the ZHETRF block size.
        /// </summary>
        public override void HermitianDecompose(MatrixTriangle storedTriangle, int n, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array1D<int> ipiv, out int info)
        {
            // Allocate the workspace:
            int nb = ManagedLapack.ILAENV(1, "ZHETRF",
                ManagedLapack.Encode(storedTriangle).ToString(),
                n, -1, -1, -1);
            int lwork = n * nb;
            var work = new Extreme.Collections.Array1D<Complex<float>>(lwork);

            ManagedLapack.HermitianDecompose(storedTriangle, n, a, ipiv, work, lwork, out info);
        }

        public override void HermitianSolve(MatrixTriangle storedTriangle, int n, int nrhs, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array1D<int> ipiv, Extreme.Collections.Array2D<Complex<float>> b, out int info)
        {
            // Needs the pivot array produced by HermitianDecompose together with the factored a. b
            // is overwritten with the solutions.
            ManagedLapack.HermitianSolve(storedTriangle, n, nrhs, a, ipiv, b, out info);
        }

        public override void HermitianInvert(MatrixTriangle storedTriangle, int n, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array1D<int> ipiv, out int info)
        {
            // Allocate the workspace:
            var work = new Extreme.Collections.Array1D<Complex<float>>(n);

            // The inverse replaces a using a fixed workspace of n complex elements, with no
            // block-size query.
            ManagedLapack.HermitianInvert(storedTriangle, n, a, ipiv, work, out info);
        }

        public override void HermitianEstimateCondition(MatrixTriangle storedTriangle, int n, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array1D<int> ipiv, float anorm, out float rcond, out int info)
        {
            // Allocate the workspace:
            var work = new Extreme.Collections.Array1D<Complex<float>>(2 * n);

            // Needs only 2n complex workspace elements and no real workspace. The caller supplies
            // anorm.
            ManagedLapack.HermitianEstimateCondition(storedTriangle, n, a, ipiv, anorm, out rcond, work, out info);
        }

        /// <summary>
        /// The singular value workspace is sized in two ways: the real and integer arrays come from
        /// formulas, and the complex array comes from a size query.
        /// </summary>
        public override void SingularValueDecompose(char jobz, int m, int n, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array1D<float> s, Extreme.Collections.Array2D<Complex<float>> u, Extreme.Collections.Array2D<Complex<float>> vt, out int info)
        {
            // Determine the sizes of the work array:
            int minmn = Math.Min(m, n);

            // When jobz is 'N', lrwork is 5·min(m,n). Otherwise it uses the larger formula. For m
            // = 4 and n = 3, 'N' gives 15, and any other jobz gives 3·max(22, 15) = 66.
            int lrwork;
            if (jobz == 'N')
                lrwork = 5 * minmn;
            else
                lrwork =
                    minmn * Math.Max(5 * minmn + 7, 2 * Math.Max(m, n) + 2 * minmn + 1);

            var rwork = new Extreme.Collections.Array1D<float>(lrwork);
            // The integer workspace is always 8·min(m,n), for example 24 when min(m,n) is 3.
            var iwork = new Extreme.Collections.Array1D<int>(8 * minmn);
            var work = new Extreme.Collections.Array1D<Complex<float>>(1);
            int lwork = -1;

            // This first call is a workspace size query.
            ManagedLapack.SingularValueDecompose(jobz, m, n, a, s,
                u, vt, work, -1, rwork, iwork, out info);
            // After the query call, the first work element holds the required length. It is
            // converted to float and truncated to int, and a fresh array of that length replaces
            // the one-element buffer for the real call.
            lwork = (int)(float)work[0];

            work = new Extreme.Collections.Array1D<Complex<float>>(lwork);
            ManagedLapack.SingularValueDecompose(jobz, m, n, a, s,
                u, vt, work, lwork, rwork, iwork, out info);
        }

        public override void GeneralizedSingularValueDecompose(char jobu, char jobv, char jobq, int m, int n, int p, out int k, out int l, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array2D<Complex<float>> b, Extreme.Collections.Array1D<float> alpha, Extreme.Collections.Array1D<float> beta, Extreme.Collections.Array2D<Complex<float>> u, Extreme.Collections.Array2D<Complex<float>> v, Extreme.Collections.Array2D<Complex<float>> q, Extreme.Collections.Array1D<int> ipiv, out int info)
        {
            // The real workspace is a fixed 2n elements. Only the complex workspace comes from the
            // query that follows.
            var rwork = new Extreme.Collections.Array1D<float>(2 * n);
            var work = new Extreme.Collections.Array1D<Complex<float>>(1);
            int lwork = -1;
            ManagedLapack.GeneralizedSingularValueDecompose(jobu, jobv, jobq, m, n, p, out k, out l,
                a, b, alpha, beta, u, v, q, work, lwork, rwork, ipiv, out info);
            // Reads the reported size from the one-element buffer and allocates the full
            // workspace. The second call then repeats every argument with the real length, and k
            // and l are reassigned by it.
            lwork = (int)(float)work[0];
            work = new Extreme.Collections.Array1D<Complex<float>>(lwork);
            ManagedLapack.GeneralizedSingularValueDecompose(jobu, jobv, jobq, m, n, p, out k, out l,
                a, b, alpha, beta, u, v, q, work, lwork, rwork, ipiv, out info);

        }

        public override void HermitianEigenvalueDecompose(char jobz, MatrixTriangle storedTriangle, int n, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array1D<float> w, out int info)
        {
            // Three one-element buffers receive the required complex, real and integer workspace
            // lengths. All three lengths are passed as -1 in the first call.
            var query = new Extreme.Collections.Array1D<Complex<float>>(1);
            var query2 = new Extreme.Collections.Array1D<float>(1);
            var query3 = new Extreme.Collections.Array1D<int>(1);
            ManagedLapack.HermitianEigenvalueDecompose(jobz, storedTriangle, n, a, w,
                query, -1, query2, -1, query3, -1, out info);

            // The complex size is taken from the real part of the first element, and the real and
            // integer sizes are read directly. Each size allocates its own array before the second
            // call.
            int lwork = (int)(query[0].Re);
            var work = new Extreme.Collections.Array1D<Complex<float>>(lwork);
            int lrwork = (int)query2[0];
            var rwork = new Extreme.Collections.Array1D<float>(lrwork);
            int liwork = query3[0];
            var iwork = new Extreme.Collections.Array1D<int>(liwork);
            ManagedLapack.HermitianEigenvalueDecompose(jobz, storedTriangle, n, a, w,
                work, lwork, rwork, lrwork, iwork, liwork, out info);
        }

        public override void HermitianGeneralizedEigenvalueDecompose(int itype, char jobz, MatrixTriangle uplo, int n, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array2D<Complex<float>> b, Extreme.Collections.Array1D<float> w, out int info)
        {
            // Each workspace starts with one element, and its length variable is set to -1, so the
            // first call only reports sizes.
            var iwork = new Extreme.Collections.Array1D<int>(1);
            var rwork = new Extreme.Collections.Array1D<float>(1);
            var work = new Extreme.Collections.Array1D<Complex<float>>(1);
            int lwork = -1;
            int lrwork = -1;
            int liwork = -1;
            ManagedLapack.HermitianGeneralizedEigenvalueDecompose(itype, jobz, uplo, n, a, b, w, work, lwork, rwork, lrwork, iwork, liwork, out info);
            // Each reported size replaces its length variable and then its array. The same
            // variables are then passed to the second call with the actual lengths.
            lwork = (int)(float)work[0];
            work = new Extreme.Collections.Array1D<Complex<float>>(lwork);
            lrwork = (int)rwork[0];
            rwork = new Extreme.Collections.Array1D<float>(lrwork);
            liwork = iwork[0];
            iwork = new Extreme.Collections.Array1D<int>(liwork);

            ManagedLapack.HermitianGeneralizedEigenvalueDecompose(itype, jobz, uplo, n, a, b, w, work, lwork, rwork, lrwork, iwork, liwork, out info);
        }

        public override void EigenvalueDecompose(char jobvl, char jobvr, int n, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array1D<Complex<float>> w, Extreme.Collections.Array2D<Complex<float>> vl, Extreme.Collections.Array2D<Complex<float>> vr, out int info)
        {
            var query = new Extreme.Collections.Array1D<Complex<float>>(1);
            // The real workspace of 2n elements is allocated once and reused for both the query
            // and the real call. Only the complex workspace is resized.
            var rwork = new Extreme.Collections.Array1D<float>(2 * n);
            ManagedLapack.EigenvalueDecompose(jobvl, jobvr, n, a, w, vl, vr, query, -1, rwork, out info);

            // The length comes from the real part of the query result, and work.Length is passed
            // as lwork. This keeps the declared length equal to the allocated size.
            var work = new Extreme.Collections.Array1D<Complex<float>>((int)query[0].Re);
            ManagedLapack.EigenvalueDecompose(jobvl, jobvr, n, a, w, vl, vr, work, work.Length, rwork,
                out info);
        }

        public override void GeneralizedEigenvalueDecompose(char jobvl, char jobvr, int n, Extreme.Collections.Array2D<Complex<float>> a, Extreme.Collections.Array2D<Complex<float>> b, Extreme.Collections.Array1D<Complex<float>> alpha, Extreme.Collections.Array1D<Complex<float>> beta, Extreme.Collections.Array2D<Complex<float>> vl, Extreme.Collections.Array2D<Complex<float>> vr, out int info)
        {
            var query = new Extreme.Collections.Array1D<Complex<float>>(1);
            // The real workspace here is 8n elements, for example 80 when n = 10, and it is shared
            // by both calls.
            var rwork = new Extreme.Collections.Array1D<float>(8 * n);
            ManagedLapack.GeneralizedEigenvalueDecompose(jobvl, jobvr, n, a, b, alpha, beta, vl, vr, query,
                -1, rwork, out info);

            // The complex workspace is sized from the real part of the first query element and
            // passed with its own length.
            var work = new Extreme.Collections.Array1D<Complex<float>>((int)query[0].Re);
            ManagedLapack.GeneralizedEigenvalueDecompose(jobvl, jobvr, n, a, b, alpha, beta, vl, vr, work,
                work.Length, rwork, out info);
        }

        #endregion

        #region Band matrix routines

        /// <summary>
        /// Band LU for complex data has no threshold test. ab holds the band storage with kl
        /// sub-diagonals and ku super-diagonals, and it is overwritten by the factors.
        /// </summary>
        public override void BandLUDecompose(int m, int n, int kl, int ku, Extreme.Collections.Array2D<Complex<float>> ab, Extreme.Collections.Array1D<int> ipiv, out int info)
        {
            ManagedLapack.BandLUDecompose(m, n, kl, ku, ab, ipiv, out info);
        }

        public override void BandLUSolve(TransposeOperation trans, int n, int kl, int ku, int nrhs, Extreme.Collections.Array2D<Complex<float>> ab, Extreme.Collections.Array1D<int> ipiv, Extreme.Collections.Array2D<Complex<float>> b, out int info)
        {
            // Solves using the factors and pivots from BandLUDecompose, and overwrites b.
            ManagedLapack.BandLUSolve(trans, n, kl, ku, nrhs, ab, ipiv, b, out info);
        }

        public override void BandLUEstimateCondition(MatrixNorm norm, int n, int kl, int ku, Extreme.Collections.Array2D<Complex<float>> ab, Extreme.Collections.Array1D<int> ipiv, float anorm, out float rcond, out int info)
        {
            // The band condition estimate uses 2n complex elements and n real elements,
            // independent of the band widths.
            var work1 = new Extreme.Collections.Array1D<Complex<float>>(2 * n);
            var work2 = new Extreme.Collections.Array1D<float>(n);

            ManagedLapack.BandLUEstimateCondition(norm, n, kl, ku, ab, ipiv, anorm, out rcond, work1, work2, out info);

        }

        public override void BandCholeskyDecompose(MatrixTriangle storedTriangle, int n, int kd, Extreme.Collections.Array2D<Complex<float>> ab, out int info)
        {
            // Band Cholesky of a Hermitian matrix with kd off-diagonals, factored in place in ab.
            ManagedLapack.BandCholeskyDecompose(storedTriangle, n, kd, ab, out info);
        }

        public override void BandCholeskySolve(MatrixTriangle storedTriangle, int n, int kd, int nrhs, Extreme.Collections.Array2D<Complex<float>> ab, Extreme.Collections.Array2D<Complex<float>> b, out int info)
        {
            // Uses the band factor in ab and overwrites b with the solutions.
            ManagedLapack.BandCholeskySolve(storedTriangle, n, kd, nrhs, ab, b, out info);
        }

        public override void BandCholeskyEstimateCondition(MatrixTriangle storedTriangle, int n, int kd, Extreme.Collections.Array2D<Complex<float>> ab, float anorm, out float rcond, out int info)
        {
            // Workspace matches BandLUEstimateCondition: 2n complex elements and n real elements.
            var work1 = new Extreme.Collections.Array1D<Complex<float>>(2 * n);
            var work2 = new Extreme.Collections.Array1D<float>(n);

            ManagedLapack.BandCholeskyEstimateCondition(storedTriangle, n, kd, ab, anorm, out rcond, work1, work2, out info);

        }

        #endregion

        #region Properties

        public override string Name
        {
            // Returns the same constant whether or not an accelerator is attached.
            get { return "Managed implementation"; }
        }

        public override Platform Platform
        {
            get
            {
                // An attached accelerator is the only thing that changes the reported platform to
                // ManagedThreaded.
                if (accelerator != null)
                    return Platform.ManagedThreaded;
                else
                    return Platform.Managed;
            }
        }
        #endregion

        #region Part of CoreProvider<float>
        /// <summary>
        /// Connects the accelerator taken from the provider's DecompositionOperations. A null
        /// provider leaves the current accelerator as it was, and a later non-null call replaces
        /// it.
        /// </summary>
        internal void Initialize(CoreProvider<float> coreProvider)
        {
            if (coreProvider != null)
            {
                // Get the native object:
                accelerator = coreProvider.DecompositionOperations;
            }
        }
        #endregion
        #region DecompositionOperations<float> members

        public override void LUDecompose(int m, int n, Array2D<float> a,
            Array1D<int> ipiv, out int info)
        {
            // Dispatches when an accelerator exists and m·n exceeds 100. A 10×10 matrix gives 100
            // and stays managed, while 10×11 gives 110 and goes to the accelerator.
            if (accelerator != null && m * n > ems.MinimumSize)
            {
                accelerator.LUDecompose(m, n, a, ipiv, out info);
            }
            else
            {
                ManagedLapack.LUDecompose(m, n, a, ipiv, out info);
            }
        }

        public override void LUSolve(
            TransposeOperation trans, int n, int nrhs, Array2D<float> a,
            Array1D<int> ipiv, Array2D<float> b, out int info)
        {
            // The threshold uses n·n only, so the number of right-hand sides does not affect the
            // choice.
            if (accelerator != null && n * n > ems.MinimumSize)
            {
                accelerator.LUSolve(trans, n, nrhs, a, ipiv, b, out info);
            }
            else
            {
                ManagedLapack.LUSolve(trans, n, nrhs, a, ipiv, b, out info);
            }
        }

        public override void LUInvert(
            int n, Array2D<float> a, Array1D<int> ipiv, out int info)
        {
            // Unlike the other float overloads, this compares n itself with the threshold. n = 100
            // stays managed and n = 101 dispatches.
            if (accelerator != null && n > ems.MinimumSize)
            {
                accelerator.LUInvert(n, a, ipiv, out info);
            }
            else
            {
                // Allocate the workspace for the LU inverse:
                int nb = ManagedLapack.ILAENV(1, "DGETRI", " ", n, -1, -1, -1);
                // The managed path sizes the workspace from the DGETRI block size as n times nb.
                int lwork = n * nb;
                var work = new Extreme.Collections.Array1D<float>(lwork);

                ManagedLapack.LUInvert(n, a, ipiv, work, lwork, out info);
            }
        }

        /// <summary>
        /// Has no accelerator branch. It always allocates 4n real and n integer workspace elements,
        /// for example 40 and 10 when n = 10.
        /// </summary>
        public override void LUEstimateCondition(
            MatrixNorm norm, int n, Array2D<float> a, float anorm,
            out float rcond, out int info)
        {
            // Allocate the workspace:
            var work = new Extreme.Collections.Array1D<float>(4 * n);
            var iwork = new Extreme.Collections.Array1D<int>(n);

            ManagedLapack.LUEstimateCondition(norm, n, a, anorm, out rcond, work, iwork, out info);
        }

        public override void QRDecompose(int m, int n, Array2D<float> a,
            Array1D<float> tau, out int info)
        {
            // Uses the same m·n test as LUDecompose. The managed branch then sizes the workspace
            // from the DGEQRF block size times n.
            if (accelerator != null && m * n > ems.MinimumSize)
            {
                accelerator.QRDecompose(m, n, a, tau, out info);
            }
            else
            {
                // Allocate the workspace:
                int nb = ManagedLapack.ILAENV(1, "DGEQRF", " ", m, n, -1, -1);
                int lwork = n * nb;
                var work = new Extreme.Collections.Array1D<float>(lwork);

                ManagedLapack.QRDecompose(m, n, a, tau, work, lwork, out info);
            }
        }

        public override void RQDecompose(int m, int n, Array2D<float> a,
            Array1D<float> tau, out int info)
        {
            // Same threshold as QRDecompose. The managed branch queries DGERQF for its block size.
            if (accelerator != null && m * n > ems.MinimumSize)
            {
                accelerator.RQDecompose(m, n, a, tau, out info);
            }
            else
            {
                // Allocate the workspace:
                int nb = ManagedLapack.ILAENV(1, "DGERQF", " ", m, n, -1, -1);
                int lwork = n * nb;
                var work = new Extreme.Collections.Array1D<float>(lwork);

                ManagedLapack.RQDecompose(m, n, a, tau, work, lwork, out info);
            }
        }

        public override void QLDecompose(int m, int n, Array2D<float> a,
            Array1D<float> tau, out int info)
        {
            // Same threshold as QRDecompose. The managed branch queries DGEQLF for its block size.
            if (accelerator != null && m * n > ems.MinimumSize)
            {
                accelerator.QLDecompose(m, n, a, tau, out info);
            }
            else
            {
                // Allocate the work array:
                int nb = ManagedLapack.ILAENV(1, "DGEQLF", " ", m, n, -1, -1);
                int lwork = n * nb;
                var work = new Extreme.Collections.Array1D<float>(lwork);

                ManagedLapack.QLDecompose(m, n, a, tau, work, lwork, out info);
            }
        }

        public override void LQDecompose(int m, int n, Array2D<float> a,
            Array1D<float> tau, out int info)
        {
            // Same threshold as QRDecompose. The managed branch queries DGELQF, and the workspace
            // is still scaled by n.
            if (accelerator != null && m * n > ems.MinimumSize)
            {
                accelerator.LQDecompose(m, n, a, tau, out info);
            }
            else
            {
                // Allocate the work array:
                int nb = ManagedLapack.ILAENV(1, "DGELQF", " ", m, n, -1, -1);
                int lwork = n * nb;
                var work = new Extreme.Collections.Array1D<float>(lwork);

                ManagedLapack.LQDecompose(m, n, a, tau, work, lwork, out info);
            }
        }

        public override void QRDecompose(int m, int n, Array2D<float> a,
            Array1D<int> jpvt, Array1D<float> tau, out int info)
        {
            // This overload adds the column pivot array jpvt and uses the same m·n test as the
            // unpivoted form.
            if (accelerator != null && m * n > ems.MinimumSize)
            {
                accelerator.QRDecompose(m, n, a, jpvt, tau, out info);
            }
            else
            {
                // Allocate the work array:
                int lwork;
                // An empty matrix, where m or n is 0, skips the block-size query and uses a single
                // workspace element.
                if (Math.Min(m, n) == 0)
                    lwork = 1;
                else
                {
                    int nb = ManagedLapack.ILAENV(1, "DGEQRF", " ", m, n, -1, -1);
                    // For example, n = 4 with a block size of 32 gives 2·4 + 5·32 = 168 elements.
                    lwork = 2 * n + (n + 1) * nb;
                }
                var work = new Extreme.Collections.Array1D<float>(lwork);

                ManagedLapack.QRDecompose(m, n, a, jpvt, tau, work, lwork, out info);
            }
        }

        public override void QROrthogonalMultiply(MatrixOperationSide side,
            TransposeOperation trans, int m, int n, int k, Array2D<float> a,
            Array1D<float> tau, Array2D<float> c, out int info)
        {
            // Has no accelerator branch. The block size is capped at 64, and the workspace is
            // max(1, n) times nb when side is Left, or max(1, m) times nb otherwise.
            bool left = (side == MatrixOperationSide.Left);
            int nb =
                Math.Min(64, ManagedLapack.ILAENV(1, "DORMQR",
                    ManagedLapack.Encode(side).ToString() + ManagedLapack.Encode(trans).ToString(),
                    m, n, k, -1));

            int lwork =
                Math.Max(1, left ? n : m)
                * nb;
            var work = new Extreme.Collections.Array1D<float>(lwork);

            ManagedLapack.QROrthogonalMultiply(side, trans, m, n, k, a, tau, c, work, lwork, out info);
        }

        public override void RQOrthogonalMultiply(MatrixOperationSide side,
            TransposeOperation trans, int m, int n, int k, Array2D<float> a,
            Array1D<float> tau, Array2D<float> c, out int info)
        {
            // Sizes the workspace exactly as QROrthogonalMultiply does, with the same DORMQR
            // query, before calling the RQ routine.
            bool left = (side == MatrixOperationSide.Left);
            int nb =
                Math.Min(64, ManagedLapack.ILAENV(1, "DORMQR",
                    ManagedLapack.Encode(side).ToString() + ManagedLapack.Encode(trans).ToString(),
                    m, n, k, -1));

            int lwork =
                Math.Max(1, left ? n : m)
                * nb;
            var work = new Extreme.Collections.Array1D<float>(lwork);

            ManagedLapack.RQOrthogonalMultiply(side, trans, m, n, k, a, tau, c, work, lwork, out info);
        }

        public override void QLOrthogonalMultiply(MatrixOperationSide side,
            TransposeOperation trans, int m, int n, int k, Array2D<float> a,
            Array1D<float> tau, Array2D<float> c, out int info)
        {
            // Sizes the workspace exactly as QROrthogonalMultiply does, with the same DORMQR
            // query.
            bool left = (side == MatrixOperationSide.Left);
            int nb =
                Math.Min(64, ManagedLapack.ILAENV(1, "DORMQR",
                    ManagedLapack.Encode(side).ToString() + ManagedLapack.Encode(trans).ToString(),
                    m, n, k, -1));

            int lwork =
                Math.Max(1, left ? n : m)
                * nb;
            var work = new Extreme.Collections.Array1D<float>(lwork);

            ManagedLapack.QLOrthogonalMultiply(side, trans, m, n, k, a, tau, c, work, lwork, out info);
        }

        public override void LQOrthogonalMultiply(MatrixOperationSide side,
            TransposeOperation trans, int m, int n, int k, Array2D<float> a,
            Array1D<float> tau, Array2D<float> c, out int info)
        {
            // Sizes the workspace exactly as QROrthogonalMultiply does, with the same DORMQR
            // query, before calling the LQ routine.
            bool left = (side == MatrixOperationSide.Left);
            int nb =
                Math.Min(64, ManagedLapack.ILAENV(1, "DORMQR",
                    ManagedLapack.Encode(side).ToString() + ManagedLapack.Encode(trans).ToString(),
                    m, n, k, -1));

            int lwork =
                Math.Max(1, left ? n : m)
                * nb;
            var work = new Extreme.Collections.Array1D<float>(lwork);

            ManagedLapack.LQOrthogonalMultiply(side, trans, m, n, k, a, tau, c, work, lwork, out info);
        }

        public override void SymmetricDecompose(
            MatrixTriangle storedTriangle, int n, Array2D<float> a,
            Array1D<int> ipiv, out int info)
        {
            // Allocate the workspace:
            int nb = ManagedLapack.ILAENV(1, "DSYTRF",
                ManagedLapack.Encode(storedTriangle).ToString(),
                n, -1, -1, -1);
            // Symmetric indefinite factorization without an accelerator branch. The workspace is n
            // times the DSYTRF block size for the encoded triangle.
            int lwork = n * nb;
            var work = new Extreme.Collections.Array1D<float>(lwork);

            ManagedLapack.SymmetricDecompose(storedTriangle, n, a, ipiv, work, lwork, out info);
        }

        public override void SymmetricSolve(
            MatrixTriangle storedTriangle, int n, int nrhs,
            Array2D<float> a, Array1D<int> ipiv,
            Array2D<float> b, out int info)
        {
            // Uses the factored a and the pivots from SymmetricDecompose, and overwrites b.
            ManagedLapack.SymmetricSolve(storedTriangle, n, nrhs, a, ipiv, b, out info);
        }

        public override void SymmetricInvert(
            MatrixTriangle storedTriangle, int n, Array2D<float> a,
            Array1D<int> ipiv, out int info)
        {
            // Allocate the workspace:
            var work = new Extreme.Collections.Array1D<float>(n);

            ManagedLapack.SymmetricInvert(storedTriangle, n, a, ipiv, work, out info);
        }

        public override void SymmetricEstimateCondition(
            MatrixTriangle storedTriangle, int n, Array2D<float> a,
            Array1D<int> ipiv, float anorm, out float rcond,
            out int info)
        {
            // Allocate the workspace:
            var work = new Extreme.Collections.Array1D<float>(2 * n);
            var iwork = new Extreme.Collections.Array1D<int>(n);

            ManagedLapack.SymmetricEstimateCondition(storedTriangle, n, a,
                ipiv, anorm, out rcond, work, iwork, out info);
        }

        public override void TriangularInvert(
            MatrixTriangle storedTriangle, MatrixDiagonal diag,
            int n, Array2D<float> a, out int info)
        {
            // The test uses n³, formed in long arithmetic. n = 4 gives 64 and stays managed, while
            // n = 5 gives 125 and dispatches.
            if (accelerator != null && (long)n * n * n > ems.MinimumSize)
            {
                accelerator.TriangularInvert(storedTriangle, diag, n, a, out info);
            }
            else
            {
                ManagedLapack.TriangularInvert(storedTriangle, diag, n, a, out info);
            }
        }

        public override void TriangularSolve(
            MatrixTriangle storedTriangle, TransposeOperation trans,
            MatrixDiagonal diag, int n, int nrhs,
            Array2D<float> a, Array2D<float> b, out int info)
        {
            // The test uses n²·nrhs. For n = 10, one right-hand side gives 100 and stays managed,
            // while two give 200 and dispatch.
            if (accelerator != null && (long)n * n * nrhs > ems.MinimumSize)
            {
                accelerator.TriangularSolve(storedTriangle, trans, diag, n, nrhs, a, b, out info);
            }
            else
            {
                ManagedLapack.TriangularSolve(storedTriangle, trans, diag, n, nrhs, a, b, out info);
            }
        }

        public override void TriangularEstimateCondition(
            MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag,
            int n, Array2D<float> a, out float rcond, out int info)
        {
            // The test uses n². The managed branch passes plain arrays of 3n reals and n integers
            // rather than Array1D workspace.
            if (accelerator != null && (long)n * n > ems.MinimumSize)
            {
                accelerator.TriangularEstimateCondition(
                    norm, storedTriangle, diag, n, a, out rcond, out info);
            }
            else
            {
                // Allocate the workspace:
                var work = new float[3 * n];
                var iwork = new int[n];

                ManagedLapack.TriangularEstimateCondition(
                    norm, storedTriangle, diag, n, a, out rcond, work, iwork, out info);
            }
        }

        public override void CholeskyEstimateCondition(
            MatrixTriangle storedTriangle, int n, Array2D<float> a,
            float anorm, out float rcond, out int info)
        {
            // Uses the same n² test and the same plain-array workspace as
            // TriangularEstimateCondition.
            if (accelerator != null && (long)n * n > ems.MinimumSize)
            {
                accelerator.CholeskyEstimateCondition(
                    storedTriangle, n, a, anorm, out rcond, out info);
            }
            else
            {
                // Allocate the workspace:
                var work = new float[3 * n];
                var iwork = new int[n];

                ManagedLapack.CholeskyEstimateCondition(
                    storedTriangle, n, a, anorm, out rcond, work, iwork, out info);
            }
        }

        public override void CholeskyDecompose(
            MatrixTriangle storedTriangle, int n, Array2D<float> a, out int info)
        {
            // Uses the cubic n³ test, so any n of 5 or more dispatches when an accelerator exists.
            if (accelerator != null && (long)n * n * n > ems.MinimumSize)
            {
                accelerator.CholeskyDecompose(storedTriangle, n, a, out info);
            }
            else
            {
                ManagedLapack.CholeskyDecompose(storedTriangle, n, a, out info);
            }
        }

        public override void CholeskyInvert(
            MatrixTriangle storedTriangle, int n, Array2D<float> a, out int info)
        {
            // Uses the same n³ test as CholeskyDecompose, and inverts in place on either path.
            if (accelerator != null && (long)n * n * n > ems.MinimumSize)
            {
                accelerator.CholeskyInvert(storedTriangle, n, a, out info);
            }
            else
            {
                ManagedLapack.CholeskyInvert(storedTriangle, n, a, out info);
            }
        }

        public override void CholeskySolve(
            MatrixTriangle storedTriangle, int n, int nrhs,
            Array2D<float> a, Array2D<float> b, out int info)
        {
            // Uses n²·nrhs like TriangularSolve. The factor in a and the solutions in b follow the
            // same conventions on both paths.
            if (accelerator != null && (long)n * n * nrhs > ems.MinimumSize)
            {
                accelerator.CholeskySolve(storedTriangle, n, nrhs, a, b, out info);
            }
            else
            {
                ManagedLapack.CholeskySolve(storedTriangle, n, nrhs, a, b, out info);
            }
        }

        public override void SingularValueDecompose(char jobz, int m, int n,
            Array2D<float> a, Array1D<float> s,
            Array2D<float> u, Array2D<float> vt, out int info)
        {
            // The product is weighted by 10, so m = 2 and n = 5 give 100 and stay managed, while m
            // = 3 and n = 4 give 120 and dispatch.
            if (accelerator != null && 10L * m * n > ems.MinimumSize)
            {
                accelerator.SingularValueDecompose(jobz, m, n, a, s, u, vt, out info);
            }
            else
            {
                // Allocate the arrays:
                var iwork = new Array1D<int>(8 * Math.Min(m, n));
                var work = new Extreme.Collections.Array1D<float>(1);
                int lwork = -1;

                // This first call is a workspace size query.
                ManagedLapack.SingularValueDecompose(jobz, m, n, a, s, u, vt, work, lwork, iwork, out info);
                // The query reports the required length in the first element. Truncating it to int
                // sizes the workspace for the second call.
                lwork = (int)work[0];

                work = new Extreme.Collections.Array1D<float>(lwork);
                ManagedLapack.SingularValueDecompose(jobz, m, n, a, s, u, vt, work, lwork, iwork, out info);
            }
        }

        public override void GeneralizedSingularValueDecompose(
            char jobu, char jobv, char jobq, int m, int n, int p,
            out int k, out int l, Array2D<float> a, Array2D<float> b,
            Array1D<float> alpha, Array1D<float> beta, Array2D<float> u,
            Array2D<float> v, Array2D<float> q, Array1D<int> ipiv, out int info)
        {
            // Allocate work storage:
            var work = new Extreme.Collections.Array1D<float>(1);
            // Has no accelerator branch. It always performs a size query followed by the real
            // call, and k and l are set by each call.
            int lwork = -1;

            // This first call is a workspace size query.
            ManagedLapack.GeneralizedSingularValueDecompose(
                jobu, jobv, jobq, m, n, p, out k, out l, a, b, alpha, beta,
                u, v, q, work, lwork, ipiv, out info);
            lwork = (int)work[0];

            // Re-do the call:
            work = new Extreme.Collections.Array1D<float>(lwork);
            ManagedLapack.GeneralizedSingularValueDecompose(
                jobu, jobv, jobq, m, n, p, out k, out l, a, b, alpha, beta,
                u, v, q, work, lwork, ipiv, out info);
        }

        public override void BandLUDecompose(int m, int n, int kl, int ku, Array2D<float> ab, Array1D<int> ipiv, out int info)
        {
            // The test multiplies the dimensions by the total band width. m = n = 10 with kl = ku
            // = 1 gives 200 and dispatches, and a diagonal matrix with kl = ku = 0 gives 0 and
            // stays managed.
            if (accelerator != null && (long)m * n * (kl + ku) > ems.MinimumSize)
            {
                accelerator.BandLUDecompose(m, n, kl, ku, ab, ipiv, out info);
            }
            else
            {
                ManagedLapack.BandLUDecompose(m, n, kl, ku, ab, ipiv, out info);
            }
        }

        public override void BandLUSolve(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<float> ab, Array1D<int> ipiv, Array2D<float> b, out int info)
        {
            // Uses n·nrhs·(kl+ku). For example, n = 50 with nrhs = 1 and kl = ku = 1 gives 100 and
            // stays managed.
            if (accelerator != null && (long)n * nrhs * (kl + ku) > ems.MinimumSize)
            {
                accelerator.BandLUSolve(trans, n, kl, ku, nrhs, ab, ipiv, b, out info);
            }
            else
            {
                ManagedLapack.BandLUSolve(trans, n, kl, ku, nrhs, ab, ipiv, b, out info);
            }
        }

        public override void BandLUEstimateCondition(MatrixNorm norm, int n, int kl, int ku, Array2D<float> ab, Array1D<int> ipiv, float anorm, out float rcond, out int info)
        {
            // Uses n·(kl+ku), so n = 50 with kl = ku = 1 gives 100 and stays managed. The managed
            // branch uses 4n real and n integer workspace elements.
            if (accelerator != null && (long)n * (kl + ku) > ems.MinimumSize)
            {
                accelerator.BandLUEstimateCondition(norm, n, kl, ku, ab, ipiv, anorm, out rcond, out info);
            }
            else
            {
                // Allocate the workspace:
                var work = new Extreme.Collections.Array1D<float>(4 * n);
                var iwork = new Extreme.Collections.Array1D<int>(n);

                ManagedLapack.BandLUEstimateCondition(norm, n, kl, ku, ab, ipiv, anorm, out rcond, work, iwork, out info);
            }
        }

        public override void BandTriangularSolve(
            MatrixTriangle storedTriangle, TransposeOperation trans,
            MatrixDiagonal diag, int n, int kd, int nrhs, Array2D<float> ab,
            Array2D<float> b, out int info)
        {
            // With kd = 0 the product is 0, so a purely diagonal band system is always solved by
            // ManagedLapack.
            if (accelerator != null && (long)n * nrhs * kd > ems.MinimumSize)
            {
                accelerator.BandTriangularSolve(storedTriangle, trans, diag, n, kd, nrhs, ab, b, out info);
            }
            else
            {
                ManagedLapack.BandTriangularSolve(storedTriangle, trans, diag, n, kd, nrhs, ab, b, out info);
            }
        }

        public override void BandCholeskyDecompose(MatrixTriangle storedTriangle, int n, int kd, Array2D<float> ab, out int info)
        {
            // Uses n²·kd. For example, n = 10 with kd = 1 gives 100 and stays managed, while kd =
            // 2 dispatches.
            if (accelerator != null && (long)n * n * kd > ems.MinimumSize)
            {
                accelerator.BandCholeskyDecompose(storedTriangle, n, kd, ab, out info);
            }
            else
            {
                ManagedLapack.BandCholeskyDecompose(storedTriangle, n, kd, ab, out info);
            }
        }

        public override void BandCholeskySolve(MatrixTriangle storedTriangle, int n, int kd, int nrhs, Array2D<float> ab, Array2D<float> b, out int info)
        {
            // Uses n·nrhs·kd. As with the band triangular solve, kd = 0 always keeps the call
            // managed.
            if (accelerator != null && (long)n * nrhs * kd > ems.MinimumSize)
            {
                accelerator.BandCholeskySolve(storedTriangle, n, kd, nrhs, ab, b, out info);
            }
            else
            {
                ManagedLapack.BandCholeskySolve(storedTriangle, n, kd, nrhs, ab, b, out info);
            }
        }

        public override void BandCholeskyEstimateCondition(MatrixTriangle storedTriangle, int n, int kd, Array2D<float> ab, float aNorm, out float rcond, out int info)
        {
            // Uses the same n²·kd test as BandCholeskyDecompose. The managed branch allocates 3n
            // real and n integer elements.
            if (accelerator != null && (long)n * n * kd > ems.MinimumSize)
            {
                accelerator.BandCholeskyEstimateCondition(storedTriangle, n, kd, ab, aNorm, out rcond, out info);
            }
            else
            {
                // Allocate the workspace:
                var work = new Extreme.Collections.Array1D<float>(3 * n);
                var iwork = new Extreme.Collections.Array1D<int>(n);

                ManagedLapack.BandCholeskyEstimateCondition(storedTriangle, n, kd, ab, aNorm, out rcond, work, iwork, out info);
            }
        }

        public override void SymmetricEigenvalueDecompose(
            char jobz, MatrixTriangle storedTriangle, int n,
            Array2D<float> a, Array1D<float> w, out int info)
        {
            // The workspace sizes are computed directly instead of queried, and both lengths start
            // at 1.
            int liwork = 1;
            int lwork = 1;
            // For n of 0 or 1, both lengths stay 1.
            if (n > 1)
            {
                if (jobz == 'V')
                {
                    liwork = 5 * n + 3;
                    lwork = 1 + 6 * n + 2 * n * n;
                }
                else
                    lwork = 2 * n + 1;
                // For n = 3 with jobz 'V', lwork is 37 and liwork is 18, unless 6 plus the DSYTRD
                // block size is larger. Any other jobz gives lwork 7 and liwork 1, with the same
                // lower bound.
                lwork = Math.Max(lwork, 2 * n + ManagedLapack.ILAENV(1, "DSYTRD",
                    ManagedLapack.Encode(storedTriangle).ToString(), n, -1, -1, -1));
            }

            // Allocate the work arrays:
            var iwork = new Extreme.Collections.Array1D<int>(liwork);
            var work = new Extreme.Collections.Array1D<float>(lwork);

            // Pass to the low-level function:
            ManagedLapack.SymmetricEigenvalueDecompose(jobz, storedTriangle, n, a, w, work, lwork, iwork, liwork, out info);
        }

        public override void SymmetricGeneralizedEigenvalueDecompose(
            int itype, char jobz, MatrixTriangle uplo, int n,
            Array2D<float> a, Array2D<float> b, Array1D<float> w, out int info)
        {
            var iwork = new Extreme.Collections.Array1D<int>(1);
            var work = new Extreme.Collections.Array1D<float>(1);
            int lwork = -1;
            int liwork = -1;
            // Both lengths are -1 in the first call, so it only reports the real and integer
            // workspace sizes in the first elements.
            ManagedLapack.SymmetricGeneralizedEigenvalueDecompose(itype, jobz, uplo, n, a, b, w, work, lwork, iwork, liwork, out info);
            // The real size is truncated to int, and the integer size is used as is. Both arrays
            // are replaced before the second call.
            lwork = (int)work[0];
            work = new Extreme.Collections.Array1D<float>(lwork);
            liwork = iwork[0];
            iwork = new Extreme.Collections.Array1D<int>(liwork);

            ManagedLapack.SymmetricGeneralizedEigenvalueDecompose(itype, jobz, uplo, n, a, b, w, work, lwork, iwork, liwork, out info);
        }

        public override void EigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<float> a, Array1D<float> wr, Array1D<float> wi, Array2D<float> vl, Array2D<float> vr, out int info)
        {
            // Uses the cubic n³ test, so n = 5 or more dispatches when an accelerator exists. The
            // managed branch uses the two-call pattern.
            if (accelerator != null && (long)n * n * n > ems.MinimumSize)
            {
                accelerator.EigenvalueDecompose(jobvl, jobvr, n, a, wr, wi, vl, vr, out info);
            }
            else
            {
                var query = new Extreme.Collections.Array1D<float>(1);
                ManagedLapack.EigenvalueDecompose(jobvl, jobvr, n, a, wr, wi, vl, vr, query, -1, out info);

                // Takes the length from the truncated first element of the query result and passes
                // work.Length as lwork.
                var work = new Extreme.Collections.Array1D<float>((int)query[0]);
                ManagedLapack.EigenvalueDecompose(jobvl, jobvr, n, a, wr, wi, vl, vr, work, work.Length,
                    out info);
            }
        }

        public override void GeneralizedEigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<float> a, Array2D<float> b, Array1D<float> alphar, Array1D<float> alphai, Array1D<float> beta, Array2D<float> vl, Array2D<float> vr, out int info)
        {
            // Has no accelerator branch. It always queries the workspace length first and then
            // calls again with a buffer of that size.
            var query = new Extreme.Collections.Array1D<float>(1);
            ManagedLapack.GeneralizedEigenvalueDecompose(jobvl, jobvr, n, a, b, alphar, alphai, beta, vl, vr, query,
                -1, out info);

            var work = new Extreme.Collections.Array1D<float>((int)query[0]);
            ManagedLapack.GeneralizedEigenvalueDecompose(jobvl, jobvr, n, a, b, alphar, alphai, beta, vl, vr, work,
                work.Length, out info);
        }
        #endregion

        /// <summary>
        /// Holds the single size threshold that decides between the accelerator and ManagedLapack.
        /// </summary>
        internal struct ExtremeMathSettingsForSingle
        {
            public long MinimumSize;

            public ExtremeMathSettingsForSingle(bool disabled)
            {
                // When disabled is true the threshold is long.MaxValue, which no product can
                // exceed, so the accelerator is never chosen. Otherwise the threshold is 100.
                MinimumSize = disabled ? long.MaxValue : 100L;
            }
        }
    }
}
