using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using A;

// The double-precision LAPACK routines the ports of HY call and no file holds: the small bidiagonal SVD (DLASDQ),
// the dqds singular values (DLASQ1, by the generic port of VE.DqdsDriverAndBidiagonalSingularValues.cs), the complex reciprocal scaling (ZDRSCL) and norm estimator (ZLACN2), the row
// interchanges of a real matrix (DLASWP), the balancing of a complex matrix and its back-transformation (ZGEBAL,
// ZGEBAK), the reduction of a Hermitian matrix to tridiagonal form (ZHETRD) and the product of a triangular factor
// with its transpose (DLAUUM).
namespace Extreme
{
    internal partial class HY
    {
        /// <summary>
        /// DLASDQ: the SVD of an n-by-n (sqre = 0) or n-by-(n+1) (sqre = 1) upper or lower bidiagonal matrix by
        /// implicit QR (DBDSQR), with the rotations applied to vt (ncvt columns), u (nru rows) and c (ncc columns); the
        /// singular values come back in increasing order.
        /// </summary>
        public static void O(MatrixTriangle uplo, int sqre, int n, int ncvt, int nru, int ncc, Array1D<double> d, Array1D<double> e, Array2D<double> vt, Array2D<double> u, Array2D<double> c, Array1D<double> work, out int info)
        {
            info = 0;
            int iuplo = uplo == MatrixTriangle.Upper ? 1 : uplo == MatrixTriangle.Lower ? 2 : 0;
            if (iuplo == 0)
                info = -1;
            else if (sqre < 0 || sqre > 1)
                info = -2;
            else if (n < 0)
                info = -3;
            else if (ncvt < 0)
                info = -4;
            else if (nru < 0)
                info = -5;
            else if (ncc < 0)
                info = -6;
            else if ((ncvt == 0 && vt.LeadingDimension < 1) || (ncvt > 0 && vt.LeadingDimension < Math.Max(1, n)))
                info = -10;
            else if (u.LeadingDimension < Math.Max(1, nru))
                info = -12;
            else if ((ncc == 0 && c.LeadingDimension < 1) || (ncc > 0 && c.LeadingDimension < Math.Max(1, n)))
                info = -14;
            if (info != 0)
            {
                ManagedLapack.ReportError("DLASDQ", -info);
                return;
            }
            if (n == 0)
                return;
            bool rotate = ncvt > 0 || nru > 0 || ncc > 0;
            int np1 = n + 1;
            int sqre1 = sqre;
            double cs, sn, r;
            // A non-square upper bidiagonal matrix is first rotated to lower bidiagonal form from the right.
            if (iuplo == 1 && sqre1 == 1)
            {
                for (int i = 0; i < n - 1; i++)
                {
                    V(d[i], e[i], out cs, out sn, out r);
                    d[i] = r;
                    e[i] = sn * d[i + 1];
                    d[i + 1] = cs * d[i + 1];
                    if (rotate)
                    {
                        work[i] = cs;
                        work[n + i] = sn;
                    }
                }
                V(d[n - 1], e[n - 1], out cs, out sn, out r);
                d[n - 1] = r;
                e[n - 1] = 0;
                if (rotate)
                {
                    work[n - 1] = cs;
                    work[2 * n - 1] = sn;
                }
                iuplo = 2;
                sqre1 = 0;
                if (ncvt > 0)
                    O(MatrixOperationSide.Left, 'V', 'F', np1, ncvt, work, work.From(n), vt);
            }
            // A lower bidiagonal matrix is rotated to upper bidiagonal form from the left.
            if (iuplo == 2)
            {
                for (int i = 0; i < n - 1; i++)
                {
                    V(d[i], e[i], out cs, out sn, out r);
                    d[i] = r;
                    e[i] = sn * d[i + 1];
                    d[i + 1] = cs * d[i + 1];
                    if (rotate)
                    {
                        work[i] = cs;
                        work[n + i] = sn;
                    }
                }
                if (sqre1 == 1)
                {
                    V(d[n - 1], e[n - 1], out cs, out sn, out r);
                    d[n - 1] = r;
                    if (rotate)
                    {
                        work[n - 1] = cs;
                        work[2 * n - 1] = sn;
                    }
                }
                if (nru > 0)
                    O(MatrixOperationSide.Right, 'V', 'F', nru, sqre1 == 0 ? n : np1, work, work.From(n), u);
                if (ncc > 0)
                    O(MatrixOperationSide.Left, 'V', 'F', sqre1 == 0 ? n : np1, ncc, work, work.From(n), c);
            }
            O(MatrixTriangle.Upper, n, ncvt, nru, ncc, d, e, vt, u, c, work, out info);
            // The singular values are sorted into increasing order, with one exchange per vector.
            var ops = CoreImplementations<double>.LinearAlgebra;
            for (int i = 0; i < n; i++)
            {
                int isub = i;
                double smin = d[i];
                for (int j = i + 1; j < n; j++)
                {
                    if (d[j] < smin)
                    {
                        isub = j;
                        smin = d[j];
                    }
                }
                if (isub != i)
                {
                    d[isub] = d[i];
                    d[i] = smin;
                    if (ncvt > 0)
                        ops.Swap(ncvt, vt.Row(isub), vt.Row(i));
                    if (nru > 0)
                        ops.Swap(nru, u.Column(isub), u.Column(i));
                    if (ncc > 0)
                        ops.Swap(ncc, c.Row(isub), c.Row(i));
                }
            }
        }

