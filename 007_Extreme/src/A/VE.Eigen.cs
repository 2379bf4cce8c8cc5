namespace A
{
    using Extreme.Collections;
    using Extreme.Mathematics;

    // Hessenberg eigenvalue routines of the generic LAPACK ports that their callers name and no file declares: the
    // standardized real 2-by-2 Schur form (DLANV2), the complex single-shift QR iteration (ZLAHQR), a complex QR sweep
    // with given shifts (ZLAQR5), the reordering of a complex Schur form (ZTREXC) and the multishift driver of the
    // real Schur form (DLAQR0), which here runs the double-shift iteration; the first column of a double-shift product
    // (DLAQR1), which the real multishift sweep of VE.RealMultishiftSweep.cs calls.
    internal partial class VE<T0>
    {
        /// <summary>
        /// DLANV2: the Schur factorization [a b; c d] = [cs -sn; sn cs]·[aa bb; cc dd]·[cs sn; -sn cs] of a real 2-by-2
        /// matrix in standard form (cc = 0, or aa = dd and bb·cc &lt; 0), with its eigenvalues (rt1r + i·rt1i, rt2r + i·rt2i).
        /// </summary>
        public static void V(ref T0 a, ref T0 b, ref T0 c, ref T0 d, out T0 rt1r, out T0 rt1i, out T0 rt2r, out T0 rt2i, out T0 cs, out T0 sn)
        {
            T0 eps = cc('P'), four = Operations<T0>.FromInt32(4);
            T0 safmn2 = Root(Over(cc('S'), eps)), safmx2 = Over(One0, safmn2);
            if (IsZero0(c))
            {
                cs = One0; sn = Zero0;
            }
            else if (IsZero0(b))
            {
                cs = Zero0; sn = One0;
                T0 temp = d; d = a; a = temp;
                b = Negative(c); c = Zero0;
            }
            else if (IsZero0(Minus(a, d)) && !Operations<T0>.EqualTo(WithSign(One0, b), WithSign(One0, c)))
            {
                cs = One0; sn = Zero0;
            }
            else
            {
                T0 temp = Minus(a, d), p = Times(Half0, temp);
                T0 bcmax = Larger(Magnitude(b), Magnitude(c));
                T0 bcmis = Times(Times(Smaller(Magnitude(b), Magnitude(c)), WithSign(One0, b)), WithSign(One0, c));
                T0 scale = Larger(Magnitude(p), bcmax);
                T0 z = Plus(Times(Over(p, scale), p), Times(Over(bcmax, scale), bcmis));
                if (Operations<T0>.GreaterThanOrEqual(z, Times(four, eps)))
                {
                    // Real eigenvalues.
                    z = Plus(p, WithSign(Times(Root(scale), Root(z)), p));
                    a = Plus(d, z);
                    d = Minus(d, Times(Over(bcmax, z), bcmis));
                    T0 tau = bu(c, z);
                    cs = Over(z, tau); sn = Over(c, tau);
                    b = Minus(b, c); c = Zero0;
                }
                else
                {
                    // Complex or almost equal real eigenvalues: make the diagonal elements equal.
                    T0 sigma = Plus(b, c);
                    for (int count = 0; count < 20; count++)
                    {
                        scale = Larger(Magnitude(temp), Magnitude(sigma));
                        if (Operations<T0>.GreaterThanOrEqual(scale, safmx2)) { sigma = Times(sigma, safmn2); temp = Times(temp, safmn2); continue; }
                        if (Operations<T0>.LessThanOrEqual(scale, safmn2)) { sigma = Times(sigma, safmx2); temp = Times(temp, safmx2); continue; }
                        break;
                    }
                    p = Times(Half0, temp);
                    T0 tau = bu(sigma, temp);
                    cs = Root(Times(Half0, Plus(One0, Over(Magnitude(sigma), tau))));
                    sn = Times(Negative(Over(p, Times(tau, cs))), WithSign(One0, sigma));
                    T0 aa = Plus(Times(a, cs), Times(b, sn)), bb = Plus(Times(Negative(a), sn), Times(b, cs));
                    T0 cc1 = Plus(Times(c, cs), Times(d, sn)), dd = Plus(Times(Negative(c), sn), Times(d, cs));
                    a = Plus(Times(aa, cs), Times(cc1, sn)); b = Plus(Times(bb, cs), Times(dd, sn));
                    c = Plus(Times(Negative(aa), sn), Times(cc1, cs)); d = Plus(Times(Negative(bb), sn), Times(dd, cs));
                    temp = Times(Half0, Plus(a, d));
                    a = temp; d = temp;
                    if (!IsZero0(c))
                    {
                        if (!IsZero0(b))
                        {
                            if (Operations<T0>.EqualTo(WithSign(One0, b), WithSign(One0, c)))
                            {
                                // Real eigenvalues: reduce to upper triangular form.
                                T0 sab = Root(Magnitude(b)), sac = Root(Magnitude(c));
                                p = WithSign(Times(sab, sac), c);
                                tau = Over(One0, Root(Magnitude(Plus(b, c))));
                                a = Plus(temp, p); d = Minus(temp, p);
                                b = Minus(b, c); c = Zero0;
                                T0 cs1 = Times(sab, tau), sn1 = Times(sac, tau);
                                temp = Minus(Times(cs, cs1), Times(sn, sn1));
                                sn = Plus(Times(cs, sn1), Times(sn, cs1));
                                cs = temp;
                            }
                        }
                        else
                        {
                            b = Negative(c); c = Zero0;
                            temp = cs; cs = Negative(sn); sn = temp;
                        }
                    }
                }
            }
            rt1r = a; rt2r = d;
            if (IsZero0(c)) { rt1i = Zero0; rt2i = Zero0; }
            else { rt1i = Times(Root(Magnitude(b)), Root(Magnitude(c))); rt2i = Negative(rt1i); }
        }

        /// <summary>
        /// DLAQR0: the eigenvalues, and with wantt the Schur form, of rows and columns ilo..ihi (one-based) of a real
        /// upper Hessenberg matrix; Schur vectors accumulate into z rows iloz..ihiz. The iteration here is the
        /// double-shift QR of DLAHQR; lwork = -1 reports the workspace size.
        /// </summary>
        public static void V(bool wantt, bool wantz, int n, int ilo, int ihi, Array2D<T0> h, Array1D<T0> wr, Array1D<T0> wi, int iloz, int ihiz, Array2D<T0> z, Array1D<T0> work, int lwork, out int info)
        {
            info = 0;
            work[0] = Operations<T0>.FromInt32(System.Math.Max(1, n));
            if (n == 0 || lwork == -1)
                return;
            O(wantt, wantz, n, ilo, ihi, h, wr, wi, iloz, ihiz, z, out info);
        }

        static Complex<T0> Scaled(T0 s, Complex<T0> z) { return new Complex<T0>(Times(s, z.Re), Times(s, z.Im)); }

        /// <summary>
        /// Applies the reflector I - tau·(1, v2)·(1, v2)ᴴ in plane (k, k+1): from the left to columns first..last-1 and
        /// from the right to rows rowFirst..rowLast-1 of h, and from the right to rows zFirst..zLast-1 of z. With realProduct
        /// (ZLAHQR, whose reflected vectors have a real second entry) tau·v2 is real and only its real part is kept.
        /// </summary>
        static void ApplyPlaneReflector(Array2D<Complex<T0>> h, int k, Complex<T0> tau, Complex<T0> v2, bool realProduct, int first, int last, int rowFirst, int rowLast,
            bool wantz, Array2D<Complex<T0>> z, int zFirst, int zLast)
        {
            Complex<T0> t2 = realProduct ? new Complex<T0>((tau * v2).Re) : tau * v2;
            for (int j = first; j < last; j++)
            {
                Complex<T0> sum = tau.Conjugate() * h[k, j] + t2.Conjugate() * h[k + 1, j];
                h[k, j] = h[k, j] - sum;
                h[k + 1, j] = h[k + 1, j] - sum * v2;
            }
            for (int j = rowFirst; j < rowLast; j++)
            {
                Complex<T0> sum = tau * h[j, k] + t2 * h[j, k + 1];
                h[j, k] = h[j, k] - sum;
                h[j, k + 1] = h[j, k + 1] - sum * v2.Conjugate();
            }
            if (wantz)
                for (int j = zFirst; j < zLast; j++)
                {
                    Complex<T0> sum = tau * z[j, k] + t2 * z[j, k + 1];
                    z[j, k] = z[j, k] - sum;
                    z[j, k + 1] = z[j, k + 1] - sum * v2.Conjugate();
                }
        }

        /// <summary>
        /// ZLAHQR: the eigenvalues w, and with wantt the Schur form, of rows and columns ilo..ihi (one-based) of a
        /// complex upper Hessenberg matrix by the single-shift QR iteration; Schur vectors accumulate into z rows
        /// iloz..ihiz. info &gt; 0 is one more than the last eigenvalue that did not converge.
        /// </summary>
        public static void O(bool wantt, bool wantz, int n, int ilo, int ihi, Array2D<Complex<T0>> h, Array1D<Complex<T0>> w, int iloz, int ihiz, Array2D<Complex<T0>> z, out int info)
        {
            info = 0;
            if (n == 0) return;
            if (ilo == ihi) { w[ilo - 1] = h[ilo - 1, ilo - 1]; return; }
            for (int j = ilo - 1; j < ihi - 3; j++) { h[j + 2, j] = Complex<T0>.Zero; h[j + 3, j] = Complex<T0>.Zero; }
            if (ilo <= ihi - 2) h[ihi - 1, ihi - 3] = Complex<T0>.Zero;
            int jlo = wantt ? 0 : ilo - 1, jhi = wantt ? n : ihi;
            // Make the subdiagonal real.
            for (int j = ilo; j < ihi; j++)
            {
                if (!IsZero0(h[j, j - 1].Im))
                {
                    Complex<T0> sc = Complex<T0>.Divide(h[j, j - 1], new Complex<T0>(Cabs1(h[j, j - 1])));
                    sc = Complex<T0>.Divide(sc.Conjugate(), new Complex<T0>(Complex<T0>.Abs(sc)));
                    h[j, j - 1] = new Complex<T0>(Complex<T0>.Abs(h[j, j - 1]));
                    for (int l2 = j; l2 < jhi; l2++) h[j, l2] = sc * h[j, l2];
                    for (int l2 = jlo; l2 < System.Math.Min(jhi, j + 2); l2++) h[l2, j] = sc.Conjugate() * h[l2, j];
                    if (wantz) for (int l2 = iloz - 1; l2 < ihiz; l2++) z[l2, j] = sc.Conjugate() * z[l2, j];
                }
            }
            int nh = ihi - ilo + 1, nz = ihiz - iloz + 1;
            T0 safmin = cc('S'), safmax = Over(One0, safmin);
            O(ref safmin, ref safmax);
            T0 ulp = cc('P'), smlnum = Times(safmin, Over(Operations<T0>.FromInt32(nh), ulp));
            int i1 = 0, i2 = n;
            int itmax = 30 * System.Math.Max(10, nh);
            int i = ihi - 1;
            T0 threeQuarters = Operations<T0>.FromDouble(0.75);
            while (i + 1 >= ilo)
            {
                int l = ilo - 1;
                bool converged = false;
                for (int its = 0; its <= itmax; its++)
                {
                    int k;
                    for (k = i; k > l; k--)
                    {
                        if (Operations<T0>.LessThanOrEqual(Cabs1(h[k, k - 1]), smlnum)) break;
                        T0 tst = Plus(Cabs1(h[k - 1, k - 1]), Cabs1(h[k, k]));
                        if (IsZero0(tst))
                        {
                            if (k - 2 >= ilo - 1) tst = Plus(tst, Magnitude(h[k - 1, k - 2].Re));
                            if (k + 1 <= ihi - 1) tst = Plus(tst, Magnitude(h[k + 1, k].Re));
                        }
                        if (Operations<T0>.LessThanOrEqual(Magnitude(h[k, k - 1].Re), Times(ulp, tst)))
                        {
                            T0 ab = Larger(Cabs1(h[k, k - 1]), Cabs1(h[k - 1, k])), ba = Smaller(Cabs1(h[k, k - 1]), Cabs1(h[k - 1, k]));
                            T0 aa = Larger(Cabs1(h[k, k]), Cabs1(h[k - 1, k - 1] - h[k, k])), bb = Smaller(Cabs1(h[k, k]), Cabs1(h[k - 1, k - 1] - h[k, k]));
                            T0 s0 = Plus(aa, ab);
                            if (Operations<T0>.LessThanOrEqual(Times(ba, Over(ab, s0)), Larger(smlnum, Times(ulp, Times(bb, Over(aa, s0)))))) break;
                        }
                    }
                    l = k;
                    if (l > ilo - 1) h[l, l - 1] = Complex<T0>.Zero;
                    if (l >= i) { converged = true; break; }
                    if (!wantt) { i1 = l; i2 = i + 1; }
                    Complex<T0> t;
                    if (its == 10)
                        t = Scaled(threeQuarters, new Complex<T0>(Magnitude(h[l + 1, l].Re))) + h[l, l];
                    else if (its == 20)
                        t = Scaled(threeQuarters, new Complex<T0>(Magnitude(h[i, i - 1].Re))) + h[i, i];
                    else
                    {
                        // Wilkinson's shift.
                        t = h[i, i];
                        Complex<T0> u = Complex<T0>.Sqrt(h[i - 1, i]) * Complex<T0>.Sqrt(h[i, i - 1]);
                        T0 s1 = Cabs1(u);
                        if (!IsZero0(s1))
                        {
                            Complex<T0> x = Scaled(Half0, h[i - 1, i - 1] - t);
                            T0 sx = Cabs1(x);
                            s1 = Larger(s1, sx);
                            Complex<T0> xs = Complex<T0>.Divide(x, new Complex<T0>(s1)), us = Complex<T0>.Divide(u, new Complex<T0>(s1));
                            Complex<T0> y = Scaled(s1, Complex<T0>.Sqrt(xs * xs + us * us));
                            if (Above(sx, Zero0))
                            {
                                Complex<T0> xn = Complex<T0>.Divide(x, new Complex<T0>(sx));
                                if (Below(Plus(Times(xn.Re, y.Re), Times(xn.Im, y.Im)), Zero0)) y = -y;
                            }
                            t = t - u * Complex<T0>.Divide(u, x + y);
                        }
                    }
                    // Look for two consecutive small subdiagonals.
                    int m;
                    Complex<T0>[] v = new Complex<T0>[2];
                    for (m = i - 1; m > l; m--)
                    {
                        Complex<T0> h11s0 = h[m, m] - t;
                        T0 h21s0 = h[m + 1, m].Re;
                        T0 s2 = Plus(Cabs1(h11s0), Magnitude(h21s0));
                        h11s0 = Complex<T0>.Divide(h11s0, new Complex<T0>(s2)); h21s0 = Over(h21s0, s2);
                        v[0] = h11s0; v[1] = new Complex<T0>(h21s0);
                        T0 h10 = h[m, m - 1].Re;
                        if (Operations<T0>.LessThanOrEqual(Times(Magnitude(h10), Magnitude(h21s0)), Times(ulp, Times(Cabs1(h11s0), Plus(Cabs1(h[m, m]), Cabs1(h[m + 1, m + 1]))))))
                            break;
                    }
                    if (m == l)
                    {
                        Complex<T0> h11s0 = h[l, l] - t;
                        T0 h21s0 = h[l + 1, l].Re;
                        T0 s2 = Plus(Cabs1(h11s0), Magnitude(h21s0));
                        v[0] = Complex<T0>.Divide(h11s0, new Complex<T0>(s2)); v[1] = new Complex<T0>(Over(h21s0, s2));
                    }
                    // Single-shift QR step.
                    for (k = m; k < i; k++)
                    {
                        if (k > m) { v[0] = h[k, k - 1]; v[1] = h[k + 1, k - 1]; }
                        Complex<T0> alpha = v[0], tau;
                        var tail = new ArraySlice<Complex<T0>>(v, 1, 1);
                        V(2, ref alpha, tail, out tau);
                        v[0] = alpha;
                        if (k > m) { h[k, k - 1] = v[0]; h[k + 1, k - 1] = Complex<T0>.Zero; }
                        ApplyPlaneReflector(h, k, tau, v[1], true, k, i2, i1, System.Math.Min(k + 3, i + 1), wantz, z, iloz - 1, ihiz);
                        if (k == m && m > l)
                        {
                            // With an exceptional shift the first reflector can leave H(m+1, m) complex.
                            Complex<T0> temp = Complex<T0>.One - tau;
                            temp = Complex<T0>.Divide(temp, new Complex<T0>(Complex<T0>.Abs(temp)));
                            h[m + 1, m] = h[m + 1, m] * temp.Conjugate();
                            if (m + 2 <= i) h[m + 2, m + 1] = h[m + 2, m + 1] * temp;
                            for (int j = m; j <= i; j++)
                            {
                                if (j == m + 1) continue;
                                for (int c2 = j + 1; c2 < i2; c2++) h[j, c2] = temp * h[j, c2];
                                for (int r2 = i1; r2 < j; r2++) h[r2, j] = temp.Conjugate() * h[r2, j];
                                if (wantz) for (int r2 = iloz - 1; r2 < ihiz; r2++) z[r2, j] = temp.Conjugate() * z[r2, j];
                            }
                        }
                    }
                    // Make H(i, i-1) real.
                    Complex<T0> last = h[i, i - 1];
                    if (!IsZero0(last.Im))
                    {
                        T0 rtemp = Complex<T0>.Abs(last);
                        h[i, i - 1] = new Complex<T0>(rtemp);
                        last = Complex<T0>.Divide(last, new Complex<T0>(rtemp));
                        for (int c2 = i + 1; c2 < i2; c2++) h[i, c2] = last.Conjugate() * h[i, c2];
                        for (int r2 = i1; r2 < i; r2++) h[r2, i] = last * h[r2, i];
                        if (wantz) for (int r2 = iloz - 1; r2 < ihiz; r2++) z[r2, i] = last * z[r2, i];
                    }
                }
                if (!converged) { info = i + 1; return; }
                w[i] = h[i, i];
                i = l - 1;
            }
        }

        /// <summary>
        /// ZLAQR5: one QR sweep over rows and columns ktop..kbot (one-based) of a complex Hessenberg matrix with the
        /// shifts s[0..nshfts-1], one single-shift bulge chase per shift; with wantt the whole rows and columns are
        /// updated, with wantz the rows iloz..ihiz of z. The other arguments are workspace.
        /// </summary>
        public static void O(bool wantt, bool wantz, int kacc22, int n, int ktop, int kbot, int nshfts, Array1D<Complex<T0>> s,
            Array2D<Complex<T0>> h, int iloz, int ihiz, Array2D<Complex<T0>> z, Array2D<Complex<T0>> v, Array2D<Complex<T0>> u,
            int nv, Array2D<Complex<T0>> wv, int nh, Array2D<Complex<T0>> wh)
        {
            if (kbot - ktop < 1) return;
            int top = ktop - 1, bottom = kbot - 1;
            int jfirst = wantt ? 0 : top, jlast = wantt ? n : kbot;
            // The caller (ZLAQR0) keeps scratch below the subdiagonal; the chase reads H(k+2, k) as zero before its bulge.
            for (int j = top; j < bottom - 1; j++) h[j + 2, j] = Complex<T0>.Zero;
            Complex<T0>[] r = new Complex<T0>[2];
            for (int shift = 0; shift < nshfts; shift++)
            {
                for (int k = top; k < bottom; k++)
                {
                    if (k == top) { r[0] = h[k, k] - s[shift]; r[1] = h[k + 1, k]; }
                    else { r[0] = h[k, k - 1]; r[1] = h[k + 1, k - 1]; }
                    Complex<T0> alpha = r[0], tau;
                    V(2, ref alpha, new ArraySlice<Complex<T0>>(r, 1, 1), out tau);
                    if (k > top) { h[k, k - 1] = alpha; h[k + 1, k - 1] = Complex<T0>.Zero; }
                    ApplyPlaneReflector(h, k, tau, r[1], false, k, jlast, jfirst, System.Math.Min(k + 3, bottom + 1), wantz, z, iloz - 1, ihiz);
                }
            }
        }

        /// <summary>ZTREXC: moves the diagonal element of the upper triangular t at row ifst to row ilst (one-based) by unitary similarity; with compq 'V' the Schur vectors in q are updated.</summary>
        public static void O(char compq, int n, Array2D<Complex<T0>> t, Array2D<Complex<T0>> q, int ifst, int ilst, out int info)
        {
            info = 0;
            bool wantq = compq == 'V' || compq == 'v';
            if (!wantq && compq != 'N' && compq != 'n') info = -1;
            else if (n < 0) info = -2;
            else if (n > 0 && (ifst < 1 || ifst > n)) info = -7;
            else if (n > 0 && (ilst < 1 || ilst > n)) info = -8;
            if (info != 0) { Report("ZTREXC", info); return; }
            if (n <= 1 || ifst == ilst) return;
            int step = ifst < ilst ? 1 : -1;
            for (int k = ifst - 1; k != ilst - 1; k += step)
            {
                int p = step > 0 ? k : k - 1;
                // Swap T(p, p) with T(p+1, p+1).
                Complex<T0> t11 = t[p, p], t22 = t[p + 1, p + 1];
                T0 cs; Complex<T0> sn, rr;
                O(t[p, p + 1], t22 - t11, out cs, out sn, out rr);
                if (p + 2 < n) O(n - p - 2, t.RowFrom(p, p + 2), t.RowFrom(p + 1, p + 2), cs, sn);
                O(p, t.Column(p), t.Column(p + 1), cs, sn.Conjugate());
                t[p, p] = t22;
                t[p + 1, p + 1] = t11;
                if (wantq) O(n, q.Column(p), q.Column(p + 1), cs, sn.Conjugate());
            }
        }
            /// <summary>
        /// DLAQR1: a multiple of the first column of (H - (sr1 + i·si1)·I)·(H - (sr2 + i·si2)·I) for the leading n-by-n
        /// block of h, n = 2 or 3 (other orders leave v unchanged); the shifts are real or a conjugate pair.
        /// </summary>
        public static void Z(int n, Array2D<T0> h, T0 sr1, T0 si1, T0 sr2, T0 si2, Array1D<T0> v)
        {
            if (n != 2 && n != 3)
                return;
            T0 d1 = Minus(h[0, 0], sr2);
            T0 s = Plus(Plus(Magnitude(d1), Magnitude(si2)), Magnitude(h[1, 0]));
            if (n == 3)
                s = Plus(s, Magnitude(h[2, 0]));
            if (IsZero0(s))
            {
                for (int i = 0; i < n; i++)
                    v[i] = Zero0;
                return;
            }
            T0 h21s = Over(h[1, 0], s);
            T0 first = Minus(Times(Minus(h[0, 0], sr1), Over(d1, s)), Times(si1, Over(si2, s)));
            T0 shiftSum = Plus(sr1, sr2);
            if (n == 2)
            {
                v[0] = Plus(Times(h21s, h[0, 1]), first);
                v[1] = Times(h21s, Minus(Plus(h[0, 0], h[1, 1]), shiftSum));
                return;
            }
            T0 h31s = Over(h[2, 0], s);
            v[0] = Plus(Plus(first, Times(h[0, 1], h21s)), Times(h[0, 2], h31s));
            v[1] = Plus(Times(h21s, Minus(Plus(h[0, 0], h[1, 1]), shiftSum)), Times(h[1, 2], h31s));
            v[2] = Plus(Times(h31s, Minus(Plus(h[0, 0], h[2, 2]), shiftSum)), Times(h21s, h[2, 1]));
        }
    }
}

