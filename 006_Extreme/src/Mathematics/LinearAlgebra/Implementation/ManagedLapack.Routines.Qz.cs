using System;
using Extreme.Collections;
using HY = Extreme.HY;
using SKB = Extreme.SKB;

// The generalized nonsymmetric eigenvalue problems of the managed decomposition operations (ZGGEV, DGGEV), which no
// file holds: the pair is permuted (ZGGBAL), B made triangular, the pair reduced to Hessenberg-triangular form
// (ZGGHRD), the generalized Schur form found by the single-shift QZ iteration (ZHGEQZ) and the eigenvectors of the
// triangular pair back-transformed (ZTGEVC, ZGGBAK). The real problem is solved through the complex one, its conjugate
// eigenvalues gathered into pairs.
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public sealed partial class ManagedLapack
    {
        internal static partial class Routines
        {
            static double Abs1(Complex<double> z) { return Math.Abs(z.Re) + Math.Abs(z.Im); }

            /// <summary>ZROT on the rows i and k of m, from column start on (count elements).</summary>
            static void RotateRows(int count, Array2D<Complex<double>> m, int i, int k, int start, double c, Complex<double> s)
            {
                if (count > 0)
                    SKB.O(count, m.RowFrom(i, start), m.RowFrom(k, start), c, s);
            }

            /// <summary>ZROT on the columns j and k of m, from row start on (count elements).</summary>
            static void RotateColumns(int count, Array2D<Complex<double>> m, int j, int k, int start, double c, Complex<double> s)
            {
                if (count > 0)
                    SKB.O(count, (ArraySlice<Complex<double>>)m.ColumnFrom(start, j), (ArraySlice<Complex<double>>)m.ColumnFrom(start, k), c, s);
            }

            /// <summary>
            /// ZGGEV: the generalized eigenvalues alpha/beta and, on request, the left (yᴴ·A = λ·yᴴ·B) and right
            /// (A·x = λ·B·x) eigenvectors of a pair of complex matrices, each scaled so its largest component has
            /// |re| + |im| = 1. lwork = -1 reports the workspace size.
            /// </summary>
            public static void zggev(char jobvl, char jobvr, int n, Array2D<Complex<double>> a, Array2D<Complex<double>> b, Array1D<Complex<double>> alpha, Array1D<Complex<double>> beta, Array2D<Complex<double>> vl, Array2D<Complex<double>> vr, Array1D<Complex<double>> work, int lwork, Array1D<double> rwork, out int info)
            {
                info = 0;
                bool ilvl = jobvl == 'V', ilvr = jobvr == 'V', query = lwork == -1;
                if (!ilvl && jobvl != 'N')
                    info = -1;
                else if (!ilvr && jobvr != 'N')
                    info = -2;
                else if (n < 0)
                    info = -3;
                else if (a.LeadingDimension < Math.Max(1, n))
                    info = -5;
                else if (b.LeadingDimension < Math.Max(1, n))
                    info = -7;
                else if (vl.LeadingDimension < 1 || (ilvl && vl.LeadingDimension < n))
                    info = -11;
                else if (vr.LeadingDimension < 1 || (ilvr && vr.LeadingDimension < n))
                    info = -13;
                int lwkmin = Math.Max(1, 2 * n), lwkopt = lwkmin;
                if (info == 0)
                {
                    lwkopt = Math.Max(lwkopt, n + n * ILAENV(1, "ZGEQRF", " ", n, 1, n, 0));
                    work[0] = new Complex<double>(lwkopt);
                    if (lwork < lwkmin && !query)
                        info = -15;
                }
                if (info != 0)
                {
                    ReportError("ZGGEV ", -info);
                    return;
                }
                if (query || n == 0)
                    return;
                GeneralizedEigen(ilvl, ilvr, n, a, b, alpha, beta, vl, vr, out info);
                work[0] = new Complex<double>(lwkopt);
            }

            /// <summary>The computation of ZGGEV once the arguments are checked.</summary>
            static void GeneralizedEigen(bool ilvl, bool ilvr, int n, Array2D<Complex<double>> a, Array2D<Complex<double>> b, Array1D<Complex<double>> alpha, Array1D<Complex<double>> beta, Array2D<Complex<double>> vl, Array2D<Complex<double>> vr, out int info)
            {
                info = 0;
                bool ilv = ilvl || ilvr;
                var ops = Ops;
                int ierr;
                double eps = HY.O('E') * HY.O('B'), smlnum = HY.O('S'), bignum = 1 / smlnum;
                HY.O(ref smlnum, ref bignum);
                smlnum = Math.Sqrt(smlnum) / eps;
                bignum = 1 / smlnum;
                var rnorm = new Array1D<double>(Math.Max(1, n));
                double anrm = A.VE<double>.O(MatrixNorm.Maximum, n, n, a, rnorm), anrmto = 0;
                bool ilascl = false;
                if (anrm > 0 && anrm < smlnum) { anrmto = smlnum; ilascl = true; }
                else if (anrm > bignum) { anrmto = bignum; ilascl = true; }
                if (ilascl)
                    A.VE<double>.O('G', 0, 0, anrm, anrmto, n, n, a, out ierr);
                double bnrm = A.VE<double>.O(MatrixNorm.Maximum, n, n, b, rnorm), bnrmto = 0;
                bool ilbscl = false;
                if (bnrm > 0 && bnrm < smlnum) { bnrmto = smlnum; ilbscl = true; }
                else if (bnrm > bignum) { bnrmto = bignum; ilbscl = true; }
                if (ilbscl)
                    A.VE<double>.O('G', 0, 0, bnrm, bnrmto, n, n, b, out ierr);
                var lscale = new Array1D<double>(n);
                var rscale = new Array1D<double>(n);
                int ilo, ihi;
                ZGGBAL(n, a, b, out ilo, out ihi, lscale, rscale);
                // B is made upper triangular by a QR factorization of its active block, applied to A as well.
                int irows = ihi + 1 - ilo, icols = ilv ? n + 1 - ilo : irows;
                var tau = new Array1D<Complex<double>>(Math.Max(1, irows));
                int lw = Math.Max(1, n) * 64;
                var cwork = new Array1D<Complex<double>>(lw);
                HY.V(irows, icols, b.From(ilo - 1, ilo - 1), tau, cwork, lw, out ierr);
                HY.O(MatrixOperationSide.Left, TransposeOperation.ConjugateTranspose, irows, icols, irows, b.From(ilo - 1, ilo - 1), tau, a.From(ilo - 1, ilo - 1), cwork, lw, out ierr);
                if (ilvl)
                {
                    HY.O(MatrixTriangle.Both, n, n, Complex<double>.Zero, Complex<double>.One, vl);
                    if (irows > 1)
                        A.VE<double>.O(MatrixTriangle.Lower, irows - 1, irows - 1, b.From(ilo, ilo - 1), vl.From(ilo, ilo - 1));
                    HY.BB(irows, irows, irows, vl.From(ilo - 1, ilo - 1), tau, cwork, lw, out ierr);
                }
                if (ilvr)
                    HY.O(MatrixTriangle.Both, n, n, Complex<double>.Zero, Complex<double>.One, vr);
                if (ilv)
                    ZGGHRD(ilvl, ilvr, n, ilo, ihi, a, b, vl, vr);
                else
                    ZGGHRD(false, false, irows, 1, irows, a.From(ilo - 1, ilo - 1), b.From(ilo - 1, ilo - 1), vl, vr);
                ZHGEQZ(ilv, ilvl, ilvr, n, ilo, ihi, a, b, alpha, beta, vl, vr, out ierr);
                if (ierr != 0)
                {
                    if (ierr > 0 && ierr <= n)
                        info = ierr;
                    else if (ierr > n && ierr <= 2 * n)
                        info = ierr - n;
                    else
                        info = n + 1;
                }
                else if (ilv)
                {
                    ZTGEVC(ilvl, ilvr, n, a, b, vl, vr);
                    if (ilvl)
                    {
                        SKB.O('P', MatrixOperationSide.Left, n, ilo, ihi, lscale, rscale, n, vl, out ierr);
                        NormalizeColumns(n, vl, smlnum);
                    }
                    if (ilvr)
                    {
                        SKB.O('P', MatrixOperationSide.Right, n, ilo, ihi, lscale, rscale, n, vr, out ierr);
                        NormalizeColumns(n, vr, smlnum);
                    }
                }
                if (ilascl)
                    A.VE<double>.O('G', 0, 0, anrmto, anrm, n, 1, alpha.AsArray2DFrom(0, n), out ierr);
                if (ilbscl)
                    A.VE<double>.O('G', 0, 0, bnrmto, bnrm, n, 1, beta.AsArray2DFrom(0, n), out ierr);
            }

            /// <summary>Scales each column of v so that its largest component has |re| + |im| = 1.</summary>
            static void NormalizeColumns(int n, Array2D<Complex<double>> v, double smlnum)
            {
                for (int j = 0; j < n; j++)
                {
                    double temp = 0;
                    for (int i = 0; i < n; i++)
                        temp = Math.Max(temp, Abs1(v[i, j]));
                    if (temp < smlnum)
                        continue;
                    Ops.MultiplyInPlace(n, 1 / temp, v.Column(j));
                }
            }

            /// <summary>
            /// ZGGBAL with job 'P': permutes the rows and columns of the pair to isolate eigenvalues; ilo and ihi
            /// (one-based) bound the rest, and lscale and rscale hold the one-based row and column exchanged into each
            /// position outside it (1 inside).
            /// </summary>
            static void ZGGBAL(int n, Array2D<Complex<double>> a, Array2D<Complex<double>> b, out int ilo, out int ihi, Array1D<double> lscale, Array1D<double> rscale)
            {
                var ops = Ops;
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
                    // A row whose only nonzero in columns 1..l (if any) lies in column j moves to the bottom.
                    int row = 0, col = 0;
                    for (int i = l; i >= 1 && row == 0; i--)
                    {
                        int first = 0, count = 0;
                        for (int j = 1; j <= l; j++)
                        {
                            if (j == i)
                                continue;
                            if (nonzero(i, j)) { count++; first = j; }
                        }
                        if (count == 0)
                        {
                            row = i;
                            col = i;
                        }
                    }
                    if (row == 0)
                        break;
                    Exchange(n, a, b, row, col, l, k, lscale, rscale);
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
                    int row = 0, col = 0;
                    for (int j = k; j <= l && col == 0; j++)
                    {
                        bool isolated = true;
                        for (int i = k; i <= l; i++)
                        {
                            if (i != j && nonzero(i, j))
                            {
                                isolated = false;
                                break;
                            }
                        }
                        if (isolated)
                        {
                            row = j;
                            col = j;
                        }
                    }
                    if (col == 0)
                        break;
                    Exchange(n, a, b, row, col, k, k, lscale, rscale);
                    k++;
                }
                ilo = k;
                ihi = l;
                for (int i = ilo; i <= ihi; i++)
                {
                    lscale[i - 1] = 1;
                    rscale[i - 1] = 1;
                }
            }

            /// <summary>Moves row i and column j of the pair to position m (one-based), recording the exchanges.</summary>
            static void Exchange(int n, Array2D<Complex<double>> a, Array2D<Complex<double>> b, int i, int j, int m, int k, Array1D<double> lscale, Array1D<double> rscale)
            {
                var ops = Ops;
                lscale[m - 1] = i;
                if (i != m)
                {
                    ops.Swap(n - k + 1, a.RowFrom(i - 1, k - 1), a.RowFrom(m - 1, k - 1));
                    ops.Swap(n - k + 1, b.RowFrom(i - 1, k - 1), b.RowFrom(m - 1, k - 1));
                }
                rscale[m - 1] = j;
                if (j != m)
                {
                    int rows = Math.Max(m, i);
                    ops.Swap(n, a.Column(j - 1), a.Column(m - 1));
                    ops.Swap(n, b.Column(j - 1), b.Column(m - 1));
                }
            }

            /// <summary>
            /// ZGGHRD: reduces the pair (A, B), B upper triangular, to upper Hessenberg and upper triangular form by
            /// unitary rotations in rows and columns ilo..ihi (one-based), accumulated into q and z on request.
            /// </summary>
            static void ZGGHRD(bool ilq, bool ilz, int n, int ilo, int ihi, Array2D<Complex<double>> a, Array2D<Complex<double>> b, Array2D<Complex<double>> q, Array2D<Complex<double>> z)
            {
                if (n <= 1)
                    return;
                for (int jcol = 0; jcol < n - 1; jcol++)
                    for (int jrow = jcol + 1; jrow < n; jrow++)
                        b[jrow, jcol] = Complex<double>.Zero;
                double c;
                Complex<double> s, r;
                for (int jcol = ilo - 1; jcol <= ihi - 3; jcol++)
                {
                    for (int jrow = ihi - 1; jrow >= jcol + 2; jrow--)
                    {
                        // Rows jrow-1, jrow rotate to annihilate a(jrow, jcol)...
                        SKB.O(a[jrow - 1, jcol], a[jrow, jcol], out c, out s, out r);
                        a[jrow - 1, jcol] = r;
                        a[jrow, jcol] = Complex<double>.Zero;
                        RotateRows(n - jcol - 1, a, jrow - 1, jrow, jcol + 1, c, s);
                        RotateRows(n - jrow + 1, b, jrow - 1, jrow, jrow - 1, c, s);
                        if (ilq)
                            RotateColumns(n, q, jrow - 1, jrow, 0, c, Complex<double>.Conjugate(s));
                        // ...and columns jrow, jrow-1 to annihilate b(jrow, jrow-1).
                        SKB.O(b[jrow, jrow], b[jrow, jrow - 1], out c, out s, out r);
                        b[jrow, jrow] = r;
                        b[jrow, jrow - 1] = Complex<double>.Zero;
                        RotateColumns(ihi, a, jrow, jrow - 1, 0, c, s);
                        RotateColumns(jrow, b, jrow, jrow - 1, 0, c, s);
                        if (ilz)
                            RotateColumns(n, z, jrow, jrow - 1, 0, c, s);
                    }
                }
            }

            /// <summary>
            /// ZHGEQZ: the QZ iteration on a Hessenberg-triangular pair (H, T): the eigenvalues alpha/beta (beta real
            /// and nonnegative) and, with schur, the generalized Schur form with the transforms accumulated into q and
            /// z. info = j &gt; 0 when the eigenvalues j+1..n (one-based) converged but not the others.
            /// </summary>
            static void ZHGEQZ(bool ilschr, bool ilq, bool ilz, int n, int ilo, int ihi, Array2D<Complex<double>> h, Array2D<Complex<double>> t, Array1D<Complex<double>> alpha, Array1D<Complex<double>> beta, Array2D<Complex<double>> q, Array2D<Complex<double>> z, out int info)
            {
                info = 0;
                if (n <= 0)
                    return;
                var ops = Ops;
                int inn = ihi + 1 - ilo;
                double safmin = HY.O('S'), ulp = HY.O('E') * HY.O('B');
                double anorm = HessenbergNorm(inn, h.From(ilo - 1, ilo - 1)), bnorm = HessenbergNorm(inn, t.From(ilo - 1, ilo - 1));
                double atol = Math.Max(safmin, ulp * anorm), btol = Math.Max(safmin, ulp * bnorm);
                double ascale = 1 / Math.Max(safmin, anorm), bscale = 1 / Math.Max(safmin, bnorm);
                for (int j = ihi; j < n; j++)
                    Standardize(ilschr, ilz, n, j, 0, h, t, z, alpha, beta, safmin);
                if (ihi >= ilo)
                {
                    // One-based indices from here on, as in the reference.
                    int ilast = ihi, ifrstm, ilastm;
                    if (ilschr) { ifrstm = 1; ilastm = n; }
                    else { ifrstm = ilo; ilastm = ihi; }
                    int iiter = 0;
                    var eshift = Complex<double>.Zero;
                    int maxit = 30 * (ihi - ilo + 1);
                    double c;
                    Complex<double> s, ctemp, r;
                    bool converged = false;
                    for (int jiter = 1; jiter <= maxit; jiter++)
                    {
                        int ifirst = 0;
                        int action; // 0: split off ilast, 1: T(ilast, ilast) = 0, 2: QZ step from ifirst
                        if (ilast == ilo)
                            action = 0;
                        else if (Abs1(H(h, ilast, ilast - 1)) <= atol)
                        {
                            SetH(h, ilast, ilast - 1, Complex<double>.Zero);
                            action = 0;
                        }
                        else if (Complex<double>.Abs(H(t, ilast, ilast)) <= btol)
                        {
                            SetH(t, ilast, ilast, Complex<double>.Zero);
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
                                    SetH(h, j, j - 1, Complex<double>.Zero);
                                    ilazro = true;
                                }
                                else
                                    ilazro = false;
                                if (Complex<double>.Abs(H(t, j, j)) < btol)
                                {
                                    SetH(t, j, j, Complex<double>.Zero);
                                    bool ilazr2 = false;
                                    if (!ilazro && Abs1(H(h, j, j - 1)) * (ascale * Abs1(H(h, j + 1, j))) <= Abs1(H(h, j, j)) * (ascale * atol))
                                        ilazr2 = true;
                                    if (ilazro || ilazr2)
                                    {
                                        // The zero of T splits a 1x1 block off at the top of the block.
                                        action = 1;
                                        for (int jch = j; jch <= ilast - 1; jch++)
                                        {
                                            SKB.O(H(h, jch, jch), H(h, jch + 1, jch), out c, out s, out r);
                                            SetH(h, jch, jch, r);
                                            SetH(h, jch + 1, jch, Complex<double>.Zero);
                                            RotateRows(ilastm - jch, h, jch - 1, jch, jch, c, s);
                                            RotateRows(ilastm - jch, t, jch - 1, jch, jch, c, s);
                                            if (ilq)
                                                RotateColumns(n, q, jch - 1, jch, 0, c, Complex<double>.Conjugate(s));
                                            if (ilazr2)
                                                SetH(h, jch, jch - 1, H(h, jch, jch - 1) * c);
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
                                            SetH(t, jch + 1, jch + 1, Complex<double>.Zero);
                                        }
                                    }
                                    else
                                    {
                                        // Only T(j, j) is zero: the zero is chased down to T(ilast, ilast).
                                        for (int jch = j; jch <= ilast - 1; jch++)
                                        {
                                            SKB.O(H(t, jch, jch + 1), H(t, jch + 1, jch + 1), out c, out s, out r);
                                            SetH(t, jch, jch + 1, r);
                                            SetH(t, jch + 1, jch + 1, Complex<double>.Zero);
                                            if (jch < ilastm - 1)
                                                RotateRows(ilastm - jch - 1, t, jch - 1, jch, jch + 1, c, s);
                                            RotateRows(ilastm - jch + 2, h, jch - 1, jch, jch - 2, c, s);
                                            if (ilq)
                                                RotateColumns(n, q, jch - 1, jch, 0, c, Complex<double>.Conjugate(s));
                                            SKB.O(H(h, jch + 1, jch), H(h, jch + 1, jch - 1), out c, out s, out r);
                                            SetH(h, jch + 1, jch, r);
                                            SetH(h, jch + 1, jch - 1, Complex<double>.Zero);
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
                            SKB.O(H(h, ilast, ilast), H(h, ilast, ilast - 1), out c, out s, out r);
                            SetH(h, ilast, ilast, r);
                            SetH(h, ilast, ilast - 1, Complex<double>.Zero);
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
                            eshift = Complex<double>.Zero;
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
                        Complex<double> shift;
                        if (iiter % 10 != 0)
                        {
                            // The Wilkinson shift: the eigenvalue of the bottom 2x2 block of A·inv(B) nearest the corner.
                            Complex<double> u12 = (bscale * H(t, ilast - 1, ilast)) / (bscale * H(t, ilast, ilast));
                            Complex<double> ad11 = (ascale * H(h, ilast - 1, ilast - 1)) / (bscale * H(t, ilast - 1, ilast - 1));
                            Complex<double> ad21 = (ascale * H(h, ilast, ilast - 1)) / (bscale * H(t, ilast - 1, ilast - 1));
                            Complex<double> ad12 = (ascale * H(h, ilast - 1, ilast)) / (bscale * H(t, ilast, ilast));
                            Complex<double> ad22 = (ascale * H(h, ilast, ilast)) / (bscale * H(t, ilast, ilast));
                            Complex<double> abi22 = ad22 - u12 * ad21;
                            Complex<double> abi12 = ad12 - u12 * ad11;
                            shift = abi22;
                            ctemp = Complex<double>.Sqrt(abi12) * Complex<double>.Sqrt(ad21);
                            double temp = Abs1(ctemp);
                            if (!ctemp.IsZero)
                            {
                                Complex<double> x = 0.5 * (ad11 - shift);
                                double temp2 = Abs1(x);
                                temp = Math.Max(temp, temp2);
                                Complex<double> xs = x / temp, cs = ctemp / temp;
                                Complex<double> y = temp * Complex<double>.Sqrt(xs * xs + cs * cs);
                                if (temp2 > 0)
                                {
                                    Complex<double> xn = x / temp2;
                                    if (xn.Re * y.Re + xn.Im * y.Im < 0)
                                        y = -y;
                                }
                                shift = shift - ctemp * Complex<double>.Divide(ctemp, x + y);
                            }
                        }
                        else
                        {
                            // An exceptional shift.
                            if (iiter % 20 == 0 && bscale * Abs1(H(t, ilast, ilast)) > safmin)
                                eshift = eshift + (ascale * H(h, ilast, ilast)) / (bscale * H(t, ilast, ilast));
                            else
                                eshift = eshift + (ascale * H(h, ilast, ilast - 1)) / (bscale * H(t, ilast - 1, ilast - 1));
                            shift = eshift;
                        }
                        // Two consecutive small subdiagonals allow the sweep to start further down.
                        int istart = ifirst;
                        ctemp = ascale * H(h, ifirst, ifirst) - shift * (bscale * H(t, ifirst, ifirst));
                        for (int j = ilast - 1; j >= ifirst + 1; j--)
                        {
                            Complex<double> cj = ascale * H(h, j, j) - shift * (bscale * H(t, j, j));
                            double temp = Abs1(cj), temp2 = ascale * Abs1(H(h, j + 1, j));
                            double tempr = Math.Max(temp, temp2);
                            if (tempr < 1 && tempr != 0)
                            {
                                temp /= tempr;
                                temp2 /= tempr;
                            }
                            if (Abs1(H(h, j, j - 1)) * temp2 <= temp * atol)
                            {
                                istart = j;
                                ctemp = cj;
                                break;
                            }
                        }
                        Complex<double> ctemp3;
                        SKB.O(ctemp, ascale * H(h, istart + 1, istart), out c, out s, out ctemp3);
                        for (int j = istart; j <= ilast - 1; j++)
                        {
                            if (j > istart)
                            {
                                SKB.O(H(h, j, j - 1), H(h, j + 1, j - 1), out c, out s, out r);
                                SetH(h, j, j - 1, r);
                                SetH(h, j + 1, j - 1, Complex<double>.Zero);
                            }
                            Complex<double> sc = Complex<double>.Conjugate(s);
                            for (int jc = j; jc <= ilastm; jc++)
                            {
                                Complex<double> hj = H(h, j, jc), hj1 = H(h, j + 1, jc);
                                SetH(h, j, jc, c * hj + s * hj1);
                                SetH(h, j + 1, jc, -sc * hj + c * hj1);
                                Complex<double> tj = H(t, j, jc), tj1 = H(t, j + 1, jc);
                                SetH(t, j, jc, c * tj + s * tj1);
                                SetH(t, j + 1, jc, -sc * tj + c * tj1);
                            }
                            if (ilq)
                            {
                                for (int jr = 1; jr <= n; jr++)
                                {
                                    Complex<double> qj = H(q, jr, j), qj1 = H(q, jr, j + 1);
                                    SetH(q, jr, j, c * qj + sc * qj1);
                                    SetH(q, jr, j + 1, -s * qj + c * qj1);
                                }
                            }
                            SKB.O(H(t, j + 1, j + 1), H(t, j + 1, j), out c, out s, out r);
                            SetH(t, j + 1, j + 1, r);
                            SetH(t, j + 1, j, Complex<double>.Zero);
                            sc = Complex<double>.Conjugate(s);
                            for (int jr = ifrstm; jr <= Math.Min(j + 2, ilast); jr++)
                            {
                                Complex<double> h1 = H(h, jr, j + 1), h0 = H(h, jr, j);
                                SetH(h, jr, j + 1, c * h1 + s * h0);
                                SetH(h, jr, j, -sc * h1 + c * h0);
                            }
                            for (int jr = ifrstm; jr <= j; jr++)
                            {
                                Complex<double> t1 = H(t, jr, j + 1), t0 = H(t, jr, j);
                                SetH(t, jr, j + 1, c * t1 + s * t0);
                                SetH(t, jr, j, -sc * t1 + c * t0);
                            }
                            if (ilz)
                            {
                                for (int jr = 1; jr <= n; jr++)
                                {
                                    Complex<double> z1 = H(z, jr, j + 1), z0 = H(z, jr, j);
                                    SetH(z, jr, j + 1, c * z1 + s * z0);
                                    SetH(z, jr, j, -sc * z1 + c * z0);
                                }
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

            /// <summary>The element (i, j), one-based.</summary>
            static Complex<double> H(Array2D<Complex<double>> m, int i, int j) { return m[i - 1, j - 1]; }
            static void SetH(Array2D<Complex<double>> m, int i, int j, Complex<double> value) { m[i - 1, j - 1] = value; }

            /// <summary>
            /// Makes T(j, j) (zero-based) real and nonnegative by a unitary scaling of column j (rows first on, all
            /// rows of z), and records alpha(j) = H(j, j), beta(j) = T(j, j).
            /// </summary>
            static void Standardize(bool ilschr, bool ilz, int n, int j, int first, Array2D<Complex<double>> h, Array2D<Complex<double>> t, Array2D<Complex<double>> z, Array1D<Complex<double>> alpha, Array1D<Complex<double>> beta, double safmin)
            {
                var ops = Ops;
                double absb = Complex<double>.Abs(t[j, j]);
                if (absb > safmin)
                {
                    Complex<double> signbc = Complex<double>.Conjugate(t[j, j] / absb);
                    t[j, j] = new Complex<double>(absb);
                    if (ilschr)
                    {
                        ops.MultiplyInPlace(j - first, signbc, t.ColumnFrom(first, j));
                        ops.MultiplyInPlace(j + 1 - first, signbc, h.ColumnFrom(first, j));
                    }
                    else
                    {
                        h[j, j] = h[j, j] * signbc;
                    }
                    if (ilz)
                        ops.MultiplyInPlace(n, signbc, z.Column(j));
                }
                else
                {
                    t[j, j] = Complex<double>.Zero;
                }
                alpha[j] = h[j, j];
                beta[j] = t[j, j];
            }

            /// <summary>ZLANHS('F'): the Frobenius norm of the upper Hessenberg part of an n-by-n matrix.</summary>
            static double HessenbergNorm(int n, Array2D<Complex<double>> a)
            {
                double scale = 0, sumsq = 1;
                for (int j = 0; j < n; j++)
                    A.VE<double>.Z(Math.Min(n, j + 2), (ArraySlice<Complex<double>>)a.Column(j), ref scale, ref sumsq);
                return scale * Math.Sqrt(sumsq);
            }

            /// <summary>
            /// ZTGEVC with howmny 'B': the left and/or right eigenvectors of the upper triangular pair (S, P), P with a
            /// real diagonal, multiplied into the matrices vl and vr (which hold Q and Z), each scaled so that its
            /// largest component has |re| + |im| = 1.
            /// </summary>
            static void ZTGEVC(bool compl, bool compr, int n, Array2D<Complex<double>> s, Array2D<Complex<double>> p, Array2D<Complex<double>> vl, Array2D<Complex<double>> vr)
            {
                if (n == 0)
                    return;
                var ops = Ops;
                double safmin = HY.O('S'), big = 1 / safmin;
                HY.O(ref safmin, ref big);
                double ulp = HY.O('E') * HY.O('B');
                double small = safmin * n / ulp;
                big = 1 / small;
                double bignum = 1 / (safmin * n);
                var rwork = new double[2 * n];
                double anorm = Abs1(s[0, 0]), bnorm = Abs1(p[0, 0]);
                for (int j = 1; j < n; j++)
                {
                    for (int i = 0; i < j; i++)
                    {
                        rwork[j] += Abs1(s[i, j]);
                        rwork[n + j] += Abs1(p[i, j]);
                    }
                    anorm = Math.Max(anorm, rwork[j] + Abs1(s[j, j]));
                    bnorm = Math.Max(bnorm, rwork[n + j] + Abs1(p[j, j]));
                }
                double ascale = 1 / Math.Max(anorm, safmin), bscale = 1 / Math.Max(bnorm, safmin);
                var work = new Array1D<Complex<double>>(2 * n);
                if (compl)
                {
                    for (int je = 0; je < n; je++)
                    {
                        if (Abs1(s[je, je]) <= safmin && Math.Abs(p[je, je].Re) <= safmin)
                        {
                            // A singular pencil: a unit eigenvector.
                            for (int jr = 0; jr < n; jr++)
                                vl[jr, je] = Complex<double>.Zero;
                            vl[je, je] = Complex<double>.One;
                            continue;
                        }
                        double acoeff;
                        Complex<double> bcoeff;
                        Coefficients(s[je, je], p[je, je].Re, ascale, bscale, anorm, bnorm, safmin, small, big, out acoeff, out bcoeff);
                        double acoefa = Math.Abs(acoeff), bcoefa = Abs1(bcoeff), xmax = 1;
                        for (int jr = 0; jr < n; jr++)
                            work[jr] = Complex<double>.Zero;
                        work[je] = Complex<double>.One;
                        double dmin = Math.Max(Math.Max(ulp * acoefa * anorm, ulp * bcoefa * bnorm), safmin);
                        // The triangular solve of (a·S - b·P)ᴴ·y = 0, by rows.
                        for (int j = je + 1; j < n; j++)
                        {
                            double temp = 1 / xmax;
                            if (acoefa * rwork[j] + bcoefa * rwork[n + j] > bignum * temp)
                            {
                                for (int jr = je; jr < j; jr++)
                                    work[jr] = temp * work[jr];
                                xmax = 1;
                            }
                            Complex<double> suma = Complex<double>.Zero, sumb = Complex<double>.Zero;
                            for (int jr = je; jr < j; jr++)
                            {
                                suma = suma + Complex<double>.Conjugate(s[jr, j]) * work[jr];
                                sumb = sumb + Complex<double>.Conjugate(p[jr, j]) * work[jr];
                            }
                            Complex<double> sum = acoeff * suma - Complex<double>.Conjugate(bcoeff) * sumb;
                            Complex<double> d = Complex<double>.Conjugate(acoeff * s[j, j] - bcoeff * p[j, j]);
                            if (Abs1(d) <= dmin)
                                d = new Complex<double>(dmin);
                            if (Abs1(d) < 1 && Abs1(sum) >= bignum * Abs1(d))
                            {
                                temp = 1 / Abs1(sum);
                                for (int jr = je; jr < j; jr++)
                                    work[jr] = temp * work[jr];
                                xmax = temp * xmax;
                                sum = temp * sum;
                            }
                            work[j] = Complex<double>.Divide(-sum, d);
                            xmax = Math.Max(xmax, Abs1(work[j]));
                        }
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, n, n - je, Complex<double>.One, vl.From(0, je), work.From(je), Complex<double>.Zero, work.From(n));
                        ScaleInto(n, 0, n, work.From(n), vl.Column(je), safmin);
                    }
                }
                if (compr)
                {
                    for (int je = n - 1; je >= 0; je--)
                    {
                        if (Abs1(s[je, je]) <= safmin && Math.Abs(p[je, je].Re) <= safmin)
                        {
                            for (int jr = 0; jr < n; jr++)
                                vr[jr, je] = Complex<double>.Zero;
                            vr[je, je] = Complex<double>.One;
                            continue;
                        }
                        double acoeff;
                        Complex<double> bcoeff;
                        Coefficients(s[je, je], p[je, je].Re, ascale, bscale, anorm, bnorm, safmin, small, big, out acoeff, out bcoeff);
                        double acoefa = Math.Abs(acoeff), bcoefa = Abs1(bcoeff);
                        for (int jr = 0; jr < n; jr++)
                            work[jr] = Complex<double>.Zero;
                        double dmin = Math.Max(Math.Max(ulp * acoefa * anorm, ulp * bcoefa * bnorm), safmin);
                        // The triangular solve of (a·S - b·P)·x = 0, by columns.
                        for (int jr = 0; jr < je; jr++)
                            work[jr] = acoeff * s[jr, je] - bcoeff * p[jr, je];
                        work[je] = Complex<double>.One;
                        for (int j = je - 1; j >= 0; j--)
                        {
                            Complex<double> d = acoeff * s[j, j] - bcoeff * p[j, j];
                            if (Abs1(d) <= dmin)
                                d = new Complex<double>(dmin);
                            if (Abs1(d) < 1 && Abs1(work[j]) >= bignum * Abs1(d))
                            {
                                double temp = 1 / Abs1(work[j]);
                                for (int jr = 0; jr <= je; jr++)
                                    work[jr] = temp * work[jr];
                            }
                            work[j] = Complex<double>.Divide(-work[j], d);
                            if (j > 0)
                            {
                                if (Abs1(work[j]) > 1)
                                {
                                    double temp = 1 / Abs1(work[j]);
                                    if (acoefa * rwork[j] + bcoefa * rwork[n + j] >= bignum * temp)
                                        for (int jr = 0; jr <= je; jr++)
                                            work[jr] = temp * work[jr];
                                }
                                Complex<double> ca = acoeff * work[j], cb = bcoeff * work[j];
                                for (int jr = 0; jr < j; jr++)
                                    work[jr] = work[jr] + ca * s[jr, j] - cb * p[jr, j];
                            }
                        }
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, n, je + 1, Complex<double>.One, vr, work, Complex<double>.Zero, work.From(n));
                        ScaleInto(n, 0, n, work.From(n), vr.Column(je), safmin);
                    }
                }
            }

            /// <summary>The coefficients a (real) and b of a·S - b·P for one eigenvalue of ZTGEVC, scaled against underflow.</summary>
            static void Coefficients(Complex<double> sjj, double pjj, double ascale, double bscale, double anorm, double bnorm, double safmin, double small, double big, out double acoeff, out Complex<double> bcoeff)
            {
                double temp = 1 / Math.Max(Math.Max(Abs1(sjj) * ascale, Math.Abs(pjj) * bscale), safmin);
                Complex<double> salpha = (temp * sjj) * ascale;
                double sbeta = (temp * pjj) * bscale;
                acoeff = sbeta * ascale;
                bcoeff = salpha * bscale;
                bool lsa = Math.Abs(sbeta) >= safmin && Math.Abs(acoeff) < small;
                bool lsb = Abs1(salpha) >= safmin && Abs1(bcoeff) < small;
                double scale = 1;
                if (lsa)
                    scale = (small / Math.Abs(sbeta)) * Math.Min(anorm, big);
                if (lsb)
                    scale = Math.Max(scale, (small / Abs1(salpha)) * Math.Min(bnorm, big));
                if (lsa || lsb)
                {
                    scale = Math.Min(scale, 1 / (safmin * Math.Max(1, Math.Max(Math.Abs(acoeff), Abs1(bcoeff)))));
                    acoeff = lsa ? ascale * (scale * sbeta) : scale * acoeff;
                    bcoeff = lsb ? bscale * (scale * salpha) : scale * bcoeff;
                }
            }

            /// <summary>Copies x[begin..end) into v scaled so its largest |re| + |im| is 1, and zeroes the rest of v.</summary>
            static void ScaleInto(int n, int begin, int end, Array1D<Complex<double>> x, Array1D<Complex<double>> v, double safmin)
            {
                double xmax = 0;
                for (int jr = begin; jr < end; jr++)
                    xmax = Math.Max(xmax, Abs1(x[jr]));
                if (xmax > safmin)
                {
                    double temp = 1 / xmax;
                    for (int jr = begin; jr < end; jr++)
                        v[jr] = temp * x[jr];
                }
                else
                {
                    begin = end;
                }
                for (int jr = 0; jr < n; jr++)
                    if (jr < begin || jr >= end)
                        v[jr] = Complex<double>.Zero;
            }

            /// <summary>
            /// DGGEV: the generalized eigenvalues (alphar + i·alphai)/beta of a pair of real matrices, complex
            /// conjugate pairs consecutive with the positive imaginary part first, and on request the left and right
            /// eigenvectors (a pair's vector as real and imaginary parts in two columns), each scaled so that its
            /// largest component has |re| + |im| = 1. The problem is solved in complex arithmetic (ZGGEV) and the
            /// eigenvalues whose conjugate is also found, much closer than their own imaginary part, are taken as
            /// pairs; the others are real.
            /// </summary>
            public static void dggev(char jobvl, char jobvr, int n, Array2D<double> a, Array2D<double> b, Array1D<double> alphar, Array1D<double> alphai, Array1D<double> beta, Array2D<double> vl, Array2D<double> vr, Array1D<double> work, int lwork, out int info)
            {
                info = 0;
                bool ilvl = jobvl == 'V', ilvr = jobvr == 'V', query = lwork == -1;
                if (!ilvl && jobvl != 'N')
                    info = -1;
                else if (!ilvr && jobvr != 'N')
                    info = -2;
                else if (n < 0)
                    info = -3;
                else if (a.LeadingDimension < Math.Max(1, n))
                    info = -5;
                else if (b.LeadingDimension < Math.Max(1, n))
                    info = -7;
                else if (vl.LeadingDimension < 1 || (ilvl && vl.LeadingDimension < n))
                    info = -12;
                else if (vr.LeadingDimension < 1 || (ilvr && vr.LeadingDimension < n))
                    info = -14;
                int lwkmin = Math.Max(1, 8 * n);
                if (info == 0)
                {
                    work[0] = lwkmin;
                    if (lwork < lwkmin && !query)
                        info = -16;
                }
                if (info != 0)
                {
                    ReportError("DGGEV ", -info);
                    return;
                }
                if (query || n == 0)
                    return;
                var ac = new Array2D<Complex<double>>(n, n);
                var bc = new Array2D<Complex<double>>(n, n);
                for (int j = 0; j < n; j++)
                    for (int i = 0; i < n; i++)
                    {
                        ac[i, j] = new Complex<double>(a[i, j]);
                        bc[i, j] = new Complex<double>(b[i, j]);
                    }
                var calpha = new Array1D<Complex<double>>(n);
                var cbeta = new Array1D<Complex<double>>(n);
                var cvl = new Array2D<Complex<double>>(ilvl ? n : 1, ilvl ? n : 1);
                var cvr = new Array2D<Complex<double>>(ilvr ? n : 1, ilvr ? n : 1);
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
                for (int j = 0; j < n; j++)
                {
                    if (partner[j] >= 0 || calpha[j].Im <= 0 || cbeta[j].Re <= 0)
                        continue;
                    int best = -1;
                    double bestDistance = double.MaxValue;
                    for (int k = 0; k < n; k++)
                    {
                        if (k == j || partner[k] >= 0 || calpha[k].Im >= 0 || cbeta[k].Re <= 0)
                            continue;
                        double distance = Complex<double>.Abs(calpha[k] * cbeta[j].Re - Complex<double>.Conjugate(calpha[j]) * cbeta[k].Re);
                        if (distance < bestDistance)
                        {
                            bestDistance = distance;
                            best = k;
                        }
                    }
                    if (best >= 0 && bestDistance <= 0.1 * calpha[j].Im * cbeta[best].Re)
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
                        alphai[position] = 0;
                        beta[position] = cbeta[j].Re;
                        if (ilvl)
                            RealVector(n, cvl.Column(j), vl.Column(position));
                        if (ilvr)
                            RealVector(n, cvr.Column(j), vr.Column(position));
                        done[j] = true;
                        position++;
                        continue;
                    }
                    int upper = calpha[j].Im > 0 ? j : k;
                    int lower = upper == j ? k : j;
                    double b0 = cbeta[upper].Re;
                    Complex<double> other = calpha[lower] * (b0 / cbeta[lower].Re);
                    double re = 0.5 * (calpha[upper].Re + other.Re), im = 0.5 * (calpha[upper].Im - other.Im);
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
                work[0] = lwkmin;
            }

            /// <summary>The real vector of a real eigenvalue: v turned to a real phase, largest |component| 1.</summary>
            static void RealVector(int n, Array1D<Complex<double>> v, Array1D<double> x)
            {
                int kmax = 0;
                for (int i = 1; i < n; i++)
                    if (Complex<double>.Abs(v[i]) > Complex<double>.Abs(v[kmax]))
                        kmax = i;
                double absk = Complex<double>.Abs(v[kmax]);
                Complex<double> phase = absk > 0 ? Complex<double>.Conjugate(v[kmax]) / absk : Complex<double>.One;
                double xmax = 0;
                for (int i = 0; i < n; i++)
                {
                    x[i] = (v[i] * phase).Re;
                    xmax = Math.Max(xmax, Math.Abs(x[i]));
                }
                if (xmax > 0)
                    for (int i = 0; i < n; i++)
                        x[i] /= xmax;
            }

            /// <summary>The vector of a complex pair in two real columns, scaled so its largest |re| + |im| is 1.</summary>
            static void SplitVector(int n, Array1D<Complex<double>> v, Array1D<double> re, Array1D<double> im)
            {
                double xmax = 0;
                for (int i = 0; i < n; i++)
                    xmax = Math.Max(xmax, Abs1(v[i]));
                double scale = xmax > 0 ? 1 / xmax : 1;
                for (int i = 0; i < n; i++)
                {
                    re[i] = v[i].Re * scale;
                    im[i] = v[i].Im * scale;
                }
            }
        }
    }
}
