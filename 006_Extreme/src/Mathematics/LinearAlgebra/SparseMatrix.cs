using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Abstract class representing a sparse matrix.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the individual elements of the matrix.
    /// </typeparam>
    /// <remarks>The assumption is that only non-zero elements are stored explicitly.
    /// This class can only be instantiated through concrete subclasses.
    /// </remarks>
    public abstract class SparseMatrix<T>
        : Matrix<T>
    {
        #region Protected constructors

        /// <summary>
        /// Constructs a sparse matrix, using the specified number of rows and columns.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="attributes">The array attributes.</param>
        protected SparseMatrix(int rowCount, int columnCount, ArrayAttributes attributes)
            : base(rowCount, columnCount, attributes)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SparseMatrix{T}"/> class from the specified 
        /// serialization data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> data to use.</param>
        /// <param name="context">The serialization context data.</param>
        protected SparseMatrix(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        #endregion

        #region Private fields

        internal int nonzeroCount;

        #endregion

        #region Protected methods

        /// <summary>
        /// Increments the non-zero count by the specified amount.
        /// </summary>
        /// <param name="amount">The amount.</param>
        protected void IncrementNonzeroCount(int amount)
        {
            // Subclasses keep this count in step with their storage, because NonzeroCount and
            // FillFactor read it directly.
            this.nonzeroCount += amount;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Always <c>true</c> for a <see cref="SparseMatrix{T}"/>.
        /// </summary>
        /// <value>Always <c>true</c>, signifying that a sparse matrix does not have its entries stored
        /// as one block.</value>
        public sealed override bool IsSparse
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the number of non-zero entries in this <see cref="Matrix{T}"/>.
        /// </summary>
        /// <value>The nonzero count.</value>
        public override int NonzeroCount
        {
            // This is virtual so a subclass can compute the count from its own storage instead of
            // this field.
            get { return nonzeroCount; }
        }

        /// <summary>
        /// Gets the fraction of non-zero entries in this <see cref="Matrix{T}"/>.
        /// </summary>
        /// <value>The fill factor.</value>
        public double FillFactor
        {
            // Both counts are converted to double before multiplying. In int, 100000 × 100000
            // would overflow. An empty matrix with zero rows or columns gives NaN here.
            get { return nonzeroCount / (RowCount * (double)ColumnCount); }
        }

        /// <summary>
        /// Gets the diagonal mode of the current <see cref="SparseMatrix{T}"/>.
        /// </summary>
        /// <value>The diagonal mode.</value>
        [Obsolete("Use the MatrixDiagonal property instead.")]
        public MatrixDiagonal DiagonalMode
        {
            get { return MatrixDiagonal; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns the value at the specified location in the current <see cref="SparseMatrix{T}"/>.
        /// </summary>
        /// <param name="row">The row index between 0 and the <see cref="Matrix{T}.RowCount"/> - 1.</param>
        /// <param name="column">The column index between 0 and the <see cref="Matrix{T}.ColumnCount"/> - 1.</param>
        /// <returns>The value of the current <see cref="SparseMatrix{T}"/> at the location specified.</returns>
        public sealed override T GetValue(int row, int column)
        {
            switch (Structure)
            {
                case Mathematics.MatrixStructure.General:
                    return SparseGetValue(row, column);
                case Mathematics.MatrixStructure.UpperTriangular:
                case Mathematics.MatrixStructure.LowerTriangular:
                    if (row == column) {
                        // A unit diagonal is implied and never read from storage, so it always
                        // reads as one.
                        if (IsUnitDiagonal)
                            return Operations<T>.One;
                        else
                            return SparseGetValue(row, column);
                    } else if ((MatrixTriangle == MatrixTriangle.Upper) ^ (row > column))
                        return SparseGetValue(row, column);
                    else
                        return Operations<T>.Zero;
                case Mathematics.MatrixStructure.Diagonal:
                    if (row == column)
                        return SparseGetValue(row, column);
                    else
                        return Operations<T>.Zero;
                case Mathematics.MatrixStructure.Symmetric:
                case Mathematics.MatrixStructure.Hermitian:
                    // For the symmetric and Hermitian cases only one triangle is stored. The XOR
                    // picks the stored half. With an upper stored triangle, (1,3) gives true ^
                    // false, so it is read directly. (3,1) gives true ^ true, so it is read from
                    // (1,3). A diagonal entry is read at the same spot either way.
                    if ((StoredTriangle == MatrixTriangle.Upper) ^ (row >= column))
                        return SparseGetValue(row, column);
                    else
                        return SparseGetValue(column, row);
                case Mathematics.MatrixStructure.SkewSymmetric:
                    // In a skew-symmetric matrix, an entry outside the stored half is the negation
                    // of its mirror. So (j,i) is returned as -(i,j).
                    if ((MatrixTriangle == MatrixTriangle.Upper) ^ (row >= column))
                        return SparseGetValue(row, column);
                    else
                        return Operations<T>.Negate(SparseGetValue(column, row));
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Sets the specified <typeparamref name="T"/> value to the location in the 
        /// current <see cref="SparseMatrix{T}"/> specified.
        /// </summary>
        /// <param name="value">The value to set.</param>
        /// <param name="row">The row index between 0 and the <see cref="Matrix{T}.RowCount"/> - 1.</param>
        /// <param name="column">The column index between 0 
        /// and the <see cref="Matrix{T}.ColumnCount"/> - 1.</param>
        public sealed override void SetValue(T value, int row, int column)
        {
            switch (Structure)
            {
                case Mathematics.MatrixStructure.General:
                    SparseSetValue(value, row, column);
                    break;
                case Mathematics.MatrixStructure.UpperTriangular:
                case Mathematics.MatrixStructure.LowerTriangular:
                    if (row == column)
                    {
                        if (IsUnitDiagonal)
                            throw new ComponentReadOnlyException();
                        else
                            SparseSetValue(value, row, column);
                    }
                    else if ((MatrixTriangle == MatrixTriangle.Upper) ^ (row > column))
                        SparseSetValue(value, row, column);
                    else
                        throw new ComponentReadOnlyException();
                    break;
                case Mathematics.MatrixStructure.Diagonal:
                    if (row == column)
                        SparseSetValue(value, row, column);
                    else
                    {
                        // Off-diagonal entries of a diagonal matrix always read as zero, so they
                        // cannot be written.
                        throw new ComponentReadOnlyException();
                    }
                    break;
                case Mathematics.MatrixStructure.Hermitian:
                    // Writes to the unstored half go to the mirrored position, so only one
                    // triangle ever holds data.
                    if ((StoredTriangle == MatrixTriangle.Upper) ^ (row >= column))
                        SparseSetValue(value, row, column);
                    else
                        SparseSetValue(Operations<T>.Conjugate(value), column, row);
                    break;
                case Mathematics.MatrixStructure.Symmetric:
                    if ((StoredTriangle == MatrixTriangle.Upper) ^ (row >= column))
                        SparseSetValue(value, row, column);
                    else
                        SparseSetValue(value, column, row);
                    break;
                case Mathematics.MatrixStructure.SkewSymmetric:
                    if ((MatrixTriangle == MatrixTriangle.Upper) ^ (row >= column))
                        SparseSetValue(value, row, column);
                    else
                        SparseSetValue(Operations<T>.Negate(value), column, row);
                    break;
            }
        }

        /// <summary>
        /// Returns an array of non-zero elements, with the arrays specifying the
        /// row and column indices of those elements.
        /// </summary>
        /// <param name="rows">The row indices.</param>
        /// <param name="columns">The column indices.</param>
        /// <returns>The array of non-zero elements.</returns>
        public abstract T[] GetNonzeroElements(out int[] rows, out int[] columns);

        /// <summary>
        /// Performs the actual get operation.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <returns>The value.</returns>
        protected abstract T SparseGetValue(int row, int column);

        /// <summary>
        /// Performs the actual set operation.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <remarks>This method performs no index checking.</remarks>
        protected abstract void SparseSetValue(T value, int row, int column);

        /// <summary>
        /// Inserts the specified value at the given location.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <remarks>
        /// <para>Inserting a value in the position of an existing component will simply update the value,
        /// and in this case, efficiency is usually worse than <see cref="SetValue(T,int,int)"/>.</para>
        /// </remarks>
        public abstract void InsertEntry(T value, int row, int column);

        /// <summary>
        /// Inserts an array of values, and corresponding rows and columns.
        /// </summary>
        /// <param name="values">The array of values.</param>
        /// <param name="rows">The array of rows.</param>
        /// <param name="columns">The array of columns.</param>
        /// <remarks>
        /// <para>Inserting a value in the position of an existing component will simply update the value,
        /// and in this case, efficiency is usually worse than <see cref="SparseMatrix{T}.SetValue(T,int,int)"/>.</para>
        /// </remarks>
        public virtual void InsertEntries(T[] values, int[] rows, int[] columns)
        {
            CommonParameterValidations.NotNull(values, "values");
            CommonParameterValidations.NotNull(rows, "rows");
            CommonParameterValidations.NotNull(columns, "columns");
            // All lengths are checked before the first insertion, so a mismatch throws without the
            // matrix being changed.
            if (values.Length != rows.Length)
                throw CommonExceptions.NotTheSameLength("values", "rows");
            if (values.Length != columns.Length)
                throw CommonExceptions.NotTheSameLength("values", "columns");

            // Entries are inserted in array order. When a position appears more than once, the
            // later value replaces the earlier one.
            for (int i = 0; i < values.Length; i++)
            {
                InsertEntry(values[i], rows[i], columns[i]);
            }
        }

        /// <summary>
        /// Inserts an array of values as a column at the given column position.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="values">The array of values.</param>
        /// <param name="rows">The array of rows.</param>
        /// <remarks>
        /// <para>Inserting a value in the position of an existing component will simply update the value,
        /// and in this case, efficiency is usually worse than <see cref="SparseMatrix{T}.SetValue(T,int,int)"/>.</para>
        /// </remarks>
        public virtual void InsertColumn(int column, T[] values, int[] rows)
        {
            CommonParameterValidations.NotNull(values, "values");
            CommonParameterValidations.NotNull(rows, "rows");

            // The length check comes first, so a mismatch leaves the column unchanged.
            if (values.Length != rows.Length)
                throw CommonExceptions.NotTheSameLength("values", "rows");

            for (int i = 0; i < values.Length; i++)
            {
                InsertEntry(values[i], rows[i], column);
            }
        }

        /// <summary>
        /// Inserts an array of values as a row at the given row position.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="values">The array of values.</param>
        /// <param name="columns">The array of columns.</param>
        /// <remarks>
        /// <para>Inserting a value in the position of an existing component will simply update the value,
        /// and in this case, efficiency is usually worse than <see cref="SparseMatrix{T}.SetValue(T,int,int)"/>.</para>
        /// </remarks>
        public virtual void InsertRow(int row, T[] values, int[] columns)
        {
            CommonParameterValidations.NotNull(values, "values");
            CommonParameterValidations.NotNull(columns, "columns");

            // The length check comes first, so a mismatch leaves the row unchanged.
            if (values.Length != columns.Length)
                throw CommonExceptions.NotTheSameLength("values", "columns");

            for (int i = 0; i < values.Length; i++)
            {
                InsertEntry(values[i], row, columns[i]);
            }
        }

        /// <summary>
        /// Inserts a set of values as the rows and columns described.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="rows">The rows.</param>
        /// <param name="columns">The columns.</param>
        public virtual void InsertClique(Matrix<T> values, int[] rows, int[] columns)
        {
            CommonParameterValidations.NotNull(values, "values");
            CommonParameterValidations.NotNull(rows, "rows");
            CommonParameterValidations.NotNull(columns, "columns");

            // Both dimensions of the block are checked before anything is inserted.
            if (values.RowCount != rows.Length)
                throw new DimensionMismatchException(DimensionType.Row, "values", DimensionType.Length, "rows");
            if (values.ColumnCount != columns.Length)
                throw new DimensionMismatchException(DimensionType.Column, "values", DimensionType.Length, "columns");

            for (int ri = 0; ri < columns.Length; ri++)
            {
                for (int ci = 0; ci < rows.Length; ci++)
                {
                    InsertEntry(values.GetValue(ci, ri), rows[ci], columns[ri]);
                }
            }
        }

        /// <summary>
        /// Creates the singular value decomposition of the sparse matrix.
        /// </summary>
        /// <param name="requestedFactors">The requested factors.</param>
        /// <param name="overwriteMatrix">Indicates whether the matrix may be overwritten in the process.</param>
        /// <returns></returns>
        public override SingularValueDecomposition<T> GetSingularValueDecomposition(
           SingularValueDecompositionFactors requestedFactors,
           bool overwriteMatrix)
        {
            // The sparse decomposition is used only when T is double. Every other element type
            // falls back to the base implementation.
            if (typeof(T) == typeof(double))
            {
                // The matrix is never overwritten on this path, whatever overwriteMatrix says.
                return new SparseSingularValueDecomposition<T>(this, requestedFactors);
            }

            return base.GetSingularValueDecomposition(requestedFactors, overwriteMatrix);
        }

        /// <summary>
        /// Gets the singular value decomposition with the specified factors.
        /// </summary>
        /// <param name="requestedFactors">The factors to include.</param>
        /// <param name="maxSingularValues"></param>
        /// <param name="tolerance"></param>
        /// <param name="maxDimension"></param>
        /// <param name="shiftsPerRestart"></param>
        /// <param name="maxIterations"></param>
        /// <param name="orthogonalityTolerance"></param>
        /// <param name="minRelativeGap"></param>
        /// <returns></returns>
        public SingularValueDecomposition<T> GetSingularValueDecomposition(
            SingularValueDecompositionFactors requestedFactors,
            int maxSingularValues,
            double tolerance = 3.552713678800501e-15,
            int maxDimension = -1,
            int shiftsPerRestart = -1,
            int maxIterations = 1000,
            double orthogonalityTolerance = 1e-12,
            double minRelativeGap = 0.002)
        {
            // The tuning parameters only reach the sparse decomposition, which exists only for
            // double.
            if (typeof(T) == typeof(double))
            {
                return new SparseSingularValueDecomposition<T>(this, requestedFactors)
                {
                    Tolerance = tolerance,
                    MaxSingularValues = maxSingularValues,
                    MaxDimension = maxDimension,
                    ShiftsPerRestart = shiftsPerRestart,
                    MaxIterations = maxIterations,
                    OrthogonalityTolerance = orthogonalityTolerance,
                    MinRelativeGap = minRelativeGap
                };
            }

            // For other element types, all tuning parameters are dropped and the general
            // decomposition is computed without overwriting the matrix.
            return GetSingularValueDecomposition(requestedFactors, false);
        }

        /// <summary>
        /// Adds the value at the specified location.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The value.</param>
        /// <remarks>More efficient than setting the value explicitly for sparse matrices.</remarks>
        public virtual void AddAt(int row, int column, T value)
        {
            // Adding zero returns early, so no write is made and no explicit entry is created for
            // a position that is currently zero.
            if (Operations<T>.IsZero(value))
                return;
            // This goes through GetValue and SetValue, so the structure rules apply. For example,
            // adding to the unstored half of a symmetric matrix updates the stored mirror.
            SetValue(Operations<T>.Add(GetValue(row, column), value), row, column);
        }

        /// <summary>
        /// Multiplies the value at the specified location.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The value.</param>
        /// <remarks>More efficient than setting the value explicitly for sparse matrices.</remarks>
        public virtual void MultiplyAt(int row, int column, T value)
        {
            SetValue(Operations<T>.Multiply(GetValue(row, column), value), row, column);
        }

        /// <summary>
        /// Divides the value at the specified location.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The value.</param>
        /// <remarks>More efficient than setting the value explicitly for sparse matrices.</remarks>
        public virtual void DivideAt(int row, int column, T value)
        {
            SetValue(Operations<T>.Divide(GetValue(row, column), value), row, column);
        }

        /// <summary>
        /// Subtracts the value at the specified location.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The value.</param>
        /// <remarks>More efficient than setting the value explicitly for sparse matrices.</remarks>
        public virtual void SubtractAt(int row, int column, T value)
        {
            // Subtracting zero returns early for the same reason as in AddAt.
            if (Operations<T>.IsZero(value))
                return;
            SetValue(Operations<T>.Subtract(GetValue(row, column), value), row, column);
        }

        /// <summary>
        /// Swaps the indicated rows.
        /// </summary>
        /// <param name="row1">The first row.</param>
        /// <param name="row2">The second row.</param>
        public override Matrix<T> SwapRows(int row1, int row2)
        {
            // Swapping a row with itself needs no work, so the matrix is returned unchanged.
            if (row1 == row2)
                return this;
            for (int i = 0; i < ColumnCount; i++)
            {
                // The row1 value is saved before it is overwritten by the row2 value.
                T temp = SparseGetValue(row1, i);
                SparseSetValue(SparseGetValue(row2, i), row1, i);
                SparseSetValue(temp, row2, i);
            }
            return this;
        }

        /// <summary>
        /// Calculates the determinant of this <see cref="Matrix{T}"/>.
        /// </summary>
        /// <returns>The determinant of the current <see cref="Matrix{T}"/>.</returns>
        public override T GetDeterminant()
        {
            // A determinant is defined only for square matrices, so a non-square matrix fails here
            // before any factorization is attempted.
            CommonParameterValidations.ValidateSquare(this);
            // The determinant comes from a sparse LU factorization of this matrix.
            return SparseLUFactorization<T>.Factory.Create(this, false).GetDeterminant();
        }

        /// <summary>
        /// Calculates the sum of scaled matrix on the left and some other matrix,
        /// storing the result in a third matrix.
        /// </summary>
        /// <param name="leftOperation">The operation to perform on the left matrix.</param>
        /// <param name="factor">The scaling factor.</param>
        /// <param name="other">The right matrix.</param>
        /// <param name="rightOperation">The operation to perform on the right matrix.</param>
        /// <param name="result">The result.</param>
        /// <returns>The sum of the scaled left matrix and the right matrix.</returns>
        protected override Matrix<T> AddScaledAsLeftCore(TransposeOperation leftOperation, T factor, Matrix<T> other, TransposeOperation rightOperation, Matrix<T> result)
        {
            if (Operations<T>.IsZero(factor))
            {
                if ((leftOperation == TransposeOperation.NoTranspose) || (leftOperation == TransposeOperation.Conjugate))
                    return Clone();
                return Transpose();
            }
            // The sparse path runs only when the other operand is sparse and the result is either
            // sparse or not given. Every other combination goes to the base implementation.
            if (other is SparseMatrix<T>
                && (result == null || result is SparseMatrix<T>))
            {
                // Sizes are compared after each operand's transpose operation is applied. A 3×2
                // matrix with Transpose can be added to a 2×3 one.
                CommonParameterValidations.ValidateMatrixSizesForAddition(this, leftOperation, other, rightOperation);

                SparseMatrix<T> sum;
                // NoTranspose and Conjugate both start from a copy of this matrix. The transposing
                // operations start from its transpose.
                if ((leftOperation == TransposeOperation.NoTranspose) || (leftOperation == TransposeOperation.Conjugate))
                    sum = (SparseMatrix<T>)Clone();
                else
                    sum = (SparseMatrix<T>)Transpose();
                if ((rightOperation == TransposeOperation.NoTranspose) || (rightOperation == TransposeOperation.Conjugate))
                {
                    // Only the stored nonzeros of the other matrix are visited, so the cost grows
                    // with its nonzero count rather than its full size.
                    foreach (var element in ((SparseMatrix<T>)other).NonzeroElements)
                    {
                        sum.AddAt(element.Row, element.Column, Operations<T>.Multiply(factor, element.Value));
                    }
                }
                else
                {
                    foreach (var element in ((SparseMatrix<T>)other).NonzeroElements)
                    {
                        // Row and column are swapped here so the other matrix is added in
                        // transposed form.
                        sum.AddAt(element.Column, element.Row, Operations<T>.Multiply(factor, element.Value));
                    }
                }
                // A supplied sparse result receives the sum in place of its old contents.
                if (result is SparseMatrix<T> target)
                {
                    int[] targetRows, targetColumns;
                    target.GetNonzeroElements(out targetRows, out targetColumns);
                    for (int k = 0; k < targetRows.Length; k++)
                        target.SetValue(Operations<T>.Zero, targetRows[k], targetColumns[k]);
                    foreach (var element in sum.NonzeroElements)
                        target.SetValue(element.Value, element.Row, element.Column);
                    return target;
                }
                return sum;
            }
            else
            {
                return base.AddScaledAsLeftCore(leftOperation, factor, other, rightOperation, result);
            }
        }

        /// <summary>
        /// Returns a <see cref="Matrix{T}"/> containing the componentwise product of the matrices specified.
        /// </summary>
        /// <param name="sparseMatrix"></param>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public static Matrix<T> ComponentwiseMultiply(SparseMatrix<T> sparseMatrix, Matrix<T> matrix)
        {
            CommonParameterValidations.NotNull(matrix, "matrix");
            CommonParameterValidations.NotNull(sparseMatrix, "sparseMatrix");

            if (matrix is SparseMatrix<T>)
            {
                var sparseOther = (SparseMatrix<T>)matrix;
                // The call is swapped so the work runs over the operand with fewer nonzeros. With
                // 10 and 1000 nonzeros, only 10 products are formed. The product is zero wherever
                // either operand is zero.
                if (sparseOther.NonzeroCount < sparseMatrix.NonzeroCount)
                    return ComponentwiseMultiply(sparseOther, (Matrix<T>)sparseMatrix);
            }
            
            // The dimension checks come after the swap, so they apply whichever operand ends up
            // driving the loop.
            if (matrix.RowCount != sparseMatrix.RowCount)
                throw CommonExceptions.NotTheSameNumberOfRows("matrix", "sparseMatrix{T}");
            if (matrix.ColumnCount != sparseMatrix.ColumnCount)
                throw CommonExceptions.NotTheSameNumberOfColumns("matrix", "sparseMatrix{T}");

            // The result starts as a copy of the sparse operand. Positions that are zero there
            // stay zero without being visited.
            var result = (SparseMatrix<T>)sparseMatrix.Clone();
            foreach (var element in result.NonzeroElements)
            {
                result.SetValue(Operations<T>.Multiply(element.Value, matrix.GetValue(element.Row, element.Column)), element.Row, element.Column);
            }
            return result;
        }

        /// <summary>
        /// Returns a <see cref="Matrix{T}"/> containing the componentwise product of the matrices specified.
        /// </summary>
        /// <param name="matrix">Dense matrix.</param>
        /// <param name="sparseMatrix">Sparse matrix.</param>
        /// <returns></returns>
        public static Matrix<T> ComponentwiseMultiply(Matrix<T> matrix, SparseMatrix<T> sparseMatrix)
        {
            // The componentwise product is commutative, so this overload only reorders the
            // arguments.
            return ComponentwiseMultiply(sparseMatrix, matrix);
        }

        /// <summary>
        /// Returns a <see cref="Vector{T}"/> containing the sums of the rows.
        /// </summary>
        /// <returns>A <see cref="DenseVector{T}"/> containing the sums of the rows.</returns>
        public override Vector<T> GetRowSums()
        {
            // The vector starts at zero and only stored nonzeros are added. A row with no stored
            // entries sums to zero.
            var result = Vector.Create<T>(RowCount);
            foreach (var element in this.NonzeroElements)
            {
                result.SetValue(Operations<T>.Add(result.GetValue(element.Row), element.Value), element.Row);
            }
            return result;
        }

        /// <summary>
        /// Returns a <see cref="Vector{T}"/> containing the sums of the columns.
        /// </summary>
        /// <returns>A <see cref="DenseVector{T}"/> containing the sums of the columns.</returns>
        public override Vector<T> GetColumnSums()
        {
            // Each stored entry adds its value to its column's total. Columns with no stored
            // entries keep their initial zero.
            DenseVector<T> result = Vector.Create<T>(ColumnCount);
            foreach (var element in this.NonzeroElements)
            {
                result.SetValue(Operations<T>.Add(result.GetValue(element.Column), element.Value), element.Column);
            }
            return result;
        }
        #endregion
    }
}
