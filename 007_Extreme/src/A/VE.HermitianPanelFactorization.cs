/*
 * Factors a panel of up to blockSize columns of a Hermitian complex matrix stored in one triangle,
 * using symmetric diagonal pivoting with 1x1 and 2x2 pivot blocks. The upper triangle is taken
 * from the last column backwards and the lower from the first column forwards. Each candidate
 * column is first brought up to date in work from the columns already in the panel, so the
 * unfactored block of a is updated only once, by a blocked pass after the panel loop. Interchanges
 * are applied to a and work as pivots are chosen, and a last pass swaps rows in the part of a
 * outside the panel. factoredColumns and info report how far the panel got and the first exactly
 * zero column.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;

namespace A
{
    internal partial class VE<T0>
    {
        /// <summary>
        /// Work must hold n rows and at least blockSize columns, indexed so that matrix column k
        /// maps to a work column. Pivots are stored 1-based: a positive p means a 1x1 pivot
        /// interchanged with row p, and a negative value repeated on both rows of a 2x2 block gives
        /// the interchange row for that block. info stays 0 unless some column is entirely zero. In
        /// that case it holds the 1-based index of the first such column, and factoring carries on
        /// past it.
        /// </summary>
        public static void O(MatrixTriangle triangle, int n, int blockSize, out int factoredColumns, Array2D<Complex<T0>> a, Array1D<int> pivots, Array2D<Complex<T0>> work, out int info)
        {
            factoredColumns = 0;
            info = 0;
            var la = CoreImplementations<T0>.LinearAlgebra;
            var imax = 0;
            var j = 0;
            var jb = 0;
            var jj = 0;
            var jmax = 0;
            var jp = 0;
            var k = 0;
            var kk = 0;
            var kkw = 0;
            var kp = 0;
            var kstep = 0;
            var kw = 0;
            var absakk = Operations<T0>.Zero;
            var alpha = Operations<T0>.Zero;
            var colmax = Operations<T0>.Zero;
            var r1 = Operations<T0>.Zero;
            var rowmax = Operations<T0>.Zero;
            var t = Operations<T0>.Zero;
            var d11 = Complex<T0>.Zero;
            var d21 = Complex<T0>.Zero;
            var d22 = Complex<T0>.Zero;
            var lda = a.LeadingDimension;
            var ldw = work.LeadingDimension;
            // Cheap magnitude max(|re|,|im|), used for every off-diagonal comparison instead of
            // the true modulus.
            Func<Complex<T0>, T0> cabs1 = (value) => Math<T0>.Max(Operations<T0>.Abs(value.Re), Operations<T0>.Abs(value.Im));
            info = 0;
            // Pivot threshold (1+sqrt(17))/8, about 0.6404, used in all the pivot tests below.
            alpha = Operations<T0>.Divide(Operations<T0>.Add(Operations<T0>.One, Operations<T0>.Sqrt(Operations<T0>.FromInt32(17))), Operations<T0>.FromInt32(8));
            if (triangle == MatrixTriangle.Upper)
            {
                k = n - 1;
                while (true)
                {
                    // Work column for matrix column k: kw = blockSize-(n-k). With n=10 and
                    // blockSize=4, k=9 maps to 3 and k=7 maps to 1.
                    kw = ((blockSize + k) - n);
                    // When the panel is narrower than n, the loop stops once k <= n-blockSize,
                    // leaving one spare work column for a possible 2x2 pivot. With n=10 and
                    // blockSize=4, columns 9, 8 and 7 are processed and the loop stops at k=6.
                    // Otherwise it runs until k drops below 0.
                    if (((k <= (n - blockSize)) && (blockSize < n)) || ((k + 1) < 1))
                    {
                        break;
                    }
                    // Loads the k entries above the diagonal and then the diagonal, whose real
                    // part alone is kept. The update that follows subtracts the contribution of
                    // the panel columns already done (matrix columns k+1..n-1).
                    la.Copy(k, a.Column(k), work.Column(kw));
                    work[k, kw] = new Complex<T0>(a[k, k].Re);
                    if ((k + 1) < n)
                    {
                        la.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.NoTranspose, (k + 1), (n - k - 1), Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From(0, (k + 1)), work.RowFrom(k, (kw + 1)), Complex<T0>.One, work.Column(kw));
                        work[k, kw] = new Complex<T0>(work[k, kw].Re);
                    }
                    kstep = 1;
                    // absakk is the diagonal magnitude. colmax is the largest entry above the
                    // diagonal in the updated column, found at row imax, a row between 0 and k-1.
                    absakk = Operations<T0>.Abs(work[k, kw].Re);
                    if ((k + 1) > 1)
                    {
                        imax = la.AbsoluteMaxIndex(k, work.Column(kw));
                        colmax = cabs1(work[imax, kw]);
                    }
                    else
                    {
                        colmax = Operations<T0>.Zero;
                    }
                    // An exactly zero column needs no elimination. The first one sets info, and
                    // the column is left in place with a 1x1 pivot.
                    if (Operations<T0>.EqualTo(Math<T0>.Max(absakk, colmax), Operations<T0>.Zero))
                    {
                        if (info == 0)
                        {
                            info = (k + 1);
                        }
                        kp = k;
                        a[k, k] = new Complex<T0>(a[k, k].Re);
                    }
                    else
                    {
                        // The diagonal is large enough on its own, so a 1x1 pivot is used without
                        // any interchange.
                        if (Operations<T0>.GreaterThanOrEqual(absakk, Operations<T0>.Multiply(alpha, colmax)))
                        {
                            kp = k;
                        }
                        else
                        {
                            // Builds the updated column imax in work column kw-1. Rows above imax
                            // come from column imax of a, and rows imax+1..k come from row imax,
                            // because only the upper triangle is stored.
                            la.Copy(imax, a.Column(imax), work.Column((kw - 1)));
                            work[imax, (kw - 1)] = new Complex<T0>(a[imax, imax].Re);
                            la.Copy((k - imax), a.RowFrom(imax, (imax + 1)), work.ColumnFrom((imax + 1), (kw - 1)));
                            VE<T0>.O((k - imax), work.ColumnFrom((imax + 1), (kw - 1)));
                            if ((k + 1) < n)
                            {
                                la.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.NoTranspose, (k + 1), (n - k - 1), Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From(0, (k + 1)), work.RowFrom(imax, (kw + 1)), Complex<T0>.One, work.Column((kw - 1)));
                                work[imax, (kw - 1)] = new Complex<T0>(work[imax, (kw - 1)].Re);
                            }
                            // rowmax is the largest off-diagonal entry of column imax. It is
                            // searched first in rows imax+1..k (offset back to matrix rows) and
                            // then in rows 0..imax-1.
                            jmax = (imax + la.AbsoluteMaxIndex((k - imax), work.ColumnFrom((imax + 1), (kw - 1))) + 1);
                            rowmax = cabs1(work[jmax, (kw - 1)]);
                            if ((imax + 1) > 1)
                            {
                                jmax = la.AbsoluteMaxIndex(imax, work.Column((kw - 1)));
                                rowmax = Math<T0>.Max(rowmax, cabs1(work[jmax, (kw - 1)]));
                            }
                            // Example: absakk=1, colmax=2, rowmax=2 gives 0.6404*2*(2/2) = 1.28 >
                            // 1, so this test fails and the diagonal at imax is tried next.
                            if (Operations<T0>.GreaterThanOrEqual(absakk, Operations<T0>.Multiply(Operations<T0>.Multiply(alpha, colmax), Operations<T0>.Divide(colmax, rowmax))))
                            {
                                kp = k;
                            }
                            else
                            {
                                // If |Re W(imax,imax)| >= alpha*rowmax (for instance 1.5 >= 1.28),
                                // row imax becomes a 1x1 pivot. Its updated column replaces column
                                // kw so the later steps read it from there.
                                if (Operations<T0>.GreaterThanOrEqual(Operations<T0>.Abs(work[imax, (kw - 1)].Re), Operations<T0>.Multiply(alpha, rowmax)))
                                {
                                    kp = imax;
                                    la.Copy((k + 1), work.Column((kw - 1)), work.Column(kw));
                                }
                                else
                                {
                                    // Neither diagonal dominates, so rows imax and k form a 2x2
                                    // pivot block.
                                    kp = imax;
                                    kstep = 2;
                                }
                            }
                        }
                        // kk is the column that receives row kp: k for a 1x1 pivot, k-1 for a 2x2
                        // pivot. kkw is its work column.
                        kk = ((k - kstep) + 1);
                        kkw = ((blockSize + kk) - n);
                        // Symmetric interchange of kk and kp inside the unfactored leading part of
                        // a. The swap covers the diagonal, the stretch between kp and kk (moved
                        // from column kk to row kp), and rows above kp (column kk to column kp).
                        if (kp != kk)
                        {
                            a[kp, kp] = new Complex<T0>(a[kk, kk].Re);
                            la.Copy((kk - kp - 1), a.ColumnFrom((kp + 1), kk), a.RowFrom(kp, (kp + 1)));
                            VE<T0>.O((kk - kp - 1), a.RowFrom(kp, (kp + 1)));
                            la.Copy(kp, a.Column(kk), a.Column(kp));
                            if ((kk + 1) < n)
                            {
                                // Applies the same row swap to the panel columns of a already
                                // factored to the right of kk and to the matching columns of work,
                                // so later updates use consistent rows.
                                la.Swap((n - kk - 1), a.RowFrom(kk, (kk + 1)), a.RowFrom(kp, (kk + 1)));
                            }
                            la.Swap((n - kk), work.RowFrom(kk, kkw), work.RowFrom(kp, kkw));
                        }
                        if (kstep == 1)
                        {
                            // Stores the pivot column and divides the entries above the diagonal
                            // by the real diagonal to obtain the multipliers. Work keeps the
                            // unscaled column for the later block update.
                            la.Copy((k + 1), work.Column(kw), a.Column(k));
                            r1 = Operations<T0>.Divide(Operations<T0>.One, a[k, k].Re);
                            la.MultiplyInPlace(k, r1, a.Column(k));
                            VE<T0>.O(k, work.Column(kw));
                        }
                        else
                        {
                            // Rows above k-1 exist only when k >= 2. For them, the two columns are
                            // multiplied by the inverse of the 2x2 block, formed from its
                            // off-diagonal d21 and scaled diagonals d11 and d22, with t =
                            // 1/(Re(d11*d22) - 1).
                            if ((k + 1) > 2)
                            {
                                d21 = work[(k - 1), kw];
                                d11 = Operations<Complex<T0>>.Divide(work[k, kw], Complex<T0>.Conjugate(d21));
                                d22 = Operations<Complex<T0>>.Divide(work[(k - 1), (kw - 1)], d21);
                                t = Operations<T0>.Divide(Operations<T0>.One, Operations<T0>.Subtract(Operations<Complex<T0>>.Multiply(d11, d22).Re, Operations<T0>.One));
                                d21 = Operations<Complex<T0>>.Divide(new Complex<T0>(t), d21);
                                for (j = 0; j <= (k - 2); j++)
                                {
                                    a[j, (k - 1)] = Operations<Complex<T0>>.Multiply(d21, Operations<Complex<T0>>.Subtract(Operations<Complex<T0>>.Multiply(d11, work[j, (kw - 1)]), work[j, kw]));
                                    a[j, k] = Complex<T0>.ConjugateMultiply(d21, Operations<Complex<T0>>.Subtract(Operations<Complex<T0>>.Multiply(d22, work[j, kw]), work[j, (kw - 1)]));
                                }
                            }
                            // The 2x2 block itself is written back unscaled into a.
                            a[(k - 1), (k - 1)] = work[(k - 1), (kw - 1)];
                            a[(k - 1), k] = work[(k - 1), kw];
                            a[k, k] = work[k, kw];
                            VE<T0>.O(k, work.Column(kw));
                            VE<T0>.O(k - 1, work.Column((kw - 1)));
                        }
                    }
                    // A 2x2 pivot stores the same negative value on both rows so the later loops
                    // can recognise and skip the pair.
                    if (kstep == 1)
                    {
                        pivots[k] = (kp + 1);
                    }
                    else
                    {
                        pivots[k] = -(kp + 1);
                        pivots[(k - 1)] = -(kp + 1);
                    }
                    k = k - kstep;
                }
                // Blocked update of the remaining leading block a(0..k, 0..k) from the panel. It
                // walks down in steps of blockSize from the largest multiple of blockSize not
                // above k, to 0.
                j = k / blockSize * blockSize;
                while (-blockSize > 0 ? j <= 0 : j >= 0)
                {
                    var row = a.Row(j);
                    // The top block may be shorter. For example, with k=6 and blockSize=4 the
                    // blocks start at j=4 (jb=3) and then j=0 (jb=4).
                    jb = Math.Min(blockSize, ((k - j) + 1));
                    for (jj = j; jj < (j + jb); jj++)
                    {
                        a[jj, jj] = new Complex<T0>(a[jj, jj].Re);
                        // Updates the diagonal block column by column, only rows j..jj, forcing
                        // each diagonal entry real before and after.
                        la.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.NoTranspose, ((jj - j) + 1), (n - k - 1), Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From(j, (k + 1)), work.RowFrom(jj, (kw + 1)), Complex<T0>.One, row.From(jj, 1));
                        a[jj, jj] = new Complex<T0>(a[jj, jj].Re);
                    }
                    // Updates all rows above the diagonal block in one matrix product.
                    la.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.NoTranspose, Extreme.Mathematics.TransposeOperation.Transpose, j, jb, (n - k - 1), Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From(0, (k + 1)), work.From(j, (kw + 1)), Complex<T0>.One, a.From(0, j));
                    j = j - blockSize;
                }
                // Applies the recorded row interchanges to the columns to the right of each pivot,
                // in increasing order. A negative entry marks a 2x2 pair, so the index advances an
                // extra step.
                j = (k + 1);
                do
                {
                    jj = j;
                    jp = (pivots[j] - 1);
                    if ((jp + 1) < 0)
                    {
                        jp = (-(jp + 1) - 1);
                        j++;
                    }
                    j++;
                    if ((jp != jj) && (j < n))
                    {
                        la.Swap((n - j), a.RowFrom(jp, j), a.RowFrom(jj, j));
                    }
                } while (j < n);
                // With n=10 and the loop ending at k=6, this gives 3 finished columns.
                factoredColumns = (n - k - 1);
                return;
            }
            // Lower triangle: the same scheme mirrored. Work column k holds matrix column k, and
            // columns are taken from 0 upwards.
            k = 0;
            while (true)
            {
                // When blockSize < n, the loop stops once k+1 >= blockSize, so a 2x2 pivot still
                // has a free work column. Otherwise it runs until k reaches n.
                if ((((k + 1) >= blockSize) && (blockSize < n)) || ((k + 1) > n))
                {
                    break;
                }
                // Loads the diagonal (real part only) and the entries below it. The update then
                // subtracts the contribution of earlier panel columns 0..k-1.
                work[k, k] = new Complex<T0>(a[k, k].Re);
                if ((k + 1) < n)
                {
                    la.Copy((n - k - 1), a.ColumnFrom((k + 1), k), work.ColumnFrom((k + 1), k));
                }
                la.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.NoTranspose, (n - k), k, Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From(k, 0), work.Row(k), Complex<T0>.One, work.ColumnFrom(k, k));
                work[k, k] = new Complex<T0>(work[k, k].Re);
                kstep = 1;
                absakk = Operations<T0>.Abs(work[k, k].Re);
                if ((k + 1) < n)
                {
                    // imax is searched only below the diagonal, so it lies in k+1..n-1.
                    imax = (k + la.AbsoluteMaxIndex((n - k - 1), work.ColumnFrom((k + 1), k)) + 1);
                    colmax = cabs1(work[imax, k]);
                }
                else
                {
                    colmax = Operations<T0>.Zero;
                }
                if (Operations<T0>.EqualTo(Math<T0>.Max(absakk, colmax), Operations<T0>.Zero))
                {
                    if (info == 0)
                    {
                        info = (k + 1);
                    }
                    kp = k;
                    a[k, k] = new Complex<T0>(a[k, k].Re);
                }
                else
                {
                    if (Operations<T0>.GreaterThanOrEqual(absakk, Operations<T0>.Multiply(alpha, colmax)))
                    {
                        kp = k;
                    }
                    else
                    {
                        // Forms updated column imax in work column k+1. Rows k..imax-1 come from
                        // row imax of a, and rows imax+1.. come from column imax.
                        la.Copy((imax - k), a.RowFrom(imax, k), work.ColumnFrom(k, (k + 1)));
                        VE<T0>.O((imax - k), work.ColumnFrom(k, (k + 1)));
                        work[imax, (k + 1)] = new Complex<T0>(a[imax, imax].Re);
                        if ((imax + 1) < n)
                        {
                            la.Copy((n - imax - 1), a.ColumnFrom((imax + 1), imax), work.ColumnFrom((imax + 1), (k + 1)));
                        }
                        la.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.NoTranspose, (n - k), k, Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From(k, 0), work.Row(imax), Complex<T0>.One, work.ColumnFrom(k, (k + 1)));
                        work[imax, (k + 1)] = new Complex<T0>(work[imax, (k + 1)].Re);
                        // rowmax covers rows k..imax-1 and then rows below imax. It is compared
                        // with the same thresholds as in the upper case.
                        jmax = (k + la.AbsoluteMaxIndex((imax - k), work.ColumnFrom(k, (k + 1))));
                        rowmax = cabs1(work[jmax, (k + 1)]);
                        if ((imax + 1) < n)
                        {
                            jmax = (imax + la.AbsoluteMaxIndex((n - imax - 1), work.ColumnFrom((imax + 1), (k + 1))) + 1);
                            rowmax = Math<T0>.Max(rowmax, cabs1(work[jmax, (k + 1)]));
                        }
                        if (Operations<T0>.GreaterThanOrEqual(absakk, Operations<T0>.Multiply(Operations<T0>.Multiply(alpha, colmax), Operations<T0>.Divide(colmax, rowmax))))
                        {
                            kp = k;
                        }
                        else
                        {
                            if (Operations<T0>.GreaterThanOrEqual(Operations<T0>.Abs(work[imax, (k + 1)].Re), Operations<T0>.Multiply(alpha, rowmax)))
                            {
                                kp = imax;
                                la.Copy((n - k), work.ColumnFrom(k, (k + 1)), work.ColumnFrom(k, k));
                            }
                            else
                            {
                                kp = imax;
                                kstep = 2;
                            }
                        }
                    }
                    // kk is k for a 1x1 pivot and k+1 for a 2x2 pivot. kp is always at or below kk
                    // here.
                    kk = (k + kstep - 1);
                    if (kp != kk)
                    {
                        a[kp, kp] = new Complex<T0>(a[kk, kk].Re);
                        // Mirrors the upper-case interchange: the segment between kk and kp moves
                        // from column kk into row kp, and rows below kp move from column kk to
                        // column kp.
                        la.Copy((kp - kk - 1), a.ColumnFrom((kk + 1), kk), a.RowFrom(kp, (kk + 1)));
                        VE<T0>.O((kp - kk - 1), a.RowFrom(kp, (kk + 1)));
                        if ((kp + 1) < n)
                        {
                            la.Copy((n - kp - 1), a.ColumnFrom((kp + 1), kk), a.ColumnFrom((kp + 1), kp));
                        }
                        // Swaps rows kk and kp in the already factored columns 0..kk-1 of a and in
                        // work columns 0..kk.
                        la.Swap(kk, a.Row(kk), a.Row(kp));
                        la.Swap((kk + 1), work.Row(kk), work.Row(kp));
                    }
                    if (kstep == 1)
                    {
                        // The multipliers are the sub-diagonal entries divided by the real
                        // diagonal, and exist only below row k.
                        la.Copy((n - k), work.ColumnFrom(k, k), a.ColumnFrom(k, k));
                        if ((k + 1) < n)
                        {
                            r1 = Operations<T0>.Divide(Operations<T0>.One, a[k, k].Re);
                            la.MultiplyInPlace((n - k - 1), r1, a.ColumnFrom((k + 1), k));
                            VE<T0>.O((n - k - 1), work.ColumnFrom((k + 1), k));
                        }
                    }
                    else
                    {
                        // The 2x2 inverse is applied to rows k+2..n-1 only when such rows exist,
                        // that is when k+2 < n.
                        if ((k + 1) < (n - 1))
                        {
                            d21 = work[(k + 1), k];
                            d11 = Operations<Complex<T0>>.Divide(work[(k + 1), (k + 1)], d21);
                            d22 = Operations<Complex<T0>>.Divide(work[k, k], Complex<T0>.Conjugate(d21));
                            t = Operations<T0>.Divide(Operations<T0>.One, Operations<T0>.Subtract(Operations<Complex<T0>>.Multiply(d11, d22).Re, Operations<T0>.One));
                            d21 = Operations<Complex<T0>>.Divide(new Complex<T0>(t), d21);
                            for (j = (k + 2); j < n; j++)
                            {
                                a[j, k] = Complex<T0>.ConjugateMultiply(d21, Operations<Complex<T0>>.Subtract(Operations<Complex<T0>>.Multiply(d11, work[j, k]), work[j, (k + 1)]));
                                a[j, (k + 1)] = Operations<Complex<T0>>.Multiply(d21, Operations<Complex<T0>>.Subtract(Operations<Complex<T0>>.Multiply(d22, work[j, (k + 1)]), work[j, k]));
                            }
                        }
                        a[k, k] = work[k, k];
                        a[(k + 1), k] = work[(k + 1), k];
                        a[(k + 1), (k + 1)] = work[(k + 1), (k + 1)];
                        VE<T0>.O((n - k - 1), work.ColumnFrom((k + 1), k));
                        VE<T0>.O((n - k - 2), work.ColumnFrom((k + 2), (k + 1)));
                    }
                }
                if (kstep == 1)
                {
                    pivots[k] = (kp + 1);
                }
                else
                {
                    pivots[k] = -(kp + 1);
                    pivots[(k + 1)] = -(kp + 1);
                }
                k = k + kstep;
            }
            // Blocked update of the trailing block a(k..n-1, k..n-1), stepping j forward by
            // blockSize. The last block has width n-j.
            j = k;
            while (blockSize > 0 ? j <= n - 1 : j >= n - 1)
            {
                jb = Math.Min(blockSize, (n - j));
                for (jj = j; jj < (j + jb); jj++)
                {
                    a[jj, jj] = new Complex<T0>(a[jj, jj].Re);
                    // Updates rows jj..j+jb-1 of each diagonal-block column, keeping the diagonal
                    // real.
                    la.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.NoTranspose, (j + jb - jj), k, Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From(jj, 0), work.Row(jj), Complex<T0>.One, a.ColumnFrom(jj, jj));
                    a[jj, jj] = new Complex<T0>(a[jj, jj].Re);
                }
                if ((j + jb) < n)
                {
                    // Updates the rows below the diagonal block with a single matrix product, when
                    // any remain.
                    la.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.NoTranspose, Extreme.Mathematics.TransposeOperation.Transpose, (n - j - jb), jb, k, Operations<Complex<T0>>.Negate(Complex<T0>.One), a.From((j + jb), 0), work.From(j, 0), Complex<T0>.One, a.From((j + jb), j));
                }
                j = j + blockSize;
            }
            // Applies the interchanges to the columns left of each pivot, going backwards from
            // k-1. A negative entry skips the partner row of a 2x2 block.
            j = (k - 1);
            do
            {
                jj = j;
                jp = (pivots[j] - 1);
                if ((jp + 1) < 0)
                {
                    jp = (-(jp + 1) - 1);
                    j--;
                }
                j--;
                if ((jp != jj) && ((j + 1) >= 1))
                {
                    la.Swap((j + 1), a.Row(jp), a.Row(jj));
                }
            } while ((j + 1) >= 1);
            // The number of finished columns equals the final k. With n=10 and blockSize=4 this is
            // 3, or 4 if the last step was a 2x2 pivot.
            factoredColumns = k;
            return;
        }
    }
}
