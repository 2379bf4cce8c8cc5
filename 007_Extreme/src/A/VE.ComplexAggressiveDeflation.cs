/*
 * Runs one deflation pass on a trailing window of a complex upper Hessenberg matrix in h, and
 * provides a helper that builds a scaled first column of a double-shift product. O first answers a
 * workspace-size query when lWork is -1. Otherwise it copies the window into t and uses spike, the
 * entry coupling the window to the rows above it. Each trailing diagonal entry is tested against
 * spike scaled by the matching entry in row 0 of v, and the diagonal is reported through shifts.
 * When anything deflates or spike is zero, t is written back into h, and rows above and columns
 * right of the window (and rows iLoZ..iHiZ of z) are multiplied by v in blocks of nv rows and nh
 * columns.
 */
namespace A {
    internal partial class VE<T0> {

        /// <summary>
        /// Performs aggressive early deflation on the trailing window of a square complex upper Hessenberg matrix H.
        /// </summary>
        public static void O(bool wantT, bool wantZ, int n, int kTop, int kBot, int windowSize, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> h, int iLoZ, int iHiZ, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> z, out int undeflatedCount, out int deflatedCount, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> shifts, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> v, int nh, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> t, int nv, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> wv, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> work, int lWork) {
            undeflatedCount = 0;
            deflatedCount = 0;

            // Supplies the Copy and MultiplyAndAddInPlace calls that move diagonals and apply v to
            // blocks of h and z.
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<T0> operations =
                Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra;

            Extreme.Mathematics.Complex<T0> beta = Extreme.Mathematics.Complex<T0>.Zero;
            Extreme.Mathematics.Complex<T0> spike = Extreme.Mathematics.Complex<T0>.Zero;
            Extreme.Mathematics.Complex<T0> tau = Extreme.Mathematics.Complex<T0>.Zero;
            T0 magnitude = Extreme.Mathematics.Operations<T0>.Zero;
            T0 safeMax = Extreme.Mathematics.Operations<T0>.Zero;
            T0 safeMin = Extreme.Mathematics.Operations<T0>.Zero;
            T0 smallNum = Extreme.Mathematics.Operations<T0>.Zero;
            T0 ulp = Extreme.Mathematics.Operations<T0>.Zero;
            int i = 0;
            int first = 0;
            int last = 0;
            int info = 0;
            int infoQr = 0;
            int j = 0;
            int windowWidth = 0;
            int column = 0;
            int blockLength = 0;
            int count = 0;
            int row = 0;
            int windowTop = 0;
            int top = 0;
            int workSize1 = 0; int workSize2 = 0; int optimalWorkSize = 0;
            int ldh = h.LeadingDimension;
            int ldv = v.LeadingDimension;
            int ldt = t.LeadingDimension;
            // The delegate is fetched once from d.ae.EB and stored in d.am, so later calls reuse
            // it instead of fetching it again.
            System.Func<Extreme.Mathematics.Complex<T0>, T0> cached;
            if ((cached = VE<T0>.d.am) == null) cached = VE<T0>.d.am = VE<T0>.d.ae.EB;
            System.Func<Extreme.Mathematics.Complex<T0>, T0> abs = cached;

            // The window never extends above kTop. For example, windowSize 10 with kTop 15 and
            // kBot 20 gives min(10, 6) = 6.
            windowWidth = System.Math.Min(windowSize, kBot - kTop + 1);
            // A window of one or two needs no helper workspace, so a size of 1 is reported.
            if (windowWidth <= 2) {
                optimalWorkSize = 1;
            } else {
                //Workspace query for the Hessenberg reduction:
                VE<T0>.O(windowWidth, 1, windowWidth - 1, t, work, work, -1, out info);
                // The helper is called with length -1, and its requirement is read back from the
                // real part of work[0]. This is the same convention this method follows for its
                // own query.
                workSize1 = Extreme.Mathematics.Operations<T0>.ToInt32.Invoke(work[0].Re);

                //Workspace query for applying the transformation:
                VE<T0>.V(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.TransposeOperation.None, windowWidth, windowWidth, 1, windowWidth - 1, t, work, v, work, -1, out info);
                workSize2 = Extreme.Mathematics.Operations<T0>.ToInt32.Invoke(work[0].Re);
                optimalWorkSize = windowWidth + System.Math.Max(workSize1, workSize2);
            }

            // Query mode returns after storing only the size. No matrix is touched and both counts
            // stay zero.
            if (lWork == -1) {
                work[0] = new Extreme.Mathematics.Complex<T0>(Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(optimalWorkSize), Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(0));
                return;
            }

            //Initialize
            undeflatedCount = 0;
            deflatedCount = 0;
            work[0] = Extreme.Mathematics.Complex<T0>.One;

            // An empty active block, or a window size below 1, returns with both counts zero and
            // work[0] set to 1.
            if (kTop > kBot) {
                return;
            }

            if (windowSize < 1) {
                return;
            }

            //Machine constants;
            safeMin = VE<T0>.cc('S');
            safeMax = Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.One, safeMin);
            VE<T0>.O(ref safeMin, ref safeMax);
            ulp = VE<T0>.cc('P');
            // smallNum is safeMin times n/ulp. It is the absolute floor used in every deflation
            // test below.
            smallNum = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(safeMin, Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(n), ulp));
            windowWidth = System.Math.Min(windowSize, kBot - kTop + 1);
            // kTop and kBot are 1-based, while windowTop is the 0-based first row of the window.
            // With kBot 20 and width 6, windowTop is 14, which is row 15 in 1-based terms and so
            // equals kTop.
            windowTop = kBot - windowWidth;
            if (windowTop + 1 == kTop) {
                // When the window starts at kTop, nothing couples it to the rows above, so spike
                // is zero.
                spike = Extreme.Mathematics.Complex<T0>.Zero;
            } else {
                // Otherwise spike is the subdiagonal entry just left of the window's top-left
                // element.
                spike = h[windowTop, windowTop - 1];
            }



