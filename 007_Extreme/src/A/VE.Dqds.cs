namespace A
{
    using Extreme.Collections;
    using Extreme.Mathematics;

    // The dqds singular value routines of the generic LAPACK ports that no file holds: the step of DLASQ2 (VE.DqdsDriverAndBidiagonalSingularValues.cs
    // holds DLASQ1 and DLASQ2) with its deflation checks (DLASQ3), shift choice (DLASQ4) and transforms with (DLASQ5)
    // and without (DLASQ6) a shift. The qd array is indexed as in the
    // reference: element j (one-based) of Z is z[j - 1]; i0 and n0 are one-based, pp is 0 or 1 (2 on the first call).
    internal partial class VE<T0>
    {
        static T0 Const(double value) { return Operations<T0>.FromDouble(value); }

        /// <summary>
        /// DLASQ3: checks for deflation at the bottom of the block i0..n0, then computes a shift (DLASQ4) and takes
        /// one dqds step (DLASQ5), retrying with smaller shifts on failure; sigma accumulates the shifts (with desig its
        /// rounding error) and nfail, iter and ndiv count the failures, iterations and divisions.
        /// </summary>
        public static void V(int i0, ref int n0, Array1D<T0> z, ref int pp, ref T0 dmin, ref T0 sigma, ref T0 desig, T0 qmax, ref int nfail, ref int iter, ref int ndiv, bool ieee, ref int ttype, ref T0 dmin1, ref T0 dmin2, ref T0 dn, ref T0 dn1, ref T0 dn2, ref T0 g, ref T0 tau)
        {
            int n0in = n0;
            T0 eps = cc('P');
            T0 tol = Times(eps, Const(100));
            T0 tol2 = Times(tol, tol);
            T0 s, t;
            // Deflation of one or two eigenvalues at the bottom, repeated while it applies.
            while (true)
            {
                if (n0 < i0)
                    return;
                int nn = 4 * n0 + pp;
                bool one = n0 == i0;
                bool two = false;
                if (!one && n0 != i0 + 1)
                {
                    if (Above(z[nn - 6], Times(tol2, Plus(sigma, z[nn - 4]))) && Above(z[nn - 2 * pp - 5], Times(tol2, z[nn - 8])))
                    {
                        if (Above(z[nn - 10], Times(tol2, sigma)) && Above(z[nn - 2 * pp - 9], Times(tol2, z[nn - 12])))
                            break;
                        two = true;
                    }
                    else
                    {
                        one = true;
                    }
                }
                else if (!one)
                {
                    two = true;
                }
                if (one)
                {
                    z[4 * n0 - 4] = Plus(z[4 * n0 + pp - 4], sigma);
                    n0--;
                    continue;
                }
                if (two)
                {
                    if (Above(z[nn - 4], z[nn - 8]))
                    {
                        s = z[nn - 4];
                        z[nn - 4] = z[nn - 8];
                        z[nn - 8] = s;
                    }
                    t = Times(Half0, Plus(Minus(z[nn - 8], z[nn - 4]), z[nn - 6]));
                    if (Above(z[nn - 6], Times(z[nn - 4], tol2)) && !IsZero0(t))
                    {
                        s = Times(z[nn - 4], Over(z[nn - 6], t));
                        if (!Above(s, t))
                            s = Times(z[nn - 4], Over(z[nn - 6], Times(t, Plus(One0, Root(Plus(One0, Over(s, t)))))));
                        else
                            s = Times(z[nn - 4], Over(z[nn - 6], Plus(t, Times(Root(t), Root(Plus(t, s))))));
                        t = Plus(z[nn - 8], Plus(s, z[nn - 6]));
                        z[nn - 4] = Times(z[nn - 4], Over(z[nn - 8], t));
                        z[nn - 8] = t;
                    }
                    z[4 * n0 - 8] = Plus(z[nn - 8], sigma);
                    z[4 * n0 - 4] = Plus(z[nn - 4], sigma);
                    n0 -= 2;
                }
            }
            if (pp == 2)
                pp = 0;
            // The qd array is reversed when that favours convergence.
            if (Operations<T0>.LessThanOrEqual(dmin, Zero0) || n0 < n0in)
            {
                if (Below(Times(Const(1.5), z[4 * i0 + pp - 4]), z[4 * n0 + pp - 4]))
                {
                    int ipn4 = 4 * (i0 + n0);
                    for (int j4 = 4 * i0; j4 <= 2 * (i0 + n0 - 1); j4 += 4)
                    {
                        Exchange(z, j4 - 3, ipn4 - j4 - 3);
                        Exchange(z, j4 - 2, ipn4 - j4 - 2);
                        Exchange(z, j4 - 1, ipn4 - j4 - 5);
                        Exchange(z, j4, ipn4 - j4 - 4);
                    }
                    if (n0 - i0 <= 4)
                    {
                        z[4 * n0 + pp - 2] = z[4 * i0 + pp - 2];
                        z[4 * n0 - pp - 1] = z[4 * i0 - pp - 1];
                    }
                    dmin2 = Smaller(dmin2, z[4 * n0 + pp - 2]);
                    z[4 * n0 + pp - 2] = Smaller(z[4 * n0 + pp - 2], Smaller(z[4 * i0 + pp - 2], z[4 * i0 + pp + 2]));
                    z[4 * n0 - pp - 1] = Smaller(z[4 * n0 - pp - 1], Smaller(z[4 * i0 - pp - 1], z[4 * i0 - pp + 3]));
                    qmax = Larger(qmax, Larger(z[4 * i0 + pp - 4], z[4 * i0 + pp]));
                    dmin = Negative(Zero0);
                }
            }
            DLASQ4(i0, n0, z, pp, n0in, dmin, dmin1, dmin2, dn, dn1, dn2, ref tau, ref ttype, ref g);
            bool safe = false;
            while (true)
            {
                DLASQ5(i0, n0, z, pp, ref tau, sigma, out dmin, out dmin1, out dmin2, out dn, out dn1, out dn2, ieee, eps);
                ndiv += n0 - i0 + 2;
                iter++;
                if (Operations<T0>.GreaterThanOrEqual(dmin, Zero0) && Operations<T0>.GreaterThanOrEqual(dmin1, Zero0))
                    break;
                if (Below(dmin, Zero0) && Above(dmin1, Zero0) && Below(z[4 * (n0 - 1) - pp - 1], Times(tol, Plus(sigma, dn1))) && Below(Magnitude(dn), Times(tol, sigma)))
                {
                    // Convergence hidden by a negative dn.
                    z[4 * (n0 - 1) - pp + 1] = Zero0;
                    dmin = Zero0;
                    break;
                }
                if (Below(dmin, Zero0))
                {
                    // The shift was too big: a smaller one is tried.
                    nfail++;
                    if (ttype < -22)
                    {
                        tau = Zero0;
                    }
                    else if (Above(dmin1, Zero0))
                    {
                        tau = Times(Plus(tau, dmin), Minus(One0, Times(Two0, eps)));
                        ttype -= 11;
                    }
                    else
                    {
                        tau = Times(Const(0.25), tau);
                        ttype -= 12;
                    }
                    continue;
                }
                if (O(dmin))
                {
                    if (IsZero0(tau))
                    {
                        safe = true;
                        break;
                    }
                    tau = Zero0;
                    continue;
                }
                safe = true;
                break;
            }
            if (safe)
            {
                // Risk of underflow: a step without shift.
                DLASQ6(i0, n0, z, pp, out dmin, out dmin1, out dmin2, out dn, out dn1, out dn2);
                ndiv += n0 - i0 + 2;
                iter++;
                tau = Zero0;
            }
            if (Below(tau, sigma))
            {
                desig = Plus(desig, tau);
                t = Plus(sigma, desig);
                desig = Minus(desig, Minus(t, sigma));
            }
            else
            {
                t = Plus(sigma, tau);
                desig = Plus(Minus(sigma, Minus(t, tau)), desig);
            }
            sigma = t;
        }

        static void Exchange(Array1D<T0> z, int j, int k)
        {
            T0 temp = z[j - 1];
            z[j - 1] = z[k - 1];
            z[k - 1] = temp;
        }

        /// <summary>
        /// DLASQ4: an approximation tau to the smallest eigenvalue of the block i0..n0, from the dmin, dn values of the
        /// last transform; ttype records which case gave it and g carries the damping of case 6 between calls.
        /// </summary>
        static void DLASQ4(int i0, int n0, Array1D<T0> z, int pp, int n0in, T0 dmin, T0 dmin1, T0 dmin2, T0 dn, T0 dn1, T0 dn2, ref T0 tau, ref int ttype, ref T0 g)
        {
            T0 cnst1 = Const(0.563), cnst2 = Const(1.01), cnst3 = Const(1.05);
            T0 qurtr = Const(0.25), third = Const(0.333), hundrd = Const(100);
            if (!Above(dmin, Zero0))
            {
                tau = Negative(dmin);
                ttype = -1;
                return;
            }
            int nn = 4 * n0 + pp;
            T0 s = Zero0, a2, b1, b2, gam, gap1, gap2;
            if (n0in == n0)
            {
                if (Operations<T0>.EqualTo(dmin, dn) || Operations<T0>.EqualTo(dmin, dn1))
                {
                    b1 = Times(Root(z[nn - 4]), Root(z[nn - 6]));
                    b2 = Times(Root(z[nn - 8]), Root(z[nn - 10]));
                    a2 = Plus(z[nn - 8], z[nn - 6]);
                    if (Operations<T0>.EqualTo(dmin, dn) && Operations<T0>.EqualTo(dmin1, dn1))
                    {
                        // Cases 2 and 3.
                        gap2 = Minus(Minus(dmin2, a2), Times(dmin2, qurtr));
                        if (Above(gap2, Zero0) && Above(gap2, b2))
                            gap1 = Minus(Minus(a2, dn), Times(Over(b2, gap2), b2));
                        else
                            gap1 = Minus(Minus(a2, dn), Plus(b1, b2));
                        if (Above(gap1, Zero0) && Above(gap1, b1))
                        {
                            s = Larger(Minus(dn, Times(Over(b1, gap1), b1)), Times(Half0, dmin));
                            ttype = -2;
                        }
                        else
                        {
                            s = Zero0;
                            if (Above(dn, b1))
                                s = Minus(dn, b1);
                            if (Above(a2, Plus(b1, b2)))
                                s = Smaller(s, Minus(a2, Plus(b1, b2)));
                            s = Larger(s, Times(third, dmin));
                            ttype = -3;
                        }
                    }
                    else
                    {
                        // Case 4.
                        ttype = -4;
                        s = Times(qurtr, dmin);
                        int np;
                        if (Operations<T0>.EqualTo(dmin, dn))
                        {
                            gam = dn;
                            a2 = Zero0;
                            if (Above(z[nn - 6], z[nn - 8]))
                                return;
                            b2 = Over(z[nn - 6], z[nn - 8]);
                            np = nn - 9;
                        }
                        else
                        {
                            np = nn - 2 * pp;
                            gam = dn1;
                            if (Above(z[np - 5], z[np - 3]))
                                return;
                            a2 = Over(z[np - 5], z[np - 3]);
                            if (Above(z[nn - 10], z[nn - 12]))
                                return;
                            b2 = Over(z[nn - 10], z[nn - 12]);
                            np = nn - 13;
                        }
                        a2 = Plus(a2, b2);
                        for (int i4 = np; i4 >= 4 * i0 - 1 + pp; i4 -= 4)
                        {
                            if (IsZero0(b2))
                                break;
                            b1 = b2;
                            if (Above(z[i4 - 1], z[i4 - 3]))
                                return;
                            b2 = Times(b2, Over(z[i4 - 1], z[i4 - 3]));
                            a2 = Plus(a2, b2);
                            if (Below(Times(hundrd, Larger(b2, b1)), a2) || Below(cnst1, a2))
                                break;
                        }
                        a2 = Times(cnst3, a2);
                        if (Below(a2, cnst1))
                            s = Over(Times(gam, Minus(One0, Root(a2))), Plus(One0, a2));
                    }
                }
                else if (Operations<T0>.EqualTo(dmin, dn2))
                {
                    // Case 5.
                    ttype = -5;
                    s = Times(qurtr, dmin);
                    int np = nn - 2 * pp;
                    b1 = z[np - 3];
                    b2 = z[np - 7];
                    gam = dn2;
                    if (Above(z[np - 9], b2) || Above(z[np - 5], b1))
                        return;
                    a2 = Times(Over(z[np - 9], b2), Plus(One0, Over(z[np - 5], b1)));
                    if (n0 - i0 > 2)
                    {
                        b2 = Over(z[nn - 14], z[nn - 16]);
                        a2 = Plus(a2, b2);
                        for (int i4 = nn - 17; i4 >= 4 * i0 - 1 + pp; i4 -= 4)
                        {
                            if (IsZero0(b2))
                                break;
                            b1 = b2;
                            if (Above(z[i4 - 1], z[i4 - 3]))
                                return;
                            b2 = Times(b2, Over(z[i4 - 1], z[i4 - 3]));
                            a2 = Plus(a2, b2);
                            if (Below(Times(hundrd, Larger(b2, b1)), a2) || Below(cnst1, a2))
                                break;
                        }
                        a2 = Times(cnst3, a2);
                    }
                    if (Below(a2, cnst1))
                        s = Over(Times(gam, Minus(One0, Root(a2))), Plus(One0, a2));
                }
                else
                {
                    // Case 6: no information to guide the shift.
                    if (ttype == -6)
                        g = Plus(g, Times(third, Minus(One0, g)));
                    else if (ttype == -18)
                        g = Times(qurtr, third);
                    else
                        g = qurtr;
                    s = Times(g, dmin);
                    ttype = -6;
                }
            }
            else if (n0in == n0 + 1)
            {
                // One eigenvalue just deflated: dmin1 and dn1 take the place of dmin and dn.
                if (Operations<T0>.EqualTo(dmin1, dn1) && Operations<T0>.EqualTo(dmin2, dn2))
                {
                    // Cases 7 and 8.
                    ttype = -7;
                    s = Times(third, dmin1);
                    if (Above(z[nn - 6], z[nn - 8]))
                        return;
                    b1 = Over(z[nn - 6], z[nn - 8]);
                    b2 = b1;
                    if (!IsZero0(b2))
                    {
                        for (int i4 = 4 * n0 - 9 + pp; i4 >= 4 * i0 - 1 + pp; i4 -= 4)
                        {
                            a2 = b1;
                            if (Above(z[i4 - 1], z[i4 - 3]))
                                return;
                            b1 = Times(b1, Over(z[i4 - 1], z[i4 - 3]));
                            b2 = Plus(b2, b1);
                            if (Below(Times(hundrd, Larger(b1, a2)), b2))
                                break;
                        }
                    }
                    b2 = Root(Times(cnst3, b2));
                    a2 = Over(dmin1, Plus(One0, Times(b2, b2)));
                    gap2 = Minus(Times(Half0, dmin2), a2);
                    if (Above(gap2, Zero0) && Above(gap2, Times(b2, a2)))
                    {
                        s = Larger(s, Times(a2, Minus(One0, Times(Times(cnst2, a2), Times(Over(b2, gap2), b2)))));
                    }
                    else
                    {
                        s = Larger(s, Times(a2, Minus(One0, Times(cnst2, b2))));
                        ttype = -8;
                    }
                }
                else
                {
                    // Case 9.
                    s = Times(qurtr, dmin1);
                    if (Operations<T0>.EqualTo(dmin1, dn1))
                        s = Times(Half0, dmin1);
                    ttype = -9;
                }
            }
            else if (n0in == n0 + 2)
            {
                // Two eigenvalues deflated: dmin2 and dn2 take the place of dmin and dn (cases 10 and 11).
                if (Operations<T0>.EqualTo(dmin2, dn2) && Below(Times(Two0, z[nn - 6]), z[nn - 8]))
                {
                    ttype = -10;
                    s = Times(third, dmin2);
                    if (Above(z[nn - 6], z[nn - 8]))
                        return;
                    b1 = Over(z[nn - 6], z[nn - 8]);
                    b2 = b1;
                    if (!IsZero0(b2))
                    {
                        for (int i4 = 4 * n0 - 9 + pp; i4 >= 4 * i0 - 1 + pp; i4 -= 4)
                        {
                            if (Above(z[i4 - 1], z[i4 - 3]))
                                return;
                            b1 = Times(b1, Over(z[i4 - 1], z[i4 - 3]));
                            b2 = Plus(b2, b1);
                            if (Below(Times(hundrd, b1), b2))
                                break;
                        }
                    }
                    b2 = Root(Times(cnst3, b2));
                    a2 = Over(dmin2, Plus(One0, Times(b2, b2)));
                    gap2 = Minus(Minus(Plus(z[nn - 8], z[nn - 10]), Times(Root(z[nn - 12]), Root(z[nn - 10]))), a2);
                    if (Above(gap2, Zero0) && Above(gap2, Times(b2, a2)))
                        s = Larger(s, Times(a2, Minus(One0, Times(Times(cnst2, a2), Times(Over(b2, gap2), b2)))));
                    else
                        s = Larger(s, Times(a2, Minus(One0, Times(cnst2, b2))));
                }
                else
                {
                    s = Times(qurtr, dmin2);
                    ttype = -11;
                }
            }
            else if (n0in > n0 + 2)
            {
                // Case 12: more than two eigenvalues deflated, no information.
                s = Zero0;
                ttype = -12;
            }
            tau = s;
        }

        /// <summary>
        /// DLASQ5: one dqds transform with shift tau of the block i0..n0 (ping-pong half pp), returning the smallest d
        /// (dmin), the last three d values and the smallest of the other d's; with tau below the noise level, d values
        /// under it are set to zero.
        /// </summary>
        static void DLASQ5(int i0, int n0, Array1D<T0> z, int pp, ref T0 tau, T0 sigma, out T0 dmin, out T0 dmin1, out T0 dmin2, out T0 dn, out T0 dnm1, out T0 dnm2, bool ieee, T0 eps)
        {
            dmin = dmin1 = dmin2 = dn = dnm1 = dnm2 = Zero0;
            if (n0 - i0 - 1 <= 0)
                return;
            T0 dthresh = Times(eps, Plus(sigma, tau));
            if (Below(tau, Times(dthresh, Half0)))
                tau = Zero0;
            bool zeroSmall = IsZero0(tau);
            int j4 = 4 * i0 + pp - 3;
            T0 emin = z[j4 + 3];
            T0 d = Minus(z[j4 - 1], tau);
            dmin = d;
            dmin1 = Negative(z[j4 - 1]);
            for (j4 = 4 * i0; j4 <= 4 * (n0 - 3); j4 += 4)
            {
                // z(j4 - 2 + pp') and z(j4 + pp') in the reference, with the other half for pp = 1.
                int q = pp == 0 ? j4 - 2 : j4 - 3, e0 = pp == 0 ? j4 - 1 : j4, qn = pp == 0 ? j4 + 1 : j4 + 2, e1 = pp == 0 ? j4 : j4 - 1;
                z[q - 1] = Plus(d, z[e0 - 1]);
                if (ieee)
                {
                    T0 temp = Over(z[qn - 1], z[q - 1]);
                    d = Minus(Times(d, temp), tau);
                    if (zeroSmall && Below(d, dthresh))
                        d = Zero0;
                    dmin = Smaller(dmin, d);
                    z[e1 - 1] = Times(z[e0 - 1], temp);
                }
                else
                {
                    if (Below(d, Zero0))
                        return;
                    z[e1 - 1] = Times(z[qn - 1], Over(z[e0 - 1], z[q - 1]));
                    d = Minus(Times(z[qn - 1], Over(d, z[q - 1])), tau);
                    if (zeroSmall && Below(d, dthresh))
                        d = Zero0;
                    dmin = Smaller(dmin, d);
                }
                emin = Smaller(emin, z[e1 - 1]);
            }
            // The last two steps, unrolled.
            dnm2 = d;
            dmin2 = dmin;
            j4 = 4 * (n0 - 2) - pp;
            int j4p2 = j4 + 2 * pp - 1;
            z[j4 - 3] = Plus(dnm2, z[j4p2 - 1]);
            if (!ieee && Below(dnm2, Zero0))
                return;
            z[j4 - 1] = Times(z[j4p2 + 1], Over(z[j4p2 - 1], z[j4 - 3]));
            dnm1 = Minus(Times(z[j4p2 + 1], Over(dnm2, z[j4 - 3])), tau);
            dmin = Smaller(dmin, dnm1);
            dmin1 = dmin;
            j4 += 4;
            j4p2 = j4 + 2 * pp - 1;
            z[j4 - 3] = Plus(dnm1, z[j4p2 - 1]);
            if (!ieee && Below(dnm1, Zero0))
                return;
            z[j4 - 1] = Times(z[j4p2 + 1], Over(z[j4p2 - 1], z[j4 - 3]));
            dn = Minus(Times(z[j4p2 + 1], Over(dnm1, z[j4 - 3])), tau);
            dmin = Smaller(dmin, dn);
            z[j4 + 1] = dn;
            z[4 * n0 - pp - 1] = emin;
        }

        /// <summary>
        /// DLASQ6: one dqd transform without shift of the block i0..n0, guarding against underflow; returns the same
        /// minima as DLASQ5.
        /// </summary>
        static void DLASQ6(int i0, int n0, Array1D<T0> z, int pp, out T0 dmin, out T0 dmin1, out T0 dmin2, out T0 dn, out T0 dnm1, out T0 dnm2)
        {
            dmin = dmin1 = dmin2 = dn = dnm1 = dnm2 = Zero0;
            if (n0 - i0 - 1 <= 0)
                return;
            T0 safmin = cc('S');
            int j4 = 4 * i0 + pp - 3;
            T0 emin = z[j4 + 3];
            T0 d = z[j4 - 1];
            dmin = d;
            for (j4 = 4 * i0; j4 <= 4 * (n0 - 3); j4 += 4)
            {
                int q = pp == 0 ? j4 - 2 : j4 - 3, e0 = pp == 0 ? j4 - 1 : j4, qn = pp == 0 ? j4 + 1 : j4 + 2, e1 = pp == 0 ? j4 : j4 - 1;
                z[q - 1] = Plus(d, z[e0 - 1]);
                if (IsZero0(z[q - 1]))
                {
                    z[e1 - 1] = Zero0;
                    d = z[qn - 1];
                    dmin = d;
                    emin = Zero0;
                }
                else if (Below(Times(safmin, z[qn - 1]), z[q - 1]) && Below(Times(safmin, z[q - 1]), z[qn - 1]))
                {
                    T0 temp = Over(z[qn - 1], z[q - 1]);
                    z[e1 - 1] = Times(z[e0 - 1], temp);
                    d = Times(d, temp);
                }
                else
                {
                    z[e1 - 1] = Times(z[qn - 1], Over(z[e0 - 1], z[q - 1]));
                    d = Times(z[qn - 1], Over(d, z[q - 1]));
                }
                dmin = Smaller(dmin, d);
                emin = Smaller(emin, z[e1 - 1]);
            }
            dnm2 = d;
            dmin2 = dmin;
            j4 = 4 * (n0 - 2) - pp;
            int j4p2 = j4 + 2 * pp - 1;
            dnm1 = LastStep(z, j4, j4p2, dnm2, safmin, ref dmin, ref emin);
            dmin = Smaller(dmin, dnm1);
            dmin1 = dmin;
            j4 += 4;
            j4p2 = j4 + 2 * pp - 1;
            dn = LastStep(z, j4, j4p2, dnm1, safmin, ref dmin, ref emin);
            dmin = Smaller(dmin, dn);
            z[j4 + 1] = dn;
            z[4 * n0 - pp - 1] = emin;
        }

        /// <summary>One of the two unrolled last steps of DLASQ6: the next d from the previous one.</summary>
        static T0 LastStep(Array1D<T0> z, int j4, int j4p2, T0 previous, T0 safmin, ref T0 dmin, ref T0 emin)
        {
            z[j4 - 3] = Plus(previous, z[j4p2 - 1]);
            if (IsZero0(z[j4 - 3]))
            {
                z[j4 - 1] = Zero0;
                T0 next = z[j4p2 + 1];
                dmin = next;
                emin = Zero0;
                return next;
            }
            if (Below(Times(safmin, z[j4p2 + 1]), z[j4 - 3]) && Below(Times(safmin, z[j4 - 3]), z[j4p2 + 1]))
            {
                T0 temp = Over(z[j4p2 + 1], z[j4 - 3]);
                z[j4 - 1] = Times(z[j4p2 - 1], temp);
                return Times(previous, temp);
            }
            z[j4 - 1] = Times(z[j4p2 + 1], Over(z[j4p2 - 1], z[j4 - 3]));
            return Times(z[j4p2 + 1], Over(previous, z[j4 - 3]));
        }
    }
}
