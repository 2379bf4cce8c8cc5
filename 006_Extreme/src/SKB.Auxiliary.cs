using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using A;

// The double-precision LAPACK routines the ports of SKB call and no file holds: the reduction of the symmetric-definite
// generalized eigenproblem to standard form (DSYGST), the product with the unitary factor of an RQ factorization
// (ZUNMR2), the QR factorization with column pivoting of the current interface (DGEQP3) and the deflation window of
// the small complex multishift QR (ZLAQR2); with the magnitude delegates the complex routines cache (cr).
namespace Extreme
{
    internal partial class SKB
    {
        /// <summary>
        /// DSYGST: reduces the symmetric-definite generalized eigenproblem to standard form, with b holding the Cholesky
        /// factor from DPOTRF: itype 1 overwrites a with inv(Uᵀ)·A·inv(U) or inv(L)·A·inv(Lᵀ), itype 2 or 3 with
        /// U·A·Uᵀ or Lᵀ·A·L.
        /// </summary>
        public static void DB(int itype, MatrixTriangle uplo, int n, Array2D<double> a, Array2D<double> b, out int info)
        {
            info = 0;
            bool upper = uplo == MatrixTriangle.Upper;
            if (itype < 1 || itype > 3)
                info = -1;
            else if (!upper && uplo != MatrixTriangle.Lower)
                info = -2;
            else if (n < 0)
                info = -3;
            else if (a.LeadingDimension < Math.Max(1, n))
                info = -5;
            else if (b.LeadingDimension < Math.Max(1, n))
                info = -7;
            if (info != 0)
            {
                ManagedLapack.ReportError("DSYGST", -info);
                return;
            }
            var ops = CoreImplementations<double>.LinearAlgebra;
            for (int k = 0; k < n; k++)
            {
                double akk = a[k, k], bkk = b[k, k];
                if (itype == 1)
                {
                    akk /= bkk * bkk;
                    a[k, k] = akk;
                    if (k == n - 1)
                        continue;
                    double ct = -0.5 * akk;
                    int m = n - k - 1;
                    if (upper)
                    {
                        ops.MultiplyInPlace(m, 1 / bkk, a.RowFrom(k, k + 1));
                        ops.MultiplyAndAddInPlace(m, ct, b.RowFrom(k, k + 1), a.RowFrom(k, k + 1));
                        ops.SymmetricRankUpdate(uplo, m, -1.0, a.RowFrom(k, k + 1), b.RowFrom(k, k + 1), a.From(k + 1, k + 1));
                        ops.MultiplyAndAddInPlace(m, ct, b.RowFrom(k, k + 1), a.RowFrom(k, k + 1));
                        ops.TriangularSolveInPlace(uplo, TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal, m, b.From(k + 1, k + 1), a.RowFrom(k, k + 1));
                    }
                    else
                    {
                        ops.MultiplyInPlace(m, 1 / bkk, a.ColumnFrom(k + 1, k));
                        ops.MultiplyAndAddInPlace(m, ct, b.ColumnFrom(k + 1, k), a.ColumnFrom(k + 1, k));
                        ops.SymmetricRankUpdate(uplo, m, -1.0, a.ColumnFrom(k + 1, k), b.ColumnFrom(k + 1, k), a.From(k + 1, k + 1));
                        ops.MultiplyAndAddInPlace(m, ct, b.ColumnFrom(k + 1, k), a.ColumnFrom(k + 1, k));
                        ops.TriangularSolveInPlace(uplo, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, m, b.From(k + 1, k + 1), a.ColumnFrom(k + 1, k));
                    }
                }
                else
                {
                    double ct = 0.5 * akk;
                    if (upper)
                    {
                        ops.TriangularMultiplyInPlace(uplo, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, k, b, a.Column(k));
                        ops.MultiplyAndAddInPlace(k, ct, b.Column(k), a.Column(k));
                        ops.SymmetricRankUpdate(uplo, k, 1.0, a.Column(k), b.Column(k), a);
                        ops.MultiplyAndAddInPlace(k, ct, b.Column(k), a.Column(k));
                        ops.MultiplyInPlace(k, bkk, a.Column(k));
                    }
                    else
                    {
                        ops.TriangularMultiplyInPlace(uplo, TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal, k, b, a.Row(k));
                        ops.MultiplyAndAddInPlace(k, ct, b.Row(k), a.Row(k));
                        ops.SymmetricRankUpdate(uplo, k, 1.0, a.Row(k), b.Row(k), a);
                        ops.MultiplyAndAddInPlace(k, ct, b.Row(k), a.Row(k));
                        ops.MultiplyInPlace(k, bkk, a.Row(k));
                    }
                    a[k, k] = akk * bkk * bkk;
                }
            }
        }

