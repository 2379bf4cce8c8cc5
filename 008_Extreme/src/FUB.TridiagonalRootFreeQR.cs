/*
 * Finds all eigenvalues of a symmetric tridiagonal matrix, given as diagonal d and subdiagonal e,
 * without computing eigenvectors. The outer loop splits the matrix into unreduced blocks wherever
 * an off-diagonal is negligible. Each block of two or more rows is scaled if its largest entry is
 * out of range, its off-diagonals are squared in place, and it is reduced by root-free QL or QR
 * sweeps until every eigenvalue is isolated. One iteration budget is shared by all blocks; running
 * out stops the method early and returns a positive count, otherwise the eigenvalues are sorted at
 * the end.
 */
#region Using directives

using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

#endregion

namespace Extreme
{
    /// <content>
    /// Contains the single precision code.
    /// </content>
    partial class FUB
    {
        /// <summary>
        /// Computes all eigenvalues of a symmetric tridiagonal matrix using the root-free
        /// variant of the QL or QR algorithm.
        /// </summary>
        /// <param name="n">The order of the symmetric tridiagonal matrix.</param>
        /// <param name="d">On input, the diagonal elements of the symmetric tridiagonal matrix. On output, the eigenvalues in ascending order.</param>
        /// <param name="e">On input, the subdiagonal elements of the symmetric tridiagonal matrix. On output, <paramref name="e"/> has been destroyed.</param>
        /// <param name="info">If the operation was successful, 0. If positive, the number of subdiagonal elements that did not converge to zero.</param>
        public static void DB(int n, Array1D<float> d, Array1D<float> e, out int info)
        {
            int i, iscale, iterations, l, l1, lend, lendsv, lsv, m, maxIterations;
            float alpha, anorm, bb, c, eps, eps2, gamma, oldc, oldgam, p, r;
            float rt1, rt2, rte, s, safeMinimum, scaleMax, scaleMin, sigma;

            // test the input parameters.
            info = 0;
            // A negative order is the only argument error; it is reported as argument 1 and the
            // method returns at once.
            if (n < 0) {
                info = -1;
                ManagedLapack.ReportError("SSTERF", -info);
                return;
            }

            // quick return if possible
            if (n <= 1)
                return;

            // Determine the unit roundoff and over/underflow thresholds
            eps = O('E');
            // eps2 is the squared tolerance used against squared off-diagonals, and the two scale
            // bounds, built from safeMinimum and eps2, define when a block is rescaled.
            eps2 = (float) Elementary.Pow((double) eps, 2);
            safeMinimum = O('S');
            scaleMax = (float) Math.Sqrt((double) (1.0F/safeMinimum))/3.0F;
            scaleMin = (float) Math.Sqrt((double) safeMinimum)/eps2;

            // The budget is 30 sweeps per row for the whole matrix, for example 120 for n = 4;
            // iterations is never reset between blocks.
            maxIterations = n*30;
            sigma = 0.0F;
            iterations = 0;
            l1 = 1;

            // l1 is the one-based start of the next block; l, lsv, lend and lendsv below are
            // zero-based.
            while (l1 <= n) {
                // determine where the matrix splits
                if (l1 > 1)
                    e[l1 - 2] = 0.0F;
                // If no split point is found, m ends at n - 1, so the block runs to the last row
                // and the new l1 = n + 1 ends the outer loop.
                for (m = l1 - 1; m < n - 1; m++) {
                    if (Math.Abs(e[m]) <= (float) Math.Sqrt((double) Math.Abs(d[m]))*
                        (float) Math.Sqrt((double) Math.Abs(d[m + 1]))*eps) {
                        e[m] = 0.0F;
                        break;
                    }
                }

                // Example: n = 5, start l1 = 1, split at m = 2 gives the block 0..2 and the next
                // l1 = 4, that is row 3.
                l = l1 - 1;
                lsv = l;
                lend = m;
                lendsv = lend + 1;
                l1 = m + 2;

                // A one-row block is already an eigenvalue.
                if (lend == l)
                    continue;

                // Scale the submatrix if necessary
                anorm = O(MatrixNorm.Maximum, lend - l + 1, d.From(l), e.From(l));
                iscale = 0;
                // A block that is all zeros already holds its eigenvalues, all zero.
                if (anorm == 0.0F)
                    continue;

                if (anorm > scaleMax) {
                    iscale = 1;
                    O('G', 0, 0, anorm, scaleMax, lend - l + 1, 1, d.AsArray2DFrom(l, n), out info);
                    O('G', 0, 0, anorm, scaleMax, lend - l, 1, e.AsArray2DFrom(l, n), out info);
                } else if (anorm < scaleMin) {
                    iscale = 2;
                    O('G', 0, 0, anorm, scaleMin, lend - l + 1, 1, d.AsArray2DFrom(l, n), out info);
                    O('G', 0, 0, anorm, scaleMin, lend - l, 1, e.AsArray2DFrom(l, n), out info);
                }

                // From here e holds squared off-diagonals, so no square roots are needed in the
                // sweeps; e is never restored, which is why it is destroyed on exit.
                for (i = l; i < lend; i++)
                    e[i] = (float) Elementary.Pow((double) e[i], 2);

                // determine whether to work on lower or upper submatrix
                if (Math.Abs(d[lend]) < Math.Abs(d[l])) {
                    lend = lsv;
                    l = lendsv - 1;
                }

                if (lend >= l) {
                    // QL iteration
                    while (true) {
                        // look for a small subdiagonal element.
                        for (m = l; m < lend; m++) {
                            // On squared values this matches |e| <= eps*sqrt(|d[m]*d[m+1]|)
                            // without taking roots.
                            if (Math.Abs(e[m]) <= eps2*Math.Abs(d[m]*d[m + 1]))
                                break;
                        }

                        if (m < lend)
                            e[m] = 0.0F;

                        p = d[l];
                        if (m != l) {
                            // m == l + 1 means a 2 by 2 block; rte restores the off-diagonal
                            // magnitude for the closed-form pair, and l skips past both rows.
                            if (m + 1 == l + 2) {
                                // a 2 by 2 block is decoupled
                                rte = (float) Math.Sqrt((double) e[l]);
                                O(d[l], rte, d[l + 1], out rt1, out rt2);
                                d[l] = rt1;
                                d[l + 1] = rt2;
                                e[l] = 0.0F;
                                l = l + 2;
                                if (l > lend)
                                    break;
                            } else {
                                // With the budget spent, the loop is left with the block
                                // unfinished; the scaling is still undone and the count at the end
                                // reports failure.
                                if (iterations == maxIterations)
                                    break;
                                iterations = iterations + 1;

                                // form shift
                                rte = (float) Math.Sqrt((double) e[l]);
                                // The shift sigma is formed from d[l], d[l+1] and rte, and every
                                // new diagonal in the sweep is measured from it.
                                sigma = (d[l + 1] - p)/(2.0F*rte);
                                r = Z(sigma, 1.0F);
                                sigma = p - rte/(sigma + Fortran.Sign(r, sigma));

                                c = 1.0F;
                                s = 0.0F;
                                // p holds gamma squared divided by the current c, starting from
                                // gamma = d[m] - sigma with c = 1.
                                gamma = d[m] - sigma;
                                p = gamma*gamma;

                                // inner loop
                                for (i = m - 1; i >= l; i--) {
                                    bb = e[i];
                                    r = p + bb;
                                    if (i + 1 != m)
                                        e[i + 1] = s*r;
                                    oldc = c;
                                    // c = p/r and s = bb/r with r = p + bb, so c + s = 1 at each
                                    // step.
                                    c = p/r;
                                    s = bb/r;
                                    oldgam = gamma;
                                    alpha = d[i];
                                    gamma = c*(alpha - sigma) - s*oldgam;
                                    d[i + 1] = oldgam + alpha - gamma;
                                    // If c is zero, p/c cannot be formed and p falls back to
                                    // oldc*bb.
                                    if (c != 0.0F)
                                        p = gamma*gamma/c;
                                    else
                                        p = oldc*bb;
                                }

                                // The sweep closes by writing the new squared coupling e[l] and
                                // restoring d[l] from the shift.
                                e[l] = s*p;
                                d[l] = sigma + gamma;
                            }
                        } else {
                            // eigenvalue found
                            d[l] = p;
                            l = l + 1;
                            if (l > lend)
                                break;
                        }
                    }
                } else {
                    // QR iteration
                    while (true) {
                        // look for a small subdiagonal element.
                        for (m = l; m > lend; m--) {
                            // Mirror of the QL test: e[m-1] couples d[m-1] and d[m].
                            if (Math.Abs(e[m - 1]) <= eps2*Math.Abs(d[m]*d[m - 1]))
                                break;
                        }

                        if (m > lend)
                            e[m - 1] = 0.0F;

                        p = d[l];
                        if (m != l) {
                            // m == l - 1 is a 2 by 2 block at the top; its pair goes to d[l] (rt1)
                            // and d[l-1] (rt2), and l moves down by two.
                            if (m + 1 == l) {
                                // a 2 by 2 block is decoupled
                                rte = (float) Math.Sqrt((double) e[l - 1]);
                                O(d[l], rte, d[l - 1], out rt1, out rt2);
                                d[l] = rt1;
                                d[l - 1] = rt2;
                                e[l - 1] = 0.0F;
                                l = l - 2;
                                if (l < lend)
                                    break;
                            } else {
                                if (iterations == maxIterations)
                                    break;
                                iterations = iterations + 1;

                                // form shift
                                rte = (float) Math.Sqrt((double) e[l - 1]);
                                // Same shift as the QL branch, built from the row above l.
                                sigma = (d[l - 1] - p)/(2.0F*rte);
                                r = Z(sigma, 1.0F);
                                sigma = p - rte/(sigma + Fortran.Sign(r, sigma));

                                c = 1.0F;
                                s = 0.0F;
                                gamma = d[m] - sigma;
                                p = gamma*gamma;

                                // inner loop
                                for (i = m; i < l; i++) {
                                    bb = e[i];
                                    r = p + bb;
                                    if (i != m)
                                        e[i - 1] = s*r;
                                    oldc = c;
                                    c = p/r;
                                    s = bb/r;
                                    oldgam = gamma;
                                    alpha = d[i + 1];
                                    gamma = c*(alpha - sigma) - s*oldgam;
                                    d[i] = oldgam + alpha - gamma;
                                    if (c != 0.0F)
                                        p = gamma*gamma/c;
                                    else
                                        p = oldc*bb;
                                }

                                // e[l-1] receives the final squared coupling and d[l] the shifted
                                // value.
                                e[l - 1] = s*p;
                                d[l] = sigma + gamma;
                            }
                        } else {
                            // eigenvalue found
                            d[l] = p;
                            l = l - 1;
                            if (l < lend)
                                break;
                        }
                    }
                }

                // undo scaling if necessary
                if (iscale == 1)
                    O('G', 0, 0, scaleMax, anorm, lendsv - lsv, 1, d.AsArray2DFrom(lsv, n), out info);
                if (iscale == 2)
                    O('G', 0, 0, scaleMin, anorm, lendsv - lsv, 1, d.AsArray2DFrom(lsv, n), out info);

                // info counts every nonzero subdiagonal in the whole array, including those of
                // blocks never reached, and the early return leaves d unsorted.
                if (iterations >= maxIterations) {
                    // count the subdiagonal elements that have not converged to zero
                    for (i = 0; i <= n - 2; i++) {
                        if (e[i] != 0.0F)
                            info = info + 1;
                    }
                    return;
                }
            }

            // sort eigenvalues in increasing order
            Z('I', n, d, out info);
        }
    }
}
