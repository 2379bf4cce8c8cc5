using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
	// Contains implementations of LAPACK routines.
	// BLAS is available at http://www.netlib.org/blas/index.html
	// LAPACK is available at http://www.netlib.org/lapack/index.html
	internal partial class FUB
	{
		#region public static void SGBTRS(TransposeOperation trans, ...)

		// Original BLAS/LAPACK documentation:

		// SGBTRS solves a system of linear equations
		//    A * X = B  or  A' * X = B
		// with a general band matrix A using the LU factorization computed
		// by SGBTRF.
		//
		// Arguments
		// =========
		//
		// TRANS   (input) CHARACTER*1
		//         Specifies the form of the system of equations:
		//         = 'N':  A * X = B  (No transpose)
		//         = 'T':  A'* X = B  (Transpose)
		//         = 'C':  A'* X = B  (Conjugate transpose = Transpose)
		//
		// N       (input) INTEGER
		//         The order of the matrix A.  N >= 0.
		//
		// KL      (input) INTEGER
		//         The number of sub-diagonals within the band of A.  KL >= 0.
		//
		// KU      (input) INTEGER
		//         The number of super-diagonals within the band of A.  KU >= 0.
		//
		// NRHS    (input) INTEGER
		//         The number of right hand sides, i.e., the number of columns
		//         of the matrix B.  NRHS >= 0.
		//
		// AB      (input) SINGLE PRECISION array, dimension (LDAB,N)
		//         Details of the LU factorization of the band matrix A, as
		//         computed by SGBTRF.  U is stored as an upper triangular band
		//         matrix with KL+KU superdiagonals in rows 1 to KL+KU+1, and
		//         the multipliers used during the factorization are stored in
		//         rows KL+KU+2 to 2*KL+KU+1.
		//
		// LDAB    (input) INTEGER
		//         The leading dimension of the array AB.  LDAB >= 2*KL+KU+1.
		//
		// IPIV    (input) INTEGER array, dimension (N)
		//         The pivot indices; for 1 <= i <= N, row i of the matrix was
		//         interchanged with row IPIV(i).
		//
        // B       (input/output) LSFLOAT array, dimension (LDB,NRHS)
		//         On entry, the right hand side matrix B.
		//         On exit, the solution matrix X.
		//
		// LDB     (input) INTEGER
		//         The leading dimension of the array B.  LDB >= max(1,N).
		//
		// INFO    (output) INTEGER
		//         = 0:  successful exit
		//         < 0:  if INFO = -i, the i-th argument had an illegal value

		static public void BB(
			Extreme.Mathematics.TransposeOperation trans, 
			int n, 
			int kl, 
			int ku, 
			int nrhs, 
			Extreme.Collections.Array2D<float> ab, 
			Extreme.Collections.Array1D<int> ipiv, 
			Extreme.Collections.Array2D<float> b, out int info)
		{
			info = 0;
			Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<
				float> ownSet = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;

			#region Check arguments
   
			bool notran = false;
			bool lnoti = false;
			int kd;
			int i;
			int j;
			int l;
			int lm;
			int ldab = ab.LeadingDimension;
			int ldb = b.LeadingDimension;

			// Test the input parameters.

			info = 0;
			notran = (trans == Extreme.Mathematics.TransposeOperation.None);
			if (!notran && 
				trans != Extreme.Mathematics.TransposeOperation.Transpose
				&& trans != Extreme.Mathematics.TransposeOperation.ConjugateTranspose)
			{
				info = -1;
			}
			else if (n < 0)
			{
				info = -2;
			}
			else if (kl < 0)
			{
				info = -3;
			}
			else if (ku < 0)
			{
				info = -4;
			}
			else if (nrhs < 0)
			{
				info = -5;
			}
			else if (ldab < 2 * kl + ku + 1)
			{
				info = -7;
			}
			else if (ldb < System.Math.Max(1, n))
			{
				info = -10;
			}
			if (info != 0)
			{
				ManagedLapack.ReportError(
					"SGBTRS", -info);
				return;
			}

			#endregion

			// Quick return if possible.
			if (n == 0 || nrhs == 0)
				return;

			kd = ku + kl + 1;
			lnoti = kl > 0;
			
			if (notran)
			{
				#region Solve A * x = b

				#region Solve L * x = b, overwriting b with P * x.

				if (lnoti)
				{

					j = 0;
				
					// The last row has no rows below it to eliminate, so the forward pass stops at
					// n-2.
					while (j <= n - 2)
					{
						lm = System.Math.Min(kl, n - j - 1);
					
						// ipiv holds 1-based pivot indices from the factorization and is converted
						// to 0-based row numbers here.
						l = ipiv[j] - 1;
					
						if (l != j)
						{
							ownSet.Swap(nrhs, b.Row(l), b.Row(j));
						}
						// Column j of the stored multipliers starts at band row kd, just below the
						// diagonal of U in band storage; lm limits the update to rows that still
						// lie inside the matrix.
						ownSet.RankUpdate(lm, nrhs, -1F, ab.ColumnFrom(kd, j), b.Row(j), b.From(j + 1, 0));
						j++;
					}
				}
				#endregion

				#region Solve U * x = b, overwriting b with x.

				i = 0;
				while (i < nrhs)
				{
					// U has kl+ku superdiagonals because row interchanges during factorization
					// spread fill-in above the original ku band.
					ownSet.BandTriangularSolveInPlace(
						MatrixTriangle.Upper,
						TransposeOperation.None,
						MatrixDiagonal.NonUnitDiagonal,
						n,
						kl + ku,
						ab, b.Column(i));
					i++;
				}
				#endregion

				#endregion
				return;
			}
			
			#region Solve A' * x = b

			#region Solve U' * x = b, overwriting b with x.

			i = 0;
			while (i<nrhs)
			{
				ownSet.BandTriangularSolveInPlace(
					MatrixTriangle.Upper,
					TransposeOperation.Transpose,
					MatrixDiagonal.NonUnitDiagonal,
					n,
					kl + ku,
					ab, b.Column(i));
				i++;
			}
			#endregion
			
			#region Solve L' * x = b, overwriting b with P * x.

			// We traverse L' from bottom to top

			if (lnoti)
			{
				int nb;
				nb=n-2;
				
				j = nb;
				
				// The transposed solve applies L' from the last column back to the first, so the
				// pivots are undone in the reverse of the order they were applied.
				while (j >=0)
				{
					lm = System.Math.Min(kl, n-j-1);
					ownSet.MultiplyAndAddInPlace(
						TransposeOperation.Transpose, lm, nrhs, -1f,
						b.From(j + 1, 0), ab.ColumnFrom(kd, j), 1.0F, 
						b.Row(j));
					l = ipiv[j] - 1;

					if (l != j)
					{
						ownSet.Swap(nrhs, b.Row(l), b.Row(j));
					}
					j--;
				}
			}
			#endregion

			#endregion
		}
		#endregion

		#region public static void SGGSVP3(...)
		
		// Original LAPACK documentation (abridged):
		//
		// SGGSVP3 computes orthogonal matrices U, V and Q such that
		// U'*A*Q and V'*B*Q are upper triangular or trapezoidal, where
		// K+L is the effective numerical rank of the (M+P)-by-N matrix (A',B')'.
		// This decomposition is the preprocessing step for computing the
		// Generalized Singular Value Decomposition (GSVD), see SGGSVD3.
		//
		// Arguments
		// =========
		//
		// JOBU    = 'U': Orthogonal matrix U is computed; = 'N': U is not computed.
		// JOBV    = 'V': Orthogonal matrix V is computed; = 'N': V is not computed.
		// JOBQ    = 'Q': Orthogonal matrix Q is computed; = 'N': Q is not computed.
		// M, P, N The number of rows of A, the number of rows of B and the
		//         number of columns of A and B.
		// TOLA, TOLB  Thresholds used to determine the effective numerical rank.
		// K, L    (output) The subblock dimensions of the decomposition.
		// IWORK   (workspace) INTEGER array, dimension (N)
		// TAU     (workspace) SINGLE PRECISION array, dimension (N)
		// WORK    (workspace/output) SINGLE PRECISION array, dimension (LWORK)
		// LWORK   If LWORK = -1, a workspace query is assumed.
		// INFO    = 0: successful exit; < 0: the i-th argument had an illegal value.

		static public void O(
			char jobu, char jobv, char jobq, int m, int p, int n,
			Extreme.Collections.Array2D<float> a, Extreme.Collections.Array2D<float> b, 
			float tola, float tolb, out int k, out int l,
			Extreme.Collections.Array2D<float> u, Extreme.Collections.Array2D<float> v, 
			Extreme.Collections.Array2D<float> q,
			Extreme.Collections.Array1D<int> iwork, Extreme.Collections.Array1D<float> tau,
			Extreme.Collections.Array1D<float> work, int lwork, out int info)
		{
			k = 0;
			l = 0;
			info = 0;

			#region Check arguments
   
			bool forwrd;
			bool wantq;
			bool wantu;
			bool wantv;
			bool lquery;
			int i;
			int j;
			int lwkopt;
			int lda = a.LeadingDimension;
			int ldb = b.LeadingDimension;
			int ldu = u.LeadingDimension;
			int ldv = v.LeadingDimension;
			int ldq = q.LeadingDimension;

			wantu = (jobu == 'U');
			wantv = (jobv == 'V');
			wantq = (jobq == 'Q');
			forwrd = true;
			lquery = (lwork == -1);
			lwkopt = 1;

			// Test the input parameters
			info = 0;

			if (!wantu && jobu != 'N')
				info = -1;
			else if (!wantv && jobv != 'N')
				info = -2;
			else if (!wantq && jobq != 'N')
				info = -3;
			else if (m < 0)
				info = -4;
			else if (p < 0)
				info = -5;
			else if (n < 0)
				info = -6;
			else if (lda < System.Math.Max(1, m))
				info = -8;
			else if (ldb < System.Math.Max(1, p))
				info = -10;
			else if (ldu < 1 || (wantu && ldu < m))
				info = -16;
			else if (ldv < 1 || (wantv && ldv < p))
				info = -18;
			else if (ldq < 1 || (wantq && ldq < n))
				info = -20;
			else if (lwork < 1 && !lquery)
				info = -24;

			// Compute workspace
			if (info == 0)
			{
				// Workspace queries with lwork = -1 return the required size in work[0] and change
				// neither matrix.
				O(p, n, b, iwork, tau, work, -1, out info);
				lwkopt = (int)work[0];
				if (wantv)
					lwkopt = System.Math.Max(lwkopt, p);
				lwkopt = System.Math.Max(lwkopt, System.Math.Min(n, p));
				lwkopt = System.Math.Max(lwkopt, m);
				if (wantq)
					lwkopt = System.Math.Max(lwkopt, n);
				O(m, n, a, iwork, tau, work, -1, out info);
				lwkopt = System.Math.Max(lwkopt, (int)work[0]);
				lwkopt = System.Math.Max(1, lwkopt);
				work[0] = lwkopt;
			}

			if (info != 0)
			{
				ManagedLapack.ReportError("SGGSVP3", -info);
				return;
			}
			if (lquery)
			{
				return;
			}

			#endregion

			// QR with column pivoting of B: B*P = V*( S11 S12 )
			//                                       (  0   0  )
			ETB.O<int>(n, 0, iwork);
			// iwork is zeroed first so every column of B is free to pivot.
			O(p, n, b, iwork, tau, work, lwork, out info);

			// Update A := A*P
			O(forwrd, m, n, a, iwork);

			// Determine the effective rank of matrix B.
			l = 0;
			i = 0;
			while (i < System.Math.Min(p, n))
			{
				// The effective rank of B is the number of diagonal entries of R above tolb,
				// relying on column pivoting to order R's diagonal by decreasing magnitude.
				if (System.Math.Abs(b[i, i]) > tolb)
					l = l + 1;
				i++;
			}

			if (wantv)
			{
				// Copy the details of V, and form V.
				O(MatrixTriangle.Both, p, p, 0f, 0f, v);
				if (p > 1)
					Z(MatrixTriangle.Lower, p - 1, n, b.From(1, 0), v.From(1, 0));
				DB(p, p, System.Math.Min(p, n), v, tau, work, out info);
			}

			// Clean up B
			for (j = 0; j <= l - 2; j++)
			{
				Extreme.Collections.Array1D<float> column = b.Column(j);
				ETB.O<float>(l - j - 1, 0f, column.From(j + 1));
			}
			if (p > l)
				O(MatrixTriangle.Both, p - l, n, 0f, 0f, b.From(l, 0));

			if (wantq)
			{
				// Set Q = I and Update Q := Q*P
				O(MatrixTriangle.Both, n, n, 0f, 1f, q);
				O(forwrd, n, n, q, iwork);
			}

			// When B's numerical rank l is less than n, the RQ step compresses the top l rows of B
			// into the last l columns; A and Q get the same transform to keep the decomposition
			// consistent.
			if (p >= l && n != l)
			{
				// RQ factorization of (S11 S12): ( S11 S12 ) = ( 0 S12 )*Z
				BB(l, n, b, tau, work, out info);

				// Update A := A*Z'
				HB(MatrixOperationSide.Right, TransposeOperation.Transpose, m, n, l, b, tau, a, work, out info);

				if (wantq)
				{
					// Update Q := Q*Z'
					HB(MatrixOperationSide.Right, TransposeOperation.Transpose, n, n, l, b, tau, q, work, out info);
				}

				// Clean up B
				O(MatrixTriangle.Both, l, n - l, 0f, 0f, b);
				for (j = n - l; j < n; j++)
				{
					Extreme.Collections.Array1D<float> column = b.Column(j);
					// This zeroes the part below the triangle of the l-by-l block in columns
					// n-l..n-1; for n = 5 and l = 2, column 3 clears 1 entry starting at row 1.
					ETB.O<float>(l - (j - n + l) - 1, 0f, column.From(j - n + l + 1));
				}
			}

			// Let              N-L     L
			//            A = ( A11    A12 ) M,
			//
			// then the following does the complete QR decomposition of A11:
			//
			//          A11 = U*(  0  T12 )*P1'
			//                  (  0   0  )
			ETB.O<int>(n - l, 0, iwork);
			O(m, n - l, a, iwork, tau, work, lwork, out info);

			// Determine the effective rank of A11
			k = 0;
			// k is the numerical rank of A11, the first n-l columns of A, found in the same way as
			// l but measured against tola.
			for (i = 0; i < System.Math.Min(m, n - l); i++)
			{
				if (System.Math.Abs(a[i, i]) > tola)
					k = k + 1;
			}

			// Update A12 := U'*A12, where A12 = A( 1:M, N-L+1:N )
			DB(MatrixOperationSide.Left, TransposeOperation.Transpose, m, l, System.Math.Min(m, n - l), a, tau, a.From(0, n - l), work, out info);

			if (wantu)
			{
				// Copy the details of U, and form U
				O(MatrixTriangle.Both, m, m, 0f, 0f, u);
				if (m > 1)
					Z(MatrixTriangle.Lower, m - 1, n - l, a.From(1, 0), u.From(1, 0));
				DB(m, m, System.Math.Min(m, n - l), u, tau, work, out info);
			}

			if (wantq)
			{
				// Update Q( 1:N, 1:N-L )  = Q( 1:N, 1:N-L )*P1
				O(forwrd, n, n - l, q, iwork);
			}

			// Clean up A: set the strictly lower triangular part of
			// A(1:K, 1:K) = 0, and A( K+1:M, 1:N-L ) = 0.
			for (j = 0; j <= k - 2; j++)
			{
				Extreme.Collections.Array1D<float> column = a.Column(j);
				ETB.O<float>(k - j - 1, 0f, column.From(j + 1));
			}
			if (m > k)
				O(MatrixTriangle.Both, m - k, n - l, 0f, 0f, a.From(k, 0));

			if (n - l > k)
			{
				// RQ factorization of ( T11 T12 ) = ( 0 T12 )*Z1
				BB(k, n - l, a, tau, work, out info);

				if (wantq)
				{
					// Update Q( 1:N,1:N-L ) = Q( 1:N,1:N-L )*Z1'
					HB(MatrixOperationSide.Right, TransposeOperation.Transpose, n, n - l, k, a, tau, q, work, out info);
				}

				// Clean up A
				O(MatrixTriangle.Both, k, n - l - k, 0f, 0f, a);
				for (j = n - l - k; j < n - l; j++)
				{
					Extreme.Collections.Array1D<float> column = a.Column(j);
					ETB.O<float>(k - (j - n + l + k) - 1, 0f, column.From(j - n + l + k + 1));
				}
			}

			if (m > k)
			{
				// QR factorization of A( K+1:M,N-L+1:N )
				AB(m - k, l, a.From(k, n - l), tau, work, out info);

				if (wantu)
				{
					// Update U(:,K+1:M) := U(:,K+1:M)*U1
					DB(MatrixOperationSide.Right, TransposeOperation.None, m, m - k, System.Math.Min(m - k, l), a.From(k, n - l), tau, u.From(0, k), work, out info);
				}

				// Clean up
				for (j = n - l; j < n; j++)
				{
					Extreme.Collections.Array1D<float> column = a.Column(j);
					ETB.O<float>(m - (j - n + k + l) - 1, 0f, column.From(j - n + k + l + 1));
				}
			}

			work[0] = lwkopt;
		}

		#endregion

		#region public static void SGGSVD3(...)
		
		// Original LAPACK documentation (abridged):
		//
		// SGGSVD3 computes the generalized singular value decomposition (GSVD)
		// of an M-by-N real matrix A and P-by-N real matrix B:
		//
		//       U'*A*Q = D1*( 0 R ),    V'*B*Q = D2*( 0 R )
		//
		// where U, V and Q are orthogonal matrices.
		//
		// Arguments
		// =========
		//
		// JOBU, JOBV, JOBQ  Specify whether U, V and Q are computed.
		// M, N, P The number of rows of A, the number of columns of A and B,
		//         and the number of rows of B.
		// K, L    (output) The subblock dimensions of the decomposition.
		// ALPHA, BETA  (output) The generalized singular value pairs.
		// WORK    (workspace/output) SINGLE PRECISION array, dimension (LWORK)
		// LWORK   If LWORK = -1, a workspace query is assumed.
		// IWORK   (workspace/output) INTEGER array, dimension (N)
		//         On exit, IWORK stores the sorting information.
		// INFO    = 0: successful exit; < 0: the i-th argument had an illegal
		//         value; > 0: the Jacobi-type procedure failed to converge.

		static public void O(
			char jobu, char jobv, char jobq, int m, int n, int p,
			out int k, out int l,
			Extreme.Collections.Array2D<float> a, Extreme.Collections.Array2D<float> b,
			Extreme.Collections.Array1D<float> alpha, Extreme.Collections.Array1D<float> beta,
			Extreme.Collections.Array2D<float> u, Extreme.Collections.Array2D<float> v, 
			Extreme.Collections.Array2D<float> q,
			Extreme.Collections.Array1D<float> work, int lwork,
			Extreme.Collections.Array1D<int> iwork, out int info)
		{
			k = 0;
			l = 0;
			info = 0;

			#region Check arguments

			bool wantq;
			bool wantu;
			bool wantv;
			bool lquery;
			int i;
			int ibnd;
			int isub;
			int j;
			int ncycle;
			int lwkopt;
			float anorm;
			float bnorm;
			float smax;
			float temp;
			float tola = 0f;
			float tolb = 0f;
			float ulp;
			float unfl;
			int lda = a.LeadingDimension;
			int ldb = b.LeadingDimension;
			int ldu = u.LeadingDimension;
			int ldv = v.LeadingDimension;
			int ldq = q.LeadingDimension;

			wantu = (jobu == 'U');
			wantv = (jobv == 'V');
			wantq = (jobq == 'Q');
			lquery = (lwork == -1);
			lwkopt = 1;

			// Test the input arguments
			info = 0;
			if (!wantu && jobu != 'N')
				info = -1;
			else if (!wantv && jobv != 'N')
				info = -2;
			else if (!wantq && jobq != 'N')
				info = -3;
			else if (m < 0)
				info = -4;
			else if (n < 0)
				info = -5;
			else if (p < 0)
				info = -6;
			else if (lda < System.Math.Max(1, m))
				info = -10;
			else if (ldb < System.Math.Max(1, p))
				info = -12;
			else if (ldu < 1 || (wantu && ldu < m))
				info = -16;
			else if (ldv < 1 || (wantv && ldv < p))
				info = -18;
			else if (ldq < 1 || (wantq && ldq < n))
				info = -20;
			else if (lwork < 1 && !lquery)
				info = -24;

			// Compute workspace
			if (info == 0)
			{
				O(jobu, jobv, jobq, m, p, n, a, b, tola, tolb, out k, out l,
					u, v, q, iwork, work, work, -1, out info);
				// The first n entries of work later receive a copy of alpha for sorting, so the
				// preprocessing workspace is offset by n.
				lwkopt = n + (int)work[0];
				lwkopt = System.Math.Max(2 * n, lwkopt);
				lwkopt = System.Math.Max(1, lwkopt);
				work[0] = lwkopt;
			}

			if (info != 0)
			{
				ManagedLapack.ReportError("SGGSVD3", -info);
				return;
			}
			if (lquery)
			{
				return;
			}

			#endregion

			// Compute the Frobenius norm of matrices A and B
			anorm = O(MatrixNorm.OneNorm, m, n, a, work);
			bnorm = O(MatrixNorm.OneNorm, p, n, b, work);

			// Get machine precision and set up threshold for determining
			// the effective numerical rank of the matrices A and B.
			ulp = O("Precision");
			unfl = O("Safe Minimum");
			// The rank tolerance is max(dim) * norm * eps; taking the larger of the norm and the
			// safe minimum keeps it above zero for a zero matrix.
			tola = System.Math.Max(m, n) * System.Math.Max(anorm, unfl) * ulp;
			tolb = System.Math.Max(p, n) * System.Math.Max(bnorm, unfl) * ulp;

			// Preprocessing
			O(jobu, jobv, jobq, m, p, n, a, b, tola, tolb, out k, out l,
				u, v, q, iwork, work, work.From(n), lwork - n, out info);

			// Compute the GSVD of two upper "triangular" matrices
			O(jobu, jobv, jobq, m, p, n, k, l, a, b, tola, tolb,
				alpha, beta, u, v, q, work, out ncycle, out info);

			// Sort the singular values and store the pivot indices in IWORK
			// Copy ALPHA to WORK, then sort ALPHA in WORK
			Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra.Copy(n, alpha, work);

			// Only the l pairs after the first k that also fit within the rows of A are sorted;
			// iwork stores the 1-based index each position was swapped with.
			ibnd = System.Math.Min(l, m - k);
			for (i = 0; i < ibnd; i++) 
			{
				// Scan for largest ALPHA(K+I)
				isub = i + 1;
				smax = work[k + i];
				for (j = i + 2; j <= ibnd; j++) 
				{
					temp = work[k + j - 1];
					if (temp > smax) 
					{
						isub = j;
						smax = temp;
					}
				}
				// The selection sort swaps values only in the work copy, so alpha keeps its
				// unsorted order and iwork records the exchanges.
				if (isub != i + 1) 
				{
					work[k + isub - 1] = work[k + i];
					work[k + i] = smax;
					iwork[k + i] = k + isub;
				} 
				else 
				{
					iwork[k + i] = k + i + 1;
				}
			}
			work[0] = lwkopt;
		}

		#endregion

		#region public static void SGGBAK(...)

		// Original LAPACK documentation (abridged):
		//
		// SGGBAK forms the right or left eigenvectors of a real generalized
		// eigenvalue problem A*x = lambda*B*x, by backward transformation on
		// the computed eigenvectors of the balanced pair of matrices output by
		// SGGBAL.
		//
		// Arguments
		// =========
		//
		// JOB     = 'N', 'P', 'S' or 'B': the type of backward transformation.
		// SIDE    Right: V contains right eigenvectors; Left: left eigenvectors.
		// N       The number of rows of the matrix V.  N >= 0.
		// ILO, IHI  The integers ILO and IHI determined by SGGBAL.
		// LSCALE, RSCALE  Details of the permutations and scaling factors.
		// M       The number of columns of the matrix V.  M >= 0.
		// V       (input/output) The matrix of eigenvectors to be transformed.
		// INFO    = 0: successful exit; < 0: the i-th argument had an illegal value.

		static public void O(
			char job,
			MatrixOperationSide side,
			int n,
			int ilo,
			int ihi,
			Extreme.Collections.Array1D<float> lscale,
			Extreme.Collections.Array1D<float> rscale,
			int m,
			Extreme.Collections.Array2D<float> v,
			out int info)
		{
			info = 0;
			Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<
				float> ownSet = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;

			#region Check arguments

			bool leftv;
			bool rightv;
			int i;
			int k;
			int ldv = v.LeadingDimension;

			rightv = (side == MatrixOperationSide.Right);
			leftv = (side == MatrixOperationSide.Left);

			info = 0;
			if (job != 'N' && job != 'P' && job != 'S' && job != 'B')
				info = -1;
			else if (!rightv && !leftv)
				info = -2;
			else if (n < 0)
				info = -3;
			else if (ilo < 1)
				info = -4;
			else if (n == 0 && ihi == 0 && ilo != 1)
				info = -4;
			else if (n > 0 && (ihi < ilo || ihi > System.Math.Max(1, n)))
				info = -5;
			else if (n == 0 && ilo == 1 && ihi != 0)
				info = -5;
			else if (m < 0)
				info = -8;
			else if (ldv < System.Math.Max(1, n))
				info = -10;

			if (info != 0)
			{
				ManagedLapack.ReportError("SGGBAK", -info);
				return;
			}

			#endregion

			// Quick return if possible
			if (n == 0)
				return;
			if (m == 0)
				return;
			if (job == 'N')
				return;

			// Backward balance
			if (ilo != ihi)
			{
				if (job == 'S' || job == 'B')
				{
					// Backward transformation of right eigenvectors
					if (rightv)
					{
						// Scaling is undone only for rows ilo..ihi, matching the block that SGGBAL
						// scaled.
						for (i = ilo - 1; i < ihi; i++)
							ownSet.MultiplyInPlace(m, rscale[i], v.Row(i));
					}

					// Backward transformation of left eigenvectors
					if (leftv)
					{
						for (i = ilo - 1; i < ihi; i++)
							ownSet.MultiplyInPlace(m, lscale[i], v.Row(i));
					}
				}
			}

			// Backward permutation
			if (job == 'P' || job == 'B')
			{
				// Backward permutation of right eigenvectors
				if (rightv)
				{
					if (ilo != 1)
					{
						// Permutations outside ILO..IHI are undone in the reverse of the order
						// SGGBAL applied them, descending below ilo and ascending above ihi.
						for (i = ilo - 2; i >= 0; i--)
						{
							// Outside the active range the scale arrays hold 1-based row indices
							// stored as floats; they are truncated and converted to 0-based.
							k = (int)rscale[i] - 1;
							if (k != i)
								ownSet.Swap(m, v.Row(i), v.Row(k));
						}
					}
					if (ihi != n)
					{
						for (i = ihi; i < n; i++)
						{
							k = (int)rscale[i] - 1;
							if (k != i)
								ownSet.Swap(m, v.Row(i), v.Row(k));
						}
					}
				}

				// Backward permutation of left eigenvectors
				if (leftv)
				{
					if (ilo != 1)
					{
						for (i = ilo - 2; i >= 0; i--)
						{
							k = (int)lscale[i] - 1;
							if (k != i)
								ownSet.Swap(m, v.Row(i), v.Row(k));
						}
					}
					if (ihi != n)
					{
						for (i = ihi; i < n; i++)
						{
							k = (int)lscale[i] - 1;
							if (k != i)
								ownSet.Swap(m, v.Row(i), v.Row(k));
						}
					}
				}
			}
		}

		#endregion

		#region public static void SGGBAL(...)

		// Original LAPACK documentation (abridged):
		//
		// SGGBAL balances a pair of general real matrices (A,B). This
		// involves, first, permuting A and B by similarity transformations to
		// isolate eigenvalues in the first 1 to ILO-1 and last IHI+1 to N
		// elements on the diagonal; and second, applying a diagonal similarity
		// transformation to rows and columns ILO to IHI to make the rows
		// and columns as close in norm as possible.
		//
		// Arguments
		// =========
		//
		// JOB     = 'N': none;  = 'P': permute only;  = 'S': scale only;
		//         = 'B': both permute and scale.
		// N       The order of the matrices A and B.  N >= 0.
		// A, B    (input/output) The input matrices; overwritten by the
		//         balanced matrices on exit.
		// ILO, IHI  (output) A(i,j) = 0 and B(i,j) = 0 if i > j and
		//         j = 1,...,ILO-1 or i = IHI+1,...,N.
		// LSCALE, RSCALE  (output) Details of the permutations and scaling
		//         factors applied to the left and right side of A and B.
		// WORK    (workspace) SINGLE PRECISION array, dimension (6*N)
		// INFO    = 0: successful exit; < 0: the i-th argument had an illegal value.

		static public void AB(
			char job, 
			int n,
			Extreme.Collections.Array2D<float> a, Extreme.Collections.Array2D<float> b,
			out int ilo, out int ihi, 
			Extreme.Collections.Array1D<float> lscale, Extreme.Collections.Array1D<float> rscale,
			Extreme.Collections.Array1D<float> work, out int info)
		{
			ilo = 0;
			ihi = 0;
			info = 0;
			Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<
				float> ownSet = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;

			#region Check arguments

			int i;
			int j;
			int m;
			int lm1 = 0;
			int low;
			int high;
			int nr;
			int nrp2;
			int it;
			int kount;
			int irab;
			int icab;
			int lrab;
			int lcab;
			int ir;
			int jc;
			int lsfmin;
			int lsfmax;
			bool found;
			bool searchColumns;
			float alpha;
			float basl;
			float beta;
			float cmax;
			float coef;
			float coef2;
			float coef5;
			float cor;
			float ew;
			float ewc;
			float gamma;
			float pgamma = 0f;
			float sum;
			float t;
			float ta;
			float tb;
			float tc;
			float sfmin;
			float sfmax;
			int lda = a.LeadingDimension;
			int ldb = b.LeadingDimension;

			info = 0;
			if (job != 'N' && job != 'P' && job != 'S' && job != 'B')
				info = -1;
			else if (n < 0)
				info = -2;
			else if (lda < System.Math.Max(1, n))
				info = -4;
			else if (ldb < System.Math.Max(1, n))
				info = -6;

			if (info != 0)
			{
				ManagedLapack.ReportError("SGGBAL", -info);
				return;
			}

			#endregion

			// Quick return if possible
			if (n == 0)
			{
				// With n == 0 the result is ilo = 1 and ihi = 0; SGGBAK accepts exactly this empty
				// range.
				ilo = 1;
				ihi = n;
				return;
			}

			if (n == 1)
			{
				ilo = 1;
				ihi = n;
				lscale[0] = 1f;
				rscale[0] = 1f;
				return;
			}

			if (job == 'N')
			{
				ilo = 1;
				ihi = n;
				for (i = 0; i < n; i++)
				{
					lscale[i] = 1f;
					rscale[i] = 1f;
				}
				return;
			}

			low = 0;
			high = n;

			if (job != 'S')
			{
				#region Permute the matrices A and B to isolate the eigenvalues.

				searchColumns = true;

				// Find a row with one nonzero in columns 1 through L
				while (true)
				{
					// Row search: a row whose only nonzero in columns 0..high-1 of A and B lies in
					// a single column isolates an eigenvalue, and that row is moved to position
					// high-1.
					lm1 = high - 1;
					found = false;
					i = high - 1;
					j = 0;
					while (i >= 0)
					{
						Extreme.Collections.ArraySlice<float> aRow = a.Row(i);
						Extreme.Collections.ArraySlice<float> bRow = b.Row(i);
						j = 0;
						// A row counts as found when it has no nonzero or exactly one nonzero in
						// the active columns; the second scan looks for any further nonzero after
						// the first.
						while (j < lm1 && aRow[j] == 0f && bRow[j] == 0f)
							j++;
						if (j < lm1)
						{
							int jp1 = j + 1;
							while (jp1 < high && aRow[jp1] == 0f && bRow[jp1] == 0f)
								jp1++;
							if (jp1 < high)
							{
								i--;
								continue;
							}
						}
						found = true;
						break;
					}
					if (!found)
						break;

					// Permute rows I and M, columns J and M
					m = high - 1;
					// lscale and rscale hold 1-based permutation indices for the isolated rows and
					// columns; the scaling step later overwrites only the ILO..IHI entries.
					lscale[m] = i + 1;
					if (i != m)
					{
						// Row swaps start at column low, because the columns to the left of low
						// are already decoupled and still zero in both rows.
						ownSet.Swap(n - low, a.RowFrom(i, low), a.RowFrom(m, low));
						ownSet.Swap(n - low, b.RowFrom(i, low), b.RowFrom(m, low));
					}
					rscale[m] = j + 1;
					if (j != m)
					{
						ownSet.Swap(high, a.Column(j), a.Column(m));
						ownSet.Swap(high, b.Column(j), b.Column(m));
					}

					high = lm1;
					// Once only one row is left, the whole pair is triangular; the last entry gets
					// a unit scale and the column search is skipped.
					if (high == 1)
					{
						rscale[0] = 1f;
						lscale[0] = 1f;
						searchColumns = false;
						break;
					}
				}

				// Find a column with one nonzero in rows K through N
				while (searchColumns)
				{
					found = false;
					i = low;
					j = low;
					while (j < high)
					{
						Extreme.Collections.Array1D<float> aColumn = a.Column(j);
						Extreme.Collections.Array1D<float> bColumn = b.Column(j);
						i = low;
						while (i < lm1 && aColumn[i] == 0f && bColumn[i] == 0f)
							i++;
						if (i < lm1)
						{
							int ip1 = i + 1;
							while (ip1 < high && aColumn[ip1] == 0f && bColumn[ip1] == 0f)
								ip1++;
							if (ip1 < high)
							{
								j++;
								continue;
							}
						}
						else
						{
							// A column that is zero in rows low..lm1-1 still qualifies, and its
							// row index is set to lm1 to keep the swap inside the active block.
							i = lm1;
						}
						found = true;
						break;
					}
					if (!found)
						break;

					// Permute rows I and M, columns J and M
					m = low;
					lscale[m] = i + 1;
					if (i != m)
					{
						ownSet.Swap(n - low, a.RowFrom(i, low), a.RowFrom(m, low));
						ownSet.Swap(n - low, b.RowFrom(i, low), b.RowFrom(m, low));
					}
					rscale[m] = j + 1;
					if (j != m)
					{
						ownSet.Swap(high, a.Column(j), a.Column(m));
						ownSet.Swap(high, b.Column(j), b.Column(m));
					}

					// Each isolated column moves to position low, so the active block shrinks from
					// the top-left until no column qualifies.
					low++;
				}

				#endregion
			}

			ilo = low + 1;
			ihi = high;

			// For permute-only balancing, the entries inside ILO..IHI get unit scales while the
			// entries outside keep their permutation indices.
			if (job == 'P')
			{
				for (i = ilo - 1; i < ihi; i++)
				{
					lscale[i] = 1f;
					rscale[i] = 1f;
				}
				return;
			}

			// A one-element active block needs no scaling, and it keeps the permutation values
			// already stored.
			if (ilo == ihi)
				return;

			#region Balance the submatrix in rows ILO to IHI.

			// Balancing works on the ILO..IHI block only; nr is its size, and all work vectors are
			// indexed over the same 0-based range ilo-1..ihi-1.
			nr = ihi - ilo + 1;
			for (i = ilo - 1; i < ihi; i++)
			{
				rscale[i] = 0f;
				lscale[i] = 0f;

				work[i] = 0f;
				work[i + n] = 0f;
				work[i + 2 * n] = 0f;
				work[i + 3 * n] = 0f;
				work[i + 4 * n] = 0f;
				work[i + 5 * n] = 0f;
			}

			// Compute right side vector in resulting linear equations
			basl = (float)System.Math.Log10(10d);
			for (i = ilo - 1; i < ihi; i++)
			{
				Extreme.Collections.ArraySlice<float> bRow = b.Row(i);
				Extreme.Collections.ArraySlice<float> aRow = a.Row(i);
				for (j = ilo - 1; j < ihi; j++)
				{
					tb = bRow[j];
					ta = aRow[j];
					if (ta != 0f)
						ta = (float)System.Math.Log10(System.Math.Abs(ta)) / basl;
					if (tb != 0f)
						tb = (float)System.Math.Log10(System.Math.Abs(tb)) / basl;
					// work[4n..] accumulates row sums and work[5n..] column sums of the negated
					// log magnitudes; zero entries add nothing because ta and tb stay 0.
					work[i + 4 * n] = work[i + 4 * n] - ta - tb;
					work[j + 5 * n] = work[j + 5 * n] - ta - tb;
				}
			}

			// For nr = 4, coef = 1/8, coef2 = 1/64 and coef5 = 1/128; these fixed weights come
			// from the normal equations of the log-scaling least-squares problem.
			coef = 1f / (2 * nr);
			coef2 = coef * coef;
			coef5 = 0.5f * coef2;
			// The conjugate gradient loop runs at most nr + 2 times, so it stops even when the
			// correction never drops below 0.5.
			nrp2 = nr + 2;
			beta = 0f;
			it = 1;

			// Start generalized conjugate gradient iteration
			do
			{
				gamma = ownSet.DotProduct(nr, work.From(ilo + 4 * n - 1), work.From(ilo + 4 * n - 1))
					+ ownSet.DotProduct(nr, work.From(ilo + 5 * n - 1), work.From(ilo + 5 * n - 1));

				ew = 0f;
				ewc = 0f;
				for (i = ilo - 1; i < ihi; i++)
				{
					ew += work[i + 4 * n];
					ewc += work[i + 5 * n];
				}

				// gamma is the residual norm after removing the constant component; zero means the
				// current scales already solve the system, so the loop exits before dividing by
				// it.
				gamma = coef * gamma
					- coef2 * ((float)Elementary.Pow(ew, 2) + (float)Elementary.Pow(ewc, 2))
					- coef5 * (float)Elementary.Pow(ew - ewc, 2);
				if (gamma == 0f)
					break;
				// pgamma only holds a value from the second pass on, so beta stays 0 on the first
				// pass and the direction is the plain residual.
				if (it != 1)
					beta = gamma / pgamma;
				t = coef5 * (ewc - 3f * ew);
				tc = coef5 * (ew - 3f * ewc);

				// Scaling the old directions by beta before adding the new residual gives the
				// conjugate direction update; the order matters because the add reads the same
				// vectors.
				ownSet.MultiplyInPlace(nr, beta, work.From(ilo - 1));
				ownSet.MultiplyInPlace(nr, beta, work.From(ilo + n - 1));

				ownSet.MultiplyAndAddInPlace(nr, coef, work.From(ilo + 4 * n - 1), work.From(ilo + n - 1));
				ownSet.MultiplyAndAddInPlace(nr, coef, work.From(ilo + 5 * n - 1), work.From(ilo - 1));

				for (i = ilo - 1; i < ihi; i++)
				{
					work[i] += tc;
					work[i + n] += t;
				}

				// Apply matrix to vector
				for (i = ilo - 1; i < ihi; i++)
				{
					Extreme.Collections.ArraySlice<float> aRow = a.Row(i);
					Extreme.Collections.ArraySlice<float> bRow = b.Row(i);
					// kount counts nonzeros in both A and B for the row, which makes it the
					// diagonal term of the sparse system.
					kount = 0;
					sum = 0f;
					for (j = ilo - 1; j < ihi; j++)
					{
						if (aRow[j] != 0f)
						{
							kount++;
							sum += work[j];
						}
						if (bRow[j] != 0f)
						{
							kount++;
							sum += work[j];
						}
					}
					work[i + 2 * n] = kount * work[i + n] + sum;
				}

				for (j = ilo - 1; j < ihi; j++)
				{
					Extreme.Collections.Array1D<float> aColumn = a.Column(j);
					Extreme.Collections.Array1D<float> bColumn = b.Column(j);
					kount = 0;
					sum = 0f;
					for (i = ilo - 1; i < ihi; i++)
					{
						if (aColumn[i] != 0f)
						{
							kount++;
							sum += work[i + n];
						}
						if (bColumn[i] != 0f)
						{
							kount++;
							sum += work[i + n];
						}
					}
					work[j + 3 * n] = kount * work[j] + sum;
				}

				sum = ownSet.DotProduct(nr, work.From(ilo + n - 1), work.From(ilo + 2 * n - 1))
					+ ownSet.DotProduct(nr, work.From(ilo - 1), work.From(ilo + 3 * n - 1));
				// alpha is the step length along the search direction; sum is the direction's
				// quadratic form and is taken to be nonzero whenever gamma is nonzero.
				alpha = gamma / sum;

				// Determine correction to current iteration
				cmax = 0f;
				for (i = ilo - 1; i < ihi; i++)
				{
					cor = alpha * work[i + n];
					if (System.Math.Abs(cor) > cmax)
						cmax = System.Math.Abs(cor);
					lscale[i] += cor;
					cor = alpha * work[i];
					if (System.Math.Abs(cor) > cmax)
						cmax = System.Math.Abs(cor);
					rscale[i] += cor;
				}
				// Exponents are rounded to integers later, so corrections under half a unit cannot
				// change the result; this is the convergence test.
				if (cmax < 0.5f)
					break;

				ownSet.MultiplyAndAddInPlace(nr, -alpha, work.From(ilo + 2 * n - 1), work.From(ilo + 4 * n - 1));
				ownSet.MultiplyAndAddInPlace(nr, -alpha, work.From(ilo + 3 * n - 1), work.From(ilo + 5 * n - 1));

				pgamma = gamma;
				it++;
			} while (it <= nrp2);

			// End generalized conjugate gradient iteration
			sfmin = O('S');
			sfmax = 1f / sfmin;
			// lsfmin and lsfmax are the smallest and largest base-10 exponents that keep a scale
			// factor inside the safe range, so scaling neither underflows nor overflows.
			lsfmin = (int)((float)System.Math.Log10(sfmin) / basl + 1f);
			lsfmax = (int)((float)System.Math.Log10(sfmax) / basl);
			for (i = ilo - 1; i < ihi; i++)
			{
				irab = ownSet.AbsoluteMaxIndex(n - ilo + 1, a.RowFrom(i, ilo - 1)) + 1;
				float rab = System.Math.Abs(a[i, irab + ilo - 2]);
				irab = ownSet.AbsoluteMaxIndex(n - ilo + 1, b.RowFrom(i, ilo - 1)) + 1;
				// lrab is the exponent of the largest magnitude in row i of A or B; adding sfmin
				// keeps the log finite for an all-zero row.
				lrab = (int)((float)System.Math.Log10(System.Math.Max(rab, System.Math.Abs(b[i, irab + ilo - 2])) + sfmin) / basl + 1f);
				// Adding sign(0.5, x) and truncating rounds half away from zero, for example 2.6
				// gives 3 and -2.6 gives -3.
				ir = (int)(lscale[i] + Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(0.5f, lscale[i]));
				// Clamping the exponent to lsfmax - lrab stops the largest scaled entry in the row
				// from overflowing.
				ir = System.Math.Min(System.Math.Max(ir, lsfmin), System.Math.Min(lsfmax, lsfmax - lrab));
				lscale[i] = (float)Elementary.Pow(10d, ir);

				// AbsoluteMaxIndex is used here as 0-based, unlike the row lookups above, which
				// add 1 and then subtract 2 with ilo.
				icab = ownSet.AbsoluteMaxIndex(ihi, a.Column(i));
				float cab = System.Math.Abs(a[icab, i]);
				icab = ownSet.AbsoluteMaxIndex(ihi, b.Column(i));
				lcab = (int)((float)System.Math.Log10(System.Math.Max(cab, System.Math.Abs(b[icab, i])) + sfmin) / basl + 1f);
				jc = (int)(rscale[i] + Extreme.Mathematics.LinearAlgebra.Implementation.Fortran.Sign(0.5f, rscale[i]));
				jc = System.Math.Min(System.Math.Max(jc, lsfmin), System.Math.Min(lsfmax, lsfmax - lcab));
				rscale[i] = (float)Elementary.Pow(10d, jc);
			}

			// Row scaling of matrices A and B
			for (i = ilo - 1; i < ihi; i++)
			{
				ownSet.MultiplyInPlace(n - ilo + 1, lscale[i], a.RowFrom(i, ilo - 1));
				ownSet.MultiplyInPlace(n - ilo + 1, lscale[i], b.RowFrom(i, ilo - 1));
			}

			// Column scaling of matrices A and B
			for (j = ilo - 1; j < ihi; j++)
			{
				// Columns are scaled only over rows 0..ihi-1, since the rows below ihi already
				// hold isolated eigenvalues and are zero in these columns.
				ownSet.MultiplyInPlace(ihi, rscale[j], a.Column(j));
				ownSet.MultiplyInPlace(ihi, rscale[j], b.Column(j));
			}

			#endregion
		}
		#endregion
	}
}
