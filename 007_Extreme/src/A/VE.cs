/*
 * Applies a block of complex reflectors, held as vectors in reflectors with the triangular factor
 * in factor, to matrix in place, from the left or the right, using work as scratch. The single
 * method O branches on storage ('C' for vectors in columns, 'R' for vectors in rows), on direction
 * ('F', or anything else for the backward layout) and on side. Every branch runs the same pipeline
 * in the same order. It gathers part of matrix into work and multiplies work by the triangular
 * block of the vectors. It adds the product with their rectangular block, then multiplies by the
 * factor. It subtracts the rectangular block times work from matrix, multiplies work by the
 * conjugate transpose of the triangular block, and finally subtracts work from the leading or
 * trailing count rows or columns of matrix.
 */
namespace A {
using System;

internal partial class VE<T0>
{
    /// <summary>
    /// On the right side the steps give matrix := matrix·(I − V·op(T)·V^H), where V is the vector
    /// matrix with a unit diagonal and T is factor transformed as transpose says. On the left side
    /// the same steps act on rows of matrix gathered into work, with the opposite transpose of
    /// factor. A storage other than 'C' or 'R', or a side other than Left or Right, leaves matrix
    /// unchanged. Any direction other than 'F' takes the backward branches.
    /// </summary>
    public static void O(Extreme.Mathematics.MatrixOperationSide side, Extreme.Mathematics.TransposeOperation transpose, char direction, char storage, int rows, int columns, int count, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> reflectors, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> factor, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> matrix, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> work)
    {
        // Every triangular product below overwrites work. Every accumulating product adds into its
        // last argument with a scale of One, so the order of the calls matters.
        Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<T0> linearAlgebra = Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra;
        // On the left side work is filled from rows of matrix and later subtracted back
        // conjugated. The factor must therefore enter there with the transpose opposite to the one
        // requested: None becomes ConjugateTranspose, and any other value becomes None.
        Extreme.Mathematics.TransposeOperation oppositeTranspose = Extreme.Mathematics.TransposeOperation.None;
        int i = 0;
        int j = 0;
        int vectorLength = 0;
        int activeLength = 0;
        int reflectorsStride = reflectors.LeadingDimension;
        int factorStride = factor.LeadingDimension;
        int matrixStride = matrix.LeadingDimension;
        int workStride = work.LeadingDimension;
        // Empty or negative dimensions return before any array is read or written, so matrix and
        // work stay as they were.
        if (rows <= 0 || columns <= 0)
        {
            return;
        }
        if (transpose == Extreme.Mathematics.TransposeOperation.None)
        {
            oppositeTranspose = Extreme.Mathematics.TransposeOperation.ConjugateTranspose;
        }
        else
        {
            oppositeTranspose = Extreme.Mathematics.TransposeOperation.None;
        }
        // Column storage keeps each reflector in a column of reflectors. Its count-by-count
        // triangular block lies at the top (forward) or bottom (backward), and the rectangular
        // block lies below or above it.
        if (storage == 'C')
        {
            // In the forward order the unit triangle holds the first count entries of the vectors.
            // The leading count rows or columns of matrix are therefore updated through it, and
            // the rest through the rectangular block.
            if (direction == 'F')
            {
                if (side == Extreme.Mathematics.MatrixOperationSide.Left)
                {
                    // Max keeps vectorLength at least count, so every vectorLength - count below
                    // is zero or more. It starts from the value VE<T0>.O returns for rows, count
                    // and reflectors, and bounds how many rows of reflectors and matrix take part.
                    vectorLength = System.Math.Max(count, VE<T0>.O(rows, count, reflectors));
                    // activeLength is the value VE<T0>.V gives for the first vectorLength rows and
                    // all columns of matrix. It sets how many columns of matrix change, and so how
                    // many rows of work are used.
                    activeLength = VE<T0>.V(vectorLength, columns, matrix);
                    // Row j of matrix, cut to activeLength entries, becomes column j of work, so
                    // work holds the leading count rows in transposed layout. VE<T0>.O is applied
                    // to each column before any product.
                    for (j = 0; j < count; j++)
                    {
                        linearAlgebra.Copy(activeLength, matrix.Row(j), (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work.Column(j));
                        VE<T0>.O(activeLength, (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work.Column(j));
                    }
                    // work := work·V1, with V1 the unit lower triangle in the top count rows of
                    // reflectors. The diagonal and the strictly upper part of that block are not
                    // read.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors, work);
                    if (vectorLength > count)
                    {
                        // Adds matrix(count.., :)^H·reflectors(count.., :) with inner dimension
                        // vectorLength - count. For example, with count=2 and vectorLength=5, rows
                        // 2, 3 and 4 take part and later rows are ignored.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.TransposeOperation.None, activeLength, count, vectorLength - count, Extreme.Mathematics.Complex<T0>.One, matrix.From(count, 0), reflectors.From(count, 0), Extreme.Mathematics.Complex<T0>.One, work);
                    }
                    // Multiplying by the upper triangular factor with oppositeTranspose turns work
                    // into the coefficients the vectors will subtract. The factor's diagonal is
                    // used as stored.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Upper, oppositeTranspose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, factor, work);
                    if (rows > count)
                    {
                        // matrix rows count to vectorLength - 1 lose reflectors(count..,
                        // :)·work^H. This must come before the next call, because that call
                        // overwrites work with a value only the leading block needs.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, vectorLength - count, activeLength, count, Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One), reflectors.From(count, 0), work, Extreme.Mathematics.Complex<T0>.One, matrix.From(count, 0));
                    }
                    // work := work·V1^H, the share of the update that belongs to the leading count
                    // rows.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors, work);
                    for (j = 0; j < count; j++)
                    {
                        Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>> matrixRow = matrix.Row(j);
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> workColumn = work.Column(j);
                        for (i = 0; i < activeLength; i++)
                        {
                            // Row j of matrix loses the conjugate of work column j, which undoes
                            // the transposed layout used at the gather step. Only the first
                            // activeLength entries of each row change.
                            matrixRow[i] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract(matrixRow[i], Extreme.Mathematics.Complex<T0>.Conjugate(workColumn[i]));
                        }
                    }
                }
                else if (side == Extreme.Mathematics.MatrixOperationSide.Right)
                {
                    // On the right side the vectors act along the columns of matrix, so
                    // vectorLength is taken from VE<T0>.O with columns. Max again keeps it at
                    // least count.
                    vectorLength = System.Math.Max(count, VE<T0>.O(columns, count, reflectors));
                    // activeLength is the value VE<T0>.O gives for rows and the first vectorLength
                    // columns of matrix, and bounds how many rows of matrix change.
                    activeLength = VE<T0>.O(rows, vectorLength, matrix);
                    // work receives the leading count columns of matrix, cut to activeLength rows.
                    // No extra step follows, because the product with V is taken directly on the
                    // right.
                    for (j = 0; j < count; j++)
                    {
                        linearAlgebra.Copy(activeLength, (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)matrix.Column(j), (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work.Column(j));
                    }
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors, work);
                    if (vectorLength > count)
                    {
                        // Adds C2·V2, where C2 is columns count to vectorLength - 1 of matrix and
                        // V2 is rows count onward of reflectors, giving work = C·V.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, activeLength, count, vectorLength - count, Extreme.Mathematics.Complex<T0>.One, matrix.From(0, count), reflectors.From(count, 0), Extreme.Mathematics.Complex<T0>.One, work);
                    }
                    // On the right side the factor enters with transpose as given, giving work =
                    // C·V·op(T).
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Upper, transpose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, factor, work);
                    if (vectorLength > count)
                    {
                        // C2 -= work·V2^H, done while work still holds C·V·op(T). For example,
                        // with columns=7, count=3 and vectorLength=5, columns 3 and 4 change and
                        // columns 5 and 6 are not touched.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, activeLength, vectorLength - count, count, Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One), work, reflectors.From(count, 0), Extreme.Mathematics.Complex<T0>.One, matrix.From(0, count));
                    }
                    // work := work·V1^H, the share of V^H that belongs to the leading count
                    // columns.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors, work);
                    for (j = 0; j < count; j++)
                    {
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> matrixColumn = matrix.Column(j);
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> workColumn = work.Column(j);
                        for (i = 0; i < activeLength; i++)
                        {
                            // The leading count columns lose work without conjugation, completing
                            // C := C − C·V·op(T)·V^H over activeLength rows.
                            matrixColumn[i] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract(matrixColumn[i], workColumn[i]);
                        }
                    }
                }
            }
            else
            {
                // In the backward column layout the unit triangle is upper and sits in the last
                // count rows of reflectors. The update targets the trailing count rows or columns
                // of matrix, and the rectangular block is the first rows - count (or columns -
                // count) rows of reflectors.
                if (side == Extreme.Mathematics.MatrixOperationSide.Left)
                {
                    // There is no vectorLength here: activeLength comes from VE<T0>.V over all
                    // rows and columns of matrix.
                    activeLength = VE<T0>.V(rows, columns, matrix);
                    for (j = 0; j < count; j++)
                    {
                        // For example, with rows=6 and count=2, matrix rows 4 and 5 go into work
                        // columns 0 and 1, each then passed to VE<T0>.O.
                        linearAlgebra.Copy(activeLength, matrix.Row(rows - count + j), (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work.Column(j));
                        VE<T0>.O(activeLength, (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work.Column(j));
                    }
                    // work := work·V2, with V2 the unit upper triangle starting at row rows -
                    // count of reflectors.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors.From(rows - count, 0), work);
                    if (rows > count)
                    {
                        // The inner dimension rows - count limits this product to the first rows -
                        // count rows of both matrix and reflectors, so the triangle rows are not
                        // counted twice.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.TransposeOperation.None, activeLength, count, rows - count, Extreme.Mathematics.Complex<T0>.One, matrix, reflectors, Extreme.Mathematics.Complex<T0>.One, work);
                    }
                    // The backward factor is lower triangular and, on the left side, still takes
                    // oppositeTranspose.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, oppositeTranspose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, factor, work);
                    if (rows > count)
                    {
                        // The first rows - count rows of matrix lose reflectors·work^H, which must
                        // happen before work is overwritten.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, rows - count, activeLength, count, Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One), reflectors, work, Extreme.Mathematics.Complex<T0>.One, matrix);
                    }
                    // work := work·V2^H, using the same trailing upper triangle.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors.From(rows - count, 0), work);
                    for (j = 0; j < count; j++)
                    {
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> workColumn = work.Column(j);
                        for (i = 0; i < activeLength; i++)
                        {
                            // Row rows - count + j loses the conjugate of work column j; with
                            // rows=6 and count=2 that is rows 4 and 5.
                            matrix[rows - count + j, i] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract(matrix[rows - count + j, i], Extreme.Mathematics.Complex<T0>.Conjugate(workColumn[i]));
                        }
                    }
                }
                else if (side == Extreme.Mathematics.MatrixOperationSide.Right)
                {
                    // On the right side activeLength comes from VE<T0>.O over all rows and columns
                    // of matrix.
                    activeLength = VE<T0>.O(rows, columns, matrix);
                    for (j = 0; j < count; j++)
                    {
                        // For example, with columns=6 and count=2, matrix columns 4 and 5 are
                        // copied into work columns 0 and 1.
                        linearAlgebra.Copy(activeLength, (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)matrix.Column(columns - count + j), (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work.Column(j));
                    }
                    // The unit upper triangle begins at row columns - count of reflectors; in that
                    // example it covers rows 4 and 5.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors.From(columns - count, 0), work);
                    if (columns > count)
                    {
                        // Adds the first columns - count columns of matrix times the first columns
                        // - count rows of reflectors.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, activeLength, count, columns - count, Extreme.Mathematics.Complex<T0>.One, matrix, reflectors, Extreme.Mathematics.Complex<T0>.One, work);
                    }
                    // The lower triangular factor takes transpose as given, as in the forward
                    // right branch.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, transpose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, factor, work);
                    if (columns > count)
                    {
                        // The first columns - count columns of matrix lose work·reflectors^H
                        // before work is reused.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, activeLength, columns - count, count, Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One), work, reflectors, Extreme.Mathematics.Complex<T0>.One, matrix);
                    }
                    // work := work·V2^H, using the trailing upper triangle again.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors.From(columns - count, 0), work);
                    for (j = 0; j < count; j++)
                    {
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> workColumn = work.Column(j);
                        for (i = 0; i < activeLength; i++)
                        {
                            // Column columns - count + j loses work column j without conjugation.
                            matrix[i, columns - count + j] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract(matrix[i, columns - count + j], workColumn[i]);
                        }
                    }
                }
            }
        }
        else if (storage == 'R')
        {
            // Row storage keeps each reflector in a row of reflectors, so V is the conjugate
            // transpose of the stored block. Forward now uses the upper triangle and backward the
            // lower one. Each product with reflectors flips between None and ConjugateTranspose
            // relative to the matching column-storage call.
            if (direction == 'F')
            {
                if (side == Extreme.Mathematics.MatrixOperationSide.Left)
                {
                    // vectorLength comes from VE<T0>.V over count rows and rows columns of
                    // reflectors, because the vectors run along rows. Max keeps it at least count.
                    vectorLength = System.Math.Max(count, VE<T0>.V(count, rows, reflectors));
                    // As in column storage, activeLength bounds how many columns of matrix change.
                    activeLength = VE<T0>.V(vectorLength, columns, matrix);
                    for (j = 0; j < count; j++)
                    {
                        linearAlgebra.Copy(activeLength, matrix.Row(j), (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work.Column(j));
                        VE<T0>.O(activeLength, (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work.Column(j));
                    }
                    // work := work·V1, where V1 is the conjugate transpose of the unit upper
                    // triangle in the first count columns of reflectors.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors, work);
                    if (vectorLength > count)
                    {
                        // The rectangular block is columns count onward of reflectors, so it
                        // enters conjugate-transposed alongside the transposed rows of matrix.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, activeLength, count, vectorLength - count, Extreme.Mathematics.Complex<T0>.One, matrix.From(count, 0), reflectors.From(0, count), Extreme.Mathematics.Complex<T0>.One, work);
                    }
                    // The factor is upper triangular with oppositeTranspose, as in the forward
                    // column branch.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Upper, oppositeTranspose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, factor, work);
                    if (vectorLength > count)
                    {
                        // matrix rows count to vectorLength - 1 lose (rectangular block)^H·work^H.
                        // The call is skipped when that block is empty.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, vectorLength - count, activeLength, count, Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One), reflectors.From(0, count), work, Extreme.Mathematics.Complex<T0>.One, matrix.From(count, 0));
                    }
                    // work := work·V1^H, which for row-stored vectors is the stored upper triangle
                    // with no transpose.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors, work);
                    for (j = 0; j < count; j++)
                    {
                        Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>> matrixRow = matrix.Row(j);
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> workColumn = work.Column(j);
                        for (i = 0; i < activeLength; i++)
                        {
                            // The leading count rows lose conjugated work, exactly as in column
                            // storage.
                            matrixRow[i] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract(matrixRow[i], Extreme.Mathematics.Complex<T0>.Conjugate(workColumn[i]));
                        }
                    }
                }
                else if (side == Extreme.Mathematics.MatrixOperationSide.Right)
                {
                    // On the right side vectorLength comes from VE<T0>.V with columns, and
                    // activeLength then bounds the rows of matrix that change.
                    vectorLength = System.Math.Max(count, VE<T0>.V(count, columns, reflectors));
                    activeLength = VE<T0>.O(rows, vectorLength, matrix);
                    for (j = 0; j < count; j++)
                    {
                        linearAlgebra.Copy(activeLength, (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)matrix.Column(j), (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work.Column(j));
                    }
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors, work);
                    if (vectorLength > count)
                    {
                        // Adds C2·reflectors(:, count..)^H, the rectangular columns read as
                        // vectors.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, activeLength, count, vectorLength - count, Extreme.Mathematics.Complex<T0>.One, matrix.From(0, count), reflectors.From(0, count), Extreme.Mathematics.Complex<T0>.One, work);
                    }
                    // The factor takes transpose as given, as on every right-side branch.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Upper, transpose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, factor, work);
                    if (vectorLength > count)
                    {
                        // C2 -= work·reflectors(:, count..) with no transpose, because V^H of
                        // row-stored vectors is the stored block itself.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, activeLength, vectorLength - count, count, Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One), work, reflectors.From(0, count), Extreme.Mathematics.Complex<T0>.One, matrix.From(0, count));
                    }
                    // work := work·V1^H, which here is the stored upper triangle with no
                    // transpose.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors, work);
                    for (j = 0; j < count; j++)
                    {
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> matrixColumn = matrix.Column(j);
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> workColumn = work.Column(j);
                        for (i = 0; i < activeLength; i++)
                        {
                            // The leading count columns lose work, finishing the right-side update
                            // over activeLength rows.
                            matrixColumn[i] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract(matrixColumn[i], workColumn[i]);
                        }
                    }
                }
            }
            else
            {
                // In backward row storage the unit lower triangle sits in the last count columns
                // of reflectors: at column rows - count on the left side and columns - count on
                // the right side.
                if (side == Extreme.Mathematics.MatrixOperationSide.Left)
                {
                    // activeLength covers the whole matrix, as in the backward column branch.
                    activeLength = VE<T0>.V(rows, columns, matrix);
                    for (j = 0; j < count; j++)
                    {
                        // The trailing count rows of matrix go into work and through VE<T0>.O,
                        // mirroring the backward column gather.
                        linearAlgebra.Copy(activeLength, matrix.Row(rows - count + j), (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work.Column(j));
                        VE<T0>.O(activeLength, (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work.Column(j));
                    }
                    // work := work·V2, with V2 the conjugate transpose of the unit lower triangle
                    // starting at column rows - count.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors.From(0, rows - count), work);
                    if (rows > count)
                    {
                        // Adds matrix(0..rows-count-1, :)^H times the first rows - count columns
                        // of reflectors, conjugate-transposed.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, activeLength, count, rows - count, Extreme.Mathematics.Complex<T0>.One, matrix, reflectors, Extreme.Mathematics.Complex<T0>.One, work);
                    }
                    // The lower triangular factor takes oppositeTranspose on this left branch.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, oppositeTranspose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, factor, work);
                    if (rows > count)
                    {
                        // The first rows - count rows of matrix lose (rectangular block)^H·work^H
                        // while work still holds the factored coefficients.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, rows - count, activeLength, count, Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One), reflectors, work, Extreme.Mathematics.Complex<T0>.One, matrix);
                    }
                    // work := work·V2^H, which is the stored lower triangle with no transpose.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors.From(0, rows - count), work);
                    for (j = 0; j < count; j++)
                    {
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> workColumn = work.Column(j);
                        for (i = 0; i < activeLength; i++)
                        {
                            // The trailing rows lose conjugated work, matching the gather step.
                            matrix[rows - count + j, i] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract(matrix[rows - count + j, i], Extreme.Mathematics.Complex<T0>.Conjugate(workColumn[i]));
                        }
                    }
                }
                else if (side == Extreme.Mathematics.MatrixOperationSide.Right)
                {
                    // On the right side activeLength again spans all rows and columns of matrix.
                    activeLength = VE<T0>.O(rows, columns, matrix);
                    for (j = 0; j < count; j++)
                    {
                        // The trailing count columns of matrix become the columns of work.
                        linearAlgebra.Copy(activeLength, (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)matrix.Column(columns - count + j), (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)work.Column(j));
                    }
                    // work := work·V2, with the triangle starting at column columns - count of
                    // reflectors.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors.From(0, columns - count), work);
                    if (columns > count)
                    {
                        // Adds the first columns - count columns of matrix times that part of
                        // reflectors, conjugate-transposed.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.ConjugateTranspose, activeLength, count, columns - count, Extreme.Mathematics.Complex<T0>.One, matrix, reflectors, Extreme.Mathematics.Complex<T0>.One, work);
                    }
                    // The factor is lower triangular and takes transpose as given.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, transpose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, factor, work);
                    if (columns > count)
                    {
                        // The first columns - count columns of matrix lose work times the stored
                        // rectangular block, with no transpose.
                        linearAlgebra.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.None, activeLength, columns - count, count, Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One), work, reflectors, Extreme.Mathematics.Complex<T0>.One, matrix);
                    }
                    // work := work·V2^H, the stored lower triangle with no transpose.
                    linearAlgebra.TriangularMultiplyInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.UnitDiagonal, activeLength, count, Extreme.Mathematics.Complex<T0>.One, reflectors.From(0, columns - count), work);
                    for (j = 0; j < count; j++)
                    {
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> workColumn = work.Column(j);
                        for (i = 0; i < activeLength; i++)
                        {
                            // The trailing columns lose work without conjugation, which ends the
                            // last branch.
                            matrix[i, columns - count + j] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract(matrix[i, columns - count + j], workColumn[i]);
                        }
                    }
                }
            }
        }
    }
}
}
