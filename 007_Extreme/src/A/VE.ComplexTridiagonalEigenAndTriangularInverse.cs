/*
 * Computes the eigenvalues, and optionally the eigenvectors held in a complex matrix, of a real
 * symmetric tridiagonal matrix given as a diagonal Z and an off-diagonal AB. It also inverts a
 * complex triangular matrix in place. The first V method splits the matrix into unreduced blocks
 * and runs implicit shifted QL or QR sweeps on each block, storing rotation cosines and sines in a
 * real work array so they can be applied to BB's columns, then sorts eigenvalues with their
 * columns when vectors are kept. The twelve-argument O method reports and checks three workspace
 * lengths, then sends vector-free or small problems to other calls or to V, or splits the matrix
 * into blocks and solves each one separately before the same sort. The last O method inverts an
 * upper or lower triangle column by column, each column reusing the columns already inverted.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace A {
    internal partial class VE<T0> {
        /// <summary>
        /// O selects the mode ('N' values only, 'V' rotations applied to the BB passed in, 'I' BB
        /// prepared here first); V is the order, Z the V diagonal entries and AB the V-1
        /// off-diagonal entries. CB is real work with cosines at CB[i] and sines at CB[V+i-1], so
        /// it needs 2(V-1) entries when vectors are kept. DB ends as 0, as a negative argument
        /// code, or positive after the sweep limit is hit.
        /// </summary>
        public static void V(char O, int V, Array1D<T0> Z, Array1D<T0> AB, Array2D<Complex<T0>> BB, Array1D<T0> CB, out int DB) {
            int compz = 0;
            int maxIterations = 0;
            int iterations = 0;
            int l1 = 0;
            int nm1 = 0;
            int m = 0;
            int l = 0;
            int lSaved = 0;
            int lEnd = 0;
            int lEndSaved = 0;
            int lm1 = 0;
            int scaling = 0;
            int rotationCount = 0;
            int i = 0;
            int ii = 0;
            int j = 0;
            int k = 0;
            bool converged = false;
            T0 anorm = Operations<T0>.Zero;
            T0 tst = Operations<T0>.Zero;
            T0 p = Operations<T0>.Zero;
            T0 c = Operations<T0>.Zero;
            T0 s = Operations<T0>.Zero;
            T0 g = Operations<T0>.Zero;
            T0 r = Operations<T0>.Zero;
            T0 f = Operations<T0>.Zero;
            T0 b = Operations<T0>.Zero;
            T0 rt1 = Operations<T0>.Zero;
            T0 rt2 = Operations<T0>.Zero;
            int leadingDimension = BB.LeadingDimension;

            DB = 0;

            // Check the arguments
            if (O == 'N') {
                compz = 0;
            } else if (O == 'V') {
                compz = 1;
            } else if (O == 'I') {
                compz = 2;
            } else {
                compz = -1;
            }

            // Checks run in order, so only the first failing argument is reported; BB's leading
            // dimension must reach V only when BB is used (compz > 0).
            if (compz < 0) {
                DB = -1;
            } else if (V < 0) {
                DB = -2;
            } else if (leadingDimension < 1 || compz > 0 && leadingDimension < System.Math.Max(1, V)) {
                DB = -6;
            }

            // The negated code is passed with AF.O(1754) to ManagedLapack.GG, and the method
            // returns before touching Z, AB or BB.
            if (DB != 0) {
                ManagedLapack.GG(AF.O(1754), -DB);
                return;
            }

            // Quick return if possible
            if (V == 0) {
                return;
            }

            // A 1×1 matrix is already diagonal: Z[0] is its eigenvalue, and for 'I' BB becomes the
            // 1×1 identity.
            if (V == 1) {
                if (compz == 2)
                    BB[0, 0] = Complex<T0>.One;
                return;
            }

            // Compute the threshold for testing for negligibility
            T0 eps = VE<T0>.cc('E');
            T0 eps2 = Math<T0>.Pow(eps, 2);
            T0 safeMin = VE<T0>.cc('S');
            T0 safeMax = Operations<T0>.Divide.Invoke(Operations<T0>.One, safeMin);
            // eps2 is eps squared; scaleMax is a third of sqrt(safeMax), the reciprocal of
            // safeMin, and scaleMin is sqrt(safeMin)/eps2. A block whose anorm falls outside that
            // range is rescaled before sweeping.
            T0 scaleMax = Operations<T0>.Divide.Invoke(Operations<T0>.Sqrt.Invoke(safeMax), Operations<T0>.FromInt32.Invoke(3));
            T0 scaleMin = Operations<T0>.Divide.Invoke(Operations<T0>.Sqrt.Invoke(safeMin), eps2);

            // Set the initial eigenvector matrix, if required
            if (compz == 2)
                VE<T0>.O((MatrixTriangle)2, V, V, Complex<T0>.Zero, Complex<T0>.One, BB);

            // The budget of 30V sweeps is shared by all blocks: iterations is never reset, so a
            // slow early block leaves fewer sweeps for later ones.
            maxIterations = V * 30;
            iterations = 0;
            // l1 is the 1-based first row of the next block to process; nm1 is V-1, the number of
            // off-diagonal entries.
            l1 = 1;
            nm1 = V - 1;

            while (true) {
                // Every row has been assigned to a block once l1 passes V, and this is the only
                // place converged becomes true.
                if (l1 > V) {
                    converged = true;
                    break;
                }

                // Clears the off-diagonal entry just above the new block (0-based index l1-2),
                // where the previous split was found, so the final count sees the blocks as
                // separate.
                if (l1 > 1)
                    AB[l1 - 2] = Operations<T0>.Zero;

                // Test for negligible off-diagonal element(s)
                m = V - 1;
                if (l1 <= nm1) {
                    // m stops at the first AB[m] that is zero or at most
                    // eps·sqrt|Z[m]|·sqrt|Z[m+1]|, otherwise it ends at V-1. Example: Z[m] = 4,
                    // Z[m+1] = 9, eps = 1e-16 gives a threshold of 6e-16.
                    for (m = l1 - 1; m < nm1; m++) {
                        tst = Operations<T0>.Abs.Invoke(AB[m]);
                        if (Operations<T0>.EqualTo.Invoke(tst, Operations<T0>.Zero))
                            break;
                        T0 threshold = Operations<T0>.Multiply.Invoke(
                            Operations<T0>.Multiply.Invoke(
                                Operations<T0>.Sqrt.Invoke(Operations<T0>.Abs.Invoke(Z[m])),
                                Operations<T0>.Sqrt.Invoke(Operations<T0>.Abs.Invoke(Z[m + 1]))),
                            eps);
                        if (Operations<T0>.LessThanOrEqual.Invoke(tst, threshold)) {
                            AB[m] = Operations<T0>.Zero;
                            break;
                        }
                    }
                }

                // l and lEnd are the block's 0-based first and last rows; lSaved and lEndSaved
                // keep its start and one past its end, because the QL/QR choice and the sweeps
                // move l and lEnd and the unscaling needs the originals. l1 = m+2 points, 1-based,
                // at the row after the split.
                l = l1 - 1;
                lSaved = l;
                lEnd = m;
                lEndSaved = lEnd + 1;
                l1 = m + 2;
                // A one-row block needs no work: its diagonal entry is already an eigenvalue.
                if (lEnd == l)
                    continue;

                // Scale the submatrix in rows and columns l to lEnd
                anorm = VE<T0>.O((MatrixNorm)2, lEnd - l + 1, Z.From(l), AB.From(l));
                // A zero anorm skips the block without sweeping or scaling it.
                scaling = 0;
                if (Operations<T0>.EqualTo.Invoke(anorm, Operations<T0>.Zero))
                    continue;

                // scaling records which pair of calls ran, so the calls after the sweeps, with the
                // two scale arguments swapped, can undo it. AB gets one fewer entry than Z because
                // a block of n rows has n-1 off-diagonals.
                if (Operations<T0>.GreaterThan.Invoke(anorm, scaleMax)) {
                    scaling = 1;
                    VE<T0>.O('G', 0, 0, anorm, scaleMax, lEnd - l + 1, 1, Z.AsArray2DFrom(l, V), out DB);
                    VE<T0>.O('G', 0, 0, anorm, scaleMax, lEnd - l, 1, AB.AsArray2DFrom(l, V), out DB);
                } else if (Operations<T0>.LessThan.Invoke(anorm, scaleMin)) {
                    scaling = 2;
                    VE<T0>.O('G', 0, 0, anorm, scaleMin, lEnd - l + 1, 1, Z.AsArray2DFrom(l, V), out DB);
                    VE<T0>.O('G', 0, 0, anorm, scaleMin, lEnd - l, 1, AB.AsArray2DFrom(l, V), out DB);
                }

                // Choose between QL and QR iteration
                if (Operations<T0>.LessThan.Invoke(Operations<T0>.Abs.Invoke(Z[lEnd]), Operations<T0>.Abs.Invoke(Z[l]))) {
                    lEnd = lSaved;
                    l = lEndSaved - 1;
                }

                if (lEnd > l) {
                    // QL iteration
                    while (true) {
                        // Look for a small subdiagonal element
                        m = lEnd;
                        if (l != lEnd) {
                            // The squared test AB[m]^2 <= eps2·|Z[m]|·|Z[m+1]| + safeMin avoids
                            // square roots, and adding safeMin lets entries near underflow count
                            // as negligible.
                            for (m = l; m < lEnd; m++) {
                                tst = Math<T0>.Pow(Operations<T0>.Abs.Invoke(AB[m]), 2);
                                T0 threshold = Operations<T0>.Add.Invoke(
                                    Operations<T0>.Multiply.Invoke(
                                        Operations<T0>.Multiply.Invoke(eps2, Operations<T0>.Abs.Invoke(Z[m])),
                                        Operations<T0>.Abs.Invoke(Z[m + 1])),
                                    safeMin);
                                if (Operations<T0>.LessThanOrEqual.Invoke(tst, threshold))
                                    break;
                            }
                        }

                        // Only a real split is zeroed; m == lEnd means the search found none.
                        if (m < lEnd)
                            AB[m] = Operations<T0>.Zero;

                        p = Z[l];
                        // m == l: row l is decoupled, so p = Z[l] is final; m == l+1: a 2×2 block
                        // is solved directly; otherwise a shifted sweep runs over rows l to m.
                        if (m != l) {
                            if (m == l + 1) {
                                // Handle one (split) 2x2 element
                                if (compz > 0) {
                                    // With vectors, the c and s from this call are stored at CB[l]
                                    // and CB[V+l-1] and passed with a count of 2 and BB from
                                    // column l.
                                    VE<T0>.AB(Z[l], AB[l], Z[l + 1], out rt1, out rt2, out c, out s);
                                    CB[l] = c;
                                    CB[V + l - 1] = s;

                                    VE<T0>.O(MatrixOperationSide.Right, 'V', 'B', V, 2, CB.From(l), CB.From(V + l - 1), BB.From(0, l));
                                } else {
                                    VE<T0>.Z(Z[l], AB[l], Z[l + 1], out rt1, out rt2);
                                }

                                // rt1 and rt2 replace both diagonal entries and AB[l] is cleared,
                                // so both rows are finished and l advances by two.
                                Z[l] = rt1;
                                Z[l + 1] = rt2;
                                AB[l] = Operations<T0>.Zero;
                                l = l + 2;
                                if (l > lEnd)
                                    break;
                            } else {
                                // When the shared budget is exhausted, the block is left with
                                // nonzero off-diagonals; the outer loop then unscales and stops.
                                if (iterations == maxIterations)
                                    break;

                                iterations = iterations + 1;

                                // Form the shift
                                g = Operations<T0>.Divide.Invoke(
                                    Operations<T0>.Subtract.Invoke(Z[l + 1], p),
                                    Operations<T0>.Multiply.Invoke(Operations<T0>.FromInt32.Invoke(2), AB[l]));
                                // The shift uses the top corner: g = (Z[l+1]-p)/(2·AB[l]), r is
                                // formed from g and one, and g becomes Z[m]-p plus AB[l] over g
                                // combined with ManagedLapack.GG(r, g). This is the starting value
                                // for the first rotation at row m-1.
                                r = VE<T0>.bu(g, Operations<T0>.One);
                                g = Operations<T0>.Add.Invoke(
                                    Operations<T0>.Subtract.Invoke(Z[m], p),
                                    Operations<T0>.Divide.Invoke(AB[l], Operations<T0>.Add.Invoke(g, ManagedLapack.GG<T0>(r, g))));
                                // With s = c = 1 the first pass gets f = b = AB[m-1]; p starts at
                                // zero and carries the amount added to each diagonal entry into
                                // the next row up.
                                s = Operations<T0>.One;
                                c = Operations<T0>.One;
                                p = Operations<T0>.Zero;

                                // Chase the bulge from bottom to top
                                // Save cosines and sines for later eigenvector updates
                                for (i = m - 1; i >= l; i--) {
                                    f = Operations<T0>.Multiply.Invoke(s, AB[i]);
                                    b = Operations<T0>.Multiply.Invoke(c, AB[i]);
                                    VE<T0>.V(g, f, out c, out s, out r);
                                    // The first rotation (i = m-1) has no earlier off-diagonal to
                                    // write back; later ones store r in the entry the previous
                                    // rotation changed.
                                    if (i + 1 != m)
                                        AB[i + 1] = r;

                                    g = Operations<T0>.Subtract.Invoke(Z[i + 1], p);
                                    r = Operations<T0>.Add.Invoke(
                                        Operations<T0>.Multiply.Invoke(Operations<T0>.Subtract.Invoke(Z[i], g), s),
                                        Operations<T0>.Multiply.Invoke(Operations<T0>.Multiply.Invoke(Operations<T0>.FromInt32.Invoke(2), c), b));
                                    p = Operations<T0>.Multiply.Invoke(s, r);
                                    Z[i + 1] = Operations<T0>.Add.Invoke(g, p);
                                    g = Operations<T0>.Subtract.Invoke(Operations<T0>.Multiply.Invoke(c, r), b);

                                    // If eigenvectors are desired, save the rotations
                                    if (compz > 0) {
                                        // Cosines and negated sines sit in parallel halves of CB,
                                        // V-1 entries apart, so CB.From(l) and CB.From(V+l-1) line
                                        // up rotation by rotation.
                                        CB[i] = c;
                                        CB[V + i - 1] = Operations<T0>.Negate.Invoke(s);
                                    }
                                }

                                // If eigenvectors are desired, apply the saved rotations
                                if (compz > 0) {
                                    // rotationCount counts BB columns l through m, one more than
                                    // the m-l rotations stored.
                                    rotationCount = m - l + 1;
                                    VE<T0>.O(MatrixOperationSide.Right, 'V', 'B', V, rotationCount, CB.From(l), CB.From(V + l - 1), BB.From(0, l));
                                }

                                // The accumulated p is removed from the top entry and g becomes
                                // the new AB[l]; the loop then retests for splits.
                                Z[l] = Operations<T0>.Subtract.Invoke(Z[l], p);
                                AB[l] = g;
                            }
                        } else {
                            // Eigenvalue found
                            Z[l] = p;
                            // Row l is done; the block shrinks from the l end, and the inner loop
                            // ends once it is empty.
                            l = l + 1;
                            if (l > lEnd)
                                break;
                        }
                    }
                } else {
                    // QR iteration
                    while (true) {
                        // Look for a small superdiagonal element
                        m = lEnd;
                        if (l != lEnd) {
                            // Mirror of the QL search: l is now the bottom row and m moves up,
                            // testing AB[m-1], the entry between rows m-1 and m.
                            for (m = l; m > lEnd; m--) {
                                tst = Math<T0>.Pow(Operations<T0>.Abs.Invoke(AB[m - 1]), 2);
                                T0 threshold = Operations<T0>.Add.Invoke(
                                    Operations<T0>.Multiply.Invoke(
                                        Operations<T0>.Multiply.Invoke(eps2, Operations<T0>.Abs.Invoke(Z[m])),
                                        Operations<T0>.Abs.Invoke(Z[m - 1])),
                                    safeMin);
                                if (Operations<T0>.LessThanOrEqual.Invoke(tst, threshold))
                                    break;
                            }
                        }

                        if (m > lEnd)
                            AB[m - 1] = Operations<T0>.Zero;

                        p = Z[l];
                        if (m != l) {
                            // m + 1 == l means a 2×2 block at rows l-1 and l; it is handled as in
                            // QL, with the rotation stored at index m and applied from BB column
                            // l-1, and then l drops by two.
                            if (m + 1 == l) {
                                // Handle one (split) 2x2 element
                                if (compz > 0) {
                                    VE<T0>.AB(Z[l - 1], AB[l - 1], Z[l], out rt1, out rt2, out c, out s);
                                    CB[m] = c;
                                    CB[V + m - 1] = s;

                                    VE<T0>.O(MatrixOperationSide.Right, 'V', 'F', V, 2, CB.From(m), CB.From(V + m - 1), BB.From(0, l - 1));
                                } else {
                                    VE<T0>.Z(Z[l - 1], AB[l - 1], Z[l], out rt1, out rt2);
                                }

                                Z[l - 1] = rt1;
                                Z[l] = rt2;
                                AB[l - 1] = Operations<T0>.Zero;
                                l = l - 2;
                                if (l < lEnd)
                                    break;
                            } else {
                                if (iterations == maxIterations)
                                    break;

                                iterations = iterations + 1;

                                // Form the shift
                                g = Operations<T0>.Divide.Invoke(
                                    Operations<T0>.Subtract.Invoke(Z[l - 1], p),
                                    Operations<T0>.Multiply.Invoke(Operations<T0>.FromInt32.Invoke(2), AB[l - 1]));
                                // Same shift as in QL, but built from the bottom corner Z[l-1],
                                // AB[l-1] and aimed at Z[m].
                                r = VE<T0>.bu(g, Operations<T0>.One);
                                g = Operations<T0>.Add.Invoke(
                                    Operations<T0>.Subtract.Invoke(Z[m], p),
                                    Operations<T0>.Divide.Invoke(AB[l - 1], Operations<T0>.Add.Invoke(g, ManagedLapack.GG<T0>(r, g))));
                                s = Operations<T0>.One;
                                c = Operations<T0>.One;
                                p = Operations<T0>.Zero;

                                // Chase the bulge from top to bottom
                                // Save cosines and sines for later eigenvector updates
                                lm1 = l - 1;
                                // Rows m through l-1 are swept downward; p carries the diagonal
                                // change into the next row down.
                                for (i = m; i <= lm1; i++) {
                                    f = Operations<T0>.Multiply.Invoke(s, AB[i]);
                                    b = Operations<T0>.Multiply.Invoke(c, AB[i]);
                                    VE<T0>.V(g, f, out c, out s, out r);
                                    // As in QL, the first rotation (i = m) has no earlier
                                    // off-diagonal to write back.
                                    if (i != m)
                                        AB[i - 1] = r;

                                    g = Operations<T0>.Subtract.Invoke(Z[i], p);
                                    r = Operations<T0>.Add.Invoke(
                                        Operations<T0>.Multiply.Invoke(Operations<T0>.Subtract.Invoke(Z[i + 1], g), s),
                                        Operations<T0>.Multiply.Invoke(Operations<T0>.Multiply.Invoke(Operations<T0>.FromInt32.Invoke(2), c), b));
                                    p = Operations<T0>.Multiply.Invoke(s, r);
                                    Z[i] = Operations<T0>.Add.Invoke(g, p);
                                    g = Operations<T0>.Subtract.Invoke(Operations<T0>.Multiply.Invoke(c, r), b);

                                    // If eigenvectors are desired, save the rotations
                                    if (compz > 0) {
                                        // Unlike QL, the sine is stored without negation; the
                                        // rotation for row i still sits at CB[i] and CB[V+i-1].
                                        CB[i] = c;
                                        CB[V + i - 1] = s;
                                    }
                                }

                                // If eigenvectors are desired, apply the saved rotations
                                if (compz > 0) {
                                    // l-m+1 columns, starting at column m, are affected.
                                    rotationCount = l - m + 1;
                                    VE<T0>.O(MatrixOperationSide.Right, 'V', 'F', V, rotationCount, CB.From(m), CB.From(V + m - 1), BB.From(0, m));
                                }

                                // The bottom entry loses the accumulated p, and g becomes the
                                // off-diagonal just above it.
                                Z[l] = Operations<T0>.Subtract.Invoke(Z[l], p);
                                AB[lm1] = g;
                            }
                        } else {
                            // Eigenvalue found
                            Z[l] = p;
                            // Row l is done; the block shrinks from the bottom, and the loop ends
                            // once l passes lEnd.
                            l = l - 1;
                            if (l < lEnd)
                                break;
                        }
                    }
                }

                // Undo scaling if necessary
                if (scaling == 1) {
                    // Uses lSaved and lEndSaved because l and lEnd were moved; the counts cover
                    // the same rows and off-diagonals that were scaled, with the two scale
                    // arguments in reverse order. This also runs for a block abandoned at the
                    // sweep limit.
                    VE<T0>.O('G', 0, 0, scaleMax, anorm, lEndSaved - lSaved, 1, Z.AsArray2DFrom(lSaved, V), out DB);
                    VE<T0>.O('G', 0, 0, scaleMax, anorm, lEndSaved - lSaved - 1, 1, AB.AsArray2DFrom(lSaved, V), out DB);
                } else if (scaling == 2) {
                    VE<T0>.O('G', 0, 0, scaleMin, anorm, lEndSaved - lSaved, 1, Z.AsArray2DFrom(lSaved, V), out DB);
                    VE<T0>.O('G', 0, 0, scaleMin, anorm, lEndSaved - lSaved - 1, 1, AB.AsArray2DFrom(lSaved, V), out DB);
                }

                // Later blocks are not processed; their off-diagonals keep their values and are
                // counted below.
                if (iterations == maxIterations) {
                    break;
                }
            }

            if (!converged) {
                // Count the off-diagonal elements that did not converge
                for (i = 0; i <= V - 2; i++) {
                    // Each nonzero off-diagonal entry adds one to DB, and Z is returned unsorted.
                    if (Operations<T0>.NotEqualTo.Invoke(AB[i], Operations<T0>.Zero)) {
                        DB = DB + 1;
                    }
                }

                return;
            }

            // Order the eigenvalues and eigenvectors
            if (compz == 0) {
                // Without vectors, the ordering is left to the 'I' call and its status is returned
                // in DB.
                VE<T0>.O('I', V, Z, out DB);
                return;
            }

            // Selection sort into ascending order: position i receives the smallest remaining
            // Z[j], and BB's columns i and k are swapped so each column stays with its eigenvalue.
            // Example: Z = [3, 1, 2] becomes [1, 3, 2] (columns 0 and 1 swapped), then [1, 2, 3]
            // (columns 1 and 2).
            for (ii = 2; ii <= V; ii++) {
                i = ii - 2;
                k = i;
                p = Z[i];

                for (j = ii - 1; j < V; j++) {
                    if (Operations<T0>.LessThan.Invoke(Z[j], p)) {
                        k = j;
                        p = Z[j];
                    }
                }

                if (k != i) {
                    Z[k] = Z[i];
                    Z[i] = p;

                    CoreImplementations<T0>.LinearAlgebra.Swap(V, BB.Column(i), BB.Column(k));
                }
            }
        }

        /// <summary>
        /// O is the mode as in V; CB is complex work of length DB, EB real work of length FB and GB
        /// integer work of length HB. IB ends as 0, as a negative argument code, or positive from a
        /// solver.
        /// </summary>
        public static void O(char O, int V, Array1D<T0> Z, Array1D<T0> AB, Array2D<Complex<T0>> BB, Array1D<Complex<T0>> CB, int DB, Array1D<T0> EB, int FB, Array1D<int> GB, int HB, out int IB) {
            bool workspaceQuery = false;
            int compz = 0;
            int smallSize = 0;
            int lwmin = 0;
            int lrwmin = 0;
            int liwmin = 0;
            int lgn = 0;
            int squareSize = 0;
            int start = 0;
            int finish = 0;
            int blockSize = 0;
            int i = 0;
            int ii = 0;
            int j = 0;
            int k = 0;
            bool failed = false;
            T0 eps = Operations<T0>.Zero;
            T0 originalNorm = Operations<T0>.Zero;
            T0 p = Operations<T0>.Zero;
            T0 tiny = Operations<T0>.Zero;
            int leadingDimension = BB.LeadingDimension;
            IB = 0;
            // A length of -1 in any of the three requests a size query; the length checks below
            // are then skipped.
            workspaceQuery = DB == -1 || FB == -1 || HB == -1;

            // Check the arguments
            if (O == 'N') {
                compz = 0;
            } else if (O == 'V') {
                compz = 1;
            } else if (O == 'I') {
                compz = 2;
            } else {
                compz = -1;
            }

            if (compz < 0) {
                IB = -1;
            } else if (V < 0) {
                IB = -2;
            } else if (leadingDimension < 1 || compz > 0 && leadingDimension < System.Math.Max(1, V)) {
                IB = -6;
            }

            // Calculate the length of the work arrays, if required.
            if (IB == 0) {
                // smallSize decides the path: orders up to it go straight to V, and in the block
                // path blocks up to it take the QR call instead of the block solver.
                smallSize = VE<T0>.Z(9, AF.O(1767), AF.O(759), 0, 0, 0, 0);

                // With no vectors, or V <= 1, each workspace needs one entry; with V <= smallSize
                // only V's real work is needed, 2(V-1) cosines and sines.
                if (V <= 1 || compz == 0) {
                    lwmin = 1;
                    liwmin = 1;
                    lrwmin = 1;
                } else if (V <= smallSize) {
                    lwmin = 1;
                    liwmin = 1;
                    lrwmin = 2 * (V - 1);
                } else if (compz == 1) {
                    // lgn becomes the smallest power of two exponent with 2^lgn >= V; the two
                    // checks raise it if the floating quotient lands below. Example: V = 1000
                    // gives 9 or 10 from the quotient, and lgn ends at 10 since 2^10 = 1024.
                    lgn = Operations<T0>.ToInt32.Invoke(Operations<T0>.Divide.Invoke(
                        Operations<T0>.Log.Invoke(Operations<T0>.FromInt32.Invoke(V)),
                        Operations<T0>.Log.Invoke(Operations<T0>.FromInt32.Invoke(2))));
                    if ((int)Elementary.Pow(2.0D, lgn) < V) {
                        lgn++;
                    }

                    if ((int)Elementary.Pow(2.0D, lgn) < V) {
                        lgn++;
                    }

                    lwmin = V * V;
                    // For V = 1000 and lgn = 10: lwmin = 1,000,000, lrwmin = 3000 + 20000 +
                    // 4,000,000 + 1 = 4,023,001 and liwmin = 6000 + 50000 + 6 = 56,006.
                    lrwmin = 3 * V + 2 * V * lgn + 4 * (int)Elementary.Pow(V, 2) + 1;
                    liwmin = 6 * V + 5 * V * lgn + 6;
                } else if (compz == 2) {
                    lwmin = 1;
                    lrwmin = 4 * V + 2 * (int)Elementary.Pow(V, 2) + 1;
                    liwmin = 5 * V + 3;
                }

                // The minimum sizes are written before any length check, so both a query and a
                // failing call report them; CB, EB and GB therefore need at least one entry each.
                CB[0] = Operations<Complex<T0>>.FromInt32.Invoke(lwmin);
                EB[0] = Operations<T0>.FromInt32.Invoke(lrwmin);
                GB[0] = liwmin;
                // Only the first array that is too short is reported, in the order CB, EB, GB.
                if (DB < lwmin && !workspaceQuery) {
                    IB = -8;
                } else if (FB < lrwmin && !workspaceQuery) {
                    IB = -10;
                } else if (HB < liwmin && !workspaceQuery) {
                    IB = -12;
                }
            }

            if (IB != 0) {
                ManagedLapack.GG(AF.O(1767), -IB);
                return;
            }

            if (workspaceQuery) {
                return;
            }

            // Quick returns, if possible
            if (V == 0) {
                return;
            }

            // Since compz is 1 or 2 here, both 'V' and 'I' set BB[0,0] to one.
            if (V == 1) {
                if (compz != 0)
                    BB[0, 0] = new Complex<T0>(Operations<T0>.One);
                return;
            }

            // Four paths: no vectors; small order, with EB as V's real work; 'I', with real
            // vectors built in EB and then copied; and 'V' with a large order, which splits into
            // blocks.
            if (compz == 0) {
                // Eigenvalues only
                VE<T0>.AB(V, Z, AB, out IB);
            } else if (V <= smallSize) {
                // Use QR iterations
                VE<T0>.V(O, V, Z, AB, BB, EB, out IB);
            } else if (compz == 2) {
                // Compute the eigenvectors of the tridiagonal matrix directly
                VE<T0>.O((MatrixTriangle)2, V, V, Operations<T0>.Zero, Operations<T0>.One, EB.AsArray2DFrom(0, V));
                // EB's first V·V entries hold a V×V real matrix in column-major order, and the
                // remaining FB - V·V entries are work for the next call.
                squareSize = V * V;

                VE<T0>.V('I', V, Z, AB, EB.AsArray2DFrom(0, V), EB.From(squareSize), FB - squareSize, GB, HB, out IB);

                // Copy the real eigenvectors into the complex matrix
                for (j = 0; j < V; j++) {
                    // EB[j*V+i] is row i of column j, copied with a zero imaginary part.
                    Array1D<Complex<T0>> column = BB.Column(j);
                    for (i = 0; i < V; i++) {
                        column[i] = new Complex<T0>(EB[j * V + i]);
                    }
                }
            } else {
                // A zero originalNorm leaves Z, AB and BB as passed and skips the sort.
                originalNorm = VE<T0>.O((MatrixNorm)3, V, Z, AB);
                if (!Operations<T0>.EqualTo.Invoke(originalNorm, Operations<T0>.Zero)) {
                    eps = VE<T0>.cc('E');

                    start = 0;
                    while (start < V) {
                        // Find the end of the current block
                        finish = start;
                        while (finish + 1 < V) {
                            // The block grows while |AB[finish]| exceeds
                            // eps·sqrt|Z[finish]|·sqrt|Z[finish+1]|. The first small entry ends it
                            // without being zeroed, and the next block starts one row later.
                            tiny = Operations<T0>.Multiply.Invoke(
                                Operations<T0>.Multiply.Invoke(eps, Operations<T0>.Sqrt.Invoke(Operations<T0>.Abs.Invoke(Z[finish]))),
                                Operations<T0>.Sqrt.Invoke(Operations<T0>.Abs.Invoke(Z[finish + 1])));
                            if (!Operations<T0>.GreaterThan.Invoke(Operations<T0>.Abs.Invoke(AB[finish]), tiny)) {
                                break;
                            }

                            finish++;
                        }

                        blockSize = finish - start + 1;
                        if (blockSize > smallSize) {
                            // Scale the block and solve it by divide and conquer
                            originalNorm = VE<T0>.O((MatrixNorm)3, blockSize, Z.From(start), AB.From(start));
                            VE<T0>.O('G', 0, 0, originalNorm, Operations<T0>.One, blockSize, 1, Z.AsArray2DFrom(start, blockSize), out IB);
                            VE<T0>.O('G', 0, 0, originalNorm, Operations<T0>.One, blockSize - 1, 1, AB.AsArray2DFrom(start, blockSize - 1), out IB);
                            VE<T0>.O(V, blockSize, Z.From(start), AB.From(start), BB.From(0, start), CB.AsArray2DFrom(0, V), V, EB, GB, out IB);

                            if (IB > 0) {
                                // Maps the solver's block-local code into whole-matrix terms:
                                // quotient and remainder by blockSize+1 are each shifted by start
                                // and repacked with base V+1. Example: IB = 7, blockSize = 4,
                                // start = 10, V = 20 gives (1+10)·21 + 2+10 = 243.
                                IB = (IB / (blockSize + 1) + start) * (V + 1) + IB % (blockSize + 1) + start;
                                failed = true;
                                break;
                            }

                            // Scale back
                            VE<T0>.O('G', 0, 0, Operations<T0>.One, originalNorm, blockSize, 1, Z.AsArray2DFrom(start, blockSize), out IB);
                        } else {
                            // Solve the small block by QR iterations
                            VE<T0>.V('I', blockSize, Z.From(start), AB.From(start), EB.AsArray2DFrom(0, blockSize), EB.From(blockSize * blockSize), out IB);
                            // EB's first blockSize² entries hold the QR call's real
                            // blockSize×blockSize result, and later entries are work. It is
                            // combined with BB from column start through CB, and IB from the QR
                            // call is tested only after both calls.
                            VE<T0>.O(V, blockSize, BB.From(0, start), EB.AsArray2DFrom(0, blockSize), CB.AsArray2DFrom(0, V), EB.From(blockSize * blockSize));
                            VE<T0>.O((MatrixTriangle)2, V, blockSize, CB.AsArray2DFrom(0, V), BB.From(0, start));
                            if (IB > 0) {
                                // Example: start = 10, finish = 12, V = 20 gives 11·21 + 13 = 244.
                                IB = (start + 1) * (V + 1) + finish + 1;
                                failed = true;
                                break;
                            }
                        }

                        // Next block begins after the row whose small off-diagonal ended this one.
                        start = finish + 1;
                    }

                    // Sort the eigenvalues and eigenvectors if the matrix was split
                    if (!failed && blockSize != V) {
                        for (ii = 2; ii <= V; ii++) {
                            i = ii - 2;
                            k = i;
                            p = Z[i];
                            for (j = ii - 1; j < V; j++) {
                                if (Operations<T0>.LessThan.Invoke(Z[j], p)) {
                                    k = j;
                                    p = Z[j];
                                }
                            }

                            if (k != i) {
                                Z[k] = Z[i];
                                Z[i] = p;

                                CoreImplementations<T0>.LinearAlgebra.Swap(V, BB.Column(i), BB.Column(k));
                            }
                        }
                    }
                }
            }

            // The sizes are written again because CB, EB and GB served as work and their first
            // entries may have changed. This runs on every path past the quick returns, failures
            // included.
            CB[0] = Operations<Complex<T0>>.FromInt32.Invoke(lwmin);
            EB[0] = Operations<T0>.FromInt32.Invoke(lrwmin);
            GB[0] = liwmin;
        }

        /// <summary>
        /// O picks the triangle, and V says whether the diagonal is used as stored or taken as
        /// ones; Z is the order. AB is overwritten by its inverse in the same triangle, and BB is 0
        /// or the negative position of the first bad argument. Stored diagonal entries must be
        /// nonzero when used, since each is inverted by division.
        /// </summary>
        public static void O(MatrixTriangle O, MatrixDiagonal V, int Z, Array2D<Complex<T0>> AB, out int BB) {
            BB = 0;
            LinearAlgebraOperations<T0> operations = CoreImplementations<T0>.LinearAlgebra;
            bool nonUnit = false;
            bool upper = false;
            int j = 0;
            Complex<T0> ajj = Complex<T0>.Zero;
            int leadingDimension = AB.LeadingDimension;
            BB = 0;

            // Test the arguments
            upper = O == MatrixTriangle.Upper;
            nonUnit = V == MatrixDiagonal.NonUnitDiagonal;
            if (!upper && O != MatrixTriangle.Lower) {
                BB = -1;
            } else if (!nonUnit && V != MatrixDiagonal.UnitDiagonal) {
                BB = -2;
            } else if (Z < 0) {
                BB = -3;
            } else if (leadingDimension < System.Math.Max(1, Z)) {
                BB = -5;
            }

            if (BB != 0) {
                ManagedLapack.GG(AF.O(1780), -BB);
                return;
            }

            // Compute inverse of upper triangular matrix.
            if (upper) {
                // Columns go left to right because column j needs the leading j×j block already
                // inverted: its first j entries are multiplied by that block, then by ajj, the
                // negated inverse diagonal. Example: [[2,4],[0,4]] gives AB[0,0] = 1/2, then
                // AB[1,1] = 1/4 and AB[0,1] = 4·(1/2)·(-1/4) = -1/2.
                for (j = 0; j < Z; j++) {
                    if (nonUnit) {
                        AB[j, j] = Operations<Complex<T0>>.Divide.Invoke(Complex<T0>.One, AB[j, j]);
                        ajj = Operations<Complex<T0>>.Negate.Invoke(AB[j, j]);
                    } else {
                        // With a unit diagonal, the stored diagonal is left untouched and ajj is
                        // -1.
                        ajj = Operations<Complex<T0>>.Negate.Invoke(Complex<T0>.One);
                    }

                    // Compute elements 1:j-1 of j-th column.
                    operations.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.None, V, j, AB, AB.Column(j));
                    operations.MultiplyInPlace(j, ajj, AB.Column(j));
                }

                return;
            }

            // Compute inverse of lower triangular matrix.
            for (j = Z - 1; j >= 0; j--) {
                // Columns go right to left because the entries below the diagonal in column j use
                // the trailing block from row and column j+1, which must already be inverted.
                if (nonUnit) {
                    AB[j, j] = Operations<Complex<T0>>.Divide.Invoke(Complex<T0>.One, AB[j, j]);
                    ajj = Operations<Complex<T0>>.Negate.Invoke(AB[j, j]);
                } else {
                    ajj = Operations<Complex<T0>>.Negate.Invoke(Complex<T0>.One);
                }

                // The last column has nothing below its diagonal, so only its diagonal is
                // inverted.
                if (j + 1 < Z) {
                    // Compute elements j+1:n of j-th column.
                    operations.TriangularMultiplyInPlace(MatrixTriangle.Lower, TransposeOperation.None, V, Z - j - 1, AB.From(j + 1, j + 1), AB.ColumnFrom(j + 1, j));
                    operations.MultiplyInPlace(Z - j - 1, ajj, AB.ColumnFrom(j + 1, j));
                }
            }
        }
    }
}
