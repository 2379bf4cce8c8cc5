/*
 * Factors a block of columns of a symmetric matrix that is stored in one triangle, using
 * Bunch–Kaufman diagonal pivoting, and computes norms of such a matrix. V builds each updated
 * column in work and decides between 1-by-1 and 2-by-2 pivots. It writes the multipliers and pivot
 * blocks into a and records the choices in pivots. It then applies the finished block to the rest
 * of the stored triangle and swaps rows in the remaining columns; columnsFactored reports how far
 * it got. O reads only the triangle named by triangle and returns the max-abs, one/infinity or
 * Frobenius norm, using work for row sums.
 */
using Extreme;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using System;
using System.Linq;
using cint = System.Int32;

namespace A
{
    partial class VE<T0>
    {
        /// <summary>
        /// Indices into a and work are zero-based, but pivots and info are one-based. A 1-by-1
        /// pivot that swapped with row kp stores kp+1; a 2-by-2 pivot stores -(kp+1) in both
        /// entries of its pair. info becomes the one-based number of the first column whose updated
        /// entries are all zero, and stays 0 otherwise. When blockSize &gt;= n, the whole matrix is
        /// factored.
        /// </summary>
        public static void V(MatrixTriangle triangle,
                              cint n, cint blockSize,
                              out cint columnsFactored,
                              Array2D<T0> a,
                              Array1D<cint> pivots,
                              Array2D<T0> work,
                              out cint info)
        {
            columnsFactored = 0;
            info = 0;

            // lao supplies the vector and matrix kernels (copy, swap, scale, multiply-add, index
            // of largest absolute entry) that all updates below go through.
            var lao = CoreImplementations<T0>.LinearAlgebra;

            cint imax = 0;
            cint j = 0;
            cint jb = 0;
            cint jj = 0;
            cint jmax = 0;
            cint jp = 0;
            cint k = 0;
            cint kk = 0;
            cint kkw = 0;
            cint kp = 0;
            cint kstep = 0;
            cint kw = 0;
            var absakk = Operations<T0>.Zero;
            var alpha = Operations<T0>.Zero;
            var colmax = Operations<T0>.Zero;
            var d11 = Operations<T0>.Zero;
            var d21 = Operations<T0>.Zero;
            var d22 = Operations<T0>.Zero;
            var r1 = Operations<T0>.Zero;
            var rowmax = Operations<T0>.Zero;
            var t = Operations<T0>.Zero;

            info = 0;

            // alpha = (1 + √17) / 8 ≈ 0.6404, the Bunch–Kaufman threshold that bounds element
            // growth when choosing between 1-by-1 and 2-by-2 pivots.
            alpha = Operations<T0>.Divide(Operations<T0>.Add(Operations<T0>.One, Operations<T0>.Sqrt(Operations<T0>.FromInt32(17))), Operations<T0>.FromInt32(8));

            if (triangle == MatrixTriangle.Upper)
            {
                // Factor the trailing columns of the upper triangle, using diagonal pivoting.
                k = n - 1;
                // k moves from the last column toward column 0, by 1 or 2 each pass depending on
                // the pivot size.
                while (true)
                {
                    // kw maps column k of a onto a column of work: k = n-1 gives kw = blockSize-1.
                    // Columns kw+1 and beyond of work therefore hold the already factored columns
                    // k+1..n-1.
                    kw = blockSize + k - n;
                    // With n = 10 and blockSize = 4, columns 9, 8 and 7 are factored and the loop
                    // stops at k = 6. This leaves one spare work column, so a 2-by-2 pivot at the
                    // boundary still fits. When blockSize >= n, the loop only stops once k drops
                    // below 0.
                    if ((k <= n - blockSize && blockSize < n) || k + 1 < 1)
                    {
                        break;
                    }
                    // Copy column k to column kw of the work array and update it.
                    lao.Copy(k + 1,
                             a.Column(k),
                             work.Column(kw));
                    // Subtracts the effect of the factored columns k+1..n-1 from rows 0..k of
                    // column k: A(0:k, k+1:n) times row k of their work columns. Nothing is
                    // factored yet when k = n-1.
                    if ((k + 1) < n)
                    {
                        lao.MultiplyAndAddInPlace(TransposeOperation.None,
                                                  (k + 1),
                                                  (n - k) - 1,
                                                  Operations<T0>.Negate(Operations<T0>.One),
                                                  a.From(0, (k + 1)),
                                                  work.RowFrom((k), (kw + 1)),
                                                  Operations<T0>.One,
                                                  work.Column(kw));
                    }

                    // Find the diagonal element and the largest off-diagonal element
                    // in the updated column.
                    kstep = 1;
                    // Only rows 0..k-1 are searched for colmax, because row k is the diagonal.
                    // When k = 0 there is no off-diagonal entry, so colmax is zero.
                    absakk = Operations<T0>.Abs(work[(k), (kw)]);
                    if ((k + 1) > 1)
                    {
                        imax = lao.AbsoluteMaxIndex(k,
                                                    work.Column(kw));
                        colmax = Operations<T0>.Abs(work[imax, kw]);
                    }
                    else
                    {
                        colmax = Operations<T0>.Zero;
                    }

                    // An all-zero column cannot be pivoted. The first such column is reported in
                    // info, and the loop moves on with kp = k without writing column k back into
                    // a. pivots still records kp+1.
                    if (Operations<T0>.EqualTo(Math<T0>.Max(absakk, colmax),
                                               Operations<T0>.Zero))
                    {
                        if (info == 0)
                        {
                            info = k + 1;
                        }
                        kp = k;
                    }
                    else
                    {
                        // First test: if absakk = 1 and colmax = 1.5, then alpha·colmax ≈ 0.96 ≤
                        // 1, so column k itself is a good enough 1-by-1 pivot.
                        if (Operations<T0>.GreaterThanOrEqual(absakk, Operations<T0>.Multiply(alpha, colmax)))
                        {
                            kp = k;
                        }
                        else
                        {
                            // Copy column imax to column kw - 1 of the work array
                            lao.Copy(imax + 1,
                                     a.Column(imax),
                                     work.Column((kw - 1)));
                            lao.Copy((k - imax),
                                     a.RowFrom(imax, (imax + 1)),
                                     work.ColumnFrom((imax + 1), (kw - 1)));
                            // Update column kw - 1
                            if ((k + 1) < n)
                            {
                                // Column kw-1 gets the same update as column kw, using row imax of
                                // the factored work columns.
                                lao.MultiplyAndAddInPlace(TransposeOperation.None,
                                                          (k + 1),
                                                          (n - k) - 1,
                                                          Operations<T0>.Negate(Operations<T0>.One),
                                                          a.From(0, (k + 1)),
                                                          work.RowFrom((imax), (kw + 1)),
                                                          Operations<T0>.One, work.Column((kw - 1)));
                            }
                            // rowmax is the largest off-diagonal magnitude in row/column imax. It
                            // is taken first over rows imax+1..k and then, if imax > 0, over rows
                            // 0..imax-1.
                            jmax = imax + lao.AbsoluteMaxIndex((k - imax), work.ColumnFrom((imax + 1), (kw - 1))) + 1;
                            rowmax = Operations<T0>.Abs(work[jmax, kw - 1]);
                            if ((imax + 1) > 1)
                            {
                                jmax = lao.AbsoluteMaxIndex((imax),
                                                            work.Column((kw - 1)));
                                rowmax = Math<T0>.Max(rowmax,
                                                      Operations<T0>.Abs(work[jmax, kw - 1]));
                            }

                            // Second test: absakk ≥ alpha·colmax²/rowmax. For example, absakk = 1,
                            // colmax = 2 and rowmax = 3 give 0.6404·2·(2/3) ≈ 0.854 ≤ 1, so k is
                            // kept without interchange even though it failed the first test.
                            if (Operations<T0>.GreaterThanOrEqual(absakk, Operations<T0>.Multiply(Operations<T0>.Multiply(alpha, colmax), Operations<T0>.Divide(colmax, rowmax))))
                            {
                                // No interchange
                                kp = k;
                            }
                            else if (Operations<T0>.GreaterThanOrEqual(Operations<T0>.Abs(work[imax, kw - 1]), Operations<T0>.Multiply(alpha, rowmax)))
                            {
                                // Interchange rows and columns k and imax, using a 1-by-1 pivot
                                kp = imax;
                                // The 1-by-1 pivot is now imax, so its updated column replaces
                                // column kw as the one stored and scaled below.
                                lao.Copy(k + 1,
                                         work.Column((kw - 1)),
                                         work.Column(kw));
                            }
                            else
                            {
                                // Interchange rows and columns k-1 and imax, using a 2-by-2 pivot
                                kp = imax;
                                // A 2-by-2 pivot uses columns k-1 and k: row/column imax is
                                // swapped into position k-1, and k then decreases by 2.
                                kstep = 2;
                            }
                        }

                        // Interchange rows and columns
                        kk = k - kstep + 1;
                        // kk is the row exchanged with kp: k for a 1-by-1 pivot, k-1 for a 2-by-2
                        // one. kkw is the matching work column.
                        kkw = blockSize + kk - n;
                        if (kp != kk)
                        {
                            // The symmetric interchange of kk and kp in the unfactored leading
                            // part of a touches three pieces. The single entry at (kp,k) is set
                            // first, then the segment between kp and kk moves from column kk into
                            // row kp, and the part above kp moves from column kk to column kp.
                            a[kp, k] = a[kk, k];
                            lao.Copy((k) - (kp) - 1,
                                     a.ColumnFrom(kp + 1, kk),
                                     a.RowFrom(kp, kp + 1));
                            lao.Copy(kp + 1,
                                     a.Column(kk),
                                     a.Column(kp));
                            // Rows kk and kp are also swapped in the columns from kk on, in both a
                            // and work. This keeps the stored multipliers and the pending trailing
                            // update in the new row order.
                            lao.Swap((n - kk),
                                     a.RowFrom((kk), (kk)),
                                     a.RowFrom((kp), (kk)));
                            lao.Swap((n - kk),
                                     work.RowFrom((kk), (kkw)),
                                     work.RowFrom((kp), (kkw)));
                        }

                        if (kstep == 1)
                        {
                            // Store the 1-by-1 pivot block and scale the column.
                            lao.Copy(k + 1,
                                     work.Column(kw),
                                     a.Column(k));
                            // Scaling the k entries above the diagonal by 1/a[k,k] turns the
                            // updated column into multipliers. The diagonal keeps the pivot value.
                            r1 = Operations<T0>.Divide(Operations<T0>.One, a[k, k]);
                            lao.MultiplyInPlace(k,
                                                r1,
                                                a.Column(k));
                        }
                        else
                        {
                            // Store the 2-by-2 pivot block.
                            if ((k + 1) > 2)
                            {
                                // Compute the multipliers of the 2-by-2 pivot.
                                d21 = work[k - 1, kw];
                                // Let b be the off-diagonal entry of the 2-by-2 block. With d11 =
                                // W(k,k)/b and d22 = W(k-1,k-1)/b, the block's determinant is
                                // b²·(d11·d22 − 1). So t/b times the adjugate terms below applies
                                // the block's inverse to each row of the two columns. This branch
                                // needs k ≥ 2 so that there are rows above the block.
                                d11 = Operations<T0>.Divide(work[(k), (kw)], d21);
                                d22 = Operations<T0>.Divide(work[k - 1, kw - 1], d21);
                                t = Operations<T0>.Divide(Operations<T0>.One, Operations<T0>.Subtract(Operations<T0>.Multiply(d11, d22), Operations<T0>.One));
                                d21 = Operations<T0>.Divide(t, d21);
                                j = 0;
                                while (j <= (k + -2))
                                {
                                    // Row j of the two updated columns is multiplied by the
                                    // inverse of the 2-by-2 pivot block, giving the multipliers
                                    // for columns k-1 and k.
                                    a[j, k - 1] = Operations<T0>.Multiply(d21, Operations<T0>.Subtract(Operations<T0>.Multiply(d11, work[j, kw - 1]), work[j, kw]));
                                    a[j, k] = Operations<T0>.Multiply(d21, Operations<T0>.Subtract(Operations<T0>.Multiply(d22, work[j, kw]), work[j, kw - 1]));
                                    j += 1;
                                }
                            }
                            // The pivot block itself, diagonal entries and their off-diagonal, is
                            // stored in place of the corresponding upper-triangle entries of a.
                            a[k - 1, k - 1] = work[k - 1, kw - 1];
                            a[k - 1, k] = work[k - 1, kw];
                            a[(k), (k)] = work[(k), (kw)];
                        }
                    }

                    if (kstep == 1)
                    {
                        // A positive entry marks a 1-by-1 pivot. A negative value repeated in both
                        // columns of a pair marks a 2-by-2 pivot, which the later loops use to
                        // step over pairs.
                        pivots[(k)] = ((kp) + 1);
                    }
                    else
                    {
                        pivots[k] = -((kp) + 1);
                        pivots[k - 1] = -((kp) + 1);
                    }
                    k -= kstep;
                }

                // Update the rest of the upper triangle in blocks of size blockSize
                // (the last block may be smaller).
                j = (k / blockSize) * blockSize;

                // j goes down through multiples of blockSize from the block that contains column k
                // to 0. For example, k = 6 and blockSize = 4 give j = 4 and then j = 0.
                while (-(blockSize) > 0 ? j <= 0 : j >= 0)
                {
                    var buf = a.Row(j);
                    // jb is clipped so the top block ends at column k: with j = 4 and k = 6, jb =
                    // 3.
                    jb = Math.Min(blockSize, k - j + 1);
                    jj = j;
                    // Each column jj of the diagonal block is updated only in rows j..jj (jj-j+1
                    // entries), so only the upper triangle inside the block is touched.
                    while (jj < j + jb)
                    {
                        lao.MultiplyAndAddInPlace(TransposeOperation.None,
                                                  jj - j + 1,
                                                  (n - (k)) - 1,
                                                  Operations<T0>.Negate(Operations<T0>.One),
                                                  a.From(j, (k + 1)),
                                                  work.RowFrom((jj), (kw + 1)),
                                                  Operations<T0>.One,
                                                  buf.From(jj, 1));
                        jj += 1;
                    }

                    // The rectangular part above the diagonal block, rows 0..j-1 and columns
                    // j..j+jb-1, gets a single matrix product. It subtracts A(0:j, k+1:n) times
                    // the transpose of the matching work rows; it is empty when j = 0.
                    lao.MultiplyAndAddInPlace(TransposeOperation.None,
                                              TransposeOperation.Transpose,
                                              j,
                                              jb,
                                              n - k - 1,
                                              Operations<T0>.Negate(Operations<T0>.One),
                                              a.From(0, (k + 1)),
                                              work.From(j, (kw + 1)),
                                              Operations<T0>.One,
                                              a.From(0, j));
                    j -= blockSize;
                }

                // Partially undo the interchanges in the columns that were updated.
                j = k + 1;
                // Walks the factored columns from k+1 upward. For a 2-by-2 pair, j advances past
                // both columns and jp is decoded from the negative entry. The recorded rows are
                // then swapped in the columns to the right of the current pivot.
                do
                {
                    jj = j;
                    jp = pivots[j] - 1;
                    if ((jp + 1) < 0)
                    {
                        jp = (-((jp + 1)) - 1);
                        j += 1;
                    }

                    j += 1;
                    if (jp != jj &&
                        j < n)
                    {
                        // Interchange rows jj and jp
                        lao.Swap((n) - (j),
                                 a.RowFrom(jp, j),
                                 a.RowFrom(jj, j));
                    }
                } while (j < n);
                // This is the number of columns handled, counted from the end. For n = 10 stopping
                // at k = 6, that is 3, or blockSize when a final 2-by-2 pivot crosses the
                // boundary.
                columnsFactored = (((n) - k) - 1);
                return;
            }
            // The lower branch mirrors the upper one. Columns are factored from 0 upward, and work
            // column k corresponds directly to column k of a.
            k = 0;

            // Factor the leading columns of the lower triangle, using diagonal pivoting.
            while (true)
            {
                // With n = 10 and blockSize = 4, columns 0..2 are factored and the loop stops at k
                // = 3. A 2-by-2 pivot at k = 2 carries it to k = 4. With blockSize >= n, it runs
                // until k reaches n.
                if ((k + 1 >= blockSize && blockSize < n) || k + 1 > n)
                {
                    break;
                }
                // Copy column k to column k of the work array and update it.
                lao.Copy(n - k,
                         a.ColumnFrom(k, k),
                         work.ColumnFrom(k, k));
                // Rows k..n-1 of column k are reduced by A(k:n, 0:k) times row k of the work
                // columns that have already been factored.
                lao.MultiplyAndAddInPlace(TransposeOperation.None,
                                          (n - k),
                                          k,
                                          Operations<T0>.Negate(Operations<T0>.One),
                                          a.From(k, 0),
                                          work.Row(k),
                                          Operations<T0>.One,
                                          work.ColumnFrom(k, k));

                // Find the diagonal element and the largest off-diagonal element
                // in the updated column.
                kstep = 1;
                absakk = Operations<T0>.Abs(work[k, k]);
                if ((k + 1) < n)
                {
                    // The search covers rows k+1..n-1, and the offset k+1 turns the returned
                    // position into a row index of the matrix.
                    imax = (k + lao.AbsoluteMaxIndex((n - k) - 1,
                                                     work.ColumnFrom(k + 1, k))) + 1;
                    colmax = Operations<T0>.Abs(work[imax, k]);
                }
                else
                {
                    colmax = Operations<T0>.Zero;
                }

                if (Operations<T0>.EqualTo(Math<T0>.Max(absakk, colmax),
                                           Operations<T0>.Zero))
                {
                    if (info == 0)
                    {
                        info = k + 1;
                    }
                    kp = k;
                }
                else
                {
                    if (Operations<T0>.GreaterThanOrEqual(absakk, Operations<T0>.Multiply(alpha, colmax)))
                    {
                        kp = k;
                    }
                    else
                    {
                        // Copy column imax to column k + 1 of the work array.
                        lao.Copy((imax) - (k),
                                 a.RowFrom(imax, k),
                                 work.ColumnFrom(k, k + 1));
                        lao.Copy((n) - (imax),
                                 a.ColumnFrom(imax, imax),
                                 work.ColumnFrom(imax, k + 1));
                        // Update column k + 1.
                        lao.MultiplyAndAddInPlace(TransposeOperation.None,
                                                  (n) - (k),
                                                  (k),
                                                  Operations<T0>.Negate(Operations<T0>.One),
                                                  a.From(k, 0),
                                                  work.Row(imax),
                                                  Operations<T0>.One,
                                                  work.ColumnFrom(k, k + 1));
                        // rowmax covers rows k..imax-1 and then rows imax+1..n-1 of the assembled
                        // column. This excludes the diagonal entry at imax.
                        jmax = k + lao.AbsoluteMaxIndex((imax) - (k),
                                                        work.ColumnFrom(k, k + 1));
                        rowmax = Operations<T0>.Abs(work[jmax, k + 1]);
                        if ((imax + 1) < n)
                        {
                            jmax = imax + lao.AbsoluteMaxIndex((n - imax) - 1,
                                                               work.ColumnFrom(imax + 1, k + 1)) + 1;
                            rowmax = Math<T0>.Max(rowmax,
                                                  Operations<T0>.Abs(work[jmax, k + 1]));
                        }

                        if (Operations<T0>.GreaterThanOrEqual(absakk, Operations<T0>.Multiply(Operations<T0>.Multiply(alpha, colmax), Operations<T0>.Divide(colmax, rowmax))))
                        {
                            // No interchange.
                            kp = k;
                        }
                        else if (Operations<T0>.GreaterThanOrEqual(Operations<T0>.Abs(work[imax, k + 1]), Operations<T0>.Multiply(alpha, rowmax)))
                        {
                            // Interchange rows and columns k and imax, using a 1-by-1 pivot.
                            kp = imax;
                            // The 1-by-1 pivot becomes imax, so its updated column replaces column
                            // k in work.
                            lao.Copy(n - k,
                                     work.ColumnFrom(k, k + 1),
                                     work.ColumnFrom(k, k));
                        }
                        else
                        {
                            // Interchange rows and columns k+1 and imax, using a 2-by-2 pivot.
                            kp = imax;
                            kstep = 2;
                        }
                    }

                    // Interchange rows and columns.
                    kk = k + kstep - 1;
                    // kk is k for a 1-by-1 pivot and k+1 for a 2-by-2 one.
                    if (kp != kk)
                    {
                        a[kp, k] = a[kk, k];
                        lao.Copy((kp) - (k) - 1,
                                 a.ColumnFrom(k + 1, kk),
                                 a.RowFrom(kp, k + 1));
                        lao.Copy((n) - (kp),
                                 a.ColumnFrom(kp, kk),
                                 a.ColumnFrom(kp, kp));
                        // Rows kk and kp are swapped in columns 0..kk of a and work. These are the
                        // factored columns to the left, plus the current pivot columns.
                        lao.Swap(kk + 1,
                                 a.Row(kk),
                                 a.Row(kp));
                        lao.Swap(kk + 1,
                                 work.Row(kk),
                                 work.Row(kp));
                    }

                    if (kstep == 1)
                    {
                        // Store the 1-by-1 pivot block and scale the column.
                        lao.Copy((n) - (k),
                                 work.ColumnFrom(k, k),
                                 a.ColumnFrom(k, k));
                        // The last column has nothing below the diagonal, so there is no scaling
                        // when k = n-1.
                        if ((k + 1) < n)
                        {
                            r1 = Operations<T0>.Divide(Operations<T0>.One, a[k, k]);
                            lao.MultiplyInPlace((n - k) - 1,
                                                r1,
                                                a.ColumnFrom(k + 1, k));
                        }
                    }
                    else
                    {
                        // Store the 2-by-2 pivot block.
                        if ((k + 1) < (n - 1))
                        {
                            // Compute the multipliers of the 2-by-2 pivot.
                            d21 = work[k + 1, k];
                            d11 = Operations<T0>.Divide(work[k + 1, k + 1], d21);
                            d22 = Operations<T0>.Divide(work[k, k], d21);
                            t = Operations<T0>.Divide(Operations<T0>.One, Operations<T0>.Subtract(Operations<T0>.Multiply(d11, d22), Operations<T0>.One));
                            d21 = Operations<T0>.Divide(t, d21);
                            j = k + 2;
                            while (j < n)
                            {
                                a[j, k] = Operations<T0>.Multiply(d21, Operations<T0>.Subtract(Operations<T0>.Multiply(d11, work[j, k]), work[j, k + 1]));
                                a[j, k + 1] = Operations<T0>.Multiply(d21, Operations<T0>.Subtract(Operations<T0>.Multiply(d22, work[j, k + 1]), work[j, k]));
                                j += 1;
                            }
                        }
                        // The 2-by-2 pivot block is stored in the lower-triangle positions (k,k),
                        // (k+1,k) and (k+1,k+1).
                        a[k, k] = work[k, k];
                        a[k + 1, k] = work[k + 1, k];
                        a[k + 1, k + 1] = work[k + 1, k + 1];
                    }
                }

                if (kstep == 1)
                {
                    pivots[(k)] = ((kp) + 1);
                }
                else
                {
                    pivots[k] = -((kp) + 1);
                    pivots[k + 1] = -((kp) + 1);
                }
                // k ends one or two past blockSize-1. That final k becomes columnsFactored.
                k += kstep;
            }

            // Update the rest of the lower triangle in blocks of size blockSize
            // (the last block may be smaller).
            j = k;
            // Blocks start at k and move down in steps of blockSize. For n = 10, k = 3 and
            // blockSize = 4, the blocks are columns 3..6 and 7..9.
            while (blockSize > 0 ? j <= n - 1 : j >= n - 1)
            {
                // The last block is clipped to n - j columns, which is 3 in that example.
                jb = Math.Min(blockSize, n - j);
                jj = j;
                while (jj < j + jb)
                {
                    // Column jj of the diagonal block is updated in rows jj..j+jb-1 only, keeping
                    // within the lower triangle.
                    lao.MultiplyAndAddInPlace(TransposeOperation.None,
                                              j + jb - jj,
                                              k,
                                              Operations<T0>.Negate(Operations<T0>.One),
                                              a.From(jj, 0),
                                              work.Row(jj),
                                              Operations<T0>.One,
                                              a.ColumnFrom(jj, jj));
                    jj += 1;
                }

                // The part below the diagonal block is updated with one matrix product against the
                // transposed work rows of this block. It is skipped for the final block.
                if ((j + jb) < n)
                {
                    lao.MultiplyAndAddInPlace(TransposeOperation.None,
                                              TransposeOperation.Transpose,
                                              n - j - jb,
                                              jb,
                                              k,
                                              Operations<T0>.Negate(Operations<T0>.One),
                                              a.From(j + jb, 0),
                                              work.From(j, 0),
                                              Operations<T0>.One,
                                              a.From(j + jb, j));
                }
                j += blockSize;
            }

            // Partially undo the interchanges in the columns that were updated.
            j = k - 1;
            // Walks the factored pivots backwards from column k-1, stepping over both members of a
            // 2-by-2 pair. The recorded rows are swapped in the columns to the left of the current
            // pivot, columns 0..j.
            do
            {
                jj = j;
                jp = pivots[j] - 1;
                if ((jp + 1) < 0)
                {
                    jp = (-((jp + 1)) - 1);
                    j -= 1;
                }

                j -= 1;
                if (jp != jj &&
                    (j + 1) >= 1)
                {
                    // Interchange rows jj and jp.
                    lao.Swap(j + 1,
                             a.Row(jp),
                             a.Row(jj));
                }
            } while ((j + 1) >= 1);
            columnsFactored = k;
        }

