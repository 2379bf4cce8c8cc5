using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal partial class SKB
    {
        /// Based on FORTRAN subroutine ZTGSJA (Release 3.7.1)
        /// -- LAPACK computational routine (version 3.7.1) --
        /// Purpose
        /// =======
        ///
        /// ZTGSJA computes the generalized singular value decomposition (GSVD)
        /// of two complex upper triangular (or trapezoidal) matrices A and B.
        ///
        /// On entry, it is assumed that matrices A and B have the following
        /// forms, which may be obtained by the preprocessing subroutine ZGGSVP
        /// from a general M-by-N matrix A and P-by-N matrix B:
        ///
        ///              N-K-L  K    L
        ///    A =    K ( 0    A12  A13 ) if M-K-L >= 0;
        ///           L ( 0     0   A23 )
        ///       M-K-L ( 0     0    0  )
        ///
        ///            N-K-L  K    L
        ///    A =  K ( 0    A12  A13 ) if M-K-L < 0;
        ///       M-K ( 0     0   A23 )
        ///
        ///            N-K-L  K    L
        ///    B =  L ( 0     0   B13 )
        ///       P-L ( 0     0    0  )
        ///
        /// where the K-by-K matrix A12 and L-by-L matrix B13 are nonsingular
        /// upper triangular; A23 is L-by-L upper triangular if M-K-L >= 0,
        /// otherwise A23 is (M-K)-by-L upper trapezoidal.
        ///
        /// On exit,
        ///
        ///        U**H *A*Q = D1*( 0 R ),    V**H *B*Q = D2*( 0 R ),
        ///
        /// where U, V and Q are unitary matrices.
        /// R is a nonsingular upper triangular matrix, and D1
        /// and D2 are ``diagonal'' matrices, which are of the following
        /// structures:
        ///
        /// If M-K-L >= 0,
        ///
        ///                 K  L
        ///     D1 =     K ( I  0 )
        ///              L ( 0  C )
        ///          M-K-L ( 0  0 )
        ///
        ///                K  L
        ///     D2 =     L ( 0  S )
        ///            P-L ( 0  0 )
        ///
        ///                N-K-L  K    L
        /// ( 0 R ) = K (  0    R11  R12 )
        ///           L (  0     0   R22 )
        ///
        /// where
        ///
        ///   C = diag( ALPHA(K+1), ... , ALPHA(K+L) ),
        ///   S = diag( BETA(K+1),  ... , BETA(K+L) ),
        ///   C**2 + S**2 = I.
        ///
        ///   R is stored in A(1:K+L,N-K-L+1:N) on exit.
        ///
        /// If M-K-L < 0,
        ///
        ///                K M-K K+L-M
        ///     D1 =   K ( I  0    0   )
        ///         M-K ( 0  C    0   )
        ///
        ///                  K M-K K+L-M
        ///     D2 =   M-K ( 0  S    0   )
        ///          K+L-M ( 0  0    I   )
        ///            P-L ( 0  0    0   )
        ///
        ///                 N-K-L  K   M-K  K+L-M
        /// ( 0 R ) =     K ( 0    R11  R12  R13  )
        ///            M-K ( 0     0   R22  R23  )
        ///          K+L-M ( 0     0    0   R33  )

        /// where
        ///
        ///   C = diag( ALPHA(K+1), ... , ALPHA(M) ),
        ///   S = diag( BETA(K+1),  ... , BETA(M) ),
        ///   C**2 + S**2 = I.
        ///
        ///   (R11 R12 R13 ) is stored in A(1:M, N-K-L+1:N)
        ///   (     0  R22 R23 ) and R33 is stored in
        ///   (     0   0  R33 )
        ///   B(M-K+1:L,N+M-K-L+1:N)
        ///
        /// The computation of the unitary transformation matrices U, V or Q
        /// is optional.  These matrices may either be formed explicitly, or they
        /// may be postmultiplied into input matrices U1, V1, or Q1.
        ///  This routine is a modified from the LAPACK routine DTGSJA
        ///
        /// Parameters:
        ///  - jobu [in]
        ///  - jobv [in]
        /// jobu, jobv, jobq
        ///       = 'U':  U must contain a unitary matrix U1 on entry, and
        ///               the product U1*U is returned;
        ///       = 'I':  U is initialized to the unit matrix, and the
        ///               unitary matrix U is returned;
        ///       = 'N':  U is not computed.
        ///  - jobq [in]
        /// jobu, jobv, jobq
        ///       = 'U':  U must contain a unitary matrix U1 on entry, and
        ///               the product U1*U is returned;
        ///       = 'I':  U is initialized to the unit matrix, and the
        ///               unitary matrix U is returned;
        ///       = 'N':  U is not computed.
        ///  - m [in] 	(int) 
        /// m       (input) INTEGER
        ///         The number of rows of the matrix A.  M >= 0.
        ///  - p [in] 	(int) 
        /// p       (input) INTEGER
        ///         The number of rows of the matrix B.  P >= 0.
        ///
        ///  - n [in] 	(int) 
        /// n       (input) INTEGER
        ///         The number of columns of the matrices A and B.  N >= 0.
        ///
        ///  - k [in] 	(int) 
        /// k       (input) INTEGER
        ///  - l [in] 	(int) 
        /// l       (input) INTEGER
        ///          K and L specify the subblocks in the input matrices A and B:
        ///          A23 = A(K+1:MIN(K+L,M),N-L+1:N) and B13 = B(1:L,,N-L+1:N)
        ///          of A and B, whose GSVD is going to be computed by ZTGSJA.
        /// input/output variables
        ///  - a [in,out] 	(ArrayMath[,]<Complex>) 
        /// A       (input/output) ArrayMath[,]<Complex> */
        /// On entry, the M-by-N matrix A.
        ///          	On exit, A(N-K+1:N,1:MIN(K+L,M) ) contains the triangular
        /// matrix R or part of R.  See Purpose for details.
        ///  - lda [in] 	(int) 
        /// lda     (input) INTEGER
        ///         The leading dimension of the array A. LDA >= max(1,M).
        ///  - b [in,out] 	(ArrayMath[,]<Complex>) 
        /// B       (input/output) ArrayMath[,]<Complex> */
        /// On entry, the P-by-N matrix B.
        ///          	On exit, B(M-K+1:L,N+M-K-L+1:N) contains the triangular
        /// matrix R or part of R.  See Purpose for details.
        ///  - ldb [in] 	(int) 
        /// ldb     (input) INTEGER
        ///         The leading dimension of the array B. LDB >= max(1,P).
        ///  - tola [in] 	(double) 
        /// tola    (input) DOUBLE PRECISION
        ///  - tolb [in] 	(double) 
        /// tolb    (input) DOUBLE PRECISION
        ///         TOLA and TOLB are the convergence criteria for the Jacobi-
        ///         Kogbetliantz iteration procedure. Generally, they are the
        ///         same as used in the preprocessing step, say
        ///             TOLA = max(M,N)*norm(A)*MAZHEPS,
        ///             TOLB = max(P,N)*norm(B)*MAZHEPS.

        /// output variables (including function value and ref variables)
        ///  - alpha [out] 	(ArrayMath[]<double>) 
        /// ALPHA   (output) DOUBLE PRECISION array, dimension (N)
        ///          	On exit, ALPHA and BETA contain the generalized singular
        ///          	value pairs of A and B;
        ///            ALPHA(1:K) = 1,
        ///            BETA(1:K)  = 0,
        ///          	and if M-K-L >= 0,
        ///            ALPHA(K+1:K+L) = C,
        ///            BETA(K+1:K+L)  = S,
        /// or if M-K-L < 0,
        ///            ALPHA(K+1:M)= C, ALPHA(M+1:K+L)= 0
        ///            BETA(K+1:M) = S, BETA(M+1:K+L) = 1
        /// and
        ///            ALPHA(K+L+1:N) = 0
        ///            BETA(K+L+1:N)  = 0
        ///  - beta [out] 	(ArrayMath[]<double>) 
        /// BETA    (output) DOUBLE PRECISION array, dimension (N)
        ///          	On exit, ALPHA and BETA contain the generalized singular
        ///          	value pairs of A and B;
        ///            ALPHA(1:K) = 1,
        ///            BETA(1:K)  = 0,
        ///          	and if M-K-L >= 0,
        ///            ALPHA(K+1:K+L) = C,
        ///            BETA(K+1:K+L)  = S,
        /// or if M-K-L < 0,
        ///            ALPHA(K+1:M)= C, ALPHA(M+1:K+L)= 0
        ///            BETA(K+1:M) = S, BETA(M+1:K+L) = 1
        /// and
        ///            ALPHA(K+L+1:N) = 0
        ///            BETA(K+L+1:N)  = 0
        ///  - u [out] 	(ArrayMath[,]<Complex>) 
        /// U       (input/output) Complex array, dimension (LDU,M)
        ///          	On entry, if JOBU = 'U', U must contain a matrix U1 (usually
        ///          	the unitary matrix returned by ZGGSVP).
        ///          	On exit,
        ///          	if JOBU = 'I', U contains the unitary matrix U;
        ///          	if JOBU = 'U', U contains the product U1*U.
        ///          	If JOBU = 'N', U is not referenced.
        ///  - ldu [in] 	(int) 
        /// LDU     (input) INTEGER
        ///         The leading dimension of the array U. LDU >= max(1,P) if
        ///         JOBU = 'U'; LDU >= 1 otherwise.
        ///  - v [out] 	(ArrayMath[,]<Complex>) 
        /// V       (input/output) Complex array, dimension (LDV,M)
        ///          	On entry, if JOBV = 'V', V must contain a matrix V1 (usually
        ///          	the unitary matrix returned by ZGGSVP).
        ///          	On exit,
        ///          	if JOBV = 'I', V contains the unitary matrix V;
        ///          	if JOBV = 'V', V contains the product V1*V.
        ///          	If JOBV = 'N', V is not referenced.
        ///  - ldv [in] 	(int) 
        /// LDV     (input) INTEGER
        ///         The leading dimension of the array V. LDV >= max(1,P) if
        ///         JOBV = 'V'; LDV >= 1 otherwise.
        ///  - q [out] 	(ArrayMath[,]<Complex>) 
        /// Q       (input/output) Complex array, dimension (LDQ,N)
        ///          	On entry, if JOBQ = 'Q', Q must contain a matrix Q1 (usually
        ///          	the unitary matrix returned by ZGGSVP).
        ///          	On exit,
        ///          	if JOBQ = 'I', Q contains the unitary matrix Q;
        ///          	if JOBQ = 'Q', Q contains the product Q1*Q.
        ///          	If JOBQ = 'N', Q is not referenced.
        ///  - ldq [out] 	(int) 
        /// LDQ     (input) INTEGER
        ///         The leading dimension of the array Q. LDQ >= max(1,N) if
        ///         JOBQ = 'Q'; LDQ >= 1 otherwise.
        /// working storage variables
        ///  - work [out] 	(ArrayMath[]<Complex>) 
        /// WORK    (workspace) DOUBLE PRECISION array, dimension (2*N)
        /// error variables
        ///  - ncycle [out] 	(int) 
        /// NCYCLE  (output) INTEGER
        ///          The number of cycles required for convergence.
        ///  - info [out] 	(int) 
        /// INFO    (output) INTEGER
        ///          = 0:  successful exit
        ///          < 0:  if INFO = -i, the i-th argument had an illegal value.
        ///          = 1:  convergence has not been achieved.
        ///}
        public static void O(char jobu, char jobv, char jobq, int m, int p, int n,
                                       int k, int l, Array2D<Complex<double>> a, Array2D<Complex<double>> b,
                                       double tola, double tolb, Array1D<double> alpha, Array1D<double> beta, Array2D<Complex<double>> u, Array2D<Complex<double>> v,
                                       Array2D<Complex<double>> q,
                                       Array1D<Complex<double>> work,
                                       out int ncycle, out int info)
        {
            ncycle = 0;
            info = 0;
            // Initialized data
            var ps = CoreImplementations<double>.LinearAlgebra;
            Complex<double> czero = Complex<double>.Zero;
            Complex<double> cone = Complex<double>.One;
            bool initu;
            bool wantu;
            bool initv;
            bool wantv;
            bool initq;
            bool wantq;
            bool upper;
            bool converged = false;
            int iter;
            int i;
            int j;
            double a1;
            double b1;
            double a3;
            double b3;
            double csq;
            double csu;
            double csv;
            Complex<double> snq;
            double rwk;
            Complex<double> a2;
            Complex<double> b2;
            Complex<double> snu;
            Complex<double> snv;
            int lda_dim1;
            int ldb_dim1;
            int ldu_dim1;
            int ldv_dim1;
            int ldq_dim1;
            // Parameter adjustments

            lda_dim1 = a.LeadingDimension;
            ldb_dim1 = b.LeadingDimension;
            ldu_dim1 = u.LeadingDimension;
            ldv_dim1 = v.LeadingDimension;
            ldq_dim1 = q.LeadingDimension;
            // Function Body
            initu = jobu == 'I';
            wantu = initu || jobu == 'U';
            initv = jobv == 'I';
            wantv = initv || jobv == 'V';
            initq = jobq == 'I';
            wantq = initq || jobq == 'Q';
            //
            //     Test the input parameters
            //
            info = 0;
            // The checks run in order and only the first failure is reported. The negative code is
            // the position of the offending argument in the LAPACK argument list, not its position
            // in this method.
            if (!(initu | wantu) && jobu != 'N')
            {
                info = -1;
            }
            else if (!(initv | wantv) && jobv != 'N')
            {
                info = -2;
            }
            else if (!(initq | wantq) && jobq != 'N')
            {
                info = -3;
            }
            else if (m < 0)
            {
                info = -4;
            }
            else if (p < 0)
            {
                info = -5;
            }
            else if (n < 0)
            {
                info = -6;
            }
            else if (lda_dim1 < Math.Max(1, m))
            {
                info = -10;
            }
            else if (ldb_dim1 < Math.Max(1, p))
            {
                info = -12;
            }
            else if (ldu_dim1 < 1 || (wantu && ldu_dim1 < m))
            {
                info = -18;
            }
            else if (ldv_dim1 < 1 || (wantv && ldv_dim1 < p))
            {
                info = -20;
            }
            else if (ldq_dim1 < 1 || (wantq && ldq_dim1 < n))
            {
                info = -22;
            }
            // On invalid input the routine returns before touching any array, and ncycle stays 0.
            if (info != 0)
            {
                ManagedLapack.ReportError("ZTGSJA", -info);
                return;
            }
            //
            //     Initialize U, V and Q, if necessary
            //
            if (initu)
            {
                O(MatrixTriangle.Both, m, m, czero, cone, u);
            }
            if (initv)
            {
                O(MatrixTriangle.Both, p, p, czero, cone, v);
            }
            if (initq)
            {
                O(MatrixTriangle.Both, n, n, czero, cone, q);
            }
            //
            //     Loop until convergence
            //
            upper = false;
            for (iter = 0; iter < 40; ++iter)
            {
                // Sweeps alternate direction: when upper is true the rotations remove the strictly
                // upper entries of the active L-by-L blocks, and when it is false they remove the
                // strictly lower ones. Convergence is tested only after a lower sweep, so each
                // test follows a full pair of sweeps, and the 40 iterations allow at most 20 such
                // pairs.
                upper = !upper;
                // Each (i, j) pair with i < j < l is handled once per sweep. When l < 2 this loop
                // does nothing, and the iteration reduces to the convergence test alone.
                for (i = 0; i <= l - 2; ++i)
                {
                    var brow = b.Row(i);
                    var vcol = v.Column(i);
                    for (j = i + 1; j < l; ++j)
                    {
                        a1 = 0d;
                        a2 = czero;
                        a3 = 0d;
                        // When M-K-L < 0, A has no row k+i for the last indices. Such missing
                        // entries are read as zero so that one set of formulas covers both shapes.
                        if (k + i < m)
                        {
                            a1 = a[k + i, n - l + i].Re;
                        }
                        if (k + j < m)
                        {
                            a3 = a[k + j, n - l + j].Re;
                        }
                        // Only the real part is read because the diagonal entries of B, and those
                        // of A, are forced to be real at the end of every step below. Taking .Re
                        // therefore loses nothing from the previous step.
                        b1 = brow[n - l + i].Re;
                        b3 = b[j, n - l + j].Re;
                        // The upper sweep takes the entry to the right of the diagonal (row i,
                        // column j). The lower sweep takes the entry below it (row j, column i).
                        // In both cases the 2-by-2 problem is built from the same diagonal pair.
                        if (upper)
                        {
                            if (k + i < m)
                            {
                                a2 = a[k + i, n - l + j];
                            }
                            b2 = brow[n - l + j];
                        }
                        else
                        {
                            if (k + j < m)
                            {
                                a2 = a[k + j, n - l + i];
                            }
                            b2 = b[j, n - l + i];
                        }
                        //
                        //                    Zero B(I,N-L+I) and B(J,N-L+J)
                        //
                        O(upper, a1, a2, a3, b1, b2, b3, out csu, out snu, out csv, out snv, out csq, out snq);
                        //
                        //                    Update (K+I)-th and (K+J)-th rows of matrix A: U**H *A
                        //
                        if (k + j < m)
                        {
                            // Row k+j of A exists only when k+j < m. Since i < j, row k+i then
                            // exists as well. If row k+j is absent, the left rotation of A is
                            // skipped entirely. The rotation still applies to B and Q, so the
                            // decomposition stays consistent.
                            O(l, a.RowFrom(k + j, n - l), a.RowFrom(k + i, n - l), csu,
                                Complex<double>.Conjugate(snu));
                        }
                        //
                        //                    Update I-th and J-th rows of matrix B: V**H *B
                        //
                        O(l, b.RowFrom(j, n - l), brow.From(n - l, ldb_dim1),
                                   csv, Complex<double>.Conjugate(snv));
                        //
                        //                    Update (N-L+I)-th and (N-L+J)-th columns of matrices
                        //                    A and B: A*Q and B*Q
                        O(Math.Min(k + l, m), a.Column(n - l + j),
                                   a.Column(n - l + i), csq, snq);
                        O(l, b.Column(n - l + j),
                                   b.Column(n - l + i), csq, snq);
                        if (upper)
                        {
                            if (k + i < m)
                            {
                                // The rotations should make this entry zero in exact arithmetic,
                                // but rounding leaves a small residue. It is stored as an exact
                                // zero so that the residue does not feed the next step or the
                                // convergence measure.
                                a[k + i, n - l + j] = czero;
                            }
                            brow[n - l + j] = czero;
                        }
                        else
                        {
                            if (k + j < m)
                            {
                                a[k + j, n - l + i] = czero;
                            }
                            b[j, n - l + i] = czero;
                        }
                        //
                        //                    Ensure that the diagonal elements of A and B are real.
                        //
                        if (k + i < m)
                        {
                            // The rotations can leave a small imaginary part on the diagonal.
                            // Dropping it keeps the real-diagonal invariant that later steps rely
                            // on when they read only .Re.
                            a[k + i, n - l + i] = new Complex<double>(a[k + i, n - l + i].Re);
                        }
                        if (k + j < m)
                        {
                            a[k + j, n - l + j] = new Complex<double>(a[k + j, n - l + j].Re);
                        }
                        brow[n - l + i] = new Complex<double>(brow[n - l + i].Re);
                        b[j, n - l + j] = new Complex<double>(b[j, n - l + j].Re);
                        //
                        //                    Update unitary matrices U, V, Q, if desired.
                        //
                        if (wantu && k + j < m)
                        {
                            // The left rotations of A and B use the conjugated sine, while U, V
                            // and Q use the plain sine. This keeps U**H*A*Q and V**H*B*Q equal to
                            // the updated A and B. U is rotated only when row k+j of A was
                            // rotated.
                            O(m, u.Column(k + j), u.Column(k + i), csu, snu);
                        }
                        if (wantv)
                        {
                            // vcol is column i of V, taken once per i. It pairs with column j in
                            // the same way that brow pairs with row j of B.
                            O(p, v.Column(j), vcol.From(0), csv, snv);
                        }
                        if (wantq)
                        {
                            O(n, q.Column(n - l + j), q.Column(n - l + i), csq, snq);
                        }
                    }
                }
                //
                //               Test for convergence
                //
                if (!upper)
                {
                    //
                    //                 Compute the (K+L)-th diagonal element of A and
                    //                 the M-th diagonal element of B, and find the minimum
                    //                 off-diagonal element of A or B.
                    //
                    a1 = 0d;
                    // The convergence measure runs over the rows that exist in both A and B, which
                    // is min(l, m-k) rows. For each row i, the trailing l-i entries of A go into
                    // the first half of work and those of B go into the second half starting at
                    // offset l, so work must hold at least 2*l entries.
                    for (i = 0; i < Math.Min(l, m - k); ++i)
                    {
                        ps.Copy(l - i, a.RowFrom(k + i, n - l + i), work);
                        ps.Copy(l - i, b.RowFrom(i, n - l + i), work.From(l));
                        O(l - i, work, work.From(l), out rwk);
                        a1 = Math.Max(a1, rwk);
                    }
                    // The largest per-row value must fall within the smaller of the two
                    // tolerances. With tola = 1e-12 and tolb = 1e-10, for example, a measure of
                    // 5e-11 is not enough to stop.
                    if (Math.Abs(a1) <= Math.Min(tola, tolb))
                    {
                        converged = true;
                        break;
                    }
                }
            }
            // This branch is taken only when all 40 iterations ran without meeting the test. In
            // that case alpha and beta are left untouched and R is not formed.
            if (!converged)
            {
                //
                //     The algorithm has not converged after ITER iterations.
                //
                info = 1;
            }
            else
            {
                //
                //     The algorithm has converged.
                //     Compute the generalized singular value pairs (ALPHA, BETA), and
                //     set the triangular matrix R to array A.
                //
                for (i = 0; i < k; ++i)
                {
                    // The first K pairs belong to the identity block of D1, so every one of them
                    // is (1, 0).
                    alpha[i] = 1d;
                    beta[i] = 0d;
                }
                for (i = 0; i < Math.Min(l, m - k); ++i)
                {
                    a1 = a[k + i, n - l + i].Re;
                    b1 = b[i, n - l + i].Re;
                    //
                    //        when  A(K+I,N-L+I) = (0.0,0.0)
                    //
                    if (a1 != 0d)
                    {
                        // Because both diagonals are real, gamma is a real ratio of the B and A
                        // diagonal entries of row i. For example, a1 = 2 and b1 = -1 give gamma =
                        // -0.5.
                        double gamma___ = b1 / a1;
                        if (gamma___ < 0d)
                        {
                            // A negative ratio is made positive by negating row i of B. Column i
                            // of V is negated with it, so V**H*B is unchanged. This keeps beta
                            // nonnegative.
                            ps.MultiplyInPlace(l - i, -1.0, b.RowFrom(i, n - l + i));
                            if (wantv)
                            {
                                ps.MultiplyInPlace(p, -1.0, v.Column(i));
                            }
                        }
                        Z(Math.Abs(gamma___), 1.0, out beta.Values[beta.GetIndex((k + i))],
                                    out alpha.Values[alpha.GetIndex((k + i))], out rwk);

                        // The row is divided by the larger of alpha and beta. The divisor is then
                        // never the smaller, possibly tiny, value.
                        if (alpha[k + i] >= beta[k + i])
                        {
                            ps.MultiplyInPlace(l - i, 1.0 / alpha[k + i],
                                a.RowFrom(k + i, n - l + i));
                        }
                        else
                        {
                            // When beta is the larger value, the scaled row of B becomes row k+i
                            // of R. It is copied into A so that R is always stored in A, as the
                            // purpose section describes.
                            ps.MultiplyInPlace(l - i, 1d / beta[k + i], b.RowFrom(i, n - l + i));
                            ps.Copy(l - i, b.RowFrom(i, n - l + i), a.RowFrom(k + i, n - l + i));
                        }
                    }
                    else
                    {
                        // A zero diagonal in A means this pair is (0, 1). The row of B then
                        // supplies R directly without any scaling.
                        alpha[k + i] = 0d;
                        beta[k + i] = 1d;
                        ps.Copy(l - i, b.RowFrom(i, n - l + i), a.RowFrom(k + i, n - l + i));
                    }
                }
                //
                //     Post-assignment
                //
                for (i = m; i < k + l; ++i)
                {
                    alpha[i] = 0d;
                    beta[i] = 1d;
                }
                if (k + l < n)
                {
                    // Entries past k+l belong to the zero columns N-K-L of ( 0 R ), so both alpha
                    // and beta are 0 there.
                    for (i = k + l; i < n; ++i)
                    {
                        alpha[i] = 0d;
                        beta[i] = 0d;
                    }
                }
            }
            // iter is zero-based, so on convergence this gives the count of iterations used. For
            // example, a break during iter = 3 reports 4.
            ncycle = iter + 1;
            //
            //     End of ZTGSJA
            //
        }

        /// Purpose
        ///    Returns the value of the one norm, the infinity norm, the
        ///    Frobenius norm, or the largest absolute value of any element
        ///    of a complex upper Hessenberg matrix A.
        ///
        /// The following norms are supported:
        ///          = MatrixNorm.Maximum:  max(abs(A(i,j)))
        ///          = MatrixNorm.OneNorm:         norm1(A),
        ///          = MatrixNorm.InfinityNorm:         normI(A),
        ///          = MatrixNorm.FrobeniusNorm:         normF(A).
        ///
        /// Arguments
        /// norm [in] (choice MatrixNorm) Specifies the norm of the matrix to compute.
        ///  - n [in] 	(int) 
        /// n        (input) INTEGER
        ///         The order of the matrix A. N >= 0.
        ///  - a [in] 	(Complex) 
        /// A        (input) complex array, dimension (LDA,N)
        ///         The matrix in upper Hessenberg form.
        ///  - work [workarray,out] 	(double) 
        /// WORK     (workspace) DOUBLE PRECISION array, dimension (LWORK),
        ///         where LWORK >= N when NORM = 'I'; otherwise, WORK is not
        ///         referenced.
        /// output variables (including function value and ref variables)
        ///  - returned [out] 	(double) 
        /// The target matrix's norm.
        public static double O(MatrixNorm norm,
                                     int n, Array2D<Complex<double>> a,
                                     Array1D<double> work)
        {
            // System generated locals
            double returned_value;

            // Local variables
            int j;
            int __lapack_i;
            double sum, ssq;
            double temp, value;
            // An empty matrix has norm 0, and in that case work is not touched.
            if (n == 0)
            {
                value = 0.0;
            }
            else if (norm == MatrixNorm.Maximum)
            {
                //
                //        Find max(abs(A(i,j))).
                //
                value = 0.0;
                for (j = 0; j <= n - 1; j++)
                {
                    var acol = a.Column(j);
                    // An upper Hessenberg column j can be nonzero only in rows 0 through j+1,
                    // capped at n-1. With n = 4 and j = 1, rows 0 to 2 are read. With j = 3, rows
                    // 0 to 3 are read. Entries below that band are never read, so they may hold
                    // anything.
                    for (__lapack_i = 0; __lapack_i <= Math.Min(n - 1, j + 1); ++__lapack_i)
                    {
                        temp = Complex<double>.Abs(acol[__lapack_i]);
                        if (value < temp || O(temp))
                        {
                            value = temp;
                        }
                    }
                }
            }
            else if (norm == MatrixNorm.OneNorm || norm == MatrixNorm.OneNorm)
            {
                //
                //        Find norm1(A).
                //
                value = 0.0;
                // The one norm is the largest column sum of absolute values, taken over the same
                // Hessenberg band in each column.
                for (j = 0; j <= n - 1; j++)
                {
                    sum = 0.0;
                    for (__lapack_i = 0; __lapack_i <= Math.Min(n - 1, j + 1); ++__lapack_i)
                    {
                        sum += Complex<double>.Abs(a[__lapack_i, j]);
                    }
                    if (value < sum || O(sum))
                    {
                        value = sum;
                    }
                }
            }
            else if (norm == MatrixNorm.InfinityNorm)
            {
                //
                //        Find normI(A).
                //
                VectorOperations.SetValue(n, 0.0, work);
                for (j = 0; j <= n - 1; j++)
                {
                    for (__lapack_i = 0; __lapack_i <= Math.Min(n - 1, j + 1); ++__lapack_i)
                    {
                        work[__lapack_i] = work[__lapack_i] + Complex<double>.Abs(a[__lapack_i, j]);
                    }
                }
                value = 0.0;
                // The infinity norm is the largest of the n row sums built above.
                for (__lapack_i = 0; __lapack_i <= n - 1; ++__lapack_i)
                {
                    temp = work[__lapack_i];
                    if (value < temp || O(temp))
                    {
                        value = temp;
                    }
                }
            }
            else if (norm == MatrixNorm.FrobeniusNorm || norm == MatrixNorm.FrobeniusNorm)
            {
                //
                //        Find normF(A).
                //
                ssq = 0.0;
                // The Frobenius sum is held as a scaled pair, starting at scale 0 and sum 1. The
                // norm is recovered as ssq*sqrt(sum). With ssq = 2 and sum = 4, for example, the
                // norm is 4.
                sum = 1.0;
                for (j = 0; j <= n - 1; j++)
                {
                    // Column j holds min(n, j+2) entries inside the band. For example, j = 0
                    // contributes 2 entries when n ≥ 2.
                    AB(Math.Min(n, j + 2),
                        a.Column(j), ref ssq, ref sum);
                }
                value = ssq * Math.Sqrt(sum);
            }
            else
            {
                // Any norm value not handled above yields 0.
                value = 0.0;
            }
            returned_value = value;
            return returned_value;
        }
    }
}
