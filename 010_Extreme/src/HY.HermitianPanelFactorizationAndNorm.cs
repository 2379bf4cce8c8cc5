/*
 * Factors part of a complex Hermitian matrix stored in one triangle, using Bunch–Kaufman diagonal
 * pivoting with 1×1 and 2×2 blocks, and computes norms of such a matrix. O factors up to blockSize
 * columns one step at a time. It keeps each updated column in work, so the rest of the matrix can
 * then be updated with blocked matrix products. It also records the pivots and how many columns it
 * finished. The upper form moves from the last column leftwards and the lower form from the first
 * column rightwards. V returns the maximum-entry, one/infinity or Frobenius norm of a Hermitian
 * matrix read from one stored triangle, treating each diagonal as real.
 */
namespace Extreme
{
    using System;
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.Generic;
    using Extreme.Mathematics.LinearAlgebra.Implementation;

    internal partial class HY
    {
        /// <summary>
        /// Factors a panel of the Hermitian matrix held in triangle and writes the factor columns
        /// and pivot blocks back into matrix. The updated columns are kept in work before scaling.
        /// pivots gets one 1-based entry per factored column: positive for a 1×1 block, and
        /// negative on both columns of a 2×2 block. info becomes the 1-based index of the first
        /// column found exactly zero, or stays 0. factoredCount tells how many columns were
        /// finished.
        /// </summary>
        public static void O(MatrixTriangle triangle, int n, int blockSize, out int factoredCount, Array2D<Complex<double>> matrix, Array1D<int> pivots, Array2D<Complex<double>> work, out int info)
        {
            factoredCount = 0;
            info = 0;
            LinearAlgebraOperations<double> linearAlgebraOperations = CoreImplementations<double>.FullLinearAlgebra;
            int index = 0;
            int blockWidth = 0;
            int inner = 0;
            int maxIndex = 0;
            int pivot = 0;
            int current = 0;
            int workTarget = 0;
            int pivotRow = 0;
            int target = 0;
            int workColumn = 0;
            int step = 0;
            double absDiagonal = 0;
            double alpha = 0;
            double columnMax = 0;
            double scaleFactor = 0;
            double rowMax = 0;
            double reciprocal = 0;
            Complex<double> d11 = Complex<double>.Zero;
            Complex<double> d21 = Complex<double>.Zero;
            Complex<double> d22 = Complex<double>.Zero;
            Func<Complex<double>, double> func = (Complex<double> value) => Complex<double>.Abs(value);
            info = 0;
            // alpha = (1 + √17)/8 ≈ 0.6404 is the Bunch–Kaufman threshold that balances element
            // growth between choosing a 1×1 and a 2×2 pivot.
            alpha = (1 + Math.Sqrt(17)) / 8;
            if (triangle == MatrixTriangle.Upper)
            {
                // Upper case: columns are taken from the last one leftwards, and each is recorded
                // in work column blockSize + current - n. With n = 10 and blockSize = 4, column 9
                // goes to work column 3 and column 7 to work column 1.
                current = n - 1;
                while (true)
                {
                    workColumn = blockSize + current - n;
                    // Stops once current reaches n - blockSize, when only part of the matrix is
                    // handled, or when every column is done. With n = 10 and blockSize = 4,
                    // columns 9, 8 and 7 are always taken, and a 2×2 block at 7 and 6 makes four.
                    if ((current <= n - blockSize && blockSize < n) || current + 1 < 1)
                    {
                        break;
                    }
                    // Copies the stored part of column current above the diagonal, then keeps only
                    // the real part of its diagonal, as a Hermitian diagonal is real.
                    linearAlgebraOperations.Copy(current, matrix.Column(current), work.Column(workColumn));
                    work[current, workColumn] = new Complex<double>(matrix[current, current].Re);
                    if (current + 1 < n)
                    {
                        // Subtracts the contribution of columns current + 1 to n - 1, already
                        // factored in this panel, using row current of work. The diagonal is
                        // forced real again afterwards to drop rounding left in its imaginary
                        // part.
                        linearAlgebraOperations.MultiplyAndAddInPlace(TransposeOperation.None, current + 1, n - current - 1, -Complex<double>.One, matrix.From(0, current + 1), work.RowFrom(current, workColumn + 1), Complex<double>.One, work.Column(workColumn));
                        work[current, workColumn] = new Complex<double>(work[current, workColumn].Re);
                    }
                    step = 1;
                    // absDiagonal is the size of the diagonal. columnMax is the largest
                    // off-diagonal magnitude above it, found at row index; column 0 has none.
                    absDiagonal = Math.Abs(work[current, workColumn].Re);
                    if (current + 1 > 1)
                    {
                        index = linearAlgebraOperations.AbsoluteMaxIndex(current, work.Column(workColumn));
                        columnMax = func(work[index, workColumn]);
                    }
                    else
                    {
                        columnMax = 0;
                    }
                    // An entirely zero column cannot be pivoted on, so it is left in place, info
                    // keeps the first such 1-based column, and the pivot is the column itself.
                    if (Math.Max(absDiagonal, columnMax) == 0)
                    {
                        if (info == 0)
                        {
                            info = current + 1;
                        }
                        pivotRow = current;
                        matrix[current, current] = new Complex<double>(matrix[current, current].Re);
                    }
                    else
                    {
                        // A diagonal at least alpha times the largest off-diagonal is used as a
                        // 1×1 pivot without any interchange.
                        if (absDiagonal >= alpha * columnMax)
                        {
                            pivotRow = current;
                        }
                        else
                        {
                            // Builds the updated column index in the preceding work column. The
                            // entries above its diagonal come from column index, its diagonal is
                            // real, and rows index + 1 to current come from row index, where that
                            // part is stored, and are then passed through egy.
                            linearAlgebraOperations.Copy(index, matrix.Column(index), work.Column(workColumn - 1));
                            work[index, workColumn - 1] = new Complex<double>(matrix[index, index].Re);
                            linearAlgebraOperations.Copy(current - index, matrix.RowFrom(index, index + 1), work.ColumnFrom(index + 1, workColumn - 1));
                            egy(current - index, work.ColumnFrom(index + 1, workColumn - 1));
                            if (current + 1 < n)
                            {
                                linearAlgebraOperations.MultiplyAndAddInPlace(TransposeOperation.None, current + 1, n - current - 1, -Complex<double>.One, matrix.From(0, current + 1), work.RowFrom(index, workColumn + 1), Complex<double>.One, work.Column(workColumn - 1));
                                work[index, workColumn - 1] = new Complex<double>(work[index, workColumn - 1].Re);
                            }
                            // rowMax is the largest off-diagonal magnitude of column index,
                            // searched below its diagonal down to current and, when index > 0,
                            // above it. The diagonal itself is left out.
                            maxIndex = index + linearAlgebraOperations.AbsoluteMaxIndex(current - index, work.ColumnFrom(index + 1, workColumn - 1)) + 1;
                            rowMax = func(work[maxIndex, workColumn - 1]);
                            if (index + 1 > 1)
                            {
                                maxIndex = linearAlgebraOperations.AbsoluteMaxIndex(index, work.Column(workColumn - 1));
                                rowMax = Math.Max(rowMax, func(work[maxIndex, workColumn - 1]));
                            }
                            // Keeps current as a 1×1 pivot when absDiagonal · rowMax ≥ alpha ·
                            // columnMax²; with columnMax = 2 and rowMax = 4 this needs absDiagonal
                            // ≥ 0.64. Otherwise a large enough diagonal at index makes index the
                            // 1×1 pivot, and its column replaces the current one in work. Failing
                            // both, rows index and current form a 2×2 pivot.
                            if (absDiagonal >= alpha * columnMax * (columnMax / rowMax))
                            {
                                pivotRow = current;
                            }
                            else if (Math.Abs(work[index, workColumn - 1].Re) >= alpha * rowMax)
                            {
                                pivotRow = index;
                                linearAlgebraOperations.Copy(current + 1, work.Column(workColumn - 1), work.Column(workColumn));
                            }
                            else
                            {
                                pivotRow = index;
                                step = 2;
                            }
                        }
                        // target is the row that pivotRow is moved to: current for a 1×1 step, or
                        // current - 1 for a 2×2 step, whose other row is already current.
                        target = current - step + 1;
                        workTarget = blockSize + target - n;
                        // Swaps rows and columns pivotRow and target inside the leading part. The
                        // segment of column target between the two crosses the diagonal, so it
                        // goes into row pivotRow through egy. The part above pivotRow is copied,
                        // and the already factored columns to the right are swapped row by row, as
                        // are the matching rows of work.
                        if (pivotRow != target)
                        {
                            matrix[pivotRow, pivotRow] = new Complex<double>(matrix[target, target].Re);
                            linearAlgebraOperations.Copy(target - pivotRow - 1, matrix.ColumnFrom(pivotRow + 1, target), matrix.RowFrom(pivotRow, pivotRow + 1));
                            egy(target - pivotRow - 1, matrix.RowFrom(pivotRow, pivotRow + 1));
                            linearAlgebraOperations.Copy(pivotRow, matrix.Column(target), matrix.Column(pivotRow));
                            if (target + 1 < n)
                            {
                                linearAlgebraOperations.Swap(n - target - 1, matrix.RowFrom(target, target + 1), matrix.RowFrom(pivotRow, target + 1));
                            }
                            linearAlgebraOperations.Swap(n - target, work.RowFrom(target, workTarget), work.RowFrom(pivotRow, workTarget));
                        }
                        // 1×1 pivot: the updated column goes back into matrix, and its entries
                        // above the diagonal are divided by the real pivot to give the factor
                        // column.
                        if (step == 1)
                        {
                            linearAlgebraOperations.Copy(current + 1, work.Column(workColumn), matrix.Column(current));
                            reciprocal = 1 / matrix[current, current].Re;
                            linearAlgebraOperations.MultiplyInPlace(current, reciprocal, matrix.Column(current));
                            egy(current, work.Column(workColumn));
                        }
                        else
                        {
                            // 2×2 pivot with D = [[W(k-1,k-1), d21], [conj d21, W(k,k)]]. Dividing
                            // by d21 gives d11 and d22, and scaleFactor = 1/(Re(d11·d22) - 1) with
                            // d21 = scaleFactor/d21 makes each row of the two work columns times
                            // the inverse of D. That gives both factor columns for rows 0 to
                            // current - 2. The step is skipped when the block occupies rows 0 and
                            // 1.
                            if (current + 1 > 2)
                            {
                                d21 = work[current - 1, workColumn];
                                d11 = ComplexDoubleOperations.Divide(work[current, workColumn], Complex<double>.Conjugate(d21));
                                d22 = ComplexDoubleOperations.Divide(work[current - 1, workColumn - 1], d21);
                                scaleFactor = 1 / (ComplexDoubleOperations.Multiply(d11, d22).Re - 1);
                                d21 = ComplexDoubleOperations.Divide(scaleFactor, d21);
                                for (index = 0; index <= current + -2; index++)
                                {
                                    matrix[index, current - 1] = ComplexDoubleOperations.Multiply(d21, ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(d11, work[index, workColumn - 1]), work[index, workColumn]));
                                    matrix[index, current] = ComplexDoubleOperations.ConjugateMultiply(d21, ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(d22, work[index, workColumn]), work[index, workColumn - 1]));
                                }
                            }
                            // The block D itself is stored in its three entries of the upper
                            // triangle.
                            matrix[current - 1, current - 1] = work[current - 1, workColumn - 1];
                            matrix[current - 1, current] = work[current - 1, workColumn];
                            matrix[current, current] = work[current, workColumn];
                            egy(current, work.Column(workColumn));
                            egy(current + -1, work.Column(workColumn - 1));
                        }
                    }
                    // Pivots are stored 1-based. A 2×2 block stores the negated pivot on both
                    // columns, so a block at columns 7 and 8 paired with row 2 stores -3 twice.
                    if (step == 1)
                    {
                        pivots[current] = pivotRow + 1;
                    }
                    else
                    {
                        pivots[current] = -(pivotRow + 1);
                        pivots[current - 1] = -(pivotRow + 1);
                    }
                    current -= step;
                }
                // Updates the unfactored leading block, columns 0 to current, by subtracting the
                // panel times the saved work rows, in column blocks going up from the one that
                // holds current. With current = 5 and blockSize = 4, columns 4–5 come first, then
                // 0–3, and index = -4 ends the loop.
                index = current / blockSize * blockSize;
                while ((-blockSize > 0) ? (index <= 0) : (index >= 0))
                {
                    blockWidth = Math.Min(blockSize, current - index + 1);
                    // The diagonal block is updated column by column, so only its upper triangle
                    // changes, with the diagonal forced real before and after.
                    for (inner = index; inner < index + blockWidth; inner++)
                    {
                        matrix[inner, inner] = new Complex<double>(matrix[inner, inner].Re);
                        linearAlgebraOperations.MultiplyAndAddInPlace(TransposeOperation.None, inner - index + 1, n - current - 1, -Complex<double>.One, matrix.From(index, current + 1), work.RowFrom(inner, workColumn + 1), Complex<double>.One, matrix.ColumnFrom(index, inner));
                        matrix[inner, inner] = new Complex<double>(matrix[inner, inner].Re);
                    }
                    // The part above the diagonal block is updated with one matrix product.
                    linearAlgebraOperations.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.Transpose, index, blockWidth, n - current - 1, -Complex<double>.One, matrix.From(0, current + 1), work.From(index, workColumn + 1), Complex<double>.One, matrix.From(0, index));
                    index -= blockSize;
                }
                // Walks the pivots from column current + 1 rightward. A negative entry marks a 2×2
                // block, whose pivot is decoded and whose second column is skipped. Each
                // interchange is repeated on the columns after its block, in the reverse of the
                // order the main loop applied them.
                index = current + 1;
                do
                {
                    inner = index;
                    pivot = pivots[index] - 1;
                    if (pivot + 1 < 0)
                    {
                        pivot = -(pivot + 1) - 1;
                        index++;
                    }
                    index++;
                    if (pivot != inner && index < n)
                    {
                        linearAlgebraOperations.Swap(n - index, matrix.RowFrom(pivot, index), matrix.RowFrom(inner, index));
                    }
                }
                while (index < n);
                // Counts columns current + 1 to n - 1, so n = 10 ending at current = 6 gives 3.
                factoredCount = n - current - 1;
            }
            else
            {
                // Lower case: columns are taken from the first one rightwards and kept in work at
                // the same column index. The loop runs while current < blockSize - 1, or through
                // every column when blockSize ≥ n. With blockSize = 4, columns 0, 1 and 2 are
                // always taken, and a 2×2 block at 2 and 3 makes four.
                for (current = 0; current + 1 < blockSize || !(blockSize < n); current += step)
                {
                    if (current + 1 > n)
                    {
                        break;
                    }
                    // The column from the diagonal down is copied with a real diagonal and then
                    // reduced by the earlier panel columns against row current of work.
                    work[current, current] = new Complex<double>(matrix[current, current].Re);
                    if (current + 1 < n)
                    {
                        linearAlgebraOperations.Copy(n - current - 1, matrix.ColumnFrom(current + 1, current), work.ColumnFrom(current + 1, current));
                    }
                    linearAlgebraOperations.MultiplyAndAddInPlace(TransposeOperation.None, n - current, current, -Complex<double>.One, matrix.From(current, 0), work.Row(current), Complex<double>.One, work.ColumnFrom(current, current));
                    work[current, current] = new Complex<double>(work[current, current].Re);
                    step = 1;
                    absDiagonal = Math.Abs(work[current, current].Re);
                    // columnMax and its row index come from below the diagonal; the last column
                    // has none.
                    if (current + 1 < n)
                    {
                        index = current + linearAlgebraOperations.AbsoluteMaxIndex(n - current - 1, work.ColumnFrom(current + 1, current)) + 1;
                        columnMax = func(work[index, current]);
                    }
                    else
                    {
                        columnMax = 0;
                    }
                    // A zero column is handled as in the upper case.
                    if (Math.Max(absDiagonal, columnMax) == 0)
                    {
                        if (info == 0)
                        {
                            info = current + 1;
                        }
                        pivotRow = current;
                        matrix[current, current] = new Complex<double>(matrix[current, current].Re);
                    }
                    else
                    {
                        if (absDiagonal >= alpha * columnMax)
                        {
                            pivotRow = current;
                        }
                        else
                        {
                            // Builds the updated column index in work column current + 1. Rows
                            // current to index - 1 come from row index through egy, since that
                            // part is stored in the row. Then come its real diagonal and the
                            // stored part below it, followed by the panel update.
                            linearAlgebraOperations.Copy(index - current, matrix.RowFrom(index, current), work.ColumnFrom(current, current + 1));
                            egy(index - current, work.ColumnFrom(current, current + 1));
                            work[index, current + 1] = new Complex<double>(matrix[index, index].Re);
                            if (index + 1 < n)
                            {
                                linearAlgebraOperations.Copy(n - index - 1, matrix.ColumnFrom(index + 1, index), work.ColumnFrom(index + 1, current + 1));
                            }
                            linearAlgebraOperations.MultiplyAndAddInPlace(TransposeOperation.None, n - current, current, -Complex<double>.One, matrix.From(current, 0), work.Row(index), Complex<double>.One, work.ColumnFrom(current, current + 1));
                            work[index, current + 1] = new Complex<double>(work[index, current + 1].Re);
                            // rowMax covers rows current to index - 1 and, when present, index + 1
                            // to n - 1, leaving out the diagonal of index.
                            maxIndex = current + linearAlgebraOperations.AbsoluteMaxIndex(index - current, work.ColumnFrom(current, current + 1));
                            rowMax = func(work[maxIndex, current + 1]);
                            if (index + 1 < n)
                            {
                                maxIndex = index + linearAlgebraOperations.AbsoluteMaxIndex(n - index - 1, work.ColumnFrom(index + 1, current + 1)) + 1;
                                rowMax = Math.Max(rowMax, func(work[maxIndex, current + 1]));
                            }
                            // Applies the same three-way choice as the upper case.
                            if (absDiagonal >= alpha * columnMax * (columnMax / rowMax))
                            {
                                pivotRow = current;
                            }
                            else if (Math.Abs(work[index, current + 1].Re) >= alpha * rowMax)
                            {
                                pivotRow = index;
                                linearAlgebraOperations.Copy(n - current, work.ColumnFrom(current, current + 1), work.ColumnFrom(current, current));
                            }
                            else
                            {
                                pivotRow = index;
                                step = 2;
                            }
                        }
                        // target is current for a 1×1 step and current + 1 for a 2×2 step.
                        target = current + step - 1;
                        // Swaps rows and columns target and pivotRow in the trailing part. The
                        // segment between them crosses the diagonal and goes through egy, and the
                        // part below pivotRow is copied. Rows are swapped in columns 0 to target -
                        // 1 of matrix and in columns 0 to target of work.
                        if (pivotRow != target)
                        {
                            matrix[pivotRow, pivotRow] = new Complex<double>(matrix[target, target].Re);
                            linearAlgebraOperations.Copy(pivotRow - target - 1, matrix.ColumnFrom(target + 1, target), matrix.RowFrom(pivotRow, target + 1));
                            egy(pivotRow - target - 1, matrix.RowFrom(pivotRow, target + 1));
                            if (pivotRow + 1 < n)
                            {
                                linearAlgebraOperations.Copy(n - pivotRow - 1, matrix.ColumnFrom(pivotRow + 1, target), matrix.ColumnFrom(pivotRow + 1, pivotRow));
                            }
                            linearAlgebraOperations.Swap(target, matrix.Row(target), matrix.Row(pivotRow));
                            linearAlgebraOperations.Swap(target + 1, work.Row(target), work.Row(pivotRow));
                        }
                        // Divides the part below the diagonal by the real pivot; the last column
                        // has nothing below it.
                        if (step == 1)
                        {
                            linearAlgebraOperations.Copy(n - current, work.ColumnFrom(current, current), matrix.ColumnFrom(current, current));
                            if (current + 1 < n)
                            {
                                reciprocal = 1 / matrix[current, current].Re;
                                linearAlgebraOperations.MultiplyInPlace(n - current - 1, reciprocal, matrix.ColumnFrom(current + 1, current));
                                egy(n - current - 1, work.ColumnFrom(current + 1, current));
                            }
                        }
                        else
                        {
                            // Uses the same inverse-of-D construction with d21 = W(k+1,k), giving
                            // factor columns for rows current + 2 onward. It is skipped when the
                            // block ends at the last row.
                            if (current + 1 < n - 1)
                            {
                                d21 = work[current + 1, current];
                                d11 = ComplexDoubleOperations.Divide(work[current + 1, current + 1], d21);
                                d22 = ComplexDoubleOperations.Divide(work[current, current], Complex<double>.Conjugate(d21));
                                scaleFactor = 1 / (ComplexDoubleOperations.Multiply(d11, d22).Re - 1);
                                d21 = ComplexDoubleOperations.Divide(scaleFactor, d21);
                                for (index = current + 2; index < n; index++)
                                {
                                    matrix[index, current] = ComplexDoubleOperations.ConjugateMultiply(d21, ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(d11, work[index, current]), work[index, current + 1]));
                                    matrix[index, current + 1] = ComplexDoubleOperations.Multiply(d21, ComplexDoubleOperations.Subtract(ComplexDoubleOperations.Multiply(d22, work[index, current + 1]), work[index, current]));
                                }
                            }
                            matrix[current, current] = work[current, current];
                            matrix[current + 1, current] = work[current + 1, current];
                            matrix[current + 1, current + 1] = work[current + 1, current + 1];
                            egy(n - current - 1, work.ColumnFrom(current + 1, current));
                            egy(n - current - 2, work.ColumnFrom(current + 2, current + 1));
                        }
                    }
                    if (step == 1)
                    {
                        pivots[current] = pivotRow + 1;
                    }
                    else
                    {
                        pivots[current] = -(pivotRow + 1);
                        pivots[current + 1] = -(pivotRow + 1);
                    }
                }
                // Updates the trailing block from column current onward in column blocks, each
                // diagonal block column by column in its lower triangle, and the part below it
                // with one product. With n = 10, current = 3 and blockSize = 4, this gives columns
                // 3–6, then 7–9.
                index = current;
                while ((blockSize > 0) ? (index <= n - 1) : (index >= n - 1))
                {
                    blockWidth = Math.Min(blockSize, n - index);
                    for (inner = index; inner < index + blockWidth; inner++)
                    {
                        matrix[inner, inner] = new Complex<double>(matrix[inner, inner].Re);
                        linearAlgebraOperations.MultiplyAndAddInPlace(TransposeOperation.None, index + blockWidth - inner, current, -Complex<double>.One, matrix.From(inner, 0), work.Row(inner), Complex<double>.One, matrix.ColumnFrom(inner, inner));
                        matrix[inner, inner] = new Complex<double>(matrix[inner, inner].Re);
                    }
                    if (index + blockWidth < n)
                    {
                        linearAlgebraOperations.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.Transpose, n - index - blockWidth, blockWidth, current, -Complex<double>.One, matrix.From(index + blockWidth, 0), work.From(index, 0), Complex<double>.One, matrix.From(index + blockWidth, index));
                    }
                    index += blockSize;
                }
                // Walks the pivots from column current - 1 back to 0, decoding 2×2 entries and
                // stepping over their partner. Each interchange is repeated on columns 0 to index,
                // which lie before its block.
                index = current - 1;
                do
                {
                    inner = index;
                    pivot = pivots[index] - 1;
                    if (pivot + 1 < 0)
                    {
                        pivot = -(pivot + 1) - 1;
                        index--;
                    }
                    index--;
                    if (pivot != inner && index + 1 >= 1)
                    {
                        linearAlgebraOperations.Swap(index + 1, matrix.Row(pivot), matrix.Row(inner));
                    }
                }
                while (index + 1 >= 1);
                // current is the number of finished columns, so with blockSize = 4 it is 3, or 4
                // after a final 2×2 block.
                factoredCount = current;
            }
        }

        /// <summary>
        /// Returns a norm of the n×n Hermitian matrix, reading only the stored triangle and the
        /// real part of each diagonal; n = 0 gives 0. The one- and infinity-norm forms use n
        /// entries of work.
        /// </summary>
        public static double V(MatrixNorm normType, MatrixTriangle triangle, int n, Array2D<Complex<double>> matrix, Array1D<double> work)
        {
            double result = 0;
            int row = 0;
            int column = 0;
            double absValue = 0;
            double scale = 0;
            double value = 0;
            double norm = 0;
            if (n == 0)
            {
                norm = 0;
            }
            else if (normType == MatrixNorm.Maximum)
            {
                // The largest magnitude among the stored entries. An entry replaces norm when it
                // is larger or when O(value) holds.
                norm = 0;
                if (triangle == MatrixTriangle.Upper)
                {
                    column = 0;
                    while (column < n)
                    {
                        Array1D<Complex<double>> columnValues = matrix.Column(column);
                        for (row = 0; row < column; row++)
                        {
                            value = Complex<double>.Abs(columnValues[row]);
                            if (norm < value || O(value))
                            {
                                norm = value;
                            }
                        }
                        value = Math.Abs(matrix[column, column].Re);
                        if (norm < value || O(value))
                        {
                            norm = value;
                        }
                        column++;
                    }
                }
                else
                {
                    column = 0;
                    while (column < n)
                    {
                        Array1D<Complex<double>> columnValues = matrix.Column(column);
                        value = Math.Abs(matrix[column, column].Re);
                        if (norm < value || O(value))
                        {
                            norm = value;
                        }
                        for (row = column + 1; row < n; row++)
                        {
                            value = Complex<double>.Abs(columnValues[row]);
                            if (norm < value || O(value))
                            {
                                norm = value;
                            }
                        }
                        column++;
                    }
                }
            }
            else if (normType == MatrixNorm.InfinityNorm || normType == MatrixNorm.OneNorm || normType == MatrixNorm.OneNorm)
            {
                // For a Hermitian matrix the one-norm and infinity-norm agree. Each stored
                // off-diagonal entry adds to its own column's sum and, as its mirror, to its row's
                // sum.
                norm = 0;
                if (triangle == MatrixTriangle.Upper)
                {
                    // work[row] for row < column was already set when that earlier column
                    // finished, so adding to it is correct. For example, [[1, 2], [·, 3]] gives
                    // work = [3, 5] and norm 5.
                    for (column = 0; column < n; column++)
                    {
                        Array1D<Complex<double>> columnValues = matrix.Column(column);
                        value = 0;
                        for (row = 0; row < column; row++)
                        {
                            absValue = Complex<double>.Abs(columnValues[row]);
                            value += absValue;
                            work[row] += absValue;
                        }
                        work[column] = (value + Math.Abs(matrix[column, column].Re));
                    }
                    for (row = 0; row < n; row++)
                    {
                        value = work[row];
                        if (norm < value || O(value))
                        {
                            norm = value;
                        }
                    }
                }
                else
                {
                    JX.O<double>(n, 0d, work);
                    // work[column] already holds the mirrored entries that earlier columns added
                    // to row column. The column's total is therefore complete once its own entries
                    // below the diagonal are added.
                    for (column = 0; column < n; column++)
                    {
                        Array1D<Complex<double>> columnValues = matrix.Column(column);
                        value = work[column] + Math.Abs(matrix[column, column].Re);
                        row = column + 1;
                        while (row < n)
                        {
                            absValue = Complex<double>.Abs(columnValues[row]);
                            value += absValue;
                            work[row] += absValue;
                            row++;
                        }
                        if (norm < value || O(value))
                        {
                            norm = value;
                        }
                    }
                }
            }
            else if (normType == MatrixNorm.EntrywiseNormL2 || normType == MatrixNorm.FrobeniusNorm)
            {
                // scale and value hold the sum of squares as scale² · value. The stored strictly
                // off-diagonal segments are passed to Z with both of them.
                scale = 0;
                value = 1;
                if (triangle == MatrixTriangle.Upper)
                {
                    column = 1;
                    while (column < n)
                    {
                        Z(column, matrix.Column(column), ref scale, ref value);
                        column++;
                    }
                }
                else
                {
                    column = 0;
                    while (column <= n - 2)
                    {
                        Z(n - column - 1, matrix.ColumnFrom(column + 1, column), ref scale, ref value);
                        column++;
                    }
                }
                // Doubling value doubles scale² · value, counting each stored off-diagonal entry
                // once more for its mirror.
                value = 2 * value;
                row = 0;
                // Adds each nonzero real diagonal. If scale is 0 when a diagonal 3 is reached,
                // value becomes 1 and scale 3. A following 4 gives value = 1 + 1·(3/4)² = 1.5625
                // and scale 4, so the two contribute 4·√1.5625 = 5.
                while (row < n)
                {
                    if (matrix[row, row].Re != 0)
                    {
                        absValue = Math.Abs(matrix[row, row].Re);
                        if (scale < absValue)
                        {
                            value = 1 + value * Elementary.Pow(scale / absValue, 2);
                            scale = absValue;
                        }
                        else
                        {
                            value += Elementary.Pow(absValue / scale, 2);
                        }
                    }
                    row++;
                }
                norm = scale * Math.Sqrt(value);
            }
            result = norm;
            return result;
        }
    }
}
