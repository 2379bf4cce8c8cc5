using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    /// <summary>
    /// Single-precision LAPACK routines of the eigenvalue problems that the ports call and no file holds: the complex
    /// Hessenberg QR iteration and Schur reordering, the Hessenberg drivers and the tridiagonal divide-and-conquer
    /// entries. The drivers give the routine's results (Schur form, eigenvalues and vectors) through the iterations
    /// this library holds: SLAQR0 and CLAQR0 through SLAHQR and CLAHQR, SLAED0 and CSTEDC through SSTEQR.
    /// Indices that LAPACK passes one-based (ilo, ihi, iloz, ihiz, ifst, ilst) stay one-based.
    /// </summary>
    internal partial class FUB
    {
        /// <summary>
        /// SLAQR0: the Schur factorization of the real upper Hessenberg rows and columns ilo..ihi of h, with the
        /// Schur vectors accumulated in z (rows iloz..ihiz) when wantz; lwork = −1 returns the workspace size.
        /// </summary>
        public static void Z(bool wantt, bool wantz, int n, int ilo, int ihi, Array2D<float> h, Array1D<float> wr, Array1D<float> wi,
            int iloz, int ihiz, Array2D<float> z, Array1D<float> work, int lwork, out int info)
        {
            info = 0;
            work[0] = 1f;
            if (n == 0 || lwork == -1)
                return;
            Z(wantt, wantz, n, ilo, ihi, h, wr, wi, iloz, ihiz, z, out info);
        }

        /// <summary>
        /// CLAQR0: the Schur factorization of the complex upper Hessenberg rows and columns ilo..ihi of h, with the
        /// Schur vectors accumulated in z when wantz; lwork = −1 returns the workspace size.
        /// </summary>
        public static void Z(bool wantt, bool wantz, int n, int ilo, int ihi, Array2D<Complex<float>> h, Array1D<Complex<float>> w,
            int iloz, int ihiz, Array2D<Complex<float>> z, Array1D<Complex<float>> work, int lwork, out int info)
        {
            info = 0;
            work[0] = Complex<float>.One;
            if (n == 0 || lwork == -1)
                return;
            O(wantt, wantz, n, ilo, ihi, h, w, iloz, ihiz, z, out info);
        }

        /// <summary>
        /// CLAHQR: the single-shift complex QR iteration on the Hessenberg rows and columns ilo..ihi of h; w receives
        /// the eigenvalues, h the triangular Schur form when wantt, and z the accumulated transformations when wantz.
        /// info = i &gt; 0 when the eigenvalues ilo..i could not be found.
        /// </summary>
        public static void O(bool wantt, bool wantz, int n, int ilo, int ihi, Array2D<Complex<float>> h, Array1D<Complex<float>> w,
            int iloz, int ihiz, Array2D<Complex<float>> z, out int info)
        {
            const float dat1 = 0.75f;
            const int kexsh = 10;
            info = 0;
            if (n == 0)
                return;
            // One-based element access.
            Func<int, int, Complex<float>> H = (r, c) => h[r - 1, c - 1];
            Action<int, int, Complex<float>> setH = (r, c, v) => h[r - 1, c - 1] = v;
            if (ilo == ihi)
            {
                w[ilo - 1] = H(ilo, ilo);
                return;
            }
            // Clear out the trash below the subdiagonal.
            for (int j = ilo; j <= ihi - 3; j++)
            {
                setH(j + 2, j, Complex<float>.Zero);
                setH(j + 3, j, Complex<float>.Zero);
            }
            if (ilo <= ihi - 2)
                setH(ihi, ihi - 2, Complex<float>.Zero);
            int jlo = wantt ? 1 : ilo, jhi = wantt ? n : ihi;
            // Make the subdiagonal real.
            for (int i = ilo + 1; i <= ihi; i++)
            {
                Complex<float> hi = H(i, i - 1);
                if (hi.Im == 0f)
                    continue;
                Complex<float> sc = hi / ab(hi);
                sc = Complex<float>.Conjugate(sc) / Complex<float>.Abs(sc);
                setH(i, i - 1, Complex<float>.Abs(hi));
                for (int j = i; j <= jhi; j++)
                    setH(i, j, sc * H(i, j));
                for (int j = jlo; j <= Math.Min(jhi, i + 1); j++)
                    setH(j, i, Complex<float>.Conjugate(sc) * H(j, i));
                if (wantz)
                    for (int j = iloz; j <= ihiz; j++)
                        z[j - 1, i - 1] = Complex<float>.Conjugate(sc) * z[j - 1, i - 1];
            }
            int nh = ihi - ilo + 1;
            float safmin = O('S');
            float ulp = O('P');
            float smlnum = safmin * (nh / ulp);
            int i1 = 1, i2 = n;
            int itmax = 30 * Math.Max(10, nh);
            int kdefl = 0;
            int ii = ihi;
            while (ii >= ilo)
            {
                // Iterate until a single subdiagonal element splits off H(ii, ii).
                int l = ilo;
                bool converged = false;
                for (int its = 0; its <= itmax; its++)
                {
                    int k;
                    for (k = ii; k > l; k--)
                    {
                        if (ab(H(k, k - 1)) <= smlnum)
                            break;
                        float tst = ab(H(k - 1, k - 1)) + ab(H(k, k));
                        if (tst == 0f)
                        {
                            if (k - 2 >= ilo) tst += Math.Abs(H(k - 1, k - 2).Re);
                            if (k + 1 <= ihi) tst += Math.Abs(H(k + 1, k).Re);
                        }
                        if (Math.Abs(H(k, k - 1).Re) <= ulp * tst)
                        {
                            float abv = Math.Max(ab(H(k, k - 1)), ab(H(k - 1, k)));
                            float bav = Math.Min(ab(H(k, k - 1)), ab(H(k - 1, k)));
                            float aav = Math.Max(ab(H(k, k)), ab(H(k - 1, k - 1) - H(k, k)));
                            float bbv = Math.Min(ab(H(k, k)), ab(H(k - 1, k - 1) - H(k, k)));
                            float s0 = aav + abv;
                            if (bav * (abv / s0) <= Math.Max(smlnum, ulp * (bbv * (aav / s0))))
                                break;
                        }
                    }
                    l = k;
                    if (l > ilo)
                        setH(l, l - 1, Complex<float>.Zero);
                    if (l >= ii)
                    {
                        converged = true;
                        break;
                    }
                    kdefl++;
                    if (!wantt)
                    {
                        i1 = l;
                        i2 = ii;
                    }
                    Complex<float> t;
                    if (kdefl % (2 * kexsh) == 0)
                    {
                        // Exceptional shift.
                        float s = dat1 * Math.Abs(H(ii, ii - 1).Re);
                        t = s + H(ii, ii);
                    }
                    else if (kdefl % kexsh == 0)
                    {
                        float s = dat1 * Math.Abs(H(l + 1, l).Re);
                        t = s + H(l, l);
                    }
                    else
                    {
                        // Wilkinson's shift.
                        t = H(ii, ii);
                        Complex<float> u = Complex<float>.Sqrt(H(ii - 1, ii)) * Complex<float>.Sqrt(H(ii, ii - 1));
                        float s = ab(u);
                        if (s != 0f)
                        {
                            Complex<float> x = 0.5f * (H(ii - 1, ii - 1) - t);
                            float sx = ab(x);
                            s = Math.Max(s, ab(x));
                            Complex<float> xs = x / s, us = u / s;
                            Complex<float> y = s * Complex<float>.Sqrt(xs * xs + us * us);
                            if (sx > 0f)
                            {
                                Complex<float> xsx = x / sx;
                                if (xsx.Re * y.Re + xsx.Im * y.Im < 0f)
                                    y = -y;
                            }
                            t = t - u * O(u, x + y);
                        }
                    }
                    // Look for two consecutive small subdiagonal elements.
                    int m;
                    Complex<float> v0 = Complex<float>.Zero, v1 = Complex<float>.Zero;
                    for (m = ii - 1; m > l; m--)
                    {
                        Complex<float> h11 = H(m, m), h22 = H(m + 1, m + 1), h11s = h11 - t;
                        float h21 = H(m + 1, m).Re;
                        float s = ab(h11s) + Math.Abs(h21);
                        h11s = h11s / s;
                        h21 = h21 / s;
                        v0 = h11s;
                        v1 = h21;
                        float h10 = H(m, m - 1).Re;
                        if (Math.Abs(h10) * Math.Abs(h21) <= ulp * (ab(h11s) * (ab(h11) + ab(h22))))
                            break;
                    }
                    if (m == l)
                    {
                        Complex<float> h11s = H(l, l) - t;
                        float h21 = H(l + 1, l).Re;
                        float s = ab(h11s) + Math.Abs(h21);
                        v0 = h11s / s;
                        v1 = h21 / s;
                    }
                    // Single-shift QR step.
                    var vx = new Complex<float>[1];
                    for (int k2 = m; k2 <= ii - 1; k2++)
                    {
                        if (k2 > m)
                        {
                            v0 = H(k2, k2 - 1);
                            v1 = H(k2 + 1, k2 - 1);
                        }
                        vx[0] = v1;
                        Complex<float> t1;
                        Z(2, ref v0, vx, out t1);
                        Complex<float> v2 = vx[0];
                        if (k2 > m)
                        {
                            setH(k2, k2 - 1, v0);
                            setH(k2 + 1, k2 - 1, Complex<float>.Zero);
                        }
                        float t2 = (t1 * v2).Re;
                        // Apply G from the left to rows k2 and k2+1, columns k2..i2.
                        for (int j = k2; j <= i2; j++)
                        {
                            Complex<float> sum = Complex<float>.Conjugate(t1) * H(k2, j) + t2 * H(k2 + 1, j);
                            setH(k2, j, H(k2, j) - sum);
                            setH(k2 + 1, j, H(k2 + 1, j) - sum * v2);
                        }
                        // Apply G from the right to columns k2 and k2+1, rows i1..min(k2+2, ii).
                        for (int j = i1; j <= Math.Min(k2 + 2, ii); j++)
                        {
                            Complex<float> sum = t1 * H(j, k2) + t2 * H(j, k2 + 1);
                            setH(j, k2, H(j, k2) - sum);
                            setH(j, k2 + 1, H(j, k2 + 1) - sum * Complex<float>.Conjugate(v2));
                        }
                        if (wantz)
                            for (int j = iloz; j <= ihiz; j++)
                            {
                                Complex<float> sum = t1 * z[j - 1, k2 - 1] + t2 * z[j - 1, k2];
                                z[j - 1, k2 - 1] = z[j - 1, k2 - 1] - sum;
                                z[j - 1, k2] = z[j - 1, k2] - sum * Complex<float>.Conjugate(v2);
                            }
                        if (k2 == m && m > l)
                        {
                            // The first transformation may leave H(m+1, m) complex: rescale so it is real.
                            Complex<float> temp = Complex<float>.One - t1;
                            temp = temp / Complex<float>.Abs(temp);
                            setH(m + 1, m, H(m + 1, m) * Complex<float>.Conjugate(temp));
                            if (m + 2 <= ii)
                                setH(m + 2, m + 1, H(m + 2, m + 1) * temp);
                            for (int j = m; j <= ii; j++)
                            {
                                if (j == m + 1)
                                    continue;
                                for (int c = j + 1; c <= i2; c++)
                                    setH(j, c, temp * H(j, c));
                                for (int r = i1; r < j; r++)
                                    setH(r, j, Complex<float>.Conjugate(temp) * H(r, j));
                                if (wantz)
                                    for (int r = iloz; r <= ihiz; r++)
                                        z[r - 1, j - 1] = Complex<float>.Conjugate(temp) * z[r - 1, j - 1];
                            }
                        }
                    }
                    // Ensure that H(ii, ii-1) is real.
                    Complex<float> last = H(ii, ii - 1);
                    if (last.Im != 0f)
                    {
                        float rtemp = Complex<float>.Abs(last);
                        setH(ii, ii - 1, rtemp);
                        last = last / rtemp;
                        for (int c = ii + 1; c <= i2; c++)
                            setH(ii, c, Complex<float>.Conjugate(last) * H(ii, c));
                        for (int r = i1; r < ii; r++)
                            setH(r, ii, last * H(r, ii));
                        if (wantz)
                            for (int r = iloz; r <= ihiz; r++)
                                z[r - 1, ii - 1] = last * z[r - 1, ii - 1];
                    }
                }
                if (!converged)
                {
                    info = ii;
                    return;
                }
                // H(ii, ii-1) is negligible: one eigenvalue has converged.
                w[ii - 1] = H(ii, ii);
                kdefl = 0;
                ii = l - 1;
            }
        }

        /// <summary>CLARTG: a complex plane rotation with cs·f + sn·g = r and −conj(sn)·f + cs·g = 0, cs real.</summary>
        static void ComplexRotation(Complex<float> f, Complex<float> g, out float cs, out Complex<float> sn, out Complex<float> r)
        {
            if (g.IsZero)
            {
                cs = 1f;
                sn = Complex<float>.Zero;
                r = f;
                return;
            }
            if (f.IsZero)
            {
                float gAbs = Complex<float>.Abs(g);
                cs = 0f;
                sn = Complex<float>.Conjugate(g) / gAbs;
                r = gAbs;
                return;
            }
            float f1 = Complex<float>.Abs(f), g1 = Complex<float>.Abs(g);
            float d = Hypotenuse(f1, g1);
            Complex<float> phase = f / f1;
            cs = f1 / d;
            sn = phase * Complex<float>.Conjugate(g) / d;
            r = phase * d;
        }

        /// <summary>
        /// CTREXC: reorders the complex Schur factorization T = Q·S·Qᴴ so that the diagonal element at row ifst moves
        /// to row ilst (one-based); Q is updated when compq is 'V'.
        /// </summary>
        public static void O(char compq, int n, Array2D<Complex<float>> t, Array2D<Complex<float>> q, int ifst, int ilst, out int info)
        {
            bool wantq = compq == 'V';
            info = (compq != 'N' && !wantq) ? -1 : n < 0 ? -2 : (ifst < 1 || ifst > n) ? -7 : (ilst < 1 || ilst > n) ? -8 : 0;
            if (info != 0)
            {
                ManagedLapack.ReportError("CTREXC", -info);
                return;
            }
            if (n <= 1 || ifst == ilst)
                return;
            int m1, m2, m3;
            if (ifst < ilst) { m1 = 0; m2 = -1; m3 = 1; }
            else { m1 = -1; m2 = 0; m3 = -1; }
            for (int k = ifst + m1; m3 > 0 ? k <= ilst + m2 : k >= ilst + m2; k += m3)
            {
                // Interchange the k-th and (k+1)-th diagonal elements (one-based).
                Complex<float> t11 = t[k - 1, k - 1], t22 = t[k, k];
                float cs;
                Complex<float> sn, temp;
                ComplexRotation(t[k - 1, k], t22 - t11, out cs, out sn, out temp);
                for (int j = k + 2; j <= n; j++)
                    RotatePair(t, k - 1, j - 1, k, j - 1, cs, sn);
                for (int j = 1; j < k; j++)
                    RotatePair(t, j - 1, k - 1, j - 1, k, cs, Complex<float>.Conjugate(sn));
                t[k - 1, k - 1] = t22;
                t[k, k] = t11;
                if (wantq)
                    for (int j = 1; j <= n; j++)
                        RotatePair(q, j - 1, k - 1, j - 1, k, cs, Complex<float>.Conjugate(sn));
            }
        }

        // CROT on one pair of elements: x = c·x + s·y, y = c·y − conj(s)·x.
        static void RotatePair(Array2D<Complex<float>> a, int xr, int xc, int yr, int yc, float c, Complex<float> s)
        {
            Complex<float> x = a[xr, xc], y = a[yr, yc];
            a[xr, xc] = c * x + s * y;
            a[yr, yc] = c * y - Complex<float>.Conjugate(s) * x;
        }

        /// <summary>
        /// SLAED0: the eigenvalues (d, ascending) and eigenvectors of the symmetric tridiagonal matrix (d, e): for
        /// icompq 2 the vectors go to q; for icompq 1 q (qsiz×n) is multiplied by them; for icompq 0 only eigenvalues.
        /// </summary>
        public static void O(int icompq, int qsiz, int n, Array1D<float> d, Array1D<float> e, Array2D<float> q, Array2D<float> qstore,
            int ldqs, Array1D<float> work, Array1D<int> iwork, out int info)
        {
            info = (icompq < 0 || icompq > 2) ? -1 : (icompq == 1 && qsiz < Math.Max(0, n)) ? -2 : n < 0 ? -3 : 0;
            if (info != 0)
            {
                ManagedLapack.ReportError("SLAED0", -info);
                return;
            }
            if (n == 0)
                return;
            var scratch = new Array1D<float>(Math.Max(1, 2 * n - 2));
            if (icompq == 0)
            {
                DB(n, d, e, out info);
                return;
            }
            if (icompq == 2)
            {
                Z('I', n, d, e, q, scratch, out info);
                return;
            }
            var vectors = new Array2D<float>(n, n);
            Z('I', n, d, e, vectors, scratch, out info);
            if (info != 0)
                return;
            var product = new Array2D<float>(qsiz, n);
            Blas.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, qsiz, n, n, 1f, q, vectors, 0f, product);
            Z(MatrixTriangle.Both, qsiz, n, product, q);
        }

        /// <summary>
        /// CSTEDC: the eigenvalues and eigenvectors of a real symmetric tridiagonal matrix, the vectors in complex
        /// storage: compz 'I' gives them in z, 'V' multiplies the unitary z by them, 'N' computes eigenvalues only.
        /// With lwork, lrwork or liwork −1 only the workspace sizes are returned.
        /// </summary>
        public static void Z(char compz, int n, Array1D<float> d, Array1D<float> e, Array2D<Complex<float>> z, Array1D<Complex<float>> work,
            int lwork, Array1D<float> rwork, int lrwork, Array1D<int> iwork, int liwork, out int info)
        {
            int icompz = compz == 'N' ? 0 : compz == 'V' ? 1 : compz == 'I' ? 2 : -1;
            info = icompz < 0 ? -1 : n < 0 ? -2 : 0;
            int lwmin = icompz == 1 ? Math.Max(1, n * n) : 1;
            int lrwmin = n <= 1 || icompz == 0 ? 1 : 1 + 4 * n + 2 * n * n;
            int liwmin = n <= 1 || icompz == 0 ? 1 : 3 + 5 * n;
            work[0] = lwmin;
            rwork[0] = lrwmin;
            iwork[0] = liwmin;
            if (info != 0)
            {
                ManagedLapack.ReportError("CSTEDC", -info);
                return;
            }
            if (lwork == -1 || lrwork == -1 || liwork == -1 || n == 0)
                return;
            if (icompz == 0)
            {
                DB(n, d, e, out info);
                return;
            }
            var vectors = new Array2D<float>(n, n);
            Z('I', n, d, e, vectors, new Array1D<float>(Math.Max(1, 2 * n - 2)), out info);
            if (info != 0)
                return;
            if (icompz == 2)
            {
                for (int j = 0; j < n; j++)
                    for (int i = 0; i < n; i++)
                        z[i, j] = vectors[i, j];
                return;
            }
            // z := z·vectors, a complex matrix times a real one.
            var row = new Complex<float>[n];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    Complex<float> sum = Complex<float>.Zero;
                    for (int l = 0; l < n; l++)
                        sum += z[i, l] * vectors[l, j];
                    row[j] = sum;
                }
                for (int j = 0; j < n; j++)
                    z[i, j] = row[j];
            }
        }
    }
}
