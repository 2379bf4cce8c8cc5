using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using DComplex = System.Numerics.Complex;

namespace Extreme
{
    /// <summary>
    /// Single-precision LAPACK routines of the generalized nonsymmetric eigenvalue problem that SGGEV calls and no
    /// file holds: the QZ iteration (SHGEQZ) and the eigenvectors of the generalized Schur form (STGEVC).
    /// </summary>
    internal partial class FUB
    {
        /// <summary>
        /// SHGEQZ: the eigenvalues (alphar + i·alphai)/beta of the Hessenberg-triangular pair (h, t) by the double-shift
        /// QZ iteration on rows and columns ilo..ihi (one-based). With job 'S' h and t are left in generalized real
        /// Schur form: t upper triangular with nonnegative diagonal, h quasi-triangular whose 2×2 blocks (complex
        /// pairs) face a diagonal block of t. compq/compz 'I' start q/z from the identity, 'V' update them, 'N' leave
        /// them. info = i &gt; 0: the iteration did not converge; the eigenvalues i+1..n are correct.
        /// </summary>
        public static void O(char job, char compq, char compz, int n, int ilo, int ihi, Array2D<float> h, Array2D<float> t,
            Array1D<float> alphar, Array1D<float> alphai, Array1D<float> beta, Array2D<float> q, Array2D<float> z,
            Array1D<float> work, int lwork, out int info)
        {
            bool wantt = job == 'S', ilq = compq == 'V' || compq == 'I', ilz = compz == 'V' || compz == 'I';
            info = job != 'E' && !wantt ? -1 : compq != 'N' && !ilq ? -2 : compz != 'N' && !ilz ? -3 : n < 0 ? -4
                : ilo < 1 ? -5 : ihi > n || ihi < ilo - 1 ? -6 : lwork < Math.Max(1, n) && lwork != -1 ? -15 : 0;
            if (info != 0)
            {
                ManagedLapack.ReportError("SHGEQZ", -info);
                return;
            }
            work[0] = Math.Max(1, n);
            if (lwork == -1 || n == 0)
                return;
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                {
                    if (compq == 'I') q[i, j] = i == j ? 1f : 0f;
                    if (compz == 'I') z[i, j] = i == j ? 1f : 0f;
                }
            int lo = ilo - 1, hi = ihi - 1;
            float ulp = O('P'), safmin = O('S'), anorm = 0f, bnorm = 0f;
            for (int j = lo; j <= hi; j++)
                for (int i = lo; i <= Math.Min(j + 1, hi); i++)
                {
                    anorm = Hypotenuse(anorm, h[i, j]);
                    if (i <= j) bnorm = Hypotenuse(bnorm, t[i, j]);
                }
            float atol = Math.Max(safmin, ulp * anorm), btol = Math.Max(safmin, ulp * bnorm);
            // Left transformations act on columns up to colEnd, right ones on rows from rowStart: all of them for the
            // Schur form, the active block otherwise.
            int colEnd = wantt ? n - 1 : hi, rowStart = wantt ? 0 : lo;
            var pair = new QZPair { H = h, T = t, Qm = q, Zm = z, Ilq = ilq, Ilz = ilz, N = n, Wantt = wantt, ColEnd = colEnd, RowStart = rowStart };
            for (int j = hi + 1; j < n; j++)
                pair.Deflate1(j, alphar, alphai, beta);
            for (int j = 0; j < lo; j++)
                pair.Deflate1(j, alphar, alphai, beta);
            int last = hi, iterations = 0, sinceDeflation = 0, maxit = 30 * Math.Max(1, hi - lo + 1);
            while (last >= lo)
            {
                // The unreduced block [l..last] at the bottom.
                int l = last;
                while (l > lo)
                {
                    float tst = Math.Abs(h[l - 1, l - 1]) + Math.Abs(h[l, l]);
                    if (Math.Abs(h[l, l - 1]) <= Math.Max(safmin, tst == 0f ? atol : ulp * tst))
                    {
                        h[l, l - 1] = 0f;
                        break;
                    }
                    l--;
                }
                if (l == last)
                {
                    pair.Deflate1(last--, alphar, alphai, beta);
                    sinceDeflation = 0;
                    continue;
                }
                // A negligible diagonal element of t is an infinite eigenvalue: move it to the top of the block,
                // where one rotation splits it off.
                int zero = -1;
                for (int j = l; j <= last && zero < 0; j++)
                    if (Math.Abs(t[j, j]) <= btol)
                    {
                        t[j, j] = 0f;
                        zero = j;
                    }
                if (zero >= 0)
                {
                    for (int j = zero; j > l; j--)
                    {
                        pair.RightRotate(j - 1, j, Math.Min(j + 1, last), t[j - 1, j - 1], t[j - 1, j]);
                        t[j - 1, j - 1] = 0f;
                        if (j + 1 <= last)
                        {
                            pair.LeftRotate(j, j + 1, j - 1, h[j, j - 1], h[j + 1, j - 1]);
                            h[j + 1, j - 1] = 0f;
                        }
                    }
                    pair.LeftRotate(l, l + 1, l, h[l, l], h[l + 1, l]);
                    h[l + 1, l] = 0f;
                    t[l + 1, l] = 0f;
                    continue;
                }
                if (l == last - 1)
                {
                    pair.Deflate2(l, alphar, alphai, beta);
                    last -= 2;
                    sinceDeflation = 0;
                    continue;
                }
                if (++iterations > maxit)
                {
                    info = last + 1;
                    return;
                }
                pair.Sweep(l, last, ++sinceDeflation % 10 == 0);
            }
        }

