/*
 * Factors a symmetric indefinite matrix in place into a unit triangular factor times a block
 * diagonal matrix of 1×1 and 2×2 pivot blocks times the factor's transpose, choosing each pivot by
 * a magnitude test. The first O works column by column on one triangle. The second O sizes a work
 * array and either hands panels of blockSize columns to the V overload that takes a block size, or
 * finishes the remaining columns with the first O, shifting local pivots into global positions.
 * The solver V reads back the same factor and pivot array, so it must follow a factorization with
 * the same uplo. Pivots are stored 1-based: a positive entry marks a 1×1 block and the row swapped
 * into it, and both entries of a 2×2 block hold the same negative value.
 */
using System;

namespace A
{
    partial class VE<T0>
    {
        /// <summary>
        /// Unblocked factorization. It overwrites the triangle named by uplo with the multipliers
        /// and the diagonal blocks, and fills pivots for every column. info is 0 on success,
        /// negative for a bad argument, or the 1-based column of the first pivot that was zero or
        /// flagged by VE&lt;T0&gt;.O; in that last case the factorization still runs to the end.
        /// </summary>
        public static void O(Extreme.Mathematics.MatrixTriangle uplo, int size, Extreme.Collections.Array2D<T0> matrix, Extreme.Collections.Array1D<int> pivots, out int info)
        {
            info = 0;
            // ops supplies the vector kernels used below (index of largest magnitude, swap, rank
            // update, scaling) for the element type T0.
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<T0> ops = Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra;
            bool upper = false;
            int i = 0;
            int imax = 0;
            int j = 0;
            int jmax = 0;
            int k = 0;
            int kk = 0;
            int kp = 0;
            int kstep = 0;
            T0 absAkk = Extreme.Mathematics.Operations<T0>.Zero;
            T0 alpha = Extreme.Mathematics.Operations<T0>.Zero;
            T0 colMax = Extreme.Mathematics.Operations<T0>.Zero;
            T0 d11 = Extreme.Mathematics.Operations<T0>.Zero;
            T0 d12 = Extreme.Mathematics.Operations<T0>.Zero;
            T0 d21 = Extreme.Mathematics.Operations<T0>.Zero;
            T0 d22 = Extreme.Mathematics.Operations<T0>.Zero;
            T0 r1 = Extreme.Mathematics.Operations<T0>.Zero;
            T0 rowMax = Extreme.Mathematics.Operations<T0>.Zero;
            T0 temp = Extreme.Mathematics.Operations<T0>.Zero;
            T0 wk = Extreme.Mathematics.Operations<T0>.Zero;
            T0 wkm1 = Extreme.Mathematics.Operations<T0>.Zero;
            T0 wkp1 = Extreme.Mathematics.Operations<T0>.Zero;
            int leadingDimension = matrix.LeadingDimension;
            info = 0;
            upper = uplo == Extreme.Mathematics.MatrixTriangle.Upper;
            // Argument codes are the negated 1-based parameter positions: -1 for an unsupported
            // triangle, -2 for a negative size, -4 when the storage stride is below max(1, size).
            // The checks stop at the first failure.
            if (! upper && uplo != Extreme.Mathematics.MatrixTriangle.Lower)
            {
                info = (-1);
            }
            else
            {
                if (size < 0)
                {
                    info = (-2);
                }
                else
                {
                    if (leadingDimension < System.Math.Max(1, size))
                    {
                        info = (-4);
                    }
                }
            }
            // On a bad argument ManagedLapack.GG is called with the positive position, and the
            // method returns with info still negative and the matrix untouched.
            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(3298), (-info));
                return;
            }
            // alpha = (1 + √17) / 8, about 0.6404, is the threshold in the pivot tests: a diagonal
            // entry at least alpha times the largest off-diagonal magnitude is accepted as a 1×1
            // pivot.
            alpha = Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.Add.Invoke(Extreme.Mathematics.Operations<T0>.One, Extreme.Mathematics.Operations<T0>.Sqrt.Invoke(Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(17))), Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(8));
            if (upper)
            {
                // Upper case: columns are eliminated from the last one backwards, so each step
                // updates only the leading block above and left of the pivot. k drops by 1 or 2
                // per step, and the loop ends once k is below 0.
                k = size - 1;
                while (true)
                {
                    if (k + 1 < 1)
                    {
                        break;
                    }
                    kstep = 1;
                    absAkk = Extreme.Mathematics.Operations<T0>.Abs.Invoke(matrix[k, k]);
                    // colMax is the largest magnitude above the diagonal in column k (rows
                    // 0..k-1), and imax is its row. Column 0 has no such entries, so colMax is
                    // zero there.
                    if (k + 1 > 1)
                    {
                        imax = ops.AbsoluteMaxIndex(k, matrix.Column(k));
                        colMax = Extreme.Mathematics.Operations<T0>.Abs.Invoke(matrix[imax, k]);
                    }
                    else
                    {
                        colMax = Extreme.Mathematics.Operations<T0>.Zero;
                    }
                    // A column whose entries are all zero, or whose diagonal VE<T0>.O reports true
                    // for, gets no elimination: kp stays k and the column is left as is. Only the
                    // first such column is recorded in info, as k + 1, so later ones do not
                    // overwrite it.
                    if (Extreme.Mathematics.Operations<T0>.EqualTo.Invoke(Extreme.Mathematics.Math<T0>.Max(absAkk, colMax), Extreme.Mathematics.Operations<T0>.Zero) || VE<T0>.O(absAkk))
                    {
                        if (info == 0)
                        {
                            info = k + 1;
                        }
                        kp = k;
                    }
                    else
                    {
                        // Cheap case first: a large enough diagonal is used as a 1×1 pivot without
                        // scanning row imax.
                        if (Extreme.Mathematics.Operations<T0>.GreaterThanOrEqual.Invoke(absAkk, Extreme.Mathematics.Operations<T0>.Multiply.Invoke(alpha, colMax)))
                        {
                            kp = k;
                        }
                        else
                        {
                            // rowMax is the largest off-diagonal magnitude for index imax in the
                            // active block. It is found first across row imax at columns
                            // imax+1..k, which includes the entry in column k, then down column
                            // imax above its diagonal. jmax is only a scratch index here.
                            jmax = imax + ops.AbsoluteMaxIndex(k - imax, matrix.RowFrom(imax, imax + 1)) + 1;
                            rowMax = Extreme.Mathematics.Operations<T0>.Abs.Invoke(matrix[imax, jmax]);
                            if (imax + 1 > 1)
                            {
                                jmax = ops.AbsoluteMaxIndex(imax, matrix.Column(imax));
                                rowMax = Extreme.Mathematics.Math<T0>.Max(rowMax, Extreme.Mathematics.Operations<T0>.Abs.Invoke(matrix[jmax, imax]));
                            }
                            // Because the row scan includes the column-k entry, rowMax is at least
                            // colMax and positive, so colMax / rowMax cannot divide by zero.
                            // Example: absAkk 0.5, colMax 1 and rowMax 2 give 0.5 >= 0.6404 × 1 ×
                            // 0.5 ≈ 0.32, so the original diagonal is kept as a 1×1 pivot.
                            if (Extreme.Mathematics.Operations<T0>.GreaterThanOrEqual.Invoke(absAkk, Extreme.Mathematics.Operations<T0>.Multiply.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(alpha, colMax), Extreme.Mathematics.Operations<T0>.Divide.Invoke(colMax, rowMax))))
                            {
                                kp = k;
                            }
                            else
                            {
                                // If row imax's own diagonal dominates its row (for instance
                                // |A[imax,imax]| = 1.5 with rowMax 2, since 1.5 >= 1.28), imax is
                                // swapped into position k as a 1×1 pivot. Failing that, rows k-1
                                // and k form a 2×2 pivot, with imax swapped into k-1.
                                if (Extreme.Mathematics.Operations<T0>.GreaterThanOrEqual.Invoke(Extreme.Mathematics.Operations<T0>.Abs.Invoke(matrix[imax, imax]), Extreme.Mathematics.Operations<T0>.Multiply.Invoke(alpha, rowMax)))
                                {
                                    kp = imax;
                                }
                                else
                                {
                                    kp = imax;
                                    kstep = 2;
                                }
                            }
                        }
                        // kk is the row and column that receives row and column kp: k for a 1×1
                        // pivot, k - 1 for a 2×2 pivot. kp never exceeds kk here, so the swaps
                        // below stay within the stored upper triangle.
                        kk = k - kstep + 1;
                        if (kp != kk)
                        {
                            // The symmetric interchange of kk and kp is done in three parts: the
                            // entries above row kp in both columns; the entries strictly between
                            // kp and kk (column kk against row kp); and the two diagonal entries.
                            ops.Swap(kp, matrix.Column(kk), matrix.Column(kp));
                            ops.Swap((kk - kp) - 1, matrix.ColumnFrom(kp + 1, kk), matrix.RowFrom(kp, kp + 1));
                            temp = matrix[kk, kk];
                            matrix[kk, kk] = matrix[kp, kp];
                            matrix[kp, kp] = temp;
                            // For a 2×2 pivot the block's off-diagonal also moves: A[k-1,k] trades
                            // places with A[kp,k].
                            if (kstep == 2)
                            {
                                temp = matrix[k - 1, k];
                                matrix[k - 1, k] = matrix[kp, k];
                                matrix[kp, k] = temp;
                            }
                        }
                        if (kstep == 1)
                        {
                            // 1×1 elimination: the leading k×k triangle gets a symmetric rank-one
                            // update with -1/A[k,k] and column k. Only afterwards is column k
                            // scaled by 1/A[k,k] into multipliers, because the update must read
                            // the unscaled column.
                            r1 = Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.One, matrix[k, k]);
                            ops.SymmetricRankUpdate(uplo, k, Extreme.Mathematics.Operations<T0>.Negate.Invoke(r1), matrix.Column(k), matrix);
                            ops.MultiplyInPlace(k, r1, matrix.Column(k));
                        }
                        else
                        {
                            // 2×2 elimination. With k + 1 <= 2 the block fills the first two
                            // columns and nothing above it is left to update. The block inverse is
                            // applied after dividing through by the off-diagonal d12, so the
                            // determinant appears as d12² × (d11·d22 - 1).
                            if (k + 1 > 2)
                            {
                                d12 = matrix[k - 1, k];
                                d22 = Extreme.Mathematics.Operations<T0>.Divide.Invoke(matrix[k - 1, k - 1], d12);
                                d11 = Extreme.Mathematics.Operations<T0>.Divide.Invoke(matrix[k, k], d12);
                                // Example: block [[2,1],[1,3]] gives d22 = 2, d11 = 3, temp =
                                // 1/(6-1) = 0.2 and d12 = 0.2 / 1 = 0.2. For a row with entries
                                // (1, 1) in columns k-1 and k, the loop yields wkm1 = 0.2 × (3 -
                                // 1) = 0.4 and wk = 0.2 × (2 - 1) = 0.2, which is
                                // [[3,-1],[-1,2]]/5 applied to (1, 1).
                                temp = Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.One, Extreme.Mathematics.Operations<T0>.Subtract.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(d11, d22), Extreme.Mathematics.Operations<T0>.One));
                                d12 = Extreme.Mathematics.Operations<T0>.Divide.Invoke(temp, d12);
                                j = k + -2;
                                // Columns j run from k-2 down to 0. Each one updates rows 0..j of
                                // column j from the current column k-1 and k entries of those
                                // rows, then overwrites row j of the block columns with the
                                // multipliers.
                                for (; j >= 0; j--)
                                {
                                    Extreme.Collections.Array1D<T0> columnJ = matrix.Column(j);
                                    wkm1 = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(d12, Extreme.Mathematics.Operations<T0>.Subtract.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(d11, matrix[j, k - 1]), matrix[j, k]));
                                    wk = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(d12, Extreme.Mathematics.Operations<T0>.Subtract.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(d22, matrix[j, k]), matrix[j, k - 1]));
                                    i = j;
                                    for (; i >= 0; i--)
                                    {
                                        columnJ[i] = Extreme.Mathematics.Operations<T0>.Subtract.Invoke(Extreme.Mathematics.Operations<T0>.Subtract.Invoke(columnJ[i], Extreme.Mathematics.Operations<T0>.Multiply.Invoke(matrix[i, k], wk)), Extreme.Mathematics.Operations<T0>.Multiply.Invoke(matrix[i, k - 1], wkm1));
                                    }
                                    // These writes come after the inner loop because its i = j
                                    // pass still needs the old matrix[j, k] and matrix[j, k-1].
                                    // Rows i < j are rewritten later, when j reaches i.
                                    matrix[j, k] = wk;
                                    matrix[j, k - 1] = wkm1;
                                }
                            }
                        }
                    }
                    // Pivot entries are 1-based: kp + 1 for a 1×1 block. For a 2×2 block both k
                    // and k-1 hold -(kp + 1), so the sign marks the pair. A skipped zero-pivot
                    // column is stored as k + 1, an entry with no swap.
                    if (kstep == 1)
                    {
                        pivots[k] = kp + 1;
                    }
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
                // The lower case mirrors the upper one with rows and columns exchanged: columns go
                // forward from 0, the search looks below the diagonal, and updates touch the
                // trailing block.
                k = 0;
                while (true)
                {
                    if (k + 1 > size)
                    {
                        break;
                    }
                    kstep = 1;
                    absAkk = Extreme.Mathematics.Operations<T0>.Abs.Invoke(matrix[k, k]);
                    if (k + 1 < size)
                    {
                        // imax is found among rows k+1..size-1 of column k; the offset k + 1 turns
                        // the index within that sub-column back into a row of the matrix. The last
                        // column has nothing below it.
                        imax = k + ops.AbsoluteMaxIndex(size - k - 1, matrix.ColumnFrom(k + 1, k)) + 1;
                        colMax = Extreme.Mathematics.Operations<T0>.Abs.Invoke(matrix[imax, k]);
                    }
                    else
                    {
                        colMax = Extreme.Mathematics.Operations<T0>.Zero;
                    }
                    if (Extreme.Mathematics.Operations<T0>.EqualTo.Invoke(Extreme.Mathematics.Math<T0>.Max(absAkk, colMax), Extreme.Mathematics.Operations<T0>.Zero) || VE<T0>.O(absAkk))
                    {
                        if (info == 0)
                        {
                            info = k + 1;
                        }
                        kp = k;
                    }
                    else
                    {
                        if (Extreme.Mathematics.Operations<T0>.GreaterThanOrEqual.Invoke(absAkk, Extreme.Mathematics.Operations<T0>.Multiply.Invoke(alpha, colMax)))
                        {
                            kp = k;
                        }
                        else
                        {
                            // Row imax is scanned at columns k..imax-1, starting at the column-k
                            // entry, so rowMax >= colMax > 0 again. Then column imax is scanned
                            // below its diagonal.
                            jmax = k + ops.AbsoluteMaxIndex(imax - k, matrix.RowFrom(imax, k));
                            rowMax = Extreme.Mathematics.Operations<T0>.Abs.Invoke(matrix[imax, jmax]);
                            if (imax + 1 < size)
                            {
                                jmax = imax + ops.AbsoluteMaxIndex((size - imax) - 1, matrix.ColumnFrom(imax + 1, imax)) + 1;
                                rowMax = Extreme.Mathematics.Math<T0>.Max(rowMax, Extreme.Mathematics.Operations<T0>.Abs.Invoke(matrix[jmax, imax]));
                            }
                            if (Extreme.Mathematics.Operations<T0>.GreaterThanOrEqual.Invoke(absAkk, Extreme.Mathematics.Operations<T0>.Multiply.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(alpha, colMax), Extreme.Mathematics.Operations<T0>.Divide.Invoke(colMax, rowMax))))
                            {
                                kp = k;
                            }
                            else
                            {
                                if (Extreme.Mathematics.Operations<T0>.GreaterThanOrEqual.Invoke(Extreme.Mathematics.Operations<T0>.Abs.Invoke(matrix[imax, imax]), Extreme.Mathematics.Operations<T0>.Multiply.Invoke(alpha, rowMax)))
                                {
                                    kp = imax;
                                }
                                else
                                {
                                    kp = imax;
                                    kstep = 2;
                                }
                            }
                        }
                        // kk is k for a 1×1 pivot and k + 1 for a 2×2 pivot. Here kp >= kk, so the
                        // interchange moves forward.
                        kk = k + kstep - 1;
                        if (kp != kk)
                        {
                            // Entries below row kp in columns kk and kp are swapped only when rows
                            // remain below kp. The next swap exchanges the part of column kk
                            // between kk and kp with row kp; the diagonals are swapped after that.
                            if (kp + 1 < size)
                            {
                                ops.Swap(((size - kp) - 1), matrix.ColumnFrom(kp + 1, kk), matrix.ColumnFrom(kp + 1, kp));
                            }
                            ops.Swap((kp - kk) - 1, matrix.ColumnFrom(kk + 1, kk), matrix.RowFrom(kp, kk + 1));
                            temp = matrix[kk, kk];
                            matrix[kk, kk] = matrix[kp, kp];
                            matrix[kp, kp] = temp;
                            if (kstep == 2)
                            {
                                // 2×2 pivot: A[k+1,k] trades places with A[kp,k].
                                temp = matrix[k + 1, k];
                                matrix[k + 1, k] = matrix[kp, k];
                                matrix[kp, k] = temp;
                            }
                        }
                        if (kstep == 1)
                        {
                            // Nothing follows the last column, so a 1×1 pivot there needs no
                            // update. Otherwise the trailing block from (k+1, k+1) is updated
                            // before the sub-column is scaled into multipliers.
                            if (k + 1 < size)
                            {
                                d11 = Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.One, matrix[k, k]);
                                ops.SymmetricRankUpdate(uplo, size - k - 1, Extreme.Mathematics.Operations<T0>.Negate.Invoke(d11), matrix.ColumnFrom(k + 1, k), matrix.From(k + 1, k + 1));
                                ops.MultiplyInPlace((size - k) - 1, d11, matrix.ColumnFrom(k + 1, k));
                            }
                        }
                        else
                        {
                            // A 2×2 block in the last two columns has nothing below it to update.
                            // d21 is the block's off-diagonal, and d11 and d22 are the diagonals
                            // divided by it (d11 comes from A[k+1,k+1] here). d21 is then replaced
                            // by temp / d21, as in the upper case.
                            if (k + 1 < size - 1)
                            {
                                d21 = matrix[k + 1, k];
                                d11 = Extreme.Mathematics.Operations<T0>.Divide.Invoke(matrix[k + 1, k + 1], d21);
                                d22 = Extreme.Mathematics.Operations<T0>.Divide.Invoke(matrix[k, k], d21);
                                temp = Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.One, Extreme.Mathematics.Operations<T0>.Subtract.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(d11, d22), Extreme.Mathematics.Operations<T0>.One));
                                d21 = Extreme.Mathematics.Operations<T0>.Divide.Invoke(temp, d21);
                                j = k + 2;
                                // For columns j from k+2 to the end, rows j..size-1 of column j
                                // are updated from the old column values. Row j of columns k and
                                // k+1 is rewritten only after the inner loop has used those old
                                // values.
                                for (; j < size; j++)
                                {
                                    Extreme.Collections.Array1D<T0> columnJ = matrix.Column(j);
                                    wk = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(d21, Extreme.Mathematics.Operations<T0>.Subtract.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(d11, matrix[j, k]), matrix[j, k + 1]));
                                    wkp1 = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(d21, Extreme.Mathematics.Operations<T0>.Subtract.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(d22, matrix[j, k + 1]), matrix[j, k]));
                                    i = j;
                                    for (; i < size; i++)
                                    {
                                        columnJ[i] = Extreme.Mathematics.Operations<T0>.Subtract.Invoke(Extreme.Mathematics.Operations<T0>.Subtract.Invoke(columnJ[i], Extreme.Mathematics.Operations<T0>.Multiply.Invoke(matrix[i, k], wk)), Extreme.Mathematics.Operations<T0>.Multiply.Invoke(matrix[i, k + 1], wkp1));
                                    }
                                    matrix[j, k] = wk;
                                    matrix[j, k + 1] = wkp1;
                                }
                            }
                        }
                    }
                    // Same pivot encoding as the upper case, with the pair at k and k+1.
                    if (kstep == 1)
                    {
                        pivots[k] = kp + 1;
                    }
                    else
                    {
                        pivots[k] = -(kp + 1);
                        pivots[k + 1] = -(kp + 1);
                    }
                    k += kstep;
                }
            }
        }
        /// <summary>
        /// Blocked driver for the same factorization. It puts the suggested work length in work[0],
        /// and workLength == -1 asks only for that value. When blocking applies and work is large
        /// enough, panels go to the V overload that takes blockSize, and the remaining columns are
        /// finished by the unblocked O.
        /// </summary>
        public static void O(Extreme.Mathematics.MatrixTriangle uplo, int size, Extreme.Collections.Array2D<T0> matrix, Extreme.Collections.Array1D<int> pivots, Extreme.Collections.Array1D<T0> work, int workLength, out int info)
        {
            info = 0;
            bool workQuery = false;
            bool upper = false;
            int blockInfo = 0;
            int requiredWork = 0;
            int i = 0;
            int k = 0;
            int factoredColumns = 0;
            int workLeadingDimension = 0;
            int optimalWork = 0;
            int blockSize = 0;
            int minBlockSize = 0;
            int leadingDimension = matrix.LeadingDimension;
            info = 0;
            upper = uplo == Extreme.Mathematics.MatrixTriangle.Upper;
            // A work query still passes through the argument checks, then returns after work[0] is
            // set, without touching matrix or pivots.
            workQuery = workLength == (-1);
            if (! upper && uplo != Extreme.Mathematics.MatrixTriangle.Lower)
            {
                info = -1;
            }
            else
            {
                if (size < 0)
                {
                    info = -2;
                }
                else
                {
                    if (leadingDimension < System.Math.Max(1, size))
                    {
                        info = -4;
                    }
                    else
                    {
                        // -7 is for a workLength below 1 that is not the query value -1.
                        if (workLength < 1 && ! workQuery)
                        {
                            info = -7;
                        }
                    }
                }
            }
            if (info == 0)
            {
                // The block size comes from VE<T0>.Z. The suggested work length is size ×
                // blockSize, written to work[0] before the error exit, so work[0] is set only when
                // every check passed.
                blockSize = VE<T0>.Z(1, AF.O(840), Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(uplo).ToString(), size, -1, -1, -1);
                optimalWork = size * blockSize;
                work[0] = Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(optimalWork);
            }
            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(840), (-info));
                return;
            }
            if (workQuery)
            {
                return;
            }
            minBlockSize = 2;
            workLeadingDimension = size;
            // When the block size is between 1 and size, a work array shorter than size ×
            // blockSize shrinks the block to as many columns as fit. Example: size 100, blockSize
            // 64 and workLength 1000 need 6400, so blockSize becomes 1000 / 100 = 10. minBlockSize
            // is then taken from a second VE<T0>.Z query, but never below 2.
            if (blockSize > 1 && blockSize < size)
            {
                requiredWork = workLeadingDimension * blockSize;
                if (workLength < requiredWork)
                {
                    blockSize = System.Math.Max(workLength / workLeadingDimension, 1);
                    minBlockSize = System.Math.Max(2, VE<T0>.Z(2, AF.O(840), Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(uplo).ToString(), size, -1, -1, -1));
                }
            }
            else
            {
                requiredWork = 1;
            }
            // A block size below the minimum disables blocking. With blockSize = size, both loops
            // below make a single unblocked call for the whole matrix.
            if (blockSize < minBlockSize)
            {
                blockSize = size;
            }
            if (upper)
            {
                // The upper case works from the last column backwards on the leading (k+1)×(k+1)
                // block, so returned pivot indices already refer to the full matrix.
                // factoredColumns, set by either branch, is how far k moves; the value from the V
                // call is used as given.
                k = size - 1;
                while (true)
                {
                    if (k + 1 < 1)
                    {
                        break;
                    }
                    if (k + 1 > blockSize)
                    {
                        VE<T0>.V(uplo, k + 1, blockSize, out factoredColumns, matrix, pivots, work.AsArray2DFrom(0, workLeadingDimension), out blockInfo);
                    }
                    else
                    {
                        VE<T0>.O(uplo, k + 1, matrix, pivots, out blockInfo);
                        factoredColumns = k + 1;
                    }
                    // Only the first positive blockInfo reported is kept.
                    if (info == 0)
                    {
                        if (blockInfo > 0)
                        {
                            info = blockInfo;
                        }
                    }
                    k -= factoredColumns;
                }
            }
            else
            {
                k = 0;
                while (true)
                {
                    if (k + 1 > size)
                    {
                        break;
                    }
                    // The lower case moves forward. Each call sees the trailing (size-k)×(size-k)
                    // block and the matching tail of pivots, so its results are local to that
                    // block.
                    if (k < size - blockSize)
                    {
                        VE<T0>.V(uplo, size - k, blockSize, out factoredColumns, matrix.From(k, k), pivots.From(k), work.AsArray2DFrom(0, workLeadingDimension), out blockInfo);
                    }
                    else
                    {
                        VE<T0>.O(uplo, size - k, matrix.From(k, k), pivots.From(k), out blockInfo);
                        factoredColumns = size - k;
                    }
                    if (info == 0)
                    {
                        if (blockInfo > 0)
                        {
                            // A local column number is shifted by k to refer to the full matrix;
                            // for instance, blockInfo 3 at k = 64 becomes info 67.
                            info = blockInfo + k;
                        }
                    }
                    // The pivots written by the call are local too: positive entries get k added
                    // and negative ones get k subtracted, which keeps the sign code. Example with
                    // k = 64: 3 becomes 67 and -5 becomes -69.
                    i = k;
                    for (; i < k + factoredColumns; i++)
                    {
                        if (pivots[i] > 0)
                        {
                            pivots[i] += k;
                        }
                        else
                        {
                            pivots[i] -= k;
                        }
                    }
                    k += factoredColumns;
                }
            }
            // The panel calls receive work starting at index 0, so the suggested length is stored
            // again after them.
            work[0] = Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(optimalWork);
        }
        /// <summary>
        /// Solves A X = B for the rhsCount columns of rhs, overwriting them with X. It uses a
        /// factor and pivots produced by the O overloads with the same uplo. Error codes -1, -2,
        /// -3, -5 and -8 are the failing parameter positions.
        /// </summary>
        public static void V(Extreme.Mathematics.MatrixTriangle uplo, int size, int rhsCount, Extreme.Collections.Array2D<T0> factor, Extreme.Collections.Array1D<int> pivots, Extreme.Collections.Array2D<T0> rhs, out int info)
        {
            info = 0;
            Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<T0> ops = Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra;
            bool upper = false;
            int j = 0;
            int k = 0;
            int kp = 0;
            T0 ak = Extreme.Mathematics.Operations<T0>.Zero;
            T0 akm1 = Extreme.Mathematics.Operations<T0>.Zero;
            T0 akm1k = Extreme.Mathematics.Operations<T0>.Zero;
            T0 bk = Extreme.Mathematics.Operations<T0>.Zero;
            T0 bkm1 = Extreme.Mathematics.Operations<T0>.Zero;
            T0 denominator = Extreme.Mathematics.Operations<T0>.Zero;
            int factorLeadingDimension = factor.LeadingDimension;
            int rhsLeadingDimension = rhs.LeadingDimension;
            info = 0;
            upper = uplo == Extreme.Mathematics.MatrixTriangle.Upper;
            if (! upper && uplo != Extreme.Mathematics.MatrixTriangle.Lower)
            {
                info = -1;
            }
            else
            {
                if (size < 0)
                {
                    info = -2;
                }
                else
                {
                    if (rhsCount < 0)
                    {
                        info = -3;
                    }
                    else
                    {
                        if (factorLeadingDimension < System.Math.Max(1, size))
                        {
                            info = -5;
                        }
                        else
                        {
                            if (rhsLeadingDimension < System.Math.Max(1, size))
                            {
                                info = -8;
                            }
                        }
                    }
                }
            }
            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(3311), (-info));
                return;
            }
            // An empty matrix or no right-hand sides leaves rhs as is.
            if (size == 0 || rhsCount == 0)
            {
                return;
            }
            if (upper)
            {
                // Upper case, first pass: k runs downward. Each step applies the stored
                // interchange to rhs, eliminates the block column from the rows above, and divides
                // by the diagonal block, solving with the triangular factor and D.
                k = size - 1;
                while (true)
                {
                    if (k + 1 < 1)
                    {
                        break;
                    }
                    // 1×1 block: swap rows k and kp, subtract column k of the factor times row k
                    // from rows 0..k-1, then divide row k by the pivot.
                    if (pivots[k] > 0)
                    {
                        kp = pivots[k] - 1;
                        if (kp != k)
                        {
                            ops.Swap(rhsCount, rhs.Row(k), rhs.Row(kp));
                        }
                        ops.RankUpdate(k, rhsCount, Extreme.Mathematics.Operations<T0>.Negate.Invoke(Extreme.Mathematics.Operations<T0>.One), factor.Column(k), rhs.Row(k), rhs.From(0, 0));
                        ops.MultiplyInPlace(rhsCount, Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.One, factor[k, k]), rhs.Row(k));
                        k--;
                    }
                    else
                    {
                        // 2×2 block over rows k-1 and k: the stored interchange applies to row
                        // k-1, and both block columns are eliminated from rows 0..k-2 before the
                        // 2×2 system is solved.
                        kp = (-pivots[k]) - 1;
                        if (kp + 1 != k)
                        {
                            ops.Swap(rhsCount, rhs.Row(k - 1), rhs.Row(kp));
                        }
                        ops.RankUpdate(k + -1, rhsCount, Extreme.Mathematics.Operations<T0>.Negate.Invoke(Extreme.Mathematics.Operations<T0>.One), factor.Column(k), rhs.Row(k), rhs.From(0, 0));
                        ops.RankUpdate(k + -1, rhsCount, Extreme.Mathematics.Operations<T0>.Negate.Invoke(Extreme.Mathematics.Operations<T0>.One), factor.Column(k - 1), rhs.Row(k - 1), rhs.From(0, 0));
                        // The block solve divides by the off-diagonal akm1k first, as the
                        // factorization did. Example: block [[2,1],[1,3]] with right side (1, 1)
                        // gives akm1 = 2, ak = 3, denominator 5 and bkm1 = bk = 1, so row k-1
                        // becomes (3 - 1)/5 = 0.4 and row k becomes (2 - 1)/5 = 0.2.
                        akm1k = factor[k - 1, k];
                        akm1 = Extreme.Mathematics.Operations<T0>.Divide.Invoke(factor[k - 1, k - 1], akm1k);
                        ak = Extreme.Mathematics.Operations<T0>.Divide.Invoke(factor[k, k], akm1k);
                        denominator = Extreme.Mathematics.Operations<T0>.Subtract.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(akm1, ak), Extreme.Mathematics.Operations<T0>.One);
                        j = 0;
                        for (; j < rhsCount; j++)
                        {
                            bkm1 = Extreme.Mathematics.Operations<T0>.Divide.Invoke(rhs[k - 1, j], akm1k);
                            bk = Extreme.Mathematics.Operations<T0>.Divide.Invoke(rhs[k, j], akm1k);
                            rhs[k - 1, j] = Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.Subtract.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(ak, bkm1), bk), denominator);
                            rhs[k, j] = Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.Subtract.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(akm1, bk), bkm1), denominator);
                        }
                        k += -2;
                    }
                }
                // The second pass goes upward through the transpose. Row k loses the dot products
                // of rows 0..k-1 with the factor column, and only then is its interchange undone,
                // in reverse order of the first pass.
                k = 0;
                while (true)
                {
                    if (k + 1 > size)
                    {
                        break;
                    }
                    if (pivots[k] > 0)
                    {
                        ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, k, rhsCount, Extreme.Mathematics.Operations<T0>.Negate.Invoke(Extreme.Mathematics.Operations<T0>.One), rhs, factor.Column(k), Extreme.Mathematics.Operations<T0>.One, rhs.Row(k));
                        kp = pivots[k] - 1;
                        if (kp != k)
                        {
                            ops.Swap(rhsCount, rhs.Row(k), rhs.Row(kp));
                        }
                        k++;
                    }
                    else
                    {
                        // For a 2×2 block, rows k and k+1 are both updated from rows 0..k-1. The
                        // swap uses row k, the first row of the pair, where the factorization
                        // placed row kp.
                        ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, k, rhsCount, Extreme.Mathematics.Operations<T0>.Negate.Invoke(Extreme.Mathematics.Operations<T0>.One), rhs, factor.Column(k), Extreme.Mathematics.Operations<T0>.One, rhs.Row(k));
                        ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, k, rhsCount, Extreme.Mathematics.Operations<T0>.Negate.Invoke(Extreme.Mathematics.Operations<T0>.One), rhs, factor.Column(k + 1), Extreme.Mathematics.Operations<T0>.One, rhs.Row(k + 1));
                        kp = (-pivots[k]) - 1;
                        if (kp != k)
                        {
                            ops.Swap(rhsCount, rhs.Row(k), rhs.Row(kp));
                        }
                        k += 2;
                    }
                }
            }
            else
            {
                // Lower case, first pass: goes forward through the factor, eliminating each pivot
                // from the rows below it.
                k = 0;
                while (true)
                {
                    if (k + 1 > size)
                    {
                        break;
                    }
                    if (pivots[k] > 0)
                    {
                        kp = pivots[k] - 1;
                        if (kp != k)
                        {
                            ops.Swap(rhsCount, rhs.Row(k), rhs.Row(kp));
                        }
                        // Rows below k exist only before the last row. The update subtracts the
                        // factor's sub-column times row k from rows k+1..size-1.
                        if (k + 1 < size)
                        {
                            ops.RankUpdate((size - k) - 1, rhsCount, Extreme.Mathematics.Operations<T0>.Negate.Invoke(Extreme.Mathematics.Operations<T0>.One), factor.ColumnFrom(k + 1, k), rhs.Row(k), rhs.From(k + 1, 0));
                        }
                        ops.MultiplyInPlace(rhsCount, Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.One, factor[k, k]), rhs.Row(k));
                        k++;
                    }
                    else
                    {
                        kp = (-pivots[k]) - 1;
                        // 2×2 block over rows k and k+1: the interchange involves row k+1 and is
                        // skipped when kp is already k+1. Rows from k+2 onward are eliminated only
                        // if any remain.
                        if (kp + 1 != k + 2)
                        {
                            ops.Swap(rhsCount, rhs.Row(k + 1), rhs.Row(kp));
                        }
                        if (k + 1 < size - 1)
                        {
                            ops.RankUpdate((size - k) - 2, rhsCount, Extreme.Mathematics.Operations<T0>.Negate.Invoke(Extreme.Mathematics.Operations<T0>.One), factor.ColumnFrom(k + 2, k), rhs.Row(k), rhs.From(k + 2, 0));
                            ops.RankUpdate((size - k) - 2, rhsCount, Extreme.Mathematics.Operations<T0>.Negate.Invoke(Extreme.Mathematics.Operations<T0>.One), factor.ColumnFrom(k + 2, k + 1), rhs.Row(k + 1), rhs.From(k + 2, 0));
                        }
                        // The same block solve as in the upper case, with the pair in rows k and
                        // k+1; here akm1 comes from the first diagonal and ak from the second.
                        akm1k = factor[k + 1, k];
                        akm1 = Extreme.Mathematics.Operations<T0>.Divide.Invoke(factor[k, k], akm1k);
                        ak = Extreme.Mathematics.Operations<T0>.Divide.Invoke(factor[k + 1, k + 1], akm1k);
                        denominator = Extreme.Mathematics.Operations<T0>.Subtract.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(akm1, ak), Extreme.Mathematics.Operations<T0>.One);
                        j = 0;
                        for (; j < rhsCount; j++)
                        {
                            bkm1 = Extreme.Mathematics.Operations<T0>.Divide.Invoke(rhs[k, j], akm1k);
                            bk = Extreme.Mathematics.Operations<T0>.Divide.Invoke(rhs[k + 1, j], akm1k);
                            rhs[k, j] = Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.Subtract.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(ak, bkm1), bk), denominator);
                            rhs[k + 1, j] = Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.Subtract.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(akm1, bk), bkm1), denominator);
                        }
                        k += 2;
                    }
                }
                // Lower case, second pass: goes backwards through the transpose. Each row
                // subtracts its dot products with the rows below, then its interchange is undone.
                k = size - 1;
                while (true)
                {
                    if (k + 1 < 1)
                    {
                        break;
                    }
                    if (pivots[k] > 0)
                    {
                        if (k + 1 < size)
                        {
                            ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, (size - k) - 1, rhsCount, Extreme.Mathematics.Operations<T0>.Negate.Invoke(Extreme.Mathematics.Operations<T0>.One), rhs.From(k + 1, 0), factor.ColumnFrom(k + 1, k), Extreme.Mathematics.Operations<T0>.One, rhs.Row(k));
                        }
                        kp = pivots[k] - 1;
                        if (kp != k)
                        {
                            ops.Swap(rhsCount, rhs.Row(k), rhs.Row(kp));
                        }
                        k--;
                    }
                    else
                    {
                        // For a 2×2 pair ending at row k, rows k and k-1 are both updated from
                        // rows k+1..size-1. Then row k is swapped with kp, and k skips past the
                        // pair.
                        if (k + 1 < size)
                        {
                            ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, (size - k) - 1, rhsCount, Extreme.Mathematics.Operations<T0>.Negate.Invoke(Extreme.Mathematics.Operations<T0>.One), rhs.From(k + 1, 0), factor.ColumnFrom(k + 1, k), Extreme.Mathematics.Operations<T0>.One, rhs.Row(k));
                            ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, (size - k) - 1, rhsCount, Extreme.Mathematics.Operations<T0>.Negate.Invoke(Extreme.Mathematics.Operations<T0>.One), rhs.From(k + 1, 0), factor.ColumnFrom(k + 1, k - 1), Extreme.Mathematics.Operations<T0>.One, rhs.Row(k - 1));
                        }
                        kp = (-pivots[k]) - 1;
                        if (kp != k)
                        {
                            ops.Swap(rhsCount, rhs.Row(k), rhs.Row(kp));
                        }
                        k += -2;
                    }
                }
            }
        }
    }
}
