/*
 * Builds and applies complex plane rotations and forms the triangular factor of a block of
 * elementary reflectors, all as generic routines over the real type T0. The first O derives a real
 * cosine cs, a complex sine sn and a result r from two complex values, rescaling them to stay in
 * floating range. The second O applies such a (c, s) pair in place to two strided complex vectors.
 * The third O walks k reflector vectors stored in v, together with their scalars in tau, and fills
 * the triangular matrix t column by column. It trims each product to the rows where the reflector
 * vectors are nonzero.
 */
namespace A
{
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra.Implementation;
    using Extreme.Collections;
    using System;

    internal partial class VE<T0>
    {
        /// <summary>
        /// Computes cs, sn and r from f and g. Both inputs are first scaled by whole powers of
        /// smallScale or largeScale until their larger absMax value lies strictly between the two
        /// thresholds, and scaleCount records the net number of steps. The result is then found
        /// either in a branch where f is negligible next to g or in a general branch, and only the
        /// general branch undoes the scaling on r at the end.
        /// </summary>
        public static void O(Extreme.Mathematics.Complex<T0> f, Extreme.Mathematics.Complex<T0> g, out T0 cs, out Extreme.Mathematics.Complex<T0> sn, out Extreme.Mathematics.Complex<T0> r)
        {
            cs = Extreme.Mathematics.Operations<T0>.Zero;
            sn = Extreme.Mathematics.Complex<T0>.Zero;
            r = Extreme.Mathematics.Complex<T0>.Zero;
            int scaleCount = 0;
            int i = 0;
            T0 temp = Extreme.Mathematics.Operations<T0>.Zero;
            T0 scaledIm = Extreme.Mathematics.Operations<T0>.Zero;
            T0 scaledRe = Extreme.Mathematics.Operations<T0>.Zero;
            T0 eps = Extreme.Mathematics.Operations<T0>.Zero;
            T0 f2 = Extreme.Mathematics.Operations<T0>.Zero;
            T0 f2s = Extreme.Mathematics.Operations<T0>.Zero;
            T0 g2 = Extreme.Mathematics.Operations<T0>.Zero;
            T0 g2s = Extreme.Mathematics.Operations<T0>.Zero;
            T0 safeMin = Extreme.Mathematics.Operations<T0>.Zero;
            T0 smallScale = Extreme.Mathematics.Operations<T0>.Zero;
            T0 largeScale = Extreme.Mathematics.Operations<T0>.Zero;
            T0 scale = Extreme.Mathematics.Operations<T0>.Zero;
            Extreme.Mathematics.Complex<T0> ff = Extreme.Mathematics.Complex<T0>.Zero;
            Extreme.Mathematics.Complex<T0> fs = Extreme.Mathematics.Complex<T0>.Zero;
            Extreme.Mathematics.Complex<T0> gs = Extreme.Mathematics.Complex<T0>.Zero;
            // Both delegates are created on first use and stored in static fields, so later calls
            // reuse the same instances.
            Func<Extreme.Mathematics.Complex<T0>, T0> absMax = VE<T0>.d.ak ?? (VE<T0>.d.ak = new Func<Extreme.Mathematics.Complex<T0>, T0>(VE<T0>.d.ae.CB));
            Func<Extreme.Mathematics.Complex<T0>, T0> absSquared = VE<T0>.d.al ?? (VE<T0>.d.al = new Func<Extreme.Mathematics.Complex<T0>, T0>(VE<T0>.d.ae.DB));
            safeMin = VE<T0>.cc('S');
            eps = VE<T0>.cc('E');
            // smallScale is cc('B') raised to the integer part of half of log(safeMin/eps) in that
            // base, and largeScale is its reciprocal. Scaling by these exact powers of the base
            // only shifts exponents.
            smallScale = Extreme.Mathematics.Math<T0>.Pow(VE<T0>.cc('B'), Extreme.Mathematics.Operations<T0>.ToInt32(Extreme.Mathematics.Operations<T0>.Divide(Extreme.Mathematics.Operations<T0>.Divide(Extreme.Mathematics.Operations<T0>.Log(Extreme.Mathematics.Operations<T0>.Divide(safeMin, eps)), Extreme.Mathematics.Operations<T0>.Log(VE<T0>.cc('B'))), Extreme.Mathematics.Operations<T0>.FromInt32(2))));
            largeScale = Extreme.Mathematics.Operations<T0>.Divide(Extreme.Mathematics.Operations<T0>.One, smallScale);
            scale = Extreme.Mathematics.Math<T0>.Max(absMax(f), absMax(g));
            fs = f;
            gs = g;
            scaleCount = 0;
            // Example: if scale is 3·largeScale and largeScale exceeds 3, one pass multiplies by
            // smallScale, scale becomes 3, the loop stops and scaleCount is 1.
            if (Extreme.Mathematics.Operations<T0>.GreaterThanOrEqual(scale, largeScale))
            {
                do
                {
                    scaleCount++;
                    fs = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(fs, (Extreme.Mathematics.Complex<T0>)smallScale);
                    gs = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(gs, (Extreme.Mathematics.Complex<T0>)smallScale);
                    scale = Extreme.Mathematics.Operations<T0>.Multiply(scale, smallScale);
                }
                while (Extreme.Mathematics.Operations<T0>.GreaterThanOrEqual(scale, largeScale));
            }
            else if (Extreme.Mathematics.Operations<T0>.LessThanOrEqual(scale, smallScale))
            {
                // With g zero the rotation is the identity. This return is also needed when f is
                // zero as well, because scale would then stay zero under multiplication and the
                // upscaling loop below would never end.
                if (g == Extreme.Mathematics.Complex<T0>.Zero)
                {
                    cs = Extreme.Mathematics.Operations<T0>.One;
                    sn = Extreme.Mathematics.Complex<T0>.Zero;
                    r = f;
                    return;
                }
                do
                {
                    scaleCount--;
                    fs = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(fs, (Extreme.Mathematics.Complex<T0>)largeScale);
                    gs = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(gs, (Extreme.Mathematics.Complex<T0>)largeScale);
                    scale = Extreme.Mathematics.Operations<T0>.Multiply(scale, largeScale);
                }
                while (Extreme.Mathematics.Operations<T0>.LessThanOrEqual(scale, smallScale));
            }
            f2 = absSquared(fs);
            g2 = absSquared(gs);
            // Taken when |fs|² is no larger than safeMin times max(|gs|², 1), so f is negligible
            // next to g. Results here are built from the unscaled f and g, so scaleCount is not
            // applied afterwards.
            if (Extreme.Mathematics.Operations<T0>.LessThanOrEqual(f2, Extreme.Mathematics.Operations<T0>.Multiply(Extreme.Mathematics.Math<T0>.Max(g2, Extreme.Mathematics.Operations<T0>.One), safeMin)))
            {
                // With f exactly zero, cs is zero, r is the real value bu gives for g's parts, and
                // sn is gs divided by that value for gs with its imaginary part negated.
                if (f == Extreme.Mathematics.Complex<T0>.Zero)
                {
                    cs = Extreme.Mathematics.Operations<T0>.Zero;
                    r = new Extreme.Mathematics.Complex<T0>(VE<T0>.bu(g.Re, g.Im));
                    temp = VE<T0>.bu(gs.Re, gs.Im);
                    sn = new Extreme.Mathematics.Complex<T0>(Extreme.Mathematics.Operations<T0>.Divide(gs.Re, temp), Extreme.Mathematics.Operations<T0>.Negate(Extreme.Mathematics.Operations<T0>.Divide(gs.Im, temp)));
                    return;
                }
                f2s = VE<T0>.bu(fs.Re, fs.Im);
                g2s = Extreme.Mathematics.Operations<T0>.Sqrt(g2);
                // cs is bu's value for fs divided by the square root of g2, a small ratio in this
                // branch.
                cs = Extreme.Mathematics.Operations<T0>.Divide(f2s, g2s);
                // When absMax(f) is at most one, f's parts are first multiplied by largeScale.
                // Dividing them by bu's value then still gives the same direction for ff.
                if (Extreme.Mathematics.Operations<T0>.GreaterThan(absMax(f), Extreme.Mathematics.Operations<T0>.One))
                {
                    temp = VE<T0>.bu(f.Re, f.Im);
                    ff = new Extreme.Mathematics.Complex<T0>(Extreme.Mathematics.Operations<T0>.Divide(f.Re, temp), Extreme.Mathematics.Operations<T0>.Divide(f.Im, temp));
                }
                else
                {
                    scaledRe = Extreme.Mathematics.Operations<T0>.Multiply(largeScale, f.Re);
                    scaledIm = Extreme.Mathematics.Operations<T0>.Multiply(largeScale, f.Im);
                    temp = VE<T0>.bu(scaledRe, scaledIm);
                    ff = new Extreme.Mathematics.Complex<T0>(Extreme.Mathematics.Operations<T0>.Divide(scaledRe, temp), Extreme.Mathematics.Operations<T0>.Divide(scaledIm, temp));
                }
                sn = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(ff, new Extreme.Mathematics.Complex<T0>(Extreme.Mathematics.Operations<T0>.Divide(gs.Re, g2s), Extreme.Mathematics.Operations<T0>.Negate(Extreme.Mathematics.Operations<T0>.Divide(gs.Im, g2s))));
                // r is formed directly as cs·f + sn·g from the original inputs.
                r = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Add(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply((Extreme.Mathematics.Complex<T0>)cs, f), Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(sn, g));
                return;
            }
            // General case: f2s = sqrt(1 + g2/f2) with f2 not negligible. Example: |fs|² = 9 and
            // |gs|² = 16 give f2s = 5/3, cs = 0.6 and r = (5/3)·fs.
            f2s = Extreme.Mathematics.Operations<T0>.Sqrt(Extreme.Mathematics.Operations<T0>.Add(Extreme.Mathematics.Operations<T0>.One, Extreme.Mathematics.Operations<T0>.Divide(g2, f2)));
            r = new Extreme.Mathematics.Complex<T0>(Extreme.Mathematics.Operations<T0>.Multiply(f2s, fs.Re), Extreme.Mathematics.Operations<T0>.Multiply(f2s, fs.Im));
            cs = Extreme.Mathematics.Operations<T0>.Divide(Extreme.Mathematics.Operations<T0>.One, f2s);
            temp = Extreme.Mathematics.Operations<T0>.Add(f2, g2);
            // sn is r divided by f2 + g2, then combined with gs through ConjugateMultiply.
            sn = new Extreme.Mathematics.Complex<T0>(Extreme.Mathematics.Operations<T0>.Divide(r.Re, temp), Extreme.Mathematics.Operations<T0>.Divide(r.Im, temp));
            sn = Extreme.Mathematics.Complex<T0>.ConjugateMultiply(gs, sn);
            // Only r carries the input's magnitude. A positive scaleCount means the inputs were
            // shrunk, so r is multiplied by largeScale that many times, and a negative count
            // multiplies by smallScale.
            if (scaleCount == 0)
            {
                return;
            }
            if (scaleCount <= 0)
            {
                i = 0;
                while (i < -scaleCount)
                {
                    r = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(r, (Extreme.Mathematics.Complex<T0>)smallScale);
                    i += 1;
                }
            }
            else
            {
                i = 0;
                while (i < scaleCount)
                {
                    r = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(r, (Extreme.Mathematics.Complex<T0>)largeScale);
                    i += 1;
                }
            }
        }

