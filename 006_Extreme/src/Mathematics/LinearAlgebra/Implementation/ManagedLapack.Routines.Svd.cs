using System;
using Extreme.Collections;
using HY = Extreme.HY;
using VE = A.VE<double>;

// The singular value decompositions of the managed decomposition operations (DGESDD, ZGESDD), which no file holds: the
// matrix is reduced to bidiagonal form, the bidiagonal SVD is found by divide and conquer (DBDSDC), and the singular
// vectors are the products of its vectors with the factors of the reduction; with the real reduction (DGEBD2) and the
// forming of its factors (DORGBR, DORGL2) that no file holds.
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public sealed partial class ManagedLapack
    {
        internal static partial class Routines
        {
            /// <summary>
            /// DGESDD: the singular values s (decreasing) and, by jobz, the singular vectors of a real m-by-n matrix:
            /// 'A' all of U (m by m) and Vᵀ (n by n), 'S' the first min(m,n), 'O' the first min(m,n) overwriting a
            /// (U when m ≥ n, Vᵀ otherwise) and the others in u or vt, 'N' none. lwork = -1 reports the workspace.
            /// </summary>
            public static void dgesdd(char jobz, int m, int n, Array2D<double> a, Array1D<double> s, Array2D<double> u, Array2D<double> vt, Array1D<double> work, int lwork, Array1D<int> iwork, out int info)
            {
                int mn, maxwrk;
                if (!CheckSvd("DGESDD", jobz, m, n, a.LeadingDimension, u.LeadingDimension, vt.LeadingDimension, lwork, 3, out mn, out maxwrk, out info))
                {
                    if (info == 0)
                        work[0] = maxwrk;
                    return;
                }
                work[0] = maxwrk;
                if (m == 0 || n == 0)
                    return;
                double anrm = VE.O(MatrixNorm.Maximum, m, n, a, new Array1D<double>(1));
                if (VE.O(anrm))
                {
                    info = -4;
                    return;
                }
                double scale;
                int iscl = SvdScaling(anrm, out scale);
                int ierr;
                if (iscl != 0)
                    HY.DLASCL('G', 0, 0, anrm, scale, m, n, a, out ierr);
                var e = new Array1D<double>(Math.Max(1, mn));
                var tauq = new Array1D<double>(Math.Max(1, mn));
                var taup = new Array1D<double>(Math.Max(1, mn));
                DGEBD2(m, n, a, s, e, tauq, taup, new Array1D<double>(Math.Max(1, Math.Max(m, n))), out ierr);
                MatrixTriangle uplo = m >= n ? MatrixTriangle.Upper : MatrixTriangle.Lower;
                var bwork = new Array1D<double>(3 * mn * mn + 4 * mn + 1);
                var biwork = new Array1D<int>(8 * mn + 1);
                if (jobz == 'N')
                {
                    var none = new Array2D<double>(1, 1);
                    HY.O(uplo, 'N', mn, s, e, none, none, new Array1D<double>(1), new Array1D<int>(1), bwork, biwork, out info);
                }
                else
                {
                    var ub = new Array2D<double>(mn, mn);
                    var vtb = new Array2D<double>(mn, mn);
                    HY.O(uplo, 'I', mn, s, e, ub, vtb, new Array1D<double>(1), new Array1D<int>(1), bwork, biwork, out info);
                    if (info == 0)
                    {
                        var ops = Ops;
                        int ucols = jobz == 'A' ? m : mn, vtrows = jobz == 'A' ? n : mn;
                        var q = new Array2D<double>(m, ucols);
                        ops.Copy(MatrixTriangle.Both, m, Math.Min(n, ucols), a, q);
                        DORGBR('Q', m, ucols, n, q, tauq);
                        var p = new Array2D<double>(vtrows, n);
                        ops.Copy(MatrixTriangle.Both, Math.Min(m, vtrows), n, a, p);
                        DORGBR('P', vtrows, n, m, p, taup);
                        var left = new Array2D<double>(m, ucols);
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, mn, mn, 1.0, q, ub, 0.0, left);
                        if (ucols > mn)
                            ops.Copy(MatrixTriangle.Both, m, ucols - mn, q.From(0, mn), left.From(0, mn));
                        var right = new Array2D<double>(vtrows, n);
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, mn, n, mn, 1.0, vtb, p, 0.0, right);
                        if (vtrows > mn)
                            ops.Copy(MatrixTriangle.Both, vtrows - mn, n, p.From(mn, 0), right.From(mn, 0));
                        bool overwriteU = jobz == 'O' && m >= n, overwriteVT = jobz == 'O' && m < n;
                        ops.Copy(MatrixTriangle.Both, m, ucols, left, overwriteU ? a : u);
                        ops.Copy(MatrixTriangle.Both, vtrows, n, right, overwriteVT ? a : vt);
                    }
                }
                if (iscl != 0)
                {
                    HY.DLASCL('G', 0, 0, scale, anrm, mn, 1, s.AsArray2DFrom(0, mn), out ierr);
                    if (info != 0 && mn > 1)
                        HY.DLASCL('G', 0, 0, scale, anrm, mn - 1, 1, e.AsArray2DFrom(0, mn), out ierr);
                }
                work[0] = maxwrk;
            }

            /// <summary>
            /// ZGESDD: the singular values s (decreasing) and, by jobz, the singular vectors of a complex m-by-n matrix,
            /// as DGESDD; rwork and iwork are the real and integer workspace.
            /// </summary>
            public static void zgesdd(char jobz, int m, int n, Array2D<Complex<double>> a, Array1D<double> s, Array2D<Complex<double>> u, Array2D<Complex<double>> vt, Array1D<Complex<double>> work, int lwork, Array1D<double> rwork, Array1D<int> iwork, out int info)
            {
                int mn, maxwrk;
                if (!CheckSvd("ZGESDD", jobz, m, n, a.LeadingDimension, u.LeadingDimension, vt.LeadingDimension, lwork, 2, out mn, out maxwrk, out info))
                {
                    if (info == 0)
                        work[0] = new Complex<double>(maxwrk);
                    return;
                }
                work[0] = new Complex<double>(maxwrk);
                if (m == 0 || n == 0)
                    return;
                double anrm = A.VE<double>.O(MatrixNorm.Maximum, m, n, a, new Array1D<double>(1));
                if (VE.O(anrm))
                {
                    info = -4;
                    return;
                }
                double scale;
                int iscl = SvdScaling(anrm, out scale);
                int ierr;
                if (iscl != 0)
                    A.VE<double>.O('G', 0, 0, anrm, scale, m, n, a, out ierr);
                var e = new Array1D<double>(Math.Max(1, mn));
                var tauq = new Array1D<Complex<double>>(Math.Max(1, mn));
                var taup = new Array1D<Complex<double>>(Math.Max(1, mn));
                int lw = Math.Max(1, Math.Max(m, n)) * 64;
                var cwork = new Array1D<Complex<double>>(lw);
                HY.O(m, n, a, s, e, tauq, taup, cwork, lw, out ierr);
                MatrixTriangle uplo = m >= n ? MatrixTriangle.Upper : MatrixTriangle.Lower;
                var bwork = new Array1D<double>(3 * mn * mn + 4 * mn + 1);
                var biwork = new Array1D<int>(8 * mn + 1);
                if (jobz == 'N')
                {
                    var none = new Array2D<double>(1, 1);
                    HY.O(uplo, 'N', mn, s, e, none, none, new Array1D<double>(1), new Array1D<int>(1), bwork, biwork, out info);
                }
                else
                {
                    var ub = new Array2D<double>(mn, mn);
                    var vtb = new Array2D<double>(mn, mn);
                    HY.O(uplo, 'I', mn, s, e, ub, vtb, new Array1D<double>(1), new Array1D<int>(1), bwork, biwork, out info);
                    if (info == 0)
                    {
                        var ops = Ops;
                        int ucols = jobz == 'A' ? m : mn, vtrows = jobz == 'A' ? n : mn;
                        var q = new Array2D<Complex<double>>(m, ucols);
                        ops.Copy(MatrixTriangle.Both, m, Math.Min(n, ucols), a, q);
                        HY.V('Q', m, ucols, n, q, tauq, cwork, lw, out ierr);
                        var p = new Array2D<Complex<double>>(vtrows, n);
                        ops.Copy(MatrixTriangle.Both, Math.Min(m, vtrows), n, a, p);
                        HY.V('P', vtrows, n, m, p, taup, cwork, lw, out ierr);
                        var rw = new Array1D<double>(2 * Math.Max(m, n) * mn + 1);
                        var left = new Array2D<Complex<double>>(m, ucols);
                        A.VE<double>.O(m, mn, q, ub, left, rw);
                        if (ucols > mn)
                            ops.Copy(MatrixTriangle.Both, m, ucols - mn, q.From(0, mn), left.From(0, mn));
                        var right = new Array2D<Complex<double>>(vtrows, n);
                        A.VE<double>.V(mn, n, vtb, p, right, rw);
                        if (vtrows > mn)
                            ops.Copy(MatrixTriangle.Both, vtrows - mn, n, p.From(mn, 0), right.From(mn, 0));
                        bool overwriteU = jobz == 'O' && m >= n, overwriteVT = jobz == 'O' && m < n;
                        ops.Copy(MatrixTriangle.Both, m, ucols, left, overwriteU ? a : u);
                        ops.Copy(MatrixTriangle.Both, vtrows, n, right, overwriteVT ? a : vt);
                    }
                }
                if (iscl != 0)
                {
                    HY.DLASCL('G', 0, 0, scale, anrm, mn, 1, s.AsArray2DFrom(0, mn), out ierr);
                    if (info != 0 && mn > 1)
                        HY.DLASCL('G', 0, 0, scale, anrm, mn - 1, 1, e.AsArray2DFrom(0, mn), out ierr);
                }
                work[0] = new Complex<double>(maxwrk);
            }

            /// <summary>
            /// The argument checks and workspace sizes shared by DGESDD and ZGESDD (the minimum of the unblocked path,
            /// with perMin = 3 for the real and 2 for the complex routine); returns true when the computation proceeds.
            /// </summary>
            static bool CheckSvd(string name, char jobz, int m, int n, int lda, int ldu, int ldvt, int lwork, int perMin, out int mn, out int maxwrk, out int info)
            {
                info = 0;
                mn = Math.Min(m, n);
                int mx = Math.Max(m, n);
                bool wntqa = jobz == 'A', wntqs = jobz == 'S', wntqo = jobz == 'O', wntqn = jobz == 'N';
                bool wntqas = wntqa || wntqs;
                bool query = lwork == -1;
                if (!(wntqa || wntqs || wntqo || wntqn))
                    info = -1;
                else if (m < 0)
                    info = -2;
                else if (n < 0)
                    info = -3;
                else if (lda < Math.Max(1, m))
                    info = -5;
                else if (ldu < 1 || ((wntqas || (wntqo && m < n)) && ldu < m))
                    info = -8;
                else if (ldvt < 1 || (wntqa && ldvt < n) || (wntqs && ldvt < mn) || (wntqo && m >= n && ldvt < n))
                    info = -10;
                maxwrk = 1;
                if (info == 0 && mn > 0)
                {
                    int bdspac = perMin == 3 ? (wntqn ? 7 * mn : 3 * mn * mn + 4 * mn) : 0;
                    maxwrk = perMin * mn + Math.Max(mx, bdspac + (wntqo ? mn * mn : 0));
                    if (lwork < maxwrk && !query)
                        info = -12;
                }
                if (info != 0)
                {
                    ReportError(name, -info);
                    return false;
                }
                return !query;
            }

            /// <summary>The scaling of the SVD drivers: 1 when the largest element is below sqrt(safe minimum)/eps, 2 when above its reciprocal.</summary>
            static int SvdScaling(double anrm, out double scale)
            {
                double eps = HY.O('P');
                double smlnum = Math.Sqrt(HY.O('S')) / eps, bignum = 1 / smlnum;
                scale = 0;
                if (anrm > 0 && anrm < smlnum)
                {
                    scale = smlnum;
                    return 1;
                }
                if (anrm > bignum)
                {
                    scale = bignum;
                    return 2;
                }
                return 0;
            }

            /// <summary>
            /// DGEBD2: reduces a real m-by-n matrix to upper (m ≥ n) or lower bidiagonal form by orthogonal
            /// transformations Qᵀ·A·P, with the reflectors of Q (tauq) and P (taup) stored in a.
            /// </summary>
            static void DGEBD2(int m, int n, Array2D<double> a, Array1D<double> d, Array1D<double> e, Array1D<double> tauq, Array1D<double> taup, Array1D<double> work, out int info)
            {
                info = 0;
                if (m < 0)
                    info = -1;
                else if (n < 0)
                    info = -2;
                else if (a.LeadingDimension < Math.Max(1, m))
                    info = -4;
                if (info != 0)
                {
                    ReportError("DGEBD2", -info);
                    return;
                }
                if (m >= n)
                {
                    for (int i = 0; i < n; i++)
                    {
                        VE.O(m - i, ref a.Values[a.GetIndex(i, i)], (ArraySlice<double>)a.ColumnFrom(Math.Min(i + 1, m - 1), i), out tauq.Values[tauq.GetIndex(i)]);
                        d[i] = a[i, i];
                        a[i, i] = 1;
                        if (i < n - 1)
                            VE.O(MatrixOperationSide.Left, m - i, n - i - 1, (ArraySlice<double>)a.ColumnFrom(i, i), tauq[i], a.From(i, i + 1), work);
                        a[i, i] = d[i];
                        if (i < n - 1)
                        {
                            VE.O(n - i - 1, ref a.Values[a.GetIndex(i, i + 1)], a.RowFrom(i, Math.Min(i + 2, n - 1)), out taup.Values[taup.GetIndex(i)]);
                            e[i] = a[i, i + 1];
                            a[i, i + 1] = 1;
                            VE.O(MatrixOperationSide.Right, m - i - 1, n - i - 1, a.RowFrom(i, i + 1), taup[i], a.From(i + 1, i + 1), work);
                            a[i, i + 1] = e[i];
                        }
                        else
                        {
                            taup[i] = 0;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < m; i++)
                    {
                        VE.O(n - i, ref a.Values[a.GetIndex(i, i)], a.RowFrom(i, Math.Min(i + 1, n - 1)), out taup.Values[taup.GetIndex(i)]);
                        d[i] = a[i, i];
                        a[i, i] = 1;
                        if (i < m - 1)
                            VE.O(MatrixOperationSide.Right, m - i - 1, n - i, a.RowFrom(i, i), taup[i], a.From(i + 1, i), work);
                        a[i, i] = d[i];
                        if (i < m - 1)
                        {
                            VE.O(m - i - 1, ref a.Values[a.GetIndex(i + 1, i)], (ArraySlice<double>)a.ColumnFrom(Math.Min(i + 2, m - 1), i), out tauq.Values[tauq.GetIndex(i)]);
                            e[i] = a[i + 1, i];
                            a[i + 1, i] = 1;
                            VE.O(MatrixOperationSide.Left, m - i - 1, n - i - 1, (ArraySlice<double>)a.ColumnFrom(i + 1, i), tauq[i], a.From(i + 1, i + 1), work);
                            a[i + 1, i] = e[i];
                        }
                        else
                        {
                            tauq[i] = 0;
                        }
                    }
                }
            }

            /// <summary>
            /// DORGBR: overwrites a with Q (vect 'Q', m by n, from the reduction of an m-by-k matrix) or Pᵀ (vect 'P',
            /// m by n, from the reduction of a k-by-n matrix) of DGEBD2.
            /// </summary>
            static void DORGBR(char vect, int m, int n, int k, Array2D<double> a, Array1D<double> tau)
            {
                int info;
                var work = new Array1D<double>(Math.Max(1, Math.Max(m, n)));
                if (vect == 'Q')
                {
                    if (m >= k)
                    {
                        VE.AB(m, n, k, a, tau, work, out info);
                        return;
                    }
                    for (int j = m - 1; j >= 1; j--)
                    {
                        a[0, j] = 0;
                        for (int i = j + 1; i < m; i++)
                            a[i, j] = a[i, j - 1];
                    }
                    a[0, 0] = 1;
                    for (int i = 1; i < m; i++)
                        a[i, 0] = 0;
                    if (m > 1)
                        VE.AB(m - 1, m - 1, m - 1, a.From(1, 1), tau, work, out info);
                }
                else
                {
                    if (k < n)
                    {
                        DORGL2(m, n, k, a, tau, work, out info);
                        return;
                    }
                    a[0, 0] = 1;
                    for (int i = 1; i < n; i++)
                        a[i, 0] = 0;
                    for (int j = 1; j < n; j++)
                    {
                        for (int i = j - 1; i >= 1; i--)
                            a[i, j] = a[i - 1, j];
                        a[0, j] = 0;
                    }
                    if (n > 1)
                        DORGL2(n - 1, n - 1, n - 1, a.From(1, 1), tau, work, out info);
                }
            }

            /// <summary>DORGL2: overwrites a with the first m rows of Q = H(k)···H(1) of an LQ factorization.</summary>
            static void DORGL2(int m, int n, int k, Array2D<double> a, Array1D<double> tau, Array1D<double> work, out int info)
            {
                info = 0;
                if (m < 0)
                    info = -1;
                else if (n < m)
                    info = -2;
                else if (k < 0 || k > m)
                    info = -3;
                else if (a.LeadingDimension < Math.Max(1, m))
                    info = -5;
                if (info != 0)
                {
                    ReportError("DORGL2", -info);
                    return;
                }
                if (m <= 0)
                    return;
                if (k < m)
                {
                    for (int j = 0; j < n; j++)
                    {
                        for (int l = k; l < m; l++)
                            a[l, j] = 0;
                        if (j >= k && j < m)
                            a[j, j] = 1;
                    }
                }
                var ops = Ops;
                for (int i = k - 1; i >= 0; i--)
                {
                    if (i < n - 1)
                    {
                        if (i < m - 1)
                        {
                            a[i, i] = 1;
                            VE.O(MatrixOperationSide.Right, m - i - 1, n - i, a.RowFrom(i, i), tau[i], a.From(i + 1, i), work);
                        }
                        ops.MultiplyInPlace(n - i - 1, -tau[i], a.RowFrom(i, i + 1));
                    }
                    a[i, i] = 1 - tau[i];
                    for (int l = 0; l < i; l++)
                        a[i, l] = 0;
                }
            }
        }
    }
}
