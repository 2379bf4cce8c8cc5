/*
 * Single-precision complex dense-matrix helpers: a step-by-step reduction of the leading c rows
 * and columns of a matrix toward bidiagonal form, a real-to-complex copy, a real-times-complex
 * matrix product, and two norm routines. The reduction picks a tall path (upper bidiagonal) or a
 * wide path (lower bidiagonal) from the matrix shape. It overwrites the reduced rows and columns
 * of i, stores bidiagonal values in k and l and reflector scalars in m and n, and fills p and q
 * one column per step; each step reads the columns that earlier steps wrote. The product routine
 * splits the complex matrix into real and imaginary parts in a real work array and forms two real
 * products. The norm routines read only the stored triangle and keep no state between calls.
 */
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using System;

namespace Extreme
{
    /// <summary>
    /// Provides static methods that operate on matrices.
    /// </summary>
    internal partial class FUB
    {
        #region Methods

        #region Transformation

        /// <summary>
        /// Reduces the leading rows and columns of a general complex matrix to real bidiagonal form.
        /// </summary>
        /// <param name="a">A number of rows.</param>
        /// <param name="b">A number of columns.</param>
        /// <param name="c">A number of leading rows and columns to reduce.</param>
        /// <param name="i">A <i>a</i> x <i>b</i> matrix to transform.</param>
        /// <param name="k">An array to store the diagonal of a resulting bidiagonal matrix.</param>
        /// <param name="l">An array to store the sub- or superdiagonal of a resulting bidiagonal matrix.</param>
        /// <param name="m">An array to store the scalar factors of the elementary reflectors on the left.</param>
        /// <param name="n">An array to store the scalar factors of the elementary reflectors on the right.</param>
        /// <param name="p">A matrix used to update the unreduced part of <paramref name="i"/> from the left.</param>
        /// <param name="q">A matrix used to update the unreduced part of <paramref name="i"/> from the right.</param>
        public static void AB(int a, int b, int c, Array2D<Complex<float>> i, Array1D<float> k, Array1D<float> l, Array1D<Complex<float>> m, Array1D<Complex<float>> n, Array2D<Complex<float>> p, Array2D<Complex<float>> q)
        {
            // Each MultiplyAndAddInPlace call below takes its arguments in the order of a BLAS
            // matrix-vector update: transpose flag, rows, columns, scale, block, vector, target
            // scale, target. A target scale of zero overwrites the target and one accumulates into
            // it.
            var operations = CoreImplementations<float>.LinearAlgebra;

            Complex<float> zero = Complex<float>.Zero, one = Complex<float>.One;
            int index = 0;
            Complex<float> alpha = Complex<float>.Zero;
            // Non-positive sizes leave every argument untouched. A c of zero also writes nothing,
            // because both loops run only while index < c.
            if (a <= 0 || b <= 0)
            {
                return;
            }
            // Tall or square input (a >= b) gives an upper bidiagonal result. Each step reduces
            // the column first, with its scalar in m and value in k, then the row to the right of
            // the diagonal, with its scalar in n and value in l.
            if (a >= b)
            {
                index = 0;
                while (index < c)
                {
                    // Column index, from the diagonal down, is first brought up to date with
                    // earlier steps. It loses i's left block times row index of q, then p's left
                    // block times the part of column index above the diagonal. gf is called on the
                    // same q row before and after the product, and this pairing holds for every gf
                    // call on a p or q row below.
                    gf(index, q.Row(index));
                    operations.MultiplyAndAddInPlace(TransposeOperation.None, a - index, index, -one, i.From(index, 0), q.Row(index), one, i.ColumnFrom(index, index));
                    gf(index, q.Row(index));
                    operations.MultiplyAndAddInPlace(TransposeOperation.None, a - index, index, -one, p.From(index, 0), i.Column(index), one, i.ColumnFrom(index, index));
                    alpha = i[index, index];
                    // The Math.Min keeps the start row inside the matrix on the last row: with a =
                    // 4 and index = 3 the vector starts at row 3 rather than row 4. Z works on a -
                    // index entries, takes the diagonal value through alpha, and writes this
                    // step's scalar straight into m's storage.
                    Z(a - index, ref alpha, i.ColumnFrom(Math.Min(index + 2, a) - 1, index), out m.Values[m.GetIndex(index)]);
                    // Only the real part of alpha is kept as the diagonal entry.
                    k[index] = alpha.Re;
                    // The row step needs at least one column past the diagonal. On the last column
                    // of a square matrix the iteration only records k, and the diagonal entry
                    // keeps what Z left there.
                    if (index + 1 < b)
                    {
                        // The diagonal now holds one so the column from the diagonal down can
                        // serve as the vector in the products below. The reduced value survives
                        // only in k[index].
                        i[index, index] = one;
                        // Column index of q, rows index + 1 onward, is built from that vector. Its
                        // first index entries are used twice as room for a short intermediate
                        // product, each one consumed by the call after it. Only rows index + 1
                        // onward are the kept result, and scaling by m[index] finishes them.
                        operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, a - index, b - index - 1, one, i.From(index, index + 1), i.ColumnFrom(index, index), zero, q.ColumnFrom(index + 1, index));
                        operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, a - index, index, one, i.From(index, 0), i.ColumnFrom(index, index), zero, q.Column(index));
                        operations.MultiplyAndAddInPlace(TransposeOperation.None, b - index - 1, index, -one, q.From(index + 1, 0), q.Column(index), one, q.ColumnFrom(index + 1, index));
                        operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, a - index, index, one, p.From(index, 0), i.ColumnFrom(index, index), zero, q.Column(index));
                        operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, index, b - index - 1, -one, i.From(0, index + 1), q.Column(index), one, q.ColumnFrom(index + 1, index));
                        operations.MultiplyInPlace(b - index - 1, m[index], q.ColumnFrom(index + 1, index));
                        // Row index right of the diagonal is now updated. It loses q's block times
                        // the first index + 1 entries of the row, which include the one just
                        // placed on the diagonal, then i's upper block times row index of p. This
                        // gf call on the row segment is matched by the same call once p's column
                        // is built.
                        gf(b - index - 1, i.RowFrom(index, index + 1));
                        gf(index + 1, i.Row(index));
                        operations.MultiplyAndAddInPlace(TransposeOperation.None, b - index - 1, index + 1, -one, q.From(index + 1, 0), i.Row(index), one, i.RowFrom(index, index + 1));
                        gf(index + 1, i.Row(index));
                        gf(index, p.Row(index));
                        operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, index, b - index - 1, -one, i.From(0, index + 1), p.Row(index), one, i.RowFrom(index, index + 1));
                        gf(index, p.Row(index));
                        // The superdiagonal entry is reduced over b - index - 1 entries. The clamp
                        // keeps the start inside the row: with b = 4 and index = 2 it starts at
                        // column 3, the entry itself, rather than column 4.
                        alpha = i[index, index + 1];
                        Z(b - index - 1, ref alpha, i.RowFrom(index, Math.Min(index + 3, b) - 1), out n.Values[n.GetIndex(index)]);
                        l[index] = alpha.Re;
                        // The entry becomes one so the row segment can serve as the vector; its
                        // reduced value stays in l[index].
                        i[index, index + 1] = one;
                        // Column index of p, rows index + 1 onward, is formed from that row
                        // vector. The top of the column (index + 1 entries, then index entries)
                        // holds the intermediate products, and scaling by n[index] completes it.
                        operations.MultiplyAndAddInPlace(TransposeOperation.None, a - index - 1, b - index - 1, one, i.From(index + 1, index + 1), i.RowFrom(index, index + 1), zero, p.ColumnFrom(index + 1, index));
                        operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, b - index - 1, index + 1, one, q.From(index + 1, 0), i.RowFrom(index, index + 1), zero, p.Column(index));
                        operations.MultiplyAndAddInPlace(TransposeOperation.None, a - index - 1, index + 1, -one, i.From(index + 1, 0), p.Column(index), one, p.ColumnFrom(index + 1, index));
                        operations.MultiplyAndAddInPlace(TransposeOperation.None, index, b - index - 1, one, i.From(0, index + 1), i.RowFrom(index, index + 1), zero, p.Column(index));
                        operations.MultiplyAndAddInPlace(TransposeOperation.None, a - index - 1, index, -one, p.From(index + 1, 0), p.Column(index), one, p.ColumnFrom(index + 1, index));
                        operations.MultiplyInPlace(a - index - 1, n[index], p.ColumnFrom(index + 1, index));
                        // Matches the gf call made on this row segment before the row update.
                        gf(b - index - 1, i.RowFrom(index, index + 1));
                    }
                    index++;
                }
                return;
            }
            // Wide input (a < b) gives a lower bidiagonal result. Each step reduces row index from
            // the diagonal rightward first, with its scalar in n and value in k. It then reduces
            // the column below the diagonal, with its scalar in m and the subdiagonal value in l.
            index = 0;
            while (index < c)
            {
                // Row index from the diagonal on is updated with the earlier steps' q and p blocks
                // before its reflector is formed. This gf call on the row segment is matched by
                // one more on the same segment later in the iteration, on either branch of the
                // test below.
                gf(b - index, i.RowFrom(index, index));
                gf(index, i.Row(index));
                operations.MultiplyAndAddInPlace(TransposeOperation.None, b - index, index, -one, q.From(index, 0), i.Row(index), one, i.RowFrom(index, index));
                gf(index, i.Row(index));
                gf(index, p.Row(index));
                operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, index, b - index, -one, i.From(0, index), p.Row(index), one, i.RowFrom(index, index));
                gf(index, p.Row(index));
                alpha = i[index, index];
                // Same clamp as in the tall case: the vector start stays inside the row when index
                // is the last column.
                Z(b - index, ref alpha, i.RowFrom(index, Math.Min(index + 2, b) - 1), out n.Values[n.GetIndex(index)]);
                k[index] = alpha.Re;
                // A column below can be reduced only if a row exists under this one. Otherwise the
                // iteration ends after pairing the row's gf call.
                if (index + 1 < a)
                {
                    // Setting the diagonal to one makes row index, from the diagonal rightward,
                    // the vector for building column index of p. The column's top index entries
                    // hold intermediate products, and n[index] is the final scale.
                    i[index, index] = one;
                    operations.MultiplyAndAddInPlace(TransposeOperation.None, a - index - 1, b - index, one, i.From(index + 1, index), i.RowFrom(index, index), zero, p.ColumnFrom(index + 1, index));
                    operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, b - index, index, one, q.From(index, 0), i.RowFrom(index, index), zero, p.Column(index));
                    operations.MultiplyAndAddInPlace(TransposeOperation.None, a - index - 1, index, -one, i.From(index + 1, 0), p.Column(index), one, p.ColumnFrom(index + 1, index));
                    operations.MultiplyAndAddInPlace(TransposeOperation.None, index, b - index, one, i.From(0, index), i.RowFrom(index, index), zero, p.Column(index));
                    operations.MultiplyAndAddInPlace(TransposeOperation.None, a - index - 1, index, -one, p.From(index + 1, 0), p.Column(index), one, p.ColumnFrom(index + 1, index));
                    operations.MultiplyInPlace(a - index - 1, n[index], p.ColumnFrom(index + 1, index));
                    // Pairs the gf call from the start of the iteration, before the column below
                    // the diagonal is handled.
                    gf(b - index, i.RowFrom(index, index));
                    gf(index, q.Row(index));
                    // Column index below the diagonal is updated with the earlier steps. The p
                    // product uses index + 1 entries of column index, so it includes the one on
                    // the diagonal.
                    operations.MultiplyAndAddInPlace(TransposeOperation.None, a - index - 1, index, -one, i.From(index + 1, 0), q.Row(index), one, i.ColumnFrom(index + 1, index));
                    gf(index, q.Row(index));
                    operations.MultiplyAndAddInPlace(TransposeOperation.None, a - index - 1, index + 1, -one, p.From(index + 1, 0), i.Column(index), one, i.ColumnFrom(index + 1, index));
                    alpha = i[index + 1, index];
                    // The subdiagonal entry heads a vector of a - index - 1 entries. The clamp
                    // keeps its start inside the column when index + 1 is the last row.
                    Z(a - index - 1, ref alpha, i.ColumnFrom(Math.Min(index + 3, a) - 1, index), out m.Values[m.GetIndex(index)]);
                    l[index] = alpha.Re;
                    // The subdiagonal becomes one so the column below the diagonal can build
                    // column index of q, rows index + 1 onward. The top entries hold intermediate
                    // products, and m[index] is the final scale.
                    i[index + 1, index] = one;
                    operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, a - index - 1, b - index - 1, one, i.From(index + 1, index + 1), i.ColumnFrom(index + 1, index), zero, q.ColumnFrom(index + 1, index));
                    operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, a - index - 1, index, one, i.From(index + 1, 0), i.ColumnFrom(index + 1, index), zero, q.Column(index));
                    operations.MultiplyAndAddInPlace(TransposeOperation.None, b - index - 1, index, -one, q.From(index + 1, 0), q.Column(index), one, q.ColumnFrom(index + 1, index));
                    operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, a - index - 1, index + 1, one, p.From(index + 1, 0), i.ColumnFrom(index + 1, index), zero, q.Column(index));
                    operations.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, index + 1, b - index - 1, -one, i.From(0, index + 1), q.Column(index), one, q.ColumnFrom(index + 1, index));
                    operations.MultiplyInPlace(b - index - 1, m[index], q.ColumnFrom(index + 1, index));
                }
                else
                {
                    // Pairs the gf call made on this row segment at the start of the iteration.
                    gf(b - index, i.RowFrom(index, index));
                }
                index++;
            }
        }

        /// <summary>
        /// Copies a real matrix, or its upper or lower triangle, into a complex matrix.
        /// </summary>
        /// <param name="a">A value of type <see cref="T:MatrixTriangle"/> that specifies which part is copied.</param>
        /// <param name="b">A number of rows.</param>
        /// <param name="c">A number of columns.</param>
        /// <param name="i">A real matrix to copy.</param>
        /// <param name="k">A complex matrix that receives the copied values.</param>
        public static void O(MatrixTriangle a, int b, int c, Array2D<float> i, Array2D<Complex<float>> k)
        {
            int row = 0;
            int column = 0;
            // Upper copies rows 0 through min(column, b - 1) of each column. With b = 3 and c = 4,
            // column 0 copies row 0 and column 3 copies rows 0 to 2. Entries of k outside the
            // chosen part are never written.
            if (a == MatrixTriangle.Upper)
            {
                column = 0;
                while (column < c)
                {
                    Array1D<Complex<float>> target = k.Column(column);
                    Array1D<float> source = i.Column(column);
                    row = 0;
                    while (row < Math.Min(column + 1, b))
                    {
                        // Each complex entry is built from the real value alone.
                        target[row] = new Complex<float>(source[row]);
                        row++;
                    }
                    column++;
                }
                return;
            }
            // Lower copies each column from its diagonal row down, so columns at or past b copy
            // nothing.
            if (a == MatrixTriangle.Lower)
            {
                column = 0;
                while (column < c)
                {
                    Array1D<Complex<float>> target = k.Column(column);
                    Array1D<float> source = i.Column(column);
                    row = column;
                    while (row < b)
                    {
                        target[row] = new Complex<float>(source[row]);
                        row++;
                    }
                    column++;
                }
                return;
            }
            // Any other triangle value copies the whole b by c block.
            column = 0;
            while (column < c)
            {
                Array1D<Complex<float>> target = k.Column(column);
                Array1D<float> source = i.Column(column);
                row = 0;
                while (row < b)
                {
                    target[row] = new Complex<float>(source[row]);
                    row++;
                }
                column++;
            }
        }

        /// <summary>
        /// Multiplies a real square matrix by a complex matrix.
        /// </summary>
        /// <param name="a">A number of rows.</param>
        /// <param name="b">A number of columns.</param>
        /// <param name="c">A real <i>a</i> x <i>a</i> matrix.</param>
        /// <param name="i">A complex <i>a</i> x <i>b</i> matrix.</param>
        /// <param name="k">A result matrix.</param>
        /// <param name="l">A work array with at least 2 * <i>a</i> * <i>b</i> elements.</param>
        public static void Z(int a, int b, Array2D<float> c, Array2D<Complex<float>> i, Array2D<Complex<float>> k, Array1D<float> l)
        {
            var operations = CoreImplementations<float>.LinearAlgebra;
            int row = 0;
            int column = 0;
            int offset = 0;
            // A zero dimension leaves k and l unchanged.
            if (a != 0 && b != 0)
            {
                // The real parts of i are packed into l column by column, with entry (row, column)
                // at column * a + row. This forms an a by b column-major matrix with leading
                // dimension a.
                column = 0;
                while (column < b)
                {
                    Array1D<Complex<float>> source = i.Column(column);
                    row = 0;
                    while (row < a)
                    {
                        l[column * a + row] = source[row].Re;
                        row++;
                    }
                    column++;
                }
                // The product goes to the second half of l, starting at a * b; with a = 2 and b =
                // 3 that is index 6, so l must hold at least 12 floats. Because c is real, c times
                // i splits into c times the real parts plus c times the imaginary parts, each a
                // real product.
                offset = a * b;
                operations.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, a, b, a, 1f, c, l.AsArray2DFrom(0, a), 0f, l.AsArray2DFrom(offset, a));
                // k receives the real part of the result here. The second pass fills in the
                // imaginary part and keeps these real parts.
                column = 0;
                while (column < b)
                {
                    Array1D<Complex<float>> target = k.Column(column);
                    row = 0;
                    while (row < a)
                    {
                        target[row] = new Complex<float>(l[offset + column * a + row]);
                        row++;
                    }
                    column++;
                }
                // The imaginary parts overwrite the first half of l, which is no longer needed. k
                // has already been written at this point, so k must not share storage with i.
                column = 0;
                while (column < b)
                {
                    Array1D<Complex<float>> source = i.Column(column);
                    row = 0;
                    while (row < a)
                    {
                        l[column * a + row] = source[row].Im;
                        row++;
                    }
                    column++;
                }
                // The same real product, now of the imaginary parts, overwrites the second half of
                // l.
                operations.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, a, b, a, 1f, c, l.AsArray2DFrom(0, a), 0f, l.AsArray2DFrom(offset, a));
                column = 0;
                while (column < b)
                {
                    Array1D<Complex<float>> target = k.Column(column);
                    row = 0;
                    while (row < a)
                    {
                        target[row] = new Complex<float>(target[row].Re, (float)l[offset + column * a + row]);
                        row++;
                    }
                    column++;
                }
            }
        }

        #region Norm

        /// <summary>
        /// Returns a norm of a triangular or trapezoidal matrix.
        /// </summary>
        /// <param name="a">A value of type <see cref="T:MatrixNorm"/>.</param>
        /// <param name="b">A value of type <see cref="T:MatrixTriangle"/>.</param>
        /// <param name="c">A value of type <see cref="T:MatrixDiagonal"/>.</param>
        /// <param name="i">A number of rows.</param>
        /// <param name="k">A number of columns.</param>
        /// <param name="l">A matrix.</param>
        /// <param name="m">An array of size <paramref name="i"/> used to store auxiliary information.</param>
        /// <returns>The function returns a value of type <see cref="T:System.Single"/> containing the value of the norm of <paramref name="l"/>.</returns>
        public static float O(MatrixNorm a, MatrixTriangle b, MatrixDiagonal c, int i, int k, Array2D<Complex<float>> l, Array1D<float> m)
        {
            bool unitDiagonal = false;
            int row = 0;
            int column = 0;
            float scale = 0f;
            float sum = 0f;
            float norm = 0f;
            // An empty matrix has norm zero whatever the other arguments are.
            if (Math.Min(i, k) == 0)
            {
                norm = 0f;
            }
            else if (a == MatrixNorm.Maximum)
            {
                // With a unit diagonal the diagonal entries are never read. norm starts at 1 to
                // account for them, and only entries strictly above or below the diagonal are
                // scanned.
                if (c == MatrixDiagonal.UnitDiagonal)
                {
                    norm = 1f;
                    if (b == MatrixTriangle.Upper)
                    {
                        column = 0;
                        while (column < k)
                        {
                            Array1D<Complex<float>> values = l.Column(column);
                            row = 0;
                            // For columns past the square part of a wide upper trapezoid, min(i,
                            // column) stops at the last row: with i = 2, column 3 reads rows 0 and
                            // 1.
                            while (row < Math.Min(i, column))
                            {
                                sum = Complex<float>.Abs(values[row]);
                                // An entry replaces norm when it is larger or when O(sum) is true
                                // for it. The lower branch writes the same test as a skip
                                // condition.
                                if (norm < sum || O(sum))
                                {
                                    norm = sum;
                                }
                                row++;
                            }
                            column++;
                        }
                    }
                    else
                    {
                        column = 0;
                        while (column < k)
                        {
                            Array1D<Complex<float>> values = l.Column(column);
                            // The lower scan starts just below the diagonal.
                            row = column + 1;
                            while (row < i)
                            {
                                sum = Complex<float>.Abs(values[row]);
                                if (!(norm < sum) && !O(sum))
                                {
                                    row++;
                                    continue;
                                }
                                norm = sum;
                                row++;
                            }
                            column++;
                        }
                    }
                }
                else
                {
                    // Without a unit diagonal, norm starts at 0 and the diagonal is included.
                    // Upper reads rows 0 to min(i - 1, column); Lower reads rows column onward.
                    norm = 0f;
                    if (b == MatrixTriangle.Upper)
                    {
                        column = 0;
                        while (column < k)
                        {
                            Array1D<Complex<float>> values = l.Column(column);
                            row = 0;
                            while (row < Math.Min(i, column + 1))
                            {
                                sum = Complex<float>.Abs(values[row]);
                                if (norm < sum || O(sum))
                                {
                                    norm = sum;
                                }
                                row++;
                            }
                            column++;
                        }
                    }
                    else
                    {
                        column = 0;
                        while (column < k)
                        {
                            Array1D<Complex<float>> values = l.Column(column);
                            row = column;
                            while (row < i)
                            {
                                sum = Complex<float>.Abs(values[row]);
                                if (!(norm < sum) && !O(sum))
                                {
                                    row++;
                                    continue;
                                }
                                norm = sum;
                                row++;
                            }
                            column++;
                        }
                    }
                }
            }
            else if (a == MatrixNorm.One || a == MatrixNorm.OneUpperBoundForInfinity)
            {
                // One and OneUpperBoundForInfinity both give the largest absolute column sum over
                // the stored triangle.
                norm = 0f;
                unitDiagonal = c == MatrixDiagonal.UnitDiagonal;
                if (b == MatrixTriangle.Upper)
                {
                    column = 0;
                    while (column < k)
                    {
                        Array1D<Complex<float>> values = l.Column(column);
                        // In a wide upper trapezoid, columns at or past i have no diagonal entry,
                        // so they are summed in full by the non-unit path. With i = 2 and k = 4,
                        // column 3 sums rows 0 and 1 with no added 1.
                        if (unitDiagonal && column < i)
                        {
                            // The unit diagonal adds 1 to the column sum, and the diagonal entry
                            // itself is skipped.
                            sum = 1f;
                            row = 0;
                            while (row < column)
                            {
                                sum += (float)Complex<float>.Abs(values[row]);
                                row++;
                            }
                        }
                        else
                        {
                            sum = 0f;
                            row = 0;
                            while (row < Math.Min(i, column + 1))
                            {
                                sum += (float)Complex<float>.Abs(values[row]);
                                row++;
                            }
                        }
                        if (!(norm < sum) && !O(sum))
                        {
                            column++;
                            continue;
                        }
                        norm = sum;
                        column++;
                    }
                }
                else
                {
                    column = 0;
                    while (column < k)
                    {
                        Array1D<Complex<float>> values = l.Column(column);
                        // Lower unit columns likewise start at 1 and sum from just below the
                        // diagonal.
                        if (unitDiagonal)
                        {
                            sum = 1f;
                            row = column + 1;
                            while (row < i)
                            {
                                sum += (float)Complex<float>.Abs(values[row]);
                                row++;
                            }
                        }
                        else
                        {
                            sum = 0f;
                            row = column;
                            while (row < i)
                            {
                                sum += (float)Complex<float>.Abs(values[row]);
                                row++;
                            }
                        }
                        if (!(norm < sum) && !O(sum))
                        {
                            column++;
                            continue;
                        }
                        norm = sum;
                        column++;
                    }
                }
            }
            else if (a == MatrixNorm.Two)
            {
                // This case builds one absolute row sum per row in m and returns the largest, so m
                // needs at least i entries.
                if (b == MatrixTriangle.Upper)
                {
                    if (c == MatrixDiagonal.UnitDiagonal)
                    {
                        // The unit case passes 1f to ETB.O where the non-unit case passes 0f. The
                        // loop then adds each stored entry's magnitude to m at that entry's row.
                        ETB.O<float>(i, 1f, m);
                        column = 0;
                        while (column < k)
                        {
                            Array1D<Complex<float>> values = l.Column(column);
                            row = 0;
                            while (row < Math.Min(i, column))
                            {
                                m[row] += Complex<float>.Abs(values[row]);
                                row++;
                            }
                            column++;
                        }
                    }
                    else
                    {
                        ETB.O(i, 0f, m);
                        column = 0;
                        while (column < k)
                        {
                            Array1D<Complex<float>> values = l.Column(column);
                            row = 0;
                            while (row < Math.Min(i, column + 1))
                            {
                                m[row] += Complex<float>.Abs(values[row]);
                                row++;
                            }
                            column++;
                        }
                    }
                }
                else if (c == MatrixDiagonal.UnitDiagonal)
                {
                    // For Lower with a unit diagonal, ETB.O gets 1f for the first k entries of m
                    // and 0f for the remaining i - k. In a tall trapezoid, rows past k have no
                    // diagonal entry.
                    ETB.O<float>(k, 1f, m);
                    ETB.O(i - k, 0f, m.From(k));
                    column = 0;
                    while (column < k)
                    {
                        Array1D<Complex<float>> values = l.Column(column);
                        row = column + 1;
                        while (row < i)
                        {
                            m[row] += Complex<float>.Abs(values[row]);
                            row++;
                        }
                        column++;
                    }
                }
                else
                {
                    ETB.O(i, 0f, m);
                    column = 0;
                    while (column < k)
                    {
                        Array1D<Complex<float>> values = l.Column(column);
                        row = column;
                        while (row < i)
                        {
                            m[row] += Complex<float>.Abs(values[row]);
                            row++;
                        }
                        column++;
                    }
                }
                // Each row sum replaces norm on the same test as the other cases.
                norm = 0f;
                row = 0;
                while (row < i)
                {
                    sum = m[row];
                    if (!(norm < sum) && !O(sum))
                    {
                        row++;
                        continue;
                    }
                    norm = sum;
                    row++;
                }
            }
            else if (a == MatrixNorm.Frobenius || a == MatrixNorm.Spectral)
            {
                // Frobenius and Spectral share this path. AB folds each column's stored part into
                // the pair (scale, sum), and the result is scale * sqrt(sum).
                if (b == MatrixTriangle.Upper)
                {
                    if (c == MatrixDiagonal.UnitDiagonal)
                    {
                        // With a unit diagonal the pair starts at scale 1 and sum min(i, k), so
                        // scale * sqrt(sum) starts at sqrt(min(i, k)), the share of min(i, k) unit
                        // entries. Only entries strictly above the diagonal are then passed, so
                        // column 0 is skipped.
                        scale = 1f;
                        sum = Math.Min(i, k);
                        column = 1;
                        while (column < k)
                        {
                            AB(Math.Min(i, column), l.Column(column), ref scale, ref sum);
                            column++;
                        }
                    }
                    else
                    {
                        // Non-unit starts at scale 0 and sum 1, a starting value of zero, and
                        // passes each column down to its diagonal.
                        scale = 0f;
                        sum = 1f;
                        column = 0;
                        while (column < k)
                        {
                            AB(Math.Min(i, column + 1), l.Column(column), ref scale, ref sum);
                            column++;
                        }
                    }
                }
                else if (c == MatrixDiagonal.UnitDiagonal)
                {
                    scale = 1f;
                    sum = Math.Min(i, k);
                    column = 0;
                    while (column < k)
                    {
                        // Each column passes its i - column - 1 entries below the diagonal, from
                        // row column + 1. The Math.Min keeps the start row inside the matrix when
                        // that count is zero: with i = 3 and column = 2, it starts at row 2.
                        AB(i - column - 1, l.ColumnFrom(Math.Min(i, column + 2) - 1, column), ref scale, ref sum);
                        column++;
                    }
                }
                else
                {
                    scale = 0f;
                    sum = 1f;
                    column = 0;
                    while (column < k)
                    {
                        // Non-unit lower passes i - column entries starting at the diagonal.
                        AB(i - column, l.ColumnFrom(column, column), ref scale, ref sum);
                        column++;
                    }
                }
                norm = scale * (float)Math.Sqrt(sum);
            }
            return norm;
        }

        /// <summary>
        /// Returns a norm of a symmetric matrix.
        /// </summary>
        /// <param name="a">A value of type <see cref="T:MatrixNorm"/>.</param>
        /// <param name="b">A value of type <see cref="T:MatrixTriangle"/>.</param>
        /// <param name="c">A number of rows and columns of <paramref name="i"/>.</param>
        /// <param name="i">A symmetric matrix.</param>
        /// <param name="k">An array of at least size <paramref name="c"/> used to store auxiliary information.</param>
        /// <returns>The function returns an element of type <see cref="T:System.Single"/> containing the value of the norm of <paramref name="i"/>.</returns>
        public static float Z(MatrixNorm a, MatrixTriangle b, int c, Array2D<Complex<float>> i, Array1D<float> k)
        {
            int row = 0;
            int column = 0;
            float scale = 0f;
            float absValue = 0f;
            float sum = 0f;
            float norm = 0f;
            // The leading dimension is read once, for walking the diagonal in the Frobenius case.
            int leadingDimension = i.LeadingDimension;
            // A matrix of order zero gives zero.
            if (c == 0)
            {
                norm = 0f;
            }
            else
            {
                // Only the stored triangle is scanned; by symmetry it holds every magnitude in the
                // matrix.
                if (a == MatrixNorm.Maximum)
                {
                    norm = 0f;
                    if (b == MatrixTriangle.Upper)
                    {
                        column = 0;
                        while (column < c)
                        {
                            Array1D<Complex<float>> values = i.Column(column);
                            row = 0;
                            while (row <= column)
                            {
                                sum = Complex<float>.Abs(values[row]);
                                if (!(norm < sum) && !O(sum))
                                {
                                    row++;
                                    continue;
                                }
                                norm = sum;
                                row++;
                            }
                            column++;
                        }
                    }
                    else
                    {
                        column = 0;
                        while (column < c)
                        {
                            Array1D<Complex<float>> values = i.Column(column);
                            row = column;
                            while (row < c)
                            {
                                sum = Complex<float>.Abs(values[row]);
                                if (!(norm < sum) && !O(sum))
                                {
                                    row++;
                                    continue;
                                }
                                norm = sum;
                                row++;
                            }
                            column++;
                        }
                    }
                    return norm;
                }
                // One, OneUpperBoundForInfinity and Two go on to the row-sum code after this
                // block. Frobenius and Spectral are computed here, and any value not matched by
                // these tests returns 0.
                if (a != MatrixNorm.One && a != MatrixNorm.OneUpperBoundForInfinity && a != MatrixNorm.Two)
                {
                    if (a == MatrixNorm.Frobenius || a == MatrixNorm.Spectral)
                    {
                        // Off-diagonal entries of the stored triangle are folded in first. For
                        // Upper, column j passes its j entries above the diagonal; for Lower, it
                        // passes its c - j - 1 entries below.
                        scale = 0f;
                        sum = 1f;
                        if (b == MatrixTriangle.Upper)
                        {
                            column = 1;
                            while (column < c)
                            {
                                AB(column, i.Column(column), ref scale, ref sum);
                                column++;
                            }
                        }
                        else
                        {
                            column = 0;
                            while (column <= c - 2)
                            {
                                AB(c - column - 1, i.ColumnFrom(column + 1, column), ref scale, ref sum);
                                column++;
                            }
                        }
                        // Each off-diagonal entry appears twice in the full symmetric matrix.
                        // Doubling sum with scale unchanged doubles the squared total, scale *
                        // scale * sum, before the diagonal is added.
                        sum *= 2f;
                        // The diagonal is read as a strided vector from (0, 0) with step
                        // leadingDimension + 1, moving one row down and one column right each
                        // time. With leading dimension 5 it visits storage positions 0, 6 and 12.
                        AB(c, i.VectorFrom(0, 0, leadingDimension + 1), ref scale, ref sum);
                        norm = scale * (float)Math.Sqrt(sum);
                    }
                    return norm;
                }
                // In a symmetric matrix the absolute row sums and column sums agree, so all three
                // norms are the largest of them.
                norm = 0f;
                if (b == MatrixTriangle.Upper)
                {
                    // Column j adds each above-diagonal magnitude both to its own sum and to k at
                    // that entry's row. k[j] is assigned, not added to, when column j is reached,
                    // because earlier columns only touched rows above j. With c = 3, k[0] ends as
                    // |a00| + |a01| + |a02|.
                    column = 0;
                    while (column < c)
                    {
                        Array1D<Complex<float>> values = i.Column(column);
                        sum = 0f;
                        for (row = 0; row < column; row++)
                        {
                            absValue = Complex<float>.Abs(values[row]);
                            sum += absValue;
                            k[row] += absValue;
                        }
                        k[column] = sum + (float)Complex<float>.Abs(i[column, column]);
                        column++;
                    }
                    // The maximum is taken only after all columns are done, because k[row] keeps
                    // growing until the last column.
                    for (row = 0; row < c; row++)
                    {
                        sum = k[row];
                        if (!(norm < sum) && !O(sum))
                        {
                            continue;
                        }
                        norm = sum;
                    }
                }
                else
                {
                    // ETB.O is called with 0f first. Each column's sum then starts from k[column],
                    // which by then holds the magnitudes in row column to the left of the
                    // diagonal, added by earlier columns. The diagonal and the entries below are
                    // added to that.
                    ETB.O(c, 0f, k);
                    column = 0;
                    while (column < c)
                    {
                        Array1D<Complex<float>> values = i.Column(column);
                        sum = k[column] + (float)Complex<float>.Abs(i[column, column]);
                        row = column + 1;
                        while (row < c)
                        {
                            absValue = Complex<float>.Abs(values[row]);
                            sum += absValue;
                            k[row] += absValue;
                            row++;
                        }
                        // The column's sum is final once its loop ends, so the maximum can be
                        // updated inside the column loop.
                        if (!(norm < sum) && !O(sum))
                        {
                            column++;
                            continue;
                        }
                        norm = sum;
                        column++;
                    }
                }
                return norm;
            }
            return norm;
        }

        #endregion

        #endregion

        #endregion
    }
}
