/*
 * Dense real symmetric matrix routines that work on one stored triangle of an Array2D<double>.
 * They invert a matrix from its pivoted block-diagonal factorization, estimate a reciprocal
 * condition number from that factorization, reduce a matrix to tridiagonal form (unblocked V and
 * blocked Z), and compute eigenvalues, with eigenvectors on request. Each routine first checks its
 * arguments and sets a negative info for the first bad one, passing the routine name and that
 * position to ManagedLapack.EG. The eigen driver calls Z, and Z hands any trailing part it does
 * not block to V. The class keeps no state between calls, so all data moves through the arguments
 * and the work arrays.
 */
using System;
using System.Linq;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
namespace Extreme
{
    internal partial class HY
    {
        /// <summary>
        /// Overwrites the stored triangle of a factored symmetric matrix with the same triangle of
        /// its inverse, using pivots to tell 1x1 blocks (positive entry) from 2x2 blocks
        /// (non-positive entry). Pivot entries are 1-based row numbers. On a zero 1x1 diagonal it
        /// returns early with info set to that 1-based column and leaves the matrix unchanged. The
        /// work array needs room for one column of the matrix.
        /// </summary>
        public static void O(MatrixTriangle triangle, int size, Array2D<double> matrix, Array1D<int> pivots, Array1D<double> work, out int info)
        {
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
            bool upper = false;
            int column = 0;
            int pivot = 0;
            int step = 0;
            double ak = 0d;
            double akkp1 = 0d;
            double akp1 = 0d;
            double d = 0d;
            double t = 0d;
            double temp = 0d;
            int leadingDimension = matrix.LeadingDimension;
            info = 0;
            upper = triangle == MatrixTriangle.Upper;
            // Only the first failing check sets info, so a bad triangle hides a negative size.
            if (!upper && triangle != MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (size < 0)
            {
                info = -2;
            }
            else if (leadingDimension < Math.Max(1, size))
            {
                info = -4;
            }
            if (info != 0)
            {
                ManagedLapack.EG("DSYTRI", -info);
            }
            else
            {
                if (size == 0)
                {
                    return;
                }
                // Scans for a zero 1x1 diagonal entry before changing anything. When one is found,
                // info is left at its 1-based index and the method returns. The upper scan runs
                // from the last column to the first, so it reports the highest such column, and
                // the lower scan reports the lowest.
                if (upper)
                {
                    for (info = size; info >= 1; info--)
                    {
                        if (pivots[info - 1] > 0)
                        {
                            if (matrix[info - 1, info - 1] == 0d)
                            {
                                return;
                            }
                        }
                    }
                }
                else
                {
                    for (info = 1; info <= size; info++)
                    {
                        if (pivots[info - 1] > 0 && matrix[info - 1, info - 1] == 0d)
                        {
                            return;
                        }
                    }
                }
                // The lower scan finishes with info equal to size + 1, so info must be reset here
                // or a nonsingular matrix would look like a failure.
                info = 0;
                if (upper)
                {
                    // In the upper case the inverse is built from the top-left corner outward.
                    // Columns 0..column-1 already hold the inverse of the leading block when each
                    // new column is handled.
                    column = 0;
                    while (true)
                    {
                        if (column + 1 > size)
                        {
                            break;
                        }
                        if (pivots[column] > 0)
                        {
                            // For a 1x1 block the diagonal becomes its reciprocal. The column
                            // above it is then replaced by minus the leading inverse times the
                            // saved old column. The diagonal loses the dot product of the old and
                            // new columns.
                            matrix[column, column] = 1d / matrix[column, column];
                            if (column + 1 > 1)
                            {
                                // The old column has to be copied into work first, because the
                                // multiply writes its result over the same column.
                                ops.Copy(column, (ArraySlice<double>)matrix.Column(column), (ArraySlice<double>)work);
                                ops.SymmetricMultiplyAndAddInPlace(triangle, column, -1d, matrix, (ArraySlice<double>)work, 0d, (ArraySlice<double>)matrix.Column(column));
                                matrix[column, column] -= ops.DotProduct(column, (ArraySlice<double>)work, (ArraySlice<double>)matrix.Column(column));
                            }
                            step = 1;
                        }
                        else
                        {
                            // The 2x2 block is inverted using entries scaled by t, the magnitude
                            // of the off-diagonal entry, which makes d equal the block determinant
                            // divided by t. For example, the block [[2,1],[1,3]] gives t=1, ak=2,
                            // akp1=3, akkp1=1 and d=5. The new entries are then 3/5, 2/5 and -1/5,
                            // which is the exact inverse.
                            t = Math.Abs(matrix[column, column + 1]);
                            ak = matrix[column, column] / t;
                            akp1 = matrix[column + 1, column + 1] / t;
                            akkp1 = matrix[column, column + 1] / t;
                            d = t * (ak * akp1 - 1d);
                            matrix[column, column] = akp1 / d;
                            matrix[column + 1, column + 1] = ak / d;
                            matrix[column, column + 1] = -akkp1 / d;
                            // Both columns of the 2x2 block get the same update as a 1x1 column.
                            // The off-diagonal entry is corrected with the new column k before
                            // column k+1 is saved and overwritten.
                            if (column + 1 > 1)
                            {
                                ops.Copy(column, (ArraySlice<double>)matrix.Column(column), (ArraySlice<double>)work);
                                ops.SymmetricMultiplyAndAddInPlace(triangle, column, -1d, matrix, (ArraySlice<double>)work, 0d, (ArraySlice<double>)matrix.Column(column));
                                matrix[column, column] -= ops.DotProduct(column, (ArraySlice<double>)work, (ArraySlice<double>)matrix.Column(column));
                                matrix[column, column + 1] -= ops.DotProduct(column, (ArraySlice<double>)matrix.Column(column), (ArraySlice<double>)matrix.Column(column + 1));
                                ops.Copy(column, (ArraySlice<double>)matrix.Column(column + 1), (ArraySlice<double>)work);
                                ops.SymmetricMultiplyAndAddInPlace(triangle, column, -1d, matrix, (ArraySlice<double>)work, 0d, (ArraySlice<double>)matrix.Column(column + 1));
                                matrix[column + 1, column + 1] -= ops.DotProduct(column, (ArraySlice<double>)work, (ArraySlice<double>)matrix.Column(column + 1));
                            }
                            step = 2;
                        }
                        // The stored pivot is 1-based and may be negative for a 2x2 block, so its
                        // magnitude minus one gives the 0-based row to swap with.
                        pivot = Math.Abs(pivots[column]) - 1;
                        if (pivot != column)
                        {
                            // The swap is applied to the finished inverse. It exchanges rows
                            // 0..pivot-1 of the two columns, then the part of column `column`
                            // between pivot and column with the matching part of row pivot. Its
                            // count, column - pivot - 1, expects pivot to lie above column.
                            ops.Swap(pivot, (ArraySlice<double>)matrix.Column(column), (ArraySlice<double>)matrix.Column(pivot));
                            ops.Swap(column - pivot - 1, (ArraySlice<double>)matrix.ColumnFrom(pivot + 1, column), matrix.RowFrom(pivot, pivot + 1));
                            temp = matrix[column, column];
                            matrix[column, column] = matrix[pivot, pivot];
                            matrix[pivot, pivot] = temp;
                            // In a 2x2 block the entry coupling column to column+1 also moves with
                            // the interchange.
                            if (step == 2)
                            {
                                temp = matrix[column, column + 1];
                                matrix[column, column + 1] = matrix[pivot, column + 1];
                                matrix[pivot, column + 1] = temp;
                            }
                        }
                        column += step;
                    }
                }
                else
                {
                    // The lower case works from the bottom-right corner upward. Each step uses the
                    // already inverted trailing block starting at column + 1.
                    column = size - 1;
                    while (true)
                    {
                        if (column + 1 < 1)
                        {
                            break;
                        }
                        if (pivots[column] > 0)
                        {
                            matrix[column, column] = 1d / matrix[column, column];
                            if (column + 1 < size)
                            {
                                // The same update as the upper 1x1 case, applied to the part of
                                // the column below the diagonal. It uses the trailing block of
                                // order size - column - 1.
                                ops.Copy(size - column - 1, (ArraySlice<double>)matrix.ColumnFrom(column + 1, column), (ArraySlice<double>)work);
                                ops.SymmetricMultiplyAndAddInPlace(triangle, size - column - 1, -1d, matrix.From(column + 1, column + 1), (ArraySlice<double>)work, 0d, (ArraySlice<double>)matrix.ColumnFrom(column + 1, column));
                                matrix[column, column] -= ops.DotProduct(size - column - 1, (ArraySlice<double>)work, (ArraySlice<double>)matrix.ColumnFrom(column + 1, column));
                            }
                            step = 1;
                        }
                        else
                        {
                            // Here the 2x2 block occupies columns column-1 and column, and its
                            // off-diagonal entry sits below the diagonal at (column, column-1).
                            // The arithmetic matches the upper case.
                            t = Math.Abs(matrix[column, column - 1]);
                            ak = matrix[column - 1, column - 1] / t;
                            akp1 = matrix[column, column] / t;
                            akkp1 = matrix[column, column - 1] / t;
                            d = t * (ak * akp1 - 1d);
                            matrix[column - 1, column - 1] = akp1 / d;
                            matrix[column, column] = ak / d;
                            matrix[column, column - 1] = -akkp1 / d;
                            if (column + 1 < size)
                            {
                                ops.Copy(size - column - 1, (ArraySlice<double>)matrix.ColumnFrom(column + 1, column), (ArraySlice<double>)work);
                                ops.SymmetricMultiplyAndAddInPlace(triangle, size - column - 1, -1d, matrix.From(column + 1, column + 1), (ArraySlice<double>)work, 0d, (ArraySlice<double>)matrix.ColumnFrom(column + 1, column));
                                matrix[column, column] -= ops.DotProduct(size - column - 1, (ArraySlice<double>)work, (ArraySlice<double>)matrix.ColumnFrom(column + 1, column));
                                matrix[column, column - 1] -= ops.DotProduct(size - column - 1, (ArraySlice<double>)matrix.ColumnFrom(column + 1, column), (ArraySlice<double>)matrix.ColumnFrom(column + 1, column - 1));
                                ops.Copy(size - column - 1, (ArraySlice<double>)matrix.ColumnFrom(column + 1, column - 1), (ArraySlice<double>)work);
                                ops.SymmetricMultiplyAndAddInPlace(triangle, size - column - 1, -1d, matrix.From(column + 1, column + 1), (ArraySlice<double>)work, 0d, (ArraySlice<double>)matrix.ColumnFrom(column + 1, column - 1));
                                matrix[column - 1, column - 1] -= ops.DotProduct(size - column - 1, (ArraySlice<double>)work, (ArraySlice<double>)matrix.ColumnFrom(column + 1, column - 1));
                            }
                            step = 2;
                        }
                        pivot = Math.Abs(pivots[column]) - 1;
                        if (pivot != column)
                        {
                            // Rows below pivot are swapped only when they exist. When pivot is the
                            // last row, the count would be zero.
                            if (pivot + 1 < size)
                            {
                                ops.Swap(size - pivot - 1, (ArraySlice<double>)matrix.ColumnFrom(pivot + 1, column), (ArraySlice<double>)matrix.ColumnFrom(pivot + 1, pivot));
                            }
                            // The count, pivot - column - 1, expects pivot to lie below column,
                            // which is the mirror of the upper case.
                            ops.Swap(pivot - column - 1, (ArraySlice<double>)matrix.ColumnFrom(column + 1, column), matrix.RowFrom(pivot, column + 1));
                            temp = matrix[column, column];
                            matrix[column, column] = matrix[pivot, pivot];
                            matrix[pivot, pivot] = temp;
                            if (step == 2)
                            {
                                temp = matrix[column, column - 1];
                                matrix[column, column - 1] = matrix[pivot, column - 1];
                                matrix[pivot, column - 1] = temp;
                            }
                        }
                        column -= step;
                    }
                }
            }
        }
        /// <summary>
        /// Gives reciprocalCondition from matrixNorm and the factored matrix. It returns 0 when the
        /// norm is zero or a 1x1 diagonal entry is zero, and 1 for an empty matrix. The value is
        /// found by repeatedly calling O and V with a shared state until the state returns to 0.
        /// </summary>
        public static void O(MatrixTriangle triangle, int size, Array2D<double> matrix, Array1D<int> pivots, double matrixNorm, out double reciprocalCondition, Array1D<double> work, Array1D<int> integerWork, out int info)
        {
            reciprocalCondition = 0d;
            info = 0;
            bool upper = false;
            int index = 0;
            int state = 0;
            double inverseNorm = 0d;
            // The three saved integers carry information from one O call to the next in the loop
            // below, so they have to live outside it.
            Array1D<int> savedState = new Array1D<int>(3);
            int leadingDimension = matrix.LeadingDimension;
            info = 0;
            upper = triangle == MatrixTriangle.Upper;
            if (!upper && triangle != MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (size < 0)
            {
                info = -2;
            }
            else if (leadingDimension < Math.Max(1, size))
            {
                info = -4;
            }
            else if (matrixNorm < 0d)
            {
                info = -6;
            }
            if (info != 0)
            {
                ManagedLapack.EG("DSYCON", -info);
                return;
            }
            reciprocalCondition = 0d;
            // An empty matrix is given a reciprocal condition of 1 and needs no further work.
            if (size == 0)
            {
                reciprocalCondition = 1d;
                return;
            }
            // Negative norms were rejected above, so only a zero norm reaches this line. It leaves
            // the result at 0.
            if (matrixNorm <= 0d)
            {
                return;
            }
            // A zero 1x1 diagonal entry leaves the result at 0 and info at 0, unlike the inverse
            // routine, which reports the column.
            if (upper)
            {
                for (index = size - 1; index >= 0; index--)
                {
                    if (pivots[index] > 0)
                    {
                        if (matrix[index, index] == 0d)
                        {
                            return;
                        }
                    }
                }
            }
            else
            {
                for (index = 0; index < size; index++)
                {
                    if (pivots[index] > 0)
                    {
                        if (matrix[index, index] == 0d)
                        {
                            return;
                        }
                    }
                }
            }
            // The loop starts with state 0 and ends when O sets it back to 0. Between calls, V
            // receives the matrix, the pivots and the first size entries of work viewed as a
            // size-by-1 array. O gets the same vector plus the part of work starting at size. Each
            // V call replaces info.
            state = 0;
            while (true)
            {
                O(size, work.From(size), work, integerWork, ref inverseNorm, ref state, savedState);
                if (state == 0)
                {
                    break;
                }
                V(triangle, size, 1, matrix, pivots, work.AsArray2DFrom(0, size), out info);
            }
            // The inverse norm and the matrix norm are divided in turn. For example, inverseNorm 4
            // and matrixNorm 5 give 1/4/5 = 0.05. A zero inverseNorm leaves the result at 0.
            if (inverseNorm != 0d)
            {
                reciprocalCondition = 1d / inverseNorm / matrixNorm;
            }
        }
        /// <summary>
        /// Unblocked tridiagonal reduction of the stored triangle. The main diagonal goes to
        /// diagonal, the off-diagonal to offDiagonal, and each scale factor to tau[index]. The
        /// vectors that define each step are left in the matrix beyond the off-diagonal. Sizes 0 or
        /// less return at once, and size 1 only copies the single diagonal entry.
        /// </summary>
        public static void V(MatrixTriangle triangle, int size, Array2D<double> matrix, Array1D<double> diagonal, Array1D<double> offDiagonal, Array1D<double> tau, out int info)
        {
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
            bool upper = false;
            int index = 0;
            double alpha = 0d;
            double reflectorTau = 0d;
            int leadingDimension = matrix.LeadingDimension;
            info = 0;
            upper = triangle == MatrixTriangle.Upper;
            if (!upper && triangle != MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (size < 0)
            {
                info = -2;
            }
            else if (leadingDimension < Math.Max(1, size))
            {
                info = -4;
            }
            if (info != 0)
            {
                ManagedLapack.EG("DSYTD2", -info);
                return;
            }
            if (size <= 0)
            {
                return;
            }
            if (upper)
            {
                // The upper case handles columns from the right. Step index works on column
                // index+1 above its diagonal, and the leading block of order index+1 is updated.
                // tau[0..index] is scratch space here, so earlier results in tau[index+1..] are
                // left alone.
                for (index = size - 2; index >= 0; index--)
                {
                    // O receives the off-diagonal entry by reference, along with column index+1.
                    // After the call, that entry holds the value copied into offDiagonal.
                    O(index + 1, ref matrix.Values[matrix.GetIndex(index, index + 1)], (ArraySlice<double>)matrix.Column(index + 1), out reflectorTau);
                    offDiagonal[index] = matrix[index, index + 1];
                    if (reflectorTau != 0d)
                    {
                        // The off-diagonal entry is set to 1 for a while. Column index+1 then
                        // reads as the full vector v in the multiply and update. It is restored
                        // from offDiagonal right after.
                        matrix[index, index + 1] = 1d;
                        // The scratch vector becomes tau*A*v. Alpha is then -tau/2 times its dot
                        // product with v, and adding alpha*v gives the w used in the symmetric
                        // update of A with v and w, scaled by -1.
                        ops.SymmetricMultiplyAndAddInPlace(triangle, index + 1, reflectorTau, matrix, (ArraySlice<double>)matrix.Column(index + 1), 0d, (ArraySlice<double>)tau);
                        alpha = -0.5 * reflectorTau * ops.DotProduct(index + 1, (ArraySlice<double>)tau, (ArraySlice<double>)matrix.Column(index + 1));
                        ops.MultiplyAndAddInPlace(index + 1, alpha, (ArraySlice<double>)matrix.Column(index + 1), (ArraySlice<double>)tau);
                        ops.SymmetricRankUpdate(triangle, index + 1, -1d, (ArraySlice<double>)matrix.Column(index + 1), (ArraySlice<double>)tau, matrix);
                        matrix[index, index + 1] = offDiagonal[index];
                    }
                    // Diagonal entries are read only after the update, so they reflect the reduced
                    // matrix.
                    diagonal[index + 1] = matrix[index + 1, index + 1];
                    tau[index] = reflectorTau;
                }
                diagonal[0] = matrix[0, 0];
                return;
            }
            // The lower case works on columns from the left. Each step transforms the trailing
            // block from index+1, and tau.From(index) is scratch space until tau[index] is
            // written.
            for (index = 0; index <= size - 2; index++)
            {
                // The vector passed to O starts at row min(index+2, size-1). For example, with
                // size 5 and index 0 it starts at row 2. At the last step, index = size-2, it
                // starts at row size-1 and has length 1.
                O(size - index - 1, ref matrix.Values[matrix.GetIndex(index + 1, index)], (ArraySlice<double>)matrix.ColumnFrom(Math.Min(index + 3, size) - 1, index), out reflectorTau);
                offDiagonal[index] = matrix[index + 1, index];
                if (reflectorTau != 0d)
                {
                    matrix[index + 1, index] = 1d;
                    ops.SymmetricMultiplyAndAddInPlace(triangle, size - index - 1, reflectorTau, matrix.From(index + 1, index + 1), (ArraySlice<double>)matrix.ColumnFrom(index + 1, index), 0d, (ArraySlice<double>)tau.From(index));
                    alpha = -0.5 * reflectorTau * ops.DotProduct(size - index - 1, (ArraySlice<double>)tau.From(index), (ArraySlice<double>)matrix.ColumnFrom(index + 1, index));
                    ops.MultiplyAndAddInPlace(size - index - 1, alpha, (ArraySlice<double>)matrix.ColumnFrom(index + 1, index), (ArraySlice<double>)tau.From(index));
                    ops.SymmetricRankUpdate(triangle, size - index - 1, -1d, (ArraySlice<double>)matrix.ColumnFrom(index + 1, index), (ArraySlice<double>)tau.From(index), matrix.From(index + 1, index + 1));
                    matrix[index + 1, index] = offDiagonal[index];
                }
                diagonal[index] = matrix[index, index];
                tau[index] = reflectorTau;
            }
            // The last diagonal entry is never the target of a step, so it is copied at the end.
            diagonal[size - 1] = matrix[size - 1, size - 1];
        }
        /// <summary>
        /// Blocked tridiagonal reduction with the same outputs as V. Block columns are handled by
        /// the Z overload with a block size, and each is followed by an update of the rest of the
        /// matrix. The last part is reduced by V. With workLength -1 it only stores the suggested
        /// work length, size times the block size, in work[0].
        /// </summary>
        public static void Z(MatrixTriangle triangle, int size, Array2D<double> matrix, Array1D<double> diagonal, Array1D<double> offDiagonal, Array1D<double> tau, Array1D<double> work, int workLength, out int info)
        {
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.FullLinearAlgebra;
            bool workQuery = false;
            bool upper = false;
            int index = 0;
            int innerInfo = 0;
            int requiredWork = 0;
            int column = 0;
            int unblockedSize = 0;
            int workLeadingDimension = 0;
            int optimalWork = 0;
            int blockSize = 0;
            int minBlockSize = 0;
            int crossover = 0;
            int leadingDimension = matrix.LeadingDimension;
            info = 0;
            upper = triangle == MatrixTriangle.Upper;
            // A length of -1 means a workspace query. It passes the work length check and returns
            // after the suggested length is stored.
            workQuery = workLength == -1;
            if (!upper && triangle != MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (size < 0)
            {
                info = -2;
            }
            else if (leadingDimension < Math.Max(1, size))
            {
                info = -4;
            }
            else if (workLength < 1 && !workQuery)
            {
                info = -9;
            }
            if (info == 0)
            {
                // The block size from Z and the suggested work length are worked out and stored
                // before the error check. A query therefore gets them even though it does no
                // reduction.
                blockSize = Z(1, "DSYTRD", ManagedLapack.EG(triangle).ToString(), size, -1, -1, -1);
                optimalWork = size * blockSize;
                work[0] = optimalWork;
            }
            if (info != 0)
            {
                ManagedLapack.EG("DSYTRD", -info);
                return;
            }
            if (workQuery)
            {
                return;
            }
            if (size == 0)
            {
                work[0] = 1d;
                return;
            }
            // Blocking is used only when 1 < blockSize < size and the crossover stays below size.
            // When work is too short for size*blockSize, the block size shrinks to
            // workLength/size, but not below 1. If it falls under the minimum reported by Z,
            // crossover is set to size and the whole matrix goes to V.
            crossover = size;
            requiredWork = 1;
            if (blockSize > 1 && blockSize < size)
            {
                crossover = Math.Max(blockSize, Z(3, "DSYTRD", ManagedLapack.EG(triangle).ToString(), size, -1, -1, -1));
                if (crossover < size)
                {
                    workLeadingDimension = size;
                    requiredWork = workLeadingDimension * blockSize;
                    if (workLength < requiredWork)
                    {
                        blockSize = Math.Max(workLength / workLeadingDimension, 1);
                        minBlockSize = Z(2, "DSYTRD", ManagedLapack.EG(triangle).ToString(), size, -1, -1, -1);
                        if (blockSize < minBlockSize)
                        {
                            crossover = size;
                        }
                    }
                }
                else
                {
                    crossover = size;
                }
            }
            else
            {
                blockSize = 1;
            }
            if (upper)
            {
                // The columns left for V are what remains after whole blocks cover at least size -
                // crossover columns. For example, size 100, block 32 and crossover 40 give
                // (100-40+31)/32 = 2 blocks, so 64 columns are blocked and unblockedSize is 36.
                // With crossover equal to size the result is size, and the loop does not run.
                unblockedSize = size - (size - crossover + blockSize - 1) / blockSize * blockSize;
                // The step is -blockSize, which is always positive in size, so the test is index
                // >= unblockedSize. In the example above, index takes the values 68 and 36.
                for (index = size - blockSize; -blockSize > 0 ? index <= unblockedSize : index >= unblockedSize; index -= blockSize)
                {
                    Z(triangle, index + blockSize, blockSize, matrix, offDiagonal, tau, work.AsArray2DFrom(0, workLeadingDimension));
                    // The leading index-by-index block gets a -1 update from the block's columns
                    // in the matrix and the rows returned in work.
                    ops.SymmetricRankUpdate(triangle, TransposeOperation.None, index, blockSize, -1d, matrix.From(0, index), work.AsArray2DFrom(0, workLeadingDimension), 1d, matrix);
                    // The superdiagonal entries of the finished block go back from offDiagonal,
                    // and their diagonal entries are recorded. The entry just above the block, at
                    // (index-1, index), is among them.
                    for (column = index; column < index + blockSize; column++)
                    {
                        matrix[column - 1, column] = offDiagonal[column - 1];
                        diagonal[column] = matrix[column, column];
                    }
                }
                V(triangle, unblockedSize, matrix, diagonal, offDiagonal, tau, out innerInfo);
            }
            else
            {
                // Blocks start at 0 and step by blockSize while index <= size - crossover - 1. For
                // example, size 100, block 32 and crossover 40 process index 0 and 32, stopping at
                // 64. If crossover is size, no block runs and index stays 0.
                for (index = 0; blockSize > 0 ? index <= size - crossover - 1 : index >= size - crossover - 1; index += blockSize)
                {
                    Z(triangle, size - index, blockSize, matrix.From(index, index), offDiagonal.From(index), tau.From(index), work.AsArray2DFrom(0, workLeadingDimension));
                    // The trailing block after the current panel is updated by -1 times the panel
                    // rows below it and work rows from blockSize down.
                    ops.SymmetricRankUpdate(triangle, TransposeOperation.None, size - index - blockSize, blockSize, -1d, matrix.From(index + blockSize, index), work.AsArray2DFrom(blockSize, workLeadingDimension), 1d, matrix.From(index + blockSize, index + blockSize));
                    for (column = index; column < index + blockSize; column++)
                    {
                        matrix[column + 1, column] = offDiagonal[column];
                        diagonal[column] = matrix[column, column];
                    }
                }
                // The index left after the loop marks where unblocked reduction starts. In the
                // example it reduces the trailing 36-by-36 block.
                V(triangle, size - index, matrix.From(index, index), diagonal.From(index), offDiagonal.From(index), tau.From(index), out innerInfo);
            }
            // work[0] is set again at the end so it holds the suggested length after the work area
            // was used as scratch.
            work[0] = optimalWork;
        }
        /// <summary>
        /// Computes eigenvalues of a symmetric matrix into eigenvalues, and with job 'V' also
        /// eigenvectors, passing the matrix to the V calls below. A length of -1 for either
        /// workspace is a query. It returns the required lengths in work[0] and integerWork[0]
        /// without computing anything. The matrix is rescaled if its norm is tiny or huge, reduced
        /// to tridiagonal form by Z, and then solved.
        /// </summary>
        public static void O(char job, MatrixTriangle triangle, int size, Array2D<double> matrix, Array1D<double> eigenvalues, Array1D<double> work, int workLength, Array1D<int> integerWork, int integerWorkLength, out int info)
        {
            info = 0;
            bool lower = false;
            bool query = false;
            bool wantVectors = false;
            int innerInfo = 0;
            int offDiagonalOffset = 0;
            int tauOffset = 0;
            int work2Offset = 0;
            int workOffset = 0;
            int scaled = 0;
            int optimalIntegerWork = 0;
            int minIntegerWork = 0;
            int workRemaining = 0;
            int work2Remaining = 0;
            int optimalWork = 0;
            int minWork = 0;
            double norm = 0d;
            double bigNumber = 0d;
            double precision = 0d;
            double maxNorm = 0d;
            double minNorm = 0d;
            double safeMinimum = 0d;
            double sigma = 0d;
            double smallNumber = 0d;
            int leadingDimension = matrix.LeadingDimension;
            wantVectors = job == 'V';
            lower = triangle == MatrixTriangle.Lower;
            // A query is recognized when either workspace length is -1. The length checks below
            // are then skipped.
            query = workLength == -1 || integerWorkLength == -1;
            info = 0;
            if (!wantVectors && job != 'N')
            {
                info = -1;
            }
            else if (!lower && triangle != MatrixTriangle.Upper)
            {
                info = -2;
            }
            else if (size < 0)
            {
                info = -3;
            }
            else if (leadingDimension < Math.Max(1, size))
            {
                info = -5;
            }
            if (info == 0)
            {
                // Sizes 0 and 1 need one entry of each workspace.
                if (size <= 1)
                {
                    minIntegerWork = 1;
                    minWork = 1;
                    optimalWork = minWork;
                    optimalIntegerWork = minIntegerWork;
                }
                else
                {
                    if (wantVectors)
                    {
                        // With eigenvectors the space must hold the n-by-n work matrix plus extra.
                        // For n=10 that means 6*10 + 2*100 + 1 = 261 reals and 5*10 + 3 = 53
                        // integers. Values only need 2n + 1 reals and one integer.
                        minIntegerWork = 5 * size + 3;
                        minWork = 6 * size + 2 * (int)Elementary.Pow(size, 2) + 1;
                    }
                    else
                    {
                        minIntegerWork = 1;
                        minWork = 2 * size + 1;
                    }
                    optimalWork = Math.Max(minWork, 2 * size + Z(1, "DSYTRD", ManagedLapack.EG(triangle).ToString(), size, -1, -1, -1));
                    optimalIntegerWork = minIntegerWork;
                }
                // The suggested lengths are written before the length checks, so a query still
                // receives them.
                work[0] = optimalWork;
                integerWork[0] = optimalIntegerWork;
                if (workLength < minWork && !query)
                {
                    info = -8;
                }
                else if (integerWorkLength < minIntegerWork && !query)
                {
                    info = -10;
                }
            }
            if (info != 0)
            {
                ManagedLapack.EG("DSYEVD", -info);
                return;
            }
            if (query)
            {
                return;
            }
            if (size == 0)
            {
                return;
            }
            // A 1-by-1 matrix is its own eigenvalue, and its eigenvector is 1.
            if (size == 1)
            {
                eigenvalues[0] = matrix[0, 0];
                if (wantVectors)
                {
                    matrix[0, 0] = 1d;
                }
                return;
            }
            // The thresholds are the square roots of smallNumber and of its reciprocal. A positive
            // norm below minNorm gives sigma = minNorm/norm above 1, and a norm above maxNorm
            // gives sigma below 1. A zero norm is never scaled.
            safeMinimum = O('S');
            precision = O('P');
            smallNumber = safeMinimum / precision;
            bigNumber = 1d / smallNumber;
            minNorm = Math.Sqrt(smallNumber);
            maxNorm = Math.Sqrt(bigNumber);
            norm = O(MatrixNorm.Maximum, triangle, size, matrix, work);
            scaled = 0;
            if (norm > 0d && norm < minNorm)
            {
                scaled = 1;
                sigma = minNorm / norm;
            }
            else if (norm > maxNorm)
            {
                scaled = 1;
                sigma = maxNorm / norm;
            }
            if (scaled == 1)
            {
                // The matrix is passed with sigma. After solving, the eigenvalues are multiplied
                // by 1/sigma, so a norm of four times maxNorm gives sigma 0.25 and a final factor
                // of 4.
                O(ManagedLapack.EG(triangle), 0, 0, 1d, sigma, size, size, matrix, out info);
            }
            // Work layout: the off-diagonal takes [0,n), tau takes [n,2n), and the rest starts at
            // 2n. With vectors, an n-by-n matrix sits at 2n and the second work area begins at
            // 2n+n². For n=10 the offsets are 0, 10, 20 and 120.
            offDiagonalOffset = 0;
            tauOffset = offDiagonalOffset + size;
            workOffset = tauOffset + size;
            workRemaining = workLength - workOffset;
            work2Offset = workOffset + size * size;
            work2Remaining = workLength - work2Offset;
            // Z leaves the tridiagonal diagonal in eigenvalues and the off-diagonal in the first n
            // work entries. Those are what the calls below receive.
            Z(triangle, size, matrix, eigenvalues, work.From(offDiagonalOffset), work.From(tauOffset), work.From(workOffset), workRemaining, out innerInfo);
            if (!wantVectors)
            {
                AB(size, eigenvalues, work.From(offDiagonalOffset), out info);
            }
            else
            {
                // The V call with 'I' fills the n-by-n work matrix. The next V call uses that
                // matrix with the stored matrix and tau, and the last V call passes the work
                // matrix and matrix together. The order matters, because each call reads what the
                // one before it wrote.
                V('I', size, eigenvalues, work.From(offDiagonalOffset), work.AsArray2DFrom(workOffset, size), work.From(work2Offset), work2Remaining, integerWork, integerWorkLength, out info);
                V(MatrixOperationSide.Left, triangle, TransposeOperation.None, size, size, matrix, work.From(tauOffset), work.AsArray2DFrom(workOffset, size), work.From(work2Offset), work2Remaining, out innerInfo);
                V(MatrixTriangle.Both, size, size, work.AsArray2DFrom(workOffset, size), matrix);
            }
            // Undoes the scaling on the eigenvalues alone.
            if (scaled == 1)
            {
                LinearAlgebraOperations.MultiplyInPlace<double>(size, 1d / sigma, (ArraySlice<double>)eigenvalues);
            }
            // The suggested lengths are stored again because the workspaces were used as scratch.
            work[0] = optimalWork;
            integerWork[0] = optimalIntegerWork;
        }
    }
}
