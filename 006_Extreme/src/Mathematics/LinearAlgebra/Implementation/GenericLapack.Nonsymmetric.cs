using System;
using Extreme.Collections;
using A;

// The general (nonsymmetric) eigenvalue problem of the generic decomposition operations (DGEEV, ZGEEV).
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class GenericLapack<T>
    {
        internal static partial class Kernel<E>
        {
            /// <summary>
            /// GEBAL with job 'B': permutes a to isolate eigenvalues (rows and columns outside ilo..ihi, one-based) and
            /// scales rows and columns ilo..ihi by powers of 2 to equalize their norms; scale holds the permutation
            /// indices (one-based) and scaling factors.
            /// </summary>
            internal static void Gebal(int n, Array2D<E> a, out int ilo, out int ihi, Real<T>[] scale)
            {
                ilo = 1;
                ihi = n;
                if (n == 0) return;
                Array2D<E> A = a.From(-1, -1);
                int k = 1, l = n;
                Action<int, int> exchange = (j, m) =>
                {
                    scale[m - 1] = Real<T>.FromInt(j);
                    if (j == m) return;
                    for (int i = 1; i <= l; i++) { E t = A[i, j]; A[i, j] = A[i, m]; A[i, m] = t; }
                    for (int c = k; c <= n; c++) { E t = A[j, c]; A[j, c] = A[m, c]; A[m, c] = t; }
                };
                // Rows isolating an eigenvalue go to the bottom.
                bool found = true;
                while (found && l >= 1)
                {
                    found = false;
                    for (int j = l; j >= 1 && !found; j--)
                    {
                        bool isolated = true;
                        for (int c = 1; c <= l && isolated; c++)
                            if (c != j && !IsZero(A[j, c])) isolated = false;
                        if (isolated)
                        {
                            exchange(j, l);
                            if (l == 1) { ilo = ihi = 1; return; }
                            l--;
                            found = true;
                        }
                    }
                }
                // Columns isolating an eigenvalue go to the left.
                found = true;
                while (found)
                {
                    found = false;
                    for (int j = k; j <= l && !found; j++)
                    {
                        bool isolated = true;
                        for (int r = k; r <= l && isolated; r++)
                            if (r != j && !IsZero(A[r, j])) isolated = false;
                        if (isolated)
                        {
                            exchange(j, k);
                            k++;
                            found = true;
                        }
                    }
                }
                for (int i = k; i <= l; i++) scale[i - 1] = Real<T>.One;
                // Iterative scaling by powers of 2 until the row and column norms are balanced.
                Real<T> radix = 2.0, factor = 0.95;
                Real<T> sfmin1 = (Real<T>)VE<T>.cc('S') / VE<T>.cc('P'), sfmax1 = Real<T>.One / sfmin1;
                Real<T> sfmin2 = sfmin1 * radix, sfmax2 = Real<T>.One / sfmin2;
                bool noconv = true;
                while (noconv)
                {
                    noconv = false;
                    for (int i = k; i <= l; i++)
                    {
                        Real<T> c = Real<T>.Zero, r = Real<T>.Zero, ca = Real<T>.Zero, ra = Real<T>.Zero;
                        for (int j = k; j <= l; j++)
                        {
                            Real<T> x = Abs(A[j, i]), y = Abs(A[i, j]);
                            c = c + x * x;
                            r = r + y * y;
                        }
                        c = Real<T>.Sqrt(c);
                        r = Real<T>.Sqrt(r);
                        for (int j = 1; j <= l; j++) ca = Real<T>.Max(ca, Abs(A[j, i]));
                        for (int j = k; j <= n; j++) ra = Real<T>.Max(ra, Abs(A[i, j]));
                        if (c.IsZero || r.IsZero) continue;
                        Real<T> g = r / radix, f = Real<T>.One, s = c + r;
                        while (c < g && Real<T>.Max(f, Real<T>.Max(c, ca)) < sfmax2 && Real<T>.Min(r, Real<T>.Min(g, ra)) > sfmin2)
                        {
                            f = f * radix; c = c * radix; ca = ca * radix; r = r / radix; g = g / radix; ra = ra / radix;
                        }
                        g = c / radix;
                        while (g >= r && Real<T>.Max(r, ra) < sfmax2 && Real<T>.Min(Real<T>.Min(f, c), Real<T>.Min(g, ca)) > sfmin2)
                        {
                            f = f / radix; c = c / radix; g = g / radix; ca = ca / radix; r = r * radix; ra = ra * radix;
                        }
                        if (c + r >= factor * s) continue;
                        if (f < Real<T>.One && scale[i - 1] < Real<T>.One && f * scale[i - 1] <= sfmin1) continue;
                        if (f > Real<T>.One && scale[i - 1] > Real<T>.One && scale[i - 1] >= sfmax1 / f) continue;
                        scale[i - 1] = scale[i - 1] * f;
                        noconv = true;
                        E ginv = FromReal(Real<T>.One / f), ef = FromReal(f);
                        for (int j = k; j <= n; j++) A[i, j] = Mul(ginv, A[i, j]);
                        for (int j = 1; j <= l; j++) A[j, i] = Mul(ef, A[j, i]);
                    }
                }
                ilo = k;
                ihi = l;
            }

            /// <summary>GEBAK: undoes the balancing of GEBAL on the eigenvectors in the columns of v (right or left ones).</summary>
            internal static void Gebak(bool right, int n, int ilo, int ihi, Real<T>[] scale, int m, Array2D<E> v)
            {
                if (n == 0 || m == 0) return;
                if (ilo != ihi)
                    for (int i = ilo - 1; i < ihi; i++)
                    {
                        Real<T> s = right ? scale[i] : Real<T>.One / scale[i];
                        for (int j = 0; j < m; j++) v[i, j] = Scale(s, v[i, j]);
                    }
                for (int ii = 1; ii <= n; ii++)
                {
                    int i = ii;
                    if (i >= ilo && i <= ihi) continue;
                    if (i < ilo) i = ilo - ii;
                    int k = scale[i - 1].ToInt32();
                    if (k == i) continue;
                    for (int j = 0; j < m; j++) { E t = v[i - 1, j]; v[i - 1, j] = v[k - 1, j]; v[k - 1, j] = t; }
                }
            }

            /// <summary>UNGHR (ORGHR): overwrites a, holding the reflectors of the Hessenberg reduction of rows and columns ilo..ihi, with Q.</summary>
            internal static void Unghr(int n, int ilo, int ihi, Array2D<E> a, Array1D<E> tau)
            {
                int nh = ihi - ilo;
                // The reflectors move one column to the right; the rest becomes the identity.
                for (int j = ihi - 1; j >= ilo; j--)
                {
                    for (int i = 0; i < j; i++) a[i, j] = Zero;
                    for (int i = j + 1; i < ihi; i++) a[i, j] = a[i, j - 1];
                    for (int i = ihi; i < n; i++) a[i, j] = Zero;
                }
                for (int j = 0; j < ilo; j++)
                {
                    for (int i = 0; i < n; i++) a[i, j] = Zero;
                    a[j, j] = One;
                }
                for (int j = ihi; j < n; j++)
                {
                    for (int i = 0; i < n; i++) a[i, j] = Zero;
                    a[j, j] = One;
                }
                if (nh > 0)
                    Ungqr(nh, nh, nh, a.From(ilo, ilo), tau.From(ilo - 1));
            }

            /// <summary>Scales each column of v to unit 2-norm and turns it so that its largest component is real (ZGEEV).</summary>
            internal static void NormalizeComplex(int n, Array2D<E> v)
            {
                for (int j = 0; j < n; j++)
                {
                    Real<T> norm = Real<T>.Zero;
                    for (int i = 0; i < n; i++) { Real<T> x = Abs(v[i, j]); norm = norm + x * x; }
                    norm = Real<T>.Sqrt(norm);
                    if (norm.IsZero) continue;
                    int k = 0;
                    for (int i = 0; i < n; i++)
                    {
                        v[i, j] = Scale(Real<T>.One / norm, v[i, j]);
                        if (Abs(v[i, j]) > Abs(v[k, j])) k = i;
                    }
                    Real<T> vk = Abs(v[k, j]);
                    if (vk.IsZero) continue;
                    E phase = Scale(Real<T>.One / vk, Conj(v[k, j]));
                    for (int i = 0; i < n; i++) v[i, j] = Mul(phase, v[i, j]);
                    v[k, j] = FromReal(Re(v[k, j]));
                }
            }
        }

        /// <summary>
        /// The eigenvectors of the upper (quasi-)triangular Schur form t (complex entries; a nonzero t(i+1, i) marks a
        /// real 2-by-2 block) for the eigenvalues lambda, by substitution: column j of x solves (T - λj·I)·x = 0 and
        /// column j of y solves (Tᴴ - conj(λj)·I)·y = 0, with the eigenvalue's own block set to a null vector of the
        /// block. A pivot that vanishes is replaced by eps·|λ| (or the safe minimum), as LAPACK's TREVC does.
        /// </summary>
        static void SchurEigenvectors(int n, Array2D<Complex<T>> t, Complex<T>[] lambda, bool[] wanted, Complex<T>[,] x, Complex<T>[,] y)
        {
            Real<T> eps = VE<T>.cc('P'), smlnum = (Real<T>)VE<T>.cc('S') * (Real<T>.FromInt(n) / eps);
            Func<int, bool> blockBelow = i => i + 1 < n && !t[i + 1, i].IsZero;
            for (int j = 0; j < n; j++)
            {
                if (!wanted[j]) continue;
                Complex<T> lam = lambda[j];
                Real<T> smin = Real<T>.Max(eps * (Real<T>.Abs(lam.Re) + Real<T>.Abs(lam.Im)), smlnum);
                // The block of the eigenvalue: j itself, or the 2-by-2 block (b, b+1) that holds it.
                int b = j > 0 && !t[j, j - 1].IsZero ? j - 1 : j;
                int size = blockBelow(b) ? 2 : 1;
                if (x != null)
                {
                    var v = new Complex<T>[n];
                    for (int i = 0; i < n; i++) v[i] = Complex<T>.Zero;
                    SetNullVector(t, b, size, lam, false, v);
                    for (int i = b - 1; i >= 0; i--)
                    {
                        bool two = i > 0 && !t[i, i - 1].IsZero;
                        int top = two ? i - 1 : i;
                        var rhs = new Complex<T>[2];
                        for (int r = top; r <= i; r++)
                        {
                            Complex<T> sum = Complex<T>.Zero;
                            for (int c = i + 1; c < n; c++) sum += t[r, c] * v[c];
                            rhs[r - top] = -sum;
                        }
                        if (!two)
                            v[i] = rhs[0] / Pivot(t[i, i] - lam, smin);
                        else
                            Solve2(t[top, top] - lam, t[top, i], t[i, top], t[i, i] - lam, rhs, smin, out v[top], out v[i]);
                        i = top;
                    }
                    for (int i = 0; i < n; i++) x[i, j] = v[i];
                }
                if (y != null)
                {
                    var v = new Complex<T>[n];
                    for (int i = 0; i < n; i++) v[i] = Complex<T>.Zero;
                    Complex<T> clam = lam.Conjugate();
                    SetNullVector(t, b, size, clam, true, v);
                    for (int i = b + size; i < n; i++)
                    {
                        bool two = blockBelow(i);
                        int bottom = two ? i + 1 : i;
                        var rhs = new Complex<T>[2];
                        for (int r = i; r <= bottom; r++)
                        {
                            Complex<T> sum = Complex<T>.Zero;
                            for (int c = 0; c < i; c++) sum += t[c, r].Conjugate() * v[c];
                            rhs[r - i] = -sum;
                        }
                        if (!two)
                            v[i] = rhs[0] / Pivot(t[i, i].Conjugate() - clam, smin);
                        else
                            Solve2(t[i, i].Conjugate() - clam, t[bottom, i].Conjugate(), t[i, bottom].Conjugate(), t[bottom, bottom].Conjugate() - clam, rhs, smin, out v[i], out v[bottom]);
                        i = bottom;
                    }
                    for (int i = 0; i < n; i++) y[i, j] = v[i];
                }
            }
        }

        static Complex<T> Pivot(Complex<T> d, Real<T> smin)
        {
            return Real<T>.Abs(d.Re) + Real<T>.Abs(d.Im) < smin ? new Complex<T>(smin.Value) : d;
        }

        // A null vector of the eigenvalue's block B - λ·I (of Bᴴ - λ·I for left vectors) in v at b.
        static void SetNullVector(Array2D<Complex<T>> t, int b, int size, Complex<T> lam, bool adjoint, Complex<T>[] v)
        {
            if (size == 1)
            {
                v[b] = Complex<T>.One;
                return;
            }
            Func<int, int, Complex<T>> m = (r, c) => adjoint ? t[b + c, b + r].Conjugate() : t[b + r, b + c];
            Complex<T> b11 = m(0, 0) - lam, b12 = m(0, 1), b21 = m(1, 0), b22 = m(1, 1) - lam;
            Func<Complex<T>, Real<T>> abs1 = z => Real<T>.Abs(z.Re) + Real<T>.Abs(z.Im);
            if (abs1(b11) + abs1(b12) >= abs1(b21) + abs1(b22))
            {
                v[b] = -b12;
                v[b + 1] = b11;
            }
            else
            {
                v[b] = b22;
                v[b + 1] = -b21;
            }
        }

        // The 2-by-2 system [p q; r s]·(u; w) = rhs by Cramer's rule, the determinant kept away from zero.
        static void Solve2(Complex<T> p, Complex<T> q, Complex<T> r, Complex<T> s, Complex<T>[] rhs, Real<T> smin, out Complex<T> u, out Complex<T> w)
        {
            Complex<T> det = Pivot(p * s - q * r, smin * smin);
            u = (rhs[0] * s - q * rhs[1]) / det;
            w = (p * rhs[1] - r * rhs[0]) / det;
        }

        /// <summary>
        /// DGEEV: the eigenvalues wr + i·wi (complex pairs together, the positive imaginary part first) of the real
        /// matrix a and, on request, its left (jobvl 'V') and right (jobvr 'V') eigenvectors, of unit 2-norm with the
        /// largest component real; a complex pair's vector is held in two columns as real and imaginary parts.
        /// lwork = -1 only reports the workspace size in work[0]. info = i &gt; 0: the QR iteration failed, the
        /// eigenvalues i+1..n (one-based) are correct.
        /// </summary>
        public static void Geev(char jobvl, char jobvr, int n, Array2D<T> a, Array1D<T> wr, Array1D<T> wi, Array2D<T> vl, Array2D<T> vr, Array1D<T> work, int lwork, out int info)
        {
            bool wantvl = jobvl == 'V', wantvr = jobvr == 'V';
            info = 0;
            if (!wantvl && jobvl != 'N') info = -1;
            else if (!wantvr && jobvr != 'N') info = -2;
            else if (n < 0) info = -3;
            else if (a.LeadingDimension < Math.Max(1, n)) info = -5;
            else if (vl.LeadingDimension < 1 || (wantvl && vl.LeadingDimension < n)) info = -9;
            else if (vr.LeadingDimension < 1 || (wantvr && vr.LeadingDimension < n)) info = -11;
            int minwrk = Math.Max(1, (wantvl || wantvr) ? 4 * n : 3 * n);
            if (info == 0)
            {
                work[0] = Operations<T>.FromInt32(minwrk);
                if (lwork < minwrk && lwork != -1) info = -13;
            }
            if (info != 0) { Kernel<T>.Report("DGEEV", info); return; }
            if (lwork == -1 || n == 0) return;
            var scale = new Real<T>[n];
            Kernel<T>.Gebal(n, a, out int ilo, out int ihi, scale);
            var tau = new Array1D<T>(Math.Max(1, n));
            var scratch = new Array1D<T>(Math.Max(1, n));
            VE<T>.O(n, ilo, ihi, a, tau, scratch, scratch.Length, out _);
            var hwork = new Array1D<T>(Math.Max(1, 11 * n));
            Array2D<T> q = new Array2D<T>(1, 1);
            if (wantvl || wantvr)
            {
                q = new Array2D<T>(n, n);
                VE<T>.DLACPY(MatrixTriangle.Lower, n, n, a, q);
                Kernel<T>.Unghr(n, ilo, ihi, q, tau);
                VE<T>.AB('S', 'V', n, ilo, ihi, a, wr, wi, q, hwork, hwork.Length, out info);
            }
            else
                VE<T>.AB('E', 'N', n, ilo, ihi, a, wr, wi, q, hwork, hwork.Length, out info);
            if (info != 0 || !(wantvl || wantvr))
                return;
            // The eigenvectors of the Schur form, for the eigenvalues with a nonnegative imaginary part.
            var t = new Array2D<Complex<T>>(n, n);
            var lambda = new Complex<T>[n];
            var wanted = new bool[n];
            for (int j = 0; j < n; j++)
            {
                for (int i = 0; i < n; i++) t[i, j] = new Complex<T>(a[i, j]);
                lambda[j] = new Complex<T>(wr[j], wi[j]);
                wanted[j] = (Real<T>)wi[j] >= Real<T>.Zero;
            }
            var x = wantvr ? new Complex<T>[n, n] : null;
            var y = wantvl ? new Complex<T>[n, n] : null;
            SchurEigenvectors(n, t, lambda, wanted, x, y);
            if (wantvr) RealVectors(n, x, q, wi, scale, ilo, ihi, true, vr);
            if (wantvl) RealVectors(n, y, q, wi, scale, ilo, ihi, false, vl);
        }

        // Q·v for each wanted vector of the Schur form, stored as DGEEV stores it, balancing undone and normalized.
        static void RealVectors(int n, Complex<T>[,] s, Array2D<T> q, Array1D<T> wi, Real<T>[] scale, int ilo, int ihi, bool right, Array2D<T> v)
        {
            for (int j = 0; j < n; j++)
            {
                Real<T> im = wi[j];
                if (im < Real<T>.Zero) continue;
                for (int i = 0; i < n; i++)
                {
                    Complex<T> sum = Complex<T>.Zero;
                    for (int k = 0; k < n; k++) sum += new Complex<T>(q[i, k]) * s[k, j];
                    v[i, j] = sum.Re;
                    if (im > Real<T>.Zero) v[i, j + 1] = sum.Im;
                }
            }
            Kernel<T>.Gebak(right, n, ilo, ihi, scale, n, v);
            for (int j = 0; j < n; j++)
            {
                Real<T> im = wi[j];
                if (im.IsZero)
                {
                    Real<T> norm = Real<T>.Zero;
                    for (int i = 0; i < n; i++) norm = norm + (Real<T>)v[i, j] * v[i, j];
                    norm = Real<T>.Sqrt(norm);
                    if (!norm.IsZero)
                        for (int i = 0; i < n; i++) v[i, j] = (Real<T>)v[i, j] / norm;
                }
                else if (im > Real<T>.Zero)
                {
                    Real<T> norm = Real<T>.Zero;
                    int k = 0;
                    Real<T> best = Real<T>.Zero;
                    for (int i = 0; i < n; i++)
                    {
                        Real<T> m2 = (Real<T>)v[i, j] * v[i, j] + (Real<T>)v[i, j + 1] * v[i, j + 1];
                        norm = norm + m2;
                        if (m2 > best) { best = m2; k = i; }
                    }
                    norm = Real<T>.Sqrt(norm);
                    if (norm.IsZero) continue;
                    for (int i = 0; i < n; i++)
                    {
                        v[i, j] = (Real<T>)v[i, j] / norm;
                        v[i, j + 1] = (Real<T>)v[i, j + 1] / norm;
                    }
                    // The rotation that makes the largest component real.
                    VE<T>.V(v[k, j], v[k, j + 1], out T cs, out T sn, out _);
                    Real<T> c = cs, sine = sn;
                    for (int i = 0; i < n; i++)
                    {
                        Real<T> p = v[i, j], r = v[i, j + 1];
                        v[i, j] = c * p + sine * r;
                        v[i, j + 1] = c * r - sine * p;
                    }
                    v[k, j + 1] = Operations<T>.Zero;
                }
            }
        }

        /// <summary>
        /// ZGEEV: the eigenvalues w of the complex matrix a and, on request, its left and right eigenvectors, of unit
        /// 2-norm with the largest component real. lwork = -1 only reports the workspace size in work[0]. info = i &gt; 0:
        /// the QR iteration failed, the eigenvalues i+1..n (one-based) are correct.
        /// </summary>
        public static void Geev(char jobvl, char jobvr, int n, Array2D<Complex<T>> a, Array1D<Complex<T>> w, Array2D<Complex<T>> vl, Array2D<Complex<T>> vr, Array1D<Complex<T>> work, int lwork, Array1D<T> rwork, out int info)
        {
            bool wantvl = jobvl == 'V', wantvr = jobvr == 'V';
            info = 0;
            if (!wantvl && jobvl != 'N') info = -1;
            else if (!wantvr && jobvr != 'N') info = -2;
            else if (n < 0) info = -3;
            else if (a.LeadingDimension < Math.Max(1, n)) info = -5;
            else if (vl.LeadingDimension < 1 || (wantvl && vl.LeadingDimension < n)) info = -8;
            else if (vr.LeadingDimension < 1 || (wantvr && vr.LeadingDimension < n)) info = -10;
            int minwrk = Math.Max(1, 2 * n);
            if (info == 0)
            {
                work[0] = Operations<Complex<T>>.FromInt32(minwrk);
                if (lwork < minwrk && lwork != -1) info = -12;
            }
            if (info != 0) { Kernel<Complex<T>>.Report("ZGEEV", info); return; }
            if (lwork == -1 || n == 0) return;
            var scale = new Real<T>[n];
            Kernel<Complex<T>>.Gebal(n, a, out int ilo, out int ihi, scale);
            var tau = new Array1D<Complex<T>>(Math.Max(1, n));
            var scratch = new Array1D<Complex<T>>(Math.Max(1, n * 64));
            VE<T>.O(n, ilo, ihi, a, tau, scratch, scratch.Length, out _);
            Array2D<Complex<T>> q = new Array2D<Complex<T>>(1, 1);
            if (wantvl || wantvr)
            {
                q = new Array2D<Complex<T>>(n, n);
                VE<T>.O(MatrixTriangle.Lower, n, n, a, q);
                Kernel<Complex<T>>.Unghr(n, ilo, ihi, q, tau);
                VE<T>.Z('S', 'V', n, ilo, ihi, a, w, q, scratch, scratch.Length, out info);
            }
            else
                VE<T>.Z('E', 'N', n, ilo, ihi, a, w, q, scratch, scratch.Length, out info);
            if (info != 0 || !(wantvl || wantvr))
                return;
            var lambda = new Complex<T>[n];
            var wanted = new bool[n];
            for (int j = 0; j < n; j++)
            {
                // Below the diagonal the Schur form holds no blocks.
                for (int i = j + 1; i < n; i++) a[i, j] = Complex<T>.Zero;
                lambda[j] = w[j];
                wanted[j] = true;
            }
            var x = wantvr ? new Complex<T>[n, n] : null;
            var y = wantvl ? new Complex<T>[n, n] : null;
            SchurEigenvectors(n, a, lambda, wanted, x, y);
            if (wantvr) ComplexVectors(n, x, q, scale, ilo, ihi, true, vr);
            if (wantvl) ComplexVectors(n, y, q, scale, ilo, ihi, false, vl);
        }

        static void ComplexVectors(int n, Complex<T>[,] s, Array2D<Complex<T>> q, Real<T>[] scale, int ilo, int ihi, bool right, Array2D<Complex<T>> v)
        {
            for (int j = 0; j < n; j++)
                for (int i = 0; i < n; i++)
                {
                    Complex<T> sum = Complex<T>.Zero;
                    for (int k = 0; k < n; k++) sum += q[i, k] * s[k, j];
                    v[i, j] = sum;
                }
            Kernel<Complex<T>>.Gebak(right, n, ilo, ihi, scale, n, v);
            Kernel<Complex<T>>.NormalizeComplex(n, v);
        }
    }
}
