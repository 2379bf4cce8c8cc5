using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a matrix with nonzero values only in the diagonal.
    /// </summary>
    [Serializable]
    public class DiagonalMatrix : Matrix, ISerializable
    {
        /// <summary>
        /// Holds the one stored diagonal; every component off the diagonal selected by index reads
        /// as zero and cannot be written.
        /// </summary>
        private Vector diagonal;
        /// <summary>
        /// Diagonal offset: 0 is the main diagonal, positive selects a diagonal above it, negative
        /// one below. Nothing shown sets it, so it stays 0 unless assigned elsewhere.
        /// </summary>
        private int index;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DiagonalMatrix"/> class with all values set to zero.
        /// </summary>
        /// <param name="rowCount">The number of rows in the matrix.</param>
        public DiagonalMatrix(int rowCount): base(rowCount, rowCount)
        {
            diagonal = new GeneralVector(rowCount);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagonalMatrix"/> class
        /// to contain the given data.
        /// </summary>
        /// <param name="data">An array of diagonal components.</param>
        public DiagonalMatrix(double[] data) : base(Vector.SafeArrayLength(data), Vector.SafeArrayLength(data))
        {
            if (data == null) { ThrowException.ArgumentNull("data"); }

            diagonal = new GeneralVector(data);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagonalMatrix"/> class
        /// to contain the given data.
        /// </summary>
        /// <param name="data">The diagonal components.</param>
        public DiagonalMatrix(Vector data) : base(Vector.SafeLength(data), Vector.SafeLength(data))
        {
            if (data == null) { ThrowException.ArgumentNull("data"); }
            // The vector is kept by reference, not copied, so later changes to it show up in the
            // matrix and the other way round.
            diagonal = data;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagonalMatrix"/> class with the given number of rows and columns
        /// that contains the given diagonal.
        /// </summary>
        /// <param name="rowCount">The number of rows in the marix.</param>
        /// <param name="columnCount">The number of columns of the matrix.</param>
        public DiagonalMatrix(int rowCount, int columnCount, Vector data): base(rowCount, columnCount)
        {
            // No null check here, unlike the other constructors, and the vector is shared by
            // reference; its length is not checked against rowCount or columnCount.
            diagonal = data;
        }

        // Implementation of ISerializable
        private DiagonalMatrix(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Only "data" is read back; "index" is written by GetObjectData but not restored, so a
            // deserialized matrix always has index 0.
            diagonal = new GeneralVector((double[])info.GetValue("data", typeof(double[])));
        }
        #endregion

        #region Members
        /// <summary>
        /// Gets the value of the component at the given row and column.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns>The value at the given position.</returns>
        public override double GetValue(int row, int column)
        {
            // A component lies on the stored diagonal only when column - row equals index; for
            // example with index 1, (2,3) maps to diagonal element 2.
            if (row + index != column)
           		{ return 0; }
            else if (index >= 0)
            	{ return diagonal.GetValue(column - index); }
            else
            	{ return diagonal.GetValue(row + index); }
        }

        /// <summary>
        /// Sets the value at the given row and column.
        /// </summary>
        /// <param name="value">The value to set the component to.</param>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        public override void SetValue(double value, int row, int column)
        {
            if (row + index != column)
                { throw new ComponentReadOnlyException(); }
            else if (index >= 0)
                { diagonal.SetValue(value, column - index); }
            else
                { diagonal.SetValue(value, row + index); }
        }

        /// <summary>
        /// Adds the target vector multiplied by the matrix to the given vector.
        /// </summary>
        public override GeneralVector AddProductToVector(double alpha, Vector vector, TransposeOperation trans, double beta, GeneralVector resultVector)
        {
            ValidateAddProductToVector(vector, trans, resultVector);

            // Scale or clear the result first so the product below is added to beta *
            // resultVector. With beta 0 the old contents are cleared outright, so NaN values in
            // them do not survive.
            if (beta == 0)
                { resultVector.SetToZero(); }
            else if (beta != 1d)
                { resultVector.Multiply(beta); }

            // With alpha 0 only the beta scaling applies; skipping the loop saves work.
            if (alpha == 0)
               { return resultVector; }

            // For the main diagonal the product is elementwise, and trans has no effect because
            // the matrix equals its transpose. Other offsets go to the general base routine.
            if (index == 0)
            {
                for (int i = 0; i < rowCount; i++)
                {
                   resultVector.SetValue(resultVector.GetValue(i) + alpha * diagonal.GetValue(i) * vector.GetValue(i), i);
                }
                return resultVector;
            }
            else
               { return base.AddProductToVector(alpha, vector, trans, beta, resultVector); }
        }

        /// <summary>
        /// Returns the product of the diagonal matrix and the given matrix.
        /// </summary>
        /// <param name="diagonalMatrix">A diagonal matrix.</param>
        /// <param name="matrix">A general matrix.</param>
        /// <returns>A matrix that is the product of the diagonal matrix and the given general matrix.</returns>
        public static Matrix operator *(DiagonalMatrix diagonalMatrix, Matrix matrix)
        { 
            if (diagonalMatrix == null) { ThrowException.ArgumentNull("diagonalMatrix"); }
            if (matrix == null) { ThrowException.ArgumentNull("matrix"); }

            // The clone is followed by CloneData so that scaling rows does not write through to
            // the storage of the operand matrix.
            Matrix result = matrix.Clone();
            result.CloneData();

            for (int i = 0; i < matrix.rowCount; i++)
            {
                // Row i of D*M is row i of M times d[i]. No dimension check is made here, so the
                // diagonal must have at least matrix.rowCount elements.
                result.GetRow(i).Multiply(diagonalMatrix.diagonal[i]);
            }

            return result;
        }

        /// <summary>
        /// Returns the product of the given general matrix and the diagonal matrix.
        /// </summary>
        /// <param name="matrix">A general matrix.</param>
        /// <param name="diagonalMatrix">A diagonal matrix.</param>
        /// <returns>A matrix that is the product of the given general matrix and the diagonal matrix.</returns>
        public static Matrix operator *(GeneralMatrix matrix, DiagonalMatrix diagonalMatrix)
        {
            if (matrix == null) { ThrowException.ArgumentNull("matrix"); }
            // Checks that the column count of the matrix matches the diagonal matrix before the
            // columns are scaled.
            matrix.ValidateMultiply(TransposeOperation.None, TransposeOperation.None, diagonalMatrix);

            Matrix result = matrix.Clone();
            result.CloneData();

            for (int i = 0; i < matrix.columnCount; i++)
            {
                // Column i of M*D is column i of M times d[i].
                result.GetColumn(i).Multiply(diagonalMatrix.diagonal[i]);
            }

            return result;
        }

        #region Solution of Linear Equation Systems
        /// <summary>
        /// Gets the solution of A*X = B for X.
        /// </summary>
        /// <param name="rightHandSide">A vector.</param>
        /// <returns>A vector that is the solution of A*X = B.</returns>
        public override GeneralVector Solve(GeneralVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null) { ThrowException.ArgumentNull("rightHandSide"); }
            if (rowCount != columnCount) { throw NotSquareException(); }
            if (rowCount != rightHandSide.Length) 
                { throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row); }
            // The singularity test runs before any division, so a zero pivot throws instead of
            // producing infinities.
            if (IsSingular()) { throw new MatrixSingularException(); }

            GeneralVector result = rightHandSide;
            // When overwrite is false the right-hand side is cloned, and when it is true it is
            // divided in place.
            if (!overwrite)
            {
                result = (GeneralVector) rightHandSide.Clone();
            }

            result.ComponentwiseDivide(diagonal);

            return result;
        }

        /// <summary>
        /// Gets the solution of A*X = B for X.
        /// </summary>
        /// <param name="rightHandSide">A vector.</param>
        /// <returns>A vector that is the solution of A*X = B.</returns>
        public override GeneralMatrix Solve(GeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null) { ThrowException.ArgumentNull("rightHandSide"); }
            if (rowCount != columnCount) { throw NotSquareException(); }
            if (rowCount != rightHandSide.rowCount)
                { throw RowMismatchException("rightHandSide"); }
            if (IsSingular()) { throw new MatrixSingularException(); }

            GeneralMatrix result = rightHandSide;
            // The overwrite handling matches the vector overload: false copies, true modifies
            // rightHandSide in place.
            if (!overwrite)
            {
                result = rightHandSide.ToGeneralMatrix();
            }

            // Divides each row i by d[i], which solves D*X = B for every column at once.
            result.UnscaleRows(diagonal);

            return result;
        }

        /// <summary>
        /// A diagonal matrix is its own transpose, so the transposed solve is the same as the
        /// ordinary solve.
        /// </summary>
        public override GeneralMatrix SolveTranspose(GeneralMatrix rightHandSide, bool overwrite)
        {
            return this.Solve(rightHandSide, overwrite);
        }

        public override GeneralVector SolveTranspose(GeneralVector rightHandSide, bool overwrite)
        {
            return this.Solve(rightHandSide, overwrite);
        }
        #endregion

        /// <summary>
        /// Gets the determinant of the matrix.
        /// </summary>
        /// <returns>The determinant of the matrix.</returns>
        public override double GetDeterminant()
        {
            if (rowCount != columnCount)
                { throw NotSquareException(); }

            // Any off-main diagonal of a square matrix leaves a zero row, so the determinant is
            // zero.
            if (index != 0)
                { return 0; }

            // Reading element 0 directly means a 0-by-0 matrix fails here instead of returning 1.
            double result = diagonal.GetValue(0);
            for (int i = 1; i < rowCount; i++)
            {
                result *= diagonal.GetValue(i);
            }
            return result;
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is singular.
        /// </summary>
        /// <value><value>true</value> if this instance is singular; otherwise, <value>false</value>.</value>
        public override bool IsSingular()
        {
            // With an off-main diagonal the square matrix has a zero row, so it is always
            // singular.
            if (index != 0)
                { return true; }

            // Exact comparison only: a tiny nonzero pivot still counts as nonsingular.
            return diagonal.AbsoluteMin() == 0d;
        }

        /// <summary>
        /// Gets the value indicating whether the object is sparse.
        /// </summary>
        /// <value><c>true</c> if this instance is sparse; otherwise, <c>false</c>.</value>
        public override bool IsSparse
        {
            get { return true; }
        }

        /// <summary>
        /// Estimate of the condition number of the matrix.
        /// </summary>
        /// <returns>Estimate of the condition number of the matrix.</returns>
        public override double EstimateConditionNumber()
        {
            // The condition number of a diagonal matrix is cheap to compute exactly, so the
            // estimate simply returns it.
            return GetConditionNumber();
        }

        /// <summary>
        /// Returns the condition number of the matrix.
        /// </summary>
        /// <returns>The condition number of the matrix.</returns>
        public override double GetConditionNumber()
        {
            // The result is max|d| / min|d|, so a zero entry gives infinity. Example: diagonal (2,
            // -8, 0.5) gives 8 / 0.5 = 16.
            double max = Math.Abs(diagonal[0]);
            double min = max;
            for(int i = 1; i < diagonal.Length; i++)
            {
                if (Math.Abs(diagonal[i]) > max)
                    { max = Math.Abs(diagonal[i]); }
                else if (Math.Abs(diagonal[i]) < min)
                    { min = Math.Abs(diagonal[i]); }
            }

            return max / min;
        }

        public override Matrix GetInverse()
        {
           if (rowCount != columnCount)
               { throw NotSquareException(); }

            if (IsSingular())
                { throw new MatrixSingularException(); }

            double[] data = new double[diagonal.Length];
            for(int i = 0; i < rowCount; i++)
            {
                // The inverse of a diagonal matrix holds the reciprocals; singularity was ruled
                // out above, so no element is zero.
                data[i] = 1 / diagonal[i];
            }

            return new DiagonalMatrix(data);
        }

        /// <summary>
        /// Returns a view of the given column in the matrix.
        /// </summary>
        /// <param name="column">The column number.</param>
        /// <returns>A view of the give column in the matrix.</returns>
        public override Vector GetColumn(int column, int startRow, int endRow, int rowStride)
        {
            GeneralVector gdiag = diagonal as GeneralVector;
            if (gdiag == null)
               { return base.GetColumn(column, startRow, endRow, rowStride); }

            // Check column
            if (column < 0 || column >= columnCount)
               { ThrowException.ArgumentOutOfRange("column"); }

            // Check row start
            if (startRow < 0 || startRow >= rowCount)
               { ThrowException.ArgumentOutOfRange("startRow"); }

            // Check row end
            if (endRow < 0 || endRow >= rowCount)
               { ThrowException.ArgumentOutOfRange("endRow"); }

            // Count elements in view
            int viewLength;
            if (rowStride == 1)
            {
                // With stride 1 the view is inclusive, so rows 2..5 give a length of 4.
                viewLength = 1 + Math.Abs(endRow - startRow);
            }
            else
            {
                viewLength = Math.Abs(endRow - startRow) / rowStride;
                // Rounds endRow down to the last row actually reached by the stride and adds one
                // for the start row. Example: rows 1..8 with stride 3 give length 3 and endRow 7.
                endRow = startRow + (viewLength++) * rowStride;
            }

            // If the diagonal element (column, column) lies outside the selected rows, the column
            // view is all zeros.
            if (endRow < column || startRow > column)
               { return new ConstantVector(viewLength, 0d); }

            if (rowStride == 1)
            {
                // Return a diagonal band view
                return new BandVector(viewLength, column - startRow, column - startRow, gdiag.data, column, 1, true);
            }
            else
            {
                int diagOffset = (column - startRow) / rowStride;
                // The diagonal row is included only when it is an exact multiple of the stride
                // away from startRow; otherwise every selected entry is zero.
                if ((column - startRow) - rowStride * diagOffset != 0)
                   { return new ConstantVector(viewLength, 0d); }
                else
                {
                    return new BandVector(viewLength, diagOffset, diagOffset, gdiag.data, column, 1, true);
                }
            }
        }

        public override Vector GetRow(int row, int startColumn, int endColumn, int columnStride)
        {
            GeneralVector gdiag = diagonal as GeneralVector;
            if (gdiag == null)
               { return base.GetRow(row, startColumn, endColumn, columnStride); }

            // Check row
            if (row < 0 || row >= rowCount)
               { ThrowException.ArgumentOutOfRange("row"); }

            // Check column start
            if (startColumn < 0 || startColumn >= columnCount)
               { ThrowException.ArgumentOutOfRange("startColumn"); }

            // Check column end
            if (endColumn < 0 || endColumn >= columnCount)
               { ThrowException.ArgumentOutOfRange("endColumn"); }

            // Count elements in view
            int viewLength;
            if (columnStride == 1)
            {
                viewLength = 1 + Math.Abs(endColumn - startColumn);
            }
            else
            {
                viewLength = Math.Abs(endColumn - startColumn) / columnStride;
                // Same rounding as in GetColumn: the view length becomes the number of stride
                // steps plus one, and endColumn is the last column reached.
                endColumn = startColumn + (viewLength++) * columnStride;
            }
            
            // Check offset
            if (endColumn < row + index || startColumn > row + index)
               { return new ConstantVector(viewLength, 0d); }

            if (columnStride == 1)
            {
                // Return a diagonal band view
                return new BandVector(viewLength, row + index - startColumn, row + index - startColumn, gdiag.data, row + index, 1, true);
            }
            else
            {
                int diagOffset = (row + index - startColumn) / columnStride;
                // The nonzero column counts only if it falls exactly on a stride step.
                if ((row + index - startColumn) - columnStride * diagOffset != 0)
                   { return new ConstantVector(viewLength, 0d); }
                else
                {
                    return new BandVector(viewLength, diagOffset, diagOffset, gdiag.data, row, 1, true);
                }
            }
        }

        public override void CloneData()
        {
            // Detaches this matrix from shared diagonal storage. The cast requires the diagonal to
            // be a GeneralVector.
            diagonal = (GeneralVector) diagonal.Clone();
        }

        /// <summary>
        /// Returns the diagonal at the given index of the matrix.
        /// </summary>
        /// <param name="index">The index of the diagonal: use 0 to get the main diagonal, a negative value to
        /// get a diagonal below the main diagonal, and a positive value to get a diagonal above the main diagonal.</param>
        /// <returns>The diagonal.</returns>
        public override Vector GetDiagonal(int index)
        {
            // Returns the stored vector itself, not a copy, so writes to the result change the
            // matrix.
            if(index == this.index)
                { return diagonal; }

            // Every other diagonal is zero; its length is the number of positions that diagonal
            // has inside the rowCount by columnCount shape.
            if (index < 0)
                { return new ConstantVector(Math.Min(rowCount + index, columnCount), 0); }
            else
                { return new ConstantVector(Math.Min(rowCount, columnCount - index), 0); }
        }

        /// <summary>
        /// Returns the components of the matrix in an array according the specified order.
        /// </summary>
        public override double[] GetComponents(MatrixElementOrder elementOrder)
        {
            // The buffer is sized rowCount by columnCount; the element order argument is not
            // used for the layout.
            double[] result = new double[rowCount * columnCount];
            if (index >= 0)
            {
                for (int i = 0; i < Math.Min(rowCount, columnCount - index); i++)
                {
                    result[rowCount * (i + index) + i] = diagonal.GetValue(i);
                }
            }
            else 
            {
                for (int i = 0; i < Math.Min(rowCount + index, columnCount); i++)
                {
                    result[-index + rowCount * i + i] = diagonal.GetValue(i);
                }
            }

            return result;
        }

        /// <summary>
        /// Multiplies the matrix by the given factor.
        /// </summary>
        /// <param name="factor">The factor to scale the matrix by.</param>
        public override Matrix Multiply(double factor)
        {
            // Scales the matrix in place and returns this instance, not a new matrix.
            diagonal.Multiply(factor);
            return this;
        }

        /// <summary>
        /// Returns the rank of the matrix, which is the number of linearly independent rows or equivalently
        /// columns. Components with absolute value equal to or smaller than 
        /// than the specified tolerance are considered to be zero.
        /// </summary>
        /// <param name="tolerance">The tolerance to use in the evaluation.</param>
        /// <returns>The number of linearly independent rows or equivalently columns.</returns>
        public override int Rank(double tolerance)
        {
            int rank = 0;
            for (int i = 0; i < diagonal.Length; i++)
            {
                // Each nonzero diagonal entry adds one independent row. Entries with an absolute
                // value equal to the tolerance count as zero.
                if (Math.Abs(diagonal[i]) > tolerance) { rank++; }
            }
            return rank;
        }

        /// <summary>
        /// Returns the transpose of the matrix.
        /// </summary>
        public override Matrix Transpose()
        {
            // A square main-diagonal matrix equals its transpose, so the same instance is
            // returned. Otherwise the new matrix has swapped dimensions and shares the same
            // diagonal vector.
            if (index == 0 && rowCount == columnCount)
                { return this; }
            else
            {
                return new DiagonalMatrix(columnCount, rowCount, diagonal);
            }
        }

        /// <summary>
        /// Returns true if the component of the matrix at the given position is writable.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns><c>true</c> if the component of the matrix at the give position is writable; otherwise <c>false</c>.</returns>
        public override bool IsComponentWritable(int row, int column)
        {
            // Only positions on the stored diagonal can be writable, and only as far as the
            // underlying vector allows.
            if (row + index == column)
            {
                if (index >= 0)
                    { return diagonal.IsComponentWritable(column - index);}
                else
                    { return diagonal.IsComponentWritable(row + index); }
            } 
            else
                { return false; }
        }

        /// <summary>
        /// Returns a view of a submatrix.
        /// </summary>
        /// <param name="startRow">The index of the start row.</param>
        /// <param name="endRow">The index of the end row.</param>
        /// <param name="rowStride">The number of rows either skipped or counted while enumerating the rows from
        /// the start row to the end row.</param>
        /// <param name="startColumn">The index of the start column.</param>
        /// <param name="endColumn">The index of the end column.</param>
        /// <param name="columnStride">The number of columns either skipped or counted while enumerating the columns
        /// from the start column to the end column.</param>
        /// <returns>
        /// If only the submatrix defined by the identified rows and columns belong to the matrix, 
        /// a matrix that is a view of the submatrix defined by the identified rows and columns.
        /// If only some of the identified rows and columns belong to the matrix, a matrix that is made of
        /// columns extracted from the subvectors defined by only the valid identified rows.
        /// If none of the identified rows and columns belong to the matrix, an empty matrix.
        /// </returns>
        public override Matrix GetSubmatrix(int startRow, int endRow, int rowStride, 
            int startColumn, int endColumn, int columnStride, 
            TransposeOperation transposeOperation)
        {
            // Ensure that all indices are in range
            if (startRow < 0 || startRow >= rowCount)
               { ThrowException.ArgumentOutOfRange("startRow"); }
            if (endRow < 0 || endRow >= rowCount)
               { ThrowException.ArgumentOutOfRange("endRow"); }
            if (startColumn < 0 || startColumn >= columnCount)
               { ThrowException.ArgumentOutOfRange("startColumn"); }
            if (endColumn < 0 || endColumn >= columnCount)
               { ThrowException.ArgumentOutOfRange("endColumn"); }

            // Indices are range-checked here before delegating, so out-of-range requests fail
            // early with the parameter name.
            return base.GetSubmatrix(startRow, endRow, rowStride, startColumn, endColumn, columnStride,
                transposeOperation);
        }
        #endregion

        #region Serialization

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) { ThrowException.ArgumentNull("info"); }
            base.GetObjectData(info, context);

            // Serialize internals
            double[] buffer = diagonal.GetComponents();
            // Both "index" and "data" are written, but the deserialization constructor reads only
            // "data".
            info.AddValue("index", index);
            info.AddValue("data", buffer, buffer.GetType());
        }
        #endregion
    }
}