        /// <summary>
        /// ZUNMR2: overwrites c with Q·c, Qᴴ·c, c·Q or c·Qᴴ, where Q = H(1)ᴴ···H(k)ᴴ comes from an RQ factorization
        /// (reflectors in the rows of a, conjugated).
        /// </summary>
        static void UnitaryRQMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array2D<Complex<double>> c, Array1D<Complex<double>> work, out int info)
        {
            info = 0;
            bool left = side == MatrixOperationSide.Left;
            bool notran = trans == TransposeOperation.None;
            int nq = left ? m : n;
            if (!left && side != MatrixOperationSide.Right)
                info = -1;
            else if (!notran && trans != TransposeOperation.ConjugateTranspose)
                info = -2;
            else if (m < 0)
                info = -3;
            else if (n < 0)
                info = -4;
            else if (k < 0 || k > nq)
                info = -5;
            else if (a.LeadingDimension < Math.Max(1, k))
                info = -7;
            else if (c.LeadingDimension < Math.Max(1, m))
                info = -10;
            if (info != 0)
            {
                ManagedLapack.ReportError("ZUNMR2", -info);
                return;
            }
            if (m == 0 || n == 0 || k == 0)
                return;
            bool forward = (left && !notran) || (!left && notran);
            int mi = m, ni = n;
            for (int step = 0; step < k; step++)
            {
                int i = forward ? step : k - 1 - step;
                if (left)
                    mi = m - k + i + 1;
                else
                    ni = n - k + i + 1;
                Complex<double> taui = notran ? Complex<double>.Conjugate(tau[i]) : tau[i];
                int last = nq - k + i;
                VE<double>.O(last, a.Row(i));
                Complex<double> aii = a[i, last];
                a[i, last] = Complex<double>.One;
                VE<double>.O(side, mi, ni, a.Row(i), taui, c, work);
                a[i, last] = aii;
                VE<double>.O(last, a.Row(i));
            }
        }

