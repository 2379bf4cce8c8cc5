/*
 * Holds complex double-precision versions of LAPACK routines that work on Array1D/Array2D storage
 * through row, column and slice views. The largest routine runs shifted QR sweeps on an upper
 * Hessenberg matrix to extract its eigenvalues, optionally keeping the full Schur form and
 * accumulating transformations into Z. The others fill a matrix with constants, build a complex
 * plane rotation, and apply such a rotation to two vectors. ZLAHQR and ZLARTG both take machine
 * constants from DLAMCH, and ZLAHQR calls ZLARFG, ZLADIV and DLABAD from the same partial class.
 * Index arguments named ilo, ihi, iloz and ihiz are 1-based, and the code subtracts one when
 * indexing.
 */
#region Using directives

using System;

using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

#endregion

namespace Extreme
{
    /// <summary>
    /// LAPACK routines translated to C#.
    /// </summary>
    internal partial class LAPACK
    {

        /// <summary>
        /// Translates the LAPACK function ZLAHQR to C#.
        /// </summary>
        public static void ZLAHQR(bool wantt, bool wantz, int n, int ilo, int ihi, Array2D<Complex<double>> h, Array1D<Complex<double>> w, int iloz, int ihiz, Array2D<Complex<double>> z, out int info)
        {
            info = 0;
            LinearAlgebraOperations<double> blas = CoreImplementations<double>.FullLinearAlgebra;
            Complex<double> h11 = Complex<double>.Zero;
            Complex<double> h11s = Complex<double>.Zero;
            Complex<double> h22 = Complex<double>.Zero;
            Complex<double> sum = Complex<double>.Zero;
            Complex<double> t = Complex<double>.Zero;
            Complex<double> tau = Complex<double>.Zero;
            Complex<double> temp = Complex<double>.Zero;
            Complex<double> u1 = Complex<double>.Zero;
            Complex<double> v2 = Complex<double>.Zero;
            Complex<double> x = Complex<double>.Zero;
            Complex<double> y = Complex<double>.Zero;
            double aa1 = 0.0;
            double ab = 0.0;
            double ba = 0.0;
            double bb1 = 0.0;
            double h10 = 0.0;
            double h21s = 0.0;
            double ovfl = 0.0;
            double rtemp = 0.0;
            double s = 0.0;
            double smlnum = 0.0;
            double sx = 0.0;
            double t2 = 0.0;
            double tst = 0.0;
            double ulp = 0.0;
            double unfl = 0.0;
            int i = 0;
            int i1 = 0;
            int i2 = 0;
            int its = 0;
            int j = 0;
            int jhi = 0;
            int jlo = 0;
            int k = 0;
            int l = 0;
            int m = 0;
            int nh = 0;
            int nz = 0;
            bool converged = false;
            // Holds the two-element Householder vector for each bulge-chasing step; v[0] is
            // overwritten by ZLARFG with the new subdiagonal value.
            Array1D<Complex<double>> v = new Array1D<Complex<double>>(2);
            int ld = h.LeadingDimension;
            int ldz = z.LeadingDimension;
            Func<Complex<double>, double> cabs1 = value => Math.Abs(value.Re) + Math.Abs(value.Im);
            info = 0;
            if (n == 0)
            {
                return;
            }
            // A 1×1 active block is already triangular, so its diagonal entry is the eigenvalue.
            if (ilo == ihi)
            {
                w[ilo - 1] = h[ilo - 1, ilo - 1];
                return;
            }
            // Zeroes the entries two and three rows below the diagonal in the active block, so
            // that only the first subdiagonal can be nonzero before iterating.
            i = ilo - 1;
            while (i < ihi - 3)
            {
                h[i + 2, i] = Complex<double>.Zero;
                h[i + 3, i] = Complex<double>.Zero;
                i++;
            }
            if (ilo <= ihi - 2)
            {
                h[ihi - 1, ihi - 3] = Complex<double>.Zero;
            }
            // With wantt the whole matrix is updated so the Schur form is valid; otherwise only
            // rows and columns of the active block are touched.
            if (wantt)
            {
                jlo = 0;
                jhi = n;
            }
            else
            {
                jlo = ilo - 1;
                jhi = ihi;
            }
            // Makes each subdiagonal entry real by a diagonal unitary similarity. temp is the
            // conjugate unit phase of h[j,j-1], so row j is scaled by temp and column j by its
            // conjugate; Z's column gets the same scaling to stay consistent.
            j = ilo;
            while (j < ihi)
            {
                if (h[j, j - 1].Im != 0.0)
                {
                    temp = h[j, j - 1] / cabs1(h[j, j - 1]);
                    temp = Complex<double>.Conjugate(temp) / Complex<double>.Abs(temp);
                    h[j, j - 1] = new Complex<double>(Complex<double>.Abs(h[j, j - 1]));
                    blas.MultiplyInPlace(jhi - j, temp, h.RowFrom(j, j));
                    blas.MultiplyInPlace(Math.Min(jhi, j + 2) - jlo, Complex<double>.Conjugate(temp), h.ColumnFrom(jlo, j));
                    if (wantz)
                    {
                        blas.MultiplyInPlace(ihiz - iloz + 1, Complex<double>.Conjugate(temp), z.ColumnFrom(iloz - 1, j));
                    }
                }
                j++;
            }
            nh = ihi - ilo + 1;
            nz = ihiz - iloz + 1;
            // smlnum is the absolute level below which a subdiagonal entry counts as zero, growing
            // with the block size nh relative to the precision ulp.
            unfl = DLAMCH('S');
            ovfl = 1.0 / unfl;
            DLABAD(ref unfl, ref ovfl);
            ulp = DLAMCH('P');
            smlnum = unfl * (nh / ulp);
            // For wantt the update range is fixed here; otherwise i1 and i2 are reset to the
            // current active block on every sweep.
            if (wantt)
            {
                i1 = 0;
                i2 = n;
            }

            // i is the 0-based bottom row of the unreduced block. Eigenvalues are found from the
            // bottom up, and after each one the block shrinks to rows above the split point l.
            i = ihi - 1;
            while (true)
            {
                if (i + 1 < ilo)
                {
                    break;
                }
                l = ilo - 1;
                its = 0;
                converged = false;
                // Allows 31 sweeps (its = 0 to 30) per eigenvalue before giving up.
                while (its <= 30)
                {
                    // Scans upward from row i for a negligible subdiagonal h[k,k-1]; k stops at l
                    // when none is found, so the whole remaining block stays active.
                    k = i;
                    while (k >= l + 1)
                    {
                        if (cabs1(h[k, k - 1]) <= smlnum)
                        {
                            break;
                        }
                        tst = cabs1(h[k - 1, k - 1]) + cabs1(h[k, k]);
                        // If both neighbouring diagonals are zero, nearby subdiagonal entries are
                        // added to tst so the relative test still has a scale.
                        if (tst == Complex<double>.Zero)
                        {
                            if (k + -1 >= ilo)
                            {
                                tst = tst + Math.Abs(h[k - 1, k + -2].Re);
                            }
                            if (k + 2 <= ihi)
                            {
                                tst = tst + Math.Abs(h[k + 1, k].Re);
                            }
                        }
                        // The cheap relative test only nominates a candidate; the second test
                        // compares products of the off-diagonal pair and of the diagonal
                        // difference, so a split is accepted only if it perturbs the 2×2
                        // eigenvalues by about ulp.
                        if (Math.Abs(h[k, k - 1].Re) <= ulp * tst)
                        {
                            ab = Math.Max(cabs1(h[k, k - 1]), cabs1(h[k - 1, k]));
                            ba = Math.Min(cabs1(h[k, k - 1]), cabs1(h[k - 1, k]));
                            aa1 = Math.Max(cabs1(h[k, k]), cabs1(h[k - 1, k - 1] - h[k, k]));
                            bb1 = Math.Min(cabs1(h[k, k]), cabs1(h[k - 1, k - 1] - h[k, k]));
                            s = aa1 + ab;
                            if (ba * (ab / s) <= Math.Max(smlnum, ulp * (bb1 * (aa1 / s))))
                            {
                                break;
                            }
                        }
                        k--;
                    }
                    l = k;
                    // Sets the found subdiagonal exactly to zero so the blocks are decoupled from
                    // here on.
                    if (l + 1 > ilo)
                    {
                        h[l, l - 1] = Complex<double>.Zero;
                    }
                    // l equal to i means the bottom row has split off as a 1×1 block, so h[i,i] is
                    // an eigenvalue.
                    if (l >= i)
                    {
                        converged = true;
                        break;
                    }
                    if (!wantt)
                    {
                        i1 = l;
                        i2 = i + 1;
                    }
                    // At iterations 10 and 20 an exceptional shift built from a subdiagonal
                    // magnitude replaces the usual shift, to break cycles where the ordinary shift
                    // stalls.
                    if (its == 10)
                    {
                        s = 0.75 * Math.Abs(h[l + 1, l].Re);
                        t = s + h[l, l];
                    }
                    else if (its == 20)
                    {
                        s = 0.75 * Math.Abs(h[i, i - 1].Re);
                        t = s + h[i, i];
                    }
                    else
                    {
                        t = h[i, i];
                        // Ordinary shift: the eigenvalue of the trailing 2×2 block closer to
                        // h[i,i]. u1 is a square root of the off-diagonal product, and x is half
                        // the diagonal difference.
                        u1 = Complex<double>.Sqrt(h[i - 1, i]) * Complex<double>.Sqrt(h[i, i - 1]);
                        s = cabs1(u1);
                        if (s != 0.0)
                        {
                            x = 0.5 * (h[i - 1, i - 1] - t);
                            sx = cabs1(x);
                            s = Math.Max(s, cabs1(x));
                            // Scaling x and u1 by s before squaring keeps the square root from
                            // overflowing or underflowing. y's sign is then chosen so x+y does not
                            // cancel, which keeps the ZLADIV quotient accurate.
                            y = s * Complex<double>.Sqrt(Complex<double>.Pow(x / s, 2) + Complex<double>.Pow(u1 / s, 2));
                            if (sx > 0.0)
                            {
                                if ((x / sx).Re * y.Re + (x / sx).Im * y.Im < 0.0)
                                {
                                    y = -y;
                                }
                            }
                            t = t - (u1 * ZLADIV(u1, x + y));
                        }
                    }
                    // Looks for two consecutive small subdiagonals so the QR sweep can start at
                    // row m instead of l. v stores the scaled first column of H - tI for the
                    // candidate start.
                    m = i - 1;
                    while (m >= l + 1)
                    {
                        h11 = h[m, m];
                        h22 = h[m + 1, m + 1];
                        h11s = h11 - t;
                        h21s = h[m + 1, m].Re;
                        s = cabs1(h11s) + Math.Abs(h21s);
                        h11s = h11s / s;
                        h21s = h21s / s;
                        v[0] = h11s;
                        v[1] = new Complex<double>(h21s);
                        h10 = h[m, m - 1].Re;
                        if (Math.Abs(h10) * Math.Abs(h21s) <= ulp * (cabs1(h11s) * (cabs1(h11) + cabs1(h22))))
                        {
                            break;
                        }
                        m--;
                    }
                    // When the loop runs down to l without breaking, v was last computed for m =
                    // l+1, so it is recomputed for the true start row l.
                    if (m == l)
                    {
                        h11 = h[l, l];
                        h22 = h[l + 1, l + 1];
                        h11s = h11 - t;
                        h21s = h[l + 1, l].Re;
                        s = cabs1(h11s) + Math.Abs(h21s);
                        h11s = h11s / s;
                        h21s = h21s / s;
                        v[0] = h11s;
                        v[1] = new Complex<double>(h21s);
                    }
                    // Single-shift QR sweep: each reflector acts on rows and columns k and k+1,
                    // chasing the bulge down to row i.
                    k = m;
                    while (k < i)
                    {
                        ArraySlice<Complex<double>> rh = h.Row(k);
                        Array1D<Complex<double>> ch = h.Column(k);
                        Array1D<Complex<double>> cz = z.Column(k);
                        // After the first step, the reflector is built from the bulge column k-1
                        // rather than from the shift vector.
                        if (k > m)
                        {
                            blas.Copy(2, h.ColumnFrom(k, k - 1), v);
                        }
                        // ZLARFG turns v into a reflector with implicit leading 1, returning tau,
                        // and overwrites v[0] with the resulting value beta.
                        ZLARFG(2, ref v.Values[v.GetIndex(0)], v.From(1), out tau);
                        if (k > m)
                        {
                            // The reflector maps the bulge column to (beta, 0), so beta becomes
                            // the new subdiagonal entry and the bulge below it is cleared.
                            h[k, k - 1] = v[0];
                            h[k + 1, k - 1] = Complex<double>.Zero;
                        }
                        v2 = v[1];
                        // Because h[k+1,*] is kept real and v[0] is implicitly 1, t2 = Re(tau·v2)
                        // combines the second-row contribution in one real factor.
                        t2 = (tau * v2).Re;
                        j = k;
                        // Applies the reflector from the left to rows k and k+1, columns k up to
                        // i2-1.
                        while (j < i2)
                        {
                            sum = ComplexDoubleOperations.ConjugateMultiply(tau, rh[j]) + (t2 * h[k + 1, j]);
                            rh[j] = rh[j] - sum;
                            h[k + 1, j] = h[k + 1, j] - (sum * v2);
                            j++;
                        }
                        j = i1;
                        // Applies it from the right to columns k and k+1; rows stop at k+2 (or i)
                        // because the matrix below is still Hessenberg plus the bulge.
                        while (j < Math.Min(k + 3, i + 1))
                        {
                            sum = (tau * ch[j]) + (t2 * h[j, k + 1]);
                            ch[j] = ch[j] - sum;
                            h[j, k + 1] = h[j, k + 1] - ComplexDoubleOperations.ConjugateMultiply(v2, sum);
                            j++;
                        }
                        // The same right-side update is applied to the requested rows of Z to
                        // accumulate the similarity.
                        if (wantz)
                        {
                            j = iloz - 1;
                            while (j < ihiz)
                            {
                                sum = (tau * cz[j]) + (t2 * z[j, k + 1]);
                                cz[j] = cz[j] - sum;
                                z[j, k + 1] = z[j, k + 1] - ComplexDoubleOperations.ConjugateMultiply(v2, sum);
                                j++;
                            }
                        }
                        // When the sweep starts inside the block (m > l), the first reflector
                        // leaves h[m+1,m] complex. Scaling by the unit phase of 1-tau restores
                        // real subdiagonals, and rows and columns j ≠ m+1 are rescaled to keep the
                        // similarity exact.
                        if (k == m && m > l)
                        {
                            temp = Complex<double>.One - tau;
                            temp = temp / Complex<double>.Abs(temp);
                            h[m + 1, m] = h[m + 1, m] * Complex<double>.Conjugate(temp);
                            if (m + 3 <= i + 1)
                            {
                                h[m + 2, m + 1] = h[m + 2, m + 1] * temp;
                            }
                            j = m;
                            while (j < i + 1)
                            {
                                if (j + 1 != m + 2)
                                {
                                    if (i2 > j + 1)
                                    {
                                        blas.MultiplyInPlace(i2 - j - 1, temp, h.RowFrom(j, j + 1));
                                    }
                                    blas.MultiplyInPlace(j - i1, Complex<double>.Conjugate(temp), h.ColumnFrom(i1, j));
                                    if (wantz)
                                    {
                                        blas.MultiplyInPlace(nz, Complex<double>.Conjugate(temp), z.ColumnFrom(iloz - 1, j));
                                    }
                                }
                                j++;
                            }
                        }
                        k++;
                    }
                    // After the sweep the bottom subdiagonal may be complex; it is made real with
                    // one more diagonal phase scaling of row i, column i and Z's column i.
                    temp = h[i, i - 1];
                    if (temp.Im != 0.0)
                    {
                        rtemp = Complex<double>.Abs(temp);
                        h[i, i - 1] = new Complex<double>(rtemp);
                        temp = temp / rtemp;
                        if (i2 > i + 1)
                        {
                            blas.MultiplyInPlace(i2 - i - 1, Complex<double>.Conjugate(temp), h.RowFrom(i, i + 1));
                        }
                        blas.MultiplyInPlace(i - i1, temp, h.ColumnFrom(i1, i));
                        if (wantz)
                        {
                            blas.MultiplyInPlace(nz, temp, z.ColumnFrom(iloz - 1, i));
                        }
                    }
                    its++;
                }
                // No split within the iteration limit. info gets the 1-based row i+1, and entries
                // of w below it already hold converged eigenvalues.
                if (!converged)
                {
                    info = i + 1;
                    return;
                }
                // Stores the eigenvalue, then moves i above the split so the next block ends at
                // row l-1.
                w[i] = h[i, i];
                i = l - 1;
            }

        }

