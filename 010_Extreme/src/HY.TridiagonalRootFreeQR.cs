/*
 * Computes every eigenvalue of a symmetric tridiagonal matrix given as diagonal d and subdiagonal
 * e, overwriting d with the eigenvalues in ascending order and destroying e. It splits the matrix
 * at negligible subdiagonal entries into independent blocks and scales each block into a safe
 * range. It then squares the block's off-diagonals and runs a root-free implicit QL or QR sweep,
 * choosing the direction by which end of the block has the smaller diagonal magnitude. Two-by-two
 * pieces are solved directly with DLAE2. A single iteration count, jtot, is shared by all blocks
 * and capped at 30n; when it runs out, the nonzero entries of e are counted into info and d is
 * returned unsorted.
 */
namespace Extreme
{
    using Collections;
    using Mathematics;
    using Mathematics.LinearAlgebra.Implementation;
    using System;

    internal partial class HY
    {
        #region Lapack
        /// <summary>
        /// DSTERF computes all eigenvalues of a symmetric tridiagonal matrix
        /// using the Pal-Walker-Kahan variant of the QL or QR algorithm.
        /// 
        /// N - [IN] INTEGER
        ///          The order of the matrix.  N >= 0.
        ///
        /// D - [IN,OUT] DOUBLE PRECISION array, dimension (N)
        ///          On entry, the n diagonal elements of the tridiagonal matrix.
        ///          On exit, if INFO = 0, the eigenvalues in ascending order.
        ///
        /// E - [IN, OUT] DOUBLE PRECISION array, dimension (N-1)
        ///          On entry, the (n-1) subdiagonal elements of the tridiagonal
        ///          matrix.  On exit, E has been destroyed.
        ///
        /// INFO - [OUT] INTEGER
        ///          = 0:  successful exit
        ///          &lt; 0:  if INFO = -i, the i-th argument had an illegal value
        ///          &gt; 0:  the algorithm failed to find all of the eigenvalues in
        ///          a total of 30*N iterations; if INFO = i, then i
        ///          elements of E have not converged to zero.
        /// </summary>
        /// <param name="n"></param>
        /// <param name="d"></param>
        /// <param name="e"></param>
        /// <param name="info"></param>
        public static void DSTERF(int n, Array1D<double> d, Array1D<double> e,
            out int info)
        {
            info = 0;

            double oldc, gamma, alpha, sigma, p, r;
            double c, s, oldgam;
            int i, l, m, l1, jtot, lend, lsv, lendsv;
            int iscale, nmaxit;
            double eps, eps2;
            double anorm, rte, safmax, safmin, rmax;
            double ssfmax, ssfmin;
            double rt1, rt2;
            double bb;
            bool failed;

            info = 0;

            // QUICK RETURN if possible
            if (n < 0)
            {
                // The only argument checked is n; a negative order is reported to Xerbla as
                // argument 1.
                info = -1;
                ManagedLapack.Xerbla("DSTERF", -info);
                return;
            }
            // With n of 0 or 1 there is no off-diagonal, so d already holds the eigenvalues in
            // order.
            if (n <= 1)
                return;

            // Get machine constants.
            eps = DLAMCH('E');
            eps2 = Elementary.Pow(eps, 2);
            safmin = DLAMCH('S');
            safmax = 1.0 / safmin;
            // ssfmax and ssfmin bound the max-abs norm a block may have while it iterates; a block
            // outside this range is scaled to exactly that bound and scaled back afterwards.
            ssfmax = Math.Sqrt(safmax) / 3.0;
            ssfmin = Math.Sqrt(safmin) / eps2;
            rmax = DLAMCH('O');

            // Compute the eigenvalues of the tridiagonal matrix.
            nmaxit = n * 30;
            sigma = 0.0;
            jtot = 0;
            failed = false;

            // Determine where the matrix splits and choose QL or QR iteration
            // for each block, according to whether top or bottom diagonal
            // element is smaller.
            l1 = 1;
            // l1 is the one-based first row of the next unprocessed block, and the loop ends once
            // it passes n.
            while (l1 <= n)
            {
                // Zeroing the entry just above the new block marks the split from the previous
                // block, so the failure count treats that entry as converged.
                if (l1 > 1)
                    e[l1 - 2] = 0.0;

                // The scan stops at the first subdiagonal that is small relative to
                // eps*sqrt(|d[m]|)*sqrt(|d[m+1]|). If none qualifies, m ends at n-1, so the block
                // runs to the last row. For example, with n=5, l1=1 and only e[2] negligible, the
                // block is rows 0..2 and the next l1 is 4.
                for (m = l1 - 1; m <= n - 2; m++)
                {
                    if (Math.Abs(e[m]) <= Math.Sqrt(Math.Abs(d[m])) *
                        Math.Sqrt(Math.Abs(d[m + 1])) * eps)
                    {
                        e[m] = 0.0;
                        break;
                    }
                }

                // l and lend are the zero-based first and last rows of the block. lsv and lendsv
                // (one past the end) keep the original bounds, because l and lend are swapped and
                // moved during iteration and the unscaling needs the original range.
                l = l1 - 1;
                lsv = l;
                lend = m;
                lendsv = lend + 1;
                l1 = m + 2;

                // A one-row block is already an eigenvalue and needs no work.
                if (lend != l)
                {
                    // Scale submatrix in rows and columns L to LEND
                    anorm = DLANST(MatrixNorm.Maximum, lend - l + 1, d.From(l), e.From(l));
                    iscale = 0;
                    // An all-zero block has only zero eigenvalues, so iteration is skipped.
                    if (anorm != 0.0)
                    {
                        if (anorm > ssfmax)
                        {
                            iscale = 1;
                            DLASCL('G', 0, 0, anorm, ssfmax, lend - l + 1, 1, d.AsArray2DFrom(l, n), out info);
                            DLASCL('G', 0, 0, anorm, ssfmax, lend - l, 1, e.AsArray2DFrom(l, n), out info);
                        }
                        else if (anorm < ssfmin)
                        {
                            iscale = 2;
                            DLASCL('G', 0, 0, anorm, ssfmin, lend - l + 1, 1, d.AsArray2DFrom(l, n), out info);
                            DLASCL('G', 0, 0, anorm, ssfmin, lend - l, 1, e.AsArray2DFrom(l, n), out info);
                        }

                        // Square off offdiagonal elements
                        for (i = l; i < lend; i++)
                        {
                            // Scaling comes before squaring so the squares stay in range. From
                            // here on e holds squared off-diagonals; a square root is taken only
                            // where a shift or a 2x2 solve needs the actual value.
                            e[i] = Elementary.Pow(e[i], 2);
                        }

                        // Choose between QL and QR iteration
                        if (Math.Abs(d[lend]) < Math.Abs(d[l]))
                        {
                            // When the bottom diagonal is smaller in magnitude, l and lend swap
                            // ends, which selects QR iteration that deflates from the bottom. For
                            // rows 2..5 with |d[5]| < |d[2]|, l becomes 5 and lend becomes 2.
                            lend = lsv;
                            l = lendsv - 1;
                        }

                        if (lend >= l)
                        {
                            // QL Iteration
                            while (true)
                            {
                                // Look for small subdiagonal element.
                                m = lend;
                                if (l != lend)
                                {
                                    for (m = l; m < lend; m++)
                                    {
                                        // Because e holds squares, this is the squared form of the
                                        // split test on the original off-diagonal.
                                        if (Math.Abs(e[m]) <= eps2 * Math.Abs(d[m] * d[m + 1]))
                                            break;
                                    }
                                }

                                // A split inside the active range is recorded as an exact zero.
                                // When m equals l, d[l] has decoupled and is taken as an
                                // eigenvalue.
                                if (m < lend)
                                    e[m] = 0.0;
                                p = d[l];

                                if (m != l)
                                {
                                    // Here m is l+1, so the active part is 2x2. Both eigenvalues
                                    // come directly from DLAE2 using the unsquared off-diagonal,
                                    // and two rows deflate at once.
                                    if (m + 1 == l + 2)
                                    {
                                        rte = Math.Sqrt(e[l]);
                                        DLAE2(d[l], rte, d[l + 1], out rt1, out rt2);
                                        d[l] = rt1;
                                        d[l + 1] = rt2;
                                        e[l] = 0.0;
                                        l = l + 2;
                                        if (l > lend)
                                            break;
                                    }
                                    else
                                    {
                                        // Breaking here leaves the block unconverged; the jtot
                                        // test after unscaling then marks the failure.
                                        if (jtot == nmaxit)
                                            break;
                                        jtot = jtot + 1;

                                        // Form shift.
                                        rte = Math.Sqrt(e[l]);
                                        // The shift is the eigenvalue of the leading 2x2 closer to
                                        // p. For example, with p=1, d[l+1]=3 and rte=1: g=1,
                                        // r=sqrt(2), and sigma = 1 - 1/(1+1.414) ≈ 0.586, which is
                                        // 2 - sqrt(2), the nearer root of that 2x2.
                                        sigma = (d[l + 1] - p) / (2.0 * rte);
                                        r = DLAPY2(sigma, 1.0);
                                        sigma = p - (rte / (sigma + ManagedLapack.DSIGN(r, sigma)));

                                        // The sweep starts from an identity rotation (c=1, s=0).
                                        // gamma is the bottom active diagonal minus the shift, and
                                        // p carries its square.
                                        c = 1.0;
                                        s = 0.0;
                                        gamma = d[m] - sigma;
                                        p = gamma * gamma;

                                        // Inner loop.
                                        for (i = m - 1; i >= l; i--)
                                        {
                                            // bb is the squared off-diagonal and r = p + bb, so c
                                            // = p/r and s = bb/r always sum to 1. The previous
                                            // step's squared off-diagonal is written back as s*r,
                                            // except on the first step (i+1 == m).
                                            bb = e[i];
                                            r = p + bb;
                                            if (i + 1 != m)
                                                e[i + 1] = s * r;

                                            oldc = c;
                                            c = p / r;
                                            s = bb / r;
                                            oldgam = gamma;
                                            alpha = d[i];
                                            gamma = c * (alpha - sigma) - s * oldgam;
                                            // This keeps oldgam + alpha = d[i+1] + gamma, so each
                                            // step preserves the sum of the two diagonal entries
                                            // it touches.
                                            d[i + 1] = oldgam + alpha - gamma;

                                            // When c is zero, gamma*gamma/c would divide by zero,
                                            // so oldc*bb is used for p instead.
                                            if (c != 0.0)
                                                p = gamma * gamma / c;
                                            else
                                                p = oldc * bb;
                                        }

                                        // Closing the sweep: the top off-diagonal gets s*p, still
                                        // squared, and the top diagonal gets the shift added back
                                        // to gamma.
                                        e[l] = s * p;
                                        d[l] = sigma + gamma;
                                    }
                                }
                                else
                                {
                                    // Eigenvalue found.
                                    d[l] = p;
                                    l = l + 1;
                                    if (l > lend)
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // QR Iteration
                            while (true)
                            {
                                // Look for small superdiagonal element.
                                for (m = l; m >= lend + 1; m--)
                                {
                                    // This mirrors the QL search, scanning downward from l toward
                                    // lend and testing e[m-1], the squared entry above row m.
                                    if (Math.Abs(e[m - 1]) <= eps2 * Math.Abs(d[m] * d[m - 1]))
                                        break;
                                }

                                if (m > lend)
                                    e[m - 1] = 0.0;
                                p = d[l];

                                if (m != l)
                                {
                                    // Here m is l-1, so the bottom 2x2 is solved directly, and l
                                    // moves up two rows.
                                    if (m + 1 == l)
                                    {
                                        rte = Math.Sqrt(e[l - 1]);
                                        DLAE2(d[l], rte, d[l - 1], out rt1, out rt2);
                                        d[l] = rt1;
                                        d[l - 1] = rt2;
                                        e[l - 1] = 0.0;
                                        l -= 2;
                                        if (l < lend)
                                            break;
                                    }
                                    else
                                    {
                                        if (jtot == nmaxit)
                                            break;
                                        jtot = jtot + 1;

                                        // Form shift.
                                        rte = Math.Sqrt(e[l - 1]);
                                        // The shift comes from the trailing 2x2 of the active
                                        // part, by the same formula as the QL shift.
                                        sigma = (d[l - 1] - p) / (2.0 * rte);
                                        r = DLAPY2(sigma, 1.0);
                                        sigma = p - (rte / (sigma + ManagedLapack.DSIGN(r, sigma)));

                                        c = 1.0;
                                        s = 0.0;
                                        gamma = d[m] - sigma;
                                        p = gamma * gamma;

                                        // Inner loop.
                                        for (i = m; i < l; i++)
                                        {
                                            // These are the same recurrences as the QL inner loop
                                            // with the indices mirrored, walking down from m to
                                            // l-1.
                                            bb = e[i];
                                            r = p + bb;
                                            if (i != m)
                                                e[i - 1] = s * r;
                                            oldc = c;
                                            c = p / r;
                                            s = bb / r;
                                            oldgam = gamma;
                                            alpha = d[i + 1];
                                            gamma = c * (alpha - sigma) - s * oldgam;
                                            d[i] = oldgam + alpha - gamma;

                                            if (c != 0.0)
                                                p = gamma * gamma / c;
                                            else
                                                p = oldc * bb;
                                        }
                                        // The bottom entries of the active part receive the
                                        // sweep's result.
                                        e[l - 1] = s * p;
                                        d[l] = sigma + gamma;
                                    }
                                }
                                else
                                {
                                    // Eigenvalue found.
                                    d[l] = p;
                                    // The bottom row has deflated, and the block is finished once
                                    // l moves above lend.
                                    l = l - 1;
                                    if (l < lend)
                                        break;
                                }
                            }
                        }

                        // Undo scaling if necessary
                        if (iscale == 1)
                        {
                            // Only d is scaled back, over the original range lsv to lendsv. e now
                            // holds squares, and the failure count only checks whether its entries
                            // are nonzero, which scaling does not change.
                            DLASCL('G', 0, 0, ssfmax, anorm, lendsv - lsv, 1, d.AsArray2DFrom(lsv, n), out info);
                        }
                        if (iscale == 2)
                        {
                            DLASCL('G', 0, 0, ssfmin, anorm, lendsv - lsv, 1, d.AsArray2DFrom(lsv, n), out info);
                        }

                        // Check for no convergence to an eigenvalue after a total of N*MAXIT iterations.
                        if (jtot >= nmaxit)
                        {
                            // Leaving the outer loop here means any later blocks are never
                            // processed.
                            failed = true;
                            break;
                        }
                    }
                }
            }

            if (failed)
            {
                // info becomes the number of off-diagonal entries not yet zero, including those in
                // blocks that were never reached.
                for (i = 0; i <= n - 2; i++)
                {
                    if (e[i] != 0.0)
                        info = info + 1;
                }
                return;
            }

            // Sort eigenvalues in increasing order.
            DLASRT('I', n, d, out info);
        }
        #endregion
    }
}
