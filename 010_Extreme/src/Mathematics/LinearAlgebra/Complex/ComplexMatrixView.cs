using System;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Represents a view of a complex double-precision floating-point matrix.
    /// </summary>
    public sealed class ComplexMatrixView : ComplexMatrix
    {
        #region Private Fields

        /// <summary>
        /// Every element of the view maps back to this matrix, so writes through the view change it
        /// and never a copy.
        /// </summary>
        private ComplexMatrix matrix;
        private int startRow;
        private int startColumn;
        private int rowStride;
        private int columnStride;
        private TransposeOperation transposeOperation;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a transposed view of a matrix.
        /// </summary>
        /// <param name="matrix">The matrix of which to create a transposed view.</param>
        public ComplexMatrixView(ComplexMatrix matrix, TransposeOperation transposeOperation)
            : this(matrix, 0, matrix.RowCount - 1, 1, 0, matrix.ColumnCount - 1, 1, transposeOperation)
        {
        }

        /// <summary>
        /// Creates a transposed view of a matrix.
        /// </summary>
        /// <param name="matrix">The matrix of which to create a transposed view.</param>
        /// <param name="startRow">The starting position of the row range determining
        /// the extent of the view.</param>
        /// <param name="endRow">The ending position of the row range determining
        /// the extent of the view.</param>
        /// <param name="rowStride">The distance between successive rows in the matrix.</param>
        /// <param name="startColumn">The starting position of the column range determining
        /// the extent of the view.</param>
        /// <param name="endColumn">The ending position of the column range determining
        /// the extent of the view.</param>
        /// <param name="columnStride">The distance between successive columns in the matrix.</param>
        public ComplexMatrixView(ComplexMatrix matrix,
            int startRow, int endRow, int rowStride,
            int startColumn, int endColumn, int columnStride,
            TransposeOperation transposeOperation)
            : base(1 + (endRow - startRow) / rowStride, 1 + (endColumn - startColumn) / columnStride)
        {
            // The base constructor has already dereferenced matrix for the counts before this
            // check runs, so a null argument only reaches it through the eight-argument overload.
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");
            this.matrix = matrix;
            this.startRow = startRow;
            this.startColumn = startColumn;
            this.rowStride = rowStride;
            this.columnStride = columnStride;

            this.transposeOperation = transposeOperation;
            if (this.transposeOperation == TransposeOperation.Transpose ||
                this.transposeOperation == TransposeOperation.ConjugateTranspose)
            {
                // The base constructor sized the view from the untransposed ranges, so a
                // transposed view swaps the counts afterwards; for rows 0..4 step 2 and columns
                // 0..5 step 1 that gives 3 by 6, then 6 by 3.
                int temp = rowCount;
                rowCount = columnCount;
                columnCount = temp;
            }
        }


        /// <summary>
        /// Builds a view over the same data with a new operation; the counts come from the source
        /// view's range.
        /// </summary>
        private ComplexMatrixView(ComplexMatrixView view, TransposeOperation transposeOperation)
            : base(0, 0)
        {
            this.matrix = view.matrix;
            this.startRow = view.startRow;
            this.startColumn = view.startColumn;
            this.rowStride = view.rowStride;
            this.columnStride = view.columnStride;

            int rows = view.RowCount, columns = view.ColumnCount;
            if (view.transposeOperation == TransposeOperation.Transpose ||
                view.transposeOperation == TransposeOperation.ConjugateTranspose)
            {
                rows = view.ColumnCount;
                columns = view.RowCount;
            }

            this.transposeOperation = transposeOperation;
            if (this.transposeOperation == TransposeOperation.Transpose ||
                this.transposeOperation == TransposeOperation.ConjugateTranspose)
            {
                // With a transpose, view row i maps to underlying column i, so the view is as tall
                // as the selected range is wide.
                this.rowCount = columns;
                this.columnCount = rows;
            }
            else
            {
                this.rowCount = rows;
                this.columnCount = columns;
            }
        }


        #endregion

        #region ComplexMatrix Members

        /// <summary>
        /// Determines if an element is writable.
        /// </summary>
        /// <returns>True if the element is writable; false otherwise.</returns>
        public override bool IsElementWritable(int row, int column)
        {
            // Bounds are checked against the view's own counts, which are already swapped for
            // transposed views.
            if (row < 0 || row >= rowCount)
                throw new ArgumentOutOfRangeException("row");
            if (column < 0 || column >= columnCount)
                throw new ArgumentOutOfRangeException("column");

            if (this.transposeOperation == TransposeOperation.None ||
                this.transposeOperation == TransposeOperation.Conjugate)
            {
                return matrix.IsElementWritable(
                    startRow + rowStride * row, startColumn + columnStride * column);
            }
            // For a transposed view the view's column picks the underlying row and the view's row
            // picks the underlying column, each through its own start and stride.
            return matrix.IsElementWritable(
                    startRow + rowStride * column, startColumn + columnStride * row);
        }


        /// <summary>
        /// Gets the value of the element at the specified row and column.
        /// </summary>
        /// <param name="row">The row number of the element.</param>
        /// <param name="column">The column number of the element.</param>
        /// <returns>The value of the element at the specified row and column.</returns>
        /// <remarks>
        /// If the matrix has an underlying data structure, this method will
        /// access its underlying structure directly without checking if the
        /// specified row and column are within the bounds of the matrix.
        /// Always use the <see cref="RowCount"/> and <see cref="ColumnCount"/>
        /// properties when accessing a matrix without bounds checking to
        /// ensure correct behavior.
        /// </remarks>
        public override DoubleComplex GetValue(int row, int column)
        {
            switch (transposeOperation)
            {
                case TransposeOperation.None:
                    // No bounds check here, so an index past the view can reach elements of the
                    // underlying matrix outside the view's range.
                    return matrix[startRow + rowStride * row, startColumn + columnStride * column];
                case TransposeOperation.Transpose:
                    return matrix[startRow + rowStride * column, startColumn + columnStride * row];
                case TransposeOperation.Conjugate:
                    DoubleComplex retval =
                        matrix[startRow + rowStride * row, startColumn + columnStride * column];
                    // A conjugated view stores nothing of its own; every read conjugates the
                    // stored value.
                    return retval.Conjugate();
                case TransposeOperation.ConjugateTranspose:
                    return matrix[startRow + rowStride * column, startColumn + columnStride * row].Conjugate();
            }

            // Not supposed to get there.
            Assert.True(false);
            // Only reached if transposeOperation holds a value outside the four cases.
            return DoubleComplex.NaN;
        }

        /// <summary>
        /// Sets the element of a matrix at the specified row and column to the given value.
        /// </summary>
        /// <param name="value">The value to assign to the specified element.</param>
        /// <param name="row">The row number of the element to set.</param>
        /// <param name="column">The column number of the element to set.</param>
        public override void SetValue(DoubleComplex value, int row, int column)
        {
            switch (transposeOperation)
            {
                case TransposeOperation.None:
                    matrix[startRow + rowStride * row, startColumn + columnStride * column] = value;
                    break;
                case TransposeOperation.Transpose:
                    matrix[startRow + rowStride * column, startColumn + columnStride * row] = value;
                    break;
                case TransposeOperation.Conjugate:
                    // Writes are conjugated on the way in so that a later read, which conjugates
                    // again, returns the value that was set.
                    matrix[startRow + rowStride * row, startColumn + columnStride * column] = value.Conjugate();
                    break;
                case TransposeOperation.ConjugateTranspose:
                    matrix[startRow + rowStride * column, startColumn + columnStride * row] =
                        value.Conjugate();
                    break;
            }
        }

        /// <summary>
        /// Returns a new matrix containing the transpose of the current matrix.
        /// </summary>
        /// <returns>A new matrix containing the transpose of the current matrix.</returns>
        public override ComplexMatrix Transpose()
        {
            // The new operation combines the current one with a transpose: transposing twice
            // cancels, and conjugation carries over.
            TransposeOperation newTransposeOperation = TransposeOperation.None;
            switch (transposeOperation)
            {
                case TransposeOperation.None:
                    newTransposeOperation = TransposeOperation.Transpose;
                    break;
                case TransposeOperation.Transpose:
                    // Undoing a plain transpose yields a plain view limited to this view's range
                    // and strides.
                    newTransposeOperation = TransposeOperation.None;
                    break;
                case TransposeOperation.Conjugate:
                    newTransposeOperation = TransposeOperation.ConjugateTranspose;
                    break;
                case TransposeOperation.ConjugateTranspose:
                    newTransposeOperation = TransposeOperation.Conjugate;
                    break;
            }
            return new ComplexMatrixView(this, newTransposeOperation);
        }


        /// <summary>
        /// Returns a new matrix containing the complex conjugate of the
        /// current matrix.
        /// </summary>
        /// <returns>A new matrix containing the complex conjugate of the
        /// current matrix.</returns>
        public override ComplexMatrix Conjugate()
        {
            // The new operation combines the current one with a conjugation; conjugating twice
            // cancels, and any transpose is kept.
            TransposeOperation newTransposeOperation = TransposeOperation.None;
            switch (transposeOperation)
            {
                case TransposeOperation.None:
                    newTransposeOperation = TransposeOperation.Conjugate;
                    break;
                case TransposeOperation.Transpose:
                    newTransposeOperation = TransposeOperation.ConjugateTranspose;
                    break;
                case TransposeOperation.Conjugate:
                    newTransposeOperation = TransposeOperation.None;
                    break;
                case TransposeOperation.ConjugateTranspose:
                    newTransposeOperation = TransposeOperation.Transpose;
                    break;
            }
            return new ComplexMatrixView(this, newTransposeOperation);
        }


        /// <summary>
        /// Returns a new matrix containing the conjugate transpose of the current matrix.
        /// </summary>
        /// <returns>A new matrix containing the conjugate transpose of the current matrix.</returns>
        public override ComplexMatrix ConjugateTranspose()
        {
            // The new operation combines the current one with a conjugate transpose; applying it
            // to an existing conjugate transpose cancels both.
            TransposeOperation newTransposeOperation = TransposeOperation.None;
            switch (transposeOperation)
            {
                case TransposeOperation.None:
                    newTransposeOperation = TransposeOperation.ConjugateTranspose;
                    break;
                case TransposeOperation.Transpose:
                    newTransposeOperation = TransposeOperation.Conjugate;
                    break;
                case TransposeOperation.Conjugate:
                    newTransposeOperation = TransposeOperation.Transpose;
                    break;
                case TransposeOperation.ConjugateTranspose:
                    newTransposeOperation = TransposeOperation.None;
                    break;
            }
            return new ComplexMatrixView(this, newTransposeOperation);
        }


        /// <summary>
        /// Start, end and stride are in view coordinates and are mapped through this view's start
        /// and stride; the strides multiply, so a view stride of 2 and a requested stride of 3 read
        /// every sixth underlying column.
        /// </summary>
        public override ComplexVector GetRow(int row, int startColumn, int endColumn, int columnStride)
        {
            switch (transposeOperation)
            {
                case TransposeOperation.None:
                    return this.matrix.GetRow(
                        this.startRow + this.rowStride * row,
                        this.startColumn + this.columnStride * startColumn,
                        this.startColumn + this.columnStride * endColumn,
                        this.columnStride * columnStride);
                case TransposeOperation.Transpose:
                    // A row of a transposed view is a column of the underlying matrix, with the
                    // view's column range mapped onto the underlying rows.
                    return this.matrix.GetColumn(
                        this.startColumn + this.columnStride * row,
                        this.startRow + this.rowStride * startColumn,
                        this.startRow + this.rowStride * endColumn,
                        this.rowStride * columnStride);
                case TransposeOperation.Conjugate:
                    ComplexVector retvalV =
                        this.matrix.GetRow(
                        this.startRow + this.rowStride * row,
                        this.startColumn + this.columnStride * startColumn,
                        this.startColumn + this.columnStride * endColumn,
                        this.columnStride * columnStride);
                    // A conjugation is applied by flipping the flag on a returned vector view, or
                    // by wrapping any other vector in a conjugating view over its full length.
                    ComplexVectorView viewV = retvalV as ComplexVectorView;
                    if (object.ReferenceEquals(viewV, null))
                        return new ComplexVectorView(retvalV, 0, retvalV.Length - 1, 1, true);
                    // Flipping rather than setting lets an already conjugated vector view go back
                    // to plain values.
                    viewV.isConjugated = !viewV.isConjugated;
                    return viewV;
                case TransposeOperation.ConjugateTranspose:
                    ComplexVector retval =
                        this.matrix.GetColumn(
                        this.startColumn + this.columnStride * row,
                        this.startRow + this.rowStride * startColumn,
                        this.startRow + this.rowStride * endColumn,
                        this.rowStride * columnStride);
                    ComplexVectorView view = retval as ComplexVectorView;
                    if (object.ReferenceEquals(view, null))
                        return new ComplexVectorView(retval, 0, retval.Length - 1, 1, true);
                    view.isConjugated = !view.isConjugated;
                    return view;
            }

            // Only reached if transposeOperation holds a value outside the four cases.
            return null;
        }
        /// <summary>
        /// Mirrors GetRow: a column of a transposed view is a row of the underlying matrix, and
        /// strides multiply the same way.
        /// </summary>
        public override ComplexVector GetColumn(int column, int startRow, int endRow, int rowStride)
        {
            switch (transposeOperation)
            {
                case TransposeOperation.None:
                    return this.matrix.GetColumn(
                        this.startColumn + this.columnStride * column,
                        this.startRow + this.rowStride * startRow,
                        this.startRow + this.rowStride * endRow,
                        this.rowStride * rowStride);
                case TransposeOperation.Transpose:
                    return this.matrix.GetRow(
                        this.startRow + this.rowStride * column,
                        this.startColumn + this.columnStride * startRow,
                        this.startColumn + this.columnStride * endRow,
                        this.columnStride * rowStride);
                case TransposeOperation.Conjugate:
                    ComplexVector retvalV =
                        this.matrix.GetColumn(
                        this.startColumn + this.columnStride * column,
                        this.startRow + this.rowStride * startRow,
                        this.startRow + this.rowStride * endRow,
                        this.rowStride * rowStride);
                    ComplexVectorView viewV = retvalV as ComplexVectorView;
                    if (object.ReferenceEquals(viewV, null))
                        return new ComplexVectorView(retvalV, 0, retvalV.Length - 1, 1, true);
                    viewV.isConjugated = !viewV.isConjugated;
                    return viewV;
                case TransposeOperation.ConjugateTranspose:
                    ComplexVector retval =
                        this.matrix.GetRow(
                        this.startRow + this.rowStride * column,
                        this.startColumn + this.columnStride * startRow,
                        this.startColumn + this.columnStride * endRow,
                        this.columnStride * rowStride);
                    ComplexVectorView view = retval as ComplexVectorView;
                    if (object.ReferenceEquals(view, null))
                        return new ComplexVectorView(retval, 0, retval.Length - 1, 1, true);
                    view.isConjugated = !view.isConjugated;
                    return view;
            }

            // Only reached if transposeOperation holds a value outside the four cases.
            return null;
        }


        public override void CloneData()
        {
            // Copies what the view currently shows into a dense matrix, then resets to an identity
            // mapping so the view no longer shares storage with the old matrix.
            this.matrix = this.ToDenseMatrix();
            // These resets must follow the copy, since ToDenseMatrix reads through the old start,
            // stride and operation.
            this.startRow = this.startColumn = 0;
            this.rowStride = this.columnStride = 1;
            this.transposeOperation = TransposeOperation.None;
        }

        #endregion
    }
}
