/*
 * Performs a column-pivoted QR step on a complex matrix, working through columns from a given row
 * offset. At each step it moves the column with the largest remaining partial norm into place,
 * swaps its pivot index, and updates the other columns. It then downdates the norms of the
 * remaining columns, and recomputes a norm when cancellation would make the downdate inaccurate.
 * The first method updates the trailing columns at once for each column. The second does up to
 * blockSize steps and collects the updates in updateMatrix, then applies them as one rank-k
 * update, so `pivots`, `tau` and both norm arrays must stay consistent between calls.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace A
{
    internal partial class VE<T0>
    {
        /// <summary>
        /// Unblocked form. `partialNorms` and `exactNorms` must hold the column norms on entry,
        /// with `work` as scratch for the trailing update. Each pass writes `tau[i]` and updates
        /// columns i+1 onward.
        /// </summary>
        public static void O(int rowCount, int columnCount, int offset, Array2D<Complex<T0>> matrix, Array1D<int> pivots, Array1D<Complex<T0>> tau, Array1D<T0> partialNorms, Array1D<T0> exactNorms, Array1D<Complex<T0>> work)
        {
            LinearAlgebraOperations<T0> linearAlgebra = CoreImplementations<T0>.LinearAlgebra;
            int i;
            int itemp;
            int j;
            int mn;
            int offpi;
            int pvt;

            T0 temp = Operations<T0>.Zero;
            T0 temp2 = Operations<T0>.Zero;
            T0 tol3z = Operations<T0>.Zero;

            Complex<T0> aii = Complex<T0>.Zero;

            var lda = matrix.LeadingDimension;
            // Number of steps is limited by the rows below the offset and by the columns; for
            // example, 10 rows, offset 3 and 5 columns give min(7, 5) = 5.
            mn = Math.Min(rowCount - offset, columnCount);
            // tol3z is the square root of the value returned by cc('E'). It is the threshold below
            // which a downdated norm is judged unreliable.
            tol3z = Operations<T0>.Sqrt((cc('E')));
            for (i = 0; i < mn; i++)
            {
                offpi = offset + i;
                // AbsoluteMaxIndex is relative to the slice starting at i, so i is added back to
                // get the absolute column of the largest partial norm.
                pvt = i + linearAlgebra.AbsoluteMaxIndex(columnCount - i, partialNorms.From(i));
                if (pvt != i)
                {
                    linearAlgebra.Swap(rowCount, matrix.Column(pvt), matrix.Column(i));
                    itemp = pivots[pvt];
                    pivots[pvt] = pivots[i];
                    pivots[i] = itemp;
                    // Only the pvt slots receive column i's norms. Slot i now belongs to a
                    // finished column, and its norms are never read again.
                    partialNorms[pvt] = partialNorms[i];
                    exactNorms[pvt] = exactNorms[i];
                }
                if (offpi + 1 < rowCount)
                {
                    int length = rowCount - offpi;
                    // `alpha` is a ref into the matrix storage, and `tau` is passed as out, so V
                    // reads and writes the diagonal entry and `tau[i]` in place.
                    ref var alpha = ref matrix.Values[matrix.GetIndex(offpi, i)];
                    V(length, ref alpha, matrix.ColumnFrom(offpi + 1, i), out tau.Values[tau.GetIndex(i)]);
                }
                else
                {
                    // This branch is reached only when offpi is the last row, so it addresses the
                    // same element with a length of 1.
                    int lastLength = 1;
                    ref var lastAlpha = ref matrix.Values[matrix.GetIndex(rowCount - 1, i)];
                    V(lastLength, ref lastAlpha, matrix.ColumnFrom(rowCount - 1, i), out tau.Values[tau.GetIndex(i)]);
                }

                if (i + 1 < columnCount)
                {
                    // The diagonal is set to One while the trailing columns are updated from
                    // column i, then restored. Skipping the restore would lose the value V left
                    // there.
                    aii = matrix[offpi, i];
                    matrix[offpi, i] = Complex<T0>.One;
                    O(MatrixOperationSide.Left, rowCount - offpi, columnCount - i - 1, matrix.ColumnFrom(offpi, i), Complex<T0>.Conjugate(tau[i]), matrix.From(offpi, i + 1), work.From(0));
                    matrix[offpi, i] = aii;
                }

                j = i + 1;
                for (; j < columnCount; j++)
                {
                    // A zero partial norm is skipped; this also avoids dividing by zero below.
                    if (Operations<T0>.NotEqualTo(partialNorms[j], Operations<T0>.Zero))
                    {
                        // temp is 1 − (|a|/pn)². For example, pn = 5 and |a| = 3 give 0.64, so the
                        // updated norm becomes 5·0.8 = 4. The Max clamps rounding that drives it
                        // negative.
                        temp = Operations<T0>.Subtract(
                            Operations<T0>.One, Math<T0>.Pow(Operations<T0>.Divide(Complex<T0>.Abs(matrix[offpi, j]), partialNorms[j]), 2));
                        temp = Math<T0>.Max(temp, Operations<T0>.Zero);
                        temp2 = Operations<T0>.Multiply(temp, Math<T0>.Pow(Operations<T0>.Divide(partialNorms[j], exactNorms[j]), 2));
                        // temp2 measures how far the partial norm has shrunk relative to the last
                        // exact norm. If it falls to tol3z or below, the norm is recomputed from
                        // the rows below offpi, and both arrays are reset.
                        if (Operations<T0>.LessThanOrEqual(temp2, tol3z))
                        {
                            if (offpi + 1 < rowCount)
                            {
                                partialNorms[j] = linearAlgebra.TwoNorm(rowCount - offpi - 1, matrix.ColumnFrom(offpi + 1, j));
                                exactNorms[j] = partialNorms[j];
                            }
                            else
                            {
                                partialNorms[j] = Operations<T0>.Zero;
                                exactNorms[j] = Operations<T0>.Zero;
                            }
                        }
                        else
                        {
                            partialNorms[j] = Operations<T0>.Multiply(partialNorms[j], Operations<T0>.Sqrt(temp));
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Blocked form. It factors at most blockSize columns, reports the count in
        /// `factoredCount`, and uses `updateMatrix` to accumulate the deferred updates of the
        /// trailing columns. `auxiliary` is scratch.
        /// </summary>
        public static void O(int rowCount, int columnCount, int offset, int blockSize, out int factoredCount, Array2D<Complex<T0>> matrix, Array1D<int> pivots, Array1D<Complex<T0>> tau, Array1D<T0> partialNorms, Array1D<T0> exactNorms, Array1D<Complex<T0>> auxiliary, Array2D<Complex<T0>> updateMatrix)
        {
            factoredCount = 0;
            LinearAlgebraOperations<T0> linearAlgebra = CoreImplementations<T0>.LinearAlgebra;
            int itemp;
            int j;
            int k;
            int lastRank;
            int lastIndex;
            int pvt;
            int rk;

            T0 temp = Operations<T0>.Zero;
            T0 temp2 = Operations<T0>.Zero;

            T0 tol3z = Operations<T0>.Zero;

            Complex<T0> akk = Complex<T0>.Zero;

            var lda = matrix.LeadingDimension;
            var ldf = updateMatrix.LeadingDimension;
            // lastRank caps the row index for which norm downdating is still needed.
            lastRank = Math.Min(rowCount, columnCount + offset);
            lastIndex = -1;
            k = -1;
            tol3z = Operations<T0>.Sqrt((cc('E')));
            // The loop stops after blockSize steps, or as soon as a pass has flagged any column
            // for norm recomputation (lastIndex no longer −1).
            while (!(k + 1 >= blockSize || lastIndex + 1 != 0))
            {
                k++;
                rk = offset + k;
                pvt = k + linearAlgebra.AbsoluteMaxIndex(columnCount - k, partialNorms.From(k));
                if (pvt != k)
                {
                    linearAlgebra.Swap(rowCount, matrix.Column(pvt), matrix.Column(k));
                    // The first k entries of the two updateMatrix rows travel with their columns
                    // so the accumulated update stays aligned.
                    linearAlgebra.Swap(k, updateMatrix.Row(pvt), updateMatrix.Row(k));
                    itemp = pivots[pvt];
                    pivots[pvt] = pivots[k];
                    pivots[k] = itemp;
                    partialNorms[pvt] = partialNorms[k];
                    exactNorms[pvt] = exactNorms[k];
                }
                if (k + 1 > 1)
                {
                    // Row k of updateMatrix is conjugated before the product and restored after,
                    // so the deferred update of column k uses its conjugate.
                    for (j = 0; j < k; j++)
                    {
                        updateMatrix[k, j] = Complex<T0>.Conjugate(updateMatrix[k, j]);
                    }
                    linearAlgebra.MultiplyAndAddInPlace(
                        TransposeOperation.NoTranspose, rowCount - rk, k,
                        Operations<Complex<T0>>.Negate(Complex<T0>.One), matrix.From(rk, 0), updateMatrix.Row(k),
                        Complex<T0>.One, matrix.ColumnFrom(rk, k));
                    for (j = 0; j < k; j++)
                    {
                        updateMatrix[k, j] = Complex<T0>.Conjugate(updateMatrix[k, j]);
                    }
                }
                if (rk + 1 < rowCount)
                {
                    int length = rowCount - rk;
                    ref var alpha = ref matrix.Values[matrix.GetIndex(rk, k)];
                    V(length, ref alpha, matrix.ColumnFrom(rk + 1, k), out tau.Values[tau.GetIndex(k)]);
                }
                else
                {
                    int lastLength = 1;
                    ref var lastAlpha = ref matrix.Values[matrix.GetIndex(rk, k)];
                    V(lastLength, ref lastAlpha, matrix.ColumnFrom(rk, k), out tau.Values[tau.GetIndex(k)]);
                }

                // The reflector diagonal is saved and set to One for the products below, then
                // restored at the end of the pass.
                akk = matrix[rk, k];
                matrix[rk, k] = Complex<T0>.One;
                if (k + 1 < columnCount)
                {
                    // Fills updateMatrix below row k in column k with tau[k] times the conjugate
                    // transpose of the trailing block applied to column k.
                    linearAlgebra.MultiplyAndAddInPlace(
                        TransposeOperation.ConjugateTranspose, rowCount - rk, columnCount - k - 1, tau[k], matrix.From(rk, k + 1), matrix.ColumnFrom(rk, k),
                        Complex<T0>.Zero, updateMatrix.ColumnFrom(k + 1, k));
                }
                Extreme.TIB.O<Complex<T0>>(k + 1, Complex<T0>.Zero, updateMatrix.Column(k));
                j = k + 1;
                if (k + 1 > 1)
                {
                    // These two products fold the earlier columns' contributions into updateMatrix
                    // column k: first into `auxiliary`, then added through updateMatrix's first k
                    // columns.
                    linearAlgebra.MultiplyAndAddInPlace(
                        TransposeOperation.ConjugateTranspose, rowCount - rk, k, Operations<Complex<T0>>.Negate(tau[k]), matrix.From(rk, 0),
                        matrix.ColumnFrom(rk, k),
                        Complex<T0>.Zero, auxiliary.From(0));
                    linearAlgebra.MultiplyAndAddInPlace(
                        TransposeOperation.NoTranspose, columnCount, k, 
                        Complex<T0>.One, updateMatrix.From(0, 0),
                        auxiliary.From(0),
                        Complex<T0>.One, updateMatrix.Column(k));
                }
                if (k + 1 < columnCount)
                {
                    // Only row rk of the trailing block is updated now. It is needed for the norm
                    // downdate, and the other rows wait for the block update.
                    linearAlgebra.MultiplyAndAddInPlace(
                        TransposeOperation.NoTranspose, TransposeOperation.ConjugateTranspose, 1, columnCount - k - 1, k + 1,
                        Operations<Complex<T0>>.Negate(Complex<T0>.One), matrix.From(rk, 0), updateMatrix.From(k + 1, 0),
                        Complex<T0>.One, matrix.From(rk, k + 1));
                }
                if (rk + 1 < lastRank)
                {
                    j = k + 1;
                    for (; j < columnCount; j++)
                    {
                        if (Operations<T0>.NotEqualTo(partialNorms[j], Operations<T0>.Zero))
                        {
                            temp = Operations<T0>.Divide(
                                Complex<T0>.Abs(matrix[rk, j]), partialNorms[j]);
                            // (1+t)(1−t) equals 1 − t² but is formed without squaring t.
                            temp = Math<T0>.Max(
                                Operations<T0>.Zero,
                                Operations<T0>.Multiply(Operations<T0>.Add(Operations<T0>.One, temp),
                                    Operations<T0>.Subtract(Operations<T0>.One, temp)));
                            temp2 = Operations<T0>.Multiply(
                                temp,
                                Math<T0>.Pow(Operations<T0>.Divide(partialNorms[j], exactNorms[j]), 2));
                            if (Operations<T0>.LessThanOrEqual(temp2, tol3z))
                            {
                                // Columns needing recomputation form a linked chain through
                                // exactNorms. Each stores the previous lastIndex plus one, so 0
                                // ends the chain.
                                exactNorms[j] = Operations<T0>.FromInt32(lastIndex + 1);
                                lastIndex = j;
                            }
                            else
                            {
                                partialNorms[j] = Operations<T0>.Multiply(partialNorms[j], Operations<T0>.Sqrt(temp));
                            }
                        }
                    }
                }
                matrix[rk, k] = akk;
            }
            // k is the last index processed, so the count is one more.
            factoredCount = k + 1;
            rk = offset + factoredCount - 1;
            // Remaining rows below rk and the unfactored columns receive the deferred update in
            // one product.
            if (factoredCount < Math.Min(columnCount, rowCount - offset))
            {
                linearAlgebra.MultiplyAndAddInPlace(
                    TransposeOperation.NoTranspose, TransposeOperation.ConjugateTranspose, rowCount - rk - 1, columnCount - factoredCount, factoredCount,
                    Operations<Complex<T0>>.Negate(Complex<T0>.One), matrix.From(rk + 1, 0), updateMatrix.From(factoredCount, 0),
                    Complex<T0>.One, matrix.From(rk + 1, factoredCount));
            }

            while (!(lastIndex + 1 <= 0))
            {
                // The chain is walked back from the last flagged column. Each column's norm is
                // recomputed from rows below rk, and the stored link minus one gives the next
                // column.
                itemp = ManagedLapack.GG<T0>(exactNorms[lastIndex]);
                partialNorms[lastIndex] = linearAlgebra.TwoNorm(rowCount - rk - 1, matrix.ColumnFrom(rk + 1, lastIndex));
                exactNorms[lastIndex] = partialNorms[lastIndex];
                lastIndex = itemp - 1;
            }
        }
    }
}
