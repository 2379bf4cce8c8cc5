/*
 * Provides three independent static routines on single-precision complex data. The first is one
 * blocked step of the Bunch–Kaufman diagonal-pivoting factorization of a Hermitian matrix. The
 * second computes a norm of a triangular band matrix held in band storage, and the third permutes
 * columns in place using a 1-based permutation vector. The factorization step builds up to nb
 * updated columns in the workspace W, writes the factored columns and pivot indices into A and
 * ipiv, and applies the accumulated update to the part of A not yet factored. It then reports in
 * kb how many columns it finished. The norm and permutation routines share no state with it or
 * with each other.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{ // Extreme
    internal partial class FUB
    { // class FUB


        #region Public methods


        /// <summary>
        /// Computes a partial factorization of a complex Hermitian matrix
        /// using diagonal pivoting, processing at most one block of columns.
        /// </summary>
        public static void O(MatrixTriangle uplo, int n, int nb, out int kb,
           Array2D<Complex<float>> a, Array1D<int> ipiv, Array2D<Complex<float>> w,
           out int info)
        {
            kb = 0;
            info = 0;

            LinearAlgebraOperations<float> linearAlgebra =
                CoreImplementations<float>.LinearAlgebra;
            Complex<float> one = Complex<float>.One;
            int imax = 0;
            int j = 0;
            int jb = 0;
            int jj = 0;
            int jmax = 0;
            int jp = 0;
            int k = 0;
            int kk = 0;
            int kkw = 0;
            int kp = 0;
            int kstep = 0;
            int kw = 0;
            float absAkk = 0.0F;
            float alpha = 0.0F;
            float colMax = 0.0F;
            float r1 = 0.0F;
            float rowMax = 0.0F;
            Complex<float> d11 = Complex<float>.Zero;
            Complex<float> d21 = Complex<float>.Zero;
            Complex<float> d22 = Complex<float>.Zero;
            // cabs1 measures a complex value as |Re| + |Im|, which avoids a square root and always
            // lies between |z| and √2·|z|.
            Func<Complex<float>, float> cabs1 = value => Math.Abs(value.Re) + Math.Abs(value.Im);
            info = 0;
            // Bunch–Kaufman threshold (1+√17)/8 ≈ 0.6404, which bounds element growth for both 1x1
            // and 2x2 pivots.
            alpha = (1F + (float)Math.Sqrt(17.0)) / 8F;

            // The upper case factors A = U·D·Uᴴ from the last column backward. Column k of A maps
            // to column kw = nb + k − n of W, so column n−1 uses W column nb−1.
            if (uplo == MatrixTriangle.Upper)
            {
                k = n - 1;
                while (true)
                {
                    kw = nb + k - n;
                    // Stops once W has no room for a possible 2x2 pivot: at k = n − nb, kw is 0
                    // and kw − 1 would fall outside W. Example: n = 10, nb = 4 with only 1x1
                    // pivots factors columns 9, 8 and 7, then exits at k = 6. When nb ≥ n the loop
                    // runs until k is negative.
                    if ((k <= n - nb && nb < n) || k < 0)
                    {
                        break;
                    }

                    kstep = 1;
                    // Loads rows 0..k of column k into W. The diagonal of a Hermitian matrix is
                    // real, so any stored imaginary part is dropped.
                    linearAlgebra.Copy(k, a.Column(k), w.Column(kw));
                    w[k, kw] = new Complex<float>(a[k, k].Re);
                    if (k + 1 < n)
                    {
                        // Subtracts the contribution of the columns already factored in this block
                        // (k+1..n−1). The diagonal is made real again because rounding in the
                        // complex product can leave an imaginary residue.
                        linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.NoTranspose, k + 1, n - k - 1, -one, a.From(0, k + 1), w.RowFrom(k, kw + 1), one, w.Column(kw));
                        w[k, kw] = new Complex<float>(w[k, kw].Re);
                    }

                    absAkk = Math.Abs(w[k, kw].Re);
                    // colMax is the largest off-diagonal entry of the updated column, searched
                    // among rows 0..k−1, and imax is its row.
                    if (k > 0)
                    {
                        imax = linearAlgebra.AbsoluteMaxIndex(k, w.Column(kw));
                        colMax = cabs1(w[imax, kw]);
                    }
                    else
                    {
                        colMax = 0.0F;
                    }

                    // A zero column cannot act as a pivot. info records the 1-based index of the
                    // first such column only, kp = k leaves it in place, and no division is done;
                    // A's column keeps its stored values apart from a real diagonal.
                    if (Math.Max(absAkk, colMax) == 0.0F)
                    {
                        if (info == 0)
                        {
                            info = k + 1;
                        }

                        kp = k;
                        a[k, k] = new Complex<float>(a[k, k].Re);
                    }
                    else
                    {
                        // The diagonal is large relative to its column, so a 1x1 pivot without
                        // interchange is used.
                        if (absAkk >= alpha * colMax)
                        {
                            kp = k;
                        }
                        else
                        {
                            // Builds the updated column imax in W column kw−1. Entries above imax
                            // come from column imax of A and entries below it from row imax
                            // (Hermitian symmetry) through gf, then the same block update as for
                            // column k is applied.
                            linearAlgebra.Copy(imax, a.Column(imax), w.Column(kw - 1));
                            w[imax, kw - 1] = new Complex<float>(a[imax, imax].Re);
                            linearAlgebra.Copy(k - imax, a.RowFrom(imax, imax + 1), w.ColumnFrom(imax + 1, kw - 1));
                            gf(k - imax, w.ColumnFrom(imax + 1, kw - 1));
                            if (k + 1 < n)
                            {
                                linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.NoTranspose, k + 1, n - k - 1, -one, a.From(0, k + 1), w.RowFrom(imax, kw + 1), one, w.Column(kw - 1));
                                w[imax, kw - 1] = new Complex<float>(w[imax, kw - 1].Re);
                            }

                            // rowMax is the largest off-diagonal entry in row and column imax,
                            // taken over rows imax+1..k and then rows 0..imax−1. The added imax +
                            // 1 turns the relative index into a row number.
                            jmax = imax + linearAlgebra.AbsoluteMaxIndex(k - imax, w.ColumnFrom(imax + 1, kw - 1)) + 1;
                            rowMax = cabs1(w[jmax, kw - 1]);
                            if (imax > 0)
                            {
                                jmax = linearAlgebra.AbsoluteMaxIndex(imax, w.Column(kw - 1));
                                rowMax = Math.Max(rowMax, cabs1(w[jmax, kw - 1]));
                            }

                            // Equivalent to |a_kk|·rowMax ≥ alpha·colMax². In exact arithmetic
                            // rowMax ≥ colMax > 0, because the search includes row k, which holds
                            // the mirrored colMax entry, so the quotient is finite.
                            if (absAkk >= alpha * colMax * (colMax / rowMax))
                            {
                                kp = k;
                            }
                            else
                            {
                                // The diagonal at imax dominates its row, giving a 1x1 pivot with
                                // row imax. W column kw−1 is copied over column kw so the pivot
                                // column sits where column k is expected. Otherwise a 2x2 pivot on
                                // rows k−1 and imax keeps both W columns.
                                if (Math.Abs(w[imax, kw - 1].Re) >= alpha * rowMax)
                                {
                                    kp = imax;
                                    linearAlgebra.Copy(k + 1, w.Column(kw - 1), w.Column(kw));
                                }
                                else
                                {
                                    kp = imax;
                                    kstep = 2;
                                }
                            }
                        }

                        // kk is the row exchanged with kp: k for a 1x1 pivot, k−1 for a 2x2 one.
                        // kkw is its W column.
                        kk = k - kstep + 1;
                        kkw = nb + kk - n;
                        // The updated column kp is already held in W column kkw, so only the
                        // not-yet-updated entries move in A: the diagonal, the segment between kp
                        // and kk (from column kk into row kp through gf), and rows above kp.
                        if (kp != kk)
                        {
                            a[kp, kp] = new Complex<float>(a[kk, kk].Re);
                            linearAlgebra.Copy(kk - kp - 1, a.ColumnFrom(kp + 1, kk), a.RowFrom(kp, kp + 1));
                            gf(kk - kp - 1, a.RowFrom(kp, kp + 1));
                            if (kp > 0)
                            {
                                linearAlgebra.Copy(kp, a.Column(kk), a.Column(kp));
                            }

                            if (k + 1 < n)
                            {
                                // Swaps rows kk and kp in the factored columns k+1..n−1 and in W
                                // columns kkw..nb−1, so the pending block update uses the permuted
                                // order.
                                linearAlgebra.Swap(n - k - 1, a.RowFrom(kk, k + 1), a.RowFrom(kp, k + 1));
                            }

                            linearAlgebra.Swap(n - kk, w.RowFrom(kk, kkw), w.RowFrom(kp, kkw));
                        }

                        // 1x1 pivot: W column kw becomes column k of A, and entries above the
                        // diagonal are divided by the real pivot D(k) to give column k of U. gf
                        // runs on W only after the copy, so A receives the values as computed.
                        if (kstep == 1)
                        {
                            linearAlgebra.Copy(k + 1, w.Column(kw), a.Column(k));
                            if (k > 0)
                            {
                                r1 = 1.0F / a[k, k].Re;
                                linearAlgebra.MultiplyInPlace(k, r1, a.Column(k));
                                gf(k, w.Column(kw));
                            }
                        }
                        else
                        {
                            // 2x2 pivot with D = [[W(k−1,k−1), d21], [conj(d21), W(k,k)]] and d21
                            // = W(k−1,k). Rows 0..k−2 of U's two columns are W's columns
                            // multiplied by D⁻¹, using d11 and d22 so the determinant equals
                            // |d21|²·(d11·d22 − 1). d11·d22 is real in exact arithmetic, so only
                            // its real part is kept.
                            if (k + 1 > 2)
                            {
                                d21 = w[k - 1, kw];
                                d11 = w[k, kw] / Complex<float>.Conjugate(d21);
                                d22 = w[k - 1, kw - 1] / d21;
                                d21 = 1.0F / ((d11 * d22).Re - 1.0F) / d21;
                                for (j = 0; j <= k - 2; j++)
                                {
                                    a[j, k - 1] = d21 * (d11 * w[j, kw - 1] - w[j, kw]);
                                    a[j, k] = Complex<float>.ConjugateMultiply(d21, d22 * w[j, kw] - w[j, kw - 1]);
                                }
                            }

                            // The 2x2 block D itself goes into the diagonal and superdiagonal of
                            // A.
                            a[k - 1, k - 1] = w[k - 1, kw - 1];
                            a[k - 1, k] = w[k - 1, kw];
                            a[k, k] = w[k, kw];
                            gf(k, w.Column(kw));
                            gf(k - 1, w.Column(kw - 1));
                        }
                    }

                    // ipiv is 1-based. A positive entry names the row swapped with k for a 1x1
                    // pivot, and a 2x2 pivot writes −(kp+1) into both its rows; for example, kp =
                    // 3 gives −4 twice.
                    if (kstep == 1)
                    {
                        ipiv[k] = kp + 1;
                    }
                    else
                    {
                        ipiv[k] = -(kp + 1);
                        ipiv[k - 1] = -(kp + 1);
                    }

                    k -= kstep;
                }

                // Applies the update from the factored columns to A(0:k,0:k) in row blocks of nb,
                // moving upward from the multiple of nb at or below k. For k = 9 and nb = 4,
                // blocks start at 8 (jb = 2), then 4 and 0 (jb = 4).
                for (j = k / nb * nb; -nb > 0 ? j <= 0 : j >= 0; j -= nb)
                {
                    ArraySlice<Complex<float>> row = a.Row(j);
                    jb = Math.Min(nb, k - j + 1);
                    // Only the upper triangle of each diagonal block is updated, one column jj at
                    // a time over rows j..jj, with its diagonal made real before and after.
                    for (jj = j; jj < j + jb; jj++)
                    {
                        a[jj, jj] = new Complex<float>(a[jj, jj].Re);
                        linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.NoTranspose, jj - j + 1, n - k - 1, -one, a.From(j, k + 1), w.RowFrom(jj, kw + 1), one, row.From(jj, 1));
                        a[jj, jj] = new Complex<float>(a[jj, jj].Re);
                    }

                    // The rectangle above the diagonal block (rows 0..j−1) gets one matrix-product
                    // update, which is empty when j = 0.
                    linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.NoTranspose, TransposeOperation.Transpose, j, jb, n - k - 1, -one, a.From(0, k + 1), w.From(j, kw + 1), one, a.From(0, j));
                }

                // Walks forward, applying each interchange from the factored columns to the
                // columns from j onward. A negative ipiv marks a 2x2 pivot, and the extra
                // increment skips its second row. Example: ipiv[j] = −4 gives jp = −5, then jp =
                // 3.
                j = k + 1;
                do
                {
                    jj = j;
                    jp = ipiv[j] - 1;
                    if (jp + 1 < 0)
                    {
                        jp = -(jp + 1) - 1;
                        j++;
                    }

                    j++;
                    if (jp != jj && j < n)
                    {
                        linearAlgebra.Swap(n - j, a.RowFrom(jp, j), a.RowFrom(jj, j));
                    }
                } while (j < n);

                // kb is nb−1 or nb when nb < n, otherwise n; the n = 10, nb = 4 example above
                // gives 3.
                kb = n - k - 1;
                return;
            }

            // The lower case factors A = L·D·Lᴴ from the first column forward, and W column k
            // matches A column k. It stops at k = nb−1 when nb < n, so that column k+1 is free for
            // a 2x2 pivot, or once all n columns are done.
            k = 0;
            while (true)
            {
                if ((k + 1 >= nb && nb < n) || k + 1 > n)
                {
                    break;
                }

                kstep = 1;
                // W(k:n−1,k) receives column k of A from the diagonal down and is then updated
                // with columns 0..k−1 factored earlier in this block.
                w[k, k] = new Complex<float>(a[k, k].Re);
                if (k + 1 < n)
                {
                    linearAlgebra.Copy(n - k - 1, a.ColumnFrom(k + 1, k), w.ColumnFrom(k + 1, k));
                }

                linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.NoTranspose, n - k, k, -one, a.From(k, 0), w.Row(k), one, w.ColumnFrom(k, k));
                w[k, k] = new Complex<float>(w[k, k].Re);
                absAkk = Math.Abs(w[k, k].Re);
                if (k + 1 < n)
                {
                    // imax is the row of the largest entry below the diagonal; the added k + 1
                    // turns the relative index into a row number.
                    imax = k + linearAlgebra.AbsoluteMaxIndex(n - k - 1, w.ColumnFrom(k + 1, k)) + 1;
                    colMax = cabs1(w[imax, k]);
                }
                else
                {
                    colMax = 0.0F;
                }

                if (Math.Max(absAkk, colMax) == 0.0F)
                {
                    if (info == 0)
                    {
                        info = k + 1;
                    }

                    kp = k;
                    a[k, k] = new Complex<float>(a[k, k].Re);
                }
                else
                {
                    if (absAkk >= alpha * colMax)
                    {
                        kp = k;
                    }
                    else
                    {
                        // Column imax goes into W column k+1. Entries k..imax−1 come from row imax
                        // of A through gf, then the real diagonal and the entries below imax from
                        // column imax, and then the same update is applied.
                        linearAlgebra.Copy(imax - k, a.RowFrom(imax, k), w.ColumnFrom(k, k + 1));
                        gf(imax - k, w.ColumnFrom(k, k + 1));
                        w[imax, k + 1] = new Complex<float>(a[imax, imax].Re);
                        if (imax + 1 < n)
                        {
                            linearAlgebra.Copy(n - imax - 1, a.ColumnFrom(imax + 1, imax), w.ColumnFrom(imax + 1, k + 1));
                        }

                        linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.NoTranspose, n - k, k, -one, a.From(k, 0), w.Row(imax), one, w.ColumnFrom(k, k + 1));
                        w[imax, k + 1] = new Complex<float>(w[imax, k + 1].Re);
                        // rowMax covers rows k..imax−1 and imax+1..n−1 of that column.
                        jmax = k + linearAlgebra.AbsoluteMaxIndex(imax - k, w.ColumnFrom(k, k + 1));
                        rowMax = cabs1(w[jmax, k + 1]);
                        if (imax + 1 < n)
                        {
                            jmax = imax + linearAlgebra.AbsoluteMaxIndex(n - imax - 1, w.ColumnFrom(imax + 1, k + 1)) + 1;
                            rowMax = Math.Max(rowMax, cabs1(w[jmax, k + 1]));
                        }

                        if (absAkk >= alpha * colMax * (colMax / rowMax))
                        {
                            kp = k;
                        }
                        else
                        {
                            if (Math.Abs(w[imax, k + 1].Re) >= alpha * rowMax)
                            {
                                kp = imax;
                                // 1x1 pivot at imax: W column k+1 replaces column k from row k
                                // down.
                                linearAlgebra.Copy(n - k, w.ColumnFrom(k, k + 1), w.ColumnFrom(k, k));
                            }
                            else
                            {
                                kp = imax;
                                kstep = 2;
                            }
                        }
                    }

                    // kk is k for a 1x1 pivot and k+1 for a 2x2 one.
                    kk = k + kstep - 1;
                    // Mirror of the upper interchange. Rows kk and kp are also swapped in the
                    // factored columns 0..k−1 of A and in W columns 0..kk.
                    if (kp != kk)
                    {
                        a[kp, kp] = new Complex<float>(a[kk, kk].Re);
                        linearAlgebra.Copy(kp - kk - 1, a.ColumnFrom(kk + 1, kk), a.RowFrom(kp, kk + 1));
                        gf(kp - kk - 1, a.RowFrom(kp, kk + 1));
                        if (kp + 1 < n)
                        {
                            linearAlgebra.Copy(n - kp - 1, a.ColumnFrom(kp + 1, kk), a.ColumnFrom(kp + 1, kp));
                        }

                        if (k > 0)
                        {
                            linearAlgebra.Swap(k, a.Row(kk), a.Row(kp));
                        }

                        linearAlgebra.Swap(kk + 1, w.Row(kk), w.Row(kp));
                    }

                    if (kstep == 1)
                    {
                        // 1x1: column k of W is copied into A, and the entries below the diagonal
                        // are divided by the real pivot to form column k of L.
                        linearAlgebra.Copy(n - k, w.ColumnFrom(k, k), a.ColumnFrom(k, k));
                        if (k + 1 < n)
                        {
                            r1 = 1.0F / a[k, k].Re;
                            linearAlgebra.MultiplyInPlace(n - k - 1, r1, a.ColumnFrom(k + 1, k));
                            gf(n - k - 1, w.ColumnFrom(k + 1, k));
                        }
                    }
                    else
                    {
                        // 2x2 with rows below k+1: same D⁻¹ construction as the upper case, with
                        // d21 = W(k+1,k) and the roles of the two diagonal entries swapped.
                        if (k + 1 < n - 1)
                        {
                            d21 = w[k + 1, k];
                            d11 = w[k + 1, k + 1] / d21;
                            d22 = w[k, k] / Complex<float>.Conjugate(d21);
                            d21 = 1.0F / ((d11 * d22).Re - 1.0F) / d21;
                            for (j = k + 2; j < n; j++)
                            {
                                a[j, k] = Complex<float>.ConjugateMultiply(d21, d11 * w[j, k] - w[j, k + 1]);
                                a[j, k + 1] = d21 * (d22 * w[j, k + 1] - w[j, k]);
                            }
                        }

                        a[k, k] = w[k, k];
                        a[k + 1, k] = w[k + 1, k];
                        a[k + 1, k + 1] = w[k + 1, k + 1];
                        gf(n - k - 1, w.ColumnFrom(k + 1, k));
                        gf(n - k - 2, w.ColumnFrom(k + 2, k + 1));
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

                k += kstep;
            }

            // Applies the update to the trailing matrix A(k:n−1,k:n−1) in column blocks of nb. The
            // lower triangle of each diagonal block is done column by column, then the rows below
            // the block get one product.
            for (j = k; nb > 0 ? j <= n - 1 : j >= n - 1; j += nb)
            {
                jb = Math.Min(nb, n - j);
                for (jj = j; jj < j + jb; jj++)
                {
                    a[jj, jj] = new Complex<float>(a[jj, jj].Re);
                    linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.NoTranspose, j + jb - jj, k, -one, a.From(jj, 0), w.Row(jj), one, a.ColumnFrom(jj, jj));
                    a[jj, jj] = new Complex<float>(a[jj, jj].Re);
                }

                if (j + jb < n)
                {
                    linearAlgebra.MultiplyAndAddInPlace(TransposeOperation.NoTranspose, TransposeOperation.Transpose, n - j - jb, jb, k, -one, a.From(j + jb, 0), w.From(j, 0), one, a.From(j + jb, j));
                }
            }

            // Walks backward, applying each interchange to the columns 0..j on its left. For a 2x2
            // pivot, jj is its second row (kk), and the extra decrement skips the first.
            j = k - 1;
            do
            {
                jj = j;
                jp = ipiv[j] - 1;
                if (jp + 1 < 0)
                {
                    jp = -(jp + 1) - 1;
                    j--;
                }

                j--;
                if (jp != jj && j >= 0)
                {
                    linearAlgebra.Swap(j + 1, a.Row(jp), a.Row(jj));
                }
            } while (j >= 0);

            // kb = k; for example n = 10, nb = 4 with only 1x1 pivots gives 3.
            kb = k;
        }


        /// <summary>
        /// Returns the norm of a complex triangular band matrix.
        /// </summary>
        public static float Z(MatrixNorm norm, MatrixTriangle uplo,
           MatrixDiagonal diag, int n, int kd, Array2D<Complex<float>> ab,
           Array1D<float> work)
        {
            // Band layout: for the upper triangle A(i,j) is ab[kd+i−j, j] with the diagonal in
            // band row kd, and for the lower triangle it is ab[i−j, j] with the diagonal in row 0.
            // n = 0, or a norm kind other than the four handled, returns 0.
            bool unitDiagonal = false;
            int i = 0;
            int j = 0;
            int offset = 0;
            float scale = 0.0F;
            float sum = 0.0F;
            float value = 0.0F;
            if (n == 0)
            {
                value = 0.0F;
            }
            else if (norm == MatrixNorm.MaxAbs)
            {
                // A unit diagonal is never read from ab and counts as 1, so the maximum starts at
                // 1 and only off-diagonal band rows are scanned.
                if (diag == MatrixDiagonal.Unit)
                {
                    value = 1.0F;
                    if (uplo == MatrixTriangle.Upper)
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<float>> column = ab.Column(j);
                            // max(kd−j, 0) skips band rows that lie above row 0 of A; for kd = 2
                            // and j = 1 the scan starts at band row 1, which is A(0,1).
                            for (i = Math.Max(kd - j + 1, 1) - 1; i < kd; i++)
                            {
                                sum = Complex<float>.Abs(column[i]);
                                if (value < sum || O(sum))
                                {
                                    value = sum;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<float>> column = ab.Column(j);
                            // Column j has at most n−j−1 entries below the diagonal; for n = 5, kd
                            // = 2 and j = 4 no off-diagonal entry is read.
                            for (i = 1; i < Math.Min(n - j, kd + 1); i++)
                            {
                                sum = Complex<float>.Abs(column[i]);
                                if (value < sum || O(sum))
                                {
                                    value = sum;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Non-unit: the stored diagonal row is included (kd for upper, 0 for lower).
                    value = 0.0F;
                    if (uplo == MatrixTriangle.Upper)
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<float>> column = ab.Column(j);
                            for (i = Math.Max(kd - j + 1, 1) - 1; i <= kd; i++)
                            {
                                sum = Complex<float>.Abs(column[i]);
                                if (value < sum || O(sum))
                                {
                                    value = sum;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<float>> column = ab.Column(j);
                            for (i = 0; i < Math.Min(n - j, kd + 1); i++)
                            {
                                sum = Complex<float>.Abs(column[i]);
                                if (value < sum || O(sum))
                                {
                                    value = sum;
                                }
                            }
                        }
                    }
                }
            }
            else if (norm == MatrixNorm.One)
            {
                // One norm: the largest column sum of magnitudes, with each unit-diagonal column
                // starting at 1.
                value = 0.0F;
                unitDiagonal = diag == MatrixDiagonal.Unit;
                if (uplo == MatrixTriangle.Upper)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<float>> column = ab.Column(j);
                        if (unitDiagonal)
                        {
                            sum = 1.0F;
                            for (i = Math.Max(kd - j + 1, 1) - 1; i < kd; i++)
                            {
                                sum += Complex<float>.Abs(column[i]);
                            }
                        }
                        else
                        {
                            sum = 0.0F;
                            for (i = Math.Max(kd - j + 1, 1) - 1; i <= kd; i++)
                            {
                                sum += Complex<float>.Abs(column[i]);
                            }
                        }

                        if (value < sum || O(sum))
                        {
                            value = sum;
                        }
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<float>> column = ab.Column(j);
                        if (unitDiagonal)
                        {
                            sum = 1.0F;
                            for (i = 1; i < Math.Min(n - j, kd + 1); i++)
                            {
                                sum += Complex<float>.Abs(column[i]);
                            }
                        }
                        else
                        {
                            sum = 0.0F;
                            for (i = 0; i < Math.Min(n - j, kd + 1); i++)
                            {
                                sum += Complex<float>.Abs(column[i]);
                            }
                        }

                        if (value < sum || O(sum))
                        {
                            value = sum;
                        }
                    }
                }
            }
            else if (norm == MatrixNorm.Infinity)
            {
                // Infinity norm: work[i] accumulates the absolute sum of row i, so work needs at
                // least n entries. In the unit case only off-diagonal entries are added, so the
                // diagonal's share must come from work's starting contents.
                value = 0.0F;
                if (uplo == MatrixTriangle.Upper)
                {
                    if (diag == MatrixDiagonal.Unit)
                    {
                        ETB.O<float>(n, 1.0F, work);
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<float>> column = ab.Column(j);
                            offset = kd - j;
                            // Column j covers rows max(0, j−kd)..j−1, and offset = kd − j maps row
                            // i to band row kd+i−j. Example: kd = 2, j = 5 reads rows 3 and 4 from
                            // band rows 0 and 1.
                            for (i = Math.Max(1, j - kd + 1) - 1; i < j; i++)
                            {
                                work[i] += Complex<float>.Abs(column[offset + i]);
                            }
                        }
                    }
                    else
                    {
                        ETB.O(n, 0.0F, work);
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<float>> column = ab.Column(j);
                            offset = kd - j;
                            for (i = Math.Max(1, j - kd + 1) - 1; i <= j; i++)
                            {
                                work[i] += Complex<float>.Abs(column[offset + i]);
                            }
                        }
                    }
                }
                else if (diag == MatrixDiagonal.Unit)
                {
                    ETB.O<float>(n, 1.0F, work);
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<float>> column = ab.Column(j);
                        // offset = −j maps row i to band row i−j, and rows stop at min(n,
                        // j+kd+1)−1.
                        offset = 1 - j - 1;
                        for (i = j + 1; i < Math.Min(n, j + kd + 1); i++)
                        {
                            work[i] += Complex<float>.Abs(column[offset + i]);
                        }
                    }
                }
                else
                {
                    ETB.O(n, 0.0F, work);
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<float>> column = ab.Column(j);
                        offset = 1 - j - 1;
                        for (i = j; i < Math.Min(n, j + kd + 1); i++)
                        {
                            work[i] += Complex<float>.Abs(column[offset + i]);
                        }
                    }
                }

                for (i = 0; i < n; i++)
                {
                    sum = work[i];
                    if (value < sum || O(sum))
                    {
                        value = sum;
                    }
                }
            }
            else if (norm == MatrixNorm.Frobenius)
            {
                // The Frobenius norm is carried as the pair (scale, sum) updated through AB, and
                // the result is scale·√sum.
                if (uplo == MatrixTriangle.Upper)
                {
                    if (diag == MatrixDiagonal.Unit)
                    {
                        // Starting from scale 1 and sum n accounts for n unit diagonal entries
                        // (1²·n), so with kd = 0 the result is √n.
                        scale = 1.0F;
                        sum = n;
                        if (kd > 0)
                        {
                            // Column 0 has nothing above its diagonal; column j gives min(j, kd)
                            // entries starting at band row max(kd−j, 0).
                            for (j = 1; j < n; j++)
                            {
                                AB(Math.Min(j, kd), ab.ColumnFrom(Math.Max(kd - j + 1, 1) - 1, j), ref scale, ref sum);
                            }
                        }
                    }
                    else
                    {
                        // scale 0 with sum 1 gives 0 if nothing is added. Each column passes
                        // min(j+1, kd+1) entries, including the diagonal.
                        scale = 0.0F;
                        sum = 1.0F;
                        for (j = 0; j < n; j++)
                        {
                            AB(Math.Min(j + 1, kd + 1), ab.ColumnFrom(Math.Max(kd - j + 1, 1) - 1, j), ref scale, ref sum);
                        }
                    }
                }
                else if (diag == MatrixDiagonal.Unit)
                {
                    scale = 1.0F;
                    sum = n;
                    if (kd > 0)
                    {
                        for (j = 0; j <= n - 2; j++)
                        {
                            // Band rows 1..min(n−j−1, kd) of every column except the last, which
                            // has nothing below its diagonal.
                            AB(Math.Min(n - j - 1, kd), ab.ColumnFrom(1, j), ref scale, ref sum);
                        }
                    }
                }
                else
                {
                    scale = 0.0F;
                    sum = 1.0F;
                    for (j = 0; j < n; j++)
                    {
                        AB(Math.Min(n - j, kd + 1), ab.Column(j), ref scale, ref sum);
                    }
                }

                value = scale * (float)Math.Sqrt(sum);
            }

            return value;

        }


        /// <summary>
        /// Permutes the columns of a complex matrix according to a
        /// permutation vector, either forward or backward.
        /// </summary>
        public static void O(bool forward, int m, int n,
           Array2D<Complex<float>> x, Array1D<int> k)
        {
            // With n ≤ 1 there is nothing to move and k is left unchanged.
            if (n <= 1)
            {
                return;
            }

            int i;
            // Entries of k are 1-based column numbers forming a permutation of 1..n, positive on
            // entry. Negating them marks every position unvisited, and each is negated back
            // exactly once as its cycle is walked, so k is positive again on return.
            for (i = 0; i < n; i++)
            {
                k[i] = -k[i];
            }

            int j;
            if (forward)
            {
                // Forward: each unvisited i starts a cycle that follows next = k[j]−1, calling
                // ETB.AB on columns j and next until it reaches i, already restored. Example: k =
                // [2,3,1] from i = 0 pairs columns 0,1 then 1,2.
                for (i = 0; i < n; i++)
                {
                    if (k[i] <= 0)
                    {
                        j = i;
                        k[j] = -k[j];
                        int next = k[j] - 1;
                        while (k[next] <= 0)
                        {
                            ETB.AB<Complex<float>>(m, x.Column(j), x.Column(next));
                            k[next] = -k[next];
                            j = next;
                            next = k[next] - 1;
                        }
                    }
                }

                return;
            }

            // Backward: every call in a cycle pairs column i with the cycle's next column j, so a
            // cycle of length L makes L−1 calls. With k = [2,3,1] the calls pair column 0 with 1,
            // then 0 with 2.
            for (i = 0; i < n; i++)
            {
                Array1D<Complex<float>> column = x.Column(i);
                if (k[i] > 0)
                {
                    continue;
                }

                k[i] = -k[i];
                j = k[i] - 1;
                while (j != i)
                {
                    ETB.AB<Complex<float>>(m, column, x.Column(j));
                    k[j] = -k[j];
                    j = k[j] - 1;
                }
            }
        }


        #endregion Public methods


    } // class FUB

} // namespace Extreme
