/*
 * Computes the eigenvalues, and optionally the Schur form, of a complex Hessenberg matrix, scales
 * complex matrices by a ratio of two reals, and measures complex and Hermitian matrices with four
 * norms. Z sends matrices with n up to 11 to a simple routine. Larger ones go through a loop that
 * alternates a deflation-window call, a shift-choosing step and a multishift sweep, passing
 * sub-blocks of h and the work array as extra matrix arguments. The norm routines share AB, which
 * folds entries into a running scale and sum of squares so that the result is scale*sqrt(sum). O
 * with a type code rescales A in one or more passes until the total factor equals cto/cfrom, and a
 * call to Z with lwork == -1 only reports the workspace it needs in work[0].
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using FORTRAN = Extreme.Mathematics.LinearAlgebra.Implementation.Fortran;


namespace Extreme
{

    /// <summary>
    /// Complex LAPACK-style auxiliary routines.
    /// </summary>
    internal partial class SKB
    {
        // Eigenvalues and Schur form of a complex upper Hessenberg matrix
        // (multishift QR with aggressive early deflation).
        public static void Z(bool wantt, bool wantz, int n, int ilo, int ihi, Array2D<Complex<double>> h,
            Array1D<Complex<double>> w, int iloz, int ihiz, Array2D<Complex<double>> z,
            Array1D<Complex<double>> work, int lwork, out int info)
        {
            // info stays 0 on success and becomes kbot + 1 if the iteration limit is reached
            // first; on return work[0] holds lwkopt, which is 1 when n is at most 11, and work[0]
            // is also 1 when n is 0.
            info = 0;
            Complex<Double> zero = Complex<Double>.Zero;
            Complex<Double> one = Complex<Double>.One;
            Complex<Double> bb = Complex<Double>.Zero;
            Complex<Double> cc = Complex<Double>.Zero;
            Complex<Double> dd = Complex<Double>.Zero;
            Complex<Double> rtdisc = Complex<Double>.Zero;
            Complex<Double> swap = Complex<Double>.Zero;
            Complex<Double> tr2 = Complex<Double>.Zero;

            double scale = 0.0;
            int i = 0; int inf = 0; int it = 0; int itmax = 0;
            int k = 0; int kacc22 = 0; int kbot = 0; int kdu = 0;
            int ks = 0; int kt = 0; int ktop = 0; int ku = 0;
            int kv = 0; int kwh = 0; int kwtop = 0; int kwv = 0;
            int ld = 0; int ls = 0; int lwkopt = 0; int ndec = 0;
            int ndfl = 0; int nh = 0; int nho = 0; int nibble = 0;
            int nmin = 0; int ns = 0; int nsmax = 0; int nsr = 0;
            int nve = 0; int nw = 0; int nwmax = 0; int nwr = 0;
            int nwupbd = 0;
            bool sorted = false;
            string jbcmpz = new String(' ', 2);
            Array2D<Complex<Double>> zdum = new Array2D<Complex<Double>>(1, 1);
            int ldh = h.LeadingDimension;
            int ldz = z.LeadingDimension;
            Func<Complex<Double>, Double> magnitude = x => SKB.cr.ezo.LB(x);
            if (n == 0)
            {
                work[0] = one;
                return;
            }
            // With n at most 11 the window and sweep machinery is skipped, and a workspace query
            // (lwork == -1) only records lwkopt = 1.
            if (n <= 11)
            {
                // Small matrix: use the simple double-shift QR.
                lwkopt = 1;
                if (lwork != -1)
                {
                    O(wantt, wantz, n, ilo, ihi, h, w, iloz, ihiz, z, out info);
                }
            }
            else
            {
                info = 0;
                // jbcmpz is a two-character code, 'S' or 'E' for wantt and then 'V' or 'N' for
                // wantz, and it is passed to every AB query below.
                if (wantt)
                { jbcmpz = FORTRAN.ReplaceChar(jbcmpz, 0, 'S'); }
                else
                { jbcmpz = FORTRAN.ReplaceChar(jbcmpz, 0, 'E'); }
                if (wantz)
                { jbcmpz = FORTRAN.ReplaceChar(jbcmpz, 1, 'V'); }
                else
                { jbcmpz = FORTRAN.ReplaceChar(jbcmpz, 1, 'N'); }
                nwr = AB(13, "ZLAQR0", jbcmpz, n, ilo, ihi, lwork);
                nwr = System.Math.Max(2, nwr);
                // nwr is clamped to at least 2 and to no more than ihi - ilo + 1 or (n - 1)/3; for
                // n = 100, ilo = 0, ihi = 99 and a query result of 49 it becomes 33.
                nwr = System.Math.Min(ihi - ilo + 1, System.Math.Min((n - 1) / 3, nwr));
                nsr = AB(15, "ZLAQR0", jbcmpz, n, ilo, ihi, lwork);
                nsr = System.Math.Min(nsr, System.Math.Min((n + 6) / 9, ihi - ilo));
                // nsr is capped by (n + 6)/9 and ihi - ilo, then rounded down to an even count of
                // at least 2; for n = 100 and a query result of 14 the minimum is 11 and rounding
                // gives 10.
                nsr = System.Math.Max(2, nsr - (nsr % 2));
                // Workspace query for the deflation window.
                Z(wantt, wantz, n, ilo, ihi, nwr + 1, h, iloz, ihiz, z, out ls, out ld, w, h, n, h, n, h, work, -1);
                // The query call leaves its own requirement in work[0], and the routine asks for
                // the larger of that and 3*nsr/2, which is 15 for nsr = 10.
                lwkopt = System.Math.Max(3 * nsr / 2, (Int32)work[0].Re);
                if (lwork == -1)
                {
                    work[0] = new Complex<Double>(lwkopt, 0.0);
                    return;
                }
                // Whatever AB returns, nmin is at least 11, nibble is at least 0 and kacc22 lies
                // in 0..2.
                nmin = AB(12, "ZLAQR0", jbcmpz, n, ilo, ihi, lwork);
                nmin = System.Math.Max(11, nmin);
                nibble = AB(14, "ZLAQR0", jbcmpz, n, ilo, ihi, lwork);
                nibble = System.Math.Max(0, nibble);
                kacc22 = AB(16, "ZLAQR0", jbcmpz, n, ilo, ihi, lwork);
                kacc22 = System.Math.Max(0, kacc22);
                kacc22 = System.Math.Min(2, kacc22);
                // The window and shift limits also depend on lwork, so a smaller lwork gives a
                // smaller nwmax and nsmax; nsmax is kept even.
                nwmax = System.Math.Min((n - 1) / 3, lwork / 2);
                nw = nwmax;
                nsmax = System.Math.Min((n + 6) / 9, 2 * lwork / 3);
                nsmax = nsmax - (nsmax % 2);
                ndfl = 1;
                // Max(30, 12) is 30, so itmax = 30 * max(10, ihi - ilo + 1); a 50-row active range
                // allows 1500 passes.
                itmax = System.Math.Max(30, 12) * System.Math.Max(10, ihi - ilo + 1);
                // kbot marks the bottom of the part still to be reduced, and it only moves up, by
                // ld each time deflation succeeds.
                kbot = ihi - 1;
                bool finished = false;
                for (it = 0; it < itmax; it++)
                {
                    // Once kbot has moved above ilo, every eigenvalue has been deflated and the
                    // loop ends normally.
                    if (kbot + 1 < ilo)
                    {
                        finished = true;
                        break;
                    }
                    // Locate the active block.
                    for (k = kbot; k >= ilo; k--)
                    {
                        // The scan looks upward for an exactly zero subdiagonal entry; if none is
                        // found k ends at ilo - 1, so ktop becomes ilo.
                        if (h[k, k - 1] == zero)
                        {
                            break;
                        }
                    }
                    ktop = k + 1;
                    // nh is derived from kbot and ktop, and the window may not exceed nh or nwmax
                    // (nwupbd).
                    nh = kbot - ktop + 2;
                    nwupbd = System.Math.Min(nh, nwmax);
                    // In the first four passes after a deflation (ndfl < 5) the window stays at
                    // nwr. After that it doubles each pass up to nwupbd, so starting from 10 with
                    // nwupbd = 33 it runs 10, 20, 33.
                    if (ndfl < 5)
                    {
                        nw = System.Math.Min(nwupbd, nwr);
                    }
                    else
                    {
                        nw = System.Math.Min(nwupbd, 2 * nw);
                    }
                    if (nw < nwmax)
                    {
                        // A window that covers all but one row of the block is widened to the
                        // whole block. Otherwise it grows by one when the subdiagonal entry at its
                        // top edge has a larger magnitude than the entry just above, which moves
                        // the edge onto the smaller entry.
                        if (nw >= nh - 1)
                        { nw = nh; }
                        else
                        {
                            kwtop = kbot - nw + 1;
                            if (magnitude(h[kwtop, kwtop - 1]) > magnitude(h[kwtop - 1, kwtop - 2])) { ++nw; }
                        }
                    }
                    // ndec is -1 while deflation is recent. Once the window has reached nwupbd, or
                    // shrinking has already started, ndec rises by one each pass and nw shrinks by
                    // ndec, so with nwupbd = 20 the windows run 20, 19, 18 and so on; ndec
                    // restarts at 0 if nw would fall below 2.
                    if (ndfl < 5)
                    {
                        ndec = -1;
                    }
                    else if (ndec >= 0 || nw >= nwupbd)
                    {
                        ++ndec;
                        if (nw - ndec < 2) { ndec = 0; }
                        nw -= ndec;
                    }
                    // Aggressive early deflation
                    kv = n - nw;
                    // The window call receives three regions cut from h by these offsets; for n =
                    // 100 and nw = 10 these are a block at row kv = 90, a block at (90, 10) and a
                    // block at row 11, with nho = nve = 79.
                    kt = nw;
                    nho = n - nw - kt - 1;
                    kwv = nw + 1;
                    nve = n - nw - kwv;
                    Z(wantt, wantz, n, ktop, kbot + 1, nw, h, iloz, ihiz, z, out ls, out ld, w, h.From(kv, 0), nho, h.From(kv, kt), nve, h.From(kwv, 0), work, lwork);
                    // The call returns ld and ls through out parameters: the bottom moves up by
                    // ld, and the ls entries of w ending at kbot become the shift candidates.
                    kbot -= ld;
                    ks = kbot - ls + 1;
                    // Because && binds before ||, a sweep runs when nothing deflated, or when ld
                    // is at most nibble percent of nw and kbot - ktop + 2 still exceeds min(nmin,
                    // nwmax); with nibble = 14 and nw = 20 that means an ld of 2 or less.
                    if (ld == 0 || 100 * ld <= nw * nibble && kbot - ktop + 2 > System.Math.Min(nmin, nwmax))
                    {
                        // ns is limited by nsmax, nsr and the block size, with at least 2
                        // requested, and is then rounded down to an even number.
                        ns = System.Math.Min(nsmax, System.Math.Min(nsr, System.Math.Max(2, kbot - ktop + 1)));
                        ns = ns - ns % 2;
                        // ndfl is reset to 1 whenever deflation happens, so ndfl % 6 == 0 first
                        // holds after five passes in a row without deflation, and then on every
                        // sixth pass after that.
                        if (ndfl % 6 == 0)
                        {
                            // Exceptional shifts.
                            ks = kbot - ns + 1;
                            for (i = kbot; i >= ks + 1; i -= 2)
                            {
                                // Both positions of each pair receive the same shift: the diagonal
                                // entry plus 0.75 times the magnitude of its subdiagonal entry.
                                w[i] = ComplexDoubleOperations.Add(h[i, i], 0.75 * magnitude(h[i, i - 1]));
                                w[i - 1] = w[i];
                            }
                        }
                        else
                        {
                            // Too few shifts from the deflation window:
                            // compute eigenvalues of the trailing submatrix.
                            if (kbot - ks < (ns / 2))
                            {
                                // Fewer than ns/2 candidates came back, so ns fresh ones are
                                // computed from the trailing ns-by-ns block at (ks, ks), with the
                                // area of h at (kt, 0) as the matrix the eigenvalue calls work on.
                                ks = kbot - ns + 1;
                                kt = n - ns;
                                O(MatrixTriangle.Both, ns, ns, h.From(ks, ks), h.From(kt, 0));
                                // Blocks larger than nmin go to the overload that takes work and
                                // lwork, and smaller ones go to the overload without them;
                                // afterwards ks moves forward by inf.
                                if (ns > nmin)
                                {
                                    O(false, false, ns, 1, ns, h.From(kt, 0), w.From(ks), 1, 1, zdum, work, lwork, out inf);
                                }
                                else
                                {
                                    O(false, false, ns, 1, ns, h.From(kt, 0), w.From(ks), 1, 1, zdum, out inf);
                                }
                                ks += inf;
                                // If ks has reached kbot, the candidates are replaced by the two
                                // eigenvalues of the trailing 2-by-2 block.
                                if (ks >= kbot)
                                {
                                    // Use the eigenvalues of the trailing 2-by-2 block.
                                    scale = magnitude(h[kbot - 1, kbot - 1]) + magnitude(h[kbot, kbot - 1]) + magnitude(h[kbot - 1, kbot]) + magnitude(h[kbot, kbot]);
                                    // The entries are divided by the sum of the four magnitudes
                                    // before any products are formed, so those products stay in
                                    // range, and the results are multiplied back by scale.
                                    Complex<Double> aa = ComplexDoubleOperations.Divide(h[kbot - 1, kbot - 1], scale);
                                    cc = ComplexDoubleOperations.Divide(h[kbot, kbot - 1], scale);
                                    bb = ComplexDoubleOperations.Divide(h[kbot - 1, kbot], scale);
                                    dd = ComplexDoubleOperations.Divide(h[kbot, kbot], scale);
                                    tr2 = ComplexDoubleOperations.Divide(ComplexDoubleOperations.Add(aa, dd), 2.0);
                                    // tr2 is half the trace and rtdisc = sqrt(((aa - dd)/2)^2 +
                                    // bb*cc), so the eigenvalues are tr2 ± rtdisc; for aa = dd = 0
                                    // and bb = cc = 1 this gives tr2 = 0, rtdisc = 1 and shifts of
                                    // ±scale.
                                    rtdisc = Complex<Double>.Sqrt(-ComplexDoubleOperations.Subtract(
                                        ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Subtract(aa, tr2), ComplexDoubleOperations.Subtract(dd, tr2)),
                                        ComplexDoubleOperations.Multiply(bb, cc)));
                                    w[kbot - 1] = ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Add(tr2, rtdisc), scale);
                                    w[kbot] = ComplexDoubleOperations.Multiply(ComplexDoubleOperations.Subtract(tr2, rtdisc), scale);
                                    // Setting ks = kbot - 1 marks exactly two candidates.
                                    ks = kbot - 1;
                                }
                            }
                            // Sorting is only needed when there are more candidates than ns. It
                            // orders w[ks..kbot] by decreasing magnitude so that the smallest end
                            // up at the kbot end, where the selection below takes them.
                            if (kbot - ks + 1 > ns)
                            {
                                //  Sort the shifts (Helps a little)
                                sorted = false;
                                // This is a bubble sort whose pass for k stops at k; a pass with
                                // no swap leaves sorted true, and the next outer step then exits.
                                for (k = kbot; k >= ks + 1; k--)
                                {
                                    if (sorted) { break; }
                                    sorted = true;
                                    for (i = ks; i < k; ++i)
                                    {
                                        if (magnitude(w[i]) < magnitude(w[i + 1]))
                                        {
                                            sorted = false;
                                            swap = w[i];
                                            w[i] = w[i + 1];
                                            w[i + 1] = swap;
                                        }
                                    }
                                }
                            }
                        }
                        //  If there are only two shifts, then use only one. 
                        if (kbot - ks + 1 == 2)
                        {
                            // Both positions get whichever candidate is closer to h[kbot, kbot],
                            // so one shift is applied twice.
                            if (magnitude(ComplexDoubleOperations.Subtract(w[kbot], h[kbot, kbot])) < magnitude(ComplexDoubleOperations.Subtract(w[kbot - 1], h[kbot, kbot])))
                            {
                                w[kbot - 1] = w[kbot];
                            }
                            else
                            {
                                w[kbot] = w[kbot - 1];
                            }
                        }
                        //  Use up to NS of the smallest magnitude shifts, keeping the number of shifts even. 
                        ns = System.Math.Min(ns, kbot - ks + 1);
                        ns = ns - (ns % 2);
                        ks = kbot - ns + 1;
                        // The sweep's regions are sized from ns through kdu = 3*ns - 3; for ns =
                        // 10 and n = 100 this gives ku = 73, kwh = 27, kwv = 30 and nho = nve =
                        // 43.
                        kdu = 3 * ns - 3;
                        ku = n - kdu;
                        kwh = kdu;
                        nho = n - kdu - kdu - 3;
                        kwv = kdu + 3;
                        nve = n - kdu - kwv;
                        // Small-bulge multi-shift QR sweep.
                        O(wantt, wantz, kacc22, n, ktop, kbot + 1, ns, w.From(ks), h, iloz, ihiz, z, work.AsArray2DFrom(0, 3), h.From(ku, 0), nve, h.From(kwv, 0), nho, h.From(ku, kwh));
                    }
                    // ndfl counts consecutive passes without deflation, and it drives both the
                    // window doubling and the exceptional-shift schedule above.
                    if (ld > 0)
                    {
                        ndfl = 1;
                    }
                    else
                    {
                        ++ndfl;
                    }
                }
                // Iteration limit exceeded.
                if (!finished)
                {
                    // info = kbot + 1 reports where the unreduced part ended when the iteration
                    // limit was hit.
                    info = kbot + 1;
                }
            }
            work[0] = new Complex<Double>(lwkopt, 0.0);
        }

        // Multiplies the M by N complex matrix A by the real scalar CTO/CFROM without over/underflow.
        // TYPE specifies that A may be full, upper triangular, lower triangular, upper Hessenberg, or banded.
        public static void O(char type, int kl, int ku, double cfrom, double cto, int m, int n, Array2D<Complex<double>> a, out int info)
        {
            // The checks run in order and the first failure sets info: type code, cfrom (zero or
            // failing the O test), cto, m, n (types 4 and 5 need n == m), and then lda and the
            // band widths.
            info = 0;
            bool done = false;
            Int32 itype = 0;
            Int32 j = 0;
            Int32 k1 = 0;
            Int32 k2 = 0;
            Int32 k3 = 0;
            Int32 k4 = 0;
            Double bignum = 0.0;
            Double cfrom1 = 0.0;
            Double cfromc = 0.0;
            Double cto1 = 0.0;
            Double ctoc = 0.0;
            Double mul = 0.0;
            Double smlnum = 0.0;
            int lda = a.LeadingDimension;
            // Type codes map to itype 0 to 6: G full, L lower triangular, U upper triangular, H
            // upper Hessenberg, B lower-half band storage, Q upper-half band storage (both square
            // with kl == ku), and Z full band storage; any other character gives -1.
            if (type == 'G') { itype = 0; } else if (type == 'L') { itype = 1; }
            else if (type == 'U') { itype = 2; } else if (type == 'H') { itype = 3; }
            else if (type == 'B') { itype = 4; } else if (type == 'Q') { itype = 5; }
            else if (type == 'Z') { itype = 6; }
            else { itype = -1; }

            if (itype == -1)
            {
                info = -1;
            }
            else if (cfrom == 0.0 || O(cfrom))
            {
                info = -4;
            }
            else if (O(cto))
            {
                info = -5;
            }
            else if (m < 0)
            {
                info = -6;
            }
            else if (n < 0 || (itype == 4 && n != m || itype == 5 && n != m))
            {
                info = -7;
            }
            else
            {
                if (itype <= 3)
                {
                    if (lda < System.Math.Max(1, m)) { info = -9; }
                }
                if (itype >= 4)
                {
                    if (kl < 0 || kl > System.Math.Max(m - 1, 0)) { info = -2; }
                    else if (ku < 0 || ku > System.Math.Max(n - 1, 0) || (itype == 4 || itype == 5) && kl != ku) { info = -3; }
                    else if (itype == 4 && lda < kl + 1 || (itype == 5 && lda < (ku + 1)) || (itype == 6 && lda < (2 * kl + ku + 1)))
                    { info = -9; }
                }
            }
            // Errors go to ManagedLapack.ReportError with the positive argument position, and A is
            // left unchanged.
            if (info != 0)
            {
                ManagedLapack.ReportError("ZLASCL", -info);
                return;
            }
            //Quick return if possible
            if (n == 0 || m == 0) { return; }
            //Get machine parameters 
            smlnum = O('S');
            // smlnum and bignum are reciprocals, and each pass multiplies A by one of them or by
            // the final ratio.
            bignum = 1.0 / smlnum;
            cfromc = cfrom;
            ctoc = cto;
            do
            {
                // Each pass checks whether applying the whole ratio ctoc/cfromc at once could
                // leave the range. If it could, A is multiplied by smlnum or bignum, the matching
                // value is updated and the loop repeats; otherwise the remaining ratio is applied
                // in one step and done becomes true.
                cfrom1 = cfromc * smlnum;
                if (cfrom1 == cfromc)
                {
                    // CFROMC is an infinity: multiply by a correctly signed zero or NaN.
                    mul = ctoc / cfromc;
                    done = true;
                    cto1 = ctoc;
                }
                else
                {
                    cto1 = ctoc / bignum;
                    if (cto1 == ctoc)
                    {
                        // CTOC is zero or an infinity.
                        mul = ctoc;
                        done = true;
                        cfromc = 1.0;
                    }
                    else if ((Math.Abs(cfrom1) > Math.Abs(ctoc)) && ctoc != 0.0)
                    {
                        mul = smlnum;
                        done = false;
                        cfromc = cfrom1;
                    }
                    else if (Math.Abs(cto1) > Math.Abs(cfromc))
                    {
                        mul = bignum;
                        done = false;
                        ctoc = cto1;
                    }
                    else
                    {
                        mul = ctoc / cfromc;
                        done = true;
                    }
                }
                // Only the entries that the storage type holds are touched, and the factor is
                // applied column by column.
                if (itype == 0)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<Double>> column = a.Column(j);
                        VectorOperations.Scale(m, (Complex<Double>)mul, column);
                    }
                }
                else if (itype == 1)
                {
                    // For lower triangular storage, column j is scaled from row j down, which is m
                    // - j entries.
                    for (j = 0; j < n; ++j)
                    {
                        Array1D<Complex<Double>> column = a.Column(j);
                        VectorOperations.Scale(m - j, (Complex<Double>)mul, column.From(j));
                    }
                }
                else if (itype == 2)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<Double>> column = a.Column(j);
                        // Upper triangular storage keeps rows 0..j and Hessenberg storage one row
                        // more, both cut off at m.
                        VectorOperations.Scale(System.Math.Min(j + 1, m), (Complex<Double>)mul, column);
                    }
                }
                else if (itype == 3)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<Double>> column = a.Column(j);
                        VectorOperations.Scale(System.Math.Min(j + 2, m), (Complex<Double>)mul, column);
                    }
                }
                else if (itype == 4)
                {
                    // In lower band storage, column j holds min(kl + 1, n - j) entries starting at
                    // row 0; for example, kl = 2 and n = 5 give counts of 3, 3, 3, 2, 1.
                    k3 = kl + 1;
                    k4 = n + 1;
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<Double>> column = a.Column(j);
                        VectorOperations.Scale(System.Math.Min(k3, k4 - j - 1), (Complex<Double>)mul, column);
                    }
                }
                else if (itype == 5)
                {
                    // In upper band storage, column j starts at row max(ku - j, 0) and ends at row
                    // ku, so for ku = 2 the counts are 1, 2, 3, 3, and so on.
                    k1 = ku + 2;
                    k3 = ku + 1;
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<Double>> column = a.Column(j);
                        VectorOperations.Scale(k3 - System.Math.Max(k1 - j - 1, 1) + 1, (Complex<Double>)mul, column.From(System.Math.Max(k1 - j - 1, 1) - 1));
                    }
                }
                else if (itype == 6)
                {
                    // In full band storage, column j runs from row max(kl + ku - j, kl) to row
                    // min(2*kl + ku, kl + ku + m - 1 - j), so the top kl rows are never scaled.
                    k1 = kl + ku + 2;
                    k2 = kl + 1;
                    k3 = 2 * kl + ku + 1;
                    k4 = kl + ku + m + 1;
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<Double>> column = a.Column(j);
                        VectorOperations.Scale(System.Math.Min(k3, k4 - j - 1) - System.Math.Max(k1 - j - 1, k2) + 1, (Complex<Double>)mul, column.From(System.Math.Max(k1 - j - 1, k2) - 1));
                    }
                }
            }
            while (!done);
        }

        // Updates a scaled sum of squares with the real and imaginary parts of a complex vector.
        public static void AB(int n, ArraySlice<Complex<double>> x, ref double scale, ref double sumsq)
        {
            // scale*sqrt(sumsq) is kept equal to the running root of the sum of squares, with the
            // real and imaginary parts of each element counted as separate entries. Starting from
            // scale 0 and sumsq 1, parts 3 and then 4 give scale 3 and sumsq 1, then scale 4 and
            // sumsq 1 + (3/4)^2 = 1.5625, so 4*1.25 = 5.
            int ix = 0;
            double temp = 0.0;
            Array1D<Complex<double>> values = x.AsArray1D();
            int incx = x.Stride;
            if (n > 0)
            {
                // ix moves through the view in steps of the stride over n elements, and an n of 0
                // or less leaves scale and sumsq unchanged.
                for (ix = 0; incx > 0 ? ix <= (n - 1) * incx : ix >= (n - 1) * incx; ix += incx)
                {
                    temp = System.Math.Abs(values[ix].Re);
                    if (temp > 0.0 || O(temp))
                    {
                        // A larger part becomes the new scale and the old sum is rescaled by
                        // (scale/temp)^2, while a smaller part adds (temp/scale)^2, so the square
                        // of a raw value is never formed.
                        if (scale < temp)
                        {
                            sumsq = sumsq * Elementary.Pow(scale / temp, 2) + 1.0;
                            scale = temp;
                        }
                        else
                        {
                            sumsq = sumsq + Elementary.Pow(temp / scale, 2);
                        }
                    }
                    // The imaginary part is folded in by the same rule.
                    temp = System.Math.Abs(values[ix].Im);
                    if (temp > 0.0 || O(temp))
                    {
                        if (scale < temp)
                        {
                            sumsq = sumsq * Elementary.Pow(scale / temp, 2) + 1.0;
                            scale = temp;
                        }
                        else
                        {
                            sumsq = sumsq + Elementary.Pow(temp / scale, 2);
                        }
                    }
                }
            }
        }

        public static Double O(MatrixNorm norm, Int32 m, Int32 n, Array2D<Complex<Double>> a, Array1D<Double> work)
        {
            //Returns the value of the one norm, or the Frobenius norm, or the infinity norm, or the element of largest absolute value of a
            //complex matrix A.
            int i = 0, j = 0;
            Double scale = 0.0, sum = 0.0, value = 0.0, temp = 0.0;
            int lda = a.LeadingDimension;
            // Each norm is taken over the m-by-n block column by column, and an empty block gives
            // 0; for the 2-by-1 matrix [3, 4i] the maximum and infinity norms are 4, the one norm
            // is 7 and the Frobenius norm is 5.
            if (System.Math.Min(m, n) == 0)
            {
                value = 0.0;
            }
            else if (norm == MatrixNorm.Maximum)
            {
                value = 0.0;
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<Double>> column = a.Column(j);
                    for (i = 0; i < m; i++)
                    {
                        temp = Complex<Double>.Abs(column[i]);
                        if (value < temp || O(temp))
                        {
                            value = temp;
                        }
                    }
                }
            }
            else if (norm == MatrixNorm.OneNorm || norm == MatrixNorm.OneNorm)
            {
                // The one norm is the largest column sum of element magnitudes.
                value = 0d;
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<Double>> column = a.Column(j);
                    sum = 0;
                    for (i = 0; i < m; i++)
                    {
                        sum += Complex<Double>.Abs(column[i]);
                    }
                    if (value < sum || O(sum))
                    {
                        value = sum;
                    }
                }
            }
            else if (norm == MatrixNorm.InfinityNorm)
            {
                // work needs at least m entries; it accumulates each row's sum of magnitudes over
                // all columns before the largest sum is taken.
                VectorOperations.SetValue(m, 0.0, work);
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<Double>> column = a.Column(j);
                    for (i = 0; i < m; i++)
                    {
                        work[i] += Complex<Double>.Abs(column[i]);
                    }
                }
                value = 0.0;
                for (i = 0; i < m; i++)
                {
                    temp = work[i];
                    if (value < temp || O(temp))
                    {
                        value = temp;
                    }
                }
            }
            else if (norm == MatrixNorm.EuclideanNorm || norm == MatrixNorm.EuclideanNorm)
            {
                // scale 0 and sum 1 is AB's empty starting state; each column is folded in, and
                // the Frobenius norm is scale*sqrt(sum).
                scale = 0d;
                sum = 1d;
                for (j = 0; j < n; j++)
                {
                    AB(m, (ArraySlice<Complex<Double>>)a.Column(j), ref scale, ref sum);
                }
                value = scale * Math.Sqrt(sum);
            }
            return value;
        }

        public static double O(MatrixNorm norm, MatrixTriangle uplo, int n, Array2D<Complex<double>> a, Array1D<double> work)
        {
            //Returns the value of the one norm, or the Frobenius norm, or the infinity norm, or the element of
            //largest absolute value of a Hermitian matrix stored in one triangle of A.
            //The diagonal is assumed to be real.
            int i = 0, j = 0;
            double absa = 0.0, scale = 0.0, sum = 0.0, value = 0.0;
            int lda = a.LeadingDimension;
            if (n == 0)
            {
                value = 0.0;
            }
            else if (norm == MatrixNorm.Maximum)
            {
                // Only the stored triangle is read, and each diagonal entry contributes the
                // magnitude of its real part alone.
                value = 0.0;
                if (uplo == MatrixTriangle.Upper)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<Double>> column = a.Column(j);
                        for (i = 0; i < j; i++)
                        {
                            sum = Complex<Double>.Abs(column[i]);
                            if (value < sum || O(sum)) { value = sum; }
                        }
                        sum = Math.Abs(a[j, j].Re);
                        if (value < sum || O(sum)) { value = sum; }
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<Double>> column = a.Column(j);
                        sum = Math.Abs(a[j, j].Re);
                        if (value < sum || O(sum)) { value = sum; }
                        for (i = j + 1; i < n; i++)
                        {
                            sum = Complex<Double>.Abs(column[i]);
                            if (value < sum || O(sum)) { value = sum; }
                        }
                    }
                }
            }
            else if (norm == MatrixNorm.InfinityNorm || norm == MatrixNorm.OneNorm || norm == MatrixNorm.OneNorm)
            {
                // The one norm and the infinity norm are equal for a Hermitian matrix.
                value = 0.0;
                // In the upper case, column j's entries above the diagonal form its sum and are
                // also added to work[i] as the mirrored row entries. work[j] is assigned when
                // column j is reached, before any later column adds to it. For diagonal 1, 2 and
                // off-diagonal 3, work ends as 4 and 5, so the value is 5.
                if (uplo == MatrixTriangle.Upper)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<Double>> column = a.Column(j);
                        sum = 0.0;
                        for (i = 0; i < j; i++)
                        {
                            absa = Complex<Double>.Abs(column[i]);
                            sum += absa;
                            work[i] += absa;
                        }
                        work[j] = sum + Math.Abs(a[j, j].Re);
                    }
                    for (i = 0; i < n; i++)
                    {
                        sum = work[i];
                        if (value < sum || O(sum))
                        {
                            value = sum;
                        }
                    }
                }
                else
                {
                    // In the lower case work is zeroed first. When column j is reached, work[j]
                    // already holds row j's mirrored entries from earlier columns, so sum is the
                    // complete total for column j and the maximum is taken as the loop runs.
                    VectorOperations.SetValue(n, 0.0, work);
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<Double>> column = a.Column(j);
                        sum = work[j] + Math.Abs(a[j, j].Re);
                        for (i = j + 1; i < n; i++)
                        {
                            absa = Complex<Double>.Abs(column[i]);
                            sum += absa;
                            work[i] += absa;
                        }
                        if (value < sum || O(sum)) { value = sum; }
                    }
                }
            }
            else if (norm == MatrixNorm.EuclideanNorm || norm == MatrixNorm.EuclideanNorm)
            {
                // The off-diagonal part is folded in once from the stored triangle, and sum is
                // then doubled because each such entry appears twice in the full matrix; doubling
                // sum with scale fixed doubles the squared total.
                scale = 0.0;
                sum = 1.0;
                // Off-diagonal part, counted twice.
                if (uplo == MatrixTriangle.Upper)
                {
                    for (j = 1; j < n; j++)
                    {
                        AB(j, (ArraySlice<Complex<Double>>)a.Column(j), ref scale, ref sum);
                    }
                }
                else
                {
                    for (j = 0; j <= n - 2; ++j)
                    {
                        AB(n - j - 1, (ArraySlice<Complex<Double>>)a.ColumnFrom(j + 1, j), ref scale, ref sum);
                    }
                }
                sum = 2.0 * sum;
                // Diagonal part.
                for (i = 0; i < n; i++)
                {
                    // Diagonal real parts are added by the same rescaling rule, and exact zeros
                    // are skipped. For diagonal 1, 2 and off-diagonal 3, the off part gives scale
                    // 3 and sum 1, doubled to 2; adding the diagonal gives sum 2 + 1/9 + 4/9, so
                    // the value is 3*sqrt(23/9) = sqrt(23).
                    if (a[i, i].Re != 0d)
                    {
                        absa = Math.Abs(a[i, i].Re);
                        if (scale < absa)
                        {
                            sum = 1.0 + sum * Elementary.Pow(scale / absa, 2);
                            scale = absa;
                        }
                        else
                        {
                            sum += Elementary.Pow(absa / scale, 2);
                        }
                    }
                }
                value = scale * Math.Sqrt(sum);
            }
            return value;
        }
    }
}
