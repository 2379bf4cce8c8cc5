using System;
using System.Diagnostics.CodeAnalysis;

using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    partial class HY
    {
        /// <summary>
        /// Implements the DLASYF routine: partial factorization of a symmetric
        /// matrix using the Bunch-Kaufman diagonal pivoting method.
        /// </summary>
        /// <param name="uplo">
        /// Specifies whether the upper or lower triangle of <paramref name="a"/> is stored.
        /// </param>
        /// <param name="n">
        /// The order of the matrix <paramref name="a"/>.
        /// </param>
        /// <param name="nb">
        /// The maximum number of columns to factor.
        /// </param>
        /// <param name="kb">
        /// The number of columns that were actually factored.
        /// </param>
        /// <param name="a">
        /// The symmetric matrix on entry; the partial factorization on exit.
        /// </param>
        /// <param name="ipiv">
        /// The interchanges and the block structure of the diagonal blocks.
        /// </param>
        /// <param name="work">
        /// Workspace provided by the caller.
        /// </param>
        /// <param name="info">
        /// Zero, or the one-based index of the first exactly zero diagonal block.
        /// </param>
        public static void V(MatrixTriangle uplo, int n, int nb, out int kb,
            Array2D<double> a, Array1D<int> ipiv, Array2D<double> work, out int info)
        {
            kb = 0; info = 0;

            var ops = CoreImplementations<double>.FullLinearAlgebra;

            int imax = 0;
            int j;
            int jb;
            int jj;
            int jp;
            int jmax;
            int k;
            int kk;
            int kkw;
            int kp;
            int kstep;
            int kw;
            double absakk;
            double alpha;
            double colmax;
            double rowmax;
            double d11;
            double d21;
            double d22;
            double r1;
            double t;

            info = 0;
            // The constant used to choose between 1 x 1 and 2 x 2 pivots.
            alpha = (1d + System.Math.Sqrt(17d)) / 8d;
            if (uplo == MatrixTriangle.Upper)
            {
                #region Upper case
                // Factor the trailing columns, using the upper triangle,
                // and update the corresponding columns of the workspace.

                k = n - 1;
                while (true)
                {
                    kw = nb + k - n;
                    // Stop once about nb columns are done and columns remain to the left, or once
                    // column 0 is done. With nb >= n the whole matrix is factored here, so kb = n.
                    if (k <= n - nb && nb < n || k + 1 < 1)
                        break;

                    // Copy column K of A to column KW of the workspace and update it.
                    ops.Copy(k + 1, a.Column(k), work.Column(kw));

                    // Subtract the contribution of the columns already factored in this panel
                    // (k+1..n-1). The pending rank update for A is kept in the workspace instead
                    // of being applied to A directly.
                    if (k + 1 < n)
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, k + 1, n - k - 1,
                            -1.0d, a.From(0, k + 1), work.RowFrom(k, kw + 1), 1.0d,
                            work.Column(kw));

                    kstep = 1;
                    absakk = System.Math.Abs(work[k, kw]);
                    // Only rows 0..k-1 lie above the diagonal, so for k = 0 there is no
                    // off-diagonal entry and colmax is zero.
                    if (k + 1 > 1)
                    {
                        imax = ops.AbsoluteMaxIndex(k, work.Column(kw));
                        colmax = System.Math.Abs(work[imax, kw]);
                    }
                    else
                    {
                        colmax = 0d;
                    }
                    // A zero column is recorded in info but does not stop the factorization. kp =
                    // k leaves it in place as a 1 x 1 block with no interchange and no scaling.
                    if (System.Math.Max(absakk, colmax) == 0.0d)
                    {
                        // Column K is zero: record it and continue.
                        if (info == 0)
                            info = k + 1;
                        kp = k;
                    }
                    else
                    {
                        // alpha is about 0.6404 ((1 + 4.1231) / 8). A 1 x 1 pivot at k is accepted
                        // when its size is at least that fraction of the largest entry below it in
                        // the column. This bounds element growth.
                        if (absakk >= alpha * colmax)
                        {
                            // No interchange, use a 1 x 1 pivot block.
                            kp = k;
                        }
                        else
                        {
                            // Copy column IMAX to column KW-1 of the workspace and update it.
                            ops.Copy(imax + 1, a.Column(imax), work.Column(kw - 1));
                            // Row imax beyond the diagonal comes from row imax of the upper
                            // triangle. Symmetry gives the rest of column imax, so the full
                            // updated column is built in work column kw-1.
                            ops.Copy(k - imax, a.RowFrom(imax, imax + 1), work.ColumnFrom(imax + 1, kw - 1));

                            if (k + 1 < n)
                                ops.MultiplyAndAddInPlace(TransposeOperation.None, k + 1, n - k - 1,
                                    -1.0d, a.From(0, k + 1), work.RowFrom(imax, kw + 1), 1.0d,
                                    work.Column(kw - 1));

                            // rowmax is the largest off-diagonal entry of row/column imax,
                            // excluding the diagonal entry at imax. Both the part below imax and
                            // the part above it are scanned.
                            jmax = imax + ops.AbsoluteMaxIndex(k - imax, work.ColumnFrom(imax + 1, kw - 1)) + 1;
                            rowmax = System.Math.Abs(work[jmax, kw - 1]);
                            if (imax + 1 > 1)
                            {
                                jmax = ops.AbsoluteMaxIndex(imax, work.Column(kw - 1));
                                rowmax = System.Math.Max(rowmax, System.Math.Abs(work[jmax, kw - 1]));
                            }

                            // This is the second Bunch-Kaufman test: |a_kk| * rowmax >= alpha *
                            // colmax^2. It is written as a product of ratios. rowmax >= colmax
                            // here, because the entry at k belongs to column imax.
                            if (absakk >= alpha * colmax * (colmax / rowmax))
                            {
                                // No interchange, use a 1 x 1 pivot block.
                                kp = k;
                            }
                            else if (System.Math.Abs(work[imax, kw - 1]) >= alpha * rowmax)
                            {
                                // Interchange rows and columns K and IMAX,
                                // use a 1 x 1 pivot block.
                                kp = imax;
                                // The pivot column becomes column imax. Its updated values replace
                                // column kw so that the 1 x 1 store below uses them.
                                ops.Copy(k + 1, work.Column(kw - 1), work.Column(kw));
                            }
                            else
                            {
                                // Interchange rows and columns K-1 and IMAX,
                                // use a 2 x 2 pivot block.
                                kp = imax;
                                kstep = 2;
                            }
                        }

                        // kk is the column that receives the pivot: k for a 1 x 1 block, and k-1
                        // for a 2 x 2 block. In the 2 x 2 case the pivot row pairs with k.
                        kk = k - kstep + 1;
                        kkw = nb + kk - n;
                        if (kp != kk)
                        {
                            // Interchange rows and columns KP and KK.
                            a[kp, k] = a[kk, k];
                            // The swap within the upper triangle needs the segment between kp and
                            // kk transposed: column kk's part becomes row kp's part. a[kp,k] was
                            // already moved separately above.
                            ops.Copy(k - kp - 1, a.ColumnFrom(kp + 1, kk), a.RowFrom(kp, kp + 1));
                            ops.Copy(kp + 1, a.Column(kk), a.Column(kp));
                            // The already factored columns to the right of kk, and the matching
                            // workspace rows, must be permuted too. This keeps later updates
                            // consistent with the interchange.
                            ops.Swap(n - kk, a.RowFrom(kk, kk), a.RowFrom(kp, kk));
                            ops.Swap(n - kk, work.RowFrom(kk, kkw), work.RowFrom(kp, kkw));
                        }
                        if (kstep == 1)
                        {
                            // Store the 1 x 1 block and scale the column.
                            ops.Copy(k + 1, work.Column(kw), a.Column(k));
                            // A 1 x 1 block whose pivot is zero divides by zero here. That only
                            // happens for a zero column that passed the earlier check, and there k
                            // + 1 > 1 still scales the column.
                            r1 = 1.0d / a[k, k];
                            ops.MultiplyInPlace(k, r1, a.Column(k));
                        }
                        else
                        {
                            // Store the 2 x 2 block and the multipliers.
                            if (k + 1 > 2)
                            {
                                d21 = work[k - 1, kw];
                                // The 2 x 2 block [d11 d21; d21 d22] is inverted in scaled form,
                                // with each element divided by d21 to avoid overflow. The
                                // multipliers are then W * inv(D).
                                d11 = work[k, kw] / d21;
                                d22 = work[k - 1, kw - 1] / d21;
                                // The determinant of the scaled block is d11*d22 - 1. The pivot
                                // tests guarantee it is nonzero for a 2 x 2 choice.
                                t = 1.0d / (d11 * d22 - 1.0d);
                                d21 = t / d21;
                                for (j = 0; j <= k - 2; j++)
                                {
                                    a[j, k - 1] = d21 * (d11 * work[j, kw - 1] - work[j, kw]);
                                    a[j, k] = d21 * (d22 * work[j, kw] - work[j, kw - 1]);
                                }
                            }
                            a[k - 1, k - 1] = work[k - 1, kw - 1];
                            a[k - 1, k] = work[k - 1, kw];
                            a[k, k] = work[k, kw];
                        }
                    }

                    // ipiv is one-based. A positive value means a 1 x 1 block. Both columns of a 2
                    // x 2 block get the same negative value, -(kp+1). Readers of ipiv depend on
                    // this encoding.
                    if (kstep == 1)
                        ipiv[k] = kp + 1;
                    else
                    {
                        ipiv[k] = -(kp + 1);
                        ipiv[k - 1] = -(kp + 1);
                    }

                    k = k - kstep;
                }

                // Update the upper triangle of the leading block in blocks.
                for (j = k / nb * nb; -nb > 0 ? j <= 0 : j >= 0; j -= nb)
                {
                    // j is stepped down in multiples of nb. The first block may be partial: for
                    // example, with k = 9 and nb = 4, the blocks start at 8, 4, 0, and the first
                    // has jb = 2.
                    jb = System.Math.Min(nb, k - j + 1);

                    for (jj = j; jj < j + jb; jj++)
                    {
                        // Update the diagonal block column by column, touching only rows j..jj so
                        // that the lower half of the block is never written.
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, jj - j + 1,
                            n - k - 1, -1.0d, a.From(j, k + 1), work.RowFrom(jj, kw + 1),
                            1.0d, a.ColumnFrom(j, jj));
                    }
                    // Rows above the block, 0..j-1, get a single rank update from the panel. This
                    // is skipped in effect when j = 0.
                    ops.MultiplyAndAddInPlace(TransposeOperation.None,
                        TransposeOperation.Transpose, j, jb, n - k - 1, -1.0d,
                        a.From(0, k + 1), work.From(j, kw + 1), 1.0d, a.From(0, j));
                }

                // Put the trailing columns back in their factored order.
                j = k + 1;
                do
                {
                    jj = j;
                    // This walk undoes the row interchanges only for columns to the right of each
                    // pivot position, in the order they were factored. A 2 x 2 pivot consumes two
                    // entries of ipiv.
                    jp = ipiv[j] - 1;
                    if (jp + 1 < 0)
                    {
                        jp = -(jp + 1) - 1;
                        j++;
                    }
                    j++;
                    if (jp != jj && j < n)
                    {
                        ops.Swap(n - j, a.RowFrom(jp, j), a.RowFrom(jj, j));
                    }
                } while (j < n);

                // The number of columns factored is n-1-k, where k is the last unfactored column
                // or -1.
                kb = n - k - 1;

                #endregion
            }
            else
            {
                #region Lower case

                // Factor the leading columns, using the lower triangle,
                // and update the corresponding columns of the workspace.

                k = 0;
                while (true)
                {
                    // Stop once about nb columns are done and columns remain below, or once every
                    // column is done. A 2 x 2 pivot can make kb equal to nb-1 or nb.
                    if (k + 1 >= nb && nb < n || k + 1 > n)
                        break;

                    // Copy column K of A to column K of the workspace and update it.
                    ops.Copy(n - k, a.ColumnFrom(k, k), work.ColumnFrom(k, k));

                    // Apply the pending update from columns 0..k-1, kept in the workspace, to the
                    // current column.
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, n - k, k, -1.0d,
                        a.From(k, 0), work.Row(k), 1.0d, work.ColumnFrom(k, k));

                    kstep = 1;
                    absakk = System.Math.Abs(work[k, k]);
                    if (k + 1 < n)
                    {
                        // imax is an absolute row index below the diagonal. AbsoluteMaxIndex is
                        // relative to the slice start, k+1.
                        imax = k + ops.AbsoluteMaxIndex(n - k - 1, work.ColumnFrom(k + 1, k)) + 1;
                        colmax = System.Math.Abs(work[imax, k]);
                    }
                    else
                    {
                        colmax = 0d;
                    }
                    if (System.Math.Max(absakk, colmax) == 0.0d)
                    {
                        // Column K is zero: record it and continue.
                        if (info == 0)
                            info = k + 1;
                        kp = k;
                    }
                    else
                    {
                        if (absakk >= alpha * colmax)
                        {
                            // No interchange, use a 1 x 1 pivot block.
                            kp = k;
                        }
                        else
                        {
                            // Copy column IMAX to column K+1 of the workspace and update it.
                            ops.Copy(imax - k, a.RowFrom(imax, k), work.ColumnFrom(k, k + 1));
                            ops.Copy(n - imax, a.ColumnFrom(imax, imax), work.ColumnFrom(imax, k + 1));

                            ops.MultiplyAndAddInPlace(TransposeOperation.None, n - k, k, -1.0d,
                                a.From(k, 0), work.Row(imax), 1.0d, work.ColumnFrom(k, k + 1));

                            // This scan covers k..imax-1. The entry at imax is the diagonal and is
                            // excluded from rowmax, and rows after it are scanned next.
                            jmax = k + ops.AbsoluteMaxIndex(imax - k, work.ColumnFrom(k, k + 1));
                            rowmax = System.Math.Abs(work[jmax, k + 1]);

                            if (imax + 1 < n)
                            {
                                jmax = imax + ops.AbsoluteMaxIndex(n - imax - 1, work.ColumnFrom(imax + 1, k + 1)) + 1;
                                rowmax = System.Math.Max(rowmax, System.Math.Abs(work[jmax, k + 1]));
                            }

                            if (absakk >= alpha * colmax * (colmax / rowmax))
                            {
                                // No interchange, use a 1 x 1 pivot block.
                                kp = k;
                            }
                            else if (System.Math.Abs(work[imax, k + 1]) >= alpha * rowmax)
                            {
                                // Interchange rows and columns K and IMAX,
                                // use a 1 x 1 pivot block.
                                kp = imax;
                                ops.Copy(n - k, work.ColumnFrom(k, k + 1), work.ColumnFrom(k, k));
                            }
                            else
                            {
                                // Interchange rows and columns K+1 and IMAX,
                                // use a 2 x 2 pivot block.
                                kp = imax;
                                kstep = 2;
                            }
                        }

                        kk = k + kstep - 1;
                        if (kp != kk)
                        {
                            // Interchange rows and columns KP and KK.
                            a[kp, k] = a[kk, k];
                            // Mirror of the upper case: the segment between kk and kp is
                            // transposed into row kp, and the already factored left parts of rows
                            // kk and kp are swapped.
                            ops.Copy(kp - k - 1, a.ColumnFrom(k + 1, kk), a.RowFrom(kp, k + 1));
                            ops.Copy(n - kp, a.ColumnFrom(kp, kk), a.ColumnFrom(kp, kp));
                            ops.Swap(kk + 1, a.Row(kk), a.Row(kp));
                            ops.Swap(kk + 1, work.Row(kk), work.Row(kp));
                        }
                        if (kstep == 1)
                        {
                            // Store the 1 x 1 block and scale the column.
                            ops.Copy(n - k, work.ColumnFrom(k, k), a.ColumnFrom(k, k));
                            // The last column has no entries below the diagonal, so nothing is
                            // scaled. This also avoids dividing by a zero pivot there.
                            if (k + 1 < n)
                            {
                                r1 = 1.0d / a[k, k];

                                ops.MultiplyInPlace(n - k - 1, r1, a.ColumnFrom(k + 1, k));
                            }
                        }
                        else
                        {
                            // Store the 2 x 2 block and the multipliers.
                            if (k + 1 < n - 1)
                            {
                                d21 = work[k + 1, k];
                                d11 = work[k + 1, k + 1] / d21;
                                d22 = work[k, k] / d21;
                                t = 1.0d / (d11 * d22 - 1.0d);
                                d21 = t / d21;
                                for (j = k + 2; j < n; j++)
                                {
                                    a[j, k] = d21 * (d11 * work[j, k] - work[j, k + 1]);
                                    a[j, k + 1] = d21 * (d22 * work[j, k + 1] - work[j, k]);
                                }
                            }
                            a[k, k] = work[k, k];
                            a[k + 1, k] = work[k + 1, k];
                            a[k + 1, k + 1] = work[k + 1, k + 1];
                        }
                    }

                    if (kstep == 1)
                    {
                        ipiv[k] = kp + 1;
                    }
                    else
                    {
                        ipiv[k] = -(kp + 1);
                        ipiv[k + 1] = -(kp + 1);
                    }

                    k = k + kstep;
                }

                // Update the lower triangle of the trailing block in blocks.
                for (j = k; nb > 0 ? j <= n - 1 : j >= n - 1; j += nb)
                {
                    jb = System.Math.Min(nb, n - j);
                    for (jj = j; jj < j + jb; jj++)
                    {
                        // Update only the lower part of each diagonal block column, rows
                        // jj..j+jb-1.
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, j + jb - jj, k,
                            -1.0d, a.From(jj, 0), work.Row(jj), 1.0d, a.ColumnFrom(jj, jj));
                    }

                    if (j + jb < n)
                    {
                        ops.MultiplyAndAddInPlace(TransposeOperation.None,
                            TransposeOperation.Transpose, n - j - jb, jb, k, -1.0d,
                            a.From(j + jb, 0), work.From(j, 0), 1.0d, a.From(j + jb, j));
                    }
                }

                // Put the leading columns back in their factored order.
                j = k - 1;
                do
                {
                    jj = j;
                    // Undo the interchanges for the columns to the left of each pivot. Two ipiv
                    // entries are skipped for a 2 x 2 block.
                    jp = ipiv[j] - 1;
                    if (jp + 1 < 0)
                    {
                        jp = -(jp + 1) - 1;
                        j--;
                    }
                    j--;
                    if (jp != jj && j + 1 >= 1)
                    {
                        ops.Swap(j + 1, a.Row(jp), a.Row(jj));
                    }
                } while (j + 1 >= 1);
                // k is the first unfactored column, so it equals the count of factored columns.
                kb = k;
                #endregion
            }
        }

        /// <summary>
        /// Computes a norm of a symmetric matrix stored in one triangle.
        /// </summary>
        /// <param name="norm">The norm to compute.</param>
        /// <param name="uplo">The triangle of <paramref name="a"/> that is stored.</param>
        /// <param name="n">The order of the matrix.</param>
        /// <param name="a">The matrix.</param>
        /// <param name="work">Workspace provided by the caller.</param>
        /// <returns>The value of the norm.</returns>
        public static double O(MatrixNorm norm, MatrixTriangle uplo, int n,
            Array2D<double> a, Array1D<double> work)
        {
            double result = 0;
            int i;
            int j;
            double absa;
            double scale;
            double sum;
            double value = 0d;
            int lda;

            lda = a.LeadingDimension;

            if (n == 0)
            {
                value = 0.0d;
            }
            else if (norm == MatrixNorm.Maximum)
            {
                // Find max(abs(A(i,j)))
                value = 0.0d;
                if (uplo == MatrixTriangle.Upper)
                    for (j = 0; j < n; j++)
                    {
                        var column = a.Column(j);

                        for (i = 0; i <= j; i++)
                        {
                            sum = System.Math.Abs(column[i]);

                            // The comparison is negated so that a NaN entry still replaces value.
                            // This lets NaN propagate through the norm instead of being lost by a
                            // false comparison.
                            if (!(value < sum))
                            {
                                if (!O(sum))
                                    continue;
                            }

                            value = sum;
                        }
                    }
                else
                    for (j = 0; j < n; j++)
                    {
                        var column = a.Column(j);

                        for (i = j; i < n; i++)
                        {
                            sum = System.Math.Abs(column[i]);

                            if (!(value < sum))
                            {
                                if (!O(sum))
                                    continue;
                            }

                            value = sum;
                        }
                    }
            }
            else if (norm == MatrixNorm.InfinityNorm || norm == MatrixNorm.OneNorm ||
                norm == MatrixNorm.OneNorm)
            {
                // Find norm1(A) (equal to the infinity norm for a symmetric matrix).

                value = 0.0d;

                // In the upper case, work[i] collects the absolute column-sum contributions of
                // off-diagonal elements from later columns. This case assumes work starts at zero
                // for i < j on first touch, because work[j] is assigned, not added, before any
                // later column adds to it.
                if (uplo == MatrixTriangle.Upper)
                {
                    // The upper triangle is stored.

                    for (j = 0; j < n; j++)
                    {
                        var column = a.Column(j);
                        sum = 0.0d;

                        for (i = 0; i < j; i++)
                        {
                            absa = System.Math.Abs(column[i]);
                            sum = sum + absa;
                            work[i] = work[i] + absa;
                        }
                        // Column j's own off-diagonal sum plus its diagonal gives the first part
                        // of the row/column j sum. Later columns add their entries in row j to it.
                        work[j] = sum + System.Math.Abs(a[j, j]);
                    }

                    for (i = 0; i < n; i++)
                    {
                        sum = work[i];
                        if (!(value < sum))
                        {
                            if (!O(sum))
                                continue;
                        }
                        value = sum;
                    }
                }
                else
                {
                    // The lower triangle is stored.

                    JX.O(n, 0.0d, work);
                    for (j = 0; j < n; j++)
                    {
                        var column = a.Column(j);
                        // In the lower case, work[j] already holds row j's entries from earlier
                        // columns, so this sum is complete.
                        sum = work[j] + System.Math.Abs(a[j, j]);

                        for (i = j + 1; i < n; i++)
                        {
                            absa = System.Math.Abs(column[i]);
                            sum = sum + absa;
                            work[i] = work[i] + absa;
                        }
                        if (!(value < sum))
                        {
                            if (!O(sum))
                                continue;
                        }
                        value = sum;
                    }
                }
            }
            else if (norm == MatrixNorm.FrobeniusNorm ||
                norm == MatrixNorm.FrobeniusNorm)
            {
                // Find normF(A)

                scale = 0d;
                sum = 1d;

                if (uplo == MatrixTriangle.Upper)
                {
                    // Off-diagonal elements of the upper triangle.
                    for (j = 1; j < n; j++)
                    {
                        V(j, a.Column(j), ref scale, ref sum);
                    }
                }
                else
                {
                    // Off-diagonal elements of the lower triangle.
                    for (j = 0; j <= n - 2; j++)
                    {
                        V(n - j - 1, a.ColumnFrom(j + 1, j), ref scale, ref sum);
                    }
                }
                // Off-diagonal elements appear twice in the full symmetric matrix, so their scaled
                // sum of squares is doubled before the diagonal is added.
                sum = (2d) * sum;
                // A stride of lda + 1 walks the diagonal.
                V(n, a.VectorFrom(0, 0, lda + 1), ref scale, ref sum);
                value = scale * System.Math.Sqrt(sum);
            }

            result = value;

            return result;
        }

        /// <summary>
        /// Implements the DLAED2 routine: merges two sets of eigenvalues and
        /// deflates the secular equation.
        /// </summary>
        /// <param name="k">The number of non-deflated eigenvalues.</param>
        /// <param name="n">The dimension of the problem.</param>
        /// <param name="n1">The location of the last eigenvalue in the leading submatrix.</param>
        /// <param name="d">The eigenvalues of the two submatrices.</param>
        /// <param name="q">The eigenvectors of the two submatrices.</param>
        /// <param name="indxq">The permutation that sorts each half of <paramref name="d"/>.</param>
        /// <param name="rho">The off-diagonal element of the rank-one cutting.</param>
        /// <param name="z">The updating vector.</param>
        /// <param name="dlamda">The first k eigenvalues, sorted.</param>
        /// <param name="w">The first k values of the deflation-altered updating vector.</param>
        /// <param name="q2">Storage for the deflated and non-deflated eigenvectors.</param>
        /// <param name="indx">The permutation that sorts <paramref name="dlamda"/>.</param>
        /// <param name="indxc">The permutation that arranges the columns by type.</param>
        /// <param name="indxp">The permutation that places deflated values at the end.</param>
        /// <param name="coltyp">The type of each column.</param>
        /// <param name="info">A code to indicate success or failure.</param>
        public static void O(out int k, int n, int n1,
            Array1D<double> d, Array2D<double> q, Array1D<int> indxq, ref double rho,
            Array1D<double> z, Array1D<double> dlamda, Array1D<double> w,
            Array1D<double> q2, Array1D<int> indx, Array1D<int> indxc, Array1D<int> indxp,
            Array1D<int> coltyp, out int info)
        {
            k = 0;
            info = 0;

            var ops = CoreImplementations<double>.FullLinearAlgebra;

            var ctot = new Array1D<int>(4);
            var psm = new Array1D<int>(4);

            int ldq;

            int i;
            int j;
            int js;
            int ct;
            int k2;
            int n2;
            int n1p1;
            int nj;
            int pj = 0;
            int imax;
            int jmax;
            int iq1;
            int iq2;
            double c;
            double s;
            double t;
            double tau;
            double eps;
            double tol;
            double scale;

            ldq = q.LeadingDimension;
            info = 0;

            if (n < 0)
            {
                info = -2;
            }
            else if (ldq < System.Math.Max(1, n))
            {
                info = -6;
            }
            else if (System.Math.Min(1, n / 2) > n1 ||
                n / 2 < n1)
            {
                info = -3;
            }
            if (info != 0)
            {
                ManagedLapack.EG("DLAED2", -(info));
                return;
            }

            // Quick return if possible
            if (n == 0)
            {
                return;
            }

            n2 = n - n1;
            n1p1 = n1;

            // Normalize the sign of the second half of Z.
            if (rho < 0d)
                ops.MultiplyInPlace(n2, -1.0d, z.From(n1p1));

            // Normalize Z so that its norm is one.
            scale = 1.0d / System.Math.Sqrt(2.0d);
            ops.MultiplyInPlace(n, scale, z);

            rho = System.Math.Abs(2.0d * rho);

            // Sort the eigenvalues into increasing order.
            for (i = n1p1; i < n; i++)
            {
                // indxq for the second half is local to that half. Offsetting by n1 makes it a
                // global one-based index into d.
                indxq[i] += n1;
            }

            for (i = 0; i < n; i++)
            {
                dlamda[i] = d[indxq[i] - 1];
            }

            // Merge the two already sorted halves of dlamda into one ascending permutation in
            // indxc.
            O(n1, n2, dlamda, 1, 1, indxc);

            for (i = 0; i < n; i++)
            {
                indx[i] = indxq[indxc[i] - 1];
            }

            // Compute the deflation tolerance.
            imax = ops.AbsoluteMaxIndex(n, z);
            jmax = ops.AbsoluteMaxIndex(n, d);
            eps = O('E');
            // tol is 8 * machine epsilon * the largest magnitude among d and z.
            tol = 8d * eps * System.Math.Max(System.Math.Abs(d[jmax]),
                System.Math.Abs(z[imax]));

            // If the rank-one modifier is small enough, everything deflates.
            if (rho * System.Math.Abs(z[imax]) <= tol)
            {
                k = 0;
                iq2 = 0;

                for (j = 0; j < n; j++)
                {
                    i = indx[j] - 1;
                    ops.Copy(n, q.Column(i), q2.From(iq2));
                    dlamda[j] = d[i];

                    iq2 += n;
                }

                V(MatrixTriangle.Both, n, n, q2.AsArray2DFrom(0, n), q);
                ops.Copy(n, dlamda, d);

                return;
            }

            // Column types: 1 for the first half, 3 for the second half.
            JX.O(n1, 1, coltyp);
            JX.O(n - n1p1, 3, coltyp.From(n1p1));

            k = 0;

            k2 = n;

            for (j = 0; j < n; j++)
            {
                nj = indx[j] - 1;

                if (rho * System.Math.Abs(z[nj]) <= tol)
                {
                    // Deflation - set to type 4
                    k2--;
                    coltyp[nj] = 4;
                    // Deflated entries fill indxp from the end backwards, k2 counts down from n,
                    // and non-deflated entries fill it from the front.
                    indxp[k2] = nj + 1;
                    continue;
                }

                // pj is the most recent non-deflated index. Each later candidate nj is tested
                // against it for the rotation deflation.
                pj = nj;
                break;
            }

            // Check whether neighbouring eigenvalues are close enough to deflate.
            while (true)
            {
                j++;

                if (j + 1 > n)
                {
                    break;
                }
                nj = indx[j] - 1;

                if (rho * System.Math.Abs(z[nj]) <= tol)
                {
                    // Deflation - set to type 4
                    k2--;
                    coltyp[nj] = 4;
                    indxp[k2] = nj + 1;
                }
                else
                {
                    s = z[pj];
                    c = z[nj];
                    // tau is the norm of (z[pj], z[nj]). The Givens rotation with c, s zeroes
                    // z[pj] and moves its weight into z[nj].
                    tau = V(c, s);

                    t = d[nj] - d[pj];

                    c = c / tau;
                    s = -s / tau;

                    // |t*c*s| is the off-diagonal entry the rotation would create. If it is within
                    // tol, the pair is treated as a double eigenvalue and pj deflates.
                    if (System.Math.Abs(t * c * s) <= tol)
                    {
                        // Deflation - set to type 2
                        z[nj] = tau;
                        z[pj] = 0d;

                        // Mixing a top-only and a bottom-only vector gives a full column, type 2.
                        // If both have the same type, the type is kept.
                        if (coltyp[nj] != coltyp[pj])
                        {
                            coltyp[nj] = 2;
                        }

                        coltyp[pj] = 4;

                        ops.Rotate(n, q.Column(pj), q.Column(nj), c, s);

                        t = d[pj] * Extreme.Mathematics.Elementary.Pow(c, 2) + d[nj] * Extreme.Mathematics.Elementary.Pow(s, 2);
                        d[nj] = d[pj] * Extreme.Mathematics.Elementary.Pow(s, 2) + d[nj] * Extreme.Mathematics.Elementary.Pow(c, 2);
                        d[pj] = t;

                        // Insert the deflated value in sorted position.
                        k2--;
                        i = 0;
                        while (k2 + i + 2 <= n && d[pj] < d[indxp[k2 + i + 1] - 1])
                        {
                            indxp[k2 + i] = indxp[k2 + i + 1];
                            indxp[k2 + i + 1] = pj + 1;
                            i++;
                        }
                        indxp[k2 + i] = pj + 1;

                        pj = nj;
                    }
                    else
                    {
                        // Keep
                        k = k + 1;
                        dlamda[k - 1] = d[pj];
                        w[k - 1] = z[pj];
                        indxp[k - 1] = pj + 1;
                        pj = nj;
                    }
                }
            }

            // Record the last eigenvalue.
            k = k + 1;
            dlamda[k - 1] = d[pj];
            w[k - 1] = z[pj];
            indxp[k - 1] = pj + 1;

            // Count the columns of each type.
            JX.O(4, 0, ctot);
            for (j = 0; j < n; j++)
            {
                ct = coltyp[j] - 1;
                ctot[ct]++;
            }

            // Starting positions of each column type.
            psm[0] = 1;
            psm[1] = ctot[0] + 1;
            psm[2] = psm[1] + ctot[1];
            psm[3] = psm[2] + ctot[2];
            // k becomes the count of all non-deflated columns, replacing the running count.
            k = n - ctot[3];

            for (j = 0; j < n; j++)
            {
                js = indxp[j] - 1;
                ct = coltyp[js] - 1;
                indx[psm[ct] - 1] = js + 1;
                indxc[psm[ct] - 1] = j + 1;
                psm[ct]++;
            }

            // Copy the columns into Q2 grouped by type.
            i = 0;
            iq1 = 0;
            // q2 packs the top n1 rows of types 1 and 2 first. The bottom n2 rows of types 2 and 3
            // follow after (ctot[0]+ctot[1])*n1 entries.
            iq2 = (ctot[0] + ctot[1]) * n1;

            for (j = 0; j < ctot[0]; j++)
            {
                js = indx[i] - 1;
                ops.Copy(n1, q.Column(js), q2.From(iq1));
                // z is reused as scratch to hold the eigenvalues in the new column order.
                z[i] = d[js];

                i++;
                iq1 += n1;
            }

            for (j = 0; j < ctot[1]; j++)
            {
                js = indx[i] - 1;
                ops.Copy(n1, q.Column(js), q2.From(iq1));
                ops.Copy(n2, q.ColumnFrom(n1, js), q2.From(iq2));
                z[i] = d[js];

                i++;

                iq1 += n1;
                iq2 += n2;
            }

            for (j = 0; j < ctot[2]; j++)
            {
                js = indx[i] - 1;
                ops.Copy(n2, q.ColumnFrom(n1, js), q2.From(iq2));
                z[i] = d[js];

                i++;
                iq2 += n2;
            }

            // Deflated columns.
            iq1 = iq2;
            for (j = 0; j < ctot[3]; j++)
            {
                js = indx[i] - 1;
                ops.Copy(n, q.Column(js), q2.From(iq2));
                iq2 += n;
                z[i] = d[js];
                i++;
            }

            // Move the deflated eigenvectors and eigenvalues back into Q and D.
            if (k < n)
            {
                V(MatrixTriangle.Both, n,
                    ctot[3], q2.AsArray2DFrom(iq1, n),
                    q.From(0, k));
                ops.Copy((n - k), z.From(k), d.From(k));
            }

            // Copy the column type counts into COLTYP.
            JX.O(4, ctot, coltyp);
        }

        /// <summary>
        /// Implements the DLAED5 routine.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506")]
        [SuppressMessage("Microsoft.Maintainability", "CA1505")]
        public static void O(int i, Array1D<double> d, Array1D<double> z,
            Array1D<double> delta, double rho, out double dlam)
        {
            dlam = 0;

            double a0 = default(double);
            double b0 = default(double);
            double c0 = default(double);
            double c2 = default(double);
            double del = default(double);
            double temp = default(double);

            // This solves the 2 x 2 secular equation for rho > 0 and d[0] < d[1], so del > 0. The
            // caller must ensure this, because every branch divides by del-related terms.
            del = d[1] - d[0];

            if (i == 1)
            {
                // temp is the secular function at the midpoint between d[0] and d[1]. If it is
                // positive, the first root lies left of the midpoint and is measured from d[0].
                // Otherwise it is measured from d[1].
                temp = 1.0D + 2 * rho * (z[1] * z[1] - z[0] * z[0]) / del;
                if (temp > 0d)
                {
                    b0 = del + rho * (z[0] * z[0] + z[1] * z[1]);
                    c0 = rho * z[0] * z[0] * del;
                    // Of the two algebraically equal forms of the quadratic root, the one chosen
                    // avoids subtracting nearly equal numbers. Abs guards a tiny negative
                    // discriminant from rounding.
                    a0 = 2.0D * c0 / (b0 + System.Math.Sqrt(System.Math.Abs(b0 * b0 - 4 * c0)));
                    dlam = d[0] + a0;
                    // delta holds the eigenvector components z/(d - lambda), using the offset a0
                    // for accuracy.
                    delta[0] = -z[0] / a0;
                    delta[1] = z[1] / (del - a0);

                }
                else
                {
                    b0 = -del + rho * (z[0] * z[0] + z[1] * z[1]);
                    c0 = rho * z[1] * z[1] * del;

                    if (b0 > 0)
                    {
                        a0 = -2.0d * c0 / (b0 + System.Math.Sqrt(b0 * b0 + 4 * c0));
                    }
                    else
                    {
                        a0 = (b0 - System.Math.Sqrt(b0 * b0 + 4 * c0)) / 2.0d;
                    }

                    dlam = d[1] + a0;
                    delta[0] = -z[0] / (del + a0);
                    delta[1] = -z[1] / a0;

                }

                // Normalize the eigenvector to unit length.
                c0 = System.Math.Sqrt(delta[0] * delta[0] + delta[1] * delta[1]);
                delta[0] = delta[0] / c0;
                delta[1] = delta[1] / c0;
            }
            else
            {
                b0 = -del + rho * (z[0] * z[0] + z[1] * z[1]);
                c0 = rho * z[1] * z[1] * del;

                // The second root lies beyond d[1], so a0 > 0. Each branch picks the
                // cancellation-free formula for the sign of b0.
                if (b0 > 0)
                {
                    a0 = (b0 + System.Math.Sqrt(b0 * b0 + 4 * c0)) / 2.0d;
                }
                else
                {

                    a0 = 2.0d * c0 / (-b0 + System.Math.Sqrt(b0 * b0 + 4 * c0));
                }

                dlam = d[1] + a0;
                delta[0] = -z[0] / (del + a0);
                delta[1] = -z[1] / a0;

                c2 = System.Math.Sqrt(delta[0] * delta[0] + delta[1] * delta[1]);
                delta[0] = delta[0] / c2;
                delta[1] = delta[1] / c2;
            }
        }
    }
}