        /// <summary>
        /// DGEQP3: the QR factorization with column pivoting A·P = Q·R; the columns with a nonzero jpvt come first and
        /// are not pivoted, and jpvt returns the one-based permutation. lwork = -1 reports the workspace size.
        /// </summary>
        static void PivotedQR(int m, int n, Array2D<double> a, Array1D<int> jpvt, Array1D<double> tau, Array1D<double> work, int lwork, out int info)
        {
            info = 0;
            bool query = lwork == -1;
            int minmn = Math.Min(m, n), iws = 1;
            if (m < 0)
                info = -1;
            else if (n < 0)
                info = -2;
            else if (a.LeadingDimension < Math.Max(1, m))
                info = -4;
            if (info == 0)
            {
                int lwkopt = 1;
                if (minmn != 0)
                {
                    iws = 3 * n + 1;
                    lwkopt = 2 * n + (n + 1) * AB(1, "DGEQRF", " ", m, n, -1, -1);
                }
                work[0] = lwkopt;
                if (lwork < iws && !query)
                    info = -8;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("DGEQP3", -info);
                return;
            }
            if (query)
                return;
            var ops = CoreImplementations<double>.LinearAlgebra;
            // The columns marked in jpvt are moved to the front.
            int nfxd = 0;
            for (int j = 0; j < n; j++)
            {
                if (jpvt[j] != 0)
                {
                    if (j != nfxd)
                    {
                        ops.Swap(m, a.Column(j), a.Column(nfxd));
                        jpvt[j] = jpvt[nfxd];
                        jpvt[nfxd] = j + 1;
                    }
                    else
                    {
                        jpvt[j] = j + 1;
                    }
                    nfxd++;
                }
                else
                {
                    jpvt[j] = j + 1;
                }
            }
            // The fixed columns are factored without pivoting, and the rest updated.
            if (nfxd > 0)
            {
                int na = Math.Min(m, nfxd);
                AB(m, na, a, tau, work, out info);
                if (na < n)
                    DB(MatrixOperationSide.Left, TransposeOperation.Transpose, m, n - na, na, a, tau, a.From(0, na), work, out info);
            }
            if (nfxd < minmn)
            {
                int sm = m - nfxd, sn = n - nfxd, sminmn = minmn - nfxd;
                int nb = AB(1, "DGEQRF", " ", sm, sn, -1, -1), nbmin = 2, nx = 0;
                if (nb > 1 && nb < sminmn)
                {
                    nx = Math.Max(0, AB(3, "DGEQRF", " ", sm, sn, -1, -1));
                    if (nx < sminmn)
                    {
                        int minws = 2 * sn + (sn + 1) * nb;
                        iws = Math.Max(iws, minws);
                        if (lwork < minws)
                        {
                            nb = (lwork - 2 * sn) / (sn + 1);
                            nbmin = Math.Max(2, AB(2, "DGEQRF", " ", sm, sn, -1, -1));
                        }
                    }
                }
                // The first n elements of work hold the exact column norms, the next n the partial ones.
                for (int j = nfxd; j < n; j++)
                {
                    work[j] = ops.TwoNorm(sm, a.ColumnFrom(nfxd, j));
                    work[n + j] = work[j];
                }
                int jj = nfxd;
                if (nb >= nbmin && nb < sminmn && nx < sminmn)
                {
                    int topbmn = minmn - nx;
                    while (jj < topbmn)
                    {
                        int jb = Math.Min(nb, topbmn - jj), fjb;
                        HY.V(m, n - jj, jj, jb, out fjb, a.From(0, jj), jpvt.From(jj), tau.From(jj), work.From(jj), work.From(n + jj), work.From(2 * n), work.AsArray2DFrom(2 * n + jb, n - jj));
                        jj += fjb;
                    }
                }
                if (jj < minmn)
                    HY.O(m, n - jj, jj, a.From(0, jj), jpvt.From(jj), tau.From(jj), work.From(jj), work.From(n + jj), work.From(2 * n));
            }
            work[0] = iws;
        }

        /// <summary>ZLAQR2: the aggressive early deflation of the small multishift QR, with the single-shift QR on its window.</summary>
        public static void O(bool wantt, bool wantz, int n, int ktop, int kbot, int nw, Array2D<Complex<double>> h, int iloz, int ihiz, Array2D<Complex<double>> z, out int ns, out int nd, Array1D<Complex<double>> sh, Array2D<Complex<double>> v, int nh, Array2D<Complex<double>> t, int nv, Array2D<Complex<double>> wv, Array1D<Complex<double>> work, int lwork) { VE<double>.O(wantt, wantz, n, ktop, kbot, nw, h, iloz, ihiz, z, out ns, out nd, sh, v, nh, t, nv, wv, work, lwork); }

