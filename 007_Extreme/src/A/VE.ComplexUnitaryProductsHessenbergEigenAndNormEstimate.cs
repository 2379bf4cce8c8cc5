/*
 * Four LAPACK-style complex and real routines follow the same convention. Arguments are checked in
 * order and the first failure is reported as a negative argument position through
 * ManagedLapack.GG. A workspace length of -1 asks only for the optimal size, which is returned in
 * work[0]. The first routine applies the unitary Q of a QL factorization to C, either in blocks or
 * through BB. The tridiagonal-Q routine hands upper storage to that routine and lower storage to
 * another O overload. The Hessenberg eigenvalue driver picks a small or large solver by order, and
 * a reverse-communication 1-norm estimator keeps its state in isave.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace A
{
    
    #region VE<T0>
    
    /// <summary>Contains numeric methods from LAPACK.</summary>
    internal partial class VE<T0>
    {
        
        /// <summary>Overwrites a general complex matrix with its product by the unitary matrix Q of a QL factorization, or by its conjugate transpose.</summary>
        /// <remarks><para>Q is the product of <paramref name="k"/> elementary reflectors. The blocked algorithm is used when the workspace allows it.</para></remarks>
        public static void Z(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<T0>> a, Array1D<Complex<T0>> tau, Array2D<Complex<T0>> c, Array1D<Complex<T0>> work, int lwork, out int info)
        {
            info = 0;
            bool left;
            bool lquery;
            bool notran;
            int i = 0;
            int i1 = 0;
            int i2 = 0;
            int i3 = 0;
            int ib = 0;
            int iinfo = 0;
            int iws = 0;
            int ldwork = 0;
            int lwkopt = 0;
            int mi = 0;
            int nb = 0;
            int nbmin = 0;
            int ni = 0;
            int nq = 0;
            int nw = 0;
            Array2D<Complex<T0>> t;
            int lda;
            int ldc;
            // t holds the triangular factor of one block of reflectors, and its 64 columns match
            // the cap of 64 put on nb below.
            t = new Array2D<Complex<T0>>(65, 64);
            lda = a.LeadingDimension;
            ldc = c.LeadingDimension;
            
            info = 0;
            left = side == MatrixOperationSide.Left;
            notran = trans == TransposeOperation.None;
            // A workspace length of -1 makes the call a size query: work[0] is filled and nothing
            // else is touched.
            lquery = lwork == -1;
            
            // nq is the order of Q: the rows of C when applied from the left, the columns when
            // applied from the right. nw is the other dimension of C, kept at least 1, and is the
            // minimum workspace length.
            if (left)
            {
                nq = m;
                nw = Math.Max(1, n);
            }
            else
            {
                nq = n;
                nw = Math.Max(1, m);
            }
            if (!left && side != MatrixOperationSide.Right)
            {
                info = -1;
            }
            else if (!notran && trans != TransposeOperation.ConjugateTranspose)
            {
                info = -2;
            }
            else if (m < 0)
            {
                info = -3;
            }
            else if (n < 0)
            {
                info = -4;
            }
            else if (k < 0 || k > nq)
            {
                // Q is nq by nq and is built from k reflectors, so k may not exceed nq.
                info = -5;
            }
            else if (lda < Math.Max(1, nq))
            {
                info = -7;
            }
            else if (ldc < Math.Max(1, m))
            {
                info = -10;
            }
            if (info == 0)
            {
                
                // An empty C needs only one workspace element, and the block-size query is
                // skipped.
                if (m == 0 || n == 0)
                {
                    lwkopt = 1;
                }
                else
                {
                    
                    // The block size from query 1 is capped at 64 to fit t. Example: left side
                    // with n = 100 and nb = 32 gives lwkopt = 3200.
                    nb = Math.Min(64, VE<T0>.Z(1, AF.O(1988), new string(new char[] {ManagedLapack.GG(side), ManagedLapack.GG(trans)}), m, n, k, -1));
                    lwkopt = nw * nb;
                }
                work[0] = Operations<Complex<T0>>.FromInt32(lwkopt);
                // A short workspace is an error only when this is not a size query.
                if (lwork < nw && !lquery)
                {
                    info = -12;
                }
            }
            if (info != 0)
            {
                ManagedLapack.GG(AF.O(1988), -info);
                return;
            }
            if (lquery)
            {
                
                return;
            }
            // The quick return comes after the size has been written, so work[0] stays valid even
            // for an empty C.
            if (m == 0 || n == 0)
            {
                return;
            }
            
            nbmin = 2;
            ldwork = nw;
            // Blocking is used only if more than one block is needed. If lwork cannot hold nw*nb,
            // nb shrinks to what fits; for example lwork = 1000 and nw = 100 give nb = 10. Query 2
            // then supplies the smallest block size worth using.
            if (nb > 1 && nb < k)
            {
                iws = nw * nb;
                if (lwork < iws)
                {
                    nb = lwork / ldwork;
                    nbmin = Math.Max(2, VE<T0>.Z(2, AF.O(1988), new string(new char[] {ManagedLapack.GG(side), ManagedLapack.GG(trans)}), m, n, k, -1));
                }
            }
            else
            {
                iws = nw;
            }
            // Runs unblocked through BB when the reduced block is below the minimum or one block
            // would cover all k reflectors.
            if (nb < nbmin || nb >= k)
            {
                
                VE<T0>.BB(side, trans, m, n, k, a, tau, c, work, out iinfo);
            }
            else
            {
                // Left with no transpose, or right with conjugate transpose, walks the blocks
                // forward from the first. The other cases walk backward from the start of the last
                // block. Example k = 10, nb = 4: backward gives i1 = 9, so i = 8, 4, 0 with ib =
                // 2, 4, 4. Forward gives i = 0, 4, 8 with ib = 4, 4, 2.
                if (left && notran || !left && !notran)
                {
                    i1 = 1;
                    i2 = k;
                    i3 = nb;
                }
                else
                {
                    i1 = (((k - 1) / nb) * nb) + 1;
                    i2 = 1;
                    i3 = -nb;
                }
                // Only the dimension along Q changes per block, so the other one is set once here.
                if (left)
                {
                    ni = n;
                }
                else
                {
                    mi = m;
                }
                i = i1 - 1;
                
                while (i3 > 0 ? i <= i2 - 1 : i >= i2 - 1)
                {
                    // ib clips the final block when k is not a multiple of nb.
                    ib = Math.Min(nb, k - i);
                    
                    // Form the triangular factor of the block reflector
                    
                    VE<T0>.O('B', 'C', nq - k + i + ib, ib, a.From(0, i), tau.From(i), t);
                    
                    // In the QL layout, block i touches only the first nq-k+i+ib rows or columns
                    // of C. The rows or columns past that point are left unchanged.
                    if (left)
                    {
                        mi = m - k + i + ib;
                    }
                    else
                    {
                        ni = n - k + i + ib;
                    }
                    
                    // Apply H or H**H
                    
                    VE<T0>.O(side, trans, 'B', 'C', mi, ni, ib, a.From(0, i), t, c, work.AsArray2DFrom(0, ldwork));
                    // Moves i by plus or minus nb, so the loop condition must match the sign of
                    // i3.
                    i += i3;
                }
            }
            // work was used as scratch by the block application, so the optimal size is written
            // back at the end.
            work[0] = Operations<Complex<T0>>.FromInt32(lwkopt);
        }
        
        /// <summary>Overwrites a general complex matrix with its product by the unitary matrix Q of a reduction to tridiagonal form, or by its conjugate transpose.</summary>
        /// <remarks><para>The upper or lower storage of the reflectors selects the QL or the QR based multiplication.</para></remarks>
        public static void O(MatrixOperationSide side, MatrixTriangle uplo, TransposeOperation trans, int m, int n, Array2D<Complex<T0>> a, Array1D<Complex<T0>> tau, Array2D<Complex<T0>> c, Array1D<Complex<T0>> work, int lwork, out int info)
        {
            info = 0;
            bool left;
            bool lquery;
            bool upper;
            int i1 = 0;
            int i2 = 0;
            int iinfo = 0;
            int lwkopt = 0;
            int mi = 0;
            int nb = 0;
            int ni = 0;
            int nq = 0;
            int nw = 0;
            int lda;
            lda = a.LeadingDimension;
            int ldc;
            ldc = c.LeadingDimension;
            
            info = 0;
            left = side == MatrixOperationSide.Left;
            upper = uplo == MatrixTriangle.Upper;
            lquery = lwork == -1;
            
            // Unlike the QL routine, nw is not clamped here. The workspace check below applies
            // Max(1, nw) itself.
            if (left)
            {
                nq = m;
                nw = n;
            }
            else
            {
                nq = n;
                nw = m;
            }
            if (!left && side != MatrixOperationSide.Right)
            {
                info = -1;
            }
            else if (!upper && uplo != MatrixTriangle.Lower)
            {
                info = -2;
            }
            else if (trans != TransposeOperation.None && trans != TransposeOperation.ConjugateTranspose)
            {
                info = -3;
            }
            else if (m < 0)
            {
                info = -4;
            }
            else if (n < 0)
            {
                info = -5;
            }
            else if (lda < Math.Max(1, nq))
            {
                info = -7;
            }
            else if (ldc < Math.Max(1, m))
            {
                info = -10;
            }
            else if (lwork < Math.Max(1, nw) && !lquery)
            {
                info = -12;
            }
            if (info == 0)
            {
                // Each block-size query uses dimensions reduced by one, because Q acts only on an
                // order nq-1 part. Upper and lower storage query with different AF.O arguments.
                if (upper)
                {
                    
                    // Determine the block size
                    
                    if (left)
                    {
                        nb = VE<T0>.Z(1, AF.O(1988), new string(new char[] {ManagedLapack.GG(side), ManagedLapack.GG(trans)}), m - 1, n, m - 1, -1);
                    }
                    else
                    {
                        nb = VE<T0>.Z(1, AF.O(1988), new string(new char[] {ManagedLapack.GG(side), ManagedLapack.GG(trans)}), m, n - 1, n - 1, -1);
                    }
                }
                else if (left)
                {
                    nb = VE<T0>.Z(1, AF.O(775), new string(new char[] {ManagedLapack.GG(side), ManagedLapack.GG(trans)}), m - 1, n, m - 1, -1);
                }
                else
                {
                    nb = VE<T0>.Z(1, AF.O(775), new string(new char[] {ManagedLapack.GG(side), ManagedLapack.GG(trans)}), m, n - 1, n - 1, -1);
                }
                // Multiplies the block size by the workspace row length. For example, nw = 50 and
                // nb = 32 give 1600.
                lwkopt = Math.Max(1, nw) * nb;
                work[0] = Operations<Complex<T0>>.FromInt32(lwkopt);
            }
            if (info != 0)
            {
                ManagedLapack.GG(AF.O(2001), -info);
                return;
            }
            if (lquery)
            {
                
                return;
            }
            
            // Quick return if possible
            
            if (m == 0 || n == 0 || nq == 1)
            {
                // With nq == 1, Q is the 1 by 1 identity, so C is unchanged and one workspace
                // element suffices.
                work[0] = Operations<Complex<T0>>.FromInt32(1);
                return;
            }
            // Q leaves the first row (left) or first column (right) of C alone, so one fewer row
            // or column is passed on.
            if (left)
            {
                mi = m - 1;
                ni = n;
            }
            else
            {
                mi = m;
                ni = n - 1;
            }
            if (upper)
            {
                
                // Upper storage keeps the nq-1 reflectors from the second column of a. They go to
                // the QL routine above with k = nq-1, acting on the leading part of C.
                VE<T0>.Z(side, trans, mi, ni, nq - 1, a.From(0, 1), tau, c, work, lwork, out iinfo);
            }
            else
            {
                // Lower storage keeps the reflectors from the second row of a. C is offset by one
                // row (left) or one column (right) so that its first row or column is skipped.
                if (left)
                {
                    i1 = 1;
                    i2 = 0;
                }
                else
                {
                    i1 = 0;
                    i2 = 1;
                }
                
                VE<T0>.O(side, trans, mi, ni, nq - 1, a.From(1, 0), tau, c.From(i1, i2), work, lwork, out iinfo);
            }
            // Restores the optimal size, since the delegated call may have left a different value
            // in work[0].
            work[0] = Operations<Complex<T0>>.FromInt32(lwkopt);
        }
        
        /// <summary>Computes the eigenvalues of a complex upper Hessenberg matrix and, optionally, its Schur form and Schur vectors.</summary>
        public static void Z(char job, char compz, int n, int ilo, int ihi, Array2D<Complex<T0>> h, Array1D<Complex<T0>> w, Array2D<Complex<T0>> z, Array1D<Complex<T0>> work, int lwork, out int info)
        {
            info = 0;
            LinearAlgebraOperations<T0> a;
            
            a = CoreImplementations<T0>.LinearAlgebra;
            Array2D<Complex<T0>> hl;
            // hl and workl are 49-element scratch. They are used only when the small-matrix
            // routine fails on an order below 49.
            hl = new Array2D<Complex<T0>>(49, 49);
            Array1D<Complex<T0>> workl;
            workl = new Array1D<Complex<T0>>(49);
            
            int kbot;
            kbot = 0;
            int nmin;
            nmin = 0;
            bool initz;
            bool lquery;
            bool wantt;
            bool wantz;
            int ldh;
            ldh = h.LeadingDimension;
            int ldz;
            ldz = z.LeadingDimension;
            
            // 'S' also asks for the Schur form. 'I' starts Z as the identity, and 'V' updates a Z
            // supplied by the caller.
            wantt = job == 'S';
            initz = compz == 'I';
            wantz = initz || compz == 'V';
            
            // work[0] is preset to max(1, n), so an early return still reports the minimum
            // workspace.
            work[0] = new Complex<T0>(Operations<T0>.FromInt32(Math.Max(1, n)), Operations<T0>.Zero);
            lquery = lwork == -1;
            info = 0;
            if (job != 'E' && !wantt)
            {
                info = -1;
            }
            else if (compz != 'N' && !wantz)
            {
                info = -2;
            }
            else if (n < 0)
            {
                info = -3;
            }
            else if (ilo < 1 || ilo > Math.Max(1, n))
            {
                info = -4;
            }
            else if (ihi < Math.Min(ilo, n) || ihi > n)
            {
                info = -5;
            }
            else if (ldh < Math.Max(1, n))
            {
                info = -7;
            }
            else if (ldz < 1 || wantz && ldz < Math.Max(1, n))
            {
                info = -10;
            }
            else if (lwork < Math.Max(1, n) && !lquery)
            {
                info = -12;
            }
            if (info != 0)
            {
                ManagedLapack.GG(AF.O(2014), -info);
                return;
            }
            if (n == 0)
            {
                return;
            }
            if (lquery)
            {
                // The query is passed to V with lwork = -1. Its answer is then raised to at least
                // max(1, n).
                VE<T0>.V(wantt, wantz, n, ilo, ihi, h, w, ilo, ihi, z, work, lwork, out info);
                
                work[0] = new Complex<T0>(Math<T0>.Max(work[0].Re, Operations<T0>.FromInt32(Math.Max(1, n))), Operations<T0>.Zero);
                return;
            }
            
            // Copy the eigenvalues isolated by balancing.
            
            if (ilo > 1)
            {
                // A stride of ldh+1 walks the diagonal of column-major h. Rows before ilo are
                // already eigenvalues after balancing and are copied straight into w.
                a.Copy(ilo - 1, h.VectorFrom(0, 0, ldh + 1), w);
            }
            
            if (ihi < n)
            {
                // Copies the n-ihi diagonal entries after position ihi (1-based) into the same
                // positions of w.
                a.Copy(n - ihi, h.VectorFrom(ihi, ihi, ldh + 1), w.From(ihi));
            }
            
            // Initialize Z, if requested.
            
            if (initz)
            {
                // Sets every off-diagonal element of z to zero and every diagonal element to one.
                VE<T0>.O(MatrixTriangle.UpperAndLower, n, n, Complex<T0>.Zero, Complex<T0>.One, z);
            }
            
            // Quick return if possible.
            
            if (ilo == ihi)
            {
                // With one active row, that diagonal entry is the eigenvalue.
                w[ilo - 1] = h[ilo - 1, ilo - 1];
                return;
            }
            
            // Query 12 gives the crossover order between the two solvers, and it is never below
            // 11.
            nmin = VE<T0>.Z(12, AF.O(2014), new string(new char[] {job, compz}), n, ilo, ihi, lwork);
            nmin = Math.Max(11, nmin);
            if (n > nmin)
            {
                
                VE<T0>.V(wantt, wantz, n, ilo, ihi, h, w, ilo, ihi, z, work, lwork, out info);
            }
            else
            {
                
                // Small matrix: try the small-matrix routine first.
                
                VE<T0>.O(wantt, wantz, n, ilo, ihi, h, w, ilo, ihi, z, out info);
                // A positive info from the small-matrix routine marks where it stopped converging.
                // kbot passes that row to V as the new active upper bound.
                if (info > 0)
                {
                    
                    // The small-matrix routine failed; retry with the larger one.
                    
                    kbot = info;
                    // Orders of 49 or more are retried directly on h. Smaller ones are first
                    // copied into the 49 by 49 array hl.
                    if (n >= 49)
                    {
                        VE<T0>.V(wantt, wantz, n, ilo, kbot, h, w, ilo, ihi, z, work, lwork, out info);
                    }
                    else
                    {
                        
                        // Embed the matrix in a larger work array.
                        
                        VE<T0>.O(MatrixTriangle.UpperAndLower, n, n, h, hl);
                        // Zeroing the entry just below the copied block cuts it off from the rest
                        // of hl, since a Hessenberg matrix has only one subdiagonal. The columns
                        // from n onward are then zeroed in every row.
                        hl[n, n - 1] = Complex<T0>.Zero;
                        VE<T0>.O(MatrixTriangle.UpperAndLower, 49, 49 - n, Complex<T0>.Zero, Complex<T0>.Zero, hl.From(0, n));
                        VE<T0>.V(wantt, wantz, 49, ilo, kbot, hl, w, ilo, ihi, z, workl, 49, out info);
                        
                        // Convert.ToBoolean(info) is true for any nonzero info. The block is
                        // copied back when the Schur form is wanted or when V also failed, so h
                        // holds the partly reduced matrix.
                        if (wantt || System.Convert.ToBoolean(info))
                        {
                            VE<T0>.O(MatrixTriangle.UpperAndLower, n, n, hl, h);
                        }
                    }
                }
            }
            
            // Clear out the trash below the subdiagonal.
            
            if (wantt || System.Convert.ToBoolean(info))
            {
                // Zeroes the strict lower triangle starting two rows down, which is everything
                // below the subdiagonal. For n = 4 that is h[2,0], h[3,0] and h[3,1]. With n <= 2
                // there is nothing below it.
                if (n > 2)
                {
                    VE<T0>.O(MatrixTriangle.Lower, n - 2, n - 2, Complex<T0>.Zero, Complex<T0>.Zero, h.From(2, 0));
                }
            }
            // Keeps the reported workspace at least max(1, n), whatever V wrote.
            work[0] = new Complex<T0>(Math<T0>.Max(Operations<T0>.FromInt32(Math.Max(1, n)), work[0].Re), Operations<T0>.Zero);
        }
        
        /// <summary>Estimates the 1-norm of a square real matrix by reverse communication.</summary>
        /// <remarks><para>On each return with a nonzero <paramref name="kase"/>, the caller overwrites <paramref name="x"/> with the product of the matrix (kase 1) or its transpose (kase 2) and <paramref name="x"/>, and calls again.
        /// When <paramref name="kase"/> is zero, <paramref name="est"/> holds the estimate.</para></remarks>
        public static void O(int n, Array1D<T0> v, Array1D<T0> x, Array1D<int> isgn, ref T0 est, ref int kase, Array1D<int> isave)
        {
            LinearAlgebraOperations<T0> a;
            
            a = CoreImplementations<T0>.LinearAlgebra;
            int i;
            int jlast;
            T0 altsgn;
            altsgn = Operations<T0>.Zero;
            T0 estold;
            estold = Operations<T0>.Zero;
            T0 temp;
            temp = Operations<T0>.Zero;
            // The first call sets x to the vector with every entry 1/n and asks for A*x. isave[0]
            // is the state, isave[1] the 1-based index j, and isave[2] the iteration count.
            if (kase == 0)
            {
                
                Extreme.TIB.O<T0>(n, Operations<T0>.Divide(Operations<T0>.One, Operations<T0>.FromInt32(n)), x);
                kase = 1;
                isave[0] = 1;
                return;
            }
            // State 2: x now holds A^T times the sign vector. Its largest component picks j, and x
            // becomes the unit vector e_j so that A*e_j comes back. The iteration count starts at
            // 2.
            if (isave[0] == 2)
            {
                
                // Start from the unit vector of the largest component.
                
                isave[1] = a.AbsoluteMaxIndex(n, x) + 1;
                isave[2] = 2;
                Extreme.TIB.O<T0>(n, Operations<T0>.Zero, x);
                x[isave[1] - 1] = Operations<T0>.One;
                kase = 1;
                isave[0] = 3;
                return;
            }
            else if (isave[0] == 3)
            {
                // State 3: x is A*e_j. It is saved in v, and its 1-norm is the new estimate. The
                // sign vector of x is then compared with the one stored in isgn.
                a.Copy(n, x, v);
                estold = est;
                est = a.OneNorm(n, v);
                bool signsChanged = false;
                for (i = 0; i < n; i++)
                {
                    if (ManagedLapack.GG(ManagedLapack.GG(Operations<T0>.One, x[i])) != isgn[i])
                    {
                        signsChanged = true;
                        break;
                    }
                }
                
                // Continue only while the sign vector changes and the estimate grows.
                
                if (signsChanged && !Operations<T0>.LessThanOrEqual(est, estold))
                {
                    for (i = 0; i < n; i++)
                    {
                        x[i] = ManagedLapack.GG(Operations<T0>.One, x[i]);
                        isgn[i] = ManagedLapack.GG(x[i]);
                    }
                    
                    kase = 2;
                    isave[0] = 4;
                    return;
                }
            }
            else if (isave[0] == 4)
            {
                // State 4: x is A^T times signs. Iteration stops when the value at the previous j
                // already equals the largest magnitude. It also stops once isave[2] reaches 5, so
                // after its start at 2 at most three more unit-vector passes run.
                jlast = isave[1] - 1;
                isave[1] = a.AbsoluteMaxIndex(n, x) + 1;
                if (Operations<T0>.NotEqualTo(x[jlast], Operations<T0>.Abs(x[isave[1] - 1])) && isave[2] < 5)
                {
                    isave[2]++;
                    Extreme.TIB.O<T0>(n, Operations<T0>.Zero, x);
                    x[isave[1] - 1] = Operations<T0>.One;
                    kase = 1;
                    isave[0] = 3;
                    return;
                }
            }
            else if (isave[0] == 5)
            {
                // State 5: x is A times the alternating vector, and 2*||x||_1/(3n) is a lower
                // bound. It replaces est (and v) only if larger. This ends the estimate with kase
                // = 0.
                temp = Operations<T0>.Multiply(Operations<T0>.FromInt32(2), Operations<T0>.Divide(a.OneNorm(n, x), Operations<T0>.FromInt32(3 * n)));
                if (Operations<T0>.GreaterThan(temp, est))
                {
                    a.Copy(n, x, v);
                    est = temp;
                }
                kase = 0;
                return;
            }
            else
            {
                // Reached in state 1, after A times the constant vector. For n = 1 that product is
                // the whole matrix, so its magnitude is exact.
                if (n == 1)
                {
                    v[0] = x[0];
                    est = Operations<T0>.Abs(v[0]);
                    kase = 0;
                    return;
                }
                
                // The first estimate is the 1-norm of A times the constant vector. x is then
                // replaced by its sign vector, and A^T times it is requested.
                est = a.OneNorm(n, x);
                
                for (i = 0; i < n; i++)
                {
                    x[i] = ManagedLapack.GG(Operations<T0>.One, x[i]);
                    isgn[i] = ManagedLapack.GG(x[i]);
                }
                
                kase = 2;
                isave[0] = 2;
                return;
            }
            
            // Iteration complete: final test with an alternating-sign vector.
            
            altsgn = Operations<T0>.One;
            // Builds entries alternating in sign with magnitude 1 + i/(n-1), running from 1 to 2.
            // For n = 3 this gives 1, -1.5, 2. n - 1 cannot be zero here, because order 1 finishes
            // in state 1.
            for (i = 0; i < n; i++)
            {
                x[i] = Operations<T0>.Multiply(altsgn, Operations<T0>.Add(Operations<T0>.One, Operations<T0>.Divide(Operations<T0>.FromInt32(i), Operations<T0>.FromInt32(n - 1))));
                altsgn = Operations<T0>.Negate(altsgn);
            }
            
            // Asks for A times the alternating vector, which state 5 then evaluates.
            kase = 1;
            isave[0] = 5;
        }
    }
    
    #endregion
}
