/*
 * Chases chains of small bulges down the active diagonal block of the float matrix q (rows and
 * columns k through l, 1-based) by applying 3-element reflections from both sides, plus a
 * 2-element one at the bottom edge, with shifts drawn in pairs from n and p. Each reflection is
 * held in a column of w: a factor in row 0 and a vector tail in rows 1 and 2, with the leading
 * entry an implicit 1. Each krcol step moves every bulge one column down. After each step, small
 * subdiagonal entries near the bulges are set to zero and the fill-in row under each bulge is
 * written. When c is 1 or 2, the reflections of each kdu-wide window are gathered into x and then
 * applied to the rest of q and to v by blocked products through @as and z; otherwise they go
 * straight into q and, if b is set, into v.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Algorithms;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal partial class FUB
    {
        public static void O(bool a, bool b, int c, int i, int k, int l, int m, Array1D<float> n, Array1D<float> p, Array2D<float> q, int s, int u, Array2D<float> v, Array2D<float> w, Array2D<float> x, int y, Array2D<float> z, int ab, Array2D<float> @as)
        {
            LinearAlgebraOperations<float> operations = Extreme.Mathematics.CoreImplementations<float>.LinearAlgebra;
            float alpha = 0;
            float beta = 0;
            float h11 = 0;
            float h12 = 0;
            float h21 = 0;
            float refsum = 0;
            float safeMaximum = 0;
            float safeMinimum = 0;
            float scale = 0;
            float smallNumber = 0;
            float swap = 0;
            float test1 = 0;
            float test2 = 0;
            float ulp = 0;
            int shiftIndex = 0;
            int i2 = 0;
            int i4 = 0;
            int incol = 0;
            int j = 0;
            int j2 = 0;
            int j4 = 0;
            int jbot = 0;
            int jcol = 0;
            int jlen = 0;
            int jrow = 0;
            int jtop = 0;
            int kk = 0;
            int k1 = 0;
            int kdu = 0;
            int kms = 0;
            int knz = 0;
            int krcol = 0;
            int kzs = 0;
            int bulge = 0;
            int m22 = 0;
            int mbot = 0;
            int mend = 0;
            int mstart = 0;
            int mtop = 0;
            int nbmps = 0;
            int ndcol = 0;
            int ns = 0;
            int nu = 0;
            bool accumulate = false;
            bool blocked22 = false;
            bool bump22 = false;
            // Holds a candidate replacement reflector while a chased bulge is being checked.
            Array1D<float> vt = ( new Array1D<float>(3) );
            // With fewer than two shifts no bulge can be built, so q, v and x are left untouched.
            if (m < 2)
            {
                return;
            }
            // An active block of one row, or an empty one, has nothing to chase.
            if (k >= l)
            {
                return;
            }
            // Walks the shifts in pairs. When p at a pair is not the negation of its partner, the
            // entries at shiftIndex..shiftIndex+2 of both n and p rotate left by one, so the third
            // moves into the pair. Stopping at m - 3 keeps shiftIndex + 2 in range; m = 5 visits 0
            // and 2.
            for (shiftIndex = 0; shiftIndex <= (m - 3); shiftIndex += 2)
            {
                if (p[shiftIndex] != -p[shiftIndex + 1])
                {
                    swap = n[shiftIndex];
                    n[shiftIndex] = n[shiftIndex + 1];
                    n[shiftIndex + 1] = n[shiftIndex + 2];
                    n[shiftIndex + 2] = swap;
                    swap = p[shiftIndex];
                    p[shiftIndex] = p[shiftIndex + 1];
                    p[shiftIndex + 1] = p[shiftIndex + 2];
                    p[shiftIndex + 2] = swap;
                }
            }
            // Only an even count of shifts is used: m = 7 gives ns = 6, and the seventh shift is
            // dropped.
            ns = m - m % 2;
            safeMinimum = O( "SAFE MINIMUM" );
            safeMaximum = 1 / safeMinimum;
            O( ref safeMinimum, ref safeMaximum );
            ulp = O( "PRECISION" );
            // i is an int but ulp is a float, so this division is done in floating point.
            smallNumber = safeMinimum * (i / ulp);
            accumulate = c == 1 || c == 2;
            // The structured block update further down needs c == 2 and more than one bulge.
            blocked22 = ns > 2 && c == 2;
            // The entry two rows below the diagonal in column k is cleared before the first bulge
            // is formed, but only if the block has at least three rows.
            if ((k + 2) <= l)
            {
                q[k + 1, k - 1] = 0;
            }
            // With ns = 6: nbmps = 3, kdu = 15, incol starts at k - 7, and each window advances 3
            // * nbmps - 2 = 7 columns. Because nbmps >= 1, the step is at least 1, so the loop
            // test always uses its first branch.
            nbmps = ns / 2;
            kdu = 6 * nbmps - 3;
            incol = 3 * (1 - nbmps) + k - 1;
            for (; 3 * nbmps - 2 > 0 ? incol <= (l - 2) : incol >= (l - 2); incol += 3 * nbmps - 2)
            {
                // ndcol is the last column touched by this window's reflections; the blocked
                // updates afterwards use it to know where their own work starts.
                ndcol = incol + kdu;
                if (accumulate)
                {
                    // This call is made once per window, before any reflection is folded into x.
                    O( MatrixTriangle.Both, kdu, kdu, 0, 1, x );
                }
                for (krcol = incol; krcol <= Math.Min( incol + 3 * nbmps - 3, l - 2 ); krcol ++)
                {
                    // mtop and mbot are the 1-based first and last bulges that sit inside k..l at
                    // this krcol. Example: krcol = k - 7 gives mtop = 8 / 3 + 1 = 3, so only the
                    // third bulge exists yet; its kk + 1 equals k - 1, and it is introduced at the
                    // top.
                    mtop = Math.Max( 1, ((k - krcol + 1) / 3 + 1) );
                    mbot = Math.Min( nbmps, ((l - krcol) / 3) );
                    m22 = mbot;
                    // bump22 is set when fewer than nbmps bulges fit and the next slot lands
                    // exactly on the bottom. Example: l = 10, krcol = 5 gives mbot = 1 and 5 + 3 =
                    // 8 = l - 2, so a 2-element reflector is needed there when nbmps >= 2.
                    bump22 = mbot < nbmps && krcol + 3 * m22 == (l - 2);
                    for (bulge = mtop - 1; bulge < mbot; bulge ++)
                    {
                        // Bulge b lives in rows kk + 1..kk + 3, three rows below bulge b - 1.
                        kk = krcol + 3 * bulge - 1;
                        if (kk + 1 == (k - 1))
                        {
                            // A new bulge uses the shift pair 2 * bulge and 2 * bulge + 1; bulge 1
                            // takes shifts 2 and 3.
                            AB( 3, q.From( k - 1, k - 1 ), n[2 * (bulge + 1) - 2], p[2 * (bulge + 1) - 2], n[2 * (bulge + 1) - 1], p[2 * (bulge + 1) - 1], w.Column( bulge ) );
                            alpha = w[0, bulge];
                            O( 3, ref alpha, ( w.ColumnFrom( 1, bulge ) ), out w.Values[w.GetIndex( 0, bulge )] );
                        }
                        else
                        {
                            // Chasing: the reflector is built from rows kk + 1..kk + 3 of column
                            // kk.
                            beta = q[kk + 1, kk];
                            w[1, bulge] = q[kk + 2, kk];
                            w[2, bulge] = q[kk + 3, kk];
                            O( 3, ref beta, ( w.ColumnFrom( 1, bulge ) ), out w.Values[w.GetIndex( 0, bulge )] );
                            // This tests for the pattern where the bulge's bottom row is zero in
                            // columns kk and kk + 1 but not in kk + 2. In that case a fresh
                            // reflector from the same shifts is tried as a replacement.
                            if (q[kk + 3, kk] == 0 && q[kk + 3, kk + 1] == 0 && q[kk + 3, kk + 2] != 0)
                            {
                                AB( 3, q.From( kk + 1, kk + 1 ), n[2 * (bulge + 1) - 2], p[2 * (bulge + 1) - 2], n[2 * (bulge + 1) - 1], p[2 * (bulge + 1) - 1], vt );
                                alpha = vt[0];
                                O( 3, ref alpha, (vt.From( 1, 1 ) ), out vt.Values[vt.GetIndex( 0 )] );
                                // With q[kk + 3, kk] known to be zero, refsum is the candidate
                                // reflector applied to column kk. The two terms below are the
                                // entries it would leave under row kk + 1.
                                refsum = vt[0] * (q[kk + 1, kk] + vt[1] * q[kk + 2, kk]);
                                // If those leftovers exceed ulp times the three nearby diagonal
                                // magnitudes, the candidate is rejected and the original reflector
                                // is used.
                                if (Math.Abs( q[kk + 2, kk] - refsum * vt[1] ) + Math.Abs( refsum * vt[2] ) > ulp * (Math.Abs( q[kk, kk] ) + Math.Abs( q[kk + 1, kk + 1] ) + Math.Abs( q[kk + 2, kk + 2] )))
                                {
                                    q[kk + 1, kk] = beta;
                                    q[kk + 2, kk] = 0;
                                    q[kk + 3, kk] = 0;
                                }
                                else
                                {
                                    // The candidate is accepted: column kk gets its reflected
                                    // value, and vt replaces the reflector in w.
                                    q[kk + 1, kk] = q[kk + 1, kk] - refsum;
                                    q[kk + 2, kk] = 0;
                                    q[kk + 3, kk] = 0;
                                    w[0, bulge] = vt[0];
                                    w[1, bulge] = vt[1];
                                    w[2, bulge] = vt[2];
                                }
                            }
                            else
                            {
                                // Normal case: the reflected column has beta at the subdiagonal
                                // and zeros below it.
                                q[kk + 1, kk] = beta;
                                q[kk + 2, kk] = 0;
                                q[kk + 3, kk] = 0;
                            }
                        }
                    }
                    // The 2-element reflector sits at slot m22, right after the last full bulge,
                    // and acts on rows kk + 1 and kk + 2.
                    kk = krcol + 3 * m22 - 1;
                    if (bump22)
                    {
                        if (kk + 1 == (k - 1))
                        {
                            AB( 2, q.From( kk + 1, kk + 1 ), n[2 * (m22 + 1) - 2], p[2 * (m22 + 1) - 2], n[2 * (m22 + 1) - 1], p[2 * (m22 + 1) - 1], w.Column( m22 ) );
                            beta = w[0, m22];
                            O( 2, ref beta, ( w.ColumnFrom( 1, m22 )
                             ), out w.Values[w.GetIndex( 0, m22 )] );
                        }
                        else
                        {
                            beta = q[kk + 1, kk];
                            w[1, m22] = q[kk + 2, kk];
                            O( 2, ref beta, ( w.ColumnFrom( 1, m22 ) ), out w.Values[w.GetIndex( 0, m22 )] );
                            q[kk + 1, kk] = beta;
                            q[kk + 2, kk] = 0;
                        }
                    }
                    // When accumulating, row updates stop at the window's last column; the blocked
                    // products apply x to the columns beyond it afterwards.
                    if (accumulate)
                    {
                        jbot = Math.Min( ndcol, l );
                    }
                    else if (a)
                    {
                        jbot = i;
                    }
                    else
                    {
                        jbot = l;
                    }
                    // Left application, one column at a time. mend admits only the bulges that
                    // reach column j: with krcol = 5, column 5 sees bulge 0 and column 8 sees
                    // bulges 0 and 1.
                    for (j = Math.Max( k, krcol ) - 1; j < jbot; j ++)
                    {
                        Array1D<float> hColumn = ( q.Column( j ) );
                        mend = Math.Min( mbot, ((j - krcol + 3) / 3) );
                        for (bulge = mtop - 1; bulge < mend; bulge ++)
                        {
                            kk = krcol + 3 * bulge - 1;
                            // For v = (1, w1, w2) and factor w0, refsum = w0 * (v · x), and x
                            // becomes x − refsum·v. Every reflector update in this method has this
                            // form.
                            refsum = w[0, bulge] * (hColumn[kk + 1] + w[1, bulge] * hColumn[kk + 2] + w[2, bulge] * hColumn[kk + 3]);
                            hColumn[kk + 1] = hColumn[kk + 1] - refsum;
                            hColumn[kk + 2] = hColumn[kk + 2] - refsum * w[1, bulge];
                            hColumn[kk + 3] = hColumn[kk + 3] - refsum * w[2, bulge];
                        }
                    }
                    if (bump22)
                    {
                        kk = krcol + 3 * m22 - 1;
                        for (j = Math.Max( kk + 2, k ) - 1; j < jbot; j ++)
                        {
                            refsum = w[0, m22] * (q[kk + 1, j] + w[1, m22] * q[kk + 2, j]);
                            q[kk + 1, j] = q[kk + 1, j] - refsum;
                            q[kk + 2, j] = q[kk + 2, j] - refsum * w[1, m22];
                        }
                    }
                    // The right applications start at row jtop. When accumulating, rows above the
                    // window are left to the blocked products.
                    if (accumulate)
                    {
                        jtop = Math.Max( k, incol );
                    }
                    else if (a)
                    {
                        jtop = 1;
                    }
                    else
                    {
                        jtop = k;
                    }
                    // The right application ends before row kk + 4. That row's only nonzero is
                    // assumed to be q[kk + 4, kk + 3], and it is written directly after the
                    // deflation checks.
                    for (bulge = mtop - 1; bulge < mbot; bulge ++)
                    {
                        Array1D<float> vColumn = ( w.Column( bulge ) );
                        // A zero factor means the reflection does nothing, so it is skipped.
                        if (w[0, bulge] != 0)
                        {
                            kk = krcol + 3 * bulge - 1;
                            for (j = jtop - 1; j < Math.Min( l, kk + 4 ); j ++)
                            {
                                refsum = vColumn[0] * (q[j, kk + 1] + vColumn[1] * q[j, kk + 2] + vColumn[2] * q[j, kk + 3]);
                                q[j, kk + 1] = q[j, kk + 1] - refsum;
                                q[j, kk + 2] = q[j, kk + 2] - refsum * vColumn[1];
                                q[j, kk + 3] = q[j, kk + 3] - refsum * vColumn[2];
                            }
                            if (accumulate)
                            {
                                // kms is the bulge's offset inside the window. With incol = k - 7
                                // and kk = k - 2, kms = 6, and x rows also start at 6, because
                                // rows above k are outside the block.
                                kms = kk - incol + 1;
                                for (j = Math.Max( 1, k - incol ) - 1; j < kdu; j ++)
                                {
                                    refsum = vColumn[0] * (x[j, kms] + vColumn[1] * x[j, kms + 1] + vColumn[2] * x[j, kms + 2]);
                                    x[j, kms] = x[j, kms] - refsum;
                                    x[j, kms + 1] = x[j, kms + 1] - refsum * vColumn[1];
                                    x[j, kms + 2] = x[j, kms + 2] - refsum * vColumn[2];
                                }
                            }
                            else if (b)
                            {
                                // Without accumulation, the reflector goes straight into rows s..u
                                // of v.
                                for (j = s - 1; j < u; j ++)
                                {
                                    refsum = vColumn[0] * (v[j, kk + 1] + vColumn[1] * v[j, kk + 2] + vColumn[2] * v[j, kk + 3]);
                                    v[j, kk + 1] = v[j, kk + 1] - refsum;
                                    v[j, kk + 2] = v[j, kk + 2] - refsum * vColumn[1];
                                    v[j, kk + 3] = v[j, kk + 3] - refsum * vColumn[2];
                                }
                            }
                        }
                    }
                    kk = krcol + 3 * m22 - 1;
                    if (bump22)
                    {
                        if (w[0, m22] != 0)
                        {
                            for (j = jtop - 1; j < Math.Min( l, kk + 4 ); j ++)
                            {
                                refsum = w[0, m22] * (q[j, kk + 1] + w[1, m22] * q[j, kk + 2]);
                                q[j, kk + 1] = q[j, kk + 1] - refsum;
                                q[j, kk + 2] = q[j, kk + 2] - refsum * w[1, m22];
                            }
                            if (accumulate)
                            {
                                kms = kk - incol + 1;
                                for (j = Math.Max( 1, k - incol ) - 1; j < kdu; j ++)
                                {
                                    refsum = w[0, m22] * (x[j, kms] + w[1, m22] * x[j, kms + 1]);
                                    x[j, kms] = x[j, kms] - refsum;
                                    x[j, kms + 1] = x[j, kms + 1] - refsum * w[1, m22];
                                }
                            }
                            else if (b)
                            {
                                for (j = s - 1; j < u; j ++)
                                {
                                    refsum = w[0, m22] * (v[j, kk + 1] + w[1, m22] * v[j, kk + 2]);
                                    v[j, kk + 1] = v[j, kk + 1] - refsum;
                                    v[j, kk + 2] = v[j, kk + 2] - refsum * w[1, m22];
                                }
                            }
                        }
                    }
                    // Deflation checks cover each subdiagonal entry just above the bulges and the
                    // one below the 2-element reflector. When the chain has reached the bottom,
                    // they also cover the block's last subdiagonal.
                    mstart = mtop;
                    // A position above row k lies outside the block and is skipped.
                    if (krcol + 3 * (mstart - 1) < k)
                    {
                        mstart ++;
                    }
                    mend = mbot;
                    if (bump22)
                    {
                        mend ++;
                    }
                    if (krcol == (l - 2))
                    {
                        mend ++;
                    }
                    for (bulge = mstart - 1; bulge < mend; bulge ++)
                    {
                        // Positions past the block are clipped to l - 1, so the last check is the
                        // subdiagonal entry at 0-based row l - 1.
                        kk = Math.Min( l - 1, krcol + 3 * bulge ) - 1;
                        if (q[kk + 1, kk] != 0)
                        {
                            test1 = Math.Abs( q[kk, kk] ) + Math.Abs( q[kk + 1, kk + 1] );
                            // When both adjacent diagonal entries are zero, neighbouring entries
                            // that lie inside k..l are summed instead.
                            if (test1 == 0)
                            {
                                if (kk >= k)
                                {
                                    test1 = test1 + Math.Abs( q[kk, kk - 1] );
                                }
                                if ((kk + 1) >= (k + 2))
                                {
                                    test1 = test1 + Math.Abs( q[kk, kk - 2] );
                                }
                                if ((kk + 1) >= (k + 3))
                                {
                                    test1 = test1 + Math.Abs( q[kk, kk - 3] );
                                }
                                if (kk < (l - 2))
                                {
                                    test1 = test1 + Math.Abs( q[kk + 2, kk + 1] );
                                }
                                if (kk < (l - 3))
                                {
                                    test1 = test1 + Math.Abs( q[kk + 3, kk + 1] );
                                }
                                if (kk < (l - 4))
                                {
                                    test1 = test1 + Math.Abs( q[kk + 4, kk + 1] );
                                }
                            }
                            // A subdiagonal entry that passes this first test goes on to a finer
                            // test. That test compares the off-diagonal pair with the diagonal
                            // entries and their difference, each sorted into a larger and a
                            // smaller magnitude.
                            if (Math.Abs( q[kk + 1, kk] ) <= Math.Max( smallNumber, ulp * test1 ))
                            {
                                h12 = Math.Max( Math.Abs( q[kk + 1, kk] ), Math.Abs( q[kk, kk + 1] ) );
                                h21 = Math.Min( Math.Abs( q[kk + 1, kk] ), Math.Abs( q[kk, kk + 1] ) );
                                h11 = Math.Max( Math.Abs( q[kk + 1, kk + 1] ), Math.Abs( q[kk, kk] - q[kk + 1, kk + 1] ) );
                                float h22 = Math.Min( Math.Abs( q[kk + 1, kk + 1] ), Math.Abs( q[kk, kk] - q[kk + 1, kk + 1] ) );
                                // scale > 0 because h12 >= |q[kk + 1, kk]|, which is nonzero here.
                                scale = h11 + h12;
                                test2 = h22 * (h11 / scale);
                                if (test2 != 0)
                                {
                                    if (h21 * (h12 / scale) <= Math.Max( smallNumber, ulp * test2 ))
                                    {
                                        q[kk + 1, kk] = 0;
                                    }
                                }
                                else
                                {
                                    // With test2 == 0 there is no second bound, so the entry is
                                    // zeroed.
                                    q[kk + 1, kk] = 0;
                                }
                            }
                        }
                    }
                    // Fill-in: each bulge that still has a row kk + 4 inside the block gets its
                    // reflector applied from the right to that row. Only q[kk + 4, kk + 3] is
                    // nonzero there, so the dot product reduces to w0 * w2 * q[kk + 4, kk + 3].
                    mend = Math.Min( nbmps, ((l - krcol - 1) / 3) );
                    for (bulge = mtop - 1; bulge < mend; bulge ++)
                    {
                        kk = krcol + 3 * bulge - 1;
                        refsum = w[0, bulge] * w[2, bulge] * q[kk + 4, kk + 3];
                        q[kk + 4, kk + 1] = -refsum;
                        q[kk + 4, kk + 2] = -(refsum * w[1, bulge]);
                        q[kk + 4, kk + 3] = q[kk + 4, kk + 3] - refsum * w[2, bulge];
                    }
                }
                // The window is finished; x now holds its reflections and is applied to the
                // columns right of it, the rows above it, and rows s..u of v.
                if (accumulate)
                {
                    if (a)
                    {
                        jtop = 1;
                        jbot = i;
                    }
                    else
                    {
                        jtop = k;
                        jbot = l;
                    }
                    // The general path multiplies by all of x. It is used when the structured path
                    // is off or the window is clipped at either end of the block.
                    if (!blocked22 || incol < k || ndcol > l || ns <= 2)
                    {
                        // k1 skips window rows above k, and nu trims columns past l. With kdu = 15
                        // and incol = k - 7, k1 = 6, and nu = 9 when ndcol <= l.
                        k1 = Math.Max( 1, k - incol ) - 1;
                        nu = kdu - Math.Max( 0, ndcol - l ) - k1;
                        for (jcol = Math.Min( ndcol, l ); ab > 0 ? jcol <= (jbot - 1) : jcol >= (jbot - 1); jcol += ab)
                        {
                            jlen = Math.Min( ab, jbot - jcol );
                            // This is a general product with beta 0: @as receives the transpose of
                            // x's trimmed block times the q strip, and the next call pairs @as
                            // with the same strip.
                            operations.MultiplyAndAddInPlace( TransposeOperation.ConjugateTranspose, TransposeOperation.None, nu, jlen, nu, 1, x.From( k1, k1 ), q.From( incol + k1, jcol ), 0, @as );
                            Z( MatrixTriangle.Both, nu, jlen, @as, q.From( incol + k1, jcol ) );
                        }
                        // Rows above the window, in chunks of y, are multiplied on the right by
                        // x's trimmed block, with z as the product buffer.
                        for (jrow = jtop - 1; y > 0 ? jrow <= (Math.Max( k, incol ) - 2) : jrow >= (Math.Max( k, incol ) - 2); jrow += y)
                        {
                            jlen = Math.Min( y, Math.Max( k, incol ) - jrow - 1 );
                            operations.MultiplyAndAddInPlace( TransposeOperation.None, TransposeOperation.None, jlen, nu, nu, 1, q.From( jrow, incol + k1 ), x.From( k1, k1 ), 0, z );
                            Z( MatrixTriangle.Both, jlen, nu, z, q.From( jrow, incol + k1 ) );
                        }
                        if (b)
                        {
                            for (jrow = s - 1; y > 0 ? jrow <= (u - 1) : jrow >= (u - 1); jrow += y)
                            {
                                jlen = Math.Min( y, u - jrow );
                                operations.MultiplyAndAddInPlace( TransposeOperation.None, TransposeOperation.None, jlen, nu, nu, 1, v.From( jrow, incol + k1 ), x.From( k1, k1 ), 0, z );
                                Z( MatrixTriangle.Both, jlen, nu, z, v.From( jrow, incol + k1 ) );
                            }
                        }
                    }
                    else
                    {
                        // Structured split of x at i2 and j2. With ns = 6 and kdu = 15: i2 = 8, j2
                        // = 7, knz = 7 and kzs = 1. The block at (j2, kzs) is taken as upper
                        // triangular and the block at (0, i2) as lower triangular, so those parts
                        // use triangular multiplies.
                        i2 = (kdu + 1) / 2;
                        i4 = kdu;
                        j2 = i4 - i2;
                        j4 = kdu;
                        kzs = j4 - j2 - ns - 1;
                        knz = ns + 1;
                        for (jcol = Math.Min( ndcol, l ); ab > 0 ? jcol <= (jbot - 1) : jcol >= (jbot - 1); jcol += ab)
                        {
                            jlen = Math.Min( ab, jbot - jcol );
                            // All products read the original q strip. @as assembles the full
                            // kdu-row result and is passed with q.From(incol, jcol) only by the
                            // final call.
                            Z( MatrixTriangle.Both, knz, jlen, q.From( incol + j2, jcol ), @as.From( kzs, 0 ) );
                            O( MatrixTriangle.Both, kzs, jlen, 0, 0, @as );
                            operations.TriangularMultiplyInPlace( MatrixOperationSide.Left, MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, knz, jlen, 1, x.From( j2, kzs ), @as.From( kzs, 0 ) );
                            // beta is 1 here, so this general product adds to the rows that the
                            // triangular multiply just filled.
                            operations.MultiplyAndAddInPlace( TransposeOperation.ConjugateTranspose, TransposeOperation.None, i2, jlen, j2, 1, x, q.From( incol, jcol ), 1, @as );
                            Z( MatrixTriangle.Both, j2, jlen, q.From( incol, jcol ), @as.From( i2, 0 ) );
                            operations.TriangularMultiplyInPlace( MatrixOperationSide.Left, MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, j2, jlen, 1, x.From( 0, i2 ), @as.From( i2, 0 ) );
                            operations.MultiplyAndAddInPlace( TransposeOperation.ConjugateTranspose, TransposeOperation.None, i4 - i2, jlen, j4 - j2, 1, x.From( j2, i2 ), q.From( incol + j2, jcol ), 1, @as.From( i2, 0 ) );
                            Z( MatrixTriangle.Both, kdu, jlen, @as, q.From( incol, jcol ) );
                        }
                        // Same split as for the columns, applied from the right to rows above the
                        // window, with z assembling the result.
                        for (jrow = jtop - 1; y > 0 ? jrow <= (Math.Max( incol, k ) - 2) : jrow >= (Math.Max( incol, k ) - 2); jrow += y)
                        {
                            jlen = Math.Min( y, Math.Max( incol, k ) - jrow - 1 );
                            Z( MatrixTriangle.Both, jlen, knz, q.From( jrow, incol + j2 ), z.From( 0, kzs ) );
                            O( MatrixTriangle.Both, jlen, kzs, 0, 0, z );
                            operations.TriangularMultiplyInPlace( MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, jlen, knz, 1, x.From( j2, kzs ), z.From( 0, kzs ) );
                            operations.MultiplyAndAddInPlace( TransposeOperation.None, TransposeOperation.None, jlen, i2, j2, 1, q.From( jrow, incol ), x, 1, z );
                            Z( MatrixTriangle.Both, jlen, j2, q.From( jrow, incol ), z.From( 0, i2 ) );
                            operations.TriangularMultiplyInPlace( MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, jlen, i4 - i2, 1, x.From( 0, i2 ), z.From( 0, i2 ) );
                            operations.MultiplyAndAddInPlace( TransposeOperation.None, TransposeOperation.None, jlen, i4 - i2, j4 - j2, 1, q.From( jrow, incol + j2 ), x.From( j2, i2 ), 1, z.From( 0, i2 ) );
                            Z( MatrixTriangle.Both, jlen, kdu, z, q.From( jrow, incol ) );
                        }
                        // The same split is applied from the right to rows s..u of v.
                        if (b)
                        {
                            for (jrow = s - 1; y > 0 ? jrow <= (u - 1) : jrow >= (u - 1); jrow += y)
                            {
                                jlen = Math.Min( y, u - jrow );
                                Z( MatrixTriangle.Both, jlen, knz, v.From( jrow, incol + j2 ), z.From( 0, kzs ) );
                                O( MatrixTriangle.Both, jlen, kzs, 0, 0, z );
                                operations.TriangularMultiplyInPlace( MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, jlen, knz, 1, x.From( j2, kzs ), z.From( 0, kzs ) );
                                operations.MultiplyAndAddInPlace( TransposeOperation.None, TransposeOperation.None, jlen, i2, j2, 1, v.From( jrow, incol ), x, 1, z );
                                Z( MatrixTriangle.Both, jlen, j2, v.From( jrow, incol ), z.From( 0, i2 ) );
                                operations.TriangularMultiplyInPlace( MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, jlen, i4 - i2, 1, x.From( 0, i2 ), z.From( 0, i2 ) );
                                operations.MultiplyAndAddInPlace( TransposeOperation.None, TransposeOperation.None, jlen, i4 - i2, j4 - j2, 1, v.From( jrow, incol + j2 ), x.From( j2, i2 ), 1, z.From( 0, i2 ) );
                                Z( MatrixTriangle.Both, jlen, kdu, z, v.From( jrow, incol ) );
                            }
                        }
                    }
                }
            }
        }
    }
}