        // The pencil (H, T) with its accumulated transformations, and the steps of the QZ iteration on it.
        class QZPair
        {
            public Array2D<float> H, T, Qm, Zm;
            public bool Ilq, Ilz, Wantt;
            public int N, ColEnd, RowStart;

            // Left rotation of rows r1, r2 (columns from c) that zeroes the second of (f, g); Q gets its transpose.
            public void LeftRotate(int r1, int r2, int c, float f, float g)
            {
                Z(f, g, out float cs, out float sn, out _);
                RotateRows(H, r1, r2, c, ColEnd + 1, cs, sn);
                RotateRows(T, r1, r2, c, ColEnd + 1, cs, sn);
                if (Ilq) RotateColumns(Qm, r1, r2, N, cs, sn);
            }

            // Right rotation of columns c1, c2 (rows RowStart..rowEnd) that zeroes the first of (f, g) taken along a row.
            public void RightRotate(int c1, int c2, int rowEnd, float f, float g)
            {
                Z(g, f, out float cs, out float sn, out _);
                // As a rotation of (c2, c1): c2' = cs·c2 + sn·c1 = r, c1' = cs·c1 − sn·c2 = 0 along the row.
                RotateColumnRange(H, c2, c1, RowStart, rowEnd + 1, cs, sn);
                RotateColumnRange(T, c2, c1, RowStart, rowEnd + 1, cs, sn);
                if (Ilz) RotateColumns(Zm, c2, c1, N, cs, sn);
            }

            // A reflector from the left on rows r..r+len-1 (columns from c) and from the right on Q.
            void ReflectRows(int r, int len, int c, float[] v, float tau)
            {
                ReflectLeft(H, r, c, ColEnd + 1 - c, v, tau, len);
                ReflectLeft(T, r, Math.Max(c, r), ColEnd + 1 - Math.Max(c, r), v, tau, len);
                if (Ilq) ReflectRight(Qm, 0, r, N, v, tau, len);
            }

            // A reflector from the right on columns c..c+len-1 (rows RowStart..hEnd of H and ..c+len-1 of T), and on Z.
            void ReflectColumns(int c, int len, int hEnd, float[] v, float tau)
            {
                ReflectRight(H, RowStart, c, hEnd + 1 - RowStart, v, tau, len);
                ReflectRight(T, RowStart, c, c + len - RowStart, v, tau, len);
                if (Ilz) ReflectRight(Zm, 0, c, N, v, tau, len);
            }

