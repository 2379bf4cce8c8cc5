/*
 * Four independent numeric kernels on column-major arrays. Z processes c columns of a symmetric
 * matrix e from one end. For each column it folds in the delayed updates of earlier columns, moves
 * an off-diagonal entry into f and a scalar into i, and builds a matching column of k. V measures
 * a triangular matrix held in band storage by its largest entry, one-norm, infinity-norm or
 * Frobenius norm. egz sums magnitudes of strided complex entries, and AB forms the scaled length
 * of a three-component vector. They share no state, and each writes only the arrays passed to it.
 */
using System;
using System.Linq;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics;

namespace Extreme
{
    partial class HY
    {

        /// <summary>
        /// Only the triangle named by a is read and written in e. Each processed column of e gets
        /// one column of k, and both products that subtract earlier work read the k columns already
        /// filled, so the processing order below must be kept.
        /// </summary>
        public static void Z(MatrixTriangle a, int b, int c, Array2D<double> e, Array1D<double> f, Array1D<double> i, Array2D<double> k)
        {
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
            int jq = 0;
            int jr = 0;
            double n = 0;
            int A = e.LeadingDimension;
            int B = k.LeadingDimension;
            // With b zero or negative nothing is touched, including f, i and k.
            if (b <= 0)
            {
                return;
            }
            // The upper case walks columns from the last one, b-1, down to b-c, so with b=5 and
            // c=2 it handles jq=4 and then jq=3.
            if (a == MatrixTriangle.Upper)
            {
                jq = b - 1;
                for (; jq >= (b - c); jq--)
                {
                    // jr maps jq to its column of k counted from the right: with b=5 and c=2, jq=4
                    // gives jr=1 and jq=3 gives jr=0.
                    jr = (jq - b) + c;
                    // Columns to the right of jq were handled earlier. These two products subtract
                    // e(0:jq,jq+1:)·k(jq,jr+1:) and k(0:jq,jr+1:)·e(jq,jq+1:) from rows 0..jq of
                    // column jq before it is used. The first pass has no earlier columns and skips
                    // them.
                    if ((jq + 1) < b)
                    {
                        ops.MultiplyAndAddInPlace
                                (TransposeOperation.None, jq + 1, (b - jq) - 1,
                                -1, e.From(0, jq + 1), k.RowFrom(jq, jr + 1), 1, e.Column(jq));
                        ops.MultiplyAndAddInPlace
                            (TransposeOperation.None, jq + 1, (b - jq) - 1,
                            -1, k.From(0, jr + 1), e.RowFrom(jq, jq + 1), 1, e.Column(jq));
                    }
                    // Column 0 has no entry above the diagonal, so for jq=0 no scalar, f entry or
                    // k column is produced.
                    if ((jq + 1) > 1)
                    {
                        // O gets the jq entries above the diagonal of column jq, with e[jq-1,jq]
                        // by reference, and writes its scalar into i[jq-1]. Whatever e[jq-1,jq]
                        // then holds is saved to f and replaced by 1, so rows 0..jq-1 of column jq
                        // act as a vector v with a unit last entry in the products below.
                        O(jq, ref e.Values[e.GetIndex(jq - 1, jq)], e.Column(jq), out i.Values[i.GetIndex(jq - 1)]);
                        f[jq - 1] = e[jq - 1, jq];
                        e[jq - 1, jq] = 1.0D;
                        // k(0:jq,jr) = S·v, with S the leading jq×jq block of e read through its
                        // upper triangle only.
                        ops.SymmetricMultiplyAndAddInPlace
                                (MatrixTriangle.Upper, jq, 1, e, e.Column(jq),
                                0.0D, k.Column(jr));
                        // The next four products subtract e(0:jq,jq+1:)·(k(0:jq,jr+1:)ᵀv) and
                        // k(0:jq,jr+1:)·(e(0:jq,jq+1:)ᵀv), the same two-sided correction applied
                        // to column jq above. Rows jq+1..b-1 of k's column jr hold the short
                        // intermediate vectors as scratch and are overwritten each time.
                        if ((jq + 1) < b)
                        {
                            ops.MultiplyAndAddInPlace
                                (TransposeOperation.Transpose, jq, (b - jq) - 1,
                                1, k.From(0, jr + 1), e.Column(jq), 0.0D,
                                k.ColumnFrom(jq + 1, jr));
                            ops.MultiplyAndAddInPlace
                                (TransposeOperation.None, jq, (b - jq) - 1,
                                -1, e.From(0, jq + 1), k.ColumnFrom(jq + 1, jr), 1,
                                k.Column(jr));
                            ops.MultiplyAndAddInPlace
                                (TransposeOperation.Transpose, jq, (b - jq) - 1,
                                1, e.From(0, jq + 1), e.Column(jq), 0.0D,
                                k.ColumnFrom(jq + 1, jr));
                            ops.MultiplyAndAddInPlace
                                (TransposeOperation.None, jq, (b - jq) - 1,
                                -1, k.From(0, jr + 1), k.ColumnFrom(jq + 1, jr), 1,
                                k.Column(jr));
                        }
                        // After scaling by i[jq-1], n = −½·i[jq-1]·(kᵀv) and k gains n·v. For
                        // example, i[jq-1]=2 and kᵀv=3 give n=−3, so 3v is taken from the column.
                        ops.MultiplyInPlace
                                (jq, i.Values[i.GetIndex(jq - 1)], k.Column(jr));
                        n = ((ops.DotProduct(jq, k.Column(jr), e.Column(jq)) *
                        (-0.5D)) * i.Values[i.GetIndex(jq - 1)]);
                        ops.MultiplyAndAddInPlace
                                (jq, n, e.Column(jq), k.Column(jr));
                    }
                }
            }
            else
            {
                // The lower case runs forward over jq=0..c-1 and stores each result in column jq
                // of k, so the columns of e and k line up directly.
                jq = 0;
                for (; jq < c; jq++)
                {
                    // Subtracts e(jq:,0:jq)·k(jq,0:jq) and k(jq:,0:jq)·e(jq,0:jq) from rows
                    // jq..b-1 of column jq. At jq=0 both products have zero columns.
                    ops.MultiplyAndAddInPlace
                            (TransposeOperation.None, ((b - jq) - 1) + 1, jq,
                            -1, e.From(jq, 0), k.Row(jq), 1, e.ColumnFrom(jq, jq));
                    ops.MultiplyAndAddInPlace
                            (TransposeOperation.None, ((b - jq) - 1) + 1, jq,
                            -1, k.From(jq, 0), e.Row(jq), 1, e.ColumnFrom(jq, jq));
                    // Column b-1 has nothing below the diagonal, so if c reaches b the final pass
                    // does only the two updates above.
                    if ((jq + 1) < b)
                    {
                        // O gets the b-jq-1 entries below the diagonal, with e[jq+1,jq] by
                        // reference and a tail starting at row min(jq+2,b-1). Its scalar lands in
                        // i[jq]; the value left in e[jq+1,jq] is moved to f[jq] and replaced by 1,
                        // so rows jq+1..b-1 of column jq act as v with a unit first entry.
                        O((b - jq) - 1, ref e.Values[e.GetIndex(jq + 1, jq)], e.ColumnFrom(Math.Min(jq + 3, b) - 1, jq),
                        out i.Values[i.GetIndex(jq)]);
                        f[jq] = e[jq + 1, jq];
                        e[jq + 1, jq] = 1;
                        // k(jq+1:,jq) = S·v, with S the trailing block from row and column jq+1
                        // read through its lower triangle.
                        ops.SymmetricMultiplyAndAddInPlace
                                    (MatrixTriangle.Lower, (b - jq) - 1, 1, e.From(jq + 1, jq + 1),
                                    e.ColumnFrom(jq + 1, jq), 0, k.ColumnFrom(jq + 1, jq));
                        // Same two-sided correction as in the upper case, using rows 0..jq-1 of
                        // k's column jq as scratch for the intermediate vectors of length jq.
                        ops.MultiplyAndAddInPlace
                                    (TransposeOperation.Transpose, (b - jq) - 1, jq,
                                    1, k.From(jq + 1, 0), e.ColumnFrom(jq + 1, jq), 0,
                                    k.Column(jq));
                        ops.MultiplyAndAddInPlace
                                    (TransposeOperation.None, (b - jq) - 1, jq,
                                    -1, e.From(jq + 1, 0), k.Column(jq), 1,
                                    k.ColumnFrom(jq + 1, jq));
                        ops.MultiplyAndAddInPlace
                                    (TransposeOperation.Transpose, (b - jq) - 1, jq,
                                    1, e.From(jq + 1,0), e.ColumnFrom(jq + 1, jq), 0,
                                    k.Column(jq));
                        ops.MultiplyAndAddInPlace
                                    (TransposeOperation.None, (b - jq) - 1, jq,
                                    -1, k.From(jq + 1, 0), k.Column(jq), 1,
                                    k.ColumnFrom(jq + 1, jq));
                        // Scales by i[jq] and adds n·v with n = −½·i[jq]·(kᵀv), exactly as in the
                        // upper case.
                        ops.MultiplyInPlace
                                (b - jq - 1, i[jq], k.ColumnFrom(jq + 1, jq));
                        n = ((-0.5) * i[jq] * ops.DotProduct
                        (b - jq - 1, k.ColumnFrom(jq + 1, jq), e.ColumnFrom(jq + 1, jq)));
                        ops.MultiplyAndAddInPlace
                                (b - jq - 1, n, e.ColumnFrom(jq + 1, jq), k.ColumnFrom(jq + 1, jq));
                    }
                }
            }
        }


