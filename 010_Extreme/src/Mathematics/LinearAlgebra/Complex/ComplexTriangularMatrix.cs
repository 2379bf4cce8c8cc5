/*
 * Stores a complex triangular matrix in an Array2D whose elements are laid out either column-major
 * or row-major, where row-major means the array holds the transpose. Operations that pass storage
 * to the core linear algebra routines first turn row-major storage into its column-major
 * equivalent. They do this by swapping the upper and lower triangle and flipping the transpose
 * flag. Extract methods and Transpose build views that share another matrix's array, while a false
 * reference flag makes the internal constructor copy the data through CloneData. Products and
 * solves with non-square shapes split the work into two parts: a square triangular block handled
 * in place, plus a rectangular remainder.
 */
using System;
using System.Collections.Generic;

using Extreme;
using Extreme.Collections;
using Extreme.Mathematics.Optimization;
using CoreImplementations = Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Represents a triangular matrix.
    /// </summary>
    /// <remarks>
    /// <para>A triangular matrix is a dense matrix in which all values above or
    /// below the diagonal are zero.</para>
    /// <para>When a triangular matrix has an associated <see cref="MatrixDiagonal">diagonal mode</see>
    /// of <see cref="MatrixDiagonal.UnitDiagonal"/>, the diagonal elements are all one.</para>
    /// </remarks>
    public sealed class ComplexTriangularMatrix : ComplexMatrix
    {
        /// <summary>
        /// Stores values for this triangular matrix.
        /// </summary>
        private Array2D<DoubleComplex> values;
        /// <summary>
        /// This is the preferred storage order, because it ensures that the
        /// unit diagonal, if any, loses only one item when retrieving vectors.
        /// </summary>
        private MatrixElementOrder storageOrder = MatrixElementOrder.ColumnMajor;
        /// <summary>
        /// Indicates whether the non-zero part of the matrix is in the upper
        /// or the lower triangle.
        /// </summary>
        private MatrixTriangle triangleMode;
        /// <summary>
        /// Stores the unit diagonal mode.
        /// </summary>
        private MatrixDiagonal diagonalMode;

        /// <summary>
        /// Builds a square rowCount-by-rowCount matrix whose diagonal elements are stored rather
        /// than implied, by way of the four-argument constructor.
        /// </summary>
        public ComplexTriangularMatrix(MatrixTriangle triangleMode, int rowCount)
            : this(triangleMode, rowCount, rowCount, MatrixDiagonal.NonUnitDiagonal)
        {
        }

        /// <summary>
        /// Rectangular variant with a stored diagonal; the hidden triangle of the fresh array is
        /// never read through GetValue.
        /// </summary>
        public ComplexTriangularMatrix(MatrixTriangle triangleMode, int rowCount, int columnCount)
            : this(triangleMode, rowCount, columnCount, MatrixDiagonal.NonUnitDiagonal)
        {
        }

        public ComplexTriangularMatrix(MatrixTriangle triangleMode, int rowCount, int columnCount, MatrixDiagonal diagonal)
            : base(rowCount, columnCount)
        {
            // The array is allocated at rowCount by columnCount, which matches the column-major
            // layout the storageOrder field starts with; this constructor leaves that field as
            // initialised.
            this.values = new Array2D<DoubleComplex>(rowCount, columnCount);
            this.triangleMode = triangleMode;
            this.diagonalMode = diagonal;
        }

        /// <summary>
        /// Forwards the caller's array and order with a stored diagonal and a final false argument.
        /// </summary>
        public ComplexTriangularMatrix(MatrixTriangle triangleMode, int rowCount, int columnCount, DoubleComplex[] values, MatrixElementOrder order)
            : this(triangleMode, rowCount, columnCount, values, MatrixDiagonal.NonUnitDiagonal, order, false)
        {
        }

        /// <summary>
        /// Square overload that treats the caller's array as column-major.
        /// </summary>
        public ComplexTriangularMatrix(MatrixTriangle triangleMode, int rowCount, DoubleComplex[] values)
            : this(triangleMode, rowCount, rowCount, values, MatrixDiagonal.NonUnitDiagonal, MatrixElementOrder.ColumnMajor, false)
        {
        }

        internal ComplexTriangularMatrix(MatrixTriangle triangleMode, int rowCount, int columnCount,
            DoubleComplex[] values, int offset, int leadingDimension, MatrixDiagonal diagonalMode,
            MatrixElementOrder storageOrder, bool reference)
            : base(rowCount, columnCount)
        {
            // Wraps the caller's array without copying; offset is the array index of element (0,0)
            // and leadingDimension is the step from one storage column to the next, as the index
            // arithmetic in WH and GetDiagonal shows.
            this.values = new Array2D<DoubleComplex>(values, offset, leadingDimension);
            // storageOrder must be set before CloneData runs, because CloneData reads it to decide
            // whether the array holds the transpose.
            this.storageOrder = storageOrder;
            this.triangleMode = triangleMode;
            this.diagonalMode = diagonalMode;
            // With reference false the data are copied into a new column-major array, so the
            // stored order ends up ColumnMajor whatever order was passed in; with reference true
            // the new matrix and the caller share the array.
            if (!reference)
                CloneData();
        }

        public static ComplexTriangularMatrix ExtractUpperTriangle(ComplexDenseMatrix matrix)
        {
            // Shorthand for the two-argument overload with a stored diagonal.
            return ExtractUpperTriangle(matrix, MatrixDiagonal.NonUnitDiagonal);
        }

        public static ComplexTriangularMatrix ExtractUpperTriangle(ComplexDenseMatrix matrix, MatrixDiagonal unitDiagonal)
        {
            if (Object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // The result is a view on the dense matrix's own array, in its element order: writes
            // through SetValue change the source, and the source's elements below the diagonal
            // stay in the array but read as zero here.
            ComplexTriangularMatrix result = new ComplexTriangularMatrix(
                MatrixTriangle.Upper, matrix.RowCount, matrix.ColumnCount,
                matrix.Storage.Values, matrix.Storage.Offset,
                matrix.Storage.LeadingDimension, unitDiagonal,
                matrix.ElementOrder, true);
            return result;

        }

        public static ComplexTriangularMatrix ExtractUpperTriangle(ComplexDenseMatrix matrix, int rowCount, int columnCount, MatrixDiagonal unitDiagonal)
        {
            if (Object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");
            // The counts may be zero or anything up to the source's size; they select the leading
            // rowCount-by-columnCount block, which starts at the same offset and keeps the
            // source's leading dimension, so no data moves.
            if (rowCount < 0 || rowCount > matrix.RowCount)
                throw new ArgumentOutOfRangeException("rowCount");
            if (columnCount < 0 || columnCount > matrix.ColumnCount)
                throw new ArgumentOutOfRangeException("columnCount");

            ComplexTriangularMatrix result = new ComplexTriangularMatrix(
                MatrixTriangle.Upper, rowCount, columnCount,
                matrix.Storage.Values, matrix.Storage.Offset,
                matrix.Storage.LeadingDimension, unitDiagonal,
                matrix.ElementOrder, true);
            return result;
        }

        public static ComplexTriangularMatrix ExtractUpperTriangle(ComplexHermitianMatrix matrix)
        {
            // Shorthand for the two-argument Hermitian overload with a stored diagonal.
            return ExtractUpperTriangle(matrix, MatrixDiagonal.NonUnitDiagonal);
        }

        public static ComplexTriangularMatrix ExtractUpperTriangle(ComplexHermitianMatrix matrix, MatrixDiagonal unitDiagonal)
        {
            if (Object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");
            // A Hermitian matrix keeps only one triangle, so extracting the upper part is refused
            // unless that is the triangle it stores.
            if (matrix.TriangleMode != MatrixTriangle.Upper)
                ThrowHelper.ThrowNotSupported("Extracting the upper triangle is only allowed if the values is stored in the upper triangle.");

            // Once the mode check has passed, the conditional picks ColumnMajor, and the view
            // shares the Hermitian matrix's array without copying.
            ComplexTriangularMatrix result = new ComplexTriangularMatrix(
                MatrixTriangle.Upper, matrix.RowCount, matrix.ColumnCount,
                matrix.UpperTriangle.Values, matrix.UpperTriangle.Offset,
                matrix.UpperTriangle.LeadingDimension, unitDiagonal,
                matrix.TriangleMode == MatrixTriangle.Upper
                ? MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor,
                true);
            return result;
        }

        public static ComplexTriangularMatrix ExtractLowerTriangle(ComplexDenseMatrix matrix, int rowCount, int columnCount, MatrixDiagonal unitDiagonal)
        {
            if (Object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");
            // Same bounds as the upper-triangle overload with explicit counts; the result views
            // the leading block of the dense matrix's array.
            if (rowCount < 0 || rowCount > matrix.RowCount)
                throw new ArgumentOutOfRangeException("rowCount");
            if (columnCount < 0 || columnCount > matrix.ColumnCount)
                throw new ArgumentOutOfRangeException("columnCount");

            ComplexTriangularMatrix result = new ComplexTriangularMatrix(
                MatrixTriangle.Lower, rowCount, columnCount,
                matrix.Storage.Values, matrix.Storage.Offset,
                matrix.Storage.LeadingDimension, unitDiagonal,
                matrix.ElementOrder, true);
            return result;
        }

        public static ComplexTriangularMatrix ExtractLowerTriangle(ComplexDenseMatrix matrix, MatrixDiagonal unitDiagonal)
        {
            // Uses the full size of the source matrix.
            return ExtractLowerTriangle(matrix, matrix.RowCount, matrix.ColumnCount, unitDiagonal);
        }

        public static ComplexTriangularMatrix ExtractLowerTriangle(ComplexDenseMatrix matrix)
        {
            return ExtractLowerTriangle(matrix, matrix.RowCount, matrix.ColumnCount, MatrixDiagonal.NonUnitDiagonal);
        }

        public static ComplexTriangularMatrix ExtractLowerTriangle(ComplexHermitianMatrix matrix)
        {
            return ExtractLowerTriangle(matrix, MatrixDiagonal.NonUnitDiagonal);
        }

        public static ComplexTriangularMatrix ExtractLowerTriangle(ComplexHermitianMatrix matrix, MatrixDiagonal unitDiagonal)
        {
            if (Object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");
            // Mirror of the upper-triangle rule: only a Hermitian matrix that stores its lower
            // triangle can be viewed this way.
            if (matrix.TriangleMode != MatrixTriangle.Lower)
                ThrowHelper.ThrowNotSupported("Extracting the lower triangle is only allowed if the values is stored in the lower triangle.");

            ComplexTriangularMatrix result = new ComplexTriangularMatrix(
                MatrixTriangle.Lower, matrix.RowCount, matrix.ColumnCount,
                matrix.UpperTriangle.Values, matrix.UpperTriangle.Offset,
                matrix.UpperTriangle.LeadingDimension, unitDiagonal,
                matrix.TriangleMode == MatrixTriangle.Lower
                ? MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor,
                true);
            return result;
        }

        /// <summary>
        /// Gets the part of this matrix that stores the actual values.
        /// </summary>
        internal Array2D<DoubleComplex> StorageArray
        {
            get { return values; }
            // The setter swaps in a new array without touching storageOrder, so the caller must
            // supply an array laid out in the order the matrix already reports.
            set { values = value; }
        }

        /// <summary>
        /// Gets the order in which matrix elements are stored.
        /// </summary>
        /// <value>
        /// The <see cref="MatrixElementOrder" /> used to store this matrix.
        /// </value>
        public override MatrixElementOrder ElementOrder
        {
            get { return storageOrder; }
        }

        public override bool IsElementWritable(int row, int column)
        {
            // Check for invalid indices.
            if (row < 0 || row >= RowCount)
                throw new ArgumentOutOfRangeException("row");
            if (column < 0 || column >= ColumnCount)
                throw new ArgumentOutOfRangeException("column");

            // An element is writable only when it lies in the stored triangle and is not an
            // implied diagonal one. For a 3-by-3 upper matrix, (2,1) is not writable and (1,2) is;
            // with a unit diagonal, (1,1) is not writable either.
            bool writable = true;
            if (triangleMode == MatrixTriangle.Upper)
            {
                if (row > column)
                    writable = false;
            }
            else
            {
                if (column > row)
                    writable = false;
            }
            if ((row == column) && (diagonalMode == MatrixDiagonal.UnitDiagonal))
                writable = false;
            return writable;
        }

        public override DoubleComplex GetValue(int row, int column)
        {
            // We assume the row and column indices are valid
            if (triangleMode == MatrixTriangle.Upper)
            {
                // No bounds check is made here. Elements of the hidden triangle read as 0, and
                // with a unit diagonal the diagonal elements read as 1 without touching storage.
                if (row > column)
                    return 0;
            }
            else
            {
                if (column > row)
                    return 0;
            }
            if ((row == column) && (diagonalMode == MatrixDiagonal.UnitDiagonal))
                return 1.0;

            // Array2D is indexed as [row, column] of a column-major layout, so row-major storage,
            // which holds the transpose, is read with the indices swapped: logical (1,3) comes
            // from values[3,1].
            if (storageOrder == MatrixElementOrder.ColumnMajor)
                return values[row, column];
            else
                return values[column, row];
        }

        public override void SetValue(DoubleComplex value, int row, int column)
        {
            // We assume the row and column indices are valid
            if (triangleMode == MatrixTriangle.Upper)
            {
                // Rejects the same elements that IsElementWritable reports as not writable,
                // throwing ComponentReadOnlyException, but unlike that method it does not check
                // the indices against the matrix size.
                if (row > column)
                    throw new ComponentReadOnlyException();
            }
            else
            {
                if (column > row)
                    throw new ComponentReadOnlyException();
            }
            if ((row == column) && (diagonalMode == MatrixDiagonal.UnitDiagonal))
                throw new ComponentReadOnlyException();

            // Same index swap as GetValue, so a value written here reads back from the same slot.
            if (storageOrder == MatrixElementOrder.ColumnMajor)
                values[row, column] = value;
            else
                values[column, row] = value;
        }

        /// <summary>
        /// Gets a value indiciting whether this matrix is in the upper
        /// or lower triangle.
        /// </summary>
        /// <value>A <see cref="MatrixTriangle"/> that indicates whether this matrix is in the upper
        /// or lower triangle.</value>
        public MatrixTriangle TriangleMode
        {
            get { return triangleMode; }
        }

        /// <summary>
        /// Gets a <see cref="MatrixDiagonal"/> value that indicates
        /// whether this matrix has a unit diagonal.
        /// </summary>
        /// <value>
        /// A <see cref="MatrixDiagonal"/> value that indicates whether the
        /// diagonal elements are all equal to one.
        /// </value>
        public MatrixDiagonal DiagonalMode
        {
            get { return diagonalMode; }
        }

        /// <summary>
        /// Gets a value indicating whether this matrix has a unit diagonal.
        /// </summary>
        /// <remarks>Triangular matrices with a unit diagonal have implicit
        /// 1 values as their diagonal elements.</remarks>
        public override bool IsUnitDiagonal
        {
            get { return diagonalMode == MatrixDiagonal.UnitDiagonal; }
        }

        /// <summary>
        /// Gets a value indicating whether this matrix is in the upper triangle.
        /// </summary>
        /// <value><see langword="true"/> if this array is in the upper triangle; <see langword="false"/> if it is not.</value>
        public override bool IsUpperTriangular
        {
            get { return triangleMode == MatrixTriangle.Upper; }
        }

        /// <summary>
        /// Gets a value indicating whether this matrix is in the lower triangle.
        /// </summary>
        /// <value><see langword="true"/> if this array is in the lower triangle; <see langword="false"/> if it is not.</value>
        public override bool IsLowerTriangular
        {
            get { return triangleMode == MatrixTriangle.Lower; }
        }

        /// <summary>
        /// Index 0 is the main diagonal, positive indices lie above it and negative ones below, so
        /// the accepted range runs from 1 - RowCount to ColumnCount - 1. A unit main diagonal comes
        /// back as a constant vector of ones without touching storage.
        /// </summary>
        public override ComplexVector GetDiagonal(int index)
        {
            // Check for references outside the diagonals.
            if (index <= -RowCount)
                throw new ArgumentOutOfRangeException("index");
            if (index >= ColumnCount)
                throw new ArgumentOutOfRangeException("index");
            // A main diagonal of all 1 values.
            if ((index == 0) && (diagonalMode == MatrixDiagonal.UnitDiagonal))
                return new ComplexConstantVector(Math.Min(RowCount, ColumnCount), 1);

            // Values in a triangle that is not being displayed.
            if ((triangleMode == MatrixTriangle.Upper) && (index < 0))
                return new ComplexConstantVector(Math.Min(RowCount + index, ColumnCount), 0);
            // Diagonals outside the stored triangle come back as constant zero vectors; for a
            // 4-by-5 lower matrix, index 2 gives min(5 - 2, 4) = 3 zeros.
            if ((triangleMode == MatrixTriangle.Lower) && (index > 0))
                return new ComplexConstantVector(Math.Min(ColumnCount - index, RowCount), 0);

            // Row-major storage holds the transpose, so the sign of the index flips. The vectors
            // built below step by LeadingDimension + 1, which moves one row and one column at a
            // time through column-major storage. In a 4-by-5 column-major upper matrix, index 2
            // starts at array element (0,2) and has min(4, 5 - 2) = 3 elements.
            if (storageOrder == MatrixElementOrder.RowMajor)
                index = -index;
            // For an upper triangular matrix, over-diagonals are requested.
            // For a lower triangular matrix, sub-diagonals are requested.
            // The following operation is valid also in the case that we're looking
            // for the main diagonal.
            if (index > 0)
                return new ComplexDenseVector(
                    Math.Min(RowCount, ColumnCount - index),
                    values.Values, values.GetIndex(0, index),
                    1 + values.LeadingDimension);
            else
                return new ComplexDenseVector(
                    Math.Min(RowCount + index, ColumnCount),
                    values.Values, values.GetIndex(-index, 0),
                    1 + values.LeadingDimension);
        }

        /// <summary>
        /// Adds a product vector to a scaled vector.
        /// </summary>
        /// <remarks>
        /// <para>This method computes the following expression:
        /// <c>resultVector = alpha * trans(this) * vector + beta * resultVector</c>
        /// where <c>trans(this)</c> represents the transpose of this matrix.
        /// </para>
        /// </remarks>
        public override ComplexDenseVector AddProductToVector(DoubleComplex alpha, ComplexVector vector, TransposeOperation trans, DoubleComplex beta, ComplexDenseVector resultVector)
        {
            // Does the same thing as the DenseMatrix class,
            // except that we take advantage of the zero half of the
            // matrix.
            if (Object.ReferenceEquals(resultVector, null))
                throw new ArgumentNullException("resultVector");
            if (Object.ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");
            // The fast path needs a ComplexDenseVector input because it reads the tail of the
            // input from its storage; any other vector type goes to the base implementation.
            ComplexDenseVector denseVector = vector as ComplexDenseVector;
            if (!Object.ReferenceEquals(denseVector, null))
            {
                if (ColumnCount != vector.Length)
                    throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);

                // Zero is used rather than multiplying by zero, so NaN or infinite values already
                // in resultVector do not survive when beta is 0.
                if (beta == 0)
                    resultVector.Zero();
                else
                    resultVector.Multiply(beta);
                // With alpha 0 the product is skipped and the result is just the beta-scaled
                // vector. Otherwise the whole product is built in arrayVector and only at the end
                // added, scaled by alpha, onto the beta-scaled result.
                if (alpha != 0)
                {
                    int resultLength;
                    int sliceLength;
                    // resultLength is the length of the product and sliceLength the number of
                    // input entries it consumes; a plain or conjugate operation keeps the matrix
                    // shape, and a transposing one swaps it.
                    if ((trans == TransposeOperation.None) || (trans == TransposeOperation.Conjugate))
                    {
                        resultLength = RowCount;
                        sliceLength = ColumnCount;
                    }
                    else
                    {
                        resultLength = ColumnCount;
                        sliceLength = RowCount;
                    }

                    // The local triangle mode is flipped for row-major storage, while
                    // this.triangleMode keeps the logical shape, which decides below how the
                    // non-square remainder is handled.
                    MatrixTriangle triangleMode = this.triangleMode;
                    // If the storage order is row-major, we account for this by
                    // reversing the transposition instead.
                    if (storageOrder == MatrixElementOrder.RowMajor)
                    {
                        triangleMode = this.triangleMode == MatrixTriangle.Lower ? MatrixTriangle.Upper : MatrixTriangle.Lower;
                        switch (trans)
                        {
                        case TransposeOperation.None:
                        case TransposeOperation.Conjugate:
                            trans = TransposeOperation.Transpose;
                            break;
                        default:
                            trans = TransposeOperation.None;
                            break;
                        }
                    }

                    // mainSliceLength is the order of the square triangular block at the top left;
                    // for a 5-by-3 lower matrix with no transpose it is 3.
                    int mainSliceLength = Math.Min(resultLength, sliceLength);

                    // arrayVector is the work vector. Its first mainSliceLength entries are loaded
                    // with the input so the in-place triangular multiply can overwrite them.
                    ComplexDenseVector arrayVector = new ComplexDenseVector(resultLength);
                    vector.GetSubvector(0, mainSliceLength - 1).CopyTo(arrayVector);
                    // A lower matrix with more result rows than input entries has a rectangular
                    // block below the triangle. Its product must be formed first, while
                    // arrayVector still holds the input entries it reads. For a 5-by-3 matrix,
                    // entries 3 and 4 are computed from entries 0 to 2 before the 3-by-3 triangle
                    // overwrites those entries.
                    if ((this.triangleMode == MatrixTriangle.Lower) && (resultLength > sliceLength))
                    {
                        Array2D<DoubleComplex> restOfMatrix;
                        // The block starts after sliceLength rows of column-major storage, or
                        // after sliceLength columns when the array holds the transpose.
                        if (storageOrder == MatrixElementOrder.ColumnMajor)
                            restOfMatrix = this.values.From(sliceLength, 0);
                        else
                            restOfMatrix = this.values.From(0, sliceLength);
                        if ((trans == TransposeOperation.None) || (trans == TransposeOperation.Conjugate))
                            CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(
                                trans,
                                resultLength - sliceLength, sliceLength, 1.0,
                                restOfMatrix, arrayVector.BlasStorage, 0, arrayVector.Storage.From(sliceLength));
                        else
                            CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(
                                trans,
                                sliceLength, resultLength - sliceLength, 1.0,
                                restOfMatrix, arrayVector.BlasStorage, 0, arrayVector.Storage.From(sliceLength));
                    }
                    // Multiplies the square triangle into the first mainSliceLength entries of
                    // arrayVector in place, using the storage-adjusted triangle mode and
                    // transpose.
                    CoreImplementations.LinearAlgebra.TriangularMultiplyInPlace(
                        triangleMode, trans, this.diagonalMode, mainSliceLength,
                        values, arrayVector.Storage);

                    // After the triangular multiply, an upper matrix still needs its part outside
                    // the square block: extra columns add a product, and extra rows give zero
                    // entries, such as entries 3 and 4 for a 5-by-3 matrix. A lower matrix with
                    // more columns than rows needs nothing here, because those columns lie above
                    // the diagonal and are zero.
                    if (this.triangleMode == MatrixTriangle.Upper)
                    {
                        // Extra columns to the right of the square block multiply the input
                        // entries from resultLength on. These are read from the input dense vector
                        // because arrayVector holds only resultLength entries, and the product is
                        // added with beta 1 to the triangular result. For a 3-by-5 upper matrix,
                        // entries 3 and 4 meet a 3-by-2 block.
                        if (sliceLength > resultLength)
                        {
                            Array2D<DoubleComplex> restOfMatrix;
                            if (storageOrder == MatrixElementOrder.ColumnMajor)
                                restOfMatrix = this.values.From(0, resultLength);
                            else
                                restOfMatrix = this.values.From(resultLength, 0);
                            if ((trans == TransposeOperation.None) || (trans == TransposeOperation.Conjugate))
                                CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(
                                    trans,
                                    resultLength, sliceLength - resultLength, 1.0,
                                    restOfMatrix,
                                    denseVector.Storage.From(resultLength),
                                    1.0, arrayVector.Storage);
                            else
                                CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(
                                    trans,
                                    sliceLength - resultLength, resultLength, 1.0,
                                    restOfMatrix,
                                    denseVector.Storage.From(resultLength),
                                    1.0, arrayVector.Storage);
                        }
                        else if (sliceLength < resultLength)
                            arrayVector.GetSubvector(sliceLength, resultLength-1).SetValue(DoubleComplex.Zero);
                    }
                    // And now the result.
                    resultVector.Add(alpha, arrayVector);
                }
                return resultVector;
            }
            else
                return base.AddProductToVector(alpha, vector, trans, beta, resultVector);
        }

        public override ComplexMatrix Transpose()
        {
            // Returns a view, not a copy: the row and column counts, the triangle and the storage
            // order are all swapped over the same array, and reading column-major data as
            // row-major yields the transpose. Writes through either matrix show in the other, and
            // the elements are not conjugated.
            return new ComplexTriangularMatrix(triangleMode == MatrixTriangle.Lower ? MatrixTriangle.Upper : MatrixTriangle.Lower,
                ColumnCount, RowCount, values.Values, values.Offset, values.LeadingDimension,
                diagonalMode, storageOrder == MatrixElementOrder.ColumnMajor
                ? MatrixElementOrder.RowMajor : MatrixElementOrder.ColumnMajor, true);
        }

        /// <summary>
        /// Solves a system of equations involving this matrix as its coefficient
        /// matrix and the specified vector as its right hand side.
        /// </summary>
        public override ComplexDenseVector Solve(ComplexDenseVector rightHandSide, bool overwrite)
        {
            if (Object.ReferenceEquals(rightHandSide, null))
                throw new ArgumentNullException("rightHandSide");
            if (ColumnCount != rightHandSide.Length)
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);
            // Only the leading ColumnCount square block is used, so an upper matrix with more rows
            // than columns (its extra rows are zero) is accepted; a lower one is not, because its
            // extra rows would be left out.
            if (RowCount < ColumnCount)
                throw new DimensionMismatchException(Strings.Get("matrixNotSquareInstance"));
            if (ColumnCount < RowCount && this.triangleMode == MatrixTriangle.Lower)
                throw new DimensionMismatchException(Strings.Get("matrixNotSquareInstance"));

            // Check singularity.
            if (GetDiagonal().AbsoluteMin() == 0.0)
                throw new MatrixSingularException();
            // With overwrite false the right-hand side is cloned first, so the caller's vector is
            // unchanged; with overwrite true the solution replaces its contents and the same
            // object is returned.
            ComplexDenseVector result = rightHandSide;
            if (!overwrite)
                result = (ComplexDenseVector)rightHandSide.Clone();
            // If we're in row major order, we compute the solution using transposition.
            MatrixTriangle triangleMode = this.triangleMode;
            TransposeOperation trans = TransposeOperation.None;
            // A row-major array is the column-major transpose of the opposite triangle. Solving
            // with this matrix is therefore the same as solving with the transpose of the stored
            // triangle, which is what the flipped mode and Transpose request.
            if (storageOrder == MatrixElementOrder.RowMajor)
            {
                triangleMode = this.triangleMode == MatrixTriangle.Lower ? MatrixTriangle.Upper : MatrixTriangle.Lower;
                trans = TransposeOperation.Transpose;
            }
            // The order passed is ColumnCount, so for an upper matrix with extra rows only the
            // square block at the top is read.
            CoreImplementations.LinearAlgebra.TriangularSolveInPlace(triangleMode, trans, this.diagonalMode, ColumnCount, values, result.Storage);
            return result;
        }

        public override ComplexDenseMatrix Solve(ComplexDenseMatrix rightHandSide, bool overwrite)
        {
            if (Object.ReferenceEquals(rightHandSide, null))
                throw new ArgumentNullException("rightHandSide");
            // Unlike the vector overload, this one accepts only square matrices.
            if (RowCount != ColumnCount)
                throw new DimensionMismatchException(Strings.Get("matrixNotSquare"));

            // Check singularity.
            if (GetDiagonal().AbsoluteMin() == 0.0)
                throw new MatrixSingularException();

            // As in the vector overload, overwrite false works on a dense copy made by
            // ToDenseMatrix, leaving the caller's matrix unchanged.
            ComplexDenseMatrix result = rightHandSide;
            if (!overwrite)
                result = rightHandSide.ToDenseMatrix();

            // If we're in row major order, we compute the solution using transposition.
            MatrixTriangle triangleMode = this.triangleMode;
            TransposeOperation trans = TransposeOperation.None;
            if (storageOrder == MatrixElementOrder.RowMajor)
            {
                triangleMode = this.triangleMode == MatrixTriangle.Lower ? MatrixTriangle.Upper : MatrixTriangle.Lower;
                trans = TransposeOperation.Transpose;
            }
            int info = 0;
            // The solve writes into the right-hand side's storage array, which is then stored back
            // into result.
            Array2D<DoubleComplex> rhs = result.StorageArray;
            Extreme.Mathematics.LinearAlgebra.Implementation.Decompositions.TriangularSolve(triangleMode, trans, this.diagonalMode, result.RowCount, result.ColumnCount, values, rhs, out info);
            result.StorageArray = rhs;
            return result;
        }

        #region Matrix Components

        /// <summary>
        /// Returns a piece of the matrix whose elements are accessed with the
        /// specified stride offset value.
        /// </summary>
        /// <param name="row">The row where the strided element piece starts.</param>
        /// <param name="startIndex">The strided element starting index value.</param>
        /// <param name="endIndex">The strided element ending index value.</param>
        /// <param name="columnStride">The strided element access offset value.</param>
        /// <param name="length">The length of the strided element.</param>
        /// <returns>
        /// A <see cref="ComplexVector"/> view with a
        /// specific part of the matrix.
        /// </returns>
        private ComplexVector WH(int row, int startIndex, int endIndex,
            int columnStride, int length)
        {
            // WH serves vectors whose nonzero part starts at the diagonal and runs to the end,
            // stepping across storage columns by LeadingDimension * columnStride: rows of a
            // column-major upper matrix and columns of a row-major lower one. row is the fixed
            // index. If it lies past endIndex, every element is in the zero triangle; if it is at
            // or before startIndex, every element is stored.
            if (row > endIndex)
                return new ComplexConstantVector(length, 0);
            else if (row <= startIndex)
            {
                // With a unit diagonal and row equal to startIndex, the first element is the
                // implied 1 and the rest are read from storage beginning at array element (row,
                // startIndex + 1); a length of 1 leaves only the implied 1.
                if ((diagonalMode == MatrixDiagonal.UnitDiagonal) && (row == startIndex))
                {
                    if (length == 1)
                        return new ComplexConstantVector(1, 1);
                    return new ComplexUnitBandVector(
                        length, 0, length - 1, UnitPosition.Before, values.Values,
                        values.Offset + row + values.LeadingDimension
                        * (1 + startIndex),
                        values.LeadingDimension * columnStride, true);
                }
                else
                    // We're returning a dense vector.
                    return new ComplexDenseVector(
                        length, values.Values,
                        values.Offset + row + values.LeadingDimension * startIndex,
                        values.LeadingDimension * columnStride);
            }
            else
            {
                // Here row lies strictly inside the range, so the vector has zeros before the
                // diagonal and stored values from it on. With unit stride, GetRow(2, 0, 4, 1) on a
                // 5-by-5 upper matrix gives offset 2: elements 0 and 1 are zero, and elements 2 to
                // 4 start at array element (2,2).
                int offset = row - startIndex;
                int lastBandIndex = length - 1;
                int index = values.Offset + row * (1 + values.LeadingDimension);
                int leadingDimension = values.LeadingDimension * columnStride;
                if (diagonalMode == MatrixDiagonal.UnitDiagonal)
                {
                    // With a unit diagonal the stored part begins one column past the diagonal,
                    // and the band vector supplies the 1 before it.
                    index += values.LeadingDimension;
                    return new ComplexUnitBandVector(
                        length, offset, lastBandIndex, UnitPosition.Before, values.Values,
                        index, leadingDimension, true);
                }
                else
                    return new ComplexBandVector(
                        length, offset, lastBandIndex, values.Values,
                        index, leadingDimension, true);
            }
        }

        /// <summary>
        /// Returns a piece of this triangular matrix stored in column major order.
        /// </summary>
        /// <remarks>The column versions are the same as getting a strided version of the same thing,
        /// without the transpose.</remarks>
        private ComplexVector XH(int row, int startIndex, int endIndex,
            int columnStride, int length)
        {
            // XH serves vectors whose nonzero part runs from the start up to the diagonal, also
            // stepping across storage columns: rows of a column-major lower matrix and columns of
            // a row-major upper one. Before startIndex everything is zero, and once row reaches
            // endIndex every element is stored, starting at array element (row, startIndex).
            if (row < startIndex)
                return new ComplexConstantVector(length, 0);
            else if (row >= endIndex)
            {
                // With a unit diagonal and row equal to endIndex, the last element is the implied
                // 1, placed after the stored values.
                if ((diagonalMode == MatrixDiagonal.UnitDiagonal) && (row == endIndex))
                {
                    if (length == 1)
                        return new ComplexConstantVector(1, DoubleComplex.One);
                    return new ComplexUnitBandVector(
                        length, 0, length - 1, UnitPosition.After, values.Values,
                        values.Offset + row + startIndex * values.LeadingDimension,
                        values.LeadingDimension * columnStride, true);
                }
                else
                    // We're returning a dense vector.
                    return new ComplexDenseVector(
                        length, values.Values,
                        values.Offset + row + values.LeadingDimension * startIndex,
                        values.LeadingDimension * columnStride);
            }
            else
            {
                // Otherwise elements 0 to row - startIndex come from storage and the rest are
                // zero; for GetRow(2, 0, 4, 1) on a 5-by-5 lower matrix, that is elements 0 to 2.
                int lastBandIndex = row - startIndex;
                int index = values.Offset + row + values.LeadingDimension * startIndex;
                int leadingDimension = values.LeadingDimension * columnStride;
                if (diagonalMode == MatrixDiagonal.UnitDiagonal)
                    return new ComplexUnitBandVector(
                        length, 0, lastBandIndex, UnitPosition.After, values.Values,
                        index, leadingDimension, true);
                else
                    return new ComplexBandVector(
                        length, 0, lastBandIndex, values.Values,
                        index, leadingDimension, true);
            }
        }

        /// <summary>
        /// Returns a piece of this triangular matrix stored in row major order.
        /// </summary>
        /// <remarks>In row major order, the beginning of the row is the maximum of the beginning of
        /// the piece and the index at which the row intersects with the Main diagonal.</remarks>
        private ComplexVector YH(int row, int startIndex, int endIndex,
            int columnStride, int length)
        {
            // YH is the counterpart of WH for vectors that run down a storage column, so its step
            // is columnStride itself: rows of a row-major upper matrix and columns of a
            // column-major lower one. In the fully stored case, position k is read from array
            // element (startIndex + k * columnStride, row).
            if (row > endIndex)
                return new ComplexConstantVector(length, 0);
            else if (row <= startIndex)
            {
                if ((diagonalMode == MatrixDiagonal.UnitDiagonal) && (row == startIndex))
                {
                    if (length == 1)
                        return new ComplexConstantVector(1, 1);
                    return new ComplexUnitBandVector(
                        length, 0, length - 1, UnitPosition.Before, values.Values,
                        values.Offset + (1 + startIndex) + row *
                            values.LeadingDimension,
                        columnStride, true);
                }
                else
                    return new ComplexDenseVector(
                        length, values.Values,
                        values.Offset + startIndex + row * values.LeadingDimension,
                        columnStride);
            }
            else
            {
                int offset = row - startIndex;
                int lastBandIndex = length - 1;
                int index = values.Offset + row * (1 + values.LeadingDimension);
                int leadingDimension = columnStride;
                if (diagonalMode == MatrixDiagonal.UnitDiagonal)
                {
                    // With a unit diagonal the stored part starts one step past the diagonal
                    // element, and the band vector supplies the 1 before it.
                    index += leadingDimension;
                    return new ComplexUnitBandVector(
                        length, offset, lastBandIndex, UnitPosition.Before, values.Values,
                        index, leadingDimension, true);
                }
                else
                    return new ComplexBandVector(
                        length, offset, lastBandIndex, values.Values,
                        index, leadingDimension, true);
            }
        }

        /// <summary>
        /// Returns a piece of this triangular matrix stored in row major order.
        /// </summary>
        private ComplexVector ZH(int row, int startIndex, int endIndex,
            int columnStride, int length)
        {
            // ZH is the counterpart of XH for vectors that run down a storage column: columns of a
            // column-major upper matrix and rows of a row-major lower one. Elements up to the
            // diagonal are stored and the rest are zero, and a unit diagonal puts the implied 1
            // after the stored values.
            if (row < startIndex)
                return new ComplexConstantVector(length, 0);
            else if (row >= endIndex)
            {
                if ((diagonalMode == MatrixDiagonal.UnitDiagonal) && (row == endIndex))
                {
                    if (length == 1)
                        return new ComplexConstantVector(1, 1);
                    return new ComplexUnitBandVector(
                        length, 0, length - 1, UnitPosition.After, values.Values,
                        values.Offset + (startIndex) + row * values.LeadingDimension,
                        columnStride, true);
                }
                else
                    return new ComplexDenseVector(
                        length, values.Values,
                        values.Offset + startIndex + row * values.LeadingDimension,
                        columnStride);
            }
            else
            {
                int firstBandIndex = 0;
                int lastBandIndex = row - startIndex;
                int index = values.Offset + startIndex + row * values.LeadingDimension;
                int leadingDimension = columnStride;
                if (diagonalMode == MatrixDiagonal.UnitDiagonal)
                    return new ComplexUnitBandVector(
                        length, firstBandIndex, lastBandIndex, UnitPosition.After, values.Values,
                        index, leadingDimension, true);
                else
                    return new ComplexBandVector(
                        length, firstBandIndex, lastBandIndex, values.Values,
                        index, leadingDimension, true);
            }
        }

        /// <summary>
        /// Returns a <see cref="ComplexVector"/> view of a row of this matrix.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="startColumn">The start column.</param>
        /// <param name="endColumn">The end column.</param>
        /// <param name="columnStride">The column stride.</param>
        /// <returns>
        /// A <see cref="ComplexVector"/> view of this matrix, containing the elements in row
        /// <paramref name="row"/> from columns <paramref name="startColumn"/> and <paramref name="endColumn"/>,
        /// taking every <paramref name="columnStride"/>-th element.
        /// </returns>
        public override ComplexVector GetRow(int row, int startColumn, int endColumn, int columnStride)
        {
            // Check for invalid indices.
            if ((row < 0) || (row >= RowCount))
                throw new ArgumentOutOfRangeException("row");
            if ((startColumn < 0) || (startColumn >= ColumnCount))
                throw new ArgumentOutOfRangeException("startColumn");
            if ((endColumn < 0) || (endColumn >= ColumnCount))
                throw new ArgumentOutOfRangeException("endColumn");

            // Calculate the number of values that can be accessed.
            int length;
            // The length counts the selected elements. With a stride other than 1, endColumn is
            // pulled back to the last column the stride reaches, and the post-increment adds the
            // starting element. For start 1, end 8 and stride 3, this gives 7 / 3 = 2, then
            // endColumn 1 + 3 * 2 = 7, then length 3 for columns 1, 4 and 7.
            if (columnStride == 1)
                // Even if we are going from the last to the first column,
                // we arrive at the same conclusion.
                length = 1 + (endColumn - startColumn);
            else
            {
                length = Math.Abs(endColumn - startColumn) / columnStride;
                // Adjust endColumn in case endColumn-startColumn is not
                // a multiple of columnStride.
                endColumn = startColumn + columnStride * length++;
            }
            // The helpers differ in whether the nonzero part follows or precedes the diagonal, and
            // in which way the row runs through the array: WH for upper column-major, YH for upper
            // row-major, XH for lower column-major and ZH for lower row-major.
            if (triangleMode == MatrixTriangle.Upper)
            {
                if (storageOrder == MatrixElementOrder.ColumnMajor)
                    return WH(row, startColumn, endColumn, columnStride, length);
                else
                    return YH(row, startColumn, endColumn, columnStride, length);
            }
            else
            {
                if (storageOrder == MatrixElementOrder.ColumnMajor)
                    return XH(row, startColumn, endColumn, columnStride, length);
                else
                    return ZH(row, startColumn, endColumn, columnStride, length);
            }
        }

        public override ComplexVector GetColumn(int column, int startRow, int endRow, int rowStride)
        {
            // Check for invalid indices.
            if ((column < 0) || (column >= ColumnCount))
                throw new ArgumentOutOfRangeException("column");
            if ((startRow < 0) || (startRow >= RowCount))
                throw new ArgumentOutOfRangeException("startRow");
            if ((endRow < 0) || (endRow >= RowCount))
                throw new ArgumentOutOfRangeException("endRow");

            // Calculate the number of values that can be accessed.
            int length;
            // Same length rule as GetRow: stride 2 from row 0 to row 5 gives 5 / 2 = 2, then
            // endRow 4 and length 3 for rows 0, 2 and 4.
            if (rowStride == 1)
                // Even if we are going from the last to the first row,
                // we arrive at the same conclusion.
                length = 1 + (endRow - startRow);
            else
            {
                length = Math.Abs(endRow - startRow) / rowStride;
                // Adjust endRow in case endRow-startRow is not
                // a multiple of rowStride.
                endRow = startRow + rowStride * length++;
            }

            // A column of an upper matrix holds values up to the diagonal, and one of a lower
            // matrix holds them from the diagonal on. The columns therefore reuse the row helpers
            // with the storage orders swapped: ZH and XH for upper, YH and WH for lower.
            if (triangleMode == MatrixTriangle.Upper)
            {
                if (storageOrder == MatrixElementOrder.ColumnMajor)
                    return ZH(column, startRow, endRow, rowStride, length);
                else
                    return XH(column, startRow, endRow, rowStride, length);
            }
            else
            {
                if (storageOrder == MatrixElementOrder.ColumnMajor)
                    return YH(column, startRow, endRow, rowStride, length);
                else
                    return WH(column, startRow, endRow, rowStride, length);
            }
        }

        #endregion
        #region Matrix operations

        public override ComplexMatrix Multiply(MatrixOperationSide side, TransposeOperation transposeA, TransposeOperation transposeB, ComplexMatrix matrix)
        {
            if (Object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");

            // Two triangular operands go to the base implementation.
            if (matrix is ComplexTriangularMatrix)
                return base.Multiply(side, transposeA, transposeB, matrix);

            // If we don't handle it here, we'll swap the order and call it again.
            if ((side == MatrixOperationSide.Left) && !(matrix is ComplexHermitianMatrix))
                return matrix.Multiply(MatrixOperationSide.Right,
                    transposeB, transposeA, this);

            // result_rows and result_columns are the row and column counts of op(this), where a
            // conjugate operation keeps the shape like None. Despite their names, the product has
            // result_rows rows and intermediate_dim columns.
            int result_rows = transposeA == TransposeOperation.None || transposeA == TransposeOperation.Conjugate ? RowCount : ColumnCount;
            int result_columns = transposeA == TransposeOperation.None || transposeA == TransposeOperation.Conjugate ? ColumnCount : RowCount;
            int intermediate_dim;
            // The column count of op(this) must match the row count of op(matrix), and
            // intermediate_dim is then the column count of op(matrix). For a 3-by-5 this and a
            // 5-by-2 matrix with no transposes, result_columns 5 equals matrix.RowCount 5, and the
            // product is 3-by-2.
            if ((transposeB == TransposeOperation.None) || (transposeB == TransposeOperation.Conjugate))
            {
                if (result_columns != matrix.RowCount)
                    throw new DimensionMismatchException();
                intermediate_dim = matrix.ColumnCount;
            }
            else
            {
                if (result_columns != matrix.ColumnCount)
                    throw new DimensionMismatchException();
                intermediate_dim = matrix.RowCount;
            }
            // If the storage order is row-major, we account for this by
            // reversing the transposition instead.
            MatrixTriangle triangleMode = this.triangleMode;
            // Same row-major handling as AddProductToVector: the local triangle is flipped and
            // transposeA switches between Transpose and None, while this.triangleMode keeps the
            // logical shape for the remainder logic below.
            if (storageOrder == MatrixElementOrder.RowMajor)
            {
                triangleMode = this.triangleMode == MatrixTriangle.Lower ? MatrixTriangle.Upper : MatrixTriangle.Lower;
                switch (transposeA)
                {
                case TransposeOperation.None:
                case TransposeOperation.Conjugate:
                    transposeA = TransposeOperation.Transpose;
                    break;
                default:
                    transposeA = TransposeOperation.None;
                    break;
                }
            }

            ComplexDenseMatrix result = new ComplexDenseMatrix(result_rows, intermediate_dim);

            // Copy result from matrix.
            ComplexDenseMatrix restOfMatrix = null;

            // For a plain or conjugate op(matrix), result starts as the first min(result_rows,
            // result_columns) rows of the other matrix, which the square triangular block then
            // multiplies in place.
            if ((transposeB == TransposeOperation.None) || (transposeB == TransposeOperation.Conjugate))
            {
                matrix.GetSubmatrix(0, Math.Min(result_rows, result_columns) - 1, 0, intermediate_dim - 1).CopyTo(result);
                // For an upper op(this) with more columns than rows, the rows of op(matrix) from
                // result_rows on meet the rectangular block to the right of the triangle. They are
                // kept as a dense matrix for the later multiply-add; in the 3-by-5 example these
                // are rows 3 and 4.
                if ((this.triangleMode == MatrixTriangle.Upper) && (result_columns > result_rows))
                {
                    // The matrix shape is not right. We need to do something about this.
                    // BLAS wants a result_columns*matrix.ColumnCount matrix, so we reduce the triangle
                    // to a result_columns*result_columns dense matrix and add on the rest. 
                    // CopyTo will resize if necessary, so we just need to fill in the rest. 
                    ComplexMatrix restPart = matrix.GetSubmatrix(result_rows, result_columns - 1, 0, intermediate_dim - 1);
                    restOfMatrix = restPart as ComplexDenseMatrix;
                    if (Object.ReferenceEquals(restOfMatrix, null))
                        restOfMatrix = restPart.ToDenseMatrix();
                }
            }
            else
            {
                // We'll try to do the transposition "lazily".
                ComplexMatrix transposedMatrix = matrix.GetSubmatrix(0, result_rows - 1, 1, 0, intermediate_dim - 1, 1, TransposeOperation.Transpose);
                transposedMatrix.CopyTo(result);
                if ((this.triangleMode == MatrixTriangle.Upper) && (result_columns > result_rows))
                {
                    // The matrix shape is not right. We need to do something about this.
                    // BLAS wants a result_columns*matrix.ColumnCount matrix, so we reduce the triangle
                    // to a result_columns*result_columns dense matrix and add on the rest. 
                    // CopyTo will resize if necessary, so we just need to fill in the rest. 
                    ComplexMatrix restPart = matrix.GetSubmatrix(result_rows, result_columns - 1, 1, 0, intermediate_dim - 1, 1, TransposeOperation.Transpose);
                    restOfMatrix = restPart as ComplexDenseMatrix;
                    if (Object.ReferenceEquals(restOfMatrix, null))
                        restOfMatrix = restPart.ToDenseMatrix();
                }
            }

            // The first bit of multiplication, calculating the "real" result of 
            // Min(trangle_columns, trangle_rows) * matrix.ColumnCount. This is the portion for which this.a
            // has no zero entries. 
            int mainDiagonalLength = Math.Min(result_rows, result_columns);
            // A lower op(this) with more rows than columns has a block below the triangle. Its
            // product is written into result rows from result_columns on, and it must be formed
            // while the first result_columns rows still hold the unmultiplied rows of op(matrix),
            // before the triangular multiply overwrites them.
            if ((this.triangleMode == MatrixTriangle.Lower) && (result_rows > result_columns))
            {
                Array2D<DoubleComplex> rest;
                // The block starts after result_columns rows of column-major storage, or after
                // result_columns columns when the array holds the transpose.
                if (storageOrder == MatrixElementOrder.ColumnMajor)
                    rest = this.values.From(result_columns, 0);
                else
                    rest = this.values.From(0, result_columns);
                CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(
                    transposeA, transposeB,
                    result_rows - result_columns, intermediate_dim, result_columns,
                    1.0, rest, result.Storage, 0, result.Storage.From(result_columns, 0));
            }

            ComplexDenseMatrix resultMatrix = matrix as ComplexDenseMatrix;
            if (!Object.ReferenceEquals(resultMatrix, null))
            {
                // When the other operand is a row-major dense matrix, transposeB is switched
                // between Transpose and None before the remainder multiply-add below.
                if (resultMatrix.ElementOrder == MatrixElementOrder.RowMajor)
                {
                    switch (transposeB)
                    {
                    case TransposeOperation.None:
                    case TransposeOperation.Conjugate:
                        transposeB = TransposeOperation.Transpose;
                        break;
                    default:
                        transposeB = TransposeOperation.None;
                        break;
                    }
                }
            }

            // The side is swapped before the in-place triangular multiply, so when this point is
            // reached with side Right, the triangle is applied on the left of result, giving
            // op(this) times the copied rows.
            side = side == MatrixOperationSide.Left ? MatrixOperationSide.Right : MatrixOperationSide.Left;
            CoreImplementations.LinearAlgebra.TriangularMultiplyInPlace(
                side, triangleMode, transposeA, diagonalMode, mainDiagonalLength, result.ColumnCount, 1,
                values, result.Storage);

            // Upper remainder handling after the triangular multiply. Extra columns of op(this)
            // multiply the rows saved in restOfMatrix and are added with beta 1. Extra rows of
            // op(this) are zero, so the matching result rows are cleared, such as rows 3 and 4 for
            // a 5-by-3 upper matrix.
            if (this.triangleMode == MatrixTriangle.Upper)
            {
                if (result_columns > result_rows)
                {
                    Array2D<DoubleComplex> rest;
                    if (storageOrder == MatrixElementOrder.ColumnMajor)
                        rest = this.values.From(0, mainDiagonalLength);
                    else
                        rest = this.values.From(mainDiagonalLength, 0);
                    CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(
                        transposeA, transposeB,
                        result_rows, intermediate_dim, result_columns - result_rows,
                        1.0, rest, restOfMatrix.Storage, 1.0, result.Storage);
                }
                else if (result_columns < result_rows)
                {
                    for (int i = result_columns; i < result_rows; i++)
                        result.GetRow(i).SetValue(DoubleComplex.Zero);
                }
            }

            return result;
        }

        /// <summary>
        /// Computes the dense matrix times the triangular matrix. Only the first
        /// triangularMatrix.ColumnCount columns of the dense matrix are copied, and the triangle is
        /// applied to that copy from the right, in place. Row-major storage is handled with the
        /// same flip of triangle and transpose used elsewhere in this class.
        /// </summary>
        public static ComplexDenseMatrix Multiply(ComplexDenseMatrix DenseMatrix, ComplexTriangularMatrix triangularMatrix)
        {
            ComplexDenseMatrix result = DenseMatrix.GetSubmatrix(0, DenseMatrix.RowCount - 1, 0, triangularMatrix.ColumnCount - 1).ToDenseMatrix();
            MatrixTriangle triangle = triangularMatrix.triangleMode;
            TransposeOperation trans = TransposeOperation.None;
            if (triangularMatrix.storageOrder == MatrixElementOrder.RowMajor)
            {
                triangle = triangularMatrix.triangleMode == MatrixTriangle.Lower ? MatrixTriangle.Upper : MatrixTriangle.Lower;
                trans = TransposeOperation.Transpose;
            }
            CoreImplementations.LinearAlgebra.TriangularMultiplyInPlace(
                MatrixOperationSide.Right,
                triangle, trans, triangularMatrix.diagonalMode, result.RowCount,
                result.ColumnCount, 1, triangularMatrix.StorageArray, result.Storage);
            return result;
        }

        public override bool IsSingular()
        {
            // Singularity is only defined here for square matrices.
            if (RowCount != ColumnCount)
                throw ErrorHelper.MatrixShapeError();

            // A matrix with unit diagonal is never singular.
            if (diagonalMode == MatrixDiagonal.UnitDiagonal)
                return false;

            // Diagonal element i sits at Offset + i * (LeadingDimension + 1) in either storage
            // order, since transposing leaves the diagonal in place. With a leading dimension of
            // 4, the loop checks array indices Offset, Offset + 5, Offset + 10 and so on, and only
            // an exact complex zero counts as singular.
            int address = values.Offset;
            for (int i = 0; i < rowCount; i++)
            {
                if (values.Values[address] == 0)
                    return true;
                address += values.LeadingDimension + 1;
            }

            return false;
        }

        public override DoubleComplex GetDeterminant()
        {
            if (RowCount != ColumnCount)
                throw ErrorHelper.MatrixShapeError();

            // If this is a matrix with unit diagonal, the determinant is 1.
            if (diagonalMode == MatrixDiagonal.UnitDiagonal)
                return 1.0;

            // The determinant of a triangular matrix is the product of its diagonal, read with the
            // same LeadingDimension + 1 step as IsSingular; a diagonal of 2 and 3i gives 6i. For
            // large matrices the running product can overflow or underflow in floating point.
            int address = values.Offset;
            DoubleComplex det = values.Values[values.Offset];
            for (int i = 1; i < rowCount; i++)
            {
                address += values.LeadingDimension + 1;
                det *= values.Values[address];
            }

            return det;
        }

        public override ComplexMatrix GetInverse(bool overwrite)
        {
            if (RowCount != ColumnCount)
                throw ErrorHelper.MatrixShapeError();
            int info = 0;
            // With overwrite false, CloneData gives the copy its own column-major array before the
            // inversion writes to it; with overwrite true, the copy works on the array it got from
            // ShallowCopy.
            ComplexTriangularMatrix result = (ComplexTriangularMatrix)ShallowCopy();
            if (!overwrite)
                result.CloneData();
            MatrixTriangle invertTriangle = this.triangleMode;
            // The storage order is read from result after any cloning, because CloneData switches
            // the copy to column-major, and the triangle passed to the routine must describe the
            // array actually inverted.
            if (result.storageOrder == MatrixElementOrder.RowMajor)
                invertTriangle = this.triangleMode == MatrixTriangle.Lower ? MatrixTriangle.Upper : MatrixTriangle.Lower;
            Extreme.Mathematics.LinearAlgebra.Implementation.Decompositions.TriangularInvert(invertTriangle, this.diagonalMode, this.rowCount, result.values, out info);
            // A positive info from the inversion routine is reported as MatrixSingularException.
            if (info > 0)
                throw new MatrixSingularException();
            return result;
        }

        public override double EstimateConditionNumber()
        {
            if (RowCount != ColumnCount)
                throw ErrorHelper.MatrixShapeError();
            int info;
            double reciprocalCondition = 0.0;
            ComplexTriangularMatrix source = this;
            // The routine is given this.triangleMode unchanged, so row-major storage is first
            // copied to a column-major array in which that triangle is the one stored.
            if (storageOrder == MatrixElementOrder.RowMajor)
            {
                source = (ComplexTriangularMatrix)ShallowCopy();
                source.CloneData();
            }
            Extreme.Mathematics.LinearAlgebra.Implementation.Decompositions.TriangularEstimateCondition(
                MatrixNorm.OneNorm, this.triangleMode, this.diagonalMode, rowCount, source.values,
                out reciprocalCondition, out info);
            // The routine yields the reciprocal condition number in the one-norm; a reciprocal of
            // 0 gives positive infinity by double division.
            return 1.0 / reciprocalCondition;
        }

        public override Matrix GetRealPart()
        {
            TriangularMatrix result;
            if (triangleMode == MatrixTriangle.Upper)
                result = Matrix.CreateUpperTriangular(RowCount, ColumnCount);
            else
                result = Matrix.CreateLowerTriangular(RowCount, ColumnCount);
            // The real matrix gets the same diagonal mode, assigned directly to its unitDiagonal
            // field.
            result.unitDiagonal = diagonalMode;
            if (triangleMode == MatrixTriangle.Lower)
            {
                // Only the stored triangle is copied, row by row for lower and column by column
                // for upper, reading through GetValue. In a 3-by-2 lower matrix, row 2 copies
                // columns 0 and 1, since j stops at min(2, 1).
                if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                {
                    for (int i = 0; i < RowCount; i++)
                        for (int j = 0; j <= Math.Min(i, ColumnCount-1); j++)
                            result.SetValue(GetValue(i, j).Re, i, j);
                }
                else
                {
                    // With a unit diagonal the loop stops before the diagonal, because those
                    // elements are implied ones and are not copied.
                    for (int i = 0; i < RowCount; i++)
                        for (int j = 0; j < Math.Min(i, ColumnCount); j++)
                            result.SetValue(GetValue(i, j).Re, i, j);
                }
            }
            else
            {
                // For a 2-by-3 upper matrix with a stored diagonal, column 2 copies rows 0 and 1,
                // since i stops at min(2, 1).
                if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                {
                    for (int j = 0; j < ColumnCount; j++)
                        for (int i = 0; i <= Math.Min(j, RowCount-1); i++)
                            result.SetValue(GetValue(i, j).Re, i, j);
                }
                else
                {
                    for (int j = 0; j < ColumnCount; j++)
                        for (int i = 0; i < Math.Min(j, RowCount); i++)
                            result.SetValue(GetValue(i, j).Re, i, j);
                }
            }
            return result;
        }

        public override Matrix GetImaginaryPart()
        {
            TriangularMatrix result;
            if (triangleMode == MatrixTriangle.Upper)
                result = Matrix.CreateUpperTriangular(RowCount, ColumnCount);
            else
                result = Matrix.CreateLowerTriangular(RowCount, ColumnCount);
            result.unitDiagonal = diagonalMode;
            // In the stored-diagonal case this walks the stored triangle as GetRealPart does,
            // keeping the imaginary part of each element read through GetValue.
            if (triangleMode == MatrixTriangle.Lower)
            {
                if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                {
                    for (int i = 0; i < RowCount; i++)
                        for (int j = 0; j <= Math.Min(i, ColumnCount-1); j++)
                            result.SetValue(GetValue(i, j).Im, i, j);
                }
                else
                {
                    for (int i = 0; i < RowCount; i++)
                        for (int j = 0; j < Math.Min(i, ColumnCount-1); j++)
                            result.SetValue(GetValue(i, j).Im, i, j);
                }
            }
            else
            {
                if (diagonalMode == MatrixDiagonal.NonUnitDiagonal)
                {
                    for (int j = 0; j < ColumnCount; j++)
                        for (int i = 0; i <= Math.Min(j, RowCount-1); i++)
                            result.SetValue(GetValue(i, j).Im, i, j);
                }
                else
                {
                    for (int j = 0; j < ColumnCount; j++)
                        for (int i = 0; i < Math.Min(j, RowCount-1); i++)
                            result.SetValue(GetValue(i, j).Im, i, j);
                }
            }
            return result;
        }
 
        #endregion
        #region Clone-related members

        public override void CloneData()
        {
            // Copies into a fresh column-major array, so after this call ElementOrder reports
            // ColumnMajor and the matrix no longer shares its array with any view it came from.
            CloneData(MatrixElementOrder.ColumnMajor);
        }

        public void CloneData(MatrixElementOrder elementOrder)
        {
            // A row-major array holds the transpose, so it is allocated with the dimensions
            // swapped: ColumnCount by RowCount.
            Array2D<DoubleComplex> newValues = elementOrder == MatrixElementOrder.ColumnMajor
                ? new Array2D<DoubleComplex>(RowCount, ColumnCount)
                : new Array2D<DoubleComplex>(ColumnCount, RowCount);
            // When the order does not change, only the stored triangle is copied. In a row-major
            // array, the logical upper triangle of a RowCount-by-ColumnCount matrix is the lower
            // triangle of a ColumnCount-by-RowCount array, hence the swapped mode and sizes.
            if (storageOrder == elementOrder)
            {
                if (elementOrder == MatrixElementOrder.ColumnMajor)
                    Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebra.Copy(triangleMode, RowCount, ColumnCount, values, newValues);
                else
                    Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebra.Copy(
                        triangleMode == MatrixTriangle.Lower ? MatrixTriangle.Upper : MatrixTriangle.Lower,
                        ColumnCount, RowCount, values, newValues);
            }
            else
            {
                // When the order changes, each stored column of a column-major source becomes a
                // row of the new transposed layout. For an upper matrix, storage column j holds
                // rows 0 to j, so j + 1 entries are copied; for a lower one it holds rows j to the
                // end, so rowCount - j entries are copied.
                if (this.storageOrder == MatrixElementOrder.ColumnMajor)
                {
                    if (triangleMode == MatrixTriangle.Upper)
                    {
                        for (int j = 0; j < ColumnCount; j++)
                            CoreImplementations.LinearAlgebra.Copy(j + 1, this.values.Column(j), newValues.Row(j));
                    }
                    else
                    {
                        for (int j = 0; j < ColumnCount; j++)
                            CoreImplementations.LinearAlgebra.Copy(this.rowCount - j, this.values.ColumnFrom(j, j), newValues.RowFrom(j, j));
                    }
                }
                else
                {
                    if (triangleMode == MatrixTriangle.Upper)
                    {
                        for (int i = 0; i < RowCount; i++)
                            CoreImplementations.LinearAlgebra.Copy(this.rowCount - i,
                                this.values.RowFrom(i, i), newValues.ColumnFrom(i, i));
                    }
                    else
                    {
                        for (int i = 0; i < RowCount; i++)
                            CoreImplementations.LinearAlgebra.Copy(i + 1,
                                this.values.Row(i), newValues.Column(i));
                    }
                }
            }
            // The new array and order are swapped in together so GetValue keeps reading the right
            // slots; the hidden triangle of the new array is left as allocated.
            this.values = newValues;
            this.storageOrder = elementOrder;
        }

        #endregion
    }
}
