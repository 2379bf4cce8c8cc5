using System;
using Extreme.Providers;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
	/// <summary>
	/// Represents the Lapack provider.
	/// </summary>
	public sealed partial class ManagedLapack : DecompositionOperations<Double>
	{
		/// <summary>
		/// This stays null until SetCoreProvider is given a non-null provider. Only the real
		/// (Double) overrides consult it. The complex overrides always call the managed routines.
		/// </summary>
		DecompositionOperations<Double, Complex<Double>> operations;

		/// <summary>
		/// The info argument is not used; construction leaves operations null, so the instance
		/// starts purely managed.
		/// </summary>
		internal ManagedLapack(int info)
		{
		}

		internal struct CoreProviderParameters
		{
			public long Threshold;

			/// <summary>
			/// With useCore true, Threshold is Int64.MaxValue. No size measure can be greater than
			/// that, so every real call stays on the managed routines even when a core provider is
			/// set. With false, Threshold is 100 and larger problems go to the provider.
			/// </summary>
			public CoreProviderParameters(bool useCore)
			{
				if (useCore)
				{
					Threshold = Int64.MaxValue;
				}
				else
				{
					Threshold = 100;
				}
			}
		}

		/// <summary>
		/// Every size test below compares against this one shared value, built with false, so
		/// Threshold is 100. A real operation goes to the core provider only when its size measure
		/// is strictly greater than 100 and a provider has been set.
		/// </summary>
		static CoreProviderParameters parameters = new CoreProviderParameters(false);

		#region DecompositionOperations<Complex<Double>> Members

		/// <summary>
		/// LU factorization for complex general matrices.
		/// </summary>
		public override void LUDecompose(int m, int n, Array2D<Complex<Double>> a, Array1D<Int32> ipiv, out int info)
		{
			Routines.zgetrf(m, n, a, ipiv, out info);
		}

		/// <summary>
		/// Solution of a system of linear equations using the LU decomposition for complex general matrices.
		/// </summary>
		public override void LUSolve(TransposeOperation trans, int n, int nrhs, Array2D<Complex<Double>> a, Array1D<Int32> ipiv, Array2D<Complex<Double>> b, out int info)
		{
			Routines.zgetrs(trans, n, nrhs, a, ipiv, b, out info);
		}

		/// <summary>
		/// Matrix inversion based on the LU factorization for complex general matrices.
		/// </summary>
		public override void LUInvert(int n, Array2D<Complex<Double>> a, Array1D<Int32> ipiv, out int info)
		{
			// Same sizing as the real inverse: the block size from ilaenv times n, allocated once
			// with no workspace query.
			int nb = Routines.ilaenv(1, "ZGETRI", " ", n, -1, -1, -1);
			// For example, n = 50 with a block size of 32 gives lwork = 1600.
			int lwork = n * nb;
			Array1D<Complex<Double>> work = new Complex<Double>[lwork];
			Routines.zgetri(n, a, ipiv, work, lwork, out info);
		}

		/// <summary>
		/// Estimation of the reciprocal condition number of a complex general matrix, where the LU factorization has been computed.
		/// </summary>
		public override void LUEstimateCondition(MatrixNorm norm, int n, Array2D<Complex<Double>> a, double anorm, out double rcond, out int info)
		{
			// The condition estimator needs fixed workspaces sized from n, 2n complex and 2n real,
			// so no query call is made.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(2*n);
			Array1D<Double> rwork = new Array1D<Double>(2*n);
			Routines.zgecon(norm, n, a, anorm, out rcond, work, rwork, out info);
		}

		/// <summary>
		/// QR factorization for general complex matrices.
		/// </summary>
		public override void QRDecompose(int m, int n, Array2D<Complex<Double>> a, Array1D<Complex<Double>> tau, out int info)
		{
			// A one-element buffer is enough for the query call that follows. With lwork = -1 the
			// routine only reports the optimal workspace size in work[0] and does no
			// factorization.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(1);
			int lwork = -1;

			// This is the workspace query. It returns the size in work[0], and info from this call
			// is overwritten by the second call.
			Routines.zgeqrf(m, n, a, tau, work, lwork, out info);

			// For complex routines the size is held in the real part of work[0]; the cast to int
			// truncates any fraction.
			lwork = (int)work[0].Re;
			work = new Array1D<Complex<Double>>(lwork);

			// This is the actual factorization, with the same arguments and a workspace of exactly
			// the queried size. info reports this call only.
			Routines.zgeqrf(m, n, a, tau, work, lwork, out info);
		}

		/// <summary>
		/// RQ factorization for general complex matrices.
		/// </summary>
		public override void RQDecompose(int m, int n, Array2D<Complex<Double>> a, Array1D<Complex<Double>> tau, out int info)
		{
			// The RQ factorization uses the same two-call workspace query as QRDecompose: the
			// first call with lwork = -1 returns only the size, the second does the work.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(1);
			int lwork = -1;

			Routines.zgerqf(m, n, a, tau, work, lwork, out info);

			// The optimal size is read from the real part of work[0] and truncated to int.
			lwork = (int)work[0].Re;
			work = new Array1D<Complex<Double>>(lwork);

			Routines.zgerqf(m, n, a, tau, work, lwork, out info);
		}

		/// <summary>
		/// QL factorization for general complex matrices.
		/// </summary>
		public override void QLDecompose(int m, int n, Array2D<Complex<Double>> a, Array1D<Complex<Double>> tau, out int info)
		{
			// The QL factorization follows the same query-then-compute sequence as QRDecompose.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(1);
			int lwork = -1;

			Routines.zgeqlf(m, n, a, tau, work, lwork, out info);

			lwork = (int)work[0].Re;
			work = new Array1D<Complex<Double>>(lwork);

			Routines.zgeqlf(m, n, a, tau, work, lwork, out info);
		}

		/// <summary>
		/// LQ factorization for general complex matrices.
		/// </summary>
		public override void LQDecompose(int m, int n, Array2D<Complex<Double>> a, Array1D<Complex<Double>> tau, out int info)
		{
			// The LQ factorization follows the same query-then-compute sequence as QRDecompose.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(1);
			int lwork = -1;

			Routines.zgelqf(m, n, a, tau, work, lwork, out info);

			lwork = (int)work[0].Re;
			work = new Array1D<Complex<Double>>(lwork);

			Routines.zgelqf(m, n, a, tau, work, lwork, out info);
		}

		/// <summary>
		/// The unitary matrix of the QR factorization is multiplied with another matrix.
		/// </summary>
		public override void QRUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<Double>> a, Array1D<Complex<Double>> tau, Array2D<Complex<Double>> c, out int info)
		{
			// Applying the unitary factor uses the same two-call workspace query. The queried size
			// depends on side, m, n and k, so the query must use the same arguments as the real
			// call.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(1);
			int lwork = -1;

			Routines.zunmqr(side, trans, m, n, k, a, tau, c, work, lwork, out info);

			lwork = (int)work[0].Re;
			work = new Array1D<Complex<Double>>(lwork);

			Routines.zunmqr(side, trans, m, n, k, a, tau, c, work, lwork, out info);
		}

		/// <summary>
		/// The unitary matrix of the RQ factorization is multiplied with another matrix.
		/// </summary>
		public override void RQUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<Double>> a, Array1D<Complex<Double>> tau, Array2D<Complex<Double>> c, out int info)
		{
			// This is the same query-then-apply sequence as QRUnitaryMultiply, here for the RQ
			// factor.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(1);
			int lwork = -1;

			Routines.zunmrq(side, trans, m, n, k, a, tau, c, work, lwork, out info);

			lwork = (int) work[0].Re;
			work = new Array1D<Complex<Double>>(lwork);

			Routines.zunmrq(side, trans, m, n, k, a, tau, c, work, lwork, out info);
		}

		/// <summary>
		/// The unitary matrix of the QL factorization is multiplied with another matrix.
		/// </summary>
		public override void QLUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<Double>> a, Array1D<Complex<Double>> tau, Array2D<Complex<Double>> c, out int info)
		{
			// This is the same query-then-apply sequence as QRUnitaryMultiply, here for the QL
			// factor.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(1);
			int lwork = -1;

			Routines.zunmql(side, trans, m, n, k, a, tau, c, work, lwork, out info);

			lwork = (int)work[0].Re;
			work = new Array1D<Complex<Double>>(lwork);
			Routines.zunmql(side, trans, m, n, k, a, tau, c, work, lwork, out info);
		}

		/// <summary>
		/// The unitary matrix of the LQ factorization is multiplied with another matrix.
		/// </summary>
		public override void LQUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<Double>> a, Array1D<Complex<Double>> tau, Array2D<Complex<Double>> c, out int info)
		{
			// This is the same query-then-apply sequence as QRUnitaryMultiply, here for the LQ
			// factor.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(1);
			int lwork = -1;

			Routines.zunmlq(side, trans, m, n, k, a, tau, c, work, lwork, out info);

			lwork = (int)work[0].Re;
			work = new Array1D<Complex<Double>>(lwork);

			Routines.zunmlq(side, trans, m, n, k, a, tau, c, work, lwork, out info);
		}
		/// <summary>
		/// Solution of a system of equations with a (complex) triangular matrix.
		/// </summary>
		/// <param name="storedTriangle">The part of the matrix holding the triangular matrix.</param>
		/// <param name="trans">Specifies the form of the system of equations.</param>
		/// <param name="diag">Specifies whether or not the matrix is unit triangular.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="nrhs">The number of right-hand sides.</param>
		/// <param name="a">The triangular matrix.</param>
		/// <param name="b">Input: the matrix B. Output: the solution matrix X.</param>
		/// <param name="info">Status code.</param>
		public override void TriangularSolve(MatrixTriangle storedTriangle, TransposeOperation trans, MatrixDiagonal diag, int n, int nrhs, Array2D<Complex<Double>> a, Array2D<Complex<Double>> b, out int info)
		{
			Routines.ztrtrs(storedTriangle, trans, diag, n, nrhs, a, b, out info);
		}

		/// <summary>
		/// Inverse of a (complex) triangular matrix.
		/// </summary>
		/// <param name="storedTriangle">The part of the matrix holding the triangular matrix.</param>
		/// <param name="diag">Specifies whether or not the matrix is unit triangular.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">Input: the triangular matrix.
		/// Output: the inverse of the original matrix.</param>
		/// <param name="info">Output: status code.</param>
		public override void TriangularInvert(MatrixTriangle storedTriangle, MatrixDiagonal diag, int n, Array2D<Complex<Double>> a, out int info)
		{
			Routines.ztrtri(storedTriangle, diag, n, a, out info);
		}

		/// <summary>
		/// Estimation of the reciprocal condition number of a (complex) triangular matrix.
		/// </summary>
		public override void TriangularEstimateCondition(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag, int n, Array2D<Complex<Double>> a, out double rcond, out int info)
		{
			// The workspace is 2n complex plus n real elements, fixed sizes with no query.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(2*n);
			Array1D<Double> rwork = new Array1D<Double>(n);
			Routines.ztrcon(norm, storedTriangle, diag, n, a, out rcond, work, rwork, out info);
		}

		/// <summary>
		/// Cholesky factorization of a Hermitian positive definite matrix.
		/// </summary>
		/// <param name="storedTriangle">The triangle of the matrix that is (to be) stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">Input: the Hermitian matrix. Output: the decomposed matrix.</param>
		/// <param name="info">Status code.</param>
		public override void CholeskyDecompose(MatrixTriangle storedTriangle, int n, Array2D<Complex<Double>> a, out int info)
		{
			Routines.zpotrf(storedTriangle, n, a, out info);
		}

		/// <summary>
		/// Inverse of a Hermitian matrix, based on the Cholesky decomposition.
		/// </summary>
		/// <param name="storedTriangle">The part of the matrix holding the decomposed matrix.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">Input: the Cholesky decomposition. Output: the inverse.</param>
		/// <param name="info">Status code.</param>
		public override void CholeskyInvert(MatrixTriangle storedTriangle, int n, Array2D<Complex<Double>> a, out int info)
		{
			Routines.zpotri(storedTriangle, n, a, out info);
		}

		/// <summary>
		/// Solution of a Hermitian positive definite linear system, based on the Cholesky decomposition.
		/// </summary>
		/// <param name="storedTriangle">The part of the matrix holding the decomposed matrix.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="nrhs">The number of right-hand sides.</param>
		/// <param name="a">The Hermitian matrix.</param>
		/// <param name="b">Input: The matrix B. Output: The solution X.</param>
		/// <param name="info">Status code.</param>
		public override void CholeskySolve(MatrixTriangle storedTriangle, int n, int nrhs, Array2D<Complex<Double>> a, Array2D<Complex<Double>> b, out int info)
		{
			Routines.zpotrs(storedTriangle, n, nrhs, a, b, out info);
		}

		/// <summary>
		/// Estimation of the reciprocal condition number of a Hermitian positive definite matrix, based on the Cholesky decomposition.
		/// </summary>
		/// <param name="storedTriangle">The triangle of the matrix that has be stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">The matrix, where the Cholesky decomposition has been computed.</param>
		/// <param name="aNorm">The matrix norm of the original matrix.</param>
		/// <param name="rcond">The reciprocal condition number.</param>
		/// <param name="info">Status code.</param>
		public override void CholeskyEstimateCondition(MatrixTriangle storedTriangle, int n, Array2D<Complex<Double>> a, double aNorm, out double rcond, out int info)
		{
			// The workspace is 2n complex plus n real elements, fixed sizes with no query.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(2*n);
			Array1D<Double> rwork = new Array1D<Double>(n);
			Routines.zpocon(storedTriangle, n, a, aNorm, out rcond, work, rwork, out info);
		}


		/// <summary>
		/// Indefinite factorization of a Hermitian (complex) matrix.
		/// </summary>
		/// <param name="storedTriangle">Specifies which triangle of the matrix is stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">The Hermitian matrix.</param>
		/// <param name="ipiv">The pivot indices.</param>
		/// <param name="info">Status code.</param>
		public override void HermitianDecompose(MatrixTriangle storedTriangle, int n, Array2D<Complex<Double>> a, Array1D<Int32> ipiv, out int info)
		{
			// ilaenv takes the option as a string, so the single-character triangle code ('U' or
			// 'L') is turned into a one-letter string. The block size it returns may depend on
			// which triangle is stored.
			int nb = Routines.ilaenv(1, "ZHETRF", Encode(storedTriangle).ToString(), n, -1, -1, -1);
			// The workspace is n times the block size, sized up front rather than by a query call.
			int lwork = n * nb;
			Array1D<Complex<Double>> work = new Complex<Double>[lwork];
			Routines.zhetrf(storedTriangle, n, a, ipiv, work, lwork, out info);
		}

		/// <summary>
		/// Solution of a (complex) Hermitian system of linear equations using the indefinite decomposition.
		/// </summary>
		/// <param name="storedTriangle">Specifies which triangle of the matrix is stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="nrhs">The number of right-hand sides.</param>
		/// <param name="a">The Hermitian matrix.</param>
		/// <param name="ipiv">The pivot indices.</param>
		/// <param name="b">Input: The input matrix B; output: the solution matrix X.</param>
		/// <param name="info">Status code.</param>
		public override void HermitianSolve(MatrixTriangle storedTriangle, int n, int nrhs, Array2D<Complex<Double>> a, Array1D<Int32> ipiv, Array2D<Complex<Double>> b, out int info)
		{
			Routines.zhetrs(storedTriangle, n, nrhs, a, ipiv, b, out info);
		}

		/// <summary>
		/// Matrix inversion based on the indefinite decomposition of a Hermitian matrix.
		/// </summary>
		/// <param name="storedTriangle">Specifies which triangle of the matrix is stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">Input: the decomposed matrix. Output: the inverse.</param>
		/// <param name="ipiv">The pivot indices.</param>
		/// <param name="info">Status code.</param>
		public override void HermitianInvert(MatrixTriangle storedTriangle, int n, Array2D<Complex<Double>> a, Array1D<Int32> ipiv, out int info)
		{
			// The inverse from the indefinite factorization needs n complex workspace elements;
			// the size is fixed.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(n);
			Routines.zhetri(storedTriangle, n, a, ipiv, work, out info);
		}

		/// <summary>
		/// Estimation of the reciprocal condition number of a Hermitian matrix, based on its indefinite decomposition.
		/// </summary>
		/// <param name="storedTriangle">Specifies which triangle of the matrix is stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">The decomposed matrix.</param>
		/// <param name="ipiv">The pivot indices.</param>
		/// <param name="anorm">The 1-norm of the original matrix.</param>
		/// <param name="rcond">Output: the reciprocal condition number.</param>
		/// <param name="info">Status code.</param>
		public override void HermitianEstimateCondition(MatrixTriangle storedTriangle, int n, Array2D<Complex<Double>> a, Array1D<Int32> ipiv, double anorm, out double rcond, out int info)
		{
			// The workspace is 2n complex elements; this routine takes no real workspace.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(2*n);
			Routines.zhecon(storedTriangle, n, a, ipiv, anorm, out rcond, work, out info);
		}


		#endregion

		#region ISingularValueDecomposition<Double,Complex<Double>> Members

		/// <summary>
		/// Singular value decomposition of a complex matrix.
		/// </summary>
		/// <param name="jobz">Determines which part of the matrices is to be computed.</param>
		/// <param name="m">The number of rows of the decomposed matrix.</param>
		/// <param name="n">The number of columns of the decomposed matrix.</param>
		/// <param name="a">The matrix being decomposed.</param>
		/// <param name="s">(Output) Array of singular values. Length is the smaller of m and n.</param>
		/// <param name="u">Output: unitary matrix with the columns of the left singular vectors.</param>
		/// <param name="vt">Output: unitary matrix with the rows of the right singular vectors (transposed).</param>
		/// <param name="info">Status code.</param>
		public override void SingularValueDecompose(Char jobz, int m, int n, Array2D<Complex<Double>> a, Array1D<Double> s, Array2D<Complex<Double>> u, Array2D<Complex<Double>> vt, out int info)
		{
			// The real workspace of the complex SVD is sized from min(m,n) and max(m,n), not
			// queried.
			int minmn = Math.Min(m, n);
			// For example, with m = 5 and n = 3, minmn is 3. If jobz is 'N' this gives 5*3 = 15.
			// Otherwise it gives 3*max(22, 17) = 66.
			int lrwork = (jobz == 'N') ? 5*minmn : minmn*Math.Max(5*minmn+7, 2*Math.Max(m, n)+2*minmn+1);

			Array1D<Double> rwork = new Array1D<Double>(lrwork);
			// The integer workspace is 8*min(m,n); for a 5 by 3 matrix that is 24.
			Array1D<int> iwork = new Array1D<int>(8*minmn);

			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(1);
			int lwork = -1;

			// -1 is passed directly as lwork, so this call is only the complex workspace query.
			// rwork and iwork are already full size.
			Routines.zgesdd(jobz, m, n, a, s, u, vt, work, -1, rwork, iwork, out info);

			// work[0] is converted to double and then truncated to int to get the queried length.
			lwork = (int)(double)(double)work[0];
			work = new Array1D<Complex<double>>(lwork);

			Routines.zgesdd(jobz, m, n, a, s, u, vt, work, lwork, rwork, iwork, out info);

		}


		/// <summary>
		/// Generalized singular value decomposition of a complex matrix pair.
		/// </summary>
		/// <param name="jobu">Determines which part of U (m-by-m unitary matrix) is to be computed.</param>
		/// <param name="jobv">Determines which part of V (p-by-p unitary matrix) is to be computed.</param>
		/// <param name="jobq">Determines which part of Q (n-by-n unitary matrix) is to be computed.</param>
		/// <param name="m">The number of rows of the matrix A.</param>
		/// <param name="n">The number of columns of the matrices A and B.</param>
		/// <param name="p">The number of rows of the matrix B.</param>
		/// <param name="k">Output: the number of columns of the matrix (K; L).</param>
		/// <param name="l">Output: the number of columns of the matrix (K; L).</param>
		/// <param name="a">Input: The matrix A. Output: Details of the decomposition.</param>
		/// <param name="b">Input: The matrix B. Output: Details of the decomposition.</param>
		/// <param name="alpha">Output: see below.</param>
		/// <param name="beta">Output: see below.</param>
		/// <param name="u">Output: unitary matrix U (m-by-m).</param>
		/// <param name="v">Output: unitary matrix V (p-by-p).</param>
		/// <param name="q">Output: unitary matrix Q (n-by-n).</param>
		/// <param name="ipiv">Array of length n; pivot indices from the QR factorization.</param>
		/// <param name="info">Status code.</param>
		public override void GeneralizedSingularValueDecompose(Char jobu, Char jobv, Char jobq, int m, int n, int p, out int k, out int l, Array2D<Complex<Double>> a, Array2D<Complex<Double>> b, Array1D<Double> alpha, Array1D<Double> beta, Array2D<Complex<Double>> u, Array2D<Complex<Double>> v, Array2D<Complex<Double>> q, Array1D<Int32> ipiv, out int info)
		{
			// The real workspace 2n is fixed. Only the complex workspace is queried.
			Array1D<Double> rwork = new Array1D<Double>(2*n);
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(1);
			int lwork = -1;

			Routines.zggsvd(jobu, jobv, jobq, m, n, p, out k, out l, a, b, alpha, beta, u, v, q, work, lwork, rwork, ipiv, out info);
			// The optimal complex workspace length is read from the query call just made. Both
			// calls write k and l, and the second call's values are the ones returned.
			lwork = (int)(double)(double)work[0];
			work = new Array1D<Complex<Double>>(lwork);
			Routines.zggsvd(jobu, jobv, jobq, m, n, p, out k, out l, a, b, alpha, beta, u, v, q, work, lwork, rwork, ipiv, out info);
		}


		#endregion

		#region IEigenValueDecomposition<Complex<Double>> Members

		/// <summary>
		/// Eigenvalue and eigenvector decomposition of a Hermitian matrix.
		/// </summary>
		/// <param name="jobz">Specifies whether to compute the eigenvectors of the matrix.</param>
		/// <param name="storedTriangle">Specifies which triangle of the matrix is stored.</param>
		/// <param name="n">Input: the order of the matrix. Output: the number of eigenvalues found.</param>
		/// <param name="a">Input: The Hermitian matrix. Output: the eigenvectors.</param>
		/// <param name="w">Output: The eigenvalues.</param>
		/// <param name="info">Status code.</param>
		/// <remarks>For the non-compact storage scheme, n cannot be lower than 3.</remarks>
		public override void HermitianEigenvalueDecompose(Char jobz, MatrixTriangle storedTriangle, int n, Array2D<Complex<Double>> a, Array1D<Double> w, out int info)
		{
			// Three one-element buffers serve a combined query. All three lengths are passed as
			// -1, so a single call reports the sizes of work, rwork and iwork.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(1);
			Array1D<Double> rwork = new Array1D<Double>(1);
			Array1D<Int32> iwork = new Array1D<Int32>(1);

			Routines.zheevd(jobz, storedTriangle, n, a, w, work, -1, rwork, -1, iwork, -1, out info);
			// The sizes come back in element 0 of each buffer: the real part for work, a double
			// for rwork and an int for iwork.
			int lwork = (int)work[0].Re;
			work = new Array1D<Complex<Double>>(lwork);
			int lrwork = (int)rwork[0];
			rwork = new Array1D<Double>(lrwork);
			int liwork = iwork[0];
			iwork = new Array1D<int>(liwork);
			// The second call uses all three queried sizes together. If any one were left at -1,
			// the routine would treat this call as a query again.
			Routines.zheevd(jobz, storedTriangle, n, a, w, work, lwork, rwork, lrwork, iwork, liwork, out info);
		}


		/// <summary>
		/// Eigenvalue and eigenvector decomposition in the generalized form for a Hermitian definite pair or a Hermitian semidefinite pair of matrices.
		/// </summary>
		/// <param name="itype">Determines which problem is being solved.</param>
		/// <param name="jobz">Specifies whether or not to compute the eigenvectors.</param>
		/// <param name="uplo">Specifies which triangle of the matrices is stored.</param>
		/// <param name="n">The order of the matrices.</param>
		/// <param name="a">Input: The Hermitian matrix A. Output: see below.</param>
		/// <param name="b">Input: the Hermitian matrix B. Output: see below.</param>
		/// <param name="w">Output: the eigenvalues.</param>
		/// <param name="info">Status code.</param>
		public override void HermitianGeneralizedEigenvalueDecompose(int itype, Char jobz, MatrixTriangle uplo, int n, Array2D<Complex<Double>> a, Array2D<Complex<Double>> b, Array1D<Double> w, out int info)
		{
			// This uses the same combined three-buffer query as HermitianEigenvalueDecompose.
			Array1D<Int32> iwork = new Array1D<Int32>(1);
			Array1D<Double> rwork = new Array1D<Double>(1);
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(1);
			int lwork = -1;
			int lrwork = -1;
			int liwork = -1;

			// With lwork, lrwork and liwork all -1, this call only fills in the three sizes.
			Routines.zhegvd(itype, jobz, uplo, n, a, b, w, work, lwork, rwork, lrwork, iwork, liwork, out info);
			lwork = (int)(double)(double)work[0];
			work = new Array1D<Complex<Double>>(lwork);
			lrwork = (int)rwork[0];
			rwork = new Array1D<double>(lrwork);
			liwork = iwork[0];
			iwork = new Array1D<int>(liwork);
			Routines.zhegvd(itype, jobz, uplo, n, a, b, w, work, lwork, rwork, lrwork, iwork, liwork, out info);
		}


		/// <summary>
		/// Eigenvalue and eigenvector decomposition of a general complex matrix.
		/// </summary>
		/// <param name="jobvl">Determines whether or not to compute the left eigenvectors.</param>
		/// <param name="jobvr">Determines whether or not to compute the right eigenvectors.</param>
		/// <param name="n">Input: the order of the matrix. Output: the number of eigenvalues found.</param>
		/// <param name="a">Input: the (complex) matrix. Output: see below.</param>
		/// <param name="w">Output: the eigenvalues.</param>
		/// <param name="vl">Output: the (complex) left eigenvectors, if requested.</param>
		/// <param name="vr">Output: the (complex) right eigenvectors, if requested.</param>
		/// <param name="info">Status code.</param>
		public override void EigenvalueDecompose(Char jobvl, Char jobvr, int n, Array2D<Complex<Double>> a, Array1D<Complex<Double>> w, Array2D<Complex<Double>> vl, Array2D<Complex<Double>> vr, out int info)
		{
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(1);
			// The real workspace 2n is fixed; only the complex workspace is queried.
			Array1D<Double> rwork = new Array1D<Double>(2*n);
			Routines.zgeev(jobvl, jobvr, n, a, w, vl, vr, work, -1, rwork, out info);
			int lwork = (int)work[0].Re;
			work = new Array1D<Complex<Double>>(lwork);
			Routines.zgeev(jobvl, jobvr, n, a, w, vl, vr, work, lwork, rwork, out info);
		}


		/// <summary>
		/// Eigenvalue problem for complex matrices.
		/// </summary>
		/// <param name="jobvl">Determines whether or not to compute the left eigenvectors.</param>
		/// <param name="jobvr">Determines whether or not to compute the right eigenvectors.</param>
		/// <param name="n">Input: the order of the matrix. Output: the number of eigenvalues found.</param>
		/// <param name="a">The first (complex) matrix. Output: see below.</param>
		/// <param name="b">The second (complex) matrix. Output: see below.</param>
		/// <param name="alpha">(Output): The first part of the eigenvalues.</param>
		/// <param name="beta">(Output): The second parts of the eigenvalues.</param>
		/// <param name="vl">Output: the (complex) left eigenvectors, if requested.</param>
		/// <param name="vr">Output: the (complex) right eigenvectors, if requested.</param>
		/// <param name="info">Status code.</param>
		public override void GeneralizedEigenvalueDecompose(Char jobvl, Char jobvr, int n, Array2D<Complex<Double>> a, Array2D<Complex<Double>> b, Array1D<Complex<Double>> alpha, Array1D<Complex<Double>> beta, Array2D<Complex<Double>> vl, Array2D<Complex<Double>> vr, out int info)
		{
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(1);
			// The real workspace here is 8n, larger than for the single-matrix case; only the
			// complex workspace is queried.
			Array1D<Double> rwork = new Array1D<Double>(8*n);
			Routines.zggev(jobvl, jobvr, n, a, b, alpha, beta, vl, vr, work, -1, rwork, out info);
			int lwork = (int)work[0].Re;
			work = new Array1D<Complex<Double>>(lwork);
			Routines.zggev(jobvl, jobvr, n, a, b, alpha, beta, vl, vr, work, lwork, rwork, out info);
		}


		#endregion

		#region IBandMatrixOperations<Complex<Double>> Members

		/// <summary>
		/// LU factorization of a complex band matrix.
		/// </summary>
		public override void BandLUDecompose(int m, int n, int kl, int ku, Array2D<Complex<Double>> ab, Array1D<Int32> ipiv, out int info)
		{
			Routines.zgbtrf(m, n, kl, ku, ab, ipiv, out info);
		}

		/// <summary>
		/// Solution of a system of linear equations using the LU decomposition, where the matrix is a general complex band matrix.
		/// </summary>
		public override void BandLUSolve(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<Complex<Double>> ab, Array1D<Int32> ipiv, Array2D<Complex<Double>> b, out int info)
		{
			Routines.zgbtrs(trans, n, kl, ku, nrhs, ab, ipiv, b, out info);
		}

		/// <summary>
		/// Estimation of the reciprocal condition number of a complex general band matrix, where the LU factorization has been computed.
		/// </summary>
		public override void BandLUEstimateCondition(MatrixNorm norm, int n, int kl, int ku, Array2D<Complex<Double>> ab, Array1D<Int32> ipiv, double anorm, out double rcond, out int info)
		{
			// The workspace is 2n complex plus n real elements, fixed sizes for the band condition
			// estimate.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(2*n);
			Array1D<Double> rwork = new Array1D<Double>(n);
			Routines.zgbcon(norm, n, kl, ku, ab, ipiv, anorm, out rcond, work, rwork, out info);
		}

		/// <summary>
		/// Cholesky factorization of a Hermitian positive definite band matrix.
		/// </summary>
		/// <param name="storedTriangle">The triangle of the matrix that is stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="kd">The number of superdiagonals or subdiagonals, depending on the stored triangle.</param>
		/// <param name="ab">Input: the band matrix. Output: the Cholesky factor.</param>
		/// <param name="info">Status code.</param>
		public override void BandCholeskyDecompose(MatrixTriangle storedTriangle, int n, int kd, Array2D<Complex<Double>> ab, out int info)
		{
			Routines.zpbtrf(storedTriangle, n, kd, ab, out info);
		}

		/// <summary>
		/// Solution of a Hermitian positive definite system of linear equations using the Cholesky factorization, where the matrix is a band matrix.
		/// </summary>
		/// <param name="storedTriangle">The triangle of the matrix being stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="kd">The number of non-zero superdiagonals or subdiagonals, depending on the stored triangle.</param>
		/// <param name="nrhs">The number of right-hand sides.</param>
		/// <param name="ab">The band matrix.</param>
		/// <param name="b">Input: the matrix B of right-hand sides. Output: the solution matrix X.</param>
		/// <param name="info">Status code.</param>
		public override void BandCholeskySolve(MatrixTriangle storedTriangle, int n, int kd, int nrhs, Array2D<Complex<Double>> ab, Array2D<Complex<Double>> b, out int info)
		{
			Routines.zpbtrs(storedTriangle, n, kd, nrhs, ab, b, out info);
		}

		/// <summary>
		/// Estimation of the reciprocal condition number of a Hermitian positive definite band matrix, where the Cholesky decomposition has been computed.
		/// </summary>
		/// <param name="storedTriangle">The triangle of the matrix being stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="kd">The number of superdiagonals or subdiagonals, depending on the triangle being stored.</param>
		/// <param name="ab">The band matrix after the Cholesky decomposition.</param>
		/// <param name="anorm">The 1-norm of the original band matrix.</param>
		/// <param name="rcond">Output: reciprocal condition number.</param>
		/// <param name="info">Status code.</param>
		public override void BandCholeskyEstimateCondition(MatrixTriangle storedTriangle, int n, int kd, Array2D<Complex<Double>> ab, double anorm, out double rcond, out int info)
		{
			// The workspace is 2n complex plus n real elements, fixed sizes.
			Array1D<Complex<Double>> work = new Array1D<Complex<Double>>(2*n);
			Array1D<double> rwork = new Array1D<Double>(n);
			Routines.zpbcon(storedTriangle, n, kd, ab, anorm, out rcond, work, rwork, out info);
		}

		#endregion

		#region DecompositionOperations<Double> Members

		/// <summary>
		/// Gets the name of the algebra processing unit.
		/// </summary>
		public override string Name
		{
			// The name is the same whether or not a core provider is attached; Platform is what
			// tells the two cases apart.
			get { return "Managed implementation"; }
		}

		/// <summary>
		/// Gets the platform for the provider.
		/// </summary>
		public override Platform Platform
		{
			get
			{
				// This reports Hybrid as soon as a provider is attached, even though small
				// problems and the complex overloads still run managed.
				if (operations != null)
				{
					return Platform.Hybrid;
				}
				else
				{
					return Platform.Managed;
				}
			}
		}

		/// <summary>
		/// A null argument leaves the current operations unchanged. So this can attach a provider
		/// or replace one, but never detach one.
		/// </summary>
		internal void SetCoreProvider(CoreProvider<Double> coreProvider)
		{
			if (coreProvider != null)
			{
				operations = coreProvider.DecompositionOperations;
			}
		}

		/// <summary>
		/// LU factorization of a general matrix.
		/// </summary>
		/// <param name="m">Number of rows.</param>
		/// <param name="n">Number of columns.</param>
		/// <param name="a">Input: the matrix A. Output: the LU factorization.</param>
		/// <param name="ipiv">(int[0..Min(m,n)-1]): pivot indices.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th parameter had an illegal value; &gt; 0: U(i,i) = 0, where U is a factor of the partitioned matrix A</param>
		public override void LUDecompose(Int32 m, Int32 n, Array2D<double> a, Array1D<Int32> ipiv, out int info)
		{
			// The size measure is m*n, computed in int and then compared with the long Threshold.
			// It must be strictly greater: 20 by 10 gives 200 and is delegated, while 10 by 10
			// gives 100 and stays managed. An empty matrix always stays managed.
			if (operations != null && (m*n > parameters.Threshold))
			{
				operations.LUDecompose(m, n, a, ipiv, out info);
			}
			else
			{
				// This runs when no provider is attached or the matrix is at or below the
				// threshold. ipiv receives Min(m,n) pivot indices.
				Routines.dgetrf(m, n, a, ipiv, out info);
			}
		}


		/// <summary>
		/// Solution of a system of linear equations with a general square matrix based on the LU factorization.
		/// </summary>
		/// <param name="trans">Specifies the form of the system of equations.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="nrhs">The number of right-hand sides.</param>
		/// <param name="a">The LU decomposition of the matrix, as computed by <see cref="LUDecompose"/>.</param>
		/// <param name="ipiv">The pivot indices, as computed by <see cref="LUDecompose"/>.</param>
		/// <param name="b">Input: the matrix B. Output: the solution matrix X.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th parameter had an illegal value.</param>
		public override void LUSolve(TransposeOperation trans, Int32 n, Int32 nrhs, Array2D<double> a, Array1D<Int32> ipiv, Array2D<double> b, out int info)
		{
			// Only the matrix order counts here, not nrhs: n = 11 gives 121 and is delegated
			// whatever the number of right-hand sides.
			if (operations != null)
			{
				if (n*n > parameters.Threshold)
				{
					operations.LUSolve(trans, n, nrhs, a, ipiv, b, out info);
					return;
				}
			}

			// This path is also taken when a provider exists but n*n is at most Threshold. info
			// comes only from this call.
			Routines.dgetrs(trans, n, nrhs, a, ipiv, b, out info);
		}



		/// <summary>
		/// Computes the inverse of a general matrix, using the results of the LU decomposition.
		/// </summary>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">Input: the LU decomposition, as computed my <see cref="LUDecompose"/>. Output: the inverse of the original matrix.</param>
		/// <param name="ipiv">The pivot indices, as computed by <see cref="LUDecompose"/>.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th parameter had an illegal value; &gt; 0: U(i,i) = 0, and the matrix is singular and hence the inverse could not be computed.</param>
		public override void LUInvert(Int32 n, Array2D<double> a, Array1D<Int32> ipiv, out int info)
		{
			if (operations != null)
			{
				// Unlike the other real methods, the plain order n is compared, not a product.
				// With Threshold 100, an inverse goes to the provider only from n = 101 upward.
				if (n > parameters.Threshold)
				{
					operations.LUInvert(n, a, ipiv, out info);
					return;
				}
			}

			// ilaenv returns the block size the routine prefers for order n. The unused dimensions
			// are passed as -1 and the option string is a blank.
			int nb = Routines.ilaenv(1, "DGETRI", " ", n, -1, -1, -1);
			// The workspace is n times the block size. For example, n = 100 with a block size of
			// 64 gives 6400 elements. For n = 0 the array is empty.
			int lwork = n * nb;
			Array1D<double> work = new double[lwork];
			Routines.dgetri(n, a, ipiv, work, lwork, out info);
		}


		/// <summary>
		/// Computes an estimation of the reciprocal condition number of a general matrix, based on the LU factorization.
		/// </summary>
		/// <param name="norm">Specifies whether to return the reciprocal condition number of the 1-norm or the infinity norm of the matrix.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">The LU factorization of the matrix, as computed by <see cref="LUDecompose"/>.</param>
		/// <param name="anorm">The norn of the originally matrix, before the LU factorization.</param>
		/// <param name="rcond">Output: the reciprocal condition norm.</param>
		/// <param name="info">O: success; &lt; 0: the -i-th argument had an illegal value.</param>
		public override void LUEstimateCondition(MatrixNorm norm, Int32 n, Array2D<double> a, double anorm, out double rcond, out int info)
		{
			// The LU condition estimate always runs managed, with 4n doubles and n ints of
			// workspace.
			Array1D<double> work = new double[4*n];
			Array1D<int> iwork = new int[n];
			Routines.dgecon(norm, n, a, anorm, out rcond, work, iwork, out info);
		}

		/// <summary>
		/// QR factorization of a general matrix.
		/// </summary>
		/// <param name="m">The number of rows (at least 0).</param>
		/// <param name="n">The number of columns (at least 0).</param>
		/// <param name="a">Input: the matrix. Output: the matrices Q and R.</param>
		/// <param name="tau">(double[0..Min(m,n)-1]): the scalar factors of the elementary reflectors. Elements 0..k-1 are defined.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th argument had an illegal value.</param>
		public override void QRDecompose(Int32 m, Int32 n, Array2D<double> a, Array1D<double> tau, out int info)
		{
			// The size measure is m*n, the same test as LUDecompose. When delegated, the return
			// skips the managed query entirely.
			if (operations != null && (m*n > parameters.Threshold))
			{
				operations.QRDecompose(m, n, a, tau, out info);
				return;
			}
			// The same query-then-compute pattern as the complex version, but for real routines
			// the size is the value of work[0] itself.
			Array1D<double> work = new double[1];
			int lwork = -1;

			Routines.dgeqrf(m, n, a, tau, work, lwork, out info);

			// A fractional size is truncated by the cast. The new array replaces the one-element
			// query buffer.
			lwork = (int)work[0];
			work = new double[lwork];

			Routines.dgeqrf(m, n, a, tau, work, lwork, out info);
		}

		/// <summary>
		/// RQ factorization of a general matrix.
		/// </summary>
		/// <param name="m">The number of rows (at least 0).</param>
		/// <param name="n">The number of columns (at least 0).</param>
		/// <param name="a">Input: the matrix. Output: the matrices Q and R.</param>
		/// <param name="tau">(double[0..Min(m,n)-1]): the scalar factors of the elementary reflectors. Elements 0..k-1 are defined.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th argument had an illegal value.</param>
		public override void RQDecompose(Int32 m, Int32 n, Array2D<double> a, Array1D<double> tau, out int info)
		{
			// The size test is m*n > Threshold, nested rather than combined with &&, with the same
			// result.
			if (operations != null)
			{
				if (m*n > parameters.Threshold)
				{
					operations.RQDecompose(m, n, a, tau, out info);
					return;
				}
			}
			Array1D<double> work = new double[1];
			int lwork = -1;

			Routines.dgerqf(m, n, a, tau, work, lwork, out info);

			lwork = (int)work[0];
			work = new double[lwork];

			Routines.dgerqf(m, n, a, tau, work, lwork, out info);
		}

		/// <summary>
		/// QL factorization of a general matrix.
		/// </summary>
		/// <param name="m">The number of rows (at least 0).</param>
		/// <param name="n">The number of columns (at least 0).</param>
		/// <param name="a">Input: the matrix. Output: the matrices Q and L.</param>
		/// <param name="tau">(double[0..Min(m,n)-1]): the scalar factors of the elementary reflectors. Elements 0..k-1 are defined.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th argument had an illegal value.</param>
		public override void QLDecompose(Int32 m, Int32 n, Array2D<double> a, Array1D<double> tau, out int info)
		{
			// The size test is m*n > Threshold; larger problems go to the provider.
			if (operations != null)
			{
				if (m*n > parameters.Threshold)
				{
					operations.QLDecompose(m, n, a, tau, out info);
					return;
				}
			}
			Array1D<double> work = new double[1];
			int lwork = -1;

			Routines.dgeqlf(m, n, a, tau, work, lwork, out info);

			lwork = (int)work[0];
			work = new double[lwork];

			Routines.dgeqlf(m, n, a, tau, work, lwork, out info);
		}

		/// <summary>
		/// LQ factorization of a general matrix.
		/// </summary>
		/// <param name="m">The number of rows (at least 0).</param>
		/// <param name="n">The number of columns (at least 0).</param>
		/// <param name="a">Input: the matrix. Output: the matrices L and Q.</param>
		/// <param name="tau">(double[0..k-1]): the scalar factors of the elementary reflectors. Elements 0..k-1 are defined.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th argument had an illegal value.</param>
		public override void LQDecompose(Int32 m, Int32 n, Array2D<double> a, Array1D<double> tau, out int info)
		{
			// The size test is m*n > Threshold; larger problems go to the provider.
			if (operations != null)
			{
				if (m * n > parameters.Threshold)
				{
					operations.LQDecompose(m, n, a, tau, out info);
					return;
				}
			}


			Array1D<double> work = new double[1];
			int lwork = -1;

			Routines.dgelqf(m, n, a, tau, work, lwork, out info);

			lwork = (int)work[0];
			work = new double[lwork];

			Routines.dgelqf(m, n, a, tau, work, lwork, out info);
		}

		/// <summary>
		/// QR factorization with column pivoting.
		/// </summary>
		/// <param name="m">The number of rows.</param>
		/// <param name="n">The number of columns.</param>
		/// <param name="a">Input: the matrix to be factored. Output: three array partial values of Q and R.</param>
		/// <param name="jpvt">Array of length n. Input: specifies columns of a being permuted; see the documentation of the Lapack routine dgeqp3. Output: permuted indices.</param>
		/// <param name="tau">Array of length Min(m, n). Output: scalar factors of the elementary reflectors.</param>
		/// <param name="info">Status code.</param>
		public override void QRDecompose(int m, int n, Array2D<Double> a, Array1D<Int32> jpvt, Array1D<Double> tau, out int info)
		{
			// The column-pivoted QR uses the same m*n test. jpvt is passed through to the provider
			// unchanged when the call is delegated.
			if (operations != null)
			{
				if (m*n > parameters.Threshold)
				{
					operations.QRDecompose(m, n, a, jpvt, tau, out info);
					return;
				}
			}

			// This is the managed path: a workspace query first, then the pivoted factorization
			// with the queried size.
			Array1D<Double> work = new Double[1];
			int lwork = -1;

			Routines.dgeqp3(m, n, a, jpvt, tau, work, lwork, out info);

			lwork = (int) work[0];
			work = new Double[lwork];
			Routines.dgeqp3(m, n, a, jpvt, tau, work, lwork, out info);
		}

		/// <summary>
		/// Matrix multiplication with the Q-factor of the QR-factorization of a general real matrix.
		/// </summary>
		/// <param name="side">Specifies whether Q is placed at the left or the right of the matrix.</param>
		/// <param name="trans">Specifies whether the transpose of Q is applied or not.</param>
		/// <param name="m">The number of rows of the given matrix.</param>
		/// <param name="n">The number of columns of the given matrix.</param>
		/// <param name="k">Input: the number of elementary reflectors whose product define Q. Output: the columns of Q extended to an orthogonal matrix (Lapack documentation doesn't specify the size, but presumably it's n).</param>
		/// <param name="a">The matrix to be factored, as modified after QR factorization by <see cref="QRDecompose(int,int,Extreme.Collections.Array2D{System.Double},Extreme.Collections.Array1D{System.Double},out int)"/>.</param>
		/// <param name="tau">The scalar factors of the elementary reflectors, as computed by <see cref="QRDecompose(int,int,Extreme.Collections.Array2D{System.Double},Extreme.Collections.Array1D{System.Double},out int)"/>.</param>
		/// <param name="c">Input: the matrix to multiply. Output: the multiplied matrix.</param>
		/// <param name="info">0: success; &lt; 0: The -i-th parameter had an illegal value.</param>
		public override void QROrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Double> a, Array1D<Double> tau, Array2D<Double> c, out int info)
		{
			// There is no size test here. Applying Q always runs managed, even with a provider
			// attached, so the provider's result from QRDecompose is applied by the managed
			// routine.
			Array1D<double> work = new double[1];
			int lwork = -1;

			// This is the workspace query: lwork is -1, so c is not yet multiplied.
			Routines.dormqr(side, trans, m, n, k, a, tau, c, work, lwork, out info);

			lwork = (int)work[0];
			work = new double[lwork];

			Routines.dormqr(side, trans, m, n, k, a, tau, c, work, lwork, out info);
		}

		/// <summary>
		/// Mutiplication with the Q-factor of the RQ factorization.
		/// </summary>
		/// <param name="side">Specifies whether Q is at the left or the right.</param>
		/// <param name="trans">Specifies whether to take the transpose of Q.</param>
		/// <param name="m">The number of rows in the given matrix.</param>
		/// <param name="n">The number of columns in the given matrix</param>
		/// <param name="k">The number of elementary reflectors whose product defines the matrix Q.</param>
		/// <param name="a">The matrix A, as resulting after <see cref="RQDecompose"/>.</param>
		/// <param name="tau">As computed by <see cref="RQDecompose"/></param>
		/// <param name="c">Input: the matrix to be multiplied. Output: the multiplied matrix.</param>
		/// <param name="info">0: success; &lt; 0: the i-th parameter had an illegal value.</param>
		public override void RQOrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Double> a, Array1D<Double> tau, Array2D<Double> c, out int info)
		{
			// This always runs managed and uses the same two-call workspace query as
			// QROrthogonalMultiply.
			Array1D<double> work = new double[1];
			int lwork = -1;

			Routines.dormrq(side, trans, m, n, k, a, tau, c, work, lwork, out info);

			lwork = (int)work[0];
			work = new double[lwork];

			Routines.dormrq(side, trans, m, n, k, a, tau, c, work, lwork, out info);
		}

		/// <summary>
		/// Multiplies a general matrix with the Q factor of the QL factorization, as computed by <see cref="QLDecompose"/>.
		/// </summary>
		/// <param name="side">Specifies whether the Q factor is placed to the left or the right of the matrix.</param>
		/// <param name="trans">Specifies whether the transpose of Q is taken.</param>
		/// <param name="m">The number of rows in the given matrix.</param>
		/// <param name="n">The number of columns in the given matrix.</param>
		/// <param name="k">The number of elementary reflectors whose product defines the matrix Q.</param>
		/// <param name="a">The matrix A, as computed in <see cref="QLDecompose"/>.</param>
		/// <param name="tau">As computed by <see cref="QLDecompose"/>.</param>
		/// <param name="c">Input: the matrix to be multiplied. Output: the multiplied matrix.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th paramter has an illegal value.</param>
		public override void QLOrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Double> a, Array1D<Double> tau, Array2D<Double> c, out int info)
		{
			// This always runs managed and uses the same two-call workspace query.
			Array1D<double> work = new double[1];
			int lwork = -1;

			Routines.dormql(side, trans, m, n, k, a, tau, c, work, lwork, out info);

			lwork = (int)work[0];
			work = new double[lwork];

			Routines.dormql(side, trans, m, n, k, a, tau, c, work, lwork, out info);
		}

		/// <summary>
		/// Multiplication with the Q matrix from the LQ factorization, as computed by <see cref="LQDecompose"/>.
		/// </summary>
		/// <param name="side">Specifies whether the Q matrix is at the left or the right.</param>
		/// <param name="trans">Specifies whether the transpose of Q is taken in the multiplication.</param>
		/// <param name="m">Number of rows in the given matrix.</param>
		/// <param name="n">Number of columns.</param>
		/// <param name="k">The number of elementary reflectors whose product defines the matrix Q.</param>
		/// <param name="a">Input: the matrix as computed by <see cref="LQDecompose"/>.</param>
		/// <param name="tau">Input: as computed by <see cref="LQDecompose"/>.</param>
		/// <param name="c">Input: the matrix to be multiplied. Output: the product.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th parameter had an illegal value.</param>
		public override void LQOrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Double> a, Array1D<Double> tau, Array2D<Double> c, out int info)
		{
			// This always runs managed and uses the same two-call workspace query.
			Array1D<double> work = new double[1];
			int lwork = -1;

			Routines.dormlq(side, trans, m, n, k, a, tau, c, work, lwork, out info);

			lwork = (int)work[0];
			work = new double[lwork];

			Routines.dormlq(side, trans, m, n, k, a, tau, c, work, lwork, out info);
		}

		/// <summary>
		/// Symmetric factorization of a symmetric matrix.
		/// </summary>
		/// <param name="storedTriangle">The triangle of the symmetric matrix that is stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">Input: the symmetric matrix to be factored. Output: the decomposition.</param>
		/// <param name="ipiv">(int[0..n-1]) Pivot indices.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th parameter has an illegal value; &gt; 0: the decomposition was successfully done, but D is singular.</param>
		public override void SymmetricDecompose(MatrixTriangle storedTriangle, Int32 n, Array2D<double> a, Array1D<Int32> ipiv, out int info)
		{
			// The symmetric indefinite factorization always runs managed. Here the workspace is
			// queried rather than sized from ilaenv as in HermitianDecompose.
			Array1D<double> work = new double[1];
			int lwork = -1;

			// This is the query call; ipiv and a receive their results only from the second call.
			Routines.dsytrf(storedTriangle, n, a, ipiv, work, lwork, out info);

			lwork = (int)work[0];
			work = new double[lwork];
			Routines.dsytrf(storedTriangle, n, a, ipiv, work, lwork, out info);
		}

		/// <summary>
		/// Solution of a symmetric matrix linear system based on the Bunch-Kaufman factorization.
		/// </summary>
		/// <param name="storedTriangle">Indicates which triangle of the matrix is stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="nrhs">The number of right-hand sides.</param>
		/// <param name="a">The symmetric matrix as computed by <see cref="SymmetricDecompose"/>.</param>
		/// <param name="ipiv">The pivot indices from <see cref="SymmetricDecompose"/>.</param>
		/// <param name="b">Input: the matrix B of right-hand sides. Output: the solution matrix X.</param>
		/// <param name="info">0: success; &lt; 0: the -i-the parameter nhad an illegal value.</param>
		public override void SymmetricSolve(MatrixTriangle storedTriangle, Int32 n, Int32 nrhs, Array2D<double> a, Array1D<Int32> ipiv, Array2D<double> b, out int info)
		{
			// This always runs managed; a and ipiv must come from SymmetricDecompose with the same
			// stored triangle.
			Routines.dsytrs(storedTriangle, n, nrhs, a, ipiv, b, out info);
		}
		/// <summary>
		/// Computes the inverse of a symmetric matrix based on the Bunch-Kaufman factorization.
		/// </summary>
		/// <param name="storedTriangle">Indicates which triangle of the matrix is stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">The Bunch-Kaufman factorization as computed by <see cref="SymmetricDecompose"/>.</param>
		/// <param name="ipiv">The pivot indices as computed by <see cref="SymmetricDecompose"/>.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th parameter had an illegal value <br />
		/// (Output: if the -i-th parameter is n, it means that D(i,i) == 0 and thus D is singular and the inverse could not be computed).</param>
		public override void SymmetricInvert(MatrixTriangle storedTriangle, Int32 n, Array2D<double> a, Array1D<Int32> ipiv, out int info)
		{
			// The workspace is n elements, a fixed size.
			Array1D<double> work = new double[n];
			Routines.dsytri(storedTriangle, n, a, ipiv, work, out info);
		}
		/// <summary>
		/// Computes an estimation of the reciprocal condition number of a symmetric matrix based on the Bunch-Kaufman factorization.
		/// </summary>
		/// <param name="storedTriangle">Indicates which triangle of the matrix was stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">The matrix to which the Bunch-Kaufman factorization has been applied, as computed by <see cref="SymmetricDecompose"/>.</param>
		/// <param name="ipiv">The pivot indices, as computed by <see cref="SymmetricDecompose"/>.</param>
		/// <param name="anorm">The 1-norm of the original matrix.</param>
		/// <param name="rcond">Output: the reciprocal condition number.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th parameter had an illegal value.</param>
		public override void SymmetricEstimateCondition(MatrixTriangle storedTriangle, Int32 n, Array2D<double> a, Array1D<Int32> ipiv, double anorm, out double rcond, out int info)
		{
			// The workspace is 2n doubles plus n ints, fixed sizes.
			Array1D<double> work = new double[2*n];
			Array1D<int> iwork = new int[n];
			Routines.dsycon(storedTriangle, n, a, ipiv, anorm, out rcond, work, iwork, out info);
		}

		/// <summary>
		/// Computes the inverse of a triangular matrix.
		/// </summary>
		/// <param name="storedTriangle">Specifies which triangle stores the matrix.</param>
		/// <param name="diag">Specifies whether or not the matrix is unit triangular.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">Input: the triangular matrix to be inverted; output: the inverse.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th parameter had an illegal value; &gt; 0: A(info,info) is exactly 0, meaning that the matrix is singular.</param>
		public override void TriangularInvert(MatrixTriangle storedTriangle, MatrixDiagonal diag, Int32 n, Array2D<Double> a, out int info)
		{
			// n is widened to long before multiplying, so n*n*n is computed in 64 bits. For
			// example, n = 5 gives 125, which is over 100 and delegated, while n = 4 gives 64,
			// which stays managed.
			if (operations != null && (long)n * n * n > parameters.Threshold)
			{
				operations.TriangularInvert(storedTriangle, diag, n, a, out info);
				return;
			}

			Routines.dtrtri(storedTriangle, diag, n, a, out info);
		}


		/// <summary>
		/// Solves a triangular linear system.
		/// </summary>
		/// <param name="storedTriangle">Specifies which part of the matrix is stored.</param>
		/// <param name="trans">Specifies whether to take the transpose of the matrix.</param>
		/// <param name="diag">Specifies whether the matrix is unit triangular.</param>
		/// <param name="n">The order of the matrix</param>
		/// <param name="nrhs">The number of right-hand sides.</param>
		/// <param name="a">The triangular matrix.</param>
		/// <param name="b">Input: the matrix of right-hand sides. Output: the solution matrix.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th parameter had an illegal value; &gt; 0: the matrix is singular, and the solution could not be computed.</param>
		public override void TriangularSolve(MatrixTriangle storedTriangle, TransposeOperation trans, MatrixDiagonal diag, Int32 n, Int32 nrhs, Array2D<Double> a, Array2D<Double> b, out int info)
		{
			// The measure is n*n*nrhs in 64 bits. With nrhs = 0 it is 0, so such a call always
			// stays managed.
			if (operations != null && (long)n * n * nrhs > parameters.Threshold)
			{
				operations.TriangularSolve(storedTriangle, trans, diag, n, nrhs, a, b, out info);
				return;
			}

			Routines.dtrtrs(storedTriangle, trans, diag, n, nrhs, a, b, out info);
		}

		/// <summary>
		/// Estimation of the reciprocal condition number of a triangular matrix.
		/// </summary>
		/// <param name="norm">Specifies whether the 1-norm of the inverse or or the infinity norm should be estimated.</param>
		/// <param name="storedTriangle">Indicates which triangle defines the matrix.</param>
		/// <param name="diag">Specifies if the matrix is unit triangular or not.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">The triangular matrix.</param>
		/// <param name="rcond">Output: the estimate of the recipprocal condition number.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th parameter had an illegal value.</param>
		public override void TriangularEstimateCondition(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag, Int32 n, Array2D<Double> a, out double rcond, out int info)
		{
			// The measure is n*n: n = 11 gives 121 and is delegated, while n = 10 gives 100 and
			// stays managed.
			if (operations != null && (long)n*n > parameters.Threshold)
			{
				operations.TriangularEstimateCondition(norm, storedTriangle, diag, n, a, out rcond, out info);
				return;
			}

			// The workspace is 3n doubles plus n ints, fixed sizes.
			double[] work = new double[3*n];
			int[] iwork = new int[n];
			Routines.dtrcon(norm, storedTriangle, diag, n, a, out rcond, work, iwork, out info);
		}

		/// <summary>
		/// Estimation of the reciprocal condition number of a symmetric positive definite matrix, based on the Cholesky decomposition.
		/// </summary>
		/// <param name="storedTriangle">The triangle of the matrix being stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">The matrix, where the Cholesky decomposition has been computed.</param>
		/// <param name="anorm">The norm of the original matrix.</param>
		/// <param name="rcond">The reciprocal condition number.</param>
		/// <param name="info">Status code.</param>
		public override void CholeskyEstimateCondition(MatrixTriangle storedTriangle, Int32 n, Array2D<double> a, double anorm, out double rcond, out int info)
		{
			// The measure is n*n in 64 bits, the same as for the triangular condition estimate.
			if (operations != null && (long)n*n > parameters.Threshold)
			{
				operations.CholeskyEstimateCondition(storedTriangle, n, a, anorm, out rcond, out info);
				return;
			}

			double[] work = new double[3 * n];
			int[] iwork = new int[n];
			Routines.dpocon(storedTriangle, n, a, anorm, out rcond, work, iwork, out info);
		}

		/// <summary>
		/// Cholesky factorization of a Hermitian positive definite matrix.
		/// </summary>
		/// <param name="storedTriangle">The triangle of the matrix that is stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">Input: the Hermitian matrix. Output: the Cholesky factor.</param>
		/// <param name="info">0: success; &lt; 0: the i-th parameter had an illegal value;
		/// &gt; 0: A(i, j) = 0 for 1 &lt;= i &lt;= j.</param>
		public override void CholeskyDecompose(MatrixTriangle storedTriangle, Int32 n, Array2D<double> a, out int info)
		{
			if (operations != null)
			{
				// The Cholesky factorization uses the cubic measure n*n*n, so it is delegated from
				// n = 5 upward with the default threshold.
				if ((long)n * n * n > parameters.Threshold)
				{
					operations.CholeskyDecompose(storedTriangle, n, a, out info);
					return;
				}
			}

			Routines.dpotrf(storedTriangle, n, a, out info);
		}

		/// <summary>
		/// Inverse of a symmetric matrix, based on the Cholesky decomposition.
		/// </summary>
		/// <param name="storedTriangle">The part of the matrix holding the decomposed matrix.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">The Cholesky decomposition, or the inverse of the original matrix, after application of the routine.</param>
		/// <param name="info">0: success; &lt; 0: the i-th parameter had an illegal value;
		/// &gt; 0: the (i,i) element of the factor U or L is zero, and the inverse could not be computed.</param>
		public override void CholeskyInvert(MatrixTriangle storedTriangle, Int32 n, Array2D<double> a, out int info)
		{
			if (operations != null)
			{
				// The inverse uses the same cubic measure as the factorization.
				if ((long)n * n * n > parameters.Threshold)
				{
					operations.CholeskyInvert(storedTriangle, n, a, out info);
					return;
				}
			}

			Routines.dpotri(storedTriangle, n, a, out info);
		}

		/// <summary>
		/// Solution of a Hermitian positive definite linear system, based on the Cholesky decomposition.
		/// </summary>
		/// <param name="storedTriangle">The part of the matrix holding the decomposed matrix.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="nrhs">The number of right-hand sides.</param>
		/// <param name="a">The Cholesky decomposition of the symmetric matrix.</param>
		/// <param name="b">Input: The matrix B. Output: The solution X.</param>
		/// <param name="info">Status code.</param>
		public override void CholeskySolve(MatrixTriangle storedTriangle, Int32 n, Int32 nrhs, Array2D<double> a, Array2D<double> b, out int info)
		{
			if (operations != null)
			{
				// The measure is n*n*nrhs; zero right-hand sides keep the call managed.
				if ((long)n * n * nrhs > parameters.Threshold)
				{
					operations.CholeskySolve(storedTriangle, n, nrhs, a, b, out info);
					return;
				}
			}

			Routines.dpotrs(storedTriangle, n, nrhs, a, b, out info);
		}

		/// <summary>
		/// Singular value decomposition of a general matrix.
		/// </summary>
		/// <param name="jobz">Determines which part of the matrices is to be computed.</param>
		/// <param name="m">The number of rows of the matrix.</param>
		/// <param name="n">The number of columns of the matrix.</param>
		/// <param name="a">Input: the matrix. Output: the left and right singular vectors. </param>
		/// <param name="s">Output: the singular values of the input matrix, ordered by descending magnitude.</param>
		/// <param name="u">Output: m × min(m, n) matrix containing left singular vector, if requested.</param>
		/// <param name="vt">Output: min(m, n) × n matrix containing the transposed right singular vectors, if requested.</param>
		/// <param name="info">Status code.</param>
		public override void SingularValueDecompose(Char jobz, Int32 m, Int32 n, Array2D<double> a, Array1D<double> s, Array2D<double> u, Array2D<double> vt, out int info)
		{
			if (operations != null)
			{
				// The measure is ten times m*n, so the SVD is delegated at a tenth of the matrix
				// size used for QR. For example, 4 by 3 gives 120 and is delegated.
				if (10L * m * n > parameters.Threshold)
				{
					operations.SingularValueDecompose(jobz, m, n, a, s, u, vt, out info);
					return;
				}
			}

			// The integer workspace is 8*min(m,n) and is not queried; an empty matrix gives an
			// empty array.
			Array1D<int> iwork = new int[8*Math.Min(m,n)];
			Array1D<double> work = new double[1];
			int lwork = -1;
			// -1 is passed literally, making this the query call; the lwork variable is only set
			// afterwards.
			Routines.dgesdd(jobz, m, n, a, s, u, vt, work, -1, iwork, out info);
			lwork = (int)work[0];
			work = new double[lwork];
			Routines.dgesdd(jobz, m, n, a, s, u, vt, work, lwork, iwork, out info);
		}

		/// <summary>
		/// Generalized singular value decomposition of a general matrix pair (A,B).
		/// </summary>
		/// <param name="jobu">Determines which part of U (m-by-m orthogonal matrix) is to be computed.</param>
		/// <param name="jobv">Determines which part of V (p-by-p orthogonal matrix) is to be computed.</param>
		/// <param name="jobq">Determines which part of Q (n-by-n orthogonal matrix) is to be computed.</param>
		/// <param name="m">The number of rows in the matrix A.</param>
		/// <param name="n">The number of columns of the matrices A and B.</param>
		/// <param name="p">The number of rows in the matrix B.</param>
		/// <param name="k">Output: number of columns of the matrix (K, L).</param>
		/// <param name="l">Output: row number of the matrix (0, L). Note that, if the function fails, k and l will often not have been set.</param>
		/// <param name="a">Input: The matrix A. Output: see below.</param>
		/// <param name="b">Input: The matrix B. Output: see below.</param>
		/// <param name="alpha">Output: The diagonal values of the alpha matrix. </param>
		/// <param name="beta">Output: The diagonal values of the beta matrix.</param>
		/// <param name="u">Output: the m-by-m orthogonal matrix U decomposed.</param>
		/// <param name="v">Output: the p-by-p orthogonal matrix V.</param>
		/// <param name="q">Output: the n-by-n orthogonal matrix Q.</param>
		/// <param name="ipiv">Array of length n that conains the pivot indices of the QR factorization.</param>
		/// <param name="info">Status code.</param>
		/// <remarks>The definitions of the alpha and beta matrices depend on k and l. <br />
		/// If m-k-l &gt;= 0 then alpha(i,i) = 1 and beta(i,i) = 0 for i = 0..k+l-1, and alpha(i,i) = c(i) and beta(i,i) = s(i) for i = k+l..k+m-l-1, and all the other elements of 
		/// alpha and beta are zero; <br/>
		/// If m-k-l &lt; 0, then alpha(i,i) = 1 and beta(i,i) = 0 for i = 0..k+l-1, alpha(i,i) = c(i) and beta(i,i) = s(i) for i = k+l..m-1 and alpha(i,i) = 0 and 
		/// beta(i,i) = 1 for i = m..k+l-1.</remarks>
		public override void GeneralizedSingularValueDecompose(Char jobu, Char jobv, Char jobq, int m, int n, int p, out int k, out int l, Array2D<Double> a, Array2D<Double> b, Array1D<Double> alpha, Array1D<Double> beta, Array2D<Double> u, Array2D<Double> v, Array2D<Double> q, Array1D<Int32> ipiv, out int info)
		{
			// The generalized SVD always runs managed, with no size test.
			Array1D<double> work = new Double[1];
			int lwork = -1;

			// This is the query call. Both calls assign k and l; the values from the second call
			// are the ones the caller sees.
			Routines.dggsvd(jobu, jobv, jobq, m, n, p, out k, out l, a, b, alpha, beta, u, v, q, work, lwork, ipiv, out info);

			lwork = (int) work[0];
			work = new Double[lwork];
			Routines.dggsvd(jobu, jobv, jobq, m, n, p, out k, out l, a, b, alpha, beta, u, v, q, work, lwork, ipiv, out info);
		}


		/// <summary>
		/// LU factorization of a band matrix.
		/// </summary>
		/// <param name="m">The number of rows of the band matrix.</param>
		/// <param name="n">The number of columns of the band matrix.</param>
		/// <param name="kl">The number of subdiagonals of the matrix.</param>
		/// <param name="ku">The number of superdiagonals of the matrix.</param>
		/// <param name="ab">Input: The band matrix. Output: see below.</param>
		/// <param name="ipiv">(int[0..Min(m,n)-1]): Array of pivot indices.</param>
		/// <param name="info">Status code.</param>
		/// <remarks>On entry, the matrix must be stored according to Lapack conventions; that is in AB(kl+ku+1+i-j, j). 
		/// On exit, the matrix is overwritten by an L-U factorization.</remarks>
		public override void BandLUDecompose(int m, int n, int kl, int ku, Array2D<Double> ab, Array1D<Int32> ipiv, out int info)
		{
			if (operations != null)
			{
				// The measure is m*n*(kl+ku). A purely diagonal band, with kl and ku both 0,
				// measures 0 and always stays managed.
				if ((long)m * n * (kl + ku) > parameters.Threshold)
				{
					operations.BandLUDecompose(m, n, kl, ku, ab, ipiv, out info);
					return;
				}
			}

			Routines.dgbtrf(m, n, kl, ku, ab, ipiv, out info);
		}


		/// <summary>
		/// Solution of a linear system with a band matrix, based on the LU decomposition.
		/// </summary>
		/// <param name="trans">Specifies the form of the linear system.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="kl">The number of subdiagonals of the matrix.</param>
		/// <param name="ku">The number of superdiagonals of the matrix.</param>
		/// <param name="nrhs">The number of right-hand sides.</param>
		/// <param name="ab">The matrix, decomposed with <see cref="BandLUDecompose"/>.</param>
		/// <param name="ipiv">The pivot indices, as computed by <see cref="BandLUDecompose"/>.</param>
		/// <param name="b">Input: the right-hand sides matrix; output: the solution matrix.</param>
		/// <param name="info">0: success; &lt; 0: The -i-th parameter has an illegal value.</param>
		public override void BandLUSolve(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<Double> ab, Array1D<Int32> ipiv, Array2D<Double> b, out int info)
		{
			if (operations != null)
			{
				// The measure is n*nrhs*(kl+ku). For example, n = 10, nrhs = 2 and a bandwidth sum
				// of 6 give 120, which is delegated.
				if ((long)n * nrhs * (kl + ku) > parameters.Threshold)
				{
					operations.BandLUSolve(trans, n, kl, ku, nrhs, ab, ipiv, b, out info);
					return;
				}
			}

			Routines.dgbtrs(trans, n, kl, ku, nrhs, ab, ipiv, b, out info);
		}


		/// <summary>
		/// Estimation of the reciprocal condition number of a band matrix, based on the LU decomposition.
		/// </summary>
		/// <param name="norm">Specifies whether the 1-norm or the infinity norm condition should be estimated.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="kl">The number of subdiagonals of the matrix.</param>
		/// <param name="ku">The number of superdiagonals of the matrix.</param>
		/// <param name="ab">The matrix, decomposed with <see cref="BandLUDecompose"/>.</param>
		/// <param name="ipiv">The pivot indices, as computed with <see cref="BandLUDecompose"/>.</param>
		/// <param name="anorm">The 1-norm of the original matrix (before the LU decomposition).</param>
		/// <param name="rcond">Output: the reciprocal condition number.</param>
		/// <param name="info">0: success; &lt; 0: The -i-th parameter has an illegal value.</param>
		public override void BandLUEstimateCondition(MatrixNorm norm, int n, int kl, int ku, Array2D<Double> ab, Array1D<Int32> ipiv, double anorm, out double rcond, out int info)
		{
			if (operations != null)
			{
				// The measure is n*(kl+ku), with no right-hand-side factor.
				if ((long)n * (kl + ku) > parameters.Threshold)
				{
					operations.BandLUEstimateCondition(norm, n, kl, ku, ab, ipiv, anorm, out rcond, out info);
					return;
				}
			}

			// The workspace is 4n doubles plus n ints, fixed sizes.
			double[] work = new double[4*n];
			int[] iwork = new int[n];
			Routines.dgbcon(norm, n, kl, ku, ab, ipiv, anorm, out rcond, work, iwork, out info);
		}

		/// <summary>
		/// Solution of a triangular band linear system.
		/// </summary>
		/// <param name="storedTriangle">Indicates the triangle of the matrix that is stored.</param>
		/// <param name="trans">Specifies whether to take the transpose of the matrix or not.</param>
		/// <param name="diag">Specifies whether the matrix is unit triangular or not.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="kd">The number of subdiagonals or superdiagonals, depending on the stored triangle.</param>
		/// <param name="nrhs">The number of right-hand sides.</param>
		/// <param name="ab">Input: the band matrix, triangular or unit triangular with kd subdiagonals or superdiagonals.</param>
		/// <param name="b">Input/Output: the matrix B of right-hand side vectors; output: the solution matrix X.</param>
		/// <param name="info">0: success; &lt; 0: the -i-th parameter had an illegal value; &gt; 0: the matrix is singular and the solution could not be computed.</param>
		public override void BandTriangularSolve(MatrixTriangle storedTriangle, TransposeOperation trans, MatrixDiagonal diag, int n, int kd, int nrhs, Array2D<Double> ab, Array2D<Double> b, out int info)
		{
			if (operations != null)
			{
				// The measure is n*nrhs*kd. kd = 0 (diagonal) always stays managed.
				if ((long)n * nrhs * kd > parameters.Threshold)
				{
					operations.BandTriangularSolve(storedTriangle, trans, diag, n, kd, nrhs, ab, b, out info);
					return;
				}
			}

			Routines.dtbtrs(storedTriangle, trans, diag, n, kd, nrhs, ab, b, out info);
		}


		/// <summary>
		/// Cholesky factorization of a Hermitian positive definite band matrix.
		/// </summary>
		/// <param name="storedTriangle">The triangle of the matrix that is stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="kd">The number of superdiagonals or subdiagonals, depending on the stored triangle.</param>
		/// <param name="ab">Input: the Hermitian band matrix. Output: the band matrix of the Cholesky factor.</param>
		/// <param name="info">0: success; &lt; 0: the i-th parameter had an illegal value; &gt; 0: the decomposition could not be done.</param>
		public override void BandCholeskyDecompose(MatrixTriangle storedTriangle, Int32 n, Int32 kd, Array2D<double> ab, out int info)
		{
			if (operations != null)
			{
				// The measure is n*n*kd. For example, n = 10 with kd = 2 gives 200, which is
				// delegated.
				if ((long)n * n * kd > parameters.Threshold)
				{
					operations.BandCholeskyDecompose(storedTriangle, n, kd, ab, out info);
					return;
				}
			}

			Routines.dpbtrf(storedTriangle, n, kd, ab, out info);
		}

		/// <summary>
		/// Solution of a Hermitian positive definite system of linear equations using the Cholesky factorization, where the matrix is a band matrix.
		/// </summary>
		/// <param name="storedTriangle">The triangle of the matrix being stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="kd">The number of non-zero superdiagonals or subdiagonals, depending on the stored triangle.</param>
		/// <param name="nrhs">The number of right-hand sides.</param>
		/// <param name="ab">The Cholesky factor of the band matrix.</param>
		/// <param name="b">Input: the matrix B of right-hand sides. Output: the solution matrix X.</param>
		/// <param name="info">0: success; &lt; 0: the i-th parameter has an illegal value.</param>
		public override void BandCholeskySolve(MatrixTriangle storedTriangle, Int32 n, Int32 kd, Int32 nrhs, Array2D<double> ab, Array2D<double> b, out int info)
		{
			if (operations != null)
			{
				// The measure is n*nrhs*kd.
				if ((long)n * nrhs * kd > parameters.Threshold)
				{
					operations.BandCholeskySolve(storedTriangle, n, kd, nrhs, ab, b, out info);
					return;
				}
			}

			Routines.dpbtrs(storedTriangle, n, kd, nrhs, ab, b, out info);
		}

		/// <summary>
		/// Estimation of the reciprocal condition number of a Hermitian positive definite band matrix, where the Cholesky decomposition has been computed.
		/// </summary>
		/// <param name="storedTriangle">The triangle of the matrix being stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="kd">The number of superdiagonals or subdiagonals, depending on the triangle being stored.</param>
		/// <param name="ab">The band matrix after the Cholesky decomposition.</param>
		/// <param name="aNorm">The 1-norm of the original band matrix.</param>
		/// <param name="rcond">Output: reciprocal condition number.</param>
		/// <param name="info">Status code.</param>
		public override void BandCholeskyEstimateCondition(MatrixTriangle storedTriangle, Int32 n, Int32 kd, Array2D<double> ab, double aNorm, out double rcond, out int info)
		{
			if (operations != null)
			{
				// The measure is n*n*kd, the same as for the band Cholesky factorization.
				if ((long)n * n * kd > parameters.Threshold)
				{
					operations.BandCholeskyEstimateCondition(storedTriangle, n, kd, ab, aNorm, out rcond, out info);
					return;
				}
			}

			// The workspace is 3n doubles plus n ints, fixed sizes.
			double[] work = new double[3*n];
			int[] iwork = new int[n];
			Routines.dpbcon(storedTriangle, n, kd, ab, aNorm, out rcond, work, iwork, out info);
		}



		/// <summary>
		/// Eigenvalue and eigenvector decomposition of a symmetric matrix.
		/// </summary>
		/// <param name="jobz">Specifies whether to compute the eigenvectors.</param>
		/// <param name="storedTriangle">Specifies which triangle of the matrix is stored.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">Input: The symmetric matrix. Output: the eigenvectors, if requested.</param>
		/// <param name="w">Output: the eigenvalues in ascending order.</param>
		/// <param name="info">Status code.</param>
		public override void SymmetricEigenvalueDecompose(Char jobz, MatrixTriangle storedTriangle, int n, Array2D<Double> a, Array1D<Double> w, out int info)
		{
			// The symmetric eigenproblem always runs managed. Both work and iwork are queried in
			// one call by passing -1 for both lengths.
			Array1D<int> iwork = new Array1D<Int32>(1);
			Array1D<double> work = new Array1D<double>(1);
			int lwork = -1;
			int liwork = -1;

			Routines.dsyevd(jobz, storedTriangle, n, a, w, work, lwork, iwork, liwork, out info);

			lwork = (int)work[0];
			work = new Array1D<double>(lwork);
			// The iwork size is returned as an int in iwork[0].
			liwork = iwork[0];
			iwork = new Array1D<int>(liwork);

			// The second call must pass both queried lengths; leaving either at -1 would repeat
			// the query.
			Routines.dsyevd(jobz, storedTriangle, n, a, w, work, lwork, iwork, liwork, out info);
		}

		/// <summary>
		/// Eigenvalue and eigenvector decomposition in the generalized form for a symmetric definite pair or a symmetric semidefinite pair of matrices.
		/// </summary>
		/// <param name="itype">Determines which problem is being solved.</param>
		/// <param name="jobz">Determines whether or not to compute the eigenvectors.</param>
		/// <param name="uplo">Determines which triangle of the matrices is stored.</param>
		/// <param name="n">Order of the matrices.</param>
		/// <param name="a">Input: the symmetric matrix A. Output: possibly modified on output (see below).</param>
		/// <param name="b">Input: the symmetric matrix B. Output: see below.</param>
		/// <param name="w">Output: the eigenvalues. If info &gt; n, the elements 0..info-n-1 contain the eigenvalues.</param>
		/// <param name="info">Status code.</param>
		public override void SymmetricGeneralizedEigenvalueDecompose(Int32 itype, Char jobz, MatrixTriangle uplo, int n, Array2D<Double> a, Array2D<Double> b, Array1D<Double> w, out int info)
		{
			// This always runs managed, with the same combined query of work and iwork.
			Array1D<int> iwork = new Array1D<Int32>(1);
			Array1D<Double> work = new Array1D<Double>(1);
			int lwork = -1;
			int liwork = -1;

			Routines.dsygvd(itype, jobz, uplo, n, a, b, w, work, lwork, iwork, liwork, out info);
			lwork = (int)work[0];
			work = new Array1D<double>(lwork);
			liwork = iwork[0];
			iwork = new Array1D<int>(liwork);
			Routines.dsygvd(itype, jobz, uplo, n, a, b, w, work, lwork, iwork, liwork, out info);
		}

		/// <summary>
		/// Eigenvalue and eigenvector decomposition of a general (possibly unsymmetric) real matrix.
		/// </summary>
		/// <param name="jobvl">Determines whether or not to compute the left eigenvectors.</param>
		/// <param name="jobvr">Determines whether or not to compute the right eigenvectors.</param>
		/// <param name="n">The order of the matrix.</param>
		/// <param name="a">The matrix being decomposed. Output: modified on exit.</param>
		/// <param name="wr">(Output) Real parts of computed eigenvalues.</param>
		/// <param name="wi">(Output) Imaginary parts of computed eigenvalues.</param>
		/// <param name="vl">Output: the left eigenvectors, if requested.</param>
		/// <param name="vr">Output: the right eigenvectors, if requested.</param>
		/// <param name="info">Status code.</param>
		public override void EigenvalueDecompose(Char jobvl, Char jobvr, int n, Array2D<Double> a, Array1D<Double> wr, Array1D<Double> wi, Array2D<Double> vl, Array2D<Double> vr, out int info)
		{
			if (operations != null)
			{
				// The real general eigenproblem uses the cubic measure n*n*n.
				if ((long)n * n * n > parameters.Threshold)
				{
					operations.EigenvalueDecompose(jobvl, jobvr, n, a, wr, wi, vl, vr, out info);
					return;
				}
			}

			Array1D<Double> work = new Array1D<Double>(1);
			int lwork = -1;

			// -1 is passed literally as the query length; the eigenvalues are computed only by the
			// second call.
			Routines.dgeev(jobvl, jobvr, n, a, wr, wi, vl, vr, work, -1, out info);

			lwork = (int) work[0];
			work = new Array1D<Double>(lwork);

			Routines.dgeev(jobvl, jobvr, n, a, wr, wi, vl, vr, work, lwork, out info);
		}

		/// <summary>
		/// Eigenvalue decomposition of a general matrix pair (unsymmetric).
		/// </summary>
		/// <param name="jobvl">Determines whether or not to compute the left eigenvectors.</param>
		/// <param name="jobvr">Determines whether or not to compute the right eigenvectors.</param>
		/// <param name="n">Input: the order of the matrices. Output: the number of eigenvalues found.</param>
		/// <param name="a">Input: the first matrix. Output: see below.</param>
		/// <param name="b">Input: the second matrix. Output: see below.</param>
		/// <param name="alphar">Output: the real parts of the eigenvalues.</param>
		/// <param name="alphai">Output: the imaginary parts of the eigenvalues.</param>
		/// <param name="beta">Output: the values of beta.</param>
		/// <param name="vl">Output: the left eigenvectors, if requested.</param>
		/// <param name="vr">Output: the right eigenvectors, if requested.</param>
		/// <param name="info">Status code.</param>
		public override void GeneralizedEigenvalueDecompose(Char jobvl, Char jobvr, int n, Array2D<Double> a, Array2D<Double> b, Array1D<Double> alphar, Array1D<Double> alphai, Array1D<Double> beta, Array2D<Double> vl, Array2D<Double> vr, out int info)
		{
			if (operations != null)
			{
				// The generalized eigenproblem uses the cubic measure n*n*n, like
				// EigenvalueDecompose.
				if ((long)n * n * n > parameters.Threshold)
				{
					operations.GeneralizedEigenvalueDecompose(jobvl, jobvr, n, a, b, alphar, alphai, beta, vl, vr, out info);
					return;
				}
			}

			Array1D<double> work = new Array1D<double>(1);
			int lwork = -1;

			// This is the query call; alphar, alphai and beta are filled by the second call.
			Routines.dggev(jobvl, jobvr, n, a, b, alphar, alphai, beta, vl, vr, work, -1, out info);

			lwork = (int)work[0];
			work = new Array1D<double>(lwork);

			Routines.dggev(jobvl, jobvr, n, a, b, alphar, alphai, beta, vl, vr, work, lwork, out info);
		}

		#endregion

		#region Encodings

		/// <summary>
		/// This maps to the single-letter codes used by the routines. Any value not listed becomes
		/// 'X', which is not among the codes returned for listed members.
		/// </summary>
		public static char Encode(TransposeOperation trans)
		{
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
		/// This gives 'U' or 'L'. Any other triangle value, including Both, becomes 'X'.
		/// DecodeMatrixTriangle maps 'X' back to Both.
		/// </summary>
		public static char Encode(MatrixTriangle storedTriangle)
		{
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
		/// This gives 'N' for a non-unit diagonal and 'U' for a unit diagonal, and 'X' for anything
		/// else.
		/// </summary>
		public static char Encode(MatrixDiagonal diag)
		{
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
		/// This gives 'L' or 'R', and 'X' for anything else.
		/// </summary>
		public static char Encode(MatrixOperationSide side)
		{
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
		/// The four norms map to 'M', 'F', 'O' and 'I'; any other value becomes 'X'.
		/// </summary>
		public static char Encode(MatrixNorm norm)
		{
			switch (norm)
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
		/// Unknown characters, including 'X', decode to None. So Encode then Decode of an unlisted
		/// value yields None, not the original value.
		/// </summary>
		internal static TransposeOperation DecodeTransposeOperation(char trans)
		{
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
		/// Any character other than 'U' or 'L' decodes to Both. Matching is case-sensitive, so 'u'
		/// also gives Both.
		/// </summary>
		internal static MatrixTriangle DecodeMatrixTriangle(char storedTriangle)
		{
			switch (storedTriangle)
			{
				case 'U':
					return MatrixTriangle.Upper;
				case 'L':
					return MatrixTriangle.Lower;
				default:
					return MatrixTriangle.Both;
			}
		}

		/// <summary>
		/// Any character other than 'U' decodes to NonUnitDiagonal, including lowercase letters.
		/// </summary>
		internal static MatrixDiagonal DecodeMatrixDiagonal(char diag)
		{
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
		/// Any character other than 'R' decodes to Left.
		/// </summary>
		internal static MatrixOperationSide DecodeMatrixOperationSide(char side)
		{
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

		/// <summary>
		/// Reports an error based on the status code from a LAPACK routine.
		/// </summary>
		/// <param name="srname">The name of the routine.</param>
		/// <param name="info">The status code.</param>
		public static void ReportError(string srname, int info)
		{
			// This always throws and never returns. For example, srname "DGETRF" with info 3 gives
			// the message "LAPACK error in routine 'DGETRF', error code 3".
			throw new ArithmeticException(String.Format("LAPACK error in routine '{0}', error code {1}", srname, info));
		}
	}
}
