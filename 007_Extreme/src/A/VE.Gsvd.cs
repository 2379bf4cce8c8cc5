namespace A
{
    using System;
    using Extreme.Collections;
    using Extreme.Mathematics;

    // The Jacobi-type iteration of the generic generalized singular value decomposition (DTGSJA) with the 2-by-2
    // steps it rests on: the singular value decomposition of a 2-by-2 triangle (DLASV2), the rotations that make a
    // pair of 2-by-2 triangles parallel (DLAGS2) and the measure of how far two vectors are from parallel (DLAPLL).
    internal partial class VE<T0>
    {
        static T0 Sign1(T0 x) { return WithSign(One0, x); }

        /// <summary>
        /// DLASV2: the singular values and vectors of [[f, g], [0, h]]: ssmax ≥ |ssmin| and
        /// [csl snl; -snl csl]·[f g; 0 h]·[csr -snr; snr csr] = diag(ssmax, ssmin).
        /// </summary>
        internal static void SingularValues2x2(T0 f, T0 g, T0 h, out T0 ssmin, out T0 ssmax, out T0 snr, out T0 csr, out T0 snl, out T0 csl)
        {
            T0 ft = f, fa = Magnitude(ft), ht = h, ha = Magnitude(h);
            int pmax = 1;
            bool swap = Above(ha, fa);
            if (swap)
            {
                pmax = 3;
                T0 temp = ft; ft = ht; ht = temp;
                temp = fa; fa = ha; ha = temp;
            }
            T0 gt = g, ga = Magnitude(gt), clt, crt, slt, srt;
            if (IsZero0(ga))
            {
                ssmin = ha; ssmax = fa;
                clt = One0; crt = One0; slt = Zero0; srt = Zero0;
            }
            else
            {
                bool gasmal = true;
                ssmin = Zero0; ssmax = Zero0; clt = Zero0; crt = Zero0; slt = Zero0; srt = Zero0;
                if (Above(ga, fa))
                {
                    pmax = 2;
                    if (Below(Over(fa, ga), cc('E')))
                    {
                        gasmal = false;
                        ssmax = ga;
                        ssmin = Above(ha, One0) ? Over(fa, Over(ga, ha)) : Times(Over(fa, ga), ha);
                        clt = One0; slt = Over(ht, gt); srt = One0; crt = Over(ft, gt);
                    }
                }
                if (gasmal)
                {
                    T0 dd = Minus(fa, ha);
                    T0 l = Operations<T0>.EqualTo(dd, fa) ? One0 : Over(dd, fa);
                    T0 m = Over(gt, ft), t = Minus(Two0, l), mm = Times(m, m), tt = Times(t, t);
                    T0 s = Root(Plus(tt, mm));
                    T0 r = IsZero0(l) ? Magnitude(m) : Root(Plus(Times(l, l), mm));
                    T0 a = Times(Half0, Plus(s, r));
                    ssmin = Over(ha, a); ssmax = Times(fa, a);
                    if (IsZero0(mm))
                        t = IsZero0(l) ? Times(WithSign(Two0, ft), Sign1(gt)) : Plus(Over(gt, WithSign(dd, ft)), Over(m, t));
                    else
                        t = Times(Plus(Over(m, Plus(s, t)), Over(m, Plus(r, l))), Plus(One0, a));
                    l = Root(Plus(Times(t, t), Operations<T0>.FromInt32(4)));
                    crt = Over(Two0, l); srt = Over(t, l);
                    clt = Over(Plus(crt, Times(srt, m)), a);
                    slt = Over(Times(Over(ht, ft), srt), a);
                }
            }
            if (swap) { csl = srt; snl = crt; csr = slt; snr = clt; }
            else { csl = clt; snl = slt; csr = crt; snr = srt; }
            T0 tsign = pmax == 1 ? Times(Times(Sign1(csr), Sign1(csl)), Sign1(f))
                : pmax == 2 ? Times(Times(Sign1(snr), Sign1(csl)), Sign1(g))
                : Times(Times(Sign1(snr), Sign1(snl)), Sign1(h));
            ssmax = WithSign(ssmax, tsign);
            ssmin = WithSign(ssmin, Times(tsign, Times(Sign1(f), Sign1(h))));
        }

        /// <summary>DLAGS2: rotations U, V, Q that make the rows of Uᵀ·A·Q and Vᵀ·B·Q parallel for 2-by-2 upper (or lower) triangular A, B.</summary>
        static void ParallelRotations(bool upper, T0 a1, T0 a2, T0 a3, T0 b1, T0 b2, T0 b3,
            out T0 csu, out T0 snu, out T0 csv, out T0 snv, out T0 csq, out T0 snq)
        {
            T0 s1, s2, snr, csr, snl, csl, r;
            Func<T0, T0, T0, T0, T0, T0, bool> useA = (ua1, ua2, aua, vb1, vb2, avb) =>
                !IsZero0(Plus(Magnitude(ua1), Magnitude(ua2))) &&
                Operations<T0>.LessThanOrEqual(Over(aua, Plus(Magnitude(ua1), Magnitude(ua2))), Over(avb, Plus(Magnitude(vb1), Magnitude(vb2))));
            if (upper)
            {
                SingularValues2x2(Times(a1, b3), Minus(Times(a2, b1), Times(a1, b2)), Times(a3, b1), out s1, out s2, out snr, out csr, out snl, out csl);
                if (Operations<T0>.GreaterThanOrEqual(Magnitude(csl), Magnitude(snl)) || Operations<T0>.GreaterThanOrEqual(Magnitude(csr), Magnitude(snr)))
                {
                    T0 ua11r = Times(csl, a1), ua12 = Plus(Times(csl, a2), Times(snl, a3));
                    T0 vb11r = Times(csr, b1), vb12 = Plus(Times(csr, b2), Times(snr, b3));
                    T0 aua12 = Plus(Times(Magnitude(csl), Magnitude(a2)), Times(Magnitude(snl), Magnitude(a3)));
                    T0 avb12 = Plus(Times(Magnitude(csr), Magnitude(b2)), Times(Magnitude(snr), Magnitude(b3)));
                    if (useA(ua11r, ua12, aua12, vb11r, vb12, avb12)) V(Negative(ua11r), ua12, out csq, out snq, out r);
                    else V(Negative(vb11r), vb12, out csq, out snq, out r);
                    csu = csl; snu = Negative(snl); csv = csr; snv = Negative(snr);
                }
                else
                {
                    T0 ua21 = Negative(Times(snl, a1)), ua22 = Plus(Negative(Times(snl, a2)), Times(csl, a3));
                    T0 vb21 = Negative(Times(snr, b1)), vb22 = Plus(Negative(Times(snr, b2)), Times(csr, b3));
                    T0 aua22 = Plus(Times(Magnitude(snl), Magnitude(a2)), Times(Magnitude(csl), Magnitude(a3)));
                    T0 avb22 = Plus(Times(Magnitude(snr), Magnitude(b2)), Times(Magnitude(csr), Magnitude(b3)));
                    if (useA(ua21, ua22, aua22, vb21, vb22, avb22)) V(Negative(ua21), ua22, out csq, out snq, out r);
                    else V(Negative(vb21), vb22, out csq, out snq, out r);
                    csu = snl; snu = csl; csv = snr; snv = csr;
                }
            }
            else
            {
                SingularValues2x2(Times(a1, b3), Minus(Times(a2, b3), Times(a3, b2)), Times(a3, b1), out s1, out s2, out snr, out csr, out snl, out csl);
                if (Operations<T0>.GreaterThanOrEqual(Magnitude(csr), Magnitude(snr)) || Operations<T0>.GreaterThanOrEqual(Magnitude(csl), Magnitude(snl)))
                {
                    T0 ua21 = Plus(Negative(Times(snr, a1)), Times(csr, a2)), ua22r = Times(csr, a3);
                    T0 vb21 = Plus(Negative(Times(snl, b1)), Times(csl, b2)), vb22r = Times(csl, b3);
                    T0 aua21 = Plus(Times(Magnitude(snr), Magnitude(a1)), Times(Magnitude(csr), Magnitude(a2)));
                    T0 avb21 = Plus(Times(Magnitude(snl), Magnitude(b1)), Times(Magnitude(csl), Magnitude(b2)));
                    if (useA(ua21, ua22r, aua21, vb21, vb22r, avb21)) V(ua22r, ua21, out csq, out snq, out r);
                    else V(vb22r, vb21, out csq, out snq, out r);
                    csu = csr; snu = Negative(snr); csv = csl; snv = Negative(snl);
                }
                else
                {
                    T0 ua11 = Plus(Times(csr, a1), Times(snr, a2)), ua12 = Times(snr, a3);
                    T0 vb11 = Plus(Times(csl, b1), Times(snl, b2)), vb12 = Times(snl, b3);
                    T0 aua11 = Plus(Times(Magnitude(csr), Magnitude(a1)), Times(Magnitude(snr), Magnitude(a2)));
                    T0 avb11 = Plus(Times(Magnitude(csl), Magnitude(b1)), Times(Magnitude(snl), Magnitude(b2)));
                    if (useA(ua11, ua12, aua11, vb11, vb12, avb11)) V(ua12, ua11, out csq, out snq, out r);
                    else V(vb12, vb11, out csq, out snq, out r);
                    csu = snr; snu = csr; csv = snl; snv = csl;
                }
            }
        }

        /// <summary>DROT: x' = c·x + s·y, y' = c·y - s·x on n element pairs.</summary>
        static void Rotate(int n, ArraySlice<T0> x, ArraySlice<T0> y, T0 c, T0 s)
        {
            for (int i = 0; i < n; i++)
            {
                T0 xi = x[i], yi = y[i];
                x[i] = Plus(Times(c, xi), Times(s, yi));
                y[i] = Minus(Times(c, yi), Times(s, xi));
            }
        }

        /// <summary>DLAPLL: the smaller singular value of the n-by-2 matrix (x, y), which measures how far x and y are from parallel; x and y are overwritten.</summary>
        static T0 ParallelDistance(int n, ArraySlice<T0> x, ArraySlice<T0> y)
        {
            if (n <= 1) return Zero0;
            T0 tau, ssmin, ssmax;
            DLARFG(n, ref x.Values[x.GetIndex(0)], x.From(1), out tau);
            T0 a11 = x[0];
            x[0] = One0;
            T0 c = Negative(Times(tau, Extreme.Mathematics.LinearAlgebra.Implementation.BlasKernels<T0>.Dot(n, x, y)));
            for (int i = 0; i < n; i++) y[i] = Plus(y[i], Times(c, x[i]));
            DLARFG(n - 1, ref y.Values[y.GetIndex(1)], y.From(2), out tau);
            O(a11, y[0], y[1], out ssmin, out ssmax);
            return ssmin;
        }

        /// <summary>
        /// DTGSJA: the generalized singular value decomposition of the upper triangular pair (A, B) prepared by the
        /// preprocessing step: alpha, beta, the orthogonal U, V, Q (initialized with 'I', updated with 'U'/'V'/'Q', not
        /// formed with 'N') and R in A (and B). info 1: no convergence within 40 cycles; ncycle counts the cycles.
        /// </summary>
        public static void O(char jobu, char jobv, char jobq, int m, int p, int n, int k, int l, Array2D<T0> a, Array2D<T0> b, T0 tola, T0 tolb,
            Array1D<T0> alpha, Array1D<T0> beta, Array2D<T0> u, Array2D<T0> v, Array2D<T0> q, Array1D<T0> work, out int ncycle, out int info)
        {
            ncycle = 0;
            info = 0;
            bool initu = jobu == 'I', wantu = initu || jobu == 'U';
            bool initv = jobv == 'I', wantv = initv || jobv == 'V';
            bool initq = jobq == 'I', wantq = initq || jobq == 'Q';
            if (!(initu || wantu || jobu == 'N')) info = -1;
            else if (!(initv || wantv || jobv == 'N')) info = -2;
            else if (!(initq || wantq || jobq == 'N')) info = -3;
            else if (m < 0) info = -4;
            else if (p < 0) info = -5;
            else if (n < 0) info = -6;
            else if (a.LeadingDimension < Math.Max(1, m)) info = -10;
            else if (b.LeadingDimension < Math.Max(1, p)) info = -12;
            else if (wantu && u.LeadingDimension < Math.Max(1, m)) info = -18;
            else if (wantv && v.LeadingDimension < Math.Max(1, p)) info = -20;
            else if (wantq && q.LeadingDimension < Math.Max(1, n)) info = -22;
            if (info != 0) { Report("DTGSJA", info); return; }
            if (initu) O(MatrixTriangle.Both, m, m, Zero0, One0, u);
            if (initv) O(MatrixTriangle.Both, p, p, Zero0, One0, v);
            if (initq) O(MatrixTriangle.Both, n, n, Zero0, One0, q);
            bool upper = false, converged = false;
            int kcycle;
            for (kcycle = 1; kcycle <= 40; kcycle++)
            {
                upper = !upper;
                for (int i = 1; i <= l - 1; i++)
                    for (int j = i + 1; j <= l; j++)
                    {
                        int ci = n - l + i - 1, cj = n - l + j - 1;
                        T0 a1 = Zero0, a2 = Zero0, a3 = Zero0, b2;
                        if (k + i <= m) a1 = a[k + i - 1, ci];
                        if (k + j <= m) a3 = a[k + j - 1, cj];
                        T0 b1 = b[i - 1, ci], b3 = b[j - 1, cj];
                        if (upper) { if (k + i <= m) a2 = a[k + i - 1, cj]; b2 = b[i - 1, cj]; }
                        else { if (k + j <= m) a2 = a[k + j - 1, ci]; b2 = b[j - 1, ci]; }
                        T0 csu, snu, csv, snv, csq, snq;
                        ParallelRotations(upper, a1, a2, a3, b1, b2, b3, out csu, out snu, out csv, out snv, out csq, out snq);
                        if (k + j <= m) Rotate(l, a.RowFrom(k + j - 1, n - l), a.RowFrom(k + i - 1, n - l), csu, snu);
                        Rotate(l, b.RowFrom(j - 1, n - l), b.RowFrom(i - 1, n - l), csv, snv);
                        Rotate(Math.Min(k + l, m), a.Column(cj), a.Column(ci), csq, snq);
                        Rotate(l, b.Column(cj), b.Column(ci), csq, snq);
                        if (upper) { if (k + i <= m) a[k + i - 1, cj] = Zero0; b[i - 1, cj] = Zero0; }
                        else { if (k + j <= m) a[k + j - 1, ci] = Zero0; b[j - 1, ci] = Zero0; }
                        if (wantu && k + j <= m) Rotate(m, u.Column(k + j - 1), u.Column(k + i - 1), csu, snu);
                        if (wantv) Rotate(p, v.Column(j - 1), v.Column(i - 1), csv, snv);
                        if (wantq) Rotate(n, q.Column(cj), q.Column(ci), csq, snq);
                    }
                if (!upper)
                {
                    T0 error = Zero0;
                    for (int i = 1; i <= Math.Min(l, m - k); i++)
                    {
                        int len = l - i + 1;
                        for (int t = 0; t < len; t++)
                        {
                            work[t] = a[k + i - 1, n - l + i - 1 + t];
                            work[l + t] = b[i - 1, n - l + i - 1 + t];
                        }
                        error = Larger(error, ParallelDistance(len, work, work.From(l)));
                    }
                    if (Operations<T0>.LessThanOrEqual(Magnitude(error), Smaller(tola, tolb))) { converged = true; break; }
                }
            }
            if (!converged)
            {
                info = 1;
                ncycle = kcycle - 1;
                return;
            }
            for (int i = 0; i < k; i++) { alpha[i] = One0; beta[i] = Zero0; }
            for (int i = 1; i <= Math.Min(l, m - k); i++)
            {
                int row = k + i - 1, col = n - l + i - 1, len = l - i + 1;
                T0 a1 = a[row, col], b1 = b[i - 1, col];
                if (!IsZero0(a1))
                {
                    T0 gamma = Over(b1, a1);
                    if (Below(gamma, Zero0))
                    {
                        for (int t = 0; t < len; t++) b[i - 1, col + t] = Negative(b[i - 1, col + t]);
                        if (wantv) for (int t = 0; t < p; t++) v[t, i - 1] = Negative(v[t, i - 1]);
                    }
                    T0 bet, alp, rwk;
                    V(Magnitude(gamma), One0, out bet, out alp, out rwk);
                    beta[k + i - 1] = bet; alpha[k + i - 1] = alp;
                    if (Operations<T0>.GreaterThanOrEqual(alp, bet))
                        for (int t = 0; t < len; t++) a[row, col + t] = Over(a[row, col + t], alp);
                    else
                        for (int t = 0; t < len; t++)
                        {
                            b[i - 1, col + t] = Over(b[i - 1, col + t], bet);
                            a[row, col + t] = b[i - 1, col + t];
                        }
                }
                else
                {
                    alpha[k + i - 1] = Zero0; beta[k + i - 1] = One0;
                    for (int t = 0; t < len; t++) a[row, col + t] = b[i - 1, col + t];
                }
            }
            for (int i = m; i < k + l; i++) { alpha[i] = Zero0; beta[i] = One0; }
            for (int i = k + l; i < n; i++) { alpha[i] = Zero0; beta[i] = Zero0; }
            ncycle = kcycle;
        }
    }
}