            // This is the one-by-one window case: the single diagonal entry is the shift, and only
            // spike can deflate it.
            if (kBot == windowTop + 1) {

                shifts[windowTop] = h[windowTop, windowTop];
                undeflatedCount = 1;
                deflatedCount = 0;

                //Test for deflation:
                if (Extreme.Mathematics.Operations<T0>.LessThanOrEqual.Invoke(abs(spike), Extreme.Mathematics.Math<T0>.Max(smallNum, Extreme.Mathematics.Operations<T0>.Multiply.Invoke(ulp, abs(h[windowTop, windowTop]))))) {
                    undeflatedCount = 0;
                    deflatedCount = 1;
                    // The coupling entry is cleared only if it exists inside the active block,
                    // meaning the window is not at kTop.
                    if (windowTop + 1 > kTop) {
                        h[windowTop, windowTop - 1] = Extreme.Mathematics.Complex<T0>.Zero;
                    }
                }
                work[0] = Extreme.Mathematics.Complex<T0>.One;
                return;
            }

            VE<T0>.O(Extreme.Mathematics.MatrixTriangle.Upper, windowWidth, windowWidth, h.From(windowTop, windowTop), t);
            // A stride of ldh + 1 steps one row down and one column right, so this walks the
            // window's subdiagonal into t's subdiagonal.
            operations.Copy(windowWidth - 1, h.VectorFrom(windowTop + 1, windowTop, ldh + 1), t.VectorFrom(1, 0, ldt + 1));
            VE<T0>.O(Extreme.Mathematics.MatrixTriangle.Both, windowWidth, windowWidth, Extreme.Mathematics.Complex<T0>.Zero, Extreme.Mathematics.Complex<T0>.One, v);

            VE<T0>.O(true, true, windowWidth, 1, windowWidth, t, shifts.From(windowTop), 1, windowWidth, v, out infoQr);
            // undeflatedCount starts at the full width and shrinks by one for each entry that
            // passes the test below.
            undeflatedCount = windowWidth;

            // The loop runs windowWidth - infoQr times. last is a 1-based target position that
            // moves down as entries fail the test.
            last = infoQr + 1;
            count = infoQr + 1;

