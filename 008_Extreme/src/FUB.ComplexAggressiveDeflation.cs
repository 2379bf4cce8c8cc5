/*
 * Two static helpers on a partial class for complex single-precision work on an upper Hessenberg
 * matrix h. The first copies a trailing jw-by-jw window of h into t and builds v from the
 * identity. It then uses the spike entry left of the window to decide which trailing diagonal
 * entries of t count as deflated. It returns the other diagonal entries as shifts and, when
 * anything changed, writes t back into h and applies v to the rest of h and to z in row and column
 * blocks. The second forms a scaled first column of (H - s1 I)(H - s2 I) for a 2-by-2 or 3-by-3
 * leading block.
 */
namespace Extreme
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra.Implementation;
    using System;

    internal partial class FUB
    {
        /// <summary>
        /// kTop and kBot are 1-based bounds of the active block, while kwTop and the h, t, v and
        /// shifts indices are 0-based. A workLength of -1 only reports the needed workspace length
        /// in work[0]. Otherwise shiftCount returns the kept shifts after infQr, and deflatedCount
        /// returns the entries found negligible.
        /// </summary>
        public static void O(bool wantT, bool wantZ, int n, int kTop, int kBot, int windowSize, Array2D<Complex<float>> h, int iLoZ, int iHiZ, Array2D<Complex<float>> z, out int shiftCount, out int deflatedCount, Array1D<Complex<float>> shifts, Array2D<Complex<float>> v, int horizontalBlockSize, Array2D<Complex<float>> t, int verticalBlockSize, Array2D<Complex<float>> wv, Array1D<Complex<float>> work, int workLength)
        {
            shiftCount = 0;
            deflatedCount = 0;
            LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
            Complex<float> zero = Complex<float>.Zero;
            Complex<float> one = Complex<float>.One;
            Complex<float> beta = Complex<float>.Zero;
            Complex<float> spike = Complex<float>.Zero;
            Complex<float> tau = Complex<float>.Zero;
            float magnitude = 0f;
            float safeMax = 0f;
            float safeMin = 0f;
            float smallNum = 0f;
            float ulp = 0f;
            int i = 0;
            int iFst = 0;
            int iLst = 0;
            int info = 0;
            int infQr = 0;
            int j = 0;
            int jw = 0;
            int kCol = 0;
            int kLn = 0;
            int knt = 0;
            int kRow = 0;
            int kwTop = 0;
            int lTop = 0;
            int lwk1 = 0;
            int lwk2 = 0;
            int lwkOpt = 0;
            int ldh = h.LeadingDimension;
            int ldv = v.LeadingDimension;
            int ldt = t.LeadingDimension;
            Func<Complex<float>, float> abs1 = (Complex<float> value) => Math.Abs(value.Re) + Math.Abs(value.Im);
            // The window is clipped to the active block, e.g. windowSize 10, kTop 1, kBot 4 gives
            // jw 4.
            jw = Math.Min(windowSize, kBot - kTop + 1);
            if (jw <= 2)
            {
                lwkOpt = 1;
            }
            else
            {
                // Each helper is called with length -1 and its required size is read back from
                // work[0]; the total reserves jw extra slots because later calls take
                // work.From(jw).
                FUB.O(jw, 1, jw - 1, t, work, work, -1, out info);
                lwk1 = (int)work[0].Re;
                FUB.Z(MatrixOperationSide.Right, TransposeOperation.None, jw, jw, 1, jw - 1, t, work, v, work, -1, out info);
                lwk2 = (int)work[0].Re;
                lwkOpt = jw + Math.Max(lwk1, lwk2);
            }
            // A size query returns before h, z or the counts are used further.
            if (workLength == -1)
            {
                work[0] = new Complex<float>(lwkOpt, 0f);
                return;
            }
            shiftCount = 0;
            deflatedCount = 0;
            work[0] = one;
            if (kTop > kBot)
            {
                return;
            }
            if (windowSize < 1)
            {
                return;
            }
            safeMin = FUB.O("SAFE MINIMUM");
            safeMax = 1f / safeMin;
            FUB.O(ref safeMin, ref safeMax);
            ulp = FUB.O("PRECISION");
            // The threshold grows with the matrix order n, so larger matrices tolerate a larger
            // absolute spike.
            smallNum = safeMin * (n / ulp);
            jw = Math.Min(windowSize, kBot - kTop + 1);
            // For kTop 1, kBot 6 and jw 4, kwTop is 2, so the window covers 0-based rows 2 to 5.
            // The spike is h[2,1], unless the window starts at the top of the active block, where
            // no such entry exists.
            kwTop = kBot - jw;
            if (kwTop + 1 == kTop)
            {
                spike = zero;
            }
            else
            {
                spike = h[kwTop, kwTop - 1];
            }
            // A one-by-one window is its own shift and is deflated instead when the spike is below
            // the threshold.
            if (kBot == kwTop + 1)
            {
                shifts[kwTop] = h[kwTop, kwTop];
                shiftCount = 1;
                deflatedCount = 0;
                if (abs1(spike) <= Math.Max(smallNum, ulp * abs1(h[kwTop, kwTop])))
                {
                    shiftCount = 0;
                    deflatedCount = 1;
                    if (kwTop + 1 > kTop)
                    {
                        h[kwTop, kwTop - 1] = zero;
                    }
                }
                work[0] = one;
                return;
            }
            FUB.O(MatrixTriangle.Upper, jw, jw, h.From(kwTop, kwTop), t);
            // A stride of ldh+1 walks the subdiagonal, so only the first subdiagonal is copied
            // below t's upper triangle.
            ops.Copy(jw - 1, h.VectorFrom(kwTop + 1, kwTop, ldh + 1), t.VectorFrom(1, 0, ldt + 1));
            FUB.O(MatrixTriangle.Full, jw, jw, zero, one, v);
            FUB.O(true, true, jw, 1, jw, t, shifts.From(kwTop), 1, jw, v, out infQr);
            shiftCount = jw;
            // Diagonal entries before infQr are left out of the deflation scan. knt only counts
            // passes, and each pass tests the current last undeflated entry.
            iLst = infQr + 1;
            knt = infQr + 1;
            for (; knt <= jw; knt++)
            {
                magnitude = abs1(t[shiftCount - 1, shiftCount - 1]);
                if (magnitude == 0f)
                {
                    magnitude = abs1(spike);
                }
                // With a spike of 1e-8, v[0,k] of 0.5, a diagonal magnitude of 1 and ulp of 1e-7,
                // the product 5e-9 is at most the threshold 1e-7, so the entry is deflated. A zero
                // diagonal falls back to the spike's own magnitude.
                if (abs1(spike) * abs1(v[0, shiftCount - 1]) <= Math.Max(smallNum, ulp * magnitude))
                {
                    shiftCount = shiftCount - 1;
                }
                else
                {
                    iFst = shiftCount - 1;
                    FUB.O('V', jw, t, v, iFst + 1, iLst, out info);
                    iLst++;
                }
            }
            // With no shifts left, the zeroed spike makes the write-back below run but skips the
            // reflector step.
            if (shiftCount == 0)
            {
                spike = zero;
            }
            // For each position from infQr on, this finds the undeflated diagonal entry with the
            // largest abs1 and passes it to the call only when it is not already at that position.
            if (shiftCount < jw)
            {
                i = infQr;
                for (; i < shiftCount; i++)
                {
                    iFst = i;
                    j = i + 1;
                    for (; j < shiftCount; j++)
                    {
                        if (abs1(t[j, j]) > abs1(t[iFst, iFst]))
                        {
                            iFst = j;
                        }
                    }
                    iLst = i + 1;
                    if (iFst + 1 != iLst)
                    {
                        FUB.O('V', jw, t, v, iFst + 1, iLst, out info);
                    }
                }
            }
            i = infQr;
            for (; i < jw; i++)
            {
                shifts[kwTop + i] = t[i, i];
            }
            // When nothing deflated and the spike is nonzero, h and z stay untouched and every
            // window entry counts as a shift.
            if (shiftCount < jw || spike == zero)
            {
                if (shiftCount > 1)
                {
                    if (spike != zero)
                    {
                        // The conjugated first row of v over the kept entries is used as the
                        // reflector vector. Its first slot is reset to one after beta and tau are
                        // computed from it.
                        ops.Copy(shiftCount, v.VectorFrom(0, 0, ldv), work);
                        i = 0;
                        for (; i < shiftCount; i++)
                        {
                            work[i] = Complex<float>.Conjugate(work[i]);
                        }
                        beta = work[0];
                        FUB.Z(shiftCount, ref beta, work.From(1), out tau);
                        work[0] = one;
                        // Entries below t's first subdiagonal are zeroed before the reflector is
                        // applied from the left with conj(tau) and from the right with tau.
                        FUB.O(MatrixTriangle.Lower, jw - 2, jw - 2, zero, zero, t.From(2, 0));
                        FUB.O(MatrixOperationSide.Left, shiftCount, jw, work, Complex<float>.Conjugate(tau), t, work.From(jw));
                        FUB.O(MatrixOperationSide.Right, shiftCount, shiftCount, work, tau, t, work.From(jw));
                        FUB.O(MatrixOperationSide.Right, jw, shiftCount, work, tau, v, work.From(jw));
                        FUB.O(jw, 1, shiftCount, t, work, work.From(jw), workLength - jw, out info);
                    }
                }
                if (kwTop + 1 > 1)
                {
                    // The new spike is conj(v[0,0]) times the old one, stored only when the window
                    // does not start at row 0.
                    h[kwTop, kwTop - 1] = Complex<float>.ConjugateMultiply(v[0, 0], spike);
                }
                FUB.O(MatrixTriangle.Upper, jw, jw, t, h.From(kwTop, kwTop));
                ops.Copy(jw - 1, t.VectorFrom(1, 0, ldt + 1), h.VectorFrom(kwTop + 1, kwTop, ldh + 1));
                if (shiftCount > 1 && spike != zero)
                {
                    FUB.Z(MatrixOperationSide.Right, TransposeOperation.None, jw, shiftCount, 1, shiftCount, t, work, v, work.From(jw), workLength - jw, out info);
                }
                if (wantT)
                {
                    lTop = 1;
                }
                else
                {
                    lTop = kTop;
                }
                kRow = lTop - 1;
                // The loop test accepts either sign of block size. Rows lTop-1 to kwTop-1 go in
                // chunks, e.g. lTop 1, kwTop 10, block 4 gives kRow 0, 4, 8 with kLn 4, 4, 2, and
                // wv holds each product before it is copied back.
                while (verticalBlockSize > 0 ? kRow <= kwTop - 1 : kRow >= kwTop - 1)
                {
                    kLn = Math.Min(verticalBlockSize, kwTop - kRow);
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, kLn, jw, jw, one, h.From(kRow, kwTop), v, zero, wv);
                    FUB.O(MatrixTriangle.Full, kLn, jw, wv, h.From(kRow, kwTop));
                    kRow += verticalBlockSize;
                }
                if (wantT)
                {
                    // kBot used as a 0-based column is the first column right of the window. t is
                    // reused here as scratch because its contents were already copied into h.
                    kCol = kBot;
                    while (horizontalBlockSize > 0 ? kCol <= n - 1 : kCol >= n - 1)
                    {
                        kLn = Math.Min(horizontalBlockSize, n - kCol);
                        ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.None, jw, kLn, jw, one, v, h.From(kwTop, kCol), zero, t);
                        FUB.O(MatrixTriangle.Full, jw, kLn, t, h.From(kwTop, kCol));
                        kCol += horizontalBlockSize;
                    }
                }
                if (wantZ)
                {
                    // iLoZ and iHiZ are 1-based, so rows iLoZ-1 through iHiZ-1 of z are updated.
                    kRow = iLoZ - 1;
                    while (verticalBlockSize > 0 ? kRow <= iHiZ - 1 : kRow >= iHiZ - 1)
                    {
                        kLn = Math.Min(verticalBlockSize, iHiZ - kRow);
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, kLn, jw, jw, one, z.From(kRow, kwTop), v, zero, wv);
                        FUB.O(MatrixTriangle.Full, kLn, jw, wv, z.From(kRow, kwTop));
                        kRow += verticalBlockSize;
                    }
                }
            }
            // For jw 6, four kept shifts and infQr 1, this gives 2 deflated and 3 shifts.
            deflatedCount = jw - shiftCount;
            shiftCount = shiftCount - infQr;
            work[0] = new Complex<float>(lwkOpt, 0f);
        }

        /// <summary>
        /// v is the first column of the product scaled by 1/scale. For h = [[2,1],[1,3]] with s1 =
        /// s2 = 0, scale is 3 and v is (5/3, 5/3), i.e. (5, 5)/3.
        /// </summary>
        public static void Z(int size, Array2D<Complex<float>> h, Complex<float> s1, Complex<float> s2, Array1D<Complex<float>> v)
        {
            Complex<float> zero = Complex<float>.Zero;
            Complex<float> h21s = Complex<float>.Zero;
            Complex<float> h31s = Complex<float>.Zero;
            float scale = 0f;
            Func<Complex<float>, float> abs1 = (Complex<float> value) => Math.Abs(value.Re) + Math.Abs(value.Im);
            if (size == 2)
            {
                scale = abs1(h[0, 0] - s2) + abs1(h[1, 0]);
                if (scale == 0f)
                {
                    v[0] = zero;
                    v[1] = zero;
                    return;
                }
                h21s = h[1, 0] / scale;
                v[0] = h21s * h[0, 1] + (h[0, 0] - s1) * ((h[0, 0] - s2) / scale);
                v[1] = h21s * (h[0, 0] + h[1, 1] - s1 - s2);
                return;
            }
            scale = abs1(h[0, 0] - s2) + abs1(h[1, 0]) + abs1(h[2, 0]);
            if (scale == zero)
            {
                v[0] = zero;
                v[1] = zero;
                v[2] = zero;
                return;
            }
            h21s = h[1, 0] / scale;
            h31s = h[2, 0] / scale;
            // The third row enters only through h[0,2], h[1,2], h[2,1], h[2,2] and h[2,0].
            v[0] = (h[0, 0] - s1) * ((h[0, 0] - s2) / scale) + h[0, 1] * h21s + h[0, 2] * h31s;
            v[1] = h21s * (h[0, 0] + h[1, 1] - s1 - s2) + h[1, 2] * h31s;
            v[2] = h31s * (h[0, 0] + h[2, 2] - s1 - s2) + h21s * h[2, 1];
        }
    }
}