        /// <summary>
        /// Applies the rotation (c, s) in place to count element pairs of x and y: each new x is
        /// c·x + s·y and each new y is c·y minus ConjugateMultiply(s, x). A count of zero or less
        /// leaves both untouched.
        /// </summary>
        public static void O(Int32 count, ArraySlice<Extreme.Mathematics.Complex<T0>> x, ArraySlice<Extreme.Mathematics.Complex<T0>> y, T0 c, Extreme.Mathematics.Complex<T0> s)
        {
            Int32 i = 0;
            Int32 ix = 0;
            Int32 iy = 0;
            Extreme.Mathematics.Complex<T0> temp = Extreme.Mathematics.Complex<T0>.Zero;
            Array1D<Extreme.Mathematics.Complex<T0>> xArray = x.AsArray1D();
            Int32 incX = x.Stride;
            Array1D<Extreme.Mathematics.Complex<T0>> yArray = y.AsArray1D();
            Int32 incY = y.Stride;
            if (count <= 0)
            {
                return;
            }
            // Fast path for two unit strides, indexing both arrays with the loop counter.
            if ((incX == 1) && (incY == 1))
            {
                for (i = 0; i < count; i++)
                {
                    // temp keeps the new x value, because the update of y below still needs the
                    // old x element.
                    temp = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Add(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply((Extreme.Mathematics.Complex<T0>)c, xArray[i]), Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(s, yArray[i]));
                    yArray[i] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply((Extreme.Mathematics.Complex<T0>)c, yArray[i]), Extreme.Mathematics.Complex<T0>.ConjugateMultiply(s, xArray[i]));
                    xArray[i] = temp;
                }
                return;
            }
            ix = 0;
            iy = 0;
            // A negative stride starts at the far end of the slice. Example: count 4 and incX −2
            // give ix = 6, then 4, 2 and 0.
            if (incX < 0)
            {
                ix = ((1 - count) * incX);
            }
            if (incY < 0)
            {
                iy = ((1 - count) * incY);
            }
            for (i = 0; i < count; i++)
            {
                temp = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Add(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply((Extreme.Mathematics.Complex<T0>)c, xArray[ix]), Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(s, yArray[iy]));
                yArray[iy] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply((Extreme.Mathematics.Complex<T0>)c, yArray[iy]), Extreme.Mathematics.Complex<T0>.ConjugateMultiply(s, xArray[ix]));
                xArray[ix] = temp;
                ix += incX;
                iy += incY;
            }
        }

        /// <summary>
        /// Fills t from the k reflector vectors in v and their scalars in tau, over n rows. direct
        /// 'F' walks the reflectors forward and builds an upper triangle, and any other value walks
        /// them backward and builds a lower one. storev 'C' reads each vector from a column of v,
        /// and any other value reads it from a row. Each reflector's entry that sits on its leading
        /// position is not read from v and is treated as one.
        /// </summary>
        public static void O(Char direct, Char storev, Int32 n, Int32 k, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> v, Array1D<Extreme.Mathematics.Complex<T0>> tau, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> t)
        {
            LinearAlgebraOperations<T0> linearAlgebra = Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra;
            Int32 i = 0;
            Int32 j = 0;
            Int32 prevLastV = 0;
            Int32 lastV = 0;
            // With n zero, t is left unchanged.
            if (n == 0)
            {
                return;
            }
            if (direct == 'F')
            {
                prevLastV = n;
                for (i = 0; i < k; i++)
                {
                    Array1D<Extreme.Mathematics.Complex<T0>> tColumn = t.Column(i);
                    Array1D<Extreme.Mathematics.Complex<T0>> vColumn = v.Column(i);
                    ArraySlice<Extreme.Mathematics.Complex<T0>> vRow = v.Row(i);
                    // prevLastV bounds how many rows of earlier vectors can be nonzero. It starts
                    // at n but is reset by the first reflector with nonzero tau.
                    prevLastV = System.Math.Max(prevLastV, i + 1);
                    // A zero tau adds nothing to the block. TIB.O is called on the leading i+1
                    // entries of column i with zero, and the products are skipped.
                    if (tau[i] == Extreme.Mathematics.Complex<T0>.Zero)
                    {
                        Extreme.TIB.O<Extreme.Mathematics.Complex<T0>>(i + 1, Extreme.Mathematics.Complex<T0>.Zero, tColumn);
                        j = i + 1;
                    }
                    else
                    {
                        if (storev == 'C')
                        {
                            // Scans upward for the last nonzero entry of vector i below row i. If
                            // every entry is zero, lastV ends at i.
                            for (lastV = n - 1; lastV >= i + 1; lastV--)
                            {
                                if (vColumn[lastV] != Extreme.Mathematics.Complex<T0>.Zero)
                                {
                                    break;
                                }
                            }
                            // Row i of vector i counts as one, so its term for column j is
                            // −tau[i]·conj(v[i, j]) and needs no product call.
                            for (j = 0; j < i; j++)
                            {
                                tColumn[j] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(tau[i], Extreme.Mathematics.Complex<T0>.Conjugate(vRow[j])));
                            }
                            // The product stops at the smaller of vector i's extent and the
                            // earlier vectors' extent. Example: n = 5, k = 2, vector 0 ends at row
                            // 2, so prevLastV = 3. If vector 1 ends at row 4, j = min(5, 3) − 1 =
                            // 2 and only row 2 is summed.
                            j = System.Math.Min(lastV + 1, prevLastV) - 1;
                            linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, (j - i), i, Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(tau[i]), v.From(i + 1, 0), v.ColumnFrom(i + 1, i), Extreme.Mathematics.Complex<T0>.One, t.Column(i));
                        }
                        else
                        {
                            for (lastV = n - 1; lastV >= i + 1; lastV--)
                            {
                                if (vRow[lastV] != Extreme.Mathematics.Complex<T0>.Zero)
                                {
                                    break;
                                }
                            }
                            for (j = 0; j < i; j++)
                            {
                                tColumn[j] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(tau[i], vColumn[j]));
                            }
                            j = System.Math.Min(lastV + 1, prevLastV) - 1;
                            linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, i, 1, (j - i), Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(tau[i]), v.From(0, i + 1), v.From(i, i + 1), Extreme.Mathematics.Complex<T0>.One, t.From(0, i));
                        }
                        // Column i's leading i entries are replaced by their product with the
                        // upper triangle already built in t's first i columns, so reflectors must
                        // be processed in increasing order.
                        linearAlgebra.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, i, t, t.Column(i));
                        t[i, i] = tau[i];
                        // From the second reflector on, the extent grows to the furthest nonzero
                        // row seen so far. In the example above it becomes max(3, 5) = 5.
                        if ((i + 1) > 1)
                        {
                            prevLastV = System.Math.Max(prevLastV, lastV + 1);
                        }
                        else
                        {
                            prevLastV = lastV + 1;
                        }
                    }
                }
                return;
            }
            // Backward pass: reflectors run from k−1 down to 0, and the leading entry of vector i
            // sits at row (or column) n−k+i.
            prevLastV = 1;
            for (i = k - 1; i >= 0; i--)
            {
                Array1D<Extreme.Mathematics.Complex<T0>> tColumn = t.Column(i);
                Array1D<Extreme.Mathematics.Complex<T0>> vColumn = v.Column(i);
                ArraySlice<Extreme.Mathematics.Complex<T0>> vRow = v.Row(i);
                // A zero tau leads to TIB.O being called on the k−i entries of column i from row i
                // down with zero.
                if (tau[i] == Extreme.Mathematics.Complex<T0>.Zero)
                {
                    Extreme.TIB.O<Extreme.Mathematics.Complex<T0>>(k - i, Extreme.Mathematics.Complex<T0>.Zero, tColumn.From(i));
                    j = k;
                }
                else
                {
                    // The last reflector has no later ones to couple with, so only its diagonal is
                    // set.
                    if ((i + 1) < k)
                    {
                        if (storev == 'C')
                        {
                            // Scans downward for the first nonzero entry of vector i above its
                            // leading position. If every entry is zero, lastV ends at i.
                            for (lastV = 0; lastV < i; lastV++)
                            {
                                if (vColumn[lastV] != Extreme.Mathematics.Complex<T0>.Zero)
                                {
                                    break;
                                }
                            }
                            // The leading entry counts as one, so each entry below the diagonal
                            // starts as −tau[i] times the matching element of row n−k+i,
                            // conjugated in the column layout.
                            for (j = i + 1; j < k; j++)
                            {
                                tColumn[j] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(tau[i], Extreme.Mathematics.Complex<T0>.Conjugate(v[n - k + i, j])));
                            }
                            // The summed rows run from j up to just before n−k+i, and j is the
                            // larger of vector i's first nonzero row and prevLastV, less one.
                            j = System.Math.Max(lastV + 1, prevLastV) - 1;
                            linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, (n - k + i - j), (k - i - 1), Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(tau[i]), v.From(j, i + 1), v.ColumnFrom(j, i), Extreme.Mathematics.Complex<T0>.One, t.ColumnFrom(i + 1, i));
                        }
                        else
                        {
                            for (lastV = 0; lastV < i; lastV++)
                            {
                                if (vRow[lastV] != Extreme.Mathematics.Complex<T0>.Zero)
                                {
                                    break;
                                }
                            }
                            for (j = i + 1; j < k; j++)
                            {
                                tColumn[j] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(tau[i], v[j, n - k + i]));
                            }
                            j = System.Math.Max(lastV + 1, prevLastV) - 1;
                            linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, (k - i - 1), 1, (n - k + i - j), Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(tau[i]), v.From(i + 1, j), v.From(i, j), Extreme.Mathematics.Complex<T0>.One, t.From(i + 1, i));
                        }
                        // The new entries are multiplied by the lower triangle already built for
                        // the reflectors after i, so that block must be complete before column i
                        // is finished.
                        linearAlgebra.TriangularMultiplyInPlace(MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, (k - i - 1), t.From(i + 1, i + 1), t.ColumnFrom(i + 1, i));
                        if ((i + 1) > 1)
                        {
                            prevLastV = System.Math.Min(prevLastV, lastV + 1);
                        }
                        else
                        {
                            prevLastV = lastV + 1;
                        }
                    }
                    // Every reflector with nonzero tau gets its own tau on the diagonal of t.
                    t[i, i] = tau[i];
                }
            }
        }
    }
}