            while (count <= windowWidth) {
                // The entry tested is always the last undeflated diagonal element of t, at index
                // undeflatedCount - 1.
                magnitude = abs(t[undeflatedCount - 1, undeflatedCount - 1]);
                // A zero diagonal would leave only smallNum as the threshold, so abs(spike) is
                // used as the scale instead.
                if (Extreme.Mathematics.Operations<T0>.EqualTo.Invoke(magnitude, Extreme.Mathematics.Operations<T0>.Zero)) {
                    magnitude = abs(spike);
                }

                //Test for deflation:
                if (Extreme.Mathematics.Operations<T0>.LessThanOrEqual.Invoke((Extreme.Mathematics.Operations<T0>.Multiply.Invoke(abs(spike), abs(v[0, undeflatedCount - 1]))), Extreme.Mathematics.Math<T0>.Max(smallNum, Extreme.Mathematics.Operations<T0>.Multiply.Invoke(ulp, magnitude)))) {
                    undeflatedCount = undeflatedCount - 1;
                } else {
                    // A failed test keeps the entry. Its 1-based position first + 1 and the target
                    // last go to the helper, and last then moves on by one.
                    first = undeflatedCount - 1;
                    VE<T0>.O('V', windowWidth, t, v, first + 1, last, out info);
                    last = last + 1;
                }

                count = count + 1;
            }

            if (undeflatedCount == 0) {
                spike = Extreme.Mathematics.Complex<T0>.Zero;
            }

            //Sort the eigenvalues
            if (undeflatedCount < windowWidth) {
                i = infoQr;
                while (i < undeflatedCount) {
                    first = i;
                    j = i + 1;
                    while (j < undeflatedCount) {
                        if (Extreme.Mathematics.Operations<T0>.GreaterThan.Invoke(abs(t[j, j]), abs(t[first, first]))) {
                            first = j;
                        }
                        j = j + 1;
                    }

                    last = i + 1;
                    // The helper is called only when the largest entry is not already at position
                    // i. Both positions are passed 1-based.
                    if (first + 1 != last) {
                        VE<T0>.O('V', windowWidth, t, v, first + 1, last, out info);
                    }

                    i = i + 1;
                }
            }

            // The diagonal of t, from infoQr to the end of the window, is reported as shifts
            // starting at row windowTop + infoQr.
            i = infoQr;
            while (i < windowWidth) {
                shifts[windowTop + i] = t[i, i];
                i = i + 1;
            }

