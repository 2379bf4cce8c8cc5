/*
 * Computes eigenvalues and Schur-type reductions of real matrices, with helpers for matrix fill,
 * reflector blocks and norms. The central routine runs double-shift QR passes on an upper
 * Hessenberg range and peels 1×1 and 2×2 blocks off its bottom. Each 2×2 block goes to the 2×2
 * standardizer, whose eigenvalues land in wr/wi and whose rotation is then applied to the rest of
 * h and to z. The Frobenius branch of the norm routine folds each column into the scaled
 * sum-of-squares routine. Range arguments such as iLow, iHigh, iLowZ and iHighZ are 1-based, while
 * all array indexing is 0-based. The shown methods keep their working values in locals and write
 * only into the arrays and ref/out arguments they receive.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal partial class HY
    {
        /// <summary>
        /// Reduces the 2×2 block [a11 a12; a21 a22] in place by a plane rotation (cosine, sine) to
        /// one of two forms: upper triangular, with the real eigenvalues on the diagonal, or equal
        /// diagonal entries with a21 nonzero, for a complex pair. The eigenvalues are then read
        /// from the final block. Example: a11=1, a12=2, a21=0, a22=3 is already triangular, so
        /// cosine=1, sine=0 and the roots are 1 and 3 with zero imaginary parts.
        /// </summary>
        public static void V(ref double a11, ref double a12, ref double a21, ref double a22, out double rt1Real, out double rt1Imaginary, out double rt2Real, out double rt2Imaginary, out double cosine, out double sine)
        {
            rt1Real = 0;
            rt1Imaginary = 0;
            rt2Real = 0;
            rt2Imaginary = 0;
            cosine = 0;
            sine = 0;
            double aa = 0;
            double bb = 0;
            double bcMax = 0;
            double bcMis = 0;
            double cc = 0;
            double cs1 = 0;
            double dd = 0;
            double eps = 0;
            double p = 0;
            double sab = 0;
            double sac = 0;
            double scale = 0;
            double sigma = 0;
            double sn1 = 0;
            double tau = 0;
            double temp = 0;
            double z = 0;
            // eps comes from O('P'). Below, z is compared with 4·eps to choose between the
            // real-root path and the equal-diagonal path.
            eps = O('P');
            // A zero a21 means the block is already upper triangular, so the identity rotation is
            // returned and nothing changes.
            if (a21 == 0)
            {
                cosine = 1;
                sine = 0;
            }
            else if (a12 == 0)
            {
                // With a12 zero the block is lower triangular. The rotation with cosine 0 and sine
                // 1 swaps the diagonal entries and moves -a21 above the diagonal. Example: [1 0; 5
                // 3] becomes [3 -5; 0 1], with roots 3 and 1.
                cosine = 0;
                sine = 1;
                temp = a22;
                a22 = a11;
                a11 = temp;
                a12 = -a21;
                a21 = 0;
            }
            else if ((a11 - a22 == 0) && (ManagedLapack.EG(1, a12) != ManagedLapack.EG(1, a21)))
            {
                // Equal diagonal entries with differing EG values for a12 and a21 count as already
                // standard, so the identity rotation is kept.
                cosine = 1;
                sine = 0;
            }
            else
            {
                // p is half the diagonal difference. bcMax is the larger off-diagonal magnitude,
                // and bcMis is the smaller one carrying both EG factors, so z below combines p²
                // with bcMax·bcMis.
                temp = a11 - a22;
                p = 0.5 * temp;
                bcMax = Math.Max(Math.Abs(a12), Math.Abs(a21));
                bcMis = Math.Min(Math.Abs(a12), Math.Abs(a21)) * ManagedLapack.EG(1, a12) * ManagedLapack.EG(1, a21);
                scale = Math.Max(Math.Abs(p), bcMax);
                // Each term is divided by scale before multiplying, which keeps z near unit size;
                // scale·z equals p² + bcMax·bcMis. Example: p=1, bcMax=2, bcMis=3 give scale=2 and
                // z=0.5+3=3.5, so scale·z=7.
                z = p / scale * p + bcMax / scale * bcMis;
                // A z of at least 4·eps takes the real-root path, which zeroes a21. Otherwise the
                // rotation is built to make the two diagonal entries equal.
                if (z >= 4 * eps)
                {
                    // z becomes p plus sqrt(scale)·sqrt(z) with EG applied against p. Taking the
                    // roots separately avoids forming scale·z. The new diagonal is a22+z and a22 -
                    // bcMax·bcMis/z, and the rotation is read from z and a21 over tau = V(a21, z).
                    z = p + ManagedLapack.EG(Math.Sqrt(scale) * Math.Sqrt(z), p);
                    a11 = a22 + z;
                    a22 = a22 - bcMax / z * bcMis;
                    tau = V(a21, z);
                    cosine = z / tau;
                    sine = a21 / tau;
                    a12 = a12 - a21;
                    a21 = 0;
                }
                else
                {
                    // The rotation is derived from sigma = a12 + a21 and the diagonal difference
                    // temp, so that the two-sided product below leaves both diagonal entries
                    // equal.
                    sigma = a12 + a21;
                    tau = V(sigma, temp);
                    cosine = Math.Sqrt(0.5 * (1 + Math.Abs(sigma) / tau));
                    sine = -p / (tau * cosine) * ManagedLapack.EG(1, sigma);
                    // aa..dd hold the block times the rotation. The next four lines apply the
                    // transposed rotation from the left, completing Rᵀ·A·R with R = [cosine -sine;
                    // sine cosine].
                    aa = a11 * cosine + a12 * sine;
                    bb = -a11 * sine + a12 * cosine;
                    cc = a21 * cosine + a22 * sine;
                    dd = -a21 * sine + a22 * cosine;
                    a11 = aa * cosine + cc * sine;
                    a12 = bb * cosine + dd * sine;
                    a21 = -aa * sine + cc * cosine;
                    a22 = -bb * sine + dd * cosine;
                    // In exact arithmetic the diagonal entries are now equal, so both are set to
                    // their mean to drop rounding differences.
                    temp = 0.5 * (a11 + a22);
                    a11 = temp;
                    a22 = temp;
                    // If a21 and a12 are still both nonzero with matching EG values, the
                    // eigenvalues are real after all. A further rotation (cs1, sn1) then makes the
                    // block triangular.
                    if (a21 != 0)
                    {
                        if (a12 != 0)
                        {
                            if (ManagedLapack.EG(1, a12) == ManagedLapack.EG(1, a21))
                            {
                                // sab and sac are square roots of |a12| and |a21|. The roots
                                // become temp ± p with p built from sab·sac, and tau normalizes
                                // the rotation by 1/sqrt(|a12+a21|).
                                sab = Math.Sqrt(Math.Abs(a12));
                                sac = Math.Sqrt(Math.Abs(a21));
                                p = ManagedLapack.EG(sab * sac, a21);
                                tau = 1 / Math.Sqrt(Math.Abs(a12 + a21));
                                a11 = temp + p;
                                a22 = temp - p;
                                a12 = a12 - a21;
                                a21 = 0;
                                cs1 = sab * tau;
                                sn1 = sac * tau;
                                // The two rotations are merged by angle addition, (cosine·cs1 -
                                // sine·sn1, cosine·sn1 + sine·cs1), so the caller still gets one
                                // rotation.
                                temp = cosine * cs1 - sine * sn1;
                                sine = cosine * sn1 + sine * cs1;
                                cosine = temp;
                            }
                        }
                        else
                        {
                            // With a12 zero the same swap as the lower-triangular case is used,
                            // and the accumulated rotation turns a quarter turn: (cosine, sine)
                            // becomes (-sine, cosine).
                            a12 = -a21;
                            a21 = 0;
                            temp = cosine;
                            cosine = -sine;
                            sine = temp;
                        }
                    }
                }
            }
            // The diagonal gives the real parts. While a21 is nonzero, sqrt(|a12|)·sqrt(|a21|)
            // gives the imaginary part of the pair, positive first and negative second.
            rt1Real = a11;
            rt2Real = a22;
            if (a21 == 0)
            {
                rt1Imaginary = 0;
                rt2Imaginary = 0;
            }
            else
            {
                // Example: the standardized block [2 -4; 1 2] yields 2 ± 2i, since
                // sqrt(4)·sqrt(1)=2.
                rt1Imaginary = Math.Sqrt(Math.Abs(a12)) * Math.Sqrt(Math.Abs(a21));
                rt2Imaginary = -rt1Imaginary;
            }
        }

        /// <summary>
        /// Runs double-shift QR passes on rows and columns iLow..iHigh of the upper Hessenberg
        /// matrix h. It splits off 1×1 and 2×2 blocks from the bottom until every eigenvalue of
        /// that range is in wr/wi, and a complex pair sits at consecutive indices with the positive
        /// imaginary part first. With wantT the whole matrix is transformed so h ends
        /// quasi-triangular; without it only the active block changes. With wantZ every
        /// transformation also reaches rows iLowZ..iHighZ of z. On failure info is the 1-based row
        /// where the unconverged block ends.
        /// </summary>
        public static void O(bool wantT, bool wantZ, int n, int iLow, int iHigh, Array2D<double> h, Array1D<double> wr, Array1D<double> wi, int iLowZ, int iHighZ, Array2D<double> z, out int info)
        {
            info = 0;
            Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> operations = Mathematics.CoreImplementations<double>.FullLinearAlgebra;
            double aa = 0;
            double ab = 0;
            double ba = 0;
            double bb = 0;
            double det = 0;
            double h11 = 0;
            double h12 = 0;
            double h21 = 0;
            double h22 = 0;
            double h21s = 0;
            double rt1Real = 0;
            double rt1Imaginary = 0;
            double rt2Real = 0;
            double rt2Imaginary = 0;
            double rtDisc = 0;
            double safeMin = 0;
            double safeMax = 0;
            double scale = 0;
            double smallNum = 0;
            double cs = 0;
            double sn = 0;
            double sum = 0;
            double t1 = 0;
            double t2 = 0;
            double t3 = 0;
            double tr = 0;
            double tst = 0;
            double ulp = 0;
            double v2 = 0;
            double v3 = 0;
            int blockEnd = 0;
            int updateStart = 0;
            int updateEnd = 0;
            int iteration = 0;
            int j = 0;
            int k = 0;
            int blockStart = 0;
            int m = 0;
            int activeSize = 0;
            int reflectorSize = 0;
            int zRowCount = 0;
            bool converged = false;
            // reflector holds up to three entries: first the shift column, then each bulge
            // reflector.
            Array1D<double> reflector = new Array1D<double>(3);
            info = 0;
            // An empty matrix returns at once. A one-row range has its diagonal entry as its only,
            // real, eigenvalue.
            if (n == 0)
            {
                return;
            }
            if (iLow == iHigh)
            {
                wr[iLow - 1] = h[iLow - 1, iLow - 1];
                wi[iLow - 1] = 0;
                return;
            }
            // Entries two and three rows below the diagonal inside the range are cleared, plus the
            // last such entry near iHigh. The bulge updates below assume these entries start at
            // zero.
            j = iLow - 1;
            for (; j <= iHigh - 4; j++)
            {
                h[j + 2, j] = 0;
                h[j + 3, j] = 0;
            }
            if (iLow <= iHigh - 2)
            {
                h[iHigh - 1, iHigh - 3] = 0;
            }
            activeSize = iHigh - iLow + 1;
            // zRowCount is the number of rows of z that each closing 2×2 rotation touches.
            zRowCount = iHighZ - iLowZ + 1;
            safeMin = O('S');
            safeMax = 1 / safeMin;
            O(ref safeMin, ref safeMax);
            ulp = O('P');
            // smallNum scales safeMin by activeSize/ulp. A subdiagonal entry at or below it counts
            // as zero regardless of its neighbours.
            smallNum = safeMin * (activeSize / ulp);
            // With wantT the updates span all n rows and columns so the full quasi-triangular form
            // is built. Otherwise the span is reset to the current block on each pass.
            if (wantT)
            {
                updateStart = 0;
                updateEnd = n;
            }
            // blockEnd is the 0-based last row of the unreduced block being worked on. It moves up
            // past each block that splits off, and the loop ends once it is above iLow.
            blockEnd = iHigh - 1;
            while (true)
            {
                // blockStart restarts at the top of the range for each new block. The deflation
                // scan raises it, and the raised value carries over between passes.
                blockStart = iLow - 1;
                if (blockEnd + 1 < iLow)
                {
                    break;
                }
                converged = false;
                iteration = 0;
                // A block gets at most 31 passes (iteration 0 through 30). Leaving the loop
                // without converged set reports failure below.
                for (; iteration <= 30; iteration++)
                {
                    // Scans upward from the bottom for a subdiagonal h[k,k-1] small enough to
                    // drop. If none is found, k stops at blockStart and the block stays whole.
                    k = blockEnd;
                    for (; k >= blockStart + 1; k--)
                    {
                        if (Math.Abs(h[k, k - 1]) <= smallNum)
                        {
                            break;
                        }
                        // tst is the size of the two neighbouring diagonal entries. When both are
                        // zero, the subdiagonal entries just above and below are used, so the
                        // relative test still has a scale.
                        tst = Math.Abs(h[k - 1, k - 1]) + Math.Abs(h[k, k]);
                        if (tst == 0)
                        {
                            if (k - 1 >= iLow)
                            {
                                tst = tst + Math.Abs(h[k - 1, k - 2]);
                            }
                            if (k + 2 <= iHigh)
                            {
                                tst = tst + Math.Abs(h[k + 1, k]);
                            }
                        }
                        if (Math.Abs(h[k, k - 1]) <= ulp * tst)
                        {
                            // The first test alone is not enough. ab/ba and aa/bb split the
                            // off-diagonal pair and the pair (h[k,k], h[k-1,k-1]-h[k,k]) into
                            // larger and smaller magnitudes. The entry is dropped only if
                            // ba·ab/scale is at most ulp·bb·aa/scale or smallNum, so comparing
                            // products keeps entries that are small yet still matter.
                            ab = Math.Max(Math.Abs(h[k, k - 1]), Math.Abs(h[k - 1, k]));
                            ba = Math.Min(Math.Abs(h[k, k - 1]), Math.Abs(h[k - 1, k]));
                            aa = Math.Max(Math.Abs(h[k, k]), Math.Abs(h[k - 1, k - 1] - h[k, k]));
                            bb = Math.Min(Math.Abs(h[k, k]), Math.Abs(h[k - 1, k - 1] - h[k, k]));
                            scale = aa + ab;
                            if (ba * (ab / scale) <= Math.Max(smallNum, ulp * (bb * (aa / scale))))
                            {
                                break;
                            }
                        }
                    }
                    // The split row becomes the block start. Its subdiagonal is set to exact zero,
                    // so later passes and scans see a clean boundary.
                    blockStart = k;
                    if (blockStart + 1 > iLow)
                    {
                        h[blockStart, blockStart - 1] = 0;
                    }
                    // A block of one or two rows is finished and is handled after the loop.
                    if (blockStart + 1 >= blockEnd)
                    {
                        converged = true;
                        break;
                    }
                    // Without wantT only rows and columns blockStart..blockEnd are updated.
                    if (!wantT)
                    {
                        updateStart = blockStart;
                        updateEnd = blockEnd + 1;
                    }
                    // Passes 10 and 20 use a built shift block instead of the trailing one. scale
                    // is the sum of two subdiagonal magnitudes near the top (pass 10) or the
                    // bottom (pass 20). The block's diagonal is 0.75·scale plus a diagonal entry,
                    // and its off-diagonals are -0.4375·scale and scale.
                    if (iteration == 10)
                    {
                        scale = Math.Abs(h[blockStart + 1, blockStart]) + Math.Abs(h[blockStart + 2, blockStart + 1]);
                        h11 = 0.75 * scale + h[blockStart, blockStart];
                        h12 = -0.4375 * scale;
                        h21 = scale;
                        h22 = h11;
                    }
                    else if (iteration == 20)
                    {
                        scale = Math.Abs(h[blockEnd, blockEnd - 1]) + Math.Abs(h[blockEnd - 1, blockEnd - 2]);
                        h11 = 0.75 * scale + h[blockEnd, blockEnd];
                        h12 = -0.4375 * scale;
                        h21 = scale;
                        h22 = h11;
                    }
                    else
                    {
                        // On all other passes the shifts come from the trailing 2×2 of the active
                        // block.
                        h11 = h[blockEnd - 1, blockEnd - 1];
                        h21 = h[blockEnd, blockEnd - 1];
                        h12 = h[blockEnd - 1, blockEnd];
                        h22 = h[blockEnd, blockEnd];
                    }
                    // The shift block is divided by the sum of its magnitudes before its
                    // eigenvalues are formed. An all-zero block gives zero shifts.
                    scale = Math.Abs(h11) + Math.Abs(h12) + Math.Abs(h21) + Math.Abs(h22);
                    if (scale == 0)
                    {
                        rt1Real = 0;
                        rt1Imaginary = 0;
                        rt2Real = 0;
                        rt2Imaginary = 0;
                    }
                    else
                    {
                        h11 = h11 / scale;
                        h21 = h21 / scale;
                        h12 = h12 / scale;
                        h22 = h22 / scale;
                        // tr is the diagonal mean, and det here equals minus the discriminant, so
                        // the eigenvalues are tr ± sqrt(-det). Example: [0 -1; 1 0] scales by 2 to
                        // [0 -0.5; 0.5 0], giving tr=0, det=0.25 and rtDisc=0.5, so the shifts are
                        // 0 ± 1i after rescaling.
                        tr = (h11 + h22) / 2;
                        det = (h11 - tr) * (h22 - tr) - h12 * h21;
                        rtDisc = Math.Sqrt(Math.Abs(det));
                        if (det >= 0)
                        {
                            rt1Real = tr * scale;
                            rt2Real = rt1Real;
                            rt1Imaginary = rtDisc * scale;
                            rt2Imaginary = -rt1Imaginary;
                        }
                        else
                        {
                            // With two real eigenvalues, both shifts are set to the one closer to
                            // h22. Example: diag(2,1) scales by 3 to 2/3 and 1/3, with tr=0.5 and
                            // rtDisc=1/6; 1/3 is closer to h22, so both shifts become 1.
                            rt1Real = tr + rtDisc;
                            rt2Real = tr - rtDisc;
                            if (Math.Abs(rt1Real - h22) <= Math.Abs(rt2Real - h22))
                            {
                                rt1Real = rt1Real * scale;
                                rt2Real = rt1Real;
                            }
                            else
                            {
                                rt2Real = rt2Real * scale;
                                rt1Real = rt2Real;
                            }
                            rt1Imaginary = 0;
                            rt2Imaginary = 0;
                        }
                    }
                    // Searches upward from blockEnd-2 for the bulge start m. reflector holds rows
                    // m..m+2 of the first column of (H-s1)(H-s2), divided by scale. The search
                    // stops at blockStart, or once h[m,m-1] times the lower two entries is within
                    // ulp of reflector[0] times nearby diagonal sizes.
                    m = blockEnd - 2;
                    for (; m >= blockStart; m--)
                    {
                        h21s = h[m + 1, m];
                        // scale sums the magnitudes of h[m,m]-rt2Real, rt2Imaginary and h[m+1,m],
                        // which keeps the products below near unit size. The column is then
                        // normalized to a 1-norm of one.
                        scale = Math.Abs(h[m, m] - rt2Real) + Math.Abs(rt2Imaginary) + Math.Abs(h21s);
                        h21s = h[m + 1, m] / scale;
                        reflector[0] = h21s * h[m, m + 1] + (h[m, m] - rt1Real) * ((h[m, m] - rt2Real) / scale) - rt1Imaginary * (rt2Imaginary / scale);
                        reflector[1] = h21s * (h[m, m] + h[m + 1, m + 1] - rt1Real - rt2Real);
                        reflector[2] = h21s * h[m + 2, m + 1];
                        scale = Math.Abs(reflector[0]) + Math.Abs(reflector[1]) + Math.Abs(reflector[2]);
                        reflector[0] = reflector[0] / scale;
                        reflector[1] = reflector[1] / scale;
                        reflector[2] = reflector[2] / scale;
                        if (m == blockStart)
                        {
                            break;
                        }
                        if (Math.Abs(h[m, m - 1]) * (Math.Abs(reflector[1]) + Math.Abs(reflector[2])) <= ulp * Math.Abs(reflector[0]) * (Math.Abs(h[m - 1, m - 1]) + Math.Abs(h[m, m]) + Math.Abs(h[m + 1, m + 1])))
                        {
                            break;
                        }
                    }
                    // Chases the bulge from row m to blockEnd-1. Each step builds a reflector of
                    // up to three entries from the bulge column, applies it from both sides, and
                    // moves the bulge one row down.
                    k = m;
                    for (; k < blockEnd; k++)
                    {
                        ArraySlice<double> rowK = h.Row(k);
                        Array1D<double> columnK = h.Column(k);
                        Array1D<double> zColumnK = z.Column(k);
                        // reflectorSize is 3 except at k = blockEnd-1, where only two rows remain.
                        reflectorSize = Math.Min(3, blockEnd - k + 1);
                        // After the first step, the reflector input is column k-1, rows k onward:
                        // the bulge left by the previous step. At k = m it is the shift column
                        // from above.
                        if (k > m)
                        {
                            operations.Copy(reflectorSize, h.ColumnFrom(k, k - 1), reflector);
                        }
                        // The call rewrites reflector and returns t1. The updates below apply I -
                        // t1·v·vᵀ with v = (1, reflector[1], reflector[2]), and reflector[0]
                        // serves as the new h[k,k-1].
                        O(reflectorSize, ref reflector.Values[reflector.GetIndex(0)], reflector.From(1), out t1);
                        if (k > m)
                        {
                            // The reflector maps the bulge column to its first entry, so the
                            // entries below it in column k-1 are set to exact zero.
                            h[k, k - 1] = reflector[0];
                            h[k + 1, k - 1] = 0;
                            if (k + 1 < blockEnd)
                            {
                                h[k + 2, k - 1] = 0;
                            }
                        }
                        else if (m > blockStart)
                        {
                            // At k = m inside the block, the choice of m treats column m-1 below
                            // row m as zero. Applying I - t1·v·vᵀ to (h[m,m-1], 0, 0) then leaves
                            // h[m,m-1]·(1-t1) on top, the only entry written.
                            h[k, k - 1] = h[k, k - 1] * (1 - t1);
                        }
                        v2 = reflector[1];
                        t2 = t1 * v2;
                        // The left update covers rows k..k+2 for columns k through updateEnd-1.
                        // The right update covers columns k..k+2 for rows updateStart through
                        // min(k+3, blockEnd); lower rows hold zeros there in a Hessenberg matrix
                        // with a one-row bulge.
                        if (reflectorSize == 3)
                        {
                            v3 = reflector[2];
                            t3 = t1 * v3;
                            j = k;
                            for (; j < updateEnd; j++)
                            {
                                sum = rowK[j] + v2 * h[k + 1, j] + v3 * h[k + 2, j];
                                rowK[j] = rowK[j] - sum * t1;
                                h[k + 1, j] = h[k + 1, j] - sum * t2;
                                h[k + 2, j] = h[k + 2, j] - sum * t3;
                            }
                            j = updateStart;
                            for (; j < Math.Min(k + 4, blockEnd + 1); j++)
                            {
                                sum = columnK[j] + v2 * h[j, k + 1] + v3 * h[j, k + 2];
                                columnK[j] = columnK[j] - sum * t1;
                                h[j, k + 1] = h[j, k + 1] - sum * t2;
                                h[j, k + 2] = h[j, k + 2] - sum * t3;
                            }
                            // The same right update on rows iLowZ..iHighZ of z makes z accumulate
                            // every reflector.
                            if (wantZ)
                            {
                                j = iLowZ - 1;
                                for (; j < iHighZ; j++)
                                {
                                    sum = zColumnK[j] + v2 * z[j, k + 1] + v3 * z[j, k + 2];
                                    zColumnK[j] = zColumnK[j] - sum * t1;
                                    z[j, k + 1] = z[j, k + 1] - sum * t2;
                                    z[j, k + 2] = z[j, k + 2] - sum * t3;
                                }
                            }
                        }
                        else if (reflectorSize == 2)
                        {
                            // The last step uses the two-entry v = (1, v2). The column update runs
                            // through blockEnd, since k+1 equals blockEnd.
                            j = k;
                            for (; j < updateEnd; j++)
                            {
                                sum = rowK[j] + v2 * h[k + 1, j];
                                rowK[j] = rowK[j] - sum * t1;
                                h[k + 1, j] = h[k + 1, j] - sum * t2;
                            }
                            j = updateStart;
                            for (; j <= blockEnd; j++)
                            {
                                sum = columnK[j] + v2 * h[j, k + 1];
                                columnK[j] = columnK[j] - sum * t1;
                                h[j, k + 1] = h[j, k + 1] - sum * t2;
                            }
                            if (wantZ)
                            {
                                j = iLowZ - 1;
                                for (; j < iHighZ; j++)
                                {
                                    sum = zColumnK[j] + v2 * z[j, k + 1];
                                    zColumnK[j] = zColumnK[j] - sum * t1;
                                    z[j, k + 1] = z[j, k + 1] - sum * t2;
                                }
                            }
                        }
                    }
                }
                // After 31 passes without a split, info becomes the 1-based index blockEnd+1. The
                // routine returns with only the wr/wi entries after that row filled.
                if (!converged)
                {
                    info = blockEnd + 1;
                    return;
                }
                // A 1×1 block gives a real eigenvalue from its diagonal.
                if (blockStart == blockEnd)
                {
                    wr[blockEnd] = h[blockEnd, blockEnd];
                    wi[blockEnd] = 0;
                }
                else if (blockStart + 1 == blockEnd)
                {
                    // V standardizes the 2×2 block in place inside h. It writes both eigenvalues
                    // directly into wr/wi at blockEnd-1 and blockEnd and returns its rotation in
                    // cs, sn.
                    V(ref h.Values[h.GetIndex(blockEnd - 1, blockEnd - 1)], ref h.Values[h.GetIndex(blockEnd - 1, blockEnd)], ref h.Values[h.GetIndex(blockEnd, blockEnd - 1)], ref h.Values[h.GetIndex(blockEnd, blockEnd)], out wr.Values[wr.GetIndex(blockEnd - 1)], out wi.Values[wi.GetIndex(blockEnd - 1)], out wr.Values[wr.GetIndex(blockEnd)], out wi.Values[wi.GetIndex(blockEnd)], out cs, out sn);
                    // With wantT the rotation also reaches rows blockEnd-1 and blockEnd to the
                    // right of the block, when columns remain before updateEnd. It reaches the
                    // columns above the block from updateStart as well, so the similarity is kept.
                    // With wantZ it rotates the two matching columns of z over zRowCount rows.
                    if (wantT)
                    {
                        if (updateEnd > blockEnd + 1)
                        {
                            operations.Rotate(updateEnd - blockEnd - 1, h.RowFrom(blockEnd - 1, blockEnd + 1), h.RowFrom(blockEnd, blockEnd + 1), cs, sn);
                        }
                        operations.Rotate(blockEnd - updateStart - 1, h.ColumnFrom(updateStart, blockEnd - 1), h.ColumnFrom(updateStart, blockEnd), cs, sn);
                    }
                    if (wantZ)
                    {
                        operations.Rotate(zRowCount, z.ColumnFrom(iLowZ - 1, blockEnd - 1), z.ColumnFrom(iLowZ - 1, blockEnd), cs, sn);
                    }
                }
                // The next block ends just above the one just finished.
                blockEnd = blockStart - 1;
            }
        }

        /// <summary>
        /// Passes offDiagonalValue to JX.O column by column. For Upper the count per column is
        /// min(m, rowCount) from the top; for Lower it is the rows below the diagonal from m+1;
        /// otherwise it is the whole column. The diagonal loop runs last, so the first
        /// min(rowCount, columnCount) diagonal entries end as diagonalValue. Example: Upper on 3×3
        /// passes counts 1 and 2 for columns 1 and 2.
        /// </summary>
        public static void O(MatrixTriangle triangle, int rowCount, int columnCount, double offDiagonalValue, double diagonalValue, Array2D<double> matrix)
        {
            int k = 0;
            int m = 0;
            if (triangle == MatrixTriangle.Upper)
            {
                m = 1;
                for (; m < columnCount; m++)
                {
                    Array1D<double> column = matrix.Column(m);
                    JX.O<double>(Math.Min(m, rowCount), offDiagonalValue, column);
                }
            }
            else if (triangle == MatrixTriangle.Lower)
            {
                m = 0;
                for (; m < Math.Min(rowCount, columnCount); m++)
                {
                    Array1D<double> column = matrix.Column(m);
                    JX.O<double>(rowCount - m - 1, offDiagonalValue, column.From(m + 1));
                }
            }
            else
            {
                m = 0;
                for (; m < columnCount; m++)
                {
                    Array1D<double> column = matrix.Column(m);
                    JX.O<double>(rowCount, offDiagonalValue, column);
                }
            }
            k = 0;
            for (; k < Math.Min(rowCount, columnCount); k++)
            {
                matrix[k, k] = diagonalValue;
            }
        }

        /// <summary>
        /// Builds the triangular factor t for the reflectors stored in v, whose scalars are in tau.
        /// Direction 'F' takes them first to last and makes t upper triangular; any other direction
        /// goes last to first and makes t lower triangular. Storage 'C' reads each reflector from a
        /// column of v, and anything else from a row. Each column gets -tau[i] times products of
        /// reflector i with the reflectors before it, times the part of t already built, and t[i,i]
        /// is tau[i].
        /// </summary>
        public static void O(char direction, char storage, int order, int reflectorCount, Array2D<double> v, Array1D<double> tau, Array2D<double> t)
        {
            Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> operations = Mathematics.CoreImplementations<double>.FullLinearAlgebra;
            int i = 0;
            int j = 0;
            int previousLastV = 0;
            int lastV = 0;
            if (order == 0)
            {
                return;
            }
            if (direction == 'F')
            {
                previousLastV = order;
                i = 0;
                for (; i < reflectorCount; i++)
                {
                    Array1D<double> tColumn = t.Column(i);
                    Array1D<double> vColumn = v.Column(i);
                    ArraySlice<double> vRow = v.Row(i);
                    // previousLastV tracks how deep earlier reflectors reach, so the product below
                    // skips rows where the current or earlier reflectors hold only zeros.
                    previousLastV = Math.Max(i + 1, previousLastV);
                    // A zero tau contributes nothing. Column i of t down to the diagonal goes to
                    // JX.O with 0, the product steps are skipped, and previousLastV keeps its
                    // value.
                    if (tau[i] == 0)
                    {
                        JX.O<double>(i + 1, 0, tColumn);
                    }
                    else
                    {
                        if (storage == 'C')
                        {
                            // lastV is the last nonzero row of column i of v, searched from the
                            // bottom down to i+1, so trailing zeros stay out of the product.
                            lastV = order - 1;
                            for (; lastV >= i + 1; lastV--)
                            {
                                if (vColumn[lastV] != 0)
                                {
                                    break;
                                }
                            }
                            // v[i,i] is never read, so row i counts as reflector i's unit entry:
                            // v[i,j] for j < i is scaled by -tau[i] directly.
                            // MultiplyAndAddInPlace then adds -tau[i] times the rows from i+1 of v
                            // against column i.
                            j = 0;
                            for (; j < i; j++)
                            {
                                tColumn[j] = -tau[i] * vRow[j];
                            }
                            // Example: order 5, i=1, lastV=3 and previousLastV=5 give j=3, so rows
                            // 2..3 of v (j-i = 2 rows) enter the product.
                            j = Math.Min(lastV + 1, previousLastV) - 1;
                            operations.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, j - i, i, -tau[i], v.From(i + 1, 0), v.ColumnFrom(i + 1, i), 1, t.Column(i));
                        }
                        else
                        {
                            // Row storage follows the same steps with v transposed: row i is
                            // scanned for its last nonzero entry, and v[j,i] for j < i gives the
                            // direct terms.
                            lastV = order - 1;
                            for (; lastV >= i + 1; lastV--)
                            {
                                if (vRow[lastV] != 0)
                                {
                                    break;
                                }
                            }
                            j = 0;
                            for (; j < i; j++)
                            {
                                tColumn[j] = -tau[i] * vColumn[j];
                            }
                            j = Math.Min(lastV + 1, previousLastV) - 1;
                            operations.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, i, j - i, -tau[i], v.From(0, i + 1), v.RowFrom(i, i + 1), 1, t.Column(i));
                        }
                        // Multiplying by the upper triangle of t built so far (its first i rows
                        // and columns) turns the raw products into column i of t.
                        operations.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, i, t, t.Column(i));
                        t[i, i] = tau[i];
                        // For later reflectors previousLastV grows to the deepest nonzero seen so
                        // far. The first reflector sets it directly.
                        if (i + 1 > 1)
                        {
                            previousLastV = Math.Max(previousLastV, lastV + 1);
                        }
                        else
                        {
                            previousLastV = lastV + 1;
                        }
                    }
                }
                return;
            }
            // In the backward direction t is lower triangular, and previousLastV tracks the first
            // nonzero row, moving upward.
            previousLastV = 1;
            i = reflectorCount - 1;
            for (; i >= 0; i--)
            {
                Array1D<double> tColumn = t.Column(i);
                Array1D<double> vColumn = v.Column(i);
                ArraySlice<double> vRow = v.Row(i);
                // A zero tau sends entries i..reflectorCount-1 of column i to JX.O with 0 and
                // skips the product.
                if (tau[i] == 0)
                {
                    JX.O<double>(reflectorCount - i, 0, tColumn.From(i));
                }
                else
                {
                    // The last reflector needs only t[i,i]. Earlier ones also get entries below
                    // the diagonal from the reflectors after them.
                    if (i + 1 < reflectorCount)
                    {
                        if (storage == 'C')
                        {
                            // lastV is the first nonzero entry of column i, searched from the top
                            // up to i-1. The unit entry sits at row order-reflectorCount+i, and
                            // that row of v gives the direct terms for j > i.
                            lastV = 0;
                            for (; lastV < i; lastV++)
                            {
                                if (vColumn[lastV] != 0)
                                {
                                    break;
                                }
                            }
                            j = i + 1;
                            for (; j < reflectorCount; j++)
                            {
                                tColumn[j] = -tau[i] * v[order - reflectorCount + i, j];
                            }
                            // Example: order 6, reflectorCount 3, i=1, lastV=0 and previousLastV=1
                            // give j=0. Rows 0..3 (order-reflectorCount+i-j = 4 rows) of column 2
                            // then enter the product.
                            j = Math.Max(lastV + 1, previousLastV) - 1;
                            operations.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, order - reflectorCount + i - j, reflectorCount - i - 1, -tau[i], v.From(j, i + 1), v.ColumnFrom(j, i), 1, t.ColumnFrom(i + 1, i));
                        }
                        else
                        {
                            lastV = 0;
                            for (; lastV < i; lastV++)
                            {
                                if (vRow[lastV] != 0)
                                {
                                    break;
                                }
                            }
                            j = i + 1;
                            for (; j < reflectorCount; j++)
                            {
                                tColumn[j] = -tau[i] * v[j, order - reflectorCount + i];
                            }
                            j = Math.Max(lastV + 1, previousLastV) - 1;
                            operations.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, reflectorCount - i - 1, order - reflectorCount + i - j, -tau[i], v.From(i + 1, j), v.RowFrom(i, j), 1, t.ColumnFrom(i + 1, i));
                        }
                        // Multiplying by the lower triangle of t from row and column i+1 turns
                        // these terms into rows i+1 onward of column i.
                        operations.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, reflectorCount - i - 1, t.From(i + 1, i + 1), t.ColumnFrom(i + 1, i));
                        // For later reflectors previousLastV moves up to the smallest start seen.
                        // When i is 0 it is set directly.
                        if (i + 1 > 1)
                        {
                            previousLastV = Math.Min(previousLastV, lastV + 1);
                        }
                        else
                        {
                            previousLastV = lastV + 1;
                        }
                    }
                    t[i, i] = tau[i];
                }
            }
        }

        /// <summary>
        /// Updates a running pair (scale, sumOfSquares) so that scale²·sumOfSquares grows by the
        /// squares of count entries of x, without squaring them directly. An entry larger than
        /// scale becomes the new scale and rescales the old sum. Example: from scale 0 and sum 1,
        /// entries 3 and 4 give scale 3 and sum 1, then scale 4 and sum 1.5625, and 16·1.5625 = 25.
        /// </summary>
        public static void V(int count, ArraySlice<double> x, ref double scale, ref double sumOfSquares)
        {
            int index = 0;
            double absValue = 0;
            Array1D<double> values = x.AsArray1D();
            int increment = x.Stride;
            if (count > 0)
            {
                index = 0;
                while (increment > 0 ? index <= (count - 1) * increment : index >= (count - 1) * increment)
                {
                    absValue = Math.Abs(values[index]);
                    // Zero entries are skipped unless O(absValue) holds for them.
                    if ((absValue > 0) || O(absValue))
                    {
                        if (scale < absValue)
                        {
                            sumOfSquares = sumOfSquares * Elementary.Pow(scale / absValue, 2) + 1;
                            scale = absValue;
                        }
                        else
                        {
                            sumOfSquares = sumOfSquares + Elementary.Pow(absValue / scale, 2);
                        }
                    }
                    index = index + increment;
                }
            }
        }

        /// <summary>
        /// Returns a norm of the leading rowCount×columnCount part of matrix. Maximum gives the
        /// largest absolute entry, OneNorm the largest column sum of magnitudes, InfinityNorm the
        /// largest row sum (built in work, which needs rowCount entries), and FrobeniusNorm the
        /// Frobenius norm. An empty size or any other norm value returns 0.
        /// </summary>
        public static double O(MatrixNorm norm, int rowCount, int columnCount, Array2D<double> matrix, Array1D<double> work)
        {
            double result = 0;
            int row = 0;
            int column = 0;
            double scale = 0;
            double sum = 0;
            double value = 0;
            double temp = 0;
            if (Math.Min(rowCount, columnCount) == 0)
            {
                value = 0;
            }
            else
            {
                if (norm == MatrixNorm.Maximum)
                {
                    value = 0;
                    column = 0;
                    for (; column < columnCount; column++)
                    {
                        Array1D<double> columnValues = matrix.Column(column);
                        row = 0;
                        for (; row < rowCount; row++)
                        {
                            temp = Math.Abs(columnValues[row]);
                            if ((value < temp) || O(temp))
                            {
                                value = temp;
                            }
                        }
                    }
                }
                else
                {
                    if ((norm == MatrixNorm.OneNorm) || (norm == MatrixNorm.OneNorm))
                    {
                        value = 0;
                        column = 0;
                        for (; column < columnCount; column++)
                        {
                            Array1D<double> columnValues = matrix.Column(column);
                            sum = 0;
                            row = 0;
                            for (; row < rowCount; row++)
                            {
                                sum = sum + Math.Abs(columnValues[row]);
                            }
                            if ((value < sum) || O(sum))
                            {
                                value = sum;
                            }
                        }
                    }
                    else
                    {
                        if (norm == MatrixNorm.InfinityNorm)
                        {
                            // work goes to JX.O with 0 first, then gathers each row's magnitude
                            // sum column by column. Example: [1 -2; 3 4] gives row sums 3 and 7,
                            // so the result is 7.
                            JX.O<double>(rowCount, 0, work);
                            column = 0;
                            for (; column < columnCount; column++)
                            {
                                Array1D<double> columnValues = matrix.Column(column);
                                row = 0;
                                for (; row < rowCount; row++)
                                {
                                    work[row] = work[row] + Math.Abs(columnValues[row]);
                                }
                            }
                            value = 0;
                            row = 0;
                            for (; row < rowCount; row++)
                            {
                                temp = work[row];
                                if ((value < temp) || O(temp))
                                {
                                    value = temp;
                                }
                            }
                        }
                        else
                        {
                            if (norm == MatrixNorm.FrobeniusNorm)
                            {
                                // Starting from scale 0 and sum 1, V folds each column into the
                                // running pair, and the norm is scale·sqrt(sum). Example: the
                                // single column [3, 4] ends with scale 4 and sum 1.5625, so the
                                // norm is 4·1.25 = 5.
                                scale = 0;
                                sum = 1;
                                column = 0;
                                for (; column < columnCount; column++)
                                {
                                    V(rowCount, (ArraySlice<double>)matrix.Column(column), ref scale, ref sum);
                                }
                                value = scale * Math.Sqrt(sum);
                            }
                        }
                    }
                }
            }
            result = value;
            return result;
        }
    }
}