        /// <summary>
        /// Translates the LAPACK function ZLASET to C#.
        /// </summary>
        public static void ZLASET(MatrixTriangle uplo, int m, int n, Complex<double> alpha, Complex<double> beta, Array2D<Complex<double>> a)
        {
            // Sets the strictly upper part, the strictly lower part, or the whole leading m×n
            // block to alpha, then puts beta on the first min(m,n) diagonal entries.
            int i = 0;
            int j = 0;
            int lda = a.LeadingDimension;
            if (uplo == MatrixTriangle.Upper)
            {
                // Column j has j entries above the diagonal, capped at m. For m=3 and n=4, columns
                // 1, 2 and 3 receive 1, 2 and 3 alpha values.
                j = 1;
                while (j < n)
                {
                    Array1D<Complex<double>> aj = a.Column(j);
                    BLAS.Fill<Complex<double>>(Math.Min(j, m), alpha, aj);
                    j++;
                }
                i = 0;
                while (i < Math.Min(n, m))
                {
                    a[i, i] = beta;
                    i++;
                }
            }
            else if (uplo == MatrixTriangle.Lower)
            {
                // Column j has m-j-1 entries below the diagonal, starting at row j+1.
                j = 0;
                while (j < Math.Min(m, n))
                {
                    Array1D<Complex<double>> aj = a.Column(j);
                    BLAS.Fill<Complex<double>>(m - j - 1, alpha, aj.From(j + 1));
                    j++;
                }
                i = 0;
                while (i < Math.Min(n, m))
                {
                    a[i, i] = beta;
                    i++;
                }
            }
            else
            {
                // Any uplo other than Upper or Lower fills the full block.
                j = 0;
                while (j < n)
                {
                    Array1D<Complex<double>> aj = a.Column(j);
                    BLAS.Fill<Complex<double>>(m, alpha, aj);
                    j++;
                }
                i = 0;
                while (i < Math.Min(m, n))
                {
                    a[i, i] = beta;
                    i++;
                }
            }
        }