            // One double-shift QZ sweep over the unreduced block [l..last] (at least 3×3), chasing the bulge down.
            public void Sweep(int l, int last, bool exceptional)
            {
                double s, p;
                if (exceptional)
                {
                    double w = Math.Abs(H[last, last - 1] / T[last - 1, last - 1]) + Math.Abs(H[last - 1, last - 2] / T[last - 2, last - 2]);
                    s = 1.5 * w;
                    p = w * w;
                }
                else
                {
                    // Sum and product of the eigenvalues of the trailing 2×2 pencil.
                    Quadratic(last - 1, out double a, out double b, out double c);
                    s = -b / a;
                    p = c / a;
                }
                // First column of (M − λ1)(M − λ2) with M = H·T⁻¹, from the leading 3×3 elements.
                double m0 = (double)H[l, l] / T[l, l], m1 = (double)H[l + 1, l] / T[l, l];
                double w2 = m1 / T[l + 1, l + 1], w1 = (m0 - T[l, l + 1] * w2) / T[l, l];
                double x = H[l, l] * w1 + H[l, l + 1] * w2 - s * m0 + p;
                double y = H[l + 1, l] * w1 + H[l + 1, l + 1] * w2 - s * m1;
                double zz = H[l + 2, l + 1] * w2;
                var v = new float[3];
                for (int k = l; k <= last - 1; k++)
                {
                    int len = k < last - 1 ? 3 : 2;
                    double scale = Math.Max(Math.Abs(x), Math.Max(Math.Abs(y), Math.Abs(zz)));
                    if (scale == 0) scale = 1;
                    float tau = Householder(new[] { (float)(x / scale), (float)(y / scale), (float)(zz / scale) }, len, 0, v);
                    ReflectRows(k, len, Math.Max(l, k - 1), v, tau);
                    if (k > l)
                    {
                        H[k + 1, k - 1] = 0f;
                        if (len == 3) H[k + 2, k - 1] = 0f;
                    }
                    int hEnd = Math.Min(k + len, last);
                    if (len == 3)
                    {
                        tau = Householder(new[] { T[k + 2, k], T[k + 2, k + 1], T[k + 2, k + 2] }, 3, 2, v);
                        ReflectColumns(k, 3, hEnd, v, tau);
                        T[k + 2, k] = 0f;
                        T[k + 2, k + 1] = 0f;
                    }
                    tau = Householder(new[] { T[k + 1, k], T[k + 1, k + 1], 0f }, 2, 1, v);
                    ReflectColumns(k, 2, hEnd, v, tau);
                    T[k + 1, k] = 0f;
                    if (k < last - 1)
                    {
                        x = H[k + 1, k];
                        y = H[k + 2, k];
                        zz = k + 3 <= last ? H[k + 3, k] : 0;
                    }
                }
            }

            // det(H − λT) = a·λ² + b·λ + c for the 2×2 block at k.
            public void Quadratic(int k, out double a, out double b, out double c)
            {
                double h11 = H[k, k], h12 = H[k, k + 1], h21 = H[k + 1, k], h22 = H[k + 1, k + 1];
                double t11 = T[k, k], t12 = T[k, k + 1], t22 = T[k + 1, k + 1];
                a = t11 * t22;
                b = -(h11 * t22 + h22 * t11 - h21 * t12);
                c = h11 * h22 - h12 * h21;
            }

            // A 1×1 block at j: its eigenvalue, with t[j, j] made nonnegative.
            public void Deflate1(int j, Array1D<float> alphar, Array1D<float> alphai, Array1D<float> beta)
            {
                if (T[j, j] < 0f)
                {
                    if (Wantt)
                    {
                        for (int i = 0; i <= j; i++)
                        {
                            H[i, j] = -H[i, j];
                            T[i, j] = -T[i, j];
                        }
                        if (Ilz)
                            for (int i = 0; i < N; i++)
                                Zm[i, j] = -Zm[i, j];
                    }
                    else
                    {
                        H[j, j] = -H[j, j];
                        T[j, j] = -T[j, j];
                    }
                }
                alphar[j] = H[j, j];
                alphai[j] = 0f;
                beta[j] = T[j, j];
            }