        /// <summary>DLASQ1: the singular values of the bidiagonal matrix (d, e) to high relative accuracy, in decreasing order, by the generic port VE&lt;double&gt;.V.</summary>
        public static void V(int n, Array1D<double> d, Array1D<double> e, Array1D<double> work, out int info) { VE<double>.V(n, d, e, work, out info); }

        /// <summary>ZDRSCL: x = x / sa, in steps that avoid overflow and underflow.</summary>
        public static void O(int n, double sa, ArraySlice<Complex<double>> x)
        {
            if (n <= 0)
                return;
            var ops = CoreImplementations<double>.LinearAlgebra;
            double smlnum = O('S'), bignum = 1 / smlnum;
            O(ref smlnum, ref bignum);
            double cden = sa, cnum = 1;
            bool done;
            do
            {
                double cden1 = cden * smlnum, cnum1 = cnum / bignum, mul;
                if (Math.Abs(cden1) > Math.Abs(cnum) && cnum != 0)
                {
                    mul = smlnum;
                    done = false;
                    cden = cden1;
                }
                else if (Math.Abs(cnum1) > Math.Abs(cden))
                {
                    mul = bignum;
                    done = false;
                    cnum = cnum1;
                }
                else
                {
                    mul = cnum / cden;
                    done = true;
                }
                ops.MultiplyInPlace(n, mul, x);
            } while (!done);
        }

        /// <summary>
        /// ZLACN2: estimates the 1-norm of a complex matrix by reverse communication: each return with kase = 1 asks
        /// for x to be overwritten by A·x, with kase = 2 by Aᴴ·x; kase = 0 on return means est holds the estimate and v
        /// a vector with A·v of that norm. isave keeps the state between calls.
        /// </summary>
        public static void O(int n, Array1D<Complex<double>> v, Array1D<Complex<double>> x, ref double est, ref int kase, Array1D<int> isave)
        {
            const int itmax = 5;
            double safmin = O('S');
            if (kase == 0)
            {
                for (int i = 0; i < n; i++)
                    x[i] = new Complex<double>(1.0 / n);
                kase = 1;
                isave[0] = 1;
                return;
            }
            switch (isave[0])
            {
                case 1:
                    if (n == 1)
                    {
                        v[0] = x[0];
                        est = Complex<double>.Abs(v[0]);
                        kase = 0;
                        return;
                    }
                    est = SumOfMagnitudes(n, x);
                    ToUnitPhases(n, x, safmin);
                    kase = 2;
                    isave[0] = 2;
                    return;
                case 2:
                    isave[1] = LargestMagnitude(n, x);
                    isave[2] = 2;
                    UnitVector(n, x, isave[1]);
                    kase = 1;
                    isave[0] = 3;
                    return;
                case 3:
                {
                    for (int i = 0; i < n; i++)
                        v[i] = x[i];
                    double estold = est;
                    est = SumOfMagnitudes(n, v);
                    if (est > estold)
                    {
                        ToUnitPhases(n, x, safmin);
                        kase = 2;
                        isave[0] = 4;
                        return;
                    }
                    break;
                }
                case 4:
                {
                    int jlast = isave[1];
                    isave[1] = LargestMagnitude(n, x);
                    if (Complex<double>.Abs(x[jlast - 1]) != Complex<double>.Abs(x[isave[1] - 1]) && isave[2] < itmax)
                    {
                        isave[2]++;
                        UnitVector(n, x, isave[1]);
                        kase = 1;
                        isave[0] = 3;
                        return;
                    }
                    break;
                }
                case 5:
                {
                    double temp = 2 * (SumOfMagnitudes(n, x) / (3 * n));
                    if (temp > est)
                    {
                        for (int i = 0; i < n; i++)
                            v[i] = x[i];
                        est = temp;
                    }
                    kase = 0;
                    return;
                }
            }
            // The final stage: x alternates in sign with growing magnitude.
            double altsgn = 1;
            for (int i = 0; i < n; i++)
            {
                x[i] = new Complex<double>(altsgn * (1 + (double)i / (n - 1)));
                altsgn = -altsgn;
            }
            kase = 1;
            isave[0] = 5;
        }