        /// <summary>
        /// Translates the LAPACK function ZLARTG to C#.
        /// </summary>
        public static void ZLARTG(Complex<double> f, Complex<double> g, out double cs, out Complex<double> sn, out Complex<double> r)
        {
            // Builds cs (real) and sn (complex) so that the rotation [cs sn; -conj(sn) cs] maps
            // (f, g) to (r, 0).
            cs = 0.0;
            sn = Complex<double>.Zero;
            r = Complex<double>.Zero;
            int count = 0;
            int j = 0;
            double d = 0.0;
            double di = 0.0;
            double dr = 0.0;
            double eps = 0.0;
            double f2 = 0.0;
            double f2s = 0.0;
            double g2 = 0.0;
            double g2s = 0.0;
            double safmin = 0.0;
            double safmn2 = 0.0;
            double safmx2 = 0.0;
            double scale = 0.0;
            Complex<double> ff = Complex<double>.Zero;
            Complex<double> fs = Complex<double>.Zero;
            Complex<double> gs = Complex<double>.Zero;
            // abs1 is the largest component magnitude, used to choose scaling. abssq is the
            // squared modulus, used for the rotation itself.
            Func<Complex<double>, double> abs1 = value => Math.Max(Math.Abs(value.Re), Math.Abs(value.Im));
            Func<Complex<double>, double> abssq = value => value.Re * value.Re + value.Im * value.Im;
            safmin = DLAMCH('S');
            eps = DLAMCH('E');
            // safmn2 is a power of the machine base near the square root of safmin/eps. Scaling by
            // it or by its reciprocal changes no mantissa bits, so it is exact.
            safmn2 = Elementary.Pow(DLAMCH('B'), (int)(Math.Log(safmin / eps) / Math.Log(DLAMCH('B')) / 2.0));
            safmx2 = 1.0 / safmn2;
            scale = Math.Max(abs1(f), abs1(g));
            fs = f;
            gs = g;
            count = 0;
            // Scales f and g into a range where squaring them cannot overflow or underflow. count
            // records the net number of steps so r can be unscaled at the end.
            if (scale >= safmx2)
            {
                do
                {
                    count++;
                    fs *= safmn2;
                    gs *= safmn2;
                    scale *= safmn2;
                } while (scale >= safmx2);
            }
            else if (scale <= safmn2)
            {
                // A tiny f with g exactly zero needs no rotation: the identity with r = f is
                // returned.
                if (g == Complex<double>.Zero)
                {
                    cs = 1.0;
                    sn = Complex<double>.Zero;
                    r = f;
                    return;
                }
                do
                {
                    count--;
                    fs *= safmx2;
                    gs *= safmx2;
                    scale *= safmx2;
                } while (scale <= safmn2);
            }
            f2 = abssq(fs);
            g2 = abssq(gs);
            // Case where f is negligible next to g: the ratio 1+g2/f2 is avoided, and cs and the
            // phase of sn are computed directly.
            if (f2 <= Math.Max(g2, 1.0) * safmin)
            {
                // For f = 0, cs is 0 and sn is the conjugate unit phase of g, so r equals |g|.
                if (f == Complex<double>.Zero)
                {
                    cs = 0.0;
                    r = new Complex<double>(DLAPY2(g.Re, g.Im));
                    d = DLAPY2(gs.Re, gs.Im);
                    sn = new Complex<double>(gs.Re / d, -gs.Im / d);
                    return;
                }
                f2s = DLAPY2(fs.Re, fs.Im);
                g2s = Math.Sqrt(g2);
                cs = f2s / g2s;
                // ff is f's unit phase. Small f is prescaled by safmx2 first so DLAPY2 of its
                // parts keeps precision.
                if (abs1(f) > 1.0)
                {
                    d = DLAPY2(f.Re, f.Im);
                    ff = new Complex<double>(f.Re / d, f.Im / d);
                }
                else
                {
                    dr = safmx2 * f.Re;
                    di = safmx2 * f.Im;
                    d = DLAPY2(dr, di);
                    ff = new Complex<double>(dr / d, di / d);
                }
                sn = ff * new Complex<double>(gs.Re / g2s, -gs.Im / g2s);
                r = new Complex<double>(cs) * f + sn * g;
                return;
            }
            // Normal case, with no unscaling needed for cs or sn. For f=3 and g=4, f2s = √(1+16/9)
            // = 5/3, so r = 5, cs = 0.6, d = 25, and sn becomes 0.8.
            f2s = Math.Sqrt(1.0 + g2 / f2);
            r = new Complex<double>(f2s * fs.Re, f2s * fs.Im);
            cs = 1.0 / f2s;
            d = f2 + g2;
            sn = new Complex<double>(r.Re / d, r.Im / d);
            sn = ComplexDoubleOperations.ConjugateMultiply(gs, sn);
            // Only r carries the scaling. Down-scaled inputs (count > 0) are multiplied back by
            // safmx2, and up-scaled ones by safmn2, once per recorded step.
            if (count != 0)
            {
                if (count > 0)
                {
                    j = 0;
                    while (j < count)
                    {
                        r = r * safmx2;
                        j++;
                    }
                    return;
                }
                j = 0;
                while (j < -count)
                {
                    r = r * safmn2;
                    j++;
                }
            }
        }