            // A 2×2 block at k: real eigenvalues split it into two 1×1 blocks; a complex pair is put in standard form,
            // the t block diagonal and positive.
            public void Deflate2(int k, Array1D<float> alphar, Array1D<float> alphai, Array1D<float> beta)
            {
                Quadratic(k, out double a, out double b, out double c);
                double disc = b * b - 4 * a * c;
                if (disc >= 0)
                {
                    double root = -0.5 * (b + (b >= 0 ? 1 : -1) * Math.Sqrt(disc));
                    double lambda = root != 0 ? (Math.Abs(root / a) <= Math.Abs(c / root) ? root / a : c / root) : 0;
                    // A null vector of H − λT turns the pair triangular: it becomes the first column of Z.
                    double r11 = H[k, k] - lambda * T[k, k], r12 = H[k, k + 1] - lambda * T[k, k + 1];
                    double r21 = H[k + 1, k], r22 = H[k + 1, k + 1] - lambda * T[k + 1, k + 1];
                    double v1, v2;
                    if (Math.Abs(r11) + Math.Abs(r12) >= Math.Abs(r21) + Math.Abs(r22)) { v1 = -r12; v2 = r11; }
                    else { v1 = -r22; v2 = r21; }
                    double norm = Math.Sqrt(v1 * v1 + v2 * v2);
                    if (norm == 0) { v1 = 1; norm = 1; }
                    float cs = (float)(v1 / norm), sn = (float)(v2 / norm);
                    RotateColumnRange(H, k, k + 1, RowStart, k + 2, cs, sn);
                    RotateColumnRange(T, k, k + 1, RowStart, k + 2, cs, sn);
                    if (Ilz) RotateColumns(Zm, k, k + 1, N, cs, sn);
                    LeftRotate(k, k + 1, k, T[k, k], T[k + 1, k]);
                    H[k + 1, k] = 0f;
                    T[k + 1, k] = 0f;
                    Deflate1(k, alphar, alphai, beta);
                    Deflate1(k + 1, alphar, alphai, beta);
                    return;
                }
                double re = -b / (2 * a), im = Math.Sqrt(-disc) / (2 * Math.Abs(a));
                // The SVD of the 2×2 t block makes it diagonal.
                BB(T[k, k], T[k, k + 1], T[k + 1, k + 1], out float ssmin, out float ssmax, out float snr, out float csr, out float snl, out float csl);
                RotateRows(H, k, k + 1, k, ColEnd + 1, csl, snl);
                RotateRows(T, k, k + 1, k, ColEnd + 1, csl, snl);
                if (Ilq) RotateColumns(Qm, k, k + 1, N, csl, snl);
                RotateColumnRange(H, k, k + 1, RowStart, k + 2, csr, snr);
                RotateColumnRange(T, k, k + 1, RowStart, k + 2, csr, snr);
                if (Ilz) RotateColumns(Zm, k, k + 1, N, csr, snr);
                T[k + 1, k] = 0f;
                T[k, k + 1] = 0f;
                for (int j = k; j <= k + 1; j++)
                {
                    if (T[j, j] < 0f)
                    {
                        for (int i = RowStart; i <= k + 1; i++)
                        {
                            H[i, j] = -H[i, j];
                            T[i, j] = -T[i, j];
                        }
                        if (Ilz)
                            for (int i = 0; i < N; i++)
                                Zm[i, j] = -Zm[i, j];
                    }
                    beta[j] = T[j, j];
                    alphar[j] = (float)(re * T[j, j]);
                    alphai[j] = (float)((j == k ? im : -im) * T[j, j]);
                }
            }
        }

        // SROT on columns c1, c2 of a, rows from..to-1.
        static void RotateColumnRange(Array2D<float> a, int c1, int c2, int from, int to, float c, float s)
        {
            for (int row = from; row < to; row++)
            {
                float x = a[row, c1], y = a[row, c2];
                a[row, c1] = c * x + s * y;
                a[row, c2] = c * y - s * x;
            }
        }

        // The reflector I − tau·v·vᵀ (length len) that maps x to a multiple of the unit vector at target.
        static float Householder(float[] x, int len, int target, float[] v)
        {
            float alpha = x[target];
            var rest = new float[len - 1];
            for (int i = 0, j = 0; i < len; i++)
                if (i != target) rest[j++] = x[i];
            O(len, ref alpha, new ArraySlice<float>(rest, 0), out float tau);
            for (int i = 0, j = 0; i < len; i++)
                v[i] = i == target ? 1f : rest[j++];
            return tau;
        }

