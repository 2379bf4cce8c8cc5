using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal partial class SKB
    {
        /// <summary>
        /// Multiplies a matrix (some or all of it) by the real number f/e.
        /// </summary>
        /// <param name="a">Type of the matrix.
        /// 'G' = gen matrix,
        /// 'L' = lower triangular, 
        /// 'U' = upper triangular,
        /// 'H' = upper Hess. Matrix,
        /// 'B' = lower half of symmetric band, 
        /// 'Q' = upper half of symmetric band,
        /// 'Z' = band is given in banded form 
        /// </param>
        /// <param name="b">Left band width, for 'B', 'Q' and 'Z' only</param>
        /// <param name="c">Right band width, for 'Q' and 'Z'</param>
        /// <param name="e">The denominator of the scale factor.</param>
        /// <param name="f">The numerator of the scale factor.</param>
        /// <param name="i">The number of rows of matrix</param>
        /// <param name="k">The number of columns</param>
        /// <param name="l">The matrix to which you want to apply multiplying</param>
        /// <param name="m">0 - if the operations were executed, 
        /// &lt;0 - if an illegal value was received for the parameter with number -m</param>
        public static void O(char a, int b, int c, double e, double f, int i, int k, Array2D<double> l, out int m)
        {
            // Validation runs in the order of the LAPACK DLASCL argument list, so m reports the
            // first bad argument as a negative position; callers rely on these codes.
            m = 0;
            bool n = false;
            int p;
            int q, r, s, t, u;
            double v, w, x, y, z, ab, @as;
            int by;
            by = l.LeadingDimension;
            m = 0;
            if (a == 'G') { p = 0; }
            else if (a == 'L') { p = 1; }
            else if (a == 'U') { p = 2; }
            else if (a == 'H') { p = 3; }
            else if (a == 'B') { p = 4; }
            else if (a == 'Q') { p = 5; }
            else if (a == 'Z') { p = 6; }
            else { p = -1; }
            // Type codes map to p: 0 general, 1 lower, 2 upper, 3 Hessenberg, 4 lower band, 5
            // upper band, 6 full band storage. Any other character is rejected before any scaling.
            if (p == -1) { m = -1; }
            else if (e == 0 || O(e)) { m = -4; }
            else if (O(f)) { m = -5; }
            else if (i < 0) { m = -6; }
            else if ((k < 0) || ((p == 4) && (k != i)) ||
                 ((p == 5) && (k != i))) { m = -7; }
            else
            {
                // Dense storage (p <= 3) needs a leading dimension of at least max(1, i); band
                // storage is checked against the band widths below.
                if (p <= 3)
                {
                    if (by < Math.Max(1, i)) { m = -9; }
                }
                if (p >= 4)
                {
                    // Symmetric band forms (p 4 and 5) require equal lower and upper widths
                    // because only one half is stored.
                    if ((b < 0) || (b > Math.Max(i - 1, 0))) { m = -2; }

                    else if ((c < 0) || (c > Math.Max(k - 1, 0)) || (((p == 4) || (p == 5)) && (b != c)))
                    { m = -3; }
                    else if (((p == 4) && (by < (b + 1))) || ((p == 5) && (by < (c + 1))) ||
                     ((p == 6) && (by < ((2 * b) + c + 1))))
                    { m = -9; }

                }
            }
            if (m != 0) { ManagedLapack.ReportError("DLASCL", -m); return; }
            // An empty matrix is valid and leaves l untouched, but it returns only after the
            // arguments are checked.
            if ((k == 0) || (i == 0)) { return; }
            // O('S') gives the smallest safe number; v is its reciprocal, which is large.
            // Multiplying by either factor is exact, being a power of two, so repeated passes add
            // no rounding.
            @as = O('S');
            v = 1 / @as;
            x = e;
            z = f;

            // The ratio f/e is applied in steps. Each pass multiplies by at most one of @as, v or
            // the final quotient, so no intermediate product overflows or underflows. For example,
            // with e = 1e-300 and f = 1e300 the matrix is multiplied by v over several passes
            // instead of once by 1e600.
            do
            {
                w = x * @as;
                // If x * @as == x, x is infinite, zero or too large to shrink further, so the
                // remaining quotient z/x is applied directly and the loop ends.
                if (w == x)
                {
                    ab = z / x;
                    n = true;
                    y = z;
                }
                else
                {
                    y = z / v;
                    // If z / v == z, z is zero or infinite, so z itself is the final factor.
                    if (y == z)
                    {
                        ab = z;
                        n = true;
                        x = 1;
                    }
                    else if ((Math.Abs(w) > Math.Abs(z)) && (z != 0))
                    {
                        ab = @as;
                        n = false;
                        x = w;
                    }
                    else if (Math.Abs(y) > Math.Abs(x))
                    {
                        ab = v;
                        n = false;
                        z = y;
                    }
                    else
                    {
                        // The remaining quotient is representable, so apply it and finish.
                        ab = z / x;
                        n = true;
                    }

                }

                if (p == 0)
                {
                    for (q = 0; q < k; q++)
                    {
                        var aColumn = l.Column(q);
                        VectorOperations.Scale(i, ab, aColumn);
                    }
                }
                else if (p == 1)
                {
                    for (q = 0; q < k; q++)
                    {
                        var aColumn = l.Column(q);
                        // Lower triangular: column q is scaled from row q down, i - q entries.
                        VectorOperations.Scale(i - q, ab, aColumn.From(q));
                    }
                }
                else if (p == 2)
                {
                    for (q = 0; q < k; q++)
                    {
                        var aColumn = l.Column(q);
                        // Upper triangular: column q has min(q+1, i) entries on or above the
                        // diagonal.
                        VectorOperations.Scale(Math.Min(q + 1, i), ab, aColumn);

                        s = (Math.Min(q + 1, i));
                    }
                }
                else if (p == 3)
                {
                    for (q = 0; q < k; q++)
                    {
                        var aColumn = l.Column(q);
                        // Hessenberg adds one subdiagonal entry, so column q covers min(q+2, i)
                        // rows.
                        VectorOperations.Scale(Math.Min(q + 2, i), ab, aColumn);

                        s = (Math.Min(q + 2, i));

                    }
                }
                else if (p == 4)
                {
                    t = b + 1;
                    u = k + 1;
                    for (q = 0; q < k; q++)
                    {
                        var aColumn = l.Column(q);
                        // Lower band storage: column q holds the diagonal and up to b
                        // subdiagonals, cut off near the last column; for example b = 1, k = 3
                        // gives counts 2, 2, 1.
                        VectorOperations.Scale(Math.Min(t, u - q - 1), ab, aColumn);

                        s = (Math.Min(t, u - q - 1));
                    }
                }
                else if (p == 5)
                {
                    r = c + 2;
                    t = c + 1;
                    for (q = 0; q < k; q++)
                    {
                        var aColumn = l.Column(q);
                        // Upper band storage: column q begins at row max(c+1-q, 1)-1 (zero-based),
                        // so the top-left triangle of unused slots is skipped.
                        VectorOperations.Scale(t - Math.Max(r - q - 1, 1) + 1, ab, aColumn.From(Math.Max((r - q - 1), 1) - 1));
                    }
                }
                else if (p == 6)
                {
                    r = b + c + 2;
                    s = b + 1;
                    t = 2 * b + c + 1;
                    u = b + c + i + 1;
                    for (q = 0; q < k; q++)
                    {
                        var aColumn = l.Column(q);
                        // Full band storage keeps b extra rows above the band for fill-in. Only
                        // rows s-1 through t-1 of each column, clipped at both ends of the matrix,
                        // hold band entries and are scaled.
                        VectorOperations.Scale(Math.Min(t, u - q - 1) - Math.Max(r - q - 1, s) + 1,
                            ab, aColumn.From(Math.Max(r - q - 1, s) - 1));

                        int _ = Math.Min(t, u - q - 1);
                    }
                }
            }
            while (n != true);
            return;
        }

        /// <summary>
        /// Performs the complex division (a + ib) / (c + ie) = f + ii in real
        /// arithmetic, avoiding unnecessary overflow.
        /// </summary>
        /// <param name="a">The real part of the numerator.</param>
        /// <param name="b">The imaginary part of the numerator.</param>
        /// <param name="c">The real part of the denominator.</param>
        /// <param name="e">The imaginary part of the denominator.</param>
        /// <param name="f">The real part of the quotient.</param>
        /// <param name="i">The imaginary part of the quotient.</param>
        public static void AB(double a, double b, double c, double e, out double f, out double i)
        {
            f = 0; i = 0;
            double k, l, m, n, p, q, r, w;
            k = a; l = b; m = c; n = e;
            double s, t, u, y;
            // s and p are the largest components of numerator and denominator. They decide the
            // pre-scaling, and q keeps track of it so the quotient can be restored at the end.
            s = Math.Max(Math.Abs(a), Math.Abs(b));
            p = Math.Max(Math.Abs(c), Math.Abs(e));
            q = 1;
            r = O("Overflow threshold");
            t = O("Safe minimum");
            y = O("Epsilon");
            u = 2 / (y * y);
            // Parts close to the overflow threshold are halved. The numerator's halving doubles q;
            // the denominator's halves it.
            if (s >= (0.5 * r))
            {
                k = 0.5 * k;
                l = 0.5 * l;
                q = 2 * q;
            }
            if (p >= (0.5 * r))
            {
                m = 0.5 * m;
                n = 0.5 * n;
                q = 0.5 * q;
            }
            // Tiny parts, at most 2*safemin/eps, are multiplied by u = 2/eps^2 so the later
            // products do not underflow; q undoes the effect.
            if (s <= (t * 2 / y))
            {
                k = k * u;
                l = l * u;
                q = q / u;
            }
            if (p <= (t * 2 / y))
            {
                m = m * u;
                n = n * u;
                q = q * u;
            }
            // Smith's method divides by the larger part of the denominator. When |e| > |c|,
            // swapping real and imaginary parts computes the conjugate form, and negating i
            // restores the sign.
            if (Math.Abs(e) <= Math.Abs(c))
            { O(ref k, l, m, n, out f, out i); }
            else
            {
                O(ref l, k, n, m, out f, out i);
                i = -i;
            }

            // Undo the pre-scaling. q can lie outside the range of a single scaling factor, but
            // the true quotient is representable.
            f = f * q;
            i = i * q;
        }

        /// <summary>
        /// Computes the quotient (a + ib) / (c + ie) for |e| &lt;= |c|.
        /// </summary>
        /// <param name="a">The real part of the numerator; negated on return.</param>
        /// <param name="b">The imaginary part of the numerator.</param>
        /// <param name="c">The real part of the denominator.</param>
        /// <param name="e">The imaginary part of the denominator.</param>
        /// <param name="f">The real part of the quotient.</param>
        /// <param name="i">The imaginary part of the quotient.</param>
        public static void O(ref double a, double b, double c, double e, out double f, out double i)
        {
            f = 0; i = 0;
            double k, l;
            // Because |e| <= |c|, the ratio k lies in [-1, 1], so c + e*k does not overflow where
            // c*c + e*e could.
            k = e / c;
            l = 1 / (c + e * k);
            f = AB(a, b, c, e, k, l);
            // a is negated in place so the imaginary part becomes (b - a*k)/(c + e*k). The caller
            // sees the negated value, which is why it is passed by ref.
            a = -a;
            i = AB(b, a, c, e, k, l);
        }

        /// <summary>
        /// Computes (a + b * f) * i, avoiding underflow in the product b * f.
        /// </summary>
        /// <param name="a">A real number.</param>
        /// <param name="b">A real number.</param>
        /// <param name="c">The real part of the denominator.</param>
        /// <param name="e">The imaginary part of the denominator.</param>
        /// <param name="f">The ratio e / c.</param>
        /// <param name="i">The reciprocal of c + e * f.</param>
        /// <returns>One component of the quotient.</returns>
        public static double AB(double a, double b, double c, double e, double f, double i)
        {
            double k = 0;
            double l = 0;
            if (f != 0)
            {
                l = b * f;
                // If b*f underflows to zero, multiply in a different order so small but nonzero
                // contributions are kept.
                if (l != 0)
                {
                    k = (a + l) * i;
                }
                else
                {
                    k = a * i + b * i * f;
                }
            }
            else
            {
                // A zero ratio means e == 0 or e/c underflowed; e*(b/c) recovers the term without
                // relying on f.
                k = (a + e * (b / c)) * i;
            }
            return k;
        }

        /// <summary>
        /// Solves a 1 by 1 or 2 by 2 system (f A - w D) X = r B, where w is a real
        /// or complex scalar, with scaling to avoid overflow and perturbation of
        /// the system if it is nearly singular.
        /// </summary>
        /// <param name="a">Whether A is transposed.</param>
        /// <param name="b">The order of the system (1 or 2).</param>
        /// <param name="c">1 if w is real, 2 if w is complex.</param>
        /// <param name="e">The smallest allowed pivot magnitude.</param>
        /// <param name="f">The coefficient of A.</param>
        /// <param name="i">The matrix A.</param>
        /// <param name="k">The first diagonal element of D.</param>
        /// <param name="l">The second diagonal element of D.</param>
        /// <param name="m">The right-hand side B.</param>
        /// <param name="n">The real part of w.</param>
        /// <param name="p">The imaginary part of w.</param>
        /// <param name="q">The solution X.</param>
        /// <param name="r">The scale factor applied to the right-hand side (0 &lt; r &lt;= 1).</param>
        /// <param name="s">The infinity norm of X.</param>
        /// <param name="t">If t = 0, the successful exit.
        /// If t = 1, the perturbed parameters of the matrix have been used.</param>
        public static void O(bool a, int b, int c, double e, double f, Array2D<double> i, double k,
            double l, Array2D<double> m, double n, double p, Array2D<double> q,
            out double r, out double s, out int t)
        {
            r = 0; s = 0; t = 0;
            int u, v;
            double w, x, y, z, ab, @as, by, ca, cb, cn, cx, cy, da, db, dn, @do, dx, dy, eq, gt, hi, id, @if, im, @in, @is, kd, kl,
             ku, lo, lt, mt, mu, nu, on;
            // @or and op, indexed by pivot position u, tell whether the solution components and
            // the right-hand side rows swap after pivoting. pi lists, one-based, for each pivot
            // the positions of its row partner, column partner and opposite element in the
            // column-major 2x2.
            Array1D<bool> op = new Array1D<bool>(4), @or = new Array1D<bool>(4);
            Array2D<int> pi = new Array2D<int>(4, 4);
            Array2D<double> re = new Array2D<double>(2, 2);
            Array1D<double> sb = re.AsArray1D();
            Array2D<double> sn = new Array2D<double>(2, 2);
            Array1D<double> to = sn.AsArray1D();
            int vl = i.LeadingDimension;
            int vr = m.LeadingDimension;
            int vt = q.LeadingDimension;

            @or.Initialize(new bool[] { false, false, true, true });
            op.Initialize(new bool[] { false, true, false, true });
            pi.O(new int[] {
            1, 2, 3, 4,
            2, 1, 4, 3,
            3, 4, 1, 2,
            4, 3, 2, 1});
            // eq is twice the safe minimum and z its reciprocal. dy is the smallest pivot
            // accepted, at least eq, so that 1/pivot stays finite.
            eq = 2 * O("Safe minimum");
            z = 1 / eq;
            dy = Math.Max(e, eq);

            t = 0;
            r = 1;
            if (b == 1 && c == 1)
            {
                dn = f * i[0, 0] - n * k;
                cx = Math.Abs(dn);
                // A pivot below dy is replaced by dy and t = 1 is set to report that the system
                // was perturbed.
                if (cx < dy)
                {
                    dn = dy;
                    cx = dy;
                    t = 1;
                }
                ab = Math.Abs(m[0, 0]);
                // r is reduced only when dividing a large right-hand side by a small pivot would
                // pass about 1/eq. The solution satisfies (fA - wD)X = rB, and r stays in (0, 1].
                if ((cx < 1) && (ab > 1))
                {
                    if (ab > z * cx) { r = 1 / ab; }
                }
                q[0, 0] = (m[0, 0] * r) / dn;
                s = Math.Abs(q[0, 0]);
                return;
            }

            if (b == 1 && c != 1)
            {
                dn = f * i[0, 0] - n * k;
                db = -(p * k);
                cx = Math.Abs(dn) + Math.Abs(db);
                if (cx < dy)
                {
                    dn = dy;
                    db = 0;
                    cx = dy;
                    t = 1;
                }
                ab = Math.Abs(m[0, 0]) + Math.Abs(m[0, 1]);
                if ((cx < 1) && (ab > 1))
                {
                    if (ab > z * cx) { r = 1 / ab; }
                }
                // Complex 1x1 case: the complex division helper performs the division without
                // overflow; its outputs go straight into q's storage.
                AB(r * m[0, 0], r * m[0, 1], dn, db, out q.Values[q.GetIndex(0, 0)], out q.Values[q.GetIndex(0, 1)]);
                s = Math.Abs(q[0, 0]) + Math.Abs(q[0, 1]);
                return;
            }

            sn[0, 0] = f * i[0, 0] - n * k;
            sn[1, 1] = f * i[1, 1] - n * l;
            // With a transposed A the off-diagonal entries are swapped, so the rest of the code
            // handles both cases the same way.
            if (a == true)
            {
                sn[0, 1] = f * i[1, 0];
                sn[1, 0] = f * i[0, 1];
            }
            else
            {
                sn[1, 0] = f * i[1, 0];
                sn[0, 1] = f * i[0, 1];
            }

            if (c == 1)
            {
                cn = 0;
                u = -1;

                // Complete pivoting: u is the position, in column-major order, of the largest
                // entry of the 2x2 coefficient matrix.
                for (v = 0; v <= 3; v++)
                {
                    if (Math.Abs(to[v]) > cn)
                    {
                        cn = Math.Abs(to[v]);
                        u = v;
                    }
                }
                // A whole matrix below dy is treated as dy times the identity. X = (r/dy)*B and
                // the perturbation flag is set.
                if (cn < dy)
                {
                    ab = Math.Max(Math.Abs(m[0, 0]), Math.Abs(m[1, 0]));
                    if ((dy < 1) && (ab > 1))
                    {
                        if (ab > z * dy) { r = 1 / ab; }
                    }
                    gt = r / dy;
                    q[0, 0] = gt * m[0, 0];
                    q[1, 0] = gt * m[1, 0];
                    s = gt * ab;
                    t = 1;
                    return;
                }

                kd = to[u];
                cy = to[pi[1, u] - 1];
                ku = to[pi[2, u] - 1];
                da = to[pi[3, u] - 1];
                kl = 1 / kd;
                dx = kl * cy;
                // lt is the Schur complement after eliminating with pivot kd; it too is bounded
                // below by dy.
                lt = da - ku * dx;
                if (Math.Abs(lt) < dy)
                {
                    lt = dy;
                    t = 1;
                }

                if (op[u]) { @as = m[1, 0]; by = m[0, 0]; }
                else { @as = m[0, 0]; by = m[1, 0]; }
                by = by - dx * @as;
                // w bounds the size of the solution before division by lt; r is reduced only if
                // dividing by a small lt would overflow.
                w = Math.Max(Math.Abs(@as * (lt * kl)), Math.Abs(by));
                if (w > 1)
                {
                    if (Math.Abs(lt) < 1)
                    {
                        if (w >= z * Math.Abs(lt)) { r = 1 / w; }
                    }
                }

                on = (by * r) / lt;
                nu = (r * @as) * kl - on * (kl * ku);
                if (@or[u] == true)
                {
                    q[0, 0] = on;
                    q[1, 0] = nu;
                }
                else
                {
                    q[0, 0] = nu;
                    q[1, 0] = on;
                }

                s = Math.Max(Math.Abs(nu), Math.Abs(on));
                // The back-substituted values may still be close to overflow. If s*cn would exceed
                // 1/eq, X and r are both scaled by cn/z so that X stays consistent with r*B.
                if ((s > 1) && (cn > 1))
                {
                    if (s > z / cn)
                    {
                        gt = cn / z;
                        q[0, 0] = gt * q[0, 0];
                        q[1, 0] = gt * q[1, 0];
                        s = gt * s;
                        r = gt * r;
                        return;
                    }
                }
            }
            else if (c != 1)
            {
                // re holds the imaginary part -p*D of the complex coefficient matrix. Its flat
                // view sb lines up with to entry by entry.
                re[0, 0] = -(p * k);
                re[1, 0] = 0;
                re[0, 1] = 0;
                re[1, 1] = -(p * l);
                cn = 0;
                u = -1;

                for (v = 0; v <= 3; v++)
                {
                    if (Math.Abs(to[v]) + Math.Abs(sb[v]) > cn)
                    {
                        cn = Math.Abs(to[v]) + Math.Abs(sb[v]);
                        u = v;
                    }
                }
                if (cn < dy)
                {
                    ab = Math.Max(Math.Abs(m[0, 0]) + Math.Abs(m[0, 1]), Math.Abs(m[1, 0]) + Math.Abs(m[1, 1]));
                    if ((dy < 1) && (ab > 1))
                    {
                        if (ab > z * dy) { r = 1 / ab; }
                    }
                    gt = r / dy;
                    q[0, 0] = gt * m[0, 0];
                    q[1, 0] = gt * m[1, 0];
                    q[0, 1] = gt * m[0, 1];
                    q[1, 1] = gt * m[1, 1];
                    s = gt * ab;
                    t = 1;
                    return;
                }
                kd = to[u];
                id = sb[u];
                cy = to[pi[1, u] - 1];
                ca = sb[pi[1, u] - 1];
                ku = to[pi[2, u] - 1];
                im = sb[pi[2, u] - 1];
                da = to[pi[3, u] - 1];
                cb = sb[pi[3, u] - 1];
                // The pivot is complex only on the diagonal (positions 1 and 4), since D is
                // diagonal. Its reciprocal (kl + i*@if) is formed Smith-style to avoid overflow.
                if (((u + 1) == 1) || ((u + 1) == 4))
                {
                    if (Math.Abs(kd) > Math.Abs(id))
                    {
                        gt = id / kd;
                        kl = 1 / (kd * (1 + Elementary.Pow(gt, 2)));
                        @if = -(gt * kl);
                    }
                    else
                    {
                        gt = kd / id;
                        @if = -(1 / (id * (1 + Elementary.Pow(gt, 2))));
                        kl = -(gt * @if);
                    }
                    dx = cy * kl; @do = cy * @if; lo = ku * kl; @in = ku * @if;
                    lt = da - ku * dx; @is = cb - ku * @do;
                }
                else
                {
                    kl = 1 / kd;
                    @if = 0;
                    dx = cy * kl; @do = ca * kl; lo = ku * kl; @in = im * kl;
                    lt = da - ku * dx + im * @do; @is = -(ku * @do) - im * dx;
                }

                hi = Math.Abs(lt) + Math.Abs(@is);
                if (hi < dy)
                {
                    lt = dy;
                    @is = 0;
                    t = 1;
                }


                if (op[u] == true) { by = m[0, 0]; @as = m[1, 0]; y = m[0, 1]; x = m[1, 1]; }
                else { @as = m[0, 0]; by = m[1, 0]; x = m[0, 1]; y = m[1, 1]; }
                by = by - dx * @as + @do * x; y = y - @do * @as - dx * x;
                w = Math.Max((Math.Abs(@as) + Math.Abs(x)) * (hi * (Math.Abs(kl) + Math.Abs(@if))),
                    Math.Abs(by) + Math.Abs(y));

                // Here the right-hand side is scaled in place, because the complex division below
                // works on those scaled values.
                if ((w > 1) && (hi < 1))
                {
                    if (w >= z * hi)
                    {
                        r = 1 / w;
                        @as = r * @as;
                        x = r * x;
                        by = r * by;
                        y = r * y;
                    }
                }

                // Complex division of the reduced right-hand side by the complex Schur complement
                // lt + i*@is, then back-substitution for the other component.
                AB(by, y, lt, @is, out on, out mu);
                nu = kl * @as - @if * x - lo * on + @in * mu;
                mt = @if * @as + kl * x - @in * on - lo * mu;

                if (@or[u])
                {
                    q[0, 0] = on;
                    q[1, 0] = nu;
                    q[0, 1] = mu;
                    q[1, 1] = mt;
                }
                else
                {
                    q[0, 0] = nu;
                    q[1, 0] = on;
                    q[0, 1] = mt;
                    q[1, 1] = mu;
                }

                s = Math.Max(Math.Abs(nu) + Math.Abs(mt), Math.Abs(on) + Math.Abs(mu));
                if ((s > 1) && (cn > 1))
                {
                    if (s > z / cn)
                    {
                        gt = cn / z;
                        q[0, 0] = gt * q[0, 0];
                        q[1, 0] = gt * q[1, 0];
                        q[0, 1] = gt * q[0, 1];
                        q[1, 1] = gt * q[1, 1];
                        s = gt * s;
                        r = gt * r;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Returns the value of the 1-norm, Frobenius norm, infinity-norm, or the
        /// largest absolute value of any element of a symmetric matrix.
        /// </summary>
        /// <param name="a">Specifies the matrix norm function.</param>
        /// <param name="b">Specifies the triangular part of the matrix to be scanned.</param>
        /// <param name="c">The order of matrix A.</param>
        /// <param name="e">The symmetric matrix A.</param>
        /// <param name="f">Workspace.</param>
        /// <returns>The norm of the matrix.</returns>
        public static double O(MatrixNorm a, MatrixTriangle b, int c, Array2D<double> e, Array1D<double> f)
        {
            int i, k;
            double l, m, n, p = 0;
            int q = e.LeadingDimension;
            // An order of zero returns 0 without reading e or f.
            if (c == 0) { p = 0; }
            else if (a == MatrixNorm.Maximum)
            {
                p = 0;
                if (b == MatrixTriangle.Upper)
                {
                    for (k = 0; k < c; k++)
                    {
                        var aColumn = e.Column(k);

                        for (i = 0; i <= k; i++)
                        {
                            n = Math.Abs(aColumn[i]);
                            // O(n) is checked with p < n so that a special value, such as NaN, in
                            // the matrix carries through to the result.
                            if (p < n || O(n)) { p = n; ; }
                        }
                    }
                }
                else
                {
                    for (k = 0; k < c; k++)
                    {
                        var aColumn = e.Column(k);

                        for (i = k; i < c; i++)
                        {
                            n = Math.Abs(aColumn[i]);
                            if (p < n || O(n)) { p = n; }

                        }
                    }
                }
            }
            else if ((a == MatrixNorm.InfinityNorm) ||
                 (a == MatrixNorm.OneNorm) ||
                 (a == MatrixNorm.OneNorm))
            {
                p = 0;
                if (b == MatrixTriangle.Upper)
                {
                    // Upper triangle: each strict-upper entry adds to both its row sum (f) and its
                    // column sum, using symmetry. Here f is not cleared first, so it has to be
                    // zeroed on entry.
                    for (k = 0; k < c; k++)
                    {
                        var aColumn = e.Column(k);

                        n = 0;
                        for (i = 0; i < k; i++)
                        {
                            l = Math.Abs(aColumn[i]);
                            n = n + l;
                            f[i] = f[i] + l;
                        }
                        f[k] = n + Math.Abs(e[k, k]);
                    }
                    for (i = 0; i < c; i++)
                    {
                        n = f[i];
                        if (p < n || O(n)) { p = n; }
                    }
                }
                else
                {
                    // Lower triangle: f builds up the contributions from earlier columns and must
                    // begin at zero.
                    VectorOperations.SetValue(c, 0.0, f);
                    i = c;
                    for (k = 0; k < c; k++)
                    {
                        var aColumn = e.Column(k);

                        n = f[k] + Math.Abs(e[k, k]);
                        for (i = k + 1; i < c; i++)
                        {
                            l = Math.Abs(aColumn[i]);
                            n = n + l;
                            f[i] = f[i] + l;
                        }
                        if (p < n || O(n)) { p = n; }
                    }
                }
            }
            else if (( a == MatrixNorm.Euclidean) 
                || ( a == MatrixNorm.Euclidean))
            {
                // m and n are the scale and sum of squares for the running sum. The off-diagonal
                // sum is doubled for symmetry before the diagonal is added, and the result is
                // m*sqrt(n).
                m = 0;
                n = 1;
                if (b == MatrixTriangle.Upper)
                {
                    for (k = 1; k < c; k++)
                    {
                        Z(k, (ArraySlice<double>)e.Column(k), ref m, ref n);
                    }
                }
                else
                {
                    for (k = 0; k <= c - 2; k++)
                    {
                        Z(c - k - 1, (ArraySlice<double>)e.ColumnFrom(k + 1, k), ref m, ref n);
                    }
                }
                n = 2 * n;
                // The diagonal is read with stride q + 1, one more than the leading dimension.
                Z(c, e.VectorFrom(0, 0, q + 1), ref m, ref n);
                p = m * Math.Sqrt(n);
            }
            return p;
        }

        /// <summary>
        /// Returns the value of the one norm, or the Frobenius norm, or
        /// the infinity norm, or the element of largest absolute value of a
        /// symmetric tridiagonal matrix.
        /// </summary>
        /// <param name="a">Specifies the matrix norm function.</param>
        /// <param name="b">The order of the matrix.</param>
        /// <param name="c">The diagonal elements of the matrix.</param>
        /// <param name="e">The off-diagonal elements of the matrix.</param>
        /// <returns>The norm of the matrix.</returns>
        public static double O(MatrixNorm a, int b, Array1D<double> c, Array1D<double> e)
        {
            int f;
            double i = 0, k, l;
            // A non-positive order returns 0 without reading c or e.
            if (b <= 0) { i = 0; }
            else if (a == MatrixNorm.Maximum)
            {
                // Maximum starts from the last diagonal entry, because the loop only visits the
                // first b-1 diagonal and off-diagonal pairs.
                i = Math.Abs(c[b - 1]);
                for (f = 0; f <= b - 2; f++)
                {
                    l = Math.Abs(c[f]);
                    if (i < l || O(l)) { i = l; }

                    l = Math.Abs(e[f]);
                    if (i < l || O(l)) { i = l; }

                }
            }
            else if ((a == MatrixNorm.InfinityNorm ||
                 a == MatrixNorm.OneNorm)
                 || (a == MatrixNorm.OneNorm))
            {
                // For a tridiagonal matrix the 1-norm and infinity-norm are equal, since it is
                // symmetric. Row sums cover the first and last rows, then the interior rows.
                if (b == 1) { i = Math.Abs(c[0]); }

                else
                {
                    i = Math.Abs(c[0]) + Math.Abs(e[0]);
                    l = Math.Abs(e[b - 2]) + Math.Abs(c[b - 1]);

                    if (i < l || O(l)) { i = l; }

                    for (f = 1; f <= b - 2; f++)
                    {
                        l = Math.Abs(c[f]) + Math.Abs(e[f]) + Math.Abs(e[f - 1]);
                        if (i < l || O(l)) { i = l; }

                    }
                }
            }
            else if (a == MatrixNorm.Euclidean || a == MatrixNorm.Euclidean)
            {
                k = 0;
                l = 1;
                if (b > 1)
                {
                    // Off-diagonal entries appear twice, so their sum of squares is doubled before
                    // the diagonal is added.
                    Z(b - 1, (ArraySlice<double>)e, ref k, ref l);
                    l = 2 * l;
                }
                Z(b, (ArraySlice<double>)c, ref k, ref l);
                i = k * Math.Sqrt(l);
            }
            return i;
        }

        /// <summary>
        /// Creates the permutation that merges two sorted subsets of an array
        /// into a single set sorted in ascending order.
        /// </summary>
        /// <param name="a">The number of elements in the first subset.</param>
        /// <param name="b">The number of elements in the second subset.</param>
        /// <param name="c">The array holding both subsets.</param>
        /// <param name="e">The stride through the first subset (positive for ascending, otherwise descending).</param>
        /// <param name="f">The stride through the second subset (positive for ascending, otherwise descending).</param>
        /// <param name="i">The one-based indexes of the merged, sorted elements.</param>
        public static void O(int a, int b, Array1D<double> c, int e, int f, Array1D<int> i)
        {
            int k, l, m, n, p;
            // n and p count the elements left in each subset minus one; the loop runs while both
            // are >= 0.
            n = a - 1;
            p = b - 1;
            if (e > 0)
            {
                l = 0;
            }
            else
            {
                // A negative stride walks the first subset from its end, so a descending subset is
                // read in ascending order.
                l = a - 1;
            }
            if (f > 0)
            {
                m = a;
            }
            else
            {
                // The second subset occupies positions a through a+b-1; a negative stride starts
                // from its last element.
                m = a + b - 1;
            }
            k = 0;
            while (((n + 1) > 0) && ((p + 1) > 0))
            {
                // Ties take from the first subset, which keeps the merge stable.
                if (c[l] <= c[m])
                {
                    i[k] = l + 1;
                    k++;
                    l = l + e;
                    n--;
                }
                else
                {
                    i[k] = m + 1;
                    k++;
                    m = m + f;
                    p--;
                }
            }
            // Once one subset runs out, the rest of the other is copied; its order is already
            // correct. Indexes in i are one-based.
            if ((n + 1) == 0)
            {
                for (n = 0; n <= p; n++)
                {
                    i[k] = m + 1;
                    k++;
                    m = m + f;
                }
            }
            else
            {
                for (p = 0; p <= n; p++)
                {
                    i[k] = l + 1;
                    k++;
                    l = l + e;
                }
            }
        }
    }
}
