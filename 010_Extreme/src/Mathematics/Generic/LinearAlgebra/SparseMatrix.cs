#region Using directives

using System;

#endregion

namespace Extreme.Mathematics.Generic.LinearAlgebra
{	
	/// <summary>
	/// Represents a sparse matrix.
	/// </summary>
    /// <remarks>
    /// <para>
    /// Only the nonzero matrix entries are stored so the complexity of
    /// matrix operations with this matrix type is less in general than for
    /// matrixes of other formats.
    /// </para>
    /// <para>
    /// To supply matrix entries to the matrix after its instantiation, use the
    /// <see cref="InsertEntry"/> method. This method has no effect if
    /// the matrix element to be set is already set and the value supplied is
    /// not zero.
    /// </para>
    /// </remarks>
    /// <typeparam name="T">Specifies the type of the matrix elements.</typeparam>
    public abstract class SparseMatrix<T> : Matrix<T>
    {
        #region Protected constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SparseMatrix{T}"/> class
        /// with the specified number of rows and columns and matrix attributes.
        /// </summary>
        /// <param name="rowCount">
        /// The number of rows in the matrix.
        /// </param>
        /// <param name="columnCount">
        /// The number of columns in the matrix.
        /// </param>
        /// <param name="attributes">
        /// The matrix attributes.
        /// </param>
        protected SparseMatrix(int rowCount, int columnCount, ArrayAttributes attributes)
            : base(rowCount, columnCount, attributes) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SparseMatrix{T}"/> class
        /// with serialized data.
        /// </summary>
        /// <param name="info">
        /// A <see cref="System.Runtime.Serialization.SerializationInfo"/> object
        /// containing the serialized object data.
        /// </param>
        /// <param name="context">
        /// The source and destination of the serialized stream.
        /// </param>
        protected SparseMatrix(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

        #endregion

        /// <summary>
        /// Adds the specified amount to the stored count of nonzero elements.
        /// </summary>
        /// <param name="amount">The amount to add to the count.</param>
        protected void IncrementNonzeroCount(int amount)
        {
            // This only adjusts the cached count, so callers must keep it equal to the real number
            // of stored entries. FillFactor and NonzeroCount both rely on it, and nothing here
            // checks it.
            nonzeroCount += amount;
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is sparse.
        /// </summary>
        /// <value>
        /// This property always returns <b>true</b>
        /// </value>
        /// <remarks>
        /// The <b>IsSparse</b> property of all instances of the <see cref="SparseMatrix{T}"/>
        /// class returns <b>true</b>.
        /// </remarks>
        public sealed override bool IsSparse
        {
            get
            {
                return true;
            }
        }
 
        /// <summary>
        /// Gets the number of nonzero matrix elements in the matrix.
        /// </summary>
        /// <value>The number of nonzero elements in the sparse matrix.</value>
        public virtual int NonzeroCount
        {
            get
            {
                return nonzeroCount;
            }
        }
        internal int nonzeroCount = 0;

     
        /// <summary>
        /// Gets a measure of the degree to which the matrix is filled, the number of nonzero components divided by the total number
        /// of components.
        /// </summary>
        /// <value>A measure of the degree to which the matrix is filled.</value>
        /// <remarks>
        /// <para>
        /// The value of the <b>FillFactor</b> property is the number of nonzero elements in the matrix divided by the
        /// number of elements in total.
        /// </para>
        /// </remarks>
        public double FillFactor
        {
            get
            {
                // Each factor is cast to double before multiplying, so RowCount * ColumnCount
                // cannot overflow int on large matrices. For example, 50 nonzeros in a 10 x 20
                // matrix give 0.25. A matrix with zero rows or columns divides by zero and yields
                // NaN or infinity rather than throwing.
                return (double)nonzeroCount / ((double)RowCount * (double)ColumnCount);
            }
        }

        /// <summary>
        /// Gets the matrix diagonal mode, which determines the way the diagonal elements are interpreted.
        /// </summary>
        /// <value>
        /// One of the <see cref="MatrixDiagonal"/> enumeration values that indicates how the diagonal elements are handled.
        /// </value>
        [Obsolete("Use the MatrixDiagonal property instead.")]
        public MatrixDiagonal DiagonalMode
        {
            get
            {
                return this.MatrixDiagonal;
            }
        }

        /// <summary>
        /// Gets the matrix triangle from which elements should be read, for symmetric matrices or for triangular matrices.
        /// </summary>
        /// <value>
        /// One of the <see cref="MatrixTriangle"/> enumeration values that determines whether the upper or lower triangle
        /// of a matrix should be used.
        /// </value>
        /// <remarks>
        /// <para>
        /// For non-triangular matrices, the <b>TriangleMode</b> property is normally set to
        /// <see cref="M:Extreme.Mathematics.MatrixTriangle.Full"/> and cannot be changed.
        /// When the triangle mode is set to <see cref="M:Extreme.Mathematics.MatrixTriangle.Full"/>, the entire matrix is used.
        /// For lower triangular matrices, the <b>TriangleMode</b> property is <b>Lower</b>, and
        /// set set to <b>Upper</b> for upper triangular matrices. In either case, these
        /// settings cannot be changed.
        /// </para>
        /// <para>
        /// For symmetric matrices, <b>TriangleMode</b> can be changed, and indicates
        /// which element of a symmetric pair will be read and used. For example, if the
        /// <b> TriangleMode</b> of a symmetric matrix is <b>Upper</b>, setting the
        /// value of a lower triangular member to a new value will change the values of
        /// both the lower triangular member and its transpose. In effect, when the
        /// <b>Upper</b> triangle mode is set, only the upper triangle of the matrix is
        /// stored and used. When <b>TriangleMode</b> is <b>Lower</b>, setting any element will
        /// change the value of its symmetric pair.
        /// </para>
        /// </remarks>
        [Obsolete("Use the MatrixTriangle property instead.")]
        public MatrixTriangle TriangleMode
        {
            get
            {
                return this.MatrixTriangle;
            }
        }

        /// <summary>
        /// Gets a value of a specified column and row.
        /// </summary>
        /// <value>
        /// The value of the component at <paramref name="column"/> and <paramref name="row"/> of the matrix.
        /// </value>
        /// <param name="column">
        /// The zero-based column index.
        /// </param>
        /// <param name="row">
        /// The zero-based row index.
        /// </param>
        public sealed override T GetValue(int row, int column)
        {
            // Dispatches on Structure so that only positions the structure lets vary are read from
            // storage. The other positions are derived: zero, one, or the mirror image of a stored
            // entry. A structure not listed here falls through to the InvalidOperationException at
            // the end.
            switch(this.Structure) {
                case MatrixStructure.General:
                    return SparseGetValue(row, column);

                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    if (row == column) {
                        // With a unit diagonal, the diagonal is implied to be One and is never
                        // read from storage. Any value stored there is ignored.
                        if (this.IsUnitDiagonal) {
                            return Operations<T>.One;
                        } else {
                            return SparseGetValue(row, column);
                        }
                    } else {
                        // XOR selects the stored triangle. With Upper, only row < column is
                        // stored; with Lower, only row > column is stored. For example, in an
                        // upper triangular matrix, (1,3) is read from storage and (3,1) gives
                        // Zero. The diagonal was handled above, so the strict comparison is enough
                        // here.
                        if ((this.MatrixTriangle == MatrixTriangle.Upper) ^ (row > column)) {
                            return SparseGetValue(row, column);
                        } else {
                            return Operations<T>.Zero;
                        }
                    }

                case MatrixStructure.Diagonal:
                    if (row == column) {
                        return SparseGetValue(row, column);
                    } else {
                        return Operations<T>.Zero;
                    }

                case MatrixStructure.Symmetric:
                    // Symmetric matrices keep only one triangle, chosen by StorageTriangle, and
                    // the diagonal counts as part of that triangle (>=). A position in the other
                    // triangle is read from its transpose, so (3,1) under Upper storage returns
                    // the stored (1,3).
                    if ((this.StorageTriangle == MatrixTriangle.Upper) ^ (row >= column)) {
                        return SparseGetValue(row, column);
                    } else {
                        return SparseGetValue(column, row);
                    }

                case MatrixStructure.Hermitian:
                    if ((this.StorageTriangle == MatrixTriangle.Upper) ^ (row >= column)) {
                        return SparseGetValue(row, column);
                    } else {
                        // For a Hermitian matrix, the unstored half is the conjugate of its mirror
                        // entry. Since a(i,j) = conj(a(j,i)), the diagonal always comes from
                        // storage and is never conjugated here.
                        return Operations<T>.Conjugate(SparseGetValue(column, row));
                    }

                case MatrixStructure.SkewSymmetric:
                    // This branch tests MatrixTriangle, while the symmetric and Hermitian branches
                    // test StorageTriangle. Because the diagonal satisfies the >= test, it is read
                    // directly and never negated.
                    if ((this.MatrixTriangle == MatrixTriangle.Upper) ^ (row >= column)) {
                            return SparseGetValue(row, column);
                    } else {
                        // For a skew-symmetric matrix, the unstored half is the negation of its
                        // mirror entry, since a(i,j) = -a(j,i).
                        return Operations<T>.Negate(SparseGetValue(column, row));
                    }
            }

            throw new InvalidOperationException();
        }


        /// <summary>
        /// Sets the value at the specified row and column.
        /// </summary>
        /// <param name="value">
        /// The new value to be stored at the specified row and column of the matrix.
        /// </param>
        /// <param name="column">
        /// The zero-based column index.
        /// </param>
        /// <param name="row">
        /// The zero-based row index.
        /// </param>
        public sealed override void SetValue(T value, int row, int column)
        {
            // This mirrors GetValue: every write must land in the same storage slot that GetValue
            // reads. For structures not listed, the switch falls through and returns without
            // storing anything.
            switch (this.Structure) {
                case MatrixStructure.General:
                    SparseSetValue(value, row, column);
                    return;

                case MatrixStructure.UpperTriangular:
                case MatrixStructure.LowerTriangular:
                    if (row == column) {
                        if (this.IsUnitDiagonal) {
                            // A unit-diagonal entry is implied to be One, so it cannot be written.
                            throw new Extreme.Mathematics.LinearAlgebra.ComponentReadOnlyException();
                        } else {
                            SparseSetValue(value, row, column);
                            return;
                        }
                    } else {
                        if ((this.MatrixTriangle == MatrixTriangle.Upper) ^ (row > column)) {
                            SparseSetValue(value, row, column);
                            return;
                        } else {
                            // Writing into the structurally zero triangle is rejected, not
                            // silently ignored, so the matrix keeps its triangular shape.
                            throw new Extreme.Mathematics.LinearAlgebra.ComponentReadOnlyException();
                        }
                    }

                case MatrixStructure.Diagonal:
                    if (row == column) {
                        SparseSetValue(value, row, column);
                        return;
                    } else {
                        throw new Extreme.Mathematics.LinearAlgebra.ComponentReadOnlyException();
                    }

                case MatrixStructure.Symmetric:
                    if ((this.StorageTriangle == MatrixTriangle.Upper) ^ (row >= column)) {
                        SparseSetValue(value, row, column);
                        return;
                    } else {
                        // A write to the unstored half of a symmetric matrix goes to the mirror
                        // slot. This means setting (3,1) also changes what (1,3) returns.
                        SparseSetValue(value, column, row);
                        return;
                    }

                case MatrixStructure.Hermitian:
                    if ((this.StorageTriangle == MatrixTriangle.Upper) ^ (row >= column)) {
                        SparseSetValue(value, row, column);
                        return;
                    } else {
                        // The value is conjugated before being stored at the mirror slot, so that
                        // a later GetValue(row, column) conjugates it back to the value the caller
                        // supplied.
                        SparseSetValue(Operations<T>.Conjugate(value), column, row);
                        return;
                    }

                case MatrixStructure.SkewSymmetric:
                    if ((this.MatrixTriangle == MatrixTriangle.Upper) ^ (row >= column)) {
                        SparseSetValue(value, row, column);
                        return;
                    } else {
                        // The value is negated before being stored at the mirror slot, so that
                        // reading (row, column) negates it back. For example, setting (3,1) to 5
                        // under Upper stores -5 at (1,3).
                        SparseSetValue(Operations<T>.Negate(value), column, row);
                        return;
                    }
            }
        }

        /// <summary>
        /// When implemented in a derived class, gets the nonzero components 
        /// of the matrix.
        /// </summary>
        /// <param name="rows">
        /// When the function returns, contains an array of the row indexes
        /// of the nonzero components.
        /// </param>
        /// <param name="columns">
        /// When the function returns, contains an array of the column indexes
        /// of the nonzero components.
        /// </param>
        /// <returns>Array containing the values.</returns>
        public abstract T[] GetNonzeroComponents(out int[] rows, out int[] columns);

        /// <summary>
        /// When overridden in a derived class, gets the value at the 
        /// specified row and column.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <returns>The value stored at the specified position.</returns>
        protected abstract T SparseGetValue(int row, int column);

        /// <summary>
        /// When implemented in a derived class, sets the value at the
        /// specified row and column.
        /// </summary>
        /// <param name="value">
        /// The value to store at the specified position.
        /// </param>
        /// <param name="row">
        /// The row index of the position to set the new value.
        /// </param>
        /// <param name="column">
        /// The column index of the position to set the new value.
        /// </param>
        protected abstract void SparseSetValue(T value, int row, int column);

        /// <summary>
        /// Defines the value for a matrix entry that is known to have a
        /// zero value initially.
        /// </summary>
        /// <param name="value">
        /// The value to store in the matrix.
        /// </param>
        /// <param name="row">
        /// The row index at which to store the value.
        /// </param>
        /// <param name="column">
        /// The column index at which to store the value.
        /// </param>
        /// <remarks>
        /// <para>
        /// The <b>InsertEntry</b> method defines the value at a specified
        /// position in the matrix, but should only be used to supply matrix
        /// components that are known to have a zero value initially. It
        /// may or may not check that the value supplied is zero, and it may
        /// or may not overwrite the existing value if the value supplied is zero.
        /// In short, to set sparse values in a matrix, use the <see cref="Matrix{T}.SetValue"/>
        /// method.
        /// </para>
        /// <para>
        /// The use of <b>InsertEntry</b> can dramatically increase the
        /// performance of overall matrix construction if the matrix entries are
        /// added in a fairly random order. The performance increase may not be
        /// realized until the number of nonzero entries is 1000 or more.
        /// </para>
        /// </remarks>
        public abstract void InsertEntry(T value, int row, int column);

        /// <summary>
        /// Defines the values for matrix entries that have a zero value
        /// initially.
        /// </summary>
        /// <param name="values">
        /// An array containing the values of the matrix entries to be
        /// inserted.
        /// </param>
        /// <param name="rows">
        /// An array of the row indexes at which the values are to be
        /// stored.
        /// </param>
        /// <param name="columns">
        /// An array of the column indexes at which the values are to be
        /// stored.
        /// </param>
        public virtual void InsertEntries(T[] values, int[] rows, int[] columns)
        {
            if (object.ReferenceEquals(values, null)) { 
                throw new ArgumentNullException("values"); 
            }

            if (object.ReferenceEquals(rows, null)) { 
                throw new ArgumentNullException("rows"); 
            }

            if (object.ReferenceEquals(columns, null)) { 
                throw new ArgumentNullException("columns"); 
            }
            
            if (values.Length != rows.Length) {
                throw MathHelpers.Arg_ArrayLengthsDiffer("values", "rows");
            }
            if (values.Length != columns.Length) {
                throw MathHelpers.Arg_ArrayLengthsDiffer("values", "columns");
            }

            // Entries are inserted in array order. A duplicate (row, column) pair inherits
            // whatever InsertEntry does for an entry that is already set.
            for (int k=0;k<values.Length;k++) {
                this.InsertEntry(values[k], rows[k], columns[k]);
            }
        }

        /// <summary>
        /// Defines the values of a matrix column that have a zero value
        /// initially.
        /// </summary>
        /// <param name="column">
        /// The zero-based column index to be set.
        /// </param>
        /// <param name="values">
        /// An array containing the values to be placed in the column.
        /// </param>
        /// <param name="rows">
        /// An array of the row indexes at which the values are to be
        /// placed in the column.
        /// </param>
        public virtual void InsertColumn(int column, T[] values, int[] rows)
        {
            if (object.ReferenceEquals(values, null)) { 
                throw new ArgumentNullException("values"); 
            }

            if (object.ReferenceEquals(rows, null)) { 
                throw new ArgumentNullException("rows"); 
            }
            
            if (values.Length != rows.Length) {
                throw MathHelpers.Arg_ArrayLengthsDiffer("values", "rows");
            }

            for (int k = 0; k < values.Length; k++) {
                this.InsertEntry(values[k], rows[k], column);
            }
        }

        /// <summary>
        /// Defines the values of a matrix row that have a zero value
        /// initially.
        /// </summary>
        /// <param name="row">
        /// The zero-based row index to be set.
        /// </param>
        /// <param name="values">
        /// An array containing the values to be placed in the row.
        /// </param>
        /// <param name="columns">
        /// An array of the column indexes at which the values are to be
        /// placed in the row.
        /// </param>
        public virtual void InsertRow(int row, T[] values, int[] columns)
        {
            if (object.ReferenceEquals(values, null)) { 
                throw new ArgumentNullException("values"); 
            }

            if (object.ReferenceEquals(columns, null)) { 
                throw new ArgumentNullException("columns"); 
            }
            
            if (values.Length != columns.Length) {
                throw MathHelpers.Arg_ArrayLengthsDiffer("values", "columns");
            }

            for (int k = 0; k < values.Length; k++) {
                this.InsertEntry(values[k], row, columns[k]);
            }
        }
        
        void InsertSubmatrix(T[] values, int[] rows, int[] columns)
        {
            if (object.ReferenceEquals(values, null)) {
                throw new ArgumentNullException("values");
            }

            if (object.ReferenceEquals(rows, null)) { 
                throw new ArgumentNullException("rows"); 
            }

            if (object.ReferenceEquals(columns, null)) { 
                throw new ArgumentNullException("columns"); 
            }

            // Values are laid out in column-major order: entry (irow, icol) is at index icol *
            // rows.Length + irow. For example, with 3 rows, column 1 row 2 is at index 5. A longer
            // array is accepted, and the extra elements are ignored.
            if (values.Length < rows.Length * columns.Length) {
                throw new ArgumentException("The values array is not long enough.");
            }

            for (int icol=0;icol<columns.Length;icol++) {
                for (int irow = 0; irow < rows.Length; irow++) {
                    this.InsertEntry(values[icol * rows.Length + irow], rows[irow], columns[icol]);
                }
            }
        }

         /// <summary>
        /// Defines an entire clique of matrix entries that have zero values
        /// initially.
        /// </summary>
        /// <param name="values">
        /// A matrix containing the values to be entered.
        /// </param>
        /// <param name="rows">
        /// An array of the row indexes at which the values are to be
        /// stored.
        /// </param>
        /// <param name="columns">
        /// An array of the column indexes at which the values are to be
        /// stored.
        /// </param>
        /// <remarks>
        /// <para>
        /// The size of the <paramref name="values"/> matrix must be such that the number
        /// of rows matches the length of the <paramref name="rows"/> array, and
        /// the number of columns matches the length of the <paramref name="columns"/>
        /// array.
        /// </para>
        /// </remarks>
        public virtual void InsertClique(Matrix<T> values, int[] rows, int[] columns)
        {
            if (object.ReferenceEquals(values, null)) {
                throw new ArgumentNullException("values");
            }

            if (object.ReferenceEquals(rows, null)) { 
                throw new ArgumentNullException("rows"); 
            }

            if (object.ReferenceEquals(columns, null)) { 
                throw new ArgumentNullException("columns"); 
            }

            // The values matrix must match the index arrays exactly in both dimensions, unlike
            // InsertSubmatrix, which accepts a longer array.
            if (values.RowCount != rows.Length) {
                throw new DimensionMismatchException(
                    DimensionType.Row, "values",
                    DimensionType.Length, "rows");
            }

            if (values.ColumnCount != columns.Length) {
                throw new DimensionMismatchException(
                    DimensionType.Column, "values",
                    DimensionType.Length, "columns");
            }

            for (int col = 0; col < columns.Length; col++) {
                for (int row = 0; row < rows.Length; row++) {
                    this.InsertEntry(values.GetValue(row, col), rows[row], columns[col]);
                }
            }
        }

        /// <summary>
        /// Adds the specified value to the entry at the specified row and column.
        /// </summary>
        /// <param name="row">The zero-based row position.</param>
        /// <param name="column">The zero-based column position.</param>
        /// <param name="value">The value to add.</param>
        /// <remarks>
        /// <para>
        /// This operation is useful, for example, for summing over matrix entries as they
        /// appear in the matrix. Using the <see cref="AddAt(int, int, T)"/> method
        /// with sparse matrices will sometimes be faster because it does not require
        /// insertion of zero entries.
        /// </para>
        /// </remarks>
        public virtual void AddAt(int row, int column, T value)
        {
            // Adding zero returns early, so no explicit zero entry is created in sparse storage.
            if (Operations<T>.IsZero(value)) {
                return;
            }
            // This goes through GetValue and SetValue, so structure rules still apply. For
            // example, adding to a read-only triangular position throws
            // ComponentReadOnlyException.
            SetValue(Operations<T>.Add(GetValue(row, column), value), row, column);
        }

        /// <summary>
        /// Multiplies the specified value to the entry at the specified row and column.
        /// </summary>
        /// <param name="row">The zero-based row position.</param>
        /// <param name="column">The zero-based column position.</param>
        /// <param name="value">The multiplier value .</param>
        /// <remarks>
        /// <para>
        /// This operation is useful, for example, for column or row scaleing. Using the
        /// <see cref="MultiplyAt(int, int, T)"/> method is sometimes faster because it does 
        /// not require insertion of zero entries.
        /// </para>
        /// </remarks>
        public virtual void MultiplyAt(int row, int column, T value)
        {
            // There is no zero shortcut here, so a zero multiplier writes an explicit zero through
            // SetValue.
            SetValue(Operations<T>.Multiply(GetValue(row, column), value), row, column);
        }

        /// <summary>
        /// Divides the entry at the specified row and column by the specified value.
        /// </summary>
        /// <param name="row">The zero-based row position.</param>
        /// <param name="column">The zero-based column position.</param>
        /// <param name="value">The divisor value .</param>
        /// <remarks>
        /// <para>
        /// This operation is useful, for example, for column or row scaleing. Using the
        /// <see cref="DivideAt(int, int, T)"/> method is sometimes faster because it does 
        /// not require insertion of zero entries.
        /// </para>
        /// </remarks>
        public virtual void DivideAt(int row, int column, T value)
        {
            SetValue(Operations<T>.Divide(GetValue(row, column), value), row, column);
        }

        /// <summary>
        /// Subtracts the specified value to the entry at the specified row and column.
        /// </summary>
        /// <param name="row">The zero-based row position.</param>
        /// <param name="column">The zero-based column position.</param>
        /// <param name="value">The value to subtract.</param>
        /// <remarks>
        /// <para>
        /// This operation is useful, for example, for column or row reductions. Using the
        /// <see cref="SubtractAt(int, int, T)"/> method is sometimes faster because it does 
        /// not require insertion of zero entries.
        /// </para>
        /// </remarks>
        public virtual void SubtractAt(int row, int column, T value)
        {
            // Subtracting zero returns early, so that no entry is materialized.
            if (Operations<T>.IsZero(value)) {
                return;
            }
            SetValue(Operations<T>.Subtract(GetValue(row, column), value), row, column);
        }

        /// <summary>
        /// Exchanges (swaps) two rows in the matrix.
        /// </summary>
        /// <param name="row1">The index of the first row to swap.</param>
        /// <param name="row2">The index of the second row to swap.</param>
        public override Matrix<T> SwapRows(int row1, int row2)
        {
            // Swapping a row with itself returns immediately, so no work is done across the
            // columns.
            if (row1 == row2) {
                return this;
            }

            // The Sparse accessors are called directly, which bypasses the structure mapping of
            // GetValue and SetValue. Every column is visited, so the cost is proportional to
            // ColumnCount, not to the number of nonzeros.
            for (int i = 0; i < this.ColumnCount; i++) {
                // The row1 value is saved before row1 is overwritten. Without this, row2 would
                // receive its own value back.
                T value = this.SparseGetValue(row1, i);
                this.SparseSetValue(this.SparseGetValue(row2, i), row1, i);
                this.SparseSetValue(value, row2, i);
            }

            return this;
        }

        /// <summary>
        /// Returns the determinant of the matrix.
        /// </summary>
        /// <returns>The determinant.</returns>
        public override T GetDeterminant()
        {
            // The determinant is only defined for square matrices, so the check comes before the
            // LU decomposition is built.
            this.ThrowIfNotSquare();
            LUDecomposition<T> luDecomposition = LUDecomposition<T>.Create(this, false);
            return luDecomposition.GetDeterminant();
        }
        
        #region Explicit operations

        /// <summary>
        /// Returns the sum of this matrix and a scaled matrix, optimized
        /// for sparse matrices.
        /// </summary>
        /// <param name="leftOperation">Specifies any transposition operation
        /// to be performed on this matrix before adding the scaled
        /// right matrix.</param>
        /// <param name="factor">A value by which to multiply the right matrix
        /// before the addition</param>
        /// <param name="other">The matrix to be scaled and added to this matrix.</param>
        /// <param name="rightOperation">A transposition operation to be performed
        /// on the right matrix before it is added to the left matrix.</param>
        /// <param name="result">A matrix for which to store the result. If this
        /// is a null reference (<b>Nothing</b> in Visual Basic) a new matrix
        /// is created to store the result.</param>
        /// <returns>The sum of this matrix and <paramref name="factor"/> times
        /// <paramref name="other"/>.</returns>
        protected override Matrix<T> AddScaledAsLeftCore(
            TransposeOperation leftOperation, T factor,
            Matrix<T> other, TransposeOperation rightOperation,
            Matrix<T> result)
        {
            // With a zero factor, the sum is just this matrix (transposed if requested), so a copy
            // is returned without looking at other. This happens before validation, and any
            // supplied result matrix is left untouched.
            if (Operations<T>.IsZero(factor)) {
                if (leftOperation == TransposeOperation.None ||
                    leftOperation == TransposeOperation.Conjugate) {
                    return this.Clone();
                }
                return this.Transpose();
            }

            SparseMatrix<T> sparseResult;
            SparseMatrix<T> sparseRight = other as SparseMatrix<T>;

            // The sparse path is taken only when both operands are sparse and the caller gave
            // either no result matrix or a sparse one. Every other case goes to the dense base
            // implementation.
            if (!object.ReferenceEquals(sparseRight, null) &&
                (object.ReferenceEquals(result, null) || (result is SparseMatrix<T>))) {

                // Dimensions are validated only on the sparse path, before any work is done. The
                // zero-factor shortcut above skips this validation.
                MatrixHelpers.ValidateAddition(this, leftOperation, rightOperation, other);

                // Only a transposing operation swaps indices. None and Conjugate keep this
                // matrix's layout through a clone.
                if (leftOperation == TransposeOperation.None ||
                    leftOperation == TransposeOperation.Conjugate) {
                    // The sum is built in a new matrix, so this matrix is not modified.
                    sparseResult = (SparseMatrix<T>)this.Clone();
                } else {
                    sparseResult = (SparseMatrix<T>)this.Transpose();
                }

                // The right operand's nonzeros are added one at a time, so the cost grows with its
                // nonzero count. For a transposing operation, the row and column of each entry are
                // swapped, so that entry (i,j) lands at (j,i).
                if (rightOperation == TransposeOperation.None ||
                    rightOperation == TransposeOperation.Conjugate) {
                    foreach (RowColumnValueTriplet<T> entry in sparseRight.NonzeroComponents) {
                        sparseResult.AddAt(entry.Row, entry.Column, Operations<T>.Multiply(factor, entry.Value));
                    }
                } else {
                    foreach (RowColumnValueTriplet<T> entry in sparseRight.NonzeroComponents) {
                        sparseResult.AddAt(entry.Column, entry.Row, Operations<T>.Multiply(factor, entry.Value));
                    }
                }


                SparseMatrix<T> sparseTarget = result as SparseMatrix<T>;
                if (!object.ReferenceEquals(sparseTarget, null)) {
                    int[] targetRows, targetColumns;
                    sparseTarget.GetNonzeroComponents(out targetRows, out targetColumns);
                    for (int k = 0; k < targetRows.Length; k++) {
                        sparseTarget.SetValue(Operations<T>.Zero, targetRows[k], targetColumns[k]);
                    }
                    foreach (RowColumnValueTriplet<T> entry in sparseResult.NonzeroComponents) {
                        sparseTarget.SetValue(entry.Value, entry.Row, entry.Column);
                    }
                    return sparseTarget;
                }

                return sparseResult;
            }
            return base.AddScaledAsLeftCore(
                leftOperation, factor,
                other, rightOperation,
                result);
        }

        /// <summary>
        /// Multiplies a sparse matrix component-by-component by another
        /// matrix.
        /// </summary>
        /// <param name="sparseMatrix">The sparse matrix in the operation.</param>
        /// <param name="matrix">
        /// The matrix by which to multiply <paramref name="sparseMatrix"/> component-by-component.
        /// </param>
        /// <returns>A sparse matrix.</returns>
        public static Matrix<T> ComponentwiseMultiply(
            SparseMatrix<T> sparseMatrix, Matrix<T> matrix)
        {
            if (object.ReferenceEquals(matrix, null)) {
                throw new ArgumentNullException("matrix");
            }

            if (object.ReferenceEquals(sparseMatrix, null)) {
                throw new ArgumentNullException("sparseMatrix{T}");
            }

            SparseMatrix<T> sparseRight = matrix as SparseMatrix<T>;
            if (!object.ReferenceEquals(sparseRight, null)) {
                // The operand with fewer nonzeros becomes the one that is iterated. Because the
                // swap only happens when the count is strictly smaller, the recursion cannot
                // bounce back and forth. For example, 10 nonzeros times 1000 nonzeros means 10
                // multiplications.
                if (sparseRight.NonzeroCount < sparseMatrix.NonzeroCount) {
                    return ComponentwiseMultiply(sparseRight, sparseMatrix);
                }
            }

            // Check dimensions
            if (matrix.RowCount != sparseMatrix.RowCount) {
                throw MatrixHelpers.RowCountMismatchException(
                    "matrix", "sparseMatrix{T}");
            }

            if (matrix.ColumnCount != sparseMatrix.ColumnCount) {
                throw MatrixHelpers.ColumnCountMismatchException(
                    "matrix", "sparseMatrix{T}");
            }

            // Work it out if they're the same size.
            SparseMatrix<T> result = (SparseMatrix<T>)sparseMatrix.Clone();
            // Only the stored nonzeros of the result are visited. Every other position is zero in
            // the product anyway, so the result keeps the sparsity pattern of the sparser operand.
            foreach (RowColumnValueTriplet<T> triplet in result.NonzeroComponents) {
                result.SetValue(Operations<T>.Multiply(triplet.Value, matrix.GetValue(triplet.Row, triplet.Column)), triplet.Row, triplet.Column);
            }

            return result;
        }

        /// <summary>
        /// Multiplies a regular matrix component-by-component by a sparse
        /// matrix.
        /// </summary>
        /// <param name="matrix">
        /// The matrix to be multiplied component-by-component by
        /// <paramref name="sparseMatrix"/>.
        /// </param>
        /// <param name="sparseMatrix">
        /// A <see cref="SparseMatrix{T}"/> object.
        /// </param>
        /// <returns>
        /// A <see cref="SparseMatrix{T}"/> object.
        /// </returns>
        public static Matrix<T> ComponentwiseMultiply(
            Matrix<T> matrix, SparseMatrix<T> sparseMatrix)
        {
            // This just swaps the operands, so that the sparse-specific overload does the work.
            return ComponentwiseMultiply(sparseMatrix, matrix);
        }
        #endregion



        #region Operations pertaining to rows and columns

        /// <summary>
        /// Returns a Vector containing the sums of the rows of the matrix,
        /// optimized for sparse matrices.
        /// </summary>
        /// <returns>The sums of the rows.</returns>
        public override DenseVector<T> GetRowSums()
        {

            // The result starts at zero and accumulates only nonzero entries. A row with no
            // nonzeros therefore sums to zero.
            DenseVector<T> result = Vector<T>.Create(RowCount);
            foreach (RowColumnValueTriplet<T> entry in this.NonzeroComponents) {
                result.SetValue(Operations<T>.Add(result.GetValue(entry.Row), entry.Value), entry.Row);
            }

            return result;

        }


        /// <summary>
        /// Returns a Vector containing the sums of the columns of the matrix,
        /// optimized for sparse matrices.
        /// </summary>
        /// <returns>The sums of the columns.</returns>
        public override DenseVector<T> GetColumnSums()
        {
            // Same as GetRowSums, but the sums are accumulated by column index.
            DenseVector<T> result = Vector<T>.Create(ColumnCount);
            foreach (RowColumnValueTriplet<T> entry in this.NonzeroComponents) {
                result.SetValue(Operations<T>.Add(result.GetValue(entry.Column), entry.Value), entry.Column);
            }

            return result;
        }
        #endregion
    }
}
