using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

// The steps of the divide-and-conquer eigenvalue (DSTEDC) and singular value (DBDSDC) solvers that the ports call and
// no file holds: the merges of two solved halves (DLAED1, DLAED7 with DLAED8, DLASD1), the secular equation and the
// eigenvectors it gives (DLAED3, DLAED9, DLASD3, with the zero finders DLAED4 and DLASD4), the rebuilding of the
// update vector from the stored tree (DLAEDA), the subproblem tree (DLASDT) and the small bidiagonal SVD (DLASDQ).
// Index arrays hold one-based positions, as in the routines that fill them.
namespace Extreme
{
    internal partial class SKB
    {
        /// <summary>
        /// DLAED1: merges two solved halves of a symmetric tridiagonal eigenproblem (rows 0..cutpnt-1 and the rest of
        /// the order-n problem) coupled by the rank-one term rho; q holds the eigenvectors, indxq the permutation that
        /// sorts each half and, on return, the whole.
        /// </summary>
        public static void O(int n, Array1D<double> d, Array2D<double> q, Array1D<int> indxq, double rho, int cutpnt, Array1D<double> work, Array1D<int> iwork, out int info)
        {
            info = 0;
            if (n < 0)
                info = -1;
            else if (q.LeadingDimension < Math.Max(1, n))
                info = -4;
            else if (Math.Min(1, n / 2) > cutpnt || n / 2 < cutpnt)
                info = -7;
            if (info != 0)
            {
                ManagedLapack.ReportError("DLAED1", -info);
                return;
            }
            if (n == 0)
                return;
            int iz = 0, idlmda = iz + n, iw = idlmda + n, iq2 = iw + n;
            int indx = 0, indxc = indx + n, coltyp = indxc + n, indxp = coltyp + n;
            // The update vector is the last row of the first block of eigenvectors and the first row of the second.
            for (int j = 0; j < cutpnt; j++)
                work[iz + j] = q[cutpnt - 1, j];
            for (int j = cutpnt; j < n; j++)
                work[iz + j] = q[cutpnt, j];
            int k;
            HY.O(out k, n, cutpnt, d, q, indxq, ref rho, work.From(iz), work.From(idlmda), work.From(iw), work.From(iq2), iwork.From(indx), iwork.From(indxc), iwork.From(indxp), iwork.From(coltyp), out info);
            if (info != 0)
                return;
            if (k != 0)
            {
                int offset = (iwork[coltyp] + iwork[coltyp + 1]) * cutpnt + (iwork[coltyp + 1] + iwork[coltyp + 2]) * (n - cutpnt) + iq2;
                DLAED3(k, n, cutpnt, d, q, rho, work.From(idlmda), work.From(iq2), iwork.From(indxc), iwork.From(coltyp), work.From(iw), work.From(offset), out info);
                if (info != 0)
                    return;
                O(k, n - k, d, 1, -1, indxq);
            }
            else
            {
                for (int i = 0; i < n; i++)
                    indxq[i] = i + 1;
            }
        }

