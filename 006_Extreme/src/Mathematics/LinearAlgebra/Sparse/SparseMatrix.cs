namespace Extreme.Mathematics.LinearAlgebra.Sparse
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Abstract base class for implementations of sparse matrices.
    /// </summary>
    [Serializable]
    public abstract class SparseMatrix : Matrix
    {
        #region Fields

        internal Int32 elementCount;

        private MatrixStructure structure;
        private MatrixDiagonalMode diagonalMode;
        private MatrixTriangleMode triangleMode;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SparseMatrix" /> class
        /// with the specified row count and column count.
        /// </summary>
        /// 
        /// <param name="rowCount">
        /// The number of rows in the matrix.</param>
        /// <param name="columnCount">
        /// The number of columns in the matrix.</param>
        /// <param name="structure">
        /// The matrix structure.</param>
        /// <param name="triangleMode">
        /// The matrix triangle mode.</param>
        /// <param name="diagonalMode">
        /// The matrix diagonal mode.</param>
        protected SparseMatrix(Int32 rowCount, Int32 columnCount,
            MatrixStructure structure, MatrixTriangleMode triangleMode, 
            MatrixDiagonalMode diagonalMode)
            : base(rowCount, columnCount)
        {
            // These three modes are fixed at construction. Every read and write path dispatches on
            // them, so they must agree with how the subclass lays out storage.
            this.structure = structure;
            this.triangleMode = triangleMode;
            this.diagonalMode = diagonalMode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SparseMatrix" /> class
        /// from serialized data.
        /// </summary>
        /// 
        /// <param name="info">
        /// A <see cref="SerializationInfo" /> containing the information that is needed to 
        /// deserialize the <see cref="Matrix" />. </param>
        /// <param name="context">
        /// A <see cref="StreamingContext" />, containing the source and destination of the serialized stream.</param>
        protected SparseMatrix(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Increments the nonzero count by the specified amount.
        /// </summary>
        /// 
        /// <param name="amount">
        /// The amount by which the number of nonzeros will be incremented.</param>
        protected void IncrementNonzeroCount(Int32 amount)
        {
            // The count is adjusted only by subclasses, and amount may be negative when entries
            // are removed. The count must stay non-negative, as NonzeroCount documents.
            this.elementCount += amount;
        }
        #endregion // Constructors

        #region Public properties

        /// <summary>
        /// Gets a value indicating whether this instance is sparse.
        /// </summary>
        /// 
        /// <value>
        /// <b>true</b> if this instance is sparse; otherwise, <b>false</b>.</value>
        /// 
        /// <remarks>
        /// 
        /// <para>
        /// This property is always <b>true</b> for sparse matrix implementations.
        /// </para>
        /// </remarks>
        public sealed override Boolean IsSparse
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix has a unit diagonal.
        /// </summary>
        /// 
        /// <value>
        /// <b>true</b> if the diagonal mode of this matrix is unit diagonal; otherwise, <b>false</b>.</value>
        /// 
        /// <remarks>
        /// 
        /// <para>
        /// This property is always <b>false</b> for sparse matrix implementations
        /// with explicit diagonals.
        /// </para>
        /// </remarks>
        public sealed override Boolean IsUnitDiagonal
        {
            get
            {
                // Only UnitDiagonal returns true. The other diagonal modes report false.
                return this.diagonalMode == MatrixDiagonalMode.UnitDiagonal;
            }
        }

        /// <summary>
        /// Gets the number of nonzero elements in the sparse matrix.
        /// </summary>
        /// 
        /// <value>
        /// An <see cref="Int32"/> value containing the number of nonzero elements in the sparse matrix.</value>
        /// 
        /// <remarks>
        /// 
        /// <para>
        /// The value of this property is always non-negative.
        /// </para>
        /// </remarks>
        public virtual Int32 NonzeroCount
        {
            get
            {
                return this.elementCount;
            }
        }

        /// <summary>
        /// Gets the ratio of nonzero components in the matrix.
        /// </summary>
        /// 
        /// <value>
        /// <para>
        /// The value obtained by dividing the number of nonzero elements by the
        /// total number of elements.</para>
        /// </value>
        public Double FillFactor
        {
            get
            {
                // The product is formed in Double, so rowCount*columnCount cannot overflow Int32.
                // A 0-by-n matrix gives 0/0, which is NaN.
                return (Double)this.elementCount /
                    ((Double)this.rowCount * this.columnCount);
            }
        }

        /// <summary>
        /// Gets the structure of the matrix.
        /// </summary>
        /// 
        /// <value>
        /// A <see cref="MatrixStructure" /> value containing the matrix structure.</value>
        public MatrixStructure Structure
        {
            get
            {
                return this.structure;
            }
        }

        /// <summary>
        /// Gets the mode of the diagonal of the matrix.
        /// </summary>
        /// 
        /// <value>
        /// A <see cref="MatrixDiagonalMode" /> value containing the mode of the diagonal of the matrix.</value>
        public MatrixDiagonalMode DiagonalMode
        {
            get
            {
                return this.diagonalMode;
            }
        }

        /// <summary>
        /// Gets the mode of the triangle used to store structured matrices.
        /// </summary>
        /// 
        /// <value>
        /// A <see cref="MatrixTriangleMode" /> value containing the mode 
        /// of the matrix's triangle.</value>
        public MatrixTriangleMode TriangleMode
        {
            get
            {
                return this.triangleMode;
            }
        }

        #endregion // Public properties

        #region Public methods

        /// <summary>
        /// Gets the value of the matrix element at the specified position.
        /// </summary>
        /// 
        /// <param name="row">
        /// The zero-based index of the row of the element.</param>
        /// <param name="column">
        /// The zero-based index of the column of the element.</param>
        /// 
        /// <returns>
        /// <para>
        /// A <see cref="Double" /> value containing the value of
        /// the element.</para>
        /// </returns>
        public sealed override Double GetValue(Int32 row, Int32 column)
        {
            switch (this.structure)
            {
                case MatrixStructure.General:
                    return this.SparseGetValue(row, column);

                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                    // For a stored Upper triangle, (row, column) is read directly only when row <=
                    // column. For Lower, only when row >= column. Otherwise the mirrored entry
                    // (column, row) is read. The diagonal satisfies both tests, so it is always
                    // read directly. Example: Upper mode, (3,1) gives true ^ true = false, so
                    // (1,3) is read.
                    if (this.triangleMode == MatrixTriangleMode.Upper ^ row >= column)
                    {
                        return this.SparseGetValue(row, column);
                    }
                    else
                    {
                        return this.SparseGetValue(column, row);
                    }

                case MatrixStructure.Triangular:
                    if (row == column)
                    {
                        if (this.diagonalMode == MatrixDiagonalMode.Explicit)
                        {
                            return this.SparseGetValue(row, column);
                        }
                        else
                        {
                            // A unit-diagonal triangular matrix never consults storage for the
                            // diagonal, so any stored diagonal value is ignored on reads.
                            return 1.0;
                        }
                    }

                    // Uses a strict comparison because the diagonal was handled above. For Upper,
                    // row < column reads storage. For Lower, row > column reads storage. The other
                    // triangle is structurally zero and is never looked up.
                    if (this.triangleMode == MatrixTriangleMode.Upper ^ row > column)
                    {
                        return this.SparseGetValue(row, column);
                    }
                    return 0.0;

                case MatrixStructure.SkewSymmetric:
                    // Only one triangle is stored. An entry outside that triangle is the negated
                    // mirror, so a[i,j] = -a[j,i]. The diagonal always takes the direct branch, so
                    // whatever is stored there is returned unchanged.
                    if (this.triangleMode == MatrixTriangleMode.Upper ^ row >= column)
                    {
                        return this.SparseGetValue(row, column);
                    }
                    else
                    {
                        return -this.SparseGetValue(column, row);
                    }

                case MatrixStructure.Diagonal:
                    if (row == column)
                    {
                        return this.SparseGetValue(row, column);
                    }
                    return 0.0;

                default:
                    // Reached only for a structure value not listed above. The return below exists
                    // only to satisfy the compiler's definite-return rule.
                    ThrowException.InvalidOperation();
                    // Never gets executed.
                    return Double.NaN;
            }
        }

        /// <summary>
        /// Sets the value of the matrix element at the specified index.
        /// </summary>
        /// 
        /// <param name="value">
        /// The value to set.</param>
        /// <param name="row">
        /// The zero-based index of the row of the element.</param>
        /// <param name="column">
        /// The zero-based index of the column of the element.</param>
        public sealed override void SetValue(Double value, Int32 row, Int32 column)
        {
            // An unrecognized structure falls through with no write and no exception, unlike
            // GetValue, which throws.
            switch (this.structure)
            {
                case MatrixStructure.General:
                    this.SparseSetValue(value, row, column);
                    break;

                case MatrixStructure.Symmetric:
                case MatrixStructure.Hermitian:
                    // Mirrors the same triangle test as GetValue, so a write to either (i,j) or
                    // (j,i) lands in the one stored slot. A later read of either position sees it.
                    if (this.triangleMode == MatrixTriangleMode.Upper ^ row >= column)
                    {
                        this.SparseSetValue(value, row, column);
                    }
                    else
                    {
                        this.SparseSetValue(value, column, row);
                    }
                    break;

                case MatrixStructure.Triangular:
                    if (row == column)
                    {
                        if (this.diagonalMode == MatrixDiagonalMode.Explicit)
                        {
                            this.SparseSetValue(value, row, column);
                        }
                        else
                            throw new ComponentReadOnlyException();
                    }
                    else if (this.triangleMode == MatrixTriangleMode.Upper ^ row > column)
                    {
                        this.SparseSetValue(value, row, column);
                    }
                    else
                        throw new ComponentReadOnlyException();
                    break;

                case MatrixStructure.SkewSymmetric:
                    if (this.triangleMode == MatrixTriangleMode.Upper ^ row >= column)
                    {
                        this.SparseSetValue(value, row, column);
                    }
                    else
                    {
                        // Writing outside the stored triangle stores the negation at the mirrored
                        // position, so GetValue returns the value just written. Example: Upper
                        // mode, SetValue(5, 2, 0) stores -5 at (0,2), and GetValue(2,0) returns
                        // -(-5) = 5.
                        this.SparseSetValue(-value, column, row);
                    }
                    break;

                case MatrixStructure.Diagonal:
                    if (row == column)
                    {
                        this.SparseSetValue(value, row, column);
                    }
                    else
                        throw new ComponentReadOnlyException();
                    break;
            }
        }

        /// <summary>
        /// Gets the value of the matrix elements stored in the buffer
        /// for nonzero elements.
        /// </summary>
        /// 
        /// <param name="rows">
        /// An array of <see cref="Int32" /> values to contain the row indices of the nonzero matrix elements.</param>
        /// <param name="columns">
        /// An array of <see cref="Int32" /> values to contain the column indices of the nonzero matrix elements.</param>
        /// 
        /// <returns>
        /// An array of <see cref="Double" /> values containing the values of the nonzero matrix elements.
        /// The number of elements in the array is at least as large as the parameter
        /// specifying the number of nonzero elements in the matrix.</returns>
        /// 
        /// <remarks>
        /// 
        /// <para>
        /// This method is for internal use in library algorithms and may throw exceptions if the buffer is too small.
        /// </para>
        /// </remarks>
        public abstract Double[] GetNonzeroComponents(out Int32[] rows, out Int32[] columns);

        /// <summary>
        /// Inserts the specified value at the specified row and column of the matrix.
        /// </summary>
        /// 
        /// <param name="value">
        /// The value to insert.</param>
        /// <param name="column">
        /// The zero-based index of the column.</param>
        /// <param name="row">
        /// The zero-based index of the row.</param>
        /// 
        /// <remarks>
        /// Use this method to insert matrix elements while assembling a sparse matrix.
        /// </remarks>
        public abstract void InsertEntry(Double value, Int32 row, Int32 column);

        /// <summary>
        /// Inserts new entries in the sparse matrix.
        /// </summary>
        /// 
        /// <param name="values">
        /// An array of <see cref="Double"/> containing the values to insert.</param>
        /// <param name="rows">
        /// An array of <see cref="Int32"/> containing the row indices corresponding to 
        /// the given <paramref name="values"/>.</param>
        /// <param name="columns">
        /// An array of <see cref="Int32"/> containing the column indices corresponding to 
        /// the given <paramref name="values"/>.</param>
        /// 
        /// <remarks>
        /// 
        /// <para>
        /// If the matrix already contains values for one or more of the specified index pairs, 
        /// this method adds the specified values to the existing ones.
        /// </para>
        /// </remarks>
        public virtual void InsertEntries(double[] values, int[] rows, int[] columns)
        {
            if (values == null)
            {
                ThrowException.ArgumentNull("values");
            }
            if (rows == null)
            {
                ThrowException.ArgumentNull("rows");
            }
            if (columns == null)
            {
                ThrowException.ArgumentNull("columns");
            }
            // All three arrays must have the same length. Empty arrays pass the checks and insert
            // nothing.
            if (values.Length != rows.Length)
            {
                ThrowException.LengthMismatch("values", "rows");
            }
            if (values.Length != columns.Length)
            {
                ThrowException.LengthMismatch("values", "columns");
            }

            for (int i = 0; i < values.Length; i++)
            {
                // Entries are inserted in array order. Duplicates are added to existing values,
                // per InsertEntry's contract.
                this.InsertEntry(values[i], rows[i], columns[i]);
            }
        }

        /// <summary>
        /// Inserts the given values as a column of the matrix at the given position.
        /// </summary>
        /// <param name="column">
        /// The zero-based index of the column where the new values will be added.</param>
        /// <param name="values">
        /// A vector containing the values to insert.</param>
        public virtual void InsertColumn(int column, double[] values, int[] rows)
        {
            if (values == null)
            {
                ThrowException.ArgumentNull("values");
            }
            if (rows == null)
            {
                ThrowException.ArgumentNull("rows");
            }
            if (values.Length != rows.Length)
            {
                ThrowException.LengthMismatch("values", "rows");
            }

            // Empty arrays are accepted and insert nothing. Row indices are not checked here.
            for (int i = 0; i < values.Length; i++)
            {
                this.InsertEntry(values[i], rows[i], column);
            }
        }

        /// <summary>
        /// Inserts the given values as a row of the matrix at the given position.
        /// </summary>
        /// <param name="row">
        /// The zero-based index of the row where the new values will be added.</param>
        /// <param name="values">
        /// A vector containing the values to insert.</param>
        public virtual void InsertRow(int row, double[] values, int[] columns)
        {
            if (values == null)
            {
                ThrowException.ArgumentNull("values");
            }
            if (columns == null)
            {
                ThrowException.ArgumentNull("columns");
            }
            if (values.Length != columns.Length)
            {
                ThrowException.LengthMismatch("values", "columns");
            }

            // Empty arrays are accepted and insert nothing. Column indices are not checked here.
            for (int i = 0; i < values.Length; i++)
            {
                this.InsertEntry(values[i], row, columns[i]);
            }
        }

        /// <summary>
        /// Inserts a new clique in the sparse matrix.
        /// </summary>
        /// 
        /// <param name="values">
        /// An array of <see cref="Double"/> containing the values to insert.</param>
        /// <param name="rows">
        /// An array of <see cref="Int32"/> containing the row indices corresponding to 
        /// the given <paramref name="values"/>.</param>
        /// <param name="columns">
        /// An array of <see cref="Int32"/> containing the column indices corresponding to 
        /// the given <paramref name="values"/>.</param>
        /// 
        /// <remarks>
        /// 
        /// <para>
        /// A clique is a submatrix.
        /// If the matrix already contains values for one or more of the specified index pairs, 
        /// this method adds the specified values to the existing ones.
        /// </para>
        /// </remarks>
        private void InsertClique(double[] values, int[] rows, int[] columns)
        {
            if (values == null)
            {
                ThrowException.ArgumentNull("values");
            }
            if (rows == null)
            {
                ThrowException.ArgumentNull("rows");
            }
            if (columns == null)
            {
                ThrowException.ArgumentNull("columns");
            }
            // values is read in column-major order: element (i,j) of the clique sits at
            // j*rows.Length+i. Example: 2 rows and 3 columns need at least 6 values, and (1,2)
            // comes from index 5. Extra trailing values are ignored.
            if (values.Length < rows.Length * columns.Length)
            {
                throw new ArgumentException("The values array is not long enough.");
            }

            for (int j = 0; j < columns.Length; j++)
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    // Each value goes through InsertEntry, which adds to any existing entry, so
                    // duplicate index pairs accumulate.
                    this.InsertEntry(values[j * rows.Length + i], rows[i], columns[j]);
                }
            }
        }

        /// <summary>
        /// Inserts a new clique in the sparse matrix.
        /// </summary>
        /// 
        /// <param name="values">
        /// An array of <see cref="Double"/> containing the values to insert.</param>
        /// <param name="rows">
        /// An array of <see cref="Int32"/> containing the row indices corresponding to 
        /// the given <paramref name="values"/>.</param>
        /// <param name="columns">
        /// An array of <see cref="Int32"/> containing the column indices corresponding to 
        /// the given <paramref name="values"/>.</param>
        /// 
        /// <remarks>
        /// 
        /// <para>
        /// A clique is a submatrix.
        /// If the matrix already contains values for one or more of the specified index pairs, 
        /// this method adds the specified values to the existing ones.
        /// </para>
        /// </remarks>
        public virtual void InsertClique(Matrix values, int[] rows, int[] columns)
        {
            if (values == null)
            {
                ThrowException.ArgumentNull("values");
            }
            if (rows == null)
            {
                ThrowException.ArgumentNull("rows");
            }
            if (columns == null)
            {
                ThrowException.ArgumentNull("columns");
            }
            // The clique matrix must be exactly rows.Length by columns.Length. Element (i,j) of it
            // is inserted at (rows[i], columns[j]).
            if (values.RowCount != rows.Length)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, "values", DimensionType.Length, "rows");
            }
            if (values.ColumnCount != columns.Length)
            {
                throw new DimensionMismatchException(
                    DimensionType.Column, "values", 
                    DimensionType.Length, "columns");
            }

            for (int j = 0; j < columns.Length; j++)
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    this.InsertEntry(values.GetValue(i, j), rows[i], columns[j]);
                }
            }
        }

        /// <summary>
        /// Adds the specified value to the matrix at the specified entry.
        /// </summary>
        /// 
        /// <param name="value">
        /// The value to add to the entry.</param>
        /// <param name="row">
        /// The zero-based index of the row containing the entry.</param>
        /// <param name="column">
        /// The zero-based index of the column containing the entry.</param>
        public virtual void AddAt(Int32 row, Int32 column, Double value)
        {
            // This method may be overridden in deriving classes
            // to provide better performance.

            this.SetValue(this.GetValue(row, column) + value, row, column);
        }

        /// <summary>
        /// Multiplies an entry in the matrix by the specified value.
        /// </summary>
        /// 
        /// <param name="value">
        /// The value to multiply with.</param>
        /// <param name="row">
        /// The zero-based index of the row containing the entry.</param>
        /// <param name="column">
        /// The zero-based index of the column containing the entry.</param>
        public virtual void MultiplyAt(Int32 row, Int32 column, Double value)
        {
            // This method may be overridden in deriving classes
            // to provide better performance.

            this.SetValue(this.GetValue(row, column) * value, row, column);
        }

        /// <summary>
        /// Divides an entry in the matrix by the specified value.
        /// </summary>
        /// 
        /// <param name="value">
        /// The value to divide an entry.</param>
        /// <param name="row">
        /// The zero-based index of the row containing the entry.</param>
        /// <param name="column">
        /// The zero-based index of the column containing the entry.</param>
        public virtual void DivideAt(Int32 row, Int32 column, Double value)
        {
            // This method may be overridden in deriving classes
            // to provide better performance.

            this.SetValue(this.GetValue(row, column) / value, row, column);
        }

        /// <summary>
        /// Subtracts the specified value from the matrix at the specified entry.
        /// </summary>
        /// 
        /// <param name="value">
        /// The value to subtract.</param>
        /// <param name="row">
        /// The zero-based index of the row containing the entry to subtract from.</param>
        /// <param name="column">
        /// The zero-based index of the column containing the entry to subtract from.</param>
        public virtual void SubtractAt(Int32 row, Int32 column, Double value)
        {
            // This method may be overridden in deriving classes
            // to provide better performance.

            this.SetValue(this.GetValue(row, column) - value, row, column);
        }

        /// <summary>
        /// Swaps the specified rows of the matrix.
        /// </summary>
        /// 
        /// <param name="row1">
        /// The zero-based index of one of the rows.</param>
        /// <param name="row2">
        /// The zero-based index of the other row.</param>
        public virtual void SwapRows(Int32 row1, Int32 row2)
        {
            // This method may be overridden in deriving classes
            // to provide better performance.

            if (row1 == row2)
            {
                return;
            }

            // Visits every column, including zero ones, so the cost is proportional to
            // columnCount, not to the nonzeros in the two rows.
            for (int column = 0; column < this.columnCount; column++)
            {
                // Works at the storage level, bypassing structure rules, so for symmetric or
                // triangular layouts this swaps stored slots, not logical rows. The temporary
                // holds row1's value because it is overwritten before row2 is written.
                Double temp = this.SparseGetValue(row1, column);
                this.SparseSetValue(this.SparseGetValue(row2, column), row1, column);
                this.SparseSetValue(temp, row2, column);
            }
        }

        #endregion // Public methods

        #region Abstract methods

        /// <summary>
        /// Gets the value of the specified element of the underlying storage scheme.
        /// </summary>
        /// 
        /// <param name="row">
        /// The zero-based row index of the element.</param>
        /// <param name="column">
        /// The zero-based column index of the element.</param>
        /// 
        /// <returns>
        /// A <see cref="Double" /> value representing the value of the specified element.</returns>
        protected abstract double SparseGetValue(int row, int column);

        /// <summary>
        /// Sets the value of the specified element of the underlying storage scheme.
        /// </summary>
        /// 
        /// <param name="value">
        /// A <see cref="Double" /> value to assign to the specified element.</param>
        /// <param name="row">
        /// The zero-based row index of the element.</param>
        /// <param name="column">
        /// The zero-based column index of the element.</param>
        protected abstract void SparseSetValue(double value, int row, int column);

        #endregion // Abstract methods

        #region Operators

        /// <summary>
        /// Computes the sum of two matrices.
        /// </summary>
        /// 
        /// <param name="transposeA">
        /// Specifies whether this matrix should be transposed.</param>
        /// <param name="transposeB">
        /// Specifies whether <paramref name="matrix"/> should be transposed.</param>
        /// <param name="factor">
        /// A scaling factor applied to <paramref name="matrix"/> or its transpose.</param>
        /// <param name="matrix">
        /// The second addend.</param>
        /// 
        /// <returns>
        /// 
        /// <para>
        /// The sum of the two matrices computed as
        /// <paramref name="transposeA" />(this matrix)
        /// + <paramref name="factor" />*<paramref name="transposeB" />(<paramref name="matrix" />).
        /// </para>
        /// </returns>
        public override Matrix Add(
            TransposeOperation transposeA,
            TransposeOperation transposeB, double factor, Matrix matrix)
        {
            // A zero factor makes the second operand irrelevant. The clone is returned
            // transposed when transposeA asks for a transpose.
            if (factor == 0.0)
            {
                if (transposeA == TransposeOperation.None
                    || transposeA == TransposeOperation.Conjugate)
                {
                    return this.Clone();
                }
                return this.Transpose();
            }

            SparseMatrix sp = matrix as SparseMatrix;
            if (sp == null)
            {
                return base.Add(transposeA, transposeB, factor, matrix);
            }

            // When the other operand has more nonzeros, the roles are swapped, so that one is
            // cloned and the fewer entries are added into it one by one. This is limited to factor
            // 1 because the swapped call scales the other addend. Conjugate is treated like None
            // throughout, since the values are real.
            if (factor == 1.0 && sp.NonzeroCount > this.NonzeroCount)
            {
                return sp.Add(transposeB, transposeA, factor, this);
            }

            // Validation happens only after the early returns. The zero-factor and non-sparse
            // paths skip this check, and the swapped path validates inside the recursive call.
            this.ValidateDimensionsForAdd(transposeA, transposeB, matrix);

            SparseMatrix result;
            if (transposeA == TransposeOperation.None
                || transposeA == TransposeOperation.Conjugate)
            {
                result = (SparseMatrix)this.Clone();
            }
            else
            {
                // The transposed copy becomes the accumulator, so entries of the second operand
                // are added in the transposed orientation when needed.
                result = (SparseMatrix)this.Transpose();
            }

            if (transposeB == TransposeOperation.None
                || transposeB == TransposeOperation.Conjugate)
            {
                foreach (RowColumnValueTriplet triplet in sp.NonzeroComponents)
                {
                    result.AddAt(triplet.Row, triplet.Column, factor * triplet.Value);
                }
            }
            else
            {
                foreach (RowColumnValueTriplet triplet in sp.NonzeroComponents)
                {
                    // Swapping Row and Column applies the transpose of the second operand without
                    // building it. Each AddAt goes through SetValue, so the structure rules of the
                    // result still apply and can throw ComponentReadOnlyException.
                    result.AddAt(triplet.Column, triplet.Row, factor * triplet.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Computes the component-wise product of a matrix and a sparse matrix.
        /// </summary>
        /// 
        /// <param name="sparseMatrix">
        /// A sparse matrix.</param>
        /// <param name="matrix">
        /// A matrix.</param>
        /// 
        /// <returns>
        /// <para>
        /// The component-wise product of the two given matrices.
        /// </para>
        /// </returns>
        /// 
        /// <exception cref="DimensionMismatchException">
        /// The dimensions of the given matrices do not match.</exception>
        /// 
        /// <remarks>
        /// 
        /// <para>
        /// The result of this method is the same as the mathematical operation of
        /// the Hadamard product.
        /// </para>
        /// </remarks>
        public static Matrix ComponentwiseMultiply(SparseMatrix sparseMatrix, Matrix matrix)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }
            if (sparseMatrix == null)
            {
                ThrowException.ArgumentNull("sparseMatrix");
            }

            SparseMatrix sm2 = matrix as SparseMatrix;
            // Always iterates over the operand with fewer nonzeros. The recursive call has its
            // arguments swapped, so the comparison fails there and it cannot recurse again. When
            // counts are equal, no swap happens.
            if (sm2 != null && sm2.NonzeroCount < sparseMatrix.NonzeroCount)
            {
                return SparseMatrix.ComponentwiseMultiply(sm2, sparseMatrix);
            }

            if (matrix.rowCount != sparseMatrix.rowCount)
            {
                throw Matrix.RowMismatchException("matrix", "sparseMatrix");
            }
            if (matrix.columnCount != sparseMatrix.columnCount)
            {
                throw Matrix.ColumnMismatchException("matrix", "sparseMatrix");
            }

            // Zeros in the sparse operand stay zero in a Hadamard product, so only the stored
            // entries of the clone need updating. The result keeps the clone's structure.
            SparseMatrix result = (SparseMatrix)sparseMatrix.Clone();

            foreach (RowColumnValueTriplet triplet in result.NonzeroComponents)
            {
                // SetValue is called while enumerating result.NonzeroComponents. It replaces
                // existing entries only, but a product of zero keeps the slot counted as nonzero,
                // depending on the subclass.
                result.SetValue(
                    triplet.Value * matrix.GetValue(triplet.Row, triplet.Column),
                    triplet.Row, triplet.Column);
            }

            return result;
        }

        /// <summary>
        /// Computes the component-wise product of a matrix and a sparse matrix.
        /// </summary>
        /// 
        /// <param name="matrix">
        /// A matrix.</param>
        /// <param name="sparseMatrix">
        /// A sparse matrix.</param>
        /// 
        /// <returns>
        /// <para>
        /// The component-wise product of the two given matrices.
        /// </para>
        /// </returns>
        /// 
        /// <exception cref="DimensionMismatchException">
        /// The dimensions of the given matrices do not match.</exception>
        /// 
        /// <remarks>
        /// 
        /// <para>
        /// The result of this method is the same as the mathematical operation of
        /// the Hadamard product.
        /// </para>
        /// </remarks>
        public static Matrix ComponentwiseMultiply(Matrix matrix, SparseMatrix sparseMatrix)
        {
            return SparseMatrix.ComponentwiseMultiply(sparseMatrix, matrix);
        }
        #endregion // Operators

        #region Other methods

        /// <summary>
        /// Obtains the sums of the rows of the matrix in a vector.
        /// </summary>
        /// 
        /// <returns>
        /// A <see cref="GeneralVector"/> containing the sums of the rows of the matrix.
        /// </returns>
        public override GeneralVector GetRowSums()
        {
            GeneralVector result = new GeneralVector(this.rowCount);
            foreach (RowColumnValueTriplet triplet in this.NonzeroComponents)
            {
                // Only stored entries are summed. For symmetric or triangular storage this counts
                // just what NonzeroComponents yields, not mirrored or implicit unit-diagonal
                // values. Rows with no entries stay 0.
                result.SetValue(result.GetValue(triplet.Row) + triplet.Value, triplet.Row);
            }
            return result;
        }

        /// <summary>
        /// Obtains the sums of the columns of the matrix in a vector.
        /// </summary>
        /// 
        /// <returns>
        /// A <see cref="GeneralVector"/> containing the sums of the columns of the matrix.
        /// </returns>
        public override GeneralVector GetColumnSums()
        {
            GeneralVector result = new GeneralVector(this.columnCount);
            foreach (RowColumnValueTriplet triplet in this.NonzeroComponents)
            {
                // Same accumulation as row sums, keyed by column. Columns with no stored entries
                // remain 0.
                result.SetValue(result.GetValue(triplet.Column) + triplet.Value, triplet.Column);
            }
            return result;
        }

        /// <summary>
        /// Computes the determinant of this matrix.
        /// </summary>
        /// 
        /// <returns>
        /// <para>
        /// A <see cref="Double"/> value containing the determinant of the matrix.
        /// </para>
        /// </returns>
        /// 
        /// <exception cref="MatrixNotSquareException">
        /// The matrix is not square.</exception>
        public override Double GetDeterminant()
        {
            if (this.rowCount != this.columnCount)
            {
                throw Matrix.NotSquareException();
            }

            // The determinant is taken from a sparse LU factorization of this matrix rather than
            // from a dense copy.
            SparseLUDecomposition factorization = new SparseLUDecomposition(this);

            return factorization.GetDeterminant();
        }

        #endregion // Other methods
    }
}
