/*
 * Routines for symmetric positive definite matrices and for columns of elementary reflectors: a
 * reflector walk (GB one reflector at a time, CB in groups, and a V overload that chooses the
 * layout), Cholesky factorization in full storage (Z) and band storage (O unblocked, V blocked), a
 * band solve, and two reciprocal-condition loops. Each method checks its arguments in order, keeps
 * the first failure as a negative info code and passes its negation with a routine name to
 * ManagedLapack.EG. The calls form a chain: the layout V calls CB or AB, CB may fall back to GB,
 * and the blocked band factorization either falls back to O or runs Z on each diagonal block.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal partial class HY
    {
        /// <summary>
        /// Walks the reflectorCount reflectors held in the columns of reflectors one at a time. For
        /// each one it calls O with that column, the matching tau entry, matrix and work, plus a
        /// row and column count that grows with the reflector index. The reflectors array ends with
        /// its original contents, and info is 0 or the negative code of the first bad argument.
        /// </summary>
        public static void GB(MatrixOperationSide side, TransposeOperation transpose, int rowCount, int columnCount, int reflectorCount,
            Array2D<double> reflectors, Array1D<double> tau, Array2D<double> matrix, Array1D<double> work, out int info)
        {
            info = 0;
            var left = false;
            var noTranspose = false;

            var index = 0;
            var first = 0;
            var last = 0;
            var step = 0;
            var subRows = 0;
            var subColumns = 0;
            var order = 0;
            var diagonal = 0.0;

            // Leading dimensions of the two 2-D arrays, checked below against order and rowCount.
            int reflectorsStride = reflectors.LeadingDimension;


            int matrixStride = matrix.LeadingDimension;


            info = 0;
            left = side == MatrixOperationSide.Left;
            noTranspose = transpose == TransposeOperation.None;
            // order is the length the reflectors run along: the row count of matrix when side is
            // Left, the column count when it is Right.
            if (left)
            {
                order = rowCount;
            }
            else
            {
                order = columnCount;
            }

            // The checks follow argument order, and the else-if chain keeps only the first
            // failure, so a bad side hides every later error.
            if (!left && side != MatrixOperationSide.Right)
            {
                info = -1;
            }
            else if (!noTranspose && transpose != TransposeOperation.Transpose)
            {
                info = -2;
            }
            else if (rowCount < 0)
            {
                info = -3;
            }
            else if (columnCount < 0)
            {
                info = -4;
            }
            else if (reflectorCount < 0 || reflectorCount > order)
            {
                // reflectorCount must lie in 0..order; for example, rowCount 5 with side Left
                // allows at most 5 reflectors.
                info = -5;
            }
            else if (reflectorsStride < Math.Max(1, order))
            {
                info = -7;
            }
            else if (matrixStride < Math.Max(1, rowCount))
            {
                info = -10;
            }
            // A failed check passes the positive code and the routine name to ManagedLapack.EG and
            // returns before matrix or reflectors are touched.
            if (info != 0)
            {
                ManagedLapack.EG("DORM2L", -info);
                return;
            }

            // With an empty matrix or no reflectors there is nothing to do, so the method returns
            // with info 0 and matrix unchanged.
            if (rowCount == 0 || columnCount == 0 || reflectorCount == 0)
            {
                return;
            }

            // Left without transpose, and Right with transpose, walk the reflectors first to last;
            // the other two combinations walk last to first. With reflectorCount 3, index runs 0,
            // 1, 2 or 2, 1, 0.
            if ((left & noTranspose) || (!left && !noTranspose))
            {
                first = 1;
                last = reflectorCount;
                step = 1;
            }
            else
            {
                first = reflectorCount;
                last = 1;
                step = -1;
            }

            // The dimension the reflectors do not run along stays full for every call, so it is
            // set once, outside the loop.
            if (left)
            {
                subColumns = columnCount;
            }
            else
            {
                subRows = rowCount;
            }

            // first and last are 1-based while index is 0-based, so both are shifted by one here
            // and in the loop test.
            index = first - 1;
            while (step > 0 ? index <= last - 1 : index >= last - 1)
            {
                if (left)
                {
                    // Reflector index reaches the first order-reflectorCount+index+1 rows. For
                    // example, rowCount 6 and reflectorCount 3 give 4, 5 and 6 rows for index 0, 1
                    // and 2.
                    subRows = rowCount - reflectorCount + index + 1;
                }
                else
                {
                    subColumns = columnCount - reflectorCount + index + 1;
                }
                // Row order-reflectorCount+index is the last row of column index that lies inside
                // the size passed to O. Its stored value is saved, replaced by 1.0 for the call
                // and then restored, so the call sees a unit entry there and the array ends as it
                // began.
                diagonal = reflectors[order - reflectorCount + index, index];
                reflectors[order - reflectorCount + index, index] = 1.0;
                O(side, subRows, subColumns, (ArraySlice<double>)reflectors.Column(index), tau[index], matrix, work);
                reflectors[order - reflectorCount + index, index] = diagonal;
                index += step;
            }

        }

        /// <summary>
        /// Grouped form of GB with a workspace query: workLength -1 only stores the optimal work
        /// length in work[0]. Otherwise it either calls GB for the whole set, or walks the
        /// reflectors in groups of blockWidth. For each group it calls O to fill blockFactor from
        /// the group's columns and tau entries, then calls V with that factor, matrix, and work
        /// viewed as 2-D with leading dimension workWidth. Once the checks pass, work[0] ends
        /// holding optimalWork on every path.
        /// </summary>
        public static void CB(MatrixOperationSide side, TransposeOperation transpose, int rowCount, int columnCount,
            int reflectorCount, Array2D<double> reflectors, Array1D<double> tau, Array2D<double> matrix, Array1D<double> work, int workLength, out int info)
        {
            info = 0;
            var left = false;
            var query = false;
            var noTranspose = false;
            var index = 0;
            var first = 0;
            var last = 0;
            var step = 0;
            var blockSize = 0;
            var unblockedInfo = 0;
            var requiredWork = 0;
            var workStride = 0;
            var optimalWork = 0;
            var subRows = 0;
            var blockWidth = 0;
            var minimumBlock = 0;
            var subColumns = 0;
            var order = 0;
            var workWidth = 0;
            // Local block for each group's factor. blockWidth is capped at 64 below, so a group
            // never has more columns than this block holds.
            var blockFactor = new Array2D<double>(65, 64);
            var reflectorsStride = reflectors.LeadingDimension;
            var matrixStride = matrix.LeadingDimension;
            info = 0;
            left = side == MatrixOperationSide.Left;
            noTranspose = transpose == TransposeOperation.None;
            // workLength -1 marks a size query: the arguments are still checked, but nothing else
            // runs.
            query = workLength == -1;
            if (left)
            {
                order = rowCount;
                // workWidth is the dimension of matrix the reflectors do not run along, with a
                // floor of 1. It is the smallest accepted workLength and the row count of work
                // when viewed as 2-D.
                workWidth = Math.Max(1, columnCount);
            }
            else
            {
                order = columnCount;
                workWidth = Math.Max(1, rowCount);
            }
            if (!left && side != MatrixOperationSide.Right)
            {
                info = -1;
            }
            else if (!noTranspose && transpose != TransposeOperation.Transpose)
            {
                info = -2;
            }
            else if (rowCount < 0)
            {
                info = -3;
            }
            else if (columnCount < 0)
            {
                info = -4;
            }
            else if (reflectorCount < 0 || reflectorCount > order)
            {
                info = -5;
            }
            else if (reflectorsStride < Math.Max(1, order))
            {
                info = -7;
            }
            else if (matrixStride < Math.Max(1, rowCount))
            {
                info = -10;
            }
            if (info == 0)
            {
                if (rowCount == 0 || columnCount == 0)
                {
                    optimalWork = 1;
                }
                else
                {
                    // The block width comes from Z, called with this routine's name and the side
                    // and transpose letters, and is capped at 64. For example, columnCount 200 on
                    // the left with a width of 32 gives optimalWork 6400.
                    blockWidth = Math.Min(64, Z(1, "DORMQL",
                        string.Concat(ManagedLapack.EG(side).ToString(), ManagedLapack.EG(transpose).ToString()), rowCount, columnCount, reflectorCount, -1));
                    optimalWork = workWidth * blockWidth;
                }
                // Stored before the workLength check, so a query, which skips that check, still
                // receives the size.
                work[0] = optimalWork;
                if (workLength < workWidth && !query)
                {
                    info = -12;
                }
            }
            if (info != 0)
            {
                ManagedLapack.EG("DORMQL", -info);
                return;
            }

            if (query)
            {
                return;
            }

            // Unlike GB, zero reflectors is not a quick return here; that case always reaches the
            // GB branch below, which then returns at once.
            if (rowCount == 0 || columnCount == 0)
            {
                return;
            }

            // Defaults: a group needs at least two reflectors, and the rows of work are spaced
            // workWidth apart.
            minimumBlock = 2;
            workStride = workWidth;
            if (blockWidth > 1 && blockWidth < reflectorCount)
            {
                requiredWork = workWidth * blockWidth;
                if (workLength < requiredWork)
                {
                    // When work is too small for the preferred width, shrink to as many columns as
                    // fit and take the lower bound from Z with a floor of 2. For example,
                    // workWidth 100 and workLength 1500 give blockWidth 15.
                    blockWidth = workLength / workStride;
                    minimumBlock = Math.Max(2, Z(2, "DORMQL",
                        string.Concat(ManagedLapack.EG(side).ToString(), ManagedLapack.EG(transpose).ToString()), rowCount, columnCount, reflectorCount, -1));
                }
            }
            else
            {
                requiredWork = workWidth;
            }
            // A width below minimumBlock, or one that covers every reflector, sends the whole set
            // through GB in one call.
            if (blockWidth < minimumBlock || blockWidth >= reflectorCount)
            {
                GB(side, transpose, rowCount, columnCount, reflectorCount, reflectors, tau, matrix, work, out unblockedInfo);
            }
            else
            {
                // Same walk direction as GB, but stepping a whole group at a time. Walking
                // backwards starts at the last, possibly short, group: reflectorCount 10 and
                // blockWidth 4 give first = 9/4*4+1 = 9, so index runs 8, 4, 0 with groups of 2, 4
                // and 4.
                if ((left & noTranspose) || (!left && !noTranspose))
                {
                    first = 1;
                    last = reflectorCount;
                    step = blockWidth;
                }
                else
                {
                    first = (reflectorCount - 1) / blockWidth * blockWidth + 1;
                    last = 1;
                    step = -blockWidth;
                }
                if (left)
                {
                    subColumns = columnCount;
                }
                else
                {
                    subRows = rowCount;
                }

                index = first - 1;
                while (step > 0 ? index <= last - 1 : index >= last - 1)
                {
                    // Only the last group in reflector order can hold fewer than blockWidth
                    // reflectors.
                    blockSize = Math.Min(blockWidth, reflectorCount - index);

                    // The group's columns start at column index, and its entries lie within the
                    // first order-reflectorCount+index+blockSize rows. That row count is passed
                    // together with the group's tau entries.
                    O('B', 'C', order - reflectorCount + index + blockSize, blockSize,
                        reflectors.From(0, index), tau.From(index), blockFactor);

                    if (left)
                    {
                        // As in GB, the group reaches the first
                        // order-reflectorCount+index+blockSize rows (left) or columns (right) of
                        // matrix.
                        subRows = rowCount - reflectorCount + index + blockSize;
                    }
                    else
                    {
                        subColumns = columnCount - reflectorCount + index + blockSize;
                    }
                    // work is reinterpreted with leading dimension workStride. A shrunken
                    // blockWidth satisfies workStride*blockWidth ≤ workLength, so the view stays
                    // inside work.
                    V(side, transpose, 'B', 'C', subRows, subColumns, blockSize,
                        reflectors.From(0, index), blockFactor, matrix, work.AsArray2DFrom(0, workStride));

                    index += step;
                }

            }
            // GB or V may have used work as scratch, so the optimal size is written back.
            work[0] = optimalWork;
        }

        /// <summary>
        /// Dispatches by triangle. Upper passes order-1 reflectors, starting at column 1, to CB,
        /// with matrix cut short by its last row (left) or last column (right). Lower passes the
        /// reflectors starting at row 1 to AB, with matrix shifted past its first row or column.
        /// The workspace query and minimum work like CB's, and the optimal size comes from a block
        /// width looked up under a name chosen by triangle.
        /// </summary>
        public static void V(MatrixOperationSide side, MatrixTriangle triangle, TransposeOperation transpose,
            int rowCount, int columnCount, Array2D<double> reflectors, Array1D<double> tau, Array2D<double> matrix, Array1D<double> work, int workLength, out int info)
        {
            info = 0;
            var left = false;
            var query = false;
            var upper = false;
            int rowOffset = 0, columnOffset = 0, subInfo = 0, optimalWork = 0, subRows = 0, blockWidth = 0, subColumns = 0, order = 0, workWidth = 0;

            int reflectorsStride = reflectors.LeadingDimension, matrixStride = matrix.LeadingDimension;
            info = 0;
            left = side == MatrixOperationSide.Left;
            upper = triangle == MatrixTriangle.Upper;
            query = workLength == -1;
            if (left)
            {
                // order is the size of the square reflector array's active part: the rows of
                // matrix from the left, the columns from the right. workWidth is the other
                // dimension.
                order = rowCount;
                workWidth = columnCount;
            }
            else
            {
                order = columnCount;
                workWidth = rowCount;
            }
            if (!left && side != MatrixOperationSide.Right)
            {
                info = -1;
            }
            else if (!upper && triangle != MatrixTriangle.Lower)
            {
                info = -2;
            }
            else if (transpose != TransposeOperation.None && transpose != TransposeOperation.Transpose)
            {
                info = -3;
            }
            else if (rowCount < 0)
            {
                info = -4;
            }
            else if (columnCount < 0)
            {
                info = -5;
            }
            else if (reflectorsStride < Math.Max(1, order))
            {
                info = -7;
            }
            else if (matrixStride < Math.Max(1, rowCount))
            {
                info = -10;
            }
            else if (workLength < Math.Max(1, workWidth) && !query)
            {
                // A workLength below max(1, workWidth) is an error unless this call is a query.
                info = -12;
            }

            if (info == 0)
            {
                // The block width is looked up with the reduced problem's sizes, one less along
                // the reflector side; for example, Left with rowCount 50 uses 49 rows and 49
                // reflectors.
                if (upper)
                {
                    if (left)
                    {
                        blockWidth = Z(1, "DORMQL",
                            ManagedLapack.EG(side).ToString() + ManagedLapack.EG(transpose).ToString(), rowCount - 1, columnCount, rowCount - 1, -1);
                    }
                    else
                    {
                        blockWidth = Z(1, "DORMQL",
                            ManagedLapack.EG(side).ToString() + ManagedLapack.EG(transpose).ToString(), rowCount, columnCount - 1, columnCount - 1, -1);
                    }
                }
                else
                {
                    if (left)
                    {
                        blockWidth = Z(1, "DORMQR",
                            ManagedLapack.EG(side).ToString() + ManagedLapack.EG(transpose).ToString(), rowCount - 1, columnCount, rowCount - 1, -1);
                    }
                    else
                    {
                        blockWidth = Z(1, "DORMQR",
                            ManagedLapack.EG(side).ToString() + ManagedLapack.EG(transpose).ToString(), rowCount, columnCount - 1, columnCount - 1, -1);
                    }
                }
                // For example, rowCount 50 and columnCount 20 on the left with a block width of 32
                // give optimalWork 640.
                optimalWork = Math.Max(1, workWidth) * blockWidth;
                work[0] = optimalWork;
            }
            if (info != 0)
            {
                ManagedLapack.EG("DORMTR", -info);
                return;
            }

            if (query)
            {
                return;
            }

            // order 1 leaves zero reflectors, so, like an empty matrix, it returns with work[0] =
            // 1.
            if (rowCount == 0 || columnCount == 0 || order == 1)
            {
                work[0] = 1.0;
                return;
            }

            // The reduced problem drops one row (left) or one column (right) of matrix.
            if (left)
            {
                subRows = rowCount - 1;
                subColumns = columnCount;
            }
            else
            {
                subRows = rowCount;
                subColumns = columnCount - 1;
            }
            if (upper)
            {
                // Skipping column 0, the order-1 reflectors of the upper layout start in column 1;
                // matrix is passed unshifted, so only its leading part is reached.
                CB(side, transpose, subRows, subColumns, order - 1, reflectors.From(0, 1), tau, matrix, work, workLength, out subInfo);
            }
            else
            {
                // In the lower layout the reflectors start in row 1, and matrix is shifted so that
                // its first row (left) or first column (right) is left out.
                if (left)
                {
                    rowOffset = 1;
                    columnOffset = 0;
                }
                else
                {
                    rowOffset = 0;
                    columnOffset = 1;
                }

                AB(side, transpose, subRows, subColumns, order - 1, reflectors.From(1, 0), tau, matrix.From(rowOffset, columnOffset), work, workLength, out subInfo);
            }
            // Written back because the callee used work as scratch.
            work[0] = optimalWork;
        }

        /// <summary>
        /// Reciprocal-condition loop for a matrix in band storage, given band and a caller-supplied
        /// norm. Each round calls an O overload with work's second block, its first block,
        /// indexWork, estimate, action and state. While action is nonzero, two further O calls pass
        /// the band in opposite orientations, and the product of their scales decides whether to
        /// stop or to rescale work. reciprocalCondition ends as 1/estimate/norm, or as 0.
        /// </summary>
        public static void O(MatrixTriangle triangle, int order, int bandWidth, Array2D<double> band,
            double norm, out double reciprocalCondition, Array1D<double> work, Array1D<int> indexWork, out int info)
        {
            reciprocalCondition = 0.0;
            info = 0;
            var upper = false;
            var normalize = MatrixNorm.OneNorm;
            int maxIndex = 0, action = 0;

            double estimate = 0.0;

            double scale = 0.0, lowerScale = 0.0, upperScale = 0.0, smallNumber = 0.0;

            // state is passed each time round the loop, so it is created once, outside it, and
            // carries over between rounds.
            var state = new Array1D<int>(3);
            int bandStride = band.LeadingDimension;

            info = 0;
            upper = triangle == MatrixTriangle.Upper;
            if (!upper && triangle != MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (order < 0)
            {
                info = -2;
            }
            else if (bandWidth < 0)
            {
                info = -3;
            }
            else if (bandStride < bandWidth + 1)
            {
                // Band storage needs at least bandWidth+1 rows per column.
                info = -5;
            }
            else if (norm < 0.0)
            {
                info = -6;
            }

            if (info != 0)
            {
                ManagedLapack.EG("DPBCON", -info);
                return;
            }

            // order 0 yields 1.0; a zero norm returns with the 0 already set.
            reciprocalCondition = 0.0;
            if (order == 0)
            {
                reciprocalCondition = 1.0;
                return;
            }
            else if (norm == 0.0)
            {
                return;
            }

            // smallNumber, obtained from O('S'), sets the threshold used by the early-exit test
            // below.
            smallNumber = O('S');

            // action starts at 0 for the first call, and the loop runs until that call sets it
            // back to 0.
            action = 0;
            normalize = MatrixNorm.OneNorm;
            while (true)
            {
                // work is used in three parts: [0, order) is the vector passed around the loop,
                // [order, 2*order) goes only to this call, and the part from 2*order is scratch
                // for the two inner calls. work therefore needs room beyond 2*order.
                O(order, work.From(order), work, indexWork, ref estimate, ref action, state);
                if (action == 0)
                {
                    break;
                }

                // The upper layout passes the band transposed first and untransposed second; the
                // lower layout does the reverse, so each round uses the band once in each
                // orientation.
                if (upper)
                {
                    O(MatrixTriangle.Upper, TransposeOperation.Transpose,
                        MatrixDiagonal.NonUnitDiagonal, normalize, order, bandWidth, band, work, out lowerScale, work.From(2 * order), out info);
                    normalize = MatrixNorm.OneNorm;
                    O(MatrixTriangle.Upper, TransposeOperation.None,
                        MatrixDiagonal.NonUnitDiagonal, normalize, order, bandWidth, band, work, out upperScale, work.From(2 * order), out info);
                }
                else
                {
                    O(MatrixTriangle.Lower, TransposeOperation.None,
                        MatrixDiagonal.NonUnitDiagonal, normalize, order, bandWidth, band, work, out lowerScale, work.From(2 * order), out info);
                    normalize = MatrixNorm.OneNorm;
                    O(MatrixTriangle.Lower, TransposeOperation.Transpose,
                        MatrixDiagonal.NonUnitDiagonal, normalize, order, bandWidth, band, work, out upperScale, work.From(2 * order), out info);
                }

                // If the two scales multiply to exactly 1.0, work is left as it is.
                scale = lowerScale * upperScale;
                if (scale != 1.0)
                {
                    maxIndex = LinearAlgebraOperations.AbsoluteMaxIndex<double>(order, work.O);
                    // A product of 0, or one below smallNumber times the largest magnitude in
                    // work, ends the method with reciprocalCondition still 0.
                    if (scale < Math.Abs(work[maxIndex]) * smallNumber || scale == 0.0)
                    {
                        return;
                    }
                    O(order, scale, (ArraySlice<double>)work);
                }
            }

            if (estimate != 0.0)
            {
                // For example, estimate 50 and norm 4 give 0.005; a zero estimate leaves the
                // result at 0.
                reciprocalCondition = 1.0 / estimate / norm;
            }

        }


        /// <summary>
        /// Cholesky-factors a band symmetric positive definite matrix in place, one column at a
        /// time. Upper storage keeps the diagonal in row bandWidth, and the entries to the right of
        /// it in the same matrix row run up-and-right through the band. Lower storage keeps the
        /// diagonal in row 0 with the subdiagonal entries below it in the same column. info is 0, a
        /// negative argument code, or the 1-based column whose pivot was not positive, with earlier
        /// columns already factored.
        /// </summary>
        public static void O(MatrixTriangle triangle, int order, int bandWidth,
            Array2D<double> band, out int info)
        {
            info = 0;
            LinearAlgebraOperations<double> operations =
                CoreImplementations<double>.FullLinearAlgebra;
            var upper = false;

            int column = 0;

            int stride = 0, length = 0;

            double diagonal = 0.0;

            int bandStride = band.LeadingDimension;

            info = 0;
            upper = triangle == MatrixTriangle.Upper;
            if (!upper && triangle != MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (order < 0)
            {
                info = -2;
            }
            else if (bandWidth < 0)
            {
                info = -3;
            }
            else if (bandStride < bandWidth + 1)
            {
                info = -5;
            }
            if (info != 0)
            {
                ManagedLapack.EG("DPBTF2", -info);
                return;
            }
            if (order == 0)
            {
                return;
            }

            // Moving one column right and one row up in band storage skips bandStride-1 elements,
            // so this stride walks along a row of the full matrix; bandStride 3 gives stride 2.
            // The floor of 1 covers bandStride 1, where bandWidth is 0 and length is always 0.
            stride = Math.Max(1, bandStride - 1);
            if (upper)
            {
                for (column = 0; column < order; column++)
                {
                    diagonal = band[bandWidth, column];
                    // A non-positive pivot stops the factorization here with info set, leaving
                    // that pivot entry as it was.
                    if (diagonal <= 0.0)
                    {
                        info = column + 1;
                        return;
                    }

                    diagonal = Math.Sqrt(diagonal);
                    band[bandWidth, column] = diagonal;

                    // This is the number of off-diagonal band entries after this column; for
                    // bandWidth 2 and order 5 it runs 2, 2, 2, 1, 0.
                    length = Math.Min(bandWidth, order - column - 1);
                    if (length > 0)
                    {

                        // Divide this row of the factor by the new diagonal, then subtract its
                        // outer product from the trailing length-by-length block, whose diagonal
                        // starts at band[bandWidth, column+1].
                        operations.MultiplyInPlace(length, 1.0 / diagonal,
                            band.VectorFrom(bandWidth - 1, column + 1, stride));
                        operations.SymmetricRankUpdate(MatrixTriangle.Upper, length,
                            -1.0, band.VectorFrom(bandWidth - 1, column + 1, stride),
                            band.From(bandWidth, column + 1, stride));
                    }
                }
            }
            else
            {
                for (column = 0; column < order; column++)
                {
                    // In lower storage the diagonal sits in row 0, and the entries below it fill
                    // rows 1..length of the same column.
                    diagonal = band[0, column];
                    if (diagonal <= 0.0)
                    {
                        info = column + 1;
                        return;
                    }

                    diagonal = Math.Sqrt(diagonal);
                    band[0, column] = diagonal;
                    length = Math.Min(bandWidth, order - column - 1);
                    if (length > 0)
                    {
                        // Divide the subdiagonal entries by the new diagonal, then subtract their
                        // outer product from the trailing block, reached with the same row-walking
                        // stride.
                        operations.MultiplyInPlace(length, 1.0 / diagonal,
                            (ArraySlice<double>)band.ColumnFrom(1, column));
                        operations.SymmetricRankUpdate(MatrixTriangle.Lower, length,
                            -1.0, (ArraySlice<double>)band.ColumnFrom(1, column),
                            band.From(0, column + 1, stride));
                    }
                }
            }

        }

        /// <summary>
        /// Blocked band Cholesky with the same storage and info rules as the unblocked O above. The
        /// block width comes from Z, capped at 32 to match the local 33x32 work block; widths of 1
        /// or less, or above bandWidth, use the unblocked O. Each step factors a diagonal block
        /// with Z on a full-matrix view of the band. It then updates the following columns that lie
        /// inside the band, and the triangle that reaches past bandWidth through a dense copy in
        /// work.
        /// </summary>
        public static void V(MatrixTriangle triangle, int order, int bandWidth, Array2D<double> band, out int info)
        {
            info = 0;
            LinearAlgebraOperations<double> operations =
                CoreImplementations<double>.FullLinearAlgebra;

            int start = 0;

            int firstCount = 0, secondCount = 0, blockSize = 0, row = 0, blockColumn = 0, column = 0;

            int blockWidth = 0;

            // work holds the triangular corner of one block's far off-diagonal part, at most 32
            // columns wide.
            var work = new Array2D<double>(33, 32);
            int bandStride = band.LeadingDimension;

            info = 0;
            if (triangle != MatrixTriangle.Upper && triangle != MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (order < 0)
            {
                info = -2;
            }
            else if (bandWidth < 0)
            {
                info = -3;
            }
            else if (bandStride < bandWidth + 1)
            {
                info = -5;
            }

            if (info != 0)
            {
                ManagedLapack.EG("DPBTRF", -info);
                return;
            }
            if (order == 0)
            {
                return;
            }

            blockWidth = Z(1, "DPBTRF",
                ManagedLapack.EG(triangle).ToString(), order, bandWidth, -1, -1);
            blockWidth = Math.Min(blockWidth, 32);

            if (blockWidth <= 1 || blockWidth > bandWidth)
            {
                O(triangle, order, bandWidth, band, out info);
                return;
            }
            else
            {
                if (triangle == MatrixTriangle.Upper)
                {
                    // The copy loops below never write rows 0..blockColumn-1 of work column
                    // blockColumn, so those entries are prepared once here and stay fixed for
                    // every block.
                    for (blockColumn = 0; blockColumn < blockWidth; blockColumn++)
                    {
                        Array1D<double> workColumn = work.Column(blockColumn);
                        JX.O<double>(blockColumn, 0.0, workColumn);
                    }
                    start = 0;
                    // blockWidth is at least 2 here, so the loop simply steps start by blockWidth
                    // while start < order.
                    while (blockWidth > 0 ? start <= order - 1 : start >= order - 1)
                    {
                        blockSize = Math.Min(blockWidth, order - start);

                        // Viewing the band from the diagonal row with leading dimension
                        // bandStride-1 makes the diagonal block look like an ordinary full matrix
                        // to Z. row is Z's 1-based failing column inside the block, so info =
                        // start+row; start 32 and row 3 give 35.
                        Z(triangle, blockSize, band.From(bandWidth, start, bandStride - 1), out row);
                        if (row != 0)
                        {
                            info = start + row;
                            return;
                        }

                        if (start + blockSize < order)
                        {
                            // firstCount counts the next columns lying wholly inside the band, and
                            // secondCount those past bandWidth of which only a triangle is stored.
                            // With order 100, bandWidth 40 and a block of 32 at start 0,
                            // firstCount is min(8, 68) = 8 and secondCount is min(32, 60) = 32;
                            // near the end either can drop to 0 or below.
                            firstCount = Math.Min(bandWidth - blockSize, order - start - blockSize);
                            secondCount = Math.Min(blockSize, order - start - bandWidth);

                            if (firstCount > 0)
                            {
                                // Solve the in-band panel against the transposed diagonal block,
                                // then subtract the panel's transpose times itself from the next
                                // firstCount-square diagonal block.
                                operations.TriangularSolveInPlace(
                                    MatrixOperationSide.Left, MatrixTriangle.Upper,
                                    TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal,
                                    blockSize, firstCount, 1.0, band.From(bandWidth, start, bandStride - 1), band.From(bandWidth - blockSize, start + blockSize, bandStride - 1));

                                operations.SymmetricRankUpdate(MatrixTriangle.Upper,
                                    TransposeOperation.Transpose, firstCount, blockSize, -1.0,
                                    band.From(bandWidth - blockSize, start + blockSize, bandStride - 1), 1.0,
                                    band.From(bandWidth, start + blockSize, bandStride - 1));
                            }

                            if (secondCount > 0)
                            {
                                // Copy the stored triangle of the far panel, entries with work row
                                // ≥ column, from band[row-column-1, start+bandWidth+column];
                                // column 0 copies band rows 0..blockSize-1.
                                for (column = 0; column < secondCount; column++)
                                {
                                    Array1D<double> workColumn = work.Column(column);
                                    for (row = column + 1; row <= blockSize; row++)
                                    {
                                        workColumn[row - 1] = band[row - column - 1, column + start + bandWidth];
                                    }
                                }

                                // The copy gets the same triangular solve. Then the block between
                                // the two panels is reduced by the in-band panel transposed times
                                // the copy, and the far diagonal block by the copy's transpose
                                // times itself.
                                operations.TriangularSolveInPlace(
                                    MatrixOperationSide.Left, MatrixTriangle.Upper,
                                    TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal,
                                    blockSize, secondCount, 1.0, band.From(bandWidth, start, bandStride - 1), work);
                                if (firstCount > 0)
                                {
                                    operations.MultiplyAndAddInPlace(TransposeOperation.Transpose,
                                        TransposeOperation.None, firstCount, secondCount, blockSize, -1.0,
                                        band.From(bandWidth - blockSize, start + blockSize, bandStride - 1),
                                        work, 1.0,
                                        band.From(blockSize, start + bandWidth, bandStride - 1));
                                }

                                operations.SymmetricRankUpdate(MatrixTriangle.Upper,
                                    TransposeOperation.Transpose, secondCount, blockSize, -1.0, work,
                                    1.0, band.From(bandWidth, start + bandWidth, bandStride - 1));

                                // Write back only the triangle that was copied out; the prepared
                                // entries of work never return to the band.
                                for (column = 0; column < secondCount; column++)
                                {
                                    Array1D<double> workColumn = work.Column(column);
                                    for (row = column + 1; row <= blockSize; row++)
                                    {
                                        band[row - column - 1, column + start + bandWidth] = workColumn[row - 1];
                                    }

                                }

                            }
                        }

                        start += blockWidth;
                    }
                }
                else
                {
                    // In the lower case the copies write rows 0..min(column, secondCount-1) of
                    // each work column, so the rows from blockColumn+1 down are prepared here
                    // once.
                    for (blockColumn = 0; blockColumn < blockWidth; blockColumn++)
                    {
                        Array1D<double> workColumn = work.Column(blockColumn);
                        JX.O<double>(blockWidth - blockColumn - 1, 0.0, workColumn.From(blockColumn + 1));
                    }
                    start = 0;
                    while (blockWidth > 0 ? start <= order - 1 : start >= order - 1)
                    {
                        blockSize = Math.Min(blockWidth, order - start);

                        // The lower diagonal block starts at row 0 of band storage; the same
                        // full-matrix view and info rule apply.
                        Z(triangle, blockSize, band.From(0, start, bandStride - 1), out row);
                        if (row != 0)
                        {
                            info = start + row;
                            return;
                        }

                        if (start + blockSize < order)
                        {
                            firstCount = Math.Min(bandWidth - blockSize, order - start - blockSize);
                            secondCount = Math.Min(blockSize, order - start - bandWidth);
                            if (firstCount > 0)
                            {
                                // The in-band panel below the diagonal block is solved from the
                                // right against the transposed block, and its outer product is
                                // then subtracted from the next diagonal block.
                                operations.TriangularSolveInPlace(MatrixOperationSide.Right,
                                    MatrixTriangle.Lower, TransposeOperation.Transpose,
                                    MatrixDiagonal.NonUnitDiagonal, firstCount, blockSize, 1.0, band.From(0, start, bandStride - 1),
                                    band.From(blockSize, start, bandStride - 1));

                                operations.SymmetricRankUpdate(MatrixTriangle.Lower,
                                    TransposeOperation.None, firstCount, blockSize, -1.0,
                                    band.From(blockSize, start, bandStride - 1), 1.0,
                                    band.From(0, start + blockSize, bandStride - 1));

                            }

                            if (secondCount > 0)
                            {
                                // band[bandWidth-column+row-1, start+column] holds the full-matrix
                                // entry at row start+bandWidth+row-1, column start+column; only
                                // the upper triangle of the far panel lies in the band.
                                for (column = 0; column < blockSize; column++)
                                {
                                    Array1D<double> workColumn = work.Column(column);
                                    for (row = 1; row <= Math.Min(column + 1, secondCount); row++)
                                    {
                                        workColumn[row - 1] = band[bandWidth - column + row - 1, column + start];
                                    }
                                }

                                // Same three steps as the upper case, with the products taken in
                                // the opposite order to suit row-oriented panels.
                                operations.TriangularSolveInPlace(MatrixOperationSide.Right,
                                    MatrixTriangle.Lower, TransposeOperation.Transpose,
                                    MatrixDiagonal.NonUnitDiagonal, secondCount, blockSize, 1.0,
                                    band.From(0, start, bandStride - 1), work);
                                if (firstCount > 0)
                                {
                                    operations.MultiplyAndAddInPlace(TransposeOperation.None,
                                        TransposeOperation.Transpose, secondCount, firstCount, blockSize, -1.0,
                                        work, band.From(blockSize, start, bandStride - 1), 1.0,
                                        band.From(bandWidth - blockSize, start + blockSize, bandStride - 1));
                                }

                                operations.SymmetricRankUpdate(MatrixTriangle.Lower, TransposeOperation.None,
                                    secondCount, blockSize, -1.0, work, 1.0, band.From(0, start + bandWidth, bandStride - 1));

                                // Write back only the triangle that was copied out.
                                for (column = 0; column < blockSize; column++)
                                {
                                    Array1D<double> workColumn = work.Column(column);
                                    for (row = 1; row <= Math.Min(column + 1, secondCount); row++)
                                    {
                                        band[bandWidth - column + row - 1, column + start] = workColumn[row - 1];
                                    }
                                }
                            }
                        }

                        start += blockWidth;
                    }
                }
            }
        }


        /// <summary>
        /// Solves in place for rightHandSides columns of solutions using the band array. Each
        /// column goes through two band triangular solves: the transposed upper band and then the
        /// untransposed one, or the untransposed lower band and then the transposed one. Empty
        /// sizes return at once with solutions unchanged.
        /// </summary>
        public static void V(MatrixTriangle triangle, int order, int bandWidth, int rightHandSides, Array2D<double> band, Array2D<double> solutions, out int info)
        {
            info = 0;
            LinearAlgebraOperations<double> operations =
                CoreImplementations<double>.FullLinearAlgebra;
            var upper = false;
            int column = 0;

            int bandStride = band.LeadingDimension;
            int solutionStride = solutions.LeadingDimension;

            info = 0;
            upper = triangle == MatrixTriangle.Upper;
            if (!upper && triangle != MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (order < 0)
            {
                info = -2;
            }
            else if (bandWidth < 0)
            {
                info = -3;
            }
            else if (rightHandSides < 0)
            {
                info = -4;
            }
            else if (bandStride < bandWidth + 1)
            {
                info = -6;
            }
            else if (solutionStride < Math.Max(1, order))
            {
                info = -8;
            }

            if (info != 0)
            {
                ManagedLapack.EG("DPBTRS", -info);
                return;
            }
            if (order == 0 || rightHandSides == 0)
            {
                return;
            }

            if (upper)
            {
                for (column = 0; column < rightHandSides; column++)
                {

                    operations.BandTriangularSolveInPlace(MatrixTriangle.Upper,
                        TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal, order, bandWidth, band, (ArraySlice<double>)solutions.Column(column));
                    operations.BandTriangularSolveInPlace(MatrixTriangle.Upper,
                         TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, order, bandWidth, band, (ArraySlice<double>)solutions.Column(column));
                }

            }
            else
            {
                for (column = 0; column < rightHandSides; column++)
                {

                    operations.BandTriangularSolveInPlace(MatrixTriangle.Lower,
                        TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, order, bandWidth, band, (ArraySlice<double>)solutions.Column(column));
                    operations.BandTriangularSolveInPlace(MatrixTriangle.Lower,
                        TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal, order, bandWidth, band, (ArraySlice<double>)solutions.Column(column));
                }
            }

        }

        /// <summary>
        /// Unblocked Cholesky factorization of a full symmetric positive definite matrix in place.
        /// It works column by column (upper) or row by row (lower), using only the part of the
        /// factor already finished. info is 0, a negative argument code, or the 1-based index of
        /// the first failed pivot. The blocked band factorization calls it on each diagonal block.
        /// </summary>
        public static void Z(MatrixTriangle triangle, int order, Array2D<double> matrix, out int info)
        {
            info = 0;
            LinearAlgebraOperations<double> operations =
                CoreImplementations<double>.FullLinearAlgebra;
            var upper = false;


            int column = 0;

            double diagonal = 0.0;
            int stride = matrix.LeadingDimension;

            info = 0;
            upper = triangle == MatrixTriangle.Upper;
            if (!upper && triangle != MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (order < 0)
            {
                info = -2;
            }
            else if (stride < Math.Max(1, order))
            {
                info = -4;
            }
            if (info != 0)
            {
                ManagedLapack.EG("DPOTF2", -info);
                return;
            }
            if (order == 0)
            {
                return;
            }

            if (upper)
            {

                for (column = 0; column < order; column++)
                {
                    // The pivot is A(j,j) minus the squared length of the j finished entries above
                    // it in column j. For example, A(j,j) = 9 with those entries 2 and 1 gives 4
                    // and a diagonal of 2.
                    diagonal = matrix[column, column] - operations.DotProduct(column, (ArraySlice<double>)matrix.Column(column), (ArraySlice<double>)matrix.Column(column));
                    // On failure (a non-positive pivot, or one rejected by O) the unrooted
                    // remainder is left on the diagonal. Earlier columns stay factored and later
                    // ones are untouched.
                    if (diagonal <= 0.0 || O(diagonal))
                    {
                        matrix[column, column] = diagonal;
                        info = column + 1;
                        return;
                    }
                    diagonal = Math.Sqrt(diagonal);
                    matrix[column, column] = diagonal;
                    if (column + 1 < order)
                    {

                        // For row j right of the diagonal: subtract the finished columns above it,
                        // transposed, times the finished part of column j, then divide by the new
                        // diagonal. For column 0 the product has no terms, so only the division
                        // has any effect.
                        operations.MultiplyAndAddInPlace(TransposeOperation.Transpose,
                            column, order - column - 1, -1.0,
                            matrix.From(0, column + 1), (ArraySlice<double>)matrix.Column(column), 1.0,
                            matrix.RowFrom(column, column + 1));
                        operations.MultiplyInPlace(order - column - 1, 1.0 / diagonal, matrix.RowFrom(column, column + 1));
                    }
                }
            }
            else
            {
                for (column = 0; column < order; column++)
                {
                    // The lower case mirrors the upper one with rows: the pivot subtracts the
                    // squared length of row j to the left of the diagonal.
                    diagonal = matrix[column, column] - operations.DotProduct(column, matrix.Row(column), matrix.Row(column));
                    if (diagonal <= 0.0 || O(diagonal))
                    {
                        matrix[column, column] = diagonal;
                        info = column + 1;
                        return;
                    }
                    diagonal = Math.Sqrt(diagonal);
                    matrix[column, column] = diagonal;
                    if (column + 1 < order)
                    {
                        // For column j below the diagonal: subtract the finished block below-left
                        // times the finished part of row j, then divide by the new diagonal.
                        operations.MultiplyAndAddInPlace(TransposeOperation.None,
                            order - column - 1, column, -1.0,
                             matrix.From(column + 1, 0), matrix.Row(column), 1.0,
                             (ArraySlice<double>)matrix.ColumnFrom(column + 1, column));
                        operations.MultiplyInPlace(order - column - 1, 1.0 / diagonal, (ArraySlice<double>)matrix.ColumnFrom(column + 1, column));
                    }
                }
            }
        }


        /// <summary>
        /// Same reciprocal-condition loop as the band overload, but over a full matrix whose
        /// leading dimension is at least order. work is split at order and 2*order in the same way.
        /// The result is 1/estimate/norm, or 0 when norm is 0 or the scale test stops the loop
        /// early.
        /// </summary>
        public static void O(MatrixTriangle triangle, int order, Array2D<double> matrix,
            double norm, out double reciprocalCondition, Array1D<double> work, Array1D<int> indexWork, out int info)
        {
            reciprocalCondition = 0.0;
            info = 0;
            var upper = false;
            var normalize = MatrixNorm.OneNorm;

            int maxIndex = 0, action = 0;

            double estimate = 0.0, scale = 0.0, lowerScale = 0.0, upperScale = 0.0, smallNumber = 0.0;

            var state = new Array1D<int>(3);
            int stride = matrix.LeadingDimension;

            info = 0;


            upper = triangle == MatrixTriangle.Upper;
            if (!upper && triangle != MatrixTriangle.Lower)
            {
                info = -1;
            }
            else if (order < 0)
            {
                info = -2;
            }
            else if (stride < Math.Max(1, order))
            {
                info = -4;
            }
            else if (norm < 0.0)
            {
                info = -5;
            }

            if (info != 0)
            {
                ManagedLapack.EG("DPOCON", -info);
                return;
            }

            reciprocalCondition = 0.0;
            // order 0 yields 1.0; a zero norm returns with the 0 already set.
            if (order == 0)
            {
                reciprocalCondition = 1.0;
                return;
            }
            else if (norm == 0.0)
            {
                return;
            }

            smallNumber = O('S');

            action = 0;
            normalize = MatrixNorm.OneNorm;
            while (true)
            {
                O(order, work.From(order), work, indexWork, ref estimate, ref action, state);
                if (action == 0)
                {
                    break;
                }

                if (upper)
                {
                    O(MatrixTriangle.Upper, TransposeOperation.Transpose,
                        MatrixDiagonal.NonUnitDiagonal, normalize, order, matrix,
                        work, out lowerScale, work.From(2 * order), out info);
                    normalize = MatrixNorm.OneNorm;
                    O(MatrixTriangle.Upper, TransposeOperation.None,
                        MatrixDiagonal.NonUnitDiagonal, normalize, order, matrix,
                        work, out upperScale, work.From(2 * order), out info);
                }
                else
                {
                    O(MatrixTriangle.Lower, TransposeOperation.None,
                        MatrixDiagonal.NonUnitDiagonal, normalize, order, matrix,
                        work, out lowerScale, work.From(2 * order), out info);
                    normalize = MatrixNorm.OneNorm;
                    O(MatrixTriangle.Lower, TransposeOperation.Transpose,
                        MatrixDiagonal.NonUnitDiagonal, normalize, order, matrix,
                        work, out upperScale, work.From(2 * order), out info);
                }

                // The same scale test as the band overload: a product of 0, or one too small
                // against work's largest magnitude, ends with the result 0; otherwise scale and
                // work go to O.
                scale = lowerScale * upperScale;
                if (scale != 1.0)
                {
                    maxIndex = LinearAlgebraOperations.AbsoluteMaxIndex<double>(order, work.O);
                    if (scale < Math.Abs(work[maxIndex]) * smallNumber || scale == 0.0)
                    {
                        return;
                    }
                    O(order, scale, (ArraySlice<double>)work);
                }
            }

            if (estimate != 0.0)
            {
                reciprocalCondition = 1.0 / estimate / norm;
            }


        }

    }
}
