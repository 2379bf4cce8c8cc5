namespace A
{
    using System;
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra.Implementation;

    // The generic real Hessenberg routines that the aggressive early deflation (DLAQR3) and the generic eigenvalue
    // driver call and no file holds: the reduction to Hessenberg form (DGEHRD) and the products with its orthogonal
    // matrix (DORMHR, through DORM2R), the reordering of a real Schur form (DTREXC, with DLAEXC and the small Sylvester
    // solve of DLASY2) and DLAQR4. Row and column numbers that LAPACK passes one-based stay one-based.
    internal partial class VE<T0>
    {
        /// <summary>
        /// DGEHRD: reduces rows and columns ilo..ihi (one-based) of the real matrix a to upper Hessenberg form by an
        /// orthogonal similarity Q·H·Qᵀ; the reflectors are kept below the subdiagonal with their scalars in tau.
        /// lwork = -1 only reports the workspace size (n) in work[0].
        /// </summary>
        public static void O(int n, int ilo, int ihi, Array2D<T0> a, Array1D<T0> tau, Array1D<T0> work, int lwork, out int info)
        {
            info = 0;
            if (n < 0) info = -1;
            else if (ilo < 1 || ilo > Math.Max(1, n)) info = -2;
            else if (ihi < Math.Min(ilo, n) || ihi > n) info = -3;
            else if (a.LeadingDimension < Math.Max(1, n)) info = -5;
            else if (lwork < Math.Max(1, n) && lwork != -1) info = -8;
            if (info != 0)
            {
                Report("DGEHRD", info);
                return;
            }
            work[0] = Operations<T0>.FromInt32(Math.Max(1, n));
            if (lwork == -1)
                return;
            for (int i = 0; i < ilo - 1; i++)
                tau[i] = Zero0;
            for (int i = Math.Max(1, ihi) - 1; i < n - 1; i++)
                tau[i] = Zero0;
            var scratch = new Array1D<T0>(Math.Max(1, n));
            for (int i = ilo - 1; i < ihi - 1; i++)
            {
                // The reflector H(i) annihilates a(i+2:ihi, i).
                DLARFG(ihi - i - 1, ref a.Values[a.GetIndex(i + 1, i)], a.ColumnFrom(Math.Min(i + 2, n - 1), i), out tau.Values[tau.GetIndex(i)]);
                T0 aii = a[i + 1, i];
                a[i + 1, i] = One0;
                O(MatrixOperationSide.Right, ihi, ihi - i - 1, a.ColumnFrom(i + 1, i), tau[i], a.From(0, i + 1), scratch);
                O(MatrixOperationSide.Left, ihi - i - 1, n - i - 1, a.ColumnFrom(i + 1, i), tau[i], a.From(i + 1, i + 1), scratch);
                a[i + 1, i] = aii;
            }
        }

        /// <summary>
        /// DORMHR: overwrites c with Q·c, Qᵀ·c, c·Q or c·Qᵀ, Q the orthogonal matrix of the Hessenberg reduction of rows
        /// and columns ilo..ihi (one-based) by DGEHRD. lwork = -1 only reports the workspace size in work[0].
        /// </summary>
        public static void DB(MatrixOperationSide side, TransposeOperation trans, int m, int n, int ilo, int ihi, Array2D<T0> a, Array1D<T0> tau, Array2D<T0> c, Array1D<T0> work, int lwork, out int info)
        {
            info = 0;
            bool left = side == MatrixOperationSide.Left;
            int nh = ihi - ilo, nq = left ? m : n, nw = left ? n : m;
            if (!left && side != MatrixOperationSide.Right) info = -1;
            else if (trans != TransposeOperation.None && trans != TransposeOperation.Transpose && trans != TransposeOperation.ConjugateTranspose) info = -2;
            else if (m < 0) info = -3;
            else if (n < 0) info = -4;
            else if (ilo < 1 || ilo > Math.Max(1, nq)) info = -5;
            else if (ihi < Math.Min(ilo, nq) || ihi > nq) info = -6;
            else if (a.LeadingDimension < Math.Max(1, nq)) info = -8;
            else if (c.LeadingDimension < Math.Max(1, m)) info = -11;
            else if (lwork < Math.Max(1, nw) && lwork != -1) info = -13;
            if (info != 0)
            {
                Report("DORMHR", info);
                return;
            }
            work[0] = Operations<T0>.FromInt32(Math.Max(1, nw));
            if (lwork == -1 || m == 0 || n == 0 || nh == 0)
                return;
            if (left)
                DORM2R(side, trans, nh, n, nh, a.From(ilo, ilo - 1), tau.From(ilo - 1), c.From(ilo, 0), new Array1D<T0>(Math.Max(1, nw)), out info);
            else
                DORM2R(side, trans, m, nh, nh, a.From(ilo, ilo - 1), tau.From(ilo - 1), c.From(0, ilo), new Array1D<T0>(Math.Max(1, nw)), out info);
        }

        /// <summary>
        /// DORM2R: overwrites c with Q·c, Qᵀ·c, c·Q or c·Qᵀ, Q = H(1)···H(k) from a QR factorization (the reflectors in
        /// the columns of a, their scalars in tau); work holds n (left) or m (right) elements.
        /// </summary>
        internal static void DORM2R(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<T0> a, Array1D<T0> tau, Array2D<T0> c, Array1D<T0> work, out int info)
        {
            info = 0;
            bool left = side == MatrixOperationSide.Left, notran = trans == TransposeOperation.None;
            int nq = left ? m : n;
            if (!left && side != MatrixOperationSide.Right) info = -1;
            else if (m < 0) info = -3;
            else if (n < 0) info = -4;
            else if (k < 0 || k > nq) info = -5;
            else if (a.LeadingDimension < Math.Max(1, nq)) info = -7;
            else if (c.LeadingDimension < Math.Max(1, m)) info = -10;
            if (info != 0)
            {
                Report("DORM2R", info);
                return;
            }
            if (m == 0 || n == 0 || k == 0)
                return;
            bool forward = (left && !notran) || (!left && notran);
            for (int step = 0; step < k; step++)
            {
                int i = forward ? step : k - 1 - step;
                T0 aii = a[i, i];
                a[i, i] = One0;
                if (left)
                    O(side, m - i, n, a.ColumnFrom(i, i), tau[i], c.From(i, 0), work);
                else
                    O(side, m, n - i, a.ColumnFrom(i, i), tau[i], c.From(0, i), work);
                a[i, i] = aii;
            }
        }

        /// <summary>
        /// DLAQR4: the Schur factorization of the Hessenberg rows and columns ilo..ihi of h, as DLAQR0 computes it (the
        /// variant the aggressive early deflation calls for its window).
        /// </summary>
        public static void O(bool wantt, bool wantz, int n, int ilo, int ihi, Array2D<T0> h, Array1D<T0> wr, Array1D<T0> wi, int iloz, int ihiz, Array2D<T0> z, Array1D<T0> work, int lwork, out int info)
        {
            V(wantt, wantz, n, ilo, ihi, h, wr, wi, iloz, ihiz, z, work, lwork, out info);
        }

        /// <summary>
        /// DTREXC: reorders the real Schur form t so that the diagonal block at row ifst (one-based) moves to row ilst
        /// by orthogonal similarities, accumulated in q with compq 'V'. On return ifst and ilst name the first rows of
        /// the blocks; info = 1 when two blocks are too close to swap (t partly reordered, ilst where the block is).
        /// </summary>
        public static void V(char compq, int n, Array2D<T0> t, Array2D<T0> q, ref int ifst, ref int ilst, Array1D<T0> work, out int info)
        {
            info = 0;
            bool wantq = compq == 'V';
            if (!wantq && compq != 'N') info = -1;
            else if (n < 0) info = -2;
            else if (t.LeadingDimension < Math.Max(1, n)) info = -4;
            else if (q.LeadingDimension < 1 || (wantq && q.LeadingDimension < Math.Max(1, n))) info = -6;
            else if (ifst < 1 || ifst > n) info = -7;
            else if (ilst < 1 || ilst > n) info = -8;
            if (info != 0)
            {
                Report("DTREXC", info);
                return;
            }
            if (n <= 1)
                return;
            Func<int, int, bool> nonzero = (i, j) => !Operations<T0>.IsZero(t[i, j]);
            // The first rows of the blocks and their orders.
            if (ifst > 1 && nonzero(ifst - 1, ifst - 2)) ifst--;
            int nbf = ifst < n && nonzero(ifst, ifst - 1) ? 2 : 1;
            if (ilst > 1 && nonzero(ilst - 1, ilst - 2)) ilst--;
            int nbl = ilst < n && nonzero(ilst, ilst - 1) ? 2 : 1;
            if (ifst == ilst)
                return;
            int here = ifst - 1, nbnext;
            if (ifst < ilst)
            {
                if (nbf == 2 && nbl == 1) ilst--;
                if (nbf == 1 && nbl == 2) ilst++;
                while (true)
                {
                    // Swap the block with the next one below.
                    if (nbf == 1 || nbf == 2)
                    {
                        nbnext = here + nbf + 2 <= n && nonzero(here + nbf + 1, here + nbf) ? 2 : 1;
                        DLAEXC(wantq, n, t, q, here + 1, nbf, nbnext, out info);
                        if (info != 0) { ilst = here + 1; return; }
                        here += nbnext;
                        if (nbf == 2 && !nonzero(here + 1, here)) nbf = 3;
                    }
                    else
                    {
                        // Two 1-by-1 blocks, each moved on its own.
                        nbnext = here + 4 <= n && nonzero(here + 3, here + 2) ? 2 : 1;
                        DLAEXC(wantq, n, t, q, here + 2, 1, nbnext, out info);
                        if (info != 0) { ilst = here + 1; return; }
                        if (nbnext == 1)
                        {
                            DLAEXC(wantq, n, t, q, here + 1, 1, nbnext, out info);
                            here++;
                        }
                        else
                        {
                            if (!nonzero(here + 2, here + 1)) nbnext = 1;
                            if (nbnext == 2)
                            {
                                DLAEXC(wantq, n, t, q, here + 1, 1, nbnext, out info);
                                if (info != 0) { ilst = here + 1; return; }
                                here += 2;
                            }
                            else
                            {
                                DLAEXC(wantq, n, t, q, here + 1, 1, 1, out info);
                                DLAEXC(wantq, n, t, q, here + 2, 1, 1, out info);
                                here += 2;
                            }
                        }
                    }
                    if (here + 1 >= ilst)
                        break;
                }
            }
            else
            {
                while (true)
                {
                    // Swap the block with the next one above.
                    if (nbf == 1 || nbf == 2)
                    {
                        nbnext = here + 1 >= 3 && nonzero(here - 1, here - 2) ? 2 : 1;
                        DLAEXC(wantq, n, t, q, here - nbnext + 1, nbnext, nbf, out info);
                        if (info != 0) { ilst = here + 1; return; }
                        here -= nbnext;
                        if (nbf == 2 && !nonzero(here + 1, here)) nbf = 3;
                    }
                    else
                    {
                        nbnext = here + 1 >= 3 && nonzero(here - 1, here - 2) ? 2 : 1;
                        DLAEXC(wantq, n, t, q, here - nbnext + 1, nbnext, 1, out info);
                        if (info != 0) { ilst = here + 1; return; }
                        if (nbnext == 1)
                        {
                            DLAEXC(wantq, n, t, q, here + 1, nbnext, 1, out info);
                            here--;
                        }
                        else
                        {
                            if (!nonzero(here, here - 1)) nbnext = 1;
                            if (nbnext == 2)
                            {
                                DLAEXC(wantq, n, t, q, here, 2, 1, out info);
                                if (info != 0) { ilst = here + 1; return; }
                                here -= 2;
                            }
                            else
                            {
                                DLAEXC(wantq, n, t, q, here + 1, 1, 1, out info);
                                DLAEXC(wantq, n, t, q, here, 1, 1, out info);
                                here -= 2;
                            }
                        }
                    }
                    if (here + 1 <= ilst)
                        break;
                }
            }
            ilst = here + 1;
        }

        /// <summary>
        /// DLAEXC: swaps the adjacent diagonal blocks T11 (n1 by n1, at one-based row j1) and T22 (n2 by n2) of the
        /// real Schur form t by an orthogonal similarity, accumulated in q when wantq; the blocks of order 2 are put
        /// back in standard form. info = 1 when the swap would move t too far from Schur form.
        /// </summary>
        static void DLAEXC(bool wantq, int n, Array2D<T0> t, Array2D<T0> q, int j1, int n1, int n2, out int info)
        {
            info = 0;
            if (n == 0 || n1 == 0 || n2 == 0 || j1 + n1 > n)
                return;
            int j = j1 - 1;
            if (n1 == 1 && n2 == 1)
            {
                T0 t11 = t[j, j], t22 = t[j + 1, j + 1];
                V(t[j, j + 1], Minus(t22, t11), out T0 cs, out T0 sn, out _);
                RotateRows(t, j, j + 1, j + 2, n, cs, sn);
                RotateColumns(t, j, j + 1, j, cs, sn);
                t[j, j] = t22;
                t[j + 1, j + 1] = t11;
                if (wantq)
                    RotateColumns(q, j, j + 1, n, cs, sn);
                return;
            }
            int nd = n1 + n2;
            var d = new Array2D<T0>(4, 4);
            Real<T0> dnorm = 0.0;
            for (int col = 0; col < nd; col++)
                for (int row = 0; row < nd; row++)
                {
                    d[row, col] = t[j + row, j + col];
                    dnorm = Real<T0>.Max(dnorm, Real<T0>.Abs(d[row, col]));
                }
            Real<T0> eps = cc('P'), thresh = Real<T0>.Max(10.0 * eps * dnorm, (Real<T0>)cc('S') / eps);
            var x = new Array2D<T0>(2, 2);
            Real<T0> scale = Sylvester(n1, n2, d, x);
            var u = new T0[3];
            var v = new T0[3];
            T0 tau, tau2;
            if (n1 == 1)
            {
                // T11 1×1, T22 2×2: the reflector takes (scale, x11, x12) to a multiple of e3.
                u[0] = scale; u[1] = x[0, 0]; u[2] = x[0, 1];
                DLARFG(3, ref u[2], new ArraySlice<T0>(u, 0), out tau);
                u[2] = One0;
                T0 t11 = t[j, j];
                ReflectLeft(d, 0, 0, 3, u, tau, 3);
                ReflectRight(d, 0, 0, 3, u, tau, 3);
                if (Real<T0>.Max(Real<T0>.Max(Real<T0>.Abs(d[2, 0]), Real<T0>.Abs(d[2, 1])), Real<T0>.Abs((Real<T0>)d[2, 2] - t11)) > thresh)
                {
                    info = 1;
                    return;
                }
                ReflectLeft(t, j, j, n - j, u, tau, 3);
                ReflectRight(t, 0, j, j + 2, u, tau, 3);
                t[j + 2, j] = Zero0; t[j + 2, j + 1] = Zero0; t[j + 2, j + 2] = t11;
                if (wantq)
                    ReflectRight(q, 0, j, n, u, tau, 3);
            }
            else if (n2 == 1)
            {
                // T11 2×2, T22 1×1: the reflector takes (-x11, -x21, scale) to a multiple of e1.
                u[0] = -(Real<T0>)x[0, 0]; u[1] = -(Real<T0>)x[1, 0]; u[2] = scale;
                DLARFG(3, ref u[0], new ArraySlice<T0>(u, 1), out tau);
                u[0] = One0;
                T0 t33 = t[j + 2, j + 2];
                ReflectLeft(d, 0, 0, 3, u, tau, 3);
                ReflectRight(d, 0, 0, 3, u, tau, 3);
                if (Real<T0>.Max(Real<T0>.Max(Real<T0>.Abs(d[1, 0]), Real<T0>.Abs(d[2, 0])), Real<T0>.Abs((Real<T0>)d[0, 0] - t33)) > thresh)
                {
                    info = 1;
                    return;
                }
                ReflectRight(t, 0, j, j + 3, u, tau, 3);
                ReflectLeft(t, j, j + 1, n - j - 1, u, tau, 3);
                t[j, j] = t33; t[j + 1, j] = Zero0; t[j + 2, j] = Zero0;
                if (wantq)
                    ReflectRight(q, 0, j, n, u, tau, 3);
            }
            else
            {
                // Both 2×2: two reflectors from the columns of (-X; scale·I).
                u[0] = -(Real<T0>)x[0, 0]; u[1] = -(Real<T0>)x[1, 0]; u[2] = scale;
                DLARFG(3, ref u[0], new ArraySlice<T0>(u, 1), out tau);
                u[0] = One0;
                Real<T0> temp = -(Real<T0>)tau * ((Real<T0>)x[0, 1] + (Real<T0>)u[1] * x[1, 1]);
                v[0] = -temp * u[1] - x[1, 1]; v[1] = -temp * u[2]; v[2] = scale;
                DLARFG(3, ref v[0], new ArraySlice<T0>(v, 1), out tau2);
                v[0] = One0;
                ReflectLeft(d, 0, 0, 4, u, tau, 3);
                ReflectRight(d, 0, 0, 4, u, tau, 3);
                ReflectLeft(d, 1, 0, 4, v, tau2, 3);
                ReflectRight(d, 0, 1, 4, v, tau2, 3);
                if (Real<T0>.Max(Real<T0>.Max(Real<T0>.Abs(d[2, 0]), Real<T0>.Abs(d[2, 1])), Real<T0>.Max(Real<T0>.Abs(d[3, 0]), Real<T0>.Abs(d[3, 1]))) > thresh)
                {
                    info = 1;
                    return;
                }
                ReflectLeft(t, j, j, n - j, u, tau, 3);
                ReflectRight(t, 0, j, j + 4, u, tau, 3);
                ReflectLeft(t, j + 1, j, n - j, v, tau2, 3);
                ReflectRight(t, 0, j + 1, j + 4, v, tau2, 3);
                t[j + 2, j] = Zero0; t[j + 2, j + 1] = Zero0; t[j + 3, j] = Zero0; t[j + 3, j + 1] = Zero0;
                if (wantq)
                {
                    ReflectRight(q, 0, j, n, u, tau, 3);
                    ReflectRight(q, 0, j + 1, n, v, tau2, 3);
                }
            }
            if (n2 == 2)
                Standardize(wantq, n, t, q, j);
            if (n1 == 2)
                Standardize(wantq, n, t, q, j + n2);
        }

        // Puts the 2×2 block at (k, k) back in standard form (DLANV2) and applies the rotation to the rest of t and q.
        static void Standardize(bool wantq, int n, Array2D<T0> t, Array2D<T0> q, int k)
        {
            T0 a = t[k, k], b = t[k, k + 1], c = t[k + 1, k], dd = t[k + 1, k + 1];
            V(ref a, ref b, ref c, ref dd, out _, out _, out _, out _, out T0 cs, out T0 sn);
            t[k, k] = a; t[k, k + 1] = b; t[k + 1, k] = c; t[k + 1, k + 1] = dd;
            RotateRows(t, k, k + 1, k + 2, n, cs, sn);
            RotateColumns(t, k, k + 1, k, cs, sn);
            if (wantq)
                RotateColumns(q, k, k + 1, n, cs, sn);
        }

        // DROT on rows r1, r2 of a, columns from..to-1: x = c·x + s·y, y = c·y - s·x.
        static void RotateRows(Array2D<T0> a, int r1, int r2, int from, int to, Real<T0> c, Real<T0> s)
        {
            for (int col = from; col < to; col++)
            {
                Real<T0> x = a[r1, col], y = a[r2, col];
                a[r1, col] = c * x + s * y;
                a[r2, col] = c * y - s * x;
            }
        }

        // DROT on columns c1, c2 of a, rows 0..rows-1.
        static void RotateColumns(Array2D<T0> a, int c1, int c2, int rows, Real<T0> c, Real<T0> s)
        {
            for (int row = 0; row < rows; row++)
            {
                Real<T0> x = a[row, c1], y = a[row, c2];
                a[row, c1] = c * x + s * y;
                a[row, c2] = c * y - s * x;
            }
        }

        // DLARFX: (I - tau·u·uᵀ) from the left on rows r..r+len-1 of a, columns c..c+columns-1.
        static void ReflectLeft(Array2D<T0> a, int r, int c, int columns, T0[] u, Real<T0> tau, int len)
        {
            for (int col = c; col < c + columns; col++)
            {
                Real<T0> sum = 0.0;
                for (int i = 0; i < len; i++)
                    sum = sum + (Real<T0>)u[i] * a[r + i, col];
                sum = sum * tau;
                for (int i = 0; i < len; i++)
                    a[r + i, col] = (Real<T0>)a[r + i, col] - sum * u[i];
            }
        }

        // DLARFX: (I - tau·u·uᵀ) from the right on columns c..c+len-1 of a, rows r..r+rows-1.
        static void ReflectRight(Array2D<T0> a, int r, int c, int rows, T0[] u, Real<T0> tau, int len)
        {
            for (int row = r; row < r + rows; row++)
            {
                Real<T0> sum = 0.0;
                for (int i = 0; i < len; i++)
                    sum = sum + (Real<T0>)a[row, c + i] * u[i];
                sum = sum * tau;
                for (int i = 0; i < len; i++)
                    a[row, c + i] = (Real<T0>)a[row, c + i] - sum * u[i];
            }
        }

        /// <summary>
        /// DLASY2 as DLAEXC calls it: X (n1×n2, n1, n2 ≤ 2) with TL·X - X·TR = scale·B, where TL, B and TR are the
        /// leading, upper right and trailing blocks of d; the Kronecker system is solved with complete pivoting, tiny
        /// pivots raised to a threshold and scale ≤ 1 chosen so that X does not overflow.
        /// </summary>
        static Real<T0> Sylvester(int n1, int n2, Array2D<T0> d, Array2D<T0> x)
        {
            int k = n1 * n2;
            var m = new Real<T0>[4, 4];
            var b = new Real<T0>[4];
            Real<T0> zero = 0.0, smax = zero;
            for (int i = 0; i < 4; i++)
            {
                b[i] = zero;
                for (int j = 0; j < 4; j++) m[i, j] = zero;
            }
            for (int j = 0; j < n2; j++)
                for (int i = 0; i < n1; i++)
                {
                    b[i + j * n1] = d[i, n1 + j];
                    for (int p = 0; p < n1; p++)
                        m[i + j * n1, p + j * n1] = m[i + j * n1, p + j * n1] + d[i, p];
                    for (int q = 0; q < n2; q++)
                        m[i + j * n1, i + q * n1] = m[i + j * n1, i + q * n1] - d[n1 + q, n1 + j];
                }
            for (int i = 0; i < n1 + n2; i++)
                for (int j = 0; j < n1 + n2; j++)
                    if ((i < n1) == (j < n1))
                        smax = Real<T0>.Max(smax, Real<T0>.Abs(d[i, j]));
            Real<T0> eps = cc('P'), smlnum = (Real<T0>)cc('S') / eps, smin = Real<T0>.Max(eps * smax, smlnum);
            var perm = new[] { 0, 1, 2, 3 };
            for (int s = 0; s < k; s++)
            {
                int pr = s, pc = s;
                for (int i = s; i < k; i++)
                    for (int j = s; j < k; j++)
                        if (Real<T0>.Abs(m[i, j]) > Real<T0>.Abs(m[pr, pc])) { pr = i; pc = j; }
                for (int j = 0; j < k; j++) { var w = m[s, j]; m[s, j] = m[pr, j]; m[pr, j] = w; }
                { var w = b[s]; b[s] = b[pr]; b[pr] = w; }
                for (int i = 0; i < k; i++) { var w = m[i, s]; m[i, s] = m[i, pc]; m[i, pc] = w; }
                { int w = perm[s]; perm[s] = perm[pc]; perm[pc] = w; }
                if (Real<T0>.Abs(m[s, s]) < smin)
                    m[s, s] = smin;
                for (int i = s + 1; i < k; i++)
                {
                    Real<T0> f = m[i, s] / m[s, s];
                    b[i] = b[i] - f * b[s];
                    for (int j = s; j < k; j++)
                        m[i, j] = m[i, j] - f * m[s, j];
                }
            }
            Real<T0> scale = 1.0, bmax = zero;
            bool small = false;
            for (int i = 0; i < k; i++)
            {
                bmax = Real<T0>.Max(bmax, Real<T0>.Abs(b[i]));
                small |= 8.0 * smlnum * Real<T0>.Abs(b[i]) > Real<T0>.Abs(m[i, i]);
            }
            if (small)
            {
                scale = 0.125 / bmax;
                for (int i = 0; i < k; i++)
                    b[i] = b[i] * scale;
            }
            var y = new Real<T0>[4];
            for (int i = k - 1; i >= 0; i--)
            {
                Real<T0> sum = b[i];
                for (int j = i + 1; j < k; j++)
                    sum = sum - m[i, j] * y[j];
                y[i] = sum / m[i, i];
            }
            for (int i = 0; i < k; i++)
                x[perm[i] % n1, perm[i] / n1] = y[i];
            return scale;
        }
    }
}
