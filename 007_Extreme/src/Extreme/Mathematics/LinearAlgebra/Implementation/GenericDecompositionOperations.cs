/*
 * Supplies LU, QR, Cholesky, symmetric and Hermitian, triangular, band, singular value and
 * eigenvalue operations for matrices whose elements are a generic T. It does this by calling the
 * routines of GenericLapack<T>. The overloads that take Complex<T> arrays always run the managed
 * routines. Most overloads that take T arrays first check two things: whether a native provider
 * has been attached through SetCoreProvider, and whether a size measure specific to each method
 * exceeds the shared threshold. If both hold, they forward the call unchanged; otherwise they run
 * the managed routine. Scratch space is sized in one of two ways: from an Ilaenv block size, or by
 * a workspace query that calls the routine once with length -1 and again with the length it
 * reports. Results come back in the passed arrays and the out parameters.
 */
#region Using directives

using System;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Collections;
using Extreme.Providers;

#endregion

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Implements basic operations on a matrix in which the elements are of a generic type.
    /// </summary>
    public partial class GenericDecompositionOperations<T> :
         DecompositionOperations<T>
    {
        /// <summary>
        /// Shared by every instance with the same T, because a static field of a generic class
        /// exists once per constructed type. It is built with disabled set to false, so Value is
        /// 100. Each dispatching overload compares its size measure against this value with a
        /// strict greater-than.
        /// </summary>
        static Threshold threshold = new Threshold(false);

        /// <summary>
        /// Assigned only in SetCoreProvider and null until then; while it is null, every overload
        /// runs the managed routines. Only the overloads over T arrays read it; the
        /// Complex&lt;T&gt; overloads never consult it.
        /// </summary>
        private DecompositionOperations<T, Complex<T>> nativeOperations;

        internal struct Threshold
        {
            public long Value;
            /// <summary>
            /// Passing true sets the limit to long.MaxValue, which no measure can exceed under the
            /// strict comparison the callers use, so native dispatch is switched off. Passing false
            /// sets the limit to 100.
            /// </summary>
            public Threshold(bool disabled)
            {
                if (disabled == true)
                {
                    this.Value = long.MaxValue;
                }
                else
                {
                    this.Value = 100;
                }
            }
        }

        /// <summary>
        /// The argument is ignored. The new instance has no native provider until SetCoreProvider
        /// supplies one.
        /// </summary>
        internal GenericDecompositionOperations(int unused)
        {
        }
        /// <summary>
        /// Complex LU always stays in managed code; Getrf overwrites a and fills ipiv, and reports
        /// its status through info.
        /// </summary>
        public override void LUDecompose(int m, int n, Array2D<Complex<T>> a,
            Array1D<int> ipiv, out int info)
        {
            GenericLapack<T>.Getrf(m, n, a, ipiv, out info);
        }
        /// <summary>
        /// Pass-through to Getrs; a and ipiv are handed on as given, together with the right-hand
        /// sides in b.
        /// </summary>
        public override void LUSolve(TransposeOperation trans, int n, int nrhs,
            Array2D<Complex<T>> a, Array1D<int> ipiv, Array2D<Complex<T>> b,
            out int info)
        {
            GenericLapack<T>.Getrs(trans, n, nrhs, a, ipiv, b,
                out info);
        }
        /// <summary>
        /// Getri needs scratch space of n times the block size that Ilaenv reports for ?getri. For
        /// example, n = 50 with a block size of 64 gives 3200 complex elements.
        /// </summary>
        public override void LUInvert(int n, Array2D<Complex<T>> a,
            Array1D<int> ipiv, out int info)
        {
            int blockSize = GenericLapack<T>.Ilaenv(
                1, "?getri", "''", n, -1, -1, -1);
            int workSpaceSize = n * blockSize;
            Array1D<Complex<T>> workSpace = new Array1D<Complex<T>>(workSpaceSize);

            GenericLapack<T>.Getri(n, a, ipiv, workSpace,
                workSpaceSize, out info);
        }
        /// <summary>
        /// anorm comes from the caller rather than being computed here. Gecon receives 2n complex
        /// and 2n real scratch elements.
        /// </summary>
        public override void LUEstimateCondition(Extreme.Mathematics.MatrixNorm norm,
            int n, Array2D<Complex<T>> a, T anorm, out T rcond, out int info)
        {
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(2 * n);
            Array1D<T> rwork = new Array1D<T>(2 * n);
            GenericLapack<T>.Gecon(norm, n, a, anorm,
               out rcond, work, rwork, out info);
        }
        /// <summary>
        /// The Geqrf workspace is n times the ?geqrf block size, so it grows with the column count
        /// only.
        /// </summary>
        public override void QRDecompose(int m, int n, Array2D<Complex<T>> a,
            Array1D<Complex<T>> tau, out int info)
        {
            int blockSize = GenericLapack<T>.Ilaenv(
                1, "?geqrf", "''", m, n, -1, -1);
            int workSpaceSize = n * blockSize;
            Array1D<Complex<T>> workSpace = new Array1D<Complex<T>>(workSpaceSize);

            GenericLapack<T>.Geqrf(m, n, a, tau, workSpace,
               workSpaceSize, out info);
        }
        public override void QRUnitaryMultiply(MatrixOperationSide side,
            TransposeOperation trans, int m, int n, int k, Array2D<Complex<T>> a,
            Array1D<Complex<T>> tau, Array2D<Complex<T>> c, out int info)
        {
            // nq is n when side is Left and m otherwise. The Ilaenv option string is the side
            // character followed by the transpose character, and the block size it returns is
            // capped at 64. For example, side Left with n = 10 and an Ilaenv result of 100 gives
            // nb = 64 and lwork = 640. With nq = 0, the max keeps lwork at nb.
            int nq = side == MatrixOperationSide.Left ? n : m;
            int nb = Math.Min(64, GenericLapack<T>.Ilaenv(
                1, "?ormqr", ManagedLapack.ToChar(side).ToString() + ManagedLapack.ToChar(trans).ToString(), m, n, k, -1));
            int lwork = Math.Max(1, nq) * nb;

            Array1D<Complex<T>> work = new Array1D<Complex<T>>(lwork);

            GenericLapack<T>.Unmqr(side, trans, m, n, k, a,
                tau, c, work, lwork, out info);
        }
        /// <summary>
        /// Pass-through to Trtrs; only the stored triangle of a is used, as named by
        /// storedTriangle.
        /// </summary>
        public override void TriangularSolve(MatrixTriangle storedTriangle,
            TransposeOperation trans, MatrixDiagonal diag, int n, int nrhs,
            Array2D<Complex<T>> a, Array2D<Complex<T>> b, out int info)
        {
            GenericLapack<T>.Trtrs(storedTriangle, trans, diag,
                n, nrhs, a, b, out info);
        }
        /// <summary>
        /// Trtri overwrites a in place; no scratch space is allocated.
        /// </summary>
        public override void TriangularInvert(MatrixTriangle storedTriangle,
            MatrixDiagonal diag, int n, Array2D<Complex<T>> a, out int info)
        {
            GenericLapack<T>.Trtri(storedTriangle, diag,
                n, a, out info);
        }
        public override void TriangularEstimateCondition(
            Extreme.Mathematics.MatrixNorm norm, MatrixTriangle storedTriangle,
            MatrixDiagonal diag, int n, Array2D<Complex<T>> a, out T rcond,
            out int info)
        {
            // Trcon gets 2n complex and n real scratch elements.
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(2 * n);
            Array1D<T> rwork = new Array1D<T>(n);
            GenericLapack<T>.Trcon(norm,
               storedTriangle, diag, n, a, out rcond, work, rwork, out info);
        }

        /// <summary>
        /// Complex Cholesky factorisation and the two calls that follow it are direct pass-throughs
        /// to Potrf, Potri and Potrs.
        /// </summary>
        public override void CholeskyDecompose(MatrixTriangle storedTriangle,
            int n, Array2D<Complex<T>> a, out int info)
        {
            GenericLapack<T>.Potrf(storedTriangle, n, a, out info);
        }

        public override void CholeskyInvert(MatrixTriangle storedTriangle, int n,
            Array2D<Complex<T>> a, out int info)
        {
            GenericLapack<T>.Potri(storedTriangle, n, a, out info);
        }

        public override void CholeskySolve(MatrixTriangle storedTriangle, int n,
            int nrhs, Array2D<Complex<T>> a, Array2D<Complex<T>> b, out int info)
        {
            GenericLapack<T>.Potrs(storedTriangle, n, nrhs, a, b, out info);
        }

        public override void CholeskyEstimateCondition(MatrixTriangle storedTriangle,
           int n, Array2D<Complex<T>> a, T aNorm, out T rcond, out int info)
        {
            // Pocon gets 2n complex and n real scratch elements, with aNorm supplied by the
            // caller.
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(2 * n);
            Array1D<T> rwork = new Array1D<T>(n);
            GenericLapack<T>.Pocon(storedTriangle, n, a,
                aNorm, out rcond, work, rwork, out info);
        }

        public override void HermitianDecompose(MatrixTriangle storedTriangle,
            int n, Array2D<Complex<T>> a, Array1D<int> ipiv, out int info)
        {
            // The block size is requested for ?hetrf with the stored triangle character as the
            // option string. The Hetrf workspace is n times that block size.
            int blockSize = GenericLapack<T>.Ilaenv(
                1, "?hetrf", ManagedLapack.ToChar(storedTriangle).ToString(), n, -1, -1, -1);
            int workSpaceSize = n * blockSize;
            Array1D<Complex<T>> workSpace = new Array1D<Complex<T>>(workSpaceSize);
            GenericLapack<T>.Hetrf(storedTriangle, n, a,
                ipiv, workSpace, workSpaceSize, out info);
        }

        public override void HermitianSolve(MatrixTriangle storedTriangle,
           int n, int nrhs, Array2D<Complex<T>> a, Array1D<int> ipiv,
           Array2D<Complex<T>> b, out int info)
        {
            GenericLapack<T>.Hetrs(storedTriangle, n, nrhs, a,
                ipiv, b, out info);
        }

        public override void HermitianInvert(MatrixTriangle storedTriangle,
            int n, Array2D<Complex<T>> a, Array1D<int> ipiv, out int info)
        {
            // Hetri takes a fixed scratch array of n complex elements.
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(n);
            GenericLapack<T>.Hetri(storedTriangle, n, a,
                ipiv, work, out info);
        }

        public override void HermitianEstimateCondition(
            MatrixTriangle storedTriangle, int n, Array2D<Complex<T>> a,
            Array1D<int> ipiv, T anorm, out T rcond, out int info)
        {
            // Hecon uses only a complex scratch array of 2n elements, with no real one.
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(2 * n);
            GenericLapack<T>.Hecon(storedTriangle,
                n, a, ipiv, anorm, out rcond, work, out info);
        }

        public override void SingularValueDecompose(char jobz, int m, int n,
            Array2D<Complex<T>> a, Array1D<T> s, Array2D<Complex<T>> u,
            Array2D<Complex<T>> vt, out int info)
        {
            int mn = Math.Min(m, n);
            int lrwork, lwork;

            // rwork is sized here, not queried. It holds 5 * min(m, n) elements when jobz is 'N';
            // any other jobz uses the larger formula below.
            if (jobz == 'N')
            {
                lrwork = 5 * mn;
            }
            else
            {
                // Example: m = 4 and n = 3 give mn = 3, then max(5*3+7, 2*4+2*3+1) = max(22, 15) =
                // 22, so lrwork = 66.
                lrwork = mn * Math.Max(5 * mn + 7, 2 * Math.Max(m, n) + 2 * mn + 1);
            }
            Array1D<T> rwork = new Array1D<T>(lrwork);

            Array1D<int> iwork = new Array1D<int>(8 * mn);
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(1);
            // lwork = -1 turns the first Gesdd call into a workspace query that writes the needed
            // length to work[0]. rwork and iwork are already full size and are reused by the
            // second call.
            lwork = -1;

            GenericLapack<T>.Gesdd(jobz, m, n, a, s, u,
                vt, work, lwork, rwork, iwork, out info);

            // The reported length replaces the one-element work array. The second call then
            // performs the decomposition, and its info is the one returned.
            lwork = Operations<Complex<T>>.ToInt32(work[0]);
            work = new Array1D<Complex<T>>(lwork);

            GenericLapack<T>.Gesdd(jobz, m, n, a, s, u,
                vt, work, lwork, rwork, iwork, out info);
        }

        public override void HermitianEigenvalueDecompose(char jobz,
            MatrixTriangle uplo, int n, Array2D<Complex<T>> a, Array1D<T> w,
            out int info)
        {
            // All three scratch arrays start at length one, and all three lengths are passed as
            // -1. The first Heevd call therefore reports the sizes it needs in work[0], rwork[0]
            // and iwork[0].
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(1);
            Array1D<T> rwork = new Array1D<T>(1);
            Array1D<int> iwork = new Array1D<int>(1);
            GenericLapack<T>.Heevd(jobz, uplo, n, a, w,
                work, -1, rwork, -1, iwork, -1, out info);

            // The complex work length is read from the real part of work[0]. Each array is then
            // replaced with one of its reported size before the second call.
            int lwork = Operations<T>.ToInt32(work[0].Re);
            work = new Array1D<Complex<T>>(lwork);

            int lrwork = Operations<T>.ToInt32(rwork[0]);
            rwork = new Array1D<T>(lrwork);

            int liwork = iwork[0];
            iwork = new Array1D<int>(liwork);

            GenericLapack<T>.Heevd(jobz, uplo, n, a, w,
                work, lwork, rwork, lrwork, iwork, liwork, out info);
        }

        public override void EigenvalueDecompose(char jobvl, char jobvr,
            int n, Array2D<Complex<T>> a, Array1D<Complex<T>> w, Array2D<Complex<T>> vl,
            Array2D<Complex<T>> vr, out int info)
        {
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(1);
            // rwork is fixed at 2n real elements. Only work is queried with length -1, then
            // reallocated from the real part of work[0].
            Array1D<T> rwork = new Array1D<T>(2 * n);
            GenericLapack<T>.Geev(jobvl, jobvr, n, a, w,
                vl, vr, work, -1, rwork, out info);

            int lwork = Operations<T>.ToInt32(work[0].Re);
            work = new Array1D<Complex<T>>(lwork);

            GenericLapack<T>.Geev(jobvl, jobvr, n, a, w,
                vl, vr, work, lwork, rwork, out info);
        }

        public override void BandLUDecompose(int m, int n, int kl, int ku,
            Array2D<Complex<T>> ab, Array1D<int> ipiv, out int info)
        {
            // Band LU routines for complex data pass ab, kl and ku straight through to Gbtrf and
            // Gbtrs.
            GenericLapack<T>.Gbtrf(m, n, kl, ku, ab, ipiv, out info);
        }

        public override void BandLUSolve(TransposeOperation trans, int n, int kl,
            int ku, int nrhs, Array2D<Complex<T>> ab, Array1D<int> ipiv,
            Array2D<Complex<T>> b, out int info)
        {
            GenericLapack<T>.Gbtrs(trans, n, kl, ku, nrhs, ab, ipiv,
                b, out info);
        }

        public override void BandLUEstimateCondition(MatrixNorm norm, int n,
            int kl, int ku, Array2D<Complex<T>> ab, Array1D<int> ipiv, T anorm,
            out T rcond, out int info)
        {
            // Gbcon gets 2n complex and n real scratch elements.
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(2 * n);
            Array1D<T> rwork = new Array1D<T>(n);
            GenericLapack<T>.Gbcon(norm, n, kl, ku,
               ab, ipiv, anorm, out rcond, work, rwork, out info);
        }

        public override void BandCholeskyDecompose(MatrixTriangle uplo, int n,
            int kd, Array2D<Complex<T>> ab, out int info)
        {
            GenericLapack<T>.Pbtrf(uplo, n, kd, ab, out info);
        }

        public override void BandCholeskySolve(MatrixTriangle uplo, int n, int kd,
            int nrhs, Array2D<Complex<T>> ab, Array2D<Complex<T>> b, out int info)
        {
            GenericLapack<T>.Pbtrs(uplo, n, kd, nrhs, ab, b, out info);
        }

        public override void BandCholeskyEstimateCondition(MatrixTriangle uplo,
            int n, int kd, Array2D<Complex<T>> ab, T anorm, out T rcond, out int info)
        {
            // Pbcon gets 2n complex and n real scratch elements.
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(2 * n);
            Array1D<T> rwork = new Array1D<T>(n);
            GenericLapack<T>.Pbcon(uplo, n, kd,
                ab, anorm, out rcond, work, rwork, out info);
        }

        public override string Name
        {
            // Includes the runtime name of T; for example, with T as double this gives "Managed
            // code System.Double".
            get { return "Managed code " + typeof(T).ToString(); }
        }

        public override Platform Platform
        {
            get { return Platform.ManagedCode; }
        }

        /// <summary>
        /// Attaches the provider's decomposition operations for the real-valued overloads to use on
        /// large inputs. A null provider leaves any earlier attachment in place rather than
        /// clearing it.
        /// </summary>
        internal void SetCoreProvider(CoreProvider<T> provider)
        {
            if (provider != null)
            {
                this.nativeOperations = provider.DecompositionOperations;
            }
        }

        #region DecompositionOperations<T> Members


        public override void LUDecompose(int m, int n, Array2D<T> a, Array1D<int> ipiv, out int info)
        {
            // The measure is m * n. A 10 by 10 matrix gives 100, which does not exceed the default
            // limit, so it stays managed. An 11 by 10 matrix gives 110 and goes native when a
            // provider is attached.
            if (nativeOperations != null && m * n > threshold.Value)
                nativeOperations.LUDecompose(m, n, a, ipiv, out info);
            else
                GenericLapack<T>.Getrf(m, n, a, ipiv, out info);
        }

        public override void LUSolve(TransposeOperation trans, int n, int nrhs, Array2D<T> a, Array1D<int> ipiv, Array2D<T> b, out int info)
        {
            // The measure is n * n, independent of nrhs.
            if (nativeOperations != null && n * n > threshold.Value)
                nativeOperations.LUSolve(trans, n, nrhs, a, ipiv, b, out info);
            else
                GenericLapack<T>.Getrs(trans, n, nrhs, a, ipiv, b, out info);
        }

        public override void LUInvert(int n, Array2D<T> a, Array1D<int> ipiv, out int info)
        {
            // Here the measure is n alone. With the default limit, a 101 by 101 inverse goes
            // native while 100 by 100 stays managed. The managed path sizes the Getri workspace
            // exactly as the complex overload does.
            if (nativeOperations != null && n > threshold.Value)
            {
                nativeOperations.LUInvert(n, a, ipiv, out info);
                return;
            }

            int blockSize = GenericLapack<T>.Ilaenv(
                1, "?getri", "''", n, -1, -1, -1);
            int workSpaceSize = n * blockSize;
            Array1D<T> workSpace = new Array1D<T>(workSpaceSize);

            GenericLapack<T>.Getri(n, a, ipiv, workSpace, workSpaceSize, out info);
        }

        /// <summary>
        /// Never dispatches to native code. Gecon receives 4n real scratch elements and n integers.
        /// </summary>
        public override void LUEstimateCondition(Extreme.Mathematics.MatrixNorm norm, int n, Array2D<T> a, T anorm, out T rcond, out int info)
        {
            Array1D<T> work = new Array1D<T>(4 * n);
            Array1D<int> iwork = new Array1D<int>(n);

            GenericLapack<T>.Gecon(norm, n, a, anorm, out rcond, work, iwork, out info);
        }

        public override void QRDecompose(int m, int n, Array2D<T> a, Array1D<T> tau, out int info)
        {
            // Uses the same m * n measure as LUDecompose. The managed path gives Geqrf n times the
            // ?geqrf block size.
            if (nativeOperations != null && m * n > threshold.Value)
            {
                nativeOperations.QRDecompose(m, n, a, tau, out info);
                return;
            }

            int blockSize = GenericLapack<T>.Ilaenv(1, "?geqrf", "''", m, n, -1, -1);
            int workSpaceSize = n * blockSize;
            Array1D<T> workSpace = new Array1D<T>(workSpaceSize);

            GenericLapack<T>.Geqrf(m, n, a, tau, workSpace, workSpaceSize, out info);
        }

        public override void QRDecompose(int m, int n, Array2D<T> a, Array1D<int> jpvt, Array1D<T> tau, out int info)
        {
            if (nativeOperations != null && m * n > threshold.Value)
            {
                nativeOperations.QRDecompose(m, n, a, jpvt, tau, out info);
                return;
            }

            int lwork;
            // When m or n is zero, the workspace is a single element and Ilaenv is not called.
            if (Math.Min(m, n) == 0)
                lwork = 1;
            else
            {
                int blockSize = GenericLapack<T>.Ilaenv(1, "?geqrf", "''", m, n, -1, -1);
                // Example: n = 4 with a block size of 32 gives lwork = 8 + 5*32 = 168.
                lwork = 2 * n + (n + 1) * blockSize;
            }

            Array1D<T> work = new Array1D<T>(lwork);
            GenericLapack<T>.Geqp3(m, n, a, jpvt, tau, work, lwork, out info);
        }

        public override void QROrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<T> a, Array1D<T> tau, Array2D<T> c, out int info)
        {
            // Always managed. trans is first combined with the mask that Operations<T> defines for
            // T, and the masked value feeds both the Ilaenv option string and Ormqr. Workspace
            // sizing then matches the complex overload.
            trans &= Operations<T>.TransposeOperationMask;

            int nq = (side == MatrixOperationSide.Left) ? n : m;
            int nb = Math.Min(64, GenericLapack<T>.Ilaenv(1, "?ormqr", ManagedLapack.ToChar(side).ToString() + ManagedLapack.ToChar(trans).ToString(), m, n, k, -1));
            int lwork = Math.Max(1, nq) * nb;
            Array1D<T> work = new Array1D<T>(lwork);

            GenericLapack<T>.Ormqr(side, trans, m, n, k, a, tau, c, work, lwork, out info);
        }

        public override void SymmetricDecompose(MatrixTriangle storedTriangle, int n, Array2D<T> a, Array1D<int> ipiv, out int info)
        {
            // The symmetric family never dispatches to native code. Sytrf's workspace is n times
            // the ?sytrf block size, looked up with the stored triangle character.
            int blockSize = GenericLapack<T>.Ilaenv(1, "?sytrf", ManagedLapack.ToChar(storedTriangle).ToString(), n, -1, -1, -1);
            int workSpaceSize = n * blockSize;
            Array1D<T> workSpace = new Array1D<T>(workSpaceSize);

            GenericLapack<T>.Sytrf(storedTriangle, n, a, ipiv, workSpace, workSpaceSize, out info);
        }

        public override void SymmetricSolve(MatrixTriangle storedTriangle, int n, int nrhs, Array2D<T> a, Array1D<int> ipiv, Array2D<T> b, out int info)
        {
            GenericLapack<T>.Sytrs(storedTriangle, n, nrhs, a, ipiv, b, out info);
        }

        public override void SymmetricInvert(MatrixTriangle storedTriangle, int n, Array2D<T> a, Array1D<int> ipiv, out int info)
        {
            // Sytri takes a fixed scratch array of n elements.
            Array1D<T> work = new Array1D<T>(n);
            GenericLapack<T>.Sytri(storedTriangle, n, a, ipiv, work, out info);
        }

        public override void SymmetricEstimateCondition(MatrixTriangle storedTriangle, int n, Array2D<T> a, Array1D<int> ipiv, T anorm, out T rcond, out int info)
        {
            // Sycon gets 2n real and n integer scratch elements.
            Array1D<T> work = new Array1D<T>(2 * n);
            Array1D<int> iwork = new Array1D<int>(n);
            GenericLapack<T>.Sycon(storedTriangle, n, a, ipiv, anorm, out rcond, work, iwork, out info);
        }

        public override void TriangularInvert(MatrixTriangle storedTriangle, MatrixDiagonal diag, int n, Array2D<T> a, out int info)
        {
            // The measure is n cubed, computed in long. n = 4 gives 64 and stays managed; n = 5
            // gives 125 and goes native under the default limit.
            if (nativeOperations != null && n * (long)n * n > threshold.Value)
            {
                nativeOperations.TriangularInvert(storedTriangle, diag, n, a, out info);
                return;
            }
            GenericLapack<T>.Trtri(storedTriangle, diag, n, a, out info);
        }

        public override void TriangularSolve(MatrixTriangle storedTriangle, TransposeOperation trans, MatrixDiagonal diag, int n, int nrhs, Array2D<T> a, Array2D<T> b, out int info)
        {
            // The measure is n * n * nrhs. n = 10 with one right-hand side gives 100 and stays
            // managed; two right-hand sides give 200 and dispatch.
            if (nativeOperations != null && n * (long)n * nrhs > threshold.Value)
            {
                nativeOperations.TriangularSolve(storedTriangle, trans, diag, n, nrhs, a, b, out info);
                return;
            }
            GenericLapack<T>.Trtrs(storedTriangle, trans, diag, n, nrhs, a, b, out info);
        }

        public override void TriangularEstimateCondition(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag, int n, Array2D<T> a, out T rcond, out int info)
        {
            // The measure is n squared. The managed path passes plain arrays of 3n elements and n
            // integers to Trcon.
            if (nativeOperations != null && n * (long)n > threshold.Value)
            {
                nativeOperations.TriangularEstimateCondition(norm, storedTriangle, diag, n, a, out rcond, out info);
                return;
            }
            T[] work = new T[3 * n];
            int[] iwork = new int[n];
            GenericLapack<T>.Trcon(norm, storedTriangle, diag, n, a, out rcond, work, iwork, out info);
        }

        public override void CholeskyEstimateCondition(MatrixTriangle storedTriangle, int n, Array2D<T> a, T anorm, out T rcond, out int info)
        {
            // Uses the same n squared measure and the same 3n and n scratch sizes as
            // TriangularEstimateCondition.
            if (nativeOperations != null && n * (long)n > threshold.Value)
            {
                nativeOperations.CholeskyEstimateCondition(storedTriangle, n, a, anorm, out rcond, out info);
                return;
            }

            T[] work = new T[3 * n];
            int[] iwork = new int[n];
            GenericLapack<T>.Pocon(storedTriangle, n, a, anorm, out rcond, work, iwork, out info);
        }

        public override void CholeskyDecompose(MatrixTriangle storedTriangle, int n, Array2D<T> a, out int info)
        {
            // The measure is n cubed, as for TriangularInvert and CholeskyInvert.
            if (nativeOperations != null && n * (long)n * n > threshold.Value)
            {
                nativeOperations.CholeskyDecompose(storedTriangle, n, a, out info);
                return;
            }
            GenericLapack<T>.Potrf(storedTriangle, n, a, out info);
        }

        public override void CholeskyInvert(MatrixTriangle storedTriangle, int n, Array2D<T> a, out int info)
        {
            if (nativeOperations != null && n * (long)n * n > threshold.Value)
            {
                nativeOperations.CholeskyInvert(storedTriangle, n, a, out info);
                return;
            }
            GenericLapack<T>.Potri(storedTriangle, n, a, out info);
        }

        public override void CholeskySolve(MatrixTriangle storedTriangle, int n, int nrhs, Array2D<T> a, Array2D<T> b, out int info)
        {
            // The measure is n * n * nrhs, matching TriangularSolve.
            if (nativeOperations != null && n * (long)n * nrhs > threshold.Value)
            {
                nativeOperations.CholeskySolve(storedTriangle, n, nrhs, a, b, out info);
                return;
            }
            GenericLapack<T>.Potrs(storedTriangle, n, nrhs, a, b, out info);
        }

        public override void SingularValueDecompose(char jobz, int m, int n, Array2D<T> a, Array1D<T> s, Array2D<T> u, Array2D<T> vt, out int info)
        {
            // The measure is 10 * m * n in long, so 3 by 3 gives 90 and stays managed while 4 by 3
            // gives 120 and dispatches. The managed path runs Gesdd twice: first with lwork -1 to
            // learn the length from work[0], then with work of that length. iwork holds 8 * min(m,
            // n) entries for both calls.
            if (nativeOperations != null && 10L * m * n > threshold.Value)
            {
                nativeOperations.SingularValueDecompose(jobz, m, n, a, s, u, vt, out info);
                return;
            }
            Array1D<int> iwork = new Array1D<int>(8 * Math.Min(m, n));
            Array1D<T> work = new Array1D<T>(1);
            GenericLapack<T>.Gesdd(jobz, m, n, a, s, u, vt, work, -1, iwork, out info);
            int lwork = Operations<T>.ToInt32(work[0]);
            work = new Array1D<T>(lwork);

            GenericLapack<T>.Gesdd(jobz, m, n, a, s, u, vt, work, lwork, iwork, out info);
        }

        public override void BandLUDecompose(int m, int n, int kl, int ku, Array2D<T> ab, Array1D<int> ipiv, out int info)
        {
            // The measure is m * n * (kl + ku). A 10 by 10 band with kl = ku = 1 gives 200 and
            // dispatches. With kl + ku = 0 the measure is zero, so a purely diagonal band always
            // stays managed.
            if (nativeOperations != null && m * (long)n * (kl + ku) > threshold.Value)
            {
                nativeOperations.BandLUDecompose(m, n, kl, ku, ab, ipiv, out info);
                return;
            }
            GenericLapack<T>.Gbtrf(m, n, kl, ku, ab, ipiv, out info);
        }

        public override void BandLUSolve(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<T> ab, Array1D<int> ipiv, Array2D<T> b, out int info)
        {
            // The measure is n * nrhs * (kl + ku), so it is also zero for a purely diagonal band.
            if (nativeOperations != null && n * (long)nrhs * (kl + ku) > threshold.Value)
            {
                nativeOperations.BandLUSolve(trans, n, kl, ku, nrhs, ab, ipiv, b, out info);
                return;
            }
            GenericLapack<T>.Gbtrs(trans, n, kl, ku, nrhs, ab, ipiv, b, out info);
        }

        public override void BandLUEstimateCondition(MatrixNorm norm, int n, int kl, int ku, Array2D<T> ab, Array1D<int> ipiv, T anorm, out T rcond, out int info)
        {
            // The measure is n * (kl + ku). The managed path gives Gbcon 4n real and n integer
            // scratch elements.
            if (nativeOperations != null && n * (long)(kl + ku) > threshold.Value)
            {
                nativeOperations.BandLUEstimateCondition(norm, n, kl, ku, ab, ipiv, anorm, out rcond, out info);
                return;
            }
            T[] work = new T[4 * n];
            int[] iwork = new int[n];
            GenericLapack<T>.Gbcon(norm, n, kl, ku, ab, ipiv, anorm, out rcond, work, iwork, out info);
        }

        public override void BandTriangularSolve(MatrixTriangle storedTriangle, TransposeOperation trans, MatrixDiagonal diag, int n, int kd, int nrhs, Array2D<T> ab, Array2D<T> b, out int info)
        {
            // The measure is n * nrhs * kd; with kd = 0 the call always stays managed.
            if (nativeOperations != null && n * (long)nrhs * kd > threshold.Value)
            {
                nativeOperations.BandTriangularSolve(storedTriangle, trans, diag, n, kd, nrhs, ab, b, out info);
                return;
            }
            GenericLapack<T>.Tbtrs(storedTriangle, trans, diag, n, kd, nrhs, ab, b, out info);
        }

        public override void BandCholeskyDecompose(MatrixTriangle storedTriangle, int n, int kd, Array2D<T> ab, out int info)
        {
            // The measure is n * n * kd, so for example n = 20 with kd = 1 gives 400 and
            // dispatches.
            if (nativeOperations != null && n * (long)n * kd > threshold.Value)
            {
                nativeOperations.BandCholeskyDecompose(storedTriangle, n, kd, ab, out info);
                return;
            }
            GenericLapack<T>.Pbtrf(storedTriangle, n, kd, ab, out info);
        }

        public override void BandCholeskySolve(MatrixTriangle storedTriangle, int n, int kd, int nrhs, Array2D<T> ab, Array2D<T> b, out int info)
        {
            // The measure is n * nrhs * kd, as for BandTriangularSolve.
            if (nativeOperations != null && n * (long)nrhs * kd > threshold.Value)
            {
                nativeOperations.BandCholeskySolve(storedTriangle, n, kd, nrhs, ab, b, out info);
                return;
            }
            GenericLapack<T>.Pbtrs(storedTriangle, n, kd, nrhs, ab, b, out info);
        }

        public override void BandCholeskyEstimateCondition(MatrixTriangle storedTriangle, int n, int kd, Array2D<T> ab, T aNorm, out T rcond, out int info)
        {
            // The measure is n * n * kd. The managed path gives Pbcon 3n real and n integer
            // scratch elements.
            if (nativeOperations != null && n * (long)n * kd > threshold.Value)
            {
                nativeOperations.BandCholeskyEstimateCondition(storedTriangle, n, kd, ab, aNorm,
                    out rcond, out info);
                return;
            }
            T[] work = new T[3 * n];
            int[] iwork = new int[n];
            GenericLapack<T>.Pbcon(storedTriangle, n, kd, ab, aNorm, out rcond, work, iwork, out info);
        }

        public override void SymmetricEigenvalueDecompose(char jobz, MatrixTriangle storedTriangle, int n, Array2D<T> a, Array1D<T> w, out int info)
        {
            // Both lengths stay at one when n is 0 or 1. This method never dispatches to native
            // code.
            int liwork = 1;
            int lwork = 1;

            if (n > 1)
            {
                // jobz 'V' sets liwork = 5n+3 and lwork = 1+6n+2n^2; for example, n = 3 gives 18
                // and 37. Any other jobz sets lwork = 2n+1 and leaves liwork at one.
                if (jobz == 'V')
                {
                    liwork = 5 * n + 3;
                    lwork = 6 * n + 2 * n * n + 1;
                }
                else
                {
                    lwork = 2 * n + 1;
                }

                // lwork is then raised to at least 2n plus the ?syevd block size from Ilaenv.
                lwork = Math.Max(lwork, 2 * n + GenericLapack<T>.Ilaenv(
                    1, "?syevd", ManagedLapack.ToChar(storedTriangle).ToString(), n, -1, -1, -1));
            }

            Array1D<int> iwork = new Array1D<int>(liwork);
            Array1D<T> work = new Array1D<T>(lwork);

            GenericLapack<T>.Syevd(jobz, storedTriangle, n, a, w, work, lwork, iwork, liwork, out info);
        }

        public override void EigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<T> a, Array1D<T> wr, Array1D<T> wi, Array2D<T> vl, Array2D<T> vr, out int info)
        {
            // The measure is n cubed. The managed path queries Geev with lwork -1, then
            // reallocates work from work[0] before the second call.
            if (nativeOperations != null && n * (long)n * n > threshold.Value)
            {
                nativeOperations.EigenvalueDecompose(jobvl, jobvr, n, a, wr, wi, vl, vr, out info);
                return;
            }
            Array1D<T> work = new Array1D<T>(1);

            GenericLapack<T>.Geev(jobvl, jobvr, n, a, wr, wi, vl, vr, work, -1, out info);

            int lwork = Operations<T>.ToInt32(work[0]);
            work = new Array1D<T>(lwork);

            GenericLapack<T>.Geev(jobvl, jobvr, n, a, wr, wi, vl, vr, work, lwork, out info);
        }
        #endregion
    }
}
