/*
 * Runs one bulge-chasing sweep over rows and columns BB..CB of GB. Shift entries from EB and FB
 * are taken two at a time. Each pair starts a bulge whose three-entry reflector is kept in one
 * column of KB, and every krcol step moves all active bulges one column down the subdiagonal. Work
 * runs in windows of kdu columns starting at incol; inside a window, reflectors are applied from
 * the left to GB columns, from the right to GB rows, and either into LB or straight to JB rows
 * HB..IB. After each step small subdiagonal entries are zeroed and the row below each bulge is
 * filled in. When LB is used, each window ends by applying it in chunks to the rest of GB and JB,
 * with PB and NB as workspace.
 */
using System;
using System.Linq;

namespace A
{
    internal partial class VE<T0>
    {
        /// <summary>
        /// BB and CB serve as 1-based bounds, so 1-based position m is GB index m-1; k below is a
        /// 0-based column whose 1-based number is krcol+3*bulge. DB counts the EB and FB entries
        /// and Z picks the update mode. When set, O widens GB updates out to AB columns and up to
        /// row 1, and V enables updates of JB rows HB..IB. KB holds one reflector per bulge, one
        /// per column.
        /// </summary>
        public static void O(bool O, bool V, int Z, int AB, int BB, int CB, int DB, Extreme.Collections.Array1D<T0> EB, Extreme.Collections.Array1D<T0> FB, Extreme.Collections.Array2D<T0> GB, int HB, int IB, Extreme.Collections.Array2D<T0> JB, Extreme.Collections.Array2D<T0> KB, Extreme.Collections.Array2D<T0> LB, int MB, Extreme.Collections.Array2D<T0> NB, int OB, Extreme.Collections.Array2D<T0> PB)
        {
            // Provider of the general and triangular block multiplies, used only in the
            // end-of-window updates.
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<T0> linearAlgebra = Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra;

            T0 alpha = Extreme.Mathematics.Operations<T0>.Zero, beta = Extreme.Mathematics.Operations<T0>.Zero, safeMin = Extreme.Mathematics.Operations<T0>.Zero, safeMax = Extreme.Mathematics.Operations<T0>.Zero, smallNum = Extreme.Mathematics.Operations<T0>.Zero, refSum = Extreme.Mathematics.Operations<T0>.Zero, swap = Extreme.Mathematics.Operations<T0>.Zero, ulp = Extreme.Mathematics.Operations<T0>.Zero;
            T0 neighborSum = Extreme.Mathematics.Operations<T0>.Zero, offDiagMax = Extreme.Mathematics.Operations<T0>.Zero, offDiagMin = Extreme.Mathematics.Operations<T0>.Zero, diagMax = Extreme.Mathematics.Operations<T0>.Zero, diagMin = Extreme.Mathematics.Operations<T0>.Zero, scaleSum = Extreme.Mathematics.Operations<T0>.Zero, product = Extreme.Mathematics.Operations<T0>.Zero;
            int i = 0, halfSize = 0, fullCols = 0, leftSize = 0, fullRows = 0, upperSize = 0, copySize = 0, incol = 0, j = 0, jbot = 0, jcol = 0, len = 0, jrow = 0, jtop = 0, k = 0, k1 = 0, kdu = 0, kms = 0, krcol = 0, bulge = 0, partialBulge = 0, lastBulge = 0, endBulge = 0, startBulge = 0, firstBulge = 0, bulgeCount = 0, ndcol = 0, shiftCount = 0, span = 0;
            bool accumulate = false, blockAccumulate = false, hasPartialBulge = false;
            // Scratch space for a candidate reflector in the collapsed-bulge branch, kept apart
            // from KB so that a rejected candidate leaves the stored reflector as it was.
            Extreme.Collections.Array1D<T0> reflector = new Extreme.Collections.Array1D<T0>(3);

            // With fewer than two shift entries no pair can form a bulge, so GB is left unchanged.
            if (DB < 2) {
                return;
            }

            // A block with one row or none (BB >= CB) has no subdiagonal to chase along.
            if (BB >= CB) {
                return;
            }

            // Walks EB and FB in steps of two. Whenever FB[i] and FB[i+1] are not negatives of
            // each other, entries i, i+1 and i+2 of both arrays are rotated left by one. The bound
            // DB-2 keeps i+2 in range.
            for (i = 0; i < DB - 2; i += 2)
            {
                if (Extreme.Mathematics.Operations<T0>.NotEqualTo(FB[i], Extreme.Mathematics.Operations<T0>.Negate(FB[i + 1])))
                {
                    swap = EB[i];
                    EB[i] = EB[i + 1];
                    EB[i + 1] = EB[i + 2];
                    EB[i + 2] = swap;
                    swap = FB[i];
                    FB[i] = FB[i + 1];
                    FB[i + 1] = FB[i + 1 + 1];
                    FB[i + 1 + 1] = swap;
                }
            }

            // Only an even count is used: DB = 7 gives shiftCount = 6, so the last entry is left
            // out.
            shiftCount = DB - DB % 2;
            safeMin = VE<T0>.cc('S');
            safeMax = Extreme.Mathematics.Operations<T0>.Divide(Extreme.Mathematics.Operations<T0>.One, safeMin);
            VE<T0>.O(ref safeMin, ref safeMax);
            ulp = VE<T0>.cc('P');
            // smallNum scales safeMin by AB/ulp and is the absolute floor in the subdiagonal tests
            // further down.
            smallNum = Extreme.Mathematics.Operations<T0>.Multiply(safeMin, Extreme.Mathematics.Operations<T0>.Divide(Extreme.Mathematics.Operations<T0>.FromInt32(AB), ulp));

            // Z of 1 or 2 sends every reflector into LB instead of JB and limits the in-window
            // updates. Z of 2 with at least four shifts also allows the structured block update at
            // the end of a window.
            accumulate = Z == 1 || Z == 2;
            blockAccumulate = shiftCount > 2 && Z == 2;
            if (BB + 2 <= CB)
            {
                // Clears 1-based H(BB+2, BB), two rows below the diagonal, so the first bulge
                // starts from a clean column; this is skipped when the block has fewer than three
                // rows.
                GB[BB + 1, BB - 1] = Extreme.Mathematics.Operations<T0>.Zero;
            }

            bulgeCount = shiftCount / 2;

            // For shiftCount = 6: bulgeCount = 3 and kdu = 6*3-3 = 15. incol starts at
            // 3*(1-3)+BB-1 = BB-7 and advances by 3*3-2 = 7 per window.
            kdu = 6 * bulgeCount - 3;
            incol = 3 * (1 - bulgeCount) + BB - 1;
            // DB >= 2 makes bulgeCount at least 1, so the step is positive and the loop runs while
            // incol <= CB-2. incol starts before BB so that bulges enter at the top one by one.
            while ((3 * bulgeCount - 2 > 0) ? (incol <= CB - 2) : (incol >= CB - 2))
            {
                // ndcol is the last 1-based column of this window.
                ndcol = incol + kdu;

                if (accumulate)
                {
                    // LB is passed to O with Zero and One at the start of every window, before any
                    // reflector goes into it, so it collects only this window's reflectors,
                    // indexed relative to incol.
                    VE<T0>.O(Extreme.Mathematics.MatrixTriangle.Both, kdu, kdu, Extreme.Mathematics.Operations<T0>.Zero, Extreme.Mathematics.Operations<T0>.One, LB);
                }
                krcol = incol;
                // Each krcol step moves every active bulge down one column; a window covers
                // 3*bulgeCount-2 steps, the same amount incol later advances.
                while (krcol <= Math.Min(incol + 3 * bulgeCount - 3, CB - 2))
                {
                    // firstBulge..lastBulge (1-based) are the bulges active at this krcol. A bulge
                    // b with krcol+3*(b-1) left of BB-1 has not entered yet, and bulges past
                    // (CB-krcol)/3 have left. Example: krcol = BB-7 gives firstBulge = 8/3+1 = 3,
                    // so the last bulge enters first.
                    firstBulge = Math.Max(1, (BB - krcol - -1) / 3 + 1);
                    lastBulge = Math.Min(bulgeCount, (CB - krcol) / 3);
                    partialBulge = lastBulge;
                    // The bulge just past lastBulge has only two rows left when its column sits at
                    // CB-2. Example: CB = 20, krcol = 12, bulgeCount = 3 gives lastBulge = min(3,
                    // 8/3) = 2 and 12+6 = 18 = CB-2, so bulge index 2 gets a two-entry reflector
                    // at 0-based column 17.
                    hasPartialBulge = lastBulge < bulgeCount && krcol + 3 * partialBulge == CB - 2;

                    bulge = firstBulge - 1;
                    for (; bulge < lastBulge; bulge++)
                    {
                        // k is the 0-based column just left of the bulge; its rows k+1..k+3 are
                        // the entries the reflector acts on.
                        k = krcol + 3 * bulge - 1;
                        // Top edge (column k is 1-based BB-1): the reflector column is produced by
                        // Z from the submatrix at BB-1 and this bulge's EB/FB pair. Nothing is
                        // written into GB here; the result is kept only in KB.
                        if (k + 1 == BB - 1)
                        {
                            VE<T0>.Z(3, GB.From(BB - 1, BB - 1), EB[2 * (bulge + 1) - 2], FB[2 * (bulge + 1) - 2], EB[2 * (bulge + 1) - 1], FB[2 * (bulge + 1) - 1], KB.Column(bulge));
                            alpha = KB[0, bulge];

                            VE<T0>.O(3, ref alpha, (Extreme.Collections.ArraySlice<T0>)KB.ColumnFrom(1, bulge), out KB.Values[KB.GetIndex(0, bulge)]);
                        }
                        else
                        {
                            // Interior case: the reflector is built from the three entries of
                            // column k below the diagonal, with beta holding the leading one, and
                            // O leaving its result in KB[0, bulge].
                            beta = GB[k + 1, k];
                            KB[1, bulge] = GB[k + 2, k];
                            KB[2, bulge] = GB[k + 3, k];
                            VE<T0>.O(3, ref beta, (Extreme.Collections.ArraySlice<T0>)KB.ColumnFrom(1, bulge), out KB.Values[KB.GetIndex(0, bulge)]);

                            // The new reflector is kept as it is unless the bulge has collapsed:
                            // GB[k+3,k] and GB[k+3,k+1] both zero while GB[k+3,k+2] is not. In the
                            // normal case column k becomes beta followed by two zeros.
                            if (Extreme.Mathematics.Operations<T0>.NotEqualTo(GB[k + 3, k], Extreme.Mathematics.Operations<T0>.Zero) || Extreme.Mathematics.Operations<T0>.NotEqualTo(GB[k + 3, k + 1], Extreme.Mathematics.Operations<T0>.Zero) || Extreme.Mathematics.Operations<T0>.EqualTo(GB[k + 3, k + 2], Extreme.Mathematics.Operations<T0>.Zero))
                            {
                                GB[k + 1, k] = beta;
                                GB[k + 2, k] = Extreme.Mathematics.Operations<T0>.Zero;
                                GB[k + 3, k] = Extreme.Mathematics.Operations<T0>.Zero;
                            }
                            else
                            {

                                // Collapsed bulge: a fresh candidate is built in the scratch
                                // reflector from the shift pair and the submatrix at k+1, in the
                                // same way as at the top edge.
                                VE<T0>.Z(3, GB.From(k + 1, k + 1), EB[2 * (bulge + 1) - 2], FB[2 * (bulge + 1) - 2], EB[2 * (bulge + 1) - 1], FB[2 * (bulge + 1) - 1], reflector);

                                alpha = reflector[0];

                                VE<T0>.O(3, ref alpha, reflector.From(1, 1), out reflector.Values[reflector.GetIndex(0)]);

                                // Applies the candidate to column k from the left; GB[k+3,k] is
                                // zero in this branch, so its term is left out.
                                refSum = Extreme.Mathematics.Operations<T0>.Multiply(reflector[0], Extreme.Mathematics.Operations<T0>.Add(GB[k + 1, k], Extreme.Mathematics.Operations<T0>.Multiply(reflector[1], GB[k + 2, k])));

                                // The candidate is rejected if the entries it would leave in rows
                                // k+2 and k+3 of column k exceed ulp times the summed magnitudes
                                // of GB[k,k], GB[k+1,k+1] and GB[k+2,k+2]. The original reflector
                                // and beta then stay.
                                if (Extreme.Mathematics.Operations<T0>.GreaterThan(Extreme.Mathematics.Operations<T0>.Add(Extreme.Mathematics.Operations<T0>.Abs(Extreme.Mathematics.Operations<T0>.Subtract(GB[k + 2, k], Extreme.Mathematics.Operations<T0>.Multiply(refSum, reflector[1]))), Extreme.Mathematics.Operations<T0>.Abs(Extreme.Mathematics.Operations<T0>.Multiply(refSum, reflector[2]))), Extreme.Mathematics.Operations<T0>.Multiply(ulp, Extreme.Mathematics.Operations<T0>.Add(Extreme.Mathematics.Operations<T0>.Add(Extreme.Mathematics.Operations<T0>.Abs(GB[k, k]), Extreme.Mathematics.Operations<T0>.Abs(GB[k + 1, k + 1])), Extreme.Mathematics.Operations<T0>.Abs(GB[k + 2, k + 2])))))
                                {
                                    GB[k + 1, k] = beta;
                                    GB[k + 2, k] = Extreme.Mathematics.Operations<T0>.Zero;
                                    GB[k + 3, k] = Extreme.Mathematics.Operations<T0>.Zero;
                                }
                                else
                                {
                                    // Accepted: column k takes the candidate's result with the
                                    // entries below it zeroed, and the candidate replaces KB's
                                    // column, so all later applications use it.
                                    GB[k + 1, k] = Extreme.Mathematics.Operations<T0>.Subtract(GB[k + 1, k], refSum);
                                    GB[k + 2, k] = Extreme.Mathematics.Operations<T0>.Zero;
                                    GB[k + 3, k] = Extreme.Mathematics.Operations<T0>.Zero;
                                    KB[0, bulge] = reflector[0];
                                    KB[1, bulge] = reflector[1];
                                    KB[2, bulge] = reflector[2];
                                }
                            }
                        }
                    }

                    // Two-row reflector for the partial bulge, built from Z at the top edge or
                    // from GB[k+1,k] and GB[k+2,k] otherwise. Only KB[0] and KB[1] of its column
                    // are set and read.
                    k = krcol + 3 * partialBulge - 1;
                    if (hasPartialBulge)
                    {
                        if (k + 1 == BB - 1)
                        {
                            VE<T0>.Z(2, GB.From(k + 1, k + 1), EB[2 * (partialBulge + 1) - 2], FB[2 * (partialBulge + 1) - 2], EB[2 * (partialBulge + 1) - 1], FB[2 * (partialBulge + 1) - 1], KB.Column(partialBulge));
                            beta = KB[0, partialBulge];
                            VE<T0>.O(2, ref beta, (Extreme.Collections.ArraySlice<T0>)KB.ColumnFrom(1, partialBulge), out KB.Values[KB.GetIndex(0, partialBulge)]);
                        }
                        else
                        {
                            beta = GB[k + 1, k];
                            KB[1, partialBulge] = GB[k + 2, k];
                            VE<T0>.O(2, ref beta, (Extreme.Collections.ArraySlice<T0>)KB.ColumnFrom(1, partialBulge), out KB.Values[KB.GetIndex(0, partialBulge)]);
                            GB[k + 1, k] = beta;
                            GB[k + 2, k] = Extreme.Mathematics.Operations<T0>.Zero;
                        }
                    }


                    // Exclusive 0-based end of the left updates. With accumulation it stops at the
                    // window end, because LB covers the rest later; otherwise it runs to AB when O
                    // is set, or else to CB.
                    if (accumulate)
                    {
                        jbot = Math.Min(ndcol, CB);
                    }
                    else
                        if (O)
                        {
                            jbot = AB;
                        }
                        else
                        {
                            jbot = CB;
                        }

                    // Left updates start at column max(BB,krcol)-1. endBulge limits column j to
                    // bulges whose column k lies left of j, because column k already holds beta
                    // and zeros.
                    j = Math.Max(BB, krcol) - 1;
                    while (j < jbot)
                    {
                        Extreme.Collections.Array1D<T0> column = GB.Column(j);
                        endBulge = Math.Min(lastBulge, (j - krcol + 3) / 3);
                        bulge = firstBulge - 1;
                        for (; bulge < endBulge; bulge++)
                        {
                            k = krcol + 3 * bulge - 1;
                            // KB[0,b] acts as the scale and KB[1,b], KB[2,b] as the trailing
                            // entries of a vector whose leading entry is implicitly 1.
                            refSum = Extreme.Mathematics.Operations<T0>.Multiply(KB[0, bulge], Extreme.Mathematics.Operations<T0>.Add(Extreme.Mathematics.Operations<T0>.Add(column[k + 1], Extreme.Mathematics.Operations<T0>.Multiply(KB[1, bulge], column[k + 2])), Extreme.Mathematics.Operations<T0>.Multiply(KB[2, bulge], column[k + 3])));

                            column[k + 1] = Extreme.Mathematics.Operations<T0>.Subtract(column[k + 1], refSum);
                            column[k + 2] = Extreme.Mathematics.Operations<T0>.Subtract(column[k + 2], Extreme.Mathematics.Operations<T0>.Multiply(refSum, KB[1, bulge]));
                            column[k + 3] = Extreme.Mathematics.Operations<T0>.Subtract(column[k + 3], Extreme.Mathematics.Operations<T0>.Multiply(refSum, KB[2, bulge]));
                        }

                        j++;
                    }

                    k = krcol + 3 * partialBulge - 1;
                    if (hasPartialBulge)
                    {
                        // Partial bulge: the left update starts at column k+1 (or BB-1 if that is
                        // later) and touches only rows k+1 and k+2.
                        j = Math.Max(k + 2, BB) - 1;
                        while (j < jbot)
                        {

                            refSum = Extreme.Mathematics.Operations<T0>.Multiply(KB[0, partialBulge], Extreme.Mathematics.Operations<T0>.Add(GB[k + 1, j], Extreme.Mathematics.Operations<T0>.Multiply(KB[1, partialBulge], GB[k + 2, j])));
                            GB[k + 1, j] = Extreme.Mathematics.Operations<T0>.Subtract(GB[k + 1, j], refSum);
                            GB[k + 2, j] = Extreme.Mathematics.Operations<T0>.Subtract(GB[k + 2, j], Extreme.Mathematics.Operations<T0>.Multiply(refSum, KB[1, partialBulge]));

                            j++;
                        }
                    }

                    // First 1-based row of the right updates. Inside a window it starts at
                    // max(BB,incol), leaving the rows above for the block update; otherwise it
                    // starts at row 1 when O is set, or else at BB.
                    if (accumulate)
                    {
                        jtop = Math.Max(BB, incol);
                    }
                    else
                        if (O)
                        {
                            jtop = 1;
                        }
                        else
                        {
                            jtop = BB;
                        }

                    bulge = firstBulge - 1;
                    for (; bulge < lastBulge; bulge++)
                    {
                        Extreme.Collections.Array1D<T0> bulgeReflector = KB.Column(bulge);
                        // A zero scale makes the reflector the identity, so its right-side and
                        // accumulation updates are skipped.
                        if (Extreme.Mathematics.Operations<T0>.NotEqualTo(KB[0, bulge], Extreme.Mathematics.Operations<T0>.Zero))
                        {
                            k = krcol + 3 * bulge - 1;
                            j = jtop - 1;

                            // Rows stop at min(CB, k+4) exclusive, since below that the three
                            // affected columns are still zero.
                            while (j < Math.Min(CB, k + 4))
                            {
                                refSum = Extreme.Mathematics.Operations<T0>.Multiply(bulgeReflector[0], Extreme.Mathematics.Operations<T0>.Add(Extreme.Mathematics.Operations<T0>.Add(GB[j, k + 1], Extreme.Mathematics.Operations<T0>.Multiply(bulgeReflector[1], GB[j, k + 2])), Extreme.Mathematics.Operations<T0>.Multiply(bulgeReflector[2], GB[j, k + 3])));

                                GB[j, k + 1] = Extreme.Mathematics.Operations<T0>.Subtract(GB[j, k + 1], refSum);
                                GB[j, k + 2] = Extreme.Mathematics.Operations<T0>.Subtract(GB[j, k + 2], Extreme.Mathematics.Operations<T0>.Multiply(refSum, bulgeReflector[1]));
                                GB[j, k + 3] = Extreme.Mathematics.Operations<T0>.Subtract(GB[j, k + 3], Extreme.Mathematics.Operations<T0>.Multiply(refSum, bulgeReflector[2]));

                                j++;
                            }

                            if (accumulate)
                            {
                                // kms is the reflector's first column inside LB. LB rows before
                                // max(1,BB-incol)-1 correspond to positions above BB and are not
                                // touched.
                                kms = k - incol + 1;
                                j = Math.Max(1, BB - incol) - 1;
                                for (; j < kdu; j++)
                                {
                                    refSum = Extreme.Mathematics.Operations<T0>.Multiply(bulgeReflector[0], Extreme.Mathematics.Operations<T0>.Add(Extreme.Mathematics.Operations<T0>.Add(LB[j, kms], Extreme.Mathematics.Operations<T0>.Multiply(bulgeReflector[1], LB[j, kms + 1])), Extreme.Mathematics.Operations<T0>.Multiply(bulgeReflector[2], LB[j, kms + 2])));
                                    LB[j, kms] = Extreme.Mathematics.Operations<T0>.Subtract(LB[j, kms], refSum);
                                    LB[j, kms + 1] = Extreme.Mathematics.Operations<T0>.Subtract(LB[j, kms + 1], Extreme.Mathematics.Operations<T0>.Multiply(refSum, bulgeReflector[1]));
                                    LB[j, kms + 2] = Extreme.Mathematics.Operations<T0>.Subtract(LB[j, kms + 2], Extreme.Mathematics.Operations<T0>.Multiply(refSum, bulgeReflector[2]));
                                }
                            }
                            else
                                if (V)
                                {
                                    // Without accumulation, JB rows HB..IB (1-based) are updated
                                    // directly, one reflector at a time.
                                    j = HB - 1;
                                    for (; j < IB; j++)
                                    {
                                        refSum = Extreme.Mathematics.Operations<T0>.Multiply(bulgeReflector[0], Extreme.Mathematics.Operations<T0>.Add(Extreme.Mathematics.Operations<T0>.Add(JB[j, k + 1], Extreme.Mathematics.Operations<T0>.Multiply(bulgeReflector[1], JB[j, k + 2])), Extreme.Mathematics.Operations<T0>.Multiply(bulgeReflector[2], JB[j, k + 3])));
                                        JB[j, k + 1] = Extreme.Mathematics.Operations<T0>.Subtract(JB[j, k + 1], refSum);
                                        JB[j, k + 2] = Extreme.Mathematics.Operations<T0>.Subtract(JB[j, k + 2], Extreme.Mathematics.Operations<T0>.Multiply(refSum, bulgeReflector[1]));
                                        JB[j, k + 3] = Extreme.Mathematics.Operations<T0>.Subtract(JB[j, k + 3], Extreme.Mathematics.Operations<T0>.Multiply(refSum, bulgeReflector[2]));
                                    }
                                }
                        }
                    }

                    k = krcol + 3 * partialBulge - 1;
                    if (hasPartialBulge)
                    {
                        if (Extreme.Mathematics.Operations<T0>.NotEqualTo(KB[0, partialBulge], Extreme.Mathematics.Operations<T0>.Zero))
                        {

                            j = jtop - 1;
                            while (j < Math.Min(CB, k + 4))
                            {
                                refSum = Extreme.Mathematics.Operations<T0>.Multiply(KB[0, partialBulge], Extreme.Mathematics.Operations<T0>.Add(GB[j, k + 1], Extreme.Mathematics.Operations<T0>.Multiply(KB[1, partialBulge], GB[j, k + 2])));
                                GB[j, k + 1] = Extreme.Mathematics.Operations<T0>.Subtract(GB[j, k + 1], refSum);
                                GB[j, k + 2] = Extreme.Mathematics.Operations<T0>.Subtract(GB[j, k + 2], Extreme.Mathematics.Operations<T0>.Multiply(refSum, KB[1, partialBulge]));
                                j++;
                            }

                            if (accumulate)
                            {
                                kms = k - incol + 1;
                                j = Math.Max(1, BB - incol) - 1;
                                for (; j < kdu; j++)
                                {
                                    refSum = Extreme.Mathematics.Operations<T0>.Multiply(KB[0, partialBulge], Extreme.Mathematics.Operations<T0>.Add(LB[j, kms], Extreme.Mathematics.Operations<T0>.Multiply(KB[1, partialBulge], LB[j, kms + 1])));
                                    LB[j, kms] = Extreme.Mathematics.Operations<T0>.Subtract(LB[j, kms], refSum);
                                    LB[j, kms + 1] = Extreme.Mathematics.Operations<T0>.Subtract(LB[j, kms + 1], Extreme.Mathematics.Operations<T0>.Multiply(refSum, KB[1, partialBulge]));
                                }
                            }
                            else
                                if (V)
                                {
                                    j = HB - 1;
                                    for (; j < IB; j++)
                                    {
                                        refSum = Extreme.Mathematics.Operations<T0>.Multiply(KB[0, partialBulge], Extreme.Mathematics.Operations<T0>.Add(JB[j, k + 1], Extreme.Mathematics.Operations<T0>.Multiply(KB[1, partialBulge], JB[j, k + 2])));
                                        JB[j, k + 1] = Extreme.Mathematics.Operations<T0>.Subtract(JB[j, k + 1], refSum);
                                        JB[j, k + 2] = Extreme.Mathematics.Operations<T0>.Subtract(JB[j, k + 2], Extreme.Mathematics.Operations<T0>.Multiply(refSum, KB[1, partialBulge]));
                                    }
                                }
                        }
                    }

                    // Deflation checks. startBulge skips a first bulge whose column is still above
                    // BB. endBulge adds the partial bulge and, at the last step krcol == CB-2, one
                    // more entry so the bottom subdiagonal is checked too.
                    startBulge = firstBulge;
                    if (krcol + 3 * (startBulge - 1) < BB)
                    {
                        startBulge++;
                    }

                    endBulge = lastBulge;
                    if (hasPartialBulge)
                    {
                        endBulge++;
                    }

                    if (krcol == CB - 2)
                    {
                        endBulge++;
                    }

                    bulge = startBulge - 1;
                    for (; bulge < endBulge; bulge++)
                    {
                        // k is capped at CB-2 (0-based), so GB[k+1,k] never goes past the block's
                        // last subdiagonal entry.
                        k = Math.Min(CB - 1, krcol + 3 * bulge) - 1;
                        if (Extreme.Mathematics.Operations<T0>.NotEqualTo(GB[k + 1, k], Extreme.Mathematics.Operations<T0>.Zero))
                        {
                            // neighborSum is the local scale. If both adjacent diagonal entries
                            // are zero, nearby entries inside BB..CB are added instead.
                            neighborSum = Extreme.Mathematics.Operations<T0>.Add(Extreme.Mathematics.Operations<T0>.Abs(GB[k, k]), Extreme.Mathematics.Operations<T0>.Abs(GB[k + 1, k + 1]));
                            if (Extreme.Mathematics.Operations<T0>.EqualTo(neighborSum, Extreme.Mathematics.Operations<T0>.Zero))
                            {
                                if (k >= BB)
                                {
                                    neighborSum = Extreme.Mathematics.Operations<T0>.Add(neighborSum, Extreme.Mathematics.Operations<T0>.Abs(GB[k, k - 1]));
                                }

                                if (k + 1 >= BB + 2)
                                {
                                    neighborSum = Extreme.Mathematics.Operations<T0>.Add(neighborSum, Extreme.Mathematics.Operations<T0>.Abs(GB[k, k + -2]));
                                }

                                if (k + 1 >= BB + 3)
                                {
                                    neighborSum = Extreme.Mathematics.Operations<T0>.Add(neighborSum, Extreme.Mathematics.Operations<T0>.Abs(GB[k, k + -3]));
                                }

                                if (k < CB - 2)
                                {
                                    neighborSum = Extreme.Mathematics.Operations<T0>.Add(neighborSum, Extreme.Mathematics.Operations<T0>.Abs(GB[k + 2, k + 1]));
                                }

                                if (k < CB - 3)
                                {
                                    neighborSum = Extreme.Mathematics.Operations<T0>.Add(neighborSum, Extreme.Mathematics.Operations<T0>.Abs(GB[k + 3, k + 1]));
                                }

                                if (k < CB - 4)
                                {
                                    neighborSum = Extreme.Mathematics.Operations<T0>.Add(neighborSum, Extreme.Mathematics.Operations<T0>.Abs(GB[k + 4, k + 1]));
                                }
                            }


                            // An entry at or below max(smallNum, ulp*neighborSum) is a candidate
                            // for zeroing. A second test then weighs the two off-diagonal
                            // magnitudes against the diagonal magnitude and the diagonal
                            // difference, each product divided by scaleSum.
                            if (Extreme.Mathematics.Operations<T0>.LessThanOrEqual(Extreme.Mathematics.Operations<T0>.Abs(GB[k + 1, k]), Extreme.Mathematics.Math<T0>.Max(smallNum, Extreme.Mathematics.Operations<T0>.Multiply(ulp, neighborSum))))
                            {
                                offDiagMax = Extreme.Mathematics.Math<T0>.Max(Extreme.Mathematics.Operations<T0>.Abs(GB[k + 1, k]), Extreme.Mathematics.Operations<T0>.Abs(GB[k, k + 1]));
                                offDiagMin = Extreme.Mathematics.Math<T0>.Min(Extreme.Mathematics.Operations<T0>.Abs(GB[k + 1, k]), Extreme.Mathematics.Operations<T0>.Abs(GB[k, k + 1]));
                                diagMax = Extreme.Mathematics.Math<T0>.Max(Extreme.Mathematics.Operations<T0>.Abs(GB[k + 1, k + 1]), Extreme.Mathematics.Operations<T0>.Abs(Extreme.Mathematics.Operations<T0>.Subtract(GB[k, k], GB[k + 1, k + 1])));
                                diagMin = Extreme.Mathematics.Math<T0>.Min(Extreme.Mathematics.Operations<T0>.Abs(GB[k + 1, k + 1]), Extreme.Mathematics.Operations<T0>.Abs(Extreme.Mathematics.Operations<T0>.Subtract(GB[k, k], GB[k + 1, k + 1])));
                                scaleSum = Extreme.Mathematics.Operations<T0>.Add(diagMax, offDiagMax);
                                product = Extreme.Mathematics.Operations<T0>.Multiply(diagMin, Extreme.Mathematics.Operations<T0>.Divide(diagMax, scaleSum));
 
                                // The entry is kept only when product is nonzero and the scaled
                                // off-diagonal product exceeds max(smallNum, ulp*product);
                                // otherwise it is set to zero.
                                if ((!Extreme.Mathematics.Operations<T0>.EqualTo(product, Extreme.Mathematics.Operations<T0>.Zero)) && !Extreme.Mathematics.Operations<T0>.LessThanOrEqual(Extreme.Mathematics.Operations<T0>.Multiply(offDiagMin, Extreme.Mathematics.Operations<T0>.Divide(offDiagMax, scaleSum)), Extreme.Mathematics.Math<T0>.Max(smallNum, Extreme.Mathematics.Operations<T0>.Multiply(ulp, product))))
                                {
                                    continue;
                                }

                                GB[k + 1, k] = Extreme.Mathematics.Operations<T0>.Zero;
                            }
                        }
                    }
 
                    // Fill-in for the next step. In columns k+1..k+3, row k+4 has only GB[k+4,k+3]
                    // nonzero, so the right application reduces to refSum =
                    // scale*KB[2]*GB[k+4,k+3] and three writes. Only bulges whose row k+4 stays
                    // within CB take part.
                    endBulge = Math.Min(bulgeCount, (CB - krcol - 1) / 3);
                    bulge = firstBulge - 1;
                    for (; bulge < endBulge; bulge++)
                    {
                        k = krcol + 3 * bulge - 1;
                        refSum = Extreme.Mathematics.Operations<T0>.Multiply(Extreme.Mathematics.Operations<T0>.Multiply(KB[0, bulge], KB[2, bulge]), GB[k + 4, k + 3]);
                        GB[k + 4, k + 1] = Extreme.Mathematics.Operations<T0>.Negate(refSum);
                        GB[k + 4, k + 2] = Extreme.Mathematics.Operations<T0>.Negate(Extreme.Mathematics.Operations<T0>.Multiply(refSum, KB[1, bulge]));
                        GB[k + 4, k + 3] = Extreme.Mathematics.Operations<T0>.Subtract(GB[k + 4, k + 3], Extreme.Mathematics.Operations<T0>.Multiply(refSum, KB[2, bulge]));
                    }

                    krcol++;
                }

                // End of window: LB now holds the product of this window's reflectors and is
                // applied to the parts of GB and JB that the in-window loops skipped.
                if (accumulate)
                {
                    if (O)
                    {
                        jtop = 1;
                        jbot = AB;
                    }
                    else
                    {
                        jtop = BB;
                        jbot = CB;
                    }

                    // The general path is taken when the structured update is off or the window
                    // sticks out past BB or CB; k1 and span trim LB to the part inside the block.
                    if (!blockAccumulate || incol < BB || ndcol > CB || shiftCount <= 2)
                    {
                        // Example: BB = 10, incol = 5, kdu = 15, ndcol = 20 and CB = 18 give k1 =
                        // 4 and span = 15-2-4 = 9.
                        k1 = Math.Max(1, BB - incol) - 1;
                        span = kdu - Math.Max(0, ndcol - CB) - k1;
                        jcol = Math.Min(ndcol, CB);
                        do
                        {
                            // Steps through the columns right of the window in chunks of OB; with
                            // OB > 0 the loop runs while jcol <= jbot-1. For jcol = 30, jbot = 100
                            // and OB = 32 the chunks start at 30, 62 and 94, the last 6 wide.
                            if (OB <= 0 ? !(jcol >= jbot - 1) : !(jcol <= jbot - 1))
                            {
                                break;
                            }

                            len = Math.Min(OB, jbot - jcol);

                            // The product goes to PB with beta Zero because the GB block itself is
                            // an operand; the block is then refreshed by passing PB and that block
                            // to V.
                            linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.TransposeOperation.None, span, len, span, Extreme.Mathematics.Operations<T0>.One, LB.From(k1, k1), GB.From(incol + k1, jcol), Extreme.Mathematics.Operations<T0>.Zero, PB);

                            VE<T0>.V(Extreme.Mathematics.MatrixTriangle.Both, span, len, PB, GB.From(incol + k1, jcol));
                            jcol += OB;
                        }
                        while(true);

                        jrow = jtop - 1;
                        do
                        {
                            // Rows above the window, 1-based jtop to max(BB,incol)-1, are
                            // multiplied on the right by the trimmed LB in chunks of MB, with NB
                            // as workspace.
                            if (MB <= 0 ? !(jrow >= Math.Max(BB, incol) - 2) : !(jrow <= Math.Max(BB, incol) - 2))
                            {
                                break;
                            }

                            len = Math.Min(MB, Math.Max(BB, incol) - jrow - 1);

                            linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, len, span, span, Extreme.Mathematics.Operations<T0>.One, GB.From(jrow, incol + k1), LB.From(k1, k1), Extreme.Mathematics.Operations<T0>.Zero, NB);

                            VE<T0>.V(Extreme.Mathematics.MatrixTriangle.Both, len, span, NB, GB.From(jrow, incol + k1));
                            jrow += MB;
                        }
                        while(true);

                        if (V)
                        {
                            // JB rows HB..IB get the same right multiplication, so JB follows the
                            // transform applied to GB.
                            jrow = HB - 1;
                            do
                            {
                                if (MB <= 0 ? !(jrow >= IB - 1) : !(jrow <= IB - 1))
                                {
                                    break;
                                }

                                len = Math.Min(MB, IB - jrow);

                                linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, len, span, span, Extreme.Mathematics.Operations<T0>.One, JB.From(jrow, incol + k1), LB.From(k1, k1), Extreme.Mathematics.Operations<T0>.Zero, NB);

                                VE<T0>.V(Extreme.Mathematics.MatrixTriangle.Both, len, span, NB, JB.From(jrow, incol + k1));
                                jrow += MB;
                            }
                            while(true);
                        }
                    }
                    else
                    {
                        // Structured path: LB is split at halfSize and leftSize, and the
                        // triangular multiplies read only one block's upper triangle and another's
                        // lower triangle. For shiftCount = 6, kdu = 15 gives halfSize = 8,
                        // leftSize = 7, upperSize = 1 and copySize = 7. For every even shiftCount,
                        // upperSize + copySize equals halfSize, and shiftCount > 2 keeps upperSize
                        // at zero or more.
                        halfSize = (kdu + 1) / 2;
                        fullCols = kdu;
                        leftSize = fullCols - halfSize;
                        fullRows = kdu;
                        upperSize = fullRows - leftSize - shiftCount - 1;
                        copySize = shiftCount + 1;
                        jcol = Math.Min(ndcol, CB);
                        while (OB <= 0 ? jcol >= jbot - 1 : jcol <= jbot - 1)
                        {
                            len = Math.Min(OB, jbot - jcol);
                            // For each column chunk PB is built up block by block: the lower
                            // copySize rows of the GB strip, the triangular products, then the
                            // general products added with beta One. PB is then passed with the GB
                            // strip to V.
                            VE<T0>.V(Extreme.Mathematics.MatrixTriangle.Both, copySize, len, GB.From(incol + leftSize, jcol), PB.From(upperSize, 0));
                            VE<T0>.O(Extreme.Mathematics.MatrixTriangle.Both, upperSize, len, Extreme.Mathematics.Operations<T0>.Zero, Extreme.Mathematics.Operations<T0>.Zero, PB);
                            linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Left, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, copySize, len, Extreme.Mathematics.Operations<T0>.One, LB.From(leftSize, upperSize), PB.From(upperSize, 0));
                            linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.TransposeOperation.None, halfSize, len, leftSize, Extreme.Mathematics.Operations<T0>.One, LB, GB.From(incol, jcol), Extreme.Mathematics.Operations<T0>.One, PB);
                            VE<T0>.V(Extreme.Mathematics.MatrixTriangle.Both, leftSize, len, GB.From(incol, jcol), PB.From(halfSize, 0));
                            linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Left, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, leftSize, len, Extreme.Mathematics.Operations<T0>.One, LB.From(0, halfSize), PB.From(halfSize, 0));
                            linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.TransposeOperation.None, fullCols - halfSize, len, fullRows - leftSize, Extreme.Mathematics.Operations<T0>.One, LB.From(leftSize, halfSize), GB.From(incol + leftSize, jcol), Extreme.Mathematics.Operations<T0>.One, PB.From(halfSize, 0));
                            VE<T0>.V(Extreme.Mathematics.MatrixTriangle.Both, kdu, len, PB, GB.From(incol, jcol));
                            jcol += OB;
                        }

                        // The same block split is applied from the right to the rows above the
                        // window, with NB holding each chunk's product.
                        jrow = jtop - 1;
                        do
                        {
                            if (MB <= 0 ? !(jrow >= Math.Max(incol, BB) - 2) : !(jrow <= Math.Max(incol, BB) - 2))
                            {
                                break;
                            }

                            len = Math.Min(MB, Math.Max(incol, BB) - jrow - 1);
                            VE<T0>.V(Extreme.Mathematics.MatrixTriangle.Both, len, copySize, GB.From(jrow, incol + leftSize), NB.From(0, upperSize));
                            VE<T0>.O(Extreme.Mathematics.MatrixTriangle.Both, len, upperSize, Extreme.Mathematics.Operations<T0>.Zero, Extreme.Mathematics.Operations<T0>.Zero, NB);
                            linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, len, copySize, Extreme.Mathematics.Operations<T0>.One, LB.From(leftSize, upperSize), NB.From(0, upperSize));
                            linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, len, halfSize, leftSize, Extreme.Mathematics.Operations<T0>.One, GB.From(jrow, incol), LB, Extreme.Mathematics.Operations<T0>.One, NB);
                            VE<T0>.V(Extreme.Mathematics.MatrixTriangle.Both, len, leftSize, GB.From(jrow, incol), NB.From(0, halfSize));
                            linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, len, fullCols - halfSize, Extreme.Mathematics.Operations<T0>.One, LB.From(0, halfSize), NB.From(0, halfSize));
                            linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, len, fullCols - halfSize, fullRows - leftSize, Extreme.Mathematics.Operations<T0>.One, GB.From(jrow, incol + leftSize), LB.From(leftSize, halfSize), Extreme.Mathematics.Operations<T0>.One, NB.From(0, halfSize));
                            VE<T0>.V(Extreme.Mathematics.MatrixTriangle.Both, len, kdu, NB, GB.From(jrow, incol));
                            jrow += MB;
                        }
                        while(true);

                        if (V)
                        {
                            // The same right-side block update is applied to JB rows HB..IB when V
                            // is set.
                            jrow = HB - 1;
                            while (MB <= 0 ? jrow >= IB - 1 : jrow <= IB - 1)
                            {
                                len = Math.Min(MB, IB - jrow);
                                VE<T0>.V(Extreme.Mathematics.MatrixTriangle.Both, len, copySize, JB.From(jrow, incol + leftSize), NB.From(0, upperSize));
                                VE<T0>.O(Extreme.Mathematics.MatrixTriangle.Both, len, upperSize, Extreme.Mathematics.Operations<T0>.Zero, Extreme.Mathematics.Operations<T0>.Zero, NB);
                                linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, len, copySize, Extreme.Mathematics.Operations<T0>.One, LB.From(leftSize, upperSize), NB.From(0, upperSize));
                                linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, len, halfSize, leftSize, Extreme.Mathematics.Operations<T0>.One, JB.From(jrow, incol), LB, Extreme.Mathematics.Operations<T0>.One, NB);
                                VE<T0>.V(Extreme.Mathematics.MatrixTriangle.Both, len, leftSize, JB.From(jrow, incol), NB.From(0, halfSize));
                                linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, len, fullCols - halfSize, Extreme.Mathematics.Operations<T0>.One, LB.From(0, halfSize), NB.From(0, halfSize));
                                linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, len, fullCols - halfSize, fullRows - leftSize, Extreme.Mathematics.Operations<T0>.One, JB.From(jrow, incol + leftSize), LB.From(leftSize, halfSize), Extreme.Mathematics.Operations<T0>.One, NB.From(0, halfSize));
                                VE<T0>.V(Extreme.Mathematics.MatrixTriangle.Both, len, kdu, NB, JB.From(jrow, incol));

                                jrow += MB;
                            }
                        }
                    }
                }
                // Moves the window down by the number of krcol steps just done, so consecutive
                // windows share kdu-(3*bulgeCount-2) columns, for example 15-7 = 8.
                incol += 3 * bulgeCount - 2;
            }
        }
    }
}