        /// <summary>The magnitudes the complex routines cache as delegates.</summary>
        internal sealed class cr
        {
            internal static readonly cr ezo = new cr();
            internal static Func<Complex<double>, double> fae;
            /// <summary>|re| + |im|.</summary>
            internal double NB(Complex<double> z) { return Math.Abs(z.Re) + Math.Abs(z.Im); }
            /// <summary>|re| + |im|.</summary>
            internal double LB(Complex<double> z) { return Math.Abs(z.Re) + Math.Abs(z.Im); }
            /// <summary>|re| + |im|.</summary>
            internal double IB(Complex<double> z) { return Math.Abs(z.Re) + Math.Abs(z.Im); }
            /// <summary>|re| + |im|.</summary>
            internal double WB(Complex<double> z) { return Math.Abs(z.Re) + Math.Abs(z.Im); }
        }
    }

    internal partial class HY
    {
        /// <summary>The magnitudes the complex triangular solves cache as delegates.</summary>
        internal sealed class bw
        {
            internal static readonly bw dki = new bw();
            internal static Func<Complex<double>, double> dkl, dkm, dla;
            /// <summary>|re| + |im|.</summary>
            internal double Z(Complex<double> z) { return Math.Abs(z.Re) + Math.Abs(z.Im); }
            /// <summary>|re/2| + |im/2|.</summary>
            internal double AB(Complex<double> z) { return Math.Abs(z.Re / 2) + Math.Abs(z.Im / 2); }
            /// <summary>|re| + |im|.</summary>
            internal double BB(Complex<double> z) { return Math.Abs(z.Re) + Math.Abs(z.Im); }
            /// <summary>|re/2| + |im/2|.</summary>
            internal double CB(Complex<double> z) { return Math.Abs(z.Re / 2) + Math.Abs(z.Im / 2); }
            /// <summary>|re| + |im|.</summary>
            internal double OB(Complex<double> z) { return Math.Abs(z.Re) + Math.Abs(z.Im); }
        }
    }

    /// <summary>The arithmetic the complex band condition estimate calls.</summary>
    internal static class InternalMath<T>
    {
        /// <summary>CABS1: |re| + |im|.</summary>
        public static T Abs(Complex<T> z) { return Operations<T>.Add(Operations<T>.Abs(z.Re), Operations<T>.Abs(z.Im)); }
    }

    internal partial class LAPACK
    {
        /// <summary>DLAMCH.</summary>
        static double DLAMCH(char code) { return VE<double>.cc(code); }
        /// <summary>DLABAD.</summary>
        static void DLABAD(ref double small, ref double large) { VE<double>.O(ref small, ref large); }
        /// <summary>DLAPY2.</summary>
        static double DLAPY2(double x, double y) { return VE<double>.bu(x, y); }
        /// <summary>ZLADIV.</summary>
        static Complex<double> ZLADIV(Complex<double> x, Complex<double> y) { return Complex<double>.Divide(x, y); }
        /// <summary>ZLARFG.</summary>
        static void ZLARFG(int n, ref Complex<double> alpha, Array1D<Complex<double>> x, out Complex<double> tau) { VE<double>.V(n, ref alpha, x, out tau); }
    }

    partial class ManagedImplementation
    {
        /// <summary>ILAENV.</summary>
        static int ILAENV(int ispec, string name, string opts, int n1, int n2, int n3, int n4) { return ManagedLapack.ILAENV(ispec, name, opts, n1, n2, n3, n4); }
        /// <summary>ZHETF2.</summary>
        static void ZHETF2(MatrixTriangle uplo, int n, Array2D<Complex<double>> a, Array1D<int> ipiv, out int info) { HY.O(uplo, n, a, ipiv, out info); }
        /// <summary>ZLAHEF.</summary>
        static void ZLAHEF(MatrixTriangle uplo, int n, int nb, out int kb, Array2D<Complex<double>> a, Array1D<int> ipiv, Array2D<Complex<double>> w, out int info) { HY.O(uplo, n, nb, out kb, a, ipiv, w, out info); }
        /// <summary>ZLACGV.</summary>
        static void ZLACGV(int n, ArraySlice<Complex<double>> x) { VE<double>.O(n, x); }
        /// <summary>ZLACN2.</summary>
        static void ZLACN2(int n, Array1D<Complex<double>> v, Array1D<Complex<double>> x, ref double est, ref int kase, Array1D<int> isave) { HY.O(n, v, x, ref est, ref kase, isave); }
    }
}