        /// <summary>
        /// Returns zero for n = 0 and for a norm kind not handled below. The one and infinity norms
        /// share a branch because a symmetric matrix has equal row and column sums. The upper
        /// one/infinity path writes n entries of work before reading them, and the lower path adds
        /// into work as it goes.
        /// </summary>
        public static T0 O(MatrixNorm norm,
                            MatrixTriangle triangle,
                            cint n,
                            Array2D<T0> a,
                            Array1D<T0> work)
        {
            var absa = Operations<T0>.Zero;
            cint j = 0;
            cint i = 0;
            var scale = Operations<T0>.Zero;
            var sum = Operations<T0>.Zero;
            var value = Operations<T0>.Zero;

            // The leading dimension is needed only to step along the diagonal with stride lda+1 in
            // the Frobenius branch.
            var lda = a.LeadingDimension;
            if (n == 0)
            {
                value = Operations<T0>.Zero;
            }
            else if (norm == MatrixNorm.MaxAbsNorm)
            {
                value = Operations<T0>.Zero;
                if (triangle == MatrixTriangle.Upper)
                {
                    j = 0;
                    while (j < n)
                    {
                        var column = a.Column(j);
                        for (i = 0; i <= j; i++)
                        {
                            sum = Operations<T0>.Abs(column[i]);
                            // value is replaced when the entry is larger, or when the one-argument
                            // O overload returns true for it; otherwise the entry is skipped.
                            if (!Operations<T0>.LessThan(value, sum))
                            {
                                if (!VE<T0>.O(sum))
                                {
                                    continue;
                                }
                            }
                            value = sum;
                        }
                        j += 1;
                    }
                }
                else
                {
                    j = 0;
                    while (j < n)
                    {
                        var column = a.Column(j);
                        for (i = j; i < n; i++)
                        {
                            sum = Operations<T0>.Abs(column[i]);
                            if (!Operations<T0>.LessThan(value, sum))
                            {
                                if (!VE<T0>.O(sum))
                                { continue; }
                            }
                            value = sum;
                        }
                        j += 1;
                    }
                }
            }
            else if (norm == MatrixNorm.InfinityNorm || norm == MatrixNorm.OneNorm)
            {
                value = Operations<T0>.Zero;
                if (triangle == MatrixTriangle.Upper)
                {
                    j = 0;
                    while (j < n)
                    {
                        var column = a.Column(j);
                        sum = Operations<T0>.Zero;
                        i = 0;
                        while (i < j)
                        {
                            absa = Operations<T0>.Abs(column[i]);
                            sum = Operations<T0>.Add(sum, absa);
                            work[i] = Operations<T0>.Add(work[i], absa);
                            i += 1;
                        }
                        // Column j contributes its above-diagonal entries to row j's total in sum,
                        // and to rows i < j through work[i]. work[j] is assigned before any later
                        // column adds to it. For [[1,-3],[-3,2]], work ends as {4, 5}, so the norm
                        // is 5.
                        work[j] = Operations<T0>.Add(sum, Operations<T0>.Abs(a[j, j]));
                        j += 1;
                    }
                    for (i = 0; i < n; i++)
                    {
                        sum = work[i];
                        if (!Operations<T0>.LessThan(value, sum))
                        {
                            if (!VE<T0>.O(sum)) { continue; }
                        }
                        value = sum;
                    }
                }
                else
                {
                    TIB.O<T0>(n,
                              Operations<T0>.Zero, work);
                    j = 0;
                    while (j < n)
                    {
                        var column = a.Column(j);
                        // work[j] already holds the entries of row j to the left of the diagonal,
                        // added by earlier columns. Adding the diagonal and the entries below it
                        // completes row j's total, so it can be compared right away.
                        sum = Operations<T0>.Add(work[j],
                                                 Operations<T0>.Abs(a[j, j]));
                        i = j + 1;
                        while (i < n)
                        {
                            absa = Operations<T0>.Abs(column[i]);
                            sum = Operations<T0>.Add(
                                sum,
                                absa);
                            work[i] = Operations<T0>.Add(
                                work[i],
                                absa);
                            i += 1;
                        }
                        if (Operations<T0>.LessThan(value, sum) || VE<T0>.O(sum))
                        {
                            value = sum;
                        }
                        j += 1;
                    }
                }
            }
            else if (norm == MatrixNorm.FrobeniusNorm)
            {
                // The passes feed the strictly off-diagonal entries of the stored triangle into
                // scale and sum. The upper triangle uses rows 0..j-1 of columns 1..n-1, and the
                // lower triangle uses rows j+1..n-1 of columns 0..n-2.
                scale = Operations<T0>.Zero;
                sum = Operations<T0>.One;
                if (triangle == MatrixTriangle.Upper)
                {
                    j = 1;
                    while (j < n)
                    {
                        VE<T0>.V(j,
                                  a.Column(j),
                                  ref scale,
                                  ref sum);
                        j += 1;
                    }
                }
                else
                {
                    j = 0;
                    while (j <= n - 2)
                    {
                        VE<T0>.V(n - j - 1,
                                  a.ColumnFrom(j + 1, j),
                                  ref scale,
                                  ref sum);
                        j++;
                    }
                }
                // sum is doubled because each stored off-diagonal entry appears twice in the full
                // symmetric matrix. This happens before the diagonal is added, so diagonal entries
                // count once.
                sum = Operations<T0>.Multiply(Operations<T0>.FromInt32(2), sum);
                // A stride of lda+1 starting at (0,0) visits the n diagonal entries.
                VE<T0>.V(n,
                          a.VectorFrom(0, 0, lda + 1),
                          ref scale,
                          ref sum);
                // The norm is formed as scale times the square root of the accumulated sum.
                value = Operations<T0>.Multiply(scale, Operations<T0>.Sqrt(sum));
            }
            return value;
        }
    }
}
