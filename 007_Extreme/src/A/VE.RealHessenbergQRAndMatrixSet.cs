/*
 * Computes the eigenvalues of a block of an upper Hessenberg matrix by implicit double-shift QR
 * iteration, and can also produce the real Schur form and accumulate the Schur vectors; a second
 * method fills a chosen triangle and the diagonal of a matrix with given values. The QR method
 * works from the bottom row of the active block upward. On each pass it looks for a negligible
 * subdiagonal, then chases a three-entry bulge down the unreduced part with reflectors. When a 1×1
 * or 2×2 block splits off, it stores that block's eigenvalues and moves the bottom index above the
 * block. hessenberg and schurVectors change in place, and info reports a row that did not split
 * off within the sweep limit.
 */
using System;

using Extreme;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace A
{
    partial class VE<T0>
    {
        /// <summary>
        /// low, high, zLow and zHigh are one-based bounds, and the body subtracts one before
        /// indexing. On return info is zero, or the one-based index i + 1 of a bottom row that did
        /// not split off within 31 sweeps; in that case eigenvalues have been stored only for
        /// indices above i.
        /// </summary>
        public static void O(bool computeSchurForm, bool computeSchurVectors, int order, int low, int high, Array2D<T0> hessenberg, Array1D<T0> realParts, Array1D<T0> imaginaryParts, int zLow, int zHigh, Array2D<T0> schurVectors, out int info)
        {
            LinearAlgebraOperations<T0> linAlg = CoreImplementations<T0>.LinearAlgebra;
            T0 diagMax = Operations<T0>.Zero;
            T0 offMax = Operations<T0>.Zero;
            T0 offMin = Operations<T0>.Zero;
            T0 diagMin = Operations<T0>.Zero;
            T0 cosine = Operations<T0>.Zero;
            T0 det = Operations<T0>.Zero;
            T0 h11 = Operations<T0>.Zero;
            T0 h12 = Operations<T0>.Zero;
            T0 h21 = Operations<T0>.Zero;
            T0 h21Scaled = Operations<T0>.Zero;
            T0 h22 = Operations<T0>.Zero;
            T0 shift1Im = Operations<T0>.Zero;
            T0 shift1Re = Operations<T0>.Zero;
            T0 shift2Im = Operations<T0>.Zero;
            T0 shift2Re = Operations<T0>.Zero;
            T0 rootDisc = Operations<T0>.Zero;
            T0 scale = Operations<T0>.Zero;
            T0 safeMax = Operations<T0>.Zero;
            T0 safeMin = Operations<T0>.Zero;
            T0 smallNum = Operations<T0>.Zero;
            T0 sine = Operations<T0>.Zero;
            T0 sum = Operations<T0>.Zero;
            T0 t1 = Operations<T0>.Zero;
            T0 t2 = Operations<T0>.Zero;
            T0 t3 = Operations<T0>.Zero;
            T0 halfTrace = Operations<T0>.Zero;
            T0 test = Operations<T0>.Zero;
            T0 ulp = Operations<T0>.Zero;
            T0 v2 = Operations<T0>.Zero;
            T0 v3 = Operations<T0>.Zero;
            int i = 0;
            int i1 = 0;
            int i2 = 0;
            int its = 0;
            int j = 0;
            int k = 0;
            int l = 0;
            int m = 0;
            int nh = 0;
            int nr = 0;
            int nz = 0;
            // Holds the three-entry vector that starts each sweep, and is reused as the reflector
            // buffer during the bulge chase.
            Array1D<T0> v = new Array1D<T0>(3);

            // An empty matrix returns before any array is touched.
            info = 0;
            if (order == 0)
                return;

            // A one-row active block is itself a real eigenvalue.
            if (low == high)
            {
                realParts[low - 1] = hessenberg[low - 1, low - 1];
                imaginaryParts[low - 1] = Operations<T0>.Zero;
                return;
            }
            // Clears the entries two and three rows below the diagonal inside the active block, so
            // that the bulge chase starts from a true Hessenberg shape. Example: low = 1, high = 5
            // clears (2,0), (3,0), (3,1) and (4,1), and the step below then clears (4,2).
            for (j = low - 1; j < high - 3; ++j)
            {
                hessenberg[j + 2, j] = Operations<T0>.Zero;
                hessenberg[j + 3, j] = Operations<T0>.Zero;
            }
            if (low <= high - 2)
            {
                hessenberg[high - 1, high - 3] = Operations<T0>.Zero;
            }
            // nh is the size of the active block and scales the absolute threshold; nz is the
            // number of Schur-vector rows that each rotation touches.
            nh = high - low + 1;
            nz = zHigh - zLow + 1;
            safeMin = VE<T0>.cc('S');
            safeMax = Operations<T0>.Divide(Operations<T0>.One, safeMin);
            VE<T0>.O(ref safeMin, ref safeMax);
            ulp = VE<T0>.cc('P');
            // smallNum = safeMin·nh/ulp; a subdiagonal at or below it counts as zero whatever its
            // neighbours are.
            smallNum = Operations<T0>.Multiply(safeMin, Operations<T0>.Divide(Operations<T0>.FromInt32(nh), ulp));
            // With the full Schur form requested, updates span columns 0..order-1 for the whole
            // run. Otherwise i1 and i2 are narrowed to the current block inside each sweep.
            if (computeSchurForm)
            {
                i1 = 0;
                i2 = order;
            }
            // i is the zero-based bottom row of the unreduced block still being processed.
            i = high - 1;
            while (true)
            {
                l = low - 1;
                // Ends once every row from low-1 to high-1 has been deflated.
                if (i + 1 < low)
                    break;

                bool converged = false;
                // Allows up to 31 sweeps (its from 0 to 30) per block; leaving the loop without a
                // split sets info.
                for (its = 0; its <= 30; ++its)
                {
                    // Scans upward for the lowest negligible subdiagonal. If none is found, the
                    // loop leaves k equal to l, so the whole block stays active.
                    for (k = i; k >= l + 1; --k)
                    {
                        if (Operations<T0>.LessThanOrEqual(Operations<T0>.Abs(hessenberg[k, k - 1]), smallNum))
                            break;
                        test = Operations<T0>.Add(Operations<T0>.Abs(hessenberg[k - 1, k - 1]), Operations<T0>.Abs(hessenberg[k, k]));
                        // When both diagonal entries are zero, the neighbouring subdiagonals
                        // inside the low..high range supply the reference size instead.
                        if (Operations<T0>.EqualTo(test, Operations<T0>.Zero))
                        {
                            if (k - 1 >= low)
                                test = Operations<T0>.Add(test, Operations<T0>.Abs(hessenberg[k - 1, k - 2]));
                            if (k + 2 <= high)
                                test = Operations<T0>.Add(test, Operations<T0>.Abs(hessenberg[k + 1, k]));
                        }
                        // Passing the cheap relative test leads to a finer check. It compares the
                        // product of the off-diagonal pair with the product of the diagonal
                        // magnitudes, each divided by scale to keep the numbers bounded. Only if
                        // this check also holds does the scan stop at k.
                        if (Operations<T0>.LessThanOrEqual(Operations<T0>.Abs(hessenberg[k, k - 1]), Operations<T0>.Multiply(ulp, test)))
                        {
                            offMax = Math<T0>.Max(Operations<T0>.Abs(hessenberg[k, k - 1]), Operations<T0>.Abs(hessenberg[k - 1, k]));
                            offMin = Math<T0>.Min(Operations<T0>.Abs(hessenberg[k, k - 1]), Operations<T0>.Abs(hessenberg[k - 1, k]));
                            diagMax = Math<T0>.Max(Operations<T0>.Abs(hessenberg[k, k]), Operations<T0>.Abs(Operations<T0>.Subtract(hessenberg[k - 1, k - 1], hessenberg[k, k])));
                            diagMin = Math<T0>.Min(Operations<T0>.Abs(hessenberg[k, k]), Operations<T0>.Abs(Operations<T0>.Subtract(hessenberg[k - 1, k - 1], hessenberg[k, k])));
                            scale = Operations<T0>.Add(diagMax, offMax);
                            if (Operations<T0>.LessThanOrEqual(
                                Operations<T0>.Multiply(offMin, Operations<T0>.Divide(offMax, scale)),
                                Math<T0>.Max(smallNum, Operations<T0>.Multiply(ulp, Operations<T0>.Multiply(diagMin, Operations<T0>.Divide(diagMax, scale))))))
                                break;
                        }
                    }
                    // l is now the top row of the unreduced bottom block, and the subdiagonal
                    // entry above it is forced to exactly zero.
                    l = k;
                    if (l + 1 > low)
                    {
                        hessenberg[l, l - 1] = Operations<T0>.Zero;
                    }
                    // l == i means a 1×1 block and l + 1 == i a 2×2 block; both cases are finished
                    // after the sweep loop.
                    if (l + 1 >= i)
                    {
                        converged = true;
                        break;
                    }
                    if (!computeSchurForm)
                    {
                        i1 = l;
                        i2 = i + 1;
                    }

                    // On sweeps 10 and 20 the shift pair comes from a synthetic 2×2 matrix instead
                    // of the trailing block. Sweep 10 builds it from the top of the block and
                    // sweep 20 from the bottom. h11 = h22 = 0.75·scale plus a diagonal entry, h12
                    // = -0.4375·scale and h21 = scale.
                    if (its == 10)
                    {
                        scale = Operations<T0>.Add(Operations<T0>.Abs(hessenberg[l + 1, l]), Operations<T0>.Abs(hessenberg[l + 2, l + 1]));
                        h11 = Operations<T0>.Add(Operations<T0>.Multiply(Operations<T0>.Divide(Operations<T0>.FromInt32(3), Operations<T0>.FromInt32(4)), scale), hessenberg[l, l]);
                        h12 = Operations<T0>.Multiply(Operations<T0>.Negate(Operations<T0>.FromDouble(0.4375)), scale);
                        h21 = scale;
                        h22 = h11;
                    }
                    else if (its == 20)
                    {
                        scale = Operations<T0>.Add(Operations<T0>.Abs(hessenberg[i, i - 1]), Operations<T0>.Abs(hessenberg[i - 1, i - 2]));
                        h11 = Operations<T0>.Add(Operations<T0>.Multiply(Operations<T0>.Divide(Operations<T0>.FromInt32(3), Operations<T0>.FromInt32(4)), scale), hessenberg[i, i]);
                        h12 = Operations<T0>.Multiply(Operations<T0>.Negate(Operations<T0>.FromDouble(0.4375)), scale);
                        h21 = scale;
                        h22 = h11;
                    }
                    else
                    {
                        h11 = hessenberg[i - 1, i - 1];
                        h21 = hessenberg[i, i - 1];
                        h12 = hessenberg[i - 1, i];
                        h22 = hessenberg[i, i];
                    }
                    // The shifts are the eigenvalues of the 2×2 matrix after it is divided by the
                    // sum of its absolute entries. det here is (h11-halfTrace)(h22-halfTrace) -
                    // h12·h21, which is the negated discriminant. If it is non-negative the shifts
                    // are the pair halfTrace ± i·sqrt(det); otherwise they are real. Example: h11
                    // = h22 = 0, h12 = 1, h21 = -1 gives scale 2, det = 0.25 and shifts ±1i.
                    scale = Operations<T0>.Add(Operations<T0>.Add(Operations<T0>.Add(Operations<T0>.Abs(h11), Operations<T0>.Abs(h12)), Operations<T0>.Abs(h21)), Operations<T0>.Abs(h22));
                    // An all-zero 2×2 gives zero shifts and avoids dividing by zero.
                    if (Operations<T0>.EqualTo(scale, Operations<T0>.Zero))
                    {
                        shift1Re = Operations<T0>.Zero;
                        shift1Im = Operations<T0>.Zero;
                        shift2Re = Operations<T0>.Zero;
                        shift2Im = Operations<T0>.Zero;
                    }
                    else
                    {
                        h11 = Operations<T0>.Divide(h11, scale);
                        h21 = Operations<T0>.Divide(h21, scale);
                        h12 = Operations<T0>.Divide(h12, scale);
                        h22 = Operations<T0>.Divide(h22, scale);
                        halfTrace = Operations<T0>.Divide(Operations<T0>.Add(h11, h22), Operations<T0>.FromInt32(2));
                        det = Operations<T0>.Subtract(Operations<T0>.Multiply(Operations<T0>.Subtract(h11, halfTrace), Operations<T0>.Subtract(h22, halfTrace)), Operations<T0>.Multiply(h12, h21));
                        rootDisc = Operations<T0>.Sqrt(Operations<T0>.Abs(det));
                        if (Operations<T0>.GreaterThanOrEqual(det, Operations<T0>.Zero))
                        {
                            shift1Re = Operations<T0>.Multiply(halfTrace, scale);
                            shift2Re = shift1Re;
                            shift1Im = Operations<T0>.Multiply(rootDisc, scale);
                            shift2Im = Operations<T0>.Negate(shift1Im);
                        }
                        else
                        {
                            shift1Re = Operations<T0>.Add(halfTrace, rootDisc);
                            shift2Re = Operations<T0>.Subtract(halfTrace, rootDisc);
                            // With two real candidates, both shifts are set to the one nearer h22.
                            // Example: h11 = h22 = 0, h12 = h21 = 1 scale to 0.5 each, det = -0.25
                            // and rootDisc = 0.5. The candidates 0.5 and -0.5 tie in distance from
                            // 0, so both shifts become 0.5·2 = 1.
                            if (Operations<T0>.LessThanOrEqual(Operations<T0>.Abs(Operations<T0>.Subtract(shift1Re, h22)), Operations<T0>.Abs(Operations<T0>.Subtract(shift2Re, h22))))
                            {
                                shift1Re = Operations<T0>.Multiply(shift1Re, scale);
                                shift2Re = shift1Re;
                            }
                            else
                            {
                                shift2Re = Operations<T0>.Multiply(shift2Re, scale);
                                shift1Re = shift2Re;
                            }
                            shift1Im = Operations<T0>.Zero;
                            shift2Im = Operations<T0>.Zero;
                        }
                    }
                    // Searches upward from i-2 for the row m where the sweep starts. v is the
                    // first column of (H - s1)(H - s2) restricted to rows m..m+2, with the shift
                    // terms divided by scale, and is then normalised to unit 1-norm.
                    for (m = i - 2; m >= l; --m)
                    {
                        h21Scaled = hessenberg[m + 1, m];
                        scale = Operations<T0>.Add(Operations<T0>.Add(Operations<T0>.Abs(Operations<T0>.Subtract(hessenberg[m, m], shift2Re)), Operations<T0>.Abs(shift2Im)), Operations<T0>.Abs(h21Scaled));
                        h21Scaled = Operations<T0>.Divide(hessenberg[m + 1, m], scale);
                        v[0] = Operations<T0>.Subtract(Operations<T0>.Add(Operations<T0>.Multiply(h21Scaled, hessenberg[m, m + 1]), Operations<T0>.Multiply(Operations<T0>.Subtract(hessenberg[m, m], shift1Re), Operations<T0>.Divide(Operations<T0>.Subtract(hessenberg[m, m], shift2Re), scale))), Operations<T0>.Multiply(shift1Im, Operations<T0>.Divide(shift2Im, scale)));
                        v[1] = Operations<T0>.Multiply(h21Scaled, Operations<T0>.Subtract(Operations<T0>.Subtract(Operations<T0>.Add(hessenberg[m, m], hessenberg[m + 1, m + 1]), shift1Re), shift2Re));
                        v[2] = Operations<T0>.Multiply(h21Scaled, hessenberg[m + 2, m + 1]);
                        scale = Operations<T0>.Add(Operations<T0>.Add(Operations<T0>.Abs(v[0]), Operations<T0>.Abs(v[1])), Operations<T0>.Abs(v[2]));
                        v[0] = Operations<T0>.Divide(v[0], scale);
                        v[1] = Operations<T0>.Divide(v[1], scale);
                        v[2] = Operations<T0>.Divide(v[2], scale);
                        if (m == l)
                        {
                            break;
                        }
                        // Starts at m when the fill-in the reflector would put into h[m, m-1] is
                        // below ulp relative to the nearby diagonals; otherwise the search keeps
                        // moving up until it stops at l.
                        if (Operations<T0>.LessThanOrEqual(
                            Operations<T0>.Multiply(Operations<T0>.Abs(hessenberg[m, m - 1]),
                                                    Operations<T0>.Add(Operations<T0>.Abs(v[1]), Operations<T0>.Abs(v[2]))),
                            Operations<T0>.Multiply(
                                Operations<T0>.Multiply(ulp, Operations<T0>.Abs(v[0])),
                                Operations<T0>.Add(Operations<T0>.Add(Operations<T0>.Abs(hessenberg[m - 1, m - 1]), Operations<T0>.Abs(hessenberg[m, m])), Operations<T0>.Abs(hessenberg[m + 1, m + 1])))))
                            break;
                    }
                    // Chases the bulge from row m to i-1. nr drops to 2 on the last step, k = i-1,
                    // because only rows i-1 and i remain.
                    for (k = m; k < i; k++)
                    {
                        ArraySlice<T0> hRow = hessenberg.Row(k);
                        Array1D<T0> hColumn = hessenberg.Column(k);
                        Array1D<T0> zColumn = schurVectors.Column(k);
                        nr = Math.Min(3, i - k + 1);
                        if (k > m)
                        {
                            // After the first step, the reflector is built from the bulge in
                            // column k-1, rows k..k+nr-1.
                            linAlg.Copy(nr, hessenberg.ColumnFrom(k, k - 1), v);
                        }
                        // The call yields t1. The updates below treat the reflector's leading
                        // entry as one, with v[1] and v[2] as its other entries, and subtract
                        // sum·t1, sum·t2 and sum·t3.
                        VE<T0>.O(nr, ref v.Values[v.GetIndex(0)], v.From(1, 1), out t1);
                        if (k > m)
                        {
                            // Column k-1 is reduced to v[0] in row k, and the bulge entries below
                            // it are set to exactly zero.
                            hessenberg[k, k - 1] = v[0];
                            hessenberg[k + 1, k - 1] = Operations<T0>.Zero;
                            if (k + 1 < i)
                            {
                                hessenberg[k + 2, k - 1] = Operations<T0>.Zero;
                            }
                        }
                        else if (m > l)
                        {
                            // At the first step with m > l, h[k, k-1] is the only nonzero entry of
                            // column k-1 in rows k..k+2. Applying the reflector there therefore
                            // just multiplies it by 1 - t1.
                            hessenberg[k, k - 1] = Operations<T0>.Multiply(hessenberg[k, k - 1], Operations<T0>.Subtract(Operations<T0>.One, t1));
                        }
                        v2 = v[1];
                        t2 = Operations<T0>.Multiply(t1, v2);
                        if (nr == 3)
                        {
                            v3 = v[2];
                            t3 = Operations<T0>.Multiply(t1, v3);
                            // Applies the reflector from the left to rows k..k+2, over columns
                            // k..i2-1.
                            for (j = k; j < i2; j++)
                            {
                                sum = Operations<T0>.Add(Operations<T0>.Add(hRow[j], Operations<T0>.Multiply(v2, hessenberg[k + 1, j])), Operations<T0>.Multiply(v3, hessenberg[k + 2, j]));
                                hRow[j] = Operations<T0>.Subtract(hRow[j], Operations<T0>.Multiply(sum, t1));
                                hessenberg[k + 1, j] = Operations<T0>.Subtract(hessenberg[k + 1, j], Operations<T0>.Multiply(sum, t2));
                                hessenberg[k + 2, j] = Operations<T0>.Subtract(hessenberg[k + 2, j], Operations<T0>.Multiply(sum, t3));
                            }
                            // Applies it from the right to columns k..k+2. Rows past k+3 are zero
                            // there in Hessenberg form, so the row range ends at min(k+4, i+1) -
                            // 1.
                            for (j = i1; j < Math.Min(k + 4, i + 1); j++)
                            {
                                sum = Operations<T0>.Add(Operations<T0>.Add(hColumn[j], Operations<T0>.Multiply(v2, hessenberg[j, k + 1])), Operations<T0>.Multiply(v3, hessenberg[j, k + 2]));
                                hColumn[j] = Operations<T0>.Subtract(hColumn[j], Operations<T0>.Multiply(sum, t1));
                                hessenberg[j, k + 1] = Operations<T0>.Subtract(hessenberg[j, k + 1], Operations<T0>.Multiply(sum, t2));
                                hessenberg[j, k + 2] = Operations<T0>.Subtract(hessenberg[j, k + 2], Operations<T0>.Multiply(sum, t3));
                            }
                            if (computeSchurVectors)
                            {
                                // The same right update on Schur-vector rows zLow-1..zHigh-1
                                // accumulates the transformation.
                                for (j = zLow - 1; j < zHigh; j++)
                                {
                                    sum = Operations<T0>.Add(Operations<T0>.Add(zColumn[j], Operations<T0>.Multiply(v2, schurVectors[j, k + 1])), Operations<T0>.Multiply(v3, schurVectors[j, k + 2]));
                                    zColumn[j] = Operations<T0>.Subtract(zColumn[j], Operations<T0>.Multiply(sum, t1));
                                    schurVectors[j, k + 1] = Operations<T0>.Subtract(schurVectors[j, k + 1], Operations<T0>.Multiply(sum, t2));
                                    schurVectors[j, k + 2] = Operations<T0>.Subtract(schurVectors[j, k + 2], Operations<T0>.Multiply(sum, t3));
                                }
                            }
                        }
                        else if (nr == 2)
                        {
                            // Last step of the chase: the same three updates with a two-entry
                            // reflector.
                            for (j = k; j < i2; j++)
                            {
                                sum = Operations<T0>.Add(hRow[j], Operations<T0>.Multiply(v2, hessenberg[k + 1, j]));
                                hRow[j] = Operations<T0>.Subtract(hRow[j], Operations<T0>.Multiply(sum, t1));
                                hessenberg[k + 1, j] = Operations<T0>.Subtract(hessenberg[k + 1, j], Operations<T0>.Multiply(sum, t2));
                            }
                            for (j = i1; j <= i; j++)
                            {
                                sum = Operations<T0>.Add(hColumn[j], Operations<T0>.Multiply(v2, hessenberg[j, k + 1]));
                                hColumn[j] = Operations<T0>.Subtract(hColumn[j], Operations<T0>.Multiply(sum, t1));
                                hessenberg[j, k + 1] = Operations<T0>.Subtract(hessenberg[j, k + 1], Operations<T0>.Multiply(sum, t2));
                            }
                            if (computeSchurVectors)
                            {
                                for (j = zLow - 1; j < zHigh; j++)
                                {
                                    sum = Operations<T0>.Add(zColumn[j], Operations<T0>.Multiply(v2, schurVectors[j, k + 1]));
                                    zColumn[j] = Operations<T0>.Subtract(zColumn[j], Operations<T0>.Multiply(sum, t1));
                                    schurVectors[j, k + 1] = Operations<T0>.Subtract(schurVectors[j, k + 1], Operations<T0>.Multiply(sum, t2));
                                }
                            }
                        }
                    }
                }
                // No split after 31 sweeps; the one-based bottom row is reported and the method
                // stops.
                if (!converged)
                {
                    info = i + 1;
                    return;
                }

                // A 1×1 block: the diagonal entry is a real eigenvalue.
                if (l == i)
                {
                    realParts[i] = hessenberg[i, i];
                    imaginaryParts[i] = Operations<T0>.Zero;
                }
                else if (l + 1 == i)
                {
                    // A 2×2 block: V takes the four entries by reference and writes the eigenvalue
                    // parts for rows i-1 and i. Its cosine and sine are then applied to the rest
                    // of rows i-1 and i, to columns i-1 and i above the block, and to the Schur
                    // vectors, so all three stay consistent.
                    VE<T0>.V(ref hessenberg.Values[hessenberg.GetIndex(i - 1, i - 1)], ref hessenberg.Values[hessenberg.GetIndex(i - 1, i)],
                        ref hessenberg.Values[hessenberg.GetIndex(i, i - 1)], ref hessenberg.Values[hessenberg.GetIndex(i, i)],
                        out realParts.Values[realParts.GetIndex(i - 1)], out imaginaryParts.Values[imaginaryParts.GetIndex(i - 1)],
                        out realParts.Values[realParts.GetIndex(i)], out imaginaryParts.Values[imaginaryParts.GetIndex(i)],
                        out cosine, out sine);
                    if (computeSchurForm)
                    {
                        // Rotates the rows only when there are columns to the right of the block,
                        // that is i2 > i + 1.
                        if (i2 > i + 1)
                        {
                            linAlg.Rotate(i2 - i - 1, hessenberg.RowFrom(i - 1, i + 1), hessenberg.RowFrom(i, i + 1), cosine, sine);
                        }
                        // Rotates rows i1..i-2 of columns i-1 and i.
                        linAlg.Rotate(i - i1 - 1, hessenberg.ColumnFrom(i1, i - 1), hessenberg.ColumnFrom(i1, i), cosine, sine);
                    }
                    if (computeSchurVectors)
                    {
                        linAlg.Rotate(nz, schurVectors.ColumnFrom(zLow - 1, i - 1), schurVectors.ColumnFrom(zLow - 1, i), cosine, sine);
                    }
                }
                // The next block ends just above the one that was deflated.
                i = l - 1;
            }
        }

        /// <summary>
        /// For Upper, each column j passes its first min(j, rows) entries, the ones above the
        /// diagonal, to TIB.O with offDiagonal. For Lower it passes the rows-j-1 entries below the
        /// diagonal. Any other triangle value passes whole columns. Example: a 3×2 Lower matrix
        /// passes rows 1–2 of column 0 and row 2 of column 1.
        /// </summary>
        public static void O(MatrixTriangle triangle, int rows, int columns, T0 offDiagonal, T0 diagonal, Array2D<T0> matrix)
        {
            int i = 0;
            int j = 0;

            if (triangle == MatrixTriangle.Upper)
            {
                // Column 0 has no entries above the diagonal, so the loop starts at 1.
                for (j = 1; j < columns; j++)
                {
                    Array1D<T0> column = matrix.Column(j);
                    TIB.O<T0>(Math.Min(j, rows), offDiagonal, column);
                }
            }
            else if (triangle == MatrixTriangle.Lower)
            {
                for (j = 0; j < Math.Min(rows, columns); j++)
                {
                    Array1D<T0> column = matrix.Column(j);
                    TIB.O<T0>(rows - j - 1, offDiagonal, column.From(j + 1));
                }
            }
            else
            {
                for (j = 0; j < columns; j++)
                {
                    Array1D<T0> column = matrix.Column(j);
                    TIB.O<T0>(rows, offDiagonal, column);
                }
            }

            // The diagonal has min(rows, columns) entries and is written last, overwriting what
            // the whole-column case passed for it.
            for (i = 0; i < Math.Min(rows, columns); i++)
            {
                matrix[i, i] = diagonal;
            }
        }
    }
}
