/*
 * Both O overloads run one sweep over rows a to b of the stride-4 array c, computing one
 * interleaved set of entries from the other. With i == 0 one set is read and the other written;
 * any other i swaps the roles. The first overload subtracts the shift k at every step and has two
 * formulations selected by v. The second runs unshifted and guards each division against a zero or
 * badly scaled sum using safeMin. Each performs b - a - 2 looped steps, then unrolls the last two
 * rows so the final values and their running minima return separately through out parameters,
 * before storing the last value and minE back into c.
 */
using System;

using Extreme.Collections;

namespace Extreme
{
    internal partial class FUB
    {
        /// <summary>
        /// k is the shift, and l with w sets threshold = w * (l + k). On return, m is the running
        /// minimum of all computed values, n the minimum before the last step, and p the minimum
        /// before the last two. q, s and u are the last three computed values, newest first.
        /// </summary>
        public static void O(int a, int b, Array1D<float> c, int i, float k, float l, out float m, out float n, out float p, out float q, out float s, out float u, bool v, float w)
        {
            m = 0f;
            n = 0f;
            p = 0f;
            q = 0f;
            s = 0f;
            u = 0f;

            var pos = 0;
            var pairPos = 0;
            var current = 0f;
            var minE = 0f;
            var ratio = 0f;
            var threshold = 0f;

            // Fewer than three rows leave every output at 0 and c untouched; a = 1, b = 2 gives 2
            // - 1 - 1 = 0 and returns.
            if (b - a - 1 <= 0)
                return;
            // A shift below half the threshold becomes 0. That sends the sweep into the later
            // branch, which also flushes computed values under the threshold to zero.
            threshold = w * (l + k);
            if (k < threshold * 0.5f)
                k = 0f;
            if (k != 0f)
            {
                // pos = 4a + i - 4 addresses the first row; with a = 1, i = 0, current starts from
                // c[0] and minE from c[4].
                pos = 4 * a + i - 4;
                minE = c[pos + 4];
                current = c[pos] - k;
                m = current;
                n = -c[pos];
                // With v set, each step divides once and reuses ratio. Without it, each step uses
                // two divisions and first checks current for a negative value.
                if (v)
                {
                    if (i == 0)
                    {
                        pos = 4 * a - 1;
                        // For a = 1, b = 5, pos takes 3 and 7, which is b - a - 2 steps. Each step
                        // writes the sum into c[pos - 2] and the scaled term into c[pos], reading
                        // c[pos - 1] and c[pos + 1].
                        for (; pos < 4 * (b - 3); pos += 4)
                        {
                            c[pos + -2] = current + c[pos - 1];
                            ratio = c[pos + 1] / c[pos + -2];
                            current = current * ratio - k;
                            m = Math.Min(m, current);
                            c[pos] = c[pos - 1] * ratio;
                            minE = Math.Min(c[pos], minE);
                        }
                    }
                    else
                    {
                        // Same step, but it writes one entry lower and reads one entry higher than
                        // the i == 0 loop.
                        pos = 4 * a - 1;
                        for (; pos < 4 * (b - 3); pos += 4)
                        {
                            c[pos + -3] = current + c[pos];
                            ratio = c[pos + 2] / c[pos + -3];
                            current = current * ratio - k;
                            m = Math.Min(m, current);
                            c[pos - 1] = c[pos] * ratio;
                            minE = Math.Min(c[pos - 1], minE);
                        }
                    }
                    // u and p capture the value and minimum after the loop. The two unrolled steps
                    // then produce s, setting n, and q, updating m. pairPos = pos + 2 * i - 1
                    // points at the read set for either i.
                    u = current;
                    p = m;

                    pos = 4 * (b - 2) - i - 1;
                    pairPos = pos + 2 * i - 1;
                    c[pos + -2] = u + c[pairPos];
                    c[pos] = c[pairPos + 2] * (c[pairPos] / c[pos + -2]);
                    s = c[pairPos + 2] * (u / c[pos + -2]) - k;
                    m = Math.Min(m, s);
                    n = m;

                    pos += 4;
                    pairPos = pos + 2 * i - 1;
                    c[pos + -2] = s + c[pairPos];
                    c[pos] = c[pairPos + 2] * (c[pairPos] / c[pos + -2]);
                    q = c[pairPos + 2] * (s / c[pos + -2]) - k;
                    m = Math.Min(m, q);
                }
                else
                {
                    if (i == 0)
                    {
                        pos = 4 * a - 1;
                        for (; pos < 4 * (b - 3); pos += 4)
                        {
                            c[pos + -2] = current + c[pos - 1];
                            // A negative current returns at once, after c[pos - 2] has already
                            // been written. This skips the final stores into c, and outputs not
                            // yet assigned stay 0.
                            if (current < 0f)
                            {
                                return;
                            }
                            c[pos] = c[pos + 1] * (c[pos - 1] / c[pos + -2]);
                            current = c[pos + 1] * (current / c[pos + -2]) - k;
                            m = Math.Min(m, current);
                            minE = Math.Min(minE, c[pos]);
                        }
                    }
                    else
                    {
                        pos = 4 * a - 1;
                        for (; pos < 4 * (b - 3); pos += 4)
                        {
                            c[pos + -3] = current + c[pos];
                            if (current < 0f)
                            {
                                return;
                            }
                            c[pos - 1] = c[pos + 2] * (c[pos] / c[pos + -3]);
                            current = c[pos + 2] * (current / c[pos + -3]) - k;
                            m = Math.Min(m, current);
                            minE = Math.Min(minE, c[pos - 1]);
                        }
                    }
                    u = current;
                    p = m;

                    pos = 4 * (b - 2) - i - 1;
                    pairPos = pos + 2 * i - 1;
                    c[pos + -2] = u + c[pairPos];
                    if (u < 0f)
                    {
                        return;
                    }
                    c[pos] = c[pairPos + 2] * (c[pairPos] / c[pos + -2]);
                    s = c[pairPos + 2] * (u / c[pos + -2]) - k;
                    m = Math.Min(m, s);
                    n = m;

                    pos += 4;
                    pairPos = pos + 2 * i - 1;
                    c[pos + -2] = s + c[pairPos];
                    if (s < 0f)
                    {
                        return;
                    }
                    c[pos] = c[pairPos + 2] * (c[pairPos] / c[pos + -2]);
                    q = c[pairPos + 2] * (s / c[pos + -2]) - k;
                    m = Math.Min(m, q);
                }
            }
            else
            {
                // Zero-shift branch: the same steps, except that each new current below threshold
                // becomes exactly 0 before it enters the minimum.
                pos = 4 * a + i - 4;
                minE = c[pos + 4];
                current = c[pos] - k;
                m = current;
                n = -c[pos];
                if (v)
                {
                    if (i == 0)
                    {
                        pos = 4 * a - 1;
                        for (; pos < 4 * (b - 3); pos += 4)
                        {
                            c[pos + -2] = current + c[pos - 1];
                            ratio = c[pos + 1] / c[pos + -2];
                            current = current * ratio - k;
                            // With w = 0.001, l = 2 and k = 0, threshold is 0.002, so a computed
                            // 0.0015 enters m as 0.
                            if (current < threshold)
                            {
                                current = 0f;
                            }
                            m = Math.Min(m, current);
                            c[pos] = c[pos - 1] * ratio;
                            minE = Math.Min(c[pos], minE);
                        }
                    }
                    else
                    {
                        pos = 4 * a - 1;
                        for (; pos < 4 * (b - 3); pos += 4)
                        {
                            c[pos + -3] = current + c[pos];
                            ratio = c[pos + 2] / c[pos + -3];
                            current = current * ratio - k;
                            if (current < threshold)
                            {
                                current = 0f;
                            }
                            m = Math.Min(m, current);
                            c[pos - 1] = c[pos] * ratio;
                            minE = Math.Min(c[pos - 1], minE);
                        }
                    }
                    u = current;
                    p = m;

                    pos = 4 * (b - 2) - i - 1;
                    pairPos = pos + 2 * i - 1;
                    c[pos + -2] = u + c[pairPos];
                    c[pos] = c[pairPos + 2] * (c[pairPos] / c[pos + -2]);
                    s = c[pairPos + 2] * (u / c[pos + -2]) - k;
                    m = Math.Min(m, s);
                    n = m;

                    pos += 4;
                    pairPos = pos + 2 * i - 1;
                    c[pos + -2] = s + c[pairPos];
                    c[pos] = c[pairPos + 2] * (c[pairPos] / c[pos + -2]);
                    q = c[pairPos + 2] * (s / c[pos + -2]) - k;
                    m = Math.Min(m, q);
                }
                else
                {
                    if (i == 0)
                    {
                        pos = 4 * a - 1;
                        for (; pos < 4 * (b - 3); pos += 4)
                        {
                            c[pos + -2] = current + c[pos - 1];
                            if (current < 0f)
                            {
                                return;
                            }
                            c[pos] = c[pos + 1] * (c[pos - 1] / c[pos + -2]);
                            current = c[pos + 1] * (current / c[pos + -2]) - k;
                            if (current < threshold)
                            {
                                current = 0f;
                            }
                            m = Math.Min(m, current);
                            minE = Math.Min(minE, c[pos]);
                        }
                    }
                    else
                    {
                        pos = 4 * a - 1;
                        for (; pos < 4 * (b - 3); pos += 4)
                        {
                            c[pos + -3] = current + c[pos];
                            if (current < 0f)
                            {
                                return;
                            }
                            c[pos - 1] = c[pos + 2] * (c[pos] / c[pos + -3]);
                            current = c[pos + 2] * (current / c[pos + -3]) - k;
                            if (current < threshold)
                            {
                                current = 0f;
                            }
                            m = Math.Min(m, current);
                            minE = Math.Min(minE, c[pos - 1]);
                        }
                    }
                    u = current;
                    p = m;

                    pos = 4 * (b - 2) - i - 1;
                    pairPos = pos + 2 * i - 1;
                    c[pos + -2] = u + c[pairPos];
                    if (u < 0f)
                    {
                        return;
                    }
                    c[pos] = c[pairPos + 2] * (c[pairPos] / c[pos + -2]);
                    s = c[pairPos + 2] * (u / c[pos + -2]) - k;
                    m = Math.Min(m, s);
                    n = m;

                    pos += 4;
                    pairPos = pos + 2 * i - 1;
                    c[pos + -2] = s + c[pairPos];
                    if (s < 0f)
                    {
                        return;
                    }
                    c[pos] = c[pairPos + 2] * (c[pairPos] / c[pos + -2]);
                    q = c[pairPos + 2] * (s / c[pos + -2]) - k;
                    m = Math.Min(m, q);
                }
            }
            // pos is the last unrolled position here, so q is stored two entries after it and minE
            // at 4b - i - 1; for b = 5, i = 0 these are c[17] and c[19].
            c[pos + 2] = q;
            c[4 * b - i - 1] = minE;
        }

