using System;
using System.Security;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal partial class HY
    {
        /// <summary>
        /// Computes eigenvalues, and optionally left and right eigenvectors, of a general complex
        /// n-by-n matrix. It balances, reduces to Hessenberg form, runs QR iteration and
        /// back-transforms. A is overwritten. info &lt; 0 flags a bad argument; info &gt; 0 means
        /// QR iteration did not converge.
        /// </summary>
        public static void O(
            Char jobvl,
            Char jobvr,
            Int32 n,
            Array2D<Complex<System.Double>> a,
            Array1D<Complex<System.Double>> w,
            Array2D<Complex<System.Double>> vl,
            Array2D<Complex<System.Double>> vr,
            Array1D<Complex<System.Double>> work,
            Int32 lwork,
            Array1D<System.Double> rwork,
            out Int32 info)
        {
            info = 0;
            LinearAlgebraOperations<Double> linalg = CoreImplementations<Double>.FullLinearAlgebra;

            Boolean lquery;
            Boolean wantvl;
            Boolean wantvr;
            Boolean scalea;
            Array1D<Boolean> select = new Array1D<Boolean>(1);
            Array1D<Double> dum = new Array1D<Double>(1);
            MatrixOperationSide side = MatrixOperationSide.Left;

            Int32 maxwrk = 0;
            Int32 nout;
            Int32 strtrw = 0;
            Int32 hswork;
            Int32 idum;
            Int32 k;
            Int32 ilo;
            Int32 ihi;
            Int32 ibal;
            Int32 itau;
            Int32 iwork;
            Int32 minwrk = 0;

            Double anrm;
            Double cscale = 0;
            Double eps;
            Double bignum;
            Double smlnum;

            /*  Test the input arguments */
            info = 0;
            // lwork == -1 is a size query. Only work[0] is written, with the preferred length, and
            // nothing is computed.
            lquery = lwork == -1;
            wantvl = (jobvl == 'V');
            wantvr = (jobvr == 'V');
            // Only 'V' and 'N' are accepted for each job flag; any other letter, including lower
            // case, is rejected.
            if (!wantvl && !(jobvl == 'N'))
            {
                info = -1;
            }
            else if (!wantvr && !(jobvr == 'N'))
            {
                info = -2;
            }
            else if (n < 0)
            {
                info = -3;
            }
            else if (a.LeadingDimension < Math.Max(1, n))
            {
                info = -5;
            }
            else if (vl.LeadingDimension < 1 || wantvl && vl.LeadingDimension < n)
            {
                info = -8;
            }
            else if (vr.LeadingDimension < 1 || wantvr && vr.LeadingDimension < n)
            {
                info = -10;
            }

            //  Compute workspace
            /*   (Note: Comments in the code beginning "Workspace:" describe the
                 minimal amount of workspace needed at that point in the code,
                 as well as the preferred amount for good performance.
                 NB refers to the optimal block size for the immediately
                 following subroutine, as returned by ILAENV.
                 HSWORK refers to the workspace preferred by ZHSEQR, as
                 calculated above. HSWORK is computed assuming ILO=1 and IHI=N,
                 the worst case.)
            */

            if (info == 0)
            {
                // An empty matrix still reports 1 so that callers never allocate a zero-length
                // buffer.
                if (n == 0)
                {
                    minwrk = 1;
                    maxwrk = 1;
                }
                else
                {
                    // The first n entries of work hold the Hessenberg tau values, so every size
                    // here is n plus what the next routine needs.
                    maxwrk = n + n * Z(1, "ZGEHRD", " ", n, 1, n, 0);
                    minwrk = 2 * n;
                    if (wantvl)
                    {
                        maxwrk = Math.Max(maxwrk, n + (n - 1) * Z(1, "ZUNGHR", " ", n, 1, n, -1));
                        // Run as a size query with lwork -1. Its preferred size is read back from
                        // work[0] just below.
                        HY.Z('S', 'V', n, 1, n, a, w, vl, work, -1, out info);
                    }
                    else if (wantvr)
                    {
                        maxwrk = Math.Max(maxwrk, n + (n - 1) * Z(1, "ZUNGHR", " ", n, 1, n, -1));
                        HY.Z('S', 'V', n, 1, n, a, w, vr, work, -1, out info);
                    }
                    else
                    {
                        HY.Z('E', 'N', n, 1, n, a, w, vr, work, -1, out info);
                    }
                    // hswork is sized for ilo=1, ihi=n, the worst case, so the real call later
                    // never needs more.
                    hswork = (Int32)work[0].Re;
                    maxwrk = Math.Max(maxwrk, Math.Max(hswork, minwrk));
                }
                work[0] = new Complex<Double>(maxwrk);
                // The minimum 2*n holds tau plus n entries for Hessenberg reduction. With n=5 the
                // call needs lwork >= 10.
                if (lwork < minwrk && !lquery)
                {
                    info = -12;
                }
            }

            if (info != 0)
            {
                // The error is reported against the public routine name, with the argument
                // position as a positive number.
                ManagedLapack.EG("ZGEEV ", -info);
                return;
            }
            else if (lquery)
            {
                // Quick return in case of workspace query.
                return;
            }

            // Quick return if A is 0-by-0.
            if (n == 0)
            {
                return;
            }

            //  Get machine constants
            eps = O('P');
            smlnum = O('S');
            bignum = 1 / smlnum;
            HY.O(ref smlnum, ref bignum);
            // Keeping the range at sqrt(safe minimum)/eps leaves headroom so that the iteration
            // and the vector norms below neither underflow nor overflow.
            smlnum = Math.Sqrt(smlnum) / eps;
            bignum = 1 / smlnum;

            //   Scale A if max element outside range [SMLNUM,BIGNUM].

            anrm = O(MatrixNorm.Maximum, n, n, a, dum);
            scalea = false;
            // A zero matrix is left unscaled, because scaling from anrm=0 would divide by zero.
            if (anrm > 0 && anrm < smlnum)
            {
                scalea = true;
                cscale = smlnum;
            }
            else if (anrm > bignum)
            {
                scalea = true;
                cscale = bignum;
            }
            if (scalea)
            {
                O('G', 0, 0, anrm, cscale, n, n, a, out idum);
            }

            //   Balance the matrix.
            //   (CWorkspace: none)
            //   (RWorkspace: need N)
            ibal = 0;
            // rwork[0..n-1] receives the balancing scale factors. They must survive until the
            // eigenvectors are back-transformed.
            O('B', n, a, out ilo, out ihi, rwork.From(ibal), out idum);

            //   Reduce to upper Hessenberg form.
            //   (CWorkspace: need 2*N, prefer N+N*NB)
            //   (RWorkspace: none)
            itau = 0;
            // work[itau..itau+n-1] keeps tau. Later routines start their scratch at iwork so tau
            // is not overwritten before it is used.
            iwork = itau + n;
            O(n, ilo, ihi, a, work.From(itau), work.From(iwork), lwork - iwork, out idum);

            if (wantvl)
            {
                //  Want left eigenvectors
                //  Copy Householder vectors to VL

                side = MatrixOperationSide.Left;
                // Only the lower triangle holds the Householder vectors, so only it is copied
                // before the unitary matrix is expanded in place.
                O(MatrixTriangle.Lower, n, n, a, vl);

                //  Generate unitary matrix in VL
                //  (CWorkspace: need 2*N-1, prefer N+(N-1)*NB)
                //  (RWorkspace: none)
                CB(n, ilo, ihi, vl, work.From(itau), work.From(iwork), lwork - iwork, out idum);

                //  Perform QR iteration, accumulating Schur vectors in VL
                //  (CWorkspace: need 1, prefer HSWORK (see comments) )
                //  (RWorkspace: none)
                iwork = itau;
                HY.Z('S', 'V', n, ilo, ihi, a, w, vl, work.From(iwork), lwork - iwork, out info);

                if (wantvr)
                {
                    //  Want left and right eigenvectors
                    //  Copy Schur vectors to VR
                    side = MatrixOperationSide.Left;
                    // Both sets come from the same Schur vectors. A copy is made before the
                    // back-transform overwrites VL.
                    O(MatrixTriangle.Both, n, n, vl, vr);
                }
            }
            else if (wantvr)
            {
                // Want right eigenvectors
                // Copy Householder vectors to VR
                side = MatrixOperationSide.Right;
                O(MatrixTriangle.Lower, n, n, a, vr);
                //  Generate unitary matrix in VR
                //  (CWorkspace: need 2*N-1, prefer N+(N-1)*NB)
                //  (RWorkspace: none)
                CB(n, ilo, ihi, vr, work.From(itau), work.From(iwork), lwork - iwork, out idum);
                //  Perform QR iteration, accumulating Schur vectors in VR
                //  (CWorkspace: need 1, prefer HSWORK (see comments) )
                //  (RWorkspace: none)
                iwork = itau;
                HY.Z('S', 'V', n, ilo, ihi, a, w, vr, work.From(iwork), lwork - iwork, out info);
            }
            else
            {
                //   Compute eigenvalues only
                //   (CWorkspace: need 1, prefer HSWORK (see comments) )
                //   (RWorkspace: none)
                iwork = itau;
                HY.Z('E', 'N', n, ilo, ihi, a, w, vr, work.From(iwork), lwork - iwork, out info);
            }

            // A positive info means the QR iteration failed. The eigenvectors are skipped, and
            // only the eigenvalues found so far are rescaled below.
            if (info <= 0)
            {
                // If INFO > 0 from ZHSEQR, then quit
                // If WANTVL or WANTVR, backtransform Schur vectors to get
                // left or right eigenvectors of A
                if (wantvl | wantvr)
                {
                    // The triangular eigenvector routine uses rwork after the n balancing factors.
                    // Later the same slot holds the squared magnitudes.
                    strtrw = ibal + n;
                    // side still names Left when both sets are wanted. The call fills VL, and also
                    // VR because vr was copied from the Schur vectors.
                    O(side, 'B', select, n, a, vl, vr, n, out nout, work.From(iwork), rwork.From(strtrw), out idum);
                }

                if (wantvl)
                {
                    // Undo balancing of left eigenvectors
                    // (CWorkspace: none)
                    // (RWorkspace: need N)

                    // Normalize left eigenvectors and make largest component real
                    O('B', Extreme.Mathematics.MatrixOperationSide.Left, n, ilo, ihi, rwork.From(ibal), n, vl, out idum);
                    // Each column is scaled to unit 2-norm and then rotated by a unit phase, which
                    // makes its largest-magnitude entry real and non-negative.
                    for (var i = 0; i < n; i++)
                    {
                        var vlColI = vl.Column(i);
                        var scl2 = 1 / linalg.TwoNorm(n, vl.Column(i));
                        linalg.MultiplyInPlace(n, scl2, vl.Column(i));
                        for (k = 0; k < n; k++)
                        {
                            // Squared moduli are kept so the largest entry can be found without a
                            // square root per element.
                            rwork[strtrw + k] = Elementary.Pow(vlColI[k].Re, 2) + Elementary.Pow(vlColI[k].Im, 2);
                        }
                        k = Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations.AbsoluteMaxIndex(n, rwork.From(strtrw).O);

                        // conj(v_k)/|v_k| has modulus 1, so the norm is kept. The product v_k*d
                        // equals |v_k|, which is real. The imaginary part is zeroed next to remove
                        // rounding residue.
                        var d = Complex<Double>.Conjugate(vl[k, i]) / Math.Sqrt(rwork[strtrw + k]);
                        linalg.MultiplyInPlace(n, d, vl.Column(i));
                        vl[k, i] = new Complex<double>(vl[k, i].Re, 0);
                    }
                }

                if (wantvr)
                {
                    // Undo balancing of right eigenvectors
                    // (CWorkspace: none)
                    // (RWorkspace: need N)

                    // Normalize right eigenvectors and make largest component real
                    O('B', Extreme.Mathematics.MatrixOperationSide.Right, n, ilo, ihi, rwork.From(ibal), n, vr, out idum);
                    for (var i = 0; i < n; i++)
                    {
                        var vrColI = vr.Column(i);
                        var scl2 = 1 / linalg.TwoNorm(n, vr.Column(i));
                        linalg.MultiplyInPlace(n, scl2, vr.Column(i));
                        for (k = 0; k < n; k++)
                        {
                            rwork[strtrw + k] = Elementary.Pow(vrColI[k].Re, 2) + Elementary.Pow(vrColI[k].Im, 2);
                        }
                        k = CoreImplementations<Double>.LinearAlgebra.AbsoluteMaxIndex(n, rwork.From(strtrw));
                        var d = Complex<Double>.Conjugate(vr[k, i]) / Math.Sqrt(rwork[strtrw + k]);
                        linalg.MultiplyInPlace(n, d, vr.Column(i));
                        vr[k, i] = new Complex<double>(vr[k, i].Re, 0);
                    }
                }
            }

            // Undo scaling if necessary
            if (scalea)
            {
                // On failure, only w[info..n-1] holds converged eigenvalues, so only those are
                // unscaled. With info=0 all n are unscaled. The max(...,1) keeps the view legal
                // when info equals n.
                O('G', 0, 0, cscale, anrm, n - info, 1, w.AsArray2DFrom(info, Math.Max(n - info, 1)), out idum);
                if (info > 0)
                {
                    // The eigenvalues isolated by balancing, w[0..ilo-2], are also final and need
                    // unscaling.
                    O('G', 0, 0, cscale, anrm, ilo - 1, 1, w.AsArray2DFrom(0, n), out idum);
                }
            }

            // Written again because the calls above used work[0] as scratch.
            work[0] = new Complex<Double>(maxwrk);
        }

        /// <summary>
        /// Unblocked QR factorization of an m-by-n matrix. R ends up on and above the diagonal. The
        /// reflector vectors are stored below the diagonal, and tau is filled with min(m,n)
        /// entries. work needs n entries.
        /// </summary>
        public static void V(Int32 m, Int32 n, Array2D<Complex<System.Double>> a, Array1D<Complex<System.Double>> tau, Array1D<Complex<System.Double>> work, out Int32 info)
        {
            info = 0;
            Int32 i;
            Int32 k;
            Complex<Double> aii;

            /*     Test the input arguments */
            info = 0;
            if (m < 0)
            {
                info = -1;
            }
            else if (n < 0)
            {
                info = -2;
            }
            else if (a.LeadingDimension < Math.Max(1, m))
            {
                info = -4;
            }
            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("ZGEQR2", -info);
                return;
            }

            k = Math.Min(m, n);

            for (i = 0; i < k; i++)
            {
                //              Generate elementary reflector H(i) to annihilate A(i+1:m,i)
                Int32 len = (m - i);

                // With i = m-1 this clamps to the last row and the vector has length 0. This keeps
                // the view in range.
                Int32 rowind = Math.Min(i + 2, m) - 1;
                Int32 colind = i;
                // alpha aliases a[i,i], so the reflector generator writes beta straight onto the
                // diagonal.
                ref var alpha = ref a.Values[a.GetIndex(i, i)];
                V(len, ref alpha, a.ColumnFrom(rowind, colind), out tau.Values[tau.GetIndex(i)]);
                if (i + 1 < n)
                {
                    /*                 Apply H(i) to A(i:m,i+1:n) from the left */

                    aii = a[i, i];
                    a[i, i] = Complex<double>.One;
                    // Applying H(i)^H requires the conjugate of tau.
                    O(MatrixOperationSide.Left, m - i, n - i - 1, a.ColumnFrom(i, i), Complex<double>.Conjugate(tau[i]), a.From(i, i + 1), work);
                    a[i, i] = aii;
                }
            }
        }

        /// <summary>
        /// Blocked QR factorization. It uses panels of nb columns with compact WY updates when the
        /// block size and workspace allow, and unblocked code for the rest.
        /// </summary>
        public static void V(Int32 m, Int32 n, Array2D<Complex<System.Double>> a, Array1D<Complex<System.Double>> tau, Array1D<Complex<System.Double>> work, Int32 lwork, out Int32 info)
        {
            info = 0;

            Boolean lquery;

            Int32 k;
            Int32 nbmin;
            Int32 nx;
            Int32 i;
            Int32 ib;
            Int32 ldwork = 0;
            Int32 iinfo;
            Int32 nb;
            Int32 iws;

            /*     Test the input arguments */
            int a_dim1;
            a_dim1 = a.LeadingDimension;

            info = 0;
            nb = Z(1, "ZGEQRF", " ", m, n, -1, -1);
            // The preferred size n*nb is published before validation, so a size query returns it.
            work[0] = new Complex<Double>(n * nb);
            lquery = lwork == -1;
            if (m < 0)
            {
                info = -1;
            }
            else if (n < 0)
            {
                info = -2;
            }
            else if (a_dim1 < Math.Max(1, m))
            {
                info = -4;
            }
            else if (lwork < Math.Max(1, n) && !lquery)
            {
                info = -7;
            }
            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("ZGEQRF", -info);

                return;
            }
            else if (lquery)
            {
                return;
            }

            // Quick return if possible
            k = Math.Min(m, n);
            if (k == 0)
            {
                // For an empty matrix, report 1 as the used workspace rather than n*nb.
                work[0] = new Complex<double> ( 1);
                return;
            }

            nbmin = 2;
            nx = 0;
            iws = n;
            if (nb > 1 && nb < k)
            {
                // Determine when to cross over from blocked to unblocked code.
                nx = Math.Max(0, Z(3, "ZGEQRF", " ", m, n, -1, -1));
                if (nx < k)
                {
                    // Determine if workspace is large enough for blocked code.
                    ldwork = n;
                    // The blocked path needs an n-by-nb work area: the first ib columns hold T,
                    // and the columns from ib hold the update scratch.
                    iws = ldwork * nb;
                    if (lwork < iws)
                    {
                        // Not enough workspace to use optimal NB: reduce NB and
                        // determine the minimum value of NB.
                        nb = lwork / ldwork;
                        nbmin = Math.Max(2, Z(2, "ZGEQRF", " ", m, n, -1, -1));
                    }
                }
            }


            if (nb >= nbmin && nb < k && nx < k)
            {
                // Use blocked code initially
                i = 0;
                // nb is positive here, so the loop runs while i <= k-nx-1. The last nx columns are
                // left to unblocked code.
                while (nb > 0 ? i <= k - nx - 1 : i >= k - nx - 1)
                {
                    ib = Math.Min(k - i, nb);
                    V(m - i, ib, a.From(i, i), tau.From(i), work, out iinfo);
                    if (i + ib < n)
                    {
                        /*                 Form the triangular factor of the block reflector */
                        /*                 H = H(i) H(i+1) . . . H(i+ib-1) */
                        O('F', 'C', m-i, ib, a.From(i, i), tau.From(i), work.AsArray2DFrom(0, ldwork));
                        /*                 Apply H**H to A(i:m,i+ib:n) from the left */
                        O(MatrixOperationSide.Left, 
                            TransposeOperation.ConjugateTranspose, 'F', 'C', m - i, n - i - ib, ib, a.From(i, i), 
                            work.AsArray2DFrom(0, ldwork), a.From(i, i + ib), work.AsArray2DFrom(ib, ldwork)); 
                    }
                    i += nb;
                }
            }
            else
            {
                i = 0;
            }

            // The remaining columns, or all of them when blocking was not used, are factored with
            // unblocked code.
            if (i < k)
            {
                V(m - i, n - i, a.From(i, i), tau.From(i), work, out iinfo);
            }

            work[0] = new Complex<double>(iws);
        }

        /// <summary>
        /// QR factorization with column pivoting. On entry a nonzero jpvt[j] pins column j to the
        /// front. On exit jpvt[j] is the 1-based original index of column j. rwork needs 2*n
        /// entries.
        /// </summary>
        public static void O(Int32 m, Int32 n, Array2D<Complex<System.Double>> a, Array1D<Int32> jpvt, Array1D<Complex<System.Double>> tau, Array1D<Complex<System.Double>> work, Int32 lwork, Array1D<System.Double> rwork, out Int32 info)
        {
            info = 0;
            LinearAlgebraOperations<Double> linalg = CoreImplementations<Double>.FullLinearAlgebra;

            Boolean lquery;

            Int32 j;
            Int32 fjb;
            Int32 sm;
            Int32 sn;
            Int32 sminmn;
            Int32 na;
            Int32 nb;
            Int32 nx;
            Int32 nfxd;
            Int32 itemp;
            Int32 nbmin;
            Int32 jmaxb;
            Int32 minmn = 0;
            Int32 iws = 0;
            Int32 topbmn;
            Int32 lwkopt;

            /*     Test input arguments */
            /*     ==================== */
            Int32 a_dim1 = a.LeadingDimension;

            info = 0;
            lquery = lwork == -1;
            if (m < 0)
            {
                info = -1;
            }
            else if (n < 0)
            {
                info = -2;
            }
            else if (a_dim1 < Math.Max(1, m))
            {
                info = -4;
            }
            if (info == 0)
            {
                minmn = Math.Min(m, n);
                if (minmn == 0)
                {
                    iws = 1;
                    lwkopt = 1;
                }
                else
                {
                    // The minimum n+1 covers the unblocked pivoting step. The preferred size
                    // assumes the block size for plain QR.
                    iws = n + 1;
                    nb = Z(1, "ZGEQRF", " ", m, n, -1, -1);
                    lwkopt = (n + 1) * nb;
                }
                work[0] = new Complex<double>(lwkopt);

                if (lwork < iws && !lquery)
                {
                    info = -8;
                }
            }

            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("ZGEQP3", -info);
                return;
            }
            else if (lquery)
            {
                return;
            }
            /*     Quick return if possible. */
            if (minmn == 0)
            {
                return;
            }

            /*     Move initial columns up front. */

            nfxd = 0;
            // Pinned columns are swapped to the front in order, and jpvt is rewritten to 1-based
            // original indices. Free columns keep their own index.
            for (j = 0; j < n; ++j)
            {
                if (jpvt[j] != 0)
                {
                    if (j != nfxd)
                    {
                        linalg.Swap(m, a.Column(j), a.Column(nfxd));
                        jpvt[j] = jpvt[nfxd];
                        jpvt[nfxd] = j+1;
                    }
                    else
                    {
                        jpvt[j] = j+1;
                    }
                    ++nfxd;
                }
                else
                {
                    jpvt[j] = j+1;
                }
            }
            // nfxd now counts pinned columns minus one. The nfxd+1 terms below recover the count.
            --nfxd;

            /*     Factorize fixed columns */
            /*     ======================= */

            /*     Compute the QR factorization of fixed columns and update */
            /*     remaining columns. */

            if (nfxd + 1 > 0)
            {
                na = Math.Min(m, nfxd + 1);
                V(m, na, a, tau, work, lwork, out info);
                // The QR of the pinned block reports its used workspace in work[0], so iws tracks
                // the maximum over all phases.
                iws = Math.Max(iws, (Int32)work[0].Re);

                if (na < n)
                {
                    // Q^H from the pinned block is applied to the free columns before they are
                    // pivoted.
                    O(MatrixOperationSide.Left, TransposeOperation.ConjugateTranspose, m, n - na, na, a, tau, a.From(0, na), work, lwork, out info);
                    iws = Math.Max(iws, (Int32)work[0].Re);
                }
            }

            /*     Factorize free columns */
            /*     ====================== */

            if (nfxd + 1 < minmn)
            {
                // The free part is the trailing sm-by-sn block, starting at row and column nfxd+1.
                sm = m - nfxd - 1;
                sn = n - nfxd - 1;
                sminmn = minmn - nfxd - 1;
                nb = Z(1, "ZGEQRF", " ", sm, sn, -1, -1);
                nbmin = 2;
                nx = 0;
                if (nb > 1 && nb < sminmn)
                {
                    nx = Math.Max(0, Z(3, "ZGEQRF", " ", sm, sn, -1, -1));
                    if (nx < sminmn)
                    {
                        itemp = (sn + 1) * nb;
                        iws = Math.Max(iws, itemp);
                        if (lwork < itemp)
                        {
                            // Reduce the block size to fit lwork. With sn=99 and lwork=500 this
                            // gives nb=5.
                            nb = lwork / (sn + 1);
                            nbmin = Math.Max(2, Z(2, "ZGEQRF", " ", sm, sn, -1, -1));
                        }
                    }
                }
                /*        Initialize partial column norms */
                j = nfxd + 1;
                for (; j < n; j++)
                {
                    // rwork[j] holds the partial column norms that are downdated during pivoting.
                    // rwork[n+j] keeps the original norm, used to decide when to recompute.
                    rwork[j] = linalg.TwoNorm(sm, a.ColumnFrom(nfxd + 1, j));
                    rwork[n + j] = rwork[j];
                }
                if (nb >= nbmin && nb < sminmn && nx < sminmn)
                {
                    /*           Use blocked code */
                    j = nfxd + 1;
                    topbmn = minmn - nx;
                    while (j < topbmn)
                    {
                        jmaxb = Math.Min(nb, topbmn - j);
                        // Each panel call may stop early and reports the columns it actually
                        // factored in fjb. For this reason j advances by fjb and not by nb.
                        O(m, n - j, j, jmaxb, out fjb, 
                            a.From(0, j), jpvt.From(j), tau.From(j), rwork.From(j), rwork.From(n + j), work.From(0), work.AsArray2DFrom(jmaxb, n-j));
                        j += fjb;
                    }
                }
                else
                {
                    j = nfxd + 1;
                }
                /*        Use unblocked code to factor the last or only block. */
                if (j < minmn)
                {
                    O(m, n - j, j, a.From(0, j), jpvt.From(j), tau.From(j), rwork.From(j), rwork.From(n + j), work.From(0));
                }

            }
            work[0] = new Complex<Double>(iws);
        }

        /// <summary>
        /// Unblocked reduction to real bidiagonal form, upper if m &gt;= n and lower otherwise. Q
        /// reflectors are stored in the columns and P reflectors in the rows, with d and e
        /// receiving the real diagonal and off-diagonal. work needs max(m,n) entries.
        /// </summary>
        public static void O(Int32 m, Int32 n, Array2D<Complex<System.Double>> a, Array1D<System.Double> d, Array1D<System.Double> e, Array1D<Complex<System.Double>> tauq, Array1D<Complex<System.Double>> taup, Array1D<Complex<System.Double>> work, out Int32 info)
        {
            info = 0;
            Int32 i;
            Complex<Double> alpha;

            /*     Test the input parameters */

            info = 0;
            if (m < 0)
            {
                info = -1;
            }
            else if (n < 0)
            {
                info = -2;
            }
            else if (a.LeadingDimension < Math.Max(1, m))
            {
                info = -4;
            }
            if (info < 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("ZGEBD2", -info);

                return;
            }
            if (m >= n)
            {
                /*        Reduce to upper bidiagonal form */
                i = 0;
                while (i < n)
                {
                    //  Generate elementary reflector H(i) to annihilate A(i+1:m,i)

                    alpha = a[i, i];
                    V(m - i, ref alpha, a.ColumnFrom(Math.Min(i + 2, m) - 1, i), out tauq.Values[tauq.GetIndex(i)]);
                    // The reflector leaves a real beta in alpha, so B is real even though A is
                    // complex.
                    d[i] = alpha.Re;
                    a[i, i] = Complex<Double>.One;

                    /*                 Apply H(i)' to A(i:m,i+1:n) from the left */

                    if (i + 1 < n)
                    {
                        O(MatrixOperationSide.Left, m - i, n - i - 1, a.ColumnFrom(i, i), Complex<double>.Conjugate(tauq[i]), a.From(i, i + 1), work);
                    }
                    // The diagonal is restored from d after the left update used a[i,i]=1 as the
                    // reflector head.
                    a[i, i] = new Complex<double>(d[i]);

                    if (i + 1 < n)
                    {
                        /*                    Generate elementary reflector G(i) to annihilate */
                        /*                    A(i,i+2:n) */

                        egy(n - i - 1, a.RowFrom(i, i+1));
                        alpha = a[i, i + 1];
                        V((n - i - 1), ref alpha, a.RowFrom(i, Math.Min(i + 3, n) - 1), out taup.Values[taup.GetIndex(i)]);
                        e[i] = alpha.Re;
                        a[i, i + 1] = Complex<Double>.One;

                        /*                 Apply G(i) to A(i+1:m,i+1:n) from the right */

                        O(MatrixOperationSide.Right, m - i - 1, n - i - 1, a.RowFrom(i, i+1), taup[i], a.From(i + 1, i + 1), work);
                        egy(n - i - 1, a.RowFrom(i, i+1));
                        a[i, i + 1] = new Complex<Double>(e[i]);
                    }
                    else
                    {
                        // The final column has no row to annihilate, so G is the identity.
                        taup[i] = Complex<double>.Zero;
                    }
                    i++;
                }
            }
            else
            {
                /*        Reduce to lower bidiagonal form */
                i = 0;
                while (i < m)
                {
                    /*                 Generate elementary reflector G(i) to annihilate A(i,i+1:n) */

                    egy(n - i, a.RowFrom(i, i));
                    alpha = a[i, i];
                    V(n - i, ref alpha, a.RowFrom(i, Math.Min(i +2, n) - 1), out taup.Values[taup.GetIndex(i)]);
                    d[i] = alpha.Re;
                    a[i, i] = Complex<Double>.One;

                    /*                 Apply G(i) to A(i+1:m,i:n) from the right */

                    if (i + 1 < m)
                    {
                        O(MatrixOperationSide.Right, m - i - 1, n - i, a.RowFrom(i, i), taup[i], a.From(i + 1, i), work);
                    }
                    egy(n - i, a.RowFrom(i, i));
                    a[i, i] = new Complex<double>( d[i]);
                    if (i + 1 < m)
                    {
                        /*                    Generate elementary reflector H(i) to annihilate */
                        /*                    A(i+2:m,i) */
                        alpha = a[i+1, i];
                            V((m-i-1), ref alpha, a.ColumnFrom(Math.Min(i + 3, m)-1, i), out tauq.Values[tauq.GetIndex(i)]);
                        e[i] = alpha.Re;
                        a[i+1, i] = Complex<Double>.One;
                        /*                 Apply H(i)' to A(i+1:m,i+1:n) from the left */
                        O(MatrixOperationSide.Left, m - i - 1, n - i - 1, a.ColumnFrom(i+1, i), Complex<double>.Conjugate(tauq[i]), a.From(i + 1, i + 1), work);
                        a[i+1, i] = new Complex<Double>(e[i]);
                    }
                    else
                    {
                        // The last row has nothing below it to annihilate, so H is the identity.
                        tauq[i] = Complex<double>.Zero;
                    }
                    i++;
                }
            }
        }

        public static void O(Int32 m, Int32 n, Array2D<Complex<System.Double>> a, Array1D<System.Double> d, Array1D<System.Double> e, Array1D<Complex<System.Double>> tauq, Array1D<Complex<System.Double>> taup, Array1D<Complex<System.Double>> work, Int32 lwork, out Int32 info)
        {
            /*     Purpose   
                   =======   

                   ZGEBRD reduces a general complex M-by-N matrix A to upper or lower   
                   bidiagonal form B by a unitary transformation Q' * A * P.   

                   If m >= n, B is upper bidiagonal; if m < n, B is lower bidiagonal.   

                   Arguments   
                   =========   

                   m       (input) INTEGER   
                           The number of rows in the matrix A.  M >= 0.   

                   n       (input) INTEGER   
                           The number of columns in the matrix A.  N >= 0.   

                   A       (input/output) COMPLEX*16 array, dimension (LDA,N)   
                           On entry, the M-by-N general matrix to be reduced.   
                           On exit,   
                           if m >= n, the diagonal and the first superdiagonal are   
                             overwritten with the upper bidiagonal matrix B; the   
                             elements below the diagonal, with the array TAUQ, represent   
                             the unitary matrix Q as a product of elementary   
                             reflectors, and the elements above the first superdiagonal,   
                             with the array TAUP, represent the unitary matrix P as   
                             a product of elementary reflectors;   
                           if m < n, the diagonal and the first subdiagonal are   
                             overwritten with the lower bidiagonal matrix B; the   
                             elements below the first subdiagonal, with the array TAUQ,   
                             represent the unitary matrix Q as a product of   
                             elementary reflectors, and the elements above the diagonal,   
                             with the array TAUP, represent the unitary matrix P as   
                             a product of elementary reflectors. */

            /*     D       (output) DOUBLE PRECISION array, dimension (min(M,N))   
                           The diagonal elements of the bidiagonal matrix B:   
                           D(i) = A(i,i). */

            /*     E       (output) DOUBLE PRECISION array, dimension (min(M,N)-1)   
                           The off-diagonal elements of the bidiagonal matrix B:   
                           if m >= n, E(i) = A(i,i+1) for i = 1,2,...,n-1;   
                           if m < n, E(i) = A(i+1,i) for i = 1,2,...,m-1. */

            /*     TAUQ    (output) COMPLEX*16 array dimension (min(M,N))   
                           The scalar factors of the elementary reflectors which   
                           represent the unitary matrix Q. */

            /*     TAUP    (output) COMPLEX*16 array, dimension (min(M,N))   
                           The scalar factors of the elementary reflectors which   
                           represent the unitary matrix P. */

            /*     WORK    (workspace/output) COMPLEX*16 array, dimension (MAX(1,LWORK))   
                           On exit, if INFO = 0, WORK(1) returns the optimal LWORK. */

            /*     LWORK   (input) INTEGER
                           The length of the array WORK.  LWORK >= max(1,M,N).   
                           For optimum performance LWORK >= (M+N)*NB, where NB   
                           is the optimal blocksize.   
                   
                           If LWORK = -1, then a workspace query is assumed; the routine   
                           only calculates the optimal size of the WORK array, returns   
                           this value as the first entry of the WORK array, and no error   
                           message related to LWORK is issued. */

            /*     INFO    (output) INTEGER   
                           = 0: successful exit   
                           < 0: if INFO = -i, the i-th argument had an illegal value. */
            info = 0;


            Int32 i;
            Int32 j;
            Int32 nb;
            Int32 nx;
            Int32 ws;
            Int32 ldwrkx;
            Int32 ldwrky;
            Int32 nbmin;
            Int32 iinfo;
            Int32 minmn;
            Int32 lwkopt;

            Boolean lquery;

            LinearAlgebraOperations<Double> linalg = CoreImplementations<Double>.FullLinearAlgebra;

            info = 0;
            // nb is clamped to at least 1, so the blocked loop always advances.
            nb = Math.Max(1, Z(1, "ZGEBRD", " ", m, n, -1, -1));
            lwkopt = (m + n) * nb;
            work[0] = new Complex<Double>(lwkopt);
            lquery = lwork == -1;
            if (m < 0)
            {
                info = -1;
            }
            else if (n < 0)
            {
                info = -2;
            }
            else if (a.LeadingDimension < Math.Max(1, m))
            {
                info = -4;
            }
            else if (lwork < Math.Max(1, Math.Max(m, n)) && !lquery)
            {
                info = -10;
            }
            if (info < 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("ZGEBRD", -info);
                return;
            }
            else if (lquery)
            {
                return;
            }

            /*     Quick return if possible */

            minmn = Math.Min(m, n);
            if (minmn == 0)
            {
                work[0] = new Complex<double> (1);
                return;
            }
            // max(m,n) is the least the unblocked code needs, and it is reported when blocking is
            // not used.
            ws = Math.Max(m, n);
            // The X block is m-by-nb at the start of work. The Y block is n-by-nb, starting at
            // offset m*nb.
            ldwrkx = m;
            ldwrky = n;
            if (nb > 1 && nb < minmn)
            {
                /*        Set the crossover point NX. */
                nx = Math.Max(nb, Z(3, "ZGEBRD", " ", m, n, -1, -1));
                /*        Determine when to switch from blocked to unblocked code. */
                if (nx < minmn)
                {
                    ws = (m + n) * nb;
                    if (lwork < ws)
                    {
                        /*           Not enough work space for the optimal NB, consider using */
                        /*           a smaller block size. */
                        nbmin = Z(2, "ZGEBRD", " ", m, n, -1, -1);
                        // If even nbmin does not fit, blocking is dropped: nx=minmn makes the loop
                        // below skip.
                        if (lwork >= (m + n) * nbmin)
                        {
                            nb = lwork / (m + n);
                        }
                        else
                        {
                            nb = 1;
                            nx = minmn;
                        }
                    }
                }
            }
            else
            {
                nx = minmn;
            }

            i = 0;
            // The loop runs while i <= minmn-nx-1, so every panel leaves the trailing nx columns
            // for unblocked code.
            while (nb > 0 ? i <= minmn - nx - 1 : i >= minmn - nx - 1)
            {

                /*        Reduce rows and columns i:i+ib-1 to bidiagonal form and */
                /*        return the matrices X and Y which are needed to update the */
                /*        unreduced part of the matrix */

                Z(m - i, n - i, nb, a.From(i, i), d.From(i), e.From(i), tauq.From(i), taup.From(i), work.AsArray2DFrom(0, ldwrkx), work.AsArray2DFrom(ldwrkx * nb, ldwrky));

                /*        Update the trailing submatrix A(i+ib:m,i+ib:n), using */
                /*        an update of the form  A := A - V*Y' - X*U' */

                linalg.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, m - i - nb, n - i - nb, nb, -Complex<Double>.One, a.From(i + nb, i), work.AsArray2DFrom(ldwrkx * nb + nb, ldwrky), Complex<Double>.One, a.From(i + nb, i + nb));

                linalg.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m - i - nb, n - i - nb, nb, -Complex<Double>.One, work.AsArray2DFrom(nb, ldwrkx), a.From(i, i + nb), Complex<Double>.One, a.From(i + nb, i + nb));

                /*        Copy diagonal and off-diagonal elements of B back into A */

                if (m >= n)
                {
                    // The panel left unit reflector heads on the bidiagonal. d and e hold the true
                    // values and are written back.
                    for (j = i; j < i + nb; j++)
                    {
                        a[j, j] = new Complex<Double>(d[j]);
                        a[j, j + 1] = new Complex<Double>( e[j]);
                    }
                }
                else
                {
                    for (j = i; j < i + nb; j++)
                    {
                        a[j, j] = new Complex<Double>(d[j]);
                        a[j + 1, j] = new Complex<Double>(e[j]);
                    }
                }
                i += nb;
            }

            /*     Use unblocked code to reduce the remainder of the matrix */

            O(m - i, n - i, a.From(i, i), d.From(i), e.From(i), tauq.From(i), taup.From(i), work, out iinfo);
            work[0] = new Complex<Double>(ws);
        }

        /// <summary>
        /// Unblocked LQ factorization. L ends up on and below the diagonal, with reflectors stored
        /// conjugated in the rows. work needs m entries.
        /// </summary>
        public static void Z(Int32 m, Int32 n, Array2D<Complex<System.Double>> a, Array1D<Complex<System.Double>> tau, Array1D<Complex<System.Double>> work, out Int32 info)
        {
            info = 0;

            Int32 k;
            Complex<Double> alpha;

            /*     Test the input arguments */

            int a_dim1;
            a_dim1 = a.LeadingDimension;
            info = 0;
            if (m < 0)
            {
                info = -1;
            }
            else if (n < 0)
            {
                info = -2;
            }
            else if (a_dim1 < Math.Max(1, m))
            {
                info = -4;
            }
            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("ZGELQ2", -info);

                return;
            }

            k = Math.Min(m, n);

            for (int i = 0; i < k; i++)
            {
                //              Generate elementary reflector H(i) to annihilate A(i,i+1:n)
                egy(n - i, a.RowFrom(i, i));
                alpha = a[i, i];
                V(n - i, ref alpha, a.RowFrom(i, Math.Min(i + 2, n) - 1), out tau.Values[tau.GetIndex(i)]);
                if (i + 1 < m)
                {
                    /*                 Apply H(i) to A(i+1:m,i:n) from the right */

                    a[i, i] = Complex<Double>.One;
                    O(MatrixOperationSide.Right, m - i - 1, n - i, a.RowFrom(i, i), tau[i], a.From(i + 1, i), work);
                }
                // alpha now holds the real beta, and it is written back as L's diagonal.
                a[i, i] = alpha;
                egy(n - i, a.RowFrom(i, i));
            }
        }

        /// <summary>
        /// Blocked LQ factorization, the row-wise counterpart of the blocked QR routine, with m
        /// taking the role of n in all workspace sizes.
        /// </summary>
        public static void Z(Int32 m, Int32 n, Array2D<Complex<System.Double>> a, Array1D<Complex<System.Double>> tau, Array1D<Complex<System.Double>> work, Int32 lwork, out Int32 info)
        {
            info = 0;

            Int32 k;
            Int32 nb;
            Int32 nx;
            Int32 i;
            Int32 ib;
            Int32 ldwork = 0;
            Int32 iinfo;
            Int32 nbmin;
            Int32 iws;

            Boolean lquery;

            /*     Test the input arguments */

            int a_dim1;
            a_dim1 = a.LeadingDimension;

            info = 0;
            nb = Z(1, "ZGELQF", " ", m, n, -1, -1);
            // The preferred size m*nb is published before validation for size queries.
            work[0] = new Complex<Double>(m * nb);
            lquery = lwork == -1;
            if (m < 0)
            {
                info = -1;
            }
            else if (n < 0)
            {
                info = -2;
            }
            else if (a_dim1 < Math.Max(1, m))
            {
                info = -4;
            }
            else if (lwork < Math.Max(1, m) && !lquery)
            {
                info = -7;
            }
            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("ZGELQF", -info);

                return;
            }
            else if (lquery)
            {
                return;
            }

            /*     Quick return if possible */

            k = Math.Min(m, n);
            if (k == 0)
            {
                work[0] = new Complex<double>(1);
                return;
            }

            nbmin = 2;
            nx = 0;
            iws = m;
            if (nb > 1 && nb < k)
            {
                /*        Determine when to cross over from blocked to unblocked code. */
                nx = Math.Max(0, Z(3, "ZGELQF", " ", m, n, -1, -1));
                if (nx < k)
                {
                    /*           Determine if workspace is large enough for blocked code. */
                    ldwork = m;
                    iws = ldwork * nb;
                    if (lwork < iws)
                    {
                        nb = lwork / ldwork;
                        /*              Determine the minimum value of NB. */
                        nbmin = Math.Max(2, Z(2, "ZGELQF", " ", m, n, -1, -1));
                    }
                }
            }
            if (nb >= nbmin && nb < k && nx < k)
            {
                /*        Use blocked code initially */
                i = 0;
                // nb is positive here, so the loop runs while i <= k-nx-1. The last nx rows are
                // left to unblocked code.
                while (nb > 0 ? i <= k - nx - 1 : i >= k - nx - 1)
                {
                    ib = Math.Min(k - i, nb);
                    Z(ib, n - i, a.From(i, i), tau.From(i), work, out iinfo);
                    if (i + ib < m)
                    {
                        /*     Form the triangular factor of the block reflector */
                        /*     H = H(i) H(i+1) . . . H(i+ib-1) */

                        O('F', 'R', n - i, ib, a.From(i, i), tau.From(i), work.AsArray2DFrom(0, ldwork));

                        /*     Apply H to A(i+ib:m,i:n) from the right */

                        O(
                            MatrixOperationSide.Right,
                            TransposeOperation.None,
                            'F',
                            'R',
                            m - i - ib,
                            n - i,
                            ib,
                            a.From(i, i),
                            work.AsArray2DFrom(0, ldwork),
                            a.From(i + ib, i),
                            work.AsArray2DFrom(ib, ldwork));
                    }
                    i += nb;
                }
            }
            else
            {
                i = 0;
            }

            /*     Use unblocked code to factor the last or only block. */

            if (i < k)
            {
                Z(m - i, n - i, a.From(i, i), tau.From(i), work, out iinfo);
            }

            work[0] = new Complex<Double>(iws);
        }
    }
}