        /// <summary>
        /// Translates the LAPACK function ZROT to C#.
        /// </summary>
        public static void ZROT(int n, ArraySlice<Complex<double>> cx, ArraySlice<Complex<double>> cy, double c, Complex<double> s)
        {
            // Applies the rotation x ← c·x + s·y and y ← c·y - conj(s)·x elementwise to n pairs,
            // working on the slices' underlying storage with their strides.
            int i = 0;
            int ix = 0;
            int iy = 0;
            Complex<double> stemp = Complex<double>.Zero;
            Array1D<Complex<double>> x = cx.AsArray1D();
            int incx = cx.Stride;
            Array1D<Complex<double>> y = cy.AsArray1D();
            int incy = cy.Stride;
            // n of zero or less leaves both vectors unchanged.
            if (n <= 0)
            {
                return;
            }
            if (incx != 1 || incy != 1)
            {
                ix = 0;
                iy = 0;
                // A negative stride starts at the far end, as in BLAS. For n=3 and incx=-2, ix
                // starts at 4 and visits 4, 2, 0.
                if (incx < 0)
                {
                    ix = (-n + 1) * incx;
                }
                if (incy < 0)
                {
                    iy = (-n + 1) * incy;
                }
                i = 0;
                while (i < n)
                {
                    stemp = c * x[ix] + s * y[iy];
                    y[iy] = c * y[iy] - ComplexDoubleOperations.ConjugateMultiply(s, x[ix]);
                    // x is written last because the y update still needs the old x.
                    x[ix] = stemp;
                    ix += incx;
                    iy += incy;
                    i++;
                }
                return;
            }
            i = 0;
            while (i < n)
            {
                stemp = c * x[i] + s * y[i];
                y[i] = c * y[i] - ComplexDoubleOperations.ConjugateMultiply(s, x[i]);
                x[i] = stemp;
                i++;
            }
        }

    }
}
