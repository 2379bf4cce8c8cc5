/*
 * Computes eigenvalues and eigenvectors of a real tridiagonal problem given by diagonal and
 * offDiagonal, by divide and conquer, and accumulates the results into complex eigenvector columns
 * with qSize rows; a separate panel step processes a block of columns of a Hermitian matrix. The
 * driver at the end splits the problem into small leaves, tears it at each split by adjusting the
 * diagonal, solves each leaf, and then merges adjacent pairs level by level. Each merge runs the
 * deflation step and then, for the columns that survive it, a complex-times-real matrix product.
 * The driver carves caller-supplied integer and real work arrays into fixed regions by offset, and
 * the merge calls share those regions. Pointer arrays, permutations and sort maps in those regions
 * all hold 1-based indices.
 */
using Extreme.Collections;
using Extreme.Mathematics;
using System;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal partial class SKB
    {
        /// <summary>
        /// Handles blockSize columns of the Hermitian matrix one at a time and writes, for each, a
        /// real offDiagonal entry, a tau factor and a column of work. The caller can then update
        /// the untouched part using the matrix columns and work columns together. Each column is
        /// corrected by every column already processed before Z is applied to it, so the columns
        /// must be handled in the order the loops use.
        /// </summary>
        public static void O(MatrixTriangle uplo, int order, int blockSize, Array2D<Complex<double>> matrix, Array1D<double> offDiagonal, Array1D<Complex<double>> tau, Array2D<Complex<double>> work)
        {
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.LinearAlgebra;
            Complex<double> zero = Complex<double>.Zero;
            Complex<double> one = Complex<double>.One;
            Complex<double> half = new Complex<double>(0.5, 0);
            int index = 0;
            int workIndex = 0;
            Complex<double> alpha = Complex<double>.Zero;
            int matrixStride = matrix.LeadingDimension;
            int workStride = work.LeadingDimension;
            if (order <= 0)
            {
                return;
            }
            // The uplo value 0 selects the upper-triangle branch, as its Hermitian product uses
            // MatrixTriangle.Upper; it walks the last blockSize columns from right to left.
            if (uplo == 0)
            {
                index = order - 1;
                while (index >= order - blockSize)
                {
                    // workIndex maps a matrix column to a work column: with order 10 and blockSize
                    // 3, columns 9, 8 and 7 use work columns 2, 1 and 0.
                    workIndex = index - order + blockSize;
                    // The rightmost column has no processed columns to its right, so its
                    // correction is skipped.
                    if (index + 1 < order)
                    {
                        // The diagonal entry is reset to its real part before and after the
                        // correction, because a Hermitian diagonal is real but the products can
                        // leave a rounding residue in the imaginary part.
                        matrix[index, index] = new Complex<double>((matrix[index, index]).Re);
                        {
                            // ftz is applied to the work row before the product and again after
                            // it, and the matrix row below gets the same bracketing; between those
                            // calls the row is the multiplier vector of the product.
                            ArraySlice<Complex<double>> with_1 = work.RowFrom(index, workIndex + 1);
                            ftz(order - index - 1, with_1);
                        }
                        // Subtracts from rows 0..index of column index the matrix columns to the
                        // right times the work row; the next product does the same with the roles
                        // of matrix and work swapped.
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, index + 1, order - index - 1, -one, matrix.From(0, index + 1), work.RowFrom(index, workIndex + 1), one, matrix.Column(index));
                        {
                            ArraySlice<Complex<double>> with_2 = work.RowFrom(index, workIndex + 1);
                            ftz(order - index - 1, with_2);
                        }
                        {
                            ArraySlice<Complex<double>> with_3 = matrix.RowFrom(index, index + 1);
                            ftz(order - index - 1, with_3);
                        }
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, index + 1, order - index - 1, -one, work.From(0, workIndex + 1), matrix.RowFrom(index, index + 1), one, matrix.Column(index));
                        {
                            ArraySlice<Complex<double>> with_4 = matrix.RowFrom(index, index + 1);
                            ftz(order - index - 1, with_4);
                        }
                        matrix[index, index] = new Complex<double>((matrix[index, index]).Re);
                    }
                    // Column 0 has no entries above the diagonal, so only columns with index of 1
                    // or more call Z.
                    if (index + 1 > 1)
                    {
                        // Z takes the entry just above the diagonal as alpha, together with the
                        // first index entries of the column. It returns tau[index-1] and an
                        // updated alpha, whose real part becomes the off-diagonal entry.
                        alpha = (matrix[index - 1, index]);
                        Z(index, ref alpha, matrix.Column(index), out tau.Values[tau.GetIndex(index - 1)]);
                        offDiagonal[index - 1] = (alpha).Re;
                        // Setting this entry to one makes rows 0..index-1 of the column the vector
                        // v used by every following product, and it is left as one.
                        matrix[index - 1, index] = one;
                        // The work column becomes the upper Hermitian part of the leading
                        // index-by-index block times v.
                        ops.HermitianMultiplyAndAddInPlace(MatrixTriangle.Upper, index, one, matrix, matrix.Column(index), zero, work.Column(workIndex));
                        // When processed columns exist to the right, these four products subtract
                        // matrix times (work-hermitian times v) and work times (matrix-hermitian
                        // times v). Rows index+1 onward of the work column hold the short
                        // intermediate vectors.
                        if (index + 1 < order)
                        {
                            ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, index, order - index - 1, one, work.From(0, workIndex + 1), matrix.Column(index), zero, work.ColumnFrom(index + 1, workIndex));
                            ops.MultiplyAndAddInPlace(TransposeOperation.None, index, order - index - 1, -one, matrix.From(0, index + 1), work.ColumnFrom(index + 1, workIndex), one, work.Column(workIndex));
                            ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, index, order - index - 1, one, matrix.From(0, index + 1), matrix.Column(index), zero, work.ColumnFrom(index + 1, workIndex));
                            ops.MultiplyAndAddInPlace(TransposeOperation.None, index, order - index - 1, -one, work.From(0, workIndex + 1), work.ColumnFrom(index + 1, workIndex), one, work.Column(workIndex));
                        }
                        // The column is scaled by tau, and alpha·v is then added with alpha = -1/2
                        // · tau · (conjugate dot product of the work column and v); for tau 2 and
                        // a dot product of 3, this adds -3·v.
                        ops.MultiplyInPlace(index, tau[index - 1], work.Column(workIndex));
                        alpha = -(Mathematics.Generic.ComplexDoubleOperations.Multiply(Mathematics.Generic.ComplexDoubleOperations.Multiply(half, tau[index - 1]), ops.ConjugateDotProduct(index, work.Column(workIndex), matrix.Column(index))));
                        ops.MultiplyAndAddInPlace(index, alpha, matrix.Column(index), work.Column(workIndex));
                    }
                    index = index - 1;
                }
            }
            else
            {
                // All other uplo values take the lower branch, which walks the first blockSize
                // columns left to right and pairs work column index with matrix column index.
                index = 0;
                while (index < blockSize)
                {
                    matrix[index, index] = new Complex<double>((matrix[index, index]).Re);
                    {
                        ArraySlice<Complex<double>> with_5 = work.Row(index);
                        ftz(index, with_5);
                    }
                    // Rows index..order-1 of the column lose the contribution of the index columns
                    // already processed; for index 0, both products have inner length zero and
                    // change nothing.
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, order - index, index, -one, matrix.From(index, 0), work.Row(index), one, matrix.ColumnFrom(index, index));
                    {
                        ArraySlice<Complex<double>> with_6 = work.Row(index);
                        ftz(index, with_6);
                    }
                    {
                        ArraySlice<Complex<double>> with_7 = matrix.Row(index);
                        ftz(index, with_7);
                    }
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, order - index, index, -one, work.From(index, 0), matrix.Row(index), one, matrix.ColumnFrom(index, index));
                    {
                        ArraySlice<Complex<double>> with_8 = matrix.Row(index);
                        ftz(index, with_8);
                    }
                    matrix[index, index] = new Complex<double>((matrix[index, index]).Re);
                    // For index order-1 there is no subdiagonal entry, so Z is not called.
                    if (index + 1 < order)
                    {
                        alpha = (matrix[index + 1, index]);
                        // The vector passed to Z starts two rows below the diagonal, clamped by
                        // Math.Min to the last row. With order 5, index 3 gives row 4 with length
                        // 1, while index 0 gives row 2 with length 4.
                        Z(order - index - 1, ref alpha, matrix.ColumnFrom(Math.Min(index + 3, order) - 1, index), out tau.Values[tau.GetIndex(index)]);
                        offDiagonal[index] = (alpha).Re;
                        matrix[index + 1, index] = one;
                        // Rows index+1 onward of work column index receive the lower Hermitian
                        // product of the trailing block with v. Rows 0..index-1 of that same
                        // column hold the short intermediate vectors of the next four products.
                        ops.HermitianMultiplyAndAddInPlace(MatrixTriangle.Lower, order - index - 1, one, matrix.From(index + 1, index + 1), matrix.ColumnFrom(index + 1, index), zero, work.ColumnFrom(index + 1, index));
                        ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, order - index - 1, index, one, work.From(index + 1, 0), matrix.ColumnFrom(index + 1, index), zero, work.Column(index));
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, order - index - 1, index, -one, matrix.From(index + 1, 0), work.Column(index), one, work.ColumnFrom(index + 1, index));
                        ops.MultiplyAndAddInPlace(TransposeOperation.ConjugateTranspose, order - index - 1, index, one, matrix.From(index + 1, 0), matrix.ColumnFrom(index + 1, index), zero, work.Column(index));
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, order - index - 1, index, -one, work.From(index + 1, 0), work.Column(index), one, work.ColumnFrom(index + 1, index));
                        ops.MultiplyInPlace(order - index - 1, tau[index], work.ColumnFrom(index + 1, index));
                        // Same correction as in the upper branch: alpha = -1/2 · tau · (conjugate
                        // dot product of w and v), then w gets alpha·v added.
                        alpha = -(Mathematics.Generic.ComplexDoubleOperations.Multiply(Mathematics.Generic.ComplexDoubleOperations.Multiply(half, tau[index]), ops.ConjugateDotProduct(order - index - 1, work.ColumnFrom(index + 1, index), matrix.ColumnFrom(index + 1, index))));
                        ops.MultiplyAndAddInPlace(order - index - 1, alpha, matrix.ColumnFrom(index + 1, index), work.ColumnFrom(index + 1, index));
                    }
                    index = index + 1;
                }
            }
        }

        /// <summary>
        /// Forms result = complexMatrix · realMatrix, with complexMatrix rows by columns and
        /// realMatrix columns by columns, by putting the real parts and the imaginary parts
        /// separately through a real matrix product. work needs 2·rows·columns entries: the first
        /// half holds the copied parts and the second half holds the product.
        /// </summary>
        public static void O(int rows, int columns, Array2D<Complex<double>> complexMatrix, Array2D<double> realMatrix, Array2D<Complex<double>> result, Array1D<double> work)
        {
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.LinearAlgebra;
            int row = 0;
            int column = 0;
            int offset = 0;
            int complexStride = complexMatrix.LeadingDimension;
            int realStride = realMatrix.LeadingDimension;
            int resultStride = result.LeadingDimension;
            // An empty shape returns before anything is written.
            if (rows == 0 || columns == 0)
            {
                return;
            }
            column = 0;
            while (column < columns)
            {
                Array1D<Complex<double>> realSource = complexMatrix.Column(column);
                row = 0;
                while (row < rows)
                {
                    // Column-major copy with stride rows: entry (row, column) goes to
                    // column·rows+row.
                    work[(column) * rows + row] = (realSource[row]).Re;
                    row = row + 1;
                }
                column = column + 1;
            }
            offset = rows * columns;
            // Factor 1 for the product and 0 for the existing target, so the second half of work
            // need not be cleared first.
            ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, rows, columns, columns, 1, work.AsArray2DFrom(0, rows), realMatrix, 0, work.AsArray2DFrom(offset, rows));
            column = 0;
            while (column < columns)
            {
                Array1D<Complex<double>> realTarget = result.Column(column);
                row = 0;
                while (row < rows)
                {
                    // This pass overwrites every entry of result, so result must not share storage
                    // with complexMatrix, whose imaginary parts the next pass still reads.
                    realTarget[row] = new Complex<double>(work[offset + (column) * rows + row]);
                    row = row + 1;
                }
                column = column + 1;
            }
            column = 0;
            while (column < columns)
            {
                Array1D<Complex<double>> imaginarySource = complexMatrix.Column(column);
                row = 0;
                while (row < rows)
                {
                    work[(column) * rows + row] = (imaginarySource[row]).Im;
                    row = row + 1;
                }
                column = column + 1;
            }
            ops.MultiplyAndAddInPlace(TransposeOperation.None, TransposeOperation.None, rows, columns, columns, 1, work.AsArray2DFrom(0, rows), realMatrix, 0, work.AsArray2DFrom(offset, rows));
            column = 0;
            while (column < columns)
            {
                Array1D<Complex<double>> imaginaryTarget = result.Column(column);
                row = 0;
                while (row < rows)
                {
                    // Keeps the real part from the first pass and takes the imaginary part from
                    // the second product.
                    imaginaryTarget[row] = new Complex<double>((imaginaryTarget[row]).Re, work[offset + (column) * rows + row]);
                    row = row + 1;
                }
                column = column + 1;
            }
        }

        /// <summary>
        /// Deflation step of one merge. It reorders the eigenvalues and update vector of two halves
        /// through the sortIndex map, then finds entries whose weight is negligible or whose
        /// eigenvalue nearly matches a neighbour's, removing the latter with plane rotations that
        /// it records and applies to eigenvectors. On return, the first rank entries of lambda and
        /// weights hold the kept problem, mergedVectors holds the reordered eigenvector columns,
        /// and eigenvalues holds the deflated values from position rank onward.
        /// </summary>
        public static void O(out int rank, int order, int qSize, Array2D<Complex<double>> eigenvectors, Array1D<double> eigenvalues, ref double rho, int cutPoint, Array1D<double> updateVector, Array1D<double> lambda, Array2D<Complex<double>> mergedVectors, Array1D<double> weights, Array1D<int> permutation, Array1D<int> sortIndex, Array1D<int> mergeIndex, Array1D<int> perm, out int givensCount, Array2D<int> givensColumns, Array2D<double> givensValues, out int info)
        {
            rank = 0;
            givensCount = 0;
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.LinearAlgebra;
            int j = 0;
            int maxZ = 0;
            int index = 0;
            int previous = 0;
            int maxD = 0;
            int source = 0;
            int deflatedIndex = 0;
            int firstSize = 0;
            int secondStart = 0;
            int secondSize = 0;
            double cosine = 0;
            double eps = 0;
            double sine = 0;
            double temp = 0;
            double tau = 0;
            double tolerance = 0;
            int qStride = eigenvectors.LeadingDimension;
            int mergedStride = mergedVectors.LeadingDimension;
            info = 0;
            // Argument errors are reported with the negated argument position and leave info
            // negative; order 0 then returns with nothing changed.
            if (order < 0)
            {
                info = -2;
            }
            else if (qSize < order)
            {
                info = -3;
            }
            else if (qStride < Math.Max(1, order))
            {
                info = -5;
            }
            else if (cutPoint < Math.Min(1, order) || cutPoint > order)
            {
                info = -8;
            }
            else if (mergedStride < Math.Max(1, order))
            {
                info = -12;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("ZLAED8", -info);
                return;
            }
            givensCount = 0;
            if (order == 0)
            {
                return;
            }
            firstSize = cutPoint;
            secondSize = order - firstSize;
            secondStart = firstSize;
            // For negative rho, the second half of updateVector is negated. rho then becomes
            // |2·rho| and every entry is scaled by 1/√2; for rho > 0, rho·z·zᵀ is unchanged, since
            // 2·rho·(z/√2)(z/√2)ᵀ = rho·z·zᵀ.
            if (rho < 0)
            {
                ops.MultiplyInPlace(secondSize, -1, updateVector.From(secondStart));
            }
            temp = 1 / Math.Sqrt(2);
            index = 0;
            while (index < order)
            {
                sortIndex[index] = index + 1;
                index = index + 1;
            }
            ops.MultiplyInPlace(order, temp, updateVector);
            rho = Math.Abs(2 * rho);
            // mergeIndex entries of the second half are local to it and are shifted to global
            // 1-based positions; with cutPoint 4, local 1 becomes 5.
            j = cutPoint;
            while (j < order)
            {
                mergeIndex[j] += cutPoint;
                j = j + 1;
            }
            j = 0;
            // lambda and weights are gathered in mergeIndex order, so position j holds eigenvalue
            // number mergeIndex[j].
            while (j < order)
            {
                lambda[j] = eigenvalues[(mergeIndex[j]) - 1];
                weights[j] = updateVector[(mergeIndex[j]) - 1];
                j = j + 1;
            }
            j = 0;
            index = cutPoint;
            // sortIndex, written by this call, then serves as a 1-based map from each new position
            // to a lambda position.
            O(firstSize, secondSize, lambda, 1, 1, sortIndex);
            j = 0;
            while (j < order)
            {
                eigenvalues[j] = lambda[(sortIndex[j]) - 1];
                updateVector[j] = weights[(sortIndex[j]) - 1];
                j = j + 1;
            }
            // maxZ and maxD locate the largest |z| and the largest |d| for the tolerance test.
            maxZ = ops.AbsoluteMaxIndex(order, updateVector);
            maxD = ops.AbsoluteMaxIndex(order, eigenvalues);
            eps = O("Epsilon");
            // tolerance = 8·eps·largest |eigenvalue|; for example, eps 1e-16 and a largest |d| of
            // 5 give 4e-15.
            tolerance = 8 * eps * Math.Abs(eigenvalues[maxD]);
            // If even the largest |z| times rho is within tolerance, every entry deflates: rank
            // stays 0, and the columns are copied in sorted order without any rotation.
            if (rho * Math.Abs(updateVector[maxZ]) <= tolerance)
            {
                rank = 0;
                index = 0;
                while (index < order)
                {
                    perm[index] = mergeIndex[(sortIndex[index]) - 1];
                    ops.Copy(qSize, eigenvectors.Column((perm[index]) - 1), mergedVectors.Column(index));
                    index = index + 1;
                }
                O(MatrixTriangle.Both, qSize, order, mergedVectors.From(0, 0), eigenvectors.From(0, 0));
                return;
            }
            rank = 0;
            // Deflated entries fill permutation from the back (order-1, order-2, and so on), while
            // kept entries fill it from the front through rank.
            deflatedIndex = order;
            bool allDeflated = false;
            index = 0;
            // Deflates leading entries with negligible z until the first significant one, which
            // becomes the candidate previous.
            while (index < order)
            {
                if (rho * Math.Abs(updateVector[index]) <= tolerance)
                {
                    deflatedIndex = deflatedIndex - 1;
                    permutation[deflatedIndex] = index + 1;
                    if (index + 1 == order)
                    {
                        allDeflated = true;
                        break;
                    }
                }
                else
                {
                    previous = index;
                    break;
                }
                index = index + 1;
            }
            if (!allDeflated)
            {
                // Compares each further significant entry with previous. A small |Δd·c·s| merges
                // the pair by a rotation and deflates previous; otherwise previous is kept. In
                // both cases index then becomes the new candidate.
                while (true)
                {
                    index = index + 1;
                    if (index + 1 > order)
                    {
                        break;
                    }
                    if (rho * Math.Abs(updateVector[index]) <= tolerance)
                    {
                        deflatedIndex = deflatedIndex - 1;
                        permutation[deflatedIndex] = index + 1;
                        continue;
                    }
                    sine = updateVector[previous];
                    cosine = updateVector[index];
                    // The value tau returned by Z(cosine, sine) divides both entries and replaces
                    // the z entry at index, while the z entry at previous is set to zero.
                    tau = Z(cosine, sine);
                    temp = eigenvalues[index] - eigenvalues[previous];
                    cosine = cosine / tau;
                    sine = -(sine / tau);
                    if (Math.Abs(temp * cosine * sine) <= tolerance)
                    {
                        updateVector[index] = tau;
                        updateVector[previous] = 0;
                        givensCount = givensCount + 1;
                        // Rotation columns are stored as global 1-based eigenvector columns, found
                        // through sortIndex and then mergeIndex, and the same rotation is applied
                        // right away to those columns of eigenvectors.
                        givensColumns[0, givensCount - 1] = mergeIndex[(sortIndex[previous]) - 1];
                        givensColumns[1, givensCount - 1] = mergeIndex[(sortIndex[index]) - 1];
                        givensValues[0, givensCount - 1] = cosine;
                        givensValues[1, givensCount - 1] = sine;
                        ops.Rotate(qSize, eigenvectors.Column((mergeIndex[(sortIndex[previous]) - 1]) - 1), eigenvectors.Column((mergeIndex[(sortIndex[index]) - 1]) - 1), cosine, sine);
                        // Both eigenvalues are replaced by the rotated diagonal:
                        // d_prev·c²+d_idx·s² and d_prev·s²+d_idx·c².
                        temp = eigenvalues[previous] * cosine * cosine + eigenvalues[index] * sine * sine;
                        eigenvalues[index] = eigenvalues[previous] * sine * sine + eigenvalues[index] * cosine * cosine;
                        eigenvalues[previous] = temp;
                        deflatedIndex = deflatedIndex - 1;
                        // Places previous at the front of the deflated tail, then moves it toward
                        // the end for as long as the next tail entry has a larger eigenvalue.
                        j = 0;
                        while (true)
                        {
                            if (!(deflatedIndex + j + 2 <= order && eigenvalues[previous] < eigenvalues[(permutation[deflatedIndex + j + 1]) - 1]))
                            {
                                permutation[deflatedIndex + j] = previous + 1;
                                break;
                            }
                            permutation[deflatedIndex + j] = permutation[deflatedIndex + j + 1];
                            permutation[deflatedIndex + j + 1] = previous + 1;
                            j = j + 1;
                        }
                        previous = index;
                    }
                    else
                    {
                        rank = rank + 1;
                        weights[rank - 1] = updateVector[previous];
                        lambda[rank - 1] = eigenvalues[previous];
                        permutation[rank - 1] = previous + 1;
                        previous = index;
                    }
                }
                // After the scan, the candidate still held in previous is kept, since nothing
                // follows it to merge with.
                rank = rank + 1;
                weights[rank - 1] = updateVector[previous];
                lambda[rank - 1] = eigenvalues[previous];
                permutation[rank - 1] = previous + 1;
            }
            index = 0;
            // Applies the final permutation: lambda takes the eigenvalues in kept-then-deflated
            // order, perm takes the global column numbers, and mergedVectors takes the matching
            // eigenvector columns.
            while (index < order)
            {
                source = (permutation[index]) - 1;
                lambda[index] = eigenvalues[source];
                perm[index] = mergeIndex[(sortIndex[source]) - 1];
                ops.Copy(qSize, eigenvectors.Column((perm[index]) - 1), mergedVectors.Column(index));
                index = index + 1;
            }
            // Deflated eigenvalues are copied back into eigenvalues from position rank on, and
            // their columns are passed to the next call.
            if (rank < order)
            {
                ops.Copy(order - rank, lambda.From(rank), eigenvalues.From(rank));
                O(MatrixTriangle.Both, qSize, order - rank, mergedVectors.From(0, rank), eigenvectors.From(0, rank));
            }
        }

        /// <summary>
        /// Merges two adjacent subproblems at level currentLevel of the split tree. It finds this
        /// merge's slot current in the pointer arrays, runs the deflation step, and records where
        /// the next slot's permutation, rotations and real block begin. For a nonzero rank, it
        /// rebuilds the first rank eigenvector columns with the complex-times-real product.
        /// </summary>
        public static void O(int order, int cutPoint, int qSize, int levels, int currentLevel, int currentProblem, Array1D<double> eigenvalues, Array2D<Complex<double>> eigenvectors, double rho, Array1D<int> sortIndex, Array1D<double> qStore, Array1D<int> qPointer, Array1D<int> permPointer, Array1D<int> perm, Array1D<int> givensPointer, Array2D<int> givensColumns, Array2D<double> givensValues, Array1D<Complex<double>> work, Array1D<double> realWork, Array1D<int> intWork, out int info)
        {
            info = 0;
            int current = 0;
            int index = 0;
            int lambdaOffset = 0;
            int sortOffset = 0;
            int permOffset = 0;
            int qOffset = 0;
            int weightOffset = 0;
            int zOffset = 0;
            int rank = 0;
            int remaining = 0;
            int pointer = 0;
            int qStride = eigenvectors.LeadingDimension;
            info = 0;
            if (order < 0)
            {
                info = -1;
            }
            else if (Math.Min(1, order) > cutPoint || order < cutPoint)
            {
                info = -2;
            }
            else if (qSize < order)
            {
                info = -3;
            }
            else if (qStride < Math.Max(1, order))
            {
                info = -9;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("ZLAED7", -info);
                return;
            }
            if (order == 0)
            {
                return;
            }
            // realWork holds z, lambda and weights, each order long, followed by the q area; for
            // order 8 these start at 0, 8, 16 and 24. In intWork the permutation area starts at
            // 3·8 = 24.
            zOffset = 0;
            lambdaOffset = zOffset + order;
            weightOffset = lambdaOffset + order;
            qOffset = weightOffset + order;
            sortOffset = 0;
            permOffset = sortOffset + order + 1 + order + order - 1;
            // Level 1 slots begin at 2^levels+1, and each earlier level adds 2^(levels-index-1).
            // With levels 3, levels 1, 2 and 3 start at 9, 13 and 15, and current = start +
            // currentProblem - 1.
            pointer = (int)(Elementary.Pow(2.0, levels)) + 1;
            index = 0;
            while (index <= currentLevel - 2)
            {
                pointer = pointer + (int)(Elementary.Pow(2.0, levels - index - 1));
                index = index + 1;
            }
            current = pointer + currentProblem - 1;
            O(order, levels, currentLevel, currentProblem, permPointer, perm, givensPointer, givensColumns, givensValues, qStore, qPointer, realWork.From(zOffset), realWork.From(zOffset + order), out info);
            // At the deepest level, the slot's three pointers are reset to 1, so this merge writes
            // from the start of each store.
            if (currentLevel == levels)
            {
                qPointer[current] = 1;
                permPointer[current] = 1;
                givensPointer[current] = 1;
            }
            int mergeOrder = order;
            int mergeQSize = qSize;
            Array2D<Complex<double>> mergeVectors = eigenvectors;
            Array1D<double> mergeValues = eigenvalues;
            int mergeCut = cutPoint;
            Array1D<double> mergeZ = realWork.From(zOffset);
            Array1D<double> mergeLambda = realWork.From(lambdaOffset);
            Array2D<Complex<double>> mergeWork = ((work.AsArray2DFrom(0, qSize)));
            Array1D<double> mergeWeights = realWork.From(weightOffset);
            Array1D<int> mergePermutation = intWork.From(permOffset);
            Array1D<int> mergeSort = intWork.From(sortOffset);
            Array1D<int> mergeIndex = sortIndex;
            // perm and the rotation arrays are sliced at the 1-based pointers of slot current.
            Array1D<int> mergePerm = perm.From((permPointer[current]) - 1);
            // mergeGivensCount aliases givensPointer[current+1], so the rotation count from the
            // deflation step lands there. The next lines turn it into a 1-based start pointer:
            // start 5 with 3 rotations gives 8.
            ref int mergeGivensCount = ref givensPointer.Values[givensPointer.GetIndex(current + 1)];
            O(out rank, mergeOrder, mergeQSize, mergeVectors, mergeValues, ref rho, mergeCut, mergeZ, mergeLambda, mergeWork, mergeWeights, mergePermutation, mergeSort, mergeIndex, mergePerm, out mergeGivensCount, givensColumns.From(0, (givensPointer[current]) - 1), givensValues.From(0, (givensPointer[current]) - 1), out info);
            permPointer[current + 1] = permPointer[current] + order;
            givensPointer[current + 1] = givensPointer[current + 1] + givensPointer[current];
            if (rank != 0)
            {
                // This call receives the real rank-by-rank block at qPointer[current]. The product
                // then replaces the first rank columns of eigenvectors with the complex work
                // columns times that block, using realWork from qOffset as 2·qSize·rank scratch.
                O(rank, 1, rank, order, eigenvalues, ((realWork.AsArray2DFrom(qOffset, rank))), rho, realWork.From(lambdaOffset), realWork.From(weightOffset), ((qStore.AsArray2DFrom((qPointer[current]) - 1, rank))), out info);
                O(qSize, rank, ((work.AsArray2DFrom(0, qSize))), ((qStore.AsArray2DFrom((qPointer[current]) - 1, rank))), eigenvectors, realWork.From(qOffset));
                // qPointer advances by rank² for the block just used; this happens before info is
                // checked.
                qPointer[current + 1] = qPointer[current] + (int)(Elementary.Pow(rank, 2));
                if (info != 0)
                {
                    return;
                }
                int firstCount = rank;
                remaining = order - rank;
                O(firstCount, remaining, eigenvalues, 1, -1, sortIndex);
            }
            else
            {
                // With rank 0, no block is stored and sortIndex becomes the identity 1..order.
                qPointer[current + 1] = qPointer[current];
                index = 0;
                while (index < order)
                {
                    sortIndex[index] = index + 1;
                    index = index + 1;
                }
            }
        }

        /// <summary>
        /// Driver that checks the arguments, then splits the problem into leaves no larger than
        /// smallSize and tears the tridiagonal at each split. It solves and stores each leaf,
        /// merges pairs level by level until one problem remains, and finally reorders by the sort
        /// map. On success, diagonal holds the eigenvalues and eigenvectors the matching columns; a
        /// positive info encodes the failing subproblem.
        /// </summary>
        public static void O(int qSize, int order, Array1D<double> diagonal, Array1D<double> offDiagonal, Array2D<Complex<double>> eigenvectors, Array2D<Complex<double>> qStore, int qStoreStride, Array1D<double> realWork, Array1D<int> intWork, out int info)
        {
            info = 0;
            LinearAlgebraOperations<double> ops = CoreImplementations<double>.LinearAlgebra;
            int currentLevel = 0;
            int currentProblem = 0;
            int current = 0;
            int index = 0;
            int givensColumnOffset = 0;
            int givensValueOffset = 0;
            int givensPointerOffset = 0;
            int sortOffset = 0;
            int permOffset = 0;
            int permPointerOffset = 0;
            int storeOffset = 0;
            int storePointerOffset = 0;
            int workOffset = 0;
            int j = 0;
            int position = 0;
            int levelCount = 0;
            int storeIndex = 0;
            int size = 0;
            int cutPoint = 0;
            int smallSize = 0;
            int previousIndex = 0;
            int lastProblem = 0;
            int lastPair = 0;
            int start = 0;
            int problemCount = 0;
            int treeLevels = 0;
            int eigenvectorsStride = eigenvectors.LeadingDimension;
            info = 0;
            if (qSize < Math.Max(0, order))
            {
                info = -1;
            }
            else if (order < 0)
            {
                info = -2;
            }
            else if (eigenvectorsStride < Math.Max(1, order))
            {
                info = -6;
            }
            else if (qStoreStride < Math.Max(1, order))
            {
                info = -8;
            }
            if (info != 0)
            {
                ManagedLapack.ReportError("ZLAED0", -info);
                return;
            }
            if (order == 0)
            {
                return;
            }
            // smallSize, returned by AB, is the size above which a piece is split again; only the
            // last entry is tested because it holds the largest size.
            smallSize = AB(9, "ZLAED0", " ", 0, 0, 0, 0);
            intWork[0] = order;
            problemCount = 0;
            treeLevels = 0;
            // Splits every size in place, working from the back: entry j becomes floor(n/2) at 2j
            // and ceil(n/2) at 2j+1, so the smaller half comes first. Order 100 with smallSize 25
            // gives [50,50], then [25,25,25,25], with treeLevels 2 and problemCount 3.
            while (intWork[problemCount] > smallSize)
            {
                j = problemCount;
                while (j >= 0)
                {
                    intWork[2 * (j + 1) - 1] = (intWork[j] + 1) / 2;
                    intWork[2 * (j + 1) - 2] = intWork[j] / 2;
                    j = j - 1;
                }
                treeLevels = treeLevels + 1;
                problemCount = 2 * (problemCount + 1) - 1;
            }
            // Prefix sums turn sizes into end offsets, so [25,25,25,25] becomes [25,50,75,100] and
            // intWork[i] is both the end of leaf i and the start of leaf i+1.
            j = 1;
            while (j <= problemCount)
            {
                intWork[j] += intWork[j - 1];
                j = j + 1;
            }
            lastProblem = problemCount;
            index = 0;
            // Tears the matrix at each boundary by subtracting |e| from both neighbouring diagonal
            // entries: at start 25, d[24] and d[25] each lose |e[24]|. The same e is passed as rho
            // when those two sides are merged.
            while (index < lastProblem)
            {
                start = intWork[index];
                previousIndex = start - 1;
                diagonal[previousIndex] = diagonal[previousIndex] - Math.Abs(offDiagonal[previousIndex]);
                diagonal[start] = diagonal[start] - Math.Abs(offDiagonal[previousIndex]);
                index = index + 1;
            }
            // intWork regions, in order: sort map, permutation pointers, permutations, store
            // pointers, rotation pointers and rotation columns. realWork regions, in order:
            // rotation values, real blocks (order²+1) and scratch.
            sortOffset = 4 * order + 3;
            // levelCount is log2(order) rounded up, with the checks absorbing rounding in the
            // logarithm; order 100 gives 6, then 7.
            levelCount = (int)((Math.Log(order)) / (Math.Log(2)));
            if ((int)(Elementary.Pow(2.0, levelCount)) < order)
            {
                levelCount = levelCount + 1;
            }
            if ((int)(Elementary.Pow(2.0, levelCount)) < order)
            {
                levelCount = levelCount + 1;
            }
            permPointerOffset = sortOffset + order;
            permOffset = permPointerOffset + order * levelCount;
            storePointerOffset = permOffset + order * levelCount;
            givensPointerOffset = storePointerOffset + order + 2;
            givensColumnOffset = givensPointerOffset + order * levelCount;
            givensValueOffset = 0;
            storeOffset = givensValueOffset + 2 * order * levelCount;
            workOffset = storeOffset + (int)(Elementary.Pow(order, 2)) + 1;
            // Pointer slots 0..problemCount+1 start at 1, the 1-based start of each store.
            index = -1;
            while (index <= problemCount)
            {
                intWork[permPointerOffset + index + 1] = 1;
                intWork[givensPointerOffset + index + 1] = 1;
                index = index + 1;
            }
            intWork[storePointerOffset] = 1;
            current = 0;
            index = -1;
            // Solves each leaf: Z gets the leaf's part of diagonal and offDiagonal plus the next
            // free size-by-size real block. The product then writes eigenvectors(:, start..) times
            // that block into qStore(:, start..).
            while (index < lastProblem)
            {
                if (index + 1 == 0)
                {
                    start = 0;
                    size = intWork[0];
                }
                else
                {
                    start = intWork[index];
                    size = intWork[index + 1] - intWork[index];
                }
                storeIndex = storeOffset + intWork[storePointerOffset + current] - 1;
                Z('I', size, diagonal.From(start), offDiagonal.From(start), realWork.AsArray2DFrom(storeIndex, size), realWork, out info);
                O(qSize, size, eigenvectors.From(0, start), realWork.AsArray2DFrom(storeIndex, size), qStore.From(0, start), realWork.From(workOffset));
                // The store pointer for the next leaf advances by size².
                intWork[storePointerOffset + current + 1] = intWork[storePointerOffset + current] + (int)(Elementary.Pow(size, 2));
                current = current + 1;
                if (info > 0)
                {
                    // A positive info from Z is recoded as (start+1)·(order+1)+start+size; for
                    // start 25, size 25 and order 100 that gives 2676.
                    info = (start + 1) * (order + 1) + start + size;
                    return;
                }
                // Each leaf's sort map starts as its local 1..size; the merges later shift and
                // combine these maps.
                position = 1;
                j = start;
                while (j < intWork[index + 1])
                {
                    intWork[sortOffset + j] = position;
                    position = position + 1;
                    j = j + 1;
                }
                index = index + 1;
            }
            currentLevel = 1;
            // Each pass merges adjacent pairs, with cutPoint at the left part's size. size/2
            // equals that size because every split put the floor half first: size 25 split as 12 +
            // 13.
            while (problemCount + 1 > 1)
            {
                lastPair = problemCount + -1;
                index = -1;
                while (index < lastPair)
                {
                    if (index + 1 == 0)
                    {
                        start = 0;
                        size = intWork[1];
                        cutPoint = intWork[0];
                        currentProblem = 0;
                    }
                    else
                    {
                        start = intWork[index];
                        size = intWork[index + 2] - intWork[index];
                        cutPoint = size / 2;
                        currentProblem = currentProblem + 1;
                    }
                    // The merge receives qStore as its complex eigenvectors, the torn coupling e
                    // as rho, eigenvectors from column start as complex scratch, and intWork after
                    // the boundary entries as integer scratch.
                    O(size, cutPoint, qSize, treeLevels, currentLevel, currentProblem, diagonal.From(start), qStore.From(0, start), offDiagonal[start + cutPoint - 1], intWork.From(sortOffset + start), realWork.From(storeOffset), intWork.From(storePointerOffset), intWork.From(permPointerOffset), intWork.From(permOffset), intWork.From(givensPointerOffset), intWork.AsArray2DFrom(givensColumnOffset, 2), realWork.AsArray2DFrom(givensValueOffset, 2), eigenvectors.Column(start), realWork.From(workOffset), intWork.From(problemCount + 1), out info);
                    if (info > 0)
                    {
                        info = (start + 1) * (order + 1) + start + size;
                        return;
                    }
                    // Compacts the end offsets so that entry (index+1)/2 describes the merged
                    // problem.
                    intWork[(index + 1) / 2] = intWork[index + 2];
                    index = index + 2;
                }
                // problemCount+1 halves at each level, so 3 becomes 1 and then 0, which ends the
                // loop.
                problemCount = (problemCount + 1) / 2 - 1;
                currentLevel = currentLevel + 1;
            }
            index = 0;
            // Final reorder by the merged sort map; eigenvalues are staged in realWork because
            // diagonal is still being read through the map.
            while (index < order)
            {
                j = (intWork[sortOffset + index]) - 1;
                realWork[index] = diagonal[j];
                {
                    ArraySlice<Complex<double>> with_1 = qStore.Column(j);
                    ops.Copy(qSize, with_1, eigenvectors.Column(index));
                }
                index = index + 1;
            }
            ops.Copy(order, realWork, diagonal);
        }
    }
}