        /// <summary>
        /// STGEVC: right and/or left eigenvectors of the generalized real Schur pair (s, p) from SHGEQZ: x with
        /// (β·s − α·p)·x = 0, y with yᴴ·(β·s − α·p) = 0. howmny 'A' all, 'B' all multiplied into the vr (z) and vl
        /// (q) given, 'S' those selected. A complex pair takes two columns, the real and imaginary parts of the vector
        /// of the eigenvalue with positive imaginary part. Each vector is scaled so that its largest element has
        /// |re| + |im| = 1. Side Left, as the decoded 'B' arrives, computes the right vectors too when vr has room.
        /// </summary>
        public static void O(MatrixOperationSide side, char howmny, Array1D<bool> select, int n, Array2D<float> s, Array2D<float> p,
            Array2D<float> vl, Array2D<float> vr, int mm, out int m, Array1D<float> work, out int info)
        {
            bool left = side == MatrixOperationSide.Left;
            bool right = side == MatrixOperationSide.Right || (left && vr.Values != null && vr.LeadingDimension >= n);
            bool back = howmny == 'B', some = howmny == 'S';
            m = 0;
            info = howmny != 'A' && !back && !some ? -2 : n < 0 ? -4 : 0;
            if (info == 0)
                for (int j = 0; j < n; j++)
                {
                    bool pairStart = j + 1 < n && s[j + 1, j] != 0f;
                    if (!some || select[j] || (pairStart && select[j + 1]))
                        m += pairStart ? 2 : 1;
                    if (pairStart) j++;
                }
            if (info == 0 && mm < m) info = -10;
            if (info != 0)
            {
                ManagedLapack.ReportError("STGEVC", -info);
                return;
            }
            float safmin = O('S'), ulp = O('P'), anorm = 0f, bnorm = 0f;
            for (int j = 0; j < n; j++)
                for (int i = 0; i <= Math.Min(j + 1, n - 1); i++)
                {
                    anorm = Math.Max(anorm, Math.Abs(s[i, j]));
                    bnorm = Math.Max(bnorm, Math.Abs(p[i, j]));
                }
            double small = Math.Max(safmin, ulp * Math.Max(anorm, bnorm));
            // The blocks: start[j] is the first row of the block holding j.
            var start = new int[n];
            for (int j = 0; j < n; j++)
                start[j] = j > 0 && s[j, j - 1] != 0f ? j - 1 : j;
            if (left)
            {
                int col = 0;
                for (int je = 0; je < n; je++)
                {
                    int size = je + 1 < n && s[je + 1, je] != 0f ? 2 : 1;
                    if (!some || select[je] || (size == 2 && select[je + 1]))
                    {
                        DComplex[] y = PencilVector(s, p, n, je, size, start, small, true);
                        StoreVector(y, size, vl, col, back ? vl : default(Array2D<float>), je, n - 1, n);
                        col += size;
                    }
                    je += size - 1;
                }
            }
            if (right)
            {
                int col = m - 1;
                for (int je = n - 1; je >= 0; je--)
                {
                    int first = start[je], size = je - first + 1;
                    if (!some || select[first] || (size == 2 && select[je]))
                    {
                        DComplex[] x = PencilVector(s, p, n, first, size, start, small, false);
                        col -= size - 1;
                        StoreVector(x, size, vr, col, back ? vr : default(Array2D<float>), 0, je, n);
                        col--;
                    }
                    je = first;
                }
            }
        }

