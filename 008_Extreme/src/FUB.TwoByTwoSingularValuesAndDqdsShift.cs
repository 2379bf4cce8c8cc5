/*
 * The first AB treats the magnitudes of a, b and c as the entries of an upper triangular 2 by 2
 * matrix and returns the smaller value in i and the larger in k. It works only from ratios of the
 * magnitudes, so no input is ever squared. The second AB chooses the shift u from the current
 * minima and the trailing entries of c, and records in v which case decided it. w carries a factor
 * between calls that only the fallback case reads and updates.
 */
using System;

using Extreme.Collections;
using Extreme.Mathematics;

namespace Extreme
{
    internal partial class FUB
    {
        public static void AB(float a, float b, float c, out float i, out float k)
        {
            i = 0f;
            k = 0f;

            var sum = 0f;
            var difference = 0f;
            var ratio = 0f;
            var scale = 0f;
            var minAbs = 0f;
            var maxAbs = 0f;
            var absG = 0f;
            var absH = 0f;
            var absF = Math.Abs(a);
            absG = Math.Abs(b);
            absH = Math.Abs(c);
            minAbs = Math.Min(absF, absH);
            maxAbs = Math.Max(absF, absH);
            // If a or c is zero, i is 0 and k is the hypotenuse of the other two magnitudes; a =
            // 0, b = 3, c = 4 gives k = 4 * sqrt(1 + 0.5625) = 5.
            if (minAbs == 0f)
            {
                i = 0f;
                if (maxAbs == 0f)
                {
                    k = absG;
                    return;
                }
                k = Math.Max(maxAbs, absG) * (float)Math.Sqrt(1f + (float)Elementary.Pow(Math.Min(maxAbs, absG) / Math.Max(maxAbs, absG), 2));
                return;
            }
            // When |b| is below the larger diagonal magnitude, every ratio is at most 1. For a =
            // 3, b = 0, c = 4 this gives sum 1.75, difference 0.25, ratio 0 and scale 1, so i = 3
            // and k = 4.
            if (absG < maxAbs)
            {
                sum = 1f + minAbs / maxAbs;
                difference = (maxAbs - minAbs) / maxAbs;
                ratio = (float)Elementary.Pow(absG / maxAbs, 2);
                scale = 2f / ((float)Math.Sqrt(sum * sum + ratio) + (float)Math.Sqrt(difference * difference + ratio));
                i = minAbs * scale;
                k = maxAbs / scale;
                return;
            }
            // Otherwise the ratios are taken against |b|. If maxAbs / absG underflows to 0, k is
            // |b| itself.
            ratio = maxAbs / absG;
            if (ratio == 0f)
            {
                i = minAbs * maxAbs / absG;
                k = absG;
                return;
            }
            sum = 1f + minAbs / maxAbs;
            difference = (maxAbs - minAbs) / maxAbs;
            // These are the formulas of the branch above rewritten with ratio = maxAbs / absG at
            // most 1. The factors of 2 reappear as i + i and scale + scale.
            scale = 1f / ((float)Math.Sqrt(1f + (float)Elementary.Pow(sum * ratio, 2)) + (float)Math.Sqrt(1f + (float)Elementary.Pow(difference * ratio, 2)));
            i = minAbs * scale * ratio;
            i = i + i;
            k = absG / (scale + scale);
        }

