using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    /// <summary>
    /// Single-precision LAPACK routines of the singular value decomposition that the ports call and no file holds.
    /// </summary>
    internal partial class FUB
    {
        /// <summary>
        /// SBDSQR: the singular values, and optionally the singular vectors, of the n×n bidiagonal matrix (d, e),
        /// upper or lower, by the implicit zero-shift and shifted QR iteration: B = Q·S·Pᵀ with vt := Pᵀ·vt,
        /// u := u·Q and c := Qᵀ·c; the double-precision DBDSQR of the library in single precision.
        /// </summary>
        public static void O(
            MatrixTriangle uplo,
            int n,
            int ncvt,
            int nru,
            int ncc,
            Array1D<float> d,
            Array1D<float> e,
            Array2D<float> vt,
            Array2D<float> u,
            Array2D<float> c,
            Array1D<float> work,
            out int info)
        {
            info = 0;

            var linearAlgebraOperations = CoreImplementations<float>.LinearAlgebra;

            bool lower = false;
            bool rotate = false;
            int i = 0;
            int idir = 0;
            int isub = 0;
            int iter = 0;
            int j = 0;
            int ll = 0;
            int lll = 0;
            int m = 0;
            int maxit = 0;
            int nm1 = 0;
            int nm12 = 0;
            int nm13 = 0;
            int oldll = 0;
            int oldm = 0;
            float abse = 0;
            float abss = 0;
            float cosl = 0;
            float cosr = 0;
            float cs = 0;
            float eps = 0;
            float f = 0;
            float g = 0;
            float h = 0;
            float mu = 0;
            float oldcs = 0;
            float oldsn = 0;
            float r = 0;
            float shift = 0;
            float sigmn = 0;
            float sigmx = 0;
            float sinl = 0;
            float sinr = 0;
            float sll = 0;
            float smax = 0;
            float smin = 0;
            float sminl = 0;
            float sminoa = 0;
            float sn = 0;
            float thresh = 0;
            float tol = 0;
            float tolmul = 0;
            float unfl = 0;

            int ldvt = vt.LeadingDimension;
            int ldu = u.LeadingDimension;
            int ldc = c.LeadingDimension;

            // Test the input parameters.
            info = 0;
            lower = uplo == MatrixTriangle.Lower;
            if (uplo != MatrixTriangle.Upper && !lower) {
                info = -1;
            }
            else if (n < 0) {
                info = -2;
            }
            else if (ncvt < 0) {
                info = -3;
            }
            else if (nru < 0) {
                info = -4;
            }
            else if (ncc < 0) {
                info = -5;
            }
            else if ((ncvt == 0 && ldvt < 1) || (ncvt > 0 && ldvt < Math.Max(1, n))) {
                info = -9;
            }
            else if (ldu < Math.Max(1, nru)) {
                info = -11;
            }
            else if ((ncc == 0 && ldc < 1) || (ncc > 0 && ldc < Math.Max(1, n))) {
                info = -13;
            }
            if (info != 0) {
                ManagedLapack.ReportError("SBDSQR", -info);
                return;
            }
            if (n == 0) {
                return;
            }
            if (n != 1) {
                // With no vectors requested, the cheaper routine V is tried first. Only info == 2
                // falls back to the QR iteration below, with info reset.
                rotate = ncvt > 0 || nru > 0 || ncc > 0;
                if (!rotate) {
                    Z(n, d, e, work, out info);
                    if (info != 2) {
                        return;
                    }
                    info = 0;
                }
                nm1 = n - 1;
                nm12 = nm1 + nm1;
                nm13 = nm12 + nm1;
                idir = 0;
                eps = O('E');
                unfl = O('S');
                if (lower) {
                    i = 0;
                    // A lower bidiagonal matrix is reduced to upper by left rotations. These are
                    // applied to u and c only, because only left vectors are affected.
                    for (; i <= n - 2; i++) {
                        Z(d[i], e[i], out cs, out sn, out r);
                        d[i] = r;
                        e[i] = sn * d[i + 1];
                        d[i + 1] = cs * d[i + 1];
                        work[i] = cs;
                        work[nm1 + i] = sn;
                    }
                    if (nru > 0) {
                        O(MatrixOperationSide.Right, 'V', 'F', nru, n, work.From(0), work.From(n - 1), u);
                    }
                    if (ncc > 0) {
                        O(MatrixOperationSide.Left, 'V', 'F', n, ncc, work.From(0), work.From(n - 1), c);
                    }
                }
                // tolmul is clamped to [10, 100]; with float precision eps of about 2.2e-16f,
                // eps^(-1/8) is about 90, so tol is about 2e-14.
                tolmul = Math.Max(10f, Math.Min(100f, (float)Math.Pow(eps, -0.125)));
                tol = tolmul * eps;
                smax = 0;
                i = 0;
                for (; i < n; i++) {
                    smax = Math.Max(smax, Math.Abs(d[i]));
                }
                i = 0;
                for (; i <= n - 2; i++) {
                    smax = Math.Max(smax, Math.Abs(e[i]));
                }
                sminl = 0;
                if (tol >= 0) {
                    sminoa = Math.Abs(d[0]);
                    if (sminoa != 0) {
                        mu = sminoa;
                        i = 1;
                        for (; i < n; i++) {
                            // This recurrence is a lower bound on the smallest singular value.
                            // Each step scales |d[i]| by mu/(mu+|e[i-1]|). For example, d = (4, 2)
                            // and e = (4) give mu = 2*(4/8) = 1.
                            mu = Math.Abs(d[i]) * (mu / (mu + Math.Abs(e[i - 1])));
                            sminoa = Math.Min(sminoa, mu);
                            if (sminoa == 0) {
                                break;
                            }
                        }
                    }
                    // Dividing by sqrt(n) keeps thresh a relative bound. The max with 6*n*n*unfl
                    // keeps thresh positive when sminoa is zero.
                    sminoa /= (float)Math.Sqrt(n);
                    thresh = Math.Max(tol * sminoa, 6 * n * n * unfl);
                }
                else {
                    // A negative tol selects an absolute threshold scaled by the largest entry
                    // instead of a relative one.
                    thresh = Math.Max(Math.Abs(tol) * smax, 6 * n * n * unfl);
                }
                // The iteration budget is 6*n*n sweeps' worth of inner steps. iter grows by m-ll
                // for each sweep over the block ll..m.
                maxit = 6 * n * n;
                iter = 0;
                oldll = -1;
                oldm = -1;
                m = n - 1;
                while (m >= 1) {
                    // When the budget runs out, info counts the superdiagonal entries still
                    // nonzero. d does not yet hold converged singular values then.
                    if (iter > maxit) {
                        info = 0;
                        i = 0;
                        for (; i <= n - 2; i++) {
                            if (e[i] != 0) {
                                info = info + 1;
                            }
                        }
                        return;
                    }
                    if (tol < 0) {
                        if (Math.Abs(d[m]) <= thresh) {
                            d[m] = 0;
                        }
                    }
                    smax = Math.Abs(d[m]);
                    smin = smax;
                    bool found = false;
                    lll = 0;
                    // This scans upward from the bottom of the active block for a negligible
                    // e[ll], which splits off an independent subproblem.
                    for (; lll < m; lll++) {
                        ll = m - lll - 1;
                        abss = Math.Abs(d[ll]);
                        abse = Math.Abs(e[ll]);
                        if (tol < 0 && abss <= thresh) {
                            d[ll] = 0;
                        }
                        if (abse <= thresh) {
                            found = true;
                            break;
                        }
                        smin = Math.Min(smin, abss);
                        smax = Math.Max(smax, Math.Max(abss, abse));
                    }
                    if (found) {
                        e[ll] = 0;
                        // A single 1x1 block at the bottom has converged, so the active window
                        // shrinks by one.
                        if (ll + 1 == m) {
                            m--;
                            continue;
                        }
                    }
                    else {
                        // No split was found, so the whole of 0..m is active. After the increment
                        // below, ll is 0.
                        ll = -1;
                    }
                    ll++;
                    // A 2x2 block is solved directly. The same left and right rotations must reach
                    // vt, u and c so the vectors stay consistent with d.
                    if (ll + 1 == m) {
                        BB(d[m - 1], e[m - 1], d[m], out sigmn, out sigmx,
                            out sinr, out cosr, out sinl, out cosl);
                        d[m - 1] = sigmx;
                        e[m - 1] = 0;
                        d[m] = sigmn;
                        if (ncvt > 0) {
                            linearAlgebraOperations.Rotate(
                                ncvt, vt.Row(m - 1), vt.Row(m), cosr, sinr);
                        }
                        if (nru > 0) {
                            linearAlgebraOperations.Rotate(
                                nru, (ArraySlice<float>)u.Column(m - 1), (ArraySlice<float>)u.Column(m), cosl, sinl);
                        }
                        if (ncc > 0) {
                            linearAlgebraOperations.Rotate(
                                ncc, c.Row(m - 1), c.Row(m), cosl, sinl);
                        }
                        m -= 2;
                        continue;
                    }
                    // The chase direction is chosen again only when this block does not overlap
                    // the previous one. It follows the larger end of the diagonal: idir 1 chases
                    // top to bottom, idir 2 bottom to top.
                    if ((ll + 1 > oldm) || (m + 1 < oldll)) {
                        if (Math.Abs(d[ll]) >= Math.Abs(d[m])) {
                            idir = 1;
                        }
                        else {
                            idir = 2;
                        }
                    }
                    bool split = false;
                    if (idir == 1) {
                        if ((Math.Abs(e[m - 1]) <= Math.Abs(tol) * Math.Abs(d[m]))
                            || ((tol < 0) && (Math.Abs(e[m - 1]) <= thresh))) {
                            e[m - 1] = 0;
                            continue;
                        }
                        if (tol >= 0) {
                            mu = Math.Abs(d[ll]);
                            sminl = mu;
                            lll = ll;
                            for (; lll < m; lll++) {
                                // This relative convergence test works on the running lower bound
                                // mu. Setting e to zero here splits the block, and the loop
                                // restarts on the next pass.
                                if (Math.Abs(e[lll]) <= tol * mu) {
                                    e[lll] = 0;
                                    split = true;
                                    break;
                                }
                                mu = Math.Abs(d[lll + 1]) * (mu / (mu + Math.Abs(e[lll])));
                                sminl = Math.Min(sminl, mu);
                            }
                        }
                    }
                    else {
                        if ((Math.Abs(e[ll]) <= Math.Abs(tol) * Math.Abs(d[ll]))
                            || ((tol < 0) && (Math.Abs(e[ll]) <= thresh))) {
                            e[ll] = 0;
                            continue;
                        }
                        if (tol >= 0) {
                            mu = Math.Abs(d[m]);
                            sminl = mu;
                            lll = m - 1;
                            for (; lll >= ll; lll--) {
                                if (Math.Abs(e[lll]) <= tol * mu) {
                                    e[lll] = 0;
                                    split = true;
                                    break;
                                }
                                mu = Math.Abs(d[lll]) * (mu / (mu + Math.Abs(e[lll])));
                                sminl = Math.Min(sminl, mu);
                            }
                        }
                    }
                    if (split) {
                        continue;
                    }
                    // The block bounds are recorded one-based, matching the oldm/oldll comparison
                    // above.
                    oldll = ll + 1;
                    oldm = m + 1;
                    // When the block is already well conditioned relative to tol, a zero shift
                    // keeps high relative accuracy for small singular values.
                    if (tol >= 0 && n * tol * (sminl / smax) <= Math.Max(eps, 0.01f * tol)) {
                        shift = 0;
                    }
                    else {
                        if (idir == 1) {
                            sll = Math.Abs(d[ll]);
                            AB(d[m - 1], e[m - 1], d[m], out shift, out r);
                        }
                        else {
                            sll = Math.Abs(d[m]);
                            AB(d[ll], e[ll], d[ll + 1], out shift, out r);
                        }
                        if (sll > 0) {
                            // A shift negligible relative to the leading entry (shift/sll squared
                            // below eps) is dropped, so the zero-shift sweep runs instead.
                            if (Elementary.Pow((shift / sll), 2) < eps) {
                                shift = 0;
                            }
                        }
                    }
                    iter = iter + m - ll;
                    if (shift == 0) {
                        if (idir == 1) {
                            cs = 1;
                            oldcs = 1;
                            i = ll;
                            for (; i < m; i++) {
                                // This is the zero-shift QR sweep. It uses only rotations, with no
                                // subtractions, which keeps tiny singular values relatively
                                // accurate.
                                Z(d[i] * cs, e[i], out cs, out sn, out r);
                                if (i > ll) {
                                    e[i - 1] = oldsn * r;
                                }
                                // The rotation's r output is written straight into the backing
                                // store of d[i], through the array's index mapping.
                                Z(oldcs * r, d[i + 1] * sn, out oldcs, out oldsn, out d.Values[d.GetIndex(i)]);
                                // The four work segments, each nm1 long, hold the right cosines,
                                // right sines, left cosines and left sines. They are applied later
                                // in one batch per matrix.
                                work[i - ll] = cs;
                                work[i - ll + nm1] = sn;
                                work[i - ll + nm12] = oldcs;
                                work[i - ll + nm13] = oldsn;
                            }
                            h = d[m] * cs;
                            d[m] = h * oldcs;
                            e[m - 1] = h * oldsn;
                            if (ncvt > 0) {
                                O(MatrixOperationSide.Left, 'V', 'F', m - ll + 1, ncvt,
                                    work.From(0), work.From(n - 1), vt.From(ll, 0));
                            }
                            if (nru > 0) {
                                O(MatrixOperationSide.Right, 'V', 'F', nru, m - ll + 1,
                                    work.From(nm12), work.From(nm13), u.From(0, ll));
                            }
                            if (ncc > 0) {
                                O(MatrixOperationSide.Left, 'V', 'F', m - ll + 1, ncc,
                                    work.From(nm12), work.From(nm13), c.From(ll, 0));
                            }
                            if (Math.Abs(e[m - 1]) <= thresh) {
                                e[m - 1] = 0;
                            }
                        }
                        else {
                            cs = 1;
                            oldcs = 1;
                            i = m;
                            for (; i >= ll + 1; i--) {
                                Z(d[i] * cs, e[i - 1], out cs, out sn, out r);
                                if (i < m) {
                                    e[i] = oldsn * r;
                                }
                                Z(oldcs * r, d[i - 1] * sn, out oldcs, out oldsn, out d.Values[d.GetIndex(i)]);
                                work[i - ll - 1] = cs;
                                // In the bottom-to-top chase the sines are stored negated, so that
                                // applying the rotations backward ('B') gives the correct
                                // transform.
                                work[i - ll + nm1 - 1] = -sn;
                                work[i - ll + nm12 - 1] = oldcs;
                                work[i - ll + nm13 - 1] = -oldsn;
                            }
                            h = d[ll] * cs;
                            d[ll] = h * oldcs;
                            e[ll] = h * oldsn;
                            if (ncvt > 0) {
                                O(MatrixOperationSide.Left, 'V', 'B', m - ll + 1, ncvt,
                                    work.From(nm12), work.From(nm13), vt.From(ll, 0));
                            }
                            if (nru > 0) {
                                O(MatrixOperationSide.Right, 'V', 'B', nru, m - ll + 1,
                                    work.From(0), work.From(n - 1), u.From(0, ll));
                            }
                            if (ncc > 0) {
                                O(MatrixOperationSide.Left, 'V', 'B', m - ll + 1, ncc,
                                    work.From(0), work.From(n - 1), c.From(ll, 0));
                            }
                            if (Math.Abs(e[ll]) <= thresh) {
                                e[ll] = 0;
                            }
                        }
                    }
                    else if (idir == 1) {
                        // The first rotation comes from (|d|-shift)(sign(d)+shift/d), which equals
                        // (d^2 - shift^2)/d. This starts the implicit shifted QR step without
                        // forming B^T B.
                        f = (Math.Abs(d[ll]) - shift) * (Sign(1f, d[ll]) + shift / d[ll]);
                        g = e[ll];
                        i = ll;
                        for (; i < m; i++) {
                            Z(f, g, out cosr, out sinr, out r);
                            if (i > ll) {
                                e[i - 1] = r;
                            }
                            f = cosr * d[i] + sinr * e[i];
                            e[i] = cosr * e[i] - sinr * d[i];
                            g = sinr * d[i + 1];
                            d[i + 1] = cosr * d[i + 1];
                            Z(f, g, out cosl, out sinl, out r);
                            d[i] = r;
                            f = cosl * e[i] + sinl * d[i + 1];
                            d[i + 1] = cosl * d[i + 1] - sinl * e[i];
                            // The bulge-chasing fill-in is produced only while another
                            // superdiagonal entry exists below.
                            if (i + 1 < m) {
                                g = sinl * e[i + 1];
                                e[i + 1] = cosl * e[i + 1];
                            }
                            work[i - ll] = cosr;
                            work[i - ll + nm1] = sinr;
                            work[i - ll + nm12] = cosl;
                            work[i - ll + nm13] = sinl;
                        }
                        // The last carried value f becomes the new bottom superdiagonal entry.
                        e[m - 1] = f;
                        if (ncvt > 0) {
                            O(MatrixOperationSide.Left, 'V', 'F', m - ll + 1, ncvt,
                                work.From(0), work.From(n - 1), vt.From(ll, 0));
                        }
                        if (nru > 0) {
                            O(MatrixOperationSide.Right, 'V', 'F', nru, m - ll + 1,
                                work.From(nm12), work.From(nm13), u.From(0, ll));
                        }
                        if (ncc > 0) {
                            O(MatrixOperationSide.Left, 'V', 'F', m - ll + 1, ncc,
                                work.From(nm12), work.From(nm13), c.From(ll, 0));
                        }
                        if (Math.Abs(e[m - 1]) <= thresh) {
                            e[m - 1] = 0;
                        }
                    }
                    else {
                        f = (Math.Abs(d[m]) - shift) *
                            (Sign(1f, d[m]) + shift / d[m]);
                        g = e[m - 1];
                        i = m;
                        for (; i >= ll + 1; i--) {
                            Z(f, g, out cosr, out sinr, out r);
                            if (i < m) {
                                e[i] = r;
                            }
                            f = cosr * d[i] + sinr * e[i - 1];
                            e[i - 1] = cosr * e[i - 1] - sinr * d[i];
                            g = sinr * d[i - 1];
                            d[i - 1] = cosr * d[i - 1];
                            Z(f, g, out cosl, out sinl, out r);
                            d[i] = r;
                            f = cosl * e[i - 1] + sinl * d[i - 1];
                            d[i - 1] = cosl * d[i - 1] - sinl * e[i - 1];
                            if (i + 1 > ll + 2) {
                                g = sinl * e[i - 2];
                                e[i - 2] = cosl * e[i - 2];
                            }
                            work[i - ll - 1] = cosr;
                            work[i - ll + nm1 - 1] = -sinr;
                            work[i - ll + nm12 - 1] = cosl;
                            work[i - ll + nm13 - 1] = -sinl;
                        }

                        e[ll] = f;
                        if (Math.Abs(e[ll]) <= thresh) {
                            e[ll] = 0;
                        }
                        if (ncvt > 0) {
                            O(MatrixOperationSide.Left, 'V', 'B', m - ll + 1, ncvt,
                                work.From(nm12), work.From(nm13), vt.From(ll, 0));
                        }
                        if (nru > 0) {
                            O(MatrixOperationSide.Right, 'V', 'B', nru, m - ll + 1,
                                work.From(0), work.From(n - 1), u.From(0, ll));
                        }
                        if (ncc > 0) {
                            O(MatrixOperationSide.Left, 'V', 'B', m - ll + 1, ncc,
                                work.From(0), work.From(n - 1), c.From(ll, 0));
                        }
                    }
                }
            }
            // Singular values must be non-negative. Each sign flip is absorbed into the matching
            // row of vt.
            i = 0;
            for (; i < n; i++) {
                if (d[i] < 0) {
                    d[i] = -d[i];
                    if (ncvt > 0) {
                        linearAlgebraOperations.MultiplyInPlace(ncvt, -1.0f, vt.Row(i));
                    }
                }
            }
            // This selection sort sorts d in decreasing order. Each pass moves the smallest of the
            // first n-i entries to position n-i-1, with matching swaps in vt, u and c so pairs
            // stay aligned.
            i = 0;
            for (; i <= n - 2; i++) {
                isub = 0;
                smin = d[0];
                j = 1;
                for (; j < n - i; j++) {
                    if (d[j] <= smin) {
                        isub = j;
                        smin = d[j];
                    }
                }
                if (isub + 1 != n - i) {
                    d[isub] = d[n - i - 1];
                    d[n - i - 1] = smin;
                    if (ncvt > 0) {
                        linearAlgebraOperations.Swap(ncvt,
                            vt.Row(isub), vt.Row(n - i - 1));
                    }
                    if (nru > 0) {
                        linearAlgebraOperations.Swap(nru,
                            (ArraySlice<float>)u.Column(isub), (ArraySlice<float>)u.Column(n - i - 1));
                    }
                    if (ncc > 0) {
                        linearAlgebraOperations.Swap(ncc,
                            c.Row(isub), c.Row(n - i - 1));
                    }
                }
            }
        }
    

        /// <summary>
        /// SLASD4: the i-th (one-based) root σ of the secular equation 1 + ρ·Σ z[j]²/((d[j] − σ)(d[j] + σ)) = 0 for
        /// 0 ≤ d[0] &lt; … &lt; d[n−1] and ρ &gt; 0, with delta[j] = d[j] − σ and work[j] = d[j] + σ. The root is found
        /// by bisection in its pole interval, measured from the nearer pole so that the differences keep their
        /// relative accuracy.
        /// </summary>
        public static void O(int n, int i, Array1D<float> d, Array1D<float> z, Array1D<float> delta, float rho, out float sigma,
            Array1D<float> work, out int info)
        {
            info = 0;
            if (n == 1)
            {
                sigma = (float)Math.Sqrt((double)d[0] * d[0] + (double)rho * z[0] * z[0]);
                delta[0] = 1f;
                work[0] = 1f;
                return;
            }
            int k = i - 1;
            // The secular function at σ = d[o] + t, from the differences to the pole d[o].
            Func<int, double, double> f = (o, t) =>
            {
                double sum = 1;
                for (int j = 0; j < n; j++)
                    sum += (double)rho * z[j] * z[j] / ((((double)d[j] - d[o]) - t) * (((double)d[j] + d[o]) + t));
                return sum;
            };
            int origin = k;
            double lo = 0, hi;
            if (k == n - 1)
            {
                double zz = 0;
                for (int j = 0; j < n; j++)
                    zz += (double)z[j] * z[j];
                hi = Math.Sqrt((double)d[k] * d[k] + rho * zz) - d[k];
            }
            else
            {
                double half = 0.5 * ((double)d[k + 1] - d[k]);
                hi = half;
                if (f(k, half) < 0)
                {
                    origin = k + 1;
                    lo = -half;
                    hi = 0;
                }
            }
            // f increases with σ: the root lies where f changes sign; bisect until the interval stops shrinking.
            for (int iter = 0; iter < 200; iter++)
            {
                double mid = 0.5 * (lo + hi);
                if (mid <= lo || mid >= hi)
                    break;
                double fm = f(origin, mid);
                if (fm == 0)
                {
                    lo = hi = mid;
                    break;
                }
                if (fm < 0) lo = mid; else hi = mid;
            }
            double tau = 0.5 * (lo + hi);
            sigma = (float)(d[origin] + tau);
            for (int j = 0; j < n; j++)
            {
                delta[j] = (float)(((double)d[j] - d[origin]) - tau);
                work[j] = (float)(((double)d[j] + d[origin]) + tau);
            }
        }
    

        /// <summary>
        /// SLASD2: the deflation step of the divide-and-conquer bidiagonal SVD merge of two subproblems of sizes nl and
        /// nr (sqre 1 adds a column); k receives the number of values left undeflated (the library's DLASD2 in single
        /// precision).
        /// </summary>
        public static void O(int nl, int nr, int sqre, out int k, Array1D<float> d, Array1D<float> z, float alpha, float beta, Array2D<float> u, Array2D<float> vt, Array1D<float> dsigma, Array2D<float> u2, Array2D<float> vt2, Array1D<int> idxp, Array1D<int> idx, Array1D<int> idxc, Array1D<int> idxq, Array1D<int> coltyp, out int info)
        {
            k = 0;
            info = 0;
            LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
            Array1D<int> ctot = new Array1D<int>(4);
            Array1D<int> psm = new Array1D<int>(4);
            int ct = 0;
            int i = 0;
            int idxi = 0;
            int idxj = 0;
            int idxjp = 0;
            int j = 0;
            int jp = 0;
            int jprev = 0;
            int k2 = 0;
            int m = 0;
            int n = 0;
            int nlp1 = 0;
            int nlp2 = 0;
            float cosine = 0;
            float eps = 0;
            float hlftol = 0;
            float sine = 0;
            float tau = 0;
            float tol = 0;
            float z1 = 0;
            int ldu = u.LeadingDimension;
            int ldvt = vt.LeadingDimension;
            int ldu2 = u2.LeadingDimension;
            int ldvt2 = vt2.LeadingDimension;
            info = 0;
            if (nl < 1)
                {
                info = - 1;
                }
            else if (nr < 1)
                {
                info = - 2;
                }
            else if (sqre != 1 && sqre != 0)
                {
                info = - 3;
                }
            n = nl + nr;
            m = n + sqre;
            if (ldu < n + 1)
                {
                info = - 10;
                }
            else if (ldvt < m + 1)
                {
                info = - 12;
                }
            else if (ldu2 < n + 1)
                {
                info = - 15;
                }
            else if (ldvt2 < m + 1)
                {
                info = - 17;
                }
            if (info != 0)
                {
                ManagedLapack.ReportError("SLASD2", - info);
                return;
                }
            // nlp1 is the 0-based row of the coupling element between the two halves. The left
            // block moves down by one to make room for it at position 0.
            nlp1 = nl;
            nlp2 = nl + 1;
            z1 = alpha * vt[nlp1, nlp1];
            z[0] = z1;
            i = nl - 1;
            for (;i >= 0; i--)
                {
                z[i + 1] = alpha * vt[i, nlp1];
                d[i + 1] = d[i];
                idxq[i + 1] = idxq[i] + 1;
                }
            i = nlp2;
            for (;i <= m; i++)
                {
                z[i] = beta * vt[i, nlp2];
                }
            VectorOperations.SetValue<int>(nlp1, 1, coltyp.From( 1));
            VectorOperations.SetValue<int>(n - nlp2 + 1, 2, coltyp.From( nlp2));
            i = nlp2;
            for (;i <= n; i++)
                {
                // The right half's permutation is offset so that it indexes past the left block
                // and the coupling row.
                idxq[i] = idxq[i] + nlp1 + 1;
                }
            i = 1;
            for (;i <= n; i++)
                {
                dsigma[i] = d[idxq[i] - 1];
                u2[i, 0] = z[idxq[i] - 1];
                idxc[i] = coltyp[idxq[i] - 1];
                }
            // Merges the two sorted halves into one increasing order held in idx.
            O(nl, nr, dsigma.From(1), 1, 1, idx.From(1));
            i = 1;
            for (;i <= n; i++)
                {
                idxi = idx[i];
                d[i] = dsigma[idxi];
                z[i] = u2[idxi, 0];
                coltyp[i] = idxc[idxi];
                }
            eps = O("Epsilon");
            tol = Math.Max(Math.Abs(alpha), Math.Abs(beta));
            // Deflation tolerance: 8 * eps * max(|alpha|, |beta|, largest d). d[n] is the largest
            // value because d is now sorted.
            tol = 8 * eps * Math.Max(Math.Abs(d[n]), tol);
            k = 1;
            k2 = n + 1;
            bool allDeflated = false;
            j = 1;
            for (;j <= n; j++)
                {
                // Leading z entries that are negligible deflate straight away and are placed at
                // the back through k2. If all n of them are negligible, nothing remains to merge.
                if (Math.Abs(z[j]) <= tol)
                    {
                    k2--;
                    idxp[k2] = j + 1;
                    coltyp[j] = 4;
                    if (j == n)
                        {
                        allDeflated = true;
                        }
                    continue;
                    }
                jprev = j;
                break;
                }
            if (!allDeflated)
                {
                j = jprev;
                while (true)
                {
                    j++;
                    if (j > n)
                        {
                        break;
                        }
                    if (Math.Abs(z[j]) <= tol)
                        {
                        k2--;
                        idxp[k2] = j + 1;
                        coltyp[j] = 4;
                        }
                    else if (Math.Abs(d[j] - d[jprev]) <= tol)
                        {
                        sine = z[jprev];
                        cosine = z[j];
                        tau = Z(cosine, sine);
                        cosine = cosine / tau;
                        sine = - (sine / tau);
                        z[j] = tau;
                        z[jprev] = 0;
                        idxjp = idxq[idx[jprev]] - 1;
                        idxj = idxq[idx[j]] - 1;
                        if (idxjp <= nlp1)
                            {
                            idxjp--;
                            }
                        if (idxj <= nlp1)
                            {
                            idxj--;
                            }
                        ops.Rotate(n + 1, (ArraySlice<float>)u.Column(idxjp), (ArraySlice<float>)u.Column(idxj), cosine, sine);
                        ops.Rotate(m + 1, vt.Row(idxjp), vt.Row(idxj), cosine, sine);
                        // Type 3 marks a column that mixes parts from both halves.
                        if (coltyp[j] != coltyp[jprev])
                            {
                            coltyp[j] = 3;
                            }
                        coltyp[jprev] = 4;
                        k2--;
                        idxp[k2] = jprev + 1;
                        jprev = j;
                        }
                    else
                        {
                        k = k + 1;
                        u2[k - 1, 0] = z[jprev];
                        dsigma[k - 1] = d[jprev];
                        idxp[k - 1] = jprev + 1;
                        jprev = j;
                        }
                    }
                k = k + 1;
                u2[k - 1, 0] = z[jprev];
                dsigma[k - 1] = d[jprev];
                idxp[k - 1] = jprev + 1;
                }
            VectorOperations.SetValue<int>(4, 0, ctot);
            j = 1;
            for (;j <= n; j++)
                {
                ct = coltyp[j] - 1;
                ctot[ct] = ctot[ct] + 1;
                }
            // psm holds the starting position of each column type in the packed order. For
            // example, ctot = {2, 3, 1, 4} gives starts 2, 4, 7 and 8.
            psm[0] = 2;
            psm[1] = ctot[0] + 2;
            psm[2] = psm[1] + ctot[1];
            psm[3] = psm[2] + ctot[2];
            j = 1;
            for (;j <= n; j++)
                {
                jp = idxp[j] - 1;
                ct = coltyp[jp] - 1;
                idxc[psm[ct] - 1] = j + 1;
                psm[ct] = psm[ct] + 1;
                }
            j = 1;
            for (;j <= n; j++)
                {
                jp = idxp[j] - 1;
                dsigma[j] = d[jp];
                idxj = idxq[idx[idxp[idxc[j] - 1] - 1]] - 1;
                if (idxj <= nlp1)
                    {
                    idxj--;
                    }
                ops.Copy(n + 1, (ArraySlice<float>)u.Column(idxj), (ArraySlice<float>)u2.Column(j));
                ops.Copy(m + 1, vt.Row(idxj), vt2.Row(j));
                }
            dsigma[0] = 0;
            hlftol = tol / 2;
            // A zero smallest singular value is raised to tol/2 so that the secular equation
            // solver never divides by zero.
            if (Math.Abs(dsigma[1]) <= hlftol)
                {
                dsigma[1] = hlftol;
                }
            // When sqre is 1, the extra row's z value is rotated into z[0], and the same rotation
            // is applied to the last rows of vt.
            if (m > n)
                {
                z[0] = Z(z1, z[m]);
                if (z[0] <= tol)
                    {
                    cosine = 1;
                    sine = 0;
                    z[0] = tol;
                    }
                else
                    {
                    cosine = z1 / z[0];
                    sine = z[m] / z[0];
                    }
                }
            else if (Math.Abs(z1) <= tol)
                {
                z[0] = tol;
                }
            else
                {
                z[0] = z1;
                }
            ops.Copy(k - 1, (ArraySlice<float>)u2.ColumnFrom(1,0), (ArraySlice<float>)z.From(1));
            O(MatrixTriangle.Both, n + 1, 1, 0, 0, u2);
            // The coupling row carries the identity entry in u2.
            u2[nlp1, 0] = 1;
            if (m > n)
                {
                i = 0;
                for (;i <= nlp1; i++)
                    {
                    vt[m, i] = - (sine * vt[nlp1, i]);
                    vt2[0, i] = cosine * vt[nlp1, i];
                    }
                i = nlp2;
                for (;i <= m; i++)
                    {
                    vt2[0, i] = sine * vt[m, i];
                    vt[m, i] = cosine * vt[m, i];
                    }
                }
            else
                {
                ops.Copy(m + 1, vt.Row(nlp1), vt2.Row(0));
                }
            if (m > n)
                {
                ops.Copy(m + 1, vt.Row(m), vt2.Row(m));
                }
            // Deflated singular values and their vectors are copied back to the tail, where the
            // later steps expect to find them.
            if (n + 1 > k)
                {
                ops.Copy(n - k + 1, (ArraySlice<float>)dsigma.From(k), (ArraySlice<float>)d.From(k));
                Z(MatrixTriangle.Both, n + 1, n - k + 1, u2.From(0, k), u.From(0, k));
                Z(MatrixTriangle.Both, n - k + 1, m + 1, vt2.From(k, 0), vt.From(k, 0));
                }
            VectorOperations.Copy<int>(4, ctot, coltyp);
            }

        /// <summary>STGSJA: the generalized SVD of the triangular pair prepared by SGGSVP (the generic DTGSJA).</summary>
        public static void O(char jobu, char jobv, char jobq, int m, int p, int n, int k, int l, Array2D<float> a, Array2D<float> b,
            float tola, float tolb, Array1D<float> alpha, Array1D<float> beta, Array2D<float> u, Array2D<float> v, Array2D<float> q,
            Array1D<float> work, out int ncycle, out int info)
        {
            A.VE<float>.O(jobu, jobv, jobq, m, p, n, k, l, a, b, tola, tolb, alpha, beta, u, v, q, work, out ncycle, out info);
        }
    }
}
