#region Using directives

using System;
using System.Linq;
using System.Linq.Expressions;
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
        // Computes all eigenvalues and, optionally, eigenvectors of
        // a real symmetric tridiagonal matrix using the implicit QL or
        // QR method.
        // Developed from the FORTRAN code of the LAPACK package

        /// <summary>
        /// Computes the eigenvalues and eigenvectors of a symmetric tridiagonal matrix.
        /// </summary>
        /// <param name="computeVectors">'N' to compute eigenvalues only, 'V' to compute the eigenvectors of the
        /// original symmetric matrix, 'I' to compute the eigenvectors of the tridiagonal matrix.</param>
        /// <param name="n">The order of the symmetric tridiagonal matrix.</param>
        /// <param name="d">On input, the diagonal elements of the symmetric tridiagonal matrix. On output, the eigenvalues in ascending order.</param>
        /// <param name="e">On input, the subdiagonal elements of the symmetric tridiagonal matrix. On output, <paramref name="e"/> has been destroyed.</param>
        /// <param name="z">Array of size <paramref name="n"/> x <paramref name="n"/>. On entry, if <paramref name="computeVectors"/> is 'V', then <paramref name="z"/> contains the orthogonal matrix used in the reduction to tridiagonal form. If <paramref name="computeVectors"/> is 'I', then <paramref name="z"/> is initialized with the identity matrix. On output, if <paramref name="computeVectors"/> is 'V', then Z contains the orthonormal eigenvectors of the original symmetric matrix, and if <paramref name="computeVectors"/> is 'I', Z contains the orthonormal eigenvectors of the symmetric tridiagonal matrix.</param>
        /// <param name="work">Work array used to store the plane rotations.</param>
        /// <param name="info">If the operation was successful, 0.</param>
        public static void Z(char computeVectors, int n, Array1D<float> d, Array1D<float> e,
            Array2D<float> z, Array1D<float> work,
            out int info)
        {
            // vectorMode encodes computeVectors: 0 for 'N', 1 for 'V', 2 for 'I', and -1 for any
            // other character, which is rejected below.
            int vectorMode;
            int i, ii, j, k;
            int l, l1, lend, lendsv, lm1, lsv, m, mm;
            int iscale, iterations, maxIterations, nm1;

            float anorm, b, cosine, eps, eps2, f, g, p, r;
            float rt1, rt2, safeMinimum, scaleMax, scaleMin, sine, test;

            int ldz = z.LeadingDimension;

            // test input parameters.
            info = 0;

            if (computeVectors == 'N')
                vectorMode = 0;
            else {
                if (computeVectors == 'V')
                    vectorMode = 1;
                else {
                    if (computeVectors == 'I')
                        vectorMode = 2;
                    else
                        vectorMode = -1;
                }
            }
            if (vectorMode < 0)
                info = -1;
            else if (n < 0)
                info = -2;
            else {
                // The leading dimension of z only has to cover n rows when eigenvectors are
                // wanted; for 'N' any value of at least 1 is accepted.
                if (ldz < 1 || (vectorMode > 0 && ldz < Math.Max(1, n)))
                    info = -6;
            }
            if (info != 0) {
                // Errors are reported with the positive position of the bad argument, so info = -6
                // is reported as argument 6.
                ManagedLapack.ReportError("SSTEQR", -info);
                return;
            }

            // quick return if possible
            if (n == 0)
                return;

            // A 1 by 1 matrix is already diagonal; d[0] is its eigenvalue and, in 'I' mode, the
            // eigenvector is the unit vector.
            if (n == 1) {
                if (vectorMode == 2) {
                    z[0, 0] = 1.0F;
                }
                return;
            }

            //Determine the unit roundoff and over/underflow thresholds

            eps = O('E');
            eps2 = (float) Elementary.Pow((double) eps, 2);

            safeMinimum = O('S');
            // scaleMax is sqrt(1/safeMinimum)/3 and scaleMin is sqrt(safeMinimum)/eps^2; a block
            // whose max norm falls outside this range is rescaled so that squaring its entries
            // during the sweeps neither overflows nor underflows.
            scaleMax = (float) Math.Sqrt((double) (1.0F/safeMinimum))/3.0F;
            scaleMin = (float) Math.Sqrt((double) safeMinimum)/eps2;

            // compute the eigenvalues and eigenvectors of the tridiagonal
            // matrix.

            if (vectorMode == 2) {
                // In 'I' mode z starts as the identity, so the accumulated rotations give the
                // eigenvectors of the tridiagonal matrix itself.
                O(MatrixTriangle.Full, n, n, 0.0F, 1.0F, z);
            }

            // The iteration budget is shared across all blocks: 30 sweeps per row in total, not
            // per block. For n = 10 this allows 300 sweeps.
            maxIterations = n*30;
            iterations = 0;
            // l1 is the 1-based start of the next unreduced block. The split search, the start
            // index l and the next l1 = m + 2 all convert between 1-based and 0-based indices.
            l1 = 1;
            nm1 = n - 1;

            // l1 > 1 clears the coupling to the previous block, which must already be zero for
            // that block's eigenvalues to stand on their own.
            while (l1 <= n) {
                // determine where the matrix splits and choose QL or QR
                // iteration for the next submatrix
                // look for small subdiagonal element

                if (l1 > 1)
                    e[l1 - 2] = 0.0F;
                if (l1 <= nm1) {
                    for (m = l1 - 1; m < nm1; m++) {
                        test = Math.Abs(e[m]);
                        if (test == 0.0F)
                            break;

                        // An off-diagonal element counts as negligible relative to
                        // sqrt|d[m]|*sqrt|d[m+1]|*eps; splitting there treats the matrix as block
                        // diagonal.
                        if (test <= (float) Math.Sqrt((double) Math.Abs(d[m]))*
                            (float) Math.Sqrt((double) Math.Abs(d[m + 1]))*eps) {
                            e[m] = 0.0F;
                            break;
                        }
                    }
                }
                else
                    m = n - 1;

                // lsv and lendsv keep the original 0-based start and the exclusive end of the
                // block, because l and lend are swapped and moved during iteration and are needed
                // again when unscaling.
                l = l1 - 1;
                lsv = l;

                lend = m;
                lendsv = lend + 1;

                l1 = m + 2;

                // A 1 by 1 block needs no iteration; its diagonal entry is already the eigenvalue.
                if (lend == l)
                    continue;

                // Scale the matrix in order to avoid undue overflows or
                // underflows, if necessary.

                anorm = O(MatrixNorm.Maximum, lend - l + 1, d.From(l), e.From(l));
                iscale = 0;

                // A block that is entirely zero already has all eigenvalues zero.
                if (anorm == 0.0F)
                    continue;

                if (anorm > scaleMax) {
                    iscale = 1;
                    // scale down the current submatrix:
                    O('G', 0, 0, anorm, scaleMax, lend - l + 1, 1, d.AsArray2DFrom(l, n), out info);
                    // e is scaled over one fewer element than d, since a block of k rows has k-1
                    // off-diagonal entries.
                    O('G', 0, 0, anorm, scaleMax, lend - l, 1, e.AsArray2DFrom(l, n), out info);
                } else {
                    if (anorm < scaleMin) {
                        iscale = 2;
                        // scale up the current submatrix:
                        O('G', 0, 0, anorm, scaleMin, lend - l + 1, 1, d.AsArray2DFrom(l, n), out info);
                        O('G', 0, 0, anorm, scaleMin, lend - l, 1, e.AsArray2DFrom(l, n), out info);
                    }
                }

                // determine whether to work on lower or upper submatrix 
                if (Math.Abs(d[lend]) < Math.Abs(d[l])) {
                    lend = lsv;
                    l = lendsv - 1;
                }

                if (lend > l) {
                    // QL iteration
                    while (true) {
                        // look for a small subdiagonal element.
                        for (m = l; m < lend; m++) {
                            // This convergence test compares squares, e^2 <= eps^2*|d[m]*d[m+1]| +
                            // safeMinimum. The safeMinimum term still lets an element be dropped
                            // when both diagonal entries are zero.
                            test = (float) Elementary.Pow((double) Math.Abs(e[m]), 2);
                            if (test <= eps2*Math.Abs(d[m])*Math.Abs(d[m + 1]) + safeMinimum)
                                break;
                        }

                        if (m < lend) {
                            // decouple the submatrix
                            e[m] = 0.0F;
                        }

                        // calculate the shift
                        p = d[l];
                        if (m != l) {
                            // m == l + 1 means only a 2 by 2 block is left unconverged, so it is
                            // diagonalized directly instead of being swept.
                            if (m + 1 == l + 2) {
                                // a 2 by 2 block is decoupled
                                if (vectorMode > 0) {
                                    Z(d[l], e[l], d[l + 1], out rt1, out rt2, out cosine, out sine);
                                    work[l] = cosine;
                                    // Cosines are stored at work[0..n-2] and sines at work[n-1..],
                                    // so for rotation i the sine is at work[n + i - 1].
                                    work[n + l - 1] = sine;
                                    O(MatrixOperationSide.Right, 'V', 'B', n, 2, work.From(l), work.From(n + l - 1),
                                        z.From(0, l));
                                } else {
                                    O(d[l], e[l], d[l + 1], out rt1, out rt2);
                                }
                                d[l] = rt1;
                                d[l + 1] = rt2;

                                e[l] = 0.0F;
                                l = l + 2;
                                if (l > lend)
                                    break;
                            } else {
                                // When the budget runs out, control leaves the QL loop with the
                                // block unfinished; the info count below reports how many
                                // off-diagonals are still nonzero.
                                if (iterations == maxIterations)
                                    break;
                                iterations = iterations + 1;

                                // form shift, calculate one sweep of QL

                                g = (d[l + 1] - p)/(2.0F*e[l]);
                                r = Z(g, 1.0F);
                                g = d[m] - p + e[l]/(g + Fortran.Sign(r, g));

                                sine = 1.0F;
                                cosine = 1.0F;
                                p = 0.0F;

                                for (i = m - 1; i >= l; i--) {
                                    f = sine*e[i];
                                    b = cosine*e[i];
                                    Z(g, f, out cosine, out sine, out r);

                                    // The first rotation generates no off-diagonal fill to store;
                                    // every later r becomes the new e[i+1].
                                    if (i + 1 != m) {
                                        e[i + 1] = r;
                                    }

                                    g = d[i + 1] - p;
                                    r = (d[i] - g)*sine + 2.0F*cosine*b;
                                    p = sine*r;
                                    d[i + 1] = g + p;
                                    g = cosine*r - b;

                                    // save the rotations
                                    if (vectorMode > 0) {
                                        work[i] = cosine;
                                        // The sine is stored negated so that the batched rotation
                                        // update applied to z matches the direction of the QL
                                        // sweep.
                                        work[n + i - 1] = -sine;
                                    }
                                }

                                // if eigenvectors are desired, then apply saved rotations.
                                if (vectorMode > 0) {
                                    mm = m - l + 1;
                                    O(MatrixOperationSide.Right, 'V', 'B', n, mm, work.From(l), work.From(n + l - 1), z.From(0, l));
                                }
                                // The accumulated shift correction p is subtracted from the first
                                // element and g becomes the new leading off-diagonal, which
                                // completes the implicit sweep.
                                d[l] -= p;
                                e[l] = g;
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
                        // look for small subdiagonal element
                        for (m = l; m > lend; m--) {
                            test = (float) Elementary.Pow((double) Math.Abs(e[m - 1]), 2);
                            if (test <= eps2*Math.Abs(d[m])*Math.Abs(d[m - 1]) + safeMinimum)
                                break;
                        }

                        if (m > lend) {
                            // decouple the submatrix:
                            e[m - 1] = 0.0F;
                        }

                        // calculate the shift
                        p = d[l];
                        if (m != l) {
                            // In QR mode, l counts downward, so m == l - 1 marks the trailing 2 by
                            // 2 block.
                            if (m + 1 == l) {
                                // a 2 by 2 block is decoupled
                                if (vectorMode > 0) {
                                    Z(d[l - 1], e[l - 1], d[l], out rt1, out rt2, out cosine, out sine);
                                    work[m] = cosine;
                                    work[n + m - 1] = sine;
                                    O(MatrixOperationSide.Right, 'V', 'F', n, 2, work.From(m), work.From(n + m - 1),
                                        z.From(0, l - 1));
                                } else {
                                    O(d[l - 1], e[l - 1], d[l], out rt1, out rt2);
                                }

                                d[l - 1] = rt1;
                                d[l] = rt2;

                                e[l - 1] = 0.0F;
                                l = l - 2;
                                if (l < lend)
                                    break;
                            } else {
                                if (iterations == maxIterations)
                                    break;
                                iterations = iterations + 1;

                                // form shift, calculate one sweep of QR
                                g = (d[l - 1] - p)/(2.0F*e[l - 1]);
                                r = Z(g, 1.0F);

                                g = d[m] - p + e[l - 1]/(g + Fortran.Sign(r, g));
                                sine = 1.0F;
                                cosine = 1.0F;
                                p = 0.0F;

                                lm1 = l - 1;
                                for (i = m; i <= lm1; i++) {
                                    f = sine*e[i];
                                    b = cosine*e[i];
                                    Z(g, f, out cosine, out sine, out r);
                                    // Mirroring QL, the first rotation of the upward sweep stores
                                    // no fill-in.
                                    if (i != m) {
                                        e[i - 1] = r;
                                    }

                                    g = d[i] - p;
                                    r = (d[i + 1] - g)*sine + 2.0F*cosine*b;
                                    p = sine*r;
                                    d[i] = g + p;
                                    g = cosine*r - b;

                                    // save the rotations
                                    if (vectorMode > 0) {
                                        work[i] = cosine;
                                        work[n + i - 1] = sine;
                                    }
                                }

                                // If eigenvectors are desired, then apply the saved
                                // rotations
                                if (vectorMode > 0) {
                                    mm = l - m + 1;
                                    O(MatrixOperationSide.Right, 'V', 'F', n, mm, work.From(m), work.From(n + m - 1), z.From(0, m));
                                }

                                d[l] -= p;
                                e[lm1] = g;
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
                if (iscale == 1) {
                    // Unscaling uses the saved bounds lsv and lendsv, because l and lend no longer
                    // describe the block after iteration.
                    O('G', 0, 0, scaleMax, anorm, lendsv - lsv, 1, d.AsArray2DFrom(lsv, n), out info);
                    O('G', 0, 0, scaleMax, anorm, lendsv - lsv - 1, 1, e.AsArray2DFrom(lsv, n), out info);
                } else if (iscale == 2) {
                    O('G', 0, 0, scaleMin, anorm, lendsv - lsv, 1, d.AsArray2DFrom(lsv, n), out info);
                    O('G', 0, 0, scaleMin, anorm, lendsv - lsv - 1, 1, e.AsArray2DFrom(lsv, n), out info);
                }

                // On failure, info counts every nonzero off-diagonal in the whole matrix, not just
                // in this block, and d is left unsorted.
                if (iterations >= maxIterations) {
                    // calculate the number of subdiagonal elements that
                    // have not converged to zero
                    for (i = 0; i <= n - 2; i++) {
                        if (e[i] != 0.0F) {
                            info = info + 1;
                        }
                    }
                    return;
                }
            }

            // A selection sort with column swaps keeps each eigenvector paired with its
            // eigenvalue; it performs at most n-1 swaps.
            if (vectorMode != 0) {
                // order eigenvalues and eigenvectors
                for (ii = 2; ii <= n; ii++) {
                    i = ii - 2;
                    k = i;
                    p = d[i];
                    for (j = ii - 1; j < n; j++) {
                        if (d[j] < p) {
                            k = j;
                            p = d[j];
                        }
                    }

                    if (k != i) {
                        // order eigenvalues
                        d[k] = d[i];
                        d[i] = p;

                        // order corresponding eigenvectors
                        CoreImplementations<float>.LinearAlgebra.Swap(n, z.Column(i), z.Column(k));
                    }
                }
            } else {
                // With no vectors to move, a plain increasing sort of d is enough.
                Z('I', n, d, out info);
            }
        }
    }
}
