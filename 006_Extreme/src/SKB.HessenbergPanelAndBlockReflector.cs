/*
 * Builds and applies blocks of elementary transforms on complex matrices held in Array2D views.
 * The first O walks columns 0..k-1 of a below row n. Each column is first updated by the
 * transforms already built. Z then turns it into a unit-led vector v, with its scalar in
 * ipivot[j]. From v it forms column j of the upper triangular factor b2w and column j of cw. The
 * second O takes vectors in a and a k×k triangular factor b, subtracts the block transform's
 * effect from aw in place, and stages the k-wide product in p.
 */
using System;

namespace Extreme
{
    using System;
    using Extreme.Collections;
    using Extreme.Mathematics;
    using static Extreme.Mathematics.CoreImplementations<double>;
    using Extreme.Mathematics.LinearAlgebra.Implementation;

    internal partial class SKB
    {
        /// <summary>
        /// The index ranges require a to have at least m rows and m-n+1 columns, b2w at least k×k,
        /// cw at least m rows by k columns, and ipivot at least k entries. On exit a's columns hold
        /// the unit-led vectors below row n+j with the ones not stored, and b2w's upper triangle
        /// holds the factor.
        /// </summary>
        public static void O(int m, int n, int k, Array2D<Complex<double>> a, Array1D<Complex<double>> ipivot, Array2D<Complex<double>> b2w, Array2D<Complex<double>> cw)
        {
            var linOp = LinearAlgebra;
            Complex<double> zero = Complex<double>.Zero;
            Complex<double> one = Complex<double>.One;
            int j;
            Complex<double> tempdiag = Complex<double>.Zero;
            int aLeadingDimension = a.LeadingDimension;
            int bwLeadingDimension = b2w.LeadingDimension;
            int cwLeadingDimension = cw.LeadingDimension;

            // With m of one or less the method returns before reading or writing any argument.
            if (m <= 1)
            {
                return;
            }

            // Pass j must follow passes 0..j-1, since column j is updated with the vectors, cw
            // columns and b2w block those passes left.
            for (j = 0; j < k; j++)
            {
                // Column 0 has no earlier transforms, so the update below runs only from the
                // second column on.
                if (j + 1 > 1)
                {
                    ftz(j, a.Row(n + j - 1));
                    // Subtracts cw rows n.. (first j columns) times the first j entries of row
                    // n+j-1 from column j. Entry j-1 of that row is still the one planted in the
                    // previous pass, which is why the saved value is put back only at the end of
                    // this block.
                    linOp.MultiplyAndAddInPlace(TransposeOperation.None, m - n, j, -one, cw.From(n, 0), a.Row(n + j - 1), one, a.ColumnFrom(n, j));
                    ftz(j, a.Row(n + j - 1));
                    // Column k-1 of b2w serves as a j-long scratch vector w. It does not clash
                    // with the factor: that column is first written in the last pass, and the
                    // zero-beta multiply there overwrites rows 0..k-2.
                    linOp.Copy(j, a.ColumnFrom(n, j), b2w.Column(k - 1));
                    // w = L^H w, with L the unit lower j×j block at a[n,0], giving the leading
                    // share of V^H b.
                    linOp.TriangularMultiplyInPlace(MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose,
                        MatrixDiagonal.UnitDiagonal, j, a.From(n, 0), b2w.Column(k - 1));
                    // Adds rows n+j..m-1 of the earlier vectors, completing w = V^H b.
                    linOp.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - n - j, j, one, a.From(n + j, 0),
                        a.ColumnFrom(n + j, j), one, b2w.Column(k - 1));

                    // w = T^H w, using the upper j×j part of b2w built so far.
                    linOp.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose,
                        MatrixDiagonal.NonUnitDiagonal, j, b2w, b2w.Column(k - 1));

                    // Lower rows of the column: b2 -= V2 w.
                    linOp.MultiplyAndAddInPlace(TransposeOperation.None, m - n - j, j, -one, a.From(n + j, 0), b2w.Column(k - 1),
                        one, a.ColumnFrom(n + j, j));
                    // The top j rows get L w subtracted next, so overall column j becomes b - V
                    // T^H V^H b.
                    linOp.TriangularMultiplyInPlace(MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, j, a.From(n, 0), b2w.Column(k - 1));
                    linOp.MultiplyAndAddInPlace(j, -one, b2w.Column(k - 1), a.ColumnFrom(n, j));
                    // Puts back the value saved in the previous pass, now that nothing in this
                    // update reads row n+j-1 any longer.
                    a[n + j - 1, j - 1] = tempdiag; // restore a
                }

