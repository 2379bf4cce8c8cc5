/*
 * Three static routines work on a bidiagonal matrix held as a diagonal d and an off-diagonal e, or
 * on LU factors held in lu. The first reduces the bidiagonal in place with rotation sweeps over
 * shrinking blocks, applies the same rotations to vt, u and c, and leaves d nonnegative and sorted
 * in decreasing order. The second validates compq, folds a lower bidiagonal into upper form, and
 * then picks one of three paths: a single O overload call, a small-size path, or a scaled,
 * block-split path that passes each block to V or O. It ends by sorting d in decreasing order
 * while recording the permutation in iq or swapping u columns and vt rows. The third drives a loop
 * around an O call that updates ainvnm and kase, and turns the result into rcond. All three report
 * a bad argument by setting info to minus its position and calling EG with a routine name, and all
 * of them overwrite the caller's work arrays.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal partial class HY
    {
        /// <summary>
        /// On return, info is 0 on success, negative for a bad argument, or a positive count of e
        /// entries still nonzero once the iteration limit is passed. Work must hold at least 4(n-1)
        /// entries, because four rotation sequences are stored at offsets 0, nm1, nm12 and nm13. vt
        /// is rotated by rows over ncvt columns, u by columns over nru rows, and c by rows over ncc
        /// columns; a zero count skips that array entirely.
        /// </summary>
        public static void O(
            MatrixTriangle uplo,
            int n,
            int ncvt,
            int nru,
            int ncc,
            Array1D<double> d,
            Array1D<double> e,
            Array2D<double> vt,
            Array2D<double> u,
            Array2D<double> c,
            Array1D<double> work,
            out int info)
        {
            info = 0;

            // Supplies the Rotate, MultiplyInPlace and Swap calls that update single rows or
            // columns of vt, u and c.
            var linearAlgebraOperations = CoreImplementations<double>.FullLinearAlgebra;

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
            double abse = 0;
            double abss = 0;
            double cosl = 0;
            double cosr = 0;
            double cs = 0;
            double eps = 0;
            double f = 0;
            double g = 0;
            double h = 0;
            double mu = 0;
            double oldcs = 0;
            double oldsn = 0;
            double r = 0;
            double shift = 0;
            double sigmn = 0;
            double sigmx = 0;
            double sinl = 0;
            double sinr = 0;
            double sll = 0;
            double smax = 0;
            double smin = 0;
            double sminl = 0;
            double sminoa = 0;
            double sn = 0;
            double thresh = 0;
            double tol = 0;
            double tolmul = 0;
            double unfl = 0;

            // The leading dimensions are read only so the argument checks below can test them.
            int ldvt = vt.LeadingDimension;
            int ldu = u.LeadingDimension;
            int ldc = c.LeadingDimension;

            // Test the input parameters.
            info = 0;
            // Any triangle value other than Upper or Lower fails here with info -1.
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
            // A bad argument returns before d, e or any vector array is touched.
            if (info != 0) {
                ManagedLapack.EG("DBDSQR", -info);
                return;
            }
            if (n == 0) {
                return;
            }
            // With n equal to 1 the whole reduction is skipped, so only the sign fix at the end
            // runs: d[0] is made nonnegative and vt row 0 is negated if ncvt > 0.
            if (n != 1) {
                // When no vector arrays are requested, V is tried first. Only info 2 from V falls
                // through to the rotation code, with info reset to 0 first.
                rotate = ncvt > 0 || nru > 0 || ncc > 0;
                if (!rotate) {
                    V(n, d, e, work, out info);
                    if (info != 2) {
                        return;
                    }
                    info = 0;
                }
                // These are offsets of four consecutive (n-1)-long slices of work; for n = 5 they
                // are 0, 4, 8 and 12.
                nm1 = n - 1;
                nm12 = nm1 + nm1;
                nm13 = nm12 + nm1;
                idir = 0;
                eps = O('E');
                unfl = O('S');
                // A lower bidiagonal is turned upper one row pair at a time: r replaces d[i],
                // sn*d[i+1] becomes the new e[i], and d[i+1] is scaled by cs. The cs values land
                // in work[0..n-2] and the sn values in work[n-1..2n-3]. They are then passed to O
                // for u from the right and for c from the left; vt is not touched by this step.
                if (lower) {
                    i = 0;
                    for (; i <= n - 2; i++) {
                        V(d[i], e[i], out cs, out sn, out r);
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
                // tolmul is clamped to the range 10 to 100; for eps = 1e-16, eps^-0.125 is 100, so
                // tolmul is 100 and tol is 1e-14.
                tolmul = Math.Max(10.0, Math.Min(100.0, Math.Pow(eps, -0.125)));
                tol = tolmul * eps;
                smax = 0;
                i = 0;
                // smax becomes the largest absolute entry over both d and e; it is used later in
                // the shift decision.
                for (; i < n; i++) {
                    smax = Math.Max(smax, Math.Abs(d[i]));
                }
                i = 0;
                for (; i <= n - 2; i++) {
                    smax = Math.Max(smax, Math.Abs(e[i]));
                }
                sminl = 0;
                // sminoa follows mu_i = |d_i| * mu_(i-1) / (mu_(i-1) + |e_(i-1)|), takes the
                // minimum over i, and divides it by sqrt(n). For d = [2,2] and e = [2]: mu goes 2
                // then 1, and sminoa = 1/sqrt(2) ≈ 0.707. A zero d[0] or zero mu leaves sminoa at
                // 0, so thresh falls back to the 6n²·unfl term.
                if (tol >= 0) {
                    sminoa = Math.Abs(d[0]);
                    if (sminoa != 0) {
                        mu = sminoa;
                        i = 1;
                        for (; i < n; i++) {
                            mu = Math.Abs(d[i]) * (mu / (mu + Math.Abs(e[i - 1])));
                            sminoa = Math.Min(sminoa, mu);
                            if (sminoa == 0) {
                                break;
                            }
                        }
                    }
                    sminoa /= Math.Sqrt(n);
                    thresh = Math.Max(tol * sminoa, 6 * n * n * unfl);
                }
                else {
                    thresh = Math.Max(Math.Abs(tol) * smax, 6 * n * n * unfl);
                }
                // iter grows by the block length each sweep, so maxit limits the total rows
                // rotated; for n = 4, maxit is 96.
                maxit = 6 * n * n;
                iter = 0;
                // oldll and oldm hold the previous block's bounds in 1-based form; the direction
                // test below compares against them, and -1 forces a choice on the first sweep.
                oldll = -1;
                oldm = -1;
                // m is the 0-based bottom row of the active block. The loop ends once m drops
                // below 1, because a single remaining row needs no work.
                m = n - 1;
                while (m >= 1) {
                    // Past the limit, the routine returns at once with info counting the nonzero e
                    // entries; the sign fix and the sort at the end are skipped.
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
                    // The loop scans upward from row m-1 for the first e[ll] with |e[ll]| <=
                    // thresh, which marks the top edge of the unreduced block. Meanwhile it tracks
                    // the smallest d and the largest d or e seen.
                    smax = Math.Abs(d[m]);
                    smin = smax;
                    bool found = false;
                    lll = 0;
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
                    // When a small e[ll] is found, it is zeroed; if it sits just above row m, the
                    // 1×1 bottom block is done and m drops by one. Otherwise ll++ moves ll to the
                    // block's first row. If no small e is found, ll becomes -1 and then 0, so the
                    // block starts at the top.
                    if (found) {
                        e[ll] = 0;
                        if (ll + 1 == m) {
                            m--;
                            continue;
                        }
                    }
                    else {
                        ll = -1;
                    }
                    ll++;
                    // A 2×2 block is finished directly: V returns the pair sigmx and sigmn plus
                    // two rotations. cosr/sinr rotate rows m-1 and m of vt, and cosl/sinl rotate
                    // the same columns of u and rows of c. m then drops by 2, so rows 3 and 4 take
                    // m from 4 to 2.
                    if (ll + 1 == m) {
                        V(d[m - 1], e[m - 1], d[m], out sigmn, out sigmx,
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
                                nru, (ArraySlice<double>)u.Column(m - 1), (ArraySlice<double>)u.Column(m), cosl, sinl);
                        }
                        if (ncc > 0) {
                            linearAlgebraOperations.Rotate(
                                ncc, c.Row(m - 1), c.Row(m), cosl, sinl);
                        }
                        m -= 2;
                        continue;
                    }
                    // The direction is recomputed only when this block does not overlap the
                    // previous one; otherwise the last idir is kept. The chase runs from the
                    // larger end: idir 1 (top to bottom) when |d[ll]| >= |d[m]|, else idir 2.
                    if ((ll + 1 > oldm) || (m + 1 < oldll)) {
                        if (Math.Abs(d[ll]) >= Math.Abs(d[m])) {
                            idir = 1;
                        }
                        else {
                            idir = 2;
                        }
                    }
                    bool split = false;
                    // If the far-end off-diagonal e[m-1] is tiny relative to d[m], it is zeroed
                    // and the loop restarts, which splits the block. Otherwise the mu recurrence
                    // walks down the block, zeroing the first e[lll] with |e[lll]| <= tol*mu and
                    // restarting. sminl keeps the smallest mu for the shift decision.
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
                        // This mirrors the idir 1 test: e[ll] is checked against d[ll], and the mu
                        // recurrence runs upward from d[m].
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
                    // The current block is saved in the 1-based form compared at the direction
                    // test.
                    oldll = ll + 1;
                    oldm = m + 1;
                    // A zero shift is used when n*tol*sminl/smax <= max(eps, 0.01*tol). Otherwise
                    // O computes a shift from the 2×2 corner at the end where the chase finishes.
                    // The shift is still dropped when (shift/sll)^2 < eps; for example, shift =
                    // 1e-9 and sll = 1 give 1e-18, which is dropped when eps is 1e-16.
                    if (tol >= 0 && n * tol * (sminl / smax) <= Math.Max(eps, 0.01 * tol)) {
                        shift = 0;
                    }
                    else {
                        if (idir == 1) {
                            sll = Math.Abs(d[ll]);
                            O(d[m - 1], e[m - 1], d[m], out shift, out r);
                        }
                        else {
                            sll = Math.Abs(d[m]);
                            O(d[ll], e[ll], d[ll + 1], out shift, out r);
                        }
                        if (sll > 0) {
                            if (Elementary.Pow((shift / sll), 2) < eps) {
                                shift = 0;
                            }
                        }
                    }
                    // The block length m-ll is what is counted against maxit.
                    iter = iter + m - ll;
                    if (shift == 0) {
                        // Each step of the zero-shift sweep calls V twice. The second call writes
                        // its r straight into the storage of d at element i through Values and
                        // GetIndex. The four sequences are stored starting at work index 0 for row
                        // ll. vt then gets the first pair (offsets 0 and nm1), while u and c get
                        // the second pair (nm12 and nm13).
                        if (idir == 1) {
                            cs = 1;
                            oldcs = 1;
                            i = ll;
                            for (; i < m; i++) {
                                V(d[i] * cs, e[i], out cs, out sn, out r);
                                if (i > ll) {
                                    e[i - 1] = oldsn * r;
                                }
                                V(oldcs * r, d[i + 1] * sn, out oldcs, out oldsn, out d.Values[d.GetIndex(i)]);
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
                            // The bottom-to-top zero-shift sweep stores its sines negated and
                            // passes 'B', so O applies the sequences from the last entry to the
                            // first. Unlike idir 1, vt gets the second pair and u and c get the
                            // first.
                            cs = 1;
                            oldcs = 1;
                            i = m;
                            for (; i >= ll + 1; i--) {
                                V(d[i] * cs, e[i - 1], out cs, out sn, out r);
                                if (i < m) {
                                    e[i] = oldsn * r;
                                }
                                V(oldcs * r, d[i - 1] * sn, out oldcs, out oldsn, out d.Values[d.GetIndex(i)]);
                                work[i - ll - 1] = cs;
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
                        // The shifted top-to-bottom chase seeds f from d[ll], shift and EG(1.0,
                        // d[ll]), and seeds g with e[ll]. In each step, the first rotation updates
                        // d[i] and e[i] and makes g from d[i+1]. The second rotation folds f and g
                        // into d[i] and, while i+1 < m, carries g into e[i+1]. The previous
                        // off-diagonal e[i-1] receives r. After the loop, f becomes e[m-1].
                        f = (Math.Abs(d[ll]) - shift) * (ManagedLapack.EG(1.0, d[ll]) + shift / d[ll]);
                        g = e[ll];
                        i = ll;
                        for (; i < m; i++) {
                            V(f, g, out cosr, out sinr, out r);
                            if (i > ll) {
                                e[i - 1] = r;
                            }
                            f = cosr * d[i] + sinr * e[i];
                            e[i] = cosr * e[i] - sinr * d[i];
                            g = sinr * d[i + 1];
                            d[i + 1] = cosr * d[i + 1];
                            V(f, g, out cosl, out sinl, out r);
                            d[i] = r;
                            f = cosl * e[i] + sinl * d[i + 1];
                            d[i + 1] = cosl * d[i + 1] - sinl * e[i];
                            if (i + 1 < m) {
                                g = sinl * e[i + 1];
                                e[i + 1] = cosl * e[i + 1];
                            }
                            work[i - ll] = cosr;
                            work[i - ll + nm1] = sinr;
                            work[i - ll + nm12] = cosl;
                            work[i - ll + nm13] = sinl;
                        }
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
                        // This mirrors the idir 1 chase, walking from row m up to row ll+1. The
                        // sines are stored negated and applied with 'B', and the final f becomes
                        // e[ll]. The thresh test here runs before the vector updates, which read
                        // only work.
                        f = (Math.Abs(d[m]) - shift) *
                            (ManagedLapack.EG(1.0, d[m]) + shift / d[m]);
                        g = e[m - 1];
                        i = m;
                        for (; i >= ll + 1; i--) {
                            V(f, g, out cosr, out sinr, out r);
                            if (i < m) {
                                e[i] = r;
                            }
                            f = cosr * d[i] + sinr * e[i - 1];
                            e[i - 1] = cosr * e[i - 1] - sinr * d[i];
                            g = sinr * d[i - 1];
                            d[i - 1] = cosr * d[i - 1];
                            V(f, g, out cosl, out sinl, out r);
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
            // Each negative d entry is flipped, and the matching vt row is negated over ncvt
            // columns so the product with the rotated vectors stays the same.
            i = 0;
            for (; i < n; i++) {
                if (d[i] < 0) {
                    d[i] = -d[i];
                    if (ncvt > 0) {
                        linearAlgebraOperations.MultiplyInPlace(ncvt, -1.0, vt.Row(i));
                    }
                }
            }
            // Selection sort: pass i finds the smallest of the first n-i entries (<= picks the
            // last of equal values) and moves it to position n-i-1, giving decreasing order. For
            // example, [3,1,2] becomes [3,2,1] after one swap. Every swap is mirrored on vt rows,
            // u columns and c rows.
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
                            (ArraySlice<double>)u.Column(isub), (ArraySlice<double>)u.Column(n - i - 1));
                    }
                    if (ncc > 0) {
                        linearAlgebraOperations.Swap(ncc,
                            c.Row(isub), c.Row(n - i - 1));
                    }
                }
            }
        }

        /// <summary>
        /// compq 'N' gives values only, 'P' fills q and iq with a compact form, and 'I' fills u and
        /// vt explicitly. info is negative for a bad argument; a nonzero info from a block call is
        /// returned immediately. On every path with n &gt; 1, d ends sorted in decreasing order.
        /// </summary>
        public static void O(
            MatrixTriangle uplo,
            char compq,
            int n,
            Array1D<double> d,
            Array1D<double> e,
            Array2D<double> u,
            Array2D<double> vt,
            Array1D<double> q,
            Array1D<int> iq,
            Array1D<double> work,
            Array1D<int> iwork,
            out int info)
        {
            info = 0;

            var linearAlgebraOperations = CoreImplementations<double>.FullLinearAlgebra;

            int difl = 0;
            int difr = 0;
            int givcol = 0;
            int givnum = 0;
            int givptr = 0;
            int i = 0;
            int ic = 0;
            int icompq = 0;
            int ierr = 0;
            int ii = 0;
            int isIndex = 0;
            int iu = 0;
            int iuplo = 0;
            int ivt = 0;
            int j = 0;
            int k = 0;
            int kk = 0;
            int mlvl = 0;
            int nm1 = 0;
            int nsize = 0;
            int perm = 0;
            int poles = 0;
            int qstart = 0;
            int smlsiz = 0;
            int smlszp = 0;
            int sqre = 0;
            int start = 0;
            int wstart = 0;
            int z = 0;
            double cs = 0;
            double eps = 0;
            double orgnrm = 0;
            double p = 0;
            double r = 0;
            double sn = 0;

            // As in the routine above, the leading dimensions are used only to validate u and vt.
            int ldu = u.LeadingDimension;
            int ldvt = vt.LeadingDimension;

            // Test the input parameters.
            info = 0;
            iuplo = 0;
            // iuplo is 1 for Upper and 2 for Lower; any other value stays 0 and gives info -1.
            if (uplo == MatrixTriangle.Upper) {
                iuplo = 1;
            }
            if (uplo == MatrixTriangle.Lower) {
                iuplo = 2;
            }
            if (compq == 'N') {
                icompq = 0;
            }
            else if (compq == 'P') {
                icompq = 1;
            }
            else if (compq == 'I') {
                icompq = 2;
            }
            else {
                icompq = -1;
            }
            if (iuplo == 0) {
                info = -1;
            }
            else if (icompq < 0) {
                info = -2;
            }
            else if (n < 0) {
                info = -3;
            }
            else if ((ldu < 1) || ((icompq == 2) && (ldu < n))) {
                info = -7;
            }
            else if ((ldvt < 1) || ((icompq == 2) && (ldvt < n))) {
                info = -9;
            }
            if (info != 0) {
                ManagedLapack.EG("DBDSDC", -info);
                return;
            }
            if (n == 0) {
                return;
            }
            // The value returned by Z sets both the size limit for the direct path and the stride
            // of some q offsets.
            smlsiz = Z(9, "DBDSDC", " ", 0, 0, 0, 0);
            // A 1×1 input sets the single vector entries from EG(1.0, d[0]) and 1, then makes d[0]
            // nonnegative. It returns before the sort, so iq is not written.
            if (n == 1) {
                if (icompq == 1) {
                    q[0] = ManagedLapack.EG(1.0, d[0]);
                    q[smlsiz * n] = 1;
                }
                else if (icompq == 2) {
                    u[0, 0] = ManagedLapack.EG(1.0, d[0]);
                    vt[0, 0] = 1;
                }
                d[0] = Math.Abs(d[0]);
                return;
            }

            // qstart is a 1-based block index into q, with each block n entries long. For 'P', q
            // already holds d in [0,n) and e in [n,2n-1). Lower input adds cs and sn blocks at 2n
            // and 3n, which pushes qstart to 5. For 'I', the cs and -sn values fill work[0..2n-3],
            // and wstart = 2n-2 keeps them intact for the final update of u.
            nm1 = n - 1;
            wstart = 0;
            qstart = 3;
            if (icompq == 1) {
                linearAlgebraOperations.Copy(n, (ArraySlice<double>)d, (ArraySlice<double>)q.From(0));
                linearAlgebraOperations.Copy(n - 1, (ArraySlice<double>)e, (ArraySlice<double>)q.From(n));
            }
            if (iuplo == 2) {
                qstart = 5;
                wstart = 2 * n - 2;
                i = 0;
                for (; i <= n - 2; i++) {
                    V(d[i], e[i], out cs, out sn, out r);
                    d[i] = r;
                    e[i] = sn * d[i + 1];
                    d[i + 1] = cs * d[i + 1];
                    if (icompq == 1) {
                        q[i + 2 * n] = cs;
                        q[i + 3 * n] = sn;
                    }
                    else if (icompq == 2) {
                        work[i] = cs;
                        work[nm1 + i] = -sn;
                    }
                }
            }
            if (icompq == 0) {
                // With no vectors, the whole problem goes to one O overload called with Upper and
                // zero vector counts.
                O(MatrixTriangle.Upper, 0, n, 0, 0, 0, d, e, vt, u, u,
                    work.From(wstart), out info);
            }
            else if (n <= smlsiz) {
                // For n <= smlsiz, u and vt (or the areas in q offset by iu, ivt and qstart) are
                // initialized by the O(Both, ...) calls and then passed with d and e to one O
                // overload.
                if (icompq == 2) {
                    O(MatrixTriangle.Both, n, n, 0.0, 1.0, u);
                    O(MatrixTriangle.Both, n, n, 0.0, 1.0, vt);
                    O(MatrixTriangle.Upper, 0, n, n, n, 0, d, e, vt, u, u, work.From(wstart), out info);
                }
                else if (icompq == 1) {
                    iu = 1;
                    ivt = iu + n;
                    O(MatrixTriangle.Both, n, n, 0.0, 1.0,
                        q.AsArray2DFrom(iu + (qstart - 1) * n - 1, n));
                    O(MatrixTriangle.Both, n, n, 0.0, 1.0,
                        q.AsArray2DFrom(ivt + (qstart - 1) * n - 1, n));
                    O(MatrixTriangle.Upper, 0, n, n, n, 0, d, e,
                        q.AsArray2DFrom(ivt + (qstart - 1) * n - 1, n),
                        q.AsArray2DFrom(iu + (qstart - 1) * n - 1, n),
                        q.AsArray2DFrom(iu + (qstart - 1) * n - 1, n),
                        work.From(wstart), out info);
                }
            }
            else {
                if (icompq == 2) {
                    O(MatrixTriangle.Both, n, n, 0.0, 1.0, u);
                    O(MatrixTriangle.Both, n, n, 0.0, 1.0, vt);
                }
                // A zero orgnrm returns before any sort; for 'I', u and vt have already been
                // initialized, and for 'P', iq is left unwritten.
                orgnrm = O(MatrixNorm.Maximum, n, d, e);
                if (orgnrm == 0) {
                    return;
                }
                // d and e are passed to O with orgnrm and 1.0 here; the call after the block loop
                // passes the same two values in reverse order.
                O('G', 0, 0, orgnrm, 1.0, n, 1, d.AsArray2DFrom(0, n), out ierr);
                O('G', 0, 0, orgnrm, 1.0, nm1, 1, e.AsArray2DFrom(0, nm1), out ierr);
                // The same eps serves both to lift tiny d entries and to find split points in e.
                eps = 0.9 * O('E');
                // mlvl comes from log2(n/(smlsiz+1)) truncated, plus 1; for n = 100 and smlsiz =
                // 25, 100/26 ≈ 3.85, log2 ≈ 1.94, truncation gives 1, so mlvl is 2.
                mlvl = (int)(Math.Log((double)n / (smlsiz + 1)) / Math.Log(2)) + 1;
                smlszp = smlsiz + 1;
                // These are 1-based block indices of the 'P' layout, used as start + (index +
                // qstart - 2)*n in q and start + index*n in iq. For smlsiz = 25 and mlvl = 2: iu
                // 1, ivt 26, difl 52, difr 54, z 58, ic 60, isIndex 61, poles 62, givnum 66, and k
                // 1, givptr 2, perm 3, givcol 5.
                if (icompq == 1) {
                    iu = 1;
                    ivt = smlsiz + 1;
                    difl = ivt + smlszp;
                    difr = difl + mlvl;
                    z = difr + mlvl * 2;
                    ic = z + mlvl;
                    isIndex = ic + 1;
                    poles = isIndex + 1;
                    givnum = poles + 2 * mlvl;
                    k = 1;
                    givptr = 2;
                    perm = 3;
                    givcol = perm + mlvl;
                }
                i = 0;
                // Each |d[i]| below eps is replaced by EG(eps, d[i]).
                for (; i < n; i++) {
                    if (Math.Abs(d[i]) < eps) {
                        d[i] = ManagedLapack.EG(eps, d[i]);
                    }
                }
                start = 0;
                sqre = 0;
                i = 0;
                // A block closes at i when |e[i]| < eps or at the last off-diagonal. An inner
                // split has size i-start+1. At the end, a large e makes the block run to row n-1.
                // A small final e leaves row n-1 on its own: its vector entries are set and d[n-1]
                // is made nonnegative. For example, with n = 6 and e[2] small, the blocks are rows
                // 0–2 and then 3–5. sqre stays 0.
                for (; i < nm1; i++) {
                    if ((Math.Abs(e[i]) < eps) || (i + 1 == nm1)) {
                        if (i + 1 < nm1) {
                            nsize = i - start + 1;
                        }
                        else if (Math.Abs(e[i]) >= eps) {
                            nsize = n - start;
                        }
                        else {
                            nsize = i - start + 1;
                            if (icompq == 2) {
                                u[n - 1, n - 1] = ManagedLapack.EG(1.0, d[n - 1]);
                                vt[n - 1, n - 1] = 1;
                            }
                            else if (icompq == 1) {
                                q[n + (qstart - 1) * n - 1] = ManagedLapack.EG(1.0, d[n - 1]);
                                q[n + (smlsiz + qstart - 1) * n - 1] = 1;
                            }
                            d[n - 1] = Math.Abs(d[n - 1]);
                        }
                        // 'I' passes the diagonal subblocks of u and vt at (start,start) to V. 'P'
                        // passes slices of q and iq shifted by start. A nonzero info returns at
                        // once, skipping the closing call on d.
                        if (icompq == 2) {
                            V(nsize, sqre, d.From(start), e.From(start), u.From(start, start), vt.From(start, start), smlsiz, iwork, work.From(wstart), out info);
                        }
                        else {
                            O(icompq, smlsiz, nsize, sqre, d.From(start), e.From(start), q.AsArray2DFrom(start + (iu + qstart - 2) * n, n),
                                q.AsArray2DFrom(start + (ivt + qstart - 2) * n, n), iq.From(start + k * n), q.AsArray2DFrom(start + (difl + qstart - 2) * n, n),
                                q.AsArray2DFrom(start + (difr + qstart - 2) * n, n), q.AsArray2DFrom(start + (z + qstart - 2) * n, n),
                                q.AsArray2DFrom(start + (poles + qstart - 2) * n, n), iq.From(start + givptr * n), iq.AsArray2DFrom(start + givcol * n, n), n,
                                iq.AsArray2DFrom(start + perm * n, n), q.AsArray2DFrom(start + (givnum + qstart - 2) * n, n), q.From(start + (ic + qstart - 2) * n),
                                q.From(start + (isIndex + qstart - 2) * n), work.From(wstart), iwork, out info);
                        }
                        if (info != 0) {
                            return;
                        }
                        start = i + 1;
                    }
                }
                O('G', 0, 0, 1.0, orgnrm, n, 1, d.AsArray2DFrom(0, n), out ierr);
            }
            // Selection sort by maximum: pass i finds the largest of d[i..n-1] (strict > keeps the
            // first) and swaps it into position i. For 'P', iq[i] records the 1-based index that
            // was chosen; [1,3,2] gives [3,1,2] with iq[0] = 2, then [3,2,1] with iq[1] = 3. For
            // 'I', u columns and vt rows are swapped to match.
            ii = 2;
            for (; ii <= n; ii++) {
                i = ii - 2;
                kk = i;
                p = d[i];

                j = ii - 1;
                for (; j < n; j++) {
                    if (d[j] > p) {
                        kk = j;
                        p = d[j];
                    }
                }
                if (kk != i) {
                    d[kk] = d[i];
                    d[i] = p;
                    if (icompq == 1) {
                        iq[i] = kk + 1;
                    }
                    else if (icompq == 2) {
                        linearAlgebraOperations.Swap(n, (ArraySlice<double>)u.Column(i), (ArraySlice<double>)u.Column(kk));
                        linearAlgebraOperations.Swap(n, vt.Row(i), vt.Row(kk));
                    }
                }
                else if (icompq == 1) {
                    iq[i] = i + 1;
                }
            }
            // The last iq slot records the input form: 1 for upper, 0 for lower.
            if (icompq == 1) {
                if (iuplo == 1) {
                    iq[n - 1] = 1;
                }
                else {
                    iq[n - 1] = 0;
                }
            }
            // For lower input with 'I', the cs and negated-sn sequences saved at the start in
            // work[0..2n-3] are applied to u from the left with 'B'.
            if ((iuplo == 2) && (icompq == 2)) {
                O(MatrixOperationSide.Left, 'V', 'B', n, n, work.From(0),
                    work.From(n - 1), u);
            }
        }

        /// <summary>
        /// lu holds a unit-lower L below the diagonal and U on and above it, and anorm is the
        /// matrix norm in the chosen norm. rcond becomes 1/(ainvnm*anorm): 1 for n = 0, and 0 when
        /// anorm is 0 or a scaling step would overflow. Work is read at offsets 0, n, 2n and 3n, so
        /// it needs 4n entries.
        /// </summary>
        public static void O(MatrixNorm norm, int n, Array2D<double> lu,
            double anorm, out double rcond, Array1D<double> work, Array1D<int> iwork,
            out int info)
        {
            rcond = 0.0;
            info = 0;
            bool onenrm = false;

            MatrixNorm normin = MatrixNorm.OneNorm;
            int ix = 0;
            int kase = 0;
            int kase1 = 0;
            double ainvnm = 0.0;
            double scale = 0.0;
            double sl = 0.0;
            double smlnum = 0.0;
            double su = 0.0;
            Array1D<int> isave = new Array1D<int>(3);

            // lda is used only by the argument check below.
            int lda = lu.LeadingDimension;

            // Test the input parameters.
            info = 0;
            // InfinityNorm passes validation with onenrm false; any other norm apart from OneNorm
            // gives info -1.
            onenrm = norm == MatrixNorm.OneNorm || norm == MatrixNorm.OneNorm;
            if (!(onenrm) && norm != MatrixNorm.InfinityNorm) {
                info = -1;
            }
            else if (n < 0) {
                info = -2;
            }
            else if (lda < Math.Max(1, n)) {
                info = -4;
            }
            else if (anorm < 0.0) {
                info = -5;
            }
            if (info != 0) {
                ManagedLapack.EG("DGECON", -info);
                return;
            }
            // Quick return if possible
            rcond = 0.0;
            // rcond stays 0 when anorm is 0, and the loop never runs.
            if (n == 0) {
                rcond = 1.0;
                return;
            }
            else if (anorm == 0.0) {
                return;
            }
            // Estimate the norm of inv(A).
            smlnum = O('S');
            ainvnm = 0.0;
            normin = MatrixNorm.OneNorm;
            // kase1 is the kase value that selects the non-transposed pair of calls: 1 for the
            // one-norm, 2 for the infinity norm.
            if (onenrm) {
                kase1 = 1;
            }
            else {
                kase1 = 2;
            }

            // Each call to O reads and rewrites work[0..n-1] and work[n..2n-1], updates ainvnm and
            // kase, and keeps its own state in isave. isave is therefore allocated once before the
            // loop, and the loop ends only when kase comes back 0.
            kase = 0;
            while (true) {
                O(n, work.From(n), work, iwork, ref ainvnm,
                    ref kase, isave);
                if (kase == 0) {
                    break;
                }

                // The transposed branch runs U before L, the reverse of the non-transposed order.
                // The sl and su outputs feed the scale check below, and work from 2n and 3n is
                // scratch for the two calls.
                if (kase == kase1) {
                    // Multiply by inv(L).

                    O(MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, normin,
                        n, lu, work, out sl, work.From(2 * n), out info);

                    // Multiply by inv(U).

                    O(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, normin,
                        n, lu, work, out su, work.From(3 * n), out info);
                }
                else {
                    // Multiply by inv(U').

                    O(MatrixTriangle.Upper, TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal, normin,
                        n, lu, work, out su, work.From(3 * n), out info);

                    // Multiply by inv(L').

                    O(MatrixTriangle.Lower, TransposeOperation.Transpose, MatrixDiagonal.UnitDiagonal, normin,
                        n, lu, work, out sl, work.From(2 * n), out info);
                }

                // Divide X by 1/(SL*SU) if doing so will not cause overflow.

                scale = sl * su;
                normin = MatrixNorm.OneNorm;
                // Before rescaling, the largest entry of work is compared with scale; a zero
                // scale, or one below |work[ix]|*smlnum, returns at once with rcond 0.
                if (scale != 1.0) {
                    ix = LinearAlgebraOperations.AbsoluteMaxIndex<double>(n, work.O);
                    if (scale < Math.Abs(work[ix]) * smlnum || scale == 0.0) {
                        return;
                    }
                    O(n, scale, (ArraySlice<double>)work);
                }
            }

            // For example, ainvnm = 5 and anorm = 10 give rcond = 1/5/10 = 0.02; a zero ainvnm
            // leaves rcond at 0.
            if (ainvnm != 0.0) {
                rcond = 1.0 / ainvnm / anorm;
            }
        }
    }
}
