/*
 * Routes decomposition, solve, inversion, condition-estimate and eigen/SVD requests to either the
 * managed Lapack routines or a separately supplied hybrid implementation. Complex overloads always
 * go to Lapack. Most double overloads first check whether SetHybridImplementation has stored a
 * provider, then compare a size measure of the call (such as m * n or n cubed) with a shared
 * static threshold, and forward unchanged only when both hold. On the managed path, each method
 * allocates its work arrays on every call. Sizes come either from ILAENV block sizes, from fixed
 * formulas, or from a LAPACK workspace query (lwork = -1) followed by a second call. Static
 * helpers map enumeration values to LAPACK's one-character option codes and back, and provide
 * rounding and sign-transfer utilities.
 */
using Extreme.Collections;
using System;
using System.Linq;
using Extreme;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// A class implementing the linear algebra operations using a combination of
    /// hybrid implementations and managed implementations.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The <see cref="ManagedLapack"/> class provides an implementation of the
    /// decomposition operations in the <see cref="DecompositionOperations{T}"/>
    /// class using the current .NET language.
    /// </para>
    /// <para>
    /// When a hybrid implementation has been set, operations on
    /// <see cref="double"/> data whose size exceeds a threshold are forwarded
    /// to the hybrid implementation. All other operations, including those on
    /// <see cref="Complex{T}"/> data, are executed in managed code.
    /// </para>
    /// <para>
    /// The reason for not always choosing the fastest implementation is that data
    /// move between memory areas managed by different parts of the system, with
    /// a considerable overhead in time. Because the cost of this operation is 
    /// roughly O(n), and the cost of operations like matrix multiplication is O(n^3),
    /// for sufficiently large matrices it is beneficial to preserve data in the
    /// same memory area through a sequence of operations. The overhead of data
    /// adaptation is compensated by the better performance of the algorithm.
    /// </para>
    /// </remarks>
    /// <threadsafety static="true" instance="true"/>
    public sealed class ManagedLapack : DecompositionOperations<double>
    {

        // The hybrid implementation. The managed implementation chooses the
        // implementation based on settings and matrix properties.
        DecompositionOperations<double, Complex<double>> hybridImplementation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedLapack"/> class.
        /// </summary>       
        internal ManagedLapack(int dummy)
            : base()
        {
        }

        /// <summary>
        /// Holds the size limit that the double overloads compare their cost measure against; every
        /// comparison in the class uses this single LU field, whatever the operation.
        /// </summary>
        internal struct Thresholds
        {
            /// <summary>
            /// Acts as a strict bound: a call is forwarded only when its measure is greater than
            /// this value, so a measure exactly equal to it stays managed.
            /// </summary>
            public long LU;

            public Thresholds(bool dummy)
            {
                // The flag selects one of two presets; the static field below passes false.
                if (dummy)
                {
                    // No product of the sizes can be greater than long.MaxValue, so with this
                    // preset every double overload stays on the managed path even when a hybrid
                    // implementation is set.
                    LU = long.MaxValue;
                }
                else
                {
                    // With 100, a 10 x 10 LU (m * n = 100) stays managed while an 11 x 10 LU (110)
                    // is forwarded when a hybrid implementation exists.
                    LU = 100;
                }
            }
        }

        // Thresholds above which the hybrid implementation is used.
        // Below the thresholds, the ManagedLapack implementation is used.
        static Thresholds thresholds = new Thresholds(false);

        #region IDecompositionOperations<double> Members

        /// <summary>
        /// The complex overloads from here to the end of the region have no threshold check; each
        /// calls the managed Lapack routine directly, allocating any workspace it needs fresh on
        /// every call.
        /// </summary>
        public override void LUDecompose(int m, int n, Array2D<Complex<double>> a, Array1D<int> ipiv,
            out int info)
        {
            // Managed implementation
            Lapack.LUDecompose(m, n, a, ipiv, out info);
        }

        public override void LUSolve(TransposeOperation trans, int n, int nrhs, Array2D<Complex<double>> a, Array1D<int> ipiv, Array2D<Complex<double>> b, out int info)
        {
            Lapack.LUSolve(trans, n, nrhs, a, ipiv, b, out info);
        }

        public override void LUInvert(int n, Array2D<Complex<double>> a, Array1D<int> ipiv, out int info)
        {
            // ILAENV with ispec 1 asks for the block size ZGETRI would use for an order-n matrix;
            // the dimension arguments it does not need are passed as -1.
            int ilaenv1 = Lapack.ILAENV(1, "ZGETRI", " ", n, -1, -1, -1);
            // Workspace is n times the block size; for example, n = 200 with a block size of 64
            // gives 12800 complex elements.
            int lwork = n * ilaenv1;
            Array1D<Complex<double>> work = new Array1D<Complex<double>>(lwork);
            Lapack.LUInvert(n, a, ipiv, work, lwork, out info);
        }

        public override void LUEstimateCondition(MatrixNorm norm, int n, Array2D<Complex<double>> a, double anorm, out double rcond, out int info)
        {
            // Condition estimation gets fixed scratch of 2n complex and 2n real entries, with no
            // workspace query.
            Array1D<Complex<double>> work = new Array1D<Complex<double>>(2 * n);
            Array1D<double> rwork = new Array1D<double>(2 * n);
            Lapack.LUEstimateCondition(norm, n, a, anorm, out rcond, work, rwork, out info);
        }

        public override void QRDecompose(int m, int n, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, out int info)
        {
            int ilaenv1 = Lapack.ILAENV(1, "ZGEQRF", " ", m, n, -1, -1);
            // lwork grows with the column count n only; m affects it only through the block size
            // ILAENV returns.
            int lwork = n * ilaenv1;
            Array1D<Complex<double>> work = new Array1D<Complex<double>>(lwork);
            Lapack.QRDecompose(m, n, a, tau, work, lwork, out info);
        }

        public override void QRUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array2D<Complex<double>> c, out int info)
        {
            // nq is the extent of C that the work array runs along: n columns when Q is applied
            // from the left, m rows when from the right.
            int nq = (side == MatrixOperationSide.Left) ? n : m;

        
            // The option string is the side code followed by the transpose code, for example "LC"
            // for Left with ConjugateTranspose; the returned block size is capped at 64.
            int nb = Math.Min(64, Lapack.ILAENV(1, "ZUNMQR",
                GetMatrixOperationSide(side).ToString() +
                GetTransposeOperation(trans).ToString(),
                m, n, k, -1));

            // Math.Max keeps lwork non-zero when nq is 0; for example, the Right side with m = 300
            // and a block size of 32 gives 300 * 32 = 9600 elements.
            int lwork = Math.Max(1, nq) * nb;

            Array1D<Complex<double>> work = new Array1D<Complex<double>>(lwork);
            Lapack.QRUnitaryMultiply(side, trans, m, n, k, a, tau, c, work, lwork, out info);

        }

        public override void TriangularSolve(MatrixTriangle storedTriangle, TransposeOperation trans, MatrixDiagonal diag, int n, int nrhs, Array2D<Complex<double>> a, Array2D<Complex<double>> b, out int info)
        {
            Lapack.TriangularSolve(storedTriangle, trans, diag, n, nrhs, a, b, out info);
        }

        public override void TriangularInvert(MatrixTriangle storedTriangle, MatrixDiagonal diag, int n, Array2D<Complex<double>> a, out int info)
        {
            Lapack.TriangularInvert(storedTriangle, diag, n, a, out info);
        }

        public override void TriangularEstimateCondition(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag, int n, Array2D<Complex<double>> a, out double rcond, out int info)
        {
            // Triangular condition estimation uses 2n complex and n real scratch entries, the same
            // shape as the Cholesky and band estimators below.
            Array1D<Complex<double>> work = new Array1D<Complex<double>>(2 * n);
            Array1D<double> rwork = new Array1D<double>(n);
            Lapack.TriangularEstimateCondition(norm, storedTriangle, diag, n, a, out rcond, work, rwork, out info);
        }

        public override void CholeskyDecompose(MatrixTriangle storedTriangle, int n, Array2D<Complex<double>> a, out int info)
        {
            Lapack.CholeskyDecompose(storedTriangle, n, a, out info);
        }

        public override void CholeskyInvert(MatrixTriangle storedTriangle, int n, Array2D<Complex<double>> a, out int info)
        {
            Lapack.CholeskyInvert(storedTriangle, n, a, out info);
        }

        public override void CholeskySolve(MatrixTriangle storedTriangle, int n, int nrhs, Array2D<Complex<double>> a, Array2D<Complex<double>> b, out int info)
        {
            Lapack.CholeskySolve(storedTriangle, n, nrhs, a, b, out info);
        }

        public override void CholeskyEstimateCondition(MatrixTriangle storedTriangle, int n, Array2D<Complex<double>> a, double aNorm, out double rcond, out int info)
        {
            Array1D<Complex<double>> work = new Array1D<Complex<double>>(2 * n);
            Array1D<double> rwork = new Array1D<double>(n);
            Lapack.CholeskyEstimateCondition(storedTriangle, n, a, aNorm, out rcond, work, rwork, out info);
        }

        public override void HermitianDecompose(MatrixTriangle storedTriangle, int n, Array2D<Complex<double>> a, Array1D<int> ipiv, out int info)
        {
            // The ZHETRF block size is queried with the stored-triangle code ('U' or 'L') as the
            // option string.
            int ilaenv1 = Lapack.ILAENV(1, "ZHETRF", GetMatrixTriangle(storedTriangle).ToString(), n, -1, -1, -1);
            int lwork = n * ilaenv1;
            Array1D<Complex<double>> work = new Array1D<Complex<double>>(lwork);
            
            Lapack.HermitianDecompose(storedTriangle, n, a, ipiv, work, lwork, out info);
        }

        public override void HermitianSolve(MatrixTriangle storedTriangle, int n, int nrhs, Array2D<Complex<double>> a, Array1D<int> ipiv, Array2D<Complex<double>> b, out int info)
        {
            Lapack.HermitianSolve(storedTriangle, n, nrhs, a, ipiv, b, out info);
        }

        public override void HermitianInvert(MatrixTriangle storedTriangle, int n, Array2D<Complex<double>> a, Array1D<int> ipiv, out int info)
        {
            // Hermitian inversion takes a fixed n-element complex workspace and receives no length
            // argument.
            Array1D<Complex<double>> work = new Array1D<Complex<double>>(n);
            Lapack.HermitianInvert(storedTriangle, n, a, ipiv, work, out info);
        }

        public override void HermitianEstimateCondition(MatrixTriangle storedTriangle, int n, Array2D<Complex<double>> a, Array1D<int> ipiv, double anorm, out double rcond, out int info)
        {
            Array1D<Complex<double>> work = new Array1D<Complex<double>>(2 * n);
            Lapack.HermitianEstimateCondition(storedTriangle, n, a, ipiv, anorm, out rcond, work, out info);
        }

        public override void SingularValueDecompose(char jobz, int m, int n, Array2D<Complex<double>> a, Array1D<double> s, Array2D<Complex<double>> u, Array2D<Complex<double>> vt, out int info)
        {
            // rwork and iwork are sized directly from m, n and jobz; only the complex work array
            // goes through a size query.
            int minMN = Math.Min(m, n);
            // For jobz 'N' this is 5 * min(m, n); otherwise, for m = 10 and n = 4, minMN = 4 and
            // max(27, 29) = 29, so lrwork = 116.
            int lrwork = ((jobz == 'N') ? (5 * minMN) : (minMN * Math.Max(5 * minMN + 7, 2 * Math.Max(m, n) + 2 * minMN + 1)));
            Array1D<double> rwork = new Array1D<double>(lrwork);
            // iwork needs 8 * min(m, n) integers regardless of jobz, e.g. 32 for a 10 x 4 matrix.
            Array1D<int> iwork = new Array1D<int>(8 * minMN);
            Array1D<Complex<double>> work = new Array1D<Complex<double>>(1);
            int lwork = -1;
            // Passing lwork = -1 is the LAPACK workspace query: nothing is decomposed, and the
            // optimal work length is written to work[0].
            Lapack.SingularValueDecompose(jobz, m, n, a, s, u, vt, work, -1, rwork, iwork, out info);
            // The length comes back in the real part of work[0] and is truncated to int; the
            // second call then performs the decomposition into s, u and vt.
            lwork = (int)work[0].Re;
            work = new Array1D<Complex<double>>(lwork);
            Lapack.SingularValueDecompose(jobz, m, n, a, s, u, vt, work, lwork, rwork, iwork, out info);
        }

        public override void HermitianEigenvalueDecompose(char jobz, MatrixTriangle storedTriangle, int n, Array2D<Complex<double>> a, Array1D<double> w, out int info)
        {
            // Each work array starts with one element, so the query call has a place to write its
            // optimal size.
            Array1D<Complex<double>> work = new Array1D<Complex<double>>(1);
            Array1D<double> rwork = new Array1D<double>(1);
            Array1D<int> iwork = new Array1D<int>(1);
            int lWork = -1, lrWork = -1, liWork = -1;
            // A single query call with all three lengths set to -1 reports every size at once, in
            // work[0].Re, rwork[0] and iwork[0].
            Lapack.HermitianEigenvalueDecompose(jobz, storedTriangle, n, a, w, work, -1, rwork, -1, iwork, -1, out info);
            lWork = (int)work[0].Re;
            work = new Array1D<Complex<double>>(lWork);
            lrWork = (int)rwork[0];
            rwork = new Array1D<double>(lrWork);
            liWork = iwork[0];
            iwork = new Array1D<int>(liWork);

            // The second call uses the same a and w and now performs the decomposition with the
            // allocated buffers.
            Lapack.HermitianEigenvalueDecompose(jobz, storedTriangle, n, a, w, work, lWork, rwork, lrWork, iwork, liWork, out info);
        }

        public override void EigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<Complex<double>> a, Array1D<Complex<double>> w, Array2D<Complex<double>> vl, Array2D<Complex<double>> vr, out int info)
        {
            Array1D<Complex<double>> work = new Array1D<Complex<double>>(1);
            // rwork is fixed at 2n real entries; only the complex work length is obtained by
            // query.
            Array1D<double> rwork = new Array1D<double>(2 * n);
            Lapack.EigenvalueDecompose(jobvl, jobvr, n, a, w, vl, vr, work, -1, rwork, out info);
            // The queried length is read from the real part of work[0] before work is replaced
            // with an array of that size.
            int lwork = (int)work[0].Re;
            work = new Array1D<Complex<double>>(lwork);
            Lapack.EigenvalueDecompose(jobvl, jobvr, n, a, w, vl, vr, work, lwork, rwork, out info);
        }

        public override void BandLUDecompose(int m, int n, int kl, int ku, Array2D<Complex<double>> ab, Array1D<int> ipiv, out int info)
        {
            Lapack.BandLUDecompose(m, n, kl, ku, ab, ipiv, out info);
        }

        public override void BandLUSolve(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<Complex<double>> ab, Array1D<int> ipiv, Array2D<Complex<double>> b, out int info)
        {
            Lapack.BandLUSolve(trans, n, kl, ku, nrhs, ab, ipiv, b, out info);
        }

        public override void BandLUEstimateCondition(MatrixNorm norm, int n, int kl, int ku, Array2D<Complex<double>> ab, Array1D<int> ipiv, double anorm, out double rcond, out int info)
        {
            Array1D<Complex<double>> work = new Array1D<Complex<double>>(2 * n);
            Array1D<double> rwork = new Array1D<double>(n);
            Lapack.BandLUEstimateCondition(norm, n, kl, ku, ab, ipiv, anorm, out rcond, work, rwork, out info);
        }

        public override void BandCholeskyDecompose(MatrixTriangle storedTriangle, int n, int kd, Array2D<Complex<double>> ab, out int info)
        {
            Lapack.BandCholeskyDecompose(storedTriangle, n, kd, ab, out info);
        }

        public override void BandCholeskySolve(MatrixTriangle storedTriangle, int n, int kd, int nrhs, Array2D<Complex<double>> ab, Array2D<Complex<double>> b, out int info)
        {
            Lapack.BandCholeskySolve(storedTriangle, n, kd, nrhs, ab, b, out info);
        }

        public override void BandCholeskyEstimateCondition(MatrixTriangle storedTriangle, int n, int kd, Array2D<Complex<double>> ab, double anorm, out double rcond, out int info)
        {
            Array1D<Complex<double>> work = new Array1D<Complex<double>>(2 * n);
            Array1D<double> rwork = new Array1D<double>(n);
            Lapack.BandCholeskyEstimateCondition(storedTriangle, n, kd, ab, anorm, out rcond, work, rwork, out info);
        }
        #endregion

        #region IDecompositionOperations<double> Members


        /// <summary>
        /// Gets the name of the linear algebra implementation.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> with the name of the linear algebra 
        /// implementation.
        /// </value>
        /// <remarks>
        /// <para>
        /// The <see cref="Name"/> property always returns a name that describes
        /// this implementation of LAPACK.
        /// </para>
        /// </remarks>
        public override string Name
        {
            // A constant that does not change when a hybrid implementation is attached, unlike
            // Platform.
            get { return "Managed implementation"; }
        }

        public override Platform Platform
        {
            get
            {
                // Reports Hybrid as soon as a provider has been stored, even for calls that fall
                // below the threshold and therefore run in managed code.
                return hybridImplementation != null ? Platform.Hybrid : Platform.Managed;
            }
        }

        #endregion


        /// <summary>
        /// Sets the hybrid implementation to use when a choice exists.
        /// </summary>
        /// <param name="implementationSelector">
        /// A <see cref="CoreProvider{T}"/> that supplies the hybrid decomposition
        /// operations. A <c>null</c> value leaves the current setting unchanged.
        /// </param>
        internal void SetHybridImplementation(CoreProvider<double> implementationSelector)
        {
            // A null argument is ignored, so once a hybrid implementation has been stored, this
            // method cannot clear it.
            if (implementationSelector != null)
                hybridImplementation = implementationSelector.DecompositionOperations;
        }

        #region IDecompositionOperations<double> Members

        /// <summary>
        /// LU factorization uses m * n as its measure.
        /// </summary>
        public override void LUDecompose(int m, int n, Array2D<double> a, Array1D<int> ipiv,
            out int info)
        {
            // The null check is evaluated first, so without a hybrid implementation the threshold
            // is never consulted.
            if ((hybridImplementation != null) &&
                (m * n > thresholds.LU))
            {
                hybridImplementation.LUDecompose(m, n, a, ipiv, out info);
            }
            else
            {
                Lapack.LUDecompose(m, n, a, ipiv, out info);
            }
        }

        /// <summary>
        /// Solves a system of linear equations with a general coefficient matrix whose
        /// LU decomposition exists.
        /// </summary>
        public override void LUSolve(TransposeOperation trans, int n, int nrhs, Array2D<double> a, Array1D<int> ipiv, Array2D<double> b, out int info)
        {
            if (hybridImplementation != null)
            {
                // The solve measure is n * n and ignores nrhs: n = 10 (100) stays managed, and n =
                // 11 (121) is forwarded.
                if (n * n > thresholds.LU)
                {
                    hybridImplementation.LUSolve(trans, n, nrhs, a, ipiv, b, out info);
                }
                else
                    Lapack.LUSolve(trans, n, nrhs, a, ipiv, b, out info);

            }
            else
            {
                Lapack.LUSolve(trans, n, nrhs, a, ipiv, b, out info);
            }
        }

        public override void LUInvert(int n, Array2D<double> a, Array1D<int> ipiv, out int info)
        {
            if (hybridImplementation != null)
            {
                // Inversion compares n itself with the threshold, so with the preset of 100 only
                // matrices of order 101 or more are forwarded.
                if (n > thresholds.LU)
                {
                    hybridImplementation.LUInvert(n, a, ipiv, out info);
                }
                else
                {
                    // The managed branch sizes the DGETRI workspace as n times its ILAENV block
                    // size; the branch without a hybrid implementation repeats the same steps.
                    int ilaenv1 = Lapack.ILAENV(1, "DGETRI", " ", n, -1, -1, -1);
                    int lwork = n * ilaenv1;
                    Array1D<double> work = new Array1D<double>(lwork);
                    Lapack.LUInvert(n, a, ipiv, work, lwork, out info);
                }
            }
            else
            {
                int ilaenv1 = Lapack.ILAENV(1, "DGETRI", " ", n, -1, -1, -1);
                int lwork = n * ilaenv1;
                Array1D<double> work = new Array1D<double>(lwork);
                Lapack.LUInvert(n, a, ipiv, work, lwork, out info);
            }
        }

        /// <summary>
        /// There is no hybrid branch here: the double LU condition estimate always runs Lapack with
        /// 4n real and n integer scratch entries.
        /// </summary>
        public override void LUEstimateCondition(MatrixNorm norm, int n, Array2D<double> a, double anorm, out double rcond, out int info)
        {
            Array1D<double> work = new Array1D<double>(4 * n);
            Array1D<int> iwork = new Array1D<int>(n);
            Lapack.LUEstimateCondition(norm, n, a, anorm, out rcond, work, iwork, out info);
        }


        public override void QRDecompose(int m, int n, Array2D<double> a, Array1D<double> tau, out int info)
        {
            if (hybridImplementation != null)
            {
                // QR uses m * n: a 20 x 5 matrix (100) stays managed, and a 21 x 5 matrix (105) is
                // forwarded.
                if (m * n > thresholds.LU)
                {
                    hybridImplementation.QRDecompose(m, n, a, tau, out info);
                }
                else
                {
                    int ilaenv1 = Lapack.ILAENV(1, "DGEQRF", " ", m, n, -1, -1);
                    // As in the complex overload, the workspace is n times the DGEQRF block size.
                    int lwork = n * ilaenv1;
                    Array1D<double> work = new Array1D<double>(lwork);
                    Lapack.QRDecompose(m, n, a, tau, work, lwork, out info);
                }
            }
            else
            {
                int ilaenv1 = Lapack.ILAENV(1, "DGEQRF", " ", m, n, -1, -1);
                int lwork = n * ilaenv1;
                Array1D<double> work = new Array1D<double>(lwork);
                Lapack.QRDecompose(m, n, a, tau, work, lwork, out info);
            }
        }


        /// <summary>
        /// This overload takes jpvt for column pivoting alongside tau and uses the same m * n
        /// measure as the unpivoted QR.
        /// </summary>
        public override void QRDecompose(int m, int n, Array2D<double> a, Array1D<int> jpvt, Array1D<double> tau, out int info)
        {
            if (hybridImplementation != null)
            {
                if (m * n > thresholds.LU)
                {
                    hybridImplementation.QRDecompose(m, n, a, jpvt, tau, out info);
                }
                else
                {
                    // When min(m, n) is 0, the workspace is a single element; otherwise it is 2n
                    // plus (n + 1) times the DGEQRF block size, e.g. n = 6 with a block size of 32
                    // gives 12 + 7 * 32 = 236.
                    int mn = Math.Min(m, n);
                    int lwork = mn != 0 ?
                        (2 * n + (n + 1) * Lapack.ILAENV(1, "DGEQRF", " ", m, n, -1, -1)) : 1;
                    Array1D<double> work = new Array1D<double>(lwork);
                    Lapack.QRDecompose(m, n, a, jpvt, tau, work, lwork, out info);
                }
            }
            else
            {
                int mn = Math.Min(m, n);
                int lwork = mn != 0 ?
                    (2 * n + (n + 1) * Lapack.ILAENV(1, "DGEQRF", " ", m, n, -1, -1)) : 1;
                Array1D<double> work = new Array1D<double>(lwork);
                Lapack.QRDecompose(m, n, a, jpvt, tau, work, lwork, out info);
            }
        }

        /// <summary>
        /// There is no hybrid branch: the orthogonal multiply always runs Lapack, even when a
        /// hybrid implementation is set.
        /// </summary>
        public override void QROrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<double> a, Array1D<double> tau, Array2D<double> c, out int info)
        {
            bool left = side == MatrixOperationSide.Left;
            int nq = left ? n : m;

            // Sizing matches the complex overload: the DORMQR block size for the side and
            // transpose codes, capped at 64, times max(1, nq).
            int nb = Math.Min(64, Lapack.ILAENV(1, "DORMQR",
                GetMatrixOperationSide(side).ToString() +
                GetTransposeOperation(trans).ToString(),
                m, n, k, -1));
            int lwork = Math.Max(1, nq) * nb;

            Array1D<double> work = new Array1D<double>(lwork);
            Lapack.QROrthogonalMultiply(side, trans, m, n, k, a, tau, c, work, lwork, out info);
        }

        /// <summary>
        /// The symmetric factorization, solve, inverse and condition estimate that follow have no
        /// hybrid branch and always call Lapack.
        /// </summary>
        public override void SymmetricDecompose(MatrixTriangle storedTriangle, int n, Array2D<double> a, Array1D<int> ipiv, out int info)
        {
            // The DSYTRF block size is queried for the stored triangle code, and the workspace is
            // n times that size.
            int ilaenv1 = Lapack.ILAENV(1, "DSYTRF", GetMatrixTriangle(storedTriangle).ToString(), n, -1, -1, -1);
            int lwork = n * ilaenv1;
            Array1D<double> work = new Array1D<double>(lwork);

            Lapack.SymmetricDecompose(storedTriangle, n, a, ipiv, work, lwork, out info);
        }

        public override void SymmetricSolve(MatrixTriangle storedTriangle, int n, int nrhs, Array2D<double> a, Array1D<int> ipiv, Array2D<double> b, out int info)
        {
            Lapack.SymmetricSolve(storedTriangle, n, nrhs, a, ipiv, b, out info);
        }

        public override void SymmetricInvert(MatrixTriangle storedTriangle, int n, Array2D<double> a, Array1D<int> ipiv, out int info)
        {
            // Symmetric inversion gets a fixed n-element workspace and no length argument.
            Array1D<double> work = new Array1D<double>(n);
            Lapack.SymmetricInvert(storedTriangle, n, a, ipiv, work, out info);
        }

        public override void SymmetricEstimateCondition(MatrixTriangle storedTriangle, int n, Array2D<double> a, Array1D<int> ipiv, double anorm, out double rcond, out int info)
        {
            // The symmetric condition estimate uses 2n real and n integer scratch entries.
            Array1D<double> work = new Array1D<double>(2 * n);
            Array1D<int> iwork = new Array1D<int>(n);
            Lapack.SymmetricEstimateCondition(storedTriangle, n, a, ipiv, anorm, out rcond, work, iwork, out info);
        }

        public override void TriangularInvert(MatrixTriangle storedTriangle, MatrixDiagonal diag, int n, Array2D<double> a, out int info)
        {
            // Triangular inversion measures n cubed; the cast to long makes the product 64-bit. n
            // = 4 gives 64 and stays managed, while n = 5 gives 125 and is forwarded.
            if ((hybridImplementation != null) &&
                ((long)n * n * n > thresholds.LU))
            {
                hybridImplementation.TriangularInvert(storedTriangle, diag, n, a, out info);
            }
            else
            {
                Lapack.TriangularInvert(storedTriangle, diag, n, a, out info);
            }
        }

        public override void TriangularSolve(MatrixTriangle storedTriangle, TransposeOperation trans, MatrixDiagonal diag, int n, int nrhs, Array2D<double> a, Array2D<double> b, out int info)
        {
            if (hybridImplementation != null)
            {
                // The measure is n * n * nrhs: n = 5 with one right-hand side is 25 (managed), and
                // n = 10 with two is 200 (forwarded).
                if ((long)n * n * nrhs > thresholds.LU)
                {
                    hybridImplementation.TriangularSolve(storedTriangle, trans, diag, n, nrhs, a, b, out info);
                }
                else
                {
                    Lapack.TriangularSolve(storedTriangle, trans, diag, n, nrhs, a, b, out info);
                }

            }
            else
            {
                Lapack.TriangularSolve(storedTriangle, trans, diag, n, nrhs, a, b, out info);
            }
        }

        public override void TriangularEstimateCondition(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag, int n, Array2D<double> a, out double rcond, out int info)
        {
            // Forwarding happens when n * n exceeds the threshold; the managed branch allocates
            // plain arrays of 3n doubles and n ints.
            if ((hybridImplementation != null) &&
                ((long)n * n > thresholds.LU))
            {
                hybridImplementation.TriangularEstimateCondition(norm, storedTriangle, diag, n, a, out rcond, out info);
            }
            else
            {
                double[] work = new double[3 * n];
                int[] iwork = new int[n];
                Lapack.TriangularEstimateCondition(norm, storedTriangle, diag, n, a, out rcond, work, iwork, out info);
            }
        }

        public override void CholeskyEstimateCondition(MatrixTriangle storedTriangle, int n, Array2D<double> a, double anorm, out double rcond, out int info)
        {
            // The same n * n measure and 3n double plus n int scratch are used for the Cholesky
            // condition estimate.
            if ((hybridImplementation != null) &&
                ((long)n * n > thresholds.LU))
            {
                hybridImplementation.CholeskyEstimateCondition(storedTriangle, n, a, anorm, out rcond, out info);
            }
            else
            {
                double[] work = new double[3 * n];
                int[] iwork = new int[n];
                Lapack.CholeskyEstimateCondition(storedTriangle, n, a, anorm, out rcond, work, iwork, out info);
            }
        }

        public override void CholeskyDecompose(MatrixTriangle storedTriangle, int n, Array2D<double> a, out int info)
        {
            // Cholesky factorization and inversion share the n-cubed measure used by triangular
            // inversion.
            if ((hybridImplementation != null) &&
                ((long)n * n * n > thresholds.LU))
            {
                hybridImplementation.CholeskyDecompose(storedTriangle, n, a, out info);
            }
            else
            {
                Lapack.CholeskyDecompose(storedTriangle, n, a, out info);
            }
        }

        public override void CholeskyInvert(MatrixTriangle storedTriangle, int n, Array2D<double> a, out int info)
        {
            if ((hybridImplementation != null) &&
                ((long)n * n * n > thresholds.LU))
            {
                hybridImplementation.CholeskyInvert(storedTriangle, n, a, out info);
            }
            else
            {
                Lapack.CholeskyInvert(storedTriangle, n, a, out info);
            }
        }

        public override void CholeskySolve(MatrixTriangle storedTriangle, int n, int nrhs, Array2D<double> a, Array2D<double> b, out int info)
        {
            // This uses the same n * n * nrhs measure as TriangularSolve.
            if ((hybridImplementation != null) &&
                ((long)n * n * nrhs > thresholds.LU))
            {
                hybridImplementation.CholeskySolve(storedTriangle, n, nrhs, a, b, out info);

            }
            else
            {
                Lapack.CholeskySolve(storedTriangle, n, nrhs, a, b, out info);
            }
        }


        public override void SingularValueDecompose(char jobz, int m, int n, Array2D<double> a, Array1D<double> s, Array2D<double> u, Array2D<double> vt, out int info)
        {
            // SVD multiplies its measure by 10, so a 3 x 3 matrix (90) stays managed and a 4 x 3
            // matrix (120) is forwarded.
            if ((hybridImplementation != null) &&
                (10 * (long)m * n > thresholds.LU))
            {
                hybridImplementation.SingularValueDecompose(jobz, m, n, a, s, u, vt, out info);
            }
            else
            {
                // The managed path uses an iwork of 8 * min(m, n), then the two-call pattern:
                // query with lwork = -1, read work[0], allocate and decompose.
                Array1D<int> iwork = new Array1D<int>(8 * Math.Min(m, n));
                Array1D<double> work = new Array1D<double>(1);
                Lapack.SingularValueDecompose(jobz, m, n, a, s, u, vt, work, -1, iwork, out info);
                // The queried size is truncated from the double in work[0] to an int.
                int lwork = (int)work[0];
                work = new Array1D<double>(lwork);
                Lapack.SingularValueDecompose(jobz, m, n, a, s, u, vt, work, lwork, iwork, out info);
            }
        }

        public override void BandLUDecompose(int m, int n, int kl, int ku, Array2D<double> ab, Array1D<int> ipiv, out int info)
        {
            // The band LU measure is m * n * (kl + ku); a purely diagonal band (kl = ku = 0) gives
            // 0 and always stays managed.
            if ((hybridImplementation != null) &&
                ((long)m * n * (kl + ku) > thresholds.LU))
            {
                hybridImplementation.BandLUDecompose(m, n, kl, ku, ab, ipiv, out info);
            }
            else
            {
                Lapack.BandLUDecompose(m, n, kl, ku, ab, ipiv, out info);
            }
        }

        public override void BandLUSolve(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<double> ab, Array1D<int> ipiv, Array2D<double> b, out int info)
        {
            // The band solve measure is n * nrhs * (kl + ku); unlike the dense LU solve, it grows
            // with the number of right-hand sides.
            if ((hybridImplementation != null) &&
                ((long)n * nrhs * (kl + ku) > thresholds.LU))
            {
                hybridImplementation.BandLUSolve(trans, n, kl, ku, nrhs, ab, ipiv, b, out info);
            }
            else
            {
                Lapack.BandLUSolve(trans, n, kl, ku, nrhs, ab, ipiv, b, out info);
            }
        }

        public override void BandLUEstimateCondition(MatrixNorm norm, int n, int kl, int ku, Array2D<double> ab, Array1D<int> ipiv, double anorm, out double rcond, out int info)
        {
            // The band condition estimate compares n * (kl + ku); for example, n = 50 with one
            // sub- and one superdiagonal gives 100 and stays managed.
            if ((hybridImplementation != null) &&
                ((long)n * (kl + ku) > thresholds.LU))
            {
                hybridImplementation.BandLUEstimateCondition(norm, n, kl, ku, ab, ipiv, anorm, out rcond, out info);
            }
            else
            {
                // The managed band estimator gets 4n doubles and n ints of scratch.
                double[] work = new double[4 * n];
                int[] iwork = new int[n];
                Lapack.BandLUEstimateCondition(norm, n, kl, ku, ab, ipiv, anorm, out rcond, work, iwork, out info);
            }
        }

        public override void BandTriangularSolve(MatrixTriangle storedTriangle, TransposeOperation trans, MatrixDiagonal diag, int n, int kd, int nrhs, Array2D<double> ab, Array2D<double> b, out int info)
        {
            // With kd = 0 the measure is 0, so a diagonal-only band triangle never forwards.
            if ((hybridImplementation != null) &&
                ((long)n * nrhs * kd > thresholds.LU))
            {
                hybridImplementation.BandTriangularSolve(storedTriangle, trans, diag, n, kd, nrhs, ab, b, out info);
            }
            else
            {
                Lapack.BandTriangularSolve(storedTriangle, trans, diag, n, kd, nrhs, ab, b, out info);
            }
        }

        public override void BandCholeskyDecompose(MatrixTriangle storedTriangle, int n, int kd, Array2D<double> ab, out int info)
        {
            // Band Cholesky factorization uses n * n * kd, while the band Cholesky solve below
            // uses n * nrhs * kd.
            if ((hybridImplementation != null) &&
                ((long)n * n * kd > thresholds.LU))
            {
                hybridImplementation.BandCholeskyDecompose(storedTriangle, n, kd, ab, out info);
            }
            else
            {
                Lapack.BandCholeskyDecompose(storedTriangle, n, kd, ab, out info);
            }
        }

        public override void BandCholeskySolve(MatrixTriangle storedTriangle, int n, int kd, int nrhs, Array2D<double> ab, Array2D<double> b, out int info)
        {
            if ((hybridImplementation != null) &&
                ((long)n * nrhs * kd > thresholds.LU))
            {
                hybridImplementation.BandCholeskySolve(storedTriangle, n, kd, nrhs, ab, b, out info);
            }
            else
            {
                Lapack.BandCholeskySolve(storedTriangle, n, kd, nrhs, ab, b, out info);
            }
        }

        public override void BandCholeskyEstimateCondition(MatrixTriangle storedTriangle, int n, int kd, Array2D<double> ab, double aNorm, out double rcond, out int info)
        {
            // The condition estimate reuses the n * n * kd measure of the band Cholesky
            // factorization.
            if ((hybridImplementation != null) &&
                ((long)n * n * kd > thresholds.LU))
            {
                hybridImplementation.BandCholeskyEstimateCondition(storedTriangle, n, kd, ab, aNorm, out rcond, out info);
            }
            else
            {
                // The managed branch uses 3n doubles and n ints, matching the dense Cholesky
                // estimator's scratch.
                double[] work = new double[3 * n];
                int[] iwork = new int[n];
                Lapack.BandCholeskyEstimateCondition(storedTriangle, n, kd, ab, aNorm, out rcond, work, iwork, out info);
            }

        }

        /// <summary>
        /// There is no hybrid branch here; unlike the complex Hermitian counterpart, the workspace
        /// lengths are computed from formulas instead of being queried.
        /// </summary>
        public override void SymmetricEigenvalueDecompose(char jobz, MatrixTriangle storedTriangle, int n, Array2D<double> a, Array1D<double> w, out int info)
        {
            int lwork = 1;
            int liwork = 1;
            // For n of 0 or 1, both lengths stay at 1.
            if (n > 1)
            {
                // With eigenvectors ('V'), liwork = 5n + 3 and lwork = 1 + 6n + 2n^2; for n = 10
                // these are 53 and 261.
                if (jobz == 'V')
                {
                    liwork = 5 * n + 3;
                    lwork = 6 * n + 2 * n * n + 1;
                }
                else
                {
                    // Any jobz other than 'V' takes this branch: lwork = 2n + 1 (21 for n = 10),
                    // and liwork stays 1.
                    lwork = 2 * n + 1;
                }

                // lwork is raised to at least 2n plus the DSYTRD block size for the stored
                // triangle; for n = 10 values-only with a block size of 32, max(21, 52) = 52.
                lwork = Math.Max(lwork, 2 * n + Lapack.ILAENV(1, "DSYTRD", GetMatrixTriangle(storedTriangle).ToString(), n, -1, -1, -1));
            }
            Array1D<int> iwork = new Array1D<int>(liwork);
            Array1D<double> work = new Array1D<double>(lwork);
            Lapack.SymmetricEigenvalueDecompose(jobz, storedTriangle, n, a, w, work, lwork, iwork, liwork, out info);
        }

        public override void EigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<double> a, Array1D<double> wr, Array1D<double> wi, Array2D<double> vl, Array2D<double> vr, out int info)
        {
            // The general eigenproblem forwards on n cubed, like triangular inversion.
            if ((hybridImplementation != null) &&
                ((long)n * n * n > thresholds.LU))
            {
                hybridImplementation.EigenvalueDecompose(jobvl, jobvr, n, a, wr, wi, vl, vr, out info);
            }
            else
            {
                Array1D<double> work = new Array1D<double>(1);
                // The managed path makes a workspace query with lwork = -1, then decomposes with
                // the size read from work[0] into wr, wi, vl and vr.
                Lapack.EigenvalueDecompose(jobvl, jobvr, n, a, wr, wi, vl, vr, work, -1, out info);
                int lwork = (int)work[0];
                work = new Array1D<double>(lwork);
                Lapack.EigenvalueDecompose(jobvl, jobvr, n, a, wr, wi, vl, vr, work, lwork, out info);
            }
        }
        #endregion

        #region Static utility functions for conversions among enumerations


        /// <summary>
        /// Changes the character at the specified position in a string.
        /// </summary>
        /// <param name="s">
        /// A <see cref="string"/> to modify.
        /// </param>
        /// <param name="index">
        /// A zero-based <see cref="int">32-bit signed integer</see> indicating which character
        /// to change.
        /// </param>
        /// <param name="replacement">
        /// A <see cref="char"/> to substitute for the character.
        /// </param>
        /// <returns>
        /// A <see cref="string"/> with the specified character changed.
        /// </returns>
        internal static string ReplaceChar(string s, int index, char replacement)
        {
            // Splices in one character: ReplaceChar("NTU", 1, 'C') returns "NCU"; an index past
            // the last character makes Substring throw ArgumentOutOfRangeException.
            return s.Substring(0, index) + replacement.ToString() + s.Substring(index + 1);
        }

        /// <summary>
        /// Replaces charCount characters starting at charIndex: ReplaceString("ABCDE", 1, 2, "xyz")
        /// gives "AxyzDE", and a charCount of 0 inserts without removing.
        /// </summary>
        internal static string ReplaceString(string s, int charIndex, int charCount, string stringSubstitute)
        {
            return s.Substring(0, charIndex) + stringSubstitute +
                s.Substring(charIndex + charCount);
        }

        /// <summary>
        /// Converts a <see cref="TransposeOperation"/> value to a 
        /// character.
        /// </summary>
        /// <param name="trans">
        /// A <see cref="TransposeOperation"/> value to convert.
        /// </param>
        /// <returns>
        /// A <see cref="char"/> that corresponds to the specified
        /// <see cref="TransposeOperation"/> value.
        /// </returns>
        internal static char GetTransposeOperation(TransposeOperation trans)
        {
            // Any value outside the three handled members becomes 'X', which
            // GetTransposeOperationEnum reads back as None.
            switch (trans)
            {
                case TransposeOperation.None:
                    return 'N';
                case TransposeOperation.Transpose:
                    return 'T';
                case TransposeOperation.ConjugateTranspose:
                    return 'C';
                default:
                    return 'X';
            }
        }

        /// <summary>
        /// Converts a <see cref="MatrixTriangle"/> value to a 
        /// character.
        /// </summary>
        /// <param name="storedTriangle">
        /// A <see cref="MatrixTriangle"/> value to convert.
        /// </param>
        /// <returns>
        /// A <see cref="char"/> that corresponds to the specified
        /// <see cref="MatrixTriangle"/> value.
        /// </returns>
        internal static char GetMatrixTriangle(MatrixTriangle storedTriangle)
        {
            // Anything other than Upper or Lower becomes 'X', and GetMatrixTriangleEnum maps 'X'
            // back to Both.
            switch (storedTriangle)
            {
                case MatrixTriangle.Upper:
                    return 'U';
                case MatrixTriangle.Lower:
                    return 'L';
                default:
                    return 'X';
            }
        }

        /// <summary>
        /// Converts a <see cref="MatrixDiagonal"/> value to a 
        /// character.
        /// </summary>
        /// <param name="diag">
        /// A <see cref="MatrixDiagonal"/> value to convert.
        /// </param>
        /// <returns>
        /// A <see cref="char"/> that corresponds to the specified
        /// <see cref="MatrixDiagonal"/> value.
        /// </returns>
        internal static char GetMatrixDiagonal(MatrixDiagonal diag)
        {
            // Unhandled values give 'X', which the reverse mapping below turns into
            // NonUnitDiagonal.
            switch (diag)
            {
                case MatrixDiagonal.NonUnitDiagonal:
                    return 'N';
                case MatrixDiagonal.UnitDiagonal:
                    return 'U';
                default:
                    return 'X';
            }
        }

        /// <summary>
        /// Converts a <see cref="MatrixOperationSide"/> value to a 
        /// character.
        /// </summary>
        /// <param name="side">
        /// A <see cref="MatrixOperationSide"/> value to convert.
        /// </param>
        /// <returns>
        /// A <see cref="char"/> that corresponds to the specified
        /// <see cref="MatrixOperationSide"/> value.
        /// </returns>
        internal static char GetMatrixOperationSide(MatrixOperationSide side)
        {
            // Unhandled values give 'X', which GetMatrixOperationSideEnum reads back as Left.
            switch (side)
            {
                case MatrixOperationSide.Left:
                    return 'L';
                case MatrixOperationSide.Right:
                    return 'R';
                default:
                    return 'X';
            }
        }

        /// <summary>
        /// Converts a <see cref="MatrixNorm"/> value to a 
        /// character.
        /// </summary>
        /// <param name="side">
        /// A <see cref="MatrixNorm"/> value to convert.
        /// </param>
        /// <returns>
        /// A <see cref="char"/> that corresponds to the specified
        /// <see cref="MatrixNorm"/> value.
        /// </returns>
        internal static char GetMatrixNorm(MatrixNorm side)
        {
            // The four handled norms map to 'M', 'F', 'O' and 'I'; other values give 'X', and this
            // class has no reverse mapping for norms.
            switch (side)
            {
                case MatrixNorm.Maximum:
                    return 'M';
                case MatrixNorm.Frobenius:
                    return 'F';
                case MatrixNorm.OneNorm:
                    return 'O';
                case MatrixNorm.InfinityNorm:
                    return 'I';
                default:
                    return 'X';
            }
        }

        /// <summary>
        /// Converts a character to a <see cref="TransposeOperation"/> value.
        /// </summary>
        /// <param name="trans">
        /// A <see cref="char"/> value to convert.
        /// </param>
        /// <returns>
        /// A <see cref="TransposeOperation"/> that corresponds to the specified
        /// characters.
        /// </returns>
        internal static TransposeOperation GetTransposeOperationEnum(char trans)
        {
            // Matching is case-sensitive: lower-case 't' or 'c' fall through to the default and
            // yield None.
            switch (trans)
            {
                case 'N':
                    return TransposeOperation.None;
                case 'T':
                    return TransposeOperation.Transpose;
                case 'C':
                    return TransposeOperation.ConjugateTranspose;
                default:
                    return TransposeOperation.None;
            }
        }

        /// <summary>
        /// Converts a character to a <see cref="MatrixTriangle"/> value.
        /// </summary>
        /// <param name="storedTriangle">
        /// A <see cref="char"/> value to convert.
        /// </param>
        /// <returns>
        /// A <see cref="MatrixTriangle"/> that corresponds to the specified
        /// characters.
        /// </returns>
        internal static MatrixTriangle GetMatrixTriangleEnum(char storedTriangle)
        {
            // Unlike the other reverse mappings, an unknown character yields Both rather than one
            // of the two specific values.
            switch (storedTriangle)
            {
                case 'L':
                    return MatrixTriangle.Lower;
                case 'U':
                    return MatrixTriangle.Upper;
                default:
                    return MatrixTriangle.Both;
            }
        }

        /// <summary>
        /// Converts a character to a <see cref="MatrixDiagonal"/> value.
        /// </summary>
        /// <param name="diag">
        /// A <see cref="char"/> value to convert.
        /// </param>
        /// <returns>
        /// A <see cref="MatrixDiagonal"/> that corresponds to the specified
        /// characters.
        /// </returns>
        internal static MatrixDiagonal GetMatrixDiagonalEnum(char diag)
        {
            // An unknown character yields NonUnitDiagonal, the same result as 'N'.
            switch (diag)
            {
                case 'N':
                    return MatrixDiagonal.NonUnitDiagonal;
                case 'U':
                    return MatrixDiagonal.UnitDiagonal;
                default:
                    return MatrixDiagonal.NonUnitDiagonal;
            }
        }

        /// <summary>
        /// Converts a character to a <see cref="MatrixOperationSide"/> value.
        /// </summary>
        /// <param name="side">
        /// A <see cref="char"/> value to convert.
        /// </param>
        /// <returns>
        /// A <see cref="MatrixOperationSide"/> that corresponds to the specified
        /// characters.
        /// </returns>
        internal static MatrixOperationSide GetMatrixOperationSideEnum(char side)
        {
            // An unknown character yields Left, the same result as 'L'.
            switch (side)
            {
                case 'L':
                    return MatrixOperationSide.Left;
                case 'R':
                    return MatrixOperationSide.Right;
                default:
                    return MatrixOperationSide.Left;
            }
        }

        #endregion

        #region Internal utilities

        /// <summary>
        /// Throws an exception that indicates in which LAPACK subroutine a
        /// failure occurred.
        /// </summary>
        /// <param name="subroutineName">
        /// A <see cref="string"/> value specifying the name of the LAPACK subroutine
        /// that was called.
        /// </param>
        /// <param name="info">
        /// An <see cref="int">32-bit signed integer</see> that indicates the 
        /// failure of the routine as returned from LAPACK.
        /// </param>
        internal static void DoCheckInfoValue(string subroutineName, int info)
        {
            // Throws without inspecting info, even when info is 0, so any test of info must happen
            // before this is called; the message carries the routine name and the code.
            throw new ArithmeticException(string.Format(
                "LAPACK error in routine '{0}', error code {1}", subroutineName, info));
        }

        #endregion

        #region Utility functions required by the LAPACK implementation

        /// <summary>
        /// Rounds half away from zero: 2.5 gives (int)3.0 = 3, -2.5 gives (int)-3.0 = -3, and 2.4
        /// gives 2; the int cast truncates toward zero, which is why 0.5 is added or subtracted
        /// according to the sign.
        /// </summary>
        internal static int Round(double value)
        {
            return (value >= 0) ? (int)(value + 0.5) : (int)(value - 0.5);
        }

        internal static int Round<T>(T x)
        {
            // half is obtained by applying ScaleByPowerOfTwo to One with exponent -1; x plus or
            // minus half is then converted with ToInt32, mirroring the double overload.
            T half = Operations<T>.ScaleByPowerOfTwo.Invoke(Operations<T>.One, -1);
            if (Operations<T>.GreaterThanOrEqual.Invoke(x, Operations<T>.Zero))
                return Operations<T>.ToInt32.Invoke(Operations<T>.Add.Invoke(x, half));
            else
                return Operations<T>.ToInt32.Invoke(Operations<T>.Subtract.Invoke(x, half));
        }
        internal static T SignTransfer<T>(T a, T b)
        {
            // Returns the magnitude of a with the sign of b; b equal to zero counts as
            // non-negative and gives the absolute value of a.
            if (Operations<T>.Compare.Invoke(b, Operations<T>.Zero) < 0)
                return Operations<T>.Negate.Invoke(Operations<T>.Abs.Invoke(a));
            else
                return Operations<T>.Abs.Invoke(a);
        }
        internal static double SignTransfer(double a, double b)
        {
            // SignTransfer(-3.0, 2.0) = 3.0 and SignTransfer(3.0, -2.0) = -3.0; b = -0.0 compares
            // >= 0 and gives +|a|, while a NaN b fails the test and gives -|a|.
            return ((b >= 0) ? Math.Abs(a) : -Math.Abs(a));
        }

        internal static float SignTransfer(float a, float b)
        {
            // This is the same rule in single precision, with -0.0f and NaN for b handled as in
            // the double overload.
            return ((b >= 0) ? Math.Abs(a) : -Math.Abs(a));
        }

        internal static Int32 SignTransfer(Int32 a, Int32 b)
        {
            // Math.Abs throws OverflowException for int.MinValue, so a = int.MinValue throws
            // whatever b is.
            return ((b >= 0) ? Math.Abs(a) : -Math.Abs(a));
        }
        #endregion
    }
}