        /// <summary>
        /// Returns the chosen norm of an e×e triangular band matrix with f off-diagonals, stored
        /// column by column in i. For the upper triangle, matrix row p of column q sits at band row
        /// f+p−q, with the diagonal at band row f. For the lower triangle it sits at band row p−q,
        /// with the diagonal at band row 0. With a unit diagonal the stored diagonal is never read
        /// and counts as 1. k is scratch for the infinity norm only, and e=0 or any other norm
        /// value returns 0.
        /// </summary>
        public static double V(MatrixNorm a, MatrixTriangle b, MatrixDiagonal c, int e, int f, Array2D<double> i, Array1D<double> k)
        {
            double m = 0;  // return value

            bool d_ = false;
            int p = 0;
            int q = 0;
            int r = 0;
            double s = 0;
            double t = 0;
            double u = 0;
            int w = i.LeadingDimension;
            if (e == 0)
            {
                u = 0;
            }
            else if (a == MatrixNorm.Maximum)
            {
                if (c == MatrixDiagonal.UnitDiagonal)
                {
                    // Starting the maximum at 1 lets the implied unit diagonal count without
                    // reading it.
                    u = 1.0F;
                    if (b == MatrixTriangle.Upper)
                    {
                        q = 0;
                        for (; q < e; q++)
                        {
                            Array1D<double> x = i.Column(q);
                            // Band rows max(f−q,0)..f−1 hold column q's entries above the
                            // diagonal. For f=2, q=1 reads only band row 1, and q=0 reads nothing
                            // because the start is already 2.
                            p = Math.Max((f - q) + 1, 1) - 1;
                            for (; p < f; p++)
                            {
                                t = Math.Abs(x[p]);
                                // A NaN entry becomes the maximum. Once u is NaN the test u < t
                                // stays false, so NaN carries through to the result.
                                if ((u < t) || Double.IsNaN(t))
                                {
                                    u = t;
                                }
                            }
                        }
                    }
                    else
                    {
                        q = 0;
                        for (; q < e; q++)
                        {
                            Array1D<double> y = i.Column(q);
                            // Starting at band row 1 skips the diagonal. The bound min(e−q,f+1)
                            // stops at the matrix's last row, so column e−1 reads nothing.
                            p = 1;
                            for (; p < Math.Min(e - q, f + 1); p++)
                            {
                                t = Math.Abs(y[p]);
                                if ((u < t) || Double.IsNaN(t))
                                {
                                    u = t;
                                }
                            }
                        }
                    }
                }
                else
                {
                    u = 0;
                    if (b == MatrixTriangle.Upper)
                    {
                        q = 0;
                        for (; q < e; q++)
                        {
                            Array1D<double> z = i.Column(q);
                            p = Math.Max((f - q) + 1, 1) - 1;
                            // Unlike the unit case, the bound includes band row f, the diagonal
                            // itself.
                            for (; p <= f; p++)
                            {
                                t = Math.Abs(z[p]);
                                if ((u < t) || Double.IsNaN(t))
                                {
                                    u = t;
                                }
                            }
                        }
                    }
                    else
                    {
                        q = 0;
                        for (; q < e; q++)
                        {
                            Array1D<double> aa = i.Column(q);
                            p = 0;
                            for (; p < Math.Min(e - q, f + 1); p++)
                            {
                                t = Math.Abs(aa[p]);
                                if ((u < t) || Double.IsNaN(t))
                                {
                                    u = t;
                                }
                            }
                        }
                    }
                }
            }
            else if ((a == MatrixNorm.OneNorm) || (a == MatrixNorm.OneNorm))
            {
                u = 0;
                // One-norm is the largest column sum of absolute values. With a unit diagonal each
                // sum starts at 1 instead of reading the stored diagonal.
                d_ = c == MatrixDiagonal.UnitDiagonal;
                if (b == MatrixTriangle.Upper)
                {
                    q = 0;
                    for (; q < e; q++)
                    {
                        Array1D<double> ab = i.Column(q);
                        if (d_)
                        {
                            t = 1;
                            p = Math.Max((f - q) + 1, 1) - 1;
                            for (; p < f; p++)
                            {
                                t = t + Math.Abs(ab[p]);
                            }
                        }
                        else
                        {
                            t = 0;
                            p = Math.Max((f - q) + 1, 1) - 1;
                            for (; p <= f; p++)
                            {
                                t = t + Math.Abs(ab[p]);
                            }
                        }
                        if ((u < t) || Double.IsNaN(t))
                        {
                            u = t;
                        }
                    }
                }
                else
                {
                    q = 0;
                    for (; q < e; q++)
                    {
                        Array1D<double> ac = i.Column(q);
                        if (d_)
                        {
                            t = 1;
                            p = 1;
                            while (p < Math.Min(e - q, f + 1))
                            {
                                t = t + Math.Abs(ac[p]);
                                p++;
                            }
                        }
                        else
                        {
                            t = 0;
                            p = 0;
                            while (p < Math.Min(e - q, f + 1))
                            {
                                t = t + Math.Abs(ac[p]);
                                p++;
                            }
                        }
                        if ((u < t) || Double.IsNaN(t))
                        {
                            u = t;
                        }
                    }
                }
            }
            else if (a == MatrixNorm.InfinityNorm)
            {
                // Row sums of absolute values collect in k[0..e-1], one slot per matrix row, and
                // their maximum is the result, so k needs at least e entries.
                u = 0;
                Array1D<double> ad;
                int ax;
                if (b == MatrixTriangle.Upper)
                {
                    if (c == MatrixDiagonal.UnitDiagonal)
                    {
                        JX.O<double>(e, 1, k);
                        p = e;
                        q = 0;
                        for (; q < e; q++)
                        {
                            ad = i.Column(q);
                            // r=f−q turns matrix row p into band row r+p. For f=1 and q=3, p runs
                            // over row 2 only, read from band row 0. The unit case stops before
                            // the diagonal and leaves it out of these sums.
                            r = f - q;
                            p = Math.Max(1, q - f + 1) - 1;
                            for (; p < q; p++)
                            {
                                ref Array1D<double> ae = ref k;
                                ax = p;
                                ae[ax] = ae[ax] + Math.Abs(ad[r + p]);
                            }
                        }
                    }
                    else
                    {
                        JX.O<double>(e, 0, k);
                        p = e;
                        q = 0;
                        for (; q < e; q++)
                        {
                            Array1D<double> ay = i.Column(q);
                            r = f - q;
                            p = Math.Max(1, q - f + 1) - 1;
                            for (; p <= q; p++)
                            {
                                k[p] = k[p] +
                                Math.Abs(ay[r + p]);
                            }
                        }
                    }
                }
                else if (c == MatrixDiagonal.UnitDiagonal)
                {
                    JX.O<double>(e, 1, k);
                    p = e;
                    q = 0;
                    for (; q < e; q++)
                    {
                        Array1D<double> az = i.Column(q);
                        // Here r=−q, so matrix row p is band row p−q. Rows run from q+1 to
                        // min(e−1,q+f), skipping the unit diagonal.
                        r = 1 - q - 1;
                        p = q + 1;
                        for (; p < Math.Min(e, (q + f) + 1); p++)
                        {
                            ref Array1D<double> af = ref k;
                            ax = p;
                            af[ax] = af[ax] + Math.Abs(az[r + p]);
                        }
                    }
                }
                else
                {
                    JX.O<double>(e, 0, k);
                    p = e;
                    q = 0;
                    for (; q < e; q++)
                    {
                        Array1D<double> ba = i.Column(q);
                        r = 1 - q - 1;
                        p = q;
                        for (; p < Math.Min(e, (q + f) + 1); p++)
                        {
                            k[p] = k[p] +
                            Math.Abs(ba[r + p]);
                        }
                    }
                }
                // Takes the largest row sum, with the same NaN rule as the other norms.
                p = 0;
                for (; p < e; p++)
                {
                    t = k[p];
                    if ((u < t) || Double.IsNaN(t))
                    {
                        u = t;
                    }
                }
            }
            else if ((a == MatrixNorm.FrobeniusNorm)
            || (a == MatrixNorm.FrobeniusNorm))
            {
                // The Frobenius branch hands each column's stored entries to the four-argument V,
                // which updates s and t by reference; the result is s·√t. Unit cases start at s=1,
                // t=e, so f=0 reads nothing and gives √e, e.g. 2 for e=4. Nonunit cases start at
                // s=0, t=1.
                if (b == MatrixTriangle.Upper)
                {
                    if (c == MatrixDiagonal.UnitDiagonal)
                    {
                        s = 1;
                        t = e;
                        if (f > 0)
                        {
                            q = 1;
                            for (; q < e; q++)
                            {
                                // Column q≥1 has min(q,f) entries above the diagonal from band row
                                // max(f−q,0). Column 0 has none, so q starts at 1.
                                V(Math.Min(q, f), i.ColumnFrom(Math.Max(f - q + 1, 1) - 1, q), ref s, ref t);
                            }
                        }
                    }
                    else
                    {
                        s = 0;
                        t = 1;
                        q = 0;
                        for (; q < e; q++)
                        {
                            // Nonunit upper columns pass min(q+1,f+1) entries: those above the
                            // diagonal plus the diagonal at band row f.
                            V(Math.Min(q + 1, f + 1), i.ColumnFrom(Math.Max(f - q + 1, 1) - 1, q), ref s, ref t);
                        }
                    }
                }
                else if (c == MatrixDiagonal.UnitDiagonal)
                {
                    s = 1;
                    t = e;
                    if (f > 0)
                    {
                        q = 0;
                        for (; q <= (e - 2); q++)
                        {
                            // Lower unit columns pass min(e−q−1,f) entries from band row 1. The
                            // last column has none, so q stops at e−2.
                            V(Math.Min((e - q) - 1, f), i.ColumnFrom(1, q), ref s, ref t);
                        }
                    }
                }
                else
                {
                    s = 0;
                    t = 1;
                    q = 0;
                    for (; q < e; q++)
                    {
                        // Lower nonunit columns pass the diagonal and below, min(e−q,f+1) entries
                        // from band row 0.
                        V(Math.Min(e - q, f + 1), i.Column(q), ref s, ref t);
                    }
                }
                u = s * Math.Sqrt(t);
            }
            m = u;
            return m;
        }

