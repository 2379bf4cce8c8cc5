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

        /// <summary>CLAHQR: the single-shift complex QR iteration on the Hessenberg rows and columns ilo..ihi of h (the generic ZLAHQR).</summary>
        public static void O(bool wantt, bool wantz, int n, int ilo, int ihi, Array2D<Complex<float>> h, Array1D<Complex<float>> w,
            int iloz, int ihiz, Array2D<Complex<float>> z, out int info)
        {
            A.VE<float>.O(wantt, wantz, n, ilo, ihi, h, w, iloz, ihiz, z, out info);
        }

        /// <summary>CTREXC: moves the diagonal element of the Schur form t at row ifst to row ilst (one-based) (the generic ZTREXC).</summary>
        public static void O(char compq, int n, Array2D<Complex<float>> t, Array2D<Complex<float>> q, int ifst, int ilst, out int info)
        {
            A.VE<float>.O(compq, n, t, q, ifst, ilst, out info);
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
    

        /// <summary>
        /// SLAEXC: swaps the adjacent diagonal blocks T11 (n1×n1, at one-based row j1) and T22 (n2×n2) of the real
        /// Schur form t by an orthogonal similarity, accumulated in q when wantq; the blocks of order 2 are put back in
        /// standard form. info = 1 when the swap would move t too far from Schur form (the blocks are too close).
        /// </summary>
        static void STREX2(bool wantq, int n, Array2D<float> t, Array2D<float> q, int j1, int n1, int n2, Array1D<float> work, out int info)
        {
            info = 0;
            if (n == 0 || n1 == 0 || n2 == 0 || j1 + n1 > n)
                return;
            int j = j1 - 1;
            if (n1 == 1 && n2 == 1)
            {
                float t11 = t[j, j], t22 = t[j + 1, j + 1];
                Z(t[j, j + 1], t22 - t11, out float cs, out float sn, out _);
                RotateRows(t, j, j + 1, j + 2, n, cs, sn);
                RotateColumns(t, j, j + 1, j, cs, sn);
                t[j, j] = t22;
                t[j + 1, j + 1] = t11;
                if (wantq)
                    RotateColumns(q, j, j + 1, n, cs, sn);
                return;
            }
            int nd = n1 + n2;
            var d = new Array2D<float>(4, 4);
            float dnorm = 0f;
            for (int c = 0; c < nd; c++)
                for (int r = 0; r < nd; r++)
                {
                    d[r, c] = t[j + r, j + c];
                    dnorm = Math.Max(dnorm, Math.Abs(d[r, c]));
                }
            float eps = O('P'), thresh = Math.Max(10f * eps * dnorm, O('S') / eps);
            var x = new Array2D<float>(2, 2);
            float scale = Sylvester(n1, n2, d, x);
            var u = new float[3];
            var v = new float[3];
            float tau, tau2 = 0f;
            if (n1 == 1)
            {
                // T11 1×1, T22 2×2: the reflector takes (scale, x11, x12) to a multiple of e3.
                u[0] = scale; u[1] = x[0, 0]; u[2] = x[0, 1];
                O(3, ref u[2], new ArraySlice<float>(u, 0), out tau);
                u[2] = 1f;
                float t11 = t[j, j];
                ReflectLeft(d, 0, 0, 3, u, tau);
                ReflectRight(d, 0, 0, 3, u, tau);
                if (Math.Max(Math.Max(Math.Abs(d[2, 0]), Math.Abs(d[2, 1])), Math.Abs(d[2, 2] - t11)) > thresh)
                {
                    info = 1;
                    return;
                }
                ReflectLeft(t, j, j, n - j, u, tau);
                ReflectRight(t, 0, j, j + 2, u, tau);
                t[j + 2, j] = 0f; t[j + 2, j + 1] = 0f; t[j + 2, j + 2] = t11;
                if (wantq)
                    ReflectRight(q, 0, j, n, u, tau);
            }
            else if (n2 == 1)
            {
                // T11 2×2, T22 1×1: the reflector takes (−x11, −x21, scale) to a multiple of e1.
                u[0] = -x[0, 0]; u[1] = -x[1, 0]; u[2] = scale;
                O(3, ref u[0], new ArraySlice<float>(u, 1), out tau);
                u[0] = 1f;
                float t33 = t[j + 2, j + 2];
                ReflectLeft(d, 0, 0, 3, u, tau);
                ReflectRight(d, 0, 0, 3, u, tau);
                if (Math.Max(Math.Max(Math.Abs(d[1, 0]), Math.Abs(d[2, 0])), Math.Abs(d[0, 0] - t33)) > thresh)
                {
                    info = 1;
                    return;
                }
                ReflectRight(t, 0, j, j + 3, u, tau);
                ReflectLeft(t, j, j + 1, n - j - 1, u, tau);
                t[j, j] = t33; t[j + 1, j] = 0f; t[j + 2, j] = 0f;
                if (wantq)
                    ReflectRight(q, 0, j, n, u, tau);
            }
            else
            {
                // Both 2×2: two reflectors from the columns of (−X; scale·I).
                u[0] = -x[0, 0]; u[1] = -x[1, 0]; u[2] = scale;
                O(3, ref u[0], new ArraySlice<float>(u, 1), out tau);
                u[0] = 1f;
                float temp = -tau * (x[0, 1] + u[1] * x[1, 1]);
                v[0] = -temp * u[1] - x[1, 1]; v[1] = -temp * u[2]; v[2] = scale;
                O(3, ref v[0], new ArraySlice<float>(v, 1), out tau2);
                v[0] = 1f;
                ReflectLeft(d, 0, 0, 4, u, tau);
                ReflectRight(d, 0, 0, 4, u, tau);
                ReflectLeft(d, 1, 0, 4, v, tau2);
                ReflectRight(d, 0, 1, 4, v, tau2);
                if (Math.Max(Math.Max(Math.Abs(d[2, 0]), Math.Abs(d[2, 1])), Math.Max(Math.Abs(d[3, 0]), Math.Abs(d[3, 1]))) > thresh)
                {
                    info = 1;
                    return;
                }
                ReflectLeft(t, j, j, n - j, u, tau);
                ReflectRight(t, 0, j, j + 4, u, tau);
                ReflectLeft(t, j + 1, j, n - j, v, tau2);
                ReflectRight(t, 0, j + 1, j + 4, v, tau2);
                t[j + 2, j] = 0f; t[j + 2, j + 1] = 0f; t[j + 3, j] = 0f; t[j + 3, j + 1] = 0f;
                if (wantq)
                {
                    ReflectRight(q, 0, j, n, u, tau);
                    ReflectRight(q, 0, j + 1, n, v, tau2);
                }
            }
            if (n2 == 2)
                Standardize(wantq, n, t, q, j);
            if (n1 == 2)
                Standardize(wantq, n, t, q, j + n2);
        }

        // Puts the 2×2 block at (k, k) back in standard form (SLANV2) and applies the rotation to the rest of t and q.
        static void Standardize(bool wantq, int n, Array2D<float> t, Array2D<float> q, int k)
        {
            float a = t[k, k], b = t[k, k + 1], c = t[k + 1, k], dd = t[k + 1, k + 1];
            Z(ref a, ref b, ref c, ref dd, out _, out _, out _, out _, out float cs, out float sn);
            t[k, k] = a; t[k, k + 1] = b; t[k + 1, k] = c; t[k + 1, k + 1] = dd;
            RotateRows(t, k, k + 1, k + 2, n, cs, sn);
            RotateColumns(t, k, k + 1, k, cs, sn);
            if (wantq)
                RotateColumns(q, k, k + 1, n, cs, sn);
        }

        // SROT on rows r1, r2 of a, columns from..to-1: x = c·x + s·y, y = c·y − s·x.
        static void RotateRows(Array2D<float> a, int r1, int r2, int from, int to, float c, float s)
        {
            for (int col = from; col < to; col++)
            {
                float x = a[r1, col], y = a[r2, col];
                a[r1, col] = c * x + s * y;
                a[r2, col] = c * y - s * x;
            }
        }

        // SROT on columns c1, c2 of a, rows 0..rows-1.
        static void RotateColumns(Array2D<float> a, int c1, int c2, int rows, float c, float s)
        {
            for (int row = 0; row < rows; row++)
            {
                float x = a[row, c1], y = a[row, c2];
                a[row, c1] = c * x + s * y;
                a[row, c2] = c * y - s * x;
            }
        }

        // (I − tau·u·uᵀ) applied from the left to rows r..r+len-1 of a, columns c..c+columns-1.
        static void ReflectLeft(Array2D<float> a, int r, int c, int columns, float[] u, float tau, int len = 3)
        {
            for (int col = c; col < c + columns; col++)
            {
                float sum = 0f;
                for (int i = 0; i < len; i++)
                    sum += u[i] * a[r + i, col];
                sum *= tau;
                for (int i = 0; i < len; i++)
                    a[r + i, col] -= sum * u[i];
            }
        }

        // (I − tau·u·uᵀ) applied from the right to columns c..c+len-1 of a, rows r..r+rows-1.
        static void ReflectRight(Array2D<float> a, int r, int c, int rows, float[] u, float tau, int len = 3)
        {
            for (int row = r; row < r + rows; row++)
            {
                float sum = 0f;
                for (int i = 0; i < len; i++)
                    sum += a[row, c + i] * u[i];
                sum *= tau;
                for (int i = 0; i < len; i++)
                    a[row, c + i] -= sum * u[i];
            }
        }

        /// <summary>
        /// SLASY2 as SLAEXC calls it: X (n1×n2, n1, n2 ≤ 2) with TL·X − X·TR = scale·B, where TL, B and TR are the
        /// leading, upper right and trailing blocks of d; the Kronecker system is solved with complete pivoting, tiny
        /// pivots raised to a threshold and scale ≤ 1 chosen so that X does not overflow.
        /// </summary>
        static float Sylvester(int n1, int n2, Array2D<float> d, Array2D<float> x)
        {
            int k = n1 * n2;
            var m = new float[4, 4];
            var b = new float[4];
            float smax = 0f;
            for (int j = 0; j < n2; j++)
                for (int i = 0; i < n1; i++)
                {
                    b[i + j * n1] = d[i, n1 + j];
                    for (int p = 0; p < n1; p++)
                        m[i + j * n1, p + j * n1] += d[i, p];
                    for (int q = 0; q < n2; q++)
                        m[i + j * n1, i + q * n1] -= d[n1 + q, n1 + j];
                }
            for (int i = 0; i < n1 + n2; i++)
                for (int j = 0; j < n1 + n2; j++)
                    if ((i < n1) == (j < n1))
                        smax = Math.Max(smax, Math.Abs(d[i, j]));
            float eps = O('P'), smlnum = O('S') / eps, smin = Math.Max(eps * smax, smlnum);
            var perm = new int[] { 0, 1, 2, 3 };
            for (int s = 0; s < k; s++)
            {
                int pr = s, pc = s;
                for (int i = s; i < k; i++)
                    for (int j = s; j < k; j++)
                        if (Math.Abs(m[i, j]) > Math.Abs(m[pr, pc])) { pr = i; pc = j; }
                for (int j = 0; j < k; j++) { float w = m[s, j]; m[s, j] = m[pr, j]; m[pr, j] = w; }
                { float w = b[s]; b[s] = b[pr]; b[pr] = w; }
                for (int i = 0; i < k; i++) { float w = m[i, s]; m[i, s] = m[i, pc]; m[i, pc] = w; }
                { int w = perm[s]; perm[s] = perm[pc]; perm[pc] = w; }
                if (Math.Abs(m[s, s]) < smin)
                    m[s, s] = smin;
                for (int i = s + 1; i < k; i++)
                {
                    float f = m[i, s] / m[s, s];
                    b[i] -= f * b[s];
                    for (int j = s; j < k; j++)
                        m[i, j] -= f * m[s, j];
                }
            }
            float scale = 1f, bmax = 0f;
            bool small = false;
            for (int i = 0; i < k; i++)
            {
                bmax = Math.Max(bmax, Math.Abs(b[i]));
                small |= 8f * smlnum * Math.Abs(b[i]) > Math.Abs(m[i, i]);
            }
            if (small)
            {
                scale = 0.125f / bmax;
                for (int i = 0; i < k; i++)
                    b[i] *= scale;
            }
            var y = new float[4];
            for (int i = k - 1; i >= 0; i--)
            {
                float sum = b[i];
                for (int j = i + 1; j < k; j++)
                    sum -= m[i, j] * y[j];
                y[i] = sum / m[i, i];
            }
            for (int i = 0; i < k; i++)
                x[perm[i] % n1, perm[i] / n1] = y[i];
            return scale;
        }
    }
}