                // Length of v, from row n+j to m-1; for example, m=6, n=1, j=1 gives 4.
                int div = m - n - j;
                // Z gets the leading entry by reference and the tail starting one row lower, and
                // writes the column scalar to ipivot[j]. The Math.Min clamp keeps the tail start
                // in range. With m=3, n=1, j=1, min(4,3)-1=2, so the start is row m-1 rather than
                // m, while div is 1.
                Z(div, ref a.Values[a.GetIndex(n + j, j)], a.ColumnFrom(Math.Min(n + j + 2, m) - 1, j),
                    out ipivot.Values[ipivot.GetIndex(j)]);

                // Saves what Z left on the leading entry and plants one there, so the stored
                // column reads as the unit-led v. The saved value returns in the next pass or
                // after the loop.
                tempdiag = a[n + j, j];
                a[n + j, j] = one;
                // cw(n.., j) = a(n.., j+1..m-n) v; the zero beta discards the column's old
                // contents.
                linOp.MultiplyAndAddInPlace(TransposeOperation.None, m - n, m - n - j, one, a.From(n, j + 1), a.ColumnFrom(n + j, j), zero,
                    cw.ColumnFrom(n, j));
                // b2w(0..j-1, j) = V^H v taken over rows n+j.. only. Above row n+j, v is zero, so
                // the earlier vectors' upper parts add nothing.
                linOp.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, m - n - j, j, one, a.From(n + j, 0),
                    a.ColumnFrom(n + j, j), zero, b2w.Column(j));
                // Removes the earlier columns' share: cw column j -= Y_prev times that vector.
                linOp.MultiplyAndAddInPlace(TransposeOperation.None, m - n, j, -one, cw.From(n, 0), b2w.Column(j), one,
                    cw.ColumnFrom(n, j));
                // Scaling by ipivot[j] finishes column j of cw for rows n..m-1.
                linOp.MultiplyInPlace(m - n, ipivot[j], cw.ColumnFrom(n, j));
                // Column j of the factor becomes -ipivot[j] T_prev V^H v. This keeps b2w upper
                // triangular, with each ipivot value on its diagonal.
                linOp.MultiplyInPlace(j, -ipivot[j], b2w.Column(j));
                linOp.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, j, b2w, b2w.Column(j));

                b2w[j, j] = ipivot[j];
            }

            // Restores the leading entry of the last column, saved in the final pass.
            a[n + k - 1, k - 1] = tempdiag;
            O(MatrixTriangle.Both, n, k, a.From(0, 1), cw);
            // Right-multiplies the top n rows of cw by the unit lower k×k block at a[n,0].
            linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None,
                MatrixDiagonal.UnitDiagonal, n, k, one, a.From(n, 0), cw);
            // Vector rows beyond the triangle exist only when m > n+k. For example, m=6, n=1, k=2
            // adds a product over 3 rows, while m=n+k skips it.
            if (m > n + k)
            {
                // Adds a(0..n-1, k+1..) times vector rows n+k..m-1.
                linOp.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, n, k, m - n - k, one, a.From(0, k + 1),
                    a.From(n + k, 0), one, cw);
            }

            // Right-multiplies by the upper triangular factor in b2w, matching the T factor
            // applied to rows n.. through ipivot scaling.
            linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None,
                MatrixDiagonal.NonUnitDiagonal, n, k, one, b2w, cw);
        }

        /// <summary>
        /// When side is Left, aw is m×n and the transforms act on its rows; otherwise they act on
        /// its columns. p must hold at least n×k (left) or m×k (right) and is overwritten. direct
        /// 'C' reads the vectors as columns of a and 'R' as rows; any other value leaves aw
        /// unchanged. diag 'F' pairs the unit triangle with aw's first k rows or columns; any other
        /// value pairs it with the last k.
        /// </summary>
        public static void O(MatrixOperationSide side, TransposeOperation trans, char diag, char direct, int m, int n, int k,
            Array2D<Complex<double>> a, Array2D<Complex<double>> b, Array2D<Complex<double>> aw, Array2D<Complex<double>> p)
        {
            var linOp = LinearAlgebra;
            Complex<double> one = Complex<double>.One;
            TransposeOperation transToDo = TransposeOperation.None;
            int j;
            int i;

            int aLeadingDimension = a.LeadingDimension;
            int bLeadingDimension = b.LeadingDimension;
            int awLeadingDimension = aw.LeadingDimension;
            int pLeadingDimension = p.LeadingDimension;

            // An empty aw needs no work.
            if (m <= 0 || n <= 0)
            {
                return;
            }

            // Left-side branches build p as aw^H V rather than V^H aw, so b must be applied with
            // the opposite operation: trans None gives ConjugateTranspose, and anything else gives
            // None. Right-side branches use trans as given.
            if (trans == TransposeOperation.None)
            {
                transToDo = TransposeOperation.ConjugateTranspose;
            }
            else
            {
                transToDo = TransposeOperation.None;
            }

            if (direct == 'C')
            {
                if (diag == 'F')
                {
                    if (side == MatrixOperationSide.Left)
                    {
                        // Left, columns, forward: column j of p starts from row j of aw.
                        for (j = 0; j < k; j++)
                        {
                            linOp.Copy(n, aw.Row(j), p.Column(j));
                            ftz(n, p.Column(j));
                        }

                        // p *= V1, where V1 is the unit lower k×k top of a.
                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None,
                            MatrixDiagonal.UnitDiagonal, n, k, one, a, p);
                        // Rows k..m-1 of aw and a exist only when m > k; they add aw2^H V2.
                        if (m > k)
                        {
                            linOp.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.None, n, k, m - k, one,
                                aw.From(k, 0), a.From(k, 0), one, p);
                        }

                        // Applies b with the opposite operation, since p holds a
                        // conjugate-transposed product.
                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, transToDo, MatrixDiagonal.NonUnitDiagonal,
                            n, k, one, b, p);
                        if (m > k)
                        {
                            // aw2 -= V2 p^H.
                            linOp.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, m - k, n, k,
                                -one, a.From(k, 0), p, one, aw.From(k, 0));
                        }

                        // p *= V1^H, giving the update for the first k rows.
                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose,
                            MatrixDiagonal.UnitDiagonal, n, k, one, a, p);
                        // The first k rows lose p^H: row j of aw loses the conjugate of column j
                        // of p. For example, p[i,j] = 1+2i subtracts 1-2i from aw[j,i].
                        for (j = 0; j < k; j++)
                        {
                            ArraySlice<Complex<double>> row = aw.Row(j);
                            Array1D<Complex<double>> column = p.Column(j);
                            for (i = 0; i < n; i++)
                            {
                                row[i] -= Complex<double>.Conjugate(column[i]);
                            }
                        }

                        return;
                    }

                    // Right, columns, forward: p = aw V op(b), then aw -= p V^H. The first k
                    // columns of aw pair with the unit lower block.
                    if (side == MatrixOperationSide.Right)
                    {
                        for (j = 0; j < k; j++)
                        {
                            linOp.Copy(m, aw.Column(j), p.Column(j));
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None,
                            MatrixDiagonal.UnitDiagonal, m, k, one, a, p);
                        // When n > k, the remaining columns add aw2 V2.
                        if (n > k)
                        {
                            linOp.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, k, n - k, one, aw.From(0, k),
                                a.From(k, 0), one, p);
                        }

                        // trans is used directly here, because p = aw V carries no conjugate
                        // transpose.
                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, trans, MatrixDiagonal.NonUnitDiagonal,
                            m, k, one, b, p);
                        if (n > k)
                        {
                            // aw2 -= p V2^H.
                            linOp.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, m, n - k, k,
                                -one, p, a.From(k, 0), one, aw.From(0, k));
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.ConjugateTranspose,
                            MatrixDiagonal.UnitDiagonal, m, k, one, a, p);
                        // p, now multiplied by V1^H, is subtracted from the first k columns of aw
                        // without conjugation.
                        for (j = 0; j < k; j++)
                        {
                            Array1D<Complex<double>> column = aw.Column(j);
                            Array1D<Complex<double>> arrayj = p.Column(j);
                            for (i = 0; i < m; i++)
                            {
                                column[i] -= arrayj[i];
                            }
                        }

                        return;
                    }
                }
                else
                {
                    // Backward: the unit triangle is upper and sits in a's last k rows
                    // (a.From(m-k,0)), with the full part in rows 0..m-k-1. b is read as lower
                    // triangular.
                    if (side == MatrixOperationSide.Left)
                    {
                        for (j = 0; j < k; j++)
                        {
                            // Row m-k+j of aw feeds column j of p; with m=5 and k=2, rows 3 and 4
                            // are used.
                            linOp.Copy(n, aw.Row(m - k + j), p.Column(j));
                            ftz(n, p.Column(j));
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None,
                            MatrixDiagonal.UnitDiagonal, n, k, one, a.From(m - k, 0), p);
                        if (m > k)
                        {
                            linOp.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.None, n, k, m - k, one, aw,
                                a, one, p);
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, transToDo, MatrixDiagonal.NonUnitDiagonal, n,
                            k, one, b, p);
                        if (m > k)
                        {
                            // Here the full part sits above the triangle, so it updates aw rows
                            // 0..m-k-1.
                            linOp.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, m - k, n, k, -one,
                                a, p, one, aw);
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose,
                            MatrixDiagonal.UnitDiagonal, n, k, one, a.From(m - k, 0), p);
                        for (j = 0; j < k; j++)
                        {
                            Array1D<Complex<double>> arrayj = p.Column(j);
                            for (i = 0; i < n; i++)
                            {
                                // aw's last k rows lose the conjugate of p's columns.
                                aw[m - k + j, i] -= Complex<double>.Conjugate(arrayj[i]);
                            }
                        }

                        return;
                    }

                    // Right, backward: the last k columns of aw, the unit upper block at
                    // a.From(n-k,0), and the full part in rows 0..n-k-1.
                    if (side == MatrixOperationSide.Right)
                    {
                        for (j = 0; j < k; j++)
                        {
                            linOp.Copy(m, aw.Column(n - k + j), p.Column(j));
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None,
                            MatrixDiagonal.UnitDiagonal, m, k, one, a.From(n - k, 0), p);
                        if (n > k)
                        {
                            linOp.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, k, n - k, one, aw, a, one, p);
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, trans, MatrixDiagonal.NonUnitDiagonal,
                            m, k, one, b, p);
                        if (n > k)
                        {
                            linOp.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, m, n - k, k,
                                -one, p, a, one, aw);
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.ConjugateTranspose,
                            MatrixDiagonal.UnitDiagonal, m, k, one, a.From(n - k, 0), p);
                        for (j = 0; j < k; j++)
                        {
                            Array1D<Complex<double>> arrayj = p.Column(j);
                            for (i = 0; i < m; i++)
                            {
                                // aw's last k columns lose p without conjugation.
                                aw[i, n - k + j] -= arrayj[i];
                            }
                        }
                    }
                }
            }
            else if (direct == 'R')
            {
                // Row storage: each vector is a row of a, so the forward unit triangle is upper
                // and is read with the opposite transpose from the column layout. The full part is
                // a.From(0,k).
                if (diag == 'F')
                {
                    if (side == MatrixOperationSide.Left)
                    {
                        for (j = 0; j < k; j++)
                        {
                            linOp.Copy(n, aw.Row(j), p.Column(j));
                            ftz(n, p.Column(j));
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper,
                            TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal, n, k, one, a, p);
                        if (m > k)
                        {
                            // Both operands are conjugate-transposed: aw2^H times the
                            // transpose-conjugate of a's trailing columns.
                            linOp.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.ConjugateTranspose, n, k,
                                m - k, one, aw.From(k, 0), a.From(0, k), one, p);
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, transToDo,
                            MatrixDiagonal.NonUnitDiagonal, n, k, one, b, p);
                        if (m > k)
                        {
                            // aw2 -= (p times those columns)^H, written as a double conjugate
                            // transpose.
                            linOp.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.ConjugateTranspose, m - k, n,
                                k, -one, a.From(0, k), p, one, aw.From(k, 0));
                        }

                        // p *= V1 in row form, finishing the product for the first k rows.
                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None,
                            MatrixDiagonal.UnitDiagonal, n, k, one, a, p);
                        for (j = 0; j < k; j++)
                        {
                            ArraySlice<Complex<double>> row = aw.Row(j);
                            Array1D<Complex<double>> column = p.Column(j);
                            for (i = 0; i < n; i++)
                            {
                                row[i] -= Complex<double>.Conjugate(column[i]);
                            }
                        }

                        return;
                    }

                    if (side == MatrixOperationSide.Right)
                    {
                        for (j = 0; j < k; j++)
                        {
                            linOp.Copy(m, aw.Column(j), p.Column(j));
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper,
                            TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal, m, k, one, a, p);
                        if (n > k)
                        {
                            // Right, rows: p gains aw2 times the conjugate transpose of a's
                            // trailing columns.
                            linOp.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, m, k, n - k, one,
                                aw.From(0, k), a.From(0, k), one, p);
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, trans,
                            MatrixDiagonal.NonUnitDiagonal, m, k, one, b, p);
                        if (n > k)
                        {
                            // aw2 -= p times a's trailing columns, with no transpose, because rows
                            // already hold V^H.
                            linOp.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, n - k, k, -one, p, a.From(0, k),
                                one, aw.From(0, k));
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None,
                            MatrixDiagonal.UnitDiagonal, m, k, one, a, p);
                        for (j = 0; j < k; j++)
                        {
                            Array1D<Complex<double>> column = aw.Column(j);
                            Array1D<Complex<double>> arrayj = p.Column(j);
                            for (i = 0; i < m; i++)
                            {
                                column[i] -= arrayj[i];
                            }
                        }

                        return;
                    }
                }
                else
                {
                    // Rows, backward: the unit lower block is in a's last k columns
                    // (a.From(0,m-k), or n-k on the right), with the full part in the columns
                    // before it. b is read as lower triangular.
                    if (side == MatrixOperationSide.Left)
                    {
                        for (j = 0; j < k; j++)
                        {
                            linOp.Copy(n, aw.Row(m - k + j), p.Column(j));
                            ftz(n, p.Column(j));
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower,
                            TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal, n, k, one, a.From(0, m - k), p);
                        if (m > k)
                        {
                            linOp.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.ConjugateTranspose, n, k,
                                m - k, one, aw, a, one, p);
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, transToDo,
                            MatrixDiagonal.NonUnitDiagonal, n, k, one, b, p);
                        if (m > k)
                        {
                            // The full part updates the leading m-k rows of aw.
                            linOp.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, TransposeOperation.ConjugateTranspose, m - k, n,
                                k, -one, a, p, one, aw);
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None,
                            MatrixDiagonal.UnitDiagonal, n, k, one, a.From(0, m - k), p);
                        for (j = 0; j < k; j++)
                        {
                            Array1D<Complex<double>> arrayj = p.Column(j);
                            for (i = 0; i < n; i++)
                            {
                                aw[m - k + j, i] -= Complex<double>.Conjugate(arrayj[i]);
                            }
                        }

                        return;
                    }

                    // Right, rows, backward: p starts from aw's last k columns.
                    if (side == MatrixOperationSide.Right)
                    {
                        for (j = 0; j < k; j++)
                        {
                            linOp.Copy(m, aw.Column(n - k + j), p.Column(j));
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower,
                            TransposeOperation.ConjugateTranspose, MatrixDiagonal.UnitDiagonal, m, k, one, a.From(0, n - k), p);
                        if (n > k)
                        {
                            linOp.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.ConjugateTranspose, m, k, n - k, one,
                                aw, a, one, p);
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, trans,
                            MatrixDiagonal.NonUnitDiagonal, m, k, one, b, p);
                        if (n > k)
                        {
                            // aw's first n-k columns lose p times a's leading columns.
                            linOp.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, m, n - k, k, -one, p, a, one, aw);
                        }

                        linOp.TriangularMultiplyInPlace(MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None,
                            MatrixDiagonal.UnitDiagonal, m, k, one, a.From(0, n - k), p);
                        for (j = 0; j < k; j++)
                        {
                            Array1D<Complex<double>> arrayj = p.Column(j);
                            for (i = 0; i < m; i++)
                            {
                                // aw's last k columns lose p without conjugation, ending the
                                // right-side update.
                                aw[i, n - k + j] -= arrayj[i];
                            }
                        }
                    }
                }
            }
        }
    }
}
