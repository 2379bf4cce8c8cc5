/*
 * Factors a complex Hermitian indefinite matrix in place with Bunch–Kaufman symmetric pivoting, as
 * U·D·Uᴴ (upper) or L·D·Lᴴ (lower) with D made of 1×1 and 2×2 blocks, and then solves linear
 * systems with that factorization. The five-argument O is the unblocked factorization. The
 * seven-argument O drives a blocked factorization: it calls an eight-argument O overload while
 * more than nb columns remain and the unblocked one for the rest, then shifts local pivot indices
 * to global ones. The last O takes the factored matrix and pivots and overwrites the right-hand
 * sides with the solution. All three share one pivot encoding: a positive entry p marks a 1×1
 * block swapped with row p−1, and a pair of equal negative entries −p marks a 2×2 block swapped
 * with row p−1.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Generic;

namespace Extreme
{
    internal partial class HY
    {
        /// <summary>
        /// Unblocked factorization of the n×n Hermitian matrix stored in the chosen triangle; only
        /// that triangle is read and overwritten with the multipliers and D. info is 0 on success,
        /// −1, −2 or −4 for a bad triangle, order or leading dimension, or k+1 for the first column
        /// k whose pivot test failed; that case does not stop the loop, it only records the first
        /// failure.
        /// </summary>
        public static void O(MatrixTriangle triangle, int n, Array2D<Complex<double>> matrix, Array1D<int> pivots, out int info)
        {
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
            bool upper = false;
            int imax = 0;
            int row = 0;
            int j = 0;
            int jmax = 0;
            int k = 0;
            int kk = 0;
            int kp = 0;
            int kstep = 0;
            double absakk = 0;
            double alpha = 0;
            double colmax = 0;
            double d = 0;
            double d11 = 0;
            double d22 = 0;
            double r1 = 0;
            double rowmax = 0;
            double tt = 0;
            Complex<double> temp = Complex<double>.Zero;
            Complex<double> d12 = Complex<double>.Zero;
            Complex<double> d21 = Complex<double>.Zero;
            Complex<double> wk = Complex<double>.Zero;
            Complex<double> wkm1 = Complex<double>.Zero;
            Complex<double> wkp1 = Complex<double>.Zero;
            // The leading dimension must be at least max(1, n), so an empty matrix still needs a
            // dimension of 1.
            int lda = matrix.LeadingDimension;
            Func<Complex<double>, double> magnitude = (Complex<double> value) => value.Magnitude;
            info = 0;
            upper = triangle == MatrixTriangle.Upper;
            if (!upper && triangle != MatrixTriangle.Lower)
                info = -1;
            else if (n < 0)
                info = -2;
            else if (lda < Math.Max(1, n))
                info = -4;
            // On a bad argument the negated code, which is the argument's position, goes to
            // ManagedLapack.EG and nothing is factored.
            if (info != 0)
                ManagedLapack.EG("ZHETF2", -info);
            else
            {
                // alpha ≈ 0.6404 is the Bunch–Kaufman threshold that decides between no
                // interchange, a 1×1 interchange and a 2×2 block, bounding element growth.
                alpha = (1 + Math.Sqrt(17)) / 8;
                if (upper)
                {
                    // Upper case: columns are eliminated from the last to the first, so the
                    // unreduced part is always the leading (k+1)×(k+1) block.
                    k = n - 1;
                    while (k + 1 >= 1)
                    {
                        kstep = 1;
                        // Only the real part of a Hermitian diagonal is meaningful; any imaginary
                        // part stored there is ignored here and cleared below.
                        absakk = Math.Abs(matrix[k, k].Re);
                        if (k + 1 > 1)
                        {
                            // imax is the row of the largest-magnitude entry among rows 0..k−1 of
                            // column k; the first column (k = 0) has nothing above its diagonal,
                            // so colmax becomes 0.
                            imax = ops.AbsoluteMaxIndex(k, matrix.Column(k));
                            colmax = magnitude(matrix[imax, k]);
                        }
                        else
                            colmax = 0;
                        // A zero column, or the test O makes on absakk, leaves column k unpivoted
                        // and unreduced: kp = k, the diagonal is made real, and no update follows.
                        if (Math.Max(absakk, colmax) == 0 || O(absakk))
                        {
                            if (info == 0)
                                info = k + 1;
                            kp = k;
                            matrix[k, k] = new Complex<double>(matrix[k, k].Re);
                        }
                        else
                        {
                            // If the diagonal is at least alpha times the largest off-diagonal, it
                            // is used as a 1×1 pivot without an interchange.
                            if (absakk >= alpha * colmax)
                                kp = k;
                            else
                            {
                                // rowmax is the largest off-diagonal magnitude in row/column imax
                                // of the active block: first along row imax in columns imax+1..k,
                                // then in rows 0..imax−1 of column imax.
                                jmax = imax + ops.AbsoluteMaxIndex(k - imax, matrix.RowFrom(imax, imax + 1)) + 1;
                                rowmax = magnitude(matrix[imax, jmax]);
                                if (imax + 1 > 1)
                                {
                                    jmax = ops.AbsoluteMaxIndex(imax, matrix.Column(imax));
                                    rowmax = Math.Max(rowmax, magnitude(matrix[jmax, imax]));
                                }
                                // Checks absakk ≥ alpha·colmax²/rowmax; for example alpha ≈ 0.64,
                                // colmax = 2, rowmax = 4 needs absakk ≥ 0.64. Otherwise a large
                                // diagonal at imax gives a 1×1 pivot swapped in from imax, and
                                // failing both gives a 2×2 pivot on rows k−1 and k with imax moved
                                // to k−1.
                                if (absakk >= alpha * colmax * (colmax / rowmax))
                                    kp = k;
                                else if (Math.Abs(matrix[imax, imax].Re) >= alpha * rowmax)
                                    kp = imax;
                                else
                                {
                                    kp = imax;
                                    kstep = 2;
                                }
                            }
                            // kk is the position that receives row/column kp: k for a 1×1 pivot,
                            // k−1 for a 2×2 pivot.
                            kk = k - kstep + 1;
                            if (kp != kk)
                            {
                                // Swaps the symmetric interchange of kp and kk inside the upper
                                // triangle. Rows 0..kp−1 of the two columns swap directly; the
                                // segment between kp and kk lies in column kk but in row kp, so
                                // entries are conjugated as they cross the diagonal.
                                ops.Swap(kp, matrix.Column(kk), matrix.Column(kp));
                                j = kp + 1;
                                while (j < kk)
                                {
                                    temp = Complex<double>.Conjugate(matrix[j, kk]);
                                    matrix[j, kk] = Complex<double>.Conjugate(matrix[kp, j]);
                                    matrix[kp, j] = temp;
                                    j++;
                                }
                                // The (kp, kk) element keeps its place but now stands for its
                                // transposed partner, hence the conjugate.
                                matrix[kp, kk] = Complex<double>.Conjugate(matrix[kp, kk]);
                                // Diagonal entries are swapped as real values, which also drops
                                // any stored imaginary part.
                                r1 = matrix[kk, kk].Re;
                                matrix[kk, kk] = new Complex<double>(matrix[kp, kp].Re);
                                matrix[kp, kp] = new Complex<double>(r1);
                                // For a 2×2 pivot the off-diagonal of column k must follow row kp
                                // up to row k−1.
                                if (kstep == 2)
                                {
                                    matrix[k, k] = new Complex<double>(matrix[k, k].Re);
                                    temp = matrix[k - 1, k];
                                    matrix[k - 1, k] = matrix[kp, k];
                                    matrix[kp, k] = temp;
                                }
                            }
                            else
                            {
                                // With no interchange the pivot diagonals still get their
                                // imaginary parts cleared, so D always holds real diagonals.
                                matrix[k, k] = new Complex<double>(matrix[k, k].Re);
                                if (kstep == 2)
                                    matrix[k - 1, k - 1] = new Complex<double>(matrix[k - 1, k - 1].Re);
                            }
                            if (kstep == 1)
                            {
                                // 1×1 step: the leading k×k block loses x·xᴴ/d, with x the first k
                                // entries of column k and d its real diagonal; then column k is
                                // divided by d to become U's column. The update must run before
                                // the scaling, since it needs the unscaled x.
                                r1 = 1 / matrix[k, k].Re;
                                ops.HermitianRankUpdate(triangle, k, -r1, matrix.Column(k), matrix);
                                ops.MultiplyInPlace(k, r1, matrix.Column(k));
                            }
                            else
                            {
                                // A 2×2 block in rows 0 and 1 has nothing above it to update.
                                if (k + 1 > 2)
                                {
                                    // d is the value V gives for the off-diagonal element's real
                                    // and imaginary parts; d11, d22 and d12 are the block's
                                    // entries divided by it, tt = 1/(d11·d22 − 1), and d then
                                    // becomes tt/d, so wk and wkm1 below are row j's new
                                    // multipliers.
                                    d = V(matrix[k - 1, k].Re, matrix[k - 1, k].Im);
                                    d22 = matrix[k - 1, k - 1].Re / d;
                                    d11 = matrix[k, k].Re / d;
                                    tt = 1 / (d11 * d22 - 1);
                                    d12 = ComplexDoubleOperations.Divide(matrix[k - 1, k], d);
                                    d = tt / d;
                                    j = k + -2;
                                    // Going down from j = k−2 means rows 0..j of columns k and
                                    // k−1, which the inner loop reads, are still the unreduced
                                    // values; each row's new multipliers are written only after
                                    // its column j has been updated.
                                    while (j >= 0)
                                    {
                                        Array1D<Complex<double>> column = matrix.Column(j);
                                        wkm1 = ComplexDoubleOperations.Multiply(d, ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(d11, matrix[j, k - 1]), ComplexDoubleOperations.ConjugateMultiply(d12, matrix[j, k])));
                                        wk = ComplexDoubleOperations.Multiply(d, ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(d22, matrix[j, k]), ComplexDoubleOperations.Multiply(d12, matrix[j, k - 1])));
                                        row = j;
                                        while (row >= 0)
                                        {
                                            // Rank-2 update of rows 0..j of column j with the old
                                            // columns k and k−1 and the conjugated new
                                            // multipliers.
                                            column[row] = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Subtract(column[row], ComplexDoubleOperations.Multiply(matrix[row, k], Complex<double>.Conjugate(wk))), ComplexDoubleOperations.Multiply(matrix[row, k - 1], Complex<double>.Conjugate(wkm1)));
                                            row--;
                                        }
                                        matrix[j, k] = wk;
                                        matrix[j, k - 1] = wkm1;
                                        // Rounding can leave an imaginary part on the updated
                                        // diagonal; it is cleared so the block stays Hermitian.
                                        matrix[j, j] = new Complex<double>(matrix[j, j].Re, 0);
                                        j--;
                                    }
                                }
                            }
                        }
                        // Pivots are stored 1-based: kp = 2 at k = 4 gives pivots[4] = 3; a 2×2
                        // block at k = 5, 4 swapped with row 1 stores −2 in both entries.
                        if (kstep == 1)
                            pivots[k] = kp + 1;
                        else
                        {
                            pivots[k] = -(kp + 1);
                            pivots[k - 1] = -(kp + 1);
                        }
                        k -= kstep;
                    }
                }
                else
                {
                    // Lower case mirrors the upper one: columns are eliminated from first to last
                    // and the unreduced part is the trailing block from k onward.
                    k = 0;
                    while (k + 1 <= n)
                    {
                        kstep = 1;
                        absakk = Math.Abs(matrix[k, k].Re);
                        if (k + 1 < n)
                        {
                            // imax is the row of the largest-magnitude entry among rows k+1..n−1
                            // of column k; the last column has no entries below its diagonal.
                            imax = k + ops.AbsoluteMaxIndex(n - k - 1, matrix.ColumnFrom(k + 1, k)) + 1;
                            colmax = magnitude(matrix[imax, k]);
                        }
                        else
                            colmax = 0;
                        if (Math.Max(absakk, colmax) == 0 || O(absakk))
                        {
                            if (info == 0)
                                info = k + 1;
                            kp = k;
                            matrix[k, k] = new Complex<double>(matrix[k, k].Re);
                        }
                        else
                        {
                            if (absakk >= alpha * colmax)
                                kp = k;
                            else
                            {
                                // rowmax looks along row imax in columns k..imax−1, then down
                                // column imax below its diagonal, the lower-triangle storage of
                                // the same row.
                                jmax = k + ops.AbsoluteMaxIndex(imax - k, matrix.RowFrom(imax, k));
                                rowmax = magnitude(matrix[imax, jmax]);
                                if (imax + 1 < n)
                                {
                                    jmax = imax + ops.AbsoluteMaxIndex(n - imax - 1, matrix.ColumnFrom(imax + 1, imax)) + 1;
                                    rowmax = Math.Max(rowmax, magnitude(matrix[jmax, imax]));
                                }
                                if (absakk >= alpha * colmax * (colmax / rowmax))
                                    kp = k;
                                else if (Math.Abs(matrix[imax, imax].Re) >= alpha * rowmax)
                                    kp = imax;
                                else
                                {
                                    kp = imax;
                                    kstep = 2;
                                }
                            }
                            // kk is k for a 1×1 pivot and k+1 for a 2×2 pivot.
                            kk = k + kstep - 1;
                            if (kp != kk)
                            {
                                // Below row kp the two columns swap directly; between kk and kp
                                // the entries cross the diagonal and are conjugated.
                                if (kp + 1 < n)
                                    ops.Swap(n - kp - 1, matrix.ColumnFrom(kp + 1, kk), matrix.ColumnFrom(kp + 1, kp));
                                j = kk + 1;
                                while (j < kp)
                                {
                                    temp = Complex<double>.Conjugate(matrix[j, kk]);
                                    matrix[j, kk] = Complex<double>.Conjugate(matrix[kp, j]);
                                    matrix[kp, j] = temp;
                                    j++;
                                }
                                matrix[kp, kk] = Complex<double>.Conjugate(matrix[kp, kk]);
                                r1 = matrix[kk, kk].Re;
                                matrix[kk, kk] = new Complex<double>(matrix[kp, kp].Re);
                                matrix[kp, kp] = new Complex<double>(r1);
                                if (kstep == 2)
                                {
                                    matrix[k, k] = new Complex<double>(matrix[k, k].Re);
                                    // Moves the off-diagonal of the 2×2 block down to row k+1 with
                                    // the interchanged row.
                                    temp = matrix[k + 1, k];
                                    matrix[k + 1, k] = matrix[kp, k];
                                    matrix[kp, k] = temp;
                                }
                            }
                            else
                            {
                                matrix[k, k] = new Complex<double>(matrix[k, k].Re);
                                if (kstep == 2)
                                    matrix[k + 1, k + 1] = new Complex<double>(matrix[k + 1, k + 1].Re);
                            }
                            // The last column has no trailing block, so a 1×1 pivot at k = n−1
                            // needs no update or scaling.
                            if (kstep == 1)
                            {
                                if (k + 1 < n)
                                {
                                    r1 = 1 / matrix[k, k].Re;
                                    // Subtracts x·xᴴ/d from the trailing (n−k−1)×(n−k−1) block,
                                    // with x the part of column k below the diagonal, before
                                    // dividing that part by d to form L's column.
                                    ops.HermitianRankUpdate(triangle, n - k - 1, -r1, matrix.ColumnFrom(k + 1, k), matrix.From(k + 1, k + 1));
                                    ops.MultiplyInPlace(n - k - 1, r1, matrix.ColumnFrom(k + 1, k));
                                }
                            }
                            else
                            {
                                // Needs at least one row after the 2×2 block in rows k and k+1.
                                if (k + 1 < n - 1)
                                {
                                    // Same scaled quantities as the upper case, with d21 the
                                    // off-diagonal below the diagonal divided by d.
                                    d = V(matrix[k + 1, k].Re, matrix[k + 1, k].Im);
                                    d11 = matrix[k + 1, k + 1].Re / d;
                                    d22 = matrix[k, k].Re / d;
                                    tt = 1 / (d11 * d22 - 1);
                                    d21 = ComplexDoubleOperations.Divide(matrix[k + 1, k], d);
                                    d = tt / d;
                                    j = k + 2;
                                    // Ascending j keeps rows j..n−1 of columns k and k+1 unwritten
                                    // until row j's multipliers are stored.
                                    while (j < n)
                                    {
                                        Array1D<Complex<double>> column = matrix.Column(j);
                                        wk = ComplexDoubleOperations.Multiply(d, ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(d11, matrix[j, k]), ComplexDoubleOperations.Multiply(d21, matrix[j, k + 1])));
                                        wkp1 = ComplexDoubleOperations.Multiply(d, ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(d22, matrix[j, k + 1]), ComplexDoubleOperations.ConjugateMultiply(d21, matrix[j, k])));
                                        row = j;
                                        while (row < n)
                                        {
                                            column[row] = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Subtract(column[row], ComplexDoubleOperations.Multiply(matrix[row, k], Complex<double>.Conjugate(wk))), ComplexDoubleOperations.Multiply(matrix[row, k + 1], Complex<double>.Conjugate(wkp1)));
                                            row++;
                                        }
                                        matrix[j, k] = wk;
                                        matrix[j, k + 1] = wkp1;
                                        matrix[j, j] = new Complex<double>(matrix[j, j].Re, 0);
                                        j++;
                                    }
                                }
                            }
                        }
                        // Same 1-based, sign-coded pivot storage as the upper case, with the 2×2
                        // pair filling entries k and k+1.
                        if (kstep == 1)
                            pivots[k] = kp + 1;
                        else
                        {
                            pivots[k] = -(kp + 1);
                            pivots[k + 1] = -(kp + 1);
                        }
                        k += kstep;
                    }
                }
            }
        }

        /// <summary>
        /// Blocked factorization over the same storage, using work as scratch for the blocked
        /// steps. workLength = −1 is a size query: only work[0] is filled. info follows the
        /// unblocked routine, with −7 for a workspace too short.
        /// </summary>
        public static void O(MatrixTriangle triangle, int n, Array2D<Complex<double>> matrix, Array1D<int> pivots, Array1D<Complex<double>> work, int workLength, out int info)
        {
            info = 0;
            bool lquery = false;
            bool upper = false;
            int blockInfo = 0;
            int minWork = 0;
            int j = 0;
            int k = 0;
            int kb = 0;
            int ldwork = 0;
            int optimalWork = 0;
            int nb = 0;
            int nbmin = 0;
            int lda = matrix.LeadingDimension;
            info = 0;
            upper = triangle == MatrixTriangle.Upper;
            lquery = workLength == -1;
            if (!upper && triangle != MatrixTriangle.Lower)
                info = -1;
            else if (n < 0)
                info = -2;
            else if (lda < Math.Max(1, n))
                info = -4;
            else if (workLength < 1 && !lquery)
                info = -7;
            if (info == 0)
            {
                // The value from Z is used as the block width nb; the optimal workspace is n·nb,
                // for example 1000·64 = 64000 elements, reported in work[0].
                nb = Z(1, "ZHETRF", ManagedLapack.EG(triangle).ToString(), n, -1, -1, -1);
                optimalWork = n * nb;
                work[0] = new Complex<double>(optimalWork);
            }
            if (info != 0)
            {
                ManagedLapack.EG("ZHETRF", -info);
                return;
            }
            else if (lquery)
                return;
            nbmin = 2;
            ldwork = n;
            // If the workspace is shorter than n·nb, nb shrinks to workLength / n, for example
            // 20000 / 1000 = 20, and nbmin comes from a second call to Z, never below 2.
            if (nb > 1 && nb < n)
            {
                minWork = ldwork * nb;
                if (workLength < minWork)
                {
                    nb = Math.Max(workLength / ldwork, 1);
                    nbmin = Math.Max(2, Z(2, "ZHETRF", ManagedLapack.EG(triangle).ToString(), n, -1, -1, -1));
                }
            }
            // Setting nb to n makes every test below choose the unblocked routine for the whole
            // matrix.
            if (nb < nbmin)
                nb = n;
            if (upper)
            {
                k = n - 1;
                // Upper case consumes columns from the end; kb is how many columns each call
                // covered, so k steps back by kb.
                while (k + 1 >= 1)
                {
                    if (k + 1 > nb)
                        O(triangle, k + 1, nb, out kb, matrix, pivots, work.AsArray2DFrom(0, n), out blockInfo);
                    else
                    {
                        // The remaining leading (k+1)×(k+1) block is small enough for the
                        // unblocked routine, which finishes it in one call.
                        O(triangle, k + 1, matrix, pivots, out blockInfo);
                        kb = k + 1;
                    }
                    // Only the first nonzero blockInfo is kept; it is already a global column
                    // index here because the blocks start at row 0.
                    if (info == 0 && blockInfo > 0)
                        info = blockInfo;
                    k -= kb;
                }
            }
            else
            {
                k = 0;
                while (k + 1 <= n)
                {
                    // Lower case passes the trailing submatrix from (k, k) and the pivots from k,
                    // so each call sees local indices starting at 0.
                    if (k < n - nb)
                        O(triangle, n - k, nb, out kb, matrix.From(k, k), pivots.From(k), work.AsArray2DFrom(0, n), out blockInfo);
                    else
                    {
                        O(triangle, n - k, matrix.From(k, k), pivots.From(k), out blockInfo);
                        kb = n - k;
                    }
                    // A local failure index is shifted by k to become global.
                    if (info == 0 && blockInfo > 0)
                        info = blockInfo + k;
                    j = k;
                    while (j < k + kb)
                    {
                        // Local pivots are shifted to global ones, keeping their sign: at k = 64,
                        // a local 3 becomes 67 and a local −5 becomes −69.
                        if (pivots[j] > 0)
                            pivots[j] += k;
                        else
                            pivots[j] -= k;
                        j++;
                    }
                    k += kb;
                }
            }
            // The scratch use of work overwrote work[0], so the optimal size is reported again.
            work[0] = new Complex<double>(optimalWork);
        }

        /// <summary>
        /// Solves A·X = B for rhsCount right-hand sides, with matrix and pivots as produced by the
        /// factorization for the same triangle; rhs is overwritten with X. Errors give info −1, −2,
        /// −3, −5 or −8.
        /// </summary>
        public static void O(MatrixTriangle triangle, int n, int rhsCount, Array2D<Complex<double>> matrix, Array1D<int> pivots, Array2D<Complex<double>> rhs, out int info)
        {
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
            bool upper = false;
            int j = 0;
            int k = 0;
            int kp = 0;
            double scale = 0;
            Complex<double> bk = Complex<double>.Zero;
            Complex<double> ak = Complex<double>.Zero;
            Complex<double> akm1 = Complex<double>.Zero;
            Complex<double> akm1k = Complex<double>.Zero;
            Complex<double> bkm1 = Complex<double>.Zero;
            Complex<double> denom = Complex<double>.Zero;
            int lda = matrix.LeadingDimension;
            int ldb = rhs.LeadingDimension;
            info = 0;
            upper = triangle == MatrixTriangle.Upper;
            if (!upper && triangle != MatrixTriangle.Lower)
                info = -1;
            else if (n < 0)
                info = -2;
            else if (rhsCount < 0)
                info = -3;
            else if (lda < Math.Max(1, n))
                info = -5;
            else if (ldb < Math.Max(1, n))
                info = -8;
            if (info != 0)
                ManagedLapack.EG("ZHETRS", -info);
            else
            {
                // Empty systems return only after the arguments are checked.
                if (n == 0 || rhsCount == 0)
                    return;
                Complex<double> one;
                if (upper)
                {
                    // Upper, first pass: from the last row up, applies each interchange,
                    // eliminates with U's column, and divides by D, which solves U·D·Y = B.
                    k = n - 1;
                    while (k + 1 >= 1)
                    {
                        if (pivots[k] > 0)
                        {
                            kp = pivots[k] - 1;
                            if (kp != k)
                                ops.Swap(rhsCount, rhs.Row(k), rhs.Row(kp));
                            // Rows 0..k−1 of B lose column k of U times row k of B; this uses row
                            // k after its interchange.
                            ops.RankUpdate(k, rhsCount, -Complex<double>.One, matrix.Column(k), rhs.Row(k), rhs.From(0, 0));
                            one = Complex<double>.One;
                            // one.Re is 1, so the scale is the reciprocal of the real pivot.
                            scale = one.Re / matrix[k, k].Re;
                            ops.MultiplyInPlace(rhsCount, scale, rhs.Row(k));
                            k--;
                        }
                        else
                        {
                            // For a 2×2 block the interchange targets row k−1, and both columns k
                            // and k−1 eliminate rows 0..k−2 before the block is solved.
                            kp = -pivots[k] - 1;
                            if (kp + 1 != k)
                                ops.Swap(rhsCount, rhs.Row(k - 1), rhs.Row(kp));
                            ops.RankUpdate(k + -1, rhsCount, -Complex<double>.One, matrix.Column(k), rhs.Row(k), rhs.From(0, 0));
                            ops.RankUpdate(k + -1, rhsCount, -Complex<double>.One, matrix.Column(k - 1), rhs.Row(k - 1), rhs.From(0, 0));
                            // Divides each equation of the 2×2 block by its off-diagonal element,
                            // leaving akm1·x1 + x2 = bkm1 and x1 + ak·x2 = bk, then solves by
                            // Cramer's rule with determinant akm1·ak − 1.
                            akm1k = matrix[k - 1, k];
                            akm1 = ComplexDoubleOperations.Divide(matrix[k - 1, k - 1], akm1k);
                            ak = ComplexDoubleOperations.Divide(matrix[k, k], Complex<double>.Conjugate(akm1k));
                            denom = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(akm1, ak), Complex<double>.One);
                            j = 0;
                            while (j < rhsCount)
                            {
                                bkm1 = ComplexDoubleOperations.Divide(rhs[k - 1, j], akm1k);
                                bk = ComplexDoubleOperations.Divide(rhs[k, j], Complex<double>.Conjugate(akm1k));
                                rhs[k - 1, j] = ComplexDoubleOperations.Divide(ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(ak, bkm1), bk), denom);
                                rhs[k, j] = ComplexDoubleOperations.Divide(ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(akm1, bk), bkm1), denom);
                                j++;
                            }
                            k += -2;
                        }
                    }
                    // Upper, second pass: from the first row down, applies Uᴴ⁻¹ by subtracting the
                    // conjugate-transpose product of the first k rows of B with column k, then
                    // undoes the interchange.
                    k = 0;
                    while (k + 1 <= n)
                    {
                        if (pivots[k] > 0)
                        {
                            if (k + 1 > 1)
                            {
                                // Each egy call on a row has a partner after the product, and the
                                // two must stay paired around it.
                                egy(rhsCount, rhs.Row(k));
                                ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, k, rhsCount, -Complex<double>.One, rhs, matrix.Column(k), Complex<double>.One, rhs.Row(k));
                                egy(rhsCount, rhs.Row(k));
                            }
                            kp = pivots[k] - 1;
                            if (kp != k)
                                ops.Swap(rhsCount, rhs.Row(k), rhs.Row(kp));
                            k++;
                        }
                        else
                        {
                            if (k + 1 > 1)
                            {
                                egy(rhsCount, rhs.Row(k));
                                ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, k, rhsCount, -Complex<double>.One, rhs, matrix.Column(k), Complex<double>.One, rhs.Row(k));
                                egy(rhsCount, rhs.Row(k));
                                // The second column of a 2×2 block updates row k+1 the same way
                                // with column k+1.
                                egy(rhsCount, rhs.Row(k + 1));
                                ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, k, rhsCount, -Complex<double>.One, rhs, matrix.Column(k + 1), Complex<double>.One, rhs.Row(k + 1));
                                egy(rhsCount, rhs.Row(k + 1));
                            }
                            // The same interchange index is stored in both entries of a 2×2 pair,
                            // so reading it at k is enough.
                            kp = -pivots[k] - 1;
                            if (kp != k)
                                ops.Swap(rhsCount, rhs.Row(k), rhs.Row(kp));
                            k += 2;
                        }
                    }
                }
                else
                {
                    // Lower, first pass: from the first row down, applies the interchange,
                    // eliminates the rows below with L's column, and divides by D.
                    k = 0;
                    while (k + 1 <= n)
                    {
                        if (pivots[k] > 0)
                        {
                            kp = pivots[k] - 1;
                            if (kp != k)
                                ops.Swap(rhsCount, rhs.Row(k), rhs.Row(kp));
                            if (k + 1 < n)
                                ops.RankUpdate(n - k - 1, rhsCount, -Complex<double>.One, matrix.ColumnFrom(k + 1, k), rhs.Row(k), rhs.From(k + 1, 0));
                            one = Complex<double>.One;
                            scale = one.Re / matrix[k, k].Re;
                            ops.MultiplyInPlace(rhsCount, scale, rhs.Row(k));
                            k++;
                        }
                        else
                        {
                            kp = -pivots[k] - 1;
                            // kp + 1 != k + 2 means the interchange targets row k+1, the second
                            // row of the 2×2 block.
                            if (kp + 1 != k + 2)
                                ops.Swap(rhsCount, rhs.Row(k + 1), rhs.Row(kp));
                            if (k + 1 < n - 1)
                            {
                                // Rows after the block lose both of L's block columns times rows k
                                // and k+1 of B.
                                ops.RankUpdate(n - k - 2, rhsCount, -Complex<double>.One, matrix.ColumnFrom(k + 2, k), rhs.Row(k), rhs.From(k + 2, 0));
                                ops.RankUpdate(n - k - 2, rhsCount, -Complex<double>.One, matrix.ColumnFrom(k + 2, k + 1), rhs.Row(k + 1), rhs.From(k + 2, 0));
                            }
                            // The lower triangle holds the off-diagonal as element (k+1, k), so
                            // the roles of it and its conjugate are swapped compared with the
                            // upper case.
                            akm1k = matrix[k + 1, k];
                            akm1 = ComplexDoubleOperations.Divide(matrix[k, k], Complex<double>.Conjugate(akm1k));
                            ak = ComplexDoubleOperations.Divide(matrix[k + 1, k + 1], akm1k);
                            denom = ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(akm1, ak), Complex<double>.One);
                            j = 0;
                            while (j < rhsCount)
                            {
                                bkm1 = ComplexDoubleOperations.Divide(rhs[k, j], Complex<double>.Conjugate(akm1k));
                                bk = ComplexDoubleOperations.Divide(rhs[k + 1, j], akm1k);
                                rhs[k, j] = ComplexDoubleOperations.Divide(ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(ak, bkm1), bk), denom);
                                rhs[k + 1, j] = ComplexDoubleOperations.Divide(ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(akm1, bk), bkm1), denom);
                                j++;
                            }
                            k += 2;
                        }
                    }
                    // Lower, second pass: from the last row up, applies Lᴴ⁻¹ using the rows of B
                    // below k, then undoes the interchange.
                    k = n - 1;
                    while (k + 1 >= 1)
                    {
                        if (pivots[k] > 0)
                        {
                            if (k + 1 < n)
                            {
                                egy(rhsCount, rhs.Row(k));
                                ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, n - k - 1, rhsCount, -Complex<double>.One, rhs.From(k + 1, 0), matrix.ColumnFrom(k + 1, k), Complex<double>.One, rhs.Row(k));
                                egy(rhsCount, rhs.Row(k));
                            }
                            kp = pivots[k] - 1;
                            if (kp != k)
                                ops.Swap(rhsCount, rhs.Row(k), rhs.Row(kp));
                            k--;
                        }
                        else
                        {
                            if (k + 1 < n)
                            {
                                egy(rhsCount, rhs.Row(k));
                                ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, n - k - 1, rhsCount, -Complex<double>.One, rhs.From(k + 1, 0), matrix.ColumnFrom(k + 1, k), Complex<double>.One, rhs.Row(k));
                                egy(rhsCount, rhs.Row(k));
                                // Row k−1, the first row of a 2×2 block, is updated with column
                                // k−1 of L over the same rows below k.
                                egy(rhsCount, rhs.Row(k - 1));
                                ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, n - k - 1, rhsCount, -Complex<double>.One, rhs.From(k + 1, 0), matrix.ColumnFrom(k + 1, k - 1), Complex<double>.One, rhs.Row(k - 1));
                                egy(rhsCount, rhs.Row(k - 1));
                            }
                            kp = -pivots[k] - 1;
                            if (kp != k)
                                ops.Swap(rhsCount, rhs.Row(k), rhs.Row(kp));
                            k += -2;
                        }
                    }
                }
            }
        }
    }
}