            // If nothing deflated and spike is nonzero, h and z are left unchanged. Only shifts
            // and the counts are reported.
            if (undeflatedCount < windowWidth || spike == Extreme.Mathematics.Complex<T0>.Zero) {
                if (undeflatedCount > 1) {
                    if (spike != Extreme.Mathematics.Complex<T0>.Zero) {
                        // A stride of ldv walks row 0 of v, so work receives the conjugated
                        // first-row entries of the undeflated columns.
                        operations.Copy(undeflatedCount, v.VectorFrom(0, 0, ldv), (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work);
                        i = 0;
                        while (i < undeflatedCount) {
                            work[i] = Extreme.Mathematics.Complex<T0>.Conjugate(work[i]);
                            i = i + 1;
                        }

                        beta = work[0];
                        VE<T0>.V(undeflatedCount, ref beta, (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work.From(1), out tau);
                        work[0] = Extreme.Mathematics.Complex<T0>.One;

                        VE<T0>.O(Extreme.Mathematics.MatrixTriangle.Lower, windowWidth - 2, windowWidth - 2, Extreme.Mathematics.Complex<T0>.Zero, Extreme.Mathematics.Complex<T0>.Zero, t.From(2, 0));
                        // t is updated from the left over its first undeflatedCount rows and from
                        // the right over the same columns. v receives the right update across all
                        // its rows. All three use scratch after the first windowWidth entries of
                        // work.
                        VE<T0>.O(Extreme.Mathematics.MatrixOperationSide.Left, undeflatedCount, windowWidth, (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work, Extreme.Mathematics.Complex<T0>.Conjugate(tau), t, work.From(windowWidth));
                        VE<T0>.O(Extreme.Mathematics.MatrixOperationSide.Right, undeflatedCount, undeflatedCount, (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work, tau, t, work.From(windowWidth));
                        VE<T0>.O(Extreme.Mathematics.MatrixOperationSide.Right, windowWidth, undeflatedCount, (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work, tau, v, work.From(windowWidth));
                        // The size passed is lWork - windowWidth because the front of work still
                        // holds the vector and tau.
                        VE<T0>.O(windowWidth, 1, undeflatedCount, t, work, work.From(windowWidth), lWork - windowWidth, out info);
                    }
                }

                if (windowTop + 1 > 1) {
                    // Only when the window is not at row 0 does the entry left of the window get
                    // spike scaled by v[0,0]. This keeps the coupling consistent with the updated
                    // v.
                    h[windowTop, windowTop - 1] = Extreme.Mathematics.Complex<T0>.ConjugateMultiply(v[0, 0], spike);
                }

                // t now goes back into the window of h, and its subdiagonal follows through the
                // same ldt + 1 and ldh + 1 diagonal strides.
                VE<T0>.O(Extreme.Mathematics.MatrixTriangle.Upper, windowWidth, windowWidth, t, h.From(windowTop, windowTop));
                operations.Copy(windowWidth - 1, t.VectorFrom(1, 0, ldt + 1), h.VectorFrom(windowTop + 1, windowTop, ldh + 1));
                if (undeflatedCount > 1) {
                    //Multiply transformations:
                    if (spike != Extreme.Mathematics.Complex<T0>.Zero) {
                        VE<T0>.V(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.TransposeOperation.None, windowWidth, undeflatedCount, 1, undeflatedCount, t, work, v, work.From(windowWidth), lWork - windowWidth, out info);
                    }
                }

                //Accumulate updates outside the deflation window:
                if (wantT) {
                    // With wantT set, the rows above the window are updated from row 1. Otherwise
                    // they are updated only from kTop, in 1-based terms.
                    top = 1;
                } else {
                    top = kTop;
                }

                row = top - 1;
                // Rows are handled in blocks of nv. For example, top 1, windowTop 14 and nv 5 give
                // row starts 0, 5 and 10 with lengths 5, 5 and 4, covering rows 0 to 13.
                while (nv > 0 ? row <= windowTop - 1 : row >= windowTop - 1) {
                    blockLength = System.Math.Min(nv, windowTop - row);
                    operations.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, blockLength, windowWidth, windowWidth, Extreme.Mathematics.Complex<T0>.One, h.From(row, windowTop), v, Extreme.Mathematics.Complex<T0>.Zero, wv);
                    VE<T0>.O(Extreme.Mathematics.MatrixTriangle.Both, blockLength, windowWidth, wv, h.From(row, windowTop));

                    row += nv;
                }

                if (wantT) {
                    // kBot, used as a 0-based index, is the first column right of the window.
                    // Columns up to n - 1 are processed in blocks of nh.
                    column = kBot;
                    while (nh > 0 ? column <= n - 1 : column >= n - 1) {
                        blockLength = System.Math.Min(nh, n - column);
                        operations.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.TransposeOperation.None, windowWidth, blockLength, windowWidth, Extreme.Mathematics.Complex<T0>.One, v, h.From(windowTop, column), Extreme.Mathematics.Complex<T0>.Zero, t);
                        VE<T0>.O(Extreme.Mathematics.MatrixTriangle.Both, windowWidth, blockLength, t, h.From(windowTop, column));

                        column += nh;
                    }
                }

                if (wantZ) {
                    // iLoZ and iHiZ are 1-based, so rows iLoZ - 1 to iHiZ - 1 of z are updated in
                    // blocks of nv, using wv as with h.
                    row = iLoZ - 1;
                    while (nv > 0 ? row <= iHiZ - 1 : row >= iHiZ - 1) {
                        blockLength = System.Math.Min(nv, iHiZ - row);
                        operations.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, blockLength, windowWidth, windowWidth, Extreme.Mathematics.Complex<T0>.One, z.From(row, windowTop), v, Extreme.Mathematics.Complex<T0>.Zero, wv);
                        VE<T0>.O(Extreme.Mathematics.MatrixTriangle.Both, blockLength, windowWidth, wv, z.From(row, windowTop));

                        row += nv;
                    }
                }

            }


            // For example, width 6, undeflatedCount 4 and infoQr 1 give 2 deflated and 3
            // undeflated. Entries before infoQr are excluded from the undeflated count.
            deflatedCount = windowWidth - undeflatedCount;
            undeflatedCount = undeflatedCount - infoQr;
            //
            work[0] = new Extreme.Mathematics.Complex<T0>(Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(optimalWorkSize), Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(0));
        }


        /// <summary>
        /// Computes a scalar multiple of the first column of (H - s1*I)*(H - s2*I)
        /// for a 2-by-2 or 3-by-3 complex matrix H.
        /// </summary>
        public static void V(int size, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> h, Extreme.Mathematics.Complex<T0> s1, Extreme.Mathematics.Complex<T0> s2, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> result) {
            Extreme.Mathematics.Complex<T0> h21s = Extreme.Mathematics.Complex<T0>.Zero;
            Extreme.Mathematics.Complex<T0> h31s = Extreme.Mathematics.Complex<T0>.Zero;
            T0 scale;
            System.Func<Extreme.Mathematics.Complex<T0>, T0> cached;
            // The delegate is fetched once from d.ae.FB and kept in d.an, the same way as abs in
            // O.
            if ((cached = VE<T0>.d.an) == null) cached = VE<T0>.d.an = VE<T0>.d.ae.FB;
            System.Func<Extreme.Mathematics.Complex<T0>, T0> abs1 = cached;
            // Every entry of the result is divided by scale, which limits the size of the
            // intermediate products. For example, take h = [[2,1],[3,4]] with s1 = s2 = 0, and
            // suppose abs1 gives 2 and 3, so scale is 5. Then h21s is 0.6, result[0] is 0.6 + 2 *
            // 0.4 = 1.4 and result[1] is 0.6 * 6 = 3.6. That is the first column of H squared, [7,
            // 18], divided by 5.
            if (size == 2) {
                //
                scale = Extreme.Mathematics.Operations<T0>.Add.Invoke(abs1(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(h[0, 0], s2)), abs1(h[1, 0]));
                // A zero scale would make every division undefined, so a zero vector is returned
                // instead.
                if (Extreme.Mathematics.Operations<T0>.EqualTo.Invoke(scale, Extreme.Mathematics.Operations<T0>.Zero)) {
                    result[0] = Extreme.Mathematics.Complex<T0>.Zero;
                    result[1] = Extreme.Mathematics.Complex<T0>.Zero;
                    return;
                }

                h21s = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Divide.Invoke(h[1, 0], (Extreme.Mathematics.Complex<T0>)scale);
                result[0] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Add.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply.Invoke(h21s, h[0, 1]), Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(h[0, 0], s1), Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Divide.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(h[0, 0], s2), (Extreme.Mathematics.Complex<T0>)scale)));
                result[1] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply.Invoke(h21s, Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Add.Invoke(h[0, 0], h[1, 1]), s1), s2));
                return;
            }

            // The three-by-three case adds abs1(h[2,0]) to the scale. The third row then
            // contributes through h31s in each entry.
            scale = Extreme.Mathematics.Operations<T0>.Add.Invoke(Extreme.Mathematics.Operations<T0>.Add.Invoke(abs1(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(h[0, 0], s2)), abs1(h[1, 0])), abs1(h[2, 0]));
            if (scale == Extreme.Mathematics.Complex<T0>.Zero) {
                result[0] = Extreme.Mathematics.Complex<T0>.Zero;
                result[1] = Extreme.Mathematics.Complex<T0>.Zero;
                result[2] = Extreme.Mathematics.Complex<T0>.Zero;
                return;
            }

            h21s = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Divide.Invoke(h[1, 0], (Extreme.Mathematics.Complex<T0>)scale);
            h31s = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Divide.Invoke(h[2, 0], (Extreme.Mathematics.Complex<T0>)scale);
            // This follows the same pattern as the two-by-two formula, plus the term h[0,2] * h31s
            // coming from the third column of row 0.
            result[0] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Add.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Add.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(h[0, 0], s1), Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Divide.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(h[0, 0], s2), (Extreme.Mathematics.Complex<T0>)scale)), Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply.Invoke(h[0, 1], h21s)), Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply.Invoke(h[0, 2], h31s));
            result[1] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Add.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply.Invoke(h21s, Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Add.Invoke(h[0, 0], h[1, 1]), s1), s2)), Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply.Invoke(h[1, 2], h31s));
            // The third entry mirrors the second, using h[2,2] on the diagonal and h[2,1] for the
            // cross term.
            result[2] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Add.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply.Invoke(h31s, Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Add.Invoke(h[0, 0], h[2, 2]), s1), s2)), Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply.Invoke(h21s, h[2, 1]));
        }
    }
}