        static double SumOfMagnitudes(int n, Array1D<Complex<double>> x)
        {
            double sum = 0;
            for (int i = 0; i < n; i++)
                sum += Complex<double>.Abs(x[i]);
            return sum;
        }

        /// <summary>IZMAX1: the one-based position of the element of largest modulus.</summary>
        static int LargestMagnitude(int n, Array1D<Complex<double>> x)
        {
            int index = 0;
            double max = Complex<double>.Abs(x[0]);
            for (int i = 1; i < n; i++)
            {
                double value = Complex<double>.Abs(x[i]);
                if (value > max)
                {
                    max = value;
                    index = i;
                }
            }
            return index + 1;
        }

        static void ToUnitPhases(int n, Array1D<Complex<double>> x, double safmin)
        {
            for (int i = 0; i < n; i++)
            {
                double absxi = Complex<double>.Abs(x[i]);
                x[i] = absxi > safmin ? new Complex<double>(x[i].Re / absxi, x[i].Im / absxi) : Complex<double>.One;
            }
        }

        static void UnitVector(int n, Array1D<Complex<double>> x, int position)
        {
            for (int i = 0; i < n; i++)
                x[i] = Complex<double>.Zero;
            x[position - 1] = Complex<double>.One;
        }

        /// <summary>
        /// DLASWP: swaps row k of the n columns of a with row ipiv[k] (one-based) for k = k1..k2 (one-based), in
        /// reverse order when incx is negative.
        /// </summary>
        public static void O(int n, Array2D<double> a, int k1, int k2, Array1D<int> ipiv, int incx)
        {
            int first, last, step, position;
            if (incx > 0)
            {
                position = k1;
                first = k1;
                last = k2;
                step = 1;
            }
            else if (incx < 0)
            {
                position = 1 + (1 - k2) * incx;
                first = k2;
                last = k1;
                step = -1;
            }
            else
            {
                return;
            }
            var ops = CoreImplementations<double>.LinearAlgebra;
            for (int row = first; step > 0 ? row <= last : row >= last; row += step)
            {
                int pivot = ipiv[position - 1];
                if (pivot != row)
                    ops.Swap(n, a.Row(row - 1), a.Row(pivot - 1));
                position += incx;
            }
        }