        /// <summary>
        /// Unshifted sweep: k ends as the running minimum, l as the minimum before the last step,
        /// and m as the minimum before the last two. n, p and q are the last three values, newest
        /// first.
        /// </summary>
        public static void O(int a, int b, Array1D<float> c, int i, out float k, out float l, out float m, out float n, out float p, out float q)
        {
            k = 0f;
            l = 0f;
            m = 0f;
            n = 0f;
            p = 0f;
            q = 0f;

            var pos = 0;
            var pairPos = 0;
            var current = 0f;
            var minE = 0f;
            var safeMin = 0f;
            var ratio = 0f;

            // Same early return as the shifted overload when there are fewer than three rows.
            if (b - a - 1 <= 0)
                return;
            safeMin = O("Safe minimum");
            pos = 4 * a + i - 4;
            minE = c[pos + 4];
            current = c[pos];

            k = current;
            if (i == 0)
            {
                pos = 4 * a - 1;
                for (; pos < 4 * (b - 3); pos += 4)
                {
                    c[pos + -2] = current + c[pos - 1];
                    // A sum of exactly 0 sets the written entry to 0 and restarts current, and k,
                    // from the next read entry. minE is set to 0, so the minimum in k covers only
                    // the rows after that point.
                    if (c[pos + -2] == 0f)
                    {
                        c[pos] = 0f;
                        current = c[pos + 1];
                        k = current;
                        minE = 0f;
                    }
                    else if (!(safeMin * c[pos + 1] < c[pos + -2]) || !(safeMin * c[pos + -2] < c[pos + 1]))
                    {
                        c[pos] = c[pos + 1] * (c[pos - 1] / c[pos + -2]);
                        current = c[pos + 1] * (current / c[pos + -2]);
                    }
                    else
                    {
                        ratio = c[pos + 1] / c[pos + -2];
                        c[pos] = c[pos - 1] * ratio;
                        current *= ratio;
                    }
                    k = Math.Min(k, current);
                    minE = Math.Min(minE, c[pos]);
                }
            }
            else
            {
                pos = 4 * a - 1;
                for (; pos < 4 * (b - 3); pos += 4)
                {
                    c[pos + -3] = current + c[pos];
                    if (c[pos + -3] == 0f)
                    {
                        c[pos - 1] = 0f;
                        current = c[pos + 2];
                        k = current;
                        minE = 0f;
                    }
                    else if (!(safeMin * c[pos + 2] < c[pos + -3]) || !(safeMin * c[pos + -3] < c[pos + 2]))
                    {
                        c[pos - 1] = c[pos + 2] * (c[pos] / c[pos + -3]);
                        current = c[pos + 2] * (current / c[pos + -3]);
                    }
                    else
                    {
                        ratio = c[pos + 2] / c[pos + -3];
                        c[pos - 1] = c[pos] * ratio;
                        current *= ratio;
                    }
                    k = Math.Min(k, current);
                    minE = Math.Min(minE, c[pos - 1]);
                }
            }
            q = current;
            m = k;

            // The two unrolled steps repeat the loop body with the same zero and scaling cases,
            // feeding q into p and p into n.
            pos = 4 * (b - 2) - i - 1;
            pairPos = pos + 2 * i - 1;
            c[pos + -2] = q + c[pairPos];
            if (c[pos + -2] == 0f)
            {
                c[pos] = 0f;
                p = c[pairPos + 2];
                k = p;
                minE = 0f;
            }
            else if (!(safeMin * c[pairPos + 2] < c[pos + -2]) || !(safeMin * c[pos + -2] < c[pairPos + 2]))
            {
                c[pos] = c[pairPos + 2] * (c[pairPos] / c[pos + -2]);
                p = c[pairPos + 2] * (q / c[pos + -2]);
            }
            else
            {
                ratio = c[pairPos + 2] / c[pos + -2];
                c[pos] = c[pairPos] * ratio;
                p = q * ratio;
            }
            k = Math.Min(k, p);
            l = k;

            pos += 4;
            pairPos = pos + 2 * i - 1;
            c[pos + -2] = p + c[pairPos];
            if (c[pos + -2] == 0f)
            {
                c[pos] = 0f;
                n = c[pairPos + 2];
                k = n;
                minE = 0f;
            }
            else if (!(safeMin * c[pairPos + 2] < c[pos + -2]) || !(safeMin * c[pos + -2] < c[pairPos + 2]))
            {
                c[pos] = c[pairPos + 2] * (c[pairPos] / c[pos + -2]);
                n = c[pairPos + 2] * (p / c[pos + -2]);
            }
            else
            {
                ratio = c[pairPos + 2] / c[pos + -2];
                c[pos] = c[pairPos] * ratio;
                n = p * ratio;
            }
            k = Math.Min(k, n);
            // n and minE are stored at the same positions as in the shifted overload.
            c[pos + 2] = n;
            c[4 * b - i - 1] = minE;
        }
    }
}