        /// <summary>
        /// Sums Complex&lt;double&gt;.Abs over a entries of b taken at its stride, starting at
        /// element 0. Returns 0 when a ≤ 0.
        /// </summary>
        public static double egz(int a, ArraySlice<Complex<double>> b)
        {
            double c = 0;  // return value

            int d = 0;
            int f = 0;
            double i = 0;
            Array1D<Complex<double>> k = b.AsArray1D();
            int k_ = b.Stride;
            c = 0;
            i = 0;
            if (a <= 0)
            {
                return c;
            }
            if (k_ != 1)
            {
                d = 0;
                // Exactly a elements are read, starting at 0 and advancing by the stride. With a
                // negative stride the loop starts at 0 and moves downwards.
                while (f < a)
                {
                    i = i + Complex<double>.Abs(k[d]);
                    d = d + k_;
                    f++;
                }
                c = i;
                return c;
            }
            // With unit stride, entries 0..a−1 are read consecutively without a separate index.
            d = 0;
            for (; d < a; d++)
            {
                i = i + Complex<double>.Abs(k[d]);
            }
            c = i;
            return c;
        }

        /// <summary>
        /// Returns √(a²+b²+c²) computed as f·√((a/f)²+(b/f)²+(c/f)²), where f is the largest
        /// magnitude. Each squared ratio is then at most 1, so inputs near 1e200 do not overflow
        /// when squared. For 3, 4, 12: f=12 and 12·√(0.0625+0.1111+1)=13.
        /// </summary>
        public static double AB(double a, double b, double c)
        {
            double d = 0; // return value

            double e = 0;
            double f = 0;
            double i = 0;
            double k = 0;
            double m = 0;
            i = Math.Abs(a);
            k = Math.Abs(b);
            m = Math.Abs(c);
            f = Math.Max(i, Math.Max(k, m));
            // When all three are zero, dividing by f would give NaN, so their sum, 0, is returned
            // directly.
            if (f == 0)
            {
                d = ((i + k) + m);
            }
            else
            {
                d = (f * Math.Sqrt((
                Elementary.Pow(i / f,2) +
                Elementary.Pow(k / f,2)) +
                Elementary.Pow(m / f,2)));
            }
            e = d;
            return e;
        }
    }

}