        /// <summary>
        /// ZGEBAL: balances a complex matrix: permutes isolated eigenvalues to the ends (job 'P' or 'B') and scales the
        /// rows and columns of the rest by powers of 2 ('S' or 'B'). scale holds the one-based permutation indices
        /// outside ilo..ihi (one-based) and the scale factors inside.
        /// </summary>
        public static void O(char job, int n, Array2D<Complex<double>> a, out int ilo, out int ihi, Array1D<double> scale, out int info)
        {
            ilo = 0;
            ihi = 0;
            info = 0;
            var ops = CoreImplementations<double>.LinearAlgebra;
            if (job != 'N' && job != 'P' && job != 'S' && job != 'B')
                info = -1;
            else if (n < 0)
                info = -2;
            else if (a.LeadingDimension < Math.Max(1, n))
                info = -4;
            if (info != 0)
            {
                ManagedLapack.ReportError("ZGEBAL", -info);
                return;
            }
            int start = 0, end = n;
            bool done = false;
            if (n != 0)
            {
                if (job == 'N')
                {
                    for (int i = 0; i < n; i++)
                        scale[i] = 1;
                }
                else
                {
                    if (job != 'S')
                    {
                        // Rows whose off-diagonal part in the active columns is zero go to the bottom.
                        bool found = true;
                        while (found && !done)
                        {
                            found = false;
                            int candidate = end - 1;
                            for (; candidate >= 0; candidate--)
                            {
                                int j = 0;
                                while (j < end && (j == candidate || a[candidate, j].IsZero))
                                    j++;
                                if (j == end)
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (found)
                            {
                                int target = end - 1;
                                scale[target] = candidate + 1;
                                if (candidate != target)
                                {
                                    ops.Swap(end, a.Column(candidate), a.Column(target));
                                    ops.Swap(n - start, a.RowFrom(candidate, start), a.RowFrom(target, start));
                                }
                                if (end == 1)
                                    done = true;
                                else
                                    end--;
                            }
                        }
                        // Columns whose off-diagonal part in the active rows is zero go to the left.
                        found = !done;
                        while (found)
                        {
                            found = false;
                            int candidate = start;
                            for (; candidate < end; candidate++)
                            {
                                int j = start;
                                while (j < end && (j == candidate || a[j, candidate].IsZero))
                                    j++;
                                if (j == end)
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (found)
                            {
                                scale[start] = candidate + 1;
                                if (candidate != start)
                                {
                                    ops.Swap(end, a.Column(candidate), a.Column(start));
                                    ops.Swap(n - start, a.RowFrom(candidate, start), a.RowFrom(start, start));
                                }
                                start++;
                            }
                        }
                    }
                    if (!done)
                    {
                        for (int i = start; i < end; i++)
                            scale[i] = 1;
                        if (job != 'P')
                            BalanceScaling(n, a, start, end, scale, out info);
                    }
                }
            }
            ilo = start + 1;
            ihi = end;
        }

        /// <summary>The scaling part of ZGEBAL: powers of 2 that bring the row and column norms of the active block together.</summary>
        static void BalanceScaling(int n, Array2D<Complex<double>> a, int start, int end, Array1D<double> scale, out int info)
        {
            info = 0;
            var ops = CoreImplementations<double>.LinearAlgebra;
            double sfmin1 = O('S') / O('P'), sfmax1 = 1 / sfmin1, sfmin2 = sfmin1 * 2, sfmax2 = 1 / sfmin2;
            bool noconv;
            do
            {
                noconv = false;
                for (int i = start; i < end; i++)
                {
                    double c = 0, r = 0;
                    for (int j = start; j < end; j++)
                    {
                        if (j == i)
                            continue;
                        c += Math.Abs(a[j, i].Re) + Math.Abs(a[j, i].Im);
                        r += Math.Abs(a[i, j].Re) + Math.Abs(a[i, j].Im);
                    }
                    int ica = ops.AbsoluteMaxIndex(end, a.Column(i));
                    double ca = Complex<double>.Abs(a[ica, i]);
                    int ira = ops.AbsoluteMaxIndex(n - start, a.RowFrom(i, start));
                    double ra = Complex<double>.Abs(a[i, ira + start]);
                    if (c == 0 || r == 0)
                        continue;
                    double g = r / 2, f = 1, s = c + r;
                    while (c < g && Math.Max(f, Math.Max(c, ca)) < sfmax2 && Math.Min(r, Math.Min(g, ra)) > sfmin2)
                    {
                        if (O(c + f + ca + r + g + ra))
                        {
                            info = -3;
                            ManagedLapack.ReportError("ZGEBAL", -info);
                            return;
                        }
                        f *= 2;
                        c *= 2;
                        ca *= 2;
                        r /= 2;
                        g /= 2;
                        ra /= 2;
                    }
                    g = c / 2;
                    while (g >= r && Math.Max(r, ra) < sfmax2 && Math.Min(Math.Min(f, c), Math.Min(g, ca)) > sfmin2)
                    {
                        f /= 2;
                        c /= 2;
                        g /= 2;
                        ca /= 2;
                        r *= 2;
                        ra *= 2;
                    }
                    if (c + r >= 0.95 * s)
                        continue;
                    if (f < 1 && scale[i] < 1 && f * scale[i] <= sfmin1)
                        continue;
                    if (f > 1 && scale[i] > 1 && scale[i] >= sfmax1 / f)
                        continue;
                    scale[i] *= f;
                    noconv = true;
                    ops.MultiplyInPlace(n - start, 1 / f, a.RowFrom(i, start));
                    ops.MultiplyInPlace(end, f, a.Column(i));
                }
            } while (noconv);
        }

        /// <summary>
        /// ZGEBAK: back-transforms the m eigenvectors in v of a matrix balanced by ZGEBAL: the scaling of rows
        /// ilo..ihi (one-based) is undone (right vectors multiplied by scale, left ones divided) and then the
        /// permutations.
        /// </summary>
        public static void O(char job, MatrixOperationSide side, int n, int ilo, int ihi, Array1D<double> scale, int m, Array2D<Complex<double>> v, out int info)
        {
            info = 0;
            var ops = CoreImplementations<double>.LinearAlgebra;
            bool rightv = side == MatrixOperationSide.Right, leftv = side == MatrixOperationSide.Left;
            if (job != 'N' && job != 'P' && job != 'S' && job != 'B')
                info = -1;
            else if (!rightv && !leftv)
                info = -2;
            else if (n < 0)
                info = -3;
            else if (ilo < 1 || ilo > Math.Max(1, n))
                info = -4;
            else if (ihi < Math.Min(ilo, n) || ihi > n)
                info = -5;
            else if (m < 0)
                info = -7;
            else if (v.LeadingDimension < Math.Max(1, n))
                info = -9;
            if (info != 0)
            {
                ManagedLapack.ReportError("ZGEBAK", -info);
                return;
            }
            if (n == 0 || m == 0 || job == 'N')
                return;
            if (ilo != ihi && (job == 'S' || job == 'B'))
            {
                for (int i = ilo - 1; i < ihi; i++)
                    ops.MultiplyInPlace(m, rightv ? scale[i] : 1 / scale[i], v.Row(i));
            }
            if (job == 'P' || job == 'B')
            {
                for (int ii = 0; ii < n; ii++)
                {
                    int i = ii;
                    if (i + 1 >= ilo && i < ihi)
                        continue;
                    if (i + 1 < ilo)
                        i = ilo - ii - 2;
                    int k = (int)scale[i] - 1;
                    if (k != i)
                        ops.Swap(m, v.Row(i), v.Row(k));
                }
            }
        }

        /// <summary>
        /// ZHETRD: reduces the chosen triangle of a Hermitian matrix to real symmetric tridiagonal form T = Qᴴ·A·Q:
        /// the diagonal in d, the off-diagonal in e, and Q as reflectors in a and tau. lwork = -1 reports the
        /// workspace size in work[0].
        /// </summary>
        public static void O(MatrixTriangle uplo, int n, Array2D<Complex<double>> a, Array1D<double> d, Array1D<double> e, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, int lwork, out int info)
        {
            info = 0;
            bool upper = uplo == MatrixTriangle.Upper;
            bool query = lwork == -1;
            if (!upper && uplo != MatrixTriangle.Lower)
                info = -1;
            else if (n < 0)
                info = -2;
            else if (a.LeadingDimension < Math.Max(1, n))
                info = -4;
            else if (lwork < 1 && !query)
                info = -9;
            if (info == 0)
            {
                int nb = Z(1, "ZHETRD", ManagedLapack.Encode(uplo).ToString(), n, -1, -1, -1);
                work[0] = new Complex<double>(Math.Max(1, n * nb));
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("ZHETRD", -info);
                return;
            }
            if (query)
                return;
            if (n == 0)
            {
                work[0] = Complex<double>.One;
                return;
            }
            var ops = CoreImplementations<double>.LinearAlgebra;
            Complex<double> taui;
            if (upper)
            {
                a[n - 1, n - 1] = new Complex<double>(a[n - 1, n - 1].Re);
                for (int i = n - 2; i >= 0; i--)
                {
                    Complex<double> alpha = a[i, i + 1];
                    VE<double>.V(i + 1, ref alpha, (ArraySlice<Complex<double>>)a.Column(i + 1), out taui);
                    e[i] = alpha.Re;
                    if (!taui.IsZero)
                    {
                        a[i, i + 1] = Complex<double>.One;
                        ops.HermitianMultiplyAndAddInPlace(uplo, i + 1, taui, a, a.Column(i + 1), Complex<double>.Zero, tau);
                        alpha = -0.5 * taui * ops.ConjugateDotProduct(i + 1, tau, a.Column(i + 1));
                        ops.MultiplyAndAddInPlace(i + 1, alpha, a.Column(i + 1), tau);
                        ops.HermitianRankUpdate(uplo, i + 1, -Complex<double>.One, a.Column(i + 1), tau, a);
                    }
                    else
                    {
                        a[i, i] = new Complex<double>(a[i, i].Re);
                    }
                    a[i, i + 1] = new Complex<double>(e[i]);
                    d[i + 1] = a[i + 1, i + 1].Re;
                    tau[i] = taui;
                }
                d[0] = a[0, 0].Re;
            }
            else
            {
                a[0, 0] = new Complex<double>(a[0, 0].Re);
                for (int i = 0; i < n - 1; i++)
                {
                    Complex<double> alpha = a[i + 1, i];
                    VE<double>.V(n - i - 1, ref alpha, (ArraySlice<Complex<double>>)a.ColumnFrom(Math.Min(i + 2, n - 1), i), out taui);
                    e[i] = alpha.Re;
                    if (!taui.IsZero)
                    {
                        a[i + 1, i] = Complex<double>.One;
                        ops.HermitianMultiplyAndAddInPlace(uplo, n - i - 1, taui, a.From(i + 1, i + 1), a.ColumnFrom(i + 1, i), Complex<double>.Zero, tau.From(i));
                        alpha = -0.5 * taui * ops.ConjugateDotProduct(n - i - 1, tau.From(i), a.ColumnFrom(i + 1, i));
                        ops.MultiplyAndAddInPlace(n - i - 1, alpha, a.ColumnFrom(i + 1, i), tau.From(i));
                        ops.HermitianRankUpdate(uplo, n - i - 1, -Complex<double>.One, a.ColumnFrom(i + 1, i), tau.From(i), a.From(i + 1, i + 1));
                    }
                    else
                    {
                        a[i + 1, i + 1] = new Complex<double>(a[i + 1, i + 1].Re);
                    }
                    a[i + 1, i] = new Complex<double>(e[i]);
                    d[i] = a[i, i].Re;
                    tau[i] = taui;
                }
                d[n - 1] = a[n - 1, n - 1].Re;
            }
        }

        /// <summary>DLAUUM: overwrites the triangle of a with U·Uᵀ or Lᵀ·L, from the triangular factor it holds.</summary>
        public static void V(MatrixTriangle uplo, int n, Array2D<double> a, out int info)
        {
            info = 0;
            bool upper = uplo == MatrixTriangle.Upper;
            if (!upper && uplo != MatrixTriangle.Lower)
                info = -1;
            else if (n < 0)
                info = -2;
            else if (a.LeadingDimension < Math.Max(1, n))
                info = -4;
            if (info != 0)
            {
                ManagedLapack.ReportError("DLAUUM", -info);
                return;
            }
            var ops = CoreImplementations<double>.LinearAlgebra;
            for (int i = 0; i < n; i++)
            {
                double aii = a[i, i];
                if (upper)
                {
                    if (i < n - 1)
                    {
                        a[i, i] = ops.DotProduct(n - i, a.RowFrom(i, i), a.RowFrom(i, i));
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, i, n - i - 1, 1.0, a.From(0, i + 1), a.RowFrom(i, i + 1), aii, a.Column(i));
                    }
                    else
                    {
                        ops.MultiplyInPlace(i + 1, aii, a.Column(i));
                    }
                }
                else
                {
                    if (i < n - 1)
                    {
                        a[i, i] = ops.DotProduct(n - i, a.ColumnFrom(i, i), a.ColumnFrom(i, i));
                        ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, n - i - 1, i, 1.0, a.From(i + 1, 0), a.ColumnFrom(i + 1, i), aii, a.Row(i));
                    }
                    else
                    {
                        ops.MultiplyInPlace(i + 1, aii, a.Row(i));
                    }
                }
            }
        }
    }
}
