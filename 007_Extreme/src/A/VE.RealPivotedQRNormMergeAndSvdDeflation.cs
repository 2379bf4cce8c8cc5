/*
 * Contains five real-valued dense kernels: an unblocked column-pivoted elimination over a matrix
 * tail, a blocked variant of it, a norm of a symmetric tridiagonal matrix, a merge of two sorted
 * runs, and a deflation step that combines two subproblems. The two pivoted routines keep the same
 * bookkeeping. They swap pivots along with the matrix columns, fill tau one column per step, and
 * keep two norm arrays: partialNorms is downdated cheaply each step, and exactNorms holds the last
 * directly computed norm so the routine can tell when to recompute. The deflation routine calls
 * the merge routine to sort its combined d values before it decides which entries to drop.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace A
{
    internal partial class VE<T0>
    {
        /// <summary>
        /// Runs min(rowCount - offset, columnCount) steps over rows offset onward. Each step moves
        /// the column with the largest partialNorms entry into place and calls O to fill tau[i]
        /// from that column. It then applies the result to the columns on its right and downdates
        /// their norms. pivots, partialNorms and exactNorms are permuted along with the matrix, so
        /// they must start aligned with its columns.
        /// </summary>
        public static void O(int rowCount, int columnCount, int offset, Array2D<T0> matrix, Array1D<int> pivots, Array1D<T0> tau, Array1D<T0> partialNorms, Array1D<T0> exactNorms, Array1D<T0> work)
        {
            LinearAlgebraOperations<T0> ops = CoreImplementations<T0>.LinearAlgebra;

            int i = 0, itemp = 0;
            int j = 0, mn, offsetRow, pvt;
            T0 aii = Operations<T0>.Zero;
            T0 temp = Operations<T0>.Zero;
            T0 temp2 = Operations<T0>.Zero;
            T0 tol3z = Operations<T0>.Zero;

            mn = Math.Min(rowCount - offset, columnCount);
            // Threshold for the downdate test: the square root of the value from cc('E').
            tol3z = Operations<T0>.Sqrt(VE<T0>.cc('E'));

            for (i = 0; i < mn; i++)
            {
                offsetRow = offset + i;
                // AbsoluteMaxIndex counts from partialNorms.From(i), so i is added back to get a
                // column index.
                pvt = i + ops.AbsoluteMaxIndex(columnCount - i, partialNorms.From(i));
                if (pvt != i)
                {
                    ops.Swap(rowCount, (matrix.Column(pvt)), (matrix.Column(i)));
                    itemp = pivots[pvt];
                    pivots[pvt] = pivots[i];
                    pivots[i] = itemp;
                    // Only the pvt slot takes column i's norms, because slot i is never read again
                    // once column i is finished.
                    partialNorms[pvt] = partialNorms[i];
                    exactNorms[pvt] = exactNorms[i];
                }

                // With at least two rows left, the call gets the diagonal entry and the part of
                // the column below it. On the last row it gets length 1 and a view starting at the
                // entry itself.
                if (offsetRow + 1 < rowCount)
                {
                    int length = rowCount - offsetRow;
                    ref T0 alpha = ref matrix.Values[(matrix.GetIndex(offsetRow, i))];
                    VE<T0>.O(length, ref alpha, matrix.ColumnFrom(offsetRow + 1, i), out tau.Values[(tau.GetIndex(i))]);
                }
                else
                {
                    int length = 1;
                    ref T0 alpha = ref matrix.Values[(matrix.GetIndex(rowCount - 1, i))];
                    VE<T0>.O(length, ref alpha, matrix.ColumnFrom(rowCount - 1, i), out tau.Values[(tau.GetIndex(i))]);
                }

                if (i < columnCount)
                {
                    // The diagonal is saved and briefly set to one, so the column from offsetRow
                    // reads as a vector with a unit lead for the left-side call on columns i+1
                    // onward. It is restored straight after.
                    aii = matrix[offsetRow, i];
                    matrix[offsetRow, i] = Operations<T0>.One;

                    VE<T0>.O(MatrixOperationSide.Left, rowCount - offsetRow, columnCount - i - 1, (matrix.ColumnFrom(offsetRow, i)), (tau[i]), matrix.From(offsetRow, i + 1), work.From(0));
                    matrix[offsetRow, i] = aii;
                }

                j = i + 1;
                for (j = i + 1; j < columnCount; j++)
                {
                    // Zero norms are skipped, since they would be divisors below.
                    if (Operations<T0>.NotEqualTo(partialNorms[j], Operations<T0>.Zero))
                    {
                        // temp is the share of the squared norm left after removing the row
                        // offsetRow entry. For example, a norm of 5 and an entry of 3 give 1 -
                        // 0.36 = 0.64, and the else branch then yields 5 * 0.8 = 4. Rounding can
                        // push temp below zero, hence the clamp.
                        temp = Operations<T0>.Subtract(Operations<T0>.One,
                            Math<T0>.Pow((Operations<T0>.Divide(Operations<T0>.Abs(matrix[offsetRow, j]), partialNorms[j])), 2));
                        temp = Math<T0>.Max(temp, Operations<T0>.Zero);
                        // temp2 weighs temp by (partial/exact)^2, which shows how far the norm has
                        // shrunk since it was last computed directly. At or below tol3z, the norm
                        // is recomputed from the rows below and exactNorms is reset.
                        temp2 = Operations<T0>.Multiply(temp, Math<T0>.Pow((Operations<T0>.Divide(partialNorms[j], exactNorms[j])), (2)));
                        if (Operations<T0>.LessThanOrEqual(temp2, tol3z))
                        {
                            if (offsetRow + 1 < rowCount)
                            {
                                partialNorms[j] = ops.TwoNorm(rowCount - offsetRow - 1, matrix.ColumnFrom(offsetRow + 1, j));
                                exactNorms[j] = partialNorms[j];
                            }
                            else
                            {
                                // No rows remain below, so both norms become zero and later steps
                                // skip the column.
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
        /// Handles at most blockSize columns from row offset, deferring most of the trailing
        /// update. For each processed column, f records the terms that bring column k and row rk up
        /// to date just before they are used. Rows below the last rk are updated once, after the
        /// loop. The loop also stops after any column whose norm downdate fails the tol3z test,
        /// because those norms can only be recomputed after that final update. factoredCount
        /// returns the number of columns processed.
        /// </summary>
        public static void V(int rowCount, int columnCount, int offset, int blockSize, out int factoredCount, Array2D<T0> matrix, Array1D<int> pivots, Array1D<T0> tau, Array1D<T0> partialNorms, Array1D<T0> exactNorms, Array1D<T0> auxiliary, Array2D<T0> f)
        {
            factoredCount = 0;
            LinearAlgebraOperations<T0> ops = CoreImplementations<T0>.LinearAlgebra;

            int itemp = 0, j = 0;
            int k = 0, lastRank = 0, recomputeList = 0, pvt = 0, rk = 0;
            T0 akk = Operations<T0>.Zero;
            T0 temp = Operations<T0>.Zero;
            T0 temp2 = Operations<T0>.Zero;
            T0 tol3z = Operations<T0>.Zero;
            // lastRank bounds the rows rk for which trailing norms are still downdated.
            lastRank = Math.Min(rowCount, columnCount + offset);
            // Head of a chain of columns that need recomputed norms; -1 means empty, and only then
            // does the loop continue.
            recomputeList = -1;
            k = -1;
            tol3z = Operations<T0>.Sqrt((VE<T0>.cc('E')));
            while (k + 1 < blockSize && recomputeList + 1 == 0)
            {
                k = k + 1;
                rk = offset + k;
                pvt = k + ops.AbsoluteMaxIndex(columnCount - k, partialNorms.From(k));
                if (pvt != k)
                {
                    ops.Swap(rowCount, (matrix.Column(pvt)), (matrix.Column(k)));
                    // f's rows follow the column permutation, but only its first k columns are
                    // filled so far.
                    ops.Swap(k, (f.Row(pvt)), (f.Row(k)));
                    itemp = pivots[pvt];
                    pivots[pvt] = pivots[k];
                    pivots[k] = itemp;
                    partialNorms[pvt] = partialNorms[k];
                    exactNorms[pvt] = exactNorms[k];
                }

                // Before its own step, column k from row rk receives the updates from the k
                // earlier columns that were only recorded in f.
                if (k + 1 > 1)
                {
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, rowCount - rk,
                        k, Operations<T0>.Negate(Operations<T0>.One), matrix.From(rk, 0), f.Row(k),
                        Operations<T0>.One, matrix.ColumnFrom(rk, k));
                }

                if (rk + 1 < rowCount)
                {
                    int length = rowCount - rk;
                    ref T0 alpha = ref matrix.Values[(matrix.GetIndex(rk, k))];
                    VE<T0>.O(length, ref alpha, matrix.ColumnFrom(rk + 1, k), out tau.Values[(tau.GetIndex(k))]);
                }
                else
                {
                    int length = 1;
                    ref T0 alpha = ref matrix.Values[(matrix.GetIndex(rk, k))];
                    VE<T0>.O(length, ref alpha, matrix.ColumnFrom(rk, k), out tau.Values[(tau.GetIndex(k))]);
                }

                // Unit lead for the products that follow; the original value is restored at the
                // end of the step, after the row update has also used it.
                akk = matrix[rk, k];
                matrix[rk, k] = Operations<T0>.One;

                // f column k, from row k+1, receives tau[k] times the transposed trailing block
                // applied to the column vector.
                if (k + 1 < columnCount)
                {
                    ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, rowCount - rk,
                        columnCount - k - 1, tau[k], matrix.From(rk, k + 1), matrix.ColumnFrom(rk, k), Operations<T0>.Zero,
                        f.ColumnFrom(k + 1, k));
                }

                Extreme.TIB.O(k + 1, Operations<T0>.Zero, f.Column(k));

                j = k + 1;
                // Corrects f column k for earlier columns not yet applied to the trailing block.
                // auxiliary gets -tau[k] times the transposed first k columns times the vector,
                // then f's first k columns times auxiliary are added in.
                if (k + 1 > 1)
                {
                    ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, rowCount - rk,
                        k, Operations<T0>.Negate(tau[k]), matrix.From(rk, 0), matrix.ColumnFrom(rk, k),
                        Operations<T0>.Zero, auxiliary.From(0));
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, columnCount, k,
                        Operations<T0>.One, f.From(0, 0), auxiliary.From(0), Operations<T0>.One,
                        f.Column(k));
                }

                // Only row rk of the trailing columns is brought up to date now, using all k+1
                // columns of f, so its entries are current for the downdate below.
                if (k + 1 < columnCount)
                {
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, columnCount - k - 1,
                        k + 1, Operations<T0>.Negate(Operations<T0>.One), f.From(k + 1, 0), matrix.Row(rk),
                        Operations<T0>.One, matrix.RowFrom(rk, k + 1));
                }

                if (rk + 1 < lastRank)
                {
                    j = k + 1;
                    while (j < columnCount)
                    {
                        if (Operations<T0>.NotEqualTo(partialNorms[j], Operations<T0>.Zero))
                        {
                            // (1 + t)(1 - t) equals 1 - t^2, as in the unblocked routine.
                            temp = Operations<T0>.Divide(Operations<T0>.Abs(matrix[rk, j]), partialNorms[j]);
                            temp = Math<T0>.Max(Operations<T0>.Zero,
                                Operations<T0>.Multiply(Operations<T0>.Add(Operations<T0>.One, temp),
                                    Operations<T0>.Subtract(Operations<T0>.One, temp)));
                            temp2 = Operations<T0>.Multiply(temp,
                                Math<T0>.Pow(Operations<T0>.Divide(partialNorms[j], exactNorms[j]), (2)));
                            if (Operations<T0>.LessThanOrEqual(temp2, tol3z))
                            {
                                // Rather than recomputing now, the column joins the chain. Its
                                // exactNorms slot stores the previous head plus one (0 for an
                                // empty chain), and the column becomes the new head, which ends
                                // the loop after this column.
                                exactNorms[j] = Operations<T0>.FromInt32(recomputeList + 1);
                                recomputeList = j;
                            }
                            else
                            {
                                partialNorms[j] = Operations<T0>.Multiply(partialNorms[j], Operations<T0>.Sqrt(temp));
                            }
                        }
                        j = j + 1;
                    }
                }

                matrix[rk, k] = akk;
            }

            // k is the last processed index, so rk becomes the last row used.
            factoredCount = k + 1;
            rk = offset + factoredCount - 1;

            // Unless all possible columns were processed, the deferred update reaches the rest of
            // the trailing block in one product.
            if (factoredCount < Math.Min(columnCount, rowCount - offset))
            {
                ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.Transpose, rowCount - rk - 1,
                    columnCount - factoredCount, factoredCount, Operations<T0>.Negate(Operations<T0>.One), matrix.From(rk + 1, 0),
                    f.From(factoredCount, 0), Operations<T0>.One, matrix.From(rk + 1, factoredCount));
            }

            // Walks the chain from its head: the stored link passed through GG, minus one, gives
            // the next column, and -1 ends the walk. Norms are recomputed from the updated rows
            // below rk, so this must come after the trailing update.
            while (recomputeList + 1 > 0)
            {
                itemp = ManagedLapack.GG<T0>(exactNorms[recomputeList]);
                partialNorms[recomputeList] = ops.TwoNorm((rowCount - rk - 1), matrix.ColumnFrom(rk + 1, recomputeList));
                exactNorms[recomputeList] = partialNorms[recomputeList];
                recomputeList = itemp - 1;
            }
        }

        /// <summary>
        /// Returns a norm of a symmetric tridiagonal matrix given as n diagonal and n - 1
        /// off-diagonal entries. n &lt;= 0, or a norm value matching no branch, gives zero. One and
        /// Infinity share a branch because symmetry makes them equal. Frobenius returns scale *
        /// sqrt(sum) from the V passes.
        /// </summary>
        public static T0 O(MatrixNorm norm, int n, Array1D<T0> diagonal, Array1D<T0> offDiagonal)
        {
            int i = 0;
            T0 anorm = Operations<T0>.Zero;
            T0 scale = Operations<T0>.Zero;
            T0 sum = Operations<T0>.Zero;
            if (n <= 0)
            {
                anorm = Operations<T0>.Zero;
            }
            else if (norm == MatrixNorm.Maximum)
            {
                anorm = Operations<T0>.Abs(diagonal[n - 1]);
                i = 0;
                while (i <= n - 2)
                {
                    sum = Operations<T0>.Abs(diagonal[i]);
                    // Besides a larger value, the O(sum) case also replaces anorm.
                    if (Operations<T0>.LessThan(anorm, sum) || VE<T0>.O(sum)) anorm = sum;
                    sum = Operations<T0>.Abs(offDiagonal[i]);
                    if (Operations<T0>.LessThan(anorm, sum) || VE<T0>.O(sum)) anorm = sum;
                    i = i + 1;
                }
            }
            else if (norm == MatrixNorm.One || norm == MatrixNorm.Infinity)
            {
                if (n == 1)
                {
                    anorm = Operations<T0>.Abs(diagonal[0]);
                }
                else
                {
                    // Rows 0 and n-1 each have one off-diagonal neighbour, while interior row i
                    // adds offDiagonal[i-1] and offDiagonal[i]. For diagonal [1,-4,2] and
                    // offDiagonal [3,1], the rows give 4, 8 and 3, so the result is 8.
                    anorm = Operations<T0>.Add(Operations<T0>.Abs(diagonal[0]), Operations<T0>.Abs(offDiagonal[0]));
                    sum = Operations<T0>.Add(Operations<T0>.Abs(offDiagonal[n - 2]), Operations<T0>.Abs(diagonal[n - 1]));
                    if (Operations<T0>.LessThan(anorm, sum) || VE<T0>.O(sum)) anorm = sum;
                    i = 1;
                    while (i <= n - 2)
                    {
                        sum = Operations<T0>.Add(Operations<T0>.Add(Operations<T0>.Abs(diagonal[i]), Operations<T0>.Abs(offDiagonal[i])), Operations<T0>.Abs(offDiagonal[i - 1]));
                        if (Operations<T0>.LessThan(anorm, sum) || VE<T0>.O(sum)) anorm = sum;
                        i = i + 1;
                    }
                }
            }
            else if (norm == MatrixNorm.Frobenius)
            {
                scale = Operations<T0>.Zero;
                sum = Operations<T0>.One;
                if (n > 1)
                {
                    VE<T0>.V(n - 1, offDiagonal, ref scale, ref sum);
                    // Each off-diagonal entry occurs twice in the full symmetric matrix, so that
                    // pass's sum is doubled before the diagonal pass.
                    sum = Operations<T0>.Multiply(Operations<T0>.FromInt32(2), sum);
                }

                VE<T0>.V(n, diagonal, ref scale, ref sum);
                anorm = Operations<T0>.Multiply(scale, Operations<T0>.Sqrt(sum));
            }
            return anorm;
        }

        /// <summary>
        /// Merges two sorted runs stored back to back in values (the first n1 entries, then the
        /// next n2) into index as 1-based positions in ascending order. A negative stride reads a
        /// run from its end, so a descending run also merges, and ties take the first run's entry.
        /// For example, values [1,4,2,3] with n1 = n2 = 2 and both strides 1 give index [1,3,4,2].
        /// </summary>
        public static void O(int n1, int n2, Array1D<T0> values, int stride1, int stride2, Array1D<int> index)
        {
            int ind = 0, ind1, ind2, n1sv, n2sv;
            n1sv = n1 - 1;
            n2sv = n2 - 1;
            if (stride1 > 0)
            {
                ind1 = 0;
            }
            else
            {
                ind1 = n1 - 1;
            }
            if (stride2 > 0)
            {
                ind2 = n1;
            }
            else
            {
                ind2 = n1 + n2 - 1;
            }
            ind = 0;
            // n1sv and n2sv hold remaining counts minus one, so -1 means that run is used up.
            while (n1sv + 1 > 0 && n2sv + 1 > 0)
            {
                if (Operations<T0>.LessThanOrEqual(values[ind1], values[ind2]))
                {
                    index[ind] = ind1 + 1;
                    ind = ind + 1;
                    ind1 = ind1 + stride1;
                    n1sv = n1sv - 1;
                }
                else
                {
                    index[ind] = ind2 + 1;
                    ind = ind + 1;
                    ind2 = ind2 + stride2;
                    n2sv = n2sv - 1;
                }
            }
            // The rest of the unfinished run is copied in order, reusing the spent counter as the
            // loop index.
            if (n1sv + 1 == 0)
            {
                n1sv = 0;
                while (n1sv <= n2sv)
                {
                    index[ind] = ind2 + 1;
                    ind = ind + 1;
                    ind2 = ind2 + stride2;
                    n1sv = n1sv + 1;
                }
            }
            else
            {
                n2sv = 0;
                while (n2sv <= n1sv)
                {
                    index[ind] = ind1 + 1;
                    ind = ind + 1;
                    ind1 = ind1 + stride1;
                    n2sv = n2sv + 1;
                }
            }
        }

        /// <summary>
        /// Combines two subproblems of sizes nl and nr, plus one extra column when sqre is 1. It
        /// builds z from alpha times column nl of vt and beta times column nl+1, then sorts the
        /// combined d ascending. Entries are dropped when their z is within tol of zero or their d
        /// is within tol of the previous kept d; near-duplicates are folded into their neighbour by
        /// a rotation of u and vt. On return, k is one more than the number of kept entries (slot 0
        /// counts), and the kept data lead dsigma, z, u2 and vt2.
        /// </summary>
        public static void O(int nl, int nr, int sqre, out int k, Array1D<T0> d, Array1D<T0> z, T0 alpha, T0 beta, Array2D<T0> u, Array2D<T0> vt, Array1D<T0> dsigma, Array2D<T0> u2, Array2D<T0> vt2, Array1D<int> idxp, Array1D<int> idx, Array1D<int> idxc, Array1D<int> idxq, Array1D<int> coltyp, out int info)
        {
            k = 0;


            info = 0;
            LinearAlgebraOperations<T0> ops = CoreImplementations<T0>.LinearAlgebra;
            Array1D<int> ctot = new Array1D<int>(4);
            Array1D<int> psm = new Array1D<int>(4);

            int ct = 0, i = 0, jp = 0, idxjp = 0, idxj = 0, j = 0, jj = 0, jprev = 0, k2 = 0, m = 0, n = 0, nlp1 = 0, nlp2 = 0;
            T0 c = Operations<T0>.Zero;
            T0 eps = Operations<T0>.Zero;
            T0 hlftol = Operations<T0>.Zero;
            T0 s = Operations<T0>.Zero;
            T0 tau = Operations<T0>.Zero;
            T0 tol = Operations<T0>.Zero;
            T0 z1 = Operations<T0>.Zero;
            int ldu = u.LeadingDimension;
            int ldvt = vt.LeadingDimension;
            int ldu2 = u2.LeadingDimension;
            int ldvt2 = vt2.LeadingDimension;


            // A negative info names the failing argument; on failure GG is called with -info and
            // the routine returns with k = 0.
            info = 0;
            if (nl < 1)
            {
                info = -1;
            }
            else if (nr < 1)
            {
                info = -2;
            }
            else if (sqre != 1 && sqre != 0)
            {
                info = -3;
            }
            n = nl + nr;
            m = n + sqre;
            if (ldu < n + 1)
            {
                info = -10;
            }
            else if (ldvt < m + 1)
            {
                info = -12;
            }
            else if (ldu2 < n + 1)
            {
                info = -15;
            }
            else if (ldvt2 < m + 1)
            {
                info = -17;
            }

            if (info != 0)
            {
                ManagedLapack.GG(AF.O(2274), -info);
                return;
            }

            nlp1 = nl;
            nlp2 = nl + 1;
            z1 = Operations<T0>.Multiply(alpha, vt[nlp1, nlp1]);
            z[0] = z1;
            i = nl - 1;
            // Runs downward so each d and idxq entry is read before the shift overwrites it. The
            // left block moves up one place to free slot 0 for z1, and idxq gains one to match.
            while (i >= 0)
            {
                z[i + 1] = Operations<T0>.Multiply(alpha, vt[i, nlp1]);
                d[i + 1] = d[i];
                idxq[i + 1] = idxq[i] + 1;
                i = i - 1;
            }

            i = nlp2;
            while (i <= m)
            {
                z[i] = Operations<T0>.Multiply(beta, vt[i, nlp2]);
                i = i + 1;
            }

            Extreme.TIB.O(nlp1, 1, coltyp.From(1));

            Extreme.TIB.O(n - nlp2 + 1, 2, coltyp.From(nlp2));

            i = nlp2;
            while (i <= n)
            {
                // The right block's local permutation is offset past the left block and the freed
                // slot.
                idxq[i] = idxq[i] + nlp1 + 1;
                i = i + 1;
            }

            // Gathers d, z and column types in each block's own sorted order (idxq is 1-based), so
            // both halves of dsigma are ascending for the merge.
            i = 1;
            while (i <= n)
            {
                dsigma[i] = d[idxq[i] - 1];
                u2[i, 0] = z[idxq[i] - 1];
                idxc[i] = coltyp[idxq[i] - 1];
                i = i + 1;
            }
            // Positions come back 1-based relative to dsigma.From(1), so each jp below indexes
            // dsigma directly.
            VE<T0>.O(nl, nr, dsigma.From(1), 1, 1, idx.From(1));
            i = 1;
            while (i <= n)
            {
                jp = idx[i];
                d[i] = dsigma[jp];
                z[i] = u2[jp, 0];
                coltyp[i] = idxc[jp];
                i = i + 1;
            }

            eps = VE<T0>.cc('E');
            // tol is 8 times the value from cc('E') times the largest of |alpha|, |beta| and
            // |d[n]|, which is the largest d after sorting.
            tol = Math<T0>.Max(Operations<T0>.Abs(alpha), Operations<T0>.Abs(beta));
            tol = Operations<T0>.Multiply(Operations<T0>.Multiply(Operations<T0>.FromInt32(8), eps), Math<T0>.Max(Operations<T0>.Abs(d[n]), tol));
            // k fills kept entries from the front of idxp, counting slot 0; k2 fills deflated
            // entries from the back, starting past n.
            k = 1;
            k2 = n + 1;
            bool allDeflated = false;
            j = 1;
            // Deflates leading entries with negligible z until the first one to keep, which
            // becomes jprev. If every z is negligible, nothing is kept and k stays 1.
            while (true)
            {
                if (j > n)
                {
                    break;
                }
                if (Operations<T0>.LessThanOrEqual(Operations<T0>.Abs(z[j]), tol))
                {
                    k2 = k2 - 1;
                    idxp[k2] = j + 1;
                    coltyp[j] = 4;
                    if (j == n)
                    {
                        allDeflated = true;
                        break;
                    }
                    j = j + 1;
                    continue;
                }

                jprev = j;
                break;
            }

            if (!allDeflated)
            {
                j = jprev;
                while (j + 1 <= n)
                {
                    j = j + 1;
                    // Each later entry is deflated if its z is negligible, or merged into jprev if
                    // its d is within tol of d[jprev]. Otherwise jprev is committed as kept and j
                    // takes its place.
                    if (Operations<T0>.LessThanOrEqual(Operations<T0>.Abs(z[j]), tol))
                    {
                        k2 = k2 - 1;
                        idxp[k2] = j + 1;
                        coltyp[j] = 4;
                    }
                    else if (Operations<T0>.LessThanOrEqual(Operations<T0>.Abs(Operations<T0>.Subtract(d[j], d[jprev])), tol))
                    {
                        // The rotation from z[jprev] and z[j] moves their combined weight into
                        // z[j] and zeroes z[jprev]. The same c and s are applied to the matching u
                        // columns and vt rows so those stay consistent with z.
                        s = z[jprev];
                        c = z[j];
                        tau = VE<T0>.bu((c), (s));
                        c = Operations<T0>.Divide(c, tau);
                        s = Operations<T0>.Negate(Operations<T0>.Divide((s), (tau)));
                        z[j] = tau;
                        z[jprev] = Operations<T0>.Zero;
                        // Maps sorted positions back to original columns. Positions at or before
                        // nlp1 lie in the left block, which was shifted up one place, so one is
                        // subtracted.
                        idxjp = idxq[idx[jprev]] - 1;
                        idxj = idxq[idx[j]] - 1;
                        if (idxjp <= nlp1)
                        {
                            idxjp = idxjp - 1;
                        }

                        if (idxj <= nlp1)
                        {
                            idxj = idxj - 1;
                        }

                        ops.Rotate(n + 1, u.Column(idxjp), u.Column(idxj), c, s);
                        ops.Rotate(m + 1, vt.Row(idxjp), vt.Row(idxj), c, s);
                        // A merge of columns with different types becomes type 3, and jprev is
                        // marked 4, the deflated type.
                        if (coltyp[j] != coltyp[jprev])
                        {
                            coltyp[j] = 3;
                        }

                        coltyp[jprev] = 4;
                        k2 = k2 - 1;
                        idxp[k2] = jprev + 1;
                        jprev = j;
                    }
                    else
                    {
                        k = k + 1;
                        u2[k - 1, 0] = z[jprev];
                        dsigma[k - 1] = d[jprev];
                        idxp[k - 1] = jprev + 1;
                        jprev = j;
                    }
                }

                // The final jprev has no successor to compare against and is always kept.
                k = k + 1;
                u2[k - 1, 0] = z[jprev];
                dsigma[k - 1] = d[jprev];
                idxp[k - 1] = jprev + 1;
            }

            // ctot counts entries per type 1 to 4, and psm turns the counts into 1-based start
            // positions beginning at 2, leaving position 1 for slot 0. For example, counts 2, 1,
            // 0, 1 give starts 2, 4, 5, 5.
            Extreme.TIB.O(4, (0), ctot);
            j = 1;
            int slot, value;
            while (j <= n)
            {
                ct = coltyp[j] - 1;
                slot = ct;
                value = (ctot[slot]);
                ctot[slot] = value + 1;
                j = j + 1;
            }

            psm[0] = 2;
            psm[1] = (ctot[0] + 2);
            psm[2] = (psm[1] + ctot[1]);
            psm[3] = (psm[2] + ctot[2]);
            j = 1;
            // idxc lists idxp positions grouped by type, keeping their order within each type.
            while (j <= n)
            {
                jj = idxp[j] - 1;
                ct = coltyp[jj] - 1;
                idxc[psm[ct] - 1] = j + 1;
                slot = ct;
                value = psm[slot];
                psm[slot] = value + 1;
                j = j + 1;
            }

            // dsigma takes d in idxp order. u2 and vt2 take the u columns and vt rows in the
            // type-grouped idxc order, mapped back through idx and idxq with the same left-block
            // adjustment as in the deflation loop.
            j = 1;
            while (j <= n)
            {
                jj = idxp[j] - 1;
                dsigma[j] = d[jj];
                idxj = idxq[idx[idxp[idxc[j] - 1] - 1]] - 1;
                if (idxj <= nlp1)
                {
                    idxj = idxj - 1;
                }

                ops.Copy(n + 1, u.Column(idxj), u2.Column(j));
                ops.Copy(m + 1, vt.Row(idxj), vt2.Row(j));
                j = j + 1;
            }

            dsigma[0] = Operations<T0>.Zero;

            // A first value within tol/2 of zero is raised to tol/2 so it stays away from zero.
            hlftol = Operations<T0>.Divide(tol, Operations<T0>.FromInt32(2));
            if (Operations<T0>.LessThanOrEqual(Operations<T0>.Abs(dsigma[1]), hlftol))
            {
                dsigma[1] = hlftol;
            }

            // With the extra column, z1 and z[m] are combined through bu into z[0], with c and s
            // as their ratios to it; a result at or below tol uses c = 1, s = 0 and tol instead.
            // Without the extra column, z1 is used, or tol if it is negligible.
            if (m > n)
            {
                z[0] = VE<T0>.bu((z1), (z[m]));
                if (Operations<T0>.LessThanOrEqual(z[0], tol))
                {
                    c = Operations<T0>.One;
                    s = Operations<T0>.Zero;
                    z[0] = tol;
                }
                else
                {
                    c = Operations<T0>.Divide(z1, z[0]);
                    s = Operations<T0>.Divide(z[m], z[0]);
                }
            }
            else if (Operations<T0>.LessThanOrEqual(Operations<T0>.Abs(z1), tol))
            {
                z[0] = tol;
            }
            else
            {
                z[0] = z1;
            }

            // The kept z values, staged in u2 column 0 during deflation, return to z from index 1.
            ops.Copy(k - 1, u2.ColumnFrom(1, 0), z.From(1));

            VE<T0>.O(MatrixTriangle.Lower, n + 1, 1, Operations<T0>.Zero, Operations<T0>.Zero, u2);
            u2[nlp1, 0] = Operations<T0>.One;
            if (m > n)
            {
                // Rows nlp1 and m of vt are combined with c and s. vt2 row 0 gets c times row nlp1
                // on the left part and s times row m on the right, while vt row m becomes -s times
                // row nlp1 and c times itself.
                i = 0;
                while (i <= nlp1)
                {
                    vt[m, i] = Operations<T0>.Negate(Operations<T0>.Multiply(s, vt[nlp1, i]));
                    vt2[0, i] = Operations<T0>.Multiply(c, vt[nlp1, i]);
                    i = i + 1;
                }

                i = nlp2;
                while (i <= m)
                {
                    vt2[0, i] = Operations<T0>.Multiply(s, vt[m, i]);
                    vt[m, i] = Operations<T0>.Multiply(c, vt[m, i]);
                    i = i + 1;
                }
            }
            else
            {
                ops.Copy(m + 1, vt.Row(nlp1), vt2.Row(0));
            }

            if (m > n)
            {
                ops.Copy(m + 1, vt.Row(m), vt2.Row(m));
            }

            // Only when entries were deflated: their d values are copied back from dsigma position
            // k, and the matching tails of u2 and vt2 are passed with u and vt to V.
            if ((k - 1) + 1 < n + 1)
            {
                ops.Copy(n - k + 1, dsigma.From(k), d.From(k));
                VE<T0>.V(MatrixTriangle.Both, n + 1, (n - k + 1), u2.From(0, k),
                    u.From(0, k));
                VE<T0>.V(MatrixTriangle.Both, n - k + 1, m + 1, vt2.From(k, 0),
                    vt.From(k, 0));
            }

            Extreme.TIB.O(4, (ctot), coltyp);
        }
    }
}
