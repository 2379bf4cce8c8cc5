using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    /// <summary>
    /// The single-precision LAPACK auxiliary routines that the ports call and no file holds (machine constants, 2×2
    /// kernels, norms, scaling, sorting, block sizes), and the names the ports call routines by that another part
    /// holds under a readable name. Indices that LAPACK returns (SLAMRG, ILASLC...) stay one-based, as the callers read
    /// them.
    /// </summary>
    internal partial class FUB
    {
        #region Machine constants and scalar helpers

        /// <summary>SLAMCH: single-precision machine parameters, chosen by the first letter of cmach.</summary>
        public static float O(string cmach) { return O(cmach[0]); }

        /// <summary>SLAMCH: single-precision machine parameters, chosen by cmach.</summary>
        public static float O(char cmach)
        {
            switch (char.ToUpperInvariant(cmach))
            {
                case 'E': return 5.96046448e-08f;      // relative machine precision (rounding)
                case 'S': return 1.17549435e-38f;      // safe minimum: 1/sfmin does not overflow
                case 'B': return 2f;                   // base
                case 'P': return 1.1920929e-07f;       // eps * base
                case 'N': return 24f;                  // digits in the mantissa
                case 'R': return 1f;                   // rounding
                case 'M': return -125f;                // minimum exponent
                case 'U': return 1.17549435e-38f;      // underflow threshold
                case 'L': return 128f;                 // maximum exponent
                case 'O': return float.MaxValue;       // overflow threshold
                default: return 0f;
            }
        }

        /// <summary>SISNAN.</summary>
        public static bool O(float value) { return IsNaN(value); }

        /// <summary>SLAMC3: a + b, kept apart so the sum is rounded to single precision.</summary>
        public static float O(float a, float b) { return a + b; }

        /// <summary>SLAPY2.</summary>
        public static float Z(float x, float y) { return Hypotenuse(x, y); }

        /// <summary>SLAPY3: sqrt(x² + y² + z²) without needless overflow.</summary>
        public static float BB(float x, float y, float z)
        {
            float xa = Math.Abs(x), ya = Math.Abs(y), za = Math.Abs(z);
            float w = Math.Max(xa, Math.Max(ya, za));
            if (w == 0f)
                return xa + ya + za;
            return w * (float)Math.Sqrt((xa / w) * (xa / w) + (ya / w) * (ya / w) + (za / w) * (za / w));
        }

        /// <summary>CLADIV: x / y without needless overflow.</summary>
        public static Complex<float> O(Complex<float> x, Complex<float> y) { return Complex<float>.Divide(x, y); }

        static float Sign(float a, float b) { return b >= 0f ? Math.Abs(a) : -Math.Abs(a); }

        /// <summary>SLARTG: a plane rotation with cs·f + sn·g = r and −sn·f + cs·g = 0.</summary>
        public static void Z(float f, float g, out float cs, out float sn, out float r)
        {
            float safmin = O('S'), safmax = 1f / safmin;
            float rtmin = (float)Math.Sqrt(safmin), rtmax = (float)Math.Sqrt(safmax / 2);
            float f1 = Math.Abs(f), g1 = Math.Abs(g);
            if (g == 0f)
            {
                cs = 1f; sn = 0f; r = f;
            }
            else if (f == 0f)
            {
                cs = 0f; sn = Sign(1f, g); r = g1;
            }
            else if (f1 > rtmin && f1 < rtmax && g1 > rtmin && g1 < rtmax)
            {
                float d = (float)Math.Sqrt(f * f + g * g);
                cs = f1 / d;
                r = Sign(d, f);
                sn = g / r;
            }
            else
            {
                float u = Math.Min(safmax, Math.Max(safmin, Math.Max(f1, g1)));
                float fs = f / u, gs = g / u;
                float d = (float)Math.Sqrt(fs * fs + gs * gs);
                cs = Math.Abs(fs) / d;
                r = Sign(d, f);
                sn = gs / r;
                r *= u;
            }
        }

        /// <summary>SLAE2: the eigenvalues rt1 (larger in absolute value) and rt2 of [[a, b], [b, c]].</summary>
        public static void O(float a, float b, float c, out float rt1, out float rt2)
        {
            float sgn1, rt;
            SymmetricEigenvalues(a, b, c, out rt1, out rt2, out sgn1, out rt);
        }

        static void SymmetricEigenvalues(float a, float b, float c, out float rt1, out float rt2, out float sgn1, out float rt)
        {
            float sm = a + c, df = a - c, adf = Math.Abs(df), tb = b + b, ab = Math.Abs(tb);
            float acmx, acmn;
            if (Math.Abs(a) > Math.Abs(c)) { acmx = a; acmn = c; }
            else { acmx = c; acmn = a; }
            if (adf > ab) rt = adf * (float)Math.Sqrt(1f + (ab / adf) * (ab / adf));
            else if (adf < ab) rt = ab * (float)Math.Sqrt(1f + (adf / ab) * (adf / ab));
            else rt = ab * (float)Math.Sqrt(2.0);
            if (sm < 0f)
            {
                rt1 = 0.5f * (sm - rt);
                sgn1 = -1f;
                rt2 = (acmx / rt1) * acmn - (b / rt1) * b;
            }
            else if (sm > 0f)
            {
                rt1 = 0.5f * (sm + rt);
                sgn1 = 1f;
                rt2 = (acmx / rt1) * acmn - (b / rt1) * b;
            }
            else
            {
                rt1 = 0.5f * rt;
                rt2 = -0.5f * rt;
                sgn1 = 1f;
            }
        }

        /// <summary>SLAEV2: the eigenvalues of [[a, b], [b, c]] and the unit eigenvector (cs1, sn1) of rt1.</summary>
        public static void Z(float a, float b, float c, out float rt1, out float rt2, out float cs1, out float sn1)
        {
            float sgn1, rt;
            SymmetricEigenvalues(a, b, c, out rt1, out rt2, out sgn1, out rt);
            float df = a - c, tb = b + b, ab = Math.Abs(tb);
            float cs, sgn2;
            if (df >= 0f) { cs = df + rt; sgn2 = 1f; }
            else { cs = df - rt; sgn2 = -1f; }
            if (Math.Abs(cs) > ab)
            {
                float ct = -tb / cs;
                sn1 = 1f / (float)Math.Sqrt(1f + ct * ct);
                cs1 = ct * sn1;
            }
            else if (ab == 0f)
            {
                cs1 = 1f;
                sn1 = 0f;
            }
            else
            {
                float tn = -cs / tb;
                cs1 = 1f / (float)Math.Sqrt(1f + tn * tn);
                sn1 = tn * cs1;
            }
            if (sgn1 == sgn2)
            {
                float tn = cs1;
                cs1 = -sn1;
                sn1 = tn;
            }
        }

        /// <summary>
        /// SLANV2: the Schur factorization of a real 2×2 nonsymmetric matrix in standardized form: on return
        /// [[a, b], [c, d]] is upper triangular, or has a = d and b·c &lt; 0 for a complex pair.
        /// </summary>
        public static void Z(ref float a, ref float b, ref float c, ref float d, out float rt1r, out float rt1i,
            out float rt2r, out float rt2i, out float cs, out float sn)
        {
            const float multpl = 4f;
            float eps = O('P');
            float safmin = O('S');
            float safmn2 = (float)Math.Pow(O('B'), (int)(Math.Log(safmin / eps) / Math.Log(O('B')) / 2));
            float safmx2 = 1f / safmn2;
            if (c == 0f)
            {
                cs = 1f; sn = 0f;
            }
            else if (b == 0f)
            {
                // Swap rows and columns.
                cs = 0f; sn = 1f;
                float temp = d;
                d = a;
                a = temp;
                b = -c;
                c = 0f;
            }
            else if ((a - d) == 0f && Sign(1f, b) != Sign(1f, c))
            {
                cs = 1f; sn = 0f;
            }
            else
            {
                float temp = a - d;
                float p = 0.5f * temp;
                float bcmax = Math.Max(Math.Abs(b), Math.Abs(c));
                float bcmis = Math.Min(Math.Abs(b), Math.Abs(c)) * Sign(1f, b) * Sign(1f, c);
                float scale = Math.Max(Math.Abs(p), bcmax);
                float z = (p / scale) * p + (bcmax / scale) * bcmis;
                if (z >= multpl * eps)
                {
                    // Real eigenvalues: compute a and d.
                    z = p + Sign((float)Math.Sqrt(scale) * (float)Math.Sqrt(z), p);
                    a = d + z;
                    d = d - (bcmax / z) * bcmis;
                    float tau = Hypotenuse(c, z);
                    cs = z / tau;
                    sn = c / tau;
                    b = b - c;
                    c = 0f;
                }
                else
                {
                    // Complex or real (almost) equal eigenvalues: make the diagonal elements equal.
                    int count = 0;
                    float sigma = b + c;
                    while (true)
                    {
                        count++;
                        scale = Math.Max(Math.Abs(temp), Math.Abs(sigma));
                        if (scale >= safmx2)
                        {
                            sigma *= safmn2;
                            temp *= safmn2;
                            if (count <= 20) continue;
                        }
                        if (scale <= safmn2)
                        {
                            sigma *= safmx2;
                            temp *= safmx2;
                            if (count <= 20) continue;
                        }
                        break;
                    }
                    p = 0.5f * temp;
                    float tau = Hypotenuse(sigma, temp);
                    cs = (float)Math.Sqrt(0.5f * (1f + Math.Abs(sigma) / tau));
                    sn = -(p / (tau * cs)) * Sign(1f, sigma);
                    // [aa bb; cc dd] = [a b; c d]·[cs -sn; sn cs]
                    float aa = a * cs + b * sn, bb = -a * sn + b * cs;
                    float cc = c * cs + d * sn, dd = -c * sn + d * cs;
                    // [a b; c d] = [cs sn; -sn cs]·[aa bb; cc dd]
                    a = aa * cs + cc * sn;
                    b = bb * cs + dd * sn;
                    c = -aa * sn + cc * cs;
                    d = -bb * sn + dd * cs;
                    temp = 0.5f * (a + d);
                    a = temp;
                    d = temp;
                    if (c != 0f)
                    {
                        if (b != 0f)
                        {
                            if (Sign(1f, b) == Sign(1f, c))
                            {
                                // Real eigenvalues: reduce to upper triangular form.
                                float sab = (float)Math.Sqrt(Math.Abs(b)), sac = (float)Math.Sqrt(Math.Abs(c));
                                p = Sign(sab * sac, c);
                                tau = 1f / (float)Math.Sqrt(Math.Abs(b + c));
                                a = temp + p;
                                d = temp - p;
                                b = b - c;
                                c = 0f;
                                float cs1 = sab * tau, sn1 = sac * tau;
                                temp = cs * cs1 - sn * sn1;
                                sn = cs * sn1 + sn * cs1;
                                cs = temp;
                            }
                        }
                        else
                        {
                            b = -c;
                            c = 0f;
                            temp = cs;
                            cs = -sn;
                            sn = temp;
                        }
                    }
                }
            }
            rt1r = a;
            rt2r = d;
            if (c == 0f)
            {
                rt1i = 0f;
                rt2i = 0f;
            }
            else
            {
                rt1i = (float)Math.Sqrt(Math.Abs(b)) * (float)Math.Sqrt(Math.Abs(c));
                rt2i = -rt1i;
            }
        }

        #endregion

        #region Sorting, merging, block sizes

        /// <summary>SLASRT: sorts d in increasing ('I') or decreasing ('D') order.</summary>
        public static void Z(char id, int n, Array1D<float> d, out int info)
        {
            info = 0;
            char dir = char.ToUpperInvariant(id);
            if (dir != 'I' && dir != 'D')
                info = -1;
            else if (n < 0)
                info = -2;
            if (info != 0)
            {
                ManagedLapack.ReportError("SLASRT", -info);
                return;
            }
            if (n <= 1)
                return;
            var values = new float[n];
            for (int i = 0; i < n; i++)
                values[i] = d[i];
            Array.Sort(values);
            for (int i = 0; i < n; i++)
                d[i] = dir == 'I' ? values[i] : values[n - 1 - i];
        }

        /// <summary>
        /// SLAMRG: the permutation (one-based, into a) that merges the n1 values of a from its start and the n2 values
        /// that follow them into one increasing list; each run is sorted in the direction of its stride (1 or −1).
        /// </summary>
        public static void O(int n1, int n2, Array1D<float> a, int dtrd1, int dtrd2, Array1D<int> index)
        {
            int n1sv = n1, n2sv = n2;
            int ind1 = dtrd1 > 0 ? 1 : n1;
            int ind2 = dtrd2 > 0 ? n1 + 1 : n1 + n2;
            int i = 0;
            while (n1sv > 0 && n2sv > 0)
            {
                if (a[ind1 - 1] <= a[ind2 - 1])
                {
                    index[i++] = ind1;
                    ind1 += dtrd1;
                    n1sv--;
                }
                else
                {
                    index[i++] = ind2;
                    ind2 += dtrd2;
                    n2sv--;
                }
            }
            if (n1sv == 0)
            {
                for (; n2sv > 0; n2sv--)
                {
                    index[i++] = ind2;
                    ind2 += dtrd2;
                }
            }
            else
            {
                for (; n1sv > 0; n1sv--)
                {
                    index[i++] = ind1;
                    ind1 += dtrd1;
                }
            }
        }

        /// <summary>
        /// ILAENV: the block sizes and other tuning parameters of the single and single-complex routines (ispec 1: block
        /// size, 2: minimum block size, 3: crossover point, 12-16: the QR-sweep parameters of xHSEQR).
        /// </summary>
        public static int AB(int ispec, string name, string opts, int n1, int n2, int n3, int n4)
        {
            switch (ispec)
            {
                case 1:
                case 2:
                case 3:
                    return BlockParameter(ispec, name.ToUpperInvariant(), n2, n4);
                case 4: return 6;
                case 5: return 2;
                case 6: return (int)(Math.Min(n1, n2) * 1.6f);
                case 7: return 1;
                case 8: return 50;
                case 9: return 25;
                case 10:
                case 11: return 1;
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                    return QRSweepParameter(ispec, n2, n3);
                default: return -1;
            }
        }

        static int BlockParameter(int ispec, string name, int n2, int n4)
        {
            string c2 = name.Length >= 3 ? name.Substring(1, 2) : "";
            string c3 = name.Length >= 6 ? name.Substring(3, 3) : (name.Length > 3 ? name.Substring(3) : "");
            string c4 = c3.Length >= 2 ? c3.Substring(1, 2) : "";
            bool orthogonal = (c2 == "OR" || c2 == "UN") && c3.Length > 0 && (c3[0] == 'G' || c3[0] == 'M')
                && (c4 == "QR" || c4 == "RQ" || c4 == "LQ" || c4 == "QL" || c4 == "HR" || c4 == "TR" || c4 == "BR");
            bool qr = c3 == "QRF" || c3 == "RQF" || c3 == "LQF" || c3 == "QLF" || c3 == "QP3";
            if (ispec == 1)
            {
                if (c2 == "GE")
                {
                    if (c3 == "TRF" || c3 == "TRI") return 64;
                    if (qr || c3 == "HRD" || c3 == "BRD") return 32;
                }
                if (c2 == "PO" && c3 == "TRF") return 64;
                if ((c2 == "SY" || c2 == "HE") && (c3 == "TRF" || c3 == "GST")) return 64;
                if ((c2 == "SY" || c2 == "HE") && c3 == "TRD") return 32;
                if (orthogonal) return 32;
                if (c2 == "GB" && c3 == "TRF") return n4 <= 64 ? 1 : 32;
                if (c2 == "PB" && c3 == "TRF") return n2 <= 64 ? 1 : 32;
                if (c2 == "TR" && (c3 == "TRI" || c3 == "EVC")) return 64;
                if (c2 == "LA" && c3 == "UUM") return 64;
                return 1;
            }
            if (ispec == 2)
            {
                if ((c2 == "SY" || c2 == "HE") && c3 == "TRF") return 8;
                return 2;
            }
            // ispec 3: the crossover point below which the unblocked code is used.
            if (c2 == "GE" && (qr || c3 == "HRD" || c3 == "BRD")) return 128;
            if ((c2 == "SY" || c2 == "HE") && c3 == "TRD") return 32;
            if (orthogonal && c3[0] == 'G') return 128;
            return 0;
        }

        static int QRSweepParameter(int ispec, int ilo, int ihi)
        {
            int nh = ihi - ilo + 1;
            int ns = 2;
            if (nh >= 30) ns = 4;
            if (nh >= 60) ns = 10;
            if (nh >= 150) ns = Math.Max(10, nh / (int)Math.Round(Math.Log(nh) / Math.Log(2)));
            if (nh >= 590) ns = 64;
            if (nh >= 3000) ns = 128;
            if (nh >= 6000) ns = 256;
            ns = Math.Max(2, ns - ns % 2);
            switch (ispec)
            {
                case 12: return 75;
                case 13: return nh <= 500 ? ns : 3 * ns / 2;
                case 14: return 14;
                case 15: return ns;
                default: return ns >= 14 ? 2 : 0;
            }
        }

        /// <summary>ILASLC: the number of the last nonzero column of the m×n matrix a (0 if none).</summary>
        public static int Z(int m, int n, Array2D<float> a)
        {
            for (int j = n - 1; j >= 0; j--)
                for (int i = 0; i < m; i++)
                    if (a[i, j] != 0f)
                        return j + 1;
            return 0;
        }

        /// <summary>ILASLR: the number of the last nonzero row of the m×n matrix a (0 if none).</summary>
        public static int O(int m, int n, Array2D<float> a)
        {
            int last = 0;
            for (int j = 0; j < n; j++)
                for (int i = m - 1; i >= last; i--)
                    if (a[i, j] != 0f)
                    {
                        last = i + 1;
                        break;
                    }
            return last;
        }

        /// <summary>ILACLC: the number of the last nonzero column of the m×n matrix a (0 if none).</summary>
        public static int Z(int m, int n, Array2D<Complex<float>> a)
        {
            for (int j = n - 1; j >= 0; j--)
                for (int i = 0; i < m; i++)
                    if (!a[i, j].IsZero)
                        return j + 1;
            return 0;
        }

        /// <summary>ILACLR: the number of the last nonzero row of the m×n matrix a (0 if none).</summary>
        public static int O(int m, int n, Array2D<Complex<float>> a)
        {
            int last = 0;
            for (int j = 0; j < n; j++)
                for (int i = m - 1; i >= last; i--)
                    if (!a[i, j].IsZero)
                    {
                        last = i + 1;
                        break;
                    }
            return last;
        }

        #endregion

        #region Norms and scaling

        /// <summary>SLANST: the max-abs, one, infinity or Frobenius norm of the symmetric tridiagonal matrix (d, e).</summary>
        public static float O(MatrixNorm norm, int n, Array1D<float> d, Array1D<float> e)
        {
            if (n <= 0)
                return 0f;
            float value = 0f;
            if (norm == MatrixNorm.Maximum)
            {
                value = Math.Abs(d[n - 1]);
                for (int i = 0; i < n - 1; i++)
                {
                    float t = Math.Abs(d[i]);
                    if (value < t || O(t)) value = t;
                    t = Math.Abs(e[i]);
                    if (value < t || O(t)) value = t;
                }
            }
            else if (norm == MatrixNorm.OneNorm || norm == MatrixNorm.InfinityNorm)
            {
                if (n == 1)
                    return Math.Abs(d[0]);
                value = Math.Abs(d[0]) + Math.Abs(e[0]);
                float sum = Math.Abs(e[n - 2]) + Math.Abs(d[n - 1]);
                if (value < sum || O(sum)) value = sum;
                for (int i = 1; i < n - 1; i++)
                {
                    sum = Math.Abs(d[i]) + Math.Abs(e[i]) + Math.Abs(e[i - 1]);
                    if (value < sum || O(sum)) value = sum;
                }
            }
            else if (norm == MatrixNorm.Frobenius)
            {
                float scale = 0f, sum = 1f;
                if (n > 1)
                {
                    Z(n - 1, e, ref scale, ref sum);
                    sum = 2 * sum;
                }
                Z(n, d, ref scale, ref sum);
                value = scale * (float)Math.Sqrt(sum);
            }
            return value;
        }

        /// <summary>SLANSY: the max-abs, one (= infinity) or Frobenius norm of a symmetric matrix from its stored triangle.</summary>
        public static float O(MatrixNorm norm, MatrixTriangle uplo, int n, Array2D<float> a, Array1D<float> work)
        {
            if (n == 0)
                return 0f;
            bool upper = uplo == MatrixTriangle.Upper;
            float value = 0f;
            if (norm == MatrixNorm.Maximum)
            {
                for (int j = 0; j < n; j++)
                    for (int i = upper ? 0 : j; i <= (upper ? j : n - 1); i++)
                    {
                        float t = Math.Abs(a[i, j]);
                        if (value < t || O(t)) value = t;
                    }
            }
            else if (norm == MatrixNorm.OneNorm || norm == MatrixNorm.InfinityNorm)
            {
                if (upper)
                {
                    for (int j = 0; j < n; j++)
                    {
                        float sum = 0f;
                        for (int i = 0; i < j; i++)
                        {
                            float absa = Math.Abs(a[i, j]);
                            sum += absa;
                            work[i] += absa;
                        }
                        work[j] = sum + Math.Abs(a[j, j]);
                    }
                    for (int i = 0; i < n; i++)
                        if (value < work[i] || O(work[i])) value = work[i];
                }
                else
                {
                    for (int i = 0; i < n; i++)
                        work[i] = 0f;
                    for (int j = 0; j < n; j++)
                    {
                        float sum = work[j] + Math.Abs(a[j, j]);
                        for (int i = j + 1; i < n; i++)
                        {
                            float absa = Math.Abs(a[i, j]);
                            sum += absa;
                            work[i] += absa;
                        }
                        if (value < sum || O(sum)) value = sum;
                    }
                }
            }
            else if (norm == MatrixNorm.Frobenius)
            {
                float scale = 0f, sum = 1f;
                for (int j = 1; j < n; j++)
                {
                    if (upper)
                        Z(j, a.Column(j), ref scale, ref sum);
                    else
                        Z(n - j, a.ColumnFrom(j, j - 1), ref scale, ref sum);
                }
                sum *= 2;
                Z(n, a.Diagonal(0), ref scale, ref sum);
                value = scale * (float)Math.Sqrt(sum);
            }
            return value;
        }

        /// <summary>SLASCL: multiplies the stored part of a by cto/cfrom without overflow or underflow.</summary>
        public static void O(char type, int kl, int ku, float cfrom, float cto, int m, int n, Array2D<float> a, out int info)
        {
            info = 0;
            int itype;
            switch (type)
            {
                case 'G': itype = 0; break;
                case 'L': itype = 1; break;
                case 'U': itype = 2; break;
                case 'H': itype = 3; break;
                case 'B': itype = 4; break;
                case 'Q': itype = 5; break;
                case 'Z': itype = 6; break;
                default: itype = -1; break;
            }
            int lda = a.LeadingDimension;
            if (itype == -1) info = -1;
            else if (cfrom == 0f || O(cfrom)) info = -4;
            else if (O(cto)) info = -5;
            else if (m < 0) info = -6;
            else if (n < 0 || (itype == 4 && n != m) || (itype == 5 && n != m)) info = -7;
            else if (itype <= 3 && lda < Math.Max(1, m)) info = -9;
            else if (itype >= 4)
            {
                if (kl < 0 || kl > Math.Max(m - 1, 0)) info = -2;
                else if (ku < 0 || ku > Math.Max(n - 1, 0) || ((itype == 4 || itype == 5) && kl != ku)) info = -3;
                else if ((itype == 4 && lda < kl + 1) || (itype == 5 && lda < ku + 1) || (itype == 6 && lda < 2 * kl + ku + 1)) info = -9;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("SLASCL", -info);
                return;
            }
            if (n == 0 || m == 0)
                return;
            float smlnum = O('S'), bignum = 1f / smlnum;
            float cfromc = cfrom, ctoc = cto;
            bool done;
            do
            {
                float mul;
                float cfrom1 = cfromc * smlnum;
                if (cfrom1 == cfromc)
                {
                    // cfromc is an infinity: the multiplier is a correctly signed zero or NaN.
                    mul = ctoc / cfromc;
                    done = true;
                }
                else
                {
                    float cto1 = ctoc / bignum;
                    if (cto1 == ctoc)
                    {
                        // ctoc is zero or an infinity.
                        mul = ctoc;
                        done = true;
                        cfromc = 1f;
                    }
                    else if (Math.Abs(cfrom1) > Math.Abs(ctoc) && ctoc != 0f)
                    {
                        mul = smlnum;
                        done = false;
                        cfromc = cfrom1;
                    }
                    else if (Math.Abs(cto1) > Math.Abs(cfromc))
                    {
                        mul = bignum;
                        done = false;
                        ctoc = cto1;
                    }
                    else
                    {
                        mul = ctoc / cfromc;
                        done = true;
                    }
                }
                for (int j = 0; j < n; j++)
                {
                    int first, last;
                    switch (itype)
                    {
                        case 0: first = 0; last = m; break;
                        case 1: first = j; last = m; break;
                        case 2: first = 0; last = Math.Min(j + 1, m); break;
                        case 3: first = 0; last = Math.Min(j + 2, m); break;
                        case 4: first = 0; last = Math.Min(kl + 1, n - j); break;
                        case 5: first = Math.Max(ku - j, 0); last = ku + 1; break;
                        default: first = Math.Max(kl + ku - j, kl); last = Math.Min(2 * kl + ku + 1, kl + ku + m - j); break;
                    }
                    for (int i = first; i < last; i++)
                        a[i, j] *= mul;
                }
            }
            while (!done);
        }

        /// <summary>CLASCL.</summary>
        public static void O(char type, int kl, int ku, float cfrom, float cto, int m, int n, Array2D<Complex<float>> a, out int info)
        {
            ScaleMatrix(type, kl, ku, cfrom, cto, m, n, a, out info);
        }

        /// <summary>CSRSCL: x = x / sa, without overflow or underflow when sa is very large or small.</summary>
        public static void O(int n, float sa, ArraySlice<Complex<float>> x)
        {
            if (n <= 0)
                return;
            float smlnum = O('S'), bignum = 1f / smlnum;
            float cden = sa, cnum = 1f;
            bool done;
            do
            {
                float cden1 = cden * smlnum, cnum1 = cnum / bignum;
                float mul;
                if (Math.Abs(cden1) > Math.Abs(cnum) && cnum != 0f)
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
                for (int i = 0; i < n; i++)
                    x[i] = new Complex<float>(x[i].Re * mul, x[i].Im * mul);
            }
            while (!done);
        }

        /// <summary>CLACGV: conjugates the first n elements of x.</summary>
        public static void gf(int n, ArraySlice<Complex<float>> x)
        {
            for (int i = 0; i < n; i++)
                x[i] = Complex<float>.Conjugate(x[i]);
        }

        /// <summary>CLASET: sets the off-diagonal elements of the given part of a to alpha and the diagonal to beta.</summary>
        public static void O(MatrixTriangle uplo, int m, int n, Complex<float> alpha, Complex<float> beta, Array2D<Complex<float>> a)
        {
            for (int j = 0; j < n; j++)
            {
                int first = uplo == MatrixTriangle.Lower ? j + 1 : 0;
                int last = uplo == MatrixTriangle.Upper ? Math.Min(j, m) : m;
                for (int i = first; i < last; i++)
                    if (i != j)
                        a[i, j] = alpha;
            }
            for (int i = 0; i < Math.Min(m, n); i++)
                a[i, i] = beta;
        }

        #endregion

        #region Routines that other parts hold under readable names

        /// <summary>SLACPY.</summary>
        public static void Z(MatrixTriangle uplo, int m, int n, Array2D<float> a, Array2D<float> b) { CopyMatrix(uplo, m, n, a, b); }

        /// <summary>SLARF.</summary>
        public static void O(MatrixOperationSide side, int m, int n, ArraySlice<float> v, float tau, Array2D<float> c, Array1D<float> work)
        {
            ApplyReflector(side, m, n, v, tau, c, work);
        }

        /// <summary>SLARFG.</summary>
        public static void O(int n, ref float alpha, ArraySlice<float> x, out float tau) { GenerateReflector(n, ref alpha, x, out tau); }

        /// <summary>SLATRS.</summary>
        public static void O(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, MatrixNorm normin, int n,
            Array2D<float> a, Array1D<float> x, out float scale, Array1D<float> cnorm, out int info)
        {
            SolveTriangularWithScaling(uplo, trans, diag, normin, n, a, x, out scale, cnorm, out info);
        }

        /// <summary>CLANGE.</summary>
        public static float O(MatrixNorm norm, int m, int n, Array2D<Complex<float>> a, Array1D<float> work) { return GeneralNorm(norm, m, n, a, work); }

        /// <summary>CLANHE.</summary>
        public static float O(MatrixNorm norm, MatrixTriangle uplo, int n, Array2D<Complex<float>> a, Array1D<float> work) { return HermitianNorm(norm, uplo, n, a, work); }

        /// <summary>CLATRD.</summary>
        public static void O(MatrixTriangle uplo, int n, int nb, Array2D<Complex<float>> a, Array1D<float> e, Array1D<Complex<float>> tau, Array2D<Complex<float>> w)
        {
            ReduceToTridiagonal(uplo, n, nb, a, e, tau, w);
        }

        /// <summary>CLASSQ.</summary>
        public static void AB(int n, ArraySlice<Complex<float>> x, ref float scale, ref float sumsq) { SumOfSquares(n, x, ref scale, ref sumsq); }

        /// <summary>STRTRI.</summary>
        public static void Z(MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<float> a, out int info) { STRTRI(uplo, diag, n, a, out info); }

        #endregion
    

        /// <summary>
        /// CLATBS: solves op(A)·x = scale·b in place in x for the n×n complex triangular band matrix A with kd
        /// off-diagonals (band storage in ab), choosing scale ≤ 1 so that no element of x overflows. The column
        /// norms of the off-diagonal part are computed into cnorm (normin must be the one-norm); the solve is the
        /// careful, rescaling one of the routine.
        /// </summary>
        public static void O(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, MatrixNorm normin, int n, int kd,
            Array2D<Complex<float>> ab, Array1D<Complex<float>> x, out float scale, Array1D<float> cnorm, out int info)
        {
            bool upper = uplo == MatrixTriangle.Upper, notran = trans == TransposeOperation.None;
            bool nounit = diag == MatrixDiagonal.NonUnitDiagonal, conj = trans == TransposeOperation.ConjugateTranspose;
            scale = 1f;
            info = !upper && uplo != MatrixTriangle.Lower ? -1 : !notran && !conj && trans != TransposeOperation.Transpose ? -2
                : !nounit && diag != MatrixDiagonal.UnitDiagonal ? -3 : normin != MatrixNorm.OneNorm ? -4 : n < 0 ? -5 : kd < 0 ? -6
                : ab.LeadingDimension < kd + 1 ? -8 : 0;
            if (info != 0)
            {
                ManagedLapack.ReportError("CLATBS", -info);
                return;
            }
            if (n == 0)
                return;
            // op(A)(i, j) for a stored element; the off-diagonal rows of column j are first(j)..last(j)-1.
            Func<int, int, Complex<float>> a = (i, j) =>
            {
                Complex<float> v = upper ? ab[kd + i - j, j] : ab[i - j, j];
                return conj ? Complex<float>.Conjugate(v) : v;
            };
            Func<int, int> first = j => upper ? Math.Max(0, j - kd) : j + 1;
            Func<int, int> last = j => upper ? j : Math.Min(n, j + kd + 1);
            float smlnum = O('S') / O('P'), bignum = 1f / smlnum, tmax = 0f, xmax = 0f, tscal = 1f;
            for (int j = 0; j < n; j++)
            {
                float sum = 0f;
                for (int i = first(j); i < last(j); i++)
                    sum += Complex<float>.Abs(a(i, j));
                cnorm[j] = sum;
                tmax = Math.Max(tmax, sum);
            }
            if (tmax > bignum)
            {
                tscal = 1f / (smlnum * tmax);
                for (int j = 0; j < n; j++)
                    cnorm[j] *= tscal;
            }
            for (int i = 0; i < n; i++)
                xmax = Math.Max(xmax, Complex<float>.Abs(x[i]));
            float localScale = 1f;
            Action<float> rescale = f =>
            {
                for (int i = 0; i < n; i++)
                    x[i] = f * x[i];
                localScale *= f;
                xmax *= f;
            };
            if (xmax > bignum)
                rescale(bignum / xmax);
            // The elimination runs backward for an upper solve and forward for a lower one; transposing reverses it.
            bool backward = upper == notran;
            for (int k = 0; k < n; k++)
            {
                int j = backward ? n - 1 - k : k;
                if (!notran)
                {
                    // x[j] -= Σ op(A)(i, j)·x[i], guarded so that the sum cannot overflow.
                    float growth = cnorm[j] * xmax;
                    if (growth > bignum)
                        rescale(0.5f * bignum / growth);
                    Complex<float> sum = Complex<float>.Zero;
                    for (int i = first(j); i < last(j); i++)
                        sum += tscal * a(i, j) * x[i];
                    x[j] -= sum;
                    xmax = Math.Max(xmax, Complex<float>.Abs(x[j]));
                }
                Complex<float> tjjs = nounit ? tscal * a(j, j) : (Complex<float>)tscal;
                float tjj = Complex<float>.Abs(tjjs), xj = Complex<float>.Abs(x[j]);
                if (tjj > smlnum)
                {
                    if (tjj < 1f && xj > tjj * bignum)
                        rescale(1f / xj);
                    x[j] /= tjjs;
                }
                else if (tjj > 0f)
                {
                    if (xj > tjj * bignum)
                        rescale(tjj * bignum / xj / Math.Max(1f, cnorm[j]));
                    x[j] /= tjjs;
                }
                else
                {
                    // A(j, j) = 0: x becomes a null vector of op(A) and scale 0.
                    for (int i = 0; i < n; i++)
                        x[i] = Complex<float>.Zero;
                    x[j] = Complex<float>.One;
                    localScale = 0f;
                    xmax = 0f;
                }
                if (notran)
                {
                    // The update of the remaining elements must not overflow either.
                    xj = Complex<float>.Abs(x[j]);
                    if (xj > 1f ? cnorm[j] > (bignum - xmax) / xj : xj * cnorm[j] > bignum - xmax)
                        rescale(xj > 1f ? 0.5f / xj : 0.5f);
                    for (int i = first(j); i < last(j); i++)
                        x[i] -= tscal * a(i, j) * x[j];
                    xmax = 0f;
                    for (int i = 0; i < n; i++)
                        xmax = Math.Max(xmax, Complex<float>.Abs(x[i]));
                }
                else
                    xmax = Math.Max(xmax, Complex<float>.Abs(x[j]));
            }
            scale = localScale / tscal;
            if (tscal != 1f)
                for (int j = 0; j < n; j++)
                    cnorm[j] /= tscal;
        }
    }
}
