/*
 * Runs one pass of a deflation test on the trailing window of the matrix in h, a square block of
 * up to nw rows ending at kBot. The window is copied into t with v as a companion matrix. The
 * entries formed by spike and the first row of v decide which trailing blocks count as deflated,
 * and the kept blocks are reordered by a magnitude estimate. The diagonal blocks of t are written
 * to sr and si, and when anything deflated or spike is zero the window is written back to h. The
 * rows above it, the columns to its right (when wantT) and rows iLoZ..iHiZ of z (when wantZ) are
 * then multiplied by v, chunk by chunk.
 */
namespace A
{
    using System;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra.Implementation;
    
    internal partial class VE<T0>
    {
        
        /// <summary>
        /// kTop and kBot are one-based bounds, while h, t, v, sr and si are indexed from zero, so
        /// window row kwtop is row kwtop+1 in kTop terms. On return ns is the number of kept
        /// entries less infqr and nd the number of deflated ones. A call with lWork == -1 only
        /// stores the required work length in work[0].
        /// </summary>
        public static void AB(bool wantT, bool wantZ, int n, int kTop, int kBot, int nw, Extreme.Collections.Array2D<T0> h, int iLoZ, int iHiZ, Extreme.Collections.Array2D<T0> z, out int ns, out int nd, Extreme.Collections.Array1D<T0> sr, Extreme.Collections.Array1D<T0> si, Extreme.Collections.Array2D<T0> v, int nh, Extreme.Collections.Array2D<T0> t, int nv, Extreme.Collections.Array2D<T0> wv, Extreme.Collections.Array1D<T0> work, int lWork)
        {
            // Both out parameters are set first because C# requires them to be assigned on every
            // path, including the query and empty-range returns.
            ns = 0;
            nd = 0;
            LinearAlgebraOperations<T0> linearAlgebra = CoreImplementations<T0>.LinearAlgebra;
            T0 a11 = Operations<T0>.Zero;
            T0 a12 = Operations<T0>.Zero;
            T0 a21 = Operations<T0>.Zero;
            T0 a22 = Operations<T0>.Zero;
            T0 beta = Operations<T0>.Zero;
            T0 rotationCos = Operations<T0>.Zero;
            T0 rotationSin = Operations<T0>.Zero;
            T0 evi = Operations<T0>.Zero;
            T0 evk = Operations<T0>.Zero;
            T0 scale = Operations<T0>.Zero;
            T0 spike = Operations<T0>.Zero;
            T0 safeMax = Operations<T0>.Zero;
            T0 safeMin = Operations<T0>.Zero;
            T0 smallNum = Operations<T0>.Zero;
            T0 tau = Operations<T0>.Zero;
            T0 ulp = Operations<T0>.Zero;
            int i = 0;
            int ifst = 0;
            int ilst = 0;
            int info = 0;
            int infqr = 0;
            int j = 0;
            int jw = 0;
            int k = 0;
            int kcol = 0;
            int kend = 0;
            int kln = 0;
            int krow = 0;
            int kwtop = 0;
            int ltop = 0;
            int lwk1 = 0;
            int lwk2 = 0;
            int lwk3 = 0;
            int lwkopt = 0;
            int nmin = 0;
            bool bulge = false;
            bool sorted = false;
            // The leading dimensions serve as strides: ld+1 walks a diagonal or subdiagonal, and
            // ldv alone walks row 0 of v.
            int ldh = h.LeadingDimension;
            int ldv = v.LeadingDimension;
            int ldt = t.LeadingDimension;
            // jw is the window size minus one; for example nw = 4, kTop = 1 and kBot = 10 give jw
            // = min(4, 10) - 1 = 3, a 4-by-4 window.
            jw = Math.Min(nw, (kBot - kTop) + 1) - 1;
            if (jw < 2)
            {
                lwkopt = 1;
            }
            else
            {
                // Each of these calls passes -1 as its length, and the value left in work[0] is
                // read back as an integer size.
                O(jw + 1, 1, jw, t, work, work, -1, out info);
                lwk1 = Operations<T0>.ToInt32(work[0]);
                DB(MatrixOperationSide.Right, TransposeOperation.None, jw + 1, jw + 1, 1, jw, t, work, v, work, -1, out info);
                lwk2 = Operations<T0>.ToInt32(work[0]);
                O(true, true, jw + 1, 1, jw + 1, t, sr, si, 1, jw + 1, v, work, -1, out infqr);
                lwk3 = Operations<T0>.ToInt32(work[0]);
                // Calls made later with work.From(jw + 1) and length lWork - jw - 1 keep the first
                // jw + 1 slots for the row of v, so those sizes are offset by jw + 1 here.
                lwkopt = Math.Max(jw + Math.Max(lwk1, lwk2) + 1, lwk3);
            }
            // In query mode nothing in h, z, sr or si is touched.
            if (lWork == -1)
            {
                work[0] = Operations<T0>.FromInt32(lwkopt);
            }
            else
            {
                ns = 0;
                nd = 0;
                work[0] = Operations<T0>.One;
                // An empty range (kTop > kBot) or nw < 1 leaves ns = nd = 0 and work[0] = 1.
                if (kTop <= kBot)
                {
                    if (nw >= 1)
                    {
                        safeMin = cc('S');
                        safeMax = Operations<T0>.Divide(Operations<T0>.One, safeMin);
                        O(ref safeMin, ref safeMax);
                        ulp = cc('P');
                        // smallNum scales safeMin by n/ulp and gives an absolute floor for the
                        // deflation tests when ulp times the local scale is tiny.
                        smallNum = Operations<T0>.Multiply(safeMin, Operations<T0>.Divide(Operations<T0>.FromInt32(n), ulp));
                        jw = Math.Min(nw, (kBot - kTop) + 1) - 1;
                        // With kBot = 10 and jw = 3, kwtop = 6, so the window covers zero-based
                        // rows 6 to 9, one-based rows 7 to 10.
                        kwtop = (kBot - jw) - 1;
                        // When the window starts at kTop there is no entry to its left, so spike
                        // is zero; otherwise it is the subdiagonal entry just left of the window.
                        if ((kwtop + 1) == kTop)
                        {
                            spike = Operations<T0>.Zero;
                        }
                        else
                        {
                            spike = h[kwtop, kwtop - 1];
                        }
                        // This branch is a one-by-one window (jw == 0): its diagonal entry is
                        // stored directly and counted as deflated when |spike| <= max(smallNum,
                        // ulp·|h[kwtop,kwtop]|).
                        if (kBot == (kwtop + 1))
                        {
                            sr[kwtop] = h[kwtop, kwtop];
                            si[kwtop] = Operations<T0>.Zero;
                            ns = 1;
                            nd = 0;
                            if (Operations<T0>.LessThanOrEqual(Operations<T0>.Abs(spike), Math<T0>.Max(smallNum, Operations<T0>.Multiply(ulp, Operations<T0>.Abs(h[kwtop, kwtop])))))
                            {
                                ns = 0;
                                nd = 1;
                                if ((kwtop + 1) > kTop)
                                {
                                    // The spike entry is cleared only when it lies inside the
                                    // active range, that is, when the window does not start at
                                    // kTop.
                                    h[kwtop, kwtop - 1] = Operations<T0>.Zero;
                                }
                            }
                            work[0] = Operations<T0>.One;
                        }
                        else
                        {
                            // Only the upper triangle and the first subdiagonal of the window
                            // reach t, so h is left unchanged until the write-back below.
                            V(MatrixTriangle.Upper, jw + 1, jw + 1, h.From(kwtop, kwtop), t);
                            linearAlgebra.Copy(jw, h.VectorFrom(kwtop + 1, kwtop, ldh + 1), t.VectorFrom(1, 0, ldt + 1));
                            O(MatrixTriangle.Both, jw + 1, jw + 1, Operations<T0>.Zero, Operations<T0>.One, v);
                            // The value returned by Z is compared with the window size to choose
                            // between the call that takes work and lWork and the one that does
                            // not.
                            nmin = Z(12, AF.O(2235), AF.O(1027), jw + 1, 1, jw + 1, lWork);
                            if ((jw + 1) > nmin)
                            {
                                O(true, true, jw + 1, 1, jw + 1, t, sr.From(kwtop), si.From(kwtop), 1, jw + 1, v, work, lWork, out infqr);
                            }
                            else
                            {
                                O(true, true, jw + 1, 1, jw + 1, t, sr.From(kwtop), si.From(kwtop), 1, jw + 1, v, out infqr);
                            }
                            // This clears the second and third subdiagonals of t, so the tests
                            // below see only the diagonal and the first subdiagonal; for jw = 3 it
                            // clears t[2,0], t[3,0] and then t[3,1].
                            for (j = 0; j <= (jw - 3); j++)
                            {
                                t[j + 2, j] = Operations<T0>.Zero;
                                t[j + 3, j] = Operations<T0>.Zero;
                            }
                            if ((jw + 1) > 2)
                            {
                                t[jw, jw - 2] = Operations<T0>.Zero;
                            }
                            // ns starts at the full window size and drops as trailing blocks
                            // deflate; ilst marks where the next kept block is placed, starting
                            // after the first infqr rows.
                            ns = jw + 1;
                            ilst = infqr + 1;
                            // Each pass looks at the block ending at row ns-1, which is two-by-two
                            // when its subdiagonal entry is nonzero, and either removes it from ns
                            // or keeps it and advances ilst past it.
                            while (ilst <= ns)
                            {
                                if (ns == 1)
                                {
                                    bulge = false;
                                }
                                else
                                {
                                    bulge = Operations<T0>.NotEqualTo(t[ns - 1, ns - 2], Operations<T0>.Zero);
                                }
                                if (!bulge)
                                {
                                    scale = Operations<T0>.Abs(t[ns - 1, ns - 1]);
                                    if (Operations<T0>.EqualTo(scale, Operations<T0>.Zero))
                                    {
                                        scale = Operations<T0>.Abs(spike);
                                    }
                                    // A one-by-one block deflates when |spike·v[0,ns-1]| <=
                                    // max(smallNum, ulp·scale); a zero diagonal entry falls back
                                    // to |spike| as the scale.
                                    if (Operations<T0>.LessThanOrEqual(Operations<T0>.Abs(Operations<T0>.Multiply(spike, v[0, ns - 1])), Math<T0>.Max(smallNum, Operations<T0>.Multiply(ulp, scale))))
                                    {
                                        ns--;
                                    }
                                    else
                                    {
                                        // A kept block is passed to V with ifst = ns and the
                                        // current ilst, and ilst moves past it by one row.
                                        ifst = ns;
                                        V('V', jw + 1, t, v, ref ifst, ref ilst, work, out info);
                                        ilst++;
                                    }
                                }
                                else
                                {
                                    // The scale of a two-by-two block is |t_nn| plus the geometric
                                    // mean of its two off-diagonal magnitudes, and both v entries
                                    // of its columns must pass the test for it to deflate.
                                    scale = Operations<T0>.Add(Operations<T0>.Abs(t[ns - 1, ns - 1]), Operations<T0>.Multiply(Operations<T0>.Sqrt(Operations<T0>.Abs(t[ns - 1, ns - 2])), Operations<T0>.Sqrt(Operations<T0>.Abs(t[ns - 2, ns - 1]))));
                                    if (Operations<T0>.EqualTo(scale, Operations<T0>.Zero))
                                    {
                                        scale = Operations<T0>.Abs(spike);
                                    }
                                    if (Operations<T0>.LessThanOrEqual(Math<T0>.Max(Operations<T0>.Abs(Operations<T0>.Multiply(spike, v[0, ns - 1])), Operations<T0>.Abs(Operations<T0>.Multiply(spike, v[0, ns - 2]))), Math<T0>.Max(smallNum, Operations<T0>.Multiply(ulp, scale))))
                                    {
                                        ns -= 2;
                                    }
                                    else
                                    {
                                        ifst = ns;
                                        V('V', jw + 1, t, v, ref ifst, ref ilst, work, out info);
                                        ilst += 2;
                                    }
                                }
                            }
                            // With every entry deflated, spike is set to zero, which forces the
                            // write-back branch below and skips the reflection step.
                            if (ns == 0)
                            {
                                spike = Operations<T0>.Zero;
                            }
                            // When some entries deflated, the kept part is ordered by repeated
                            // passes that compare neighbouring blocks and call V to move a
                            // smaller-estimate block behind a larger one.
                            if (ns < (jw + 1))
                            {
                                sorted = false;
                                i = ns;
                                while (!sorted)
                                {
                                    sorted = true;
                                    // kend takes the position where the previous pass stopped, so
                                    // each pass ends no later than the last one.
                                    kend = i;
                                    i = infqr;
                                    if ((i + 1) == ns)
                                    {
                                        k = i + 1;
                                    }
                                    else if (Operations<T0>.EqualTo(t[i + 1, i], Operations<T0>.Zero))
                                    {
                                        k = i + 1;
                                    }
                                    else
                                    {
                                        k = i + 2;
                                    }
                                    while (k < kend)
                                    {
                                        if ((k + 1) == (i + 2))
                                        {
                                            evi = Operations<T0>.Abs(t[i, i]);
                                        }
                                        else
                                        {
                                            // Like the deflation scale, a two-by-two block's
                                            // estimate is |diagonal| plus sqrt|below| times
                                            // sqrt|above|.
                                            evi = Operations<T0>.Add(Operations<T0>.Abs(t[i, i]), Operations<T0>.Multiply(Operations<T0>.Sqrt(Operations<T0>.Abs(t[i + 1, i])), Operations<T0>.Sqrt(Operations<T0>.Abs(t[i, i + 1]))));
                                        }
                                        if ((k + 1) == kend)
                                        {
                                            evk = Operations<T0>.Abs(t[k, k]);
                                        }
                                        else if (Operations<T0>.EqualTo(t[k + 1, k], Operations<T0>.Zero))
                                        {
                                            evk = Operations<T0>.Abs(t[k, k]);
                                        }
                                        else
                                        {
                                            evk = Operations<T0>.Add(Operations<T0>.Abs(t[k, k]), Operations<T0>.Multiply(Operations<T0>.Sqrt(Operations<T0>.Abs(t[k + 1, k])), Operations<T0>.Sqrt(Operations<T0>.Abs(t[k, k + 1]))));
                                        }
                                        // Blocks already in non-increasing order of estimate are
                                        // skipped; otherwise sorted is cleared so another pass
                                        // runs.
                                        if (Operations<T0>.GreaterThanOrEqual(evi, evk))
                                        {
                                            i = k;
                                        }
                                        else
                                        {
                                            sorted = false;
                                            ifst = i + 1;
                                            ilst = k + 1;
                                            V('V', jw + 1, t, v, ref ifst, ref ilst, work, out info);
                                            // When V reports nonzero info, the scan moves on from
                                            // k instead of ilst - 1, so a failed move cannot stall
                                            // the pass.
                                            if (info == 0)
                                            {
                                                i = ilst - 1;
                                            }
                                            else
                                            {
                                                i = k;
                                            }
                                        }
                                        if ((i + 1) == kend)
                                        {
                                            k = i + 1;
                                        }
                                        else if (Operations<T0>.EqualTo(t[i + 1, i], Operations<T0>.Zero))
                                        {
                                            k = i + 1;
                                        }
                                        else
                                        {
                                            k = i + 2;
                                        }
                                    }
                                }
                            }
                            // The walk runs from the bottom of the window up to row infqr, storing
                            // one-by-one blocks as real values and passing two-by-two blocks to V.
                            i = jw;
                            while (i >= infqr)
                            {
                                if (i == infqr)
                                {
                                    sr[kwtop + i] = t[i, i];
                                    si[kwtop + i] = Operations<T0>.Zero;
                                    i--;
                                }
                                else if (Operations<T0>.EqualTo(t[i, i - 1], Operations<T0>.Zero))
                                {
                                    sr[kwtop + i] = t[i, i];
                                    si[kwtop + i] = Operations<T0>.Zero;
                                    i--;
                                }
                                else
                                {
                                    a11 = t[i - 1, i - 1];
                                    a21 = t[i, i - 1];
                                    a12 = t[i - 1, i];
                                    a22 = t[i, i];
                                    // Out arguments need storage locations, and an indexer cannot
                                    // be passed as out, so ref locals point into the backing
                                    // Values arrays at the mapped indices.
                                    ref T0 firstReal = ref sr.Values[sr.GetIndex(kwtop + (i - 1))];
                                    ref T0 firstImaginary = ref si.Values[si.GetIndex(kwtop + (i - 1))];
                                    ref T0 secondReal = ref sr.Values[sr.GetIndex(kwtop + i)];
                                    V(ref a11, ref a12, ref a21, ref a22, out firstReal, out firstImaginary, out secondReal, out si.Values[si.GetIndex(kwtop + i)], out rotationCos, out rotationSin);
                                    i -= 2;
                                }
                            }
                            // The window is written back when something deflated or spike is zero;
                            // otherwise only the counts and work[0] change.
                            if (ns < (jw + 1) || Operations<T0>.EqualTo(spike, Operations<T0>.Zero))
                            {
                                if (ns > 1)
                                {
                                    if (Operations<T0>.NotEqualTo(spike, Operations<T0>.Zero))
                                    {
                                        // Row 0 of v, read with stride ldv, is copied into work
                                        // and passed with beta to O, which yields tau; work[0] is
                                        // then reset to one.
                                        linearAlgebra.Copy(ns, v.VectorFrom(0, 0, ldv), (Extreme.Collections.ArraySlice<T0>)work);
                                        beta = work[0];
                                        O(ns, ref beta, (Extreme.Collections.ArraySlice<T0>)work.From(1), out tau);
                                        work[0] = Operations<T0>.One;
                                        // Entries of t from the second subdiagonal down are passed
                                        // to O before t is used with the vector held in work.
                                        O(MatrixTriangle.Lower, jw - 1, jw - 1, Operations<T0>.Zero, Operations<T0>.Zero, t.From(2, 0));
                                        // work[0..jw] holds the vector, so each scratch argument
                                        // starts at work.From(jw + 1); that is why lwkopt adds jw
                                        // + 1.
                                        O(MatrixOperationSide.Left, ns, jw + 1, (Extreme.Collections.ArraySlice<T0>)work, tau, t, work.From(jw + 1));
                                        O(MatrixOperationSide.Right, ns, ns, (Extreme.Collections.ArraySlice<T0>)work, tau, t, work.From(jw + 1));
                                        O(MatrixOperationSide.Right, jw + 1, ns, (Extreme.Collections.ArraySlice<T0>)work, tau, v, work.From(jw + 1));
                                        O(jw + 1, 1, ns, t, work, work.From(jw + 1), lWork - jw - 1, out info);
                                    }
                                }
                                if ((kwtop + 1) > 1)
                                {
                                    // The new entry left of the window is spike times v[0,0] and
                                    // is written only when the window does not start at row 0.
                                    h[kwtop, kwtop - 1] = Operations<T0>.Multiply(spike, v[0, 0]);
                                }
                                // t's upper triangle and first subdiagonal overwrite the window in
                                // h.
                                V(MatrixTriangle.Upper, jw + 1, jw + 1, t, h.From(kwtop, kwtop));
                                linearAlgebra.Copy(jw, t.VectorFrom(1, 0, ldt + 1), h.VectorFrom(kwtop + 1, kwtop, ldh + 1));
                                if (ns > 1)
                                {
                                    if (Operations<T0>.NotEqualTo(spike, Operations<T0>.Zero))
                                    {
                                        DB(MatrixOperationSide.Right, TransposeOperation.None, jw + 1, ns, 1, ns, t, work, v, work.From(jw + 1), lWork - jw - 1, out info);
                                    }
                                }
                                if (wantT)
                                {
                                    // With wantT the rows above the window are updated from the
                                    // first row; otherwise only rows from kTop are.
                                    ltop = 1;
                                }
                                else
                                {
                                    ltop = kTop;
                                }
                                krow = ltop - 1;
                                // The condition covers both step signs of nv; for example ltop =
                                // 1, kwtop = 6 and nv = 4 give chunks of 4 rows (0 to 3) and 2
                                // rows (4 and 5).
                                while (nv > 0 ? krow <= (kwtop - 1) : krow >= (kwtop - 1))
                                {
                                    kln = Math.Min(nv, (kwtop - krow));
                                    // Each row chunk times v goes into wv and is then copied back
                                    // over the same h columns, so wv must hold at least nv rows.
                                    linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, kln, jw + 1, jw + 1, Operations<T0>.One, h.From(krow, kwtop), v, Operations<T0>.Zero, wv);
                                    V(MatrixTriangle.Both, kln, jw + 1, wv, h.From(krow, kwtop));
                                    krow += nv;
                                }
                                if (wantT)
                                {
                                    kcol = kBot;
                                    // Columns kBot to n-1 to the right of the window are
                                    // multiplied from the left by the transpose of v in chunks of
                                    // nh columns.
                                    while (nh > 0 ? kcol <= (n - 1) : kcol >= (n - 1))
                                    {
                                        kln = Math.Min(nh, (n - kcol));
                                        // t is free to act as scratch here because its contents
                                        // were already copied into h above.
                                        linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.None, jw + 1, kln, jw + 1, Operations<T0>.One, v, h.From(kwtop, kcol), Operations<T0>.Zero, t);
                                        V(MatrixTriangle.Both, jw + 1, kln, t, h.From(kwtop, kcol));
                                        kcol += nh;
                                    }
                                }
                                if (wantZ)
                                {
                                    // Only rows iLoZ to iHiZ of z (one-based) are multiplied by v,
                                    // using the same chunking as the h rows.
                                    krow = iLoZ - 1;
                                    while (nv > 0 ? krow <= (iHiZ - 1) : krow >= (iHiZ - 1))
                                    {
                                        kln = Math.Min(nv, (iHiZ - krow));
                                        linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, kln, jw + 1, jw + 1, Operations<T0>.One, z.From(krow, kwtop), v, Operations<T0>.Zero, wv);
                                        V(MatrixTriangle.Both, kln, jw + 1, wv, z.From(krow, kwtop));
                                        krow += nv;
                                    }
                                }
                            }
                            // nd counts the entries removed from ns. Subtracting infqr leaves ns
                            // as the kept count minus the infqr leading rows.
                            nd = (jw - ns) + 1;
                            ns -= infqr;
                            // work[0] reports the full length from the query, even though the
                            // one-by-one branch and the empty range report 1.
                            work[0] = Operations<T0>.FromInt32(lwkopt);
                        }
                    }
                }
            }
        }
    }
}