        /// <summary>
        /// Chooses the shift for the next dqds step on rows a..b of the qd array c, with stride 4
        /// and ping-pong index i; l, m, n are the latest minimum and related d values, and v
        /// brings in the last shift type and returns the new one, which steers later choices.
        /// </summary>
        public static void AB(int a, int b, Array1D<float> c, int i, int k, float l, float m, float n, float p, float q, float s, out float u, ref int v, ref float w)
        {
            u = 0f;

            var pos = 0;
            var end = 0;
            var start = 0;
            var a2 = 0f;
            var b1 = 0f;
            var b2 = 0f;
            var gam = 0f;
            var gap1 = 0f;
            var gap2 = 0f;
            var shift = 0f;

            // A non-positive minimum makes the shift its negation, with v = -1.
            if (l <= 0f)
            {
                u = -l;
                v = -1;
                return;
            }
            // end = 4b + i anchors reads of the trailing rows of c. A k below b matches no case
            // and returns u = 0 with v unchanged.
            end = 4 * b + i;
            if (k == b)
            {
                // This case applies when the minimum equals p or q. b1 and b2 multiply two square
                // roots rather than taking the root of a product, so the intermediate product
                // cannot overflow.
                if (l == p || l == q)
                {
                    b1 = (float)Math.Sqrt(c[end - 4]) * (float)Math.Sqrt(c[end - 6]);
                    b2 = (float)Math.Sqrt(c[end - 8]) * (float)Math.Sqrt(c[end - 10]);
                    a2 = c[end - 8] + c[end - 6];
                    // gap2 is 0.75 n - a2. The looser bound b1 + b2 replaces b2 * b2 / gap2 when
                    // gap2 is not positive or not above b2.
                    if (l == p && m == q)
                    {
                        gap2 = n - a2 - n * 0.25f;
                        if (gap2 > 0f && gap2 > b2)
                            gap1 = a2 - p - b2 / gap2 * b2;
                        else
                            gap1 = a2 - p - b1 - b2;
                        // Example: p = l = 1, b1 = 0.1, gap1 = 0.5 gives shift = max(1 - 0.02,
                        // 0.5) = 0.98.
                        if (gap1 > 0f && gap1 > b1)
                        {
                            shift = Math.Max(p - b1 / gap1 * b1, 0.5f * l);
                            v = -2;
                        }
                        else
                        {
                            // shift starts at p - b1 when that is positive, is lowered to a2 - b1
                            // - b2 when that is positive, and is raised to at least 0.333 l.
                            shift = 0f;
                            if (p > b1)
                                shift = p - b1;
                            if (a2 > b1 + b2)
                                shift = Math.Min(shift, a2 - b1 - b2);
                            shift = Math.Max(shift, 0.333f * l);
                            v = -3;
                        }
                    }
                    else
                    {
                        // An early return below exits before u is set, so u stays 0 while v keeps
                        // -4.
                        v = -4;
                        shift = 0.25f * l;
                        if (l == p)
                        {
                            gam = p;
                            a2 = 0f;
                            if (c[end - 6] > c[end - 8])
                            {
                                return;
                            }
                            b2 = c[end - 6] / c[end - 8];
                            start = end - 9;
                        }
                        else
                        {
                            start = end - 2 * i;
                            b2 = c[start - 3];
                            gam = q;
                            if (c[start - 5] > c[start - 3])
                            {
                                return;
                            }
                            a2 = c[start - 5] / c[start - 3];
                            if (c[end - 10] > c[end - 12])
                            {
                                return;
                            }
                            b2 = c[end - 10] / c[end - 12];
                            start = end - 13;
                        }
                        a2 += b2;
                        // Each pass steps four entries back, multiplies b2 by c[pos] / c[pos - 2]
                        // and adds the result to a2. It stops when b2 reaches 0, when a term falls
                        // under 1% of a2, or once a2 exceeds 0.563. It returns if any ratio would
                        // exceed 1.
                        pos = start - 1;
                        for (; pos >= 4 * a + i - 2; pos -= 4)
                        {
                            if (b2 == 0f)
                            {
                                break;
                            }
                            b1 = b2;
                            if (c[pos] > c[pos + -2])
                            {
                                return;
                            }
                            b2 *= c[pos] / c[pos + -2];
                            a2 += b2;
                            if (100f * Math.Max(b2, b1) < a2 || 0.563f < a2)
                            {
                                break;
                            }
                        }
                        // The sum inflated by 5% must stay under 0.563 to replace l / 4; a2 = 0.25
                        // gives shift = gam * 0.5 / 1.25 = 0.4 gam.
                        a2 = 1.05f * a2;
                        if (a2 < 0.563f)
                        {
                            shift = gam * (1f - (float)Math.Sqrt(a2)) / (1f + a2);
                        }
                    }
                }
                else if (l == s)
                {
                    // The same ratio walk extends a2 only when more than three rows remain (b - a
                    // > 2).
                    v = -5;
                    shift = 0.25f * l;
                    start = end - 2 * i;
                    b1 = c[start - 3];
                    b2 = c[start - 7];
                    gam = s;
                    if (c[start - 9] > b2 || c[start - 5] > b1)
                    {
                        return;
                    }
                    a2 = c[start - 9] / b2 * (1f + c[start - 5] / b1);
                    if (b - a > 2)
                    {
                        b2 = c[end - 14] / c[end - 16];
                        a2 += b2;
                        pos = end - 18;
                        for (; pos >= 4 * a + i - 2; pos -= 4)
                        {
                            if (b2 == 0f)
                            {
                                break;
                            }
                            b1 = b2;
                            if (c[pos] > c[pos + -2])
                            {
                                return;
                            }
                            b2 *= c[pos] / c[pos + -2];
                            a2 += b2;
                            if (100f * Math.Max(b2, b1) < a2 || 0.563f < a2)
                            {
                                break;
                            }
                        }
                        a2 = 1.05f * a2;
                    }
                    if (a2 < 0.563f)
                    {
                        shift = gam * (1f - (float)Math.Sqrt(a2)) / (1f + a2);
                    }
                }
                else
                {
                    // w grows a third of the way toward 1 after another -6, is set to 0.08325
                    // after -18, and resets to 0.25 otherwise. From 0.25, a repeat gives 0.25 +
                    // 0.333 * 0.75 = 0.49975.
                    if (v == -6)
                        w = w + 0.333f * (1f - w);
                    else if (v == -18)
                        w = 0.08325f;
                    else
                        w = 0.25f;
                    shift = w * l;
                    v = -6;
                }
            }
            else if (k == b + 1)
            {
                // For k = b + 1 the estimates use m. v is -7 when m and n equal q and s, or -8 if
                // the gap test below fails. Otherwise v is -9 with shift m / 4, or m / 2 when m
                // equals q.
                if (m == q && n == s)
                {
                    v = -7;
                    shift = 0.333f * m;
                    if (c[end - 6] > c[end - 8])
                    {
                        return;
                    }
                    b1 = c[end - 6] / c[end - 8];
                    b2 = b1;
                    if (b2 != 0f)
                    {
                        pos = 4 * b + i - 10;
                        for (; pos >= 4 * a + i - 2; pos -= 4)
                        {
                            a2 = b1;
                            if (c[pos] > c[pos + -2])
                            {
                                return;
                            }
                            b1 *= c[pos] / c[pos + -2];
                            b2 += b1;
                            if (100f * Math.Max(b1, a2) < b2)
                            {
                                break;
                            }
                        }
                    }
                    // b2 becomes the root of the inflated ratio sum, and a2 = m / (1 + b2^2). When
                    // gap2 = n / 2 - a2 is not positive or not above b2 * a2, the correction uses
                    // 1.01 * b2 instead of the gap term.
                    b2 = (float)Math.Sqrt(1.05f * b2);
                    a2 = m / (1f + (float)Elementary.Pow(b2, 2));
                    gap2 = 0.5f * n - a2;
                    if (gap2 > 0f && gap2 > b2 * a2)
                    {
                        shift = Math.Max(shift, a2 * (1f - 1.01f * a2 * (b2 / gap2) * b2));
                    }
                    else
                    {
                        shift = Math.Max(shift, a2 * (1f - 1.01f * b2));
                        v = -8;
                    }
                }
                else
                {
                    shift = 0.25f * m;
                    if (m == q)
                    {
                        shift = 0.5f * m;
                    }
                    v = -9;
                }
            }
            else if (k == b + 2)
            {
                // For k = b + 2 the same scheme runs on n with v = -10, but only when the entry at
                // end - 6 is under half of the one at end - 8; otherwise the shift is n / 4 with v
                // = -11.
                if (n == s && 2f * c[end - 6] < c[end - 8])
                {
                    v = -10;
                    shift = 0.333f * n;
                    if (c[end - 6] > c[end - 8])
                    {
                        return;
                    }
                    b1 = c[end - 6] / c[end - 8];
                    b2 = b1;
                    if (b2 != 0f)
                    {
                        pos = 4 * b + i - 10;
                        for (; pos >= 4 * a + i - 2; pos -= 4)
                        {
                            if (c[pos] > c[pos + -2])
                            {
                                return;
                            }
                            b1 *= c[pos] / c[pos + -2];
                            b2 += b1;
                            if (100f * b1 < b2)
                            {
                                break;
                            }
                        }
                    }
                    b2 = (float)Math.Sqrt(1.05f * b2);
                    a2 = n / (1f + (float)Elementary.Pow(b2, 2));
                    gap2 = c[end - 8] + c[end - 10] - (float)Math.Sqrt(c[end - 12]) * (float)Math.Sqrt(c[end - 10]) - a2;
                    if (gap2 > 0f && gap2 > b2 * a2)
                    {
                        shift = Math.Max(shift, a2 * (1f - 1.01f * a2 * (b2 / gap2) * b2));
                    }
                    else
                    {
                        shift = Math.Max(shift, a2 * (1f - 1.01f * b2));
                    }
                }
                else
                {
                    shift = 0.25f * n;
                    v = -11;
                }
            }
            else if (k > b + 2)
            {
                shift = 0f;
                v = -12;
            }
            // u receives shift only here, so every early return above leaves u at 0.
            u = shift;
        }
    }
}
