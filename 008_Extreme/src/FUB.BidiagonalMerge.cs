/*
 * BB validates its sizes a and b and its flag c, then divides the float workspace s and the int
 * workspace q into consecutive regions sized from order = a + b + 1. It divides k and l by scale,
 * the largest magnitude among k, l and entries 0..order-1 of i. Two O calls follow. The first
 * returns kCount, and the second (the O in FUB.BidiagonalMergeVectors) takes kCount as its count
 * and as the leading dimension of the Q region.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal partial class FUB
    {
        public static void BB(int a, int b, int c, Array1D<float> i, ref float k, ref float l, Array2D<float> m, Array2D<float> n, Array1D<int> p, Array1D<int> q, Array1D<float> s, out int u)
        {
            u = 0;

            var typeStart = 0;
            var index = 0;
            var permStart = 0;
            var sortStart = 0;
            var deflStart = 0;
            var qStart = 0;
            var sigmaStart = 0;
            var u2Start = 0;
            var vt2Start = 0;
            var zStart = 0;
            var kCount = 0;
            var ldq = 0;
            var ldu2 = 0;
            var ldvt2 = 0;
            var columns = 0;
            var order = 0;
            var remaining = 0;
            float scale = 0f;
            int ldu = m.LeadingDimension;
            _ = n.LeadingDimension;
            u = 0;
            // u reports the first bad argument as a negated position: -1 for a < 1, -2 for b < 1,
            // and -3 for c outside 0..1.
            if (a < 1)
                u = -1;
            else if (b < 1)
                u = -2;
            else if (c < 0 | c > 1)
                u = -3;
            if (u != 0)
            {
                ManagedLapack.ReportError("SLASD1", -u);
                return;
            }
            order = a + b + 1;
            columns = order + c;
            ldu2 = order;
            ldvt2 = columns;
            // Float layout for a = 3, b = 4, c = 1 (order 8, columns 9): z starts at 0, sigma at
            // 9, U2 (8 by 8) at 17, VT2 (9 by 9) at 81, and Q from 162.
            zStart = 0;
            sigmaStart = zStart + columns;
            u2Start = sigmaStart + order;
            vt2Start = u2Start + ldu2 * order;
            qStart = vt2Start + ldvt2 * columns;
            permStart = 0;
            sortStart = permStart + order;
            typeStart = sortStart + order;
            deflStart = typeStart + order;
            scale = Math.Max(Math.Abs(k), Math.Abs(l));
            // Zeroing i[a] before the scan keeps that entry out of scale.
            i[a] = 0f;
            index = 0;
            for (; index < order; index++)
            {
                if (Math.Abs(i[index]) > scale)
                    scale = Math.Abs(i[index]);
            }
            O('G', 0, 0, scale, 1f, order, 1, i.AsArray2DFrom(0, order), out u);
            k = k / scale;
            l = l / scale;
            O(a, b, c, out kCount, i, s.From(zStart), k, l, m, n, s.From(sigmaStart), s.AsArray2DFrom(u2Start, ldu2), s.AsArray2DFrom(vt2Start, ldvt2), q.From(deflStart), q.From(permStart), q.From(sortStart), p, q.From(typeStart), out u);
            ldq = kCount;
            O(a, b, c, kCount, i, s.AsArray2DFrom(qStart, ldq), s.From(sigmaStart), m, s.AsArray2DFrom(u2Start, ldu2), n, s.AsArray2DFrom(vt2Start, ldvt2), q.From(sortStart), q.From(typeStart), s.From(zStart), out u);
            // A nonzero status from the vector step skips the closing calls on i and p.
            if (u != 0)
                return;
            O('G', 0, 0, 1f, scale, order, 1, i.AsArray2DFrom(0, order), out u);
            int mergeFirst = kCount;
            remaining = order - kCount;
            O(mergeFirst, remaining, i, 1, -1, p);
        }
    }
}
