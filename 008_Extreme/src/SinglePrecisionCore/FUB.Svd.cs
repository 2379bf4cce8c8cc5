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
    

        /// <summary>SLASD2: the deflation step of the divide-and-conquer bidiagonal SVD merge (the generic DLASD2).</summary>
        public static void O(int nl, int nr, int sqre, out int k, Array1D<float> d, Array1D<float> z, float alpha, float beta,
            Array2D<float> u, Array2D<float> vt, Array1D<float> dsigma, Array2D<float> u2, Array2D<float> vt2, Array1D<int> idxp,
            Array1D<int> idx, Array1D<int> idxc, Array1D<int> idxq, Array1D<int> coltyp, out int info)
        {
            A.VE<float>.O(nl, nr, sqre, out k, d, z, alpha, beta, u, vt, dsigma, u2, vt2, idxp, idx, idxc, idxq, coltyp, out info);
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
