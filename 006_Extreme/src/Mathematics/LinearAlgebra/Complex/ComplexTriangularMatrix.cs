namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    using System;

    /// <summary>
    /// Represents a triangular matrix with complex entries.
    /// </summary>
    public sealed class ComplexTriangularMatrix : ComplexMatrix
    {
        /// <summary>
        /// Backing storage shared with any view or source matrix built with reuse enabled, so
        /// writes through this matrix are visible in the source and vice versa.
        /// </summary>
        internal DoubleComplex[] data;
        internal MatrixElementOrder elementOrder;
        /// <summary>
        /// Distance in elements between the starts of consecutive columns (column-major) or rows
        /// (row-major); at least the length of one column or row.
        /// </summary>
        internal int stride;
        /// <summary>
        /// Index in data of entry (0,0), so a triangle can be cut from a larger array without
        /// copying.
        /// </summary>
        internal int offset;
        internal MatrixTriangleMode triangleMode;
        /// <summary>
        /// With UnitDiagonal the stored diagonal entries are never read; GetValue returns 1 there
        /// and SetValue refuses to write them.
        /// </summary>
        internal MatrixDiagonalMode unitDiagonal;

        public static ComplexTriangularMatrix ExtractUpperTriangle(ComplexGeneralMatrix matrix)
        {
            return ComplexTriangularMatrix.ExtractUpperTriangle(
                    matrix, MatrixDiagonalMode.NonUnitDiagonal);
        }

        public static ComplexTriangularMatrix ExtractUpperTriangle(
                ComplexGeneralMatrix matrix, MatrixDiagonalMode unitDiagonal)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            // The result shares the general matrix's array, so later writes below the diagonal of
            // the source are ignored here, and writes to this triangle change the source.
            var result = new ComplexTriangularMatrix(
                MatrixTriangleMode.Upper,
                matrix.rowCount, matrix.columnCount,
                matrix.data, matrix.offset, matrix.stride,
                unitDiagonal, matrix.elementOrder, true);

            return result;
        }

        public static ComplexTriangularMatrix ExtractUpperTriangle(
            ComplexGeneralMatrix matrix, 
            int rowCount,
            int columnCount,
            MatrixDiagonalMode unitDiagonal)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");
            // A smaller count cuts a leading block, e.g. rowCount 2 and columnCount 3 from a 4x4
            // matrix give the top-left 2x3 triangle over the same array.
            if (rowCount < 0 || rowCount > matrix.rowCount)
                ThrowException.ArgumentOutOfRange("rowCount");
            if (columnCount < 0 || columnCount > matrix.columnCount)
                ThrowException.ArgumentOutOfRange("columnCount");

            var result = new ComplexTriangularMatrix(
                MatrixTriangleMode.Upper,
                rowCount, columnCount,
                matrix.data, matrix.offset, matrix.stride,
                unitDiagonal, matrix.elementOrder, true);

            return result;
        }

        public static ComplexTriangularMatrix ExtractUpperTriangle(ComplexHermitianMatrix matrix)
        {
            return ComplexTriangularMatrix.ExtractUpperTriangle(
                matrix, MatrixDiagonalMode.NonUnitDiagonal);
        }

        public static ComplexTriangularMatrix ExtractUpperTriangle(
                ComplexHermitianMatrix matrix, MatrixDiagonalMode unitDiagonal)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");
            // Only the stored triangle of a Hermitian matrix holds data, so the requested triangle
            // must match the stored one.
            if (matrix.triangleMode != MatrixTriangleMode.Upper)
                ThrowException.InvalidOperation();

            // The element order passed here is always ColumnMajor, because the check above has
            // already required an upper triangle.
            var result = new ComplexTriangularMatrix(
                MatrixTriangleMode.Upper,
                matrix.rowCount, matrix.columnCount, matrix.data,
                matrix.offset, matrix.stride, unitDiagonal,
                (matrix.triangleMode == MatrixTriangleMode.Upper ?
                    MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor), true);

            return result;
        }

        public static ComplexTriangularMatrix ExtractLowerTriangle(
            ComplexGeneralMatrix matrix,
            int rowCount, int columnCount, 
            MatrixDiagonalMode unitDiagonal)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");
            if (rowCount < 0 || rowCount > matrix.rowCount)
                ThrowException.ArgumentOutOfRange("rowCount");
            if (columnCount < 0 || columnCount > matrix.columnCount)
                ThrowException.ArgumentOutOfRange("columnCount");

            var result = new ComplexTriangularMatrix(
                MatrixTriangleMode.Lower, rowCount, columnCount, 
                matrix.data, matrix.offset, matrix.stride, 
                unitDiagonal, matrix.elementOrder, true);

            return result;
        }

        public static ComplexTriangularMatrix ExtractLowerTriangle(
                ComplexGeneralMatrix matrix, MatrixDiagonalMode unitDiagonal)
        {
            return ComplexTriangularMatrix.ExtractLowerTriangle(
                matrix, matrix.rowCount, matrix.columnCount, unitDiagonal);
        }

        public static ComplexTriangularMatrix ExtractLowerTriangle(ComplexGeneralMatrix matrix)
        {
            return ComplexTriangularMatrix.ExtractLowerTriangle(
                matrix, matrix.rowCount, matrix.columnCount, 
                MatrixDiagonalMode.NonUnitDiagonal);
        }

        public static ComplexTriangularMatrix ExtractLowerTriangle(ComplexHermitianMatrix matrix)
        {
            return ComplexTriangularMatrix.ExtractLowerTriangle(
                    matrix, MatrixDiagonalMode.NonUnitDiagonal);
        }

        public static ComplexTriangularMatrix ExtractLowerTriangle(
                ComplexHermitianMatrix matrix, MatrixDiagonalMode unitDiagonal)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");
            if (matrix.triangleMode != MatrixTriangleMode.Lower)
                ThrowException.InvalidOperation();

            // The element order passed here is always ColumnMajor, because the check above has
            // already required a lower triangle.
            var result = new ComplexTriangularMatrix(
                MatrixTriangleMode.Lower,
                matrix.rowCount, matrix.columnCount, matrix.data,
                matrix.offset, matrix.stride, unitDiagonal,
                (matrix.triangleMode == MatrixTriangleMode.Lower ?
                    MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor), true);

            return result;
        }

        public ComplexTriangularMatrix(MatrixTriangleMode triangleMode, int rowCount)
            : this(triangleMode, rowCount, rowCount, MatrixDiagonalMode.NonUnitDiagonal)
        { }

        public ComplexTriangularMatrix(MatrixTriangleMode triangleMode, int rowCount, int columnCount)
            : this(triangleMode, rowCount, columnCount, MatrixDiagonalMode.NonUnitDiagonal)
        { }

        public ComplexTriangularMatrix(MatrixTriangleMode triangleMode, int rowCount, int columnCount,
                MatrixDiagonalMode diagonal)
            : base(rowCount, columnCount)
        {
            // A fresh column-major array with stride equal to rowCount, e.g. a 3x2 matrix uses
            // stride 3 and puts (1,1) at index 4.
            this.data = new DoubleComplex[rowCount * columnCount];
            this.elementOrder = MatrixElementOrder.ColumnMajor;
            this.stride = rowCount;
            this.triangleMode = triangleMode;
            this.unitDiagonal = diagonal;
        }

        public ComplexTriangularMatrix(MatrixTriangleMode triangleMode, int rowCount,
                int columnCount, DoubleComplex[] data, MatrixElementOrder order)
            : this(triangleMode, rowCount, columnCount, data, MatrixDiagonalMode.NonUnitDiagonal,
                   order, false)
        { }

        public ComplexTriangularMatrix(MatrixTriangleMode triangleMode, int rowCount, DoubleComplex[] data)
            : this(triangleMode, rowCount, rowCount, data,
                    MatrixDiagonalMode.NonUnitDiagonal, MatrixElementOrder.ColumnMajor, false)
        { }

        /// <summary>
        /// The default stride is the length of one column for column-major data and of one row for
        /// row-major data, with offset 0.
        /// </summary>
        public ComplexTriangularMatrix(MatrixTriangleMode triangleMode, int rowCount,
                int columnCount, DoubleComplex[] data, MatrixDiagonalMode diagonal,
                MatrixElementOrder order, bool reuseComponentArray)
            : this(triangleMode, rowCount, columnCount, data, 0,
                   order == MatrixElementOrder.ColumnMajor ? rowCount : columnCount,
                   diagonal, order, reuseComponentArray)
        { }

        internal ComplexTriangularMatrix(MatrixTriangleMode triangleMode, int rowCount, int columnCount,
                DoubleComplex[] data, int offset, int stride, MatrixDiagonalMode diagonal,
                MatrixElementOrder order,
                bool reuseComponentArray)
            : base(rowCount, columnCount)
        {
            this.data = data;
            this.offset = offset;
            this.stride = stride;
            this.elementOrder = order;
            this.triangleMode = triangleMode;
            this.unitDiagonal = diagonal;

            // Without reuse, CloneData copies the triangle into a new column-major array, so the
            // caller's array is not shared afterwards.
            if (!reuseComponentArray)
                this.CloneData();
        }

        /// <summary>
        /// Gets the order of the matrix elements in memory.
        /// </summary>
        /// <value>The order of the matrix elements in memory.</value>
        public override MatrixElementOrder ElementOrder
        {
            get { return this.elementOrder; }
        }

        /// <summary>
        /// Determines whether the specified component is writable.
        /// </summary>
        /// <param name="row">A integer value that specifies the row of the component to query.</param>
        /// <param name="column">A integer value that specifies the column of the component to query.</param>
        /// <returns><c>true</c> if the component is writable; otherwise, <c>false</c>.</returns>
        public override bool IsComponentWritable(int row, int column)
        {
            if (row < 0 || row >= this.rowCount)
                ThrowException.ArgumentOutOfRange("row");
            if (column < 0 || column >= this.columnCount)
                ThrowException.ArgumentOutOfRange("column");

            // Entries outside the triangle are structural zeros and cannot be written.
            if (this.triangleMode == MatrixTriangleMode.Upper)
            {
                if (row > column)
                    return false;
            }
            else
            {
                if (column > row)
                    return false;
            }

            // The unit diagonal is implied and has no writable storage.
            if (row == column && this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                return false;

            return true;
        }

        /// <summary>
        /// Gets the value of the matrix entry in the specified row and column.
        /// </summary>
        /// <param name="row">A integer value that specifies the row.</param>
        /// <param name="column">A integer value that specifies the column.</param>
        public override DoubleComplex GetValue(int row, int column)
        {
            // Zeros outside the triangle and the implied unit diagonal are returned without
            // reading data, so stale values there are never seen.
            if (this.triangleMode == MatrixTriangleMode.Upper)
            {
                if (row > column)
                    return 0;
            }
            else
            {
                if (column > row)
                    return 0;
            }

            if (row == column && this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                return 1;

            // Column-major: (r,c) sits at offset + r + c*stride; row-major: at offset + r*stride +
            // c.
            if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                return this.data[this.offset + row + column * this.stride];
            else
                return this.data[this.offset + row * this.stride + column];
        }

        /// <summary>
        /// Sets the value of the matrix entry in the specified row and column.
        /// </summary>
        /// <param name="value">The new value of the matrix entry. </param>
        /// <param name="row">A integer value that specifies the row.</param>
        /// <param name="column">A integer value that specifies the column.</param>
        public override void SetValue(DoubleComplex value, int row, int column)
        {
            // Writes are refused, not ignored, so callers learn that the entry is structural.
            if (this.triangleMode == MatrixTriangleMode.Upper)
            {
                if (row > column)
                    throw new ComponentReadOnlyException();
            }
            else
            {
                if (column > row)
                    throw new ComponentReadOnlyException();
            }

            if (row == column && this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                throw new ComponentReadOnlyException();

            if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                this.data[this.offset + row + column * this.stride] = value;
            else
                this.data[this.offset + row * this.stride + column] = value;
        }

        /// <summary>
        /// Gets the triangle mode that determines the structure of the matrix.
        /// </summary>
        /// <value>The triangle mode determines the structure of the matrix.</value> 
        public MatrixTriangleMode TriangleMode
        {
            get { return this.triangleMode; }
        }

        /// <summary>
        /// Gets a value indicating whether the diagonal elements are ommitted or assumed to have unit value.
        /// </summary>
        /// <value>An enumerated type indicating whether the diagonal elements are ommitted.</value>
        public MatrixDiagonalMode DiagonalMode
        {
            get { return this.unitDiagonal; }
        }

        /// <summary>
        /// Gets a value indicating whether the diagonal elements have unit value.
        /// </summary>
        /// <value><c>true</c> if the diagonal elements have unit value; otherwise, <c>false</c>.</value>
        public bool IsUnitDiagonal
        {
            get { return this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal; }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is upper triangular.
        /// </summary>
        /// <value>
        /// <c>true</c> if the matrix is upper triangular; otherwise, <c>false</c>.
        /// </value>
        public bool IsUpperTriangular
        {
            get { return this.triangleMode == MatrixTriangleMode.Upper; }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is lower triangular.
        /// </summary>
        /// <value>
        /// <c>true</c> if the matrix is lower triangular; otherwise, <c>false</c>.
        /// </value>
        public bool IsLowerTriangular
        {
            get { return this.triangleMode == MatrixTriangleMode.Lower; }
        }

        /// <summary>
        /// Gets the diagonal indicated by the supplied <paramref name="index"/>.
        /// </summary>
        /// <param name="index">
        /// The offset of the diagonal from the main diagonal. Use zero for the main diagonal, 
        /// a positive value for diagonals above the main diagonal, and a negative value for 
        /// diagonals below the main diagonal.
        /// </param>
        /// <returns>
        /// A vector containing the view of the matrix entries on the diagonal
        /// indicated by the supplied <paramref name="index"/>.
        /// </returns>
        public override ComplexVector GetDiagonal(int index)
        {
            // Valid indexes run from -(rowCount-1) to columnCount-1.
            if (index <= -rowCount)
                ThrowException.ArgumentOutOfRange("index");
            if (index >= columnCount)
                ThrowException.ArgumentOutOfRange("index");

            // If the matrix has a unit diagonal and the requested diagonal 
            // is the main diagonal, we return a constant vector.

            if (index == 0 && this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                return new ComplexConstantVector(Math.Min(rowCount, columnCount), DoubleComplex.One);

            // If the matrix is upper triangular and the requested diagonal 
            // is a lower diagonal, we return a constant vector.
            if (this.triangleMode == MatrixTriangleMode.Upper)
            {
                if (index < 0)
                {
                    // Length of the diagonal index below the main diagonal, e.g. a 4x3 matrix with
                    // index -2 gives min(2,3) = 2 entries.
                    return new ComplexConstantVector(Math.Min(rowCount + index, columnCount), DoubleComplex.Zero);
                }
            }

            // If the matrix is lower triangular and the requested diagonal 
            // is an upper diagonal, we return a constant vector.
            if (this.triangleMode == MatrixTriangleMode.Lower)
            {
                if (index > 0)
                {
                    return new ComplexConstantVector(Math.Min(columnCount - index, rowCount), DoubleComplex.Zero);
                }
            }

            // The for remaining diagonals, we'll return a vector referring to 
            // the array of matrix entries.
            if (this.elementOrder == MatrixElementOrder.RowMajor)
                index = -index; // Exchange positive and negative index

            // A step of 1 + stride moves one row and one column at once; diagonal k above the main
            // one starts k columns in, at offset + k*stride.
            if (index > 0)
                return new ComplexGeneralVector(Math.Min(rowCount, columnCount - index),
                    this.data, this.offset + index * this.stride, 1 + this.stride);
            else
                return new ComplexGeneralVector(Math.Min(rowCount + index, columnCount),
                    this.data, this.offset - index, 1 + this.stride);
        }

        /// <summary>
        /// Increments the specified vector by the product of the matrix and the 
        /// specified vector. Optionally this matrix, or its transpose, is multiplied
        /// with the vector.
        /// </summary>
        /// <param name="alpha">A scalar that multiplies the product of the matrix and the
        /// specified vector.</param>
        /// <param name="vector">The object that contains the data to add to
        /// the result, and which optionally is multiplied by this matrix.</param>
        /// <param name="beta">A scalar that multiplies the resulting vector before the matrix
        /// vector product is added to it.</param>
        /// <param name="trans"><see cref="TransposeOperation.None"/> to use this matrix for the operation or
        /// <see cref="TransposeOperation.Transpose"/> to use the transpose of this matrix.</param>
        /// <param name="resultVector">The vector where the resulting vector is stored.</param>
        /// <returns>The instance <see cref="ComplexGeneralVector"/> specified by resultVector.</returns>
        public override ComplexGeneralVector AddProductToVector(DoubleComplex alpha,
            ComplexVector vector, TransposeOperation trans, DoubleComplex beta, ComplexGeneralVector resultVector)
        {
            if (resultVector == null)
                ThrowException.ArgumentNull("resultVector");
            if (vector == null)
                ThrowException.ArgumentNull("vector");

            // Only general vectors expose data for the BLAS calls; any other vector type goes to
            // the base implementation.
            var generalVector = vector as ComplexGeneralVector;

            if (null != generalVector) {
                if (columnCount != vector.Length)
                    throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);
                // Zeroing instead of multiplying by beta = 0 keeps NaN or infinite values already
                // in resultVector from surviving.
                if (beta == 0)
                    resultVector.Zero();
                else
                    resultVector.Multiply(beta);

                if (alpha != 0) {
                    // Step 1: Compute the temporary vector t += (this * b2)

                    // Determine temporary vector length based on requested matrix operation
                    int tl;
                    int ml;
                    // tl is the length of the product and ml the length of the input vector, for
                    // the operation actually requested.
                    if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate) {
                        tl = rowCount;
                        ml = columnCount;
                    }
                    else {
                        tl = columnCount;
                        ml = rowCount;
                    }

                    // Since BLAS only has operations for column-major order this needs to be 
                    // handled separately
                    MatrixTriangleMode triMode = this.triangleMode;
                    // Row-major storage of A reads as column-major storage of A transposed, so the
                    // triangle flips and the transpose flag is toggled. A conjugate request
                    // becomes a plain transpose here.
                    if (this.elementOrder == MatrixElementOrder.RowMajor) {
                        // Flip triangle mode and transpose token
                        triMode = this.triangleMode == MatrixTriangleMode.Lower ? MatrixTriangleMode.Upper : MatrixTriangleMode.Lower;
                        switch (trans) {
                            case TransposeOperation.None:
                            case TransposeOperation.Conjugate:
                                trans = TransposeOperation.Transpose;
                                break;
                            default:
                                trans = TransposeOperation.None;
                                break;
                        }
                    }

                    // Ztrmv only handles the square leading triangle of size min(tl, ml); the
                    // rectangular remainder is handled by the Zgemv calls around it.
                    int vectorLength = Math.Min(tl, ml);
                    ComplexGeneralVector vecT = new ComplexGeneralVector(tl);
                    // The leading part of the input is copied because Ztrmv works in place.
                    vector.GetSubvector(0, vectorLength - 1).CopyTo(vecT);

                    // A tall lower triangle has a full block below its square part. That block's
                    // product goes into the tail of vecT before Ztrmv overwrites the head that it
                    // reads.
                    if (triangleMode == MatrixTriangleMode.Lower && tl > ml) {
                        // Copy lower right triangle to temporary vector object
                        int offA = this.offset;
                        if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                            offA += ml;
                        else
                            offA += ml * this.stride;

                        if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate) {
                            // Writes to vecT from index ml on while reading entries 0..ml-1, so
                            // input and output do not overlap.
                            ComplexKernel.Level2.Zgemv(trans, tl - ml, ml, DoubleComplex.One, this.data, offA,
                                this.stride, vecT.data, vecT.offset, vecT.stride, DoubleComplex.Zero, vecT.data, vecT.offset + ml, vecT.stride);
                        }
                        else {
                            // Transpose lower right triangle
                            ComplexKernel.Level2.Zgemv(trans, ml, tl - ml, DoubleComplex.One, this.data, offA,
                                this.stride, vecT.data, vecT.offset, vecT.stride, DoubleComplex.Zero, vecT.data, vecT.offset + ml, vecT.stride);
                        }
                    }

                    ComplexKernel.Level2.Ztrmv(
                        triMode, trans, this.unitDiagonal, vectorLength, this.data, this.offset,
                        this.stride, vecT.data, vecT.offset, vecT.stride);

                    // A wide upper triangle has a full block to the right of its square part. That
                    // block is multiplied by the tail of the original vector, which vecT never
                    // held, and added with beta 1.
                    if (this.triangleMode == MatrixTriangleMode.Upper) {
                        if (ml > tl) {
                            // Copy upper right triangle to temporary vector object
                            int offA = this.offset;
                            if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                                offA += tl * this.stride;
                            else
                                offA += tl;
                            if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate) {
                                ComplexKernel.Level2.Zgemv(trans, tl, ml - tl, DoubleComplex.One, this.data, offA,
                                    this.stride, generalVector.data, generalVector.offset + tl * generalVector.stride,
                                    generalVector.stride, DoubleComplex.One, vecT.data, vecT.offset, vecT.stride);
                            }
                            else {
                                ComplexKernel.Level2.Zgemv(trans, ml - tl, tl, DoubleComplex.One, this.data, offA,
                                    this.stride, generalVector.data, generalVector.offset + tl * generalVector.stride,
                                    generalVector.stride, DoubleComplex.One, vecT.data, vecT.offset, vecT.stride);
                            }
                        }
                        else if (ml < tl) {
                            // Clear trailing entries of the temporary vector
                            vecT.GetSubvector(ml, tl - 1).SetValue(DoubleComplex.Zero);
                        }
                    }

                    // Alpha is applied once at the end, so all the kernel calls above use scale
                    // factor 1.
                    resultVector.Add(alpha, vecT);
                }
                return resultVector;
            }
            else {
                return base.AddProductToVector(alpha, vector, trans, beta, resultVector);
            }
        }

        public override ComplexMatrix Transpose()
        {
            // No data is copied: the transpose swaps the dimensions, flips the triangle and
            // reinterprets the storage order, sharing the same array.
            return new ComplexTriangularMatrix(
                this.triangleMode == MatrixTriangleMode.Upper ? MatrixTriangleMode.Lower : MatrixTriangleMode.Upper,
                    this.columnCount, this.rowCount, this.data, this.offset, this.stride,
                    this.unitDiagonal,
                    this.elementOrder == MatrixElementOrder.ColumnMajor ?
                    MatrixElementOrder.RowMajor : MatrixElementOrder.ColumnMajor, true);
        }

        public override ComplexGeneralVector Solve(ComplexGeneralVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");
            if (this.columnCount != rightHandSide.Length)
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);

            // Only the leading columnCount rows take part in the solve, so a tall upper matrix (its
            // extra rows are zero) is accepted; a tall lower one, whose extra rows would be left
            // out, and a wide one are rejected.
            if (this.rowCount < this.columnCount)
                throw new DimensionMismatchException(Resources.GetString("matrixNotSquareInstance"));
            if (this.columnCount < this.rowCount && this.triangleMode == MatrixTriangleMode.Lower)
                throw new DimensionMismatchException(Resources.GetString("matrixNotSquareInstance"));

            // A zero on the diagonal makes a triangular matrix singular; this check is made before
            // the right-hand side is touched. With a unit diagonal the diagonal is all ones and
            // this never throws.
            if (this.GetDiagonal().AbsoluteMin() == 0)
                throw new MatrixSingularException();

            ComplexGeneralVector result = rightHandSide;
            // With overwrite the solution replaces rightHandSide in place; otherwise a copy is
            // solved.
            if (!overwrite)
                result = (ComplexGeneralVector)rightHandSide.Clone();

            // Since BLAS only has operations for column-major order they need to be
            // handled separately.
            MatrixTriangleMode cblasTriaMode = this.triangleMode;
            TransposeOperation cblasTrans = TransposeOperation.None;
            if (this.elementOrder == MatrixElementOrder.RowMajor) {
                // Flip triangle mode and transpose token
                cblasTriaMode = this.triangleMode == MatrixTriangleMode.Lower ? MatrixTriangleMode.Upper : MatrixTriangleMode.Lower;
                cblasTrans = TransposeOperation.Transpose;
            }

            ComplexKernel.Level2.Ztrsv(cblasTriaMode, cblasTrans, this.unitDiagonal,
                this.columnCount, this.data, this.offset, this.stride, result.data, result.offset, result.stride);

            return result;
        }

        public override ComplexGeneralMatrix Solve(ComplexGeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");
            // Unlike the vector overload, this solve requires an exactly square matrix.
            if (this.rowCount != this.columnCount)
                throw new DimensionMismatchException(Resources.GetString("matrixNotSquare"));
            if (this.rowCount != rightHandSide.rowCount)
                throw new DimensionMismatchException();

            if (this.GetDiagonal().AbsoluteMin() == 0)
                throw new MatrixSingularException();

            ComplexGeneralMatrix result = rightHandSide;
            if (!overwrite)
                result = rightHandSide.ToGeneralMatrix();

            // Since BLAS only has operations for column-major order they need to be
            // handled separately.
            MatrixTriangleMode cblasTriaMode = this.triangleMode;
            TransposeOperation cblasTrans = TransposeOperation.None;
            if (this.elementOrder == MatrixElementOrder.RowMajor) {
                // Flip triangle mode and transpose token
                cblasTriaMode = this.triangleMode == MatrixTriangleMode.Lower ? MatrixTriangleMode.Upper : MatrixTriangleMode.Lower;
                cblasTrans = TransposeOperation.Transpose;
            }
            var info = 0;
            // The data block hands LAPACK a column-major buffer for the result, and Restore writes
            // it back, so row-major right-hand sides work too.
            var resultData = new ComplexKernel.DoubleComplexDataBlock(result);
            // Ztrtrs puts the solution in resultData; the info it reports is not examined, since a
            // zero diagonal was already rejected above.
            ComplexKernel.Lapack.Ztrtrs(cblasTriaMode, cblasTrans, unitDiagonal, result.rowCount,
                result.columnCount, this.data, this.offset, this.stride, resultData.Data, resultData.Offset, resultData.Stride, out info);
            resultData.Restore(result);

            return result;
        }

        /// <summary>
        /// Builds a view of one row of a column-major upper triangle over columns
        /// startColumn..endColumn. The row is zero left of the diagonal, so the case depends on
        /// where the diagonal falls in the range.
        /// </summary>
        private ComplexVector GetUpperRow(int row, int startColumn, int endColumn,
                                          int columnStride, int length)
        {
            // The whole range lies left of the diagonal, so every entry is a structural zero.
            if (row > endColumn)
                return new ComplexConstantVector(length, DoubleComplex.Zero);
            else if (row <= startColumn) {
                // The range starts on the diagonal. With a unit diagonal, the first element is a
                // fixed 1 and the stored entries start one column later.
                if (this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal && row == startColumn) {
                    if (length == 1)
                        return new ComplexConstantVector(1, DoubleComplex.One);
                    else
                        return new ComplexBandVector(
                            length, 0, length - 1, UnitElementPosition.First,
                            this.data, this.offset + row + this.stride * (1 +
                            startColumn), this.stride * columnStride, true);
                }
                else {
                    return new ComplexGeneralVector(length, this.data,
                        this.offset + row + this.stride * startColumn,
                        this.stride * columnStride);
                }
            }
            else {
                // The range crosses the diagonal. The first width entries are zero, then the
                // stored part runs from the diagonal entry at offset + row*(1 + stride).
                int width = row - startColumn;
                int row1 = length - 1;
                int col = this.offset + row * (1 + this.stride);
                int stride = this.stride * columnStride;
                var unitElementPosition = UnitElementPosition.None;

                // If we want a row with unit diagonal we need to
                // exclude the diagonal from the band vector.

                if (this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal) {
                    // Skip past the stored diagonal entry to the next column; the band vector
                    // supplies the 1 itself.
                    col += this.stride;
                    unitElementPosition = UnitElementPosition.First;
                }

                return new ComplexBandVector(length, width, row1, unitElementPosition,
                    this.data, col, stride, true);
            }
        }

        /// <summary>
        /// Builds a view of one row of a column-major lower triangle; the row is zero right of the
        /// diagonal.
        /// </summary>
        private ComplexVector GetLowerRow(int row, int startColumn, int endColumn,
                                          int columnStride, int length)
        {
            if (row < startColumn)
                return new ComplexConstantVector(length, DoubleComplex.Zero);
            else if (row >= endColumn) {
                // The range ends on the diagonal. With a unit diagonal, the last element is a
                // fixed 1 in place of the stored value.
                if (this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal && row == endColumn) {
                    if (length == 1)
                        return new ComplexConstantVector(1, DoubleComplex.One);
                    else
                        return new ComplexBandVector(
                            length, 0,
                            length - 1, UnitElementPosition.Last,
                            this.data,
                            this.offset + row + startColumn * this.stride,
                            this.stride * columnStride, true);
                }
                else {
                    return new ComplexGeneralVector(length, this.data,
                        this.offset + row + this.stride * startColumn,
                        this.stride * columnStride);
                }
            }
            else {
                // The range crosses the diagonal. Stored entries run from startColumn up to the
                // diagonal at position row1, and zeros follow.
                int width = 0;
                int row1 = row - startColumn;
                int col = this.offset + row + this.stride * startColumn;
                int stride = this.stride * columnStride;
                var unitElementPosition = UnitElementPosition.None;

                // If we need a vactor with unit diagonal we need to 
                // exclude the last diagonal element.

                if (this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                    unitElementPosition = UnitElementPosition.Last;

                return new ComplexBandVector(length, width, row1, unitElementPosition,
                    this.data, col, stride, true);
            }
        }

        /// <summary>
        /// Mirror of GetUpperRow for a column of a lower triangle. It is also used for rows of
        /// row-major upper storage, where the indexes swap roles.
        /// </summary>
        private ComplexVector GetLowerColumn(int column, int startRow, int endRow,
                                             int rowStride, int length)
        {
            if (column > endRow) {
                return new ComplexConstantVector(length, DoubleComplex.Zero);
            }
            else if (column <= startRow) {
                if (this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal && column == startRow) {
                    if (length == 1)
                        return new ComplexConstantVector(1, DoubleComplex.One);
                    else
                        return new ComplexBandVector(
                            length, 0, length - 1, UnitElementPosition.First,
                            this.data, this.offset + (1 + startRow) + column * this.stride,
                            rowStride, true);
                }
                else {
                    return new ComplexGeneralVector(
                        length, this.data,
                        this.offset + startRow + column * this.stride,
                        rowStride);
                }
            }
            else {
                int width = column - startRow;
                int row1 = length - 1;
                int col = this.offset + column * (1 + this.stride);
                int stride = rowStride;
                var unitElementPosition = UnitElementPosition.None;

                // If it is a row with unit diagonal we need to exclude 
                // the diagonal from the vector.

                if (this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal) {
                    // Skips the stored diagonal; here the step is rowStride, not this.stride,
                    // because elements of a column are adjacent.
                    col += stride;
                    unitElementPosition = UnitElementPosition.First;
                }
                return new ComplexBandVector(length, width, row1, unitElementPosition,
                        this.data, col, stride, true);
            }
        }

        /// <summary>
        /// Mirror of GetLowerRow for a column of an upper triangle. It is also used for rows of
        /// row-major lower storage.
        /// </summary>
        private ComplexVector GetUpperColumn(int column, int startRow, int endRow,
                                             int rowStride, int length)
        {
            if (column < startRow) {
                return new ComplexConstantVector(length, DoubleComplex.Zero);
            }
            else if (column >= endRow) {
                if (this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal && column == endRow) {
                    if (length == 1)
                        return new ComplexConstantVector(1, DoubleComplex.One);
                    else
                        return new ComplexBandVector(
                            length, 0, length - 1, UnitElementPosition.Last,
                            this.data, this.offset + startRow + column * this.stride,
                            rowStride, true);
                }
                else {
                    return new ComplexGeneralVector(
                        length, this.data,
                        this.offset + startRow + column * this.stride,
                        rowStride);
                }
            }
            else {
                int width = 0;
                int row1 = column - startRow;
                int col = this.offset + startRow + column * this.stride;
                int stride = rowStride;
                var unitElementPosition = UnitElementPosition.None;

                // If it is a row with unit diagonal we need to exclude 
                // the diagonal from the vector.

                if (this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                    unitElementPosition = UnitElementPosition.Last;

                return new ComplexBandVector(length, width, row1, unitElementPosition,
                    this.data, col, stride, true);
            }
        }

        /// <summary>
        /// Gets the specified row of the matrix as a constant vector.
        /// </summary>
        /// <param name="row">The integer value that specifies which row.</param>
        /// <param name="startColumn">The column of the first element in the subvector.</param>
        /// <param name="endColumn">The column of the last element in the subvector.</param>
        /// <param name="columnStride">The column offset from one element in the subvector to the next.</param>
        /// <returns>
        /// The subvector of the specified row. The resulting vector is a constant value.
        /// </returns>
        /// <exception cref="IndexOutOfRangeException"><paramref name="row"/> does not
        /// indicate a valid row index in the matrix.</exception>
        /// <exception cref="IndexOutOfRangeException"><paramref name="startColumn"/>, 
        /// <paramref name="endColumn"/>, or <paramref name="columnStride"/> would result 
        /// in an invalid column index in the matrix.</exception>
        public override ComplexVector GetRow(int row, int startColumn, int endColumn, int columnStride)
        {
            if (row < 0 || row >= rowCount)
                ThrowException.ArgumentOutOfRange("row");
            if (startColumn < 0 || startColumn >= columnCount)
                ThrowException.ArgumentOutOfRange("startColumn");
            if (endColumn < 0 || endColumn >= columnCount)
                ThrowException.ArgumentOutOfRange("endColumn");

            int length;

            // For a stride other than 1, endColumn is rounded down to the last column the stride
            // actually reaches, e.g. columns 1..8 with stride 3 give 1, 4, 7, so the length is 3.
            if (columnStride == 1)
                length = 1 + endColumn - startColumn;
            else {
                length = Math.Abs(endColumn - startColumn) / columnStride;
                endColumn = startColumn + columnStride * length;
                length++;
            }

            // A row of row-major storage has the same layout as a column of the transposed
            // column-major triangle, so those cases reuse the column helpers with the triangle
            // flipped.
            if (this.triangleMode == MatrixTriangleMode.Upper) {
                if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                    return GetUpperRow(row, startColumn, endColumn, columnStride, length);
                else
                    return GetLowerColumn(row, startColumn, endColumn, columnStride, length);
            }
            else // lower triangular
            {
                if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                    return GetLowerRow(row, startColumn, endColumn, columnStride, length);
                else
                    return GetUpperColumn(row, startColumn, endColumn, columnStride, length);
            }
        }

        /// <summary>
        /// Gets the specified column of the matrix as a vector.
        /// </summary>
        /// <param name="column">The integer value that specifies which column.</param>
        /// <param name="startRow">The row of the first element in the subvector.</param>
        /// <param name="endRow">The row of the last element in the subvector.</param>
        /// <param name="rowStride">The row offset from one element in the subvector to the next.</param>
        /// <returns>
        /// The subvector of the specified column. The resulting vector is a constant value.
        /// </returns>
        /// <exception cref="IndexOutOfRangeException"><paramref name="column"/> does not
        /// indicate a valid row index in the matrix.</exception>
        /// <exception cref="IndexOutOfRangeException"><paramref name="startRow"/>, 
        /// <paramref name="endRow"/>, or <paramref name="rowStride"/> would result 
        /// in an invalid row index in the matrix.</exception>
        public override ComplexVector GetColumn(int column, int startRow, int endRow, int rowStride)
        {
            if (column < 0 || column >= columnCount)
                ThrowException.ArgumentOutOfRange("column");
            if (startRow < 0 || startRow >= rowCount)
                ThrowException.ArgumentOutOfRange("startRow");
            if (endRow < 0 || endRow >= rowCount)
                ThrowException.ArgumentOutOfRange("endRow");

            int length;

            // Same rounding as in GetRow: e.g. rows 0..5 with stride 2 give 0, 2, 4.
            if (rowStride == 1) {
                length = 1 + endRow - startRow;
            }
            else {
                length = Math.Abs(endRow - startRow) / rowStride;
                endRow = startRow + rowStride * length;
                length++;
            }

            if (this.triangleMode == MatrixTriangleMode.Upper) {
                if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                    return GetUpperColumn(column, startRow, endRow, rowStride, length);
                else
                    return GetLowerRow(column, startRow, endRow, rowStride, length);
            }
            else // lower triangular
            {
                if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                    return GetLowerColumn(column, startRow, endRow, rowStride, length);
                else
                    return GetUpperRow(column, startRow, endRow, rowStride, length);
            }
        }

        public override ComplexMatrix Multiply(MatrixOperationSide side, TransposeOperation transposeA,
                                      TransposeOperation transposeB, ComplexMatrix matrix)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            // Products of two triangular matrices go through the general base implementation.
            if (matrix is ComplexTriangularMatrix)
                return base.Multiply(side, transposeA, transposeB, matrix);

            // For a left-side product with a non-Hermitian matrix, the other matrix handles it
            // with sides swapped and this matrix as the argument.
            if (side == MatrixOperationSide.Left && !(matrix is ComplexHermitianMatrix)) {
                // A*B = (B'*A')'
                // This reverses sides, changes transposeA and transposeB, and 
                // uses the invocant (this) as matrix argument.
                return matrix.Multiply(MatrixOperationSide.Right, transposeB, transposeA, this);
            }

            int rowCountA;
            switch (transposeA) {
                case TransposeOperation.None:
                case TransposeOperation.Conjugate:
                    rowCountA = this.rowCount;
                    break;
                default:
                    rowCountA = this.columnCount;
                    break;
            }
            // rowCountA and columnCountA are the dimensions of op(A) after any transpose, and C
            // has the rows of op(A).
            int rowCountC = rowCountA;

            int columnCountA;
            switch (transposeA) {
                case TransposeOperation.None:
                case TransposeOperation.Conjugate:
                    columnCountA = this.columnCount;
                    break;
                default:
                    columnCountA = this.rowCount;
                    break;
            }

            int columnCountB;
            int columnCountC;

            if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate) {
                if (columnCountA != matrix.rowCount)
                    throw new DimensionMismatchException();
                columnCountB = matrix.columnCount;
                columnCountC = columnCountB;
            }
            else
            {
                if (columnCountA != matrix.columnCount)
                    throw new DimensionMismatchException();
                columnCountB = matrix.rowCount;
                columnCountC = columnCountB;
            }

            // Since cblas only has operations for column-major order we need to
            // handle matrices separately.
            MatrixTriangleMode triangleMode = this.triangleMode;
            // Same flip as in AddProductToVector: row-major A is read as the transpose of a
            // column-major matrix. This affects only the flags passed to the kernels, not
            // rowCountA or columnCountA.
            if (this.elementOrder == MatrixElementOrder.RowMajor) {
                // Flip triangle mode and transpose token
                triangleMode = this.triangleMode == MatrixTriangleMode.Lower ? MatrixTriangleMode.Upper : MatrixTriangleMode.Lower;
                switch (transposeA) {
                    case TransposeOperation.None:
                    case TransposeOperation.Conjugate:
                        transposeA = TransposeOperation.Transpose;
                        break;
                    default:
                        transposeA = TransposeOperation.None;
                        break;
                }
            }

            var result = new ComplexGeneralMatrix(rowCountC, columnCountC);

            ComplexGeneralMatrix matrixBandR = null;


            if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate) {
                // The first min(rows, columns) rows of op(B) are copied into the result, because
                // Ztrmm multiplies in place.
                matrix.GetSubmatrix(0, Math.Min(rowCountA, columnCountA) - 1, 0, columnCountB - 1).CopyTo(result);
                if (this.triangleMode == MatrixTriangleMode.Upper)
                {
                    // A wide upper triangle has a rectangular block right of its square part. The
                    // matching rows of B are kept in a general matrix so that Zgemm can read its
                    // data after result is overwritten.
                    if (columnCountA > rowCountA)
                    {
                        var sm = matrix.GetSubmatrix(rowCountA, columnCountA - 1, 0, columnCountB - 1);
                        matrixBandR = sm as ComplexGeneralMatrix;
                        if (null == matrixBandR)
                            matrixBandR = sm.ToGeneralMatrix();
                    }
                }
            }
            else
            {
                matrix.GetSubmatrix(0, rowCountA - 1, 1, 0, columnCountB - 1, 1, TransposeOperation.Transpose).CopyTo(result);
                if (this.triangleMode == MatrixTriangleMode.Upper)
                {
                    if (columnCountA > rowCountA)
                    {
                        var sm = matrix.GetSubmatrix(rowCountA, columnCountA - 1, 1, 0, columnCountB - 1, 1, TransposeOperation.Transpose);
                        matrixBandR = sm as ComplexGeneralMatrix;
                        if (null == matrixBandR)
                            matrixBandR = sm.ToGeneralMatrix();
                    }
                }
            }

            int triangleSize = Math.Min(rowCountA, columnCountA);

            // Compute the lower right triangle portion of the product
            if (this.triangleMode == MatrixTriangleMode.Lower && rowCountA > columnCountA)
            {
                int offA = this.offset;
                if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                    offA += columnCountA;
                else
                    offA += columnCountA * this.stride;

                ComplexKernel.Level3.Zgemm(transposeA, transposeB, rowCountA - columnCountA, columnCountC,
                    columnCountA, DoubleComplex.One, this.data, offA, this.stride,
                    result.data, result.offset, result.stride, DoubleComplex.Zero, result.data,
                    result.offset + columnCountA, result.stride);
            }

            var matrixG = matrix as ComplexGeneralMatrix;
            if (null != matrixG) {
                // Transform "middle" part of the computation to column-major order if necessary
                if (matrixG.elementOrder == MatrixElementOrder.RowMajor) {
                    switch (transposeB) {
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

            // The side is swapped before calling the kernel. The Left branch returned early above
            // unless the matrix is Hermitian.
            side = side == MatrixOperationSide.Left ? MatrixOperationSide.Right : MatrixOperationSide.Left;
            ComplexKernel.Level3.Ztrmm(side, triangleMode, transposeA, this.unitDiagonal,
                triangleSize, result.columnCount, DoubleComplex.One, this.data, this.offset, this.stride,
                result.data, result.offset, result.stride);

            // Compute the upper right portion of the product
            if (this.triangleMode == MatrixTriangleMode.Upper)
            {
                // Adds the product of the rectangular right block of A with the saved rows of B,
                // using beta 1 so the triangle's product is kept.
                if (columnCountA > rowCountA)
                {
                    int offA = this.offset;
                    if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                        offA += triangleSize * this.stride;
                    else
                        offA += triangleSize;
                    // Multiply and add
                    ComplexKernel.Level3.Zgemm(transposeA, transposeB, rowCountA, columnCountC,
                        columnCountA - rowCountA, DoubleComplex.One, this.data, offA, this.stride,
                        matrixBandR.data, matrixBandR.offset, matrixBandR.stride, DoubleComplex.One,
                        result.data, result.offset, result.stride);
                }
                else if (columnCountA < rowCountA)
                {
                    // Clear portion of resulting matrix above the triangle.
                    for (int i = columnCountA; i < rowCountA; i++)
                        result.GetRow(i).SetValue(DoubleComplex.Zero);
                }
            }

            return result;
        }

        public static ComplexGeneralMatrix Multiply(
            ComplexGeneralMatrix generalMatrix, ComplexTriangularMatrix triangularMatrix)
        {
            // The copy of the general matrix keeps only as many columns as the triangle has; Ztrmm
            // then multiplies it from the right, in place.
            var result = generalMatrix.GetSubmatrix(0, generalMatrix.rowCount - 1, 0, triangularMatrix.columnCount - 1)
                .ToGeneralMatrix();

            // Since BLAS only has operations for column-major order they need to be
            // handled separately.
            MatrixTriangleMode cblasTriaMode = triangularMatrix.triangleMode;
            TransposeOperation cblasTrans = TransposeOperation.None;
            if (triangularMatrix.elementOrder == MatrixElementOrder.RowMajor) {
                // Flip triangle mode and transpose token
                cblasTriaMode = triangularMatrix.triangleMode == MatrixTriangleMode.Lower ? MatrixTriangleMode.Upper : MatrixTriangleMode.Lower;
                cblasTrans = TransposeOperation.Transpose;
            }

            ComplexKernel.Level3.Ztrmm(MatrixOperationSide.Right, cblasTriaMode, cblasTrans,
                triangularMatrix.unitDiagonal, result.rowCount, result.columnCount, DoubleComplex.One, triangularMatrix.data,
                triangularMatrix.offset, triangularMatrix.stride, result.data, result.offset, result.stride);

            return result;
        }

        public override bool IsSingular()
        {
            if (this.rowCount != this.columnCount)
                throw Matrix.NotSquareException();

            // An implied unit diagonal is never zero, so the stored diagonal is not read.
            if (this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                return false;

            // Walks the stored diagonal in steps of stride + 1, which is the same in either
            // storage order.
            int index = offset;
            for (int i = 0; i < rowCount; i++) {
                if (data[index] == 0)
                    return true;
                index += stride + 1;
            }

            return false;
        }

        public override DoubleComplex GetDeterminant()
        {
            if (this.rowCount != this.columnCount)
                throw Matrix.NotSquareException();

            // The determinant of a triangular matrix is the product of its diagonal, so a unit
            // diagonal gives 1.
            if (this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                return DoubleComplex.One;

            // Reads data[offset] before any loop, so this assumes at least one row.
            int index = this.offset;
            var result = data[index];
            for (int i = 1; i < this.rowCount; i++) {
                index += stride + 1;
                result *= data[index];
            }

            return result;
        }

        public override ComplexMatrix GetInverse()
        {
            if (this.rowCount != this.columnCount)
                throw Matrix.NotSquareException();

            var info = 0;
            // The shallow copy keeps the triangle and diagonal settings; CloneData then gives it
            // its own column-major array, so Ztrtri inverts a copy and leaves this matrix
            // unchanged.
            ComplexTriangularMatrix result = (ComplexTriangularMatrix)this.ShallowCopy();
            result.CloneData();
            ComplexKernel.Lapack.Ztrtri(this.triangleMode, this.unitDiagonal, this.rowCount,
                result.data, result.offset, result.stride, out info);
            // A positive info from Ztrtri marks an exact zero on the diagonal.
            if (info > 0)
                throw new MatrixSingularException();
            return result;
        }

        public override double EstimateConditionNumber()
        {
            if (this.rowCount != this.columnCount)
                throw Matrix.NotSquareException();

            var info = 0;
            var rcond = 0d;
            // Ztrcon returns the reciprocal of the 1-norm condition estimate, so an rcond of 0
            // gives an infinite result.
            ComplexKernel.Lapack.Ztrcon(MatrixNorm.OneNorm, this.triangleMode,
                this.unitDiagonal, rowCount, data, this.offset, this.stride, out rcond, out info);
            return 1.0 / rcond;
        }

        public override Matrix GetRealPart()
        {
            TriangularMatrix result;

            result = new TriangularMatrix(triangleMode, rowCount, columnCount);
            // The implied unit diagonal carries over; the loops below then skip the diagonal,
            // because SetValue on a unit diagonal would throw.
            result.unitDiagonal = this.unitDiagonal;
            if (this.triangleMode == MatrixTriangleMode.Lower) {
                if (this.unitDiagonal == MatrixDiagonalMode.NonUnitDiagonal) {
                    for (int i = 0; i < rowCount; i++) {
                        // Only the stored triangle is copied; the other entries stay at the zeros
                        // of the new matrix. The bound min(i, columnCount - 1) keeps tall matrices
                        // within range.
                        for (int j = 0; j <= Math.Min(i, columnCount - 1); j++)
                            result.SetValue(this.GetValue(i, j).Re, i, j);
                    }
                }
                else {
                    for (int i = 0; i < rowCount; i++) {
                        for (int j = 0; j < Math.Min(i, columnCount); j++)
                            result.SetValue(this.GetValue(i, j).Re, i, j);
                    }
                }
            }
            else {
                if (this.unitDiagonal == MatrixDiagonalMode.NonUnitDiagonal) {
                    for (int j = 0; j < columnCount; j++) {
                        // Column by column for the upper triangle; i stops at the diagonal or at
                        // the last row of a wide matrix.
                        for (int i = 0; i <= Math.Min(j, rowCount - 1); i++)
                            result.SetValue(this.GetValue(i, j).Re, i, j);
                    }
                }
                else {
                    for (int j = 0; j < columnCount; j++) {
                        for (int i = 0; i < Math.Min(j, rowCount); i++)
                            result.SetValue(this.GetValue(i, j).Re, i, j);
                    }
                }
            }
            return result;
        }

        public override Matrix GetImaginaryPart()
        {
            TriangularMatrix result;

            result = new TriangularMatrix(triangleMode, rowCount, columnCount);
            // Same walk as GetRealPart, taking the imaginary part of each stored entry.
            result.unitDiagonal = this.unitDiagonal;
            if (this.triangleMode == MatrixTriangleMode.Lower) {
                if (this.unitDiagonal == MatrixDiagonalMode.NonUnitDiagonal) {
                    for (int i = 0; i < rowCount; i++) {
                        for (int j = 0; j <= Math.Min(i, columnCount - 1); j++)
                            result.SetValue(this.GetValue(i, j).Im, i, j);
                    }
                }
                else {
                    for (int i = 0; i < rowCount; i++) {
                        for (int j = 0; j < Math.Min(i, columnCount); j++)
                            result.SetValue(this.GetValue(i, j).Im, i, j);
                    }
                }
            }
            else {
                if (this.unitDiagonal == MatrixDiagonalMode.NonUnitDiagonal) {
                    for (int j = 0; j < columnCount; j++) {
                        for (int i = 0; i <= Math.Min(j, rowCount - 1); i++)
                            result.SetValue(this.GetValue(i, j).Im, i, j);
                    }
                }
                else {
                    for (int j = 0; j < columnCount; j++) {
                        for (int i = 0; i < Math.Min(j, rowCount); i++)
                            result.SetValue(this.GetValue(i, j).Im, i, j);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The default compacts to column-major, the layout the BLAS and LAPACK calls assume.
        /// </summary>
        public override void CloneData()
        {
            CloneData(MatrixElementOrder.ColumnMajor);
        }

        public void CloneData(MatrixElementOrder elementOrder)
        {
            // Only the triangle is copied; the rest of the new array stays zero.
            var destination = new DoubleComplex[rowCount * columnCount];
            if (this.elementOrder == elementOrder) {
                // Zlacpy copies the stored trapezoid; row-major storage is copied as its
                // column-major transpose, with the triangle flipped.
                if (elementOrder == MatrixElementOrder.ColumnMajor) {
                    ComplexKernel.Lapack.Zlacpy(triangleMode, rowCount, columnCount, data,
                        offset, stride, destination, 0, rowCount);
                    this.stride = this.rowCount;
                }
                else {
                    ComplexKernel.Lapack.Zlacpy(
                        triangleMode == MatrixTriangleMode.Upper ? MatrixTriangleMode.Lower : MatrixTriangleMode.Upper,
                        columnCount, rowCount, data, offset, stride, destination, 0, columnCount);
                    this.stride = this.columnCount;
                }
            }
            else {
                if (this.elementOrder == MatrixElementOrder.ColumnMajor) {
                    // Convert from column major to row major order.
                    if (this.triangleMode == MatrixTriangleMode.Upper) {
                        for (int i = 0; i < rowCount; i++) {
                            // From column-major to row-major: source (i,j) at offset + i +
                            // stride*j goes to i*columnCount + j.
                            for (int j = i; j < columnCount; j++) {
                                destination[i * columnCount + j] =
                                    data[this.offset + i + this.stride * j];
                            }
                        }
                    }
                    else {
                        for (int i = 0; i < rowCount; i++) {
                            for (int j = 0; j <= i; j++) {
                                destination[i * columnCount + j] =
                                    data[this.offset + i + this.stride * j];
                            }
                        }
                    }
                    this.stride = this.columnCount;
                }
                else {
                    // Convert from row major to column major order.
                    if (this.triangleMode == MatrixTriangleMode.Upper) {
                        for (int i = 0; i < rowCount; i++) {
                            for (int j = i; j < columnCount; j++) {
                                // From row-major to column-major: source (i,j) at offset +
                                // i*stride + j goes to i + rowCount*j.
                                destination[i + rowCount * j] =
                                    data[this.offset + i * this.stride + j];
                            }
                        }
                    }
                    else {
                        for (int i = 0; i < rowCount; i++) {
                            for (int j = 0; j <= i; j++) {
                                destination[i + rowCount * j] =
                                    data[this.offset + i * this.stride + j];
                            }
                        }
                    }
                    this.stride = this.rowCount;
                }
            }

            // The offset, array and order are set last, because the copy loops above read the old
            // offset and data.
            this.offset = 0;
            this.data = destination;
            this.elementOrder = elementOrder;
        }
    }
}