        // The eigenvector of the block at je (size 1 or 2) of the pencil (s, p): for a pair, of the eigenvalue with
        // positive imaginary part. Right vectors by back substitution, left ones (conjugated system) forward.
        static DComplex[] PencilVector(Array2D<float> s, Array2D<float> p, int n, int je, int size, int[] start, double small, bool left)
        {
            // The pencil entries b·s − a·p; an infinite eigenvalue (p[je, je] = 0) is a = 1, b = 0.
            DComplex a;
            double b = 1;
            if (size == 1)
            {
                if (Math.Abs(p[je, je]) <= small) { a = 1; b = 0; }
                else a = (double)s[je, je] / p[je, je];
            }
            else
            {
                double h11 = s[je, je], h12 = s[je, je + 1], h21 = s[je + 1, je], h22 = s[je + 1, je + 1];
                double t11 = p[je, je], t12 = p[je, je + 1], t22 = p[je + 1, je + 1];
                double qa = t11 * t22, qb = -(h11 * t22 + h22 * t11 - h21 * t12), qc = h11 * h22 - h12 * h21;
                a = new DComplex(-qb / (2 * qa), Math.Sqrt(Math.Max(0, 4 * qa * qc - qb * qb)) / (2 * Math.Abs(qa)));
            }
            // For left vectors the system is the conjugate transpose: entries conj(b·s[k, i] − a·p[k, i]).
            Func<int, int, DComplex> c = (i, k) => left
                ? DComplex.Conjugate(b * s[k, i] - a * p[k, i])
                : b * s[i, k] - a * p[i, k];
            var x = new DComplex[n];
            if (size == 1)
                x[je] = 1;
            else
            {
                DComplex c11 = c(je, je), c12 = c(je, je + 1), c21 = c(je + 1, je), c22 = c(je + 1, je + 1);
                if (c11.Magnitude + c12.Magnitude >= c21.Magnitude + c22.Magnitude) { x[je] = -c12; x[je + 1] = c11; }
                else { x[je] = -c22; x[je + 1] = c21; }
            }
            Func<DComplex, DComplex> guard = d => d.Magnitude < small ? new DComplex(small, 0) : d;
            if (!left)
            {
                for (int i = je - 1; i >= 0; i--)
                {
                    int first = start[i], last = je + size - 1;
                    DComplex r1 = 0, r2 = 0;
                    for (int k = i + 1; k <= last; k++)
                    {
                        r2 -= c(i, k) * x[k];
                        if (first < i) r1 -= c(first, k) * x[k];
                    }
                    if (first == i)
                        x[i] = r2 / guard(c(i, i));
                    else
                        Solve2(c(first, first), c(first, i), c(i, first), c(i, i), r1, r2, guard, out x[first], out x[i]);
                    i = first;
                }
            }
            else
            {
                for (int i = je + size; i < n; i++)
                {
                    bool pair = i + 1 < n && s[i + 1, i] != 0f;
                    DComplex r1 = 0, r2 = 0;
                    for (int k = je; k < i; k++)
                    {
                        r1 -= c(i, k) * x[k];
                        if (pair) r2 -= c(i + 1, k) * x[k];
                    }
                    if (!pair)
                        x[i] = r1 / guard(c(i, i));
                    else
                    {
                        Solve2(c(i, i), c(i, i + 1), c(i + 1, i), c(i + 1, i + 1), r1, r2, guard, out x[i], out x[i + 1]);
                        i++;
                    }
                }
            }
            return x;
        }

        // The 2×2 complex system [[c11, c12], [c21, c22]]·(x1, x2) = (r1, r2) by Cramer's rule, a tiny determinant raised.
        static void Solve2(DComplex c11, DComplex c12, DComplex c21, DComplex c22, DComplex r1, DComplex r2,
            Func<DComplex, DComplex> guard, out DComplex x1, out DComplex x2)
        {
            DComplex det = guard(c11 * c22 - c12 * c21);
            x1 = (r1 * c22 - c12 * r2) / det;
            x2 = (c11 * r2 - c21 * r1) / det;
        }

        // Stores the vector x (rows from..to) in column col of v (and col + 1 for the imaginary part of a pair),
        // multiplied by the basis (its columns from..to) when one is given, and scaled to largest |re| + |im| = 1.
        static void StoreVector(DComplex[] x, int size, Array2D<float> v, int col, Array2D<float> basis, int from, int to, int n)
        {
            var y = new DComplex[n];
            if (basis.Values != null)
            {
                for (int i = 0; i < n; i++)
                {
                    DComplex sum = 0;
                    for (int k = from; k <= to; k++)
                        sum += basis[i, k] * x[k];
                    y[i] = sum;
                }
            }
            else
                for (int k = from; k <= to; k++)
                    y[k] = x[k];
            double max = 0;
            for (int i = 0; i < n; i++)
                max = Math.Max(max, Math.Abs(y[i].Real) + (size == 2 ? Math.Abs(y[i].Imaginary) : 0));
            if (max == 0) max = 1;
            for (int i = 0; i < n; i++)
            {
                v[i, col] = (float)(y[i].Real / max);
                if (size == 2) v[i, col + 1] = (float)(y[i].Imaginary / max);
            }
        }
    }
}
