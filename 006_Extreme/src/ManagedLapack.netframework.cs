/*
 * Provides dense numerical kernels for symmetric tridiagonal eigenvalue and bidiagonal singular
 * value work, operating in place on Array1D and Array2D storage. The sort, driver and deflation
 * methods validate their arguments, report failures through ManagedLapack.ReportError and set
 * info. The char-order Z sorts a vector using an explicit stack of segments. The icompq-driven O
 * splits a tridiagonal problem into leaf blocks, passes the leaves and then adjacent pairs to
 * other Z and O overloads, and finally permutes the results. AB reduces a panel of a symmetric
 * matrix while building the matrix w. The last two O overloads deflate a two-block merge and solve
 * a 2-by-2 secular equation in closed form.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal partial class SKB
    {
        #region DLASRT
        
        /// <summary>
        /// Sorts the first count entries of d in place: decreasing for 'D', increasing for 'I'. Any
        /// other order sets info = -1, and a negative count sets info = -2; both are reported
        /// before returning. Pending segments sit on a 2-by-32 stack as one-based (first, last)
        /// pairs. Each pass pops one segment. A segment of up to 21 entries is insertion-sorted. A
        /// longer one is partitioned about a median-of-three pivot, and both parts are pushed with
        /// the larger underneath, so the smaller is handled next and the stack stays shallow.
        /// </summary>
        public static void Z(char order, int count, Array1D<double> d, out int info)
            {
            info = 0;
            int dir = 0;
            int end = 0;
            int i = 0;
            int j = 0;
            int start = 0;
            int stackPointer = 0;
            double d1 = 0;
            double d2 = 0;
            double d3 = 0;
            double pivot = 0;
            double tmp = 0;
            // Row 0 holds segment starts and row 1 segment ends, both one-based; stackPointer
            // indexes the top entry, so -1 means the stack is empty.
            Array2D<int> stack = new Array2D<int>(2, 32);
            info = 0;
            dir = -1;
            if (order == 'D')
                {
                dir = 0;
                }
            else if (order == 'I')
                {
                dir = 1;
                }
            if (dir == - 1)
                {
                info = - 1;
                }
            else if (count < 0)
                {
                info = - 2;
                }
            if (info != 0)
                {
                ManagedLapack.ReportError("DLASRT", - info);
                return;
                }
            // Zero or one entry is already in order, and returning here keeps an empty range off
            // the stack.
            if (count <= 1)
                {
                return;
                }
            stackPointer = 0;
            // Seed the stack with the whole range 1..count.
            stack[0, stackPointer] = 1;
            stack[1, stackPointer] = count;
            do
                {
                // Popped bounds are converted from one-based to zero-based indices.
                start = stack[0, stackPointer] - 1;
                end = stack[1, stackPointer] - 1;
                stackPointer--;
                // Segments of 2 to 21 entries (end - start from 1 to 20) are insertion-sorted; a
                // single entry (end == start) needs no work and is simply dropped.
                if (end - start <= 20 && end - start > 0)
                    {
                    if (dir == 0)
                        {
                        i = start + 1;
                        for (;i <= end; i++)
                            {
                            j = i;
                            // Moves d[i] leftward by adjacent swaps until d[start..i] is in
                            // decreasing order.
                            for (;j >= start + 1; j--)
                                {
                                if (d[j] > d[j - 1])
                                    {
                                    pivot = d[j];
                                    d[j] = d[j - 1];
                                    d[j - 1] = pivot;
                                    }
                                }
                            }
                        }
                    else
                        {
                        i = start + 1;
                        for (;i <= end; i++)
                            {
                            j = i;
                            // Same pass with the comparison reversed, for increasing order.
                            for (;j >= start + 1; j--)
                                {
                                if (d[j] < d[j - 1])
                                    {
                                    pivot = d[j];
                                    d[j] = d[j - 1];
                                    d[j - 1] = pivot;
                                    }
                                }
                            }
                        }
                    }
                else if (end - start > 20)
                    {
                    d1 = d[start];
                    d2 = d[end];
                    // Middle index of the segment; for start = 0 and end = 30 this gives 32 / 2 -
                    // 1 = 15.
                    i = (start + end + 2) / 2 - 1;
                    d3 = d[i];
                    // Median of first, last and middle values; e.g. d1 = 5, d2 = 9, d3 = 7 takes
                    // the d1 < d2 branch, fails d3 < d1, passes d3 < d2 and yields pivot 7.
                    if (d1 < d2)
                        {
                        if (d3 < d1)
                            {
                            pivot = d1;
                            }
                        else if (d3 < d2)
                            {
                            pivot = d3;
                            }
                        else
                            {
                            pivot = d2;
                            }
                        }
                    else if (d3 < d2)
                        {
                        pivot = d2;
                        }
                    else if (d3 < d1)
                        {
                        pivot = d3;
                        }
                    else
                        {
                        pivot = d1;
                        }
                    if (dir == 0)
                        {
                        // Partition for decreasing order. i and j start one outside the segment; j
                        // steps down past entries below the pivot, i steps up past entries above
                        // it, and the out-of-place pair is swapped. Once i meets or passes j,
                        // d[start..j] holds entries >= pivot and d[j+1..end] holds entries <=
                        // pivot.
                        i = start - 1;
                        j = end + 1;
                        while (true)
                            {
                            j--;
                            if (d[j] < pivot)
                                {
                                continue;
                                }
                            do
                                {
                                i++;
                                } while (d[i] > pivot);
                            if (i >= j)
                                {
                                break;
                                }
                            tmp = d[i];
                            d[i] = d[j];
                            d[j] = tmp;
                            }
                        // The left part has j - start + 1 entries and the right part end - j. The
                        // larger part is pushed first so the smaller sits on top. Bounds go back
                        // in one-based form, hence the +1 and +2.
                        if (j - start > end - j - 1)
                            {
                            stackPointer++;
                            stack[0, stackPointer] = start + 1;
                            stack[1, stackPointer] = j + 1;
                            stackPointer++;
                            stack[0, stackPointer] = j + 2;
                            stack[1, stackPointer] = end + 1;
                            }
                        else
                            {
                            stackPointer++;
                            stack[0, stackPointer] = j + 2;
                            stack[1, stackPointer] = end + 1;
                            stackPointer++;
                            stack[0, stackPointer] = start + 1;
                            stack[1, stackPointer] = j + 1;
                            }
                        }
                    else
                        {
                        // Mirror partition for increasing order: afterwards d[start..j] holds
                        // entries <= pivot and d[j+1..end] holds entries >= pivot.
                        i = start - 1;
                        j = end + 1;
                        while (true)
                            {
                            j--;
                            if (d[j] > pivot)
                                {
                                continue;
                                }
                            do
                                {
                                i++;
                                } while (d[i] < pivot);
                            if (i >= j)
                                {
                                break;
                                }
                            tmp = d[i];
                            d[i] = d[j];
                            d[j] = tmp;
                            }
                        // Same push-order rule as above: the smaller part ends on top.
                        if (j - start > end - j - 1)
                            {
                            stackPointer++;
                            stack[0, stackPointer] = start + 1;
                            stack[1, stackPointer] = j + 1;
                            stackPointer++;
                            stack[0, stackPointer] = j + 2;
                            stack[1, stackPointer] = end + 1;
                            }
                        else
                            {
                            stackPointer++;
                            stack[0, stackPointer] = j + 2;
                            stack[1, stackPointer] = end + 1;
                            stackPointer++;
                            stack[0, stackPointer] = start + 1;
                            stack[1, stackPointer] = j + 1;
                            }
                        }
                    }
                } while (stackPointer + 1 > 0);
            }

        #endregion

        #region DLAED0

        /// <summary>
        /// Splits the tridiagonal data in d and e into leaf blocks no larger than smlsiz. Each leaf
        /// goes to Z, and adjacent pairs of blocks go to O level by level. At the end d is
        /// reordered by the index map in iwork, together with the columns of q when icompq is 1 or
        /// 2. With icompq 1, q's qsiz rows are multiplied by each leaf block into qstore; with
        /// icompq 2, the leaf blocks are written straight into q. A failing leaf or merge sets info
        /// to a code built from that block's start and size.
        /// </summary>
        public static void O(int icompq, int qsiz, int n, Array1D<double> d, Array1D<double> e, Array2D<double> q, Array2D<double> qstore, int ldqs, Array1D<double> work, Array1D<int> iwork, out int info)
            {
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.LinearAlgebra;
            int curlvl = 0;
            int curprb = 0;
            int curr = 0;
            int i = 0;
            int igivcl = 0;
            int igivnm = 0;
            int igivpt = 0;
            int indxq = 0;
            int iperm = 0;
            int iprmpt = 0;
            int iq = 0;
            int iqptr = 0;
            int iwrem = 0;
            int j = 0;
            int k = 0;
            int lgn = 0;
            int matsiz = 0;
            int msd2 = 0;
            int smlsiz = 0;
            int smm1 = 0;
            int spm1 = 0;
            int spm2 = 0;
            int submat = 0;
            int lastSub = 0;
            int tlvls = 0;
            int ldq = q.LeadingDimension;
            info = 0;
            // Codes name the failing argument position: -1 icompq, -2 qsiz, -3 n, -7 q's leading
            // dimension, -9 ldqs.
            if (icompq < 0 || icompq > 2)
                {
                info = - 1;
                }
            else if (icompq == 1 && qsiz < Math.Max(0, n))
                {
                info = - 2;
                }
            else if (n < 0)
                {
                info = - 3;
                }
            else if (ldq < Math.Max(1, n))
                {
                info = - 7;
                }
            else if (ldqs < Math.Max(1, n))
                {
                info = - 9;
                }
            if (info != 0)
                {
                ManagedLapack.ReportError("DLAED0", - info);
                return;
                }
            if (n == 0)
                {
                return;
                }
            // smlsiz, obtained from AB, is the size at or below which a subproblem is no longer
            // split.
            smlsiz = AB(9, "DLAED0", " ", 0, 0, 0, 0);
            iwork[0] = n;
            lastSub = 0;
            tlvls = 0;
            // Halves every size in iwork[0..lastSub], working from the last slot down so that
            // writing slots 2j and 2j+1 never overwrites an unread size. The left half gets the
            // floor and the right half the ceiling, so the last slot always holds a largest size
            // and checking it alone is enough. For n = 50 and smlsiz = 25, one pass gives sizes
            // 25, 25 with lastSub = 1 and tlvls = 1.
            while (iwork[lastSub] > smlsiz)
            {
            j = lastSub;
            for (;j >= 0; j--)
                {
                iwork[2 * (j + 1) - 1] = (iwork[j] + 1) / 2;
                iwork[2 * (j + 1) - 2] = iwork[j] / 2;
                }
            lastSub = 2 * (lastSub + 1) - 1;
            tlvls++;
            }
            // Prefix sums turn sizes into exclusive end offsets; in the example iwork becomes 25,
            // 50.
            j = 1;
            for (;j <= lastSub; j++)
                {
                iwork[j] += iwork[j - 1];
                }
            // spm1 is the number of boundaries between adjacent subproblems.
            spm1 = lastSub;
            i = 0;
            // At each boundary, |e[submat - 1]| is subtracted from the diagonal on both sides;
            // submat is the first row of the next block. This decouples the blocks, and the merge
            // later receives that same e entry. With a boundary at 25, d[24] and d[25] both drop
            // by |e[24]|.
            for (;i < spm1; i++)
                {
                submat = iwork[i];
                smm1 = submat - 1;
                d[smm1] -= Math.Abs(e[smm1]);
                d[submat] -= Math.Abs(e[smm1]);
                }
            // indxq is the base in iwork of the per-row index map that records sorted order.
            indxq = 4 * n + 3;
            if (icompq != 2)
                {
                // lgn becomes the smallest integer with 2^lgn >= n, raised when the truncated
                // floating-point log falls short. For n = 5 the log gives 2, and 2^2 = 4 < 5
                // raises lgn to 3.
                lgn = (int)(Math.Log(n) / Math.Log(2));
                if ((int)Mathematics.Elementary.Pow(2, lgn) < n)
                    {
                    lgn++;
                    }
                if ((int)Mathematics.Elementary.Pow(2, lgn) < n)
                    {
                    lgn++;
                    }
                // iwork gets consecutive tables of n, n*lgn or n + 2 entries for the merge
                // pointers and permutations. work starts with a 2*n*lgn block at igivnm = 0, then
                // the vector store at iq sized n^2 + 1, then free space at iwrem.
                iprmpt = indxq + n;
                iperm = iprmpt + n * lgn;
                iqptr = iperm + n * lgn;
                igivpt = iqptr + n + 2;
                igivcl = igivpt + n * lgn;
                igivnm = 0;
                iq = igivnm + 2 * n * lgn;
                iwrem = iq + (int)Mathematics.Elementary.Pow(n, 2) + 1;
                // The pointer tables hold one-based offsets, so slots 0..lastSub + 1 start at 1,
                // and iwork[iqptr] = 1 marks where the first leaf block goes in the iq store.
                i = - 1;
                for (;i <= lastSub; i++)
                    {
                    iwork[iprmpt + i + 1] = 1;
                    iwork[igivpt + i + 1] = 1;
                    }
                iwork[iqptr] = 1;
                }
            // curr counts leaf blocks, so iwork[iqptr + curr] is the one-based start of the
            // current block in the iq store.
            curr = 0;
            i = - 1;
            for (;i < spm1; i++)
                {
                // The first block starts at row 0, and its size is iwork[0] itself rather than a
                // difference of offsets.
                if (i + 1 == 0)
                    {
                    submat = 0;
                    matsiz = iwork[0];
                    }
                else
                    {
                    submat = iwork[i];
                    matsiz = iwork[i + 1] - iwork[i];
                    }
                if (icompq == 2)
                    {
                    Z('I', matsiz, d.From(submat), e.From(submat), q.From(submat, submat), work, out info);
                    if (info != 0)
                        {
                        // Encodes the failing leaf's start and size: with n = 50, a leaf at submat
                        // = 25 of size 25 gives 26 * 51 + 50 = 1376.
                        info = (submat + 1) * (n + 1) + submat + matsiz;
                        return;
                        }
                    }
                else
                    {
                    // The leaf's matsiz-by-matsiz block is written into work at its iq offset,
                    // with leading dimension matsiz.
                    Z('I', matsiz, d.From(submat), e.From(submat), work.AsArray2DFrom(iq + iwork[iqptr + curr] - 1, matsiz), work, out info);
                    if (info != 0)
                        {
                        info = (submat + 1) * (n + 1) + submat + matsiz;
                        return;
                        }
                    if (icompq == 1)
                        {
                        // qstore columns from submat receive q's qsiz-by-matsiz slice multiplied
                        // by the leaf block.
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, qsiz, matsiz, matsiz, 1, q.From(0, submat), work.AsArray2DFrom(iq + iwork[iqptr + curr] - 1, matsiz), 0, qstore.From(0, submat));
                        }
                    // The next block starts matsiz^2 entries later; a leaf of size 25 advances the
                    // pointer by 625.
                    iwork[iqptr + curr + 1] = iwork[iqptr + curr] + (int)Mathematics.Elementary.Pow(matsiz, 2);
                    curr++;
                    }
                // Each row of the leaf is given its one-based position within the leaf, 1..matsiz,
                // as the starting index map.
                k = 1;
                j = submat;
                for (;j < iwork[i + 1]; j++)
                    {
                    iwork[indxq + j] = k;
                    k++;
                    }
                }
            // Each pass merges adjacent pairs, halving the block count until one block remains;
            // curlvl is the level being merged, starting at 1.
            curlvl = 1;
            while (lastSub + 1 > 1)
            {
            spm2 = lastSub - 1;
            i = - 1;
            for (;i < spm2; i += 2)
                {
                // Within a pair, the left block came from the floor half of their common parent,
                // so matsiz / 2 equals its size; for the first pair it is read directly from
                // iwork[0].
                if (i + 1 == 0)
                    {
                    submat = 0;
                    matsiz = iwork[1];
                    msd2 = iwork[0];
                    curprb = 0;
                    }
                else
                    {
                    submat = iwork[i];
                    matsiz = iwork[i + 2] - iwork[i];
                    msd2 = matsiz / 2;
                    curprb++;
                    }
                if (icompq == 2)
                    {
                    // e[submat + msd2 - 1] is the coupling entry removed at this boundary during
                    // the decoupling step, handed back for the merge.
                    O(matsiz, d.From(submat), q.From(submat, submat), iwork.From(indxq + submat), e[submat + msd2 - 1], msd2, work, iwork.From(lastSub + 1), out info);
                    }
                else
                    {
                    O(icompq, matsiz, qsiz, tlvls, curlvl, curprb, d.From(submat), qstore.From(0, submat), iwork.From(indxq + submat), e[submat + msd2 - 1], msd2, work.From(iq), iwork.From(iqptr), iwork.From(iprmpt), iwork.From(iperm), iwork.From(igivpt), iwork.AsArray2DFrom(igivcl, 2), work.AsArray2DFrom(igivnm, 2), work.From(iwrem), iwork.From(lastSub + 1), out info);
                    }
                if (info != 0)
                    {
                    info = (submat + 1) * (n + 1) + submat + matsiz;
                    return;
                    }
                // Compacts the offset list by moving the merged block's end, iwork[i + 2], to slot
                // (i + 1) / 2; with four blocks, the two merged ends land in slots 0 and 1.
                iwork[(i + 1) / 2] = iwork[i + 2];
                }
            // lastSub + 1 blocks become (lastSub + 1) / 2.
            lastSub = (lastSub + 1) / 2 - 1;
            curlvl++;
            }
            // iwork[indxq + i] is the one-based row that comes i-th. Values are gathered into work
            // and then copied back into d. For icompq 1, the matching qstore columns go to q.
            if (icompq == 1)
                {
                i = 0;
                for (;i < n; i++)
                    {
                    j = iwork[indxq + i] - 1;
                    work[i] = d[j];
                    ops.Copy(qsiz, (ArraySlice<double>)qstore.Column(j), (ArraySlice<double>)q.Column(i));
                    }
                ops.Copy(n, (ArraySlice<double>)work, (ArraySlice<double>)d);
                }
            else if (icompq == 2)
                {
                i = 0;
                for (;i < n; i++)
                    {
                    j = iwork[indxq + i] - 1;
                    work[i] = d[j];
                    // Columns of q are gathered into work from offset n, column i at n * (i + 1),
                    // leaving work[0..n-1] for the values; the gathered n-by-n block is then
                    // passed with q to Z.
                    ops.Copy(n, (ArraySlice<double>)q.Column(j), (ArraySlice<double>)work.From(n * (i + 1)));
                    }
                ops.Copy(n, (ArraySlice<double>)work, (ArraySlice<double>)d);
                Z(MatrixTriangle.Both, n, n, work.AsArray2DFrom(n, n), q);
                }
            else
                {
                i = 0;
                for (;i < n; i++)
                    {
                    j = iwork[indxq + i] - 1;
                    work[i] = d[j];
                    }
                ops.Copy(n, (ArraySlice<double>)work, (ArraySlice<double>)d);
                }
            }

        #endregion

        #region DLATRD

        /// <summary>
        /// Processes nb columns of the symmetric matrix a: the last nb when uplo is Upper,
        /// otherwise the first nb. It writes off-diagonal values to e, factors to tau and the
        /// columns of w. Each column is first updated with the products of a and w from columns
        /// already handled, then passed to O. Its w column is then built from a symmetric product,
        /// corrections and a tau scaling. n &lt;= 0 returns at once.
        /// </summary>
        public static void AB(MatrixTriangle uplo, int n, int nb, Array2D<double> a, Array1D<double> e, Array1D<double> tau, Array2D<double> w)
            {
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.LinearAlgebra;
            int i = 0;
            int iw = 0;
            double alpha = 0;
            int lda = a.LeadingDimension;
            int ldw = w.LeadingDimension;
            if (n <= 0)
                {
                return;
                }
            if (uplo == MatrixTriangle.Upper)
                {
                i = n - 1;
                for (;i >= n - nb; i--)
                {
                    // iw maps column i to its column in w: i = n - 1 uses column nb - 1, and i = n
                    // - nb uses column 0.
                    iw = i - n + nb;
                    // Subtracts the contributions of columns i + 1 .. n - 1, already handled; the
                    // first column handled has none.
                    if (i + 1 < n)
                        {
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, i + 1, n - i - 1, - 1, a.From(0, i + 1), w.RowFrom(i, iw + 1), 1, (ArraySlice<double>)a.Column(i));
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, i + 1, n - i - 1, - 1, w.From(0, iw + 1), a.RowFrom(i, i + 1), 1, (ArraySlice<double>)a.Column(i));
                        }
                    // Skipped for i = 0, where nothing lies above the diagonal; O receives the
                    // entry above the diagonal by reference with column i, and writes tau[i - 1].
                    if (i + 1 > 1)
                        {
                        O(i, ref a.Values[a.GetIndex(i - 1, i)], (ArraySlice<double>)a.Column(i), out tau.Values[tau.GetIndex(i - 1)]);
                        // The updated entry is saved to e and replaced by 1, so that rows 0..i-1
                        // of column i act as a vector v in the products below; it remains 1 on
                        // return.
                        e[i - 1] = a[i - 1, i];
                        a[i - 1, i] = 1;
                        // Forms w column iw = A v from the upper triangle of the leading i-by-i
                        // block. The corrections then subtract A (W^T v) and W (A^T v) over the
                        // handled columns, with the temporaries held in w below row i.
                        ops.SymmetricMultiplyAndAddInPlace(MatrixTriangle.Upper, i, 1, a, (ArraySlice<double>)a.Column(i), 0, (ArraySlice<double>)w.Column(iw));
                        if (i + 1 < n)
                            {
                            ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, i, n - i - 1, 1, w.From(0, iw + 1), (ArraySlice<double>)a.Column(i), 0, (ArraySlice<double>)w.ColumnFrom(i + 1, iw));
                            ops.MultiplyAndAddInPlace(TransposeOperation.None, i, n - i - 1, - 1, a.From(0, i + 1), (ArraySlice<double>)w.ColumnFrom(i + 1, iw), 1, (ArraySlice<double>)w.Column(iw));
                            ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, i, n - i - 1, 1, a.From(0, i + 1), (ArraySlice<double>)a.Column(i), 0, (ArraySlice<double>)w.ColumnFrom(i + 1, iw));
                            ops.MultiplyAndAddInPlace(TransposeOperation.None, i, n - i - 1, - 1, w.From(0, iw + 1), (ArraySlice<double>)w.ColumnFrom(i + 1, iw), 1, (ArraySlice<double>)w.Column(iw));
                            }
                        // Scales by tau, then adds alpha v with alpha = -0.5 * tau * (w . v), so w
                        // ends as tau*y - 0.5*tau^2*(y . v) v, where y is the corrected A v.
                        ops.MultiplyInPlace(i, tau[i - 1], (ArraySlice<double>)w.Column(iw));
                        alpha = - (0.5 * tau[i - 1] * ops.DotProduct(i, (ArraySlice<double>)w.Column(iw), (ArraySlice<double>)a.Column(i)));
                        ops.MultiplyAndAddInPlace(i, alpha, (ArraySlice<double>)a.Column(i), (ArraySlice<double>)w.Column(iw));
                        }
                    }
                }
            else
                {
                // The lower case runs forward: column i of w pairs with column i of a, and the
                // vectors occupy rows i + 1 .. n - 1.
                i = 0;
                for (; i < nb; i++)
                    {
                    // Updates column i from row i down using the i columns already handled; for i
                    // = 0 both products have zero width.
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, n - i, i, - 1, a.From(i, 0), w.Row(i), 1, (ArraySlice<double>)a.ColumnFrom(i, i));
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, n - i, i, - 1, w.From(i, 0), a.Row(i), 1, (ArraySlice<double>)a.ColumnFrom(i, i));
                    if (i + 1 < n)
                        {
                        // The slice passed to O starts at row i + 2, clamped to row n - 1 when i +
                        // 2 would pass it; the length given is n - i - 1.
                        O(n - i - 1, ref a.Values[a.GetIndex(i + 1, i)], (ArraySlice<double>)a.ColumnFrom(Math.Min(i + 3, n) - 1, i), out tau.Values[tau.GetIndex(i)]);
                        e[i] = a[i + 1, i];
                        a[i + 1, i] = 1;
                        // Same construction of w as the upper case, on the trailing block from row
                        // and column i + 1, with temporaries in rows 0..i-1 of w column i.
                        ops.SymmetricMultiplyAndAddInPlace(MatrixTriangle.Lower, n - i - 1, 1, a.From(i + 1, i + 1), (ArraySlice<double>)a.ColumnFrom(i + 1, i), 0, (ArraySlice<double>)w.ColumnFrom(i + 1, i));
                        ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, n - i - 1, i, 1, w.From(i + 1, 0), (ArraySlice<double>)a.ColumnFrom(i + 1, i), 0, (ArraySlice<double>)w.Column(i));
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, n - i - 1, i, - 1, a.From(i + 1, 0), (ArraySlice<double>)w.Column(i), 1, (ArraySlice<double>)w.ColumnFrom(i + 1, i));
                        ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, n - i - 1, i, 1, a.From(i + 1, 0), (ArraySlice<double>)a.ColumnFrom(i + 1, i), 0, (ArraySlice<double>)w.Column(i));
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, n - i - 1, i, - 1, w.From(i + 1, 0), (ArraySlice<double>)w.Column(i), 1, (ArraySlice<double>)w.ColumnFrom(i + 1, i));
                        ops.MultiplyInPlace(n - i - 1, tau[i], (ArraySlice<double>)w.ColumnFrom(i + 1, i));
                        alpha = - (0.5 * tau[i] * ops.DotProduct(n - i - 1, (ArraySlice<double>)w.ColumnFrom(i + 1, i), (ArraySlice<double>)a.ColumnFrom(i + 1, i)));
                        ops.MultiplyAndAddInPlace(n - i - 1, alpha, (ArraySlice<double>)a.ColumnFrom(i + 1, i), (ArraySlice<double>)w.ColumnFrom(i + 1, i));
                        }
                    }
                }
            }
        #endregion
        
        #region DLASD2

        /// <summary>
        /// Prepares a merge of two blocks of sizes nl and nr, plus an extra column when sqre = 1,
        /// into a reduced problem of size k. It builds z from alpha, beta and rows nl and nl + 1 of
        /// vt, and combines the two sorted halves of d. Entries whose z is within tol of zero, or
        /// whose d is within tol of a neighbour, are deflated. u and vt are copied into u2 and vt2
        /// grouped by column type. On return dsigma holds the kept values, d[k..n] the deflated
        /// ones and coltyp[0..3] the count of each type.
        /// </summary>
        public static void O(int nl, int nr, int sqre, out int k, Array1D<double> d, Array1D<double> z, double alpha, double beta, Array2D<double> u, Array2D<double> vt, Array1D<double> dsigma, Array2D<double> u2, Array2D<double> vt2, Array1D<int> idxp, Array1D<int> idx, Array1D<int> idxc, Array1D<int> idxq, Array1D<int> coltyp, out int info)
            {
            k = 0;
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.LinearAlgebra;
            Array1D<int> ctot = new Array1D<int>(4);
            Array1D<int> psm = new Array1D<int>(4);
            int ct = 0;
            int i = 0;
            int idxi = 0;
            int idxj = 0;
            int idxjp = 0;
            int j = 0;
            int jp = 0;
            int jprev = 0;
            int k2 = 0;
            int m = 0;
            int n = 0;
            int nlp1 = 0;
            int nlp2 = 0;
            double cosine = 0;
            double eps = 0;
            double hlftol = 0;
            double sine = 0;
            double tau = 0;
            double tol = 0;
            double z1 = 0;
            int ldu = u.LeadingDimension;
            int ldvt = vt.LeadingDimension;
            int ldu2 = u2.LeadingDimension;
            int ldvt2 = vt2.LeadingDimension;
            info = 0;
            if (nl < 1)
                {
                info = - 1;
                }
            else if (nr < 1)
                {
                info = - 2;
                }
            else if (sqre != 1 && sqre != 0)
                {
                info = - 3;
                }
            n = nl + nr;
            m = n + sqre;
            // u and u2 need n + 1 rows, vt and vt2 need m + 1; the codes give the argument
            // position.
            if (ldu < n + 1)
                {
                info = - 10;
                }
            else if (ldvt < m + 1)
                {
                info = - 12;
                }
            else if (ldu2 < n + 1)
                {
                info = - 15;
                }
            else if (ldvt2 < m + 1)
                {
                info = - 17;
                }
            if (info != 0)
                {
                ManagedLapack.ReportError("DLASD2", - info);
                return;
                }
            // nlp1 is the zero-based index of the middle row nl, and nlp2 is the first row of the
            // right block.
            nlp1 = nl;
            nlp2 = nl + 1;
            // Builds z with z[0] from the middle entry. The left entries of z, d and idxq move up
            // one slot so slot 0 stays free, looping downward so that nothing is overwritten
            // before it moves; idxq values rise by one to match.
            z1 = alpha * vt[nlp1, nlp1];
            z[0] = z1;
            i = nl - 1;
            for (;i >= 0; i--)
                {
                z[i + 1] = alpha * vt[i, nlp1];
                d[i + 1] = d[i];
                idxq[i + 1] = idxq[i] + 1;
                }
            i = nlp2;
            for (;i <= m; i++)
                {
                // Right-block z entries are beta times row nl + 1 of vt for positions nl + 1 .. m,
                // including position m when sqre = 1.
                z[i] = beta * vt[i, nlp2];
                }
            // Positions 1..nl get type 1 (left block) and nl + 1 .. n get type 2 (right block).
            VectorOperations.SetValue<int>(nlp1, 1, coltyp.From( 1));
            VectorOperations.SetValue<int>(n - nlp2 + 1, 2, coltyp.From( nlp2));
            i = nlp2;
            // Right-block indices are offset by nl + 1 so they point into the combined arrays.
            for (;i <= n; i++)
                {
                idxq[i] = idxq[i] + nlp1 + 1;
                }
            i = 1;
            // Gathers d, z and coltyp in each half's sorted order; column 0 of u2 is borrowed to
            // hold z.
            for (;i <= n; i++)
                {
                dsigma[i] = d[idxq[i] - 1];
                u2[i, 0] = z[idxq[i] - 1];
                idxc[i] = coltyp[idxq[i] - 1];
                }
            // idx, filled by O, is then read as a one-based permutation of dsigma positions 1..n.
            O(nl, nr, dsigma.From(1), 1, 1, idx.From(1));
            i = 1;
            for (;i <= n; i++)
                {
                idxi = idx[i];
                d[i] = dsigma[idxi];
                z[i] = u2[idxi, 0];
                coltyp[i] = idxc[idxi];
                }
            eps = O("Epsilon");
            // The deflation tolerance is 8 * eps times the largest of |alpha|, |beta| and |d[n]|.
            tol = Math.Max(Math.Abs(alpha), Math.Abs(beta));
            tol = 8 * eps * Math.Max(Math.Abs(d[n]), tol);
            // k counts kept entries starting from 1, since slot 0 is reserved; k2 counts down from
            // n + 1, so deflated positions fill idxp from the top.
            k = 1;
            k2 = n + 1;
            bool allDeflated = false;
            j = 1;
            // Finds the first entry with z above tol, deflating every earlier one as type 4; if
            // all n are negligible, allDeflated skips the scan and k stays 1.
            for (;j <= n; j++)
                {
                if (Math.Abs(z[j]) <= tol)
                    {
                    k2--;
                    idxp[k2] = j + 1;
                    coltyp[j] = 4;
                    if (j == n)
                        {
                        allDeflated = true;
                        }
                    continue;
                    }
                jprev = j;
                break;
                }
            if (!allDeflated)
                {
                j = jprev;
                while (true)
                {
                    j++;
                    if (j > n)
                        {
                        break;
                        }
                    // A tiny z is deflated. A d within tol of the candidate's d rotates z[jprev]
                    // into z[j] and deflates jprev. Otherwise jprev is kept and j becomes the new
                    // candidate.
                    if (Math.Abs(z[j]) <= tol)
                        {
                        k2--;
                        idxp[k2] = j + 1;
                        coltyp[j] = 4;
                        }
                    else if (Math.Abs(d[j] - d[jprev]) <= tol)
                        {
                        sine = z[jprev];
                        cosine = z[j];
                        // tau is Z of the two z entries; cosine is z[j] / tau, sine is -z[jprev] /
                        // tau, and afterwards z[j] holds tau and z[jprev] holds 0.
                        tau = Z(cosine, sine);
                        cosine = cosine / tau;
                        sine = - (sine / tau);
                        z[j] = tau;
                        z[jprev] = 0;
                        // Maps back to u columns and vt rows: left-block entries moved up one slot
                        // earlier, so indices at or below nlp1 drop by one more.
                        idxjp = idxq[idx[jprev]] - 1;
                        idxj = idxq[idx[j]] - 1;
                        if (idxjp <= nlp1)
                            {
                            idxjp--;
                            }
                        if (idxj <= nlp1)
                            {
                            idxj--;
                            }
                        ops.Rotate(n + 1, (ArraySlice<double>)u.Column(idxjp), (ArraySlice<double>)u.Column(idxj), cosine, sine);
                        ops.Rotate(m + 1, vt.Row(idxjp), vt.Row(idxj), cosine, sine);
                        // A rotation across different types mixes both blocks, so the survivor
                        // becomes type 3; the zeroed entry becomes type 4.
                        if (coltyp[j] != coltyp[jprev])
                            {
                            coltyp[j] = 3;
                            }
                        coltyp[jprev] = 4;
                        k2--;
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
                // The last candidate has no later entry to be compared with, so it is kept.
                k = k + 1;
                u2[k - 1, 0] = z[jprev];
                dsigma[k - 1] = d[jprev];
                idxp[k - 1] = jprev + 1;
                }
            // Counts columns per type, with types 1..4 at ctot indices 0..3.
            VectorOperations.SetValue<int>(4, 0, ctot);
            j = 1;
            for (;j <= n; j++)
                {
                ct = coltyp[j] - 1;
                ctot[ct] = ctot[ct] + 1;
                }
            // psm holds the next one-based slot in idxc for each type, starting at 2; counts 2, 1,
            // 0, 1 give starts 2, 4, 5, 5.
            psm[0] = 2;
            psm[1] = ctot[0] + 2;
            psm[2] = psm[1] + ctot[1];
            psm[3] = psm[2] + ctot[2];
            j = 1;
            // idxc lists idxp positions, grouped as type 1, 2, 3, 4, each stored plus one.
            for (;j <= n; j++)
                {
                jp = idxp[j] - 1;
                ct = coltyp[jp] - 1;
                idxc[psm[ct] - 1] = j + 1;
                psm[ct] = psm[ct] + 1;
                }
            j = 1;
            // dsigma takes the kept values, then the deflated ones. u2 columns and vt2 rows are
            // copied from u and vt in idxc order, with the same left-block index adjustment as the
            // rotations.
            for (;j <= n; j++)
                {
                jp = idxp[j] - 1;
                dsigma[j] = d[jp];
                idxj = idxq[idx[idxp[idxc[j] - 1] - 1]] - 1;
                if (idxj <= nlp1)
                    {
                    idxj--;
                    }
                ops.Copy(n + 1, (ArraySlice<double>)u.Column(idxj), (ArraySlice<double>)u2.Column(j));
                ops.Copy(m + 1, vt.Row(idxj), vt2.Row(j));
                }
            // dsigma[0] is 0, and a first value within tol / 2 of zero is replaced by tol / 2.
            dsigma[0] = 0;
            hlftol = tol / 2;
            if (Math.Abs(dsigma[1]) <= hlftol)
                {
                dsigma[1] = hlftol;
                }
            // For sqre = 1, Z combines z1 and z[m] into z[0], with cosine and sine as their ratios
            // to it. When the result is at most tol, they become 1 and 0 and z[0] becomes tol. For
            // sqre = 0, z[0] is z1, replaced by tol when negligible.
            if (m > n)
                {
                z[0] = Z(z1, z[m]);
                if (z[0] <= tol)
                    {
                    cosine = 1;
                    sine = 0;
                    z[0] = tol;
                    }
                else
                    {
                    cosine = z1 / z[0];
                    sine = z[m] / z[0];
                    }
                }
            else if (Math.Abs(z1) <= tol)
                {
                z[0] = tol;
                }
            else
                {
                z[0] = z1;
                }
            // Moves the kept z values back from the borrowed u2 column into z[1..k-1].
            ops.Copy(k - 1, (ArraySlice<double>)u2.ColumnFrom(1,0), (ArraySlice<double>)z.From(1));
            O(MatrixTriangle.Both, n + 1, 1, 0, 0, u2);
            u2[nlp1, 0] = 1;
            // For sqre = 1, rows nl and m of vt are combined with cosine and sine: vt2 row 0 takes
            // the scaled parts and vt row m keeps the complementary ones. For sqre = 0, row nl is
            // copied unchanged.
            if (m > n)
                {
                i = 0;
                for (;i <= nlp1; i++)
                    {
                    vt[m, i] = - (sine * vt[nlp1, i]);
                    vt2[0, i] = cosine * vt[nlp1, i];
                    }
                i = nlp2;
                for (;i <= m; i++)
                    {
                    vt2[0, i] = sine * vt[m, i];
                    vt[m, i] = cosine * vt[m, i];
                    }
                }
            else
                {
                ops.Copy(m + 1, vt.Row(nlp1), vt2.Row(0));
                }
            // The extra row m is carried into vt2 as well.
            if (m > n)
                {
                ops.Copy(m + 1, vt.Row(m), vt2.Row(m));
                }
            // Deflated values from position k onward go back into d, and u2 and vt2 from column or
            // row k are passed with u and vt at the same offset to Z.
            if (n + 1 > k)
                {
                ops.Copy(n - k + 1, (ArraySlice<double>)dsigma.From(k), (ArraySlice<double>)d.From(k));
                Z(MatrixTriangle.Both, n + 1, n - k + 1, u2.From(0, k), u.From(0, k));
                Z(MatrixTriangle.Both, n - k + 1, m + 1, vt2.From(k, 0), vt.From(k, 0));
                }
            // The first four coltyp entries are overwritten with the per-type counts.
            VectorOperations.Copy<int>(4, ctot, coltyp);
            }
        #endregion

        #region DLASD5

        /// <summary>
        /// Solves the 2-by-2 secular equation for the singular value at one-based index 1 or 2, given d[0]
        /// &lt; d[1] and weight rho. It returns delta[j] = d[j] - sigma and work[j] = d[j] + sigma,
        /// so that differences of squares can be formed without cancellation. The root is found as
        /// tau = sigma^2 - d^2 relative to the nearer pole, and sigma is then recovered as d + tau
        /// / (d + sqrt(d^2 + tau)).
        /// </summary>
        public static void O(int index, Array1D<double> d, Array1D<double> z, Array1D<double> delta, double rho, out double dsigma, Array1D<double> work)
            {
            dsigma = default;
            double bCoef = default;
            double cCoef = default;
            double del = default;
            double delsq = default;
            double tau = default;
            // del and delsq are d[1] - d[0] and d[1]^2 - d[0]^2, the latter taken as a product;
            // for d = (1, 2) they are 1 and 3.
            del = d[1] - d[0];
            delsq = del * (d[1] + d[0]);
            if (index == 1)
                {
                // Evaluates 1 + rho(z0^2/(d0^2 - s^2) + z1^2/(d1^2 - s^2)) at s = (d0 + d1)/2,
                // whose denominators reduce to -del(3d0 + d1)/4 and del(d0 + 3d1)/4. A positive
                // value places the first root nearer d[0].
                if (1 + 4 * rho * (z[1] * z[1] / (d[0] + 3 * d[1]) - z[0] * z[0] / (3 * d[0] + d[1])) / del > 0)
                    {
                    // With t = s^2 - d0^2 the equation becomes t^2 - b t + c = 0; the smaller root
                    // (b - sqrt(b^2 - 4c))/2 is evaluated as 2c/(b + sqrt) to avoid cancellation,
                    // with Abs keeping the discriminant non-negative.
                    bCoef = delsq + rho * (z[0] * z[0] + z[1] * z[1]);
                    cCoef = rho * z[0] * z[0] * delsq;
                    tau = 2 * cCoef / (bCoef + Math.Sqrt(Math.Abs(bCoef * bCoef - 4 * cCoef)));
                    tau = tau / (d[0] + Math.Sqrt(d[0] * d[0] + tau));
                    dsigma = d[0] + tau;
                    // delta[j] = d[j] - sigma and work[j] = d[j] + sigma, both written through
                    // tau.
                    delta[0] = - tau;
                    delta[1] = del - tau;
                    work[0] = 2 * d[0] + tau;
                    work[1] = d[0] + tau + d[1];
                    return;
                    }
                else
                    {
                    // Shifted by d[1] instead, t = s^2 - d1^2 satisfies t^2 - b t - c = 0. The
                    // root below d[1] is the negative one, taken as -2c/(b + sqrt) when b > 0 and
                    // as (b - sqrt)/2 otherwise, so terms of like sign are added.
                    bCoef = - delsq + rho * (z[0] * z[0] + z[1] * z[1]);
                    cCoef = rho * z[1] * z[1] * delsq;
                    if (bCoef > 0)
                        {
                        tau = - (2 * cCoef / (bCoef + Math.Sqrt(bCoef * bCoef + 4 * cCoef)));
                        }
                    else
                        {
                        tau = (bCoef - Math.Sqrt(bCoef * bCoef + 4 * cCoef)) / 2;
                        }
                    // Abs keeps the argument of the square root non-negative.
                    tau = tau / (d[1] + Math.Sqrt(Math.Abs(d[1] * d[1] + tau)));
                    dsigma = d[1] + tau;
                    delta[0] = - (del + tau);
                    delta[1] = - tau;
                    work[0] = d[0] + tau + d[1];
                    work[1] = 2 * d[1] + tau;
                    return;
                    }
                }
            else
                {
                // The second root lies above d[1], so the positive root of the same quadratic is
                // used: (b + sqrt)/2 when b > 0, else 2c/(-b + sqrt), again adding like-signed
                // terms.
                bCoef = - delsq + rho * (z[0] * z[0] + z[1] * z[1]);
                cCoef = rho * z[1] * z[1] * delsq;
                if (bCoef > 0)
                    {
                    tau = (bCoef + Math.Sqrt(bCoef * bCoef + 4 * cCoef)) / 2;
                    }
                else
                    {
                    tau = 2 * cCoef / (- bCoef + Math.Sqrt(bCoef * bCoef + 4 * cCoef));
                    }
                // As in the other branches, tau is converted to sigma - d[1], and delta and work
                // follow from it.
                tau = tau / (d[1] + Math.Sqrt(d[1] * d[1] + tau));
                dsigma = d[1] + tau;
                delta[0] = - (del + tau);
                delta[1] = - tau;
                work[0] = d[0] + tau + d[1];
                work[1] = 2 * d[1] + tau;
                }
            }
        #endregion
        }
}
