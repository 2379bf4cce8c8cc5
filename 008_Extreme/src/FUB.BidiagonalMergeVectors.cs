/*
 * O rebuilds n and q from i computed values for a problem of order a + b + 1 with c extra columns.
 * With i = 1 it copies one row and one column directly. Otherwise it calls another O once per
 * column and recomputes w from the resulting n and q so that w keeps the signs of the incoming w.
 * It then normalizes columns into l and multiplies them back through p into n and through s into
 * q. The counts in v split the columns of p and the rows of s into three consecutive groups, so
 * each product reads only selected groups.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics;

namespace Extreme
{
    internal partial class FUB
    {
        public static void O(int a, int b, int c, int i, Array1D<float> k, Array2D<float> l, Array1D<float> m, Array2D<float> n, Array2D<float> p, Array2D<float> q, Array2D<float> s, Array1D<int> u, Array1D<int> v, Array1D<float> w, out int x)
        {
            x = 0;

            var ops = CoreImplementations<float>.LinearAlgebra;
            var innerCount = 0;
            var row = 0;
            var col = 0;
            var jc = 0;
            var ktemp = 0;
            var columns = 0;
            var order = 0;
            var nl = 0;
            var nlp1 = 0;
            var nrp1 = 0;
            float rho = 0f;
            float temp = 0f;
            int ldq = l.LeadingDimension;
            int ldu = n.LeadingDimension;
            int ldu2 = p.LeadingDimension;
            int ldvt = q.LeadingDimension;
            int ldvt2 = s.LeadingDimension;
            // x reports the first bad argument as a negated position: -1, -2 and -3 for a, b and
            // c; -4 for i outside 1..order; -7 to -16 when the leading dimension of l, n, p, q or
            // s is too small.
            x = 0;
            if (a < 1)
                x = -1;
            else if (b < 1)
                x = -2;
            else if (c != 1 & c != 0)
                x = -3;
            // For a = 3, b = 4, c = 1: order is 8, columns 9, nl 3 and nlp1 4. Later nrp1 = b + c
            // = 5, the count of columns from nlp1 to the end.
            order = a + b + 1;
            columns = order + c;
            nl = a;
            nlp1 = a + 1;
            if (i < 1 || i > order)
                x = -4;
            else if (ldq < i)
                x = -7;
            else if (ldu < order)
                x = -10;
            else if (ldu2 < order)
                x = -12;
            else if (ldvt < columns)
                x = -14;
            else if (ldvt2 < columns)
                x = -16;
            if (x != 0)
            {
                ManagedLapack.ReportError("SLASD3", -x);
                return;
            }
            // With one value, k[0] is |w[0]|, row 0 of s becomes row 0 of q, and column 0 of n is
            // column 0 of p, negated when w[0] is not positive.
            if (i == 1)
            {
                k[0] = Math.Abs(w[0]);
                ops.Copy(columns, s.Row(0), q.Row(0));
                if (w[0] > 0f)
                {
                    ops.Copy(order, (ArraySlice<float>)p.Column(0), (ArraySlice<float>)n.Column(0));
                    return;
                }
                row = 0;
                for (; row < order; row++)
                    n[row, 0] = -p[row, 0];
            }
            else
            {
                row = 0;
                for (; row < i; row++)
                    m[row] = O(m[row], m[row]) - m[row];
                // Column 0 of l keeps the incoming w so its signs survive the rebuild of w below.
                ops.Copy(i, (ArraySlice<float>)w, l.VectorFrom(0, 0, 1));
                rho = ops.TwoNorm(i, (ArraySlice<float>)w);
                O('G', 0, 0, rho, 1f, i, 1, w.AsArray2DFrom(0, i), out x);
                // rho enters the O call as the norm and is squared before the per-column calls
                // receive it.
                rho *= rho;
                col = 0;
                for (; col < i; col++)
                {
                    int count = i;
                    int index = col + 1;
                    Array1D<float> dsigma = m;
                    Array1D<float> zValues = w;
                    Array1D<float> uColumn = n.Column(col);
                    float rhoValue = rho;
                    // dValue aliases the storage of k[col], so the call's out result lands in k
                    // directly. Any nonzero status j ends the method.
                    ref float dValue = ref k.Values[k.GetIndex(col)];
                    int j;
                    O(count, index, dsigma, zValues, uColumn, rhoValue, out dValue, q.Column(col), out j);
                    x = j;
                    if (x != 0)
                        return;
                }
                row = 0;
                for (; row < i; row++)
                {
                    ArraySlice<float> uRow = n.Row(row);
                    ArraySlice<float> vtRow = q.Row(row);
                    // w[row] starts as the product of the last entries of row row in n and q. It
                    // is then multiplied, for each other column, by uRow[col] * vtRow[col] /
                    // ((m[row] - m[x]) * (m[row] + m[x])), with x = col below row and x = col + 1
                    // from row to i - 2. Finally it takes the square root of its magnitude, signed
                    // like the saved w in l.
                    w[row] = n[row, i - 1] * q[row, i - 1];
                    col = 0;
                    int pos;
                    for (; col < row; col++)
                    {
                        ref Array1D<float> zRef = ref w;
                        pos = row;
                        zRef[pos] = zRef[pos] * (uRow[col] * vtRow[col] / (m[row] - m[col]) / (m[row] + m[col]));
                    }
                    col = row;
                    for (; col <= i - 2; col++)
                    {
                        ref Array1D<float> zRef = ref w;
                        pos = row;
                        zRef[pos] = zRef[pos] * (uRow[col] * vtRow[col] / (m[row] - m[col + 1]) / (m[row] + m[col + 1]));
                    }
                    w[row] = Fortran.Sign((float)Math.Sqrt(Math.Abs(w[row])), l[row, 0]);
                }
                row = 0;
                Array1D<float> vtCol, uCol, qCol;
                ArraySlice<float> qRow;
                Array1D<float> vtColumn;
                for (; row < i; row++)
                {
                    vtCol = q.Column(row);
                    uCol = n.Column(row);
                    qCol = l.Column(row);
                    // Column row is rebuilt: entry 0 of q becomes w[0] over the n and q entries,
                    // and entry 0 of n becomes -1. The remaining entries come from w, n, q and m.
                    // The n column is then divided by its norm into column row of l, placed
                    // through the 1-based indices in u.
                    q[0, row] = w[0] / n[0, row] / q[0, row];
                    n[0, row] = -1f;
                    col = 1;
                    for (; col < i; col++)
                    {
                        vtCol[col] = w[col] / uCol[col] / vtCol[col];
                        uCol[col] = m[col] * vtCol[col];
                    }
                    temp = ops.TwoNorm(i, (ArraySlice<float>)n.Column(row));
                    l[0, row] = n[0, row] / temp;
                    col = 1;
                    for (; col < i; col++)
                    {
                        jc = u[col] - 1;
                        qCol[col] = uCol[jc] / temp;
                    }
                }
                // For i = 2, one full product p * l fills n. Otherwise v[0], v[1] and v[2] size
                // three consecutive column groups of p starting at column 1. The first a rows use
                // groups one and three, with Z used when both are empty. Row nl copies row 0 of l.
                // Rows from nlp1 use groups two and three.
                if (i == 2)
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, order, i, i, 1f, p, l, 0f, n);
                else
                {
                    if (v[0] > 0)
                    {
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, a, i, v[0], 1f, p.From(0, 1), l.From(1, 0), 0f, n.From(0, 0));
                        if (v[2] > 0)
                        {
                            ktemp = v[0] + v[1] + 1;
                            ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, a, i, v[2], 1f, p.From(0, ktemp), l.From(ktemp, 0), 1f, n.From(0, 0));
                        }
                    }
                    else if (v[2] > 0)
                    {
                        ktemp = v[0] + v[1] + 1;
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, a, i, v[2], 1f, p.From(0, ktemp), l.From(ktemp, 0), 0f, n.From(0, 0));
                    }
                    else
                        Z(MatrixTriangle.Both, a, i, p, n);
                    ops.Copy(i, l.Row(0), n.Row(nl));
                    ktemp = v[0] + 1;
                    innerCount = v[1] + v[2];
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, b, i, innerCount, 1f, p.From(nlp1, ktemp), l.From(ktemp, 0), 0f, n.From(nlp1, 0));
                }
                // The q columns are normalized the same way, this time into the rows of l, so l
                // becomes the left factor for the product with s.
                row = 0;
                for (; row < i; row++)
                {
                    qRow = l.Row(row);
                    vtColumn = q.Column(row);
                    temp = ops.TwoNorm(i, (ArraySlice<float>)q.Column(row));
                    l[row, 0] = q[0, row] / temp;
                    col = 1;
                    for (; col < i; col++)
                    {
                        jc = u[col] - 1;
                        qRow[col] = vtColumn[jc] / temp;
                    }
                }
                if (i == 2)
                {
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, i, columns, i, 1f, l, s, 0f, q);
                    return;
                }
                // The first nl + 1 columns of q use l columns 0 to v[0] against the matching rows
                // of s. The third group, starting at v[0] + v[1] + 1, is added only when that
                // start is below ldvt2.
                ktemp = v[0];
                ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, i, nl + 1, ktemp + 1, 1f, l.From(0, 0), s.From(0, 0), 0f, q.From(0, 0));
                ktemp = v[0] + v[1] + 1;
                if (ktemp < ldvt2)
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, i, nl + 1, v[2], 1f, l.From(0, ktemp), s.From(ktemp, 0), 1f, q.From(0, 0));
                ktemp = v[0];
                nrp1 = b + c;
                // When v[0] > 0, ETB.O receives columns 0 and v[0] of l, and row v[0] of s takes
                // row 0's entries from column nlp1 on. The last product can then start at row v[0]
                // for the nrp1 trailing columns of q.
                if (ktemp + 1 > 1)
                {
                    ETB.O<float>(i, l.Column(0), l.Column(ktemp));
                    for (row = nlp1; row < columns; row++)
                        s[ktemp, row] = s[0, row];
                }
                innerCount = v[1] + v[2] + 1;
                ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, i, nrp1, innerCount, 1f, l.From(0, ktemp), s.From(ktemp, nlp1), 0f, q.From(0, nlp1));
            }
        }
    }
}
