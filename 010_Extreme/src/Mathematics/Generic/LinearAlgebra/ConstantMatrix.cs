using System;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic.LinearAlgebra
{
    /// <summary>
    /// Represents a constant matrix in which all elements have a specified value.
    /// </summary>
    /// <typeparam name="T">The numeric type of the values in the matrix.</typeparam>
    [Serializable]
    public class ConstantMatrix<T> : Matrix<T>
    {
        /// <summary>
        /// The one value shared by every element. The matrix stores nothing else, so scaling or
        /// inverting in place only changes this field.
        /// </summary>
        private T value;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantMatrix&lt;T&gt;"/> class with the
        /// specified number of rows and columns and the specified value assigned to each
        /// element.
        /// </summary>
        /// <param name="rowCount">Number of rows.</param>
        /// <param name="columnCount">Number of columns.</param>
        /// <param name="value">The value each element.</param>
        public ConstantMatrix(int rowCount, int columnCount, T value)
            : base(rowCount, columnCount, ArrayAttributes.Default |
                ArrayAttributes.Full)
        {
            // The base constructor is given only the shape, so the element value lives in this
            // field alone.
            this.value = value;
        }

        #region LinearOperator<T> Members

        /// <summary>
        /// Gets the value at the specified index (given as a zero-based row and column index).
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <returns>The value at the specified location.</returns>
        public override T GetValue(int row, int column)
        {
            // Indices are not checked here, so any row and column, even out of range, return the
            // shared value.
            return value;
        }

        #endregion

        #region IWritableMatrix<T> Members

        #region IWritableLinearOperator<T> Members

        /// <summary>
        /// Sets the value at the specified location of the linear operator.
        /// </summary>
        /// <param name="value">The value to set at the specified location.</param>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <exception cref="ComponentReadOnlyException">The linear operator is
        /// read-only for all indices.</exception>
        public override void SetValue(T value, int row, int column)
        {
            // Every element is read-only. A single stored value cannot change one element without
            // changing all of them.
            throw new ComponentReadOnlyException();
        }

        #endregion

        #endregion

        #region Matrix<T> Members

        /// <summary>
        /// Returns the element value as seen through a transpose operation. Transposing a constant
        /// matrix changes nothing, so only the Conjugate flag has an effect.
        /// </summary>
        private T GetValue(TransposeOperation a)
        {
            // With the Conjugate flag set, a complex value is conjugated. For real types the
            // conjugate equals the value.
            if ((a & TransposeOperation.Conjugate) != 0)
            {
                return Operations<T>.Conjugate(value);
            }
            return value;
        }

        /// <summary>
        /// Multiplies this matrix with a vector, and adds the result to
        /// a scaled vector.
        /// </summary>
        /// <param name="leftFactor">Factor applied to the left vector.</param>
        /// <param name="left">The vector to be scaled and added.</param>
        /// <param name="productFactor">Factor applied to the product.</param>
        /// <param name="transpose">Transform operation.</param>
        /// <param name="rightFactor">The vector to multiply by.</param>
        /// <param name="result">Result vector.</param>
        protected internal override Vector<T> MultiplyAndAddAsLeftFactorCore(
            T leftFactor, Vector<T> left, T productFactor, TransposeOperation transpose,
            Vector<T> rightFactor, Vector<T> result)
        {
            // Dimensions are checked before the mask is applied, so the check sees the transpose
            // flags exactly as the caller passed them.
            DimensionChecks.CheckProductDimensions(this, rightFactor, transpose, result);
            // Drops the flags that mean nothing for T, so GetValue only tests the bits that
            // remain.
            transpose &= Operations<T>.TransposeOperationMask;
            // With a zero left factor, left is never read, which lets a null or unused left vector
            // through. The plain product is then scaled by productFactor.
            if (Operations<T>.IsZero(leftFactor))
            {
                // For example, with value 2, productFactor 3 and rightFactor (1,1), the result is
                // 6 in every element once the product is scaled.
                return MultiplyAsLeftCore(transpose, rightFactor, result).MultiplyInPlace(productFactor);
            }
            else
            {
                // result becomes leftFactor * left. The product term below is added to it element
                // by element.
                result = Vector<T>.MultiplyInto(leftFactor, left, result);
                // Every row of a constant matrix times a vector x equals value * sum(x). For
                // example, value 2 and x = (1,2,3) give 12 in each row.
                var value2 = Operations<T>.Multiply(productFactor, GetValue(transpose));
                // The same scalar is added to every element of result. Each row of the product is
                // identical, so this is the whole product term.
                return result.AddInPlace(Operations<T>.Multiply(value2, rightFactor.Sum()));
            }
        }

        /// <summary>
        /// Multiplies the transpose of this matrix with the specified vector.
        /// </summary>
        /// <param name="transpose">Transpose operation.</param>
        /// <param name="right">A vector.</param>
        /// <returns></returns>
        protected override Vector<T> MultiplyAsLeftCore(TransposeOperation transpose, Vector<T> right, Vector<T> result)
        {
            // Every row of the product equals value * sum(right). The length is the row count of
            // the (possibly transposed) matrix.
            int n = (transpose & TransposeOperation.Transpose) != 0 ? ColumnCount : RowCount;
            T product = Operations<T>.Multiply(GetValue(transpose), right.Sum());
            return Vector<T>.MultiplyInto(product, new ConstantVector<T>(n, Operations<T>.One), result);
        }

        /// <summary>
        /// Solves a linear equation system for a specified vector of right-hand side values.
        /// </summary>
        /// <param name="operation">The transpose operation.</param>
        /// <param name="rightHandSide">The vector of right-hand side values.</param>
        /// <param name="result">Result vector.</param>
        /// <returns>The solution vector.</returns>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="rightHandSide"/>
        /// does not match the dimension of this matrix.</exception>
        /// <exception cref="MatrixSingularException">The matrix is singular.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is <strong>null</strong>.</exception>
        public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            // A disposed matrix fails here, before the right-hand side is checked.
            CheckDisposed();
            CheckRightHandSide(rightHandSide);
            // A constant matrix with more than one row has identical rows, so it has rank at most
            // 1 and is singular. Only a 1x1 matrix can be solved.
            if (RowCount > 1)
            {
                // This is thrown whenever RowCount > 1, whatever the value, so a zero value with
                // one row is not caught here.
                throw new MatrixSingularException();
            }
            else
            {
                // For a 1x1 matrix, x = b / value. When value is zero, the reciprocal decides the
                // outcome.
                return Vector<T>.MultiplyInto(
                    Operations<T>.Reciprocal(value),
                    rightHandSide,
                    result);
            }
        }

        /// <summary>
        /// Solves a linear equation system for a specified matrix of right-hand side values.
        /// </summary>
        /// <param name="operation">The transpose operation.</param>
        /// <param name="rightHandSide">The matrix of right-hand side values.</param>
        /// <param name="result">Result matrix.</param>
        /// <returns>The solution matrix.</returns>
        /// <exception cref="DimensionMismatchException">The number of rows in <paramref name="rightHandSide"/>
        /// does not match the dimension of this matrix.</exception>
        /// <exception cref="MatrixSingularException">The matrix is singular.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is <strong>null</strong>.</exception>
        public override Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result)
        {
            // The same checks and the same rule as the vector overload: only a 1x1 matrix can be
            // solved.
            CheckDisposed();
            CheckRightHandSide(rightHandSide);

            // Identical rows make any matrix with more than one row singular. Each column of the
            // right-hand side would have no unique solution.
            if (RowCount > 1)
            {
                throw new MatrixSingularException();
            }
            else
            {
                // Each right-hand side column is divided by the single value, for example value 4
                // and b = (8) give x = (2).
                return Matrix<T>.MultiplyInto(
                    Operations<T>.Reciprocal(value),
                    rightHandSide,
                    result);
            }
        }

        /// <summary>
        /// Gets the determinant of this matrix.
        /// </summary>
        /// <returns>The determinant.</returns>
        public override T GetDeterminant()
        {
            // The determinant is a scalar, so it still checks for disposal even though nothing is
            // factored.
            CheckDisposed();

            // A 1x1 matrix's determinant is its element. Any larger constant matrix has dependent
            // rows, so its determinant is zero. For example, [[2,2],[2,2]] gives 0.
            if (RowCount == 1) return value;
            else return Operations<T>.Zero;
        }

        /// <summary>
        /// Tests whether the matrix is singular.
        /// </summary>
        public override bool IsSingular()
        {
            // A zero value always counts as singular, whatever the shape.
            if (Operations<T>.IsZero(value)) return true;
            // A nonzero value is treated as nonsingular only when one dimension is 1. With both
            // dimensions above 1, the rows are dependent.
            return !(RowCount == 1 || ColumnCount == 1);
        }

        /// <summary>
        /// Gets a value indicating whether the data is stored in a sparse format.
        /// </summary>
        /// <value>True for sparse, false for dense.</value>
        public override bool IsSparse
        {
            // Not sparse, even though the storage is a single value. Callers that branch on this
            // flag take the dense path.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether this matrix can be reshaped,
        /// as returned by the <see cref="ReshapeAsVector"/> or
        /// <see cref="Reshape"/> methods.
        /// </summary>
        /// <remarks>
        /// <para>This value is <strong>false</strong> if the matrix is a submatrix
        /// extracted from a larger matrix that has a stride greater than one or starts
        /// at a non-zero offset. Otherwise it is <strong>true</strong>.
        /// </summary>
        /// <seealso cref="ReshapeAsVector"/>
        /// <seealso cref="Reshape"/>
        public override bool CanReshape
        {
            // There is no stride or offset, so reshaping is always possible.
            get { return true; }
        }

        /// <summary>
        /// Reinterprets this matrix as a vector, stacking the columns of the matrix on top of each other.
        /// </summary>
        /// <returns>A vector corresponding to the matrix.</returns>
        /// <seealso cref="CanReshape"/>
        /// <seealso cref="Reshape"/>
        /// <exception cref="InvalidOperationException"><see cref="CanReshape"/> is
        /// <strong>false</strong>.</exception>
        public override Vector<T> ReshapeAsVector()
        {
            // The columns are stacked, but every element is equal, so the result is a constant
            // vector of RowCount*ColumnCount elements. For example, 2x3 gives length 6.
            return Vector<T>.CreateConstant(RowCount * ColumnCount, value);
        }

        /// <summary>
        /// Reinterprets this matrix as a matrix with different row and column dimensions.
        /// </summary>
        /// <param name="rowCount">The number of rows of the reshaped matrix.</param>
        /// <param name="columnCount">The number of columns of the reshaped matrix.</param>
        /// <returns>A matrix corresponding to this matrix reshaped according
        /// to the specified row and column dimension.</returns>
        /// <exception cref="DimensionMismatchException"><paramref name="rowCount"/>
        /// times <paramref name="columnCount"/> is not equal to the product of
        /// <see cref="RowCount"/> and <see cref="ColumnCount"/>.</exception>
        /// <exception cref="InvalidOperationException"><see cref="CanReshape"/> is
        /// <strong>false</strong>.</exception>
        /// <seealso cref="CanReshape"/>
        /// <seealso cref="ReshapeAsVector"/>
        public override Matrix<T> Reshape(int rowCount, int columnCount)
        {
            // Only the total element count must match. For example, 2x6 can become 3x4 or 12x1.
            if (RowCount * ColumnCount != rowCount * columnCount)
            {
                throw new DimensionMismatchException();
            }
            // Reshaping keeps the single value, so the new matrix is again constant.
            return Matrix<T>.CreateConstant(rowCount, columnCount, value);
        }

        /// <summary>
        /// Estimates the 1-Norm condition number of the matrix.
        /// </summary>
        /// <returns>
        /// The estimated condition number of the matrix.
        /// </returns>
        /// <exception cref="MatrixSingularException">The matrix is singular.</exception>
        public override T EstimateConditionNumber()
        {
            // The exact condition number here needs no factorization, so it also serves as the
            // estimate.
            return GetConditionNumber();
        }

        /// <summary>
        /// Computes the 2-Norm condition number of the matrix.
        /// </summary>
        /// <returns>
        /// The condition number of the matrix.
        /// </returns>
        public override T GetConditionNumber()
        {
            // A singular matrix has an infinite condition number. The division 1/0 produces it,
            // and its result for integer-like T depends on Operations<T>.Divide.
            if (IsSingular())
            {
                // Dividing One by Zero gives positive infinity for floating-point T.
                return Operations<T>.Divide(
                    Operations<T>.One,
                    Operations<T>.Zero);
            }
            else
            {
                // A nonsingular constant matrix here is 1x1 or a single row or column, and its
                // condition number is reported as 1.
                return Operations<T>.One;
            }
        }

        /// <summary>
        /// Gets the inverse of this matrix.
        /// </summary>
        /// <param name="overwrite">
        /// True to overwrite the current content of the matrix with
        /// its inverse, false to store the inverse in a new matrix;
        /// the former option is only available if the matrix is indeed a square, invertible matrix.</param>
        /// <returns>
        /// The inverse of the matrix.
        /// </returns>
        /// <exception cref="MatrixSingularException">The matrix is singular.</exception>
        public override Matrix<T> GetInverse(bool overwrite)
        {
            // A disposed matrix fails here, before the singularity test.
            CheckDisposed();

            // Only a 1x1 matrix with a nonzero value is invertible. Checking for zero here keeps
            // Reciprocal from being given zero.
            if (RowCount > 1 || Operations<T>.IsZero(value))
            {
                throw new MatrixSingularException();
            }
            else if (overwrite)
            {
                // Inverting in place only replaces the shared value. For example, 4 becomes 0.25.
                value = Operations<T>.Reciprocal(value);
                // Returns this same instance, so existing references see the inverted value.
                return this;
            }
            else
            {
                // The original matrix is left unchanged, and a new constant matrix holds the
                // reciprocal.
                return Matrix<T>.CreateConstant(
                    RowCount, ColumnCount,
                    Operations<T>.Reciprocal(value));
            }
        }

        /// <summary>
        /// Gets a vector containing the elements of a given column of the linear operator.
        /// </summary>
        /// <param name="column">Column index.</param>
        /// <param name="startRow">The row of the first element included in the returned
        /// vector.</param>
        /// <param name="endRow">The row of the last element included in the returned vector.</param>
        /// <param name="rowStride">The difference in row dimension between two consecutive
        /// elements in the returned vector.</param>
        /// <param name="intent">Code indicating the intended use of the data.</param>
        /// <returns>A vector containing the selected elements of the given column.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="column"/>
        /// is not greater than or equal to zero and less than the number of
        /// columns of the linear operator.
        /// <para><strong>-or-</strong></para>
        /// <para><paramref name="startRow"/> is negative or not less than
        /// the linear operator's dimension.</para>
        /// <para><strong>-or-</strong></para>
        /// <para><paramref name="endRow"/> is negative or not less than
        /// the linear operator's dimension.</para>
        /// </exception>
        public override Vector<T> GetColumn(
            int column, int startRow, int endRow, int rowStride, Intent intent)
        {
            // The column index is checked only for range, because every column holds the same
            // values.
            if (column < 0 || column >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            // Both endpoints must lie inside the row range. endRow may be smaller than startRow,
            // which walks the rows in reverse.
            if (startRow < 0 || startRow >= RowCount)
            {
                throw new ArgumentOutOfRangeException("startRow");
            }
            // endRow is checked independently of startRow, so a reversed range passes as long as
            // both are in range.
            if (endRow < 0 || endRow >= RowCount)
            {
                throw new ArgumentOutOfRangeException("endRow");
            }

            // Calculate number of elements in vector.
            int n;
            // A unit stride is handled separately to skip the division.
            if (rowStride == 1)
            {
                // For example, startRow 2 and endRow 5 give 4 elements.
                n = 1 + Math.Abs(endRow - startRow);
            }
            else
            {
                // Integer division drops a partial last step. For example, rows 0 to 5 with stride
                // 2 give 1 + 5/2 = 3 elements (0, 2, 4). A zero stride throws
                // DivideByZeroException. A negative stride makes the count smaller than 1 or
                // negative.
                n = 1 + Math.Abs(endRow - startRow) / rowStride;
            }

            // Return the vector.
            return new ConstantVector<T>(n, value);
        }

        /// <summary>
        /// Gets a vector containing the elements of a given row of the linear operator.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="startColumn">The column of the first element included in the returned
        /// vector.</param>
        /// <param name="endColumn">The column of the last element included in the returned vector.</param>
        /// <param name="columnStride">The difference in column dimension between two consecutive
        /// elements in the returned vector.</param>
        /// <param name="intent">Code indicating the intended use of the data.</param>
        /// <returns>A vector containing the selected elements of the given row.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="row"/>
        /// is not greater than or equal to zero and less than the number of
        /// rows of the linear operator.
        /// <para><strong>-or-</strong></para>
        /// <para><paramref name="startColumn"/> is negative or not less than
        /// the linear operator's dimension.</para>
        /// <para><strong>-or-</strong></para>
        /// <para><paramref name="endColumn"/> is negative or not less than
        /// the linear operator's dimension.</para>
        /// </exception>
        public override Vector<T> GetRow(
            int row, int startColumn, int endColumn, int columnStride, Intent intent)
        {
            // The row index is checked only for range, because every row holds the same values.
            if (row < 0 || row >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            // startColumn and endColumn are checked the same way as the row bounds in GetColumn,
            // and a reversed range is allowed.
            if (startColumn < 0 || startColumn >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("startColumn");
            }
            if (endColumn < 0 || endColumn >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("endColumn");
            }

            // Calculate number of elements in the vector.
            int n;
            // A unit stride needs no division.
            if (columnStride == 1)
            {
                // For example, startColumn 1 and endColumn 3 give 3 elements.
                n = 1 + Math.Abs(endColumn - startColumn);
            }
            else
            {
                // For example, columns 0 to 4 with stride 3 give 1 + 4/3 = 2 elements. A zero
                // stride throws DivideByZeroException.
                n = 1 + Math.Abs(endColumn - startColumn) / columnStride;
            }

            // Return the vector.
            return new ConstantVector<T>(n, value);
        }

        /// <summary>
        /// Reserved.
        /// </summary>
        public override void CloneData()
        {
            // Does nothing - data cannot be shared.
        }

        /// <summary>
        /// Returns a vector containing the elements of a diagonal of the linear operator.
        /// </summary>
        /// <param name="index">Diagonal index. Zero selects the main diagonal, positive values
        /// select superdiagonals, and negative values select subdiagonals.</param>
        /// <param name="intent">Code indicating the intended use of the data.</param>
        /// <returns>A vector containing the selected elements of the given diagonal.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/>
        /// is out of range.</exception>
        public override Vector<T> GetDiagonal(int index, Intent intent)
        {
            // Subdiagonals go down to -(RowCount-1). Index -RowCount would start past the last
            // row.
            if (index <= -RowCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            // Superdiagonals go up to ColumnCount-1.
            if (index >= this.ColumnCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // Calculate length of the diagonal vector.
            int l;
            // The length of a diagonal depends on which side of the main diagonal it lies.
            if (index < 0)
            {
                // For example, a 4x3 matrix with index -2 gives min(2, 3) = 2 elements.
                l = Math.Min(this.RowCount + index, this.ColumnCount);
            }
            else
            {
                // For example, a 3x5 matrix with index 2 gives min(3, 3) = 3 elements.
                l = Math.Min(this.RowCount, this.ColumnCount - index);
            }

            // Generate the vector.
            switch (intent)
            {
                // A caller that wants to write gets an ordinary vector filled with the value. A
                // ConstantVector rejects every write.
                case Intent.Writable:
                    // Each element is set from the shared value, so later writes do not affect
                    // this matrix.
                    return Vector<T>.Create(l, i => value);
                // Any other intent gets a read-only constant vector, which holds no element
                // storage.
                default:
                    // The length l comes from the diagonal calculation above.
                    return new ConstantVector<T>(l, value);
            }
        }

        /// <summary>
        /// Copies the elements of the matrix into an array.
        /// </summary>
        /// <param name="elementOrder">The order in which the matrix elements are stored in the
        /// returned array.</param>
        /// <returns>An array of the same dimensions as the matrix and containing a
        /// copy of its elements.</returns>
        public override T[] ToArray(MatrixElementOrder elementOrder)
        {
            // Create array initialized to zero.
            T[] array = new T[RowCount * ColumnCount];

            // Copy the number in if it is not zero.
            if (!Operations<T>.IsZero(value))
            {
                // Every element is equal, so column-major and row-major order give the same array,
                // and elementOrder has no effect.
                for (int i = 0; i < array.Length; i++)
                {
                    // Each slot gets the same value. A zero value skips this loop because a new
                    // array already holds default(T).
                    array[i] = value;
                }
            }

            // The array is newly allocated, so callers may change it without affecting this
            // matrix.
            return array;
        }

        /// <summary>
        /// Multiplies this matrix with a constant factor and assigns the result to this
        /// matrix.
        /// </summary>
        /// <param name="factor">The factor to multiply by.</param>
        /// <returns>The scaled matrix.</returns>
        public override Matrix<T> MultiplyInPlace(T factor)
        {
            // Scaling changes this matrix's single value for every element at once.
            value = Operations<T>.Multiply(value, factor);
            // Returns this same instance, so the call can be chained.
            return this;
        }

        /// <summary>
        /// Gets the rank of the matrix, using the specified tolerance in the computation.
        /// </summary>
        /// <param name="tolerance">
        /// The estimated number of correct decimal digits in the matrix elements;
        /// use a negative value to let the method calculate a suitable tolerance.
        /// </param>
        /// <returns>
        /// The rank of the matrix.
        /// </returns>
        public override int Rank(T tolerance)
        {
            // A zero value or an empty dimension leaves no independent rows.
            if (Operations<T>.IsZero(value) || RowCount == 0 || ColumnCount == 0)
            {
                // tolerance is never used: an exactly zero value is the only value counted as rank
                // 0.
                return 0;
            }
            else
            {
                // A nonzero constant matrix has every row equal to the first, so its rank is
                // exactly 1.
                return 1;
            }
        }

        /// <summary>
        /// Gets the transpose of this matrix.
        /// </summary>
        /// <returns>The transpose of this matrix.</returns>
        public override Matrix<T> Transpose()
        {
            // Swapping the dimensions is the whole transpose, because every element is equal. The
            // value is not conjugated.
            return new ConstantMatrix<T>(ColumnCount, RowCount, value);
        }

        /// <summary>
        /// Tests whether the specified element is defined for writing.
        /// </summary>
        /// <param name="row">Zero-based row index.</param>
        /// <param name="column">Zero-based column index.</param>
        /// <returns>True if the element at the given location is writable, false otherwise.</returns>
        public override bool IsElementWritable(int row, int column)
        {
            // No element can be written, which matches SetValue throwing for every index.
            return false;
        }

        /// <summary>
        /// Gets a submatrix of the given matrix.
        /// </summary>
        /// <param name="startRow">The row that specifies the upper-left corner of the submatrix.</param>
        /// <param name="endRow">The row that specifies the lower-right corner of the submatrix.</param>
        /// <param name="rowStride">The difference in row dimension between two consecutive
        ///	elements in the submatrix.</param>
        /// <param name="startColumn">The column that specifies the upper-left corner of the submatrix.</param>
        /// <param name="endColumn">The column that specifies the lower-right corner of the submatrix.</param>
        /// <param name="columnStride">The difference in column dimension between two consecutive
        /// elements in the submatrix.</param>
        /// <param name="transposeOperation">The transform operation applied to the submatrix before
        /// it is returned.</param>
        /// <returns>
        /// The selected submatrix of the given matrix, after the specified transform operation
        /// has been applied.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">The parameters specifying
        /// the submatrix are not valid for this matrix.</exception>
        /// <remarks>
        /// <para>
        /// This method returns the submatrix consisting of the elements of the
        /// matrix whose column and row indices satisfy:
        /// </para>
        /// <para><c>startColumn &lt;= <var>column</var> &lt;= endColumn</c>,</para>
        /// <para>and</para>
        /// <para><c>startRow &lt;= <var>row</var> &lt;= endRow</c>.</para>
        /// <para>
        /// The dimension of the submatrix is <c>floor((|endRow - startRow| + 1) / rowStride)</c>
        /// times <c>floor((|endColumn - startColumn| + 1) / columnStride)</c>.
        /// If <paramref name="endColumn"/> is less than<paramref name="startColumn"/>,
        /// columns are extracted in order of decreasing index. Likewise, if
        /// <paramref name="endRow"/> is less than <paramref name="startRow"/>, rows
        /// are extracted in order of decreasing index.</para>
        /// </remarks>
        public override Matrix<T> GetSubmatrix(
            int startRow, int endRow, int rowStride,
            int startColumn, int endColumn, int columnStride,
            TransposeOperation transposeOperation)
        {
            // Each bound is checked here so that range errors name the parameter before the base
            // implementation runs.
            if (startRow < 0 || startRow >= RowCount)
            {
                throw new ArgumentOutOfRangeException("startRow");
            }
            // endRow may be less than startRow to select rows in reverse.
            if (endRow < 0 || endRow >= RowCount)
            {
                throw new ArgumentOutOfRangeException("endRow");
            }
            // The column bounds are checked the same way as the row bounds.
            if (startColumn < 0 || startColumn >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("startColumn");
            }
            // endColumn may be less than startColumn to select columns in reverse.
            if (endColumn < 0 || endColumn >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("endColumn");
            }

            // Once the bounds are checked, the base class builds the submatrix and applies the
            // stride and transpose operation.
            return base.GetSubmatrix(startRow, endRow, rowStride, startColumn, endColumn, columnStride, transposeOperation);
        }

        #endregion

        #region ILinearOperator<T> Members

        /// <summary>
        /// Gets the value at the specified linear index, in column-major order.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <returns>The value at the specified location.</returns>
        private T GetValue(int index)
        {
            // Every linear index maps to the same value, and the index is not checked.
            return value;
        }
        #endregion
    }
}
