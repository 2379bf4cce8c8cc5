using System;
using Extreme.Collections;
using A;

// The generalized nonsymmetric eigenvalue problems of the generic decomposition operations (ZGGEV, DGGEV), as the
// double-precision managed operations solve them: the pair is permuted (ZGGBAL), B made triangular, the pair reduced
// to Hessenberg-triangular form (ZGGHRD), the generalized Schur form found by the single-shift QZ iteration (ZHGEQZ)
// and the eigenvectors of the triangular pair back-transformed (ZTGEVC, ZGGBAK). The real problem is solved through
// the complex one, its conjugate eigenvalues gathered into pairs.
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class GenericLapack<T>
    {
        static Complex<T> Cx(Real<T> r) { return new Complex<T>(r.Value); }
        static Real<T> Abs1(Complex<T> z) { return Real<T>.Abs(z.Re) + Real<T>.Abs(z.Im); }
        static Real<T> Modulus(Complex<T> z) { return Complex<T>.Abs(z); }

        /// <summary>ZLARTG: the rotation [c s; -conj(s) c] with real c that takes (f, g) to (r, 0).</summary>
        static void Rotation(Complex<T> f, Complex<T> g, out Real<T> c, out Complex<T> s, out Complex<T> r)
        {
            VE<T>.O(f, g, out T cs, out s, out r);
            c = cs;
        }

        /// <summary>ZROT on the rows i and k of m, from column start on (count elements).</summary>
        static void RotateRows(int count, Array2D<Complex<T>> m, int i, int k, int start, Real<T> c, Complex<T> s)
        {
            if (count > 0)
                VE<T>.O(count, m.RowFrom(i, start), m.RowFrom(k, start), c, s);
        }

        /// <summary>ZROT on the columns j and k of m, from row start on (count elements).</summary>
        static void RotateColumns(int count, Array2D<Complex<T>> m, int j, int k, int start, Real<T> c, Complex<T> s)
        {
            if (count > 0)
                VE<T>.O(count, (ArraySlice<Complex<T>>)m.ColumnFrom(start, j), (ArraySlice<Complex<T>>)m.ColumnFrom(start, k), c, s);
        }

        /// <summary>
        /// ZGGEV: the generalized eigenvalues alpha/beta and, on request, the left (yᴴ·A = λ·yᴴ·B) and right
        /// (A·x = λ·B·x) eigenvectors of a pair of complex matrices, each scaled so its largest component has
        /// |re| + |im| = 1. info = i &gt; 0: the QZ iteration failed, the eigenvalues i+1..n are correct.
        /// </summary>
        public static void Ggev(char jobvl, char jobvr, int n, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Array1D<Complex<T>> alpha, Array1D<Complex<T>> beta, Array2D<Complex<T>> vl, Array2D<Complex<T>> vr, out int info)
        {
            info = 0;
            bool ilvl = jobvl == 'V', ilvr = jobvr == 'V';
            if (!ilvl && jobvl != 'N') info = -1;
            else if (!ilvr && jobvr != 'N') info = -2;
            else if (n < 0) info = -3;
            else if (a.LeadingDimension < Math.Max(1, n)) info = -5;
            else if (b.LeadingDimension < Math.Max(1, n)) info = -7;
            else if (vl.LeadingDimension < 1 || (ilvl && vl.LeadingDimension < n)) info = -11;
            else if (vr.LeadingDimension < 1 || (ilvr && vr.LeadingDimension < n)) info = -13;
            if (info != 0) { Kernel<Complex<T>>.Report("ZGGEV", info); return; }
            if (n == 0) return;
            GeneralizedEigen(ilvl, ilvr, n, a, b, alpha, beta, vl, vr, out info);
        }

        /// <summary>The computation of ZGGEV once the arguments are checked.</summary>
        static void GeneralizedEigen(bool ilvl, bool ilvr, int n, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Array1D<Complex<T>> alpha, Array1D<Complex<T>> beta, Array2D<Complex<T>> vl, Array2D<Complex<T>> vr, out int info)
        {
            info = 0;
            bool ilv = ilvl || ilvr;
            T small = VE<T>.cc('S'), large = Operations<T>.One;
            large = (Real<T>.One / small).Value;
            VE<T>.O(ref small, ref large);
            Real<T> eps = VE<T>.cc('P'), smlnum = Real<T>.Sqrt(small) / eps, bignum = Real<T>.One / smlnum;
            var rnorm = new Array1D<T>(Math.Max(1, n));
            Real<T> anrm = VE<T>.O(MatrixNorm.Maximum, n, n, a, rnorm), anrmto = Real<T>.Zero;
            bool ilascl = false;
            if (anrm > Real<T>.Zero && anrm < smlnum) { anrmto = smlnum; ilascl = true; }
            else if (anrm > bignum) { anrmto = bignum; ilascl = true; }
            if (ilascl)
                VE<T>.O('G', 0, 0, anrm, anrmto, n, n, a, out _);
            Real<T> bnrm = VE<T>.O(MatrixNorm.Maximum, n, n, b, rnorm), bnrmto = Real<T>.Zero;
            bool ilbscl = false;
            if (bnrm > Real<T>.Zero && bnrm < smlnum) { bnrmto = smlnum; ilbscl = true; }
            else if (bnrm > bignum) { bnrmto = bignum; ilbscl = true; }
            if (ilbscl)
                VE<T>.O('G', 0, 0, bnrm, bnrmto, n, n, b, out _);
            var lscale = new int[n];
            var rscale = new int[n];
            Ggbal(n, a, b, out int ilo, out int ihi, lscale, rscale);
            // B is made upper triangular by a QR factorization of its active block, applied to A as well.
            int irows = ihi + 1 - ilo, icols = ilv ? n + 1 - ilo : irows;
            var tau = new Array1D<Complex<T>>(Math.Max(1, irows));
            Kernel<Complex<T>>.Geqrf(irows, icols, b.From(ilo - 1, ilo - 1), tau, out _);
            Kernel<Complex<T>>.Unmqr(MatrixOperationSide.Left, TransposeOperation.ConjugateTranspose, irows, icols, irows, b.From(ilo - 1, ilo - 1), tau, a.From(ilo - 1, ilo - 1), out _);
            if (ilvl)
            {
                SetIdentity(n, vl);
                if (irows > 1)
                    VE<T>.O(MatrixTriangle.Lower, irows - 1, irows - 1, b.From(ilo, ilo - 1), vl.From(ilo, ilo - 1));
                Kernel<Complex<T>>.Ungqr(irows, irows, irows, vl.From(ilo - 1, ilo - 1), tau);
            }
            if (ilvr)
                SetIdentity(n, vr);
            if (ilv)
                Gghrd(ilvl, ilvr, n, ilo, ihi, a, b, vl, vr);
            else
                Gghrd(false, false, irows, 1, irows, a.From(ilo - 1, ilo - 1), b.From(ilo - 1, ilo - 1), vl, vr);
            Hgeqz(ilv, ilvl, ilvr, n, ilo, ihi, a, b, alpha, beta, vl, vr, out int ierr);
            if (ierr != 0)
            {
                if (ierr > 0 && ierr <= n) info = ierr;
                else if (ierr > n && ierr <= 2 * n) info = ierr - n;
                else info = n + 1;
            }
            else if (ilv)
            {
                Tgevc(ilvl, ilvr, n, a, b, vl, vr);
                if (ilvl)
                {
                    Ggbak(n, ilo, ihi, lscale, vl);
                    NormalizeColumns(n, vl, smlnum);
                }
                if (ilvr)
                {
                    Ggbak(n, ilo, ihi, rscale, vr);
                    NormalizeColumns(n, vr, smlnum);
                }
            }
            if (ilascl)
                VE<T>.O('G', 0, 0, anrmto, anrm, n, 1, alpha.AsArray2DFrom(0, n), out _);
            if (ilbscl)
                VE<T>.O('G', 0, 0, bnrmto, bnrm, n, 1, beta.AsArray2DFrom(0, n), out _);
        }

        static void SetIdentity(int n, Array2D<Complex<T>> v)
        {
            for (int j = 0; j < n; j++)
                for (int i = 0; i < n; i++)
                    v[i, j] = i == j ? Complex<T>.One : Complex<T>.Zero;
        }

        /// <summary>Scales each column of v so that its largest component has |re| + |im| = 1.</summary>
        static void NormalizeColumns(int n, Array2D<Complex<T>> v, Real<T> smlnum)
        {
            for (int j = 0; j < n; j++)
            {
                Real<T> temp = Real<T>.Zero;
                for (int i = 0; i < n; i++)
                    temp = Real<T>.Max(temp, Abs1(v[i, j]));
                if (temp < smlnum)
                    continue;
                Complex<T> scale = Cx(Real<T>.One / temp);
                for (int i = 0; i < n; i++)
                    v[i, j] = scale * v[i, j];
            }
        }

        /// <summary>ZGGBAK with job 'P': the row exchanges of ZGGBAL undone on the rows of v (the scale of the side).</summary>
        static void Ggbak(int n, int ilo, int ihi, int[] scale, Array2D<Complex<T>> v)
        {
            Action<int> exchange = i =>
            {
                int k = scale[i - 1];
                if (k == i) return;
                for (int j = 0; j < n; j++) { var t = v[i - 1, j]; v[i - 1, j] = v[k - 1, j]; v[k - 1, j] = t; }
            };
            for (int i = ilo - 1; i >= 1; i--) exchange(i);
            for (int i = ihi + 1; i <= n; i++) exchange(i);
        }

        /// <summary>
        /// ZGGBAL with job 'P': permutes the rows and columns of the pair to isolate eigenvalues; ilo and ihi
        /// (one-based) bound the rest, and lscale and rscale hold the one-based row and column exchanged into each
        /// position outside it (its own position inside).
        /// </summary>
        static void Ggbal(int n, Array2D<Complex<T>> a, Array2D<Complex<T>> b, out int ilo, out int ihi, int[] lscale, int[] rscale)
        {
            int k = 1, l = n;
            ilo = 1;
            ihi = n;
            if (n == 0)
                return;
            if (n == 1)
            {
                lscale[0] = 1;
                rscale[0] = 1;
                return;
            }
            Func<int, int, bool> nonzero = (i, j) => !a[i - 1, j - 1].IsZero || !b[i - 1, j - 1].IsZero;
            while (true)
            {
                // A row with no nonzero off the diagonal in columns 1..l moves to the bottom.
                int row = 0;
                for (int i = l; i >= 1 && row == 0; i--)
                {
                    bool isolated = true;
                    for (int j = 1; j <= l && isolated; j++)
                        if (j != i && nonzero(i, j)) isolated = false;
                    if (isolated) row = i;
                }
                if (row == 0)
                    break;
                Exchange(n, a, b, row, row, l, k, lscale, rscale);
                if (l == 1)
                {
                    ilo = k;
                    ihi = l;
                    return;
                }
                l--;
            }
            while (true)
            {
                // A column whose only nonzero in rows k..l lies on its diagonal moves to the left.
                int col = 0;
                for (int j = k; j <= l && col == 0; j++)
                {
                    bool isolated = true;
                    for (int i = k; i <= l && isolated; i++)
                        if (i != j && nonzero(i, j)) isolated = false;
                    if (isolated) col = j;
                }
                if (col == 0)
                    break;
                Exchange(n, a, b, col, col, k, k, lscale, rscale);
                k++;
            }
            ilo = k;
            ihi = l;
            for (int i = ilo; i <= ihi; i++)
            {
                lscale[i - 1] = i;
                rscale[i - 1] = i;
            }
        }

        /// <summary>Moves row i and column j of the pair to position m (one-based), recording the exchanges.</summary>
        static void Exchange(int n, Array2D<Complex<T>> a, Array2D<Complex<T>> b, int i, int j, int m, int k, int[] lscale, int[] rscale)
        {
            lscale[m - 1] = i;
            if (i != m)
                for (int c = k - 1; c < n; c++)
                {
                    var t = a[i - 1, c]; a[i - 1, c] = a[m - 1, c]; a[m - 1, c] = t;
                    t = b[i - 1, c]; b[i - 1, c] = b[m - 1, c]; b[m - 1, c] = t;
                }
            rscale[m - 1] = j;
            if (j != m)
                for (int r = 0; r < n; r++)
                {
                    var t = a[r, j - 1]; a[r, j - 1] = a[r, m - 1]; a[r, m - 1] = t;
                    t = b[r, j - 1]; b[r, j - 1] = b[r, m - 1]; b[r, m - 1] = t;
                }
        }

        /// <summary>
        /// ZGGHRD: reduces the pair (A, B), B upper triangular, to upper Hessenberg and upper triangular form by
        /// unitary rotations in rows and columns ilo..ihi (one-based), accumulated into q and z on request.
        /// </summary>
        static void Gghrd(bool ilq, bool ilz, int n, int ilo, int ihi, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Array2D<Complex<T>> q, Array2D<Complex<T>> z)
        {
            if (n <= 1)
                return;
            for (int jcol = 0; jcol < n - 1; jcol++)
                for (int jrow = jcol + 1; jrow < n; jrow++)
                    b[jrow, jcol] = Complex<T>.Zero;
            for (int jcol = ilo - 1; jcol <= ihi - 3; jcol++)
            {
                for (int jrow = ihi - 1; jrow >= jcol + 2; jrow--)
                {
                    // Rows jrow-1, jrow rotate to annihilate a(jrow, jcol)...
                    Rotation(a[jrow - 1, jcol], a[jrow, jcol], out Real<T> c, out Complex<T> s, out Complex<T> r);
                    a[jrow - 1, jcol] = r;
                    a[jrow, jcol] = Complex<T>.Zero;
                    RotateRows(n - jcol - 1, a, jrow - 1, jrow, jcol + 1, c, s);
                    RotateRows(n - jrow + 1, b, jrow - 1, jrow, jrow - 1, c, s);
                    if (ilq)
                        RotateColumns(n, q, jrow - 1, jrow, 0, c, s.Conjugate());
                    // ...and columns jrow, jrow-1 to annihilate b(jrow, jrow-1).
                    Rotation(b[jrow, jrow], b[jrow, jrow - 1], out c, out s, out r);
                    b[jrow, jrow] = r;
                    b[jrow, jrow - 1] = Complex<T>.Zero;
                    RotateColumns(ihi, a, jrow, jrow - 1, 0, c, s);
                    RotateColumns(jrow, b, jrow, jrow - 1, 0, c, s);
                    if (ilz)
                        RotateColumns(n, z, jrow, jrow - 1, 0, c, s);
                }
            }
        }

        /// <summary>The element (i, j), one-based.</summary>
        static Complex<T> H(Array2D<Complex<T>> m, int i, int j) { return m[i - 1, j - 1]; }
        static void SetH(Array2D<Complex<T>> m, int i, int j, Complex<T> value) { m[i - 1, j - 1] = value; }

        /// <summary>
        /// ZHGEQZ: the QZ iteration on a Hessenberg-triangular pair (H, T): the eigenvalues alpha/beta (beta real
        /// and nonnegative) and, with schur, the generalized Schur form with the transforms accumulated into q and
        /// z. info = j &gt; 0 when the eigenvalues j+1..n (one-based) converged but not the others.
        /// </summary>
        static void Hgeqz(bool ilschr, bool ilq, bool ilz, int n, int ilo, int ihi, Array2D<Complex<T>> h, Array2D<Complex<T>> t, Array1D<Complex<T>> alpha, Array1D<Complex<T>> beta, Array2D<Complex<T>> q, Array2D<Complex<T>> z, out int info)
        {
            info = 0;
            if (n <= 0)
                return;
            int inn = ihi + 1 - ilo;
            Real<T> safmin = VE<T>.cc('S'), ulp = VE<T>.cc('P');
            Real<T> anorm = HessenbergNorm(inn, h.From(ilo - 1, ilo - 1)), bnorm = HessenbergNorm(inn, t.From(ilo - 1, ilo - 1));
            Real<T> atol = Real<T>.Max(safmin, ulp * anorm), btol = Real<T>.Max(safmin, ulp * bnorm);
            Real<T> ascale = Real<T>.One / Real<T>.Max(safmin, anorm), bscale = Real<T>.One / Real<T>.Max(safmin, bnorm);
            Complex<T> cas = Cx(ascale), cbs = Cx(bscale);
            for (int j = ihi; j < n; j++)
                Standardize(ilschr, ilz, n, j, 0, h, t, z, alpha, beta, safmin);
            if (ihi >= ilo)
            {
                // One-based indices from here on, as in the reference.
                int ilast = ihi, ifrstm, ilastm;
                if (ilschr) { ifrstm = 1; ilastm = n; }
                else { ifrstm = ilo; ilastm = ihi; }
                int iiter = 0;
                var eshift = Complex<T>.Zero;
                int maxit = 30 * (ihi - ilo + 1);
                Real<T> c;
                Complex<T> s, ctemp, r;
                bool converged = false;
                for (int jiter = 1; jiter <= maxit; jiter++)
                {
                    int ifirst = 0;
                    int action; // 0: split off ilast, 1: T(ilast, ilast) = 0, 2: QZ step from ifirst
                    if (ilast == ilo)
                        action = 0;
                    else if (Abs1(H(h, ilast, ilast - 1)) <= atol)
                    {
                        SetH(h, ilast, ilast - 1, Complex<T>.Zero);
                        action = 0;
                    }
                    else if (Modulus(H(t, ilast, ilast)) <= btol)
                    {
                        SetH(t, ilast, ilast, Complex<T>.Zero);
                        action = 1;
                    }
                    else
                    {
                        action = -1;
                        for (int j = ilast - 1; j >= ilo && action < 0; j--)
                        {
                            bool ilazro;
                            if (j == ilo)
                                ilazro = true;
                            else if (Abs1(H(h, j, j - 1)) <= atol)
                            {
                                SetH(h, j, j - 1, Complex<T>.Zero);
                                ilazro = true;
                            }
                            else
                                ilazro = false;
                            if (Modulus(H(t, j, j)) < btol)
                            {
                                SetH(t, j, j, Complex<T>.Zero);
                                bool ilazr2 = false;
                                if (!ilazro && Abs1(H(h, j, j - 1)) * (ascale * Abs1(H(h, j + 1, j))) <= Abs1(H(h, j, j)) * (ascale * atol))
                                    ilazr2 = true;
                                if (ilazro || ilazr2)
                                {
                                    // The zero of T splits a 1x1 block off at the top of the block.
                                    action = 1;
                                    for (int jch = j; jch <= ilast - 1; jch++)
                                    {
                                        Rotation(H(h, jch, jch), H(h, jch + 1, jch), out c, out s, out r);
                                        SetH(h, jch, jch, r);
                                        SetH(h, jch + 1, jch, Complex<T>.Zero);
                                        RotateRows(ilastm - jch, h, jch - 1, jch, jch, c, s);
                                        RotateRows(ilastm - jch, t, jch - 1, jch, jch, c, s);
                                        if (ilq)
                                            RotateColumns(n, q, jch - 1, jch, 0, c, s.Conjugate());
                                        if (ilazr2)
                                            SetH(h, jch, jch - 1, H(h, jch, jch - 1) * Cx(c));
                                        ilazr2 = false;
                                        if (Abs1(H(t, jch + 1, jch + 1)) >= btol)
                                        {
                                            if (jch + 1 >= ilast)
                                                action = 0;
                                            else
                                            {
                                                ifirst = jch + 1;
                                                action = 2;
                                            }
                                            break;
                                        }
                                        SetH(t, jch + 1, jch + 1, Complex<T>.Zero);
                                    }
                                }
                                else
                                {
                                    // Only T(j, j) is zero: the zero is chased down to T(ilast, ilast).
                                    for (int jch = j; jch <= ilast - 1; jch++)
                                    {
                                        Rotation(H(t, jch, jch + 1), H(t, jch + 1, jch + 1), out c, out s, out r);
                                        SetH(t, jch, jch + 1, r);
                                        SetH(t, jch + 1, jch + 1, Complex<T>.Zero);
                                        if (jch < ilastm - 1)
                                            RotateRows(ilastm - jch - 1, t, jch - 1, jch, jch + 1, c, s);
                                        RotateRows(ilastm - jch + 2, h, jch - 1, jch, jch - 2, c, s);
                                        if (ilq)
                                            RotateColumns(n, q, jch - 1, jch, 0, c, s.Conjugate());
                                        Rotation(H(h, jch + 1, jch), H(h, jch + 1, jch - 1), out c, out s, out r);
                                        SetH(h, jch + 1, jch, r);
                                        SetH(h, jch + 1, jch - 1, Complex<T>.Zero);
                                        RotateColumns(jch + 1 - ifrstm, h, jch - 1, jch - 2, ifrstm - 1, c, s);
                                        RotateColumns(jch - ifrstm, t, jch - 1, jch - 2, ifrstm - 1, c, s);
                                        if (ilz)
                                            RotateColumns(n, z, jch - 1, jch - 2, 0, c, s);
                                    }
                                    action = 1;
                                }
                            }
                            else if (ilazro)
                            {
                                ifirst = j;
                                action = 2;
                            }
                        }
                        if (action < 0)
                        {
                            info = 2 * n + 1;
                            return;
                        }
                    }
                    if (action == 1)
                    {
                        // T(ilast, ilast) = 0: H(ilast, ilast-1) is cleared to split off a 1x1 block.
                        Rotation(H(h, ilast, ilast), H(h, ilast, ilast - 1), out c, out s, out r);
                        SetH(h, ilast, ilast, r);
                        SetH(h, ilast, ilast - 1, Complex<T>.Zero);
                        RotateColumns(ilast - ifrstm, h, ilast - 1, ilast - 2, ifrstm - 1, c, s);
                        RotateColumns(ilast - ifrstm, t, ilast - 1, ilast - 2, ifrstm - 1, c, s);
                        if (ilz)
                            RotateColumns(n, z, ilast - 1, ilast - 2, 0, c, s);
                        action = 0;
                    }
                    if (action == 0)
                    {
                        Standardize(ilschr, ilz, n, ilast - 1, ifrstm - 1, h, t, z, alpha, beta, safmin);
                        ilast--;
                        if (ilast < ilo)
                        {
                            converged = true;
                            break;
                        }
                        iiter = 0;
                        eshift = Complex<T>.Zero;
                        if (!ilschr)
                        {
                            ilastm = ilast;
                            if (ifrstm > ilast)
                                ifrstm = ilo;
                        }
                        continue;
                    }
                    // A QZ step on rows and columns ifirst..ilast.
                    iiter++;
                    if (!ilschr)
                        ifrstm = ifirst;
                    Complex<T> shift;
                    if (iiter % 10 != 0)
                    {
                        // The Wilkinson shift: the eigenvalue of the bottom 2x2 block of A·inv(B) nearest the corner.
                        Complex<T> u12 = (cbs * H(t, ilast - 1, ilast)) / (cbs * H(t, ilast, ilast));
                        Complex<T> ad11 = (cas * H(h, ilast - 1, ilast - 1)) / (cbs * H(t, ilast - 1, ilast - 1));
                        Complex<T> ad21 = (cas * H(h, ilast, ilast - 1)) / (cbs * H(t, ilast - 1, ilast - 1));
                        Complex<T> ad12 = (cas * H(h, ilast - 1, ilast)) / (cbs * H(t, ilast, ilast));
                        Complex<T> ad22 = (cas * H(h, ilast, ilast)) / (cbs * H(t, ilast, ilast));
                        Complex<T> abi22 = ad22 - u12 * ad21;
                        Complex<T> abi12 = ad12 - u12 * ad11;
                        shift = abi22;
                        ctemp = Complex<T>.Sqrt(abi12) * Complex<T>.Sqrt(ad21);
                        Real<T> temp = Abs1(ctemp);
                        if (!ctemp.IsZero)
                        {
                            Complex<T> x = Cx(0.5) * (ad11 - shift);
                            Real<T> temp2 = Abs1(x);
                            temp = Real<T>.Max(temp, temp2);
                            Complex<T> xs = x / Cx(temp), cs = ctemp / Cx(temp);
                            Complex<T> y = Cx(temp) * Complex<T>.Sqrt(xs * xs + cs * cs);
                            if (temp2 > Real<T>.Zero)
                            {
                                Complex<T> xn = x / Cx(temp2);
                                if ((Real<T>)xn.Re * y.Re + (Real<T>)xn.Im * y.Im < Real<T>.Zero)
                                    y = -y;
                            }
                            shift = shift - ctemp * (ctemp / (x + y));
                        }
                    }
                    else
                    {
                        // An exceptional shift.
                        if (iiter % 20 == 0 && bscale * Abs1(H(t, ilast, ilast)) > safmin)
                            eshift = eshift + (cas * H(h, ilast, ilast)) / (cbs * H(t, ilast, ilast));
                        else
                            eshift = eshift + (cas * H(h, ilast, ilast - 1)) / (cbs * H(t, ilast - 1, ilast - 1));
                        shift = eshift;
                    }
                    // Two consecutive small subdiagonals allow the sweep to start further down.
                    int istart = ifirst;
                    ctemp = cas * H(h, ifirst, ifirst) - shift * (cbs * H(t, ifirst, ifirst));
                    for (int j = ilast - 1; j >= ifirst + 1; j--)
                    {
                        Complex<T> cj = cas * H(h, j, j) - shift * (cbs * H(t, j, j));
                        Real<T> temp = Abs1(cj), temp2 = ascale * Abs1(H(h, j + 1, j));
                        Real<T> tempr = Real<T>.Max(temp, temp2);
                        if (tempr < Real<T>.One && !tempr.IsZero)
                        {
                            temp = temp / tempr;
                            temp2 = temp2 / tempr;
                        }
                        if (Abs1(H(h, j, j - 1)) * temp2 <= temp * atol)
                        {
                            istart = j;
                            ctemp = cj;
                            break;
                        }
                    }
                    Rotation(ctemp, cas * H(h, istart + 1, istart), out c, out s, out _);
                    for (int j = istart; j <= ilast - 1; j++)
                    {
                        if (j > istart)
                        {
                            Rotation(H(h, j, j - 1), H(h, j + 1, j - 1), out c, out s, out r);
                            SetH(h, j, j - 1, r);
                            SetH(h, j + 1, j - 1, Complex<T>.Zero);
                        }
                        Complex<T> cc = Cx(c), sc = s.Conjugate();
                        for (int jc = j; jc <= ilastm; jc++)
                        {
                            Complex<T> hj = H(h, j, jc), hj1 = H(h, j + 1, jc);
                            SetH(h, j, jc, cc * hj + s * hj1);
                            SetH(h, j + 1, jc, -sc * hj + cc * hj1);
                            Complex<T> tj = H(t, j, jc), tj1 = H(t, j + 1, jc);
                            SetH(t, j, jc, cc * tj + s * tj1);
                            SetH(t, j + 1, jc, -sc * tj + cc * tj1);
                        }
                        if (ilq)
                            for (int jr = 1; jr <= n; jr++)
                            {
                                Complex<T> qj = H(q, jr, j), qj1 = H(q, jr, j + 1);
                                SetH(q, jr, j, cc * qj + sc * qj1);
                                SetH(q, jr, j + 1, -s * qj + cc * qj1);
                            }
                        Rotation(H(t, j + 1, j + 1), H(t, j + 1, j), out c, out s, out r);
                        SetH(t, j + 1, j + 1, r);
                        SetH(t, j + 1, j, Complex<T>.Zero);
                        cc = Cx(c);
                        sc = s.Conjugate();
                        for (int jr = ifrstm; jr <= Math.Min(j + 2, ilast); jr++)
                        {
                            Complex<T> h1 = H(h, jr, j + 1), h0 = H(h, jr, j);
                            SetH(h, jr, j + 1, cc * h1 + s * h0);
                            SetH(h, jr, j, -sc * h1 + cc * h0);
                        }
                        for (int jr = ifrstm; jr <= j; jr++)
                        {
                            Complex<T> t1 = H(t, jr, j + 1), t0 = H(t, jr, j);
                            SetH(t, jr, j + 1, cc * t1 + s * t0);
                            SetH(t, jr, j, -sc * t1 + cc * t0);
                        }
                        if (ilz)
                            for (int jr = 1; jr <= n; jr++)
                            {
                                Complex<T> z1 = H(z, jr, j + 1), z0 = H(z, jr, j);
                                SetH(z, jr, j + 1, cc * z1 + s * z0);
                                SetH(z, jr, j, -sc * z1 + cc * z0);
                            }
                    }
                }
                if (!converged)
                {
                    info = ilast;
                    return;
                }
            }
            for (int j = 0; j < ilo - 1; j++)
                Standardize(ilschr, ilz, n, j, 0, h, t, z, alpha, beta, safmin);
        }

        /// <summary>
        /// Makes T(j, j) (zero-based) real and nonnegative by a unitary scaling of column j (rows first on, all
        /// rows of z), and records alpha(j) = H(j, j), beta(j) = T(j, j).
        /// </summary>
        static void Standardize(bool ilschr, bool ilz, int n, int j, int first, Array2D<Complex<T>> h, Array2D<Complex<T>> t, Array2D<Complex<T>> z, Array1D<Complex<T>> alpha, Array1D<Complex<T>> beta, Real<T> safmin)
        {
            Real<T> absb = Modulus(t[j, j]);
            if (absb > safmin)
            {
                Complex<T> signbc = (t[j, j] / Cx(absb)).Conjugate();
                t[j, j] = Cx(absb);
                if (ilschr)
                {
                    for (int i = first; i < j; i++) t[i, j] = signbc * t[i, j];
                    for (int i = first; i <= j; i++) h[i, j] = signbc * h[i, j];
                }
                else
                    h[j, j] = h[j, j] * signbc;
                if (ilz)
                    for (int i = 0; i < n; i++) z[i, j] = signbc * z[i, j];
            }
            else
                t[j, j] = Complex<T>.Zero;
            alpha[j] = h[j, j];
            beta[j] = t[j, j];
        }

        /// <summary>ZLANHS('F'): the Frobenius norm of the upper Hessenberg part of an n-by-n matrix.</summary>
        static Real<T> HessenbergNorm(int n, Array2D<Complex<T>> a)
        {
            T scale = Operations<T>.Zero, sumsq = Operations<T>.One;
            for (int j = 0; j < n; j++)
                VE<T>.Z(Math.Min(n, j + 2), (ArraySlice<Complex<T>>)a.Column(j), ref scale, ref sumsq);
            return (Real<T>)scale * Real<T>.Sqrt(sumsq);
        }

        /// <summary>
        /// ZTGEVC with howmny 'B': the left and/or right eigenvectors of the upper triangular pair (S, P), P with a
        /// real diagonal, multiplied into the matrices vl and vr (which hold Q and Z), each scaled so that its
        /// largest component has |re| + |im| = 1.
        /// </summary>
        static void Tgevc(bool compl, bool compr, int n, Array2D<Complex<T>> s, Array2D<Complex<T>> p, Array2D<Complex<T>> vl, Array2D<Complex<T>> vr)
        {
            if (n == 0)
                return;
            T unfl = VE<T>.cc('S'), ovfl = (Real<T>.One / unfl).Value;
            VE<T>.O(ref unfl, ref ovfl);
            Real<T> safmin = unfl, ulp = VE<T>.cc('P');
            Real<T> small = safmin * Real<T>.FromInt(n) / ulp, big = Real<T>.One / small;
            Real<T> bignum = Real<T>.One / (safmin * Real<T>.FromInt(n));
            var rwork = new Real<T>[2 * n];
            for (int i = 0; i < 2 * n; i++) rwork[i] = Real<T>.Zero;
            Real<T> anorm = Abs1(s[0, 0]), bnorm = Abs1(p[0, 0]);
            for (int j = 1; j < n; j++)
            {
                for (int i = 0; i < j; i++)
                {
                    rwork[j] = rwork[j] + Abs1(s[i, j]);
                    rwork[n + j] = rwork[n + j] + Abs1(p[i, j]);
                }
                anorm = Real<T>.Max(anorm, rwork[j] + Abs1(s[j, j]));
                bnorm = Real<T>.Max(bnorm, rwork[n + j] + Abs1(p[j, j]));
            }
            Real<T> ascale = Real<T>.One / Real<T>.Max(anorm, safmin), bscale = Real<T>.One / Real<T>.Max(bnorm, safmin);
            var work = new Complex<T>[2 * n];
            if (compl)
            {
                for (int je = 0; je < n; je++)
                {
                    if (Abs1(s[je, je]) <= safmin && Real<T>.Abs(p[je, je].Re) <= safmin)
                    {
                        // A singular pencil: a unit eigenvector.
                        for (int jr = 0; jr < n; jr++)
                            vl[jr, je] = Complex<T>.Zero;
                        vl[je, je] = Complex<T>.One;
                        continue;
                    }
                    Coefficients(s[je, je], p[je, je].Re, ascale, bscale, anorm, bnorm, safmin, small, big, out Real<T> acoeff, out Complex<T> bcoeff);
                    Real<T> acoefa = Real<T>.Abs(acoeff), bcoefa = Abs1(bcoeff), xmax = Real<T>.One;
                    Complex<T> ca = Cx(acoeff);
                    for (int jr = 0; jr < n; jr++)
                        work[jr] = Complex<T>.Zero;
                    work[je] = Complex<T>.One;
                    Real<T> dmin = Real<T>.Max(Real<T>.Max(ulp * acoefa * anorm, ulp * bcoefa * bnorm), safmin);
                    // The triangular solve of (a·S - b·P)ᴴ·y = 0, by rows.
                    for (int j = je + 1; j < n; j++)
                    {
                        Real<T> temp = Real<T>.One / xmax;
                        if (acoefa * rwork[j] + bcoefa * rwork[n + j] > bignum * temp)
                        {
                            for (int jr = je; jr < j; jr++)
                                work[jr] = Cx(temp) * work[jr];
                            xmax = Real<T>.One;
                        }
                        Complex<T> suma = Complex<T>.Zero, sumb = Complex<T>.Zero;
                        for (int jr = je; jr < j; jr++)
                        {
                            suma = suma + s[jr, j].Conjugate() * work[jr];
                            sumb = sumb + p[jr, j].Conjugate() * work[jr];
                        }
                        Complex<T> sum = ca * suma - bcoeff.Conjugate() * sumb;
                        Complex<T> d = (ca * s[j, j] - bcoeff * p[j, j]).Conjugate();
                        if (Abs1(d) <= dmin)
                            d = Cx(dmin);
                        if (Abs1(d) < Real<T>.One && Abs1(sum) >= bignum * Abs1(d))
                        {
                            temp = Real<T>.One / Abs1(sum);
                            for (int jr = je; jr < j; jr++)
                                work[jr] = Cx(temp) * work[jr];
                            xmax = temp * xmax;
                            sum = Cx(temp) * sum;
                        }
                        work[j] = -sum / d;
                        xmax = Real<T>.Max(xmax, Abs1(work[j]));
                    }
                    for (int i = 0; i < n; i++)
                    {
                        Complex<T> sum = Complex<T>.Zero;
                        for (int k = je; k < n; k++) sum = sum + vl[i, k] * work[k];
                        work[n + i] = sum;
                    }
                    ScaleInto(n, work, n, vl, je, safmin);
                }
            }
            if (compr)
            {
                for (int je = n - 1; je >= 0; je--)
                {
                    if (Abs1(s[je, je]) <= safmin && Real<T>.Abs(p[je, je].Re) <= safmin)
                    {
                        for (int jr = 0; jr < n; jr++)
                            vr[jr, je] = Complex<T>.Zero;
                        vr[je, je] = Complex<T>.One;
                        continue;
                    }
                    Coefficients(s[je, je], p[je, je].Re, ascale, bscale, anorm, bnorm, safmin, small, big, out Real<T> acoeff, out Complex<T> bcoeff);
                    Real<T> acoefa = Real<T>.Abs(acoeff), bcoefa = Abs1(bcoeff);
                    Complex<T> ca = Cx(acoeff);
                    for (int jr = 0; jr < n; jr++)
                        work[jr] = Complex<T>.Zero;
                    Real<T> dmin = Real<T>.Max(Real<T>.Max(ulp * acoefa * anorm, ulp * bcoefa * bnorm), safmin);
                    // The triangular solve of (a·S - b·P)·x = 0, by columns.
                    for (int jr = 0; jr < je; jr++)
                        work[jr] = ca * s[jr, je] - bcoeff * p[jr, je];
                    work[je] = Complex<T>.One;
                    for (int j = je - 1; j >= 0; j--)
                    {
                        Complex<T> d = ca * s[j, j] - bcoeff * p[j, j];
                        if (Abs1(d) <= dmin)
                            d = Cx(dmin);
                        if (Abs1(d) < Real<T>.One && Abs1(work[j]) >= bignum * Abs1(d))
                        {
                            Real<T> temp = Real<T>.One / Abs1(work[j]);
                            for (int jr = 0; jr <= je; jr++)
                                work[jr] = Cx(temp) * work[jr];
                        }
                        work[j] = -work[j] / d;
                        if (j > 0)
                        {
                            if (Abs1(work[j]) > Real<T>.One)
                            {
                                Real<T> temp = Real<T>.One / Abs1(work[j]);
                                if (acoefa * rwork[j] + bcoefa * rwork[n + j] >= bignum * temp)
                                    for (int jr = 0; jr <= je; jr++)
                                        work[jr] = Cx(temp) * work[jr];
                            }
                            Complex<T> cwa = ca * work[j], cwb = bcoeff * work[j];
                            for (int jr = 0; jr < j; jr++)
                                work[jr] = work[jr] + cwa * s[jr, j] - cwb * p[jr, j];
                        }
                    }
                    for (int i = 0; i < n; i++)
                    {
                        Complex<T> sum = Complex<T>.Zero;
                        for (int k = 0; k <= je; k++) sum = sum + vr[i, k] * work[k];
                        work[n + i] = sum;
                    }
                    ScaleInto(n, work, n, vr, je, safmin);
                }
            }
        }

        /// <summary>The coefficients a (real) and b of a·S - b·P for one eigenvalue of ZTGEVC, scaled against underflow.</summary>
        static void Coefficients(Complex<T> sjj, Real<T> pjj, Real<T> ascale, Real<T> bscale, Real<T> anorm, Real<T> bnorm, Real<T> safmin, Real<T> small, Real<T> big, out Real<T> acoeff, out Complex<T> bcoeff)
        {
            Real<T> temp = Real<T>.One / Real<T>.Max(Real<T>.Max(Abs1(sjj) * ascale, Real<T>.Abs(pjj) * bscale), safmin);
            Complex<T> salpha = Cx(temp) * sjj * Cx(ascale);
            Real<T> sbeta = (temp * pjj) * bscale;
            acoeff = sbeta * ascale;
            bcoeff = salpha * Cx(bscale);
            bool lsa = Real<T>.Abs(sbeta) >= safmin && Real<T>.Abs(acoeff) < small;
            bool lsb = Abs1(salpha) >= safmin && Abs1(bcoeff) < small;
            Real<T> scale = Real<T>.One;
            if (lsa)
                scale = (small / Real<T>.Abs(sbeta)) * Real<T>.Min(anorm, big);
            if (lsb)
                scale = Real<T>.Max(scale, (small / Abs1(salpha)) * Real<T>.Min(bnorm, big));
            if (lsa || lsb)
            {
                scale = Real<T>.Min(scale, Real<T>.One / (safmin * Real<T>.Max(Real<T>.One, Real<T>.Max(Real<T>.Abs(acoeff), Abs1(bcoeff)))));
                acoeff = lsa ? ascale * (scale * sbeta) : scale * acoeff;
                bcoeff = lsb ? Cx(bscale) * (Cx(scale) * salpha) : Cx(scale) * bcoeff;
            }
        }

        /// <summary>Copies work[n..2n) into column col of v scaled so its largest |re| + |im| is 1 (all zero when it vanishes).</summary>
        static void ScaleInto(int n, Complex<T>[] work, int offset, Array2D<Complex<T>> v, int col, Real<T> safmin)
        {
            Real<T> xmax = Real<T>.Zero;
            for (int jr = 0; jr < n; jr++)
                xmax = Real<T>.Max(xmax, Abs1(work[offset + jr]));
            Complex<T> scale = xmax > safmin ? Cx(Real<T>.One / xmax) : Complex<T>.Zero;
            for (int jr = 0; jr < n; jr++)
                v[jr, col] = scale * work[offset + jr];
        }

        /// <summary>
        /// DGGEV: the generalized eigenvalues (alphar + i·alphai)/beta of a pair of real matrices, complex conjugate
        /// pairs consecutive with the positive imaginary part first, and on request the left and right eigenvectors
        /// (a pair's vector as real and imaginary parts in two columns), each scaled so that its largest component
        /// has |re| + |im| = 1. The problem is solved in complex arithmetic (ZGGEV) and the eigenvalues whose
        /// conjugate is also found, much closer than their own imaginary part, are taken as pairs.
        /// </summary>
        public static void Ggev(char jobvl, char jobvr, int n, Array2D<T> a, Array2D<T> b, Array1D<T> alphar, Array1D<T> alphai, Array1D<T> beta, Array2D<T> vl, Array2D<T> vr, out int info)
        {
            info = 0;
            bool ilvl = jobvl == 'V', ilvr = jobvr == 'V';
            if (!ilvl && jobvl != 'N') info = -1;
            else if (!ilvr && jobvr != 'N') info = -2;
            else if (n < 0) info = -3;
            else if (a.LeadingDimension < Math.Max(1, n)) info = -5;
            else if (b.LeadingDimension < Math.Max(1, n)) info = -7;
            else if (vl.LeadingDimension < 1 || (ilvl && vl.LeadingDimension < n)) info = -12;
            else if (vr.LeadingDimension < 1 || (ilvr && vr.LeadingDimension < n)) info = -14;
            if (info != 0) { Kernel<T>.Report("DGGEV", info); return; }
            if (n == 0) return;
            var ac = new Array2D<Complex<T>>(n, n);
            var bc = new Array2D<Complex<T>>(n, n);
            for (int j = 0; j < n; j++)
                for (int i = 0; i < n; i++)
                {
                    ac[i, j] = new Complex<T>(a[i, j]);
                    bc[i, j] = new Complex<T>(b[i, j]);
                }
            var calpha = new Array1D<Complex<T>>(n);
            var cbeta = new Array1D<Complex<T>>(n);
            var cvl = new Array2D<Complex<T>>(ilvl ? n : 1, ilvl ? n : 1);
            var cvr = new Array2D<Complex<T>>(ilvr ? n : 1, ilvr ? n : 1);
            GeneralizedEigen(ilvl, ilvr, n, ac, bc, calpha, cbeta, cvl, cvr, out info);
            // The Schur forms are returned in a and b, as DGGEV does (their real parts).
            for (int j = 0; j < n; j++)
                for (int i = 0; i < n; i++)
                {
                    a[i, j] = ac[i, j].Re;
                    b[i, j] = bc[i, j].Re;
                }
            var partner = new int[n];
            for (int j = 0; j < n; j++)
                partner[j] = -1;
            Real<T> zero = Real<T>.Zero;
            for (int j = 0; j < n; j++)
            {
                if (partner[j] >= 0 || (Real<T>)calpha[j].Im <= zero || (Real<T>)cbeta[j].Re <= zero)
                    continue;
                int best = -1;
                Real<T> bestDistance = zero;
                for (int k = 0; k < n; k++)
                {
                    if (k == j || partner[k] >= 0 || (Real<T>)calpha[k].Im >= zero || (Real<T>)cbeta[k].Re <= zero)
                        continue;
                    Real<T> distance = Modulus(calpha[k] * new Complex<T>(cbeta[j].Re) - calpha[j].Conjugate() * new Complex<T>(cbeta[k].Re));
                    if (best < 0 || distance < bestDistance)
                    {
                        bestDistance = distance;
                        best = k;
                    }
                }
                if (best >= 0 && bestDistance <= 0.1 * (Real<T>)calpha[j].Im * cbeta[best].Re)
                {
                    partner[j] = best;
                    partner[best] = j;
                }
            }
            var done = new bool[n];
            int position = 0;
            for (int j = 0; j < n; j++)
            {
                if (done[j])
                    continue;
                int k = partner[j];
                if (k < 0)
                {
                    alphar[position] = calpha[j].Re;
                    alphai[position] = Operations<T>.Zero;
                    beta[position] = cbeta[j].Re;
                    if (ilvl)
                        RealVector(n, cvl.Column(j), vl.Column(position));
                    if (ilvr)
                        RealVector(n, cvr.Column(j), vr.Column(position));
                    done[j] = true;
                    position++;
                    continue;
                }
                int upper = (Real<T>)calpha[j].Im > zero ? j : k;
                int lower = upper == j ? k : j;
                Real<T> b0 = cbeta[upper].Re;
                Complex<T> other = calpha[lower] * Cx(b0 / cbeta[lower].Re);
                Real<T> re = 0.5 * ((Real<T>)calpha[upper].Re + other.Re), im = 0.5 * ((Real<T>)calpha[upper].Im - other.Im);
                alphar[position] = re;
                alphai[position] = im;
                beta[position] = b0;
                alphar[position + 1] = re;
                alphai[position + 1] = -im;
                beta[position + 1] = b0;
                if (ilvl)
                    SplitVector(n, cvl.Column(upper), vl.Column(position), vl.Column(position + 1));
                if (ilvr)
                    SplitVector(n, cvr.Column(upper), vr.Column(position), vr.Column(position + 1));
                done[j] = done[k] = true;
                position += 2;
            }
        }

        /// <summary>The real vector of a real eigenvalue: v turned to a real phase, largest |component| 1.</summary>
        static void RealVector(int n, Array1D<Complex<T>> v, Array1D<T> x)
        {
            int kmax = 0;
            for (int i = 1; i < n; i++)
                if (Modulus(v[i]) > Modulus(v[kmax]))
                    kmax = i;
            Real<T> absk = Modulus(v[kmax]);
            Complex<T> phase = absk > Real<T>.Zero ? v[kmax].Conjugate() / Cx(absk) : Complex<T>.One;
            Real<T> xmax = Real<T>.Zero;
            for (int i = 0; i < n; i++)
            {
                x[i] = (v[i] * phase).Re;
                xmax = Real<T>.Max(xmax, Real<T>.Abs(x[i]));
            }
            if (xmax > Real<T>.Zero)
                for (int i = 0; i < n; i++)
                    x[i] = (Real<T>)x[i] / xmax;
        }

        /// <summary>The vector of a complex pair in two real columns, scaled so its largest |re| + |im| is 1.</summary>
        static void SplitVector(int n, Array1D<Complex<T>> v, Array1D<T> re, Array1D<T> im)
        {
            Real<T> xmax = Real<T>.Zero;
            for (int i = 0; i < n; i++)
                xmax = Real<T>.Max(xmax, Abs1(v[i]));
            Real<T> scale = xmax > Real<T>.Zero ? Real<T>.One / xmax : Real<T>.One;
            for (int i = 0; i < n; i++)
            {
                re[i] = (Real<T>)v[i].Re * scale;
                im[i] = (Real<T>)v[i].Im * scale;
            }
        }
    }
}