        /// <summary>
        /// DLAED3: solves the secular equation of the k undeflated values and forms the updated eigenvectors from the
        /// deflated sets in q2 (their column counts in ctot) and the permutation indx.
        /// </summary>
        static void DLAED3(int k, int n, int n1, Array1D<double> d, Array2D<double> q, double rho, Array1D<double> dlamda, Array1D<double> q2, Array1D<int> indx, Array1D<int> ctot, Array1D<double> w, Array1D<double> s, out int info)
        {
            info = 0;
            int ldq = q.LeadingDimension;
            if (k < 0)
                info = -1;
            else if (n < k)
                info = -2;
            else if (ldq < Math.Max(1, n))
                info = -6;
            if (info != 0)
            {
                ManagedLapack.ReportError("DLAED3", -info);
                return;
            }
            if (k == 0)
                return;
            var ops = CoreImplementations<double>.LinearAlgebra;
            for (int j = 0; j < k; j++)
            {
                DLAED4(k, j + 1, dlamda, w, q.Column(j), rho, out d.Values[d.GetIndex(j)], out info);
                if (info != 0)
                    return;
            }
            if (k == 2)
            {
                for (int j = 0; j < k; j++)
                {
                    w[0] = q[0, j];
                    w[1] = q[1, j];
                    q[0, j] = w[indx[0] - 1];
                    q[1, j] = w[indx[1] - 1];
                }
            }
            else if (k != 1)
            {
                SecularVectors(k, dlamda, q, w, s);
                for (int j = 0; j < k; j++)
                {
                    for (int i = 0; i < k; i++)
                        s[i] = w[i] / q[i, j];
                    double temp = ops.TwoNorm(k, s);
                    for (int i = 0; i < k; i++)
                        q[i, j] = s[indx[i] - 1] / temp;
                }
            }
            int n2 = n - n1;
            int n12 = ctot[0] + ctot[1], n23 = ctot[1] + ctot[2];
            var s2 = s.AsArray2DFrom(0, Math.Max(1, n23));
            ops.Copy(MatrixTriangle.Both, n23, k, q.From(ctot[0], 0), s2);
            if (n23 != 0)
                ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, n2, k, n23, 1.0, q2.AsArray2DFrom(n1 * n12, Math.Max(1, n2)), s2, 0.0, q.From(n1, 0));
            else
                O(MatrixTriangle.Both, n2, k, 0.0, 0.0, q.From(n1, 0));
            s2 = s.AsArray2DFrom(0, Math.Max(1, n12));
            ops.Copy(MatrixTriangle.Both, n12, k, q, s2);
            if (n12 != 0)
                ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, n1, k, n12, 1.0, q2.AsArray2DFrom(0, Math.Max(1, n1)), s2, 0.0, q);
            else
                O(MatrixTriangle.Both, n1, k, 0.0, 0.0, q);
        }

        /// <summary>
        /// The updated weights of the secular equation (Gu and Eisenstat): from the differences dlamda(i) - lambda(j)
        /// in the columns of q, w becomes the vector for which the computed eigenvalues are exact; s keeps the old w.
        /// </summary>
        static void SecularVectors(int k, Array1D<double> dlamda, Array2D<double> q, Array1D<double> w, Array1D<double> s)
        {
            for (int i = 0; i < k; i++)
                s[i] = w[i];
            for (int i = 0; i < k; i++)
                w[i] = q[i, i];
            for (int j = 0; j < k; j++)
            {
                for (int i = 0; i < j; i++)
                    w[i] = w[i] * (q[i, j] / (dlamda[i] - dlamda[j]));
                for (int i = j + 1; i < k; i++)
                    w[i] = w[i] * (q[i, j] / (dlamda[i] - dlamda[j]));
            }
            for (int i = 0; i < k; i++)
                w[i] = Fortran.Sign(Math.Sqrt(-w[i]), s[i]);
        }

        /// <summary>
        /// DLAED4: the i-th (one-based) eigenvalue lambda of diag(d) + rho·z·zᵀ (d increasing, rho &gt; 0), with
        /// delta(j) = d(j) - lambda computed from the nearer pole so that the differences keep full relative accuracy.
        /// info = 1 when the iteration does not converge.
        /// </summary>
        static void DLAED4(int n, int i, Array1D<double> d, Array1D<double> z, Array1D<double> delta, double rho, out double dlam, out int info)
        {
            info = 0;
            if (n == 1)
            {
                dlam = d[0] + rho * z[0] * z[0];
                delta[0] = 1.0;
                return;
            }
            if (n == 2)
            {
                HY.O(i, d, z, delta, rho, out dlam);
                return;
            }
            int ii = i - 1;
            int origin;
            double lo, hi;
            var p = new double[n];
            if (ii < n - 1)
            {
                double mid = (d[ii + 1] - d[ii]) / 2;
                double f = 1 / rho;
                for (int j = 0; j < n; j++)
                    f += z[j] * z[j] / ((d[j] - d[ii]) - mid);
                if (f >= 0) { origin = ii; lo = 0; hi = mid; }
                else { origin = ii + 1; lo = (d[ii] - d[ii + 1]) + mid; hi = 0; }
            }
            else
            {
                origin = ii;
                lo = 0;
                hi = 0;
                for (int j = 0; j < n; j++)
                    hi += z[j] * z[j];
                hi *= rho;
            }
            int o = origin;
            for (int j = 0; j < n; j++)
                p[j] = d[j] - d[o];
            double tau = SecularRoot(n, ii, p, (j, x) => p[j] - x, z, rho, lo, hi, out info);
            dlam = d[o] + tau;
            for (int j = 0; j < n; j++)
                delta[j] = p[j] - tau;
        }

        /// <summary>
        /// DLASD4: the i-th (one-based) singular value sigma of the updated diag(d) + rho·z·zᵀ problem of the bidiagonal
        /// SVD (d increasing and nonnegative, rho &gt; 0): the root of 1/rho + Σ z(j)²/(d(j)² - sigma²), with
        /// delta(j) = d(j) - sigma and work(j) = d(j) + sigma from the nearer pole.
        /// </summary>
        public static void O(int n, int i, Array1D<double> d, Array1D<double> z, Array1D<double> delta, double rho, out double sigma, Array1D<double> work, out int info)
        {
            info = 0;
            if (n == 1)
            {
                sigma = Math.Sqrt(d[0] * d[0] + rho * z[0] * z[0]);
                delta[0] = 1.0;
                work[0] = 1.0;
                return;
            }
            if (n == 2)
            {
                O(i, d, z, delta, rho, out sigma, work);
                return;
            }
            int ii = i - 1;
            int origin;
            double lo, hi;
            if (ii < n - 1)
            {
                double half = (d[ii + 1] - d[ii]) / 2;
                double f = 1 / rho;
                for (int j = 0; j < n; j++)
                    f += z[j] * z[j] / (((d[j] - d[ii]) - half) * ((d[j] + d[ii]) + half));
                if (f >= 0) { origin = ii; lo = 0; hi = half * (2 * d[ii] + half); }
                else { origin = ii + 1; lo = -half * (2 * d[ii + 1] - half); hi = 0; }
            }
            else
            {
                origin = ii;
                lo = 0;
                hi = 0;
                for (int j = 0; j < n; j++)
                    hi += z[j] * z[j];
                hi *= rho;
            }
            int o = origin;
            double dk = d[o];
            var p = new double[n];
            for (int j = 0; j < n; j++)
                p[j] = (d[j] - dk) * (d[j] + dk);
            Func<double, double> shift = x => x / (dk + Math.Sqrt(dk * dk + x));
            double nu = SecularRoot(n, ii, p, (j, x) => { double t = shift(x); return ((d[j] - dk) - t) * ((d[j] + dk) + t); }, z, rho, lo, hi, out info);
            double tau = shift(nu);
            sigma = dk + tau;
            for (int j = 0; j < n; j++)
            {
                delta[j] = (d[j] - dk) - tau;
                work[j] = (d[j] + dk) + tau;
            }
        }

        /// <summary>
        /// The root x in (lo, hi) of 1/rho + Σ z(j)²/den(j, x), den(j, x) = p(j) - x with the poles p increasing and
        /// the root between p(left) and p(left + 1) (or above p(left) when left is the last). Each step solves the
        /// model that keeps the two nearest poles exactly and fits the rest by their value and slope; a step outside
        /// the bracket the signs give is replaced by bisection.
        /// </summary>
        static double SecularRoot(int n, int left, double[] p, Func<int, double, double> den, Array1D<double> z, double rho, double lo, double hi, out int info)
        {
            info = 0;
            double eps = O('E');
            bool bounded = left + 1 < n;
            double pL = p[left], pR = bounded ? p[left + 1] : 0;
            double x = 0.5 * (lo + hi);
            for (int iteration = 0; iteration < 400; iteration++)
            {
                double psi = 0, dpsi = 0, phi = 0, dphi = 0;
                for (int j = 0; j < n; j++)
                {
                    double t = z[j] / den(j, x);
                    if (j <= left) { psi += z[j] * t; dpsi += t * t; }
                    else { phi += z[j] * t; dphi += t * t; }
                }
                double f = 1 / rho + psi + phi;
                if (f == 0 || Math.Abs(f) <= eps * (n + 1) * (1 / rho + Math.Abs(psi) + Math.Abs(phi)))
                    return x;
                if (f < 0) lo = x; else hi = x;
                double dL = pL - x;
                double b1 = dpsi * dL * dL;
                double c = 1 / rho + psi - b1 / dL;
                double next;
                if (bounded)
                {
                    double dR = pR - x;
                    double b2 = dphi * dR * dR;
                    c += phi - b2 / dR;
                    double w = pR - pL;
                    if (x - pL <= pR - x)
                    {
                        double q = c * w + b1 + b2;
                        next = pL + 2 * b1 * w / (q + Math.Sqrt(Math.Max(q * q - 4 * c * b1 * w, 0)));
                    }
                    else
                    {
                        double q = -c * w + b1 + b2;
                        next = pR - 2 * b2 * w / (q + Math.Sqrt(Math.Max(q * q + 4 * c * b2 * w, 0)));
                    }
                }
                else
                {
                    c += phi;
                    next = c > 0 ? pL + b1 / c : double.NaN;
                }
                if (!(next > lo && next < hi))
                    next = 0.5 * (lo + hi);
                if (next == x || hi - lo <= 2 * eps * Math.Max(Math.Abs(lo), Math.Abs(hi)))
                    return next;
                x = next;
            }
            info = 1;
            return x;
        }

        /// <summary>
        /// DLAED7: one merge of the divide-and-conquer tree when the eigenvectors are kept in factored form: it rebuilds
        /// the update vector from the stored rotations, permutations and secular eigenvectors (DLAEDA), deflates
        /// (DLAED8), solves the secular equation (DLAED9) and, for icompq = 1, applies the new eigenvectors to q.
        /// </summary>
        public static void O(int icompq, int n, int qsiz, int tlvls, int curlvl, int curpbm, Array1D<double> d, Array2D<double> q, Array1D<int> indxq, double rho, int cutpnt, Array1D<double> qstore, Array1D<int> qptr, Array1D<int> prmptr, Array1D<int> perm, Array1D<int> givptr, Array2D<int> givcol, Array2D<double> givnum, Array1D<double> work, Array1D<int> iwork, out int info)
        {
            info = 0;
            if (icompq < 0 || icompq > 1)
                info = -1;
            else if (n < 0)
                info = -2;
            else if (icompq == 1 && qsiz < n)
                info = -3;
            else if (q.LeadingDimension < Math.Max(1, n))
                info = -9;
            else if (Math.Min(1, n) > cutpnt || n < cutpnt)
                info = -12;
            if (info != 0)
            {
                ManagedLapack.ReportError("DLAED7", -info);
                return;
            }
            if (n == 0)
                return;
            int ldq2 = icompq == 1 ? qsiz : n;
            int iz = 0, idlmda = iz + n, iw = idlmda + n, iq2 = iw + n, isw = iq2 + n * ldq2;
            int indx = 0, indxc = indx + n, coltyp = indxc + n, indxp = coltyp + n;
            int ptr = (1 << tlvls) + 1;
            for (int i = 1; i <= curlvl - 1; i++)
                ptr += 1 << (tlvls - i);
            int curr = ptr + curpbm - 1;
            O(n, tlvls, curlvl, curpbm, prmptr, perm, givptr, givcol, givnum, qstore, qptr, work.From(iz), work.From(iz + n), out info);
            if (curlvl == tlvls)
            {
                qptr[curr] = 1;
                prmptr[curr] = 1;
                givptr[curr] = 1;
            }
            int k, count;
            DLAED8(icompq, out k, n, qsiz, d, q, indxq, ref rho, cutpnt, work.From(iz), work.From(idlmda), work.AsArray2DFrom(iq2, Math.Max(1, ldq2)), work.From(iw), perm.From(prmptr[curr] - 1), out count, givcol.From(0, givptr[curr] - 1), givnum.From(0, givptr[curr] - 1), iwork.From(indxp), iwork.From(indx), out info);
            givptr[curr + 1] = count;
            prmptr[curr + 1] = prmptr[curr] + n;
            givptr[curr + 1] += givptr[curr];
            if (k != 0)
            {
                O(k, 1, k, n, d, work.AsArray2DFrom(isw, k), rho, work.From(idlmda), work.From(iw), qstore.AsArray2DFrom(qptr[curr] - 1, k), out info);
                if (info != 0)
                    return;
                if (icompq == 1)
                    CoreImplementations<double>.LinearAlgebra.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, qsiz, k, k, 1.0, work.AsArray2DFrom(iq2, Math.Max(1, ldq2)), qstore.AsArray2DFrom(qptr[curr] - 1, k), 0.0, q);
                qptr[curr + 1] = qptr[curr] + k * k;
                O(k, n - k, d, 1, -1, indxq);
            }
            else
            {
                qptr[curr + 1] = qptr[curr];
                for (int i = 0; i < n; i++)
                    indxq[i] = i + 1;
            }
        }

        /// <summary>
        /// DLAED8: merges the two sorted halves, deflates the values with a negligible update component or close to a
        /// neighbour (recording the rotations in givcol/givnum) and gathers the k undeflated values first.
        /// </summary>
        static void DLAED8(int icompq, out int k, int n, int qsiz, Array1D<double> d, Array2D<double> q, Array1D<int> indxq, ref double rho, int cutpnt, Array1D<double> z, Array1D<double> dlamda, Array2D<double> q2, Array1D<double> w, Array1D<int> perm, out int givptr, Array2D<int> givcol, Array2D<double> givnum, Array1D<int> indxp, Array1D<int> indx, out int info)
        {
            k = 0;
            givptr = 0;
            info = 0;
            if (icompq < 0 || icompq > 1)
                info = -1;
            else if (n < 0)
                info = -3;
            else if (icompq == 1 && qsiz < n)
                info = -4;
            else if (q.LeadingDimension < Math.Max(1, n))
                info = -7;
            else if (cutpnt < Math.Min(1, n) || cutpnt > n)
                info = -10;
            else if (q2.LeadingDimension < Math.Max(1, n))
                info = -14;
            if (info != 0)
            {
                ManagedLapack.ReportError("DLAED8", -info);
                return;
            }
            if (n == 0)
                return;
            var ops = CoreImplementations<double>.LinearAlgebra;
            int n1 = cutpnt, n2 = n - n1;
            if (rho < 0)
                ops.MultiplyInPlace(n2, -1.0, z.From(n1));
            double t = 1 / Math.Sqrt(2.0);
            for (int j = 0; j < n; j++)
                indx[j] = j + 1;
            ops.MultiplyInPlace(n, t, z);
            rho = Math.Abs(2 * rho);
            for (int i = cutpnt; i < n; i++)
                indxq[i] += cutpnt;
            for (int i = 0; i < n; i++)
            {
                dlamda[i] = d[indxq[i] - 1];
                w[i] = z[indxq[i] - 1];
            }
            O(n1, n2, dlamda, 1, 1, indx);
            for (int i = 0; i < n; i++)
            {
                d[i] = dlamda[indx[i] - 1];
                z[i] = w[indx[i] - 1];
            }
            int imax = ops.AbsoluteMaxIndex(n, z), jmax = ops.AbsoluteMaxIndex(n, d);
            double tol = 8 * O('E') * Math.Abs(d[jmax]);
            if (rho * Math.Abs(z[imax]) <= tol)
            {
                for (int j = 0; j < n; j++)
                {
                    perm[j] = indxq[indx[j] - 1];
                    if (icompq == 1)
                        ops.Copy(qsiz, q.Column(perm[j] - 1), q2.Column(j));
                }
                if (icompq == 1)
                    ops.Copy(MatrixTriangle.Both, qsiz, n, q2, q);
                return;
            }
            int k2 = n, jlam = -1, jj = 0;
            bool allDeflated = false;
            for (; jj < n; jj++)
            {
                if (rho * Math.Abs(z[jj]) <= tol)
                {
                    k2--;
                    indxp[k2] = jj + 1;
                    if (jj == n - 1) { allDeflated = true; break; }
                }
                else
                {
                    jlam = jj;
                    break;
                }
            }
            if (!allDeflated)
            {
                for (jj = jlam + 1; jj < n; jj++)
                {
                    if (rho * Math.Abs(z[jj]) <= tol)
                    {
                        k2--;
                        indxp[k2] = jj + 1;
                        continue;
                    }
                    double s = z[jlam], c = z[jj];
                    double tau = Z(c, s);
                    t = d[jj] - d[jlam];
                    c /= tau;
                    s = -s / tau;
                    if (Math.Abs(t * c * s) <= tol)
                    {
                        z[jj] = tau;
                        z[jlam] = 0;
                        givptr++;
                        givcol[0, givptr - 1] = indxq[indx[jlam] - 1];
                        givcol[1, givptr - 1] = indxq[indx[jj] - 1];
                        givnum[0, givptr - 1] = c;
                        givnum[1, givptr - 1] = s;
                        if (icompq == 1)
                            ops.Rotate(qsiz, q.Column(indxq[indx[jlam] - 1] - 1), q.Column(indxq[indx[jj] - 1] - 1), c, s);
                        t = d[jlam] * c * c + d[jj] * s * s;
                        d[jj] = d[jlam] * s * s + d[jj] * c * c;
                        d[jlam] = t;
                        k2--;
                        int i = 1;
                        while (true)
                        {
                            if (k2 + i <= n - 1 && d[jlam] < d[indxp[k2 + i] - 1])
                            {
                                indxp[k2 + i - 1] = indxp[k2 + i];
                                indxp[k2 + i] = jlam + 1;
                                i++;
                            }
                            else
                            {
                                indxp[k2 + i - 1] = jlam + 1;
                                break;
                            }
                        }
                        jlam = jj;
                    }
                    else
                    {
                        w[k] = z[jlam];
                        dlamda[k] = d[jlam];
                        indxp[k] = jlam + 1;
                        k++;
                        jlam = jj;
                    }
                }
                w[k] = z[jlam];
                dlamda[k] = d[jlam];
                indxp[k] = jlam + 1;
                k++;
            }
            for (int j = 0; j < n; j++)
            {
                int jp = indxp[j] - 1;
                dlamda[j] = d[jp];
                perm[j] = indxq[indx[jp] - 1];
                if (icompq == 1)
                    ops.Copy(qsiz, q.Column(perm[j] - 1), q2.Column(j));
            }
            if (k < n)
            {
                ops.Copy(n - k, dlamda.From(k), d.From(k));
                if (icompq == 1)
                    ops.Copy(MatrixTriangle.Both, qsiz, n - k, q2.From(0, k), q.From(0, k));
            }
        }

        /// <summary>
        /// DLAED9: the updated eigenvalues kstart..kstop (one-based) of the k undeflated values and the normalised
        /// eigenvectors of the rank-one modified diagonal matrix, in s (k by k).
        /// </summary>
        public static void O(int k, int kstart, int kstop, int n, Array1D<double> d, Array2D<double> q, double rho, Array1D<double> dlamda, Array1D<double> w, Array2D<double> s, out int info)
        {
            info = 0;
            if (k < 0)
                info = -1;
            else if (kstart < 1 || kstart > Math.Max(1, k))
                info = -2;
            else if (Math.Max(1, kstop) < kstart || kstop > Math.Max(1, k))
                info = -3;
            else if (n < k)
                info = -4;
            else if (q.LeadingDimension < Math.Max(1, k))
                info = -7;
            else if (s.LeadingDimension < Math.Max(1, k))
                info = -12;
            if (info != 0)
            {
                ManagedLapack.ReportError("DLAED9", -info);
                return;
            }
            if (k == 0)
                return;
            for (int j = kstart - 1; j < kstop; j++)
            {
                DLAED4(k, j + 1, dlamda, w, q.Column(j), rho, out d.Values[d.GetIndex(j)], out info);
                if (info != 0)
                    return;
            }
            if (k == 1 || k == 2)
            {
                for (int i = 0; i < k; i++)
                    for (int j = 0; j < k; j++)
                        s[j, i] = q[j, i];
                return;
            }
            SecularVectors(k, dlamda, q, w, s.Column(0));
            var ops = CoreImplementations<double>.LinearAlgebra;
            for (int j = 0; j < k; j++)
            {
                for (int i = 0; i < k; i++)
                    q[i, j] = w[i] / q[i, j];
                double temp = ops.TwoNorm(k, q.Column(j));
                for (int i = 0; i < k; i++)
                    s[i, j] = q[i, j] / temp;
            }
        }

        /// <summary>
        /// DLAEDA: rebuilds the update vector z of merge curpbm at level curlvl from the stored secular eigenvectors
        /// (qstore, qptr), permutations (perm, prmptr) and rotations (givcol, givnum, givptr) of the levels below.
        /// </summary>
        public static void O(int n, int tlvls, int curlvl, int curpbm, Array1D<int> prmptr, Array1D<int> perm, Array1D<int> givptr, Array2D<int> givcol, Array2D<double> givnum, Array1D<double> q, Array1D<int> qptr, Array1D<double> z, Array1D<double> ztemp, out int info)
        {
            info = 0;
            if (n < 0)
            {
                info = -1;
                ManagedLapack.ReportError("DLAEDA", -info);
                return;
            }
            if (n == 0)
                return;
            var ops = CoreImplementations<double>.LinearAlgebra;
            int mid = n / 2;
            // One-based node numbers, as stored in the pointer arrays; node m lives at index m - 1.
            int curr = 1 + curpbm * (1 << curlvl) + (1 << (curlvl - 1)) - 1;
            int bsiz1 = (int)(0.5 + Math.Sqrt(qptr[curr] - qptr[curr - 1]));
            int bsiz2 = (int)(0.5 + Math.Sqrt(qptr[curr + 1] - qptr[curr]));
            for (int j = 0; j < mid - bsiz1; j++)
                z[j] = 0;
            for (int j = 0; j < bsiz1; j++)
                z[mid - bsiz1 + j] = q[qptr[curr - 1] - 1 + bsiz1 - 1 + j * bsiz1];
            for (int j = 0; j < bsiz2; j++)
                z[mid + j] = q[qptr[curr] - 1 + j * bsiz2];
            for (int j = mid + bsiz2; j < n; j++)
                z[j] = 0;
            int ptr = (1 << tlvls) + 1;
            for (int level = 1; level <= curlvl - 1; level++)
            {
                curr = ptr + curpbm * (1 << (curlvl - level)) + (1 << (curlvl - level - 1)) - 1;
                int psiz1 = prmptr[curr] - prmptr[curr - 1];
                int psiz2 = prmptr[curr + 1] - prmptr[curr];
                int zptr1 = mid - psiz1;
                for (int i = givptr[curr - 1]; i < givptr[curr]; i++)
                    RotatePair(z, zptr1 + givcol[0, i - 1] - 1, zptr1 + givcol[1, i - 1] - 1, givnum[0, i - 1], givnum[1, i - 1]);
                for (int i = givptr[curr]; i < givptr[curr + 1]; i++)
                    RotatePair(z, mid + givcol[0, i - 1] - 1, mid + givcol[1, i - 1] - 1, givnum[0, i - 1], givnum[1, i - 1]);
                for (int i = 0; i < psiz1; i++)
                    ztemp[i] = z[zptr1 + perm[prmptr[curr - 1] - 1 + i] - 1];
                for (int i = 0; i < psiz2; i++)
                    ztemp[psiz1 + i] = z[mid + perm[prmptr[curr] - 1 + i] - 1];
                bsiz1 = (int)(0.5 + Math.Sqrt(qptr[curr] - qptr[curr - 1]));
                bsiz2 = (int)(0.5 + Math.Sqrt(qptr[curr + 1] - qptr[curr]));
                if (bsiz1 > 0)
                    ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, bsiz1, bsiz1, 1.0, q.AsArray2DFrom(qptr[curr - 1] - 1, bsiz1), ztemp, 0.0, z.From(zptr1));
                ops.Copy(psiz1 - bsiz1, ztemp.From(bsiz1), z.From(zptr1 + bsiz1));
                if (bsiz2 > 0)
                    ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, bsiz2, bsiz2, 1.0, q.AsArray2DFrom(qptr[curr] - 1, bsiz2), ztemp.From(psiz1), 0.0, z.From(mid));
                ops.Copy(psiz2 - bsiz2, ztemp.From(psiz1 + bsiz2), z.From(mid + bsiz2));
                ptr += 1 << (tlvls - level);
            }
        }

        /// <summary>The plane rotation (c, s) applied to the elements i and j of z, as DROT on one pair.</summary>
        static void RotatePair(Array1D<double> z, int i, int j, double c, double s)
        {
            double x = z[i], y = z[j];
            z[i] = c * x + s * y;
            z[j] = c * y - s * x;
        }

        /// <summary>
        /// DLASDT: the tree of subproblems of order at most msub + 1 into which divide and conquer splits a bidiagonal
        /// matrix of order n: lvl levels, nd nodes, with each node's centre row (one-based) and left and right sizes.
        /// </summary>
        public static void O(int n, out int lvl, out int nd, Array1D<int> inode, Array1D<int> ndiml, Array1D<int> ndimr, int msub)
        {
            int maxn = Math.Max(1, n);
            double temp = Math.Log((double)maxn / (msub + 1)) / Math.Log(2.0);
            lvl = (int)temp + 1;
            int half = n / 2;
            inode[0] = half + 1;
            ndiml[0] = half;
            ndimr[0] = n - half - 1;
            int il = -1, ir = 0, llst = 1;
            for (int level = 1; level <= lvl - 1; level++)
            {
                for (int i = 0; i < llst; i++)
                {
                    il += 2;
                    ir += 2;
                    int ncrnt = llst + i - 1;
                    ndiml[il] = ndiml[ncrnt] / 2;
                    ndimr[il] = ndiml[ncrnt] - ndiml[il] - 1;
                    inode[il] = inode[ncrnt] - ndimr[il] - 1;
                    ndiml[ir] = ndimr[ncrnt] / 2;
                    ndimr[ir] = ndimr[ncrnt] - ndiml[ir] - 1;
                    inode[ir] = inode[ncrnt] + ndiml[ir] + 1;
                }
                llst *= 2;
            }
            nd = llst * 2 - 1;
        }

        /// <summary>
        /// DLASDQ: the SVD of an n-by-n (sqre = 0) or n-by-(n+1) (sqre = 1) upper or lower bidiagonal matrix by
        /// implicit QR, with the rotations applied to vt (ncvt columns), u (nru rows) and c (ncc columns); the singular
        /// values come back in increasing order.
        /// </summary>
        public static void O(MatrixTriangle uplo, int sqre, int n, int ncvt, int nru, int ncc, Array1D<double> d, Array1D<double> e, Array2D<double> vt, Array2D<double> u, Array2D<double> c, Array1D<double> work, out int info)
        {
            HY.O(uplo, sqre, n, ncvt, nru, ncc, d, e, vt, u, c, work, out info);
        }

        /// <summary>
        /// DLASD1: merges the SVDs of the two halves (nl and nr rows) of an upper bidiagonal block joined by the row
        /// (alpha, beta): deflation (DLASD2), the secular equation and the updated singular vectors (DLASD3); idxq
        /// returns the permutation that sorts d.
        /// </summary>
        public static void BB(int nl, int nr, int sqre, Array1D<double> d, ref double alpha, ref double beta, Array2D<double> u, Array2D<double> vt, Array1D<int> idxq, Array1D<int> iwork, Array1D<double> work, out int info)
        {
            info = 0;
            if (nl < 1)
                info = -1;
            else if (nr < 1)
                info = -2;
            else if (sqre < 0 || sqre > 1)
                info = -3;
            if (info != 0)
            {
                ManagedLapack.ReportError("DLASD1", -info);
                return;
            }
            int n = nl + nr + 1, m = n + sqre;
            int ldu2 = n, ldvt2 = m;
            int iz = 0, isigma = iz + m, iu2 = isigma + n, ivt2 = iu2 + ldu2 * n, iq = ivt2 + ldvt2 * m;
            int idx = 0, idxc = idx + n, coltyp = idxc + n, idxp = coltyp + n;
            double orgnrm = Math.Max(Math.Abs(alpha), Math.Abs(beta));
            d[nl] = 0;
            for (int i = 0; i < n; i++)
                if (Math.Abs(d[i]) > orgnrm)
                    orgnrm = Math.Abs(d[i]);
            O('G', 0, 0, orgnrm, 1.0, n, 1, d.AsArray2DFrom(0, n), out info);
            alpha /= orgnrm;
            beta /= orgnrm;
            int k;
            O(nl, nr, sqre, out k, d, work.From(iz), alpha, beta, u, vt, work.From(isigma), work.AsArray2DFrom(iu2, ldu2), work.AsArray2DFrom(ivt2, ldvt2), iwork.From(idxp), iwork.From(idx), iwork.From(idxc), idxq, iwork.From(coltyp), out info);
            DLASD3(nl, nr, sqre, k, d, work.AsArray2DFrom(iq, k), work.From(isigma), u, work.AsArray2DFrom(iu2, ldu2), vt, work.AsArray2DFrom(ivt2, ldvt2), iwork.From(idxc), iwork.From(coltyp), work.From(iz), out info);
            if (info != 0)
                return;
            O('G', 0, 0, 1.0, orgnrm, n, 1, d.AsArray2DFrom(0, n), out info);
            O(k, n - k, d, 1, -1, idxq);
        }

        /// <summary>
        /// DLASD3: the k singular values of the deflated middle problem (DLASD4) and the singular vectors they give,
        /// multiplied into u and vt from the deflated sets in u2 and vt2 (their column counts in ctot).
        /// </summary>
        static void DLASD3(int nl, int nr, int sqre, int k, Array1D<double> d, Array2D<double> q, Array1D<double> dsigma, Array2D<double> u, Array2D<double> u2, Array2D<double> vt, Array2D<double> vt2, Array1D<int> idxc, Array1D<int> ctot, Array1D<double> z, out int info)
        {
            info = 0;
            int n = nl + nr + 1, m = n + sqre, nlp1 = nl + 1, nlp2 = nl + 2;
            if (nl < 1)
                info = -1;
            else if (nr < 1)
                info = -2;
            else if (sqre != 1 && sqre != 0)
                info = -3;
            else if (k < 1 || k > n)
                info = -4;
            else if (q.LeadingDimension < k)
                info = -7;
            else if (u.LeadingDimension < n)
                info = -10;
            else if (u2.LeadingDimension < n)
                info = -12;
            else if (vt.LeadingDimension < m)
                info = -14;
            else if (vt2.LeadingDimension < m)
                info = -16;
            if (info != 0)
            {
                ManagedLapack.ReportError("DLASD3", -info);
                return;
            }
            var ops = CoreImplementations<double>.LinearAlgebra;
            if (k == 1)
            {
                d[0] = Math.Abs(z[0]);
                ops.Copy(m, vt2.Row(0), vt.Row(0));
                if (z[0] > 0)
                    ops.Copy(n, u2.Column(0), u.Column(0));
                else
                    for (int i = 0; i < n; i++)
                        u[i, 0] = -u2[i, 0];
                return;
            }
            ops.Copy(k, z, q.Column(0));
            double rho = ops.TwoNorm(k, z);
            O('G', 0, 0, rho, 1.0, k, 1, z.AsArray2DFrom(0, k), out info);
            rho *= rho;
            for (int j = 0; j < k; j++)
            {
                O(k, j + 1, dsigma, z, u.Column(j), rho, out d.Values[d.GetIndex(j)], vt.Column(j), out info);
                if (info != 0)
                    return;
            }
            // The updated z for which the computed singular values are exact.
            for (int i = 0; i < k; i++)
            {
                z[i] = u[i, k - 1] * vt[i, k - 1];
                for (int j = 0; j < i; j++)
                    z[i] *= u[i, j] * vt[i, j] / (dsigma[i] - dsigma[j]) / (dsigma[i] + dsigma[j]);
                for (int j = i; j < k - 1; j++)
                    z[i] *= u[i, j] * vt[i, j] / (dsigma[i] - dsigma[j + 1]) / (dsigma[i] + dsigma[j + 1]);
                z[i] = Fortran.Sign(Math.Sqrt(Math.Abs(z[i])), q[i, 0]);
            }
            // The left singular vectors of the middle problem, and what the right ones need.
            for (int i = 0; i < k; i++)
            {
                vt[0, i] = z[0] / u[0, i] / vt[0, i];
                u[0, i] = -1.0;
                for (int j = 1; j < k; j++)
                {
                    vt[j, i] = z[j] / u[j, i] / vt[j, i];
                    u[j, i] = dsigma[j] * vt[j, i];
                }
                double temp = ops.TwoNorm(k, u.Column(i));
                q[0, i] = u[0, i] / temp;
                for (int j = 1; j < k; j++)
                    q[j, i] = u[idxc[j] - 1, i] / temp;
            }
            if (k == 2)
            {
                ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, n, k, k, 1.0, u2, q, 0.0, u);
            }
            else
            {
                if (ctot[0] > 0)
                {
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, nl, k, ctot[0], 1.0, u2.From(0, 1), q.From(1, 0), 0.0, u);
                    if (ctot[2] > 0)
                    {
                        int ktemp = 1 + ctot[0] + ctot[1];
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, nl, k, ctot[2], 1.0, u2.From(0, ktemp), q.From(ktemp, 0), 1.0, u);
                    }
                }
                else if (ctot[2] > 0)
                {
                    int ktemp = 1 + ctot[0] + ctot[1];
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, nl, k, ctot[2], 1.0, u2.From(0, ktemp), q.From(ktemp, 0), 0.0, u);
                }
                else
                {
                    ops.Copy(MatrixTriangle.Both, nl, k, u2, u);
                }
                ops.Copy(k, q.Row(0), u.Row(nl));
                int kt = 1 + ctot[0];
                int ctemp = ctot[1] + ctot[2];
                ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, nr, k, ctemp, 1.0, u2.From(nlp1, kt), q.From(kt, 0), 0.0, u.From(nlp1, 0));
            }
            // The right singular vectors.
            for (int i = 0; i < k; i++)
            {
                double temp = ops.TwoNorm(k, vt.Column(i));
                q[i, 0] = vt[0, i] / temp;
                for (int j = 1; j < k; j++)
                    q[i, j] = vt[idxc[j] - 1, i] / temp;
            }
            if (k == 2)
            {
                ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, k, m, k, 1.0, q, vt2, 0.0, vt);
                return;
            }
            int kfirst = 1 + ctot[0];
            ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, k, nlp1, kfirst, 1.0, q, vt2, 0.0, vt);
            int kthird = 1 + ctot[0] + ctot[1];
            if (kthird + 1 <= vt2.LeadingDimension)
                ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, k, nlp1, ctot[2], 1.0, q.From(0, kthird), vt2.From(kthird, 0), 1.0, vt);
            int kr = ctot[0];
            int nrp1 = nr + sqre;
            if (kr > 0)
            {
                for (int i = 0; i < k; i++)
                    q[i, kr] = q[i, 0];
                for (int i = nlp1; i < m; i++)
                    vt2[kr, i] = vt2[0, i];
            }
            int ctemp2 = 1 + ctot[1] + ctot[2];
            ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, k, nrp1, ctemp2, 1.0, q.From(0, kr), vt2.From(kr, nlp1), 0.0, vt.From(0, nlp1));
        }
    }
}
