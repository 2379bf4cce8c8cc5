/*
 * Runs the matrix decomposition, solve, inversion, condition-estimate, eigenvalue and
 * singular-value operations of DecompositionOperations, for both real T and Complex<T>, by calling
 * static routines of GenericDecompositionOperations<T> after sizing any scratch arrays those
 * routines need. The Complex<T> overloads always run that managed code. Many real overloads first
 * check two things: whether SetParent has stored another DecompositionOperations instance, and
 * whether a size measure of the problem exceeds the shared static threshold of 100. If both hold,
 * the whole call is forwarded to that instance. Until SetParent receives a non-null parent, every
 * call stays in the managed routines. Where a routine reports its own workspace need, the code
 * calls it once with length -1, reads the size from the first work element, allocates that much
 * and calls again.
 */
#region Using directives

using System;
using System.Linq;
using Extreme.Collections;
using Extreme.Statistics;
using Extreme.Mathematics.Implementation;
using System.Reflection;

using Extreme.Mathematics.LinearAlgebra.Implementation;

#endregion

namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
{
    /// <summary>
    /// A generic (that is, completely managed) implementation of linear algebra algorithms.
    /// </summary>
    /// <typeparam name="T">
    /// The type operated upon. Typically, one of <see cref="Single"/>, <see cref="Double"/>, <see cref="Complex{T}"/> or <see cref="Complex{Single}"/>.</typeparam>
    /// <remarks>
    /// <para>
    /// This implementation only uses methods that are defined on all types of <typeparamref name="T"/>.
    /// </para>
    /// </remarks>
    public class GenericLapack<T> : DecompositionOperations<T, Complex<T>>
    {
        /// <summary>
        /// Provider that large real problems are forwarded to. It is null until SetParent receives
        /// a non-null parent, and while it is null every overload runs the managed routines.
        /// </summary>
        DecompositionOperations<T,Complex<T>> decompositionOperations;
        internal GenericLapack(int threadNumber) 
        { }

        /// <summary>
        /// Shared by all instances for the same T. It is built with neverSwitch false, so its
        /// threshold is 100, and each size test below compares its product against that value with
        /// a strict greater-than.
        /// </summary>
        private static LapackSettings settings = new LapackSettings(false);

        
        /// <summary>
        /// None of the Complex&lt;T&gt; overloads up to the Names region consult
        /// decompositionOperations; each calls the managed routine directly whatever the problem
        /// size. The factors and row pivots come back in a and ipiv, and the status in info.
        /// </summary>
        public override void LUDecompose(int m, int n, Array2D<Complex<T>> a, Array1D<int> ipiv, out int info)
        {
            GenericDecompositionOperations<T>.LU(m, n, a, ipiv, out info);
        }
        public override void LUSolve(TransposeOperation trans,
                                     int n, int nrhs, Array2D<Complex<T>> a, Array1D<int> ipiv,
                                     Array2D<Complex<T>> b, out int info)
        {
            // Expects a and ipiv as LUDecompose left them; b is overwritten with the solution for
            // its nrhs columns.
            GenericDecompositionOperations<T>.LU(trans, n, nrhs, a, ipiv, b, out info);
        }

        public override void LUInvert(int n, Array2D<Complex<T>> a, Array1D<int> ipiv, out int info)
        {
            // The block size is looked up under the routine key, with -1 in the unused dimension
            // slots. Workspace is n*nb elements, e.g. n=50 with nb=32 gives 1600.
            int nb = GenericDecompositionOperations<T>.GetBlockSize(1, "ZGETRI", " ", n, -1, -1, -1);
            int lwork = n * nb;
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(lwork);

            GenericDecompositionOperations<T>.LU(n, a, ipiv, work, lwork, out info);
        }
        public override void LUEstimateCondition(MatrixNorm norm, int n, Array2D<Complex<T>> a, T anorm, out T rcond, out int info)
        {
            // The scratch sizes depend only on n: 2n complex and 2n real values, e.g. 20 of each
            // for n=10.
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(2 * n);
            Array1D<T> rwork = new Array1D<T>(2 * n);

            GenericDecompositionOperations<T>.LU(norm, n, a, anorm, out rcond, work, rwork, out info);
        }

        public override void QRDecompose(int m, int n, Array2D<Complex<T>> a, Array1D<Complex<T>> tau, out int info)
        {
            // Workspace follows the column count, not the row count: m=200, n=50, nb=32 gives 1600
            // elements.
            int nb = GenericDecompositionOperations<T>.GetBlockSize(1, "ZGEQRF", " ", m, n, -1, -1);
            int lwork = n * nb;
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(lwork);

            GenericDecompositionOperations<T>.QR(m, n, a, tau, work, lwork, out info);
        }
        public override void QRUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<T>> a, Array1D<Complex<T>> tau, Array2D<Complex<T>> c, out int info)
        {
            // When Q is applied from the left, the workspace rows follow n, the columns of c; from
            // the right, they follow m. The block size from the lookup is capped at 64.
            int ldWork = side == MatrixOperationSide.Left ? n : m;
            int nb = Math.Min(64,
                GenericDecompositionOperations<T>.GetBlockSize(1, "ZUNMQR", side.ToStringCode().ToString() + trans.ToStringCode().ToString(), m, n, k, -1));

            // Max(1, ...) keeps the buffer non-empty when that dimension is 0. For example, left
            // side with n=30 and nb=32 gives 960 elements.
            int lwork = Math.Max(1, ldWork) * nb;
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(lwork);

            GenericDecompositionOperations<T>.QR(side, trans, m, n, k, a, tau, c, work, lwork, out info);
        }

        public override void TriangularSolve(MatrixTriangle storageTriangle, TransposeOperation trans, MatrixDiagonal diag,
                                             int n, int nrhs,
                                             Array2D<Complex<T>> a, Array2D<Complex<T>> b,
                                             out int info)
        {
            GenericDecompositionOperations<T>.Triangular(storageTriangle, trans, diag, n, nrhs, a, b, out info);
        }

        public override void TriangularInvert(MatrixTriangle storageTriangle, MatrixDiagonal diag, int n, Array2D<Complex<T>> a, out int info)
        {
            GenericDecompositionOperations<T>.Triangular(storageTriangle, diag, n, a, out info);
        }

        public override void TriangularEstimateCondition(MatrixNorm norm, MatrixTriangle storageTriangle, MatrixDiagonal diag, int n, Array2D<Complex<T>> a, out T rcond, out int info)
        {
            // Unlike the LU estimate, the real scratch here is n values, not 2n.
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(2 * n);
            Array1D<T> rwork = new Array1D<T>(n);

            GenericDecompositionOperations<T>.Triangular(norm, storageTriangle, diag, n, a, out rcond, work, rwork, out info);
        }

        public override void CholeskyDecompose(MatrixTriangle storageTriangle, int n, Array2D<Complex<T>> a, out int info)
        {
            // a holds the Hermitian matrix in the triangle named by storageTriangle, and the
            // factor is written over it.
            GenericDecompositionOperations<T>.Cholesky(storageTriangle, n, a, out info);
        }
        public override void CholeskyInvert(MatrixTriangle storageTriangle, int n, Array2D<Complex<T>> a, out int info)
        {
            GenericDecompositionOperations<T>.CholeskyInvert(storageTriangle, n, a, out info);
        }
        public override void CholeskySolve(MatrixTriangle storageTriangle, int n, int nrhs, Array2D<Complex<T>> a, Array2D<Complex<T>> b, out int info)
        {
            GenericDecompositionOperations<T>.CholeskySolve(storageTriangle, n, nrhs, a, b, out info);
        }
        public override void CholeskyEstimateCondition(MatrixTriangle storageTriangle, int n, Array2D<Complex<T>> a, T aNorm, out T rcond, out int info)
        {
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(2 * n);
            Array1D<T> rwork = new Array1D<T>(n);

            // Needs aNorm, the norm of the original matrix, because a by now holds the factor;
            // scratch is 2n complex and n real values.
            GenericDecompositionOperations<T>.Cholesky(storageTriangle, n, a, aNorm, out rcond, work, rwork, out info);
        }

        public override void HermitianDecompose(MatrixTriangle storageTriangle, int n, Array2D<Complex<T>> a, Array1D<int> ipiv, out int info)
        {
            // The triangle code is part of the lookup options, so upper and lower storage may
            // receive different block sizes.
            int nb = GenericDecompositionOperations<T>.GetBlockSize(1, "ZHETRF", storageTriangle.ToStringCode().ToString(), n, -1, -1, -1);
            int lwork = n * nb;
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(lwork);

            GenericDecompositionOperations<T>.HermitianDecompose(storageTriangle, n, a, ipiv, work, lwork, out info);
        }
        public override void HermitianSolve(MatrixTriangle storageTriangle, int n, int nrhs, Array2D<Complex<T>> a, Array1D<int> ipiv, Array2D<Complex<T>> b, out int info)
        {
            GenericDecompositionOperations<T>.Hermitian(storageTriangle, n, nrhs, a, ipiv, b, out info);
        }

        public override void HermitianInvert(MatrixTriangle storageTriangle, int n, Array2D<Complex<T>> a, Array1D<int> ipiv, out int info)
        {
            // Expects a and ipiv from HermitianDecompose; n complex values of scratch are enough
            // for the managed inverse.
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(n);
            GenericDecompositionOperations<T>.Hermitian(storageTriangle, n, a, ipiv, work, out info);
        }
        public override void HermitianEstimateCondition(MatrixTriangle storageTriangle, int n, Array2D<Complex<T>> a, Array1D<int> ipiv, T anorm, out T rcond, out int info)
        {
            // Only complex scratch of 2n is passed; this routine takes no real workspace.
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(2 * n);
            GenericDecompositionOperations<T>.Hermitian(storageTriangle, n, a, ipiv, anorm, out rcond, work, out info);
        }

        public override void SingularValueDecompose(char jobz, int m, int n, Array2D<Complex<T>> a, Array1D<T> s, Array2D<Complex<T>> u, Array2D<Complex<T>> vt, out int info)
        {
            int minMN = Math.Min(m, n);

            int lrwork;
            // Real workspace depends on whether vectors are requested. For m=6, n=4 (minMN=4): 'N'
            // gives 20; any other jobz gives 4*Max(27, 21) = 108.
            if (jobz == 'N')
                lrwork = 5 * minMN;
            else
                lrwork = minMN * Math.Max(5 * minMN + 7, 2 * Math.Max(m, n) + 2 * minMN + 1);
            Array1D<T> rwork = new Array1D<T>(lrwork);

            // Integer scratch is 8*minMN, e.g. 32 for a 6x4 matrix, for both calls.
            Array1D<int> iwork = new Array1D<int>(8 * minMN);

            // Workspace query: the first call gets a one-element work array and length -1, and the
            // required length is read back from work[0]. The routine must write it there for this
            // to size the second call.
            int lwork = -1;
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(1);
            GenericDecompositionOperations<T>.SingularValue(jobz, m, n, a, s, u, vt, work, -1, rwork, iwork, out info);
            // The size comes back as a Complex<T> value and is converted to int through the
            // complex operations.
            lwork = Operations<Complex<T>>.ToInt32(work[0]);
            work = new Array1D<Complex<T>>(lwork);

            // Same rwork and iwork as the query call; only work is replaced by the sized array.
            GenericDecompositionOperations<T>.SingularValue(jobz, m, n, a, s, u, vt, work, lwork, rwork, iwork, out info);
        }

        public override void HermitianEigenvalueDecompose(char jobz, MatrixTriangle uplo, int n, Array2D<Complex<T>> a, Array1D<T> w, out int info)
        {
            // Compute workspace.
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(1);
            // One-element rwork and iwork are enough for the query; each of the three lengths is
            // passed as -1 so all sizes are reported in one call.
            Array1D<T> rwork = new Array1D<T>(1);
            Array1D<int> iwork = new Array1D<int>(1);

            GenericDecompositionOperations<T>.HermitianEigenvalue(jobz, uplo, n, a, w, work, -1, rwork, -1, iwork, -1, out info);

            // The required sizes are read from the real part of work[0], from rwork[0] and from
            // iwork[0], and each buffer is then replaced at its own size.
            int lwork = Operations<T>.ToInt32(work[0].Re);
            work = new Array1D<Complex<T>>(lwork);
            int lrwork = Operations<T>.ToInt32(rwork[0]);
            rwork = new Array1D<T>(lrwork);
            int liwork = iwork[0];
            iwork = new Array1D<int>(liwork);

            // Perform the decomposition.
            GenericDecompositionOperations<T>.HermitianEigenvalue(jobz, uplo, n, a, w, work, lwork, rwork, lrwork, iwork, liwork, out info);
        }

        public override void EigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<Complex<T>> a, Array1D<Complex<T>> w, Array2D<Complex<T>> vl, Array2D<Complex<T>> vr, out int info)
        {
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(1);
            // rwork is fixed at 2n and shared by both calls; only the complex work array is sized
            // by the query.
            Array1D<T> rwork = new Array1D<T>(2 * n);
            GenericDecompositionOperations<T>.Eigenvalue(jobvl, jobvr, n, a, w, vl, vr, work, -1, rwork, out info);

            int lwork = Operations<T>.ToInt32(work[0].Re);

            work = new Array1D<Complex<T>>(lwork);
            GenericDecompositionOperations<T>.Eigenvalue(jobvl, jobvr, n, a, w, vl, vr, work, lwork, rwork, out info);
        }


        /// <summary>
        /// ab holds the matrix in band storage with kl sub-diagonals and ku super-diagonals; ipiv
        /// receives the row pivots.
        /// </summary>
        public override void BandLUDecompose(int m, int n, int kl, int ku, Array2D<Complex<T>> ab, Array1D<int> ipiv, out int info)
        {
            GenericDecompositionOperations<T>.BandLU(m, n, kl, ku, ab, ipiv, out info);
        }
        public override void BandLUSolve(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<Complex<T>> ab, Array1D<int> ipiv, Array2D<Complex<T>> b, out int info)
        {
            GenericDecompositionOperations<T>.BandLU(trans, n, kl, ku, nrhs, ab, ipiv, b, out info);
        }

        public override void BandLUEstimateCondition(MatrixNorm norm, int n, int kl, int ku, Array2D<Complex<T>> ab, Array1D<int> ipiv, T anorm, out T rcond, out int info)
        {
            // Scratch here is 2n complex and n real values, sized from n alone and not from the
            // bandwidth.
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(2 * n);
            Array1D<T> rwork = new Array1D<T>(n);
            GenericDecompositionOperations<T>.BandLU(norm, n, kl, ku, ab, ipiv, anorm, out rcond, work, rwork, out info);
        }

        public override void BandCholeskyDecompose(MatrixTriangle uplo, int n, int kd, Array2D<Complex<T>> ab, out int info)
        {
            GenericDecompositionOperations<T>.BandCholesky(uplo, n, kd, ab, out info);
        }
        public override void BandCholeskySolve(MatrixTriangle uplo, int n, int kd, int nrhs, Array2D<Complex<T>> ab, Array2D<Complex<T>> b, out int info)
        {
            GenericDecompositionOperations<T>.BandCholesky(uplo, n, kd, nrhs, ab, b, out info);
        }
        public override void BandCholeskyEstimateCondition(MatrixTriangle uplo, int n, int kd, Array2D<Complex<T>> ab, T anorm, out T rcond, out int info)
        {
            Array1D<Complex<T>> work = new Array1D<Complex<T>>(2 * n);
            Array1D<T> rwork = new Array1D<T>(n);

            GenericDecompositionOperations<T>.BandCholesky(uplo, n, kd, ab, anorm, out rcond, work, rwork, out info);
        }


        #region Names
        /// <summary>
        /// Gets a string identifying the provider.
        /// </summary>
        public override string Name
        {
            get
            {
                // The text includes the runtime name of T, e.g. "Generic implementation for
                // System.Double" when T is Double.
                return "Generic implementation for " + typeof(T).ToString();
            }
        }

        /// <summary>
        /// Gets the architecture of the platform this provider uses.
        /// </summary>
        /// <value>
        /// Always <see cref="ProcessorArchitecture.MSIL"/>.
        /// </value>
        public override System.Reflection.ProcessorArchitecture Platform
        {
            get { return ProcessorArchitecture.MSIL; }
        }
        #endregion Names

        /// <summary>
        /// Only a non-null parent replaces the stored provider, so passing null leaves an earlier
        /// one in place. The parent's DecompositionOperations is read once here; later changes to
        /// that property are not picked up until SetParent is called again.
        /// </summary>
        internal void SetParent(CoreProvider<T> parent)
        {
            if (!ReferenceEquals(parent, null)) {
                this.decompositionOperations = parent.DecompositionOperations;
            }
        }

        /// <summary>
        /// The size measure is m*n: 10x11 gives 110 and is forwarded, while 10x10 gives 100 and
        /// stays managed.
        /// </summary>
        public override void LUDecompose(int m, int n, Array2D<T> a, Array1D<int> ipiv, out int info)
        {
            if (decompositionOperations != null 
                && m * n > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
            {
                decompositionOperations.LUDecompose(m, n, a, ipiv, out info);
            }
            else
                GenericDecompositionOperations<T>.LU(m, n, a, ipiv, out info);
        }
        public override void LUSolve(TransposeOperation trans,
                                     int n, int nrhs, Array2D<T> a, Array1D<int> ipiv,
                                     Array2D<T> b, out int info)
        {
            // The measure is n*n, independent of nrhs: n=11 (121) is forwarded, and n=10 (100) is
            // not, however many right-hand sides there are.
            if (decompositionOperations != null
                && n * n > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
                decompositionOperations.LUSolve(trans, n, nrhs, a, ipiv, b, out info);
            else
                GenericDecompositionOperations<T>.LU(trans, n, nrhs, a, ipiv, b, out info);
        }

        public override void LUInvert(int n, Array2D<T> a, Array1D<int> ipiv, out int info)
        {
            // This test compares n itself with the threshold, so only n of 101 or more is
            // forwarded.
            if (decompositionOperations != null 
                && n > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
                decompositionOperations.LUInvert(n, a, ipiv, out info);
            else
            {
                // Same sizing as the complex inverse, keyed under the real routine name.
                int nb = GenericDecompositionOperations<T>.GetBlockSize(1, "DGETRI", " ", n, -1, -1, -1);
                int lwork = n * nb;
                Array1D<T> work = new Array1D<T>(lwork);

                GenericDecompositionOperations<T>.LU(n, a, ipiv, work, lwork, out info);
            }
        }
        public override void LUEstimateCondition(MatrixNorm norm, int n, Array2D<T> a, T anorm, out T rcond, out int info)
        {
            // Never forwarded. Scratch is 4n real values and n integers, e.g. 40 and 10 for n=10.
            Array1D<T> work = new Array1D<T>(4 * n);
            Array1D<int> iwork = new Array1D<int>(n);

            GenericDecompositionOperations<T>.LU(norm, n, a, anorm, out rcond, work, iwork, out info);
        }

        public override void QRDecompose(int m, int n, Array2D<T> a, Array1D<T> tau, out int info)
        {
            // Forwarded on m*n, as in LUDecompose; the block-size lookup and allocation happen
            // only on the managed path.
            if (decompositionOperations != null
                && m * n > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
            {
                decompositionOperations.QRDecompose(m, n, a, tau, out info);
            }
            else
            {
                int nb = GenericDecompositionOperations<T>.GetBlockSize(1, "DGEQRF", " ", m, n, -1, -1);
                int lwork = n * nb;
                Array1D<T> work = new Array1D<T>(lwork);

                GenericDecompositionOperations<T>.QR(m, n, a, tau, work, lwork, out info);
            }
        }
        public override void QRDecompose(int m, int n, Array2D<T> a, Array1D<int> jpvt, Array1D<T> tau, out int info)
        {
            // The early return keeps the workspace below from being built when the call is
            // forwarded.
            if (decompositionOperations != null
                && m * n > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
            {
                decompositionOperations.QRDecompose(m, n, a, jpvt, tau, out info);
                return;
            }

            int mn = Math.Min(m, n);
            int lwork;
            // An empty matrix (m or n zero) still gets a one-element buffer. Otherwise the size is
            // 2n+(n+1)*nb: n=10 with nb=32 gives 20+352 = 372.
            if (mn == 0)
                lwork = 1;
            else {
                int nb = GenericDecompositionOperations<T>.GetBlockSize(1, "DGEQRF", " ", m, n, -1, -1);
                lwork = 2 * n + (n + 1) * nb;
            }
            Array1D<T> work = new Array1D<T>(lwork);

            GenericDecompositionOperations<T>.QR(m, n, a, jpvt, tau, work, lwork, out info);
        }

        public override void QROrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<T> a, Array1D<T> tau, Array2D<T> c, out int info)
        {
            // Masking with TransposeOperation.Transpose drops every bit of the request outside
            // that value. Both the lookup code string and the managed routine see only the masked
            // value.
            trans = trans & TransposeOperation.Transpose;
            bool left = side == MatrixOperationSide.Left;
            int ldWork = left ? n : m;
            // This overload is never forwarded; the block size is capped at 64 as in the complex
            // version.
            int nb = Math.Min(64,
                GenericDecompositionOperations<T>.GetBlockSize(1, "DORMQR", side.ToStringCode().ToString() + trans.ToStringCode().ToString(), m, n, k, -1));
            // Max(1, ...) keeps the buffer non-empty when m or n is 0. For example, right side
            // with m=100 and nb=64 gives 6400 elements.
            int lwork = Math.Max(1, ldWork) * nb;
            Array1D<T> work = new Array1D<T>(lwork);

            GenericDecompositionOperations<T>.QR(side, trans, m, n, k, a, tau, c, work, lwork, out info);
        }

        public override void SymmetricDecompose(MatrixTriangle storageTriangle, int n, Array2D<T> a, Array1D<int> ipiv, out int info)
        {
            // The symmetric family is never forwarded; the block size is keyed by the triangle
            // code, and lwork is n*nb.
            int nb = GenericDecompositionOperations<T>.GetBlockSize(1, "DSYTRF", storageTriangle.ToStringCode().ToString(), n, -1, -1, -1);
            int lwork = n * nb;
            Array1D<T> work = new Array1D<T>(lwork);

            GenericDecompositionOperations<T>.SymmetricDecompose(storageTriangle, n, a, ipiv, work, lwork, out info);
        }
        public override void SymmetricSolve(MatrixTriangle storageTriangle, int n, int nrhs, Array2D<T> a, Array1D<int> ipiv, Array2D<T> b, out int info)
        {
            // Expects a and ipiv as SymmetricDecompose left them; b receives the solution.
            GenericDecompositionOperations<T>.Symmetric(storageTriangle, n, nrhs, a, ipiv, b, out info);
        }

        public override void SymmetricInvert(MatrixTriangle storageTriangle, int n, Array2D<T> a, Array1D<int> ipiv, out int info)
        {
            Array1D<T> work = new Array1D<T>(n);
            GenericDecompositionOperations<T>.Symmetric(storageTriangle, n, a, ipiv, work, out info);
        }
        public override void SymmetricEstimateCondition(MatrixTriangle storageTriangle, int n, Array2D<T> a, Array1D<int> ipiv, T anorm, out T rcond, out int info)
        {
            // Scratch is 2n real values and n integers, sized from n alone.
            Array1D<T> work = new Array1D<T>(2 * n);
            Array1D<int> iwork = new Array1D<int>(n);
            GenericDecompositionOperations<T>.Symmetric(storageTriangle, n, a, ipiv, anorm, out rcond, work, iwork, out info);
        }

        public override void TriangularInvert(MatrixTriangle storageTriangle, MatrixDiagonal diag, int n, Array2D<T> a, out int info)
        {
            // Forwarded on n*n*n, computed in long so large n cannot wrap the product (n=2000
            // gives 8,000,000,000). n=5 (125) is forwarded, n=4 (64) is not.
            if (!ReferenceEquals(decompositionOperations, null)) {
                if (((long)n) * n * n > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
                {
                    decompositionOperations.TriangularInvert(storageTriangle, diag, n, a, out info);
                    return;
                }
            }
            GenericDecompositionOperations<T>.Triangular(storageTriangle, diag, n, a, out info);
        }
        public override void TriangularSolve(MatrixTriangle storageTriangle, TransposeOperation trans, MatrixDiagonal diag,
                                             int n, int nrhs,
                                             Array2D<T> a, Array2D<T> b,
                                             out int info)
        {
            if (!ReferenceEquals(decompositionOperations, null))
            {
                // The measure is n*n*nrhs: n=4 with nrhs=7 gives 112 and is forwarded, while n=4
                // with nrhs=6 gives 96 and stays managed.
                if (((long)n) * n * nrhs > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
                {
                    decompositionOperations.TriangularSolve(storageTriangle, trans, diag, n, nrhs, a, b, out info);
                    return;
                }
            }
            GenericDecompositionOperations<T>.Triangular(storageTriangle, trans, diag, n, nrhs, a, b, out info);
        }
        public override void TriangularEstimateCondition(MatrixNorm norm, MatrixTriangle storageTriangle, MatrixDiagonal diag, int n, Array2D<T> a, out T rcond, out int info)
        {
            // The measure is n*n, so n=11 or more is forwarded.
            if (!ReferenceEquals(decompositionOperations, null) 
                && ((long)n) * n > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
            {
                decompositionOperations.TriangularEstimateCondition(norm, storageTriangle, diag, n, a, out rcond, out info);
                return;
            }

            // Plain arrays of 3n real values and n integers are passed on the managed path.
            T[] work = new T[3 * n];
            int[] iwork = new int[n];

            GenericDecompositionOperations<T>.Triangular(norm, storageTriangle, diag, n, a, out rcond, work, iwork, out info);
        }

        public override void CholeskyEstimateCondition(MatrixTriangle storageTriangle, int n, Array2D<T> a, T anorm, out T rcond, out int info)
        {
            if (!ReferenceEquals(decompositionOperations, null))
            {
                // Forwarded on n*n like the triangular estimate; a must already hold the Cholesky
                // factor and anorm the norm of the original matrix.
                if (((long)n) * n > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
                {
                    decompositionOperations.CholeskyEstimateCondition(storageTriangle, n, a, anorm, out rcond, out info);
                    return;
                }
            }
            T[] work = new T[3 * n];
            int[] iwork = new int[n];

            GenericDecompositionOperations<T>.Cholesky(storageTriangle, n, a, anorm, out rcond, work, iwork, out info);
        }
        public override void CholeskyDecompose(MatrixTriangle storageTriangle, int n, Array2D<T> a, out int info)
        {
            // Forwarded on n cubed, e.g. n=5 (125) but not n=4 (64).
            if (!ReferenceEquals(decompositionOperations, null) 
                && ((long)n) *  n * n > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
            {
                decompositionOperations.CholeskyDecompose(storageTriangle, n, a, out info);
                return;
            }

            GenericDecompositionOperations<T>.Cholesky(storageTriangle, n, a, out info);
        }
        public override void CholeskyInvert(MatrixTriangle storageTriangle, int n, Array2D<T> a, out int info)
        {
            // Same n-cubed test as the decomposition; a must hold the factor on entry.
            if (!ReferenceEquals(decompositionOperations, null)
                && ((long)n) * n * n > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
            {
                decompositionOperations.CholeskyInvert(storageTriangle, n, a, out info);
                return;
            }

            GenericDecompositionOperations<T>.CholeskyInvert(storageTriangle, n, a, out info);
        }
        public override void CholeskySolve(MatrixTriangle storageTriangle, int n, int nrhs, Array2D<T> a, Array2D<T> b, out int info)
        {
            // The measure is n*n*nrhs, as in TriangularSolve.
            if (!ReferenceEquals(decompositionOperations, null)
                && ((long)n) * n * nrhs > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
            {
                decompositionOperations.CholeskySolve(storageTriangle, n, nrhs, a, b, out info);
                return;
            }
            GenericDecompositionOperations<T>.Cholesky(storageTriangle, n, nrhs, a, b, out info);
        }

        public override void SingularValueDecompose(char jobz, int m, int n, Array2D<T> a, Array1D<T> s, Array2D<T> u, Array2D<T> vt, out int info)
        {
            if (!ReferenceEquals(decompositionOperations, null))
            {
                // The measure is ten times m*n: a 3x4 matrix gives 120 and is forwarded, while a
                // 2x5 matrix gives 100 and stays managed.
                if (((long)10) * m * n > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
                {
                    decompositionOperations.SingularValueDecompose(jobz, m, n, a, s, u, vt, out info);
                    return;
                }
            }

            // Integer scratch is 8*Min(m, n); unlike the complex version, there is no real side
            // array.
            Array1D<int> iwork = new Array1D<int>(8 * Math.Min(m, n));
            Array1D<T> work = new Array1D<T>(1);
            int lwork = -1;
            // Workspace query: length -1 with a one-element array, then the required length is
            // read from work[0] and a sized array is allocated for the real call.
            GenericDecompositionOperations<T>.SingularValue(jobz, m, n, a, s, u, vt, work, lwork, iwork, out info);

            lwork = Operations<T>.ToInt32(work[0]);
            work = new Array1D<T>(lwork);

            GenericDecompositionOperations<T>.SingularValue(jobz, m, n, a, s, u, vt, work, lwork, iwork, out info);
        }


        public override void BandLUDecompose(int m, int n, int kl, int ku, Array2D<T> ab, Array1D<int> ipiv, out int info)
        {
            if (!ReferenceEquals(decompositionOperations, null))
            {
                // The measure is m*n*(kl+ku). A 10x10 band with kl=ku=1 gives 200 and is
                // forwarded; a diagonal band (kl+ku=0) gives 0 and is never forwarded.
                if (((long)m) * n * (kl + ku) > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
                {
                    decompositionOperations.BandLUDecompose(m, n, kl, ku, ab, ipiv, out info);
                    return;
                }
            }
            GenericDecompositionOperations<T>.BandLU(m, n, kl, ku, ab, ipiv, out info);
        }
        public override void BandLUSolve(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<T> ab, Array1D<int> ipiv, Array2D<T> b, out int info)
        {
            if (!ReferenceEquals(decompositionOperations, null))
            {
                // The measure is n*nrhs*(kl+ku), so it grows with the number of right-hand sides
                // as well as the bandwidth.
                if (((long)n) * nrhs * (kl + ku) > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
                {
                    decompositionOperations.BandLUSolve(trans, n, kl, ku, nrhs, ab, ipiv, b, out info);
                    return;
                }
            }
            GenericDecompositionOperations<T>.BandLU(trans, n, kl, ku, nrhs, ab, ipiv, b, out info);
        }

        public override void BandLUEstimateCondition(MatrixNorm norm, int n, int kl, int ku, Array2D<T> ab, Array1D<int> ipiv, T anorm, out T rcond, out int info)
        {
            // The measure is only n*(kl+ku): n=60 with kl=ku=1 gives 120 and is forwarded.
            if (!ReferenceEquals(decompositionOperations, null)
                && ((long) n) * (kl + ku) > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
            {
                decompositionOperations.BandLUEstimateCondition(norm, n, kl, ku, ab, ipiv, anorm, out rcond, out info);
                return;
            }

            // Managed scratch is 4n real values and n integers, as in the dense LU estimate.
            T[] work = new T[4 * n];
            int[] iwork = new int[n];
            GenericDecompositionOperations<T>.BandLU(norm, n, kl, ku, ab, ipiv, anorm, out rcond, work, iwork, out info);
        }

        public override void BandTriangularSolve(MatrixTriangle storageTriangle, TransposeOperation trans, MatrixDiagonal diag, int n, int kd, int nrhs, Array2D<T> ab, Array2D<T> b, out int info)
        {
            if (!ReferenceEquals(decompositionOperations, null))
            {
                // The measure is n*nrhs*kd, so kd=0 (a diagonal matrix) is never forwarded.
                if (((long)n) * nrhs * kd > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
                {
                    decompositionOperations.BandTriangularSolve(storageTriangle, trans, diag, n, kd, nrhs, ab, b, out info);
                    return;
                }
            }
            GenericDecompositionOperations<T>.BandTriangular(storageTriangle, trans, diag, n, kd, nrhs, ab, b, out info);
        }

        public override void BandCholeskyDecompose(MatrixTriangle storageTriangle, int n, int kd, Array2D<T> ab, out int info)
        {
            if (!ReferenceEquals(decompositionOperations, null))
            {
                // The measure is n*n*kd: n=10 with kd=2 gives 200 and is forwarded, while kd=1
                // gives exactly 100 and stays managed.
                if (((long)n) * n * kd > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
                {
                    decompositionOperations.BandCholeskyDecompose(storageTriangle, n, kd, ab, out info);
                    return;
                }
            }
            GenericDecompositionOperations<T>.BandCholesky(storageTriangle, n, kd, ab, out info);
        }
        public override void BandCholeskySolve(MatrixTriangle storageTriangle, int n, int kd, int nrhs, Array2D<T> ab, Array2D<T> b, out int info)
        {
            if (!ReferenceEquals(decompositionOperations, null))
            {
                // Forwarded on n*nrhs*kd; ab must already hold the band Cholesky factor.
                if (((long)n) * nrhs * kd > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
                {
                    decompositionOperations.BandCholeskySolve(storageTriangle, n, kd, nrhs, ab, b, out info);
                    return;
                }
            }
            GenericDecompositionOperations<T>.BandCholesky(storageTriangle, n, kd, nrhs, ab, b, out info);
        }

        public override void BandCholeskyEstimateCondition(MatrixTriangle storageTriangle, int n, int kd, Array2D<T> ab, T aNorm, out T rcond, out int info)
        {
            // Same n*n*kd test as BandCholeskyDecompose; scratch below is 3n real values and n
            // integers.
            if (!ReferenceEquals(decompositionOperations, null)
                && ((long)n) * n * kd > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
            {
                decompositionOperations.BandCholeskyEstimateCondition(storageTriangle, n, kd, ab, aNorm, out rcond, out info);
                return;
            }

            T[] work = new T[3 * n];
            int[] iwork = new int[n];

            GenericDecompositionOperations<T>.BandCholesky(storageTriangle, n, kd, ab, aNorm, out rcond, work, iwork, out info);
        }

        public override void SymmetricEigenvalueDecompose(char jobz, MatrixTriangle storageTriangle, int n, Array2D<T> a, Array1D<T> w, out int info)
        {
            // This overload is never forwarded. For n of 0 or 1, both workspaces stay at one
            // element.
            int liwork = 1;
            int lwork = 1;
            if (n > 1)
            {
                // With vectors ('V'), n=10 gives liwork 5*10+3 = 53 and lwork 1+60+200 = 261.
                // Without vectors, lwork is 2n+1 and liwork stays 1.
                if (jobz == 'V') {
                    liwork = 5 * n + 3;
                    lwork = 1 + 6 * n + 2 * n * n;
                } else
                    lwork = 2 * n + 1;

                // lwork is raised to at least 2n plus the block size for the tridiagonal-reduction
                // key, e.g. 20+32 = 52 for n=10 with nb=32.
                lwork = Math.Max(lwork, 2 * n + GenericDecompositionOperations<T>.GetBlockSize(1, "DSYTRD", storageTriangle.ToStringCode().ToString(), n, -1, -1, -1));
            }
            Array1D<int> iwork = new Array1D<int>(liwork);
            Array1D<T> work = new Array1D<T>(lwork);

            GenericDecompositionOperations<T>.SymmetricEigenvalue(jobz, storageTriangle, n, a, w, work, lwork, iwork, liwork, out info);
        }

        public override void EigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<T> a, Array1D<T> wr, Array1D<T> wi, Array2D<T> vl, Array2D<T> vr, out int info)
        {
            // Forwarded on n cubed, e.g. n=5 but not n=4.
            if (!ReferenceEquals(decompositionOperations, null)
                && ((long)n) * n * n > GenericLapack<T>.settings.SwitchToManagedLapackThreshold)
            {
                decompositionOperations.EigenvalueDecompose(jobvl, jobvr, n, a, wr, wi, vl, vr, out info);
                return;
            }

            Array1D<T> work = new Array1D<T>(1);
            // Workspace query with length -1; the size read from work[0] allocates the array for
            // the second call, which writes the real and imaginary parts of the eigenvalues to wr
            // and wi.
            GenericDecompositionOperations<T>.Eigenvalue(jobvl, jobvr, n, a, wr, wi, vl, vr, work, -1, out info);

            int lwork = Operations<T>.ToInt32(work[0]);

            work = new Array1D<T>(lwork);
            GenericDecompositionOperations<T>.Eigenvalue(jobvl, jobvr, n, a, wr, wi, vl, vr, work, lwork, out info);
        }

        /// <summary>
        /// Holds the size limit that decides when real-valued calls are forwarded to the parent's
        /// provider.
        /// </summary>
        internal struct LapackSettings
        {
            /// <summary>
            /// A size product must be strictly greater than this value for a call to be forwarded.
            /// </summary>
            public long SwitchToManagedLapackThreshold;

            public LapackSettings(bool neverSwitch)
            {
                // long.MaxValue cannot be exceeded by any long product, so neverSwitch true turns
                // forwarding off entirely.
                if (neverSwitch)
                {
                    this.SwitchToManagedLapackThreshold = long.MaxValue;
                    return;
                }
                // With forwarding enabled the limit is 100, the value every size test in this
                // class compares against.
                this.SwitchToManagedLapackThreshold = 100L;
            }
        }
    }
}
